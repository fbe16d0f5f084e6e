/*
 * Shows and saves the player's battle hang-up settings, which are stored on the main role as a
 * flat integer list (BattleConf_js). Start loads that list into toggles and inputs, and builds a
 * skill grid in a second-level panel for picking the attack skill. Before the panel closes,
 * switches to a LineupUI tab or starts a battle, the controls are turned back into a list and
 * compared as JSON with the stored one. If they differ, act 2701 is sent and the next step is
 * deferred. The server callback then commits the list and runs the step recorded in myGameAct,
 * using the shared _self, _js_battleConfs and isSaveFromMyGame state.
 */
using UnityEngine;
using System.Collections;
using Sdk;
using System;

public class BattleHangUpUI : UI, NetListener, NetListenerEx, TouchListener
{
	/// <summary>
	/// Single live instance: Awake sets it and DestroyUI clears it. Static methods and the nested
	/// MyGameListener reach the panel only through it, so they do nothing once it is null.
	/// </summary>
	private static BattleHangUpUI _self;
	//   自动使用技能 CB  自动回血 CB  自动回蓝 CB  经验加倍 CB
	private UIToggle _tog_Sk;
	private UIToggle _tog_Hp;
	private UIToggle _tog_Mp;
	private UIToggle _tog_Exp;
	private UIToggle _tog_Escape;
	private UIToggle _tog_AutoBattle;
	private UIToggle _tog_BattleAutoClose;
	private GameObject _tog_BattleAutoClose_a;
	private GameObject _tog_Escape_a;
	private UISprite _spr_Escape_tog;
	
//  UI相关
	private GameObject[] _obj_btns = new GameObject[4];
	private GameObject _btn_Close;
	private GameObject _tf_1;
//  初始技能状态
	private int _per_hpValue;
//	技能选择 界面
	private GameObject _tf_SkSelect;
//	当前技能信息
	private GameObject _tf_Info_sk;
	private UILabel _lab_UseSkName;
	private UILabel _lab_UseSkInfo;
	private UITexture _tex_UseSkIcon;
//	技能相关信息 界面
	private UILabel _lab_SkName;
	private UILabel _lab_SkInfo;
	private UITexture _tex_SkIcon;
	private UILabel _tex_SkNeedMp;
	private UIInput _input_PerHp;
	private UIInput _input_PerMp;
//	第二级界面
	private GameObject _tf_SecondUI;
	private GameObject _btn_SecondUIClose;
	private GameObject _tf_SkList_Clone;
	private UIGrid _tf_SkList_Grid;
	private GameObject _panel_SkList;
	private UIScrollBar _bar_SkList;
	private GameObject _iBtn_StartMeet;
	private GameObject _iBtn_Save;
	private GameObject _ibtn_UseSk;
	private UISprite _spr_Mp;
	private UILabel _lab_MpValue;
	private GameObject _lab_AlertVip;
	
	/// <summary>
	/// GetHangUpSetJs sets this to 7, the list position after the exp slot, which holds the escape
	/// toggle. The 2701 callback copies it to _simpleBattle_index_Cur and reads that slot into
	/// _isSimpleBattle.
	/// </summary>
	private int _simpleBattle_index = -1;//快速战斗开启设置项索引
	private int _simpleBattle_index_Cur = -1;
	
	private Skill _selectSkill;
	private GameObject _selectSkill_Obj;
	
	private UILabel _lab_Hint;
	private UILabel _lab_BattleHangUpTime;

	/// <summary>
	/// Attack skills taken from the role's skills. _useSkill is the one saved in list slot 1;
	/// _selectSkill is only the one highlighted in the second-level panel until the use button
	/// copies it across.
	/// </summary>
	private Skill []_sks;
	private Skill _useSkill;
	private GameObject _spr_SelectAni;

	/// <summary>
	/// Frame counter for Update: Start resets it to 0 and Update moves it to 2, then stops acting
	/// on it.
	/// </summary>
	private int _index_load = 0;

	private string[] _atkStrArr = new string[] { "普攻","技能"};
	private string[] _wayStrArr = new string[]{"随机攻击目标","优先单体集火","优先保护后排"};
	
	/// <summary>
	/// Rebuilt by every GetHangUpSetJs call, including the comparison calls in OnMyClick. The 2701
	/// callback commits it to the role, so it must still hold the sent list when the reply arrives.
	/// </summary>
	private System.Collections.Generic.List<int> _js_battleConfs;
	private System.Collections.Generic.List<int> _js_battleConfs_Last;
	private bool _isSimpleBattle;
	
