/*
 * Runs the paged family list panel. It builds eight reusable rows from a template, asks the server
 * for a page, a search result, a rank or a detail view through binary requests, and fills the rows
 * and the right-hand detail labels from the JSON replies. OpenUI creates or re-shows the single
 * panel, Awake finds the widgets and requests page 1, and OnMyClick turns clicks into requests or
 * a local selection. Replies arrive through the five-argument callBack, which dispatches by act to
 * the parsing methods. _cachePage holds the page asked for, _currentPage the last page that
 * actually loaded, and SelectFamilyID drives the highlighted row and the detail labels.
 */
using UnityEngine;
using System.Collections.Generic;
using TinyJSON;

/// <summary>
/// 家族列表界面
/// </summary>
public class FamilyListUI : FamilyState, Sdk.NetListener, Sdk.NetListenerEx, Sdk.TouchListener
{
    #region 私有变量

    /// <summary>
    /// Also sets how many row objects are created and is the divisor for page counts and rank
    /// numbers; InitFamilyList's row spacing hard-codes 8 separately through i % 8.
    /// </summary>
    private const int LINES_EACHPAGE = 8; // 每页显示的行数
    private const string TAG = "FamilyListUI：";
    /// <summary>
    /// Act values compared by MyGameListener.callBack; they are local to that listener and separate
    /// from the 17xx network acts.
    /// </summary>
    private const byte _ACT_Apply_Sure = 1;
    private const byte _ACT_Apply_Cancel = 2;
    
    // 静态变量
    private static FamilyListUI self = null;

    // 私有变量
    private MyTouchListener myTouchListener;
    // 左侧Panel
    private GameObject _objCloseBtn = null;
    private GameObject _objCloneFamily = null;
    private GameObject _objFamiliesParent = null; // 在scrollePanel上的Grid
    private List<FamilyInfoItem> _listFamily = new List<FamilyInfoItem>();
    private GameObject[] _objPageBtn = new GameObject[2];
    /// <summary>
    /// _cachePage is the page requested by the arrow buttons and is copied to _currentPage only
    /// when a non-empty list reply arrives; _totalPage is recomputed from _totalFamily on each list
    /// reply and forced to 1 by a search.
    /// </summary>
    private int _cachePage = 1, _currentPage = 1, _totalPage = 1, _totalFamily = 1;
    // 右侧Panel
    private GameObject _objBtnCheck = null;

    // 搜索部分
    private string _preSearchName = string.Empty;
    private UILabel _labPageNum;
    /// <summary>
    /// Detail labels on the right panel, resolved by child name in FindUIWidgets and filled by
    /// SetSelectedFamily.
    /// </summary>
    private UILabel _labSelectedFamilyName, _labSelectedLeaderName, _labSelectedLv, _labSelectedRank, _labSelectedMember, _labSelectedNotice;
    private GameObject _objBtnSearch, _objBtnReturn;
    private UIInput _inputSearch;

    // 存储顶
    private GameObject[] _topBtnObj;

    // 被选中的FamilyID
    private int _selectFamilyID;

    #endregion

    public static FamilyListUI GetInstance()
    {
        return self;
    }

    /// <summary>
    /// Setting the ID immediately re-highlights the rows and refreshes the detail labels, so
    /// assigning it is how the selection changes anywhere in the class.
    /// </summary>
    public int SelectFamilyID
    {
        get { return _selectFamilyID; }
        set { _selectFamilyID = value; SetSelectedFamily(); }
    }

    /// <summary>
    /// One row of a list or search reply; rank is not sent per row and is either computed from the
    /// page position or fetched separately.
    /// </summary>
    private class FamilyData
    {
        public int id, rank, lv, member, maxMember;
        public string name, leaderName, notice;
        public bool bApplied;
    }
    

    public static UI OpenUI(int id, UI preUI = null, object objEx = null)
    {
        // The shared state is set first so that the top buttons in OnMyClick can tell that this
        // list is the active family view.
        FamilyState._familyState = STATE_FamilyUI._STATE_familylist;

        if (self == null)
        {
            // 如果没有打开
            GameObject obj = UIManager.MakeUI("UI/Prefabs/Panel-FamilyListUI", GameRoot.root_AllUI);
            obj.name = "Panel-FamilyListUI";
            // Moves the whole new hierarchy onto layer 23.
            Sdk.Tools.setLayerRecursively(obj, 23);

            // 隐藏主摄像机
            Globals.HideMainCamera();
        }
        else
        {
            // 如果已经打开,设置为可见.
            self.gameObject.SetActive(true);
            // Index 2 is the family-list button, the third one Awake appends to _topBtnObj.
            UIManager.TopBotton(self._topBtnObj, 2);
        }

        // In the create branch, self is only non-null here if this component's Awake ran while the
        // prefab was being made.
        UIManager.UISet(id, self, preUI);
        return self;
    }

