/*
 * Holds the weekly schedule for two arena events, regular matches and the king event, read from a
 * config text file into parallel static arrays where index i is row i of that event's section.
 * ReadFileData has to fill those arrays before the constructor, GetAthleticsByTime, GetAlertstr or
 * AthleticsInfo run, because all of them index or loop over them. An instance built from a type
 * and a row number copies that row's values, plus the next two king rows, so GetAlertstr2 can
 * compute countdowns from them. SetPromotionRank rewrites the king rankings stored on a role's
 * players, based on how far the current server day has moved past the stage end times.
 */
using UnityEngine;
using System;

public class Athletics{
	
	#region 数据
	/// <summary>
	/// Per-slot participant record; in SetPromotionRank, an _id above 0 marks an occupied slot and
	/// a _ranking_King of 0 means the player's placing is still undecided.
	/// </summary>
	public struct Player{
		public int _id;
		public string _name;
		public bool _isPrepare;				//是否已经选择上阵人数
		public int _riseInRank;				//本次战斗排名提升
		public int _ranking_King;			//晋级王者排名
		public bool _isWaiver;//是否已经弃权
        public int _ranking;
	}
	/// <summary>
	/// Indexed by day minus one, for days already converted to 1..7 with Monday as 1 and Sunday as
	/// 7, so day 7 reads "日".
	/// </summary>
	static string[] weekDayNum = new string[] { "一", "二", "三", "四", "五", "六", "日" };
	#endregion

	#region match预处理数据
	const string _TAG = "竞技数据：";

	int _matchNum;
	public int MatchNum
	{
		get {
			return _matchNum;
		}
	}

	/// <summary>
	/// Two elements, {minimum, maximum}, taken from the row's role limit columns.
	/// </summary>
	int[] _matchRoleLimitArr;
	public int[] MatchRoleLimitArr
	{
		get {
			return _matchRoleLimitArr;
		}
	}

	/// <summary>
	/// This is the same array object as the static row, so writing into its elements also changes
	/// the shared table; the setter only swaps this instance's reference.
	/// </summary>
	int[] _matchDateArr;
	public int[] MatchDateArr
	{
		get {
			return _matchDateArr;
		}
		set{
			_matchDateArr = value;
		}
	}
    
	/// <summary>
	/// One or two start time strings, split from the config cell on "|".
	/// </summary>
	string[] _matchStartTimes;
	public string[] MatchStartTimes
	{
		get {
			return _matchStartTimes;
		}
	}

    /// <summary>
    /// A new array is built on each read; the second element is -1 when the row has only one start
    /// time, which GetAlertstr2 tests with "&gt; 0" before using it.
    /// </summary>
    public long[] MatchStartTimeLong
    {
        get
        {
            return new long[] { Sdk.Tools.getTimeFromString(_matchStartTimes[0])*1000,
                                _matchStartTimes.Length>1?Sdk.Tools.getTimeFromString(_matchStartTimes[1])*1000:-1};
        }
    }

	/// <summary>
	/// GetAlertstr2 multiplies this by 1000 and adds it to a remaining time, so a start passes out
	/// of its window only once it is this long in the past.
	/// </summary>
	int _matchLastTime;
	public int MatchLastTime
	{
		get {
			return _matchLastTime;
		}
	}

	int _matchjoinCount;
	public int MatchjoinCount
	{
		get {
			return _matchjoinCount;
		}
	}

	int _matchWinDP;
	public int MatchWinDP
	{
		get {
			return _matchWinDP;
		}
	}

	int _matchFailDP;
	public int MatchFailDP
	{
		get {
			return _matchFailDP;
		}
	}
	#endregion

	#region kingtime预处理数据
	int _kingNum;
	public int KingNum
	{
		get {
			return _kingNum;
		}
	}
	
	int[] _kingDateArr;
	public int[] KingDateArr
	{
		get {
			return _kingDateArr;
		}
	}
	
	string _kingStartTime;
	public string KingStartTime
	{
		get {
			return _kingStartTime;
		}
		set{
			_kingStartTime = value;
		}
	}
    public long KingStartTimeLong
    {
        get
        {
            return Sdk.Tools.getTimeFromString(_kingStartTime)*1000;
        }
    }

	int _kingPrepareTime;
	public int KingPrepareTime
	{
		get {
			return _kingPrepareTime;
		}
	}

	int _kingBattleTime;
	public int KingBattleTime
	{
		get {
			return _kingBattleTime;
		}
	}

