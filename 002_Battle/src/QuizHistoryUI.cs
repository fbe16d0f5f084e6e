/*
 * History page of the sports quiz. It lists support coupons for matches whose award time has
 * passed, six per page, with win or loss, payout and a claim button. On start it first asks the
 * server, one match at a time, for results of matches past their award time whose winTeam is still
 * 0, and writes score and winner back into FlowersGuess.dcTeamVsInfo. UpdateHistory then filters
 * and sorts coupon ids into _listKeys, and InitHistoryEvents fills a pool of six reused
 * HistoryEvent rows for the current page. A successful claim marks the coupon awarded and credits
 * flowers locally.
 */
using UnityEngine;
using Sdk;
using System.Collections.Generic;
using TinyJSON;

public class QuizHistoryUI : QuizState, NetListener, NetListenerEx, TouchListener
{
    private const string TAG = "QuizHistoryUI: ";
    /// <summary>
    /// Also the size of the row pool built in Start and the page stride used to map a row back to
    /// its _listKeys index.
    /// </summary>
    private const int EVENTS_EACH_PAGE = 6;

    private static QuizHistoryUI self;
    public static QuizHistoryUI GetInstance()
    {
        return self;
    }
    /// <summary>
    /// Sets the shared quiz state first. On a fresh build, Start later loads the data. On reuse,
    /// the list is rebuilt at once from local data without asking the server for missing results.
    /// </summary>
    public static UI OpenUI(int id, UI preUI = null, object objEx = null)
    {
        QuizState._quizState = QuizStateEnum.QSE_HISTORY;
        if (self == null) {
            GameObject go = UIManager.MakeUI("UI/Prefabs/Panel-QuizHistoryUI", GameRoot.root_AllUI);
            go.name = "Panel-QuizHistoryUI";
        }
        else {
            self.gameObject.SetActive(true);
            self.UpdateHistory();
            self.InitHistoryEvents();
        }

        Globals.HideMainCamera();
        if (self != null) self.UpdateBuddle();
        UIManager.UISet(id, self, preUI);
        return self;
    }

    public override void DestroyUI()
    {
        base.DestroyUI();

        self = null;
    }

    /// <summary>
    /// The badge shows FlowersGuess.GetNoneReceiveCoupon and is hidden when the count is zero.
    /// </summary>
    public void UpdateBuddle()
    {
        int num = FlowersGuess.GetNoneReceiveCoupon();
        _objBuddle.SetActive(num > 0);
        if (num > 0) {
            _objBuddle.GetComponentInChildren<UILabel>().text = num + string.Empty;
        }
    }

    private GameObject _btnClose;

    private GameObject _parentEvent;
    private GameObject _cloneEvent;
    /// <summary>
    /// Pool of six row views created once in Start and reused for every page.
    /// </summary>
    private List<HistoryEvent> _listEvents = new List<HistoryEvent>();
    /// <summary>
    /// Coupon ids in display order; a row's position plus the page offset indexes into this list.
    /// </summary>
    private List<int> _listKeys = new List<int>();
    /// <summary>
    /// Matches whose award time has passed, rebuilt by UpdateHistory; row filling and icon matching
    /// look matches up here.
    /// </summary>
    private Dictionary<int, FlowersGuess.TeamVsInfo> dcInfo = new Dictionary<int, FlowersGuess.TeamVsInfo>();

    private GameObject[] _topBtns;
    private GameObject _objBuddle;

    private PageControl _pageControl;
    private UILabel _labNoEvents;

