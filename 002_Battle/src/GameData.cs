/*
 * Keeps the client's global state in static fields and helpers. This covers the codes for the
 * current game phase and open screen, the table of login servers, the offset between server and
 * phone clocks, the local player with the other players and teams in view, and the remembered
 * login accounts. Server addresses are built from parallel arrays and passed to the shared
 * NetSender and SocketClient. Server JSON sets the clock offset, the count of days since the
 * server opened and a timer that fires at the next server midnight. Account, role and chat-cache
 * data are read and written as files, and most helpers expect mainRole to be set already.
 */
using UnityEngine;
using System.Collections.Generic;

using System;
using System.IO;

using Sdk;

using TinyJSON;

/// <summary>
/// 游戏全局数据
/// </summary>
public class GameData
{
    /// <summary>
    /// Prefix added to every log line this class prints through Print.printString.
    /// </summary>
    private const string TAG = "GameData ";
    public enum ReqPlayerPropert { Description = 3 } // flags of Item.SpecificProperty_forType

    /// <summary>
    /// Values held in stateGame: the login phase and the in-game phase.
    /// </summary>
    public const byte stateGame_Login = 1;

    public const byte stateGame_Game = 2;


    //角色信息-主界面
    public const int stateUI_Role_Prop = 101; //属性

    /// <summary>
    /// Screen codes for stateUI are grouped by feature in blocks of one hundred: 1xx role, 2xx bag,
    /// 3xx pet, and so on up to 18xx copy map. The battle screen (999) and the daily ring task
    /// (9904) sit outside the blocks. stateUI holds only one code at a time, so codes must stay
    /// unique.
    /// </summary>
    public const int stateUI_Role_Equip = 102; //装备

    public const int stateUI_RoleSkill = 103; //角色技能

    public const int stateUI_EasyToWearEquip = 104; //一键穿戴装备

    public const int stateUI_ShowBattleCatchPetInfo = 105; //查看抓宠战斗中宠物信息界面

    public const int stateUI_Strengthen = 106; //宝石镶嵌强化界面

    //背包-主界面
    public const int stateUI_Bag = 201;
    public const int stateUI_Store = 202;

    //宠物-主界面
    public const int stateUI_Pet = 301;
    public const int stateUI_Pet_Train = 302;
    public const int stateUI_Pet_Skill = 303;
    public const int stateUI_Pet_Equip = 304;
    public const int stateUI_Pet_Cultivate = 305;
    public const int stateUI_PetFuseUI = 306;
    public const int stateUI_Pet_Resolve = 307;
    public const int stateUI_PetExchangeUI = 308; //宠物兑换
    public const int stateUI_Pet_GetExchangeStuff = 309; //宠物兑换-替换原料界面
    public const int stateUI_PetEqStrength = 310; //快速强化界面
    public const int stateUI_PetHandbook = 311; //宠物图鉴

    public const int stateUI_Pet_SkillGet = 312; //宠物技能分解（快速分解界面）

    public const int stateUI_Pet_SkillExchange = 313; //技能兑换

    //支付
    public const int stateUI_Pay = 401;

    //社交
    public const int stateUI_SocialCon = 501; //社交主界面

    //购物
    public const int stateUI_Auction = 601; //拍卖行

    public const int stateUI_Shop = 602; //普通商城

    public const int stateUI_ShopCity = 603; //金钱商城

    //装备锻造
    public const int stateUI_EquipStrengthen = 701; //装备强化

    public const int stateUI_EquipInlay = 702; //装备宝石镶嵌

    public const int stateUI_Equip_JewelryShop = 703; //装备首饰店

    public const int stateUI_Equip_JewelryRefine = 704; //装备首饰炼造

    public const int stateUI_Gather = 705; //装备采集

    public const int stateUI_MakeWeapon = 706; //装备打造－武器

    public const int stateUI_MakeArmor = 707; //装备打造－防具

    public const int stateUI_MakeJewelry = 708; //装备打造－首饰

    public const int stateUI_MakeGold = 709; //装备打造-黄金

    public const int stateUI_GoodsCompound = 710; //装备打造-物品合成栏

    public const int stateUI_EquipCast = 711;

    //队伍
    public const int stateUI_Lineup = 801;
    public const int stateUI_Team = 802;
    public const int stateUI_BattleHangUp = 803;

    //杂项
    public const int stateUI_Mail = 901; //邮件

    public const int stateUI_Task = 902; //任务

    public const int stateUI_Chat = 903; //聊天

    public const int stateUI_Message = 904; //好友、对话列表

    public const int stateUI_NpcDialog = 905; //NPC对话

    public const int stateUI_NpcGive = 906; //NPC赠送

    public const int stateUI_Ranking = 907; //排行榜

    public const int stateUI_GameSet = 908; //游戏设置

    //小助手
    public const int stateUI_SmallHelper_SignIn = 1001; //签到列表
    public const int stateUI_SmallHelper_Tips = 1002; //游戏小贴士
    public const int stateUI_SmallHelper_Experience = 1003; //帮派体验任务
    public const int stateUI_SmallHelper_Activeness = 1004; //活跃度宝箱
    public const int stateUI_SmallHelper_Favor = 1006; //官府好感度
    public const int stateUI_OfflineAward = 1005; //离线经验

    //宠物小屋
    public const int stateUI_PetHome_Map = 1101; //小木屋界面
    public const int stateUI_PetHome_Store = 1102; //宠物寄存
    public const int stateUI_PetHome_Train = 1103; //宠物训练
    public const int stateUI_PetHome_Work = 1104; //宠物工作
    public const int stateUI_PetHome_Explore = 1105; //宠物探险
    public const int stateUI_PetHome_Production = 1106; //宠物生产
    public const int stateUI_PetHome_Research = 1107; //宠物研究
    public const int stateUI_PetHome_Farm = 1108; //宠物牧场
    public const int stateUI_PetHome_Friend = 1109; //好友农庄
    public const int stateUI_PetHome_Shop = 1110; //兑换商店
    public const int stateUI_PetHome_Log = 1111; //记录
    public const int stateUI_PetHome_Upgrade = 1112; //宠物升级