    /// <summary>
    /// The _2 and _3 fields come from the king rows keyed num+1 and num+2; they keep their default
    /// null or 0 when those rows do not exist.
    /// </summary>
    string _kingStartTime_2;
    public string KingStartTime_2
    {
        get
        {
            return _kingStartTime_2;
        }
    }
    public long KingStartTimeLong_2
    {
        get
        {
            return Sdk.Tools.getTimeFromString(_kingStartTime_2) * 1000;
        }
    }

    int _kingPrepareTime_2;
    public int KingPrepareTime_2
    {
        get
        {
            return _kingPrepareTime_2;
        }
    }

    int _kingBattleTime_2;
    public int KingBattleTime_2
    {
        get
        {
            return _kingBattleTime_2;
        }
    }

    string _kingStartTime_3;
    public string KingStartTime_3
    {
        get
        {
            return _kingStartTime_3;
        }
    }
    public long KingStartTimeLong_3
    {
        get
        {
            return Sdk.Tools.getTimeFromString(_kingStartTime_3) * 1000;
        }
    }

    int _kingPrepareTime_3;
    public int KingPrepareTime_3
    {
        get
        {
            return _kingPrepareTime_3;
        }
    }

    int _kingBattleTime_3;
    public int KingBattleTime_3
    {
        get
        {
            return _kingBattleTime_3;
        }
    }
	#endregion
	
	/// <summary>
	/// 匹配类型  0=匹配赛    1=竞技王
	/// </summary>
	int _type;
	/// <summary>
	/// Read in the constructor, where 0 selects the match fields and any other value selects the
	/// king fields.
	/// </summary>
	public int Type
	{
		get {
			return _type;
		}
	}

	#region constructor
	/// <summary>
	/// A num not found in the table leaves every field but _matchNum or _kingNum at its default.
	/// Example: king num 1 copies the rows keyed 1, 2 and 3 into the plain, _2 and _3 fields.
	/// </summary>
	public Athletics(int type,int num)
	{
		_type = type;
		if(type == 0){
			_matchNum = num;
			int index = Sdk.Tools.getIndexByInt(_matchNums,num);
			if(index >= 0){
				_matchRoleLimitArr = new int[]{_matchRoleMins[index],_matchRoleMaxs[index]};
				_matchDateArr = _matchDates[index];
				_matchStartTimes = _matchStartTimeArr[index];
				_matchLastTime = _matchLastTimes[index];
				_matchjoinCount = _matchjoinCounts[index];
				_matchWinDP = _matchWinDPs[index];
				_matchFailDP = _matchFailDPs[index];
			}
		}else{
			_kingNum = num;
			int index = Sdk.Tools.getIndexByInt(_kingNums,num);
			if(index >= 0){
				
				_kingDateArr = _kingDates[index];
				_kingStartTime = _kingStartTimes[index];
				_kingPrepareTime = _kingPrepareTimes[index];
				_kingBattleTime = _kingBattleTimes[index];

                // The follow-on rows are looked up only when the base row exists, so an unknown
                // num also leaves the _2 and _3 fields empty.
                int index_2 = Sdk.Tools.getIndexByInt(_kingNums, num+1);
                if (index_2 >= 0)
                {
                    _kingStartTime_2 = _kingStartTimes[index_2];
                    _kingPrepareTime_2 = _kingPrepareTimes[index_2];
                    _kingBattleTime_2 = _kingBattleTimes[index_2];
                }

                int index_3 = Sdk.Tools.getIndexByInt(_kingNums, num + 2);
                if (index_3 >= 0)
                {
                    _kingStartTime_3 = _kingStartTimes[index_3];
                    _kingPrepareTime_3 = _kingPrepareTimes[index_3];
                    _kingBattleTime_3 = _kingBattleTimes[index_3];
                }
			}
		}
	}
	#endregion
	
