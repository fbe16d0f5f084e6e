/*
 * Builds and drives a settings panel: the prefab is created through OpenUI, and Awake finds each
 * child widget and fills it from GameData and GameMusic. Clicks arrive through OnMyClick, which
 * matches the clicked object against the cached widgets and either writes the new setting back to
 * shared static state, closes the panel, or opens a confirm dialog. Each confirm dialog carries
 * one of the ACT_ codes, and the nested MyGameListener switches on that code once the user
 * confirms. Update keeps the server-time label current every frame, and network replies for
 * requests sent with this object as listener come back through callBack.
 */
using UnityEngine;
using Sdk;
using System.Text.RegularExpressions;
using System;

public class UI_OtherGameSet : UI, NetListener, NetListenerEx, TouchListener
{

    /// <summary>
    /// Prefix for log lines, and also read by the nested MyGameListener.
    /// </summary>
    const string TAG = "UI_OtherGameSet：";

    const string pfbName = "UI_OtherGameSet";

    /// <summary>
    /// Static instance that Awake assigns; OpenUI and GetInstance both return it.
    /// </summary>
    static UI_OtherGameSet self;
    //公用--------------
    UIButton btn_Close;
    //类型切换--------------
    int type = 1;  //tips:进入界面时默认为1

    /// <summary>
    /// Action codes handed to MyGameListener through the confirm dialogs, so its callBack can tell
    /// which dialog was confirmed.
    /// </summary>
    const byte ACT_OpenWebUrl_Sure = 1;
    const byte ACT_CallPhone_Sure = 2;
    const byte ACT_OpenService = 3;

    GameObject obj_solveDie;
    GameObject obj_ChangeServer;
    GameObject obj_service;

    //设置其他玩家列表--------------
    GameObject obj_add;
    GameObject obj_reduce;
    UILabel lab_otherPlayer;

    //游戏服务器--------------
    UILabel lab_serverName;
    UILabel lab_serverId;
    UILabel lab_phoneNumber;
    UILabel lab_webUrl;
    UILabel lab_severTime;

    //音效--------------
    UIToggle toggle_Music;
    UIToggle toggle_Sound;

    //系统消息--------------
    UIToggle toggle_SysMsg;

    //队伍语音--------------
    UIToggle toggle_TeamVoice;

    /// <summary>
    /// Creates the prefab under the shared UI root, renames it to the constant prefab name, then
    /// registers and returns self, the instance that Awake assigned.
    /// </summary>
    public static new UI OpenUI(int id, UI preUI = null)
    {
        GameObject obj = UIManager.MakeUI("UI/Prefabs/UI_OtherGameSet", GameRoot.root_AllUI);
        //名字本地化
        obj.name = pfbName;

        //传值
        UIManager.UISet(id, self, preUI);
        return self;
    }

    public static UI_OtherGameSet GetInstance()
    {
        return self;
    }

    /// <summary>
    /// Caches every widget by its child path and copies the current settings into the widgets, so
    /// the panel opens showing the stored state.
    /// </summary>
    void Awake()
    {
        // Set first, so GetInstance and OpenUI can reach this instance.
        self = this;

        //===触屏监听===========================开始
        TouchCenter.registerListener(this);
        //===触屏监听===========================结束


        //公用部分--------------
        //关闭
        btn_Close = transform.Find("Btn-close").GetComponent<UIButton>();

        Transform tran_panel_left = transform.Find("Panel-Left");

        Transform tran_panelChangeServer = tran_panel_left.Find("Left-ChangeServer");

        obj_ChangeServer = tran_panelChangeServer.Find("").gameObject;

        lab_serverName = tran_panelChangeServer.Find("Lab-serverName").GetComponent<UILabel>();
        lab_serverName.text = GameData.serverName;

        lab_serverId = tran_panelChangeServer.Find("Lab-serverId").GetComponent<UILabel>();
        // Shows the numeric server id wrapped in the Chinese "No. … server" wording.
        lab_serverId.text = "第" + GameData.serverId + "服";


        Transform tran_panelSolveDie = tran_panel_left.Find("Left-SolveDie");
        obj_solveDie = tran_panelSolveDie.Find("ImgBtn-solve").gameObject;

        Transform tran_panelToggles = transform.Find("Panel-Right");

        //设置其他玩家列表--------------
        Transform tran_panelNum = tran_panelToggles.Find("Panel-num");
        obj_add = tran_panelNum.Find("Btn-add").gameObject;
        obj_reduce = tran_panelNum.Find("Btn-reduce").gameObject;
        lab_otherPlayer = tran_panelNum.Find("Lab-otherPlayer").GetComponent<UILabel>();
        // Empty-string concatenation turns the int count into label text.
        lab_otherPlayer.text = GameData.curSetOtherPlayerCount + "";

        //音效--------------
        toggle_Music = tran_panelToggles.Find("Toggle-music").GetComponent<UIToggle>();
        if (GameMusic.UserMusicSet)
        {
            toggle_Music.value = true;
        }
        else
        {
            toggle_Music.value = false;
        }

        toggle_Sound = tran_panelToggles.Find("Toggle-sound").GetComponent<UIToggle>();
        if (GameMusic.UserSountSet)
        {
            toggle_Sound.value = true;
        }
        else
        {
            toggle_Sound.value = false;
        }


        //系统消息--------------
        toggle_SysMsg = tran_panelToggles.Find("Toggle-sysMsg").GetComponent<UIToggle>();
        if (GameData.isReceiveSysMsg)
        {
            toggle_SysMsg.value = true;
        }
        else
        {
            toggle_SysMsg.value = false;
        }

        //队伍语音--------------
        toggle_TeamVoice = tran_panelToggles.Find("Toggle-teamVoice").GetComponent<UIToggle>();
        if (GameData.isOtherPlayerVoice)
        {
            toggle_TeamVoice.value = true;
        }
        else
        {
            toggle_TeamVoice.value = false;
        }

        //公告或游戏服务器
        Transform tran_panelBottom = transform.Find("Panel-Bottom");

        //客户电话
        lab_phoneNumber = tran_panelBottom.Find("Lab-PhoneNum").GetComponent<UILabel>();
        lab_phoneNumber.text = GameData.phoneNumber;

        //网址
        lab_webUrl = tran_panelBottom.Find("Lab-url").GetComponent<UILabel>();
        lab_webUrl.text = GameData.webUrl;

        lab_severTime = tran_panelBottom.Find("Lab-time").GetComponent<UILabel>();

        obj_service = tran_panelBottom.Find("ImgBtn-service").gameObject;



    }