    //传送
    public const int stateUI_BigMap = 1201; //大地图

    public const int stateUI_NpcWarpPortal = 1202; //NPC传送

    public const int stateUI_WarpPortal = 1203; //NPC传送

    public const int stateUI_WorldMap = 1204; //世界地图

    //瑶池战役
    public const int stateUI_Athletics = 1301;

    //战神商城
    public const int stateUI_DPShop = 1302;

    //赛马
    public const int stateUI_HorseRace = 1401;

    //幸运转轮
    public const int stateUI_TheLuckyRoller = 1402;

    //四合一特惠
    public const int stateUI_BuyFourInOne = 1403;

    //世界BOSS
    public const int stateUI_DailyBoss = 1405;

    //国家竞标
    public const int stateUI_TheOfficialBid = 1406;

    //占卜卡牌
    public const int stateUI_Divination = 1407;

    //无尽祭坛
    public const int stateUI_Altar = 1408;

    //六界问答
    public const int stateUI_FlowersQuiz = 1409;

    //日常活动
    public const int stateUI_Everyday = 1410;

    //购买活力
    public const int stateUI_BuyVitality = 1411;

    //帮派
    public const int stateUI_Family = 1501;
    public const int stateUI_Family_Map = 1502;
    public const int stateUI_Family_Welfare = 1503;
    public const int stateUI_Family_Build = 1504;
    public const int stateUI_Family_Shop = 1505;
    public const int stateUI_Family_Activity = 1506;
    public const int stateUI_Family_Task = 1507;
    public const int stateUI_Family_EliteChallenge = 1508;
    public const int stateUI_Family_Blessing = 1509;
    public const int stateUI_Family_Risk = 1510;
    public const int stateUI_Family_Tower = 1511;
    public const int stateUI_Family_Matches = 1512;
    public const int stateUI_Family_Answer = 1513;
    public const int stateUI_Family_Skill = 1514;
    public const int stateUI_Family_Liveness = 1515;

    //论坛
    public const int stateUI_BBS = 1601;

    //活动
    public const int stateUI_Activity = 1701;

    //副本地图
    public const int stateUI_CopyMap_Simple = 1801; //副本地图简要阅读

    public const int stateUI_CopyMap_More = 1802; //副本地图详细阅读
    /// <summary>
    /// The enum values equal the two copy-map screen codes, so an enum value can be compared
    /// directly with stateUI.
    /// </summary>
    public enum UIEnum { COPY_MAP = stateUI_CopyMap_Simple, COPY_MAP_TEAM = stateUI_CopyMap_More } // CopyMapUI's two modes

    //提示框显示时长（秒）
    public const float UI_Alert_WaitTime = 1f;

    //日常任务
    public const int stateUI_RunRingsTask = 9904;

    //战斗
    public const int stateUI_Battle = 999;

    //登录
    public static string[] serverNameArr = new string[] { "开发一服", "开发二服", "开发三服", "开发四服", "测试服", "评审服", "体验服", "公司体验"};
    /// <summary>
    /// serverNameArr, serverIpArr, serverPortArr, proNameArr and doPathArr are parallel, with one
    /// entry per selectable server (eight each). SetUserServerAddress reads the same index from all
    /// of them, so a new server needs an entry at the same position in every array.
    /// </summary>
    public static string[] serverIpArr = new string[] { "192.168.12.4", "192.168.12.27", "192.168.12.29", "192.168.12.5", "user.test.game.example", "review.login.game.example", "login.game.example", "trial.login.game.example" };
    public static string[] serverPortArr = new string[] { "90", "8888", "80", "85", "80", "80", "80", "80" };
    public static string[] proNameArr = new string[] { "/game_user/", "/game_user/", "/game_user/", "/game_user/", "/game_user/", "/game_user/", "/game_user/", "/game_user/" };
    public static string[] doPathArr = new string[] { "game.do", "game.do", "game.do", "game.do", "game.do", "game.do", "game.do", "game.do"};

    //NetSender
    public static byte index_defaultUserServerAddress = (byte)0;
    /// <summary>
    /// Main HTTP sender; both address setters below do nothing while it is null.
    /// </summary>
    public static Sdk.NetSender httpSender;

    /// <summary>
    /// Created lazily by DownLoadVoice or DownLoadPic, whichever runs first, and then shared by
    /// both.
    /// </summary>
    public static Sdk.NetSender httpSender_DownLoad;


    //数据版本号
    public static string ver_Code = "1.01";

    //资源版本号
    public static string ver_Res = "0";


    //当前状态--某个大流程阶段
    public static byte stateGame;

    //当前状态--某个界面
    public static int stateUI;

    //玩家记录-用户信息
    private static string userRecordName = "User_Record";
    /// <summary>
    /// Remembered accounts: userPassWord_Arr[i] is the password for userName_Arr[i]. Both arrays
    /// are null until LoadUserData or SetUserInfo fills them.
    /// </summary>
    public static string[] userName_Arr;
    public static string[] userPassWord_Arr;
    /// <summary>
    /// Account currently chosen for login, set by SelectUser or LoadUserData.
    /// </summary>
    public static string userName;
    public static string userPassWord;

    //SDK登录服务器返回的session
    public static string sessionId;

