/*
 * Runs the lottery wheel shown after a dungeon: eight prize slots around a ring, a rotating
 * pointer and a draw button that costs diamonds. OpenUI builds or reactivates the panel, and Awake
 * records the singleton. Start reads the prize list and the last drawn slot from the CopyMapUI
 * instance and lays out the slots. A draw click checks draw count, bag space and diamonds, then
 * sends request 2870. Its callback stores the server-chosen slot, charges diamonds and starts the
 * spin, and Update speeds up, slows down and stops the pointer on that slot before marking it.
 */
using System;
using UnityEngine;
using Sdk;
using TinyJSON;

/// <summary>
/// 副本-奖励界面
/// </summary>
public class CopyMapAwardUI : UI, NetListener, NetListenerEx, TouchListener
{
    private static String TAG = "副本奖励:";
    //------------------------------UI---------------------------------
    //ui结构用变量
    static CopyMapAwardUI _self;
    GameObject _btn_Close; //关闭
    GameObject _iBtn_ClearBag; //清理背包
    GameObject _spr_Clone; //用于克隆的元素
    GameObject _btn_Award;
    GameObject _tf__Angle;
    GameObject _spr_Diamond; //抽奖花费钻石
    UILabel _Lab_CondDiamond;//抽奖花费钻石
    /// <summary>
    /// Indexed by prize slot number, which runs clockwise around the ring as set up in Start, not
    /// by creation order.
    /// </summary>
    GameObject[] _itemObjArr;//奖品
    //------------PageMoneyNums--------金钱的数量------------------
    UILabel _Lab_DiamondTotal; //金钱的数量
    UILabel _Lab_DiamondBindTotal; //金钱的数量
    //-----------------------------------------------------------

    UILabel _lab_Alert; //提示还可以抽奖多少次
    UILabel _lab_BagCount;//已用/开启的背包格子

    //--------------------常量------------------------------------
    private int _startConSpeed = 100;
    private int _startReSpeed = 200;
    //------------------------变量------------------------------
    int _count;
    float _speed;//转速
    bool _isStartreSpeed; //开启减速，是否第一次 ，true表示开始了不能再开始第二次
    bool _isStartLottery;//是否开始转盘
    /// <summary>
    /// A slot n from the server is aimed at 45*(n-1) degrees, with slot 0 wrapping to 315.
    /// </summary>
    public static int selectIndex = 1; //选择的元素
    /// <summary>
    /// The field initializer reads the static selectIndex at construction; Start and the draw
    /// callback recompute it.
    /// </summary>
    float angleTag = 45 * selectIndex;
    string[][] _awardStrArr; //抽奖的数据
    int _lotteryTimes; //一共抽奖的此时
    bool _islLtteryTimesFull; //已经满次数
    //--------------------常量------------------------------------
    private float reAngle = 50; //减速的角度
    /// <summary>
    /// Pointer angle in degrees. It keeps its value between spins, so each spin starts where the
    /// last one stopped.
    /// </summary>
    private float _angle = 10;
    private float _speed_Add = 0.1f; //加速度
    private float _speed_re = 0.1f; //减速速度
    /// <summary>
    /// Speed is in degrees per frame, so at 20 the pointer turns 20 degrees each Update.
    /// </summary>
    private float _speed_max = 20; //角度）
    /// <summary>
    /// Used only for the remaining-draws label; blocking further draws is decided by
    /// CopyMap.GetLotteryMaxTimes().
    /// </summary>
    private int _maxLotteryTimes = 3;//最大抽奖次数

