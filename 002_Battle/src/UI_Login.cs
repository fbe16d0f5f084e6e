/*
 * Runs the account and server-selection flow of the login scene, and ends by loading the "Game"
 * scene. Awake either logs a saved user in, shows the login form, or, after a server change, goes
 * straight to the server list. Each panel switch sets the static state_LoginUI, and OnMyClick uses
 * it to decide which taps it handles. Requests go out through GameData.httpSender with this object
 * as listener. The five-argument callBack then chains the steps: user login (142) asks for the
 * server list (203), which opens either the activation-gated list or the last-server panel. Role
 * login (302) opens the socket, and MyPushListener loads the game once the socket connects.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using UnityEngine;

using Sdk;

/// <summary>
/// Login screen component; it is also the touch listener registered with TouchCenter and the
/// network listener for every request sent from this class.
/// </summary>
public class UI_Login : UI, NetListener, NetListenerEx, TouchListener
{
	#region 组件成员
	private const string TAG = "UI_Login ";
	private const string pfbName = "UI_Login";

	public const byte minLen_RoleName = 2;
	public const byte maxLen_RoleName = 6;

	/// <summary>
	/// Account names must be 6 to 14 characters inclusive and passwords 6 to 16; TextLengthControl
	/// enforces both bounds after the character checks pass.
	/// </summary>
	private const byte minLen_UserName = 6;
	private const byte maxLen_UserName = 14;

	private const byte minLen_Password = 6;
	private const int maxLen_Password = 16;
	
	/// <summary>
	/// Which panel of the login screen is showing. Update, OnMyClick and CheckUserNamePasswordOk
	/// all branch on it, so every panel-opening method must set it last.
	/// </summary>
	public enum STATE_LOGIN_UI
	{
		State_Logo = 0,
		State_Login = 1,
		State_Register = 2,
		State_FindPassWord = 3,
		State_Protocol = 4,
		State_ServerList = 5,
		State_CreateRole = 6,
		State_SetServerAdress = 7,
		State_LastLoginServer = 8,
	}
	/// <summary>
	/// Static so that the static validator can tell the login form from registration without an
	/// instance.
	/// </summary>
	public static STATE_LOGIN_UI state_LoginUI;

	/// <summary>
	/// A server whose State column parses to this value gets its enter button hidden and its Note
	/// text shown in the list.
	/// </summary>
	private const byte server_Down = 1;

	/// <summary>
	/// Set in Awake and cleared in DestroyUI; nested listeners and static senders reach the live
	/// screen through it, so they must not run after the screen is destroyed.
	/// </summary>
	private static UI_Login self;

	/// <summary>
	/// Column positions inside each server's string array, in the order the 203 response lists a
	/// server's values.
	/// </summary>
	public enum Index_Server  
    {
		Id=0,
		Name=1,
		State=2,
		Tip=3,
		Note=4,
		HttpAddress = 5,
		SocketAdress = 6,
		SocketPort = 7,
		DownLoadUrl = 8,
		VirtualId = 9,
    }
	/// <summary>
	/// Wraps one server row so that cloned list entries can carry it on a UILink component and the
	/// click handler can read it back.
	/// </summary>
	public class ServerItem
	{
		private string[] serverInfo;

		public ServerItem(string[] serverInfo)
		{
			this.serverInfo = serverInfo;
		}
		public string[] ServerInfo
		{
			get
			{
				return this.serverInfo;
			}
		}
	}

	#region 登录
	private Transform root1_Login;
	private Transform root2_Login;

	private UIPopupList popupList_UserName;
	private UIInput input_UserName;
	private UIInput input_Psw;
	private UIImageButton iBtn_Login;
	private UIImageButton iBtn_Reg;
	private UILabel lab_QuickReg;
	private UILabel lab_FindPsw;

	private UISprite spr_Title;
	private UILabel lab_Ver;
	private UIInput clickInput;
	private UIPopupList clickPopupList;
	#endregion

	#region
	private Transform root_LastLoginServer;
	private UIImageButton iBtn_EnterLastLoginServer;
	private UILabel lab_UserName_LastLoginServer;
	private UILabel lab_ServerName_LastLoginServer;
	private UILabel lab_ChooseUser_LastLoginServer;
	private UILabel lab_ChooseServer_LastLoginServer;
	#endregion

	#region 服务器列表
	/// <summary>
	/// Rebuilt from scratch on every 203 response; it may be cut to its first three rows while
	/// activation is pending.
	/// </summary>
	private static String[][] allServerInfo;
	/// <summary>
	/// Virtual ids of recently entered servers; element 0 is the one offered for quick entry. Null
	/// when the response lists none, which also selects the list layout without a recent row.
	/// </summary>
	private static int[] serverIdArr_Lately;

	/// <summary>
	/// Row chosen for entry; it must be set before SendLoginOfPlayer, which takes the HTTP and
	/// socket addresses from it.
	/// </summary>
	private static String[] serverInfo_Enter;

	public static String[] ServerInfo_Enter
	{
		get
		{
			return UI_Login.serverInfo_Enter;
		}
	}

	private GameObject cloneObj_ServerItem;

	private Transform root_ServerList;
	public static UISprite spr_S_C;

	/// <summary>
	/// Non-null only during the 0.5 second wait before the create-role camera move starts; while it
	/// exists OnMyClick ignores every tap.
	/// </summary>
	private GameObject obj_Temp_WaitOpenCreateRole;

	/// <summary>
	/// Slide animation state: the opening method sets start, end and start time, and Update moves
	/// the root picked by state_LoginUI until UI_CreateRole.MoveObj reports it finished.
	/// </summary>
	private float speed_Root = 2200;
	private bool isMove_Root;
	private Vector3 startPos_Root;
	private Vector3 endPos_Root;
	private float startTime_Root;

	private UIButton btn_CloseServerList;


	private Transform root_HaveLately;
	private Transform sonRoot_LatelyServer_HaveLately;

	private Transform sonRoot_AllServer_HaveLately;
	private UIScrollView sv_AllServer_HaveLately;
	private UITable table_AllServer_HaveLately;

	private Transform root_NoLately;
	private UIScrollView sv_AllServer_NoLately;
	private UITable table_AllServer_NoLately;
	#endregion

	#region 注册
	private Transform root_Reg;
	private UIButton btn_CloseReg;
	private UIImageButton iBtn_Reg_RegUI;

	private UIToggle toggle_LookProtocol;
	private UILabel lab_OpenProtocol;

	private UIInput input_UserName_RegUI;
	private UIInput input_Psw_RegUI;
	private UIInput input_PswOk_RegUI;
	#endregion

	#region 帐号激活
	/// <summary>
	/// Taken from field 1 of the user-login reply and set true when an activation request (201)
	/// succeeds; read only through IsNeedUserActivation.
	/// </summary>
	private static bool isUserActivation;

	private Transform root_UserActivation;
	private UIInput input_ActivationCode;
	private UIImageButton iBtn_ActivationCode_Ok;
	#endregion

	/// <summary>
	/// Raised by ChangeServer before the scene reloads so that the next Awake skips login and opens
	/// the server list; Awake clears it again.
	/// </summary>
	public static bool isChangeServer;
	#endregion
	
	#region 系统函数
	public UI_Login(){}

	/// <summary>
	/// Instantiates the login prefab under the login anchor; Awake on the new object then does the
	/// setup.
	/// </summary>
	public static void OpenUI()
	{
		GameObject tempTest = UIManager.MakeUI("UI/Prefabs/Login/UI_Login", LoginRoot.anchor_LoginUI_Info);
		tempTest.name = pfbName;
	}
	
	public static UI_Login GetInstance()
	{
		return self;
	}
	
	/// <summary>
	/// The main-thread handler and TouchCenter registration come first so that later taps and
	/// callbacks have somewhere to land. Create-role scene data is loaded up front.
	/// </summary>
	void Awake() {
		MainThreadHandler.CreateMainThreadHandlerObj();
		self = this;
        TouchCenter.registerListener(this);
		UI_CreateRole.LoadMap();

		#region 组件
	    // Only the outer login root is resolved here; the sub-panels are looked up lazily by the
	    // methods that open them.
	    root1_Login = transform.Find("Root1-Login");
		root2_Login = root1_Login.Find("Root2-Login");
		root2_Login.gameObject.SetActive(false);

		spr_Title = root1_Login.Find("Spr_Title").GetComponent<UISprite>();
		spr_S_C = transform.Find("Spr_S_C").GetComponent<UISprite>();
		lab_Ver = root1_Login.Find("Lab-Ver").GetComponent<UILabel>();
		lab_Ver.text = "V"+GameData.ver_Code;

		UI_Notice.OpenUI(root1_Login);

	    #endregion
		
		// A fresh start reports the game opening and then logs in automatically if a user name is
		// already stored. A server change reuses the session and shows the list.
		if (!isChangeServer)
		{
			SendUserOpenGame();

			if (!string.IsNullOrEmpty(GameData.userName))
			{
				SendLoginOfUser();
			}
			else
			{
				OpenLogin();
			}
		}
		else
		{
			OpenServerList();
			isChangeServer = false;
		}

		GameMusic.PlayBgMusic(UI_CreateRole.musicNum_Login, 1, true);

		// Marks the game as being in its login stage for code elsewhere that reads
		// GameData.stateGame.
		GameData.stateGame = 1;
	}

	/// <summary>
	/// Per frame this handles the Android back key, advances the panel slide, and advances the
	/// camera move that opens or closes role creation.
	/// </summary>
	void Update()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				GameSet.AskExitGame("是否退出游戏？");
				return;
			}
		}
		// Only the last-server panel and the server list slide; in other states the flag stays
		// set, but nothing moves.
		if (isMove_Root)
		{
			Transform root = null;
			if (state_LoginUI == STATE_LOGIN_UI.State_LastLoginServer)
			{
				root = root1_Login;
			}
			else if (state_LoginUI == STATE_LOGIN_UI.State_ServerList)
			{
				root = root_ServerList;
				// Both tables are repositioned on every frame of the slide so that their layout
				// keeps up with the moving root.
				table_AllServer_HaveLately.repositionNow = true;
				table_AllServer_NoLately.repositionNow = true;
			}
			if (null != root)
			{
				bool isMoveOver = UI_CreateRole.MoveObj(root, startPos_Root, endPos_Root, startTime_Root, speed_Root);
				if (isMoveOver == true)
				{
					isMove_Root = false;
				}
			}
		}
		// Phase 1 moves the camera from far to near and fades the overlay sprite in; phase 2 does
		// the reverse.
		if (UI_CreateRole.isMove_Camera_S_C)
		{
			Vector3 startPos = Vector3.zero;
			Vector3 endPos = Vector3.zero;
			if (UI_CreateRole.phase_S_C_Choose == UI_CreateRole.openCreateRoleUI_Phase1)
			{
				startPos = UI_CreateRole.cameraPos_Login_Far;
				endPos = UI_CreateRole.cameraPos_Login_Near;
			}
			else if (UI_CreateRole.phase_S_C_Choose == UI_CreateRole.closeCreateRoleUI_Phase2)
			{
				startPos = UI_CreateRole.cameraPos_Login_Near;
				endPos = UI_CreateRole.cameraPos_Login_Far;
			}
			// gress is treated as progress from 0 to 1 and used directly as alpha. For example, at
			// 0.25 the sprite alpha is 0.25 when opening and 0.75 when closing.
			float gress = UI_CreateRole.MoveObj2(LoginRoot.camera_LoginScene.transform, startPos, endPos, UI_CreateRole.startTime_Camera_S_C, UI_CreateRole.speed_LoginCamera);
			if (UI_CreateRole.phase_S_C_Choose == UI_CreateRole.openCreateRoleUI_Phase1)
			{
				spr_S_C.color = new Color(1, 1, 1, gress);
			}
			else if (UI_CreateRole.phase_S_C_Choose == UI_CreateRole.closeCreateRoleUI_Phase2)
			{
				spr_S_C.color = new Color(1, 1, 1, 1 - gress);
			}

			// When the move ends, phase 1 opens the create-role UI and hides this screen. Phase 2
			// restores whichever panel was showing before creation began, along with its state.
			if (gress >= 1)
			{
				UI_CreateRole.isMove_Camera_S_C = false;

				if (UI_CreateRole.phase_S_C_Choose == UI_CreateRole.openCreateRoleUI_Phase1)
				{
					UI_CreateRole.OpenUI();
					gameObject.SetActive(false);
				}
				else if (UI_CreateRole.phase_S_C_Choose == UI_CreateRole.closeCreateRoleUI_Phase2)
				{
					if (UI_CreateRole.preState_OpenCreateRoleUI == STATE_LOGIN_UI.State_ServerList)
					{
						root_ServerList.gameObject.SetActive(true);
						state_LoginUI = STATE_LOGIN_UI.State_ServerList;
					}
					else if (UI_CreateRole.preState_OpenCreateRoleUI == STATE_LOGIN_UI.State_LastLoginServer)
					{
						root1_Login.gameObject.SetActive(true);
						state_LoginUI = STATE_LOGIN_UI.State_LastLoginServer;
					}
				}
			}
		}
	}
	/// <summary>
	/// Drives the shared timer manager from the physics tick whenever an instance exists.
	/// </summary>
	private void FixedUpdate()
	{
		if (MyTimeManager.GetInstance() != null)
		{
			MyTimeManager.GetInstance().ManageTimes();
		}
	}
	#endregion
	
	#region 事件
	/// <summary>
	/// Returns true when the tap was consumed. Taps are refused while an HTTP request awaits its
	/// result, while the socket is connecting, or during any slide, camera move or create-role
	/// wait.
	/// </summary>
	public bool OnMyClick(GameObject obj)
	{
		if (Print.isPrint)
		{
			Print.printString("UI_Login OnMyClick() state_LoginUI=" + state_LoginUI);
		}

		if (GameData.httpSender.NetNeedWaitResult())
		{
			return false;
		}
		if (Sdk.SocketClient.getInstance().IsConnecting())
		{
			return false;
		}

		if (isMove_Root || UI_CreateRole.isMove_Camera_S_C || null!=obj_Temp_WaitOpenCreateRole)
		{
			return false;
		}
		if (state_LoginUI == STATE_LOGIN_UI.State_Login)
		{
			// Remembering the tapped field or list lets OnInputComplete and OnSelectionChange know
			// which control finished.
			if (obj == input_UserName.gameObject)
			{
				clickInput = input_UserName;
				return true;
			}
			else if (obj == input_Psw.gameObject)
			{
				clickInput = input_Psw;
				return true;
			}
			else if (obj == iBtn_Login.gameObject)
			{
				// The inputs are copied into GameData before validation, so rejected values still
				// replace the stored name and password.
				GameData.userName = input_UserName.value;
				GameData.userPassWord = input_Psw.value;

				if (Print.isPrint)
				{
					Print.printString("UI_Login userName=" + GameData.userName);
				}

				if (!string.IsNullOrEmpty(GameData.userName))
				{
					if (!string.IsNullOrEmpty(GameData.userPassWord))
					{
						// The account is checked before the password; each check shows its own
						// alert and stops at the first failure.
						bool isUserNameLenValid = TextLengthControl("帐号", GameData.userName, maxLen_UserName, minLen_UserName);
						if (isUserNameLenValid)
						{
							bool isUserPasswordLenValid = TextLengthControl("密码", GameData.userPassWord, maxLen_Password, minLen_Password);
							if (isUserPasswordLenValid)
							{
								SendLoginOfUser();
							}
						}
					}
					else
					{
						UI_Alert.ShowAlert("请输入密码", 1.0f);
					}
				}
				else
				{
					UI_Alert.ShowAlert("请输入帐号", 1.0f);
				}
				return true;
			}
			else if (obj == iBtn_Reg.gameObject)
			{
				OpenReg();
				return true;
			}
			else if (obj == lab_QuickReg.gameObject)
			{
				SendQuickRegister();
				return true;
			}
			else if (obj == popupList_UserName.gameObject)
			{
				clickPopupList = popupList_UserName;
				return true;
			}
		}
		else if (state_LoginUI == STATE_LOGIN_UI.State_LastLoginServer)
		{
			if (obj == iBtn_EnterLastLoginServer.gameObject)
			{
				// If activation is pending, the server list, which holds the activation field, is
				// opened instead of entering.
				if (IsNeedUserActivation())
				{
					OpenServerList();
					UI_Alert.ShowAlert("请先激活账号", 1.0f);
					return true;
				}

				// With no recent servers the first server in the list is used. Otherwise the
				// server whose virtual id matches the most recent one is chosen; if none matches,
				// the first server in the list is used as well.
				String[] serverInfo=null;
				if (serverIdArr_Lately == null)
				{
					serverInfo = allServerInfo[0];
				}
				else
				{
					for (int i = 0; i < allServerInfo.Length; i++)
					{
						int tempVirtualId = Tools.str2int(allServerInfo[i][(int)Index_Server.VirtualId]);
						if (tempVirtualId == serverIdArr_Lately[0])
						{
							serverInfo = allServerInfo[i];
							break;
						}
					}
					if (serverInfo == null)
					{
						serverInfo = allServerInfo[0];
					}
				}
				// The chosen row fills GameData and serverInfo_Enter in the same way the
				// server-list branch does, before the role-login request.
				GameData.serverId = Tools.str2int(serverInfo[(int)Index_Server.Id]);
				GameData.server_virtualId = Tools.str2int(serverInfo[(int)Index_Server.VirtualId]);
				GameData.serverName = serverInfo[(int)Index_Server.Name];
				GameData.server_downLoadUrl = serverInfo[(int)Index_Server.DownLoadUrl];
				serverInfo_Enter = serverInfo;

				SendLoginOfPlayer();
				return true;
			}
			else if (obj == lab_ChooseUser_LastLoginServer.gameObject)
			{
				// The socket is dropped and its listeners cleared before the logout request; the
				// 202 reply reopens the login form.
				Sdk.SocketClient.getInstance().Disconnect();
				Sdk.SocketClient.getInstance().UnRegisterAllListener();

				SendUserLogOut();
				return true;
			}
			else if (obj == lab_ChooseServer_LastLoginServer.gameObject)
			{
				OpenServerList();
				return true;
			}
		}
		else if (state_LoginUI == STATE_LOGIN_UI.State_ServerList)
		{
			// List entries are clones, so the enter button is matched by its object name and not
			// by a stored reference.
			if (obj.name.Equals("Btn-Enter"))
			{
				if (IsNeedUserActivation())
				{
					UI_Alert.ShowAlert("请先激活账号", 1.0f);
					return true;
				}

				// The UILink holding the row sits on the button's parent, the cloned ServerItem
				// object.
				ServerItem serverItem = obj.transform.parent.GetComponent<UILink>().ServerItem;
                String[] serverInfo = serverItem.ServerInfo;
				GameData.serverId = Tools.str2int(serverInfo[(int)Index_Server.Id]);
				GameData.server_virtualId = Tools.str2int(serverInfo[(int)Index_Server.VirtualId]);
				GameData.serverName = serverInfo[(int)Index_Server.Name];
				GameData.server_downLoadUrl = serverInfo[(int)Index_Server.DownLoadUrl];
				serverInfo_Enter = serverInfo;

				SendLoginOfPlayer();
				return true;
			}
			else if (obj == btn_CloseServerList.gameObject)
			{
				OpenLastLoginServer();
			    
			    return true;
			}
			else if (obj == iBtn_ActivationCode_Ok.gameObject)
			{
				// Activation controls live inside the server-list panel, so their taps are handled
				// in this state.
				String code = input_ActivationCode.value;
				if (!string.IsNullOrEmpty(code))
				{
					SendUserActivation(code);
				}
				else
				{
					UI_Alert.ShowAlert("请输入激活码", 1.0f);
				}
				return true;
			}
		}
		else if (state_LoginUI == STATE_LOGIN_UI.State_Register)
		{
			if (obj == btn_CloseReg.gameObject)
			{
				OpenLogin();
				return true;
			}
			else if (obj == iBtn_Reg_RegUI.gameObject)
			{
                // Checks run in order: user name present, password present, confirmation present,
                // the two passwords equal, protocol accepted, then character and length rules for
                // each field; the first failure alerts and stops.
                String userName = input_UserName_RegUI.value;
                String passWord = input_Psw_RegUI.value;
                String passWordOk = input_PswOk_RegUI.value;
		        if (!string.IsNullOrEmpty(userName))
		        {
                    if (!string.IsNullOrEmpty(passWord))
                    {
                        if (!string.IsNullOrEmpty(passWordOk))
                        {
                            if (passWord.Equals(passWordOk))
                            {
                                if (toggle_LookProtocol.value)
                                {
                                    bool isUserNameLenValid = false;
                                    bool isValid = TextLengthControl("帐号", userName, maxLen_UserName, minLen_UserName);
                                    if (isValid)
                                    {
                                        bool isPasswordValid = TextLengthControl("密码", passWord, maxLen_Password, minLen_Password);
                                        if (isPasswordValid)
                                        {
                                            bool isPassword2Valid = TextLengthControl("确认密码", passWordOk, maxLen_Password, minLen_Password);
                                            if (isPassword2Valid)
                                            {
                                                isUserNameLenValid = true;
                                            }
                                        }
                                    }
                                    if (isUserNameLenValid)
                                    {
                                        SendRegister(userName, passWord);
                                    }
                                }
                                else
                                {
                                    UI_Alert.ShowAlert("同意用户协议才能注册！", 1.0f);
                                }
                            }
                            else
                            {
                                UI_Alert.ShowAlert("两次密码不一致！", 1.0f);
                            }
                        }
                        else
                        {
                            UI_Alert.ShowAlert("请输入确认密码（" + minLen_Password + "到" + maxLen_Password + "位）！", 1.0f);
                        }
                    }
                    else
                    {
                        UI_Alert.ShowAlert("请输入密码（" + minLen_Password + "到" + maxLen_Password + "位）！", 1.0f);
                    }
		        }
                else
                {
                    UI_Alert.ShowAlert("请输入帐号（" + minLen_UserName + "到" + maxLen_UserName + "位小写字母或数字）！", 1.0f);
                }
                return true;
			}
		}
		return false;
	}
	public bool OnMyPress(GameObject obj)
	{
		return false;
	}
	/// <summary>
	/// Only the user-name field acts on completion: a non-empty name is added to the dropdown once,
	/// selected in GameData, and its stored password is filled in.
	/// </summary>
	public void OnInputComplete()
	{
		if (Print.isPrint)
		{
			Print.printString("UI_Login 输入框输入完成");
		}

		if (null == clickInput)
		{
			return;
		}

		if (clickInput == input_UserName)
		{
			string text = input_UserName.value;
			if (Print.isPrint)
			{
				Print.printString("UI_Login text=" + text);
			}

			if (!string.IsNullOrEmpty(text))
			{
				if (!popupList_UserName.items.Contains(text))
				{
					popupList_UserName.items.Add(text);
				}

				GameData.SelectUser(text);
				input_Psw.value = GameData.userPassWord;
			}
		}
	}
	/// <summary>
	/// Copies the picked name into the input and loads that user's stored password into the
	/// password field.
	/// </summary>
	public void OnSelectionChange()
	{
		if (Print.isPrint)
		{
			Print.printString("UI_Login 下拉框选择完成");
		}

		if (null == clickPopupList)
		{
			return;
		}
		if (clickPopupList == popupList_UserName)
		{
			input_UserName.value = clickPopupList.value;

			GameData.SelectUser(clickPopupList.value);
			input_Psw.value = GameData.userPassWord;
		}
	}
	public void callBack(int act, int result, string strData)
	{
	}
	/// <summary>
	/// Handles every reply by act code. Result 0 is success, 1 is a failure whose strData is shown
	/// or inspected, and 3 or 4 asks for a relogin. Any exception while parsing is caught and
	/// printed, so a bad reply leaves the UI as it was.
	/// </summary>
	public void callBack(int act, int result, string strData, string sendDebugInfo,object objEx)
	{
		try
		{
			if (Print.isPrint)
			{
				Print.printString("UI_Login 联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result+",strData="+strData);
			}

			if (result == 0)
			{
				if (act == 142)//帐号登录
				{
					// Reply layout: field 0 is the session id, fields 1 to 3 are 0/1 flags, and
					// field 4 holds the binding strings for some users.
					TinyJSON.JSONObject json = TinyJSON.JSON.Load(strData);
					GameData.sessionId = (String)json[0];
					GameData.SetUserInfo(GameData.userName, GameData.userPassWord);

					// The server-list request goes out at once with the new session id; its reply
					// comes back through the act 203 branch.
					self.SendGetServerList();

					isUserActivation = (int)json[1] == 1;
					if (Print.isPrint)
					{
						Print.printString("UI_Login 是否已激活=" + isUserActivation);
					}

					bool isNewUser = (int)json[2] == 1;
					if (Print.isPrint)
					{
						Print.printString("UI_Login 是否是新用户=" + isNewUser);
					}

					bool isLowMemoryMachine = (int)json[3] == 1;
					if (Print.isPrint)
					{
						Print.printString("UI_Login 是否是低内存机器="+isLowMemoryMachine);
					}

					if (GameSet.IsJalberoUser())
					{
						TinyJSON.JSONObject arrBind = (TinyJSON.JSONObject)json[4];
						if (arrBind != null)
						{
							// Each binding counts as present when its string is non-empty.
							GameData.isBindCard = !((String)arrBind[0]).Equals(string.Empty) ? true : false; //身份证是否为空
							GameData.isBindPhone = !((String)arrBind[1]).Equals(string.Empty) ? true : false; //手机是否为空
							GameData.isBindEmail = !((String)arrBind[2]).Equals(string.Empty) ? true : false; //邮箱是否为空

							if (Print.isPrint)
							{
								Print.printString("UI_Login 是否绑定身份证=" + GameData.isBindCard);
							}
							if (Print.isPrint)
							{
								Print.printString("UI_Login 是否绑定手机=" + GameData.isBindPhone);
							}
							if (Print.isPrint)
							{
								Print.printString("UI_Login 是否绑定邮箱=" + GameData.isBindEmail);
							}
						}
					}
				}
				else if (act == 203)//获取服务器列表
				{
					// Both lists are cleared first, so a reply with no servers leaves
					// allServerInfo null and opens no panel.
					allServerInfo=null;
					serverIdArr_Lately=null;
					
					TinyJSON.JSONObject json = TinyJSON.JSON.Load(strData);
					
					TinyJSON.JSONObject json_AllServer=(TinyJSON.JSONObject)json[0];
					// Each server arrives as an array of strings and is appended column by column,
					// so column order must match Index_Server.
					for (int i = 0; json_AllServer != null && i < json_AllServer.Count; i++)
					{
                        String[] serverInfo = null;
						TinyJSON.JSONObject json_SingleServer=(TinyJSON.JSONObject)json_AllServer[i];
						for (int j = 0; j < json_SingleServer.Count; j++)
						{
							serverInfo=Tools.addToStrArr(serverInfo, (String)json_SingleServer[j]);
						}
						allServerInfo=Tools.addToStrArr2(allServerInfo, serverInfo, 1);
					}
					
					TinyJSON.JSONObject json_ServerIdArr=(TinyJSON.JSONObject)json[1];
					for (int i = 0; i < json_ServerIdArr.Count; i++)
					{
						int serverId=(int)json_ServerIdArr[i];
						serverIdArr_Lately=Tools.addToIntArr(serverIdArr_Lately, serverId);
					}

					if (Print.isPrint)
					{
						Print.printArray(allServerInfo, "UI_Login 所有服务器列表");
						Print.printArray(serverIdArr_Lately, "UI_Login 最近进入的服务器");
					}

					if (allServerInfo != null)
					{
						// While activation is pending, only the first three servers are kept and
						// the recent list is dropped, so OpenServerList uses its no-recent layout.
						// For example, 5 servers become rows 0 to 2.
						if (IsNeedUserActivation())
						{
							if (allServerInfo.Length > 3)
							{
								String[][] oldAllServerInfo = allServerInfo;
								allServerInfo = null;

								for (int i = 0; i < 3; i++)
								{
									allServerInfo = Tools.addToStrArr2(allServerInfo, oldAllServerInfo[i], 1);
								}
								serverIdArr_Lately = null;
							}
							OpenServerList();
						}
						else
						{
							OpenLastLoginServer();
						}
					}
				}
				else if (act == 302)//角色登录
				{
					if (Print.isPrint)
					{
						Print.printString("UI_Login 角色登录服务器成功，已创建角色");
						Print.printArray(serverInfo_Enter, "UI_Login 选中进入的服务器信息");
					}
					// The identity of the entered server is reapplied from serverInfo_Enter before
					// the reply is stored.
					if (serverInfo_Enter != null)
					{
						GameData.serverId = Tools.str2int(serverInfo_Enter[(int)Index_Server.Id]);
						GameData.server_virtualId = Tools.str2int(serverInfo_Enter[(int)Index_Server.VirtualId]);
						GameData.serverName = serverInfo_Enter[(int)Index_Server.Name];
					}
					GameData.json_LoginPlayer = TinyJSON.JSON.Load(strData);
					if (Print.isPrint)
					{
						Print.printString("UI_Login strData=" + strData);
					}
					GameData.SetServerTimeByJson(GameData.json_LoginPlayer);

                    // The socket reports a connection as act 1 and a disconnect as act -2;
                    // MyPushListener handles exactly these two. The socket uses 304 for heartbeat
                    // and reuses the HTTP sender.
                    Sdk.SocketClient.getInstance().setConnectAct(1);
                    Sdk.SocketClient.getInstance().setDisconnectAct(-2);
                    Sdk.SocketClient.getInstance().setHeartAct(304);
                    SocketClient.getInstance().setNetSender(GameData.httpSender);
                    PushListener pushListener = new MyPushListener();
					Sdk.SocketClient.getInstance().connect(GameData.sessionId);
				}
				else if (act == 202)//用户注销
				{
					OpenLogin();
				}
				else if (act == 141)//帐号注册
				{
					if (Print.isPrint)
					{
						Print.printString("UI_Login 注册成功");
					}

					// After a registration succeeds, the registration inputs become the stored
					// account and a normal user login follows.
					GameData.userName = input_UserName_RegUI.value;
					GameData.userPassWord = input_Psw_RegUI.value;
					GameData.SetUserInfo(GameData.userName, GameData.userPassWord);

					SendLoginOfUser();
				}
				else if (act == 143)//快速注册
				{
					// For quick registration, strData is the assigned account name, and the
					// password is set to the same string.
					GameData.userName = strData;
					GameData.userPassWord = GameData.userName;
					GameData.SetUserInfo(GameData.userName, GameData.userPassWord);

					// Confirming the alert reaches MyGameListener with the tag "快速注册成功", which
					// logs in the new account.
					UI_Alert.ShowInfo("提示", string.Format("系统分配的[00ff00]帐号和密码为{0}[ffffff]，点击确定进入游戏后在“系统设置”中的“帐号管理”里面修改密码", GameData.userName), new MyGameListener(0, "快速注册成功", null), 0);
				}
				else if (act == 201)//用户激活
				{
					isUserActivation = true;
					UI_Alert.ShowAlert("激活成功，您可以进入游戏了！", 1.0f);
					root_UserActivation.gameObject.SetActive(false);
				}
			}
			else if (result == 1)
			{
				// A failed user login or server-list fetch returns to the login form before
				// showing the reason.
				if (act == 142 || act == 203)
				{
					OpenLogin();
					UI_Alert.ShowAlert(strData, 1.0f);
				}
				else if (act == 302)
				{
					// This exact reply text means the account has no role on that server, which
					// starts the create-role transition instead of showing an alert.
					if (strData.Equals("尚未创建角色"))
					{
						if (Print.isPrint)
						{
							Print.printString("角色登录服务器，未创建角色");
						}
						OpenCreateRole();
					}
                    else
                    {
                        UI_Alert.ShowAlert(strData, 1.0f);
                    }
				}
				else
				{
					UI_Alert.ShowAlert(strData, 1.0f);
				}
			}
			else if (result == 3 || result == 4)
            {
				GameSet.AlertReLogin(strData);
            }
		}
		catch (Exception e)
		{
			Print.printException(e);
		}
	}
	#endregion

    #region 子类
    /// <summary>
    /// Alert callback used after quick registration; it acts only on the matching tag and needs
    /// UI_Login.self to still exist.
    /// </summary>
    private class MyGameListener : GameListener
	{
		public MyGameListener(int act, string strData, object objEx)
			: base(act, strData, objEx)
		{
		}

		public override void callBack(int act, string strData, object objEx)
		{
			if (Print.isPrint)
			{
				Print.printString("UI_Login 子类GameListener callBack act=" + act + ",strData=" + strData + ",objEx=" + objEx);
			}

			if ("快速注册成功".Equals(strData))
			{
				UI_Login.self.SendLoginOfUser();
			}
		}
	}
	/// <summary>
	/// Socket push handler. Act 1 reports the connection result and act -2 a disconnect; it returns
	/// true only for these two acts.
	/// </summary>
	private class MyPushListener : Sdk.PushListener
	{
		public MyPushListener()
		{
		}
		public override bool PushResultDo(ref PushResult pushResult)
		{
			try
			{
				// On success, the push listeners are registered and the game scene loads if the
				// login screen still exists; a reconnect message also closes the network wait UI.
				if (pushResult.act == 1)
				{
					if (pushResult.success)
					{
						if (null != UI_Login.self)
						{
							PushRegCenter.RegisterAllListener();
							UI_Login.self.OpenMainGame();
						}

						if ("断线重连服务器成功".Equals(pushResult.strData))
						{
							UI_NetWait.Close();
						}
					}
					else
					{
						Sdk.SocketClient.getInstance().Disconnect();//防止弹出框没点击关闭也没断开连接的情况

						GameSet.AlertExitGame(pushResult.strData);
					}
					return true;
				}
				else if (pushResult.act == -2)
				{
					// Reconnection sleeps, so it runs on a new thread to keep this callback from
					// blocking.
					Thread thread = new Thread(Reconnection);
					thread.Start();
					return true;
				}
			}
			catch (Exception e)
			{
				Print.printException(e);
			}
			return false;
		}
	}
    #endregion

	/// <summary>
	/// Widgets are found on first use; iBtn_Login being null marks that the lookups have not been
	/// done.
	/// </summary>
	private void OpenLogin()
	{
		if (null == iBtn_Login)
		{
			Transform tempTransform1 = root2_Login.Find("Spr-UserNameBg");
			input_UserName = tempTransform1.Find("Input-UserName").GetComponent<UIInput>();
			popupList_UserName = tempTransform1.Find("PopupList-UserName").GetComponent<UIPopupList>();
			lab_QuickReg = tempTransform1.Find("Lab-QuickReg").GetComponent<UILabel>();

			tempTransform1 = root2_Login.Find("Spr-PswBg");
			input_Psw = tempTransform1.Find("Input-Psw").GetComponent<UIInput>();
			lab_FindPsw = tempTransform1.Find("Lab-FindPsw").GetComponent<UILabel>();

			iBtn_Login = root2_Login.Find("Btn-Login").GetComponent<UIImageButton>();
			iBtn_Reg = root2_Login.Find("Btn-Reg").GetComponent<UIImageButton>();
		}
		// The dropdown lists the current user first, then every other stored name once, skipping
		// the current one.
		popupList_UserName.items.Clear();
		if (!string.IsNullOrEmpty(GameData.userName))
		{
			popupList_UserName.items.Add(GameData.userName);
			input_UserName.value = GameData.userName;
			input_Psw.value = GameData.userPassWord;

			for (int i = 0; GameData.userName_Arr != null && i < GameData.userName_Arr.Length; i++)
			{
				if (!GameData.userName.Equals(GameData.userName_Arr[i]))
				{
					popupList_UserName.items.Add(GameData.userName_Arr[i]);
				}
			}
		}

		if (null != root_LastLoginServer)
		{
			root_LastLoginServer.gameObject.SetActive(false);
		}
		if (null != root_Reg)
		{
			root_Reg.gameObject.SetActive(false);
		}

		spr_Title.gameObject.SetActive(true);
		root2_Login.gameObject.SetActive(true);
		root1_Login.gameObject.SetActive(true);

		state_LoginUI = STATE_LOGIN_UI.State_Login;
	}

	/// <summary>
	/// Requires allServerInfo to hold at least one server. With recent servers but no virtual-id
	/// match, the first server's name is shown, as that server is entered.
	/// </summary>
	private void OpenLastLoginServer()
	{
		// Widgets are found on first use, keyed on the panel root being null.
		if (root_LastLoginServer == null)
		{
			root_LastLoginServer = root1_Login.Find("Root-LastLoginServer");
			iBtn_EnterLastLoginServer = root_LastLoginServer.Find("Btn-EnterServer").GetComponent<UIImageButton>();

			Transform tempTransform1 = root_LastLoginServer.Find("Spr-UserNameBg");
			lab_UserName_LastLoginServer = tempTransform1.Find("Lab-UserName").GetComponent<UILabel>();
			lab_ChooseUser_LastLoginServer = tempTransform1.Find("Lab-ChooseUser").GetComponent<UILabel>();

			tempTransform1 = root_LastLoginServer.Find("Spr-ServerBg");
			lab_ServerName_LastLoginServer = tempTransform1.Find("Lab-Server").GetComponent<UILabel>();
			lab_ChooseServer_LastLoginServer = tempTransform1.Find("Lab-ChooseServer").GetComponent<UILabel>();
		}
		lab_UserName_LastLoginServer.text = GameData.userName;
		// The recent id at index 0 is matched against each server's VirtualId column, and the
		// first server's name stays as the fallback label.
		if (serverIdArr_Lately == null)
		{
			lab_ServerName_LastLoginServer.text = allServerInfo[0][(int)Index_Server.Name];
		}
		else
		{
			lab_ServerName_LastLoginServer.text = allServerInfo[0][(int)Index_Server.Name];
			for (int i = 0; i < allServerInfo.Length; i++)
			{
				int tempVirtualId = Tools.str2int(allServerInfo[i][(int)Index_Server.VirtualId]);
				if (tempVirtualId == serverIdArr_Lately[0])
				{
					lab_ServerName_LastLoginServer.text = allServerInfo[i][(int)Index_Server.Name];
					break;
				}
			}
		}

		if (null != root2_Login)
		{
			root2_Login.gameObject.SetActive(false);
		}
		if (null != root_ServerList)
		{
			root_ServerList.gameObject.SetActive(false);
		}
		if (null != root_Reg)
		{
			root_Reg.gameObject.SetActive(false);
		}

		spr_Title.gameObject.SetActive(true);
		root_LastLoginServer.gameObject.SetActive(true);
		root1_Login.gameObject.SetActive(true);

		// The panel slides in from x = -800 only when the user comes back from the server list;
		// otherwise it just appears.
		bool isMove = false;
		if (state_LoginUI == STATE_LOGIN_UI.State_ServerList)
		{
			isMove = true;
		}
		if (isMove)
		{
			startPos_Root.x = -800;
			startPos_Root.y = 0;
			startPos_Root.z = 0;
			endPos_Root = Vector3.zero;
			root1_Login.localPosition = startPos_Root;

			startTime_Root = Time.time;
			isMove_Root = true;
		}

		state_LoginUI = STATE_LOGIN_UI.State_LastLoginServer;
	}

	/// <summary>
	/// Clearing self makes the nested listeners skip work once the screen has been destroyed.
	/// </summary>
	public override void DestroyUI()
	{
		base.DestroyUI();
		self = null;
	}
	/// <summary>
	/// Builds one cloned entry per server, plus a row of up to three recent servers, shows or hides
	/// the activation panel, and slides the list in from x = 800.
	/// </summary>
	private void OpenServerList()
	{
		if (root_ServerList == null)
		{
			root_ServerList = transform.Find("Root-ServerList");

			root_HaveLately = root_ServerList.Find("Root_HaveLately");
			sonRoot_LatelyServer_HaveLately = root_HaveLately.Find("Root-Lately");

			sonRoot_AllServer_HaveLately = root_HaveLately.Find("Root-All");
			Transform listTransform1 = sonRoot_AllServer_HaveLately.Find("List");
			sv_AllServer_HaveLately = listTransform1.GetComponent<UIScrollView>();
			table_AllServer_HaveLately = listTransform1.transform.Find("Table").GetComponent<UITable>();

			root_NoLately = root_ServerList.Find("Root_NoLately");
			listTransform1 = root_NoLately.Find("List");
			sv_AllServer_NoLately = listTransform1.GetComponent<UIScrollView>();
			table_AllServer_NoLately = listTransform1.transform.Find("Table").GetComponent<UITable>();

			btn_CloseServerList = transform.Find("Root-ServerList/Btn-Close").GetComponent<UIButton>();

			Transform tempTransform1 = root_ServerList.Find("Clone");
			tempTransform1.gameObject.SetActive(false);
			cloneObj_ServerItem = tempTransform1.Find("ServerItem").gameObject;

			root_UserActivation = root_ServerList.Find("Root_UserActivation");
			Transform tempTransform2 = root_UserActivation.Find("Spr_Code");
			input_ActivationCode = tempTransform2.Find("Input_Code").GetComponent<UIInput>();
			iBtn_ActivationCode_Ok = root_UserActivation.Find("Btn_Ok").GetComponent<UIImageButton>();
		}

		// Layout 1 has a recent-servers row and layout 2 does not; the earlier entries of the
		// chosen table are destroyed before it is refilled.
		int which = 1;
		if (serverIdArr_Lately == null)
		{
			which = 2;
		}

		if (which == 1)
		{
			root_HaveLately.gameObject.SetActive(true);
			root_NoLately.gameObject.SetActive(false);
			Tools.DestroyChild(table_AllServer_HaveLately.transform);
		}
		else if (which == 2)
		{
			root_HaveLately.gameObject.SetActive(false);
			root_NoLately.gameObject.SetActive(true);
			Tools.DestroyChild(table_AllServer_NoLately.transform);
		}

		// Needs allServerInfo to be non-null. Each clone gets its labels, and servers in the down
		// state lose their enter button and show their Note.
		for (int i = 0; i < allServerInfo.Length; i++)
		{
			ServerItem serverItem = new ServerItem(allServerInfo[i]);
			GameObject cloneObj = null;
			if (which == 1)
			{
				cloneObj = NGUITools.AddChild(table_AllServer_HaveLately.gameObject, cloneObj_ServerItem);
			}
			else if (which == 2)
			{
				cloneObj = NGUITools.AddChild(table_AllServer_NoLately.gameObject, cloneObj_ServerItem);
			}
            
			cloneObj.name = "ServerItem" + Tools.addPrefix(i, "0", 4);

			Transform tempTransform1 = cloneObj.transform.Find("Sprite");

			UILabel lab = tempTransform1.Find("Lab-ServerNum").GetComponent<UILabel>();
			lab.text = allServerInfo[i][(int)Index_Server.VirtualId] + "区";

			lab = tempTransform1.Find("Lab-Name").GetComponent<UILabel>();
			lab.text = allServerInfo[i][(int)Index_Server.Name];

			lab = tempTransform1.Find("Lab-State").GetComponent<UILabel>();

			int state=Tools.str2int(allServerInfo[i][(int)Index_Server.State]);

			if (state == server_Down)
			{
				lab.text = string.Empty;

				GameObject enter_Depend = cloneObj.transform.Find("Btn-Enter").gameObject;
				enter_Depend.SetActive(false);

				lab = tempTransform1.Find("Lab-Note").GetComponent<UILabel>();
				lab.text = allServerInfo[i][(int)Index_Server.Note];
			}

			// Attaching the row here is what lets the enter-button click and the recent-row search
			// find the server again.
			cloneObj.AddComponent<UILink>().ServerItem = serverItem;
		}

		if (which == 1)
		{
			table_AllServer_HaveLately.hideInactive = false;
			table_AllServer_HaveLately.repositionNow = true;
		}
		else if (which == 2)
		{
			table_AllServer_NoLately.hideInactive = false;
			table_AllServer_NoLately.repositionNow = true;
		}

		// For each of the first three recent ids, the matching entry in the full table is cloned
		// and placed 227 units apart, so the third sits at x = 454. Ids with no match get no
		// entry.
		if (serverIdArr_Lately != null)
		{
			Transform rootServer_HaveLately = sonRoot_LatelyServer_HaveLately.Find("Root-Server");
			Tools.DestroyChild(rootServer_HaveLately);
			int serverInfo_Width = 227;
			for (int i = 0; i < serverIdArr_Lately.Length&&i < 3; i++)
			{
				for (int j = 0; j < table_AllServer_HaveLately.transform.childCount; j++)
				{
					Transform trans = table_AllServer_HaveLately.transform.GetChild(j);
					ServerItem serverItem = trans.GetComponent<UILink>().ServerItem;
					int virtualId = Tools.str2int(serverItem.ServerInfo[(int)Index_Server.VirtualId]);
					if (virtualId == serverIdArr_Lately[i])
					{
						GameObject cloneObj = NGUITools.AddChild(rootServer_HaveLately.gameObject, trans.gameObject);
                        cloneObj.transform.localPosition = new Vector3(i * serverInfo_Width, 0, 0);
						// The copy gets the row assigned again so that its enter button resolves
						// the same server.
						cloneObj.GetComponent<UILink>().ServerItem = serverItem;
						break;
					}
				}
			}
			
		}
		if (IsNeedUserActivation())
		{
			root_UserActivation.gameObject.SetActive(true);
		}
		else
		{
			root_UserActivation.gameObject.SetActive(false);
		}

		root1_Login.gameObject.SetActive(false);
		if (null != root_LastLoginServer)
		{
			root_LastLoginServer.gameObject.SetActive(false);
		}

		startPos_Root.x = 800;
		startPos_Root.y = 0;
		startPos_Root.z = 0;
		endPos_Root = Vector3.zero;
		root_ServerList.localPosition = startPos_Root;

		startTime_Root = Time.time;
		isMove_Root = true;

		root_ServerList.gameObject.SetActive(true);
		if (null != root_Reg)
		{
			root_Reg.gameObject.SetActive(false);
		}

		state_LoginUI = STATE_LOGIN_UI.State_ServerList;


		// The scroll views are reset after the frame ends, once the tables have laid out their new
		// children.
		StartCoroutine("DoRefreshSV");
	}
	private System.Collections.IEnumerator DoRefreshSV()
	{
		yield return new WaitForEndOfFrame();
		if (null !=sv_AllServer_HaveLately)
		{
			sv_AllServer_HaveLately.ResetPosition();
		}
		if (null != sv_AllServer_NoLately)
		{
			sv_AllServer_NoLately.ResetPosition();
		}
	}

	/// <summary>
	/// The login panels are hidden and role data loaded now, and a timer object fires
	/// StartOpenCreateRole after 0.5 seconds; while that object exists, taps are ignored.
	/// </summary>
	private void OpenCreateRole()
	{
		obj_Temp_WaitOpenCreateRole = new GameObject("Temp_WaitOpenCreateRole");
		if (null != root_ServerList)
		{
			root_ServerList.gameObject.SetActive(false);
		}
		if (null != root1_Login)
		{
			root1_Login.gameObject.SetActive(false);
		}

		UI_CreateRole.LoadRole();

		USTimeListener listener=USTimeListener.Get(obj_Temp_WaitOpenCreateRole, 0.5f);
		listener.onTimeOut += StartOpenCreateRole;
	}
	/// <summary>
	/// The timer object is destroyed and the opening camera phase begins; clearing the field lets
	/// taps through again.
	/// </summary>
	private void StartOpenCreateRole(USTimeListener sender)
	{
		UnityEngine.Object.Destroy(sender.gameObject);
		UI_CreateRole.SetCameraMovePhase_S_C(UI_CreateRole.openCreateRoleUI_Phase1);
		obj_Temp_WaitOpenCreateRole = null;
	}

	/// <summary>
	/// The form widgets are found on first use; the title and login form are hidden while the
	/// registration form shows.
	/// </summary>
	private void OpenReg()
	{
		if (null == root_Reg)
		{
			root_Reg = root1_Login.Find("Root-Reg");
			btn_CloseReg = root_Reg.transform.Find("Btn-Close").GetComponent<UIButton>();
			iBtn_Reg_RegUI = root_Reg.transform.Find("Btn-Reg").GetComponent<UIImageButton>();

			Transform tempTransform3 = root_Reg.transform.Find("ProtocolSet");
			toggle_LookProtocol = tempTransform3.transform.Find("Toggle").GetComponent<UIToggle>();
			lab_OpenProtocol = tempTransform3.transform.Find("Lab-OpenProtocol").GetComponent<UILabel>();

			Transform tempTransform1 = root_Reg.transform.Find("Spr-UserNameBg");
			input_UserName_RegUI = tempTransform1.transform.Find("Input-UserName").GetComponent<UIInput>();

			tempTransform1 = root_Reg.transform.Find("Spr-PswBg");
			input_Psw_RegUI = tempTransform1.transform.Find("Input-Psw").GetComponent<UIInput>();

			tempTransform1 = root_Reg.transform.Find("Spr-PswOkBg");
			input_PswOk_RegUI = tempTransform1.transform.Find("Input-Psw").GetComponent<UIInput>();
		}

		spr_Title.gameObject.SetActive(false);
		root2_Login.gameObject.SetActive(false);
		root_Reg.gameObject.SetActive(true);

		state_LoginUI = STATE_LOGIN_UI.State_Register;
	}
	
	#region 异步加载
	/// <summary>
	/// Shows the load bar, starts loading the "Game" scene, then destroys this UI and clears
	/// create-role data.
	/// </summary>
	private void OpenMainGame()
	{
		UI_Load.ShowLoadBar(null, true);
		UI_Load.GetInstance().SetLoadingPercent(1);
		UI_Load.GetInstance().SetInfo("初始化游戏资源");

		Application.LoadLevel("Game");

		DestroyUI();
		UI_CreateRole.Clear();
	}
	#endregion
	
	#region 静态方法
	/// <summary>
	/// Clears all game data and reloads the login scene, whose Awake starts the flow again.
	/// </summary>
	public static void ReLogin()
	{
		GameData.ClearAll();
		Application.LoadLevel("Login");
	}
	/// <summary>
	/// Logs the player out and reloads with isChangeServer set, so the new login screen opens the
	/// server list directly.
	/// </summary>
	public static void ChangeServer()
	{
		Games.Game.LogOutUpdatePos();
		SendPlayerLogOut();

		isChangeServer = true;
		ReLogin();
	}
	/// <summary>
	/// Runs the character rules first, choosing the account rules for "帐号" and the password rules
	/// for any name ending in "密码", then the length bounds inclusive. For example, "abc" with a
	/// minimum of 6 passes the characters but fails the length and shows message 282 filled with 6.
	/// </summary>
	public static bool TextLengthControl(string name, string str, int maxLen, int minLen)
    {
		if (name.Equals("帐号"))
		{
			if (!CheckUserNamePasswordOk(1, str))
			{
				return false;
			}
		}
		else if (name.EndsWith("密码"))
		{
			if (!CheckUserNamePasswordOk(2, str))
			{
				return false;
			}
		}

        bool isLenTooLong = str.Length > maxLen ? true : false;
        if (isLenTooLong)
        {
			string tempText = SysMsg.GetAlertContentByNum(281);
			tempText = String.Format(tempText, maxLen);
            UI_Alert.ShowAlert(tempText, 1.0f);
            return false;
        }

        bool isLenTooShort = str.Length < minLen ? true : false;
        if (isLenTooShort)
        {
			string tempText = SysMsg.GetAlertContentByNum(282);
			tempText = String.Format(tempText, minLen);
            UI_Alert.ShowAlert(tempText, 1.0f);
            return false;
        }

		return true;
    }

	/// <summary>
	/// Type 1 is the account and type 2 the password. An empty value fails both; any character code
	/// above 255 fails both.
	/// </summary>
	private static bool CheckUserNamePasswordOk(int type, string str)
	{
		String tempName = "帐号";
		if (type == 2)
		{
			tempName = "密码";
		}

		if (string.IsNullOrEmpty(str))
		{
			UI_Alert.ShowAlert(tempName + "不能为空", 1.0f);
			return false;
		}

		if (type == 1)
		{
			foreach (char c in str.ToCharArray())
			{
				int tempValue = c;
				if (tempValue > 255)
				{
					UI_Alert.ShowAlert(tempName + "中不能有中文", 1.0f);
					return false;
				}
			}
			// Account characters must be ASCII digits, uppercase letters or lowercase letters;
			// anything else fails.
			foreach (char c2 in str.ToCharArray())
			{
				int tempValue=(int)c2;
				if (tempValue >= 48 && tempValue <= 57)
				{
					continue;
				}
				if (tempValue >= 65 && tempValue <= 90)
				{
					continue;
				}
				if (tempValue >= 97 && tempValue <= 122)
				{
					continue;
				}

				UI_Alert.ShowAlert(tempName + "必须是数字或字母", 1.0f);
				return false;
			}
			// Outside the login form, meaning during registration, an 11-character account made
			// only of digits is refused.
			if (state_LoginUI != STATE_LOGIN_UI.State_Login)
			{
				if (str.Length == 11)
				{
					bool isAllNum = true;//是否为数字
					foreach (char c3 in str.ToCharArray())
					{
						int tempValue=(int)c3;
						if (tempValue >= 48 && tempValue <= 57)
						{
							continue;
						}
						isAllNum = false;
						break;
					}
					if (isAllNum)
					{
						UI_Alert.ShowAlert(tempName + "不能是11位纯数字", 1.0f);
						return false;
					}
				}
			}
		}
		else if (type == 2)
		{
			foreach (char c in str.ToCharArray())
			{
				int tempValue = c;
				if (tempValue > 255)
				{
					UI_Alert.ShowAlert(tempName + "中不能有中文", 1.0f);
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// 是否需要用户激活
	/// </summary>
	/// <returns></returns>
	private bool IsNeedUserActivation()
	{
		// Activation is needed only when the game enables it and this account is not yet
		// activated.
		if (Print.isPrint)
		{
			Print.printString("UI_Login 是否有帐号激活过程="+GameSet.isHaveUserActivation);
		}
		if (GameSet.isHaveUserActivation)
		{
			if (Print.isPrint)
			{
				Print.printString("UI_Login 是否已激活=" + isUserActivation);
			}
			if (isUserActivation)
			{
				return false;
			}
			return true;
		}
		return false;
	}
	#endregion

	#region 联网方法
	/// <summary>
	/// The server address is reset to the default user server before the request is built. Fields
	/// are written in a fixed order: act, server time, name, password, device info JSON, channel
	/// and extension. The reply arrives as act 142.
	/// </summary>
	private void SendLoginOfUser()
	{
		GameData.SetDefaultUserServerAddress();

		short act = 142;
		DataOutputStream data = new DataOutputStream();
		data.writeShort(act);
		data.writeLong(GameData.GetServerTime());
		data.writeUTF(GameData.userName);
		data.writeUTF(GameData.userPassWord);
		data.writeUTF(GetUserOtherInfo());
		data.writeUTF(GameSet.channelId_jointOperation);
		data.writeUTF(GameSet.GetChannelLogin_extend());

		string sendDebugInfo = string.Format("发送用户{0}登录", GameData.userName);

		if (Print.isPrint)
		{
			Print.printString("UI_Login sendLoginOfUser=" + sendDebugInfo);
		}

		GameData.httpSender.send(act, data.toByteArray(), this, sendDebugInfo, null, true, 4000L);
	}

	/// <summary>
	/// Static, so the reply goes to self. A null session id is sent as an empty string.
	/// </summary>
	public static void SendUserLogOut()
	{
		GameData.SetDefaultUserServerAddress();

		short act = 202;
		DataOutputStream data = new DataOutputStream();
		data.writeShort(act);
		data.writeLong(GameData.GetServerTime());
		data.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);

		string sendDebugInfo = "发送用户注销";

		if (Print.isPrint)
		{
			Print.printString("UI_Login SendUserLogOut=" + sendDebugInfo);
		}

		GameData.httpSender.send(act, data.toByteArray(), self, sendDebugInfo, null, true, 4000L);
	}

	/// <summary>
	/// Sent only when an HTTP sender exists; any reply goes to self, which may be null after a
	/// scene change.
	/// </summary>
	public static void SendPlayerLogOut()
	{
		short act = 303;
		DataOutputStream data = new DataOutputStream();
		data.writeShort(act);
		data.writeLong(GameData.GetServerTime());
		data.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);

		string sendDebugInfo = "发送角色注销";

		if (Print.isPrint)
		{
			Print.printString("UI_Login SendPlayerLogOut=" + sendDebugInfo);
		}

		if (GameData.httpSender != null)
		{
			GameData.httpSender.send(act, data.toByteArray(), self, sendDebugInfo, null, true, 4000L);
		}
	}
	/// <summary>
	/// 用户的其他信息
	/// </summary>
	private string GetUserOtherInfo()
	{
		// Builds a positional JSON array of 13 entries; several are fixed empty strings or zeros
		// as written here, and the screen resolution is sent as "widthxheight".
		List<object> jsonArray = TinyJSON.JSON.MakeArray();

		jsonArray.Add(string.Empty);//SDK中MAC地址
		jsonArray.Add(string.Empty);//SDK中IMEI
		jsonArray.Add(string.Empty);//SDK中ANDROID_ID
		jsonArray.Add(0);//SDK中GPU使用率
		jsonArray.Add(string.Empty);//SDK中CPU型号
		jsonArray.Add(Screen.width + "x" + Screen.height);//屏幕分辨率

		string imei = string.Empty;
		if (!string.IsNullOrEmpty(imei))
		{
			jsonArray.Add(imei);
		}
		else
		{
			jsonArray.Add(string.Empty);
		}
		jsonArray.Add(0);//SDK中防沉迷标记


		int smsSend = 1;
		if (smsSend > 0)
		{
			jsonArray.Add(1);
		}
		else
		{
			jsonArray.Add(0);
		}

		string mac_address = string.Empty;
		if (!string.IsNullOrEmpty(mac_address))
		{
			jsonArray.Add(mac_address);
		}
		else
		{
			jsonArray.Add(string.Empty);
		}

		string wifi_ssid = string.Empty;
		if (!string.IsNullOrEmpty(wifi_ssid))
		{
			jsonArray.Add(wifi_ssid);
		}
		else
		{
			jsonArray.Add(string.Empty);
		}

		int memFree = 0;
		int memTotal = 0;
		if (Print.isPrint)
		{
			Print.printString("UI_Login 剩余内存=" + memFree);
			Print.printString("UI_Login 总内存=" + memTotal);
		}

		jsonArray.Add(memFree);
		jsonArray.Add(memTotal);

		string jsonStr = TinyJSON.JSON.ToJson(jsonArray, false);
		if (Print.isPrint)
		{
			Print.printString("UI_Login jsonArray=" + jsonStr);
		}

		return jsonStr;
	}

	/// <summary>
	/// Needs the session id from the user-login reply.
	/// </summary>
	private void SendGetServerList()
	{
		short act = 203;
		DataOutputStream data = new DataOutputStream();
		data.writeShort(act);
		data.writeLong(GameData.GetServerTime());
		data.writeUTF(GameData.sessionId);

		String sendDebugInfo = "发送获取服务器列表";

		if (Print.isPrint)
		{
			Print.printString("UI_Login SendGetServerList=" + sendDebugInfo);
		}

		GameData.httpSender.send(act, data.toByteArray(), this, sendDebugInfo, null, true, 4000L);
	}
	/// <summary>
	/// Points the game server address at the entered row's HTTP address, socket address and port,
	/// then sends the session id and virtual id. The reply arrives as act 302.
	/// </summary>
	public void SendLoginOfPlayer()
	{
		GameData.SetGameServerAddress(ServerInfo_Enter[(int)Index_Server.HttpAddress], ServerInfo_Enter[(int)Index_Server.SocketAdress], Tools.str2int(ServerInfo_Enter[(int)Index_Server.SocketPort]));

		short act = 302;
		DataOutputStream data = new DataOutputStream();
		data.writeShort(act);
		data.writeLong(GameData.GetServerTime());
		data.writeUTF(GameData.sessionId);
		data.writeInt(GameData.server_virtualId);


		string sendDebugInfo = string.Format("发送角色登录服务器{0}，虚拟id={1}", GameData.serverId, GameData.server_virtualId);

		if (Print.isPrint)
		{
			Print.printString("UI_Login SendLoginOfPlayer=" + sendDebugInfo);
		}

		GameData.httpSender.send(act, data.toByteArray(), this, sendDebugInfo, null, true, 4000L);
	}
	
	/// <summary>
	/// Unlike user login, the channel id is written here before the device info.
	/// </summary>
	private void SendRegister(string user, string password)
	{
		short act = 141;
		DataOutputStream data = new DataOutputStream();
		data.writeShort(act);
		data.writeLong(GameData.GetServerTime());
		data.writeUTF(user);
		data.writeUTF(password);
		data.writeUTF(GameSet.channelId_jointOperation);
		data.writeUTF(GetUserOtherInfo());

		string sendDebugInfo = string.Format("发送注册，联运渠道id={0}", GameSet.channelId_jointOperation);

		if (Print.isPrint)
		{
			Print.printString("UI_Login SendRegister=" + sendDebugInfo);
		}

		GameData.httpSender.send(act, data.toByteArray(), this, sendDebugInfo, null, true, 4000L);
	}
	private void SendQuickRegister()
	{
		short act = 143;
		DataOutputStream data = new DataOutputStream();
		data.writeShort(act);
		data.writeLong(GameData.GetServerTime());
		data.writeUTF(GameSet.channelId_jointOperation);
		data.writeUTF(GetUserOtherInfo());

		string sendDebugInfo = string.Format("发送快速注册，联运渠道id={0}，帐号渠道id={1}", GameSet.channelId_jointOperation, GameSet.userChannelId);

		if (Print.isPrint)
		{
			Print.printString("UI_Login SendQuickRegister=" + sendDebugInfo);
		}

		GameData.httpSender.send(act, data.toByteArray(), this, sendDebugInfo, null, true, 4000L);
	}
	
	/// <summary>
	/// Reports the game opening with the channel and empty MAC and IMEI fields, plus a trailing
	/// byte of 1.
	/// </summary>
	private void SendUserOpenGame()
	{
		short act = 104;
		DataOutputStream data = new DataOutputStream();
		data.writeShort(act);
		data.writeLong(GameData.GetServerTime());
		data.writeUTF(GameSet.channelId_jointOperation);
		string mac_address = string.Empty;
		if (string.IsNullOrEmpty(mac_address))
		{
			mac_address = string.Empty;
		}
		data.writeUTF(mac_address);

		string imei = string.Empty;
		if (string.IsNullOrEmpty(imei))
		{
			imei = string.Empty;
		}
		data.writeUTF(imei);
		data.writeByte(1);

		string sendDebugInfo = string.Format("发送打开游戏，渠道id={0}，MAC={1}，IMEI={2}",  GameSet.channelId_jointOperation, mac_address, imei);

		if (Print.isPrint)
		{
			Print.printString("UI_Login SendUserOpenGame=" + sendDebugInfo);
		}

		GameData.httpSender.send(act, data.toByteArray(), this, sendDebugInfo, null, false, 4000L);
	}
	/// <summary>
	/// Sends the session id and the typed code; a success reply hides the activation panel.
	/// </summary>
	private void SendUserActivation(string code)
	{
		short act = 201;
		DataOutputStream data = new DataOutputStream();
		data.writeShort(act);
		data.writeLong(GameData.GetServerTime());
		data.writeUTF(GameData.sessionId);
		data.writeUTF(code);

		string sendDebugInfo = string.Format("发送账号激活，激活码={0}", code);

		if (Print.isPrint)
		{
			Print.printString("UI_Login SendAccountActivation=" + sendDebugInfo);
		}

		GameData.httpSender.send(act, data.toByteArray(), this, sendDebugInfo, null, true, 4000L);
	}
	#endregion

	/// <summary>
	/// Waits 1.5 seconds and then reconnects the socket with the stored session id; it runs on its
	/// own thread.
	/// </summary>
	private static void Reconnection()
	{
		Thread.Sleep(1500);
		Sdk.SocketClient.getInstance().connect(GameData.sessionId);
	}
}
