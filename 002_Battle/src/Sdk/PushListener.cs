/*
 * Base class for handlers of pushed server events. Constructing any instance registers it with the
 * SocketClient singleton, and subclasses override PushResultDo to act on each PushResult they
 * receive.
 */
using UnityEngine;

namespace Sdk
{
    /// <summary>
    /// 推送监听
    /// </summary>
    public class PushListener
    {
        private const string TAG = "PushListener ";
        /// <summary>
        /// 推送结果封装实体
        /// </summary>
        public struct PushResult
        {
            /// <summary>
            /// 推送事件
            /// </summary>
            public int act;
            /// <summary>
            /// 是否成功，由于是实时链接，推送若失败则为断网
            /// </summary>
            public bool success;
            /// <summary>
            /// 如果抛出异常返回异常对象信息，否则返回服务器结果数据
            /// </summary>
            public string strData;
            /// <summary>
            /// 标识当前客户是否在线
            /// </summary>
            public bool online;
            /// <summary>
            /// 服务器时间戳，用于同步客户端的时间纠正
            /// </summary>
            public long time;
            public PushResult(int _act, bool _succ, string _strData, bool _online, long _time)
            {
                act = _act;
                success = _succ;
                strData = _strData;
                online = _online;
                time = _time;
            }
        }

        /// <summary>
        /// 构造推送监听对象，并加到通讯客户端的推送监听队列
        /// </summary>
        public PushListener()
        {
            // Registration happens in the base constructor, which runs before any subclass
            // constructor body. The listener is therefore registered before the subclass finishes
            // setting itself up.
            SocketClient.getInstance().RegisterListener(this);
            Print.printString(TAG + "注册推送监听" + this);
        }

        /// <summary>
        /// 推送监听处理
        /// </summary>
        /// <param name="pushResult">推送结果封装实体</param>
        /// <returns>返回true重设重新连接时间为1s，否则则需要重连需要客户端做延时，最大为10s</returns>
        public virtual bool PushResultDo(ref PushResult pushResult)
        {
            // The base version ignores the push. Subclasses must override this method to handle
            // anything.
            return false;
        }
    }
}