    public static void OpenUI()
    {
        // Unity's overloaded null check also catches a destroyed panel, so a stale _self leads to
        // a fresh prefab.
        if (null == _self || null == _self.gameObject)
        {
            var obj = UIManager.MakeUI("UI/Prefabs/Panel-CopyMapAwardUI", GameRoot.root_AllUI);
            obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, obj.transform.localPosition.z - 10f);//把它向前移
            obj.name = "Panel-CopyMapAwardUI";
            Tools.setLayerRecursively(obj, 23);
        }
        else
        {
            _self.gameObject.SetActive(true);
        }
        MainUI.HideMainUI();
    }
    public static CopyMapAwardUI GetInstance()
    {
        return _self;
    }
    /// <summary>
    /// 释放UI
    /// </summary>
    public void CloseUI()
    {
        // Returns to the calling panel if there is one, otherwise to the main UI. _self is cleared
        // last, so the next OpenUI rebuilds the panel.
        if (_self.PreUI != null)
        {
            _self.PreUI.gameObject.SetActive(true);
            GameData.stateUI = _self.PreUI.Id;
        }
        else
        {
            MainUI.ShowMainUI();
            GameData.stateUI = 0;
        }
        TouchCenter.unRegisterListener(this);
        UIManager.DestroyUI(gameObject);
        _self = null;
    }
    //-------------------------------------结构函数，监听等--------------------------------------------
    void Awake()
    {
        // Set here rather than in OpenUI, so the singleton is valid as soon as the prefab is
        // instantiated.
        _self = this;
        TouchCenter.registerListener(this);
        _btn_Close = gameObject.transform.Find("Btn-Close").gameObject;
        _iBtn_ClearBag = gameObject.transform.Find("IBtn-ClearBag").gameObject;
        _spr_Clone = gameObject.transform.Find("Spr-Clone").gameObject; //用于克隆的元素
        _btn_Award = gameObject.transform.Find("Btn-Award").gameObject;
        _tf__Angle = _btn_Award.transform.Find("TF-Angle").gameObject;
        _spr_Diamond = gameObject.transform.Find("Spr-Diamond").gameObject;
        _Lab_CondDiamond = _spr_Diamond.transform.Find("Lab-Diamond").GetComponent<UILabel>();

        var spr_DiamondTotal = gameObject.transform.Find("Spr-DiamondTotal").gameObject;
        _Lab_DiamondTotal = spr_DiamondTotal.transform.Find("Lab-DiamondTotal").GetComponent<UILabel>();

        var spr_DiamondBindTotal = gameObject.transform.Find("Spr-DiamondBindTotal").gameObject;
        _Lab_DiamondBindTotal = spr_DiamondBindTotal.transform.Find("Lab-DiamondBindTotal").GetComponent<UILabel>();

        _lab_Alert = gameObject.transform.Find("Lab-Alert").GetComponent<UILabel>();
        var tf_bagCount = gameObject.transform.Find("TF-BagCount");
        _lab_BagCount = tf_bagCount.Find("Lab-num").GetComponent<UILabel>();
    }
    //初始化
    void Start()
    {
        _spr_Clone.SetActive(false);
        // The clear-bag button is shown only when no free bag slot remains; OnEnable and the end
        // of a spin repeat this check.
        _iBtn_ClearBag.SetActive(GameData.mainRole.GetBagSurplusGrid() <= 0);
        _lotteryTimes = 0;
        _awardStrArr = null;
        // The loop below indexes _awardStrArr directly, so it needs eight entries, each with a
        // name at [0] and an icon path at [1].
        if (CopyMapUI.GetInstance() != null)
        {
            _awardStrArr = CopyMapUI.GetInstance()._awardStrArr;
            selectIndex = CopyMapUI.GetInstance()._lotteryIndex - 1;
            if (selectIndex < 0)
            {
                selectIndex = 7;
            }
            angleTag = 45 * selectIndex;
        }
        // Slots sit on a 3x3 grid, one sprite width apart, with the centre empty: x is -width, 0
        // or width by column, and y is width-1 minus width times the row.
        int width = _spr_Clone.GetComponent<UISprite>().width;
        int initX = -width;
        int initY = width - 1;
        _itemObjArr = new GameObject[8];
        for (int i = 0; i < 8; i++)
        {
            // Grid column for loop position i: i 0..2 fill the top row, i 3 and 4 the left and
            // right of the middle row, and i 5..7 the bottom row.
            int table_Item_Idx = i;
            if (i == 3) //纯特殊化
            {
                table_Item_Idx = 0;
            }
            else if (i == 4)
            {
                table_Item_Idx = 2;
            }
            else if (i > 4)
            {
                table_Item_Idx = i - 5;
            }
            var obj = NGUITools.AddChild(gameObject, _spr_Clone);
            obj.SetActive(true);
            // Slot number for position i, chosen so numbers run clockwise from the top-left: top
            // row 0,1,2, right middle 3, bottom right 4, bottom middle 5, bottom left 6, left
            // middle 7.
            int index = i;
            if (i == 3)
                index = 7;
            else if (i == 4)
            {
                index = 3;
            }
            else if (i == 5)
            {
                index = 6;
            }
            else if (i == 6)
            {
                index = 5;
            }
            else if (i == 7)
            {
                index = 4;
            }
            obj.transform.Find("Lab-Name").GetComponent<UILabel>().text = _awardStrArr[index][0];
            obj.transform.Find("Tex-Icon").GetComponent<UITexture>().mainTexture = Tools.Load(_awardStrArr[index][1], null) as Texture;
            obj.transform.Find("Spr-Bg").gameObject.SetActive(false);
            int posX = initX + width * table_Item_Idx;
            // Row is 0 for i below 3, 2 for i above 4, else 1. Example with width 100: i 7 lands
            // at x 100 and y 99-200 = -101.
            int posY = initY - width * (i < 3 ? 0 : (i > 4 ? 2 : 1));
            obj.transform.localPosition = new Vector3(posX, posY, obj.transform.localPosition.z);
            _itemObjArr[index] = obj;
        }
        _Lab_CondDiamond.text = CopyMap.GetLotteryDimandByTimes(_lotteryTimes + 1) + "";
        _Lab_DiamondTotal.text = GameData.mainRole.Diamond + "";
        _Lab_DiamondBindTotal.text = GameData.mainRole.DiamondOfBind + "";
        _lab_Alert.text = "还可以抽奖" + (_maxLotteryTimes - _lotteryTimes) + "次";
        _lab_BagCount.text = (GameData.mainRole._bagGrid_Open - GameData.mainRole.GetBagSurplusGrid()) + "/" + GameData.mainRole._bagGrid_Open;
    }
    void OnEnable()
    {
        _iBtn_ClearBag.SetActive(GameData.mainRole.GetBagSurplusGrid() <= 0);
        _lab_BagCount.text = (GameData.mainRole._bagGrid_Open - GameData.mainRole.GetBagSurplusGrid()) + "/" + GameData.mainRole._bagGrid_Open;
    }
    //更新方法
    void Update()
    {
        if (!_isStartLottery) return;
        if (_angle > 360)
        {
            _angle -= 360;
        }
        // Once speed reaches _speed_max after more than _startConSpeed frames, _isStartreSpeed
        // latches the slowing phase for the rest of the spin. Before that, speed grows by 0.1 per
        // frame, so it takes about 200 frames to get from 0 to 20.
        if ((_speed >= _speed_max && _count > _startConSpeed) || _isStartreSpeed)
        {
            _isStartreSpeed = true;
            // Speed drops only while the target is at least 90 degrees ahead clockwise; inside
            // that arc it holds steady until the pointer passes.
            if (_count > _startReSpeed && isAngle(_angle, angleTag, 90f)) _speed -= _speed_re;
            // Clamping to exactly 1f keeps the equality test below reliable, and at one degree per
            // frame the pointer cannot skip the two-degree window around angleTag.
            if (_speed < 1f) _speed = 1f;
            if (_speed == 1 && (_angle >= (angleTag - 1f) && ((angleTag + 1f) >= _angle)))
            {
                _speed = 0;
                _isStartLottery = false;
                _Lab_CondDiamond.text = CopyMap.GetLotteryDimandByTimes(_lotteryTimes + 1) + "";
                if (!_islLtteryTimesFull) _spr_Diamond.SetActive(true);
                // The prize name and marker use _lotteryIndex directly, while the stop angle used
                // _lotteryIndex-1, which matches the 45-degree mapping.
                UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(122), _awardStrArr[CopyMapUI.GetInstance()._lotteryIndex][0]), 1f);
                //item-mask
                _itemObjArr[CopyMapUI.GetInstance()._lotteryIndex].transform.Find("Spr-Bg").gameObject.SetActive(true);
                // Bag state is refreshed here because the callback already added the prize to the
                // bag.
                _iBtn_ClearBag.SetActive(GameData.mainRole.GetBagSurplusGrid() <= 0);
                _lab_BagCount.text = (GameData.mainRole._bagGrid_Open - GameData.mainRole.GetBagSurplusGrid()) + "/" + GameData.mainRole._bagGrid_Open;
                _btn_Close.SetActive(true);
            }
        }
        else
        {
            _speed += _speed_Add;
            _isStartreSpeed = false;
        }
        _angle += _speed;
        _tf__Angle.transform.localEulerAngles = new Vector3(_tf__Angle.transform.localEulerAngles.x, _tf__Angle.transform.localEulerAngles.y, -_angle);
        _count++;
    }
    //角 角度比较
    bool isAngle(float angleStart, float angleEnd, float angle)
    {
        // Returns whether the clockwise gap from angleStart to angleEnd is at least angle.
        // Example: start 300 and end 45 give 60+45 = 105, which passes a 90 test.
        if (angleEnd >= angleStart)
        {
            return (angleEnd - angleStart) >= angle;
        }
        else
        {
            return ((360f - angleStart) + angleEnd) >= angle;
        }
    }
    /// <summary>
    /// 单击事件
    /// </summary>
    /// <param name="sender"></param>
    /// <returns></returns>
    public bool OnMyClick(GameObject sender)
    {
        // Clicks are ignored while a network request awaits its reply, which also prevents a
        // second draw request.
        if (GameData.httpSender.NetNeedWaitResult() || null == _self) return false;
        if (sender == _btn_Close)
        {
            // Close does not hide the panel here; it asks CopyMapUI to send the exit-lottery
            // request.
            if (CopyMapUI.GetInstance() != null)
            {
                CopyMapUI.GetInstance().SendCopyMapExitLottery();
            }
            return true;
        }
        else if (sender == _btn_Award)
        {
            // Checks run in this order: spin in progress, draws used up, no free bag slot, then
            // total diamonds against the next draw's cost.
            if (_isStartLottery) return true;
            if (_islLtteryTimesFull)
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(123), 1f);
                return true;
            }
            if (GameData.mainRole.GetBagSurplusGrid() <= 0)
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(124), 1f);
                return true;
            }
            if (GameData.mainRole.GetTotalDiamond() < CopyMap.GetLotteryDimandByTimes(_lotteryTimes + 1))
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(125), 1f);
                return true;
            }
            SendCopyMapLottery();
            return true;
        }
        else if (_iBtn_ClearBag == sender)
        {
            // Opens UI 201 with this panel as its caller and hides this one; OnEnable refreshes
            // the bag display on return.
            UIManager.OpenUI(201, this, 0, true);
            _self.gameObject.SetActive(false);
            return true;
        }
        return false;
    }
    public bool OnMyPress(GameObject sender)
    {
        return false;
    }
    /// <summary>
    /// 发起副本-抽奖
    /// </summary>
    public void SendCopyMapLottery()
    {
        // Request body: the action code as a short, the server time as a long, then the session id
        // as UTF, empty when none.
        short act = 2870;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty); //1
        String debugString = "副本-抽奖";
        Print.printString(TAG + "SendCopyMapLottery() " + debugString);
        GameData.httpSender.send(act, dos.toByteArray(), this, debugString, null, true, 4000L);
    }
    public void callBack(int act, int result, String strData)
    {
    }
    /// <summary>
    /// Only result 0 for act 2870 changes state; result 1 shows strData as alert text. Any
    /// exception is logged with its stack trace and not rethrown.
    /// </summary>
    public void callBack(int act, int result, String strData, String sendDebugInfo, object objEx)
    {
        try
        {
            Print.printString(TAG + "联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);
            if (result == 0)
            {
                if (act == 2870)
                {
                    // The reply is a JSON array: [0] is the winning slot number and [1][0] the
                    // goods granted, which are added to the main role before the spin starts.
                    var jsonO = JSON.Load(strData);
                    CopyMapUI.GetInstance()._lotteryIndex = (int)jsonO[0];
                    Goods.UpdateGoodsByJson(act, 1, jsonO[1][0], GameData.mainRole);
                    selectIndex = CopyMapUI.GetInstance()._lotteryIndex - 1;
                    if (selectIndex < 0)
                    {
                        selectIndex = 7;
                    }
                    angleTag = 45 * selectIndex;
                    _spr_Diamond.SetActive(false);
                    _count = 0;
                    _angle += 10;
                    _isStartreSpeed = false;
                    _isStartLottery = true;
                    // Charges the cost of this draw before _lotteryTimes is incremented, so the
                    // label that follows shows the next draw's cost.
                    GameData.mainRole.AddDiamond(-CopyMap.GetLotteryDimandByTimes(_lotteryTimes + 1), act, 1, "抽奖", true);
                    _lotteryTimes++;
                    _Lab_CondDiamond.text = CopyMap.GetLotteryDimandByTimes(_lotteryTimes + 1) + "";
                    _Lab_DiamondTotal.text = GameData.mainRole.Diamond + "";
                    _Lab_DiamondBindTotal.text = GameData.mainRole.DiamondOfBind + "";
                    // The flag uses CopyMap.GetLotteryMaxTimes(), while the label below uses the
                    // local constant of 3.
                    _islLtteryTimesFull = _lotteryTimes >= CopyMap.GetLotteryMaxTimes();
                    _lab_Alert.text = "还可以抽奖" + (_maxLotteryTimes - _lotteryTimes) + "次";
                    // The close button stays hidden until Update stops the wheel.
                    _btn_Close.SetActive(false);
                }


            }
            else if (result == 1)
            {
                UI_Alert.ShowAlert(strData, 1f);
            }
        }
        catch (Exception err)
        {
            Print.printString(TAG + "异常=" + err.StackTrace);
        }
    }
    /// <summary>
    /// Returns true only for act 2852, after building or reactivating the CopyMapUI panel and
    /// hiding the main UI; any other act returns false.
    /// </summary>
    public static bool callBackHttpSenderOpenUI(int act)
    {
        // This handler builds the CopyMapUI prefab and checks the CopyMapUI instance to decide
        // whether a new panel is needed.
        if (act == 2852)
        {
            var copyMapUI = CopyMapUI.GetInstance();
            if (null == copyMapUI || null == copyMapUI.gameObject)
            {
                var obj = UIManager.MakeUI("UI/Prefabs/Panel-CopyMapUI", GameRoot.root_AllUI);
                obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, obj.transform.localPosition.z - 10);//把它向前移    
                obj.name = "Panel-CopyMapUI";
                Tools.setLayerRecursively(obj, 23);//layer
            }
            else
            {
                copyMapUI.gameObject.SetActive(true);
            }
            MainUI.HideMainUI();
            return true;
        }
        return false;
    }
}
