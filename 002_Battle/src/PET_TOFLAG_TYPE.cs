/// <summary>
/// Which bag a skill book goes to in PetSkillBlessUI.
/// </summary>
public enum PET_TOFLAG_TYPE
{
    PTT_TEMPBAG = 0,
    PTT_SKILLBAG = 1,
}
