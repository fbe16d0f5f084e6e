/*
 * Wraps sold goods for the buyback list. The order number is one more than the current length of
 * GameData.repoGoods. The array helpers add new entries at the front and remove an entry by goods
 * Id.
 */
using UnityEngine;
using System;
using Sdk;

public class RepoGoodsManager : Sortable {

	private const string _TAG="回购物品：";
	public Goods _goods;
	public int _order;

	public RepoGoodsManager()
	{
		
	}
	
	public RepoGoodsManager(Goods goods)
	{
		_goods = goods;
		if(null == GameData.repoGoods)
		{
			_order = 1;
		}
		else
		{
			_order = GameData.repoGoods.Length + 1;
		}
	}

	/// <summary>
	/// Returns a new array with add at index 0 and the old items moved up by one; arr itself is
	/// left as it was.
	/// </summary>
	public static RepoGoodsManager[] AddRepoGoodsToArr(RepoGoodsManager[] arr, RepoGoodsManager add)
	{
		RepoGoodsManager[] newArr=null;
		
		if(null==arr)
		{
			newArr=new RepoGoodsManager[1];
			newArr[0]=add;
		}
		else
		{
			newArr=new RepoGoodsManager[arr.Length+1];
			newArr[0]=add;
			Array.Copy(arr,0,newArr,1,arr.Length);
		}
		return newArr;
	}

	/// <summary>
	/// Matches on _goods.Id; if several entries match, the last one is removed. The later items are
	/// first shifted down inside arr, which also changes the caller's array, and then a copy one
	/// shorter is returned. A single matching item gives null.
	/// </summary>
	public static RepoGoodsManager[] RemoveOneFromArr(RepoGoodsManager[] arr, RepoGoodsManager repoGoods)
	{
		if (null == arr)
		{
			return null;
		}
		if(arr.Length == 1)
		{
			if(arr[0]._goods.Id == repoGoods._goods.Id)
			{
				return null;
			}
			else
			{
				return arr;
			}
		}
		else
		{
			int index=-1;
			
			for(int i=0;i<arr.Length;i++)
			{
				if(repoGoods._goods.Id==arr[i]._goods.Id)
				{
					index=i;
				}
			}
			
			if(index>=0)
			{
				for(int i = index; i < arr.Length - 1; i++)
				{
					arr[i] = arr[i + 1];
				}
				RepoGoodsManager[] newArr = new RepoGoodsManager[arr.Length - 1];
				Array.Copy(arr, 0, newArr, 0, (arr.Length - 1));
				arr = newArr;
			}
		}
		
		return arr;
	}

	public int getSortValue()
	{
		return _order;
	}


}
