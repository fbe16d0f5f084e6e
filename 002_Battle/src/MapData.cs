/*
 * Loads map configuration from map.txt (map rows, exit portals and entry points) and from
 * npcWarpPortal.txt into parallel static arrays, and builds per-map instances from them. The
 * constructor loads the files if needed, finds the row by map number and splits the packed
 * small-map and music strings into separate fields. LoadOutMap turns a map's exit-portal rows into
 * trigger boxes under one parent and labels each with the destination map's name, found through
 * the entry-point table. CheckChangeMapCondition turns a condition pair into a prompt string, or
 * into null when the condition is met.
 */
using UnityEngine;
using Sdk;

/// <summary>
/// 地图
/// </summary>
public class MapData
{
	private const string TAG = "MapData ";
	//地图编号
	private int number;
	//地图名称
	private string name;
	//地图单位名称
	private string mapUnityName;
	//地图贴图 宽,高,平铺
	private float[] mapSize;
	//小地图
	private string smallMap;
	/// <summary>
	/// Width and height taken from the second and third comma-separated values of the small-map
	/// column.
	/// </summary>
	private int w_SmallMap;
	private int h_SmallMap;
	//地图音乐
	private int music;
	/// <summary>
	/// Second comma-separated value of the music column; it stays 0 when that value is absent.
	/// </summary>
	private int music_RandomBattle;
	//地图到入点位编号 默认
	private int inNum_Init;
	//进入地图世界地图需达到的条件类型
	//如{{1,10},{2,20001},...}
	private int[][] intoCondOnWorldMap;
	//敌人信息
	private string[][] enemyInfo;

	
	#region 配置（地图编号，地图名，地图Unity对象名，AOI显示尺寸，小地图图片名，背景音乐，怪物数量）
    /// <summary>
    /// Parallel arrays indexed by map row: numberArr[i] is the map number of row i, and every other
    /// array's [i] belongs to that same row.
    /// </summary>
    private static int[] numberArr ;
    private static string[] nameArr ;
    private static string[] mapUnityNameArr ;
    private static float[][] mapSizeArr ;
    private static string[] smallMapArr ;
    private static string[] musicArr ;
	private static int[] inNum_InitArr ;
	private static int[][][] intoCondOnWorldMapArr;
	private static string[][][] enemyInfoArr;
	#endregion
	
	#region 出传送门配置
	/// <summary>
	/// Exit portals: outNumArr_Out[j] is a portal number and mapNumArr_Out[j] is the number of the
	/// map it stands in. areaArr_Out and outNameArr_Out are also indexed by the same row j.
	/// </summary>
	public static int[] outNumArr_Out;
	public static int[] mapNumArr_Out;
	private static float[][][] areaArr_Out;//位置Xyz,角度XYZ,缩放XYZ
	//进入传出传送门点所需条件配置   0（不需要），1等级限制，2完成任务指定编号的任务，3接取的任务指定编号任务
	public static int[][] changeMapCondArr_Out;
	//进入入点编号
	public static int[] inNumArr_Out;
	//传送门文本名
	private static string[] outNameArr_Out;
	#endregion

    /// <summary>
    /// 传送门进入配置信息
    /// </summary>
    public static int[] inNumArr_In;
    /// <summary>
    /// Entry points: inNumArr_In[k] is an entry point number, mapNumArr_In[k] its map,
    /// pointArr_In[k] its coordinates and rotationArr_In[k] its facing.
    /// </summary>
    public static int[] mapNumArr_In;
    public static float[][] pointArr_In;
    public static float[] rotationArr_In;

    #region NPC开启传送门配置
    /// <summary>
    /// NPC warp portal rows hold a number, a map, an NPC number, a comma list of target entry
    /// points, and conditions split with "|" and ",".
    /// </summary>
    public static int[] numArr_NpcWarpPortal;
    public static int[] mapNumArr_NpcWarpPortal;
    public static int[] npcNumArr_NpcWarpPortal;
    public static int[][] gotoInNumArr_NpcWarpPortal;
    public static int[][][] condArr_NpcWarpPortal;
    #endregion