    private int Random(int iMin, int iMax)
    {
        return UnityEngine.Random.Range(iMin, iMax);
    }

    private void Awake()
    {
        self = this;

        // 关闭
        _objCloseBtn = Sdk.Tools.findObjInChild(this.gameObject, "Btn-close");

        // 顶部
        GameObject objPanelTop = Sdk.Tools.findObjInChild(this.gameObject, "Panel-Top");
        GameObject _objBtnFactionListUI = Sdk.Tools.findObjInChild(objPanelTop, "Btn-faction");
        // addToObjArr returns the array to keep, so the order of these calls fixes the indices 0,
        // 1 and 2 that OnMyClick and TopBotton use.
        _topBtnObj = Sdk.Tools.addToObjArr(_topBtnObj, _objBtnFactionListUI);
        GameObject _objBtnNoteUI = Sdk.Tools.findObjInChild(objPanelTop, "Btn-notes");
        _topBtnObj = Sdk.Tools.addToObjArr(_topBtnObj, _objBtnNoteUI);
        GameObject _objBtnFamilyListUI = Sdk.Tools.findObjInChild(objPanelTop, "Btn-familylist");
        _topBtnObj = Sdk.Tools.addToObjArr(_topBtnObj, _objBtnFamilyListUI);

        // 左侧
        GameObject objPanelLeft = Sdk.Tools.findObjInChild(this.gameObject, "Panel-Left");
        GameObject objPageControl = Sdk.Tools.findObjInChild(objPanelLeft, "PageControl");
        _objPageBtn[0] = Sdk.Tools.findObjInChild(objPageControl, "Btn-leftarrow");
        _objPageBtn[1] = Sdk.Tools.findObjInChild(objPageControl, "Btn-rightarrow");
        _labPageNum = Sdk.Tools.findObjInChild(objPageControl, "Lab-pagenum").GetComponent<UILabel>();

        // The widgets must be found before the first request goes out, because its reply writes to
        // _labPageNum and _objBtnReturn.
        FindUIWidgets();

        // 从服务器读取数据
        SendGetFamilyList(1);
    }

    private void FindUIWidgets()
    {
        // 搜索部分
        GameObject objPanelLeft = Sdk.Tools.findObjInChild(this.gameObject, "Panel-Left");
        _objBtnSearch = Sdk.Tools.findObjInChild(objPanelLeft, "Btn-search");
        _objBtnReturn = Sdk.Tools.findObjInChild(objPanelLeft, "Btn-return");
        _inputSearch = Sdk.Tools.findObjInChild(objPanelLeft, "Input-search").GetComponent<UIInput>();

        // 右侧
        GameObject objPanelRight = Sdk.Tools.findObjInChild(this.gameObject, "Panel-Right");
        GameObject objFamilySelect = Sdk.Tools.findObjInChild(objPanelRight, "FamilySelected");
        GameObject objContents = Sdk.Tools.findObjInChild(objFamilySelect, "Contents");
        // Only direct children of Contents are checked; a label whose name matches none of these
        // stays null.
        foreach (Transform tran in objContents.transform)
        {
            if (tran.name == "Lab-family") { _labSelectedFamilyName = tran.GetComponent<UILabel>(); }
            else if (tran.name == "Lab-leader") { _labSelectedLeaderName = tran.GetComponent<UILabel>(); }
            else if (tran.name == "Lab-lv") { _labSelectedLv = tran.GetComponent<UILabel>(); }
            else if (tran.name == "Lab-rank") { _labSelectedRank = tran.GetComponent<UILabel>(); }
            else if (tran.name == "Lab-member") { _labSelectedMember = tran.GetComponent<UILabel>(); }
            else if (tran.name == "Lab-notice") { _labSelectedNotice = tran.GetComponent<UILabel>(); }
        }
        GameObject objBackgrounds = Sdk.Tools.findObjInChild(objFamilySelect, "Backgrounds");
        _objBtnCheck = Sdk.Tools.findObjInChild(objBackgrounds, "Btn-check");
    }

