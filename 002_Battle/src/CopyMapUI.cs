/*
 * Runs the dungeon lobby panel for copy maps. It lists the single or team copy maps the player can
 * see, shows the selected one's details, and lets the player create, browse and join rooms, get
 * ready, kick members and finally enter the map. Clicks reach OnMyClick, which hands them to one
 * handler per sub-panel; those handlers check local limits and send binary requests through
 * GameData.httpSender. The views change only when callBack gets the matching successful reply.
 * Server pushes about other members go to the nested MyPushListener, which reaches the live panel
 * through the static _self and edits the same _players, _roomList and row objects. OpenUI must set
 * _stateUI_CopyMap before Start runs, because that single-or-team mode picks the list, the buttons
 * and many reply branches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sdk;
using Games;
using TinyJSON;

/// <summary>
/// Acts as a singleton: _self is set in Awake and cleared in DestroyUI, and every static entry
/// point and the push listener reach the live panel only through it.
/// </summary>
public class CopyMapUI : UI, NetListener, NetListenerEx, TouchListener
{
    private static CopyMapUI _self;
    private GameObject _btn_Close;
    /// <summary>
    /// Holds the UI id passed to OpenUI (single COPY_MAP or COPY_MAP_TEAM). It is static, so it
    /// outlives DestroyUI. It decides which list is loaded, how the buttons are laid out, and which
    /// branch many replies take.
    /// </summary>
    public static int _stateUI_CopyMap = 0;
    /// <summary>
    /// Holds the copy map being entered or played. It is set when a room is created or the room
    /// list is loaded, and it is read by the push handlers, GetShowAwardGoods and SetShowCopyMapUI
    /// to compare curLayer with maxLayer.
    /// </summary>
    public static CopyMap _curCopyMap = null;

    /// <summary>
    /// Child object carrying a USTimeListener. _reAct records which reply started the timer, so
    /// OnTimeOut_cm knows which follow-up request to send; the _push pair below does the same for
    /// room-count pushes.
    /// </summary>
    private GameObject _cmTime;
    private int _reAct = 0;
    private GameObject _cmTime_push;
    private int _reAct_push = 0;

    static string TAG = "副本:";

    /// <summary>
    /// 检查是否允许打开界面...返回空：允许打开，否则：不允许打开的原因
    /// </summary>
    public static string IsAllowOpenUI(int id, object objEx)
    {
        string str = string.Empty;
        // Only the single-player id is refused while the role has a team; the team id and every
        // other id get the empty string, meaning allowed.
        if (id == (int)GameData.UIEnum.COPY_MAP && GameData.mainRole.SelfTeam != null)
        {
            return "你当前在组队状态下，请先解散队伍！";
        }
        return str;
    }

    /// <summary>
    /// [1801:COPY_MAP; 1802:COPY_MAP_TEAM]
    /// </summary>
    public static UI OpenUI(int id, UI preUI = null, object objEx = null)
    {
        // Stored before the panel exists, because Start reads it through Init_CopyMaps. The code
        // after MakeUI dereferences _self, so the new object's Awake must already have run by
        // then.
        _stateUI_CopyMap = id;
        if (null == _self || null == _self.gameObject)
        {
            GameObject ui = UIManager.MakeUI("UI/Prefabs/Panel-CopyMapUI", GameRoot.root_AllUI);
            ui.name = "Panel-CopyMapUI";
            Tools.setLayerRecursively(ui, 23);
        }
        else
        {
            _self.ShowUI();
        }
        MainChatUI.ShowMainChatUI();
        // Puts the chat panel one depth above this panel so it draws on top; DestroyUI puts it
        // back to depth 1.
        MainChatUI.SetMainChatUIDepth(GetInstance().gameObject.GetComponent<UIPanel>().depth + 1);
        UIManager.UISet(id, _self, preUI);
        return _self;
    }

    public static CopyMapUI GetInstance()
    {
        return _self;
    }

    public override void DestroyUI()
    {
        // Clearing _self after destruction turns the static helpers (SendIntoCMNextLayer,
        // UpdateVigorLabel, ResetData) and most push handlers into no-ops.
        MainChatUI.SetMainChatUIDepth(1);
        base.DestroyUI();
        _self = null;
    }

    void Awake()
    {
        // Order matters: InitObj_CopyMaps finds _tf_RoomLeft_CopyMap, and InitObj_Room then looks
        // up its children. Every Find here throws if the prefab is missing the named child.
        _self = this;
        TouchCenter.registerListener(this);
        _btn_Close = gameObject.transform.Find("Btn-Close").gameObject;
        InitObj_CopyMaps();
        InitObj_Room();
        InitObj_Rooms();
        InitObj_CreateRoomUI();
        InitObj_PasswordUI();
        InitObj_GoUI();
        InitObj_ResetJoinCountUI();
    }

    void Start()
    {
        // The join request is sent once per login. Its reply goes to MainUI's listener, and
        // callBackHttpSenderOpenUI then sets IsJoinCopyMap so later openings skip this request.
        if (!GameData.mainRole.IsJoinCopyMap)
        {
            SendJoinCopyMap();
        }
        Init_CopyMaps();
        Init_Room();
        Init__Rooms();
    }

    public bool OnMyClick(GameObject sender)
    {
        // All clicks are ignored while a request is still waiting for its reply, so a second
        // request can't be sent before the first one's state change lands.
        if (GameData.httpSender.NetNeedWaitResult() || _self == null)
        {
            return false;
        }
        if (sender == _btn_Close)
        {
            // The close button acts on whichever view is showing. On the copy map list it destroys
            // the panel. On the room list it goes back to the copy maps. Inside a room it only
            // asks to leave, and the LEAVE_ROOM reply switches the view.
            if (_tf_CopyMaps.activeSelf && _tf_CopyMapLeft.activeSelf)
            {
                DestroyUI();
            }
            else if (!_tf_CopyMaps.activeSelf && _tf_Rooms.activeSelf)
            {
                _tf_CopyMaps.SetActive(true);
                _tf_Rooms.SetActive(false);
            }
            else if (_tf_CopyMaps.activeSelf && _tf_RoomLeft_CopyMap.activeSelf)
            {
                SendLeaveRoom(this);
            }
            return true;
        }
        // The handlers are tried in order and the first one that returns true consumes the click.
        // Most of them first check that their own sub-panel is active, so a button hidden on
        // another view can't fire.
        if (Click_CopyMap(sender))
        {
            return true;
        }
        if (Click_CreateRoomUI(sender))
        {
            return true;
        }
        if (Click_Room(sender))
        {
            return true;
        }
        if (Click_Rooms(sender))
        {
            return true;
        }
        if (Click_PasswordUI(sender))
        {
            return true;
        }
        if (Click_GoUI(sender))
        {
            return true;
        }
        if (Click_ResetJoinCountUI(sender))
        {
            return true;
        }
        return false;
    }

    public bool OnMyPress(GameObject sender)
    {
        return false;
    }

    #region 副本页面

    /// <summary>
    /// _tf_CopyMaps shows on its left either the copy map list (_tf_CopyMapLeft) or the player's
    /// own room (_tf_RoomLeft_CopyMap), with _tf_CopyMapRight as the detail pane. Which left child
    /// is active tells OnMyClick what the close button should do.
    /// </summary>
    GameObject _tf_CopyMaps;
    GameObject _tf_CopyMapLeft;
    GameObject _tf_CopyMapRight;

    GameObject _tf_RoomLeft_CopyMap;

    GameObject _iBtn_Enter;
    GameObject _iBtn_CreateRoom;

    GameObject _panel_CopyMapList;
    UIGrid _panel_CopyMapList_Grid;
    /// <summary>
    /// A hidden template: each list row is a copy of it made in Init_CopyMaps.
    /// </summary>
    GameObject _panel_CopyMapList_Clone;

    GameObject _Spr_CopyMapRight_Icon;
    UILabel _Lab_CopyMapRight_TotalTl;
    GameObject _btn_Add_TotalTl;        //Lab_CopyMapRight_TotalTl同一个TF
    UILabel _Lab_CopyMapRight_ResetJoinCount;
    GameObject _btn_ResetJoinCount;     //Lab_CopyMapRight_ResetJoinCount同一个TF

    GameObject _spr_CopyMapGainGoods;
    GameObject _spr_CopyMapGainGoods_Clone;

    /// <summary>
    /// Shown instead of the list, detail pane and buttons when there are no copy maps to show.
    /// </summary>
    GameObject _lab_Alert;

    private void InitObj_CopyMaps()
    {
        _tf_CopyMaps = gameObject.transform.Find("TF-CopyMaps").gameObject;
        _tf_CopyMapLeft = _tf_CopyMaps.transform.Find("TF-CopyMapLeft").gameObject;
        _tf_RoomLeft_CopyMap = _tf_CopyMaps.transform.Find("TF-RoomLeft").gameObject;
        _tf_CopyMapRight = _tf_CopyMaps.transform.Find("TF-CopyMapRight").gameObject;
        _lab_Alert = _tf_CopyMaps.transform.Find("Lab-Alert").gameObject;

        _panel_CopyMapList = _tf_CopyMapLeft.transform.Find("Panel-CopyMapList").gameObject;
        _panel_CopyMapList_Grid = _panel_CopyMapList.transform.Find("Grid").GetComponent<UIGrid>();
        _panel_CopyMapList_Clone = _tf_CopyMapLeft.transform.Find("Spr-CopyMapClone").gameObject;
        _iBtn_Enter = _tf_CopyMapLeft.transform.Find("IBtn-Enter").gameObject;
        _iBtn_CreateRoom = _tf_CopyMapLeft.transform.Find("IBtn-CreateRoom").gameObject;

        _Spr_CopyMapRight_Icon = _tf_CopyMapRight.transform.Find("Spr-Icon").gameObject;
        GameObject go = _tf_CopyMapRight.transform.Find("Spr-Tl").gameObject;
        _Lab_CopyMapRight_TotalTl = go.transform.Find("Lab-TlValue").GetComponent<UILabel>();
        _btn_Add_TotalTl = go.transform.Find("Btn-AddTl").gameObject;
        Transform tf = _tf_CopyMapRight.transform.Find("TF-JoinCount");
        _Lab_CopyMapRight_ResetJoinCount = tf.Find("Lab-JoinCount").GetComponent<UILabel>();
        _btn_ResetJoinCount = tf.Find("Btn-ResetJoinCount").gameObject;

        _spr_CopyMapGainGoods = _tf_CopyMapRight.transform.Find("Spr-CopyMapGainGoods").gameObject;
        _spr_CopyMapGainGoods_Clone = _spr_CopyMapGainGoods.transform.Find("Spr-IconClone").gameObject;
    }

    void Init_CopyMaps()
    {
        _panel_CopyMapList_Clone.SetActive(false);
        _spr_CopyMapGainGoods_Clone.SetActive(false);
        // Gets the visible copy maps of the type matching the panel mode. If the mode is neither
        // id, copyMaps keeps its initial empty list and the alert path below runs.
        if (_stateUI_CopyMap == (int)GameData.UIEnum.COPY_MAP)
        {
            copyMaps = CopyMap.GetShowCopyMapList((int)CopyMap.Type_CopyMap.CopyMapType_ingle);
        }
        else if (_stateUI_CopyMap == (int)GameData.UIEnum.COPY_MAP_TEAM)
        {
            copyMaps = CopyMap.GetShowCopyMapList((int)CopyMap.Type_CopyMap.CopyMapType_team);
        }
        // With nothing to show, the method returns before any row is made, so _selectCopyMapObj
        // stays null; the handlers that read the selected copy map through it must not be reached
        // in this state.
        if (copyMaps == null || copyMaps.Count <= 0)
        {
            _lab_Alert.SetActive(true);
            _panel_CopyMapList.SetActive(false);
            _tf_CopyMapRight.SetActive(false);
            _iBtn_CreateRoom.SetActive(false);
            _iBtn_Enter.SetActive(false);
            return;
        }
        else
        {
            _panel_CopyMapList.SetActive(true);
            _tf_CopyMapRight.SetActive(true);
            _lab_Alert.SetActive(false);
        }
        // Old rows are removed before rebuilding, so reopening the panel never doubles the list.
        Tools.DestroyChild(_panel_CopyMapList_Grid.transform);
        // Single mode shows only the create button, centred at x 0. Team mode shows Enter as well
        // and moves create to x 90 to make room for it.
        if (_stateUI_CopyMap == (int)GameData.UIEnum.COPY_MAP)
        {
            _iBtn_CreateRoom.SetActive(true);
            _iBtn_Enter.SetActive(false);
            _iBtn_CreateRoom.transform.localPosition = new Vector3(0, _iBtn_CreateRoom.transform.localPosition.y, _iBtn_CreateRoom.transform.localPosition.z);
        }
        else if (_stateUI_CopyMap == (int)GameData.UIEnum.COPY_MAP_TEAM)
        {
            _iBtn_Enter.SetActive(true);
            _iBtn_CreateRoom.SetActive(true);
            _iBtn_CreateRoom.transform.localPosition = new Vector3(90, _iBtn_CreateRoom.transform.localPosition.y, _iBtn_CreateRoom.transform.localPosition.z);
        }

        for (int i = 0; i < copyMaps.Count; i++)
        {
            Transform tf = NGUITools.AddChild(_panel_CopyMapList_Grid.gameObject, _panel_CopyMapList_Clone).transform;
            tf.gameObject.SetActive(true);
            // The row's UILink carries its CopyMap object; every later read of the selected copy
            // map goes back through this component.
            tf.gameObject.AddComponent<UILink>().LinkObject = copyMaps[i];
            // The name must start with "Item", because Click_CopyMap recognises list rows by that
            // prefix.
            tf.name = "Item-" + Tools.addPrefix(i, "0", 4);

            tf.Find("Lab-Name").GetComponent<UILabel>().text = copyMaps[i].CopyMapName;
            // The label shows remaining entries as (max - used)/max. For example, max 5 with 2
            // used gives "3/5"; once used reaches max it shows a red 0/max instead of a negative
            // value.
            if (copyMaps[i].CopyMapMaxJoinCount <= copyMaps[i].CopyMapHaveJoinCount)
            {
                tf.Find("Lab-JoinCount").GetComponent<UILabel>().text = "[ff0000]0/" + copyMaps[i].CopyMapMaxJoinCount;
            }
            else
            {
                tf.Find("Lab-JoinCount").GetComponent<UILabel>().text = (copyMaps[i].CopyMapMaxJoinCount - copyMaps[i].CopyMapHaveJoinCount) + "/" + copyMaps[i].CopyMapMaxJoinCount;
            }
            tf.Find("Lab-Lv").GetComponent<UILabel>().text = "Lv." + copyMaps[i].CopyMapNeedLv;
            tf.Find("Lab-Tl").GetComponent<UILabel>().text = copyMaps[i].CopyMapNeedVigor + "";
            if (i == 0)
            {
                _selectCopyMapObj = tf.gameObject;
            }
        }
        // UpdateCopyMapObj flips the highlight rather than setting it, so the first row comes out
        // highlighted only if a fresh row starts with Spr-Select off.
        UpdateCopyMapObj(_selectCopyMapObj);
        UpdateCopyMapRightInfo();
        // 滑动条需要workAround
        StartCoroutine("DoRefresh");
    }

    /// <summary>
    /// Waits until the end of the current frame, after the new rows have been added, and only then
    /// resets the scroll view to its start.
    /// </summary>
    IEnumerator DoRefresh()
    {
        //等待到本帧渲染结束
        yield return new WaitForEndOfFrame();

        _panel_CopyMapList.GetComponent<UIScrollView>().ResetPosition();
    }

    List<CopyMap> copyMaps = new List<CopyMap>();
    GameObject _selectCopyMapObj;
    private void UpdateCopyMapObj(GameObject obj)
    {
        // Toggles the row's selection sprite. Callers move the highlight by toggling the old row
        // off and then the new row on; a null row throws here.
        GameObject go = obj.transform.Find("Spr-Select").gameObject;
        go.SetActive(!go.activeSelf);
    }

    void UpdateCopyMapRightInfo()
    {
        // With no selected row the detail pane is hidden; otherwise every field is refilled from
        // the row's linked CopyMap.
        if (null == _selectCopyMapObj)
        {
            _tf_CopyMapRight.SetActive(false);
            return;
        }
        else
        {
            _tf_CopyMapRight.SetActive(true);
        }
        CopyMap copyMap = (CopyMap)_selectCopyMapObj.GetComponent<UILink>().LinkObject;
        _Spr_CopyMapRight_Icon.transform.Find("Lab-Name").GetComponent<UILabel>().text = copyMap.CopyMapName;
        // The recommended-player text depends only on the copy map type: single-type maps say one
        // player, all others say two to five.
        if (copyMap.CopyMapType == (int)CopyMap.Type_CopyMap.CopyMapType_ingle)
        {
            _Spr_CopyMapRight_Icon.transform.Find("Lab-Count").GetComponent<UILabel>().text = "推荐人数：1人";
        }
        else
        {
            _Spr_CopyMapRight_Icon.transform.Find("Lab-Count").GetComponent<UILabel>().text = "推荐人数：2-5人";
        }
        _Spr_CopyMapRight_Icon.transform.Find("Tex-Icon").GetComponent<UITexture>().mainTexture = Tools.Load(copyMap.CopyMapIcon, typeof(Texture)) as Texture;
        _Spr_CopyMapRight_Icon.transform.Find("Lab-Lv").GetComponent<UILabel>().text = "等级限制：" + copyMap.CopyMapNeedLv + "级";
        // Shows the role's current and maximum vigor, not the copy map's cost; UpdateVigorLabel
        // and the buy reply refresh this same label.
        _Lab_CopyMapRight_TotalTl.text = GameData.mainRole.CurVigor + "/" + GameData.mainRole.MaxVigor;
        _Lab_CopyMapRight_ResetJoinCount.text = copyMap.CopyMapResetTimes + "";

        //奖励图标
        if (_copyMapGoodsObjs != null)
        {
            for (int i = 0; i < _copyMapGoodsObjs.Length; i++)
            {
                GameObject.DestroyImmediate(_copyMapGoodsObjs[i]);
            }
        }
        // Each icon takes its name from CopyMapAwardNames at the same index, so that array must be
        // at least as long as CopyMapAwardIcons.
        for (int i = 0; i < copyMap.CopyMapAwardIcons.Length; i++)
        {
           GameObject go = NGUITools.AddChild(_spr_CopyMapGainGoods, _spr_CopyMapGainGoods_Clone);
            go.SetActive(true);
            go.transform.Find("Tex-Icon").GetComponent<UITexture>().mainTexture = Tools.Load(copyMap.CopyMapAwardIcons[i], typeof(Texture)) as Texture;
            go.transform.Find("Lab-Name").GetComponent<UILabel>().text = copyMap.CopyMapAwardNames[i];
            // Icons are laid out on two rows of three: index 0-2 at y 66 and 3-5 at y -41, reusing
            // the same x columns. For example, i = 4 gets x 37 on the lower row.
            if (i < 3)
            {
                go.transform.localPosition = new Vector3(_copyMapGoodsObjPos_xArr[i], 66, go.transform.localPosition.z);
            }
            else
            {
                go.transform.localPosition = new Vector3(_copyMapGoodsObjPos_xArr[i - 3], -41, go.transform.localPosition.z);
            }
            // Records each new icon so the next refresh can destroy it.
            _copyMapGoodsObjs = ext<GameObject>.AddOrMake(_copyMapGoodsObjs, go);
        }
    }

    /// <summary>
    /// The three column x positions, shared by both rows of reward icons.
    /// </summary>
    float[] _copyMapGoodsObjPos_xArr = new float[] { -50, 37, 124 };
    private GameObject[] _copyMapGoodsObjs;

    bool Click_CopyMap(GameObject sender)
    {
        // Reacts only while the copy map list is showing, because the same sender objects could
        // otherwise arrive from other views.
        if (!_tf_CopyMapLeft.activeSelf)
        {
            return false;
        }
        if (sender.name.StartsWith("Item"))
        {
            // Clicking the already-selected row does nothing, because a second toggle would turn
            // its highlight off.
            if (sender == _selectCopyMapObj)
            {
                return true;
            }
            UpdateCopyMapObj(_selectCopyMapObj);
            _selectCopyMapObj = sender;
            UpdateCopyMapObj(_selectCopyMapObj);
            UpdateCopyMapRightInfo();
            return true;
        }
        else if (sender == _iBtn_Enter)
        {
            // In single mode Enter opens the difficulty panel (GoUI). In team mode it checks the
            // local entry count and then asks for the current page of rooms; the room list view
            // appears only when that reply arrives.
            if (_stateUI_CopyMap == (int)GameData.UIEnum.COPY_MAP)
            {
                _Panel_GoUI.SetActive(true);
            }
            else if (_stateUI_CopyMap == (int)GameData.UIEnum.COPY_MAP_TEAM)
            {
                CopyMap copyMap = (CopyMap)_selectCopyMapObj.GetComponent<UILink>().LinkObject;
                //检查副本参加人数
                if (copyMap.CopyMapHaveJoinCount >= copyMap.CopyMapMaxJoinCount)
                {
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(144), GameData.UI_Alert_WaitTime);
                    return true;
                }
                SendGetRoomList(_curPage);
            }
            return true;
        }
        else if (sender == _iBtn_CreateRoom)
        {
            CopyMap copyMap = (CopyMap)_selectCopyMapObj.GetComponent<UILink>().LinkObject;
            //检查等级限制
            if (copyMap.CopyMapNeedLv > GameData.mainRole.Lv)
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(145), GameData.UI_Alert_WaitTime);
                return true;
            }
            //检查副本参加人数
            if (copyMap.CopyMapHaveJoinCount >= copyMap.CopyMapMaxJoinCount)
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(144), GameData.UI_Alert_WaitTime);
                return true;
            }
            OpenCreateRoomUIInit();
            _Panel_CreateRoomUI.SetActive(true);
            return true;
        }
        else if (sender == _btn_Add_TotalTl)
        {
            // The buy-vigor button and the reset button share one confirmation panel;
            // UpdateResetOrBuy switches it to the right mode before it is shown.
            UpdateResetOrBuy(sender);
            _panel_ResetJoinCountUI.SetActive(true);
        }
        else if (sender == _btn_ResetJoinCount)
        {
            CopyMap copyMap = (CopyMap)_selectCopyMapObj.GetComponent<UILink>().LinkObject;
            //检查副本重置参与条数
            if (copyMap.CopyMapResetTimes <= 0)
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(146), GameData.UI_Alert_WaitTime);
                return true;
            }
            //检查副本参加人数
            if (copyMap.CopyMapHaveJoinCount < copyMap.CopyMapMaxJoinCount)
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(147), GameData.UI_Alert_WaitTime);
                return true;
            }
            UpdateResetOrBuy(sender);
            _panel_ResetJoinCountUI.SetActive(true);
            return true;
        }
        return false;
    }
    #endregion 副本页面

    #region 个人准备房间
    GameObject _iBtn_Go;
    GameObject _iBtn_Prefare;
    GameObject _iBtn_CanelPrefare;
    GameObject _iBtn_Exit;

    GameObject _spr_RoomRoleClone;
    UIInput _iput_RoomPassword;
    UILabel _lab_RoomNum;

    /// <summary>
    /// _roomRoleObjs and _players are parallel five-slot arrays: row i always shows _players[i],
    /// and a slot whose _id is 0 or less counts as empty.
    /// </summary>
    GameObject[] _roomRoleObjs = new GameObject[5];
    Player[] _players = new Player[5];
    private bool _isCreateRoomBySelf;

    /// <summary>
    /// 招募时间
    /// </summary>
    private long _recruitTime = 0;
    /// <summary>
    /// Server time of the last successful ready-reminder send, used the same way as _recruitTime.
    /// </summary>
    private long _prefareTime = 0;
    /// <summary>
    /// Cooldown of 60 × 1000 = 60000 ms shared by the reminder and recruit buttons; Click_Room
    /// divides the remaining time by 1000 to show seconds.
    /// </summary>
    long _disRePrTime = 60 * 1000;
    /// <summary>
    /// A value type: writing a field through _players[i] changes the array slot, but the copy
    /// stored in a row's UILink is a separate snapshot that changes only when UpdateRoomRole runs
    /// again.
    /// </summary>
    struct Player
    {
        public int _id;
        public string _name;
        public int _lv;
        public string _path;
        public bool _isPrepare;
        public bool _isHomeowners;
        public int _roleNum;

        public Player(int id, string name, int lv, int roleNum, bool isPrepare, bool isHomeowners)
        {
            _id = id;
            _name = name;
            _lv = lv;
            // The head texture path is derived from roleNum at construction, so it is not
            // recomputed if _roleNum is changed later.
            _path = RoleBase.GetRoleHeadPath(roleNum, RoleBase.RoleHeadTex_Type.RoleHeadTex_Team);
            _isPrepare = isPrepare;
            _isHomeowners = isHomeowners;
            _roleNum = roleNum;
        }
    }
    /// <summary>
    /// Keeps the kicked member between SendRemove and its reply, so the REMOVE branch knows which
    /// slot to clear.
    /// </summary>
    Player _removePlayer;

    void InitObj_Room()
    {
        _iBtn_Go = _tf_RoomLeft_CopyMap.transform.Find("IBtn-Go").gameObject;
        _iBtn_Prefare = _tf_RoomLeft_CopyMap.transform.Find("IBtn-Prefare").gameObject;
        _iBtn_CanelPrefare = _tf_RoomLeft_CopyMap.transform.Find("IBtn-CanelPrefare").gameObject;
        _iBtn_Exit = _tf_RoomLeft_CopyMap.transform.Find("IBtn-Exit").gameObject;

        _spr_RoomRoleClone = _tf_RoomLeft_CopyMap.transform.Find("Spr-RoomRoleClone").gameObject;
        _lab_RoomNum = _tf_RoomLeft_CopyMap.transform.Find("Lab-RoomNum").GetComponent<UILabel>();
        _iput_RoomPassword = _tf_RoomLeft_CopyMap.transform.Find("Input-RoomPassword").GetComponent<UIInput>();
    }

    void Init_Room()
    {
        // Builds the five room rows from the hidden template, 40 units apart. For example, slot
        // index 2 sits 80 units below the template, and its position label reads 3.
        _spr_RoomRoleClone.SetActive(false);
        for (int i = 0; i < _roomRoleObjs.Length; i++)
        {
            GameObject go = NGUITools.AddChild(_tf_RoomLeft_CopyMap, _spr_RoomRoleClone);
            go.SetActive(true);
            go.transform.localPosition = new Vector3(go.transform.localPosition.x, _spr_RoomRoleClone.transform.localPosition.y - 40 * i, go.transform.localPosition.z);
            go.AddComponent<UILink>();
            go.transform.Find("Lab-Pos").GetComponent<UILabel>().text = (i + 1) + "号空位";
            _roomRoleObjs[i] = go;
            UpdateRoomRole(go, i);
        }
    }

    /// <summary>
    /// Renders one room slot. The caller passes either the row object or the slot index: a negative
    /// index is looked up from the row, and a null row is taken from _roomRoleObjs. The local
    /// player's owner status decides whether kick buttons and alert labels appear on other slots.
    /// </summary>
    void UpdateRoomRole(GameObject go, int index)
    {
        if (null == go && index < 0)
        {
            return;
        }
        bool isHomeowners_self = false;
        // Scans all five slots to find out whether the local player is the room owner; a slot with
        // id 0 never matches a real role id.
        for (int i = 0; i < _players.Length; i++)
        {
            if (_players[i]._id == GameData.mainRole.Id && _players[i]._isHomeowners)
            {
                isHomeowners_self = true;
                break;
            }
        }
        if (index < 0)
        {
            for (int i = 0; i < _roomRoleObjs.Length; i++)
            {
                if (go == _roomRoleObjs[i])
                {
                    index = i;
                    break;
                }
            }
        }
        if (null == go)
        {
            go = _roomRoleObjs[index];
        }
        Transform tf = go.transform;
        GameObject Lab_Name = tf.Find("Lab-Name").gameObject;
        GameObject Lab_Pos = tf.Find("Lab-Pos").gameObject;
        GameObject Lab_Lv = tf.Find("Lab-Lv").gameObject;
        GameObject Lab_Alert = tf.Find("Lab-Alert").gameObject;
        GameObject Spr_Battle = tf.Find("Spr-Battle").gameObject;
        GameObject Spr_Team = tf.Find("Spr-Team").gameObject;
        GameObject Tex_Head = tf.Find("Tex-Head").gameObject;
        GameObject Btn_KickOut = tf.Find("Btn-KickOut").gameObject;
        // Stores a copy of this slot's Player in the row; the kick handler reads the target back
        // from here, so rows must be re-rendered after _players changes.
        go.GetComponent<UILink>().LinkObject = _players[index];
        Player p = _players[index];
        // Every element starts as the default struct with _id 0, so unfilled slots count as empty.
        bool empty = p._id <= 0;
        Lab_Name.SetActive(!empty);
        Lab_Lv.GetComponent<UILabel>().text = "";
        Tex_Head.GetComponent<UITexture>().mainTexture = Tools.Load("P1/Head-GUI/teambg_head00blank", typeof(Texture)) as Texture;
        Lab_Alert.SetActive(empty);
        // The label text also tells the button's job: Click_Room compares it against the exact
        // recruit and reminder strings set here and below, so editing either text breaks that
        // handler.
        Lab_Alert.GetComponent<UILabel>().text = "发布招募";
        Spr_Battle.SetActive(!empty);
        Spr_Team.SetActive(!empty);
        Btn_KickOut.SetActive(!empty);

        Lab_Pos.SetActive(empty);
        if (p._id > 0)
        {
            Lab_Name.SetActive(true);
            Lab_Pos.SetActive(false);
            Lab_Name.GetComponent<UILabel>().text = p._name;
            Lab_Lv.GetComponent<UILabel>().text = p._lv + "";
            Tex_Head.GetComponent<UITexture>().mainTexture = Tools.Load(p._path, typeof(Texture)) as Texture;
            bool isLeader = p._isHomeowners;
            Spr_Team.SetActive(isLeader);
            Lab_Alert.SetActive(isHomeowners_self);
            Btn_KickOut.SetActive(isHomeowners_self);
            // The owner's row never shows a kick button or alert. A prepared member shows the
            // ready sprite. An unprepared member shows the other sprite, and only the owner sees a
            // reminder label on them.
            if (p._isHomeowners)
            {
                Lab_Alert.SetActive(false);
                Btn_KickOut.SetActive(false);
                Spr_Battle.GetComponent<UISprite>().spriteName = "menubg_sts23";
            }
            else if (p._isPrepare)
            {
                Lab_Alert.SetActive(false);
                Spr_Battle.GetComponent<UISprite>().spriteName = "menubg_sts23";
            }
            else
            {
                Lab_Alert.SetActive(isHomeowners_self);
                Lab_Alert.GetComponent<UILabel>().text = "提醒准备";
                Spr_Battle.GetComponent<UISprite>().spriteName = "menubg_sts22";
            }
        }
        else
        {
            Print.printString("isHomeowners_self=" + isHomeowners_self);
            Lab_Alert.SetActive(isHomeowners_self);
        }
        // In single mode there is nobody to recruit or remind, so the alert label is always hidden
        // last, overriding the branches above.
        if (_stateUI_CopyMap == (int)GameData.UIEnum.COPY_MAP)
        {
            Lab_Alert.SetActive(false);
        }
    }

    void SetSelfBtn(Player playerself)
    {
        // Go is shown only to the owner. Prepare is shown while not prepared. Cancel is shown only
        // to a prepared non-owner. The creator is stored as prepared and owner, so they see Go
        // alone.
        _iBtn_Go.SetActive(playerself._isHomeowners);
        _iBtn_Prefare.SetActive(!playerself._isPrepare);
        _iBtn_CanelPrefare.SetActive(playerself._isPrepare && !playerself._isHomeowners);
    }
    void SetRoomPassword(int type)
    {
        // 2 hides the room password input entirely. 1 shows it with the locked background. Any
        // other value (0 for a cleared password) shows it with the open background.
        if (type == 2)
        {
            _iput_RoomPassword.gameObject.SetActive(false);
        }
        else
        {
            _iput_RoomPassword.gameObject.SetActive(true);
            if (type == 1)
            {
                _iput_RoomPassword.transform.Find("Spr-Bg").GetComponent<UISprite>().spriteName = "menubg_slot09";
            }
            else
            {
                _iput_RoomPassword.transform.Find("Spr-Bg").GetComponent<UISprite>().spriteName = "menubg_slot10";
            }
        }
    }

    public void CompleteRoomPassword()
    {
        // Sends the current text of the room password input as the new password; an empty text
        // clears it, as the SET_PASSWORD reply branch shows.
        SendSetPassword();
    }

    bool Click_Room(GameObject sender)
    {
        // Acts only while the player's own room view is showing.
        if (!_tf_RoomLeft_CopyMap.activeSelf)
        {
            return false;
        }
        if (sender == _iBtn_Go)
        {
            // Go is sent only when the selected copy map still has entries left and the role's
            // current vigor covers _curCopyMap's cost; the server reply and the INTO_MAP push do
            // the rest.
            CopyMap copyMap = (CopyMap)_selectCopyMapObj.GetComponent<UILink>().LinkObject;
            //检查副本参加人数
            if (copyMap.CopyMapHaveJoinCount >= copyMap.CopyMapMaxJoinCount)
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(144), GameData.UI_Alert_WaitTime);
                return true;
            }
            //检查精力条是否足够
            if (GameData.mainRole.CurVigor < _curCopyMap.CopyMapNeedVigor)
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(148), GameData.UI_Alert_WaitTime);
                return true;
            }
            SendIntoCopyMap();
            return true;
        }
        else if (sender == _iBtn_Prefare)
        {
            //检查精力条是否足够
            if (GameData.mainRole.CurVigor < _curCopyMap.CopyMapNeedVigor)
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(148), GameData.UI_Alert_WaitTime);
                return true;
            }
            SendPrepare();
            return true;
        }
        else if (sender == _iBtn_CanelPrefare)
        {
            SendPrepareCancel();
            return true;
        }
        else if (sender == _iBtn_Exit)
        {
            SendLeaveRoom(this);
            return true;
        }
        else if (sender.name.Equals("Btn-KickOut"))
        {
            // The kick button is a child of a room row, so the target member is read from the
            // parent row's UILink snapshot.
            Transform tf = sender.transform.parent;
            _removePlayer = (Player)tf.GetComponent<UILink>().LinkObject;
            SendRemove(_removePlayer._id);
        }
        else if (sender.name.Equals("Lab-Alert"))
        {
            UILabel lab_Alert = sender.GetComponent<UILabel>();
            if (null != lab_Alert)
            {
                if (lab_Alert.text.Equals("提醒准备"))//提醒准备按钮
                {
                    // Remaining cooldown = last send + 60000 - now. For example, a reminder sent
                    // at T and clicked again at T + 15000 gives 45000, so the message shows 45
                    // seconds and nothing is sent.
                    long time = _prefareTime + _disRePrTime - GameData.GetServerTime();
                    if (time > 0)
                    {
                        UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(149), time / 1000), GameData.UI_Alert_WaitTime);
                        return true;
                    }
                    SendCopyMapAlertPrepare();
                }
                else if (lab_Alert.text.Equals("发布招募"))//发布招募按钮
                {
                    long time = _recruitTime + _disRePrTime - GameData.GetServerTime();
                    if (time > 0)
                    {
                        //招募时间未到
                        UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(150), time / 1000), GameData.UI_Alert_WaitTime);
                        return true;
                    }
                    SendCopyMapInvite();
                }
            }
            return true;
        }
        return false;
    }
    #endregion

    #region 所有准备房间

    GameObject _tf_Rooms;
    GameObject _tf_RoomsLeft;
    GameObject _tf_RoomsRight;
    GameObject _lab_NoRooms;
    GameObject _spr_RoomClone;
    GameObject _btn_PageLeft;
    GameObject _btn_PageRight;
    UILabel _lab_Page;

    GameObject _spr_RoomRole;
    GameObject _iBtn_JoinCopyMap;
    GameObject _tex_RoomRoleClone;

    GameObject _iBtn_SearchOk;
    GameObject _iBtn_SearchCanel;
    UIInput _input_SearchRoom;

    UIToggle _toggle;

    /// <summary>
    /// Seven room rows per page; UpdateRooms shows as many as _roomList holds and hides the rest.
    /// </summary>
    GameObject[] _pageRoomObjArr = new GameObject[7];
    List<Room> _roomList = new List<Room>();
    /// <summary>
    /// Page numbers are 1-based and kept within 1.._maxPage by the page buttons.
    /// </summary>
    int _curPage = 1;
    int _maxPage = 1;
    int _roomCount = 0;
    /// <summary>
    /// Positions of the five member icons in the room preview: the first sits alone on top, and the
    /// other four form two rows of two.
    /// </summary>
    int[][] _roomPlayerPos = new int[][]{
        new int[]{-50,55},
        new int[]{-50,10},
        new int[]{78,10},
        new int[]{-50,-35},
        new int[]{78,-35},};
    GameObject[] _RoomPlayerObjArr = new GameObject[5];
    /// <summary>
    /// Members of the room previewed in the room list, separate from _players, which holds the room
    /// the player is actually in.
    /// </summary>
    Player[] _playerInfoArr = new Player[5];
    /// <summary>
    /// _selectRoomObj is the highlighted row whose members are shown; _selectRoomObj_temp keeps the
    /// clicked row until the GET_ROOM_DATA reply moves the highlight.
    /// </summary>
    GameObject _selectRoomObj;
    GameObject _selectRoomObj_temp;
    Room _searchRoom;

    /// <summary>
    /// A value type: code that changes a room takes the copy out of a row's UILink, edits it and
    /// writes it back, or builds a new Room.
    /// </summary>
    struct Room
    {
        public int _num;
        public int _roleCount;
        public int _roomLevel;
        public bool _isHavePassword;
        public string _copyMapName;
        public bool _doing;
        public int _lv;

        public Room(int num, int roleCount, int roomLevel, bool isHavePassword, string copyMapName, bool doing, int lv)
        {
            _num = num;
            _roleCount = roleCount;
            _roomLevel = roomLevel;
            _isHavePassword = isHavePassword;
            _copyMapName = copyMapName;
            _doing = doing;
            _lv = lv;
        }
    }

    void InitObj_Rooms()
    {
        _tf_Rooms = gameObject.transform.Find("TF-Rooms").gameObject;
        _tf_RoomsLeft = _tf_Rooms.transform.Find("TF-RoomLeft").gameObject;
        _tf_RoomsRight = _tf_Rooms.transform.Find("TF-RoomRight").gameObject;
        _lab_NoRooms = _tf_Rooms.transform.Find("Lab-NoRooms").gameObject;

        _spr_RoomClone = _tf_RoomsLeft.transform.Find("Spr-RoomClone").gameObject;
        _btn_PageLeft = _tf_RoomsLeft.transform.Find("Spr-Bg-Page").transform.Find("Btn-Left").gameObject;
        _btn_PageRight = _tf_RoomsLeft.transform.Find("Spr-Bg-Page").transform.Find("Btn-Right").gameObject;
        _lab_Page = _tf_RoomsLeft.transform.Find("Spr-Bg-Page").transform.Find("Lab-Page").GetComponent<UILabel>();

        _spr_RoomRole = _tf_RoomsRight.transform.Find("Spr-RoomRole").gameObject;
        _iBtn_JoinCopyMap = _spr_RoomRole.transform.Find("IBtn-JoinCopyMap").gameObject;
        _tex_RoomRoleClone = _spr_RoomRole.transform.Find("Tex-RoomRoleClone").gameObject;

        GameObject tf = _tf_RoomsRight.transform.Find("TF-RightBottom").gameObject;
        _iBtn_SearchOk = tf.transform.Find("IBtn-Ok").gameObject;
        _iBtn_SearchCanel = tf.transform.Find("IBtn-Cancel").gameObject;
        _input_SearchRoom = tf.transform.Find("Input-SearchRoom").GetComponent<UIInput>();

        _toggle = _tf_RoomsLeft.transform.Find("Toggle").GetComponent<UIToggle>();
    }

    void Init__Rooms()
    {
        // Both templates are hidden, and the page label starts at 1/1 until a room list reply sets
        // the real values.
        _spr_RoomClone.SetActive(false);
        _tex_RoomRoleClone.SetActive(false);
        _lab_NoRooms.SetActive(false);
        _lab_Page.text = _curPage + "/" + _maxPage;
        for (int i = 0; i < _pageRoomObjArr.Length; i++)
        {
            GameObject go = NGUITools.AddChild(_tf_RoomsLeft, _spr_RoomClone);
            go.SetActive(true);
            // Rows are named "Room-1" to "Room-7"; Click_Rooms recognises them by the "Room-"
            // prefix.
            go.name = "Room-" + (i + 1);
            go.transform.localPosition = new Vector3(go.transform.localPosition.x, _spr_RoomClone.transform.localPosition.y - 40 * i, go.transform.localPosition.z);
            go.AddComponent<UILink>();

            _pageRoomObjArr[i] = go;
        }

        for (int j = 0; j < _playerInfoArr.Length; j++)
        {
            GameObject go = NGUITools.AddChild(_spr_RoomRole, _tex_RoomRoleClone);
            go.SetActive(true);
            go.name = "RoomPlayer-" + Tools.addPrefix(j, "0", 1);
            go.transform.localPosition = new Vector3(_roomPlayerPos[j][0], _roomPlayerPos[j][1], go.transform.localPosition.z);
            _RoomPlayerObjArr[j] = go;
        }
    }

    void UpdateRooms()
    {
        //搜索房间号
        if (_searchRoom._num > 0)
        {
            _tf_RoomsLeft.SetActive(false);
        }
        else
        {
            _tf_RoomsLeft.SetActive(true);
        }

        for (int i = 0; i < _pageRoomObjArr.Length; i++)
        {
            // Row i always shows _roomList[i]. The push handlers depend on this when they use a
            // _roomList index to reach _pageRoomObjArr.
            if (i < _roomList.Count)
            {
                _pageRoomObjArr[i].SetActive(true);
                _pageRoomObjArr[i].gameObject.GetComponent<UILink>().LinkObject = _roomList[i];
                UpdateSimpleRoom(_pageRoomObjArr[i]);
            }
            else
            {
                _pageRoomObjArr[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Room levels are 1-based: level 1 picks the first text and level 2 the second.
    /// </summary>
    string[] _copyMapLevelstr = new string[] { "普通", "英雄" };
    void UpdateSimpleRoom(GameObject go, bool isSelectOp = false)
    {
        if (null == go)
        {
            return;
        }
        Transform tf = go.transform;
        // With isSelectOp true only the highlight is redrawn, which lets the selection code
        // refresh rows without re-reading their Room data.
        if (!isSelectOp)
        {
            Room room = (Room)go.GetComponent<UILink>().LinkObject;
            tf.Find("Lab-Num").GetComponent<UILabel>().text = Tools.addPrefix(room._num, "0", 3);
            tf.Find("Lab-Name").GetComponent<UILabel>().text = room._copyMapName + " (" + _copyMapLevelstr[room._roomLevel - 1] + ") (" + room._roleCount + "/5）";
            tf.Find("Spr-Password").gameObject.SetActive(room._isHavePassword);
            // A room with no members is shown as closed; otherwise the doing flag picks
            // in-progress or waiting.
            if (room._roleCount <= 0)
            {
                tf.Find("Lab-State").GetComponent<UILabel>().text = "关闭";
            }
            else
            {
                tf.Find("Lab-State").GetComponent<UILabel>().text = room._doing ? "进行中" : "等待中";
            }
        }
        tf.Find("Spr-Select").gameObject.SetActive(go == _selectRoomObj);
    }

    void UpdatePlayerInfo()
    {
        for (int i = 0; i < _RoomPlayerObjArr.Length; i++)
        {
            Transform tf = _RoomPlayerObjArr[i].transform;
            GameObject Lab_Name = tf.Find("Lab-Name").gameObject;
            GameObject Lab_Lv = tf.Find("Lab-Lv").gameObject;
            GameObject Spr_Team = tf.Find("Spr-Team").gameObject;

            // Occupied icons show level and head. Only index 0 also shows its name and the leader
            // sprite, so the first entry of the reply is drawn as the leader.
            bool state = _playerInfoArr[i]._id > 0;
            Lab_Name.SetActive(state);
            Lab_Lv.SetActive(state);
            Spr_Team.SetActive(state);
            if (state)
            {
                Spr_Team.SetActive(i == 0);
                Lab_Name.SetActive(i == 0);
                if (i == 0)
                {
                    Lab_Name.GetComponent<UILabel>().text = _playerInfoArr[i]._name + "";
                }
                Lab_Lv.GetComponent<UILabel>().text = _playerInfoArr[i]._lv + "";
                _RoomPlayerObjArr[i].GetComponent<UITexture>().mainTexture = Tools.Load(_playerInfoArr[i]._path, typeof(Texture)) as Texture;
            }
            else
            {
                _RoomPlayerObjArr[i].GetComponent<UITexture>().mainTexture = Tools.Load("P1/Head-GUI/teambg_head00blank", typeof(Texture)) as Texture;
            }
        }
    }

    public void OnClickToggle()
    {
        // While a request is pending, the user's toggle change is flipped back so the toggle keeps
        // matching the list on screen.
        if (GameData.httpSender.NetNeedWaitResult() || _self == null)
        {
            _toggle.value = !_toggle.value;
            return;
        }
        // Asks for page 1 with the toggle value as the isWait filter sent to the server.
        SendGetRoomList(1, _toggle.value);
    }

    bool Click_Rooms(GameObject sender)
    {
        if (!_tf_Rooms.activeSelf)
        {
            return false;
        }
        // Clicking a room only asks for its members; the highlight moves when the reply arrives,
        // using _selectRoomObj_temp.
        if (sender.name.StartsWith("Room-"))
        {
            if (sender == _selectRoomObj)
            {
                return true;
            }
            _selectRoomObj_temp = sender;
            Room room = (Room)sender.GetComponent<UILink>().LinkObject;
            SendGetRoomData(room._num);
            return true;
        }
        else if (sender == _btn_PageLeft)
        {
            // Page buttons stay within 1.._maxPage and keep the toggle filter, so paging doesn't
            // reset it.
            if (_curPage > 1)
            {
                _curPage--;
                SendGetRoomList(_curPage, _toggle.value);
            }
            return true;
        }
        else if (sender == _btn_PageRight)
        {
            if (_curPage < _maxPage)
            {
                _curPage++;
                SendGetRoomList(_curPage, _toggle.value);
            }
            return true;
        }
        else if (sender == _iBtn_CreateRoom)
        {
            OpenCreateRoomUIInit();
            _Panel_CreateRoomUI.SetActive(true);
            return true;
        }
        else if (sender == _iBtn_JoinCopyMap)
        {
            Room room = (Room)_selectRoomObj.GetComponent<UILink>().LinkObject;
            // Joining is refused in order when the room is closed (no members), already in
            // progress, above the player's level, or full. Full is 1 member in single mode and 5
            // in team mode; for example, a team room showing 5/5 is refused.
            if (room._roleCount <= 0)
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(126), GameData.UI_Alert_WaitTime);
                return true;
            }
            if (room._doing)
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(127), GameData.UI_Alert_WaitTime);
                return true;
            }
            if (room._lv > GameData.mainRole.Lv)
            {
                UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(128), room._lv), GameData.UI_Alert_WaitTime);
                return true;
            }
            int maxSize = 1;
            if (_stateUI_CopyMap == (int)GameData.UIEnum.COPY_MAP_TEAM)
            {
                maxSize = 5;
            }
            if (room._roleCount >= maxSize)
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(129), GameData.UI_Alert_WaitTime);
                return true;
            }
            // Rooms with a password open the password panel; the join is then sent from
            // Click_PasswordUI with the typed text.
            if (room._isHavePassword)
            {
                _panel_PasswordUI.SetActive(true);
            }
            else
            {
                SendIntoRoom(room._num, string.Empty);
            }

            return true;
        }
        return false;
    }
    #endregion

    #region 创建房间
    GameObject _Panel_CreateRoomUI;
    GameObject _btn_CloseCreateRoomUI;
    GameObject _iBtn_SecondCreate;
    UIInput _input_Password;
    GameObject _input_Password_1;
    GameObject _tf_SelectLevel;
    UIToggle _tg_Com;
    UIToggle _tg_Dif;
    UIToggle _tg_IsPassword;
    UILabel _lab_SuggestLv;

    void InitObj_CreateRoomUI()
    {
        _Panel_CreateRoomUI = gameObject.transform.Find("Panel-CreateRoomUI").gameObject;
        _btn_CloseCreateRoomUI = _Panel_CreateRoomUI.transform.Find("Btn-CloseCreateRoomUI").gameObject;
        _iBtn_SecondCreate = _Panel_CreateRoomUI.transform.Find("IBtn-SecondCreate").gameObject;
        _input_Password = _Panel_CreateRoomUI.transform.Find("Input-Password").GetComponent<UIInput>();
        _input_Password_1 = _Panel_CreateRoomUI.transform.Find("Input-Password-1").gameObject;
        _tf_SelectLevel = _Panel_CreateRoomUI.transform.Find("TF-SelectLevel").gameObject;
        _tg_Com = _tf_SelectLevel.transform.Find("Tg-Com").GetComponent<UIToggle>();
        _tg_Dif = _tf_SelectLevel.transform.Find("Tg-Dif").GetComponent<UIToggle>();
        _tg_IsPassword = _Panel_CreateRoomUI.transform.Find("Tg-IsPassword").GetComponent<UIToggle>();
        _lab_SuggestLv = _tf_SelectLevel.transform.Find("Lab-SuggestLv").GetComponent<UILabel>();
    }

    public void OnSelectIsPassword()
    {
        _input_Password.gameObject.SetActive(_tg_IsPassword.value);
        _input_Password_1.SetActive(!_tg_IsPassword.value);
    }

    void OpenCreateRoomUIInit()
    {
        // Single mode has no password options, so they are hidden and the difficulty selector
        // moves down to y 25; team mode shows them with the selector at y 64.
        if (_stateUI_CopyMap == (int)GameData.UIEnum.COPY_MAP)
        {
            _tf_SelectLevel.transform.localPosition = new Vector3(_tf_SelectLevel.transform.localPosition.x, 25, _tf_SelectLevel.transform.localPosition.z);
            _input_Password.gameObject.SetActive(false);
            _input_Password_1.SetActive(false);
            _tg_IsPassword.gameObject.SetActive(false);
        }
        else
        {
            _tf_SelectLevel.transform.localPosition = new Vector3(_tf_SelectLevel.transform.localPosition.x, 64, _tf_SelectLevel.transform.localPosition.z);
            _input_Password.gameObject.SetActive(_tg_IsPassword.value);
            _input_Password_1.SetActive(!_tg_IsPassword.value);
            _tg_IsPassword.gameObject.SetActive(true);
        }

        CopyMap copyMap = (CopyMap)_selectCopyMapObj.GetComponent<UILink>().LinkObject;
        // Shows the suggested level taken from the selected copy map's CopyMapSuggestLvs at the
        // index ConstLua provides.
        _lab_SuggestLv.text = "（建议等级" + copyMap.CopyMapSuggestLvs[ConstLua.COPY_MAP_LEVEL_DIFFICULTY_IndexOf] + "以上）";
    }

    bool Click_CreateRoomUI(GameObject sender)
    {
        if (sender == _btn_CloseCreateRoomUI)
        {
            _Panel_CreateRoomUI.SetActive(false);
            return true;
        }
        else if (sender == _iBtn_SecondCreate)
        {
            int copyNum = ((CopyMap)_selectCopyMapObj.GetComponent<UILink>().LinkObject).CopyMapNum;
            // A password is sent only when the password toggle is on; difficulty is the common
            // constant when Tg-Com is on, otherwise the difficult one.
            SendCreateRoom(_tg_IsPassword.value ? _input_Password.value : string.Empty, copyNum, _tg_Com.value ? ConstLua.COPY_MAP_LEVEL_DIFFICULTY_COM : ConstLua.COPY_MAP_LEVEL_DIFFICULTY_DIF);
            return true;
        }
        return false;
    }
    #endregion

    #region 密码设置

    GameObject _panel_PasswordUI;
    GameObject _btn_ClosePassswordUI;
    GameObject _iBtn_JoinRoomPassswordUI;
    UIInput _input_PasswordUI;

    void InitObj_PasswordUI()
    {
        _panel_PasswordUI = gameObject.transform.Find("Panel-PasswordUI").gameObject;
        _btn_ClosePassswordUI = _panel_PasswordUI.transform.Find("Btn-ClosePassswordUI").gameObject;
        _iBtn_JoinRoomPassswordUI = _panel_PasswordUI.transform.Find("IBtn-JoinRoomPassswordUI").gameObject;
        _input_PasswordUI = _panel_PasswordUI.transform.Find("Input-PasswordUI").GetComponent<UIInput>();
    }

    bool Click_PasswordUI(GameObject sender)
    {
        // Acts only while the password panel is showing.
        if (!_panel_PasswordUI.activeSelf)
        {
            return false;
        }
        if (sender == _btn_ClosePassswordUI)
        {
            _panel_PasswordUI.SetActive(false);
            return true;
        }
        else if (sender == _iBtn_JoinRoomPassswordUI)
        {
            // Joins the highlighted room with whatever was typed; the INTO_ROOM reply sees that
            // this panel is still open and marks the room as locked.
            Room room = (Room)_selectRoomObj.GetComponent<UILink>().LinkObject;
            SendIntoRoom(room._num, _input_PasswordUI.value);
            return true;
        }
        return false;
    }
    #endregion

    #region 继续副本
    GameObject _Panel_GoUI;
    GameObject _btn_CloseGoUI;
    GameObject _iBtn_SecondGo;
    GameObject _tf_SelectLevel_go;
    UIToggle _tg_Com_go;
    UIToggle _tg_Dif_go;

    void InitObj_GoUI()
    {
        _Panel_GoUI = gameObject.transform.Find("Panel-GoUI").gameObject;
        _btn_CloseGoUI = _Panel_GoUI.transform.Find("Btn-CloseGoUI").gameObject;
        _iBtn_SecondGo = _Panel_GoUI.transform.Find("IBtn-SecondGo").gameObject;
        _tf_SelectLevel_go = _Panel_GoUI.transform.Find("TF-SelectLevel").gameObject;
        _tg_Com_go = _tf_SelectLevel_go.transform.Find("Tg-Com").GetComponent<UIToggle>();
        _tg_Dif_go = _tf_SelectLevel_go.transform.Find("Tg-Dif").GetComponent<UIToggle>();
    }

    bool Click_GoUI(GameObject sender)
    {
        if (sender == _btn_CloseGoUI)
        {
            _Panel_GoUI.SetActive(false);
            return true;
        }
        else if (sender == _iBtn_SecondGo)
        {
            // Also uses the create-room request. In single mode the CREATE_ROOM reply starts the
            // short timer, and OnTimeOut_cm then sends SendIntoCopyMap, so one confirm here leads
            // straight into the map.
            int copyNum = ((CopyMap)_selectCopyMapObj.GetComponent<UILink>().LinkObject).CopyMapNum;
            SendCreateRoom(_tg_IsPassword.value ? _input_Password.value : string.Empty, copyNum, _tg_Com_go.value ? ConstLua.COPY_MAP_LEVEL_DIFFICULTY_COM : ConstLua.COPY_MAP_LEVEL_DIFFICULTY_DIF);
            return true;
        }
        return false;
    }
    #endregion


    #region 副本重置--精力增加
    /// <summary>
    /// One panel serves both resetting the entry count and buying vigor; UpdateResetOrBuy picks
    /// which content shows.
    /// </summary>
    GameObject _panel_ResetJoinCountUI;
    GameObject _btn_CloseResetJoinCountUI;
    GameObject _iBtn_Reset;
    GameObject _tf_Reset;
    UILabel _lab_Content;
    GameObject _tf_Buy;
    UILabel _lab_Content_Buy;
    UILabel _lab_ResetJoinCountTitle;
    UILabel _lab_iBtn_Reset;

    void InitObj_ResetJoinCountUI()
    {
        _panel_ResetJoinCountUI = gameObject.transform.Find("Panel-ResetJoinCountUI").gameObject;
        _btn_CloseResetJoinCountUI = _panel_ResetJoinCountUI.transform.Find("Btn-CloseResetJoinCountUI").gameObject;

        Transform tf = _panel_ResetJoinCountUI.transform.Find("Spr-Title");
        _lab_ResetJoinCountTitle = tf.Find("Lab-1").GetComponent<UILabel>();

        _tf_Reset = _panel_ResetJoinCountUI.transform.Find("TF-Reset").gameObject;
        _iBtn_Reset = _panel_ResetJoinCountUI.transform.Find("IBtn-Reset").gameObject;
        _lab_iBtn_Reset = _iBtn_Reset.transform.Find("Lab-1").GetComponent<UILabel>();
        _lab_Content = _tf_Reset.transform.Find("Lab-Content").GetComponent<UILabel>();
        // Built once in Awake; field initializers run before Awake, so the text uses
        // _resetDiamond's initial value and won't follow later changes to that field.
        _lab_Content.text = "是否花费          " + _resetDiamond + "重置入场次数为5次？";

        _tf_Buy = _panel_ResetJoinCountUI.transform.Find("TF-Buy").gameObject;
        _lab_Content_Buy = _tf_Buy.transform.Find("Lab-Content_Buy").GetComponent<UILabel>();
        _lab_Content_Buy.text = "是否花费          20 购买[ffff00] 40 [-]精力";
    }

    private void UpdateResetOrBuy(GameObject sender)
    {
        // Besides showing the right content, this sets the confirm button's label, which
        // Click_ResetJoinCountUI reads to decide whether to reset or buy.
        if (sender == _btn_Add_TotalTl)
        {
            _tf_Buy.SetActive(true);
            _tf_Reset.SetActive(false);
            _lab_ResetJoinCountTitle.text = "购买精力";
            _lab_iBtn_Reset.text = "购买";
        }
        if (sender == _btn_ResetJoinCount)
        {
            _tf_Reset.SetActive(true);
            _tf_Buy.SetActive(false);
            _lab_ResetJoinCountTitle.text = "重置";
            _lab_iBtn_Reset.text = "重置";
        }
    }

    bool Click_ResetJoinCountUI(GameObject sender)
    {
        if (sender == _btn_CloseResetJoinCountUI)
        {
            _panel_ResetJoinCountUI.SetActive(false);
            return true;
        }
        else if (sender == _iBtn_Reset)
        {
            // Both modes check the role's total diamonds before sending; the local diamond and
            // vigor totals change only in the success reply branches.
            if (_lab_iBtn_Reset.text.Equals("重置"))
            {
                //检查绑定砖石是否足够
                if (GameData.mainRole.GetTotalDiamond() < _resetDiamond)
                {
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(130), GameData.UI_Alert_WaitTime);
                    return true;
                }
                CopyMap copyMap = (CopyMap)_selectCopyMapObj.GetComponent<UILink>().LinkObject;
                SendCopyMapResetJoinCount(copyMap.CopyMapNum);
            }
            else
            {
                //检查绑定砖石是否足够
                if (GameData.mainRole.GetTotalDiamond() < _buyDiamond)
                {
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(130), GameData.UI_Alert_WaitTime);
                    return true;
                }
                SendBuyVigor();
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Prices and vigor amount used for the client-side checks and for the local deductions applied
    /// after a successful reply.
    /// </summary>
    private int _resetDiamond = 200;
    private int _buyDiamond = 50;
    private int _buyVigor = 40;

    #endregion

    #region 联网请求
    static void SendJoinCopyMap()
    {
        // Every request starts with the same header: the act as a short, the server time as a
        // long, then the session id as UTF (empty when null).
        short act = HttpConstLua.HTTP_COPY_MAP_JOIN_LOGIN;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        string sendDebugInfo = "发送加入副本";
        Print.printString(TAG + "SendJoinCopyMap=" + sendDebugInfo);
        // The listener passed here is MainUI, so this reply never reaches this panel's callBack.
        GameData.httpSender.send(act, dos.toByteArray(), MainUI.GetInstance(), sendDebugInfo);
    }

    void SendCreateRoom(string password, int copyNum, int type)
    {
        short act = HttpConstLua.HTTP_COPY_MAP_CREATE_ROOM;
        // The act is chosen from GameData.stateUI rather than _stateUI_CopyMap; the reply branch
        // accepts both acts.
        if (GameData.stateUI == (int)GameData.UIEnum.COPY_MAP_TEAM)
        {
            act = HttpConstLua.HTTP_TEAM_COPY_MAP_CREATE_ROOM;
        }
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        // After the header come the recruit flag as text, the password (null becomes empty), the
        // copy map number as an int and the difficulty as one byte.
        dos.writeUTF(ConstLua.COPY_MAP_CREATE_ROOM_RECRUIT_FLAG + "");
        dos.writeUTF(null == password ? string.Empty : password);
        dos.writeInt(copyNum);
        dos.writeByte((byte)type);
        string sendDebugInfo = "发送创建房间:copyNum:" + copyNum + "，type：" + type;
        Print.printString(TAG + "SendCreateRoom=" + sendDebugInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo);
    }

    void SendGetRoomList(int roomPage, bool isWait = false)
    {
        short act = HttpConstLua.HTTP_COPY_MAP_GET_ROOM_LIST;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeInt(roomPage);
        // isWait is passed on unchanged as the list filter, taken from the room list toggle.
        dos.writeBool(isWait);
        string sendDebugInfo = "发送获取房间列表:roomPage：" + roomPage + "，isWait：" + isWait;
        Print.printString(TAG + "SendGetRoomList() " + sendDebugInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo);
    }

    void SendGetRoomData(int num)
    {
        short act = HttpConstLua.HTTP_COPY_MAP_GET_ROOM_DATA;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeInt(num);
        string sendDebugInfo = "副本-房间-获取房间成员数据--num:" + num;
        Print.printString(TAG + "SendGetRoomData() " + sendDebugInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo);
    }

    void SendIntoRoom(int num, string password)
    {
        short act = HttpConstLua.HTTP_COPY_MAP_INTO_ROOM;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeInt(num);
        // The password is written as given; callers pass string.Empty for rooms without one.
        dos.writeUTF(password);
        string sendDebugInfo = "副本-进入房间--num:" + num;
        Print.printString(TAG + "SendIntoRoom() " + sendDebugInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo);
    }

    /// <summary>
    /// Static and taking its listener as a parameter, so code outside this panel can also send a
    /// leave request and receive its reply.
    /// </summary>
    public static void SendLeaveRoom(NetListenerEx netListenerEx)
    {
        short act = HttpConstLua.HTTP_COPY_MAP_LEAVE_ROOM;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        string sendDebugInfo = "副本-离开房间";
        Print.printString(TAG + "SendLeaveRoom() " + sendDebugInfo);
        GameData.httpSender.send(act, dos.toByteArray(), netListenerEx, sendDebugInfo);
    }

    void SendRemove(int roleId)
    {
        short act = HttpConstLua.HTTP_COPY_MAP_REMOVE;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeInt(roleId);
        string sendDebugInfo = "副本-房间-踢人--roleId:" + roleId;
        Print.printString(TAG + "SendRemove() " + sendDebugInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo);
    }

    void SendPrepare()
    {
        short act = HttpConstLua.HTTP_COPY_MAP_PREPARE;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        string sendDebugInfo = "副本-房间-准备";
        Print.printString(TAG + "SendPrepare() " + sendDebugInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo);
    }

    void SendPrepareCancel()
    {
        short act = HttpConstLua.HTTP_COPY_MAP_PREPARE_CANCEL;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        string sendDebugInfo = "副本-房间-取消准备";
        Print.printString(TAG + "SendPrepareCancel() " + sendDebugInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo);
    }

    void SendSetPassword()
    {
        short act = HttpConstLua.HTTP_COPY_MAP_SET_PASSWORD;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeUTF(_iput_RoomPassword.value);
        string sendDebugInfo = "副本-房间-设置密码";
        Print.printString(TAG + "SendSetPassword() " + sendDebugInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo);
    }

    void SendIntoCopyMap()
    {
        short act = HttpConstLua.HTTP_COPY_MAP_INTO_MAP;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        // Also sends the current room password input text after the header.
        dos.writeUTF(_iput_RoomPassword.value);
        string sendDebugInfo = "副本-房间-进入副本";
        Print.printString(TAG + "SendIntoCopyMap() " + sendDebugInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo);
    }

    void SendIntoNextLayer()
    {
        short act = HttpConstLua.HTTP_COPY_MAP_NEXT_LAYER;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        string sendDebugInfo = "副本-房间-进入下层";
        Print.printString(TAG + "SendIntoNextLayer() " + sendDebugInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo);
    }

    /// <summary>
    /// Static entry for moving to the next layer; does nothing once the panel has been destroyed.
    /// </summary>
    public static void SendIntoCMNextLayer()
    {
        if (null != _self)
        {
            _self.SendIntoNextLayer();
        }
    }

    public void SendCopyMapExitLottery()
    {
        short act = HttpConstLua.HTTP_COPY_MAP_EXIT_LOTTERY;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        string sendDebugInfo = "副本-退出抽奖";
        Print.printString(TAG + "SendCopyMapExitLottery() " + sendDebugInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo);
    }

    public void SendCopyMapAlertPrepare()
    {
        short act = HttpConstLua.HTTP_COPY_MAP_ALERT_PREPARE;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        string sendDebugInfo = "副本-提示准备";
        Print.printString(TAG + "SendCopyMapAlertPrepare() " + sendDebugInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo);
    }

    public void SendCopyMapInvite()
    {
        short act = HttpConstLua.HTTP_COPY_MAP_INVITE;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        string sendDebugInfo = "副本-邀请";
        Print.printString(TAG + "SendCopyMapInvite() " + sendDebugInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo);
    }

    public void SendCopyMapResetJoinCount(int num)
    {
        short act = HttpConstLua.HTTP_COPY_MAP_RESET_JOIN_COUNT;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeInt(num);
        string sendDebugInfo = "重置副本参加次数 副本编号：" + num;
        Print.printString(TAG + "SendCopyMapResetJoinCount() " + sendDebugInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo);
    }

    public void SendBuyVigor()
    {
        short act = HttpConstLua.HTTP_COPY_MAP_BUY_VIGOR;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        string sendDebugInfo = "购买精力";
        Print.printString(TAG + "SendBuyVigor() " + sendDebugInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo);
    }
    #endregion

    #region 监听
    /// <summary>
    /// NetListener's plain callback is left empty; all replies are handled by the extended overload
    /// below.
    /// </summary>
    public void callBack(int act, int result, string strData)
    {
    }

    /// <summary>
    /// On success the reply is handled by act. A result of 1 shows the server's text as an alert,
    /// except for room data, which stays silent. Other results are ignored. Any exception is logged
    /// and swallowed, leaving whatever UI changes already ran.
    /// </summary>
    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
    {
        try
        {
            Print.printString(TAG + "联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);
            if (result == ErrorCodeLua.ERRORCODE_SUCCEED)
            {
                if (act == HttpConstLua.HTTP_COPY_MAP_CREATE_ROOM || act == HttpConstLua.HTTP_TEAM_COPY_MAP_CREATE_ROOM)
                {

                    // Single mode has no room view: the selected copy map becomes current and the
                    // short timer sends SendIntoCopyMap.
                    if (_stateUI_CopyMap == (int)GameData.UIEnum.COPY_MAP)
                    {
                        _curCopyMap = (CopyMap)_selectCopyMapObj.GetComponent<UILink>().LinkObject;
                        SetCMTime(act);
                    }
                    else
                    {
                        Role role = GameData.mainRole;
                        // Team mode first empties all five slots, then puts the creator in slot 0
                        // as owner and prepared, and shows the room number from the reply padded
                        // by Tools.addPrefix.
                        for (int i = 0; i < _players.Length; i++)
                        {
                            _players[i]._id = 0;
                            UpdateRoomRole(null, i);
                        }
                        _lab_RoomNum.text = Tools.addPrefix(Tools.str2int(strData), "0", 3);
                        _players[0] = new Player(role.Id, role.Name, role.Lv, role.Number, true, true);
                        for (int i = 0; i < _players.Length; i++)
                        {
                            UpdateRoomRole(null, i);
                        }
                        // The password indicator is locked only when the toggle is on and the text
                        // is not empty; a toggle left on with an empty field counts as no
                        // password.
                        int rp_type = 0;//1:有，0：无
                        if (_tg_IsPassword.value && !string.IsNullOrEmpty(_input_Password.value))
                        {
                            rp_type = 1;
                        }
                        SetRoomPassword(rp_type);
                        SetSelfBtn(_players[0]);
                        _tf_RoomLeft_CopyMap.SetActive(true);
                        _Panel_CreateRoomUI.SetActive(false);
                        _tf_CopyMapLeft.SetActive(false);
                        _curCopyMap = (CopyMap)_selectCopyMapObj.GetComponent<UILink>().LinkObject;
                        _curCopyMap.CopyMapLevel = _tg_Com.value ? ConstLua.COPY_MAP_LEVEL_DIFFICULTY_COM : ConstLua.COPY_MAP_LEVEL_DIFFICULTY_DIF;
                        // Marks the local player as creator, so leaving returns to the copy map
                        // list instead of the room list.
                        _isCreateRoomBySelf = true;
                    }

                }
                else if (act == HttpConstLua.HTTP_COPY_MAP_GET_ROOM_LIST)
                {
                    _roomList = new List<Room>();
                    JSONObject jsonObj = JSON.Load(strData);
                    if (null != jsonObj)
                    {
                        // Rooms sit at [0] and the total room count at [1]. Each room array gives
                        // [0] number, [2] password flag (1 = set), [4] member count, [5]
                        // in-progress, [6] copy map number (used to look up name and level limit)
                        // and [7] difficulty level.
                        JSONObject jsonObj_rooms = jsonObj[0];
                        if (jsonObj_rooms != null)
                        {
                            for (int i = 0; i < jsonObj_rooms.Count; i++)
                            {
                                JSONObject jsonObj_temp = jsonObj_rooms[i];
                                if (null != jsonObj_temp)
                                {
                                    Room room = new Room((int)jsonObj_temp[0], (int)jsonObj_temp[4], (int)jsonObj_temp[7], (int)jsonObj_temp[2] == 1, CopyMap.GetCopyMapNameByNum((int)jsonObj_temp[6]), (bool)jsonObj_temp[5], CopyMap.GetCopyMapLimitLvByNum((int)jsonObj_temp[6]));
                                    _roomList.Add(room);
                                }
                            }
                        }
                        _roomCount = (int)jsonObj[1];
                        // Ceiling division for the page count. For example, 15 rooms with a page
                        // size of 7: 15 % 7 = 1, so 15 / 7 + 1 = 3 pages; 14 rooms give exactly 2.
                        _maxPage = _roomCount % ConstLua.COPY_MAP_SHOW_ROOM_COUNT_MAX == 0 ? _roomCount / ConstLua.COPY_MAP_SHOW_ROOM_COUNT_MAX : _roomCount / ConstLua.COPY_MAP_SHOW_ROOM_COUNT_MAX + 1;
                    }
                    _tf_Rooms.SetActive(true);
                    if (_roomCount > 0)
                    {
                        _tf_RoomsLeft.SetActive(true);
                        _tf_RoomsRight.SetActive(true);
                        _lab_NoRooms.SetActive(false);
                        // The first row becomes the selection, and the short timer then loads its
                        // members through OnTimeOut_cm.
                        _selectRoomObj_temp = _selectRoomObj = _pageRoomObjArr[0];
                        UpdateRooms();
                        SetCMTime(act);
                    }
                    else
                    {
                        _lab_NoRooms.SetActive(true);
                        _tf_RoomsLeft.SetActive(false);
                        _tf_RoomsRight.SetActive(false);
                    }
                    _tf_CopyMaps.SetActive(false);
                    // The copy map selected in the list becomes current, so joining any listed
                    // room uses its data.
                    _curCopyMap = (CopyMap)_selectCopyMapObj.GetComponent<UILink>().LinkObject;
                }
                else if (act == HttpConstLua.HTTP_COPY_MAP_GET_ROOM_DATA)
                {
                    JSONObject jsonObj = JSON.Load(strData);
                    if (null != jsonObj)
                    {
                        JSONObject jsonObj_players = jsonObj[0];
                        if (null != jsonObj_players)
                        {
                            // All five preview entries are cleared first, so slots past the
                            // reply's member count show as empty. Each member array gives id,
                            // name, level and role number.
                            for (int i = 0; i < _playerInfoArr.Length; i++)
                            {
                                _playerInfoArr[i]._id = 0;
                                if (i < jsonObj_players.Count)
                                {
                                    JSONObject jsonObj_temp = jsonObj_players[i];
                                    if (null != jsonObj_temp)
                                    {
                                        _playerInfoArr[i] = new Player((int)jsonObj_temp[0], (string)jsonObj_temp[1], (int)jsonObj_temp[2], (int)jsonObj_temp[3], false, false);
                                    }
                                }
                            }
                        }
                    }
                    UpdatePlayerInfo();
                    // The highlight moves from the old row to the clicked one only now that its
                    // data has arrived.
                    GameObject temp = _selectRoomObj;
                    _selectRoomObj = _selectRoomObj_temp;
                    UpdateSimpleRoom(temp, true);
                    UpdateSimpleRoom(_selectRoomObj, true);
                }
                else if (act == HttpConstLua.HTTP_COPY_MAP_INTO_ROOM)
                {
                    for (int i = 0; i < _players.Length; i++)
                    {
                        _players[i]._id = 0;
                        UpdateRoomRole(null, i);
                    }
                    Role role = GameData.mainRole;
                    JSONObject jsonObj = JSON.Load(strData);
                    if (null != jsonObj)
                    {
                        JSONObject jsonObj_players = jsonObj[0];
                        // [1] is the slot index of the owner. A null entry in the member array is
                        // taken as the local player's own slot; only the first such entry is
                        // filled, from mainRole.
                        int jsonObj_1 = (int)jsonObj[1];//Position
                        bool selfExists = false;
                        if (null != jsonObj_players)
                        {
                            for (int i = 0; i < _players.Length; i++)
                            {
                                if (i < jsonObj_players.Count)
                                {
                                    JSONObject jsonObj_temp = jsonObj_players[i];
                                    if (null != jsonObj_temp)
                                    {
                                        _players[i] = new Player((int)jsonObj_temp[0], (string)jsonObj_temp[1], (int)jsonObj_temp[2], (int)jsonObj_temp[3], ((int)jsonObj_temp[4] == 1), i == jsonObj_1);
                                    }
                                    else if (!selfExists)
                                    {
                                        selfExists = true;
                                        _players[i] = new Player(role.Id, role.Name, role.Lv, role.Number, false, false);
                                        SetSelfBtn(_players[i]);
                                    }
                                }
                                UpdateRoomRole(null, i);
                            }
                        }
                    }
                    // Switches to the room view inside _tf_CopyMaps and hides the room list.
                    _tf_CopyMaps.SetActive(true);
                    _tf_RoomLeft_CopyMap.SetActive(true);
                    _tf_CopyMapRight.SetActive(true);
                    _tf_CopyMapLeft.SetActive(false);
                    _tf_Rooms.SetActive(false);
                    //如果是"搜索房间"加密进的，需要把该房间的密码设置为PW=1
                    SetRoomPassword(_panel_PasswordUI.activeSelf ? 1 : 2);
                    _panel_PasswordUI.SetActive(false);
                    _isCreateRoomBySelf = false;
                    //修改那个房间现有人数
                    Room room = (Room)_selectRoomObj.GetComponent<UILink>().LinkObject;
                    room._roleCount = room._roleCount + 1;
                    _selectRoomObj.GetComponent<UILink>().LinkObject = room;
                    _curCopyMap.CopyMapLevel = room._roomLevel;
                }
                else if (act == HttpConstLua.HTTP_COPY_MAP_LEAVE_ROOM)
                {
                    // Leaving in single mode means leaving the map itself, so the player goes back
                    // to the world map through ExitCopyMap(1).
                    if (_stateUI_CopyMap == (int)GameData.UIEnum.COPY_MAP)
                    {
                        ExitCopyMap(1);
                        return;
                    }
                    // A creator returns to the copy map list, while a member who joined returns to
                    // the room list.
                    if (_isCreateRoomBySelf)
                    {
                        _tf_CopyMapLeft.SetActive(true);
                        _tf_RoomLeft_CopyMap.SetActive(false);
                    }
                    else
                    {
                        _tf_Rooms.SetActive(true);
                        _tf_CopyMapLeft.SetActive(true);
                        _tf_RoomLeft_CopyMap.SetActive(false);
                        _tf_CopyMaps.SetActive(false);
                    }

                }
                else if (act == HttpConstLua.HTTP_COPY_MAP_REMOVE)
                {
                    // Only the slot matching the id saved in _removePlayer is cleared.
                    for (int i = 0; i < _players.Length; i++)
                    {
                        if (_players[i]._id == _removePlayer._id)
                        {
                            _players[i]._id = 0;
                            UpdateRoomRole(null, i);
                            break;
                        }
                    }
                }
                else if (act == HttpConstLua.HTTP_COPY_MAP_PREPARE || act == HttpConstLua.HTTP_COPY_MAP_PREPARE_CANCEL)
                {
                    // Finds the local player's slot, sets its prepared flag from the act, then
                    // redraws that slot and the local buttons.
                    int index = -1;
                    for (int i = 0; i < _players.Length; i++)
                    {
                        if (_players[i]._id == GameData.mainRole.Id)
                        {
                            index = i;
                            break;
                        }
                    }
                    _players[index]._isPrepare = act == HttpConstLua.HTTP_COPY_MAP_PREPARE;
                    UpdateRoomRole(null, index);
                    SetSelfBtn(_players[index]);
                }
                else if (act == HttpConstLua.HTTP_COPY_MAP_SET_PASSWORD)
                {
                    // A non-empty password is shown in the alert and sets the locked indicator; an
                    // empty one clears it with indicator 0.
                    if (!string.IsNullOrEmpty(_iput_RoomPassword.value))
                    {
                        UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(131), _iput_RoomPassword.value), GameData.UI_Alert_WaitTime);
                        SetRoomPassword(1);
                    }
                    else
                    {
                        UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(132), GameData.UI_Alert_WaitTime);
                        SetRoomPassword(0);
                    }
                }
                else if (act == HttpConstLua.HTTP_COPY_MAP_INTO_MAP)
                {
                    // The scene change itself is driven by the INTO_MAP push; this reply only
                    // records the entry locally.
                    if (_stateUI_CopyMap == (int)GameData.UIEnum.COPY_MAP)
                    {
                        MainUI.GetInstance().obj_TeamBase.SetActive(false);
                    }
                    CopyMap copyMap = (CopyMap)_selectCopyMapObj.GetComponent<UILink>().LinkObject;
                    //客户端副本参加人数增加
                    copyMap.CopyMapHaveJoinCount += 1;
                    if (copyMap.CopyMapMaxJoinCount <= copyMap.CopyMapHaveJoinCount)
                    {
                        _selectCopyMapObj.transform.Find("Lab-JoinCount").GetComponent<UILabel>().text = "[ff0000]0/" + copyMap.CopyMapMaxJoinCount;
                    }
                    else
                    {
                        _selectCopyMapObj.transform.Find("Lab-JoinCount").GetComponent<UILabel>().text = (copyMap.CopyMapMaxJoinCount - copyMap.CopyMapHaveJoinCount) + "/" + copyMap.CopyMapMaxJoinCount;
                    }
                    int arrCopyMapIndex = Tools.getIndexByInt(CopyMap._copyMapNums, copyMap.CopyMapNum);
                    if (arrCopyMapIndex >= 0)
                    {
                        GameData.mainRole.CopyMapHaveJoinCounts[arrCopyMapIndex] = copyMap.CopyMapHaveJoinCount;
                    }
                }
                else if (act == HttpConstLua.HTTP_COPY_MAP_NEXT_LAYER)
                {
                    // Moves to the next layer: the map data is reloaded and the role spawns at
                    // InAtMapCoors, which holds x, y, z and the rotation at index 3.
                    _curCopyMap.curLayer += 1;
                    _curCopyMap.SetMapData();
                    float[] pos = _curCopyMap.InAtMapCoors;
                    GameData.mainRole.PosInit = new Vector3(pos[0], pos[1], pos[2]);
                    GameData.mainRole.RotationInit = pos[3];
                    Game.GetInstance().EnterCopyMapScene();
                }
                else if (act == HttpConstLua.HTTP_COPY_MAP_EXIT_LOTTERY)
                {
                    // Single mode leaves the room through the timer, and the LEAVE_ROOM reply then
                    // calls ExitCopyMap; team mode exits at once. Both modes mark the map as
                    // passed and advance the assistant tasks.
                    if (_stateUI_CopyMap == (int)GameData.UIEnum.COPY_MAP)
                    {
                        SetCMTime(act);
                    }
                    else
                    {
                        ExitCopyMap(1);
                    }
                    GameData.mainRole.SetCopyMapHavePass(_curCopyMap.CopyMapNum);
                    Assistant.AddAssistantTaskProgress(GameData.mainRole, Assistant.TypeModule_Assistant.TypeModule_Experience, 4);
                    Assistant.AddAssistantTaskProgress(GameData.mainRole, Assistant.TypeModule_Assistant.TypeModule_Active, 1, _curCopyMap.CopyMapNum);
                }
                else if (act == HttpConstLua.HTTP_COPY_MAP_ALERT_PREPARE)
                {
                    // Saving the send time starts the 60-second reminder cooldown checked in
                    // Click_Room.
                    _prefareTime = GameData.GetServerTime();
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(133), GameData.UI_Alert_WaitTime);
                }
                else if (act == HttpConstLua.HTTP_COPY_MAP_INVITE)
                {
                    _recruitTime = GameData.GetServerTime();
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(134), GameData.UI_Alert_WaitTime);
                }
                else if (act == HttpConstLua.HTTP_COPY_MAP_RESET_JOIN_COUNT)
                {
                    CopyMap copyMap = (CopyMap)_selectCopyMapObj.GetComponent<UILink>().LinkObject;
                    // Each reset zeroes the used entries and uses up one reset, mirrored into the
                    // role's arrays. Since used is now 0, the row shows max/max, and the diamond
                    // cost is deducted locally.
                    copyMap.CopyMapHaveJoinCount = 0;
                    copyMap.CopyMapResetTimes--;

                    int arrCopyMapIndex = Tools.getIndexByInt(CopyMap._copyMapNums, copyMap.CopyMapNum);
                    if (arrCopyMapIndex >= 0)
                    {
                        GameData.mainRole.CopyMapHaveJoinCounts[arrCopyMapIndex] = copyMap.CopyMapHaveJoinCount;
                        GameData.mainRole.CopyMapResetTimes[arrCopyMapIndex] = copyMap.CopyMapResetTimes;
                    }

                    _selectCopyMapObj.transform.Find("Lab-JoinCount").GetComponent<UILabel>().text = (copyMap.CopyMapMaxJoinCount - copyMap.CopyMapHaveJoinCount) + "/" + copyMap.CopyMapMaxJoinCount;
                    _Lab_CopyMapRight_ResetJoinCount.text = copyMap.CopyMapResetTimes + "";
                    GameData.mainRole.AddDiamondOfBind(-_resetDiamond, act, 1, "重置副本参加次数");

                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(135), GameData.UI_Alert_WaitTime);
                    _panel_ResetJoinCountUI.SetActive(false);
                }
                else if (act == HttpConstLua.HTTP_COPY_MAP_BUY_VIGOR)
                {
                    // Adds _buyVigor and deducts _buyDiamond locally, then refreshes the vigor
                    // label.
                    GameData.mainRole.AddCurVigor(_buyVigor, act, 1, "购买精力", true);
                    GameData.mainRole.AddDiamondOfBind(-_buyDiamond, act, 1, "购买精力");

                    _Lab_CopyMapRight_TotalTl.text = GameData.mainRole.CurVigor + "/" + GameData.mainRole.MaxVigor;
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(136), GameData.UI_Alert_WaitTime);
                    _panel_ResetJoinCountUI.SetActive(false);
                }
            }
            else if (result == 1)
            {
                if (act != HttpConstLua.HTTP_COPY_MAP_GET_ROOM_DATA)
                {
                    UI_Alert.ShowAlert(strData, GameData.UI_Alert_WaitTime);
                }
            }
        }
        catch (System.Exception e)
        {
            Print.printString(TAG + "异常=" + e.StackTrace);
        }
    }

    private void SetCMTime(int act)
    {
        // The timer object is created once as a child of the panel and destroyed with it.
        if (null == _cmTime)
        {
            _cmTime = new GameObject("CopyMapTime");
            _cmTime.transform.parent = gameObject.transform;
        }
        // Only the latest act is kept, so a second call before the timer fires changes which
        // follow-up is sent.
        _reAct = act;
        USTimeListener.Get(_cmTime, 0.05f).onTimeOut += OnTimeOut_cm;
    }

    void OnTimeOut_cm(USTimeListener sender)
    {
        // Maps the stored act to its follow-up: entering the map after a room is created, loading
        // the selected room's members after a list reply, and leaving the room after the lottery.
        if (_reAct == HttpConstLua.HTTP_COPY_MAP_CREATE_ROOM)
        {
            SendIntoCopyMap();
        }
        else if (_reAct == HttpConstLua.HTTP_COPY_MAP_GET_ROOM_LIST)//获取房间列表
        {
            Room room = (Room)_selectRoomObj.GetComponent<UILink>().LinkObject;
            SendGetRoomData(room._num);
        }
        else if (_reAct == HttpConstLua.HTTP_COPY_MAP_EXIT_LOTTERY)
        {
            SendLeaveRoom(this);
        }
    }

    private void SetCMTime_push(int act)
    {
        if (null == _cmTime_push)
        {
            _cmTime_push = new GameObject("CopyMapTime_push");
            _cmTime_push.transform.parent = gameObject.transform;
        }
        // Despite the name, this holds the room number passed in by the room-count push, and
        // OnTimeOut_cm_push sends it as the room to reload.
        _reAct_push = act;
        USTimeListener.Get(_cmTime_push, 0.05f).onTimeOut += OnTimeOut_cm_push;
    }

    void OnTimeOut_cm_push(USTimeListener sender)
    {
        _self.SendGetRoomData(_reAct_push);
    }

    public static bool callBackHttpSenderOpenUI(int act)
    {
        // Only the join-login act is handled here: it sets IsJoinCopyMap so Start won't send the
        // join again, and returns true to claim the reply.
        if (act == HttpConstLua.HTTP_COPY_MAP_JOIN_LOGIN)
        {
            GameData.mainRole.IsJoinCopyMap = true;
            OpenCMUI();
            return true;
        }
        return false;
    }

    public static void OpenCMUI()
    {
    }

    /// <summary>
    /// Returns the index in _roomList of the given room number, or -1 when the number is 0 or less
    /// or not listed; it reads _self's list, not this instance's.
    /// </summary>
    int ParsingSocket(int num)
    {
        int resutl = -1;
        if (num > 0)
        {
            for (int i = 0; i < _self._roomList.Count; i++)
            {
                if (num == _self._roomList[i]._num)
                {
                    resutl = i;
                    break;
                }
            }
        }
        return resutl;
    }
    #endregion

    #region push响应
    /// <summary>
    /// Each branch returns true when it owns the act, even when the panel is gone, and returns
    /// false for other acts so other listeners can take them. Most branches stop early when _self
    /// is null; the two map-entry branches still run.
    /// </summary>
    public class MyPushListener : Sdk.PushListener
    {
        public override bool PushResultDo(ref PushListener.PushResult pushResult)
        {
            try
            {
                if (pushResult.act == HttpConstLua.HTTP_COPY_MAP_PUSH_ENTER_ROOM)
                {// 当前房间：有新成员加入。
                    if (_self == null)
                    {
                        return true;
                    }
                    // The payload is [id, name, level, roleNum]. The newcomer takes the first slot
                    // whose id is 0, not prepared and not owner; the alert shows even when no slot
                    // is free.
                    JSONObject jsonObj_push = JSON.Load(pushResult.strData);
                    for (int i = 0; i < _self._players.Length; i++)
                    {
                        if (_self._players[i]._id == 0)
                        {
                            _self._players[i] = new Player((int)jsonObj_push[0], (string)jsonObj_push[1], (int)jsonObj_push[2], (int)jsonObj_push[3], false, false);
                            _self.UpdateRoomRole(null, i);
                            break;
                        }
                    }
                    UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(137), (string)jsonObj_push[1]), GameData.UI_Alert_WaitTime);
                    return true;
                }

                if (pushResult.act == HttpConstLua.HTTP_COPY_MAP_PUSH_LEAVE_ROOM || pushResult.act == HttpConstLua.HTTP_COPY_MAP_PUSH_BE_REMOVED)
                {//当前房间：有成员离开;房主变换。房间：成员被踢
                    if (_self == null)
                    {
                        return true;
                    }
                    // The payload is the role id. Only _id is zeroed, so the name can still be
                    // read from the same slot afterwards for the alerts below.
                    int id_push = Tools.str2int(pushResult.strData);
                    string name = string.Empty;
                    for (int i = 0; i < _self._players.Length; i++)
                    {
                        if (_self._players[i]._id == id_push)
                        {
                            _self._players[i]._id = 0;
                            _self.UpdateRoomRole(null, i);
                            name = _self._players[i]._name;
                            break;
                        }
                    }
                    if (pushResult.act == HttpConstLua.HTTP_COPY_MAP_PUSH_LEAVE_ROOM)
                    {
                        //房主变换
                        int tempId = -1;
                        bool exitLeader = false;
                        // If nobody left is owner, the first occupied slot becomes owner and
                        // prepared. For example, when slot 0's owner leaves and slots 2 and 3 are
                        // filled, slot 2 takes over. If that is the local player, Go appears and
                        // leaving will return them to the copy map list.
                        for (int i = 0; i < _self._players.Length; i++)
                        {
                            if (_self._players[i]._id > 0 && _self._players[i]._isHomeowners)
                            {
                                exitLeader = true;
                                break;
                            }
                        }
                        if (!exitLeader)
                        {
                            for (int i = 0; i < _self._players.Length; i++)
                            {
                                if (_self._players[i]._id > 0)
                                {
                                    tempId = _self._players[i]._id;
                                    _self._players[i]._isHomeowners = true;
                                    _self._players[i]._isPrepare = true;
                                    _self.UpdateRoomRole(null, i);
                                    if (_self._players[i]._id == GameData.mainRole.Id)
                                    {
                                        _self._iBtn_Go.SetActive(true);
                                        _self._iBtn_Prefare.SetActive(false);
                                        _self._isCreateRoomBySelf = true;
                                        UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(138), name), GameData.UI_Alert_WaitTime);
                                    }
                                    else
                                    {
                                        UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(139), name, _self._players[i]._name), GameData.UI_Alert_WaitTime);// 成员 替换为 房主了。
                                    }
                                    break;
                                }
                            }
                            // All slots are redrawn, because a change of owner changes whether
                            // kick buttons and alerts show on every row.
                            for (int i = 0; i < _self._players.Length; i++)
                            {
                                _self.UpdateRoomRole(null, i);
                            }
                        }
                        else
                        {
                            UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(140), name), GameData.UI_Alert_WaitTime);//成员离开本房
                        }

                        //副本中将离开的成员从队伍中移除
                        if (Game.GetInstance().isInCopyMap && GameData.mainRole.SelfTeam != null)
                        {
                            GameData.mainRole.SelfTeam.LeaveTeam(id_push);
                            GameData.DestroyOtherRole(id_push);
                            //转让队长
                            if (tempId > 0)
                            {
                                GameData.mainRole.SelfTeam.TurnOverLeader(tempId);
                            }
                        }
                    }
                    else// 被踢出房
                    {
                        // A kicked local player is sent back to the room list view; others only
                        // see an alert with the kicked member's name.
                        if (id_push == GameData.mainRole.Id)
                        {
                            _self._tf_Rooms.SetActive(true);
                            _self._tf_CopyMapLeft.SetActive(true);
                            _self._tf_RoomLeft_CopyMap.SetActive(false);
                            _self._tf_CopyMaps.SetActive(false);
                            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(141), GameData.UI_Alert_WaitTime);//你已被请离房间
                        }
                        else
                        {
                            UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(142), name), GameData.UI_Alert_WaitTime);// 成员 已被踢除
                        }
                    }
                    return true;
                }

                if (pushResult.act == HttpConstLua.HTTP_COPY_MAP_PUSH_PREPARED || pushResult.act == HttpConstLua.HTTP_COPY_MAP_PUSH_CANCEL_PREPARED)
                {//当前房间：有成员 准备 或 取消准备
                    if (_self == null)
                    {
                        return true;
                    }
                    int id_push = Tools.str2int(pushResult.strData);
                    for (int i = 0; i < _self._players.Length; i++)
                    {
                        if (_self._players[i]._id == id_push)
                        {
                            // The payload is the role id, and the act tells whether that member
                            // became ready or stopped being ready.
                            _self._players[i]._isPrepare = pushResult.act == HttpConstLua.HTTP_COPY_MAP_PUSH_PREPARED;
                            _self.UpdateRoomRole(null, i);
                            break;
                        }
                    }
                    return true;
                }

                if (pushResult.act == HttpConstLua.HTTP_COPY_MAP_PUSH_ROOM_COUNT)
                {//更新房间人数
                    if (_self == null)
                    {
                        return true;
                    }
                    // The payload is "roomNumber,delta". For example, "12,-1" lowers room 12's
                    // shown count by one.
                    int[] args = Tools.splitStrToIntArr(pushResult.strData, ",", false);//房间id，加入离开房间人数+-
                    if (null != args && args.Length > 1)
                    {
                        int index = -1;
                        for (int i = 0; i < _self._roomList.Count; i++)
                        {
                            if (_self._roomList[i]._num == args[0])
                            {
                                index = i;
                                break;
                            }
                        }
                        if (index >= 0)
                        {
                            // The Room is read from and written back to the row at the same index
                            // as _roomList, relying on rows matching list order.
                            Room r = (Room)_self._pageRoomObjArr[index].GetComponent<UILink>().LinkObject;
                            r._roleCount += args[1];
                            _self._pageRoomObjArr[index].GetComponent<UILink>().LinkObject = r;
                            _self.UpdateSimpleRoom(_self._pageRoomObjArr[index]);

                            Room r2 = (Room)_self._selectRoomObj.GetComponent<UILink>().LinkObject;
                            // When the changed room is the highlighted one and still has members,
                            // its member list is reloaded after the short push timer.
                            if (r._num == r2._num && r._roleCount > 0)
                            {
                                _self.SetCMTime_push(r._num);
                            }
                        }
                    }
                    return true;
                }
                if (pushResult.act == HttpConstLua.HTTP_COPY_MAP_PUSH_PASSWORD_CHANGE)
                {//更新房间加密状态
                    if (_self == null)
                    {
                        return true;
                    }
                    int[] args = Tools.splitStrToIntArr(pushResult.strData, ",", false);
                    if (null != args && args.Length > 1)
                    {
                        for (int i = 0; i < _self._roomList.Count; i++)
                        {
                            if (_self._roomList[i]._num == args[0])
                            {
                                // The payload is "roomNumber,flag": the room is rebuilt with the
                                // new password flag, and its in-progress flag is set to false.
                                _self._roomList[i] = new Room(_self._roomList[i]._num, _self._roomList[i]._roleCount, _self._roomList[i]._roomLevel, args[1] == 1, _self._roomList[i]._copyMapName, false, _self._roomList[i]._lv);
                                _self._pageRoomObjArr[i].gameObject.GetComponent<UILink>().LinkObject = _self._roomList[i];
                                _self.UpdateSimpleRoom(_self._pageRoomObjArr[i]);
                                break;
                            }
                        }
                    }
                    return true;
                }

                if (pushResult.act == HttpConstLua.HTTP_COPY_MAP_PUSH_SET_PASSWORD)
                {// 当前房间：加锁。
                    if (_self == null)
                    {
                        return true;
                    }
                    // The flag for the player's own room: 1 shows the locked indicator, and
                    // anything else hides the input. The highlighted room row gets the same flag.
                    int temp = Tools.str2int(pushResult.strData);
                    _self.SetRoomPassword(temp == 1 ? 1 : 2);
                    Room room = (Room)_self._selectRoomObj.GetComponent<UILink>().LinkObject;
                    room._isHavePassword = (temp == 1);
                    _self._selectRoomObj.GetComponent<UILink>().LinkObject = room;
                    _self.UpdateSimpleRoom(_self._selectRoomObj);
                    return true;
                }

                if (pushResult.act == HttpConstLua.HTTP_COPY_MAP_PUSH_INTO_MAP)
                {// 进入 副本...关掉副本大厅。
                    JSONObject jsonObj_inMap = JSON.Load(pushResult.strData);
                    if (jsonObj_inMap != null)
                    {
                        // [0] gives per-layer map numbers, [1] entry positions and [2] exit
                        // positions. The number of layers becomes maxLayer, and play starts at
                        // layer 1.
                        JSONObject inMap_0 = jsonObj_inMap[0];
                        if (null != inMap_0)
                        {
                            _curCopyMap.CopyMapGNumArr = inMap_0.ToIntArr();
                        }
                        JSONObject inMap_1 = jsonObj_inMap[1];
                        if (null != inMap_1)
                        {
                            _curCopyMap.CopyMapInPosArr = inMap_1.ToIntArr();
                        }
                        JSONObject inMap_2 = jsonObj_inMap[2];
                        if (null != inMap_2)
                        {
                            _curCopyMap.CopyMapOutPosArr = inMap_2.ToIntArr();
                        }
                    }
                    if (_curCopyMap.CopyMapGNumArr != null)
                    {
                        _curCopyMap.maxLayer = (byte)_curCopyMap.CopyMapGNumArr.Length;
                    }
                    _curCopyMap.curLayer = 1;
                    _curCopyMap.SetMapData();
                    float[] pos = _curCopyMap.InAtMapCoors;
                    GameData.mainRole.PosInit = new Vector3(pos[0], pos[1], pos[2]);
                    GameData.mainRole.RotationInit = pos[3];

                    //如果是组队副本需要创建组队，离开副本是解散队伍
                    if (_stateUI_CopyMap == (int)GameData.UIEnum.COPY_MAP_TEAM)
                    {
                        List<object> obj = JSON.MakeArray();
                        if (null != _self && null != obj)
                        {
                            for (int i = 0; i < _self._players.Length; i++)
                            {
                                if (_self._players[i]._id > 0)
                                {
                                    List<object> objJS = JSON.MakeArray();
                                    objJS.Add(_self._players[i]._id);
                                    objJS.Add(_self._players[i]._name);
                                    objJS.Add(_self._players[i]._roleNum);
                                    objJS.Add(_self._players[i]._lv);
                                    obj.Add(objJS);
                                }
                            }
                        }
                        Team.CreateCopyMapTeam(JSON.MakeVariant(obj));
                    }
                    Game.GetInstance().curCopyMap = _curCopyMap;
                    // The position and rotation before entering are saved, so ExitCopyMap can put
                    // the role back there.
                    GameData.mainRole.PosPre = GameData.mainRole.Obj_Model.transform.localPosition;
                    GameData.mainRole.RotationPre = GameData.mainRole.Obj_Model.transform.localRotation.y;
                    _exitType = 0;
                    Game.GetInstance().EnterCopyMapScene();
                    // The panel is hidden, not destroyed, so SetShowCopyMapUI can show the same
                    // room again after the map; the vigor cost is then deducted locally.
                    if (null != _self)
                    {
                        _self.gameObject.SetActive(false);
                        MainUI.ShowMainUI();
                        GameData.stateUI = 0;
                    }
                    GameData.mainRole.AddCurVigor(-_curCopyMap.CopyMapNeedVigor, pushResult.act, 2, "进副本", false);
                    return true;
                }

                if (pushResult.act == HttpConstLua.HTTP_COPY_MAP_PUSH_NEXT_LAYER)
                {//进入下层
                    // Other members move to the next layer the same way as the next-layer reply,
                    // and the game's current copy map is set to this one.
                    _curCopyMap.curLayer += 1;
                    _curCopyMap.SetMapData();
                    Game.GetInstance().curCopyMap = _curCopyMap;
                    float[] pos = _curCopyMap.InAtMapCoors;
                    GameData.mainRole.PosInit = new Vector3(pos[0], pos[1], pos[2]);
                    GameData.mainRole.RotationInit = pos[3];
                    Game.GetInstance().EnterCopyMapScene();
                    return true;
                }

                if (pushResult.act == HttpConstLua.HTTP_COPY_MAP_PUSH_SELECT_LEVEL)
                {
                    if (_self == null)
                    {
                        return true;
                    }
                    // The payload is "roomNumber,flag": a flag of 1 sets both the room's password
                    // and in-progress fields; the row is found through ParsingSocket.
                    int[] args = Tools.splitStrToIntArr(pushResult.strData, ",", false);
                    if (null != args && args.Length > 1)
                    {
                        int index = _self.ParsingSocket(args[0]);
                        if (index >= 0)
                        {
                            _self._roomList[index] = new Room(_self._roomList[index]._num, _self._roomList[index]._roleCount, _self._roomList[index]._roomLevel, args[1] == 1, _self._roomList[index]._copyMapName, args[1] == 1, _self._roomList[index]._lv);
                            _self._pageRoomObjArr[index].gameObject.GetComponent<UILink>().LinkObject = _self._roomList[index];
                            _self.UpdateSimpleRoom(_self._pageRoomObjArr[index]);
                        }
                    }
                    return true;
                }

                if (pushResult.act == HttpConstLua.HTTP_COPY_MAP_PUSH_GM_END)
                {
                    if (null == _self)
                    {
                        return true;
                    }
                    // Only shows an alert while the panel exists.
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(143), GameData.UI_Alert_WaitTime);

                    return true;
                }
            }
            catch (System.Exception e)
            {
                Print.printException(e);
            }
            return false;
        }
    }
    #endregion


    #region 挑战副本结算显示奖励
    /// <summary>
    /// Set to 0 when the map is entered and to ExitCopyMap's argument when leaving; a value of 2
    /// makes SetShowCopyMapUI destroy the panel instead of showing it.
    /// </summary>
    private static int _exitType = 0;
    /// <summary>
    /// [name, icon path] pairs for the rewards, rebuilt by GetShowAwardGoods.
    /// </summary>
    public string[][] _awardStrArr;
    public int _lotteryIndex;

    public static void GetShowAwardGoods(JSONObject js)
    {
        // Rewards are gathered only after the last layer, when curLayer has reached maxLayer, and
        // only while the panel exists.
        if (_self == null || js == null || _curCopyMap.curLayer < _curCopyMap.maxLayer)
        {
            return;
        }
        //reset
        _self._awardStrArr = null;
        for (int i = 0; i < js.Count; i++)
        {
            // Each entry is a comma-separated list of ints: [1] is the goods type, [2] the goods
            // number, and the optional [4] the encrust count, which defaults to 1.
            int[] thisGet = Tools.splitStrToIntArr((string)js[i], ",", false);
            string name = string.Empty;
            string path = null;
            if (thisGet[1] == (byte)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common || thisGet[1] == (byte)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem || thisGet[1] == (byte)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Fashion)
            {
                int encrustTime = thisGet.Length > 4 ? thisGet[4] : 1;
                // Equipment gets its name and icon from Equip, and common equipment has a quality
                // colour prefix chosen by the encrust count; every other type goes through Item.
                name = (thisGet[1] == (byte)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common ? Equip_Com.GetQualityColor(encrustTime) : string.Empty) + Equip.GetNameByNumer(thisGet[2], (Goods.GOODS_TYPE)thisGet[1]);
                path = Equip.GetPathByNumer(thisGet[2], (Goods.GOODS_TYPE)thisGet[1], encrustTime);
            }
            else
            {
                Item item = new Item((Goods.GOODS_TYPE)thisGet[1], thisGet[2], 1);
                name = item.GoodsName;
                path = item.GetIcon();
            }
            _self._awardStrArr = Tools.addToStrArr2(_self._awardStrArr, new string[] { name, path }, 1);
        }
    }

    public static void SetShowCopyMapUI()
    {
        if (_exitType == 2)
        {
            if (null != GetInstance())
            {
                GetInstance().DestroyUI();
            }
            return;
        }
        // The room is shown again only after the last layer is cleared and the game has left the
        // map. Non-owners are made unready first, so everyone must get ready again.
        if (null != GetInstance() && _curCopyMap != null && _curCopyMap.curLayer >= _curCopyMap.maxLayer && !Game.GetInstance().isInCopyMap)
        {
            GetInstance().SetAllPlayer();
            GetInstance().gameObject.SetActive(true);
            if (_stateUI_CopyMap == (int)GameData.UIEnum.COPY_MAP)
            {
                GetInstance()._Panel_CreateRoomUI.SetActive(false);
            }
            MainUI.HideMainUI();
            GameData.stateUI = _stateUI_CopyMap;
            MainChatUI.ShowMainChatUI();
            MainChatUI.SetMainChatUIDepth(GetInstance().gameObject.GetComponent<UIPanel>().depth + 1);
        }
    }

    public void SetAllPlayer()
    {
        // Owners keep their prepared flag; everyone else is set unready and redrawn, and the local
        // player's buttons follow their slot.
        for (int i = 0; i < _players.Length; i++)
        {
            if (!_players[i]._isHomeowners)
            {
                _players[i]._isPrepare = false;
                UpdateRoomRole(null, i);
            }
            if (_players[i]._id == GameData.mainRole.Id)
            {
                SetSelfBtn(_players[i]);
            }
        }
    }
    public static void ExitCopyMap(int exitType)
    {
        _exitType = exitType;
        if (CopyMapAwardUI.GetInstance() != null)
        {
            CopyMapAwardUI.GetInstance().CloseUI();
        }
        // Restores the position and rotation saved on entry, dismisses the team in team mode and
        // re-enters the current world map.
        GameData.mainRole.PosInit = GameData.mainRole.PosPre;
        GameData.mainRole.RotationInit = GameData.mainRole.RotationPre;
        if (_stateUI_CopyMap == (int)GameData.UIEnum.COPY_MAP_TEAM)
        {
            GameData.mainRole.SelfTeam.DismissTeam();
        }
        Game.GetInstance().EnterMap(Game.GetInstance().curMapData.Number);
        // In single mode the team button hidden on entry comes back, but only when the team
        // function is open.
        if (_stateUI_CopyMap == (int)GameData.UIEnum.COPY_MAP)
        {
            FunctionModule functionMoudle = FunctionModule.GetFunctionModuleByNum(GameData.stateUI_Team);
            if (functionMoudle.IsOpen)
            {
                MainUI.GetInstance().obj_TeamBase.SetActive(true);
            }
        }

    }
    #endregion

    public static void UpdateVigorLabel()
    {
        if (null != _self)
        {
            // Lets other code refresh the vigor label after vigor changes; does nothing when the
            // panel is closed.
            _self._Lab_CopyMapRight_TotalTl.text = GameData.mainRole.CurVigor + "/" + GameData.mainRole.MaxVigor;
        }
    }

    public static void ResetData(Role role)
    {
        // Zeroes used entries and sets each copy map's resets to the VIP maximum for the role's
        // VIP level.
        for (int i = 0; i < role.CopyMapHaveJoinCounts.Length; i++)
        {
            role.CopyMapHaveJoinCounts[i] = 0;
        }
        int troop_NumByReset = Vip.GetFunctionMaxTimesByCurVip(Vip.VipType.VipType_copyMapResetTimes, role.VipLv);
        for (int i = 0; i < role.CopyMapResetTimes.Length; i++)
        {
            role.CopyMapResetTimes[i] = troop_NumByReset;
        }
        // When the panel is open, each row's CopyMap and label are reset as well (max 5 shows
        // "5/5"), and the detail pane shows the selected map's new reset count.
        if (_self)
        {
            Transform tf = _self._panel_CopyMapList_Grid.transform;
            for (int i = 0; i < tf.childCount; i++)
            {
                Transform itemTf = tf.GetChild(i);
                CopyMap copyMap = (CopyMap)itemTf.GetComponent<UILink>().LinkObject;
                copyMap.CopyMapHaveJoinCount = 0;
                copyMap.CopyMapResetTimes = troop_NumByReset;
                itemTf.Find("Lab-JoinCount").GetComponent<UILabel>().text = (copyMap.CopyMapMaxJoinCount - copyMap.CopyMapHaveJoinCount) + "/" + copyMap.CopyMapMaxJoinCount;
            }
            CopyMap curCopyMap = (CopyMap)_self._selectCopyMapObj.GetComponent<UILink>().LinkObject;
            _self._Lab_CopyMapRight_ResetJoinCount.text = curCopyMap.CopyMapResetTimes + "";
        }
    }
}
