/*
 * Builds and sends the client's HTTP requests for login, server selection, game-server logon and
 * battle actions, and handles every reply in one listener. Each body starts with a short act code
 * and a long local time; every request except the user login then adds the session id. Successful
 * replies drive the login chain: act 142 stores the session id and calls getServerList, act 203
 * picks a server and calls logonGameServer, and act 302 creates the main role and calls tcpLink.
 * All calls share netSender, and most calls reset its address, so the last call decides where the
 * next request goes.
 */
using System;
using UnityEngine;
using Sdk;
using System.Collections.Generic;
using TinyJSON;



namespace Battle
{
	public class Net
	{
		/// <summary>
		/// The shared HTTP sender. login creates it, or the battle calls create it lazily, and each
		/// new one is registered with MainThreadHandler.
		/// </summary>
		public static NetSender netSender;
		
		/// <summary>
		/// The TCP host and port are filled from the chosen entry in the act 203 reply and are read
		/// by tcpLink. Both stay unset until that reply arrives.
		/// </summary>
		private static string tcpServerAddress;
		private static int tcpPort;
		/// <summary>
		/// A separate sender handed to the socket client for heartbeats. It is created once and
		/// then reused.
		/// </summary>
		private static NetSender heartSender;
		public static GameObject infoLabel;
		
		/// <summary>
		/// 登陆用户服
		/// </summary>
		public static void login( string username, string pwd )
		{
			// login always replaces netSender with a new registered sender aimed at the user
			// server, after setting the resource path.
			Tools.SetResPath( "/telvato/" );
			
			netSender = new NetSender();
			MainThreadHandler.GetInstance().RegisterNetSender( netSender );
			netSender.setServerAddress( userServerHost + "/game_user/game.do" );
			DataOutputStream dos = new DataOutputStream();
			// Device and client fields, sent as one JSON string array in this fixed order.
			List<object> l = TinyJSON.JSON.MakeArray();
			l.Add("0");
            l.Add("大米");
            l.Add("超级大米");
            l.Add("6.0");
            l.Add("6.0");
            l.Add("1920*1080");
            l.Add("1");
            l.Add("1");
            l.Add("1");
            l.Add("111111");
            l.Add("222222");
            l.Add("1000");
            l.Add("2000");
			short act = 142;
			// Body layout: act, local time, user name, password, the JSON array, then one more
			// string. The same act goes to send, and the listener branches on it.
			dos.writeShort (act);
			long serverTime  = Tools.GetTime_Local();
			dos.writeLong( serverTime );
			
			dos.writeUTF( username );
			dos.writeUTF( pwd );
			dos.writeUTF( TinyJSON.JSON.ToJson( l ) );
			dos.writeUTF( "001" ); //insterId，没用
			netSender.send( act, dos.toByteArray(), new MyNetListener(), null );
		}
		
		private static string userServerHost = "192.168.12.5:85";
		
		static UnityEngine.Object lockObj = new UnityEngine.Object();
		
		
		/// <summary>
		/// 得到服务器列表
		/// </summary>
		public static void getServerList()
		{
			// Uses netSender as it stands, so login must have created it first. The act 142 reply
			// handler makes this call.
			DataOutputStream dos = new DataOutputStream();
			
			short act = 203;
			dos.writeShort( act );
			long serverTime  = Tools.GetTime_Local();
			dos.writeLong( serverTime );
			
			dos.writeUTF( GameData.sessionId );
			netSender.send( act, dos.toByteArray(), new MyNetListener(), null );
			
		}
		
		/// <summary>
		/// 游戏服登陆
		/// </summary>	
		public static void logonGameServer( string gameServerAddress )
		{
			//登陆后，使用新地址进行通信
			netSender.setServerAddress( gameServerAddress + "game.do" );
			
			// After this line, netSender posts to the chosen game server's game.do address.
			DataOutputStream dos = new DataOutputStream();
			short act = 302;
			dos.writeShort( act );
			long serverTime  = Tools.GetTime_Local();
			dos.writeLong( serverTime );

			dos.writeUTF( GameData.sessionId );
			netSender.send( act, dos.toByteArray(), new MyNetListener(), null );
		}
		
