/*
 * Shows a tabbed assistant panel that exists as one instance at a time, with one child view per
 * tab and a count badge on some tabs. Awake stores the instance and calls ObtainChildView, which
 * pairs each tab button under Panel-ViewSelections with a child panel by the ViewState number its
 * name ends with. Start picks the first tab from pending badge counts and passes it to
 * ChangeButtons, which shows that tab's container and restyles every title through ChangeTitle.
 * TouchCenter delivers clicks to OnMyClick, which closes the panel, switches tabs when the
 * function module is open, or forwards the click to the active child view. Static helpers turn
 * award arrays into text and fill award cells.
 */
using UnityEngine;
using System.Text;
using Sdk;

public class AssistantUI: UI , TouchListener {

    /// <summary>
    /// 左上角小助手的文字，美术给的正确的描述是：功能介绍
    /// </summary>
    public enum ViewState
    {
        /// <summary>
        /// 签到礼
        /// </summary>
        StateSignIn = 1001,
        /// <summary>
        /// 屌丝化小贴士
        /// </summary>
        Tips = 1002,
        /// <summary>
        /// 新手领取体验
        /// </summary>
        StateExperience = 1003,
		/// <summary>
		/// 在线奖励
		/// </summary>
		StateActiveness = 1004,
        /// <summary>
        /// 联系客服
        /// </summary>
        StateFavor = 1006,
    }

    [SerializeField]
    private GameObject bottomTexture = null;
    /// <summary>
    /// Set only by ChangeButtons, to the number of the tab it activates.
    /// </summary>
    private ViewState currentViewState = ViewState.StateSignIn;
    /// <summary>
    /// Set in Awake and cleared in DestroyUI, so it is null while no panel exists; OpenUI,
    /// ChangeBuddleByFlag and SignToday all reach the panel through it.
    /// </summary>
    private static AssistantUI self = null;
    /// <summary>
    /// _titleBtns, titlePoses and childViewContainers are parallel arrays in the child order of
    /// Panel-ViewSelections, so index i in each of them refers to the same tab.
    /// </summary>
    GameObject[] _titleBtns = null;
    /// <summary>
    /// Each tab's starting localPosition, recorded by ObtainChildView.
    /// </summary>
    Vector3[] titlePoses;
    GameObject _panelViewSelectionObj = null;

    /// <summary>
    /// An entry stays null when the tab's name ends with none of the ViewState numbers.
    /// </summary>
    GameObject[] childViewContainers = null;
    /// <summary>
    /// Child view components found by fixed panel names; OnMyClick forwards clicks to whichever of
    /// them is active.
    /// </summary>
    AssistantActiveUI activeUI = null;
    AssistantUITips tipsUI = null;
    AssistantExperienceUI experienceUI = null;
    AssistantSignUI signUI = null;
    AssistantFavorUI favorUI = null;
    /// <summary>
    /// Day of the month taken from server time, not the full date.
    /// </summary>
    private int curDay = 0;

    GameObject buddleContainer = null;

    /// <summary>
    /// Badge labels; UpdateBuddle shows or hides each label's parent Buddle object and writes the
    /// count into the label.
    /// </summary>
    UILabel signBuddleLab = null;
    UILabel activeBuddleLab = null;
    UILabel experienceBuddleLab = null;

    string lastClickName;
    private void Awake()
    {
        // Awake runs as soon as OpenUI instantiates the prefab, so self is already set when OpenUI
        // passes it to UIManager.UISet.
        self = this;

        curDay = GameData.GetServerDateTime().Day;
        // Runs in Awake so the containers and badge labels exist before Start calls ChangeButtons.
        ObtainChildView();

    }

    private void Start()
    {
        ViewState state = ViewState.StateSignIn;

        switch (Id)
        {
            case 1001:
                state = ViewState.StateSignIn;
                break;
            case 1002:
                state = ViewState.Tips;
                break;
            case 1003:
                state = ViewState.StateExperience;
                break;
            case 1004:
                state = ViewState.StateActiveness;
                break;
            case 1006:
                state = ViewState.StateFavor;
                break;
        }

        // The tab is chosen by pending badge counts, in order: sign-in if type 1 has any, then
        // activeness for type 2, then experience for type 3, and activeness when none has any. For
        // example, counts 0, 2 and 1 select StateActiveness.
        if (GameData.mainRole.AssistantInstance.GetAssistantBuddlesAmount(1) > 0)
        {
            state = ViewState.StateSignIn;
        }
        else if (GameData.mainRole.AssistantInstance.GetAssistantBuddlesAmount(2) > 0)
        {
            state = ViewState.StateActiveness;
        }
        else if (GameData.mainRole.AssistantInstance.GetAssistantBuddlesAmount(3) > 0)
        { state = ViewState.StateExperience; }
        else
        {
            state = ViewState.StateActiveness;
        }
        // ChangeButtons matches tabs by name suffix, so this enum value must equal the number a
        // tab name ends with.
        ChangeButtons((int)state);
    }

