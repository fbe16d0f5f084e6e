namespace AnimationOrTween
{
    /// <summary>
    /// 禁用情况
    /// </summary>
    public enum DisableCondition
    {
        /// <summary>
        /// 反相播放后禁用
        /// </summary>
        DisableAfterReverse = -1,
        /// <summary>
        /// Uses the same signs as Direction, with -1 for reverse and 1 for forward.
        /// </summary>
        DoNotDisable = 0,
        /// <summary>
        /// 播放后禁用
        /// </summary>
        DisableAfterForward = 1,
    }
}
