/// <summary>
/// The bless tile ids (the tile's parent object is named after them).
/// </summary>
public enum PET_BLESS_WAY
{
    PBW_NORMAL = 0,
    PBW_SENIOR = 1,
    PBW_SENIORMULTI = 2,
}
