/// <summary>
/// Kind of an item source link in BagUI (the first column of the source data). Move and instance
/// minus 1 are the formats that Game.Gps reads: 1 to an NPC, 2 to a point.
/// </summary>
public enum SCHEME
{
    _SCHEME_TYPE_UI = 1,
    _SCHEME_TYPE_MOVE = 2,
    _SCHEME_TYPE_INSTANCE = 3,
    _SCHEME_TYPE_DESCRIPTION = 4,
}
