/*
 * Loads gather-area configuration from two tab-separated text files into static parallel arrays,
 * then serves it by area number. ReadFileData must run first: it fills the life-gather and action
 * tables from gather.txt and the task-gather table from gather_Task.txt. Every static lookup, the
 * constructor and the two trigger loaders search those arrays with Sdk.Tools.getIndexByInt and use
 * the found row index in the sibling arrays. The trigger loaders turn rows for the current map
 * into trigger boxes carrying a MyTrigger, and the MyTrigger-based getters map such a trigger back
 * to its row for icon positions, run targets and action data.
 */
using UnityEngine;
using DataTable;
using Process;

/// <summary>
/// 采集区域数据
/// </summary>
public class GatherAreaData{

    private const string _TAG = "GatherAreaData：";

    private int _number;//number

    private int _mapNum;

    /// <summary>
    /// As used by the trigger loaders, this holds three float triples: [0] local position, [1]
    /// Euler rotation in degrees, [2] local scale.
    /// </summary>
    private float[][] _areas;//区域位置

    private int _type;//采集区域类型

    private int _limitLv;//限制等级

    private int[][] _itemDatas;//材料集

    private int[] _odds;//概率集  （100-千分比）

    private int[] _needLvs;//需要等级集

    private string _note;//备注

    private LifeSkill _lifeSkill;//采集区域技能对象

    private int _taskNum;//任务编号

    private int _taskMapNum;//任务地图编号

    private float[][] _taskAreas;//任务区域位置


    /***************************
     * 以下为配置号区域的数据    
     ***************************/

    private static int[] _numbers;//number集
    private static int[] _mapNums;//地图编号

    private static float[][][] _areass;//区域位置集


    /// <summary>
    /// Per row, [0] is the area type and [1] the level limit, both read from one comma-separated
    /// column.
    /// </summary>
    private static int[][] _typeAndLvs;//采集区域类型和限制等级 集

    /// <summary>
    /// Per row, each inner array is one material entry whose [0] is the item number that
    /// GetCanGainGoodsAll reads.
    /// </summary>
    private static int[][][] _itemDatass;//材料集

    private static int[][] _oddss;//概率集  （100-千分比）

    /// <summary>
    /// Entry i pairs with material entry i of the same row; GetCanGainGoods drops material i when
    /// this level is above the skill level.
    /// </summary>
    private static int[][] _needLvss;//需要等级集

    private static string[] _notes;//备注集



    //采集图标位置[0]x,[1]y,[2]图标z位置
    private static float[][][] _gatherIconPoss;

    //采集时角色动作编号
    private static int[] _gatherRoleActs;

    //角色采集跑动的目标范围[0]x,[1]z,[2]范围 --跑动目标点
    private static float[][][] _gatherRoleRanPoss;

    /**
     * 这些和任务有关**
     */
    private static int[] _taskNums;//ID

    private static int[] _taskMapNums;//任务采集对象所在地图编号

    private static float[][][] _taskAreass;//区域位置集

    /// <summary>
    /// Task rows have only this type column and no level limit, so the constructor's task path
    /// leaves _limitLv at 0.
    /// </summary>
    private static int[] _taskTypes;//向上边条取值 

    //采集图标位置[0]x,[1]y,[2]图标z位置
    private static float[][][] _gatherIconPoss_TaskGather;

    //采集时角色动作编号
    private static int[] _gatherRoleActs_TaskGather;

    //角色采集跑动的目标范围[0]x,[1]z,[2]范围 --跑动目标点
    private static float[][][] _gatherRoleRanPoss_TaskGather;



    /*********************
     * 以下为配置动作数据
     *********************/
    private static int[] _actionTypes;//关键

    /// <summary>
    /// Indexed like _actionTypes, so a row here is found by its action type number and not by the
    /// gather row.
    /// </summary>
    private static string[] _actionNames;//动作状态

    private static string[] _actionHangs;//动作挂钩

    private static string[] _actionModels;//动作挂接模型

    private static string[] _actionHeadModels;//动作头上模型(如猪精采花的时候要显示花模型)


