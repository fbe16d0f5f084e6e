/// <summary>
/// Copy-map room constants.
/// </summary>
public class ConstLua
{
	// Difficulty as CopyMap.CopyMapLevel (1-based).
	public const int COPY_MAP_LEVEL_DIFFICULTY_COM = 1;
	public const int COPY_MAP_LEVEL_DIFFICULTY_DIF = 2;
	// Index in CopyMapSuggestLvs of the suggested level shown: the common difficulty's.
	public const int COPY_MAP_LEVEL_DIFFICULTY_IndexOf = COPY_MAP_LEVEL_DIFFICULTY_COM - 1;
	// Rooms on one page of the room list (CopyMapUI's seven room slots).
	public const int COPY_MAP_SHOW_ROOM_COUNT_MAX = 7;
	// Sent with a room creation: 0, a room not put up for recruiting.
	public const int COPY_MAP_CREATE_ROOM_RECRUIT_FLAG = 0;
}
