/*
 * Runs a gathering screen in one of two modes, picked from the current gather trigger. In skill
 * mode the player starts and stops repeated gather cycles on a full panel. In task mode one cycle
 * runs behind a slim progress bar, and the screen closes itself afterwards. Update turns
 * server-time progress into a percentage, and at 100 it sends a single request (act 651 or 504).
 * isStartSendMining blocks further sends until callBack restarts the cycle. callBack adds the
 * returned item to a six-line log and to per-item totals, spends stamina and stops the run when
 * stamina or bag space runs out, while OnMyClick handles the panel buttons around one static
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sdk;
using Games;

/// <summary>
/// Implements the network and touch listener interfaces so that request results arrive in callBack
/// and button clicks arrive in OnMyClick on this same instance.
/// </summary>
public class GatherUI : UI, Sdk.NetListener, Sdk.NetListenerEx, Sdk.TouchListener
{
    /// <summary>
    /// The single live instance. InitObj sets it from Awake and DestroyUI clears it, so the static
    /// methods see null whenever no screen exists.
    /// </summary>
    static GatherUI _self;

    private const string TAG = "GatherUI:";

    private UIPanel _mainPanel;

    private GameObject obj_Mining;
    private GameObject _mining_Lab_Title;
    private GameObject _mining_Lab_TitleName;             //挖矿-Lv1
    private GameObject _mining_Lab_Tl;                    //挖矿-体力值
    private GameObject _mining_Lab_ProgressBar;
    private GameObject _mining_Lab_StartOrStop;
    private GameObject _mining_tf_3;
    private GameObject _mining_tf_5L;
    private bool _isStartMining;
    private String _progressStr = string.Empty;
    private String _name_Mining;
    private float _progressValue;
    private List<String> _listStr_Contents;
    private List<String> _listStr_Times;
    private long _startTime_Mining;
    private long _endTime_Mining;
    /// <summary>
    /// Length of one gather cycle, in the units of GameData.GetServerTime. Update computes progress
    /// as elapsed * 100 / _time_Mining, so an elapsed 2500 gives 25.
    /// </summary>
    private long _time_Mining = 10000;
    /// <summary>
    /// Maps an item name to the total gathered in the current run. IBtn-Right replaces it at each
    /// start, callBack fills it, and Updata_MiningOver lists it.
    /// </summary>
    private Dictionary<String, int> _info_minings;

    private const int _consumeTl = 1;        //每次采集消耗的体力

    private GatherAreaData _lifeSkGather;

    private UILabel[] _lab_Contents;
    private UILabel[] _lab_Times;

    private GameObject _mining_Bar;
    private UISprite _sprBar_mining;
    private GameObject _mining_Over;            //生活技能采集完毕
    private GameObject _panel_OverList;         //列表
    private UILabel _Lab_5L;                    //采集白描
    /// <summary>
    /// True from the moment Update sends a request until callBack handles the result. It keeps
    /// Update from sending again while progress sits at 100.
    /// </summary>
    private bool isStartSendMining = false;

    private bool _isTaskGather = false;         //是否是任务采集

    private UIPanel _bar_Panel_Icon;                    //获取物品图片展示区
    private UILabel _bar_Lab_ProgressValue;             //标题-进度
    private UILabel _bar_Lab_Progress;                  //进度条显示
    private UILabel _bar_Lab_GoodsInfo;                 //获取的物品
    private UITexture _bar_Tex_Icon;                    //获取的物品图片
    private GameObject _bar_Spr_IconBg;                 //获取的物品底框
    /// <summary>
    /// callBack raises this when an item arrives. The next Update frame uses it to reset and
    /// restart the icon fly-out animation, then clears it.
    /// </summary>
    private bool _isPlayAnim;
    private float _bar_Panel_Icon_x;
    private float _bar_Panel_Icon_y;
    private float _bar_Panel_x_speed = 1f;
    private float _bar_Panel_x_addSpeed = 0.008f;
    /// <summary>
    /// Frame counter that moves the icon animation through its hold, drift and fade phases in
    /// Update.
    /// </summary>
    private int _bar_Panel_Count;

//----------------------------------: Static Method :----------------------------------
    public static String IsAllowOpenUI(int id, System.Object objEx)
    {
        // Returns "0" when no gather trigger exists, or when a task gather is requested while
        // GameData.stateUI is 705. It returns a message text when a skill check fails, and
        // String.Empty when every check passes.
        if (Game.GetInstance().myTrigger_Gather == null)
            return "0";
        if (Game.GetInstance().myTrigger_Gather.type_Trigger == MyTrigger.Type_Trigger.TYPE_TaskGather)
        {
            if (GameData.stateUI == 705)
                return "0";
        }
        else
        {
            // The second argument is 0 for a skill gather and 1 for a task gather, the same split
            // InitLifeOrTask uses.
            GatherAreaData lifeSkGather = new GatherAreaData(Game.GetInstance().myTrigger_Gather.num, 0);
            if (lifeSkGather == null)
            {
                return "无此采集！";
            }
            else if (lifeSkGather.GetLifeSkill() == null)
            {
                return "无此采集技能！";
            }
            else if (lifeSkGather.GetLifeSkill().GetLv() <= 0)
            {
                // A level of 0 or less counts as not learned. A learned skill below GetLimitLv,
                // such as level 2 against a limit of 3, falls to the next branch instead.
                return "您需要学会" + lifeSkGather.GetLifeSkill().GetName() + "技能！";
            }
            else if (lifeSkGather.GetLifeSkill().GetLv() < lifeSkGather.GetLimitLv())
            {
                return lifeSkGather.GetLifeSkill().GetName() + "技能等级不够！";
            }
        }
        return String.Empty;
    }

    public static UI OpenUI(int id, UI preUI = null, System.Object objEx = null)
    {
        // With no live instance, a new one is built from the prefab. UISet below then reads _self,
        // so it relies on the new object's Awake having run InitObj.
        if (_self == null || _self.gameObject == null)
        {
            GameObject go = UIManager.MakeUI("UI/Prefabs/Panel-GatherUI", GameRoot.root_AllUI);
            go.name = "Panel-GatherUI";
            Sdk.Tools.setLayerRecursively(go, 23);
        }
        else
        {
            _self.ShowUI();
        }
        // The gather mark stays hidden while this screen is open, and DestroyUI shows it again.
        GatherMark.GetInstance().HideMark();

        UIManager.UISet(id, _self, preUI);
        return _self;
    }

    /// <summary>
    /// 显示
    /// </summary>
    public override void ShowUI()
    {
        // Undoes background mode: the panel becomes visible again and the small progress bar is
        // hidden.
        _self.obj_Mining.GetComponent<UIPanel>().alpha = 1f;
        _self._mining_Bar.SetActive(false);
        base.ShowUI();
    }

    /// <summary>
    /// 销毁
    /// </summary>
    override
    public void DestroyUI()
    {
        // Ends the gather on the mark before destroying. Clearing _self makes the next OpenUI
        // build a fresh object instead of reusing a destroyed one.
        GatherMark.GetInstance().EndGather();
        base.DestroyUI();
        _self = null;
        GatherMark.GetInstance().ShowMark();
    }

    /// <summary>
    /// 更新生活或者任务
    /// </summary>
    private void InitLifeOrTask()
    {
        // Only configures the screen when no run is active; otherwise it just makes the panel
        // visible again and refreshes it.
        if (!_isStartMining)
        {
            if (Game.GetInstance().myTrigger_Gather == null)
            {
                // Without a trigger there is nothing to gather, so the screen closes right away.
                Print.printString("未进入采集点～～～");
                DestroyUI();
                return;
            }
            //** 是任务
            if (Game.GetInstance().myTrigger_Gather != null && Game.GetInstance().myTrigger_Gather.type_Trigger == MyTrigger.Type_Trigger.TYPE_TaskGather)
            {
                // A task gather starts its single cycle at once. It needs no button, and the full
                // panel is never shown.
                _isTaskGather = true;
                _lifeSkGather = new GatherAreaData(Game.GetInstance().myTrigger_Gather.num, 1);
                // Update_Mining still fills the names and labels, but it shows obj_Mining and
                // hides the bar, so the lines below reverse both.
                Update_Mining(_lifeSkGather);

                obj_Mining.SetActive(false);
                if (!_isStartMining)
                {
                    _isStartMining = true;
                    _startTime_Mining = GameData.GetServerTime();
                    _endTime_Mining = GameData.GetServerTime() + _time_Mining;
                }
                _progressValue = 0;

                _mining_Bar.SetActive(true);
                _sprBar_mining.fillAmount = _progressValue / 100f;
                _bar_Lab_ProgressValue.text = _progressValue + "%";

                GatherMark.GetInstance().StartGather();
                // Returns early so the full panel's alpha is not restored for a task gather.
                return;
            }
            //** 是生活技能
            else
            {
                // A skill gather only prepares the panel here. The cycle starts when the player
                // presses IBtn-Right.
                _lifeSkGather = new GatherAreaData(Game.GetInstance().myTrigger_Gather.num, 0);

                obj_Mining.SetActive(true);
                Update_Mining(_lifeSkGather);
            }
        }

        obj_Mining.GetComponent<UIPanel>().alpha = 1f;
        obj_Mining.GetComponent<UIPanel>().Refresh();
    }

    /// <summary>
    /// 获取实例
    /// </summary>
    public static GatherUI GetInstance()
    {
        return _self;
    }

    void Awake()
    {
        TouchCenter.registerListener(this);
        // Registers for touches before InitObj looks up the child objects that OnMyClick uses.
        InitObj();
    }

    /// <summary>
    /// 初始化对象
    /// </summary>
    void InitObj()
    {
        _self = this;

        // Every lookup below finds children by exact name, so renaming objects in the prefab
        // breaks these references.
        obj_Mining = Sdk.Tools.findObjInChild(this.gameObject, "Mining-UI");

        _mining_Lab_Title = Sdk.Tools.findObjInChild(obj_Mining, "Lab-Title");
        GameObject tf_1 = Sdk.Tools.findObjInChild(obj_Mining, "TF-1-TitleAndTl");
        _mining_Lab_TitleName = Sdk.Tools.findObjInChild(tf_1, "Lab-TitleName");
        _mining_Lab_Tl = Sdk.Tools.findObjInChild(tf_1, "Lab-Tl");

        _mining_Lab_ProgressBar = Sdk.Tools.findObjInChild(Sdk.Tools.findObjInChild(obj_Mining, "TF-2"), "Lab-ProgressBar");

        _mining_tf_3 = Sdk.Tools.findObjInChild(obj_Mining, "TF-3");

        _mining_Lab_StartOrStop = Sdk.Tools.findObjInChildAll(Sdk.Tools.findObjInChild(obj_Mining, "TF-4"), "Lab-StartOrStop");

        _mining_tf_5L = Sdk.Tools.findObjInChild(obj_Mining, "TF-5L");
        _Lab_5L = Sdk.Tools.findObjInChild(_mining_tf_5L, "Lab-5L").GetComponent<UILabel>();

        _mining_Bar = Sdk.Tools.findObjInChild(this.gameObject, "Mining-Bar");
        _sprBar_mining = Sdk.Tools.findObjInChildAll(_mining_Bar, "Spr-bar").GetComponent<UISprite>();
        _bar_Lab_ProgressValue = _mining_Bar.transform.FindChild("Lab-ProgressValue").GetComponent<UILabel>();
        _bar_Lab_Progress = _mining_Bar.transform.FindChild("Lab-Progress").GetComponent<UILabel>();
        _bar_Panel_Icon = _mining_Bar.transform.FindChild("Panel-Icon").GetComponent<UIPanel>();
        _bar_Lab_GoodsInfo = _bar_Panel_Icon.transform.FindChild("Lab-GoodsInfo").GetComponent<UILabel>();
        _bar_Tex_Icon = _bar_Panel_Icon.transform.FindChild("Tex-Icon").GetComponent<UITexture>();
        _bar_Spr_IconBg = _bar_Panel_Icon.transform.FindChild("Spr-Bg").gameObject;
    }

    void Start()
    {
        // The icon panel starts invisible, which keeps the animation branch in Update idle until
        // an item arrives.
        _bar_Panel_Icon.alpha = 0f;
        InitLifeOrTask();
    }

    void Update()
    {
        //*** 加载动画
        if (_isStartMining)
        {
            if (_progressValue < 100 && !isStartSendMining)
            {
                // The expression is computed in long integer arithmetic, so progress only takes
                // whole numbers. An elapsed 3456 with a cycle of 10000 gives 345600 / 10000 = 34.
                _progressValue = (GameData.GetServerTime() - _startTime_Mining) * 100 / _time_Mining;
                // A skill gather on the visible panel gets the text indicator. A task gather, or a
                // skill gather in background mode, gets the fill bar instead.
                if (!_isTaskGather && obj_Mining.GetComponent<UIPanel>().alpha > 0)
                {
                    // The highlighted dot moves with each whole percent. For example, 34 % 3 = 1
                    // highlights the second dot.
                    if (_progressValue % 3 == 0)
                    {
                        _progressStr = _name_Mining + "中[00ff00] ●[-] ● ● ";
                    }
                    else if (_progressValue % 3 == 1)
                    {
                        _progressStr = _name_Mining + "中 ●[00ff00] ●[-] ● ";
                    }
                    else if (_progressValue % 3 == 2)
                    {
                        _progressStr = _name_Mining + "中 ● ●[00ff00] ●[-] ";
                    }
                    // Elapsed time can pass the cycle length before a frame runs, for example
                    // 10500 gives 105, so the value is clamped to 100 for display.
                    if (_progressValue > 100f)
                    {
                        _progressValue = 100f;
                    }
                    _mining_Lab_ProgressBar.GetComponent<UILabel>().text = _progressStr + (int)_progressValue + "%";
                    _bar_Lab_ProgressValue.text = (int)_progressValue + "%";
                }
                else
                {
                    if (_progressValue > 100f)
                    {
                        _progressValue = 100f;
                    }
                    _sprBar_mining.fillAmount = _progressValue / 100f;
                    _bar_Lab_ProgressValue.text = _progressValue + "%";
                }
            }
            else if (_progressValue >= 100 && !isStartSendMining)
            {
                // The flag is set before sending, so the following frames skip both branches until
                // callBack resets it.
                isStartSendMining = true;

                if (!_isTaskGather)//生活编号
                    SendLifeGetGatherItem(Game.GetInstance().myTrigger_Gather.num);
                else         //任务编号
                    SendTaskGatherItem(Game.GetInstance().myTrigger_Gather.num);
            }
        }

        // Runs while a new play has been triggered or the icon is still fading.
        if (_isPlayAnim || _bar_Panel_Icon.alpha > 0)
        {
            if (_isPlayAnim)
            {
                // Each play starts at full alpha from local position (0, 90) with the counter at
                // 0.
                _bar_Panel_Icon.alpha = 1f;
                _bar_Panel_Icon_x = 0f;
                _bar_Panel_Icon_y = 90f;
                _bar_Panel_Count = 0;
            }
            // Counts 0 to 20 hold still (21 frames). Counts 21 to 40 drift right and up by 1 per
            // frame. Past 40, speed grows by 0.008 per frame and alpha drops 0.02 per frame, which
            // takes about 50 frames to reach 0.
            if (_bar_Panel_Count > 40)
            {
                _bar_Panel_x_speed += _bar_Panel_x_addSpeed;
                _bar_Panel_Icon_x += _bar_Panel_x_speed;
                _bar_Panel_Icon_y += 1f;
                _bar_Panel_Icon.alpha -= 0.02f;
            }
            else if (_bar_Panel_Count > 20)
            {
                _bar_Panel_Count++;
                _bar_Panel_Icon_x += _bar_Panel_x_speed;
                _bar_Panel_Icon_y += 1f;
            }
            else
            {
                _bar_Panel_Count++;
            }

            _isPlayAnim = false;
            _bar_Panel_Icon.transform.localPosition = new Vector3(_bar_Panel_Icon_x, _bar_Panel_Icon_y, _bar_Panel_Icon.transform.localPosition.z);

            // A task gather ends once the icon has fully faded, which shuts the bar and the whole
            // screen.
            if (_isTaskGather && _bar_Panel_Icon.alpha <= 0)
            {
                _mining_Bar.SetActive(false);
                DestroyUI();
            }
        }
    }

    /// <summary>
    /// 更新采集界面
    /// </summary>
    private void Update_Mining(GatherAreaData lifeSkGather)
    {
        // Leaves every label untouched when no gather data is given.
        if (lifeSkGather == null || lifeSkGather == null)
        {
            return;
        }
        // New six-slot label arrays are built on each call. Their length also caps the number of
        // log lines callBack keeps.
        _lab_Contents = new UILabel[6];
        _lab_Times = new UILabel[6];
        _sprBar_mining.fillAmount = 1f;
        _mining_Bar.SetActive(false);
        obj_Mining.SetActive(true);

        // Types 5, 6 and 7 choose the activity name. Any other value leaves _name_Mining as it was
        // before.
        if (lifeSkGather.GetType() == 5)
        {
            _name_Mining = "挖矿";
        }
        else if (lifeSkGather.GetType() == 6)
        {
            _name_Mining = "伐木";
        }
        else if (lifeSkGather.GetType() == 7)
        {
            _name_Mining = "采集";
        }

        _Lab_5L.text = "● 可" + _name_Mining + "物 ●";

        _mining_Lab_Title.GetComponent<UILabel>().text = _name_Mining;
        //*** 采集等级
        if (lifeSkGather.GetLifeSkill() != null)
        {
            _mining_Lab_TitleName.GetComponent<UILabel>().text = _name_Mining + " Lv." + lifeSkGather.GetLifeSkill().GetLv();
        }
        //*** 体力
        _mining_Lab_Tl.GetComponent<UILabel>().text = GameData.mainRole.CurTl + "/" + GameData.mainRole.MaxTl;

        _mining_Lab_ProgressBar.GetComponent<UILabel>().text = String.Empty;
        _mining_Lab_StartOrStop.GetComponent<UILabel>().text = "开始";


        /// <summary>
        /// 更新日志
        /// </summary>
        for (int i = 0; i < _lab_Contents.Length; i++)
        {
            // Log rows are found by the names Lab-Content-1..6 and Lab-Time-1..6 and emptied.
            _lab_Contents[i] = Sdk.Tools.findObjInChild(_mining_tf_3, "Lab-Content-" + (i + 1)).GetComponent<UILabel>();
            _lab_Times[i] = Sdk.Tools.findObjInChild(_mining_tf_3, "Lab-Time-" + (i + 1)).GetComponent<UILabel>();
            _lab_Contents[i].text = String.Empty;
            _lab_Times[i].text = String.Empty;
        }

        _progressValue = 0f;
        _progressStr = _name_Mining + "中[ffff00] ●[-] ● ● " + _progressValue + "%";

        /**
         * 这里要显示 所有可获得物品说明，最多4个
         * 能够获得的显示亮得，不能获得显示灰色的
         */
        Goods[] goodsAll = lifeSkGather.GetCanGainGoodsAll();
        // goodsAll lists everything the area can give, and goods lists what the player can gain
        // now.
        Goods[] goods = lifeSkGather.GetCanGainGoods();
        int goodsCanGainNum = 0;
        _bar_Lab_Progress.text = _name_Mining + "中";

        // Without a goods list, the item preview section is hidden and the method ends.
        if (goodsAll == null)
        {
            _mining_tf_5L.SetActive(false);
            return;
        }
        if (goods != null)
        {
            goodsCanGainNum = goods.Length;
        }

        _mining_tf_5L.SetActive(true);
        // Fills up to four slots from goodsAll. Slots before goods.Length lose their grey
        // background. For example, with 3 goods and 2 gainable, slots 1 and 2 look bright, slot 3
        // stays grey and slot 4 is hidden. The match is by position only.
        for (int i = 0; i < 4; i++)
        {
            GameObject tf_Grid = Sdk.Tools.findObjInChild(_mining_tf_5L, "TF-Grid-" + (i + 1));
            GameObject lab = Sdk.Tools.findObjInChild(tf_Grid, "Lab-" + (i + 1));
            GameObject tex_Icon = Sdk.Tools.findObjInChild(tf_Grid, "Tex-" + (i + 1) + "-Icon");
            GameObject tex_Bg = Sdk.Tools.findObjInChild(tf_Grid, "Tex-" + (i + 1) + "-FBg");
            tex_Bg.SetActive(true);
            tf_Grid.SetActive(false);

            if (goodsAll != null && i < goodsAll.Length)
            {
                if (lab != null)
                {
                    lab.SetActive(true);
                    lab.GetComponent<UILabel>().text = goodsAll[i].GoodsName;
                }
                if (tex_Icon != null)
                {
                    tex_Icon.SetActive(true);
                    tex_Icon.GetComponent<UITexture>().mainTexture = Sdk.Tools.Load(goodsAll[i].GetIcon(), typeof(Texture)) as Texture;
                }
                if (i < goodsCanGainNum)
                {
                    tex_Bg.SetActive(false);
                }
                tf_Grid.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 更新采集完再次采集的界面
    /// </summary>
    private void Updata_MiningOver()
    {
        // Finds the summary objects on the first call. _mining_Over is only assigned here, so
        // callers run this method before they activate _mining_Over.
        if (_panel_OverList == null)
        {
            _mining_Over = Sdk.Tools.findObjInChild(this.gameObject, "Mining-Over");
            _panel_OverList = Sdk.Tools.findObjInChildAll(_mining_Over, "Panel-OverList");
        }

        // With no totals recorded, the list is hidden and nothing is rebuilt.
        if (_info_minings == null || _info_minings.Count <= 0)
        {
            _panel_OverList.SetActive(false);
            return;
        }

        _panel_OverList.SetActive(true);

        GameObject lab = Sdk.Tools.findObjInChild(_panel_OverList, "Lab-Over");
        // Collects the earlier clones first, keeping the Lab-Over template, and destroys them
        // after the loop so the transform children are not changed mid-iteration.
        List<Transform> removeTfs = new List<Transform>();
        foreach (Transform t in _panel_OverList.transform)
        {
            if (!t.name.Equals(lab.name))
            {
                removeTfs.Add(t);
            }
        }
        for (int i = 0; i < removeTfs.Count; i++)
        {
            GameObject.Destroy(removeTfs[i].gameObject);
        }

        float y = lab.transform.localPosition.y;
        int index = 0;

        // Two-column layout: an even index sits at the template's x and an odd index 145 further
        // right, and y drops 29 after each odd index. For example, three items land at (x, y),
        // (x+145, y) and (x, y-29).
        foreach (KeyValuePair<String, int> kv in _info_minings)
        {
            GameObject labClone = GameObject.Instantiate(lab, lab.transform.localPosition, lab.transform.localRotation) as GameObject;
            if (labClone == null)
            {
                continue;
            }

            labClone.SetActive(true);
            labClone.transform.parent = lab.transform.parent;
            labClone.name = lab.name + index;
            labClone.transform.localScale = lab.transform.localScale;

            // Each line shows the item name and its total for the run.
            labClone.GetComponent<UILabel>().text = kv.Key + " x" + kv.Value;
            float x = lab.transform.localPosition.x;
            if (index % 2 == 1)
            {
                x += 145;
            }
            labClone.transform.localPosition = new Vector3(x, y, 0);

            if (index % 2 == 0)
            {
                x += 145;
            }
            else
            {
                y -= 29;
            }

            index++;
        }

        // The template is hidden so that only the clones show.
        lab.SetActive(false);
    }

    /// <summary>
    /// 静态方法，更新生活采集体力状态
    /// </summary>
    public static void UpdateMiningTl()
    {
        // Lets stamina changes made elsewhere refresh the label, but only while the instance
        // exists and its panel is active.
        if (_self != null && _self.obj_Mining != null && _self.obj_Mining.activeSelf)
        {
            _self._mining_Lab_Tl.GetComponent<UILabel>().text = GameData.mainRole.CurTl + "/" + GameData.mainRole.MaxTl;
        }
    }

//------------------------------: 发送接收 :------------------------------
    public void callBack(int act, int result, String strData)
    {

    }

    public void callBack(int act, int result, String strData, String sendDebugInfo, System.Object objEx)
    {
        // Any exception is logged by the catch below and not rethrown, so state stays as it was at
        // the point of failure.
        try
        {
            Sdk.Print.printString(TAG + "联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);

            //发送OK
            if (result == 0)
            {
                // Result of SendLifeGetGatherItem. The cycle is reset before the response is
                // parsed, so the next cycle counts from the time the response arrived, whatever it
                // holds.
                if (act == 651)
                {
                    bool isStop = false;
                    _progressValue = 0;
                    isStartSendMining = false;
                    _startTime_Mining = GameData.GetServerTime();
                    _endTime_Mining = _startTime_Mining + _time_Mining;

                    TinyJSON.JSONObject j = TinyJSON.JSON.Load(strData);

                    // The first element holds the item data, and the last element holds the gained
                    // count.
                    if (j != null && j.Count > 0 && j[0] != null && j[0].Count > 0)
                    {
                        Item item = new Item(j[0][0]);
                        Goods.UpdateGoodsByJson(act, 1, j[0], GameData.mainRole);

                        //*** 计算
                        bool isExist = false;
                        // The count is read as an int for the totals and the bar, and as a String
                        // for the log line.
                        int num = (int)j[j.Count - 1];
                        // Relies on the dictionary and log lists created when IBtn-Right started
                        // the run. The break leaves the loop straight after the write, so the
                        // enumerator is not advanced over a changed dictionary.
                        foreach (KeyValuePair<String, int> kv in _info_minings)
                        {
                            if (kv.Key.Equals(item.GoodsName))
                            {
                                _info_minings[kv.Key] += num;

                                isExist = true;
                                break;
                            }
                        }
                        if (!isExist)
                        {
                            _info_minings.Add(item.GoodsName, num);
                        }

                        //*** log
                        _listStr_Contents.Add("获得： " + item.GoodsName + "  x" + (String)j[j.Count - 1]);
                        _bar_Lab_GoodsInfo.text = item.GoodsName + " X" + num;
                        _isPlayAnim = true;
                        _bar_Tex_Icon.mainTexture = Sdk.Tools.Load(item.GetIcon(), typeof(Texture)) as Texture;
                    }
                    else
                    {
                        // An empty response still adds a log line, in this case a failure entry.
                        _listStr_Contents.Add(_name_Mining + "失败");
                        isStop = true;
                    }
                    // Each log line is paired with a timestamp line.
                    _listStr_Times.Add(Sdk.Tools.getTimeStr4(GameData.GetServerTime()));
                    // Only the newest six entries are kept. A seventh entry drops the oldest, and
                    // the rows below are written oldest first.
                    if (_listStr_Contents.Count > _lab_Contents.Length)
                    {
                        _listStr_Contents.Remove(_listStr_Contents[0]);
                    }
                    if (_listStr_Times.Count > _lab_Contents.Length)
                    {
                        _listStr_Times.Remove(_listStr_Times[0]);
                    }
                    for (int i = _lab_Contents.Length - 1; i >= 0; i--)
                    {
                        if (i < _listStr_Times.Count)
                        {
                            _lab_Contents[i].text = _listStr_Contents[i];
                        }
                        if (i < _listStr_Times.Count)
                        {
                            _lab_Times[i].text = _listStr_Times[i];
                        }
                    }


                    // Every 651 response, including one that returned no item, spends one stamina
                    // and refreshes the label.
                    GameData.mainRole.AddCurTl(-1, act, 1, string.Empty);
                    _mining_Lab_Tl.GetComponent<UILabel>().text = GameData.mainRole.CurTl + "/" + GameData.mainRole.MaxTl;
                    // The run stops when stamina reaches 0 or the bag has no free slot. The
                    // summary panel opens if anything was gathered.
                    if (GameData.mainRole.CurTl <= 0 || GameData.mainRole.GetBagSurplusGrid() <= 0)
                    {
                        _isStartMining = false;
                        _startTime_Mining = GameData.GetServerTime();
                        _endTime_Mining = GameData.GetServerTime() + _time_Mining;

                        /// <summary>
                        /// 更新按钮等等状态
                        /// </summary>
                        _mining_Lab_StartOrStop.GetComponent<UILabel>().text = "开始";
                        if (_info_minings != null && _info_minings.Count > 0)
                        {
                            Updata_MiningOver();
                            _mining_Over.SetActive(true);
                        }
                        _mining_Lab_ProgressBar.GetComponent<UILabel>().text = String.Empty;
                        // Passes false because a more specific alert follows below.
                        StopGather(false);

                        //*** 体力为0，停止采集！
                        String str = "体力为0，停止" + _name_Mining + "！";
                        // When the bag is full, its message replaces the stamina message.
                        if (GameData.mainRole.GetBagSurplusGrid() <= 0)
                        {
                            //*** 背包空间不够，停止采集！
                            str = "背包空间不够，停止" + _name_Mining + "！";
                        }
                        UI_Alert.ShowAlert(str, 1f);
                    }
                }
                else if (act == 504)
                {
                    // Result of SendTaskGatherItem. A task run is a single cycle, so it ends here.
                    // The icon animation then plays, and Update closes the screen once it fades.
                    _isStartMining = false;
                    _progressValue = 0;
                    isStartSendMining = false;
                    _isStartMining = false;
                    TinyJSON.JSONObject json_mission = TinyJSON.JSON.Load(strData);
                    if (json_mission != null && json_mission.Count > 0)
                    {
                        // Same layout as the 651 response: the item is in the first element and
                        // the count is in the last.
                        int num_GetItem = (int)json_mission[json_mission.Count - 1];
                        Item item = new Item(json_mission[0][0]);

                        _bar_Lab_GoodsInfo.text = item.GoodsName + " X" + num_GetItem;
                        _isPlayAnim = true;
                        _bar_Tex_Icon.mainTexture = Sdk.Tools.Load(item.GetIcon(), typeof(Texture)) as Texture;

                        Goods.UpdateGoodsByJson(act, 1, json_mission[0], GameData.mainRole);
                    }
                }
            }
            else if (act == 651 || act == 504)
            {
                // A failed request releases the pending flag and restarts the cycle timing.
                isStartSendMining = false;
                _progressValue = 0;
                _startTime_Mining = GameData.GetServerTime();
                _endTime_Mining = _startTime_Mining + _time_Mining;
                // A failed task request closes the screen, while a failed skill request just
                // starts a new cycle.
                if (act == 504)
                {
                    _isStartMining = false;
                    DestroyUI();
                }
            }
        }
        catch (Exception e)
        {
            Print.printException(e);
        }
    }

    /// <summary>
    /// 发送采集请求（生活技能）
    /// </summary>
    private void SendLifeGetGatherItem(int num)
    {
        // Request layout: short act, long server time, UTF session id (empty when null), int
        // gather number. SendTaskGatherItem uses the same layout with act 504.
        short act = 651;
        Sdk.DataOutputStream dos = new Sdk.DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : String.Empty);
        dos.writeInt(num);
        String sendDebugInfo = "发送生活-获取采集物品：采集编号：" + num;
        Print.printString(TAG + "SendLifeGetGatherItem=" + sendDebugInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, null, true, 4000L);
    }

    /// <summary>
    /// 发送采集请求（任务采集）
    /// </summary>
    private void SendTaskGatherItem(int num)
    {
        // Same layout as SendLifeGetGatherItem; only the act value differs.
        short act = 504;
        Sdk.DataOutputStream dos = new Sdk.DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : String.Empty);

        dos.writeInt(num);
        String sendDebugInfo = "发送生活-获取任务采集物品：采集编号：" + num;
        Print.printString(TAG + "SendTaskGatherItem=" + sendDebugInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, null, true, 4000L);
    }

//------------------------------: Button :------------------------------
    /// <summary>
    /// 点击事件回调。该方法在主线程中执行
    /// </summary>
    /// <param name="sender">响应此事件的遮罩对象</param>
    public bool OnMyClick(GameObject sender)
    {
        // Returning false while a request waits for its result leaves the click unhandled by this
        // screen.
        if (GameData.httpSender.NetNeedWaitResult() ||
            _self == null ||
            obj_Mining == null)
        {
            return false;
        }

        if (obj_Mining.activeSelf)
        {
            /// <summary>
            /// 采集完毕
            /// </summary>
            if (_mining_Over != null && _mining_Over.activeSelf)
            {
                // OK on the summary clears the log rows and hides the summary. Other names fall
                // through to the buttons below.
                if (sender.name.StartsWith("IBtn-OverOk"))
                {
                    for (int i = _lab_Contents.Length - 1; i >= 0; i--)
                    {
                        _lab_Contents[i].text = String.Empty;
                        _lab_Times[i].text = String.Empty;
                    }
                    _mining_Lab_ProgressBar.GetComponent<UILabel>().text = String.Empty;
                    _mining_Over.SetActive(false);
                    return true;
                }
            }
            /// <summary>
            /// 采集
            /// </summary>
            //*** 关闭
            if (sender.name.StartsWith("Btn-MiningClose"))
            {
                // Closing is refused while a run is active, so a run must be stopped first.
                if (_isStartMining)
                {
                    //**** 正在{0}，不能关闭界面
                    UI_Alert.ShowAlert(String.Format(SysMsg.GetAlertContentByNum(253), _name_Mining), 1f);
                    return true;
                }
                DestroyUI();
                return true;
            }
            //*** 后台挂机
            else if (sender.name.StartsWith("IBtn-Left"))
            {
                // Background mode hides the panel with alpha 0 rather than deactivating it.
                // obj_Mining stays active, so this method still receives clicks, and the bar shows
                // progress instead.
                if (!_isStartMining)
                {
                    //**** 请先{0}操作！
                    UI_Alert.ShowAlert(String.Format(SysMsg.GetAlertContentByNum(254), _name_Mining), 1f);
                    return true;
                }

                _mining_Bar.SetActive(true);
                _sprBar_mining.fillAmount = _progressValue / 100f;
                _bar_Lab_ProgressValue.text = _progressValue + "%";
                obj_Mining.GetComponent<UIPanel>().alpha = 0;

                GameData.stateUI = 0;
                GatherMark.GetInstance().ShowMark();
                return true;
            }
            //*** 开始停止
            else if (sender.name.StartsWith("IBtn-Right"))
            {
                // A stamina of at least 1 is required before this button does anything.
                Role role = GameData.mainRole;
                if (role.CurTl < 1)
                {
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(255), 1f);
                    return true;
                }
                if (!_isStartMining)
                {
                    // A start also requires a free bag slot.
                    if (GameData.mainRole.GetBagSurplusGrid() <= 0)
                    {
                        UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(256), 1f);
                        return true;
                    }
                    // Starting resets the timer, the log lists and the totals. Update then drives
                    // the cycles until a stop.
                    _isStartMining = true;
                    _startTime_Mining = GameData.GetServerTime();
                    _endTime_Mining = GameData.GetServerTime() + _time_Mining;
                    _mining_Lab_StartOrStop.GetComponent<UILabel>().text = "停止";
                    _progressValue = 0f;
                    _progressStr = _name_Mining + "中[ffff00] ●[-] ● ● " + _progressValue + "%";
                    _info_minings = null;
                    _listStr_Contents = new List<String>();
                    _listStr_Times = new List<String>();
                    _info_minings = new Dictionary<string, int>();


                    GatherMark.GetInstance().StartGather();

                    //**** 开始{0}任务！
                    UI_Alert.ShowAlert(String.Format(SysMsg.GetAlertContentByNum(257), _name_Mining), 1f);


                }
                else
                {
                    StopGather(true);
                }
                return true;
            }
            //*** 返回采集页面
            else if (sender.name.StartsWith("IBtn-Mining"))
            {
                // Leaves background mode: the full panel comes back and the small bar is hidden.
                obj_Mining.GetComponent<UIPanel>().alpha = 1f;
                _mining_Bar.SetActive(false);
                obj_Mining.GetComponent<UIPanel>().Refresh();
                return true;
            }
            else
            {
                //***** 如果不点击自己界面的按钮就返回false
                if (obj_Mining.GetComponent<UIPanel>().alpha >= 1.0f)
                {
                    return false;
                }
            }


        }

        return false;
    }

    /// <summary>
    /// 点击事件回调。该方法在主线程中执行
    /// </summary>
    /// <param name="sender">响应此事件的遮罩对象</param>
    public bool OnMyPress(GameObject sender)
    {
        // Presses are never handled by this screen.
        return false;
    }

    /// <summary>
    /// 停止生活技能
    /// </summary>
    private void StopGather(bool isShowAlert)
    {
        // Restores the full panel and ends the run. When anything was gathered, the summary is
        // rebuilt and shown. IBtn-Right passes true to show the stopped alert, and callBack passes
        // false because it shows its own.
        obj_Mining.GetComponent<UIPanel>().alpha = 1f;
        _mining_Bar.SetActive(false);
        _isStartMining = false;
        _startTime_Mining = GameData.GetServerTime();
        _endTime_Mining = GameData.GetServerTime() + _time_Mining;

        /// <summary>
        /// 更新按钮等等状态
        /// </summary>
        _mining_Lab_StartOrStop.GetComponent<UILabel>().text = "开始";
        if (_info_minings != null && _info_minings.Count > 0)
        {
            Updata_MiningOver();
            _mining_Over.SetActive(true);
        }

        _mining_Lab_ProgressBar.GetComponent<UILabel>().text = String.Empty;
        GatherMark.GetInstance().EndGather();
        //*** {0}停止
        if (isShowAlert)
            UI_Alert.ShowAlert(String.Format(SysMsg.GetAlertContentByNum(258), _name_Mining), 1f);//*** 采集任务停止

    }

}