	#region some func
	/// <summary>
	/// Precedence is: a saved match number on the role, then a saved king time, then today's
	/// weekday checked against match rows before king rows. King instances are always created with
	/// num 1, and null is returned when no row lists today.
	/// </summary>
	static public Athletics GetAthleticsByTime(long time,Role role)
	{
		if(role.AthleticsMatchNum > 0){
			return new Athletics(0,role.AthleticsMatchNum);
		}

		if(role.AthleticsKingTime > 0){
			return new Athletics(1,1);
		}

		int timeDays = (int)GameData.GetServerDateTime().DayOfWeek;
		// DayOfWeek gives Sunday as 0; mapping it to 7 matches the converted config days, so
		// Sunday compares as the last day of the week.
		if(timeDays == 0)timeDays = 7;
		for (int i = 0; i < _matchDates.Length; i++) {
			for (int j = 0; j < _matchDates[i].Length; j++) {
				if(_matchDates[i][j] == timeDays){
					return new Athletics(0,_matchNums[i]);
				}
			}
		}
		
		for (int i = 0; i < _kingDates.Length; i++) {
			for (int j = 0; j < _kingDates[i].Length; j++) {
				if(_kingDates[i][j] == timeDays){
					return new Athletics(1,1);
				}
			}
		}

		return null;
	}

    /// <summary>
    /// Looks only at days later in the current week. Match days are checked before king days, and
    /// the week-over text is returned when neither section has a later day.
    /// </summary>
    static public string GetAlertstr(long time)
    {
        string str = string.Empty;

        int timeDays = (int)GameData.GetServerDateTime().DayOfWeek;
        if(timeDays == 0)timeDays = 7;

        int[] recentArr = null;
        
		for (int i = 0; i < _matchDates.Length; i++) {
			for (int j = 0; j < _matchDates[i].Length; j++) {
                // Stored dates are 1..7 with Sunday as 7, as timeDays is, so a Sunday (7) event is
                // still upcoming from Monday to Saturday, and on Sunday no day is.
                if (_matchDates[i][j] > timeDays)
                {
                    // recentArr starts null and is only passed to addToIntArr when a later day is
                    // found, so it stays null when there is none; the message then names
                    // recentArr[0], the first later day met in row and column order.
                    recentArr = Sdk.Tools.addToIntArr(recentArr, _matchDates[i][j]);
				}
			}
		}

        if (recentArr != null)
        {
            str = "自由匹配活动将在星期";
            str += weekDayNum[recentArr[0] - 1];
            return str + "开启";
        }

        // recentArr is still null here, because a non-null result from the match loops already
        // returned.
        for (int i = 0; i < _kingDates.Length; i++)
        {
            for (int j = 0; j < _kingDates[i].Length; j++)
            {
                if (_kingDates[i][j] > timeDays)
                {
                    recentArr = Sdk.Tools.addToIntArr(recentArr, _kingDates[i][j]);
                }
            }
        }

        if (recentArr != null)
        {
            str = "竞技之王活动将在星期";
            str += weekDayNum[0];
            return str + "开启";
        }

        return "活动本周已结束，敬请期待下周活动！";
    }

    /// <summary>
    /// Works on the time since today's 00:00:00 on the server clock. A positive remaining time
    /// gives a countdown, a finished last window gives the ended text, and anything in between,
    /// meaning the event is running, gives an empty string.
    /// </summary>
    public string GetAlertstr2()
    {
        long time = GameData.GetServerTime() - Sdk.Tools.GetTime_TodaySomeTime(GameData.GetServerDateTime(), 0, 0, 0);

        long alertRemainTime = -1;
        int lastTime = 0;

        if (_type == (int)AthleticsUIMgr.ATHLETICS.MATCH)
        {
            alertRemainTime = MatchStartTimeLong[0] - time;
            lastTime = _matchLastTime;

            // The first match window is over once its start plus lastTime*1000 lies in the past.
            // Example: remaining -5000 with lastTime 3 gives -5000 + 3000 = -2000 ≤ 0, so the
            // second start time is used if the row has one.
            if (alertRemainTime + lastTime * 1000 <= 0)
            {
                if (MatchStartTimeLong[1] > 0)
                {
                    alertRemainTime = MatchStartTimeLong[1] - time;
                }
            }
        }
        else
        {
            alertRemainTime = KingStartTimeLong - time;
            lastTime = _kingBattleTime + _kingPrepareTime;
        }

        if (alertRemainTime > 0)
        {
            return "开始时间还有：" + Sdk.Tools.getTimeStr4(alertRemainTime);
        }
        else
        {
            // For the king event, the end check uses the third round's start, prepare time and
            // battle time, so "ended" appears only after that last round.
            if (_type == (int)AthleticsUIMgr.ATHLETICS.KING)
            {
                alertRemainTime = KingStartTimeLong_3 - time;
                lastTime = _kingBattleTime_3 + _kingPrepareTime_3;
            }
            if (alertRemainTime + lastTime * 1000 <= 0)
            {
                return "活动已结束！";
            }
            
        }
        return string.Empty;
    }