	private UIToggle _tog_PetAutoSkill; //宠物自动技能
	private UIToggle _tog_FrontPetDef; //前排宠物防守
	private int _openSimpleBattleVipLv;//开启战斗快捷设置的VIP等级
	private GameObject _cmTime;
	/// <summary>
	/// Deferred action run after a successful save: 0 closes the panel, 1 to 3 switch LineupUI
	/// tabs, and 10 opens BattleHangUpInfoUI.
	/// </summary>
	private int myGameAct;
	/// <summary>
	/// Set before a save so the 2701 reply knows it must carry on with myGameAct. It is cleared
	/// when the save is skipped or after the action runs.
	/// </summary>
	private bool isSaveFromMyGame = false;

	public BattleHangUpUI()
	{

	}
	/// <summary>
	/// Opening is never refused: the empty string is the only value returned.
	/// </summary>
	public static string IsAllowOpenUI(int id, object objEx)
	{
		string str = "";
		return str;
	}

	/// <summary>
	/// Instantiating the prefab runs its Awake, which assigns _self. That is why _self can be
	/// passed to UISet and returned right after MakeUI even though the new object is not kept here.
	/// An existing instance is simply shown again.
	/// </summary>
	public static UI OpenUI(int id, UI preUI, object objEx = null)
	{
		if (GetInstance() == null)
		{
			GameObject t_go_1 = UIManager.MakeUI("UI/Prefabs/Panel-BattleHangUpUI", GameRoot.root_AllUI);
			t_go_1.name = "Panel-BattleHangUpUI";
			Tools.setLayerRecursively(t_go_1, 23);
		}
		else
		{
			GetInstance().ShowUI();
		}
		UIManager.UISet(id, _self, preUI);
		return _self;
	}

	/// <summary>
	/// Showing this panel hides LineupUI, so the two do not display at once.
	/// </summary>
	public  override void ShowUI()
	{
		base.ShowUI();
		if (LineupUI.GetInstance() != null)
		{
			LineupUI.GetInstance().HideUI();
		}
	}

	public static BattleHangUpUI GetInstance()
	{
		return _self;
	}
	
	/// <summary>
	/// Clears the singleton and also destroys LineupUI, so that view closes along with this one.
	/// </summary>
	public override void DestroyUI()
	{
		base.DestroyUI();
		if (_self != null)
		{
			_self = null;
		}
		if (LineupUI.GetInstance() != null)
		{
			LineupUI.GetInstance().DestroyUI();
		}
	}

