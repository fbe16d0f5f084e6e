/*
 * Queues function modules that carry a teaching number and starts a teaching through UI_Teach only
 * while no other is current. AddTeach puts a module in the static pending list and saves.
 * StartDoTeach picks a pending module that applies, loads its teaching file and checks its
 * conditions. On success it opens the UI, removes the module and records the teaching as ended; a
 * failed condition also ends the teaching and drops the module. The ended numbers and the pending
 * module numbers are saved and loaded as a two-element JSON array.
 */
using UnityEngine;
using System.Collections.Generic;
using Sdk;
using TinyJSON;

/// <summary>
/// 教学类：因为教学内容与教学执行分开聊 
/// 所以拿到教学编号执行里，教学内容不放在教学类里，在教学执行时 再去获取教学内容
/// </summary>
public class Teach : object {

	private const string TAG = "Teach ";
	
	/// <summary>
	/// Teaching numbers already ended. EndTeach adds to it without duplicates, and SaveTeachData
	/// writes it out.
	/// </summary>
	private static List<int> teachNums_End;

	/// <summary>
	/// Pending modules, unique by Number when added through AddTeach; their order decides which
	/// teaching is tried first.
	/// </summary>
	private static List<FunctionModule> fms_NeedTeach;
	/// <summary>
	/// Set when a teaching starts. While it is non-null, StartDoTeach returns without doing
	/// anything.
	/// </summary>
	public static Teach curTeach_NewFunctionModule;

	public int num;
	public string[] scriptArr;
	/// <summary>
	/// 执行条件列表
	/// 有这些条件才执行，执行时，检测每个条件是否有，没有就继续等，直到所有条件都预设，再执行
	/// [0]=条件类型，[1]=预设值枚举，预设对象
	/// 条件类型
	/// 1：装备栏中没有装备；
	/// 2：背包里有可以学习的技能书
	/// 3：剧情NPC任务 购买类 	的 需要的类型型（材料or技能）的物品 
	/// 4：剧情NPC任务 购买类 	的 需要的类型（材料or技能） 的物品 的钱 
	/// </summary>
	private int[][] conds;
	public int curStep = 0;

	public Teach(int num){
		this.num = num;

		// The file is read in the constructor. A missing or empty file leaves conds and scriptArr
		// null, and StartDoTeach then skips the teaching.
		this.ReadFileData ();
	}

	/// <summary>（2017年3月17日记）开始读取教学资料文件 </summary>
	private void ReadFileData(){
		string str = Tools.readTextFile ("/Teach/" + this.num + ".txt");
		
		if(string.IsNullOrEmpty(str))
		{
			return;
		}
		
		str.Trim ();
		
		//依据cond到end之间的内容，做教学
		this.conds = Tools.getIntLineArrEx2 (str, "cond:", "end", "\r\n", ",");
		if( Print.isPrint )
		{
			Sdk.Print.printArray (conds, TAG + "ReadFileData() 教学执行的条件");
		}
		
		//依据script到scriptEnd之间的内容，显示句子
		string str_Temp = Tools.getSubString(str, "script:", "scriptEnd");
		if(str_Temp != null)
		{
			this.scriptArr = Tools.splitStr(str_Temp, "\r\n", false);
		}
		if( Print.isPrint )
		{
			Sdk.Print.printArray (scriptArr, TAG + "ReadFileData() 教学的内容");
		}
	}

	// 外部都是讲teach按3步进行的
	// teach.AddTeach(myFunctionModule) ——》teach.StartDoTeach() ——》teacth.ReadFileData() —— teach.scriptArr ———》teach.EndTeach(teachNum) ————》下次进备用
	public static void AddTeach(FunctionModule fm)
	{
		// A module without a teaching number is ignored, and one already queued is not added
		// twice. Saving happens only when the list actually grows.
		if(fm.TeachNum == 0) return;
		if(fms_NeedTeach == null){
			fms_NeedTeach = new List<FunctionModule>();
		}
		bool exist = false;
		for(int i = 0; i < fms_NeedTeach.Count; i ++)
		{
			if(fm.Number == fms_NeedTeach[i].Number)
			{
				exist = true;
				break;
			}
		}
		if( !exist )
		{
			fms_NeedTeach.Add(fm);

			GameData.SaveUserRoleData();
		}
	}

