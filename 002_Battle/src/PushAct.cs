/*
 * Push action codes as short constants, grouped by hundreds for each game feature: system,
 * messages, players, mall, friends, factions, teams, mini games, bosses, arena, auction, copy maps
 * and scenes. Each value here is distinct, and all fit well within the short range. The class
 * holds only constants and no logic.
 */
using UnityEngine;

public class PushAct{
	public const short ACT_CONNECT_SERVER		= 1;		// 和服务器连接成功
	/// <summary>
	/// The two codes in this block that are below zero, -1 and -2, sit apart from every server push
	/// code, all of which are positive.
	/// </summary>
	public const short ACT_SERVER_EX			= -2;		// 和服务器连接异常，注意，该异常不能取消
	public const short ACT_ONLINE				= -1;		// 自己上线
	
	/// <summary>
	/// System codes occupy 102 to 104.
	/// </summary>
	public const short ACT_SYS_BEOFFLINE 		= 102;		// 系统提示，被玩家挤下线 
	public const short ACT_SYS_BEEXIT			= 103;		// 系统关闭通知
	public const short ACT_SYS_INFORM           = 104;      // 系统通知
	
	/// <summary>
	/// Message codes occupy 151 to 153.
	/// </summary>
	public const short ACT_MESSAGE_RECEIVE 		= 151;		// 系统通知，私聊消息收到
	public const short ACT_MESSAGE_GAMEPUSH		= 152;		// 系统通知，GAMEPUSH 消息
	public const short ACT_MESSAGE_TOP			= 153;		// 系统通知，顶部单行滚动通知
	
	/// <summary>
	/// Player codes occupy 201 to 208.
	/// </summary>
	public const short ACT_PLAYER_ONLINE		= 201;		// 有玩家上线
	public const short ACT_PLAYER_OFFLINE		= 202;		// 有玩家下线
	public const short ACT_PLAYER_ANSWER		= 203;		// 新的问答
	public const short ACT_ICON_FLASH			= 204;		// 图标闪烁[充值，点赞]
	public const short ACT_PLAYER_RECHARGE		= 205;		// 玩家充值
	public const short ACT_PLAYER_BUY_TQ		= 206;		// 通知玩家 天庭主神令是否购买
	public const short ACT_PLAYER_CHANGEVALUE   = 207;      // 玩家资源变动

    public const short ACT_CAN_GET_GIFT = 208;              // 可以领取活动礼包了

	/// <summary>
	/// Mall codes occupy 251 to 255.
	/// </summary>
	public const short ACT_MALL_GROUPONAM		= 251;		// 新通知，新的团购活动
	public const short ACT_MALL_HOTSELLAM		= 252;		// 新通知，新的热卖商品
	public const short ACT_MALL_GROUPONAC		= 253;		// 团购商品新购买通知
	public const short ACT_MALL_UPDHOTSTR		= 254;		// 热卖商品新购买通知
	public const short ACT_MALL_UPDNOTICE	 	= 255;		// 商城新的公告信息
	
	/// <summary>
	/// Friend codes start at 301, and mail has its own block at 351.
	/// </summary>
	public const short ACT_FRIEND_ADD			= 301;		// 有玩家添加你为好友
	public const short ACT_FRIEND_DELETE		= 302;		// 有玩家删除你好友
	public const short ACT_FRIEND_GIVEFLOWER	= 303;		// 有玩家赠花
	public const short ACT_MAIL_RECEIVER		= 351;		// 有玩家回复
	
