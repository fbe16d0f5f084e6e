/*
 * Runs the jewel shop panel as a single shared instance. It reads the main role's jewel stands and
 * draws one slot per stand, shows details for the selected stand, and sends purchase, unlock and
 * refresh requests. Clicks reach OnMyClick only while the panel is enabled. Each request sets
 * isSending, which blocks further clicks until the response callback clears it. A successful
 * response updates the role's stands, currency or refresh count, then redraws the affected slot,
 * the info panel and the currency labels. Unlocking goes through a confirm dialog whose listener
 * reaches the panel through the static instance and the stand stored at click time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Sdk;
using TinyJSON;

public class EquipJewelryShopUI : UI, Sdk.NetListener, Sdk.NetListenerEx, Sdk.TouchListener
{
    /// <summary>
    /// Set in Awake and cleared in DestroyUI, so GetInstance returns null until the prefab has been
    /// instantiated and again after the panel is destroyed.
    /// </summary>
    private static EquipJewelryShopUI self;

    private GameObject jewelryInfoContainer;
	private GameObject diamondValueObj;
	private GameObject diamondBindLabelObj;
    private GameObject moneyLabelObj;

	private GameObject jewelNameObj;
	private GameObject jewelDescObj;
    private GameObject jewelSpendObj;
    private GameObject spendTypeIcon;
    private GameObject getBtnObj;
	private GameObject jewelsContainer;
    
	private UILabel refreshNeedLabel;
    /// <summary>
    /// Maximum refresh count for the current VIP level. It is assigned only when isOpen is true and
    /// is compared with JewelRefreshTimes to get the remaining count.
    /// </summary>
    private int refreshTimesAmount;
    private GameObject mainListObj;

	private UILabel openLabel;
	/// <summary>
	/// True when the role's VIP level reaches openNeedVipLv. It decides whether Button-Refresh
	/// sends a request or shows the recharge dialog.
	/// </summary>
	private bool isOpen = false;
	private int openNeedVipLv;

    private int curSpendType;   // 价格类型
    private int curSpendValue;  // 购买需花费
	/// <summary>
	/// Stand whose details are shown and which Button-Get buys. InitView sets it to the first
	/// stand, a slot click replaces it, and a successful unlock switches it to the unlocked stand.
	/// </summary>
	EquipJewelry.JewelStand curSelectStand;
	private bool isSending = false;
	/// <summary>
	/// Passed to the unlock confirm dialog. Its strData value is the text MyGameListener.callBack
	/// matches to send the unlock request.
	/// </summary>
	private MyGameListener unlockListener = new MyGameListener(0, "解锁", null);
	/// <summary>
	/// Stand the player asked to unlock. It is stored before the confirm dialog opens and read both
	/// by the listener and by the unlock response handler.
	/// </summary>
	EquipJewelry.JewelStand unlockStand;

    public static EquipJewelryShopUI GetInstance()
    {
        return self;
    }

    /// <summary>
    /// When no instance exists, builds the panel from its prefab and relies on the new object's
    /// Awake to have set self before UIManager.UISet uses it. Otherwise it reactivates the existing
    /// panel.
    /// </summary>
    public static UI OpenUI(int id, UI preUI = null, System.Object objEx = null)
    {
        if (GetInstance() == null)
        {
            GameObject parent = UIManager.MakeUI("UI/Prefabs/Panel-EquipJewelryShop", GameRoot.root_AllUI);
            parent.name = "Panel-EquipJewelryShop";
            Tools.setLayerRecursively(parent, 23);
        }
        else
        {
            GetInstance().gameObject.SetActive(true);
        }
        UIManager.UISet(id, self, preUI);
        return self;
    }

    void Awake()
    {
        self = this;
    }

    void OnEnable()
    {
        // Registering here and unregistering in OnDisable means a hidden panel receives no clicks.
        TouchCenter.registerListener(this);
    }

    void OnDisable()
    {
        TouchCenter.unRegisterListener(this);
    }

	/// <summary>
	/// Caches fixed child paths of the prefab. A missing name makes FindChild return null, and
	/// reading .gameObject then throws, so the hierarchy must match these names.
	/// </summary>
	void ObtainGameObject()
	{
		GameObject goodObj = null;
		
		mainListObj = gameObject.transform.FindChild ("Child-MainList").gameObject;

		goodObj = mainListObj.transform.FindChild ("Child-GameValue").gameObject;
		moneyLabelObj = goodObj.transform.FindChild ("Label-Money").gameObject;
		diamondBindLabelObj = goodObj.transform.FindChild ("Label-Diamond-Bind").gameObject;
		diamondValueObj = goodObj.transform.FindChild ("Label-Diamond").gameObject;

        jewelsContainer = mainListObj.transform.FindChild("Child-JewelContainer").gameObject;
		refreshNeedLabel = mainListObj.transform.FindChild("Child-Refresh").FindChild("Label-RefreshNeed").
                                                 GetComponent<UILabel>();
		openLabel = mainListObj.transform.FindChild ("OpenLabel").GetComponent<UILabel> ();

		jewelryInfoContainer = gameObject.transform.FindChild ("Child-JewelInfo").gameObject;
		jewelNameObj = jewelryInfoContainer.transform.FindChild ("Label-Name").gameObject;
		jewelDescObj = jewelryInfoContainer.transform.FindChild ("Label-Desc").gameObject;
        jewelSpendObj = jewelryInfoContainer.transform.FindChild("Label-Price").gameObject;
        spendTypeIcon = jewelryInfoContainer.transform.FindChild("Sprite-Icon").gameObject;
        getBtnObj = jewelryInfoContainer.transform.FindChild("Button-Get").gameObject;
	}

    void Start()
    {
		// Must run before InitView, because InitView and every update method work through the
		// cached references.
		ObtainGameObject ();
        InitView();
    }

    override public void DestroyUI()
    {
        base.DestroyUI();
        // Clearing the static instance makes the next OpenUI build a fresh panel instead of
        // reactivating a destroyed one.
        EquipJewelryShopUI.self = null;
    }

    /// <summary>
    /// The info panel starts hidden and reappears through the first-slot selection. The refresh
    /// label shows the cost of the next refresh and the remaining count. For example, with a
    /// maximum of 5 and 2 refreshes used, it shows the cost for refresh count 2 and "剩余 3 次".
    /// </summary>
    private void InitView()
    {
        if (jewelryInfoContainer)
        {
            jewelryInfoContainer.SetActive(false);
        }

        List<EquipJewelry.JewelStand> jewelStands = GameData.mainRole.JewelStands;
        // A null list means there is no stand data to draw, so the panel closes instead.
        if (jewelStands == null)
        {
            DestroyUI();
            return;
        }
        // Passing true selects stand 0, which also fills and shows the info panel through
        // SetSelect.
        UpdateJewelStandContainer(true);
        UpdateGameValue();

		openNeedVipLv = Vip.GetVipFunctionOpenVipLv (Vip.VipFuncType.VipFType_gemShopRefreshTimesArr);
		isOpen = GameData.mainRole.VipLv >= openNeedVipLv;
		if (!isOpen) {
			openLabel.text = string.Format ("Vip Lv.{0}开启", openNeedVipLv);
			openLabel.gameObject.SetActive (true);
			refreshNeedLabel.transform.parent.gameObject.SetActive (false);
		} else {
			openLabel.gameObject.SetActive (false);
			refreshNeedLabel.transform.parent.gameObject.SetActive (true);
			refreshTimesAmount = Vip.GetFunctionMaxTimesByCurVip(Vip.VipType.VipType_GemShopRefreshTimes, GameData.mainRole.VipLv);
			refreshNeedLabel.text = string.Format ("[ffff00]{0} [e30c0c]剩余 {1} 次", EquipJewelry.GetRefreshSpendByTimes(GameData.mainRole.JewelRefreshTimes), refreshTimesAmount -  GameData.mainRole.JewelRefreshTimes);
		
		}
    }


    /// <summary>
    /// Slot objects named Child-Jewel-{i} match list index i, so the container needs at least as
    /// many children as there are stands. With init false the current selection is kept.
    /// </summary>
    private void UpdateJewelStandContainer(bool init = true)
    {
        List<EquipJewelry.JewelStand> jewelStands = GameData.mainRole.JewelStands;
        if (jewelsContainer)
        {
            GameObject jewelStand = null;
            for (int i = 0; i < jewelStands.Count; i++)
            {
                jewelStand = jewelsContainer.transform.FindChild(string.Format("Child-Jewel-{0}", i)).gameObject;

                if (i == 0 && init)
                {
                    curSelectStand = jewelStands[i];
                    SetSelect(jewelStand.transform.FindChild("Sprite-Bg").gameObject, curSelectStand);
                }

                UpdateJewelStand(jewelStand, jewelStands[i], false);
            }
        }
    }

    /// <summary>
    /// Redraws one slot. A locked slot shows its unlock cost from openCondition, with the currency
    /// type at index 0 and the amount at index 1. An unlocked slot shows the jewel texture, name
    /// and amount, then either the got mark or the total price. Every call in this class passes
    /// false for isShowMark.
    /// </summary>
    private void UpdateJewelStand(GameObject jewelStand, EquipJewelry.JewelStand stand, bool isShowMark = false)
    {
        GameObject jewelGraphicObj = null;
        GameObject bgObj = null;
		GameObject spendTypeObj = null;
        GameObject amountObj = null;
        GameObject spendObj = null;
        GameObject labelObj = null;
        GameObject gotObj = null;
        if (jewelStand)
        {
            jewelGraphicObj = jewelStand.transform.FindChild("Texture").gameObject;
            GameObject jewelObj = jewelStand.transform.FindChild("Sprite-Bg").gameObject;
            bgObj = jewelObj;
            amountObj = jewelStand.transform.FindChild("Label-Amount").gameObject;
            labelObj = jewelStand.transform.FindChild("Label-Text").gameObject;
            gotObj = jewelStand.transform.FindChild("Label-Got").gameObject;
			GameObject priceObj = jewelStand.transform.FindChild("Child-Value").gameObject;
            spendTypeObj = priceObj.transform.FindChild("Sprite-Icon").gameObject;
            spendObj = priceObj.transform.FindChild("Label-Need").gameObject;

            // The price is reset to visible and the got mark to hidden before branching, because
            // the same slot object is redrawn as its stand changes state.
            priceObj.SetActive(true);
            gotObj.SetActive(false);
            Print.printString("stand.isLock = " + stand.isLock);
            if (stand.isLock)
            {
                jewelGraphicObj.SetActive(false);
                Tools.setLabelText(labelObj, "[e30c0c]点击解锁");
                Tools.setSpriteContent(bgObj, "menubg_slot03");
                amountObj.SetActive(false);
				int[] openC = stand.openCondition;
				if (openC != null)
                {
                    if (openC[0] == 1)//type为１代表钻石
                    {
                        Tools.setSpriteContent(spendTypeObj, "icon3210");   // 钻石图标
                    }
                    else
                    {
                        Tools.setSpriteContent(spendTypeObj, "icon3209");   // 金币图标
                    }

                    if (isShowMark)
                    {
                        Tools.setLabelText(spendObj, "???");
                    }
                    else
                    {
                        Tools.setLabelText(spendObj, openC[1].ToString());
                    }
                }
            }
            else
            {

                jewelGraphicObj.SetActive(true);
                amountObj.SetActive(true);
                Tools.setLabelText(amountObj, stand.jewelSrcAmount.ToString());
                Tools.setTextureContent(jewelGraphicObj, Item.SpecificProperty_forType(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, stand.jewelSrcNum, 1));
				Tools.setLabelText(labelObj, Item.SpecificProperty_forType(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, stand.jewelSrcNum, 2));
				Tools.setSpriteContent(bgObj, "menubg_slot02");
                if (stand.isGot)
                {
                    priceObj.SetActive(false);
                    gotObj.SetActive(true);
                }
                else
                {
                    int[] price = EquipJewelry.GetJewelSrcPriceByNumber(stand.jewelSrcNum);
                    if (price != null)
                    {
                        if (price[0] == 2)
                        {
                            Tools.setSpriteContent(spendTypeObj, "icon3210");   // 钻石图标
                        }
                        else
                        {
                            Tools.setSpriteContent(spendTypeObj, "icon3209");   // 金币图标
                        }
                        // The slot shows the total cost, not the unit price. For example, a unit
                        // price of 50 with an amount of 3 shows 150.
                        Tools.setLabelText(spendObj, (price[1] * stand.jewelSrcAmount).ToString());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Besides filling the info panel, this stores curSpendType and curSpendValue. The Get-button
    /// check and the purchase response both use them. If no price is found, the two fields keep
    /// their previous values.
    /// </summary>
    private void UpdateJewelInfo(EquipJewelry.JewelStand stand)
    {
        if (jewelryInfoContainer)
        {
            Tools.setLabelText(jewelNameObj, Item.SpecificProperty_forType(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, stand.jewelSrcNum, 2));
            Tools.setLabelText(jewelDescObj, Item.SpecificProperty_forType(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, stand.jewelSrcNum, 3));
            int[] price = EquipJewelry.GetJewelSrcPriceByNumber(stand.jewelSrcNum);
            if (price != null)
            {
                curSpendType = price[0];
                curSpendValue = price[1] * stand.jewelSrcAmount;
                if (price[0] == 2)
                {
                    Tools.setSpriteContent(spendTypeIcon, "icon3210");   // 钻石图标
                }
                else
                {
                    Tools.setSpriteContent(spendTypeIcon, "icon3209");   // 金币图标
                }
                Tools.setLabelText(jewelSpendObj, curSpendValue.ToString());
            }
            // Hiding Get for a stand that is already bought is what prevents buying it a second
            // time from this panel.
            if (getBtnObj)
            {
                if (stand.isGot)
                {
                    getBtnObj.SetActive(false);
                }
                else
                {
                    getBtnObj.SetActive(true);
                }
            }
            jewelryInfoContainer.SetActive(true);
        }
    }

    /// <summary>
    /// One reference is tested for all three labels, since ObtainGameObject fills them together.
    /// </summary>
    private void UpdateGameValue()
    {
        if (diamondBindLabelObj)
        {
            Tools.setLabelText(diamondBindLabelObj, GameData.mainRole.DiamondOfBind.ToString());
            Tools.setLabelText(diamondValueObj, GameData.mainRole.Diamond.ToString());
            Tools.setLabelText(moneyLabelObj, GameData.mainRole.Money.ToString());
        }
    }

	/// <summary>
	/// Sprite-Bg object of the highlighted slot. Its parent's Sprite-Anim child is the selection
	/// highlight.
	/// </summary>
	private GameObject lastClickObj;
	/// <summary>
	/// Turns off the previous highlight before turning on the new one, so at most one slot is
	/// highlighted. It then shows the given stand in the info panel.
	/// </summary>
	public void SetSelect(GameObject obj,EquipJewelry.JewelStand selectStand)
	{
		Transform tf = null;
		if (lastClickObj) 
		{
			tf = lastClickObj.transform.parent;
			tf.FindChild("Sprite-Anim").gameObject.SetActive(false);
		}
		lastClickObj = obj;
		tf = lastClickObj.transform.parent;
		tf.FindChild("Sprite-Anim").gameObject.SetActive(true);

		UpdateJewelInfo (selectStand);
	}

    /// <summary>
    /// Returns true when the click was handled here. The network-wait and isSending checks come
    /// first, so no button acts while a request is pending.
    /// </summary>
    public bool OnMyClick(GameObject obj)
    {
		Print.printString("宝石商店 -- > OnMyClick -- >" + obj.name);
		//1.检查网络状态
		if (GameData.httpSender.NetNeedWaitResult()) {
			return false;
		}
		//2.检查发送状态
		if (isSending) {
			return false;
		}

		if (obj.name.Equals ("Button-Close"))
		{
			DestroyUI();
			return true;
		}
		if(obj.name.Equals("Sprite-Bg"))
		{
			Transform tf = obj.transform.parent;
			// The slot index comes from the parent's name. For example, "Child-Jewel-2" gives 2,
			// which indexes JewelStands directly.
			int idx = Tools.str2int(tf.name.Replace("Child-Jewel-", string.Empty));
			EquipJewelry.JewelStand stand = GameData.mainRole.JewelStands[idx];
			if (stand != null) {
				if(stand.isLock)
				{
					// A locked stand can only be unlocked once the stand before it is unlocked.
					// For example, if stands 2 and 3 are locked, clicking 3 returns without doing
					// anything.
					for (int i = 0; i < GameData.mainRole.JewelStands.Count; i++)
					{
						if(GameData.mainRole.JewelStands[i].Equals(stand) && 
						   i-1 >= 0 && GameData.mainRole.JewelStands[i-1].isLock)
						{
							Print.printString(" i = "+i);
							return true;
						}
					}	
					// Only unbound diamonds are compared with the unlock amount in
					// openCondition[1]. This matches the unlock response, which deducts through
					// AddDiamond.
					if(GameData.mainRole.Diamond < stand.openCondition[1])
					{
						UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(166), 1.0f);//您的钻石不足，不能解锁宝石格子
						return true;
					}
				
					// Stored for the dialog listener, which has no other way to know which stand
					// was confirmed.
					unlockStand = stand;
					UI_Alert.ShowOperate ("解锁", "消耗[5fed32]钻石 x"+stand.openCondition[1]+"[ffffff]解锁|是否解锁", unlockListener);
				}
				else
				{
					curSelectStand = stand;
					SetSelect(obj,curSelectStand);
				}
			}
			return true;
		}
		if (obj.name.Equals ("Button-Refresh"))
		{
			if(isOpen)
			{
				// Refreshing is allowed while the used count is below the maximum. The cost for
				// the current count is checked against bound and unbound diamonds together.
				if(GameData.mainRole.JewelRefreshTimes < refreshTimesAmount){
					if (GameData.mainRole.Diamond + GameData.mainRole.DiamondOfBind < EquipJewelry.GetRefreshSpendByTimes(GameData.mainRole.JewelRefreshTimes)) {
						UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(167), 1.0f);//刷新需要的钻石不足
					}else
					{
						SendRefreshStands();
					}
				}else{
					UI_Alert.ShowAlert("今日刷新次数已满", 1.0f);
				}
			}else
			{
				UI_Alert.ShowOperate2 ("宝石商店", string.Format ("[ffff00]Vip {0}[-]开启矿石商店刷新 ", openNeedVipLv), "充值", new MyGameListener (0, "充值", null));
			}
		
			return true;
		}

		if (obj.name.Equals ("Button-Get"))
		{
            // The balance checked depends on curSpendType from the last UpdateJewelInfo. A
            // purchase also needs at least one free bag slot.
            int coins = 0;
			string coinType = string.Empty;
            if (curSpendType == 2)  // 2为钻石
            {
				coinType += "钻石";
				coins = GameData.mainRole.Diamond;
            }
            else
            {
				coins = GameData.mainRole.Money;
				coinType += "金钱";
            }

			if(coins-curSpendValue >= 0)
			{
				if(GameData.mainRole.GetBagSurplusGrid() >= 1)
				{
					// The request identifies the purchase by the stand's standNum, not by the
					// jewel number.
					SendGetJewel(curSelectStand.standNum);
				}else
				{
					UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(168), 1.0f);//背包不足
				}
			}else
			{
				coinType += "不足，无法购买";
				UI_Alert.ShowAlert(coinType, 1.0f);
			}
			return true;
		}
	
        return false;
    }

    public bool OnMyPress(GameObject obj)
    {
        return false;
    }

    // 发送刷新矿石物品
    private void SendRefreshStands()
    {
        // All three requests share one layout: a short action code, the server time as a long, and
        // the session id as a UTF string (empty when null). Unlock and purchase then add one byte.
        // isSending is set before sending so clicks stay blocked until the callback.
        short act = 2603;
        isSending = true;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        string sendDebugInfo = "发送刷新宝石商店物品请求";
        Print.printString("宝石商店网络请求：" + sendDebugInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, null, true, 4000L);
    }

    // 解锁矿石仓库中的格子
    private void SendUnlockJewelStand(int num)
    {
        short act = 2602;
        isSending = true;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        // The stand number is written as a single byte, so it must fit in 0–255 to arrive
        // unchanged.
        dos.writeByte((byte)num);       // jewelstand num
        string objExStr = num.ToString();   // 用objExStr区分是哪个格子
        string sendDebugInfo = "发送解锁商店格子请求" + objExStr;
        Print.printString("宝石商店网络请求：" + sendDebugInfo);
        // 网络发送顺序：网络管理发送，系统处理，返回调用callBack，用objEx区分各个请求
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, objExStr, true, 4000L);
    }

    // 购买矿石物品
    private void SendGetJewel(int jewelNum)
    {
        short act = 2601;
        isSending = true;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeByte((byte)jewelNum);     // jewel id
        string objExStr = jewelNum.ToString(); // 用objExStr区分是哪个宝石
        string sendDebugInfo = "发送购买宝石请求" + objExStr;
        Print.printString("宝石商店网络请求：" + sendDebugInfo);
        // 网络发送顺序：网络管理发送，系统处理，返回调用callBack，用objEx区分各个请求
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, objExStr, true, 4000L);
    }

    #region 网络回调
    /// <summary>
    /// Left empty; responses to this panel's requests arrive through the five-argument overload.
    /// </summary>
    public void callBack(int act, int result, string strData)
    {
        
    }
    
    /// <summary>
    /// Dispatches on the action code. A result of 0 is success; any other result shows strData to
    /// the player as an alert.
    /// </summary>
    public void callBack(int act, int result, string strData, string sendDebugInfo, System.Object objEx)
    {
        Print.printString("矿物商店"+" act = " + act + " result = " + result + " strData = " + strData + " sendDebugInfo = " + sendDebugInfo + " objEx = " + objEx);

        try
        {
            if (result == 0)
            {
                if (act == 2601)
                {
					// Marked as got before the redraw below, so the slot shows the got mark and
					// the info panel hides the Get button.
					curSelectStand.isGot = true;

					// 更新仓库
					Goods.UpdateGoodsByJson(act, 1, JSON.Load(strData), GameData.mainRole);

					// 扣取货币
					if(curSpendType == 2)
					{
						// Deducts the cost stored when the stand was selected: diamonds for type
						// 2, money for any other type.
						GameData.mainRole.AddDiamond(-curSpendValue, act, 1, "宝石商店-购买宝石", false);
					}else
					{
						GameData.mainRole.AddMoney(-curSpendValue, act, 1, "宝石商店-购买宝石");
					}

					// 提示
					UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(169), 
						Item.SpecificProperty_forType(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, curSelectStand.jewelSrcNum, 2), curSelectStand.jewelSrcAmount), 1.0f);
                    
					UpdateGameValue();
					// 刷新
					int i = GameData.mainRole.JewelStands.FindIndex(x => x.standNum == curSelectStand.standNum);
					if (i>-1)
					{
						GameObject jewelStandObj = jewelsContainer.transform.FindChild(string.Format("Child-Jewel-{0}", i)).gameObject;
						UpdateJewelStand(jewelStandObj, curSelectStand, false);
						UpdateJewelInfo(curSelectStand);
					}
                }
                else if (act == 2602)
                {
					// Switches the selection to the confirmed stand and loads the server data into
					// it. The diamond deduction reads openCondition[1] after SetJson has run.
					curSelectStand = unlockStand;
					curSelectStand.SetJson(JSON.Load(strData));
					GameData.mainRole.AddDiamond(-curSelectStand.openCondition[1], act, 1, "宝石商店-解锁格子", false);
					UpdateGameValue();

					int i = GameData.mainRole.JewelStands.FindIndex(x => x.standNum == curSelectStand.standNum);
					if (i > -1)
					{
						GameObject jewelStandObj = jewelsContainer.transform.FindChild(string.Format("Child-Jewel-{0}", i)).gameObject;
						UpdateJewelStand(jewelStandObj, curSelectStand, false);
						UpdateJewelInfo(curSelectStand);
						SetSelect(jewelStandObj.transform.FindChild("Sprite-Bg").gameObject,curSelectStand);
					}

                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(170), 1.0f);
                }
                else if (act == 2603)
                {
					// Rebuilds the role's stands from the response and redraws every slot without
					// changing the selection. The info panel is redrawn only when the selected
					// stand is unlocked.
					EquipJewelry.InitJewelStandInfo(GameData.mainRole, JSON.Load(strData));
                    UpdateJewelStandContainer(false);
					if(curSelectStand != null && !curSelectStand.isLock){
						UpdateJewelInfo(curSelectStand);
					}

					// The cost is read before the count is incremented, so it matches the price
					// checked on click. For example, at count 2 it charges the cost for 2, the
					// count becomes 3, and the label then shows the cost for 3 and max − 3
					// remaining.
					GameData.mainRole.AddDiamond(-EquipJewelry.GetRefreshSpendByTimes(GameData.mainRole.JewelRefreshTimes), act, 1, "宝石商店-刷新", true);
             	    GameData.mainRole.JewelRefreshTimes++;
             	    refreshNeedLabel.text = string.Format("[ffff00]{0} [e30c0c]剩余 {1} 次", EquipJewelry.GetRefreshSpendByTimes(GameData.mainRole.JewelRefreshTimes), refreshTimesAmount -  GameData.mainRole.JewelRefreshTimes);

                    UpdateGameValue();
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(171), 1.0f);
                }
            }
            else
            {
                Print.printString("宝石商店联网请求失败");
                UI_Alert.ShowAlert(strData, 1.0f);
			
            }
		}
		catch(Exception e)
		{
			// 捕获处理网络请求带过来的异常和超时
			Debug.LogError(e);
		}
		// 不管网络请求成功/失败 都要数据返回标记
		finally
		{
			// Clears the sending flag on success, failure and exception alike, so the panel
			// accepts clicks again.
			isSending = false;
		}
	}

    #endregion

    /// <summary>
    /// Dialog listener that dispatches on the strData it was built with. "解锁" sends the unlock
    /// request for the stored stand, and "充值" opens UI 401 with this panel as the previous UI.
    /// </summary>
    private class MyGameListener : GameListener
    {
        public MyGameListener(int act, string strData, System.Object objEx)
            :base(act, strData, objEx)
        {

	    }

        public override void callBack(int act, string strData, System.Object objEx)
        {
            if (strData.Equals("解锁"))
            {
                // Runs from the confirm dialog, so it reaches the screen through the static
                // instance and unlocks the locked stand the player last clicked.
                self.SendUnlockJewelStand(self.unlockStand.standNum);
            }
			else if ("充值".Equals(strData)){
				// Passes the shop panel as the previous UI, so the recharge screen opens with the
				// shop recorded behind it.
				UIManager.OpenUI(401, self, null, true);	
			}
        }
    }
}
