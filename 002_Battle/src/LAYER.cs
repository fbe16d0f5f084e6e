namespace GameEnum
{
    /// <summary>
    /// Render layers of the screens (Globals.Layer_*): the top UI layer, over the other screens.
    /// </summary>
    public enum LAYER
    {
        LAYER_UI_TOTOP = Globals.Layer_TopUI_Info,
    }
}
