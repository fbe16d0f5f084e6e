/*
 * Manages the player's own profile photo: fetching, taking or picking, uploading or replacing,
 * describing and deleting it, with the result shown in a texture. Awake requests the player's
 * album (851); the reply fills in the stored photo names, note and friend toggle, then loads the
 * picture from the local cache or downloads it. The camera and album buttons call a method on the
 * current Android activity, passing this panel's name and its message method. message receives the
 * saved file name, uploads it (852 for a first photo, 854 to replace one) and shows it at once.
 * Server replies arrive in the five-argument callBack keyed by action, and the static self lets
 * the confirmation and download listeners reach the open panel.
 */
using System;
using System.IO;
using Sdk;
using TinyJSON;
using UnityEngine;

public class TakePhotoUI : UI, NetListener, NetListenerEx, TouchListener
{
    private const string TAG = "TakePhotoUI ";
    /// <summary>
    /// Set first thing in Awake and cleared in DestroyUI. Static DownLoadPic and
    /// PicDownloadListener test it, along with its active state, to decide whether this panel or
    /// SocialContactUI receives a picture.
    /// </summary>
    private static TakePhotoUI self;

    /// <summary>
    /// Action codes given to MyGameListener by the three confirmation dialogs; its callBack maps
    /// them to the same work the buttons do when no confirmation is needed.
    /// </summary>
    private const byte ACT_TakePhoto_Sure = 1;
    private const byte ACT_Album_Sure = 2;
    private const byte ACT_Delete_Sure = 3;
    private class MyGameListener : GameListener
    {
        public MyGameListener(int act, string strData, System.Object objEx): 
            base(act, strData, objEx)
        {

        }
        /// <summary>
        /// Dispatches through the static self, so it expects the panel to still exist when the
        /// dialog is confirmed.
        /// </summary>
        public override void callBack(int act, string strData, System.Object objEx)
        {
            Print.printString("TakePhotoUI 子类GameListener callBack act=" + act + ",strData=" + strData +",objEx" + objEx);
            if (ACT_TakePhoto_Sure == act)
            {
                TakePhotoUI.self.AddPhoto("takePhoto");
            }
            else if (ACT_Album_Sure == act)
            {
                TakePhotoUI.self.AddPhoto("takeSave");
            }
            else if (ACT_Delete_Sure == act)
            {
                TakePhotoUI.self.SendDeletePhoto();
            }
        }
    }
    /// <summary>
    /// Size passed to the Android TakePhoto call with every capture.
    /// </summary>
    private const int BigPhoto_width = 700;
    private const int BigPhoto_height = 500;

    private string bigPhoto_path;//大照片的文件目录
    private string smallPhoto_path;//小照片的文件目录

    /// <summary>
    /// Last note known to be on the server, set by a successful 855 reply or by the album load. It
    /// is static, so it outlives the panel, and submit compares against it to block resending the
    /// same text.
    /// </summary>
    private static String photoNote;
    //控件
    private GameObject obj_close;//关闭按钮
    private Transform trans_right;//右侧容器

    private UIInput input_Desc;//输入框
    private UIImageButton img_Submit;//提交按钮
    private UIToggle toggle_friend;//允许非好友查看

    private GameObject obj_delete;//删除照片
    private GameObject obj_takePhoto;//修改拍照
    private GameObject obj_Album;//修改相册

    private UITexture texture_photo;//照片
    private GameObject obj_leftTakePhoto;//拍照按钮
    private GameObject obj_leftAlbum;//相册按钮

    private GameObject[] _top_BtnArr;//跳转按钮
    private UILabel lab_friendCount;//好友数量
    private UILabel lab_blackFriendCount;//黑名单数量
    /// <summary>
    /// Folder the next downloaded picture is written into. DownLoadPic sets it just before starting
    /// a download, and PicDownloadListener reads it when the data arrives.
    /// </summary>
    public static string curPath;

    public static UI OpenUI(int id, UI preUI = null, System.Object objEx = null)
    {
        // A later open reuses the existing panel and shows it again; the top buttons only hide it.
        if (self == null)
        {
            GameObject _TakePhotoUIUI = UIManager.MakeUI("UI/Prefabs/Panel-TakePhotoUI", GameRoot.root_AllUI);
            _TakePhotoUIUI.name = "Panel-TakePhotoUI";
        }
        else
        {
            self.ShowUI();
        }
        //放在ShowUI()之后，Hashtable才能取到preUI，对应DestroyUI中的BackUI操作
        UIManager.UISet(id, self, preUI);
        return self;
    }

