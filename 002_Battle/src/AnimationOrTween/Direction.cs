/*
 * Play directions whose sign carries meaning: -1 reverse, 1 forward, 0 toggle.
 */
namespace AnimationOrTween
{
    /// <summary>
    /// 动画方向:重新,播放选择,正向
    /// </summary>
    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }
}
