/*
 * Runs the main role's equipment screen: the worn slots, a paged 12-cell grid of worn and bag
 * equipment, the attribute labels and a role model. Clicking a filled cell records the item and a
 * State in _clickEquip and _state, then opens EquipInforUI with a MyGameListener. That listener
 * calls DisEquip, which checks the item and either sends the wear/replace (1452) or take-off
 * (1453) request, or first asks for a binding confirmation. The network callBack then applies the
 * change to mainRole.Equips, _bagGoods and _equips and redraws, so _clickEquip and _state must
 * stay unchanged while a request is pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sdk;

public class ProEquipUI : UI, NetListener, NetListenerEx,TouchListener
{
    #region

    private static string TAG = "ProEquipUI ";
    private static ProEquipUI _self;
    /// <summary>
    /// Set when a cell is clicked and read again by DisEquip, MyGameListener and the reply in
    /// callBack. OnMyClick ignores input while a reply is awaited, so this still names the item the
    /// request was sent for.
    /// </summary>
    private Equip _clickEquip;
    /// <summary>
    /// One-based number of the page shown in the 12-cell grid.
    /// </summary>
    private int _indexPage = 1;
    private int _pageMax = 1;
    private GameObject[] _equips_Obj;
    /// <summary>
    /// Holds worn items first, in slot order, then equipment from the bag. Cell i on page p shows
    /// entry i + (p - 1) * 12.
    /// </summary>
    private List<Equip> _equips;
    private State _state;

    private GameObject _tf_LeftMiddle;
    private GameObject _clone;
    private GameObject _tf_RightEquip;
    private GameObject _tf_lab_RightPage;

    private GameObject _tf_RoleHPMP;

    private GameObject _btn_Close;
    private GameObject _btn_Skill;
    private GameObject _btn_Equip;
    private GameObject _btn_Info;

    /// <summary>
    /// Each value doubles as the integer act carried by MyGameListener and is cast back with
    /// (State)act. MyGameListener's test act == 1 depends on State_On being 1.
    /// </summary>
    private enum State
    {
        State_On = 1,
        State_Off = 2,
        State_OnOff = 3
    }

    #endregion

    private UIRole uIRole;

    #region

    /// <summary>
    /// No component is added here, so a new panel relies on the prefab's own ProEquipUI, whose
    /// Awake sets _self. Reopening only calls ShowUI, which refreshes the attributes and page label
    /// but not the grid.
    /// </summary>
    public static UI OpenUI(int id, UI preUI = null, object objEx = null)
    {

        if (null == _self || null== _self.gameObject)
        {
            GameObject go = UIManager.MakeUI("UI/Prefabs/Panel-ProEquip", GameRoot.root_AllUI);
            go.name = "Panel-ProEquip";
        }
        else _self.ShowUI();
        UI_Teach.UIPanelDepthAdd(ProEquipUI.TAG);
        UIManager.UISet(id, _self, preUI);
        return _self;
    }

    public override void ShowUI() 
    {
        _self.UpdataLeftBottomAttri();
        _self.UpdataRightBottom();
        base.ShowUI();
        HideOtherUI();
    }

    public static ProEquipUI GetInstance()
    {
        return _self;
    }

    public override void DestroyUI()
    {
        // CloseUI also destroys PropUI and RoleSkillUI before this, while HideOtherUI only hides
        // those panels.
        if (BagUI.GetInstance()) BagUI.GetInstance().DestroyUI();
        base.DestroyUI();
        _self = null;
    }

    private void CloseUI()
    {
        if (PropUI.GetInstance()) PropUI.GetInstance().DestroyUI();
        if (RoleSkillUI.GetInstance()) RoleSkillUI.GetInstance().DestroyUI();
        this.DestroyUI();
    }

    void Awake()
    {
        _self = this;
        TouchCenter.registerListener(this);


        Transform tf = this.gameObject.transform.Find("TF-RightBottom");
        _tf_lab_RightPage = tf.Find("Lab-Page").gameObject;
        _tf_RightEquip = this.gameObject.transform.Find("TF-RightEquip").gameObject;
        _clone = this.gameObject.transform.Find("Clone").gameObject;
        _tf_LeftMiddle = this.gameObject.transform.Find("TF-LeftMiddle").gameObject;
        Transform tmp = this.gameObject.transform.Find("TF-TopButton");
        _btn_Close = tmp.Find("Btn-Close").gameObject;
        _btn_Info = tmp.Find("Btn-Info").gameObject;
        _btn_Equip = tmp.Find("Btn-Equip").gameObject;
        _btn_Skill= tmp.Find("Btn-Skill").gameObject;

        uIRole = this.gameObject.transform.Find("UI-Role").GetComponent<UIRole>();

    }

    void Start()
    {
        GameObject roleGO = uIRole.SetUIRole(GameData.mainRole.Body, new Vector3(-177, -20, 0), true, 100, 150);
        roleGO.transform.localScale = new Vector3(100, 100, 100);
        uIRole.SetTouchZone(-177, 80, 150, 200);

        //根据装备更新右侧格子信息
        float posx = -126f, posy = 150f;
        // The 12 cells form 4 columns and 3 rows. x runs -126, -41, 44, 129, and after every
        // fourth cell (i % 4 == 3) x resets and y drops by 115: 150, 35, -80. Cells are named
        // TF-Bag-i, which OnMyClick parses back into a grid index.
        _equips_Obj = new GameObject[12];
        for (int i = 0, len = _equips_Obj.Length; i < len; i++)
        {
            GameObject tmp = NGUITools.AddChild(_tf_RightEquip, _clone);
            Transform tf = tmp.transform;
            tf.localPosition = new Vector3(posx, posy, tf.localPosition.z);
            tmp.name = "TF-Bag-" + i;
            tf.Find("Spr-HaveEquip").gameObject.SetActive(false);
            tf.Find("Tex-Icon").gameObject.SetActive(false);
            tf.Find("Lab-Name").gameObject.SetActive(false);
            tf.Find("Lab-Lv").gameObject.SetActive(false);
            _equips_Obj[i] = tmp;
            if (i % 4 == 3)
            {
                posx = -126;
                posy -= 115f;
            }
            else posx += 85f;
        }
        _clone.SetActive(false);

        // Worn items are added first, so _equips begins with them. callBack's reordering keeps
        // that split between worn and bag items.
        _equips = new List<Equip>();
        for (int i = 0; i < GameData.mainRole.Equips.Length; i++)
        {
            if (null != GameData.mainRole.Equips[i]) _equips.Add(GameData.mainRole.Equips[i]);
        }
        if (GameData.mainRole._bagGoods != null)
            for (int i = 0; i < GameData.mainRole._bagGoods.Length; i++)
            {
                if (GameData.mainRole._bagGoods[i]._isInBag)
                {
                    if (GameData.mainRole._bagGoods[i].GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common
                        || GameData.mainRole._bagGoods[i].GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem
                        || GameData.mainRole._bagGoods[i].GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Fashion)
                    {
                        _equips.Add((Equip)GameData.mainRole._bagGoods[i]);
                    }
                }
            }
        // Rounds up: 25 items give 25 / 12 + 1 = 3 pages, and 24 give exactly 2. An empty list
        // gives 0, so the label reads 1/0 and the page buttons only alert.
        _pageMax = _equips.Count % 12 == 0 ? _equips.Count / 12 : _equips.Count / 12 + 1;

        //更新情况
       StartCoroutine("DoRefresh");
    }

    IEnumerator DoRefresh()
    {
        // The first fill of all sections waits until the current frame has ended.
        yield return new WaitForEndOfFrame();
        UpdataLeftBottomAttri();
        UpdataRightBottom();
        UpdataPageEquips();
        UpdataLeftMiddle();
        HideOtherUI();
    }

    private void HideOtherUI()
    {
        if (null != PropUI.GetInstance()) PropUI.GetInstance().HideUI();
        if (null != BagUI.GetInstance()) BagUI.GetInstance().HideUI();
        if (null != RoleSkillUI.GetInstance()) RoleSkillUI.GetInstance().HideUI();
    }

    private void UpdataLeftMiddle()
    {
        // Expects one child TF-Role-i under TF-LeftMiddle for each entry of Equips. The bind
        // sprite shows on every filled slot, matching callBack setting Binding to 1 on anything
        // worn.
        for (int i = 0; i < GameData.mainRole.Equips.Length; i++)
        {
            Transform tf = _tf_LeftMiddle.transform.Find("TF-Role-" + i);
            GameObject equipObj = tf.Find("Tex-Icon").gameObject;
            GameObject emptylabel = tf.Find("Label").gameObject;
            GameObject bindObj = tf.Find("Spr-Bind").gameObject;
            if (null != GameData.mainRole.Equips[i])
            {
                equipObj.SetActive(true);
                equipObj.GetComponent<UITexture>().mainTexture = GameData.mainRole.Equips[i].GetTexOfEq();
                emptylabel.SetActive(false);
                bindObj.SetActive(true);
            }
            else
            {
                equipObj.SetActive(false);
                emptylabel.SetActive(true);
                bindObj.SetActive(false);
            }
        }
    }

    private void UpdataPageEquips()
    {
        for (int i = 0; i < _equips_Obj.Length; i++)
        {
            // On page 2, cell 3 shows entry 3 + 1 * 12 = 15. Indexes past the list's end blank the
            // cell.
            int index = i + (_indexPage - 1) * _equips_Obj.Length;
            Transform tf = _equips_Obj[i].transform;
            GameObject isInBag = tf.Find("Spr-HaveEquip").gameObject;
            GameObject tex_IconObj = tf.Find("Tex-Icon").gameObject;
            GameObject lab_NameObj = tf.Find("Lab-Name").gameObject;
            GameObject lab_LvObj = tf.Find("Lab-Lv").gameObject;
            GameObject bindObj = tf.Find("Spr-Bind").gameObject;
            if (index < _equips.Count && index >= 0)
            {
                tex_IconObj.SetActive(true);
                if (true == _equips[index].IsInRole) isInBag.SetActive(true);
                else isInBag.SetActive(false);
                tex_IconObj.GetComponent<UITexture>().mainTexture = _equips[index].GetTexOfEq();
                lab_NameObj.SetActive(true);
                lab_NameObj.GetComponent<UILabel>().text = _equips[index].GoodsName;
                if (_equips[index].GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common)
                {
                    lab_LvObj.SetActive(true);
                    // Only common equipment shows a level label. It stays blank at strengthen
                    // level 0 or below, and reads +3 at level 3.
                    if (((Equip_Com)_equips[index]).StrengthenCurLv <= 0)
                        lab_LvObj.GetComponent<UILabel>().text = "";
                    else lab_LvObj.GetComponent<UILabel>().text = "+" + ((Equip_Com)_equips[index]).StrengthenCurLv;
                }
                else lab_LvObj.SetActive(false);
                bindObj.SetActive((_equips[index].Binding == 1) ? true : false);
            }
            else
            {
                isInBag.SetActive(false);
                tex_IconObj.SetActive(false);
                lab_NameObj.SetActive(false);
                lab_LvObj.SetActive(false);
                bindObj.SetActive(false);
            }
        }
    }

    private void UpdataRightBottom()
    {
        _tf_lab_RightPage.GetComponent<UILabel>().text = _indexPage + "/" + _pageMax;
    }

    private void UpdataLeftBottomAttri()
    {
        _tf_RoleHPMP = this.gameObject.transform.Find("TF-RoleHPMP").gameObject;
        _tf_RoleHPMP.transform.Find("Label-RoleHp").gameObject.GetComponent<UILabel>().text = "HP上限  " + GameData.mainRole.GetMaxHp();
        _tf_RoleHPMP.transform.Find("Label-RoleMp").gameObject.GetComponent<UILabel>().text = "MP上限  " + GameData.mainRole.GetMaxMp();
        this.gameObject.transform.Find("Lab-RoleNameAndLv").gameObject.GetComponent<UILabel>().text = GameData.mainRole.Name + "  LV." + GameData.mainRole.Lv;

        GameObject tmp = this.gameObject.transform.Find("TF-RoleAttribute").gameObject;
        // Eight attributes, ids 2 to 9, fill two groups of four. Id 7 gives group (7 - 2) / 4 = 1
        // and cell (7 - 2) % 4 = 1, so ObjTag-1/Obj-1. The same id picks both the name from
        // _baseNameArr and the value.
        for (int i = 2; i < 10; i++)
        {
            int index = (i - 2) / 4;
            GameObject tmpTagObj = tmp.transform.Find("ObjTag-" + index).gameObject;
            GameObject tmpObjVal = tmpTagObj.transform.Find("Obj-" + ((i - 2) % 4)).gameObject;
            if (null != tmpObjVal)
            {
                Tools.findObjInChildAll(tmpObjVal, "Lab-Name").GetComponent<UILabel>().text = GameTools._baseNameArr[i];
                Tools.findObjInChildAll(tmpObjVal, "Lab-Cnt").GetComponent<UILabel>().text = GameData.mainRole.GetAttributeValue(
                    GameTools.First_T.First_T_Add_roleBaseAttri, (byte)i, false) + string.Empty;
            }
        }
    }

    private void SelectEquipSecondUI()
    {
        // An item's style is its slot index. Style 3 can also use the last slot of Equips: if that
        // last slot is empty, equipCache becomes null and the click leads to a plain wear.
        // DisEquip then moves a filled slot 3 to the last index.
        int style = _clickEquip.GetSytle();
        Equip equipCache = GameData.mainRole.Equips[style];
        if (style == 3 && GameData.mainRole.Equips[GameData.mainRole.Equips.Length - 1] == null)
        {
            equipCache = GameData.mainRole.Equips[GameData.mainRole.Equips.Length - 1];
        }
        // Picks the action: worn items offer take-off, a filled target slot offers replace with
        // both items compared, otherwise plain wear. The State goes both into _state and into the
        // listener.
        if (_clickEquip.IsInRole)
        {
            _state = State.State_Off;
            EquipInforUI.GetInstance(this.gameObject, new Vector3(0, 0, -5), _clickEquip, null, true, false, new MyGameListener((int)State.State_Off, "脱下"));
        }else
            if (equipCache != null)
            {
                _state = State.State_OnOff;
                EquipInforUI.GetInstance(this.gameObject, new Vector3(0, 0, -5), _clickEquip, equipCache, true, false, new MyGameListener((int)State.State_OnOff, "替换"));
            }
            else
            {
                _state = State.State_On;
                EquipInforUI.GetInstance(this.gameObject, new Vector3(0, 0, -5), _clickEquip, null, true, false, new MyGameListener((int)State.State_On, "穿戴"));
            }
    }

    public bool OnMyClick(GameObject sender)
    {
        // Returns false, ignoring the click, while a request awaits its reply.
        if (GameData.httpSender.NetNeedWaitResult()) return false;
        if (sender == _btn_Close)
        {
            CloseUI();
            return true;
        }
        if (sender.name.Equals("Btn-BPleft"))
        {
            // Paging wraps around. With 3 pages, left from page 1 goes to 3 and right from page 3
            // goes to 1.
            if (_pageMax <= 1) { UI_Alert.ShowAlert("只有一页"); return true; }
            _indexPage--;
            if (_indexPage <= 0) _indexPage = _pageMax;
            UpdataPageEquips();
            UpdataRightBottom();
            return true;
        }
        if (sender.name.Equals("Btn-BPRight"))
        {
            if (_pageMax <= 1) { UI_Alert.ShowAlert("只有一页"); return true; }
            _indexPage++;
            if (_indexPage > _pageMax) _indexPage = 1;
            UpdataPageEquips();
            UpdataRightBottom();
            return true;
        }
        if (sender.name.StartsWith("TF-Role-"))
        {
            // Clicks on empty cells are swallowed. The number after the last '-' is the index, so
            // TF-Role-4 selects Equips[4].
            if (!Tools.findObjInChild(sender, "Tex-Icon").activeSelf) return true;
            int sChar = sender.name.LastIndexOf("-");
            if (sChar >= 0)
            {
                int start = sChar + 1;
                int index = Tools.str2int(sender.name.Substring(start, sender.name.Length - start));
                _clickEquip = GameData.mainRole.Equips[index];
                SelectEquipSecondUI();
            }
            return true;
        }
        if (sender.name.StartsWith("TF-Bag-"))
        {
            if (!Tools.findObjInChild(sender, "Tex-Icon").activeSelf) return true;
            int sChar = sender.name.LastIndexOf("-");
            if (sChar >= 0)
            {
                int start = sChar + 1;
                int index = Tools.str2int(sender.name.Substring(start, sender.name.Length - start));
                // The parsed cell number is offset by the page. TF-Bag-5 on page 2 selects
                // _equips[5 + 12] = _equips[17].
                _clickEquip = _equips[index + (_indexPage - 1) * _equips_Obj.Length];
                SelectEquipSecondUI();
            }
            return true;
        }
        if (sender == _btn_Info)
        {
            UIManager.OpenUI(101,null,null,true);
            return true;
        }
        if(sender == _btn_Skill)
        {
            UIManager.OpenUI(103, null, null, true);
            return true;
        }
        return false;
    }

    public bool OnMyPress(GameObject sender)
    {
        return false;
    }

    #endregion

    #region

    private void SendWearOrReplaceClothe(int equipId, int pos)
    {
        #region 拼包

        // Packet layout: short act, long server time, UTF session id (empty when there is none),
        // int equip id, int slot.
        short act = 1452;
        DataOutputStream outStream = new DataOutputStream();
        outStream.writeShort(act);
        outStream.writeLong(GameData.GetServerTime());
        outStream.writeUTF(GameData.sessionId == null ? string.Empty : GameData.sessionId);
        outStream.writeInt(equipId);
        outStream.writeInt(pos);
        string debug = "发送穿装备或替换装备请求==>装备id" + equipId + "==>位置int_pos:" + pos;

        #endregion
        
        Print.printString(ProEquipUI.TAG + "SendWearOrReplaceClothe" + debug);
        // This object is passed as the listener for the reply.
        GameData.httpSender.send(act, outStream.toByteArray(), this, debug, null, true, 4000);

    }

    private void SendGetOffClothe(int pos)
    {
        #region 拼包

        // Same layout as the wear request, minus the equip id: only the slot is written.
        short act = 1453;
        DataOutputStream outStream = new DataOutputStream();
        outStream.writeShort(act);
        outStream.writeLong(GameData.GetServerTime());
        outStream.writeUTF(GameData.sessionId == null ? string.Empty : GameData.sessionId);
        outStream.writeInt(pos);
        string debug = " 发送脱下装备请求==>位置pos:" + pos;

        #endregion
        Print.printString(ProEquipUI.TAG + "-->SendWearOrReplaceClothe()" + debug);
        GameData.httpSender.send(act, outStream.toByteArray(), this, debug, null, true, 4000);

    }

    public void callBack(int act, int result, string strData)
    {

    }

    /// <summary>
    /// For acts 1452 and 1453 the branch follows _state, set at click time, not act. Each branch
    /// keeps _equips' count unchanged, so _pageMax and the page label stay valid.
    /// </summary>
    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
    {
        try
        {
            Print.printString(ProEquipUI.TAG + "联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);
            if (result == 0)
            {
                if (act == 1452 || act == 1453)
                {
                    #region

                    if (_state == State.State_On)
                    {
                        #region

                        TaskManager.GetInstance().UpdateTaskArr_Progress(GameData.mainRole,Task.TYPE_FinishCond.Type_PutOnEquip,_clickEquip);
                        GameData.mainRole._bagGoods = Goods.RemoveOneFromArr(GameData.mainRole._bagGoods, _clickEquip);
                        // Repeats the slot rule used in the request: a style-3 item goes to the
                        // last slot when slot 3 is already filled.
                        int index = _clickEquip.GetSytle();
                        if (index == 3 && GameData.mainRole.Equips[index] != null)
                        {
                            index = GameData.mainRole.Equips.Length - 1;
                        }
                        GameData.mainRole.Equips[index] = _clickEquip;
                        _clickEquip.IsInRole = true;
                        _clickEquip.Binding = 1;
                        // Moves the item to the front of the bag section. With [A, B, C, D] where
                        // A and B are worn, wearing D removes it, finds C at 2 and gives [A, B, D,
                        // C]. If no unworn item remains, idex stays 0 and the item goes to the
                        // front.
                        if (_equips.Count > 0)
                        {
                            _equips.Remove(_clickEquip);
                            int idex = 0;
                            for (int i = 0; i < _equips.Count; i++)
                            {
                                if (!_equips[i].IsInRole)
                                {
                                    idex = i;
                                    break;
                                }
                            }
                            _equips.Insert(idex, _clickEquip);
                        }
                        #endregion
                    }
                    else if (_state == State.State_Off)
                    {
                        #region

                        // Searches for the slot by Id, because a style-3 item may sit in the last
                        // slot rather than slot 3.
                        int index = -1;
                        for (int i = 0; i < GameData.mainRole.Equips.Length; i++)
                        {
                            if(null != GameData.mainRole.Equips[i]
                                && GameData.mainRole.Equips[i].Id == _clickEquip.Id){
                                index = i;
                                break;
                            }
                        }
                        GameData.mainRole.Equips[index] = null;
                        _clickEquip.IsInRole = false;
                        GameData.mainRole._bagGoods = Goods.AddGoodsToArr(GameData.mainRole._bagGoods,_clickEquip);
                        // The same reordering puts the removed item first among bag items. With A
                        // and B worn in [A, B, C], taking off B gives [A, B, C], since B is
                        // inserted before C at index 1.
                        if (_equips.Count > 0)
                        {
                            _equips.Remove(_clickEquip);
                            int idex = 0;
                            for (int i = 0; i < _equips.Count; i++)
                            {
                                if (!_equips[i].IsInRole)
                                {
                                    idex = i;
                                    break;
                                }
                            }
                            _equips.Insert(idex, _clickEquip);
                        }
                       
                        #endregion
                    }
                    else if (_state == State.State_OnOff)
                    {
                        #region

                        TaskManager.GetInstance().UpdateTaskArr_Progress(
                            GameData.mainRole,
                            Task.TYPE_FinishCond.Type_PutOnEquip,
                            _clickEquip);
                        // The last slot is used only when slot 3 and the last slot are both filled
                        // and EquipInforUI reports _wearEquip == 2. This matches the choice made
                        // in DisEquip and MyGameListener.
                        int index = _clickEquip.GetSytle();
                        if (GameData.mainRole.Equips[3] != null && GameData.mainRole.Equips[GameData.mainRole.Equips.Length - 1] != null)
                        {
                            if (EquipInforUI.GetInstance() != null && EquipInforUI.GetInstance()._wearEquip == 2)
                            {
                                index = GameData.mainRole.Equips.Length - 1;
                            }
                        }
                        // The displaced item goes to the bag and the new one leaves it.
                        Equip equipCache = GameData.mainRole.Equips[index];
                        GameData.mainRole.Equips[index] = _clickEquip;
                        _clickEquip.IsInRole = true;
                        _clickEquip.Binding = 1;
                        equipCache.IsInRole = false;
                        GameData.mainRole._bagGoods = Goods.AddGoodsToArr(GameData.mainRole._bagGoods, equipCache);
                        GameData.mainRole._bagGoods = Goods.RemoveOneFromArr(GameData.mainRole._bagGoods, _clickEquip);
                        if (_equips.Count > 0)
                        {
                            // Swaps the two entries in place. If the worn X is at 0 and the bag
                            // item Y is at 7, Y moves to 0 and X to 7, keeping worn items first.
                            int indexBag = -1, indexEquip = -1;
                            for (int i = 0; i < _equips.Count; i++)
                            {
                                if (_equips[i].Id == _clickEquip.Id)
                                {
                                    indexBag = i;
                                }
                                else if (_equips[i].Id == equipCache.Id)
                                {
                                    indexEquip = i;
                                }
                                if (indexBag >= 0 && indexEquip >= 0) break;
                            }
                            if (indexBag >= 0)
                                _equips[indexBag] = equipCache;
                            if (indexEquip >= 0)
                                _equips[indexEquip] = _clickEquip;
                        }

                        #endregion
                    }
                    UpdataLeftMiddle();
                    UpdataPageEquips();
                    UpdataLeftBottomAttri();
                    // Redraws the worn slots, the grid and the attributes, then closes the
                    // EquipInforUI opened by SelectEquipSecondUI.
                    EquipInforUI.GetInstance().Close();

                    #endregion
                }

            }
            else if (result == 1)
            {
                // Result 1 shows the server's text as an alert; other results are ignored.
                UI_Alert.ShowAlert(strData);
            }
        }
        catch (Exception e)
        {
            Print.printException(e);
        }

    }

    private void DisEquip(State act)
    {
        if (act == State.State_Off)
        {
            // Gems can never be taken off.
            if (_clickEquip.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem)
            {
                UI_Alert.ShowAlert("宝玉不允许脱下！");
                return;
            }
            int pos = _clickEquip.GetSytle();
            // The slot sent is the one actually holding the item, found by Id, since style 3 may
            // occupy the last slot.
            if(_clickEquip.GetSytle() == 3)
            {
                for (int j = 0; j < GameData.mainRole.Equips.Length; j++)
                {
                    if (GameData.mainRole.Equips[j] != null
                        && GameData.mainRole.Equips[j].Id == _clickEquip.Id)
                    {
                        pos = j;
                        break;
                    }
                }
            }
            this.SendGetOffClothe(pos);
            return;
        }
        else if (act == State.State_On || act == State.State_OnOff)
        {
            int pos = _clickEquip.GetSytle();
            // Style 5 items are cast to Equip_Fashion and refused when IsTimeOut is true.
            if (pos == 5)
            {
                Equip_Fashion tmpEquip = (Equip_Fashion)_clickEquip;
                if (tmpEquip.IsTimeOut())
                {
                    UI_Alert.ShowAlert("装备已过期了！");
                    return;
                }
            }
            // Gems skip these checks. Other items must suit the role's series, fashion must match
            // the role's sex (1 selects the first label), and common equipment needs Lv at least
            // NeedLv.
            if (_clickEquip.GoodsType != Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem)
            {
                if (!_clickEquip.CheckBoolInSuitProf((byte)GameData.mainRole.Series))
                {
                    UI_Alert.ShowAlert(RoleBase.GetSeriesNameBySeries(GameData.mainRole.Series) + "无法穿戴该件装备！");
                    return;
                }
                if (_clickEquip.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Fashion
                    && GameData.mainRole.Sex != ((Equip_Fashion)_clickEquip).GetEqSuitGender())
                {
                    UI_Alert.ShowAlert("您无法穿戴" + (((Equip_Fashion)_clickEquip).GetEqSuitGender() == 1 ? "男" : "女") + "性装备！");
                    return;
                }
                if (_clickEquip.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common
                    && GameData.mainRole.Lv < ((Equip_Com)_clickEquip).NeedLv)
                {
                    UI_Alert.ShowAlert("您的等级不足" + ((Equip_Com)_clickEquip).NeedLv + "级！");
                    return;
                }
            }
            // Already-bound items are sent at once. Others need the ShowOperate confirmation,
            // whose reply comes back through MyGameListener with the same act. The slot choice is
            // repeated in MyGameListener and callBack, so changes must be made in all three.
            if (_clickEquip.Binding == 1)
            {
                if (act == State.State_On)
                {
                    #region
                    if (pos == 3 && GameData.mainRole.Equips[pos] != null)
                    {
                        pos = GameData.mainRole.Equips.Length - 1;
                    }
                    this.SendWearOrReplaceClothe(_clickEquip.Id, pos);
                    return;
                    #endregion
                }
                if (act == State.State_OnOff)
                {
                    #region
                    if (GameData.mainRole.Equips[3] != null && GameData.mainRole.Equips[GameData.mainRole.Equips.Length - 1] != null)
                    {
                        if (EquipInforUI.GetInstance() != null && EquipInforUI.GetInstance()._wearEquip == 2)
                        {
                            pos = GameData.mainRole.Equips.Length - 1;
                        }
                    }
                    this.SendWearOrReplaceClothe(_clickEquip.Id, pos);
                    return;
                    #endregion
                }
            }
            else
            {
                
                UI_Alert.ShowOperate("穿上", "穿上后装备将变成绑定状态，|是否确定？", new MyGameListener((int)act, "确定"));
            }
        }
    }

    /// <summary>
    /// Lets other code refresh the attribute labels while this panel exists; it does nothing when
    /// closed.
    /// </summary>
    public static void SetUIAttrite()
    {
        if (_self) _self.UpdataLeftBottomAttri();
    }

    /// <summary>
    /// Relays dialog buttons back to the open panel. A State value travels as act and the pressed
    /// button's label as strData.
    /// </summary>
    class MyGameListener : GameListener
    {
        public MyGameListener(int act, string strData, System.Object objEx = null) : base(act, strData, objEx) { }
        public override void callBack(int act, string strData, System.Object objEx)
        {
            Print.printString(ProEquipUI.TAG + "子类GameListener callBack act=" + act + ",strData=" + strData + ",objEx" + objEx);
            // The label matches the one given to ShowOperate in DisEquip, so this is the binding
            // confirmation. It sends the request directly with the same slot rules. act 1 is
            // State_On, and any other act here is State_OnOff, because take-off never asks.
            if (strData.Equals("确定"))
            {
                if (null == _self) return;
                int pos = _self._clickEquip.GetSytle();
                if (act == 1)
                {
                    if (pos == 3 && GameData.mainRole.Equips[pos] != null)
                    {
                        pos = GameData.mainRole.Equips.Length - 1;
                    }
                    _self.SendWearOrReplaceClothe(_self._clickEquip.Id, pos);
                }
                else
                {
                    if (GameData.mainRole.Equips[3] != null && GameData.mainRole.Equips[GameData.mainRole.Equips.Length - 1] != null)
                    {
                        if (EquipInforUI.GetInstance() != null && EquipInforUI.GetInstance()._wearEquip == 2)
                        {
                            pos = GameData.mainRole.Equips.Length - 1;
                        }
                    }
                    _self.SendWearOrReplaceClothe(_self._clickEquip.Id, pos);
                }
                return;
            }
            // Any other label comes from the EquipInforUI button and starts the checks in
            // DisEquip.
            _self.DisEquip((State)act);
        }
    }

    #endregion

}