    //服务器信息
    public static int serverId = 0;
    public static int server_virtualId = 0;
    public static string serverName;
    /// <summary>
    /// Base of the voice download URL built in DownLoadVoice.
    /// </summary>
    public static string server_downLoadUrl;

    //玩家记录-玩家信息
    //--其他
    public static int curSetOtherPlayerCount = 20;
    public static int maxSetOtherPlayerCount = 50;
    public static bool isOtherPlayerVoice = true;
    
    //--日常
    public static bool isBindCard = false;
    public static bool isBindEmail = false;
    public static bool isBindPhone = false;
    public static bool isReceiveSysMsg = true;

    //----公司规定
    public static string webUrl = "http://www.game.example";
    public static string phoneNumber = "000-00000000";



    //缺省进入地图的号码
    public static int defaultInNum;

    //进入宠物小屋地图的号码
    public static int petHomeMapNum;

    //通过离开宠物小屋直接到达的地图号码
    public static int inNum_LeavePetHome;

    //进入帮派地图的号码
    public static int familyMapNum;

    //帮派任务npc号码
    public static int familyTaskNpcNum;


    //服务器和客户端的时间差值
    public static long dValue_ServerTime = 0;

    //服务器开服了几天了
    public static int openServerDays = 0;

    //接着玩的玩家数据
    public static JSONObject json_LoginPlayer;

    //正在游戏中的自己玩家
    public static Role mainRole;

    //正在游戏中的其他玩家
    public static List<Role> otherRoles;

    //正在游戏中的其他队伍
    public static List<Team> otherTeams;

    //仓库的物品管理
    public static RepoGoodsManager[] repoGoods;

    //不同大地图的相关属性列表
    public static WorldMap[] _worldMaps;

    //0点数据重置计时器
    public static MyTimeManager.MyTime myTime_ResetDataAtZeroPoint;

    public static string GetGameServerHttpAddress()
    {
        return UI_Login.ServerInfo_Enter[5];
    }

    /// <summary>
    /// 设置服务器地址
    /// </summary>
    public static void SetDefaultUserServerAddress()
    {
        // Reapplies the last chosen index, which is 0 until SetUserServerAddress changes it.
        SetUserServerAddress(index_defaultUserServerAddress);
    }

    public static void SetUserServerAddress(int index)
    {
        // The index is stored even while httpSender is still null, so a later
        // SetDefaultUserServerAddress can apply it once the sender exists.
        index_defaultUserServerAddress = (byte)index;
        if (httpSender != null)
        {
            // The URL is ip:port followed by the project path and the endpoint, all from the same
            // index; an index outside the eight entries throws IndexOutOfRangeException. The
            // socket address is cleared to null and 0, so only HTTP is set up until
            // SetGameServerAddress supplies a socket endpoint.
            string httpUrl = serverIpArr[index] + ":" + serverPortArr[index] + proNameArr[index] + doPathArr[index];
            httpSender.setServerAddress(httpUrl);
            Sdk.SocketClient.getInstance().setServerAddress(null, 0);
        }
    }

    public static void SetGameServerAddress(string http_url, string socket_ip, int socket_port)
    {
        if (httpSender != null)
        {
            // The endpoint suffix still comes from the currently chosen user-server index, not
            // from http_url, so the index set by SetUserServerAddress decides which suffix is
            // appended.
            string httpUrl = http_url + doPathArr[index_defaultUserServerAddress];
            httpSender.setServerAddress(httpUrl);
            Sdk.SocketClient.getInstance().setServerAddress(socket_ip, socket_port);
        }
    }

    public static void SetServerTimeByJson(JSONObject jsonObject)
    {
        if (jsonObject == null)
        {
            return;
        }
        // Expects a "sys" array. Element 0 is the server's current time and element 1 its opening
        // time, both in the server's millisecond format, converted through
        // Tools.JavaTimeToUnityTime. A missing object or array returns before anything changes.
        JSONObject jsonData = jsonObject["sys"];        
        if (jsonData == null)
        {
            return;
        }
        //把服务器的毫秒数时间转换为系统时间格式
        SetServerTime((long)jsonData[0]);
        //客户端将服务器开服时间的毫秒数转换为系统时间格式
        DateTime serverOpenTime = new DateTime(Tools.JavaTimeToUnityTime((long)jsonData[1]) * 10000);
        //取得从服务器开服那天的0点0分开始，到当前的那一刻过了多少天，不足一天算一天（精确到小时和分钟）
        if (Print.isPrint)
        {
            Print.printString(TAG + "服务器开服时间=" + serverOpenTime.ToString("yyyy年MM月dd日HH:mm:ss"));
        }
        long time_TodaySomeTime = Tools.GetTime_TodaySomeTime(serverOpenTime, 0, 0, 0);
        // SetServerTime ran above, so GetServerTime here already uses the new offset. The
        // difference is the milliseconds elapsed since hour 0 of the opening date, as returned by
        // Tools.GetTime_TodaySomeTime.
        long dValue_Time = GetServerTime() - time_TodaySomeTime;
        long time_OneDay = 24 * 60 * 60 * 1000;
        // Ceiling division by one day. Opened at 00:00 and now two days and ten hours later: 58 h
        // / 24 h leaves a remainder, so openServerDays becomes 3. Exactly 48 h has no remainder
        // and gives 2.
        openServerDays = (dValue_Time % time_OneDay == 0 ? (int)(dValue_Time / time_OneDay) : (int)(dValue_Time / time_OneDay + 1));
    }