    void OnEnable()
    {
        // Registration is what makes TouchCenter deliver clicks to OnMyClick and OnMyPress.
        TouchCenter.registerListener(this);
    }

    public static AssistantUI GetInstance()
    {
        return self;
    }

    /// <summary>
    /// UI 界面显示
    /// UI 界面显示全都写到这里，其他地方不许使用 ui.SetActive 来设置显示隐藏
    /// </summary>
    /// <returns></returns>
    public static UI OpenUI(int id, UI preUI = null, object objEx = null)
    {
        // The first open builds the prefab, and Awake sets self. Later opens reactivate the
        // existing object instead of building a second one.
        if (GetInstance() == null)
        {
            GameObject go_ui = UIManager.MakeUI("UI/Prefabs/Panel-AssistantUI", GameRoot.root_AllUI);
            go_ui.name = "Panel-AssistantUI";
            // The layer is applied to the whole instantiated hierarchy.
            Tools.setLayerRecursively(go_ui, 23);
        }
        else
        {
            GetInstance().gameObject.SetActive(true);
        }

        // self here is the instance from either branch: the newly built one or the reactivated
        // one.
        UIManager.UISet(id, self, preUI);

        return self;
    }

    /// <summary>
    /// 是否允许打开UI
    /// </summary>
    /// <param name="id"></param>
    /// <param name="objEx"></param>
    /// <returns></returns>
    public static string IsAllowOpenUI(int id, object objEx)
    {
        // An empty result means the UI may open. An id with no function module also gives an empty
        // result. Otherwise the result is the module name followed by its open condition text.
        string lockStr = string.Empty;
        FunctionModule sm = FunctionModule.GetFunctionModuleByNum(id);
        if (sm != null)
        {
            if (!sm.IsOpen)
            {
                lockStr = string.Format("{0} {1}", sm.FmName, sm.GetOpenConditionDesc());
            }
        }
        return lockStr;
    }

    public override void DestroyUI()
    {
        // The refresh calls run before base.DestroyUI. self is cleared last, so the next OpenUI
        // builds a new panel and ChangeBuddleByFlag does nothing until then.
        FunctionModule.RefreshHaveOp(1001); // 功能模块，刷新逻辑
        MainUI.RefreshQuickUiIcon(); // 系统综合模块，刷新逻辑
        base.DestroyUI();
        self = null;
    }

