/// <summary>
/// Acts of the copy-map rooms: the requests are NetAct's ACT_COPYMAP_* numbers; the pushes are
/// PushAct's ACT_COPYMAP_* numbers where PushAct names them, the others take 2883-2892.
/// </summary>
public class HttpConstLua
{
	/// <summary>
	/// Each request takes its value from the matching NetAct constant, so a change in NetAct
	/// changes it here too. These stay compile-time constants only as long as those NetAct fields
	/// are const.
	/// </summary>
	public const short HTTP_COPY_MAP_JOIN_LOGIN = NetAct.ACT_COPYMAP_JOIN;
	public const short HTTP_COPY_MAP_CREATE_ROOM = NetAct.ACT_COPYMAP_CREATEROOM;
	public const short HTTP_TEAM_COPY_MAP_CREATE_ROOM = NetAct.ACT_COPYMAP_CREATEROOM2;
	public const short HTTP_COPY_MAP_INTO_ROOM = NetAct.ACT_COPYMAP_INTOROOM;
	public const short HTTP_COPY_MAP_LEAVE_ROOM = NetAct.ACT_COPYMAP_LEAVEROOM;
	public const short HTTP_COPY_MAP_REMOVE = NetAct.ACT_COPYMAP_REMOVE;
	public const short HTTP_COPY_MAP_PREPARE = NetAct.ACT_COPYMAP_PREPARE;
	public const short HTTP_COPY_MAP_PREPARE_CANCEL = NetAct.ACT_COPYMAP_CANCEL;
	public const short HTTP_COPY_MAP_GET_ROOM_LIST = NetAct.ACT_COPYMAP_GET_ROOMLIST;
	public const short HTTP_COPY_MAP_GET_ROOM_DATA = NetAct.ACT_COPYMAP_GET_ROOMDATA;
	public const short HTTP_COPY_MAP_INTO_MAP = NetAct.ACT_COPYMAP_INTOCOPYMAP;
	public const short HTTP_COPY_MAP_NEXT_LAYER = NetAct.ACT_COPYMAP_NEXTLAYER;
	public const short HTTP_COPY_MAP_SET_PASSWORD = NetAct.ACT_COPYMAP_CHANGEPWD;
	public const short HTTP_COPY_MAP_EXIT_LOTTERY = NetAct.ACT_COPYMAP_EXIT_LOTTERY;
	public const short HTTP_COPY_MAP_ALERT_PREPARE = NetAct.ACT_COPYMAP_ALERT_PREPARE;
	public const short HTTP_COPY_MAP_INVITE = NetAct.ACT_COPYMAP_INVITE;
	/// <summary>
	/// Some names here differ from NetAct's. Resetting the join count is ACT_COPYMAP_RESET_PASS,
	/// cancelling preparation is ACT_COPYMAP_CANCEL, and setting the password is
	/// ACT_COPYMAP_CHANGEPWD.
	/// </summary>
	public const short HTTP_COPY_MAP_RESET_JOIN_COUNT = NetAct.ACT_COPYMAP_RESET_PASS;
	public const short HTTP_COPY_MAP_BUY_VIGOR = NetAct.ACT_COPYMAP_BUY_VIGOR;

	public const short HTTP_COPY_MAP_PUSH_ENTER_ROOM = PushAct.ACT_COPYMAP_INTOROOM;
	public const short HTTP_COPY_MAP_PUSH_LEAVE_ROOM = PushAct.ACT_COPYMAP_LEAVEROOM;
	/// <summary>
	/// The literal pushes (2883, 2888, 2891 and 2892) do not follow PushAct, so they must be
	/// changed here by hand.
	/// </summary>
	public const short HTTP_COPY_MAP_PUSH_BE_REMOVED = 2883;
	public const short HTTP_COPY_MAP_PUSH_PREPARED = PushAct.ACT_COPYMAP_PREPARE;
	public const short HTTP_COPY_MAP_PUSH_CANCEL_PREPARED = PushAct.ACT_COPYMAP_CANCEL;
	public const short HTTP_COPY_MAP_PUSH_ROOM_COUNT = PushAct.ACT_COPYMAP_ROOM_AMOUNT;
	public const short HTTP_COPY_MAP_PUSH_PASSWORD_CHANGE = PushAct.ACT_COPYMAP_ROOM_PWD;
	/// <summary>
	/// There are two password pushes: PASSWORD_CHANGE comes from PushAct.ACT_COPYMAP_ROOM_PWD,
	/// while SET_PASSWORD is the literal 2888.
	/// </summary>
	public const short HTTP_COPY_MAP_PUSH_SET_PASSWORD = 2888;
	public const short HTTP_COPY_MAP_PUSH_INTO_MAP = PushAct.ACT_COPYMAP_INTO_CM;
	public const short HTTP_COPY_MAP_PUSH_NEXT_LAYER = PushAct.ACT_COPYMAP_NEXTLAYER;
	public const short HTTP_COPY_MAP_PUSH_SELECT_LEVEL = 2891;
	public const short HTTP_COPY_MAP_PUSH_GM_END = 2892;
}
