/*
 * Drives a Unity panel for one match with two sides. For each side it shows the team name, the win
 * condition, the current odds and the total flowers staked, and it lets the player stake flowers
 * on either side. It also lists the player's earlier stakes on that match, with elapsed times that
 * tick every second. SetQuizInfo fills both sides and starts a countdown aligned to 300-second
 * server-time boundaries. When the countdown hits zero it requests fresh totals (packet 2204), and
 * the reply writes them into the shared FlowersGuess.dcTeamVsInfo entry and calls SetQuizInfo
 * again. A stake click checks the input, stores team, amount and rate in fields, then sends packet
 * 2202, either directly or after a confirm dialog when flowers run short. The success reply
 * deducts flowers (charging diamonds for any shortfall), stores a coupon in
 * FlowersGuess.dcSupportCoupon, adds a list row and raises stakeSucceed.
 */
using System.Collections.Generic;
using TinyJSON;
using UnityEngine;

/// <summary>
/// 押注后显示的详细押注明细页面
/// </summary>
class QuizPanelInfo : MonoBehaviour, Sdk.NetListener, Sdk.NetListenerEx, Sdk.TouchListener
{
    /// <summary>
    /// Prefix for the log lines written when a request is sent.
    /// </summary>
    private const string TAG = "QuizPanelInfo: ";
    /// <summary>
    /// 确定花不够下注按钮
    /// </summary>
    private const byte _ACT_FlowerNotEnough_Sure = 1;
    /// <summary>
    /// 取消花不够下注按钮
    /// </summary>
    private const byte _ACT_FlowerNotEnough_Cancel = 2;
    /// <summary>
    /// Set in Awake. The nested MyGameListener holds no reference to a panel, so it reaches
    /// SendFlowerGuessStake through this field.
    /// </summary>
    private static QuizPanelInfo _self;

    /// <summary>
    /// 押注记录的父节点
    /// </summary>
    [SerializeField]
    private GameObject parentRecord;

    /// <summary>
    /// Row template, the first child of the "Clone" object; AddOneRecord instantiates one copy per
    /// stake.
    /// </summary>
    GameObject cloneRecord;

    /// <summary>
    /// 记录滑动面板
    /// </summary>
    private UIScrollView _recordSc;

    private UILabel _labRefreshTimer;
    /// <summary>
    /// Seconds left before the next totals request; -100 means counting has stopped.
    /// </summary>
    private long _refreshTimer;
    /// <summary>
    /// 关闭按钮
    /// </summary>
    private GameObject _btnClose;

    private UILabel _labFlowersNum;

    /// <summary>
    /// The three lists are parallel, so index i in each describes the same row. Times are elapsed
    /// milliseconds since the stake, and SortByTime swaps all three together to keep them aligned.
    /// </summary>
    private List<long> _listRecordTime = new List<long>();
    private List<UILabel> _listRecordTimeLabel = new List<UILabel>();
    private List<Transform> _listRecordPos = new List<Transform>();
    /// <summary>
    /// Index 0 is the left side and index 1 the right; the team numbers sent and stored are index +
    /// 1.
    /// </summary>
    private SingleInfo[] singleInfo = new SingleInfo[2];

    /// <summary>
    /// Match id used as the key into dcTeamVsInfo and as the filter for coupons.
    /// </summary>
    private int _curID;

    /// <summary>
    /// 当前正在选择的队伍
    /// </summary>
    private int _curTeam;

    /// <summary>
    /// 当前押注的鲜花数
    /// </summary>
    private int _curSupport;

    /// <summary>
    /// 押注的时候的倍率
    /// </summary>
    private float _curRate;
    /// <summary>
    /// Called with the match id after a stake succeeds.
    /// </summary>
    public StakeSucceed stakeSucceed;

