/*
 * Runs a pop-up that offers newly gained goods one at a time: equipment to wear, or HP and MP
 * consumables to use. Other code queues goods in the static _goodsList and opens the panel. Init
 * then rebuilds the queue from the role's bag, merges consumables that share a Number, and keeps
 * the real bag objects in _goodsListAll. Entry 0 is shown. Its button sends a wear request (act
 * 1452) or a use request (act 754), and the reply updates the bag and role, then shows the next
 * entry or destroys the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using Sdk;

public class EasyToWearEquipUI : UI, NetListener, NetListenerEx, TouchListener
{
    private static string TAG = "EasyToWearEquipUI:";

    /// <summary>
    /// The single live panel, set in Awake and cleared in DestroyUI. The static methods and
    /// MyGameListener reach the panel only through it.
    /// </summary>
    private static EasyToWearEquipUI _self;

    private GameObject _btn_Close;
    private UILabel _lab_Title;
    private UILabel _lab_Time;
    private GameObject _btn_Wear;
    private UILabel _lab_btn_wear;
    private UILabel _lab_Name;
    private UITexture _tex_Icon;
    private UILabel _lab_Count;
    /// <summary>
    /// Button handler for the bind confirmation alert. strData picks the branch: the confirm text
    /// wears entry 0, and the cancel text drops it from the queue.
    /// </summary>
    private class MyGameListener : GameListener
    {
        public MyGameListener(int act, string strData, System.Object objEx) : base(act, strData, objEx)
        {
        }
        public override void callBack(int act, string strData, System.Object objEx)
        {
            Print.printString(TAG + "子类GameListener callBack act=" + act + ",strData=" + strData + ",objEx" + objEx);
            // This callback runs from the alert buttons after the pop-up was built. Once the
            // pop-up is destroyed (its queue replaced by an empty list), a press does nothing.
            if (EasyToWearEquipUI._self == null || EasyToWearEquipUI._goodsList.Count <= 0)
            {
                return;
            }
            // This cast assumes entry 0 is equipment, as it is when the alert comes from the wear
            // branch of OnMyClick.
            Equip equip = (Equip)EasyToWearEquipUI._goodsList[0];
            if (strData.Equals("确定"))
            {
                // If slot 3 is already filled, the equipment goes to the last slot of Equips
                // instead. OnMyClick and the 1452 reply use the same rule and must stay in step
                // with it.
                int which = equip.GetSytle();
                if (which == 3 && GameData.mainRole.Equips[which] != null)
                {
                    which = GameData.mainRole.Equips.Length - 1;
                }
                if (EasyToWearEquipUI._self != null)
                {
                    EasyToWearEquipUI._self.SendWearEquip(equip.Id, which);
                }
            }
            else if (strData.Equals("取消"))
            {
                // Cancelling sends nothing to the server; it only advances the queue.
                EasyToWearEquipUI._goodsList.RemoveAt(0);
                if (EasyToWearEquipUI._goodsList == null || EasyToWearEquipUI._goodsList.Count <= 0)
                {
                    if (EasyToWearEquipUI._self != null)
                    {
                        EasyToWearEquipUI._self.DestroyUI();
                    }
                }
                else
                {
                    if (EasyToWearEquipUI._self != null)
                    {
                        EasyToWearEquipUI._self.SetInfo();
                    }
                }
            }
        }
    }
    /// <summary>
    /// The real bag objects behind the queue, including every stack of a merged consumable. The use
    /// request needs their Ids.
    /// </summary>
    private List<Goods> _goodsListAll = new List<Goods>();
    private int _index_eq;
    /// <summary>
    /// Id of the bag stack sent in the last use request, or -1 when none is pending. The 754 reply
    /// finds the item by this Id.
    /// </summary>
    private int _useGoodsId = -1;
    /// <summary>
    /// The public queue of goods to offer; entry 0 is the one shown. Init replaces it with entries
    /// based on the bag.
    /// </summary>
    public static List<Goods> _goodsList = new List<Goods>();

    /// <summary>
    /// Does nothing when the queue is empty.
    /// </summary>
    public static void OpenUI()
    {
        if (_goodsList != null && _goodsList.Count > 0)
        {
            OpenUI(104);
        }
    }
    public static UI OpenUI(int id, UI preUI = null, System.Object objEx = null)
    {

        if (null == _self)
        {
            // On the first call the prefab is parented to MainUI at a fixed offset. Later calls go
            // through ShowUI, which re-reads the queue. The returned _self is the value set in the
            // new panel's Awake.
            GameObject goNGUIRoot = UIManager.MakeUI("UI/Prefabs/Panel-EasyToWearEquipUI", GameRoot.root_AllUI);
            goNGUIRoot.transform.parent = MainUI.GetInstance().transform;

            goNGUIRoot.transform.localPosition = new Vector3(180, -45, goNGUIRoot.transform.localPosition.z);
            goNGUIRoot.name = "Panel-EasyToWearEquipUI";
        }
        else
        {
            _self.ShowUI();
        }


        return _self;
    }
    public static EasyToWearEquipUI GetInstance()
    {
        return _self;
    }
    /// <summary>
    /// Init runs before the base show so the entries and labels reflect the current bag. Init may
    /// destroy the panel if nothing is left.
    /// </summary>
    public override void ShowUI()
    {
        Init();
        base.ShowUI();
    }
    public override void DestroyUI()
    {
        // The queue is replaced with a new empty list, so alert presses that arrive later find it
        // empty and return.
        _goodsList = new List<Goods>();
        base.DestroyUI();
        _self = null;
    }
    static bool _isShowTime;
    /// <summary>
    /// Registers for touch and caches widgets by child path, so these names must match the prefab
    /// hierarchy.
    /// </summary>
    void Awake()
    {
        _self = this;

        TouchCenter.registerListener(this);
        _btn_Close = gameObject.transform.Find("Btn-Close").gameObject;
        _lab_Title = gameObject.transform.Find("Lab-Title").GetComponent<UILabel>();
        _lab_Time = gameObject.transform.Find("Lab-Time").GetComponent<UILabel>();
        _btn_Wear = gameObject.transform.Find("IBtn-Wear").gameObject;
        _lab_btn_wear = _btn_Wear.transform.Find("Lab-1").GetComponent<UILabel>();

        GameObject go_Icon_Bg = gameObject.transform.Find("Spr-IconBg").gameObject;
        _lab_Name = go_Icon_Bg.transform.Find("Lab-Name").GetComponent<UILabel>();
        _tex_Icon = go_Icon_Bg.transform.Find("Tex-Icon").GetComponent<UITexture>();
        _lab_Count = go_Icon_Bg.transform.Find("Lab-Count").GetComponent<UILabel>();
    }
    /// <summary>
    /// Start covers the first open. Reopening an existing panel runs Init through ShowUI.
    /// </summary>
    void Start()
    {
        Init();
    }
    /// <summary>
    /// Non-consumables are matched to their bag object by Id and queued as that object. Consumables
    /// are recorded by Number and then summed over every in-bag stack with that Number. For
    /// example, bag stacks of 3 and 2 with Number 501 become one new Item with Count 5, and
    /// _goodsListAll keeps both stacks.
    /// </summary>
    private void Init()
    {
        // The old queue is used only as input. The static list is replaced, so the rebuilt queue
        // shares no list with it.
        List<Goods> _tempList = _goodsList;
        _goodsListAll = new List<Goods>();
        _goodsList = new List<Goods>();   
        List<int> ConsumeNum_list = new List<int>();
        for (int i = 0; i < _tempList.Count; i++)
        {
            // Duplicate Numbers collapse, so a consumable queued twice gives a single entry.
            if (_tempList[i].GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_consumeItem)
            {
                bool haveS = false;
                for (int j = 0; j < ConsumeNum_list.Count; j++)
                {
                    if (_tempList[i].Number == ConsumeNum_list[j])
                    {
                        haveS = true;
                        break;
                    }
                }
                if (!haveS)
                {
                    ConsumeNum_list.Add(_tempList[i].Number);
                }
            }
            else
            {
                // Non-consumables that are not found in the bag array are dropped from the queue.
                if (GameData.mainRole._bagGoods != null)
                {
                    for (int j = 0; j < GameData.mainRole._bagGoods.Length; j++)
                    {
                        if (_tempList[i].Id == GameData.mainRole._bagGoods[j].Id)
                        {
                            _goodsList.Add(GameData.mainRole._bagGoods[j]);
                            _goodsListAll.Add(GameData.mainRole._bagGoods[j]);
                            break;
                        }
                    }
                }
            }
        }
        if (GameData.mainRole._bagGoods != null)
        {
            for (int j = 0; j < GameData.mainRole._bagGoods.Length; j++)
            {
                for (int i = 0; i < ConsumeNum_list.Count; i++)
                {
                    // Only stacks flagged _isInBag count toward the merged total.
                    if (GameData.mainRole._bagGoods[j]._isInBag && GameData.mainRole._bagGoods[j].GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_consumeItem && GameData.mainRole._bagGoods[j].Number == ConsumeNum_list[i])
                    {
                        bool isSame = false;
                        for (int k = 0; k < _goodsList.Count; k++)
                        {
                            if (ConsumeNum_list[i] == _goodsList[k].Number)
                            {
                                _goodsList[k].Count += GameData.mainRole._bagGoods[j].Count;
                                isSame = true;
                                break;
                            }
                        }
                        if (!isSame)
                        {
                            _goodsList.Add(new Item(GameData.mainRole._bagGoods[j].GoodsType, GameData.mainRole._bagGoods[j].Number, GameData.mainRole._bagGoods[j].Count));
                        }
                        _goodsListAll.Add(GameData.mainRole._bagGoods[j]);
                        break;
                    }
                }
            }
            //去除原始物品中不在bag和消耗品的物品
            List<Goods> _needRenoveList = new List<Goods>();
            // Any tracked object whose Id is not an in-bag entry is removed. Its Count is taken
            // off the queue entry with the same type and Number, and an entry at zero or below
            // leaves the queue. This also drops equipment that is in the bag array but not flagged
            // _isInBag.
            for (int i = 0; i < _goodsListAll.Count; i++)
            {
                bool isRemove = false;
                for (int j = 0; j < GameData.mainRole._bagGoods.Length; j++)
                {
                    if (_goodsListAll[i].Id == GameData.mainRole._bagGoods[j].Id && GameData.mainRole._bagGoods[j]._isInBag)
                    {
                        isRemove = true;
                        break;
                    }
                }
                if (!isRemove)
                {
                    _needRenoveList.Add(_goodsListAll[i]);
                }
            }
            for (int i = 0; i < _needRenoveList.Count; i++)
            {
                _goodsListAll.Remove(_needRenoveList[i]);
                for (int j = 0; j < _goodsList.Count; j++)
                {
                    if (_needRenoveList[i].GoodsType == _goodsList[j].GoodsType && _needRenoveList[i].Number == _goodsList[j].Number)
                    {
                        _goodsList[j].Count -= _needRenoveList[i].Count;
                        if (_goodsList[j].Count <= 0)
                        {
                            _goodsList.RemoveAt(j);
                        }
                        break;
                    }
                }
            }
        }
        // An empty result destroys the panel at once; SetInfo needs at least one entry.
        if (_goodsList.Count <= 0)
        {
            DestroyUI();
            return;
        }
        SetInfo();
    }
    /// <summary>
    /// Shows entry 0. A consumable gets the use label, its merged count and the close button.
    /// Equipment gets the wear label, and the close button is hidden.
    /// </summary>
    void SetInfo()
    {
        _lab_Title.text = _goodsList[0].GoodsName;
        _lab_Name.text = _goodsList[0].GoodsName;
        _tex_Icon.mainTexture = Tools.Load(_goodsList[0].GetIcon(), null) as Texture;
        _lab_Time.gameObject.SetActive(false);
        if (_goodsList[0].GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_consumeItem)
        {
            _lab_btn_wear.text = "使用";
            _btn_Close.SetActive(true);
            _lab_Count.gameObject.SetActive(true);
            _lab_Count.text = ((Item)_goodsList[0]).Count.ToString();
        }
        else
        {
            _lab_btn_wear.text = "穿上";
            _btn_Close.SetActive(false);
            _lab_Count.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Clicks are not handled while a request is waiting, or after the panel is gone.
    /// </summary>
    public bool OnMyClick(GameObject sender)
    {
        if (GameData.httpSender.NetNeedWaitResult() || _self == null)
        {
            return false;
        }
        if (sender == _btn_Wear)
        {
            if (_goodsList[0].GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_consumeItem)
            {
                //使用消耗品
                for (int i = 0; i < _goodsListAll.Count; i++)
                {
                    // The merged entry is not a bag object, so the use request takes the Id of the
                    // first tracked stack with the same Number.
                    if (_goodsListAll[i].Number == _goodsList[0].Number)
                    {
                        _useGoodsId = _goodsListAll[i].Id;
                        SendUseConsumeHpMpItem(_useGoodsId);
                        break;
                    }
                }
            }
            else
            {
                Equip equip = (Equip)_goodsList[0];
                // Equipment that is already bound is worn at once. Any other equipment first asks
                // for confirmation, because wearing it binds it.
                if (equip.Binding == 1)//拥有者绑定
                {
                    int which = equip.GetSytle();
                    if (which == 3 && GameData.mainRole.Equips[which] != null)
                    {
                        which = GameData.mainRole.Equips.Length - 1;
                    }
                    SendWearEquip(equip.Id, which);
                }
                else
                {
                    UI_Alert.ShowOperate(
                    "穿上",
                    "穿上后装备将变成绑定状态，|是否确定？",
                    new MyGameListener(1, "确定", null),
                    new MyGameListener(1, "取消", null));
                }
            }
            return true;
        }
        else if (sender == _btn_Close)
        {
            // Skipping drops the shown consumable, then shows the next entry or destroys the panel
            // if the queue is empty.
            _goodsList.RemoveAt(0);
            if (_goodsList == null || _goodsList.Count <= 0)
            {
                DestroyUI();
            }
            else
            {
                SetInfo();
            }
            return true;
        }

        return false;
    }
    public bool OnMyPress(GameObject sender)
    {
        return false;
    }

    /// <summary>
    /// The packet holds the act, the server time, the session id (empty when null), the equipment
    /// Id and the target slot. The reply is handled in callBack under act 1452.
    /// </summary>
    void SendWearEquip(int equipId, int pos)
    {
        short act = 1452;
        DataOutputStream outStream = new DataOutputStream();
        outStream.writeShort(act);
        outStream.writeLong(GameData.GetServerTime());
        outStream.writeUTF(GameData.sessionId == null ? string.Empty : GameData.sessionId);
        outStream.writeInt(equipId);
        outStream.writeInt(pos);
        string debugInfo = "发送穿装备或替换装备请求==>装备id" + equipId + "==>位置int_pos:" + pos;
        Print.printString(TAG + "SendWearEquip" + debugInfo);
        GameData.httpSender.send(act, outStream.toByteArray(), this
            , debugInfo, null, true, 4000);
    }
    /// <summary>
    /// Uses the same header as SendWearEquip, followed by a zero int and the bag stack Id. The
    /// reply is handled under act 754.
    /// </summary>
    void SendUseConsumeHpMpItem(int itemId)
    {
        short item_act = 754;
        DataOutputStream outStream_item = new DataOutputStream();
        outStream_item.writeShort(item_act);
        outStream_item.writeLong(GameData.GetServerTime());
        outStream_item.writeUTF(GameData.sessionId == null ? string.Empty : GameData.sessionId);
        outStream_item.writeInt(0);
        outStream_item.writeInt(itemId);
        string debugInfo = "发送使用红蓝道具 id = " + itemId;
        Print.printString(TAG + "SendUseConsumeHpMpItem=" + debugInfo);
        GameData.httpSender.send(item_act, outStream_item.toByteArray(), this
            , debugInfo, null, true, 4000);
    }
    /// <summary>
    /// Empty; only the five-argument overload below acts on replies.
    /// </summary>
    public void callBack(int act, int result, string strData)
    {
    }
    /// <summary>
    /// Result 0 applies the action locally, and result 1 shows strData as an alert. Exceptions are
    /// logged and not rethrown, so any steps done before a failure stay done.
    /// </summary>
    public void callBack(int act, int result, string strData, string sendDebugInfo, System.Object objEx)
    {
        try
        {
            Print.printString(TAG + "联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);
            if (result == 0)
            {
                if (act == 754)
                {
                    Item item = null;
                    if (GameData.mainRole._bagGoods != null)
                    {
                        for (int i = 0; i < GameData.mainRole._bagGoods.Length; i++)
                        {
                            if (GameData.mainRole._bagGoods[i].Id == _useGoodsId)
                            {
                                item = (Item)GameData.mainRole._bagGoods[i];
                                break;
                            }
                        }
                    }
                    // A first function value of 3 takes the HP branch; any other value takes the
                    // MP branch. Index 1 is the amount added.
                    int goodsstyle = -1;
                    int[] arrFun = item.GetConsumeItem_function();
                    if (arrFun != null)
                    {
                        goodsstyle = arrFun[0];
                    }
                    if (goodsstyle == 3)
                    {
                        int addHp = item.GetConsumeItem_function()[1];
                        GameData.mainRole.AddCurStoreHp(addHp, 754, 1, item.GoodsName);

                        // When the store goes past its maximum, the alert is given max minus
                        // current, which is negative. For example, a max of 1000 and a current of
                        // 1200 give -200.
                        if (GameData.mainRole.CurStoreHp > GameData.mainRole.MaxStoreHp)
                        {
                            UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(152), GameData.mainRole.MaxStoreHp - GameData.mainRole.CurStoreHp));
                        }
                        else
                        {
                            UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(153), addHp));
                        }
                    }
                    else
                    {

                        int addMp = item.GetConsumeItem_function()[1];
                        GameData.mainRole.AddCurStoreMp(addMp, 754, 1, item.GoodsName);
                        if (GameData.mainRole.CurStoreMp > GameData.mainRole.MaxStoreMp)
                        {
                            UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(154), GameData.mainRole.MaxStoreMp - GameData.mainRole.CurStoreMp));
                        }
                        else
                        {
                            UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(155), addMp));
                        }
                    }
                    // The bag stack loses one. An emptied stack is removed from the bag and from
                    // _goodsListAll.
                    item.Count = item.Count - 1;
                    if (item.Count <= 0)
                    {
                        GameData.mainRole._bagGoods = Goods.RemoveOneFromArr(GameData.mainRole._bagGoods, item);
                        _goodsListAll.Remove(item);
                    }
                    _useGoodsId = -1;
                    // The merged queue entry is a separate object, so it is decremented on its
                    // own.
                    _goodsList[0].Count--;
                    // By C# precedence this reads: count at or below zero, or (style 3 and HP
                    // full), or MP full. So a full MP store drops even an HP item from the queue.
                    if (_goodsList[0].Count <= 0 || (goodsstyle == 3 && GameData.mainRole.CurStoreHp >= GameData.mainRole.MaxStoreHp || GameData.mainRole.CurStoreMp >= GameData.mainRole.MaxStoreMp))
                    {
                        _goodsList.RemoveAt(0);
                    }
                    if (_goodsList == null || _goodsList.Count <= 0)
                    {
                        DestroyUI();
                    }
                    else
                    {
                        SetInfo();
                    }

                }
                else if (act == 1452)
                {
                    // Assumes entry 0 is still the equipment that was sent. It moves from the bag
                    // array into its slot and is marked as worn and bound.
                    Equip equip = (Equip)_goodsList[0];
                    GameData.mainRole._bagGoods = Goods.RemoveOneFromArr(GameData.mainRole._bagGoods, equip);
                    int which = equip.GetSytle();
                    if (which == 3 && GameData.mainRole.Equips[which] != null)
                    {
                        which = GameData.mainRole.Equips.Length - 1;
                    }
                    GameData.mainRole.Equips[which] = equip;
                    equip.IsInRole = true;
                    equip.Binding = 1;
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(156));
                    _goodsList.RemoveAt(0);
                    if (_goodsList == null || _goodsList.Count <= 0)
                    {
                        DestroyUI();
                    }
                    else
                    {
                        SetInfo();
                    }
                }
            }
            else if (result == 1)
            {
                UI_Alert.ShowAlert(strData);
            }
        }
        catch (System.Exception e)
        {
            Print.printException(e);
        }
    }
    #region Logic
    /// <summary>
    /// Null goods are ignored. Queued goods are filtered and shown only when OpenUI or
    /// UpdateGoodsList runs Init.
    /// </summary>
    public static void AddGoodsList(Goods goods)
    {
        if (goods != null)
        {
            _goodsList.Add(goods);
        }
    }
    /// <summary>
    /// Re-runs Init on an open panel. When no panel is open, the queue waits for the next OpenUI.
    /// </summary>
    public static void UpdateGoodsList()
    {
        if (_self)
        {
            _self.Init();
        }
    }
    #endregion
}
