/*
 * Listener interfaces for HTTP replies. The base gets an action code, a result code and a string
 * payload. Extensions add debug text and an extra object, or binary data.
 */
using System;
using System.Timers;

namespace Sdk
{
    /// <summary>
    /// Http返回接口
    /// </summary>
    public interface NetListener
    {
        void callBack(int act, int result, String strData);
    }

    public interface NetListenerEx : NetListener
    {
        void callBack(int act, int result, String strData, String sendDebugInfo, Object objEx);
    }

    public interface NetBinaryListener : NetListener
    {
        void callBack(int act, int result, byte[] binData, Object objEx);
    }
}
