/*
 * Runs the pet exchange card draw: one draw or ten draws paid in diamonds, a history of up to ten
 * recent results, a result area that reveals cards one at a time, and a bottom strip showing how
 * many of each card the bag holds or the level that unlocks it. OpenUI builds or reactivates the
 * panel, and Awake caches its labels and uses the static presentUI to decide whether to show the
 * background. Start loads the card list, builds the history rows, clears the result list, asks the
 * server for past draws and builds the card slots. A draw click checks bag space and diamonds and
 * sends a request. The reply charges diamonds locally, raises the draw counter, appends to
 * resultList and refreshes every area; isWaitForNet is set on each send and cleared when its reply
 * arrives.
 */
using UnityEngine;
public class ObtainPetCardUI : UI, Sdk.NetListener, Sdk.NetListenerEx, Sdk.TouchListener
{
    /// <summary>
    /// These draw-type codes are written into the draw request and come back as objEx so the
    /// callback can tell one draw from ten.
    /// </summary>
    private const byte Obtain_Once = 1;
    private const byte Obtain_TenTimes = 2;

	private static ObtainPetCardUI self;

    private UILabel labelDiamond;
    private UILabel labelBindDiamond;
    private UILabel labelBagAmount;
    private GameObject resultPrefabObj;
    private UILabel labelOnceSpend;
    private UILabel labelTenSpend;

    private GameObject resultHistoryContainer;
    private System.Collections.Generic.List<UILabel> resultLabels;
    private System.Collections.Generic.List<UILabel> resultTimeLabels;

    /// <summary>
    /// Set to 1 or 10 by the draw callback; it controls how many result slots are filled and
    /// revealed.
    /// </summary>
    private int resultAmount = 0;   //uesr obtain cards' amount
    private System.Collections.Generic.List<GameObject> obtainResults;  //obtain the cards from the selected box
    private System.Collections.Generic.List<GameObject> cardsInBag;     //all the cards that are the possible result of obtaining
    private GameObject cardPrefab;
    private GameObject cardsContainer;  //the bottom area for exchange cards in the bag
    private GameObject resultShowArea;
    /// <summary>
    /// Exchange card numbers loaded in Start; each entry gets one slot in the bottom strip, in the
    /// same order.
    /// </summary>
    private int[] allPetExchangeNums;

    /// <summary>
    /// Holds the preUI only from OpenUI until Awake reads it, so it matters only when the panel is
    /// first created.
    /// </summary>
    private static UI presentUI;
    private GameObject bgObj;

    private class ObtainResult
    {
        /// <summary>
        /// Local time in milliseconds; GetDeltaTimeStr takes it away from the current local time to
        /// show how long ago the card was drawn.
        /// </summary>
        public long timeStack;
        public int itemNum;     //item num in the goods list
        public int itemAmount;
        public string itemName;
    };
    /// <summary>
    /// Oldest entry first and newest last; every display reads it from the end.
    /// </summary>
    System.Collections.Generic.List<ObtainResult> resultList = new System.Collections.Generic.List<ObtainResult>();

	/// <summary>
	///  get methods for this ui
	/// </summary>
	/// <returns></returns>
	public static ObtainPetCardUI GetInstance()
	{
		return self;
	}

