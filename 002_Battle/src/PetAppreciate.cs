/*
 * Loads the pet appreciation card table once into parallel static arrays, builds one shared
 * PetAppreciate instance per row, and tracks for a role which cards it has met and which it has
 * used. ReadFileData parses the file and then calls InitData, which must run before any lookup,
 * because every static search walks _petAppreciates. Role lists hold these shared instances:
 * InitDataByJson and AddMeetAppreciate fill them from saved JSON, and MeetPetAppreciateCard and
 * UsePetAppreciateCard move cards between them. GetAppereciateArrByType reads the lists of
 * GameData.mainRole to order cards as used, then met, then never met, each group by display order.
 */
using UnityEngine;
using Sdk;
using System.Collections.Generic;
using TinyJSON;

// 宠物鉴赏卡片
public class PetAppreciate:Sortable
{
	/// <summary>
	/// One instance per table row, in file order, created by InitData; role lists and the type
	/// query hand out these same instances.
	/// </summary>
	public static PetAppreciate[] _petAppreciates;						// 全部宠物装饰品
	/// <summary>
	/// Bonus rows returned by Item.GetAppreciatePro for this card's number; left null when the
	/// number is not in the table.
	/// </summary>
	private int[][] addValues;											// 加成属性
	private int _appreciateNum;											// 当前装饰品编号
	private string _appreciateName;										// 装饰品名称
	private string _appreciateIconPath;									// 装饰品图标路径
	private int _appreciatePetNum;										// 装饰品所属宠物编号
	private int _appreciatePetType;										// 装饰品所属宠物类型
	private string _appreciateGetMethod;								// 装饰品获取方式描述
	private string _appreciateIntroduce;								// 装饰品介绍
	private AppreciateStatus _status;									// 装饰状态
	private int _defaultShowOrderNum;									// 默认展示顺序号

	// 读取数据
	private static int[] _appreciateNums;
	/// <summary>
	/// These arrays run in parallel with _appreciateNums, so index i in each holds a column of the
	/// same table row.
	/// </summary>
	private static string[] _appreciateNames;
	private static int[] _appreciatePetNums;
	private static string[] _appreciateGetMethods;
	private static string[] _appreciateIntroduces;
	private static int[] _defaultShowOrderNums;

	public PetAppreciate(int appreciateNum)
	{
		// 根据装饰品编号获取装饰品信息
		int tempIndex = Tools.getIndexByInt(_appreciateNums,appreciateNum);
		// A number missing from the table leaves every field at its default, 0 or null.
		if(tempIndex>-1)
		{
			_appreciateNum = _appreciateNums[tempIndex];
			_appreciateName = _appreciateNames[tempIndex];
			_defaultShowOrderNum = _defaultShowOrderNums[tempIndex];
			_appreciatePetNum = _appreciatePetNums[tempIndex];
			// Reads the property, so it must follow the assignment above; this pet ethnic number
			// is what GetAppereciateArrByType filters on.
			_appreciatePetType = Pet.GetPetEthnicNum(AppreciatePetNum);
			_appreciateIconPath = Pet.GetPetIcon(AppreciatePetNum);
			_appreciateGetMethod = _appreciateGetMethods[tempIndex];
			// Each | in the table text becomes a \n\r pair for display.
			_appreciateIntroduce = _appreciateIntroduces[tempIndex].Replace("|","\n\r");
			addValues = Item.GetAppreciatePro(_appreciateNum);	// 加成属性
		}
	}

	/// <summary>
	/// 获取道具提供的加成。
	/// </summary>
	/// <value>The add values.</value>
	public int[][] AddValues
	{
		get{ return addValues;}
	}

	public int AppreciateNum
	{
		get{ return _appreciateNum;}
	}

	public string AppreciateName
	{
		get{ return _appreciateName;}
	}

	public string AppreciateIconPath
	{
		get{ return _appreciateIconPath;}
	}

