/*
 * Shows the player's battle messages and team requests in one two-tab window and hands the inbox
 * and outbox tabs to MyMailUI. A single instance is kept in the static self: OpenUI either builds
 * it from the prefab or shows it again, and Awake caches the widgets. Start and ShowUI both run
 * Init, which refreshes the unread badges and rebuilds whichever list the static state selects.
 * Each list row carries a UILink pointing at its message, which Update, OnMyClick and the send
 * methods read back. Team invite and apply replies go out through httpSender, and callBack removes
 * the handled request when the reply succeeds. The nested push listener turns act 104 pushes into
 * new messages.
 */
using UnityEngine;
using System.Collections;
using Sdk;
using System.Collections.Generic;
using TinyJSON;
using System;

/// <summary>
/// Receives clicks through TouchCenter and replies to team requests through NetListener.callBack.
/// </summary>
public class MyMessageUI : UI, NetListener, NetListenerEx, TouchListener
{
    ////////////////////////////////////////////////////////////////////////////////////
    //常量数据
    ////////////////////////////////////////////////////////////////////////////////////
    private const string TAG = "MyMessageUI ";
    private const string pfbName = "Panel-MyMessageUI";

    ////////////////////////////////////////////////////////////////////////////////////
    //静态数据
    ////////////////////////////////////////////////////////////////////////////////////
    private static MyMessageUI self;
    /// <summary>
    /// The four tab states run 0 to 3, in the same order as btns_Top. This lets the state be passed
    /// straight to UIManager.TopBotton as the top-button index.
    /// </summary>
    private const int State_Message = 0;//战斗消息
    private const int State_Request = State_Message + 1;//入队申请
    private const int State_InBox = State_Request + 1;//收件箱
    private const int State_OutBox = State_InBox + 1;//发件箱
    /// <summary>
    /// Static, so the last chosen tab survives DestroyUI and is read again by the next OpenUI call.
    /// </summary>
    private static int state = State_Message;

    ////////////////////////////////////////////////////////////////////////////////////
    //动态数据
    ////////////////////////////////////////////////////////////////////////////////////
    private UIButton btn_Close = null;
    /// <summary>
    /// Indexed by state: message, request, inbox, outbox.
    /// </summary>
    private GameObject[] btns_Top = null;
    /// <summary>
    /// Only three badges exist, for messages, requests and inbox; the outbox button has none.
    /// </summary>
    private UILabel[] labs_MyMessageCount = null;
    private GameObject obj_UseCloneMessageItem = null;
    //战斗信息界面
    private GameObject rootObj_Message = null;
    private GameObject obj_MessageList = null;
    private UIScrollView sv_MessageList = null;
    private UIGrid grid_MessageList = null;
    private UIImageButton iBtn_Manager = null;
    private UIImageButton iBtn_BatchDel = null;
    private UIImageButton iBtn_CancelBatchDel = null;
    private UIImageButton iBtn_Del = null;
    private UILabel lab_RightMessageTitle = null;
    private UILabel lab_RightMessageTime = null;
    private UILabel lab_RightMessageNote = null;
    /// <summary>
    /// The message row currently shown in the right-hand pane, or null when the list is empty.
    /// Update reads its UILink every frame to refresh the time label.
    /// </summary>
    private GameObject curChoosedMessage = null;

