/// <summary>
/// Type of a bless result item; books follow as 3 (temp bag) and 4 (skill bag).
/// </summary>
public enum PET_GAMEASSET_TYPE
{
    PGAT_POINT = 1,
    PGAT_PEBBLE = 2,
}
