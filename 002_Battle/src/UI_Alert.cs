/*
 * Builds and runs the pop-up dialogs under TopUI_Root.anchor_TopUI_Info. There are four kinds: a
 * message that closes itself, an OK/Cancel dialog with an optional checkbox, a one-button variant
 * whose OK label can be replaced, and an information box with a centred OK button. Each static
 * Show method instantiates a prefab, takes its UI_Alert component, relies on Awake having already
 * cached the buttons, checkbox and content text during instantiation, and then sets the dialog's
 * type and listeners. Dialogs with buttons register with TouchCenter so that OnMyClick receives
 * their clicks. Self-closing alerts are kept in a static list that DestroyAllAlert empties, and
 * Update closes each one after its display time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sdk;

public class UI_Alert : UI, Sdk.TouchListener
{
    /// <summary>
    /// Prefix for this class's log lines, used when the checkbox state is printed.
    /// </summary>
    private const string TAG = "UI_Alert ";

    /// <summary>
    /// 拍骡弹出框类型
    /// </summary>
    public enum TYPE_Alert
    {
        /// <summary>
        /// Only Alert is timed by Update; the other three stay open until a button click reaches
        /// OnMyClick.
        /// </summary>
        Info = 0, // 信息
        Operate = 1,// 可操作
        Alert = 2, // 自动消失
        Operate2 = 3, //可操作
    }

    /// <summary>
    /// ShowOperate and ShowInfo both instantiate pfbName but rename the result with different
    /// suffixes ("_Operate" and "-Info"), so their id lookups never find each other's dialogs.
    /// </summary>
    private static string pfbName = "UI_Alert_IO";
    private static string pfbName_Alert = "UI_Alert_A";
    private static string pfbName_Alert2 = "UI_Alert_IO2";
    
    /// <summary>
    /// Stays Info until a Show method overwrites it; Update acts only when ShowAlert has set it to
    /// Alert.
    /// </summary>
    public UI_Alert.TYPE_Alert type_Alert = UI_Alert.TYPE_Alert.Info;

    private int id = 0;

    // 监听器
    private GameListener gameListener_ok;
    /// <summary>
    /// Set by the Show methods after instantiation; a null listener means the button only closes
    /// the dialog.
    /// </summary>
    private GameListener gameListener_cancel;
    private GameListener gameListener_checkBox;

    private UIPanel panel;
    private UIImageButton iBtn_Ok;
    private UIImageButton iBtn_Cancel;
    private UIToggle toggle_Checkbox;

    /// <summary>
    /// Created in Awake for every dialog kind; the operate and info dialogs fill it, and a button
    /// click clears and nulls it before the dialog is destroyed.
    /// </summary>
    ColorfulText colorfulText;

    /// <summary>
    /// time_stop is the lifetime in seconds of a self-closing alert, replaced by ShowAlert's
    /// DisappearTime; time_startStop stays 0 until the first timed frame.
    /// </summary>
    private float time_stop = 1;
    private float time_startStop=0;
    private float speedAlpha = 0.02f;
        
    /// <summary>
    /// 自动消失的弹出框队列
    /// </summary>
    private static List<UI_Alert> list_Alert;

    /// <summary>
    /// 帧检查
    /// </summary>
    void Update()
    {
        if (type_Alert == TYPE_Alert.Alert)
        {
            // The countdown starts on the first Update frame after the dialog is shown, not inside
            // ShowAlert. It uses realtimeSinceStartup, so it keeps running when Time.timeScale is
            // 0. Example: DisappearTime 1.5 with a first frame at 10.0 closes the alert on the
            // first frame at or after 11.5.
            if (time_startStop == 0)
            {
                time_startStop = UnityEngine.Time.realtimeSinceStartup;
            }
            if (UnityEngine.Time.realtimeSinceStartup - time_startStop >= time_stop)
            {
                // 执行ok
                if (gameListener_ok != null)
                {
                    // The OK listener runs before the destroy, while the dialog still exists;
                    // ShowAlert itself never sets one.
                    gameListener_ok.callBack(gameListener_ok.Act, gameListener_ok.StrData, gameListener_ok.ObjEx);
                }

                // The alert stays in list_Alert after this; DestroyAllAlert skips entries that are
                // already destroyed.
                UIManager.DestroyUI(this.gameObject); 
                return;
            }
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    void Awake()
    {
        // Each child is looked up by name, and a prefab without that child leaves the matching
        // field null.
        GameObject okObj = Tools.findObjInChild(this.gameObject, "Btn-OK");
        if (null != okObj)
        {
            iBtn_Ok = okObj.GetComponent<UIImageButton>();
        }

        GameObject cancelObj = Tools.findObjInChild(this.gameObject, "Btn-Cancel");
        if (null != cancelObj)
        {
            iBtn_Cancel = cancelObj.GetComponent<UIImageButton>();
        }

        GameObject checkBoxObj = Tools.findObjInChild(this.gameObject, "Checkbox");
        if (null != checkBoxObj)
        {
            toggle_Checkbox = checkBoxObj.GetComponent<UIToggle>();
        }


        //内容
        colorfulText = new ColorfulText(this.gameObject, 380, 267, 0, 0, 2, 0);
    }

    /// <summary>
    /// Part of the TouchListener contract; presses are ignored and false is returned for every
    /// press.
    /// </summary>
    public bool OnMyPress(GameObject obj)
    {
        return false;
    }

    public bool OnMyClick(GameObject obj)
    {
        // OK and Cancel share one closing path: run the matching listener, unregister from
        // TouchCenter, release the content text, destroy the dialog and report the click as
        // handled.
        if (obj == iBtn_Ok.gameObject || obj == iBtn_Cancel.gameObject)
        {
            if (obj == iBtn_Ok.gameObject)
            {
                // 执行ok
                if (gameListener_ok != null)
                {
                    gameListener_ok.callBack(gameListener_ok.Act, gameListener_ok.StrData, gameListener_ok.ObjEx);
                }
            }
            else if (obj == iBtn_Cancel.gameObject)
            {
                // 执行cancel
                if (gameListener_cancel != null)
                {
                    gameListener_cancel.callBack(gameListener_cancel.Act, gameListener_cancel.StrData, gameListener_cancel.ObjEx);
                }
            }

            // Unregistering before the destroy stops TouchCenter from holding a listener whose
            // object is gone.
            TouchCenter.unRegisterListener(this);
            if (null != colorfulText)
            {
                colorfulText.Clear();
                colorfulText = null;
            }
            UIManager.DestroyUI(this.gameObject);
            return true;
        }

        // 选中框状态改变
        if (obj == toggle_Checkbox.gameObject)
        {
            if (gameListener_checkBox != null)
            {
                // 执行事件
                string checkBoxInfo = "0";
                if (toggle_Checkbox.value == true)
                {
                    checkBoxInfo = "1";
                }

                Print.printString(TAG + "checkBox.isChecked=" + toggle_Checkbox.value);
                gameListener_checkBox.callBack(gameListener_checkBox.Act, checkBoxInfo, gameListener_checkBox.ObjEx);
            }

            return true;
        }

        // Clicks on any other object are not claimed, so other listeners can handle them.
        return false;
    }

    /// <summary>
    /// 显示自动消失弹出框
    /// </summary>
    public static void ShowAlert(string content, float DisappearTime = 1f)
    {
        // Alerts requested while the game is loading are dropped, not queued.
        if (Games.Game.isLoading)
        {
            return;
        }

        if (content == null)
        {
            return;
        }

        string prefabName = pfbName_Alert;

        // Every alert keeps the plain prefab name with no id, so several can exist at once and
        // none are looked up again.
        GameObject ui = UIManager.MakeUI("UI/Prefabs/TopUI/" + prefabName, TopUI_Root.anchor_TopUI_Info);
        if (ui != null)
        {
            ui.name = prefabName;

            UILabel l_Label_Content = Tools.findObjInChild(ui, "Label-Content").GetComponent<UILabel>();
            // The operate dialogs use '|' as the separator for ColorfulText, but this label is a
            // plain UILabel, so the separators are removed. Example: "Gold|+100" is shown as
            // "Gold+100".
            l_Label_Content.text = content.Replace("|", string.Empty);

            UI_Alert uiAlert = ui.GetComponent<UI_Alert>();
            if (uiAlert != null)
            {
                uiAlert.type_Alert = UI_Alert.TYPE_Alert.Alert;
                uiAlert.time_stop = DisappearTime;

                // The list is created on first use and only grows until DestroyAllAlert clears it.
                if (list_Alert == null)
                {
                    list_Alert = new List<UI_Alert>();
                }

                list_Alert.Add(uiAlert);
            }
        }
    }

    /// <summary>
    /// 显示弹出框
    /// </summary>
    public static void ShowOperate(string title, string content, GameListener gameListener_ok = null, GameListener gameListener_cancel = null, string checkText = "", GameListener gameListener_checkBox = null, int id = 0)
    {
        if (content == null)
        {
            return;
        }

        // With id 7 the object is named "UI_Alert_IO_Operate7". If a child with that name already
        // exists, nothing is created or updated. id 0 always creates a new dialog.
        string prefabName = pfbName + "_Operate";

        GameObject ui = null;
        if (id != 0)
        {
            ui = Tools.findObjInChild((TopUI_Root.anchor_TopUI_Info).gameObject, prefabName + id);
        }
        if (null == ui)
        {
            ui = UIManager.MakeUI("UI/Prefabs/TopUI/" + pfbName, TopUI_Root.anchor_TopUI_Info);
            if (ui != null)
            {
                UI_Alert uiAlert = ui.GetComponent<UI_Alert>();
                // Registration happens before the null check below, so TouchCenter receives
                // whatever GetComponent returned.
                TouchCenter.registerListener(uiAlert);

                ui.name = prefabName + (id != 0 ? "" + id : "");
                UILabel l_Lab_Title = Tools.findObjInChild(ui, "Lab-Title").GetComponent<UILabel>();
                l_Lab_Title.text = title;

                if (uiAlert != null)
                {
                    uiAlert.colorfulText.SetPositionY(20);
                    // ColorfulText splits the content on '|' and then builds its display objects
                    // with CreateContentObj.
                    uiAlert.colorfulText.addText(content, "|", 14);
                    uiAlert.colorfulText.CreateContentObj();

                    uiAlert.type_Alert = UI_Alert.TYPE_Alert.Operate;

                    uiAlert.gameListener_ok = gameListener_ok;
                    uiAlert.gameListener_cancel = gameListener_cancel;
                    uiAlert.gameListener_checkBox = gameListener_checkBox;
                    uiAlert.id = id;

                    // Without a check text the checkbox is hidden. Otherwise it starts unchecked
                    // and its box and label are laid out as one centred row.
                    if (Tools.isNull(checkText))
                    {
                        uiAlert.toggle_Checkbox.gameObject.SetActive(false);
                    }
                    else
                    {
                        uiAlert.toggle_Checkbox.value = false;
                        GameObject labObj = Tools.findObjInChild(uiAlert.toggle_Checkbox.gameObject, "Label");
                        UILabel lab = labObj.GetComponent<UILabel>();
                        lab.text = checkText;
                        
                        // The row width is box width plus label width plus a 3-unit gap. The box
                        // centre sits half a box in from the row's left edge, and the label centre
                        // follows after the gap. Example: box 20 and label 100 give width 123, box
                        // at -51.5 and label at 11.5, so the row spans -61.5 to 61.5.
                        float dis_Box_Label = 3;
                        
                        GameObject boxBgObj = (Tools.findObjInChild(uiAlert.toggle_Checkbox.gameObject, "Background"));
                        float bgWidth = boxBgObj.GetComponent<UISprite>().width;
                        // The label width is its printed text width scaled by the label's local x
                        // scale.
                        float labWidth = NGUIText.CalculatePrintedSize(lab.text).x * lab.transform.localScale.x;
                        float width = bgWidth + labWidth + dis_Box_Label;
                        float x1 = -(width / 2) + bgWidth / 2;
                        boxBgObj.transform.localPosition = Tools.GetVector3(x1, boxBgObj.transform.localPosition.y, boxBgObj.transform.localPosition.z);
                        GameObject PackageObj=Tools.findObjInChild(uiAlert.toggle_Checkbox.gameObject, "Checkmark");
                        // The checkmark is moved onto the box so the tick stays over it.
                        PackageObj.transform.localPosition = boxBgObj.transform.localPosition;

                        float x2 = x1 + bgWidth / 2 + dis_Box_Label + labWidth / 2;
                        labObj.transform.localPosition = Tools.GetVector3(x2, labObj.transform.localPosition.y, labObj.transform.localPosition.z);

                        BoxCollider boxCollider = uiAlert.toggle_Checkbox.transform.collider as BoxCollider;
                        // The collider is widened to the whole row and keeps its centre, which
                        // already matches the row because the row is centred on 0.
                        boxCollider.size = Tools.GetVector3(width, boxCollider.size.y, boxCollider.size.z);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 显示弹出框
    /// </summary>
    public static void ShowOperate2(string title, string content, string BtnContent="", GameListener gameListener_ok = null,string checkText="", GameListener gameListener_checkBox=null, int id = 0)
    {
        if (content == null)
        {
            return;
        }

        // Same flow as ShowOperate, but it uses the UI_Alert_IO2 prefab, has no cancel listener,
        // can relabel the OK button, and tests checkText with string.IsNullOrEmpty.
        string prefabName = pfbName_Alert2 + "_Operate";

        GameObject ui = null;
        if (id != 0)
        {
            ui = Tools.findObjInChild((TopUI_Root.anchor_TopUI_Info).gameObject, prefabName + id);
        }
        if (null == ui)
        {
            ui = UIManager.MakeUI("UI/Prefabs/TopUI/" + pfbName_Alert2, TopUI_Root.anchor_TopUI_Info);
            if (ui != null)
            {
                UI_Alert uiAlert = ui.GetComponent<UI_Alert>();
                TouchCenter.registerListener(uiAlert);

                ui.name = prefabName + (id != 0 ? "" + id : "");
                UILabel l_Lab_Title = Tools.findObjInChild(ui, "Lab-Title").GetComponent<UILabel>();
                l_Lab_Title.text = title;

                if (uiAlert != null)
                {
                    uiAlert.colorfulText.SetPositionY(20);
                    uiAlert.colorfulText.addText(content, "|", 14);
                    uiAlert.colorfulText.CreateContentObj();

                    uiAlert.type_Alert = UI_Alert.TYPE_Alert.Operate2;

                    uiAlert.gameListener_ok = gameListener_ok;
                    uiAlert.gameListener_checkBox = gameListener_checkBox;
                    uiAlert.id = id;

                    //ok按钮里字内容替换
                    if (!string.IsNullOrEmpty(BtnContent))
                    {
                        // The OK button's child named "Label" receives BtnContent; an empty value
                        // keeps the prefab's text.
                        Transform lb_okbtn = uiAlert.iBtn_Ok.transform.Find("Label");
                        UILabel lb_okLabel = lb_okbtn.GetComponent<UILabel>();
                        lb_okLabel.text = BtnContent;
                    }

                    // 选择框
                    if (string.IsNullOrEmpty(checkText))
                    {
                        uiAlert.toggle_Checkbox.gameObject.SetActive(false);
                    }
                    else
                    {
                        uiAlert.toggle_Checkbox.value = false;
                        GameObject labObj = Tools.findObjInChild(uiAlert.toggle_Checkbox.gameObject, "Label");
                        UILabel lab = labObj.GetComponent<UILabel>();
                        lab.text = checkText;
                        
                        // Same centring layout as in ShowOperate: box, 3-unit gap and label
                        // centred on 0, with the collider widened to the row.
                        float dis_Box_Label = 3;
                        
                        GameObject boxBgObj = (Tools.findObjInChild(uiAlert.toggle_Checkbox.gameObject, "Background"));
                        float bgWidth = boxBgObj.GetComponent<UISprite>().width;
                        float labWidth = NGUIText.CalculatePrintedSize(lab.text).x * lab.transform.localScale.x;
                        float width = bgWidth + labWidth + dis_Box_Label;
                        float x1 = -(width / 2) + bgWidth / 2;
                        boxBgObj.transform.localPosition = Tools.GetVector3(x1, boxBgObj.transform.localPosition.y, boxBgObj.transform.localPosition.z);
                        GameObject PackageObj=Tools.findObjInChild(uiAlert.toggle_Checkbox.gameObject, "Checkmark");
                        PackageObj.transform.localPosition = boxBgObj.transform.localPosition;

                        float x2 = x1 + bgWidth / 2 + dis_Box_Label + labWidth / 2;
                        labObj.transform.localPosition = Tools.GetVector3(x2, labObj.transform.localPosition.y, labObj.transform.localPosition.z);

                        BoxCollider boxCollider = uiAlert.toggle_Checkbox.transform.collider as BoxCollider;
                        boxCollider.size = Tools.GetVector3(width, boxCollider.size.y, boxCollider.size.z);
                    }

                }
            }
        }
    }

    /// <summary>
    /// 显示信息框
    /// </summary>
    public static void ShowInfo(string title, string content, GameListener gameListener_ok = null, int id = 0)
    {
        if (content == null)
        {
            return;
        }

        // Shares the UI_Alert_IO prefab with ShowOperate; the "-Info" suffix keeps its id lookup
        // separate.
        string prefabName = pfbName + "-Info";

        GameObject ui = null;
        if (id != 0)
        {
            ui = Tools.findObjInChild((TopUI_Root.anchor_TopUI_Info).gameObject, prefabName + id);
        }
        if (null == ui)
        {
            ui = UIManager.MakeUI("UI/Prefabs/TopUI/" + pfbName, TopUI_Root.anchor_TopUI_Info);
            if (ui != null)
            {
                UI_Alert uiAlert = ui.GetComponent<UI_Alert>();
                TouchCenter.registerListener(uiAlert);

                ui.name = prefabName + (id != 0 ? "" + id : "");
                UILabel l_Lab_Title = Tools.findObjInChild(ui, "Lab-Title").GetComponent<UILabel>();
                l_Lab_Title.text = title;


                // 设置信息框
                uiAlert.iBtn_Ok.transform.localPosition = Tools.GetVector3(0, uiAlert.iBtn_Ok.transform.localPosition.y, uiAlert.iBtn_Ok.transform.localPosition.z);
                // With OK centred at x 0 on the line above, Cancel and the checkbox are hidden, so
                // OK is the only way to close the box through OnMyClick.
                uiAlert.iBtn_Cancel.gameObject.SetActive(false);
                uiAlert.toggle_Checkbox.gameObject.SetActive(false);

                if (uiAlert != null)
                {
                    uiAlert.colorfulText.SetPositionY(20);
                    uiAlert.colorfulText.addText(content, "|", 14);
                    uiAlert.colorfulText.CreateContentObj();

                    // Info keeps Update idle; the box closes only by its OK button.
                    uiAlert.type_Alert = UI_Alert.TYPE_Alert.Info;
                    uiAlert.gameListener_ok = gameListener_ok;
                }
            }
        }
    }

    /// <summary>
    /// 销毁所有自动消失弹出框
    /// </summary>
    public static void DestroyAllAlert()
    {
        if (list_Alert != null)
        {
            for (int i = 0; i < list_Alert.Count; i++)
            {
                // Unity's overloaded equality makes destroyed components and objects compare equal
                // to null, so alerts already closed by Update are skipped.
                if (null != list_Alert[i] && null != list_Alert[i].gameObject)
                {
                    UIManager.DestroyUI(list_Alert[i].gameObject);
                }
            }
            // Clearing the list afterwards drops every entry, including the ones that were already
            // destroyed.
            list_Alert.Clear();
        }
    }
}