		/// <summary>
		/// 游戏服登陆后，建立tcp长连接
		/// </summary>
		public static void tcpLink()
		{
			// Needs tcpServerAddress, tcpPort and the session id from earlier replies, and is
			// called from the act 302 reply. Act 304 is set as the socket heartbeat.
			SocketClient.getInstance().receiveReady = true;
			
			SocketClient.getInstance().setServerAddress( tcpServerAddress, tcpPort );
			SocketClient.getInstance().setConnectAct( TcpAct.ACT_CONNECT );
			SocketClient.getInstance().setDisconnectAct( TcpAct.ACT_DISCONNECT );
			SocketClient.getInstance().setHeartAct( 304 );
			// The heartbeat sender is created once, against the game server HTTP address known at
			// that moment. Later calls reuse it without changing its address.
			if( heartSender == null ){
				heartSender = new NetSender();
				heartSender.setServerAddress( GameData.GetGameServerHttpAddress() + "game.do" );
			}
			SocketClient.getInstance().setNetSender( heartSender );
			SocketClient.getInstance().connect( GameData.sessionId );	
		}

		/// <summary>
		///请求战斗数据
		/// </summary>		
		public static void battleReplay( long battleId )
		{
			// battleReplay, enterBattle and sendAct each create and register a sender when none
			// exists. This lets them work without the login chain, as long as GameData holds a
			// game server address.
			if( netSender == null )
			{
				netSender = new NetSender();
				MainThreadHandler.GetInstance().RegisterNetSender( netSender );
			}
			netSender.setServerAddress( GameData.GetGameServerHttpAddress() + "game.do" );
			Print.printWarning( "发送服务器=" + GameData.GetGameServerHttpAddress() + "game.do" );
			short act = HttpAct.ACT_DEBUG_BATTLE_REPLAY;
			DataOutputStream dos = new DataOutputStream();
			dos.writeShort( act );
			long serverTime  = Tools.GetTime_Local();
			dos.writeLong( serverTime );

			dos.writeUTF( GameData.sessionId );
			dos.writeLong( battleId );
			netSender.send( act, dos.toByteArray(), new MyNetListener(), null );
		}
		
		/// <summary>
		/// 进入战斗
		/// </summary>		
		public static void enterBattle( int type, int eventId, int pkPlayerId )
		{
			if( netSender == null )
			{
				netSender = new NetSender();
				MainThreadHandler.GetInstance().RegisterNetSender( netSender );
			}
			netSender.setServerAddress( GameData.GetGameServerHttpAddress() + "game.do" );
			// Type 1 sends a random battle request with a fixed int 2. Type 2 sends a story battle
			// request with eventId. Any other type sends nothing.
			if( type == 1 )
			{//随机战
				DataOutputStream dos1 = new DataOutputStream();
				short act1 = HttpAct.ACT_SCENE_RAN_BATTLE;
				dos1.writeShort( act1 );
				long serverTime1  = Tools.GetTime_Local();
				dos1.writeLong( serverTime1 );

				dos1.writeUTF( GameData.sessionId );
				dos1.writeInt( 2 );
				netSender.send( act1, dos1.toByteArray(), new MyNetListener(), null );
			}else if( type == 2 )
			{//剧情战
				DataOutputStream dos2 = new DataOutputStream();
				short act2 = HttpAct.ACT_SCENE_STORY_BATTLE;
				dos2.writeShort( act2 );
				long serverTime2  = Tools.GetTime_Local();
				dos2.writeLong( serverTime2 );

				dos2.writeUTF( GameData.sessionId );
				dos2.writeInt( eventId );
				netSender.send( act2, dos2.toByteArray(), new MyNetListener(), null );
			}
		}
		
		
		/// <summary>
		/// 用于发送战斗指令（进入战斗也算指令）
		/// </summary>
		/// <param name='act'>
		/// 1为请求战斗命令，2发送命令，3准备命令.
		/// </param>
		/// <param name='cmdJson'>
		/// Cmd json.
		/// </param>


		public static void sendAct( short act, string cmdJson )
		{
			if( netSender == null )
			{
				netSender = new NetSender();
				MainThreadHandler.GetInstance().RegisterNetSender( netSender );
			}
			// Battle commands go to battle.do rather than game.do, and netSender keeps this
			// address for any later call that does not reset it.
			netSender.setServerAddress( GameData.GetGameServerHttpAddress() + "battle.do" );
			DataOutputStream dos = new DataOutputStream();
			dos.writeShort( act );
			long serverTime  = Tools.GetTime_Local();
			dos.writeLong( serverTime );

			dos.writeUTF( GameData.sessionId );
			//发送CMD时才需要提供BATTLE_ID
			dos.writeLong( BattleData.getInstance().battleId );			
			dos.writeUTF( cmdJson );
			netSender.send( act, dos.toByteArray(), new MyNetListener(), cmdJson );
		}