    /// <summary>
    /// 距离下次刷新数据的剩余秒数, -100 表示不再刷新
    /// </summary>
    public long LeftRefreshTimer
    {
        get { return this._refreshTimer; }
        set
        {
            // The value is stored before the checks, so -100 stays stored and UpdateStakeTime's ">
            // 0" test stops the countdown.
            this._refreshTimer = value;

            if (this._refreshTimer == -100){
                if (this._labRefreshTimer){
                    this._labRefreshTimer.text = string.Empty;
                }
                return;
            }

            // Any other negative value is clamped to 0 and returns early, without sending a
            // request or updating the label.
            if (this._refreshTimer < 0) {
                this._refreshTimer = 0;
                return;
            }

            // Reaching exactly 0 requests totals once. The value stays at 0 until the reply calls
            // SetQuizInfo, which resets it.
            if (this._refreshTimer == 0){
                this.SendGetTotalStake(this.CurrentID);
            }

            if (this._labRefreshTimer){
                // For example, 125 seconds shows as "02:05".
                var minute = (_refreshTimer / 60).ToString().PadLeft(2,'0');
                var second = (_refreshTimer % 60).ToString().PadLeft(2,'0');
                this._labRefreshTimer.text = "数据刷新时间 " + minute + ":" + second;
            }
        }
    }

    /// <summary>
    /// 赛事id
    /// </summary>
    public int CurrentID
    {
        get { return _curID; }
        set { _curID = value; }
    }

    /// <summary>
    /// 支持的队伍
    /// </summary>
    public int CurrentTeam
    {
        get { return this._curTeam; }
        set { this._curTeam = value; }
    }

    /// <summary>
    /// 押注的鲜花数
    /// </summary>
    public int CurrentSupport
    {
        get { return _curSupport; }
        set { _curSupport = value; }
    }

    public float CurrentRate
    {
        get { return _curRate; }
        set { _curRate = value; }
    }

    void Start()
    {
        // Awake has already filled every lookup, so the panel starts hidden and waits for Open.
        Close();
    }

    private void Awake() {
        // Awake runs before OnEnable, so singleInfo and _recordSc are ready when OnEnable uses
        // them.
        _self = this;

        cloneRecord = Sdk.Tools.findObjInChild(gameObject,"Clone").transform.GetChild(0).gameObject;
        // The scroll view is the parent of the record container; InitRecords puts its replacement
        // container under that same parent.
        _recordSc = parentRecord.transform.parent.GetComponent<UIScrollView>();
        
        var array = Sdk.Tools.findObjInChild(gameObject,"Panel-Right");
        
        _btnClose = Sdk.Tools.findObjInChild(array,"Btn-close");
        _labRefreshTimer = Sdk.Tools.findObjInChild(array, "Lab-refreshtimer").GetComponent<UILabel>();

        _labFlowersNum = Sdk.Tools.findObjInChild(array,"FlowersLeft").GetComponentInChildren<UILabel>();

        // Both sides look up the same child names, under "LeftInfo" and "RightInfo" respectively.
        singleInfo[0] = new SingleInfo();
        GameObject go = Sdk.Tools.findObjInChild(array,"LeftInfo");
        singleInfo[0].name = Sdk.Tools.findObjInChild(go, "Lab-name").GetComponent<UILabel>();
        singleInfo[0].desc = Sdk.Tools.findObjInChild(go, "Lab-desc").GetComponent<UILabel>();
        singleInfo[0].rate = Sdk.Tools.findObjInChild(go, "Lab-rate").GetComponent<UILabel>();
        singleInfo[0].end = Sdk.Tools.findObjInChild(go, "Lab-end").GetComponent<UILabel>();
        singleInfo[0].total = Sdk.Tools.findObjInChild(go, "Lab-total").GetComponent<UILabel>();
        singleInfo[0].input = Sdk.Tools.findObjInChild(go, "Input").GetComponent<UIInput>();
        singleInfo[0].button = Sdk.Tools.findObjInChild(go, "Btn-support");

        singleInfo[1] = new SingleInfo();
        go = Sdk.Tools.findObjInChild(array, "RightInfo");
        singleInfo[1].name = Sdk.Tools.findObjInChild(go, "Lab-name").GetComponent<UILabel>();
        singleInfo[1].desc = Sdk.Tools.findObjInChild(go, "Lab-desc").GetComponent<UILabel>();
        singleInfo[1].rate = Sdk.Tools.findObjInChild(go, "Lab-rate").GetComponent<UILabel>();
        singleInfo[1].end = Sdk.Tools.findObjInChild(go, "Lab-end").GetComponent<UILabel>();
        singleInfo[1].total = Sdk.Tools.findObjInChild(go, "Lab-total").GetComponent<UILabel>();
        singleInfo[1].input = Sdk.Tools.findObjInChild(go, "Input").GetComponent<UIInput>();
        singleInfo[1].button = Sdk.Tools.findObjInChild(go, "Btn-support");
    }