    void ObtainChildView()
    {
        //Selections
        _panelViewSelectionObj = Tools.findObjInChild(gameObject, "Panel-ViewSelections");
        if (_panelViewSelectionObj != null)
        {
            // All three arrays get one slot per child of the selection panel.
            _titleBtns = new GameObject[_panelViewSelectionObj.transform.childCount];
            titlePoses = new Vector3[_titleBtns.Length];
            childViewContainers = new GameObject[_titleBtns.Length];

            // A tab is matched by the number its name ends with. For example, a button named
            // Button-Selection-1004 ends with 1004, so it gets Panel-Activeness and its badge
            // label.
            for (int index = 0; _titleBtns != null && index < _titleBtns.Length; index++)
            {
                _titleBtns[index] = _panelViewSelectionObj.transform.GetChild(index).gameObject;

                //活跃奖励
                if (_titleBtns[index].name.EndsWith(((int)ViewState.StateActiveness).ToString()))
                {
                    // The badge label sits at Buddle/Label under the tab, and UpdateBuddle toggles
                    // that Buddle object.
                    activeBuddleLab = _titleBtns[index].transform.FindChild("Buddle").FindChild("Label").GetComponent<UILabel>();
                    childViewContainers[index] = transform.FindChild("Panel-Activeness").gameObject;
                    activeUI = childViewContainers[index].GetComponent<AssistantActiveUI>();
                }
                else if (_titleBtns[index].name.EndsWith(((int)ViewState.StateExperience).ToString()))//新人领取
                {
                    experienceBuddleLab = _titleBtns[index].transform.FindChild("Buddle").FindChild("Label").GetComponent<UILabel>();
                    childViewContainers[index] = transform.FindChild("Panel-Experience").gameObject;
                    experienceUI = childViewContainers[index].GetComponent<AssistantExperienceUI>();
                }
                else if (_titleBtns[index].name.EndsWith(((int)ViewState.StateSignIn).ToString()))//每日签到
                {
                    signBuddleLab = _titleBtns[index].transform.FindChild("Buddle").FindChild("Label").GetComponent<UILabel>();
                    childViewContainers[index] = transform.FindChild("Panel-Sign-In").gameObject;
                    signUI = childViewContainers[index].GetComponent<AssistantSignUI>();
                }
                else if (_titleBtns[index].name.EndsWith(((int)ViewState.Tips).ToString()))//小贴士
                {
                    childViewContainers[index] = transform.FindChild("Panel-Tips").gameObject;
                    tipsUI = childViewContainers[index].GetComponent<AssistantUITips>();
                }
                else if (_titleBtns[index].name.EndsWith(((int)ViewState.StateFavor).ToString()))
                {
                    childViewContainers[index] = transform.FindChild("Panel-Favor").gameObject;
                    favorUI = childViewContainers[index].GetComponent<AssistantFavorUI>();
                    // The favor view gets DestroyUI as its close action, so it can close the whole
                    // panel.
                    favorUI.close = DestroyUI;
                }
                // Recorded for every tab, including tabs that match no ViewState.
                titlePoses[index] = _titleBtns[index].transform.localPosition;
            }
        }
        // Runs only after all badge labels are found; the default flag 0 refreshes all three
        // badges.
        UpdateBuddle();
    }

    /// <summary>
    /// 刷新活动气泡
    /// </summary>
    public static void ChangeBuddleByFlag(int flag = 0)
    {
        // Does nothing when no panel exists, so callers need not check first.
        if (null != self)
        {
            self.UpdateBuddle(flag);
        }
    }

    /// <summary>
    /// 今日已经签到
    /// </summary>
    /// <param name="isSign"></param>
    public static void SignToday(bool isSign)
    {
        // Needs an open panel, because self is read without a null check.
        if (self.activeUI)
        {
            self.activeUI.isSignToday = isSign;
        }
    }
    /// <summary>
    /// 刷新活动气泡
    /// </summary>
    private void UpdateBuddle(int flag = 0)
    {
        // flag selects the badge to refresh: 0 refreshes all, 1 sign-in, 2 activeness, 3
        // experience, and any other value changes nothing. Each badge uses the count for its own
        // type number. For example, flag 2 with a count of 3 shows the activeness badge reading 3,
        // and a count of 0 hides it.
        int buddlesAmount = 0;
        if (flag == 0 || flag == 1)
        {
            buddlesAmount = 0; //签到
            buddlesAmount = GameData.mainRole.AssistantInstance.GetAssistantBuddlesAmount(1);
            if (buddlesAmount > 0)
            {
                signBuddleLab.gameObject.transform.parent.gameObject.SetActive(true);
                signBuddleLab.text = buddlesAmount.ToString();
            }
            else
            {
                signBuddleLab.gameObject.transform.parent.gameObject.SetActive(false);
            }
        }

        if (flag == 0 || flag == 2)
        {
            ///活动领取
            buddlesAmount = 0;
            buddlesAmount = GameData.mainRole.AssistantInstance.GetAssistantBuddlesAmount(2);
            if (buddlesAmount > 0)
            {
                activeBuddleLab.gameObject.transform.parent.gameObject.SetActive(true);
                activeBuddleLab.text = buddlesAmount.ToString();
            }
            else
            {
                activeBuddleLab.gameObject.transform.parent.gameObject.SetActive(false);
            }
        }

        if (flag == 0 || flag == 3)
        {
            ///新手体验
            buddlesAmount = 0;
            buddlesAmount = GameData.mainRole.AssistantInstance.GetAssistantBuddlesAmount(3);
            if (buddlesAmount > 0)
            {
                experienceBuddleLab.gameObject.transform.parent.gameObject.SetActive(true);
                experienceBuddleLab.text = buddlesAmount.ToString();
            }
            else
            {
                experienceBuddleLab.gameObject.transform.parent.gameObject.SetActive(false);
            }
        }
    }

