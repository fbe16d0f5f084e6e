/// <summary>
/// Holds the numeric action codes for client requests as short constants, grouped in regions by
/// feature. The bracketed tags in region headers and comments name the module and the range of
/// codes set aside for it. The class has no state or methods; because the fields are const, their
/// values are compiled into every place that uses them.
/// </summary>
public class NetAct {
    #region 启动与更新 [s(1-100), st(101-150), usr(141-151), sys(121-135)]
    // 版本更新校验 [s]
    public const short ACT_VER_APK_CHECK = 101;		// APP版本
    public const short ACT_VER_RES_CHECK = 102;		// 资源版本
    public const short ACT_VER_GET_FULLRESPATH = 103;	// 获取下载资源外网完整路径
    public const short ACT_PLATFROM_OPENGAME = 104;	// 开启游戏

    // sys
    public const short ACT_GET_SYS_NOTICE = 122;			// 获取系统公告 [sys]

    // 玩家登陆校验 [st]
    // st
    public const short ACT_USER_REG = 141;			// 普通注册
    public const short ACT_USER_LOGIN = 142;			// 登录
    public const short ACT_USER_SHORTCUT_REG = 143;		// 快速注册
    public const short ACT_USER_MOBILE_FIND_PWD = 144;	// 手机找回密码
    public const short ACT_USER_EMAIL_FIND_PWD = 145;	// 邮箱找回密码
    public const short ACT_JUMP_CHECK = 146;	// 跳过校验
    #endregion

    #region 账号与角色 [usr(201-250), pla(301-350), pla(451-500), money(351-400), pla(401-450), song(451-500)]
    // usr
    public const short ACT_USER_ACTIVATE = 201;	// 玩家激活
    public const short ACT_USER_LOGOUT = 202;		// 玩家登出
    public const short ACT_SERVER_LIST = 203;		// 获取服务器列表
    public const short ACT_PLAYER_RANNAME = 204;	// 随机获取姓名

    // pla
    public const short ACT_PLAYER_CREATE = 301;		// 创建角色
    /// <summary>
    /// Role login and logout follow creation as 302 and 303; the daily reset and main-screen data
    /// continue the run at 306 and 307.
    /// </summary>
    public const short ACT_PLAYER_LOGIN = 302;		// 游戏角色登录
    public const short ACT_PLAYER_LOGOUT = 303;		// 游戏角色登出
    public const short ACT_PLAYER_UPD_OLSTATE = 304;	// 更新玩家在线状态
    public const short ACT_PLAYER_GET_SYSTIME = 305;	// 获取系统时间
    /// <summary>
    /// Its value, 351, lies outside the 301-307 run it is listed with. Codes are told apart only by
    /// value, so the order of declaration carries no meaning.
    /// </summary>
    public const short ACT_PLAYER_OPEN_FUNC = 351;	// 获取各种功能开启状态
    public const short ACT_PLAYER_RESET_DAYDATA = 306; // 每日数据自动刷新
    /// <summary>
    /// Shares its description with 306 but belongs to the 20000-and-up block used by the debug
    /// codes 20004, 20005 and 20012. These all stay below the short maximum of 32767, which any new
    /// code must also respect.
    /// </summary>
    public const short ACT_DEBUG_RESETDAYDATA = 20001; // 每日数据自动刷新
    public const short ACT_PLAYER_GETDATA = 307; // 主界面通用数据接口

    // money
    public const short ACT_PLAYER_RECHARGE = 401;	// 充值
    public const short ACT_PLAYER_BUY_TQ = 402;	// 购买铜钱

    // song
    public const short ACT_MESSAGE_STR_SEND = 451;		// 文本消息发送
    public const short ACT_MESSAGE_VOICE_SEND = 452;	// 语音消息发送
    public const short ACT_SET_RECEIVE_GAME_PUSH = 453; // 设置是否允许推送
    public const short ACT_MESSAGE_GET_VRID = 454;		// 获取语音消息ID

    #endregion

    #region 功能 [task(501-550), equip(551-600), fac(601-650), life(651-700), item(701-750), huoban(751-800), pet(801-850), welfare(1101-1150)]
    // task
    public const short ACT_TASK_ACCEPT = 501;			// 任务接受
    public const short ACT_TASK_FINISH = 502;			// 任务完成
    public const short ACT_TASK_GIVEUP = 503;			// 放弃任务
    /// <summary>
    /// Task gathering has its own code, distinct from the life-gather code 651 below.
    /// </summary>
    public const short ACT_TASK_GATHER = 504;			// 采集任务
    public const short ACT_TASK_DOING = 505;			// 进行中任务