	/// <summary>
	/// Resolves every control by its child path in the prefab. Renaming a child makes FindChild
	/// return null and the dereference on the same line throw. The TouchCenter registration routes
	/// clicks to OnMyClick.
	/// </summary>
	void Awake()
	{
		_self = this;
		TouchCenter.registerListener(this);

		_tf_1 = gameObject.transform.FindChild("TF-1").gameObject;
		GameObject _tf_AutoSkill = _tf_1.transform.FindChild("TF-AutoSkill").gameObject;
		_tog_Sk = _tf_AutoSkill.transform.FindChild("CB-AutoSkill").GetComponent<UIToggle>();
//		技能选择 界面
		GameObject _tf_SkSelect = _tf_AutoSkill.transform.FindChild("TF-SkSelect").gameObject;
//		当前技能信息
		_lab_UseSkName = _tf_SkSelect.transform.FindChild("Lab-Name").GetComponent<UILabel>();
		_lab_UseSkInfo = _tf_SkSelect.transform.FindChild("Lab-Info").GetComponent<UILabel>();
		_tex_UseSkIcon = _tf_SkSelect.transform.FindChild("Tex-SkIcon").GetComponent<UITexture>();
		_lab_Hint = _tf_SkSelect.transform.FindChild("Lab-Hint").GetComponent<UILabel>();



		GameObject _tf_AutoReturnHpMp = _tf_1.transform.FindChild("TF-AutoReturnHpMp").gameObject;
		_tog_Hp = _tf_AutoReturnHpMp.transform.FindChild("CB-AutoReturnHp").GetComponent<UIToggle>();
		_tog_Mp = _tf_AutoReturnHpMp.transform.FindChild("CB-AutoReturnMp").GetComponent<UIToggle>();

		_input_PerHp = _tf_AutoReturnHpMp.transform.FindChild("Input-PerHp").GetComponent<UIInput>();
		_input_PerMp = _tf_AutoReturnHpMp.transform.FindChild("Input-PerMp").GetComponent<UIInput>();
		_tog_Escape = _tf_AutoReturnHpMp.transform.FindChild("CB-AutoEscape").GetComponent<UIToggle>();

		GameObject _tf_MoreExp = _tf_1.transform.FindChild("TF-MoreExp").gameObject;
		_tog_AutoBattle = _tf_MoreExp.transform.FindChild("CB-BattleAuto").GetComponent<UIToggle>();
		_tog_BattleAutoClose = _tf_MoreExp.transform.FindChild("CB-BattleAutoClose").GetComponent<UIToggle>();
		_tog_BattleAutoClose_a = _tf_MoreExp.transform.FindChild("CB-BattleAutoClose-a").gameObject;
		_tog_Exp = _tf_MoreExp.transform.FindChild("CB-MoreExp").GetComponent<UIToggle>();
		_spr_Escape_tog = _tog_Escape.transform.FindChild("Checkmark").GetComponent<UISprite>();
	//第二层开始

		_tf_SecondUI = gameObject.transform.FindChild("TF-SecondUI").gameObject;
		_btn_SecondUIClose = _tf_SecondUI.transform.FindChild("Btn-SecondUIClose").gameObject;
		_spr_SelectAni = _tf_SecondUI.transform.FindChild("Spr-SelectAni").gameObject;
		_tf_SkList_Clone = _tf_SecondUI.transform.FindChild("Clone").gameObject;
		_panel_SkList = _tf_SecondUI.transform.FindChild("Panel-SkList").gameObject;
		_tf_SkList_Grid = _panel_SkList.transform.FindChild("Grid").GetComponent<UIGrid>();
		_bar_SkList = _tf_SecondUI.transform.FindChild("SBar-Sk").GetComponent<UIScrollBar>();
	
		GameObject _tf_SkBottom = _tf_SecondUI.transform.FindChild("TF-SkBottom").gameObject;
		_ibtn_UseSk = _tf_SkBottom.transform.FindChild("IBtn-UseSk").gameObject;
		
		GameObject _tf_Mp = _tf_SkBottom.transform.FindChild("TF-Mp").gameObject;
		_spr_Mp = _tf_Mp.transform.FindChild("Spr-Mp").GetComponent<UISprite>();
		_lab_MpValue = _tf_Mp.transform.FindChild("Lab-MpValue").GetComponent<UILabel>();
		
		GameObject _tf_Info = _tf_SecondUI.transform.FindChild("TF-Info").gameObject;
		_lab_SkName = _tf_Info.transform.FindChild("Lab-Name").GetComponent<UILabel>();
		_lab_SkInfo = _tf_Info.transform.FindChild("Lab-Info").GetComponent<UILabel>();
		_tex_SkIcon = _tf_Info.transform.FindChild("Tex-Icon").GetComponent<UITexture>();
		_tex_SkNeedMp = _tf_Info.transform.FindChild("Lab-MpValue").GetComponent<UILabel>();

		GameObject _tf_Bottom = _tf_1.transform.FindChild("TF-Bottom").gameObject;
		_iBtn_StartMeet = _tf_Bottom.transform.FindChild("IBtn-StartMeet").gameObject;
		_iBtn_Save = _tf_Bottom.transform.FindChild("IBtn-Save").gameObject;
		
		GameObject _tf_BattleStrategy = _tf_1.transform.FindChild("TF-BattleStrategy").gameObject;
		_tog_PetAutoSkill = _tf_BattleStrategy.transform.FindChild("CB-PetAutoSkill").GetComponent<UIToggle>();
		_tog_FrontPetDef = _tf_BattleStrategy.transform.FindChild("CB-FrontPetDef").GetComponent<UIToggle>();
		
		GameObject _tf_Titel = _tf_Bottom.transform.FindChild("TF-Titel").gameObject;
		_lab_BattleHangUpTime = _tf_Titel.transform.FindChild("Lab-BattleHangUpTime").GetComponent<UILabel>();
		
		_lab_AlertVip = _tf_Titel.transform.FindChild("Lab-AlertVip").gameObject;
	}


	/// <summary>
	/// The order matters: _sks must exist before InitData, which matches the saved skill id against
	/// it. UpdateSkList must run before UpdataUseSkill and UpdataSkill because it fills in the
	/// default _useSkill and _selectSkill. The role's list is copied to an array first, so entries
	/// InitData appends to the role's list do not change the array being read.
	/// </summary>
	void Start()
	{
		_tf_SkList_Clone.SetActive(false);
		
		_openSimpleBattleVipLv = Vip.GetVipFunctionOpenVipLv(Vip.VipFuncType.VipFType_simpleBattle);
		_lab_AlertVip.GetComponent<UILabel>().text = "（VIP" +  _openSimpleBattleVipLv + "开启）";
		_index_load = 0;
		//top布局
		GameObject go_top = gameObject.transform.FindChild("TF-TopButton").gameObject;

		//布局按钮
		for (int i = 0; i < _obj_btns.Length; i++)
		{
			_obj_btns[i] = go_top.transform.FindChild("Btn-" + (i + 1)).gameObject;
		}
		_btn_Close = go_top.transform.FindChild("Btn-Close").gameObject;
		
		_sks = Skill.GetAckSkillByArr(GameData.mainRole.Skills);
		_js_battleConfs_Last = GameData.mainRole.BattleConf_js;
		int[] battleConfs = GameData.mainRole.BattleConf_js.ToArray();
		InitData(battleConfs);
		UpdateSkList();
		UpdataUseSkill();
		UpdataSkill();
		UpdataRoleMp();
		UIManager.TopBotton(_obj_btns, 3);
		_bar_SkList.value = 0.0f;
		if(GameData.mainRole.MyTime_BattleHangUp == null)
		{
			_lab_AlertVip.SetActive(true);
			_lab_BattleHangUpTime.gameObject.SetActive(false);
		}
		else
		{
			_lab_AlertVip.SetActive(false);
		}
	}
	
	
	
