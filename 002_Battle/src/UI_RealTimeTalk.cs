/*
 * Drives a voice-chat widget made of a mic toggle and a three-entry channel picker (off, family,
 * team). Joining a channel takes several asynchronous steps: a click sends request 454 for a room
 * id, callBack passes that id to VoiceChannelPlugin.JoinChannel, and the plugin's onJoinChannel
 * callback commits roomId and roomChannel. If a room is already open, ExitChannel runs first, and
 * onExitChannel then sends the request for the channel saved in tempChannel. While any step is
 * outstanding, isWaitRealTimeTalkBack blocks further clicks, and Refresh turns the resulting state
 * into sprites, labels, game audio and the main UI's talking indicators.
 */
using UnityEngine;
using Sdk;
using TinyJSON;
using VoiceChannel;

/// <summary>
/// Implements the SDK network and touch listener interfaces, so it gets both HTTP results
/// (callBack) and clicks (OnMyClick). The plugin callbacks further down are registered separately
/// in Init, using this object's name.
/// </summary>
public class UI_RealTimeTalk : MonoBehaviour,Sdk.NetListener,Sdk.NetListenerEx,Sdk.TouchListener
{
    private const string TAG = "UI_RealTimeTalk ";

    private const string pfbName = "UI_RealTimeTalk";

    /// <summary>
    /// Set in Awake. Clear, RecoverToParent, Init and SendGetRoomId all dereference it, so they
    /// need Awake to have run first.
    /// </summary>
    private static UI_RealTimeTalk self;

    /// <summary>
    /// Built in Init as "serverId_roleId". Member callbacks compare ids against it to skip the
    /// local player, and they read the role id from the text after the first underscore. For
    /// example, "5_1234" gives IndexOf 1, then Substring(2) gives "1234".
    /// </summary>
    private static string userId_RealTimeTalk;// 语音的 用户Id;

    public static bool isOpenMic;

    /// <summary>
    /// These values also match the indices of objs_Chan_RealTimeTalk, so a clicked entry's index
    /// can be compared directly with the current channel.
    /// </summary>
    public static int roomChannel;//0关，1家族，2队伍

    /// <summary>
    /// A non-empty value means a channel is joined. The mic toggle and the exit-before-switch path
    /// both depend on this test.
    /// </summary>
    public static string roomId;



    private UISprite spr_MicOnOff;
    private UILabel lab_MicOnOff;

    private UISprite spr_CurChan_RealTimeTalk;
    private UILabel lab_CurChan_RealTimeTalk;

    public static GameObject root_ChanChoose_RealTimeTalk;

    private GameObject[] objs_Chan_RealTimeTalk;

    /// <summary>
    /// Set before each plugin or server step that answers later. It is cleared in onExit,
    /// onJoinChannel, onExitChannel, or the JoinChannel exception path, and OnMyClick ignores every
    /// click while it is true.
    /// </summary>
    private bool isWaitRealTimeTalkBack;
    private string tempRoomId;
    /// <summary>
    /// Holds the target channel of a switch still in progress; -1 means none. onExitChannel
    /// re-requests a room only when this is above 0.
    /// </summary>
    private int tempChannel = -1;

    public static UI_RealTimeTalk GetInstance()
    {
        return self;
    }

    void Awake()
    {
        self = this;

        Sdk.TouchCenter.registerListener(this);

        spr_MicOnOff = transform.Find("Spr_Mic").GetComponent<UISprite>();
        lab_MicOnOff = spr_MicOnOff.transform.Find("Lab_MicOnOff").GetComponent<UILabel>();

        Transform trans = transform.Find("TalkChannel");
        spr_CurChan_RealTimeTalk = trans.Find("Spr_CurCha").GetComponent<UISprite>();
        lab_CurChan_RealTimeTalk = spr_CurChan_RealTimeTalk.transform.Find("Lab_CurCha").GetComponent<UILabel>();

        root_ChanChoose_RealTimeTalk = trans.Find("Spr_TalkChannel").gameObject;
        root_ChanChoose_RealTimeTalk.SetActive(false);

        // The three entries Lab_Cha1 to Lab_Cha3 map to indices 0 to 2, that is off, family and
        // team.
        objs_Chan_RealTimeTalk = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            objs_Chan_RealTimeTalk[i] = root_ChanChoose_RealTimeTalk.transform.Find("Lab_Cha" + (i + 1)).gameObject;
        }