    // equip
    public const short ACT_EQUIP_STRE = 551;		// 装备强化 ACT_EQUIP_STRENGTHEN
    public const short ACT_EQUIP_GEM_PUNCH = 552;	// 光源凿孔
	public const short ACT_EQUIP_GEM_MOSAIC = 553;	// 装备镶嵌
	public const short ACT_EQUIP_REMOVE_GEM = 554;	// 光源摘除
	public const short ACT_EQUIP_ATTACHED_SOUL = 555;	// 装备注魂
	public const short ACT_EQUIP_RECAST_ATTR = 556; // 装备注灵
	public const short ACT_EQUIP_RECAST_UNTIE_GRIDS = 557;	// 装备注灵解锁
	public const short ACT_EQUIP_UNBIND_EQUIP = 558;	// 装备解绑
	public const short ACT_EQUIP_DELETE_EXPIRED = 559;	// 删除过期装备
	public const short ACT_EQUIP_DELETE_ALL_EXPIRED = 560;	// 一键删除过期装备

    // fac
    public const short ACT_FAVO_GIVE_ITEM_TO_NPC = 601;		// 给NPC赠送物品
    public const short ACT_FAVO_OF_NPC = 602;				// 查看NPC的好感度

    // life
    public const short ACT_LIFE_GET_GATHER_ITEM = 651;	// 采集生活物品
    public const short ACT_LIFE_PROP_BLEND = 652;		// 配方合成物品
    public const short ACT_LIFE_MAKE_ITEM = 653;		// 生产领取
    public const short ACT_LIFE_ADD_ENERGY = 654;		// 生产加体力

    // item
    public const short ACT_PLA_ITEM_UNLOCKSPACE = 701;	// 解锁物品格子
    public const short ACT_ITEM_DISCARD = 751;			// 物品丢弃
    public const short ACT_ITEM_OPEN_GIFT = 752;		// 使用礼包
	public const short ACT_ITEM_USE_LOTTERY = 756;		// 使用彩票
	public const short ACT_ITEM_USEPICTURECARD = 758;	// 使用画卷
	public const short ACT_ITEM_MOVE = 753;				// 物品移动
	public const short ACT_ITEM_USECONSUME = 754;		// 使用消耗品
	public const short ACT_ITEM_USESKILLBOOK = 755;		// 仙缘急速学习

    // huoban
    public const short ACT_FRIEND_ADD = 801;			// 添加朋友
    public const short ACT_FRIEND_DELLTE = 802;			// 删除朋友
    public const short ACT_FRIEND_SEACHER = 803;		// 搜索朋友
    public const short ACT_FRIEND_GIVEFLOWER = 804;		// 送玫瑰花
    public const short ACT_FRIEND_GET_FLOWERLOG = 805;	// 送花日志记录
    public const short ACT_FRIEND_GET_ONLINE_PLA = 806;	// 获取在线玩家

    // pla 玩家照片
    public const short ACT_PLAYER_GET_PHOTOLIST = 851;		// 获取照片列表
    public const short ACT_PLAYER_UPLOAD_PHOTO = 852;		// 上传照片
    public const short ACT_PLAYER_DOWNLOAD_PHOTO = 853;		// 下载照片
    public const short ACT_PLAYER_UPDATE_PHOTO = 854;		// 更新修改照片
    public const short ACT_PLAYER_UPDATE_PHOTONOTE = 855;	// 更新修改照片备注
    public const short ACT_PLAYER_DELETE_PHOTO = 856;		// 删除照片
    #endregion

    #region 商业 [shop(901-950), mall(951-1000)]
    // shop
    public const short ACT_SHOP_BUY_ITEM = 901;	// 商店中买物品
    public const short ACT_SHOP_SELL_ITEM = 902;	// 出售物品
    public const short ACT_SHOP_BUY_BACK = 903;	// 从回收还原

    // mall
    public const short ACT_MALL_BUY_ITEM = 951;	// 商场中买物品
    public const short ACT_MALL_PRESENT = 952;	// 赠送商场中的物品
    public const short ACT_MALL_DISCOUNT = 953;	// 活动打折优惠购买物品
    public const short ACT_MALL_GROUPON = 954;	// 商城团购界面的购买功能
    public const short ACT_MALL_SCORE = 955;	// 商城积分栏购买功能
    public const short ACT_MALL_HOTSELL = 956;	// 商城人气购买界面
    #endregion

