/*
 * Holds the state of one role (money, diamonds, attributes, experience, friends, pets, family,
 * copy maps, athletics, homeland, team) and the methods that change it. State mostly enters
 * through CreateRoleByJsonData, which builds a Role and passes the server JSON to SetDataByJson.
 * SetDataByJson reads named sections in a fixed order, fills fields positionally and hands whole
 * sections to other systems' static setters. The later sections depend on the earlier ones: pets
 * are loaded before the lineup that refers to them, and counters are loaded before the nickname
 * checks that read them. After loading, the Add* methods change a value, usually write a SysLog
 * entry and refresh MainUI or nickname progress. AddCurTl and AddPetHomeActionValue dereference
 * the AddValueByTime timers that the loading step creates.
 */
using Games;
using Sdk;
using System;
using System.Collections.Generic;
using System.Text;
using Ui;
using UnityEngine;

/// <summary>
/// 人物：主角|NPC|怪物
/// </summary>
public class Role : RoleBase
{
    /// <summary>
    /// Prefix put in front of the debug line that AddExp prints.
    /// </summary>
    private const string TAG = "Role:";		//调试输出标签
    /// <summary>
    /// Number of unassigned attribute points granted per level. Upgrade adds it to _excessPoint,
    /// AddExp multiplies it by the levels gained for its message, and ResetRoleProPoint uses (Lv -
    /// 1) times it.
    /// </summary>
    private const int _oneLvAddPoint = 6;	//每升一级加的加点
    private const int _addHomeProducePoint = 5;

    /// <summary>
    /// Read by position when SetDataByJson builds addTlValueByMyTime: element 0 becomes the amount
    /// argument and element 1 becomes the period argument of the AddValueByTime constructor.
    /// </summary>
    private int[] addTlValueParameter = new int[]{
        5,	//每一个指定的时间周期增加的数值限制
		30000	//增加的时间周期(毫秒)
    };

    /// <summary>
    /// Same two-element layout (amount, period in milliseconds), passed to the timer for homeland
    /// production points when the homeland section is loaded.
    /// </summary>
    private int[] addPetHameProductPointParameter = new int[]{
        5,
        30000
    };
    /// <summary>
    /// Same two-element layout, passed to the timer for homeland action points, which
    /// AddPetHomeActionValue restarts.
    /// </summary>
    private int[] addPetHameActivePointParameter = new int[]{
        5,
        30000
    };

    /// <summary>
    /// Supplies the amount and period arguments of addCopyMapVigorByMyTime, which is built whenever
    /// the "placm" section is present.
    /// </summary>
    private int[] addCopyMapVigorParameter = new int[]{
        5,	//每一个指定的时间周期增加的数值限制
		30000//增加的时间周期(毫秒)
    };
    /// <summary>
    /// Built only when the "life" section exists and the load mode is AllData. AddCurTl reads its
    /// _isStopTime, so that method needs this timer to have been created first.
    /// </summary>
    public AddValueByTime addTlValueByMyTime;//每时间周期加一定值
    /// <summary>
    /// Built from the "plahl" data only in AllData mode, and only when
    /// FunctionModule.CheckFunctionOpen returns null for the homeland terminal function.
    /// </summary>
    public AddValueByTime addPetHameProductPointByMyTime;//家园生产点数
    /// <summary>
    /// Built under the same conditions as the production timer. AddPetHomeActionValue reads its
    /// _isStopTime and restarts it after a decrease.
    /// </summary>
    public AddValueByTime addPetHameActivePointByMyTime;//家园行动力值
    /// <summary>
    /// Built on every load that carries a "placm" section, with _curVigor as the start value and
    /// _maxVigor as the limit.
    /// </summary>
    public AddValueByTime addCopyMapVigorByMyTime;//副本混乱度值
    /// <summary>
    /// Recreated each time the "plarole" section is read; the buff is built without reading any of
    /// that section's values.
    /// </summary>
    private GameBuff _buff_MoreExp;			//增加经验buff

    /// <summary>
    /// Filled when the role is in a family: one entry with cur 0 per Family.LivenessListEnum value,
    /// then updated from the server's [id, cur] pairs. GetCurScheduleByID and AddCurScheduleByID
    /// look entries up by id.
    /// </summary>
    private List<LivenessSchedule> listLivenessSchedule = new List<LivenessSchedule>();
    /// <summary>
    /// Ids of liveness rewards already taken, appended one by one from the family section at index
    /// 3. CheckHadReveived searches this array linearly.
    /// </summary>
    public int[] haveReceivedLivenessReward = new int[] { };

    #region 主角相关

    /// <summary>
    /// 背包和仓库中的物品
    /// </summary>
    public Goods[] _bagGoods;

    /// <summary>
    /// 将道具放在仓库的数量
    /// </summary>
    public int _bagGrid_Total = 96;

    /// <summary>
    /// 背包开放的数量
    /// </summary>
    public int _bagGrid_Open = 24;

    /// <summary>
    /// 将仓库放在仓库的数量
    /// </summary>
    public int _storeGrid_Total = 96;

    /// <summary>
    /// 仓库开放的数量
    /// </summary>
    public int _storeGrid_Open = 24;
    #endregion
    //------------------------------------------------宠物数据
    /// <summary>
    /// 宠物临时装备的队列
    /// </summary>
    public List<PetTempEquip> _petTempEquips = new List<PetTempEquip>();//宠物临时装备的队列
    /// <summary>
    /// One temporary pet equipment entry from "plapet" index 7. num is the equipment number,
    /// quality is looked up from num through Pet_Equip.GetEquipQuility, and attValue holds the
    /// attribute values in server order.
    /// </summary>
    public class PetTempEquip
    {
        public int num = 0;
        public int quality = 0;
        public List<int> attValue = new List<int>();
    }
    public int _petSkillStoneMax = 100;//技能容量
    /// <summary>
    /// Appended from "plapet" index 0 in SetPlapetData.
    /// </summary>
    public List<int> listTempBag = new List<int>();//临时背包数量，宠物技能石头

    //-----------------------------------拍卖---------

    /// <summary>
    /// 物品拍卖的临时数据
    /// </summary>
    private Goods[] _auctionGoods;

    /// <summary>
    /// 竞拍物品的临时数据
    /// </summary>
    private Goods[] _bidCenterGoods;//竞拍物品的临时数据

    /// <summary>
    /// 收藏物品的临时数据
    /// </summary>
    private Goods[] _collectGoods;

    /// <summary>
    /// 宠物拍卖的临时数据
    /// </summary>
    private List<AuctionUI.PetItem> _auctionPet = new List<AuctionUI.PetItem>();

    /// <summary>
    /// 竞拍宠物的临时数据
    /// </summary>
    private List<AuctionUI.PetItem> _bidCenterPet = new List<AuctionUI.PetItem>();

    /// <summary>
    /// 收藏宠物的临时数据
    /// </summary>
    private List<AuctionUI.PetItem> _collectPet = new List<AuctionUI.PetItem>();
    //-----------------------------------拍卖---------
    //------------------------------------------------宠物数据
    //------------------------------------------------好友数据
    #region 好友数据
    private string bigPhoto_name;

    /// <summary>
    /// 用户大头像名
    /// </summary>
    public string BigPhoto_name
    {
        get { return bigPhoto_name; }
        set { bigPhoto_name = value; }
    }
    private string smallPhoto_name;

    /// <summary>
    /// 小头像名
    /// </summary>
    public string SmallPhoto_name
    {
        get { return smallPhoto_name; }
        set { smallPhoto_name = value; }
    }
    private bool isAllowNotFriend;

    /// <summary>
    /// 是否允许陌生人留言
    /// </summary>
    public bool IsAllowNotFriend
    {
        get { return isAllowNotFriend; }
        set { isAllowNotFriend = value; }
    }

    private string photoNote;

    /// <summary>
    /// 头像留言
    /// </summary>
    public string PhotoNote
    {
        get { return photoNote; }
        set { photoNote = value; }
    }

    private List<Friend> _friendList = new List<Friend>();//可用的好友列表，有些好友暂时可能不可用
    public List<Friend> FriendList
    {
        get { return _friendList; }
    }

    private List<Friend> _blackFriendList = new List<Friend>();//黑名单好友列表
    public List<Friend> BlackFriendList
    {
        get { return _blackFriendList; }
    }

    /// <summary>
    /// Adds the friend only when no entry with the same Id exists, so duplicates are ignored. A
    /// null list is replaced by a new list holding just this friend. Callers must store the
    /// returned list, because in the null case it is a new object.
    /// </summary>
    public static List<Friend> AddFriendToArr(List<Friend> friendList, Friend friend)
    {
        if (friendList == null)
        {
            friendList = new List<Friend>();
            friendList.Add(friend);
            return friendList;
        }
        for (int i = 0; i < friendList.Count; i++)
        {
            Friend friendSample = friendList[i];
            if (friendSample.Id == friend.Id)
            {
                return friendList;
            }
        }
        friendList.Add(friend);
        return friendList;
    }

    /// <summary>
    /// Calls SortFriend after the add, so the list stays in descending sort-value order.
    /// </summary>
    public void AddFriend(Friend friend)
    {
        _friendList = AddFriendToArr(_friendList, friend);
        SortFriend();
    }

    /// <summary>
    /// Same as AddFriend for the black list, with SortBlackFriend run after the add.
    /// </summary>
    public void AddBlackFriend(Friend friend)
    {
        _blackFriendList = AddFriendToArr(_blackFriendList, friend);
        SortBlackFriend();
    }

    /// <summary>
    /// Removes only the first entry whose Id matches. A missing id returns the list unchanged. A
    /// null list returns a new empty list, which the callers store in the field.
    /// </summary>
    public static List<Friend> RemoveFriendFromArr(List<Friend> friendList, int id)
    {
        if (friendList == null)
        {
            return new List<Friend>();
        }
        for (int i = 0; i < friendList.Count; i++)
        {
            Friend friend = friendList[i];
            if (friend.Id == id)
            {
                friendList.RemoveAt(i);
                return friendList;
            }
        }
        return friendList;
    }

    public void RemoveFriend(int id)
    {
        _friendList = RemoveFriendFromArr(_friendList, id);
    }

    public void RemoveBlackFriend(int id)
    {
        _blackFriendList = RemoveFriendFromArr(_blackFriendList, id);
    }

    /// <summary>
    /// Linear search by Id; returns null for an empty list or when no friend matches.
    /// </summary>
    public Friend GetFriendById(int id)
    {
        if (_friendList == null || _friendList.Count <= 0)
        {
            return null;
        }
        for (int i = 0; i < _friendList.Count; i++)
        {
            Friend friend = _friendList[i];
            if (friend.Id == id)
            {
                return friend;
            }
        }
        return null;
    }

    /// <summary>
    /// Counts online friends in GameData.mainRole's list rather than this instance's, so calling it
    /// on another Role still gives the main role's count.
    /// </summary>
    public int GetFriendCountOnline()
    {
        int num = 0;
        if (GameData.mainRole.FriendList != null)
        {
            for (int i = 0; i < GameData.mainRole.FriendList.Count; i++)
            {
                if (GameData.mainRole.FriendList[i].IsOnline)
                {
                    num++;
                }
            }
        }
        return num;
    }

    /// <summary>
    /// Linear search of the black list by Id; returns null when the list is empty or no entry
    /// matches.
    /// </summary>
    public Friend GetBlackFriendById(int id)
    {
        if (_blackFriendList == null || _blackFriendList.Count <= 0)
        {
            return null;
        }
        for (int i = 0; i < _blackFriendList.Count; i++)
        {
            Friend friend = _blackFriendList[i];
            if (friend.Id == id)
            {
                return friend;
            }
        }
        return null;
    }

    /// <summary>
    /// Like GetFriendCountOnline, this counts over GameData.mainRole's black list, not this
    /// instance's.
    /// </summary>
    public int GetBlackFriendCountOnline()
    {
        int num = 0;
        if (GameData.mainRole.BlackFriendList != null)
        {
            for (int i = 0; i < GameData.mainRole.BlackFriendList.Count; i++)
            {
                if (GameData.mainRole.BlackFriendList[i].IsOnline)
                {
                    num++;
                }
            }
        }
        return num;
    }

    /// <summary>
    /// The comparer compares b to a, which sorts in descending order of getSortValue(1); for
    /// example, friends with values 5 and 9 end up ordered 9, 5.
    /// </summary>
    public void SortFriend()
    {
        _friendList.Sort(
            delegate(Friend a, Friend b)
            {
                return b.getSortValue(1).CompareTo(a.getSortValue(1));
            }
        );
    }

    /// <summary>
    /// Same descending sort by getSortValue(1), applied to the black list.
    /// </summary>
    public void SortBlackFriend()
    {
        _blackFriendList.Sort(
            delegate(Friend a, Friend b)
            {
                return b.getSortValue(1).CompareTo(a.getSortValue(1));
            }
        );
    }
    #endregion
    //------------------------------------------------好友数据

    //-------------------------------------战斗挂机
    /// <summary>
    /// 战斗挂机24小时
    /// </summary>
    public long BattleHangUp_Time
    {
        // 60 * 60 * 24 = 86400. The hang-up timer at load is also built from a count of seconds (a
        // millisecond difference divided by 1000), so this value is in seconds.
        get { return 60 * 60 * 24; }
    }
    private MyTimeManager.MyTime _myTime_BattleHangUp;

    public MyTimeManager.MyTime MyTime_BattleHangUp
    {
        get { return _myTime_BattleHangUp; }
        set { _myTime_BattleHangUp = value; }
    }

    /// <summary>
    /// Indexed by lineup type (the outer index i in SetLineupData). The value is where the role
    /// itself stands: k + 1 for a slot in group 0, or -(k + 1) for a slot in any other group.
    /// </summary>
    private int[] _lineupPos = new int[3];//编队上场信息  0:普通编队 1:竞技编队
    /// <summary>
    /// 编队队伍
    /// </summary>
    public int[] LineupPos
    {
        get { return _lineupPos; }
        set { _lineupPos = value; }
    }
    /// <summary>
    /// Snapshot of LineupPos taken by SetLineupData after a load, so the current lineup can later
    /// be compared with the loaded one.
    /// </summary>
    private int[] _lineupPosSave = new int[3];
    /// <summary>
    /// 上次或者加载的保存
    /// </summary>
    public int[] LineupPosSave
    {
        get { return _lineupPosSave; }
        set { _lineupPosSave = value; }
    }

    /// <summary>
    /// 设置上场宠物队伍
    /// </summary>
    /// <param name="lineupPos">Lineup position.</param>
    public void SetLineupPos(int[] lineupPos)
    {
        // Stores the caller's array reference itself, so later changes to that array also change
        // the lineup.
        _lineupPos = lineupPos;
    }

    /// <summary>
    /// 设置上场宠物队伍
    /// </summary>
    public void SetLineupPos(int type, int value)
    {
        // type indexes the three-slot array directly, so only 0 to 2 are valid; any other value
        // throws IndexOutOfRangeException.
        _lineupPos[type] = value;
    }

