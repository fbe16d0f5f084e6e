using UnityEngine;

namespace Sdk
{
    /// <summary>
    /// UGUI触摸回调接口
    /// </summary>
    public interface TouchListener
    {
        /// <summary>
        /// 事件触点按下时
        /// </summary>
        bool OnMyClick(GameObject obj);

        /// <summary>
        /// 事件触点按住时
        /// </summary>
        bool OnMyPress(GameObject obj);

    }

}

namespace Games
{
    /// <summary>
    /// One callback serves every action, told apart only by the integer act.
    /// </summary>
    public interface Listener
    {
        void callBack(int act, string strData, object objEx);
    }
}
