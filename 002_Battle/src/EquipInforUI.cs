/*
 * Shows a pop-up listing one item's attributes, or two items side by side for comparison when a
 * second item is given. The static GetInstance builds the panel once, stores both items, then runs
 * UpdataRoleEquips (column choice and content), UpdataBtn (action button and alert) and
 * UpdataCloseBtn in that order. Common equipment is drawn by UpdataRoleComEquips and
 * UpdataRoleEq_Com, which record each column's five section roots in _obj_Ones and _obj_Twos so
 * that UpdataPos can line them up row by row. Gem and fashion items go through UpdataRoleGemEquip
 * and UpdataRoleEq_Gem instead. Clicks arrive through OnMyClick once the panel is registered with
 * TouchCenter, and Close unregisters it, hides the columns and destroys the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sdk;
using System.Collections;

/// <summary>
/// Implements TouchListener so that TouchCenter can route clicks and presses on the panel's buttons
/// to OnMyClick and OnMyPress.
/// </summary>
public class EquipInforUI : MonoBehaviour, TouchListener
{
    /// <summary>
    /// Component on _go_Main; Close clears it, and the parameterless GetInstance reads it again
    /// from _go_Main when needed.
    /// </summary>
    private static EquipInforUI _self;
    /// <summary>
    /// Listener passed to GetInstance. Its StrData picks the button style and label, and OnMyClick
    /// passes its Act, StrData and ObjEx to its callBack when the OK button is clicked.
    /// </summary>
    private GameListener gameListener_btn = null;
    //主面板
    private static GameObject _go_Main;
    //显示列表
    private GameObject _panel_List;
    //排列子面板
    private GameObject _grid;
    //装备面板（防具）
    private GameObject _tf_Role_Equip_Com;
    /// <summary>
    /// Clone of _tf_Role_Equip_Com, made under _grid the first time two common items are shown and
    /// reused as the right-hand column after that.
    /// </summary>
    private GameObject _tf_Role_Equip_Com2;

    private GameObject _tf_Role_Equip_Gem;
    /// <summary>
    /// Clone of _tf_Role_Equip_Gem, created and reused by UpdataRoleGemEquip the same way as
    /// _tf_Role_Equip_Com2.
    /// </summary>
    private GameObject _tf_Role_Equip_Gem2;

    //底部
    private GameObject _iBtn_Ok;
    private GameObject _lab_IBtn_Ok;
    /// <summary>
    /// Close-style button, shown instead of the OK button when the listener's StrData is the
    /// literal 关闭.
    /// </summary>
    private GameObject _iBtn_close;
    /// <summary>
    /// Separate close button whose visibility comes only from the isShowBtnClose argument, through
    /// UpdataCloseBtn.
    /// </summary>
    private GameObject _btn_Close;
    /// <summary>
    /// Section roots of the primary column (_obj_Ones) and the second column (_obj_Twos), ordered
    /// base, addition, recast, soul, inlay. UpdataRoleEq_Com fills them, and UpdataPos reads both
    /// arrays at the same index, so they must have equal length.
    /// </summary>
    private GameObject[] _obj_Ones, _obj_Twos;
    //物品属性在未穿和已穿属性的对齐

    private UIScrollBar _ScrollBar;

    /// <summary>
    /// Divider between the two columns; UpdataRoleEquips hides it, and it is shown again only when
    /// a second item is drawn.
    /// </summary>
    private GameObject _spr_SplitBar;
    private GameObject _spr_Alert;

    private GameObject _tf_Title;
    private GameObject _tf_TitleButton;               //按钮放到此节点上
    /// <summary>
    /// Tabs inside TF-TitleButton. They are visible only for style-3 common equipment when a second
    /// item exists and the role's last equipment slot is filled; OnMyClick switches the comparison
    /// target with them.
    /// </summary>
    private GameObject _btn_Left;
    private GameObject _btn_Right;

    //主角身上的第一个 已装备的
    private Equip _equip_NoInRole;
    /// <summary>
    /// Second item passed to GetInstance, which may be null. The left tab compares against it
    /// again.
    /// </summary>
    private Equip _equip_InRole;
    /// <summary>
    /// Column object that UpdataRoleComEquips last used for the second item; the left tab redraws
    /// the role's slot-3 equipment into it.
    /// </summary>
    private GameObject _rememberInRoleEquipParent = null;
    /// <summary>
    /// Key passed to UI_Teach.UIPanelDepthAdd when the panel is shown.
    /// </summary>
    private static string TAG = "EquipInforUI";

    /// <summary>
    /// Starts at 0. The left tab sets it to 1 and the right tab sets it to 2; nothing in this class
    /// resets it.
    /// </summary>
    public int _wearEquip = 0;

    /// <summary>
    /// Preconditions: parent must be non-null because its transform is read, both goods must be
    /// Equip or null (any other Goods subtype makes the cast throw), and listener_btn must be
    /// non-null with a non-null StrData.
    /// </summary>
    public static void GetInstance(GameObject parent, Vector3 v_pos, Goods goods_First, Goods goods_Second, bool isShowBtnClose, bool isShowRole, GameListener listener_btn)
    {
        if (_go_Main == null)
        {
            // The prefab is instantiated only when no panel exists, so repeated calls reuse and
            // refill the same panel while it lives.
            _go_Main = UIManager.MakeUI("UI/Prefabs/Panel-EquipInfor", GameRoot.root_AllUI);
        }
        _go_Main.SetActive(true);
        Vector3 v_3 = new Vector3(v_pos.x, v_pos.y, v_pos.z + parent.transform.localPosition.z);
        // Hides or shows the role display as requested; Close always turns it back on.
        Globals.uIRole.Show(isShowRole);
        _self = _go_Main.GetComponent<EquipInforUI>();
        // Both items are stored before UpdataBtn runs, because UpdataBtn reads
        // _self._equip_NoInRole to decide whether to show the alert.
        _self._equip_NoInRole = (Equip)goods_First;
        _self._equip_InRole = (Equip)goods_Second;
        // Registers the panel with TouchCenter and lays out one or two columns according to the
        // first item's type.
        _self.UpdataRoleEquips(goods_First, goods_Second);
        _self.UpdataBtn(listener_btn);
        _self.UpdataCloseBtn(isShowBtnClose);
        // Refreshes the NGUI panel once, after all the activation and position changes above.
        _go_Main.GetComponent<UIPanel>().Refresh();

        UI_Teach.UIPanelDepthAdd(TAG);
    }

    /// <summary>
    /// 更新关闭按钮显示
    /// </summary>
    /// <param name="isShow"></param>
    private void UpdataCloseBtn(bool isShow)
    {
        // Looked up on the first call and cached for later calls.
        if (_btn_Close == null)
        {
            _btn_Close = Tools.findObjInChild(_go_Main, "Btn-Close-EquipInfor");

        }
        _btn_Close.SetActive(isShow);
    }
    /// <summary>
    /// 更新按钮类型
    /// </summary>
    private void UpdataBtn(GameListener listener_btn)
    {
        // The close button and the alert sprite are looked up only in this block, so every later
        // use of _iBtn_close or _spr_Alert depends on this method having run at least once.
        if (_iBtn_Ok == null || _lab_IBtn_Ok == null)
        {
            _iBtn_Ok = Tools.findObjInChild(_go_Main, "IBtn-Ok-EquipInfor");
            _iBtn_close = _go_Main.transform.Find("IBtn-Close-EquipInfor").gameObject;
            _lab_IBtn_Ok = Tools.findObjInChild(_iBtn_Ok, "Label");
            _spr_Alert = this.gameObject.transform.Find("Spr-Alert").gameObject;
        }
        // Cleared first so that the close-style case leaves no stale label text on the hidden OK
        // button.
        _lab_IBtn_Ok.GetComponent<UILabel>().text = string.Empty;
        gameListener_btn = listener_btn;
        // The literal 关闭 is the sentinel for a close-only pop-up; any other text becomes the OK
        // button's label.
        if (gameListener_btn.StrData.Equals("关闭"))
        {
            _iBtn_close.SetActive(true);
            _iBtn_Ok.SetActive(false);
        }
        else
        {
            _iBtn_Ok.SetActive(true);
            _iBtn_close.SetActive(false);
            _lab_IBtn_Ok.GetComponent<UILabel>().text = gameListener_btn.StrData;
        }
        // The alert is hidden by default on every call and is turned on only by the gem check
        // below.
        _spr_Alert.SetActive(false);
        if (!gameListener_btn.StrData.Equals("关闭"))
        {

            // Example: the first item is a gem, IsInRole is true and no second item was passed, so
            // the alert is shown and neither button is shown. This path dereferences
            // _equip_NoInRole, so it must be non-null whenever StrData is not 关闭.
            if (_self._equip_NoInRole.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem)
            {
                if (_self._equip_NoInRole.IsInRole)
                {
                    if (_self._equip_InRole == null)
                    {
                        _spr_Alert.SetActive(true);
                        _iBtn_Ok.SetActive(false);
                        _iBtn_close.SetActive(false);
                    }
                }
            }

        }
    }

    /// <summary>
    /// Returns null when no panel exists. After Close has cleared _self, it reads the component
    /// again from _go_Main if that object still compares non-null.
    /// </summary>
    public static EquipInforUI GetInstance()
    {
        if (null != _go_Main)
        {
            if (_self == null)
            {
                _self = _go_Main.GetComponent<EquipInforUI>();
            }
        }
        return _self;
    }

    public bool OnMyClick(GameObject sender)
    {
        // Returning false while an HTTP request is awaiting its result reports the click as not
        // handled, so no button acts during that wait.
        if (GameData.httpSender.NetNeedWaitResult()) return false; //若网络处于等待状态，则不能进行点击

        if (sender == _btn_Close || sender == _iBtn_close)
        {
            Close();
            return true;
        }
        else if (sender == _iBtn_Ok)
        {
            // A click with no listener is still reported as handled, but nothing is done.
            if (gameListener_btn == null)
            {
                return true;
            }
            gameListener_btn.callBack(gameListener_btn.Act, gameListener_btn.StrData, gameListener_btn.ObjEx);
            return true;
        }
        else if (sender == _btn_Left)
        {
            // Left tab: moves the highlight, redraws the comparison against _equip_InRole, then
            // replaces the second column with the role's slot-3 equipment.
            UIManager.TopBotton(_btn_Left, true);
            UIManager.TopBotton(_btn_Right, false);
            UpdataRoleComEquips(_equip_NoInRole, _equip_InRole);

            // Overwrites the column that the previous line just filled from _equip_InRole. Slot 3
            // must hold an Equip_Com, because UpdataRoleEq_Com reads its fields directly.
            UpdataRoleEq_Com((Equip_Com)GameData.mainRole.Equips[3], _rememberInRoleEquipParent);
            // Realigns the rows because the redraw can change which rows and sections are visible.
            UpdataPos();
            _wearEquip = 1;
            return true;
        }
        else if (sender == _btn_Right)
        {
            UIManager.TopBotton(_btn_Right, true);
            UIManager.TopBotton(_btn_Left, false);
            // Right tab: compares the first item with the last element of the role's equipment
            // array, which must be an Equip_Com.
            UpdataRoleComEquips(_equip_NoInRole, (Equip_Com)GameData.mainRole.Equips[GameData.mainRole.Equips.Length - 1]);
            UpdataPos();
            _wearEquip = 2;
            return true;

        }
        return false;
    }

    /// <summary>
    /// Presses are never consumed by this panel.
    /// </summary>
    public bool OnMyPress(GameObject sender)
    {
        return false;
    }

    /// <summary>
    /// Reparents the shared panel under go_father at local position v_pos, with identity rotation
    /// and unit scale, and activates it.
    /// </summary>
    private static void SetPositionGL(GameObject go_father, Vector3 v_pos)
    {
        _go_Main.transform.parent = go_father.transform;
        _go_Main.transform.localPosition = v_pos;
        _go_Main.transform.localRotation = Quaternion.identity;
        _go_Main.transform.localScale = Vector3.one;
        _go_Main.SetActive(true);
    }

    public void Close()
    {
        // Matches the registerListener call in UpdataRoleEquips so TouchCenter stops routing
        // clicks to this instance.
        Sdk.TouchCenter.unRegisterListener(this);
        // Every column object that has been created is hidden before the panel is destroyed; the
        // two clones are children of _grid inside this panel.
        if (_tf_Role_Equip_Com != null)
        {
            _tf_Role_Equip_Com.SetActive(false);
        }
        if (_tf_Role_Equip_Com2 != null)
        {
            _tf_Role_Equip_Com2.SetActive(false);
        }
        if (_tf_Role_Equip_Gem != null)
        {
            _tf_Role_Equip_Gem.SetActive(false);
        }
        if (_tf_Role_Equip_Gem2 != null)
        {
            _tf_Role_Equip_Gem2.SetActive(false);
        }
        // Shows the role display again whatever isShowRole was when the panel opened.
        Globals.uIRole.Show(true);
        UIManager.DestroyUI(this.gameObject);
        // _go_Main is not cleared here; GetInstance's null check on it decides whether a new panel
        // is built.
        _self = null;
    }
    /// <summary>
    /// Lazily caches all lookups, resets the scroll position, and shows the gem template or the
    /// common template according to equip1's type, then schedules DoRefresh.
    /// </summary>
    public void UpdataRoleEquips(Goods equip1, Goods equip2)
    {
        // Registration happens before the null check, so the panel receives clicks even when
        // equip1 is null and nothing is drawn.
        Sdk.TouchCenter.registerListener(this);
        if (equip1 == null) { return; }

        if (_spr_SplitBar == null)
        {
            _spr_SplitBar = Tools.findObjInChild(this.gameObject, "Spr-SplitBar");
        }
        // Hidden here; UpdataRoleComEquips or UpdataRoleGemEquip turns it back on when a second
        // item is present.
        _spr_SplitBar.SetActive(false);

        if (_ScrollBar == null)
        {
            _ScrollBar = Tools.findObjInChild(this.gameObject, "Scroll Bar").GetComponent<UIScrollBar>();
        }
        // A value of 0 moves the scroll bar back to its start for each new item.
        _ScrollBar.value = 0;
        if (_panel_List == null)
        {
            _panel_List = Tools.findObjInChild(this.gameObject, "Panel-List");
        }
        if (_grid == null)
        {
            _grid = Tools.findObjInChild(_panel_List, "Grid");
        }

        if (_tf_Role_Equip_Com == null)
        {
            _tf_Role_Equip_Com = Tools.findObjInChild(_grid, "TF-Role-Equip-Com");

        }
        if (_tf_Role_Equip_Gem == null)
        {
            _tf_Role_Equip_Gem = Tools.findObjInChild(_grid, "TF-Role-Equip-Gem");
        }
        // The title and tab objects are looked up together; finding TF-Title is taken to mean the
        // other three are already cached.
        if (null == _tf_Title)
        {
            _tf_Title = this.gameObject.transform.Find("TF-Title").gameObject;

            _tf_TitleButton = this.gameObject.transform.Find("TF-TitleButton").gameObject;

            _btn_Left = _tf_TitleButton.transform.Find("Btn-Left").gameObject;
            _btn_Right = _tf_TitleButton.transform.Find("Btn-Right").gameObject;
        }

        // Every new display starts with the left tab highlighted.
        UIManager.TopBotton(_btn_Left, true);
        UIManager.TopBotton(_btn_Right, false);
        // Both templates are hidden first. A type other than Common, Gem or Fashion therefore
        // leaves both hidden and does not change the title or tab visibility.
        _tf_Role_Equip_Com.SetActive(false);
        _tf_Role_Equip_Gem.SetActive(false);
        if (equip1.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common)
        {
            _tf_Role_Equip_Com.SetActive(true);
            UpdataRoleComEquips(equip1, equip2);

            // Example: a style-3 common item compared with a second item while the role's last
            // slot is filled shows the left/right tabs; if any of those three conditions fails,
            // the plain title is shown.
            if (((Equip)equip1).GetSytle() == 3)
            {

                if (equip1 != null && equip2 != null && GameData.mainRole.Equips[GameData.mainRole.Equips.Length - 1] != null)
                {
                    _tf_TitleButton.SetActive(true);
                    _tf_Title.SetActive(false);
                }
                else
                {
                    _tf_Title.SetActive(true);
                    _tf_TitleButton.SetActive(false);
                }
            }
            else
            {
                _tf_Title.SetActive(true);
                _tf_TitleButton.SetActive(false);
            }



        }
        else if (equip1.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem)
        {
            _tf_Role_Equip_Gem.SetActive(true);
            UpdataRoleGemEquip(equip1, equip2);
            _tf_Title.SetActive(true);
            _tf_TitleButton.SetActive(false);

        }
        else if (equip1.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Fashion)
        {

            // Fashion items reuse the gem layout; UpdataRoleEq_Gem tells the two types apart.
            _tf_Role_Equip_Gem.SetActive(true);
            UpdataRoleGemEquip(equip1, equip2);
            _tf_Title.SetActive(true);
            _tf_TitleButton.SetActive(false);

        }
        // The coroutine is started by name, so the string must match the DoRefresh method.
        StartCoroutine("DoRefresh");
    }

    /// <summary>
    /// 执行刷新列表显示
    /// </summary>
    /// <returns></returns>
    IEnumerator DoRefresh()
    {
        // Waiting until the end of the frame lets the rows activated and moved this frame take
        // effect before UIScrollView.ResetPosition recalculates the scroll position.
        yield return new WaitForEndOfFrame();
        _panel_List.GetComponent<UIScrollView>().ResetPosition();
    }

    //更新已穿戴装备
    public void UpdataRoleComEquips(Goods equip_Com, Goods equip_Com_Two)
    {

        // With a second item, that item goes in the right column at x = 20 and the primary column
        // moves left to x = -156. With one item, the primary column sits alone at x = -60.
        if (equip_Com_Two != null)
        {
            _spr_SplitBar.SetActive(true);
            if (_tf_Role_Equip_Com2 == null)
            {
                // NGUITools.AddChild instantiates a copy of the template under _grid. The copy is
                // made only once and then redrawn on later calls.
                _tf_Role_Equip_Com2 = NGUITools.AddChild(_grid.gameObject, _tf_Role_Equip_Com);
            }
            _rememberInRoleEquipParent = _tf_Role_Equip_Com2;
            _tf_Role_Equip_Com2.SetActive(true);
            _tf_Role_Equip_Com2.transform.localPosition = new Vector3(20, _tf_Role_Equip_Com2.transform.localPosition.y, _tf_Role_Equip_Com2.transform.localPosition.z);
            // Drawing with a non-null parent stores the section roots in _obj_Twos.
            UpdataRoleEq_Com((Equip_Com)equip_Com_Two, _tf_Role_Equip_Com2);

            //已装备放左边
            _tf_Role_Equip_Com.SetActive(true);
            _tf_Role_Equip_Com.transform.localPosition = new Vector3(-156, _tf_Role_Equip_Com.transform.localPosition.y, _tf_Role_Equip_Com.transform.localPosition.z);
        }
        else
        {
            _tf_Role_Equip_Com.transform.localPosition = new Vector3(-60, _tf_Role_Equip_Com.transform.localPosition.y, _tf_Role_Equip_Com.transform.localPosition.z);
        }
        // The first item is always drawn into the primary column with a null parent, so its
        // section roots land in _obj_Ones.
        UpdataRoleEq_Com((Equip_Com)equip_Com, null);
        if (equip_Com_Two != null)
        {
            // Alignment runs only with two columns, after both draw calls above have filled
            // _obj_Ones and _obj_Twos.
            UpdataPos();
        }
    }
    //刷新装备（防具）属性
    private void UpdataRoleEq_Com(Equip_Com equip_Com, GameObject perent)
    {
        // equ_Str holds five sections in the order base, addition, recast, soul, inlay. Each row
        // is a string array whose element [0] goes to a name label and whose optional element [1]
        // goes to a value label.
        string[][][] equ_Str = Equip.GetEquipAttributeStrArr(equip_Com);
        //用于将所有第一行的属性取出来放入这里面  1.基础  2.额外属性  3.洗炼属性  4.附魂  5.镶嵌
        GameObject[] go_arr = new GameObject[5];

        //设置UI，传入的节点
        GameObject tf_parent = _tf_Role_Equip_Com;
        // Without a parent the primary template is drawn into; with one, the given column object
        // is.
        if (perent != null)
        {
            tf_parent = perent;
        }

        //0、公共（名称、图片和其他）部分
        GameObject tf_0 = Tools.findObjInChild(tf_parent, "TF-0-PubIconAndName");
        GameObject tex_icon = Tools.findObjInChild(tf_0, "Tex-Icon");
        GameObject lab_name = Tools.findObjInChild(tf_0, "Lab-Name");
        GameObject spr_bg = Tools.findObjInChild(tf_0, "Spr-HaveEquip");

        GameObject tf_1 = Tools.findObjInChild(tf_parent, "TF-1-Limit");
        GameObject tf_2 = Tools.findObjInChild(tf_parent, "TF-2-Profession");

        GameObject tf_3 = Tools.findObjInChild(tf_parent, "TF-3-Base");
        GameObject tf_4 = Tools.findObjInChild(tf_parent, "TF-4-Addition");
        GameObject tf_5 = Tools.findObjInChild(tf_parent, "TF-5-Recast");
        GameObject tf_6 = Tools.findObjInChild(tf_parent, "TF-6-Soul");
        GameObject tf_7 = Tools.findObjInChild(tf_parent, "TF-7-Inlay");

        // Example: StrengthenCurLv 5 appends "  +5" to the name; a level of zero or less appends
        // nothing.
        string stength = string.Empty;
        if (equip_Com.StrengthenCurLv > 0)
        {
            stength = "  +" + equip_Com.StrengthenCurLv;
        }

        lab_name.GetComponent<UILabel>().text = equip_Com.GoodsName + stength;
        tex_icon.GetComponent<UITexture>().mainTexture = equip_Com.GetTexOfEq();
        // The worn marker reflects IsInRole on the item being drawn.
        spr_bg.SetActive(equip_Com.IsInRole);

        // Each hidden row subtracts tf_move (20) from tf_move_total, and each later section is
        // placed at its base Y minus that total, so hidden rows pull the sections below them up by
        // 20 each.
        float tf_move = 20;
        float tf_move_total = 0;
        //1.等级限制
        if (GameData.mainRole.Lv >= equip_Com.NeedLv)
        {
            Tools.findObjInChild(tf_1, "Lab-Lv").GetComponent<UILabel>().text = equip_Com.NeedLv + "级";
        }
        else
        {
            // [ff0000] is NGUI colour markup that turns the level text red when the role's level
            // is below NeedLv.
            Tools.findObjInChild(tf_1, "Lab-Lv").GetComponent<UILabel>().text = "[ff0000]" + equip_Com.NeedLv + "级";
        }
        //2.职业限制
        byte[] professions = equip_Com.GetProfessions();
        // Up to three profession labels exist; labels past the end of the list are hidden.
        for (int i = 0; i < 3; i++)
        {
            GameObject lab_pro = Tools.findObjInChild(tf_2, "Lab-" + i);
            if (professions != null && i < professions.Length)
            {
                lab_pro.SetActive(true);

                // A profession code of 0 shows the literal 所有职业 instead of a series name.
                if (professions[i] == 0)
                {
                    lab_pro.GetComponent<UILabel>().text = "所有职业";
                }
                else
                {
                    // The match is tested against the whole list, so every label is coloured the
                    // same: normal if the role's Series appears anywhere in the list, red
                    // otherwise.
                    bool tf = false;
                    for (int j = 0; j < professions.Length; j++)
                    {
                        if (professions[j] == GameData.mainRole.Series)
                        {
                            tf = true;
                            break;
                        }
                    }
                    if (tf)
                    {
                        lab_pro.GetComponent<UILabel>().text = RoleBase.GetSeriesNameBySeries(professions[i]);
                    }
                    else
                    {
                        lab_pro.GetComponent<UILabel>().text = "[ff0000]" + RoleBase.GetSeriesNameBySeries(professions[i]);
                    }
                }
            }
            else
            {
                // Each absent profession label lifts every later section by 20.
                tf_move_total -= tf_move;
                lab_pro.SetActive(false);
            }
        }

        // Example: one profession hides two labels, so tf_move_total is -40 and the base section
        // sits at y = -187 + 40 = -147.
        tf_3.transform.localPosition = new Vector3(tf_3.transform.localPosition.x, -187 - tf_move_total, tf_3.transform.localPosition.z);
        string[][] base_Att = equ_Str[0];
        for (int i = 0; i < 3; i++)
        {
            GameObject lab_name_att = Tools.findObjInChild(tf_3, "Lab-Name-" + i);
            GameObject lab_value_att = Tools.findObjInChild(tf_3, "Lab-Value-" + i);
            if (base_Att != null && i < base_Att.Length)
            {
                lab_name_att.SetActive(true);
                lab_value_att.SetActive(true);
                if (base_Att[i] != null)
                {
                    // A row with only a name hides its value label; a row with two or more entries
                    // shows both.
                    if (base_Att[i].Length > 1)
                    {
                        lab_name_att.GetComponent<UILabel>().text = base_Att[i][0];
                        lab_value_att.GetComponent<UILabel>().text = base_Att[i][1];
                    }
                    else if (base_Att[i].Length > 0)
                    {
                        lab_name_att.GetComponent<UILabel>().text = base_Att[i][0];
                        lab_value_att.SetActive(false);
                    }
                }
            }
            else
            {
                tf_move_total -= tf_move;
                lab_name_att.SetActive(false);
                lab_value_att.SetActive(false);
            }
        }
        go_arr[0] = tf_3;

        // The addition section starts hidden and is shown as soon as any of its five row indexes
        // falls inside add_Att.
        tf_4.transform.localPosition = new Vector3(tf_4.transform.localPosition.x, -270 - tf_move_total, tf_4.transform.localPosition.z);
        tf_4.SetActive(false);

        string[][] add_Att = equ_Str[1];

        float Last5AttributeY = 0;
        for (int i = 0; i < 5; i++)
        {
            GameObject lab_name_att = Tools.findObjInChild(tf_4, "Lab-Name-" + i);
            GameObject lab_value_att = Tools.findObjInChild(tf_4, "Lab-Value-" + i);
            if (add_Att != null && i < add_Att.Length)
            {
                tf_4.SetActive(true);
                lab_name_att.SetActive(true);
                lab_value_att.SetActive(true);
                if (add_Att[i] != null)
                {
                    if (add_Att[i].Length > 1)
                    {
                        lab_name_att.GetComponent<UILabel>().text = add_Att[i][0];
                        lab_value_att.GetComponent<UILabel>().text = add_Att[i][1];
                    }
                    else if (add_Att[i].Length > 0)
                    {
                        lab_name_att.GetComponent<UILabel>().text = add_Att[i][0];
                        lab_value_att.SetActive(false);
                    }
                    Last5AttributeY = lab_name_att.transform.localPosition.y - 14;
                }
                else
                {
                    // Null rows in this section are hidden and shift later sections, like rows
                    // past the end of the array.
                    tf_move_total -= tf_move;
                    lab_name_att.SetActive(false);
                    lab_value_att.SetActive(false);
                }
            }
            else
            {
                tf_move_total -= tf_move;
                lab_name_att.SetActive(false);
                lab_value_att.SetActive(false);
            }
        }
        // A completely hidden section removes another 20 for its own header or gap, on top of its
        // hidden rows.
        if (!tf_4.activeSelf)
        {
            tf_move_total -= tf_move;
        }
        go_arr[1] = tf_4;


        // The recast section follows the same rules as the addition section, starting from base Y
        // -395.
        tf_5.transform.localPosition = new Vector3(tf_5.transform.localPosition.x, -395 - tf_move_total, tf_5.transform.localPosition.z);
        tf_5.SetActive(false);
        string[][] recast_Att = equ_Str[2];
        for (int i = 0; i < 5; i++)
        {
            GameObject lab_name_att = Tools.findObjInChild(tf_5, "Lab-Name-" + i);
            GameObject lab_value_att = Tools.findObjInChild(tf_5, "Lab-Value-" + i);
            if (recast_Att != null && i < recast_Att.Length)
            {
                tf_5.SetActive(true);
                lab_name_att.SetActive(true);
                lab_value_att.SetActive(true);
                if (recast_Att[i] != null)
                {
                    if (recast_Att[i].Length > 1)
                    {
                        lab_name_att.GetComponent<UILabel>().text = recast_Att[i][0];
                        lab_value_att.GetComponent<UILabel>().text = recast_Att[i][1];
                    }
                    else if (recast_Att[i].Length > 0)
                    {
                        lab_name_att.GetComponent<UILabel>().text = recast_Att[i][0];
                        lab_value_att.SetActive(false);
                    }
                }
                else
                {
                    tf_move_total -= tf_move;
                    lab_name_att.SetActive(false);
                    lab_value_att.SetActive(false);
                }
            }
            else
            {
                tf_move_total -= tf_move;
                lab_name_att.SetActive(false);
                lab_value_att.SetActive(false);
            }
        }
        if (!tf_5.activeSelf)
        {
            tf_move_total -= tf_move;
        }
        go_arr[2] = tf_5;

        tf_6.transform.localPosition = new Vector3(tf_6.transform.localPosition.x, -520 - tf_move_total, tf_6.transform.localPosition.z);
        tf_6.SetActive(false);
        string[][] soul_Att = equ_Str[3];

        GameObject lab_name_att1 = Tools.findObjInChild(tf_6, "Lab-Name-0");
        GameObject lab_value_att1 = Tools.findObjInChild(tf_6, "Lab-Value-0");
        // Only the first soul row is used; a non-null soul array must contain at least one
        // element.
        if (soul_Att != null && soul_Att[0] != null)
        {
            tf_6.SetActive(true);
            lab_name_att1.SetActive(true);
            if (soul_Att[0].Length > 1)
            {
                lab_value_att1.SetActive(true);
                lab_name_att1.GetComponent<UILabel>().text = soul_Att[0][0];
                lab_value_att1.GetComponent<UILabel>().text = soul_Att[0][1];
            }
            else if (soul_Att[0].Length > 0)
            {
                lab_name_att1.GetComponent<UILabel>().text = soul_Att[0][0];
                lab_value_att1.SetActive(false);
            }
        }
        else
        {
            // A missing soul row costs 20 here and another 20 below for the hidden section, 40 in
            // total.
            tf_move_total -= tf_move;
            lab_name_att1.SetActive(false);
            lab_value_att1.SetActive(false);
        }
        if (!tf_6.activeSelf)
        {
            tf_move_total -= tf_move;
        }
        go_arr[3] = tf_6;

        // The inlay section comes last, so its hidden rows do not change tf_move_total; nothing
        // below them needs to move.
        tf_7.transform.localPosition = new Vector3(tf_7.transform.localPosition.x, -565 - tf_move_total, tf_7.transform.localPosition.z);
        tf_7.SetActive(false);
        string[][] inlay_Att = equ_Str[4];
        for (int i = 0; i < 6; i++)
        {
            GameObject lab_name_att = Tools.findObjInChild(tf_7, "Lab-Name-" + i);
            GameObject lab_value_att = Tools.findObjInChild(tf_7, "Lab-Value-" + i);
            if (inlay_Att != null && i < inlay_Att.Length)
            {
                tf_7.SetActive(true);
                lab_name_att.SetActive(true);
                lab_value_att.SetActive(true);
                if (inlay_Att[i] != null)
                {
                    if (inlay_Att[i].Length > 1)
                    {
                        lab_name_att.GetComponent<UILabel>().text = inlay_Att[i][0];
                        lab_value_att.GetComponent<UILabel>().text = inlay_Att[i][1];
                    }
                    else if (inlay_Att[i].Length > 0)
                    {
                        lab_name_att.GetComponent<UILabel>().text = inlay_Att[i][0];
                        lab_value_att.SetActive(false);
                    }
                }
            }
            else
            {
                lab_name_att.SetActive(false);
                lab_value_att.SetActive(false);
            }
        }
        go_arr[4] = tf_7;

        // Which array receives the section roots depends only on whether a parent column was
        // passed in.
        if (perent != null)
        {
            _obj_Twos = go_arr;
        }
        else
        {
            _obj_Ones = go_arr;
        }
    }
    /// <summary>
    /// 对齐
    /// </summary>
    private void UpdataPos()
    {
        // Only _obj_Ones is null-checked; _obj_Twos must already be filled with the same length,
        // which UpdataRoleComEquips ensures before calling this.
        if (_obj_Ones != null)
        {
            for (int i = 0; i < _obj_Ones.Length; i++)
            {
                // If either column shows a section, both columns show it, so matching sections
                // line up even when one item lacks them.
                if (_obj_Ones[i].activeSelf || _obj_Twos[i].activeSelf)
                {
                    _obj_Ones[i].SetActive(true);
                    _obj_Twos[i].SetActive(true);
                }
                if (_obj_Ones[i].activeSelf && _obj_Twos[i].activeSelf)
                {
                    float y_one = _obj_Ones[i].transform.localPosition.y;
                    float y_two = _obj_Twos[i].transform.localPosition.y;
                    float pre_y_one = 0, pre_y_two = 0;
                    // For section 0 both previous bottoms stay 0, so it is simply placed at the
                    // lower of its two Y values.
                    if (i > 0)
                    {
                        int j = i - 1;
                        Transform ts1 = _obj_Ones[j].transform;
                        Transform ts2 = _obj_Twos[j].transform;
                        // The backward walk stops at section 0 at the latest, because
                        // UpdataRoleEq_Com never hides the base section.
                        while (!ts1.gameObject.activeSelf)
                        {
                            j--;
                            ts1 = _obj_Ones[j].transform;
                            ts2 = _obj_Twos[j].transform;
                        }

                        pre_y_one = ts1.localPosition.y;
                        pre_y_two = ts2.localPosition.y;

                        // Finds the lowest active child Y in each previous section. If child 0 is
                        // inactive, the search starts from 0, so the result is at most 0.
                        float y_one_child = 0;
                        float y_two_cihld = 0;
                        for (int k = 0; k < ts1.childCount; k++)
                        {
                            Transform tf_child = ts1.GetChild(k);
                            if (tf_child.gameObject.activeSelf)
                            {
                                if (k == 0 || y_one_child > tf_child.localPosition.y)
                                {
                                    y_one_child = tf_child.localPosition.y;
                                }
                            }
                        }
                        for (int k = 0; k < ts2.childCount; k++)
                        {
                            Transform tf_child = ts2.GetChild(k);
                            if (tf_child.gameObject.activeSelf)
                            {
                                if (k == 0 || y_two_cihld > tf_child.localPosition.y)
                                {
                                    y_two_cihld = tf_child.localPosition.y;
                                }
                            }
                        }
                        // Each previous section's bottom edge is its Y plus its lowest child
                        // offset, minus a 20 gap.
                        pre_y_one += (y_one_child - 20);
                        pre_y_two += (y_two_cihld - 20);
                    }

                    // Starting from the lower Y, the row steps down by 20 until it is at or below
                    // both previous bottoms. Example: y_one -200, y_two -180, pre_y_one -190,
                    // pre_y_two -215 gives one step to -220, and both sections are placed there.
                    if (y_one < y_two)
                    {
                        while (pre_y_two < y_one || pre_y_one < y_one)
                        {
                            y_one -= 20;
                        }
                        _obj_Ones[i].transform.localPosition = new Vector3(_obj_Ones[i].transform.localPosition.x, y_one, _obj_Ones[i].transform.localPosition.z);
                        _obj_Twos[i].transform.localPosition = new Vector3(_obj_Twos[i].transform.localPosition.x, y_one, _obj_Twos[i].transform.localPosition.z);
                    }
                    else
                    {
                        // Same stepping, starting from y_two when it is the lower or equal value.
                        while (pre_y_one < y_two || pre_y_two < y_two)
                        {
                            y_two -= 20;
                        }
                        _obj_Ones[i].transform.localPosition = new Vector3(_obj_Ones[i].transform.localPosition.x, y_two, _obj_Ones[i].transform.localPosition.z);
                        _obj_Twos[i].transform.localPosition = new Vector3(_obj_Twos[i].transform.localPosition.x, y_two, _obj_Twos[i].transform.localPosition.z);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 更新已穿戴装备宝石
    /// </summary>
    public void UpdataRoleGemEquip(Goods equip_Gem, Goods equip_Gem_Two)
    {

        // Same two-column scheme as the common layout, but the primary column goes to x = -140. No
        // row alignment is done for gems or fashion items.
        if (equip_Gem_Two != null)
        {
            _spr_SplitBar.SetActive(true);
            if (_tf_Role_Equip_Gem2 == null)
            {
                _tf_Role_Equip_Gem2 = NGUITools.AddChild(_grid.gameObject, _tf_Role_Equip_Gem);
            }

            _tf_Role_Equip_Gem2.SetActive(true);
            // The clone takes its Y from the template rather than from its own position.
            _tf_Role_Equip_Gem2.transform.localPosition = new Vector3(20, _tf_Role_Equip_Gem.transform.localPosition.y, _tf_Role_Equip_Gem2.transform.localPosition.z);
            UpdataRoleEq_Gem((Equip)equip_Gem_Two, _tf_Role_Equip_Gem2);
            //已装备放左边
            _tf_Role_Equip_Gem.SetActive(true);
            _tf_Role_Equip_Gem.transform.localPosition = new Vector3(-140, _tf_Role_Equip_Gem.transform.localPosition.y, _tf_Role_Equip_Gem.transform.localPosition.z);
        }
        else
        {
            _tf_Role_Equip_Gem.transform.localPosition = new Vector3(-60, _tf_Role_Equip_Gem.transform.localPosition.y, _tf_Role_Equip_Gem.transform.localPosition.z);
        }
        // The first item is always drawn into the primary gem column.
        UpdataRoleEq_Gem((Equip)equip_Gem, null);
    }

    /// <summary>
    /// 更新已装备的宝石属性或者时装属性
    /// </summary>
    /// <param name="equip"></param>
    private void UpdataRoleEq_Gem(Equip equip, GameObject perent)
    {
        // The gem row set is read from index Equip._equipGem and replaced by the
        // Equip._equipFashion rows for fashion items.
        string[][][] equ_Str = Equip.GetEquipAttributeStrArr(equip);
        GameObject tf_parent = _tf_Role_Equip_Gem;
        if (perent != null)
        {
            tf_parent = perent;
        }
        GameObject tf_0 = Tools.findObjInChild(tf_parent, "TF-0-PubIconAndName");
        GameObject tex_icon = Tools.findObjInChild(tf_0, "Tex-Icon");
        GameObject lab_name = Tools.findObjInChild(tf_0, "Lab-Name");

        GameObject lab_Durability = Tools.findObjInChild(tf_0, "Lab-Durability");
        GameObject lab_DurabilityValue = Tools.findObjInChild(tf_0, "Lab-DurabilityValue");

        GameObject spr_bg = Tools.findObjInChild(tf_0, "Spr-HaveEquip");

        GameObject tf_1 = Tools.findObjInChild(tf_parent, "TF-1");

        lab_name.GetComponent<UILabel>().text = equip.GoodsName;
        tex_icon.GetComponent<UITexture>().mainTexture = equip.GetTexOfEq();
        spr_bg.SetActive(equip.IsInRole);
        string[][] gem_Att = equ_Str[Equip._equipGem];
        if (equip.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem)
        {
            lab_Durability.GetComponent<UILabel>().text = "耐久度";
            // Gems show their current and maximum durability as "cur/max".
            lab_DurabilityValue.GetComponent<UILabel>().text = ((Equip_Gem)equip).DurabilityCur + "/" + ((Equip_Gem)equip).DurabilityMax;
        }
        else if (equip.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Fashion)
        {
            lab_Durability.GetComponent<UILabel>().text = "有效期";
            // The remaining time is in milliseconds. Example: 3,720,000 ms gives 1 whole hour and
            // 62 % 60 = 2 minutes, shown as 1小时2分; 90,061,000 ms gives 25 hours, so day is 1 and
            // only 1天 is shown.
            long longTime = ((Equip_Fashion)equip).Long_validity - GameData.GetServerTime();
            int day = (int)(longTime / 1000 / 60 / 60) / 24;
            int hour = (int)(longTime / 1000 / 60 / 60) % 24;
            int Minute = (int)(longTime / 1000 / 60) % 60;
            int second = (int)(longTime / 1000) % 60;
            string str = string.Empty;
            // The most significant nonzero unit wins. Days show alone; hours also show minutes;
            // minutes show alone; only seconds left shows 即将过期.
            if (day > 0)
            {
                str = day + "天";
            }
            else
            {
                if (hour > 0)
                {
                    str = hour + "小时" + Minute + "分";
                }
                else
                {
                    if (Minute > 0)
                    {
                        str = Minute + "分";
                    }
                    else
                    {
                        if (second > 0)
                        {
                            str = "即将过期";
                        }
                        else
                        {
                            // A remainder below one second, or a negative remainder, truncates to
                            // 0 or less in every unit and shows 已过期.
                            str = "已过期";
                        }
                    }
                }
            }
            lab_DurabilityValue.GetComponent<UILabel>().text = str;
            gem_Att = equ_Str[Equip._equipFashion];
        }
        // With no attribute rows the two labels keep whatever they showed before.
        if (gem_Att != null)
        {
            // Two attribute rows are available; rows past the end of the array or null rows are
            // hidden.
            for (int i = 0; i < 2; i++)
            {
                GameObject lab_name_att = Tools.findObjInChild(tf_1, "Lab-Name-" + i);
                GameObject lab_value_att = Tools.findObjInChild(tf_1, "Lab-Value-" + i);
                if (i < gem_Att.Length)
                {
                    if (gem_Att[i] != null)
                    {
                        lab_name_att.SetActive(true);
                        lab_value_att.SetActive(true);
                        if (gem_Att[i].Length > 1)
                        {
                            lab_name_att.GetComponent<UILabel>().text = gem_Att[i][0];
                            lab_value_att.GetComponent<UILabel>().text = gem_Att[i][1];
                        }
                        else if (gem_Att[i].Length > 0)
                        {
                            lab_name_att.GetComponent<UILabel>().text = gem_Att[i][0];
                            lab_value_att.SetActive(false);
                        }
                    }
                    else
                    {
                        lab_name_att.SetActive(false);
                        lab_value_att.SetActive(false);
                    }
                }
                else
                {
                    lab_name_att.SetActive(false);
                    lab_value_att.SetActive(false);
                }
            }
        }
    }
}