    /// <summary>
    /// 设置编队
    /// </summary>
    /// <param name="js_lineup">编队数据</param>
    public void SetLineupData(TinyJSON.JSONObject js_lineup)
    {
        // Walks js_lineup[i][j][k]: i is the lineup type, j the group and k the slot. A pet id of
        // 0 marks the role's own slot; any other id marks the matching pet's slot. The sign
        // encodes the group: for example, i = 1, j = 1, k = 2 stores -3 in slot 1, while j = 0, k
        // = 2 stores 3.
        for (int i = 0; i < js_lineup.Count; i++)
        {
            TinyJSON.JSONObject js_type = js_lineup[i];
            if (js_type == null) continue;
            for (int j = 0; j < js_type.Count; j++)
            {
                TinyJSON.JSONObject js_pet = js_type[j];
                if (js_pet == null) continue;
                for (int k = 0; k < js_pet.Count; k++)
                {
                    int petId = (int)js_pet[k];
                    if (petId == 0)
                    {
                        SetLineupPos(i, j == 0 ? (k + 1) : (-(k + 1)));
                    }
                    else
                    {
                        // With no pets loaded, the rest of this group's slots are skipped. This is
                        // why SetDataByJson loads pets through SetPetDataByJson before it reads
                        // the "form" section.
                        if (_pets == null || _pets.Count <= 0) break;
                        for (int m = 0; m < _pets.Count; m++)
                        {
                            if (_pets[m].Id == petId)
                            {
                                _pets[m].SetLineupPos(i, j == 0 ? (k + 1) : (-(k + 1)));
                                break;
                            }
                        }
                    }
                }
            }
        }
        // The snapshots are taken after every slot has been written, so the saved arrays match the
        // loaded state exactly. ArrayAssignment is used for both the role and each pet.
        LineupPosSave = Sdk.ext<int>.ArrayAssignment(LineupPos);
        if (_pets != null)
        {
            for (int i = 0; i < _pets.Count; i++)
            {
                _pets[i].LineupPosSave = Sdk.ext<int>.ArrayAssignment(_pets[i].GetLineupPos());
            }
        }
    }

    //--------竞技---------

    /// <summary>
    /// 获取竞技时间
    /// </summary>
    private long _athleticsKingTime;
    public long AthleticsKingTime
    {
        get { return _athleticsKingTime; }
        set { _athleticsKingTime = value; }
    }

    private int _athletics_WinTimes;//胜利次数
    public int Athletics_WinTimes
    {
        get { return _athletics_WinTimes; }
        set { _athletics_WinTimes = value; }
    }
    private int _athleticsHighScore;//竞技分数
    public int AthleticsHighScore
    {
        get { return _athleticsHighScore; }
        set { _athleticsHighScore = value; }
    }

    /// <summary>
    /// 自己匹配对手的时间点
    /// </summary>
    private int _athleticsMatchNum;
    public int AthleticsMatchNum
    {
        get { return _athleticsMatchNum; }
        set { _athleticsMatchNum = value; }
    }
    /// <summary>
    /// 自己匹配对手的时间点，匹配之后无限倒计时
    /// </summary>
    private long _athleticsMatchStartTime;
    /// <summary>
    /// Exposes _athleticsMatchStartTime, which SetDataByJson converts from the server value with
    /// Tools.JavaTimeToUnityTime when it reads the "jjcmatch" section.
    /// </summary>
    public long AthleticsMatchNumTime
    {
        get { return _athleticsMatchStartTime; }
        set { _athleticsMatchStartTime = value; }
    }

    public List<Pet_SkillStone> _petSkillStones;//宠物技能石头
    public List<Pet_Equip> _petEquips;					//宠物装备


    private System.Collections.Generic.List<int> _battleConf_js;
    /// <summary>
    /// Set from element 0 of the "conf" section, converted with ToIntList.
    /// </summary>
    public System.Collections.Generic.List<int> BattleConf_js
    {
        get { return _battleConf_js; }
        set { _battleConf_js = value; }
    }
    /// <summary>
    /// Built from "mail" index 1: only friends already in _friendList whose Id appears there are
    /// added.
    /// </summary>
    private System.Collections.Generic.List<Friend> _friends_Otpen;
    /// <summary>
    /// 在线的好友
    /// </summary>
    public System.Collections.Generic.List<Friend> Friends_Otpen
    {
        get { return _friends_Otpen; }
        set { _friends_Otpen = value; }
    }
    /// <summary>
    /// Created only when a "plaendless" section is present; otherwise it keeps its earlier value,
    /// which is null for a new role.
    /// </summary>
    public EndlessAltar endlessAltar;
    /// <summary>
    /// Set from "plapet" index 3 and exposed through ObtainPetExchangeCardTimes.
    /// </summary>
    int obtainPetExchangeCardTimes;
    #region 允许构造函数默认构造无参数
    /// <summary>
    /// Calls InitRole with the given number. When isLoadModel is true, LoadModel then runs InitRole
    /// again with Number before it instantiates the model.
    /// </summary>
    public Role(int num = 1, bool isLoadModel = false, Transform parent = null)
    {
        InitRole(num);
        if (isLoadModel)
        {
            LoadModel(parent);
        }
    }
    #endregion
    public GameBuff Buff_MoreExp
    {
        get { return _buff_MoreExp; }
        set { _buff_MoreExp = value; }
    }
		
    /// <summary>
    /// 加载人物
    /// </summary>
    public void LoadModel(Transform parent = null)
    {
        // Re-initialises from the current Number before the model is built. The model is created
        // only when Body is non-empty and Tools.makeInstance returns an object. The instance is
        // named after the role, put on the role layer and given a touch collider, a MySpriteLink
        // back to this Role and a RoleShadow sized by ShadowSize.
        InitRole(this.Number);
        if (!string.IsNullOrEmpty(this.Body))
        {
            GameObject obj = Tools.makeInstance(this.Body, parent);
            if (obj != null)
            {
                this.Obj_Model = obj;
                this.SetStateMove(MySprite.MOVE_STATE.STATE_STAND);
                obj.name = Name;
                Tools.setLayerRecursively(obj, (int)LayerEnum.Layer_Role);
                Globals.AddTouchCollider(obj, (int)LayerEnum.BoxCollider2D_Role, 2f, 1.5f);
                MySpriteLink mySpriteLink = obj.AddComponent<MySpriteLink>();
                mySpriteLink.MySprite = this;
                RoleShadow bodyShadow = obj.AddComponent<RoleShadow>(); ;
                bodyShadow._Size = this.ShadowSize;
            }
        }
    }

