/*
 * Runs the family panel that lists pending join applications on the left, eight per page, and
 * family notes on the right whose "time ago" text is refreshed every second. A static self
 * reference is set in Awake and cleared in DestroyUI. Static entry points such as AddFamilyNote
 * and the nested push listener use it to update the open panel, or only the cached
 * GameData.mainRole.Family data when no panel exists. Each applicant row is named "id_nickname",
 * and that name is parsed back to find the player when a row is deleted or one of its buttons is
 * clicked. Agreeing sends request 1754 with byte 0, and refusing sends it with byte 1 after a
 * confirmation alert; a successful 1754 reply adds a note and removes the row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TinyJSON;
using Sdk;
using UnityEngine;

public class FamilyNoteUI : FamilyState, NetListener, NetListenerEx, TouchListener
{
    /// <summary>
    /// Prefix for the log lines written by the two send methods.
    /// </summary>
    private const string TAG = "FamilyNoteUI：";
    private const byte _ACT_Apply_Sure = 1;
    private const byte _ACT_Apply_Cancel = 2;

    /// <summary>
    /// The live panel. Awake assigns it and DestroyUI clears it, so static callers test it for null
    /// before touching any UI.
    /// </summary>
    private static FamilyNoteUI self;

    #region  变量

    /// <summary>
    /// Awake fills this in the order faction, notes, familylist. OnMyClick tests indexes 0 and 2,
    /// and OpenUI highlights index 1.
    /// </summary>
    private GameObject[] _topBtnObj = null;             //顶部按钮处理

    private GameObject _objCloseBtn = null;             //关闭家族界面
    private GameObject _objCloneApply = null;           //入族申请样本
    private GameObject _objApplyGrid = null;            //入族申请容器

    /// <summary>
    /// One row per applicant, in arrival order. A row's name "id_nickname" is the key used for
    /// deletion and for its buttons.
    /// </summary>
    private List<GameObject> _listApply = new List<GameObject>();   //入族申请列表

    private GameObject[] _objPageBtn = new GameObject[2];           //0-上一页按钮，1-下一页按钮
    private UILabel _labPageNum = null;                 //页数标记
    private GameObject _objNoApplies = null;            //无申请领标记
    /// <summary>
    /// Never below 1, even with no applicants, so the page label shows "1/1" when the list is
    /// empty.
    /// </summary>
    private int _totalPage = 1;                         //总页数
    /// <summary>
    /// Zero-based. ChangeTotalPageNum keeps it below _totalPage after rows are removed.
    /// </summary>
    private int _currentPage = 0;                       //当前页
    /// <summary>
    /// Set from the clicked row's name. The send methods, the refuse listener and the 1754 reply
    /// all read it, so only one selection is in flight at a time.
    /// </summary>
    private int _curSelectID = 0;                       //当前选择的玩家ID

    private UIScrollView _scv;                          //滑动控件
    private GameObject _objCloneNoteItem = null;        //单条大事记样本
    private GameObject _objNoteGrid = null;             //大事记容器
    private GameObject _objNotesList = null;            //大事记列表
    private GameObject _objNoNotes = null;              //无大事记
    /// <summary>
    /// Looked up on the first drag end and cached after that.
    /// </summary>
    private SpringPanel _springPanel = null;            //为启动刷新滑动条设置的存储变量

    private UIProgressBar _scrollBar = null;            //底部进度条

    /// <summary>
    /// Along with the next three lists, this is index-aligned: the same index holds a note's
    /// object, label, background and elapsed time.
    /// </summary>
    private List<GameObject> _listNote = new List<GameObject>();        //大事记对象列表
    private List<UILabel> _listNoteLabel = new List<UILabel>();        //大事记对象列表
    private List<UISprite> _listNoteSprite = new List<UISprite>();      //大事记背景列表
    private List<long> _listNoteTime = new List<long>();                //大事记相对时间

    #endregion

    public FamilyNoteUI()
    {

    }

    public static FamilyNoteUI GetInstance()
    {
        return self;
    }

    /// <summary>
    /// Sets the family state before building the panel. When no instance exists, the prefab is
    /// created and the return value relies on the new panel's Awake having assigned self. Otherwise
    /// the existing panel is shown again with the notes tab (index 1) highlighted.
    /// </summary>
    public static UI OpenUI(int id, UI preUI = null, System.Object objEx = null)
    {
        _familyState = STATE_FamilyUI._STATE_notepad;

        if (self == null)
        {
            GameObject go = UIManager.MakeUI("UI/Prefabs/Panel-FamilyNoteUI", GameRoot.root_AllUI);
            go.name = "Panel-FamilyNoteUI";
            Globals.HideMainCamera();
        }
        else
        {
            self.gameObject.SetActive(true);
            UIManager.TopBotton(self._topBtnObj, 1);
        }

        UIManager.UISet(id, self, preUI);

        return self;
    }

    /// <summary>
    /// Clearing self stops the push listener and AddFamilyNote from forwarding to a destroyed
    /// panel; they then update only the cached family data.
    /// </summary>
    public override void DestroyUI()
    {
        _familyState = STATE_FamilyUI._STATE_none;
        base.DestroyUI();
        self = null;
    }

    #region 初始化

    /// <summary>
    /// Registers for touches and locates the top, left and right widgets. The order of the
    /// addToObjArr calls fixes the tab indexes used in OnMyClick.
    /// </summary>
    void Awake()
    {
        self = this;

        TouchCenter.registerListener(this);

        #region 顶部按钮设置

        _objCloseBtn = Tools.findObjInChild(this.gameObject, "Btn-note-close");

        GameObject _objTopPanel = Tools.findObjInChild(this.gameObject, "Panel-Top");

        GameObject objTemp = Tools.findObjInChild(_objTopPanel, "Btn-faction");
        _topBtnObj = Tools.addToObjArr(_topBtnObj, objTemp);

        objTemp = Tools.findObjInChild(_objTopPanel, "Btn-notes");
        _topBtnObj = Tools.addToObjArr(_topBtnObj, objTemp);

        objTemp = Tools.findObjInChild(_objTopPanel, "Btn-familylist");
        _topBtnObj = Tools.addToObjArr(_topBtnObj, objTemp);

        #endregion

        #region 左侧初始化

        GameObject _objLeftPanel = Tools.findObjInChild(this.gameObject, "Panel-Left");

        GameObject objPageControl = Tools.findObjInChild(_objLeftPanel, "PageControl");

        _objPageBtn[0] = Tools.findObjInChild(objPageControl, "Btn-leftarrow");
        _objPageBtn[1] = Tools.findObjInChild(objPageControl, "Btn-rightarrow");

        _labPageNum = Tools.findObjInChild(objPageControl, "Lab-pagenum").GetComponent<UILabel>();


        // This runs after _labPageNum is found, because InitApplyList ends in
        // UpdateActiveApplyElement, which writes the page label.
        InitApplyList();

        #endregion

        #region 右侧大事记初始化

        InitFactionNotes();

        #endregion

    }

    #endregion

    #region 家族申请逻辑

    /// <summary>
    /// 初始化申请列表
    /// </summary>
    private void InitApplyList()
    {
        GameObject _objLeftPanel = Tools.findObjInChild(this.gameObject, "Panel-Left");

        _objNoApplies = Tools.findObjInChild(_objLeftPanel, "Lab-noapplies");
        _objApplyGrid = Tools.findObjInChildAll(_objLeftPanel, "ApplyGrid");

        // The row template depends on mainRole.PositionFamily: 0 selects "ApplyItem" and any other
        // value selects "ApplyItem2".
        string strApplyItemName = GameData.mainRole.PositionFamily == 0 ? "ApplyItem" : "ApplyItem2";

        _objCloneApply = Tools.findObjInChildAll(this.gameObject, strApplyItemName);

        int total = GameData.mainRole.Family.listProposers.Count;

        // Rows are added without a refresh each time, and a single page refresh follows the loop.
        for (int i = 0; i < total; i++)
        {
            AddApplyPlayer(GameData.mainRole.Family.listProposers[i], false);
        }

        UpdateActiveApplyElement();
    }

    /// <summary>
    /// 添加了一个申领资料
    /// </summary>
    /// <param name="proposer">Proposer.</param>
    public void AddApplyPlayer(Family.Proposer proposer, bool bUpdateApplyElement = true)
    {
        // Clones the chosen template under the grid and fills in name, level and profession. The
        // row is hidden or shown later by UpdateActiveApplyElement.
        GameObject _newApplyObj = NGUITools.AddChild(_objApplyGrid, _objCloneApply);

        UILabel _labNickname = Tools.findObjInChild(_newApplyObj, "Lab-nickname").GetComponent<UILabel>();
        UILabel _labLevel = Tools.findObjInChild(_newApplyObj, "Lab-level").GetComponent<UILabel>();
        UILabel _labProfession = Tools.findObjInChild(_newApplyObj, "Lab-profession").GetComponent<UILabel>();
        UISprite _sprSextype = Tools.findObjInChild(_newApplyObj, "Spr-sextype").GetComponent<UISprite>();
        UISprite _sprViplv = Tools.findObjInChild(_newApplyObj, "Spr-viplv").GetComponent<UISprite>();

        _labNickname.text = proposer.name;
        _labLevel.text = "Lv." + proposer.lv;
        _labProfession.text = RoleBase.GetRoleProfessionByNum(proposer.profession);

        // For example, id 1024 and nickname Tom give "1024_Tom". DeleteApplyDataByID and the
        // ok/cancel handlers split on '_' and parse the first piece.
        _newApplyObj.name = proposer.id + "_" + _labNickname.text;

        _listApply.Add(_newApplyObj);

        if(bUpdateApplyElement) UpdateActiveApplyElement();
    }
   
    /// <summary>
    /// 求得性别的坐标
    /// </summary>
    /// <param name="labNickName">Lab nick name.</param>
    /// <param name="sprSextype">Spr sextype.</param>
    private Vector3 GetSextypePos(UILabel labNickName, UISprite sprSextype)
    {
        Vector3 nickNameLocalPos = labNickName.transform.localPosition;

        float labNickNameWidth = labNickName.width * labNickName.transform.localScale.x;
        float sprSextypeWidth = sprSextype.width * sprSextype.transform.localScale.x;

        Vector3 temp = Tools.GetVector3(nickNameLocalPos.x - labNickNameWidth / 2 - sprSextypeWidth, 0, 0);

        return temp;
    }
    /// <summary>
    /// 求得VIP等级的坐标
    /// </summary>
    /// <param name="sprSextype">Spr sextype.</param>
    /// <param name="sprViplv">Spr viplv.</param>
    private Vector3 GetViplvPos(UISprite sprSextype, UISprite sprViplv)
    {
        Vector3 sexLocalPos = sprSextype.transform.localPosition;

        float sexWidth = sprSextype.width * sprSextype.transform.localScale.x;
        float viplvWidth = sprViplv.width * sprViplv.transform.localScale.x;

        Vector3 temp = Tools.GetVector3(sexLocalPos.x - sexWidth / 2 - viplvWidth, 0, 0);

        return temp;
    }

    /// <summary>
    /// 根据分页数更新分页的元素显示
    /// </summary>
    private void UpdateActiveApplyElement()
    {
        // Hides every row, recomputes the page count, then shows up to eight rows of the current
        // page at y = 140 - 40 * (i % 8), from 140 for slot 0 down to -140 for slot 7. With 11
        // applicants, page 1 shows indexes 8 to 10 at y 140, 100 and 60, and the label reads
        // "2/2".
        DisableAllApplyElement();

        ChangeTotalPageNum();

        int startIndex = _currentPage * 8;

        for (int i = startIndex; i < startIndex + 8; i++)
        {
            if (i >= _listApply.Count) break;	// 越界检测
            _listApply[i].SetActive(true);
            _listApply[i].transform.localPosition = Tools.GetVector3(0, 140 - 40 * (i % 8), 0);
        }

        _labPageNum.text = (_currentPage + 1) + "/" + _totalPage;
        _objNoApplies.SetActive(_listApply.Count == 0);
    }

    /// <summary>
    /// 禁用显示申请信息列表
    /// </summary>
    private void DisableAllApplyElement()
    {
        for (int i = 0; i < _listApply.Count; i++)
            _listApply[i].SetActive(false);
    }

    /// <summary>
    /// 根据申请家族的列表记录个数 从而给总页数赋值
    /// </summary>
    private void ChangeTotalPageNum()
    {
        // Computes ceil(count / 8), clamped to 1..999. For example, 0 rows give 1 page, 8 give 1
        // and 9 give 2. If removals shrink the list, the current page is pulled back to the last
        // page.
        _totalPage = Mathf.Clamp(Mathf.CeilToInt(_listApply.Count / 8f), 1, 999);

        if (_currentPage >= _totalPage)
            _currentPage = _totalPage - 1;
    }

    /// <summary>
    /// 根据Key删除申请列表的某个对象
    /// </summary>
    /// <param name="iPlayerID">I player I.</param>
    public void DeleteApplyDataByID(int iPlayerID)
    {
        // Finds the row whose name starts with the given id, destroys it at once, and drops it
        // from both the list and the cached proposers. The loop stops at the first match, so
        // removing an item does not disturb the iteration. When nothing matches, the call only
        // refreshes the page.
        for (int i = 0; i < _listApply.Count; i++)
        {
            string[] strSplit = _listApply[i].name.Split('_');
            int keyID = int.Parse(strSplit[0]);

            if (keyID == iPlayerID)
            {
                GameObject.DestroyImmediate(_listApply[i]);
                _listApply.RemoveAt(i);
                //移除领主申请缓存
                GameData.mainRole.Family.DeleteProposer(keyID);
                break;
            }
        }

        UpdateActiveApplyElement();
    }

    #endregion

    #region 大事记

    /// <summary>
    /// 初始化大事记
    /// </summary>
    private void InitFactionNotes()
    {
        // The note grid is the first child of the note list panel. Cached notes are appended in
        // their stored order, so the display order matches listFactionNote, and everything is
        // positioned once at the end.
        GameObject _objRightPanel = Tools.findObjInChild(this.gameObject, "Panel-Right");

        _objNoNotes = Tools.findObjInChild(_objRightPanel, "Lab-nonotes");

        _objNotesList = Tools.findObjInChild(_objRightPanel, "Panel-NoteList");

        _scv = _objNotesList.GetComponent<UIScrollView>();

        _objNoteGrid = _objNotesList.transform.GetChild(0).gameObject;

        _objCloneNoteItem = Tools.findObjInChildAll(this.gameObject, "NoteItem");

        _listNote.Clear();
        _listNoteLabel.Clear();
        _listNoteTime.Clear();

        List<JSONObject> lsNoteTmp = GameData.mainRole.Family.listFactionNote;
        string strTime = string.Empty;
        for (int i = 0; i < lsNoteTmp.Count; i++)
        {
            AddOneFactionNoteFront(lsNoteTmp[i], false, false);
        }

        UpdateFactionNotesPos();
    }

    /// <summary>
    /// 插入一条大事记
    /// </summary>
    /// <param name="jsonNote"></param>
    public void AddOneFactionNoteFront(JSONObject jsonNote, bool bAddFront = true, bool bUpdatePos = true)
    {
        //检查jsonNote结构
        if(jsonNote.Count < 2)
        {
            Debug.LogWarning("大事记警告 - 结构数量不够!");
            return;
        }

        //时间
        long time = GameData.GetServerTime() - (long)jsonNote[0];
        // The elapsed time is floored at 1000, so a note stamped at or after the current server
        // time never shows a zero or negative age.
        if(time < 1000) {
            time = 1000;
        }
        string strTime = Tools.getTimeStr2(time);

        // A note has the shape [time, [templateNumber, arg1, arg2, ...]]. The template number is
        // 1-based: 1 selects _strNoteTemplates[0], and numbers outside the table cause the note to
        // be logged and dropped.
        JSONObject jsonData = jsonNote[1];
        int iIndex = (int)jsonData[0] - 1;
        if (iIndex < 0 || iIndex >= Family._strNoteTemplates.Length)
        {
            Debug.Log("iIndex out of range! Index = " + iIndex + " -- Length = " + Family._strNoteTemplates.Length);
            return;
        }

        string strTamplate = Family._strNoteTemplates[iIndex];

        //替换时间
        strTamplate = strTamplate.Replace("x分钟前", strTime);

        //替换变长参数
        string strSymbol = string.Empty;
        // Replaces "(1)", "(2)", ... with jsonData[1], jsonData[2], ... and stops at the first
        // placeholder that is missing or has no matching data. For example, data [3,"A","B"] fills
        // (1) with A and (2) with B, then stops at (3). Replace changes every occurrence of a
        // placeholder.
        for (int i = 1; ; i++)
        {
            strSymbol = "(" + i + ")";

            if (strTamplate.Contains(strSymbol) && jsonData.Count >= i + 1)
            {
                strTamplate = strTamplate.Replace(strSymbol, (string)jsonData[i]);
            }
            else
            {
                break;
            }
        }

        //克隆
        GameObject objClone = UnityEngine.Object.Instantiate(_objCloneNoteItem) as GameObject;

        //获得组件
        UILabel _labText = Tools.findObjInChild(objClone, "Lab-note").GetComponent<UILabel>();
        UISprite _sprBg = Tools.findObjInChild(objClone, "Spr-background").GetComponent<UISprite>();

        //设置父节点
        objClone.transform.parent = _objNoteGrid.transform;
        // Resets the transform after reparenting so the clone sits at the grid origin at unit
        // scale until UpdateFactionNotesPos places it.
        objClone.transform.localPosition = Vector3.zero;
        objClone.transform.localScale = Vector3.one;
        objClone.transform.localRotation = Quaternion.identity;

        //设置大事件内容
        _labText.text = strTamplate;

        //以标签内容的大小 设置气泡大小
		float fScaleHeight = _labText.height * _labText.transform.localScale.y;
        // The bubble is the scaled label height plus 30. For example, a 40-high label at scale 1
        // gives a 70-high background.
        _sprBg.height = (int)fScaleHeight + 30;
        
        // The count before insertion decides whether the timer coroutine must start.
        int _iOldCount = _listNote.Count;

        // New notes go to the front, while the initial load appends. All four lists are changed
        // together so their indexes stay aligned.
        if(bAddFront)
        {
            _listNote.Insert(0, objClone);
            _listNoteLabel.Insert(0, _labText);
            _listNoteSprite.Insert(0, _sprBg);
            _listNoteTime.Insert(0, time);
        }else{
            _listNote.Add(objClone);
            _listNoteLabel.Add(_labText);
            _listNoteSprite.Add(_sprBg);
            _listNoteTime.Add(time);
        }

        // The timer starts only when the list goes from empty to non-empty on an active panel. In
        // other cases OnEnable restarts it.
        if(_iOldCount == 0 && this.gameObject.activeSelf) {
            StartCoroutine("UpdateFactionNoteTime");
        }

        if(bUpdatePos) {
            UpdateFactionNotesPos();
        }
    }

    /// <summary>
    /// 刷新大事记位置
    /// </summary>
    private void UpdateFactionNotesPos()
    {
        // Stacks notes downward from y 175. The first note's centre goes half its height below
        // 175, and each later note sits one previous-note height lower. For heights 70 and 50,
        // note 0 lands at 140 and note 1 at 70.
        float _fStartY = 175;      //大事记条目Y坐标
        float _fNowY = -175;      //上界

        for (int i = 0; i < _listNote.Count; i++)
        {
            if (i == 0)
            {
                _fStartY -= (_listNoteSprite[i].height >> 1);
            }

            _listNote[i].transform.localPosition = Tools.GetVector3(0, _fStartY, 0);

            _fStartY -= (_listNoteSprite[i].height);
            _fNowY += (_listNoteSprite[i].height);
        }

        _objNoNotes.SetActive(_listNote.Count == 0);
    }

    /// <summary>
    /// 开启刷新时间协程
    /// </summary>
    /// <returns></returns>
    private IEnumerator UpdateFactionNoteTime()
    {
        // Rebuilds the elapsed times from the cached notes, setting non-positive values to 1000.
        // Each second it then adds 1000 to every time, rewrites each label's time prefix, resizes
        // its bubble and re-stacks the notes. The coroutine ends once there are no notes.
        List<JSONObject> lsNoteTmp = GameData.mainRole.Family.listFactionNote;
        _listNoteTime.Clear();
        for (int i = 0; i < lsNoteTmp.Count; i++)
        {
            long time = GameData.GetServerTime() - (long)lsNoteTmp[i][0];
            if(time <= 0) {
                time = 1000;
            }
            _listNoteTime.Add(time);
        }

        while (true)
        {
            if (_listNote.Count == 0) yield break;

            string strTamplate = string.Empty;

            // Re-stacking starts from the first note's current y, so the top offset set by
            // UpdateFactionNotesPos is kept.
            Vector3 value = _listNote[0].transform.localPosition;
            float fStartY = value.y;

            for (int i = 0; i < _listNoteLabel.Count; i++)
            {
                _listNoteTime[i] += 1000;
                string strTime = Tools.getTimeStr2(_listNoteTime[i]);
                // Text before the first full-width comma is treated as the time prefix and swapped
                // for the new time string. Replace swaps every occurrence of that prefix in the
                // label.
                string oldStr = _listNoteLabel[i].text.Split('，')[0];
                _listNoteLabel[i].text = _listNoteLabel[i].text.Replace(oldStr, strTime);

				float fScaleHeight = _listNoteLabel[i].height * _listNoteLabel[i].transform.localScale.y;
				_listNoteSprite[i].height = (int)fScaleHeight + 30;

                //重新刷新一下坐标
                _listNote[i].transform.localPosition = Tools.GetVector3(0, fStartY, 0);
                fStartY -= (_listNoteSprite[i].height);
            }
            yield return new WaitForSeconds(1);
        }
    }
    #endregion

    #region 拖拽大事记
    /// <summary>
    /// 拖拽大事记，松开鼠标 监听是否需要刷新列表
    /// </summary>
    public void OnDragNotesFinished()
    {
        // Acts only while the SpringPanel on the grid's parent is running. It compares the spring
        // target with the list's current y: more than 30 above logs a request for newer notes, and
        // more than 30 below logs a request for older ones.
        if (_springPanel == null)
        {
            _springPanel = _objNoteGrid.transform.parent.GetComponent<SpringPanel>();

            if (_springPanel == null)
            {
                return;
            }
        }
        if (_springPanel.enabled)
        {
            float _lastValueOfListY = _springPanel.target.y - _objNotesList.transform.localPosition.y;

            //is UpCheck
            if (_lastValueOfListY > 30)
            {
                Debug.Log("请求新的大事记记录");
            }
                //is DownCheck
            else if (_lastValueOfListY < -30)
            {
                Debug.Log("请求旧的大事记记录");
            }
        }
    }

    #endregion

    /// <summary>
    /// Stamps the note with the current server time and forwards to the full overload.
    /// </summary>
    public static void AddFamilyNote(int id, String[] strData = null)
    {
        AddFamilyNote(GameData.GetServerTime(), id, strData);
    }

    /// <summary>
    /// Builds the note, puts it at the front of the cached family notes, and also shows it at the
    /// front of the panel when one is open.
    /// </summary>
    public static void AddFamilyNote(long lTime, int id, params String[] strData)
    {
        JSONObject jsonNote = BuildFamilyNote(lTime, id, strData);

        GameData.mainRole.Family.AddFactionNoteFront(jsonNote);

        if (self != null)
            self.AddOneFactionNoteFront(jsonNote);
    }

    /// <summary>
    /// Produces the same shape that AddOneFactionNoteFront reads. For example, time 5000, id 1 and
    /// ["Tom"] become [5000,[1,"Tom"]]. The list is serialized and reloaded to obtain a JSONObject.
    /// </summary>
    private static JSONObject BuildFamilyNote(long lTime, int id, String[] strData = null)
    {
        List<object> list = JSON.MakeArray();

        list.Add(lTime);

        List<object> obj;
        List<object> temp = new List<object>();
        temp.Add(id);
        obj = temp;
        if (strData != null)
        {
            for (int i = 0; i < strData.Length; i++)
            {
                obj.Add(strData[i]);
            }
        }
        list.Add(obj);

        string strJson = JSON.ToJson(list, false);

        JSONObject jsonNote = JSON.Load(strJson);

        return jsonNote;
    }

    /// <summary>
    /// Positions the notes again, then waits a frame in DoRefresh before resetting the scroll view.
    /// </summary>
    void Start()
    {
        UpdateFactionNotesPos();

        StartCoroutine("DoRefresh");
    }

    /// <summary>
    /// Waits until the end of the frame, then resets the scroll view position and removes the clip
    /// softness of the note panel.
    /// </summary>
    private IEnumerator DoRefresh()
    {
        yield return new WaitForEndOfFrame();

        _scv.ResetPosition();

        _objNotesList.GetComponent<UIPanel>().clipSoftness = Vector2.zero;
    }

    /// <summary>
    /// Stopping before starting ensures only one timer coroutine runs when the panel is shown
    /// again.
    /// </summary>
    void OnEnable()
    {
        if (_listNote.Count > 0)
        {
            StopCoroutine("UpdateFactionNoteTime");
            StartCoroutine("UpdateFactionNoteTime");
        }
    }

    void OnDisable()
    {
        if (_listNote.Count > 0)
            StopCoroutine("UpdateFactionNoteTime");
    }

    #region 触控响应

    public bool OnMyPress(GameObject gameObject)
    {
        return false;
    }

    /// <summary>
    /// Clicks are ignored (false) while a network request is still awaiting its result. Tab clicks
    /// that match the current state do nothing but still count as handled. The close button
    /// destroys the FamilyUI instance.
    /// </summary>
    public bool OnMyClick(GameObject sender)
    {
        if (GameData.httpSender.NetNeedWaitResult())
            return false;

        Print.printString("家族界面上点击的名称=" + sender.name);

        if (sender == _objCloseBtn)
        {
            FamilyUI.GetInstance().DestroyUI();
            Debug.Log("Close Note");
            return true;
        }
        else if (sender == _topBtnObj[0])
        {
            if (_familyState != STATE_FamilyUI._STATE_family)
            {
                if (_topBtnObj != null) UIManager.TopBotton(_topBtnObj, 0);

                UIManager.OpenUI(1501, null, null, true);

                this.gameObject.SetActive(false);
            }

            return true;
        }
        else if (sender == _topBtnObj[2])
        {
            if (_familyState != STATE_FamilyUI._STATE_familylist)
            {
                if (_topBtnObj != null) UIManager.TopBotton(_topBtnObj, 2);

                FamilyListUI.OpenUI(1501, null, null);

                this.gameObject.SetActive(false);
            }

            return true;
        }
        else if (sender == _objPageBtn[0])
        {
            // Paging wraps around: with 3 pages, "previous" from page 0 goes to page 2, and "next"
            // from page 2 goes back to 0.
            _currentPage--;

            if (_currentPage < 0) _currentPage = _totalPage - 1;

            UpdateActiveApplyElement();

            return true;
        }
        else if (sender == _objPageBtn[1])
        {
            _currentPage++;

            if (_currentPage >= _totalPage) _currentPage = 0;

            UpdateActiveApplyElement();

            return true;
        }
        else if (sender.name.StartsWith("Btn-ok"))
        {
            // The ok button's parent is the applicant row, whose "id_nickname" name supplies the
            // player id.
            string[] strSplit = sender.transform.parent.name.Split('_');

            _curSelectID = int.Parse(strSplit[0]);

            SendAgreeFactionApply(_curSelectID);

            return true;
        }
        else if (sender.name.StartsWith("Btn-cancel"))
        {
            string[] strSplit = sender.transform.parent.name.Split('_');

            _curSelectID = int.Parse(strSplit[0]);

            // The alert's listeners carry act 1 for confirm and act 2 for giving up.
            // MyGameListener performs the refusal on act 1.
            UI_Alert.ShowOperate("警告", "确定要拒绝玩家 [ffff00]" + strSplit[1] + "[-] 的家族申请吗?", new MyGameListener(1, "确定", null),
                new MyGameListener(2, "放弃", null), string.Empty, null, 0);

            return true;

        }

        return false;
    }

    /// <summary>
    /// 响应按钮触点 - Family-Note Test
    /// </summary>
    public void OnClickTest()
    {

    }

    #endregion

    #region 同意或拒绝玩家的入族请求

    /// <summary>
    /// 同意玩家的入族请求, sendType : 0
    /// </summary>
    /// <param name="iPlayerID">I player I.</param>
    private void SendAgreeFactionApply(int iPlayerID)
    {
        // The packet is short act, long server time, UTF session id (empty when null), int player
        // id, then byte 0 for agree. It writes _curSelectID, which is the value every shown caller
        // passes. Replies arrive in callBack.
        short act = 1754;

        DataOutputStream outs = new DataOutputStream();

        outs.writeShort(act);

        outs.writeLong(GameData.GetServerTime());

        outs.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);

        outs.writeInt(_curSelectID);

        outs.writeByte(0);

        string obj = "同意玩家的家族申请 iPlayerID = " + _curSelectID;

        Print.printString(TAG + obj);

        //发送Http请求
        GameData.httpSender.send(act, outs.toByteArray(), this, obj, null, true, 4000);
    }
    
    /// <summary>
    /// 拒绝玩家的入族请求, sendType : 1
    /// </summary>
    /// <param name="iPlayerID">I player I.</param>
    private void SendRefuseFactionApply(int iPlayerID)
    {
        short act = 1754;

        DataOutputStream outs = new DataOutputStream();

        outs.writeShort(act);

        outs.writeLong(GameData.GetServerTime());

        outs.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);

        outs.writeInt(_curSelectID);

        // Byte 1 marks a refusal. Otherwise the packet layout matches SendAgreeFactionApply.
        outs.writeByte(1);

        string obj = "拒绝玩家的家族申请 iPlayerID = " + _curSelectID;

        Print.printString(TAG + obj);

        //发送Http请求
        GameData.httpSender.send(act, outs.toByteArray(), this, obj, null, true, 4000);
    }

    #endregion

    #region Http回调
    
    public void callBack(int act, int result, string strData)
    {

    }

    /// <summary>
    /// On success for 1754, a non-empty JSON body is passed to AgreeFactionProcessApply and
    /// recorded as note template 1 with json[1] as its argument. The selected applicant's row is
    /// then removed even when the body is empty. Result 1 shows strData as an alert, and any
    /// exception is logged.
    /// </summary>
    public void callBack(int act, int result, string strData, string sendDebugInfo, System.Object objEx)
    {
        try
        {
            Print.printString("FamilyNoteUI：联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);

            if (result == 0)
            {
                switch (act)
                {
                    case 1754:          //成功处理入族入族申请

                        JSONObject json = JSON.Load(strData);

                        if (json != null && json.Count > 0)
                        {
                            AgreeFactionProcessApply(json);

                            FamilyNoteUI.AddFamilyNote(GameData.GetServerTime(), 1, new string[] { (string)json[1] });
                        }

                        DeleteApplyDataByID(_curSelectID);
                        break;
                }
            }
            else if (result == 1)
            {
                UI_Alert.ShowAlert(strData, 1f);
            }

        }
        catch (Exception e)
        {
            Print.printException(e);
        }
    }

    /// <summary>
    /// 无需推送同意入族的响应方法
    /// </summary>
    /// <param name="data">Json.</param>
    private void AgreeFactionProcessApply(JSONObject data)
    {
        //通知Family家族界面 更新成员数量
        if (FamilyUI.GetInstance() != null)
        {
            // Updates FamilyUI only when it is open. If the member count then equals the maximum,
            // every applicant row is destroyed and the cached proposers are cleared.
            FamilyUI.GetInstance().AgreeApply(data);
        }

        //家族成员已满，则删除FamilyApplyList的所有申请
        if (FamilyState.s_family.Cur_Homeboy == FamilyState.s_family.Max_Homeboy)
        {
            for (int i = 0; i < _listApply.Count; i++)
            {
                GameObject.DestroyImmediate(_listApply[i]);
            }

            FamilyState.s_family.ClearProposer();
            _listApply.Clear();
            UpdateActiveApplyElement();
        }
    }

    #endregion

    private class MyGameListener : GameListener
    {
        public MyGameListener(int act, string strData, System.Object objEx) : base (act, strData, objEx)
        {

        }

        /// <summary>
        /// Act 1 sends the refusal and removes the row straight away, without waiting for the
        /// reply. Act 2 does nothing. Both work through the static self.
        /// </summary>
        public override void callBack(int act, string strData, System.Object objEx)
        {
            Print.printString("FamilyNoteUI：子类GameListener callBack act="+act+",strData="+strData+",objEx"+objEx);

            if(act == 1)
            {
                self.SendRefuseFactionApply(self._curSelectID);
                self.DeleteApplyDataByID(self._curSelectID);
            }
            else if(act == 2)
            {

            }
        }
    }

    #region 家族信息推送监听

    public class FamilyNotePushListener : PushListener
    {
        public FamilyNotePushListener(): base()
        {

        }

        /// <summary>
        /// Returns true for acts 401, 402, 411, 412 and 421, including when their data is empty. It
        /// returns false for any other act or when a handler throws.
        /// </summary>
        public override bool PushResultDo(ref PushListener.PushResult pushResult)
        {
            try
            {
                if (pushResult.act == 401)        //是否有新的入族申请
                {
                    if (Tools.isNull(pushResult.strData))
                        return true;

                    FactionApply(pushResult.strData);
                    return true;
                }
                else if (pushResult.act == 402)    //玩家撤销入族申请
                {
                    if (Tools.isNull(pushResult.strData))
                        return true;

                    FactionRevocationApply(int.Parse(pushResult.strData));
                    return true;

                }
                else if (pushResult.act == 411)     //家族同意申请结果
                {
                    if (Tools.isNull(pushResult.strData))
                        return true;

                    AgreeFamilyApply(pushResult.strData);
                    return true;

                }
                else if (pushResult.act == 412)    //家族拒绝玩家入族申请
                {
                    if (Tools.isNull(pushResult.strData))
                        return true;

                    RefuseFamilyApply(int.Parse(pushResult.strData));
                    return true;
                }
                else if (pushResult.act == 421)    //添加只有家族才有的大事记
                {
                    if (Tools.isNull(pushResult.strData))
                        return true;

                    AddFactionLog(pushResult.strData);
                    return true;
                }
            }
            catch (Exception e)
            {
                Print.printException(e);
            }

            return false;
        }
        
        /// <summary>
        /// 玩家请求申请入族的反馈, 401
        /// </summary>
        private void FactionApply(string strData)
        {
            // The new proposer is assumed to be the last one in the cached list after AddProposer,
            // and that entry becomes the new row.
            GameData.mainRole.Family.AddProposer(JSON.Load(strData));

            int total = GameData.mainRole.Family.listProposers.Count;
            Family.Proposer proposer = GameData.mainRole.Family.listProposers[total - 1];

            if (FamilyNoteUI.self != null)
                FamilyNoteUI.self.AddApplyPlayer(proposer);
        }

        /// <summary>
        /// 玩家撤销入族申请, 402
        /// </summary>
        private void FactionRevocationApply(int iPlayerID)
        {
            // Removes the applicant from the cache, and also removes the row when the panel is
            // open.
            GameData.mainRole.Family.DeleteProposer(iPlayerID);

            if (FamilyNoteUI.self != null)
                FamilyNoteUI.self.DeleteApplyDataByID(iPlayerID);
        }

        /// <summary>
        /// 家族同意申请结果, 411
        /// </summary>
        /// <param name="strData">Str data.</param>
        private void AgreeFamilyApply(string strData)
        {
            // The payload starts with [playerId, name, ...]. The player leaves the proposers, a
            // template 1 note is added with the name, and the member is handed to FamilyUI when
            // open or added to the cached family otherwise.
            JSONObject json = JSON.Load(strData);

            int playerID = (int)json[0];

            GameData.mainRole.Family.DeleteProposer(playerID);

            FamilyNoteUI.AddFamilyNote(GameData.GetServerTime(), 1, new string[] { (string)json[1] });
            
            if (FamilyNoteUI.self != null)
                FamilyNoteUI.GetInstance().DeleteApplyDataByID(playerID);
            
            if (FamilyUI.GetInstance() != null)
            {
                FamilyUI.GetInstance().AgreeApply(json);
            }
            else
            {
                GameData.mainRole.Family.AddHomeBoy(json, GameData.mainRole);
            }

        }
        
        /// <summary>
		/// 家族拒绝玩家入族申请, 412
		/// </summary>
		/// <param name="iPlayerID">I player I.</param>
		private void RefuseFamilyApply(int iPlayerID)
		{
			Debug.LogWarning("家族拒绝申请 : iPlayerID = " + iPlayerID);
			
			// DeleteApplyDataByID also removes the cached proposer, so only the closed-panel path
			// calls DeleteProposer directly.
			if (FamilyNoteUI.self != null)
			{
				FamilyNoteUI.self.DeleteApplyDataByID(iPlayerID);
			}
			else
			{
				GameData.mainRole.Family.DeleteProposer(iPlayerID);
			}
		}

        /// <summary>
        /// 添加一条家族日记, 421
        /// </summary>
        /// <param name="strData"></param>
        private void AddFactionLog(string strData)
        {
            Debug.LogWarning("大事记推送： " + strData);

            //前面加一个时间
            strData = "['" + GameData.GetServerTime() + "'," + strData + "]";
            JSONObject jsonNote = JSON.Load(strData);

            GameData.mainRole.Family.AddFactionNoteFront(jsonNote);
            
            if (FamilyNoteUI.self != null)
                FamilyNoteUI.self.AddOneFactionNoteFront(jsonNote);
        }
    }

    #endregion
}