	/// <summary>
	/// Returns 0 for a num absent from the match table, which also covers an unloaded table.
	/// </summary>
	static public int GetMatchLastTimesByNum(int num)
	{
		int index = Sdk.Tools.getIndexByInt(_matchNums,num);
		if(index >= 0){
			return _matchLastTimes[index];
		}
		return 0;
	}
	#endregion

	#region 读取配置文件
	/// <summary>
	/// Match rows by column: 0 number, 1 minimum roles, 2 maximum roles, 3 comma-separated days, 4
	/// "|"-separated start times, 5 duration, 6 join count, 7 win DP, 8 fail DP.
	/// </summary>
	static int[] _matchNums;
	static int[] _matchRoleMins;
	static int[] _matchRoleMaxs;
	static int[][] _matchDates;
	static string[][] _matchStartTimeArr;
	static int[] _matchLastTimes;
	static int[] _matchjoinCounts;
	static int[] _matchWinDPs;
	static int[] _matchFailDPs;

	/// <summary>
	/// King rows by column: 0 number, 1 days, 2 start time, 3 prepare time, 5 battle time; column 4
	/// is not read.
	/// </summary>
	static int[] _kingNums;
	static int[][] _kingDates;
	static string[] _kingStartTimes;
	static int[] _kingPrepareTimes;
	static int[] _kingBattleTimes;

	/// <summary>
	/// Loads only while _matchNums is null, so later calls do nothing until Clear runs. If the
	/// match section yields no rows, _matchNums stays null and the next call reads the file again.
	/// </summary>
	static public void ReadFileData()
	{
		if(null == _matchNums){

			// The scalar columns grow through addToIntArr starting from their current value, so
			// clearing first keeps a reload from appending onto the old rows.
			Clear();

			string text = Sdk.Tools.readTextFile("/Data/athletics.txt");
			Sdk.Print.printString(_TAG+"readFileData data==============="+text);
			
			//match数据解析
            string[][] strArrArr = Sdk.Tools.getStrLineArrEx2(text, "match:", "end", null, "\t");
            if (strArrArr != null)
            {
                // The jagged day and start-time arrays are sized up front and filled by index,
                // unlike the appended columns, so both stay aligned with row i.
                _matchDates = new int[strArrArr.Length][];
                _matchStartTimeArr = new string[strArrArr.Length][];
                for (int i = 0; i < strArrArr.Length; i++)
                {
					_matchNums = Sdk.Tools.addToIntArr(_matchNums,Sdk.Tools.str2int(strArrArr[i][0]));
					_matchRoleMins = Sdk.Tools.addToIntArr(_matchRoleMins,Sdk.Tools.str2int(strArrArr[i][1]));
					_matchRoleMaxs = Sdk.Tools.addToIntArr(_matchRoleMaxs,Sdk.Tools.str2int(strArrArr[i][2]));
					_matchDates[i] = Sdk.Tools.splitStrToIntArr(strArrArr[i][3],",",false);
					_matchStartTimeArr[i] = Sdk.Tools.splitStr(strArrArr[i][4],"|",false);
					_matchLastTimes = Sdk.Tools.addToIntArr(_matchLastTimes,Sdk.Tools.str2int(strArrArr[i][5]));
					_matchjoinCounts = Sdk.Tools.addToIntArr(_matchjoinCounts,Sdk.Tools.str2int(strArrArr[i][6]));
					_matchWinDPs = Sdk.Tools.addToIntArr(_matchWinDPs,Sdk.Tools.str2int(strArrArr[i][7]));
					_matchFailDPs = Sdk.Tools.addToIntArr(_matchFailDPs,Sdk.Tools.str2int(strArrArr[i][8]));

				}


                //减一，为了保证：
                //1、配置文件中 1代表星期日。星期一到星期六是2-7。
                //2、C#中星期天的名字叫做 Sunday，Sunday在enum中值位0
				for (int i = 0; i < _matchDates.Length; i++) {
					for (int j = 0; j < _matchDates[i].Length; j++) {
                        // Example: config 1 (Sunday) becomes 0 and is then set to 7; 2 (Monday)
                        // becomes 1; 7 (Saturday) becomes 6. This shift must happen exactly once
                        // per load, or the days drift.
                        int currDay = _matchDates[i][j] - 1;
						if(currDay <= 0)currDay = 7;//是否出现越界，保证星期天的名称是7
						_matchDates[i][j] = currDay;
					}
				}
			}
			
			//kingtime数据解析
            strArrArr = Sdk.Tools.getStrLineArrEx2(text, "kingtime:", "end", null, "\t");
            if (strArrArr != null)
            {
                _kingDates = new int[strArrArr.Length][];
                for (int i = 0; i < strArrArr.Length; i++)
                {
					_kingNums = Sdk.Tools.addToIntArr(_kingNums,Sdk.Tools.str2int(strArrArr[i][0]));
					_kingDates[i] = Sdk.Tools.splitStrToIntArr(strArrArr[i][1],",",false);
					_kingStartTimes = Sdk.Tools.addToStrArr(_kingStartTimes,strArrArr[i][2]);
					_kingPrepareTimes = Sdk.Tools.addToIntArr(_kingPrepareTimes,Sdk.Tools.str2int(strArrArr[i][3]));
					// Battle time comes from column 5.
					_kingBattleTimes = Sdk.Tools.addToIntArr(_kingBattleTimes,Sdk.Tools.str2int(strArrArr[i][5]));
				}
                
                //减一，为了保证：
                //1、配置文件中 1代表星期日。星期一到星期六是2-7。
                //2、C#中星期天的名字叫做 Sunday，Sunday在enum中值位0
				for (int i = 0; i < _kingDates.Length; i++) {
					for (int j = 0; j < _kingDates[i].Length; j++) {
						int currDay = _kingDates[i][j]-1;
						if(currDay <= 0)currDay = 7;//是否出现越界，保证星期天的名称是7
						_kingDates[i][j] = currDay;
					}
				}
			}
			
			strArrArr = null;
		}
	} 