    #region 宠物 [pet(1001-1050)]
    // pet
    public const short ACT_PET_PROPADD = 1001;	// 宠物属性分配
    public const short ACT_PET_RENAME = 1002;	// 宠物改名
    public const short ACT_PET_CHANGEPERSONALITY = 1003;	// 宠物改性格 
    public const short ACT_PET_RAISE = 1004;		// 宠物培养
    public const short ACT_PET_UNLOCKSKILLBOX = 1005;	// 宠物解锁技能格子
    public const short ACT_PET_LOADSKILL = 1006;	// 宠物装载技能
    public const short ACT_PET_UPSKILL = 1007;	// 宠物技能升级
    public const short ACT_PET_TRANSFORMSKILLINBAG = 1008;	// 宠物技能书转移
    public const short ACT_PET_EQUIP = 1009;		// 宠物装备装备
    public const short ACT_PET_UNFIXEQUIP = 1010;	// 宠物装备卸下
    public const short ACT_PET_STRENEQUIP = 1011;	// 宠物装备强化
    public const short ACT_PET_UNBINDING = 1012;	// 宠物解绑
    public const short ACT_PET_INTEGRATE = 1013;	// 宠物融合
    public const short ACT_PET_CULTIVATE = 1014;	// 宠物进阶

    public const short ACT_PET_UNFIXSKILL = 1015;	// 宠物技能卸下
    public const short ACT_PET_WORSHIP = 1016;	// 宠物拜师

    public const short ACT_PET_OBTAINONE = 1017;	// 宠物得到一个
    public const short ACT_PET_TRANSFORMSKILLINZONE = 1018;	// 宠物技能区转移
    public const short ACT_PET_EXCHANGEPET = 1019;	// 宠物位子交换
    public const short ACT_PET_EXTRACTCARD = 1020;	// 玩家抽取宠物卡或宠物装备卡
    /// <summary>
    /// The numbering resumes at 1022 for multi-obtain and skill swaps; the pet-equipment codes then
    /// follow from 1025.
    /// </summary>
    public const short ACT_PET_OBTAINMULTI = 1022;	// 宠物得到多个
    public const short ACT_PET_EXCHANGESKILL = 1023;	// 宠物技能位子交换
    public const short ACT_PET_TRANSFORMALLINZONE = 1024;	// 宠物技能区一键转化

    public const short ACT_PETEQUIP_EXCHANGEEQUIP = 1025;	// 宠物装备位子交换
    public const short ACT_PETEQUIP_OBTAIN = 1026;	//宠物装备得到一件
    public const short ACT_PETEQUIP_OBTAINONE = 1027;	//宠物装备得到多件
    public const short ACT_PET_TRANSFORMEQUIPINZONE = 1028;	//宠物装备区内一键转化
    public const short ACT_PETEQUIP_TRANSFORMEQUIPINBAG = 1029;	//宠物装备背包与装备区一键转化
    public const short ACT_PETEQUIP_TRANSFORMALLINZONE = 1030;	//宠物装备区内一键转化
    public const short ACT_PETEQUIP_OBTAINMULTI = 1031;		//宠物装备得到多件

    /// <summary>
    /// These three codes come after 1031 in value. The pet auction at 1032 is declared after them,
    /// and ACT_PET_ABANDON ends the block at 1036.
    /// </summary>
    public const short ACT_PLAPET_RECORD			= 1033;		//玩家宠物图鉴信息
    public const short ACT_PET_UNLOCKEQUIPBOX		= 1034;		//解锁宠物装备格子
    public const short ACT_PET_RESETADDPOINT		= 1035;		//重置我的宠物的20属性分配点

    public const short ACT_PET_ACUTION				= 1032;		// 宠物寄卖
    public const short ACT_PET_ABANDON				= 1036;		// 放逐宠物
    #endregion


    #region 福利
    // pla
    public const short ACT_PLA_WELFARE_CHECKIN				= 1101;		// 玩家签到
    public const short ACT_PLA_WELFARE_GETCHECKINAWARD		= 1102;		// 玩家领取连续签到礼包物品
    public const short ACT_PLA_WELFARE_GETLIVENESSAWARD		= 1103;		// 玩家领取活跃度奖励
    public const short ACT_PLA_WELFARE_GETPROCESSAWARD		= 1104;		// 玩家领取进度奖励
    #endregion


    #region 家园
    /// <summary>
    /// The first seven homeland codes, 1201 to 1207, carry no descriptions; the names are the only
    /// guide to each action.
    /// </summary>
    public const short ACT_HOMELAND_PUTIN = 1201;
    public const short ACT_HOMELAND_TAKEOUT = 1202;
    public const short ACT_HOMELAND_UPBUILDINGLV = 1203;
    public const short ACT_HOMELAND_UPLV = 1204;
    public const short ACT_HOMELAND_EXCHANGEITEM = 1205;
    public const short ACT_HOMELAND_REFINE = 1206;
    public const short ACT_HOMELAND_SCOREEXCHANGE = 1207;