	/// <summary>
	///  set methods for open ui's button
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public static UI OpenUI( int id, UI preUI, object objEx = null)
	{
        UnityEngine.Debug.LogError(string.Format(" -- > preUI = {0}", preUI));
        // Stored statically because Awake has no other way to know whether a previous UI was
        // given.
        presentUI = preUI;

		if (GetInstance () == null)
		{
            UnityEngine.GameObject _obj =  UIManager.MakeUI("UI/Prefabs/Panel-ObtainPetCard", GameRoot.root_AllUI);
            _obj.name = "Panel-ObtainPetCard";
            // Puts the new panel and all its children on the top layer.
            Sdk.Tools.setLayerRecursively(_obj, (int)GameRoot.GameLayer.LayerTop);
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

        bgObj = base.transform.FindChild("Bg").gameObject;
        // The background is shown only when the panel was opened from another UI.
        if(presentUI)
        {
            bgObj.SetActive(true);
        }
        else
        {
            bgObj.SetActive(false);
        }
        // Reset so that a later creation without a previous UI does not see a stale value.
        presentUI = null;


        //bind diamond part
        UnityEngine.Transform bindDiamond = this.gameObject.transform.FindChild("BindDiamond");
        labelBindDiamond = bindDiamond.FindChild("Label").GetComponent<UILabel>();

        //diamond part
        UnityEngine.Transform diamond = this.gameObject.transform.FindChild("Diamond");
        labelDiamond = diamond.FindChild("Label").GetComponent<UILabel>();

        //bag part
        UnityEngine.Transform bagAmount = this.gameObject.transform.FindChild("BagAmount");
        labelBagAmount = bagAmount.FindChild("Label").GetComponent<UILabel>();

        //result part
        UnityEngine.Transform result = this.gameObject.transform.FindChild("Result");
        resultHistoryContainer = result.FindChild("Child-Result-History").gameObject;
        UnityEngine.Transform onceSpend = result.FindChild("Child-Once-Spend");
        labelOnceSpend = onceSpend.FindChild("Label").GetComponent<UILabel>();
        UnityEngine.Transform tenSpend = result.FindChild("Child-TenTimes-Spend");
        labelTenSpend = tenSpend.FindChild("Label").GetComponent<UILabel>();

        //prefabs
        UnityEngine.Transform prefabs = this.transform.FindChild("Child-Prefab");
        resultPrefabObj = prefabs.FindChild("Child-Result").gameObject;
        cardPrefab = prefabs.FindChild("Child-Card").gameObject;

        resultShowArea = this.transform.FindChild("Child-Result").gameObject;
        cardsContainer = this.transform.FindChild("Child-Cards").gameObject;
    }
	
    /// <summary>
    /// init the result show area and the cards container
    /// </summary>
    private void InitResultShowAreaAndCardsContainer()
    {
        // -- > result show area part

        UnityEngine.GameObject card = null;
        obtainResults = new System.Collections.Generic.List<UnityEngine.GameObject>();
        // Ten result slots in two rows of five: x = -190 + 95*(i%5), which gives -190, -95, 0, 95
        // and 190, with y = 85 for i from 0 to 4 and y = -25 for i from 5 to 9.
        for (int i = 0; i < 10; ++i)
        {
            card = NGUITools.AddChild(resultShowArea, cardPrefab);
            if (i < 5)
            {
                card.transform.localPosition = new UnityEngine.Vector3(-190.0f + 95 * (i % 5), 85, 0);
            }
            else
            {
                card.transform.localPosition = new UnityEngine.Vector3(-190.0f + 95 * (i % 5), -25, 0);
            }

            obtainResults.Add(card);
        }

        // -- > cards container area part

        cardsInBag = new System.Collections.Generic.List<UnityEngine.GameObject>();
        // One bottom slot per exchange card on a single row at y = 16; for example, five cards
        // span x from -190 to 190. allPetExchangeNums must already be loaded, which Start does
        // first.
        for (int i = 0; allPetExchangeNums != null && allPetExchangeNums.Length > i; ++i)
        {
            card = NGUITools.AddChild(cardsContainer, cardPrefab);
            card.transform.localPosition = new UnityEngine.Vector3(-190.0f + 95 * i, 16, 0);

            cardsInBag.Add(card);
        }

        UpdateCardsContainer();
    }

    public void UpdateCardsContainer()
    {
        int amount = 0;
        string strAssetName = string.Empty;
        string name = string.Empty;
        int itemNum = 0;

        //set the label and the assetBundle name down below
        for (int i = 0; i < cardsInBag.Count; ++i)
        {
            // Slot i relies on allPetExchangeNums[i], which holds because both lists are built in
            // the same order and with the same count.
            itemNum = ObtainPetExchangeCard.GetPetExchangeCardNum(allPetExchangeNums[i]);
            amount = Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, itemNum,
                GameData.mainRole);

            if (GameData.mainRole.Lv < ObtainPetExchangeCard.GetPetExchangeCardOpenLv(itemNum))
            {
                // Below the card's open level, -1 is passed so UpdateCard draws a locked slot
                // instead of a count.
                UpdateCard(cardsInBag[i], itemNum, -1);
            }
            else
            {
                UpdateCard(cardsInBag[i], itemNum, amount);
            }

            cardsInBag[i].SetActive(true);
        }
    }