    /// <summary>
    /// 设置服务器的时间
    /// </summary>
    /// <param name="serverTime">服务器上面的毫秒数</param>
    public static void SetServerTime(long serverTime)
    {
        //将java毫秒转换成Unity毫秒
        serverTime = Tools.JavaTimeToUnityTime(serverTime);

        //把服务器毫秒数转换成系统的时间显示
        DateTime dateTime_Server = new DateTime(serverTime * 10000);
        // Multiplying milliseconds by 10000 gives DateTime ticks of 100 ns each; this class uses
        // the same factor wherever it turns milliseconds into a DateTime.
        if (Print.isPrint)
        {
            Print.printString(TAG + "服务器给的时间=" + dateTime_Server.ToString("yyyy年MM月dd日HH:mm:ss") + "毫秒数=" + (dateTime_Server.Ticks / 10000));
        }

        //客户端的时间
        if (Print.isPrint)
        {
            // This log still reflects the previous offset, because dValue_ServerTime is replaced
            // only below.
            Print.printString(TAG + "当前手机的时间=" + GetServerDateTime().ToString("yyyy年MM月dd日HH:mm:ss") + "毫秒数=" + GetServerTime());
        }

        //计算客户端和服务器的时间差值
        dValue_ServerTime = (DateTime.Now.Ticks - dateTime_Server.Ticks) / 10000;        
        // The offset is client time minus server time in milliseconds. If the phone is 5000 ms
        // ahead, dValue_ServerTime becomes 5000 and GetServerTime later subtracts it; a phone that
        // is behind gives a negative offset.
        if (Print.isPrint)
        {
            Print.printString(TAG + "服务器和客户端时间差值毫秒数=" + dValue_ServerTime);
        }
        if (Print.isPrint)
        {
            Print.printString(TAG + "最终客户端生成的服务器系统时间=" + GetServerDateTime().ToString("yyyy年MM月dd日HH:mm:ss"));
        }
    }

    /// <summary>
    /// 取得服务器当前的时间
    /// </summary>
    /// <returns></returns>
    public static long GetServerTime()
    {
        // Local milliseconds from Tools.GetTime_Local minus the stored offset. Before
        // SetServerTime has run, the offset is 0 and this returns the local value unchanged.
        return Tools.GetTime_Local() - dValue_ServerTime;
    }

    /// <summary>
    /// 将服务器当前的时间从毫秒数转换格式
    /// </summary>
    /// <returns></returns>
    public static DateTime GetServerDateTime()
    {
        // Uses the same 10000 ticks per millisecond factor as SetServerTime, so the two
        // conversions agree.
        return new DateTime(GetServerTime() * 10000);
    }

    /// <summary>
    /// 取得服务器开服第几天
    /// </summary>
    /// <returns></returns>
    public static int GetOpenServerDay()
    {
        // Set only by SetServerTimeByJson; it stays 0 until that method runs.
        return openServerDays;
    }

    public static void SetOtherDataByJson(JSONObject jsonObject)
    {
        // Beyond this null check the JSON content is not read. The timer depends only on the
        // current server clock, so the offset from SetServerTime decides when it fires.
        if (jsonObject == null)
        {
            return;
        }

        //取得服务器现在那一刻隔天0点的毫秒数
        long time_TodaySomeTime = Tools.GetTime_TodaySomeTime(GetServerDateTime(), 0, 0, 0) + 24 * 60 * 60 * 1000;
        //毫秒转换
        DateTime dateTime_Zero = new DateTime(time_TodaySomeTime * 10000);
        if (Print.isPrint)
        {
            Print.printString(TAG + "重置日常数据时间=" + dateTime_Zero.ToString("yyyy年MM月dd日HH:mm:ss"));
        }

        //取得当前距离第二天0点还有多少秒
        long dValue = time_TodaySomeTime - GetServerTime();
        // dValue is the number of milliseconds until the next server midnight, divided by 1000
        // into whole seconds. At server time 23:30:00 it is 1800000 ms, which gives 1800 seconds.
        // The timer is kept in myTime_ResetDataAtZeroPoint and registered with MyTimeManager.
        myTime_ResetDataAtZeroPoint = new MyTimeManager.MyTime(dValue / 1000, new Games.Game.MyGameListener(GameData.stateUI_PetFuseUI, string.Empty, null), 0);
        MyTimeManager.GetInstance().AddTime(myTime_ResetDataAtZeroPoint);
    }


    /// <summary>
    /// 读取本地数据
    /// </summary>
    public static void LoadLocalData()
    {
        //游戏设置
        InitGameSet();

        //地图数据
        MapData.ReadFileData();

        //昵称
        Nickname.ReadFileData();

        //角色基本属性
        RoleBase.ReadFileData();

        //物品
        Item.ReadFileData();

        //技能
        Skill.ReadFileData();

        //序号小工具
        Widget.ReadLocalData();

        //功能模块
        FunctionModule.ReadFileData();

        //装备信息
        Equip.ReadFileData();

        //宠物信息
        Pet.ReadFileData();

        //宠物分解
        PetFuseTools.ReadLocalData();

        // Each loader reads its own table. The order here is the startup order, and InitGameSet
        // comes first, so the map and NPC numbers from the settings file are filled before any
        // other table is read.
        Assistant.ReadLocalData();

        //商城
        ShopUI.ReadFileData();

        ShopCityUI.ReadFileData();

        //拍卖
        AuctionUI.ReadFileData();

        //帮派
        Family.ReadFileData();

        //角色基础技能
        RoleSkillUI.ReadFileData();

        //生活技能生产
        LifeSkProduce.ReadFileData();

        //生活技能
        LifeSkill.ReadFileData();

        //采集秘境
        GatherAreaData.ReadFileData();

        EquipJewelry.ReadFileData();

        //世界BOSS
        DailyBossUI.ReadFileData();

        //幸运转轮
        LuckyLotteryUI.ReadFileData();

        PetHome.ReadFileData();


        //瑶池战役
        Athletics.ReadFileData();

        //无尽祭坛
        EndlessAltar.ReadFileData();

        //宠物兑换
        ObtainPetExchangeCard.ReadFileData();

        //消息管理类
        MyEventManager.ReadFileData_Event();

        //敌方区域
        MyEventManager.ReadFileData_RanEnemyArea();

        //副本地图
        CopyMap.ReadFileData();

        //技能特效
        Battle.EffectLib.readFixData("data/effect.txt");

        //限时充值活动
        BuyUI.ReadFileData();

        //世界地图
        WorldMap.ReadFileData();

        //VIP
        Vip.ReadFileData();

        //充值
        BuyPayUI.ReadFileData();
    }