		/// <summary>
		/// One listener handles every act: it branches on the act code and treats result 0 as
		/// success.
		/// </summary>
		private class MyNetListener : NetListener
		{
			public void callBack( int act, int result, string strData )
			{
				if( act == HttpAct.ACT_SCENE_RAN_BATTLE || act == HttpAct.ACT_SCENE_STORY_BATTLE )
				{
					// Battle start failures are shown to the player in an alert. Success needs no
					// action here.
					if( result != 0 )
					{
						UI_Alert.ShowAlert( "发起战斗失败，原因=" + strData, 1 );
					}
				}else if( act == 142 )
				{	
					if( result == 0 )
					{
						JSONObject jsonData = TinyJSON.JSON.Load( strData );
						// The first array element of the reply is the session id, which every
						// later request sends.
						GameData.sessionId = (string)jsonData[0];
						UnityEngine.Debug.Log( "sessionId received" );
						getServerList();
						
					}else
					{
						UnityEngine.Debug.LogWarning( "NetAct.ACT_USER_LOGIN fail:" + strData );			
					}
				}else if( act == 203 )
				{
					if( result == 0 )
					{
						JSONObject jsonData = TinyJSON.JSON.Load( strData );
						JSONObject serverList = jsonData[0];
						UnityEngine.Debug.Log( serverList.ToJson() );
						// Every entry whose name contains the fixed substring starts a logon,
						// using columns 5, 6 and 7 as the HTTP address, TCP host and TCP port.
						// Several matches log on several times and the last one's values remain;
						// no match ends the chain here.
						for( int i = 0; i < serverList.Count ; ++i )
						{
							string serverName = (string)serverList[i][1];
							//只允许登陆指定服
							if( serverName.IndexOf( "张三" ) != -1 )
							{
								GameData.SetGameServerAddress( (string)serverList[i][5], (string)serverList[i][6],  Sdk.Tools.str2int((string)serverList[i][7]) );
								UnityEngine.Debug.Log( "游戏服http=" + GameData.GetGameServerHttpAddress() );
								tcpServerAddress = (string)serverList[i][6];
								tcpPort = Sdk.Tools.str2int( (string)serverList[i][7] );
								logonGameServer((string)serverList[i][5]);
							}
						}
					}else
					{
							UnityEngine.Debug.LogWarning( "NetAct.ACT_SERVER_LIST fail:" + strData );			
					}
				}else if( act == 302 )
				{
					if( result == 0 )
					{
						JSONObject jsonData = TinyJSON.JSON.Load( strData );
						JSONObject player = jsonData["player"];
						// The first element of the player object becomes the id of a new main
						// role, before the TCP link opens.
						int playerId = (int)player[0];
						GameData.mainRole = new Role( 1, false, null );
						GameData.mainRole.Id = playerId;
						tcpLink();
					}else
					{
							
							UnityEngine.Debug.LogWarning( "NetAct.ACT_PLAYER_LOGIN fail:" + strData );			
					}
				}else if( act == HttpAct.ACT_DEBUG_ENTER_BATTLE )
				{
					if( result == 0 )
					{
						UnityEngine.Debug.Log( "请求战斗返回结果" + strData );
					}else
					{
							
						UnityEngine.Debug.LogWarning( "HttpAct.ACT_DEBUG_ENTER_BATTLE fail:" + strData );			
					}
				}else if( act == HttpAct.ACT_SEND_COMMAND )
				{
					if( result == 0 )
					{
						UnityEngine.Debug.Log( "发送战斗指令返回结果" + strData );
					}else
					{
							
						UnityEngine.Debug.LogWarning( "HttpAct.ACT_SEND_COMMAND fail:" + strData );			
					}
				}else if( act == HttpAct.ACT_PREPARE_COMMAND )
				{
					if( result == 0 )
					{
						JSONObject jsonData = TinyJSON.JSON.Load( strData );
						// The command timer seconds arrive under the numeric string keys of
						// CMD_TOTAL_SECOND and CMD_LEFT_SECOND, and the battle countdown is then
						// started from them.
						BattleConfig.cmdCounterTotalSec = (int)jsonData[((int)JSONWrap.KEY.CMD_TOTAL_SECOND).ToString() ];
						BattleConfig.cmdCounterLeftSec = (int)jsonData[((int)JSONWrap.KEY.CMD_LEFT_SECOND).ToString() ];
						
						Battle.getInstance().initTimeCounter();
					}else
					{											
						// On failure only the total is zeroed. The left seconds keep their
						// previous value, and the countdown is not started.
						BattleConfig.cmdCounterTotalSec = 0;
					}
				}
				
			}
			
		}
	}
}
