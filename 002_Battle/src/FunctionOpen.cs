/// <summary>
/// Function module numbers that Role checks (the UI ids of GameData.stateUI_*).
/// </summary>
public class FunctionOpen
{
    public enum Type
    {
        FunctionOpen_HomelandTerminal = GameData.stateUI_PetHome_Map,
    }
}