    private void Awake()
    {
        self = this;

        GameObject goTop = Tools.findObjInChild(gameObject, "Top");
        _topBtns = Tools.addToObjArr(_topBtns, Tools.findObjInChild(goTop, "Btn-SportEvent"));
        _topBtns = Tools.addToObjArr(_topBtns, Tools.findObjInChild(goTop, "Btn-History"));
        _objBuddle = Tools.findObjInChild(goTop, "Buddle");

        _btnClose = Tools.findObjInChild(gameObject, "Btn-close");

        _parentEvent = Tools.findObjInChild(gameObject, "Events");
        GameObject goClone = Tools.findObjInChild(gameObject, "Clone");
        _cloneEvent = Tools.findObjInChild(goClone, "HistoryElement");
        _labNoEvents = Tools.findObjInChild(gameObject, "Lab-noevents").GetComponent<UILabel>();
        // Both directions run the same refresh, because InitHistoryEvents reads CurrentPage
        // itself.
        _pageControl = Tools.findObjInChild(gameObject, "PageControl").GetComponent<PageControl>();
        _pageControl.pageUp = PageUp;
        _pageControl.pageDown = PageDown;
    }

    /// <summary>
    /// Checks only active rows that still lack an icon. The row's GameObject name holds its coupon
    /// id, set in InitHistoryEvents, which leads to the match and its two icon URLs. Rows whose
    /// name is not a known coupon id are skipped.
    /// </summary>
    public void SetTeamIcon(string url, Texture tex)
    {
        for (int i = 0; i < _listEvents.Count; i++) {
            if (!_listEvents[i].gameObject.activeSelf) {
                continue;
            }

            if (_listEvents[i].LeftIcon != null && _listEvents[i].RightIcon != null) {
                continue;
            }

            int coupon = Tools.str2int(_listEvents[i].name);
            if (FlowersGuess.dcSupportCoupon.ContainsKey(coupon) == false) {
                continue;
            }

            int gameid = FlowersGuess.dcSupportCoupon[coupon].gameid;
            if (dcInfo[gameid].iconUrl[0] == url) {
                _listEvents[i].LeftIcon = tex;
            }
            if (dcInfo[gameid].iconUrl[1] == url) {
                _listEvents[i].RightIcon = tex;
            }
        }
    }

    /// <summary>
    /// Page p shows _listKeys indices from (p−1)×6 up to five more. For example, page 2 with 8 keys
    /// fills rows 0 and 1 from indices 6 and 7 and leaves the rest hidden. Icons come from
    /// SportQuizUI's GetIcon, so that panel must exist.
    /// </summary>
    private void InitHistoryEvents()
    {
        DisableAllEvents();
        
        int count = 0;
        int minIndex = (_pageControl.CurrentPage - 1) * EVENTS_EACH_PAGE;
        for (int i = minIndex; i < minIndex + EVENTS_EACH_PAGE; i++) {
            if (i >= _listKeys.Count) break;

            int gameid = FlowersGuess.dcSupportCoupon[_listKeys[i]].gameid;
            _listEvents[count].gameObject.SetActive(true);
            // Naming the row after its coupon id is how the click and icon handlers find its
            // coupon later.
            _listEvents[count].name = _listKeys[i] + string.Empty;
            _listEvents[count].LeftName = dcInfo[gameid].teamName[0];
            _listEvents[count].RightName = dcInfo[gameid].teamName[1];
            _listEvents[count].LeftIcon = SportQuizUI.GetInstance().GetIcon(dcInfo[gameid].iconUrl[0]);
            _listEvents[count].RightIcon = SportQuizUI.GetInstance().GetIcon(dcInfo[gameid].iconUrl[1]);

            // A score is shown only if splitting on ':' gives at least two parts, so "2:1" becomes
            // "2  :  1". A non-null score without ':' leaves the label unchanged.
            if (dcInfo[gameid].score != null) {
                string[] scores = dcInfo[gameid].score.Split(new char[] { ':' });
                if (scores.Length >= 2) {
                    _listEvents[count].Score = scores[0] + "  :  " + scores[1];
                }
            }
            else {
                _listEvents[count].Score = string.Empty;
            }

            if (FlowersGuess.dcSupportCoupon[_listKeys[i]].team == dcInfo[gameid].winTeam) {
                _listEvents[count].Win = true;

                string result = "支持获利比1:" + FlowersGuess.dcSupportCoupon[_listKeys[i]].odds;
                result += ", 支持数量" + FlowersGuess.dcSupportCoupon[_listKeys[i]].flower;
                _listEvents[count].Result = result;
                // Payout is flower × odds truncated to an int; for example, 10 flowers at odds 1.5
                // gives 15.
                _listEvents[count].Flower = (int)(FlowersGuess.dcSupportCoupon[_listKeys[i]].flower * FlowersGuess.dcSupportCoupon[_listKeys[i]].odds);
                // The claim button is shown only while award is still false.
                _listEvents[count].EnableReceiveBtn(!(FlowersGuess.dcSupportCoupon[_listKeys[i]].award));
            }
            else {
                _listEvents[count].Win = false;
            }

            count++;
        }

        // Depends on the whole filtered list, not on the current page.
        _labNoEvents.enabled = (_listKeys.Count == 0);
    }

