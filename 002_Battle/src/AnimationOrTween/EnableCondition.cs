namespace AnimationOrTween
{    /// <summary>
    /// 可选条件
    /// </summary>
    public enum EnableCondition
    {
        /// <summary>
        /// Zero is DoNothing, so an unset field enables nothing.
        /// </summary>
        DoNothing = 0,
        /// <summary>
        /// 允许下播放
        /// </summary>
        EnableThenPlay = 1,
    }
}