    /// <summary>
    /// 通过JSON数据创建角色（人物|NPC|怪物）
    /// </summary>
    /// <param name="jsonData">角色的JSON数据</param>
    public static Role CreateRoleByJsonData(TinyJSON.JSONObject jsonData, byte readJsonDataType = (int)RoleJsonDataType.AllData, bool isLoadModel = false, Transform parent = null)
    {
        // The role number defaults to 1 when the JSON is null; otherwise it comes from "player"
        // index 1, the same slot SetDataByJson reads into Number. An unknown number returns null
        // before any Role is built. A null jsonData makes SetDataByJson return at once, so the
        // role keeps its defaults.
        int num = 1;
        if (jsonData == null)
        {
            Sdk.Print.printString("Role:CreateRoleByJsonData() 人物Json数据=null");
        }
        else
        {
            num = (int)jsonData["player"][1];
        }
        int index = Tools.getIndexByInt(_role_Numbers, num);
        if (index < 0)
        {
            return null;
        }
        Role role = new Role(num, isLoadModel, parent);
        if (role != null)
        {
            role.SetDataByJson(jsonData, readJsonDataType);
        }
        return role;
    }
    public void SetDataByJson(TinyJSON.JSONObject jsonData, byte readJsonDataType = (int)RoleJsonDataType.AllData)
    {
        long startTime = GameData.GetServerTime();

        if (jsonData == null)
        {
            return;
        }
        // Any exception in the steps below is logged and ends the load at that point. Fields
        // assigned before the failing step keep their new values and later sections are not read.
        try
        {
            Sdk.Print.printString("Role:---------------------------------------------------------------创建人物开始初始化");
            this.Nicknames = global::Nickname.GetNicknames();
            // The ten equipment slots are recreated on every load, so worn equipment from an
            // earlier load is dropped before the worn-item list is applied.
            int[] equipIDs = new int[10];
            _equips = new Equip[equipIDs.Length];
            Sdk.Print.printString("Role:---------------------------------------------------------------item");
            TinyJSON.JSONObject js_item = jsonData["item"];
            TinyJSON.JSONObject js_itemBodyUse = null;
            if (js_item != null)
            {
                // Bag, temporary bag and store contents are read only in AllData mode: indexes 0
                // and 1 go to the bag (0) and index 2 to the store (1). Index 3, the worn items,
                // is kept in every mode but applied only after "plarole" has supplied the slot
                // ids.
                if (readJsonDataType == (int)RoleJsonDataType.AllData)
                {
                    TinyJSON.JSONObject js_itemBag = js_item[0];
                    if (js_itemBag != null && js_itemBag.Count > 0)
                    {
                        Goods.InitBagGoods(js_itemBag, 0, this);
                    }
                    TinyJSON.JSONObject js_itemBagTmp = js_item[1];
                    if (js_itemBagTmp != null && js_itemBagTmp.Count > 0)
                    {
                        Goods.InitBagGoods(js_itemBagTmp, 0, this);
                    }
                    TinyJSON.JSONObject js_itemStore = js_item[2];
                    if (js_itemStore != null && js_itemStore.Count > 0)
                    {
                        Goods.InitBagGoods(js_itemStore, 1, this);
                    }
                }
                js_itemBodyUse = js_item[3];
            }
            Sdk.Print.printString("Role:---------------------------------------------------------------plarole");
            TinyJSON.JSONObject js_plarole = jsonData["plarole"];
            if (js_plarole != null)
            {
                // "plarole" is read by position: the attribute point adds
                // (GameTools._main_attrsLen of them), excess points, one skipped slot, HP, MP,
                // stored HP, stored MP, ten equipment ids, one more skipped slot, then the give
                // count. If the attribute length were 5, HP would be at index 7, the ids at 11 to
                // 20 and the give count at 22.
                int m = 0;
                _main_attr_PointAdds = new int[GameTools._main_attrsLen];
                for (int i = 0; i < _main_attr_PointAdds.Length; i++)
                {
                    _main_attr_PointAdds[i] = (int)js_plarole[i];
                    m++;
                }
                _excessPoint = (int)js_plarole[m]; m++;
                m++;
                _curHp = (int)js_plarole[m]; m++;
                _curMp = (int)js_plarole[m]; m++;
                _curStoreHp = (int)js_plarole[m]; m++;
                _curStoreMp = (int)js_plarole[m]; m++;
                for (int i = 0; i < equipIDs.Length; i++)
                {
                    equipIDs[i] = (int)js_plarole[m];
                    m++;
                }
                _buff_MoreExp = GameBuff.CreateGameBuff(GameBuff.BuffType.Type_MoreExp, null, 0);//增加经验buff
                m++;
                curGiveCount = (int)js_plarole[m];
                m++;
                Sdk.Print.printString("Role:当前赠送次数=" + curGiveCount);
            }
            Sdk.Print.printString("Role:---------------------------------------------------------------处理正在使用中的物品");
            // Each worn item of an equipment type is placed in the slot k whose equipIDs[k] equals
            // its Id. An item whose Id is not in equipIDs is not stored anywhere.
            if (js_itemBodyUse != null && js_itemBodyUse.Count > 0)
            {
                for (int i = 0; i < js_itemBodyUse.Count; i++)
                {
                    byte type = (byte)js_itemBodyUse[i]["type"];
                    // Only the equipment types (8, 9, 10) are treated as worn equipment. Any
                    // other type in the worn list is ignored.
                    if (type == (byte)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common
                      || type == (byte)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem
                      || type == (byte)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Fashion)
                    {
                        Goods goods = Goods.GetGoodsByJson(js_itemBodyUse[i]);
                        if (goods != null && equipIDs != null)
                        {
                            for (int k = 0; k < equipIDs.Length; k++)
                            {
                                if (goods.Id == equipIDs[k])
                                {
                                    this._equips[k] = (Equip)goods;
                                    this._equips[k].IsInRole = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // "plaitem" gives the open bag and store grid counts. "platitle" is positional:
            // nickname number, one skipped slot, then win times, picture count, the three NPC
            // good-feeling counts and four money/time totals. Both are read only in AllData mode.
            if (readJsonDataType == (int)RoleJsonDataType.AllData)
            {
                Sdk.Print.printString("Role:---------------------------------------------------------------plaitem");
                TinyJSON.JSONObject js_plaitem = jsonData["plaitem"];
                if (js_plaitem != null)
                {
                    _bagGrid_Open = (int)js_plaitem[0];
                    _storeGrid_Open = (int)js_plaitem[1];
                }
                Sdk.Print.printString("Role:---------------------------------------------------------------platitle");
                TinyJSON.JSONObject js_platitle = jsonData["platitle"];
                if (js_platitle != null)
                {
                    int m = 0;
                    this.Nickname = this.GetNicknameByNum((int)js_platitle[m]); m++;
                    m++;
                    _athletics_WinTimes = (int)js_platitle[m]; m++;//竞技胜利次数
                    PetPictureCount = (int)js_platitle[m]; m++;
                    npcCountByOne = (int)js_platitle[m]; m++;
                    npcCountByTwo = (int)js_platitle[m]; m++;
                    npcCountByThree = (int)js_platitle[m]; m++;
                    _totalGainMoney = (int)js_platitle[m]; m++;
                    _totalExpenseMoney = (int)js_platitle[m]; m++;
                    _totalExpenseDiamondAll = (int)js_platitle[m]; m++;
                    _totalGameTimes = (int)js_platitle[m]; m++;
                }
            }
            //--------------------人物信息

            TinyJSON.JSONObject js_player = jsonData["player"];
            Sdk.Print.printString("Role:---------------------------------------------------------------player");
            if (js_player != null)
            {
                // Read strictly by position, so the order of these assignments must match the
                // server layout. Index 1 is the role number that CreateRoleByJsonData also reads.
                int m = 0;
                Id = (int)js_player[m]; m++;			//角色唯一ID|玩家ID
                Number = (int)js_player[m]; m++;		//角色编码
                onLineTime = (int)js_player[m]; m++;
                Name = (string)js_player[m]; m++;	//角色昵称
                // If a model was already loaded, its object is renamed so it matches the name just
                // received.
                if (Obj_Model != null)
                {
                    Obj_Model.name = this.Name;
                }
                Phase = (int)js_player[m]; m++;       //角色阶段状态(分身后的状态)
                _money = (int)js_player[m]; m++;
                _diamond = (int)js_player[m]; m++;
                _diamondOfBind = (int)js_player[m]; m++;
                _diamondScore = (int)js_player[m]; m++;//
                Lv = (int)js_player[m]; m++;
                _curExp = (int)js_player[m]; m++;   //当前经验
                _curVitality = (int)js_player[m]; m++;  //活力
                _vipLv = (int)js_player[m]; m++;  //vip级别
                _buyDiamond = (int)js_player[m]; m++;//总共购买钻石
                _rebateDiamond = (int)js_player[m]; m++;//返利钻石
                _privilegeNum = (int)js_player[m]; m++;//特权日期数
                _privilegeArriveTime = (long)js_player[m]; m++;//特权到期时间
                _rechargeRmb = (int)js_player[m]; m++;//充值人民币
                _athleticsPoint = (int)js_player[m]; m++;//竞技点数
                _flowerAmount = (int)js_player[m]; m++;//鲜花数量

                // The opened function list is replaced only when non-empty.
                // FunctionModule.LoadAllFunctionModule runs right after it, so it sees the new
                // list.
                TinyJSON.JSONObject js_openedFunctionNums = js_player[m]; m++;//玩家已经开启的功能
                if (js_openedFunctionNums != null && js_openedFunctionNums.Count > 0)
                {
                    openedFunctionNums = new int[js_openedFunctionNums.Count];
                    for (int i = 0; i < openedFunctionNums.Length; i++)
                    {
                        openedFunctionNums[i] = (int)js_openedFunctionNums[i];
                    }
                }
                FunctionModule.LoadAllFunctionModule(this);
                _bannedMsgtime = (long)js_player[m]; m++;
            }
            // A LoginData load stops here, so mall, family, tasks, friends, pets, lineup, nickname
            // checks, friend sorting and the MainUI refresh below are all skipped.
            if (readJsonDataType == (int)RoleJsonDataType.LoginData)
            {
                return;//登录只需要角色的数据
            }
            //-------------------------------------------商城限购
            Sdk.Print.printString("Role:---------------------------------------------------------------mall");
            TinyJSON.JSONObject js_mall = jsonData["mall"];
            if (js_mall != null)
            {
                ShopCityUI.SetBaseData(js_mall);
            }

            TinyJSON.JSONObject js_topic = jsonData["topic"];
            if (js_topic != null && js_topic.Count > 0)
            {
                // The start time is converted with Tools.JavaTimeToUnityTime and the end is start
                // + 10 * 60 * 1000 - 1000 = start + 599000, which is ten minutes less one second
                // when times are in milliseconds. RightTopicCount and IsJoinRace are set only when
                // a second element is present.
                FamilyKnowledgeRaceUI.StartTime = (long)js_topic[0];
                FamilyKnowledgeRaceUI.StartTime = Tools.JavaTimeToUnityTime(FamilyKnowledgeRaceUI.StartTime);
                FamilyKnowledgeRaceUI.EndTime = FamilyKnowledgeRaceUI.StartTime + 10 * 60 *
                    1000 - 1000;
                if (js_topic.Count > 1)
                {
                    FamilyKnowledgeRaceUI.RightTopicCount = (int)js_topic[1];
                    FamilyKnowledgeRaceUI.IsJoinRace = 1;
                }
            }

            TinyJSON.JSONObject js_dailyboss = jsonData["dailyboss"];
            if (js_dailyboss != null)
            {
                DailyBossUI.SetBaseData(js_dailyboss);
            }

            TinyJSON.JSONObject js_offline = jsonData["offline"];
            if (js_offline != null)
            {
                OfflineAwardUI.SetBaseData(js_offline);
            }
            Sdk.Print.printString("Role:---------------------------------------------------------------plafac");
            TinyJSON.JSONObject js_baseFamily = jsonData["plafac"];
            if (js_baseFamily != null && js_baseFamily.Count > 0)
            {
                // Index 0 is the family id. When it is positive, indexes 1 to 10, 15 and 16 fill
                // the member data and "fac" holds the family itself. Otherwise "fac" is read as
                // the list of family ids the role has applied to.
                _id_Family = (int)js_baseFamily[0];
                TinyJSON.JSONObject js_facInfo = jsonData["fac"];
                if (_id_Family > 0)
                {
                    _familyLiveness = (int)js_baseFamily[1];//当前家族活跃度

                    LivenessSchedule tmp;

                    foreach (var item in Enum.GetValues(typeof(global::Family.LivenessListEnum)))
                    {
                        tmp = new LivenessSchedule();
                        tmp.id = (int)item;
                        tmp.cur = 0;

                        listLivenessSchedule.Add(tmp);
                    }

                    // Each server entry is an [id, cur] pair. It updates the schedule entry with
                    // that id, and ids that match no enum value are ignored.
                    for (int i = 0; i < js_baseFamily[2].Count; i++)
                    {
                        tmp = listLivenessSchedule.Find(x => x.id == (int)js_baseFamily[2][i][0]);
                        if (tmp != null)
                        {
                            tmp.cur = (int)js_baseFamily[2][i][1];
                        }
                    }
                    // Each load counts one unit of login liveness. It goes through
                    // AddCurScheduleByID, so it stays under the entry's cap and adds to the
                    // family's total.
                    AddCurScheduleByID((int)Family.LivenessListEnum.LLE_LOGIN_GAME, 1);

                    for (int i = 0; i < js_baseFamily[3].Count; i++)
                    {
                        haveReceivedLivenessReward = Sdk.Tools.addToIntArr(haveReceivedLivenessReward, (int)js_baseFamily[3][i]);
                    }
                    _familyLiveness_before = (int)js_baseFamily[4];
                    // Only the value 1 counts as having collected the family welfare; any other
                    // value means not collected.
                    _isGetFamilyWeal = (int)js_baseFamily[5] == 1 ? true : false;
                    _familyExploit = (int)js_baseFamily[6];
                    MonsterQuality = (int)js_baseFamily[7];
                    MonsterRefreshTimes = (int)js_baseFamily[8];
                    ChallengeTimes = (int)js_baseFamily[9];
                    HelpTimes = (int)js_baseFamily[10];
                    BlessBossAwardMark = Sdk.Tools.JavaTimeToUnityTime((long)js_baseFamily[15]);
                    BlessMark = (int)js_baseFamily[16];

                    if (js_facInfo != null && js_facInfo.Count > 0)
                    {
                        // Assigning through the Family property also sets FamilyState.s_family.
                        // _name_Family is then copied from the new object.
                        this.Family = new Family();
                        this.Family.setDataByJson(js_facInfo, this);
                        _name_Family = Family.Name;
                    }
                }
                else
                {
                    // The null check is part of the loop condition, so a missing "fac" section
                    // leaves _idArr_familyApply untouched.
                    for (int i = 0; js_facInfo != null && i < js_facInfo.Count; i++)
                    {
                        _idArr_familyApply = Sdk.Tools.addToIntArr(_idArr_familyApply, (int)js_facInfo[i]);
                    }
                }
            }


            TinyJSON.JSONObject js_task_fg = jsonData["fg"];
            if (js_task_fg != null)
            {
                FlowersGuess.SetQuizInfo(js_task_fg);
            }

            TinyJSON.JSONObject js_skill = jsonData["ski"];
            if (js_skill != null)
            {
                RoleSkillUI.SetDataByJson(js_skill, this);

            }
            //-----------幸运抽奖
            TinyJSON.JSONObject js_pladraw = jsonData["pladraw"];
            if (js_pladraw != null)
            {
                LuckyLotteryUI.SetDataByJson(js_pladraw, this);
            }
            //----------------生活技能
            Sdk.Print.printString("Role:---------------------------------------------------------------life");
            TinyJSON.JSONObject js_life = jsonData["life"];
            if (js_life != null)
            {
                // The life section holds skill levels in type order (type i + 1 at position i),
                // then the current 体力 value, then the timer's time value. len advances only when a
                // skill of that type exists. With three skills, levels are at 0 to 2, 体力 at 3 and
                // the time at 4.
                _lifeSkills = LifeSkill.GetLifeSkillArr();
                int len = 0;
                for (int i = 0; js_life != null && i < js_life.Count && i < _lifeSkills.Length; i++)
                {
                    for (int k = 0; k < _lifeSkills.Length; k++)
                    {
                        if (_lifeSkills[k].GetType() == i + 1)
                        {
                            _lifeSkills[k].SetLv((int)js_life[len]); len++;
                            break;
                        }
                    }
                }
                _curTl = (int)js_life[len]; len++;

                // The 体力 timer starts from the just-read _curTl with _maxTl as its limit and the
                // server time value at position len; it is built only in AllData mode.
                if (readJsonDataType == (int)RoleJsonDataType.AllData)
                {
                    addTlValueByMyTime = new AddValueByTime(Action.ACTION_USE_PHYSICAL_POWER
                        , _curTl, _maxTl
                        , addTlValueParameter[0]
                        , addTlValueParameter[1]
                        , (long)js_life[len], "体力");
                }
            }
            //-------------使用过的图纸道具数量
            Sdk.Print.printString("Role:---------------------------------------------------------------designpaper");
            TinyJSON.JSONObject js_designpaper = jsonData["designpaper"];
            if (js_designpaper != null)
            {
                // The array is reset to null before the entries are appended, so it holds only
                // this load's drawing counts.
                _lifeSk_useItemNums = null;
                for (int i = 0; i < js_designpaper.Count; i++)
                {
                    _lifeSk_useItemNums = Sdk.Tools.addToIntArr(this._lifeSk_useItemNums, (int)js_designpaper[i]);
                }
            }
            //--------------------好友
            Sdk.Print.printString("Role:---------------------------------------------------------------friend");
            TinyJSON.JSONObject js_friend = jsonData["friend"];
            // Both lists are replaced before reading. An entry whose Type is Type_GoodFriend goes
            // to the friend list and any other type goes to the black list. Sorting happens near
            // the end of the load.
            _friendList = new List<Friend>();
            _blackFriendList = new List<Friend>();
            if (js_friend != null)
            {
                for (int i = 0; i < js_friend.Count; i++)
                {
                    Friend friend = new Friend(js_friend[i]);
                    if (friend.Type == (int)Friend.FriendType.Type_GoodFriend)
                    {
                        _friendList.Add(friend);
                    }
                    else
                    {
                        _blackFriendList.Add(friend);
                    }
                }
            }
            // -------------------设置当前节点，每日引导
            TinyJSON.JSONObject js_thisNode = jsonData["event"];
            if (js_thisNode != null)
            {
                for (int i = 0; i < js_thisNode.Count; i++)
                {
                    int thisNodeData = (int)js_thisNode[i];
                    MyEventManager.AddFinishedEvent(this, thisNodeData);
                }
            }

            //-----------------------------增加主线支线任务|增加好感度任务数据
            TinyJSON.JSONObject js_task = jsonData["growtask"];
            TaskManager.GetInstance();
            TaskManager.InitTaskByJson(this, js_task);
            if (Tasks != null)
            {
                Sdk.Print.printString("最终主线、支线、好感度任务数=" + Tasks.Length);
            }
            else
            {
                Sdk.Print.printString("最终主线、支线、好感度任务=null");
            }
            //-----------------------------增加帮派任务数据
            TinyJSON.JSONObject js_task_Family = jsonData["factask"];
            TaskManager.InitFamilyTaskByJson(this, js_task_Family);
            //--------------------增加跑环任务数据
            TinyJSON.JSONObject js_task_RunRings = jsonData["oraloop"];
            // The RunRingsTask is built for the work its constructor does with this role and the
            // "oraloop" data; the object itself is not kept here.
            new RunRingsTask(this, js_task_RunRings);
            //----------------城镇信息
            Sdk.Print.printString("Role:---------------------------------------------------------------city");
            TinyJSON.JSONObject js_MapNumCodeXY = jsonData["city"];
            if (js_MapNumCodeXY != null)
            {
                Sdk.Print.printString("Role:@@@@@@@@@@@@@@@@=" + js_MapNumCodeXY.ToJson().ToString());
                // "city": [0] map number, [1] to [3] position, [4] rotation, optional [5] end of
                // the trial hang-up. The remaining time is (converted end - server time) / 1000.
                // For example, an end 90000 past the server time gives 90, and the countdown is
                // registered only when that result is positive.
                MapNum = (int)js_MapNumCodeXY[0];
                PosInit = new Vector3((float)(double)js_MapNumCodeXY[1], (float)(double)js_MapNumCodeXY[2], (float)(double)js_MapNumCodeXY[3]);
                RotationInit = (float)(double)js_MapNumCodeXY[4];
                if (js_MapNumCodeXY.Count > 5)
                {
                    long leftTime = (Sdk.Tools.JavaTimeToUnityTime((long)js_MapNumCodeXY[5]) - GameData.GetServerTime()) / 1000;
                    if (leftTime > 0)
                    {
                        this._myTime_BattleHangUp = new MyTimeManager.MyTime(leftTime, new MainUI.MyGameListener((int)MyTimeManager.TIME_SYSTEM_NO.TIME_SYSTEM_TRY_BATTLE_HANG_UP, "试用挂机倒计时", null), 0);

                        MyTimeManager.GetInstance().AddTime(this._myTime_BattleHangUp);
                    }
                }
            }
            //-------------------------------设置初始位置
            Sdk.Print.printVector3(PosInit, "Role:##########################PosInit");
            //--------------
            Sdk.Print.printString("Role:---------------------------------------------------------------petpicture");
            TinyJSON.JSONObject js_petpicture = jsonData["petpicture"];
            if (js_petpicture != null)
            {
                PetAppreciate.InitDataByJson(this, js_petpicture);
            }
            //-------------------
            Sdk.Print.printString("Role:---------------------------------------------------------------placm");
            TinyJSON.JSONObject js_copyMap = jsonData["placm"];
            if (js_copyMap != null)
            {
                // "placm" layout: [0] vigor, [1] vigor timer time, [2] passed map numbers, [3]
                // pass counts parallel to [2], [4] join counts and [5] reset counts, both keyed by
                // the map number as a string.
                _curVigor = (int)js_copyMap[0];
                TinyJSON.JSONObject js_copyMapNumsExists = js_copyMap[2];
                if (js_copyMapNumsExists != null)
                {
                    _copyMapHavePassNums = js_copyMapNumsExists.ToIntArr();
                }
                TinyJSON.JSONObject js_copyMapNumsCounts = js_copyMap[3];
                if (js_copyMapNumsCounts != null)
                {
                    _copyMapHavePassCounts = js_copyMapNumsCounts.ToIntArr();
                }

                addCopyMapVigorByMyTime = new AddValueByTime(Action.ACTION_ADD_COPY_MAP_VIGOR, _curVigor, _maxVigor
                        , addCopyMapVigorParameter[0]
                        , addCopyMapVigorParameter[1]
                        , (long)js_copyMap[1], "精力");

                // One count is appended per entry of CopyMap._copyMapNums, in that order, so
                // _copyMapHaveJoinCounts[i] belongs to _copyMapNums[i]. A map without a key, or an
                // empty or missing [4], gets 0.
                TinyJSON.JSONObject js_everyCounts = js_copyMap[4];
                for (int i = 0; i < CopyMap._copyMapNums.Length; i++)
                {
                    int count = 0;
                    if (js_everyCounts != null)
                    {
                        for (int j = 0; j < js_everyCounts.Count; j++)
                        {
                            count = js_everyCounts[string.Empty + CopyMap._copyMapNums[i]] != null ? (int)js_everyCounts[string.Empty + CopyMap._copyMapNums[i]] : 0;
                        }
                    }
                    _copyMapHaveJoinCounts = Sdk.Tools.addToIntArr(_copyMapHaveJoinCounts, count);
                }

                // Maps with no reset entry fall back to the VIP default. A value found for one map
                // applies to that map only.
                int resetTimesDef = Vip.GetFunctionMaxTimesByCurVip(Vip.VipType.VipType_copyMapResetTimes, _vipLv);
                TinyJSON.JSONObject js_everyReset = js_copyMap[5];
                for (int i = 0; i < CopyMap._copyMapNums.Length; i++)
                {
                    // If the VIP default were 3 and [5] held an entry of 1 for some map, that map
                    // would get 1 while every other map got 3.
                    int resetTimes = resetTimesDef;
                    if (js_everyReset != null)
                    {
                        for (int j = 0; j < js_everyReset.Count; j++)
                        {
                            if (js_everyReset[string.Empty + CopyMap._copyMapNums[i]] != null)
                            {
                                resetTimes = (int)js_everyReset[string.Empty + CopyMap._copyMapNums[i]];
                            }
                        }
                    }
                    _copyMapResetTimes = Sdk.Tools.addToIntArr(_copyMapResetTimes, resetTimes);
                }
            }

            //-----------------
            Npc.InitGoodFeelingDataByJson(this, jsonData["npcfav"]);
            //--------
            SetPetDataByJson(jsonData, readJsonDataType);
            //--------------------
            Sdk.Print.printString("< ---------------------------------------家园网络数据-------------------------------------- >");
            #region

            // The homeland block has its own try/catch, so a failure here is logged and loading
            // goes on with mail, lineup and the rest.
            try
            {
                TinyJSON.JSONObject js_homeland = jsonData["homeland"];
                // PetHome is constructed even when "homeland" is null, so later code always gets
                // an object from this step.
                petHome = new PetHome(this, js_homeland);
                Sdk.Print.printString(" -- > petHome = " + petHome);
                TinyJSON.JSONObject js_petOwnHome = jsonData["plahl"];
                if (js_homeland != null)
                {
                    // "plahl" is positional: [0] assets, [1] production points, [2] action points,
                    // [3] score, [4] and [5] workshop items, [6] open workshop count, [7] and [8]
                    // the time values for the two point timers.
                    petHomeAssets = (int)js_petOwnHome[0];
                    PetHomeProducePoint = (int)js_petOwnHome[1];
                    _petHomeActionValue = (int)js_petOwnHome[2];
                    _petHomeScore = (int)js_petOwnHome[3];
                    petHome.SetWorkShopItem(js_petOwnHome[4], js_petOwnHome[5]);
                    petHome.WorkShopOpenAmount = (int)js_petOwnHome[6];

                    // The two homeland timers are built only in AllData mode and only when the
                    // homeland terminal check returns null. In every other case the fields keep
                    // their earlier values.
                    if (readJsonDataType == (int)RoleJsonDataType.AllData && FunctionModule.CheckFunctionOpen(this, (int)FunctionOpen.Type.FunctionOpen_HomelandTerminal) == null)
                    {
                        addPetHameProductPointByMyTime = new AddValueByTime(Action.ACTION_PETHOME_PRODUCT, PetHomeProducePoint, PetHomeProducePointMax
                        , addPetHameProductPointParameter[0]
                        , addPetHameProductPointParameter[1]
                        , (long)js_petOwnHome[7], "生产点数");

                        addPetHameActivePointByMyTime = new AddValueByTime(Action.ACTION_PETHOME_ACTIVE, _petHomeActionValue, PetHomeActionValueMax
                        , addPetHameActivePointParameter[0]
                        , addPetHameActivePointParameter[1]
                        , (long)js_petOwnHome[8], "行动点数");
                    }
                }
            }
            catch (Exception e)
            {
                Sdk.Print.printString("家园网络数据异常");
                Sdk.Print.printException(e);
            }

            #endregion
            Sdk.Print.printString("< ---------------------------------------家园网络数据-------------------------------------- >");

            //---------------设置邮件
            TinyJSON.JSONObject js_mail = jsonData["mail"];
            if (js_mail != null)
            {
                // "mail" index 0 holds mail entries, each added to MyMailManager's instance. Index
                // 1 holds [id, ...] entries that pick which known friends go into Friends_Otpen.
                TinyJSON.JSONObject js_Mails = js_mail[0];
                if (js_Mails != null)
                {
                    for (int i = 0; i < js_Mails.Count; i++)
                    {
                        MyMailManager.MyMail mail = MyMailManager.GetMailByJs(js_Mails[i], 0);
                        MyMailManager.getInstance().AddMail(mail);
                    }
                }
                TinyJSON.JSONObject js_Friends_Otpen = js_mail[1];// 所有好友ID及其用户名
                if (js_Friends_Otpen != null)
                {
                    Friends_Otpen = new List<Friend>();
                    for (int i = 0; i < _friendList.Count; i++)
                    {
                        for (int j = 0; j < js_Friends_Otpen.Count; j++)
                        {
                            if (_friendList[i].Id == (int)js_Friends_Otpen[j][0])
                            {
                                Friends_Otpen.Add(_friendList[i]);
                            }
                        }
                    }
                }
            }

            //-------------------编队
            Sdk.Print.printString("Role:---------------------------------------------------------------form");
            TinyJSON.JSONObject js_lineup = jsonData["form"];//编队
            if (js_lineup != null)
            {
                // Runs after SetPetDataByJson, because SetLineupData writes lineup slots onto the
                // already loaded _pets.
                SetLineupData(js_lineup);
            }
            Sdk.Print.printString("Role:---------------------------------------------------------------conf");
            TinyJSON.JSONObject js_battleConf = jsonData["conf"];//conf
            if (js_battleConf != null)
            {
                _battleConf_js = js_battleConf[0].ToIntList();
            }
            //
            Sdk.Print.printString("Role:---------------------------------------------------------------jjcking");
            TinyJSON.JSONObject js_athleticsking = jsonData["jjcking"];//竞技王
            if (js_athleticsking != null)
            {
                // "jjcking": [0] the time, converted with Tools.JavaTimeToUnityTime, and [1]
                // player entries laid out as [id, name, prepare, ranking, king ranking, waiver,
                // rise in rank]. Entry i goes into _athleticsPlayers[i], which has eight slots.
                _athleticsKingTime = (long)js_athleticsking[0];
                _athleticsKingTime = Tools.JavaTimeToUnityTime(_athleticsKingTime);
                TinyJSON.JSONObject js_athleticskingItem = js_athleticsking[1];
                Athletics.Player player;
                for (int i = 0; i < js_athleticskingItem.Count; i++)
                {
                    TinyJSON.JSONObject js_itemChilds = js_athleticskingItem[i];
                    if (js_itemChilds != null)
                    {
                        player._id = (int)js_itemChilds[0];
                        player._name = (string)js_itemChilds[1];
                        player._isPrepare = (bool)js_itemChilds[2];
                        player._ranking = (int)js_itemChilds[3];
                        player._ranking_King = (int)js_itemChilds[4];
                        player._isWaiver = (bool)js_itemChilds[5];
                        // 投降操作 
                        player._riseInRank = (int)js_itemChilds[6];
                        //升降级的名词                      

                        _athleticsPlayers[i] = player;
                    }
                }
                // The athletics state is derived from the server time's ticks only after the
                // player slots are filled, because the king UI and the promotion rank read both.
                AthleticsUI._athletics = Athletics.GetAthleticsByTime(GameData.GetServerDateTime().Ticks, this);
                AthleticsKingUI.SetTime(AthleticsUI._athletics, this);
                Athletics.SetPromotionRank(this);
                AthleticsUI._testIsStartMatch = true;
                AthleticsKingUI.PrintAthleticsKingUI("开始比赛：获取数据：" + js_athleticskingItem.ToJson(), "SetDataByJson竞技比赛" + _athleticsKingTime, _athleticsKingTime);
            }
            //
            Sdk.Print.printString("Role:---------------------------------------------------------------ranking");
            TinyJSON.JSONObject js_athleticsRranking = jsonData["ranking"];//最高名次
            if (js_athleticsRranking != null)
            {
                // Only index 2 of "ranking" is used, as the highest athletics score.
                _athleticsHighScore = (int)js_athleticsRranking[2];
            }
            Sdk.Print.printString("Role:---------------------------------------------------------------jjcmatch");
            TinyJSON.JSONObject js_jjcmatch = jsonData["jjcmatch"];
            if (js_jjcmatch != null)
            {
                // "jjcmatch": [0] the match number and [1] the start time, converted like the
                // other server times; either sets the match-start flag in AthleticsUI.
                _athleticsMatchNum = (int)js_jjcmatch[0];
                _athleticsMatchStartTime = (long)js_jjcmatch[1];
                _athleticsMatchStartTime = Tools.JavaTimeToUnityTime(_athleticsMatchStartTime);

                AthleticsUI._testIsStartMatch = true;
            }
            //-------宝石商店
            Sdk.Print.printString("Role:---------------------------------------------------------------plagemshop");
            TinyJSON.JSONObject js_plagemshop = jsonData["plagemshop"];
            // "plagemshop" [0] is passed to the jewel stand setup and [1] becomes the refresh
            // count.
            EquipJewelry.InitJewelStandInfo(this, js_plagemshop[0]);
            this.JewelRefreshTimes = (int)js_plagemshop[1];
            //--------跨服
            TinyJSON.JSONObject js_plaendless = jsonData["plaendless"];
            if (js_plaendless != null)
            {
                endlessAltar = new EndlessAltar();
                endlessAltar.SetJsonData(js_plaendless);
            }
            // The flag is set before Race.OnLogin runs, so Race sees it while it processes the
            // "rac" data.
            Race.fromGame = true;
            TinyJSON.JSONObject js_race = jsonData["rac"];
            if (js_race != null)
            {
                Race.OnLogin(js_race);
            }
            //---------
            TinyJSON.JSONObject js_plasupp = jsonData["plasupp"];
            if (js_plasupp != null)
            {
                // "plasupp": purchase counts and recovered vitality. The two maximums are then
                // recomputed from VipLv, which replaces their default of 5.
                _buyMoneyTimes = (int)js_plasupp[0];
                _buyVitalityTimes = (int)js_plasupp[1];
                _findVitalityValue = (int)js_plasupp[2];

                _maxBuyMoneyTimes = Vip.GetFunctionMaxTimesByCurVip(Vip.VipType.VipType_buyMoneyTimes, this.VipLv);
                _maxBuyVitalityTimes = Vip.GetFunctionMaxTimesByCurVip(Vip.VipType.VipType_buyVitalityTimes, this.VipLv);
            }
            
            //-------------------

            Sdk.Print.printString("Role:---------------------------------------------------------------plawelfare");
            // The Assistant is built on every full load, even when "plawelfare" is missing.
            this.assistant = new Assistant(this, jsonData["plawelfare"]);

            //------------------检测称号的是否完成
            Sdk.Print.printString("Role:---------------------------------------------------------------------------检测称号的是否完成" + Lv);
            // The nickname checks run after all counters have been loaded, so each check sees
            // final values. The argument positions differ by kind: level, money and time totals go
            // in the first value slot; picture and NPC counts go in the second.
            Nickname.CheckNickNameIsFinish(Nickname.STATE_CT._STATE_roleLv, Lv, 0, this);
            Nickname.CheckNickNameIsFinish(Nickname.STATE_CT._STATE_task, 0, 1, this);
            Nickname.CheckNickNameIsFinish(Nickname.STATE_CT._STATE_picture_count, 0, PetPictureCount, this);
            Nickname.CheckNickNameIsFinish(Nickname.STATE_CT._STATE_life_skill, 0, 0, this);
            Nickname.CheckNickNameIsFinish(Nickname.STATE_CT._STATE_likeAbilityOne_Npc, 0, NpcCountByOne, this);
            Nickname.CheckNickNameIsFinish(Nickname.STATE_CT._STATE_likeAbilityTwo_Npc, 0, NpcCountByTwo, this);
            Nickname.CheckNickNameIsFinish(Nickname.STATE_CT._STATE_likeAbilityThree_Npc, 0, NpcCountByThree, this);
            Nickname.CheckNickNameIsFinish(Nickname.STATE_CT._STATE_gain_money, _totalGainMoney, 0, this);
            Nickname.CheckNickNameIsFinish(Nickname.STATE_CT._STATE_expense_money, _totalExpenseMoney, 0, this);
            Nickname.CheckNickNameIsFinish(Nickname.STATE_CT._STATE_VIP_Lv, VipLv, 0, this);
            Nickname.CheckNickNameIsFinish(Nickname.STATE_CT._STATE_expense_diamondAll, VipLv, 0, this);
            Nickname.CheckNickNameIsFinish(Nickname.STATE_CT._STATE_game_time, TotalGameTimes, 0, this);
            // IsRoleNicknameAllFinish ends up true only when every nickname has IsHaveFinish set.
            // The scan runs from the end and stops at the first unfinished one.
            bool isFinished = true;
            for (int i = Nicknames.Length - 1; Nicknames != null && i >= 0; i--)
            {
                if (!Nicknames[i].IsHaveFinish)
                {
                    isFinished = false;
                    break;
                }
            }
            IsRoleNicknameAllFinish = isFinished;
            //------------------
            this.SortFriend();
            this.SortBlackFriend();

            //更新左上角的人物信息
            MainUI.GetInstance().UpdateHpMpExpLv(this);
            MainUI.GetInstance().SetPetHomeLabelValue(this);
        }
        catch (Exception e)
        {
            Sdk.Print.printException(e);
        }
    }

    /// <summary>
    /// 解析json数据
    /// </summary>
    /// <param name="jsonData">Data.</param>
    public void SetPetDataByJson(TinyJSON.JSONObject jsonData, byte readJsonDataType = (int)RoleJsonDataType.AllData)
    {
        // Skill stones and pet equipment are reassigned from their sections on every call. Pets
        // are replaced only when "pet" exists. The "plapet" data is applied last through
        // SetPlapetData.
        if (jsonData == null)
        {
            return;
        }
        //--------------------宠物技能
        Sdk.Print.printString("Role:---------------------------------------------------------------petskill");
        TinyJSON.JSONObject js_petskill = jsonData["petskill"];
        _petSkillStones = Pet_SkillStone.ReadDataFromJson(js_petskill);

        //--------------------宠物装备
        TinyJSON.JSONObject js_petEquips = jsonData["petequip"];
        _petEquips = Pet_Equip.InitPetEquipDataByJson(js_petEquips);
        Sdk.Print.printString(" -- > _petEquips .Count = " + _petEquips.Count);
        
        //---------------------宠物
        Sdk.Print.printString("Role:---------------------------------------------------------------pet");
        TinyJSON.JSONObject js_pet = jsonData["pet"];
        if (js_pet != null)
        {
            _pets = Pet.InitAllOwnPetListByJson(this, js_pet);
        }
        //---------------------玩家宠物数据
        js_pet = jsonData["plapet"];
		if (js_pet != null) {
			SetPlapetData (js_pet);
		}
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="number">角色编号</param>
    private void InitRole(int number)
    {
        // Delegates to the base Init with the role number; the constructor and LoadModel both come
        // through here.
        Init(number);
    }

    /// <summary>
    /// 增加属性
    /// </summary>
    /// <param name="adds">Attr point adds.</param>
    ///  <param name="tag">行为（方法名）</param>
    public void AddMainAttrs(int[] adds, int act, int actType, string tag)
    {
        // 调节自由属性，加减加点
        string str = "(Role:)" + tag + "：";
        // Adds element by element over _main_attr_PointAdds, so adds needs at least
        // GameTools._main_attrsLen entries. A null adds changes nothing, but a log entry is still
        // written.
        for (int i = 0; adds != null && i < _main_attr_PointAdds.Length; i++)
        {
            str += GameTools._mainNameArr[i] + " 增加：" + adds[i] + "，当前值：" + _main_attr_PointAdds[i];
            _main_attr_PointAdds[i] += adds[i];
            str += "，增加后值：" + _main_attr_PointAdds[i] + "\t\n";
        }
        StringBuilder logStr = new StringBuilder();
        logStr.Append(str);
        SysLog.AddSysLog("增加主属性总数值", act, actType, logStr.ToString());
        Sdk.Print.printString("AddMainAttrs---str=>" + str);
    }

    /// <summary>
    /// 增加基础属性(通过使用道具)
    /// </summary>
    /// <param name="adds">Adds.</param>
    public void AddBaseAttrsByItem(int[][] adds, int act, int actType, string tag)
    {
        string str = "(Role:)" + tag + "：";
        // Each entry is [base attribute index, amount]; for example, [[2, 5]] adds 5 to
        // _base_attrs[2]. The before and after values are both written into the log text.
        for (int i = 0; adds != null && i < adds.Length; i++)
        {
            str += GameTools._baseNameArr[adds[i][0]] + " 增加：" + adds[i][1] + "，当前值：" + _base_attrs[adds[i][0]];
            _base_attrs[adds[i][0]] += adds[i][1];
            str += "，增加后值：" + _base_attrs[adds[i][0]] + "\t\n";
        }
        StringBuilder logStr = new StringBuilder();
        logStr.Append(str);
        SysLog.AddSysLog("增加基础属性值(通过使用道具)", act, actType, logStr.ToString());
        Sdk.Print.printString("AddBaseAttrsByItem---str=>" + str);
    }

    /// <summary>
    /// 增加HP
    /// </summary>
    /// <param name="add">+-值</param>
    public void AddCurHp(int add, int act, int actType, string tag)
    {
        // The result of GameTools.AddOrReduceCurValue replaces _curHp, with GetMaxHp() passed as
        // the limit.
        _curHp = GameTools.AddOrReduceCurValue(add, act, actType, tag, _curHp, GetMaxHp(), "主角当前HP值");
    }

    /// <summary>
    /// 增加Mp
    /// </summary>
    /// <param name="add">+-值</param>
    public void AddCurMp(int add, int act, int actType, string tag)
    {
        // Same as AddCurHp, with GetMaxMp() as the limit.
        _curMp = GameTools.AddOrReduceCurValue(add, act, actType, tag, _curMp, GetMaxMp(), "主角当前MP值");
    }

    /// <summary>
    /// 增加主角当前储备HP值
    /// </summary>
    /// <param name="add">+-值</param>
    public void AddCurStoreHp(int add, int act, int actType, string tag)
    {
        // Uses _maxStoreHp as the limit for the stored HP pool.
        _curStoreHp = GameTools.AddOrReduceCurValue(add, act, actType, tag, _curStoreHp, _maxStoreHp, "主角当前储备HP值");
    }

    /// <summary>
    /// 增加主角当前储备Mp值
    /// </summary>
    /// <param name="add">+-值</param>
    public void AddCurStoreMp(int add, int act, int actType, string tag)
    {
        // Uses _maxStoreMp as the limit for the stored MP pool.
        _curStoreMp = GameTools.AddOrReduceCurValue(add, act, actType, tag, _curStoreMp, _maxStoreMp, "主角当前储备MP值");
    }

    #region 经验和升级相关

    /// <summary>
    /// 升级
    /// </summary>
    private bool Upgrade(long exp, int act, int actType, string tag)
    {
        // Adds all the experience at once, then loops while it covers NextExp, which is read again
        // on each pass after Lv changes. Example: Lv 3 with 80 experience, NextExp 100 and a gain
        // of 150 gives 230, then 130 at Lv 4, and stops if Lv 4 needs 200. Each level grants six
        // excess points and refills HP and MP. A NextExp of 0 or less zeroes the experience.
        string str = "(Role:)" + tag + "：获得经验[" + exp + "]，升级前{经验[" + CurExp + "/" + NextExp + "],等级[" + Lv + "]}，";
        bool isUpGrade = false;
        _curExp += exp;
        while (true)
        {
            long nextExpSample = NextExp;
            Sdk.Print.printString("Role:upgrade 升级需要的经验" + nextExpSample);
            if (nextExpSample > 0)
            {
                if (_curExp >= nextExpSample)
                {
                    _curExp -= nextExpSample;
                    Lv++;
                    _excessPoint += _oneLvAddPoint;
                    isUpGrade = true;
                    Assistant.AddAssistantTaskProgress(GameData.mainRole, Assistant.TypeModule_Assistant.TypeModule_Experience, (int)Assistant.Type_Experience.Type_Experience_Upgrade);
                    this._curHp = this.GetMaxHp();
                    this._curMp = this.GetMaxMp();
                }
                else
                {
                    break;
                }
            }
            else
            {
                _curExp = 0;
                break;
            }
        }
        str += "升级后{经验[" + CurExp + "/" + NextExp + "],等级[" + Lv + "]}\t\n";
        StringBuilder logStr = new StringBuilder();
        logStr.Append(str);
        SysLog.AddSysLog("主角增加经验及升级", act, actType, logStr.ToString());
        Sdk.Print.printString("Role:Upgrade---str=>" + str);
        return isUpGrade;
    }

    /// <summary>
    /// Returns an 11-item array: Id, Name, the gain, Lv, CurExp, NextExp, a 1/0 level-up flag, the
    /// points message, old Lv, old CurExp and old NextExp. For example, two levels gained produce
    /// the message with +12.
    /// </summary>
    public List<object> AddExp(long add, int act, int actType, string tag)
    {
        Sdk.Print.printString(TAG+tag + "AddExp=" + add);
        int oldLv = Lv;
        long oldCurExp = CurExp;
        long oldNextExp = NextExp;
        if (Upgrade(add, act, actType, tag))
        {
            Nickname.CheckNickNameIsFinish(Nickname.STATE_CT._STATE_roleLv, Lv, 0, this);
            PropUI.Updata_RoleUpgrade();
            FunctionModule.CheckSendOpenFunction();
            TaskManager.GetInstance().CallBack(this);

            // Level-ups from the two task-button actions set NpcDialogUI.isTaskLvUp, so the dialog
            // UI can respond to the level-up.
            if (act == (int)Action.ACTION_TASK_BUTTON || act == (int)Action.ACTION_TASK_BUTTON_POP)
            {
                NpcDialogUI.isTaskLvUp = true;
            }
            MainUI.RefreshQuickUiIcon();

        }
        // The HUD is refreshed whether or not a level was gained.
        MainUI.GetInstance().UpdateHpMpExpLv(null);
        List<object> jsArr = TinyJSON.JSON.MakeArray();
        jsArr.Add(Id);
        jsArr.Add(Name);
        jsArr.Add(add);
        jsArr.Add(Lv);
        jsArr.Add(CurExp);
        jsArr.Add(NextExp);
        int dLv = Lv - oldLv;
        jsArr.Add(dLv <= 0 ? 0 : 1);
        jsArr.Add(dLv <= 0 ? string.Empty : ("剩余点数：+" + (Lv - oldLv) * _oneLvAddPoint));
        jsArr.Add(oldLv);
        jsArr.Add(oldCurExp);
        jsArr.Add(oldNextExp);
        return jsArr;
    }

    #endregion

    /// <summary>
    /// 增加当前体力值
    /// </summary>
    /// <param name="add">This add.</param>
    public void AddCurTl(int add, int act, int actType, string tag)
    {
        // After the change, a decrease that leaves 体力 below max while the timer is stopped
        // restarts the timer. This requires addTlValueByMyTime to exist. Only decreases count as
        // assistant progress.
        string str = "(Role:)" + tag + "：改变当前体力值[" + add + "]，改变当前体力值[" + _curTl + "/" + _maxTl + "]，";
        _curTl = GameTools.AddOrReduceCurValue(add, act, actType, tag, _curTl, _maxTl, "主角当前体力值");
        if (add < 0 && _curTl < _maxTl && this.addTlValueByMyTime._isStopTime == true)
        {
            addTlValueByMyTime.listenCurValueReduce(false);
        }
        GatherUI.UpdateMiningTl();
        LifeSkProduceUI.UpdateTl();
        if (add < 0)//体力是变少的
        {
            Assistant.AddAssistantTaskProgress(GameData.mainRole, Assistant.TypeModule_Assistant.TypeModule_Active, (int)Assistant.Type_ActiveTask.PhysicalPowerSpend);
        }
        StringBuilder logStr = new StringBuilder();
        logStr.Append(str);
        SysLog.AddSysLog("主角增加经验及升级", act, actType, logStr.ToString());
    }

    /// <summary>
    /// 在线时长
    /// </summary>
    private int onLineTime;

    /// <summary>
    /// 在线时长
    /// </summary>
    public int OnLineTime
    {
        get { return onLineTime; }
    }
    private int petMaxAmount;

    /// <summary>
    /// 背包最大容纳宠物数量
    /// </summary>
    public int PetMaxAmount
    {
        get
        {
            // Computed from the VIP level on the first read while the field is 0, then cached; a
            // VIP result of 0 is looked up again on each read.
            return petMaxAmount == 0
                ? (petMaxAmount = Vip.GetFunctionMaxTimesByCurVip(Vip.VipType.VipType_bagPetCount, _vipLv))
                : petMaxAmount;
        }
    }

    /// <summary>
    /// vip级别
    /// </summary>
    private int _vipLv;

    /// <summary>
    /// vip级别
    /// </summary>
    public int VipLv
    {
        get
        {
            return _vipLv;
        }
        set
        {
            _vipLv = value;
        }
    }

    /// <summary>
    /// 月卡特权剩余日期数
    /// </summary>
    private int _privilegeNum;

    /// <summary>
    /// 月卡特权剩余日期数
    /// </summary>
    public int PrivilegeNum
    {
        get
        {
            return _privilegeNum;
        }
        set
        {
            _privilegeNum = value;
        }
    }
    private long _privilegeArriveTime;
    /// <summary>
    /// 月卡特权到期时间
    /// </summary>
    public long PrivilegeArriveTime
    {
        get { return _privilegeArriveTime; }
        set { _privilegeArriveTime = value; }
    }
    private int _rechargeRmb;
    /// <summary>
    /// 充值人民币
    /// </summary>
    public int RechargeRmb
    {
        get { return _rechargeRmb; }
        set { _rechargeRmb = value; }
    }
    private int _athleticsPoint;
    /// <summary>
    /// 竞技点数
    /// </summary>
    public int AthleticsPoint
    {
        get { return _athleticsPoint; }
        set { _athleticsPoint = value; }
    }
    private int _flowerAmount;
    /// <summary>
    /// 鲜花数量
    /// </summary>
    public int FlowerAmount
    {
        get { return _flowerAmount; }
        set { _flowerAmount = value; }
    }
    private int _flowerAmount_Total;
    /// <summary>
    /// 鲜花总数
    /// </summary>
    public int FlowerAmount_Total
    {
        get
        {
            return _flowerAmount_Total;
        }
        set
        {
            _flowerAmount_Total = value;
        }
    }
    private int _flowerAmount_Week;
    /// <summary>
    /// 可赠送一周花的数量
    /// </summary>
    public int FlowerAmount_Week
    {
        get
        {
            return _flowerAmount_Week;
        }
        set
        {
            _flowerAmount_Week = value;
        }
    }

    private long _bannedMsgtime;
    /// <summary>
    /// 禁止聊天直到
    /// </summary>
    public long BannedMsgtime
    {
        get { return _bannedMsgtime; }
        set { _bannedMsgtime = value; }
    }

    //-------------

    private int _money;
    /// <summary>
    /// 获取金币数量
    /// </summary>
    public int Money
    {
        get { return _money; }
    }

    private int _diamond;
    /// <summary>
    /// 获取钻石数量
    /// </summary>
    public int Diamond
    {
        get { return _diamond; }
    }

    private int _diamondOfBind;//绑钻石数量
    public int DiamondOfBind
    {
        get { return _diamondOfBind; }
    }

    public int _diamondScore;
    public int DiamondScore
    {
        get { return _diamondScore; }
    }


    /// <summary>
    /// 未分配属性点
    /// </summary>
    private int _excessPoint;

    /// <summary>
    /// 未分配属性点
    /// </summary>
    public int ExcessPoint
    {
        get { return _excessPoint; }
        set { _excessPoint = value; }
    }


    private int _buyDiamond;//总共购买钻石
    /// <summary>
    /// 获取总共购买钻石数量
    /// </summary>
    public int BuyDiamond
    {
        get { return _buyDiamond; }
        set { _buyDiamond = value; }
    }

    private int _rebateDiamond;//返利钻石
    /// <summary>
    /// 获取总共返利钻石数量
    /// </summary>
    public int RebateDiamond
    {
        get { return _rebateDiamond; }
        set { _rebateDiamond = value; }
    }

    private int _totalGainMoney;//获取的金币总数
    public int TotalGainMoney
    {
        get { return _totalGainMoney; }
        set { _totalGainMoney = value; }
    }

    private int _totalExpenseMoney;//消费的金币总数
    public int TotalExpenseMoney
    {
        get { return _totalExpenseMoney; }
        set { _totalExpenseMoney = value; }
    }

    private int _totalGainDiamondOfBind;//获取绑钻的总数
    public int TotalGainDiamondOfBind
    {
        get { return _totalGainDiamondOfBind; }
        set { _totalGainDiamondOfBind = value; }
    }

    private int _totalExpenseDiamondAll;//消费绑钻和钻石的总数
    public int TotalExpenseDiamondAll
    {
        get { return _totalExpenseDiamondAll; }
        set { _totalExpenseDiamondAll = value; }
    }

    private long _totalGameTimes;//游戏的总时间
    public long TotalGameTimes
    {
        get { return _totalGameTimes; }
        set { _totalGameTimes = value; }
    }

    //-------------------------------称号定时器
    private MyTimeManager.MyTime _gameMyTimes;
    public MyTimeManager.MyTime GameMyTimes
    {
        get { return _gameMyTimes; }
        set { _gameMyTimes = value; }
    }
    //-------------------------------称号定时器

    //-------------------------------商城接口
    /// <summary>
    /// 增加金币
    /// </summary>
    /// <param name="add">+-值</param>
    public void AddMoney(int add, int act, int actType, string tag)
    {
        StringBuilder logStr = new StringBuilder();
        // The log prefix is built before the zero check, and a zero change returns without
        // logging. A gain that wraps past int.MaxValue is set to 1999999999. A loss below zero is
        // set to 0. Gains and losses update separate totals and their nickname checks.
        logStr.Append("(Role:)" + tag + "：改变金币[" + add + "]，改变前金币[" + _money + "]，");
        if (add == 0)
        {
            return;
        }
        _money = _money + add;
        if (add > 0)
        {
            if (_money < 0)
            {
                _money = 1999999999;
            }
            TotalGainMoney += add;
            Nickname.CheckNickNameIsFinish(Nickname.STATE_CT._STATE_gain_money, TotalGainMoney, 0, this);
        }
        else
        {
            if (_money < 0)
            {
                _money = 0;
            }
            TotalExpenseMoney += -add;
            Nickname.CheckNickNameIsFinish(Nickname.STATE_CT._STATE_expense_money, TotalExpenseMoney, 0, this);
        }
        MainUI.GetInstance().SetPetHomeLabelValue(null);
        logStr.Append("改变后金币[" + _money + "]\t\n");
        SysLog.AddSysLog("改变金币", act, actType, logStr.ToString());
    }

    /// <summary>
    /// Sum of unbound and bound diamonds.
    /// </summary>
    public int GetTotalDiamond()
    {
        return _diamond + _diamondOfBind;
    }

    /// <summary>
    /// 增加钻石，计费点原因增加钻石
    /// </summary>
    /// <param name="add">+-值</param>
    /// <param name="isUseBindFirst">优先使用绑钻</param>
    public void AddDiamond(int add, int act, int actType, string tag, bool isUseBindFirst = false)
    {
        // With isUseBindFirst, bound diamonds pay first. Example: bound 30 and add -50 drains
        // bound to 0 and reduces unbound by 20; bound 60 and add -50 takes everything from bound
        // and returns.
        if (isUseBindFirst)
        {
            if (_diamondOfBind + add >= 0)
            {
                AddDiamondOfBind(add, act, actType, "优先使用绑钻" + tag);
                return;
            }
            add += _diamondOfBind;
            AddDiamondOfBind(-_diamondOfBind, act, actType, "优先使用绑钻" + tag);
            tag = "优先使用绑钻" + tag;
        }

        StringBuilder logStr = new StringBuilder();
        logStr.Append("(Role:)" + tag + "：改变钻石[" + add + "]，改变前钻石[" + _diamond + "]，");
        if (add == 0)
        {
            return;
        }
        // A gain that wraps negative is replaced by the added amount; a loss is floored at 0. Only
        // losses add to TotalExpenseDiamondAll.
        _diamond = _diamond + add;
        if (add > 0)
        {
            if (_diamond < 0)
            {
                _diamond = add;
            }
        }
        else
        {
            if (_diamond < 0)
            {
                _diamond = 0;
            }
            TotalExpenseDiamondAll += -add;
            Nickname.CheckNickNameIsFinish(Nickname.STATE_CT._STATE_expense_diamondAll, TotalExpenseDiamondAll, 0, this);
        }
        MainUI.GetInstance().SetPetHomeLabelValue(null);
        logStr.Append("改变后钻石[" + _diamond + "]\t\n");
        SysLog.AddSysLog("改变钻石", act, actType, logStr.ToString());
    }

    public void AddDiamondOfBind(int add, int act, int actType, string tag)//增加绑钻
    {
        StringBuilder logStr = new StringBuilder();
        logStr.Append("(Role:)" + tag + "：改变梆定钻石[" + add + "]，改变前梆定钻石[" + _diamondOfBind + "]，");
        if (add == 0)
        {
            return;
        }
        // Gains add to TotalGainDiamondOfBind. Losses are floored at 0 and count toward the shared
        // TotalExpenseDiamondAll with its nickname check.
        _diamondOfBind = _diamondOfBind + add;
        if (add > 0)
        {
            if (_diamondOfBind < 0)
            {
                _diamondOfBind = add;
            }
            TotalGainDiamondOfBind += add;
        }
        else
        {
            if (_diamondOfBind < 0)
            {
                _diamondOfBind = 0;
            }
            TotalExpenseDiamondAll += -add;
            Nickname.CheckNickNameIsFinish(Nickname.STATE_CT._STATE_expense_diamondAll, TotalExpenseDiamondAll, 0, this);

        }
        MainUI.GetInstance().SetPetHomeLabelValue(null);
        logStr.Append("改变后绑定钻石[" + _diamondOfBind + "]\t\n");
        SysLog.AddSysLog("改变绑定钻石", act, actType, logStr.ToString());
    }

	/// <summary>
	/// 增加钻石分数
	/// </summary>
	/// <param name="add">增加的分值数.</param>
	public void AddDiamondScore(int add, int act, int actType, string tag)
    {
        // 调节 钻石积分点
        StringBuilder logStr = new StringBuilder();
        logStr.Append("(Role:)" + tag + "：改变钻石积分[" + add + "]，改变前钻石积分[" + _diamondScore + "]，");
        if (add == 0) return;
        // Same wrap and floor handling as the diamond count, but there is no total tracking and no
        // UI refresh.
        _diamondScore += add;
        if (add > 0)
        {
            if (_diamondScore < 0)
            {
                _diamondScore = add;
            }
        }
        else
        {
            if (_diamondScore < 0)
            {
                _diamondScore = 0;
            }
        }
        logStr.Append("改变后钻石积分[" + _diamondScore + "]\t\n");
        SysLog.AddSysLog("改变钻石积分", act, actType, logStr.ToString());
    }

    public int GetBagSurplusGrid()
    {
        // With no goods at all, every open bag grid is free.
        if (_bagGoods == null || _bagGoods.Length <= 0)
        {
            return _bagGrid_Open;
        }
        int count = 0;
        for (int i = 0; _bagGoods != null && i < _bagGoods.Length; ++i)
        {
            // Counts goods in the bag that are not task items. Example: 24 open grids with 10 bag
            // goods, 2 of them task items, leaves 16 free.
            if (_bagGoods[i]._isInBag == true
                && _bagGoods[i].GoodsType != Goods.GOODS_TYPE._GOODS_TYPE_TASK
                && _bagGoods[i].GoodsType != Goods.GOODS_TYPE._GOODS_TYPE_SpecialTask)
            {
                count++;
            }
        }
        return _bagGrid_Open - count;
    }

    public int GetStoreSurplusGrid()
    {
        if (_bagGoods == null || _bagGoods.Length < 0)
        {
            return _storeGrid_Open;
        }
        int count = 0;
        for (int i = 0; i < _bagGoods.Length; ++i)
        {
            // Goods with _isInBag false count as store contents; task items take no store grid.
            if (_bagGoods[i]._isInBag == false
                && _bagGoods[i].GoodsType != Goods.GOODS_TYPE._GOODS_TYPE_TASK
                && _bagGoods[i].GoodsType != Goods.GOODS_TYPE._GOODS_TYPE_SpecialTask)
            {
                count++;
            }
        }

        return _storeGrid_Open - count;
    }


    //---------------
    private Assistant assistant;

    public Assistant AssistantInstance
    {
        get { return this.assistant; }
    }

    private Family _family;

    public Family Family
    {
        get { return _family; }
        // The setter also writes the value to FamilyState.s_family, so the two always refer to the
        // same Family object.
        set { _family = value; FamilyState.s_family = value; }
    }
    int[] _idArr_familyApply;
    public int[] ApplyFamily { get { return _idArr_familyApply; } set { _idArr_familyApply = value; } }

    int _id_Family;
    public int FamilyId { get { return _id_Family; } set { _id_Family = value; } }

    string _name_Family;
    public string FamilyName { get { return _name_Family; } set { _name_Family = value; } }

    int _id_FamilyPosition;
    public int PositionFamily { get { return _id_FamilyPosition; } set { _id_FamilyPosition = value; } }


    public string FamilyPosName
    {
        get
        {
            // Ordinary maps to 族员 and vice to 副族长; any other position value, including an unknown
            // one, shows 族长.
            return PositionFamily == (int)Family.PositionEnum.PositionEnum_Ordinary ?
                "族员" : PositionFamily == (int)Family.PositionEnum.PositionEnum_Vice ?
                "副族长" : "族长";
        }
    }

    int _familyExploit;//家族贡献度
    /// <summary>
    /// 家族贡献度
    /// </summary>
    public int FamilyExploit
    {
        get { return _familyExploit; }
        set { _familyExploit = value; }
    }

    int _familyLiveness;
    /// <summary>
    /// 家族活跃度
    /// </summary>
    public int FamilyLiveness { get { return _familyLiveness; } set { _familyLiveness = value; } }
    int _familyLiveness_before;//本周前家族活跃度
    public int FamilyLiveness_Before { get { return _familyLiveness_before; } set { _familyLiveness_before = value; } }

    bool _isGetFamilyWeal;
    public bool IsGetFamilyWeal { get { return _isGetFamilyWeal; } set { _isGetFamilyWeal = value; } }

    int _monsterQuality;
    /// <summary>
    /// 刷新的怪物品质
    /// </summary>
    public int MonsterQuality { get { return _monsterQuality; } set { _monsterQuality = value; } }

    int _monsterRefreshTimes;
    /// <summary>
    /// 刷新怪物次数
    /// </summary>
    public int MonsterRefreshTimes { get { return _monsterRefreshTimes; } set { _monsterRefreshTimes = value; } }

    /// <summary>
    /// 挑战次数
    /// </summary>
    int _chaTimes;
    public int ChallengeTimes { get { return _chaTimes; } set { _chaTimes = value; } }

    //协助次数
    int _helpTimes;
    public int HelpTimes { get { return _helpTimes; } set { _helpTimes = value; } }

    //祈福boss掉落的每天次数
    long _blessBossAwardMark;
    public long BlessBossAwardMark { get { return _blessBossAwardMark; } set { _blessBossAwardMark = value; } }

    int _blessMark;//祈福打boss积累的是否有奖励
    public int BlessMark { get { return _blessMark; } set { _blessMark = value; } }

    public bool IsHaveFamily()
    {
        if (_id_Family > 0)
            return true;
        return false;
    }


    public int GetCurScheduleByID(int id)
    {
        // Returns 0 when no entry has this id, including when the role has no family and the list
        // is empty.
        for (int i = 0; i < listLivenessSchedule.Count; i++)
        {
            if (listLivenessSchedule[i].id == id)
            {
                return listLivenessSchedule[i].cur;
            }
        }

        return 0;
    }

    public void AddCurScheduleByID(int id, int iValue)
    {
        for (int i = 0; i < listLivenessSchedule.Count; i++)
        {
            if (listLivenessSchedule[i].id == id)
            {
                // Progress is added only while cur is below the entry's iMax, and each such call
                // adds iLiveness to the family total once, whatever iValue is. The value is then
                // capped: iMax 3 with cur 2 and iValue 5 becomes 7 and is then set to 3.
                if (listLivenessSchedule[i].cur < global::Family.dcLld[id].iMax)
                {
                    listLivenessSchedule[i].cur += iValue;
                    //更新总数
                    if (Family != null) Family.TotalFamilyLiveness += global::Family.dcLld[id].iLiveness;
                }
                if (listLivenessSchedule[i].cur > global::Family.dcLld[id].iMax)
                {
                    listLivenessSchedule[i].cur = global::Family.dcLld[id].iMax;
                }
                break;
            }
        }

    }

    /// <summary>
    /// 判读是否已经领取了活跃度宝箱
    /// </summary>
    /// <param name="iIndex"></param>
    /// <returns></returns>
    public bool CheckHadReveived(int iIndex)
    {
        // Linear search for the reward index among the ids already collected.
        for (int i = 0; i < haveReceivedLivenessReward.Length; i++)
        {
            if (iIndex == haveReceivedLivenessReward[i])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 获取活动次数完成的次数
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public int GetActivityScheduleById(int id)
    {
        // Welfare gives 1 or 0, bless and riddle always give 0, challenge and help give their
        // counters, and any other id gives -1.
        switch (id)
        {
            case (int)Family.LivenessListEnum.LLE_FAMILY_WELFARE:
                return IsGetFamilyWeal ? 1 : 0;
            case (int)Family.LivenessListEnum.LLE_FAMILY_BLESS:
                return 0;
            case (int)Family.LivenessListEnum.LLE_FAMILY_RIDDLE:
                return 0;
            case (int)Family.LivenessListEnum.LLE_CHALLENGE:
                return ChallengeTimes;
            case (int)Family.LivenessListEnum.LLE_HELP_OTHERS:
                return HelpTimes;
        }

        return -1;
    }




    /// <summary>
    /// 获取主角携带的宠物<p></p>
    /// 角色现有的宠物
    /// </summary>
    private List<Pet> _pets;

    /// <summary>
    /// 获取主角携带的宠物<p></p>
    /// 角色现有的宠物
    /// </summary>
    public List<Pet> Pets
    {
        get { return _pets; }
        set { _pets = value; }
    }

    /// <summary>
    /// 宠物技能点
    /// </summary>
    private int _petSkillPoints;
    public int SkillPoint
    {
        get { return _petSkillPoints; }
        set { _petSkillPoints = value; }
    }


    /// <summary>
    /// 增加宠物技能点
    /// </summary>
    /// <param name="value"></param>
    public void AddPetSkillPoints(int value)
    {
        SkillPoint += value;
    }

    /// <summary>
    /// 宠物技能点
    /// </summary>
    /// <returns></returns>
    public int GetPetSkillPoints()
    {
        return SkillPoint;
    }


    /// <summary>
    /// 宠物技能结晶
    /// </summary>
    private int petSkillCrystal = 0;
    /// <summary>
    /// 获取宠物技能结晶数量
    /// </summary>
    public int PetSkillPebble
    {
        get { return petSkillCrystal; }
    }

    /// <summary>
    /// 增加宠物技能结晶
    /// </summary>
    /// <param name="addValue">宠物技能结晶数量</param>
    /// <param name="act">调节技能结晶的原因A</param>
    /// <param name="actType">调节技能结晶的原因B</param>
    /// <param name="objEx">额外内容</param>
    public void AddPetSkillPebble(int addValue, int act, int actType, object objEx = null)
    {
        petSkillCrystal += addValue;
    }
    /// <summary>
    /// 宠物强化幸运值
    /// </summary>
    private int _petLuckyValue;
    /// <summary>
    /// 获取宠物强化幸运值
    /// </summary>
    public int LuckyValue
    {
        get { return _petLuckyValue; }
        // Values above 100 are stored as 100 (120 becomes 100). No lower bound is applied.
        set
        {
            _petLuckyValue = value;
            if (this._petLuckyValue > 100)
            {
                this._petLuckyValue = 100;
            }
        }
    }

    /// <summary>
    /// 宠物强化-普通祝福
    /// </summary>
    private int _petNormalBless;
    /// <summary>
    /// 宠物强化-普通祝福
    /// </summary>
    public int PetNormalBless
    {
        get { return _petNormalBless; }
        set { _petNormalBless = value; }
    }


    /// <summary>
    /// 宠物强化-高级祝福
    /// </summary>
    private int _petSeniorBless;
    /// <summary>
    /// 宠物强化-高级祝福
    /// </summary>
    public int PetSeniorBless
    {
        get { return _petSeniorBless; }
        set { _petSeniorBless = value; }
    }

    /// <summary>
    /// 宠物每日培养次数
    /// </summary>
    private int _dailyPetCultivateTimes;
    /// <summary>
    /// 宠物每日培养次数
    /// </summary>
    public int DailyPetCultivateTimes
    {
        get
        {
            return _dailyPetCultivateTimes;
        }
    }

    /// <summary>
    /// 宠物每日培养次数
    /// </summary>
    /// <param name="times">+-值</param>
    public void AddPetCultivateTimes(int times)
    {
        // Adds with no bound, and a negative times lowers the count.
        _dailyPetCultivateTimes += times;
    }

    /// <summary>
    ///宠物装备：普通装备打造镜像次数
    /// </summary>
    private int _petNormalObtainEquipTimes;
    public int PetNormalObtainEquipTimes
    {
        get { return _petNormalObtainEquipTimes; }
        set { _petNormalObtainEquipTimes = value; }
    }

    /// <summary>
    ///宠物装备：高级装备打造镜像次数
    /// </summary>
    private int _petSeniorObtainEquipTimes;
    public int PetSeniorObtainEquipTimes
    {
        get { return _petSeniorObtainEquipTimes; }
        set { _petSeniorObtainEquipTimes = value; }
    }

    /// <summary>
    ///宠物装备：符石数量
    /// </summary>
    private int _petEquipRunesStones;
    public int PetEquipRunesStones
    {
        get { return _petEquipRunesStones; }
        set { _petEquipRunesStones = value; }
    }

    /// <summary>
    ///宠物装备：星沙数量
    /// </summary>
    private int _petEquipStarSands;
    public int PetEquipStarSands
    {
        get { return _petEquipStarSands; }
        set { _petEquipStarSands = value; }
    }

    /// <summary>
    ///宠物装备：幸运值
    /// </summary>
    private int _petEquipLuckValue;
    public int PetEquipLuckValue
    {
        get { return _petEquipLuckValue; }
        set { _petEquipLuckValue = value; }
    }

    /// <summary>
    /// 宠物鉴赏进度
    /// </summary>
    private int _petPictureCount;
    public int PetPictureCount
    {
        get { return _petPictureCount; }
        set { _petPictureCount = value; }
    }


    /// <summary>
    /// 增加主角携带的宠物
    /// </summary>
    /// <param name="pets">角色现有的宠物</param>
    public static List<Pet> AddPet(List<Pet> pets, Pet pet)
    {
        // A null pet returns the list unchanged and a null list is created first. The same pet can
        // be added more than once.
        if (pet == null)
        {
            Sdk.Print.printString("Role-->AddPet()==>null == pet");
            return pets;
        }
        if (pets == null)
        {
            pets = new List<Pet>();
        }
        pets.Add(pet);
        return pets;
    }

    /// <summary>
    /// 移除主角携带的宠物
    /// </summary>
    /// <param name="pets">角色现有的宠物</param>
    public static List<Pet> RemovePet(List<Pet> pets, Pet pet)
    {
        // Returns null when the list is null. List.Remove removes only the first occurrence of the
        // pet.
        if (pet == null)
        {
            Sdk.Print.printString("Role-->RemovePet()==>null == pet");
            return pets;
        }
        if (pets == null)
        {
            Sdk.Print.printString("Role-->RemovePet()==>null == pets");
            return null;
        }
        pets.Remove(pet);
        return pets;
    }


    /// <summary>
    /// 解析宠物临时数据
    /// </summary>
    /// <param name="data">Data.</param>
    private void SetPlapetData(TinyJSON.JSONObject data)
    {
        // "plapet" is positional: [0] temporary skill stone bag, [1] and [2] blessings, [3]
        // exchange card count, [4] skill points, [5] crystals, [6] luck (through LuckyValue, so
        // capped at 100), [7] temporary equipment entries [num, [values]], [8] to [12] equipment
        // counters, [13] daily cultivation count.
        if (data == null || data.Count == 0)
        {
            return;
		}
		// The skill bag space is set to 100 on each call, before the temporary bag contents are
		// appended to listTempBag.
		PetSkillBlessUI.SkillBagSpace = 100;
		for (int i = 0; i < data[0].Count; i++) {
			listTempBag.Add((int)data[0][i]);
		}
		PetNormalBless = (int)data[1];
		PetSeniorBless = (int)data[2];
		obtainPetExchangeCardTimes = (int)data[3];
		SkillPoint = (int)data[4];
		petSkillCrystal = (int)data[5];
		LuckyValue = (int)data[6];
		for (int i = 0; i < data[7].Count; i++) {
			PetTempEquip obj = new PetTempEquip ();
			obj.num = (int)data [7] [i] [0];
			obj.quality = Pet_Equip.GetEquipQuility (obj.num);
			for (int j = 0; j < data[7][i][1].Count; j++) {
				obj.attValue.Add((int)data[7][i][1][j]);
			}
			this._petTempEquips.Add (obj);
		}
		PetNormalObtainEquipTimes = (int)data[8];
		PetSeniorObtainEquipTimes = (int)data[9];
		PetEquipRunesStones = (int)data[10];
		PetEquipStarSands = (int)data[11];
		PetEquipLuckValue = (int)data[12];

        _dailyPetCultivateTimes = (int)data[13];
    }

    /// <summary>
    /// 生活技能
    /// </summary>
    private LifeSkill[] _lifeSkills;

    /// <summary>
    /// 生活技能
    /// </summary>
    public LifeSkill[] LifeSkills
    {
        get { return this._lifeSkills; }
    }

    private int[] _lifeSk_useItemNums;//生活技能曾经使用过的图纸数量
    /// <summary>
    /// 生活技能
    /// </summary>
    public int[] LifeSk_useItemNums
    {
        get { return this._lifeSk_useItemNums; }
        set { this._lifeSk_useItemNums = value; }
    }

    public void UpgradeLifeSkLv(int type)
    {
        // Finds the first non-null skill of the given type, raises its level by one while below
        // LifeSkill._maxLv and stops. A skill already at max ends the search without change.
        if (this._lifeSkills != null)
        {
            for (int i = 0; i < this._lifeSkills.Length; i++)
            {
                if (this._lifeSkills[i] != null)
                {
                    if (this._lifeSkills[i].GetType() == type)
                    {
                        if (this._lifeSkills[i].GetLv() < LifeSkill._maxLv)
                        {
                            this._lifeSkills[i].SetLv(this._lifeSkills[i].GetLv() + 1);
                            Nickname.CheckNickNameIsFinish(Nickname.STATE_CT._STATE_life_skill, 0, 0, GameData.mainRole);
                            // A new level above 1 shows alert 06 with the name and level; reaching
                            // level 1 shows alert 07 with the name only.
                            if (this._lifeSkills[i].GetLv() > 1)
                            {
                                UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(06), _lifeSkills[i].GetName(), _lifeSkills[i].GetLv()));
                            }
                            else
                            {
                                UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(07), _lifeSkills[i].GetName()));
                            }
                        }
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 刷新宝石装备接口过期时间
    /// </summary>
    private int jewelRefreshTimes;

    public int JewelRefreshTimes
    {
        get { return this.jewelRefreshTimes; }
        set { this.jewelRefreshTimes = value; }
    }

    private List<EquipJewelry.JewelStand> jewelStands;

    public List<EquipJewelry.JewelStand> JewelStands
    {
        get { return this.jewelStands; }
        set { this.jewelStands = value; }
    }

    /// <summary>
    /// 角色的技能
    /// </summary>
    private Skill[] _Skill;
    /// <summary>
    /// 获取或设置角色的技能
    /// </summary>
    public Skill[] Skills
    {
        get { return this._Skill; }
        set { this._Skill = value; }
    }

    #region 拍卖相关
    /// <summary>
    /// 物品拍卖的临时数据
    /// </summary>
    public Goods[] AuctionGoods
    {
        get { return _auctionGoods; }
        set { _auctionGoods = value; }
    }
    /// <summary>
    /// 宠物拍卖的临时数据
    /// </summary>
    public List<AuctionUI.PetItem> AuctionPet
    {
        get { return _auctionPet; }
        set { _auctionPet = value; }
    }

    /// <summary>
    /// 竞拍物品的临时数据
    /// </summary>
    public Goods[] BidCenterGoods
    {
        get { return _bidCenterGoods; }
        set { _bidCenterGoods = value; }
    }
    /// <summary>
    /// 竞拍宠物的临时数据
    /// </summary>
    public List<AuctionUI.PetItem> BidCenterPet
    {
        get { return _bidCenterPet; }
        set { _bidCenterPet = value; }
    }

    /// <summary>
    /// 收藏物品的临时数据
    /// </summary>
    public Goods[] CollectGoods
    {
        get { return _collectGoods; }
        set { _collectGoods = value; }
    }

    /// <summary>
    /// 收藏宠物的临时数据
    /// </summary>
    public List<AuctionUI.PetItem> CollectPet
    {
        get { return _collectPet; }
        set { _collectPet = value; }
    }
    #endregion


	private object[][] luckyLotteryData;

	public object[][] LuckyLotteryData {
		set { this.luckyLotteryData = value; }
		get { return this.luckyLotteryData; }
	}

    /// <summary>
    /// 角色任务
    /// </summary>
    private Task[] tasks;
    public Task[] Tasks
    {
        get { return tasks; }
        set { tasks = value; }
    }

    /// <summary>
    /// 角色任务完成数组
    /// </summary>
    private int[] endTaskNums;
    public int[] EndTaskNums
    {
        get { return endTaskNums; }
        set { endTaskNums = value; }
    }

    /// <summary>
    /// 角色的已完成的家族任务数
    /// </summary>
    private int endFamilyTaskCount;
    public int EndFamilyTaskCount
    {
        get { return endFamilyTaskCount; }
        set { endFamilyTaskCount = value; }
    }

    /// <summary>
    /// 角色的已经入环的阶段
    /// </summary>
    private int phase_RunRingsTask;
    public int Phase_RunRingsTask
    {
        get { return phase_RunRingsTask; }
        set { phase_RunRingsTask = value; }
    }

    /// <summary>
    /// 角色的已经入环的阶段等级
    /// </summary>
    private int curRing_RunRingsTask;
    public int CurRing_RunRingsTask
    {
        get { return curRing_RunRingsTask; }
        set { curRing_RunRingsTask = value; }
    }

    /// <summary>
    /// 角色的已完成的事件
    /// </summary>
    private int[] finishedEvent;
    public int[] FinishedEventNums
    {
        get { return finishedEvent; }
        set { finishedEvent = value; }
    }

    /// <summary>
    /// 角色的已经开启的功能
    /// </summary>
    private int[] openedFunctionNums;
    public int[] OpenedFunctionNums
    {
        get { return openedFunctionNums; }
        set { openedFunctionNums = value; }
    }

    /// <summary>
    /// 角色的好感度
    /// </summary>
    private int[][] goodFeelingValues;
    /// <summary>
    /// 角色的好感度
    /// </summary>
    public int[][] GoodFeelingValues
    {
        get { return goodFeelingValues; }
        set { goodFeelingValues = value; }
    }


    #region 好感度索引值 0：总共送次数 1：总共送件数 2：等级
    //0：总共送次数 1：总共送件数 2：等级
    /// <summary>
    /// 0总共送次数
    /// </summary>
    public const byte INDEX_GoodFeeling_NcpNum = 0;//0总共送次数
    /// <summary>
    /// 1总共送件数
    /// </summary>
    public const byte INDEX_GoodFeeling_Value = 1;//1总共送件数
    /// <summary>
    /// 2好感等级
    /// </summary>
    public const byte INDEX_GoodFeeling_LV = 2;//2好感度等级
    #endregion

    private int npcCountByOne;
    /// <summary>
    /// 好感等级1的Npc个数
    /// </summary>
    public int NpcCountByOne
    {
        get { return this.npcCountByOne; }
        set { this.npcCountByOne = value; }
    }

    private int npcCountByTwo;
    /// <summary>
    /// 好感等级2的Npc个数
    /// </summary>
    public int NpcCountByTwo
    {
        get { return this.npcCountByTwo; }
        set { this.npcCountByTwo = value; }
    }

    private int npcCountByThree;
    /// <summary>
    /// 好感等级3的Npc个数
    /// </summary>
    public int NpcCountByThree
    {
        get { return this.npcCountByThree; }
        set { this.npcCountByThree = value; }
    }

    public int curGiveCount;//NPC当前赠送次数

    #region 组队相关

    private Team team;
    public Team SelfTeam
    {
        get { return team; }
        set { team = value; }
    }

    public bool SelfIsLeader()
    {
        // Leader only when in a team whose LeaderId equals this role's Id.
        if (SelfTeam == null)
            return false;
        if (SelfTeam.LeaderId == this.Id)
            return true;
        return false;
    }

    public Role GetTeamLeader()
    {
        // Returns this role when it leads; otherwise returns the member whose Id equals LeaderId,
        // or null when there is no team or no member matches.
        if (this.SelfIsLeader())
            return this;
        if (this.SelfTeam != null && this.SelfTeam.TeamMembers != null)
        {
            for (byte i = 0; i < this.SelfTeam.TeamMembers.Count; i++)
            {
                Role r = this.SelfTeam.TeamMembers[i];
                if (this.SelfTeam.LeaderId == r.Id)
                    return r;
            }
        }
        return null;
    }

    public List<Role> GetTeamOtherRole()
    {
        // Returns null when there is no team or it has no members; otherwise a new list of members
        // other than this object, compared by reference.
        List<Role> list = null;
        if (this.SelfTeam != null && this.SelfTeam.TeamMembers != null && this.SelfTeam.TeamMembers.Count > 0)
        {
            list = new List<Role>();
            for (byte i = 0; i < this.SelfTeam.TeamMembers.Count; i++)
            {
                Role r = this.SelfTeam.TeamMembers[i];
                if (this != r)
                    list.Add(r);
            }
        }
        return list;
    }

    /// <summary>
    /// 隐藏在场队员
    /// </summary>
    public void HideTeamMember(bool isHideSelf)
    {
        // In a team, every other member's model is hidden, and this role's own only when
        // isHideSelf is true. Every member, hidden or not, is set to stand with false as the
        // second argument. Without a team, only this role is affected, and only when isHideSelf is
        // true.
        if (this.SelfTeam != null && this.SelfTeam.TeamMembers != null)
        {
            for (byte i = 0; i < this.SelfTeam.TeamMembers.Count; i++)
            {
                Role r = this.SelfTeam.TeamMembers[i];
                if (r.Obj_Model != null)
                {
                    if (r == this)
                    {
                        if (isHideSelf)
                        {
                            r.Obj_Model.SetActive(false);
                        }
                    }
                    else
                    {
                        r.Obj_Model.SetActive(false);
                    }
                }
                r.SetStateMove(MySprite.MOVE_STATE.STATE_STAND, false);
            }
        }
        else
        {
            if (isHideSelf)
            {
                if (Obj_Model != null)
                {
                    Obj_Model.SetActive(false);
                }
                this.SetStateMove(MySprite.MOVE_STATE.STATE_STAND, false);
            }
        }
    }

    /// <summary>
    /// 显示队员
    /// </summary>
    public void ShowTeamMember()
    {
        // Reverses HideTeamMember for every member, or for this role alone when it has no team,
        // and sets each to stand with true.
        if (this.SelfTeam != null && this.SelfTeam.TeamMembers != null)
        {
            for (byte i = 0; i < this.SelfTeam.TeamMembers.Count; i++)
            {
                Role r = this.SelfTeam.TeamMembers[i];
                if (r.Obj_Model != null)
                {
                    r.Obj_Model.SetActive(true);
                }
                r.SetStateMove(MySprite.MOVE_STATE.STATE_STAND, true);
            }
        }
        else
        {
            if (Obj_Model != null)
            {
                Obj_Model.SetActive(true);
            }
            this.SetStateMove(MySprite.MOVE_STATE.STATE_STAND, true);
        }
    }

    #endregion

    #region 家园相关

    private int petHomeAssets;

    /// <summary>
    /// 主角积累的家园资材
    /// </summary>
    public int PetHomeAssets
    {
        get { return petHomeAssets; }
        set { this.petHomeAssets = value; }
    }

    private PetHome petHome;

    /// <summary>
    /// 主角家园
    /// </summary>
    public PetHome PetHome
    {
        get { return this.petHome; }
        set { this.petHome = value; }
    }


    /// <summary>
    /// 生产点数
    /// </summary>
    private int _petHomeProducePoint;

    public int PetHomeProducePoint
    {
        get { return this._petHomeProducePoint; }
        set
        {
            // The HUD label refresh happens only while the game reports being in the pet home.
            this._petHomeProducePoint = value;
            if (Game.GetInstance().isInPetHome == true)
            {
                MainUI.GetInstance().SetPetHomeLabelValue(null);
            }
        }
    }

    /// <summary>
    /// 生产点数的最大值
    /// </summary>
    public int PetHomeProducePointMax
    {
        // Fixed at 5000; used as the limit of the production point timer.
        get { return 5000; }
    }

    private int _petHomeScore;
    /// <summary>
    /// 主角的积分
    /// </summary>
    public int PetHomeScore
    {
        get { return this._petHomeScore; }
    }

    /// <summary>
    /// 增加分数
    /// <br>调用此方法的类，一定要调用下面这个方法，加入对应的一条记录，以便显示的时候保持一致性 petHome.AddHomeLog(logAct, args);</br>
    /// </summary>
    /// <param name="value">要增加的分数，可以为负数或正数</param>
    /// <param name="logAct">记录的行为类型</param>
    /// <param name="args">传入的参数</param>
    public void AddPetHomeScore(int value, PetHome.HomeLogAct logAct, params object[] args)
    {
        // The score changes first. A log entry is added to the pet home unless logAct is DEFAULT,
        // and the label refreshes only while in the pet home.
        this._petHomeScore += value;
        if (logAct != PetHome.HomeLogAct.DEFAULT)
        {
            petHome.AddHomeLog(logAct, args);
        }
        if (Game.GetInstance().isInPetHome == true)
        {
            MainUI.GetInstance().SetPetHomeLabelValue(null);
        }
    }

    /// <summary>
    /// 主角的行动力
    /// </summary>
    private int _petHomeActionValue;
    /// <summary>
    /// 主角的行动力
    /// </summary>
    public int PetHomeActionValue
    {
        get { return this._petHomeActionValue; }
    }

    /// <summary>
    /// 行动点数的最大值
    /// </summary>
    public int PetHomeActionValueMax
    {
        // Fixed at 200; used as both the action point limit and the action timer's limit.
        get { return 200; }
    }

    /// <summary>
    /// 增加家园行动值
    /// </summary>
    /// <param name="add">+-值</param>
    public void AddPetHomeActionValue(int add, int act, int actType, string tag)
    {
        // Same restart rule as AddCurTl: a decrease that leaves action points below 200 while the
        // timer is stopped restarts it, so addPetHameActivePointByMyTime must exist.
        _petHomeActionValue = GameTools.AddOrReduceCurValue(add, act, actType, tag, _petHomeActionValue, PetHomeActionValueMax, "家园行动点数值");
        if (add < 0 && _petHomeActionValue < PetHomeActionValueMax && this.addPetHameActivePointByMyTime._isStopTime == true)
        {
            addPetHameActivePointByMyTime.listenCurValueReduce(false);
        }
    }
    #endregion

    #region 副本

    private int copyMapPassCount;

    /// <summary>
    /// 当前通过的副本数
    /// </summary>
    public int CopyMapPassCount
    {
        get { return this.copyMapPassCount; }
        set { this.copyMapPassCount = value; }
    }

    private bool _isJoinCopyMap;
    /// <summary>
    /// 是否挑战中
    /// </summary>
    public bool IsJoinCopyMap
    {
        get { return _isJoinCopyMap; }
        set { _isJoinCopyMap = value; }
    }

    private int _curVigor;

    /// <summary>
    /// 当前精力
    /// </summary>
    public int CurVigor
    {
        get { return _curVigor; }
        set { _curVigor = value; }
    }

    /// <summary>
    /// 最大精力
    /// </summary>
    private int _maxVigor = 200;

    /// <summary>
    /// 最大精力
    /// </summary>
    public int MaxVigor
    {
        get { return _maxVigor; }
        set { _maxVigor = value; }
    }

    private int[] _copyMapHavePassNums;
    /// <summary>
    /// 已通过过的副本编号
    /// <p>有些已经通过的副本，不会再推送，所以无法在这里找到</p>
    /// </summary>
    public int[] CopyMapHavePassNums
    {
        get { return _copyMapHavePassNums; }
        set { _copyMapHavePassNums = value; }
    }

    private int[] _copyMapHavePassCounts;
    /// <summary>
    /// 每通过副本的次数，配合上面一个数组使用
    /// </summary>
    public int[] CopyMapHavePassCounts
    {
        get { return _copyMapHavePassCounts; }
        set { _copyMapHavePassCounts = value; }
    }

    /// <summary>
    /// 已经通过的副本总数
    /// </summary>
    public int TotalOfPassedCopuMap
    {
        // 0 when no copy map has been passed; otherwise the length of the passed-number array.
        get { return _copyMapHavePassNums == null ? 0 : _copyMapHavePassNums.Length; }
    }

    private int[] _copyMapHaveJoinCounts;
    /// <summary>
    /// 每个副本驻足的次数
    /// </summary>
    public int[] CopyMapHaveJoinCounts
    {
        get { return this._copyMapHaveJoinCounts; }
        set { this._copyMapHaveJoinCounts = value; }
    }

    private int[] _copyMapResetTimes;
    /// <summary>
    /// 每个副本重置次数
    /// </summary>
    public int[] CopyMapResetTimes
    {
        get { return this._copyMapResetTimes; }
        set { this._copyMapResetTimes = value; }
    }

    /// <summary>
    /// 增加当前精力
    /// </summary>
    /// <param name="add">This add.</param>
    public void AddCurVigor(int add, int act, int actType, string tag, bool isOverflow = false)
    {
        // isOverflow is passed to the helper unchanged, and the vigor label is refreshed after
        // every call.
        _curVigor = GameTools.AddOrReduceCurValue(add, act, actType, tag, _curVigor, _maxVigor, "主角当前精力值", isOverflow);
        CopyMapUI.UpdateVigorLabel();
    }

    public bool SetCopyMapHavePass(int num)
    {
        // _copyMapHavePassNums and _copyMapHavePassCounts are parallel, growing together by one.
        // Passing map 5 for the first time appends 5 with count 1 and returns true; passing it
        // again raises its count to 2 and returns false.
        if (this._copyMapHavePassNums == null)
        {
            this._copyMapHavePassNums = Sdk.Tools.addToIntArr(this._copyMapHavePassNums, num);
            this._copyMapHavePassCounts = Sdk.Tools.addToIntArr(this._copyMapHavePassCounts, 1);
            return true;//返回真，说明是第一次通过该副本
        }
        for (int i = 0; i < this._copyMapHavePassNums.Length; i++)
        {
            int numSample = this._copyMapHavePassNums[i];
            if (numSample == num)
            {
                this._copyMapHavePassCounts[i] = this._copyMapHavePassCounts[i] + 1;
                return false;//返回假，说明是通过过该副本
            }
        }
        this._copyMapHavePassNums = Sdk.Tools.addToIntArr(this._copyMapHavePassNums, num);
        this._copyMapHavePassCounts = Sdk.Tools.addToIntArr(this._copyMapHavePassCounts, 1);
        return true;//返回真，说明是第一次通过该副本
    }
    #endregion

    /// <summary>
    /// 当前活力 -- 吃药会改变这个
    /// </summary>
    private int _curVitality;

    /// <summary>
    /// 当前活力 -- 吃药会改变这个的值
    /// </summary>
    public int CurVitality
    {
        get { return _curVitality; }
        set { _curVitality = value; }
    }

    /// <summary>
    /// 最大的活力
    /// </summary>
    public int MaxVitalityMax
    {
        // Computed through GetvitalityValueByDay on each read rather than stored.
        get { return GetvitalityValueByDay(); }
    }

    /// <summary>
    /// 增加当前活力
    /// </summary>
    /// <param name="add">+-附</param>
    /// <param name="act">本次行为节点</param>
    /// <param name="actType">行为节点下的子类型</param>
    /// <param name="tag">描述</param>
    /// <param name="isOverflow">是否允许溢出和这里修改本次值</param>
    public void AddCurVitality(int add, int act, int actType, string tag, bool isOverflow = false)
    {
        // The limit is MaxVitalityMax. Only decreases report assistant progress, using the size of
        // the decrease; the label refreshes after every call.
        _curVitality = GameTools.AddOrReduceCurValue(add, act, actType, tag, _curVitality, MaxVitalityMax, "主角当前活力值", isOverflow);
        MainUI.GetInstance().SetPetHomeLabelValue(null);
        if (add < 0)
        {
            Assistant.AddAssistantTaskProgress(GameData.mainRole, Assistant.TypeModule_Assistant.TypeModule_Active, (int)Assistant.Type_ActiveTask.FatigueProgress, System.Math.Abs(add));
        }
    }

    /// <summary>
    /// 是否正在采集
    /// </summary>
    private bool _isGathering;
    /// <summary>
    /// 是否正在采集
    /// </summary>
    public bool IsGathering
    {
        get { return _isGathering; }
        set { _isGathering = value; }
    }


    /// <summary>
    /// 竞技最大人数
    /// </summary>
    private Athletics.Player[] _athleticsPlayers = new Athletics.Player[8];//;

    /// <summary>
    /// 竞技最大人数
    /// </summary>
    public Athletics.Player[] AthleticsPlayers
    {
        get { return _athleticsPlayers; }
        set { _athleticsPlayers = value; }
    }

    /// <summary>
    /// 获取NPC给卡配额次数
    /// </summary>
    public int ObtainPetExchangeCardTimes
    {
        get { return obtainPetExchangeCardTimes; }
        set { obtainPetExchangeCardTimes = value; }
    }

    /// <summary>
    /// 玩家购买主货币次数
    /// </summary>
    private int _buyMoneyTimes;
    /// <summary>
    /// 玩家购买主货币次数
    /// </summary>
    public int BuyMoneyTimes
    {
        get { return _buyMoneyTimes; }
        set { _buyMoneyTimes = value; }
    }
    /// <summary>
    /// 玩家购买主货币最大次数
    /// </summary>
    private int _maxBuyMoneyTimes = 5;
    /// <summary>
    /// 玩家购买主货币最大次数
    /// </summary>
    public int MaxBuyMoneyTimes
    {
        get { return _maxBuyMoneyTimes; }
        set { _maxBuyMoneyTimes = value; }
    }
    /// <summary>
    /// 玩家购买活力次数
    /// </summary>
    private int _buyVitalityTimes;
    /// <summary>
    /// 玩家购买活力次数
    /// </summary>
    public int BuyVitalityTimes
    {
        get { return _buyVitalityTimes; }
        set { _buyVitalityTimes = value; }
    }
    /// <summary>
    /// 购买活力最大次数
    /// </summary>
    private int _maxBuyVitalityTimes = 5;
    /// <summary>
    /// 购买活力最大次数
    /// </summary>
    public int MaxBuyVitalityTimes
    {
        get { return _maxBuyVitalityTimes; }
        set { _maxBuyVitalityTimes = value; }
    }
    /// <summary>
    /// 找回活力
    /// </summary>
    private int _findVitalityValue;
    /// <summary>
    /// 找回活力
    /// </summary>
    public int FindVitalityValue
    {
        get { return _findVitalityValue; }
        set { _findVitalityValue = value; }
    }

    /// <summary>
    /// 玩家之前是否有重置层级的操作
    /// </summary>
    /// <returns><c>true</c>, if is have reset pro point was checked, <c>false</c> otherwise.</returns>
    public bool CheckIsHaveResetProPoint()
    {
        // True as soon as any attribute point add is greater than 0; false for a null array or all
        // zeros.
        bool res = false;

        if (_main_attr_PointAdds != null)
        {
            for (int i = 0; i < _main_attr_PointAdds.Length; i++)
            {
                if (_main_attr_PointAdds[i] > 0)
                {
                    res = true;
                    break;
                }
            }
        }

        return res;
    }

    /// <summary>
    ///重置人物属性
    /// </summary>
    /// <returns>每级六点属性满足返回""</returns>
    public string ResetRoleProPoint()
    {
        // Returns every point earned by levelling to the unassigned pool and clears all adds.
        // Example: Lv 10 gives (10 - 1) * 6 = 54 excess points.
        _excessPoint = (Lv - 1) * Role._oneLvAddPoint;
        _main_attr_PointAdds = new int[GameTools._main_attrsLen];
        MainUI.GetInstance().UpdateHpMpExpLv(null);
        return string.Empty;
    }

    /// <summary>
    /// 重置上一次的时间节点任务，扣除了体力，在做完此任务后，是不算体力消耗的
    /// </summary>
    /// <param name="role">Role.</param>
    public static void ResetValue(Role role)
    {
        // Refills vitality to its current maximum and clears both purchase counters of the given
        // role.
        role._curVitality = role.MaxVitalityMax;//重置活力
        role.BuyMoneyTimes = 0;//金币购买次数
        role.BuyVitalityTimes = 0;//体力购买次数
    }

    /// <summary>
    /// 资产模型的类型
    /// </summary>
    public enum GameAssetsType
    {
        Money = 1,//金币
        DiamondOfBind = 2,//绑钻
        /// <summary>
        /// DiamondOfBind and Diamond have no case in AddGameAssertsExceptDiamond, so passing either
        /// of them changes nothing there.
        /// </summary>
        Diamond = 3,//钻石
        PhysicalPower = 4,//体力
        Vitality = 5,//活力
        PetHomeAssets = 6,//资材
        PointOfDp = 7,//DP点
        PointOfPetSkill = 8,//宠物技能点
        CrystalOfPetSkill = 9,//宠物技能结晶
        RunesStoneOfPetEquip = 10,//宠物装备符石
        StarSandOfPetEquip = 11,//宠物装备星沙
        ScoreOfAthletics = 12,//竞技积分
    }

    /// <summary>
    /// 增加游戏资产，钻石不支持此方法
    /// </summary>
    /// <param name="assertsType">游戏资产类型</param>
    /// <param name="value">数额</param>
    /// <param name="act">调剂游戏资产的原因A</param>
    /// <param name="actType">调剂游戏资产的原因B</param>
    /// <param name="desc">描述</param>
    /// <param name="objEx">额外内容</param>
    public void AddGameAssertsExceptDiamond(GameAssetsType assertsType, int value, int act, int actType, string desc, object objEx = null)
    {
        // Most assets pass 0 as the limit with isOverflow true. PhysicalPower and Vitality use
        // their maximums, and for those two objEx must be a boxed bool giving the overflow flag,
        // because unboxing null throws.
        switch (assertsType)
        {
            case GameAssetsType.Money:
                _money = GameTools.AddOrReduceCurValue(value, act, actType, desc, _money, 0, "改变金币的数量", isOverflow: true);
                break;
            case GameAssetsType.PhysicalPower:
                _curTl = GameTools.AddOrReduceCurValue(value, act, actType, desc, _curTl, this.MaxTl, "改变当前体力", (bool)objEx);
                break;
            case GameAssetsType.Vitality:
                _curVitality = GameTools.AddOrReduceCurValue(value, act, actType, desc, _curVitality, MaxVitalityMax, "改变当前活力", (bool)objEx);//true代表溢出改变
                break;
            case GameAssetsType.PetHomeAssets:
                this.petHomeAssets = GameTools.AddOrReduceCurValue(value, act, actType, desc, petHomeAssets, 0, "改变家园资材", isOverflow: true);
                break;
            case GameAssetsType.PointOfDp:
                this._athleticsPoint = GameTools.AddOrReduceCurValue(value, act, actType, desc, _athleticsPoint, 0, "改变竞技DP点", isOverflow: true);
                break;
            case GameAssetsType.PointOfPetSkill:
                this._petSkillPoints = GameTools.AddOrReduceCurValue(value, act, actType, desc, _petSkillPoints, 0, "改变宠物技能点", isOverflow: true);
                break;
            case GameAssetsType.CrystalOfPetSkill:
                this.petSkillCrystal = GameTools.AddOrReduceCurValue(value, act, actType, desc, petSkillCrystal, 0, "改变宠物技能结晶", isOverflow: true);
                break;
            case GameAssetsType.RunesStoneOfPetEquip:
                this._petEquipRunesStones = GameTools.AddOrReduceCurValue(value, act, actType, desc, _petEquipRunesStones, 0, "改变宠物装备符石", isOverflow: true);
                break;
            case GameAssetsType.StarSandOfPetEquip:
                this._petEquipStarSands = GameTools.AddOrReduceCurValue(value, act, actType, desc, _petEquipStarSands, 0, "改变宠物装备星沙", isOverflow: true);
                break;
            case GameAssetsType.ScoreOfAthletics:
                this._athleticsHighScore = GameTools.AddOrReduceCurValue(value, act, actType, desc, _athleticsHighScore, 0, "改变竞技积分", isOverflow: true);
                break;
        }
    }

	/// <summary>
	/// Game listener used for role callbacks; only the title play-time message changes state.
	/// </summary>
	public class MyRoleListener : GameListener
	{
		public MyRoleListener(int act, string strData, object objEx):
		base(act, strData, objEx){
		}

		
		public override void callBack (int act, string strData, System.Object objEx)
		{
			Sdk.Print.printString("Role:子类GameListener callBack act="+act+",strData="+strData+",objEx"+objEx);
			// Only the "称号游戏时间" message acts. objEx must then be a boxed long, which is added to
			// the main role's TotalGameTimes before its play-time nickname check runs.
			if (strData.Equals("称号游戏时间"))
			{
				GameData.mainRole.TotalGameTimes+=(long)objEx;
				Nickname.CheckNickNameIsFinish(Nickname.STATE_CT._STATE_game_time, GameData.mainRole.TotalGameTimes, 0, GameData.mainRole);
			}
		}
	}
    /// <summary>
    /// One liveness task's progress: id is a Family.LivenessListEnum value and cur the count
    /// reached, capped at that task's iMax by AddCurScheduleByID.
    /// </summary>
    public class LivenessSchedule
    {
        public int id;
        public int cur;
    }

    public class ActivityData
    {
        public int actId;
        public int schedule;
    }
}