    void Update()
    {
        // 跨天重刷数据
        if (curDay != GameData.GetServerDateTime().Day)
        {
            curDay = GameData.GetServerDateTime().Day;
        }
    }

    public bool OnMyPress(GameObject obj)
    {
        // Presses are never consumed.
        return false;
    }

    public bool OnMyClick(GameObject obj)
    {
        // While a network request is waiting for its result, clicks are reported as unhandled and
        // change nothing.
        if (GameData.httpSender.NetNeedWaitResult())
        {
            return false;
        }

        if (obj.name.Equals("Button-Close"))
        {
            DestroyUI();
            return true;
        }

        if (obj.name.StartsWith("Button-Selection-"))
        {
            // The tab number comes from the button name, for example Button-Selection-1003 gives
            // 1003. The same number is used as the function module id. A locked module shows an
            // alert instead of switching tabs. An unknown id does nothing, but the click still
            // counts as handled.
            int temp = Tools.str2int(obj.name.Replace("Button-Selection-", string.Empty));

            FunctionModule sm = FunctionModule.GetFunctionModuleByNum(temp);
            if (sm != null)
            {
                if (sm.IsOpen)
                {
                    ChangeButtons(temp);
                }
                else
                {
                    UI_Alert.ShowAlert(string.Format("{0} {1}", sm.FmName, sm.GetOpenConditionDesc()), 1);
                }
            }

            return true;
        }



        //屌丝小助手子视图
        if (signUI.gameObject.activeSelf)
        {
            signUI.OnMyClick(obj);
            return true;
        }
        else if (activeUI.gameObject.activeSelf)
        {
            activeUI.OnMyClick(obj);
            return true;
        }
        else if (experienceUI.gameObject.activeSelf)
        {
            experienceUI.OnMyClick(obj);
            return true;
        }
        else if (tipsUI.gameObject.activeSelf)
        {

            tipsUI.OnMyClick(obj);
            return true;
        }
        else if (favorUI.gameObject.activeSelf)
        {

            favorUI.OnMyClick(obj);
            return true;
        }

        // No child view is active, so the click is left unhandled.
        return false;
    }

    private void ChangeButtons(int select)
    {
        // Every tab whose name ends with select has its container shown, and every other container
        // is hidden. bottomTexture is hidden only for StateFavor, and ChangeTitle highlights the
        // matched index.
        for (int index = 0; index < childViewContainers.Length; index++)
        {
            if (_titleBtns[index].name.EndsWith(select.ToString()))
            {
                childViewContainers[index].SetActive(true);
                this.currentViewState = (ViewState)select;

                /// 如果反馈页面，隐藏背景
				if (this.currentViewState == ViewState.StateFavor)
				{
					this.bottomTexture.SetActive(false);
				}
				else
				{
					this.bottomTexture.SetActive(true);
				}

				ChangeTitle(_titleBtns, index);
            }
            else
            {
                childViewContainers[index].SetActive(false);
            }
        }
    }

