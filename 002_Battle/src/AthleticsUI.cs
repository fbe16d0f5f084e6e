/*
 * Drives the arena panel. OpenUI instantiates the prefab, whose Awake caches the child widgets and
 * sets the singleton _self; Start fills the point labels, works out the entry conditions in
 * SetAthletics and starts the match countdown in SetAthleticsMatchTime. OnMyClick either opens
 * other UIs or sends one of three requests (2758 join, 2751 match, 2752 cancel), and the
 * five-argument callBack switches the matching panel between idle and waiting on success. A 751
 * push, handled by MyPushListener, stores the match number and start time, sets _testIsStartMatch
 * and refreshes the open panel. When the countdown ends, MyGameListener clears the timer and hides
 * the matching panel, and Update redraws the remaining and elapsed times each frame.
 */
using UnityEngine;
using Sdk;
/// <summary>
/// 排行_竞技场
/// </summary>
public class AthleticsUI : UI, NetListener, NetListenerEx, TouchListener
{
    #region(变量)

    /// <summary>
    /// Prefix for the debug prints of the three send methods and of the network callback.
    /// </summary>
    const string TAG = "AthleticsUI:";

    /// <summary>
    /// Set in Awake and cleared in DestroyUI; static helpers and the nested listeners reach the
    /// live panel through it and check it before use.
    /// </summary>
    private static AthleticsUI _self;

    /// <summary>
    /// 竞技点数
    /// </summary>
    UILabel _TopLab_1;

    /// <summary>
    /// 历史最高竞技点数
    /// </summary>
    UILabel _TopLab_2;

    /// <summary>
    /// 历史最高排名
    /// </summary>
    UILabel _TopLab_3;

    /// <summary>
    /// 左(头顶条件)
    /// </summary>
    public GameObject _tf_HeadUI;

    /// <summary>
    /// 联网对战
    /// </summary>
    public GameObject _tf_MatchBattle;

    /// <summary>
    /// 关闭
    /// </summary>
    GameObject _btn_Close;

    /// <summary>
    /// 进入_右(排行)
    /// </summary>
    GameObject _iBtn_Rank;

    /// <summary>
    /// 进入 左
    /// </summary>
    GameObject _iBtn_EnterLeft;

    /// <summary>
    /// 进入_右(对战)
    /// </summary>
    GameObject _iBtn_EnterRight;

    /// <summary>
    /// 确认
    /// </summary>
    GameObject _iBtn_Ok;

    /// <summary>
    /// 取消
    /// </summary>
    GameObject _iBtn_Canel;

    /// <summary>
    /// 玩法介绍
    /// </summary>
    UILabel _Lab_Explain;

    /// <summary>
    /// 条件1 角色等级
    /// </summary>
    UISprite _spr_2;

    /// <summary>
    /// 条件2 队伍人数
    /// </summary>
    UISprite _spr_3;

    /// <summary>
    /// 条件3 参加次数
    /// </summary>
    UISprite _spr_4;

    /// <summary>
    /// 角色等级
    /// </summary>
    UILabel _labLv_2;

    /// <summary>
    /// 队伍人数不能超过
    /// </summary>
    UILabel _labTeam_3;

    /// <summary>
    /// 参加次数
    /// </summary>
    UILabel _labCount_4;

    /// <summary>
    /// 匹配时间过长
    /// </summary>
    GameObject _spr_Alert;

    /// <summary>
    /// 匹配文字
    /// </summary>
    UILabel _lab_5;

    /// <summary>
    /// 匹配时间
    /// </summary>
    UILabel _lab_Time_5;

    /// <summary>
    /// Hidden while a match request is waiting (2751 success) and shown again after a cancel (2752
    /// success).
    /// </summary>
    GameObject _btn_CloseMatchBattleUI;

    /// <summary>
    /// True only when the current arena is Type 0 and both the level and team-size checks pass; if
    /// no Type 0 arena is found, SetAthletics leaves it at its earlier value. It decides whether
    /// OpenMatchUI shows Ok or a Cancel relabelled as close, and whether Cancel hides the panel or
    /// sends 2752.
    /// </summary>
    private bool _isHaveMatch;

