/*
 * Builds and runs the settings window. Awake finds the child widgets it uses by fixed paths,
 * caches them in fields, fills toggles and labels from GameData and GameMusic, and registers the
 * instance for touch events. OnMyClick handles every tap. It switches the left menu between four
 * form panels, using obj_btn_pre for the highlight and type to pick the form that Submit checks.
 * It also changes audio and message settings, adjusts the shown-player count, and opens confirm
 * dialogs that the nested MyGameListener acts on. The Send methods write a shared header of action
 * code, server time and session id, then post through GameData.httpSender, whose replies come back
 * in callBack.
 */
using Games;
using Sdk;
using System;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// 游戏设置界面
/// </summary>
public class UI_GameSet : UI, NetListener, NetListenerEx, TouchListener
{
    /// <summary>
    /// Prefix for every log line this class writes, including those from the nested MyGameListener.
    /// </summary>
    private const string TAG = "UI_GameSet：";
    /// <summary>
    /// The live instance. Awake sets it, so it stays null until the prefab has been created; OpenUI
    /// and GetInstance both depend on that.
    /// </summary>
    private static UI_GameSet self;
    /// <summary>
    /// Given as the name of the created prefab object, and also passed as the first argument of the
    /// Android CallPhone call.
    /// </summary>
    private const string pfbName = "UI_GameSet";

    private UIButton btn_Close;
    /// <summary>
    /// 绑定身份证，按钮
    /// </summary>
    private GameObject obj_btn_card;
    private UISprite spr_card;
    private UILabel lab_card;
    /// <summary>
    /// 绑定手机，按钮
    /// </summary>
    private GameObject obj_btn_phone;
    private UISprite spr_phone;
    private UILabel lab_phone;
    /// <summary>
    /// 绑定邮箱，按钮
    /// </summary>
    private GameObject obj_btn_email;
    private UISprite spr_email;
    private UILabel lab_email;
    /// <summary>
    /// 修改密码，按钮
    /// </summary>
    private GameObject obj_btn_password;
    private UISprite spr_password;
    private UILabel lab_password;
    /// <summary>
    /// 绑定身份证界面，输入框
    /// </summary>
    private UIInput input_card_BindCard;
    private UIInput input_UserName_BindCard;
    /// <summary>
    /// 绑定手机界面，输入框
    /// </summary>
    private UIInput input_card_BindPhone;
    private UIInput input_phoneNumber;
    private UIInput input_verifyCode;
    /// <summary>
    /// 绑定邮箱界面，输入框
    /// </summary>
    private UIInput input_card_BindEmail;
    private UIInput input_email;
    /// <summary>
    /// 修改密码界面，输入框
    /// </summary>
    private UIInput input_oldPassword;
    private UIInput input_newPassword;
    private UIInput input_confirmPassword;


    /// <summary>
    /// The left-menu button that is selected now. Each menu branch compares against it so that
    /// tapping the current entry does nothing, and UpdateBackground reads it to restore that
    /// button's unselected look. Awake starts it on the ID card button.
    /// </summary>
    private GameObject obj_btn_pre;

    /// <summary>
    /// 绑定的身份证面板
    /// </summary>
    private GameObject obj_panel_Card;
    /// <summary>
    /// 手机绑定面板
    /// </summary>
    private GameObject obj_panel_Phone;
    /// <summary>
    /// 邮箱绑定面板
    /// </summary>
    private GameObject obj_panel_Eamil;
    /// <summary>
    /// 修改密码面板
    /// </summary>
    private GameObject obj_panel_Password;

    /// <summary>
    /// Shown in place of the ID card panel once the server confirms a bind (act 1251, result 0).
    /// </summary>
    private UILabel lab_bindCard;

    private GameObject obj_solveDie;
    private GameObject obj_ChangeServer;
    private GameObject obj_service;
    private GameObject obj_Submit;