    /// <summary>
    /// The tab at select gets a 0.9 label scale, black text and effect colors, and sprite
    /// menubg_pub03. Every other tab gets a 0.7 scale, gray colors and menubg_pub04. If select is
    /// out of range, every tab gets the unselected style. A null array returns at once.
    /// </summary>
    public static void ChangeTitle(GameObject[] titles, int select)
    {
        if (titles == null)
        {
            return;
        }
        GameObject btn = null;
        UILabel _txtLab = null;
        UIButton _titleBtn = null;
        for (int index = 0; index < titles.Length; index++)
        {
            // Both components are cleared on each pass, so the previous tab's components are never
            // reused.
            btn = titles[index];_titleBtn = null; _txtLab = null;
            _titleBtn = btn.GetComponent<UIButton>();
            // Unity's bool conversion also skips entries whose object has been destroyed.
            if (btn)
            {
                _txtLab = btn.transform.FindChild("Label").GetComponent<UILabel>();
            }
            else
            {
                continue;
            }
            // Tabs lacking either a UIButton or a Label child with a UILabel are left as they are.
            if (_txtLab && _titleBtn)
            {
                if (index == select)
                {
                    _txtLab.gameObject.transform.localScale = new Vector3(0.9f, 0.9f, 1);
                    _txtLab.color = new Color(0, 0, 0);
                    _txtLab.effectColor = new Color(0, 0, 0);
                    _titleBtn.normalSprite = "menubg_pub03";
                }
                else
                {
                    _titleBtn.normalSprite = "menubg_pub04";
                    _txtLab.gameObject.transform.localScale = new Vector3(0.7f, 0.7f, 1);
                    _txtLab.color = new Color(0x3c / 255.0f, 0x3c / 255.0f, 0x3c / 255.0f);
                    _txtLab.effectColor = new Color(0x3c / 255.0f, 0x3c / 255.0f, 0x3c / 255.0f);
                }
            }
        }
    }
    ///  获得文字描述
    public static string GetAwardStrByData(int[] data)
    {
        // data[0] is the award type. Type 1 names an item from goods type data[1] and number
        // data[2], with count data[3]. Types 2–8 scale with role level as data[1] +
        // (Lv−1)·data[2]; for example, {2,100,10} at Lv 5 gives 100+4·10 = 140, written as 金币 x
        // 140. Type 9 names a pet. Types 10 and 11 use data[1] as is. Null data or an unknown type
        // gives an empty string.
        StringBuilder strAward = new StringBuilder();
        if (data != null)
        {
            switch (data[0])
            {
                case 1:
                    strAward.AppendFormat("{0} x {1}", Item.GetItemName((Goods.GOODS_TYPE)data[1], data[2]), data[3]);
                    break;
                case 2://Function_Common.FCT_ID.COIN
                    strAward.AppendFormat("金币 x {0}", data[1] + (GameData.mainRole.Lv - 1) * data[2]);
                    break;
                case 3://Function_Common.FCT_ID.DIAMOND_BIND
                    strAward.AppendFormat("绑钻 x {0}", data[1] + (GameData.mainRole.Lv - 1) * data[2]);
                    break;
                case 4://Function_Common.FCT_ID.DIAMOND
                    strAward.AppendFormat("钻石 x {0}", data[1] + (GameData.mainRole.Lv - 1) * data[2]);
                    break;
                case 5://Function_Common.FCT_ID.POWER
                    strAward.AppendFormat("体力 x {0}", data[1] + (GameData.mainRole.Lv - 1) * data[2]);
                    break;
                case 6://Function_Common.FCT_ID.TIRED
                    strAward.AppendFormat("疲劳度 x {0}", data[1] + (GameData.mainRole.Lv - 1) * data[2]);
                    break;
                case 7://Function_Common.FCT_ID.EXP
                    strAward.AppendFormat("经验 x {0}", data[1] + (GameData.mainRole.Lv - 1) * data[2]);
                    break;
                case 8://Function_Common.FCT_ID.PET_EXP
                    strAward.AppendFormat("宠物经验 x {0}", data[1] + (GameData.mainRole.Lv - 1) * data[2]);
                    break;
                case 9://Function_Common.FCT_ID.PET
                    strAward.AppendFormat("{0} x 1", Pet.GetPetNameByNumber(data[1]));
                    break;
                case 10://Function_Common.FCT_ID.LINGQI
                    strAward.AppendFormat("灵气 x {0}", data[1]);
                    break;
                case 11:
                    strAward.AppendFormat("怪物水晶 x {0}", data[1]);
                    break;
                default:
                    break;
            }
        }
        return strAward.ToString();
    }

    /// <summary>
    /// 更新虚拟奖励展示
    /// </summary>
    public static void UpdateVirtualAward(GameObject awardObj, object[] awardData)
    {
        // Only awardData[1] (label text) and awardData[3] (sprite name) are read, and both are
        // cast to string.
        if (awardObj != null && awardData != null && awardData.Length > 0)
        {
            GameObject spriteIcon = Tools.findObjInChild(awardObj, "Sprite");
            GameObject labelDesc = Tools.findObjInChild(awardObj, "Label");

            string str = string.Empty;
            Tools.setSpriteContent(spriteIcon, (string)awardData[3], false);
            Tools.setLabelText(labelDesc, (string)awardData[1]);

            awardObj.SetActive(true);
        }
    }

