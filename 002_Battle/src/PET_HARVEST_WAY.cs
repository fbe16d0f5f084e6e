/// <summary>
/// Harvest byte sent with a bless: 1 by hand (into the temp bag), 2 automatic.
/// </summary>
public enum PET_HARVEST_WAY
{
    PHW_HAND = 1,
    PHW_AUTO = 2,
}
