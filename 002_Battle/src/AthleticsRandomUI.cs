/*
 * Drives the free-battle lobby and the room screen. The lobby side shows a paged list of up to
 * four rooms, a room search, a create-room dialog and a password dialog; the room side shows ten
 * seats with prepare, kick, seat-change and start-battle controls. Clicks arrive in OnMyClick,
 * which checks locally and then calls one of the Send methods; the server's reply comes back to
 * callBack under the same action code, and callBack updates the screens and seat state. Seat state
 * is kept twice, as the LinkObject on each seat's UILink and in _R_RoleArr, which UpdateRole
 * rewrites from the link. Server pushes are handled by the nested MyPushListener through the
 * static _self instance, which Awake sets and CloseAndDestroyUI clears.
 */
using System;
using System.Collections.Generic;
using Sdk;
using TinyJSON;
using UnityEngine;

/// <summary>
/// Registers itself for touch events in Start and passes itself as the listener to every request it
/// sends, so each reply returns to callBack on this instance.
/// </summary>
public class AthleticsRandomUI : UI, NetListener, NetListenerEx, TouchListener
{
	/// <summary>
	/// Prefix for every log line this class writes, so its network traffic can be filtered in the
	/// log.
	/// </summary>
	private const string TAG = "AthleticsRandomUI:";

	/// <summary>
	/// The single live instance. OpenUI, the static helpers and MyPushListener all reach the screen
	/// through it, and MyPushListener treats null as "screen not open" and does nothing.
	/// </summary>
	private static AthleticsRandomUI _self = null;

	/// <summary>
	/// Preset room names. One is picked at random as the default text when the create-room dialog
	/// opens.
	/// </summary>
	private string[] _roomNameArr = { "与我决一胜负吧", "口袋幻兽的试炼", "快来决斗吧!", "孤独求败", "不服来战！" };
	/// <summary>
	/// Rooms on the current page only, rebuilt from scratch on each room-list reply. Row i of the
	/// list shows _roomList[i], so the list holds at most four useful entries.
	/// </summary>
	private List<Room> _roomList = new List<Room>();
	/// <summary>
	/// Page numbers are 1-based. _curPage changes before the list request is sent, and _maxPage is
	/// recomputed from _roomCount after each list reply.
	/// </summary>
	private int _curPage = 1;
	private int _maxPage = 1;

	/// <summary>
	/// Lobby-side summary of one room, filled from room-list and search replies. Push handlers also
	/// adjust it in place, for example its player count or password flag.
	/// </summary>
	public class Room
	{
		/// <summary>
		/// Room number sent back to the server to join, search or fetch members, and matched by
		/// ParsingSocket when a push names a room.
		/// </summary>
		public int _num;
		public bool _isHavePassword;
		public string _roomName;
		public string _roleName;
		/// <summary>
		/// Player count, shown out of 10. A count of 10 or more blocks joining, and a count of 0 or
		/// less makes the row show the closed state.
		/// </summary>
		public int _roleCount;
		public bool _isBattleing;
	}

	/// <summary>
	/// Mirror of the ten seats: indices 0-4 are the left side and 5-9 the right side. UpdateRole
	/// writes each entry from the seat's UILink, and the counting, start-battle and push code reads
	/// from here.
	/// </summary>
	private R_Role[] _R_RoleArr = new R_Role[10];
	/// <summary>
	/// Seat GameObjects created in Start, in the same order as _R_RoleArr. The name of each ends in
	/// its index digit.
	/// </summary>
	private GameObject[] _R_ObjArr = new GameObject[10];

	/// <summary>
	/// One occupied seat. An _id of 0 or less is treated as an empty seat everywhere the array is
	/// scanned.
	/// </summary>
	public class R_Role
	{
		public int _id;
		public string _name;
		public int _lv;
		public string _path;
		public bool _isPrepare;
		public bool _isHomeowners;

		/// <summary>
		/// num is used only to resolve the team-style head texture path through RoleBase; it is not
		/// kept afterwards.
		/// </summary>
		public R_Role(int id, string name, int lv, int num, bool isPrepare, bool isHomeowners)
		{
			_id = id;
			_name = name;
			_lv = lv;
			_path = RoleBase.GetRoleHeadPath(num, RoleBase.RoleHeadTex_Type.RoleHeadTex_Team);
			_isPrepare = isPrepare;
			_isHomeowners = isHomeowners;
		}
	}

	/// <summary>
	/// Builds the panel from its prefab on first use, or reshows the existing one. _self is read
	/// right after MakeUI, so this depends on Awake having run during creation.
	/// </summary>
	public static UI OpenUI(int id, UI preUI, object objEx = null)
	{
		if (_self == null || _self.gameObject == null)
		{
			GameObject obj = UIManager.MakeUI("UI/Prefabs/Panel-AthleticsRandomUI", GameRoot.root_AllUI);
			obj.name = "Panel-AuctionRandomUI";
            Tools.setLayerRecursively(obj, 23);
        }
		else
		{
			_self.ShowUI();
		}

		GameData.stateUI = 1301;
		MainChatUI.ShowMainChatUI();
        // Keeps the chat panel one depth above this panel, so the chat draws on top of the lobby.
        MainChatUI.SetMainChatUIDepth(_self.gameObject.GetComponent<UIPanel>().depth + 1);

		return _self;
	}

    public static AthleticsRandomUI GetInstance()
    {
        return _self;
    }

	/// <summary>
	/// Tears down what OpenUI and Start set up: it hides the chat and restores its depth,
	/// unregisters the touch listener added in Start, destroys the object, and clears _self so the
	/// next OpenUI builds a new instance.
	/// </summary>
	public void CloseAndDestroyUI()
	{
		MainChatUI.HideMainChatUI();
        MainChatUI.SetMainChatUIDepth(1);
		Sdk.TouchCenter.unRegisterListener(this);
		UIManager.DestroyUI(gameObject);
		_self = null;
	}

	// TF-RandomUI
	// TF-RandomUI/TF-LeftList
	// TF-RandomUI/TF-LeftList/TF-Item-1..2..3..4
	// TF-RandomUI/TF-LeftList/TF-Item-1/Lab-RoomNum
	// TF-RandomUI/TF-LeftList/TF-Item-1/Lab-RoomState
	// TF-RandomUI/TF-LeftList/TF-Item-1/Lab-RoomName
	// TF-RandomUI/TF-LeftList/TF-Item-1/Lab-RoomRole
	// TF-RandomUI/TF-LeftList/TF-Item-1/Spr-Bg
	// TF-RandomUI/TF-LeftList/TF-Item-1/Spr-SelectBg
	// TF-RandomUI/TF-LeftList/TF-Item-1/Spr-Lock
	// TF-RandomUI/TF-LeftBottom
	// TF-RandomUI/TF-LeftBottom/Lab-Page
	// TF-RandomUI/TF-LeftBottom/Toggle
	// TF-RandomUI/TF-RightBottom
	// TF-RandomUI/TF-RightBottom/IBtn-Ok
	// TF-RandomUI/TF-RightBottom/IBtn-Cancel
	// TF-RandomUI/TF-RightBottom/Input-SearchRoom
	// TF-RandomUI/TF-RightBottom/IBtn-CreateRoom
	// TF-RandomUI/Lab-NoRoom
	// TF-RandomUI/TF-RightInfo
	// TF-RandomUI/TF-RightInfo/IBtn-JoinRoom
	// TF-RandomUI/TF-RightInfo/TF-RoomInfo
	// TF-RandomUI/TF-RightInfo/TF-RoomInfo/Lab-Name
	// TF-RandomUI/TF-RightInfo/TF-RoomInfo/Lab-Lv
	// TF-RandomUI/TF-RightInfo/TF-RoomInfo/Lab-Profession
	// TF-RandomUI/TF-Item-Find
	// TF-RandomUI/TF-Item-Find/Lab-RoomNum
	// TF-RandomUI/TF-Item-Find/Lab-RoomState
	// TF-RandomUI/TF-Item-Find/Lab-RoomName
	// TF-RandomUI/TF-Item-Find/Lab-RoomRole
	// TF-RandomUI/TF-Item-Find/Spr-Lock
	private GameObject _tf_RandomUI = null;
	private GameObject _tf_LeftList = null;
	/// <summary>
	/// Arrays for the four list rows, indexed 0-3 to match TF-Item-1 to TF-Item-4. Start sizes them
	/// to 4 and fills them by child name.
	/// </summary>
	private GameObject[] _tf_Items = null;
	private GameObject[] _spr_Bgs = null;
	private GameObject[] _spr_SelectBgs = null;
	private UILabel[] _lab_nums = null;
	private UILabel[] _lab_states = null;
	private UILabel[] _lab_names = null;
	private UILabel[] _lab_roleInfos = null;
	private GameObject[] _spr_locks = null;
	private UILabel _LeftLab_page = null;
	private UIToggle _toggle = null;
	private GameObject _lab_NoRoom = null;
	private GameObject _iBtn_CreateRoom = null;
	/// <summary>
	/// The create-room dialog. While it is active, OnMyClick handles only its create and close
	/// buttons.
	/// </summary>
	private GameObject _panel_Second = null;
	private UIInput _input_RoomName = null;
	private UIInput _input_Password = null;
	// 密码框的虚表格
	private GameObject _input_Password_1 = null;
	private GameObject _iBtn_SecondCreate = null;
	private GameObject _btn_CloseSecond = null;
	private UIToggle _tg_IsPassword = null;
	private UIInput _input_SearchRoom = null;
	private GameObject _iBtn_Ok = null;
	private GameObject _iBtn_Cancel = null;
	private GameObject _tf_Item_Find = null;
	private UILabel _find_Lab_RoomName = null;
	private UILabel _find_Lab_RoomNum = null;
	private UILabel _find_Lab_RoomRole = null;
	private UILabel _find_Lab_RoomState = null;
	private GameObject _find_Str_Lock = null;
	private GameObject _iBtn_JoinRoom = null;
	private GameObject _tf_RoomInfo = null;
	private UILabel _lab_RoomInfo_name = null;
	private UILabel _lab_RoomInfo_lv = null;
	private UILabel _lab_RoomInfo_profession = null;
	/// <summary>
	/// The room returned by the last search. While it is non-null, it takes the place of the
	/// selected list row when joining, and it is cleared by the search cancel button.
	/// </summary>
	private Room _findRoom = null;

