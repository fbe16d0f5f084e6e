using UnityEngine;

/// <summary>
/// Values are explicit, so keep them stable wherever statuses are stored as integers.
/// </summary>
public enum AppreciateStatus
{
	NeverMeet = 0,		// 从未鉴赏过
	HaveMeet = 1,		// 已经鉴赏过
	HaveUsed = 2,		// 已经使用过(不能重新鉴赏，只能替换)
}
