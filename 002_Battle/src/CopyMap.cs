/*
 * Loads a tab-separated data file of copy maps (areas, copy maps, map groups, map data, in/out
 * points, NPCs and lottery costs) into static parallel arrays, in which the same index across
 * arrays describes one row. Instances are built from a copy-map number by copying that row's
 * values plus the main role's counters. The caller then sets the per-layer arrays and curLayer,
 * and SetMapData resolves the current layer's map, enemy group and entry/exit coordinates.
 * ReadFileData must run before any constructor or static lookup, and the per-layer arrays must be
 * set before SetMapData.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static arrays hold the shared table read from the file, and instance fields hold one copy map's
/// row plus the map state of its current layer.
/// </summary>
public class CopyMap
{
    /// <summary>
    /// Prefix for the log line written by ReadFileData.
    /// </summary>
    private const string TAG = "CopyMap ";

    // ------------- 以下是副本内可变数据 ------------- //
    public byte maxLayer;

    /// <summary>
    /// Layer numbers are 1-based: SetMapData and SetMapIOData read element curLayer - 1 of the
    /// per-layer arrays, so layer 1 reads element 0, and values below 1 or above the array length
    /// are out of range.
    /// </summary>
    public byte curLayer = 1; //规定玩家进来时，默认是第一层


    /// <summary>
    /// Per-layer map numbers. SetMapData takes element curLayer - 1 as the current map number and
    /// looks it up in the mapdata section, so this must be set before SetMapData.
    /// </summary>
    private int[] _copyMapGNumArr;
    public int[] CopyMapGNumArr
    {
        set
        {
            _copyMapGNumArr = value;
        }

        get
        {
            return _copyMapGNumArr;
        }
    }

    /// <summary>
    /// Per-layer entry-point numbers, resolved by SetMapIOData against the inout section into
    /// coordinates.
    /// </summary>
    private int[] _copyMapInPosArr;
    public int[] CopyMapInPosArr
    {
        set
        {
            _copyMapInPosArr = value;
        }

        get
        {
            return _copyMapInPosArr;
        }
    }

    /// <summary>
    /// Per-layer exit-point numbers; SetMapIOData resolves them to the coordinates that LoadOutMap
    /// places the exit model at.
    /// </summary>
    private int[] _copyMapOutPosArr;
    public int[] CopyMapOutPosArr
    {
        set
        {
            _copyMapOutPosArr = value;
        }

        get
        {
            return _copyMapOutPosArr;
        }
    }

    // ------------- 以下是区域相关数据（相关方法） -------------
    private int _areaNum;
    public int AreaNum
    {
        get
        {
            return _areaNum;
        }
    }

    private string _areaName;
    /// <summary>
    /// Filled by the constructor through GetAreaNameByCopyMapNum; it is empty when the copy map is
    /// listed in no area.
    /// </summary>
    public string AreaName
    {
        get
        {
            return _areaName;
        }
    }

    private int[] _areaConds;
    public int[] AreaConds
    {
        get
        {
            return _areaConds;
        }
    }

    private int[] _areaCMNums; //以下关联的副本编号
    public int[] AreaCMNums
    {
        get
        {
            return _areaCMNums;
        }
    }

    /// <summary>
    /// Area table: row i of all four arrays comes from row i of the "area:" section. A condition
    /// row is (kind, value), and a copy-map row lists the copy-map numbers that belong to that
    /// area.
    /// </summary>
    private static int[] _areaNums;
    private static string[] _areaNames;
    private static int[][] _areaCondArr;
    private static int[][] _areaCMNumArr;

    /** 取当前副本所属区域编号(大于0)
     */
    private int GetAreaNumByCopyMapNum(int copyMapNum)
    {
        // Numbers of zero or below return the same 0 as "not found", so callers read 0 as "no
        // area".
        if (copyMapNum <= 0)
        {
            return 0;
        }

        // Scans every area's copy-map list in row order, and the first area containing the number
        // wins. Example: lists [[101,102],[201]] with 201 match at i = 1 and return _areaNums[1].
        for (int i = 0; i < _areaCMNumArr.Length; i++)
        {
            for (int j = 0; j < _areaCMNumArr[i].Length; j++)
            {
                if (copyMapNum == _areaCMNumArr[i][j])
                {
                    return _areaNums[i];
                }
            }
        }

        return 0;
    }

    /** 取当前副本所属区域名称
     */
    private string GetAreaNameByCopyMapNum(int copyMapNum)
    {
        int iAreaNum = GetAreaNumByCopyMapNum(copyMapNum);
        // The area number from the scan is looked up again to find its row; a negative index is
        // treated as not found and yields an empty name.
        int index = Sdk.Tools.getIndexByInt(_areaNums, iAreaNum);
        if (index >= 0)
        {
            return _areaNames[index];
        }

        return string.Empty;
    }

    /** 取可显示副本列表
     */
    public static List<CopyMap> GetShowCopyMapList(int type)
    {
        List<CopyMap> resultList = new List<CopyMap>();
        // Each area row decides visibility from its condition pair; the copy maps of a visible
        // area are then filtered by type.
        for (int i = 0; i < _areaCondArr.Length; i++)
        {
            bool isShowArea = false;
            for (int j = 0; j < _areaCondArr[i].Length; j++)
            {
                // Condition kind 1 needs the task whose number is in the second element to be
                // completed by the main role, and kind 2 needs the main role's level to be at
                // least that value. Any other kind hides the area. Example: (2, 30) shows the area
                // for a level-30 or higher role.
                if (_areaCondArr[i][0] == 1 && TaskManager.GetInstance().CheckTaskCompleted(GameData.mainRole, _areaCondArr[i][1]))
                {
                    isShowArea = true;
                }
                else if (_areaCondArr[i][0] == 2 && GameData.mainRole.Lv >= _areaCondArr[i][1])
                {
                    isShowArea = true;
                }
                else
                {
                    isShowArea = false;
                    break;
                }
            }
            // Only copy maps whose table type equals the requested type are added. Unknown numbers
            // have type -1 and so never match types 1 or 2. Each match builds a full CopyMap
            // instance, which also reads the main role's counters.
            if (isShowArea)
            {
                int[] cmNum = _areaCMNumArr[i];
                for (int f = 0; f < cmNum.Length; f++)
                {
                    if (type == GetCopyMapTypeByNum(cmNum[f]))
                    {
                        resultList.Add(new CopyMap(cmNum[f]));
                    }
                }
            }
        }

        return resultList;
    }
    //--------------------------------------------------- //
    private int _copyMapNum;
    public int CopyMapNum
    {
        get
        {
            return _copyMapNum;
        }
    }

    private string _copyMapName;
    public string CopyMapName
    {
        get
        {
            return _copyMapName;
        }
    }
    /// <summary>
    /// Same value as CopyMapName.
    /// </summary>
    public string Name { get { return _copyMapName; } }

    private int[][] _copyMapOpenConds;
    public int[][] CopyMapOpenConds
    {
        get
        {
            return _copyMapOpenConds;
        }
    }

    /// <summary>副本类型（副本表第4列）：1 单人，2 组队</summary>
    public enum Type_CopyMap { CopyMapType_ingle = 1, CopyMapType_team = 2 }

    /// <summary>
    /// Raw type value read from the copy-map row; GetShowCopyMapList filters on it through
    /// GetCopyMapTypeByNum.
    /// </summary>
    private int _copyMapType;
    public int CopyMapType
    {
        get
        {
            return _copyMapType;
        }
    }

    private int[] _copyMapLevels;
    public int[] CopyMapLevels
    {
        get
        {
            return _copyMapLevels;
        }
    }

    /// <summary>
    /// 1-based difficulty selection: CopyMapSuggestLv and SetEnemyArea read element _copyMapLevel -
    /// 1 of their per-level arrays, so the default of 1 picks the first entry.
    /// </summary>
    private int _copyMapLevel = 1;
    public int CopyMapLevel
    {
        set
        {
            _copyMapLevel = value;
        }

        get
        {
            return _copyMapLevel;
        }
    }

    private int[] _copyMapSuggestLvs;
    public int[] CopyMapSuggestLvs
    {
        get
        {
            return _copyMapSuggestLvs;
        }
    }

    private int _copyMapSuggestLv = 1;
    public int CopyMapSuggestLv
    {
        get
        {
            // The value is taken from the per-level array at the current difficulty, not from
            // _copyMapSuggestLv. Example: suggestions [20,30,40] with CopyMapLevel 2 return 30.
            return _copyMapSuggestLvs[_copyMapLevel - 1];
        }
    }

    private string _copyMapIcon;
    public string CopyMapIcon
    {
        get
        {
            return _copyMapIcon;
        }
    }

    /// <summary>
    /// Built by the constructor, one icon string per (goods type, id) pair in the row's award
    /// column.
    /// </summary>
    private string[] _copyMapAwardIcons;
    public string[] CopyMapAwardIcons
    {
        get
        {
            return _copyMapAwardIcons;
        }
    }

    private string[] _copyMapAwardNames;
    public string[] CopyMapAwardNames
    {
        get
        {
            return _copyMapAwardNames;
        }
    }

    private int _copyMapNeedVigor;
    public int CopyMapNeedVigor
    {
        get
        {
            return _copyMapNeedVigor;
        }
    }

    private int _copyMapMaxJoinCount;
    public int CopyMapMaxJoinCount
    {
        get
        {
            return _copyMapMaxJoinCount;
        }
    }

    /// <summary>
    /// Copied from the main role's counter array when the instance is built; the setter changes
    /// only this instance's value.
    /// </summary>
    private int _copyMapHaveJoinCount;
    public int CopyMapHaveJoinCount
    {
        get
        {
            return _copyMapHaveJoinCount;
        }

        set
        {
            _copyMapHaveJoinCount = value;
        }
    }

    /// <summary>
    /// Copied from the main role's reset counters at construction; setting it changes only this
    /// instance.
    /// </summary>
    private int _copyMapResetTimes;
    public int CopyMapResetTimes
    {
        get
        {
            return _copyMapResetTimes;
        }

        set
        {
            _copyMapResetTimes = value;
        }
    }

    /// <summary>
    /// Level from the first open condition of kind 2; it stays 0 when the row has no such
    /// condition.
    /// </summary>
    private int _copyMapNeedLv;
    public int CopyMapNeedLv
    {
        get
        {
            return _copyMapNeedLv;
        }
    }

    private int _copyMapNeedTask;
    public int CopyMapNeedTask
    {
        get
        {
            return _copyMapNeedTask;
        }
    }

    /// <summary>
    /// Looks the number up in the copy-map table. If the number is absent, every field keeps its
    /// default (null or 0, with difficulty 1). The row index found here also indexes the main
    /// role's counter arrays, so those arrays must follow the copy-map row order.
    /// </summary>
    public CopyMap(int num)
    {
        int index = Sdk.Tools.getIndexByInt(_copyMapNums, num);
        if (index >= 0)
        {
            // Starts from null so this instance's icon array is built only from its own row.
            _copyMapAwardIcons = null;
            _copyMapNum = num;
            _copyMapName = _copyMapNames[index];
            _copyMapOpenConds = _copyMapOpenCondArr[index];
            _copyMapType = _copyMapTypes[index];
            _copyMapLevels = _copyMapLevelArr[index];
            _copyMapSuggestLvs = _copyMapSuggestLvArr[index];
            _copyMapIcon = _copyMapIcons[index];
            // Each award pair holds the goods type in [0], cast to Goods.GOODS_TYPE, and an id in
            // [1]; the string that Item.SpecificProperty_forType returns for them is appended.
            for (int i = 0; i < _copyMapAwardIconNumArr[index].Length; i++)
            {
                _copyMapAwardIcons = Sdk.Tools.addToStrArr(_copyMapAwardIcons, Item.SpecificProperty_forType((Goods.GOODS_TYPE)_copyMapAwardIconNumArr[index][i][0], _copyMapAwardIconNumArr[index][i][1], 1));
            }
            _copyMapAwardNames = _copyMapAwardNameArr[index];
            _copyMapNeedVigor = _copyMapNeedVigors[index];
            _copyMapMaxJoinCount = _copyMapJoinCounts[index];
            // The table row index, not the copy-map number, selects the player's join and reset
            // counters.
            _copyMapHaveJoinCount = GameData.mainRole.CopyMapHaveJoinCounts[index];
            _copyMapResetTimes = GameData.mainRole.CopyMapResetTimes[index];

            // This scans the area table, so the "area:" section must have been loaded, or
            // _areaCMNumArr is null.
            _areaName = GetAreaNameByCopyMapNum(num);

            // Open conditions are (kind, value) rows, and the first kind-2 row gives the needed
            // level. Example: the column "1,500|2,25" parses to [[1,500],[2,25]] and gives 25.
            for (int i = 0; i < _copyMapOpenConds.Length; i++)
            {
                if (_copyMapOpenConds[i][0] == 2)
                {
                    _copyMapNeedLv = _copyMapOpenConds[i][1];
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Copy-map table: row i of every array comes from row i of the "copymap:" section, and
    /// _copyMapNums is the key column that getIndexByInt searches.
    /// </summary>
    public static int[] _copyMapNums;
    private static string[] _copyMapNames;
    /// <summary>
    /// Three-level arrays hold one entry per row, split first on "|" into groups and then on ","
    /// into numbers.
    /// </summary>
    private static int[][][] _copyMapOpenCondArr;
    private static int[] _copyMapTypes;
    private static int[][] _copyMapLevelArr;
    private static int[][] _copyMapSuggestLvArr;
    private static int[][] _copyMapGroupArr;
    private static int[][][] _copyBattleGroupArr;
    private static string[] _copyMapIcons;
    private static int[][][] _copyMapAwardIconNumArr;
    private static string[][] _copyMapAwardNameArr;
    private static int[] _copyMapNeedVigors;
    private static int[] _copyMapJoinCounts;

    /** 取副本名称通过编号
     */
    public static string GetCopyMapNameByNum(int num)
    {
        // Returns an empty string for numbers not in the table.
        int index = Sdk.Tools.getIndexByInt(_copyMapNums, num);
        if (index >= 0)
        {
            return _copyMapNames[index];
        }

        return string.Empty;
    }

    /** 取副本类型通过编号
     */
    private static int GetCopyMapTypeByNum(int num)
    {
        // Returns -1 for unknown numbers, which is distinct from the table's types 1 and 2.
        int index = Sdk.Tools.getIndexByInt(_copyMapNums, num);
        if (index >= 0)
        {
            return _copyMapTypes[index];
        }

        return -1;
    }

    /** 取副本进入等级通过编号
     */
    public static int GetCopyMapLimitLvByNum(int num)
    {
        // Uses the same kind-2 rule as the constructor's CopyMapNeedLv, but returns -1 instead of
        // 0 when the number is unknown or has no level condition.
        int index = Sdk.Tools.getIndexByInt(_copyMapNums, num);
        if (index >= 0)
        {
            int[][] conds = _copyMapOpenCondArr[index];
            for (int i = 0; i < conds.Length; i++)
            {
                if (conds[i][0] == 2)
                {
                    return conds[i][1];
                }
            }
        }

        return -1;
    }


    private int _mapGroupNum;
    /** 当前副本分组编号
     */
    public int MapGroupNum
    {
        get
        {
            return _mapGroupNum;
        }
    }

    private int[] _mapGroup_CMMapNumArr; //当前副本分区编号
    public int[] MapGroup_CMMapNumArr
    {
        get
        {
            return _mapGroup_CMMapNumArr;
        }
    }

    private int[] _mapGroup_EnemyArr; //当前副本可遭遇的敌对生物
    public int[] MapGroup_EnemyArr
    {
        get
        {
            return _mapGroup_EnemyArr;
        }
    }

    /** 进入区域
     */
    public void SetEnemyArea(int mapNum)
    {
        // Finds the first map group whose map list contains mapNum. The inner break leaves only
        // the inner loop, so the outer check is needed to stop the scan.
        int groupIndex = -1;
        for (int i = 0; i < _mapGroup_CMMapNums.Length; i++)
        {
            for (int j = 0; j < _mapGroup_CMMapNums[i].Length; j++)
            {
                if (mapNum == _mapGroup_CMMapNums[i][j])
                {
                    groupIndex = i;
                    break;
                }
            }
            if (groupIndex >= 0)
            {
                break;
            }
        }

        if (groupIndex >= 0)
        {
            // A group's enemy column holds one "|"-separated list per difficulty, picked with
            // _copyMapLevel - 1. Example: "11,12|21,22" at difficulty 2 gives [21,22].
            _mapGroup_EnemyArr = _mapGroup_EnemyNums[groupIndex][_copyMapLevel - 1];
            // A leading 0 marks "no enemies" and is stored as null. When no group contains the
            // map, the previous enemy array is kept.
            if (_mapGroup_EnemyArr == null || _mapGroup_EnemyArr[0] == 0)
            {
                _mapGroup_EnemyArr = null;
            }
        }
    }

    /// <summary>
    /// Map-group table from the "mapgroup:" section: the group number, the map numbers in the
    /// group, and per-difficulty enemy lists.
    /// </summary>
    private static int[] _mapGroupNums;
    private static int[][] _mapGroup_CMMapNums;
    private static int[][][] _mapGroup_EnemyNums;

    // ------------- 以下是地图相关数据 -------------
    private int _curMapNumber;
    public int CurMapNumber
    {
        get
        {
            return _curMapNumber;
        }
    }

    /// <summary>
    /// Same value as CurMapNumber.
    /// </summary>
    public int MapNumber
    {
        get
        {
            return _curMapNumber;
        }
    }

    private string _mapPath;
    public string MapPath
    {
        get
        {
            return _mapPath;
        }
    }

    /// <summary>
    /// Same value as MapPath.
    /// </summary>
    public string MapModelName {
        get {
            return _mapPath;
        }
    }

    private float[] _mapSize;         //  地图尺寸(gridX,gridZ,cellSize)
    public float[] MapSize
    {
        get
        {
            return _mapSize;
        }
    }

    private int _mapMusic;
    public int Music
    {
        get
        {
            return _mapMusic;
        }
    }

    private int _mapBattleMusic;
    public int BattleMusic
    {
        get
        {
            return _mapBattleMusic;
        }
    }

    private int[] _mapInPos;
    /** 进入地图坐标系(x,z,rotate,leadex,leadez,leadeRotate)
     */
    public int[] MapInPos
    {
        get
        {
            return _mapInPos;
        }
    }

    private int[] _mapOutPos;
    /** 出保卫地图坐标系(x,z,rotate,leadex,leadez,leadeRotate)
     */
    public int[] MapOutPos
    {
        get
        {
            return _mapOutPos;
        }
    }

    private int[] _mapNPCS;
    /** 切换地图时，加载NPC编号
     */
    public int[] MapNPCS
    {
        get
        {
            return _mapNPCS;
        }
    }

    private float _mapCameraAngleY;
    /** 镜头角度y
     */
    public float MapCameraAngleY
    {
        get
        {
            return _mapCameraAngleY;
        }
    }

    /// <summary>
    /// Map table from the "mapdata:" section, keyed by _mapNums. The music row holds the normal
    /// track in [0] and the battle track in [1].
    /// </summary>
    private static int[] _mapNums;
    private static string[] _mapPaths;
    private static float[][] _mapSizes;
    private static int[][] _mapMusics;
    private static int[][] _mapInPosArr;
    private static int[][] _mapOutPosArr;
    private static int[][] _mapNPCArr;
    private static float[] _mapCamAngleYArr;

    /// <summary>
    /// Needs CopyMapGNumArr and curLayer. When the layer's map number is not in the map table, only
    /// _curMapNumber changes, and the enemy and in/out steps are skipped.
    /// </summary>
    public void SetMapData()
    {
        _curMapNumber = _copyMapGNumArr[curLayer - 1];
        int index = Sdk.Tools.getIndexByInt(_mapNums, _curMapNumber);
        if (index >= 0)
        {
            _mapPath = _mapPaths[index];
            _mapSize = _mapSizes[index];
            _mapMusic = _mapMusics[index][0];
            _mapBattleMusic = _mapMusics[index][1];
            _mapInPos = _mapInPosArr[index];
            _mapOutPos = _mapOutPosArr[index];
            // A leading 0 in the NPC column means the map loads no NPCs and is stored as null.
            if (_mapNPCArr[index][0] == 0)
            {
                _mapNPCS = null;
            }
            else
            {
                _mapNPCS = _mapNPCArr[index];
            }
            _mapCameraAngleY = _mapCamAngleYArr[index];

            // The enemy group and the entry/exit points are resolved for the same layer, so
            // calling SetMapData again after changing curLayer refreshes all map state.
            SetEnemyArea(_curMapNumber);
            SetMapIOData();
        }
    }

    private int _inPosNum;
    public int _InPosNum
    { 
        get {
            return _inPosNum;
        }
    }

    private int _outPosNum;
    public int _OutPosNum
    {
        get
        {
            return _outPosNum;
        }
    }

    private float[] _inPosAtMapCoors;
    public float[] InAtMapCoors
    {
        get
        {
            return _inPosAtMapCoors;
        }
    }

    private float[] _outPosAtMapCoors;
    public float[] OutAtMapCoors
    {
        get
        {
            return _outPosAtMapCoors;
        }
    }

    /// <summary>
    /// In/out point table from the "inout:" section. LoadOutMap uses elements [0] to [2] of a
    /// coordinate row as the local position and [3] as the Y rotation.
    /// </summary>
    private static int[] _iONums;
    private static float[][] _IOAtMapCoorArr;

    /// <summary>
    /// Reads the current layer's entry and exit numbers. A number missing from the inout table
    /// leaves the earlier coordinates in place rather than clearing them.
    /// </summary>
    private void SetMapIOData()
    {
        _inPosNum = _copyMapInPosArr[curLayer - 1];
        int index = Sdk.Tools.getIndexByInt(_iONums, _inPosNum);
        if (index >= 0)
        {
            _inPosAtMapCoors = _IOAtMapCoorArr[index];
        }
        _outPosNum = _copyMapOutPosArr[curLayer - 1];
        index = Sdk.Tools.getIndexByInt(_iONums, _outPosNum);
        if (index >= 0)
        {
            _outPosAtMapCoors = _IOAtMapCoorArr[index];
        }
    }

    // ------------- 以下是NPC相关数据 -------------
    private int _npcNum;
    public int NpcNum
    {
        get
        {
            return _npcNum;
        }
    }

    private string _npcName;
    public string NpcName
    {
        get
        {
            return _npcName;
        }
    }

    private string _npcModelPath;
    public string NpcModelPath
    {
        get
        {
            return _npcModelPath;
        }
    }

    private string _npcHeadPath;
    public string NpcHeadPath
    {
        get
        {
            return _npcHeadPath;
        }
    }

    private string _npcDialogue;
    public string NpcDialogue
    {
        get
        {
            return _npcDialogue;
        }
    }

    private string _npcDialogueOption;
    public string NpcDialogueOption
    {
        get
        {
            return _npcDialogueOption;
        }
    }

    private int[] _npcBattleNums;
    /** 当前NPC可触发战斗副本编号
     */
    public int[] NpcBattleNums
    {
        get
        {
            return _npcBattleNums;
        }
    }

    private float _shadowSize;
    public float ShadowSize
    {
        get
        {
            return _shadowSize;
        }
    }

    private int[] _npcAppearConds;
    /** NPC显示条件
     */
    public int[] NpcAppearConds
    {
        get
        {
            return _npcAppearConds;
        }
    }

    private int _npcScale;
    public int NpcScale
    {
        get
        {
            return _npcScale;
        }
    }

    private float[][] _npcCoorAndRotates;
    /** (坐标x,坐标y,面朝角度y) 或 (角度y,角度z)
     */
    public float[][] NpcCoorAndRotates
    {
        get
        {
            return _npcCoorAndRotates;
        }
    }

    private float[][] _npcDialogueRotates;
    /** (roleRota,cameraRota, scaleFoactor,cameraHight)
    */
    public float[][] NpcDialogueRotates {
        get {
            return _npcDialogueRotates;
        }
    }

    /// <summary>
    /// NPC table from the "npc:" section. The coordinate column is split on "|" into groups and
    /// then on "," into floats.
    /// </summary>
    private static int[] _npcNums;
    private static string[] _npcNames;
    private static string[] _npcModelPaths;
    private static string[] _npcHeadPaths;
    private static string[] _npcDialogues;
    private static string[] _npcDialogueOptions;
    private static int[][] _npcBattleNumArr;
    private static float[] _shadowSizes;
    private static int[] _clicks;
    private static int[][] _npcAppearCondArr;
    private static float[] _npcScales;
    private static float[][][] _npcCoorAndRotateArr;
    private static float[] _npcDialogueRotateArr;

    // ------------- 以下是pipei翻牌配置 -------------
    private static int[] _lotteryNums;
    private static int[] _lotteryDimands;
    /** 取翻牌次数对应需求
     */
    public static int GetLotteryDimandByTimes(int times)
    {
        // Flip counts not in the table cost 0.
        int index = Sdk.Tools.getIndexByInt(_lotteryNums, times);
        if (index >= 0)
        {
            return _lotteryDimands[index];
        }

        return 0;
    }

    /** 取迷宫翻牌最大次数
     */
    public static int GetLotteryMaxTimes()
    {
        // Returns the last row's flip count. That count is the largest only when the rows are in
        // ascending order, and the table needs at least one row.
        return _lotteryNums[_lotteryNums.Length - 1];
    }

    // ------------- 以下是读取与存储data数据相关方法 ------------- //
    public static void ReadFileData()
    {
        // Parses the file at most once: the null check on _areaNums guards the load. If the area
        // section is missing, _areaNums stays null and the next call parses the file again.
        Sdk.Print.printString(TAG + "ReadFileData ====================================");
        if (_areaNums == null)
        {
            // Clears the tables first, so every appending call below starts from null.
            Clear();

            string fileStr = Sdk.Tools.readTextFile("/Data/copymap.txt");
            // Each section is the set of lines between its label and "end", split into
            // tab-separated columns.
            string[][] areaContArr = Sdk.Tools.getStrLineArrEx2(fileStr, "area:", "end", null, "\t");
            string[][] copyMapContArr = Sdk.Tools.getStrLineArrEx2(fileStr, "copymap:", "end", null, "\t");
            string[][] mapGroupContArr = Sdk.Tools.getStrLineArrEx2(fileStr, "mapgroup:", "end", null, "\t");
            string[][] mapDataContArr = Sdk.Tools.getStrLineArrEx2(fileStr, "mapdata:", "end", null, "\t");
            string[][] inOutContArr = Sdk.Tools.getStrLineArrEx2(fileStr, "inout:", "end", null, "\t");
            string[][] npcContArr = Sdk.Tools.getStrLineArrEx2(fileStr, "npc:", "end", null, "\t");
            string[][] lotteryContArr = Sdk.Tools.getStrLineArrEx2(fileStr, "lottery:", "end", null, "\t");
            // Drops the whole file text once its sections are split out.
            fileStr = null;

            if (areaContArr != null)
            {
                int rows = areaContArr.Length;
                for (int i = 0; i < rows; i++)
                {
                    _areaNums = Sdk.Tools.addToIntArr(_areaNums, Sdk.Tools.str2int(areaContArr[i][0]));
                    _areaNames = Sdk.Tools.addToStrArr(_areaNames, areaContArr[i][1]);
                    _areaCondArr = Sdk.Tools.addToIntArr2(_areaCondArr, Sdk.Tools.splitStrToIntArr(areaContArr[i][2], ",", false));
                    _areaCMNumArr = Sdk.Tools.addToIntArr2(_areaCMNumArr, Sdk.Tools.splitStrToIntArr(areaContArr[i][3], ",", false));
                }
                areaContArr = null;
            }
            if (copyMapContArr != null)
            {
                int rows = copyMapContArr.Length;
                // These arrays are sized up front and filled by row index, while the others are
                // appended. Both must end up with element i describing row i.
                _copyBattleGroupArr = new int[rows][][];
                _copyMapOpenCondArr = new int[rows][][];
                _copyMapAwardIconNumArr = new int[rows][][];
                for (int i = 0; i < rows; i++)
                {
                    _copyMapNums = Sdk.Tools.addToIntArr(_copyMapNums, Sdk.Tools.str2int(copyMapContArr[i][0]));
                    _copyMapNames = Sdk.Tools.addToStrArr(_copyMapNames, copyMapContArr[i][1]);
                    _copyMapOpenCondArr[i] = Sdk.Tools.splitStrToIntArr2(copyMapContArr[i][2], "|", ",", false);
                    _copyMapTypes = Sdk.Tools.addToIntArr(_copyMapTypes, Sdk.Tools.str2int(copyMapContArr[i][3]));
                    _copyMapLevelArr = Sdk.Tools.addToIntArr2(_copyMapLevelArr, Sdk.Tools.splitStrToIntArr(copyMapContArr[i][4], ",", false));
                    _copyMapSuggestLvArr = Sdk.Tools.addToIntArr2(_copyMapSuggestLvArr, Sdk.Tools.splitStrToIntArr(copyMapContArr[i][5], ",", false));
                    _copyMapGroupArr = Sdk.Tools.addToIntArr2(_copyMapGroupArr, Sdk.Tools.splitStrToIntArr(copyMapContArr[i][6], ",", false));
                    _copyBattleGroupArr[i] = Sdk.Tools.splitStrToIntArr2(copyMapContArr[i][7], "|", ",", false);
                    _copyMapIcons = Sdk.Tools.addToStrArr(_copyMapIcons, copyMapContArr[i][8]);
                    _copyMapAwardIconNumArr[i] = Sdk.Tools.splitStrToIntArr2(copyMapContArr[i][9], "|", ",", false);
                    _copyMapAwardNameArr = Sdk.Tools.addToStrArr2(_copyMapAwardNameArr, Sdk.Tools.splitStr(copyMapContArr[i][10], ",", false), 1);
                    _copyMapNeedVigors = Sdk.Tools.addToIntArr(_copyMapNeedVigors, Sdk.Tools.str2int(copyMapContArr[i][11]));
                    // The join count is read from the column at index 17.
                    _copyMapJoinCounts = Sdk.Tools.addToIntArr(_copyMapJoinCounts, Sdk.Tools.str2int(copyMapContArr[i][17]));
                }
                copyMapContArr = null;
            }
            if (mapGroupContArr != null)
            {
                // Sized to the row count so that each group's enemy lists sit at that group's row
                // index.
                _mapGroup_EnemyNums = new int[mapGroupContArr.Length][][];
                for (int i = 0; i < mapGroupContArr.Length; i++)
                {
                    _mapGroupNums = Sdk.Tools.addToIntArr(_mapGroupNums, Sdk.Tools.str2int(mapGroupContArr[i][0]));
                    _mapGroup_CMMapNums = Sdk.Tools.addToIntArr2(_mapGroup_CMMapNums, Sdk.Tools.splitStrToIntArr(mapGroupContArr[i][1], ",", false));
                    _mapGroup_EnemyNums[i] = Sdk.Tools.splitStrToIntArr2(mapGroupContArr[i][2], "|", ",", false);
                }
                mapGroupContArr = null;
            }
            if (mapDataContArr != null)
            {
                for (int i = 0; i < mapDataContArr.Length; i++)
                {
                    _mapNums = Sdk.Tools.addToIntArr(_mapNums, Sdk.Tools.str2int(mapDataContArr[i][0]));
                    _mapPaths = Sdk.Tools.addToStrArr(_mapPaths, mapDataContArr[i][1]);
                    _mapSizes = Sdk.Tools.addToFloatArr2(_mapSizes, Sdk.Tools.splitStrToFloatArr(mapDataContArr[i][2], ",", false));
                    _mapMusics = Sdk.Tools.addToIntArr2(_mapMusics, Sdk.Tools.splitStrToIntArr(mapDataContArr[i][3], ",", false));
                    _mapInPosArr = Sdk.Tools.addToIntArr2(_mapInPosArr, Sdk.Tools.splitStrToIntArr(mapDataContArr[i][4], ",", false));
                    _mapOutPosArr = Sdk.Tools.addToIntArr2(_mapOutPosArr, Sdk.Tools.splitStrToIntArr(mapDataContArr[i][5], ",", false));
                    _mapNPCArr = Sdk.Tools.addToIntArr2(_mapNPCArr, Sdk.Tools.splitStrToIntArr(mapDataContArr[i][6], ",", false));
                    _mapCamAngleYArr = Sdk.Tools.addToFloatArr(_mapCamAngleYArr, Sdk.Tools.str2float(mapDataContArr[i][7]));
                }
                mapDataContArr = null;
            }
            if (inOutContArr != null)
            {
                int rows = inOutContArr.Length;
                for (int i = 0; i < rows; i++)
                {
                    _iONums = Sdk.Tools.addToIntArr(_iONums, Sdk.Tools.str2int(inOutContArr[i][0]));
                    _IOAtMapCoorArr = Sdk.Tools.addToFloatArr2(_IOAtMapCoorArr, Sdk.Tools.splitStrToFloatArr(inOutContArr[i][1], ",", false));
                }
                inOutContArr = null;
            }
            if (npcContArr != null)
            {
                int rows = npcContArr.Length;
                // Sized to the row count and filled by index, in line with the appended NPC
                // arrays.
                _npcCoorAndRotateArr = new float[rows][][];
                for (int i = 0; i < rows; i++)
                {
                    _npcNums = Sdk.Tools.addToIntArr(_npcNums, Sdk.Tools.str2int(npcContArr[i][0]));
                    _npcNames = Sdk.Tools.addToStrArr(_npcNames, npcContArr[i][1]);
                    _npcModelPaths = Sdk.Tools.addToStrArr(_npcModelPaths, npcContArr[i][2]);
                    _npcHeadPaths = Sdk.Tools.addToStrArr(_npcHeadPaths, npcContArr[i][3]);
                    _npcDialogues = Sdk.Tools.addToStrArr(_npcDialogues, npcContArr[i][4]);
                    _npcDialogueOptions = Sdk.Tools.addToStrArr(_npcDialogueOptions, npcContArr[i][5]);
                    _npcBattleNumArr = Sdk.Tools.addToIntArr2(_npcBattleNumArr, Sdk.Tools.splitStrToIntArr(npcContArr[i][6], ",", false));
                    _shadowSizes = Sdk.Tools.addToFloatArr(_shadowSizes, Sdk.Tools.str2float(npcContArr[i][7]));
                    _clicks = Sdk.Tools.addToIntArr(_clicks, Sdk.Tools.str2int(npcContArr[i][8]));
                    _npcAppearCondArr = Sdk.Tools.addToIntArr2(_npcAppearCondArr, Sdk.Tools.splitStrToIntArr(npcContArr[i][9], ",", false));
                    _npcScales = Sdk.Tools.addToFloatArr(_npcScales, Sdk.Tools.str2float(npcContArr[i][10]));
                    _npcCoorAndRotateArr[i] = Sdk.Tools.splitStrToFloatArr2(npcContArr[i][11], "|", ",", false);
                    _npcDialogueRotateArr = Sdk.Tools.addToFloatArr(_npcDialogueRotateArr, Sdk.Tools.str2float(npcContArr[i][12]));
                }
                npcContArr = null;
            }
            if (lotteryContArr != null)
            {
                for (int i = 0; i < lotteryContArr.Length; i++)
                {
                    _lotteryNums = Sdk.Tools.addToIntArr(_lotteryNums, Sdk.Tools.str2int(lotteryContArr[i][0]));
                    _lotteryDimands = Sdk.Tools.addToIntArr(_lotteryDimands, Sdk.Tools.str2int(lotteryContArr[i][1]));
                }
                lotteryContArr = null;
            }
        }
    }

    /// <summary>
    /// Nulls every static table. Lookups and constructors need ReadFileData again afterwards, and
    /// the null _areaNums lets that call parse again.
    /// </summary>
    public static void Clear()
    {
        _areaNums = null;
        _areaNames = null;
        _areaCondArr = null;
        _areaCMNumArr = null;

        _copyMapNums = null;
        _copyMapNames = null;
        _copyMapOpenCondArr = null;
        _copyMapTypes = null;
        _copyMapLevelArr = null;
        _copyMapSuggestLvArr = null;
        _copyMapGroupArr = null;
        _copyBattleGroupArr = null;
        _copyMapIcons = null;
        _copyMapAwardIconNumArr = null;
        _copyMapAwardNameArr = null;
        _copyMapNeedVigors = null;
        _copyMapJoinCounts = null;


        _mapGroupNums = null;
        _mapGroup_CMMapNums = null;
        _mapGroup_EnemyNums = null;

        _mapNums = null;
        _mapPaths = null;
        _mapSizes = null;
        _mapMusics = null;
        _mapInPosArr = null;
        _mapOutPosArr = null;
        _mapNPCArr = null;
        _mapCamAngleYArr = null;

        _iONums = null;
        _IOAtMapCoorArr = null;

        _npcNums = null;
        _npcNames = null;
        _npcModelPaths = null;
        _npcHeadPaths = null;
        _npcDialogues = null;
        _npcDialogueOptions = null;
        _npcBattleNumArr = null;
        _shadowSizes = null;
        _clicks = null;
        _npcAppearCondArr = null;
        _npcScales = null;
        _npcCoorAndRotateArr = null;
        _npcDialogueRotateArr = null;

        _lotteryNums = null;
        _lotteryDimands = null;
    }

    // ------------- 以下是副本地图加载事件地图的出口模型 ------------- //
    public static GameObject LoadOutMap(CopyMap copyMap, Transform parent)
    {
        // Returns null when the current layer has no exit coordinates. Otherwise it returns a new
        // "OutMap" object under parent that holds the exit model.
        GameObject obj = null;
        float[] coors = copyMap.OutAtMapCoors;
        if (coors != null)
        {
            if (obj == null)
            {
                obj = new GameObject("OutMap");
                obj.transform.parent = parent;
            }
            GameObject cloneObj = Sdk.Tools.makeInstance("P1/Roles/effectsnpc/Transfer_matrixB", obj.transform, Vector3.zero, true, true);
            // The exit model needs a trigger collider, so one is added when the prefab has none.
            BoxCollider bc = cloneObj.GetComponent<BoxCollider>();
            if (null == bc)
            {
                bc = cloneObj.AddComponent<BoxCollider>();
            }
            bc.isTrigger = true;
            // The exit is placed from the in/out coordinates: x, y and z as the local position and
            // the fourth value as the rotation about Y.
            cloneObj.transform.localPosition = new Vector3(coors[0], coors[1], coors[2]);
            cloneObj.transform.localRotation = Quaternion.Euler(0, coors[3], 0);
            // The collider size is in the clone's local units and is halved by the 0.5 scale set
            // next.
            bc.size = new Vector3(10, 10, 10);
            cloneObj.transform.localScale = Vector3.one * 0.5f;
            // Marks the collider as an exit trigger through MyTrigger's TYPE_OutMap, then moves
            // the whole clone hierarchy to layer 9.
            MyTrigger mt = cloneObj.GetComponent<MyTrigger>();
            if (null == mt)
            {
                mt = cloneObj.AddComponent<MyTrigger>();
            }
            mt.type_Trigger = MyTrigger.Type_Trigger.TYPE_OutMap;
            Sdk.Tools.setLayerRecursively(cloneObj, 9);
        }

        return obj;
    }
}