    /// <summary>
    /// A type of 0 copies the life-gather row with this number, and 1 copies the task-gather row.
    /// Any other type or an unknown number leaves every field at 0 or null. The arrays are assigned
    /// by reference, so changing them through the getters changes the static table.
    /// </summary>
    public GatherAreaData(int number,int type)
    {
        if (type == 0)
        {
            int index = Sdk.Tools.getIndexByInt(_numbers, number);
            if (index >= 0)
            {
                _number = number;
                _mapNum = _mapNums[index];
                _areas = _areass[index];
                _type = _typeAndLvs[index][0];
                _limitLv = _typeAndLvs[index][1];
                _itemDatas = _itemDatass[index];
                _odds = _oddss[index];
                _needLvs = _needLvss[index];
                _note = _notes[index];
            }
        }
        else if (type == 1)
        {
            int index = Sdk.Tools.getIndexByInt(_taskNums, number);
            if (index >= 0)
            {
                _taskNum = number;
                _taskMapNum = _taskMapNums[index];
                _taskAreas = _taskAreass[index];
                // Task rows also set _type, so GetType and GetLifeSkill behave the same for both
                // kinds.
                _type = _taskTypes[index];
            }
        }
    }

    /*得到采集区域类型  事先要读取数据----根据区域编号*/
    static int GetTypeByNum(int num)
    {
        // Returns -1 when the number is not loaded, which includes any call before ReadFileData.
        int index = Sdk.Tools.getIndexByInt(_numbers, num);
        if (index < 0)
        {
            return -1;
        }
        return _typeAndLvs[index][0];
    }

    /*得到采集区域类型  事先要读取数据----根据任务采集区域编号*/
    static int GetTypeTaskByNum(int num)
    {
        // Uses the same -1 convention as GetTypeByNum, but searches the task table.
        int index = Sdk.Tools.getIndexByInt(_taskNums, num);
        if (index < 0)
        {
            return -1;
        }
        return _taskTypes[index];
    }

    public int TaskNum
    {
        get { return _taskNum; }
    }

    public int TaskMapNum
    {
        get { return _taskMapNum; }
    }

    public float[][] TaskAreas
    {
        get { return _taskAreas; }
    }

    public int GetNumber()
    {
        return _number;
    }

    /// <summary>
    /// This hides object.GetType(), so on a GatherAreaData reference it returns the area type
    /// number, not a System.Type.
    /// </summary>
    public int GetType()
    {
        return _type;
    }

    public int GetLimitLv()
    {
        return _limitLv;
    }

    public int GetMapNum()
    {
        return _mapNum;
    }

    public float[][] GetArea()
    {
        return _areas;
    }

    public int[][] GetItemDatas()
    {
        return _itemDatas;
    }

    public int[] GetOdds()
    {
        return _odds;
    }

    public int[] GetNeedLvs()
    {
        return _needLvs;
    }

    /**
     * 得到采集后所有能得到的物品
     * 包含低级物品
     * ****/
    public Goods[] GetCanGainGoodsAll()
    {
        // Stays null when no entry has a positive item number, so callers get null rather than an
        // empty array.
        Goods[] goodsArr = null;
        // The loop condition also covers a null _itemDatas, and entries with an item number of 0
        // or below are skipped.
        for (int i = 0; _itemDatas != null && i < _itemDatas.Length; i++)
        {
            if (_itemDatas[i][0] <= 0)
            {
                continue;
            }
            Item goods = new Item(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, _itemDatas[i][0],0);
            if (goods == null)
            {
                Sdk.Print.printString("GatherAreaData：采集到的物品在列表中无此物品");
            }
            else
            {
                goodsArr = Goods.AddGoodsToArr(goodsArr, goods);
            }
        }
        return goodsArr;
    }


    /**
     * 得到采集后所有能得到的物品
     * 不包含低级物品（就是比如采集到10级药草他却种不了，这种低级物品过滤掉）
     * ****/
    public Goods[] GetCanGainGoods()
    {
        LifeSkill lifeSkill = GameData.mainRole.LifeSkills[6];
        Goods[] goodsArr = GetCanGainGoodsAll();
        if (goodsArr == null)
        {
            // When there are no gainable goods at all, the result is null, not an empty array.
            return null;
        }
        // _needLvs is walked in step with _itemDatas. For each i whose needed level is above the
        // skill level, the goods with item number _itemDatas[i][0] is removed. Example: needed
        // levels {1,10} with skill level 5 remove only the second material.
        for (int i = 0; _needLvs != null && i < _needLvs.Length; i++)
        {
            if (_needLvs[i] > lifeSkill.GetLv())
            {
                for (int j = 0; j < goodsArr.Length; j++)
                {
                    if (goodsArr[j].Number == _itemDatas[i][0])
                    {
                        goodsArr = Goods.RemoveOneFromArr(goodsArr, goodsArr[j]);
                        // The break means only the first matching goods is removed for each entry.
                        break;
                    }
                }
            }
        }
        return goodsArr;
    }

