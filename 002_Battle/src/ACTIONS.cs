/// <summary>
/// Act numbers of PetHomeReseurchUI's requests (the pet equipment block of NetAct, 1025-1031).
/// </summary>
public enum ACTIONS
{
    ACT_HOME_EXCHANGE_PETEQUIP = 1025,
    ACT_HOME_EQUIP_HARVEST_ZONE = 1026,
    ACT_HOME_EQUIP_EXTRACT = 1027,
    ACT_HOME_EQUIP_ALTER_ZONE = 1028,
    ACT_HOME_EQUIP_ALTER_BAG = 1029,
    ACT_HOME_EQUIP_ALTER_ALLZONE = 1030,
    ACT_HOME_EQUIP_HARVEST_ALLZONE = 1031,
}