	// TF-RoomUI
	// TF-RoomUI/TF-RoleArr
	// TF-RoomUI/TF-RoleArr/TF-Role-0..1..2..3..4..5..6..7..8..9
	// TF-RoomUI/Spr-LeftClone
	// TF-RoomUI/Spr-RightClone
	// TF-RoomUI/TF-Title
	// TF-RoomUI/TF-Title/Input-Room
	// TF-RoomUI/TF-Title/Lab-Num
	// TF-RoomUI/TF-Title/Lab-Name
	private GameObject _tf_RoomUI = null;
	private GameObject _btn_StartBattle = null;
	private GameObject _btn_Prepare = null;
	private GameObject _btn_PrepareCancel = null;
	private UIInput _input_Room_self = null;
	private UILabel _lab_RoomNum_self = null;
	private UILabel _lab_RoomName_self = null;
	private GameObject _roomUI_LeftClone = null;
	private GameObject _roomUI_RightClone = null;
	private GameObject _tf_RoleArr = null;
	/// <summary>
	/// The dialog asking for a room password before joining. While it is open, OnMyClick handles
	/// only its join and close buttons.
	/// </summary>
	private GameObject _panel_PasswordUI = null;
	private UIInput _input_PasswordUI = null;
	private GameObject _btn_ClosePassswordUI = null;
	private GameObject _btn_JoinRoomPassswordUI = null;

	/// <summary>
	/// Set only when the local player creates a room, and cleared on leave or when the local player
	/// is kicked. Push handlers use it to decide whether to update this room's count or the
	/// selected list row's count.
	/// </summary>
	private Room _selfCreateRoom = null;
	/// <summary>
	/// Total number of rooms across all pages as reported by the server. It is used for the page
	/// count and for choosing between the list and the no-room label.
	/// </summary>
	private int _roomCount = 0;
	/// <summary>
	/// Index 0-3 of the selected row in _roomList. It also names the joined room when no search
	/// result is set.
	/// </summary>
	private int _selectRoom = 0;
	private string[] _roleInfos = null;
	/// <summary>
	/// Seat object from the last kick or seat-change click. The kick and seat-change reply handlers
	/// act on it, so it must stay unchanged until the matching reply arrives.
	/// </summary>
	private GameObject _operateRole = null;
	/// <summary>
	/// The local player's seat data. Its homeowner and prepare flags decide which room buttons and
	/// kick buttons are shown.
	/// </summary>
	private R_Role _R_RoleSelf = null;

	/// <summary>
	/// Resolves every widget by its hierarchy path, which must match the prefab exactly. A renamed
	/// node makes the lookup return null, and the following member access throws.
	/// </summary>
	private void Awake()
	{
		_self = this;

		_tf_RandomUI = gameObject.transform.Find("TF-RandomUI").gameObject;
		_tf_LeftList = _tf_RandomUI.transform.Find("TF-LeftList").gameObject;
		_tf_Item_Find = _tf_RandomUI.transform.Find("TF-Item-Find").gameObject;
		_find_Lab_RoomName = _tf_Item_Find.transform.Find("Lab-RoomName").GetComponent<UILabel>();
		_find_Lab_RoomNum = _tf_Item_Find.transform.Find("Lab-RoomNum").GetComponent<UILabel>();
		_find_Lab_RoomRole = _tf_Item_Find.transform.Find("Lab-RoomRole").GetComponent<UILabel>();
		_find_Lab_RoomState = _tf_Item_Find.transform.Find("Lab-RoomState").GetComponent<UILabel>();
		_find_Str_Lock = _tf_Item_Find.transform.Find("Spr-Lock").gameObject;

		GameObject _tf_LeftBottom = _tf_RandomUI.transform.Find("TF-LeftBottom").gameObject;
		_LeftLab_page = Tools.findObjInChildAll(_tf_LeftBottom, "Lab-Page").GetComponent<UILabel>();
		_toggle = _tf_LeftBottom.transform.Find("Toggle").GetComponent<UIToggle>();

		GameObject _tf_RightBottom = _tf_RandomUI.transform.Find("TF-RightBottom").gameObject;
		_iBtn_Ok = _tf_RightBottom.transform.Find("IBtn-Ok").gameObject;
		_iBtn_Cancel = _tf_RightBottom.transform.Find("IBtn-Cancel").gameObject;
		_input_SearchRoom = _tf_RightBottom.transform.Find("Input-SearchRoom").GetComponent<UIInput>();
		_iBtn_CreateRoom = _tf_RightBottom.transform.Find("IBtn-CreateRoom").gameObject;
		_lab_NoRoom = _tf_RandomUI.transform.Find("Lab-NoRoom").gameObject;

		GameObject _tf_RightInfo = _tf_RandomUI.transform.Find("TF-RightInfo").gameObject;
		_iBtn_JoinRoom = _tf_RightInfo.transform.Find("IBtn-JoinRoom").gameObject;
		_tf_RoomInfo = _tf_RightInfo.transform.Find("TF-RoomInfo").gameObject;
		_lab_RoomInfo_name = _tf_RoomInfo.transform.Find("Lab-Name").GetComponent<UILabel>();
		_lab_RoomInfo_lv = _tf_RoomInfo.transform.Find("Lab-Lv").GetComponent<UILabel>();
		_lab_RoomInfo_profession = _tf_RoomInfo.transform.Find("Lab-Profession").GetComponent<UILabel>();

		_tf_RoomUI = gameObject.transform.Find("TF-RoomUI").gameObject;
		GameObject _tf_Title = _tf_RoomUI.transform.Find("TF-Title").gameObject;
		_input_Room_self = _tf_Title.transform.Find("Input-Room").GetComponent<UIInput>();
		_lab_RoomNum_self = _tf_Title.transform.Find("Lab-Num").GetComponent<UILabel>();
		_lab_RoomName_self = _tf_Title.transform.Find("Lab-Name").GetComponent<UILabel>();
		_roomUI_LeftClone = _tf_RoomUI.transform.Find("Spr-LeftClone").gameObject;
		_roomUI_RightClone = _tf_RoomUI.transform.Find("Spr-RightClone").gameObject;
		_tf_RoleArr = _tf_RoomUI.transform.Find("TF-RoleArr").gameObject;
		_btn_StartBattle = _tf_RoomUI.transform.Find("Btn-StartBattle").gameObject;
		_btn_Prepare = _tf_RoomUI.transform.Find("Btn-Prepare").gameObject;
		_btn_PrepareCancel = _tf_RoomUI.transform.Find("Btn-PrepareCancel").gameObject;

		_panel_Second = gameObject.transform.Find("Panel-Second").gameObject;
		_input_RoomName = _panel_Second.transform.Find("Input-RoomName").GetComponent<UIInput>();
		_input_Password = _panel_Second.transform.Find("Input-Password").GetComponent<UIInput>();
		_input_Password_1 = _panel_Second.transform.Find("Input-Password-1").gameObject;
		_iBtn_SecondCreate = _panel_Second.transform.Find("IBtn-SecondCreate").gameObject;
		_btn_CloseSecond = _panel_Second.transform.Find("Btn-CloseSecond").gameObject;
		_tg_IsPassword = _panel_Second.transform.Find("Tg-IsPassword").GetComponent<UIToggle>();

		_panel_PasswordUI = gameObject.transform.Find("Panel-PasswordUI").gameObject;
		_input_PasswordUI = _panel_PasswordUI.transform.Find("Input-PasswordUI").GetComponent<UIInput>();
		_btn_ClosePassswordUI = _panel_PasswordUI.transform.Find("Btn-ClosePassswordUI").gameObject;
		_btn_JoinRoomPassswordUI = _panel_PasswordUI.transform.Find("IBtn-JoinRoomPassswordUI").gameObject;
	}