	/// <summary>
    /// 初始化
	/// </summary>
	/// <param name="num"></param>
    public MapData(int num)
    {
        // Loads the tables on first use, so a MapData can be built before any explicit load call.
        MapData.ReadFileData();
        int index = Sdk.Tools.getIndexByInt(MapData.numberArr, num);
        // An unknown map number leaves every field at its default.
        if (index >= 0)
		{
            this.number 				= 	MapData.numberArr[index];
            this.name 				= 	MapData.nameArr[index];
            this.mapUnityName 		= 	MapData.mapUnityNameArr[index];
            this.mapSize 			= 	MapData.mapSizeArr[index];
			
			//小地图分解 图片名称，宽，高
			string[] tmpArr = null;
			if(MapData.smallMapArr != null)
			{
	            // The small-map column packs "image,width,height"; all three values are read once
	            // the split yields anything.
	            tmpArr = Sdk.Tools.splitStr(MapData.smallMapArr[index], ",", false);
				if(tmpArr != null && tmpArr.Length > 0)
				{
		            this.smallMap 			= 	tmpArr[0];
					this.w_SmallMap			=	Sdk.Tools.str2int(tmpArr[1]);
					this.h_SmallMap			=	Sdk.Tools.str2int(tmpArr[2]);
				}
			}
			//地图音乐分解
			tmpArr = Sdk.Tools.splitStr(MapData.musicArr[index], ",", false);
			if(tmpArr != null && tmpArr.Length > 0)
			{
	            this.music 				= 	Sdk.Tools.str2int(tmpArr[0]);
				if(tmpArr.Length > 1)
				{
					this.music_RandomBattle 				= 	Sdk.Tools.str2int(tmpArr[1]);
				}
			}
			
			this.inNum_Init			=	MapData.inNum_InitArr[index];
			
			this.intoCondOnWorldMap 	= 	MapData.intoCondOnWorldMapArr[index];
			// enemyInfoArr is always allocated when the map section loads; a row without enemy
			// data still yields null here.
			if(MapData.enemyInfoArr != null)
			{
            	this.enemyInfo 		= 	MapData.enemyInfoArr[index];
			}
		}
    }
	
	public int Number
	{
		get
		{
			return this.number;
		}
	}
	
	public string Name
	{
		get
		{
			return this.name;
		}
	}
	
	public string MapUnityName
	{
		get
		{
			return this.mapUnityName;
		}
	}
	
	public float[] MapSize
	{
		get
		{
			return this.mapSize;
		}
	}
	
	public string SmallMap
	{
		get
		{
			return this.smallMap;
		}
	}
	
	public int W_SmallMap
	{
		get
		{
			return this.w_SmallMap;
		}
	}
	
	public int H_SmallMap
	{
		get
		{
			return this.h_SmallMap;
		}
	}
	
	public int Music
	{
		get
		{
			return this.music;
		}
	}
	
	public int Music_RandomBattle
	{
		get
		{
			return this.music_RandomBattle;
		}
	}
	
	public int InNum_Init
	{
		get
		{
			return this.inNum_Init;
		}
	}
	
	public string[][] EnemyInfo
	{
		get
		{
			return this.enemyInfo;
		}
	}
	
	public static string GetName(int num)
	{
		int index = Sdk.Tools.getIndexByInt(numberArr, num);
		
		if(index >= 0)
		{
			return nameArr[index];
		}
		
		return string.Empty;
	}
	
	public static int GetInNum_Init(int num)
	{
		int index = Sdk.Tools.getIndexByInt(numberArr, num);
		
		if(index >= 0)
		{
			return inNum_InitArr[index];
		}
		
		return 0;
	}
	
	/// <summary>
	/// Chains two lookups: map number to default entry point number, then entry point to
	/// coordinates. An unknown map gives entry number 0, and an entry point missing from the
	/// in-table gives null.
	/// </summary>
	public static float[] GetInPoint_Init(int num)
	{
		
		//入点ID	地图ID	坐标	朝向	说明
		
		int inNum_Init = GetInNum_Init(num);
		int index = Sdk.Tools.getIndexByInt(inNumArr_In, inNum_Init);
		if(index >= 0)
		{
			return pointArr_In[index];
		}
		return null;
	}
	