    private void UpdateCard(UnityEngine.GameObject cardObj, int num, int count = 0)
    {
        //the variable about item name
        string name = string.Empty;
        //the variable about asset bundle name
        string assetBundleName = string.Empty;

        //the variable about card texture and label and subBg
        UnityEngine.GameObject picBg = null;
        UnityEngine.GameObject label = null;
        UnityEngine.GameObject amountBg = null;
        UnityEngine.GameObject amount = null;

        picBg = cardObj.transform.FindChild("Texture").gameObject;
        label = cardObj.transform.FindChild("Label").gameObject;
        amountBg = cardObj.transform.FindChild("Sprite").gameObject;
        amount = cardObj.transform.FindChild("Label-Count").gameObject;

        // A count of zero or more shows the icon, name and amount; a negative count shows the
        // locked look with the unlock level in red.
        if (0 <= count)
        {
            amountBg.GetComponent<UISprite>().spriteName = "menubg_slot02";

            assetBundleName =
                Item.SpecificProperty_forType(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, num, (int)GoodsProperty.Icon);
            name = Item.GetItemName(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, num);

            picBg.SetActive(true);
            amount.SetActive(true);

            Sdk.Tools.setTextureContent(picBg, assetBundleName);
            Sdk.Tools.setLabelText(amount, count.ToString());
            Sdk.Tools.setLabelText(label, name);
        }
        else
        {
            amountBg.GetComponent<UISprite>().spriteName = "menubg_slot03";
            picBg.SetActive(false);
            amount.SetActive(false);
            // Example: an open level of 30 makes the label read "Lv.30 开启" in red.
            Sdk.Tools.setLabelText(label, "[e30c0c]Lv." + ObtainPetExchangeCard.GetPetExchangeCardOpenLv(num) + " 开启");
        }
    }

    /// <summary>
    /// update result area with different show amount
    /// </summary>
    private void UpdateResultShowArea()
    {
        // A single result is moved to the center at (0, 22); a ten-draw puts slot 0 back at its
        // grid position (-190, 85), which undoes an earlier single draw.
        if (1 == resultAmount)
        {
            obtainResults[0].transform.localPosition = new UnityEngine.Vector3(0.0f, 22, 0);
        }
        else if (10 == resultAmount)
        {
            obtainResults[0].transform.localPosition = new UnityEngine.Vector3(-190.0f, 85, 0);
        }

        for (int i = 0; i < obtainResults.Count; ++i)
        {
            
            obtainResults[i].SetActive(false);
            // Slot i shows resultList[Count-1-i], so slot 0 holds the newest card; every slot
            // starts hidden and is shown later by ShowCardResult.
            if (i < resultAmount && resultList.Count - 1 - i >= 0)
            {
                UpdateCard(obtainResults[i], 
                    resultList[resultList.Count - 1 - i].itemNum,
                    resultList[resultList.Count - 1 - i].itemAmount);
            }
        }

        resultShowArea.SetActive(true);

        // Resets the reveal cursor before the timed reveal chain starts.
        showIndex = 0;

        this.Invoke("ShowCardResult", 0.2f);
    }
    private int showIndex;
    private void ShowCardResult()
    {
        // Each call reveals one slot and schedules the next one 0.2 s later; for ten results the
        // first appears at 0.2 s and the last at about 2.0 s.
        if (showIndex < resultAmount)
        {
            obtainResults[showIndex].SetActive(true);
            showIndex++;
        }

        if (showIndex < resultAmount)
        {
            this.Invoke("ShowCardResult", 0.2f);
        }
    }

