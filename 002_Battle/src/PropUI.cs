/*
 * Drives the character attribute panel: the role model, name and level, HP, MP and experience
 * bars, element bonuses, base attributes, the HP/MP reserve, life skills, titles and
 * attribute-point allocation. Awake caches the scene objects. Start fills the panel from
 * GameData.mainRole. Update builds the add-point and title sub-panels two frames later, and clicks
 * are ignored until then. OnMyClick routes each click by sender identity or name prefix to local
 * edits or to one of four server requests. Every reply comes back through callBack, which applies
 * the change to the role and refreshes the labels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sdk;
using TinyJSON;

/// <summary>
/// A single live instance is kept in the static _self, so OpenUI, the static refresh methods and
/// the nested confirm listener all reach the panel through it.
/// </summary>
public class PropUI :  UI,NetListener,NetListenerEx,TouchListener
{
	private const string TAG="PropUI:";
	
	/// <summary>
	/// Assigned in Awake and cleared in DestroyUI; the static entry points check it before touching
	/// the panel.
	/// </summary>
	private static PropUI _self;
	private Role _mainRole;
	UIRole uIRole;

	/// <summary>
	/// Load stage: -1 until Start finishes, then 0, then 1 after the first Update and 2 after the
	/// second, when the sub-panels exist; OnMyClick and the level-up refresh both wait for 2.
	/// </summary>
	private int _stateLoad=-1;//0为资源加载，1为表现加载，2为完成加载
	/// <summary>
	/// Points picked in the add-point UI but not yet confirmed, one slot per main attribute. Each
	/// point is already taken from _mainRole.ExcessPoint when picked, so cancel has to give it back
	/// and a server success only zeroes the slots.
	/// </summary>
	private int[] addPointValues=new int[5];
	/// <summary>
	/// Bar fill limits: a nonzero value below 1% is raised to 1%, and a value above 99% but short
	/// of full is lowered to 99%. An almost empty bar still shows, and an almost full one does not
	/// look full.
	/// </summary>
	private float _min_barPer=0.01f;
	private float _max_barPer=0.99f;

	private GameObject _btn_Close,_btn_Skill,_btn_Equip;
	private GameObject _btn_Info;
	private GameObject _panel_Left;
	private GameObject _panel_Right;
	//左边
	private GameObject _panel_UpRight;//name、pro、血、蓝、四元
	private GameObject _panel_AddPoint;//加点
	private GameObject _panel_Exp;//经验
	private GameObject _panel_DownPro;//LeftPro属性
	//UpRight
	private GameObject _panel_NameAndLv;
	private GameObject _panel_Profession;
	private GameObject _panel_FourHp;//血
	private GameObject _panel_FiveMp;//蓝
	private GameObject _panel_FourElement;//四元
	private GameObject _element_Lab_1;
	private GameObject _element_Lab_2;
	private GameObject _element_Spr_1;
	private GameObject _element_Spr_2;
	private GameObject _element_Lab_1_Font;
	private GameObject _element_Lab_2_Font;
	private GameObject _element_Spr_2Bg;
	//右边
	private GameObject _panel_QuestionEle;
	private GameObject _btn_LifeSkill;
	private GameObject _btn_QuestionEle;
	private GameObject _panel_Nickname,_panel_Effect;
	private GameObject _panel_RDown;

	private UISprite _spr_Hp,_spr_Mp,_spr_Exp;
	private UILabel _label_HpValue,_label_MpValue,_label_ExpValue;
	private UILabel _hpValue_Store,_mpValue_Store;
	//升级属性
	private GameObject _panel_AddPointUI;//加点界面
	private GameObject _panel_ChangeNameUI;//改称号UI

	private GameObject _panel_LifeSkill;//生活技能UI
	//AddPointUI
	private UILabel _lab_Name_NickNameUI,_lab_Pro_NickNameUI;
	//ChangeNameUI
	private GameObject _panel_ProValue;
	private GameObject _panel_AddPoint1;
	private GameObject _panel_Surplus;
	private GameObject _panel_Down;
	private GameObject _iBtn_Recommend;
	private GameObject _changeNameClone;
	private GameObject _panel_NameList;
	
	/// <summary>
	/// Value labels of the left base-attribute rows, indexed like GameTools._baseNameArr; an entry
	/// stays null when no row with that index is found.
	/// </summary>
	private GameObject[] _left_proObjs;//左边,属性
	/// <summary>
	/// Titles offered in the change-title list, filtered for the role; null when
	/// GetFiltrateNicknames returns none.
	/// </summary>
	private Nickname[] _nicknames;//可变称号列表
	/// <summary>
	/// Row currently highlighted in the title list; the 1501 reply reads the new title from this
	/// row.
	/// </summary>
	private GameObject _lastSelectnickname_Obj;//上次选择的称呼

	/// <summary>
	/// Set by Updata_RoleUpgrade from outside the panel and consumed by Update, so the level-up
	/// refresh runs on the main loop once loading is done.
	/// </summary>
	private bool _isUpgradeLv;
	/// <summary>
	/// Bag goods grouped by the item numbers in GameTools._hpMpNums: group j holds every consumable
	/// whose Number equals _hpMpNums[j], sorted once in Start.
	/// </summary>
	Goods[][] _hpMpGoodss;//药品数据
	/// <summary>
	/// Grid cell and bag goods chosen by the last HP/MP reserve click; the 754 reply uses both to
	/// update counts.
	/// </summary>
	GameObject _selectHpMpItem_Obj;
	Goods _selectHpMpItem;
	private UILabel _lab_AddAlert;//加点提示
	private UILabel lab_Test;

	/// <summary>
	/// Creates the panel from its prefab when there is no live instance, otherwise shows the
	/// existing one. UISet reads _self right afterwards, so it relies on the new instance's Awake
	/// having already assigned it.
	/// </summary>
	public static UI OpenUI(int id,UI preUI=null,object objEx=null)
	{
		if(null==_self||null==_self.gameObject)
		{
			GameObject go=UIManager.MakeUI("UI/Prefabs/Panel-Prop",GameRoot.root_AllUI);
			go.name="Panel-Prop";
		}
		else
		{
			_self.ShowUI();
		}
		UIManager.UISet(id,_self,preUI);
		return _self;
	}

	/// <summary>
	/// Refreshes elements and bars before showing, then hides the equipment and skill panels that
	/// can share the screen.
	/// </summary>
	public override void ShowUI()
	{
		SetUIAttrite();
		base.ShowUI();
		HideOtherUI();
	}

	public static PropUI GetInstance()
	{
		return _self;
	}

	/// <summary>
	/// Clearing _self makes the next OpenUI rebuild the prefab and turns the static refresh calls
	/// into no-ops.
	/// </summary>
	public override void DestroyUI()
	{
		base.DestroyUI();
		_self=null;
		MainUI.RefreshQuickUiIcon();
	}

	/// <summary>
	/// Destroys any open equipment and skill panels together with this one.
	/// </summary>
	void CloseUI()
	{
		if(ProEquipUI.GetInstance())
		{
			ProEquipUI.GetInstance().DestroyUI();
		}
		if(RoleSkillUI.GetInstance())
		{
			RoleSkillUI.GetInstance().DestroyUI();
		}
		DestroyUI();
	}

	/// <summary>
	/// Only finds and caches objects here; filling them with role data waits for Start, and the
	/// add-point and title sub-panels wait for Update.
	/// </summary>
	void Awake()
	{
		_self=this;
		// Registers this panel for touch events, which arrive through OnMyClick.
		TouchCenter.registerListener(this);
		GameObject go=null;
		go=base.gameObject.transform.Find("Panel-TopButton").gameObject;
		_btn_Close=go.transform.Find("Btn-Close").gameObject;
		_btn_Info=go.transform.Find("Btn-Info").gameObject;
		_btn_Equip=go.transform.Find("Btn-Equip").gameObject;
		_btn_Skill=go.transform.Find("Btn-Skill").gameObject;

		_panel_Left=base.gameObject.transform.Find("Panel-Left").gameObject;
		_panel_DownPro=_panel_Left.transform.Find("Panel-DownPro").gameObject;//LeftPro属性
		_panel_UpRight=_panel_Left.transform.Find("Panel-UpRight").gameObject;//name、pro、血、蓝、四元
		_panel_AddPoint=_panel_Left.transform.Find("Panel-AddPoint").gameObject;//加点
		_panel_Exp=_panel_Left.transform.Find("Panel-Exp").gameObject;//经验
		_spr_Exp=_panel_Exp.transform.Find("Spr-Exp").GetComponent<UISprite>();
		_panel_NameAndLv=_panel_UpRight.transform.Find("Panel-NameAndLv").gameObject;
		_panel_Profession=_panel_UpRight.transform.Find("Panel-Profession").gameObject;
		_panel_FourHp=_panel_UpRight.transform.Find("Panel-FourHp").gameObject;//血
		_panel_FiveMp=_panel_UpRight.transform.Find("Panel-FiveMp").gameObject;//蓝
		_panel_FourElement=_panel_UpRight.transform.Find("Panel-FourElement").gameObject;//四元
		_label_HpValue=_panel_FourHp.transform.Find("Lab-HpValue").GetComponent<UILabel>();
		_label_MpValue=_panel_FiveMp.transform.Find("Lab-MpValue").GetComponent<UILabel>();
		_label_ExpValue=_panel_Exp.transform.Find("Lab-ExpValue").GetComponent<UILabel>();
		_spr_Hp=_panel_FourHp.transform.Find("Spr-Hp").GetComponent<UISprite>();
		_spr_Mp=_panel_FiveMp.transform.Find("Spr-Mp").GetComponent<UISprite>();
		_btn_QuestionEle=_panel_FourElement.transform.Find("Btn-QuestionEle").gameObject;
		_element_Lab_1=_panel_FourElement.transform.Find("Lab-1").gameObject;
		_element_Lab_2=_panel_FourElement.transform.Find("Lab-2").gameObject;
		_element_Spr_1=_panel_FourElement.transform.Find("Spr-1").gameObject;
		_element_Spr_2=_panel_FourElement.transform.Find("Spr-2").gameObject;
		_element_Lab_1_Font=_panel_FourElement.transform.Find("Lab-1-Font").gameObject;
		_element_Lab_2_Font=_panel_FourElement.transform.Find("Lab-2-Font").gameObject;
		_element_Spr_2Bg=_panel_FourElement.transform.Find("Spr-2Bg").gameObject;

		_panel_QuestionEle=base.gameObject.transform.Find("Panel-QuestionEle").gameObject;//四元问号
		_panel_Right=base.gameObject.transform.Find("Panel-Right").gameObject;
		GameObject upRight=_panel_Right.transform.Find("Panel-Up").gameObject;
		_panel_Nickname=upRight.transform.Find("Panel-Nickname").gameObject;
		_panel_Effect=upRight.transform.Find("Panel-Effect").gameObject;
		_panel_RDown=_panel_Right.transform.Find("Panel-Down").gameObject;
		_hpValue_Store=Tools.findObjInChildAll(_panel_RDown,"Lab-HpValue-Store").GetComponent<UILabel>();
		_mpValue_Store=Tools.findObjInChildAll(_panel_RDown,"Lab-MpValue-Store").GetComponent<UILabel>();

		//左边加点
		_panel_AddPointUI=base.gameObject.transform.Find("Panel-AddPointUI").gameObject;
		_lab_AddAlert=_panel_AddPointUI.transform.Find("Lab-AddAlert").GetComponent<UILabel>();
		
		//改称号UI
		_panel_ChangeNameUI=base.gameObject.transform.Find("Panel-ChangeNameUI").gameObject;
		go=_panel_ChangeNameUI.transform.Find("Panel-NameInfo").gameObject;
		_lab_Name_NickNameUI=go.transform.Find("Lab-name").GetComponent<UILabel>();
		_lab_Pro_NickNameUI=go.transform.Find("Lab-pro").GetComponent<UILabel>();

		// The reset-point objects are cached now so RefreshAddPoint and Click_ClearPoint can use
		// them before Start runs.
		InitClearPointObj();
	}


	
	void Start()
	{
		// The three pop-up sub-panels start hidden and are opened by clicks.
		_panel_QuestionEle.SetActive(false);
		_panel_AddPointUI.SetActive(false);
		_panel_ChangeNameUI.SetActive(false);
		
		Transform tran=null;
		//----左上UpRight------
		_mainRole=GameData.mainRole;

		// The role view is looked up only once; later Start calls reuse it.
		if(null==uIRole)
		{
			uIRole=Tools.findObjInChildAll(	base.gameObject,"UI-Role").GetComponent<UIRole>();
		}
		// Places the role body in the role view, then scales it by 100 on each axis and sets the
		// matching touch zone.
		GameObject ro=uIRole.SetUIRole(_mainRole.Body,new Vector3(-280,0,-100),true,100,150);

		ro.transform.localScale=new Vector3(100,100,100);
		
		uIRole.SetTouchZone(-280,100,150,200);//触摸区域

		UILabel lab=_panel_NameAndLv.transform.FindChild("Lab-Name").GetComponent<UILabel>();
		lab.text=_mainRole.Name;

		lab=_panel_Profession.transform.FindChild("Lab-1").GetComponent<UILabel>();
		lab.text="Lv."+_mainRole.Lv+"    "+_mainRole.ProfessionAndPhaseName;

		// Groups the bag's HP/MP consumables: each consumable is added to the first group whose
		// number in _hpMpNums matches its Number, and other goods are skipped.
		_hpMpGoodss=new Goods[GameTools._hpMpNums.Length][];//各种红蓝道具的背包物品,按hp为：小，中，大，特大 在前；mp为 小，中，大，特大 在后
		if (GameData.mainRole._bagGoods != null)
		{
			for (int i = 0; i < GameData.mainRole._bagGoods.Length; i++)
			{
				if (GameData.mainRole._bagGoods[i].GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_consumeItem)
				{
					for(int j=0;j<_hpMpGoodss.Length;j++)
					{
						if(GameData.mainRole._bagGoods[i].Number==GameTools._hpMpNums[j])
						{
							_hpMpGoodss[j]=Goods.AddGoodsToArr(_hpMpGoodss[j],GameData.mainRole._bagGoods[i]);
							break;
						}
					}
				}
			}
		}

		// Groups that stay null are passed to sortGoods unchanged.
		for(int i=0;i<_hpMpGoodss.Length;i++)
		{
			Goods.sortGoods(_hpMpGoodss[i], 1);
		}
		
		//------左边基础属性-------
		GameObject panel_Line1=Tools.findObjInChild(_panel_DownPro,"Panel-Line1");
		GameObject panel_Line2=Tools.findObjInChild(_panel_DownPro,"Panel-Line2");
		GameObject panel_Line3=Tools.findObjInChild(_panel_DownPro,"Panel-Line3");
		// Each base attribute index i is looked up as Lab-Name-i and Lab-Value-i in Line1. If
		// found there, the lines below are skipped. Otherwise both Line2 and Line3 are searched,
		// and a match in Line3 overwrites one from Line2.
		_left_proObjs=new GameObject[GameTools._baseNameArr.Length];
		for(byte i=0;i<GameTools._baseNameArr.Length;i++)
		{
			GameObject lab_Name=Tools.findObjInChildAll(panel_Line1,"Lab-Name-"+i);
			GameObject lab_Value=Tools.findObjInChildAll(panel_Line1,"Lab-Value-"+i);
			if(lab_Name!=null)
			{
				lab_Name.GetComponent<UILabel>().text=GameTools._baseNameArr[i];
				_left_proObjs[i]=lab_Value;
				continue;
			}

			lab_Name=Tools.findObjInChildAll(panel_Line2,"Lab-Name-"+i);
			lab_Value=Tools.findObjInChildAll(panel_Line2,"Lab-Value-"+i);
			if(lab_Name!=null)
			{
				lab_Name.GetComponent<UILabel>().text=GameTools._baseNameArr[i];
				_left_proObjs[i]=lab_Value;
			}
			lab_Name=Tools.findObjInChildAll(panel_Line3,"Lab-Name-"+i);
			lab_Value=Tools.findObjInChildAll(panel_Line3,"Lab-Value-"+i);
			if(lab_Name!=null)
			{
				lab_Name.GetComponent<UILabel>().text=GameTools._baseNameArr[i];
				_left_proObjs[i]=lab_Value;
			}
		}

		
		//----生活技能面板-------
		_btn_LifeSkill=base.gameObject.transform.Find("Btn-LifeSkill").gameObject;
		_panel_LifeSkill=base.gameObject.transform.Find("Panel-LifeSkill").gameObject;
		Transform panelParent=_panel_LifeSkill.transform.Find("TF-1").transform;
		// Life-skill rows are numbered from 1 (Lab-1, Lab-Lv-1 and so on), one per skill the role
		// has.
		LifeSkill[] lifeSkills=_mainRole.LifeSkills;
		if(lifeSkills!=null)
		{
			tran=panelParent.transform;
			for(int i=0;i<lifeSkills.Length;i++)
			{
				tran.Find("Lab-"+(i+1)).GetComponent<UILabel>().text=lifeSkills[i].GetName();
				tran.Find("Lab-Lv-"+(i+1)).GetComponent<UILabel>().text=lifeSkills[i].GetLv()+"级";
			}
		}

		//------右边基础属性-------
		if(null!=_mainRole.Nickname)
		{
			// Shows the current title and its attribute text, or the "none" text when the role has
			// no title.
			Tools.findObjInChild(_panel_Nickname,"Lab-2").GetComponent<UILabel>().text=_mainRole.Nickname.Name;
			Tools.findObjInChild(_panel_Effect,"Lab-2").GetComponent<UILabel>().text=_mainRole.Nickname.GetAttrisStr();
		}
		else
		{
			Tools.findObjInChild(_panel_Nickname,"Lab-2").GetComponent<UILabel>().text="无";
			Tools.findObjInChild(_panel_Effect,"Lab-2").GetComponent<UILabel>().text="无";
		}

		//计算储备HP和储备MP
		for(int i=0;i<3;i++)
		{
			// Builds the three HP reserve cells from _hpMpNums[0..2]. Each cell gets a UILink
			// holding an Item with the role's count, and that Item is what OnMyClick reads. The
			// effect label shows the consumable's second function value as the HP gain.
			GameObject panel_GridHp=Tools.findObjInChildAll(_panel_RDown,"Panel-GridHp-"+(i+1));
			if(panel_GridHp!=null)
			{
				UILink uiLink=panel_GridHp.AddComponent<UILink>();
				
				Item item=new Item(Goods.GOODS_TYPE._GOODS_TYPE_consumeItem,GameTools._hpMpNums[i],Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_consumeItem,GameTools._hpMpNums[i],GameData.mainRole,-1));
				uiLink.Item=item;

				Tools.findObjInChildAll(panel_GridHp,"Tex-Icon").GetComponent<UITexture>().mainTexture=Tools.Load(item.GetIcon(),typeof(Texture)) as Texture;

				Tools.findObjInChildAll(panel_GridHp,"Lab-Count").GetComponent<UILabel>().text=item.Count+"";
				int[] funs=item.GetConsumeItem_function();
				if(funs!=null)
				{
					if(funs.Length>1)
					{
						Tools.findObjInChildAll(panel_GridHp,"Lab-effect").GetComponent<UILabel>().text="HP +"+funs[1];
					}
				}

				//储备数目
				UpdataStoreHp(panel_GridHp);
			}
		}

		for(int i=0;i<3;i++)
		{
			// The MP cells use _hpMpNums[3..5], three entries further on from the HP cells.
			GameObject panel_GridMp=Tools.findObjInChildAll(_panel_RDown,"Panel-GridMp-"+(i+1));
			if(panel_GridMp!=null)
			{
				UILink uiLink=panel_GridMp.AddComponent<UILink>();
				
				Item item=new Item(Goods.GOODS_TYPE._GOODS_TYPE_consumeItem,GameTools._hpMpNums[i+3],Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_consumeItem,GameTools._hpMpNums[i+3],GameData.mainRole,-1));
				uiLink.Item=item;
				
				Tools.findObjInChildAll(panel_GridMp,"Tex-Icon").GetComponent<UITexture>().mainTexture=Tools.Load(item.GetIcon(),typeof(Texture)) as Texture;
				
				Tools.findObjInChildAll(panel_GridMp,"Lab-Count").GetComponent<UILabel>().text=item.Count+"";
				
				int[] funs=item.GetConsumeItem_function();
				if(funs!=null)
				{
					if(funs.Length>1)
					{
						Tools.findObjInChildAll(panel_GridMp,"Lab-effect").GetComponent<UILabel>().text="MP +"+funs[1];
					}
				}
				
				//储备数目
				UpdataStoreMp(panel_GridMp);
			}
		}
		
		//-------刷新界面-------
		UpdataInfoBottomPro();
		UpdateElement();
		// Passing false skips the add-point surplus label, which does not exist until
		// InitAddPointUI runs in Update.
		UpdataByRoleUpgrade(false);
		
		_isUpgradeLv=false;

		// Fills the reset-point dialog fully once, including the diamond cost that the reset
		// confirmation reads.
		InitClearPoint();

		// Moves to load stage 0; Update performs the remaining two steps over the next two frames.
		_stateLoad=0;
	}

	/// <summary>
	/// Started by name from OnMyClick, so renaming this method stops the scroll reset from running.
	/// </summary>
	IEnumerator DoRefresh()
	{
		yield return new WaitForEndOfFrame();//UIScrollView每到ResetPosition如果和目录的父或如果本类的gameObject激活不在一起时没有起到作用,所以多执行一次
		_panel_NameList.GetComponent<UIScrollView>().ResetPosition();
		yield break;
	}
	
	/// <summary>
	/// Redraws the HP and MP bars and labels and the left base-attribute values from the role.
	/// Example: 5 of 1000 HP gives 0.005, which is raised to 0.01; 995 of 1000 gives 0.995, which
	/// is lowered to 0.99.
	/// </summary>
	private void UpdataInfoBottomPro()
	{
		int hp=_mainRole.GetCurHp();
		int maxHp=_mainRole.GetMaxHp();
		_spr_Hp.fillAmount=(float)hp/maxHp;
		if(_spr_Hp.fillAmount>0&&_spr_Hp.fillAmount<_min_barPer)
		{
			_spr_Hp.fillAmount=_min_barPer;
		}
		if(_spr_Hp.fillAmount>_max_barPer&&_spr_Hp.fillAmount<1)
		{
			_spr_Hp.fillAmount=_max_barPer;
		}
		_label_HpValue.text=hp+"/"+maxHp;
		int mp=_mainRole.GetCurMp();
		int maxMp=_mainRole.GetMaxMp();
		_spr_Mp.fillAmount=(float)mp/maxMp;
		if(_spr_Mp.fillAmount>0&&_spr_Mp.fillAmount<_min_barPer)
		{
			_spr_Mp.fillAmount=_min_barPer;
		}
		if(_spr_Mp.fillAmount>_max_barPer&&_spr_Mp.fillAmount<1)
		{
			_spr_Mp.fillAmount=_max_barPer;
		}
		_label_MpValue.text=mp+"/"+maxMp;
		
		//------左边基础属性-------
		for(byte i=0;null!=_left_proObjs&&i<_left_proObjs.Length;i++)
		{
			// Base attribute i is read through GetAttributeValue with the role base attribute
			// type; rows without a value label are skipped.
			if(_left_proObjs[i]!=null)
			{
				string strOut=_mainRole.GetAttributeValue(GameTools.First_T.First_T_Add_roleBaseAttri,i)+"";
				_left_proObjs[i].GetComponent<UILabel>().text=strOut+"";
			}
		}
	}

	/// <summary>
	/// Shows element bonuses from the gem slot of the role's equipment, indexed by
	/// CONTAINER_TYPE.CT_GEM. With no gem equipped the whole element panel is hidden.
	/// </summary>
	void UpdateElement()
	{
		Equip[] es=_mainRole.Equips;
		if(es!=null&&es[(int)Goods.CONTAINER_TYPE.CT_GEM]!=null)
		{
			_panel_FourElement.SetActive(true);
			// Each row of GetAddInfor is read as [element index, bonus value]; the element index
			// selects both the icon name and the entry in GameTools._elementNames.
			int[][] elementAdds=((Equip_Gem)es[(int)Goods.CONTAINER_TYPE.CT_GEM]).GetAddInfor();
			// Two or more rows fill both slots and any further rows are not shown; a single row
			// fills the first slot and hides every part of the second.
			if(elementAdds!=null&&elementAdds.Length>1)
			{
				_element_Spr_2.SetActive(true);
				_element_Lab_2.SetActive(true);
				_element_Spr_2Bg.SetActive(true);
				_element_Lab_2_Font.SetActive(true);
				
				_element_Spr_1.GetComponent<UISprite>().spriteName=RoleBase.GetElementIconName(elementAdds[0][0]);
				_element_Spr_2.GetComponent<UISprite>().spriteName=RoleBase.GetElementIconName(elementAdds[1][0]);
				
				_element_Lab_1.GetComponent<UILabel>().text=elementAdds[0][1]+"";
				_element_Lab_2.GetComponent<UILabel>().text=elementAdds[1][1]+"";
				
				_element_Lab_1_Font.GetComponent<UILabel>().text=GameTools._elementNames[elementAdds[0][0]];
				_element_Lab_2_Font.GetComponent<UILabel>().text=GameTools._elementNames[elementAdds[1][0]];
			}
			else
			{
				_element_Spr_1.GetComponent<UISprite>().spriteName=RoleBase.GetElementIconName(elementAdds[0][0]);
				_element_Lab_1.GetComponent<UILabel>().text=elementAdds[0][1]+"";
				_element_Lab_1_Font.GetComponent<UILabel>().text=GameTools._elementNames[elementAdds[0][0]];
				
				_element_Spr_2.SetActive(false);
				_element_Lab_2.SetActive(false);
				_element_Spr_2Bg.SetActive(false);
				_element_Lab_2_Font.SetActive(false);
			}
		}
		else
		{
			_panel_FourElement.SetActive(false);
		}
	}

	/// <summary>
	/// Writes the role's total HP reserve and the cell's bag count, drawn in red when the count is
	/// zero or less.
	/// </summary>
	void UpdataStoreHp(GameObject sender)
	{
		_hpValue_Store.text="储备HP值："+_mainRole.CurStoreHp;
		
		UILink uiLink=sender.GetComponent<UILink>();
		Item item=uiLink.Item;
		if(item!=null)
		{
			UILabel lab_Count=Tools.findObjInChild(sender,"Lab-Count").GetComponent<UILabel>();
			if(item.Count<=0)
			{
				lab_Count.color=Color.red;
			}
			else
			{
				lab_Count.color=Color.white;
			}
			lab_Count.text=item.Count+"";
		}
	}

	/// <summary>
	/// Same as UpdataStoreHp but for the MP reserve label.
	/// </summary>
	void UpdataStoreMp(GameObject sender)
	{
		_mpValue_Store.text="储备MP值："+_mainRole.CurStoreMp;
		
		UILink uiLink=sender.GetComponent<UILink>();
		Item item=uiLink.Item;
		if(item!=null)
		{
			UILabel lab_Count=Tools.findObjInChild(sender,"Lab-Count").GetComponent<UILabel>();
			if(item.Count<=0)
			{
				lab_Count.color=Color.red;
			}
			else
			{
				lab_Count.color=Color.white;
			}
			lab_Count.text=item.Count+"";
		}
	}

	//右加点UI相关
	void InitAddPointUI()
	{
		// Labels the base and main attribute rows, caches the sub-panel objects, then fills both
		// value columns. It runs once from Update, and the add-point refresh methods depend on the
		// objects cached here.
		GameObject pro_Name=Tools.findObjInChild(_panel_AddPointUI,"Panel-ProName");
		for(byte i=0;i<GameTools._baseNameArr.Length;i++)
		{
			GameObject go=Tools.findObjInChildAll(pro_Name,"Lab-"+i);
			if(go==null)
			{
				continue;
			}
			go.GetComponent<UILabel>().text=GameTools._baseNameArr[i];
		}

		pro_Name=Tools.findObjInChildAll(_panel_AddPointUI,"Panel-AddPoint");
		for(byte i=0;i<GameTools._mainNameArr.Length;i++)
		{
			GameObject go=Tools.findObjInChildAll(pro_Name,"Lab-"+i);
			if(go==null)
			{
				continue;
			}
			go.GetComponent<UILabel>().text=GameTools._mainNameArr[i];
		}

		_panel_ProValue=Tools.findObjInChildAll(_panel_AddPointUI,"Panel-ProValue");
		_panel_Surplus=Tools.findObjInChildAll(_panel_AddPointUI,"Panel-Surplus");//剩余
		_btn_AddUIClearPoint=Tools.findObjInChild(_panel_Surplus,"Btn-ClearPoint");//洗点
		_panel_Down=Tools.findObjInChildAll(_panel_AddPointUI,"Panel-Down");//属性提交UI
		_iBtn_Recommend=_panel_AddPointUI.transform.Find("IBtn-Recommend").gameObject;
		// The submit bar starts hidden; CheckIsActivePoint shows it once any point is pending.
		_panel_Down.SetActive(false);
		_panel_AddPoint1=Tools.findObjInChildAll(_panel_AddPointUI,"Panel-AddPoint");//+-
		UpdataAddPointUILeftData();
		UpdataAddPointUIRightData();
		// The hint shows GetHaveAddPointTotal as the highest value each base attribute can reach
		// at the current level.
		_lab_AddAlert.text="当前等级每个基础属性最高可点至"+GameData.mainRole.GetHaveAddPointTotal()+"点";
	}

	//改称号UI相关
	void InitChangeNameUI()
	{
		// Clones the hidden template row under the grid once per filtered title; each clone
		// carries its Nickname in a UILink for later clicks.
		_nicknames=Nickname.GetFiltrateNicknames(_mainRole);
		
		_changeNameClone=Tools.findObjInChild(_panel_ChangeNameUI,"Clone");
		_panel_NameList=Tools.findObjInChild(_panel_ChangeNameUI,"Panel-NameList");
		UIGrid uiGrid=Tools.findObjInChild(_panel_NameList,"Grid").GetComponent<UIGrid>();
		
		if(_nicknames!=null)
		{
			for(int i=0;i<_nicknames.Length;i++)
			{
				GameObject go=NGUITools.AddChild(uiGrid.gameObject,_changeNameClone);
				UILink uiLink=go.AddComponent<UILink>();
				uiLink.Nickname=_nicknames[i];
				go.SetActive(true);
				
				// Titles not yet earned are shown in grey; the separate selected label uses yellow
				// and is shown only on the highlighted row.
				Tools.findObjInChild(go,"Lab-Name").GetComponent<UILabel>().text=(_nicknames[i].IsHaveFinish?"":"[7f7f7f]")+_nicknames[i].Name;
				Tools.findObjInChild(go,"Lab-SelectName").GetComponent<UILabel>().text="[ffff00]"+_nicknames[i].Name;
				// Row names begin with Item followed by the index padded by addPrefix; OnMyClick
				// recognises title rows by the Item0 prefix.
				go.name="Item"+Tools.addPrefix(i,"0",4);

				// The first row is highlighted by default, so the details panel shows a title as
				// soon as the list opens.
				if(i==0)
				{
					UpdataChangeNObjs(go);
				}
			}
		}

		uiGrid.hideInactive=false;//为了方便寻找和滑动到当前位置
		uiGrid.Reposition();

		// Stays null when the role has no filtered titles, and then the details panel is left
		// unchanged.
		if(null!=_lastSelectnickname_Obj)
		{
			UpdataNicknameInfo();
		}
	}

	/// <summary>
	/// Moves the highlight by showing the selected label and background on the new row and
	/// restoring the plain label on the previous one, then records the new row; passing null just
	/// clears the highlight.
	/// </summary>
	void UpdataChangeNObjs(GameObject sender)
	{
		if(null!=sender)
		{
			Tools.findObjInChild(sender,"Lab-Name").SetActive(false);
			Tools.findObjInChild(sender,"Lab-SelectName").SetActive(true);
			Tools.findObjInChild(sender,"Spr-Bg").SetActive(true);
		}

		if(null!=_lastSelectnickname_Obj)
		{
			Tools.findObjInChild(_lastSelectnickname_Obj,"Lab-Name").SetActive(true);
			Tools.findObjInChild(_lastSelectnickname_Obj,"Lab-SelectName").SetActive(false);
			Tools.findObjInChild(_lastSelectnickname_Obj,"Spr-Bg").SetActive(false);
		}
		_lastSelectnickname_Obj=sender;
	}

	/// <summary>
	/// Fills the details area from the highlighted row: an earned title shows its name and
	/// attributes, an unearned one shows its name with attributes and its requirement text in
	/// yellow.
	/// </summary>
	void UpdataNicknameInfo()
	{
		UILink uiLink=_lastSelectnickname_Obj.GetComponent<UILink>();
		Nickname nickname_Tmp=uiLink.Nickname;
		if(nickname_Tmp.IsHaveFinish)
		{
			_lab_Name_NickNameUI.text=nickname_Tmp.Name;
			_lab_Pro_NickNameUI.text=nickname_Tmp.GetAttrisStr();
		}
		else
		{
			_lab_Name_NickNameUI.text=nickname_Tmp.GetNameAndArri();
			_lab_Pro_NickNameUI.text="[ffff00]需要："+nickname_Tmp.Info;
		}
	}

	/// <summary>
	/// Refreshes the right column for each main attribute: the pending points, and a total label
	/// showing the attribute value followed by base plus allocated points in brackets.
	/// </summary>
	void UpdataAddPointUIRightData()
	{
		for(byte i=0;i<GameTools._mainNameArr.Length;i++)
		{
			GameObject go=Tools.findObjInChildAll(_panel_AddPoint1,"Lab-Value-"+i);//add
			if(null!=go)
			{
				go.GetComponent<UILabel>().text=" [ffff00]"+addPointValues[i];
			}

			go=Tools.findObjInChildAll(_panel_AddPoint1,"Lab-Total-"+i);//total
			if(null!=go)
			{
				// The value lookup uses index i+1 for main attribute i, while the base and point
				// arrays use i directly.
				string str_Total=_mainRole.GetAttributeValue(GameTools.First_T.First_T_Add_mainAttri,i+1)+"";
				string str_Point=(_mainRole.Main_attr_baseAdds[i]+_mainRole.Main_attr_PointAdds[i])+"";
				// Each missing digit below three adds two spaces in front. Example: a total of 7
				// becomes four spaces plus 7, and a point sum of 12 becomes two spaces plus 12,
				// giving "    7 (  12)".
				int startLen1=str_Total.Length;
				int startLen2=str_Point.Length;//手动调整（1位数，2位用一个空格，3位不用）
				string str1="";
				string str2="";
				while(startLen1<3)
				{
					str1+="  ";
					startLen1++;
				}
				while(startLen2<3)
				{
					str2+="  ";
					startLen2++;
				}
				go.GetComponent<UILabel>().text=str1+str_Total+" ("+str2+str_Point+")";
			}
		}

		// Surplus is ExcessPoint, which already excludes the pending points.
		Tools.findObjInChildAll(_panel_Surplus,"Lab-Count").GetComponent<UILabel>().text=_mainRole.ExcessPoint+"";//剩余点数
	}

	//右加点UI相关
	void UpdataAddPointUILeftData()
	{
		// Fills the preview column for each base attribute: the current left-side value, followed
		// by a yellow "+n" when GetMainAttrNewBase reports a gain from the pending points.
		for(byte i=0;i<GameTools._baseNameArr.Length;i++)
		{
			GameObject go=Tools.findObjInChildAll(_panel_ProValue,"Lab-"+i);
			if(go==null)
			{
				continue;
			}
			int maxHpMp=_mainRole.GetMainAttrNewBase(i,addPointValues);
			// Base attributes 0 and 1 have no left-side row and fall back to the role's max HP and
			// max MP.
			if(_left_proObjs[i]!=null)
			{
				go.GetComponent<UILabel>().text=_left_proObjs[i].GetComponent<UILabel>().text+(maxHpMp<=0?"":"[ffff00] +"+maxHpMp);
			}
			else if(i==0)
			{
				go.GetComponent<UILabel>().text=_mainRole.GetMaxHp()+(maxHpMp<=0?"":"[ffff00] +"+maxHpMp);
			}
			else if(i==1)
			{
				go.GetComponent<UILabel>().text=_mainRole.GetMaxMp()+(maxHpMp<=0?"":"[ffff00] +"+maxHpMp);
			}
		}
	}

	/// <summary>
	/// 点属性确定时：修改主角，调用加点的服务器协议，handle=0  
	/// 点属性取消时：修改右边点数
	/// </summary>
	/// <param name="isOk">If set to <c>true</c> ok.</param>
	void UpdataAddPointOkOrCancel(bool isOk)
	{
		// On OK the five pending values are sent as a JSON array, for example [2,0,1,0,0], and the
		// role is only changed when the 1451 reply arrives. On cancel every pending point is
		// returned to ExcessPoint, the slots are zeroed and both surplus labels are redrawn.
		if(isOk)
		{
			List<object> arrayList=JSON.MakeArray();
			for(int i=0;i<addPointValues.Length;i++)
			{
				arrayList.Add(addPointValues[i]);
			}
			SendRoleAddPoint(JSON.ToJson(arrayList,false));
		}
		else
		{
			for(int i=0;i<addPointValues.Length;i++)
			{
				if(addPointValues[i]==0)
				{
					continue;
				}
				// Example: pending [2,0,1,0,0] with ExcessPoint 3 gives ExcessPoint 6 and all
				// slots 0.
				_mainRole.ExcessPoint+=addPointValues[i];
				addPointValues[i]=0;
			}

			UpdataAddPointUILeftData();
			UpdataAddPointUIRightData();

			Tools.findObjInChildAll(_panel_AddPoint,"Lab-Count").GetComponent<UILabel>().text=_mainRole.ExcessPoint+"";//剩余点数
			Tools.findObjInChildAll(_panel_Surplus,"Lab-Count").GetComponent<UILabel>().text=_mainRole.ExcessPoint+"";//剩余点数
			_panel_Down.SetActive(false);

			// The recommend button is offered only while spare points remain.
			if(_mainRole.ExcessPoint>0)
			{
				_iBtn_Recommend.SetActive(true);
			}
			else
			{
				_iBtn_Recommend.SetActive(false);
			}
		}
	}

	void Update ()
	{
		// The sub-panels are built two frames after Start; until stage 2, Update returns early and
		// clicks are ignored.
		if(_stateLoad==0)
		{
			_stateLoad=1;

		}
		else if(_stateLoad==1)
		{
			_stateLoad=2;

			//加载完成后创建 二级菜单项
			InitAddPointUI();
			InitChangeNameUI();
			// Hides the equipment and skill panels again in case they were opened before the
			// sub-panels were built.
			if(null!=ProEquipUI.GetInstance())//有数据更换
			{
				ProEquipUI.GetInstance().HideUI();
			}
			if(null!=RoleSkillUI.GetInstance())
			{
				RoleSkillUI.GetInstance().HideUI();
			}
		}

		if(_stateLoad<2)
		{
			return;
		}

		// The flag is cleared before refreshing, so one level-up call produces exactly one
		// refresh.
		if(_isUpgradeLv)//升级时
		{
			_isUpgradeLv=false;
			UpdataByRoleUpgrade(true);
		}
	}

	void HideOtherUI()
	{
		if(null!=ProEquipUI.GetInstance())//有数据更换
		{
			ProEquipUI.GetInstance().HideUI();
		}
		if(null!=RoleSkillUI.GetInstance())
		{
			RoleSkillUI.GetInstance().HideUI();
		}
	}

	/// <summary>
	/// The submit bar is shown whenever any point is pending. The recommend button is shown only
	/// when spare points remain and nothing is pending, so the two never appear together.
	/// </summary>
	void CheckIsActivePoint()
	{
		bool isNeedActive=false;
		for(int i=0;i<addPointValues.Length;i++)//检测点数
		{
			if(addPointValues[i]>0)
			{
				isNeedActive=true;
				break;
			}
		}
		
		_panel_Down.SetActive(isNeedActive);
		if(_mainRole.ExcessPoint>0)
		{
			_iBtn_Recommend.SetActive(!isNeedActive);
		}
		else
		{
			_iBtn_Recommend.SetActive(false);
		}
	}

	/// <summary>
	/// Spreads the role's spare points over the attributes named by the recommended list for the
	/// role's series. Each pass adds one point to every listed attribute that is not yet full, and
	/// passes repeat until all listed attributes are full or no points remain. Example: list [1,3],
	/// three spare points and nothing full gives [1,0,1,0,0] after one pass and [2,0,1,0,0] after
	/// two, leaving zero spare.
	/// </summary>
	void RecommendAddPoint()//推荐加点
	{
		int haveTotal=GameData.mainRole.GetHaveAddPointTotal();
		// The list holds 1-based attribute numbers, which are turned into array indexes below.
		int[] recommendAddPointArr=RoleBase.getRecommendAddPointArr(RoleBase.GetSeriesByNum(_mainRole.Number));
		// Works on a copy of the spare points and writes it back only if it changed.
		int sumTotal_bak=_mainRole.ExcessPoint;
		// Points already held by each attribute (base plus allocated), which IsAddPointFull counts
		// together with the pending ones.
		int[] addBases=new int[addPointValues.Length];
		for(int i=0;i<addBases.Length;i++)
		{
			addBases[i]=_mainRole.Main_attr_baseAdds[i]+_mainRole.Main_attr_PointAdds[i];
		}

		Print.printArray(addPointValues,"点击推荐前：addPointValues=");
		while(true)
		{
			for (int i = 0; i < recommendAddPointArr.Length; i++)//1是否点满
			{
				int index=recommendAddPointArr[i]-1;
				if (!_mainRole.IsAddPointFull(addPointValues[index]+addBases[index]))//如果点未满
				{
					// Only the iteration where j equals index adds anything, so each listed
					// attribute gains at most one point per pass.
					for (int j = 0; j < addPointValues.Length; j++)
					{
						if (j == index)
						{
							if (sumTotal_bak > 0)
							{
								int addCount=1;
								if(_mainRole.IsAddPointFull(addPointValues[index]+addBases[index]))
								{
									break;
								}
								addPointValues[index]+=addCount;
								sumTotal_bak-=addCount;
							}
							else
							{
								break;
							}
						}
					}
				}
			}

			// True while any listed attribute can still take points; together with the spare count
			// it ends the outer loop.
			bool isNoFull=false;
			for(int i = 0;i<addPointValues.Length;i++)//2检查是否还未点满
			{
				for (int j = 0; j < recommendAddPointArr.Length; j++)
				{
					int index=recommendAddPointArr[j]-1;
					if (i==index&&!_mainRole.IsAddPointFull(addPointValues[i]+addBases[i]))
					{
						isNoFull=true;
					}
				}
			}

			if(isNoFull==false||sumTotal_bak<=0)//如果所有都点满，或没有剩余点数
			{
				break;
			}
		}

		Print.printArray(addPointValues,"点击推荐后：addPointValues=");
		// An unchanged spare count means no point could be placed, which produces the "all at
		// their limit" alert.
		if(_mainRole.ExcessPoint!=sumTotal_bak)
		{
			_mainRole.ExcessPoint=sumTotal_bak;
			RefreshAddPoint();
		}
		else
		{
			UI_Alert.ShowAlert("各项属性点都已达到上限了！",1.0f);
		}
	}

	/// <summary>
	/// Redraws both columns and both surplus labels, syncs the submit bar and recommend button, and
	/// closes the reset dialog after any pending-point change.
	/// </summary>
	void RefreshAddPoint()
	{
		UpdataAddPointUIRightData();
		UpdataAddPointUILeftData();

		Tools.findObjInChildAll(_panel_AddPoint,"Lab-Count").GetComponent<UILabel>().text=_mainRole.ExcessPoint+"";//剩余点数
		Tools.findObjInChildAll(_panel_Surplus,"Lab-Count").GetComponent<UILabel>().text=_mainRole.ExcessPoint+"";//剩余点数
		CheckIsActivePoint();
		_panel_ClearPoint.SetActive(false);
	}

	/// <summary>
	/// Called from outside when the role levels up; it only sets the flag, and Update performs the
	/// refresh.
	/// </summary>
	public static void Updata_RoleUpgrade()
	{
		if(_self!=null)
		{
			_self._isUpgradeLv=true;
		}
	}

	/// <summary>
	/// Refreshes the role id, the surplus label, the experience bar and its text. At or above
	/// RoleBase.MaxLv the text becomes "--/--", while the bar is still computed from CurExp and
	/// NextExp.
	/// </summary>
	void UpdataByRoleUpgrade(bool isUpdata)
	{
		UILabel lab=_panel_NameAndLv.transform.FindChild("Lab-Id").GetComponent<UILabel>();
		lab.text="ID:"+_mainRole.Id;
		//加点UI
		Tools.findObjInChildAll(_panel_AddPoint,"Lab-Count").GetComponent<UILabel>().text=_mainRole.ExcessPoint+"";//剩余点数
		//Exp
		_spr_Exp.fillAmount=(float)_mainRole.CurExp/_mainRole.NextExp;
		if(_spr_Exp.fillAmount>0&&_spr_Exp.fillAmount<_min_barPer)
		{
			_spr_Exp.fillAmount=_min_barPer;
		}
		if(_spr_Exp.fillAmount>_max_barPer&&_spr_Exp.fillAmount<1)
		{
			_spr_Exp.fillAmount=_max_barPer;
		}
		if(_mainRole.Lv>=RoleBase.MaxLv)
		{
			_label_ExpValue.text="--/--";
		}
		else
		{
			_label_ExpValue.text=_mainRole.CurExp+"/"+_mainRole.NextExp;
		}
		//刷新重置界面剩余点数
		if(isUpdata)
		{
			// Only done when true, because _panel_Surplus is created by InitAddPointUI, which runs
			// after the first call from Start.
			Tools.findObjInChildAll(_panel_Surplus,"Lab-Count").GetComponent<UILabel>().text=_mainRole.ExcessPoint+"";//剩余点数
		}
	}

	/// <summary>
	/// Routes a click. The question and life-skill pop-ups close on any other click, and the reset
	/// dialog buttons are checked first. Then exactly one group is tried: the add-point UI when it
	/// is open, else the title UI when it is open, else the main panel buttons. Returning true
	/// marks the click as handled.
	/// </summary>
	public bool OnMyClick(GameObject sender)
	{
		// Clicks are dropped while a request is awaiting its reply, and while loading is not
		// finished.
		if(GameData.httpSender.NetNeedWaitResult()||_stateLoad<2||_self==null){
			return false;
		}

		if(_panel_QuestionEle.activeSelf&&sender!=_btn_QuestionEle)
		{
			_panel_QuestionEle.SetActive(false);
		}
		if(_panel_LifeSkill.activeSelf&&sender!=_btn_LifeSkill)
		{
			_panel_LifeSkill.SetActive(false);
		}

		//洗点
		if (Click_ClearPoint(sender))
		{
			return true;
		}
		
		//加点UI
		if(_panel_AddPointUI.activeInHierarchy)
		{
			if(sender.name.Equals("Btn-CloseAddPointUI"))//双确认关闭
			{
				// Inside this branch the name is never IBtn-AddOk, so closing always takes the
				// cancel path: pending points go back to ExcessPoint before the panel hides.
				UpdataAddPointOkOrCancel(sender.name.Equals("IBtn-AddOk"));
				CheckIsActivePoint();
				_panel_AddPointUI.SetActive(false);
			}
			else if(sender.name.StartsWith("Btn--"))//减属性点
			{
				// The attribute index comes from the button name: Btn--i removes a pending point
				// from attribute i and Btn-+i adds one.
				for(byte i=0;i<GameTools._main_attrsLen;i++)//取属性的index
				{
					if(sender.name.Equals("Btn--"+i))
					{
						// Only pending points can be removed, so saved allocations cannot go below
						// what the server has.
						if(addPointValues[i]<=0)
						{
							return true;
						}
						addPointValues[i]--;
						_mainRole.ExcessPoint=_mainRole.ExcessPoint+1;
						break;
					}
				}
				RefreshAddPoint();
			}
			else if(sender.name.StartsWith("Btn-+"))//加属性点
			{
				if(_mainRole.ExcessPoint<=0)
				{
					UI_Alert.ShowAlert("没有更多可分配的属性点！",1.0f);
					return true;
				}
				
				for(byte i=0;i<GameTools._main_attrsLen;i++)//取属性的index
				{
					if(sender.name.Equals("Btn-+"+i))
					{
						// The cap check counts pending, base and allocated points together, as
						// RecommendAddPoint does.
						if(_mainRole.IsAddPointFull(addPointValues[i]+_mainRole.Main_attr_baseAdds[i]+_mainRole.Main_attr_PointAdds[i]))
						{
							UI_Alert.ShowAlert("此属性分配点数已满！",1.0f);
							return true;
						}
						addPointValues[i]++;
						_mainRole.ExcessPoint=_mainRole.ExcessPoint-1;
						break;
					}
				}
				RefreshAddPoint();
			}
			else if(sender.name.Equals("IBtn-AddOk")||sender.name.Equals("IBtn-AddCanel"))//加点确认或取消
			{
				UpdataAddPointOkOrCancel(sender.name.Equals("IBtn-AddOk"));
				_panel_AddPointUI.GetComponent<UIPanel>().Refresh();
			}
			else if(sender==_iBtn_Recommend)//推荐按钮
			{
				RecommendAddPoint();
			}
			else if(sender==_btn_AddUIClearPoint)//洗点
			{
				// The reset dialog opens only when the role has allocated points to reset, and it
				// refreshes its item count each time it opens.
				if(!GameData.mainRole.CheckIsHaveResetProPoint())
				{
					UI_Alert.ShowAlert("没有需要重置的属性点",1.0f);
					return true;
				}
				UpdateClearPoint(true);
				_panel_ClearPoint.SetActive(true);
				return true;
			}
			else
			{
				return false;
			}
		}
		else if(_panel_ChangeNameUI.activeInHierarchy)//改称号UI
		{
			if(sender.name.StartsWith("Btn-CloseChangeNameUI"))
			{
				_panel_ChangeNameUI.SetActive(false);
			}
			else if(sender.name.StartsWith("Item0"))
			{
				// Clicking the highlighted row again does nothing.
				if(_lastSelectnickname_Obj==sender)
				{
					return true;
				}
				UpdataChangeNObjs(sender);
				UpdataNicknameInfo();
				_panel_ChangeNameUI.GetComponent<UIPanel>().Refresh();
				_panel_AddPointUI.GetComponent<UIPanel>().Refresh();//背景
			}
			else if(sender.name.StartsWith("IBtn-ChangeName"))
			{
				// No row is selected when the role has no titles.
				if(null==_lastSelectnickname_Obj)
				{
					return true;
				}
				UILink uiLink=_lastSelectnickname_Obj.GetComponent<UILink>();
				Nickname nickname_Tmp=uiLink.Nickname;
				if(!nickname_Tmp.IsHaveFinish)
				{
					UI_Alert.ShowAlert(nickname_Tmp.Name+"条件未达到！",1.0f);
					return true;
				}
				// Does not resend when the chosen title is already the role's current title.
				if(nickname_Tmp!=null&&_mainRole.Nickname!=null&&nickname_Tmp.Number==_mainRole.Nickname.Number)
				{
					UI_Alert.ShowAlert("您的称号已经是："+nickname_Tmp.Name,1.0f);
					return true;
				}
				// The reply is handled by the 1501 case in callBack, which reads the title from
				// the highlighted row.
				SendSetRoleNickname(nickname_Tmp.Number,this);
			}
			return false;
		}
		//左下角关闭
		else if(sender==_btn_Close)
		{
			CloseUI();
		}
		//左下角装备
		else if(sender==_btn_Equip)
		{
			// Switches to the panels with ids 102 and 103 through UIManager.OpenUI.
			UIManager.OpenUI(102,null,null,true);
		}
		//左下角技能
		else if(sender==_btn_Skill)
		{
			UIManager.OpenUI(103,null,null,true);
		}
		//加点CommonBar上加点
		else if(sender.name.Equals("IBtn-AddPoint"))
		{
			_lab_AddAlert.text="当前等级每个基础属性最高可点至"+GameData.mainRole.GetHaveAddPointTotal()+"点";
			_panel_AddPointUI.SetActive(true);
		}
		else if(sender.name.StartsWith("Panel-GridHp-"))
		{
			_selectHpMpItem_Obj=sender;
			_selectHpMpItem=null;
			UILink uiLink=sender.GetComponent<UILink>();
			Item item=uiLink.Item;
			
			// The cell's Item count comes from the bag when the grid was built and is lowered
			// after each successful use.
			if(item.Count<=0)
			{
				UI_Alert.ShowAlert("背包中没有"+item.GoodsName+"！",1.0f);
				return true;
			}
			
			// The reserve must have room before any item is used.
			if(_mainRole.CurStoreHp>=_mainRole.MaxStoreHp)
			{
				UI_Alert.ShowAlert("储备HP已达到最大值！",1.0f);
				return true;
			}
			//查找使用的物品
			for (int j = 0; j < _hpMpGoodss.Length; j++)
			{
				if (_hpMpGoodss[j] != null)
				{
					// Takes the first bag goods in the group whose number matches the cell; that
					// goods' Id is sent to the server.
					if(_hpMpGoodss[j][0].Number==item.Number)
					{
						_selectHpMpItem=_hpMpGoodss[j][0];
						break;
					}
				}
			}
			
			// Overflow beyond the reserve cap. Example: reserve 900, gain 200, cap 1000 gives 100
			// wasted, so a confirmation is shown, and confirming sends the same request through
			// MyGameListener.
			int wasted=_mainRole.CurStoreHp+item.GetConsumeItem_function()[1]-_mainRole.MaxStoreHp;
			if(wasted>0)
			{
				UI_Alert.ShowOperate("储存HP","将浪费HP:"+wasted+"|是否确定？",new MyGameListener(_selectHpMpItem.Id,"确定",_selectHpMpItem),null,"",null,0);
				return true;
			}
			
			SendUseConsumeHpMpItem((Item)_selectHpMpItem);
		}
		else if(sender.name.StartsWith("Panel-GridMp-"))
		{
			_selectHpMpItem_Obj=sender;
			_selectHpMpItem=null;
			UILink uiLink=sender.GetComponent<UILink>();
			Item item=uiLink.Item;
			
			if(item.Count<=0)
			{
				UI_Alert.ShowAlert("背包中没有"+item.GoodsName+"！",1.0f);
				return true;
			}
			
			if(_mainRole.CurStoreMp>=_mainRole.MaxStoreMp)
			{
				UI_Alert.ShowAlert("储备MP已达到最大值！",1.0f);
				return true;
			}
			
			//查找使用的物品
			for (int j = 0; j < _hpMpGoodss.Length; j++)
			{
				if (_hpMpGoodss[j] != null)
				{
					if(_hpMpGoodss[j][0].Number==item.Number)
					{
						_selectHpMpItem=_hpMpGoodss[j][0];
						break;
					}
				}
			}
			
			
			// Same overflow check as the HP cell, using the MP reserve and its cap.
			int wasted=_mainRole.CurStoreMp+item.GetConsumeItem_function()[1]-_mainRole.MaxStoreMp;
			if(wasted>0)
			{
				UI_Alert.ShowOperate("储存MP","将浪费MP:"+wasted+"|是否确定？",new MyGameListener(_selectHpMpItem.Id,"确定",_selectHpMpItem),null,"",null,0);
				return true;
			}
			
			SendUseConsumeHpMpItem((Item)_selectHpMpItem);
		}
		else if(sender.name.Equals("IBtn-ChangeNickname"))//改称号
		{
			// Without any filtered titles the title list is not opened.
			if(_nicknames==null)
			{
				UI_Alert.ShowAlert("暂无适合的称号！",1.0f);
				return true;
			}
			_panel_ChangeNameUI.SetActive(true);
			// The coroutine resets the list's scroll position one frame after the panel is
			// activated.
			StartCoroutine("DoRefresh");//UIScrollView每到ResetPosition如果和目录的父或如果本类的gameObject激活不在一起时没有起到作用,所以多执行一次
		}
		else if(sender==_btn_QuestionEle)//基础属性四元问题
		{
			_panel_QuestionEle.SetActive(!_panel_QuestionEle.activeSelf);
		}
		else if(sender==_btn_LifeSkill)//生活技能问题
		{
			_panel_LifeSkill.SetActive(!_panel_LifeSkill.activeSelf);
		}
		else
		{
			return false;
		}
		return true;
	}
	
	public bool OnMyPress(GameObject sender)
	{
		return false;
	}

	/// <summary>
	/// 发送角色加点
	/// </summary>
	/// <param name="jsData">Json data.</param>
	void SendRoleAddPoint(string jsData)
	{
		//发送人物加点的protocol_userInfoOpen(1451)
		short act=1451;
		// Every request below has the same header: the action code as a short, the server time as
		// a long and the session id as UTF text, empty when there is none.
		DataOutputStream netOut=new DataOutputStream();
		netOut.writeShort(act);
		netOut.writeLong(GameData.GetServerTime());
		netOut.writeUTF(GameData.sessionId!=null?GameData.sessionId:"");
		// The body is the JSON array of pending points built by UpdataAddPointOkOrCancel.
		netOut.writeUTF(jsData);
		string strDebug="发送人物加点："+jsData;
		Print.printString(TAG+"SendUseCard() "+strDebug);
		GameData.httpSender.send(act,netOut.toByteArray(),this,strDebug,null,true);
	}

	/// <summary>
	/// Sends a use-consumable request for HP/MP reserve items and for the reset item alike. The
	/// item is kept in _useItem so the 754 reply can tell which kind was used.
	/// </summary>
	void SendUseConsumeHpMpItem(Item item)
	{
		_useItem=item;
		//发送使用红蓝道具的protocol_userInfoOpen(754)
		short act=754;
		DataOutputStream netOut=new DataOutputStream();
		netOut.writeShort(act);
		netOut.writeLong(GameData.GetServerTime());
		netOut.writeUTF(GameData.sessionId!=null?GameData.sessionId:"");
		
		// The body is an int 0 followed by the item's Id.
		netOut.writeInt(0);
		netOut.writeInt(_useItem.Id);

		string strDebug="发送使用红蓝道具 id = "+_useItem.Id;
		Print.printString(TAG+"SendUseConsumeHpMpItem="+strDebug);
		GameData.httpSender.send(act,netOut.toByteArray(),this,strDebug,null,true);
	}

	//发送设置称号
	public static void SendSetRoleNickname(int num,NetListenerEx net)
	{
		//发送设置称号
		short act=1501;
		// Static so other code can set a title with its own reply listener; here the panel passes
		// itself and handles 1501 in callBack.
		DataOutputStream netOut=new DataOutputStream();
		netOut.writeShort(act);
		netOut.writeLong(GameData.GetServerTime());
		netOut.writeUTF(GameData.sessionId!=null?GameData.sessionId:"");
		
		netOut.writeInt(num);//称号编号
		string strDebug="发送设置称号 编号："+num;
		Print.printString(TAG+"SendSetRoleNickname() "+strDebug);
		GameData.httpSender.send(act,netOut.toByteArray(),net,strDebug,null,true);
	}

	/// <summary>
	/// Requests a reset paid in diamonds; it is sent only after the confirmation dialog when no
	/// reset item is in the bag.
	/// </summary>
	private void SendresetRolePoint()
	{
		//发送快捷重置属性加点
		short act=1454;
		DataOutputStream netOut=new DataOutputStream();
		netOut.writeShort(act);
		netOut.writeLong(GameData.GetServerTime());
		netOut.writeUTF(GameData.sessionId!=null?GameData.sessionId:"");

		string strDebug="快捷重置属性加点";
		Print.printString(TAG+"SendresetRolePoint() "+strDebug);
		GameData.httpSender.send(act,netOut.toByteArray(),this,strDebug,null,true);
	}

	public void callBack(int act, int result ,string strData)
	{}
	/// <summary>
	/// Handles replies to the four requests. A result of 0 applies the change for its action code,
	/// 1 shows strData as an alert, and any other result is only logged. Exceptions are caught and
	/// printed so a failed refresh does not escape the network listener.
	/// </summary>
	public void callBack(int act ,int result,string strData,string sendDebugInfo,object objEx)
	{
		try
		{
			Print.printString(TAG+"联网监听act="+act+"("+sendDebugInfo+"),result="+result+",strData="+strData);
			if(result==0)
			{
				if(act==1451)
				{
					// The server accepted the pending points, so they are added to the role's main
					// attributes. ExcessPoint was lowered when the points were picked, so only the
					// pending array is cleared.
					_mainRole.AddMainAttrs(addPointValues,1,1,"人物界面加点");
					//左下
					UpdataInfoBottomPro();
					//右下
					for (int i = 0; i < addPointValues.Length; i++)
					{
						addPointValues[i]=0;
					}
					UpdataAddPointUILeftData();
					UpdataAddPointUIRightData();
					
					Tools.findObjInChildAll(_panel_AddPoint,"Lab-Count").GetComponent<UILabel>().text=_mainRole.ExcessPoint+"";//剩余点数
					Tools.findObjInChildAll(_panel_Surplus,"Lab-Count").GetComponent<UILabel>().text=_mainRole.ExcessPoint+"";//剩余点数
					_panel_Down.SetActive(false);
					if(_mainRole.ExcessPoint>0)
					{
						_iBtn_Recommend.SetActive(true);
					}
					else
					{
						_iBtn_Recommend.SetActive(false);
					}
				}
				else if(act==754)
				{
					if (_useItem != null)
					{
						// A consumable whose first function value is 10 is handled as the reset
						// item: the role's points are reset and one item is removed from the bag,
						// or the whole entry when none are left.
						if(_useItem.GetConsumeItem_function()[0]==10)//重置属性点
						{
							GameData.mainRole.ResetRoleProPoint();
							
							//1.背包物品数减一
							_useItem.Count-=1;
							if(_useItem.Count<=0)
							{
								GameData.mainRole._bagGoods=Goods.RemoveOneFromArr(GameData.mainRole._bagGoods,_useItem);
							}

							ClearPointAfterUpdate();
						}
						else//药品判读唯一性
						{
							// The grid cell's Item only drives the displayed count; the bag goods
							// in _selectHpMpItem are decremented separately below.
							UILink uiLink=_selectHpMpItem_Obj.GetComponent<UILink>();
							Item item=uiLink.Item;

							int sortType=-1;
							int[] func_tmp=item.GetConsumeItem_function();
							if (func_tmp!=null)
							{
								sortType=func_tmp[0];
							}
							
							// Function type 3 adds to the HP reserve; any other type is handled as
							// MP. The second function value is the amount added.
							if(sortType==3)//改变角色储备HP
							{
								int param=item.GetConsumeItem_function()[1];
								_mainRole.AddCurStoreHp(param,754,1,item.GoodsName);
								item.Count=item.Count-1;
								UpdataStoreHp(_selectHpMpItem_Obj);
								if(_mainRole.CurStoreHp>_mainRole.MaxStoreHp)
								{
									UI_Alert.ShowAlert("增加储备HP："+(_mainRole.MaxStoreHp-_mainRole.CurStoreHp)+"！",1.0f);
								}
								else
								{
									UI_Alert.ShowAlert("增加储备HP："+param+"！",1.0f);
								}
							}
							else
							{
								//改变角色储备MP
								int param=item.GetConsumeItem_function()[1];
								_mainRole.AddCurStoreMp(param,754,1,item.GoodsName);
								item.Count=item.Count-1;
								UpdataStoreMp(_selectHpMpItem_Obj);
								if(_mainRole.CurStoreMp>_mainRole.MaxStoreMp)
								{
									UI_Alert.ShowAlert("增加储备MP："+(_mainRole.MaxStoreMp-_mainRole.CurStoreMp)+"！",1.0f);
								}
								else
								{
									UI_Alert.ShowAlert("增加储备MP："+param+"！",1.0f);
								}
							}
							
							
							// When the bag goods runs out, it is removed from both the role's bag
							// and its group. The method returns after the first match, so the
							// loops stop there.
							_selectHpMpItem.Count=_selectHpMpItem.Count-1;
							if(_selectHpMpItem.Count<=0)
							{
								for (int j = 0; j < _hpMpGoodss.Length; j++)
								{
									if (_hpMpGoodss[j] != null)
									{
										for(int k=0;k<_hpMpGoodss[j].Length;k++)
										{
											if(_hpMpGoodss[j][k].Id==_selectHpMpItem.Id)
											{
												GameData.mainRole._bagGoods=Goods.RemoveOneFromArr(GameData.mainRole._bagGoods,_hpMpGoodss[j][k]);
												_hpMpGoodss[j]=Goods.RemoveOneFromArr(_hpMpGoodss[j],_hpMpGoodss[j][k]);//canuse=true属性未过滤
												return;
											}
										}
									}
								}
							}
						}
					}
				}
				else if(act==1501)
				{
					// Applies the highlighted title to the role and redraws everything that
					// includes title attributes.
					UILink uiLink=_lastSelectnickname_Obj.GetComponent<UILink>();
					Nickname nickname=(Nickname)uiLink.Nickname;
					_mainRole.Nickname=nickname;
					Tools.findObjInChild(_panel_Nickname,"Lab-2").GetComponent<UILabel>().text=nickname.Name;
					Tools.findObjInChild(_panel_Effect,"Lab-2").GetComponent<UILabel>().text=nickname.GetAttrisStr();
					UpdataInfoBottomPro();
					UpdataAddPointUILeftData();
					UpdataAddPointUIRightData();
					UI_Alert.ShowAlert("您的称号成功更改为："+nickname.Name,1.0f);
				}
				else if(act==1454)
				{
					// A paid reset: points are reset and the stored diamond cost is deducted
					// locally.
					GameData.mainRole.ResetRoleProPoint();
					GameData.mainRole.AddDiamond(-_clearPoint_Diamond,2802,1,"重置属性点",true);

					ClearPointAfterUpdate();
				}
			}
			else if(result==1)
			{
				UI_Alert.ShowAlert(strData,1.0f);
			}
		}
		catch(System.Exception e)
		{
			Print.printException(e);
		}
	}

	#region 洗点
	/// <summary>
	/// Callback for the confirmation dialogs opened by this panel. It is static-nested, so it
	/// reaches the panel through _self and does nothing once that has been destroyed.
	/// </summary>
	private class MyGameListener:GameListener//确认弹窗回调：洗点或使用药品
	{

		
		public MyGameListener(int act, string strData, object objEx):base(act,strData,objEx)
		{
			
		}
		
		override public void callBack(int act, string strData, object objEx)
		{
			Print.printString(TAG+"子类GameListener callBack act="+act+",strData="+strData+",objEx"+objEx);
			
			if(!_self)
			{
				return;
			}
			
			// Acts only when strData equals the text passed at construction, so any other callback
			// value does nothing.
			if("确定".Equals(strData))
			{
				// The reset dialog passes a null objEx and the reserve dialogs pass the bag goods,
				// so a null objEx (or act 0) sends the paid reset and anything else uses that
				// item.
				if(act == 0 || objEx == null){//洗点
					_self.SendresetRolePoint();
				}
				else{
					_self.SendUseConsumeHpMpItem((Item)objEx);
				}
			}
		}
	}

	/* 洗点 */
	GameObject _panel_ClearPoint;
	/// <summary>
	/// Reset-point dialog objects, cached by InitClearPointObj in Awake.
	/// </summary>
	GameObject _btn_ClearPoint_Close,_btn_ClearPoint_Commit;
	UILabel _lab_ClearPoint_Count;
	UITexture _tex_ClearPoint_Spend;
	UILabel _lab_ClearPoint_Describe_1;
	UILabel _lab_ClearPoint_Describe_2;
	UILabel _lab_ClearPoint_Describe_3;
	/// <summary>
	/// Together these give the goods type and number of the reset item, looked up in the bag and in
	/// the shop.
	/// </summary>
	int _clearPoint_ItemType=1;				/* 类型 */
	int _clearPoint_ItemNum=53;				/* 编号 */
	/// <summary>
	/// Filled by UpdateClearPoint(false) from ShopCityUI.GetGoodsIsExist; checked against the
	/// role's diamonds and deducted on a 1454 success.
	/// </summary>
	int _clearPoint_Diamond;				/* 消耗钻石数 */
	UnityEngine.GameObject _btn_AddUIClearPoint; /* 属性UI洗点 */
	/// <summary>
	/// Item sent in the last 754 request, read by its reply.
	/// </summary>
	Item _useItem;					/* 道具 */

	void InitClearPointObj ()
	{
		_panel_ClearPoint = transform.Find ("Panel-ClearPoint").gameObject;
		_btn_ClearPoint_Close = _panel_ClearPoint.transform.Find ("Btn-Clear-Cancel").gameObject;
		_btn_ClearPoint_Commit = _panel_ClearPoint.transform.Find ("Btn-ClearPoint-Commit").gameObject;
		_lab_ClearPoint_Count = _panel_ClearPoint.transform.Find ("Lab-Count").GetComponent <UILabel> ();
		_tex_ClearPoint_Spend = _panel_ClearPoint.transform.Find ("Tex-Spend").GetComponent <UITexture> ();
		_lab_ClearPoint_Describe_1 = _panel_ClearPoint.transform.Find ("Lab-Describe-1").GetComponent <UILabel> ();
		_lab_ClearPoint_Describe_2 = _panel_ClearPoint.transform.Find ("Lab-Describe-2").GetComponent <UILabel> ();
		_lab_ClearPoint_Describe_3 = _panel_ClearPoint.transform.Find ("Lab-Describe-3").GetComponent <UILabel> ();
	}
	
	void InitClearPoint ()
	{
		UpdateClearPoint (false);
	}
	
	/// <summary>
	/// Always refreshes the bag count of the reset item, drawn in red when it is zero. Only when
	/// isOneTimes is false are the icon, the descriptions and the diamond cost filled as well,
	/// which Start does once.
	/// </summary>
	void UpdateClearPoint (bool isOneTimes=true)
	{
		Item item = new Item ((Goods.GOODS_TYPE)_clearPoint_ItemType, _clearPoint_ItemNum, 0);
		int hasCount = Item.GetItemCount ((Goods.GOODS_TYPE)_clearPoint_ItemType, _clearPoint_ItemNum, GameData.mainRole, -1);
		if (hasCount <= 0) {
			_lab_ClearPoint_Count.text = "[ff0000]0";
		} else {
			_lab_ClearPoint_Count.text = hasCount.ToString ();
		}
		if (!isOneTimes) {
			_tex_ClearPoint_Spend.mainTexture = item.GetTexture ();
			_lab_ClearPoint_Describe_1.text = "消耗[e30c0c]" + item.GoodsName + " x 1 [ffffff]重置所加[f5de20]属性点[ffffff]";
			_lab_ClearPoint_Describe_2.text = "重置后所加[f5de20]属性点[ffffff]将全部返还";
			_lab_ClearPoint_Describe_3.text = "是否重置属性点?";
			_clearPoint_Diamond = ShopCityUI.GetGoodsIsExist ((Goods.GOODS_TYPE)_clearPoint_ItemType, _clearPoint_ItemNum);
		}
	}
	
	/// <summary>
	/// Redraws every value that a reset changes and closes the dialog.
	/// </summary>
	void ClearPointAfterUpdate ()
	{
		UpdataAddPointUIRightData();
		UpdataAddPointUILeftData();
		UpdataInfoBottomPro();
		_panel_ClearPoint.SetActive(false);
	}
	
	/// <summary>
	/// Handles the reset dialog buttons and returns true when the sender was one of them.
	/// </summary>
	bool Click_ClearPoint (GameObject sender)
	{
		if (sender == _btn_ClearPoint_Close) {
			_panel_ClearPoint.SetActive(false);
			return true;
		} else if (sender == _btn_ClearPoint_Commit) {
			if(!GameData.mainRole.CheckIsHaveResetProPoint())
			{
				UI_Alert.ShowAlert("没有需要重置的属性点",1.0f);
				return true;
			}
			Item item = new Item ((Goods.GOODS_TYPE)_clearPoint_ItemType, _clearPoint_ItemNum, 0);
			int hasCount = Item.GetItemCount ((Goods.GOODS_TYPE)_clearPoint_ItemType, _clearPoint_ItemNum, GameData.mainRole, -1);
			// With no reset item in the bag, the diamond balance is checked first and the player
			// is then asked to confirm paying the diamond cost instead.
			if (hasCount <= 0) {
				if (GameData.mainRole.GetTotalDiamond() < _clearPoint_Diamond) {
					UI_Alert.ShowAlert ("钻石不够", 1.0f);
					return true;
				}
				UI_Alert.ShowOperate ("洗点", "你当前没有" + item.GoodsName + "，将消耗<spr>icon3208</>[ffff00]" + _clearPoint_Diamond + "[-]？", new MyGameListener (item.Id, "确定",null), null, "", null, 0);
			} else {
				if (GameData.mainRole._bagGoods != null) {
					for (int i = 0; i < GameData.mainRole._bagGoods.Length; i++) {
						// Uses the first bag entry matching the reset item's type and number; the
						// 754 reply completes the reset.
						if (GameData.mainRole._bagGoods [i].GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_consumeItem && GameData.mainRole._bagGoods [i].Number == _clearPoint_ItemNum) {
							SendUseConsumeHpMpItem ((Item)GameData.mainRole._bagGoods [i]);
							break;
						}
					}
				}
			}
			return true;
		}
		return false;
	}
	#endregion

	/// <summary>
	/// 刷新四元素与基础属性显示
	/// </summary>
	public static void SetUIAttrite()
	{
		// Unity's bool conversion of _self is false once the panel object is destroyed, so calls
		// made after closing do nothing.
		if (_self) 
		{
			_self.UpdateElement();
			_self.UpdataInfoBottomPro();
		}
	}
}
