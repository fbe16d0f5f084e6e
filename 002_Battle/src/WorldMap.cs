/*
 * Loads the world map table from /Data/worldmap.txt into parallel static arrays that share one row
 * index, then builds one WorldMap per row into GameData._worldMaps. ReadFileData parses only while
 * those arrays are empty, so Clear must run before a reload picks up new data, and it calls
 * InitWorldMap in either case. GetOpenMap filters the built maps against the main role's tasks and
 * level. GetAreaDataArr passes region labels to the UI as strings.
 */
using Sdk;
using Games;

//世界地图
public class WorldMap
{
	//地图编号
	public int _num;
	//地图名字
	public string _name;
	//开启条件   格式：数组( (类型，参数) , (类型，参数) .. )
	//类型：1任务已接  2任务已完成  3人物等级
	//参数: 任务id   任务id   等级
	public int[][] _conditions;
	//地图对应编号
	public int _mapNum;
	//图标坐标
	public float[] _iconPos;
	//名字坐标
	public float[] _namePos;
	
	private static int[] _numbers;
	private static string[] _names;
	private static int[][][] _conditionArr;
	private static int[] _mapNums;
	private static float[][] _iconPosArr;
	private static float[][] _namePosArr;
	
	//区域名
	private static int[] _areaNums;
	private static string[] _areaNames;
	//名字坐标
	private static float[][] _areaNamePosArr;
	
	
	/// <summary>
	/// Copies one row by looking num up in _numbers; an unknown number leaves every field except
	/// _num at its default.
	/// </summary>
	public WorldMap(int num)
	{
		_num = num;
		int _index = Sdk.Tools.getIndexByInt(_numbers , num);
		if (_index >= 0)
		{
			_name = _names[_index];
			_conditions = _conditionArr[_index];			
			_name = _names[_index];
			_mapNum = _mapNums[_index];
			_iconPos = _iconPosArr[_index];
			_namePos = _namePosArr[_index];
		}
	}
	
	//初始化世界地图
	public static void InitWorldMap()
	{
		// With no parsed data, the previous GameData._worldMaps is left untouched.
		if (_numbers == null)
		{
			return;
		}
		GameData._worldMaps = null;
		for (int i = 0; i < _numbers.Length; i++)
		{
			WorldMap _worldMap = new WorldMap(_numbers[i]);
			GameData._worldMaps = ext<WorldMap>.AddOrMake(GameData._worldMaps , _worldMap);
		}
	}
	
	//得到已经开启的地图
	public static WorldMap[] GetOpenMap(WorldMap[] worldMaps)
	{
		if (worldMaps == null)
			return null;
		
		WorldMap[] _return = null;
		for (int i = 0; i < worldMaps.Length; i++)
		{
			int[][] _conditions = worldMaps[i]._conditions;			
			// Maps with no condition array at all are never returned.
			if (_conditions != null)
			{
				bool _open = true;
				// A first condition type of zero or less marks the map as always open and skips
				// every check. Otherwise every pair must hold, and unknown types are ignored; for
				// example, {{3,20},{2,105}} opens only at level 20 or above with task 105
				// completed.
				if (_conditions[0][0] > 0)
				{
					for (int j = 0; j < _conditions.Length; j++)
					{
						if (_conditions[j][0] == 1)		//任务已接
						{
							if (!TaskManager.GetInstance().CheckTaskAccepted(GameData.mainRole , _conditions[j][1]))
							{
								_open = false;	
								break;
							}
						}
						else if (_conditions[j][0] == 2)	//任务已完成
						{
							if (!TaskManager.GetInstance().CheckTaskCompleted(GameData.mainRole , _conditions[j][1]))
							{
								_open = false;	
								break;
							}
						}
						else if (_conditions[j][0] == 3)	//人物等级
						{
							if (GameData.mainRole.Lv < _conditions[j][1])
							{
								_open = false;	
								break;
							}
						}						
					}
				}
				if (_open)
				{
					_return = ext<WorldMap>.AddOrMake(_return , worldMaps[i]);
				}
			}
		}
		// Returns null rather than an empty array when no map is open.
		return _return;
	}
	
	
	
	
	//区域名
	public static string[][] GetAreaDataArr()
	{
		if (_areaNums == null)
		{
			return null;
		}
		string[][] _return = null;
		for (int i = 0; i < _areaNums.Length; i++)
		{
			// Each entry is name, x, y; the coordinates become strings by concatenation, and
			// WorldMapUI parses them back with str2float.
			_return = ext<string[]>.AddOrMake(_return , new string[]{_areaNames[i] , _areaNamePosArr[i][0] + string.Empty , _areaNamePosArr[i][1] + string.Empty});
		}
		return _return;
	}
	
	
	
	
	//读取文件
	public static void ReadFileData()
	{
		if (_numbers == null)
		{
			Clear();
			string _txt = Sdk.Tools.readTextFile("/Data/worldmap.txt");
			string[][] _data = Sdk.Tools.getStrLineArrEx2(_txt , "worldmap:" , "end" , null , "\t");
			if (_data != null)
			{
				int _length = _data.Length;
				// Only _conditionArr is sized up front, while the other columns grow row by row,
				// so all of them keep the row order of _data.
				_conditionArr = new int[_length][][];
				for (int i = 0; i < _length; i++)
				{
					_numbers = Sdk.Tools.addToIntArr(_numbers , Sdk.Tools.str2int(_data[i][0]));
					_names = Sdk.Tools.addToStrArr(_names , _data[i][1]);
					_conditionArr[i] = Sdk.Tools.splitStrToIntArr2(_data[i][2] , "|" , "," , false);
					_mapNums = Sdk.Tools.addToIntArr(_mapNums , Sdk.Tools.str2int(_data[i][3]));
					_iconPosArr = Sdk.Tools.addToFloatArr2(_iconPosArr , Sdk.Tools.splitStrToFloatArr(_data[i][4] , "," , false));
					_namePosArr = Sdk.Tools.addToFloatArr2(_namePosArr , Sdk.Tools.splitStrToFloatArr(_data[i][5] , "," , false));
				}
				
				// The area section is read only when the worldmap section was found.
				_data = Sdk.Tools.getStrLineArrEx2(_txt , "area:" , "end" , null , "\t");
				if (_data != null)
				{
					for (int i = 0; i < _data.Length; i++)
					{
						_areaNums = Sdk.Tools.addToIntArr(_areaNums , Sdk.Tools.str2int(_data[i][0]));
						_areaNames = Sdk.Tools.addToStrArr(_areaNames , _data[i][1]);
						_areaNamePosArr = Sdk.Tools.addToFloatArr2(_areaNamePosArr , Sdk.Tools.splitStrToFloatArr(_data[i][2] , "," , false));
					}
				}
				
				
				_data = null;
			}
			_txt = null;
		}
		InitWorldMap();
	}
	
	public static void Clear()
	{
		// GameData._worldMaps is left as it is here.
		_numbers = null;
		_names = null;
		_conditionArr = null;
		_mapNums = null;
		_iconPosArr = null;
		_namePosArr = null;
		_areaNums = null;
		_areaNames = null;
		_areaNamePosArr = null;
	}
}