    /// <summary>
    /// Recomputed in SetAthletics from the server time; null means no arena now, which the right
    /// enter button reports with an alert.
    /// </summary>
    public static Athletics _athletics;

    /// <summary>
    /// Set by the 751 push; lets the right enter button skip the GetAlertstr2 check until both time
    /// windows in OnMyClick have run out, at which point it is cleared.
    /// </summary>
    public static bool _testIsStartMatch;

    public AthleticsUI() {
    }

    /// <summary>
    /// 匹配开始时间
    /// </summary>
    long _start_matchTime = -1;

    /// <summary>
    /// 匹配战最大时间
    /// </summary>
    int _match_MaxTime = 30;

    /// <summary>
    /// Created once in SetAthleticsMatchTime and reset on later calls; MyGameListener removes it
    /// and sets it to null when it fires, after which Update shows the ended text.
    /// </summary>
    private MyTimeManager.MyTime _athleticsMatch_MyTime;

    /// <summary>
    /// Shows the remaining countdown of the match event, written by Update.
    /// </summary>
    UILabel _lab_MatchTime;
    #endregion
    #region(竞技场规则设置)
    /// <summary>
    /// 竞技场入场等级  
    /// </summary>
    int _roleLv = 1;
    /// <summary>
    /// 竞技场入场次数  
    /// </summary>
    int _joinCount = 2;


    #endregion
    /// <summary>
    /// When no live instance exists, the new prefab's Awake is what fills _self, which is then
    /// passed to UISet and returned; an existing instance is only shown again.
    /// </summary>
    public static UI OpenUI(int id, UI preUI = null, object objEx = null)
    {
        if (_self == null || _self.gameObject == null)
        {
            GameObject prefab = UIManager.MakeUI("UI/Prefabs/Panel-AthleticsUI", GameRoot.root_AllUI);
            prefab.name = "Panel-AthleticsUI";
            Sdk.Tools.setLayerRecursively(prefab, 23);
        }
        else
        {
            _self.ShowUI();
        }
        // The camera is hidden on both paths; DestroyUI shows it again.
        Globals.HideMainCamera();//隐藏主城摄像机
        UIManager.UISet(id, _self, preUI);
        return _self;
    }

    public override void ShowUI()
    {
        // Every show hides the main camera, keeping it paired with ShowMainCamera in DestroyUI.
        Globals.HideMainCamera();//隐藏主城摄像机
        base.ShowUI();
    }

    #region (Mono系列)
    // Use this for initialization
    void Awake()
    {
        // Widgets are looked up by fixed child names; a name missing from the prefab makes the
        // chained transform.Find(...).GetComponent calls throw here.
        _self = this;
        _tf_HeadUI = Sdk.Tools.findObjInChild(gameObject, "TF-HeadUI");
        GameObject obj = Sdk.Tools.findObjInChild(_tf_HeadUI, "TF-Top");
        _TopLab_1 = Sdk.Tools.findObjInChild(Sdk.Tools.findObjInChild(obj, "TF-2"), "Lab-Value").GetComponent<UILabel>();
        _TopLab_2 = Sdk.Tools.findObjInChild(Sdk.Tools.findObjInChild(obj, "TF-3"), "Lab-Value").GetComponent<UILabel>();
        _TopLab_3 = Sdk.Tools.findObjInChild(Sdk.Tools.findObjInChild(obj, "TF-4"), "Lab-Value").GetComponent<UILabel>();
        GameObject obj_left = Sdk.Tools.findObjInChild(_tf_HeadUI, "TF-Left");
        GameObject obj_right = Sdk.Tools.findObjInChild(_tf_HeadUI, "TF-Right");

        _Lab_Explain = obj_right.transform.Find("Lab-Explain").GetComponent<UILabel>();
        // Close and Rank buttons live under TF-Top, not under the left or right parts.
        _btn_Close = Sdk.Tools.findObjInChild(obj, "Btn-Close");
        _iBtn_Rank = Sdk.Tools.findObjInChild(obj, "IBtn-Rank");
        _iBtn_EnterLeft = Sdk.Tools.findObjInChild(obj_left, "IBtn-EnterLeft");
        _iBtn_EnterRight = Sdk.Tools.findObjInChild(obj_right, "IBtn-EnterRight");
        _tf_MatchBattle = Sdk.Tools.findObjInChild(gameObject, "TF-MatchBattle");
        _iBtn_Ok = Sdk.Tools.findObjInChild(_tf_MatchBattle, "IBtn-Ok");
        _iBtn_Canel = Sdk.Tools.findObjInChild(_tf_MatchBattle, "IBtn-Canel");
        _spr_2 = _tf_MatchBattle.transform.Find("Spr-2").GetComponent<UISprite>();
        _labLv_2 = _spr_2.transform.Find("Lab-1").GetComponent<UILabel>();
        _spr_3 = _tf_MatchBattle.transform.Find("Spr-3").GetComponent<UISprite>();
        _labTeam_3 = _spr_3.transform.Find("Lab-1").GetComponent<UILabel>();
        _spr_4 = _tf_MatchBattle.transform.Find("Spr-4").GetComponent<UISprite>();
        _labCount_4 = _spr_4.transform.Find("Lab-1").GetComponent<UILabel>();
        Transform trans_5 = _tf_MatchBattle.transform.Find("Spr-5");
        _lab_Time_5 = trans_5.Find("Lab-Time").GetComponent<UILabel>();
        _lab_5 = trans_5.Find("Lab-1").GetComponent<UILabel>();
        _spr_Alert = _tf_MatchBattle.transform.Find("Spr-Alert").gameObject;
        _btn_CloseMatchBattleUI = _tf_MatchBattle.transform.Find("Btn-CloseMatchBattleUI").gameObject;
        _lab_MatchTime = _tf_MatchBattle.transform.Find("Lab-MatchTime").GetComponent<UILabel>();

    }