    // 实事处理请求
    public const short ACT_HOMELAND_GETFRIENDATA = 1208;    // 获得朋友家园数据

    /// <summary>
    /// Training, work and exploration each get a consecutive block: start, claim and interrupt,
    /// with an instant finish for training and work only. They run 1209-1212, 1213-1216 and
    /// 1217-1219.
    /// </summary>
    public const short ACT_HOMELAND_TRAIN = 1209;		// 开始特训
    public const short ACT_HOMELAND_TRAIN_OBTAIN = 1210;	// 领取特训奖励
    public const short ACT_HOMELAND_TRAIN_INTERRUPT = 1211;	// 中断特训
    public const short ACT_HOMELAND_TRAIN_AWAKE = 1212;	// 特训急速完成

    public const short ACT_HOMELAND_WORK = 1213;		// 开始工作
    public const short ACT_HOMELAND_WORK_OBTAIN = 1214;	// 领取工作奖励
    public const short ACT_HOMELAND_WORK_INTERRUPT = 1215;	// 中断工作
    public const short ACT_HOMELAND_WORK_AWAKE = 1216;	// 工作急速完成

    public const short ACT_HOMELAND_EXPLORE = 1217;		// 开始探索
    public const short ACT_HOMELAND_EXPLORE_OBTAIN = 1218;	// 领取探索奖励
    public const short ACT_HOMELAND_EXPLORE_INTERRUPT = 1219;	// 中断探索

    /// <summary>
    /// The farm actions continue from 1220; watering and the remaining-time request follow later at
    /// 1228 and 1229.
    /// </summary>
    public const short ACT_HOMELAND_FARM_PLANT = 1220;	// 农场播种
    public const short ACT_HOMELAND_FARM_HARVEST = 1221;	// 农场收获
    public const short ACT_HOMELAND_FARM_WEED = 1222;	// 农场除草
    public const short ACT_HOMELAND_FARM_AWAKE = 1223;	// 农场播种急速完成

    /// <summary>
    /// These two use the PLAHOMELAND prefix but keep the same run of homeland values, 1224 and
    /// 1225.
    /// </summary>
    public const short ACT_PLAHOMELAND_ADDPP		= 1224;	//家园内家固属性分配
    public const short ACT_PLAHOMELAND_ADDAP		= 1225;	//家园内攻击属性分配
    public const short ACT_HOMELAND_UPPLANT			= 1226;			// 升级种植点

	public const short ACT_HOMELAND_OPENPROBOX		= 1227;			// 开宝箱
	public const short ACT_HOMELAND_FARM_WATER 		= 1228;	// 花园浇水

	public const short ACT_HOMELAND_FARM_OPERATE  = 1229;  // 剩余时间

    /// <summary>
    /// 1230 is the last homeland code and the highest value in this region.
    /// </summary>
    public const short ACT_HOMELAND_GETALLOPERATE  = 1230;  // 直接请求时间

    #endregion


    #region 安全 [safe(1251-1300)]
    // safe
    public const short ACT_USER_BIND_CARD = 1251;			// 绑定身份证
    public const short ACT_USER_GET_MOBILE_VALIDNUM = 1252;		// 获取手机验证码
    public const short ACT_USER_BIND_MOBILE = 1253;			// 绑定手机
    public const short ACT_USER_BIND_EMAIL = 1254;			// 绑定邮箱
    public const short ACT_USER_MODIFY_PWD = 1255;			// 更改密码
    public const short ACT_USER_GET_SAFETYBIND_STATE = 1256;	// 获取账号安全绑定状态
    #endregion

    #region 礼包 [gift(1301-1350)]
    // gift
    public const short ACT_GIFT_STOR_CAN_RECEIVE = 1301;	// 尚可领取次数上限
    public const short ACT_GIFT_STOR_GET_GIFT_AWARD = 1302;	// 玩家领取礼包奖励
    #endregion

    #region 申请返币 [welfareuser(1351-1400)]
    // welfareuser
    public const short ACT_WELFAREUSER_ISSUE_COIN = 1351;	// 渠道用户发放
    #endregion

    #region 分享 [share(1401-1450)]
    // share
    public const short ACT_SHARE_SAVE = 1401;	// 分享保存
    public const short ACT_CHANGEVALUE = 1402;	// 改变K值
    #endregion

    #region 角色 [role(1451-1500), roleskill(2301-2350)]
    // role
    public const short ACT_ROLE_ADDPOINT = 1451;	// 角色属性分配
    public const short ACT_ROLE_PUT_ON = 1452;		// 角色装备穿上
    public const short ACT_ROLE_PUT_OFF = 1453;		// 角色装备脱下
    public const short ACT_ROLE_SHORTCUT_RESET_POINT = 1454;	// 角色一键重置属性点