	void InitResultHistory()
	{
        //set the spending about 
        labelOnceSpend.text = ObtainPetExchangeCard.GetCurObtainSpend(GameData.mainRole.ObtainPetExchangeCardTimes, false).ToString();
        labelTenSpend.text = ObtainPetExchangeCard.GetCurObtainSpend(GameData.mainRole.ObtainPetExchangeCardTimes, true).ToString();


        if (resultHistoryContainer)
        {
            UnityEngine.GameObject thumbNail = null;
            resultLabels = new System.Collections.Generic.List<UILabel>();
            resultTimeLabels = new System.Collections.Generic.List<UILabel>();
            // Ten history rows placed 22 units apart going down (y = 0, -22 … -198), hidden until
            // UpdateResultHistoreContent fills them.
            for (int i = 0; i < 10; ++i)
            {
                thumbNail = NGUITools.AddChild(resultHistoryContainer, resultPrefabObj);
                thumbNail.name = "Label-Result-" + i;
                thumbNail.transform.localPosition =
                    new UnityEngine.Vector3(-8, -22 * i, thumbNail.transform.localPosition.z);
                thumbNail.SetActive(false);

                resultLabels.Add(thumbNail.transform.FindChild("Label-Result").GetComponent<UILabel>());
                resultTimeLabels.Add(thumbNail.transform.FindChild("Label-Time").GetComponent<UILabel>());
            }
        }

        UpdateAssetData();
	}

    private void UpdateAssetData()
    {
        // Shows used/open bag grids; for example, 60 open grids with 12 free reads "48/60".
        labelBagAmount.text = (GameData.mainRole._bagGrid_Open - GameData.mainRole.GetBagSurplusGrid()) + "/" + GameData.mainRole._bagGrid_Open;
        labelDiamond.text = GameData.mainRole.Diamond.ToString();
        labelBindDiamond.text = GameData.mainRole.DiamondOfBind.ToString();

    }

    void Start()
    {
        // Must run before InitResultShowAreaAndCardsContainer, which sizes the bottom strip from
        // this array.
        allPetExchangeNums = ObtainPetExchangeCard.GetPetExchangeCardObtainNums();
		self = this;

		InitResultHistory();

        if(resultList != null)
        {
            // Cleared before the history request so the reply fills a fresh list; the reply
            // arrives later through callBack.
            resultList.Clear();
        }
		//获取曾经抽取过的记录
		SendGetObtainResultHistory();
		InitResultShowAreaAndCardsContainer();
    }

    void OnEnable()
    {
        // The touch listener is registered only while the panel is active, so clicks on a hidden
        // panel are not delivered here.
        Sdk.TouchCenter.registerListener(this);
    }
    void OnDisable()
    {
        Sdk.TouchCenter.unRegisterListener(this);
    }

    private void UpdateResultHistoreContent()
    {
        labelOnceSpend.text = ObtainPetExchangeCard.GetCurObtainSpend(GameData.mainRole.ObtainPetExchangeCardTimes, false).ToString();
        labelTenSpend.text = ObtainPetExchangeCard.GetCurObtainSpend(GameData.mainRole.ObtainPetExchangeCardTimes, true).ToString();

        //update the result thumbnailnail area
        if (resultList != null && resultList.Count > 0)
        {
            // Row i shows the i-th newest result; rows with no matching entry are hidden. Nothing
            // changes while the list is empty.
            for (int i = 0; resultLabels != null && i < resultLabels.Count; ++i)
            {
                if ((resultList.Count - 1) - i >= 0)
                {
                    resultTimeLabels[i].text = GetDeltaTimeStr(Sdk.Tools.GetTime_Local() - 
                        resultList[resultList.Count - i - 1].timeStack);


                    resultLabels[i].text = "抽到了" +
                        resultList[resultList.Count - 1 - i].itemName + " x " +
                        resultList[resultList.Count - i - 1].itemAmount;
                    resultLabels[i].transform.parent.gameObject.SetActive(true);
                }
                else
                {
                    resultLabels[i].transform.parent.gameObject.SetActive(false);
                }
            }
        }

    }

    private string GetDeltaTimeStr(long deltaTime)
    {
        string timeStr = string.Empty;
        //convert into senconds title
        deltaTime = deltaTime / 1000;

        int day = (int)(deltaTime / (60 * 60 * 24));
        // Hour and minute are totals, not remainders, and the largest nonzero unit wins: 5,400,000
        // ms gives 5,400 s, so day = 0 and hour = 1, which reads "1小时前". Anything under 60 s reads
        // "刚刚".
        int hour = (int)(deltaTime / (60 * 60));
        int minute = (int)(deltaTime / 60);

        if (day > 0)
        {
            timeStr = day + "天前";
        }
        else if (hour > 0)
        {
            timeStr = hour + "小时前";
        }
        else if (minute > 0)
        {
            timeStr = minute + "分钟前";
        }
        else
        {
            timeStr = "刚刚";
        }

        return timeStr;
    }