    //请求列表
    private GameObject obj_UseCloneRequestItem = null;
    private GameObject rootObj_Request = null;
    private GameObject obj_RequestList = null;
    private UIScrollView sv_RequestList = null;
    private UITable table_RequestList = null;
    //////////////////////////////////////////////////////////////////////////////////// 
    //UI主框架函数
    //////////////////////////////////////////////////////////////////////////////////// 
    public static UI OpenUI(int id, UI preUI = null, object objEx = null)
    {
        // Resets to the message tab first, so a null objEx with nothing pending still opens on
        // battle messages.
        state = State_Message;

        if (objEx != null)
        {
            // objEx must be a boxed int holding one of the State_ constants; any other type makes
            // the cast throw.
            int tempState = (int)objEx;
            state = tempState;
            // Mail states are not drawn by this window, so the call is forwarded to MyMailUI and
            // that window is returned instead.
            if ((State_InBox == state) || (State_OutBox == state))
            {
                return MyMailUI.OpenUI(901, null, state);
            }
        }
        else
        {
            // With no explicit tab, pending requests win, then battle messages, then mail. For
            // example, 0 requests, 0 messages and 2 mails open MyMailUI on the inbox.
            if (MyMessageManager.GetInstance().RequestList.Count > 0)
            {
                state = State_Request;
            }
            else if (MyMessageManager.GetInstance().MessageList.Count > 0)
            {
                state = State_Message;
            }
            else if (MyMailManager.getInstance().GetMyMail().Count > 0)
            {
                state = State_InBox;
                return MyMailUI.OpenUI(901, null, state);
            }
        }
        // When no instance exists, the prefab is built and its Awake assigns self, which UISet
        // then receives. An existing instance is only shown again, and ShowUI re-runs Init for the
        // new state.
        if (null == self)
        {
            GameObject uiObj = UIManager.MakeUI("UI/Prefabs/" + pfbName, GameRoot.root_AllUI);
            uiObj.name = pfbName;
        }
        else
        {
            self.ShowUI();
        }
        UIManager.UISet(id, self, preUI);
        return self;
    }


    public static MyMessageUI GetInstance()
    {
        return self;
    }

    /// <summary>
    /// self is used rather than this; they are the same object while the singleton is alive.
    /// </summary>
    public override void ShowUI()
    {
        self.SetMyMessageCountLabel();
        base.ShowUI();
        Init();
    }
    
    public override void DestroyUI()
    {
        // Clearing self makes the next OpenUI build a fresh window. The mail window opened from
        // the inbox and outbox tabs is torn down with it.
        base.DestroyUI();
        self = null;

        if (MyMailUI.GetInstance())
        {
            MyMailUI.GetInstance().DestroyUI();
        }
    }
    //////////////////////////////////////////////////////////////////////////////////// 
    //Unity脚本生命周期 和 Page脚本生命周期
    //////////////////////////////////////////////////////////////////////////////////// 
    void Awake()
    {
        // Must run before any static call that dereferences self; OpenUI depends on it right after
        // MakeUI.
        self = this;
        TouchCenter.registerListener(this);

        GameObject obj;
        // Every top button, the close button and the three count badges are looked up only under
        // "Top", so they stay null if that child is absent.
        obj = Tools.findObjInChild(gameObject, "Top");
        if (obj != null)
        {
            btns_Top = new GameObject[4];
            btns_Top[0] = Tools.findObjInChild(obj, "Btn-Message");
            btns_Top[1] = Tools.findObjInChild(obj, "Btn-Request");
            btns_Top[2] = Tools.findObjInChild(obj, "Btn-Inbox");
            btns_Top[3] = Tools.findObjInChild(obj, "Btn-Outbox");


            btn_Close = Tools.findObjInChild(obj, "Btn-Close").GetComponent<UIButton>();

            labs_MyMessageCount = new UILabel[3];
            labs_MyMessageCount[0] = Tools.findObjInChildAll(btns_Top[0], "Lab-Count").GetComponent<UILabel>();
            labs_MyMessageCount[1] = Tools.findObjInChildAll(btns_Top[1], "Lab-Count").GetComponent<UILabel>();
            labs_MyMessageCount[2] = Tools.findObjInChildAll(btns_Top[2], "Lab-Count").GetComponent<UILabel>();

        }
        GameObject cloneObj = Tools.findObjInChild(gameObject, "Clone");
        // Keeping the template container inactive hides the MessageItem and RequestItem templates.
        // Their copies are set active one by one when the lists are built.
        cloneObj.SetActive(false);
        obj_UseCloneMessageItem = Tools.findObjInChild(cloneObj, "MessageItem");
        obj_UseCloneRequestItem = Tools.findObjInChild(cloneObj, "RequestItem");

        rootObj_Message = Tools.findObjInChild(gameObject, "Root-Message");
        iBtn_Manager = Tools.findObjInChild(rootObj_Message, "Btn-Manager").GetComponent<UIImageButton>();
        iBtn_BatchDel = Tools.findObjInChild(rootObj_Message, "Btn-BatchDel").GetComponent<UIImageButton>();
        iBtn_CancelBatchDel = Tools.findObjInChild(rootObj_Message, "Btn-CancelBatchDel").GetComponent<UIImageButton>();
        // Batch-delete mode starts off; only the Manager button is visible until it is pressed.
        iBtn_BatchDel.gameObject.SetActive(false);
        iBtn_CancelBatchDel.gameObject.SetActive(false);

        obj_MessageList = Tools.findObjInChild(rootObj_Message, "LeftList");
        sv_MessageList = obj_MessageList.GetComponent<UIScrollView>();
        grid_MessageList = Tools.findObjInChild(obj_MessageList, "Grid").GetComponent<UIGrid>();

        GameObject rightObj = Tools.findObjInChild(rootObj_Message, "RightNote");
        GameObject tempTitle = Tools.findObjInChild(rightObj, "Title");
        lab_RightMessageTitle = Tools.findObjInChild(tempTitle, "Lab-Title").GetComponent<UILabel>();
        lab_RightMessageTime = Tools.findObjInChild(tempTitle, "Lab-Time").GetComponent<UILabel>();
        lab_RightMessageNote = Tools.findObjInChild(rightObj, "Lab-Note").GetComponent<UILabel>();
        iBtn_Del = Tools.findObjInChild(rightObj, "Btn-Del").GetComponent<UIImageButton>();

        rootObj_Request = Tools.findObjInChild(gameObject, "Root-Request");
        obj_RequestList = Tools.findObjInChild(rootObj_Request, "List");
        sv_RequestList = obj_RequestList.GetComponent<UIScrollView>();
        table_RequestList = Tools.findObjInChild(obj_RequestList, "Table").GetComponent<UITable>();
    }