        // The static fields may already hold a channel and mic state from earlier, so the widget
        // is drawn from them right away.
        Refresh();
    }

    /// <summary>
    /// Re-parents the widget under MainChatUI at a fixed local offset with unit scale and shows it
    /// again. Being static, it lets callers act without a reference to the instance.
    /// </summary>
    public static void RecoverToParent()
    {
        self.transform.parent = MainChatUI.GetInstance().transform;
        self.transform.localPosition = Tools.GetVector3(98f, 0f, 0f);
        self.transform.localScale = Vector3.one;
        self.gameObject.SetActive(true);
    }

    /// <summary>
    /// Returns true for clicks on this widget's own controls, including rejected ones that only
    /// show an alert. It returns false for other objects, or while a server or plugin answer is
    /// still pending.
    /// </summary>
    public bool OnMyClick(GameObject obj)
    {
        // 如果需要联网，而没有得到返回
        if (GameData.httpSender.NetNeedWaitResult() || isWaitRealTimeTalkBack)
        {
            return false;
        }

        if (obj == spr_MicOnOff.gameObject)
        {
            // The mic can be toggled only after a channel has been joined.
            if (!string.IsNullOrEmpty(roomId))// 如有选择频道
            {
                Print.printString("UI_RealTimeTalk OnMyClick() isOpenMic=" + isOpenMic);
                if (!isOpenMic)//开启
                {
                    VoiceChannelPlugin.StartTalking();
                }
                else//关闭
                {
                    VoiceChannelPlugin.StopTalking();
                }
                // The flag is flipped right after the plugin call, without waiting for any plugin
                // callback.
                isOpenMic = !isOpenMic;
                Refresh();
            }
            else
            {
                UI_Alert.ShowAlert("请先选择语音频道", 1f);
            }
            return true;
        }
        if (obj == spr_CurChan_RealTimeTalk.gameObject)
        {
            if (!root_ChanChoose_RealTimeTalk.activeSelf)
            {
                root_ChanChoose_RealTimeTalk.SetActive(true);
            }
            else
            {
                root_ChanChoose_RealTimeTalk.SetActive(false);
            }
            return true;
        }
        for (int i = 0; i < objs_Chan_RealTimeTalk.Length; i++)
        {
            if (obj == objs_Chan_RealTimeTalk[i])
            {
                root_ChanChoose_RealTimeTalk.SetActive(false);

                // Index 0 means off. It only exits when a room is open; roomId, roomChannel and
                // the mic flag are reset later in onExitChannel.
                if (i == 0) //关闭按钮
                {
                    //已打开
                    if (!string.IsNullOrEmpty(roomId))
                    {
                        isWaitRealTimeTalkBack = true;
                        VoiceChannelPlugin.StopTalking();
                       
                        VoiceChannelPlugin.ExitChannel();
                    }
                }
                else if (i == 1)
                {
                    if (!GameData.mainRole.IsHaveFamily())
                    {
                        UI_Alert.ShowAlert("无家族，无法开启家族语聊", 1f);
                        return true;
                    }

                    // Picking the channel already in use only closes the list.
                    if(i != roomChannel)// 如果选择不是现在的选择
                    {
                        // 已打开
                        if(!string.IsNullOrEmpty(roomId))
                        {
                            // The target is remembered and the current room left first;
                            // onExitChannel then calls SendGetRoomId with this channel.
                            tempChannel = i;
                            isWaitRealTimeTalkBack = true;
                            VoiceChannelPlugin.ExitChannel();
                        }// 未打开
                        else
                        {
                            // When no room is open, the room id is requested straight away.
                            SendGetRoomId(i);
                        }
                    }
                }
                else if (i == 2)
                {
                    if (GameData.mainRole.SelfTeam == null)
                    {
                        UI_Alert.ShowAlert("无队伍，无法开启队伍语聊", 1f);
                        return true;
                    }

                    if (i != roomChannel)// 如果选择不是现在的选择
                    {
                        // 已打开
                        if (!string.IsNullOrEmpty(roomId))
                        {
                            tempChannel = i;
                            isWaitRealTimeTalkBack = true;
                            VoiceChannelPlugin.ExitChannel();
                        }// 未打开
                        else
                        {
                            SendGetRoomId(i);
                        }
                    }
                }
                return true;
            }
        }
        return false;
    }

    public bool OnMyPress(GameObject obj)
    {
        return false;
    }

    /// <summary>
    /// Channel 0 turns game music and sound back on and clears the talking animations, while
    /// channels 1 and 2 turn both off through the system flag. Any other value leaves the channel
    /// display unchanged.
    /// </summary>
    private void Refresh()
    {
        if (isOpenMic)
        {
            spr_MicOnOff.spriteName = "menubg_sts95";
            lab_MicOnOff.text = "已开";
        }
        else
        {
            spr_MicOnOff.spriteName = "menubg_sts96";
            lab_MicOnOff.text = "已关";
        }
        if (roomChannel == 0)
        {
            spr_CurChan_RealTimeTalk.spriteName = "menubg_sts100";
            lab_CurChan_RealTimeTalk.text = "关闭";
            GameMusic.SetMusicOnOffBySys(true);
            GameMusic.SetSoundOnOffBySys(true);
            MainUI.GetInstance().CloseAllMemberTalkingAni();

        }
        else if (roomChannel == 1)
        {
            spr_CurChan_RealTimeTalk.spriteName = "menubg_sts98";
            lab_CurChan_RealTimeTalk.text = "家族";
            GameMusic.SetMusicOnOffBySys(false);
            GameMusic.SetSoundOnOffBySys(false);
        }
        else if (roomChannel == 2)
        {
            spr_CurChan_RealTimeTalk.spriteName = "menubg_sts97";
            lab_CurChan_RealTimeTalk.text = "队伍";
            GameMusic.SetMusicOnOffBySys(false);
            GameMusic.SetSoundOnOffBySys(false);
        }
    }

    /// <summary>
    /// Full teardown: stops talking, leaves the channel, shuts the plugin down, resets the static
    /// state and redraws through self.
    /// </summary>
    public static void Clear()
    {
        VoiceChannelPlugin.StopTalking();
        VoiceChannelPlugin.ExitChannel();
        VoiceChannelPlugin.Exit();

        roomId = string.Empty;
        roomChannel = 0;
        isOpenMic = false;

        self.Refresh();

    }

    #region 联网回调
    public void callBack(int act, int result, string strData)
    { }

    /// <summary>
    /// A result of 0 means success, and only act 454 is handled then; a result of 1 shows strData
    /// as an alert, and other results are only logged. objEx is the channel that SendGetRoomId
    /// passed to send, so it comes back here unchanged.
    /// </summary>
    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
    {
        try
        {
            Print.printString(TAG + "联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData );

            if (result == 0)
            {
                // 获取房间id
                if (act == 454)
                {
                    if (!string.IsNullOrEmpty(strData))
                    {
                        tempRoomId = strData;
                        tempChannel = (int)objEx;
                        // 调用插件进入
                        try
                        {
                            // The flag stays set until onJoinChannel commits the temp values into
                            // roomId and roomChannel.
                            isWaitRealTimeTalkBack = true;
                            VoiceChannelPlugin.JoinChannel(tempRoomId);
                        }
                        catch (System.Exception)
                        {
                            // When the plugin call throws, the room is still recorded as current
                            // and the flag is cleared, so clicks are accepted again.
                            roomId = tempRoomId;
                            roomChannel = tempChannel;
                            Refresh();

                            isWaitRealTimeTalkBack = false;

                            tempRoomId = string.Empty;
                            tempChannel = -1;
                        }
                    }
                    else
                    {
                        UI_Alert.ShowAlert(strData, 1f);
                    }
                }
            }
            else if(result == 1)
            {
                UI_Alert.ShowAlert(strData, 1f);
            }
        }
        catch (System.Exception e)
        {
            Print.printException(e);
        }
    }

    // 获取这个频道的房间id
    private static void SendGetRoomId(int roomChannel)
    {
        short act = 454;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeByte((byte)roomChannel);
        string debugInfo = "发送获取实时语音房间id,房间频道=" + roomChannel;
		Print.printString(TAG+"SendGetRoomId="+debugInfo);
        GameData.httpSender.send(act, dos.toByteArray(), self, debugInfo, roomChannel, true, 4000L);
    }
    #endregion

    #region 语音初始化相关
    /// <summary>
    /// Must run after Awake and after GameData.mainRole is set, because it reads self and the role
    /// id. The app key is picked by GameSet.runVer (1 or 2, 3, or anything else). Any exception is
    /// swallowed, which leaves the plugin uninitialised without notice.
    /// </summary>
    public static void Init()
    {
        userId_RealTimeTalk = string.Format("{0}_{1}", GameData.serverId, GameData.mainRole.Id);
        try
        {
            string appKeyRealTimeTalk = "VOICE_APP_KEY_PLACEHOLDER";

            if (GameSet.runVer == 1 || GameSet.runVer == 2)
            {
                appKeyRealTimeTalk = "VOICE_APP_KEY_PLACEHOLDER";
            }
            else if (GameSet.runVer == 3)
            {
                appKeyRealTimeTalk = "VOICE_APP_KEY_PLACEHOLDER";
            }

            VoiceChannelPlugin.Init(appKeyRealTimeTalk);
            // The same voice user id is given as both the login id and the display name.
            VoiceChannelPlugin.SetLoginInfo(userId_RealTimeTalk, userId_RealTimeTalk, string.Empty);
            VoiceChannelPlugin.AddCallback(self.gameObject.name);
        }
        catch (System.Exception)
        { }
    }

    // 离开频道后，回调
    public void onExit(string param)
    {
        Print.printString(TAG + "onExit() " + param);

        JSONObject obj = JSON.Load(param);

        // Only clears the wait flag; the success value is read but not used.
        bool isSucc = (bool)obj["success"];

        isWaitRealTimeTalkBack = false;
    }

    //进入频道后，回调
    public void onJoinChannel(string param)
    {
        Print.printString(TAG + "onJoinChannel() " + param);

        JSONObject obj = JSON.Load(param);

        bool isSucc = (bool)obj["success"];
        // On failure roomId and roomChannel keep their old values, but the flag is still cleared
        // so the user can try again.
        if (isSucc)
        {
            roomId = tempRoomId;
            roomChannel = tempChannel;
            Refresh();

            tempChannel = -1;
        }
        isWaitRealTimeTalkBack = false;
    }

    //获取频道成员回调
    public void onGetChannelMember(string param)
    {
        Print.printString(TAG + "onGetChannelMember() " + param);

        JSONObject obj = JSON.Load(param);
        JSONObject member = obj["member"];

        string id = (string)member["userId"];
        string nickname = (string)member["nickname"];
        bool silenced = (bool)member["silenced"];
        
        // The local player's own join is ignored, and only other members are forwarded.
        if(id.Equals(userId_RealTimeTalk))
        {
            // 是自己，不处理
        }
        else
        {
            int indxOf = id.IndexOf("_");
            int roleId = Tools.str2int(id.Substring(indxOf + 1));

            Print.printString(TAG + "onGetChannelMember() 其他角色id=" + roleId);

            // Member indicators are updated only when GameData.stateUI is 0.
            if(GameData.stateUI == 0)
            {
                MainUI.GetInstance().MemberJoinOrExitRoom(roleId, true);
            }
        }
    }

    //离开频道回调
    public void onExitChannel(string param)
    {
        Print.printString(TAG + "onExitChannel() " + param);

        JSONObject obj = JSON.Load(param);

        bool isSucc = (bool)obj["success"];
        // On success all channel state returns to off before any pending switch continues.
        if (isSucc)
        {
            roomId = string.Empty;
            roomChannel = 0;
            isOpenMic = false;
            Refresh();

            // A pending switch to family (1) or team (2) goes on by requesting that channel's room
            // id. The value is then reset to -1 so the switch is not repeated.
            if(tempChannel >0)
            {
                SendGetRoomId(tempChannel);
                tempChannel = -1;
            }
        }

        isWaitRealTimeTalkBack = false;
    }

    //成员离开频道回调
    public void onRemoveChannelMember(string param)
    {
        Print.printString(TAG + "onRemoveChannelMember() " + param);

        JSONObject obj = JSON.Load(param);
        // The member id is read at the top level of the payload here, not under "member" as in
        // onGetChannelMember.
        string id = (string)obj["userId"];

        int indxOf = id.IndexOf("_");
        int roleId = Tools.str2int(id.Substring(indxOf + 1));

        Print.printString(TAG + "onGetChannelMember() 其他角色id=" + roleId);

        if (GameData.stateUI == 0)
        {
            MainUI.GetInstance().MemberJoinOrExitRoom(roleId, false);
        }

    }

    // 成员被禁说时回调
    public void onSilencedStateChanged(string param)
    {
        // This callback and the ones after it up to onError only log the payload.
        Print.printString(TAG + "onSilencedStateChanged() " + param);
    }

    //频道内禁说回调
    public void onMuteStateChanged(string param)
    {
        Print.printString(TAG + "onMuteStateChanged() " + param);
    }

    //成员开始说话回调
    public void onStartTalking(string param)
    {
        Print.printString(TAG + "onStartTalking() " + param);

        JSONObject obj = JSON.Load(param);
        string id = (string)obj["userId"];

        // 如果自己
        if (id.Equals(userId_RealTimeTalk))
        { }
        else
        {
            int indxOf = id.IndexOf("_");
            int roleId = Tools.str2int(id.Substring(indxOf + 1));

            Print.printString(TAG + "开始讲话的角色id=" + roleId);

            // Talking indicators are updated only while GameData.stateUI is 0.
            if (GameData.stateUI == 0)
            {
                MainUI.GetInstance().MemberStartOrStopTalking(roleId, true);
            }
        }
    }
    //成员停止说话回调
    public void onStopTalking(string param)
    {
        Print.printString(TAG + "onStopTalking() " + param);

        JSONObject obj = JSON.Load(param);
        string id = (string)obj["userId"];

        // 如果自己
        if (id.Equals(userId_RealTimeTalk))
        { }
        else
        {
            int indxOf = id.IndexOf("_");
            int roleId = Tools.str2int(id.Substring(indxOf + 1));

            Print.printString(TAG + "停止讲话的角色id=" + roleId);

            if (GameData.stateUI == 0)
            {
                MainUI.GetInstance().MemberStartOrStopTalking(roleId, false);
            }
        }
    }

    //通知频道成员类型变化
    public void notifyChannelMemberTypes(string param)
    {
        Print.printString(TAG + "notifyChannelMemberTypes() " + param);
    }

    //通知频道说话模式变化
    public void notifyChannelTalkMode(string param)
    {
        Print.printString(TAG + "notifyChannelTalkMode() " + param);
    }

    //发生异常时回调
    public void onError(string param)
    {
        Print.printString(TAG + "onError() " + param);
    }

    #endregion
}