	/// <summary>
	/// Waits until the end of the frame so the grid's Reposition has been applied before the scroll
	/// view is reset to its start.
	/// </summary>
	IEnumerator DoRefresh()
	{
		yield return new WaitForEndOfFrame();
		
		_panel_SkList.GetComponent<UIScrollView>().ResetPosition();
	}

	/// <summary>
	/// The trial-time label is refreshed every frame while a hang-up timer exists. The counter
	/// hides LineupUI once, on the second Update after Start, and later frames only update the
	/// label.
	/// </summary>
	void Update()
	{
		if(GameData.mainRole.MyTime_BattleHangUp != null)
		{
			_lab_BattleHangUpTime.text = "[ff0000]试用时间：" + GameData.mainRole.MyTime_BattleHangUp.GetTimeStr(0);
		}
		if (_index_load >= 2)
			return;
		if (_index_load == 0)
		{
			_index_load = 1;
		} else if (_index_load == 1)
		{
			_index_load = 2;
			if (LineupUI.GetInstance() != null)
			{
				LineupUI.GetInstance().HideUI();
			}
		}

	}

	/// <summary>
	/// Reads the slots in a fixed order. Slots 0 to 5 are indexed without a length check, so the
	/// list must have at least six entries. For slot 1, a skill id of 0 leaves _useSkill unset, and
	/// if several skills share the id the last match wins. HP and MP thresholds of 0 are shown as
	/// 50. Later slots are optional.
	/// </summary>
	private void InitData(int[] battleConfs)
	{
//		自动使用技能 下标；
		int _count = 0;
		_tog_Sk.value = battleConfs[_count] == 1 ? true : false;
		_count++;
		if(battleConfs[_count] > 0)//技能id
		{
			for(int i=0;i<_sks.Length;i++)
			{
				if(_sks[i].SkillNum == battleConfs[_count])
				{
					_useSkill = _sks[i];
				}
			}
		}
		_count++;
		
		_tog_Hp.value = battleConfs[_count] == 1 ? true : false;
		_count++;
		_input_PerHp.value = (battleConfs[_count] == 0 ? 50 : battleConfs[_count]) +"";	
		_count++;
	
		_tog_Mp.value = battleConfs[_count] == 1 ? true : false;
		_count++;
		_input_PerMp.value = (battleConfs[_count] == 0 ? 50 : battleConfs[_count]) +"";	
		_count++;
		
		// The exp slot is optional, but _count advances either way so the following slots keep
		// their positions.
		if(_count < battleConfs.Length)
		{
			_tog_Exp.value = battleConfs[_count] == 1 ? true : false;//经验加倍  
		}
		_count++;
		
		if(_count < battleConfs.Length)
		{
			_tog_Escape.value = battleConfs[_count] == 1 ? true : false;
			_count++;
		}
		else
		{
			_tog_Escape.value = false; //自动逃跑
			GameData.mainRole.BattleConf_js.Add(0);
		}
		if(_count < battleConfs.Length)
		{
			_tog_AutoBattle.value = battleConfs[_count] == 1 ? true : false;
			_count++;
		}
		else
		{
			_tog_AutoBattle.value = false;
			GameData.mainRole.BattleConf_js.Add(0);
		}
		// The auto-close toggle is shown only while auto battle is on; its "-a" counterpart is
		// shown in its place otherwise.
		_tog_BattleAutoClose.gameObject.SetActive(_tog_AutoBattle.value);
		_tog_BattleAutoClose_a.SetActive(!_tog_AutoBattle.value);
		
		// Pet and front-row slots are read only when present; missing slots default to off.
		if(_count < battleConfs.Length)
		{
			_tog_PetAutoSkill.value = battleConfs[_count] == 1 ? true : false;//宠物自动技能
			_count++;
		}
		else
		{
			_tog_PetAutoSkill.value = false;
			GameData.mainRole.BattleConf_js.Add(0);
		}
		if(_count < battleConfs.Length)
		{
			// This slot stores 2 for on and 1 for off, unlike the other toggle slots, which is why
			// the default appended below is 1.
			_tog_FrontPetDef.value = battleConfs[_count] == 2 ? true : false;//前排宠物防守
			_count++;
		}
		else
		{
			_tog_FrontPetDef.value = false;
			GameData.mainRole.BattleConf_js.Add(1);
		}
		
		if(_count < battleConfs.Length)//点击次数为0 关闭战斗
		{
			_tog_BattleAutoClose.value = battleConfs[_count] == 1 ? true : false;
			_count++;
		}
		else
		{
			_tog_BattleAutoClose.value = false;
			GameData.mainRole.BattleConf_js.Add(0);
		}
		
	}
	