    /// <summary>
    /// 重建当前赛事的押注记录列表
    /// </summary>
    public void InitRecords()
    {
        // The lists are cleared first because the rows they point to are destroyed just below.
        this._listRecordTime.Clear();
        this._listRecordTimeLabel.Clear();
        this._listRecordPos.Clear();

        // A fresh empty object takes the old container's place, position and scale. Destroying the
        // old container removes all old rows with it, and DestroyImmediate does so within this
        // frame.
        GameObject go = new GameObject();
        go.transform.parent = this.parentRecord.transform.parent;
        go.transform.localPosition = this.parentRecord.transform.localPosition;
        go.transform.localScale = this.parentRecord.transform.localScale;

        DestroyImmediate(parentRecord);
        this.parentRecord = go;

        foreach (int id in FlowersGuess.dcSupportCoupon.Keys) {
            if (FlowersGuess.dcSupportCoupon[id].gameid == this.CurrentID) {
                // Positions are not set per row here; they are set once after sorting.
                AddOneRecord(id, false);
            }
        }

        // With no stakes on this match there is nothing to sort or place.
        if (this._listRecordTime.Count <= 0) {
            return;
        }

        SortByTime();
        UpdateRecordPos();
    }

    /// <summary>
    /// 将一条押注记录显示在列表
    /// </summary>
    void AddOneRecord(int key, bool updatePos = true)
    {
        GameObject go = NGUITools.AddChild(this.parentRecord, this.cloneRecord);

        UILabel lab = Sdk.Tools.findObjInChild(go, "Lab-condition").GetComponent<UILabel>();

        int eid = FlowersGuess.dcSupportCoupon[key].gameid;
        // The team is 1-based, so idx - 1 indexes the team name and win condition arrays.
        int idx = FlowersGuess.dcSupportCoupon[key].team;
        // 设置参数
        lab.text = "支持" + FlowersGuess.dcTeamVsInfo[eid].teamName[idx - 1];
        lab.text += FlowersGuess.dcTeamVsInfo[eid].winCondition[idx - 1];

        lab = Sdk.Tools.findObjInChild(go, "Lab-award").GetComponent<UILabel>();
        lab.text = "当时获利比1:" + FlowersGuess.dcSupportCoupon[key].odds;
        lab.text += ", 支持数量" + FlowersGuess.dcSupportCoupon[key].flower;

        lab = Sdk.Tools.findObjInChild(go, "Lab-time").GetComponent<UILabel>();
        long time = GameData.GetServerTime() - FlowersGuess.dcSupportCoupon[key].supportTime;
        // Elapsed time has a floor of 1000 ms, so a stake placed this instant (elapsed 0) shows as
        // one second.
        time = time < 1000 ? 1000 : time;
        lab.text = Sdk.Tools.getTimeStr2(time);

        // Rows are inserted at the front, so a new stake becomes index 0 and gets the top
        // position.
        this._listRecordTime.Insert(0, time);
        this._listRecordTimeLabel.Insert(0, lab);
        this._listRecordPos.Insert(0, go.transform);
        if (updatePos) {
            UpdateRecordPos();
        }
        // This guard keeps a second repeating timer from starting when OnEnable has already
        // started one.
        if (!this.IsInvoking("UpdateStakeTime") && this.gameObject.activeSelf) {
            this.InvokeRepeating("UpdateStakeTime", 0, 1.0f);
        }
    }