	/// <summary>
	/// Sets the starting visibility: the list, dialogs, search result and clone templates are
	/// hidden. It then collects the row widgets, builds the ten seats and asks for page 1.
	/// </summary>
	private void Start()
	{
		Sdk.TouchCenter.registerListener(this);
		_iBtn_Ok.SetActive(true);
		_iBtn_Cancel.SetActive(false);
		_iBtn_JoinRoom.SetActive(false);
		_tf_RoomInfo.SetActive(false);
		_panel_Second.SetActive(false);
		_tf_LeftList.SetActive(false);
		_roomUI_LeftClone.SetActive(false);
		_roomUI_RightClone.SetActive(false);
		_lab_NoRoom.SetActive(false);
		_panel_PasswordUI.SetActive(false);
		_findRoom = null;
		_tf_Items = new GameObject[4];
		_spr_Bgs = new GameObject[4];
		_spr_SelectBgs = new GameObject[4];
		_lab_nums = new UILabel[4];
		_lab_states = new UILabel[4];
		_lab_names = new UILabel[4];
		_lab_roleInfos = new UILabel[4];
		_spr_locks = new GameObject[4];

		// Matches direct children by exact name. A row missing one of these children leaves that
		// array slot null, and UpdateSimpleRoom would then fail on it.
		for (int i = 0; i < _lab_nums.Length; i++)
		{
			_tf_Items[i] = Tools.findObjInChild(_tf_LeftList, "TF-Item-" + (i + 1));

			foreach (Transform child in _tf_Items[i].transform)
			{
				if (child.name.Equals("Lab-RoomNum"))
				{
					_lab_nums[i] = child.GetComponent<UILabel>();
				}
				else if (child.name.Equals("Lab-RoomState"))
				{
					_lab_states[i] = child.GetComponent<UILabel>();
				}
				else if (child.name.Equals("Lab-RoomName"))
				{
					_lab_names[i] = child.GetComponent<UILabel>();
				}
				else if (child.name.Equals("Lab-RoomRole"))
				{
					_lab_roleInfos[i] = child.GetComponent<UILabel>();
				}
				else if (child.name.Equals("Spr-Bg"))
				{
					_spr_Bgs[i] = child.gameObject;
				}
				else if (child.name.Equals("Spr-SelectBg"))
				{
					_spr_SelectBgs[i] = child.gameObject;
				}
				else if (child.name.Equals("Spr-Lock"))
				{
					_spr_locks[i] = child.gameObject;
				}
			}
		}

		// Seats 0-4 are cloned from the left template at x = -220 and seats 5-9 from the right
		// template at x = 220, each column stepping 38 units down from y = 80. For example, seat 3
		// gets y = 80 - 114 = -34, and seat 7 gets (7 - 5) * 38 = 76 down, which is y = 4.
		for (int i = 0; i < _R_ObjArr.Length; i++)
		{
			GameObject go = null;
			if (i < 5)
			{
				go = NGUITools.AddChild(_tf_RoleArr, _roomUI_LeftClone);
				go.transform.localPosition = new Vector3(-220, 80 - i * 38, go.transform.localPosition.z);
			}
			else
			{
				go = NGUITools.AddChild(_tf_RoleArr, _roomUI_RightClone);
				go.transform.localPosition = new Vector3(220, 80 - (i - 5) * 38, go.transform.localPosition.z);
			}
			// The templates were hidden above, so each clone is activated explicitly.
			go.SetActive(true);
			_R_ObjArr[i] = go;
			// The trailing digit is parsed back as the seat index by UpdateRole, OnMyClick and the
			// seat-change reply. This only works because there are exactly ten seats, 0-9.
			go.name = "TF-Role-" + i;
			// _R_RoleArr is still all null here, so every seat starts unlinked and UpdateRole
			// draws it as empty.
			go.AddComponent<UILink>().LinkObject = _R_RoleArr[i];
			UpdateRole(go);
		}
		
		// The first fetch sends false for the flag; later fetches send the toggle's current value.
		SendGetRoomList(_self._curPage, false);
	}

	/// <summary>
	/// Draws an empty seat. The label shows index + 1, where index is the seat's position within
	/// its side (0-4) when called from UpdateRole, but the full 0-9 index when called from the
	/// create and join handlers.
	/// </summary>
	private void UpdateInitRoomRole(GameObject obj, int index)
	{
		Transform trans = obj.transform;
		trans.Find("Lab-RoleName").GetComponent<UILabel>().text = ((index + 1) + "号空位");
		trans.Find("Lab-Lv").GetComponent<UILabel>().text = string.Empty;
		trans.Find("Tex-Head").GetComponent<UITexture>().mainTexture = Tools.Load("P1/Head-GUI/teambg_head00blank", typeof(Texture)) as Texture;
		trans.Find("Spr-BattleIcon").gameObject.SetActive(false);
		trans.Find("Btn-1").gameObject.SetActive(false);
		trans.Find("Spr-Team").gameObject.SetActive(false);
	}

	/// <summary>
	/// Redraws one seat from its UILink and copies the link into _R_RoleArr at the seat's index.
	/// This copy is what keeps the array in step after any link change.
	/// </summary>
	private void UpdateRole(GameObject go)
	{
		R_Role role = (R_Role)go.GetComponent<UILink>().LinkObject;
		// The index comes from the last character of the name. For "TF-Role-7" the real index is
		// 7, and the side index used for the empty-seat label becomes 2.
		int index = Tools.str2int(go.name.Substring(go.name.Length - 1, 1));
		int realIndex = index;
		_R_RoleArr[realIndex] = role;
		if (index >= 5)
		{
			index -= 5;
		}
		Transform trans = go.transform;
		if (role != null && role._id > 0)
		{
			trans.Find("Lab-RoleName").GetComponent<UILabel>().text = role._name;
			trans.Find("Lab-Lv").GetComponent<UILabel>().text = role._lv + string.Empty;
			trans.Find("Tex-Head").GetComponent<UITexture>().mainTexture = Tools.Load(role._path, typeof(Texture)) as Texture;
			GameObject sprPrepare = trans.Find("Spr-BattleIcon").gameObject;
			sprPrepare.SetActive(true);
			// The prepared and not-prepared states differ only in the sprite name on the same
			// icon.
			if (role._isPrepare)
			{
				sprPrepare.GetComponent<UISprite>().spriteName = "menubg_sts23";
			}
			else
			{
				sprPrepare.GetComponent<UISprite>().spriteName = "menubg_sts22";
			}
			// The kick button Btn-1 is hidden on the owner's seat, and on every seat when the
			// local player is a seated non-owner. It is shown on non-owner seats when the local
			// player is the owner or has no seat data yet. The team marker appears only on the
			// owner's seat.
			if (role._isHomeowners || (_R_RoleSelf != null && _R_RoleSelf._id > 0 && !_R_RoleSelf._isHomeowners))
			{
				trans.Find("Spr-Team").gameObject.SetActive(role._isHomeowners);
				trans.Find("Btn-1").gameObject.SetActive(false);
			}
			else
			{
				trans.Find("Btn-1").gameObject.SetActive(true);
				trans.Find("Spr-Team").gameObject.SetActive(false);
			}
		}
		else
		{
			// A null link or an id of 0 or less is drawn as an empty seat.
			UpdateInitRoomRole(go, index);
		}
	}

	/// <summary>
	/// Shows the real password input when the toggle is on, and the placeholder frame when it is
	/// off.
	/// </summary>
	public void OnSelectIsPassword()
	{
		_input_Password.gameObject.SetActive(_tg_IsPassword.value);
		_input_Password_1.SetActive(!_tg_IsPassword.value);
	}

	/// <summary>
	/// Normalises the search box to a positive room number. A value of 0 or less, for example "0",
	/// is replaced by 1 and an alert is shown. The Ok/Cancel switch then compares the text as it
	/// was before that rewrite.
	/// </summary>
	public void OnInputComplete()
	{
		string inputValue = _input_SearchRoom.value;
		int num = Tools.str2int(inputValue);
		if (num <= 0)
		{
			num = 1;
			UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(24), 1);
		}
		_input_SearchRoom.value = num + string.Empty;