	public int AppreciatePetNum
	{
		get{ return _appreciatePetNum;}
	}

	public int AppreciatePetType
	{
		get{ return _appreciatePetType;}
	}

	public string AppreciateGetMethod
	{
		get{ return _appreciateGetMethod;}
	}

	public string AppreciateIntroduce
	{
		get{ return _appreciateIntroduce;}
	}

	// 设置状态
	public void SetStatus (int status)
	{
		// The cast does no range check, so an int outside the enum's named values is stored as is.
		_status = (AppreciateStatus)status;
	}

	/// <summary>
	/// 通过Json数据，添加遭遇过的宠物装饰品
	/// </summary>
	/// <param name="data">Data.</param>
	public static void AddMeetAppreciate(JSONObject data,Role role = null)
	{
		// Callers may leave out the role to update the main role.
		if (role == null)
			role = GameData.mainRole;
		
		if (role.PetAppreciateMeets == null)
			role.PetAppreciateMeets = new List<PetAppreciate>();	// 将能使用的装饰品初始化为空
		
		if (data != null)
		{
			int tempNum = 0;
			// data is an array of card numbers; each is matched to its shared instance, numbers
			// not in the table are skipped, and a card already met or used is not added again.
			for(int i=0;i<data.Count;i++)
			{
				// 写入装饰品数据
				tempNum =(int)data[i];
				for (int j = 0; j < _petAppreciates.Length; j++)
				{
					if(_petAppreciates[j]._appreciateNum == tempNum)
					{
						if(!role.PetAppreciateMeets.Contains(_petAppreciates[j])&&
						   !role.PetAppreciateUses.Contains(_petAppreciates[j]))
						{
							role.PetAppreciateMeets.Add(_petAppreciates[j]);
						}
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// 重构一个新的数组对象，并添加新的元素。此方法必须返回对象。
	/// </summary>
	/// <param name="dstArr">Dst arr.</param>
	/// <param name="src">Source.</param>
	public static PetAppreciate[] AddToArr(PetAppreciate[] dstArr,PetAppreciate src)
	{
		PetAppreciate[] tempArr = null;
		// A null array counts as empty, so a list can be built from null by repeated calls; each
		// call copies every element into a new array one slot longer.
		if (dstArr == null)
		{
			tempArr = new PetAppreciate[1];
			tempArr [0] = src;
		}
		else
		{
			tempArr = new PetAppreciate[dstArr.Length+1];
			for(int i=0;i<tempArr.Length;i++)
			{
				if(i<dstArr.Length)
				{
					tempArr[i] = dstArr[i];
				}
				else
				{
					tempArr[i] = src;
				}
			}
		}

		return tempArr;
	}

	// 根据指定宠物类型以及对应的卡片拥有状态获取该宠物对应的宠物鉴赏卡使用类
	public static PetAppreciate[] GetAppereciateArrByType(int type)
	{
		PetAppreciate[] tempArr = null;
		// Type 0 takes every card; any other value keeps cards whose pet ethnic number equals it,
		// and no match leaves null, which is returned.
		if(type == 0 )
		{
			tempArr = PetAppreciate._petAppreciates;
		}
		else
		{
			for(int i=0;i<_petAppreciates.Length;i++)
			{
				if(_petAppreciates[i].AppreciatePetType == type)
				{
					tempArr = AddToArr(tempArr,_petAppreciates[i]);
				}
			}
		}

		if(tempArr != null)
		{
			// The status groups are new arrays built by AddToArr, so sorting them never reorders
			// _petAppreciates, even when type is 0.
			PetAppreciate[] tempUsed = getAppreciateArrByStatus(tempArr,AppreciateStatus.HaveUsed);
			PetAppreciate[] tempMeet = getAppreciateArrByStatus(tempArr,AppreciateStatus.HaveMeet);
			PetAppreciate[] tempNever = getAppreciateArrByStatus(tempArr,AppreciateStatus.NeverMeet);

			tempUsed = sortAppereciateArrByShowOrder(tempUsed);
			tempMeet = sortAppereciateArrByShowOrder(tempMeet);
			tempNever = sortAppereciateArrByShowOrder(tempNever);

			// Example: a used card with order 5, met cards with orders 2 and 1, and a never-met
			// card with order 0 come out by order as 5, 1, 2, 0.
			tempArr = addToAppreciateArr(tempUsed,tempMeet);
			tempArr = addToAppreciateArr(tempArr,tempNever);
		}

		return tempArr;
	}

	// 根据装饰品状态从指定的数组对象里面抽出或是输出该状态的装饰品
	static PetAppreciate[] getAppreciateArrByStatus(PetAppreciate[] arr,AppreciateStatus statue)
	{
		PetAppreciate[] tempArr = null;
		if(arr!=null)
		{
			for(int i=0;i<arr.Length;i++)
			{
				if(arr[i] != null)
				{
					// Group membership comes from the lists of GameData.mainRole; the final branch
					// takes cards found in neither list, and null entries are skipped.
					if(statue == AppreciateStatus.HaveMeet)
					{
						if(GameData.mainRole.PetAppreciateMeets.Contains(arr[i]))
						{
							tempArr = AddToArr(tempArr,arr[i]);
						}
					}
					else if(statue == AppreciateStatus.HaveUsed)
					{
						if(GameData.mainRole.PetAppreciateUses.Contains(arr[i]))
						{
							tempArr = AddToArr(tempArr,arr[i]);
						}
					}
					else
					{
						if(!GameData.mainRole.PetAppreciateUses.Contains(arr[i])&&
						   !GameData.mainRole.PetAppreciateMeets.Contains(arr[i]))
						{
							tempArr = AddToArr(tempArr,arr[i]);
						}
					}
				}
			}
		}
		return tempArr;
	}

	// 将装饰品集合按从左往右的顺序排列
	static PetAppreciate[] addToAppreciateArr(PetAppreciate[] parent,PetAppreciate[] child)
	{
		PetAppreciate[] tempArr = null;
		
		// When one side is null, the other is returned as the same array, not a copy; both null
		// gives null.
		if(child!=null)
		{
			if(parent!=null)
			{
				tempArr = new PetAppreciate[parent.Length+child.Length];
				for(int i=0;i<tempArr.Length;i++)
				{
					if(i<parent.Length)
					{
						tempArr[i] = parent[i];
					}
					else
					{
						if(i-parent.Length>=0)
						{
							tempArr[i] = child[i-parent.Length];
						}
					}
				}
			}
			else
			{
				tempArr = child;
			}
		}
		else
		{
			tempArr = parent;
		}
		
		return tempArr;
	}

	// 通过顺序数对装饰卡片数组对象进行排序
	static PetAppreciate[] sortAppereciateArrByShowOrder(PetAppreciate[] arr)
	{
		if(arr != null)
		{
			int temp,i,j ,m,tempV,tempN;
			PetAppreciate tempObj ;
			// Binary insertion sort: for each element, a binary search over the sorted prefix
			// finds its slot, then the tail of the prefix shifts right by one. Ties move the
			// search right, so equal orders keep their input order; null entries count as
			// int.MaxValue and end up last.
			for (i=1;i<arr.Length;i++)
			{
				j=0; temp=i-1;//初始化
				tempObj = arr[i];//记录待排序的元素
				if(arr[i]!=null)
				{
					tempN = arr[i].getSortValue();
				}
				else
				{
					tempN = int.MaxValue;
				}
				while (temp>=j)
				{
					m = (j+temp)/2;//求中间值
					if(arr[m]!=null)
					{
						tempV = arr[m].getSortValue();
					}
					else
					{
						tempV = int.MaxValue;
					}
					if( tempN < tempV)
					{
						temp = m - 1;
					}
					else
					{
						j = m + 1;
					}
				}
				for (int k=i-1;k>=j;k--)
				{
					arr[k+1]=arr[k];//后移元素
				}
				arr[j]=tempObj;//待排元素插队
			}
		}
		
		return arr;
	}

	// 折半插入排序
	void TwoInsertSort(int[] array,int n)
	{
		int i,j,temp,m;

		// Same binary insertion sort on plain ints, sorting the first n elements of array in place
		// in ascending order.
		for(i=1;i<n;i++)
		{
			j=0; temp=i-1;//初始化
			
			int tempValue = array[i];//记录待排序的元素

			while(temp>=j)
			{
				m=(j+temp)/2;
				
				if(tempValue < array[m])
				{
					temp=m-1;
				}
				else
				{
					j=m+1;
				}
			}
			for(int k=i-1;k>=j;k--)
			{
				array[k+1]=array[k];
			}
			array[j] = tempValue ;
		}
	}

	/// <summary>
	/// 获取排序所需要的数字
	/// </summary>
	/// <returns>The sort value.</returns>
	public int getSortValue()
	{
		int tempV = _defaultShowOrderNum;
		// Scales the display order by 1000, e.g. order 3 gives 3000; the sort compares these
		// values.
		return tempV*1000;
	}

	// 读取装饰卡片数据表
	public static void ReadFileData()
	{
		Print.printString("加载宠物图鉴数据……");
		// The table is parsed only while _appreciateNums is null, but InitData runs on every call
		// and builds a fresh set of instances.
		if(_appreciateNums == null)
		{
			string tempStr = Tools.readTextFile("/Data/pet_appreciates.txt");

			string[][] tempStrArryarr = Tools.getStrLineArrEx2(tempStr,"pet_appreaciates:","end",null,"\t");

			if (tempStrArryarr != null)
			{
				for(int i=0;i<tempStrArryarr.Length;i++)
				{
					// Columns: 0 card number, 1 name, 2 display order, 3 pet number, 4 acquisition
					// text, 5 introduction; each row appends to all six arrays, which keeps them
					// aligned by row.
					_appreciateNums = Tools.addToIntArr(_appreciateNums,Tools.str2int(tempStrArryarr[i][0]));
					_appreciateNames = Tools.addToStrArr(_appreciateNames,tempStrArryarr[i][1]);
					_defaultShowOrderNums = Tools.addToIntArr(_defaultShowOrderNums,Tools.str2int(tempStrArryarr[i][2]));
					_appreciatePetNums = Tools.addToIntArr(_appreciatePetNums,Tools.str2int(tempStrArryarr[i][3]));
					_appreciateGetMethods = Tools.addToStrArr(_appreciateGetMethods,tempStrArryarr[i][4]);
					_appreciateIntroduces = Tools.addToStrArr(_appreciateIntroduces,tempStrArryarr[i][5]);
				}
				
				tempStrArryarr = null;
				Print.printArray(_appreciateNums,"_appreciateNums =>");
			}
		}

		InitData();
	}

	/// <summary>
	/// 初使化所有装饰品数据
	/// </summary>
	public static void InitData()
	{
		if(_appreciateNums!=null)
		{
			// Built from scratch, so instances that role lists took from an earlier call are not
			// the objects in the new array.
			_petAppreciates = new PetAppreciate[_appreciateNums.Length];
			for(int i=0;i<_appreciateNums.Length;i++)
			{
				_petAppreciates[i] = new PetAppreciate(_appreciateNums[i]);
				_petAppreciates[i].SetStatus(0);
			}
		}
	}

	/// <summary>
	/// 使用装饰品卡片
	/// </summary>
	/// <param name="appr">Appreciate or number.</param>
	public static void UsePetAppreciateCard(Role role,object appr)
	{
		PetAppreciate pa = null;
		// appr is either a card instance or a boxed int card number; an unknown number yields
		// null.
		if(appr is PetAppreciate)
		{
			pa = (PetAppreciate)appr;
		}
		else
		{
			pa = PetAppreciate.GetPetAppreciateByNum((int)appr);
		}

		// 将这个装饰品从遇到过的表里面移除,添加到已使用表单里面
		if(role.PetAppreciateMeets.Contains(pa))
		{
			role.PetAppreciateMeets.Remove(pa);
		}

		// Added to the used list whether or not it was in the met list.
		role.PetAppreciateUses.Add(pa);
		
		// 更新主角的属性
		MainUI.GetInstance().UpdateHpMpExpLv(null);
	}

	/// <summary>
	/// 遇到装饰品卡片
	/// </summary>
	/// <param name="param">Appreciate or pet number.</param>
	public static void MeetPetAppreciateCard(Role role,object param)
	{
		PetAppreciate pa = null;
		if (param is PetAppreciate)
		{
			pa = (PetAppreciate)param;
		}
		else // 默认为int
		{
			// 根据宠物编号获取装饰品编号以及装饰品信息
			pa = PetAppreciate.GetPetAppreciateByNum(GetAppNumByPetNum((int)param));
		}

		// A card already met or used is not added again.
		if(!role.PetAppreciateMeets.Contains(pa)&&
		   !role.PetAppreciateUses.Contains(pa))
		{
			role.PetAppreciateMeets.Add(pa);
		}
	}

	// 根据装饰品编号获取装饰品信息
	public static PetAppreciate GetPetAppreciateByNum(int num)
	{
		// Linear search that returns the first card with this number, or null.
		for(int i=0;i<_petAppreciates.Length;i++)
		{
			if(num == _petAppreciates[i]._appreciateNum)
			{
				return _petAppreciates[i];
			}
		}
		return null;
	}

	// 根据宠物编号获取装饰品编号
	public static int GetAppNumByPetNum (int petNum)
	{
		// Uses the first row whose pet number matches; -1 when the pet has no card.
		int tempIndex = Tools.getIndexByInt(_appreciatePetNums,petNum);
		if(tempIndex>-1)
		{
			return _appreciateNums[tempIndex];
		}
		return -1;
	}

	public static void InitDataByJson(Role role, JSONObject data)
	{
		// data[0] lists met card numbers and data[1] used ones; with fewer than two entries the
		// role's lists stay untouched.
		if (data != null && data.Count >= 2)
		{
			JSONObject appreciateMeet = data[0];
			JSONObject appreciateUsed = data[1];

			List<PetAppreciate> usedL = new List<PetAppreciate>();
			List<PetAppreciate> meetL = new List<PetAppreciate>();

			for(int i=0;appreciateMeet!=null && i < appreciateMeet.Count;i++)
			{
				for(int j=0;j<_petAppreciates.Length;j++)
				{
					if((int)appreciateMeet[i] == _petAppreciates[j]._appreciateNum)
					{
						meetL.Add(_petAppreciates[j]);
						break;
					}
				}
			}

			for(int i=0;appreciateUsed!=null && i < appreciateUsed.Count;i++)
			{
				for(int j=0;j<_petAppreciates.Length;j++)
				{
					if((int)appreciateUsed[i] == _petAppreciates[j]._appreciateNum)
					{
						usedL.Add(_petAppreciates[j]);
						break;
					}
				}
			}

			// Both lists are replaced, not merged; unknown numbers are dropped and repeated
			// numbers are kept.
			role.PetAppreciateUses = usedL;
			role.PetAppreciateMeets = meetL;
		}
	}

	// 设置宠物鉴赏的状态
	public static void SetAppreciatesStatus(int num,int status)
	{
		// Every card with this number gets the status, not just the first.
		for(int i=0;_petAppreciates!=null && i<_petAppreciates.Length;i++)
		{
			if(_petAppreciates[i]!=null && _petAppreciates[i].AppreciateNum == num)
			{
				_petAppreciates[i].SetStatus(status);
			}
		}
	}
}