    // title
    public const short ACT_TITLE_SET = 1501;	// 角色佩戴或脱下称号

    // roleskill
    public const short ACT_ROLESKILL_UPG = 2301;	// 角色技能升级
    public const short ACT_ROLESKILL_ACCE = 2302;	// 角色技能加速升级
    public const short ACT_ROLESKILL_FINISH = 2303;	// 角色完成技能升级
    public const short ACT_ROLESKILL_STUDY = 2304;	// 角色研修技能
    #endregion

    #region 场景 [s/scene(1551-1600)]
    // s
    public const short ACT_SCENE_CHANGE = 1551;		// 场景切换 [s]
    /// <summary>
    /// A debug code placed among the scene codes; its value puts it with the 20000-and-up debug
    /// block.
    /// </summary>
    public const short ACT_DEBUG_GOTO_CITY = 20004; // 快速去城市 [s]
    public const short ACT_SCENE_RAN_BATTLE = 1552;	// 场景中开始随机战斗 [s]
    public const short ACT_SCENE_STORY_BATTLE = 1553;// 场景中开始剧情战斗 [s]
    public const short ACT_SCENE_CONVEY = 1554;		// 场景传送 [s]
    public const short ACT_SCENE_RECOVER_BATTLE = 1555;	// 战斗恢复 [s]
    public const short ACT_SCENE_AUTO_RAN_BATTLE = 1556;	// 场景中开始随机战斗(自动巡逻) [s]
    public const short ACT_SCENE_MOVE = 1557;		// 角色移动 [scene]
    public const short ACT_SCENE_GET_PLALIST = 1558;	// 查看当前场景玩家列表 [scene]
    public const short ACT_SCENE_UPD_POS = 1559;		// 场景位置坐标同步 [scene]
    #endregion

    #region 邮件 [s/mail(1601-1650)]
    // mail
    public const short ACT_MAIL_SEND = 1601;			// 邮件发送
    public const short ACT_MAIL_GET_CONTENT = 1602;		// 获得邮件内容
    public const short ACT_MAIL_EXTRACT_ADJUNCT = 1603;	// 提取邮件附件
    public const short ACT_MAIL_DEL = 1604;				// 删除邮件
    public const short ACT_MAIL_SHORTCUT_DEL = 1605;	// 快捷删除邮件
    #endregion

    #region 游戏事件 [mapevent(1651-1700)]
    // mapevent
    public const short ACT_EVENT_DO = 1651;		// 进行事件
    public const short ACT_EVENT_FINISH = 1652;	// 完成事件
    #endregion

    #region 阵型 [formation(1951-2000)]
    // formation
    public const short ACT_FORMATION_ADJUST = 1951;	// 阵型调整

    // dpshop
    public const short ACT_DPSHOP_BUYITEM = 2101;
    #endregion

    #region 势力相关 [fac(1751-2050)]
    // fac
    public const short ACT_FACTION_CREATE = 1751;	// 申请创建势力
    public const short ACT_FACTION_APPLY = 1752;	// 申请加入势力

    public const short ACT_FACTION_REVOCATION_APPLY = 1753;	// 撤销申请加入势力记录
    public const short ACT_FACTION_PROCESS_APPLY = 1754;	// 处理势力加入申请

    public const short ACT_FACTION_UPD_INFO = 1755;	// 更新势力设置信息

    public const short ACT_FACTION_EXIT = 1759;		// 脱离势力

    public const short ACT_FACTION_ADJUSET_POSITION = 1757;	// 调整他人势力职位
    public const short ACT_FACTION_SHANRANG = 1760;	// 势力帮主职位禅让

    /// <summary>
    /// Impeachment takes 1770, after the scene entry and exit codes 1768 and 1769 in value but
    /// before them in the listing.
    /// </summary>
    public const short ACT_FACTION_IMPEACH = 1770;	// 弹劾势力会长

    public const short ACT_FACTION_REMOVE_MEMBER = 1758;	// 踢人

    public const short ACT_FACTION_GETLIST = 1762;	// 势力列表
    public const short ACT_FACTION_GETDATA = 1763;	// 势力数据
    public const short ACT_FACTION_SEARCH = 1766;	// 查找势力
    public const short ACT_FACTION_GETRANKING = 1764;	// 排行榜
    public const short ACT_FACTION_GETRANKING2 = 1765;	// 排行榜

    public const short ACT_FACTION_INTOMAP = 1768;	// 进入势力场景
    public const short ACT_FACTION_LEAVEMAP = 1769;	// 离开势力场景

    public const short ACT_FACTION_CALL = 1771;	// 势力景凡召唤