    /// <summary>
    /// A match counts as history only once server time is strictly past awardTime, and coupons for
    /// other matches are left out. TotalPage is the ceiling of count/6 with a minimum of 1, so 13
    /// coupons give 3 pages and none give 1.
    /// </summary>
    public void UpdateHistory()
    {
        dcInfo.Clear();
        //请求历史记录（从本地获取）：获奖页面显示已获取返利的，未获取的，获取失败
        long curTime = GameData.GetServerTime();
        foreach(int key in FlowersGuess.dcTeamVsInfo.Keys) {
            long awardTime = FlowersGuess.dcTeamVsInfo[key].awardTime;
            if (curTime <= awardTime) {
                continue;
            }

            dcInfo.Add(key, FlowersGuess.dcTeamVsInfo[key]);
        }

        _listKeys.Clear();
        foreach(int yellowLabel in FlowersGuess.dcSupportCoupon.Keys) {
            int gameid = FlowersGuess.dcSupportCoupon[yellowLabel].gameid;
            if (dcInfo.ContainsKey(gameid)) {
                _listKeys.Add(yellowLabel);
            }
        }

        _listKeys.Sort(SortCoupon);
        _pageControl.TotalPage = Mathf.Clamp(Mathf.CeilToInt(_listKeys.Count / (float)EVENTS_EACH_PAGE), 1, 999);
    }

    /// <summary>
    /// Puts winning coupons before losing ones, then unclaimed before claimed (false sorts before
    /// true), then earlier award time first. It reads dcTeamVsInfo directly, so every key must have
    /// its match there, which the filter in UpdateHistory ensures.
    /// </summary>
    private int SortCoupon(int left, int right)
    {
        FlowersGuess.SupportCoupon l = FlowersGuess.dcSupportCoupon[left];
        FlowersGuess.SupportCoupon r = FlowersGuess.dcSupportCoupon[right];
        FlowersGuess.TeamVsInfo lg = FlowersGuess.dcTeamVsInfo[l.gameid];
        FlowersGuess.TeamVsInfo rg = FlowersGuess.dcTeamVsInfo[r.gameid];
        bool leftWin = (l.team == lg.winTeam);
        bool rightWin = (r.team == rg.winTeam);

        if (leftWin != rightWin) {
            return rightWin.CompareTo(leftWin);
        }
        //获胜情况相同
        if (l.award != r.award) {
            return l.award.CompareTo(r.award);     //已领取过返利
        }
        
        return lg.awardTime.CompareTo(rg.awardTime);
    }

    /// <summary>
    /// Queue of match ids awaiting a result. The head is the request in flight; each response or
    /// failure removes it and sends the next, and the list is shown when the queue empties.
    /// </summary>
    List<int> _listGetResult = new List<int>();
    private void ShowHistory()
    {
        if (CheckHistory()) {
            return;
        }

        ShowEvents();
    }