	/// <summary>
	/// Faction codes occupy 401 to 427, with 405, 414, 415, 420, 425 and 426 unused here; a new
	/// faction code should take a number that no constant uses.
	/// </summary>
	public const short ACT_FACTION_APPLY		= 401;		// 有玩家申请加入您的帮派
	public const short ACT_FACTION_REVOCATION_APPLY	= 402;  // 申请人 被申请 加入帮派的帮派撤销
	public const short ACT_FACTION_PROCESS_APPLY	= 403;	// 申请人 自己在别的帮派申请时，被别的帮派处理掉  agree refuse remove
	public const short ACT_FACTION_UPD_INFO			= 404;	// 帮派修改数据信息
	public const short ACT_FACTION_ADJUSET_POSITION = 406;  // 帮派调整自己的职位
	public const short ACT_FACTION_REMOVE_MEMBER    = 407;  // 帮派踢掉一个成员
	public const short ACT_FACTION_EXIT             = 408;  // 成员退出帮派
	public const short ACT_FACTION_SHANRANG         = 409;  // 帮主禅让
	public const short ACT_FACTION_DISMISS          = 410;  // 解散  
	public const short ACT_FACTION_AGREE_APPLY		= 411;	// 帮派接受一个玩家的请求
	public const short ACT_FACTION_REFUSE_APPLY		= 412;	// 帮派拒绝一个玩家的请求
	public const short ACT_FACTION_BEREMOVE			= 413;	// 玩家被逐出帮派
	public const short ACT_FAC_IMPEACH				= 416; // 弹劾帮主客户端推送
	public const short ACT_FACTION_ADDEXP           = 417;   // 帮派增加经验  
	public const short ACT_FACTION_BUILDING_UP      = 418;   // 帮派建筑升级
	public const short ACT_FACTION_ADDLIVENESS      = 419;   // 个人的活跃度增加  
	public const short ACT_FACTION_LOG              = 421;   // 帮派新的日志记录
	public const short ACT_FACTION_CALL             = 422;   // 有玩家召集大家去答题
	public const short ACT_FACSKILL_UPSKILL         = 423;   // 帮派技能被升级
	public const short ACT_FACTION_ADDFACWISH       = 424;		 //帮派祝福增加
	public const short ACT_FACTION_ADDFACRES        = 427;        //帮派资源变更
	
	/// <summary>
	/// Sits between the faction and team blocks in the source but belongs to the 700 range.
	/// </summary>
	public const short ACT_ANSWER_TOPIC_START 		= 701;		// 敏锐考验开始
	
	/// <summary>
	/// Team codes occupy 451 to 465.
	/// </summary>
	public const short ACT_TEAM_INVITE				= 451;		// 有玩家邀请自己组队
	public const short ACT_TEAM_APPLY				= 452;		// 有玩家申请加入队伍
	public const short ACT_TEAM_JOIN				= 453;		// 有玩家加入队伍
	public const short ACT_TEAM_SET_LEADER			= 454;		// 有玩家被设置为队长
	public const short ACT_TEAM_REMOVE				= 455;		// 踢出队伍
	public const short ACT_TEAM_BEREMOVE			= 456;		// 自己被踢出队伍
	public const short ACT_TEAM_LEAVE				= 457;		// 有玩家离开队伍
	public const short ACT_TEAM_DISMISS				= 458;		// 队长解散队伍
	public const short ACT_TEAM_REFUSE_INVITE		= 459;		// 有玩家拒绝邀请
	public const short ACT_TEAM_AGREE_APPLY			= 460;		// 允许玩家申请入队请求
	public const short ACT_TEAM_REFUSE_APPLY		= 461;		// 拒绝玩家申请入队请求
	public const short ACT_TEAM_CHANGE_SCENE		= 462;		// 有玩家改变场景
	public const short ACT_TEAM_START_BATTLE		= 463;		// 有玩家接受战斗
	public const short ACT_TEAM_START_BATTLE_FAIL	= 464;		// 有玩家已经在战斗中 战斗失败
	public const short ACT_TEAM_MOVE				= 465;		// 队伍移动
	
	
	public const short ACT_FLOWER_GUESS_NEWGAME    = 551 ;      // 猜花-新游戏开始
	
	
	/// <summary>
	/// Daily boss codes occupy 601 to 605.
	/// </summary>
	public const short ACT_DAILY_BOSS_APPEAR        = 601;      // boss出现
	public const short ACT_DAILY_BOSS_BATTLE        = 602;      // 玩家发起战斗
	public const short ACT_DAILY_BOSS_DEAD          = 603;      // boss被击败
	public const short ACT_DAILY_BOSS_REMOVE		= 604;		// boss被系统移除
	public const short ACT_ACTI_DAILY_BOSS_ADD		= 605;		// 额外添加BOSS类型信息