    /// <summary>
    /// 得到当前已经打开的"Panel-TakePhotoUI"面板 
    /// </summary>
    /// <returns></returns>
    public static TakePhotoUI GetInstance()
    {
        return TakePhotoUI.self;
    }

    //Awake在构造后执行
    void Awake()
    {
        TakePhotoUI.self = this;
        TouchCenter.registerListener(this);

        Transform panelTop = transform.Find("Panel-Top");
        obj_close = panelTop.Find("Btn-Close").gameObject;

        // Top buttons are found by the names Btn-1 to Btn-4. Index 0 holds the friend count label
        // and index 3 the blacklist count label.
        _top_BtnArr = new GameObject[4];
        for (int i = 0; i < _top_BtnArr.Length; i++)
        {
            _top_BtnArr[i] = panelTop.Find("Btn-" + (i + 1)).gameObject;
        }
        lab_friendCount = Tools.findObjInChild(_top_BtnArr[0], "Lab-Count").GetComponent<UILabel>();
        lab_blackFriendCount = Tools.findObjInChild(_top_BtnArr[3], "Lab-Count").GetComponent<UILabel>();


        Transform panelLeft = transform.Find("Panel-Left");
        texture_photo = panelLeft.Find("Texture_photo").GetComponent<UITexture>();
        obj_leftTakePhoto = panelLeft.Find("Btn-takePhoto").gameObject;
        obj_leftAlbum = panelLeft.Find("Btn-Album").gameObject;

        trans_right = transform.Find("Panel-Right");
        input_Desc = trans_right.Find("Input-Desc").GetComponent<UIInput>();
        img_Submit = trans_right.Find("ImgBtn-Submit").GetComponent<UIImageButton>();
        toggle_friend = trans_right.Find("Toggle-friend").GetComponent<UIToggle>();
        obj_delete = trans_right.Find("Btn-deletePhoto").gameObject;
        obj_Album = trans_right.Find("Btn-Album").gameObject;
        obj_takePhoto = trans_right.Find("Btn-takePhoto").gameObject;

        // Both caches sit beside the resource folder. The big photo folder is also where captures
        // are saved and where DownLoadPic caches "myphoto/" downloads.
        bigPhoto_path = Tools.GetResPathDirectoryInfo().Parent.FullName + "/cache/myphoto/";
        smallPhoto_path = Tools.GetResPathDirectoryInfo().Parent.FullName + "/cache/thumb/";

        // The request goes out before the labels are filled, and its reply arrives later in
        // callBack (act 851). Each label reads "online/total", with a total of 0 when the list is
        // null.
        SendPlayerAlbum(GameData.mainRole.Id);
        lab_friendCount.text = GameData.mainRole.GetFriendCountOnline() + "/" + ((null == GameData.mainRole.FriendList) ? 0 : GameData.mainRole.FriendList.Count);
        lab_blackFriendCount.text = GameData.mainRole.GetBlackFriendCountOnline() + "/" + ((null == GameData.mainRole.BlackFriendList) ? 0 : GameData.mainRole.BlackFriendList.Count);
    }

    /// <summary>
    /// True from the album reply until the picture is shown or its download fails; while it is
    /// true, the close and top buttons are ignored.
    /// </summary>
    private bool isWait;

    // Use this for initialization
    void Start()
    {

    }