    /// <summary>
    /// 读取游戏设置中的地图和NPC号码
    /// </summary>
    private static void InitGameSet()
    {
        // Reads /Data/gameset.txt once and pulls five integer properties by key. The key strings
        // must match the names used in that file exactly.
        string str = Tools.readTextFile("/Data/gameset.txt");
        defaultInNum = Tools.getIntProperty(str, "default");
        petHomeMapNum = Tools.getIntProperty(str, "pet_home_map_num");
        inNum_LeavePetHome = Tools.getIntProperty(str, "inNum_LeavePetHome");
        familyMapNum = Tools.getIntProperty(str, "family_map_num");
        familyTaskNpcNum = Tools.getIntProperty(str, "family_task_npc_num");
    }

    /// <summary>
    /// 刷新界面数据
    /// </summary>
    public static void RefreshUI()
    {
        //小助手-签到
        FunctionModule.RefreshHaveOp(stateUI_SmallHelper_SignIn);
    }

    /// <summary>
    /// 根据服务器协议json数据更新物品、宠物等数据
    /// </summary>
    /// <param name="act"></param>
    /// <param name="actType"></param>
    /// <param name="jsonData"></param>
    public static List<object> UpdateGoodsPetEtcByJson(int act, int actType, JSONObject jsonData)
    {
        // Stays null when jsonData is null or has no elements, so callers must handle a null
        // result.
        List<object> retList = null;

        if (jsonData != null)
        {
            List<object> returnArrList = null;
            //物品
            if (jsonData.Count > 0)
            {
                // jsonData[0] carries goods and jsonData[1] carries pets. Only the goods results
                // from Goods.UpdateGoodsByJson go into the returned list. Pets change mainRole
                // through Pet.AddPetToListByJsonArr and never appear in the result.
                retList = JSON.MakeArray();
                JSONObject jsonObject = jsonData[0];
                if (jsonObject != null)
                {
                    returnArrList = Goods.UpdateGoodsByJson(act, actType, jsonObject, mainRole);
                    if (returnArrList != null)
                    {
                        // The goods list is serialized only for the log and the length check; its
                        // items are then copied one by one into retList.
                        string json = JSON.ToJson(returnArrList, false);
                        if (Print.isPrint)
                        {
                            Print.printString(TAG + "tempJson=" + json);
                        }
                        if (json.Length > 0)
                        {
                            for (int i = 0; i < returnArrList.Count; i++)
                            {
                                retList.Add(returnArrList[i]);
                            }
                        }
                    }
                }
            }

            //宠物
            if (jsonData.Count > 1)
            {
                JSONObject jsonObject2 = jsonData[1];
                if (jsonObject2 != null)
                {
                    Pet.AddPetToListByJsonArr(mainRole, jsonObject2);
                }
            }
        }

        return retList;
    }

    /// <summary>
    /// 取得队伍成员的模型列表
    /// </summary>
    public static List<GameObject> GetTeamMembers()
    {
        // Always returns a new list, and mainRole must be set.
        List<GameObject> list_TeamMember = new List<GameObject>();
        // With a team, every member's model is listed in team order; a team whose TeamMembers is
        // null gives an empty list. With no team, the list holds only mainRole's model.
        if (mainRole.SelfTeam != null)
        {
            if (mainRole.SelfTeam.TeamMembers != null)
            {
                for (int i = 0; i < mainRole.SelfTeam.TeamMembers.Count; i++)
                {
                    Role role = mainRole.SelfTeam.TeamMembers[i];
                    list_TeamMember.Add(role.Obj_Model);

                }
            }
        }
        else
        {
            list_TeamMember.Add(mainRole.Obj_Model);
        }
        return list_TeamMember;
    }

    //--------------------------------------------------------------------

