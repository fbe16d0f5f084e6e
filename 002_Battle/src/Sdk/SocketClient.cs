/*
 * Keeps one TCP connection to a game server, reads length-prefixed frames on a background thread,
 * and turns them into PushResult entries queued for the main thread. Callers set the address and
 * the connect, heart and disconnect act codes, then call connect with a session id. connect sends
 * that id and starts the receive thread. The server's connect reply starts a heartbeat thread that
 * reports the last push mark through the NetSender every 30 seconds. Push frames carry a mark that
 * must equal lasttimemark, so repeats are dropped. Results are drained with GetPushResultArr, and
 * all queue access goes through queuelock.
 */
using UnityEngine;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
namespace Sdk{
	/// <summary>
	/// Socket client.
	/// </summary>
	public class SocketClient
	{
		//Log前标记
		private const string TAG="SocketClient ";
		private string serverIP;
		private int serverPort;
		private Socket socket;
		private bool isRun=false;
		public bool receiveReady=false;
		private List<PushListener> listenerArr=new List<PushListener>();
		/// <summary>
		/// Next push mark the client expects to deliver. Stop sets it to -1, and Heart reports one
		/// less than it as the last mark received.
		/// </summary>
		private short lasttimemark=0;
		private bool isInitiativeDisconnect=false;
		private string lastSessionId;
		//正在连接的标记
		private bool connecting=false;
		//心跳是否已启动
		bool heartRunning=false;
		/// <summary>
		/// Filled by Broadcast from the receive thread, connect or ClientPush, and emptied by
		/// GetPushResultArr; both sides lock queuelock.
		/// </summary>
		Queue<PushListener.PushResult>pushResultArr=new Queue<PushListener.PushResult>();
		object queuelock=new object();
		System.Threading.Thread heartThread;
		System.Threading.Thread readThread;
		private short heartAct;
		private short connectAct;
		private short disconnectAct;
		static SocketClient socketclient;
		private NetSender httpSender=null;
		/// <summary>
		/// Gets an instance of SocketClient
		/// </summary>
		/// <returns>The instance.</returns>
		public static SocketClient getInstance(){
			// Creates the single shared instance on the first call.
			if(socketclient==null){
				socketclient=new SocketClient();
			}
			return socketclient;
		}
		/// <summary>
		/// Sets the server address.
		/// </summary>
		/// <param name="serverIP">Server ip.</param>
		/// <param name="port">Port.</param>
		public void setServerAddress(string serverIP,int port){
			this.serverIP=serverIP;
			this.serverPort=port;
		}
		/// <summary>
		/// Sets the heart act.
		/// </summary>
		/// <param name="act">Act.</param>
		public void setHeartAct(short act){
			this.heartAct=act;
		}
		/// <summary>
		/// Sets the connect act.
		/// </summary>
		/// <param name="act">Act.</param>
		public void setConnectAct(short act){
			this.connectAct=act;
		}
		/// <summary>
		/// Sets the disconnect act.
		/// </summary>
		/// <param name="act">Act.</param>
		public void setDisconnectAct(short act){
			this.disconnectAct=act;
		}
		/// <summary>
		/// Sets the net sender.
		/// </summary>
		/// <param name="httpSender">Http sender.</param>
		public void setNetSender(NetSender httpSender){
			this.httpSender=httpSender;
		}

		/// <summary>
		/// Registers listener.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void RegisterListener (PushListener listener)
		{
			// A listener registered twice is held only once.
			if (!listenerArr.Contains (listener))
				listenerArr.Add (listener);
		}

		/// <summary>
		/// Uns the register listener.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void UnRegisterListener (PushListener listener)
		{
			if (listenerArr.Contains (listener))
				listenerArr.Remove (listener);
		}
		/// <summary>
		/// 取消所有监听
		/// </summary>
		public void UnRegisterAllListener(){
			// Clearing receiveReady makes the receive thread wait in DealData before handling any
			// push frame, until it is set true again.
			listenerArr.Clear ();
			pushResultArr.Clear ();
			receiveReady=false;
		}