    private GameObject obj_add;
    private GameObject obj_reduce;
    private UILabel lab_otherPlayer;
    private UILabel lab_serverName;
    private UILabel lab_phoneNumber;
    private UILabel lab_webUrl;
    private UILabel lab_severTime;
    private UIToggle toggle_Music;
    private UIToggle toggle_Sound;
    private UIToggle toggle_SysMsg;
    private UIToggle toggle_TeamVoice;
    /// <summary>
    /// Picks which form Submit checks: 1 ID card, 2 phone, 3 email, 4 password. It starts at 1 so
    /// that it matches obj_btn_pre starting on the ID card button; these two must be kept in step.
    /// </summary>
    private int type = 1;
    /// <summary>
    /// Action codes carried by MyGameListener so that its callBack knows which confirmed dialog to
    /// carry out. The three values must stay distinct.
    /// </summary>
    private const byte ACT_OpenWebUrl_Sure = 1;
    private const byte ACT_CallPhone_Sure = 2;
    private const byte ACT_OpenService = 3;


    /// <summary>
    /// 打开设置界面
    /// </summary>		
    public static UI OpenUI(int id, UI preUI = null, object objEx = null)
    {
        // When a window already exists it is reused. Otherwise the prefab is created, and its
        // Awake is what assigns self, so UISet below relies on that happening during MakeUI.
        if (null == self)
        {
            GameObject obj = UIManager.MakeUI("UI/Prefabs/UI_GameSet", GameRoot.root_AllUI);
            obj.name = pfbName;
        }
        // Registers the window under id, with preUI as the one before it. Both the new and the
        // reused path return the same instance.
        UIManager.UISet(id, self, preUI);
        return self;
    }
    /// <summary>
    /// 获取设置界面实例
    /// </summary>
    public static UI_GameSet GetInstance()
    {
        // Null when the window has not been created.
        return UI_GameSet.self;
    }

    /// <summary>
    /// Used to check the ID number field of all three bind forms.
    /// </summary>
    public static string RegExp_IDCard = "^\\d{15}|\\d{18}$";
    /// <summary>
    /// Optional area code of 3–4 digits, either in parentheses or followed by a hyphen, then 7–8
    /// digits; or an 11-digit mobile number. For example "(0755)1234567" and "12345678" both match.
    /// </summary>
    public static string RegExp_PhoneNumber = "^((\\(\\d{3,4}\\)|\\d{3,4}-)?\\d{7,8}|\\d{11})$";
    public static string RegExp_Eamil = "^\\w+([-+.]\\w+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*$";
    /// <summary>
    /// Zero or more characters in the range U+4E00 to U+9FA5. isChinese feeds it one character at a
    /// time.
    /// </summary>
    public static string RegExp_Chinese = "^[\\u4e00-\\u9fa5]{0,}$";

