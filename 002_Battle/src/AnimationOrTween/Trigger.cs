/*
 * Event kinds numbered 0 to 13: clicks, double clicks, activation, and hover, press and select
 * changes, with True/False members singling out one edge.
 */
namespace AnimationOrTween
{
    /// <summary>
    /// 触发条件
    /// </summary>
    public enum Trigger
    {
        OnClick = 0,
        OnHover = 1,
        OnPress = 2,
        OnHoverTrue = 3,
        OnHoverFalse = 4,
        OnPressTrue = 5,
        OnPressFalse = 6,
        OnActivate = 7,
        OnActivateTrue = 8,
        OnActivateFalse = 9,
        OnDoubleClick = 10,
        OnSelect = 11,
        OnSelectTrue = 12,
        OnSelectFalse = 13,
    }
}
