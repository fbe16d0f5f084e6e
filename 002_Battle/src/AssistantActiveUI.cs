using UnityEngine;
using Sdk;
using TinyJSON;

/// <summary>
/// The activeness page of the assistant (AssistantUI's "Panel-Activeness"): a reached award tier,
/// clicked on its "Button-Get-Award#number", is claimed from the server (act 1103).
/// </summary>
public class AssistantActiveUI : MonoBehaviour, NetListener, NetListenerEx
{
    /// <summary>
    /// Whether the role signed in today (set by AssistantUI.SignToday).
    /// </summary>
    public bool isSignToday;

    private bool isSending;

    public void OnMyClick(GameObject obj)
    {
        if (isSending || !obj.name.StartsWith("Button-Get-Award#"))
        {
            return;
        }
        int awardNum = Tools.str2int(obj.name.Replace("Button-Get-Award#", string.Empty));
        Assistant assistant = GameData.mainRole.AssistantInstance;
        foreach (Assistant.ActiveAward award in assistant.activeAwardList)
        {
            if (award.awardNum != awardNum)
            {
                continue;
            }
            if (award.GetIsGot())
            {
                UI_Alert.ShowAlert("奖励已经领取", 1f);
            }
            else if (AchievedActiveness(assistant) < award.awardNeed)
            {
                UI_Alert.ShowAlert("活跃度不足", 1f);
            }
            else
            {
                SendGetActiveAward((byte)awardNum);
            }
            return;
        }
    }

    /// <summary>
    /// The points of the achieved activeness tasks, as Assistant.GetAssistantBuddlesAmount counts
    /// them for the badge (currentActiveness is only the value of the login data).
    /// </summary>
    private static int AchievedActiveness(Assistant assistant)
    {
        int points = 0;
        foreach (Assistant.ActiveTask task in assistant.activeTaskList)
        {
            if (task.GetIsAchieved())
            {
                points += task.activeValue;
            }
        }
        return points;
    }

    private void SendGetActiveAward(byte awardNum)
    {
        isSending = true;
        short act = NetAct.ACT_PLA_WELFARE_GETLIVENESSAWARD;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeByte(awardNum);
        GameData.httpSender.send(act, dos.toByteArray(), this, "领取活跃度奖励" + awardNum, awardNum, true, 4000);
    }

    public void callBack(int act, int result, string strData)
    {
    }

    /// <summary>
    /// On success the tier is marked claimed and the goods of the reply (element 0) are applied;
    /// otherwise strData is the error shown.
    /// </summary>
    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
    {
        try
        {
            if (result == 0)
            {
                GameData.mainRole.AssistantInstance.GetActiveAward((byte)objEx);
                if (!Tools.isNull(strData))
                {
                    JSONObject json = JSON.Load(strData);
                    if (json != null && json.Count > 0 && json[0] != null && json[0].Count > 0)
                    {
                        Goods.UpdateGoodsByJson(act, 1, json[0], GameData.mainRole);
                    }
                }
                UI_Alert.ShowAlert("领取成功", 1f);
                AssistantUI.ChangeBuddleByFlag(2);
            }
            else
            {
                UI_Alert.ShowAlert(strData, 1f);
            }
        }
        finally
        {
            isSending = false;
        }
    }
}
