/*
 * Shows the family liveness panel: a scrolling list of activities with progress, and a bar of
 * reward chests with a paged detail view of one chest's rewards. The list comes from Family.dcLld,
 * filtered by family level. The chests come from Family.dcLrd for the family level capped at 9.
 * Awake resolves every widget and sets the static self, Start builds both parts once, and page
 * changes rerender the reward detail. The receive button sends request 1801; its reply marks the
 * shown chest as claimed and applies the returned goods. A nested push listener adds pushed
 * amounts to the family's total liveness.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TinyJSON;
using Sdk;

public class FamilyLivenessUI : FamilyState
    , NetListener, NetListenerEx, TouchListener
{
    /// <summary>
    /// Prefix for the log line written when the claim request is sent.
    /// </summary>
    private const string TAG = "FamilyLivenessUI：";

    /// <summary>
    /// Set at the end of Awake and cleared in DestroyUI; OpenUI checks it to choose between
    /// instantiating the prefab and reactivating the existing panel.
    /// </summary>
    private static FamilyLivenessUI self;
    //===================================
    // Prefabs
    //===================================
    private GameObject _objActClone;
    private GameObject _objActParent;

    /// <summary>
    /// Each clone is a template found under the "Clone" node in Awake; NGUITools.AddChild copies it
    /// under the matching parent for every row or chest.
    /// </summary>
    private GameObject _objChestClone;
    private GameObject _objChestParent;
    
    private GameObject _objItemClone;
    private GameObject _objItemParent;
    
    //===================================
    // Panel-Left
    //===================================
    private UISprite _spLivenessBg;
    /// <summary>
    /// The background gets 55 pixels per chest, and the bar is sized to the share of the last
    /// chest's threshold the family has reached.
    /// </summary>
    private UISprite _spLivenessBar;

    private UIScrollView _scv;
    //===================================
    // Panel-Right
    //===================================
    private UILabel _lbLiveness;

    private UILabel _lbMoneyReward;
    private GameObject _objMoneyReward;
    private UILabel _lbMeritReward;
    private GameObject _objMeritReward;

    private GameObject _objBtnClose;
    private GameObject _objBtnReceive;
    private UILabel _lbHaveReceived;
    
    private PageControl _pageControl;
    //===================================
    // Private data members
    //===================================
    int familyLv;

    /// <summary>
    /// Four local positions: the first two are handed out in order to money and merit, whichever
    /// appears first in the reward list; the last two belong to item slots 2 and 3.
    /// </summary>
    Vector3[] _rewardPos;
    /// <summary>
    /// Nodes Reward1..Reward4: index 0 shows money, 1 merit, 2 and 3 the two item rewards.
    /// </summary>
    Transform[] _tsRewardPos = new Transform[4];
    //===================================
    // Item reward icon
    //===================================
    ItemReward[] _itemReward = new ItemReward[] { new ItemReward(), new ItemReward() };

    /// <summary>
    /// Wraps one activity row; each setter writes to its widget only when the value actually
    /// changes and the widget is present.
    /// </summary>
    class ActivityElement
    {
        #region Members
        public UILabel lbActVaule;
        public UILabel lbActDesc;
        public UISprite spActCompleted;

        int actID;
        /// <summary>
        /// Starts at -1, so the first assignment of any other value, including 0, writes the label.
        /// </summary>
        int actAward = -1;
        string actDesc = string.Empty;
        bool actCompleted;
        #endregion

        #region Properties
        public int ID
        {
            set { actID = value; }
            get { return actID; }
        }
        public int ActValue
        {
            set
            {
                if(actAward != value)
                {
                    actAward = value;
                    if(lbActVaule)
                        lbActVaule.text = "个人活跃度+" + value;
                }

            }
            get { return actAward; }
        }
        public string ActDesc
        {
            set
            {
                if(!actDesc.Equals(value))
                {
                    actDesc = value;
                    if(lbActDesc)
                        lbActDesc.text = value;
                }
            }
            get { return actDesc; }
        }
        public bool ActCompleted
        {
            set
            {
                if(actCompleted != value)
                {
                    actCompleted = value;
                    if(spActCompleted)
                    {
                        spActCompleted.spriteName = value ? "menubg_slot11" : "menubg_slot07";
                    }
                }
            }
            get { return actCompleted; }
        }

        #endregion
    }
    List<ActivityElement> _listActivity = new List<ActivityElement>();

    /// <summary>
    /// One chest on the liveness bar. State 0 is not yet reached, 1 is claimable and 2 is claimed.
    /// IsBigger switches to the larger "b" icon variants and moves and scales the labels.
    /// </summary>
    class ActivityChest
    {
        #region Members
        public Transform transPos;

        int chestID;

        /// <summary>
        /// Starts at -1 so the first assignment of 0, 1 or 2 always applies its icon and text;
        /// values outside 0-2 are stored but change nothing on screen.
        /// </summary>
        int chestState = -1;
        public UILabel lbChestState;
        public UISprite spChestState;

        int chestAct;
        public UILabel lbChestAct;

        bool isBigger;
        #endregion

        #region Properties
        public Vector3 Pos
        {
            set { transPos.localPosition = value; }
            get { return transPos.localPosition; }
        }
        public int ID
        {
            set { chestID = value; }
            get { return chestID; }
        }
        public int ChestState
        {
            set
            {
                if(chestState == value)
                {
                    return;
                }
                chestState = value;
                // Uses the current IsBigger. InitLivenessReward assigns IsBigger right after the
                // state, and that assignment picks the icon again.
                if (chestState == 0)
                {
                    if (lbChestState) lbChestState.text = string.Empty;
                    ChangeIcon("icon3217" + (IsBigger ? "b" : string.Empty));
                }
                else if (chestState == 1)
                {
                    if (lbChestState) lbChestState.text = "[00ff00]可领取[-]";
                    ChangeIcon("icon3218" + (IsBigger ? "b" : string.Empty));
                }
                else if (chestState == 2)
                {
                    if (lbChestState) lbChestState.text = "[f6e022]已领取[-]";
                    ChangeIcon("icon3219" + (IsBigger ? "b" : string.Empty));
                }
            }
            get { return chestState; }

        }
        public int ChestAct
        {
            set 
            {
                if (chestAct != value)
                {
                    chestAct = value;
                    if (lbChestAct) lbChestAct.text = value + string.Empty;
                }
            }
            get { return chestAct; }
        }

        public bool IsBigger
        {
            set
            {
                // This setter has no change check, so every assignment re-applies the icon, label
                // positions and scales. The state label is only moved when the state is not 0,
                // since its text is empty in that case.
                isBigger = value;
                if(isBigger)
                {
                    ChangeIcon(chestState == 1 ? "icon3218b" : chestState == 2 ? "icon3219b" : "icon3217b");

                    if (lbChestState && ChestState != 0)
                    {
                        lbChestState.transform.localPosition = Sdk.Tools.GetVector3(0f, -30f, 0f);
                        lbChestState.transform.localScale = Sdk.Tools.GetVector3(0.8f, 0.8f, 1f);
                    }
                    if (lbChestAct)
                    {
                        lbChestAct.transform.localPosition = Sdk.Tools.GetVector3(0f, 28f, 0f);
                        lbChestAct.transform.localScale = Sdk.Tools.GetVector3(0.8f, 0.8f, 1f);
                        // Replaces the plain number written by the ChestAct setter with a coloured
                        // one; a later ChestAct change would drop this colour markup again.
                        lbChestAct.text = "[f6e022]" + ChestAct + "[-]";
                    }
                }
                else
                {
                    ChangeIcon(chestState == 1 ? "icon3218" : chestState == 2 ? "icon3219" : "icon3217");

                    if (lbChestState && ChestState != 0)
                    {
                        lbChestState.transform.localPosition = Sdk.Tools.GetVector3(0f, -25f, 0f);
                        lbChestState.transform.localScale = Sdk.Tools.GetVector3(0.7f, 0.7f, 1f);
                    }
                    if (lbChestAct)
                    {
                        lbChestAct.transform.localPosition = Sdk.Tools.GetVector3(0f, 25f, 0f);
                        lbChestAct.transform.localScale = Sdk.Tools.GetVector3(0.7f, 0.7f, 1f);
                        lbChestAct.text = "[ffffff]" + ChestAct + "[-]";
                    }
                }
            }
            get { return isBigger; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// MakePixelPerfect resizes the sprite to its atlas size, so the larger and normal variants
        /// each show at their own dimensions.
        /// </summary>
        void ChangeIcon(string strIconName)
        {
            if(spChestState)
            {
                spChestState.spriteName = strIconName;
                spChestState.MakePixelPerfect();
            }
        }
        #endregion
    }
    List<ActivityChest> _listChest = new List<ActivityChest>();

    /// <summary>
    /// One of the two item reward slots; unlike the other wrappers, its setters always write, with
    /// no change check, and ItemIcon needs itemIcon assigned first.
    /// </summary>
    class ItemReward
    {
        private string strName = string.Empty;
        private int itemNum;
        public UITexture itemIcon;
        public UILabel lbItemName;
        public UILabel lbItemCount;


        public string ItemName
        {
            set
            {
                strName = value;
                if(lbItemName)
                {
                    lbItemName.text = strName;
                }
            }
            get { return strName; }
        }
        public int ItemNum
        {
            set
            {
                itemNum = value;
                if(lbItemCount)
                {
                    lbItemCount.text = "x" + itemNum;
                }
            }
            get { return itemNum; }
        }
        public Texture ItemIcon
        {
            set { itemIcon.mainTexture = value; }
            get { return itemIcon.mainTexture; }
        }
    }

    #region External

    /// <summary>
    /// Returns null while no panel exists or after DestroyUI.
    /// </summary>
    public static FamilyLivenessUI GetInstance()
    {
        return self;
    }

    /// <summary>
    /// When no instance exists, MakeUI creates the prefab, and its Awake assigns self during
    /// instantiation, before UISet receives it. A reactivated panel does not run Start again, so
    /// its lists keep the data from when it was built.
    /// </summary>
    public static UI OpenUI(int id, UI preUI = null, object objEx = null)
    {
        if(!self)
        {
            GameObject obj_ui = UIManager.MakeUI("UI/Prefabs/Panel-FamilyLivenessUI", GameRoot.root_AllUI);
            obj_ui.name = "Panel-FamilyLivenessUI";
        }
        else
        {
            self.gameObject.SetActive(true);
        }

        UIManager.UISet(id, self, preUI);

        return self;
    }

    /// <summary>
    /// A non-null message from CheckMouldIsOpen(3) is returned as is; a null result becomes an
    /// empty string.
    /// </summary>
    public static string IsAllowOpenUI(int id, object objEx)
    {
        //检测是否已经开放族营
        string strRet = GameData.mainRole.Family.CheckMouldIsOpen(3);
        if (strRet != null)
        {
            return strRet;
        }
        return string.Empty;
    }

    /// <summary>
    /// Clearing self makes the next OpenUI build a fresh panel.
    /// </summary>
    public override void DestroyUI()
    {
        base.DestroyUI();		
        self = null;
    }

    #endregion

    #region MonoBehaviour

    // Use this for initialization
    void Awake()
    {
        GameObject objTemp = null;

        // All widget references are resolved here by child name, so Start, the page callbacks and
        // the click handler can use them directly; a renamed node would fail here.
        objTemp = Sdk.Tools.findObjInChild(gameObject, "Clone");
        _objItemClone = Sdk.Tools.findObjInChild(objTemp, "Item");
        _objChestClone = Sdk.Tools.findObjInChild(objTemp, "Chest");
        _objActClone = Sdk.Tools.findObjInChild(objTemp, "Activity");

        objTemp = Sdk.Tools.findObjInChild(gameObject, "Panel-Left");
        objTemp = Sdk.Tools.findObjInChild(objTemp, "ActivityList");
        _scv = objTemp.GetComponent<UIScrollView>();
        _objActParent = Sdk.Tools.findObjInChild(objTemp, "Grid");

        objTemp = Sdk.Tools.findObjInChild(gameObject, "Panel-Right");
        _objBtnClose = Sdk.Tools.findObjInChild(objTemp, "Btn-close");
        // Both page directions just rerender the detail for the page control's CurrentPage.
        _pageControl = Sdk.Tools.findObjInChild(objTemp, "PageControl").GetComponent<PageControl>();
        _pageControl.pageUp = PageUp;
        _pageControl.pageDown = PageDown;

        objTemp = Sdk.Tools.findObjInChild(objTemp, "Content");
        // Reward nodes are named from 1, so i = 0 finds "Reward1".
        for(int i = 0; i < 4; ++i)
        {
            _tsRewardPos[i] = Sdk.Tools.findObjInChild(objTemp, "Reward" + (i + 1)).transform;
        }
        _lbMoneyReward = _tsRewardPos[0].GetComponentInChildren<UILabel>();
        _lbMeritReward = _tsRewardPos[1].GetComponentInChildren<UILabel>();

        _itemReward[0].lbItemName = Sdk.Tools.findObjInChild(_tsRewardPos[2].gameObject, "Lab-name").GetComponent<UILabel>();
        _itemReward[0].lbItemCount = Sdk.Tools.findObjInChild(_tsRewardPos[2].gameObject, "Lab-count").GetComponent<UILabel>();
        _itemReward[0].itemIcon = Sdk.Tools.findObjInChild(_tsRewardPos[2].gameObject, "Spr-icon").GetComponent<UITexture>();

        _itemReward[1].lbItemName = Sdk.Tools.findObjInChild(_tsRewardPos[3].gameObject, "Lab-name").GetComponent<UILabel>();
        _itemReward[1].lbItemCount = Sdk.Tools.findObjInChild(_tsRewardPos[3].gameObject, "Lab-count").GetComponent<UILabel>();
        _itemReward[1].itemIcon = Sdk.Tools.findObjInChild(_tsRewardPos[3].gameObject, "Spr-icon").GetComponent<UITexture>();

        _lbLiveness = Sdk.Tools.findObjInChild(objTemp, "Lab-liveness").GetComponent<UILabel>();
        _spLivenessBar = Sdk.Tools.findObjInChild(objTemp, "Spr-livenessbar").GetComponent<UISprite>();
        _spLivenessBg = Sdk.Tools.findObjInChild(objTemp, "Spr-livenessbg").GetComponent<UISprite>();

        _objChestParent = Sdk.Tools.findObjInChild(objTemp, "Chests");
        _objItemParent = Sdk.Tools.findObjInChild(objTemp, "Items");

        _objBtnReceive = Sdk.Tools.findObjInChild(objTemp, "Btn-receive");
        _lbHaveReceived = Sdk.Tools.findObjInChild(objTemp, "Tip-havereceived").GetComponent<UILabel>();
        // Hidden until a claimed chest is shown.
        _lbHaveReceived.enabled = false;
        // Money and merit take the first two positions; the other two are fixed spots for item
        // slots 2 and 3.
        _rewardPos = new Vector3[] 
        { 
            Sdk.Tools.GetVector3(-65f, 7f, 0f), Sdk.Tools.GetVector3(-65f, -32f, 0f),
            Sdk.Tools.GetVector3(-105f, -35f, 0f), Sdk.Tools.GetVector3(-10f, -35f, 0f)
        };


        self = this;
    }

    void Start()
    {
        // The reward part ends by calling SetRewardDetail for page 1, so the detail view is ready
        // after Start.
        InitLivenessList();
        InitLivenessReward();
        StartCoroutine("DoRefresh");
    }

    /// <summary>
    /// Waits until the end of the frame so the grid rows added in Start are laid out before the
    /// scroll view resets to its top.
    /// </summary>
    IEnumerator DoRefresh()
    {
        yield return new WaitForEndOfFrame();
        _scv.ResetPosition();
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Hides all four slots so that SetRewardDetail shows only those the current page uses.
    /// </summary>
    void ShowReward(bool bShow)
    {
        for (int i = 0; i < _tsRewardPos.Length; i++)
        {
            _tsRewardPos[i].gameObject.SetActive(bShow);
        }
    }

    void InitLivenessList()
    {
        foreach (int key in Family.dcLld.Keys)
        {
            Family.LivenessListData dcLD = Family.dcLld[key];

            // Activities whose opening level is above the family level get no row.
            if (FamilyState.s_family.LV < dcLD.iOpenLv)
            {
                continue;
            }

            GameObject objTemp = NGUITools.AddChild(_objActParent, _objActClone);
            // Zero-padded names: id 3 becomes "03" and id 12 stays "12".
            objTemp.name = dcLD.id.ToString().PadLeft(2, '0');

            objTemp = Sdk.Tools.findObjInChild(objTemp, "Content");

            ActivityElement activity = new ActivityElement();
            activity.spActCompleted = Sdk.Tools.findObjInChild(objTemp, "Spr-select").GetComponent<UISprite>();
            activity.lbActVaule = Sdk.Tools.findObjInChild(objTemp, "Lab-activity").GetComponent<UILabel>();
            activity.lbActDesc = Sdk.Tools.findObjInChild(objTemp, "Lab-desc").GetComponent<UILabel>();

            activity.ID = dcLD.id;
            activity.ActValue = dcLD.iLiveness;

            int iCount = GameData.mainRole.GetCurScheduleByID(activity.ID);
            // 离上次登陆过去的时间   因为每60秒增加一次
            if (dcLD.id == 2)
            {
                // For activity 2 only, whole minutes since app start are added: 185.7 s casts to
                // 185, and 185 / 60 gives 3. The sum is capped at iMax.
                iCount += (int)Time.realtimeSinceStartup / 60;
                if (iCount > dcLD.iMax)
                {
                    iCount = dcLD.iMax;
                }
            }

            // For example, "3/5", inserted where the description holds "(1)": red while
            // incomplete, green once the count reaches iMax.
            string strSched = iCount + "/" + dcLD.iMax;
            activity.ActCompleted = (iCount >= dcLD.iMax);

            if (!activity.ActCompleted)
            {
                activity.ActDesc = dcLD.strDesc.Replace("(1)", "[ff0000]" + strSched + "[-]");
            }
            else
            {
                activity.ActDesc = dcLD.strDesc.Replace("(1)", "[00ff00]" + strSched + "[-]");
            }

            _listActivity.Add(activity);
        }

        // Lays out the rows just added to the grid.
        _objActParent.GetComponent<UIGrid>().Reposition();

    }

    void InitLivenessReward()
    {
        // Level is capped at 9, so level 12 uses the level-9 tiers. With no entry, the method
        // returns before any chest, page count or detail is set up.
        familyLv = FamilyState.s_family.LV <= 9 ? FamilyState.s_family.LV : 9;
        if (!Family.dcLrd.ContainsKey(familyLv))
        {
            return;
        }

        List<Family.LivenessRewardData> LivenessRewardDataList = Family.dcLrd[familyLv];

        int iSpacing = 55;
        int iMaxWidth = iSpacing - 5;
        if (LivenessRewardDataList.Count > 0)
        {
            // With 5 chests, the background is 275 wide and the bar can reach 270. A total of 150
            // against a last threshold of 300 gives 0.5, so the bar is 135 wide. Clamp01 stops the
            // ratio at 1, and a bar of 5 pixels or less is hidden.
            _spLivenessBg.width = iSpacing * LivenessRewardDataList.Count;
            iMaxWidth = _spLivenessBg.width - 5;

            float fPercent = Mathf.Clamp01((float)FamilyState.s_family.TotalFamilyLiveness / (float)LivenessRewardDataList[LivenessRewardDataList.Count - 1].needLiveness);
            if (iMaxWidth * fPercent > 5)
            {
                _spLivenessBar.enabled = true;
                _spLivenessBar.width = (int)(iMaxWidth * fPercent);
            }
            else
            {
                _spLivenessBar.enabled = false;
            }
        }

        for (int i = 0; i < LivenessRewardDataList.Count; ++i)
        {
            GameObject objTemp = NGUITools.AddChild(_objChestParent, _objChestClone);
            objTemp.name = i.ToString().PadLeft(2, '0');

            ActivityChest chest = new ActivityChest();
            chest.transPos = objTemp.transform;
            chest.ID = i;
            chest.lbChestAct = Sdk.Tools.findObjInChild(objTemp, "Lab-liveness").GetComponent<UILabel>();
            chest.lbChestState = Sdk.Tools.findObjInChild(objTemp, "Lab-tip").GetComponent<UILabel>();
            chest.spChestState = Sdk.Tools.findObjInChild(objTemp, "Spr-chest").GetComponent<UISprite>();

            chest.ChestAct = LivenessRewardDataList[i].needLiveness;
            // A chest is claimable once the total reaches its threshold, and claimed if the role
            // already received that tier index.
            if (FamilyState.s_family.TotalFamilyLiveness < chest.ChestAct)
            {
                chest.ChestState = 0;
                _objBtnReceive.GetComponent<UIImageButton>().enabled = false;
            }
            else
            {
                if (GameData.mainRole.CheckHadReveived(i))
                {
                    _lbHaveReceived.enabled = true;
                    chest.ChestState = 2;
                }
                else
                {
                    chest.ChestState = 1;
                }
            }
            // Set after the state so the labels get their normal layout; only the last tier is
            // then switched to the larger look.
            chest.IsBigger = false;
            // x = -175 + 55 * (i + 1): the first chest sits at -120 and the fifth at 100.
            chest.Pos = Sdk.Tools.GetVector3(-175 + iSpacing * (i + 1), 0f, 0f);
            if (i == LivenessRewardDataList.Count - 1) chest.IsBigger = true;

            _listChest.Add(chest);
        }

        // One page per tier, starting on the first.
        if(_pageControl)
        {
            _pageControl.TotalPage = LivenessRewardDataList.Count;
            _pageControl.CurrentPage = 1;
        }
        SetRewardDetail();
    }

    void SetRewardDetail()
    {
        ShowReward(false);

        if (_pageControl == null)
        {
            Debug.LogError("Lost _pageControl component!!");
            return ;
        }

        // Reads dcLrd[familyLv] directly, so it relies on InitLivenessReward having passed its
        // ContainsKey check before any page is shown.
        List<Family.LivenessRewardData> LivenessRewardDataList = Family.dcLrd[familyLv];

        // Pages count from 1, tiers from 0.
        int i = _pageControl.CurrentPage - 1;
        _lbLiveness.text = LivenessRewardDataList[i].needLiveness + string.Empty;
        ChangeReceiveBtnState(LivenessRewardDataList[i].needLiveness, i);

        int iRewardCount = LivenessRewardDataList[i].reward.Count;
        // Outside one to four rewards, the error is logged and every reward slot stays hidden; the
        // liveness label and button were already updated.
        if (iRewardCount < 1 || iRewardCount > 4)
        {
            Debug.LogError("iRewardCount = " + iRewardCount + " -- 越界，奖励最多只有四个，最少一个！");
            return;
        }
        // iPos counts money and merit placements; iIndex counts items shown and picks the
        // ItemReward, and iIndex_item is the matching slot from 2 on.
        int iIndex = 0;
        int iIndex_item = 2;
        int iPos = 0;
        for (int j = 0; j < iRewardCount; ++j)
        {
            // Money takes the next free position: if merit is listed first, merit gets (-65, 7)
            // and money gets (-65, -32).
            if (LivenessRewardDataList[i].reward[j].money)
            {
                _tsRewardPos[0].gameObject.SetActive(true);
                _tsRewardPos[0].localPosition = _rewardPos[iPos];
                ++iPos;

                _lbMoneyReward.text = LivenessRewardDataList[i].reward[j].count + string.Empty;
            }
            else if (LivenessRewardDataList[i].reward[j].merit)
            {
                _tsRewardPos[1].gameObject.SetActive(true);
                _tsRewardPos[1].localPosition = _rewardPos[iPos];
                ++iPos;

                _lbMeritReward.text = LivenessRewardDataList[i].reward[j].count + string.Empty;
            }
            else
            {
                // The reward's type and number select the item; property 2 gives its display name
                // and property 1 the resource path of its icon.
                Goods.GOODS_TYPE eType = (Goods.GOODS_TYPE)LivenessRewardDataList[i].reward[j].type;
                Debug.Log("ItemName = " + Item.SpecificProperty_forType(eType, LivenessRewardDataList[i].reward[j].number, 2) +
                    " -- Path = " + Item.SpecificProperty_forType(eType, LivenessRewardDataList[i].reward[j].number, 1));
                _itemReward[iIndex].ItemName =  Item.SpecificProperty_forType(eType, LivenessRewardDataList[i].reward[j].number, 2);
                _itemReward[iIndex].ItemNum = LivenessRewardDataList[i].reward[j].count;

                Texture texture = Sdk.Tools.Load(Item.SpecificProperty_forType(eType, LivenessRewardDataList[i].reward[j].number, 1), null) as Texture;
                _itemReward[iIndex].ItemIcon = texture;

                _tsRewardPos[iIndex_item].gameObject.SetActive(true);
                _tsRewardPos[iIndex_item].localPosition = _rewardPos[iIndex_item];

                ++iIndex;
                ++iIndex_item;
            }
        }

        // Money and merit shift 85 to the right for each item shown: with one item, -65 becomes
        // 20; with two, 105.
        for (int j = 0; j < iIndex; ++j)
        {
            _tsRewardPos[0].localPosition += Sdk.Tools.GetVector3(85f, 0f, 0f);
            _tsRewardPos[1].localPosition += Sdk.Tools.GetVector3(85f, 0f, 0f);
        }

    }

    /// <summary>
    /// Starts from a visible, enabled button with the tip hidden. Below the threshold, the button
    /// is disabled and its label loses the shadow. At or above it, the label gets a green shadow,
    /// and a tier already claimed hides the button and shows the tip instead.
    /// </summary>
    void ChangeReceiveBtnState(int iCurLiveNess, int iRewardIndex)
    {
        _objBtnReceive.SetActive(true);
        UIImageButton btnReceive = _objBtnReceive.GetComponent<UIImageButton>();
        UILabel lbBtnReceive = _objBtnReceive.GetComponentInChildren<UILabel>();
        
        btnReceive.isEnabled = true;
        _lbHaveReceived.enabled = false;
        if (FamilyState.s_family.TotalFamilyLiveness < iCurLiveNess)
        {
            btnReceive.isEnabled = false;
            lbBtnReceive.effectStyle = UILabel.Effect.None;
        }
        else
        {
            lbBtnReceive.effectStyle = UILabel.Effect.Shadow;
            // Dividing by 255 gives 0-1 components: about (0.35, 0.93, 0.20, 1).
            lbBtnReceive.effectColor = new Color(90f, 237f, 50f, 255f) / 255;
            // 已领取
            if (GameData.mainRole.CheckHadReveived(iRewardIndex))
            {
                _lbHaveReceived.enabled = true;
                _objBtnReceive.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The page number argument is unused; SetRewardDetail reads CurrentPage itself.
    /// </summary>
    void PageUp(int iCurPage)
    {
        SetRewardDetail();
    }

    void PageDown(int iCurPage)
    {
        SetRewardDetail();
    }

    #endregion

    #region event Listener

    public bool OnMyPress(GameObject sender)
    {
        return false;
    }

    /// <summary>
    /// Clicks are ignored while a network reply is pending. Returns true only for the close and
    /// receive buttons.
    /// </summary>
    public bool OnMyClick(GameObject sender)
    {
        if (GameData.httpSender.NetNeedWaitResult())
        {
            return false;
        }

        Sdk.Print.printString("FamilyLivenessUI： sender.name = " + sender.name);
        if (sender == _objBtnClose)
        {
            DestroyUI();

            return true;
        }

        if (sender == _objBtnReceive)
        {
            // 领取奖励
            SendGetFamilyLiveness(_pageControl.CurrentPage - 1);
            return true;
        }

        return false;
    }
	/// <summary>
	/// The panel gets touch callbacks only while enabled; disabling it unregisters the listener.
	/// </summary>
	void OnEnable()
	{
		TouchCenter.registerListener(this);
	}

	void OnDisable()
	{
		TouchCenter.unRegisterListener(this);
    }
	#endregion

	#region HTTP SEND


    /// <summary>
    /// Packet layout: short act 1801, long server time, UTF session id (empty when null), int tier
    /// index. Passing this panel as the listener routes the reply to callBack.
    /// </summary>
    void SendGetFamilyLiveness(int id)
    {
        short act = 1801;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId!=null?GameData.sessionId:string.Empty);
        dos.writeInt(id);

        string info = "发送领取家族活跃度奖励 " + id;
        Print.printString(TAG + info);
        GameData.httpSender.send(act, dos.toByteArray(), this, info, null, true, 4000L);
    }
    #endregion

    #region NetListener
    /// <summary>
    /// Left empty; replies arrive through the five-argument overload.
    /// </summary>
    public void callBack(int act, int result, string strData)
    {
       
    }

    /// <summary>
    /// Result 0 with act 1801 and non-empty data applies the claim. Result 1 shows strData as an
    /// alert. Other results do nothing. Exceptions are logged and swallowed.
    /// </summary>
    public void callBack(int act, int result, string strData, string sendDebugInfo,  object objEx)
    {
        try
		{
			Print.printString("FamilyLivenessUI：联网监听act=" + act + "(" + sendDebugInfo  + "),result=" + result + ",strData=" + strData);
            if (result == 0)
            {
                switch (act)
                {
                    case 1801:
                        {
                            if (Tools.isNull(strData))
                                return;

                            GetFamilyLivenessRes(strData);

                            break;
                        }
                }
            }
            else if (result == 1)
            {
                UI_Alert.ShowAlert(strData, 1.0f);
            }
		}
		catch(System.Exception e)
		{
			Print.printException(e);
		}

    }

    // 领取家族活跃度奖励
    void GetFamilyLivenessRes(string strData)
    {
        // 网络返回领取家族活跃度的结果
        int iIndex = _pageControl.CurrentPage - 1;
        // The index comes from the current page when the reply arrives, and it is added to the
        // role's received list before the button state is refreshed.
        GameData.mainRole.haveReceivedLivenessReward = Tools.addToIntArr(GameData.mainRole.haveReceivedLivenessReward, iIndex);
        ChangeReceiveBtnState(_listChest[iIndex].ChestAct, iIndex);
        _listChest[iIndex].ChestState = 2;

        // The reply is treated as a JSON array; each non-empty element is passed to
        // Goods.UpdateGoodsByJson.
        JSONObject jb = JSON.Load(strData);
        for (int i = 0; i < jb.Count; ++i)
        {
            JSONObject jb1 = jb[i];
            if (jb1.Count > 0)
            {
                Goods.UpdateGoodsByJson(1801, 1, jb1, GameData.mainRole);
            }
        }
        UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(230), 1);
    }
    #endregion

    #region PUSH
    /// <summary>
    /// Handles push 419 by adding its integer payload to the family's total liveness when a family
    /// is loaded. It returns true for 419, even with empty data, and false for other acts or on an
    /// exception. An open panel's bar and chests are not redrawn here.
    /// </summary>
    public class FamilyLivenessPushListener : PushListener
    {
        public override bool PushResultDo(ref PushListener.PushResult pushResult)
        {
            try
            {
                // 家族活跃度变化
                if (pushResult.act == 419)
                {
                    if (Tools.isNull(pushResult.strData))
                        return true;

                    if (FamilyState.s_family != null)
                    {
                        FamilyState.s_family.TotalFamilyLiveness += Tools.str2int(pushResult.strData);
                    }

                    return true;
                }
            }
            catch (System.Exception e)
            {
                Print.printException(e);
            }

            return false;
        }
    }
    #endregion
}