    // Use this for initialization
    void Start()
    {
        // Covers the first opening; later openings go through ShowUI, which also calls Init.
        Init();
    }

    private void Init()
    {
        SetMyMessageCountLabel();
        // Every state other than State_Message goes to UpDateRequestList, which returns at once
        // unless the state is State_Request.
        if (state == State_Message)
        {
            UpDateMessageList();
        }
        else
        {
            UpDateRequestList();
        }
        UIManager.TopBotton(btns_Top, state);
    }

    // Update is called once per frame
    void Update()
    {
        // Relative times depend on the current server time, so every row's Lab-Time label is
        // rewritten each frame. Each row must keep its UILink and a Lab-Time child, or the lookups
        // here throw.
        if (state == State_Message)
        {
            foreach (Transform child in grid_MessageList.transform)
            {
                MyMessageManager.MyMessage myMessage = child.GetComponent<UILink>().MyMessage;
                UILabel lab_Time = child.Find("Lab-Time").GetComponent<UILabel>();
                lab_Time.text = Tools.GetTimeStrFormat(myMessage.DateTime, GameData.GetServerDateTime());
            }

            // The right pane's time is refreshed here only; a click on a row fills in the title
            // and note but leaves the time to this loop.
            if (null != curChoosedMessage)
            {
                MyMessageManager.MyMessage myMessage = curChoosedMessage.GetComponent<UILink>().MyMessage;
                lab_RightMessageTime.text = Tools.GetTimeStrFormat(myMessage.DateTime, GameData.GetServerDateTime());
            }
        }
        else
        {
            foreach (Transform child in table_RequestList.transform)
            {
                MyMessageManager.MyMessage myMessage = child.GetComponent<UILink>().MyMessage;
                UILabel lab_Time = child.Find("Lab-Time").GetComponent<UILabel>();
                lab_Time.text = Tools.GetTimeStrFormat(myMessage.DateTime, GameData.GetServerDateTime());
            }
        }
    }