    //这里只带GameObject参数的函数，UITouchListener接口的OnPress()以及OnClick()函数不会被调用
    public bool OnMyPress(GameObject gameObject)
    {
        return false;
    }
    /// <summary>
    /// Returns false (not consumed) while a network request is pending, so the click can pass on to
    /// other listeners.
    /// </summary>
    public bool OnMyClick(GameObject sender)
    {
        if (GameData.httpSender.NetNeedWaitResult())
        {
            return false;
        }
        Print.printString("拍照界面上点击的名称=" + sender.name);
        if (sender == obj_close)
        {
            if (isWait)
            {
                return true;
            }
            // Close tears down SocialContactUI when it is open; this handler does not call
            // DestroyUI on this panel itself.
            if (null != SocialContactUI.GetInstance())
            {
                SocialContactUI.GetInstance().DestroyUI();
            }
            return true;
        }
        if (sender == toggle_friend.gameObject)
        {
            // The toggle is checked when non-friends are not allowed, so the flag is its inverse.
            // Only the local role is updated here; no request is sent.
            GameData.mainRole.IsAllowNotFriend = !toggle_friend.value;
            return true;
        }
        if (sender == obj_delete)
        {
            UI_Alert.ShowOperate("删除", "确定要删除照片？", new MyGameListener(ACT_Delete_Sure, "确定", null));
            return true;
        }

        if (sender == obj_leftTakePhoto || sender == obj_takePhoto)
        {
            // With no photo yet the capture starts at once; otherwise a confirmation dialog runs
            // it through MyGameListener.
            if (string.IsNullOrEmpty(GameData.mainRole.BigPhoto_name))
            {
                AddPhoto("takePhoto");
            }
            else
            {
                UI_Alert.ShowOperate("拍照", "您当前已有照片，是否上传新的靓照进行替换？", new MyGameListener(ACT_TakePhoto_Sure, "确定", null));
            }
            return true;
        }
        if (sender == obj_leftAlbum || sender == obj_Album)
        {
            if (string.IsNullOrEmpty(GameData.mainRole.BigPhoto_name))
            {
                AddPhoto("takeSave");
            }
            else
            {
                UI_Alert.ShowOperate("相册", "您当前已有照片，是否上传新的靓照进行替换？", new MyGameListener(ACT_Album_Sure, "确定", null));
            }
            return true;
        }
        if (sender == img_Submit.gameObject)
        {
            // The description must be 1 to 60 characters long and differ from photoNote before 855
            // is sent.
            if (string.IsNullOrEmpty(input_Desc.value))
            {
                UI_Alert.ShowAlert("请输入描述内容！");
                return true;
            }
            if (input_Desc.value.Length > 60)
            {
                UI_Alert.ShowAlert("描述内容过长！");
                return true;
            }
            if (!string.IsNullOrEmpty(photoNote) && photoNote.Equals(input_Desc.value))
            {
                UI_Alert.ShowAlert("已上传相同的描述！");
                return true;
            }
            SendUpdatePhotoNote();
            return true;
        }

        // The three handled top buttons hide this panel and open UI 501 with 1, 2 or 4 as the
        // extra argument, so a later OpenUI can show this panel again.
        if (sender == _top_BtnArr[0])
        {
            if (isWait)
            {
                return true;
            }
            HideUI();
            UIManager.OpenUI(501, null, 1, true);
            return true;
        }

        if (sender == _top_BtnArr[1])
        {
            if (isWait)
            {
                return true;
            }
            HideUI();
            UIManager.OpenUI(501, null, 2, true);
            return true;
        }
        if (sender == _top_BtnArr[3])
        {
            if (isWait)
            {
                return true;
            }
            HideUI();
            UIManager.OpenUI(501, null, 4, true);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only warns about length; the text is left as it is.
    /// </summary>
    public void OnInputComplete()
    {
        if (!string.IsNullOrEmpty(input_Desc.value) && input_Desc.value.Length > 60)
        {
            UI_Alert.ShowAlert("描述内容过长！");
        }
    }

    /// <summary>
    /// Receives the saved picture's file name, relative to bigPhoto_path; an empty name means
    /// nothing was saved.
    /// </summary>
    public void message(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return;
        }
        byte[] bytes_photo = Tools.readFileToBytes(bigPhoto_path + str);
        // With no current photo this is a first upload (852), and the photo area and right panel
        // are revealed; otherwise 854 replaces the photo. The file name travels with the request
        // so the reply can rename the file.
        if (string.IsNullOrEmpty(GameData.mainRole.BigPhoto_name))
        {
            texture_photo.gameObject.SetActive(true);
            obj_leftTakePhoto.SetActive(false);
            obj_leftAlbum.SetActive(false);
            trans_right.gameObject.SetActive(true);
            SendUpPhoto(bytes_photo, str);
        }
        else
        {
            SendUpdatePhoto(bytes_photo, str);
        }
        // The picture is shown from the local bytes right away, before the server replies.
        // LoadImage replaces the 4x4 placeholder size with the image's own size.
        Texture2D texture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
        texture.LoadImage(bytes_photo);
        texture_photo.mainTexture = texture;
    }

    //从相册或者相机拿到当前图片
    void AddPhoto(string act)
    {
        // act is "takePhoto" or "takeSave". The file name is the current time in milliseconds:
        // DateTime ticks are 100 ns, so 637000000000000000 ticks divided by 10000 gives
        // "63700000000000.jpg".
        Tools.EnsureFolders(bigPhoto_path);
        Tools.EnsureFolders(smallPhoto_path);
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("TakePhoto", act, bigPhoto_path, "Panel-TakePhotoUI", "message", DateTime.Now.Ticks / 10000 + ".jpg", BigPhoto_width, BigPhoto_height);
    }

    public override void DestroyUI()
    {
        base.DestroyUI();
        self = null;
    }

    //上传照片
    private void SendUpPhoto(byte[] pic, string picName)
    {
        // Every request here starts with the action, the server time and the session id (an empty
        // string when it is null). 852 then writes the byte count, the bytes and an empty string.
        short action = 852;
        DataOutputStream dout = new DataOutputStream();
        dout.writeShort(action);
        dout.writeLong(GameData.GetServerTime());
        dout.writeUTF((null != GameData.sessionId) ? GameData.sessionId : "");
        dout.writeInt(pic.Length);
        dout.writeBytes(pic);
        dout.writeUTF(string.Empty);
        string sendDebugInfo = "发送上传照片请求";
        Print.printString("TakePhotoUI SendUpPhoto()=" + sendDebugInfo);
        GameData.httpSender.send(action, dout.toByteArray(), this, sendDebugInfo,picName);
    }

    //更新照片
    private void SendUpdatePhoto(byte[] pic, string picName)
    {
        // 854 writes a 0 byte before the length and bytes and has no trailing string.
        short action = 854;
        DataOutputStream dout = new DataOutputStream();
        dout.writeShort(action);
        dout.writeLong(GameData.GetServerTime());
        dout.writeUTF((null != GameData.sessionId) ? GameData.sessionId : "");
        dout.writeByte(0);
        dout.writeInt(pic.Length);
        dout.writeBytes(pic);
        string sendDebugInfo = "发送更新照片请求";
        Print.printString("TakePhotoUI SendUpdatePhoto()=" + sendDebugInfo);
        GameData.httpSender.send(action, dout.toByteArray(), this, sendDebugInfo, picName);
    }

    //下载照片
    private void SendDownPhoto(int playId, byte isBig)//isBig 0为小图，1为大图
    {
        // Payload is the player id, a 0 byte and then isBig.
        short action = 853;
        DataOutputStream dout = new DataOutputStream();
        dout.writeShort(action);
        dout.writeLong(GameData.GetServerTime());
        dout.writeUTF((null != GameData.sessionId) ? GameData.sessionId : "");
        dout.writeInt(playId);
        dout.writeByte(0);
        dout.writeByte(isBig);
        string sendDebugInfo = "发送下载照片请求 playId = " + playId +",";
        Print.printString("TakePhotoUI SendDownPhoto()=" + sendDebugInfo);
        GameData.httpSender.send(action, dout.toByteArray(), this, sendDebugInfo);
    }

    //更新照片描述
    private void SendUpdatePhotoNote()
    {
        // Payload is a 0 byte followed by the current input text.
        short action = 855;
        DataOutputStream dout = new DataOutputStream();
        dout.writeShort(action);
        dout.writeLong(GameData.GetServerTime());
        dout.writeUTF((null != GameData.sessionId) ? GameData.sessionId : "");
        dout.writeByte(0);
        dout.writeUTF(input_Desc.value);
        string sendDebugInfo = "发送更新照片描述 desc = " + input_Desc.value;
        Print.printString("TakePhotoUI SendUpdatePhotoNote()=" + sendDebugInfo);
        GameData.httpSender.send(action, dout.toByteArray(), this, sendDebugInfo);
    }

    //删除照片
    private void SendDeletePhoto()
    {
        // Payload is a single 0 byte after the common header.
        short action = 856;
        DataOutputStream dout = new DataOutputStream();
        dout.writeShort(action);
        dout.writeLong(GameData.GetServerTime());
        dout.writeUTF((null != GameData.sessionId) ? GameData.sessionId : "");
        dout.writeByte(0);
        string sendDebugInfo = "发送删除照片请求";
        Print.printString("TakePhotoUI SendDeletePhoto()=" + sendDebugInfo);
        GameData.httpSender.send(action, dout.toByteArray(), this, sendDebugInfo);
    }

    //获取指定玩家相册
    private void SendPlayerAlbum(int playerId)
    {
        // Payload is the player id; the reply is handled by callBack under 851.
        short action = 851;
        DataOutputStream dout = new DataOutputStream();
        dout.writeShort(action);
        dout.writeLong(GameData.GetServerTime());
        dout.writeUTF((null != GameData.sessionId) ? GameData.sessionId : "");
        dout.writeInt(playerId);
        string sendDebugInfo = "发送获取指定玩家相册请求 playerId = " + playerId;
        Print.printString("TakePhotoUI SendPlayerAlbum()=" + sendDebugInfo);
        GameData.httpSender.send(action, dout.toByteArray(), this, sendDebugInfo);
    }

    public void callBack(int act, int result, string strData)
    {

    }

    /// <summary>
    /// Result 0 is handled per action, result 1 shows strData as an alert, and any other result is
    /// ignored. An exception only logs its stack trace, so the remaining steps of that branch are
    /// skipped.
    /// </summary>
    public void callBack(int act, int result, string strData, string sendDebugInfo, System.Object objEx)
    {
        try
        {
            Print.printString("TakePhotoUI 联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);
            if (result == 0)
            {
                if (act == 852)
                {
                    Debug.LogError("=====上传照片=====strData = " + strData);
                    // strData is the server's base name for the photo. Anything that is not a bare
                    // file name is rejected, so it cannot build paths outside the cache folders.
                    if (!IsPlainFileName(strData))
                    {
                        Print.printString("照片名称无效=" + strData);
                        return;
                    }
                    // Checked before BigPhoto_name is assigned, so the alert can tell a first
                    // upload from a replacement.
                    if (string.IsNullOrEmpty(GameData.mainRole.BigPhoto_name))
                    {
                        UI_Alert.ShowAlert("恭喜你成功上传了第一张靓照！");
                    }
                    else
                    {
                        UI_Alert.ShowAlert("替换成功！");
                    }
                    // For "p1" the names become "p1.jpg" and "p1s.jpg". The local capture, passed
                    // back as objEx, is renamed to the big name so DownLoadPic later finds it in
                    // the cache instead of downloading it.
                    GameData.mainRole.BigPhoto_name = strData + ".jpg";
                    GameData.mainRole.SmallPhoto_name = strData + "s.jpg";
                    File.Move(bigPhoto_path + (String)objEx, bigPhoto_path + GameData.mainRole.BigPhoto_name);
                }
                else if (act == 853)
                {
                }
                else if (act == 854)
                {
                    Debug.LogError("=====上传照片=====strData = " + strData);
                    if (!IsPlainFileName(strData))
                    {
                        Print.printString("照片名称无效=" + strData);
                        return;
                    }
                    GameData.mainRole.BigPhoto_name = strData + ".jpg";
                    GameData.mainRole.SmallPhoto_name = strData + "s.jpg";
                    File.Move(bigPhoto_path + (String)objEx, bigPhoto_path + GameData.mainRole.BigPhoto_name);
                    UI_Alert.ShowAlert("替换成功！");
                }
                else if (act == 855)
                {
                    // Takes the note from the input field as it stands when the reply arrives.
                    photoNote = input_Desc.value;
                    UI_Alert.ShowAlert("更新成功");
                }
                else if (act == 851)
                {

                    // The reply is a JSON array whose first element holds the name, the note and
                    // the allow flag (0 means not allowed). When either level is empty, nothing
                    // changes and the panel keeps its no-photo layout.
                    JSONObject jsonObj = JSON.Load(strData);
                    JSONObject data;
                    if (null != jsonObj && jsonObj.Count > 0)
                    {
                        data = jsonObj[0];
                        if (null != data && data.Count > 0)
                        {
                            if (!IsPlainFileName((string)data[0]))
                            {
                                Print.printString("照片名称无效=" + (string)data[0]);
                                return;
                            }
                            GameData.mainRole.BigPhoto_name = (string)data[0] + ".jpg";
                            GameData.mainRole.SmallPhoto_name = (string)data[0] + "s.jpg";
                            photoNote = (String)data[1];
                            input_Desc.value = photoNote;
                            GameData.mainRole.IsAllowNotFriend = (int)data[2] == 0 ? false : true;
                            toggle_friend.value = !GameData.mainRole.IsAllowNotFriend;

                            // Set before DownLoadPic, which clears it at once if the picture is
                            // already cached and the panel is active.
                            isWait = true;

                            DownLoadPic("myphoto/", GameData.mainRole.BigPhoto_name, GameData.mainRole.Id);
                            texture_photo.gameObject.SetActive(true);
                            obj_leftTakePhoto.SetActive(false);
                            obj_leftAlbum.SetActive(false);
                            trans_right.gameObject.SetActive(true);
                        }
                    }

                }
                else if (act == 856)
                {
                    // Both cached files are deleted using the names still stored, and only then
                    // are the names cleared; clearing them first would lose the paths.
                    Tools.deleteFile(self.bigPhoto_path + GameData.mainRole.BigPhoto_name);
                    Tools.deleteFile(self.smallPhoto_path + GameData.mainRole.SmallPhoto_name);
                    self.texture_photo.gameObject.SetActive(false);
                    self.obj_leftTakePhoto.SetActive(true);
                    self.obj_leftAlbum.SetActive(true);
                    self.trans_right.gameObject.SetActive(false);
                    GameData.mainRole.BigPhoto_name = string.Empty;
                    GameData.mainRole.SmallPhoto_name = string.Empty;
                    UI_Alert.ShowAlert("删除成功");
                }
            }
            else if (result == 1)
            {
                UI_Alert.ShowAlert(strData);
            }
        }
        catch (Exception ex)
        {
            Print.printString("异常=" + ex.StackTrace);
        }
    }

    /// <summary>
    /// Accepts only a single name with no folder part. "p1.jpg" passes; "a/p1.jpg" fails because
    /// GetFileName returns "p1.jpg"; "a\p1.jpg" fails on the explicit backslash test, which matters
    /// where backslash is not a path separator. "." and ".." fail too.
    /// </summary>
    private static bool IsPlainFileName(string name)
    {
        return !string.IsNullOrEmpty(name)
            && name == Path.GetFileName(name)
            && name != "." && name != ".."
            && name.IndexOf('\\') < 0
            && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
    }

    /// <summary>
    /// filePath is a folder under cache, such as "myphoto/". A name that fails IsPlainFileName is
    /// ignored: nothing is downloaded and isWait is left unchanged.
    /// </summary>
    public static void DownLoadPic(string filePath, string picName, int playerId)
    {
        if (IsPlainFileName(picName))
        {
            string destPath = Tools.GetResPathDirectoryInfo().Parent.FullName + "/cache/" + filePath;
            if (!Tools.findFile(destPath + picName))
            {
                Print.printError("不存在要下载");
                TakePhotoUI.curPath = destPath;
                Tools.EnsureFolders(destPath);
                // The URL is built from the server download host, "photo/", the player id and the
                // picture name.
                GameData.DownLoadPic("http://" + GameData.server_downLoadUrl + "photo/" + playerId + "/" + picName, new PicDownloadListener());
            }
            else
            {
                Print.printError("本地已存在");
                byte[] bytes = Tools.readFileToBytes(destPath + picName);
                if (null != bytes)
                {
                    Texture2D texture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
                    texture.LoadImage(bytes);
                    // The panel must exist and be active; otherwise the texture goes to
                    // SocialContactUI if it is open, and is dropped if neither is available.
                    if (self && self.gameObject.activeSelf)
                    {
                        self.texture_photo.mainTexture = texture;
                        self.isWait = false;
                    }
                    else if (null != SocialContactUI.GetInstance())
                    {
                        SocialContactUI.SetPhotoUITexture(texture);
                    }

                }
            }
        }
    }

    public class PicDownloadListener : NetBinaryListener, NetListener
    {
        public void callBack(int act, int result, string strData)
        {

        }

        /// <summary>
        /// objEx is the picture URL, and the name is whatever follows its last '/', so
        /// ".../photo/7/p1.jpg" gives "p1.jpg".
        /// </summary>
        public void callBack(int act, int result, byte[] binData, System.Object objEx)
        {
            if (result == 0)
            {
                string picUrl = (string)objEx;
                string picName = picUrl.Substring(picUrl.LastIndexOf('/') + 1);
                if (TakePhotoUI.IsPlainFileName(picName))
                {
                    // The file is cached only when the name is plain, but the texture is shown
                    // either way.
                    Tools.writeFileFromBytes(binData, TakePhotoUI.curPath + picName);
                }
                Texture2D texture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
                texture.LoadImage(binData);
                if (TakePhotoUI.self && TakePhotoUI.self.gameObject.activeSelf)
                {
                    TakePhotoUI.self.texture_photo.mainTexture = texture;
                    TakePhotoUI.self.isWait = false;
                }
                else if (null != SocialContactUI.GetInstance())
                {
                    SocialContactUI.SetPhotoUITexture(texture);
                }
                Print.printError("Download successed!Name: " + picName);
            }
            else if (TakePhotoUI.self && TakePhotoUI.self.gameObject.activeSelf)
            {
                TakePhotoUI.self.isWait = false;
            }
        }
    }
}