		/// <summary>
		/// Gets the listener arr.
		/// </summary>
		public List<PushListener> GetListenerArr ()
		{
			return listenerArr;
		}
		/// <summary>
		/// 客户端伪造收到服务端数据进行处理
		/// </summary>
		/// <param name="act">Act.</param>
		/// <param name="strData">String data.</param>
		/// <param name="online">If set to <c>true</c> online.</param>
		public void ClientPush(short act,string strData,bool online,long time){

			if (Print.isPrint)
				Print.printString (TAG + "客户端模拟收到推送消息：act=" + act + ",strData=" + strData);

			// Uses the same queue as server data, so the fake message reaches consumers on the
			// next GetPushResultArr call.
			Broadcast (act, true, strData, online, time);
		}
		/// <summary>
		/// Connect the specified sessionId.
		/// </summary>
		/// <param name="sessionId">Session identifier.</param>
		public bool connect(string sessionId){
			//如果正在连接不进行操作
			if (connecting) {
				// A second call while a connect is under way returns true without doing anything.
				return true;
			}
			connecting=true;
			lastSessionId=sessionId;
			socket=new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp); 
			try
			{
				isInitiativeDisconnect=false;
				IPAddress ip;
				// serverIP is parsed as a literal address only if every dot-separated part passes
				// Tools.IsNum; otherwise it goes through DNS.
				string[] ss=Tools.splitStr(serverIP,".",false);
				bool isNum=true;
				for(int i=0;i<ss.Length;i++){
					if(!Tools.IsNum(ss[i])){
						isNum=false;
					}
				}
				if(isNum){
					ip=IPAddress.Parse(serverIP);//IP地址  
				}else{
					IPHostEntry hostInfo = Dns.GetHostEntry(serverIP);  
					// Only the first address returned by DNS is tried.
					ip = hostInfo.AddressList[0];  //或许有多个IP地址需要处理
				}
				IPEndPoint port = new IPEndPoint(ip, serverPort ); //端口号 

				if (Print.isPrint)
					Print.printWarning("TCP准备连接" + ip + ":" + serverPort);
				// Blocks the calling thread until connected or failed; a failure lands in the
				// catch below.
				socket.Connect(port);//同步连接,会一直等待
				if (Print.isPrint)
					Print.printWarning("TCP连接成功");

				DataOutputStream connectStream=new DataOutputStream();
				// The first message after connecting is the session id. The server's connectAct
				// reply arrives later through Receive and DealData.
				connectStream.writeUTF(sessionId);
				Send(connectStream.toByteArray());
				// Any older reader thread is aborted before a new one replaces it.
				if(readThread!=null)
					readThread.Abort();
				readThread=new Thread(new ThreadStart(Receive));
				readThread.Start();
				connecting=false;
				return true;
			}
			catch(Exception ex)
			{
				connecting=false;
				Debug.LogException(ex);
				// A failed connect is reported as disconnectAct, unless Disconnect was called or
				// disconnectAct is 0.
				if(disconnectAct!=0 && !isInitiativeDisconnect){
					Broadcast (disconnectAct, true, "与服务器断开连接", true, 0);
				}

				return false;
			}

		}