    /// <summary>
    /// 每秒更新押注记录时间和刷新倒计时
    /// </summary>
    private void UpdateStakeTime()
    {
        for (int i = 0; i < this._listRecordTime.Count; ++i) {
            // Elapsed times grow by 1000 ms on each one-second tick rather than being read again
            // from server time.
            this._listRecordTime[i] += 1000;
        }

        for (int i = 0; i < this._listRecordTime.Count; ++i) {
            // The check keeps the label index in range when the time list is longer than the label
            // list.
            if (this._listRecordTimeLabel.Count > i) {
                this._listRecordTimeLabel[i].text = Sdk.Tools.getTimeStr2(this._listRecordTime[i]);
            }
        }

        // The countdown only decrements while positive, so the waiting value 0 and the stopped
        // value -100 are left unchanged.
        if (this.LeftRefreshTimer > 0) this.LeftRefreshTimer--;
    }

    /// <summary>
    /// 重新计算当前赛事押注记录的经过时间
    /// </summary>
    private void UpdateRecordTime()
    {
        // Only the time list is rebuilt, from the current match's coupons; the label and position
        // lists are left untouched.
        this._listRecordTime.Clear();
        foreach (int id in FlowersGuess.dcSupportCoupon.Keys) {
            FlowersGuess.SupportCoupon coupon = FlowersGuess.dcSupportCoupon[id];
            if (coupon.gameid != CurrentID) {
                continue;
            }

            long time = GameData.GetServerTime() - coupon.supportTime;
            this._listRecordTime.Add(time);
        }

        if (this._listRecordTime.Count == 0) {
            return;
        }

        // Sorting ascending puts the smallest elapsed time, the newest stake, first.
        this._listRecordTime.Sort((long l, long r) => l.CompareTo(r));
    }

    /// <summary>
    /// 切换位置
    /// </summary>
    private void Swap<T>(List<T> list, int l, int r)
    {
        T temp = list[l];
        list[l] = list[r];
        list[r] = temp;
    }

    /// <summary>
    /// 根据时间排序
    /// </summary>
    public void SortByTime()
    {
        // Exchange sort, ascending by elapsed time; for example, [5000, 2000] becomes [2000,
        // 5000]. Every swap is applied to all three lists so rows stay matched with their times.
        for (int i = 0; i < this._listRecordTime.Count - 1; ++i) {
            for (int j = i + 1; j < this._listRecordTime.Count; ++j) {
                if (this._listRecordTime[i] > this._listRecordTime[j]) {
                    Swap(_listRecordTime, i, j);
                    Swap(_listRecordTimeLabel, i, j);
                    Swap(_listRecordPos, i, j);
                }
            }
        }
    }

    /// <summary>
    /// 更新记录的位置
    /// </summary>
    private void UpdateRecordPos()
    {
        for (int i = 0; i < this._listRecordPos.Count; ++i) {
            // Rows stack downward 90 units apart; for example, row 2 sits at y = -180.
            this._listRecordPos[i].localPosition = new Vector3(0, 0 - i * 90, 0);
        }
    }

    /// <summary>
    /// 显示赛事信息, 押注截止后设置为终止状态
    /// </summary>
    /// <param name="info"></param>
    public void SetQuizInfo(FlowersGuess.TeamVsInfo info)
    {
        this.CurrentID = info.id;

        // Ratios come from the two sides' support totals, and index i belongs to side i.
        float[] ratio = FlowersGuess.GetProfitRatio(info.supportNum[0], info.supportNum[1]);
        for (int i = 0; i < singleInfo.Length; ++i) {
            if (singleInfo[i] == null) {
                continue;
            }

            this.singleInfo[i].Name = info.teamName[i];
            singleInfo[i].Desc = info.winCondition[i];
            singleInfo[i].Rate = ratio[i];
            singleInfo[i].Total = info.supportNum[i];
            // Once server time passes supportEndTime, the side hides its button and input and
            // shows the end label.
            this.singleInfo[i].EndSupport = GameData.GetServerTime() > info.supportEndTime;
        }

        if (this._labFlowersNum) {
            this._labFlowersNum.text = GameData.mainRole.FlowerAmount + string.Empty;
        }

        // The same end check decides whether the refresh countdown runs or stops at -100.
        this.ResetRefreshTimer(GameData.GetServerTime() > info.supportEndTime);
    }

