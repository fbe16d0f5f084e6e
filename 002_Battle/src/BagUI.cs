/*
 * Runs the inventory window. It builds a paged 4-by-4 grid of the player's bag goods from
 * GameData.mainRole and shows details and action buttons for the selected good. It sends sell,
 * use, store-move, gift, lottery, card and unlock requests to the server. OpenUI creates or
 * re-shows the single instance kept in the static self; Awake caches widgets and calls Init, which
 * fills the grid through InitAllGrid, while the filter tabs rebuild it through ChoiceGoods.
 * OnMyClick routes clicks, often through a confirm dialog whose MyGameListener calls back into
 * self, and callBack applies each successful reply locally before reshaping the grid through
 * SaleGoods_EnterStore, sortItem or sortChoiceItem. _Goods, _curGrid, _curPage and _needWait are
 * the state all these paths read and change.
 */
using UnityEngine;
using System.Collections;
using Sdk;
using TinyJSON;
using System;
using System.Collections.Generic;

/// <summary>
/// Awake registers this object with TouchCenter, so OnMyClick and OnMyPress receive touches. Every
/// Send method passes this object to httpSender.send, so replies arrive in the five-argument
/// callBack.
/// </summary>
public class BagUI:UI, NetListener, NetListenerEx, TouchListener
{
    private const string TAG="BagUI：";

    /// <summary>
    /// Act codes given to MyGameListener for confirm dialogs. Only 1, 3 and 5 lead to a request in
    /// its callBack; 2 and 4 are handled as no-ops there.
    /// </summary>
    private const byte _ACT_Sale_Sure=1;
    private const byte _ACT_Sale_Cancel=2;
    private const byte _ACT_UplockGrid_Sure=3;
    private const byte _ACT_UplockGrid_Cancel=4;
    private const byte _ACT_ResetAttr=5;
    /// <summary>
    /// Distance between neighbouring cells both across and down. With the base of 60,150 the four
    /// columns sit at x 60, 140, 220, 300 and the rows at y 150, 70, -10, -90.
    /// </summary>
    private const int _space=80;
    private UIButton _btn_Close;
    /// <summary>
    /// Single live instance. Awake sets it and DestroyUI or DestroyImmediateUI clears it. Static
    /// code and MyGameListener reach the window through it, so it must be non-null whenever a
    /// dialog answer can arrive.
    /// </summary>
    static	BagUI	self;

    GameObject _obj_Right;
    GameObject _obj_Left;

	/// <summary>
	/// Cells per page and cells per row. Cell index i sits on page i/16+1, in column i%16%4 and row
	/// i%16/4 of that page.
	/// </summary>
	private const int _pageNumber=16;
	private const int _lineNum=4;
    /// <summary>
    /// Current page and page count, both one-based bytes. Page arithmetic on them is cast back to
    /// byte, e.g. when passed to SetActive_obj_forPage.
    /// </summary>
    private byte _curPage=1;
    private byte _totalPage=6;

    private UILabel _label_PageNum;
    private UILabel _label_OpenGrid;

    private UILabel _label_baoshi_num;
    private UILabel _label_baoshi_num_lock;
    private UILabel _label_money_num;

    private UILabel _label_name;
    private UILabel _label_lv;
    private UILabel _label_profession;
    private GameObject _obj_empty;
    private GameObject obj_binding;

    private UITexture _Texture_icon;

    private GameObject _obj_allGrid_parent;
    private GameObject _obj_Btn_preClick;
    /// <summary>
    /// Copy of the selected list entry. Grid is a struct, so writing a field here does not change
    /// the element inside _Goods; the selection is matched back to the list by comparing _obj_item.
    /// </summary>
    private Grid _curGrid;

    private GameObject _obj_equipInfo;
    private GameObject _obj_content;
    private GameObject _obj_clickBtn;

    private GameObject _obj_parent;
    private UIScrollBar _scrollBar;
    private UIScrollView _scv;

    private GameObject _obj_Btn_enterStore;
    private GameObject _obj_Btn_equip;
    private GameObject _obj_Btn_open;
    private GameObject _obj_Btn_use;
    private GameObject _obj_Btn_sale;
    private GameObject _obj_Ani;

    Transform _obj_note;
    Transform _obj_source;
    Transform _obj_findAlert;

    private GameObject _obj_panel_use;

    private UILabel _label_itemName;
    private UITexture _Texture_itemIcon;
    private UILabel _label_count;
    private GameObject _obj_pet_parent;
    private GameObject _obj_clone_pet;

    /// <summary>
    /// One entry per visible cell, in display order. Goods fill the lowest indices and the
    /// remaining entries hold a null good as empty or locked cells. InitAllGrid and ChoiceGoods
    /// rebuild the list from scratch, and CloseUI sets it to null.
    /// </summary>
    private List<Grid> _Goods=new List<Grid>();
    /// <summary>
    /// Target rows built by InitListView for the use panel; they are destroyed at the start of the
    /// next InitListView call.
    /// </summary>
    private List<GameObject> _PetObj=new List<GameObject>();

    /// <summary>
    /// Filter tab currently shown. ShowUI and the 752 reply read it to choose between InitAllGrid
    /// and ChoiceGoods with the matching goods type.
    /// </summary>
    public enum STATE_BagUI
    {
        _STATE_main=1,
        _STATE_equip=2,
        _STATE_item=3,
        _STATE_task=4,
		_STATE_other=5,
    }
    /// <summary>
    /// Static, so the last chosen tab outlives the window and is used by ShowUI when an existing
    /// window is shown again.
    /// </summary>
    public static STATE_BagUI state;

    /// <summary>
    /// Written when a locked cell is clicked and read again by OpenGrid when the 701 reply arrives:
    /// the target open count (clicked index + 1), the number of cells to open, and the diamond
    /// cost.
    /// </summary>
    private int _openGridIndex=0;
    private int _openGridNum=0;
    private int _openGridGold=0;
    /// <summary>
    /// Set by OpenUI from objEx. With 0 the title panel is shown; with 1 the top panel is shown,
    /// the task tab is hidden and UpdateInfo places only the move-to-store button.
    /// </summary>
    private static int _openFlag;

    private bool _isAdd=false;
    private bool _isReduce=false;
	/// <summary>
	/// True while a request is waiting for its reply; the store, sale and use paths check it before
	/// sending again. Most Send methods set it, and the matching reply or a result of 1 clears it.
	/// </summary>
	private bool _needWait=false;
	/// <summary>
	/// When true, ShowUI rebuilds the grid for the current tab. Init sets it and InitAllGrid clears
	/// it at its end, so after Init it is false; being public and static, it can be set without an
	/// instance.
	/// </summary>
	public static bool _isRefresh=false;

    private float _time_preAdd=0;
    private float _time_preReduce=0;
    private float _time_stop=1;
    private float _time_startStop=0f;

	/// <summary>
	/// Fade steps per Update call: alpha drops by 0.05 going out and rises by 0.04 coming back.
	/// _temp is the pause between the two and is counted down by 0.05 per frame.
	/// </summary>
	private float _speedAlpha=0.05f;
	private float _speedAlpha2=0.04f;
	private float _temp=0.3f;

	/// <summary>
	/// _isPlay enables the page fade in Update. _isPlay3 marks the pause after the fade-out and
	/// _isPlay2 the fade-in.
	/// </summary>
	private bool _isPlay=false;
	private bool _isPlay2=false;
	private bool _isPlay3=false;

    /// <summary>
    /// Target of a consumable use: 0 means the player, otherwise a pet's Id. It is written into the
    /// 754 request and read again by UseConsumeItem when the reply comes back.
    /// </summary>
    private int _petId;
    /// <summary>
    /// Kind of target list shown in the use panel: 0 for HP, 1 for MP, 2 for pet experience (pets
    /// only), and -1 before any item asked for one.
    /// </summary>
    private int _useType=-1;

    /// <summary>
    /// Creates the window or re-shows the existing one, then registers it with UIManager under id
    /// and preUI. objEx must be a boxed int: the unboxing cast runs first, so a null objEx throws
    /// before anything is built.
    /// </summary>
    public static UI OpenUI(int id,UI preUI=null,object objEx=null)
    {
        // Stored before MakeUI so that Awake, which reads the flag to hide the task tab, sees the
        // value for this opening.
        _openFlag=(int)objEx;

        if(self!=null)
        {
            self.ShowUI();
        }
        else
        {
            GameObject obj=UIManager.MakeUI("UI/Prefabs/Panel-BagUI",GameRoot.root_AllUI);
            // The title/top panel switch only happens when a new prefab is made; re-showing an
            // existing window keeps the panels chosen when it was created.
            if(_openFlag==0)
            {
                Tools.findObjInChild(obj,"Panel-Top").SetActive(false);
                Tools.findObjInChild(obj,"Panel-title").SetActive(true);
            }
            else if(_openFlag==1)
            {
                Tools.findObjInChild(obj,"Panel-title").SetActive(false);
                Tools.findObjInChild(obj,"Panel-Top").SetActive(true);
            }
            obj.name="Panel-BagUI";
        }
        
        // self is expected to be set by Awake by this point, both for a fresh prefab and for an
        // existing window.
        UIManager.UISet(id,self,preUI);

        return self;
    }

    public override void ShowUI()
    {
        // The base class shows the window first; the grid is rebuilt only when _isRefresh was set,
        // using the saved tab so the same filter comes back.
        base.ShowUI();

		if(_isRefresh)
		{
			if(state==STATE_BagUI._STATE_main)
			{
				self.InitAllGrid();
			}
			else if(state==STATE_BagUI._STATE_equip)
			{
				// Equip_Common stands for all equipment here, because ChoiceGoods keeps any good
				// that passes Goods.IsEquipType for this type.
				self.ChoiceGoods(Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common);
			}
			else if(state==STATE_BagUI._STATE_item)
			{
				self.ChoiceGoods(Goods.GOODS_TYPE._GOODS_TYPE_consumeItem);
			}
			else if(state==STATE_BagUI._STATE_other)
			{
				self.ChoiceGoods(Goods.GOODS_TYPE._GOODS_TYPE_STUFF);
			}
			else if(state==STATE_BagUI._STATE_task)
			{
				self.ChoiceGoods(Goods.GOODS_TYPE._GOODS_TYPE_TASK);
			}
		}
    }

    void Init()
    {
        // Resets unlock and animation state, writes the three currency labels, rebuilds the
        // unfiltered grid and selects the main tab. It relies on the labels and parents that Awake
        // caches before calling it.
        _openGridIndex=0;
        _openGridNum=0;
        _openGridGold=0;
        _isAdd=false;
        _isReduce=false;

		_isPlay=false;
		_isPlay2=false;
		_isPlay3=false;

		// InitAllGrid clears this again at its end.
		_isRefresh=true;

		// GetTransitionNum formats the amounts for display; UseConsumeItem instead writes raw
		// numbers for money and bound diamonds.
		_label_baoshi_num.text=Tools.GetTransitionNum(GameData.mainRole.Diamond);
		_label_baoshi_num_lock.text=Tools.GetTransitionNum(GameData.mainRole.DiamondOfBind);
		_label_money_num.text=Tools.GetTransitionNum(GameData.mainRole.Money);

        InitAllGrid();

        // State is set after the rebuild, so code called from InitAllGrid still sees the previous
        // tab.
        state=STATE_BagUI._STATE_main;
    }

    public static BagUI GetInstance()
    {
        return self;
    }

    // 定义生命周期函数
    void Awake()
    {
        // self must be set before anything else, because OpenUI returns it right after MakeUI and
        // static code reaches the window through it.
        self = this;

        TouchCenter.registerListener(this);

        // All widgets are found by child name, so renaming an object in the prefab breaks the
        // lookup that uses it.
        _btn_Close=Tools.findObjInChild(gameObject,"Btn-close").GetComponent<UIButton>();

        _obj_Right=Tools.findObjInChild(gameObject,"Panel-Right");

        _label_PageNum=Tools.findObjInChild(Tools.findObjInChild(Tools.findObjInChild(_obj_Right,"Menu-Bottom"),"Panel-pageInfo"),"Lab-pageNum").GetComponent<UILabel>();
        _label_OpenGrid=Tools.findObjInChild(Tools.findObjInChild(Tools.findObjInChild(_obj_Right,"Menu-Bottom"),"Panel-pageInfo"),"Lab-num").GetComponent<UILabel>();

        _obj_allGrid_parent=Tools.findObjInChild(_obj_Right,"Bag-Grid-All");
        _obj_Ani=Tools.findObjInChild(_obj_allGrid_parent,"Spr-selectAni");
		
		GameObject _obj_Menu=Tools.findObjInChild(_obj_Right,"Menu-Bottom");
		// In store mode (flag 1) the task tab is hidden and the other tab is moved to 150,-180.
		if(_openFlag==1)
		{
			Tools.findObjInChild(_obj_Menu,"Btn-task").SetActive(false);
			Tools.findObjInChild(_obj_Menu,"Btn-other").transform.localPosition=Tools.GetVector3(150,-180,0);
		}

		// The all tab starts highlighted, and ClickBtn keeps this reference pointing at the
		// highlighted tab.
		_obj_Btn_preClick=Tools.findObjInChild(_obj_Menu,"Btn-all");
		UpdateBtnBackground(_obj_Btn_preClick,true);

        _obj_Left=Tools.findObjInChild(gameObject,"Panel-Left");

        _obj_Btn_enterStore=Tools.findObjInChild(_obj_Left,"ImgBtn-enterStore");
        _obj_Btn_equip=Tools.findObjInChild(_obj_Left,"ImgBtn-equip");
        _obj_Btn_open=Tools.findObjInChild(_obj_Left,"ImgBtn-open");
        _obj_Btn_use=Tools.findObjInChild(_obj_Left,"ImgBtn-use");
        _obj_Btn_sale=Tools.findObjInChild(_obj_Left,"ImgBtn-throw");
        
        GameObject _obj_bottomInfo=Tools.findObjInChild(_obj_Left,"Bottom-info");
        _label_baoshi_num=Tools.findObjInChild(_obj_bottomInfo,"Lab-baoshi-num").GetComponent<UILabel>();
        _label_baoshi_num_lock=Tools.findObjInChild(_obj_bottomInfo,"Lab-baoshi-num-lock").GetComponent<UILabel>();
        _label_money_num=Tools.findObjInChild(_obj_bottomInfo,"Lab-money-num").GetComponent<UILabel>();

        GameObject _obj_SelectInfo=Tools.findObjInChild(_obj_Left,"SelectInfo");
        _label_name=Tools.findObjInChild(_obj_SelectInfo,"Lab-name").GetComponent<UILabel>();
        _label_lv=Tools.findObjInChild(_obj_SelectInfo,"Lab-needLv").GetComponent<UILabel>();
        _label_profession=Tools.findObjInChild(_obj_SelectInfo,"Lab-profession").GetComponent<UILabel>();
        _obj_empty=Tools.findObjInChild(_obj_SelectInfo,"Label");
        _Texture_icon=Tools.findObjInChild(_obj_SelectInfo,"Tex-icon").GetComponent<UITexture>();
        obj_binding=_obj_SelectInfo.transform.Find("Spr-binding").gameObject;

        _scrollBar=Tools.findObjInChild(_obj_Left,"Scroll Bar").GetComponent<UIScrollBar>();
        Transform obj_transform_panel=_obj_Left.transform.Find("Panel-listView");
        _obj_parent=obj_transform_panel.Find("Grid").gameObject;
        _scv=obj_transform_panel.GetComponent<UIScrollView>();
        // The three OldLab children are fixed anchors inside the detail list. UpdateInfo moves
        // them and destroys every other child of this Grid each time it runs.
        _obj_note=_obj_parent.transform.Find("OldLab-note");
        _obj_source=_obj_parent.transform.Find("OldLab-source");
        _obj_findAlert=_obj_parent.transform.Find("OldLab-alert");

        // Hidden templates cloned by UpdateInfo and GetEquipLine: an attribute row with name and
        // value, a text block, and a clickable source label.
        GameObject obj_clone=Tools.findObjInChild(_obj_Left,"clone");
        _obj_equipInfo=Tools.findObjInChild(obj_clone,"Equip-info");
        _obj_content=Tools.findObjInChild(obj_clone,"Content");
        _obj_clickBtn=obj_clone.transform.Find("ClickLabel").gameObject;
        
        _obj_panel_use=Tools.findObjInChild(gameObject,"Panel-use");

        GameObject obj_itemInfo=Tools.findObjInChild(_obj_panel_use,"ItemInfo");
        _label_itemName=Tools.findObjInChild(obj_itemInfo,"Lab-name").GetComponent<UILabel>();
        _label_count=Tools.findObjInChild(obj_itemInfo,"Lab-Count").GetComponent<UILabel>();
        _Texture_itemIcon=Tools.findObjInChild(obj_itemInfo,"Tex-icon").GetComponent<UITexture>();

        GameObject obj_listView=Tools.findObjInChild(_obj_panel_use,"Panel-Listview");
        _obj_pet_parent=Tools.findObjInChild(obj_listView,"Grid");
        // Template row for the use panel; InitListView activates it only while it clones rows from
        // it.
        _obj_clone_pet=Tools.findObjInChild(_obj_pet_parent,"Clone-Role");
        
        // Init runs last because it writes to the labels and grid parents found above.
        Init();
    }
	
