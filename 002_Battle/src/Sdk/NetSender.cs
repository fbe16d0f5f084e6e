/*
 * Sends HTTP requests to one server address strictly one at a time and hands their outcomes back
 * through a locked result queue. send() wraps each call in a Sender and enqueues it. Only the head
 * of the queue is started, on its own thread, and when it finishes it removes itself and starts
 * the next, so each NetSender has at most one request in flight. Request threads and delay timers
 * fill netResultArr, and callers drain it with GetResultArr. A request that runs out of retries
 * fails every request still queued behind it and empties the queue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;
using System.Threading;
using System.IO;
using System.Net;
using System.Linq;

namespace Sdk
{
    /// <summary>
    /// 网络请求发送器
    /// </summary>
    public class NetSender
    {
        /// <summary>
        /// 调试标签
        /// </summary>
        private const string TAG = "HTTP ";
        /// <summary>
        /// 网络请求处理结果——成功
        /// </summary>
        public const byte RESULT_SUCCESS = 0;

        /// <summary>
        /// 网络请求处理结果——服务器处理失败
        /// </summary>
        public const byte RESULT_FAIL = 1;

        /// <summary>
        /// 网络请求处理结果——拒绝访问
        /// </summary>
        public const byte RESULT_ACCESSDENIED = 2;

        /// <summary>
        /// 网络请求处理结果——联网失败（状态码非200）
        /// </summary>
        public const byte RESULT_NET_FAILURE = 3;

        /// <summary>
        /// 网络请求处理结果——其他错误
        /// </summary>
        public const byte RESULT_OTHER_ERROR = 4;

        /// <summary>
        /// 当前服务器的网络访问地址
        /// </summary>
        string address;

        /// <summary>
        /// 请求队列
        /// </summary>
        Queue<Sender> senderArr = new Queue<Sender>();

        /// <summary>
        /// Guards senderArr. send(), the dequeue-and-start step at the end of run() and the give-up
        /// path all take it, so enqueueing, checking the head and starting the next request never
        /// interleave.
        /// </summary>
        object lockSenderArr = new object();

        /// <summary>
        /// 结果队列
        /// </summary>
        Queue<NetResult> netResultArr = new Queue<NetResult>();
        /// <summary>
        /// Guards netResultArr, which request threads and timer callbacks write and GetResultArr
        /// reads.
        /// </summary>
        object lockNetResultArr = new object();

        /// <summary>
        /// 网络请求结果封装实体
        /// </summary>
        public struct NetResult
        {
            /// <summary>
            /// 网络监听
            /// </summary>
            public NetListener netListener;
            /// <summary>
            /// 操作码
            /// </summary>
            public int act;
            /// <summary>
            /// 结果码
            /// </summary>
            public int result;
            /// <summary>
            /// 如果抛出异常返回异常堆栈信息，否则返回服务器返回数据
            /// </summary>
            public string strData;
            /// <summary>
            /// 二进制监听时的服务器返回数据
            /// </summary>
            public byte[] binData;

            /// <summary>
            /// 扩展对象
            /// </summary>
            public object objEx;
            /// <summary>
            /// 发送请求调试信息
            /// </summary>
            public string sendDebugInfo;

            /// <summary>
            /// result starts at -1, so the delay-close notice, which end() queues before it assigns
            /// the real code, carries -1 and can be told apart from the final outcome.
            /// </summary>
            public NetResult(NetListener _netListener, int _act, string _sendDebugInfo, object _objEx)
            {
                netListener = _netListener;
                act = _act;
                sendDebugInfo = _sendDebugInfo;
                objEx = _objEx;
                result = -1;
                strData = string.Empty;
                binData = null;
            }
        }

        /// <summary>
        /// 发送网络请求
        /// </summary>
        /// <param name="act"></param>
        /// <param name="sendBytes"></param>
        /// <param name="listener"></param>
        /// <param name="sendDebugInfo">发送请求调试信息</param>
        /// <param name="objEx"></param>
        /// <param name="needWaitResult">是否需要等待结果才关闭界面</param>
        /// <param name="delayAlertTime">延时提示时长</param>
        public void send(int act, byte[] sendBytes, NetListener listener, string sendDebugInfo, object objEx = null, bool needWaitResult = true, long delayAlertTime = 4000)
        {
            // A new Sender is made per call. The NetResult built below carries the listener, act,
            // debug text and objEx through every notice and result for this request.
            Sender sender = new Sender();
            sender.sendBytes = sendBytes;
            sender.delayAlertTime = delayAlertTime;
            sender.needWaitResult = needWaitResult; // 使用UI对话框提示的请求需要等待结果之前关闭界面
            sender.startTimeSend = Tools.GetTime_Local();

            sender.netSender = this;
            sender.netResult = new NetResult(listener, act, sendDebugInfo, objEx);

            lock (lockSenderArr)
            {
                senderArr.Enqueue(sender);
                // Peek returns the new sender only when the queue was empty before this Enqueue.
                // Otherwise a request is already running, and this one waits until that one's
                // run() dequeues itself and starts the next. start() is called while the lock is
                // still held.
                if (senderArr.Peek().Equals(sender))
                {
                    sender.start();
                }
            }
        }

        /// <summary>
        /// Moves every queued result into the caller's list in arrival order and empties the queue.
        /// The list is appended to, not cleared, so the returned count includes items already in
        /// it: with 2 items in the list and 3 queued, it returns 5.
        /// </summary>
        public int GetResultArr(ref List<NetResult> result)
        {
            lock (lockNetResultArr)
            {
                while (netResultArr.Count > 0)
                {
                    result.Add(netResultArr.Dequeue());
                }
                return result.Count;
            }
        }

        /// <summary>
        /// 设置服务器地址
        /// </summary>
        /// http://<需要访问的服务器IP>:<需要访问的服务器端口>
        public void setServerAddress(string http_url)
        {
            address = "http://" + http_url;
            Print.printString(TAG + "服务器访问地址：" + address);
        }
        /// <summary>
        /// 设置服务器地址使用完整的http://XXX:XX/XX格式
        /// </summary>
        /// http://<需要访问的服务器IP>:<需要访问的服务器端口>
        public void setAddressWithHttp(string http_url)
        {
            address = http_url;
        }

        /// <summary>
        /// This returns true while any queued request, including the one in flight, was sent with
        /// needWaitResult set and is not answered yet. An answered request leaves the queue on its
        /// own thread after its result is queued, so the game may handle the result first.
        /// </summary>
        public bool NetNeedWaitResult()
        {
            // success is set only after a 200 reply, so after a non-200 status the request keeps
            // counting as waiting until its thread dequeues it.
            if (senderArr.Count > 0)
            {
                Sender[] senderArray = new Sender[senderArr.Count];
                senderArr.CopyTo(senderArray, 0);
                foreach (Sender iter in senderArray)
                {
                    if (iter != null && iter.needWaitResult && !iter.success)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// These are static, so preSendTime is shared by every NetSender and every request thread.
        /// It holds the server time of the last response received and drives the spacing check in
        /// run().
        /// </summary>
        private static long preTime, preSendTime;
        /// <summary>
        /// One queued request: its payload, its options and the NetResult that is copied into the
        /// result queue for each notice and for the final outcome.
        /// </summary>
        private class Sender
        {
            public NetSender netSender;
            public NetResult netResult;
            public byte[] sendBytes;
            public bool success;
            public bool needWaitResult;//是否需要等待结果
            /// <summary>
            /// Created in start() and disposed in end().
            /// </summary>
            System.Threading.Timer timer_StartWait;//开始等待计时器
            public long delayAlertTime;//延时提示时间；0代表不使用该功能
            public long startTimeSend;//开始时间点

            /// <summary>
            /// Timer callback that runs on a thread-pool thread delayAlertTime milliseconds after
            /// start(), unless end() disposed the timer first. It queues netResult marked with the
            /// delay-open text.
            /// </summary>
            private void TimerTask(object stateObj)
            {
                if (netResult.netListener != null)
                {
                    lock (netSender.lockNetResultArr)
                    {
                        netResult.strData = "网络延迟等待开启";
                        // NetResult is a struct, so Enqueue stores a copy, and later changes to
                        // strData or result on this Sender do not alter entries already queued.
                        netSender.netResultArr.Enqueue(netResult);
                    }
                }
            }
            public void start()
            {
                // The timer's due time is delayAlertTime ms and its period is Timeout.Infinite, so
                // it fires at most once. With the default of 4000, the notice comes after four
                // seconds without an answer. With 0 or less, no timer is made, and end() then
                // queues no close notice.
                if (delayAlertTime > 0)
                {
                    TimerCallback task = new TimerCallback(TimerTask);
                    timer_StartWait = new System.Threading.Timer(task, null, delayAlertTime, Timeout.Infinite);
                }
                string str = TAG + "，" + GameData.GetServerDateTime().ToString("yyyy年MM月dd日HH:mm:ss") + " 发送请求(" + netResult.act + ")：" + netResult.sendDebugInfo + " 网络延迟提示时间：" + delayAlertTime
                    + "毫秒 是否需要等待结果：" + needWaitResult + " 访问地址：[" + netSender.address + "]";
                // Each request start appends a line to a log file in a folder under the parent of
                // the resource directory.
                SysLog.AddContentToFile(Tools.GetResPathDirectoryInfo().Parent.FullName + "/联网", "HTTP .txt", str + "\r\n");
                // The blocking HTTP work runs on a new thread, so the caller, which holds
                // lockSenderArr here, returns at once.
                Thread thr = new Thread(new ThreadStart(run));
                thr.Start();
            }

            void run()
            {
                //可以重试三次，每次间隔1.5秒
                byte reTryCount = 0;//已重试次数
                // Counted retries go 0→1→2→3. The fourth failure sees 3, which is not below the
                // limit, and gives up, so a request gets four attempts with 1.5 s between them.
                byte reTryMax = 3;//最大允许重试次数
                string errStr = string.Empty;//异常描述
                while (true)
                {
                    try
                    {
                        long timeDelta = GameData.GetServerTime() - preSendTime;
                        // If the last response came fewer than 5 server-time units ago, this
                        // attempt first sleeps 7 ms. A preSendTime of 0 means no response has been
                        // recorded yet, so the first request never waits.
                        if (preSendTime > 0 && timeDelta < 5)
                        {
                            Print.printWarning(GameData.GetServerTime() + ":联网发送act=" + netResult.act + "时间间隔" + timeDelta + "毫秒小于5毫秒");
                            Thread.Sleep(7);
                        }
                        // The request is built again on every attempt from the current address,
                        // with a 10-second timeout.
                        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(netSender.address);
                        request.Timeout = 10 * 1000;//十秒超时
                        request.ContentType = "application/octet-stream";

                        // A body makes the request a POST with a declared length, and a null body
                        // makes it a GET. The same test decides below how the reply is parsed.
                        if (sendBytes != null)
                        {
                            request.Method = "POST";//选择发送方式 
                            request.ContentLength = sendBytes.Length;
                            //写入请求数据
                            using (Stream streamWriter = request.GetRequestStream())
                            {
                                streamWriter.Write(sendBytes, 0, sendBytes.Length);
                                streamWriter.Close();
                            }
                        }
                        else
                        {
                            request.Method = "GET";//选择发送方式 
                        }
                        //开始发送
                        HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                        HttpStatusCode httpCode = response.StatusCode;
                        // This is recorded for every response received, before the status is
                        // checked, so a non-200 reply also sets the spacing reference.
                        preSendTime = GameData.GetServerTime();
                        if (httpCode == HttpStatusCode.OK)
                        {

                            using (Stream streamReader = response.GetResponseStream())
                            {
                                // The body is read in 4096-byte chunks until Read returns 0,
                                // because the stream may deliver it in several pieces.
                                byte[] buffer = new byte[4096];
                                MemoryStream outinfo = new MemoryStream();
                                int count;
                                while ((count = streamReader.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    outinfo.Write(buffer, 0, count);
                                }
                                streamReader.Close();
                                byte[] resultBytes = outinfo.ToArray();
                                if (sendBytes != null)
                                {
                                    // For POST replies, the first byte is a flag and the rest is
                                    // payload. A reply of 1, 7, 9 gives RESULT_SUCCESS with
                                    // payload 7, 9, and any first byte other than 1 gives
                                    // RESULT_FAIL. An empty reply makes this index throw, which
                                    // goes to the catch block as a failed attempt.
                                    int result = resultBytes[0];
                                    byte[] bytes = new byte[resultBytes.Length - 1];
                                    System.Array.Copy(resultBytes, 1, bytes, 0, resultBytes.Length - 1);
                                    // success is set before end(), so NetNeedWaitResult stops
                                    // counting this request once its result is queued.
                                    success = true;
                                    end(netResult.act, result == 1 ? RESULT_SUCCESS : RESULT_FAIL, bytes);
                                }
                                else
                                {
                                    // GET replies have no flag byte, and the whole body is passed
                                    // on as a success.
                                    success = true;
                                    end(netResult.act, RESULT_SUCCESS, resultBytes);
                                }
                            }
                        }
                        else
                        {
                            // GetHashCode on an HttpStatusCode gives its numeric value, for
                            // example 204 for NoContent.
                            errStr = TAG + "失败，状态码=" + httpCode.GetHashCode();
                            if (Print.isPrint)
                            {
                                Print.printError("失败，状态码=" + httpCode.GetHashCode());
                            }
                            end(netResult.act, RESULT_NET_FAILURE, errStr);
                            SysLog.AddContentToFile(Tools.GetResPathDirectoryInfo().Parent.FullName + "/联网", "HTTP 异常.txt", errStr + "\r\n");
                            // Leaving the loop runs the dequeue below, so the next queued request
                            // is started.
                            break;
                        }
                        // The loop is left after a response has been handed to end().
                        break;
                    }
                    catch (System.Exception e)
                    {
                        // After the first failure, the text names how many retries have already
                        // run. The first failure uses the shorter form without a count.
                        errStr = "HTTP 异常，" + reTryCount + "次联网失败，异常=" + e.StackTrace;
                        if (reTryCount == 0)
                        {
                            errStr = TAG + "异常，异常=" + e.StackTrace;
                        }
                        UnityEngine.Debug.Log(errStr);
                        UnityEngine.Debug.LogException(e);
                        SysLog.AddContentToFile(Tools.GetResPathDirectoryInfo().Parent.FullName + "/联网", "HTTP 异常.txt", errStr + "\r\n");
                        //如果尚未达到重试上限 
                        if (reTryCount < reTryMax)
                        {
                            // An exception whose message equals this exact text does not count
                            // toward the limit, so that case is retried every 1.5 s with no upper
                            // bound.
                            if (!"有请求正在处理".Equals(e.Message))
                            {
                                reTryCount++;
                            }
                            UnityEngine.Debug.Log(TAG + ",1500毫秒后第" + reTryCount + "次重新联网");
                            Thread.Sleep(1500);//重新联网前等待1.5秒
                        }
                        else
                        {
                            // With retries used up, the last error text and its stack trace go to
                            // this request's listener as RESULT_OTHER_ERROR.
                            end(netResult.act, RESULT_OTHER_ERROR, errStr);
                            // When the retries run out, the error is reported and the whole queue
                            // is emptied, and every request waiting behind this one gets the same
                            // error result.
                            lock (netSender.lockSenderArr)
                            {
                                // end() for the dropped requests runs on this thread. Each one's
                                // delay timer is disposed and its listener gets the same error,
                                // and none of them ever had a thread started.
                                foreach (Sender dropped in netSender.senderArr)
                                {
                                    if (dropped != this)
                                    {
                                        dropped.end(dropped.netResult.act, RESULT_OTHER_ERROR, errStr);
                                    }
                                }
                                netSender.senderArr.Clear();
                            }
                            // Returning skips the dequeue below. The queue is already empty, so
                            // the next send() starts at once.
                            return;
                        }
                    }

                }
                // This is reached after any server response. The finished request is removed from the
                // head, and the next one is started under the same lock used by send().
                lock (netSender.lockSenderArr)
                {
                    // The head is this Sender, because only the head is ever started. Removing it
                    // before Peek makes the next request the head.
                    netSender.senderArr.Dequeue();
                    //在队列不为空时承接前面的请求执行
                    if (netSender.senderArr.Count > 0)
                    {
                        Sender tmp = netSender.senderArr.Peek();
                        if (tmp != null)
                        {
                            tmp.start();
                        }
                    }
                }

            }
            /// <summary>
            /// Text outcomes are UTF-8 encoded and passed through the byte overload, so both paths
            /// share one delivery step. If encoding throws, the exception is logged and nothing is
            /// queued.
            /// </summary>
            void end(int act, int result, string strData)
            {
                try
                {
                    byte[] resultBytes = Encoding.UTF8.GetBytes(strData);
                    end(act, result, resultBytes);
                }
                catch (System.Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                }
            }
            void end(int act, int result, byte[] resultBytes)
            {
                // Disposing stops a pending open notice. The close notice is then queued whenever
                // a timer existed, even if it never fired, so a listener can get a close without
                // an open.
                if (timer_StartWait != null)
                {
                    timer_StartWait.Dispose();
                    timer_StartWait = null;
                    //延迟时长大于0时才会自动取消
                    if (delayAlertTime > 0)
                    {
                        if (netResult.netListener != null)
                        {
                            lock (netSender.lockNetResultArr)
                            {
                                netResult.strData = "网络延迟等待关闭";
                                netSender.netResultArr.Enqueue(netResult);
                            }
                        }
                    }
                }
                string netResultStr = string.Empty;
                if (netResult.netListener != null)
                {
                    // Binary listeners get the raw bytes in binData, with strData set to a fixed
                    // label. Other listeners get the bytes decoded as UTF-8 in strData. With no
                    // listener, nothing is queued, but the log line below is still written.
                    if (netResult.netListener is NetBinaryListener)
                    {
                        netResultStr = "二进制数据";
                        lock (netSender.lockNetResultArr)
                        {
                            netResult.result = result;
                            netResult.strData = netResultStr;
                            netResult.binData = resultBytes;
                            netSender.netResultArr.Enqueue(netResult);
                        }
                    }
                    else
                    {
                        netResultStr = Encoding.UTF8.GetString(resultBytes);
                        lock (netSender.lockNetResultArr)
                        {
                            netResult.result = result;
                            netResult.strData = netResultStr;
                            netSender.netResultArr.Enqueue(netResult);
                        }
                    }
                }

                // Time from send() to delivery in Tools.GetTime_Local units, labelled ms. It
                // includes time spent waiting in the queue and on retries.
                string useTime = (Tools.GetTime_Local() - startTimeSend).ToString()+"ms";
                string str = TAG + "，" + GameData.GetServerDateTime().ToString("yyyy年MM月dd日HH:mm:ss") + " 返回："
                    + netResult.sendDebugInfo + "(" + act + ") 用时：" + useTime + " 处理结果：" + netResultStr + " 访问地址：[" + netSender.address + "]";
                SysLog.AddContentToFile(Tools.GetResPathDirectoryInfo().Parent.FullName + "/联网", "HTTP .txt", str + "\r\n");
            }
        }
    }
}