	#region 转移传送门
	public static GameObject LoadOutMap(MapData mapData, Transform parent)
	{
		GameObject outMap = null;
		// The null check lets a file without an out section return null.
		for(int i = 0; outNumArr_Out != null && i < outNumArr_Out.Length; i++)
		{
			if(mapNumArr_Out[i] == mapData.Number)
			{
				// The "OutMap" parent is created only when a row matches, so a map with no portal
				// rows gets null back.
				if(outMap == null)
				{
					outMap = new GameObject("OutMap");
					outMap.transform.parent = parent;
				}
				
				int num = outNumArr_Out[i];//出传送门编号
				int mapNum = mapNumArr_Out[i];
				float[][] area = areaArr_Out[i];
				// Rows whose area column was "0" have no area and get no trigger, although the
				// parent may already exist.
				if(area == null)
				{
					continue;
				}
				//传送门名称作为物体名称
				GameObject gO = new GameObject(string.Empty + outNameArr_Out[i]);
				BoxCollider boxCollider = gO.AddComponent<BoxCollider>();
				boxCollider.isTrigger = true;
				gO.transform.parent = outMap.transform;
				// area holds three triples: position, Euler rotation and scale, all applied in
				// local space under OutMap.
				gO.transform.localPosition = new Vector3(area[0][0], area[0][1], area[0][2]);
				gO.transform.localRotation = Quaternion.Euler(area[1][0], area[1][1], area[1][2]);
				gO.transform.localScale = new Vector3(area[2][0], area[2][1], area[2][2]);
				MyTrigger myTrigger = gO.AddComponent<MyTrigger>();
				myTrigger.num = num;
				myTrigger.mapNum = mapNum;
				myTrigger.type_Trigger = MyTrigger.Type_Trigger.TYPE_OutMap;
				
				//目标传送点编号
				if(inNumArr_Out != null)
				{
					int inNum = inNumArr_Out[i];
					// The destination entry point's map supplies the trigger's Note text only; the
					// trigger's own mapNum was already set to the map the portal stands in.
					int index = Sdk.Tools.getIndexByInt(inNumArr_In, inNum);
					if(index >= 0)
					{
						//目标地图编号
						mapNum = mapNumArr_In[index];
						myTrigger.Note = GetName(mapNum);
					}
				}
				
				Tools.setLayerRecursively(gO, 9);
				
				//大地图上显示为标签
				if(Games.Game.GetInstance().minimap != null && !"0".Equals(gO.name))
				{
					Games.Game.GetInstance().minimap.AddObject(gO, gO.name, "Dot", Color.blue, USMinimap.BigmapDrawType.kDTListOnly);
				}

			}
		}
		return outMap;
	}
	#endregion
	
	/// <summary>
	/// 检查进入地图条件
	/// </summary>
	/// <returns>
	/// null：符合条件
	/// 非null：不符合条件显示提示内容
	/// </returns>
	/// <param name='cond'>
	/// Cond.
	/// </param>
	public static string CheckChangeMapCondition(int[] cond)
	{
		
		if(cond != null && cond.Length >= 1)
		{
			// cond[0] selects the check and cond[1] is its argument. For example, {1,10} returns a
			// prompt while the role is below level 10. Types other than 1 to 3, and a null or
			// empty cond, return null, meaning the role may enter.
			byte type = (byte)cond[0];
			
			if(type == 1)//1等级限制
			{
				if(GameData.mainRole.Lv < cond[1])
				{
					string promptInfo = "进入需达到“" + cond[1] + "”级"; 
					return promptInfo;
				}
			}
			else if(type == 2)//2完成任务指定编号的任务
			{
				int CommonTaskNumber = cond[1];
				// For task conditions, the prompt shows the task's required role level and its
				// name.
				bool isFinish = TaskManager.GetInstance().CheckTaskFinished(GameData.mainRole, CommonTaskNumber);
				//如果没有完成 提示前往任务对话人那里完成任务才可进入
				if(!isFinish)
				{
					int lv = CommonTask.GetNeedRoleLv(CommonTaskNumber);
					
					string promptInfo = ("进入需完成" + lv + "级任务 " + CommonTask.GetName(CommonTaskNumber));
					return promptInfo;
				}
			}
			else if(type == 3)//3接取的任务指定编号任务
			{
				int CommonTaskNumber = cond[1];
				bool isAccept = TaskManager.GetInstance().CheckTaskAccepted(GameData.mainRole, CommonTaskNumber);
				//如果没有接取 提示前往任务对话人那里接取任务才可进入
				if(!isAccept)
				{
					int lv = CommonTask.GetNeedRoleLv(CommonTaskNumber);
					string promptInfo = ("进入需接取" + lv + "级任务 " + CommonTask.GetName(CommonTaskNumber));
					return promptInfo;
				}
			}
		}
		
		return null;
	}
	
