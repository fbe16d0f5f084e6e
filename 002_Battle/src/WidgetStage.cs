using UnityEngine;



    /// <summary>
    /// ui 运行阶段
    /// </summary>
    public enum WidgetStage
    {
        /// <summary>
        /// 第一阶段
        /// </summary>
        FirstStage,
        /// <summary>
        /// 第二阶段,纯 NGUI阶段,准备阶段
        /// </summary>
        SecondStage,
        /// <summary>
        /// 运行阶段
        /// </summary>
        FinallyStage

    }