    public string GetCanGainGoodsStr()
    {
        Goods[] goodsArr = GetCanGainGoods();
        string str = string.Empty;
        // Names are joined with the full-width comma and no trailing separator, so A, B, C becomes
        // A，B，C; null goods give an empty string.
        for (int i = 0; goodsArr != null && i < goodsArr.Length; i++)
        {
            str += goodsArr[i].GoodsName;
            if (i != goodsArr.Length - 1)
            {
                str += "，";
            }
        }
        return str;
    }

    public LifeSkill GetLifeSkill()
    {
        // Matches the numeric value of each skill's type against _type and returns the first
        // match. It returns null when nothing matches or the role has no skill list.
        LifeSkill[] lifeSks = GameData.mainRole.LifeSkills;
        for (int i = 0; lifeSks != null && i < lifeSks.Length; i++)
        {
            Sdk.Print.printString(i + "<=lifeSks[i].GetType()=>" + lifeSks[i].GetType() + "  _type=>" + _type);
            if ((int)lifeSks[i].GetType() == _type)
            {
                return lifeSks[i];
            }
        }
        return null;
    }




    /// <summary>
    /// The body runs only while _numbers is null, and Clear forces the next call to reload. If
    /// gather.txt yields no data rows, _numbers stays null and both files are read again on the
    /// next call.
    /// </summary>
    public static void ReadFileData()
    {
        if (_numbers == null)
        {
            // The tables are reset first so the appending addTo*Arr calls below start from empty.
            Clear();

            string strData = Sdk.Tools.readTextFile("/Data/gather.txt");
            Sdk.Print.printString("readFileData data==============="+ strData);
            // Rows come from the block between the data: and dataEnd markers, with columns split
            // on tabs.
            string[][] strArr = Sdk.Tools.getStrLineArrEx2(strData, "data:", "dataEnd",null , "\t");
            if (strArr != null)
            {
                // These row-indexed arrays are sized up front, while the number, map and note
                // lists grow by one append per row. Both therefore stay in row order, so an index
                // found in _numbers is valid in every array.
                _areass = new float[strArr.Length][][];
                _typeAndLvs = new int[strArr.Length][];
                _itemDatass = new int[strArr.Length][][];
                _oddss = new int[strArr.Length][];
                _needLvss = new int[strArr.Length][];
                _gatherIconPoss = new float[strArr.Length][][];
                _gatherRoleRanPoss = new float[strArr.Length][][];
                _gatherRoleActs = new int[strArr.Length];

                for (int i = 0; i < strArr.Length; i++)
                {
                    // Columns 0 to 7 are required: number, map, area triples, type and level,
                    // materials, odds, needed levels and note.
                    _numbers = Sdk.Tools.addToIntArr(_numbers, Sdk.Tools.str2int(strArr[i][0]));
                    _mapNums = Sdk.Tools.addToIntArr(_mapNums, Sdk.Tools.str2int(strArr[i][1]));
                    _areass[i] = Sdk.Tools.splitStrToFloatArr2(strArr[i][2], "|", ",", false);
                    _typeAndLvs[i] = Sdk.Tools.splitStrToIntArr(strArr[i][3], ",", false);
                    _itemDatass[i] = Sdk.Tools.splitStrToIntArr2(strArr[i][4], "|", ",", false);
                    _oddss[i] = Sdk.Tools.splitStrToIntArr(strArr[i][5], ",", false);
                    _needLvss[i] = Sdk.Tools.splitStrToIntArr(strArr[i][6], ",", false);
                    _notes = Sdk.Tools.addToStrArr(_notes, strArr[i][7]);

                    //下边为动态赋值
                    if (strArr[i].Length > 8)
                    {
                        // Columns 8 to 10 (icon positions, role action number, run targets) are
                        // read only when the row has more than 8 columns. Shorter rows leave null
                        // entries and action 0, so the MyTrigger getters return null for them.
                        _gatherIconPoss[i] = Sdk.Tools.splitStrToFloatArr2(strArr[i][8], "|", ",", false);
                        _gatherRoleActs[i] = Sdk.Tools.str2int(strArr[i][9]);
                        _gatherRoleRanPoss[i] = Sdk.Tools.splitStrToFloatArr2(strArr[i][10], "|", ",", false);
                    }
                }
            }
            strArr = null;


            //任务采集区域
            string strDataTask = Sdk.Tools.readTextFile("/Data/gather_Task.txt");
            Sdk.Print.printString("readFileData gather_Task==============="+strDataTask);
            // The task file uses the same markers. Columns 0 to 3 are number, map, area triples
            // and type, and columns 4 to 6 are optional as in the life table.
            strArr = Sdk.Tools.getStrLineArrEx2(strDataTask, "data:", "dataEnd",null , "\t");
            if (strArr != null)
            {
                _taskAreass = new float[strArr.Length][][];
                _gatherIconPoss_TaskGather = new float[strArr.Length][][];
                _gatherRoleRanPoss_TaskGather = new float[strArr.Length][][];
                _gatherRoleActs_TaskGather = new int[strArr.Length];
                for (int i = 0; i < strArr.Length; i++)
                {
                    _taskNums= Sdk.Tools.addToIntArr(_taskNums, Sdk.Tools.str2int(strArr[i][0]));
                    _taskMapNums = Sdk.Tools.addToIntArr(_taskMapNums, Sdk.Tools.str2int(strArr[i][1]));
                    _taskAreass[i] = Sdk.Tools.splitStrToFloatArr2(strArr[i][2], "|", ",", false);
                    _taskTypes = Sdk.Tools.addToIntArr(_taskTypes, Sdk.Tools.str2int(strArr[i][3]));

                    //采集图标层
                    if (strArr[i].Length > 4)
                    {
                        _gatherIconPoss_TaskGather[i] = Sdk.Tools.splitStrToFloatArr2(strArr[i][4], "|", ",", false);
                        _gatherRoleActs_TaskGather[i] = Sdk.Tools.str2int(strArr[i][5]);
                        _gatherRoleRanPoss_TaskGather[i] = Sdk.Tools.splitStrToFloatArr2(strArr[i][6], "|", ",", false);
                    }
                }
            }
            strArr = null;


            // The action table is read from the same gather.txt text, in the block between action:
            // and actionEnd. Its columns are type, name, hang point, model and head model.
            strArr = Sdk.Tools.getStrLineArrEx2(strData, "action:", "actionEnd", null, "\t");
            if (strArr != null)
            {
                for (int i = 0; i < strArr.Length; i++)
                {
                    _actionTypes = Sdk.Tools.addToIntArr(_actionTypes, Sdk.Tools.str2int(strArr[i][0]));
                    _actionNames = Sdk.Tools.addToStrArr(_actionNames, strArr[i][1]);
                    _actionHangs = Sdk.Tools.addToStrArr(_actionHangs, strArr[i][2]);
                    _actionModels = Sdk.Tools.addToStrArr(_actionModels, strArr[i][3]);
                    _actionHeadModels = Sdk.Tools.addToStrArr(_actionHeadModels, strArr[i][4]);
                }
            }
            strArr = null;
            
        }
       
    }