	/// <summary>
	///选择自动战斗 
	/// </summary>
	public void OnSelectBattleAuto()
	{
		_tog_BattleAutoClose.gameObject.SetActive(_tog_AutoBattle.value);
		_tog_BattleAutoClose_a.SetActive(!_tog_AutoBattle.value);
	}
	
	
	/// <summary>
	/// 更新技能列表
	/// </summary>
	private void UpdateSkList()
	{
		if (_sks == null || _sks.Length <= 0)
			return;
		
		if( _useSkill == null)
		{
			_useSkill = _sks[0];
		}
		
		for (int i = 0; i < _sks.Length; ++i)
		{
			GameObject go_sk = NGUITools.AddChild(_tf_SkList_Grid.gameObject, _tf_SkList_Clone);
			go_sk.SetActive(true);
			go_sk.name = "TF-Sk-"+Tools.addPrefix(i,"0",4);
			go_sk.AddComponent<UILink>();
			go_sk.GetComponent<UILink>().Skill = _sks[i];

			go_sk.transform.FindChild("Tex-Icon").GetComponent<UITexture>().mainTexture = Tools.Load(_sks[i].SkillIcon, typeof(Texture)) as Texture;
			if (i == 0 && _selectSkill == null)
			{
				_selectSkill = _sks[0];
				_selectSkill_Obj = go_sk;
			}
		}
		_tf_SkList_Grid.hideInactive = false;
		_tf_SkList_Grid.Reposition();
		
		// The selection ring is re-parented to the selected item and placed 34 units below its
		// centre, the same offset used when a skill is clicked.
		_spr_SelectAni.transform.parent = _selectSkill_Obj.transform;
		_spr_SelectAni.transform.localPosition = new Vector3(0,-34, _spr_SelectAni.transform.localPosition.z);
		StartCoroutine ("DoRefresh");
	}
	/// <summary>
	///添加选中的技能
	/// </summary>
	private void UpdataUseSkill()
	{
		if(_useSkill == null)
		{
			_lab_Hint.text = "您还没有技能";
			_lab_UseSkName.gameObject.SetActive(false);
			_lab_UseSkInfo.gameObject.SetActive(false);
			_tex_UseSkIcon.gameObject.SetActive(false);
			return;
		}
		_lab_Hint.text = "点击上面图标选择技能";
		_lab_UseSkName.gameObject.SetActive(true);
		_lab_UseSkInfo.gameObject.SetActive(true);
		_tex_UseSkIcon.gameObject.SetActive(true);
		
		_lab_UseSkName.text = _useSkill.SkillName + " Lv." + _useSkill.SkillLv;
		_lab_UseSkInfo.text = _useSkill.GetNote(1);
		_tex_UseSkIcon.mainTexture = Tools.Load(_useSkill.SkillIcon, typeof(Texture)) as Texture;
	}
	/// <summary>
	/// 添加选中的技能
	/// </summary>
	private void UpdataSkill()
	{
		if(_selectSkill == null)
			return;
		_lab_SkName.text = _selectSkill.SkillName + " Lv." + _selectSkill.SkillLv;
		_lab_SkInfo.text = _selectSkill.GetNote(1);
		_tex_SkIcon.mainTexture = Tools.Load(_selectSkill.SkillIcon, typeof(Texture)) as Texture;
		_tex_SkNeedMp.text = _selectSkill.GetCurBasicCostMagic() +"";
	}
	//	更新自身蓝值显示
	private void UpdataRoleMp()
	{
		int t_mp_cur = GameData.mainRole.GetCurMp();
		int t_mp_max = GameData.mainRole.GetMaxMp();
		_spr_Mp.fillAmount = (float)t_mp_cur /(float)t_mp_max;
		_lab_MpValue.text = t_mp_cur+"/"+t_mp_max;
	}
	/// <summary>
	/// 输入完毕气血
	/// </summary>
	public void CompleteInputHp()
	{
		int t_hp = Tools.str2int(_input_PerHp.value);
		if(t_hp <= 0)
		{
			UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(102),1.0f);
			_input_PerHp.value = 1+"";
			return;
		}
		_input_PerHp.value = t_hp+"";
	}
	/// <summary>
	///输入完毕蓝值
	/// </summary>
	public void CompleteInputMp()
	{
		int t_mp = Tools.str2int(_input_PerMp.value);
		if(t_mp <= 0)
		{
			UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(103),1.0f);
			_input_PerMp.value = 1 +"";
			return;
		}
		_input_PerMp.value = t_mp +"";
	}
	/// <summary>
	/// Returning false while a request is pending leaves the click unhandled. The close button, the
	/// three tab buttons and the start button share one pattern: if the controls differ from the
	/// stored list, save first and defer the action through myGameAct; otherwise act at once.
	/// </summary>
	public bool OnMyClick(GameObject sender)
	{
		//	第一步：判断是不是从这里进去的
		if (GameData.httpSender.NetNeedWaitResult() || _self == null)
		{
			return false;
		}
		
		if (sender == _btn_Close)
		{
			if(!TinyJSON.JSON.ToJson(GameData.mainRole.BattleConf_js,false).Equals( TinyJSON.JSON.ToJson(GetHangUpSetJs(),false)) )
			{
				_self.isSaveFromMyGame = true;
				_self.myGameAct = 0;
				_self.SetSaveBattleHangUp();
			}
			else
			{
				DestroyUI();
			}
			return true;
		}
		else if (sender == _obj_btns[0])//	布阵
		{//切换界面前像服务端提交战斗设置
			// The tab buttons map to myGameAct 1, 2 and 3. The callback casts that number to
			// LineupUI.STATE_LINEUP_UI, so these codes must match the states opened in the
			// no-change branches.
			if(!TinyJSON.JSON.ToJson(GameData.mainRole.BattleConf_js,false).Equals( TinyJSON.JSON.ToJson(GetHangUpSetJs(),false)) )
			{
				_self.isSaveFromMyGame = true;
				_self.myGameAct = 1;
				_self.SetSaveBattleHangUp();
			}
			else 
			{
				UIManager.OpenUI(801, null, LineupUI.STATE_LINEUP_UI._STATE_one, true);
			}
			return true;
		}
		else if (sender == _obj_btns[1])//	法术
		{
			if(!TinyJSON.JSON.ToJson(GameData.mainRole.BattleConf_js, false).Equals( TinyJSON.JSON.ToJson(GetHangUpSetJs(),false)) )
			{
				_self.isSaveFromMyGame = true;
				_self.myGameAct = 2;
				_self.SetSaveBattleHangUp();
			}
			else 
			{
				UIManager.OpenUI(801, null, LineupUI.STATE_LINEUP_UI._STATE_two, true);
			}
			return true;
		}
		else if (sender == _obj_btns[2])//	动作
		{
			if(!TinyJSON.JSON.ToJson(GameData.mainRole.BattleConf_js, false).Equals( TinyJSON.JSON.ToJson(GetHangUpSetJs(),false)) )
			{
				_self.isSaveFromMyGame = true;
				_self.myGameAct = 3;
				_self.SetSaveBattleHangUp();
			}
			else 
			{
				UIManager.OpenUI(801, null, LineupUI.STATE_LINEUP_UI._STATE_more, true);
			}
			return true;
		}
		
		else if (sender.name.StartsWith("TF-Sk-"))
		{
			UILink t_link = sender.GetComponent<UILink>();
			// Relies on _selectSkill having been set by UpdateSkList; clicking the skill that is
			// already selected changes nothing.
			if(_selectSkill.SkillNum == t_link.Skill.SkillNum)
				return true;
			_selectSkill = t_link.Skill;
			UpdataSkill();
			//更新光圈父物体
			_spr_SelectAni.transform.parent = sender.transform;
			_spr_SelectAni.transform.localPosition = new Vector3(0,-34, _spr_SelectAni.transform.localPosition.z);
			return true;
		}
		//点击了使用技能
		else if(sender == _ibtn_UseSk)
		{
			// Choosing the skill already in use only repeats the alert, without touching
			// _useSkill.
			if(_useSkill.SkillNum == _selectSkill.SkillNum)
			{
				UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(104),_useSkill.SkillName),1.0f);
				return true;
			}
			_useSkill = _selectSkill;
			UpdataUseSkill();
			UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(104),_useSkill.SkillName),1.0f);
			return true;
		}
		else if (sender == _btn_SecondUIClose)//二级界面关闭
		{
			_tf_SecondUI.SetActive(false);
			return true;
		}
		else if (sender.name.Equals("Tex-SkIcon"))
		{
			if (_sks == null)
			{
				UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(105),1.0f);
				return true;
			}
			StartCoroutine("DoRefresh");
			_tf_SecondUI.SetActive(true);
			return true;
		}
		//点击了开始战斗
		else if(sender == _iBtn_StartMeet)
		{
			// Without the VIP level, the trial timer is the only way past this check.
			if(GameData.mainRole.VipLv < _openSimpleBattleVipLv && GameData.mainRole.MyTime_BattleHangUp == null)
			{
				UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(106),_openSimpleBattleVipLv), 1.0f);
				return true;
			}
			int t_lv = MyEventManager.GetRandomNumByMapNum(GameData.mainRole.MapNum);
			if(t_lv < 0)
			{
				UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(107),1.0f);
				return true;
			}
			if(GameData.mainRole.SelfTeam != null)
			{
				UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(108),1.0f);
				return true;
			}
			// The random event number is fetched a second time here. This second result is the one
			// tested against 0 and below; the first was tested only against values below 0.
			int _battle_eventId_index = MyEventManager.GetRandomNumByMapNum(GameData.mainRole.MapNum);
			if(_battle_eventId_index <= 0)
			{
				UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(109),1.0f);
				return true;
			}
			if(!TinyJSON.JSON.ToJson(GameData.mainRole.BattleConf_js, false).Equals( TinyJSON.JSON.ToJson(GetHangUpSetJs(),false)) )
			{
				_self.isSaveFromMyGame = true;
				_self.myGameAct = 10;//直接开始战斗
				_self.SetSaveBattleHangUp();
			}
			else 
				BattleHangUpInfoUI.OpenUI(0, null, null);
			return true;
		}

		
		
		return false;
	}
	public bool OnMyPress(GameObject sender)
	{
		return false;
	}
	/// <summary>
	/// Rebuilds the 12-entry list from the controls: auto skill, skill id, HP flag, HP value, MP
	/// flag, MP value, exp, escape, auto battle, pet auto skill, front pet defence (1/2) and auto
	/// close. As a side effect it replaces _js_battleConfs and sets _simpleBattle_index. _count is
	/// not advanced after every slot and only feeds that index.
	/// </summary>
	private System.Collections.Generic.List<int> GetHangUpSetJs()
	{
		_js_battleConfs = new System.Collections.Generic.List<int>();
		int _count = 0;
		_js_battleConfs.Add(!_tog_Sk.value ? 0 : 1);//是否自动技能 值
		_count ++;
		_js_battleConfs.Add((_useSkill == null ? 0 : _useSkill.SkillNum));//使用技能id值
		_count ++;
		_js_battleConfs.Add(!_tog_Hp.value ? 0 : 1);//是否动药 值
		_count ++;
		_js_battleConfs.Add(Tools.str2int(_input_PerHp.value));
		_count ++;
		_js_battleConfs.Add(!_tog_Mp.value ? 0 : 1);
		_count ++;
		_js_battleConfs.Add(Tools.str2int(_input_PerMp.value));
		_count ++;
		_js_battleConfs.Add(!_tog_Exp.value ? 0 : 1);
		_count ++;
		_simpleBattle_index = _count;

		
		_js_battleConfs.Add(!_tog_Escape.value ? 0 : 1);
		_count ++;
		_js_battleConfs.Add(!_tog_AutoBattle.value ? 0 : 1);
		_js_battleConfs.Add(!_tog_PetAutoSkill.value ? 0 : 1);//宠物自动技能
		_count ++;
		_js_battleConfs.Add(!_tog_FrontPetDef.value ? 1 : 2);//前排宠物防守
		_count ++;
		_js_battleConfs.Add(!_tog_BattleAutoClose.value ? 0 : 1);

		return _js_battleConfs;
	}
	/// <summary>
	/// Writes a full default list to the role with every option on, thresholds of 50, front pet
	/// defence 2 and the first attack skill's id, or 0 when the skill array is null. No request is
	/// sent.
	/// </summary>
	public static void SetHangUpSetJsOpenFunction()
	{
		Skill[] _sks = Skill.GetAckSkillByArr(GameData.mainRole.Skills);
		System.Collections.Generic.List<int> _js_battleConfs = new System.Collections.Generic.List<int>();
		int _count = 0;
		_js_battleConfs.Add(1);//是否自动技能 值
		_count ++;
		_js_battleConfs.Add((_sks != null ? _sks[0].SkillNum : 0));//使用技能id值
		_count ++;
		_js_battleConfs.Add(1);//是否动药 值
		_count ++;
		_js_battleConfs.Add(50);
		_count ++;
		_js_battleConfs.Add(1);
		_count ++;
		_js_battleConfs.Add(50);
		_count ++;
		_js_battleConfs.Add(1);
		_count ++;

		_js_battleConfs.Add(1);//是否自动逃跑
		_count ++;
		_js_battleConfs.Add(1);
		_js_battleConfs.Add(1);
		_count ++;//前排宠物防守
		_js_battleConfs.Add(2);
		_count ++;
		_js_battleConfs.Add(1);//是否自动战斗到结束
		
		GameData.mainRole.BattleConf_js = _js_battleConfs;
	}
	/// <summary>
	/// 向服务器发送 战斗设置
	/// </summary>
	private void SetSaveBattleHangUp()
	{
		GetHangUpSetJs();
		if( TinyJSON.JSON.ToJson(GameData.mainRole.BattleConf_js, false).Equals( TinyJSON.JSON.ToJson(_js_battleConfs, false)) )
		{
			UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(110),1.0f);
			isSaveFromMyGame = false;
			return;
		}
		SendBattleSet( TinyJSON.JSON.ToJson(_js_battleConfs, false));
	}
	/// <summary>
	/// Packet layout: act short, server time as a long, session id (empty string when null), then
	/// the settings as JSON. This instance is passed as the listener, so the reply arrives at
	/// callBack.
	/// </summary>
	private void SendBattleSet(string jsData)
	{
		short act = 2701; //发送战斗设置
		DataOutputStream dos = new DataOutputStream();
		dos.writeShort(act);
		dos.writeLong(GameData.GetServerTime());
		dos.writeUTF (GameData.sessionId != null ? GameData.sessionId : "");
		dos.writeUTF (jsData );
		
		string debugInfo = "发送战斗设置：jsData:" + jsData;
		Print.printString(TAG + "SendBattleSet() " + debugInfo);
		GameData.httpSender.send(act, dos.toByteArray(),  this,  debugInfo, null, true, 4000L);
	}

	//http请求返回联网监听
	public void callBack(int act, int result, string strData)
	{

	}
	
	static string TAG = "BattleHangUpUI:";
	//http请求返回联网监听2
	public void callBack(int act, int result, string strData,string sendDebugInfo, object objEx)
	{
		try
		{
			Print.printString(TAG + "联网监听act=" + act + "("+sendDebugInfo+"),result=" + result + ",strData=" + strData);
			if (result == 0)
			{

				if(act == 2701)//发送战斗设置
				{

					GameData.mainRole.BattleConf_js = _js_battleConfs;
					_simpleBattle_index_Cur = _simpleBattle_index;
					_isSimpleBattle = _js_battleConfs[_simpleBattle_index_Cur] == 1;
					if(isSaveFromMyGame == false)
						return;
					isSaveFromMyGame = false;
					if(myGameAct == 0)//保存后退出
					{
						SetCMTime();
						DestroyUI();
					}
					else if(myGameAct == 10)//保存后开始战斗
					{
						SetCMTime();
						BattleHangUpInfoUI.OpenUI(0, null, null);
					}
					else if(LineupUI.GetInstance() != null)//保存后打开菜单
						LineupUI.GetInstance().ChangeLineup((LineupUI.STATE_LINEUP_UI)myGameAct,false);
				}
			}
		}catch(Exception e)
		{
			Print.printString("异常="+e.StackTrace);
		}
	}
	private void SetCMTime()
	{
	}
	/// <summary>
	/// If the role holds the matching consumable, starts the more-exp buff with it and marks that
	/// buff for continuous use.
	/// </summary>
	private void OnTimeOut(USTimeListener sender)
	{
		Item t_item = GameBuff.GetSpecificFunctionItem(Goods.GOODS_TYPE._GOODS_TYPE_consumeItem,49);
		if(t_item != null)
		{
			GameBuff.StartGameBuff(GameBuff.BuffType.Type_MoreExp,t_item,0,GameData.mainRole);
			GameData.mainRole.Buff_MoreExp.IsContinuousUse = true;
		}
	}
	//挂机时间到
	public static void SetBattleHangUpTimeOut()
	{
		if(null != _self)
		{
			_self._lab_AlertVip.SetActive(true);
			_self._lab_BattleHangUpTime.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Handles the result of a save or cancel choice. A save runs SetSaveBattleHangUp with act as
	/// the deferred action. A cancel with act 0 only restores _js_battleConfs from
	/// _js_battleConfs_Last. A cancel with any other act also reloads the controls from the role's
	/// stored list and switches LineupUI to that tab without saving.
	/// </summary>
	class MyGameListener : GameListener
	{
		public MyGameListener(int act,string strData,object objEx):base(act,strData,objEx)
		{
			
		}
		public override void callBack (int act, string strData, object objEx)
		{
			Print.printString(BattleHangUpUI.TAG + "子类GameListener callBack act=" + act + ",strData=" + strData + ",objEx" + objEx);
			if(null != BattleHangUpUI._self)
			{
				if(act == 0)
				{
					if(strData.Equals("保存"))
					{
						BattleHangUpUI._self.isSaveFromMyGame = true;
						BattleHangUpUI._self.myGameAct = act;
						BattleHangUpUI._self.SetSaveBattleHangUp();
					}
					else if(strData.Equals("取消"))
					{
						BattleHangUpUI._self._js_battleConfs = BattleHangUpUI._self._js_battleConfs_Last;
					}
				}
				else
				{
					if(strData.Equals("保存"))
					{
						BattleHangUpUI._self.isSaveFromMyGame = true;
						BattleHangUpUI._self.myGameAct = act;
						BattleHangUpUI._self.SetSaveBattleHangUp();
					}
					else if(strData.Equals("取消"))
					{
						BattleHangUpUI._self._js_battleConfs = BattleHangUpUI._self._js_battleConfs_Last ;
						int[] battleConfs =  GameData.mainRole.BattleConf_js.ToArray();
						BattleHangUpUI._self.InitData(battleConfs);
						if(LineupUI.GetInstance() != null)
						{
							LineupUI.GetInstance().ChangeLineup((LineupUI.STATE_LINEUP_UI)act,false);
						}
					}
				}
			}
		}
	}
}