	void Start()
	{
		// The scroll view is reset one frame later, once the detail rows that Init created through
		// UpdateInfo exist.
		StartCoroutine("DoRefresh");
	}
	
	private IEnumerator DoRefresh()
	{
		// Waiting until the end of the frame lets the children added in this frame be laid out
		// before the scroll position is recalculated.
		yield return new WaitForEndOfFrame();
		_scv.ResetPosition();
	}

    // 更新函数
    void Update()
    {
		// Page-change fade. It fades the grid panel out, switches page when alpha reaches 0 if
		// _isAdd or _isReduce is set, waits while _temp counts down, then fades back in. Reaching
		// alpha 1 clears all three flags.
		if(_isPlay)
		{
			UIPanel panel_allGrid=_obj_allGrid_parent.GetComponent<UIPanel>();
            if(panel_allGrid!=null)
			{
				if(_isPlay2)
				{
					// At 0.04 per frame, a full fade-in takes about 25 frames.
					panel_allGrid.alpha+=_speedAlpha2;
					if(panel_allGrid.alpha>=1)
					{
						_isPlay=false;
						_isPlay2=false;
						_isPlay3=false;
					}
				}
				else if(_isPlay3)
				{
					// Starting from 0.3, this pause lasts about six frames before the fade-in
					// begins.
					_temp-=_speedAlpha;
					if(_temp<=0)
					{
						_isPlay2=true;
					}
				}
				else
				{
					// At 0.05 per frame, the panel goes from fully visible to hidden in about 20
					// frames.
					panel_allGrid.alpha-=_speedAlpha;
					if(panel_allGrid.alpha<=0)
					{
						_isPlay3=true;
						if(_isReduce)
						{
							// The page is swapped while the panel is invisible. The new page is
							// shown first and _curPage is then stepped to match it.
							SetActive_obj_forPage((byte)(_curPage-1));
							_curPage--;
							_label_PageNum.text="页 "+_curPage+"/"+_totalPage;

							_isReduce=false;
						}

						if(_isAdd)
						{
							SetActive_obj_forPage((byte)(_curPage+1));
							_curPage++;
							_label_PageNum.text="页 "+_curPage+"/"+_totalPage;

							_isAdd=false;
						}
					}
				}
			}
		}
    }
    
    void CloseUI()   
    {
        // Clears the new mark on every bag good and destroys every cell object. _Goods is left
        // null, so nothing may touch the grid after this call.
        for(int index=0;GameData.mainRole._bagGoods!=null && index<GameData.mainRole._bagGoods.Length;index++)
        {
            if(GameData.mainRole._bagGoods[index].isNew)
            {
                GameData.mainRole._bagGoods[index].isNew=false;
            }
        }
        
        if(_Goods!=null)
        {
            foreach(Grid t in _Goods)
            {
                if(t._obj_item!=null)
                {
                    Destroy(t._obj_item);
                }
            }
        }
        _Goods=null;
    }
    // 资源销毁函数
    public override void DestroyUI()
    {
        // Cells are destroyed before the base teardown, and self is cleared so the next OpenUI
        // builds a fresh window. An open store window is closed together with this one.
        CloseUI();
        base.DestroyUI();
        self = null;

        if(null!=StoreUI.GetInstance())
        {
            StoreUI.GetInstance().DestroyUI();
        }
    }

    public override void DestroyImmediateUI()
    {   
        // Same teardown as DestroyUI, but through the base immediate variant; the move-link and
        // map-teleport paths use it before leaving.
        CloseUI();
        base.DestroyImmediateUI();
        self = null;

        if(null!=StoreUI.GetInstance())
        {
            StoreUI.GetInstance().DestroyUI();
        }
    }

    public bool OnMyPress(GameObject gameObject)
    {
        // Presses are not consumed here; only clicks are handled.
        return false;
    }