    // 玩家与势力 [pla(1801-1850)]
    public const short ACT_PLAFAC_GETLIVENESSAWARD = 1801;	// 玩家领取势力相关活跃度奖励
    public const short ACT_PLAFAC_GETWELFAREAWARD = 1802;	// 玩家领取势力相关福利
    public const short ACT_PLAFAC_REFRESH = 1803;	// 玩家刷新势力属性加成奖励
    public const short ACT_PLAFAC_CHALLENGE = 1804;	// 玩家挑战势力副本
    public const short ACT_PLAFAC_WISH = 1805;	// 玩家许愿
    public const short ACT_PLAFAC_HONE = 1806;	// 玩家参拜势力

    // buinding 势力建筑 [fac(1851-1900)]
    public const short ACT_FACTIONBUILDING_UPBUILDING = 1851;	// 势力建筑升级
    public const short ACT_FACSKILL_UPSKILL = 1852;	// 势力建筑技能升级



    // 势力商店 [shop(1901-1950)]
    public const short ACT_FAC_SHOP_GET_ITEM = 1901;	// 进入势力商店
    public const short ACT_FAC_SHOP_BUY_ITEM = 1902;	// 势力商店中买物品

    // fac
    public const short ACT_ACCEPT_FAC_TASK = 2451;		// 接受势力任务
    public const short ACT_FINISH_FAC_TASK = 2452;		// 完成势力任务
    public const short ACT_GIVEUP_FAC_TASK = 2453;		// 放弃势力任务
    public const short ACT_GET_FAC_TASK_LIST = 2454;	// 拉取任务界面
    public const short ACT_FAC_TASK_REFRESH = 2455; // 势力任务刷新
    #endregion

    #region 势力 科技相关 [fac(2501-2550)]
    /// <summary>
    /// The exam codes run 2501, 2502, 2503, 2505 and 2506.
    /// </summary>
    public const short ACT_FAC_TOPIC_JOIN = 2501;	// 参加一期科举答题
    public const short ACT_FAC_TOPIC_GET_TOPIC = 2502;	// 请求科举答题题目
    public const short ACT_FAC_TOPIC_ANSWER = 2503;	// 提交科举答题答案
    public const short ACT_FAC_TOPIC_FAC_RINKING = 2505;	// 势力科举排行
    public const short ACT_FAC_TOPIC_PLA_RINKING = 2506;	// 玩家科举个人排行
    #endregion

    #region 排行相关 [fac(2051-2100)]
    // fac
    public const short ACT_RANKING_PLA_LV = 2051;// 等级排行
    public const short ACT_RANKING_PLA_JJPOINT = 2052;	// 竞技场积分排行
    public const short ACT_RANKING_PLA_JJCSCORE = 2054;	// 竞技场战功排行
    #endregion

    #region 组队 [fac(2001-2050)]
    // team
    public const short ACT_TEAM_CREATE = 2001;	// 创建队伍
    public const short ACT_TEAM_INVITE = 2002;	// 邀请队员
    public const short ACT_TEAM_PROCESS_INVITE = 2003;	// 处理邀请
    public const short ACT_TEAM_APPLY = 2004;	// 申请入队
    public const short ACT_TEAM_PROCESS_APPLY = 2005;	// 处理申请
    public const short ACT_TEAM_SET_LEADER = 2006;	// 设置队长
    public const short ACT_TEAM_REMOVE_MEM = 2007;	// 移除队员
    public const short ACT_TEAM_LEAVE = 2008;	// 离开队伍
    public const short ACT_TEAM_DISMISS = 2009;	// 解散队伍
    public const short ACT_TEAM_GET_LIST = 2010;	// 获取队伍列表
    public const short ACT_TEAM_GET_INVITE_LIST = 2011;	// 获取被邀请列表
    #endregion

    #region 虎虎生威 [liveact(2201-2250)]
    // dlive
    public const short ACT_FLOWER_GUESS_STAKE = 2202;		// 押注
    public const short ACT_FLOWER_GUESS_GETAWARD = 2203;	// 领取押注返还的奖励
    public const short ACT_FLOWER_GUESS_GET_TOTALSTAKE = 2204;	// 获取全服总押注数
    public const short ACT_FLOWER_GUESS_GET_RESULT = 2205;	// 确认抢夺结果
    #endregion
    #region 无尽试炼 [plaendless(2251-2300)]
    // plaendless
    public const short ACT_PLAENDLESS_CHA = 2251;	// 挑战无尽试炼
    public const short ACT_PLAENDLESS_SWEEP = 2252;	// 扫荡无尽试炼
    public const short ACT_PLAENDLESS_RESET = 2253;	// 重置无尽试炼
    public const short ACT_PLAENDLESS_GETRANK = 2254;// 得到无尽试炼排名