    /// <summary>
    /// Resetting _numbers is what lets ReadFileData run again.
    /// </summary>
    public static void Clear()
    {
        _numbers = null;
        _typeAndLvs = null;
        _mapNums = null;
        _areass = null;
        _itemDatass = null;
        _oddss = null;
        _needLvss = null;
        _notes = null;
        _taskNums = null;
        _taskMapNums = null;
        _taskAreass = null;
        _taskTypes = null;
        _actionTypes = null;
        _actionNames = null;
        _actionHangs = null;
        _actionModels = null;
        _actionHeadModels = null;
    }

    /****根据trigger对象得到动作数据***/
    static string GetActionThing(MyTrigger myTrigger, int type)//1-ActionNames 2-ActionHangs 3- ActionModels
    {
        // type selects the column: 1 name, 2 hang point, 3 model, 4 head model, and any other
        // value gives an empty string. The trigger's kind decides which table num is searched, and
        // that row's role action number is then looked up in _actionTypes. A missing row or action
        // type gives an empty string.
        if (null == myTrigger)
        {
            return string.Empty;
        }
        int index = -1;
        if (myTrigger.type_Trigger == MyTrigger.Type_Trigger.TYPE_LifeGather)
        {
            index = Sdk.Tools.getIndexByInt(_numbers, myTrigger.num);
            if (index >= 0)
            {
                int gatherRoleAct = _gatherRoleActs[index];
                index = Sdk.Tools.getIndexByInt(_actionTypes, gatherRoleAct);
            }
        }
        else if (myTrigger.type_Trigger == MyTrigger.Type_Trigger.TYPE_TaskGather)
        {
            index = Sdk.Tools.getIndexByInt(_taskNums, myTrigger.num);
            if (index >= 0)
            {
                int gatherRoleAct = _gatherRoleActs_TaskGather[index];
                index = Sdk.Tools.getIndexByInt(_actionTypes, gatherRoleAct);
            }
        }
        if(index <0)
        {
            return string.Empty;
        }
        string str = string.Empty;
        if (type == 1)
        {
            str = _actionNames[index];
        }
        else if (type == 2)
        {
            str = _actionHangs[index];
        }
        else if (type == 3)
        {
            str = _actionModels[index];
        }
        else if (type == 4)
        {
            str = _actionHeadModels[index];
        }
        
        // The config uses "0" for no value, which is returned as empty so callers can test Length
        // > 0.
        if (str.Equals("0"))
        {
            return string.Empty;
        }
        return str;
    }

