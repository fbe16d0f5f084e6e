/// <summary>
/// PetSkillBlessUI's tabs. BLESS is 0 (the screen's starting state); every bag tab is above it.
/// </summary>
public enum PET_BLESS_STATE
{
    BLESS = 0,
    TEMPBAG = 1,
    SKILLBAG = 2,
    EXCHANGE = 3,
}