    public override void DestroyUI()
	{
        if (!PreUI)
        {
            // When the panel has no previous UI, it also calls NpcDialogUI.CloseMainCameraLookNpc
            // before closing.
            NpcDialogUI.CloseMainCameraLookNpc();
        }
        //the close method of father class
        base.DestroyUI();

        //clean the instance
        self = null;
	}

    //do when  this ui appears again
    public override void ShowUI()
    {
        //update the cards in the bag cards'container
        UpdateCardsContainer();
        // Card counts in the bag may have changed while another UI was on top, so the strip is
        // refreshed before the panel is shown again.
        base.ShowUI();
    }

    public bool OnMyClick(UnityEngine.GameObject obj)
    {
        // While a request is waiting for its reply, clicks are not handled, which stops a second
        // draw from being sent.
        if (GameData.httpSender.NetNeedWaitResult())
        {
            return false;
        }

        if (obj.name.Equals("Button-Once"))
        {
            // A single draw needs at least 1 free bag grid, and a ten-draw needs at least 3.
            if (GameData.mainRole.GetBagSurplusGrid() < 1)
            {
                UI_Alert.ShowAlert("背包空间不足");
                return true;
            }
            //判断钱是不是够用
            if (GameData.mainRole.GetTotalDiamond() < ObtainPetExchangeCard.GetCurObtainSpend(
                GameData.mainRole.ObtainPetExchangeCardTimes, false))
            {
                UI_Alert.ShowAlert("[e30c0c]钻石不足");
                return true;
            }

            SendObtainPetExchangeCard(Obtain_Once);
			return true;
        }
        else if (obj.name.Equals("Button-TenTimes"))
        {
            if (GameData.mainRole.GetBagSurplusGrid() < 3)
            {
                UI_Alert.ShowAlert("背包空间不足");
                return true;
            }
            //判断钱是不是够用
            if (GameData.mainRole.GetTotalDiamond() < ObtainPetExchangeCard.GetCurObtainSpend(
                GameData.mainRole.ObtainPetExchangeCardTimes, true))
            {
                UI_Alert.ShowAlert("[e30c0c]钻石不足");
                return true;
            }

            SendObtainPetExchangeCard(Obtain_TenTimes);

			return true;
        }
        else if (obj.name.Equals("Button-Close"))
        {
            DestroyUI();
            return true;
        }
        else if ("Sprite-Result".Equals(obj.name))
        {
            // The result area can only be closed once every card has been revealed.
            if (!this.IsInvoking("ShowCardResult"))
            {
                resultShowArea.SetActive(false);
            }
            
            return true;
        }
        else if ("UnderLineToOExchange".Equals(obj.name))
        {
            if (PreUI)
            {
                // From PetUI or StrengthenUI, the exchange panel opens on top of this one after
                // the function-open check; from any other previous UI, this panel just closes.
                if (PreUI.GetType() == typeof(PetUI) || PreUI.GetType() == typeof(StrengthenUI))
                {
                    string alertFunctionInfo = FunctionModule.CheckFunctionOpen(GameData.mainRole,
                        (int)UIManager.BtnFunDetail.ExchangeCard);
                    if (!string.IsNullOrEmpty(alertFunctionInfo))
                    {
                        UI_Alert.ShowAlert(alertFunctionInfo);
                    }
                    else
                    {
                        UIManager.OpenUI(
                        (int)UIManager.BtnFunDetail.ExchangeCard, self, null, true);
                    }
                }
                else
                {
                    DestroyUI();
                }
            }
            else
            {
                string alertFunctionInfo = FunctionModule.CheckFunctionOpen(GameData.mainRole,
                        (int)UIManager.BtnFunDetail.ExchangeCard);
                if (!string.IsNullOrEmpty(alertFunctionInfo))
                {
                    UI_Alert.ShowAlert(alertFunctionInfo);
                }
                else
                {
                    UIManager.OpenUI(
                    (int)UIManager.BtnFunDetail.ExchangeCard, self, null, true);
                }
            }
            

            return true;
        }
        else if ("UnderLineToPetUI".Equals(obj.name))
        {
            if (PreUI)
            {
                // When the previous UI is already PetUI, this panel just closes; otherwise the pet
                // info panel opens on top after the function-open check.
                if (PreUI.GetType() == typeof(PetUI))
                {
                    DestroyUI();
                }
                else
                {
                    string alertFunctionInfo = FunctionModule.CheckFunctionOpen(GameData.mainRole,
                        (int)UIManager.BtnFunDetail.PetInfo);
                    if (!string.IsNullOrEmpty(alertFunctionInfo))
                    {
                        UI_Alert.ShowAlert(alertFunctionInfo);
                    }
                    else
                    {
                        UIManager.OpenUI(
                        (int)UIManager.BtnFunDetail.PetInfo, self, null, true);
                    }
                }
            }
            else
            {
                string alertFunctionInfo = FunctionModule.CheckFunctionOpen(GameData.mainRole,
                        (int)UIManager.BtnFunDetail.PetInfo);
                if (!string.IsNullOrEmpty(alertFunctionInfo))
                {
                    UI_Alert.ShowAlert(alertFunctionInfo);
                }
                else
                {
                    UIManager.OpenUI(
                        (int)UIManager.BtnFunDetail.PetInfo, self, null, true);
                }
            }
            
            return true;
        }
		
        return false;
    }

