/// <summary>
/// 小木屋界面 (screen 1101, GameData.stateUI_PetHome_Map): a map exit whose target is the pet home
/// opens it (MyTrigger), and it takes the role into the pet home.
/// </summary>
public class PetHomeMapUI
{
    public static string OpenUI(int id, UI preUI = null, object objEx = null)
    {
        Games.Game.GetInstance().EnterPetHome();
        return string.Empty;
    }
}