    private void InitFamilyList(List<FamilyData> initList)
    {
        // The row parent and the template are looked up on the first fill rather than in Awake.
        if (_objCloneFamily == null)
        {
            _objFamiliesParent = Sdk.Tools.findObjInChildAll(this.gameObject, "FamilyList");
            GameObject clone = Sdk.Tools.findObjInChild(this.gameObject, "Clone");
            _objCloneFamily = Sdk.Tools.findObjInChild(clone, "FamilyInfo");
        }

        // Rows are created once and reused for every page and search; later calls only toggle and
        // refill them.
        if (_listFamily.Count == 0)
        {
            for (int i = 0; i < LINES_EACHPAGE; i++)
            {
                GameObject obj = NGUITools.AddChild(_objFamiliesParent, _objCloneFamily);
                FamilyInfoItem item = obj.GetComponent<FamilyInfoItem>();
                _listFamily.Add(item);
                // Rows stack downward 40 units apart from y = 110, so row 0 sits at 110 and row 7
                // at 110 - 280 = -170.
                _listFamily[i].transform.localPosition = Sdk.Tools.GetVector3(0f, 110 - 40 * (i % 8), 0f);
                _listFamily[i].gameObject.SetActive(false);
            }
        }

        DisableAllElement();

        // Fills at most eight rows: with three entries, rows 0-2 are shown and rows 3-7 stay
        // hidden; entries beyond eight are dropped.
        for (int i = 0; i < _listFamily.Count; i++)
        {
            if (i >= initList.Count)
            {
                break;
            }
            _listFamily[i].gameObject.SetActive(true);
            _listFamily[i].ID = initList[i].id;
            _listFamily[i].Rank = initList[i].rank;
            _listFamily[i].FamilyName = initList[i].name;
            _listFamily[i].LeaderName = initList[i].leaderName;
            _listFamily[i].Level = initList[i].lv;
            _listFamily[i].MaxMember = initList[i].maxMember;
            _listFamily[i].CurMember = initList[i].member;
            _listFamily[i].ApplyState = initList[i].bApplied;
            _listFamily[i].Notice = initList[i].notice;
            // The object name carries the ID so that a click can be mapped back to its family by
            // parsing the text after the underscore.
            _listFamily[i].name = "FamilyID_" + initList[i].id;
        }

        // Both callers pass at least one entry, so row 0 is active here and the first family
        // becomes the selection.
        SelectFamilyID = _listFamily[0].ID;
    }

    private void DisableAllElement()
    {
        for (int i = 0; i < _listFamily.Count; i++)
        {
            _listFamily[i].gameObject.SetActive(false);
        }
    }

    private void SetSelectedFamily()
    {
        for (int i = 0; i < _listFamily.Count; i++)
        {
            // Hidden rows may still hold IDs from an earlier page, so they are skipped to avoid
            // matching a stale row.
            if (!_listFamily[i].gameObject.activeSelf)
            {
                continue;
            }
            // If no visible row matches, every row is unselected and the detail labels keep their
            // previous text.
            if (SelectFamilyID == _listFamily[i].ID)
            {
                _listFamily[i].SelectState = true;
                _labSelectedFamilyName.text = _listFamily[i].FamilyName;
                _labSelectedLeaderName.text = _listFamily[i].LeaderName;
                _labSelectedLv.text = "Lv." + _listFamily[i].Level;
                _labSelectedRank.text = _listFamily[i].Rank + string.Empty;
                _labSelectedMember.text = _listFamily[i].CurMember + "/" + _listFamily[i].MaxMember;
                _labSelectedNotice.text = _listFamily[i].Notice;
            }
            else
            {
                _listFamily[i].SelectState = false;
            }
        }
    }

    #region 搜索队伍