    public static void UpdateEntitylAward(GameObject awardObj, object[] awardData)
    {
        if (awardObj != null && awardData != null && awardData.Length > 0)
        {
            GameObject labelDesc = Tools.findObjInChild(awardObj, "Label");

            string str = string.Empty;
            // awardData[0] selects how awardData[1] is cast: 2 as Item, 3 as Equip, 4 as Pet. Any
            // other kind leaves the label empty, but the object is still shown.
            switch ((int)awardData[0])
            {
                case 2:
                    str = string.Format("{0} x 1", ((Item)awardData[1]).GoodsName);
                    break;
                case 3:
                    str = string.Format("{0} x 1", ((Equip)awardData[1]).GoodsName);
                    break;
                case 4:
                    str = string.Format("{0} x 1", ((Pet)awardData[1]).Name);
                    break;
            }

            Tools.setLabelText(labelDesc, str);
            awardObj.SetActive(true);
        }
    }

    /// <summary>
    /// 更新奖励展示
    /// </summary>
    public static void UpdateAwardCell(GameObject awardObj, object[] awardData)
    {
        if (awardObj != null && awardData != null && awardData.Length > 0)
        {
            GameObject objEntityParent = Tools.findObjInChild(awardObj, "Child-Entity");
            GameObject objVirtualParent = Tools.findObjInChild(awardObj, "Child-Virtual");

            // Kind 1 fills the Child-Virtual child and every other kind fills Child-Entity. Only
            // the chosen child is activated here; the other keeps its current state.
            if ((int)awardData[0] == 1)// 虚拟奖励
            {
                UpdateVirtualAward(objVirtualParent, awardData);
            }
            else
            {
                UpdateEntitylAward(objEntityParent, awardData);
            }
            awardObj.SetActive(true);
        }
    }

    public static string GetAwardDescForEntityGoods(int[] data)
    {
        StringBuilder strTemp = new StringBuilder();
        // Only data[0] == 1 is handled, with data[1] as the goods type and data[2] as the goods
        // number. Types 8 and 14 put the quality color for data[3] before an equipment name (8) or
        // a pet equipment name (14). Type 10 integer-divides data[3] by 24, so 72 shows as 3天 and
        // 30 as 1天. The listed material types give placeholder text, and any other type gives an
        // empty string.
        if (data != null && data[0] == 1)
        {
            switch (data[1])
            {
                case 1://Goods_Control.GoodsType.GTYPE_MATERIAL
                case 2://Goods_Control.GoodsType.GTYPE_EQUIP_COMBINE_STONE
                case 3://Goods_Control.GoodsType.GTYPE_DANDIAN_PIECE
                case 4://Goods_Control.GoodsType.GTYPE_MAIL
                case 5://Goods_Control.GoodsType.GTYPE_SKILL_EXP
                case 6://Goods_Control.GoodsType.GTYPE_DANDIAN_STONE
                case 7://Goods_Control.GoodsType.GTYPE_ROLE_EQUIP_QUALITY_UP
                case 9://Goods_Control.GoodsType.GTYPE_PARTNER_EQUIP_QUALITY_UP
                case 11://Goods_Control.GoodsType.GTYPE_STRENGTH_STONE
                case 13://Goods_Control.GoodsType.GTYPE_WING_EXP
                    strTemp.AppendFormat("类型{0}物品{1}描述暂缺", data[1], data[2]);
                    break;
                case 8:
                case 14:
                    strTemp.AppendFormat("{0}{1} x 1", Equip_Com.GetColorByQualNum(data[3]), data[1] == 8 ? Equip_Com.GetNameByNumber(data[2]) : Pet_Equip.GetPetEquipNameByNum(data[2]));
                    break;
                case 10://Goods_Control.GoodsType.GTYPE_ONE_TIME_EQUIP
                    strTemp.AppendFormat("{0} x {1}天", Equip.GetNameByNumer(data[2], (Goods.GOODS_TYPE)data[1]), (data[3] / 24));
                    break;
                default:
                    break;
            }
        }
        return strTemp.ToString();
    }
    
    ///获取是否有奖励(日常工作)
    public static int RefreshHaveOp()
    {
        // Returns 0 when no role or assistant data is loaded; otherwise returns the badge count
        // for type 0.
        if (GameData.mainRole != null && GameData.mainRole.AssistantInstance != null)
        {
            return GameData.mainRole.AssistantInstance.GetAssistantBuddlesAmount(0);
        }
        return 0;
    }
}
