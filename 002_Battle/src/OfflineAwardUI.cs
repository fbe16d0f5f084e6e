/*
 * Lets the player claim experience earned while offline. SetBaseData must fill the static
 * offlineAward array from server JSON before the panel opens. Awake reads index 0 as the
 * experience amount and index 1 as the offline time, and IsAllowOpenUI refuses to open unless
 * index 0 is positive. Pressing the receive button sends request 2951. On a success reply the
 * experience is added to the main role and the panel closes, and DestroyUI drops the stored award
 * so IsAllowOpenUI rejects reopening until new data arrives.
 */
using System;
using UnityEngine;
using Sdk;
using TinyJSON;

/// <summary>
/// 离线奖励界面
/// </summary>
public class OfflineAwardUI : UI, NetListener, NetListenerEx, TouchListener
{
    private const string TAG = "OfflineAwardUI：";

    private static OfflineAwardUI self;

    /// <summary>接收 ImageButton</summary>
    private UIImageButton Img_receive;
    /// <summary>经验</summary>
    private UILabel lab_ExpValue;
    /// <summary>离线时间</summary>
    private UILabel lab_offlineTime;
    /// <summary>Vip下限加成文本</summary>
    private UILabel lab_VIP;
    /// <summary>进度百分比</summary>
    private UILabel lab_Efficiency;

    /// <summary>存的是[奖励数量]</summary>
    private static long[] offlineAward = null;

    /// <summary>
    /// Unlike the other pay panels, this always builds a new prefab. It returns self as set by that
    /// panel's Awake and does not call UIManager.UISet.
    /// </summary>
    public static UI OpenUI(int id, UI preUI = null, object objEx = null)
    {
        GameObject tmpObj = UIManager.MakeUI("UI/Prefabs/Panel-OfflineAwardUI", GameRoot.root_AllUI);
        tmpObj.name = "Panel-OfflineAwardUI";
        return self;
    }

    public static OfflineAwardUI GetInstance()
    {
        return self;
    }

    void Awake()
    {
        self = this;
        TouchCenter.registerListener(this);

        Img_receive = transform.Find("Img-receive").GetComponent<UIImageButton>();

        lab_ExpValue = transform.Find("Lab-ExpValue").GetComponent<UILabel>();
        // Index 0 is the experience reward and index 1 is the offline duration passed to
        // getTimeStr4, so the array must hold at least two values by now.
        lab_ExpValue.text = "" + offlineAward[0];
        lab_offlineTime = transform.Find("Lab-offlineTime").GetComponent<UILabel>();
        lab_offlineTime.text = "当前你已离线 [36ff00]" + Tools.getTimeStr4(offlineAward[1]);

        lab_VIP = transform.Find("Lab-vip").GetComponent<UILabel>();
        lab_Efficiency = transform.Find("Lab-result").GetComponent<UILabel>();
        // Below VIP 1, both the VIP line and the efficiency line are blanked. With a VIP level,
        // the efficiency label keeps its prefab text.
        if (GameData.mainRole.VipLv > 0)
        {
            lab_VIP.text = "当前VIP" + GameData.mainRole.VipLv + "级";
        }
        else
        {
            lab_VIP.text = "";
            lab_Efficiency.text = "";
        }
    }

    public static string IsAllowOpenUI(int id, object objEx)
    {
        // Returns an empty string only when an award exists with a positive amount; otherwise it
        // returns the message saying there is nothing to claim.
        if (offlineAward != null && offlineAward[0] > 0)
        {
            return "";
        }
        return "没有可领取奖励";
    }

    public override void DestroyUI()
    {
        // The award is dropped before the base teardown, so after a claim nothing remains to read
        // until SetBaseData runs again.
        offlineAward = null;
        base.DestroyUI();
        self = null;
    }

    public bool OnMyPress(GameObject gameObject)
    {
        return false;
    }

    /// <summary>
    /// 单击
    /// </summary>
    public bool OnMyClick(GameObject sender)
    {
        if (GameData.httpSender.NetNeedWaitResult())
        {
            return false;
        }
        if (sender == Img_receive.gameObject)
        {
            SendOfflineAward();
            return true;
        }

        return false;
    }

    /// <summary>
    /// 设置基础数据
    /// </summary>
    /// <param name="jsonData">【经验，经验公式，设定等级】</param>
    public static void SetBaseData(JSONObject jsonData)
    {
        // Each value is appended to any existing array, and only DestroyUI resets it, so the first
        // call's values stay at indices 0 and 1.
        for (int i = 0; i < jsonData.Count; i++)
        {
            offlineAward = Tools.addToLongArr(offlineAward, (long)jsonData[i]);
        }
    }
    /// <summary>
    /// 发送领取离线奖励
    /// </summary>
    private void SendOfflineAward()
    {
        // The request body is the act code, the current server time and the session id, with an
        // empty string when there is none.
        short act = 2951;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : "");

        string sendDebugInfo = "发送领取离线奖励";
        Print.printString(TAG + "SendOfflineAward=" + sendDebugInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, null, true, 4000L);
    }

    public void callBack(int act, int result, String strData)
    {
        //不使用从基类继承来的方法
    }

    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
    {
        try
        {
            Print.printString(TAG + "联网监听" + "act=" + act + "(" + sendDebugInfo + ")" + ",result=" + result + ",strData=" + strData);
            if (result == 0)
            {
                if (act == 2951)//领取离线奖励
                {
                    // The amount is read from offlineAward before DestroyUI clears it, so this
                    // order must be kept.
                    GameData.mainRole.AddExp(offlineAward[0], 2951, 1, "离线加经验");
                    UI_Alert.ShowAlert("领取成功");
                    DestroyUI();
                }
            }
            else if (result == 1)
            {
                // result 1 carries a message for the player in strData; other result codes are
                // only logged.
                UI_Alert.ShowAlert(strData);
            }
        }
        catch (Exception ex)
        {
            Print.printException(ex);
        }
    }
}