    /*根据trigger对象个得到要设置的动作状态*/
    public static string GetActionName(MyTrigger myTrigger)
    {
        return GetActionThing(myTrigger, 1);
    }

    /*根据trigger对象个得到要设置的动作挂接*/
    public static string GetActionHangs(MyTrigger myTrigger)
    {
        return GetActionThing(myTrigger, 2);
    }

    /*根据trigger对象个得到要设置的动作模型*/
    public static string GetActionModels(MyTrigger myTrigger)
    {
        return GetActionThing(myTrigger, 3);
    }

    /**得到采集人物跑动的目标区域****/
    public static float[] GetGatherRoleRanPos(MyTrigger myTrigger)
    {
        // Returns null for an unknown number, a trigger of any other kind, or a row without
        // run-target columns.
        float[][] gatherRoleRanPosArr = null;
        int index = -1;
        if (myTrigger.type_Trigger == MyTrigger.Type_Trigger.TYPE_LifeGather)
        {
            index = Sdk.Tools.getIndexByInt(_numbers, myTrigger.num);
            if (index >= 0)
            {
                gatherRoleRanPosArr = _gatherRoleRanPoss[index];
            }
        }
        else if (myTrigger.type_Trigger == MyTrigger.Type_Trigger.TYPE_TaskGather)
        {
            index = Sdk.Tools.getIndexByInt(_taskNums, myTrigger.num);
            if (index >= 0)
            {
                gatherRoleRanPosArr = _gatherRoleRanPoss_TaskGather[index];
            }
        }

        if (gatherRoleRanPosArr != null)
        {
            // Picks one run-target point at random from the row's list; for example, three points
            // give GetRandomValue(0, 2).
            int rr = Sdk.Tools.GetRandomValue(0,gatherRoleRanPosArr.Length-1);
            Sdk.Print.printString("GatherAreaData：随机到采集人物走到点序号=" + rr);
            return gatherRoleRanPosArr[rr];
        }
        return null;
    }

    /**得到采集图标的位置信息*/
    public static float[][] GetGatherIconPos(MyTrigger myTrigger)
    {
        float[][] gatherIconPosArr = null;

        int index = -1;
        if (myTrigger.type_Trigger == MyTrigger.Type_Trigger.TYPE_LifeGather)
        {
            index = Sdk.Tools.getIndexByInt(_numbers, myTrigger.num);
            if (index >= 0)
            {
                gatherIconPosArr = _gatherIconPoss[index];
            }
        }
        else if (myTrigger.type_Trigger == MyTrigger.Type_Trigger.TYPE_TaskGather)
        {
            index = Sdk.Tools.getIndexByInt(_taskNums, myTrigger.num);
            if (index >= 0)
            {
                gatherIconPosArr = _gatherIconPoss_TaskGather[index];
            }
        }
        // Null when the row is unknown or has no icon columns, in which case GatherMark builds no
        // icons.
        return gatherIconPosArr;
    }


