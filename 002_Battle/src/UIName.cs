namespace GameEnum
{
    /// <summary>
    /// Screen numbers (GameData.stateUI_*) that LineupUI opens by name: its switch button goes to
    /// the pet screen.
    /// </summary>
    public enum UIName
    {
        SwitchUI = GameData.stateUI_Pet,
    }
}
