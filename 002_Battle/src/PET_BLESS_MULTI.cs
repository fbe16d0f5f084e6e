/// <summary>
/// Bless count byte sent to the server: 1 once, 2 ten times.
/// </summary>
public enum PET_BLESS_MULTI
{
    PBM_ONE = 1,
    PBM_TEN = 2,
}
