/*
 * Interface exposing one integer used as the key when sorting.
 */
using UnityEngine;
using System.Security.Cryptography;

namespace Sdk
{
/// <summary>
/// 排序接口
/// </summary>
	public interface Sortable
	{
		int getSortValue();
	}


}