    //被点击的回调函数
    public bool OnMyClick(GameObject obj)
    {
        // While httpSender waits for a reply, every click is ignored and reported unhandled. This
        // also blocks a second accept or reject before callBack has run.
        if (GameData.httpSender.NetNeedWaitResult())
        {
            return false;
        }
        {
            if (obj == btn_Close.gameObject)
            {
                DestroyUI();
                return true;
            }
            else if (obj == btns_Top[0])
            {
                // Pressing the tab already shown does nothing but still counts as handled.
                if (state != State_Message)
                {
                    state = State_Message;
                    UpDateMessageList();
                    UIManager.TopBotton(btns_Top, State_Message);
                }
                return true;
            }
            else if (obj == btns_Top[1])
            {
                if (state != State_Request)
                {
                    state = State_Request;
                    UpDateRequestList();
                    UIManager.TopBotton(btns_Top, State_Request);
                }
                return true;
            }
            else if (obj == btns_Top[2])
            {
                // Passing a mail state makes OpenUI forward to MyMailUI. This window is then
                // hidden rather than destroyed, and the static state is left at that mail state.
                OpenUI(904, null, State_InBox);
                this.HideUI();
                return true;
            }
            else if (obj == btns_Top[3])
            {
                OpenUI(904, null, State_OutBox);
                this.HideUI();
                return true;
            }
            else if (obj.name.StartsWith("MessageItem"))
            {
                curChoosedMessage = obj;

                // One pass over all rows swaps the background sprite, so exactly the clicked row
                // is drawn as selected. Opening a row marks its message read and sets the read
                // icon, then the badges are recounted below.
                foreach (Transform child in grid_MessageList.transform)
                {
                    MyMessageManager.MyMessage tempMyMessage = child.gameObject.GetComponent<UILink>().MyMessage;
                    UISprite spr_Bg = Tools.findObjInChild(child.gameObject, "Spr-Bg").GetComponent<UISprite>();
                    if (child.gameObject == obj)
                    {
                        spr_Bg.spriteName = "menubg_pub12";//选中状态
                        tempMyMessage.IsRead = true;
                        lab_RightMessageTitle.text = tempMyMessage.Title;
                        lab_RightMessageNote.text = tempMyMessage.Content;
                        UISprite spr_Read = Tools.findObjInChild(child.gameObject, "Spr-Read").GetComponent<UISprite>();
                        spr_Read.spriteName = "icon3208";
                    }
                    else
                    {
                        spr_Bg.spriteName = "menubg_pub01";//未选中状态
                    }
                }
                SetMyMessageCountLabel();
                return true;
            }
            else if (obj == iBtn_Manager.gameObject)
            {
                // Batch mode is entered only when rows exist. Every row's toggle is cleared and
                // made visible, and Manager is swapped for the batch and cancel buttons.
                if (grid_MessageList.transform.childCount > 0)
                {
                    foreach (Transform child in grid_MessageList.transform)
                    {
                        UIToggle tog = Tools.findObjInChild(child.gameObject, "Tog").GetComponent<UIToggle>();
                        tog.value = false;
                        tog.gameObject.SetActive(true);
                    }
                    iBtn_BatchDel.gameObject.SetActive(true);
                    iBtn_CancelBatchDel.gameObject.SetActive(true);
                    iBtn_Manager.gameObject.SetActive(false);
                }
                return true;
            }
            else if (obj == iBtn_BatchDel.gameObject)
            {
                // Gathers the messages of all checked rows through their UILink before anything is
                // removed.
                List<MyMessageManager.MyMessage> temp = new List<MyMessageManager.MyMessage>();
                foreach (Transform child in grid_MessageList.transform)
                {
                    UIToggle tog = Tools.findObjInChild(child.gameObject, "Tog").GetComponent<UIToggle>();
                    if (tog.value == true)
                    {
                        MyMessageManager.MyMessage tempMyMessage = child.gameObject.GetComponent<UILink>().MyMessage;
                        temp.Add(tempMyMessage);
                    }
                }
                // With nothing checked, the window stays in batch mode and only the badges are
                // recounted. After a deletion the list is rebuilt, which also hides the toggles
                // again.
                if (temp.Count > 0)
                {
                    MyMessageManager.GetInstance().RemoveMyMessage(temp, 1);
                    UpDateMessageList();
                    iBtn_BatchDel.gameObject.SetActive(false);
                    iBtn_CancelBatchDel.gameObject.SetActive(false);
                    iBtn_Manager.gameObject.SetActive(true);
                }
                SetMyMessageCountLabel();
                return true;
            }
            else if (obj == iBtn_CancelBatchDel.gameObject)
            {
                // Hides the toggles without clearing them; the next Manager press resets them to
                // false anyway.
                foreach (Transform child in grid_MessageList.transform)
                {
                    GameObject tog = Tools.findObjInChild(child.gameObject, "Tog");
                    tog.SetActive(false);
                }
                iBtn_BatchDel.gameObject.SetActive(false);
                iBtn_CancelBatchDel.gameObject.SetActive(false);
                iBtn_Manager.gameObject.SetActive(true);
                return true;
            }
            else if (obj.name.StartsWith("Btn-Ok") || obj.name.StartsWith("Btn-Cancel"))
            {
                // Btn-Ok means agree and Btn-Cancel means refuse. Both buttons must sit directly
                // under the request row, because the message is read from the parent's UILink.
                bool isAgree = true;
                if (obj.name.StartsWith("Btn-Cancel"))
                {
                    isAgree = false;
                }
                MyMessageManager.MyMessage myMessage = obj.transform.parent.GetComponent<UILink>().MyMessage;
                // The message's Act picks the reply: 2003 answers a team invite and 2005 answers
                // an apply request. A request with any other Act is consumed without doing
                // anything.
                if (myMessage.Act == 2003)
                {
                    SendTeam_ProcessInvite(myMessage, isAgree);
                }
                else if (myMessage.Act == 2005)
                {
                    // Only a team leader may answer an apply request. For anyone else the request
                    // is dropped locally, the list and badges refresh, and an alert is shown
                    // without contacting the server.
                    if (GameData.mainRole.SelfIsLeader())
                    {
                        SendTeam_ProcessApply(myMessage, isAgree);
                    }
                    else
                    {
                        MyMessageManager.GetInstance().RemoveMyMessage(myMessage, 2);
                        UpDateRequestList();
                        SetMyMessageCountLabel();
                        UI_Alert.ShowAlert("队长才能处理申请", 1f);
                    }
                }
                // Handled clicks return true; false is returned only for unmatched objects or
                // while waiting on the network.
                return true;
            }
        }
        return false;
    }