    /// <summary>
    /// Collects matches whose award time has been reached but whose winTeam is still 0; unlike
    /// UpdateHistory, time equal to awardTime counts here. If any are found, it requests the first
    /// and returns true, so ShowHistory defers building the list until the responses arrive.
    /// </summary>
    private bool CheckHistory()
    {
        long curTime = GameData.GetServerTime();
        foreach (int key in FlowersGuess.dcTeamVsInfo.Keys) {
            if (curTime < FlowersGuess.dcTeamVsInfo[key].awardTime) {        //当前时间小于开奖时间
                continue;
            }

            if (FlowersGuess.dcTeamVsInfo[key].winTeam == 0) {
                _listGetResult.Add(key);
            }
        }
        if (_listGetResult.Count > 0) {
            SendGetQuizResult(_listGetResult[0]);
            return true;
        }

        return false;
    }

    private void ShowEvents()
    {
        UpdateHistory();
        InitHistoryEvents();
    }

    int curSelectIndex = 0;

    /// <summary>
    /// Builds the six-row pool once, in two columns at x −195 and 195 and three rows from y 108
    /// down in steps of 120. For example, i = 3 sits at (195, −12).
    /// </summary>
    void Start()
    {
        if (_listEvents.Count == 0) {
            for (int i = 0; i < EVENTS_EACH_PAGE; i++) {
                GameObject goEvent = NGUITools.AddChild(_parentEvent, _cloneEvent);
                float x = -195 + 390 * (i % 2);
                float y = 108 - 120 * (i / 2);
                goEvent.transform.localPosition = new Vector3(x, y, 0);

                HistoryEvent go = goEvent.GetComponent<HistoryEvent>();
                _listEvents.Add(go);
            }

            DisableAllEvents();
        }

        ShowHistory();
    }

    void DisableAllEvents()
    {
        for (int i = 0; i < _listEvents.Count; i++) {
            _listEvents[i].gameObject.SetActive(false);
        }
    }

    void PageUp(int curPage)
    {
        InitHistoryEvents();
    }

    void PageDown(int curPage)
    {
        InitHistoryEvents();
    }

    void OnEnable()
    {
        TouchCenter.registerListener(this);
    }

    void OnDisable()
    {
        TouchCenter.unRegisterListener(this);
    }

    public bool OnMyPress(GameObject sender)
    {
        return false;
    }

