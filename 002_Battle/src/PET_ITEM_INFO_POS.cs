/// <summary>
/// Positions inside one gained item of the bless reply: type, then number.
/// </summary>
public enum PET_ITEM_INFO_POS
{
    PIP_ITEM_TYPE = 0,
    PIP_ITEM_NUMBER = 1,
}