    void Awake()
    {
        // self is set first so that GetInstance works from here on. Registering with TouchCenter
        // is what routes taps to OnMyClick.
        self = this;
        TouchCenter.registerListener(this);
        // Every lookup uses a fixed child path in the prefab. If a child is renamed, Find returns
        // null and the chained GetComponent call throws a NullReferenceException.
        btn_Close = transform.Find("Btn-close").GetComponent<UIButton>();
        Transform panelLf = transform.Find("Panel-Left");
        //绑定身份证，按钮
        obj_btn_card = panelLf.Find("BindCard").gameObject;
        spr_card = obj_btn_card.transform.Find("Sprite").GetComponent<UISprite>();
        lab_card = obj_btn_card.transform.Find("Label").GetComponent<UILabel>();
        // The ID card entry is the starting selection, which matches type = 1. UpdateBackground
        // will restore its look on the first switch.
        obj_btn_pre = obj_btn_card;
        //绑定手机，按钮
        obj_btn_phone = panelLf.Find("BindPhone").gameObject;
        spr_phone = obj_btn_phone.transform.Find("Sprite").GetComponent<UISprite>();
        lab_phone = obj_btn_phone.transform.Find("Label").GetComponent<UILabel>();
        //绑定邮箱，按钮
        obj_btn_email = panelLf.Find("BindEmail").gameObject;
        spr_email = obj_btn_email.transform.Find("Sprite").GetComponent<UISprite>();
        lab_email = obj_btn_email.transform.Find("Label").GetComponent<UILabel>();
        //修改密码，按钮
        obj_btn_password = panelLf.Find("ModifyPassword").gameObject;
        spr_password = obj_btn_password.transform.Find("Sprite").GetComponent<UISprite>();
        lab_password = obj_btn_password.transform.Find("Label").GetComponent<UILabel>();
        //绑定身份证的label
        lab_bindCard = panelLf.Find("Label-card").GetComponent<UILabel>();

        //绑定身份证的面板
        obj_panel_Card = panelLf.Find("Panel-BindCard").gameObject;
        input_card_BindCard = obj_panel_Card.transform.Find("Input_Card").GetComponent<UIInput>();
        input_UserName_BindCard = obj_panel_Card.transform.Find("Input_name").GetComponent<UIInput>();
        //修改密码面板
        obj_panel_Password = panelLf.Find("Panel-ModifyPassword").gameObject;
        input_confirmPassword = obj_panel_Password.transform.Find("Input_confirmPas").GetComponent<UIInput>();
        input_newPassword = obj_panel_Password.transform.Find("Input_NewPassword").GetComponent<UIInput>();
        input_oldPassword = obj_panel_Password.transform.Find("Input_OldPassword").GetComponent<UIInput>();

        //绑定邮箱面板
        obj_panel_Eamil = panelLf.Find("Panel-BindEmail").gameObject;
        input_card_BindEmail = obj_panel_Eamil.transform.Find("Input_Card").GetComponent<UIInput>();
        input_email = obj_panel_Eamil.transform.Find("Input_email").GetComponent<UIInput>();
        //绑定手机面板
        obj_panel_Phone = panelLf.Find("Panel-BindPhone").gameObject;
        input_card_BindPhone = obj_panel_Phone.transform.Find("Input_Card").GetComponent<UIInput>();
        input_phoneNumber = obj_panel_Phone.transform.Find("Input_phoneNumber").GetComponent<UIInput>();
        input_verifyCode = obj_panel_Phone.transform.Find("Input_code").GetComponent<UIInput>();
        //提交按钮
        obj_Submit = panelLf.Find("ImgBtn-submit").gameObject;

        Transform panelRt = transform.Find("Panel-Right");
        Transform panelNum = panelRt.Find("Panel-num");
        obj_add = panelNum.Find("Btn-add").gameObject;
        obj_reduce = panelNum.Find("Btn-reduce").gameObject;
        lab_otherPlayer = panelNum.Find("Lab-otherPlayer").GetComponent<UILabel>();
        // Shows the stored count. The add and reduce branches of OnMyClick keep this label in step
        // later.
        lab_otherPlayer.text = GameData.curSetOtherPlayerCount + "";

        obj_solveDie = panelRt.Find("ImgBtn-solve").gameObject;
        obj_ChangeServer = panelRt.Find("ImgBtn-changeServer").gameObject;
        toggle_Music = panelRt.Find("Toggle-music").GetComponent<UIToggle>();
        // The toggles start from the saved settings. The click handlers later compare against
        // these stored values, not only against the toggle state.
        toggle_Music.value = GameMusic.UserMusicSet;
        toggle_Sound = panelRt.Find("Toggle-sound").GetComponent<UIToggle>();
        toggle_Sound.value = GameMusic.UserSountSet;
        toggle_SysMsg = panelRt.Find("Toggle-sysMsg").GetComponent<UIToggle>();
        toggle_SysMsg.value = GameData.isReceiveSysMsg;
        toggle_TeamVoice = panelRt.Find("Toggle-teamVoice").GetComponent<UIToggle>();
        toggle_TeamVoice.value = GameData.isOtherPlayerVoice;
        lab_serverName = panelRt.Find("Lab-serverName").GetComponent<UILabel>();
        lab_serverName.text = GameData.serverName;
        Transform panelBm = transform.Find("Panel-Bottom");
        lab_phoneNumber = panelBm.Find("Lab-PhoneNum").GetComponent<UILabel>();
        lab_phoneNumber.text = GameData.phoneNumber;
        lab_webUrl = panelBm.Find("Lab-url").GetComponent<UILabel>();
        lab_webUrl.text = GameData.webUrl;
        // The text of this label is written in Update, not here.
        lab_severTime = panelBm.Find("Lab-time").GetComponent<UILabel>();
        obj_service = panelBm.Find("ImgBtn-service").gameObject;

    }

