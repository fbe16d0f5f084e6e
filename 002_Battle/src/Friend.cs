/// <summary>
/// A player in the main role's friend list or black list (Role.FriendList, Role.BlackFriendList),
/// or a row the social screen shows (family member, search result, nearby player).
/// </summary>
public class Friend
{
    public enum FriendType
    {
        Type_GoodFriend = 1,
        Type_BlackFriend = 2,
    }

    public int Id;
    public string Name;
    public int Lv;
    public int Sex;
    public int VipLv;
    public bool IsOnline;
    public int MapNum;
    /// <summary>
    /// FriendType's number: which list the player is in.
    /// </summary>
    public int Type;
    public string SmallPhoto_name;
    public string BigPhoto_name;
    public string PhotoNote;
    /// <summary>
    /// The player's full data once the screen has loaded it.
    /// </summary>
    public Role Role;

    public Friend()
    {
    }

    /// <summary>
    /// A friend entry as the server sends it (login data "friend", the add reply):
    /// [id, name, lv, sex, online (1/0), map number, vip level, FriendType].
    /// </summary>
    public Friend(TinyJSON.JSONObject json)
    {
        Id = (int)json[0];
        Name = (string)json[1];
        Lv = (int)json[2];
        Sex = (int)json[3];
        IsOnline = (int)json[4] == 1;
        MapNum = (int)json[5];
        VipLv = (int)json[6];
        Type = (int)json[7];
    }

    public static Friend GetFriendByID(int id)
    {
        return GameData.mainRole.GetFriendById(id);
    }

    public static Friend GetBlackFriendByID(int id)
    {
        return GameData.mainRole.GetBlackFriendById(id);
    }

    /// <summary>
    /// "离线" when offline, else the name of the map the player is in ("在线" when not known).
    /// </summary>
    public string GetMapState()
    {
        if (!IsOnline)
        {
            return "离线";
        }
        string mapName = MapData.GetName(MapNum);
        return string.IsNullOrEmpty(mapName) ? "在线" : mapName;
    }

    /// <summary>
    /// The value lists sort by, larger first. Type 1: online players first, then by level.
    /// </summary>
    public int getSortValue(int type)
    {
        return (IsOnline ? 1000000 : 0) + Lv;
    }
}