    // Use this for initialization
    void Start()
    {
        // Registering lets TouchCenter route clicks to OnMyClick; the matching panel starts with
        // Ok shown and Cancel hidden.
        TouchCenter.registerListener(this);
        _iBtn_Ok.SetActive(true);
        _iBtn_Canel.SetActive(false);

        // Must run before any click, since OnMyClick and OpenMatchUI read _athletics and
        // _isHaveMatch.
        SetAthletics();
        //显示信息
        _TopLab_1.text = GameData.mainRole.AthleticsPoint + "";
        _TopLab_2.text = GameData.mainRole.AthleticsHighScore + "";
        //显示玩法介绍
        _Lab_Explain.text = Athletics.AthleticsInfo();
        SetAthleticsMatchTime();
    }

    public static AthleticsUI GetInstance()
    {
        return _self;
    }

    /// <summary>
    /// 显示主体信息
    /// </summary>
    /// <param name="isShow"></param>
    public static void ShowHideObj(bool isShow)
    {
        // The null check lets callers use it even when the panel is closed.
        if (null != _self)
        {
            _self._tf_HeadUI.SetActive(isShow);
        }
    }


    /// <summary>
    /// Closes the random-arena child UI if it is open, shows the main camera again and clears _self
    /// so the next OpenUI builds a new prefab.
    /// </summary>
    public override void DestroyUI()
    {
        if (AthleticsRandomUI.GetInstance() != null)
        {
            AthleticsRandomUI.GetInstance().CloseAndDestroyUI();
        }
        Globals.ShowMainCamera();//显示主城摄像机
        base.DestroyUI();
        _self = null;
    }

    /// <summary>
    /// 设置竞技匹配赛倒计时
    /// </summary>
    void SetAthleticsMatchTime()
    {
        // Nothing happens until a match start time has been recorded, e.g. by the 751 push.
        if (GameData.mainRole.AthleticsMatchNumTime > 0)
        {
            // Remaining ms = match duration in seconds for the current match number × 1000 + start
            // ms − now; e.g. 600 s, start 1,000,000, now 1,300,000 gives 300,000 ms.
            long last_time = Athletics.GetMatchLastTimesByNum(GameData.mainRole.AthleticsMatchNum) * 1000
                + GameData.mainRole.AthleticsMatchNumTime - GameData.GetServerTime();
            if (last_time > 0)
            {
                if (_athleticsMatch_MyTime == null)
                {
                    // Whole seconds plus one, so any remainder still counts: 300,000 ms gives 301,
                    // 999 ms gives 1. The listener's text is the key MyGameListener.callBack
                    // compares against, so both must match.
                    _athleticsMatch_MyTime = new MyTimeManager.MyTime(last_time / 1000 + 1, new MyGameListener(1, "竞技匹配赛倒计时", this), 1);
                    MyTimeManager.GetInstance().AddTime(_athleticsMatch_MyTime);
                }
                else
                {
                    // A later call, e.g. after another 751 push, resets the existing timer instead
                    // of adding a second one.
                    _athleticsMatch_MyTime.SetMyTime(last_time / 1000 + 1, 1);
                }
            }
        }
    }