		public bool IsConnecting(){
			return connecting;
		}
		/// <summary>
		/// Disconnect socket.
		/// </summary>
		public void Disconnect(){
			Debug.Log("SocketClient Socket主动断开");
			// Set before Stop so that Stop broadcasts no disconnect message.
			isInitiativeDisconnect=true;
			Stop ();
		}
		/// <summary>
		/// Stop Socket.
		/// </summary>
		private void Stop(){
			try{
				// Does nothing unless Receive has set isRun, so a second call returns at once.
				if(isRun){
					try{
						if(socket!=null){
							socket.Shutdown(SocketShutdown.Both);
							socket.Close();
						}
					}catch(Exception e){
						Print.printException(e);
					}
					// With -1, a connect reply carrying mark -1 restarts the numbering.
					lasttimemark=-1;
					readThread=null;
					// Nulling the field makes Heart's CurrentThread check fail on its next wake,
					// which ends that thread.
					heartThread=null;
					isRun=false;

					Debug.LogWarning ("SocketClient 与服务器断开TCP连接");
					if(disconnectAct!=0 && !isInitiativeDisconnect){
						Broadcast (disconnectAct, true, "与服务器断开连接", true, 0);
					}
				}
			}catch(Exception e){
				Debug.LogException(e);
			}
		}
		/// <summary>
		/// Send the specified bytes.
		/// </summary>
		/// <param name="bytes">Content.</param>
		private void Send(byte[] bytes ){
			socket.Send(bytes);
		}
		/// <summary>
		/// 数据处理
		/// </summary>
		/// <param name="content">Content.</param>
		private void DealData (byte[] content)
		{
			// Every frame starts with a short act. A connect reply then holds a result byte and a
			// UTF JSON string; a push holds a short mark followed by UTF-8 text.
			DataInputStream dis = new DataInputStream (content);
			short act= dis.readShort ();

			if(act==connectAct){
				byte result=dis.readByte ();
				string strdata=dis.readUTF ();

				if(result==1){
					TinyJSON.JSONObject j=TinyJSON.JSON.Load(strdata);
					// The reply JSON is an array: element 0 is the server's mark, and element 1 is
					// the payload passed on to listeners.
					short timemark=(short)j[0];
					string str=(string)j[1];

					if (Print.isPrint) 
						Print.printString (TAG + "连接服务器成功|从服务器获取的推送标记：" + timemark);

					//连接第一次记录推送标记,进来的时候还是-1,处理时有+1
					if(timemark==-1){
						lasttimemark=timemark;
					}

					// A mismatch is only logged here; nothing is re-requested in this method.
					if (Print.isPrint && lasttimemark != timemark)
						Print.printString (TAG + "有丢失的推送消息：客户端要接收的编号/服务端给与的编号=" + lasttimemark + "/" + timemark);

					Broadcast (act, true, str, true, 0);
					//只在连接成功时启动心跳
					if (heartAct!=0)
					{
						// The heart thread is restarted on every successful connect reply.
						if(heartThread!=null)
							heartThread.Abort();
						heartThread=new Thread(new ThreadStart(Heart));
						heartThread.Start();
					}else{
						if (Print.isPrint)
							Print.printString (TAG + "未设置心跳的act，未启动心跳线程");
					}
			
				}else{
					
					// A refused connect is broadcast with success false, and then the connection
					// is closed.
					Broadcast (act, false, strdata, true, 0);
					Stop ();
				}

			}else{
				//在执行worker前必须先注册监听，否则会造成消息被跳号
				while (!receiveReady) {
					// Polls every 500 ms, so no push reaches the queue before listeners are ready;
					// the frame already read waits in dis.
					Thread.Sleep (500);
				}

				short timemark = dis.readShort ();

				// Only the expected mark is delivered. For example, with lasttimemark 5, frame 5
				// is delivered and the expected mark becomes 6; a repeated 5 or a later 7 is then
				// dropped.
				if(lasttimemark ==timemark){
					lasttimemark++;//这里先自增1，不然lasttimemark的值都错了，导致一直请求补丢失的推送包
					byte[] content1 = dis.readLeftBytes ();
					string resolveStr = System.Text.Encoding.UTF8.GetString (content1);
					
					Broadcast (act, true, resolveStr, true, 0);
				}else{
					if (Print.isPrint)
						Print.printString (TAG + "忽略重复的推送消息：" + timemark);
				}
			}
		}