	#region 读取配置文件及配套方法
    /// <summary>
    /// 读取配置文件
    /// </summary>
    public static void ReadFileData()
    {
        // nameArr serves as the loaded flag; after ClearFileData, the next call rereads both
        // files.
        if (MapData.nameArr == null)
        {
            ClearFileData();

            string fileData = Sdk.Tools.readTextFile("/Data/map.txt");

            // map.txt holds three sections, each between its own start and end markers, with rows
            // split on tabs.
            string[][] data = Sdk.Tools.getStrLineArrEx2(fileData, "data:", "dataEnd", null, "\t");
            string[][] OutData = Sdk.Tools.getStrLineArrEx2(fileData, "out:", "outEnd", null, "\t");
                string[][] InData = Sdk.Tools.getStrLineArrEx2(fileData, "in:", "inEnd", null, "\t");
            fileData = null;
            if (data != null)
            {
            int dataCount = data.Length;
            // These three arrays are sized up front and filled by row index, so a "0" column
            // leaves a null slot that stays aligned with numberArr. The other arrays grow by
            // appending.
            MapData.smallMapArr = new string[dataCount];
			MapData.intoCondOnWorldMapArr = new int[dataCount][][];
			MapData.enemyInfoArr = new string[dataCount][][];
            for (int i = 0; i < dataCount; i++)
            {
                MapData.numberArr = Sdk.Tools.addToIntArr(MapData.numberArr, Sdk.Tools.str2int(data[i][0])); 
                MapData.nameArr = Sdk.Tools.addToStrArr(MapData.nameArr, data[i][1]);
                MapData.mapUnityNameArr = Sdk.Tools.addToStrArr(MapData.mapUnityNameArr, data[i][2]); 
                MapData.mapSizeArr = Sdk.Tools.addToFloatArr2(MapData.mapSizeArr, Sdk.Tools.splitStrToFloatArr(data[i][3], ",", false));
				if(!data[i][4].Equals("0"))
				{
                	MapData.smallMapArr[i] = data[i][4];
				}
                MapData.musicArr = Sdk.Tools.addToStrArr(MapData.musicArr, data[i][5]);
                
				MapData.inNum_InitArr = Sdk.Tools.addToIntArr(MapData.inNum_InitArr, Sdk.Tools.str2int(data[i][6]));

				if(!data[i][7].Equals("0"))
				{
                	MapData.intoCondOnWorldMapArr[i] = Sdk.Tools.splitStrToIntArr2(data[i][7], "|", ",", false);
				}
				// Column 10 is optional: rows with 10 or fewer columns keep a null enemy entry.
				if(data[i].Length > 10 && !data[i][10].Equals("0"))
				{
					//怪物数量前两项为怪物配置编号，最后一项怪物数量(未启用)怪物组用-1分隔
	                MapData.enemyInfoArr[i] = Sdk.Tools.splitStrToStrArr2(data[i][10], "|", ",", false);
				}
            }
            }
			if(OutData != null)
            {
            int outDataCount = OutData.Length;
			// Area and name are filled by row index, so they line up with outNumArr_Out even when
			// a value is missing.
			MapData.areaArr_Out = new float[OutData.Length][][];
			MapData.outNameArr_Out = new string[OutData.Length];
			for(int j = 0; j < outDataCount; j++)
            {
                MapData.outNumArr_Out = Sdk.Tools.addToIntArr(MapData.outNumArr_Out, Sdk.Tools.str2int(OutData[j][0]));
                MapData.mapNumArr_Out = Sdk.Tools.addToIntArr(MapData.mapNumArr_Out, Sdk.Tools.str2int(OutData[j][1]));
				
				// "0" here means the portal has no trigger area.
				if(!OutData[j][2].Equals("0"))
				{
					MapData.areaArr_Out[j] = Sdk.Tools.splitStrToFloatArr2(OutData[j][2], "|", ",", false);
				}
				//存在条件则添加
				if(OutData[j].Length > 3)
				{
					// The condition and target entry point columns are appended only for rows with
					// more than three columns.
					MapData.changeMapCondArr_Out = Sdk.Tools.addToIntArr2(MapData.changeMapCondArr_Out, Sdk.Tools.splitStrToIntArr(OutData[j][3], ",", false));
					MapData.inNumArr_Out = Sdk.Tools.addToIntArr(MapData.inNumArr_Out, Sdk.Tools.str2int(OutData[j][4]));
				}
				
				// Names are stored by row index, so a row without one leaves a null slot.
				if(OutData[j].Length > 6)
				{
					MapData.outNameArr_Out[j] = OutData[j][6];
				}
            }
            }
			
			if(InData != null)
            {
            int inDataCount = InData.Length;
            for (int j = 0; j < inDataCount; j++)
            {
                MapData.inNumArr_In = Sdk.Tools.addToIntArr(MapData.inNumArr_In, Sdk.Tools.str2int(InData[j][0]));
                MapData.mapNumArr_In = Sdk.Tools.addToIntArr(MapData.mapNumArr_In, Sdk.Tools.str2int(InData[j][1]));	
                MapData.pointArr_In = Sdk.Tools.addToFloatArr2(MapData.pointArr_In, Sdk.Tools.splitStrToFloatArr(InData[j][2], ",", false));
                MapData.rotationArr_In = Sdk.Tools.addToFloatArr(MapData.rotationArr_In, Sdk.Tools.str2float(InData[j][3]));
            }
            }
            #region NPC开启传送门

            // NPC warp portals come from a separate file but load in the same call, under the same
            // nameArr check.
            fileData = Sdk.Tools.readTextFile("/Data/npcWarpPortal.txt");

            string[][] NpcWarpPortalData = Sdk.Tools.getStrLineArrEx2(fileData, "data:", "dataEnd", null, "\t");
            fileData = null;
            if (NpcWarpPortalData != null)
            {
                int dataCount = NpcWarpPortalData.Length;
                MapData.condArr_NpcWarpPortal = new int[dataCount][][];
                for (int i = 0; i < dataCount; i++)
                {
                    MapData.numArr_NpcWarpPortal = Sdk.Tools.addToIntArr(MapData.numArr_NpcWarpPortal, Sdk.Tools.str2int(NpcWarpPortalData[i][0]));
                    MapData.mapNumArr_NpcWarpPortal = Sdk.Tools.addToIntArr(MapData.mapNumArr_NpcWarpPortal, Sdk.Tools.str2int(NpcWarpPortalData[i][1]));
                    MapData.npcNumArr_NpcWarpPortal = Sdk.Tools.addToIntArr(MapData.npcNumArr_NpcWarpPortal, Sdk.Tools.str2int(NpcWarpPortalData[i][2]));
                    MapData.gotoInNumArr_NpcWarpPortal = Sdk.Tools.addToIntArr2(MapData.gotoInNumArr_NpcWarpPortal, Sdk.Tools.splitStrToIntArr(NpcWarpPortalData[i][3], ",", false));
                    MapData.condArr_NpcWarpPortal[i] = Sdk.Tools.splitStrToIntArr2(NpcWarpPortalData[i][4], "|", ",", false);
                }
            }
            #endregion
            
        }
    }