    private void SearchSpecifyFamily()
    {
        string strFind = _inputSearch.value.Trim();
        // A blank or whitespace-only entry shows alert 227 instead of sending.
        if (Sdk.Tools.isNull(strFind))
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(227));
            return;
        }

        // The raw, untrimmed input is compared with the last search, so pressing search again with
        // the same text sends nothing until Return clears _preSearchName.
        if (_preSearchName.Equals(_inputSearch.value))
        {
            return;
        }

        _preSearchName = _inputSearch.value;
        SendSearchSpecifyFamily(_inputSearch.value);
    }

    #endregion


    #region 触摸事件

    // 初始化触摸侦听器
    private void OnEnable()
    {
        // Registration follows the enabled state, so while the panel is hidden by SetActive(false)
        // it receives no clicks.
        Sdk.TouchCenter.registerListener(this);
    }
    private void OnDisable()
    {
        Sdk.TouchCenter.unRegisterListener(this);
    }

    public bool OnMyPress(GameObject gameObject)
    {
        return false;
    }

    public bool OnMyClick(GameObject sender)
    {
        // While a request is still awaiting its reply, clicks are reported as unhandled and
        // nothing is sent.
        if (GameData.httpSender.NetNeedWaitResult())
        {
            return false;
        }
        Sdk.Print.printString("FamilyListUI：界面上点击的名称=" + sender.name);
        
        if (sender == _objCloseBtn)
        {
            if (FamilyUI.GetInstance()) { FamilyUI.GetInstance().DestroyUI(); }
            return true;
        }
        // 顶部
        else if (sender == _topBtnObj[0])
        {
            // The switch happens only when the shared state says another view is active; the panel
            // then hides itself instead of being destroyed, so OpenUI can later re-show it.
            if (FamilyState._familyState != STATE_FamilyUI._STATE_family)
            {
                if (_topBtnObj != null)
                {
                    UIManager.TopBotton(_topBtnObj, 0);
                }
                UIManager.OpenUI(1501, null, null);
                this.gameObject.SetActive(false);
            }
            return true;
        }
        else if (sender == _topBtnObj[1])
        {
            if (FamilyState._familyState != STATE_FamilyUI._STATE_notepad)
            {
                if (_topBtnObj != null)
                {
                    UIManager.TopBotton(_topBtnObj, 1);
                }
                FamilyNoteUI.OpenUI(1501, null, null);
                this.gameObject.SetActive(false);
            }
            return true;
        }
        // 左侧
        else if (sender == _objPageBtn[0])
        {
            // With a single page, the arrows show alert 228; otherwise they wrap, so left from
            // page 1 of 3 asks for page 3 and right from page 3 asks for page 1.
            if (_totalPage > 1)
            {
                _cachePage--;
                if (_cachePage < 1) { _cachePage = _totalPage; }
                SendGetFamilyList(_cachePage);
            }
            else
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(228));
            }
            return true;
        }
        else if (sender == _objPageBtn[1])
        {
            if (_totalPage > 1)
            {
                _cachePage++;
                if (_cachePage > _totalPage) { _cachePage = 1; }
                SendGetFamilyList(_cachePage);
            }
            else
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(228));
            }
            return true;
        }
        else if (sender == _objBtnSearch)
        {
            SearchSpecifyFamily();
            return true;
        }
        else if (sender == _objBtnCheck)
        {
            SendGetFactionDetail();
            return true;
        }
        else if (sender == _objBtnReturn)
        {
            // Leaves search mode by reloading the last page that loaded and clearing the
            // remembered search text.
            SendGetFamilyList(_currentPage);
            _preSearchName = string.Empty;
            return true;
        }
        else if (sender.name.StartsWith("FamilyID_"))
        {
            // A row named FamilyID_42 yields 42; this branch comes last, so the named buttons
            // above take precedence.
            SelectFamilyID = int.Parse(sender.name.Split('_')[1]);
            return true;
        } 
        return false;
    }

    #endregion

    #region Send Data

    /// <summary>
    /// 释放资源
    /// </summary>
    public override void DestroyUI()
    {
        // Clearing self lets the next OpenUI build a fresh panel rather than reuse a destroyed
        // one.
        FamilyState._familyState = STATE_FamilyUI._STATE_none;
        base.DestroyUI();
        self = null;
    }

    /// <summary>
    /// 发送获取当前页的家族列表
    /// </summary>
    private void SendGetFamilyList(int iPageNum)
    {
        // 得到包头
        short act = 1762;
        // Every request here uses the same header: the act as a short, the server time as a long,
        // and the session ID as a UTF string (empty if null), followed by its own payload.
        Sdk.DataOutputStream dos = new Sdk.DataOutputStream();
        dos.writeShort(act);

        dos.writeLong(GameData.GetServerTime());
        //sessionID需要与服务器匹配
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeInt(iPageNum);

        string debug = "发送获取家族列表: ID = " + SelectFamilyID + " -- iPageNum = " + iPageNum;
        Sdk.Print.printString(TAG + "SendGetFamilyList() " + debug);

        // Passing this makes the reply arrive in callBack, with the act and this debug text echoed
        // back as sendDebugInfo.
        GameData.httpSender.send(act, dos.toByteArray(), this, debug, null);
    }

    /// <summary>
    /// 发送获取家族详细信息
    /// </summary>
    private void SendGetFactionDetail()
    {
        // 得到包头
        short act = 1763;
        Sdk.DataOutputStream dos = new Sdk.DataOutputStream();
        dos.writeShort(act);

        dos.writeLong(GameData.GetServerTime());
        //sessionID需要与服务器匹配
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        // Detail is requested for whichever family is currently selected.
        dos.writeInt(SelectFamilyID);

        string debug = "发送获取家族详细信息: ID = " + SelectFamilyID;
        Sdk.Print.printString(TAG + "SendGetFactionDetail() " + debug);

        GameData.httpSender.send(act, dos.toByteArray(), this, debug, null);
    }

    /// <summary>
    /// 发送搜索的家族
    /// </summary>
    private void SendSearchSpecifyFamily(string strName)
    {
        // 得到包头
        short act = 1766;
        Sdk.DataOutputStream dos = new Sdk.DataOutputStream();
        dos.writeShort(act);

        dos.writeLong(GameData.GetServerTime());
        //sessionID需要与服务器匹配
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        // 搜索的家族名称
        dos.writeUTF(strName);

        string debug = "发送搜索家族: name = " + strName;
        Sdk.Print.printString(TAG + "SendSearchSpecifyFamily() " + debug);

        GameData.httpSender.send(act, dos.toByteArray(), this, debug, null);
    }

    /// <summary>
    /// Called only after a search, since a search reply carries no rank.
    /// </summary>
    private void SendGetFamilyRank(int iFamilyID)
    {
        // 得到包头
        short act = 1765;
        Sdk.DataOutputStream dos = new Sdk.DataOutputStream();
        dos.writeShort(act);

        dos.writeLong(GameData.GetServerTime());
        //sessionID需要与服务器匹配
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        // 查询的家族编号
        dos.writeInt(iFamilyID);

        string debug = "发送获取其他家族排名: id = " + iFamilyID;
        Sdk.Print.printString(TAG + "SendSendGetFamilyRank() " + debug);

        GameData.httpSender.send(act, dos.toByteArray(), this, debug, null);
    }
    #endregion

    #region 侦听器回调

    /// <summary>
    /// The three-argument variant does nothing; all replies are handled by the five-argument
    /// overload.
    /// </summary>
    public void callBack(int act, int result, string strData)
    {
        
    }

    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
    {
        try
        {
            Sdk.Print.printString(TAG + "联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);
            // Result 0 dispatches by act to the matching parser, result 1 shows the server text as
            // an alert, and any other result is only logged.
            if (result == 0)
            {
                if (act == 1762) // 得到家族列表
                {
                    // An empty list reply shows alert 229 and leaves the rows as they were.
                    if (Sdk.Tools.isNull(strData))
                    {
                        if (self != null)
                        {
                            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(229));
                        }
                        return;
                    }
                    GetFamilyListRes(strData);
                }
                else if (act == 1763) // 得到家族详细信息 
                {
                    if (Sdk.Tools.isNull(strData))
                    {
                        return;
                    }
                    GetFamilyDataDetail(strData);
                }
                else if (act == 1766) // 搜索家族
                {
                    if (Sdk.Tools.isNull(strData))
                    {
                        return;
                    }
                    SearchFamilyRes(strData);
                }
                else if (act == 1765) // 得到家族排名
                {
                    if (Sdk.Tools.isNull(strData))
                    {
                        return;
                    }
                    // The rank reply is a bare integer string.
                    int iRank = int.Parse(strData);
                    GetFamilyRank(iRank);
                }
            }
            else if (result == 1)
            {
                UI_Alert.ShowAlert(strData);
            }
        }
        catch (System.Exception ex)
        {
            // Errors thrown by any handler are logged here and do not propagate, which can leave
            // the UI partly updated.
            Sdk.Print.printException(ex);
        }
    }

    #endregion

    #region 服务器返回结果

    private void GetFamilyListRes(string strData)
    {
        // The reply is an array whose element 0 is the total family count and whose element 1
        // holds the rows of the requested page.
        JSONObject channelJSON = JSON.Load(strData);

        _totalFamily = (int)channelJSON[0];
        // Example: 17 families give ceil(17 / 8) = 3 pages; 0 families give 0, which is clamped up
        // to 1, and the result never exceeds 999.
        _totalPage = Mathf.Clamp(Mathf.CeilToInt(_totalFamily / (LINES_EACHPAGE * 1.0f)), 1, 999);

        int count = channelJSON[1].Count;
        // An empty page leaves _currentPage unchanged, so the label shows the last loaded page
        // against the new total.
        if (count == 0)
        {
            _labPageNum.text = _currentPage + "/" + _totalPage;
            return;
        }

        List<FamilyData> list = new List<FamilyData>();
        for (int i = 0; i < count; i++)
        {
            list.Add(GenerateFamilyData(channelJSON[1][i]));
            // Ranks follow list order: on page 2 the first row gets (2 - 1) * 8 + 0 + 1 = 9.
            list[i].rank = (_cachePage - 1) * LINES_EACHPAGE + i + 1;
        }

        InitFamilyList(list);
        _currentPage = _cachePage;
        _labPageNum.text = _currentPage + "/" + _totalPage;
        // A normal page reply ends search mode by hiding Return.
        _objBtnReturn.SetActive(false);
    }

    private FamilyData GenerateFamilyData(JSONObject jsonData)
    {
        FamilyData data = new FamilyData();
        // Each row is an array ordered id, name, leader, level, members, max members, notice.
        data.id = (int)jsonData[0];
        data.name = (string)jsonData[1];
        data.leaderName = (string)jsonData[2];
        data.lv = (int)jsonData[3];
        data.member = (int)jsonData[4];
        data.maxMember = (int)jsonData[5];
        // The applied flag comes from the local role's ApplyFamily IDs, not from the reply.
        data.bApplied = Sdk.Tools.intArrContain(GameData.mainRole.ApplyFamily, data.id);
        // A missing notice becomes an empty string.
        data.notice = jsonData[6] == null ? string.Empty : (string)jsonData[6];

        return data;
    }

    private void GetFamilyDataDetail(string strData)
    {
        // 打开表格界面
        FamilyCheck.OpenUI(this.transform);

        // Element 1 of the detail reply is passed to FamilyCheck as the member list after the
        // check panel has been opened.
        JSONObject channelJSON = JSON.Load(strData);
        // 成员列表
        FamilyCheck.SetMemberInfo(channelJSON[1]);
    }

    private void SearchFamilyRes(string strData)
    {
        JSONObject channelJSON = JSON.Load(strData);

        List<FamilyData> list = new List<FamilyData>();
        // A search reply is a single row object rather than a list, so at most one family is
        // shown.
        list.Add(GenerateFamilyData(channelJSON));

        DisableAllElement();
        InitFamilyList(list);

        // 显示搜索模式的Button
        _objBtnReturn.SetActive(true);
        _totalPage = 1;
        _labPageNum.text = "1/" + _totalPage;
        // The search row has no rank yet; this follow-up request fills it in through
        // GetFamilyRank.
        SendGetFamilyRank(SelectFamilyID);
    }

    private void GetFamilyRank(int iRank)
    {
        // Writes to row 0 because, after a search, that is the only visible row.
        _listFamily[0].Rank = iRank;
        _labSelectedRank.text = iRank + string.Empty;
    }

    #endregion


    /// <summary>
    /// FamilyListUI侦听器-专用的监听器
    /// </summary>
    class MyGameListener : GameListener
    {
        /// <summary>
        /// Passes its arguments unchanged to GameListener.
        /// </summary>
        public MyGameListener(int act, string strData, object objEx)
            : base(act, strData, objEx)
        {
        }

        // 重写基类的方法
        public override void callBack(int act, string strData, object objEx)
        {
            Sdk.Print.printString(TAG + "子类GameListener callBack act=" + act +",strData=" + strData + ",objEx" + objEx);
            if (act == _ACT_Apply_Sure)
            {
                // 同意申请
            }
            else if (act == _ACT_Apply_Cancel)
            {
                // 取消申请                
            }
        }
    }
}
