/*
 * Shows the family wage panel. It reads yesterday's family activity, derives a gold reward and an
 * exploit reward from it, and claims both with one server request. On first use OpenUI builds the
 * panel from its prefab, and Awake stores the instance in the static self, finds the labels and
 * fills them through Init; later opens only reactivate the object. IsAllowOpenUI is the gate
 * checked before opening. A click on the receive button sends action 1802, the five-argument
 * callBack credits the role and closes the panel, and DestroyUI clears self so the next open
 * rebuilds it.
 */
using UnityEngine;
using System;
using Sdk;

public class FamilyWelfare : FamilyState, NetListener, NetListenerEx, TouchListener
{
    private const string TAG = "FamilyWelfare: ";

    private UILabel _labActive;
    /// <summary>
    /// The setter also rewrites the activity label, with the number wrapped in colour markup; the
    /// label is skipped while Awake has not found it yet.
    /// </summary>
    public int FamilyActive
    {
        get { return _familyActive; }
        set
        {
            _familyActive = value;
            if (_labActive)
            {
                _labActive.text = "昨日家族活跃度为 [ffff00]" + _familyActive + "[-] 点";
            }
        }
    }
    private UILabel _labAwardLeft;
    /// <summary>
    /// Gold amount; the setter mirrors it onto the left award label as plain text.
    /// </summary>
    public int AwardLeft
    {
        get { return _awardLeft; }
        set
        {
            _awardLeft = value;
            if (_labAwardLeft)
            {
                _labAwardLeft.text = _awardLeft + string.Empty;
            }
        }
    }
    private UILabel _labAwardRight;
    /// <summary>
    /// Exploit amount; the setter mirrors it onto the right award label.
    /// </summary>
    public int AwardRight
    {
        get { return _awardRight; }
        set
        {
            _awardRight = value;
            if (_labAwardRight)
            {
                _labAwardRight.text = _awardRight + string.Empty;
            }
        }
    }

    private int _familyActive;
    private int _awardLeft;
    private int _awardRight;
    private GameObject _objBtnReceive;

    private static FamilyWelfare self = null;
    public FamilyWelfare GetInstance()
    {
        return self;
    }
    /// <summary>
    /// When self is null, the prefab is instantiated under the UI root, and its Awake sets self
    /// before UISet runs; otherwise the existing panel is just shown again.
    /// </summary>
    public static UI OpenUI(int id, UI preUI = null, object objEx = null)
    {
        if (self == null) //界面初始化
        {
            GameObject obj = UIManager.MakeUI("UI/Prefabs/Panel-FamilyWelfare", GameRoot.root_AllUI);
            obj.name = "Panel-FamilyWelfare";
        }
        else
        {
            self.gameObject.SetActive(true);
        }

        UIManager.UISet(id, self, preUI);
        return self;
    }

    /// <summary>
    /// Checks run in order and the first one that fails returns its message: the family module must
    /// be open, yesterday's activity must be non-zero, and the wage must not be claimed today; only
    /// when all three pass does it return string.Empty.
    /// </summary>
    public static string IsAllowOpenUI(int id, object objEx)
    {
        string str = GameData.mainRole.Family.CheckMouldIsOpen((int)FamilyState.FunctionEnum.FE_WELFARE);
        if (str != null)
        {
            return str;
        }

        if (GameData.mainRole.FamilyLiveness_Before == 0)
        {
            return "无工资可领取";
        }

        if (GameData.mainRole.IsGetFamilyWeal)
        {
            return "今日工资已领取";
        }

        return string.Empty;
    }

    /// <summary>
    /// Clearing self makes the next OpenUI create a fresh panel and lets MyGameListener see that
    /// the panel is gone.
    /// </summary>
    public override void DestroyUI()
    {
        base.DestroyUI();
        self = null;
    }