    //被按下的回调函数
    public bool OnMyPress(GameObject obj)
    {
        // Presses are never handled by this window.
        return false;
    }

    /// <summary>
    /// Recomputes the three tab badges. A badge shows the count capped at 99 and its parent object
    /// is hidden at zero, so 150 unread messages show "99" and 0 hides the badge.
    /// </summary>
    private void SetMyMessageCountLabel()
    {
        int num;
        num = 0;
        // Only unread battle messages count; read ones stay in the list without adding to the
        // badge.
        for (int i = 0; i < MyMessageManager.GetInstance().MessageList.Count; i++)
        {
            MyMessageManager.MyMessage myMessage = MyMessageManager.GetInstance().MessageList[i];
            if (false == myMessage.IsRead)
            {
                num++;
            }
        }
        if (num > 0)
        {
            if (num > 99)
            {
                num = 99;
            }
            labs_MyMessageCount[0].text = string.Empty + num;
            ((labs_MyMessageCount[0].transform.parent) as Transform).gameObject.SetActive(true);
        }
        else
        {
            ((labs_MyMessageCount[0].transform.parent) as Transform).gameObject.SetActive(false);

        }

        // Every pending request counts, since a request leaves the list once it is handled.
        num = MyMessageManager.GetInstance().RequestList.Count;
        if (num > 0)
        {
            if (num > 99)
            {
                num = 99;
            }
            labs_MyMessageCount[1].text = string.Empty + num;
            ((labs_MyMessageCount[1].transform.parent) as Transform).gameObject.SetActive(true);
        }
        else
        {
            ((labs_MyMessageCount[1].transform.parent) as Transform).gameObject.SetActive(false);

        }

        num = 0;
        // Only unread mails count toward the inbox badge.
        System.Collections.Generic.List<MyMailManager.MyMail> myMailList = MyMailManager.getInstance().GetMyMail();
        for (int i = 0; i < myMailList.Count; i++)
        {
            if (false == myMailList[i]._isRead)
            {
                num++;
            }
        }
        if (num > 0)
        {
            if (num > 99)
            {
                num = 99;
            }
            labs_MyMessageCount[2].text = string.Empty + num;
            ((labs_MyMessageCount[2].transform.parent) as Transform).gameObject.SetActive(true);
        }
        else
        {
            ((labs_MyMessageCount[2].transform.parent) as Transform).gameObject.SetActive(false);

        }

        // Also tells module 904 and MyMailUI to refresh, so their indicators follow every recount
        // done here.
        FunctionModule.RefreshHaveOp(904);

        MyMailUI.SetMyMessageCountLabelAtMyMessageUI();
    }