	/// <summary>
	/// Nulls every static table, which both resets the appended columns and re-arms the null guard
	/// in ReadFileData.
	/// </summary>
	static public void Clear()
	{
		_matchNums = null;
		_matchRoleMins = null;
		_matchRoleMaxs = null;
		_matchDates = null;
		_matchStartTimeArr = null;
		_matchLastTimes = null;
		_matchjoinCounts = null;
		_matchWinDPs = null;
		_matchFailDPs = null;

		_kingNums = null;
		_kingDates = null;
		_kingStartTimes = null;
		_kingPrepareTimes = null;
		_kingBattleTimes = null;
	}
	#endregion
    /// <summary>
    /// 在这里设置是否自由匹配
    /// </summary>
    /// <returns>The free jjc mode.</returns>
    public static int GetFreedomJJCMode()
    {
        return 1;     //不自由匹配
    }

    /// <summary>
    /// 创建一个Info读取用的字符串需要读取数据核心方法
    /// </summary>
    /// <returns>The info.</returns>
    public static string AthleticsInfo()
    {
        // Needs both sections loaded and the days converted, because it reads the first match row,
        // the first king row and weekDayNum[day - 1]. Example: days {6,7} render as "六,日".
        string str = "活动时间：" + _matchStartTimeArr[0][0] + (_matchStartTimeArr[0].Length > 1 ? "、" + _matchStartTimeArr[0][1] : string.Empty) + "\n";

        str += "赛事安排：";

        for (int i = 0; i < _matchRoleMaxs.Length; i++)
        {
            string tmp = string.Empty;
            for (int j = 0; j < _matchDates[i].Length; j++)
            {
                tmp += weekDayNum[_matchDates[i][j]-1];
                if (j < _matchDates[i].Length - 1)
                {
                    tmp += ",";
                }
            }

            // The maximum role count is printed on both sides, so a maximum of 3 shows as "3V3";
            // the padding keeps later rows aligned under the first.
            str += _matchRoleMaxs[i] + "V" + _matchRoleMaxs[i] + "——每周" + tmp + "\n";
            if (i < _matchRoleMaxs.Length - 1)
            {
                str += "                    ";
            }
        }

        str += "                    竞技王者——每周" + weekDayNum[_kingDates[0][0]-1] + _kingStartTimes[0];

        return str;
    }

