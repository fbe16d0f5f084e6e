/// <summary>
/// Holds the network action codes as static short fields. Codes 1 and -2 cover connecting and
/// leaving, and 901 to 915 label battle messages such as team data, commands, buffs, turn order,
/// results, chat and replay. The fields are static rather than const, so each code is read at run
/// time.
/// </summary>
public class TcpAct
{
	
	public static short ACT_CONNECT                = 1;	//mac地址、客户端验证、ping服务器 
    public static short ACT_DISCONNECT             = -2;	//主动断开
	
	//==================以下是战斗相关信息=================
	public static short ACT_TEAM_DATA        =901;	//初始化队伍信息
	public static short ACT_COMMAND          =902;	//提交命令（在服务器端生成回合战斗序列）
	public static short ACT_BUFF_RESULT      =903;	//按照角色id和Buff等级列表
	public static short ACT_REDUCE_BUFF      =904;	//减少几个回合
	public static short ACT_FIGHT_ORDER      =905;	//战斗队行动顺序
	public static short ACT_HPMP_LEFT        =906;	//hp、mp、剩余回合等信息，结算阶段
	public static short ACT_FIGHT_RESULT     =907;	//战斗结果
	public static short ACT_ALLOW_NEXT_TURN  =908;	//发送回合开始信息
	public static short ACT_BATTLE_END       =909;	//战斗结束（第二版不包含战斗数据）
	public static short ACT_BATTLE_ESCAPE    =910;	//逃跑（第二版不包含战斗数据）
	public static short ACT_COMMAND_SWITCH   =911;	//队友命令状态切换
	public static short ACT_ADD_BUFF         =912;	//给一个角色加上一个Buff 
	public static short ACT_CHAT             =913;
	
	// 不包含战斗数据战斗回放
	public static short ACT_REPLAY =914;
	
	//宠物命令状态切换
	public static short ACT_PET_COMMAND_SWITCH   =915;
	
}
