using UnityEngine;



    /// <summary>
    /// 群成员的身份
    /// </summary>
    public enum MemberType
    {
        /// <summary>
        /// 群主
        /// </summary>
        President,
        /// <summary>
        /// 管理员
        /// </summary>
        Administrator,
        /// <summary>
        /// 普通成员
        /// </summary>
        Common,
    }
