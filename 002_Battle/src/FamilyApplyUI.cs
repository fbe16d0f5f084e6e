/*
 * Drives the family application screen: it pages through a server-side family list eight rows at a
 * time, searches one family by name, opens a family's details, sends or withdraws join
 * applications (at most three at once), and creates a new family for 500 money. Awake caches
 * widgets and requests page 1. Clicks arrive through OnMyClick, which checks local rules and sends
 * an HTTP command. Replies come back through callBack, which dispatches by act id to handlers that
 * refill the eight pooled row items and the selected-family panel. Pending applications live in
 * GameData.mainRole.ApplyFamily, which is shared with FamilyApplyPushListener; that listener
 * updates the open screen through the static self, or edits the array directly when the screen is
 * closed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Sdk;

/// <summary>
/// NetListener supplies the callBack entry points used by every request below, and TouchListener
/// supplies OnMyClick and OnMyPress, which only receive input while the object is enabled (see
/// OnEnable).
/// </summary>
public class FamilyApplyUI : FamilyState, NetListener, NetListenerEx, TouchListener
{
    /// <summary>
    /// Checked on the client before a create request, shown in the creator panel, and deducted
    /// locally only after the server confirms the create.
    /// </summary>
    private const int CREATE_FAMILY_NEED_MONEY = 500;
    /// <summary>
    /// Rows per page; also the number of pooled row items, and the divisor used for the page count
    /// and for ranks.
    /// </summary>
    private const int LINES_EACHPAGE = 8;
    private const string TAG = "FamilyApplyUI：";
    private const byte _ACT_Apply_Sure = 1;
    private const byte _ACT_Apply_Cancel = 2;

    /// <summary>
    /// Set in Awake and cleared in DestroyUI. The push listener tests it for null to decide whether
    /// to update the screen or only the role data.
    /// </summary>
    private static FamilyApplyUI self;
    private GameObject _objCloseBtn;
    private GameObject _objCloneFamily;
    private GameObject _objFamiliesParent;
    /// <summary>
    /// Zero means nothing is selected; OnMyClick ignores the apply, cancel and check buttons while
    /// it is zero.
    /// </summary>
    private int _selectFamilyID;
    private UILabel _labPageNum;
    private UILabel _labSelectedFamilyName;
    private UILabel _labSelectedLeaderName;
    private UILabel _labSelectedLv;
    private UILabel _labSelectedRank;
    private UILabel _labSelectedMember;
    private UILabel _labSelectedNotice;
    private UILabel _labApplyNum;
    private GameObject _objBtnCheck;
    private GameObject _objBtnSearch;
    private GameObject _objBtnReturn;
    private GameObject _objBtnApply;
    private GameObject _objBtnCancel;
    private GameObject _objBtnCreate;
    private UIInput _inputSearch;
    private UIInput _inputFamilyName;
    /// <summary>
    /// Filled only by RandFamilyData; server replies build their own local lists instead.
    /// </summary>
    private List<FamilyData> _listFamilyData = new List<FamilyData>();
    /// <summary>
    /// Pooled row items, created once in InitFamilyList and reused for every page and for search
    /// results.
    /// </summary>
    private List<FamilyInfoItem> _listFamily = new List<FamilyInfoItem>();
    /// <summary>
    /// Index 0 is the previous-page arrow and index 1 is the next-page arrow.
    /// </summary>
    private GameObject[] _objPageBtn = new GameObject[2];
    /// <summary>
    /// Page being requested. It moves before the request is sent and is copied into _currentPage
    /// only when a non-empty page arrives.
    /// </summary>
    private int _cachePage = 1;
    private int _currentPage = 1;
    private int _totalPage = 1;
    private int _totalFamily = 1;
    /// <summary>
    /// Maps a family id to the realtimeSinceStartup of the last confirmed application;
    /// SendApplyFamily blocks a withdrawal for 5 seconds after it.
    /// </summary>
    private Dictionary<int, float> _applyCD = new Dictionary<int, float>();
    private string familyInfo = string.Empty;
    /// <summary>
    /// The three arrays below are read in parallel by index, ten entries each, to build sample
    /// rows.
    /// </summary>
    private string[] familyName = { "鬼眼狂刀", "名侦探柯南", "多拉A梦", "进击的巨人", "死神", "海贼王", "火影忍者", "哈尔滨麻将", "波克斗地主", "宠物之王" };
    private string[] leaderName = { "任生京四郎", "柯南", "张三", "巨人", "朽木露琪亚", "达斯琪", "鸣人", "李四", "赵六", "钱七" };
    private string[] familyNotice = {
        "在某地相遇，开始旅行的京四郎和由夜。但是，京四郎体内还有另一个灵魂，冷酷无情，最强最悍的武士——狂。在两个人争夺身体的主导权期间，结识了出云阿国，红虎、真田幸村等人的一行人。",
        "讲述了高中生侦探工藤新一被神秘的黑衣组织灌下代号为APTX4869的毒药后身体缩小为小学生，因此隐瞒身份，调查组织的同时不断解决各类案件的故事。",
        "在全球各地具有极大的知名度和影响力，是日本举足轻重的国民级动画片，哆啦A梦的故事将人们带进一个奇妙、充满想像力的世界，是全球性还在连载中的最长的动画片。",
        "是根据日本漫画家谏山创的漫画作品所改编的同名动画作品，属于末日系漫画，主要讲述高墙内的人类为了自已的生存对抗巨人的故事。",
        "刚出场时为尸魂界护廷十三番队队员（拥有席官能力，但由于兄长朽木白哉对妹妹的保护，而亲自出面请所有队长将其剔除出席官候选人名单），十七个月后为十三番队副队长。",
        "拥有财富、名声、权力，这世界上的一切的男人“海贼王”哥尔·D·罗杰，在被行刑受死之前说了一句话，让全世界的人都涌向了大海。",
        "用世界上最强大的毅力和最艰辛的努力去做最密不可宣和隐讳残酷的事情的忍者，描绘成了太阳下最值得骄傲最光明无限的的职业。",
        "波克城市出品的一款休闲类棋牌游戏。",
        "波克斗地主位手机端的游戏，有3D特效画面，增加了游戏性。",
        "目前正在开发~"
    };

    /// <summary>
    /// Holds the last search text; set by a search and cleared by the return button.
    /// </summary>
    private string _preSearchName = string.Empty;

    /// <summary>
    /// Returns null when the screen is not open.
    /// </summary>
    public static FamilyApplyUI GetInstance()
    {
        return self;
    }

    /// <summary>
    /// The setter always repaints the highlight, the detail labels and the buttons, even when the
    /// same id is assigned again.
    /// </summary>
    public int SelectFamilyID
    {
        get { return _selectFamilyID; }
        set
        {
            _selectFamilyID = value;
            SetSelectedFamily();
        }
    }

    /// <summary>
    /// If no instance exists, the prefab is instantiated and self is set by that instance's Awake;
    /// otherwise the hidden instance is reactivated.
    /// </summary>
    public static UI OpenUI(int id, UI preUI = null, object objEx = null)
    {
        // Records that the apply screen is active; DestroyUI resets this to none.
        _familyState = STATE_FamilyUI._STATE_apply;
        if (self == null)
        {
            GameObject obj = UIManager.MakeUI("UI/Prefabs/Panel-FamilyApplyUI", GameRoot.root_AllUI);
            obj.name = "Panel-FamilyApplyUI";
        }
        else
        {
            self.gameObject.SetActive(true);
        }
        // The main camera stays hidden while this screen is open; DestroyUI shows it again.
        Globals.HideMainCamera();
        UIManager.UISet(id, self, preUI);

        return self;
    }

    public override void DestroyUI()
    {
        _familyState = STATE_FamilyUI._STATE_none;
        Globals.ShowMainCamera();
        base.DestroyUI();
        // Clearing the static makes the push listener treat the screen as closed from now on.
        FamilyApplyUI.self = null;
    }

    //----------------------------- DebugTest -----------------------------

    private int Random(int iMin, int iMax)
    {
        // Unity's int Range excludes the maximum, so Random(0, 9) returns 0 to 8.
        return UnityEngine.Random.Range(iMin, iMax);
    }

    private int CompareFamilyData(FamilyData lData, FamilyData rData)
    {
        // The arguments are reversed, so sorting orders by level from highest to lowest.
        return rData.lv.CompareTo(lData.lv);
    }

    private void RandFamilyData()
    {
        int[] indexArr = new int[10];
        for (int i = 0; i < 10; i++)
        {
            indexArr[i] = i;
        }
        for (int t = 0; t < 7; t++)
        {
            for (int i = 0; i < 10; i++)
            {
                int rand = Random(0, 9);
                int tmp = indexArr[rand];
                indexArr[rand] = indexArr[i];
                indexArr[i] = tmp;
            }
        }
        for (int i = 0; i < 10; i++)
        {
            FamilyData nDate = new FamilyData();
            nDate.id = Random(1, 999);
            nDate.name = familyName[i];
            nDate.leaderName = leaderName[i];
            nDate.lv = Random(1, 12);
            // Capacity grows with level; for example, lv 3 gives 3*4+16 = 28.
            nDate.maxMember = nDate.lv * 4 + 16;
            // Because the upper bound is exclusive, member is 1 to maxMember-1, so a sample family
            // is never full.
            nDate.member = Random(1, nDate.maxMember);
            nDate.bApplied = false;
            nDate.notice = familyNotice[i];
            _listFamilyData.Add(nDate);
        }
        _listFamilyData.Sort(CompareFamilyData);

        // Ranks 1 to 10 follow the level-descending order produced by the sort.
        for (int i = 0; i < 10; i++)
        {
            _listFamilyData[i].rank = i + 1;
        }
    }

    //----------------------------- DebugTest -----------------------------

    void Awake()
    {
        // Caches the close button, the page arrows and the page label before the rest of the
        // widgets.
        _objCloseBtn = Tools.findObjInChild(gameObject, "Btn-close");
        GameObject panel_Left = Tools.findObjInChild(gameObject, "Panel-Left");
        GameObject pagesCtrl = Tools.findObjInChild(panel_Left, "PageControl");
        _objPageBtn[0] = Tools.findObjInChild(pagesCtrl, "Btn-leftarrow");
        _objPageBtn[1] = Tools.findObjInChild(pagesCtrl, "Btn-rightarrow");
        _labPageNum = Tools.findObjInChild(pagesCtrl, "Lab-pagenum").GetComponent<UILabel>();

        FindUIWidgets();
        // Requests page 1 immediately; the list appears when GetFamilyListRes handles the reply.
        SendGetFamilyList(1);

        self = this;
    }

    /// <summary>
    /// Finds every widget the handlers write to. The detail labels are matched by exact name among
    /// the direct children of Contents, so a child that is renamed or missing leaves its field
    /// null.
    /// </summary>
    private void FindUIWidgets()
    {
        GameObject panel_Left = Tools.findObjInChild(gameObject, "Panel-Left");
        _objBtnSearch = Tools.findObjInChild(panel_Left, "Btn-search");
        _objBtnReturn = Tools.findObjInChild(panel_Left, "Btn-return");
        _inputSearch = Tools.findObjInChild(panel_Left, "Input-search").GetComponent<UIInput>();
        GameObject leftTitle = Tools.findObjInChild(panel_Left, "Left-Title");
        _labApplyNum = Tools.findObjInChild(leftTitle, "Lab-applynum").GetComponent<UILabel>();
        GameObject panel_Right = Tools.findObjInChild(gameObject, "Panel-Right");
        GameObject selected = Tools.findObjInChild(panel_Right, "FamilySelected");
        GameObject content1 = Tools.findObjInChild(selected, "Contents");
        foreach (Transform child in content1.transform)
        {
            if (child.name == "Lab-family")
            {
                _labSelectedFamilyName = child.GetComponent<UILabel>();
            }
            else if (child.name == "Lab-leader")
            {
                _labSelectedLeaderName = child.GetComponent<UILabel>();
            }
            else if (child.name == "Lab-lv")
            {
                _labSelectedLv = child.GetComponent<UILabel>();
            }
            else if (child.name == "Lab-rank")
            {
                _labSelectedRank = child.GetComponent<UILabel>();
            }
            else if (child.name == "Lab-member")
            {
                _labSelectedMember = child.GetComponent<UILabel>();
            }
            else if (child.name == "Lab-notice")
            {
                _labSelectedNotice = child.GetComponent<UILabel>();
            }
        }

        GameObject bgTransform1 = Tools.findObjInChild(selected, "Backgrounds");
        _objBtnCheck = Tools.findObjInChild(bgTransform1, "Btn-check");
        _objBtnApply = Tools.findObjInChild(bgTransform1, "Btn-apply");
        _objBtnCancel = Tools.findObjInChild(bgTransform1, "Btn-cancel");

        GameObject creator = Tools.findObjInChild(panel_Right, "FamilyCreator");
        GameObject bgTransform2 = Tools.findObjInChild(creator, "Backgrounds");
        _objBtnCreate = Tools.findObjInChild(bgTransform2, "Btn-create");
        _inputFamilyName = Tools.findObjInChild(bgTransform2, "Input-create").GetComponent<UIInput>();
        GameObject content2 = Tools.findObjInChild(creator, "Contents");
        UILabel needMoney = Tools.findObjInChild(content2, "Lab-money").GetComponent<UILabel>();
        // Shows the same cost that CreateNewFamily checks.
        needMoney.text = CREATE_FAMILY_NEED_MONEY + string.Empty;
    }

    /// <summary>
    /// Fills the pooled rows from initList. The template and parent are looked up once, and eight
    /// rows are cloned once, each placed at y = 110 - 40*i: row 0 sits at 110 and row 7 at -170.
    /// </summary>
    private void InitFamilyList(List<FamilyData> initList)
    {
        if (_objCloneFamily == null)
        {
            _objFamiliesParent = Tools.findObjInChildAll(gameObject, "FamilyList");
            GameObject clone = Tools.findObjInChild(gameObject, "Clone");
            _objCloneFamily = Tools.findObjInChild(clone, "FamilyInfo");
        }
        if (_listFamily.Count == 0)
        {
            for (int i = 0; i < LINES_EACHPAGE; i++)
            {
                GameObject add = NGUITools.AddChild(_objFamiliesParent, _objCloneFamily);
                FamilyInfoItem script = add.GetComponent<FamilyInfoItem>();
                _listFamily.Add(script);
                _listFamily[i].transform.localPosition = Tools.GetVector3(0f, 110 - 40 * (i % LINES_EACHPAGE), 0f);
            }
        }
        // Every row is hidden first; then only as many rows as there are entries are shown again,
        // and entries beyond eight are ignored.
        DisableAllElement();
        for (int i = 0; i < _listFamily.Count; i++)
        {
            if (i >= initList.Count)
                break;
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
            // The row's object name carries the id so that OnMyClick can parse it back from the
            // clicked object.
            _listFamily[i].name = "FamilyID_" + initList[i].id;
        }
        // The first row becomes the selection on every refill, which also repaints the right
        // panel.
        SelectFamilyID = _listFamily[0].ID;
    }

    private void DisableAllElement()
    {
        for (int i = 0; i < _listFamily.Count; i++)
        {
            _listFamily[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Marks the matching row as selected and copies its values into the detail labels. Inactive
    /// rows are skipped, so hidden rows left over from an earlier page cannot match.
    /// </summary>
    private void SetSelectedFamily()
    {
        for (int i = 0; i < _listFamily.Count; i++)
        {
            if (!_listFamily[i].gameObject.activeSelf)
                continue;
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
        UpdateApplyButtonState();
    }

    /// <summary>
    /// Runs after the server confirms command 1752 or 1753. It toggles according to the row's
    /// current ApplyState, not according to which command was sent.
    /// </summary>
    private void ApplyCurrentSelected()
    {
        FamilyInfoItem currFamily = _listFamily.Find(x => x.ID == SelectFamilyID);
        if (currFamily.ApplyState)
        {   // 取消申请
            currFamily.ApplyState = false;
            // A withdrawal removes the id both from the role's list and from the cooldown table.
            RemoveApplyByID(SelectFamilyID);
            if (_applyCD.ContainsKey(SelectFamilyID))
            {
                _applyCD.Remove(SelectFamilyID);
            }
        }
        else
        {   // 加入申请
            // The local list grows only while it holds fewer than three ids; the cooldown
            // timestamp is recorded either way.
            if (GameData.mainRole.ApplyFamily == null || GameData.mainRole.ApplyFamily.Length < 3)
            {
                currFamily.ApplyState = true;
                AddApplyByID(SelectFamilyID);
            }
            if (_applyCD.ContainsKey(SelectFamilyID))
            {
                _applyCD[SelectFamilyID] = Time.realtimeSinceStartup;
            }
            else
            {
                _applyCD.Add(SelectFamilyID, Time.realtimeSinceStartup);
            }
        }
        UpdateApplyNum();
        UpdateApplyButtonState();
    }

    /// <summary>
    /// A null list counts as zero applications; the label reads "count/3".
    /// </summary>
    private void UpdateApplyNum()
    {
        int num = 0;
        if (GameData.mainRole.ApplyFamily != null)
        {
            num = GameData.mainRole.ApplyFamily.Length;
        }
        _labApplyNum.text = num + "/3";
    }

    /// <summary>
    /// Not in a family: the apply button shows for an unapplied row and the cancel button for an
    /// applied one. In a family: the apply button is relabelled, and clicking it sends the player
    /// to the family screen through SendApplyFamily.
    /// </summary>
    private void UpdateApplyButtonState()
    {
        if (GameData.mainRole.FamilyId == 0)
        {   // 未加入家族
            FamilyInfoItem currFamily = _listFamily.Find(x => x.ID == SelectFamilyID);
            if (!currFamily.ApplyState)
            {   // 可加入选中家族
                _objBtnCancel.SetActive(false);
                _objBtnApply.SetActive(true);
                _objBtnApply.GetComponentInChildren<UILabel>().text = "申请";
            }
            else
            {   // 不可加入选中的家族
                _objBtnCancel.SetActive(true);
                _objBtnApply.SetActive(false);
            }
        }
        else
        {   // 已经加入家族
            _objBtnCancel.SetActive(false);
            _objBtnApply.SetActive(true);
            _objBtnApply.GetComponentInChildren<UILabel>().text = "本族";
        }
    }
    /// <summary>
    /// Lets other code repaint the buttons after the role's family state changes.
    /// </summary>
    public void RefreshApplyUI()
    {
        UpdateApplyButtonState();
    }

    /// <summary>
    /// Checks the local rules before sending 1752 (add) or 1753 (withdraw). A player already in a
    /// family is sent to screen 1501 instead, the same screen CreateFamilyRes opens.
    /// </summary>
    private void SendApplyFamily()
    {
        if (GameData.mainRole.FamilyId != 0)
        {   // 已经加入了家族
            DestroyUI();
            UIManager.OpenUI(1501, null, null, true);
            return;
        }
        FamilyInfoItem currFamily = _listFamily.Find(x => x.ID == SelectFamilyID);
        if (currFamily.ApplyState)
        {   // 取消申请
            // 检查5秒内操作限制
            if (_applyCD.ContainsKey(SelectFamilyID))
            {
                // Example: an application confirmed 2.3 s ago gives cdTime 2.3, truncated to 2, so
                // the alert reports 5 - 2 = 3 seconds.
                float cdTime = Time.realtimeSinceStartup - _applyCD[SelectFamilyID];
                if (cdTime < 5f)
                {
                    int time = Mathf.Clamp(5 - ((int)cdTime), 0, 5);
                    UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(198), time), 1f);
                    return;
                }
            }
            // 发送、移除申请
            SendApply(1753);
        }
        else
        {   // 申请加入
            // The three-application limit is checked before sending, matching the limit that
            // ApplyCurrentSelected applies locally.
            if (GameData.mainRole.ApplyFamily != null && GameData.mainRole.ApplyFamily.Length >= 3)
            {   // 申请达到上限
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(199), 1f);
                return;
            }
            // 检查族群是否满员
            if (currFamily.CurMember == currFamily.MaxMember)
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(200), 1f);
                return;
            }
            // 发送、添加申请
            SendApply(1752);
        }
    }

    /// <summary>
    /// The trimmed text is checked for emptiness, but the untrimmed input is what gets stored and
    /// sent.
    /// </summary>
    private void SearchSpecifyFamily()
    {
        string name = _inputSearch.value.Trim();
        if (Tools.isNull(name))
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(201), 1f);
            return;
        }
        _preSearchName = _inputSearch.value;
        SendSearchSpecifyFamily(_inputSearch.value);
    }

    /// <summary>
    /// Checks run in this order, and the first failure shows its alert and stops: empty name,
    /// length outside 2 to 6, not enough money, then a forbidden leading character.
    /// </summary>
    private void CreateNewFamily()
    {
        string inputName = _inputFamilyName.value;
        inputName.Trim();
        // 检验
        if (string.IsNullOrEmpty(inputName))
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(202), 1f);
            return;
        }
        if (inputName.Length < 2 || inputName.Length > 6)
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(203), 1f);
            return;
        }
        if (GameData.mainRole.Money < CREATE_FAMILY_NEED_MONEY)
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(204), 1f);
            return;
        }
        // 检查非法字符开头
        string pattern = @"^[\s\(\)\\\^\$\*\?\{\}\.!]+";
        MatchCollection matches = Regex.Matches(inputName, pattern);
        foreach (Match match in matches)
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(205), 1f);
            return;
        }
        // 通知服务器
        SendCreateFamily(inputName);
    }

    /// <summary>
    /// Touch input is registered only while the object is active, so a hidden screen receives no
    /// clicks.
    /// </summary>
    void OnEnable()
    {
        TouchCenter.registerListener(this);
    }

    void OnDisable()
    {
        TouchCenter.unRegisterListener(this);
    }

    /// <summary>
    /// Presses are never consumed here.
    /// </summary>
    public bool OnMyPress(GameObject gameObject)
    {
        return false;
    }

    /// <summary>
    /// Returns true when the click was handled here. While an HTTP request is still awaiting its
    /// result, every click is ignored and false is returned.
    /// </summary>
    public bool OnMyClick(GameObject sender)
    {
        if (GameData.httpSender.NetNeedWaitResult())
        {
            return false;
        }
        Print.printString("家族界面上点击的名称=" + sender.name);
        if (sender == _objCloseBtn)
        {
            DestroyUI();
            return true;
        }
        if (sender == _objPageBtn[0])
        {
            // Paging wraps around. With 3 pages, going back from page 1 requests page 3, and going
            // forward from page 3 requests page 1. A single page shows an alert instead.
            if (_totalPage > 1)
            {
                _cachePage--;
                if (_cachePage < 1)
                {
                    _cachePage = _totalPage;
                }
                SendGetFamilyList(_cachePage);
            }
            else
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(206), 1f);
            }
            return true;
        }
        if (sender == _objPageBtn[1])
        {
            if (_totalPage > 1)
            {
                _cachePage++;
                if (_cachePage > _totalPage)
                {
                    _cachePage = 1;
                }
                SendGetFamilyList(_cachePage);
            }
            else
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(206), 1f);
            }
            return true;
        }
        // Both buttons lead to SendApplyFamily, which chooses apply or withdraw from the row's
        // state.
        if (sender == _objBtnApply || sender == _objBtnCancel)
        {
            if (SelectFamilyID != 0)
            {
                SendApplyFamily();
            }
            return true;
        }
        if (sender == _objBtnCheck)
        {
            if (SelectFamilyID != 0)
            {
                SendGetFactionDetail();
            }
            return true;
        }
        if (sender == _objBtnSearch)
        {
            SearchSpecifyFamily();
            return true;
        }
        if (sender == _objBtnReturn)
        {
            // Leaves the search view by reloading the last page that was actually shown.
            SendGetFamilyList(_currentPage);
            _preSearchName = string.Empty;
            return true;
        }
        if (sender == _objBtnCreate)
        {
            CreateNewFamily();
            return true;
        }
        // Row clicks are recognised by the name prefix set in InitFamilyList; the id is the text
        // after the underscore.
        if (sender.name.StartsWith("FamilyID_"))
        {
            SelectFamilyID = int.Parse(sender.name.Split('_')[1]);
            return true;
        }
        return false;
    }

    //--------------------------------------------- http ----------------------------------
    private void SendGetFamilyList(int iPageNum)
    {
        short cmdId = 1762;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(cmdId);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId == null ? string.Empty : GameData.sessionId);
        dos.writeInt(iPageNum);
        // The debug text logs the selected id alongside the requested page.
        string strDebugInfo = "发送获取家族列表: ID = " + SelectFamilyID + " -- iPageNum = " + iPageNum;
        Print.printString(TAG + "SendGetFamilyList() " + strDebugInfo);
        GameData.httpSender.send(cmdId, dos.toByteArray(), this, strDebugInfo, null, true, 4000L);
    }

    private void SendGetFactionDetail()
    {
        short cmdId = 1763;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(cmdId);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId == null ? string.Empty : GameData.sessionId);
        dos.writeInt(SelectFamilyID);
        string strDebugInfo = "发送获取家族详细信息: ID = " + SelectFamilyID;
        Print.printString(TAG + "SendGetFactionDetail() " + strDebugInfo);
        GameData.httpSender.send(cmdId, dos.toByteArray(), this, strDebugInfo, null, true, 4000L);
    }

    /// <summary>
    /// The command id is passed in: 1752 adds an application and 1753 withdraws one, for the
    /// currently selected family.
    /// </summary>
    private void SendApply(short iActID)
    {
        short cmdId = iActID;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(cmdId);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId == null ? string.Empty : GameData.sessionId);
        dos.writeInt(SelectFamilyID);
        string strDebugInfo = "发送申请家族: ID = " + SelectFamilyID + " -- ActID = " + iActID;
        Print.printString(TAG + "SendApply() " + strDebugInfo);
        GameData.httpSender.send(cmdId, dos.toByteArray(), this, strDebugInfo, null, true, 4000L);
    }

    private void SendCreateFamily(string strFamilyName)
    {
        short cmdId = 1751;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(cmdId);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId == null ? string.Empty : GameData.sessionId);
        dos.writeUTF(strFamilyName);
        string strDebugInfo = "发送创建家族: name = " + strFamilyName;
        Print.printString(TAG + "SendCreateFamily() " + strDebugInfo);
        GameData.httpSender.send(cmdId, dos.toByteArray(), this, strDebugInfo, null, true, 4000L);
    }

    private void SendSearchSpecifyFamily(string strName)
    {
        short cmdId = 1766;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(cmdId);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId == null ? string.Empty : GameData.sessionId);
        dos.writeUTF(strName);
        string strDebugInfo = "发送搜索家族: name = " + strName;
        Print.printString(TAG + "SendSearchSpecifyFamily() " + strDebugInfo);
        GameData.httpSender.send(cmdId, dos.toByteArray(), this, strDebugInfo, null, true, 4000L);
    }

    /// <summary>
    /// Requested after a search, because a search reply carries no rank.
    /// </summary>
    private void SendGetFamilyRank(int iFamilyID)
    {
        short cmdId = 1765;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(cmdId);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId == null ? string.Empty : GameData.sessionId);
        dos.writeInt(iFamilyID);
        string strDebugInfo = "发送获取其他家族排名: id = " + iFamilyID;
        Print.printString(TAG + "SendGetFamilyRank() " + strDebugInfo);
        GameData.httpSender.send(cmdId, dos.toByteArray(), this, strDebugInfo, null, true, 4000L);
    }

    //--------------------------------------------- async ----------------------------------
    public void callBack(int act, int result, string strData)
    {

    }

    /// <summary>
    /// A result of 0 is dispatched by act to its handler; a result of 1 shows strData as an alert;
    /// any other result is ignored. Exceptions from parsing or handlers are logged and swallowed.
    /// </summary>
    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
    {
        try
        {
            Print.printString(TAG + "联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);
            if (result == 0)
            {
                if (act == 1762)
                {
                    if (Tools.isNull(strData))
                    {
                        // The empty-list alert appears only while the screen is still open.
                        if (self != null)
                        {
                            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(207), 1f);
                        }
                        return;
                    }
                    GetFamilyListRes(strData);
                }
                else if (act == 1763)
                {
                    if (Tools.isNull(strData))
                        return;
                    GetFamilyDataDetail(strData);
                }
                else if (act == 1752
                    || act == 1753)
                {
                    // The applied state of the row changes only after the server confirms, so a
                    // failed request leaves the row as it was.
                    ApplyCurrentSelected();
                }
                else if (act == 1751)
                {
                    if (Tools.isNull(strData))
                        return;
                    // The reply body is the new family id.
                    CreateFamilyRes(int.Parse(strData));
                }
                else if (act == 1766)
                {
                    if (Tools.isNull(strData))
                        return;
                    SearchFamilyRes(strData);
                }
                else if (act == 1765)
                {
                    if (Tools.isNull(strData))
                        return;
                    int iRank = int.Parse(strData);
                    GetFamilyRank(iRank);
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

    //--------------------------------------------- ActListener ----------------------------------

    private void GetFamilyListRes(string strData)
    {
        //{"0":totalFamily,"1":[[id,name,leaderName,lv,member,maxMember,notice]]}
        TinyJSON.JSONObject jsonData = TinyJSON.JSON.Load(strData);
        // Reply layout: element 0 is the total family count and element 1 is the array of rows for
        // this page.
        _totalFamily = (int)jsonData[0];
        // Example: 17 families gives ceil(17/8) = 3 pages, and 0 families gives 0, which is
        // clamped up to 1.
        _totalPage = Mathf.Clamp(Mathf.CeilToInt(_totalFamily / (float)LINES_EACHPAGE), 1, 999);
        int familyNum = jsonData[1].Count;
        // An empty page leaves the rows and _currentPage unchanged and only refreshes the label.
        if (familyNum == 0)
        {
            _labPageNum.text = _currentPage + "/" + _totalPage;
            return;
        }
        List<FamilyData> initList = new List<FamilyData>();
        for (int i = 0; i < familyNum; i++)
        {
            initList.Add(AddFamilyData(jsonData[1][i]));
            // Rank is derived from position: page 2, row 0 gives (2-1)*8 + 0 + 1 = 9.
            initList[i].rank = (_cachePage - 1) * LINES_EACHPAGE + i + 1;
        }
        InitFamilyList(initList);
        _currentPage = _cachePage;
        _labPageNum.text = _currentPage + "/" + _totalPage;
        // A normal list page hides the return button, which only search results show.
        _objBtnReturn.SetActive(false);
    }

    /// <summary>
    /// Reads one row array by position: id, name, leader, level, members, capacity, notice. The
    /// applied flag comes from the role's local list, and a null notice becomes an empty string;
    /// rank is left at 0 for the caller to set.
    /// </summary>
    private FamilyData AddFamilyData(TinyJSON.JSONObject jsonData)
    {
        FamilyData addFamilyData = new FamilyData();
        addFamilyData.id = (int)jsonData[0];
        addFamilyData.name = (string)jsonData[1];
        addFamilyData.leaderName = (string)jsonData[2];
        addFamilyData.lv = (int)jsonData[3];
        addFamilyData.member = (int)jsonData[4];
        addFamilyData.maxMember = (int)jsonData[5];
        addFamilyData.bApplied = Tools.intArrContain(GameData.mainRole.ApplyFamily, addFamilyData.id);
        addFamilyData.notice = jsonData[6] == null ? string.Empty : (string)jsonData[6];
        return addFamilyData;
    }

    private void GetFamilyDataDetail(string strData)
    {
        // Opens the detail window under this transform, then passes it element 1 of the reply.
        FamilyCheck.OpenUI(transform);
        TinyJSON.JSONObject jsonData = TinyJSON.JSON.Load(strData);
        FamilyCheck.SetMemberInfo(jsonData[1]);
    }

    /// <summary>
    /// Applies the successful create to the local role: id from the reply, name read from the input
    /// field at this moment, position 2, a new Family object, and the money deduction. It then
    /// clears all applications, closes this screen and opens screen 1501.
    /// </summary>
    private void CreateFamilyRes(int iFamilyID)
    {
        Debug.Log("CreateFamily: iFamilyID = " + iFamilyID);
        // 扣钱
        Role user = GameData.mainRole;
        user.FamilyId = iFamilyID;
        user.FamilyName = _inputFamilyName.value;
        user.PositionFamily = 2;
        user.Family = Family.CreateFamily(user);
        user.AddMoney(-CREATE_FAMILY_NEED_MONEY, 1751, 1, "创建家族");
        // 清空所有申请状态
        user.ApplyFamily = null;
        // 关闭界面
        DestroyUI();
        // 进入自己家族界面
        UIManager.OpenUI(1501, null, null, true);
    }

    /// <summary>
    /// The search reply is a single row in the same array layout as a list row. It is shown alone
    /// as page 1/1. Because InitFamilyList selects it, SelectFamilyID is its id when the rank
    /// request goes out.
    /// </summary>
    private void SearchFamilyRes(string strData)
    {
        TinyJSON.JSONObject jsonData = TinyJSON.JSON.Load(strData);
        List<FamilyData> initList = new List<FamilyData>();
        initList.Add(AddFamilyData(jsonData));
        DisableAllElement();
        InitFamilyList(initList);
        _objBtnReturn.SetActive(true);
        _totalPage = 1;
        _labPageNum.text = "1/" + _totalPage;
        SendGetFamilyRank(SelectFamilyID);
    }

    private void GetFamilyRank(int iRank)
    {
        // The rank reply is written to row 0, which holds the search result, and to the detail
        // label.
        _listFamily[0].Rank = iRank;
        _labSelectedRank.text = iRank + string.Empty;
    }

    /// <summary>
    /// Static so that the push listener can update the role's list while the screen is closed.
    /// </summary>
    public static void RemoveApplyByID(int iFamilyID)
    {
        GameData.mainRole.ApplyFamily = Tools.removeNumberFromIntArr(GameData.mainRole.ApplyFamily, iFamilyID);
    }
    public static void AddApplyByID(int iFamilyID)
    {
        GameData.mainRole.ApplyFamily = Tools.addToIntArr(GameData.mainRole.ApplyFamily, iFamilyID);
    }

    // description: 
    // iSpecifyID == 0 清空所有申请状态
    // iSpecifyID != 0 清空相应ID申请状态
    // params: int family id
    // return: void
    private void ClearApplyState(int iSpecifyID = 0)
    {
        if (iSpecifyID == 0)
        {
            for (int i = 0; i < GameData.mainRole.ApplyFamily.Length; i++)
            {
                FamilyInfoItem itemFamily = _listFamily.Find(x => x.ID == GameData.mainRole.ApplyFamily[i]);
                if (itemFamily)
                {
                    itemFamily.ApplyState = false;
                }
            }
            GameData.mainRole.ApplyFamily = null;
        }
        else
        {
            FamilyInfoItem itemFamily = _listFamily.Find(x => x.ID == iSpecifyID);
            if (itemFamily)
            {
                itemFamily.ApplyState = false;
            }
            RemoveApplyByID(iSpecifyID);
        }
    }

    // description: 家族审批成功,清空所有申请列表
    // params: int family id
    // return: void
    private void AgreeFamilyApply(int iFamilyID)
    {
        FamilyInfoItem itemFamily = _listFamily.Find(x => x.ID == iFamilyID);
        if (itemFamily)
        {
            itemFamily.CurMember = FamilyState.s_family.homeboys.Length;
        }

        UpdateApplyButtonState();
        ClearApplyState();
        UpdateApplyNum();
    }

    // description: 家族审批失败,删除相应申请
    // params: int family id
    // return: void
    private void RefuseFamilyApply(int iFamilyID, string strProcessName)
    {
        UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(197), strProcessName), 1f);
        ClearApplyState(iFamilyID);
        
        UpdateApplyButtonState();
        UpdateApplyNum();
    }

    // 网络监听
    class MyGameListener : GameListener
    {
        public MyGameListener(int act, string strData, object objEx) : base(act, strData, objEx)
        {
        }
        public override void callBack(int act, string strData, object objEx)
        {
            Print.printString(TAG + "子类GameListener callBack act=" + act + ",strData=" + strData + ",objEx" + objEx);
            if (act == 1)
            {
            }
            else if (act == 2)
            {
            }
        }
    }
    /// <summary>
    /// Holds one row's values between parsing and InitFamilyList; rank is filled in by the caller.
    /// </summary>
    class FamilyData
    {
        public int id;
        public int rank;
        public string name;
        public string leaderName;
        public int lv;
        public int member;
        public int maxMember;
        public bool bApplied;
        public string notice;
    }

    /// <summary>
    /// Handles push act 403 and returns true to mark it consumed, including when its data is empty.
    /// Any other act, or an exception, returns false.
    /// </summary>
    public class FamilyApplyPushListener : PushListener
    {
        public FamilyApplyPushListener()
        {
        }
        public override bool PushResultDo(ref PushListener.PushResult pushResult)
        {
            try
            {
                if (pushResult.act == 403)
                {
                    if (Tools.isNull(pushResult.strData))
                        return true;
                    FactionProcessApply(pushResult.strData);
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
        /// Element 0 is the family id, element 2 the family name, element 3 the result (0 means
        /// accepted), and on acceptance element 4 is passed to FamilyUI.JoinFamily.
        /// </summary>
        private void FactionProcessApply(string strData)
        {
            TinyJSON.JSONObject jsonData = TinyJSON.JSON.Load(strData);
            int familyId = (int)jsonData[0];
            string familyName = (string)jsonData[2];
            int result = (int)jsonData[3];
            if (result == 0)
            {   // 成功
                // 刷新用户家族数据
                GameData.mainRole.FamilyId = familyId;
                FamilyUI.JoinFamily(jsonData[4]);
                if (FamilyApplyUI.self != null)
                {
                    FamilyApplyUI.self.AgreeFamilyApply(familyId);
                }
                else
                {
                    // With the screen closed, only the role's application list is cleared.
                    GameData.mainRole.ApplyFamily = null;
                }
            }
            else
            {   // 失败
                if (FamilyApplyUI.self != null)
                {
                    FamilyApplyUI.self.RefuseFamilyApply(familyId, familyName);
                }
                else
                {
                    // With the screen closed, only the rejected id is removed from the role's
                    // list.
                    FamilyApplyUI.RemoveApplyByID(familyId);    // 清除失败申请
                }
            }
        }
    }

}