    //刷新当前赛事，通常情况为向服务器请求一次
    private void ResetRefreshTimer(bool endSupport = false)
    {
        long maxRefresh = 300;
        long left = -100;
        if (!endSupport){
            // Server time is in milliseconds here. For example, 1,000,000 ms is 1000 s, 1000 % 300
            // = 100, and 300 - 100 + 5 = 205 s, so the refresh lands 5 s after the next 300 s
            // boundary. The result always falls between 6 and 305.
            left = maxRefresh - (GameData.GetServerTime() / 1000) % maxRefresh + 5;
        }
        this.LeftRefreshTimer = left;
    }

    private void OnEnable()
    {
        // Clicks are received only while the panel is visible; OnDisable unregisters.
        Sdk.TouchCenter.registerListener(this);
        this.UpdateRecordTime();
        this._recordSc.ResetPosition();
        for (int i = 0; i < singleInfo.Length; ++i) {
            // Both stake inputs are cleared each time the panel is shown.
            singleInfo[i].input.value = string.Empty;
        }

        // Starts the one-second tick after a one-second delay; OnDisable cancels it.
        this.InvokeRepeating("UpdateStakeTime", 1, 1);
    }

    private void OnDisable()
    {
        Sdk.TouchCenter.unRegisterListener(this);
        // Stopping the tick freezes the elapsed times and the countdown while the panel is hidden.
        if (this.IsInvoking("UpdateStakeTime")) {
            this.CancelInvoke("UpdateStakeTime");
        }
    }

    public bool OnMyPress(GameObject sender)
    {
        return false;
    }

    public bool OnMyClick(GameObject sender)
    {
        // Clicks are ignored, and reported as unhandled, while an earlier request is still waiting
        // for its reply.
        if (GameData.httpSender.NetNeedWaitResult())
        {
            return false;
        }

        Debug.Log("QuizPanelInfo: 点击按钮 " + sender.name);
        if (sender == this._btnClose) {
            this.Close();

            return true;
        }

        // Both support buttons share this name, so matching by reference picks the side.
        if (sender.name.Equals("Btn-support")) {
            for (int i = 0; i < singleInfo.Length; ++i) {
                if (singleInfo[i] == null) {
                    continue;
                }

                if (singleInfo[i].button == sender) {
                    ClickSupportTeam(i);
                    break;
                }
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// 显示当前页面
    /// </summary>
    public void Open()
    {
        // Activating first runs OnEnable. InitRecords then rebuilds the rows for whatever
        // CurrentID was last set.
        this.gameObject.SetActive(true);
        this.InitRecords();
    }

    /// <summary>
    /// 关闭页面
    /// </summary> 
    void Close()
    {
        this.gameObject.SetActive(false);
    }

    private void ClickSupportTeam(int whichTeam)
    {
        if (singleInfo[whichTeam] == null) {
            return;
        }

        string input = singleInfo[whichTeam].input.value;
        // An empty input shows alert 260.
        if (string.IsNullOrEmpty(input))
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(260), 1f);
            return;
        }

        int support = Sdk.Tools.str2int(input);
        // Accepted amounts run from 10 to 10000 inclusive; for example, 9 shows alert 261 and
        // 10001 shows alert 262.
        if(support < 10)
        {
           UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(261), 1f); 
           return;
        }

        if (support > 10000) {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(262), 1.0f);
            return;
        }

        // These values are stored before sending because both the reply handler and the
        // confirm-dialog path read them.
        CurrentTeam = whichTeam + 1;
        CurrentSupport = support;
        CurrentRate = singleInfo[whichTeam].Rate;

        // When the stake exceeds the flowers on hand, a dialog offers to cover the difference with
        // diamonds. Confirming sends the stake through _self using the values stored above.
        if (support > GameData.mainRole.FlowerAmount) {         // 身上的鲜花不足
            UI_Alert.ShowOperate("提示", "身上的鲜花不足，是否用等量的钻石来补？", new MyGameListener(_ACT_FlowerNotEnough_Sure, "确定"));
            return;
        }