    /// <summary>
    /// Returns true when the click hit one of this panel's widgets, and false for any other object
    /// or while a network request is still waiting for its reply, so no setting changes
    /// mid-request.
    /// </summary>
    public bool OnMyClick(GameObject obj)
    {
        if (GameData.httpSender.NetNeedWaitResult())
        {
            //正在等待联网结果
            return false;
        }

        Print.printString("设置界面上点击的名称=" + obj.name);

        if (obj == btn_Close.gameObject)
        {
            DestroyUI();
            return true;
        }
        else if (obj == toggle_Music.gameObject)
        {
            // Branches on the stored GameMusic flag rather than on the toggle's value: an on
            // setting is switched off, and an off setting is switched on.
            if (GameMusic.UserMusicSet)
            {
                GameMusic.SetMusicOnOffByUser(false);
            }
            else
            {

                if (GameMusic.SetMusicOnOffByUser(true))
                {

                }
                else
                {
                    // SetMusicOnOffByUser returned false, so the toggle is forced back to off to
                    // match the setting that was not applied.
                    toggle_Music.value = false;
                }
            }

            return true;
        }
        else if (obj == toggle_Sound.gameObject)
        {
            if (GameMusic.UserSountSet)
            {
                GameMusic.SetSoundOnOffByUser(false);
            }
            else
            {

                if (GameMusic.SetSoundOnOffByUser(true))
                {

                }
                else
                {
                    // Same rollback as for music: the toggle goes back to off when enabling sound
                    // fails.
                    toggle_Sound.value = false;
                }
            }

            return true;
        }
        else if (obj == toggle_SysMsg.gameObject)
        {
            // The two message toggles copy the toggle's current value straight into GameData, with
            // no extra check.
            GameData.isReceiveSysMsg = toggle_SysMsg.value;
            return true;
        }
        else if (obj == toggle_TeamVoice.gameObject)
        {
            GameData.isOtherPlayerVoice = toggle_TeamVoice.value;
            return true;
        }
        else if (obj == lab_phoneNumber.gameObject)
        {
            UI_Alert.ShowOperate("提示", "是否拨打游戏客服电话？", new MyGameListener(ACT_CallPhone_Sure, "确定", null), null, "", null, 0);

            return true;
        }
        else if (obj == lab_webUrl.gameObject)
        {
            UI_Alert.ShowOperate("提示", "是否打开官方网站？", new MyGameListener(ACT_OpenWebUrl_Sure, "确定", null), null, "", null, 0);

            return true;
        }
        else if (obj == obj_service)
        {
            UI_Alert.ShowOperate("提示", "是否咨询在线客服？", new MyGameListener(ACT_OpenService, "确定", null), null, "", null, 0);

            return true;
        }
        else if (obj == obj_solveDie)
        {
            // Only a character with no FollowTarget can use this; a character following someone
            // gets an alert and the panel stays open.
            if (GameData.mainRole.FollowTarget == null)
            {
                int goOutMapNumber = Games.Game.GetInstance().curMapData.Number;
                // Sends a map-change request for the current map's own number, and only when that
                // number is positive. For example, a map numbered 0 sends nothing, but the panel
                // still closes below.
                if (goOutMapNumber > 0)
                {
                    Games.Game.GetInstance().SendChangeMap_Debug(goOutMapNumber);
                }
            }
            else
            {
                UI_Alert.ShowAlert("请先离队", 1.0f);
                return true;
            }
            DestroyUI();
            return true;
        }
        else if (obj == obj_ChangeServer)
        {
            UI_Login.ChangeServer();
            DestroyUI();
            return true;
        }
        else if (obj == obj_add)
        {
            // Raises the visible player count by one until it reaches
            // GameData.maxSetOtherPlayerCount. For example, with a current count of 29 and a
            // maximum of 30, one click gives 30, and the next click only shows the "maximum
            // reached" alert.
            if (GameData.curSetOtherPlayerCount < GameData.maxSetOtherPlayerCount)
            {
                GameData.curSetOtherPlayerCount++;
                lab_otherPlayer.text = GameData.curSetOtherPlayerCount + "";
            }
            else
            {
                UI_Alert.ShowAlert("已达到最大值", 1.0f);
            }

            return true;
        }
        else if (obj == obj_reduce)
        {
            // The count cannot drop below 20: at 21 a click gives 20, and from then on clicks only
            // show the "already the minimum" alert.
            if (GameData.curSetOtherPlayerCount > 20)
            {
                GameData.curSetOtherPlayerCount--;
                lab_otherPlayer.text = GameData.curSetOtherPlayerCount + "";
            }
            else
            {
                UI_Alert.ShowAlert("已是最少数量", 1.0f);
            }

            return true;
        }
        else
        {
            return false;
        }
    }

