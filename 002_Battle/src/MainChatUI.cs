using UnityEngine;

/// <summary>
/// The chat strip of the main screen, made once by MainUI.Start. Screens that keep the chat
/// visible show it and raise its panel above themselves; the box slides away while the main menu
/// is open (speed_ChatBoxPanel, set by MainUI).
/// </summary>
public class MainChatUI : UI
{
    private static MainChatUI self;

    /// <summary>
    /// Name and colour of each chat channel (MGRChat's channel numbers 0-5).
    /// </summary>
    public static string[] channelNameArr = { "综合", "世界", "私聊", "队伍", "家族", "系统" };
    public static string[] channelColorArr = { "#ffffff", "#ffffff", "#ff66ff", "#66ccff", "#66ff66", "#ffcc00" };

    /// <summary>
    /// How far the chat box moves each frame: below 0 it slides down out of the menu's way, above
    /// 0 back up; it stops at either end.
    /// </summary>
    public static float speed_ChatBoxPanel = 0;
    private const float slideHeight = 100;

    public GameObject obj_ChannelList;
    private Transform tf_ChatBox;
    private GameObject obj_NewMessage;
    private float yMax_ChatBox;

    public static void OpenUI()
    {
        if (self == null)
        {
            GameObject obj = UIManager.MakeUI("UI/Prefabs/Panel-MainChatUI", GameRoot.root_AllUI);
            obj.name = "Panel-MainChatUI";
        }
        else
        {
            self.ShowUI();
        }
    }

    public static MainChatUI GetInstance()
    {
        return self;
    }

    public static void ShowMainChatUI()
    {
        if (self != null)
            self.gameObject.SetActive(true);
    }

    public static void HideMainChatUI()
    {
        if (self != null)
            self.gameObject.SetActive(false);
    }

    public static void SetMainChatUIDepth(int depth)
    {
        if (self != null)
            self.GetComponent<UIPanel>().depth = depth;
    }

    void Awake()
    {
        self = this;
        tf_ChatBox = transform.Find("Panel-ChatBox");
        obj_ChannelList = transform.Find("Channel-List").gameObject;
        obj_NewMessage = tf_ChatBox.Find("Spr-NewMessage").gameObject;
        yMax_ChatBox = tf_ChatBox.localPosition.y;
        obj_ChannelList.SetActive(false);
        obj_NewMessage.SetActive(false);
        // The voice panel is the strip's child (UI_RealTimeTalk.RecoverToParent puts it back here).
        transform.Find("UI_RealTimeTalk").GetComponent<UI_RealTimeTalk>();
        // The box shows the last messages (USMinichat); a click on it opens the chat window.
        tf_ChatBox.GetComponent<USMinichat>();
        USEventListener.Get(tf_ChatBox.gameObject).onClick += sender => USBigchat.OpenUI();
    }

    void Update()
    {
        // The mark goes once every channel's messages have been seen.
        if (obj_NewMessage.activeSelf && System.Array.TrueForAll(MGRChat.newMessages, n => n == 0))
            obj_NewMessage.SetActive(false);
        if (speed_ChatBoxPanel == 0)
            return;
        Vector3 pos = tf_ChatBox.localPosition;
        pos.y += speed_ChatBoxPanel;
        if (pos.y >= yMax_ChatBox || pos.y <= yMax_ChatBox - slideHeight)
        {
            pos.y = Mathf.Clamp(pos.y, yMax_ChatBox - slideHeight, yMax_ChatBox);
            speed_ChatBoxPanel = 0;
        }
        tf_ChatBox.localPosition = pos;
    }

    /// <summary>
    /// A message came in on a channel other than the one shown: the new-message mark shows.
    /// </summary>
    public void OnNewMessage()
    {
        obj_NewMessage.SetActive(true);
    }

    void OnDestroy()
    {
        self = null;
    }
}
