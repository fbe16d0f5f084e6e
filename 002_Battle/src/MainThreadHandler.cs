/*
 * Drains network results on Unity's main thread, once per Update. Socket pushes are fetched from
 * SocketClient into a reused list, and each one is offered to the registered PushListeners in
 * order until one reports that it handled it. Then every registered NetSender is polled. Each of
 * its results is either a wait-indicator open/close message or is passed to its listener callback
 * according to the listener's type. The component is created on demand on an object that survives
 * scene loads, and Clear disconnects the socket and drops all registered senders and listeners.
 */
using UnityEngine;
using Sdk;
using System.Collections.Generic;

//主线程处理者
//Unity3D只允许在主线程操作gameObject;子线程收到的网络结果与推送在此交由主线程按队列从首到尾处理.
public class MainThreadHandler:MonoBehaviour 
{
	private const string TAG = "MainThreadHandler ";
	private static MainThreadHandler self;

	#region 推送结果的处理
	/// <summary>
	/// NetSenders polled every frame; RegisterNetSender ignores one that is already present.
	/// </summary>
	List<NetSender> netSenderArr = new List<NetSender>();
	/// <summary>
	/// Reused buffers, cleared before each fetch so entries from an earlier fetch aren't processed
	/// again.
	/// </summary>
	List<PushListener.PushResult> pushResultArr = new List<PushListener.PushResult>();
	List<NetSender.NetResult> netResultArr = new List<NetSender.NetResult>();
	public static void CreateMainThreadHandlerObj()
	{
		// Only the first call creates the object and the music root. Unity runs Awake when the
		// component is added, which sets self, so later calls find it non-null.
		if(MainThreadHandler.self == null)
		{
			GameObject mainThreadHandler = new GameObject(TAG);
			DontDestroyOnLoad(mainThreadHandler);
			mainThreadHandler.AddComponent<MainThreadHandler>();
			GameMusic.CreateMusicRoot();//创建音乐父物体
		}
	}
	public static MainThreadHandler GetInstance()
	{
		CreateMainThreadHandlerObj();
		return self;
	}
	void Awake()
	{
		self = this;
	}
	void Update()
	{
		//处理新的Socket推送结果
		if(SocketClient.getInstance() != null)
		{
			pushResultArr.Clear();
            // The returned count, not the list's length, bounds the loop below.
            int resultCount = SocketClient.getInstance().GetPushResultArr(ref this.pushResultArr);
			if(resultCount > 0)
			{
                List<PushListener> listenerArr = SocketClient.getInstance().GetListenerArr();
                for (int i = 0; i < resultCount; i++)
                {
                    PushListener.PushResult pushResult = pushResultArr[i];
                    if (Print.isPrint)
                    {
                       Print.printString(TAG + "Socket推送act=" + pushResult.act+ "("+SysLog.GetActName(pushResult.act, 2)+")" + ",success=" + pushResult.success + ",strData=" + pushResult.strData + ",online=" + pushResult.online+ ",time=" + pushResult.time);
                    }

                    bool isContinue = true;
                    // Until the socket is receiveReady, only acts -2 and 1 are handled. Any other
                    // act makes Update return, which skips the remaining pushes and the NetSender
                    // pass for this frame.
                    if (!SocketClient.getInstance().receiveReady)
                    {
                        isContinue = false;
                    }

                    switch (pushResult.act)
                    {
                        case -2: isContinue = true; break;
                        case 1: isContinue = true; break;
                    }

                    if (!isContinue)
                    {
                        return;
                    }

                    //处理响应者
                    bool isPushResultDo = false;
                    if(listenerArr.Count > 0)
                    {
                        for(int j = 0; j < listenerArr.Count; j++)
                        {
                            // Listeners receive the result by ref in registration order. The first
                            // one that returns true ends the search, so earlier listeners take
                            // precedence.
                            isPushResultDo = listenerArr[j].PushResultDo(ref pushResult);
                            if(isPushResultDo)
                            {
                                break;
                            }
                        }
                    }

                    if(Print.isPrint && !isPushResultDo)
                    {
                        Print.printWarning(TAG + "act=" + pushResult.act + "的推送没有被处理");
                    }
                }
			}
		}
		
		//新的网络通讯结果处理
		int netSenderArrCount = this.netSenderArr.Count;
		if(netSenderArrCount > 0)
		{
			// The loop reads the live Count, so a sender registered during a callback is polled in
			// this same frame.
			for(int i = 0; i < this.netSenderArr.Count; i++)
			{
				this.NetResultDo(this.netSenderArr[i]);
			}
		}
	}
	
	private void NetResultDo(NetSender netSender)
	{
		if(netSender == null)
		{
			return;
		}
		
		this.netResultArr.Clear();
		int netResultArrCount = netSender.GetResultArr(ref this.netResultArr);
		if(netResultArrCount > 0)
		{
			for(int j = 0; j < netResultArrCount; j++)
			{
				NetSender.NetResult netResult = this.netResultArr[j];
				
				// These two fixed strings open or close the UI_NetWait indicator and are not
				// passed to any listener.
				if(netResult.strData.Equals("网络延迟等待开启"))
				{
					//网络延迟等待开启
					UI_NetWait.Open();
				}
				else if(netResult.strData.Equals("网络延迟等待关闭"))
				{
					//网络延迟等待关闭
					UI_NetWait.Close();
				}
				else if(netResult.netListener != null)
				{
                    // A NetListenerEx also receives the send debug info and the extra object, and
                    // a NetBinaryListener receives binData instead of strData. A plain NetListener
                    // gets only act, result and strData.
                    if (netResult.netListener is NetListenerEx)
                    {
                        ((NetListenerEx)netResult.netListener).callBack(netResult.act, netResult.result, netResult.strData, netResult.sendDebugInfo, netResult.objEx);
                    }
                    else if (netResult.netListener is NetBinaryListener)
                    {
                        ((NetBinaryListener)netResult.netListener).callBack(netResult.act, netResult.result, netResult.binData, netResult.objEx);
                    }
					else if(netResult.netListener is NetListener)
					{
						//旧的监听回调方法(业务完成 收尾工作)
						netResult.netListener.callBack(netResult.act, netResult.result, netResult.strData);
					}
				}
			}
		}
	}
	
	public void RegisterNetSender(NetSender netSender)
	{
		if(!this.netSenderArr.Contains(netSender))
		{
			this.netSenderArr.Add(netSender);
		}
	}
	
	public void UnRegisterNetSender(NetSender netSender)
	{
		if(this.netSenderArr.Contains(netSender))
		{
			this.netSenderArr.Remove(netSender);
		}
	}
	
	public void UnRegisterAllNetSender()
	{
		this.netSenderArr.Clear();
	}
	#endregion 推送结果的处理
    #region Mono生命周期函数
	void OnDestroy()
	{
		// This object survives scene loads, so GameSet.Exit runs when it is destroyed.
		GameSet.Exit();
	}

    /// <summary>
    /// 清理
    /// </summary>
    public static void Clear()
    {
        //清空上次游戏内容
        if (SocketClient.getInstance() != null)
        {
            SocketClient.getInstance().Disconnect();
            SocketClient.getInstance().UnRegisterAllListener();
        }
		
		// Senders and the HTTP and battle sender references are cleared only when the handler
		// exists; touch listeners are cleared either way.
		if(null != MainThreadHandler.self)
		{
			MainThreadHandler.self.UnRegisterAllNetSender();
            GameData.httpSender = null;
            GameData.httpSender_DownLoad = null;
            Battle.Net.netSender = null;
        }
		
        TouchCenter.UnRegisterAllListener();
    }
    #endregion
}