    /// <summary>
    /// Only the first time band that the current time-of-day falls below is applied, and it is
    /// applied on every loop pass. After the loop, a single remaining undecided player is made 1.
    /// Writes go straight to the array elements, because Player is a struct and changing a copied
    /// element would be lost.
    /// </summary>
    public static void SetPromotionRank(Role role)
    {
        long time = GameData.GetServerTime() - Sdk.Tools.GetTime_TodaySomeTime(GameData.GetServerDateTime(), 0, 0, 0);
        int Second = -1;
        int Third = -1;
        for (int i = 0; i < role.AthleticsPlayers.Length; i++)
        {
            if (time < AthleticsKingUI._F_Over_T)
            {
                // Players pair up as (i, i+1) for even i, so this band reads index i+1 and expects
                // an even count. Example: rankings 0 and 8 turn the 0 into 4, and two zeros both
                // become 8.
                if (i % 2 == 0)
                {
                    if (role.AthleticsPlayers[i]._ranking_King == 0 && role.AthleticsPlayers[i + 1]._ranking_King == 8)
                    {
                        role.AthleticsPlayers[i]._ranking_King = 4;
                    }
                    else if (role.AthleticsPlayers[i]._ranking_King == 8 && role.AthleticsPlayers[i + 1]._ranking_King == 0)
                    {
                        role.AthleticsPlayers[i + 1]._ranking_King = 4;
                    }
                    else if (role.AthleticsPlayers[i]._ranking_King == 0 && role.AthleticsPlayers[i + 1]._ranking_King == 0)
                    {
                        role.AthleticsPlayers[i + 1]._ranking_King = 8;
                        role.AthleticsPlayers[i]._ranking_King = 8;
                    }
                }
            }
            else if (time < AthleticsKingUI._S_Over_T)
            {
                // Slots 0-3 and 4-end are handled as two halves. Second holds the last undecided
                // occupied slot of a half's first pair and Third that of its second pair. When
                // exactly one of the two is found, that player gets 2.
                if (i < 4)
                {
                    if (i == 0)
                    {
                        Second = Third = -1;
                    }
                    if (role.AthleticsPlayers[i]._id > 0 && role.AthleticsPlayers[i]._ranking_King == 0)
                    {
                        if (i < 2)
                            Second = i;
                        else Third = i;
                    }

                    if (i == 3)
                    {
                        if (Second < 0 && Third >= 0)
                        {
                            role.AthleticsPlayers[Third]._ranking_King = 2;
                        }
                        else if (Third < 0 && Second >= 0)
                        {
                            role.AthleticsPlayers[Second]._ranking_King = 2;
                        }
                    }
                }
                else
                {
                    if (i == 4)
                    {
                        Second = Third = -1;
                    }
                    if (role.AthleticsPlayers[i]._id > 0 && role.AthleticsPlayers[i]._ranking_King == 0)
                    {
                        if (i < 6)
                            Second = i;
                        else Third = i;
                    }

                    if (i == role.AthleticsPlayers.Length - 1)
                    {
                        if (Second < 0 && Third >= 0)
                        {
                            role.AthleticsPlayers[Third]._ranking_King = 2;
                        }
                        else if (Third < 0 && Second >= 0)
                        {
                            role.AthleticsPlayers[Second]._ranking_King = 2;
                        }
                    }
                }
                // On the last pass, every player still at 0, including both sides of a half where
                // each pair had a survivor, is set to 4.
                if (i == role.AthleticsPlayers.Length - 1)
                {
                    for (int j = 0; j < role.AthleticsPlayers.Length; j++)
                    {
                        if (role.AthleticsPlayers[j]._ranking_King == 0)
                            role.AthleticsPlayers[j]._ranking_King = 4;
                    }
                }
            }
            else if (time < AthleticsKingUI._T_Over)
            {
                // In the last band, every player still undecided gets 2.
                if (role.AthleticsPlayers[i]._ranking_King == 0)
                {
                    role.AthleticsPlayers[i]._ranking_King = 2;
                }
            }
        }

        // Counts players still at 0 and remembers the last one. Example: if only index 5 remains
        // at 0, it becomes 1, while two or more zeros leave all rankings unchanged.
        int n = 0;
        int j1 = -1;
        for (int j = 0; j < role.AthleticsPlayers.Length; j++)
        {
            if (role.AthleticsPlayers[j]._ranking_King == 0)
            {
                n++; j1 = j;
            }
        }

        if (n == 1)
        {
            role.AthleticsPlayers[j1]._ranking_King = 1;
        }

        //在这里验证
        for (int i = 0; i < role.AthleticsPlayers.Length; i++)
        {
            // Logs every player's final ranking and name after the conversion.
            Sdk.Print.printWarning("进游戏转化排名情况 role.AthleticsPlayers[i]._ranking_King=" + role.AthleticsPlayers[i]._ranking_King + "  ==" + role.AthleticsPlayers[i]._name);
        }

    }
}
