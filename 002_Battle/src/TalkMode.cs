using UnityEngine;


    /// <summary>
    /// 说话模式
    /// </summary>
    public enum TalkMode
    {
        /// <summary>
        /// 自由模式
        /// </summary>
        Freedom,

        /// <summary>
        /// 只管理员可以说话
        /// </summary>
        AdministratorOnly
    }