    /// <summary>
    /// 设置右边条件
    /// </summary>
    void SetAthletics()
    {
        // Only a Type 0 arena gets the level and team-size checks; slot11 marks a passed condition
        // and slot13 a failed one.
        _athletics = Athletics.GetAthleticsByTime(GameData.GetServerDateTime().Ticks, GameData.mainRole);
        if (_athletics != null && _athletics.Type == 0)
        {
            _isHaveMatch = true;
            if (GameData.mainRole.Lv >= _roleLv)
            {
                _spr_2.spriteName = "menubg_slot11";
            }
            else
            {
                _spr_2.spriteName = "menubg_slot13";
                _isHaveMatch = false;
            }
            string roleLvInfo = "主角等级达到" + _roleLv + "级";

            // Pads the text to the length 2 × 18 = 36 with the "---" filler so the condition lines
            // line up.
            string roleLvtxt = GameTools.GetEqualLengthStr(roleLvInfo, 2 * 18, "---");
            _labLv_2.text = roleLvtxt;
            // No team or no member list counts as one player.
            int current_team_count = 1;
            if (GameData.mainRole.SelfTeam != null && GameData.mainRole.SelfTeam.TeamMembers != null)
            {
                current_team_count = GameData.mainRole.SelfTeam.TeamMembers.Count;
            }
            string strTeamRule = string.Empty;
            // MatchRoleLimitArr holds the lower and upper team size. Equal bounds print one count
            // (1 is worded as solo or no team), otherwise a range; e.g. [2,3] with a solo player
            // fails and clears _isHaveMatch.
            if (_athletics.MatchRoleLimitArr[0] == _athletics.MatchRoleLimitArr[1])
            {
                if (_athletics.MatchRoleLimitArr[0] == 1)
                {
                    strTeamRule = "队伍人数要求1人或没有队伍";
                }
                else
                {
                    strTeamRule = "队伍人数要求" + _athletics.MatchRoleLimitArr[0] + "人";
                }
            }
            else
            {
                strTeamRule = "队伍人数要求" + _athletics.MatchRoleLimitArr[0] + "到" + _athletics.MatchRoleLimitArr[1] + "人";
            }
            strTeamRule = GameTools.GetEqualLengthStr(strTeamRule, 2 * 18, "---");
            _labTeam_3.text = strTeamRule;
            if (_athletics.MatchRoleLimitArr[0] <= current_team_count && current_team_count <= _athletics.MatchRoleLimitArr[1])
            {
                _spr_3.spriteName = "menubg_slot11";
            }
            else
            {
                _spr_3.spriteName = "menubg_slot13";
                _isHaveMatch = false;
            }
        }
    }