    /// <summary>
    /// Close destroys SportQuizUI rather than this panel. Claim buttons are matched by name, then
    /// found in the pool so that the row index is remembered for the response.
    /// </summary>
    public bool OnMyClick(GameObject sender)
    {
        if (GameData.httpSender.NetNeedWaitResult()) return false;

        Debug.Log("QuizHistoryUI: 点击按钮" + sender.name);
        if (sender == _btnClose) {
            if (SportQuizUI.GetInstance() != null) {
                SportQuizUI.GetInstance().DestroyUI();
            }
            return true;
        }
        // Switches only when the shared state is not already sport; this panel is hidden rather
        // than destroyed.
        if (sender == _topBtns[0]) {
            if (_quizState != QuizStateEnum.QSE_SPORT) {
                SportQuizUI.OpenUI(1409, null, null);
                gameObject.SetActive(false);
            }
            return true;
        }

        if (sender.name.Equals("Btn-receive")) {
            for (int i = 0; i < _listEvents.Count; i++) {
                if (sender == _listEvents[i].btnReceive) {
                    curSelectIndex = i;
                    SendReceiveQuizAward(Tools.str2int(_listEvents[i].name));
                    break;
                }
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Request body: act as short, server time as long, session id (empty when none) and coupon id.
    /// The act value 2203 selects the matching branch in callBack.
    /// </summary>
    private void SendReceiveQuizAward(int id)
    {
        short act = 2203;
        DataOutputStream outputStream = new DataOutputStream();
        outputStream.writeShort(act);
        outputStream.writeLong(GameData.GetServerTime());
        outputStream.writeUTF((GameData.sessionId != null) ? GameData.sessionId : string.Empty);
        outputStream.writeInt(id);

        string sendDebugInfo = "发送领取鲜花下注奖励 id = " + id;
        Print.printString(TAG + sendDebugInfo);

        GameData.httpSender.send(act, outputStream.toByteArray(), this, sendDebugInfo, null, true, 4000L);
    }

    private void SendGetQuizResult(int gameid)
    {
        short act = 2205;
        DataOutputStream outputStream = new DataOutputStream();
        outputStream.writeShort(act);
        outputStream.writeLong(GameData.GetServerTime());
        outputStream.writeUTF((GameData.sessionId != null) ? GameData.sessionId : string.Empty);
        outputStream.writeInt(gameid);

        string sendDebugInfo = "发送取指定比赛的结果 id = " + gameid;
        Print.printString(TAG + sendDebugInfo);

        GameData.httpSender.send(act, outputStream.toByteArray(), this, sendDebugInfo, null, true, 4000L);
    }
    
    public void callBack(int act, int result, string strData)
    {
    }

    /// <summary>
    /// A result of 0 dispatches by act. A result of 1 shows the server text as an alert; for a
    /// failed result request, it drops the head and continues with the next, or shows the list, so
    /// the chain does not stall. Exceptions from the handlers are caught and printed.
    /// </summary>
    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
    {
        try {
            Print.printString("QuizHistoryUI: 联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);
            if (result == 0) {//success
                if (act == 2203) {
                    SendReceiveQuizAwardRes();
                }
                else if(act == 2205) {
                    SendGetQuizResultRes(strData);
                }
            }
            else if (result == 1) {//failed
                UI_Alert.ShowAlert(strData, 1.0f);
                if (act == 2205 && _listGetResult.Count > 0) {
                    _listGetResult.RemoveAt(0);
                    if (_listGetResult.Count > 0) {
                        SendGetQuizResult(_listGetResult[0]);
                    }
                    else {
                        ShowEvents();
                    }
                }
            }

        } catch (System.Exception ex) {
            Print.printException(ex);
        }
    }

    /// <summary>
    /// Maps the clicked row back to its _listKeys index as row + 6 × (page − 1); for example, row 2
    /// on page 3 is index 14. This assumes the page has not changed between the click and the
    /// response. The amount credited is the row's Flower value.
    /// </summary>
    private void SendReceiveQuizAwardRes()
    {
        _listEvents[curSelectIndex].EnableReceiveBtn(false);
        int rightForReceive = curSelectIndex + EVENTS_EACH_PAGE * (_pageControl.CurrentPage - 1);
        FlowersGuess.dcSupportCoupon[_listKeys[rightForReceive]].award = true;

        GameData.mainRole.FlowerAmount += _listEvents[curSelectIndex].Flower;
        UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(259), _listEvents[curSelectIndex].Flower), 1.0f);
        UpdateBuddle();
    }

    /// <summary>
    /// The response is a JSON array of [score string, winTeam]. The values are written into the
    /// shared dcTeamVsInfo, so the badge count and sorting see the new winner.
    /// </summary>
    private void SendGetQuizResultRes(string strData)
    {
        if (Tools.isNull(strData)) {
            return;
        }

        if (_listGetResult.Count <= 0) {
            Debug.LogError("QuizHistoryUI: _listGetResult.Count = 0");
            return;
        }

        int gameid = _listGetResult[0];
        _listGetResult.RemoveAt(0);

        JSONObject json = JSON.Load(strData);
        string scores = (string)json[0];
        int winTeam = (int)json[1];
        if (FlowersGuess.dcTeamVsInfo.ContainsKey(gameid)) {
            FlowersGuess.dcTeamVsInfo[gameid].score = scores;
            FlowersGuess.dcTeamVsInfo[gameid].winTeam = winTeam;
        }

        if (_listGetResult.Count > 0) {
            SendGetQuizResult(_listGetResult[0]);
        }
        else {
            // If the panel was destroyed while requests were pending, the results are still stored
            // but nothing is shown.
            if (self == null) {
                return;
            }

            self.ShowEvents();
        }
    }
    

}