    /// <summary>
    /// Returns true when the tapped object belongs to this window. It returns false for objects it
    /// does not recognize, and for every tap while an HTTP request is waiting for its result.
    /// </summary>
    public Boolean OnMyClick(GameObject obj)
    {
        // While httpSender is waiting for a reply, all taps are refused, including Close.
        if (GameData.httpSender.NetNeedWaitResult())
        {
            return false;
        }
        // Logs the name of each tapped object before dispatch.
        Print.printString("设置界面上点击的名称=" + obj.name);
        if (obj == btn_Close.gameObject)
        {
            DestroyUI();
            return true;
        }
        //绑定身份证，菜单按钮
        if (obj == obj_btn_card)
        {
            // Tapping the selected entry again does nothing. Otherwise the old highlight is
            // restored first, then this button gets the selected look (sprite menubg_pub05, width
            // 133, black text, scale 0.8, against 127, white and 0.7 when unselected), its panel
            // is shown and type is set.
            if (obj_btn_card != obj_btn_pre)
            {
                UpdateBackground();
                spr_card.spriteName = "menubg_pub05";
                spr_card.width = 133;
                lab_card.color = Color.black;
                lab_card.effectColor = Color.black;
                lab_card.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                obj_btn_pre = obj_btn_card;
                ObjVisible(obj);
                type = 1;
            }
            return true;
        }
        //绑定邮箱，菜单按钮
        else if (obj == obj_btn_email)
        {
            // The email and phone entries require GameData.isBindCard. Without it only an alert
            // appears, and the selection, the panel and type stay as they were.
            if (GameData.isBindCard)
            {
                if (obj_btn_email != obj_btn_pre)
                {
                    UpdateBackground();

                    spr_email.spriteName = "menubg_pub05";
                    spr_email.width = 133;
                    lab_email.color = Color.black;
                    lab_email.effectColor = Color.black;
                    lab_email.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

                    obj_btn_pre = obj_btn_email;
                    ObjVisible(obj);
                    type = 3;
                }
            }
            else
            {
                UI_Alert.ShowAlert("请先绑定身份证！", 1.0f);
            }

            return true;
        }
        //修改密码菜单按钮
        else if (obj == obj_btn_password)
        {
            // The password entry has no ID card condition, unlike email and phone.
            if (obj_btn_password != obj_btn_pre)
            {
                UpdateBackground();

                spr_password.spriteName = "menubg_pub05";
                spr_password.width = 133;
                lab_password.color = Color.black;
                lab_password.effectColor = Color.black;
                lab_password.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                obj_btn_pre = obj_btn_password;
                ObjVisible(obj);
                type = 4;
            }
            return true;
        }
        //绑定手机，菜单按钮
        else if (obj == obj_btn_phone)
        {
            // The phone entry sets type 2 even though it comes after email (3) in this chain;
            // Submit only cares about the number.
            if (GameData.isBindCard)
            {
                if (obj_btn_phone != obj_btn_pre)
                {
                    UpdateBackground();

                    spr_phone.spriteName = "menubg_pub05";
                    spr_phone.width = 133;
                    lab_phone.color = Color.black;
                    lab_phone.effectColor = Color.black;
                    lab_phone.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

                    obj_btn_pre = obj_btn_phone;
                    ObjVisible(obj);
                    type = 2;
                }
            }
            else
            {
                UI_Alert.ShowAlert("请先绑定身份证！", 1.0f);
            }
            return true;
        }
        //提交按钮
        else if (obj == obj_Submit)
        {
            // Submit checks only the form that type names. Checks run in a fixed order, empty
            // fields first and formats after, and the first failure shows its alert and stops. For
            // example, an ID form with a number but no name alerts about the name before the
            // number format is ever tested.
            if (type == 1)//身份证绑定
            {
                if (string.IsNullOrEmpty(input_card_BindCard.value))
                {
                    UI_Alert.ShowAlert("请输入身份证号！", 1.0f);
                    return true;
                }
                else if (string.IsNullOrEmpty(input_UserName_BindCard.value))
                {
                    UI_Alert.ShowAlert("请输入您的姓名！", 1.0f);
                    return true;
                }
                else if (!Regex.IsMatch(input_card_BindCard.value, RegExp_IDCard))
                {
                    UI_Alert.ShowAlert("身份证格式错误！", 1.0f);
                    return true;
                }
                else if (!isChinese(input_UserName_BindCard.value))
                {
                    UI_Alert.ShowAlert("名字格式错误！", 1.0f);
                    return true;
                }
            }
            else if (type == 2)//绑定手机
            {
                // Phone form order: ID empty, phone empty, code empty, ID format, phone format.
                if (string.IsNullOrEmpty(input_card_BindPhone.value))
                {
                    UI_Alert.ShowAlert("请输入身份证号！", 1.0f);
                    return true;
                }
                else if (string.IsNullOrEmpty(input_phoneNumber.value))
                {
                    UI_Alert.ShowAlert("请输入手机号码！", 1.0f);
                    return true;
                }
                else if (string.IsNullOrEmpty(input_verifyCode.value))
                {
                    UI_Alert.ShowAlert("请输入验证码！", 1.0f);
                    return true;
                }
                else if (!Regex.IsMatch(input_card_BindPhone.value, RegExp_IDCard))
                {
                    UI_Alert.ShowAlert("身份证格式错误！", 1.0f);
                    return true;
                }
                else if (!Regex.IsMatch(input_phoneNumber.value, RegExp_PhoneNumber))
                {
                    UI_Alert.ShowAlert("手机号码格式错误！", 1.0f);
                }
            }
            else if (type == 3)//绑定邮箱
            {
                // Email form order: ID empty, email empty, ID format, email format.
                if (string.IsNullOrEmpty(input_card_BindEmail.value))
                {
                    UI_Alert.ShowAlert("请输入身份证号！", 1.0f);
                    return true;
                }
                else if (string.IsNullOrEmpty(input_email.value))
                {
                    UI_Alert.ShowAlert("请输入您的邮箱！", 1.0f);
                    return true;
                }
                else if (!Regex.IsMatch(input_card_BindEmail.value, RegExp_IDCard))
                {
                    UI_Alert.ShowAlert("身份证格式错误！", 1.0f);
                    return true;
                }
                else if (!Regex.IsMatch(input_email.value, RegExp_Eamil))
                {
                    UI_Alert.ShowAlert("邮箱格式错误！", 1.0f);
                    return true;
                }
            }
            else if (type == 4)//修改密码
            {
                if (string.IsNullOrEmpty(input_oldPassword.value))
                {
                    UI_Alert.ShowAlert("请输入旧密码！", 1.0f);
                    return true;
                }
                else if (string.IsNullOrEmpty(input_newPassword.value))
                {
                    UI_Alert.ShowAlert("请输入新密码！", 1.0f);
                    return true;
                }
                else if (string.IsNullOrEmpty(input_confirmPassword.value))
                {
                    UI_Alert.ShowAlert("请输入确认密码！", 1.0f);
                    return true;
                }
                //1、判断旧密码
                else if (!GameData.userPassWord.Equals(input_oldPassword.value))
                {
                    UI_Alert.ShowAlert("旧密码输入错误！", 1.0f);
                    return true;
                }
                //2、判断新密码
                else if (!input_newPassword.value.Equals(input_confirmPassword.value))
                {
                    UI_Alert.ShowAlert("新密码两次输入密码不一致！", 1.0f);
                    return true;
                }
            }
            return true;
        }
        else if (obj == toggle_Music.gameObject)
        {
            // This branches on the stored setting, not on the toggle. Turning music off always
            // goes through. Turning it on can be refused when SetMusicOnOffByUser returns false,
            // and the toggle is then forced back to off so that it matches the setting.
            if (GameMusic.UserMusicSet)
            {
                GameMusic.SetMusicOnOffByUser(false);
            }
            else
            {
                if (!GameMusic.SetMusicOnOffByUser(true))
                {
                    toggle_Music.value = false;
                }
            }
            return true;
        }
        else if (obj == toggle_Sound.gameObject)
        {
            // Same pattern as music, through SetSoundOnOffByUser.
            if (GameMusic.UserSountSet)
            {
                GameMusic.SetSoundOnOffByUser(false);
            }
            else
            {
                if (!GameMusic.SetSoundOnOffByUser(true))
                {
                    toggle_Sound.value = false;
                }
            }
            return true;
        }
        else if (obj == toggle_SysMsg.gameObject)
        {
            // Copies the toggle's value as it stands when the click is handled.
            GameData.isReceiveSysMsg = toggle_SysMsg.value;
            return true;
        }
        else if (obj == toggle_TeamVoice.gameObject)
        {
            // Copies the team-voice toggle's value into GameData in the same way.
            GameData.isOtherPlayerVoice = toggle_TeamVoice.value;
            return true;
        }
        //绑定身份输入框
        else if (obj == input_card_BindCard.gameObject || obj == input_card_BindPhone || obj == input_card_BindEmail)
        {
            return true;
        }
        //电话号码
        else if (obj == lab_phoneNumber.gameObject)
        {
            // The phone, website and service entries open a confirm dialog first. The action
            // itself runs only in MyGameListener.callBack, keyed by the code passed here.
            UI_Alert.ShowOperate("提示", "是否拨打游戏客服电话？", new MyGameListener(ACT_CallPhone_Sure, "确定", null));
            return true;
        }
        else if (obj == lab_webUrl.gameObject)
        {
            UI_Alert.ShowOperate("提示", "是否打开官方网站？", new MyGameListener(ACT_OpenWebUrl_Sure, "确定", null));
            return true;
        }
        else if (obj == obj_service)
        {
            UI_Alert.ShowOperate("提示", "是否咨询在线客服？", new MyGameListener(ACT_OpenService, "确定", null));
            return true;
        }
        else if (obj == obj_solveDie)
        {
            // Allowed only when the main role has no FollowTarget. It re-requests a change to the
            // current map when its number is positive, then closes the window. A map number of 0
            // or less sends nothing but still closes the window. With a FollowTarget, an alert
            // shows and the window stays open.
            if (GameData.mainRole.FollowTarget == null)
            {
                int mapNumber = Game.GetInstance().curMapData.Number;
                if (mapNumber > 0)
                {
                    Game.GetInstance().SendChangeMap_Debug(mapNumber);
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
            // Starts the server change and closes this window.
            UI_Login.ChangeServer();
            DestroyUI();
            return true;
        }
        else if (obj == obj_add)
        {
            // Raises the count only while it is below GameData.maxSetOtherPlayerCount, so the
            // count can reach the maximum but never go past it.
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
            // Lowers the count only while it is above 20. From 21 one tap gives 20, and the next
            // tap only shows the alert.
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
        // Returns false for any object not matched above.
        return false;
    }

    /// <summary>
    /// Press events are never handled by this window.
    /// </summary>
    public Boolean OnMyPress(GameObject obj)
    {
        return false;
    }

    void Update()
    {
        if (lab_severTime != null)
        {
            // Rewritten every frame from the server time, as year, month, day, hour and minute
            // with Chinese unit characters between them.
            lab_severTime.text = GameData.GetServerDateTime().ToString("yyyy年MM月dd日 HH:mm");
        }
    }

    /// <summary>
    /// Has no body.
    /// </summary>
    public void OnInputComplete()
    {
    }

    /// <summary>
    /// 判断是否是中文
    /// </summary>
    private Boolean isChinese(String strName)
    {
        // Tests each character on its own against RegExp_Chinese. An empty string returns true
        // because the loop never runs, though Submit rejects empty names before this is called.
        // Characters outside the Basic Multilingual Plane arrive as surrogate pairs, and each half
        // fails, so such names are rejected.
        char[] ch = strName.ToCharArray();
        for (int i = 0; i < ch.Length; i++)
        {
            char c = ch[i];
            if (!Regex.IsMatch(c.ToString(), RegExp_Chinese))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 更新菜单选中背景
    /// </summary>
    private void UpdateBackground()
    {
        // Puts the previously selected button back to its unselected look. It must run before
        // obj_btn_pre is reassigned, or it would reset the button that was just picked.
        if (obj_btn_pre != null)
        {
            if (obj_btn_pre == obj_btn_card)
            {
                spr_card.spriteName = "menubg_pub13";
                spr_card.width = 127;
                lab_card.color = Color.white;
                lab_card.effectColor = Color.white;
                lab_card.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            }
            else if (obj_btn_pre == obj_btn_email)
            {
                spr_email.spriteName = "menubg_pub13";
                spr_email.width = 127;
                lab_email.color = Color.white;
                lab_email.effectColor = Color.white;
                lab_email.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            }
            else if (obj_btn_pre == obj_btn_password)
            {
                spr_password.spriteName = "menubg_pub13";
                spr_password.width = 127;
                lab_password.color = Color.white;
                lab_password.effectColor = Color.white;
                lab_password.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            }
            else if (obj_btn_pre == obj_btn_phone)
            {
                spr_phone.spriteName = "menubg_pub13";
                spr_phone.width = 127;
                lab_phone.color = Color.white;
                lab_phone.effectColor = Color.white;
                lab_phone.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            }
        }
    }

    private void ObjVisible(GameObject obj)
    {
        // All four panels are hidden first, and at most one branch below shows a panel, so at most
        // one form is visible afterwards.
        obj_panel_Card.SetActive(false);
        obj_panel_Password.SetActive(false);
        obj_panel_Eamil.SetActive(false);
        obj_panel_Phone.SetActive(false);
        if (obj == obj_btn_phone)
        {
            obj_panel_Phone.SetActive(true);
        }
        else if (obj == obj_btn_email)
        {
            obj_panel_Eamil.SetActive(true);
        }
        else if (obj == obj_btn_card)
        {
            obj_panel_Card.SetActive(true);
        }
        else if ((obj = obj_btn_password))//修改密码
        {
            obj_panel_Password.SetActive(true);
        }
    }


    /// <summary>
    /// Logs an error-level marker and ignores str.
    /// </summary>
    public void message(string str)
    {
        Debug.LogError("回调==============");
    }

    /// <summary>
    /// 发送绑定身份证给服务器
    /// </summary>
    private void SendBindCard()
    {
        // Every request has the same header: action code as a short, server time as a long, and
        // session id as UTF (an empty string when null). The fields of each request follow; here
        // they are card number, then name. Passing this as the listener routes the reply to
        // callBack.
        short act = 1251;
        Sdk.DataOutputStream dos = new Sdk.DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeUTF(input_card_BindCard.value);
        dos.writeUTF(input_UserName_BindCard.value);
        string debugInfo = "发送绑定身份证，身份证号:" + input_UserName_BindCard.value + ",姓名：" + input_UserName_BindCard.value;
        Print.printString(TAG + "SendBindCard() " + debugInfo);
        GameData.httpSender.send(act, dos.toByteArray(),
                this, debugInfo, null, true, 4000);
    }
    /// <summary>
    /// 发送获取验证码给服务器
    /// </summary>
    private void SendGetCode()
    {
        // Sends only the phone number; the code the user enters later goes out with SendBindPhone.
        short act = 1252;
        Sdk.DataOutputStream dos = new Sdk.DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeUTF(input_phoneNumber.value);
        string debugInfo = "发送获取验证码，手机号:" + input_phoneNumber.value;
        Print.printString(TAG + "SendGetCode() " + debugInfo);
        GameData.httpSender.send(act, dos.toByteArray(),
                this, debugInfo, null, true, 4000);
    }
    /// <summary>
    /// 发送绑定手机给服务器
    /// </summary>
    private void SendBindPhone()
    {
        // Field order after the header is phone, code, then ID number. The email request uses a
        // different order: email first, then ID number.
        short act = 1253;
        Sdk.DataOutputStream dos = new Sdk.DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeUTF(input_phoneNumber.value);
        dos.writeUTF(input_verifyCode.value);
        dos.writeUTF(input_card_BindPhone.value);
        string debugInfo = "发送绑定手机，手机号:" + input_phoneNumber.value + ",身份证:" + input_card_BindPhone.value;
        Print.printString(TAG + "SendBindPhone() " + debugInfo);
        GameData.httpSender.send(act, dos.toByteArray(),
                this, debugInfo, null, true, 4000);
    }
    /// <summary>
    /// 绑定邮箱
    /// </summary>
    private void SendBindEmail()
    {
        // Fields after the header: email address, then the ID number typed in the email panel.
        short act = 1254;
        Sdk.DataOutputStream dos = new Sdk.DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeUTF(input_email.value);
        dos.writeUTF(input_card_BindEmail.value);
        string debugInfo = "发送绑定邮箱，邮箱号:" + input_email.value + ",身份证:" + input_card_BindEmail.value;
        Print.printString(TAG + "SendBindEmail() " + debugInfo);
        GameData.httpSender.send(act, dos.toByteArray(),
                this, debugInfo, null, true, 4000);
    }
    /// <summary>
    /// 修改密码
    /// </summary>
    private void SendModifyPassword()
    {
        // Fields after the header: old password, then new password. debugInfo carries no password
        // text, so neither the log line nor the value passed to send contains it.
        short act = 1255;
        Sdk.DataOutputStream dos = new Sdk.DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeUTF(input_oldPassword.value);
        dos.writeUTF(input_newPassword.value);
        string debugInfo = "发送修改密码";
        Print.printString(TAG + "SendModifyPassword() " + debugInfo);
        GameData.httpSender.send(act, dos.toByteArray(),
                this, debugInfo, null, true, 4000);
    }
    /// <summary>
    /// 发送安全信息
    /// </summary>
    private void SendGetBindState()
    {
        // Sends only the shared header, with no extra fields.
        short act = 1256;
        Sdk.DataOutputStream dos = new Sdk.DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        string debugInfo = "发送得到安全信息绑定状态";
        Print.printString(TAG + "SendGetBindState() " + debugInfo);
        GameData.httpSender.send(act, dos.toByteArray(),
                this, debugInfo, null, true, 4000);
    }

    /// <summary>
    /// 联网回调
    /// </summary>
    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
    {
        // Only act 1251 with result 0 changes this window: it hides the ID panel and shows the
        // bound label. Results 3 or 4, for any act, pass strData to GameSet.AlertReLogin, and
        // other results are ignored. Any exception is logged and not rethrown.
        try
        {
            Print.printString(TAG + "联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData="+strData);
            if (result == 0)
            {
                if (act == 1251)
                {
                    obj_panel_Card.SetActive(false);
                    lab_bindCard.gameObject.SetActive(true);
                    UI_Alert.ShowAlert("绑定成功", 1.0f);
                }
            }
            else if (result == 3 || result == 4)
            {
                GameSet.AlertReLogin(strData);
            }
        }
        catch (Exception e)
        {
            Print.printException(e);
        }

    }
    /// <summary>
    /// This three-argument overload does nothing.
    /// </summary>
    public void callBack(int act, int result, string strData)
    {

    }

    /// <summary>
    /// 点击的事件委托
    /// </summary>
    private class MyGameListener : GameListener
    {

        /// <summary>
        /// The act passed here is the one that comes back in callBack to pick the action.
        /// </summary>
        public MyGameListener(int act, String strData, object objEx) : base(act, strData, objEx)
        {
        }

        /// <summary>
        /// The website and service codes both open GameData.webUrl. The phone code asks the current
        /// Android activity to run CallPhone with pfbName, "message" and GameData.phoneNumber;
        /// AndroidJavaClass works only on an Android device. Any other code does nothing.
        /// </summary>
        public override void callBack(int act, String strData, object objEx)
        {
            Sdk.Print.printString(TAG + "子类GameListener callBack act=" + act + ",strData=" + strData + ",objEx" + objEx);
            if (act == ACT_OpenWebUrl_Sure)
            {
                Application.OpenURL(GameData.webUrl);
            }
            else if (act == ACT_CallPhone_Sure)
            {
                AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject obj = cls.GetStatic<AndroidJavaObject>("currentActivity");
                obj.Call("CallPhone", pfbName, "message", GameData.phoneNumber);
            }
            else if (act == ACT_OpenService)
            {
                Application.OpenURL(GameData.webUrl);
            }
        }
    }
}