		/// <summary>
		/// Only enqueues the result; listeners are not called from this thread.
		/// </summary>
		private void Broadcast(short act,bool success, string strData,bool online,long time){
			lock(queuelock){
				pushResultArr.Enqueue (new PushListener.PushResult (act, success, strData, online,time));
			}

			if (Print.isPrint)
				Print.printString (TAG + "广播act=" + act + ",success=" + success + ",strData=" + strData);
		}

		/// <summary>
		/// 取出队列中消息
		/// </summary>
		/// <returns>The push result arr.</returns>
		/// <param name="result">Result.</param>
		public int GetPushResultArr(ref List<PushListener.PushResult>result){

			// Appends to the caller's list without clearing it, so the count includes any items
			// already in it.
			lock(queuelock){
				while(pushResultArr.Count>0){
					result.Add(pushResultArr.Dequeue());
				}
				return result.Count;
			}
		}
		/// <summary>
		/// 读取服务器发送
		/// </summary>
		private void Receive()
		{
			isRun=true;
			Debug.Log("SocketClient 启动tcp接收线程");
			while (isRun)
			{
				try
				{
					// Each Receive fills at most one byte, so n is either 0 or 1.
					byte[] bytes = new byte[1];//一次读取一字节
					MemoryStream lengthStream=new MemoryStream();
					for(int i=0;i<4;i++){
						int n=socket.Receive(bytes);
						// Zero bytes means the peer closed. isRun is cleared first, so the Stop in
						// the catch returns at once and the disconnect is broadcast only here.
						if(n==0){
							if(disconnectAct!=0 && !isInitiativeDisconnect){
								Broadcast (disconnectAct, true, "与服务器断开连接", true, 0);
							}
							isRun=false;
							throw new Exception();
						}
						lengthStream.WriteByte(bytes[0]);
					}
					byte[] lengthbyte=lengthStream.ToArray();

					// The length arrives big-endian and is reversed for BitConverter. For example,
					// bytes 00 00 00 10 give 16.
					System.Array.Reverse(lengthbyte);
					int length=BitConverter.ToInt32(lengthbyte,0);
					lengthStream=new MemoryStream();
					// The length counts only the bytes after the 4-byte prefix, starting with the
					// act.
					for(int i=0;i<length;i++){
						int n=socket.Receive(bytes);
						if(n==0){
							throw new Exception();
						}
						lengthStream.WriteByte(bytes[0]);
					}
					byte[] lengthandcontent=lengthStream.ToArray();
					DealData(lengthandcontent);
				}
				catch(Exception)
				{
					// Any read or parse error ends the loop and closes the socket through Stop.
					Stop();
					break;
				}
			}
			Debug.Log ("SocketClient 接收线程结束");
		}

		/// <summary>
		/// 心跳线程
		/// </summary>
		private void Heart(){
			while(isRun && httpSender!=null ){
				// Sleeps 30000 ms, so the first heartbeat goes out 30 seconds after the thread
				// starts.
				Thread.Sleep(2000*15);
				// Ends this thread if a newer heart thread replaced it or Stop cleared the field.
				if(heartThread!=Thread.CurrentThread)
					break;

				//带上sid验证用户
				short tmpheartAct=heartAct;



				DataOutputStream writer=new DataOutputStream();
				writer.writeShort(tmpheartAct);
				writer.writeLong(GameData.GetServerTime());
				writer.writeUTF(lastSessionId);
				// lasttimemark minus one is the last mark actually delivered.
				writer.writeShort((short)(lasttimemark-1));
				string test=string.Format("发送心跳, mark={0}", lasttimemark-1);
				// The heartbeat goes through the NetSender, not through this socket.
				httpSender.send(tmpheartAct,writer.toByteArray(),Games.Game.GetInstance(),test,null,false,4000);
				if (Print.isPrint)
					Print.printString (TAG + test);
			}
		}
	}
}