    public bool OnMyPress(GameObject obj)
    {
        return false;
    }

    /// <summary>
    /// Reformats the server clock every frame, to minute precision, in a Chinese year-month-day
    /// pattern.
    /// </summary>
    void Update()
    {
        if (lab_severTime != null)
        {
            lab_severTime.text = GameData.GetServerDateTime().ToString("yyyy年MM月dd日 HH:mm");
        }
    }

    public void OnInputComplete()
    {


    }

    /// <summary>
    /// Tests each character on its own against UI_GameSet.RegExp_Chinese and returns false at the
    /// first one that fails. An empty string passes, because the loop never runs.
    /// </summary>
    bool isChinese(string strName)
    {
        foreach (char ch in strName.ToCharArray())
        {
            if (!Regex.IsMatch(ch.ToString(), UI_GameSet.RegExp_Chinese))
            {
                return false;
            }
        }

        return true;

    }

    /// <summary>
    /// 发送获取队伍列表
    /// </summary>
    /// <param name="page">队伍页码数（0开始）</param>
    void SendGetTeamList(int page)
    {
        // The packet is written in this order: a short action code 2010, the server time as a
        // long, the session id as UTF (an empty string when null), and the page as an int.
        short act = 2010;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId == null ? "" : GameData.sessionId);
        dos.writeInt(page);

        string strSendInfo = "发送获取队伍列表，第" + page + "页";

        Print.printString(TAG + "SendGetTeamList() " + strSendInfo);

        //发送协议**************************
        GameData.httpSender.send(act, dos.toByteArray(), this, strSendInfo, null, true, 4000);
    }

    //接收联网返回结果(主要是发送成功后服务器返回信息的结果)
    public void callBack(int act, int result, String strData, String sendDebugInfo, object objEx)
    {
        try
        {
            Print.printString("UI_OtherGameSet：联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);

            switch (result)
            {
                //正确
                case 0:
                    break;

                //返回的结果notice类型数据
                case 1:
                    break;

                //打开弹出窗口
                case 3:
                case 4:
                    GameSet.AlertReLogin(strData);
                    break;
            }

        }
        catch (Exception e)
        {
            Print.printException(e);
        }

    }


    //接收联网返回结果(主要是发送未成功时服务器返回信息的结果)
    public void callBack(int act, int result, String strData)
    {

    }

    /// <summary>
    /// Receives the confirm choice from the dialogs opened in OnMyClick and acts on it according to
    /// the action code it was built with.
    /// </summary>
    class MyGameListener : GameListener
    {
        public MyGameListener(int act, String strData, object objEx)
            : base(act, strData, objEx)
        {

        }

        /// <summary>
        /// The byte ACT_ constants match the int act because C# widens them as constant case
        /// labels. Both the website code and the online-service code open GameData.webUrl, and the
        /// phone code takes no action.
        /// </summary>
        public override void callBack(int act, String strData, object objEx)
        {
            Print.printString(TAG + "子类GameListener callBack act=" + act + ",strData=" + strData + ",objEx" + objEx);
            switch (act)
            {

                case ACT_OpenWebUrl_Sure:

                    Application.OpenURL(GameData.webUrl);

                    break;
                case ACT_CallPhone_Sure:

                    break;
                case ACT_OpenService:

                    Application.OpenURL(GameData.webUrl);

                    break;
            }

        }
    }
}