    void Update()
    {

        // Both labels are only updated while the matching panel is visible.
        if (_tf_MatchBattle.activeSelf)
        {
            if (_athleticsMatch_MyTime != null)
            {
                _lab_MatchTime.text = _athleticsMatch_MyTime.GetTimeStr(0);
            }
            else
            {
                _lab_MatchTime.text = "活动结束";
            }
            // _start_matchTime is -1 until a 2751 request succeeds, and OpenMatchUI sets it back
            // to -1.
            if (_start_matchTime >= 0 && _lab_Time_5.gameObject.activeSelf)
            {
                _lab_Time_5.text = Tools.getTimeStr4(GameData.GetServerTime() - _start_matchTime);
                // Elapsed ms is divided by 1000 and compared with 30 s: 31,500 ms gives 31 and
                // shows the alert, 30,999 gives 30 and does not. The alert is cleared on the next
                // 2751 success.
                if (!_spr_Alert.activeSelf && (GameData.GetServerTime() - _start_matchTime) / 1000 > _match_MaxTime)
                {
                    //时间已经大于匹配战最大时间
                    _spr_Alert.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// 按钮点击事件
    /// </summary>
    /// <param name="sender"></param>
    /// <returns></returns>
    public bool OnMyClick(GameObject sender)
    {
        // While a request is still waiting for its result, every click is ignored.
        if (GameData.httpSender.NetNeedWaitResult())
        {
            return false;
        }
        //如果点击的按钮是关闭，那么执行
        if (sender == _btn_Close)
        {
            DestroyUI();
        }
        else if (sender == _iBtn_EnterLeft)
        {
            SendJoin();
        }
        else if (sender == _iBtn_EnterRight)
        {
            if (_athletics != null)
            {
                // Remaining match window = start + MatchLastTime s − now. Once it is negative, the
                // king window AthleticsKingTime + (prepare + battle) × 3 s is used instead; e.g.
                // 60 and 120 s give 540,000 ms after the king time.
                long left_time = GameData.mainRole.AthleticsMatchNumTime + _athletics.MatchLastTime * 1000 - GameData.GetServerTime();
                if (left_time < 0)
                {
                    left_time = GameData.mainRole.AthleticsKingTime +
                        (_athletics.KingPrepareTime + _athletics.KingBattleTime) * 3 * 1000 - GameData.GetServerTime();
                }
                if (left_time < 0)
                {
                    _testIsStartMatch = false;
                }
                // A flagged, still-running event opens straight away; otherwise the checks below
                // decide.
                if (_testIsStartMatch)
                {
                    if (_athletics.Type == 0)
                    {
                        OpenMatchUI();
                    }
                    else
                    {
                        AthleticsKingUI.OpenUI(0, null, null);
                        _tf_HeadUI.SetActive(false);
                    }
                    return true;
                }
            }
            if (_athletics == null)
            {
                UI_Alert.ShowAlert(Athletics.GetAlertstr(GameData.GetServerDateTime().Ticks), 1f);
                return true;
            }
            // A non-empty text from GetAlertstr2 blocks entry and is shown as the alert.
            string str = _athletics.GetAlertstr2();
            if (str.Length > 0)
            {
                UI_Alert.ShowAlert(str, 1f);
                return true;
            }
            // Type 0 opens the matching panel here; any other type opens the king UI and hides the
            // head part.
            if (_athletics.Type == 0)
            {
                OpenMatchUI();
            }
            else
            {
                AthleticsKingUI.OpenUI(0, null, null);
                _tf_HeadUI.SetActive(false);
            }
            return true;
        }
        else if (sender == _iBtn_Ok)
        {
            SendMatchTo();
            return true;
        }
        else if (sender == _iBtn_Canel)
        {
            // When the conditions fail, this button acts as close (OpenMatchUI relabels it); only
            // with _isHaveMatch does it send 2752.
            if (!_isHaveMatch)
            {
                _tf_MatchBattle.SetActive(false);
            }
            else
            {
                SendMatchCancel();

            }
            return true;
        }
        else if (sender == _iBtn_Rank)
        {
            // 907 is used both for the unlock check and as the RankUI id; a non-empty tip means
            // the feature is locked.
            string strTip = FunctionModule.CheckFunctionOpen(GameData.mainRole, 907);
            if (!string.IsNullOrEmpty(strTip))
            {
                UI_Alert.ShowAlert(strTip, 1f);
            }
            else
            {
                // Passes the rank state and this panel to RankUI.
                RankUI.OpenUI(907, null, new object[] { RankUI.RankState.RankDp, this });
            }
            return true;
        }
        else if (sender == _btn_CloseMatchBattleUI)
        {
            _tf_MatchBattle.SetActive(false);
            return true;
        }
        // Reached by unknown senders and also by the close and left-enter branches, which return
        // false after acting.
        return false;
    }
    /// <summary>
    /// 实现长按
    /// </summary>
    /// <param name="sender"></param>
    /// <returns></returns>
    public bool OnMyPress(GameObject sender)
    {
        return false;
    }



    /// <summary>
    /// 唤醒
    /// </summary>
    public void Wake()
    {
        // Restores the panel: registers for touches again, shows it and sets GameData.stateUI to
        // this UI's id.
        TouchCenter.registerListener(this);//重新注册监听
        _self.gameObject.SetActive(true);//开启该ui
        GameData.stateUI = Id;
    }

    /// <summary>
    /// 开启匹配ui
    /// </summary>
    void OpenMatchUI()
    {
        // Clears the previous wait so old elapsed time is not shown.
        _start_matchTime = -1;
        _lab_Time_5.gameObject.SetActive(false);
        _lab_5.gameObject.SetActive(false);
        _tf_MatchBattle.SetActive(true);
        // Failed conditions show alert 35 and leave only Cancel, labelled as close.
        if (!_isHaveMatch)
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(35), 1f);
            _iBtn_Canel.SetActive(true);
            _iBtn_Ok.SetActive(false);
            _iBtn_Canel.transform.Find("Label").GetComponent<UILabel>().text = "关闭";
        }
        else
        {
            _iBtn_Ok.SetActive(true);
            _iBtn_Canel.SetActive(false);
            _iBtn_Canel.transform.Find("Label").GetComponent<UILabel>().text = "取消";
        }
    }


    /// <summary>
    /// 请求加入
    /// </summary>
    void SendJoin()
    {
        // All three send methods write the same packet (act as short, server time as long, session
        // id as UTF, empty if null) and register this panel for the reply; only the act code and
        // debug text differ.
        short act = 2758;//请求
        DataOutputStream dataOut = new DataOutputStream();
        dataOut.writeShort(act);
        dataOut.writeLong(GameData.GetServerTime());//系统时间戳
        dataOut.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        string strSendDebugInfo = "自由战-加入竞技场";
        Print.printString(TAG + "SendJoin() " + strSendDebugInfo);
        GameData.httpSender.send(act, dataOut.toByteArray(), this, string.Empty, null, true, 4000);
    }

    /// <summary>
    /// 发送匹配申请
    /// 2751	发送竞技场匹配战申请匹配
    /// 2752	发送竞技场匹配战取消
    /// 751  开始匹配
    /// 753  竞技匹配赛匹配失败
    /// 754  竞技匹配赛入场失败
    /// </summary>
    void SendMatchTo()
    {
        // On success, callBack switches the panel into the waiting state.
        short act = 2751;//请求
        DataOutputStream dataOut = new DataOutputStream();
        dataOut.writeShort(act);
        dataOut.writeLong(GameData.GetServerTime());//系统时间戳
        dataOut.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        string strSendDebugInfo = "发送竞技场匹配战申请匹配";
        Print.printString(TAG + "SendMatchTo() " + strSendDebugInfo);
        GameData.httpSender.send(act, dataOut.toByteArray(), this, string.Empty, null, true, 4000);
    }

    /// <summary>
    /// 取消匹配
    /// </summary>
    void SendMatchCancel()
    {
        // On success, callBack returns the panel to the idle state.
        short act = 2752;//请求
        DataOutputStream dataOut = new DataOutputStream();
        dataOut.writeShort(act);
        dataOut.writeLong(GameData.GetServerTime());//系统时间戳
        dataOut.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        string strSendDebugInfo = "发送竞技场匹配战取消";
        Print.printString(TAG + "SendMatchCancel() " + strSendDebugInfo);
        GameData.httpSender.send(act, dataOut.toByteArray(), this, string.Empty, null, true, 4000);
    }

    #endregion
    #region(接收数据)
    /// <summary>
    /// Left empty; replies come through the five-argument overload.
    /// </summary>
    public void callBack(int act, int result, string strData)
    {
    }

    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
    {
        try
        {
            Print.printString(TAG + "联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);
            // Only SUCESS and FAIL results are handled; any other result is ignored.
            if (result == (int)ProjectGlobals.HttpResult.SUCESS)
            {
                // Match request accepted: Cancel replaces Ok, the close button and alert are
                // hidden, and the start time is recorded so Update shows the elapsed wait.
                if (act == 2751)
                {
                    _iBtn_Canel.SetActive(true);
                    _iBtn_Ok.SetActive(false);
                    _spr_Alert.SetActive(false);
                    _btn_CloseMatchBattleUI.SetActive(false);
                    _start_matchTime = GameData.GetServerTime();
                    _lab_Time_5.gameObject.SetActive(true);
                    _lab_5.gameObject.SetActive(true);
                }
                else if (act == 2752)
                {
                    // Cancel accepted: the reverse of the 2751 case, hiding the wait labels.
                    _iBtn_Canel.SetActive(false);
                    _iBtn_Ok.SetActive(true);
                    _btn_CloseMatchBattleUI.SetActive(true);
                    _lab_Time_5.gameObject.SetActive(false);
                    _lab_5.gameObject.SetActive(false);
                }
                else if (act == 2758)
                {
                    // Joined: opens the random-arena UI and hides the head part.
                    AthleticsRandomUI.OpenUI(0, null, null);
                    _tf_HeadUI.SetActive(false);
                }

            }
            else if (result == (int)ProjectGlobals.HttpResult.FAIL)
            {
                //已经加入过一次竞技场了
                if (act == 2758 && "已加入竞技场".Equals(strData))
                {
                    // A failure whose data is the already-joined text is treated the same as a
                    // successful join.
                    AthleticsRandomUI.OpenUI(0, null, null);
                    _tf_HeadUI.SetActive(false);
                }
            }
        }
        catch (System.Exception e)
        {
            // Any exception is logged and swallowed, so a failed update leaves the panel as it
            // was.
            Print.printString("异常=" + e.StackTrace);
        }
    }
    #endregion
    #region()

    /// <summary>
    /// 战斗结束设置信息
    /// </summary>
    public static void BattleOverSetAthletics()
    {
        // No-op when the panel is closed; otherwise refreshes both point labels and hides the
        // matching panel.
        if (_self != null)
        {
            //显示信息
            _self._TopLab_1.text = GameData.mainRole.AthleticsPoint + "";
            _self._TopLab_2.text = GameData.mainRole.AthleticsHighScore + "";
            GetInstance()._tf_MatchBattle.SetActive(false);
        }
    }
    #endregion

    /// <summary>
    /// Handles three push acts and returns true for them; for any other act, or on an exception, it
    /// returns false. Acts 753 and 754 only show alerts 36 and 37.
    /// </summary>
    public class MyPushListener : PushListener
    {
        public MyPushListener()
		{
		}

		public override bool PushResultDo(ref PushListener.PushResult pushResult)
		{
			try
			{
				if (pushResult.act == 751)
				{
					// The push data is the match number; the start time is taken from the client's
					// server clock.
					GameData.mainRole.AthleticsMatchNum = Tools.str2int(pushResult.strData);
					GameData.mainRole.AthleticsMatchNumTime = GameData.GetServerTime();
					AthleticsUI._testIsStartMatch = true;
					if (AthleticsUI._self != null)
					{
						// SetAthletics runs first so the conditions match the current arena, then
						// the countdown is created or reset.
						AthleticsUI._self.SetAthletics();
						AthleticsUI._self.SetAthleticsMatchTime();
                    }
                    return true;
                }
                else if (pushResult.act == 753)
                {
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(36), 1f);
                    return true;
                }
                else if (pushResult.act == 754)
                {
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(37), 1f);
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                Print.printException(ex);
            }
            return false;
        }
    }

    public class MyGameListener : GameListener
    {
        public MyGameListener(int act = 0, string strData = "", object objEx = null)
            : base(act, strData, objEx)
        {
        }

        public override void callBack(int act, string strData, object objEx)
        {
            // Acts only for the countdown key and a live panel; nulling the field makes Update
            // show the ended text and lets the next SetAthleticsMatchTime create a fresh timer.
            if (strData.Equals("竞技匹配赛倒计时") && AthleticsUI._self)
            {
                MyTimeManager.GetInstance().RemoveTime(AthleticsUI._self._athleticsMatch_MyTime);
                AthleticsUI._self._athleticsMatch_MyTime = null;
                AthleticsUI._self._tf_MatchBattle.SetActive(false);
                UI_Alert.ShowAlert("竞技匹配赛结束！", 1f);
            }
        }
    }
}
