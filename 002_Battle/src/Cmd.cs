/// <summary>
/// Act numbers of EquipUI's requests (the equipment block of NetAct).
/// </summary>
public class Cmd
{
    public enum Act
    {
        _setEquipUpgradeByServer = 551,
        _openEquipHoleByServer = 552,
        _addGemStoneByServer = 553,
        _removeEquipHoleStoneByServer = 554,
        _addAttachEquip = 555,
        _recastEquipByServer = 556,
        _unlockRecastEquipByServer = 557,
    }
}