    /// <summary>
    /// 加载采集事件地图数据（进入游戏时初始化调用）
    /// </summary>
    public static void LoadLifeGatherTrigger()
    {
        // The parent is created lazily, so maps with no matching row get no Gather_Life object.
        GameObject parent = null;
        for (int i = 0; _numbers != null && i < _numbers.Length; i++)
        {
            // Only rows whose map number equals the current map become triggers, so curMapData
            // must be set before this is called.
            if (_mapNums[i] == Games.Game.GetInstance().curMapData.Number)
            {
                if (null == parent)
                {
                    parent = new GameObject("Gather_Life");
                    parent.transform.parent = GameRoot.root_GameScene.transform;
                }
                int number = _numbers[i];
                int mapNum = _mapNums[i];
                float[][] areas = _areass[i];

                // The object is named after the note, and the minimap entry below uses that name
                // as its label.
                GameObject areaObj = new GameObject("" + _notes[i]);
                BoxCollider areaBC = areaObj.AddComponent<BoxCollider>();
                areaBC.isTrigger = true;

                areaObj.transform.parent = parent.transform;
                // areas must hold at least three triples, which give the position, Euler rotation
                // and scale of the unit BoxCollider. For example, 1,0,2|0,45,0|4,2,4 gives a 4×2×4
                // box at (1,0,2) turned 45° around Y.
                areaObj.transform.localPosition = new Vector3(areas[0][0], areas[0][1], areas[0][2]);
                areaObj.transform.localRotation = Quaternion.Euler(areas[1][0], areas[1][1], areas[1][2]);
                areaObj.transform.localScale = new Vector3(areas[2][0], areas[2][1], areas[2][2]);

                // MyTrigger carries the number and kind so the MyTrigger-based getters can find
                // this row again.
                MyTrigger myTrigger = areaObj.AddComponent<MyTrigger>();
                myTrigger.num = number;
                myTrigger.mapNum = mapNum;
                myTrigger.type_Trigger = MyTrigger.Type_Trigger.TYPE_LifeGather;


                //设置Layer后再设置Map，才能同时显示
                Sdk.Tools.setLayerRecursively(areaObj, Globals.Layer_Trigger);

                if (Games.Game.GetInstance().minimap != null)
                {
                    Games.Game.GetInstance().minimap.AddObject(areaObj, areaObj.name, "Dot", Color.red, USMinimap.BigmapDrawType.kDTBoth);
                }

            }
        }
    }




    /// <summary>
    /// 加载任务采集事件的地图数据（切换地图时）
    /// </summary>
    public static GameObject LoadTaskGatherTrigger()
    {
        // Builds triggers the same way as LoadLifeGatherTrigger, but from the task table. Objects
        // are named by task number, no minimap entry is added, and the parent is returned, which
        // is null when no task row matches the current map.
        Sdk.Print.printString("LoadTaskGatherTrigger========================1--_taskNums=>" + _taskNums);
        Sdk.Print.printString("Games.Game.GetInstance()._curMapData.Number =>" + Games.Game.GetInstance().curMapData.Number);
        Sdk.Print.printArray(_taskMapNums, "_taskMapNums ==>");
        GameObject parent = null;
        for (int i = 0; _taskNums != null && i < _taskNums.Length; i++)
        {
            if (_taskMapNums[i] == Games.Game.GetInstance().curMapData.Number)
            {
                if (null == parent)
                {
                    parent = new GameObject("Gather_Task");
                    parent.transform.parent = GameRoot.root_GameScene.transform;
                }
                int taskNum = _taskNums[i];
                int mapNum = _taskMapNums[i];
                Sdk.Print.printString("i ==>" + i);
                Sdk.Print.printString("_taskareass.llll ==>" + _taskAreass.Length);
                Sdk.Print.printArray(_taskAreass, "_taskAreass ==>");
                float[][] areas = _taskAreass[i];

                GameObject areaObj = new GameObject("" + taskNum);
                BoxCollider areaBC = areaObj.AddComponent<BoxCollider>();
                areaBC.isTrigger = true;

                areaObj.transform.parent = parent.transform;
                areaObj.transform.localPosition = new Vector3(areas[0][0], areas[0][1], areas[0][2]);
                areaObj.transform.localRotation = Quaternion.Euler(areas[1][0], areas[1][1], areas[1][2]);
                areaObj.transform.localScale = new Vector3(areas[2][0], areas[2][1], areas[2][2]);

                MyTrigger myTrigger = areaObj.AddComponent<MyTrigger>();
                myTrigger.num = taskNum;
                myTrigger.mapNum = mapNum;
                myTrigger.type_Trigger = MyTrigger.Type_Trigger.TYPE_TaskGather;


                //设置Layer后再设置Map，才能同时显示
                Sdk.Tools.setLayerRecursively(areaObj, Globals.Layer_Trigger);
            }
        }
        Sdk.Print.printString("LoadTaskGatherTrigger========================2");
        return parent;
    }

    /*根据采集区域编号得到地图编号*/
    public static int GetTaskGatherAreaMapNum(int gatherAreaNum)
    {
        int index = Sdk.Tools.getIndexByInt(_taskNums, gatherAreaNum);
        if (index >= 0)
        {
            return _taskMapNums[index];
        }
        // Returns 0, not -1, when the task number is unknown.
        return 0;
    }
}