		// The compared text is the default the cancel button writes back into the search box.
		if (!inputValue.Equals("搜索房间号"))
		{
			_iBtn_Ok.SetActive(true);
			_iBtn_Cancel.SetActive(false);
		}
		else
		{
			_iBtn_Ok.SetActive(false);
			_iBtn_Cancel.SetActive(true);
		}
	}

	/// <summary>
	/// Sends whatever is in the room screen's password field; the reply handler treats an empty
	/// value as removing the password.
	/// </summary>
	public void OnSelectInputPassWordRoom()
	{
		SendSetPassword();
	}

	/// <summary>
	/// Changing the filter toggle restarts at page 1 and sends the toggle value as the request's
	/// flag.
	/// </summary>
	public void OnClickToggle()
	{
		_curPage = 1;
		SendGetRoomList(1, _toggle.value);
	}

	/// <summary>
	/// Shows one row per loaded room and hides the rest. The page count is the ceiling of
	/// _roomCount / 4 with a minimum of 1: 9 rooms give 2 + 1 = 3 pages, 8 give 2, and 0 gives 0,
	/// which is raised to 1.
	/// </summary>
	private void UpdataRoomListAndPageInfo()
	{
		for (int i = 0; i < 4; i++)
		{
			if (i < _roomList.Count)
			{
				UpdateSimpleRoom(i);
			}
			else
			{
				_tf_Items[i].SetActive(false);
			}
		}

		_maxPage = _roomCount % 4 == 0 ? _roomCount / 4 : _roomCount / 4 + 1;
		if (_maxPage <= 0)
		{
			_maxPage = 1;
		}
		_LeftLab_page.text = _curPage + "/" + _maxPage;
	}

	/// <summary>
	/// Fills list row index from _roomList[index]. The caller must make sure index is below
	/// _roomList.Count.
	/// </summary>
	private void UpdateSimpleRoom(int index)
	{
		if (!_tf_Items[index].activeSelf)
		{
			_tf_Items[index].SetActive(true);
		}

		_lab_nums[index].text = Tools.addPrefix(_roomList[index]._num, "0", 3);
		_lab_states[index].text = _roomList[index]._isBattleing ? "战斗中" : "等待";
		// A room with no players shows the closed text, whatever its battle flag says.
		if (_roomList[index]._roleCount <= 0)
		{
			_lab_states[index].text = "已关闭";
		}
		_lab_names[index].text = _roomList[index]._roomName + "(" + _roomList[index]._roleCount + "/10)";
		_lab_roleInfos[index].text = _roomList[index]._roleName;

		// Only the selected row swaps its normal background for the highlight background.
		if (_selectRoom == index)
		{
			_spr_Bgs[index].SetActive(false);
			_spr_SelectBgs[index].SetActive(true);
		}
		else
		{
			_spr_Bgs[index].SetActive(true);
			_spr_SelectBgs[index].SetActive(false);
		}
		if (_roomList[index]._isHavePassword)
		{
			_spr_locks[index].gameObject.SetActive(true);
		}
		else
		{
			_spr_locks[index].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Fills the room screen header from room. The owner gets the start button; other players get
	/// prepare or cancel-prepare depending on their own _isPrepare. A null _R_RoleSelf falls into
	/// the not-owner, not-prepared case.
	/// </summary>
	private void UpdateSelfRoom(Room room)
	{
		_lab_RoomNum_self.text = Tools.addPrefix(room._num, "0", 3);
		_lab_RoomName_self.text = room._roomName + "（" + room._roleCount + "/10）";
		if (_R_RoleSelf != null && _R_RoleSelf._isHomeowners)
		{
			_btn_StartBattle.SetActive(true);
			_btn_Prepare.SetActive(false);
			_btn_PrepareCancel.SetActive(false);
		}
		else
		{
			_btn_StartBattle.SetActive(false);
			if (_R_RoleSelf != null && _R_RoleSelf._isPrepare)
			{
				_btn_Prepare.SetActive(false);
				_btn_PrepareCancel.SetActive(true);
			}
			else
			{
				_btn_Prepare.SetActive(true);
				_btn_PrepareCancel.SetActive(false);
			}
		}
		// The password field's background sprite shows whether the room is locked.
		if (room._isHavePassword)
		{
			_input_Room_self.transform.Find("Spr-Bg").GetComponent<UISprite>().spriteName = "menubg_slot09";
		}
		else
		{
			_input_Room_self.transform.Find("Spr-Bg").GetComponent<UISprite>().spriteName = "menubg_slot10";
		}
	}

    /// <summary>
    /// Counts occupied seats on each side and reports which side holds the local player. It returns
    /// {left, right, side}, where side is -1 when the player is not seated, 0 for left and 1 for
    /// right. Only the first match sets the side.
    /// </summary>
    public int[] GetLeftRightRoleCount()
    {
        int left = 0;
        int right = 0;
        int first = -1;
        for (int i = 0; i < _self._R_RoleArr.Length; i++)
        {
            if (i < 5)
            {
                if (_self._R_RoleArr[i] != null && _self._R_RoleArr[i]._id > 0)
                {
                    left++;
                    if (first < 0)
                    {
                        if (_R_RoleSelf != null && _R_RoleSelf._id == _self._R_RoleArr[i]._id)
                        {
                            first = 0;
                        }
                    }
                }
            }
            else
            {
                if (_self._R_RoleArr[i] != null && _self._R_RoleArr[i]._id > 0)
                {
                    right++;
                    if (first < 0)
                    {
                        if (_R_RoleSelf != null && _R_RoleSelf._id == _self._R_RoleArr[i]._id)
                        {
                            first = 1;
                        }
                    }
                }
            }
        }
        return new int[] { left, right, first };
    }

    /// <summary>
    /// Picks a free seat on the side with fewer players, with the left side winning ties, and
    /// returns the lowest empty index on that side. If the chosen side is full, the other side
    /// holds at least as many, so -1 comes back only when all ten seats are taken. Example: left 3,
    /// right 1 gives the first empty seat in 5-9.
    /// </summary>
    private int CheckRoleLess()
    {
        int[] count = GetLeftRightRoleCount();
        int result = -1;
        for (int i = 0; i < _self._R_RoleArr.Length; i++)
        {
            if (count[0] <= count[1])
            {
                if (i < 5)
                {
                    if (_self._R_RoleArr[i] == null || _self._R_RoleArr[i]._id <= 0)
                    {
                        result = i;
                        break;
                    }
                }
            }
            else
            {
                if (i >= 5)
                {
                    if (_self._R_RoleArr[i] == null || _self._R_RoleArr[i]._id <= 0)
                    {
                        result = i;
                        break;
                    }
                }
            }
        }
        return result;
    }

	/// <summary>
	/// Routes every click. It returns false without acting while a request is awaiting its reply or
	/// the panel is inactive. The lobby and the room screen are handled in separate branches, and
	/// the open dialogs are checked first so other lobby buttons are ignored while one is showing.
	/// </summary>
	public bool OnMyClick(GameObject sender)
	{
		if (GameData.httpSender.NetNeedWaitResult() || _self == null || _tf_RandomUI == null || !gameObject.activeSelf)
		{
			return false;
		}
		if (_tf_RandomUI.activeSelf)
		{
			if (_panel_Second.activeSelf)
			{
				if (sender == _iBtn_SecondCreate)
				{
					if (string.IsNullOrEmpty(_input_RoomName.value))
					{
						UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(25), 1);
						return true;
					}
					// A password is sent only when the password toggle is on; otherwise an empty
					// string is sent.
					SendCreateRoom(_input_RoomName.value, _tg_IsPassword.value ? _input_Password.value : string.Empty);
				}
				else if (sender == _btn_CloseSecond)
				{
					_panel_Second.SetActive(false);
				}
				return false;
			}
			else if (_panel_PasswordUI.activeSelf)
			{
				if (sender == _btn_JoinRoomPassswordUI)
				{
					if (string.IsNullOrEmpty(_input_PasswordUI.value))
					{
						UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(26), 1);
						return true;
					}
					// The selected list row is read first and then replaced by the search result
					// if there is one, so _roomList must have a row at _selectRoom even when
					// joining a searched room.
					Room room = _roomList[_selectRoom];
					string password = _input_PasswordUI.value;
					if (_findRoom != null)
					{
						room = _findRoom;
					}
					SendInToRoom(room._num, password);

					return true;
				}
				else if (sender == _btn_ClosePassswordUI)
				{
					_panel_PasswordUI.SetActive(false);
					return true;
				}
				return false;
			}
			else if (sender.name.Equals("Btn-CloseRandomUI"))
			{
				SendExit();
				return true;
			}
			else if (sender.name.Equals("Btn-B-1"))
			{
				// The page number moves before the request is sent, so the label shows the new
				// page once the reply redraws the list.
				if (_curPage > 1)
				{
					_curPage--;
					SendGetRoomList(_curPage, _toggle.value);
				}
				return true;
			}
			else if (sender.name.Equals("Btn-B-2"))
			{
				if (_curPage < _maxPage)
				{
					_curPage++;
					SendGetRoomList(_curPage, _toggle.value);
				}
				return true;
			}
			else if (sender.name.StartsWith("TF-Item-") && sender != _tf_Item_Find)
			{
				// "TF-Item-3" gives row index 2. The search result row is excluded above because
				// its name shares the prefix.
				_selectRoom = Tools.str2int(sender.name.Substring(sender.name.Length - 1, 1)) - 1;
				SendGetRoomData(_roomList[_selectRoom]._num);
				return true;
			}
			else if (sender == _iBtn_CreateRoom)
			{
				// Each time the create dialog opens, it is pre-filled with one of the preset
				// names.
				_input_RoomName.value = _roomNameArr[Tools.GetRandomValue(0, _roomNameArr.Length - 1)];
				_panel_Second.SetActive(true);
				return true;
			}
			else if (sender == _iBtn_Ok)
			{
				if (string.IsNullOrEmpty(_input_SearchRoom.value))
				{
					UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(27), 1);
					return true;
				}
				SendSearchRoom(Tools.str2int(_input_SearchRoom.value));
				return true;
			}
			else if (sender == _iBtn_Cancel)
			{
				// Restores the search box text, returns from the search result to the normal list,
				// and clears _findRoom so joins go back to the selected row.
				_input_SearchRoom.value = "搜索房间号";
				_tf_LeftList.SetActive(true);
				_tf_Item_Find.SetActive(false);
				_iBtn_Ok.SetActive(true);
				_iBtn_Cancel.SetActive(false);
				_findRoom = null;
				return true;
			}
			else if (sender == _iBtn_JoinRoom)
			{
				// Joining is refused for a room in battle or one with 10 or more players. A locked
				// room opens the password dialog; an unlocked room is joined at once with an empty
				// password.
				Room r = _findRoom != null ? _findRoom : _roomList[_selectRoom];
				if (r._isBattleing)
				{
					UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(28), 1);
					return true;
				}
				if (r._roleCount >= 10)
				{
					UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(29), 1);
					return true;
				}
				if (r._isHavePassword)
				{
					_panel_PasswordUI.SetActive(true);
				}
				else
				{
					SendInToRoom(r._num, string.Empty);
				}

				return true;
			}
		}
		else if (_tf_RoomUI.activeSelf)
		{
			// In the room screen, both the close button and the exit button leave the room rather
			// than the lobby.
			if (sender.name.Equals("Btn-CloseRandomUI") || sender.name.Equals("IBtn-ExitRoom"))
			{
				SendLeaveRoom();
				return true;
			}
			else if (sender == _btn_StartBattle)
			{
				// Starting requires every occupied seat to be prepared and at least one player on
				// each side. Example: an owner on the left and one prepared player on the right
				// may start; an owner alone on the left gets the side alert.
				bool isAllPrepare = true;
                bool leftHave = false;
                bool rightHave = false;
                for (int i = 0; i < _R_RoleArr.Length; i++)
                {
			        if (i < 5)
			        {
				        if (_R_RoleArr[i] != null && _R_RoleArr[i]._id > 0)
				        {
                            leftHave = true;
                            if (!_R_RoleArr[i]._isPrepare)
					        {
						        isAllPrepare = false;
					        }
				        }
			        }
			        else
			        {
                        if (_R_RoleArr[i] != null && _R_RoleArr[i]._id > 0)
				        {
                            rightHave = true;
					        if (!_R_RoleArr[i]._isPrepare)
					        {
						        isAllPrepare = false;
					        }
				        }
			        }
		        }
				if (!isAllPrepare)
				{
					UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(30), 1);
					return true;
				}
                if (leftHave && rightHave)
                {
                    SendToBattle();
                }
                else
                {
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(31), 1);
                }
				return true;
			}
			else if (sender == _btn_Prepare)
			{
				SendPrepare();
				return true;
			}
			else if (sender == _btn_PrepareCancel)
			{
				SendPrepareCancel();
				return true;
			}
			else if (sender.name.Equals("IBtn-Lineup"))
			{
				// A prepared non-owner cannot open the lineup screen. Opening it deactivates this
				// whole panel rather than destroying it.
				if (_R_RoleSelf != null && _R_RoleSelf._id > 0 && _R_RoleSelf._isPrepare && !_R_RoleSelf._isHomeowners)
				{
					UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(32), 1);
					return true;
				}
				UIManager.OpenUI(801, _self, null, true);
				gameObject.SetActive(false);
				return true;
			}
			else if (sender.name.Equals("Btn-1"))
			{
				// The kick button is a child of the seat object, and its parent is kept so the
				// kick reply knows which seat to clear.
				_operateRole = sender.transform.parent.gameObject;
				R_Role role = (R_Role)_operateRole.GetComponent<UILink>().LinkObject;
				SendRemove(role._id);
				return true;
			}
			else if (sender.name.StartsWith("TF-Role-"))
			{
				// A prepared non-owner cannot move. Clicking another player's seat only shows an
				// alert, and clicking an empty seat asks the server to move there using the digit
				// from the seat name.
				if (_R_RoleSelf._isPrepare && !_R_RoleSelf._isHomeowners)
				{
					UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(33), 1);
					return true;
				}
				_operateRole = sender;
				R_Role role = (R_Role)_operateRole.GetComponent<UILink>().LinkObject;
				if (role != null && role._id > 0)
				{
					if (role._id != GameData.mainRole.Id)
					{
						UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(34), 1);
					}
				}
				else
				{
					int pos = Tools.str2int(sender.name.Substring(sender.name.Length - 1, 1));
					SendChangePos(pos);
				}
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Presses are not handled; returning false lets them pass on.
	/// </summary>
	public bool OnMyPress(GameObject sender)
	{
		return false;
	}

	/// <summary>
	/// Every Send method writes the same header: a short action code (protocol * 10 + sub-code,
	/// here 2760), the server time as a long, and the session id, with null sent as an empty
	/// string. It then appends its own fields and sends the request with this instance as the
	/// listener, so the reply arrives in callBack with the same act.
	/// </summary>
	private void SendCreateRoom(string roomname, string password)
	{
		/** 
		协议号：276 
		描述：2760 自由战-创建房间
		参数列表：
            服务器时间
            session_id 会话id
            房间名
            房间密码
   		*/
		short iAct = 276 * 10 + 0;
		DataOutputStream outStream = new DataOutputStream();
		outStream.writeShort(iAct);
		outStream.writeLong(GameData.GetServerTime());
		outStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		outStream.writeUTF(roomname);
		outStream.writeUTF(password);

		// The log line masks the password with asterisks when one is set.
		string sendDebugInfo = "自由战-创建房间:房间名：" + roomname + "，房间密码：" + (string.IsNullOrEmpty(password) ? string.Empty : "******");
		Print.printString(TAG + "SendCreateRoom() " + sendDebugInfo);
		GameData.httpSender.send(iAct, outStream.toByteArray(), this, string.Empty, null, true, 4000L);
	}

	private void SendInToRoom(int roomNum, string password)
	{
		/** 
		协议号：276
		描述：2761 自由战-进入房间
		参数列表：
            服务器时间
            session_id 会话id
            房间编号
            房间密码
   		*/
		short iAct = 276 * 10 + 1;
		DataOutputStream outStream = new DataOutputStream();
		outStream.writeShort(iAct);
		outStream.writeLong(GameData.GetServerTime());
		outStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		// The room number is written as an int, and the password follows as a string.
		outStream.writeInt(roomNum);
		outStream.writeUTF(password);

		string sendDebugInfo = "自由战-进入房间:roomNum：" + roomNum + "，password：" + (string.IsNullOrEmpty(password) ? string.Empty : "******");
		Print.printString(TAG + "SendInToRoom() " + sendDebugInfo);
		GameData.httpSender.send(iAct, outStream.toByteArray(), this, string.Empty, null, true, 4000L);
	}

	private void SendLeaveRoom()
	{
		/** 
		协议号：276
		描述：2762 自由战-离开房间
		参数列表：
            服务器时间
            session_id 会话id
   		*/
		short iAct = 276 * 10 + 2;
		DataOutputStream outStream = new DataOutputStream();
		outStream.writeShort(iAct);
		outStream.writeLong(GameData.GetServerTime());
		outStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);

		string sendDebugInfo = "自由战-离开房间";
		Print.printString(TAG + "SendLeaveRoom() " + sendDebugInfo);
		GameData.httpSender.send(iAct, outStream.toByteArray(), this, string.Empty, null, true, 4000L);
	}

	/// <summary>
	/// The target is identified by role id, not by seat. The reply handler clears the seat
	/// remembered in _operateRole.
	/// </summary>
	private void SendRemove(int roleId)
	{
		/** 
		协议号：276
		描述：2763 自由战-房间-踢人
		参数列表：
            服务器时间
            session_id 会话id
            需要踢人的roleId
   		*/
		short iAct = 276 * 10 + 3;
		DataOutputStream outStream = new DataOutputStream();
		outStream.writeShort(iAct);
		outStream.writeLong(GameData.GetServerTime());
		outStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		outStream.writeInt(roleId);

		string sendDebugInfo = "自由战-房间-踢人--roleId:" + roleId;
		Print.printString(TAG + "SendRemove() " + sendDebugInfo);
		GameData.httpSender.send(iAct, outStream.toByteArray(), this, string.Empty, null, true, 4000L);
	}

	private void SendPrepare()
	{
		/** 
		协议号：276 
		描述：2764 自由战-房间-准备
		参数列表：
            服务器时间
            session_id 会话id
   		*/
		short iAct = 276 * 10 + 4;
		DataOutputStream outStream = new DataOutputStream();
		outStream.writeShort(iAct);
		outStream.writeLong(GameData.GetServerTime());
		outStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);

		string sendDebugInfo = "自由战-房间-准备";
		Print.printString(TAG + "SendPrepare() " + sendDebugInfo);
		GameData.httpSender.send(iAct, outStream.toByteArray(), this, string.Empty, null, true, 4000L);
	}

	private void SendPrepareCancel()
	{
		/** 
		协议号：276 
		描述：2765 自由战-房间-取消准备
		参数列表：
            服务器时间
            session_id 会话id
   		*/
		short iAct = 276 * 10 + 5;
		DataOutputStream outStream = new DataOutputStream();
		outStream.writeShort(iAct);
		outStream.writeLong(GameData.GetServerTime());
		outStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);

		string sendDebugInfo = "自由战-房间-取消准备";
		Print.printString(TAG + "SendPrepareCancel() " + sendDebugInfo);
		GameData.httpSender.send(iAct, outStream.toByteArray(), this, string.Empty, null, true, 4000L);
	}

	private void SendChangePos(int pos)
	{
		/** 
		协议号：276 
		描述：2766 自由战-房间-换位置
		参数列表：
            服务器时间
            session_id 会话id
            pos 0-9第几位
   		*/
		short iAct = 276 * 10 + 6;
		DataOutputStream outStream = new DataOutputStream();
		outStream.writeShort(iAct);
		outStream.writeLong(GameData.GetServerTime());
		outStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		// The seat index 0-9 fits in a single byte.
		outStream.writeByte((byte)pos);

		string sendDebugInfo = "自由战-房间-换位置--pos:" + pos;
		Print.printString(TAG + "SendChangePos() " + sendDebugInfo);
		GameData.httpSender.send(iAct, outStream.toByteArray(), this, string.Empty, null, true, 4000L);
	}

	private void SendToBattle()
	{
		/** 
		协议号：276 
		描述：2767 自由战-房间-启动战斗
		参数列表：
            服务器时间
            session_id 会话id
   		*/
		short iAct = 276 * 10 + 7;
		DataOutputStream outStream = new DataOutputStream();
		outStream.writeShort(iAct);
		outStream.writeLong(GameData.GetServerTime());
		outStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);

		string sendDebugInfo = "自由战-房间-启动战斗";
		Print.printString(TAG + "SendToBattle() " + sendDebugInfo);
		GameData.httpSender.send(iAct, outStream.toByteArray(), this, string.Empty, null, true, 4000L);
	}

	private void SendGetRoomList(int roomPage, bool isWait)
	{
		/** 
		协议号：276 
		描述：2768 自由战-房间-获取房间列表
		参数列表：
            服务器时间
            session_id 会话id
            发送房间的页数（每页4个）
            发送是否等待
   		*/
		short iAct = 276 * 10 + 8;
		DataOutputStream outStream = new DataOutputStream();
		outStream.writeShort(iAct);
		outStream.writeLong(GameData.GetServerTime());
		outStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		// Page number, then the flag taken from the toggle, in that order.
		outStream.writeInt(roomPage);
		outStream.writeBool(isWait);

		string sendDebugInfo = "自由战-房间-获取房间列表:roomPage：" + roomPage + "，isWait：" + isWait;
		Print.printString(TAG + "SendCreateRoom() " + sendDebugInfo);
		GameData.httpSender.send(iAct, outStream.toByteArray(), this, string.Empty, null, true, 4000L);
	}

	private void SendSearchRoom(int roomNum)
	{
		/** 
		协议号：276 
		描述：2769 自由战-房间-搜索房间
		参数列表：
            服务器时间
            session_id 会话id
            房间编号
   		*/
		short iAct = 276 * 10 + 9;
		DataOutputStream outStream = new DataOutputStream();
		outStream.writeShort(iAct);
		outStream.writeLong(GameData.GetServerTime());
		outStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		outStream.writeInt(roomNum);

		string sendDebugInfo = "自由战-房间-搜索房间:roomNum：" + roomNum;
		Print.printString(TAG + "SendSearchRoom() " + sendDebugInfo);
		GameData.httpSender.send(iAct, outStream.toByteArray(), this, string.Empty, null, true, 4000L);
	}

	private void SendExit()
	{
		/** 
		协议号：275
		描述：2759 离开自由战
		参数列表：
            服务器时间
            session_id 会话id
   		*/
		short iAct = 275 * 10 + 9;
		DataOutputStream outStream = new DataOutputStream();
		outStream.writeShort(iAct);
		outStream.writeLong(GameData.GetServerTime());
		outStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);

		string sendDebugInfo = "自由战-加入竞技场";
		Print.printString(TAG + "SendExit() " + sendDebugInfo);
		GameData.httpSender.send(iAct, outStream.toByteArray(), this, string.Empty, null, true, 4000L);
	}

	private void SendGetRoomData(int num)
	{
		/** 
		协议号：276
		描述：2770 自由战-房间-获取房间成员数据
		参数列表：
            服务器时间
            session_id 会话id
            房间num
   		*/
		short iAct = 276 * 10 + 10;
		DataOutputStream outStream = new DataOutputStream();
		outStream.writeShort(iAct);
		outStream.writeLong(GameData.GetServerTime());
		outStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		outStream.writeInt(num);

		string sendDebugInfo = "自由战-房间-获取房间成员数据--num:" + num;
		Print.printString(TAG + "SendGetRoomData() " + sendDebugInfo);
		GameData.httpSender.send(iAct, outStream.toByteArray(), this, string.Empty, null, true, 4000L);
	}

	private void SendSetPassword()
	{
		/** 
		协议号：276
		描述：2771 自由战-房间-设置密码
		参数列表：
            服务器时间
            session_id 会话id
            房间密码
   		*/
		short iAct = 276 * 10 + 11;
		DataOutputStream outStream = new DataOutputStream();
		outStream.writeShort(iAct);
		outStream.writeLong(GameData.GetServerTime());
		outStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		// The password is read from the room screen's input, not passed in as a parameter.
		outStream.writeUTF(_input_Room_self.value);

		string sendDebugInfo = "自由战-房间-获取房间成员数据--_input_Room_self.value:" + (string.IsNullOrEmpty(_input_Room_self.value) ? string.Empty : "******");
		Print.printString(TAG + "SendSetPassword() " + sendDebugInfo);
		GameData.httpSender.send(iAct, outStream.toByteArray(), this, string.Empty, null, true, 4000L);
	}

	/// <summary>
	/// Replies for this screen come through the five-argument overload; this one does nothing.
	/// </summary>
	public void callBack(int act, int result, string strData)
	{
	}

	/// <summary>
	/// Dispatches replies by act. Result 0 applies the success path for that act, result 1 shows
	/// strData as an alert, and any other result is only logged. Exceptions are logged and
	/// swallowed, so a handler that fails partway leaves whatever it had already changed on screen.
	/// </summary>
	public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
	{
		try
		{
			Print.printString(TAG + "联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);
			if (result == 0)
			{
				if (act == 276 * 10 + 0)
				{
					// Clears every seat, both link and array, before the creator is placed, so
					// nothing is left over from an earlier room.
					for (int i = 0; i < _R_ObjArr.Length; i++)
					{
						if (_R_ObjArr[i] != null)
						{
							_R_ObjArr[i].GetComponent<UILink>().LinkObject = null;
							UpdateInitRoomRole(_R_ObjArr[i], i);
						}
						_R_RoleArr[i] = null;
					}
					_selfCreateRoom = new Room();
					// The reply body is the new room's number.
					_selfCreateRoom._num = Tools.str2int(strData);
					_selfCreateRoom._roomName = _input_RoomName.value;
					// The room counts as locked only if the toggle was on and a password was
					// actually typed.
					_selfCreateRoom._isHavePassword = _tg_IsPassword.value && !string.IsNullOrEmpty(_input_Password.value);
					_selfCreateRoom._roleName = GameData.mainRole.Name;
					_selfCreateRoom._roleCount = 1;
					_selfCreateRoom._isBattleing = false;

                    // The creator is the owner, starts prepared and sits in seat 0.
                    _R_RoleSelf = new R_Role(GameData.mainRole.Id, GameData.mainRole.Name, GameData.mainRole.Lv, GameData.mainRole.Number, true, true);
					_R_RoleArr[0] = _R_RoleSelf;
					_R_ObjArr[0].GetComponent<UILink>().LinkObject = _R_RoleArr[0];
					UpdateRole(_R_ObjArr[0]);
					UpdateSelfRoom(_selfCreateRoom);
					// Only the creator can edit the room password, so the input's collider object
					// is enabled here and disabled on join.
					_input_Room_self.GetComponent<BoxCollider>().gameObject.SetActive(true);

					_tf_RoomUI.SetActive(true);
					_tf_RandomUI.SetActive(false);
					_panel_Second.SetActive(false);
				}
				else if (act == 276 * 10 + 1)
				{
					for (int i = 0; i < _R_ObjArr.Length; i++)
					{
						if (_R_ObjArr[i] != null)
						{
							_R_ObjArr[i].GetComponent<UILink>().LinkObject = null;
							UpdateInitRoomRole(_R_ObjArr[i], i);
						}
						_R_RoleArr[i] = null;
					}
					// Same clearing as on create; the joiner starts neither prepared nor owner.
					Role roleM = GameData.mainRole;
					_R_RoleSelf = new R_Role(roleM.Id, roleM.Name, roleM.Lv, roleM.Number, false, false);
					// The reply is [members, ownerIndex]. Member i sits in seat i and is [id,
					// name, level, head number, prepared 1/0]; the entry whose index equals
					// ownerIndex is marked as owner.
					JSONObject strObj = JSON.Load(strData);
					if (strObj != null)
					{
						JSONObject list = strObj[0];
						int first = (int)strObj[1];
						if (list != null)
						{
							for (int i = 0; i < list.Count; i++)
							{
								JSONObject roleObj = list[i];
								if (roleObj != null)
								{
									_R_ObjArr[i].GetComponent<UILink>().LinkObject = new R_Role((int)roleObj[0], (string)roleObj[1], (int)roleObj[2], (int)roleObj[3], (int)roleObj[4] == 1, i == first);
									UpdateRole(_R_ObjArr[i]);
								}
								else
								{
									if (_R_ObjArr[i] != null)
									{
										_R_ObjArr[i].GetComponent<UILink>().LinkObject = null;
										UpdateRole(_R_ObjArr[i]);
									}
								}
							}
						}
					}

                    // The local player is placed locally in the free seat that CheckRoleLess
                    // picks, after the existing members are drawn.
                    int pos = _self.CheckRoleLess();
                    _R_ObjArr[pos].GetComponent<UILink>().LinkObject = _R_RoleSelf;
                    UpdateRole(_R_ObjArr[pos]);

					// The local count is raised by one so the header matches without another
					// request. A room found by search is used when there is one, else the selected list row.
					Room joinedRoom = _findRoom != null ? _findRoom : _roomList[_selectRoom];
					joinedRoom._roleCount++;
					UpdateSelfRoom(joinedRoom);
					// Joiners cannot edit the room password.
					_input_Room_self.GetComponent<BoxCollider>().gameObject.SetActive(false);

					_tf_RoomUI.SetActive(true);
					_tf_RandomUI.SetActive(false);
					_panel_PasswordUI.SetActive(false);
				}
				else if (act == 276 * 10 + 2)
				{
					// Returns to the lobby. The list is not refreshed here, so it shows the data
					// from before joining.
					_selfCreateRoom = null;
					_self._tf_RandomUI.SetActive(true);
					_self._tf_RoomUI.SetActive(false);
				}
				else if (act == 276 * 10 + 3)
				{
					// Clears the seat clicked for the kick and lowers the creator's room count by
					// one.
					_operateRole.GetComponent<UILink>().LinkObject = null;
					UpdateRole(_operateRole);
					_selfCreateRoom._roleCount--;
					_self.UpdateSelfRoom(_selfCreateRoom);
				}
				else if (act == 276 * 10 + 6)
				{
					// Finds the local player's current seat by id, moves that link onto the
					// clicked empty seat, clears the old seat, and redraws both so _R_RoleArr
					// follows.
					int clickPos = Tools.str2int(_operateRole.name.Substring(_operateRole.name.Length - 1, 1));
					int roleMe = -1;
					for (int i = 0; i < _R_RoleArr.Length; i++)
					{
						if (_R_RoleArr[i] != null && _R_RoleArr[i]._id == GameData.mainRole.Id)
						{
							roleMe = i;
							break;
						}
					}
					_operateRole.GetComponent<UILink>().LinkObject = _R_ObjArr[roleMe].GetComponent<UILink>().LinkObject;
					_R_ObjArr[roleMe].GetComponent<UILink>().LinkObject = null;
					UpdateRole(_operateRole);
					UpdateRole(_R_ObjArr[roleMe]);
				}
				else if (act == 276 * 10 + 7)
				{
					// 不提示成功了，有推送了
				}
				else if (act == 276 * 10 + 8)
				{
					// The reply is [rooms, total]. Each room is [number, name, locked 1/0, owner
					// name, player count, in battle]; note the battle field is read as a bool
					// while the lock field is read as an int.
					_roomList = new List<Room>();
					JSONObject strObj = JSON.Load(strData);
					if (strObj != null)
					{
						JSONObject list = strObj[0];
						if (list != null)
						{
							for (int i = 0; i < list.Count; i++)
							{
								JSONObject roomObj = list[i];
								if (roomObj != null)
								{
									Room r = new Room();
									r._num = (int)roomObj[0];
									r._roomName = (string)roomObj[1];
									r._isHavePassword = ((int)roomObj[2] == 1);
									r._roleName = (string)roomObj[3];
									r._roleCount = (int)roomObj[4];
									r._isBattleing = (bool)roomObj[5];
									_roomList.Add(r);
								}
							}
						}
						_roomCount = (int)strObj[1];
					}
					// With rooms present, the first row is selected and its member data is
					// requested right away after a 10 ms pause; with none, the no-room label
					// replaces the list.
					if (_roomCount > 0)
					{
						_selectRoom = 0;
						_tf_LeftList.SetActive(true);
						_iBtn_JoinRoom.SetActive(true);
						_tf_RoomInfo.SetActive(true);
						_lab_NoRoom.SetActive(false);
						System.Threading.Thread.Sleep(10);
						SendGetRoomData(_roomList[_selectRoom]._num);
					}
					else
					{
						_tf_LeftList.SetActive(false);
						_iBtn_JoinRoom.SetActive(false);
						_tf_RoomInfo.SetActive(false);
						_lab_NoRoom.SetActive(true);
					}
					UpdataRoomListAndPageInfo();

					_self._tf_RandomUI.SetActive(true);
					_self._tf_RoomUI.SetActive(false);
				}
				else if (act == 276 * 10 + 9)
				{
					// The search reply is one room in the same layout as a list entry. It is shown
					// in the separate search row, which replaces the list.
					JSONObject value = JSON.Load(strData);
					_findRoom = new Room();
					_findRoom._num = (int)value[0];
					_findRoom._roomName = (string)value[1];
					_findRoom._isHavePassword = ((int)value[2] == 1);
					_findRoom._roleName = (string)value[3];
					_findRoom._roleCount = (int)value[4];
					_findRoom._isBattleing = (bool)value[5];

					// 加锁状态
					_find_Str_Lock.SetActive(_findRoom._isHavePassword);

					_find_Lab_RoomName.text = _findRoom._roomName + "(" + _findRoom._roleCount + "/10)";
					_find_Lab_RoomNum.text = Tools.addPrefix(_findRoom._num, "0", 3);
					_find_Lab_RoomRole.text = _findRoom._roomName;
					_find_Lab_RoomState.text = _findRoom._isBattleing ? "战斗中" : "等待中";
					if (_findRoom._roleCount <= 0)
					{
						_find_Lab_RoomState.text = "已关闭";
					}

					_tf_Item_Find.SetActive(true);
					_tf_LeftList.SetActive(false);
					_iBtn_Ok.SetActive(false);
					_iBtn_Cancel.SetActive(true);
				}
				else if (act == 275 * 10 + 9)
				{
					// Leaving the lobby deactivates this object without destroying it, so _self
					// still points at it.
					MainChatUI.HideMainChatUI();
					AthleticsUI.ShowHideObj(true);
					gameObject.SetActive(false);
				}
				else if (act == 276 * 10 + 10)
				{
					// The reply is [members], each read as [unused, name, level, profession
					// number]. The three info columns are joined with "\t\n" between entries but
					// not after the last one; for two members the names become "A\t\nB".
					JSONObject strObj = JSON.Load(strData);
					if (strObj != null)
					{
						JSONObject roleList = strObj[0];
						if (roleList != null)
						{
							string info1 = string.Empty;
							string info2 = string.Empty;
							string info3 = string.Empty;
							for (int i = 0; i < roleList.Count; i++)
							{
								JSONObject roleObj = roleList[i];
								if (roleObj != null)
								{
									info1 += (string)roleObj[1];
									info2 += "Lv." + (string)roleObj[2];
									info3 += RoleBase.GetRoleProfessionByNum((int)roleObj[3]);
									if (i < roleList.Count - 1)
									{
										info1 += "\t\n";
										info2 += "\t\n";
										info3 += "\t\n";
									}
								}
							}
							_roleInfos = new string[] { info1, info2, info3 };

							_lab_RoomInfo_name.text = _roleInfos[0];
							_lab_RoomInfo_lv.text = _roleInfos[1];
							_lab_RoomInfo_profession.text = _roleInfos[2];
						}

						// The rows are redrawn so the highlight follows the current _selectRoom.
						for (int i = 0; i < _roomList.Count; i++)
						{
							UpdateSimpleRoom(i);
						}
					}
				}
				else if (act == 276 * 10 + 4 || act == 276 * 10 + 5)
				{
					// Prepare and cancel share one handler. It flips the local player's flag on
					// its seat and toggles both buttons, so the result depends on the local state
					// matching the request that was sent.
					GameObject go = null;
					for (int i = 0; i < _R_ObjArr.Length; i++)
					{
						R_Role role = (R_Role)_R_ObjArr[i].GetComponent<UILink>().LinkObject;
						if (role != null && role._id == _R_RoleSelf._id)
						{
							go = _R_ObjArr[i];
							role._isPrepare = !role._isPrepare;
							_R_RoleSelf._isPrepare = role._isPrepare;
							break;
						}
					}
					UpdateRole(go);
					_self._btn_Prepare.SetActive(!_self._btn_Prepare.activeSelf);
					_self._btn_PrepareCancel.SetActive(!_self._btn_PrepareCancel.activeSelf);
				}
				else if (act == 276 * 10 + 11)
				{
					// A non-empty password field means the room is now locked; an empty one means
					// the lock was removed. Both cases update the sprite and the creator's room
					// flag.
					if (!string.IsNullOrEmpty(_input_Room_self.value))
					{
						UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(18), _input_Room_self.value), 1);
						_input_Room_self.transform.Find("Spr-Bg").GetComponent<UISprite>().spriteName = "menubg_slot09";
						_selfCreateRoom._isHavePassword = true;
					}
					else
					{
						UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(19), 1);
						_input_Room_self.transform.Find("Spr-Bg").GetComponent<UISprite>().spriteName = "menubg_slot10";
						_selfCreateRoom._isHavePassword = false;
					}
				}
			}
			else if (result == 1)
			{
				UI_Alert.ShowAlert(strData, 1);
			}
		}
		catch (Exception ex)
		{
			Print.printString("异常=" + ex.StackTrace);
		}
	}

	/// <summary>
	/// Maps a room number to its row on the current page. It returns -1 for numbers of 0 or less,
	/// or for rooms not on this page, and the push handlers ignore those.
	/// </summary>
	private int ParsingSocket(int num)
	{
		int result = -1;
		if (num > 0)
		{
			for (int i = 0; i < _self._roomList.Count; i++)
			{
				if (num == _self._roomList[i]._num)
				{
					result = i;
					break;
				}
			}
		}
		return result;
	}

    /// <summary>
    /// Relinks each seat object to its _R_RoleArr entry, clears the prepared flag of every
    /// non-owner and redraws them, and resets a non-owner's own buttons to prepare. The owner stays
    /// prepared.
    /// </summary>
    private void BattleOverSetNoPrefare()
    {
        for (int i = 0; i < _R_RoleArr.Length; i++)
        {
            _R_ObjArr[i].GetComponent<UILink>().LinkObject = _R_RoleArr[i];
            if (_R_RoleArr[i] != null && !_R_RoleArr[i]._isHomeowners)
            {
                ((R_Role)_R_ObjArr[i].GetComponent<UILink>().LinkObject)._isPrepare = false;
                UpdateRole(_R_ObjArr[i]);
            }
        }
        if (_R_RoleSelf != null && !_R_RoleSelf._isHomeowners)
        {
            _self._btn_Prepare.SetActive(true);
            _self._btn_PrepareCancel.SetActive(false);
        }
    }

    /// <summary>
    /// Static entry point for resetting the room; it does nothing when no instance exists.
    /// </summary>
    public static void UpdateAthleticsRandomUI()
    {
        if (null == _self)
        {
            return;
        }
        _self.BattleOverSetNoPrefare();
    }

	/// <summary>
	/// Handles server pushes for this screen by act. When _self is null, each handled act returns
	/// true without changing anything. Other returns of false mean the named player or seat was not
	/// found, or an exception was logged.
	/// </summary>
	public class MyPushListener : PushListener
	{
		public override bool PushResultDo(ref PushResult pushResult)
		{
			try
			{
				// 756: a player joined. The data is [id, name, level, head number]. The player is
				// seated by the same balance rule as CheckRoleLess, and false is returned when all
				// seats are full.
				if (pushResult.act == 756)
				{
					if (_self == null)
					{
						return true;
					}
					JSONObject roleData = JSON.Load(pushResult.strData);
					R_Role r = new R_Role((int)roleData[0], (string)roleData[1], (int)roleData[2], (int)roleData[3], false, false);

                    int pos = _self.CheckRoleLess();
                    if (pos < 0)
                    {
                        return false;
                    }
					_self._R_ObjArr[pos].GetComponent<UILink>().LinkObject = r;
					_self.UpdateRole(_self._R_ObjArr[pos]);
					// The count goes to the room created by this client if there is one, otherwise
					// to the selected list row.
					if (_self._selfCreateRoom != null)
					{
						_self._selfCreateRoom._roleCount++;
						_self.UpdateSelfRoom(_self._selfCreateRoom);
					}
					else
					{
						_self._roomList[_self._selectRoom]._roleCount++;
						_self.UpdateSelfRoom(_self._roomList[_self._selectRoom]);
					}
					UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(20), r._name), 1);
					return true;
				}
				else if (pushResult.act == 757 || pushResult.act == 758)
				{
					if (_self == null)
					{
						return true;
					}
					// 757 is a player leaving and 758 a player being kicked; the data is the
					// player's id. Their seat is cleared first, which also nulls their _R_RoleArr
					// entry.
					int playerId = Tools.str2int(pushResult.strData);
					bool isHomeowners = false;
					int posClient = -1;
					for (int i = 0; i < _self._R_RoleArr.Length; i++)
					{
						if (_self._R_RoleArr[i] != null && _self._R_RoleArr[i]._id == playerId)
						{
							posClient = i;
							if (_self._R_RoleArr[i]._isHomeowners)
							{
								isHomeowners = true;
							}
							break;
						}
					}
					if (posClient < 0)
					{
						return false;
					}
					string name = ((R_Role)_self._R_ObjArr[posClient].GetComponent<UILink>().LinkObject)._name;
					_self._R_ObjArr[posClient].GetComponent<UILink>().LinkObject = null;
					_self.UpdateRole(_self._R_ObjArr[posClient]);
					if (pushResult.act == 757)
					{
						// If the owner left, ownership passes to the lowest occupied seat, which
						// also becomes prepared. The old owner was already cleared above, so the
						// search skips them. The password input is enabled only if the new owner
						// is the local player.
						if (isHomeowners)
						{
							posClient = -1;
							for (int i = 0; i < _self._R_RoleArr.Length; i++)
							{
								if (_self._R_RoleArr[i] != null && _self._R_RoleArr[i]._id > 0)
								{
									_self._R_RoleArr[i]._isHomeowners = true;
									_self._R_RoleArr[i]._isPrepare = true;
									posClient = i;
									_self._input_Room_self.GetComponent<BoxCollider>().gameObject.SetActive(_self._R_RoleArr[i]._id == GameData.mainRole.Id);
									break;
								}
							}
							_self.UpdateRole(_self._R_ObjArr[posClient]);
						}
						if (_self._selfCreateRoom != null)
						{
							_self._selfCreateRoom._roleCount--;
							_self.UpdateSelfRoom(_self._selfCreateRoom);
						}
						else
						{
							_self._roomList[_self._selectRoom]._roleCount--;
							_self.UpdateSelfRoom(_self._roomList[_self._selectRoom]);
						}
						UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(21), name), 1);
					}
					else
					{
						// When the local player is the one kicked, the view returns to the lobby
						// and the created-room reference is dropped. Otherwise the selected row's
						// count is lowered.
						if (playerId == GameData.mainRole.Id)
						{
							_self._tf_RandomUI.SetActive(true);
							_self._tf_RoomUI.SetActive(false);
							UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(22), 1);
							_self._selfCreateRoom = null;
						}
						else
						{
							_self._roomList[_self._selectRoom]._roleCount--;
							_self.UpdateSelfRoom(_self._roomList[_self._selectRoom]);
							UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(23), name), 1);
						}
					}
					return true;
				}
				else if (pushResult.act == 759 || pushResult.act == 760)
				{
					if (_self == null)
					{
						return true;
					}
					// 759 marks a player prepared and 760 marks them not prepared; the data is the
					// player's id.
					int playerId = Tools.str2int(pushResult.strData);
					int posClient = -1;
					for (int i = 0; i < _self._R_RoleArr.Length; i++)
					{
						if (_self._R_RoleArr[i] != null && _self._R_RoleArr[i]._id == playerId)
						{
							posClient = i;
							break;
						}
					}
					((R_Role)_self._R_ObjArr[posClient].GetComponent<UILink>().LinkObject)._isPrepare = (pushResult.act == 759);
					_self.UpdateRole(_self._R_ObjArr[posClient]);
					return true;
				}
				else if (pushResult.act == 761)
				{
					if (_self == null)
					{
						return true;
					}
					// 761: a player moved. The data is [role id, target seat]; the link moves from
					// the old seat to the target seat and both are redrawn.
					JSONObject strObj = JSON.Load(pushResult.strData);
					int roleId = (int)strObj[0];
					int topPos = (int)strObj[1];
					int roleIdPos = -1;
					for (int i = 0; i < _self._R_RoleArr.Length; i++)
					{
						if (_self._R_RoleArr[i] != null && _self._R_RoleArr[i]._id == roleId)
						{
							roleIdPos = i;
							break;
						}
					}
					_self._R_ObjArr[topPos].GetComponent<UILink>().LinkObject = _self._R_ObjArr[roleIdPos].GetComponent<UILink>().LinkObject;
					_self._R_ObjArr[roleIdPos].GetComponent<UILink>().LinkObject = null;
					_self.UpdateRole(_self._R_ObjArr[topPos]);
					_self.UpdateRole(_self._R_ObjArr[roleIdPos]);

					return true;
				}
				else if (pushResult.act == 762)
				{
					if (_self == null)
					{
						return true;
					}
					// 762: a player-count change for a listed room, given as room number then
					// delta. Rooms already at 0 are skipped, and the result is clamped at 0: a
					// count of 1 with delta -2 gives -1, which is stored as 0. If that room is
					// selected, its member panel is cleared, or refetched when players remain.
					int[] values = Tools.splitStrToIntArr(pushResult.strData);
					if (values != null && values.Length > 1)
					{
						int pos = _self.ParsingSocket(values[0]);
						if (pos >= 0)
						{
							if (_self._roomList[pos]._roleCount > 0)
							{
								_self._roomList[pos]._roleCount += values[1];
								if (_self._roomList[pos]._roleCount <= 0)
								{
									_self._roomList[pos]._roleCount = 0;
								}
								_self.UpdateSimpleRoom(pos);
								if (pos == _self._selectRoom)
								{
									if (_self._roomList[pos]._roleCount <= 0)
									{
										_self._lab_RoomInfo_name.text = string.Empty;
										_self._lab_RoomInfo_lv.text = string.Empty;
										_self._lab_RoomInfo_profession.text = string.Empty;
									}
									else
									{
										System.Threading.Thread.Sleep(10);
										_self.SendGetRoomData(_self._roomList[pos]._num);
									}
								}
							}
						}
					}
					return true;
				}
				else if (pushResult.act == 763)
				{
					if (_self == null)
					{
						return true;
					}
					// 763: battle-state change for a listed room, as room number then 1 or 0.
					int[] values = Tools.splitStrToIntArr(pushResult.strData);
					if (values != null && values.Length > 1)
					{
						int pos = _self.ParsingSocket(values[0]);
						if (pos >= 0)
						{
							_self._roomList[pos]._isBattleing = (values[1] == 1);
							_self.UpdateSimpleRoom(pos);
						}
					}
					return true;
				}
				else if (pushResult.act == 764)
				{
					if (_self == null)
					{
						return true;
					}
					// 764: lock-state change for a listed room. When it is the selected row, the
					// room header is redrawn from that row as well.
					int[] values = Tools.splitStrToIntArr(pushResult.strData);
					if (values != null && values.Length > 1)
					{
						int pos = _self.ParsingSocket(values[0]);
						if (pos >= 0)
						{
							_self._roomList[pos]._isHavePassword = (values[1] == 1);
							_self.UpdateSimpleRoom(pos);
						}
						if (pos == _self._selectRoom)
						{
							_self.UpdateSelfRoom(_self._roomList[pos]);
						}
					}
					return true;
				}
				else if (pushResult.act == 765)
				{
					if (_self == null)
					{
						return true;
					}
					// 765: new owner name for a listed room. The room's member data is refetched
					// so the info panel matches.
					string[] values = Tools.splitStr(pushResult.strData);
					if (values != null && values.Length > 1)
					{
						int pos = _self.ParsingSocket(Tools.str2int(values[0]));
						if (pos >= 0)
						{
							_self._roomList[pos]._roleName = values[1];
							_self.UpdateSimpleRoom(pos);
                            _self.SendGetRoomData(_self._roomList[pos]._num);
						}
					}
					return true;
				}
				else if (pushResult.act == 766)
				{
					if (_self == null)
					{
						return true;
					}
					// 766: lock state of the room currently shown, sent as 1 or another value. It
					// updates the password sprite and the selected list row's flag, if that row
					// exists.
					if (Tools.str2int(pushResult.strData) == 1)
					{
						_self._input_Room_self.transform.Find("Spr-Bg").GetComponent<UISprite>().spriteName = "menubg_slot09";
					}
					else
					{
						_self._input_Room_self.transform.Find("Spr-Bg").GetComponent<UISprite>().spriteName = "menubg_slot10";
					}
					if (_self._selectRoom < _self._roomList.Count)
					{
						_self._roomList[_self._selectRoom]._isHavePassword = (Tools.str2int(pushResult.strData) == 1);
					}
					return true;
				}
			}
			catch (Exception ex)
			{
				// Exceptions are logged, and control falls through to return false.
				Print.printException(ex);
			}
			return false;
		}
	}
}
