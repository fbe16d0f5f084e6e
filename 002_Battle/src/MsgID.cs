/// <summary>
/// Act numbers of PetSkillBlessUI's requests (the pet block of NetAct).
/// </summary>
public class MsgID
{
    public const short MSGID_PT_ACT_PET_SKILL_TRANSLATE_IN_BAG_VALUE = 1008;
    public const short MSGID_PT_ACT_PET_SKILL_HARVEST_IN_ZZONE_VALUE = 1017;
    public const short MSGID_PT_ACT_PET_SKILL_TRANSLATE_IN_ZZONE_VALUE = 1018;
    public const short MSGID_PT_ACT_PET_SKILL_BLESS_VALUE = 1020;
    public const short MSGID_PT_ACT_PET_SKILL_HARVEST_IN_ZZONE_ALL_VALUE = 1022;
    public const short MSGID_PT_ACT_PET_SKILL_TRANSLATE_IN_ALLZZONE_VALUE = 1024;
}
