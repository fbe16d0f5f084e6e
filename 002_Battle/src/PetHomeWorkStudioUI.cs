/*
 * Shows the home workshop items from GameData.mainRole.PetHome.listWorkShopItem eight to a page.
 * The player can exchange production points for an item in an unlocked slot, or spend home assets
 * to unlock the next locked slot. Awake caches the widgets, and Start builds the slot grid through
 * InitItems and fills the top currency labels; page turns refill the same eight slots. Exchange
 * sends act 1205 directly, while unlock first shows a confirm dialog whose listener calls
 * SendOpenBox for act 1227. Both send paths set isSending, and the five-argument callBack clears
 * it in its finally block after applying the reply to the local role data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sdk;
using TinyJSON;


/// <summary>
/// 家园工坊UI/智能制造界面
/// </summary>
public class PetHomeWorkStudioUI : UI, Sdk.NetListener, Sdk.NetListenerEx, Sdk.TouchListener
{
    const string TAG = "PetHomeWorkShopUI: ";
    /// <summary>
    /// The single live instance. Awake sets it and DestroyUI clears it; OpenUI reuses it, and the
    /// nested dialog listener reads willOpenBoxObj and calls SendOpenBox through it.
    /// </summary>
    private static PetHomeWorkStudioUI self;

    GameObject _btnClose;
    GameObject _btnExchange;
	/// <summary>
	/// 物品名称
	/// </summary>
	UILabel _labItemName;
	/// <summary>
	/// 物品图像
	/// </summary>
	UITexture _texItemIcon;
	/// <summary>
	/// 物品所需点数
	/// </summary>
	UILabel _needAmount;
	/// <summary>
	/// 物品描述
	/// </summary>
	UILabel _labItemDesc;
    /// <summary>
    /// 拥有的家园生产点
    /// </summary>
    UILabel _selfAmount;
    /// <summary>
    /// 回复点数的提示
    /// </summary>
    UILabel _recoverTip;

    PageControl _pageControl;
	List<PH_ItemWSInfo> _listItemInfo = new List<PH_ItemWSInfo>();
    
	GameObject _objParent;
	GameObject _objClone;
	/// <summary>
	/// Index into _listItemInfo, so it is a slot position on the current page (0–7), not an index
	/// into listWorkShopItem; BoxNum maps a slot back to its item.
	/// </summary>
	int curIndex = 1;
    /// <summary>
    /// 玩家的背包空间
    /// </summary>
    UILabel _selfBagSpace;


    /// <summary>
    /// Slots per page, laid out as a 4-column by 2-row grid in InitItems.
    /// </summary>
    const int ITEMS_PER_PAGE = 8;

	/// <summary>
	/// Buttons for the unlock dialog. Only the listener whose strData equals "开启" does anything in
	/// MyGameListener.callBack, so cancelling just closes the dialog.
	/// </summary>
	MyGameListener openListener = new MyGameListener(0, "开启", null);
	MyGameListener giveupListener = new MyGameListener(1, "取消", null);


    UILabel diamondLab;
    UILabel diamoundBindLab;
    UILabel moneyLab;
    UILabel stoneLab;
    UILabel productPointLab;

	public static UI OpenUI(int id, UI preUI = null, object objEx = null)
	{
		// On first open the prefab is instantiated, and the returned self relies on the new
		// panel's Awake having assigned it. Later opens only reactivate the existing panel, and
		// the main UI is hidden only on creation.
		if (self == null)
		{
			GameObject g = UIManager.MakeUI("UI/Prefabs/PetHome/Panel-PetHomeWorkStudioUI", GameRoot.root_AllUI);
			if (g)
			{
				g.name = "Panel-PetHomeWorkStudioUI";
				Tools.setLayerRecursively(g, (int)GameLayer.AllUI);
			}
            MainUI.HideMainUI();
		}
		else
		{
			self.gameObject.SetActive(true);
		}
		UIManager.UISet(id, self, preUI);
        return self;
	}

	public override void DestroyUI()
	{
        // Restores the camera and building state before teardown, then nulls self so the next
        // OpenUI builds a fresh panel.
        PetHome.RecoverMainCamera();
        PetHome.RecoverBuildLastState();
		base.DestroyUI();
        self = null;
	}

    /// <summary>
    /// 更新玩家的家园生产点图标数据
    /// </summary>
    void UpdatePetHomeProducePoint()
    {
        if (_selfAmount)
        {
            _selfAmount.text = "" + GameData.mainRole.PetHomeProducePoint;
        }
    }

    /// <summary>
    /// 家园生产点回复速度
    /// </summary>
    public int RecoverPoint
    {
        // Write-only: it just formats the hourly recovery tip. Awake sets it from the production
        // building level.
        set
        {
            if (_recoverTip)
            {
                _recoverTip.text = "每小时增加" + value + "点";
            }
        }
    }

    /// <summary>
    /// 更新玩家的背包空间图标数据
    /// </summary>
    void UpdateBagSpace()
    {
        if (_selfBagSpace)
        {
            _selfBagSpace.text = (GameData.mainRole._bagGrid_Open - GameData.mainRole.GetBagSurplusGrid()) + "/" + GameData.mainRole._bagGrid_Open;
        }
    }

	public int SelectedIndex
	{
		set
		{
			// The index is stored even for a locked slot, but the highlight and left panel change
			// only for an open one. A locked curIndex is later rejected by ClickExchange. Value
			// must be 0–7 because it indexes _listItemInfo directly.
			curIndex = value;
            if (_listItemInfo[curIndex].IsOpen)
            {
                _listItemInfo[curIndex].Selected = true;
                SetLeftInfo();
            }
		}

		get { return curIndex; }
	}

	void SetLeftInfo()
	{
		int type = _listItemInfo[curIndex].Type;
		int num = _listItemInfo[curIndex].Num;
		// The description passes 3 as the last argument, while slot names in InitItems and the
		// reply alert pass 2.
		_labItemDesc.text = Item.SpecificProperty_forType((Goods.GOODS_TYPE)type, num, 3);
		_labItemName.text = _listItemInfo[curIndex].Name;
		_needAmount.text = "" + _listItemInfo[curIndex].NeedAmount;
		_texItemIcon.mainTexture = _listItemInfo[curIndex].Icon;
	}

	void Awake()
	{
		Print.printError(" -- > 工坊AWAKE");
		self = this;

		// Widgets are found by child name, so renaming a child in the prefab breaks the lookup
		// here.
		_btnClose = Tools.findObjInChild(gameObject, "Btn-close");

		_objClone = Tools.findObjInChild(gameObject, "Clone").transform.GetChild(0).gameObject;
		GameObject pLeft = Tools.findObjInChild(gameObject, "Panel-LeftInfo");
		_btnExchange = Tools.findObjInChild(pLeft, "Btn-exchange");
		GameObject pLContent = Tools.findObjInChild(pLeft, "Content");
		_labItemName = Tools.findObjInChild(pLContent, "Lab-name").GetComponent<UILabel>();
		_texItemIcon = Tools.findObjInChild(pLContent, "Tex-icon").GetComponent<UITexture>();
		_needAmount = Tools.findObjInChild(pLContent, "amount").GetComponentInChildren<UILabel>();
		_labItemDesc = Tools.findObjInChild(pLContent, "Lab-desc").GetComponent<UILabel>();

		GameObject pRight = Tools.findObjInChild(gameObject, "Panel-RightInfo");
		GameObject pRContent = Tools.findObjInChild(pRight, "Content");
		GameObject objAmount = Tools.findObjInChild(pRContent, "Amount");
		_selfAmount = Tools.findObjInChild(objAmount, "Lab-propoint").GetComponent<UILabel>();
		UpdatePetHomeProducePoint();
        _recoverTip = Tools.findObjInChild(objAmount, "Lab-recovertip").GetComponent<UILabel>();
        // Recovery rate comes from the production building's current level.
        RecoverPoint = PetHome.GetBuildLvOpenAmount((int)PetHome.BuildingNum.Building_Produce, GameData.mainRole.PetHome.Lv_ProduceBuilding);

		_objParent = Tools.findObjInChild(pRContent, "Items");
		_pageControl = Tools.findObjInChild(pRContent, "PageControl").GetComponent<PageControl>();
		// Both directions simply rebuild the page from _pageControl.CurrentPage; the passed page
		// number is ignored.
		_pageControl.pageUp = new PageControl.PageTurn(PageUp);
		_pageControl.pageDown = new PageControl.PageTurn(PageDown);

        Transform topPanel = transform.FindChild("Panel-Top");
        diamondLab = topPanel.FindChild("Diamond").FindChild("Label").GetComponent<UILabel>();
        diamoundBindLab = topPanel.FindChild("DiamondBind").FindChild("Label").GetComponent<UILabel>();
        moneyLab = topPanel.FindChild("Money").FindChild("Label").GetComponent<UILabel>();
        productPointLab = topPanel.FindChild("ProductPoint").FindChild("Label").GetComponent<UILabel>();
        stoneLab = topPanel.FindChild("PetHomeStones").FindChild("Label").GetComponent<UILabel>();
	}

    /// <summary>
    /// Refreshes the top bar from mainRole. It runs on Start and after each successful reply,
    /// because those replies change points or assets locally.
    /// </summary>
    void UpdateTopAssert()
    {
        diamondLab.text = GameData.mainRole.Diamond.ToString();
        diamoundBindLab.text = GameData.mainRole.DiamondOfBind.ToString();
        moneyLab.text = GameData.mainRole.Money.ToString();
        productPointLab.text = GameData.mainRole.PetHomeProducePoint.ToString();
        stoneLab.text = GameData.mainRole.PetHomeAssets.ToString();
    }

	void InitItems()
	{
        // Slots are cloned only on the first call; later calls reuse the same eight objects.
        if (_listItemInfo.Count == 0)
        {
            for (int i = 0; i < ITEMS_PER_PAGE; i++)
            {
                GameObject item = NGUITools.AddChild(_objParent, _objClone);
                // Column is i%4 at 86-unit steps from x=-129, row is i/4 at 120-unit steps down
                // from y=110; for example i=5 gives (-43, -10).
                item.transform.localPosition = new Vector3(-129 + 86 * (i % 4), 110 - 120 * (i / 4), 0);
                PH_ItemWSInfo info = item.GetComponent<PH_ItemWSInfo>();
                info.clickSkill = new PH_ItemWSInfo.ClickSkill(OnClickItem);
                _listItemInfo.Add(info);
            }
        }

        // Everything is hidden first, so a last page with 3 items leaves the remaining 5 slots
        // hidden.
        DisableAllElement();
        int curPage = _pageControl.CurrentPage;
        // Pages are 1-based: page 2 starts at item 8.
        int startIndex = (curPage - 1) * ITEMS_PER_PAGE;
        int y = 0;
        List<PetHome.WorkShopItem> listWorkShopItem = GameData.mainRole.PetHome.listWorkShopItem;
        for (int i = startIndex; i < startIndex + ITEMS_PER_PAGE; i++)
        {
            if (i >= listWorkShopItem.Count)
            {
                break;
            }
            _listItemInfo[y].gameObject.SetActive(true);
            _listItemInfo[y].Type = listWorkShopItem[i].type;
            _listItemInfo[y].Num = listWorkShopItem[i].num;
            _listItemInfo[y].Name = Item.SpecificProperty_forType((Goods.GOODS_TYPE)listWorkShopItem[i].type, listWorkShopItem[i].num, 2);
            _listItemInfo[y].NeedAmount = listWorkShopItem[i].needAmount;
			_listItemInfo[y].Count = listWorkShopItem[i].count;
            _listItemInfo[y].SoldOut = listWorkShopItem[i].soldOut;
			_listItemInfo[y].Selected = false;

            // BoxNum is the 1-based position across all pages. It drives unlock order, the unlock
            // request, and the exchange index (BoxNum-1).
            _listItemInfo[y].BoxNum = i + 1;

            Print.printString(" ---- >i + 1 =  " + (i + 1) + " ---- > " + GameData.mainRole.PetHome.WorkShopOpenAmount);
            // Boxes numbered up to WorkShopOpenAmount are unlocked; with an amount of 5, boxes 1–5
            // are open.
            if (i + 1 <= GameData.mainRole.PetHome.WorkShopOpenAmount)
            {
                _listItemInfo[y].SetOpen(true);
            }
            else
            {
                _listItemInfo[y].SetOpen(false);
            }
            y++;
        }
		// Every refresh moves the selection back to the first slot of the page.
		SelectedIndex = 0;
		// Page count is the ceiling: 17 items give 3 pages.
		float a = listWorkShopItem.Count / 8.0f;
		_pageControl.TotalPage = Mathf.CeilToInt(a);
	}

	void Start()
	{
		InitItems();
        UpdateTopAssert();
	}

	void DisableAllElement()
	{
		for (int i = 0; i < _listItemInfo.Count; i++)
		{
			_listItemInfo[i].gameObject.SetActive(false);
		}
	}

	void PageUp(int cur)
	{
		InitItems();
	}

	void PageDown(int cur)
	{
		InitItems();
	}

    private PH_ItemWSInfo willOpenBoxObj;

	void OnClickItem(PH_ItemWSInfo info)
	{
        // An open slot moves the highlight; a locked one starts the unlock prompt.
        int index = _listItemInfo.FindIndex(x => x == info);
        if (_listItemInfo[index].IsOpen)
        {
            _listItemInfo[SelectedIndex].Selected = false;
            SelectedIndex = index;
        }
        else
        {
            // A request is already in flight. No new prompt is shown.
            if (isSending)
            {
                return;
            }
            willOpenBoxObj = _listItemInfo[index];
            // Unlocking must go in order: with WorkShopOpenAmount 5, only box 6 can be unlocked
            // and box 7 gets the alert.
            if (willOpenBoxObj.BoxNum > GameData.mainRole.PetHome.WorkShopOpenAmount + 1)
            { 
                UI_Alert.ShowAlert("请依次解锁", 1);
                return;
            }
            // The cost shown comes from GetWorkShopBoxOpenNeeds for this BoxNum, and the dialog
            // answer goes to openListener or giveupListener.
            UI_Alert.ShowOperate("工坊解锁", "消耗<spr>icon3220</> x " + PetHome.GetWorkShopBoxOpenNeeds(willOpenBoxObj.BoxNum) + "[-]开启|是否开启？", openListener, giveupListener);
        }
	}

	void OnEnable()
	{
		// Touch registration follows the enabled state, so a hidden panel receives no clicks.
		TouchCenter.registerListener(this);
	}

	void OnDisable()
	{
		TouchCenter.unRegisterListener(this);
	}

	public bool OnMyPress(UnityEngine.GameObject sender)
	{
		return false;
	}

	public bool OnMyClick(GameObject sender)
	{
		// While httpSender waits for any reply, every click is ignored, including close.
		if (GameData.httpSender.NetNeedWaitResult())
		{  // 等待回复过程中不可点击关闭按钮
			return false;
		}
		if (sender == _btnClose)
		{
			DestroyUI();
			return true;
		}
		else if (sender == _btnExchange)
		{
            if (isSending)
            {
                return false;
            }

			ClickExchange();
		}
		return false;
	}

	/// <summary>
	/// These client-side checks (open, not sold out, enough points) run before sending; a refusal
	/// from the server arrives as result 1 and its text is shown as an alert.
	/// </summary>
	void ClickExchange()
	{
		if (!_listItemInfo[SelectedIndex].IsOpen)
		{
			return;
		}
		if (_listItemInfo[SelectedIndex].SoldOut)
		{
			UI_Alert.ShowAlert("该物品已售完~", 1);
			return;
		}
		int needAmount = _listItemInfo[SelectedIndex].NeedAmount;
		if (GameData.mainRole.PetHomeProducePoint < needAmount)
		{
			UI_Alert.ShowAlert("生产点数不够哦~", 1);
			return;
		}

		// The global item index is kept so the reply handler updates the item that was sent, even
		// if the page or selection changes meanwhile.
		_sendingIndex = _listItemInfo[SelectedIndex].BoxNum - 1;
		SendExchangeWorkShopItem(_sendingIndex);
	}

	/// <summary>
	/// 发送兑换家园工坊物品
	/// </summary>
	void SendExchangeWorkShopItem(int index)
	{
        // Set before sending so further exchange and unlock clicks are ignored until callBack's
        // finally clears it.
        isSending = true;

		string strMsg = "发送兑换家园工坊物品 index = " + index;
		short act = 1205;
		// Payload is act as a short, server time as a long, session id as UTF (empty when null),
		// then the 0-based item index; the reply comes back to this object's callBack.
		DataOutputStream outStream = new DataOutputStream();
		outStream.writeShort(act);
		outStream.writeLong(GameData.GetServerTime());
		outStream.writeUTF(GameData.sessionId == null ? string.Empty : GameData.sessionId);
		outStream.writeInt(index);
		Print.printString(TAG + strMsg);
		GameData.httpSender.send(act, outStream.toByteArray(), this, strMsg, null, true, 4000);
	}


    void SendOpenBox()
    {
        isSending = true;

        // Same header as the exchange request, but the body carries the 1-based BoxNum rather than
        // a 0-based index.
        short act = 1227;
        DataOutputStream outStream = new DataOutputStream();
        outStream.writeShort(act);
        outStream.writeLong(GameData.GetServerTime());
        outStream.writeUTF(GameData.sessionId == null ? string.Empty : GameData.sessionId);
        if (!willOpenBoxObj)
        {
            return;
        }
        outStream.writeInt(willOpenBoxObj.BoxNum);
        string strMsg = "发送开启工坊格子编号 ---- >  " + willOpenBoxObj.BoxNum;
        Print.printString(TAG + strMsg);
        GameData.httpSender.send(act, outStream.toByteArray(), this, strMsg, null, true, 4000);
    }

	/// <summary>
	/// Empty; reply handling lives in the five-argument overload.
	/// </summary>
	public void callBack(int act, int result, string strData)
	{
	}

    bool isSending;
    int _sendingIndex;
	public void callBack(int act, int result, string strData, string sendDebugInfo, System.Object objEx)
	{
        try
        {
            Print.printString("PetHomeWorkShopUI: " + "联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);

            // Result 0 is dispatched by act, and result 1 shows strData as the message. Other
            // results are ignored, and exceptions are logged.
            if (result == 0)
            {
                if (act == 1205)
                {
                    SendExchangeWorkShopItemRes(strData);
                }
                else if (act == 1227)
                {
                    // Unlock success is applied locally: the open count is increased, that box's
                    // cost is deducted from assets, and the slot is marked open without rebuilding
                    // the page.
                    GameData.mainRole.PetHome.WorkShopOpenAmount++;
                    GameData.mainRole.PetHomeAssets -= PetHome.GetWorkShopBoxOpenNeeds(willOpenBoxObj.BoxNum);
                    UpdateTopAssert();
                    UI_Alert.ShowAlert("开启成功", 1);
                    willOpenBoxObj.SetOpen(true);
                }
            }
            else if (result == 1)
            {
                UI_Alert.ShowAlert(strData, 1);
            }
        }
        catch (System.Exception e)
        {
            Print.printException(e);
        }
	    finally
	    {
	        isSending = false;
	    }
	}

	void SendExchangeWorkShopItemRes(string strData)
	{
		// An empty reply returns before any local change, so points and the sold-out state stay as
		// they were.
		if (string.IsNullOrEmpty(strData))
		{
			return;
		}
        // The reply is for the item recorded when the request was sent, whatever is selected now.
        PetHome.WorkShopItem sentItem = GameData.mainRole.PetHome.listWorkShopItem[_sendingIndex];
        string sentName = Item.SpecificProperty_forType((Goods.GOODS_TYPE)sentItem.type, sentItem.num, 2);
        // A workshop exchange also grants home score, logged with the item name and server time.
        int exPoint = PetHome.GetPetHomeScoreByOperate(PetHome.PH_Score_type.PH_Score_WorkStudio);
        GameData.mainRole.AddPetHomeScore(exPoint, PetHome.HomeLogAct.LogAct_ExchangInWorkStudio, GameData.GetServerTime(), sentName, exPoint);

        UI_Alert.ShowAlert("兑换成功！恭喜获得物品 " + sentName + "，家园积分 [00ff00]+" + exPoint, 1);
        // Points are deducted locally by the sent item's needAmount and both point labels are
        // refreshed.
        GameData.mainRole.PetHomeProducePoint -= sentItem.needAmount;
        UpdateTopAssert();
        UpdatePetHomeProducePoint();
        // The reply is parsed as JSON and handed to Goods.UpdateGoodsByJson to apply the received
        // goods to the role.
        JSONObject obj = JSON.Load(strData);
		Goods.UpdateGoodsByJson(1205, 1, obj, GameData.mainRole);

		// Marking the data sold out keeps later page rebuilds in step. The slot widget is updated
		// only if that item is visible on the current page.
		sentItem.soldOut = true;
		PH_ItemWSInfo sentInfo = _listItemInfo.Find(x => x.gameObject.activeSelf && x.BoxNum == _sendingIndex + 1);
		if (sentInfo != null)
		{
			sentInfo.SoldOut = true;
		}
	}

	/// <summary>
	/// Handles the unlock confirm dialog. Order and the asset balance are checked again when the
	/// player confirms, and SendOpenBox is called only if both pass.
	/// </summary>
	class MyGameListener : GameListener
	{
		public MyGameListener(int act, string strData, System.Object objEx) : base(act, strData, objEx){}
		public override void callBack(int act, string strData, System.Object objEx)
		{
			if ("开启".Equals(strData))
			{
                if (self.willOpenBoxObj.BoxNum > GameData.mainRole.PetHome.WorkShopOpenAmount + 1)
				{
					UI_Alert.ShowAlert("请依次解锁", 1);
                    return;
				}
                if (GameData.mainRole.PetHomeAssets >= PetHome.GetWorkShopBoxOpenNeeds(self.willOpenBoxObj.BoxNum))
                {
                    self.SendOpenBox();
                }
                else
                {
                    UI_Alert.ShowAlert("水晶资材不足，无法解锁", 1);
                }
			}
		}
	}
}