        SendFlowerGuessStake();
    }

    void SendFlowerGuessStake()
    {
        short nPacketID = 2202;
        Sdk.DataOutputStream dataOutputStream = new Sdk.DataOutputStream();
        // Layout: packet id, server time, session id (empty string when null), match id, team as
        // one byte, flower amount. The reply arrives in callBack as act 2202.
        dataOutputStream.writeShort(nPacketID);
        dataOutputStream.writeLong(GameData.GetServerTime());
        dataOutputStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : "");
        dataOutputStream.writeInt(this.CurrentID);
        dataOutputStream.writeByte((byte)this.CurrentTeam);
        dataOutputStream.writeInt(this.CurrentSupport);

        string sendDebugInfo = "发送下注请求: " + this.CurrentID + " - " + this.CurrentTeam + " - " + this.CurrentSupport;
        Sdk.Print.printString(TAG + sendDebugInfo);
        GameData.httpSender.send(nPacketID, dataOutputStream.toByteArray(), this, sendDebugInfo, null, true, 4000);
    }

    void SendGetTotalStake(int eventID)
    {
        short nPacketID = 2204;
        Sdk.DataOutputStream dataOutputStream = new Sdk.DataOutputStream();
        // Same header as the stake packet, followed only by the match id; the reply arrives as act
        // 2204.
        dataOutputStream.writeShort(nPacketID);
        dataOutputStream.writeLong(GameData.GetServerTime());
        dataOutputStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : "");
        dataOutputStream.writeInt(eventID);

        string sendDebugInfo = "发送获取赛事的总下注数: " + eventID;
        Sdk.Print.printString(TAG + sendDebugInfo);
        GameData.httpSender.send(nPacketID, dataOutputStream.toByteArray(), this, sendDebugInfo, null, true, 4000);
    }

    /// <summary>
    /// The short listener overload does nothing.
    /// </summary>
    public void callBack(int act, int result, string strData) { }

    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
    {
        try
        {
            Sdk.Print.printString("QuizPanelInfo: 联网监听act=" + act + "(" + sendDebugInfo + ")," + "result=" + result + ",strData=" + strData);
            // On result 0, act 2204 parses the reply as JSON and act 2202 reads it as the new
            // coupon id. On result 1, strData is shown as an alert. Any other result is only
            // logged.
            if (result == 0)
            {
                if (act == 2204)
                {
                    this.GetTotalStakeRes(JSON.Load(strData));
                }
                else if (act == 2202)
                {
                    this.FlowerGuessStakeRes(Sdk.Tools.str2int(strData));
                }
            }
            else if (result == 1)
            {
                UI_Alert.ShowAlert(strData, 1f);
            }
        }
        catch(System.Exception e)
        {
            // Exceptions thrown by the handlers are logged here and not rethrown.
            Sdk.Print.printException(e);
        }
    }

    //获取当前赛事的总下注数
    void GetTotalStakeRes(JSONObject data)
    {
        // Replies for a match that is not cached are dropped.
        if (!FlowersGuess.dcTeamVsInfo.ContainsKey(this.CurrentID)) {
            return;
        }

        // Entries 0 and 1 are the totals for teams 1 and 2. SetQuizInfo then recomputes the ratios
        // and resets the countdown, which ends the wait at 0.
        FlowersGuess.dcTeamVsInfo[this.CurrentID].supportNum[0] = (int)data[0];
        FlowersGuess.dcTeamVsInfo[this.CurrentID].supportNum[1] = (int)data[1];

        this.SetQuizInfo(FlowersGuess.dcTeamVsInfo[this.CurrentID]);
    }

    //下注成功
    void FlowerGuessStakeRes(int id)
    {
        UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(263), 1f);

        // Flowers are deducted locally. For example, 30 flowers minus a 50 stake gives -20, so 20
        // diamonds are charged and flowers are set to 0.
        GameData.mainRole.FlowerAmount -= CurrentSupport;
        if (GameData.mainRole.FlowerAmount < 0)
        {
            //扣除钻石
            int spend = Mathf.Abs(GameData.mainRole.FlowerAmount);
            GameData.mainRole.AddDiamond(-1 * spend, 2202, 1, "鲜花竞猜下注", true);
            GameData.mainRole.FlowerAmount = 0;
        }

        // The chosen team's cached total is raised by the stake, and that side's label is updated.
        FlowersGuess.dcTeamVsInfo[this.CurrentID].supportNum[this.CurrentTeam - 1] += this.CurrentSupport;
        this.singleInfo[this.CurrentTeam - 1].Total = FlowersGuess.dcTeamVsInfo[this.CurrentID].supportNum[this.CurrentTeam - 1];
        // 用户鲜花数量
        if (this._labFlowersNum) {
            this._labFlowersNum.text = GameData.mainRole.FlowerAmount + string.Empty;
        }

        FlowersGuess.SupportCoupon coupon = new FlowersGuess.SupportCoupon();
        coupon.id = id;
        coupon.supportTime = GameData.GetServerTime();
        coupon.team = this.CurrentTeam;
        coupon.flower = this.CurrentSupport;
        coupon.gameid = this.CurrentID;
        coupon.award = false;
        // The odds recorded are the rate stored at click time, not a refreshed value.
        coupon.odds = this.CurrentRate;

        // Dictionary.Add throws if this id is already present. callBack then catches and logs it,
        // and the steps after this line do not run.
        FlowersGuess.dcSupportCoupon.Add(id, coupon);

        // A row is added only while the panel is visible; otherwise the next InitRecords shows the
        // new coupon.
        if (this.gameObject.activeSelf) {
            this.AddOneRecord(id, true);
        }

        if (stakeSucceed != null) {
            stakeSucceed(this.CurrentID);
        }
    }

    /// <summary>
    /// 单个队伍的押注信息
    /// </summary>
    private class SingleInfo
    {
        public UILabel name;    // 队伍名
        public UILabel desc;    // 获胜条件
        public UILabel rate;    // 当前获利比
        public UILabel total;   // 总鲜花数
 
        public UILabel end;     // 终止标签
        public UIInput input;   // 押注数量输入框
        public GameObject button;// 支持按钮

        /// <summary>
        /// Holds the numeric rate so ClickSupportTeam can read it back; the other setters only
        /// write to their labels.
        /// </summary>
        private float _rate;
        public string Name
        {
            set
            {
                if(this.name)
                {
                    this.name.text = value;
                }
            }
        }

        public string Desc
        {
            set
            {
                if(this.desc)
                {
                    this.desc.text = value;
                }
            }
        }

        public float Rate
        {
            get { return this._rate; }
            set
            {
                this._rate = value;
                if(this.rate)
                {
                    this.rate.text = "当前支持获利比 1:" + value;
                }
            }
        }

        public int Total
        {
            set
            {
                if (this.total)
                {
                    this.total.text = "总鲜花数 " + value;
                }
            }
        }

        /// <summary>
        /// 是否已截止押注
        /// </summary>
        private bool _endSupport;
        /// <summary>
        /// Setting true hides the button and input and shows the end label. All three must be
        /// assigned, as Awake does.
        /// </summary>
        public bool EndSupport
        {
            get { return this._endSupport; }
            set
            {
                this._endSupport = value;
                this.button.SetActive(!this._endSupport);
                this.input.gameObject.SetActive(!this._endSupport);
                this.end.enabled = this._endSupport;
            }
        }
    }

    /// <summary>
    /// Passed to the flower-shortage dialog; only the confirm action code triggers a send.
    /// </summary>
    class MyGameListener : GameListener
    {
        public MyGameListener(int act, string strData, object objEx = null)
            : base(act, strData, objEx)
        { }

        public override void callBack(int act, string strData, object objEx)
        {
            Sdk.Print.printString("QuizPanelInfo: 子类GameListener callBack act=" + act + ",strData=" + strData + ",objEx" + objEx);

            if (act == _ACT_FlowerNotEnough_Sure) {
                //可以使用钻石代替花
                QuizPanelInfo._self.SendFlowerGuessStake();
            }
        }
    }

    /// <summary>
    /// Signature of stakeSucceed; the argument is the match id.
    /// </summary>
    public delegate void StakeSucceed(int id);
}