    /// <summary>
    /// Rebuilds the battle message list from MessageList and shows the message panel in place of
    /// the request panel. It does nothing unless the message tab is active.
    /// </summary>
    public void UpDateMessageList()
    {
        if (state != State_Message)
        {
            return;
        }
        rootObj_Message.SetActive(true);
        rootObj_Request.SetActive(false);

        if (obj_MessageList != null)
        {
            // The selection is cleared before the old rows are destroyed, so it never points at a
            // removed row.
            curChoosedMessage = null;

            Tools.DestroyChild(grid_MessageList.transform);

            List<MyMessageManager.MyMessage> myMessageList = MyMessageManager.GetInstance().MessageList;
            if (myMessageList != null && myMessageList.Count > 0)
            {
                int listLen = myMessageList.Count;
                for (int i = 0; i < listLen; i++)
                {
                    MyMessageManager.MyMessage myMessage = myMessageList[i];
                    GameObject item = NGUITools.AddChild(grid_MessageList.gameObject, obj_UseCloneMessageItem);
                    item.SetActive(true);
                    // The "MessageItem" prefix is what OnMyClick uses to recognise a row click.
                    item.name = "MessageItem" + Tools.addPrefix(i, "0", 4);
                    GameObject tog = Tools.findObjInChild(item, "Tog");
                    tog.SetActive(false);
                    UILabel lab_Title = Tools.findObjInChild(item, "Lab-Title").GetComponent<UILabel>();
                    lab_Title.text = myMessage.Title;
                    UISprite spr_Read = Tools.findObjInChild(item, "Spr-Read").GetComponent<UISprite>();
                    // The UILink links the row to its message; Update, OnMyClick and batch delete
                    // all read the message back through it.
                    UILink itemLink = item.AddComponent<UILink>();
                    itemLink.MyMessage = myMessage;
                    // The first row is selected automatically and its message marked read, so
                    // opening the list counts the top message as read.
                    if (i == 0)
                    {
                        myMessage.IsRead = true;
                        curChoosedMessage = item;
                        UISprite spr_Bg = Tools.findObjInChild(item, "Spr-Bg").GetComponent<UISprite>();
                        spr_Bg.spriteName = "menubg_pub12";
                        if (myMessage.IsRead == true)
                        {
                            lab_RightMessageTitle.text = myMessage.Title;
                            lab_RightMessageNote.text = myMessage.Content;
                        }
                    }
                    if (myMessage.IsRead == true)
                    {
                        spr_Read.spriteName = "icon3208";
                    }
                }
            }
            // Reposition lays out the new rows. The scroll view is then reset a frame later by
            // DoRefreshSV.
            grid_MessageList.hideInactive = false;
            grid_MessageList.Reposition();
            StartCoroutine("DoRefreshSV");
            // With an empty list no row gets selected, so the right pane is cleared instead of
            // keeping stale text.
            if (null == curChoosedMessage)
            {
                lab_RightMessageTitle.text = string.Empty;
                lab_RightMessageTime.text = string.Empty;
                lab_RightMessageNote.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Rebuilds the request list from RequestList and shows the request panel in place of the
    /// message panel. It does nothing unless the request tab is active.
    /// </summary>
    public void UpDateRequestList()
    {
        if (state != State_Request)
        {
            return;
        }
        rootObj_Message.SetActive(false);
        rootObj_Request.SetActive(true);

        if (obj_RequestList != null)
        {
            Tools.DestroyChild(table_RequestList.transform);

            List<MyMessageManager.MyMessage> myMessageList = MyMessageManager.GetInstance().RequestList;
            if (myMessageList != null && myMessageList.Count > 0)
            {
                int listLen = myMessageList.Count;
                for (int i = 0; i < listLen; i++)
                {
                    MyMessageManager.MyMessage myMessage = myMessageList[i];
                    GameObject item = NGUITools.AddChild(table_RequestList.gameObject, obj_UseCloneRequestItem);
                    item.SetActive(true);
                    item.name = "RequestItem" + Tools.addPrefix(i, "0", 4);
                    UILabel lab_Title = Tools.findObjInChild(item, "Lab-Title").GetComponent<UILabel>();
                    // A request row shows only the message's Content; its Title is not displayed.
                    lab_Title.text = myMessage.Content;

                    // The Ok and Cancel buttons inside the row find this message through their
                    // parent's UILink.
                    item.AddComponent<UILink>().MyMessage = myMessage;
                }
            }
            table_RequestList.hideInactive = false;
            table_RequestList.Reposition();
            // Started by name, so renaming DoRefreshSV requires changing both list methods.
            StartCoroutine("DoRefreshSV");
        }
    }

    /// <summary>
    /// Waits until the end of the frame so the grid and table layouts have been applied. Both
    /// scroll views are then reset to their start, the hidden one included.
    /// </summary>
    private IEnumerator DoRefreshSV()
    {
        yield return new WaitForEndOfFrame();
        if (null != sv_MessageList)
        {
            sv_MessageList.ResetPosition();
        }
        if (null != sv_RequestList)
        {
            sv_RequestList.ResetPosition();
        }
    }

    /// <summary>
    /// Returns the total pending count: unread messages, plus all requests, plus unread mails. For
    /// example, 2 unread messages, 3 requests and 1 unread mail give 6. Unlike the badges, the
    /// total is not capped at 99.
    /// </summary>
    public static int RefreshHaveOp()
    {
        int num = 0;
        for (int i = 0; i < MyMessageManager.GetInstance().MessageList.Count; i++)
        {
            MyMessageManager.MyMessage myMessage = MyMessageManager.GetInstance().MessageList[i];
            if (false == myMessage.IsRead)
            {
                num++;
            }
        }
        num += MyMessageManager.GetInstance().RequestList.Count;
        List<MyMailManager.MyMail> myMailList = MyMailManager.getInstance().GetMyMail();
        for (int i = 0; i < myMailList.Count; i++)
        {
            if (false == myMailList[i]._isRead)
            {
                num++;
            }
        }
        return num;
    }
    ////////////////////////////////////////////////////////////////////////////////////
    //通信处理
    //////////////////////////////////////////////////////////////////////////////////// 
    //处理组队邀请
    private void SendTeam_ProcessInvite(MyMessageManager.MyMessage myMessage, bool isAgree)
    {
        // An invite message must carry the inviting Team in ObjEx; callBack later installs the
        // same object as the player's team.
        Team team = (Team)myMessage.ObjEx;

        //指令ID
        short netAct = 2003;

        // The body is written as the act as a short, server time as a long, session id as UTF
        // (empty if null), the leader id as an int, and one byte that is 0 for agree or 1 for
        // refuse.
        DataOutputStream sendData = new DataOutputStream();
        //act操作
        sendData.writeShort(netAct);
        //报文时间
        sendData.writeLong(GameData.GetServerTime());
        //sessionId
        sendData.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        //队长Id
        sendData.writeInt(team.LeaderId);
        //是否同意0（同意）1（拒绝）
        sendData.writeByte((byte)(isAgree ? 0 : 1));

        //发送数据
        string sendDebugInfo = "发送处理被邀请组队的请求,队长ID=" + team.LeaderId + (isAgree ? "同意" : "拒绝");
        Sdk.Print.printString(TAG + "SendTeam_ProcessInvite() " + sendDebugInfo);
        // The context object is an array of the message and the agree flag. callBack's act 2003
        // branch unpacks exactly this shape.
        GameData.httpSender.send(netAct, sendData.toByteArray(), this, sendDebugInfo, new object[] { myMessage, isAgree }, true, 4000L);
    }
    //处理申请入队
    private void SendTeam_ProcessApply(MyMessageManager.MyMessage myMessage, bool isAgree)
    {
        // An apply message must carry the applicant's id as a boxed int in ObjEx.
        int applyID = (int)myMessage.ObjEx;

        //指令ID
        short netAct = 2005;

        // Same layout as the invite reply, with the applicant id in place of the leader id.
        DataOutputStream sendData = new DataOutputStream();
        //act操作
        sendData.writeShort(netAct);
        //报文时间
        sendData.writeLong(GameData.GetServerTime());
        //sessionId
        sendData.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        //申请人Id
        sendData.writeInt(applyID);
        //是否同意0（同意）1（拒绝）
        sendData.writeByte((byte)(isAgree ? 0 : 1));
        //发送数据
        string sendDebugInfo = "发送处理申请入队的请求,申请人ID=" + applyID + (isAgree ? "同意" : "拒绝");
        Sdk.Print.printString(TAG + "SendTeam_ProcessInvite() " + sendDebugInfo);
        // Here the context object is the message itself, unlike the array used for act 2003, and
        // callBack's 2005 branch casts it directly.
        GameData.httpSender.send(netAct, sendData.toByteArray(), this, sendDebugInfo, myMessage, true, 4000L);
    }
    /// <summary>
    /// Result 0 is success, result 1 shows the server's text as an alert, and results 3 and 4
    /// prompt a re-login. Any exception is logged and not rethrown.
    /// </summary>
    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
    {
        try
        {
            Sdk.Print.printString(TAG + "联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);
            if (result == 0)//连接成功
            {
                if (act == 2003)
                {
                    object[] objs = (object[])objEx;
                    MyMessageManager.MyMessage myMessage = (MyMessageManager.MyMessage)objs[0];
                    // On agree, the player joins the invited team: gather marks are cleared, the
                    // team is set and the player is added, other teams are discarded, move sending
                    // is stopped, and the window is closed.
                    if ((bool)objs[1])
                    {
                        GatherMark.GetInstance().DestroyGatherMark();
                        GameData.mainRole.SelfTeam = (Team)(myMessage.ObjEx);
                        GameData.mainRole.SelfTeam.AddTeamMember(GameData.mainRole, 1);
                        GameData.DestroyOtherTeam(GameData.mainRole.SelfTeam);
                        Games.Game.GetInstance().CloseSendRoleMove(GameData.mainRole);
                        UI_Alert.ShowAlert("加入队伍成功", 1f);
                        this.DestroyUI();
                    }
                    // Success removes the request whether it was accepted or refused; the refresh
                    // calls that follow run even after DestroyUI has been called above.
                    MyMessageManager.GetInstance().RemoveMyMessage(myMessage, 2);
                    UpDateRequestList();
                    SetMyMessageCountLabel();
                }
                else if (act == 2005)
                {
                    // Any successful apply reply removes the request, whatever the leader chose.
                    MyMessageManager.MyMessage myMessage = (MyMessageManager.MyMessage)objEx;
                    MyMessageManager.GetInstance().RemoveMyMessage(myMessage, 2);
                    UpDateRequestList();
                    SetMyMessageCountLabel();
                }
            }
            else if (result == 1)
            {
                UI_Alert.ShowAlert(strData, 1f);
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
    /// The short NetListener callback is unused; replies go to the five-argument overload.
    /// </summary>
    public void callBack(int act, int result, string strData)
    {
    }
    /// <summary>
    /// Handles server pushes: 102 prompts a re-login, 103 forces an exit, and 104 adds a battle
    /// message. Returning true marks the push as consumed; other acts, and any exception, return
    /// false.
    /// </summary>
    public class MyPushListener : PushListener
    {
        public override bool PushResultDo(ref PushListener.PushResult pushResult)
        {
            try
            {
                if (pushResult.act == 102)
                {
                    GameSet.AlertReLogin(pushResult.strData);
                    return true;
                }
                if (pushResult.act == 103)
                {
                    GameSet.AlertExitGame(pushResult.strData);
                    return true;
                }
                if (pushResult.act == 104)
                {
                    // A 104 push is a JSON array of title and content, with an optional third
                    // object of tid, fid and url.
                    JSONObject infos = JSON.Load(pushResult.strData);
                    string title = (string)infos[0];
                    string content = (string)infos[1];
                    if (infos.Count > 2)//为跳转预留
                    {
                        JSONObject jsonValue = infos[2];
                        int winUI = (int)jsonValue["tid"];//窗口
                        int childUI = (int)jsonValue["fid"];//子页面
                        string url = (string)jsonValue["url"];//跳转外部网页
                        // When the third object has tid 0, fid 0 and no url, the push's own time
                        // is used. Any non-empty jump target stamps the message with the current
                        // server time instead.
                        if (winUI == 0 && childUI == 0 && string.IsNullOrEmpty(url) == true)
                        {
                            MyMessageManager.GetInstance().AddMessage(title, content, 0, pushResult.time, 0);
                        }
                        else
                        {
                            MyMessageManager.GetInstance().AddMessage(title, content, 0, GameData.GetServerTime(), 0);
                        }
                    }
                    else
                    {
                        MyMessageManager.GetInstance().AddMessage(title, content, 0, pushResult.time, 0);
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                Sdk.Print.printException(e);
            }
            return false;
        }
    }
}
