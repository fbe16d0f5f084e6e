/*
 * Runs the mail window's two tabs. The inbox lists mails from MyMailManager, shows the selected
 * mail's text and attachments, and lets the player extract or delete them. The outbox lets the
 * player pick friends as recipients and send a titled mail at a fixed cost per recipient. OpenUI
 * creates a single static instance from the prefab, Awake caches its widgets, and Start builds
 * both tabs. After that, OnMyClick sends numbered requests (1601 to 1605) through
 * GameData.httpSender, and callBack updates mail data and redraws when a request returns result 0.
 * A nested push handler adds pushed mails and refreshes the window if it is open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sdk;
using TinyJSON;
using System;
using System.Threading;

/// <summary>
/// Implements NetListener and NetListenerEx so that request results arrive in callBack, and
/// TouchListener so that OnMyClick receives taps once Awake registers the instance with
/// TouchCenter.
/// </summary>
public class MyMailUI : UI, NetListener, NetListenerEx, TouchListener
{
	/// <summary>
	/// The one live window. Awake sets it and DestroyUI clears it. The static helpers and the push
	/// handler check it for null before touching any widget.
	/// </summary>
	private static MyMailUI _self;

	private static string TAG = "MyMailUI:";

	/// <summary>
	/// Tab values start at 1, so the default 0 of the static field means no tab has been chosen
	/// yet. Start and FixedUpdate test for this with _state &lt;= 0.
	/// </summary>
	private enum STATE_MAIL_UI
	{
		_STATE_inbox = 1,
		_STATE_outbox = 2,
	}

	private UIPanel _mainPanel;
	/// <summary>
	/// Static so that OpenUI can set the tab before any instance exists, and Start or ShowUI can
	/// read it afterwards.
	/// </summary>
	private static STATE_MAIL_UI _state;

	private GameObject _btn_Close;

	private GameObject _tf_Inbox;
	private GameObject _tf_Outbox;
	
	private GameObject _panel_Mail_List;
	private GameObject _panel_Mail_List_Clone;
	private UIGrid _panel_Mail_List_Grid;
	
	private GameObject _tf_Right;
	
	/// <summary>
	/// The four top tabs in order: message, request, inbox, outbox. The index passed to
	/// UIManager.TopBotton is 2 when the inbox is active and 3 when the outbox is active.
	/// </summary>
	private GameObject[] btns_Top;
	/// <summary>
	/// Badge labels of the first three top buttons. Index 2 shows unread mails, 0 unread messages
	/// and 1 pending requests; the outbox button has no badge.
	/// </summary>
	private UILabel[] labs_MyMessageCount;
	private UILabel _inboxR_Lab_Time;
	
	private string _outMailInfo = "请从左侧列表选择收件人";
	
	private GameObject _tf_FriendList_Opten;
	/// <summary>
	/// Six fixed label slots for recently mailed friends. UpdataFriendList_Opten fills one slot per
	/// list entry, up to six, and hides the rest.
	/// </summary>
	private GameObject[] _friend_optens = new GameObject[6];
	
	private GameObject _panel_FriendList;
	private GameObject _friendListClone;
	private GameObject _panel_FriendList_Grid;
	
	private GameObject _lab_Recipients;
	private GameObject _tf_MailRInfo;
	private GameObject _tf_MailContent;
	
	private GameObject _panel_RList;
	private GameObject _lab_Content;
	private GameObject _scrollBar_R;
	
	private GameObject _iBtn_Gains;
	private GameObject _iBtn_Del;
	
	private GameObject _lab_HaveGain;
	
	private GameObject _tf_BagCount;
	private UILabel _lab_BagCount;
	
	private GameObject _tf_RList_Goods;
	
	private GameObject _tf_VirGoodsItem;
	
	private GameObject _lab_NoMail;
	
	private UIInput _inputTitle;
	private UIInput _inputContent;
	
	private GameObject _tf_Botton;
	
	private GameObject _tf_Botton_money;
	/// <summary>
	/// Cost per recipient. The outbox shows count × 100, and a successful send deducts the same
	/// amount, e.g. three friends cost 300.
	/// </summary>
	private int _mailMoney = 100;
	
	private GameObject _lab_NoFriend;
	private GameObject _lab_NoOpten;
	
	private GameObject _tf_Names_Up;
	private GameObject _btn_Names_Up;
	private GameObject _lab_Names_Up;
	
	private GameObject _tf_Names;
	private GameObject _btn_Names;
	private GameObject _lab_Names;
	
	private GameObject _spr_Names_Bg;
	private GameObject _btn_Names_Look;
	private UISprite _str_BtnNames_Look_Bg;
	private GameObject _tf_MailObj;
	
	/// <summary>
	/// Number of pooled inbox rows built in Start. Mails past the 30th in the sorted list get no
	/// row.
	/// </summary>
	private int _mailMaxCount = 30;
	/// <summary>
	/// Row pool. Rows are moved between the grid and the hidden TF-MailObj holder instead of being
	/// destroyed and recreated.
	/// </summary>
	private List<GameObject> _mailObjList = new List<GameObject>();
	
	private List<MyMailManager.MyMail> _myMail_list;
	/// <summary>
	/// The mail shown on the right. The _last fields keep the previous selection only so its row
	/// background can be reset on the next click.
	/// </summary>
	private MyMailManager.MyMail _selectMyMail;
	private MyMailManager.MyMail _selectMyMail_last;
	private GameObject _selectMyMail_Obj;
	private GameObject _selectMyMail_Obj_last;

	/// <summary>
	/// Static instance of the nested handler that adds pushed mails to the manager.
	/// </summary>
	private static MyPushListener myPushListener = new MyPushListener();

	private static UIAtlas _altas = (Tools.Load("UI/Atlas-GUI/Atlas-UI-Parts") as GameObject).GetComponent<UIAtlas>();
	
	/// <summary>
	/// Chosen recipients in click order. The list is replaced with an empty one whenever the outbox
	/// is opened and after a successful send; its count drives both the cost label and the name
	/// layout.
	/// </summary>
	private List<Friend> _send_friends = new List<Friend>();
	
	/// <summary>
	/// Sets the tab from objEx, then either builds the prefab when there is no live window or
	/// reshows the existing one, and registers the window with UIManager under id. The code relies
	/// on Awake of the new prefab having set _self before UISet and the return use it.
	/// </summary>
	public static UI OpenUI(int id, UI preUI = null, object objEx=null)
	{
		if(objEx!=null)
		{
			// The caller passes MyMessageUI's tab state, one above this enum (inbox 2, outbox 3); a
			// null argument keeps the previous state.
			_state = (STATE_MAIL_UI)((int)objEx - 1);
		}
		
		// Comparing gameObject with null uses Unity's overloaded equality, so a window whose
		// object was destroyed also counts as missing and gets rebuilt.
		if( null == _self || null == _self.gameObject )
		{
			GameObject ui = UIManager.MakeUI("UI/Prefabs/Panel-MyMailUI", GameRoot.root_AllUI);
			ui.name = "Panel-MyMailUI";
			Tools.setLayerRecursively (ui, 23);
		}
		else
		{
			_self.ShowUI();
		}

		UIManager.UISet(id, _self, preUI);
		return _self;
	}

	public static MyMailUI GetInstance()
	{
		return _self;
	}

	/// <summary>
	/// Redraws the chosen tab each time the window is shown. The outbox resets the cost label, the
	/// recipient list and the name panel. Any other state falls back to inbox, which shows the
	/// no-mail label when the cached list is null or empty.
	/// </summary>
	public override void ShowUI()
	{
		if(_state == STATE_MAIL_UI._STATE_outbox)
		{
			_tf_Outbox.SetActive(true);
			_tf_Inbox.SetActive(false);
			
			_tf_Botton_money.GetComponent<UILabel>().text = "0";
			_send_friends=new List<Friend>();
			UpdataRecipientsName();
			
			ShowHideTF_Name(false);
			
			UIManager.TopBotton(btns_Top, 3);
		}
		else
		{
			_state = STATE_MAIL_UI._STATE_inbox;
			if(_myMail_list==null||_myMail_list.Count<=0)
			{
				_lab_NoMail.SetActive(true);
				_tf_Inbox.SetActive(false);
			}
			else
			{
				_tf_Inbox.SetActive(true);
				_lab_NoMail.SetActive(false);
			}
			_tf_Outbox.SetActive(false);
			
			UIManager.TopBotton(btns_Top, 2);
		}
		
		_self.SetMyMessageCountLabel();
		
		base.ShowUI ();
	}

	/// <summary>
	/// Clears _self after the base teardown so that later static calls see no window. It also
	/// destroys MyMessageUI if that window exists.
	/// </summary>
	public override void DestroyUI ()
	{
		base.DestroyUI ();
		_self = null;
		if( MyMessageUI.GetInstance() )
		{
			MyMessageUI.GetInstance().DestroyUI();
		}
	}
	
	/// <summary>
	/// Registers for touches and caches every child widget by name. Later methods use these fields
	/// without null checks, so a renamed prefab child surfaces there as a null reference.
	/// </summary>
	private void Awake()
	{
		_self = this;
		
		TouchCenter.registerListener(this);
		
		GameObject go = Tools.findObjInChild(gameObject, "Panel-TopButton");
		
		_btn_Close = go.transform.Find("Btn-Close").gameObject;
		
		btns_Top = new GameObject[4];
		btns_Top[0] = Tools.findObjInChild(go, "Btn-Message");
		btns_Top[1] = Tools.findObjInChild(go, "Btn-Request");
		btns_Top[2] = Tools.findObjInChild(go, "Btn-Inbox");
		btns_Top[3] = Tools.findObjInChild(go, "Btn-Outbox");
		
		// Only three badge labels are looked up, because the outbox button has none.
		labs_MyMessageCount = new UILabel[3];
		labs_MyMessageCount[0] = Tools.findObjInChildAll(btns_Top[0], "Lab-Count").GetComponent<UILabel>();
		labs_MyMessageCount[1] = Tools.findObjInChildAll(btns_Top[1], "Lab-Count").GetComponent<UILabel>();
		labs_MyMessageCount[2] = Tools.findObjInChildAll(btns_Top[2], "Lab-Count").GetComponent<UILabel>();

		_tf_Inbox = Tools.findObjInChild(gameObject, "TF-Inbox");
		_tf_Right = Tools.findObjInChild(_tf_Inbox, "TF-Right");
		_tf_Botton = Tools.findObjInChild(_tf_Inbox, "TF-Botton");

		_tf_Outbox = Tools.findObjInChild(gameObject, "TF-Outbox");
		GameObject tf_RightDown = Tools.findObjInChild(_tf_Outbox, "TF-RightDown");
		_inputTitle = Tools.findObjInChild(tf_RightDown, "Input-Title").GetComponent<UIInput>();
		_inputContent = Tools.findObjInChild(tf_RightDown, "Input-Content").GetComponent<UIInput>();
		
		_tf_MailRInfo = Tools.findObjInChild(_tf_Right, "TF-MailRInfo");
		_tf_MailContent = Tools.findObjInChild(_tf_Right, "TF-MailContent");
		
		_inboxR_Lab_Time = Tools.findObjInChild(_tf_MailRInfo, "Lab-Time").GetComponent<UILabel>();
		
		_panel_RList = Tools.findObjInChild(_tf_MailContent, "Panel-RList");
		_lab_Content = Tools.findObjInChild(_panel_RList, "Lab-Content");
		
		_tf_RList_Goods = Tools.findObjInChild(_panel_RList, "TF-Goods");
		
		_tf_VirGoodsItem = Tools.findObjInChild(_panel_RList, "TF-VirGoodsItem");
		
		_scrollBar_R = Tools.findObjInChild(_tf_MailContent, "ScrollBar-R");
		
		_iBtn_Gains = Tools.findObjInChildAll(_tf_MailContent, "IBtn-Gains");
		
		_iBtn_Del = Tools.findObjInChildAll(_tf_MailContent, "IBtn-Del");
		
		_tf_BagCount = Tools.findObjInChildAll(_tf_MailContent, "TF-BagCount");
		
		_lab_HaveGain = Tools.findObjInChild(_tf_MailContent, "Lab-HaveGain");
		
		_lab_BagCount = Tools.findObjInChild(_tf_BagCount, "Lab-1").GetComponent<UILabel>();
		
		GameObject tf_RightUp = Tools.findObjInChild(_tf_Outbox, "TF-RightUp");
		
		_lab_Recipients = Tools.findObjInChild(tf_RightUp, "Lab-Recipients");
		
		_tf_Names = Tools.findObjInChild (_tf_Outbox, "TF-Names");
		_btn_Names = Tools.findObjInChild (_tf_Names, "Btn-Names");
		_lab_Names = Tools.findObjInChild (_tf_Names, "Lab-Names");
		_spr_Names_Bg = Tools.findObjInChild (_tf_Names, "Spr-Names-Bg");
		
		_tf_Names_Up = Tools.findObjInChild (tf_RightUp, "TF-Names-Up");
		_btn_Names_Up = Tools.findObjInChild (_tf_Names_Up, "Btn-Names-Up");
		_lab_Names_Up = Tools.findObjInChild (_tf_Names_Up, "Lab-Names-Up");
		
		_btn_Names_Look = Tools.findObjInChild(tf_RightUp, "Btn-Names-Look");
		_str_BtnNames_Look_Bg = Tools.findObjInChild(_btn_Names_Look, "Background").GetComponent<UISprite>();
		
		
		_tf_Botton_money = Tools.findObjInChild(Tools.findObjInChild(_tf_Outbox, "TF-Botton"), "Lab-Count");

        _lab_NoMail = Tools.findObjInChild(_tf_Inbox, "Lab-NoMail");
        _lab_NoFriend = Tools.findObjInChild(_tf_Outbox, "Lab-NoFriend");
        _lab_NoOpten = Tools.findObjInChild(_tf_Outbox, "Lab-NoOpten");

		GameObject tf_LeftUp = Tools.findObjInChild(_tf_Outbox, "TF-LeftUp");
		
		_tf_FriendList_Opten = Tools.findObjInChild(tf_LeftUp, "TF-FriendList-Opten");
		
		_panel_Mail_List = Tools.findObjInChild(_tf_Inbox, "Panel-Mail-List");
		
		_panel_Mail_List_Clone = Tools.findObjInChild(_tf_Inbox, "Clone");
		
		_panel_Mail_List_Grid = Tools.findObjInChild(_panel_Mail_List, "Grid").GetComponent<UIGrid>();
		
		GameObject tf_LeftDown = Tools.findObjInChild(_tf_Outbox, "TF-LeftDown");

		_panel_FriendList = Tools.findObjInChild(tf_LeftDown, "Panel-FriendList");
		_friendListClone = Tools.findObjInChild(tf_LeftDown, "Clone");
		_panel_FriendList_Grid = Tools.findObjInChild (_panel_FriendList, "Grid");

		// Inactive holder that parents pooled rows while they are not in use, so the grid only
		// contains rows that show a mail.
		_tf_MailObj = transform.Find("TF-MailObj").gameObject;

	}

	/// <summary>
	/// Runs once after Awake. It hides the templates, fills the row pool, draws both tabs from
	/// current data, and then shows the selected mail, either from its cached JSON or by asking the
	/// server.
	/// </summary>
	private void Start()
	{
		_mainPanel = (UIPanel)gameObject.GetComponent<UIPanel> ();
		
		_panel_Mail_List_Clone.SetActive(false);
		_tf_RList_Goods.SetActive(false);
		_tf_VirGoodsItem.SetActive(false);
		_friendListClone.SetActive(false);
		_tf_MailObj.SetActive(false);
		// Shows used over open bag slots, e.g. 40 open with 12 free gives "28/40".
		_lab_BagCount.text = (GameData.mainRole._bagGrid_Open - GameData.mainRole.GetBagSurplusGrid()) + "/" + GameData.mainRole._bagGrid_Open;

		for(int i=0;i<_friend_optens.Length;i++)
		{
			// Slot labels are named Lab-NameAndLvO-0 to -5, which OnMyClick recognises by the
			// Lab-NameAndLvO- prefix.
			_friend_optens[i] = Tools.findObjInChild(_tf_FriendList_Opten, "Lab-NameAndLvO-"+i);
		}

		for(int i=0;i<_mailMaxCount;i++)
		{
			// Each pooled row gets a UILink that later carries its mail, so clicks and FixedUpdate
			// can find the mail behind a row.
			GameObject mail = (GameObject)NGUITools.AddChild(_tf_MailObj, _panel_Mail_List_Clone);
			mail.AddComponent<UILink>();
			_mailObjList.Add(mail);
		}

		UpdataInboxLList();
		
		UpdataInboxRList();
		
		UpdataFriendList_Opten ();
		
		UpdataFriendList();
		
		UpdataRecipientsName();
		
		// Only the inbox highlight is set here; the outbox highlight is set by SetOutBox at the
		// end of Start.
		if(_state==STATE_MAIL_UI._STATE_inbox)
		{
			UIManager.TopBotton(btns_Top, 2);
		}

		// UpdataInboxLList has just chosen the newest mail if nothing was selected, so this shows
		// that mail when the inbox is not empty.
		if(_selectMyMail!=null)
		{
			if(_selectMyMail.js!=null)
			{
				DisposeMailData(_selectMyMail.js);
			}
			else
			{
				SendGetMailContent(_selectMyMail._id);
			}
		}

		// Falls back to inbox when OpenUI never set a tab. This runs after the lists are drawn,
		// which do not depend on the tab.
		if(_state<=0)
		{
			_state = STATE_MAIL_UI._STATE_inbox;
		}

		SetMyMessageCountLabel();

		// Started by name, so the string must keep matching the coroutine's method name.
		StartCoroutine("DoRefresh");
		
		if(_state==STATE_MAIL_UI._STATE_outbox)
		{
			SetOutBox();
		}
	}
	
	/// <summary>
	/// Waits for the end of the frame so that the grid's Reposition has placed the rows before the
	/// scroll view is reset to its start.
	/// </summary>
	IEnumerator DoRefresh_Mail()
	{
		yield return new WaitForEndOfFrame();
		this._panel_Mail_List.GetComponent<UIScrollView>().ResetPosition ();
	}
	IEnumerator DoRefresh()
	{
		yield return new WaitForEndOfFrame();
		this._panel_FriendList.GetComponent<UIScrollView>().ResetPosition ();
	}

	/// <summary>
	/// Switches to the outbox with no recipients, a cost of 0 and the full name panel closed.
	/// </summary>
	private void SetOutBox()
	{
		_tf_Outbox.SetActive(true);
		_tf_Inbox.SetActive(false);
		
		UIManager.TopBotton(btns_Top, 3);
		
		_tf_Botton_money.GetComponent<UILabel>().text = "0";
		_send_friends=new List<Friend>();
		UpdataRecipientsName();
		
		ShowHideTF_Name(false);
	}
	
	/// <summary>
	/// Counts unread mails from the manager and shows the count on the inbox badge, capped at 99
	/// (130 unread shows "99"). The badge's parent is hidden at zero. With isOnlyUpdateMail set,
	/// the method stops after the mail badge and leaves the message and request badges unchanged.
	/// </summary>
	private void SetMyMessageCountLabel(bool isOnlyUpdateMail=false)
	{
		int newValue = 0;
		List<MyMailManager.MyMail> tempMailList = MyMailManager.getInstance().GetMyMail();
		for(int i=0; i<tempMailList.Count; ++i)
		{
			if(!tempMailList[i]._isRead)
			{
				newValue = newValue + 1;
			}
		}
		if(newValue>0)
		{
			if(newValue>99)
			{
				newValue = 99;
			}
			labs_MyMessageCount[2].text = ("" + newValue);
			labs_MyMessageCount[2].transform.parent.gameObject.SetActive(true);
		}
		else
		{
			labs_MyMessageCount[2].transform.parent.gameObject.SetActive(false);
		}

		//更新邮件UI的红点提示状态
		FunctionModule.RefreshHaveOp(904);
		
		if(isOnlyUpdateMail)
		{
			return ;
		}
		
		newValue = 0;
		for(int i=0; i<MyMessageManager.GetInstance().MessageList.Count; ++i)
		{
			MyMessageManager.MyMessage message = MyMessageManager.GetInstance().MessageList[i];		
			if(!message.IsRead)
			{
				newValue = newValue + 1;
			}
		}
		if(newValue>0)
		{
			if(newValue>99)
			{
				newValue = 99;
			}
			labs_MyMessageCount[0].text = ("" + newValue);
			labs_MyMessageCount[0].transform.parent.gameObject.SetActive(true);
		}
		else
		{
			labs_MyMessageCount[0].transform.parent.gameObject.SetActive(false);
		}
		
		// Requests are counted by list size rather than by a read flag, so every pending request
		// counts.
		newValue = MyMessageManager.GetInstance().RequestList.Count;
		if(newValue>0)
		{
			if(newValue>99)
			{
				newValue = 99;
			}
			labs_MyMessageCount[1].text = ("" + newValue);
			labs_MyMessageCount[1].transform.parent.gameObject.SetActive(true);
		}
		else
		{
			labs_MyMessageCount[1].transform.parent.gameObject.SetActive(false);
		}
		
	}
	
	/// <summary>
	/// Lets other windows refresh all three badges. It does nothing when the mail window is closed.
	/// </summary>
	public static void SetMyMessageCountLabelAtMyMessageUI()
	{
		if(null!=_self)
		{
			_self.SetMyMessageCountLabel();
		}
	}

    /// <summary>
    /// Reloads the list from MyMailManager and sorts it by _time, largest first, e.g. times 500,
    /// 900, 700 become 900, 700, 500. It then binds the first 30 mails to pooled rows and
    /// highlights the selected one. An empty list hides the grid and the bottom bar instead.
    /// </summary>
    private void UpdataInboxLList()
    {
        _myMail_list = MyMailManager.getInstance().GetMyMail();
        if(_myMail_list==null || _myMail_list.Count<=0)
        {
            _lab_NoMail.SetActive(true);
            _tf_Botton.SetActive(false);
            _panel_Mail_List.SetActive(false);
        }
        else
        {
        	_myMail_list.Sort( (MyMailManager.MyMail a, MyMailManager.MyMail b) => {
           		return b._time.CompareTo(a._time);
			});
            
			_tf_Botton.SetActive(true);
			_panel_Mail_List.SetActive(true);
			_lab_NoMail.SetActive(false);

			for(int i=0; i<_mailObjList.Count;i++)
			{
				GameObject mail_obj = _mailObjList[i];

				// Unused rows lose their mail and go back to the holder, so FixedUpdate, which
				// scans the grid's children, never sees them.
				if(i>=_myMail_list.Count)
				{
					mail_obj.SetActive(false);
					mail_obj.GetComponent<UILink>().MyMail = null;
					mail_obj.transform.parent = _tf_MailObj.transform;
					continue;
				}

				mail_obj.transform.parent = _panel_Mail_List_Grid.transform;

				// The name must keep starting with TF-MailInfo-00, because that is the prefix
				// OnMyClick uses to recognise a mail row.
				mail_obj.name = "TF-MailInfo-" + Tools.addPrefix(i, "0", 4);
				mail_obj.SetActive(true);
				mail_obj.GetComponent<UILink>().MyMail = _myMail_list[i];

				Transform tran = mail_obj.transform;
				tran.Find("Spr-Bg").GetComponent<UISprite>().spriteName = "menubg_pub17";
				tran.Find("Lab-Name").GetComponent<UILabel>().text = _myMail_list[i]._title + (_myMail_list[i]._isRead?" （已读）":" （未读）");
				tran.Find("Lab-Time").GetComponent<UILabel>().text = _myMail_list[i].GetTimeInfo(false);

				// With no selection, the newest mail becomes selected.
				if(i== 0 && _selectMyMail==null)
				{
					_selectMyMail = _myMail_list[0];
					_selectMyMail_Obj = mail_obj;
				}
				// A selection that is still in the list is rebound to the freshly loaded object
				// and its current row, since rows are reassigned on every redraw.
				if(_selectMyMail!= null && _myMail_list[i]._id == _selectMyMail._id)
				{
					_selectMyMail = _myMail_list[i];
					_selectMyMail_Obj = mail_obj;
				}
			}

			// Every bound row was reset to menubg_pub17 above, so only the selected row ends up
			// with menubg_pub10.
			_selectMyMail_Obj.transform.Find("Spr-Bg").GetComponent<UISprite>().spriteName = "menubg_pub10";
			
			_panel_Mail_List_Grid.hideInactive = false;
			_panel_Mail_List_Grid.Reposition();
        	StartCoroutine("DoRefresh_Mail");
        }
    }

    /// <summary>
    /// Draws the right panel for _selectMyMail. The text comes first, then attachment cells in a
    /// three-column grid below it, then virtual awards in two columns below those. Clones from the
    /// previous mail are destroyed first. Ends by updating the extract and delete buttons.
    /// </summary>
    private void UpdataInboxRList()
    {
        if(_selectMyMail == null)
        {
            _tf_Right.SetActive(false);
            return;
        }
        else
        {
            _tf_Right.SetActive(true);

            Tools.findObjInChild(_tf_MailRInfo,"Lab-Name").GetComponent<UILabel>().text = _selectMyMail._title;

			_inboxR_Lab_Time.text = _selectMyMail.GetTimeInfo(true);

			UILabel contentLabel = _lab_Content.GetComponent<UILabel>();

			contentLabel.text = _selectMyMail._content;
			Vector2 size = Tools.GetUILabelWH(contentLabel);
			
			// Both offsets are measured from the text's bottom edge. For a label at y 100 with 80
			// px of text, the first goods row sits at -30. With no goods, the virtual award rows
			// are anchored at 80.
			float height = _lab_Content.transform.localPosition.y - size.y - 50;
			Vector3 lastTranPosi = new Vector3 (0 ,_lab_Content.transform.localPosition.y - size.y + 60,0);
			
			//删除原有物品
			List<Transform> delTran = new List<Transform> ();
			// Matching children are collected first and destroyed afterwards, because destroying
			// them during the foreach would change the child list being enumerated.
			foreach (Transform child in _panel_RList.transform)
			{
				if(child.name.StartsWith(_tf_RList_Goods.name+"-") || child.name.Equals("TF-VirGoodsItem(Clone)")){
					delTran.Add(child);
				}
			}
			for(int i=0;i<delTran.Count;i++)
			{
				UnityEngine.Object.DestroyImmediate(delTran[i].gameObject);
			}
			
			// Each goods row holds a kind code at [0] and an object at [1]. Kind 4 holds a Pet;
			// any other kind is read as Goods.
			object[][] gs_goods = _selectMyMail._goods_Arr;
			
			if(gs_goods!=null)
			{
				Transform goods_itemObj = _tf_RList_Goods.transform;
				for(int i=0;i<gs_goods.Length;i++)
				{					
					GameObject copyItem = UnityEngine.Object.Instantiate (_tf_RList_Goods, goods_itemObj.localPosition, goods_itemObj.localRotation) as GameObject;
					copyItem.SetActive(true);
					
					copyItem.transform.parent = goods_itemObj.parent;
					copyItem.transform.localScale = goods_itemObj.localScale;

					copyItem.name = _tf_RList_Goods.name+"-"+i;
					
					// Cells are 90 px apart in x and 100 px in y. For example, i = 4 goes to
					// column 1 (x + 90) on row 1 (height − 100).
					float newX = goods_itemObj.localPosition.x+i%3*90; 
					float newY = height-i/3*100; 
					
					copyItem.transform.localPosition = new Vector3(newX,newY,0);
					// The last cell's position anchors the virtual award rows that follow.
					if(i == gs_goods.Length-1){
						lastTranPosi = new Vector3 (copyItem.transform.localPosition.x ,copyItem.transform.localPosition.y,copyItem.transform.localPosition.z);
					}
					
					Goods goods=null;
					Pet pet = null;
					if((int)gs_goods[i][0]==4)
					{
						pet=(Pet)gs_goods[i][1];
						Tools.findObjInChildAll(copyItem, "Lab-1").GetComponent<UILabel>().text = pet.Name;
						Tools.findObjInChildAll(copyItem, "Tex-1").GetComponent<UITexture>().mainTexture = Tools.Load(pet.GetFace(),typeof(Texture)) as Texture;
					}
					else{
						goods=(Goods)gs_goods[i][1];
						Tools.findObjInChildAll(copyItem, "Lab-1").GetComponent<UILabel>().text = goods.GoodsName;
						Tools.findObjInChildAll(copyItem, "Tex-1").GetComponent<UITexture>().mainTexture = Tools.Load(goods.GetIcon(),typeof(Texture)) as Texture;
						
						// Kind 1 shows the Spr-Bind marker on the cell.
						if((int)gs_goods[i][0]==1)
						{
							Tools.findObjInChildAll(copyItem, "Spr-Bind").SetActive(true);
						}
						else{
							Tools.findObjInChildAll(copyItem, "Spr-Bind").SetActive(false);
						}
					}

					GameObject lab = Tools.findObjInChildAll(copyItem, "Lab-Count");
					UILabel judgetheColor = lab.GetComponent<UILabel>();
					// Only kind 2 shows a count. The goods variable is set on this path, because
					// kind 2 is not the pet kind.
					if((int)gs_goods[i][0]==2)
					{								
						lab.SetActive(true);
						judgetheColor.text = goods.Count+"";
					}
					else
					{						
						lab.SetActive(false);
					}
				}
				// Moves the hidden template's y below the current text. Its x stays the column
				// origin for the next layout.
				_tf_RList_Goods.transform.localPosition = new Vector3(goods_itemObj.localPosition.x,goods_itemObj.localScale.y+_lab_Content.transform.localPosition.y - size.y - 44,goods_itemObj.localPosition.z);
			}
			else{
				_tf_RList_Goods.SetActive(false);
			}
			
			//vir_Arr
			object[][] vir_Arr = _selectMyMail._vir_Arr;
			// Places virtual awards based on how many goods cells the last goods row holds. With 0
			// (a full row, or no goods), awards form two columns at x −100 and 33, starting 85
			// below the anchor with rows 38 apart, so i = 3 goes to x 33, one row down. With 1,
			// the first four fill a 2×2 block at x −30 and 62 beside the last cell, and the rest
			// continue below from index 4. With 2, the first two stack at x 62 and the rest
			// continue below from index 2.
			if(vir_Arr != null){
				int temp = 0;
				if(gs_goods != null){
					temp = gs_goods.Length%3;
				}
				
				for (int i=0;i<vir_Arr.Length;i++){
					GameObject new_virItem = (GameObject)NGUITools.AddChild(_tf_VirGoodsItem.transform.parent.gameObject, _tf_VirGoodsItem);	
					
					new_virItem.SetActive(true);	
					
					// For each award row, [3] holds the sprite name and [1] the count text.
					Tools.findObjInChild(new_virItem, "Spr-Icon").GetComponent<UISprite>().spriteName = (string)vir_Arr[i][3];
					Tools.findObjInChild(new_virItem, "Lab-Count").GetComponent<UILabel>().text = (string)vir_Arr[i][1];
					
					if(temp==0){
						if(i%2==0){
							new_virItem.transform.localPosition = new Vector3(-100,lastTranPosi.y-85-i/2*38,lastTranPosi.z);
						}else{
							new_virItem.transform.localPosition = new Vector3(33,lastTranPosi.y-85-i/2*38,lastTranPosi.z);
						}
					}else if(temp==1){
						if(i==0){
							new_virItem.transform.localPosition = new Vector3(-30,lastTranPosi.y+20,lastTranPosi.z);
						}else if(i==1){
							new_virItem.transform.localPosition = new Vector3(-30,lastTranPosi.y-18,lastTranPosi.z);
						}else if(i==2){
							new_virItem.transform.localPosition = new Vector3(62,lastTranPosi.y+20,lastTranPosi.z);
						}else if(i==3){
							new_virItem.transform.localPosition = new Vector3(62,lastTranPosi.y-18,lastTranPosi.z);
						}else if(i%2==0){
							new_virItem.transform.localPosition = new Vector3(-100,lastTranPosi.y-85-(i-4)/2*38,lastTranPosi.z);
						}else{
							new_virItem.transform.localPosition = new Vector3(33,lastTranPosi.y-85-(i-4)/2*38,lastTranPosi.z);
						}
					}else if(temp==2){
						if(i==0){
							new_virItem.transform.localPosition = new Vector3(62,lastTranPosi.y+20,lastTranPosi.z);
						}else if(i==1){
							new_virItem.transform.localPosition = new Vector3(62,lastTranPosi.y-18,lastTranPosi.z);
						}else if(i%2==0){
							new_virItem.transform.localPosition = new Vector3(-100,lastTranPosi.y-85-(i-2)/2*38,lastTranPosi.z);
						}else{
							new_virItem.transform.localPosition = new Vector3(33,lastTranPosi.y-85-(i-2)/2*38,lastTranPosi.z);
						}
					}
				}
			}
			// Value 0 puts the content scroll bar back at its start for the newly shown mail.
			_scrollBar_R.GetComponent<UIScrollBar>().value = 0;
        }
        UpdataInboxRGains();
    }

	/// <summary>
	/// Shows Delete when the mail has been extracted or has nothing to extract; otherwise shows
	/// Extract together with the bag count. The "already obtained" label appears only when an
	/// extracted mail still has attachment rows listed.
	/// </summary>
	private void UpdataInboxRGains()
	{
		if(_selectMyMail._isHaveObtain || (!_selectMyMail._isHaveObtain && _selectMyMail._goods_Arr==null && _selectMyMail._vir_Arr==null))
		{
			_iBtn_Del.SetActive(true);
			_iBtn_Gains.SetActive(false);
			_tf_BagCount.SetActive(false);
			
			//如果有提取物品，则重新显示"已获得物品"字段
			if(_selectMyMail._goods_Arr!=null || _selectMyMail._vir_Arr!=null)
			{
				_lab_HaveGain.SetActive(true);
			}
			else{
				_lab_HaveGain.SetActive(false);
			}
		}
		else
		{
			_iBtn_Gains.SetActive(true);
			_tf_BagCount.SetActive(true);
			_iBtn_Del.SetActive(false);
			_lab_HaveGain.SetActive(false);
		}
	}

    /// <summary>
    /// Fills the six recent-recipient slots from Friends_Otpen and gives each filled slot a UILink
    /// to its friend for clicks and for SetFriendNameAlpha. An empty or null list shows the
    /// no-recent label instead.
    /// </summary>
    private void UpdataFriendList_Opten()
    {
        if(GameData.mainRole.Friends_Otpen==null || GameData.mainRole.Friends_Otpen.Count<=0)
        {
            _lab_NoOpten.SetActive(true);
            _tf_FriendList_Opten.SetActive(false);
            return;
        }
        
        _tf_FriendList_Opten.SetActive(true);
        _lab_NoOpten.SetActive(false);
        
        for(int i=0; i<_friend_optens.Length; ++i)
        {
            if(i < GameData.mainRole.Friends_Otpen.Count)
            {
                _friend_optens[i].SetActive(true);
                _friend_optens[i].GetComponent<UILabel>().text = (GameData.mainRole.Friends_Otpen[i].Name + " Lv." + GameData.mainRole.Friends_Otpen[i].Lv);
                _friend_optens[i].AddComponent<UILink>();
				_friend_optens[i].GetComponent<UILink>().Friend = GameData.mainRole.Friends_Otpen[i];
            }
            else
            {
                _friend_optens[i].SetActive(false); 
            }
        }
    }

    /// <summary>
    /// Builds friend rows with two friends per row; row i holds friends i and i+1. With an odd
    /// count, the right label of the last row is hidden. Labels are renamed
    /// Lab-NameAndLv-&lt;id&gt; so OnMyClick can recognise them by prefix. An empty list shows the
    /// no-friend label and returns before UpdataNames runs.
    /// </summary>
    private void UpdataFriendList()
    {
        if(GameData.mainRole.FriendList==null || GameData.mainRole.FriendList.Count<=0)
        {
            _lab_NoFriend.SetActive(true);
            return;
        }
        
        _lab_NoFriend.SetActive(false);

        UIGrid friendList_Grid = (UIGrid)Tools.findObjInChild (_panel_FriendList, "Grid").GetComponent<UIGrid>();
		GameObject tf_Friend = Tools.findObjInChildAll (_panel_FriendList, "TF-Friend");
        
		// The loop steps by 2, so i is always even and the check below always passes.
		for(int i=0;i<GameData.mainRole.FriendList.Count;i=i+2)
		{
			if(i%2==0)
			{
				GameObject tf_Friend_Clone = NGUITools.AddChild(friendList_Grid.gameObject, _friendListClone);
				tf_Friend_Clone.SetActive(true);
				tf_Friend_Clone.name = "friend-"+Tools.addPrefix(i,"0",4);

				GameObject lav_Line_L = Tools.findObjInChild(tf_Friend_Clone, "Lab-NameAndLv-0");
				
				lav_Line_L.GetComponent<UILabel>().text = GameData.mainRole.FriendList[i].Name + " Lv."+GameData.mainRole.FriendList[i].Lv;
				lav_Line_L.name = "Lab-NameAndLv-"+GameData.mainRole.FriendList[i].Id;
				
				lav_Line_L.AddComponent<UILink>();
				lav_Line_L.GetComponent<UILink>().Friend = GameData.mainRole.FriendList[i];

					GameObject lav_Line_R = Tools.findObjInChild(tf_Friend_Clone, "Lab-NameAndLv-1");
					
					if(i+1 < GameData.mainRole.FriendList.Count)
					{
						lav_Line_R.GetComponent<UILabel>().text = GameData.mainRole.FriendList[i+1].Name + " Lv." + GameData.mainRole.FriendList[i+1].Lv;
						lav_Line_R.AddComponent<UILink>();
						lav_Line_R.GetComponent<UILink>().Friend = GameData.mainRole.FriendList[i+1];

						lav_Line_R.name = "Lab-NameAndLv-"+GameData.mainRole.FriendList[i+1].Id;
						
						lav_Line_R.SetActive(true);
					}
					else{
						lav_Line_R.SetActive(false);
					}
			}
		}
		friendList_Grid.hideInactive = false;
		friendList_Grid.Reposition();
		UpdataNames();
    }

    /// <summary>
    /// Shows the prompt when no recipient is chosen; otherwise shows the compact name strip.
    /// </summary>
    private void UpdataRecipientsName()
    {
        if(_send_friends==null || _send_friends.Count<=0)
        {
            _lab_Recipients.SetActive(true);
            _lab_Recipients.GetComponent<UILabel>().text = _outMailInfo;
            _tf_Names_Up.SetActive(false);
        }
        else
        {
            _tf_Names_Up.SetActive(true);
            _lab_Recipients.SetActive(false);
        }
    }

    /// <summary>
    /// Every physics step, refreshes the time text and sender of each visible row, and the time of
    /// the mail on the right. It does nothing until a tab is set and a mail is selected.
    /// </summary>
    void FixedUpdate()
    {
        if(_state<=0 || _selectMyMail == null)
        {
            return;
        }
        
		foreach(Transform child in _panel_Mail_List_Grid.transform)
		{
			if(child.gameObject.activeSelf)
			{
				UILink link = child.GetComponent<UILink>();
				if(null!=link)
				{
					MyMailManager.MyMail myMail = link.MyMail;
					if(myMail!=null)
					{
						// _time is compared to server time as a deadline in milliseconds. Once
						// less than 1000 ms remain, the mail is marked out of time in the manager
						// and on the object, only on the first pass.
						long _preMillSec = myMail._time - GameData.GetServerTime();
						if(_preMillSec < 1000)
						{
							if(!myMail._isOutTime)
							{
								MyMailManager.getInstance().SetMyMailListIsOutTime(myMail,true);
								myMail._isOutTime = true;
							}
						}
						Tools.findObjInChildAll(link.gameObject, "Lab-Time").GetComponent<UILabel>().text = myMail.GetTimeInfo(false);
						
						string rename = myMail._sendPlayerName;
						// An empty sender name is shown as the system sender.
						if(rename.Equals(String.Empty))
						{
							Tools.findObjInChildAll(link.gameObject, "Lab-RoleName").GetComponent<UILabel>().text = "系统";
						}
						else
						{
							Tools.findObjInChildAll(link.gameObject, "Lab-RoleName").GetComponent<UILabel>().text = myMail._sendPlayerName;
						}
					}
				}
			}
		}
        _inboxR_Lab_Time.text = _selectMyMail.GetTimeInfo(true);
    }

    /// <summary>
    /// Finds the friend's label in the full friend grid (first match) and in the recent slots. It
    /// sets each found label's alpha to 0.5 to mark the friend as chosen, or back to 1. The two
    /// array cells hold one match from each source.
    /// </summary>
    private void SetFriendNameAlpha(int friend_id,bool isGray)
    {
    	UILabel[] lab = new UILabel[2];

    	foreach(Transform child in _panel_FriendList_Grid.transform)
		{
			bool isbreak = false;
			foreach(Transform collChild in child)
			{
				UILink link = collChild.GetComponent<UILink>();
				if(null!=link)
				{
					Friend friend = link.Friend;
					if(friend != null  && friend.Id==friend_id)
					{
						UILabel label = collChild.GetComponent<UILabel>();

						lab[0] = label;
						isbreak = true;
						break;
					}
				}
			}

			if(isbreak)
			{
				break;
			}
		}

		for(int i=0;i<_friend_optens.Length;i++)
		{
			UILink link = _friend_optens[i].GetComponent<UILink>();
			if(null!=link)
			{
				Friend friend = link.Friend;
				if(friend != null  && friend.Id==friend_id)
				{
					UILabel label = _friend_optens[i].GetComponent<UILabel>();
										
					lab[1] = label;
					break;
				}
			}
		}

    	for(int i=0;i<lab.Length;i++)
		{
			if(null!=lab[i])
			{
				if(isGray)
				{
					lab[i].alpha = 0.5f;
				}
				else
				{
					lab[i].alpha = 1;
				}
			}
		}
    }
    
	/// <summary>
	/// Returns false, so presses are not consumed by this window.
	/// </summary>
	public bool OnMyPress(GameObject sender)
	{
		return false;
	}

	/// <summary>
	/// Returns true when the tap was handled here. All taps are ignored while a network request
	/// awaits its result. Close, message and request buttons work in either tab; the other controls
	/// are checked only for the active tab.
	/// </summary>
	public bool OnMyClick(GameObject sender) 
	{
		//联网忙，不进行响应
		if(GameData.httpSender.NetNeedWaitResult()){
			return false;
		}
		
		if(sender == _btn_Close)
		{
			DestroyUI();
			
			return true;
		}
		else if(sender == btns_Top[0])
		{
			// The message and request tabs open window 904 with tab index 0 or 1, and this window
			// is hidden rather than destroyed.
			UIManager.OpenUI(904,null, 0, true);
			HideUI();
			
			return true;
		}
		else if(sender == btns_Top[1])
		{
			UIManager.OpenUI(904, null, 1, true);
			HideUI();
			return true;
		}
		
		if(_state == STATE_MAIL_UI._STATE_inbox)
		{
			if(sender == btns_Top[3])
			{
				_state = STATE_MAIL_UI._STATE_outbox;

				SetOutBox();
				return true;
			}
			else if(sender.name.StartsWith("TF-MailInfo-00"))
			{
				UILink link = sender.GetComponent<UILink>();
				
				_selectMyMail_Obj_last = _selectMyMail_Obj;
				_selectMyMail_Obj =  sender;
				_selectMyMail_last = _selectMyMail;
				_selectMyMail = link.MyMail;

				Tools.findObjInChild(_selectMyMail_Obj_last, "Spr-Bg").GetComponent<UISprite>().spriteName = "menubg_pub17";
				Tools.findObjInChild(_selectMyMail_Obj, "Spr-Bg").GetComponent<UISprite>().spriteName = "menubg_pub10";
								
				if(link.MyMail.js!=null)
				{
					DisposeMailData(link.MyMail.js);
				}
				else
				{
					SendGetMailContent(link.MyMail._id);
				}
				
				return true;
			}
			else if(sender == _iBtn_Gains)
			{

				// Before sending 1603, checks capacity. Rows of kind 4 are counted in
				// goodsGrid_Cloumn and checked together with pets already in the bag against a
				// limit of 9; e.g. two such rows with eight bag pets gives 10 and shows an alert.
				// All other rows are counted in petGrid_Cloumn and compared with free bag slots.
				object[][] os = _selectMyMail._goods_Arr;
				int goodsGrid_Cloumn =0;
				int petGrid_Cloumn = 0;
				if(os != null){
					for(int i = 0; i < os.Length; i++){
						int type = (int)os[i][0];
						if(type == 4)
						{
							goodsGrid_Cloumn ++;
							continue;
						}else{
							petGrid_Cloumn ++;
							continue;
						}
					}
				}
				if(GameData.mainRole.GetBagSurplusGrid()<petGrid_Cloumn)
				{
					UI_Alert.ShowAlert ("背包空间不够", 1);
					return true;
				}

				int petCount = 0;
				if(GameData.mainRole.Pets!=null)
				{
					for(int i=0;i<GameData.mainRole.Pets.Count;i++)
					{
						if(GameData.mainRole.Pets[i].Position_Pet == Position_Pet.Position_InBag)
						{
							petCount++;
						}
					}
				}
				
				if(goodsGrid_Cloumn+petCount>9)
				{
					UI_Alert.ShowAlert ("身上可以放置的宠物空间不够", 1);
					return true;
				}

				SendExtractGoods(_selectMyMail._id);
				return true;
			}
			else if(sender == _iBtn_Del)
			{
				SendDelMail(_selectMyMail._id);
				return true;
			}
			else if(sender.name.StartsWith("IBtn-DeleteMail"))
			{
				// One-key delete is sent only if at least one mail has been extracted; otherwise
				// an alert says there is nothing to delete.
				bool isHasExtract = false;
				for(int i=0;_myMail_list!=null && i<_myMail_list.Count;i++)
				{
					if(_myMail_list[i]._isHaveObtain)
					{
						isHasExtract = true;
						break;
					}
				}
				
				if(isHasExtract)
				{
					SendDelMailOneKey();
				}
				else
				{
					UI_Alert.ShowAlert ("没有可以删除的邮件！", 1);
				}
				
				return true;
			}
			
			return false;
		}
		else if(_state == STATE_MAIL_UI._STATE_outbox)
		{
			// Toggles a recipient. If AddFriendToArr grew the list, the friend is newly chosen and
			// is dimmed. Otherwise the friend is treated as already chosen, removed and restored
			// to full alpha. The cost and names are redrawn in both cases.
			if(sender.name.StartsWith("Lab-NameAndLv-") || sender.name.StartsWith("Lab-NameAndLvO-"))
			{
				UILink link = sender.GetComponent<UILink>();

				int beforeId = _send_friends.Count;		

				_send_friends = Role.AddFriendToArr(_send_friends, link.Friend);
				
				if(beforeId < _send_friends.Count)
				{
					SetFriendNameAlpha(link.Friend.Id,true);
					UpdataNames();
				}
				else
				{
					_send_friends = Role.RemoveFriendFromArr(_send_friends, link.Friend.Id);
					
					SetFriendNameAlpha(link.Friend.Id,false);

					UpdataNames();
				}
				
				return true;
			}
			else if(sender.name.StartsWith("Btn-(Clone)Names-0"))
			{
				UILink link = sender.GetComponent<UILink>();
				
				_send_friends = Role.RemoveFriendFromArr(_send_friends, link.Friend.Id);
				
				SetFriendNameAlpha(link.Friend.Id,false);
				
				UpdataNames();
				
				return true;
			}
			else if(sender.name.Equals("IBtn-Send"))
			{
				if(_send_friends==null || _send_friends.Count<=0)
				{
					UI_Alert.ShowAlert ("请选择发送的好友！", 1);
					return true;
				}
				
				// The prompt texts count as empty input, as does an empty string.
				if(_inputTitle.value.Equals("请输入邮件标题：") || _inputTitle.value.Equals(String.Empty))
				{
					UI_Alert.ShowAlert ("标题不能为空！", 1);
					return true;
				}
				else if(_inputContent.value.Equals("请输入邮件内容：") || _inputContent.value.Equals(String.Empty))
				{
					UI_Alert.ShowAlert ("内容不能为空！", 1);
					return true;
				}
				
				// Joins recipient ids with commas and no trailing comma, e.g. ids 5, 9 and 12 give
				// "5,9,12".
				String idStr = String.Empty;
				
				for(int i=0;i<_send_friends.Count;i++)
				{
					idStr = idStr + _send_friends[i].Id;
					if(i<_send_friends.Count-1)
					{
						idStr = idStr + (",");
					}
				}
				
				SendMail(idStr,_inputTitle.value,_inputContent.value);
				return true;
			}
			else if(sender == btns_Top[2])
			{
				_state = STATE_MAIL_UI._STATE_inbox;
				
				if(_myMail_list==null || _myMail_list.Count<=0)
				{
					_lab_NoMail.SetActive(true);
					_tf_Inbox.SetActive(false);
				}
				else
				{
					_tf_Inbox.SetActive(true);
					_lab_NoMail.SetActive(false);
				}
				_tf_Outbox.SetActive(false);
				
				UIManager.TopBotton(btns_Top, 2);
				return true;
			}
			else if(sender == _btn_Names_Look)
			{
				// Toggles the full recipient panel. Focusing either input closes it so it does not
				// cover them.
				ShowHideTF_Name(!_tf_Names.activeSelf);
				return true;
			}
			else if(sender == _inputTitle.gameObject || sender == _inputContent.gameObject)
			{
				ShowHideTF_Name(false);
				return true;
			}
		}
		
		return false;
	}
    
    /// <summary>
    /// Results delivered through this overload are ignored; all handling is in the five-argument
    /// callBack.
    /// </summary>
    public void callBack(int act, int result, String strData)
    {
	}
	
    /// <summary>
    /// Handles successful results only; any other result code is only logged. Exceptions raised
    /// here are caught and logged, so a failed update leaves the window as it was at that point.
    /// </summary>
    public void callBack(int act, int result, String strData, string sendDebugInfo, System.Object objEx)
    {
		try
		{
			Print.printString(TAG+"联网监听act="+act+"("+sendDebugInfo+"),result="+result+",strData="+strData);
			if(result==0)
			{
				// After a send, records recipients as recent. The last six chosen are inserted at
				// the front one by one, which reverses them, e.g. [A, B, C] gives C, B, A at the
				// front. Then, for every id, extra entries are removed so that one entry per id
				// remains. The list can hold more than six; only the first six are shown.
				if(act==1601)
				{
            		if(GameData.mainRole.Friends_Otpen==null)
					{
						GameData.mainRole.Friends_Otpen = new List<Friend>();
					}
					
					if(_send_friends != null)
					{
						int start = _send_friends.Count>6?_send_friends.Count-6:0;
						for(int i=start;i<_send_friends.Count;++i)
						{
            				GameData.mainRole.Friends_Otpen.Insert(0, _send_friends[i]);
						}
						
						List<Friend> ta = new List<Friend>();
						
						for(int i=0;i<GameData.mainRole.Friends_Otpen.Count;i++)
						{
							ta.Add(GameData.mainRole.Friends_Otpen[i]);
						}
						
            			for(int i=0;i<ta.Count;i++)
						{
							List<Friend> ta_Temp = new List<Friend>();
							for(int j=0;j<GameData.mainRole.Friends_Otpen.Count;j++)
							{
								if(ta[i].Id == GameData.mainRole.Friends_Otpen[j].Id)
								{
									ta_Temp.Add(GameData.mainRole.Friends_Otpen[j]);
								}
							}
							
							for(int j=1;j<ta_Temp.Count;j++)
							{
								GameData.mainRole.Friends_Otpen.Remove(ta_Temp[j]);
							}
						}
					}
					
					UpdataFriendList_Opten();
					
					_inputContent.value = String.Empty;
					_inputTitle.value = String.Empty;
					
					// The deduction uses the recipient count before the list is cleared on the
					// next step, so the order of these two statements matters.
					GameData.mainRole.AddMoney(-_send_friends.Count*_mailMoney, act,1,"发邮件");

					_send_friends=new List<Friend>();

					UpdataNames();
					UI_Alert.ShowAlert ("发送成功！", 1);
				}
				else if(act==1602)
				{
					// Caches the content JSON on the mail so later selections skip the request,
					// marks the mail read, and treats a mail with no attachments as already
					// obtained. Only the mail badge is refreshed.
					JSONObject js = JSON.Load(strData);
					_selectMyMail.js = js;
					_selectMyMail._isRead = true;

					DisposeMailData(_selectMyMail.js);
					
					if(_selectMyMail._goods_Arr == null && _selectMyMail._vir_Arr == null)
					{
						_selectMyMail._isHaveObtain = true;
					}
					((UILabel)_selectMyMail_Obj.transform.Find("Lab-Name").GetComponent<UILabel>()).text = _selectMyMail._title + (_selectMyMail._isRead?" （已读）":" （未读）");
					
					SetMyMessageCountLabel(true);
				}else if(act==1603)
				{
					// Applies an extraction. Virtual awards come from the mail's award string.
					// Pets go into the bag, or goods come from the detail JSON parsed earlier.
					// When neither exists, goods come from the first element of the response. The
					// attachments are then cleared and the panel and bag count redrawn.
					Role role =  GameData.mainRole;
					
					object[][] vir_Arrs = _selectMyMail._vir_Arr;
					if(vir_Arrs!=null){
						GameTools.GetAwards(_selectMyMail.awardVir,act,1,"邮件",role);
					}
					
					if(_selectMyMail._Pets!=null  || _selectMyMail.js_Goods != null){
						
						if(_selectMyMail.js_Goods!=null){
							JSONObject os = JSON.Load(strData);
							Goods.UpdateGoodsByJson(act,1,_selectMyMail.js_Goods,GameData.mainRole);
						}else{
							for(int i=0;i<_selectMyMail._Pets.Count;i++){
								_selectMyMail._Pets[i].Position_Pet = Position_Pet.Position_InBag;
								role.Pets = Role.AddPet(role.Pets,_selectMyMail._Pets[i]);
							}
						}
					}else{
						JSONObject os = JSON.Load(strData);
						
						if(os!=null)
						{
							JSONObject os_Goods = os[0];
							if(os_Goods!=null)
							{				
     							Goods.UpdateGoodsByJson(act,1,os_Goods,GameData.mainRole);
							}
						}
					}
					
					_selectMyMail._isHaveObtain = true;
					UpdataInboxRGains();
					_selectMyMail.awardVir = String.Empty;
					_selectMyMail._goods_Arr = null;
					_selectMyMail._vir_Arr = null;
					
					UpdataInboxRList();
					
					_lab_BagCount.text = (GameData.mainRole._bagGrid_Open - GameData.mainRole.GetBagSurplusGrid()) + "/" + GameData.mainRole._bagGrid_Open;
					
					UI_Alert.ShowAlert ("获取成功！", 1);
				}
				else if(act==1604)
				{
					// Remembers the deleted mail's index so the next mail takes its place. When
					// the last entry is deleted, the new last one is chosen, e.g. deleting index 4
					// of 5 selects index 3.
					int selectid = -1;
					for(int i=0; i<_myMail_list.Count;++i)
					{
						if(_selectMyMail._id == _myMail_list[i]._id)
						{
							selectid = i;
							
							break;
						}
					}
					
					MyMailManager.getInstance().RemoveMyMail(_selectMyMail);
					_myMail_list = MyMailManager.getInstance().GetMyMail();
					
					if(_myMail_list.Count>0)
					{
						if(selectid>=0)
						{
							if(selectid>=_myMail_list.Count)
							{
								_selectMyMail = _myMail_list[_myMail_list.Count-1];
							}
							else
							{
								_selectMyMail = _myMail_list[selectid];
							}
						}
					}
					else
					{
						_selectMyMail = null;
					}
					
					UpdataInboxLList();
					UpdataInboxRList();
					
					// Content is requested half a second later for whichever mail is then
					// selected.
					StartCoroutine("DoRefresh_GET_CONTENT");
					
				}
				else if(act==1605)
				{
					// Removes read mails in the manager and selects the first remaining one, or
					// none if the list is empty.
					MyMailManager.getInstance().RemoveMyMailByHaveRead();
					_myMail_list = MyMailManager.getInstance().GetMyMail();
					
					
					if(_myMail_list.Count>0)
					{
						_selectMyMail = _myMail_list[0];
					}
					else
					{
						_selectMyMail = null;
					}
					
					UpdataInboxLList();
					UpdataInboxRList();
					
					StartCoroutine("DoRefresh");
					StartCoroutine("DoRefresh_GET_CONTENT");
				}
			}
		}catch(Exception e){
			Print.printException(e);
		}
	}
	
	/// <summary>
	/// Waits 0.5 s, then requests the selected mail's content, even if its JSON is already cached.
	/// </summary>
	IEnumerator DoRefresh_GET_CONTENT()
    {
    	yield return new WaitForSeconds(0.5F);
		if(_selectMyMail!=null){
			SendGetMailContent(_selectMyMail._id);
		}
    }
    
    /// <summary>
    /// Parses a mail content array into _selectMyMail: [0] is the text, [1] the award string, [2]
    /// the obtained flag (1 means obtained), and [3] optional details for goods and pets. The
    /// result always goes to the currently selected mail, then the right panel is redrawn.
    /// </summary>
    private void DisposeMailData(JSONObject js_data)
	{
		if(js_data!=null)
		{
			JSONObject js_content = js_data[0];
			if(js_content!=null)
			{
				_selectMyMail._content = (string)js_content;			
			}
			JSONObject js_isread = js_data[2];
			// The flag can only change from false to true here, so a mail known to be obtained
			// stays obtained.
			if(js_isread!=null && !_selectMyMail._isHaveObtain)
			{
				_selectMyMail._isHaveObtain = (int)js_isread==1;
			}
			if(!_selectMyMail._isHaveObtain)
			{
				_selectMyMail.awardVir = String.Empty;
				_selectMyMail._goods_Arr = null;
				_selectMyMail._vir_Arr = null;
				
				JSONObject js_vir = js_data[1];
	
				if(js_vir!=null)
				{
					_selectMyMail.awardVir = (string)js_vir;
					
					// GetAwardsNote turns the award string into rows whose [0] is a type. Types 2
					// to 6 become goods rows, type 1 becomes virtual rows, and other types are
					// dropped.
					object[][] gs = GameTools.GetAwardsNote(_selectMyMail.awardVir);
					if(gs!=null)
					{
						for(int i=0;i<gs.Length;i++)
						{
							int type = (int)gs[i][0];
			                if (type == 2 || type == 3 || type == 4 || type == 5 || type == 6) {
								_selectMyMail._goods_Arr = Tools.addToObjectArr2(_selectMyMail._goods_Arr, gs[i],1);
							}
							else if(type == 1)
							{		
			                    _selectMyMail._vir_Arr = Tools.addToObjectArr2(_selectMyMail._vir_Arr, gs[i] ,1);
							}
						}
					}
				}
			}
			else
			{
				_selectMyMail.awardVir = String.Empty;
				_selectMyMail._goods_Arr = null;
				_selectMyMail._vir_Arr = null;
			}
			
			// Details exist only when the array has a fourth element. Each goods row is checked
			// against every detail entry. The id comes from "id" or, when that is ≤ 0, from the
			// entry's nested [i][0]. A matching type 6 row becomes a pet of kind 4. A matching
			// type 5 row becomes equipment (detail "type" 8, 9 or 10) or an item, of kind 2.
			// Without a fourth element, or once obtained, the goods rows are cleared.
			if(js_data.Count>3 && !_selectMyMail._isHaveObtain)
			{
				JSONObject js_goods = js_data[3];
				if(js_goods!=null && js_goods.Count>0 && _selectMyMail._goods_Arr!=null)
				{
					_selectMyMail._Pets = new List<Pet>();
					
					for(int i=0;i<_selectMyMail._goods_Arr.Length;i++)
						{
						int type = (int)_selectMyMail._goods_Arr[i][0];
						for(int j=0;j<js_goods.Count;j++)
						{
							int goodsId = js_goods[j].optInt("id");//代表goodsId
							
							if(goodsId <= 0){//js_goods多维的情况
								goodsId = (int)js_goods[j][i][0];//多维情况下就是0号位配置只直接查看就行。
							}
							if(type == 6){
								int petId =(int)_selectMyMail._goods_Arr[i][1];
								if(petId == goodsId)
								{
									Pet pet = new Pet();
									pet.SetPetJsonData(js_goods[j], null);
									
									_selectMyMail._goods_Arr[i][0] = 4;
										
									_selectMyMail._goods_Arr[i][1] = pet;
	
									_selectMyMail._Pets.Add(pet);
								}
							}
							if(type == 5){
								int idTemp =(int)_selectMyMail._goods_Arr[i][1];
								if(idTemp == goodsId)
								{
									Item item = null;
									Equip equip = null;
									int goodsType = (int)js_goods[j]["type"];
									if(goodsType==8){
										equip = new Equip_Com(js_goods[j]);
									}else if(goodsType==9){
										equip = new Equip_Gem(js_goods[j]);
									}else if(goodsType==10){
										equip = new Equip_Fashion(js_goods[j]);
									}else{
										item = new Item(js_goods[j]);
									}
									
									if(equip!=null){
										_selectMyMail._goods_Arr[i][0]=2;
										_selectMyMail._goods_Arr[i][1]=equip;
									}
									else if(item!=null)
									{
										_selectMyMail._goods_Arr[i][0] = 2;
										_selectMyMail._goods_Arr[i][1] = item;
									}
									_selectMyMail.js_Goods = js_goods;
								}
							}
						}
					}
				}
			}else {
				_selectMyMail._goods_Arr = null;
			}
		}
		
		UpdataInboxRList();
	}

    /// <summary>
    /// Every request here writes the same header: the short act code, the server time, and the
    /// session id (empty when null). Sending 1601 adds the comma-joined ids, the title and the
    /// content.
    /// </summary>
    void SendMail(String idStr,String title,String content)
    {
        short protocal = 1601;
        DataOutputStream dos = new DataOutputStream();

        dos.writeShort(protocal);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : String.Empty);
        
		dos.writeUTF(idStr);
		dos.writeUTF(title);
		dos.writeUTF(content);
		
		String rs = "发送发送邮件：接收玩家idStr:" + idStr + "，title："+title+"，content:"+content;
		Print.printString(TAG + "SendMail() " + rs);
        GameData.httpSender.send(protocal, dos.toByteArray(), this, rs, null, true, 4000L);
    }


	/// <summary>
	/// Request 1602 carries the mail id; callBack caches the reply on the selected mail.
	/// </summary>
	void SendGetMailContent(int mailId)
	{
		short protocal = 1602;
		DataOutputStream dos = new DataOutputStream();
		
		dos.writeShort(protocal);
		dos.writeLong(GameData.GetServerTime());
		dos.writeUTF(GameData.sessionId!=null?GameData.sessionId:"");
		
		//Write
		dos.writeInt(mailId);
		
		String rs = "发送获取邮件内容：邮件ID:"+mailId;
		Print.printString(TAG + "SendGetMailContent() " + rs);
		GameData.httpSender.send(protocal, dos.toByteArray(), this, rs, null, true, 4000L);
	}
	
	/// <summary>
	/// Request 1604 carries the mail id; callBack removes the selected mail and reselects by index.
	/// </summary>
	void SendDelMail(int mailId)
	{
		short protocal = 1604;
		DataOutputStream dos = new DataOutputStream();
		
		dos.writeShort(protocal);
		dos.writeLong(GameData.GetServerTime());
		dos.writeUTF(GameData.sessionId!=null?GameData.sessionId:"");
		
		//Write
		dos.writeInt(mailId);
		
		String rs = "发送删除邮件，邮件编号："+mailId;
		Print.printString(TAG + "SendDelMail() " + rs);
		GameData.httpSender.send(protocal, dos.toByteArray(), this, rs, null, true, 4000L);
	}
	
	/// <summary>
	/// Request 1603 carries the mail id; callBack applies the attachments to the role.
	/// </summary>
	void SendExtractGoods(int mailId)
	{
		short protocal = 1603;
		DataOutputStream dos = new DataOutputStream();
		
		dos.writeShort(protocal);
		dos.writeLong(GameData.GetServerTime());
		dos.writeUTF(GameData.sessionId!=null?GameData.sessionId:"");
		
		//Write
		dos.writeInt(mailId);
		
		String rs = "发送提取邮件，邮件编号："+mailId;
		Print.printString(TAG + "SendExtractGoods() " + rs);
		GameData.httpSender.send(protocal, dos.toByteArray(), this, rs, null, true, 4000L);
	}
	
	/// <summary>
	/// Request 1605 carries only the header; callBack removes all read mails.
	/// </summary>
	void SendDelMailOneKey()
	{
		short protocal = 1605;
		DataOutputStream dos = new DataOutputStream();
		
		dos.writeShort(protocal);
		dos.writeLong(GameData.GetServerTime());
		dos.writeUTF(GameData.sessionId!=null?GameData.sessionId:"");
		
		String rs = "发送一键删除邮件";
		Print.printString(TAG + "SendDelMailOneKey() " + rs);
		GameData.httpSender.send(protocal, dos.toByteArray(), this, rs, null, true, 4000L);
	}

	/// <summary>
	/// Handles act 351 only and returns false for any other act or on an exception. A pushed mail
	/// is added to the manager. If the window is open, the list is redrawn; when that leaves at
	/// most one mail, its content is shown from cache or requested. The mail badge is then
	/// refreshed.
	/// </summary>
	public class MyPushListener : PushListener
	{
		public override bool PushResultDo(ref PushResult pushResult)
		{
			try{
			//根据推送添加邮件
			if(pushResult.act == 351)
			{
				JSONObject js = JSON.Load(pushResult.strData);
				MyMailManager.MyMail myMail = MyMailManager.GetMailByJs(js, 1);
				
				//在这里刷一下邮件按钮上的数值
				MyMailManager.getInstance().AddMail(myMail);
				
				if(null!=MyMailUI._self)
				{
					MyMailUI._self.UpdataInboxLList();
					
					if(MyMailUI._self._myMail_list.Count<=1)
					{
						System.Threading.Thread.Sleep(10);
						
						if(MyMailUI._self._myMail_list[0].js!=null)
						{
							MyMailUI._self.DisposeMailData(MyMailUI._self._myMail_list[0].js);
						}
						else
						{
							MyMailUI._self.SendGetMailContent(MyMailUI._self._myMail_list[0]._id);
						}
					}
				}
			}
			else{
				return false;
			}
			
			if(null != MyMailUI._self)
			{
				MyMailUI._self.SetMyMessageCountLabel(true);
			}
			
			return true;
			}catch(Exception e)
			{
				Print.printException(e);
			}
			
			return false;
		}
	}

	/// <summary>
	/// Redraws everything that depends on the chosen recipients: the cost label, the full name
	/// panel, the compact name strip and the prompt.
	/// </summary>
	void UpdataNames()
	{
		_tf_Botton_money.GetComponent<UILabel>().text = (_send_friends.Count*_mailMoney)+"";
		
		GetMailRoleName(_send_friends,_tf_Names,_lab_Names,_btn_Names,false);
		UpdataNamesUp();
		
		UpdataRecipientsName();
	}

	void UpdataNamesUp()
	{
		GetMailRoleName(_send_friends,_tf_Names_Up,_lab_Names_Up,_btn_Names_Up,true);
	}

	/// <summary>
	/// Lays out chosen friend names, each followed by a remove button, in flowing lines inside
	/// parent, using the label and button as templates. The full panel (isUp false) wraps long
	/// names onto the next line and sizes its background to fit. The compact strip (isUp true)
	/// stops at the first overflow with "...", hides its buttons and keeps the look button visible.
	/// With no recipients, the parent and the look button are hidden.
	/// </summary>
	public void GetMailRoleName(List<Friend> send_friends,GameObject parent,GameObject label,GameObject button,bool isUp)
	{
		if(send_friends==null || send_friends.Count<=0)
		{
			parent.SetActive(false);
			_btn_Names_Look.SetActive(false);
			return;
		}
		_btn_Names_Look.SetActive(true);

		UISprite tempSpr = Tools.findObjInChild (button.gameObject, "Background").GetComponent<UISprite> ();
		float btn_W = tempSpr.drawingDimensions.w;

		//删除原有物品
		List<Transform> delTran = new List<Transform> ();
		foreach (Transform child in parent.transform)
		{
			// Removes previous output, meaning active children other than the background plus any
			// object named with "(Clone)", while keeping the inactive templates.
			if((child.gameObject.activeSelf && child.gameObject != this._spr_Names_Bg) || child.name.Contains("(Clone)")){
				delTran.Add(child);
			}
		}
		for(int i=0;i<delTran.Count;i++)
		{
			UnityEngine.Object.DestroyImmediate(delTran[i].gameObject);
		}

		float X_Bigin = 120;
		float Y_Bigin = 120;
		float X_Size = 210;
		float X_Max = X_Bigin+X_Size;
		float Y_Cur = Y_Bigin;

		float Dis = 25;
		float X_Cur = X_Bigin;

		if (isUp)
		{
			X_Bigin = 0;
			Y_Bigin = 12;
			X_Size = 180;
			X_Max = X_Bigin+X_Size;
			Y_Cur = Y_Bigin;

			X_Cur = X_Bigin;
		}

		UILabel cur_Lab = NGUITools.AddChild(parent,label).GetComponent<UILabel>();	
		cur_Lab.transform.localScale = label.transform.localScale;
		cur_Lab.gameObject.SetActive(false);
		// One sample character is measured to get a per-character width that both the fit test and
		// the wrap test use.
		cur_Lab.text = "邮";

		Vector2 size = Tools.GetUILabelWH(cur_Lab);
		float widthTotal = size.x;
		float widthSign = widthTotal;

		bool isHaveLengthy = false;

		for(int i=0;i<send_friends.Count;i++)
		{
			if(isUp)
			{
				// Y_Cur dropping below the start means the strip has wrapped. The buttons are
				// hidden, "..." is placed at the last button's x minus one button width, and the
				// layout stops.
				if(Y_Cur < Y_Bigin){
					float btn_X = 0;
					foreach (Transform child in parent.transform)
					{
						UIButton btn = child.GetComponent<UIButton>();
						if(btn !=null){
							btn.gameObject.SetActive(false);

							UISprite spr= Tools.findObjInChild (btn.gameObject, "Background").GetComponent<UISprite>();

							btn_X = btn.transform.localPosition.x - btn_W;
						}
					}

					isHaveLengthy = true;

					UILabel add_Lab = NGUITools.AddChild(parent,label).GetComponent<UILabel>();	
					add_Lab.transform.localScale = label.transform.localScale;
					add_Lab.gameObject.SetActive(true);
					add_Lab.text = "...";

					add_Lab.transform.localPosition = new Vector3(btn_X,Y_Cur+Dis,0);
					
					break;
				}
			}
	
			// Estimates the name's width in character units as half its byte count rounded up,
			// e.g. "Tom" has 3 bytes and counts as 2.
			byte[] bFriend = System.Text.UTF8Encoding.Default.GetBytes(send_friends[i].Name);
			
			int nSize = bFriend.Length;
			nSize=nSize%2==0?nSize/2:nSize/2+1;
			
			// Characters that still fit on this line, e.g. (330 − 120) / 20 = 10 at the start of a
			// full-panel line with 20 px characters.
			int showSize = (int)((X_Max-X_Cur)/widthSign);
			
			if(showSize>nSize)
			{
				UILabel cur_Lab_F = NGUITools.AddChild(parent,label).GetComponent<UILabel>();	
				cur_Lab_F.transform.localScale = label.transform.localScale;
				cur_Lab_F.gameObject.SetActive(true);
				cur_Lab_F.text = send_friends[i].Name;
				cur_Lab_F.transform.localPosition = new Vector3(X_Cur,Y_Cur,0);
				
				X_Cur += Tools.GetUILabelWH(cur_Lab_F).x;
			}
			else{
				// Clamped so the Substring calls stay within the name, even when the space left is
				// negative or larger than the name.
				showSize = Math.Max(0, Math.Min(showSize, send_friends[i].Name.Length));
				String strSmall = send_friends[i].Name.Substring(0 , showSize);
				String strBig = send_friends[i].Name.Substring(showSize , send_friends[i].Name.Length-showSize);
				
				UILabel cur_Lab_S1 = NGUITools.AddChild(parent,label).GetComponent<UILabel>();	
				cur_Lab_S1.transform.localScale = label.transform.localScale;
				cur_Lab_S1.gameObject.SetActive(true);
				cur_Lab_S1.text = strSmall;
				cur_Lab_S1.transform.localPosition = new Vector3(X_Cur,Y_Cur,0);
				
				if(isUp)
				{
					X_Cur += Tools.GetUILabelWH(cur_Lab_S1).x;
				}
				else
				{
					X_Cur = X_Bigin;
					Y_Cur -= Dis;
				}
				
				UILabel cur_Lab_S2 = NGUITools.AddChild(parent,label).GetComponent<UILabel>();	
				cur_Lab_S2.transform.localScale = label.transform.localScale;
				cur_Lab_S2.gameObject.SetActive(true);
				
				if(isUp)
				{
					foreach (Transform child in parent.transform)
					{
						UIButton btn = child.GetComponent<UIButton>();
						if(btn !=null){
							btn.gameObject.SetActive(false);
						}
					}

					isHaveLengthy = true;
					cur_Lab_S2.text = "...";
					cur_Lab_S2.transform.localPosition = new Vector3(X_Cur,Y_Cur,0);
					
					break;
				}
				else
				{
					cur_Lab_S2.text = strBig;
					cur_Lab_S2.transform.localPosition = new Vector3(X_Cur,Y_Cur,0);
					X_Cur += Tools.GetUILabelWH(cur_Lab_S2).x;
				}
			}
	
			GameObject Btn_Names = NGUITools.AddChild(parent,button).GetComponent<UIButton>().gameObject;
	        Btn_Names.name = "Btn-(Clone)Names-"+Tools.addPrefix(i, "0", 4);
	        Btn_Names.SetActive(true);
	        
	        Btn_Names.AddComponent<UILink>();
			Btn_Names.GetComponent<UILink>().Friend = send_friends[i];
			
			X_Cur += btn_W;
			Btn_Names.transform.localPosition = new Vector3(X_Cur,Y_Cur,0);
			
			
			// After each button except the last, the line wraps when less than one character's
			// width would remain after another button; otherwise x advances by a button width plus
			// 3.
			if(i<send_friends.Count-1){
				if(X_Max-(X_Cur+btn_W) < widthSign)
				{
					X_Cur = X_Bigin;
					Y_Cur -= Dis;
				}
				else
				{
					X_Cur += btn_W+3;
				}
			}
		}

		// If the compact strip held every name, there is nothing more to reveal, so the full panel
		// and its look button are hidden.
		if (isUp && !isHaveLengthy)
		{
			ShowHideTF_Name(false);
			_btn_Names_Look.SetActive(false);
		}

		if(!isUp)
		{
			UISprite spr = _spr_Names_Bg.GetComponent<UISprite>();
			// The background grows with the lines used, e.g. two lines end at Y_Cur 95 and give a
			// height of 75 + 120 − 95 = 100.
			spr.height = (int)(75+Y_Bigin-Y_Cur);
		}
	}

	/// <summary>
	/// Shows or hides the full name panel and flips the look button's background 180° around x so
	/// it marks the open state.
	/// </summary>
	private void ShowHideTF_Name(bool isShow)
	{
		_tf_Names.SetActive(isShow);
		if(isShow)
		{
			_str_BtnNames_Look_Bg.transform.localEulerAngles =new Vector3(180,0,0);
		}
		else
		{
			_str_BtnNames_Look_Bg.transform.localEulerAngles =new Vector3(0,0,0);
		}
	}
}