	/// <summary>开始教学执行</summary>
	/// <param name="doNum">功能编号</param>
	public static void StartDoTeach(int doNum = 0){
		//如果已经有教学在执行
		if(curTeach_NewFunctionModule != null)
		{
			if(Sdk.Print.isPrint)
			{
				Sdk.Print.printString(TAG + "StartDoTeach() 有教学" + curTeach_NewFunctionModule.num + "在执行");
			}
			return ;
		}
		if(fms_NeedTeach == null || fms_NeedTeach.Count <= 0)
		{
			if( null != UI_Teach.GetInstance() )
			{
				UI_Teach.GetInstance().DestroyUI();
			}
			return ;
		}				
		// 如果是检测 UI堆栈 是否为0（在检测教学）
		if(doNum == 0 && GameData.stateUI > 0) {
			return ;
		}

		//通用的 检测教学
		if(doNum == 0)
		{
			List<int> removeIndexs = new List<int>();
			//检测自身的
			for(int i = 0; i < fms_NeedTeach.Count; i ++)
			{
				FunctionModule fm = fms_NeedTeach[i];
				// The general pass only considers modules not marked for UI-triggered teaching
				// whose function already appears. Modules with no script stay queued.
				if(!fm.IsOpenUiDoTeach && fm.CheckFnIsAppear ())
				{
					Teach teach = new Teach(fm.TeachNum);
					if(teach.scriptArr != null)
					{
						if(teach.CheckCond())
						{
							// On success, the module leaves the queue and the teaching is marked
							// ended at once, so it is not retried from the queue.
							Teach.curTeach_NewFunctionModule = teach;
							//打开教学UI并执行
							UI_Teach.OpenUI();
							UI_Teach.GetInstance().StartTeach();
							
							//移除自身
							fms_NeedTeach.RemoveAt(i);

							//结束教学
							EndTeach(teach.num);
							
							break;
						}
						else
						{
							// Failing teachings are removed after the loop, highest index first,
							// so one removal does not shift the indices still to be removed.
							removeIndexs.Add(i);
							if(Sdk.Print.isPrint)
							{
								Sdk.Print.printString(TAG + "StartDoTeach() a教学" + teach.num + "条件不满足");
							}
						}
					}
				}
			}
			//维护条件判断错误的数据
			for(int i = removeIndexs.Count - 1; i >= 0; i --)
			{
				int removeIndex = removeIndexs[i];
				Teach.EndTeach(fms_NeedTeach[removeIndex].TeachNum);
				GameData.SaveUserRoleData();
				fms_NeedTeach.RemoveAt(removeIndex);
			}
		}
		//内部的 检测教学
		else if(doNum > 0)
		{
			for(int i = 0; i < fms_NeedTeach.Count; i ++)
			{
				//指定了doNum，则认为是指定功能才执行此教学
				FunctionModule fm = fms_NeedTeach[i];
				// The targeted pass only runs the teaching of the module whose Number equals doNum
				// and that is marked for UI-triggered teaching.
				if(doNum == fm.Number && fm.IsOpenUiDoTeach)
				{
					Teach teach = new Teach(fm.TeachNum);
					if(teach.scriptArr != null)
					{
						if(teach.CheckCond())
						{
							Teach.curTeach_NewFunctionModule = teach;
							//打开教学UI并执行
							UI_Teach.OpenUI();
							UI_Teach.GetInstance().StartTeach();
							
							//移除之
							fms_NeedTeach.RemoveAt(i);
							
							//结束教学
							EndTeach(teach.num);
							
							break;
						}
						else
						{
							//维护条件判断错误的数据
							EndTeach(fm.TeachNum);
							fms_NeedTeach.RemoveAt(i);
							GameData.SaveUserRoleData();
							if(Sdk.Print.isPrint)
							{
								Sdk.Print.printString(TAG + "StartDoTeach() b教学" + teach.num + "条件不满足");
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// 检测 教学执行的条件
	/// 有这些条件才执行，执行时，检测每个条件是否有，没有就继续等，直到所有条件都预设，再执行
	/// 条件类型
	/// 1：开始执行教学 的 指定部位没有装备
	/// 2：开始执行教学 的 背包里有可以学习的技能书
	/// 3：剧情NPC任务 购买类 	的 需要的类型型（材料or技能）的物品 
	/// 4：剧情NPC任务 购买类 	的 需要的类型（材料or技能） 的物品 的钱 
	/// </summary>
	bool CheckCond()
	{
		// Every row must pass, and the first failing row stops the scan. With no conditions, the
		// result is true.
		bool b = true;
		if(this.conds != null)
		{
			for(int i = 0; i < this.conds.Length; i ++)
			{
				int type = this.conds[i][0];
				if(type == 1)
				{
					int ePartIndex = this.conds[i][1];
					// Column 1 is used as an index into the main role's Equips, and the row fails
					// when that slot holds an item.
					if(GameData.mainRole.Equips[ePartIndex] != null)
					{
						if(Sdk.Print.isPrint)
						{
							Sdk.Print.printWarning(TAG + "CheckCond() 教学条件不足（部位有装备）");
						}
						b = false;
						break;
					}
				}
				else if(type == 2)
				{
					if( !RoleSkillUI.ExistSkillBook () )
					{
						if(Sdk.Print.isPrint)
						{
							Sdk.Print.printWarning(TAG + "CheckCond() 教学条件不足（背包中无自己可学习的技能书）");
						}
						b = false;
						break;
					}
				}
				else if(type == 3)
				{
					// Fails when Goods.GetGoodsArr_forType returns null for the type in column 1.
					Goods[] gs = Goods.GetGoodsArr_forType((byte)this.conds[i][1], GameData.mainRole, 0);
					if(gs == null)
					{
						if(Sdk.Print.isPrint)
						{
							Sdk.Print.printWarning(TAG + "CheckCond() 教学条件不足（背包中无" + this.conds[i][1] + "类型的物品）");
						}
						b = false;
						break;
					}
				}
				else if(type == 4)
				{
					// Column 1 is the minimum money, and equal money passes. For example, with 100
					// required, 99 fails and 100 passes.
					if(GameData.mainRole.Money < this.conds[i][1])
					{
						if(Sdk.Print.isPrint)
						{
							Sdk.Print.printWarning(TAG + "CheckCond() 教学条件不足（钱不够）");
						}
						b = false;
						break;
					}
				}
			}
		}
		return b;
	}

	public static void EndTeach(int teachNum)
	{
		if(Teach.teachNums_End == null)
		{
			Teach.teachNums_End = new List<int>();
		}
		// Duplicates are ignored, but the role data is saved on every call.
		if(!Teach.teachNums_End.Contains(teachNum))
		{
			Teach.teachNums_End.Add(teachNum);
		}

		GameData.SaveUserRoleData();
	}

	/// <summary>存储 教学数据</summary>
	public static List<object> SaveTeachData()
	{
		List<object> teachDataArr = JSON.MakeArray ();

		List<object> dataArr = JSON.MakeArray ();
		// [0]存储已结束教学编号数组
		int len = (Teach.teachNums_End == null ? 0 : Teach.teachNums_End.Count);
		if(len > 0)
		{
			for(int i = 0; i < len; i ++)
			{
				dataArr.Add (Teach.teachNums_End[i]);
			}

			if(Sdk.Print.isPrint)
			{
				Sdk.Print.printString (TAG + "SaveTeachData() 已结束的教学编号=" + JSON.ToJson(dataArr, false));
			}
		}
		teachDataArr.Add (dataArr);

		// [1]存储需要教学的功能编号
		dataArr = JSON.MakeArray ();
		len = (Teach.fms_NeedTeach == null ? 0 : Teach.fms_NeedTeach.Count);
		if(len > 0)
		{
			for(int i = 0; i < len; i ++)
			{
				// Only module numbers are stored; LoadTeachData maps them back through
				// FunctionModule.GetFunctionModuleByNum.
				dataArr.Add (Teach.fms_NeedTeach[i].Number);
			}

			if(Sdk.Print.isPrint)
			{
				Sdk.Print.printString (TAG + "SaveTeachData() 需要教学的的功能编号=" + JSON.ToJson(dataArr, false));
			}
		}
		teachDataArr.Add (dataArr);

		return teachDataArr;
	}

	/// <summary>载入 教学数据</summary>
	public static void LoadTeachData(JSONObject json_Data)
	{
		// 已完成教学
		JSONObject dataArr = json_Data[0];
		int len = (dataArr != null ? dataArr.Count : 0);
		// When the saved list is empty, teachNums_End keeps whatever it already held instead of
		// being cleared.
		if(len > 0)
		{
			Teach.teachNums_End = new List<int>();
			for(int i = 0; i < len; i ++)
			{
				Teach.teachNums_End.Add((int)dataArr[i]);
			}
			if(Sdk.Print.isPrint)
			{
				Sdk.Print.printArray(Teach.teachNums_End.ToArray(), TAG + "LoadTeachData() 已结束的教学编号");
			}
		}

		// 接下来需要执行的教学
		dataArr = json_Data[1];
		len = (dataArr != null ? dataArr.Count : 0);
		if(len > 0)
		{
			for(int i = 0; i < len; i ++)
			{
				int fnNum = (int)dataArr[i];
				FunctionModule fm = FunctionModule.GetFunctionModuleByNum(fnNum);
				// Numbers with no matching module are skipped. Loaded modules are appended without
				// the duplicate check that AddTeach does.
				if(null != fm)
				{
					if(Teach.fms_NeedTeach == null)
					{
						Teach.fms_NeedTeach = new List<FunctionModule>();
					}

					// 因为刚刚登陆进去，主界面底下的菜单是null，给UI_Setting_Useroption设置了用户数据回调，回调里触发此方法
					// MainUI.BtnChangeContent() 不会被触发，所以这时候使用这个方法显示开启
					if(fm.Number != 802)
					{
						fm.gameObject.SetActive(false);
					}
					FunctionModule.AddNewOpenFunctionModule(fm);
					
					Teach.fms_NeedTeach.Add (fm);
					
					UI_Teach.isInUpdateCheckTeachStart = true;

					if(Sdk.Print.isPrint)
					{
						Sdk.Print.printString (TAG + "LoadTeachData() 需要教学的的功能编号=" + fm.Number);
					}
				}
			}
		}
	}
}
