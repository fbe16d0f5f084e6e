/*
 * Loads title definitions from a tab-separated data file into parallel static arrays, then builds
 * instances by copying the row whose number matches. ReadFileData has to run before the
 * constructor or GetNicknames can find any rows. CheckNickNameIsFinish takes a progress event and
 * tests it against each unfinished title a role holds. It marks the titles that pass as finished
 * and can ask MainUI to switch the role's shown title to a successor. GetFiltrateNicknames cuts
 * the role's list down to the titles worth showing along each replacement chain.
 */
using UnityEngine;
using Sdk;

public class Nickname
{
	private static string _TAG = "Nickname:";

	private int _number;
	private string _name;
	private int _replaceNum;
	private int _time;
	private int[] _conditions;
	private int[][] _attributes;
	private string _info;
	private bool _isHaveFinish;
	public static STATE_CT _state;

	public enum STATE_CT
	{
		_STATE_roleLv = 1,
		_STATE_task = 2,
		_STATE_copyMap = 3,
		_STATE_arena_winTimes = 4,
		_STATE_picture_count = 5,
		_STATE_life_skill = 6,
		_STATE_likeAbilityOne_Npc = 7,
		_STATE_likeAbilityTwo_Npc = 8,
		_STATE_likeAbilityThree_Npc = 9,
		_STATE_gain_money = 10,
		_STATE_expense_money = 11,
		_STATE_VIP_Lv = 12,
		_STATE_expense_diamondAll = 13,
		_STATE_game_time = 14,
	}
	private string[] ctNames = {
		"人物等级达到","完成任务","通关副本","竞技场胜利次数","已使用图鉴个数",
		string.Empty,"好感度达到1级NPC个数","好感度二级NPC个数","好感度三级NPC个数",
		"获得金币数","消费金币数","获得梆定钻石数","消费钻石数（包括绑定）","游戏总时间"
	};


	/// <summary>
	/// Finds the position of number in _numbers and copies that row from each parallel array. If
	/// the number is absent, every field keeps its default (0 or null). _conditions and _attributes
	/// reference the static rows directly, so editing them through one instance changes the table
	/// for all instances.
	/// </summary>
	public Nickname(int number)
    {
		int index = Tools.getIndexByInt(_numbers, number);
		if(index >=0)
		{
			_number = _numbers[index];
			_name = _names[index];
			_replaceNum = _replaceNums[index];
			_time = _times[index];
			_conditions = _conditionss[index];
			_attributes = _attributess[index];
			_info = _infos[index];
		}
    }

	private static int _count = 14;

	/// <summary>
	/// Parallel tables with one entry per data row; the same index refers to the same title in
	/// every array.
	/// </summary>
	private static int[] _numbers;
	private static string[] _names;
	private static int[] _replaceNums;
	private static int[] _times;
	private static int[][] _conditionss;
	private static int[][][] _attributess;
	private static string[] _infos;