    public bool OnMyPress(UnityEngine.GameObject obj)
    {
        return false;
    }

    private void SendGetObtainResultHistory()
    {
        //发送httpSender
        short act = (short)Sdk.MSG.CM_GET_EXCHANGECARD;      //协议号

        Sdk.DataOutputStream dos = new Sdk.DataOutputStream();
        // Request layout: short act, long server time and UTF session id; the draw request adds an
        // int draw type after these.
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId == null ? "" : GameData.sessionId);

        string sendDebugInfo = "发送抽取宠物兑换卡历史记录:本地参数";

        Sdk.Print.printString("宠物兑换卡获取网络请求：" + sendDebugInfo);

        GameData.httpSender.send(
            act, dos.toByteArray(), this, sendDebugInfo, null, true, 4000L);

        // Set on send and cleared in the finally block of callBack.
        isWaitForNet = true;
    }

	void SendObtainPetExchangeCard(int type)
	{
        //发送httpSender
        short act = (short)Sdk.MSG.CM_EXCHANGECARD_OB;      //协议号

        Sdk.DataOutputStream dos = new Sdk.DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId == null ? "" : GameData.sessionId);
        dos.writeInt(type);


        string sendDebugInfo = "发送抽取宠物兑换卡网络请求:本地参数"; 

        Sdk.Print.printString("宠物兑换卡获取网络请求：" + sendDebugInfo);

        GameData.httpSender.send(
            act, dos.toByteArray(), this, sendDebugInfo, type, true, 4000L);

        isWaitForNet = true;
	}
	
    private bool isWaitForNet = false;
    /// <summary>
    /// 获取了宠物兑换卡的回调
    /// </summary>
    /// <param name="act"></param>
    /// <param name="result"></param>
    /// <param name="strData"></param>
    public void callBack(int act, int result, string strData)
    {
        
    }
    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
    {
        Sdk.Print.printString("获取宠物兑换卡网络请求 -- > act = " + act + " result = " + result + " strData = " +
            strData + " sendDebugInfo = " + sendDebugInfo + " objEx = " + objEx);

        try
        {
            if (result == 0)
            {
                if (act == (short)Sdk.MSG.CM_EXCHANGECARD_OB)
                {
                    // One local timestamp is shared by every item from this draw.
                    long timeStack = Sdk.Tools.GetTime_Local();

                    //判断服务器是否返回数据
                    if (Sdk.Tools.isNull(strData))
                    {
                        // An empty reply returns early; the finally block still runs, so
                        // isWaitForNet is cleared.
                        return;
                    }
                    TinyJSON.JSONObject resultJSON = TinyJSON.JSON.Load(strData);
                    //扣除花费
                    if ((int)objEx == Obtain_TenTimes)
                    {
                        // The price is read before the counter goes up, so it matches the amount
                        // checked in OnMyClick.
                        GameData.mainRole.AddDiamond(
                            -ObtainPetExchangeCard.GetCurObtainSpend(GameData.mainRole.ObtainPetExchangeCardTimes, true),
                            act, 1, "十连抽宠物兑换卡", true);
                        GameData.mainRole.ObtainPetExchangeCardTimes +=10;

                        resultAmount = 10;
                    }
                    else
                    {
                        GameData.mainRole.AddDiamond(
                            -ObtainPetExchangeCard.GetCurObtainSpend(GameData.mainRole.ObtainPetExchangeCardTimes, false),
                            act, 1, "抽一次宠物兑换卡", true);
                        GameData.mainRole.ObtainPetExchangeCardTimes++;

                        resultAmount = 1;
                    }


                    //记录输出结果
                    ObtainResult result1;
                    // -- > items 
                    string strItemInfo = string.Empty;
                    // Element 1 of the reply is the list of drawn items, each as [item number,
                    // amount]; element 0 holds the goods changes applied below.
                    TinyJSON.JSONObject resultItems = resultJSON[1];
                    //get the item's detail
                    for (int i = 0; resultItems != null && i < resultItems.Count; ++i)
                    {
                        result1 = new ObtainResult();
                        result1.timeStack = timeStack;
                        result1.itemNum = (int)resultItems[i][0];
                        result1.itemAmount = (int)resultItems[i][1];
                        int goodsId = ObtainPetExchangeCard.GetPetExchangeNum(result1.itemNum);

                        result1.itemName = Item.GetItemName(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, result1.itemNum);
                        // Drops the oldest entry so this append keeps the list at ten.
                        if (resultList.Count >= 10)
                        {
                            resultList.RemoveAt(0);
                        }
                        resultList.Add(result1);
                    }

                    // -- > goods list
                    Goods.UpdateGoodsByJson(act, 1, resultJSON[0], GameData.mainRole);

                    //update the result history thumbnailnail 
                    UpdateResultHistoreContent();
                    //update the assect bar,including diamond number and bind bind number and spend number
                    UpdateAssetData();
                    UpdateCardsContainer();
                    // Runs after resultAmount and resultList are updated, because it reads both.
                    UpdateResultShowArea();

                    //进行助手抽取宠物兑换卡类进度的累进计算
                    Assistant.AddAssistantTaskProgress(GameData.mainRole,
                        Assistant.TypeModule_Assistant.TypeModule_Active,
                        19,
                        resultAmount);
                }

                //获取曾经抽取过的卡片
                else if (act == (short)Sdk.MSG.CM_GET_EXCHANGECARD)
                {

                    
                    //判断服务器是否返回数据
                    if (Sdk.Tools.isNull(strData))
                    {
                        return;
                    }

                    //记录输出结果
                    ObtainResult historyResult;
                    //解析数据
                    TinyJSON.JSONObject resultJSON = TinyJSON.JSON.Load(strData);

                    if (null != resultJSON && resultJSON.Count > 0)
                    {
                        for (int i = 0; i < resultJSON.Count; ++i)
                        {
                            historyResult = new ObtainResult();
                            // Each history entry is [server time, item number, amount]; the time
                            // is converted to local time so GetDeltaTimeStr can compare it with
                            // GetTime_Local.
                            historyResult.timeStack = Sdk.Tools.JavaTimeToUnityTime((long)resultJSON[i][0]);
                            historyResult.itemNum = (int)resultJSON[i][1];
                            historyResult.itemAmount = (int)resultJSON[i][2];
                            int goodsId = ObtainPetExchangeCard.GetPetExchangeNum(historyResult.itemNum);
                            historyResult.itemName = Item.GetItemName(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, historyResult.itemNum);

                            // Entries are appended in server order, so the last one in the reply
                            // is treated as the newest.
                            resultList.Add(historyResult);
                        }
                    }

                    //更新一下显示卡片的填写
                    UpdateResultHistoreContent();
                }
            }
            else
            {
                Sdk.Print.printString("宠物兑换卡获取联网失败 --- > " + strData);
                // On a nonzero result, the server's text is shown to the player as the error.
                UI_Alert.ShowAlert(strData);
            }
        }
        catch (System.Exception e)
        {
            Sdk.Print.printString("宠物兑换卡获取网络请求异常");
            Sdk.Print.printException(e);
        }
        finally
        {
            if (isWaitForNet)
            {
                // Always ends false, whichever branch ran or threw.
                isWaitForNet = !isWaitForNet;
            }
        }
    }
}
