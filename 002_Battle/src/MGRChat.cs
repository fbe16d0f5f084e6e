/*
 * Runs the in-game chat as one static hub. It keeps a bounded queue of HTML-formatted chat lines,
 * turns player names and emotion shortcodes into markup, counts unread lines per channel, and
 * tells the mini and big chat views (mc, bc) to Reload after each change. Outgoing text and voice
 * is added to the local queue first and can then be serialized and sent through
 * GameData.httpSender. Incoming lines arrive as JSON in the push listener, are mapped to local
 * channels through s2c, and follow the same AddMessage path. Init must run before anything uses
 * the emotion table or the waveform mesh.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class MGRChat
{
    /// <summary>
    /// Caps how many lines _queue holds; AddMessageImpl drops the oldest line once this is reached,
    /// and the value is also the queue's initial capacity.
    /// </summary>
    public static int kMaxMessageCount = 100;
    /// <summary>
    /// Also used by StartCooling as the delay in seconds before OnChatCDDone is invoked.
    /// </summary>
    public const float kVOCMaxDur = 10.0f;
    public const float kVOCMinDur = 0.5f;
    public const int kVOCFrequecy = 8000;
    /// <summary>
    /// Number of line-strip indices BuildWaveGraph draws, so only the first 1600 vertices of a
    /// waveform are shown.
    /// </summary>
    public const int kVOCViewSamples = 1600;

    /// <summary>
    /// Channel numbers are also used as indexes into _newMessages and into MainChatUI's color and
    /// name arrays. The value 0 is not a member but means "all channels" in the channel setter and
    /// in ComposeMessages, and AddMessage treats it as kCCPlayer.
    /// </summary>
    public enum Channel
    {
        kCCPlayer = 1,
        kCCFaction = 2,
        kCCPrivate = 3,
        kCCSystem = 4,
        kCCHeadtop = 5,
        kCCWorld = 6,
        kCCTeam = 7,
    }
    /// <summary>
    /// Maps a local channel index to the byte written into outgoing packets. For example, local 2
    /// is written as 3 and local 3 is written as 7. The Channel type only carries the numeric value
    /// here.
    /// </summary>
    static readonly Channel[] c2s = 
    { Channel.kCCPlayer, Channel.kCCPlayer, Channel.kCCPrivate, 
        Channel.kCCTeam, Channel.kCCFaction, Channel.kCCSystem };

    /// <summary>
    /// Inverse of c2s for incoming pushes. For example, server 3 maps to local 2 and server 7 maps
    /// to local 3. Server values with no local channel give -1.
    /// </summary>
    public static readonly int[] s2c = { -1, 1, 4, 2, 5, -1, -1, 3 };

    /// <summary>
    /// Created once in Init and cleared in Term; a non-null _pushHandler is what makes Init return
    /// early.
    /// </summary>
    static ChatPushListener _pushHandler = null;
    static ChatNetListener _netHandler = null;
    static ChatDownloadListener _downloadHandler = null;

    public static Sdk.PushListener pushListener { get { return _pushHandler; } }
    public static Sdk.NetListener netListener { get { return _netHandler; } }

    /// <summary>
    /// Chat views that receive SetChannel and Reload calls. Every use checks them for null, so
    /// either one may be absent.
    /// </summary>
    public static USMinichat mc = null;
    public static USBigchat bc = null;
    public static USFriendList friendList = null;

    /// <summary>
    /// UpdateCDButtons disables the big chat's send button while this is empty.
    /// </summary>
    public static string composingMessage = string.Empty;
    /// <summary>
    /// Set by AddVoiceMessage after sending. While true, UpdateCDButtons keeps the voice and send
    /// buttons disabled.
    /// </summary>
    public static bool sendCooling = false;

    static int _channel = 0;
    /// <summary>
    /// The setter zeroes the unread count of the newly selected channel, or of every channel when 0
    /// ("all") is chosen, before telling bc and mc to switch. Selecting 4, for example, resets
    /// _newMessages[4].
    /// </summary>
    public static int channel
    {
        get { return _channel; }
        set
        {
            _channel = value;
            _newMessages[_channel] = 0;

            if (_channel == 0)
            {
                for (int i = 0; i < _newMessages.Length; ++i)
                    _newMessages[i] = 0;
            }

            if (null != bc)
                bc.SetChannel(_channel, true);

            if (null != mc)
                mc.SetChannel(_channel);
        }
    }

    /// <summary>
    /// Target of private chat. UpdateCDButtons blocks sending on channel 2 while this is 0 or
    /// negative.
    /// </summary>
    static int _pmPlayer = 0;
    public static int pmPlayer
    {
        get { return _pmPlayer; }
        set { _pmPlayer = value; }
    }

    /// <summary>
    /// Unread counters indexed by channel number. The property returns this same array, not a copy.
    /// </summary>
    static int[] _newMessages = new int[6];
    public static int[] newMessages { get { return _newMessages; } }

    #region Chat Message

    /// <summary>
    /// One queued line: its local channel, used for filtering in ComposeMessages, and its fully
    /// rendered HTML.
    /// </summary>
    struct ChatMessage
    {
        public int chann;
        public string content;
        public ChatMessage(int _chann, string _content)
        {
            chann = _chann; content = _content;
        }
    }
    static Queue<ChatMessage> _queue = new Queue<ChatMessage>(kMaxMessageCount);

    #endregion

    #region Player

    /// <summary>
    /// Sender details cached from incoming chat pushes, so composePlayer and GetPlayerName can
    /// render strangers who are not in the friend lists.
    /// </summary>
    struct ChatPerson
    {
        public short gender;
        public short vip;
        public string name;
        public ChatPerson(short _gender, short _vip, string _name)
        {
            gender = _gender; vip = _vip; name = _name;
        }
    };
    static Dictionary<int, ChatPerson> _persons = new Dictionary<int, ChatPerson>();

    /// <summary>
    /// Looks in the push cache first, then the friend list, then the blacklist, and returns null
    /// when the id is in none of them.
    /// </summary>
    public static string GetPlayerName(int id)
    {
        if (_persons.ContainsKey(id)) { return _persons[id].name; }

        Friend f = Friend.GetFriendByID(id);
        if (null != f) { return f.Name; }

        f = Friend.GetBlackFriendByID(id);
        if (null != f) { return f.Name; }

        return null;
    }

    #endregion

    #region Emotion

    struct Emotion
    {
        public short maxWidth;
        public short maxHeight;
        public string name;
        public Emotion(string _name, short _maxWidth, short _maxHeight)
        {
            name = _name; maxWidth = _maxWidth; maxHeight = _maxHeight;
        }
    }
    /// <summary>
    /// Key is the shortcode as typed in chat text; the value holds the sprite name used in the img
    /// tag and the sprite's maximum size.
    /// </summary>
    static Dictionary<string, Emotion> _emotions = new Dictionary<string, Emotion>();
    /// <summary>
    /// Matches on the sprite name, not on the shortcode key, by a linear scan. When nothing matches
    /// it leaves width and height at 1 and returns false.
    /// </summary>
    public static bool GetEmoWidthHeight(string spriteName, ref short width, ref short height)
    {
        width = 1;
        height = 1;

        foreach (Emotion emo in _emotions.Values)
        {
            if (spriteName == emo.name)
            {
                width = emo.maxWidth;
                height = emo.maxHeight;
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// The "/audio" entry maps to the same 'voice' sprite that AddVoiceMessage puts into its links,
    /// so GetEmoWidthHeight can size that icon too.
    /// </summary>
    static void loadEmotions()
    {
        _emotions["/100"] = new Emotion("100_page", 24, 24);
        _emotions["/101"] = new Emotion("101_page", 24, 22);
        _emotions["/102"] = new Emotion("102_page", 28, 25);
        _emotions["/103"] = new Emotion("103_page", 24, 22);
        _emotions["/104"] = new Emotion("104_page", 24, 22);
        _emotions["/105"] = new Emotion("105_page", 24, 22);
        _emotions["/106"] = new Emotion("106_page", 28, 30);
        _emotions["/107"] = new Emotion("107_page", 24, 23);
        _emotions["/108"] = new Emotion("108_page", 26, 24);
        _emotions["/109"] = new Emotion("109_page", 43, 26);
        _emotions["/110"] = new Emotion("110_page", 25, 24);
        _emotions["/111"] = new Emotion("111_page", 24, 22);
        _emotions["/112"] = new Emotion("112_page", 29, 34);
        _emotions["/audio"] = new Emotion("voice", 24, 24);
    }

    #endregion

    #region Voice Clip

    enum ClipState
    {
        kCSRemote = 0,
        kCSDownloading = 1,
        kCSDownloaded = 2,
    }

    /// <summary>
    /// VoiceClip is a value type, so a state change must be written back into _voices, as OnHref
    /// and the download listener do.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct VoiceClip
    {
        public int sender;
        public ClipState state;
        public VoiceClip(int _sender, ClipState _state)
        {
            sender = _sender; state = _state;
        }
    }
    /// <summary>
    /// Keyed by audio id. Remote clips are added by the push listener, and the sender's own clips
    /// by AddVoiceMessage.
    /// </summary>
    static Dictionary<string, VoiceClip> _voices = new Dictionary<string, VoiceClip>();
    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException for an id that was never registered.
    /// </summary>
    public static bool IsVoiceDownloaded(string id)
    {
        return ClipState.kCSDownloaded == _voices[id].state;
    }

    // `playbackPanel` is not null if is playing a voice
    static USPlayback _PlaybackPanel = null;
    public static USPlayback playbackPanel
    {
        get { return _PlaybackPanel; }
    }

    #endregion

    #region Helper Members

    /// <summary>
    /// Escapes angle brackets first, so typed text cannot form tags, and then replaces each
    /// shortcode with an img tag. For example, "hi /101" becomes "hi &lt;img src='101_page'
    /// fps=10&gt;". Searching can resume at the match position because the inserted tag contains no
    /// '/', and every key starts with '/', so the same spot never matches again.
    /// </summary>
    static string Parse(string input)
    {
        if (input.Length <= 0) return input;

        string output = input;
        output = output.Replace(">", "&gt;");
        output = output.Replace("<", "&lt;");

        foreach (KeyValuePair<string, Emotion> it in _emotions)
        {
            for (int i = 0; ; )
            {
                int found = output.IndexOf(it.Key, i);
                if (found >= 0)
                {
                    i = found;
                    string temp = output.Substring(0, found);
                    temp += "<img src='" + it.Value.name + "' fps=10>";
                    output = temp + output.Substring(found + it.Key.Length);
                }
                else
                {
                    break;
                }
            }
        }

        return output;
    }

    /// <summary>
    /// Resolves gender, VIP level and name from the main role (id 0 or the player's own id), then
    /// the push cache, then the friend list, then the blacklist. An unknown id renders with an
    /// empty name, the "woman" icon and menu_icon_v01. The VIP icon index is level + 1 padded to
    /// two digits, so level 3 gives menu_icon_v04. The player{id} href is what OnHref parses.
    /// </summary>
    static string composePlayer(int id)
    {
        int gender = 0;
        int vipLv = 0;
        string name = string.Empty;

        if (0 == id || GameData.mainRole.Id == id)
        {
            gender = GameData.mainRole.Sex;
            vipLv = GameData.mainRole.VipLv;
            name = GameData.mainRole.Name;
        }
        else if (_persons.ContainsKey(id))
        {
            ChatPerson person = _persons[id];
            gender = person.gender;
            vipLv = person.vip;
            name = person.name;
        }
        else
        {
            Friend f = Friend.GetFriendByID(id);
            if (null == f) f = Friend.GetBlackFriendByID(id);
            if (null != f)
            {
                gender = f.Sex;
                vipLv = f.VipLv;
                name = f.Name;
            }
        }

        // Names are escaped just like message text, so a name cannot inject markup into the link.
        if (!string.IsNullOrEmpty(name))
        {
            name = name.Replace(">", "&gt;");
            name = name.Replace("<", "&lt;");
        }

        return string.Format("<a href='player{0}'>【<img src='icon_{1}'/><img src='menu_icon_v{2:D2}'/>{3}】</a>",
            id, (1 == gender ? "man" : "woman"), vipLv + 1, name);
    }

    /// <summary>
    /// A line counts as unread only when it is not on the selected channel, is not on channel 0 or
    /// 5, and the view is not set to 0 ("all"). For example, with channel 1 selected, a line on 4
    /// raises _newMessages[4] and signals both views.
    /// </summary>
    static void AddMessageImpl(int ch, int senderId, int receiverId, string msg)
    {
        if (ch != MGRChat.channel && 0 != ch && 5 != ch && 0 != MGRChat.channel)
        {
            _newMessages[ch]++;

            if (null != bc)
                bc.OnNewMessage();

            MainChatUI.GetInstance().OnNewMessage();
        }

        // Dropping the oldest line before enqueueing keeps the queue at kMaxMessageCount at most.
        if (_queue.Count >= kMaxMessageCount)
        {
            _queue.Dequeue();
        }

        // Channel 5 lines get no speaker prefix. Channel 2 shows both sender and receiver; every
        // other channel shows only the sender.
        if (5 != ch)
        {
            if (2 == ch)
            {
                msg = composePlayer(senderId) + "对" + composePlayer(receiverId) + "说：" + msg;
            }
            else
            {
                msg = composePlayer(senderId) + "说：" + msg;
            }
        }

        msg = string.Format("<p><font color={0}>【{1}】{2}</font></p>", MainChatUI.channelColorArr[ch], MainChatUI.channelNameArr[ch], msg);
        _queue.Enqueue(new ChatMessage(ch, msg));
        // Both views rebuild from the queue through ComposeMessages, so each one must reload after
        // every change.
        if (null != mc)
        {
            mc.Reload();
        }
        if (null != bc)
        {
            bc.Reload();
        }
    }

    #endregion

    #region Public Helpers

    /// <summary>
    /// Returns at once if it has already run. Otherwise it creates the listeners, points HTMLEngine
    /// at the chat atlas and UI font with its link colors, fills the emotion table, and builds the
    /// hidden waveform mesh under Globals.UIEffect3D.
    /// </summary>
    public static void Init()
    {
        if (null != _pushHandler)
            return;

        _pushHandler = new ChatPushListener();
        _netHandler = new ChatNetListener();
        _downloadHandler = new ChatDownloadListener();

        string url = "UI/Atlas-GUI/Atlas-UI-Chat";
        GameObject goAtlas = Sdk.Tools.Load(url) as GameObject;
        HTMLEngine.NGUI.NGUIDevice.DefaultAtlas = goAtlas.GetComponent<UIAtlas>();
        HTMLEngine.NGUI.NGUIDevice.DefaultFont = Globals.uiFont;
        HTMLEngine.HtEngine.DefaultLinkColor = HTMLEngine.HtColor.yellow;
        HTMLEngine.HtEngine.LinkHoverColor = HTMLEngine.HtEngine.DefaultLinkColor;
        HTMLEngine.HtEngine.LinkPressedFactor = 0.75f;
        HTMLEngine.HtEngine.RegisterDevice(new HTMLEngine.NGUI.NGUIDevice());
        HTMLEngine.HtEngine.RegisterLogger(new HTMLEngine.NGUI.Unity3DLogger());

        loadEmotions();

        _wavObject = new GameObject("Voice.Mesh");
        _wavObject.layer = 22;
        Sdk.Tools.Attach(_wavObject.transform, Globals.UIEffect3D.transform);

        MeshRenderer rd = _wavObject.AddComponent<MeshRenderer>();
        // Material built from an inline shader string; BuildWaveGraph sets its color for each
        // waveform.
        rd.material = new Material("Shader \"~Temp/line\"{Properties {_Color (\"Main Color\", Color) = (1.0, 1.0, 1.0, 1.0) } SubShader {pass {Tags { \"Queue\"=\"Geometry\" \"RenderType\" = \"Opaque\" } Blend OFF ZWrite OFF Lighting OFF AlphaTest OFF ZTest Always Color [_Color] } } }");

        MeshFilter mesh = _wavObject.AddComponent<MeshFilter>();
        mesh.mesh = new Mesh();
        // Marked dynamic because BuildWaveGraph replaces the vertices for every clip.
        mesh.mesh.MarkDynamic();
        _wavMesh = mesh.mesh;
        _wavMesh.Clear();

        // Starts hidden; only ShowWaveGraph makes it visible.
        _wavObject.SetActive(false);
    }

    /// <summary>
    /// Clears the handlers, including _pushHandler, so a later Init call goes through its full
    /// setup again.
    /// </summary>
    public static void Term()
    {
        HTMLEngine.HtEngine.RegisterDevice(null);
        HTMLEngine.NGUI.NGUIDevice.DefaultAtlas = null;
        HTMLEngine.NGUI.NGUIDevice.DefaultFont = null;

        _pushHandler = null;
        _netHandler = null;
        _downloadHandler = null;
    }

    /// <summary>
    /// Empties only the line queue; unread counters and the caches are left as they are.
    /// </summary>
    public static void Clear()
    {
        _queue.Clear();

        if (null != mc)
        {
            mc.Reload();
        }

        if (null != bc)
        {
            bc.Reload();
        }
    }

    /// <summary>
    /// Schedules Root's OnChatCDDone on the shadow manager object after kVOCMaxDur seconds.
    /// </summary>
    public static void StartCooling()
    {
        Globals.mgrShadow.GetComponent<Root>().Invoke("OnChatCDDone", kVOCMaxDur);
    }

    /// <summary>
    /// Voice buttons kept in step with the cooldown rules. AddVoiceButton skips duplicates.
    /// </summary>
    static List<UIButton> _btnVoices = new List<UIButton>();
    public static void AddVoiceButton(UIButton btn)
    {
        if (!_btnVoices.Contains(btn))
            _btnVoices.Add(btn);
    }
    public static void DelVoiceButton(UIButton btn)
    {
        _btnVoices.Remove(btn);
    }
    /// <summary>
    /// The voice buttons are set before the empty-text check, so an empty input box disables only
    /// the send button and never the voice buttons. All buttons are blocked during the cooldown, on
    /// private chat without a target, and on channel 5.
    /// </summary>
    public static void UpdateCDButtons()
    {
        bool canTouch = true;

        if (sendCooling) canTouch = false;
        if (2 == channel && pmPlayer <= 0) canTouch = false;
        if (Channel.kCCHeadtop == (Channel)channel) canTouch = false;

        for (int i = 0; i < _btnVoices.Count; ++i)
        {
            _btnVoices[i].isEnabled = canTouch;
        }

        if (null != bc)
        {
            if (composingMessage.Length <= 0) canTouch = false;
            bc.btnSend.isEnabled = canTouch;
        }
    }

    /// <summary>
    /// Empty text is ignored. The local copy is parsed into markup, but the packet carries the raw
    /// text. Channel 0 is stored and sent as channel 1.
    /// </summary>
    public static void AddMessage(int ch, int senderId, int receiverId, string msg, bool send2others = false, bool bParse = true)
    {
        if (msg.Length <= 0) return;

        string str = bParse ? Parse(msg) : msg;
        int chx = ch;
        if (0 == ch) { chx = (int)Channel.kCCPlayer; }
        AddMessageImpl(chx, senderId, receiverId, str);

        if (send2others)
        {
            // Packet layout: action 451 as a short, server time as a long, session id as UTF
            // (empty when null), mapped channel byte, receiver id, raw text. The reply reaches
            // ChatNetListener with act 451.
            Sdk.DataOutputStream os = new Sdk.DataOutputStream();
            os.writeShort((short)451);
            os.writeLong(GameData.GetServerTime());
            os.writeUTF(null != GameData.sessionId ? GameData.sessionId : string.Empty);
            os.writeByte((byte)c2s[chx]);
            os.writeInt(receiverId);
            os.writeUTF(msg);
            string sendDebugInfo = "Chat.SendMessage:chann(" + chx + "), " + msg;
            GameData.httpSender.send(451, os.toByteArray(), _netHandler, sendDebugInfo);
        }
    }

    /// <summary>
    /// Own clips get a "VOC-" link that plays at once; clips from others get "NETVOC-", which goes
    /// through the download states in OnHref. audioData is read only when send2others is true, and
    /// the push listener passes null.
    /// </summary>
    public static void AddVoiceMessage(int channel, int senderId, int receiverId, string audioId, int audioLength, byte[] audioData, bool send2others = false)
    {
        string prefix = (0 == senderId || GameData.mainRole.Id == senderId) ? "VOC" : "NETVOC";
        string str = string.Format("<a href='{0}-{1}'><img src='voice' fps=10>&nbsp;点击播放({2}秒)</a>", prefix, audioId, audioLength);

        int ch = channel;
        if (0 == channel) { ch = (int)Channel.kCCPlayer; }
        AddMessageImpl(ch, senderId, receiverId, str);

        if (send2others)
        {
            // Packet layout: action 452, server time, session id, mapped channel byte, receiver,
            // clip length cast to a byte, data length, a flag byte of 1, then the raw audio bytes.
            Sdk.DataOutputStream os = new Sdk.DataOutputStream();
            os.writeShort((short)452);
            os.writeLong(GameData.GetServerTime());
            os.writeUTF(null != GameData.sessionId ? GameData.sessionId : string.Empty);
            os.writeByte((byte)c2s[(int)ch]);
            os.writeInt(receiverId);
            os.writeByte((byte)audioLength);
            os.writeInt(audioData.Length);
            os.writeByte((byte)1/* 上传audioId */);
            os.writeBytes(audioData);
            string sendDebugInfo = "Chat.SendVoice:chann(" + ch + ")";
            GameData.httpSender.send(452, os.toByteArray(), _netHandler, sendDebugInfo);

            // The sender already has the audio, so the clip is registered as downloaded, with
            // sender 0, to let its VOC link play without a download.
            if (0 == senderId || GameData.mainRole.Id == senderId)
                _voices[audioId] = new VoiceClip(0, ClipState.kCSDownloaded);

            sendCooling = true;
            UpdateCDButtons();
        }
    }

    /// <summary>
    /// Uses channel 5, so the line has no speaker prefix, is never counted as unread, and is not
    /// sent to the server.
    /// </summary>
    public static void AddSystemMessage(string msg)
    {
        AddMessage(5, 0, 0, msg, false);
    }

    /// <summary>
    /// Joins the newest cnt lines that match the channel, always including channel-5 lines, in
    /// arrival order; channel 0 takes every line. For example, with 4 matches and cnt 2, start
    /// becomes 2 and only matches 3 and 4 are joined. An empty result returns an empty string.
    /// </summary>
    public static string ComposeMessages(int channel, int cnt)
    {
        string content = string.Empty;
        if (_queue.Count <= 0) return content;

        int count = _queue.Count;
        ChatMessage[] arr = _queue.ToArray();

        Queue<int> idxs = new Queue<int>(count);
        if (0 == channel)
        {
            for (int i = 0; i < count; ++i)
            {
                idxs.Enqueue(i);
            }
        }
        else
        {
            for (int i = 0; i < count; ++i)
            {
                if (arr[i].chann == channel || arr[i].chann == (int)Channel.kCCHeadtop)
                {
                    idxs.Enqueue(i);
                }
            }
        }

        count = idxs.Count;
        if (count <= 0) return content;

        int start = 0;
        if (cnt < count)
        {
            start = count - cnt;
        }

        int[] indies = idxs.ToArray();
        for (; start < count; ++start)
        {
            content += arr[indies[start]].content;
        }

        return content;
    }

    public static void OnUpdate()
    {
    }

    /// <summary>
    /// Opens the playback panel and remembers it in _PlaybackPanel. The icon animation starts here
    /// only for clips already downloaded; for others the download listener starts it. bc is
    /// preferred over mc.
    /// </summary>
    static void playVoiceClip(GameObject sender, string voiceId, bool bDownloaded)
    {
        GameObject goVoicePanel = UIManager.MakeUI("UI/Prefabs/Panel-Playback", GameRoot.root_AllUI);
        if (null != goVoicePanel)
        {
            _PlaybackPanel = goVoicePanel.GetComponent<USPlayback>();
            _PlaybackPanel.Setup(voiceId, bDownloaded);
            if (bDownloaded)
            {
                if (null != bc)
                    PlayVoiceAnimation(bc.transform, voiceId, true);
                else
                    PlayVoiceAnimation(mc.transform, voiceId, true);
            }
        }
    }

    /// <summary>
    /// Hides and clears the waveform, destroys the panel, clears the playing reference, and stops
    /// the icon animation in whichever views exist.
    /// </summary>
    public static void OnVoicePlaybackEnded(USPlayback playback)
    {
        string voiceId = playback.clipId;

        ShowWaveGraph(false);

        UIManager.DestroyUI(playback.gameObject);
        _PlaybackPanel = null;

        if (null != bc)
            PlayVoiceAnimation(bc.transform, voiceId, false);
        if (null != mc)
            PlayVoiceAnimation(mc.transform, voiceId, false);
    }

    /// <summary>
    /// Selects links by substring match of the clip id on their parameter, then sets 10 fps to play
    /// or 0 to stop and resets the sprite animation.
    /// </summary>
    public static void PlayVoiceAnimation(Transform chatBoxRoot, string clipId, bool bPlay)
    {
        USEventListener[] ar = chatBoxRoot.GetComponentsInChildren<USEventListener>();
        foreach (USEventListener it in ar)
        {
            string str = it.parameter as string;
            if (str.Contains(clipId))
            {
                UISpriteAnimation sa = it.GetComponent<UISpriteAnimation>();
                if (null != sa)
                {
                    if (bPlay)
                        sa.framesPerSecond = 10;
                    else
                        sa.framesPerSecond = 0;
                    sa.Reset();
                }
            }
        }
    }

    /// <summary>
    /// Dispatches on the link prefix: "VOC-" (4 characters) plays a local clip, "NETVOC-" (7) plays
    /// or downloads a remote one, and "player" (6) opens the friend panel. For example,
    /// "NETVOC-abc" yields clip id "abc".
    /// </summary>
    public static void OnHref(USEventListener sender)
    {
        string param = (string)sender.parameter;
        if (null == param) return;

        if (param.StartsWith("VOC-"))
        {
            playVoiceClip(sender.gameObject, param.Substring(4), true);
        }
        else if (param.StartsWith("NETVOC-"))
        {
            string voiceId = param.Substring(7);
            VoiceClip clip = _voices[voiceId];
            // A clip that is already downloading matches neither branch, so repeated clicks during
            // a download do nothing.
            if (ClipState.kCSDownloaded == clip.state)
            {
                playVoiceClip(sender.gameObject, voiceId, true);
            }
            else if (ClipState.kCSRemote == clip.state)
            {
                playVoiceClip(sender.gameObject, voiceId, false);
                // The state is set to downloading before the request goes out, so another click
                // cannot start a second download.
                clip.state = ClipState.kCSDownloading;
                _voices[voiceId] = clip;
                GameData.DownLoadVoice(voiceId, _voices[voiceId].sender, _downloadHandler);
            }
        }
        else if (null != bc && param.StartsWith("player"))
        {
            int id = int.Parse(param.Substring(6));
            // Links to id 0 or to the player's own id open nothing.
            if (0 != id && id != GameData.mainRole.Id)
            {
                GameObject goFriend = UIManager.MakeUI("UI/Prefabs/Panel-Friend", GameRoot.root_AllUI);
                USFriend friend = goFriend.GetComponent<USFriend>();
                friend.Setup(id);
            }
        }
    }

    #endregion

    #region Waveform

    static GameObject _wavObject = null;
    static Mesh _wavMesh = null;

    /// <summary>
    /// Acts only when visibility changes; hiding also clears the mesh so an old waveform is not
    /// shown next time.
    /// </summary>
    public static void ShowWaveGraph(bool bShow)
    {
        if (_wavObject.activeSelf != bShow)
        {
            _wavObject.SetActive(bShow);
            if (!bShow) _wavMesh.Clear();
        }
    }

    /// <summary>
    /// Each sample becomes a vertex with x equal to its index and y equal to its amplitude, joined
    /// as a line strip. Y is scaled so the larger of |min| and |max| reaches 40 units; for example,
    /// m = 0.5 gives scaleY 80. X is scaled by 0.175, so 1600 samples span 280 units, and it is
    /// shifted left by the scaled bounds center so the graph is centered.
    /// </summary>
    public static void BuildWaveGraph(float[] sndData, float minValue, float maxValue, Color clr)
    {
        Vector3[] pts = new Vector3[sndData.Length];
        for (int i = 0; i < sndData.Length; ++i)
        {
            float snd = sndData[i];
            pts[i] = new Vector3(i, snd, 0.0f);
        }

        _wavMesh.vertices = pts;

        int[] indies = new int[kVOCViewSamples];
        for (int i = 0; i < kVOCViewSamples; ++i)
        {
            indies[i] = i;
        }
        _wavMesh.SetIndices(indies, MeshTopology.LineStrip, 0);

        Bounds bd = _wavMesh.bounds;
        float m = Mathf.Max(Mathf.Abs(minValue), Mathf.Abs(maxValue));
        float scaleY = 40.0f / m;
        _wavObject.transform.localScale = new Vector3(0.175f, scaleY, 1.0f);
        _wavObject.transform.localPosition = new Vector3(-bd.center.x*0.175f, 0.0f, -10.0f);
        _wavObject.renderer.material.color = clr;
    }

    #endregion

    #region Private Listeners

    /// <summary>
    /// Only the NetListenerEx overload acts. A failed action 451 (text send) is reported as a
    /// system line with the server's text. A successful 801 reply holds a friend record: type 1
    /// moves the player from the blacklist to the friends, type 2 moves them from the friends to
    /// the blacklist, and the open friend list is refreshed.
    /// </summary>
    class ChatNetListener : Sdk.NetListener, Sdk.NetListenerEx
    {
        public void callBack(int act, int result, string strData) { }

        // Sdk.NetListenerEx
        public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
        {
            if (451 == act)
            {
                if (0 != result)
                {
                    MGRChat.AddSystemMessage(string.Format("消息发送失败 : {0}", strData));
                }
            }
            else if (801 == act)
            {
                if (0 == result)
                {
                    TinyJSON.JSONObject pdata = TinyJSON.JSON.Load(strData);
                    if (null != pdata)
                    {
                        Friend f = new Friend(pdata[0]);

                        Role mr = GameData.mainRole;
                        if (1 == f.Type)
                        {
                            mr.RemoveBlackFriend(f.Id);
                            mr.AddFriend(f);
                            MGRChat.AddSystemMessage(f.Name + "已被加为好友");
                        }
                        else if (2 == f.Type)
                        {
                            mr.RemoveFriend(f.Id);
                            mr.AddBlackFriend(f);
                            MGRChat.AddSystemMessage(f.Name + "已被拉黑");
                        }

                        if (null != MGRChat.friendList)
                        {
                            MGRChat.friendList.Refresh();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles acts 201 and 202 (set online or offline for a friend, a blacklisted player, a family
    /// member and both social UIs, with a system line only for friends), 303 (adds the third comma
    /// field to flower totals when the first field equals the player's own id) and 151 (chat). Any
    /// other act returns false.
    /// </summary>
    class ChatPushListener : Sdk.PushListener
    {
        public override bool PushResultDo(ref Sdk.PushListener.PushResult pushResult)
        {
            if (pushResult.act == 201)
            {
                if (Sdk.Print.isPrint)
                {
                    Debug.Log(string.Format("PLAYER ON-LINE : {0}", pushResult.strData));
                }

                int idx = Sdk.Tools.str2int(pushResult.strData);
                Friend f = GameData.mainRole.GetFriendById(idx);
                if (null != f)
                {
                    f.IsOnline = true;
                    MGRChat.AddSystemMessage(string.Format("{0} 上线了。", f.Name));
                }

                f = GameData.mainRole.GetBlackFriendById(idx);
                if (null != f)
                {
                    f.IsOnline = true;
                }

                Family fam = GameData.mainRole.Family;
                if (null != fam)
                {
                    for (int i = 0; i < fam.homeboys.Length; ++i)
                    {
                        if (idx == fam.homeboys[i].id)
                        {
                            fam.homeboys[i].isOnLine = true;
                            break;
                        }
                    }
                }

                SocialContactUI.SetFriendIsOnline(idx, true);

                if (null != MGRChat.friendList)
                {
                    MGRChat.friendList.SetFriendIsOnline(idx, true);
                }

                return true;
            }
            else if (pushResult.act == 202)
            {
                if (Sdk.Print.isPrint)
                {
                    Debug.Log(string.Format("PLAYER OFFLINE : {0}", pushResult.strData));
                }

                int idx = Sdk.Tools.str2int(pushResult.strData);
                Friend f = GameData.mainRole.GetFriendById(idx);
                if (null != f)
                {
                    f.IsOnline = false;
                    MGRChat.AddSystemMessage(string.Format("{0} 下线了。", f.Name));
                }

                f = GameData.mainRole.GetBlackFriendById(idx);
                if (null != f)
                {
                    f.IsOnline = false;
                }

                Family fam = GameData.mainRole.Family;
                if (null != fam)
                {
                    for (int i = 0; i < fam.homeboys.Length; ++i)
                    {
                        if (idx == fam.homeboys[i].id)
                        {
                            fam.homeboys[i].isOnLine = false;
                            break;
                        }
                    }
                }

                SocialContactUI.SetFriendIsOnline(idx, false);

                if (null != MGRChat.friendList)
                {
                    MGRChat.friendList.SetFriendIsOnline(idx, false);
                }

                return true;
            }
            else if (pushResult.act == 303)
            {
                string[] strArr = Sdk.Tools.splitStr(pushResult.strData, ",", false);
                if (Sdk.Tools.str2int(strArr[0]) == GameData.mainRole.Id)
                {
                    int flags = Sdk.Tools.str2int(strArr[2]);
                    GameData.mainRole.FlowerAmount_Total += flags;
                    GameData.mainRole.FlowerAmount_Week += flags;
                }
                return true;
            }
            else if (pushResult.act == 151)
            {
                if (pushResult.success)
                {
                    TinyJSON.JSONObject joPush = TinyJSON.JSON.Load(pushResult.strData);

                    // Act 151 payload array: server channel, kind (1 text, 2 voice), content
                    // array, then sender id, name, gender and level.
                    int ch = (int)joPush[0];
                    int ch2 = s2c[ch];
                    int audio = (int)joPush[1];
                    TinyJSON.JSONObject joContent = joPush[2];

                    // Local channel 5 lines carry only content, so sender fields are not read for
                    // them.
                    if ((int)Channel.kCCHeadtop == ch2)
                    {
                        MGRChat.AddMessage(ch2, 0, 0, (string)joContent[0]);
                    }
                    else
                    {
                        int sender = (int)joPush[3];
                        string senderName = (string)joPush[4];
                        int senderGender = (int)joPush[5];
                        int senderLv = (int)joPush[6];

                        // Caches the sender so composePlayer can render the name; field 6 is
                        // stored as the VIP value.
                        _persons[sender] = new ChatPerson((short)senderGender, (short)senderLv, senderName);

                        if (1 == audio)
                        {
                            MGRChat.AddMessage(ch2, sender, 0, (string)joContent[0]);
                        }
                        else if (2 == audio)
                        {
                            string audioId = (string)joContent[0];
                            int audioLength = (int)joContent[1];
                            // Registered as remote with its sender, so a later NETVOC click can
                            // start the download with the sender id.
                            _voices[audioId] = new VoiceClip(sender, ClipState.kCSRemote);
                            MGRChat.AddVoiceMessage(ch2, sender, 0, audioId, audioLength, null);
                        }
                    }
                }

                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// objEx carries the voice id. On success the clip is marked downloaded, the bytes are cached
    /// through GameData, and the icon animation starts. On failure the clip returns to remote, so
    /// the next click tries again.
    /// </summary>
    public class ChatDownloadListener : Sdk.NetBinaryListener, Sdk.NetListener
    {
        public void callBack(int act, int result, string strData) { }

        // Sdk.NetBinaryListener
        public void callBack(int act, int result, byte[] binData, object objEx)
        {
            if (0 == result)
            {
                string voiceId = (string)objEx;
                VoiceClip clip = _voices[voiceId];
                clip.state = ClipState.kCSDownloaded;
                _voices[voiceId] = clip;

                GameData.SaveVoiceToCache(voiceId, binData);

                if (null != bc)
                    PlayVoiceAnimation(bc.transform, voiceId, true);
                else
                    PlayVoiceAnimation(mc.transform, voiceId, true);
            }
            else
            {
                string voiceId = (string)objEx;
                VoiceClip clip = _voices[voiceId];
                clip.state = ClipState.kCSRemote;
                _voices[voiceId] = clip;
            }
        }
    }

    #endregion
};