    public bool OnMyClick(GameObject sender)
    {
        // While httpSender reports a pending result, every click is refused with false. Otherwise
        // the sender is matched against cached buttons or by name prefix, and true means it was
        // handled.
        if(GameData.httpSender.NetNeedWaitResult())
        {
            return false;
        }
            
        Print.printString("背包界面上点击的名称="+sender.name);

        if(sender==_btn_Close.gameObject)
        {
            DestroyUI();
            return true;
        }
        else if(sender.name.StartsWith("Btn-store"))
        {  
			// Opening the store needs at least one free store grid. This window is only hidden,
			// not destroyed, so it still exists behind UI 202.
			if(GameData.mainRole.GetStoreSurplusGrid()<=0)
			{
				UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(86));
			}
			else
			{
				HideUI();
				UI_Alert.DestroyAllAlert();
				// UI 202 is opened with objEx 1. The link and teleport checks below treat a
				// previous UI of 202 the same as having no previous UI.
				UIManager.OpenUI(202,null,1,true);
			}
            return true;
        }
        else if(sender.name.StartsWith("Btn-bag"))
        {  
            // The bag tab is the view already shown, so the click is only consumed.
            return true;
        }//装备
        else if(sender==_obj_Btn_equip)
        {
			// Expired fashion items are refused with message 87 before UI 102 is opened.
			if(_curGrid.good.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_Equip_Fashion)
			{
				Equip_Fashion equip_Fashion=(Equip_Fashion)_curGrid.good;
				if(equip_Fashion.IsTimeOut())
			 	{
			 		UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(87));
			 		return true;
			 	}
			}
            UIManager.OpenUI(102,null,null,true);
            return true;
        }//进仓库
        else if(sender==_obj_Btn_enterStore)
        {
			// A move to the store needs a selected good and at least one free store grid; without
			// a free grid, message 88 is shown.
			if(_curGrid.good!=null)
			{
				if(GameData.mainRole.GetStoreSurplusGrid()>0)
				{
					// _needWait is set here because SendMoveGoods does not set it itself. It is
					// cleared by the 753 handler when the response carries data, or by a refusal.
					if(!_needWait)
					{
						_needWait=true;

						SendMoveGoods();
					}
				}
				else
				{
					UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(88));
				}
			}
            return true;
        }//打开
        else if(sender==_obj_Btn_open)
        {
            if(_curGrid.good!=null)
			{
                Item _item=(Item)_curGrid.good;
                // Opening a gift needs more free bag grids than the number of '|' entries in
                // GainGoods (three entries need at least four free), room for a pet, and the
                // item's level.
                if(GameData.mainRole.GetBagSurplusGrid()>Tools.splitStr(_item.GainGoods,"|").Length && Pet.isAllowAddToPetList(GameData.mainRole))
                {
                    if(GameData.mainRole.Lv>=_item.NeedLevel)
					{
						SendOpenGift();
					}
					else
					{
                        UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(89));
					}
                }
                else
                {
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(90));
                }
			} 
            return true;
        }//使用
        else if(sender==_obj_Btn_use)
        {         
            if(_curGrid.good!=null)
			{
				// Each usable goods type has its own checks before a request is sent; a type not
				// listed here does nothing on this button.
				if(_curGrid.good.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_consumeItem)
				{
					// IsAllowUse may open the target panel or a confirm dialog and return false;
					// in that case the request is sent later from those.
					if(IsAllowUse())
					{
						SendUseConsumeItem();
					}
				}
				else if(_curGrid.good.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_mapIdentify_Card)
				{
                    Item item=(Item)_curGrid.good;
                    // Finds the appreciation entry whose AppreciateNum matches the card. A card
                    // with no matching entry does nothing, and an already used entry shows message
                    // 91.
                    for(int i=0;PetAppreciate._petAppreciates!=null && i<PetAppreciate._petAppreciates.Length;i++)
                    {
                        if(item.Get_mapIdentify_Num()==PetAppreciate._petAppreciates[i].AppreciateNum)
                        {
                            if(GameData.mainRole.PetAppreciateUses.Contains(PetAppreciate._petAppreciates[i]))
                            {
                                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(91));
                            }
                            else
                            {
                                SendUseMapIdentifyCard();
                            }
                            break;
                        }
                    }
				}
                else if(_curGrid.good.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_TakeAward)
                {
                    Item item=(Item)_curGrid.good;
                    // GainGoods is a '|' list of ',' int tuples. Only the first tuple whose first
                    // value is 8 triggers the pet-room check.
                    int[][] awardArr=Tools.splitStrToIntArr2(item.GainGoods,"|",",");
                    for(int i=0;awardArr!=null && i<awardArr.Length;i++)
                    {
                        if(awardArr[i][0]==8)
                        {
                            if(!Pet.isAllowAddToPetList(GameData.mainRole))
                            {
                                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(90));
                                return true;
                            }
                            break;
                        }
                    }
					// A lottery item needs one free bag grid. When LutteryType[0] is 1, the player
					// must also hold at least LutteryType[3] of the good with type LutteryType[1]
					// and number LutteryType[2]; e.g. {1,t,n,5} with only 4 held shows message 92.
					if(GameData.mainRole.GetBagSurplusGrid()>0)
					{
                        if(item.LutteryType!=null && item.LutteryType[0]==1)
                        {
                            int Count=Goods.GetGoodsCountByNumber(((Goods.GOODS_TYPE)item.LutteryType[1]),item.LutteryType[2],GameData.mainRole);
                            if(Count<item.LutteryType[3])
                            {
                                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(92));
                                return true;
                            }
                        }
						SendTakeAward();
					}
					else
					{
						UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(90));
					}
                }
                else if(_curGrid.good.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_RoleSkillBook)
                {
                    Item item=(Item)_curGrid.good;
                    // A skill book is refused with message 93 when a learned skill already has its
                    // skill number. Otherwise the level is checked and UI 103 opens with this
                    // window as its previous UI.
                    for(int i=0;GameData.mainRole.Skills!=null && i<GameData.mainRole.Skills.Length;i++)
                    {
                        if(GameData.mainRole.Skills[i].SkillNum==item.GetSkillNum() && GameData.mainRole.Skills[i].IsLearn)
                        {
                            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(93));
                            return true;
                        }
                    }
                    if(GameData.mainRole.Lv>=item.NeedLevel)
					{
						UIManager.OpenUI(103,this,null,true);
					}
					else
					{
                        UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(89));
					}
                }
			}
            return true;
        }//功能链接
        else if(sender.name.StartsWith("ClickBtn"))
        {
            if(sender.GetComponent<UILink>().LinkObject!=null)
            {
                // UpdateInfo builds LinkObject as {scheme-1, …}, so adding 1 back here restores
                // the scheme type before comparing.
                float[] source=(float[])sender.GetComponent<UILink>().LinkObject;//new float[]{source_type,UIId,args}
                Print.printArray(source,"==source");
                if(source[0]+1==(int)SCHEME._SCHEME_TYPE_UI)
                {
                    UIManager.OpenUI((int)source[1],this,null,true);
                }
                else if(source[0]+1==(int)SCHEME._SCHEME_TYPE_MOVE || source[0]+1==(int)SCHEME._SCHEME_TYPE_INSTANCE)
                {   
					// Move and instance links are followed only when this window has no previous
					// UI or was opened from UI 202. The window is destroyed first, then Gps
					// receives the whole array.
					if(PreUI==null || PreUI.Id==202)
                    {
                        DestroyImmediateUI();
                        Games.Game.GetInstance().Gps(source,null);
                    }
					else
					{
						UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(94));
					}
                }
            }
            return true;
        }
        else if(sender.name.Equals("Btn-UseClose"))
        {
            _obj_panel_use.SetActive(false);
            return true;
        }
        else if(sender==_obj_Btn_sale)//出售
        {
			if(!_needWait)
			{
            	// The confirm text shows SellPrice*Count, e.g. 25 each times 4 gives 100. Choosing
            	// OK calls MyGameListener with act 1, which sends request 902.
            	UI_Alert.ShowOperate("卖出","卖出"+_curGrid.good.GoodsName+"将获得金币"+_curGrid.good.SellPrice*_curGrid.good.Count+"|是否确定？",
	                new MyGameListener(1,"确定"),null);
			}
            return true;
        }
        else if(sender.name.StartsWith("Btn-add"))
        {
            // Switches page at once, without the Update fade, and selects the first cell of the
            // new page if it holds a good. E.g. moving to page 3 looks at index (3-1)*16 = 32; on
            // the last page, message 95 is shown instead.
            if(_curPage<_totalPage)
            {
                _curPage++;
                
                SetActive_obj_forPage(_curPage);
                
                if(_Goods!=null && _Goods.Count>0)
                {
                    if(_Goods[(_curPage-1)*_pageNumber].good!=null)
                    {
                        _curGrid=_Goods[(_curPage-1)*_pageNumber];
                        UpdateInfo(_curGrid.good);
                    }
                    else
                    {
                        UpdateInfo(null);
                        _obj_Ani.SetActive(false);
                    }
                }
                
                _label_PageNum.text="页 "+_curPage+"/"+_totalPage;
            }
            else
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(95));
            }
            return true;
        }
        else if(sender.name.StartsWith("Btn-reduce"))
        {
            // Mirror of the page-forward branch; on page 1, message 96 is shown instead.
            if(_curPage>1)
            {
                _curPage--;

                SetActive_obj_forPage(_curPage);
                
                if(_Goods!=null && _Goods.Count>0)
                {
                    if(_Goods[(_curPage-1)*_pageNumber].good!=null)
                    {
                        _curGrid=_Goods[(_curPage-1)*_pageNumber];
                        UpdateInfo(_curGrid.good);
                    }
                    else
                    {
                        UpdateInfo(null);
                        _obj_Ani.SetActive(false);
                    }
                }
                
                _label_PageNum.text="页 "+_curPage+"/"+_totalPage;
            }
            else
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(96));
            }
            return true;
        }
        else if(sender.name.StartsWith("Btn-all"))
        {
			// Init rebuilds the whole grid and sets the main state itself, while the other tabs
			// set state after ChoiceGoods returns.
			if(state!=STATE_BagUI._STATE_main)
			{
				Init(); 
				ClickBtn(sender);
            }
            return true;
        }
        else if(sender.name.StartsWith("Btn-equip"))
        {
			if(state!=STATE_BagUI._STATE_equip)
			{   
				ChoiceGoods(Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common);
				ClickBtn(sender);

				state=STATE_BagUI._STATE_equip;
			}
            return true;
        }
        else if(sender.name.StartsWith("Btn-item"))
        {
			if(state!=STATE_BagUI._STATE_item)
			{   
				ChoiceGoods(Goods.GOODS_TYPE._GOODS_TYPE_consumeItem);
				ClickBtn(sender);

				state=STATE_BagUI._STATE_item;
			}
            return true;
        }
        else if(sender.name.StartsWith("Btn-other"))
        {
			if(state!=STATE_BagUI._STATE_other)
			{   
				ChoiceGoods(Goods.GOODS_TYPE._GOODS_TYPE_STUFF);
				ClickBtn(sender);

				state=STATE_BagUI._STATE_other;
			}
            return true;
        }
        else if(sender.name.StartsWith("Btn-task"))
        {
			if(state!=STATE_BagUI._STATE_task)
			{   
				ChoiceGoods(Goods.GOODS_TYPE._GOODS_TYPE_TASK);
				ClickBtn(sender);

				state=STATE_BagUI._STATE_task;
			}
            return true;
        }
        else if(sender.name.Equals("ImgBtn-UseItem"))
        {
            if(!_needWait)
            {
                // The button sits on a use-panel row, whose UILink holds either the player or a
                // pet, as set by InitListView.
                GameObject obj_photo=sender.transform.parent.gameObject;
                
                if(obj_photo!=null)
                {
                    MySprite _mySpr=obj_photo.GetComponent<UILink>().MySprite;
                    if(_mySpr==null)
                    {
                        return true;
                    }
                    if(_mySpr is Role)
                    {
                        Role _role=(Role)_mySpr;
                        // The player's row blocks a full HP or MP bar with message 97 or 98.
                        // Otherwise it sends with _petId 0, which UseConsumeItem reads as the
                        // player.
                        if(_useType==0)//use_type==0 加血
                        {
                            int curHp=_role.GetCurHp();
                            int maxHp=_role.GetMaxHp();
                            if(curHp>=maxHp)
                            {
                                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(97));
                            }
                            else
                            {
                                _petId=0;
                                SendUseConsumeItem();
                            }
                        }
                        else if(_useType==1)//use_type==1 加蓝
                        {
                            int curMp=_role.GetCurMp();
                            int maxMp=_role.GetMaxMp();
                            if(curMp>=maxMp)
                            {
                                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(98));
                            }
                            else
                            {
                                _petId=0;
                                SendUseConsumeItem();
                            }
                        }
                    }
                    else if(_mySpr is Pet)
                    {
                        Pet _pet=(Pet)_mySpr;
                        
                        if(_useType==0)//use_type==0 加血
                        {
                            if(_pet.CurHpValue>=_pet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxHP))
                            {
                                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(97));
                            }
                            else
                            {
                                // The pet's Id goes into the request so the reply updates that
                                // pet.
                                _petId=_pet.Id;
                                SendUseConsumeItem();
                            }
                        }
                        else if(_useType==1)//use_type==1 加蓝
                        {
                            if(_pet.CurMpValue>=_pet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxMP))
                            {
                                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(98));
                            }
                            else
                            {
                                _petId=_pet.Id;
                                SendUseConsumeItem();
                            }
                        }
                        else if(_useType==2)//use_type==2 加经验
                        {
                            Item item=(Item)_curGrid.good;
                            int[] itemNums=item.GetConsumeItem_function();
                            // Blocked when the item's experience (itemNums[1]) would reach the
                            // next level and the pet's next level would exceed the player's level.
                            // E.g. pet level 30 with player level 30, 900/1000 exp and an item
                            // worth 200: 1100 ≥ 1000 and 31 > 30, so message 99 is shown.
                            if(_pet.CurExpValue+itemNums[1]>=_pet.GetNextExp() && _pet.PetLv+1>GameData.mainRole.Lv)
                            {
                                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(99));
                            }
                            else
                            {
                                _petId=_pet.Id;
                                SendUseConsumeItem();
                            }
                        }
                    }
                }
            }
            return true;
        }
        else if(sender.name.StartsWith("Grid"))
        {
            // Clicking the selected cell again does nothing. Cells below _bagGrid_Open select
            // their good, and empty open cells do nothing. Higher cells are locked and offer to
            // unlock every cell up to and including the clicked one.
            if(sender!=_curGrid._obj_item)
            {
                for(int i=0;i<_Goods.Count;i++)
                {
                    if(_Goods[i]._obj_item!=null)
                    {
                        if(sender==_Goods[i]._obj_item)
                        {
                            if(i<GameData.mainRole._bagGrid_Open)
                            {
                                if(_Goods[i].good!=null)
                                {
                                    Goods goods=_Goods[i].good;
                                    if(goods!=null)
                                    {
                                        _curGrid=_Goods[i];
                                        UpdateInfo(goods);
                                    }
                                }
                            }
                            else
                            {
                                // E.g. with 24 cells open, clicking index 26 gives a target of 27
                                // and 3 cells to open.
                                _openGridIndex=i+1;
                                _openGridNum=i+1-GameData.mainRole._bagGrid_Open;
                                _openGridGold=0;
                                
                                for(int index=GameData.mainRole._bagGrid_Open+1;index<=_openGridIndex;index++)
                                {   
                                    // Each newly opened cell n costs ((n-24)/12+1)*4 with integer
                                    // division. Cells 25 to 35 cost 4 each and 36 to 47 cost 8, so
                                    // opening cells 25 to 27 costs 12.
                                    _openGridGold+=((index-24)/12+1)*4;
                                }
                                
                                // Ordinary and bound diamonds together must cover the cost;
                                // OpenGrid later spends the bound ones first.
                                if(GameData.mainRole.Diamond+GameData.mainRole.DiamondOfBind>=_openGridGold)
                                {
                                    UI_Alert.ShowOperate("开启格子","开启"+" [ffff00]"+_openGridNum+" [-][ffffff]个格子需要[-]<spr>icon3208</>[ffff00]"+_openGridGold+"[-]|是否开启？",new MyGameListener(3,"确定"),null);
                                }
                                else
                                {
                                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(73));
                                }
                            }
                            break;
                        }
                    }
                }
            }
            return true;
        }
        return false;
    }

    void OpenOtherUI(int num)
    {
        // Maps a function number to an action. 3 opens UI 603, 1, 2 and 4 show fixed texts, 5 and
        // 7 to 15 show message 74, and 6 or any other number does nothing.
        if(num==1)
        {
            UI_Alert.ShowAlert("求购");
        }
        else if(num==2)//无尽祭坛
        {
            UI_Alert.ShowAlert("无尽祭坛");
        }
        else if(num==3)
        {
            UIManager.OpenUI(603,this,null,true);
        }
        else if(num==4)//小助手
        {
            UI_Alert.ShowAlert("小助手");
        }
        else if(num==5)
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(74));
        }
        else if(num==6)
        {
        }
        
        else if(num==7)
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(74));
        }
        else if(num==8)
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(74));
        }
        else if(num==9)
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(74));
        }
        else if(num==10)
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(74));
        }
        else if(num==11)
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(74));
        }
        else if(num==12)
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(74));
        }
        else if(num==13)
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(74));
        }
        else if(num==14)
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(74));
        }
        else if(num==15)
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(74));
        }
    }

    //使用物品面板上的列表
    void InitListView()
    {
        // Opens the use panel for the selected consumable and lists targets. The player comes
        // first unless _useType is 2, followed by every pet at Position_InBag, each row 61 below
        // the previous one.
        _obj_panel_use.SetActive(true);
        _label_itemName.text=_curGrid.good.GoodsName;
        _label_count.text=_curGrid.good.Count+string.Empty;
        // The count label appears only for a stack of more than one; the 754 reply hides it when
        // the stack drops to one.
        if(_curGrid.good.Count>1)
        {
            _label_count.gameObject.SetActive(true);
        }
        else
        {
            _label_count.gameObject.SetActive(false);
        }
        
        Texture _itemSpr=Tools.Load(_curGrid.good.GetIcon()) as Texture;
        _Texture_itemIcon.mainTexture=_itemSpr;
        _Texture_itemIcon.gameObject.SetActive(true);

        // Previous rows are destroyed first, so opening the panel again does not stack rows.
        for(int i=0;_PetObj!=null && i<_PetObj.Count;i++)
        {
            Destroy(_PetObj[i]);
        }
        GameObject obj=null;
        // The template is active only while cloning, so the clones start active; it is hidden
        // again at the end.
        _obj_clone_pet.SetActive(true);

        // E.g. an HP item with two bag pets puts the player at y 118 and the pets at 57 and -4.
        // For pet experience the pets start at 118.
        int _startPosY_y=118;
        if(_useType!=2)
        {
            obj=Tools.Instantiate(_obj_clone_pet,_obj_pet_parent.transform,Tools.GetVector3(0,_startPosY_y,-1),_obj_clone_pet.transform.localScale);
            obj.name="Role";
            Tools.findObjInChild(obj,"Lab-name").GetComponent<UILabel>().text=GameData.mainRole.Name+" Lv."+GameData.mainRole.Lv;
			if(_useType==0)
			{
				int curHp=GameData.mainRole.GetCurHp();
				int maxHp=GameData.mainRole.GetMaxHp();
				Tools.findObjInChild(obj,"Lab-value").GetComponent<UILabel>().text=curHp+"/"+maxHp;
			}
			else if(_useType==1)
			{
				int curMp=GameData.mainRole.GetCurMp();
                int maxMp=GameData.mainRole.GetMaxMp();
				Tools.findObjInChild(obj,"Lab-value").GetComponent<UILabel>().text=curMp+"/"+maxMp;
			}
            // The ImgBtn-UseItem handler reads UILink.MySprite from this row to pick the target.
            obj.AddComponent<UILink>().MySprite=GameData.mainRole;
            _PetObj.Add(obj);
            _startPosY_y-=61;
        }
        
        List<Pet> _pets=new List<Pet>();
        for(int i=0;GameData.mainRole.Pets!=null && i<GameData.mainRole.Pets.Count;i++)
        {
            if(GameData.mainRole.Pets[i].Position_Pet==Position_Pet.Position_InBag)
            {
                _pets.Add(GameData.mainRole.Pets[i]);
            }
        }
        for(int i=0;_pets!=null && i<_pets.Count;i++)
        {
            obj=Tools.Instantiate(_obj_clone_pet,_obj_pet_parent.transform,Tools.GetVector3(0,_startPosY_y-i*61,-1),_obj_clone_pet.transform.localScale);

            obj.name="Pet";
            Tools.findObjInChild(obj,"Lab-name").GetComponent<UILabel>().text=_pets[i].NameContainColor+" Lv."+_pets[i].PetLv;
			if(_useType==0)
			{
				Tools.findObjInChild(obj,"Lab-value").GetComponent<UILabel>().text=_pets[i].CurHpValue+"/"+_pets[i].GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxHP);
			}
			else if(_useType==1)
			{
                Tools.findObjInChild(obj,"Lab-value").GetComponent<UILabel>().text=_pets[i].CurMpValue+"/"+_pets[i].GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxMP);
			}
            else if(_useType==2)
            {
                Tools.findObjInChild(obj,"Lab-value").GetComponent<UILabel>().text=_pets[i].CurExpValue+"/"+_pets[i].GetNextExp();
            }
            obj.AddComponent<UILink>().MySprite=_pets[i];
            _PetObj.Add(obj);
        }
        _pets=null;
        _obj_clone_pet.SetActive(false);
    }

    private void UpdateBtnBackground(GameObject obj_click,bool isSelect)
    {
        // Marks a tab as selected or not by swapping its normal sprite; a null object is ignored.
        if(obj_click)
        {
            if(isSelect)
            {
                obj_click.GetComponent<UIButton>().normalSprite="menubg_pub14";
            }
            else
            {
                obj_click.GetComponent<UIButton>().normalSprite="menubg_pub15";
            }
        }
    }

    private void ClickBtn(GameObject sender)
    {
        // Moves the highlight from the previously highlighted tab to sender; clicking the
        // highlighted tab again changes nothing.
        if(!sender.Equals(_obj_Btn_preClick))
        {
            UpdateBtnBackground(sender,true);
            UpdateBtnBackground(_obj_Btn_preClick,false);
            
            _obj_Btn_preClick=sender;
        }
    }

    private void SaleGoods_EnterStore(int flag)
    {
        // Removes the selected good's cell after the server confirmed that the good left the bag.
        // flag 1 also credits SellPrice*Count, removes the good from _bagGoods, updates tasks and
        // records it in GameData.repoGoods. flag 2 only reshapes the grid, because the 753 reply
        // updates the data itself.
        for(int i=0;i<_Goods.Count;i++)
        {
            if(_Goods[i]._obj_item!=null)
            {
                // The cell is found by comparing object references, since _curGrid is only a
                // struct copy of the list entry.
                if(_curGrid._obj_item==_Goods[i]._obj_item)
                {
                    // The good is kept before clearing, so that money and removal below still know
                    // it. Clearing changes only the copy; the list entry is emptied later by
                    // sortItem or sortChoiceItem.
                    Goods good=null;
                    good=_curGrid.good;
                    _curGrid.good=null;
                    
                    if(state==STATE_BagUI._STATE_main)
                    {
                        // The cell is drawn as empty before it is moved behind the remaining
                        // goods.
                        Tools.findObjInChild(_curGrid._obj_item,"Spr-Icon").SetActive(false);
                        Tools.findObjInChild(_curGrid._obj_item,"Lab-Name").SetActive(true);
                        Tools.findObjInChild(_curGrid._obj_item,"Lab-Count").SetActive(false);
                        _curGrid._obj_item.transform.Find("Spr-binding").gameObject.SetActive(false);
                        
                        // On page 1 with more than 16 goods, the emptied cell will move onto a
                        // later page, so it is hidden now.
                        if(_curPage==1 && _curPage<_totalPage && Goods.GetBagGoodsNum(GameData.mainRole)>_pageNumber)
                        {
                            _curGrid._obj_item.SetActive(false);
                        }
                        _curGrid._obj_item=null;

                        // sortItem runs before _bagGoods loses the good, so its count still
                        // includes the removed one.
                        sortItem(i);
                    
                        if(flag==1)
                        {
                            GameData.mainRole.AddMoney(good.SellPrice*good.Count,902,1,"背包卖出物品");
                            GameData.mainRole._bagGoods=Goods.RemoveOneFromArr(GameData.mainRole._bagGoods,good);
                            TaskManager.GetInstance().UpdateAcceptedTask(GameData.mainRole);

                            RepoGoodsManager repo=new RepoGoodsManager(good);
                            // When repoGoods already holds 16 or more entries, its last entry is
                            // dropped before the sold good is added.
                            if(GameData.repoGoods!=null && GameData.repoGoods.Length>=_pageNumber)
                            {
                                RepoGoodsManager[] tempRepo=new RepoGoodsManager[GameData.repoGoods.Length-1];
                                System.Array.Copy(GameData.repoGoods,0,tempRepo,0,GameData.repoGoods.Length-1);
                                GameData.repoGoods=tempRepo;
                            }
                            GameData.repoGoods=RepoGoodsManager.AddRepoGoodsToArr(GameData.repoGoods,repo);
                        }
                        
                        // Steps back one page when the removed cell opened a page that is now
                        // empty. E.g. 17 goods viewed on page 2: removing index 16 leaves 16,
                        // 16%16 == 0 and 16 ≥ 16, so page 1 is shown.
                        if(i>0 && i%_pageNumber==0)
                        {
                            if(Goods.GetBagGoodsNum(GameData.mainRole)%_pageNumber==0 && i>=Goods.GetBagGoodsNum(GameData.mainRole))
                            {
                                _curPage--;
                                SetActive_obj_forPage(_curPage);

                                _label_PageNum.text=_curPage+"/"+_totalPage;
                            }
                        }
                    }
                    else
                    {
                        Tools.findObjInChild(_curGrid._obj_item,"Spr-Icon").SetActive(false);
                        Tools.findObjInChild(_curGrid._obj_item,"Lab-Name").SetActive(true);
                        Tools.findObjInChild(_curGrid._obj_item,"Lab-Count").SetActive(false);
                        _curGrid._obj_item.transform.Find("Spr-binding").gameObject.SetActive(false);

                        // The removed good's own type is passed on, and sortChoiceItem counts
                        // goods of that type.
                        sortChoiceItem(i,good.GoodsType);
                        
                        if(flag==1)
                        {
                            GameData.mainRole.AddMoney(good.SellPrice*good.Count,902,1,"背包卖出物品");
                            GameData.mainRole._bagGoods=Goods.RemoveOneFromArr(GameData.mainRole._bagGoods,good);
                            TaskManager.GetInstance().UpdateAcceptedTask(GameData.mainRole);

                            RepoGoodsManager repo=new RepoGoodsManager(good);
                            if(GameData.repoGoods!=null && GameData.repoGoods.Length>=_pageNumber)
                            {
                                RepoGoodsManager[] tempRepo=new RepoGoodsManager[GameData.repoGoods.Length-1];
                                System.Array.Copy(GameData.repoGoods,0,tempRepo,0,GameData.repoGoods.Length-1);
                                GameData.repoGoods=tempRepo;
                            }
                            GameData.repoGoods=RepoGoodsManager.AddRepoGoodsToArr(GameData.repoGoods,repo);
                        }
                        
                        int Count=0;
                        // For flag 1 this count is taken after the removal above, so it no longer
                        // includes the removed good.
                        Count=Goods.GetGoodsCount(good.GoodsType,GameData.mainRole,0);
                        // When the removed cell opened a page and the remaining count fills whole
                        // pages, the view steps back if its page is now past the goods, and one
                        // page is taken off the total.
                        if(i>0 && i%_pageNumber==0 && Count%_pageNumber==0)
                        {
                            if(i>=Count)
                            {
                                _curPage--;
                                SetActive_obj_forPage(_curPage);
                            }
                            
                            if(_Goods!=null && _Goods.Count>0 && _curPage<_totalPage)
                            {
                                // Collects the goods of cells at or beyond _totalPage*16, then
                                // destroys and removes the cell holding each of them.
                                List<Goods> _goods=new List<Goods>();
                                for(int index=_totalPage*_pageNumber;index<_Goods.Count;index++)
                                {
                                    _goods.Add(_Goods[index].good);
                                }
                                
                                for(int index1=0;_goods!=null && index1<_goods.Count;index1++)
                                {
                                    for(int index2=0;index2<_Goods.Count;index2++)
                                    {
                                        if(_goods[index1]==_Goods[index2].good)
                                        {
                                            Destroy(_Goods[index2]._obj_item);
                                            _Goods.Remove(_Goods[index2]);
                                            break;
                                        }
                                    }
                                }
                                
                                _goods=null;
                            }
                            _totalPage--;
                            _label_PageNum.text=_curPage+"/"+_totalPage;
                        }
                    }
                    good=null;
                    break;
                }
            }
        }
    }

    public void sortChoiceItem(int selectIndex,Goods.GOODS_TYPE goodsType)
    {
        // Filtered-view version of sortItem. The count comes from Goods.GetGoodsCount for
        // goodsType, and this method hides and detaches the selected cell itself. Cells after
        // selectIndex move up one slot, the emptied cell goes to slot count-1, and the selection
        // moves to the cell that took selectIndex.
        if(_Goods!=null && _Goods.Count>0 && selectIndex<_Goods.Count)
        {
            if(selectIndex>=0)
            {
                int _count=0;

                _count=Goods.GetGoodsCount(goodsType,GameData.mainRole,0);
                
                //将最后一个隐藏 
                if(_curPage==1 && _curPage<_totalPage && _count>_pageNumber)
                {
                    _curGrid._obj_item.SetActive(false);
                }
                _curGrid._obj_item=null;

                if(selectIndex<_count)
                {
                    Grid emptyGrid=_Goods[selectIndex];
                    
                    // The first cell of the next page will shift onto this page's last slot, so it
                    // is made visible; e.g. page 1 with 20 goods shows cell 16.
                    if(_curPage<_totalPage && _curPage*_pageNumber<_count)
                    {
                        if(_Goods[_curPage*_pageNumber]._obj_item!=null)
                        {
                            _Goods[_curPage*_pageNumber]._obj_item.SetActive(true);
                        }
                    }
                    
                    // Each shifted cell is placed for its new index. E.g. index 16 moving to 15
                    // goes from (60,150) on page 2 to (300,-90) on page 1.
                    for(int i=selectIndex+1;GameData.mainRole._bagGoods!=null && i<_count;i++)
                    {
                        _Goods[i-1]=_Goods[i];
                        _Goods[i]._obj_item.transform.localPosition=Tools.GetVector3(60+(i-1)%_pageNumber%_lineNum*_space,150-(i-1)%_pageNumber/_lineNum*_space,-1);
                    }
                
                    int _index=_count-1;
                    emptyGrid.good=null;
                    _Goods[_index]=emptyGrid;
                    _Goods[_index]._obj_item.transform.localPosition=Tools.GetVector3(60+_index%_pageNumber%_lineNum*_space,150-_index%_pageNumber/_lineNum*_space,-1);
                    // On a later page, the emptied cell lands on a following page while more goods
                    // remain, so it is hidden.
                    if(_curPage>1 && _count>_curPage*_pageNumber)
                    {
                        _Goods[_index]._obj_item.SetActive(false);
                    }
                }
                
                // E.g. with 5 goods, removing index 1 selects the cell that moved into slot 1.
                // Removing the last one, index 4, selects index 3, and removing index 0 selects
                // index 0.
                if(selectIndex>0)
                {
                    if(selectIndex!=(_count-1))
                    {
                        _curGrid=_Goods[selectIndex];
                    }
                    else
                    {
                        _curGrid=_Goods[selectIndex-1];
                    }
                }
                else
                {
                    _curGrid=_Goods[0];
                }
            }
            else
            {
                // A negative index falls back to the first cell.
                _curGrid=_Goods[0];
            }
            UpdateInfo(_curGrid.good);
        }
    }
    
    public void sortItem(int selectIndex)
    {
        // Closes the gap left by a removed cell in the unfiltered view. The count from
        // GetBagGoodsNum still includes the removed good, because SaleGoods_EnterStore calls this
        // before _bagGoods changes.
        if(_Goods!=null && _Goods.Count>0 && selectIndex<_Goods.Count)
        {
            if(selectIndex>=0)
            {
                if(selectIndex<Goods.GetBagGoodsNum(GameData.mainRole))
                {
                    // E.g. 5 goods with index 1 removed: cells 2 to 4 move to slots 1 to 3 and the
                    // emptied cell becomes slot 4.
                    Grid emptyGrid=_Goods[selectIndex];
                    
                    if(_curPage<_totalPage && _curPage*_pageNumber<Goods.GetBagGoodsNum(GameData.mainRole))
                    {
                        if(_Goods[_curPage*_pageNumber]._obj_item!=null)
                        {
                            _Goods[_curPage*_pageNumber]._obj_item.SetActive(true);
                        }
                    }
                    
                    for(int i=selectIndex+1;GameData.mainRole._bagGoods!=null && i<Goods.GetBagGoodsNum(GameData.mainRole);i++)
                    {
                        _Goods[i-1]=_Goods[i];
                        _Goods[i]._obj_item.transform.localPosition=Tools.GetVector3(60+(i-1)%_pageNumber%_lineNum*_space,150-(i-1)%_pageNumber/_lineNum*_space,-1);
                    }
                
                    // The emptied cell goes to the last goods slot, ahead of the empty and locked
                    // cells that already follow it.
                    int _index=Goods.GetBagGoodsNum(GameData.mainRole)-1;
                    emptyGrid.good=null;
                    _Goods[_index]=emptyGrid;
                    _Goods[_index]._obj_item.transform.localPosition=Tools.GetVector3(60+_index%_pageNumber%_lineNum*_space,150-_index%_pageNumber/_lineNum*_space,-1);
                    if(_curPage>1 && Goods.GetBagGoodsNum(GameData.mainRole)>_curPage*_pageNumber)
                    {
                        _Goods[_index]._obj_item.SetActive(false);
                    }
                }
                
                if(selectIndex>0)
                {
                    if(selectIndex!=(Goods.GetBagGoodsNum(GameData.mainRole)-1))
                    {
                        _curGrid=_Goods[selectIndex];
                    }
                    else
                    {
                        _curGrid=_Goods[selectIndex-1];
                    }
                }
                else
                {
                    _curGrid=_Goods[0];
                }
            }
            else
            {
                _curGrid=_Goods[0];
            }
            UpdateInfo(_curGrid.good);
        }
    }

    private void InitAllGrid()
    {
        // Builds the unfiltered grid from scratch. Every non-null good flagged _isInBag is
        // included except task and special-task goods, followed by empty cells up to
        // _bagGrid_Total, with cells from _bagGrid_Open onward drawn as locked.
        if(_Goods!=null)
        {
            foreach(Grid g in _Goods)
            {
                Destroy(g._obj_item);
            }
            _Goods=null;
        }
        _Goods=new List<Grid>();
        
        // One struct is reused for every cell. Add stores a copy, so changing it afterwards does
        // not affect cells already in the list.
        Grid _grid=new Grid();
        
        GameObject _Prefab_Item=Tools.findObjInChild(_obj_allGrid_parent,"Item");
        
        Goods[] goodsSort=null;
        
        for(int i=0;GameData.mainRole._bagGoods!=null && i<GameData.mainRole._bagGoods.Length;i++)
        {
            if(GameData.mainRole._bagGoods[i]!=null &&
                GameData.mainRole._bagGoods[i].GoodsType!=Goods.GOODS_TYPE._GOODS_TYPE_TASK &&
                GameData.mainRole._bagGoods[i].GoodsType!=Goods.GOODS_TYPE._GOODS_TYPE_SpecialTask)
            {
                if(GameData.mainRole._bagGoods[i]._isInBag)
                {
                    goodsSort=Goods.AddGoodsToArr(goodsSort,GameData.mainRole._bagGoods[i]);
                }
            }
        }

        for(int i=0;goodsSort!=null && i<goodsSort.Length;i++)
        {   
            // Position is derived from the index; e.g. i=21 is on page 2, column 1, row 1, at
            // (140,70).
            int _realPosX=60+i%_pageNumber%_lineNum*_space;
            int _realPosY=150-i%_pageNumber/_lineNum*_space;

            if(goodsSort[i]!=null)
            {
                _grid.good=goodsSort[i];
            
                _grid._obj_item=Tools.Instantiate(_Prefab_Item,_obj_allGrid_parent.transform,Tools.GetVector3(_realPosX,_realPosY,-1),_Prefab_Item.transform.localScale);
                _grid._obj_item.name="Grid";
                
                setGridShow(_grid,i);
            
                _Goods.Add(_grid);
            }
        }
        
        goodsSort=null;
        
        _curPage=1;
        // The page count rounds up: 40 total cells give 40/16 = 2 with remainder 8, so 3 pages.
        _totalPage=(byte)(GameData.mainRole._bagGrid_Total/_pageNumber);
        if(GameData.mainRole._bagGrid_Total%_pageNumber!=0)
        {
            _totalPage+=1;
        }
        _label_PageNum.text="页 "+_curPage+"/"+_totalPage; 
        
        // Empty and locked cells follow the goods, so the goods fill the lowest indices.
        if(_Goods.Count<GameData.mainRole._bagGrid_Total)
        {
            int _start=_Goods.Count;
            
            for(int i=_start;i<GameData.mainRole._bagGrid_Total;i++)
            {
                int _realPosX=60+i%_pageNumber%_lineNum*_space;
                int _realPosY=150-i%_pageNumber/_lineNum*_space;

                _grid.good=null;
                
                _grid._obj_item=Tools.Instantiate(_Prefab_Item,_obj_allGrid_parent.transform,Tools.GetVector3(_realPosX,_realPosY,-1),_Prefab_Item.transform.localScale);
                _grid._obj_item.name="Grid";
                
                if(i>=_pageNumber)
                {
                    _grid._obj_item.SetActive(false);
                }
                else
                {
                    _grid._obj_item.SetActive(true);
                }

                // Locked cells get the slot03 background and no name label; OpenGrid turns them
                // back to slot02.
                if(i>=GameData.mainRole._bagGrid_Open)
                {
                    UISprite obj=Tools.findObjInChild(_grid._obj_item,"Spr-bg").GetComponent<UISprite>();
                    obj.spriteName="menubg_slot03";
                    Tools.findObjInChild(_grid._obj_item,"Lab-Name").SetActive(false);
                }
                Tools.findObjInChild(_grid._obj_item,"Lab-Count").SetActive(false);
                _Goods.Add(_grid);
            }
        }
        // The template is hidden once cloning is done. Each clone's visibility was already set by
        // its page.
        _Prefab_Item.SetActive(false);

        // Shows used over open, where used is open minus free; e.g. 30 open with 8 free shows
        // 22/30.
        _label_OpenGrid.text=(GameData.mainRole._bagGrid_Open-GameData.mainRole.GetBagSurplusGrid())+"/"+GameData.mainRole._bagGrid_Open;

        if(_Goods!=null && _Goods.Count>0)
        {
            _curGrid=_Goods[0];
            UpdateInfo(_curGrid.good);
        }
		
		_isRefresh=false;
    }

    public void UpdateInfo(Goods goods)
    {
        // Fills the detail side for a good or clears it for null. It sets the icon, name and type
        // or level lines, lays out the action buttons and moves the selection frame onto _curGrid.
        // It then rebuilds the scrolling description (equipment attributes, note text, gift
        // contents and source links), each placed below the previous one by the running offset
        // _space_4.
        if(goods!=null)
        {
            // Schedules a scroll reset for after the rows built below exist.
            StartCoroutine("DoRefresh");
            
            Texture _goodsSpr=Tools.Load(goods.GetIcon()) as Texture;
            _Texture_icon.mainTexture=_goodsSpr;
            _Texture_icon.gameObject.SetActive(true);
            _obj_empty.SetActive(false);
            
            _label_name.text=goods.GoodsName+string.Empty;
            
            if(goods.Binding==1)
            {
                obj_binding.SetActive(true);
            }
            else
            {
                obj_binding.SetActive(false);
            }
            
            if(goods.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common)
            {
                Equip_Com _equip_Com=(Equip_Com)goods;
				// The level requirement turns red ([ff0000]) when the player's level is below it.
				if(GameData.mainRole.Lv>=_equip_Com.NeedLv)
                {
                    _label_lv.text="[ffff00]等级需求[-]："+_equip_Com.NeedLv+"级";
                }
                else
                {
                    _label_lv.text="[ffff00]等级需求[-][ff0000]："+_equip_Com.NeedLv+"级";
                }
                _label_lv.gameObject.SetActive(true);
                
                // A strengthened equip shows its level after the name, e.g. "Sword +3".
                if(_equip_Com.StrengthenCurLv>0)
                {
                    _label_name.text=goods.GoodsName+" +"+_equip_Com.StrengthenCurLv;
                }
                
                _label_profession.text=LabelProfession(goods);
                _label_profession.gameObject.SetActive(true);
            }
            else if(
				goods.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem || 
                goods.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_mapIdentify_Card ||
				goods.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_STUFF || 
				goods.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_TASK || 
				goods.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_SpecialTask || 
				goods.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_TakeAward ||
				goods.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_SOUL ||
				goods.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_GEM_Stone ||
				goods.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_CARD)
            {
                if(goods.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem)
                {
                    _label_lv.text="[ffff00]物品类型[-]：宝玉";
                }
                else if(goods.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_mapIdentify_Card)
                {
                    _label_lv.text="[ffff00]物品类型[-]：图鉴卡片";
                }
                else if(goods.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_TASK)
                {
                    _label_lv.text="[ffff00]物品类型[-]：任务";
                }
                else if(goods.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_SpecialTask)
                {
                    _label_lv.text="[ffff00]物品类型[-]：特殊任务";
				}
				else if(goods.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_STUFF)
				{
					_label_lv.text="[ffff00]物品类型[-]：材料";
				}
				else if(goods.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_TakeAward)
                {
                    _label_lv.text="[ffff00]物品类型[-]：抽奖";
                }
				else if(goods.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_SOUL)
				{
					_label_lv.text="[ffff00]物品类型[-]：魂";
				}
				else if(goods.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_GEM_Stone)
				{
					_label_lv.text="[ffff00]物品类型[-]：宝石";
				}
				else if(goods.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_CARD)
				{
					_label_lv.text="[ffff00]物品类型[-]：卡片";
				}
                _label_lv.gameObject.SetActive(true);
                _label_profession.gameObject.SetActive(false);
            }
            else if(goods.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_Equip_Fashion)
            {
                // Fashion items put the profession line in _label_lv and the expiry time in
                // _label_profession.
                Equip_Fashion equip_Fashion=(Equip_Fashion)goods;
                
				_label_lv.text=LabelProfession(goods);
                _label_profession.text="[ffff00]过期时间：[-]"+equip_Fashion.GetTimeOutStr();
                _label_profession.gameObject.SetActive(true);
            }
            else if(goods.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_consumeItem ||
					goods.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_GIFT || 
					goods.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_RoleSkillBook)
            {
				if(goods.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_consumeItem)
				{
					_label_lv.text="[ffff00]物品类型[-]：消耗道具";
				}
				else if(goods.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_GIFT)
				{
					_label_lv.text="[ffff00]物品类型[-]：礼包";
				}
                else if(goods.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_RoleSkillBook)
                {
                    _label_lv.text=LabelProfession(goods);
                }
                _label_lv.gameObject.SetActive(true);
                
                Item item=(Item)goods;
                if(GameData.mainRole.Lv>=item.NeedLevel)
                {
                    _label_profession.text="[ffff00]等级需求[-]："+item.NeedLevel+"级";
                }
                else
                {
                    _label_profession.text="[ffff00]等级需求[-][ff0000]："+item.NeedLevel+"级";
                }
                
                _label_profession.gameObject.SetActive(true);
            }
			
            // Buttons stack upward from (-65,-125), 55 apart: the first one shown takes y -125 and
            // the next one -70.
            int _btn_x=-65;
            int _btn_y=-125;
            int _btn_space=55;
			
            // With flag 1 only the move-to-store button is placed; the other buttons keep whatever
            // state they already had.
            if(_openFlag==1)
            {
                _obj_Btn_enterStore.SetActive(true);
                _obj_Btn_enterStore.transform.localPosition=Tools.GetVector3(_btn_x,_btn_y,0);
            }
            else
            {
                _obj_Btn_enterStore.SetActive(false);
                _obj_Btn_equip.SetActive(false);
                _obj_Btn_open.SetActive(false);
                _obj_Btn_use.SetActive(false);
                _obj_Btn_sale.SetActive(false);
                
                // Everything except gifts and task goods can be sold; gifts get only the open
                // button.
                if(goods.GoodsType!=Goods.GOODS_TYPE._GOODS_TYPE_GIFT && 
                   goods.GoodsType!=Goods.GOODS_TYPE._GOODS_TYPE_TASK && 
				   goods.GoodsType!=Goods.GOODS_TYPE._GOODS_TYPE_SpecialTask)
                {
					_obj_Btn_sale.SetActive(true);
					_obj_Btn_sale.transform.localPosition=Tools.GetVector3(_btn_x,_btn_y,0);
                    if(goods.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_consumeItem)
                    {
                        Item item=(Item)goods;
                        // Consumables whose use range is 1 get no use button.
                        if(item.GetUseRange()!=1)
                        {
                            _obj_Btn_use.SetActive(true);
                            _btn_y+=_btn_space;
                            _obj_Btn_use.transform.localPosition=Tools.GetVector3(_btn_x,_btn_y,0);
                        }
                    }
                    else if(goods.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_mapIdentify_Card)
                    {
                        _obj_Btn_use.SetActive(true);
                        _btn_y+=_btn_space;
                        _obj_Btn_use.transform.localPosition=Tools.GetVector3(_btn_x,_btn_y,0);
                    }
					else if(
						Goods.IsEquipType(goods.GoodsType))
					{
                        // The equip button appears when the profession list contains the player's
                        // Series or 0, or when the list is null.
                        if(Tools.intArrContain(goods.GetProfessions(),GameData.mainRole.Series) || Tools.intArrContain(goods.GetProfessions(),0) || goods.GetProfessions()==null)
						{
                            _obj_Btn_equip.SetActive(true);
                            _btn_y+=_btn_space;
                            _obj_Btn_equip.transform.localPosition=Tools.GetVector3(_btn_x,_btn_y,0);
						}
					}
                    else if(goods.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_TakeAward)
                    {
                        _obj_Btn_use.SetActive(true);
                        _btn_y+=_btn_space;
                        _obj_Btn_use.transform.localPosition=Tools.GetVector3(_btn_x,_btn_y,0);
                    }
                    else if(goods.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_RoleSkillBook)
                    {
                        _obj_Btn_use.SetActive(true);
                        _btn_y+=_btn_space;
                        _obj_Btn_use.transform.localPosition=Tools.GetVector3(_btn_x,_btn_y,0);
                    }
                }
                else if(goods.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_GIFT)
                {
                    _obj_Btn_open.SetActive(true);
                    _obj_Btn_open.transform.localPosition=Tools.GetVector3(_btn_x,_btn_y,0);
                }
            }
            
            _obj_Ani.SetActive(true);
            // The selection frame is moved over the selected cell at z -4, so _curGrid must hold a
            // live cell here.
            _obj_Ani.transform.localPosition=Tools.GetVector3(_curGrid._obj_item.transform.localPosition.x,_curGrid._obj_item.transform.localPosition.y,-4);
            
            _obj_findAlert.gameObject.SetActive(true);
            _obj_source.gameObject.SetActive(true);
            _obj_note.gameObject.SetActive(true);
        }
        else
        {
            _Texture_icon.gameObject.SetActive(false);
            obj_binding.SetActive(false);
            _obj_empty.SetActive(true);
            
            _label_name.text=string.Empty;
            _label_lv.text=string.Empty;
            _label_profession.text=string.Empty;
            
            _obj_findAlert.gameObject.SetActive(false);
            _obj_source.gameObject.SetActive(false);
            _obj_note.gameObject.SetActive(false);
            _obj_Ani.SetActive(false);
            
            _obj_Btn_enterStore.SetActive(false);
            _obj_Btn_equip.SetActive(false);
            _obj_Btn_open.SetActive(false);
            _obj_Btn_use.SetActive(false);
            _obj_Btn_sale.SetActive(false);
        }
        
        // Every child not named OldLab… belongs to the previous description. Unity's Destroy takes
        // effect at the end of the frame, so stepping through childCount still visits each child.
        for(int i=0;i<_obj_parent.transform.childCount;i++)
        {
            Transform obj=_obj_parent.transform.GetChild(i);
            if(!obj.name.StartsWith("OldLab"))
            {
                Destroy(obj.gameObject);
            }
        }
        
        if(goods!=null)
        {
            const int _x=25;//每行相差的高度
            
            int _space_4=13;//备注说明等（不固定的）与界面初始高度的差距
            
            if(Goods.IsEquipType(goods.GoodsType))
            {   
                // For equipment the note starts below the attribute block, whose height
                // GetEquipLine returns.
                _space_4=GetEquipLine((Equip)goods,_obj_parent,_obj_equipInfo,_obj_content);
            }
            
            // _space_4 is a downward offset: each anchor or row is placed at y = -_space_4, then
            // the offset grows by that row's height.
            _obj_note.localPosition=Tools.GetVector3(88,-_space_4,0);
            _space_4+=20;
            GameObject _clone_child=null;
            _clone_child=NGUITools.AddChild(_obj_parent,_obj_content);
            _clone_child.transform.localPosition=Tools.GetVector3(-29,-_space_4,0);
            _clone_child.name="label";
            UILabel _label=Tools.findObjInChild(_clone_child,"Lab-content").GetComponent<UILabel>();
            _clone_child.SetActive(true);
            
            int _count=0;
            if(goods.Note!=null)
            {   
                _label.text=goods.Note;
                // Line count from the estimated width, plus one more line when Length*25 exceeds
                // 240 and is not a multiple of 240. E.g. 30 wide characters: 600/240 = 2 lines,
                // and 750 % 240 = 30, so 3 lines.
                int _width=(int)GetStrWidth(goods.Note)/240;
                _count+=(_width>0)?_width:1;
                if(goods.Note.Length*_x>240 && goods.Note.Length*_x%240!=0)
                {
                    _count+=1;
                }
            }
            // The label height uses 25 per line, but the offset advances only 20 per line.
            _label.height=_count*_x;
            _space_4+=_count*20;
            
            // Each reward is listed 20 lower than the previous one. Kinds 2 and 3 are goods (name
            // * count), 4 is a pet (name * 1), and 1 is a text taken from field 2 with its amount
            // from field 1.
            if(goods.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_GIFT)
            {
                Item item=(Item)goods;
                object[][] awardArr=GameTools.GetAwardsNote(item.GainGoods);
                if(awardArr!=null && awardArr.Length>0)
                {
                    _clone_child=NGUITools.AddChild(_obj_parent,_obj_content);
                    _clone_child.transform.localPosition=Tools.GetVector3(-29,-_space_4,0);
                    _clone_child.name="label";
                    Tools.findObjInChild(_clone_child,"Lab-content").GetComponent<UILabel>().text="打开可获得：";
                    
                    for(int index=0;index<awardArr.Length;index++)
                    {
                        _space_4+=20;
                        _clone_child=NGUITools.AddChild(_obj_parent,_obj_content);
                        _clone_child.transform.localPosition=Tools.GetVector3(-29,-_space_4,0);
                        _clone_child.name="label";
                        if((int)awardArr[index][0]==2 || (int)awardArr[index][0]==3)
                        {
                            Goods _goods=(Goods)awardArr[index][1];
                            Tools.findObjInChild(_clone_child,"Lab-content").GetComponent<UILabel>().text=_goods.GoodsName+" * "+_goods.Count;
                        }
                        else if((int)awardArr[index][0]==4)
                        {
                            Pet _pet=(Pet)awardArr[index][1];
                            Tools.findObjInChild(_clone_child,"Lab-content").GetComponent<UILabel>().text=_pet.Name+" * 1";
                        }
                        else if((int)awardArr[index][0]==1)
                        {
                            Tools.findObjInChild(_clone_child,"Lab-content").GetComponent<UILabel>().text=(string)awardArr[index][2]+" * "+awardArr[index][1];
                        }
                    }
                    
                    _space_4+=20;
                }
            }
            
            // The scroll bar is reset to the top with zero size before the source list is added.
            _scrollBar.value=0;
            _scrollBar.barSize=0;
            
            _obj_source.localPosition=Tools.GetVector3(88,-_space_4,0);
            _space_4+=20;
            
            int _maxWidth=220;
            int _curWidth=0; 
            string[][] _source=null;
            // GetSource(2) is split into '|' entries of ',' fields; field 0 of each entry is the
            // scheme type.
            _source=Tools.splitStrToStrArr2(goods.GetSource(2),"|",",");
            if(_source!=null)
            {
                for(int index=0;index<_source.Length;index++)
                {
                    GameObject _obj_click=Tools.Instantiate(_obj_clickBtn,_obj_parent.transform,Tools.GetVector3(0,0,-1),_obj_clickBtn.transform.localScale);
                    _obj_click.name="ClickBtn-"+(index+1);
                    UILabel _title=_obj_click.GetComponent<UILabel>();
                    BoxCollider _collider=_obj_click.GetComponent<BoxCollider>();
                    // LinkObject stores scheme-1 first, and OnMyClick adds 1 back. UI links keep
                    // the UI id, move links fields 2 and 3, and instance links field 2 as an int
                    // and fields 3 to 5 as floats.
                    if(Tools.str2int(_source[index][0])==(int)SCHEME._SCHEME_TYPE_UI)
                    {
                        _obj_click.AddComponent<UILink>().LinkObject=new float[]{Tools.str2int(_source[index][0])-1,Tools.str2int(_source[index][1])};
                        _title.text=FunctionModule.GetFunctionName(Tools.str2int(_source[index][1]));
                    }
                    else if(Tools.str2int(_source[index][0])==(int)SCHEME._SCHEME_TYPE_MOVE)
                    {
                        _obj_click.AddComponent<UILink>().LinkObject=new float[]{Tools.str2int(_source[index][0])-1,Tools.str2int(_source[index][2]),Tools.str2int(_source[index][3])};
                        _title.text=FunctionModule.GetFunctionName(Tools.str2int(_source[index][1]));
                    }
                    else if(Tools.str2int(_source[index][0])==(int)SCHEME._SCHEME_TYPE_INSTANCE)
                    {
                        _obj_click.AddComponent<UILink>().LinkObject=new float[]{Tools.str2int(_source[index][0])-1,Tools.str2int(_source[index][2]),Tools.str2float(_source[index][3]),Tools.str2float(_source[index][4]),Tools.str2float(_source[index][5])};
                        _title.text=FunctionModule.GetFunctionName(Tools.str2int(_source[index][1]));
                    }
                    else if(Tools.str2int(_source[index][0])==(int)SCHEME._SCHEME_TYPE_DESCRIPTION)
                    {
                        // Description entries are plain white text with the collider turned off,
                        // so they cannot be clicked.
                        _title.text=_source[index][1];
                        _title.color=Color.white;
                        _collider.enabled=false;
                    }
                    
                    int _base_X=88;
                    if(_curWidth+_title.width>=_maxWidth)
                    {
                        _curWidth=0;
                        _space_4+=20;
                    }
                    _obj_click.transform.localPosition=Tools.GetVector3(_base_X+_curWidth,-_space_4,-1);
                    // The width is rounded down to a multiple of 10 before advancing.
                    _curWidth+=_title.width-(_title.width%10);
                }
                // The find-alert anchor goes 25 below the last source line; without sources, the
                // source and alert anchors are hidden.
                _space_4+=25;

                _obj_findAlert.localPosition=Tools.GetVector3(88,-_space_4,0);
                _obj_findAlert.gameObject.SetActive(true);
                _obj_source.gameObject.SetActive(true);
            }
            else
            {
                _obj_findAlert.gameObject.SetActive(false);
                _obj_source.gameObject.SetActive(false);
            }
        }
    }

    public static float GetStrWidth(string str,float scale=1)
    {
        // Estimates the drawn width of text. Markup between '[' and ']' or '<' and '>' is skipped;
        // ASCII characters count 10*scale and others 20*scale; the result is at least 1.
        bool isColor=false;
        float _width=0;
        
        for(int index=0;index<str.Length;index++)
        {
            char _char=str[index];
            if(_char=='[')
            {
                if(index+2<str.Length)
                {
                    char _char1=str[index+1];
                    char _char2=str[index+2];
                    // A '[' followed by "0x" does not start skipped markup, so the characters
                    // after it are counted.
                    if(_char1=='0' && _char2=='x')
                    {
                        isColor=false;
                    }
                    else
                    {
                        isColor=true;
                    }
                }
                else
                {
                    isColor=true;
                }
            }
            else if(_char=='<')
            {
                isColor=true;
            }
            else if(_char==']' || _char=='>')
            {
                isColor=false;
            }
            else if(!isColor)
            {
                if('\0'<_char && _char<128)
                {
                    _width+=20*scale/2;
                }
                else
                {
                    _width+=20*scale;
                }
            }
        }
        // E.g. "[ff0000]ab中[-]" gives 10+10+20 = 40; an empty or all-markup string gives 1.
        return (_width>0)?_width:1;
    }
    
    public static string LabelProfession(Goods goods)
    {
        // Builds the profession line from GetProfessions(). It is empty when the list is null, a
        // fixed all-series text when the first entry is 0 or less, and otherwise the series names
        // joined by '、'. The names are in red when neither the player's Series nor 0 is listed.
        string str=string.Empty;
        byte[] _professionArr=goods.GetProfessions();
        if(_professionArr!=null)
        {
            if(Tools.intArrContain(_professionArr,GameData.mainRole.Series) || Tools.intArrContain(_professionArr,0))
            {
                str="[ffff00]适合于[-]：";
            }
            else
            {
                str="[ffff00]适合于：[-][ff0000]";
            }
            
            if(_professionArr[0]<=0)
            {
                str="[ffff00]全职业";
            }
            else
            {
                for(int index=0;index<_professionArr.Length;index++)
                {
                    str+=GetSeriesName(_professionArr[index]);
                    if(index!=_professionArr.Length-1)
                    {
                        str+="、";
                    }
                }
            }
        }
        return str;
    }
    
    public static string GetSeriesName(int num)
    {
        // Series 1 to 4 map to fixed names; any other number gives an empty string.
        string str=string.Empty;
        if(num==1)
        {
            str="战士系";
        }
        else if(num==2)
        {
            str="法师系";
        }
        else if(num==3)
        {
            str="驯兽师系";
        }
		else if(num==4)
		{
			str="弓手系";
		}
        return str;
    }

    public static int GetEquipLine(Equip equip,GameObject obj_parent,GameObject obj_equip_info,GameObject obj_content,int x_start=-29,int y_start=-13)
    {   
        // Clones attribute rows into obj_parent 18 apart and returns the block height. _line
        // counts the rows used and starts at 1 for the base header placed at y_start.
        int _line=1;
        GameObject _clone_child=null;
        string[][][] _attrs=Equip.GetEquipAttributeStrArr(equip);
        if(_attrs!=null)
        {
            if(_attrs[0]!=null)
            {
                _clone_child=NGUITools.AddChild(obj_parent,obj_content);
                _clone_child.transform.localPosition=Tools.GetVector3(x_start,y_start,0);
                _clone_child.name="label";
                if(equip.GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem)
                {
                    Tools.findObjInChild(_clone_child,"Lab-content").GetComponent<UILabel>().text="              -----属性-----";
                }
                else
                {
                    Tools.findObjInChild(_clone_child,"Lab-content").GetComponent<UILabel>().text="          -----基础属性-----";
                }
                _clone_child.SetActive(true);
                
                string[][] _baseAttrArr=_attrs[0];
                for(int index=0;index<_baseAttrArr.Length;index++)
                {
                    _clone_child=NGUITools.AddChild(obj_parent,obj_equip_info);
                    // Base rows sit 18, 36, … below the header.
                    _clone_child.transform.localPosition=Tools.GetVector3(x_start,-18*(index+1)+y_start,0);
                    _clone_child.name="item";
                    _clone_child.SetActive(true);
                    // A single-field entry shows only its name, and the value label is hidden.
                    if(_baseAttrArr[index].Length>1)
                    {
                        Tools.findObjInChild(_clone_child,"Lab-name").GetComponent<UILabel>().text=_baseAttrArr[index][0];
                        Tools.findObjInChild(_clone_child,"Lab-value").GetComponent<UILabel>().text="+"+_baseAttrArr[index][1];
                    }
                    else
                    {
                        Tools.findObjInChild(_clone_child,"Lab-name").GetComponent<UILabel>().text=_baseAttrArr[index][0];
                        Tools.findObjInChild(_clone_child,"Lab-value").SetActive(false);
                    }
                }
                _line+=_baseAttrArr.Length;
            }

            // Gems and fashion items show only the base section.
            if(equip.GoodsType!=Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem && equip.GoodsType!=Goods.GOODS_TYPE._GOODS_TYPE_Equip_Fashion)
            {
                if(_attrs[1]!=null)
                {
                    _clone_child=_clone_child=NGUITools.AddChild(obj_parent,obj_content);
                    // Each later header sits at row _line and its items at rows _line+1 onward;
                    // _line then grows by the item count plus 1 for the header.
                    _clone_child.transform.localPosition=Tools.GetVector3(x_start,_line*-18+y_start,0);
                    _clone_child.name="label";
                    Tools.findObjInChild(_clone_child,"Lab-content").GetComponent<UILabel>().text="          -----附加属性-----";
                    _clone_child.SetActive(true);

                    string[][] _attachedAttrArr=_attrs[1];
                    for(int index=0;index<_attachedAttrArr.Length;index++)
                    {
                        _clone_child=NGUITools.AddChild(obj_parent,obj_equip_info);
                        _clone_child.transform.localPosition=Tools.GetVector3(x_start,-18*(index+_line+1)+y_start,0);
                        _clone_child.name="item";
                        _clone_child.SetActive(true);
                        if(_attachedAttrArr[index].Length>1)
                        {
                            Tools.findObjInChild(_clone_child,"Lab-name").GetComponent<UILabel>().text=_attachedAttrArr[index][0];
                            Tools.findObjInChild(_clone_child,"Lab-value").GetComponent<UILabel>().text="+"+_attachedAttrArr[index][1];
                        }
                        else
                        {
                            Tools.findObjInChild(_clone_child,"Lab-name").GetComponent<UILabel>().text=_attachedAttrArr[index][0];
                            Tools.findObjInChild(_clone_child,"Lab-value").SetActive(false);
                        }
                    }
                    _line+=_attachedAttrArr.Length+1;
                }
                if(_attrs[2]!=null)
                {
                    _clone_child=_clone_child=NGUITools.AddChild(obj_parent,obj_content);
                    _clone_child.transform.localPosition=Tools.GetVector3(x_start,_line*-18+y_start,0);
                    _clone_child.name="label";
                    Tools.findObjInChild(_clone_child,"Lab-content").GetComponent<UILabel>().text="          -----重铸属性-----";
                    _clone_child.SetActive(true);

                    string[][] _recastAttrArr=_attrs[2];
                    for(int index=0;index<_recastAttrArr.Length;index++)
                    {
                        _clone_child=NGUITools.AddChild(obj_parent,obj_equip_info);
                        _clone_child.transform.localPosition=Tools.GetVector3(x_start,-18*(index+_line+1)+y_start,0);
                        _clone_child.name="item";
                        _clone_child.SetActive(true);
                        if(_recastAttrArr[index].Length>1)
                        {
                            Tools.findObjInChild(_clone_child,"Lab-name").GetComponent<UILabel>().text=_recastAttrArr[index][0];
                            Tools.findObjInChild(_clone_child,"Lab-value").GetComponent<UILabel>().text="+"+_recastAttrArr[index][1];
                        }
                        else
                        {
                            Tools.findObjInChild(_clone_child,"Lab-name").GetComponent<UILabel>().text=_recastAttrArr[index][0];
                            Tools.findObjInChild(_clone_child,"Lab-value").SetActive(false);
                        }
                    }
                    _line+=_recastAttrArr.Length+1;
                }
                if(_attrs[3]!=null)
                {
                    _clone_child=_clone_child=NGUITools.AddChild(obj_parent,obj_content);
                    _clone_child.transform.localPosition=Tools.GetVector3(x_start,_line*-18+y_start,0);
                    _clone_child.name="label";
                    Tools.findObjInChild(_clone_child,"Lab-content").GetComponent<UILabel>().text="          -----附魂属性-----";
                    _clone_child.SetActive(true);
                    
                    string[][] _soulPartAttrArr=_attrs[3];
                    for(int index=0;index<_soulPartAttrArr.Length;index++)
                    {
                        _clone_child=NGUITools.AddChild(obj_parent,obj_equip_info);
                        _clone_child.transform.localPosition=Tools.GetVector3(x_start,-18*(index+_line+1)+y_start,0);
                        _clone_child.name="item";
                        _clone_child.SetActive(true);
                        if(_soulPartAttrArr[index].Length>1)
                        {
                            Tools.findObjInChild(_clone_child,"Lab-name").GetComponent<UILabel>().text=_soulPartAttrArr[index][0];
                            Tools.findObjInChild(_clone_child,"Lab-value").GetComponent<UILabel>().text="+"+_soulPartAttrArr[index][1];
                        }
                        else
                        {
                            Tools.findObjInChild(_clone_child,"Lab-name").GetComponent<UILabel>().text=_soulPartAttrArr[index][0];
                            Tools.findObjInChild(_clone_child,"Lab-value").SetActive(false);
                        }
                    }
                    _line+=_soulPartAttrArr.Length+1;
                }
                if(_attrs[4]!=null)
                {
                    _clone_child=_clone_child=NGUITools.AddChild(obj_parent,obj_content);
                    _clone_child.transform.localPosition=Tools.GetVector3(x_start,_line*-18+y_start,0);
                    _clone_child.name="label";
                    Tools.findObjInChild(_clone_child,"Lab-content").GetComponent<UILabel>().text="          -----镶嵌属性-----";
                    _clone_child.SetActive(true);
                    
                    string[][] _eMbedPartAttrArr=_attrs[4];
                    for(int index=0;index<_eMbedPartAttrArr.Length;index++)
                    {
                        _clone_child=NGUITools.AddChild(obj_parent,obj_equip_info);
                        _clone_child.transform.localPosition=Tools.GetVector3(x_start,-18*(index+_line+1)+y_start,0);
                        _clone_child.name="item";
                        _clone_child.SetActive(true);
                        if(_eMbedPartAttrArr[index].Length>1)
                        {
                            Tools.findObjInChild(_clone_child,"Lab-name").GetComponent<UILabel>().text=_eMbedPartAttrArr[index][0];
                            Tools.findObjInChild(_clone_child,"Lab-value").GetComponent<UILabel>().text="+"+_eMbedPartAttrArr[index][1];
                        }
                        else
                        {
                            Tools.findObjInChild(_clone_child,"Lab-name").GetComponent<UILabel>().text=_eMbedPartAttrArr[index][0];
                            Tools.findObjInChild(_clone_child,"Lab-value").SetActive(false);
                        }
                    }
                    _line+=_eMbedPartAttrArr.Length+1;
                }
            }
        }
        // Adds one row of margin. E.g. 3 base and 2 attached attributes take _line from 1 to 4,
        // then 7, then 8, returning 144; null attributes return 36.
        _line+=1;
        return _line*18;
    }

    #region
    private void OpenGrid()
    {
        // Applies a confirmed unlock. It repaints cells from the old open count up to
        // _openGridIndex as open, raises _bagGrid_Open and pays _openGridGold, spending bound
        // diamonds first.
        if(_Goods!=null && _Goods.Count>=_openGridIndex)
        {
            for(int i=GameData.mainRole._bagGrid_Open;i<_openGridIndex;i++)
            {   
                UISprite obj=Tools.findObjInChild(_Goods[i]._obj_item,"Spr-bg").GetComponent<UISprite>();
                obj.spriteName="menubg_slot02";
                Tools.findObjInChild(_Goods[i]._obj_item,"Lab-Name").SetActive(true);
            }
        }
        
        GameData.mainRole._bagGrid_Open+=_openGridNum;
        _label_OpenGrid.text=(GameData.mainRole._bagGrid_Open-GameData.mainRole.GetBagSurplusGrid())+"/"+GameData.mainRole._bagGrid_Open;
        
        // E.g. a cost of 12 with 5 bound diamonds calls AddDiamond(-7), then AddDiamondOfBind(-5).
        if(GameData.mainRole.DiamondOfBind>=_openGridGold)
        {
            GameData.mainRole.AddDiamondOfBind(-_openGridGold,701,1,"背包开启格子");
        }
        else
        {
            GameData.mainRole.AddDiamond(GameData.mainRole.DiamondOfBind-_openGridGold,701,1,"背包开启格子",false);
            GameData.mainRole.AddDiamondOfBind(-GameData.mainRole.DiamondOfBind,701,1,"背包开启格子");
        }
        _label_baoshi_num.text=Tools.GetTransitionNum(GameData.mainRole.Diamond);
        _label_baoshi_num_lock.text=Tools.GetTransitionNum(GameData.mainRole.DiamondOfBind);
        
        UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(75),_openGridNum));
    }

    private void SetActive_obj_forPage(byte curNum)
    {
        // Shows only the cells of page curNum; e.g. page 2 shows indices 16 to 31 and hides all
        // others.
        for(int i=0;_Goods!=null && i<_Goods.Count;i++)
        {
            if((curNum-1)*_pageNumber<=i && i<curNum*_pageNumber)
            {
                _Goods[i]._obj_item.SetActive(true);
            }
            else
            {
                _Goods[i]._obj_item.SetActive(false);
            }
        }
    }
    
    private void ChoiceGoods(Goods.GOODS_TYPE type)
    {
        // Declared unassigned; each branch assigns both fields before the struct is passed on or
        // added.
        Grid _grid;

        GameObject _Prefab_Item=Tools.findObjInChild(_obj_allGrid_parent,"Item");
        
        if(_Goods!=null)
        {
            foreach(Grid g in _Goods)
            {
                Destroy(g._obj_item);
            }
            _Goods=null;
        }

        Goods[] goodsSort=null;
        // Filters by tab: equipment keeps IsEquipType goods, task keeps task and special-task
        // goods, consumables keep consumables, gifts, cards and skill books, and stuff keeps
        // stuff, cards, gem stones, souls and lottery goods. Only goods flagged _isInBag count.
        for(int i=0;GameData.mainRole._bagGoods!=null && i<GameData.mainRole._bagGoods.Length;i++)
        {
            if(type==Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common)
            {
                if(GameData.mainRole._bagGoods[i]!=null && GameData.mainRole._bagGoods[i]._isInBag && Goods.IsEquipType(GameData.mainRole._bagGoods[i].GoodsType))
                {
                    goodsSort=Goods.AddGoodsToArr(goodsSort,GameData.mainRole._bagGoods[i]);
                }
            }
            else if(type==Goods.GOODS_TYPE._GOODS_TYPE_TASK)
            {
                if(GameData.mainRole._bagGoods[i]!=null && GameData.mainRole._bagGoods[i]._isInBag)
                {
                    if(GameData.mainRole._bagGoods[i].GoodsType==type || GameData.mainRole._bagGoods[i].GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_SpecialTask)
                    {
                        goodsSort=Goods.AddGoodsToArr(goodsSort,GameData.mainRole._bagGoods[i]);
                    }
                }
            }
            else if(type==Goods.GOODS_TYPE._GOODS_TYPE_consumeItem)
            {
				if(GameData.mainRole._bagGoods[i]!=null && GameData.mainRole._bagGoods[i]._isInBag)
				{
					if( GameData.mainRole._bagGoods[i].GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_consumeItem ||
                        GameData.mainRole._bagGoods[i].GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_GIFT || 
                        GameData.mainRole._bagGoods[i].GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_mapIdentify_Card ||
                        GameData.mainRole._bagGoods[i].GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_RoleSkillBook)
					{                 
						goodsSort=Goods.AddGoodsToArr(goodsSort,GameData.mainRole._bagGoods[i]);
					}
				}
            }
            else if(type==Goods.GOODS_TYPE._GOODS_TYPE_STUFF)
            {
				if(GameData.mainRole._bagGoods[i]!=null && GameData.mainRole._bagGoods[i]._isInBag)
				{
					if( GameData.mainRole._bagGoods[i].GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_STUFF ||
						GameData.mainRole._bagGoods[i].GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_CARD ||
						GameData.mainRole._bagGoods[i].GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_GEM_Stone ||
						GameData.mainRole._bagGoods[i].GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_SOUL ||
						GameData.mainRole._bagGoods[i].GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_TakeAward)
					{
						goodsSort=Goods.AddGoodsToArr(goodsSort,GameData.mainRole._bagGoods[i]);
					}
				}
			}
        }
        _Goods=new List<Grid>();
        
        for(int i=0;goodsSort!=null && i<goodsSort.Length;i++)
        {
            // A cell is built only when the type check of its branch passes; cells start at 0,0
            // and are placed by index in the final loop.
            if(Goods.IsEquipType(type))
            {
                if(goodsSort[i]!=null && (Goods.IsEquipType(goodsSort[i].GoodsType)))
                {
                    _grid.good=goodsSort[i];
                    
                    _grid._obj_item=Tools.Instantiate(_Prefab_Item,_obj_allGrid_parent.transform,Tools.GetVector3(0,0,-1),_Prefab_Item.transform.localScale);
                    _grid._obj_item.name="Grid";
                    
                    setGridShow(_grid,i);
                    _Goods.Add(_grid);
                }
            }
            else if(type==Goods.GOODS_TYPE._GOODS_TYPE_TASK)
            {
                if(goodsSort[i]!=null && (goodsSort[i].GoodsType==type || goodsSort[i].GoodsType==Goods.GOODS_TYPE._GOODS_TYPE_SpecialTask))
                {
                    Item _item=(Item)goodsSort[i];
                    if(_item!=null)
                    {
                        _grid.good=goodsSort[i];
                        
                        _grid._obj_item=Tools.Instantiate(_Prefab_Item,_obj_allGrid_parent.transform,Tools.GetVector3(0,0,-1),_Prefab_Item.transform.localScale);
                        _grid._obj_item.name="Grid";
                        
                        setGridShow(_grid,i);
                        _Goods.Add(_grid);
                    }
                }
            }
			else if(Goods.IsItem(type))
			{
				if(goodsSort[i]!=null && Goods.IsItem(goodsSort[i].GoodsType))
				{
					Item _item=(Item)goodsSort[i];
					if(_item!=null)
					{
						_grid.good=goodsSort[i];
						
						_grid._obj_item=Tools.Instantiate(_Prefab_Item,_obj_allGrid_parent.transform,Tools.GetVector3(0,0,-1),_Prefab_Item.transform.localScale);
						_grid._obj_item.name="Grid";
						
						setGridShow(_grid,i);
						_Goods.Add(_grid);
					}
				}
			}
        }
        goodsSort=null;
        
        _curPage=1;
        _totalPage=1;
        // Pages round up and the list is padded to full pages; e.g. 20 goods give 2 pages and 12
        // empty cells. With no goods, one page of 16 empty cells is made without locked styling.
        if(_Goods!=null && _Goods.Count>0)
        {
            _totalPage=(byte)(_Goods.Count/_pageNumber);
            if(_Goods.Count%_pageNumber!=0)
            {
                _totalPage+=1;
            }

            int _start=_Goods.Count;
            for(int i=_start;i<_totalPage*_pageNumber;i++)
            {
                _grid.good=null;
                
                _grid._obj_item=Tools.Instantiate(_Prefab_Item,_obj_allGrid_parent.transform,Tools.GetVector3(0,0,-1),_Prefab_Item.transform.localScale);
                _grid._obj_item.name="Grid";
                
                if(i>=_pageNumber)
                {
                    _grid._obj_item.SetActive(false);
                }
                else
                {
                    _grid._obj_item.SetActive(true);
                }

                // Padding cells whose index is at or beyond _bagGrid_Open are drawn locked, as in
                // InitAllGrid.
                if(i>=GameData.mainRole._bagGrid_Open)
                {
                    UISprite obj=Tools.findObjInChild(_grid._obj_item,"Spr-bg").GetComponent<UISprite>();
                    obj.spriteName="menubg_slot03";
                    Tools.findObjInChild(_grid._obj_item,"Lab-Name").SetActive(false);
                }
                Tools.findObjInChild(_grid._obj_item,"Lab-Count").SetActive(false);
                _Goods.Add(_grid);
            }
        }
        else
        {
            for(int i=0;i<_pageNumber;i++)
            {
                _grid.good=null;
                
                _grid._obj_item=Tools.Instantiate(_Prefab_Item,_obj_allGrid_parent.transform,Tools.GetVector3(0,0,-1),_Prefab_Item.transform.localScale);
                _grid._obj_item.name="Grid";
                
                _grid._obj_item.SetActive(true);
                Tools.findObjInChild(_grid._obj_item,"Lab-Count").SetActive(false);
                _Goods.Add(_grid);
            }
        }

        // All cells are placed here by index, after padding, using the same 4-by-4 layout as
        // InitAllGrid.
        for(int i=0;i<_Goods.Count;i++)
        {
            int _realPosX=60+i%_pageNumber%_lineNum*_space;
            int _realPosY=150-i%_pageNumber/_lineNum*_space;

            _Goods[i]._obj_item.transform.localPosition=Tools.GetVector3(_realPosX,_realPosY,-1);
        }
        if(_Goods!=null && _Goods.Count>0)
        {
            _curGrid=_Goods[0];
            UpdateInfo(_curGrid.good);
        }
        else
        {
            _obj_Ani.SetActive(false);
        }

        _label_PageNum.text="页 "+_curPage+"/"+_totalPage;
    }
    
    private void setGridShow(Grid grid,int index)
    {
        // Fills a new cell with icon, binding mark and count. grid.good must be non-null, because
        // its Count is read even when it has no icon.
        if(grid.good!=null && !Tools.isNull(grid.good.GetIcon()))
        {
            UITexture obj_Icon=Tools.findObjInChild(grid._obj_item,"Spr-Icon").GetComponent<UITexture>();
            if(obj_Icon)
            {   
                Texture _goodSpr=Tools.Load(grid.good.GetIcon()) as Texture;
                obj_Icon.mainTexture=_goodSpr;
                obj_Icon.gameObject.SetActive(true);
            }
            if(grid.good.Binding==1)
            {
                Tools.findObjInChild(grid._obj_item,"Spr-binding").SetActive(true);
            }
        }
        
        Tools.findObjInChild(grid._obj_item,"Lab-Name").SetActive(false);
        GameObject obj_count=Tools.findObjInChild(grid._obj_item,"Lab-Count");
        if(grid.good.Count>1)
        {
            UILabel _count=obj_count.GetComponent<UILabel>();
            _count.text=grid.good.Count+(string.Empty);
        }
        else
        {
            obj_count.SetActive(false);
        }
        
        // Only cells on the first page start visible, since the caller resets to page 1.
        if(index>=_pageNumber)
        {
            grid._obj_item.SetActive(false);
        }
        else
        {
            grid._obj_item.SetActive(true);
        }
    }
    
    private bool IsAllowUse()
    {   
        // Decides by the function code in GetConsumeItem_function()[0] whether the selected
        // consumable can be sent now. False either blocks with an alert or hands off to the target
        // panel or a confirm dialog that sends later. A null or empty function array returns true.
        bool _isSend=true;
        
        Item _item=(Item)_curGrid.good;
        int[] _itemNum=_item.GetConsumeItem_function();
        if(_itemNum!=null && _itemNum.Length>0)
        {
            switch(_itemNum[0])
            {
				case (int)Item.MY_LOGIC._LOGIC_0_0:
                {
					// HP, MP and pet-experience items need a target, so the panel opens and the
					// request waits for a row click.
					_useType=0;
					InitListView();
					_isSend=false;
                    break;
                }
				case (int)Item.MY_LOGIC._LOGIC_0_1:
                {
					_useType=1;
					InitListView();
					_isSend=false;
                    break;
                }
				case (int)Item.MY_LOGIC._LOGIC_0_2:
                {
                    break;
                }
				case (int)Item.MY_LOGIC._LOGIC_0_3:
                {
                    // Stored HP is refused when already full; the stored MP and Tl cases follow
                    // the same rule.
                    if(GameData.mainRole.CurStoreHp>=GameData.mainRole.MaxStoreHp)
                    {
						UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(76));
                        _isSend=false;
                    }
                    break;
                }
				case (int)Item.MY_LOGIC._LOGIC_0_4:
                {
                    if(GameData.mainRole.CurStoreMp>=GameData.mainRole.MaxStoreMp)
                    {
				        UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(77));
                        _isSend=false;
                    }
                    break;
                }
				case (int)Item.MY_LOGIC._LOGIC_0_5:
                {
                    break;
                }
				case (int)Item.MY_LOGIC._LOGIC_0_6:
                {
                    if(GameData.mainRole.CurTl>=GameData.mainRole.MaxTl)
                    {
						UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(78));
                        _isSend=false;
                    }
                    break;
                }
				case (int)Item.MY_LOGIC._LOGIC_0_7:
                {
                    break;
                }
				case (int)Item.MY_LOGIC._LOGIC_0_8:
                {
                    break;
                }
				case (int)Item.MY_LOGIC._LOGIC_0_9:
                {
                    break;
                }
				case (int)Item.MY_LOGIC._LOGIC_0_10:
                {
                    // The point reset is not sent from here: it confirms first, and MyGameListener
                    // act 5 sends the 754 request.
                    _isSend=false;
                    if(!GameData.mainRole.CheckIsHaveResetProPoint())
                    {
                        UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(79));
                    }
                    else
                    {
                        UI_Alert.ShowOperate("洗点","洗点之后，您的当前人物的属性点将会[ff0000]重置为初始状态[-]，已加的点将进行返还|是否确认进行洗点？",
                            new MyGameListener(5,"确定"),null);
                    }
                    break;
                }
				case (int)Item.MY_LOGIC._LOGIC_0_11:
                {
                    break;
                }
				case (int)Item.MY_LOGIC._LOGIC_0_12:
                {
                    // Blocked with message 80 in a team of more than one member, and blocked
                    // without an alert when opened over a UI other than 202.
                    if(GameData.mainRole.SelfTeam!=null && GameData.mainRole.SelfTeam.MemberCount>1)
                    {
                        UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(80));
                        _isSend=false;
                    }
                    if(PreUI!=null && PreUI.Id!=202)
                    {
                        _isSend=false;
                    }
                    break;
                }
				case (int)Item.MY_LOGIC._LOGIC_0_13:
                {
                    break;
                }
				case (int)Item.MY_LOGIC._LOGIC_0_14:
                {
                    break;
                }
				case (int)Item.MY_LOGIC._LOGIC_0_15:
                {
                    break;
                }
				case (int)Item.MY_LOGIC._LOGIC_0_16:
                {
                    int[] lifeSkItemCount=((Item)_curGrid.good).GetConsumeItem_function();
                    Print.printArray(lifeSkItemCount,"arr ==>");
                    // LifeSkProduce returns [code, message]; a non-zero code shows the message and
                    // blocks the use.
                    if(lifeSkItemCount!=null && lifeSkItemCount[0]==(int)Item.MY_LOGIC._LOGIC_0_16)
                    { 
                        string[] _lineArr=LifeSkProduce.GetLifeSkellItemUseState(_curGrid.good.Number);
                        Print.printArray(_lineArr,"strArr ==>");
                        if(_lineArr!=null && _lineArr.Length>1)
                        {
                            int lineNum=Tools.str2int(_lineArr[0]);
                            if(lineNum!=0)
                            {   
                                UI_Alert.ShowAlert(_lineArr[1]);
                                _isSend=false;
                            }
                        }
                    }
                    break;
                }
				case (int)Item.MY_LOGIC._LOGIC_0_17:
                {
                    break;
                }
				case (int)Item.MY_LOGIC._LOGIC_0_18:
                {
                    break;
                }
				case (int)Item.MY_LOGIC._LOGIC_0_19:
                {
                    break;
                }
				case (int)Item.MY_LOGIC._LOGIC_0_20:
                {
                    break;
                }
				case (int)Item.MY_LOGIC._LOGIC_0_21:
                {
                    break;
                }
				case (int)Item.MY_LOGIC._LOGIC_0_22:
                {
                    break;
                }
                case (int)Item.MY_LOGIC._LOGIC_0_23:
                {
                    _useType=2;
                    InitListView();
                    _isSend=false;
                    break;
                }
				case (int)Item.MY_LOGIC._LOGIC_0_25:
				{
                    break;
				}
				case (int)Item.MY_LOGIC._LOGIC_0_27:
				{
                    break;
				}
                case (int)Item.MY_LOGIC._LOGIC_0_26:
                {
                    break;
                }
            }
        }
        return _isSend;
    }

    private void UseConsumeItem(Goods goods)
    {
        // Applies a consumable's effect locally after the 754 reply succeeded, by function code.
        // _petId chooses the player (0) or a pet. Field 1 is a mode or an amount, and field 2 a
        // value, depending on the code.
        Item _item=(Item)goods; 
        
        int[] _itemNum=_item.GetConsumeItem_function();
        
        if(_itemNum!=null && _itemNum.Length>0)
        {	
			int _changeNum=0;
            switch((byte)_itemNum[0])
            {
				case (int)Item.MY_LOGIC._LOGIC_0_0:
				{
                    if(_petId==0)//只限于使用血瓶
                    {
                        // Mode 1 restores a percentage of max HP and mode 2 a flat amount; e.g.
                        // max 2000 with value 15 gives 300.
                        if(_itemNum[1]==1)
				        {
                            int _maxHp=GameData.mainRole.GetMaxHp();
					        _changeNum=_maxHp*_itemNum[2]/100;
				        }
				        else if(_itemNum[1]==2)
				        {
					        _changeNum=_itemNum[2];
                        }
				        
                        GameData.mainRole.AddCurHp(_changeNum,754,1,"背包消耗道具");
                        // If the panel has a player row, its HP text and name are rewritten.
                        Transform _tran_role=_obj_pet_parent.transform.Find("Role");
                        if(_tran_role)
                        {
                            int curHp=GameData.mainRole.GetCurHp();
                            int maxHp=GameData.mainRole.GetMaxHp();
                            _tran_role.Find("Lab-value").GetComponent<UILabel>().text=curHp+"/"+maxHp; 
                            _tran_role.Find("Lab-name").GetComponent<UILabel>().text=GameData.mainRole.Name+" Lv."+GameData.mainRole.Lv;
                        }
					}
                    else
                    {
                        for(int i=0;GameData.mainRole.Pets!=null && i<GameData.mainRole.Pets.Count;i++)
                        {
                            if(_petId==GameData.mainRole.Pets[i].Id)
                            {
                                if(_itemNum[1]==1)
                                {
                                    _changeNum=GameData.mainRole.Pets[i].GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxHP)*_itemNum[2]/100;
                                }
                                else if(_itemNum[1]==2)
                                {
                                    _changeNum=_itemNum[2];
                                }
                                
                                // Pet HP is capped at the pet's max HP.
                                if(GameData.mainRole.Pets[i].CurHpValue+_changeNum>=GameData.mainRole.Pets[i].GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxHP))
                                {
                                    GameData.mainRole.Pets[i].CurHpValue=GameData.mainRole.Pets[i].GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxHP);
                                }
                                else
                                {
                                    GameData.mainRole.Pets[i].CurHpValue+=_changeNum;
                                }
                                break;
                            }
                        }

                        // Finds the panel row whose MySprite has this Id, skipping the template,
                        // and rewrites its value text.
                        foreach(Transform t in _obj_pet_parent.transform)
                        {
                            if(t.gameObject!=null && !t.gameObject.name.Equals("Clone-Role"))
                            {
                                MySprite _mySpr=t.gameObject.GetComponent<UILink>().MySprite;
                                if(_petId==_mySpr.Id)
                                {
                                    for(int i=0;GameData.mainRole.Pets!=null && i<GameData.mainRole.Pets.Count;i++)
                                    {
                                        if(_petId==GameData.mainRole.Pets[i].Id)
                                        {
                                            Tools.findObjInChild(t.gameObject,"Lab-value").GetComponent<UILabel>().text=GameData.mainRole.Pets[i].CurHpValue+"/"+GameData.mainRole.Pets[i].GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxHP);
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    
                    break;
				}
				case (int)Item.MY_LOGIC._LOGIC_0_1:
				{
                    if(_petId==0)
                    {
                        if(_itemNum[1]==1)
				        {
					        int _maxMp=GameData.mainRole.GetMaxMp();
					        _changeNum=_maxMp*_itemNum[2]/100;
				        }
				        else if(_itemNum[1]==2)
				        {
					        _changeNum=_itemNum[2];
				        }
                        
                        GameData.mainRole.AddCurMp(_changeNum,754,1,"背包消耗道具");
                        Transform _tran_role=_obj_pet_parent.transform.Find("Role");
                        if(_tran_role)
                        {
                            int curMp=GameData.mainRole.GetCurMp();
                            int maxMp=GameData.mainRole.GetMaxMp();
                            _tran_role.Find("Lab-value").GetComponent<UILabel>().text=curMp+"/"+maxMp;
                        }
					}
                    else
                    {
                        for(int i=0;GameData.mainRole.Pets!=null && i<GameData.mainRole.Pets.Count;i++)
                        {
                            if(_petId==GameData.mainRole.Pets[i].Id)
                            {
                                if(_itemNum[1]==1)
                                {
                                    _changeNum=GameData.mainRole.Pets[i].GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxMP)*_itemNum[2]/100;
                                }
                                else if(_itemNum[1]==2)
                                {
                                    _changeNum=_itemNum[2];
                                }
                                
                                if(GameData.mainRole.Pets[i].CurMpValue+_changeNum>=GameData.mainRole.Pets[i].GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxMP))
                                {
                                    GameData.mainRole.Pets[i].CurMpValue=GameData.mainRole.Pets[i].GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxMP);
                                }
                                else
                                {
                                    GameData.mainRole.Pets[i].CurMpValue+=_changeNum;
                                }
                                break;
                            }
                        }

                        foreach(Transform t in _obj_pet_parent.transform)
                        {
                            if(t.gameObject!=null && !t.gameObject.name.Equals("Clone-Role"))
                            {
                                MySprite _mySpr=t.gameObject.GetComponent<UILink>().MySprite;
                                if(_petId==_mySpr.Id)
                                {
                                    for(int i=0;GameData.mainRole.Pets!=null && i<GameData.mainRole.Pets.Count;i++)
                                    {
                                        if(_petId==GameData.mainRole.Pets[i].Id)
                                        {
                                            Tools.findObjInChild(t.gameObject,"Lab-value").GetComponent<UILabel>().text=GameData.mainRole.Pets[i].CurMpValue+"/"+GameData.mainRole.Pets[i].GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxMP);
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    break;
				}
				case (int)Item.MY_LOGIC._LOGIC_0_2:
				{
					int _curHp=GameData.mainRole.GetCurHp();
					int _curMp=GameData.mainRole.GetCurMp();
					// Percentages here are of current HP and MP, not max; e.g. 800 HP with value
					// 10 gives +80.
					if(_itemNum[1]==1)
					{	
						_changeNum=_curHp*_itemNum[2]/100;
                        GameData.mainRole.AddCurHp(_changeNum,754,1,"背包消耗道具");
						
						_changeNum=_curMp*_itemNum[2]/100;
                        GameData.mainRole.AddCurMp(_changeNum,754,1,"背包消耗道具");
					}
					else if(_itemNum[1]==2)
					{
						_changeNum=_itemNum[2];
                        GameData.mainRole.AddCurHp(_changeNum,754,1,"背包消耗道具");
                        GameData.mainRole.AddCurMp(_changeNum,754,1,"背包消耗道具");
					}
                    break;
				}
				case (int)Item.MY_LOGIC._LOGIC_0_3:
				{
					_changeNum=_itemNum[1];
                    GameData.mainRole.AddCurStoreHp(_changeNum,754,1,"背包消耗道具");
                    break;
				}
				case (int)Item.MY_LOGIC._LOGIC_0_4:
				{
					_changeNum=_itemNum[1];
                    GameData.mainRole.AddCurStoreMp(_changeNum,754,1,"背包消耗道具");
                    break;
				}
				case (int)Item.MY_LOGIC._LOGIC_0_5:
				{
                    break;
				}
                case (int)Item.MY_LOGIC._LOGIC_0_6:
                {
                    GameData.mainRole.AddCurTl(_itemNum[1],754,1,"背包使用消耗道具");
                    break;
                }
				case (int)Item.MY_LOGIC._LOGIC_0_7:
				{
                    break;
				}
				case (int)Item.MY_LOGIC._LOGIC_0_8:
				{
                    break;
				}
				case (int)Item.MY_LOGIC._LOGIC_0_9:
				{
                    break;
				}
                case (int)Item.MY_LOGIC._LOGIC_0_10:
                {
                    GameData.mainRole.ResetRoleProPoint();
                    break;
                }
				case (int)Item.MY_LOGIC._LOGIC_0_11:
				{
                    break;
				}
                case (int)Item.MY_LOGIC._LOGIC_0_12:
                {
                    // The window is torn down first. The map is entered only when _itemNum[1] is
                    // found in MapData.inNumArr_In, using the spawn point, rotation and map number
                    // stored at the same index.
                    DestroyImmediateUI();
                        
                    int _mapNum=_itemNum[1];
                    int _mapIndex=Tools.getIndexByInt(MapData.inNumArr_In,_mapNum);
                    if(_mapIndex>=0)
                    {
                        int nextMapNum=MapData.mapNumArr_In[_mapIndex];
                        Vector3 _bornPoint=Vector3.zero;
                        _bornPoint.x=MapData.pointArr_In[_mapIndex][0];
                        _bornPoint.y=MapData.pointArr_In[_mapIndex][1];
                        _bornPoint.z=MapData.pointArr_In[_mapIndex][2];
                        GameData.mainRole.PosInit=_bornPoint;
                        GameData.mainRole.RotationInit=MapData.rotationArr_In[_mapIndex];
                        GameData.mainRole.MapNum=nextMapNum;
                        Games.Game.GetInstance().EnterMap(nextMapNum);
                    }
                    break;
                }
				case (int)Item.MY_LOGIC._LOGIC_0_13:
				{
                    break;
				}
				case (int)Item.MY_LOGIC._LOGIC_0_14:
				{
                    break;
				}
				case (int)Item.MY_LOGIC._LOGIC_0_15:
				{
                    break;
				}
				case (int)Item.MY_LOGIC._LOGIC_0_16:
				{
                    Print.printArray(GameData.mainRole.LifeSk_useItemNums,"GameData.mainRole.LifeSk_useItemNums 1==>");
                    // The item's number is appended to the list of used life-skill items.
                    GameData.mainRole.LifeSk_useItemNums=Tools.addToIntArr(GameData.mainRole.LifeSk_useItemNums,_item.Number);
                    Print.printArray(GameData.mainRole.LifeSk_useItemNums,"GameData.mainRole.LifeSk_useItemNums 2==>");
                    break;
				}
				case (int)Item.MY_LOGIC._LOGIC_0_17:
				{
                    break;
				}
				case (int)Item.MY_LOGIC._LOGIC_0_18:
				{
					if(_itemNum[1]==1)
					{
						// Mode 1 is a percentage of current vitality and mode 2 a flat amount.
						_changeNum=GameData.mainRole.CurVitality*_itemNum[2]/100;
                        GameData.mainRole.AddCurVitality(_changeNum,754,1,"背包消耗道具",false);
					}
					else if(_itemNum[1]==2)
					{
						_changeNum=_itemNum[2];
                        GameData.mainRole.AddCurVitality(_changeNum,754,1,"背包消耗道具",false);
					}
                    break;
				}
				case (int)Item.MY_LOGIC._LOGIC_0_19:
				{
                    break;
				}
				case (int)Item.MY_LOGIC._LOGIC_0_20:
				{
                    break;
				}
				case (int)Item.MY_LOGIC._LOGIC_0_21:
				{
                    break;
				}
                //使用消耗物品加宠物经验
                case (int)Item.MY_LOGIC._LOGIC_0_23:
                {
                    for(int i=0;GameData.mainRole.Pets!=null && i<GameData.mainRole.Pets.Count;i++)
                    {
                        if(_petId==GameData.mainRole.Pets[i].Id)
                        {
                            _changeNum=_itemNum[1];
                            
                            // AddExp may raise the pet's level, so the matching row's name and
                            // level are rewritten along with the experience.
                            GameData.mainRole.Pets[i].AddExp(_changeNum);
                            break;
                        }
                    }

                    foreach(Transform t in _obj_pet_parent.transform)
                    {
                        if(t.gameObject!=null && !t.gameObject.name.Equals("Clone-Role"))
                        {
                            MySprite _mySpr=t.gameObject.GetComponent<UILink>().MySprite;
                            if(_petId==_mySpr.Id)
                            {
                                for(int i=0;GameData.mainRole.Pets!=null && i<GameData.mainRole.Pets.Count;i++)
                                {
                                    if(_petId==GameData.mainRole.Pets[i].Id)
                                    {
                                        Tools.findObjInChild(t.gameObject,"Lab-value").GetComponent<UILabel>().text=(GameData.mainRole.Pets[i].CurExpValue)+"/"+(GameData.mainRole.Pets[i].GetNextExp());
                                        Tools.findObjInChild(t.gameObject,"Lab-name").GetComponent<UILabel>().text=GameData.mainRole.Pets[i].NameContainColor+" Lv."+GameData.mainRole.Pets[i].PetLv;
                                    }
                                }
                                break;
                            }
                        }
                    }
                    break;
                }
				case (int)Item.MY_LOGIC._LOGIC_0_22:
				{
                    break;
				}
				case (int)Item.MY_LOGIC._LOGIC_0_25:
				{
					_changeNum=_itemNum[1];
					GameData.mainRole.AddMoney(_changeNum,754,1,"背包使用钱袋");
					// The money label shows the raw number here, not the GetTransitionNum form
					// used by Init.
					_label_money_num.text=GameData.mainRole.Money+(string.Empty);
                    break;
				}
				case (int)Item.MY_LOGIC._LOGIC_0_26:
				{
                    _changeNum=_itemNum[1];
                    GameData.mainRole.AddDiamondOfBind(_changeNum,754,1,"背包增加绑钻");
                    _label_baoshi_num_lock.text=GameData.mainRole.DiamondOfBind+(string.Empty);
                    break;
				}
				case (int)Item.MY_LOGIC._LOGIC_0_27:
				{
                    _changeNum=_itemNum[1];
                    GameData.mainRole.FlowerAmount+=_changeNum;
                    break;
				}
            }
        }
    }
    
    private void SendOpenGrid()
    {   
        // Every request starts with the act code, server time and session id (empty when null).
        // This one asks to unlock cells up to _openGridIndex, and the 701 reply runs OpenGrid. It
        // does not touch _needWait.
        short _act=701;
        
        DataOutputStream output=new DataOutputStream();
        output.writeShort(_act);
        output.writeLong(GameData.GetServerTime());
        output.writeUTF(GameData.sessionId!=null?GameData.sessionId:string.Empty);
        output.writeByte(0);
        // The target is written as a single byte, so it must stay below 256.
        output.writeByte((byte)_openGridIndex);

        string _debug_info="发送背包开锁格子 index = "+_openGridIndex;

        Print.printString(TAG+"SendOpenGrid="+_debug_info);
        GameData.httpSender.send(_act,output.toByteArray(),this,_debug_info);
    }
    
    private void SendUseConsumeItem()
    {
        // Sends the pet id (0 for the player) and the good id; the 754 reply lowers the count and
        // runs UseConsumeItem.
        _needWait=true;
        short _act=754;
        DataOutputStream output=new DataOutputStream();
        output.writeShort(_act);
        output.writeLong(GameData.GetServerTime());
        output.writeUTF(GameData.sessionId!=null?GameData.sessionId:string.Empty);
		output.writeInt(_petId);
        output.writeInt(_curGrid.good.Id);
        
        string _debug_info="发送使用消耗道具 id = "+_curGrid.good.Id+",_petId = "+_petId;
        Print.printString(TAG+"SendUseConsumeItem="+_debug_info);
        GameData.httpSender.send(_act,output.toByteArray(),this,_debug_info);
    }
    
    private void SendSallItem()
    {
        // Sends the good id; the 902 reply removes the cell and credits the sale price.
        _needWait=true;
        short act=902;
        DataOutputStream output=new DataOutputStream();
        output.writeShort(act);
        output.writeLong(GameData.GetServerTime());
        output.writeUTF(GameData.sessionId!=null?GameData.sessionId:string.Empty);
        output.writeInt(_curGrid.good.Id);
        
        string debug_info="发送卖出物品处理 id = "+_curGrid.good.Id;

        Print.printString(TAG+"SendSallItem() "+debug_info);
        GameData.httpSender.send(act,output.toByteArray(),this,debug_info);
    }

    private void SendUseMapIdentifyCard()
    {
        // Sends the card id; the 758 reply adds the card's attributes and removes the cell.
        _needWait=true;
        short act=758;
        DataOutputStream output=new DataOutputStream();
        output.writeShort(act);
        output.writeLong(GameData.GetServerTime());
        output.writeUTF(GameData.sessionId!=null?GameData.sessionId:string.Empty);
        output.writeInt(_curGrid.good.Id);
        
        string debug_info="发送使用图鉴卡片 id = "+_curGrid.good.Id;
        Print.printString(TAG+"SendUseCard() "+debug_info);
        GameData.httpSender.send(act,output.toByteArray(),this,debug_info);
    }
    
    private void SendMoveGoods()
    {   
        // Sends the good id followed by the bytes 0 and 1. _needWait is set by the caller, not
        // here.
        short _act=753;

        DataOutputStream output=new DataOutputStream();
        output.writeShort(_act);
        output.writeLong(GameData.GetServerTime());
        output.writeUTF(GameData.sessionId!=null?GameData.sessionId:string.Empty);
        output.writeInt(_curGrid.good.Id);
        output.writeByte(0);
        output.writeByte(1);

        string _debug_info="发送移动物品到仓库 id = "+_curGrid.good.Id;
        Print.printString(TAG+"SendMoveGoods() "+_debug_info);
        GameData.httpSender.send(_act,output.toByteArray(),this,_debug_info);
    }
    
    private void SendOpenGift()
    {
        // Sends the gift id; the 752 reply adds the contents and rebuilds the grid.
        _needWait=true;
        short _act=752;
        DataOutputStream output=new DataOutputStream();
        output.writeShort(_act);
        output.writeLong(GameData.GetServerTime());
        output.writeUTF(GameData.sessionId!=null?GameData.sessionId:string.Empty);
        output.writeInt(_curGrid.good.Id);

        string _debug_info="发送开启礼包 id = "+_curGrid.good.Id;
        Print.printString(TAG+"SendOpenGift() "+_debug_info);
        GameData.httpSender.send(_act,output.toByteArray(),this,_debug_info);
    }
    
    private void SendTakeAward()
    {
        // Sends the lottery item id; the 756 reply reports which GainGoods tuple was won.
        _needWait=true;

        short _act=756;
        DataOutputStream output=new DataOutputStream();
        output.writeShort(_act);
        output.writeLong(GameData.GetServerTime());
        output.writeUTF(GameData.sessionId!=null?GameData.sessionId:string.Empty);
        output.writeInt(_curGrid.good.Id);
        
        string _debug_info="发送使用抽奖物品 id = "+_curGrid.good.Id;
        Print.printString(TAG+"SendTakeAward() "+_debug_info);
        GameData.httpSender.send(_act,output.toByteArray(),this,_debug_info);
    }
    #endregion
    
#region
    /// <summary>
    /// Empty; replies are handled in the five-argument overload.
    /// </summary>
    public void callBack(int act, int result, string strData)
    {
    }
    
    public void callBack(int act,int result,string strData,string sendDebugInfo,object objEx)
    {
        // Handles replies by act code. Result 0 applies the change locally, result 1 shows strData
        // as an alert and clears _needWait, and other results do nothing. An exception is caught
        // and only its stack trace is printed, so the rest of that branch, including its _needWait
        // reset, is skipped.
        try
        {
            Print.printString(TAG+"联网监听act="+act+"("+sendDebugInfo+"),result="+result+",strData="+strData);

            if(result==0)
            {
                if(act==701)
                {
                    OpenGrid();
                }
                else if(act==754)
                {
                    //用物品后 取消选择当前的Item
                    if(_curGrid.good.Count>1)
                    {
                        // With more than one left, the count drops by one and both the cell and
                        // panel labels update; they hide once the count reaches 1, and the panel
                        // stays open for further use.
                        _curGrid.good.Count=_curGrid.good.Count-1;
                        
                        GameObject obj=Tools.findObjInChild(_curGrid._obj_item,"Lab-Count");
                        if(_curGrid.good.Count>1)
                        {
                            UILabel _count=obj.GetComponent<UILabel>();
                            _count.text=_curGrid.good.Count+(string.Empty);
                            _label_count.text=_curGrid.good.Count+(string.Empty);
                        }
                        else
                        {
                            obj.SetActive(false);
                            _label_count.gameObject.SetActive(false);
                        }
                        UseConsumeItem(_curGrid.good);
                    }
                    else
                    {
                        // The last unit removes the cell. The good is kept in g because
                        // SaleGoods_EnterStore moves _curGrid to another cell before
                        // UseConsumeItem runs.
                        Goods g=_curGrid.good;
                        _obj_panel_use.SetActive(false);
                        SaleGoods_EnterStore(1);
                        UseConsumeItem(g);
                    }
					UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(81));
					_needWait=false;

                    _label_OpenGrid.text=(GameData.mainRole._bagGrid_Open-GameData.mainRole.GetBagSurplusGrid())+"/"+GameData.mainRole._bagGrid_Open;

                }
                else if(act==902)//卖出
                {   
                    // The sold good's cell is removed and the money credited before the labels are
                    // refreshed.
                    SaleGoods_EnterStore(1);
                    _label_OpenGrid.text=(GameData.mainRole._bagGrid_Open-GameData.mainRole.GetBagSurplusGrid())+"/"+GameData.mainRole._bagGrid_Open;
                    _label_money_num.text=Tools.GetTransitionNum(GameData.mainRole.Money);
					_needWait=false;
					UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(82));
                }
                else if(act==758)
                {
                    // The card's attribute values, title progress, appreciation record and
                    // assistant progress are applied before the cell is removed.
                    Item item=(Item)_curGrid.good;
                    GameData.mainRole.AddBaseAttrsByItem(item.GetAddValue(),758,1,"背包使用图鉴卡片");
                    Nickname.CheckNickNameIsFinish(Nickname.STATE_CT._STATE_picture_count,1,0,GameData.mainRole);
                    PetAppreciate.UsePetAppreciateCard(GameData.mainRole,item.Get_mapIdentify_Num());
                    Assistant.AddAssistantTaskProgress(GameData.mainRole,Assistant.TypeModule_Assistant.TypeModule_Experience,3,0);
                    
                    SaleGoods_EnterStore(1);

                    _label_OpenGrid.text=(GameData.mainRole._bagGrid_Open-GameData.mainRole.GetBagSurplusGrid())+"/"+GameData.mainRole._bagGrid_Open;
                    _needWait=false;
					UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(81));
                }
                else if(act==753)//移动装备
                {
                    if(!Tools.isNull(strData))
                    {   
                        // The cell is removed before UpdateGoodsByJson changes the bag, so
                        // sortItem still counts the moved good.
                        SaleGoods_EnterStore(2);
                        
                        JSONObject json=JSON.Load(strData);
                        Goods.UpdateGoodsByJson(753,1,json,GameData.mainRole);
                        _label_OpenGrid.text=(GameData.mainRole._bagGrid_Open-GameData.mainRole.GetBagSurplusGrid())+"/"+GameData.mainRole._bagGrid_Open;

                        StoreUI._isRefresh=true;

						_needWait=false;
						UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(83));
                    }
                }
                else if(act==752)//开启礼包
                {
                    if(!Tools.isNull(strData))
                    {
                        // json[0] holds goods and json[1] pets, of which only the first is added.
                        // The rewards in GainGoods are granted by GetAwards, then the grid is
                        // rebuilt for the main or item tab; other tabs are not rebuilt here.
                        Item item=(Item)_curGrid.good;
                        GameData.mainRole._bagGoods=Goods.RemoveOneFromArr(GameData.mainRole._bagGoods,_curGrid.good);

                        JSONObject json=JSON.Load(strData);
                        if(json!=null && json.Count>0)
                        {
                            if(json[0]!=null)
                            {
                                Goods.UpdateGoodsByJson(752,1,json[0],GameData.mainRole);
                            }
                            if(json[1]!=null && json[1].Count>0)
                            {
                                Pet p=new Pet(json[1][0],GameData.mainRole);
                                Pet.AddPetToList(GameData.mainRole,p);
                            }
                        }
                        GameTools.GetAwards(item.GainGoods,act,1,"背包开启礼包",GameData.mainRole);
                        
                        _label_baoshi_num.text=Tools.GetTransitionNum(GameData.mainRole.Diamond);
                        _label_baoshi_num_lock.text=Tools.GetTransitionNum(GameData.mainRole.DiamondOfBind);
                        _label_money_num.text=Tools.GetTransitionNum(GameData.mainRole.Money);
                        
                        _label_OpenGrid.text=(GameData.mainRole._bagGrid_Open-GameData.mainRole.GetBagSurplusGrid())+"/"+GameData.mainRole._bagGrid_Open;
                        
                        if(state==STATE_BagUI._STATE_main)
                        {
                            Init();
                        }
                        else if(state==STATE_BagUI._STATE_item)
                        {
                            ChoiceGoods(Goods.GOODS_TYPE._GOODS_TYPE_consumeItem);
                        }
                        
						UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(84));
                    }
					// Cleared even when strData was empty.
					_needWait=false;
                }
                else if(act==756)
                {
                    if(!Tools.isNull(strData))
                    {
                        // json[0] is the index of the winning tuple in GainGoods, json[1][0] holds
                        // goods, json[1][1] pets, and json[2] further goods. When goods arrived,
                        // the item leaves _bagGoods and Init rebuilds the grid; when none arrived,
                        // the cell is removed through SaleGoods_EnterStore(1).
                        Item item=(Item)_curGrid.good;
                        JSONObject json=JSON.Load(strData);

                        if(json!=null && json[1]!=null)
                        {
                            if(json[1][0].Count>0)
                            {
                                GameData.mainRole._bagGoods=Goods.RemoveOneFromArr(GameData.mainRole._bagGoods,_curGrid.good);
                                
                                Goods.UpdateGoodsByJson(756,1,json[1][0],GameData.mainRole);
                                if(json[2]!=null && json[2].Count>0)
                                {
                                    Goods.UpdateGoodsByJson(756,1,json[2],GameData.mainRole);
                                }
                                self.Init();
                            }
                            else if(json[2]!=null && json[2].Count>0)
                            {
                                Goods.UpdateGoodsByJson(756,1,json[2],GameData.mainRole);
                                GameData.mainRole._bagGoods=Goods.RemoveOneFromArr(GameData.mainRole._bagGoods,_curGrid.good);
                                self.Init();
                            }
                            else
                            {
                                SaleGoods_EnterStore(1);
                            }
                            
                            if(json[1]!=null && json[1][1].Count>0)
                            {
                                Pet pet=new Pet(GameData.mainRole,json[1][1]);
                                Pet.AddPetToList(GameData.mainRole,pet);

                                pet=null;
                            }
                        }

                        // E.g. GainGoods "a|b|c" with json[0] = 1 grants tuple b and announces it
                        // with message 85.
                        int[] awardArr=Tools.splitStrToIntArr2(item.GainGoods,"|",",")[(int)json[0]];
                        if(awardArr!=null)
                        {
                            GameTools.GetAwards(new int[][]{awardArr},act,1,"使用抽奖物品",GameData.mainRole);
                        
                            object[][] tempArr=GameTools.GetAwardsNote(new int[][]{awardArr},(Role)null);
                            if(tempArr[0]!=null)
                            {
                                if((int)tempArr[0][0]==2 || (int)tempArr[0][0]==3)
                                {
                                    Goods _goods=(Goods)tempArr[0][1];
                                    UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(85),_goods.GoodsName,_goods.Count));
                                }
                                else if((int)tempArr[0][0]==1)
                                {
                                    UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(85),tempArr[0][2],tempArr[0][1]));
                                }
                            }
                        }
                        
                        _label_baoshi_num.text=Tools.GetTransitionNum(GameData.mainRole.Diamond);
                        _label_baoshi_num_lock.text=Tools.GetTransitionNum(GameData.mainRole.DiamondOfBind);
                        _label_money_num.text=Tools.GetTransitionNum(GameData.mainRole.Money);
                        _label_OpenGrid.text=(GameData.mainRole._bagGrid_Open-GameData.mainRole.GetBagSurplusGrid())+"/"+GameData.mainRole._bagGrid_Open;
                    }
					_needWait=false;
                }
            }
            else if(result==1)
            {
                _needWait=false;
                UI_Alert.ShowAlert(strData);
            }
        }
        catch (Exception e)
        {
            Print.printString("异常="+e.StackTrace);
        }
    }
#endregion

    /// <summary>
    /// Confirm-dialog callback: acts 1, 3 and 5 send the sell, unlock and use requests through
    /// self, so the window must still exist when the dialog is answered.
    /// </summary>
    private class MyGameListener:GameListener
    {
        public MyGameListener(int act,string strData,object objEx=null):base(act,strData,objEx)
        {
        }
        
        public override void callBack(int act, string strData, object objEx=null)
        {
            Print.printString(TAG+"子类GameListener callBack act="+act+",strData="+strData+",objEx"+objEx);
            if(act==_ACT_Sale_Sure)
            {
                self.SendSallItem();
            }
            else if(act==_ACT_Sale_Cancel)
            {
            }
            else if(act==_ACT_UplockGrid_Sure)
            {
                self.SendOpenGrid();
            }
            else if(act==_ACT_UplockGrid_Cancel)
            {
            }
            else if(act==_ACT_ResetAttr)
            {
                self.SendUseConsumeItem();
            }
        }
    }

    /// <summary>
    /// Value type: copies such as _curGrid are independent, so a change counts only once it is
    /// stored back into _Goods.
    /// </summary>
    private struct Grid
    {
        public Goods good;
        public GameObject _obj_item;
    }
}