    /// <summary>
    /// 根据id来获得指定1个其他玩家
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static Role GetOtherPlayer(int id)
    {
        // Linear search by Id that returns the first match. It returns null when the list has not
        // been created or no role has the id.
        if (otherRoles != null)
        {
            for (int i = 0; i < otherRoles.Count; i++)
            {
                if (otherRoles[i].Id == id)
                {
                    return otherRoles[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 增加1个其他玩家到列表
    /// </summary>
    /// <param name="role"></param>
    public static void AddRoleToOtherRole(Role role)
    {
        // The local player is never kept in otherRoles; this check needs mainRole to be set.
        if (role.Id == mainRole.Id)
        {
            return;
        }
        if (otherRoles == null)
        {
            otherRoles = new List<Role>();
        }
        // A duplicate id is ignored, so the first Role object added for an id stays in the list.
        if (GetOtherPlayer(role.Id) == null)
        {
            otherRoles.Add(role);
        }
        // While an event is playing the model is hidden. This runs even when the id was already
        // listed, and it hides the passed role's model, not the listed one.
        if (MyEventManager.GetInstance().IsEventPlaying)
        {
            role.Obj_Model.SetActive(false);
        }
    }

    /// <summary>
    /// 销毁1个其他玩家，仓库移除
    /// </summary>
    /// <param name="role"></param>
    public static void DestroyOtherRole(Role role)
    {
        // otherRoles must already exist, which AddRoleToOtherRole guarantees. The model is
        // destroyed last because the sprite manager and Globals.mgrNames.DelRole are still given
        // the role and its model before that.
        otherRoles.Remove(role);
        Games.Game.GetInstance().mySpriteManage.RemoveSprite(role);
        Globals.mgrNames.DelRole(role.Obj_Model);
        UnityEngine.Object.DestroyImmediate(role.Obj_Model);
    }

    public static void DestroyOtherRole(int id)
    {
        // Unknown ids are ignored.
        Role role = GameData.GetOtherPlayer(id);
        if (role != null)
        {
            DestroyOtherRole(role);
        }
    }

    //--------------------------------------------------------------------

    /// <summary>
    /// 根据队长id来获得指定1个其他队伍
    /// </summary>
    /// <param name="leaderId"></param>
    /// <returns></returns>
    public static Team GetOtherTeam(int leaderId)
    {
        // Teams are keyed by leader id; the first match is returned, or null if there is none.
        if (otherTeams != null)
        {
            for (int i = 0; i < otherTeams.Count; i++)
            {
                if (otherTeams[i].LeaderId == leaderId)
                {
                    return otherTeams[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 增加1个其他队伍到列表
    /// </summary>
    /// <param name="team"></param>
    public static void AddTeamToOtherTeam(Team team)
    {
        if (otherTeams == null)
        {
            otherTeams = new List<Team>();
        }
        // A second team with the same leader id is ignored.
        if (GetOtherTeam(team.LeaderId) == null)
        {
            otherTeams.Add(team);
        }
    }

    /// <summary>
    /// 销毁1个其他队伍，仓库移除
    /// </summary>
    /// <param name="team"></param>
    public static void DestroyOtherTeam(Team team)
    {
        // Only drops the list entry; unlike DestroyOtherRole, no scene objects are touched.
        // otherTeams must already exist.
        otherTeams.Remove(team);
    }

    public static void DestroyOtherTeam(int LeaderId)
    {
        Team team = GameData.GetOtherTeam(LeaderId);
        if (team != null)
        {
            DestroyOtherTeam(team);
        }
    }

    public static void ResetDataAtZeroPoint()
    {
        // Daily reset: clears the give counter and lets CopyMapUI and BuyUI reset their per-day
        // values on mainRole, which must be set.
        mainRole.curGiveCount = 0;

        CopyMapUI.ResetData(mainRole);

        //充值活动-重值为初始值
        BuyUI.ResetData(mainRole);
    }

    public static void ClearAll()
    {
        // stateUI 0 matches no screen code, so no screen counts as open afterwards.
        // MyTimeManager's timers are removed as well, including any registered by
        // SetOtherDataByJson, so that method must run again for the midnight reset to fire.
        stateUI = 0;
        MGRChat.Term();
        MainThreadHandler.Clear();
        MyTimeManager.GetInstance().RemoveAllTimes();
        FunctionModule.Clear();
        UI_RealTimeTalk.Clear();
    }

    /// <summary>
    /// 缩放粒子
    /// </summary>
    /// <param name="go"></param>
    /// <param name="scale"></param>
    public static void ScaleEffects(GameObject go, float scale)
    {
        // GetComponentsInChildren includes go's own ParticleSystem and skips inactive children.
        // Size and speed are multiplied in place: scale 2 turns size 0.5 into 1 and speed 3 into
        // 6, and a second call with 2 doubles them again.
        ParticleSystem[] particles = go.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem p in particles)
        {
            p.startSize *= scale;
            p.startSpeed *= scale;
        }
    }

    public static void OnMainRoleMove()
    {

        Globals.OCM.OnCameraUpdated(); // 更新观察的参考点，检测是否有物件的影响范围盖住了参考点
        Games.Game.GetInstance().minimap.OnPlayerPosChanged();
    }

    public static void OnStartLoadMap()
    {
        // Globals.OCM is notified before Globals.CME; OnEndLoadMap makes the matching OCM call
        // when loading finishes.
        Globals.OCM.OnStartLoadMap();
        Globals.CME.OnChangeMap();
    }

    public static void OnEndLoadMap()
    {
        Games.Game.GetInstance().minimap.OnPlayerPosChanged();
        List<GameObject> list_TeamMember = GetTeamMembers();
        for (int i = 0; i < list_TeamMember.Count; i++)
        {
            GameObject obj_TeamMemberModel = list_TeamMember[i];
            // Team models take the new map's ambient light through RoleShadow.UpdateSkinColor;
            // models without a RoleShadow are skipped.
            RoleShadow roleShadow = obj_TeamMemberModel.GetComponent<RoleShadow>();
            if (null != roleShadow)
            {
                roleShadow.UpdateSkinColor(RenderSettings.ambientLight);
            }
        }

        Globals.OCM.OnEndLoadMap();

        ParticleSystem[] ps = GameRoot.root_GameScene.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < ps.Length; i++)
        {
            // Every ParticleSystem under the game scene root gets one CTLParticleSystem. The null
            // check stops repeated map loads from adding a second component.
            if (null == ps[i].gameObject.GetComponent<CTLParticleSystem>())
            {
                ps[i].gameObject.AddComponent<CTLParticleSystem>();
            }
        }
    }

    // ----------------------------------------------------用户信息----------------------------------------------------

    /// <summary>
    /// 选择用户-输入缓存给与提示下拉列表选中的
    /// </summary>
    /// <param name="selectUserName"></param>
    /// <returns></returns>
    public static void SelectUser(string selectUserName)
    {
        if (userName_Arr != null)
        {
            for (int i = 0; i < userName_Arr.Length; i++)
            {
                // Case-sensitive match that stops at the first equal name. An unknown name leaves
                // userName and userPassWord unchanged, and a null selectUserName throws once the
                // list exists.
                if (selectUserName.Equals(userName_Arr[i]))
                {
                    userName = userName_Arr[i];
                    userPassWord = userPassWord_Arr[i];
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 设置用户信息
    /// </summary>
    /// <param name="userName"></param>
    /// <param name="userPassWord"></param>
    public static void SetUserInfo(string userName, string userPassWord)
    {
        try
        {
            // The parameters shadow the static fields of the same names, so this updates only the
            // remembered arrays, not the current userName and userPassWord. A null or empty name
            // is ignored and nothing is saved.
            if (!string.IsNullOrEmpty(userName))
            {
                int index = -1;
                if (userName_Arr != null)
                {
                    for (int i = 0; i < userName_Arr.Length; i++)
                    {
                        if (userName.Equals(userName_Arr[i]))
                        {
                            index = i;
                            break;
                        }
                    }
                }
                // For an existing name the password is replaced at the same index. A new name is
                // appended to both arrays through Tools.addToStrArr, so index i still pairs a name
                // with its password.
                if (index >= 0)
                {
                    //账号原本存在
                    userName_Arr[index] = userName;
                    userPassWord_Arr[index] = userPassWord;
                }
                else
                {
                    //账号原本不存在
                    userName_Arr = Tools.addToStrArr(userName_Arr, userName);
                    userPassWord_Arr = Tools.addToStrArr(userPassWord_Arr, userPassWord);
                }
                //保存数据
                SaveUserData();
            }
        }
        catch (Exception e)
        {
            // Errors are swallowed here and printed only when Print.isPrint is on.
            if (Print.isPrint)
            {
                Print.printException(e);
            }
        }
    }

    /// <summary>
    /// 保存用户数据
    /// </summary>
    public static void SaveUserData()
    {
        try
        {
            // The file is one JSON array: [current name, [[name, password], ...], music flag,
            // sound flag], with each flag written as 1 or 0, for example ["a", [["a", "p"]], 1,
            // 0]. LoadUserData reads the same positions, so the two methods must change together.
            List<object> list = JSON.MakeArray();
            list.Add(userName != null ? userName : string.Empty); //当前使用的用户名
            List<object> list_all = JSON.MakeArray();
            // With no remembered accounts an empty inner array is written, and a null current name
            // is written as an empty string.
            int len = userName_Arr != null ? userName_Arr.Length : 0; //登录过的用户名列表
            if (len > 0)
            {
                for (int i = 0; i < len; i++)
                {
                    List<object> list_tmp = JSON.MakeArray();
                    list_tmp.Add(userName_Arr[i]);
                    list_tmp.Add(userPassWord_Arr[i]);
                    list_all.Add(list_tmp);
                }
            }
            list.Add(list_all);
            list.Add(GameMusic.UserMusicSet ? 1 : 0);
            list.Add(GameMusic.UserSountSet ? 1 : 0);
            string str = JSON.ToJson(list, false);
            if (Print.isPrint)
            {
                Print.printString(TAG + "存入的用户名数据=" + userName);
            }

            // Always the same file name under Application.persistentDataPath, so there is one
            // record per device, not one per account.
            string tmpPath =
                Application.persistentDataPath + "/" + userRecordName;

            Tools.writeFileFromString(str, tmpPath);

        }
        catch (Exception e)
        {
            if (Print.isPrint)
            {
                Print.printException(e);
            }
        }
    }

    /// <summary>
    /// 读取用户数据
    /// </summary>
    public static void LoadUserData()
    {
        string tmpPath =
            Application.persistentDataPath + "/" + userRecordName;

        // No file means nothing has been remembered yet; all fields keep their current values.
        if (!File.Exists(tmpPath))
        {
            return;
        }

        try
        {
            string str = File.ReadAllText(tmpPath);

            if (!string.IsNullOrEmpty(str))
            {
                JSONObject jsonObject_all = JSON.Load(str);
                // Position 0 is the last account used.
                userName = jsonObject_all[0].ToString();
                if (Print.isPrint)
                {
                    Print.printString(TAG + "user_last=" + userName);
                }
                JSONObject jsonObject_all2 = jsonObject_all[1];
                // If the stored list is empty, the arrays keep whatever they held before.
                int len = jsonObject_all2 != null ? jsonObject_all2.Count : 0;
                if (len > 0)
                {
                    userName_Arr = new string[len];
                    userPassWord_Arr = new string[len];
                    for (int i = 0; i < len; i++)
                    {
                        JSONObject jsonObject = jsonObject_all2[i];
                        userName_Arr[i] = jsonObject[0].ToString();
                        userPassWord_Arr[i] = jsonObject[1].ToString();
                    }
                }
                if (Print.isPrint)
                {
                    Print.printArray(userName_Arr, TAG + "userName_Arr");
                }
                // Restores the password of the last used name from the list; if that name is not
                // listed, userPassWord stays unchanged. Afterwards the system-level music and
                // sound switches are turned on, and then the user's saved switches from positions
                // 2 and 3 are applied.
                if (!string.IsNullOrEmpty(userName) && userName_Arr != null)
                {
                    for (byte i = 0; i < userName_Arr.Length; i++)
                    {
                        if (userName.Equals(userName_Arr[i]))
                        {
                            userName = userName_Arr[i];
                            userPassWord = userPassWord_Arr[i];
                            break;
                        }
                    }
                }

                //系统限制关闭背景音乐
                GameMusic.SetMusicOnOffBySys(true);

                //系统限制关闭说话声音
                GameMusic.SetSoundOnOffBySys(true);

                //用户上次设置背景音乐
                GameMusic.SetMusicOnOffByUser((int)jsonObject_all[2] == 1);

                //用户上次设置说话声音
                GameMusic.SetSoundOnOffByUser((int)jsonObject_all[3] == 1);
            }
            else
            {
                if (Print.isPrint)
                {
                    Print.printString(TAG + "2读取用户名数据失败,数据为空！");
                }
            }
        }
        catch (Exception e)
        {
            // Content that does not fit the layout, such as missing positions, ends here and
            // leaves any fields already assigned as they are.
            if (Print.isPrint)
            {
                Print.printException(e);
            }
        }
    }

    // ----------------------------------------------------玩家信息----------------------------------------------------


    /// <summary>
    /// 保存游戏内数据
    /// </summary>
    public static void SaveUserRoleData()
    {
        try
        {
            // The layout is a one-element array holding Teach.SaveTeachData's result;
            // LoadUserRoleData passes element 0 back to Teach.LoadTeachData.
            List<object> list = JSON.MakeArray();
            list.Add(Teach.SaveTeachData());
            string str = JSON.ToJson(list, false);
            if (Print.isPrint)
            {
                Print.printString(TAG + "存入的某区角色的数据=" + str);
            }

            // There is one file per account, server name and role name, so the same role name on
            // another server or account gets its own file. userName, serverName and mainRole must
            // be set.
            string tmpPath =
                Application.persistentDataPath + "/" + userName + "_" + serverName + "_" + mainRole.Name;
            Tools.writeFileFromString(str, tmpPath);

        }
        catch (Exception e)
        {
            if (Print.isPrint)
            {
                Print.printException(e);
            }
        }
    }

    public static void LoadUserRoleData()
    {
        string tmpPath =
            Application.persistentDataPath + "/" + userName + "_" + serverName + "_" + mainRole.Name
            ;

        // Uses the same name pattern as SaveUserRoleData; with no file, the teaching data is left
        // as it is.
        if (!File.Exists(tmpPath))
        {
            return;
        }

        try
        {
            string str = File.ReadAllText(tmpPath);

            if (!string.IsNullOrEmpty(str))
            {
                JSONObject jsonObject_all = JSON.Load(str);
                //教学
                Teach.LoadTeachData(jsonObject_all[0]);
            }
            else
            {
                if (Print.isPrint)
                {
                    Print.printString(TAG + "2读取用户某区角色数据失败,数据为空！");
                }
            }
        }
        catch (Exception e)
        {
            if (Print.isPrint)
            {
                Print.printException(e);
            }
        }
    }


    //---------------------------------------聊天需要的资源-------------------------------------
    private static string GetCacheFilePath(string folder, string fileName)
    {
        string baseDir = Tools.GetResPathDirectoryInfo().Parent.FullName + "/cache/" + folder;
        string path = baseDir + "/" + fileName;
        string fullBase = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(path);
        // Both paths are resolved with Path.GetFullPath, and the unresolved path is returned only
        // if it lies inside baseDir; a fileName such as ../x resolves outside and gives null. The
        // separator appended to fullBase stops a sibling folder with the same prefix, such as
        // voice2, from passing the test.
        if (!fullPath.StartsWith(fullBase, StringComparison.Ordinal))
        {
            return null;
        }
        return path;
    }

    public static void SaveVoiceToCache(string fileName, byte[] binData)
    {
        string path = GetCacheFilePath("voice", fileName);
        // A rejected file name is dropped without writing anything.
        if (path == null)
        {
            return;
        }
        Tools.writeFileFromBytes(binData, path);
    }

    public static byte[] LoadVoiceFromCache(string fileName)
    {
        //从缓存里面读出录音
        string path = GetCacheFilePath("voice", fileName);
        // Returns null for a rejected file name, the same result a caller gets when there is
        // nothing to load.
        if (path == null)
        {
            return null;
        }
        return Tools.readFileToBytes(path);
    }

    public static void DownLoadVoice(string fileName, int playerId, NetBinaryListener netBinaryListener)
    {
        //下载语音
        string url = server_downLoadUrl + "/voice/" + playerId + "/" + fileName + ".dat";
        // The download sender is created and registered with MainThreadHandler only once, then
        // shared with DownLoadPic. Each call points it at a new address before sending.
        if (httpSender_DownLoad == null)
        {
            httpSender_DownLoad = new NetSender();
            MainThreadHandler.GetInstance().RegisterNetSender(httpSender_DownLoad);
        }
        // The URL is server_downLoadUrl, then /voice/, the player id and the file name with .dat
        // appended.
        httpSender_DownLoad.setServerAddress(url);
        httpSender_DownLoad.send(0, null, netBinaryListener, "从服务器上下载语音" + fileName, fileName, true, 4000);

    }

    public static void SavePicToCache(string fileName, byte[] binData)
    {
        string path = GetCacheFilePath("pic", fileName);
        if (path == null)
        {
            return;
        }
        Tools.writeFileFromBytes(binData, path);
    }

    public static byte[] LoadPicFromCache(string fileName)
    {
        //从缓存里面读出图片
        string path = GetCacheFilePath("pic", fileName);
        if (path == null)
        {
            return null;
        }
        return Tools.readFileToBytes(path);
    }

    public static void DownLoadPic(string url, NetBinaryListener netBinaryListener)
    {
        //下载图片
        if (httpSender_DownLoad == null)
        {
            httpSender_DownLoad = new NetSender();
            MainThreadHandler.GetInstance().RegisterNetSender(httpSender_DownLoad);
        }
        // Unlike DownLoadVoice, the caller passes the complete URL, which is set through
        // setAddressWithHttp.
        httpSender_DownLoad.setAddressWithHttp(url);
        httpSender_DownLoad.send(0, null, netBinaryListener, "从服务器上下载图片" + url, url, true, 4000);
    }
}
