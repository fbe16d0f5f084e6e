/*
 * Runs a crafting screen for one of four life skills, chosen by an id from 706 to 709 given to
 * OpenUI. OpenUI builds a single instance and Awake registers it in the static _self. Start then
 * calls init, which sorts the skill's craftable recipes into up to four tabs and shows one tab.
 * initLife rebuilds the left list for that tab, and UpdataRInfo and UpdataStuff fill in the
 * selected recipe's details and its material counts. Clicks change the tab or the row, or send
 * request 653; its reply updates the bag and stamina and pops up the item that was made.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Sdk;
using TinyJSON;

/// <summary>
/// 打造制造界面 包含 使用界面
/// </summary>
public class LifeSkProduceUI : UI, NetListener, NetListenerEx, TouchListener
{
    /// <summary>
    /// 单例
    /// </summary>
    private static LifeSkProduceUI _self;
    /// <summary>
    /// Root object of this panel, set in Awake; all child lookups search under it.
    /// </summary>
    private GameObject      _obj_main;
    private GameObject      _tf_1;
    private UIPanel         _mainPanel;

    /// <summary>
    /// Static, so it outlives the instance; only OpenUI writes it, and only when it creates a new
    /// instance. It picks the skill, the tab labels and the sorting rules.
    /// </summary>
    private static STATE_Type _type;    //传入的ID
    /// <summary>
    /// Tab currently shown, 706 to 709, matching the top button index plus 706; Awake resets it to
    /// the first tab on every new instance.
    /// </summary>
    private static STATE_Life_UI _state;

    #region 制造显示解析出来的
    private GameObject      _panel_List;                //左侧list
    private GameObject      _tf_Info;                   //右侧信息
    private GameObject      _tf_SuffNeed;               //材料
    private GameObject      _tf_Suffs;

    private GameObject      _lab_NameAndLv;             //描述Lv
    private GameObject      _lab_Tl;                    //体力
    private GameObject      _lab_Effect;                //特效

    /// <summary>
    /// Filled only up to _names.Length in initButton, so for a two-tab skill slots 2 and 3 stay
    /// null.
    /// </summary>
    private GameObject[]    _obj_btns = new GameObject[4];
    /// <summary>
    /// 当前显示的列表
    /// </summary>
    private List<Produce>   _produces;
    /// <summary>
    /// 第一栏
    /// </summary>
    private List<Produce>   _produces_a;
    /// <summary>
    /// 第二栏
    /// </summary>
    private List<Produce>   _produces_w;
    /// <summary>
    /// 第三栏
    /// </summary>
    private List<Produce>   _produces_j;
    /// <summary>
    /// 第四栏
    /// </summary>
    private List<Produce>   _produces_m;
    
    /// <summary>
    /// Labels of the current skill's tabs; its length (4, 4, 2 or 1) decides how many top buttons
    /// are shown and where they sit.
    /// </summary>
    private string[]        _names;     //所有list
    private string[]        _names_a;   //剑武器
    private string[]        _names_w;   //衣服
    private string[]        _names_j;   //饰品
    private string[]        _names_m;   //炼金


    private GameObject      _tf_info_Icon;              //右侧信息  图标
    private GameObject      _tf_info_Name;
    private GameObject      _tf_info_NeedLv;
    private GameObject      _tf_info_Count;
    private GameObject      _tf_info_Note;
    private GameObject      _tf_info_Pro1;
    private GameObject      _tf_info_Pro2;

    private GameObject      _scrollBar;

    /// <summary>
    /// Index into _produces of the highlighted row; OnMyClick resets it to 0 on a tab change, so it
    /// stays in range after initLife rebuilds the list.
    /// </summary>
    private int             _select = 0;         //左侧当前选中      第一个

    /// <summary>
    /// Set by UpdataStuff and checked by the produce button before a request is sent; it is only as
    /// current as the last UpdataStuff call.
    /// </summary>
    private bool            _isHaveEnough_stuff = false;    //是否材料满足

    private Role            _mainRole;

    private GameObject _lab_NoInfo;              //无信息    如果是一个未习得    或者其他没有
    #endregion

    #region 制作使用的
    private UILabel _bagCount;
    /// <summary>
    /// Hidden template row that initLife copies once for each recipe.
    /// </summary>
    private GameObject _listClone;
    
    #endregion


    // begin mono function
    private static string TAG = "LifeSkProduceUI:";
    /// <summary>
    /// Creates the panel only when no live instance exists; _self is not set here but by Awake
    /// while the prefab is built, and UISet below receives that instance. Reopening a live instance
    /// just shows it again and keeps the earlier _type.
    /// </summary>
    public static UI OpenUI(int id, UI preUI = null, object objEx = null)
    {
        if (null == _self || null == _self.gameObject)
        {
            _type = (STATE_Type)id;
            GameObject uiPrefab = UIManager.MakeUI("UI/Prefabs/Panel-LifeSkProduceUI", GameRoot.root_AllUI);
            //设置名字
            uiPrefab.name = "Panel-LifeSkProduceUI";
            // Moves the whole prefab tree to layer 23 so that it renders with the other UI on that
            // layer.
            Tools.setLayerRecursively(uiPrefab, 23);
        }
        else
        {
            _self.ShowUI();
        }

        //设置UI
        UIManager.UISet(id, _self, preUI);
        return _self;
    }

    public static LifeSkProduceUI GetInstance()
    {
        return _self;
    }
    /// <summary>
    /// Clears the static handle as well, so the next OpenUI builds a fresh instance and UpdateTl
    /// stops touching this one.
    /// </summary>
    public override void DestroyUI()
    {
        base.DestroyUI();
        _self = null;
    }
    private GameObject GetMainGameObject()
    {
        return _obj_main;
    }


    /// <summary>
    /// Caches child objects by name; init and the update methods in Start depend on these lookups,
    /// so the prefab must contain every one of these names.
    /// </summary>
    void Awake()
    {
        _self = this;
        TouchCenter.registerListener(this);

        _state = STATE_Life_UI._STATE_one;

        _obj_main = this.gameObject;
        _mainPanel = _obj_main.GetComponent<UIPanel>();
        _lab_NoInfo = Tools.findObjInChild(_obj_main, "Lab-NoInfo");
        _panel_List = Tools.findObjInChild(_obj_main, "Panel-List");
        _scrollBar = Tools.findObjInChild(_obj_main, "Scroll Bar");
        _tf_Info = Tools.findObjInChild(_obj_main, "TF-Info");
        _lab_Effect = Tools.findObjInChild(_tf_Info, "Lab-Effect");
        _tf_SuffNeed = Tools.findObjInChild(_obj_main, "TF-SuffNeed");
        _tf_Suffs = Tools.findObjInChild(_tf_SuffNeed, "TF-Suffs");
        GameObject skWhere = Tools.findObjInChild(_obj_main, "TF-SkNameAndLv");
        _lab_NameAndLv = Tools.findObjInChild(skWhere, "Lab-NameAndLv");
        _lab_Tl = Tools.findObjInChild(skWhere, "Lab-Tl");
        // Bag count label, refreshed in init and again after each successful craft.
        _bagCount = Tools.findObjInChild(_tf_SuffNeed, "Lab-BagCount").GetComponent<UILabel>();
    }

    /// <summary>
    /// init fills the list; the scroll reset is put off to the end of the frame, once the grid has
    /// been repositioned.
    /// </summary>
    void Start()
    {
        init();

        StartCoroutine("DoRefresh");
    }

    System.Collections.IEnumerator DoRefresh()
    {
        yield return new WaitForEndOfFrame();
        _panel_List.GetComponent<UIScrollView>().ResetPosition();
    }


    /// <summary>
    /// Order matters: initButton sets _names and tab 0, and initList fills the four lists that
    /// initLife reads.
    /// </summary>
    void init()
    {
        _mainRole = GameData.mainRole;

        initButton();
        _lab_Tl.GetComponent<UILabel>().text = _mainRole.CurTl + "/" + _mainRole.MaxTl;
        initList();
        initLife();
        // Shows used slots over open slots, e.g. 40 open with 12 free gives "28/40".
        _bagCount.text = GameData.mainRole._bagGrid_Open - GameData.mainRole.GetBagSurplusGrid() + "/" + GameData.mainRole._bagGrid_Open;
    }
    /// <summary>
    /// Chooses the tab labels from _type, sets the text of the needed top buttons, moves them to
    /// fit the count, hides the rest, and marks button 0 as pressed.
    /// </summary>
    void initButton()
    {
        _names = null;
        _names_a = new string[] { "剑", "杖", "斧", "弓" };
        _names_w = new string[] { "上衣", "头饰", "手套", "鞋子" };
        _names_j = new string[] { "戒指", "项链" };
        _names_m = new string[] { "炼金" };
        _lab_Effect.SetActive(true);
        if (_type == STATE_Type._T_one)
        {
            if (_names == null)
            {
                _names = _names_a;
            }
        }
        else if (_type == STATE_Type._T_two)
        {
            if (_names == null)
            {
                _names = _names_w;
            }
        }
        else if (_type == STATE_Type._T_three)
        {
            if (_names == null)
            {
                _names = _names_j;
            }
        }
        else if (_type == STATE_Type._T_four)
        {
            if (_names == null)
            {
                _names = _names_m;
            }
            _lab_Effect.SetActive(false);
        }

        // Buttons are found by the names Btn-1 to Btn-4 under TF-TopButton, so _obj_btns[i] is
        // Btn-(i+1).
        GameObject tf_TopBtn = Tools.findObjInChild(_obj_main, "TF-TopButton");
        for (int i = 0; i < _names.Length; i++)
        {
            _obj_btns[i] = Tools.findObjInChild(tf_TopBtn, "Btn-" + (i+1));
            Tools.findObjInChild(_obj_btns[i], "Lab-16").GetComponent<UILabel>().text = _names[i];

            // With one tab its button is moved to x = 0. With two tabs each button takes the x of
            // the next one, so Btn-1 sits where Btn-2 was and Btn-2 where Btn-3 was.
            if (_names.Length <= 1)
            {
                _obj_btns[i].transform.localPosition = new Vector3(0f, _obj_btns[i].transform.localPosition.y, _obj_btns[i].transform.localPosition.z);
            }
            else if (_names.Length <= 2)
            {
                GameObject temp = Tools.findObjInChild(tf_TopBtn, "Btn-" + (i + 2));
                _obj_btns[i].transform.localPosition = new Vector3(temp.transform.localPosition.x,
                    _obj_btns[i].transform.localPosition.y, _obj_btns[i].transform.localPosition.z);
            }
        }

        // Buttons beyond the tab count are hidden, so only as many show as there are labels.
        if (_names.Length <= 1)
        {
            Tools.findObjInChild(tf_TopBtn, "Btn-" + 2).SetActive(false);
            Tools.findObjInChild(tf_TopBtn, "Btn-" + 3).SetActive(false);
            Tools.findObjInChild(tf_TopBtn, "Btn-" + 4).SetActive(false);
        }
        else if (_names.Length <= 2)
        {
            Tools.findObjInChild(tf_TopBtn, "Btn-" + 3).SetActive(false);
            Tools.findObjInChild(tf_TopBtn, "Btn-" + 4).SetActive(false);
        }


        UIManager.TopBotton(_obj_btns, 0);
    }

    /// <summary>
    /// Finds the role's life skill that matches _type, writes its name and level, and sorts the
    /// recipes it can make into the four tab lists. If the role lacks the skill, all four lists
    /// stay empty and initLife shows the empty view.
    /// </summary>
    void initList()
    {
        // Produce is a struct, so each Add below stores a copy; one local can be reused for every
        // recipe without the entries sharing state.
        Produce produce = new Produce();
        produce._obj_Select = null;

        _produces_a = new List<Produce>();
        _produces_w = new List<Produce>();
        _produces_j = new List<Produce>();
        _produces_m = new List<Produce>();


        // 获取标题名称，技能信息
        LifeSkill[] lifeSkills = _mainRole.LifeSkills;
        LifeSkill skill = null;
        for (int i = 0; lifeSkills != null && i < lifeSkills.Length; i++)
        {
            // Skill types are 1 to 4, found from the id minus 705: e.g. _T_one (706) looks for
            // type 1 and _T_four (709) for type 4.
            if (lifeSkills[i].GetType() == ((int)(_type)-706+1))
            {
                skill = lifeSkills[i];
                break;
            }
        }
        if (skill == null)
        {
            return;
        }
        _lab_NameAndLv.GetComponent<UILabel>().text = skill.GetName() + "Lv." + skill.GetLv();

        // 该技能可以制造的东西
        List<LifeSkProduce> produces = LifeSkProduce.GetCanProduceListBySkLv(skill);


        // For the first skill, a recipe goes to a tab by the first profession byte of its product:
        // 1, 2, 3 and 4 go to tabs 1 to 4, and any other value is dropped.
        if (_type == STATE_Type._T_one)
        {
            for (int i = 0; produces != null && i < produces.Count; i++)
            {
                produce._lifeSkProduce = produces[i];
                Equip produ = (Equip)(produces[i].GetProdGoods());
                byte[] prolist = produ.GetProfessions();
                if (prolist[0] == 1)
                {
                    _produces_a.Add(produce);
                }
                else if (prolist[0] == 2)
                {
                    _produces_w.Add(produce);
                }
                else if (prolist[0] == 3)
                {
                    _produces_j.Add(produce);
                }
                else if (prolist[0] == 4)
                {
                    _produces_m.Add(produce);
                }
            }
        }
        else if (_type == STATE_Type._T_two)
        {
            for (int i = 0; produces != null && i < produces.Count; i++)
            {
                produce._lifeSkProduce = produces[i];
                Equip produ = (Equip)(produces[i].GetProdGoods());
                // For the second skill the product's style decides the tab: 7, 6, 0 and 8 map to
                // tabs 1 to 4, and recipes with other styles are not listed.
                int sytle = produ.GetSytle();
                if (sytle == 7)
                {
                    _produces_a.Add(produce);
                }
                else if (sytle == 6)
                {
                    _produces_w.Add(produce);
                }
                else if (sytle == 0)
                {
                    _produces_j.Add(produce);
                }
                else if (sytle == 8)
                {
                    _produces_m.Add(produce);
                }
            }
        }
        else if (_type == STATE_Type._T_three)
        {
            // For the third skill only styles 3 and 2 are kept, in the first and second tab.
            for (int i = 0; produces != null && i < produces.Count; i++)
            {
                produce._lifeSkProduce = produces[i];
                Equip produ = (Equip)(produces[i].GetProdGoods());
                int sytle = produ.GetSytle();
                if (sytle == 3)
                {
                    _produces_a.Add(produce);
                }
                else if (sytle == 2)
                {
                    _produces_w.Add(produce);
                }
            }
        }
        else if (_type == STATE_Type._T_four)
        {
            // For the fourth skill there is one tab; every recipe goes into the first list with no
            // cast to Equip.
            for (int i = 0; produces != null && i < produces.Count; i++)
            {
                produce._lifeSkProduce = produces[i];
                _produces_a.Add(produce);
            }
        }
    }

    /// <summary>
    /// Shows the list of the tab chosen by _state. It destroys and rebuilds the rows from the
    /// template, links each entry to its highlight sprite, then refreshes the detail area for
    /// _select.
    /// </summary>
    void initLife()
    {
        _produces = new List<Produce>();
        if (_state == STATE_Life_UI._STATE_one)
        {
            _produces = _produces_a;
        }
        else if (_state == STATE_Life_UI._STATE_two)
        {
            _produces = _produces_w;
        }
        else if (_state == STATE_Life_UI._STATE_three)
        {
            _produces = _produces_j;
        }
        else if (_state == STATE_Life_UI._STATE_four)
        {
            _produces = _produces_m;
        }

        // Every skill but the fourth lists its equipment by required level, highest first: NeedLv
        // 10, 30, 20 gives 30, 20, 10.
        if (_type != STATE_Type._T_four)
        {
            _produces.Sort(delegate(Produce a, Produce b)
            {
                return ((Equip_Com)(b._lifeSkProduce.GetProdGoods())).NeedLv.CompareTo(((Equip_Com)(a._lifeSkProduce.GetProdGoods())).NeedLv);
            });
        }

        // An empty tab hides the list, info and material areas and the scroll bar, and shows
        // Lab-NoInfo instead; nothing below runs, so no row is selected.
        if (_produces == null || _produces.Count <= 0)
        {
            _panel_List.SetActive(false);
            _tf_Info.SetActive(false);
            _tf_SuffNeed.SetActive(false);
            _scrollBar.GetComponent<UIScrollBar>().alpha = 0;
            //此处显示没有数据时候的样式
            _lab_NoInfo.SetActive(true); 
           
            return;
        }

        _panel_List.SetActive(true);
        _tf_Info.SetActive(true);
        _tf_SuffNeed.SetActive(true);
        _lab_NoInfo.SetActive(false);

        UIGrid grid = Tools.findObjInChild(_panel_List, "Grid").GetComponent<UIGrid>();
        _listClone = Tools.findObjInChild(_obj_main, "Clone");
        _listClone.SetActive(false);


        // 清空子物体
        {
            // Children are gathered before destroying, so the grid's transform is not changed
            // while it is being enumerated.
            List<GameObject> children = new List<GameObject>();
            foreach (Transform t in grid.transform)
            {
                children.Add(t.gameObject);
            }
            for (int i = 0; children != null && i < children.Count; i++)
            {
                DestroyImmediate(children[i]);
            }
        }

        // 调整显示
        Produce produce = new Produce();
        // Each row's label shows the recipe name and its stamina cost.
        for (int i = 0; i < _produces.Count; i++)
        {
            // 添加子物体
            GameObject temp = NGUITools.AddChild(grid.gameObject, _listClone);
            temp.SetActive(true);
            // OnMyClick reads the row index back from this name, so the two must stay in step.
            temp.name = "Item-" + Tools.addPrefix(i, "0", 4);
            Tools.findObjInChild(temp, "Lab-Name").GetComponent<UILabel>().text = _produces[i]._lifeSkProduce.GetName();
            Tools.findObjInChild(temp, "Lab-Tl").GetComponent<UILabel>().text = _produces[i]._lifeSkProduce.GetConsumeTl() + string.Empty;

            // The list holds structs, so the entry is copied, given its highlight object and
            // written back; changing _produces[i] in place would not compile for a List element.
            produce._lifeSkProduce = _produces[i]._lifeSkProduce;
            produce._obj_Select = Tools.findObjInChild(temp, "Spr-Select");
            produce._obj_Select.SetActive(false);
            _produces[i] = produce;
        }


        // Rows were just added active, so every row is laid out by Reposition.
        grid.hideInactive = false;
        grid.Reposition();

        // Fills the detail and material areas for _select before its highlight is turned on.
        UpdataRInfo();

        _produces[_select]._obj_Select.SetActive(true);
    }


    /// <summary>
    /// Static hook that refreshes the stamina label when a live, active instance exists and does
    /// nothing otherwise.
    /// </summary>
    public static void UpdateTl()
    {
        if (_self != null && _self.gameObject != null && _self.gameObject.activeSelf)
        {
            _self._lab_Tl.GetComponent<UILabel>().text = GameData.mainRole.CurTl + "/" + GameData.mainRole.MaxTl;
        }
    }


    /// <summary>
    /// 更新Info区域
    /// </summary>
    void UpdataRInfo()
    {
        // Shows the selected recipe's product: icon and name, then either level or count, then
        // either the note or the profession and attribute lines, and finally the materials. Child
        // labels are looked up once and cached in fields.
        Produce temp = _produces[_select];
        Goods goods = temp._lifeSkProduce.GetProdGoods();
        // 左边物品显示
        if (_tf_info_Icon == null)
        {
            _tf_info_Icon = Tools.findObjInChild(_tf_Info, "Tex-Icon");
        }
        _tf_info_Icon.GetComponent<UITexture>().mainTexture = Tools.Load(goods.GetIcon(), typeof(Texture)) as Texture;
        if (_tf_info_Name == null)
        {
            _tf_info_Name = Tools.findObjInChild(_tf_Info, "Lab-Name");
        }
        _tf_info_Name.GetComponent<UILabel>().text = goods.GoodsName;
        if (_tf_info_NeedLv == null)
        {
            _tf_info_NeedLv = Tools.findObjInChild(_tf_Info, "Lab-NeedLv");
        }
        if (_tf_info_Count == null)
        {
            _tf_info_Count = Tools.findObjInChild(_tf_Info, "Lab-Count");
        }


        // Common, gem and fashion equipment show "需要等级" with NeedLv and blank the count; any other
        // goods show goods.Count and hide the level line.
        if (goods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common ||
            goods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem ||
             goods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Fashion) //显示需求等级
        {
            _tf_info_Count.GetComponent<UILabel>().text = string.Empty;
            _tf_info_NeedLv.GetComponent<UILabel>().text = "需要等级：" + ((Equip_Com)goods).NeedLv + "级";
            _tf_info_NeedLv.SetActive(true);
        }
        else//显示食物包裹之类的数量
        {
            _tf_info_Count.GetComponent<UILabel>().text = goods.Count + string.Empty;
            _tf_info_NeedLv.SetActive(false);
        }

        // 右边属性说明显示
        if (_tf_info_Note == null)
        {
            _tf_info_Note = Tools.findObjInChild(_tf_Info, "Lab-Note");
        }
        if (_tf_info_Pro1 == null)
        {
            _tf_info_Pro1 = Tools.findObjInChild(_tf_Info, "Lab-Pro1");
        }
        if (_tf_info_Pro2 == null)
        {
            _tf_info_Pro2 = Tools.findObjInChild(_tf_Info, "Lab-Pro2");
        }
        //特殊属性
        if (_type == STATE_Type._T_four)
        {
            // Fourth skill products have no attribute lines; the note label shows the item
            // description instead.
            _tf_info_Pro1.SetActive(false);
            _tf_info_Pro2.SetActive(false);

            //显示装备说明
            _tf_info_Note.GetComponent<UILabel>().text = goods.Note;
        }
        else
        {

            // 适合职业
            byte[] profs = ((Equip_Com)goods).GetProfessions();
            {
                // Each row of this table is read as a number string at [0] and a display name at
                // [1]; the product's profession bytes are matched against the number.
                string[][] professionsArray = RoleBase.GetSeriesNumAndNameArr();
                string pro = "适合职业：";
                if(profs!= null)
                {
                    // A first byte of 0 means all professions, and the other bytes are not read.
                    if (profs[0] == 0)
                    {
                        pro += "所有职业";
                    }
                    else
                    {
                        // Names are joined with "，" by position in profs; e.g. bytes {1, 3} give
                        // "name1，name3".
                        for (int i = 0; i < profs.Length; i++)
                        {
                            for (int j = 0; j < professionsArray.Length; j++)
                            {
                                if (profs[i] == Tools.str2int(professionsArray[j][0]))
                                {
                                    pro += professionsArray[j][1];
                                    if (i < profs.Length - 1)
                                    {
                                        pro += "，";
                                    }

                                    break;
                                }
                            }

                        }
                    }
                }
               
                _tf_info_Note.GetComponent<UILabel>().text = pro;
            }

            // 物理、魔法属性
            // 如果为Empty的话就去掉
            int[][] professional = ((Equip_Com)goods).GetEquipAttriRange();
            // Attribute entries are split between two labels: even indexes go to Pro1 and odd ones
            // to Pro2, e.g. entries 0, 1, 2 go to Pro1, Pro2, Pro1.
            string pro1 = string.Empty;
            string pro2 = string.Empty;
            for (int i = 0; professional != null && i < professional.Length; i++)
            {
                // An entry is [attribute index into GameTools._baseNameArr, min, max], shown as
                // "name +min～max" with a line break and tab after it.
                if (i % 2 == 0)
                {
                    pro1 += (GameTools._baseNameArr[professional[i][0]] + " +" + professional[i][1] + "～" + professional[i][2] + "\n\t");
                }
                else
                {
                    pro2 += (GameTools._baseNameArr[professional[i][0]] + " +" + professional[i][1] + "～" + professional[i][2] + "\n\t");
                }
            }
            // No entries at all hide both attribute labels and return early; the effect label
            // keeps its previous text, and materials are still refreshed.
            if (pro1.Equals(string.Empty))
            {
                _tf_info_Pro1.SetActive(false);
                _tf_info_Pro2.SetActive(false);
                UpdataStuff();
                return;
            }
            else
            {
                _tf_info_Pro1.SetActive(true);
                _tf_info_Pro2.SetActive(true);
                _tf_info_Pro1.GetComponent<UILabel>().text = pro1;
                _tf_info_Pro2.GetComponent<UILabel>().text = pro2;



                // 特殊属性
                if (_lab_Effect == null)
                {
                    _lab_Effect = Tools.findObjInChild(_tf_Info, "Lab-Effect");
                }
                // SpecialAttris of length 0 or 1 gives a blank effect line; longer arrays go
                // through GameTools.GetAttriStr and are joined after "特效：". A null array leaves
                // the label as it was.
                int[] specialAttris = ((Equip_Com)goods).SpecialAttris;
                if (specialAttris != null)
                {
                    if (specialAttris.Length <= 1)
                    {
                        _lab_Effect.GetComponent<UILabel>().text = string.Empty;
                    }
                    else
                    {
                        string[] pro = GameTools.GetAttriStr(specialAttris);
                        string effects = string.Empty;
                        for (var i = 0; i < pro.Length; i++)
                        {
                            effects += pro[i];
                        }
                        _lab_Effect.GetComponent<UILabel>().text = "特效：" + effects;
                    }
                }

            }
        }

        // Every path of this method ends by refreshing materials, so the counts always match the
        // row on show.
        UpdataStuff();
    }

    /// <summary>
    /// Fills four material slots from the recipe's needed goods and sets _isHaveEnough_stuff. Slots
    /// are matched by child names Lab-n, Lab-C-n, Tex-n-Icon, Spr-n-Bg and Spr-C-n for n from 1 to
    /// 4.
    /// </summary>
    void UpdataStuff()
    {
        Produce temp = _produces[_select];
        Goods[] goodss = temp._lifeSkProduce.GetNeedGoodss();

        // Starts true; any slot whose owned count is below the need turns it false.
        _isHaveEnough_stuff = true;
        foreach (Transform t in _tf_Suffs.transform)
        {
            // Each child is tested against the names of all four slots; slots past the number of
            // needed goods are blanked or hidden.
            for (int i = 0; i < 4; i++)
            {
                if (t.name.Equals("Lab-" + (i + 1))) //名称
                {
                    if (i >= goodss.Length) //没有那么多，设置成空格   //以物品的类型和配置编号作为索引
                    {
                        t.GetComponent<UILabel>().text = string.Empty;
                    }
                    else
                    {
                        t.GetComponent<UILabel>().text = goodss[i].GoodsName;
                        break;
                    }
                }
                else if (t.name.Equals("Lab-C-" + (i + 1))) //计数
                {
                    if (i >= goodss.Length) //没有那么多，设置成空格
                    {
                        t.GetComponent<UILabel>().text = string.Empty;
                    }
                    else
                    {
                        // Owned count comes from the main role's items by goods type and number;
                        // the label shows owned/needed, e.g. "3/5", in red when short and white
                        // otherwise.
                        int hava = Item.GetItemCount(goodss[i].GoodsType, goodss[i].Number, GameData.mainRole, -1);
                        int need = goodss[i].Count;
                        if (need > hava)
                        {
                            t.GetComponent<UILabel>().color = new Color(0.8901961f, 0.047058824f, 0.047058824f);
                            _isHaveEnough_stuff = false;
                        }
                        else
                        {
                            t.GetComponent<UILabel>().color = new Color(1f, 1f, 1f);
                        }
                        t.GetComponent<UILabel>().text = hava + "/" + need;
                        break;
                    }
                }
                else if (t.name.Equals("Tex-" + (i + 1) + "-Icon") ||
                    t.name.Equals("Spr-" + (i + 1) + "-Bg") ||
                    t.name.Equals("Spr-C-" + (i + 1))) //图片
                {
                    if (i >= goodss.Length) //没有那么多，设置成空格
                    {
                        t.gameObject.SetActive(false);
                    }
                    else
                    {
                        t.gameObject.SetActive(true);
                        if (t.name.Equals("Tex-" + (i + 1) + "-Icon"))
                        {
                            t.GetComponent<UITexture>().mainTexture = Tools.Load(goodss[i].GetIcon(), typeof(Texture)) as Texture;
                        }
                        break;
                    }
                }
            }
        }
    }

    #region 操作

    /// <summary>
    /// Handles every click for this panel; returning true marks the click as used. Clicks are
    /// ignored while a network request is awaited or once the panel is gone.
    /// </summary>
    public bool OnMyClick(GameObject sender)
    {
        if (GameData.httpSender.NetNeedWaitResult() || _self == null)
        {
            return false;
        }
        
        // Checked before the "Btn-" prefix test, since the close button's name has that prefix
        // too.
        if (sender.name.Equals("Btn-Close"))
        {
            DestroyUI();
            return true;
        }

        if (sender.name.StartsWith("Btn-"))
        {
            for (int i = 0; i < _obj_btns.Length; i++)
            {
                if (sender.name.Equals(_obj_btns[i].name))
                {
                    // Button i is tab 706 + i; clicking the tab already shown does nothing.
                    if ((int)_state == (i + 706))
                    {
                        //上次已经点击过了
                    }
                    else
                    {
                        // The selection and scroll bar are reset before initLife, so index 0 is
                        // valid for the new, possibly shorter, list.
                        _state = (STATE_Life_UI)(i + 706);
                        _select = 0;
                        if(_scrollBar != null)
                        {
                            _scrollBar.GetComponent<UIScrollBar>().value = 0;
                        }
                        initLife();
                        UIManager.TopBotton(_obj_btns, i);
                    }
                    break;
                }
            }
            return true;
        }


        if (sender.name.StartsWith("IBtn-Produce"))
        {
            // Checks stamina, then materials, then a free bag slot, and shows alert 267, 268 or
            // 269 for the first one that fails; the request is sent only when all three pass.
            if (_mainRole.CurTl < _produces[_select]._lifeSkProduce.GetConsumeTl())
            {
                //体力不足
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(267), 1);
                return true;
            }
            if (!_isHaveEnough_stuff)
            {
                //材料不足
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(268), 1);
                return true;
            }
            if (GameData.mainRole.GetBagSurplusGrid() <= 0)
            {
                //背包已满
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(269), 1);
                return true;
            }

            SendMakeItem(_produces[_select]._lifeSkProduce.GetNumber());
            return true;
        }
        

        // Row clicks recover the index from the name given in initLife.
        if (sender.name.StartsWith("Item-"))
        {
            // Each search looks for the dash before the zero padding; for "Item-0012" all three
            // find index 4, and the text after it, "0012", goes to Tools.str2int.
            int sf = sender.name.LastIndexOf("-0");
            int ssf = sender.name.LastIndexOf("-00");
            if (ssf >= 0)
            {
                sf = ssf;
            }
            int sssf = sender.name.LastIndexOf("-000");
            if (sssf >= 0)
            {
                sf = sssf;
            }
            // A name with no zero right after the dash leaves sf below 0, and the click is used up
            // with no change.
            if (sf < 0)
            {
                return true;
            }
            int ssf1 = sf + 1;
            int num = Tools.str2int(sender.name.Substring(ssf1, sender.name.Length - ssf1));
            if (_select == num)
            {
                return true;
            }
            // Moves the highlight from the old row to the new one, then redraws the details and
            // materials for it.
            _produces[_self._select]._obj_Select.SetActive(false);
            _select = num;
            _produces[_self._select]._obj_Select.SetActive(true);
            UpdataRInfo();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Presses are never used by this panel.
    /// </summary>
    public bool OnMyPress(GameObject sender)
    {
       
        return false;
    }





    /// <summary>
    /// Pairs a recipe with its row's highlight sprite; as a value type, changes must be written
    /// back into the list to last.
    /// </summary>
    private struct Produce
    {
        public LifeSkProduce _lifeSkProduce;
        public GameObject _obj_Select;
    }

    /// <summary>
    /// Values line up with STATE_Type and with top button index plus 706, so the casts in OnMyClick
    /// and initList rely on 706 to 709 staying in step.
    /// </summary>
    private enum STATE_Life_UI
    {
        _STATE_one = 706,
        _STATE_two = 707,
        _STATE_three = 708,
        _STATE_four = 709,
    }
    private enum STATE_Type
    {
        _T_one = 706,
        _T_two = 707,
        _T_three = 708,
        _T_four = 709,
    }
    #endregion

    #region 联网
    /// <summary>
    /// 发送 制造物品
    /// </summary>
    private void SendMakeItem(int num)
    {
        // Request 653 body, in order: action short, server time long, session id string (empty
        // when null), recipe number int.
        short act = 653;
        DataOutputStream dout = new DataOutputStream();
        dout.writeShort(act);
        dout.writeLong(GameData.GetServerTime());
        dout.writeUTF(GameData.sessionId != null ? GameData.sessionId : (string.Empty));
        dout.writeInt(num);
        string sendDebugInfo = ("发送制造物品:编号[" + num + "]");
        Print.printString(TAG + "SendMakeItem=" + sendDebugInfo);
        // Passes this panel as listener, so the reply arrives in the five-argument callBack below.
        GameData.httpSender.send(act, dout.toByteArray(), this, sendDebugInfo, null, true, 4000);
    }

    /// <summary>
    /// Unused overload kept for NetListener; replies for this panel come through the five-argument
    /// form.
    /// </summary>
    public void callBack(int act, int result, string strData)
    {

    }

    public void callBack(int act, int result, string strData, string sendDebugInfo,
        object objEx)
    {
        try
        {
            Print.printString(  TAG + "联网监听act=" + act + "(" + (sendDebugInfo) + "),result=" +
                result + ",strData=" + (strData) );

            // Only a result of 0 for act 653 is handled; other results and acts are logged above
            // and ignored.
            if (result == 0) //监听到按下这个按钮是成功的
            {
                if (act == 653)
                {
                    // The reply is a JSON array of goods changes; a null parse ends handling with
                    // no state changed.
                    JSONObject json = JSON.Load(strData);
                    if (json == null)
                    {
                        return;
                    }
                    // Bag contents are updated from the reply first. Then the stamina cost of the
                    // row selected at reply time is taken off and the labels and material counts
                    // are redrawn.
                    Goods.UpdateGoodsByJson(act, 1, json, GameData.mainRole);
                    // 扣除体力
                    _mainRole.AddCurTl(-_produces[_select]._lifeSkProduce.GetConsumeTl(), 653, 1, string.Empty);
                    _lab_Tl.GetComponent<UILabel>().text = _mainRole.CurTl + "/" + _mainRole.MaxTl;
                    UpdataStuff();
                    _bagCount.text = GameData.mainRole._bagGrid_Open - GameData.mainRole.GetBagSurplusGrid() + "/" + GameData.mainRole._bagGrid_Open;
                  
                    // 弹出界面显示获得物品
                    Equip_Com get = null;
                    // The first entry whose type is 8 is shown as the crafted equipment; if none
                    // exists, alert 270 is shown.
                    for (int i = 0; i < json.Count; i++)
                    {
                        int type = (int)json[i]["type"];
                        if (type == 8)
                        {
                            get = new Equip_Com(json[i]) ;
                            break;
                        }
                    }
                    if (get != null)
                    {
                        // The popup gets a listener whose button text is "关闭", which
                        // MyGameListener treats as a close.
                        EquipInforUI.GetInstance(this.gameObject, new Vector3(0,0,-5),get,null,false,false, new MyGameListener(1, "关闭" ,null));
                    }    
                    else
                    {
                        //这里应该不可能发生！但是这里要检查背包是否已满！！
                        UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(270), 1);
                    }
                }
            }
            else if (result == 1)
            {

            }
        }
        catch (Exception e)
        {
            // Any error while handling the reply is logged with its stack trace and not rethrown,
            // so the panel stays open.
            Print.printString(TAG + "异常=" + e.StackTrace);
        }
    }

    /// <summary>
    /// Listener for the crafted-item popup; it only closes that popup.
    /// </summary>
    private class MyGameListener : GameListener
    {
        public MyGameListener(int act, string strData, object objEx)
            : base(act, strData, objEx)
        {
        }
        override public void callBack(int act, string strData, object objEx)
        {
            Print.printString(TAG + "子类GameListener callBack act=" + (act) +
                ",strData=" + (strData) + ",objEx" + (objEx));

            // Both "确定" and "关闭" close the popup; other strings are logged and ignored.
            if ("确定".Equals((strData)) || "关闭".Equals((strData)))
            {

                EquipInforUI.GetInstance().Close();
            }
        }
    }


    #endregion
}