	/// <summary>
	/// Auction codes occupy 851 and 852, although they are placed before the arena block.
	/// </summary>
	public const short ACT_AUCTION_HIGH_BID 		= 851;		// 出价被超过
	public const short ACT_AUCTION_REMOVE 			= 852;		// 玩家被系统移除
	
	
	/// <summary>
	/// Arena match and king codes occupy 751 to 755, and the free room codes continue from 756.
	/// </summary>
	public const short ACT_JJC_MATCH_START			= 751;		// 天梯赛开始
	public const short ACT_JJC_KING_START			= 752;		// 武神诀开始
	public const short ACT_JJC_MATCH_TO				= 753;		// 玩家配对成功
	public const short ACT_JJC_MATCH_CANCEL			= 754;		// 玩家配对被取消(对方被客户端取消，服务器通知自己)
	public const short ACT_JJC_KING_RESULT			= 755;		// 武神诀结果推送
	
	
	/// <summary>
	/// This room block follows the same order as the copy map room block below: enter, leave,
	/// remove, prepare, cancel, then room updates.
	/// </summary>
	public const short ACT_JJC_FREE_INTOROOM		= 756;		// 有玩家进来
	public const short ACT_JJC_FREE_LEAVEROOM		= 757;		// 有玩家离开
	public const short ACT_JJC_FREE_REMOVE			= 758;		// 服务器状态错误导致玩家需要被移除
	public const short ACT_JJC_FREE_PREPARE			= 759;		// 玩家已经准备好了
	public const short ACT_JJC_FREE_CANCEL			= 760;		// 玩家取消准备
	public const short ACT_JJC_FREE_CHANGEPOS		= 761;		// 玩家调整位置
	public const short ACT_JJC_FREE_ROOM_AMOUNT		= 762;		// 房间人数更新
	public const short ACT_JJC_FREE_ROOM_STATE		= 763;		// 房间状态改变
	public const short ACT_JJC_FREE_ROOM_PWD		= 764;		// 房间密码改变
	public const short ACT_JJC_FREE_ROOM_OWNER		= 765;		// 群主变更
	public const short ACT_JJC_FREE_CHANGEPWD		= 766;		// 玩家调整新手保护出战宠物顺序

	
	/// <summary>
	/// Copy map codes occupy 1001 to 1015, with 1006 and 1010 unused here.
	/// </summary>
	public const short ACT_COPYMAP_INTOROOM			= 1001;		// 有玩家进来
	public const short ACT_COPYMAP_LEAVEROOM		= 1002;		// 有玩家离开
	public const short ACT_COPYMAP_REMOVE			= 1003;		// 服务器状态错误导致玩家需要被移除
	public const short ACT_COPYMAP_PREPARE			= 1004;		// 玩家已经准备好了
	public const short ACT_COPYMAP_CANCEL			= 1005;		// 玩家取消准备
	public const short ACT_COPYMAP_ROOM_AMOUNT		= 1007;		// 房间人数更新
	public const short ACT_COPYMAP_ROOM_STATE		= 1008;		// 房间状态改变
	public const short ACT_COPYMAP_ROOM_PWD			= 1009;		// 房间密码改变
	public const short ACT_COPYMAP_CHANGEPWD		= 1011;		// 玩家调整主力宠物
	public const short ACT_COPYMAP_INTO_CM			= 1012;		// 进入副本地图
	public const short ACT_COPYMAP_NEXTLAYER		= 1013;		// 场景推送 如果等级
	public const short ACT_COPYMAP_MOVE				= 1014;		// 队伍移动
	public const short ACT_COPYMAP_ALERT_PREPARE	= 1015;		// 有玩家更换宠物顺序
	
	/// <summary>
	/// Scene codes occupy 1051 to 1060.
	/// </summary>
	public const short ACT_SCENE_MOVE				= 1051;		// 玩家移动
	public const short ACT_SCENE_IN					= 1052;		// 玩家进入场景
	public const short ACT_SCENE_OUT				= 1053;		// 玩家离开场景
	public const short ACT_SCENE_JIONTEAM			= 1054;		// 玩家加入队伍
	public const short ACT_SCENE_LEAVETEAM			= 1055;		// 玩家离开队伍
	public const short ACT_SCENE_CREATETEAM			= 1056;		// 玩家创建队伍
	public const short ACT_SCENE_DISMISS			= 1057;		// 玩家解散队伍
	public const short ACT_SCENE_CHANGELEADER		= 1058;		// 玩家变为队长
	public const short ACT_SCENE_LOGIN				= 1059;		// 玩家登陆
	public const short ACT_SCENE_LOGOUT				= 1060;		// 玩家退出
}