    #endregion

    #region 日常BOSS [dailyboss(2351-2400)]
    // dailyboss
    public const short ACT_DAILYBOSS_BATTLE = 2351;
    #endregion

    #region 玩家抽奖 [pladraw(2401-2450)]
    // pladraw
    public const short ACT_PLADRAW_FREE = 2401;   // 免费抽卡
    public const short ACT_PLADRAW_ONE = 2402;   // 玩家抽奖一次（钻石、铜钱）
    public const short ACT_PLADRAW_MULTI = 2403;   // 玩家抽奖十次（钻石、铜钱）
    public const short ACT_PLADRAW_OBTAINONE = 2404;   // 玩家得到1个随机物品
    public const short ACT_PLADRAW_OBTAINMULTI = 2405;   // 玩家得到多个随机物品
    #endregion


    #region 宝石 [pla(2601-2700)]
    /// <summary>
    /// Gem stuff purchase, grid unlock, refresh and extraction use 2601 to 2604.
    /// </summary>
    public const short ACT_PLA_GEM_BUY_STUFF = 2601;	    //购买原石
    public const short ACT_PLA_GEM_UNLOCK_GRID = 2602;	    //解锁原石领取格
    public const short ACT_PLA_GEM_REGRESH_STUFF = 2603;    //刷新原石
    public const short ACT_PLA_GEM_EXTRACT = 2604;	        //领取原石
    #endregion

    #region 任务
    /// <summary>
    /// The loop-task codes 2651-2655 mirror the accept, finish, give-up and doing order of the
    /// 501-505 task codes, and add a finish-all code.
    /// </summary>
    public const short ACT_ORA_LOOP_ACCEPT_TASK = 2651;			// 任务接受
    public const short ACT_ORA_LOOP_FINISH_TASK = 2652;			// 任务完成
    public const short ACT_ORA_LOOP_GIVEUP_TASK = 2653;			// 放弃任务
    public const short ACT_ORA_LOOP_DOING_TASK = 2654;			// 进行中任务
    public const short ACT_ORA_LOOP_FINISH_ALL_TASK = 2655;		// 轮回任务直接完成
    #endregion


    #region 挂机相关 [pla(2701-2800)]
    /// <summary>
    /// The idle-battle start is the only code in 2701-2800.
    /// </summary>
    public const short ACT_CONF_BATTLE = 2701;	// 挂机启动战斗
    #endregion

    #region 竞技场匹配相关 (2751-2770)
    // 王者竞技
    public const short ACT_JJC_MATCH_TO = 2751;    //参加竞技场
    public const short ACT_JJC_MATCH_CANCEL = 2752;    //取消参加竞技场
    public const short ACT_JJC_KING_PREPARE = 2753;    //王者竞技准备
    public const short ACT_JJC_KING_CANCEL = 2754;    //取消王者竞技准备

    // 自由竞技
    public const short ACT_JJC_FREE_JOIN = 2758;		// 用户参加自由竞技	
    public const short ACT_JJC_FREE_EXIT = 2759;		// 用户退出自由竞技
    public const short ACT_JJC_FREE_CREATEROOM = 2760;		// 用户创建竞技场房间
    public const short ACT_JJC_FREE_INTOROOM = 2761;		// 用户进入竞技场房间
    public const short ACT_JJC_FREE_LEAVEROOM = 2762;		// 用户离开竞技场房间
    public const short ACT_JJC_FREE_REMOVE = 2763;		// 房主将用户踢出竞技场房间
    public const short ACT_JJC_FREE_PREPARE = 2764;		// 用户准备
    public const short ACT_JJC_FREE_CANCEL = 2765;		// 用户取消准备
    public const short ACT_JJC_FREE_CHANGE_POS = 2766;		// 房主替换用户位置
    public const short ACT_JJC_FREE_TOBATTLE = 2767;		// 房主将用户移到对阵点
    public const short ACT_JJC_FREE_GET_ROOMLIST = 2768;		// 获取竞技场房间列表
    public const short ACT_JJC_FREE_SEARCH_ROOM = 2769;		    // 查找竞技场房间
    public const short ACT_JJC_FREE_GET_ROOMDATA = 2770;		// 获取竞技场房间信息
    public const short ACT_JJC_FREE_CHANGEPWD = 2771;		// 房主修改竞技场房间密码
    #endregion