	public int Number
	{
		get{return _number;}
		set{_number = value;}
	}
	public string Name
	{
		get{return _name;}
		set{_name = value;}
	}
	public int ReplaceNum
	{
		get{return _replaceNum;}
		set{_replaceNum = value;}
	}
	public int Time
	{
		get{return _time;}
		set{_time = value;}
	}
	public int[] Conditions
	{
		get{return _conditions;}
		set{_conditions = value;}
	}
	public int[][] Attributes
	{
		get{return _attributes;}
		set{_attributes = value;}
	}
	public string Info
	{
		get{return _info;}
		set{_info = value;}
	}
	public bool IsHaveFinish
	{
		get{return _isHaveFinish;}
		set{_isHaveFinish = value;}
	}
	/// <summary>
	/// 得到名字与属性（属性）
	/// </summary>
	public string GetNameAndArri()
	{
		string name = _name;
		name += "  " + GetAttrisStr();
		return name;
	}
	/// <summary>
	/// Adds up every attribute entry whose first two ints match first_T and type, each valued by
	/// GameTools against GameData.mainRole. Returns 0 when there are no attributes or no entry
	/// matches.
	/// </summary>
	public int GetAttributeValue(GameTools.First_T first_T,int type)
	{
		if(_attributes == null)
		{
			return 0;
		}
		int value = 0;
		for(int i=0;i<_attributes.Length;i++)
		{
			if((int)first_T == _attributes[i][0] && type == _attributes[i][1])
			{
				value += GameTools.GetAttributeValue(_attributes[i],GameData.mainRole,null);
			}	
		}
		return value;
	}
	public string GetAttrisStr()
	{
		if(_attributes == null)
		{
			return string.Empty;
		}
		string attri = string.Empty;
		for(int i=0;i<_attributes.Length;i++)
		{
			string[] atts =  GameTools.GetAttriStr(_attributes[i]);
			// A two-part entry becomes "label +value" followed by two spaces; a one-part entry is
			// appended as is, with no separator.
			if(atts.Length > 1)
			{
				attri +=  atts[0]+" +" + atts[1]+"  ";
			}
			else
			{
				attri += atts[0];
			}
	    }
		return attri;
	}
	/// <summary>
	/// 得到称号数组
	/// </summary>
	/// <returns>Nickname[]</returns>
	public static Nickname[] GetNicknames()
	{
		// Sized zero when the table is not loaded, so callers get an empty array rather than null.
		Nickname[] nicknames = new Nickname[_numbers == null ? 0 : _numbers.Length];
		if(_numbers != null)
		{
			for(int i=0;i<_numbers.Length;i++)
			{
				nicknames[i] = new Nickname(_numbers[i]);
			} 
		}
		return nicknames;
	}
	/// <summary>
	/// 得到筛选后的称号数组
	/// </summary>
	/// <param name="role">角色</param>
	/// <returns></returns>
	public static Nickname[] GetFiltrateNicknames(Role role)
	{
		Nickname[] nicknames = role.Nicknames;
		Nickname[] reNicknames = null;
		if(nicknames != null)
		{
			for(int i=0;i<nicknames.Length;i++)
			{
				int number = nicknames[i].Number;
				int replaceNum = nicknames[i].ReplaceNum;
				if(nicknames[i].IsHaveFinish == false)
				{
					// An unfinished title is kept outright when it is first in the list or does
					// not follow the previous entry in a chain.
					if(i == 0 || number != nicknames[i-1].ReplaceNum)
					{
					    reNicknames = ext<Nickname>.AddOrMake(reNicknames, nicknames[i]);
						continue;
					}
				}
				// An unfinished successor is shown only once its predecessor is finished. Example:
				// A(done, replace B), B(done, replace C), C(not done) keeps B and C and drops A.
				if( nicknames[i].IsHaveFinish == false
				   && number == nicknames[i-1].ReplaceNum
				   && nicknames[i-1].IsHaveFinish == true)
				{
					reNicknames = ext<Nickname>.AddOrMake(reNicknames, nicknames[i]);
				}
				else if( nicknames[i].IsHaveFinish == true
						&&i+1 < nicknames.Length
						&& replaceNum == nicknames[i+1].Number
				        && nicknames[i+1].IsHaveFinish == false)
				{
					reNicknames = ext<Nickname>.AddOrMake(reNicknames, nicknames[i]);
				}
				else if( nicknames[i].IsHaveFinish == true
						&&(i+1 >= nicknames.Length
						|| replaceNum != nicknames[i+1].Number))
				{
					reNicknames = ext<Nickname>.AddOrMake(reNicknames, nicknames[i]);
				}
			} 
		}
		return reNicknames;
	} 
	/// <summary>
	/// 检查称号是否完成
	/// </summary>
	/// <param name="type">描述文件状态类型</param>
	/// <param name="parameter">参数</param>
	/// <param name="total">作为比较值</param>
	/// <param name="role">角色</param>
	public static void CheckNickNameIsFinish(STATE_CT type,long parameter,int total,Role role)
	{
		// Returns early when there is no role, every title is already finished, or the role has no
		// title list.
		if(role == null)
		{
			return;
		}
		if(role.IsRoleNicknameAllFinish || role.Nicknames == null)
		{
			return;
		}
		// A positive total replaces the truncated parameter. In the task, picture and like-ability
		// cases it also switches to checking stored role state.
		int para = (int)parameter;
		if(total > 0)
		{
			para = total;
		}
		STATE_CT _type = type;
		Nickname nickname = null;
		// Makes sure the picture increment is applied once per call. Example: para 3 with two
		// unfinished picture titles raises the count from 5 to 8, not 11.
		bool pictureCounted = false;
		for(int i=0;i<role.Nicknames.Length;i++)
		{
			if(role.Nicknames[i]._isHaveFinish){continue;}
			bool state = false;
			int[] conditions = role.Nicknames[i].Conditions;
			// Only conditions with at least two entries whose first entry equals the event type
			// are evaluated; all other titles stay as they are.
			if(conditions.Length > 1 && conditions[0] == (int)_type)
			{
				switch((Nickname.STATE_CT)conditions[0])
				{
				    case Nickname.STATE_CT._STATE_roleLv:
					{
						if(para >= conditions[1])
						{ 
							state = true;
						} 
					}
					break;
				   case Nickname.STATE_CT._STATE_task: 
					{
						if(total > 0 )
						{
							state = TaskManager.GetInstance().CheckTaskCompleted(role, conditions[1]);
						}
						else if(para == conditions[1])
						{
							state = true;
						}
					}
					break;
				   case Nickname.STATE_CT._STATE_copyMap: 
					{
                        // Map titles need an exact id match rather than a threshold.
                        if (para == conditions[1])
						{
							state = true;
						} 
					}
					break;
				   case Nickname.STATE_CT._STATE_arena_winTimes:
					{
						if(para >= conditions[1])
						{
							state = true;
						} 
					}
					break;
				   case Nickname.STATE_CT._STATE_picture_count: 
					{
						 if(total > 0 )
						 {					 
							if(para >= conditions[1])
							{
								state = true;
							}
						 }	
						 else if(role != null)
						 {
							if(!pictureCounted)
							{
								role.PetPictureCount += para;
								pictureCounted = true;
							}
							if(role.PetPictureCount >= conditions[1])
							{
								state = true;
							}
						 }
					}
					break;
				   case Nickname.STATE_CT._STATE_life_skill:
					{
						if(role != null)
						{
							LifeSkill[] lifeSkills = role.LifeSkills;
							for(int j=0;lifeSkills != null && j < lifeSkills.Length;j++)
							{
								// Stops at the first skill of the required type. The minimum level
								// comes from the third condition entry; without that entry the
								// title never completes.
								if(lifeSkills[j].GetType()== conditions[1])
								{
									if(conditions.Length > 2)
									{
										if(lifeSkills[j].GetLv() >= conditions[2])
										{ 
											state = true;
										}
									}
									break;
								}
							}
						}
					}
					break;
				    case Nickname.STATE_CT._STATE_likeAbilityOne_Npc: 
					{
						if(role != null)
						{
							if(total > 0)
							{
								if(role.NpcCountByOne >= conditions[1])
								{
									state = true;
								}
							}
							else if(para >= conditions[1])
							{
								state = true;
							}
						}
					}
					break;
					case Nickname.STATE_CT._STATE_likeAbilityTwo_Npc: 
					{
						if(role != null)
						{
							if(total > 0)
							{
								if(role.NpcCountByTwo >= conditions[1])
								{
									state = true;
								}
							}
							else if(para >= conditions[1])
							{
								state = true;
							}
						}
					}
					break;
				   case Nickname.STATE_CT._STATE_likeAbilityThree_Npc: 
					{
						if(role != null)
						{
							if(total > 0)
							{
								if(role.NpcCountByThree >= conditions[1])
								{
									state = true;
								}
							}
							else if(para >= conditions[1])
							{
								state = true;
							}
						}
					}
					break;
				   case Nickname.STATE_CT._STATE_gain_money: 
					{
						if(para >= conditions[1])
						{
							state = true;
						}
					}
					break;
				   case Nickname.STATE_CT._STATE_expense_money:
					{
						if(para >= conditions[1])
						{
							state = true;
						}
					}
					break;
				   case Nickname.STATE_CT._STATE_VIP_Lv:
					{
						if(para >= conditions[1])
						{
							state = true;
						}						
					}
					break;
				   case Nickname.STATE_CT._STATE_expense_diamondAll:
					{
						if(para >= conditions[1])
						{
							state = true;
						}							
					}
					break; 
				   case Nickname.STATE_CT._STATE_game_time: 
					{
						// Uses the untruncated parameter as milliseconds. Casting to long first
						// keeps hours*3600*1000 in range.
						long gameTime = parameter;
						if(gameTime >= (long)conditions[1]*3600*1000)
						{
							state = true;
						}
						else
						{
							// Schedules a timer for the remaining seconds. Example: a 2-hour
							// condition with 7,000,000 ms played gives lastTime 200,000 ms, so the
							// timer runs 200 s.
							long lastTime = (long)conditions[1]*3600*1000 - gameTime;
							if(role != null)
							{
								role.GameMyTimes = new MyTimeManager.MyTime(lastTime/1000,
																	 new Role.MyRoleListener(1,"称号游戏时间",(object)lastTime),
								                                    1);
								MyTimeManager.GetInstance().AddTime(role.GameMyTimes);
							}
						}
					}
					break;
				} 
				// Setting false only keeps the title unfinished, because already finished titles
				// were skipped above.
				role.Nicknames[i]._isHaveFinish = state;
				//当父称号已使用时，子称号完成后使用自动替换成为父称号 
				if( role.Nickname != null
					&& i > 0 
					&& role.Nicknames[i].Number == role.Nickname.ReplaceNum
					&& state
				    && MainUI.GetInstance() != null)
				{
					nickname = role.Nicknames[i];
				}
			}
		}
		if(nickname != null)
		{
			Print.printString(_TAG + "nickname ==>" + nickname.Name);
			MainUI.GetInstance().SendSetRoleNickname(nickname);  
		}
	}
	/// <summary>
	/// 读文件数据
	/// </summary>
	public static void ReadFileData()
	{
		// Loads the data only once; while _numbers is non-null, later calls do nothing.
		if(_numbers == null)
		{
			Clear();
			string str = Tools.readTextFile("/Data/nickname.txt");
			// Each row is split on tabs into columns: number, name, replace number, time,
			// comma-separated conditions, attribute groups (separated by "|" with values separated
			// by ","), and info.
			string[][] strLineArr = Tools.getStrLineArrEx2(str,"nickname:","end",null,"\t");  
			if(strLineArr != null)
			{
				// Conditions and attributes are allocated to the row count up front; the other
				// arrays grow by appending one entry per row.
				_conditionss =  new int[strLineArr.Length][];
				_attributess = new int[strLineArr.Length][][];
				for(int i=0;i<strLineArr.Length;i++)
				{
					_numbers = Tools.addToIntArr(_numbers,Tools.str2int(strLineArr[i][0]));
					_names = Tools.addToStrArr(_names,strLineArr[i][1]);
					_replaceNums = Tools.addToIntArr(_replaceNums,Tools.str2int(strLineArr[i][2]));
					_times = Tools.addToIntArr(_times,Tools.str2int(strLineArr[i][3]));

					_conditionss[i] =  Tools.splitStrToIntArr(strLineArr[i][4],",",false);
					_attributess[i] =  Tools.splitStrToIntArr2(strLineArr[i][5],"|",",",false); 
					_infos = Tools.addToStrArr(_infos,strLineArr[i][6]);
				}
			}
			strLineArr = null;
		}
	}


	/// <summary>
	/// Drops every table, so the next ReadFileData call reloads the file.
	/// </summary>
	private static void Clear()
	{
		_numbers = null;
	    _names = null;
		_replaceNums = null;
		_times = null;
        _conditionss = null;
	    _attributess = null;
		_infos = null;
	}
}
