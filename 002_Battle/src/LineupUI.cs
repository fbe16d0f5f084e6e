/*
 * Drives the formation screen, where the main role and the pets in the bag go into front and back
 * rows for three formation types, and saves the result to the server. Start loads each entry's
 * saved positions into _pets (the live edit) and _pets_Last (the last saved copy), both indexed as
 * [formation][row], and ChangeLineup then draws the slots for _state. OnMyClick receives the
 * clicks and moves entries with SetPetAtLineup or switches tabs. Closing or leaving a tab with
 * unsaved edits goes through SaveLineup and SendLineupPos, and callBack carries out the navigation
 * stored in myGameAct once the server accepts. Nearly every method indexes by (int)_state - 1, so
 * _state must hold one of the first three values before they run.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TinyJSON;
using Sdk;
using GameEnum;

/// <summary>
/// 布阵界面
/// </summary>
public class LineupUI : UI, NetListener, NetListenerEx, TouchListener
{
	#region _STATE_LINEUP_UI

	/// <summary>
	/// Formation tab values. _STATE_one to _STATE_more are 1 to 3 and map to array index (int)state
	/// - 1, so _STATE_one uses _pets[0] and element 0 of each entry's lineup position array.
	/// _STATE_auto is 4, the same number myGameAct uses for the fourth top button.
	/// </summary>
	public enum STATE_LINEUP_UI{
		_STATE_one = 1,
		_STATE_two,
		_STATE_more,
		_STATE_auto
    };
	
	#endregion

    /// <summary>
    /// Prefix for the log lines printed by this class and its nested listener.
    /// </summary>
    private static string TAG = "LineupUI:";

    /// <summary>
    /// Returns string.Empty for every id and objEx without looking at either.
    /// </summary>
    public static string IsAllowOpenUI(int id, object objEx)
    {
        string isAllow = string.Empty;
        return isAllow;
    }

	
	/// <summary>
	/// The one live instance, set in Awake and cleared in DestroyUI. The nested listener and
	/// SetUIAttrite do nothing while it is null.
	/// </summary>
	private static LineupUI _self;
	////////////////////////ui
	private GameObject _btn_Close;
	
	/// <summary>
	/// Current formation tab. It is static, so it outlives an instance, and Start and ChangeLineup
	/// reassign it.
	/// </summary>
	private static STATE_LINEUP_UI _state;
	/// <summary>
	/// The top buttons Btn-1 to Btn-4. Indexes 0 to 2 select formations and index 3 leads to
	/// SwitchUI.
	/// </summary>
	private GameObject[] _obj_btns = new GameObject[4];
	
	private GameObject _tf_LeftUp;			 //左边上部分:布阵界面
	private GameObject _tf_LeftDown;       //左边下部分:属性界面
		
	/// <summary>
	/// Value labels for the base attributes, indexed like GameTools._baseNameArr. An entry whose
	/// label was not found stays null and UpdataPro skips it.
	/// </summary>
	private GameObject[] _left_proObjs;

	
	private UILabel _label_HpValue;
	private UILabel _label_MpValue;
	private UILabel _label_ExpValue;

	private UISprite _spr_Hp;
	private UISprite _spr_Mp;
	private UISprite _spr_Exp;
	
	private GameObject _panel_Right_PetList; 
	private UIGrid _panel_Right_PetList_Grid;
	/// <summary>
	/// Template row, kept inactive. UpdataRightList clones it once for each _petList entry.
	/// </summary>
	private GameObject _rightListClone; //宠物clone实例

	private UIScrollBar __panel_Right_PetList_ScrollBar;


    private GameObject _iBtn_Save;  // 布阵保存按钮

	////////////////////////数据
	private List<Pet> _petList = new List<Pet>();
	
	/// <summary>
	/// Live formation being edited: [formation index 0 to 2][row 0 front, row 1 back] gives the
	/// entries in slot order. An empty row is null, and every reader checks for that before use.
	/// </summary>
	private Pet[][][] _pets = new Pet[3][][];
	/// <summary>
	/// The last saved arrangement in the same shape. It is refreshed after a successful save and is
	/// used both to detect unsaved edits and to restore on cancel.
	/// </summary>
	private Pet[][][] _pets_Last = new Pet[3][][];
	/// <summary>
	/// The entry whose HP, MP, EXP and attributes fill the left-bottom panel. The main role's entry
	/// has Id 0.
	/// </summary>
	private Pet _select_pet;
	
	/// <summary>
	/// Slot backgrounds and portrait textures for the five front and five back positions. Start
	/// gives each texture a UILink whose Pet tells who stands in that slot.
	/// </summary>
	private UISprite[] _pg_frontSprs = new UISprite[5];
	private UISprite[] _pg_backSprs = new UISprite[5];
	
	private UITexture[] _pg_frontTexs = new UITexture[5];
	private UITexture[] _pg_backTexs = new UITexture[5];

    private string[] _selectStrs = new string[] { "休息", "前排", "后排" };

    /// <summary>
    /// Per-row cap for each formation index: one row holds at most 5, 2 or 1 entries for
    /// _STATE_one, _STATE_two and _STATE_more.
    /// </summary>
    private int[] _maxCount_one = new int[] { 5, 2, 1 };

    /// <summary>
    /// Row highlighted in the right list. SetSelectRightList toggles it, so it has to be toggled
    /// off before another row replaces it.
    /// </summary>
    private GameObject _lastSelectObj;

    //存放新宠物
    private Pet _petNew;

    /// <summary>
    /// Banner text that ChangeLineup sets for the current tab.
    /// </summary>
    private UILabel _lab_Alert_1;

    /// <summary>
    /// myGameAct records what follows a successful save: 0 closes the screen, 1 to 3 switch to that
    /// formation, and 4 opens SwitchUI.
    /// </summary>
    private int myGameAct = 0, lastMyGameAct = 0;
    /// <summary>
    /// Set just before SaveLineup when the save must be followed by myGameAct. callBack clears it,
    /// so a save without it only updates the snapshot.
    /// </summary>
    private bool isSaveFromMyGame = false;

    /// <summary>
    /// Counts calls of SetPetAtLineupByOpenFunction. The placement request goes out only while this
    /// is zero or below.
    /// </summary>
    public static int _sendCount = 0;

    /// <summary>
    /// Handles a save or cancel choice. strData is compared with the literal strings 保存 and 取消, and
    /// act uses the same codes as myGameAct.
    /// </summary>
    private class MyGameListener : GameListener
    {
        public MyGameListener(int act, string strData, object objEx) : base(act, strData, objEx)
        {
        }

        public override void callBack(int act, string strData, object objEx)
        {
            Print.printString(TAG + "子类GameListener callBack act=" + act + ",strData=" + strData + ",objEx" + objEx);

            if (null != _self)
            {
                // With act 0, 保存 saves and callBack then closes the screen, while 取消 only restores
                // the current formation's rows from _pets_Last.
                if (act == 0)
                {
                    if (strData.Equals("保存"))
                    {
                        _self.myGameAct = act;
                        _self.isSaveFromMyGame = true;
                        _self.SaveLineup();
                    }
                    else if (strData.Equals("取消"))
                    {
                        // Both live rows of the current formation are rebuilt from the snapshot.
                        // Other formations keep their edits.
                        _self._pets[(int)_state - 1] = new Pet[2][];
                        if (_self._pets_Last[(int)_state - 1][0] != null)
                        {
                            for (int p = 0; p < _self._pets_Last[(int)_state - 1][0].Length; p++)
                            {
                                _self._pets[(int)_state - 1][0] = ext<Pet>.AddOrMake(_self._pets[(int)_state - 1][0], _self._pets_Last[(int)_state - 1][0][p]);
                            }
                        }
                        if (_self._pets_Last[(int)_state - 1][1] != null)
                        {
                            for (int p = 0; p < _self._pets_Last[(int)_state - 1][1].Length; p++)
                            {
                                _self._pets[(int)_state - 1][1] = ext<Pet>.AddOrMake(_self._pets[(int)_state - 1][1], _self._pets_Last[(int)_state - 1][1][p]);
                            }
                        }                        
                    }
                }
                else
                {
                    if (strData.Equals("保存"))
                    {
                        _self.myGameAct = act;
                        _self.isSaveFromMyGame = true;
                        _self.SaveLineup();
                    }
                    else if (strData.Equals("取消"))
                    {
                        // act 4 opens SwitchUI at once and leaves the edits in place.
                        if (act == 4)
                        {
                            UIManager.OpenUI((int)UIName.SwitchUI);
                        }
                        else
                        {
                            // Every entry is first reset to resting in this formation.
                            // UpdataLineup renumbers only entries that are still in a row, so a
                            // pet added since the last save would otherwise keep its old slot
                            // number.
                            for (int p = 0; p < _self._petList.Count; p++)
                            {
                                _self._petList[p].SetLineupPos((int)_state - 1, 0);
                            }
                            _self._pets[(int)_state - 1] = new Pet[2][];
                            if (_self._pets_Last[(int)_state - 1][0] != null)
                            {
                                for (int p = 0; p < _self._pets_Last[(int)_state - 1][0].Length; p++)
                                {
                                    _self._pets[(int)_state - 1][0] = ext<Pet>.AddOrMake(_self._pets[(int)_state - 1][0], _self._pets_Last[(int)_state - 1][0][p]);
                                }
                            }
                            if (_self._pets_Last[(int)_state - 1][1] != null)
                            {
                                for (int p = 0; p < _self._pets_Last[(int)_state - 1][1].Length; p++)
                                {
                                    _self._pets[(int)_state - 1][1] = ext<Pet>.AddOrMake(_self._pets[(int)_state - 1][1], _self._pets_Last[(int)_state - 1][1][p]);
                                }
                            }
                            // Redrawing the current formation makes UpdataLineup write positions
                            // back from the restored rows. Only then does the screen switch to the
                            // tab given by act.
                            _self.ChangeLineup(_state, false);
                            _self.ChangeLineup((STATE_LINEUP_UI)act, false);
                        }
                    }
                }
            }
        }
    }
	
	#region UI类
	/// <summary>
	/// On first open this builds the prefab; otherwise it reshows the existing instance and, when
	/// objEx is an int or a formation value, switches to that tab. A Pet in objEx becomes _petNew,
	/// which UpdataRightList and DoRefresh use to preselect the pet and scroll to it; any other
	/// objEx clears it.
	/// </summary>
	public static UI OpenUI(int id, UI preUI, object objEx=null)
	{
        
		if (GetInstance() == null)
		{
				// The new object's Awake assigns _self, which the lines after this branch use.
				GameObject go = UIManager.MakeUI("UI/Prefabs/Panel-LineupUI",GameRoot.root_AllUI);
				go.name = "Panel-LineupUI";
				Tools.setLayerRecursively(go, (int)LAYER.LAYER_UI_TOTOP);
		}
		else
		{
			GetInstance().ShowUI();
			
			if (objEx is int || objEx is STATE_LINEUP_UI)
			{
				GetInstance().ChangeLineup((STATE_LINEUP_UI)((int)objEx));
			}
			////////////////////////////战斗界面打开确保挂机界面隐藏
			if (BattleHangUpUI.GetInstance() != null)
			{
				BattleHangUpUI.GetInstance().HideUI();
			}
		}
        
        _self._petNew = objEx as Pet;
		UIManager.UISet(id,_self,preUI);
		return _self;
	} 
	
	public static LineupUI GetInstance()
	{
		return _self;
	}
	
	/// <summary>
	/// Also destroys BattleHangUpUI if one exists, and nulls _self so the static callers and the
	/// listener stop using this instance.
	/// </summary>
	public override void DestroyUI()
	{
		base.DestroyUI();
		_self = null;
		////////////////////////////战斗界面打开返回二级界面，当二级界面关闭时战斗界面也随着关闭
		if (BattleHangUpUI.GetInstance() != null)
		{
			BattleHangUpUI.GetInstance().DestroyUI();
		}
	}
	#endregion


	/// <summary>
	/// Caches references from the prefab hierarchy and publishes the instance. It runs before
	/// Start, which needs these fields.
	/// </summary>
	private void Awake()
	{
		_self = this;
		
		Transform root = gameObject.transform;
		Transform root_title = root.Find("TF-TopButton");
		_btn_Close = root_title.FindChild("Btn-Close").gameObject;

        Transform root1 = root.Find("TF-1");
        _panel_Right_PetList = root1.Find("Panel-Right-PetList").gameObject;
        _rightListClone = root1.Find("Clone").gameObject;
        _panel_Right_PetList_Grid = Tools.findObjInChild(_panel_Right_PetList, "Grid").GetComponent<UIGrid>();
        __panel_Right_PetList_ScrollBar = root1.Find("Scroll Bar").GetComponent<UIScrollBar>();
		
		_tf_LeftUp = root1.Find("TF-LeftUp").gameObject;
		_tf_LeftDown = root1.Find("TF-LeftDown").gameObject;
		
		Transform exp = root1.Find("TF-LeftMid-Exp");
		_spr_Exp = exp.Find("Spr-Exp").GetComponent<UISprite>();
		_label_ExpValue = exp.Find("Lab-ExpValue").GetComponent<UILabel>();


        _iBtn_Save = gameObject.transform.Find("IBtn-Save").gameObject;

        Transform alt = root.Find("Spr-Alert");
        _lab_Alert_1 = alt.Find("Lab-Alert-1").GetComponent<UILabel>();
	}
	
	/// <summary>
	/// Builds the data side in order: the starting tab, the pets, the main role entry, the slot
	/// widgets, the right list and the property panel, then the rows sorted from saved positions,
	/// and finally the drawn formation. UpdataRightList must come before UpdataPro because it sets
	/// _select_pet, which UpdataPro reads.
	/// </summary>
	private void Start()
	{
		TouchCenter.registerListener(this);
		
		_rightListClone.SetActive(false);

        // 布阵指引走这个分支
        if (GameData.mainRole.SelfTeam == null || GameData.mainRole.SelfTeam.TeamMembers == null || GameData.mainRole.SelfTeam.TeamMembers.Count <= 0)
        {
            // No team or an empty member list starts on _STATE_one. Exactly two members give
            // _STATE_two, and any other count, one or three and up, gives _STATE_more.
            _state = STATE_LINEUP_UI._STATE_one;
        }
        else if (GameData.mainRole.SelfTeam.TeamMembers.Count == 2)
        {
            _state = STATE_LINEUP_UI._STATE_two;
        }
        else
        {
            _state = STATE_LINEUP_UI._STATE_more;
        }
       
        // 如果是在挑战——寻宝宠物界面（玩法和换宠物）打开布阵指引
        if (null != AthleticsRandomUI.GetInstance() && AthleticsRandomUI.GetInstance().gameObject.activeSelf)
        {
            // While the AthleticsRandomUI screen is active, its counts override the team-based
            // choice. Element 2 of the result picks which element to read: {1, 3, 1} reads 3 and
            // gives _STATE_more. A count of 0 or less keeps the earlier choice.
            int[] rdStateData = AthleticsRandomUI.GetInstance().GetLeftRightRoleCount();
            if (null != rdStateData)
            {
                int statecount = rdStateData[rdStateData[2]];
                if (statecount == 1)//体验是5个宠物
                {
                    _state = STATE_LINEUP_UI._STATE_one;
                }
                else if (statecount == 2)//体验是2个宠物
                {
                    _state = STATE_LINEUP_UI._STATE_two;
                }
                else if (statecount >= 3)//体验是1个宠物
                {
                    _state = STATE_LINEUP_UI._STATE_more;
                }
            }
        }


        GameObject btns = gameObject.transform.FindChild("TF-TopButton").gameObject;
		
		for(int i=0;i<_obj_btns.Length;i++)
		{
			_obj_btns[i] = btns.transform.FindChild("Btn-"+(i+1)).gameObject;
		}
		
		_petList = Pet.GetPetListByPosition(GameData.mainRole, Position_Pet.Position_InBag);
		// An empty list is used when no pets come back, so the main role can still be inserted.
		if (_petList == null)
			_petList = new List<Pet>();

		
		for (int i=0;i<_petList.Count;i++)
		{
            // The working positions start from the saved ones, so edits count as saved only after
            // the server accepts them.
            _petList[i].SetLineupPos(ext<int>.ArrayAssignment(_petList[i].LineupPosSave));
		}
		//加入主角
		Pet gesPet = new Pet();
        // A Pet object stands for the main role. Id 0 marks it everywhere else: it gets the other
        // button layout, its Battle mark is hidden, and its stats come from mainRole. It is
        // inserted at index 0, and UpdataRightList and callBack rely on that index.
        gesPet.SetFace(GameData.mainRole.GetRoleHeadPath(RoleBase.RoleHeadTex_Type.RoleHeadTex_Lineup));
        gesPet.SetLineupPos(ext<int>.ArrayAssignment(GameData.mainRole.LineupPosSave));
		gesPet.Id = 0;
        _petList.Insert(0, gesPet);
		
		
		//左上布阵容器对象
		GameObject grid_front = Tools.findObjInChild(Tools.findObjInChild(_tf_LeftUp, "TF-Front"), "TF-F-Grid");
		GameObject grid_back = Tools.findObjInChild(Tools.findObjInChild(_tf_LeftUp, "TF-Back"), "TF-B-Grid");
		
		// Slot widgets are found by 1-based names, so array index i matches TF-F-(i+1) and
		// TF-B-(i+1).
		for (int i=0;i<_pg_frontTexs.Length;i++)
		{
			Transform tf = grid_front.transform.Find("TF-F-"+(i+1));
			_pg_frontTexs[i] = tf.Find("Tex-F-"+(i+1)).GetComponent<UITexture>();
			_pg_frontTexs[i].gameObject.AddComponent<UILink>();
			
			_pg_frontSprs[i] = tf.Find("Spr-F-"+(i+1)+"Bg").GetComponent<UISprite>();
			
			tf = grid_back.transform.Find("TF-B-"+(i+1));
			_pg_backTexs[i] = tf.Find("Tex-B-"+(i+1)).GetComponent<UITexture>();
			_pg_backTexs[i].gameObject.AddComponent<UILink>();
			
			_pg_backSprs[i] = tf.Find("Spr-B-"+(i+1)+"Bg").GetComponent<UISprite>();
		}
		//左下属性面板
        GameObject left_1 = Tools.findObjInChild(_tf_LeftDown, "TF-Line0");
        GameObject left_2 = Tools.findObjInChild(_tf_LeftDown, "TF-Line1");
        GameObject left_3 = Tools.findObjInChild(_tf_LeftDown, "TF-Line2");

        _spr_Hp = Tools.findObjInChildAll(left_1, "Spr-Hp").GetComponent<UISprite>();
        _label_HpValue = Tools.findObjInChildAll(left_1, "Lab-HpValue").GetComponent<UILabel>();

        _spr_Mp = Tools.findObjInChildAll(left_1, "Spr-Mp").GetComponent<UISprite>();
        _label_MpValue = Tools.findObjInChildAll(left_1, "Lab-MpValue").GetComponent<UILabel>();
		
		// Each attribute label is looked up in TF-Line1 first, then in TF-Line2. An index found in
		// neither keeps a null entry.
		_left_proObjs = new GameObject[GameTools._baseNameArr.Length];
        for (byte i = 0; i < GameTools._baseNameArr.Length; i++)
        {
            GameObject name = Tools.findObjInChildAll(left_2, "Lab-Name-" + i);
            GameObject value = Tools.findObjInChildAll(left_2, "Lab-Value-" + i);
            if (name != null)
            {
                name.GetComponent<UILabel>().text = GameTools._baseNameArr[i];
                _left_proObjs[i] = value;
                continue;
            }
            name = Tools.findObjInChildAll(left_3, "Lab-Name-" + i);
            value = Tools.findObjInChildAll(left_3, "Lab-Value-" + i);
            if (name != null)
            {
                name.GetComponent<UILabel>().text = GameTools._baseNameArr[i];
                _left_proObjs[i] = value;
                continue;
            }
        }
		
		//布阵数据处理
		UpdataRightList(); //先加载出右列表
		UpdataPro();
		
		// Each formation gets an empty pair of rows before filling, so later code can index [f][0]
		// and [f][1] without checking the outer level.
		for (int i=0;i<_pets.Length;i++)
		{
			_pets[i] = new Pet[2][];
		}
		
		for (int i=0;i<_pets_Last.Length;i++)
		{
			_pets_Last[i] = new Pet[2][];
		}
		
		
		// An entry's position array holds one signed value per formation: positive puts it in that
		// formation's front row, negative in its back row, and zero leaves it resting. The live
		// rows and the snapshot are both filled from the same values.
		for (int i=0;i<_petList.Count;i++)
		{
			int[] lp = _petList[i].GetLineupPos();
			for (int p=0;p<lp.Length;p++)
			{
				if (lp[p]>0)
				{
					_pets[p][0] = ext<Pet>.AddOrMake(_pets[p][0], _petList[i]);
					_pets_Last[p][0] = ext<Pet>.AddOrMake(_pets_Last[p][0], _petList[i]);
				}
				else if (lp[p]<0)
				{
					_pets[p][1] = ext<Pet>.AddOrMake(_pets[p][1], _petList[i]);
					_pets_Last[p][1] = ext<Pet>.AddOrMake(_pets_Last[p][1], _petList[i]);
				}
			}
		}
		//排序
		for (int m=0;m<3;m++)
		{
			// Front rows sort ascending (1, 2, 3) and back rows descending (-1, -2, -3), so array
			// order equals slot order; back positions -3 and -1 become [-1, -3]. The snapshot is
			// sorted the same way because ComparePetsIsSame compares by index.
			if (_pets[m][0]!=null)
			{
				Array.Sort<Pet>(_pets[m][0],delegate (Pet s1,Pet s2){
					return s1.GetLineupPos()[m].CompareTo(s2.GetLineupPos()[m]);
				});	
				Array.Sort<Pet>(_pets_Last[m][0],delegate (Pet s1,Pet s2){
					return s1.GetLineupPos()[m].CompareTo(s2.GetLineupPos()[m]);
				});	
			}
					
			if (_pets[m][1]!=null)
			{
				Array.Sort<Pet>(_pets[m][1],delegate (Pet s1,Pet s2){
					return s2.GetLineupPos()[m].CompareTo(s1.GetLineupPos()[m]);
				});	
				
				Array.Sort<Pet>(_pets_Last[m][1],delegate (Pet s1,Pet s2){
					return s2.GetLineupPos()[m].CompareTo(s1.GetLineupPos()[m]);
				});	
			}
		}
		//刷新阵型
		ChangeLineup(_state,true);
	}
	
	/// <summary>
	/// Waits for the end of the frame so the grid has laid out the new rows before the scroll view
	/// resets. With a preselected pet and more than four rows, the scroll bar then jumps to its end
	/// (value 1).
	/// </summary>
	private IEnumerator DoRefresh()
	{
		yield return new WaitForEndOfFrame();
		
		_panel_Right_PetList.GetComponent<UIScrollView>().ResetPosition();
        if (_petNew != null && _petList.Count > 4)
        {
            __panel_Right_PetList_ScrollBar.value = 1;
        }
	}
	//角色 + 宠物
	private void UpdataPro()
	{
		// Fills the left-bottom panel for _select_pet, which must not be null. The main role (Id
		// 0) takes HP, MP and EXP from GameData.mainRole and shows --/-- at max level. Pets use
		// their own percentage getters divided by 100, so 45 gives a fill of 0.45.
		Pet pet = _select_pet;
		int hp = pet.CurHpValue;
		int mp = pet.CurMpValue;
		long exp = pet.CurExpValue;
		
		int maxHp = pet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxHP, false);
		
		int maxMp = pet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxMP, false);
		
		long nextExp = pet.GetNextExp();
		if (_select_pet.Id == 0)
		{
			hp = GameData.mainRole.GetCurHp();
			maxHp = GameData.mainRole.GetMaxHp();
			mp = GameData.mainRole.GetCurMp();
			maxMp = GameData.mainRole.GetMaxMp();
			
			exp = GameData.mainRole.CurExp;
			nextExp = GameData.mainRole.NextExp;
			
			_spr_Hp.fillAmount = (float)hp/maxHp;
			_spr_Mp.fillAmount = (float)mp/maxMp;
			
			_label_HpValue.text = hp + "/" + maxHp;
			_label_MpValue.text = mp + "/" + maxMp;
			
			if (GameData.mainRole.Lv >= RoleBase.MaxLv)
			{
				_spr_Exp.fillAmount = 0f;
				_label_ExpValue.text = "--/--";
			}
			else
			{
				_spr_Exp.fillAmount = (float)exp/nextExp;
				_label_ExpValue.text = exp + "/" + nextExp;
			}
		}
		else
		{
			
			_spr_Hp.fillAmount = pet.GetPercentOfHp() / 100f;
			_spr_Mp.fillAmount = pet.GetPercentOfMp() / 100f;
			
			_label_HpValue.text = pet.GetHpStr();
			_label_MpValue.text = pet.GetMpStr();
			
			_spr_Exp.fillAmount = (float)exp/nextExp;
			_label_ExpValue.text = exp + "/" + nextExp;
		}

		//属性
		for (byte i=0;_left_proObjs!=null&&i<_left_proObjs.Length;i++)
		{
			if (_left_proObjs[i]!=null)
			{
				string val = string.Empty;
				
				// Main role attributes pass index i straight in as the base-attribute argument,
				// while pets cast i to ROLE_BASE_ATTR; both follow the order of _baseNameArr.
				if (_select_pet.Id == 0)
				{
					val = GameData.mainRole.GetAttributeValue(GameTools.First_T.First_T_Add_roleBaseAttri, i,false) + string.Empty;
				}
				else
				{	
					val = pet.GetAttrValueByAttrType((GameTools.ROLE_BASE_ATTR)i,false) + string.Empty;
				}
				
				_left_proObjs[i].GetComponent<UILabel>().text = val + string.Empty;
			}		
		}
	}

	
	/// <summary>
	/// Creates one row per _petList entry in list order, so grid child i shows _petList[i]. Each
	/// row's UILink carries its Pet, which clicks and UpdateLineupLayout read back. Row 0, the main
	/// role, is highlighted unless _petNew is set; in that case the row whose Id matches _petNew
	/// gets the highlight and becomes _select_pet.
	/// </summary>
	private void UpdataRightList()
	{
		for (int i=0;i<_petList.Count;i++)
		{
			GameObject clone = NGUITools.AddChild(_panel_Right_PetList_Grid.gameObject, _rightListClone);
			clone.SetActive(true);
            // OnMyClick recognises a row click by the TF-PetInfo- prefix.
            clone.name = "TF-PetInfo-" + Tools.addPrefix(i, "0", 4);

			Transform tf = clone.transform;
			
			UILink link = clone.AddComponent<UILink>();
			link.Pet = _petList[i];
			Pet pet = link.Pet;
			
			int pos = pet.GetLineupPos()[(int)_state-1]; //存在阵法位置
			if (pos>0)//为前排
			{
				pos = 1;
			}
			else if (pos<0)//为后排
			{
				pos = 2;
			}
			else
			{
				pos = 0;
			}
			
			Tools.findObjInChildAll(clone,"Tex-Head").GetComponent<UITexture>().mainTexture = Tools.Load(pet.GetFace(),typeof(Texture)) as Texture;
			
			GameObject obj_element = tf.Find("Lab-Element").gameObject;
			
			int[][] elementArr = null;
			//右边信息
			if (i==0)
			{
                if (_petNew == null)
                {
                    _lastSelectObj = clone;
                    SetSelectRightList(_lastSelectObj);
                    _select_pet = pet;
                }
				
				//name,hp,mp,五行信息
				int hp = GameData.mainRole.GetCurHp();
				int maxHp = GameData.mainRole.GetMaxHp();
				int mp = GameData.mainRole.GetCurMp();
				int maxMp = GameData.mainRole.GetMaxMp();
				
				tf.Find("Lab-Name").GetComponent<UILabel>().text = GameData.mainRole.Name + "  Lv." + GameData.mainRole.Lv;
				tf.Find("Lab-HpValue").GetComponent<UILabel>().text = hp + "/" + maxHp;
				tf.Find("Lab-MpValue").GetComponent<UILabel>().text = mp + "/" + maxMp;


                UILabel lab_element = Tools.findObjInChild(clone, "Lab-Element").GetComponent<UILabel>();
                // The main role's element line comes from the equipment at index 4, cast to
                // Equip_Gem. With nothing there, the element label is hidden.
                Equip equip_gem = GameData.mainRole.Equips[4];
                if (equip_gem != null)
                {
                    elementArr = ((Equip_Gem)equip_gem).GetAddInfor();
                }

			
			}
			else
			{
                if (_petNew != null && _petNew.Id == pet.Id)
                {
                    _lastSelectObj = clone;
                    SetSelectRightList(_lastSelectObj);
                    _select_pet = pet;
                }

                tf.Find("Lab-Name").GetComponent<UILabel>().text = link.Pet.NameContainColor + "  Lv." + link.Pet.PetLv;
				tf.Find("Lab-HpValue").GetComponent<UILabel>().text = pet.GetHpStr();
				tf.Find("Lab-MpValue").GetComponent<UILabel>().text = pet.GetMpStr();

                elementArr = pet.ElementAttr;
			}
			
			UpdateListBtns(clone); 

			if (elementArr == null)
			{
				obj_element.SetActive(false);
			}
			else
			{
				obj_element.SetActive(true);
				string tempStr = string.Empty;
				// Each element entry is a pair: [0] indexes GameTools._elementNames and [1] is the
				// amount. All pairs are joined into one label line.
				for (int k=0;k<elementArr.Length;k++)
				{
					tempStr = tempStr + GameTools._elementNames[elementArr[k][0]] + "  " + elementArr[k][1] + "   ";
				}
				obj_element.GetComponent<UILabel>().text = tempStr;
			}
		}

        StartCoroutine("DoRefresh");
	}
	
	/// <summary>
	/// Writes slot numbers for the current formation from array order: front entry i becomes i+1
	/// and back entry i becomes -(i+1). It then assigns entries to the five visual slots of each
	/// row.
	/// </summary>
	private void UpdataLineup(bool isFirst)
	{
		if (_pets[(int)_state-1][0]!=null)
		{
			for (int i=0;i<_pets[(int)_state-1][0].Length;i++)
			{
				_pets[(int)_state-1][0][i].SetLineupPos((int)_state-1, i+1);
			}
		}
		
		if (_pets[(int)_state-1][1]!=null)
		{
			for (int i=0;i<_pets[(int)_state-1][1].Length;i++)
			{
				_pets[(int)_state-1][1][i].SetLineupPos((int)_state-1, -(i+1));
			}
		}
		
		for (int i=0;i<_pg_frontTexs.Length;i++)
		{
			UILink link = _pg_frontTexs[i].GetComponent<UILink>();
			link.Pet = null;
			
			Pet[] petsArr = _pets[(int)_state-1][0];
			if (petsArr!=null)
			{
				// Short rows are centred in the five slots. One entry starts at slot 2, two or
				// three start at slot 1, and four or five start at slot 0, so a row of 2 fills
				// slots 1 and 2. Slots outside the row get a null Pet.
				int up_onj_count = 0;
				if (petsArr.Length==3||petsArr.Length==2)
				{
					up_onj_count = 1;
				}
				else if (petsArr.Length==1)
				{
					up_onj_count = 2;
				}
				if (i-up_onj_count<petsArr.Length&&i-up_onj_count>=0)
				{
					link.Pet = petsArr[i - up_onj_count];
				}
			}
			
			link = _pg_backTexs[i].GetComponent<UILink>();
			link.Pet = null;
			
			Pet[] petsArr2 = _pets[(int)_state-1][1];
			if (petsArr2!=null)
			{
				int up_onj_count = 0;
				if (petsArr2.Length==3||petsArr2.Length==2)
				{
					up_onj_count = 1;
				}
				else if (petsArr2.Length==1)
				{
					up_onj_count = 2;
				}
				if (i-up_onj_count<petsArr2.Length&&i-up_onj_count>=0)
				{
					link.Pet = petsArr2[i - up_onj_count];
				}
			}
			
		}
		
		
		for (int i=0;i<_pg_frontTexs.Length;i++)
		{
			Pet pet = _pg_frontTexs[i].GetComponent<UILink>().Pet;
			if (pet!=null)
			{
				_pg_frontTexs[i].gameObject.SetActive(true);
				_pg_frontTexs[i].mainTexture = Tools.Load(pet.GetFace(),typeof(Texture)) as Texture;
				// The texture's name carries the Pet Id after the last '-', and OnMyClick parses
				// it to find the list row.
				_pg_frontTexs[i].gameObject.name = "Tex-F-"+pet.Id;
			}
			else
			{
				_pg_frontTexs[i].gameObject.SetActive(false);
			}
			
			pet = _pg_backTexs[i].GetComponent<UILink>().Pet;
			if (pet!=null)
			{
				_pg_backTexs[i].gameObject.SetActive(true);
                _pg_backTexs[i].mainTexture = Tools.Load(pet.GetFace(), typeof(Texture)) as Texture;
				_pg_backTexs[i].gameObject.name = "Tex-B-"+pet.Id;
			}
			else
			{
				_pg_backTexs[i].gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Marks which slots each formation allows: all five for _STATE_one, slots 1 and 2 for
	/// _STATE_two, and only slot 2 for _STATE_more. Allowed slots get menubg_slot02 and the others
	/// menubg_slot03, and a portrait shows only in an allowed slot that holds a pet. Every list
	/// row's buttons and Spr-Battle marker are then refreshed.
	/// </summary>
	private void UpdateLineupLayout()
	{
		for (int i=0;i<_pg_frontTexs.Length;i++)
		{
			Pet pet = _pg_frontTexs[i].GetComponent<UILink>().Pet;
			bool b = true;
			if (_state==STATE_LINEUP_UI._STATE_two)
			{
				if (i!=2&&i!=1)
				{
					b = false;
				}
			}
			else if (_state==STATE_LINEUP_UI._STATE_more)
			{
				if (i!=2)
				{
					b = false;
				}
			}
			
			_pg_frontSprs[i].spriteName = b?"menubg_slot02":"menubg_slot03";
			
			if (pet == null)
			{
				b = false;
			}
			_pg_frontTexs[i].gameObject.SetActive(b);
		}
		
		for (int i=0;i<_pg_backTexs.Length;i++)
		{
			Pet pet = _pg_backTexs[i].GetComponent<UILink>().Pet;
			bool b = true;
			if (_state==STATE_LINEUP_UI._STATE_two)
			{
				if (i!=2&&i!=1)
				{
					b = false;
				}
			}
			else if (_state==STATE_LINEUP_UI._STATE_more)
			{
				if (i!=2)
				{
					b = false;
				}
			}
			
			_pg_backSprs[i].spriteName = b?"menubg_slot02":"menubg_slot03";
			pet = _pg_backTexs[i].GetComponent<UILink>().Pet;
			if (pet == null)
			{
				b = false;
			}
			_pg_backTexs[i].gameObject.SetActive(b);
		}
		
		
		Transform root_grid = _panel_Right_PetList_Grid.transform;
		for (int i=0;i<root_grid.childCount;i++)
		{
			GameObject petObj = root_grid.GetChild(i).gameObject;
			//前后按钮处理
			UpdateListBtns(petObj);
			
			UILink link = petObj.GetComponent<UILink>();
			
			int pos = link.Pet.GetLineupPos()[(int)_state-1];
			
			// The Spr-Battle marker shows only for pets placed in this formation, and never for
			// the main role.
			if (pos == 0 || link.Pet.Id == 0)
			{
				Tools.findObjInChild(petObj, "Spr-Battle").SetActive(false);
			}
			else
			{
				Tools.findObjInChild(petObj, "Spr-Battle").SetActive(true);
			}
			
		}
	}
	
	/// <summary>
	/// Shows the placement buttons that fit a row's current position. The main role gets one toggle
	/// between front and back at v3. A back-row pet gets front and rest, a resting pet gets front
	/// and back, and a front-row pet gets back and rest, placed at v1 and v2. All three are hidden
	/// first so that no stale button remains.
	/// </summary>
	private void UpdateListBtns(GameObject go)
	{
		GameObject btn_front = go.transform.Find("Btn-Front").gameObject;
		GameObject btn_back = go.transform.Find("Btn-Back").gameObject;

        GameObject btn_rest = go.transform.Find("Btn-Rest").gameObject;
		
		btn_front.SetActive(false);
		btn_back.SetActive(false);
        btn_rest.SetActive(false);
		
		Vector3 v1 = new Vector3(78,-44,0);
		Vector3 v2 = new Vector3(134,-44,0);
		
		Vector3 v3 = new Vector3(108,-44,0);//主角按钮位置
		
		UILink link = go.GetComponent<UILink>();
		int pos = link.Pet.GetLineupPos()[(int)_state-1];
		if (link.Pet.Id == 0)
		{
			if (pos > 0)
			{
				btn_back.SetActive(true);
				btn_back.transform.localPosition = v3;
			}
			else
			{
				btn_front.SetActive(true);
				btn_front.transform.localPosition = v3;
			}
		}
		else if (pos < 0)
		{
			btn_front.SetActive(true);
            btn_rest.SetActive(true);
			btn_front.transform.localPosition = v1;
            btn_rest.transform.localPosition = v2;
		}
		else if (pos == 0)
		{
			btn_front.SetActive(true);
			btn_back.SetActive(true);
			btn_front.transform.localPosition = v1;
			btn_back.transform.localPosition = v2;
		}
		else if (pos > 0)
		{
			btn_back.SetActive(true);
			
			btn_back.transform.localPosition = v1;
            btn_rest.SetActive(true);
            btn_rest.transform.localPosition = v2;
		}
	}

	
	//放入布阵
	private void SetPetAtLineup(Pet tPet,int pos_now)
	{
		// Moves tPet to pos_now (1 front, 2 back, anything else rest) in the current formation. An
		// entry that is resting must first pass three checks: its level is not above the main
		// role's, no placed entry has the same Number, and the placed total is below the formation
		// limit of 6, 3 or 2. A failed check shows an alert and changes nothing.
		int pos_haveNow = tPet.GetLineupPos()[(int)_state-1];
		if (pos_haveNow == 0)
		{
            if (tPet.PetLv > GameData.mainRole.Lv)
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(271), 1f);
                return;
            }

			bool b = false;
			if (_pets[(int)_state-1][0]!=null)
			{
				for (int i=0;i<_pets[(int)_state-1][0].Length;i++)
				{
					if (_pets[(int)_state-1][0][i].Number==tPet.Number)
					{
						b = true;
						break;
					}
				}
			}
			
			if (!b&&_pets[(int)_state-1][1]!=null)
			{
				for (int i=0;i<_pets[(int)_state-1][1].Length;i++)
				{
					if (_pets[(int)_state-1][1][i].Number==tPet.Number)
					{
						b = true;
						break;
					}
				}
			}
			
			if (b)
			{
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(272), 1f);
				return;
			}
			
			// Placed entries across both rows: 3 front and 2 back give 5, which is still below the
			// _STATE_one limit of 6.
			int max = (_pets[(int)_state-1][0]==null?0:_pets[(int)_state-1][0].Length) + (_pets[(int)_state-1][1]==null?0:_pets[(int)_state-1][1].Length);
			
			
			if (_state==STATE_LINEUP_UI._STATE_one)
			{
				if (max>=6)
				{
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(273), 1f);
					return;
				}
			}
			else if (_state==STATE_LINEUP_UI._STATE_two)
			{
				if (max>=3)
				{
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(274), 1f);
                    return;
				}
			}
			else if (_state==STATE_LINEUP_UI._STATE_more)
			{
				if (max>=2)
				{
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(275), 1f);
					return;
				}
			}
		}
		
		// The _maxCount_one cap applies to each row apart from the total above. In _STATE_two, a
		// third front entry is refused even when the back row is empty. The entry joins its new
		// row before leaving the old one, and a full target row returns early, so the entry stays
		// where it was.
		if (pos_now == 1)
		{
			//判断数组个数
			if (_pets[(int)_state-1][0]!=null&&_pets[(int)_state-1][0].Length>=_maxCount_one[(int)_state-1])
			{
				UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(276), 1f);
				return;
			}
			
			_pets[(int)_state-1][0] = ext<Pet>.AddOrMake(_pets[(int)_state-1][0], tPet);
		}
		else if (pos_now == 2)
		{
			//判断数组个数
			if (_pets[(int)_state-1][1]!=null&&_pets[(int)_state-1][1].Length>=_maxCount_one[(int)_state-1])
			{
				UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(277), 1f);
				return;
			}
			
			_pets[(int)_state-1][1] = ext<Pet>.AddOrMake(_pets[(int)_state-1][1], tPet);
		}
		else
		{
			// Rest is written directly because UpdataLineup renumbers only entries that are still
			// in a row.
			tPet.SetLineupPos((int)_state-1, 0);
		}
		
		// After removal from the old row, UpdataLineup renumbers the remaining entries from the
		// new array order.
		if (pos_haveNow > 0)
		{
			_pets[(int)_state-1][0] = ext<Pet>.RemoveFromArr(_pets[(int)_state-1][0], tPet);
		}
		else if (pos_haveNow < 0)
		{
			_pets[(int)_state-1][1] = ext<Pet>.RemoveFromArr(_pets[(int)_state-1][1], tPet);
		}
		
		UpdataLineup(false);
		
		
		// Only the Spr-Battle markers are refreshed here. The caller updates the clicked row's
		// buttons with UpdateListBtns.
		Transform root_grid = _panel_Right_PetList_Grid.transform;
		for (int i=0;i<root_grid.childCount;i++)
		{
			GameObject petObj = root_grid.GetChild(i).gameObject;
			
			UILink link = petObj.GetComponent<UILink>();
			
			int pos = link.Pet.GetLineupPos()[(int)_state-1];
			
			if (pos == 0 || link.Pet.Id == 0)
			{
				Tools.findObjInChild(petObj, "Spr-Battle").SetActive(false);
			}
			else
			{
				Tools.findObjInChild(petObj, "Spr-Battle").SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// _state is assigned first because UpdataLineup, UpdateLineupLayout and the banner all read
	/// it. The top buttons are highlighted by index (int)state - 1.
	/// </summary>
	public void ChangeLineup(STATE_LINEUP_UI state,bool isFirst = false)
	{
		_state = state;
		UpdataLineup(isFirst);
		UpdateLineupLayout();
		UIManager.TopBotton(_obj_btns,(int)state-1);

        if (_state == STATE_LINEUP_UI._STATE_one)
        {
            _lab_Alert_1.text = "当前布阵可上阵5只宠物";
        }
        else if (_state == STATE_LINEUP_UI._STATE_two)
        {
            _lab_Alert_1.text = "当前布阵可上阵2只宠物";
        }
        else if (_state == STATE_LINEUP_UI._STATE_more)
        {
            _lab_Alert_1.text = "当前布阵可上阵1只宠物";
        }
	}
	
	/// <summary>
	/// Toggles a row's two background sprites, so two calls restore the original look. A selection
	/// change toggles the old row and then the new one.
	/// </summary>
	private void SetSelectRightList(GameObject obj)
	{
        GameObject go_0 = obj.transform.Find("Spr-Bg").gameObject;
        GameObject go_1 = obj.transform.Find("Spr-Bg1").gameObject;

        go_0.SetActive(!go_0.activeSelf);
        go_1.SetActive(!go_1.activeSelf);
	}
	
	#region 监听
	/// <summary>
	/// Routes each click that TouchCenter delivers and returns true when the click was handled.
	/// While a network reply is pending, or after the screen is destroyed, it returns false without
	/// acting; this also keeps _state fixed until a save reply arrives, which callBack depends on.
	/// </summary>
	public bool OnMyClick(GameObject sender)
	{
		
		if (GameData.httpSender.NetNeedWaitResult()||_self==null)
		{
			return false;
		}
		
		// With unsaved edits, closing first saves with myGameAct 0, and callBack closes the screen
		// once the server accepts. Without edits the screen closes at once.
		if (sender == _btn_Close)
		{
            if (!ComparePetsIsSame())
            {
                _self.myGameAct = 0;
                _self.isSaveFromMyGame = true;
                _self.SaveLineup();
            }
            else
            {
                DestroyUI();
            }
			return true;
		}
		else if (sender == _obj_btns[0])
		{
			// The tab buttons share one pattern. Clicking the active tab does nothing. Unsaved
			// edits save the current formation first with myGameAct set to the target tab, and
			// callBack switches after success.
			if (_state == STATE_LINEUP_UI._STATE_one)
			{
				return true;
			}
				
            if(!ComparePetsIsSame()){
                _self.myGameAct = 1;
                _self.isSaveFromMyGame = true;
                _self.SaveLineup();
            }else{
                ChangeLineup(STATE_LINEUP_UI._STATE_one);
            }
			return true;
		}
		else if (sender == _obj_btns[1])
		{
			if (_state == STATE_LINEUP_UI._STATE_two)
			{
				return true;
			}
            if (!ComparePetsIsSame())
            {
                _self.myGameAct = 2;
                _self.isSaveFromMyGame = true;
                _self.SaveLineup();
            }
            else
            {
                ChangeLineup(STATE_LINEUP_UI._STATE_two);
            }
			return true;
		}
		else if (sender == _obj_btns[2])
		{
			if (_state == STATE_LINEUP_UI._STATE_more)
			{
				return true;
			}
            if (!ComparePetsIsSame())
            {
                _self.myGameAct = 3;
                _self.isSaveFromMyGame = true;
                _self.SaveLineup();
            }
            else
            {
                ChangeLineup(STATE_LINEUP_UI._STATE_more);
            }
			return true;
		}
		else if (sender == _obj_btns[3])
		{
            // The fourth button has no active-tab check and leads to SwitchUI, either at once or
            // after a save.
            if (!ComparePetsIsSame())
            {
                _self.myGameAct = 4;
                _self.isSaveFromMyGame = true;
                _self.SaveLineup();
            }
            else
            {
                UIManager.OpenUI((int)UIName.SwitchUI);
            }
			return true;
		}
		else if (sender.name.StartsWith("TF-PetInfo-"))
		{
			// Row click: the clicked row becomes _select_pet and takes over the highlight from
			// _lastSelectObj.
			UILink link = sender.GetComponent<UILink>();
			_select_pet = link.Pet;
			UpdataPro();

            SetSelectRightList(_lastSelectObj);
            _lastSelectObj = sender;
            SetSelectRightList(_lastSelectObj);

			return true;
		}
		//宠物在布阵按钮
		else if (sender.name.Equals("Btn-Front") || sender.name.Equals("Btn-Back") || sender.name.Equals("Btn-Rest"))
		{
			// The buttons sit directly under a row, so the row's UILink on the parent supplies the
			// Pet. The button name maps to 1 front, 2 back or 0 rest.
			GameObject parent = sender.transform.parent.gameObject;
			UILink link = parent.GetComponent<UILink>();
			
			int pos = 0;
			if (sender.name.Equals("Btn-Front"))
			{
				pos = 1;
			}
			else if (sender.name.Equals("Btn-Back"))//点击后排
			{
				pos = 2;
			}
            else
            {
                pos = 0;
            }

			SetPetAtLineup(link.Pet,pos);
			
			UpdateListBtns(parent);
			
			return true;
		}
		//左边布阵处的点击
		else if (sender.name.StartsWith("Tex-F-") || sender.name.StartsWith("Tex-B-"))
		{
            // Portrait click: the old highlight is cleared, the Pet Id is parsed from the name
            // suffix (Tex-F-12 gives 12), and the matching row is selected. If no row matches, the
            // highlight stays cleared.
            SetSelectRightList(_lastSelectObj);
			
			int index = sender.name.LastIndexOf("-") + 1;
			int id = Tools.str2int(sender.name.Substring(index,sender.name.Length-index));
			
			float panel_y = _panel_Right_PetList.GetComponent<UIPanel>().clipOffset.y;
			float panelSizeY = _panel_Right_PetList.GetComponent<UIPanel>().GetViewSize().y;
			
			Transform root_grid = _panel_Right_PetList_Grid.transform;
			
			float y = root_grid.GetChild(0).GetComponent<BoxCollider>().size.y;
			
			for (int i=0;i<root_grid.childCount;i++)
			{
				Transform child = root_grid.GetChild(i);
				
				UILink link = child.GetComponent<UILink>();
                if (id == link.Pet.Id)
				{
                    _select_pet = link.Pet;
					UpdataPro();
					
					_lastSelectObj = child.gameObject;
                    SetSelectRightList(_lastSelectObj);
					
					// Scrolling happens only with more than four rows, and y is one row's collider
					// height. A row whose bottom is above the view's bottom and whose top is below
					// the view's top is already visible, so nothing moves. A row above the view
					// scrolls to i/(count-4). A row below it scrolls to (i-3)/(count-4) when i is
					// 4 or more, else to 0; with 10 rows, row 7 below the view gives 4/6 ≈ 0.67.
					if (root_grid.childCount>4)
					{
						if (panel_y - panelSizeY < child.localPosition.y - y)
						{
							if (child.localPosition.y < panel_y)
							{
								break;
							}
						}
						
						if (panel_y - panelSizeY < child.localPosition.y - y)
						{
							__panel_Right_PetList_ScrollBar.value = (float)i/(root_grid.childCount-4);
							break;
						}
						
						if (i>=4)
						{
							__panel_Right_PetList_ScrollBar.value = (float)(i-3)/(root_grid.childCount-4);
						}
						else
						{
							__panel_Right_PetList_ScrollBar.value = 0;
						}
					}
					
					break;
				}
			}
			return true;
		}
		
		
		
		return false;
	}
	
	public bool OnMyPress(GameObject sender)
	{
		return false;
	}

	#endregion
	
	
	//保存布阵
	private void SaveLineup()
	{
		// Serialises the current formation as a JSON array of two Id arrays, front then back in
		// slot order, such as [[0,15],[22]], and sends it with (byte)_state as the formation type.
		// An empty row becomes an empty array.
		List<object> jsObj = JSON.MakeArray();
		List<object> frontObj = JSON.MakeArray();
		List<object> backObj = JSON.MakeArray();
		
		//前传参数
		if (_pets[(int)_state-1][0] != null)
		{
			for (int i=0;i<_pets[(int)_state-1][0].Length;i++)
			{
				frontObj.Add(_pets[(int)_state-1][0][i].Id);
			}
		}
		//后传参数
		if (_pets[(int)_state-1][1] != null)
		{
			 for (int i=0;i<_pets[(int)_state-1][1].Length;i++)
			{
				backObj.Add(_pets[(int)_state-1][1][i].Id);
			}
		}
		
		jsObj.Add(frontObj);jsObj.Add(backObj);
		
		SendLineupPos((byte)_state, JSON.ToJson(jsObj, false), this);
	}

    #region 联网监听

    public void callBack(int act, int result, string strData)
    {
    }

	/// <summary>
	/// Handles the server reply. On success for ACT_FORMATION_ADJUST, the snapshot is made to match
	/// the live rows for _state, and each entry's current positions become its saved positions; the
	/// main role's are also written onto GameData.mainRole. Only a save marked with
	/// isSaveFromMyGame then carries out myGameAct. Result 1 and other acts are ignored, and an
	/// exception is logged instead of rethrown.
	/// </summary>
	public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
	{
		try
		{
			Print.printString(TAG+"联网监听act="+act + "("+sendDebugInfo+"),result=" + result + ",strData=" + strData);
			/// 对结果信息处理
			if (result == 0)
			{
				if (act == NetAct.ACT_FORMATION_ADJUST)
				{
					_pets_Last[(int)_state-1] = new Pet[2][];
					
					if (_pets[(int)_state-1][0]!=null)
					{
						for (int i=0;i<_pets[(int)_state-1][0].Length;i++)
						{
							_pets_Last[(int)_state-1][0] = ext<Pet>.AddOrMake(_pets_Last[(int)_state-1][0], _pets[(int)_state-1][0][i]);
						}
					}
					
					if (_pets[(int)_state-1][1]!=null)
					{
						for (int i=0;i<_pets[(int)_state-1][1].Length;i++)
						{
							_pets_Last[(int)_state-1][1] = ext<Pet>.AddOrMake(_pets_Last[(int)_state-1][1], _pets[(int)_state-1][1][i]);
						}
					}
					
					for (int i=0;i<_petList.Count;i++)
					{
                        if (i == 0)
                        {
                            GameData.mainRole.LineupPos = _petList[i].GetLineupPos();
                            _petList[i].LineupPosSave = ext<int>.ArrayAssignment(GameData.mainRole.LineupPos);
                            GameData.mainRole.LineupPosSave = ext<int>.ArrayAssignment(GameData.mainRole.LineupPos);
                        }
                        else
                        {
                            _petList[i].LineupPosSave = ext<int>.ArrayAssignment(_petList[i].GetLineupPos());
                        }
					}

                    if (!isSaveFromMyGame)
                    {
                        return;
                    }
                    else
                    {
                        // The flag is cleared before acting, so a later plain save does not repeat
                        // the navigation.
                        isSaveFromMyGame = false;
                    }

                    // 0 closes, 4 opens SwitchUI, and 1 to 3 are cast to the formation tab to
                    // switch to.
                    if (myGameAct == 0)
                    {
                        DestroyUI();
                    }
                    else if (myGameAct == 4)
                    {
                        UIManager.OpenUI((int)UIName.SwitchUI);
                    }
                    else
                    {
                        _self.ChangeLineup((STATE_LINEUP_UI)myGameAct);
                    }
				}	
			}//发送成功
			else if (result == 1)
			{
				
			}//发送失败

		}
		catch (Exception e)
		{
			Print.printString("异常=" + e.StackTrace);
		}
	}

    #endregion

	#region 布阵请求
	/// <summary>
	/// Builds the formation request from the short act code, the long server time, the session id
	/// as UTF (an empty string when null), the formation type byte and the JSON text. It passes the
	/// request to httpSender with ex as the reply listener. Being static, it also works without an
	/// open screen.
	/// </summary>
	public static void SendLineupPos(byte lineupType, string js,NetListenerEx ex)
	{
		short act = NetAct.ACT_FORMATION_ADJUST;
		DataOutputStream outStream = new DataOutputStream();
		outStream.writeShort(act);
		outStream.writeLong(GameData.GetServerTime());
		outStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		
		//发送参数
		outStream.writeByte(lineupType);
		outStream.writeUTF(js);
		
		string info = "发送调整阵型：阵法类型:" + lineupType + "，变阵角色js.ToJson()：" + js;
		
		Print.printString(TAG+"SendUseCard() " + info);

		GameData.httpSender.send(act,  outStream.toByteArray(), ex, info);
	}
	#endregion


    // 获取当前布阵和上次一样
    bool comparePetsIsSame(Pet[] p1, Pet[] p2)
    {
        // Compares by Id and by position, so order matters. Null equals only null, and [A,B]
        // differs from [B,A], which means reordering a row also counts as an edit.
        if ((p1 == null && p2 != null) || (p2 == null && p1 != null))
        {
            return false;
        }
        else if (p1 == null && p2 == null)
        {
            return true;
        }

        if (p1.Length != p2.Length)
        {
            return false;
        }

        for (int i = 0; i < p1.Length; i++)
        {
            if (p1[i].Id != p2[i].Id)
            {
                return false;
            }
        }

        return true;
    }


    bool ComparePetsIsSame()
    {
        // True only when both rows of the current formation match the snapshot. The back row is
        // compared only if the front row matched.
        bool isSame = comparePetsIsSame(_pets[(int)_state - 1][0], _pets_Last[(int)_state - 1][0]);

        if (isSame)
        {
            isSame = comparePetsIsSame(_pets[(int)_state - 1][1], _pets_Last[(int)_state - 1][1]);
        }

        return isSame;
    }


    // 外部可以主动发送，刷新属性
    public static void SetUIAttrite()
    {        
        // Refreshes the panel only when an instance exists and the selected entry's Id equals
        // mainRole.Id. Unity's object test also treats a destroyed instance as absent.
        if (_self && _self._select_pet.Id == GameData.mainRole.Id)
        {
            _self.UpdataPro();
        }
    }

    // 玩法开启时，搜索送的龙，自动上阵
    public static void SendPetAtLineupByOpenFunction(int type = 2)
    {
        // 找到寻宝龙
        for (int i = 0; GameData.mainRole.Pets != null && i < GameData.mainRole.Pets.Count; i++)
        {
            // For the first pet with Number 13, sends a one-pet formation: that pet's Id alone in
            // the front row and a single 0 in the back row, as formation type `type`, with MainUI
            // as the reply listener. The search stops at that first match.
            if (GameData.mainRole.Pets[i].Number == 13)
            {
                Pet pet = GameData.mainRole.Pets[i];
                if (pet != null)
                {
                    System.Collections.Generic.List<object> jsObj = JSON.MakeArray();
                    System.Collections.Generic.List<object> frontObj = JSON.MakeArray();
                    System.Collections.Generic.List<object> backObj = JSON.MakeArray();
					
					frontObj.Add(pet.Id);
					backObj.Add(0);

					jsObj.Add(frontObj);jsObj.Add(backObj);
					SendLineupPos((byte)type, JSON.ToJson(jsObj, false), MainUI.GetInstance());
                }
                break;
            }
        }
    }


    public static void SetPetAtLineupByOpenFunction()
    {
        for (int i = 0; GameData.mainRole.Pets != null && i < GameData.mainRole.Pets.Count; i++)
        {
            if (GameData.mainRole.Pets[i].Number == 13)
            {
                // Sets the matching pet's live and saved positions locally: resting in formation
                // index 0 and front slot 1 in indexes 1 and 2. It asks the server for formation 3
                // only while _sendCount is not above zero.
                GameData.mainRole.Pets[i].SetLineupPos(new int[3] { 0, 1, 1 });
                GameData.mainRole.Pets[i].LineupPosSave = new int[3] { 0, 1, 1 };

                // 只在第一次时发送
                if (_sendCount <= 0)
                {
                    SendPetAtLineupByOpenFunction(3);
                }
                _sendCount++;	
                break;
            }
        }
    }
}