    #region 拍卖
    /// <summary>
    /// The auction codes run 2801 to 2807, with the item-auction code 757 declared between 2806 and
    /// 2807.
    /// </summary>
    public const short ACT_AUCTION_FILTRATE = 2801;
    public const short ACT_AUCTION_BID = 2802;
    public const short ACT_AUCTION_FIEXDBUY = 2803;
    public const short ACT_AUCTION_GET_MYLIST = 2804;
    public const short ACT_AUCTION_STOW = 2805;
    public const short ACT_AUCTION_CANCELSTOW = 2806;
    public const short ACT_ITEM_AUCTION = 757;
    public const short ACT_AUCTION_GET_ITEMDATA = 2807;
    #endregion



    #region 副本
    /// <summary>
    /// The copy-map room and play codes use 2852 to 2878. ACT_COPYMAP_NEXTLAYER, 2865, is the
    /// request for the next layer.
    /// </summary>
    public const short ACT_COPYMAP_JOIN = 2852;		// 用户参加副本模式
    public const short ACT_COPYMAP_EXIT = 2853;		// 用户退出副本模式
    public const short ACT_COPYMAP_CREATEROOM = 2854;		// 用户创建副本房间
    public const short ACT_COPYMAP_INTOROOM = 2855;		// 用户进入副本房间
    public const short ACT_COPYMAP_LEAVEROOM = 2856;		// 用户离开副本房间
    public const short ACT_COPYMAP_REMOVE = 2857;		// 房主将用户踢出副本房间
    public const short ACT_COPYMAP_PREPARE = 2858;		// 用户准备
    public const short ACT_COPYMAP_CANCEL = 2859;		// 用户取消准备
    public const short ACT_COPYMAP_CHANGE_POS = 2860;		// 房主替换用户位置
    public const short ACT_COPYMAP_GET_ROOMLIST = 2861;		// 获取副本房间列表
    public const short ACT_COPYMAP_SEARCH_ROOM = 2862;		// 查找副本房间
    public const short ACT_COPYMAP_GET_ROOMDATA = 2863;		// 获取副本房间信息
    public const short ACT_COPYMAP_INTOCOPYMAP = 2864;		// 进入副本
    public const short ACT_COPYMAP_NEXTLAYER = 2865;		// 进入副本下一层
    public const short ACT_COPYMAP_LEAVECOPYMAP = 2866;		// 离开副本
    public const short ACT_COPYMAP_RANDOMBATTLE = 2867;		// 随机战斗
    public const short ACT_COPYMAP_STORYBATTLE = 2868;		// 剧情战斗
    public const short ACT_COPYMAP_CHANGEPWD = 2869;		// 房主修改副本房间密码
    public const short ACT_COPYMAP_LOTTERY = 2870;		// 进入推选界面
    public const short ACT_COPYMAP_EXIT_LOTTERY = 2871;		// 退出推选界面
    public const short ACT_COPYMAP_MOVE = 2872;		// 移动
    public const short ACT_COPYMAP_ALERT_PREPARE = 2873;		// 弹出准备界面
    public const short ACT_COPYMAP_INVITE = 2874;		// 邀请势力好友
    public const short ACT_COPYMAP_VIGOR = 2875;		// 精力修改
    public const short ACT_COPYMAP_RESET_PASS = 2876;		// 重置当前通过层

    /// <summary>
    /// Vigor purchase and the recommended-partner room extend the copy-map block to 2877 and 2878.
    /// </summary>
    public const short ACT_COPYMAP_BUY_VIGOR = 2877;		// 购买物品
    public const short ACT_COPYMAP_CREATEROOM2 = 2878;		// 推荐伙伴进入的房间
    #endregion

    #region 补充
    /// <summary>
    /// Money and fatigue supply use 2901 to 2903.
    /// </summary>
    public const short ACT_SUPPLY_BUY_MONEY = 2901;		// 购买铜钱
    public const short ACT_SUPPLY_BUY_FATIGUE = 2902;		// 购买体力
    public const short ACT_SUPPLY_FIND_FATIGUE = 2903;		// 找回体力
    #endregion
    #region 离线挂机
    /// <summary>
    /// The only offline idle code, 2951.
    /// </summary>
    public const short ACT_OFFLINE_GETEXP = 2951;		// 离线挂机领取经验
    #endregion

    #region 礼金码
    /// <summary>
    /// The gift-code redemption, 3101, is the highest value outside the debug block.
    /// </summary>
    public const short ACT_GIFTCODE_GET = 3101;		// 使用礼金码
    #endregion

    #region 测试正式环境数据
    /// <summary>
    /// These debug codes share the 20000-and-up block with 20001 and 20004, declared earlier.
    /// </summary>
    public const short ACT_DEBUG_GET_PLA_INFO = 20005; // 获取玩家信息

    public const short ACT_DEBUG_PVP = 20012;  // 调试pvp
    #endregion
};