    /// <summary>
    /// Resets every table, including the NPC portal data, so that the next ReadFileData reads both
    /// files again.
    /// </summary>
    public static void ClearFileData()
    {
        MapData.numberArr = null;
        MapData.nameArr = null;
        MapData.mapUnityNameArr = null;
        MapData.mapSizeArr = null;
        MapData.smallMapArr = null;
        MapData.musicArr = null;
		MapData.inNum_InitArr = null;
		MapData.intoCondOnWorldMapArr = null;
		MapData.enemyInfoArr = null;

		MapData.outNumArr_Out = null;
		MapData.mapNumArr_Out = null;
		MapData.areaArr_Out = null;
		MapData.changeMapCondArr_Out = null;
		MapData.inNumArr_Out = null;

         MapData.inNumArr_In = null;
         MapData.mapNumArr_In = null;
         MapData.pointArr_In = null;
         MapData.rotationArr_In = null;
        MapData.outNameArr_Out = null;

        #region NPC开启传送门操作
        MapData.numArr_NpcWarpPortal = null;
        MapData.mapNumArr_NpcWarpPortal = null;
        MapData.npcNumArr_NpcWarpPortal = null;
        MapData.gotoInNumArr_NpcWarpPortal = null;
        MapData.condArr_NpcWarpPortal = null;
        #endregion
    }
    #endregion
}