    /// <summary>
    /// The lookups need Content to hold Btn-receive, Lab-active and AwardLeft/AwardRight, each of
    /// the last two with a Lab-award; Init runs last so the setters can write to the labels found
    /// here.
    /// </summary>
    private void Awake()
    {
        self = this;

        GameObject objContent = Tools.findObjInChild(gameObject, "Content");

        _objBtnReceive = Tools.findObjInChild(objContent, "Btn-receive");
        _labActive = Tools.findObjInChild(objContent, "Lab-active").GetComponent<UILabel>();

        GameObject obj=Tools.findObjInChild(objContent, "AwardLeft");
        _labAwardLeft = Tools.findObjInChild(obj, "Lab-award").GetComponent<UILabel>();
        obj = Tools.findObjInChild(objContent, "AwardRight");
        _labAwardRight = Tools.findObjInChild(obj, "Lab-award").GetComponent<UILabel>();

        Init();
    }

    /// <summary>
    /// Both rewards scale with activity and the skill rate, truncated to int: activity 30 with rate
    /// 0.5 gives 30*200*1.5 = 9000 gold and 30*8*1.5 = 360 exploit.
    /// </summary>
    private void Init()
    {
        FamilyActive = GameData.mainRole.FamilyLiveness_Before;
        float rate = s_family.GetSkillEffectRate(Family.FamilySkillType.FST_MAMMOM);
        AwardLeft = (int)(FamilyActive * 200*(1f+rate));
        AwardRight = (int)(FamilyActive * 8*(1f+rate));
    }

    /// <summary>
    /// Touch listening follows visibility, so a hidden panel receives no clicks.
    /// </summary>
    private void OnEnable() { TouchCenter.registerListener(this); }
    private void OnDisable() { TouchCenter.unRegisterListener(this); }

    // implements TouchListener

    public bool OnMyPress(GameObject gameObject)
    {
        return false;
    }

    /// <summary>
    /// Clicks are dropped while a request still waits for its result, so the button cannot send a
    /// second claim before the first reply.
    /// </summary>
    public bool OnMyClick(GameObject sender)
    {
        if (GameData.httpSender.NetNeedWaitResult())
        {
            return false;
        }

        Print.printString("家族界面上点击的名称=" + sender.name);
        if (sender == _objBtnReceive)
        {
            SendGetFamilyWelfare();
            return true;
        }
        return false;
    }
    /// <summary>
    /// 申请领取奖励
    /// </summary>
    private void SendGetFamilyWelfare()
    {
        // The request carries action 1802, the server time and the session id, with an empty
        // string when no session is set.
        short act = 1802;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        string sendDebugInfo = "发送领取家族工资！";
        Print.printString(TAG + sendDebugInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, null, true, 4000L);
    }

    // implements NetListener

    public void callBack(int act, int result, string strData)
    {

    }
    /// <summary>
    /// Result 0 for action 1802 credits the rewards shown on the panel, marks today's wage as
    /// claimed, advances the daily and assistant progress and closes the panel. Result 1 shows the
    /// server's text as an alert, other results do nothing, and any exception is only logged.
    /// </summary>
    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
    {
        try
        {
            Print.printString(TAG + "联网监听" + "act=" + act + "(" + sendDebugInfo + ")," + "result=" + result + ",strData=" + strData);

            if (result == 0)//可以领取
            {
                if (act == 1802)//领取家族工资
                {
                    UI_Alert.ShowInfo("工资", "恭喜您获得 " + AwardLeft + " 金币, " + AwardRight + " 功勋！",
                        new MyGameListener(0, "确定"), 0);
                    GameData.mainRole.IsGetFamilyWeal = true;
                    GameData.mainRole.FamilyExploit += this.AwardRight;
                    GameData.mainRole.AddMoney(AwardLeft, 1802, 1, "家族工资领取");
                    GameData.mainRole.AddCurScheduleByID((int)DailyLilved.EM_FAMILY, 1);
                    Assistant.AddAssistantTaskProgress(GameData.mainRole, Assistant.TypeModule_Assistant.TypeModule_Active, 17, 1);
                    DestroyUI();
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
    /// Listener for the reward alert: when it fires with act 0 and the panel still exists, it
    /// closes the panel.
    /// </summary>
    class MyGameListener : GameListener
    {
        public MyGameListener(int act, string strData, object objEx = null) : base(act, strData, objEx) { }

        public override void callBack(int act, string strData, object objEx)
        {
            if (FamilyWelfare.self && act == 0)
            {
                self.DestroyUI();
            }
        }
    }
}
