/*
 * Drives an NGUI panel for an endless mode in which progress is split into levels of five waves
 * each, counted from GameData.mainRole.endlessAltar.BeingPassed. Awake caches child controls and
 * stores the instance in a static field. Start builds pooled rank, reward and marquee widgets,
 * then calls SetShowLevel, the central redraw that updates the wave tips, monster slots, paged
 * rewards, five-cell progress strip and level buttons. Clicks arrive through the TouchCenter
 * listener and either move the viewed level or wave, or send a binary request through
 * GameData.httpSender. Replies return through callBack, and battle wins arrive through the static
 * GetBattleResult; both update the shared endlessAltar data before redrawing.
 */
using System;
using System.Collections.Generic;
using Sdk;
using TinyJSON;
using UnityEngine;

/// <summary>
/// Receives clicks as a touch listener and server replies as a net listener. Most of its state is
/// the pair ShowLevel and ShowPass, which selects the level and the 0-based wave being viewed.
/// </summary>
public class EndlessAltarUI : UI, Sdk.NetListener, Sdk.NetListenerEx, Sdk.TouchListener
{
    private const string TAG = "EndlessAltarUI: ";
    // ★ 静态引用：方便外部脚本调用内部方法。会在 Awake方法 里设置
    private static EndlessAltarUI self;

    // ▽ 控件
    private GameObject _btnClose;               // 按钮 - 关闭界面
    private PetBlessButton _btnRank;            // 按钮 - 切换排行信息
    private GameObject _objRank;                // 物体 - 排行信息界面（只是作一个所有界面统一管理的容器）
    private GameObject _objPlayerClone;         // 物体 - 无尽祭坛界面玩家元素（克隆用）
    private GameObject _objRewardClone;         // 物体 - 无尽祭坛界面奖励元素（克隆用）
    private List<EA_PlayerInfo> _listLeftRank = new List<EA_PlayerInfo>();
    private GameObject _objLeftParent;          // 物体 - 通关玩家列表父物体
    private UILabel _labLeftRankTip;            // 标签 - 左侧列提示文字
    private List<EA_PlayerInfo> _listRightRank = new List<EA_PlayerInfo>();
    private GameObject _objRightParent;         // 物体 - 挑战玩家列表父物体
    private UILabel _labRightRankTip;           // 标签 - 右侧列提示文字
    private PetBlessButton _btnReward;          // 按钮 - 切换奖励信息
    private GameObject _objRewardsParent;       // 物体 - 奖励信息界面
    private List<EA_RewardInfo> _listReward = new List<EA_RewardInfo>();
    private PageControl _pageControl;           // 物体 - 翻页器
    private UILabel _labMarquee;                // 标签 - 滚动条
    private List<UILabel> _listFreeLabel = new List<UILabel>(); // 控件缓冲池
    private List<UILabel> _listBusyLabel = new List<UILabel>(); // 正在使用的控件
    private UILabel _labCurLevel;               // 标签 - 当前关卡
    private UISprite[] _spCurStars = new UISprite[3]; // 精灵 - 当前关卡的最好成绩星星数
    private int _showLevel = 1;                 // 要展现的关卡编号（这个关卡编号取最大值为当前最高关卡编号）
    /// <summary>
    /// Setting this property only changes the field and the level label. Callers that need the
    /// whole panel to follow must go through SetShowLevel.
    /// </summary>
    public int ShowLevel
    {
        get
        {
            return _showLevel;
        }
        set
        {
            _showLevel = value;
            if (_labCurLevel)
            {
                _labCurLevel.text = "第" + _showLevel + "层";
            }
        }
    }
    /// <summary>
    /// Level that holds the next wave to fight. BeingPassed is the global count of cleared waves.
    /// For example, 4 cleared gives ceil(5/5)=1, and 5 cleared gives ceil(6/5)=2. The result is
    /// clamped to 1..999.
    /// </summary>
    public int LastestLevel // 历史最新层数，根据到达第几波数计算
    {
        get
        {
            return Mathf.Clamp(Mathf.CeilToInt((GameData.mainRole.endlessAltar.BeingPassed + 1) / 5f), 1, 999);
        }
    }
    /// <summary>
    /// 0-based wave within ShowLevel. SetShowLevel clamps it to 0..4, and the wave labels show it
    /// plus one.
    /// </summary>
    private int _showPass;                      // 展示第几波
    public int ShowPass
    {
        get
        {
            return _showPass;
        }
        set
        {
            _showPass = value;
        }
    }
    private GameObject _objCurStars;            // 物体 - 当前关卡的星星图（只是作一个三颗星统一管理的容器）
    private UILabel _labStarsTip;               // 标签 - 星星提示文字
    private int _curStars;                      // 当前关卡的最好成绩星星数
    /// <summary>
    /// A value of 0 hides the star group and shows the tip label instead. Otherwise the first
    /// _curStars sprites get one sprite name and the remaining sprites get the other. For example,
    /// 2 gives slots 0 and 1 the first name and slot 2 the second.
    /// </summary>
    public int CurStars
    {
        get
        {
            return _curStars;
        }
        set
        {
            _curStars = value;
            if (_spCurStars == null)
            {
                return;
            }
            if (_curStars == 0)
            {
                _labStarsTip.enabled = true;
                _objCurStars.SetActive(false);
                return;
            }
            _labStarsTip.enabled = false;
            _objCurStars.SetActive(true);
            for (int i = 0; i < _spCurStars.Length; i++)
            {
                if (i < _curStars)
                {
                    _spCurStars[i].spriteName = "menubg_sts03";
                }
                else
                {
                    _spCurStars[i].spriteName = "menubg_sts06";
                }
            }
        }
    }
    private UILabel _labBestLevel;              // 标签 - 最高关卡提示
    private int _bestLevel;                     // 最高关卡
    /// <summary>
    /// A value of 0 means no level has been completed yet. It shows "无" and hides the best-star
    /// group.
    /// </summary>
    public int BestLevel
    {
        get
        {
            return _bestLevel;
        }
        set
        {
            _bestLevel = value;
            if (_labBestLevel)
            {
                if (_bestLevel == 0)
                {
                    _labBestLevel.text = "无";
                    _objBestStars.SetActive(false);
                }
                else
                {
                    _objBestStars.SetActive(true);
                    _labBestLevel.text = "第" + value + "层";
                }
            }
        }
    } 
    private UISprite[] _spBestStars = new UISprite[3]; // 精灵 - 最高关卡的星星
    /// <summary>
    /// Write-only. The stars are filled the same way as CurStars, but the group is never hidden
    /// here; BestLevel controls whether it is visible.
    /// </summary>
    public int BestStars
    {
        set
        {
            if (_spBestStars == null)
            {
                return;
            }
            for (int i = 0; i < _spBestStars.Length; i++)
            {
                if (i < value)
                {
                    _spBestStars[i].spriteName = "menubg_sts03";
                }
                else
                {
                    _spBestStars[i].spriteName = "menubg_sts06";
                }
            }
        }
    }
    private GameObject _objBestStars;           // 物体 - 星星图（只是作一个三颗星统一管理的容器）
    private EA_PetInfo _lastSelected;           // 物体 - （脚本：EA_PetInfo）上一次模型选中的怪物
    private GameObject _btnSweep;               // 按钮 - 自动战斗按钮
    private GameObject _btnReset;               // 按钮 - 重置关卡按钮
    private UILabel _labResetCost;              // 标签 - 重置要花费多少钻石
    private int _resetCost;                     // 重置要花费多少钻石
    public int ResetCost
    {
        get
        {
            return _resetCost;
        }
        set
        {
            _resetCost = value;
            if (_labResetCost)
            {
                _labResetCost.text = value + string.Empty;
            }
        }
    }
    private UILabel _labResetLeftCount;         // 标签 - 还可重置次数
    private int _resetLeftCount;                // 还可重置次数
    /// <summary>
    /// SetShowLevel sets this to 3 minus the resets already used on the level. OnBtnReset refuses
    /// to reset when it reaches 0 or below.
    /// </summary>
    public int ResetLeftCount
    {
        get
        {
            return _resetLeftCount;
        }
        set
        {
            _resetLeftCount = value;
            if (_labResetLeftCount)
            {
                _labResetLeftCount.text = "重置当前层，今日还剩" + value + "次";
            }
        }
    }
    /// <summary>
    /// Index 0 is the previous wave, index 1 the shown wave, and index 2 the next wave. SetPassTip
    /// hides whichever side does not exist.
    /// </summary>
    private UILabel[] _labPassTip = new UILabel[3];     // 标签 - 中间3个波数的提示
    private GameObject _btnThirdLeft;           // 按钮 - 修改波数向左按钮，左边没有波数时为null
    private GameObject _btnThirdRight;          // 按钮 - 修改波数向右按钮，右边没有波数时为null
    /// <summary>
    /// These are fixed slot components that are reused for every wave. Only their data and
    /// visibility change.
    /// </summary>
    private EA_PetInfo[] _threeMonsterInfo = new EA_PetInfo[3]; //  要展现的怪物列表
    private GameObject _btnChallenge;           // 按钮 - 挑战关卡
    /// <summary>
    /// Progress strip with one cell per wave of the viewed level. SetPassState fills it.
    /// </summary>
    private EA_ChallengeState[] _fiveChallengeState = new EA_ChallengeState[5]; // 下方5格的挑战情况
    private GameObject _objPyramid;             // 物体 - 尖尖
    private GameObject _btnDownLeft;            // 按钮 - 左侧切换挑战关卡
    private GameObject _btnDownRight;           // 按钮 - 右侧切换挑战关卡
    private UILabel _labDownLeft;               // 标签 - 上一层编号
    private UILabel _labDownRight;              // 标签 - 下一层编号

    /// <summary>
    /// State 0 is the monster-model view; it has no button of its own and is entered by clicking a
    /// monster slot.
    /// </summary>
    private int curState = -1;                  // 大按钮状态，-1无效，0挑战，1排行信息，2奖励信息
    /// <summary>
    /// Model object returned by UIRole.SetUIRole. Hiding its parent is how the model view is
    /// closed, and the code uses its activeSelf as the test for whether the model is showing.
    /// </summary>
    private GameObject _objMonster;             // 怪物模型
    private UIRole uIRole;                      // 模型显示类

    /// <summary>
    /// Units per second added to each marquee label's x position. The negative value scrolls the
    /// labels to the left.
    /// </summary>
    [SerializeField]
    private float speed = -50f;                 // 滚动条速度

    /// <summary>
    /// One row per reward. Column 0 is the type code, which decides how SetRewards reads the
    /// remaining columns.
    /// </summary>
    private object[][] _rewards;                // 当前波数的奖励
    /// <summary>
    /// True when rank rows for the current wave were already requested. SetCurPass clears it
    /// whenever the wave changes while the rank panel is hidden, so the next switch to the rank
    /// panel fetches fresh data.
    /// </summary>
    private bool _getRankInfo;                  // 已获取排名信息

    public EndlessAltarUI()
    {
    }
    /// <summary>
    /// The first call instantiates the prefab and hides the main camera; later calls only
    /// reactivate the panel. Both UISet and the return value use self, which is assigned in Awake,
    /// so the panel's Awake must have run during MakeUI.
    /// </summary>
    public static UI OpenUI(int id, UI preUI = null, object objEx = null)
    {
        if (self == null)
        {
            GameObject gameObject = UIManager.MakeUI("UI/Prefabs/Panel-EndlessAltarUI", GameRoot.root_AllUI);
            gameObject.name = "Panel-EndlessAltarUI";
            Globals.HideMainCamera();
        }
        else
        {
            self.gameObject.SetActive(true);
        }
        UIManager.UISet(id, self, preUI);
        return self;
    }
    /// <summary>
    /// Closes any open sweep panel and clears the global role display before the base teardown.
    /// Nulling self makes the next OpenUI build a fresh panel.
    /// </summary>
    public override void DestroyUI()
    {
        if (EA_SweepUI.GetInstance())
        {
            EA_SweepUI.GetInstance().DestroyUI();
        }
        Globals.uIRole.Clear();
        Globals.ShowMainCamera();
        base.DestroyUI();
        self = null;
    }
    /// <summary>
    /// Looks up every control by child name. These paths must match the prefab hierarchy, or the
    /// GetComponent calls that follow fail. It also wires the page callbacks and the monster click
    /// callback.
    /// </summary>
    private void Awake()
    {
        this._btnClose = Tools.findObjInChild(base.gameObject, "Btn-close");
        EndlessAltarUI.self = this;

        GameObject go = Tools.findObjInChild(base.gameObject, "Clone");
        this._objPlayerClone = Tools.findObjInChild(go, "PlayerElement");
        this._objRewardClone = Tools.findObjInChild(go, "RewardElement");

        GameObject goPanelLeft = Tools.findObjInChild(base.gameObject, "Panel-Left");
        this._btnRank = Tools.findObjInChild(goPanelLeft, "Btn-rank").GetComponent<PetBlessButton>();
        this._objRank = Tools.findObjInChild(goPanelLeft, "Rank");
        this._objLeftParent = Tools.findObjInChild(this._objRank, "Left");

        this._labLeftRankTip = Tools.findObjInChild(this._objRank, "Lab-leftranktip").GetComponent<UILabel>();
        this._objRightParent = Tools.findObjInChild(this._objRank, "Right");

        this._labRightRankTip = Tools.findObjInChild(this._objRank, "Lab-rightranktip").GetComponent<UILabel>();
        this._btnReward = Tools.findObjInChild(goPanelLeft, "Btn-reward").GetComponent<PetBlessButton>();
        this._objRewardsParent = Tools.findObjInChild(goPanelLeft, "Reward");
        this._pageControl = Tools.findObjInChild(this._objRewardsParent, "PageControl").GetComponent<PageControl>();
        this._pageControl.pageUp = new PageControl.PageTurn(this.PageUp);
        this._pageControl.pageDown = new PageControl.PageTurn(this.PageDown);

        GameObject content = Tools.findObjInChild(base.gameObject, "Content");
        this.uIRole = content.transform.Find("UI-Role").GetComponent<UIRole>();
        GameObject go1 = Tools.findObjInChild(content, "First");
        this._labMarquee = Tools.findObjInChild(go1, "Lab-marquee").GetComponent<UILabel>();

        go1 = Tools.findObjInChild(content, "Second");
        this._btnReset = Tools.findObjInChild(go1, "Btn-reset");
        this._btnSweep = Tools.findObjInChild(go1, "Btn-autoattack");
        GameObject go2 = Tools.findObjInChild(go1, "Current");
        this._labCurLevel = Tools.findObjInChild(go2, "Lab-current").GetComponent<UILabel>();
        this._labStarsTip = Tools.findObjInChild(go2, "Lab-startip").GetComponent<UILabel>();
        this._objCurStars = Tools.findObjInChild(go2, "Stars");
        for (int i = 0; i < 3; i++)
        {
            this._spCurStars[i] = Tools.findObjInChild(this._objCurStars, string.Empty + i).GetComponent<UISprite>();
        }
        go2 = Tools.findObjInChild(go1, "Best");
        this._labBestLevel = Tools.findObjInChild(go2, "Lab-best").GetComponent<UILabel>();
        this._objBestStars = Tools.findObjInChild(go2, "Stars");
        for (int i = 0; i < 3; i++)
        {
            this._spBestStars[i] = Tools.findObjInChild(this._objBestStars, string.Empty + i).GetComponent<UISprite>();
        }
        go2 = Tools.findObjInChild(go1, "Cost");
        this._labResetCost = Tools.findObjInChild(go2, "Lab-cost").GetComponent<UILabel>();
        this._labResetLeftCount = Tools.findObjInChild(go2, "Lab-left").GetComponent<UILabel>();

        go1 = Tools.findObjInChild(content, "Third");
        this._btnThirdLeft = Tools.findObjInChild(go1, "Btn-thirdleft");
        this._btnThirdRight = Tools.findObjInChild(go1, "Btn-thirdright");
        for (int i = 0; i < 3; i++)
        {
            this._labPassTip[i] = Tools.findObjInChild(go1, "Lab-" + i).GetComponent<UILabel>();
        }
        go1 = Tools.findObjInChild(content, "Fourth");
        this._btnChallenge = Tools.findObjInChild(go1, "Btn-challenge");
        for (int i = 0; i < 3; i++)
        {
            this._threeMonsterInfo[i] = Tools.findObjInChild(go1, "Monster" + i).GetComponent<EA_PetInfo>();
            this._threeMonsterInfo[i].click = new EA_PetInfo.ClickCallBack(this.OnClickPet);
        }

        go1 = Tools.findObjInChild(content, "Fifth");
        this._objPyramid = Tools.findObjInChild(go1, "CurPass");
        this._btnDownLeft = Tools.findObjInChild(go1, "Btn-downleft");
        this._labDownLeft = this._btnDownLeft.GetComponentInChildren<UILabel>();
        this._btnDownRight = Tools.findObjInChild(go1, "Btn-downright");
        this._labDownRight = this._btnDownRight.GetComponentInChildren<UILabel>();
        for (int i = 0; i < 5; i++)
        {
            this._fiveChallengeState[i] = Tools.findObjInChild(go1, "State" + i).GetComponent<EA_ChallengeState>();
        }
    }
    /// <summary>
    /// Order matters here. InitRewardList must run before SetShowLevel, because SetRewards indexes
    /// the five reward slots it creates. Calling OnBtnState(1) before SetShowLevel means the later
    /// SetCurPass sees the rank panel as shown and requests rank data for the real wave.
    /// </summary>
    private void Start()
    {
        this.InitRankList();
        this.OnBtnState(1);
        this.InitRewardList();

        this.AddMarquee("快挑战无尽祭坛吧，神秘的装备奖励等着你");
        this.AddMarquee("快挑战无尽祭坛吧，神秘的装备奖励等着你");

        EndlessAltar endlessAltar = GameData.mainRole.endlessAltar;
        this.BestLevel = endlessAltar.BestLevel;
        this.BestStars = endlessAltar.BestRank;
        this.ShowLevel = Mathf.Clamp(Mathf.CeilToInt((endlessAltar.BeingPassed + 1) / 5f), 1, 999); // 当前层
        this.ShowPass = endlessAltar.GetPassByLevel(this.ShowLevel); // 当前层的当前波数
        // 如果当前大关被玩家主动重置时，这里要判断一下，是第几层解锁，如果当前层还未解锁时，则向上取一层
        if (!EndlessAltar.IsOpen(this.ShowLevel, GameData.mainRole.Lv))
        {
            // A locked level cannot be viewed, so the display steps back one level and reloads the
            // wave reached there.
            this.ShowLevel--;
            this.ShowPass = endlessAltar.GetPassByLevel(this.ShowLevel);
        }
        this.SetShowLevel(this.ShowLevel, this.ShowPass);
    }
    /// <summary>
    /// Central redraw for a level. It pulls stars, reset count and cost from endlessAltar. The
    /// strip and the level buttons use the wave reached, while the tips, monsters and rewards use
    /// the clamped wave being viewed.
    /// </summary>
    private void SetShowLevel(int level, int pass = 0)
    {
        this.ShowLevel = level;
        this.ShowPass = Mathf.Clamp(pass, 0, 4);
        EndlessAltar endlessAltar = GameData.mainRole.endlessAltar;
        this.CurStars = endlessAltar.GetRankByLevel(this.ShowLevel);
        // For example, one reset already used leaves 3-1=2.
        this.ResetLeftCount = 3 - endlessAltar.GetResetCountByLevel(this.ShowLevel);
        this.ResetCost = EndlessAltar.EndlessResetCost;
        this.SetCurPass(this._showPass);
        this.SetPassState(endlessAltar.GetPassByLevel(this.ShowLevel));
        this.SetLevelBtnState(this.ShowLevel);
    }
    /// <summary>
    /// Redraws everything that depends on the viewed wave. It also keeps the rank data in step:
    /// while the rank panel is open it fetches at once, otherwise it marks the data as stale.
    /// </summary>
    private void SetCurPass(int pass)
    {
        this._showPass = pass;
        this.SetPassTip(pass);
        this.SetMonsterInfo(pass);
        this.SetRewardInfo(pass);
        this._getRankInfo = (curState == 1); // 当前已经显示排名信息告诉它已经获取
        if (curState == 1) // 当正在显示排名界面时，需要再获取一次当前波数的排名信息
        {
            this.SendGetRankInfo();
        }
        // Moves the marker over the matching strip cell, 120 units apart. Wave 0 sits at -240,
        // wave 2 at 0 and wave 4 at 240.
        this._objPyramid.transform.localPosition = Tools.GetVector3(-240 + 120 * pass, 0f, 0f);
    }
    /// <summary>
    /// Resets all labels and arrows to their visible, enabled defaults first, because earlier calls
    /// may have hidden or grayed them.
    /// </summary>
    private void SetPassTip(int pass) // 设置波数提示
    {
        for (int i = 0; i < 3; i++)
        {
            this._labPassTip[i].enabled = true;
            this._labPassTip[i].color = Color.white;
        }
        this._btnThirdLeft.SetActive(true);
        this._btnThirdRight.SetActive(true);
        this._btnThirdRight.collider.enabled = true;
        if (pass == 0)
        {
            this._labPassTip[0].enabled = false;
            this._btnThirdLeft.SetActive(false);
        }
        else
        {
            this._labPassTip[0].text = "第" + pass + "波";
        }
        this._labPassTip[1].text = "第" + (pass + 1) + "波";
        if (pass == 4)
        {
            this._labPassTip[2].enabled = false;
            this._btnThirdRight.SetActive(false);
        }
        else
        {
            this._labPassTip[2].text = "第" + (pass + 2) + "波";
        }
        int passReached = GameData.mainRole.endlessAltar.GetPassByLevel(this.ShowLevel); // 获取玩家挑战到哪个波数
        // Blocks moving past the first uncleared wave. For example, with 2 waves reached, pass 1
        // (wave 2) still allows moving right to pass 2 (wave 3). At pass 2, 3 > 2 grays the next
        // label and disables the right arrow.
        if (pass + 1 > passReached) // 展现的波数大于挑战到的波数时
        {
            this._labPassTip[2].color = Color.gray;
            this._btnThirdRight.collider.enabled = false;
        }
    }
    /// <summary>
    /// Looks up the plot for this level and wave, then copies at most three enemy rows into the
    /// slots. Each row holds number, level, name, icon path and model path. Scales come from a
    /// comma-separated list by position, and a missing entry defaults to 100.
    /// </summary>
    private void SetMonsterInfo(int pass)
    {
        List<EndlessAltar.EndlessPlot> list = EndlessAltar.dcPlotId[this.ShowLevel];
        string[][] eventBattleEnemy = MyEventManager.GetEventBattleEnemy(list[pass].id);
        string[] scaleTexts = list[pass].scales.Split(new char[]
        {
            ','
        });
        int monsterCount = 0;
        for (int i = 0; i < eventBattleEnemy.Length; i++)
        {
            if (i >= 3) // 最多只展现3个怪
            {
                break;
            }
            // 只记录必要信息
            this._threeMonsterInfo[monsterCount].Num = Sdk.Tools.str2int(eventBattleEnemy[i][0]);
            this._threeMonsterInfo[monsterCount].Lv = Sdk.Tools.str2int(eventBattleEnemy[i][1]);
            this._threeMonsterInfo[monsterCount].Name = eventBattleEnemy[i][2];
            this._threeMonsterInfo[monsterCount].HeadIcon = (Sdk.Tools.Load(eventBattleEnemy[i][3], null) as UnityEngine.Texture);
            this._threeMonsterInfo[monsterCount].ModelPath = eventBattleEnemy[i][4];
            this._threeMonsterInfo[monsterCount].ModelScale = ((monsterCount < scaleTexts.Length) ? Sdk.Tools.str2int(scaleTexts[monsterCount]) : 100);
            monsterCount++; // 理论上最大为3
        }
        // Centers the visible slots 80 units apart. With 3 monsters they sit at -80, 0 and 80;
        // with 2 at -40 and 40; with 1 at 0. Hidden slots are still moved.
        float startX = -40 * (monsterCount - 1);
        for (int i = 0; i < 3; i++)
        {
            if (i >= monsterCount)
            {
                this._threeMonsterInfo[i].gameObject.SetActive(false);
            }
            else
            {
                this._threeMonsterInfo[i].gameObject.SetActive(true);
            }
            this._threeMonsterInfo[i].transform.localPosition = Tools.GetVector3(startX + 80 * i, -15f, 0f); // 居中展现
        }
        // Clearing the selection first matters because slot 0 may already be selected. OnClickPet
        // returns early for the same slot, even though its model path has just changed.
        if (curState == 0 && _lastSelected && _objMonster && _objMonster.activeSelf) // 当前正显示模型界面
        {
            this.OnClickPet(null);
            this.OnClickPet(this._threeMonsterInfo[0]);
        }
    }
    /// <summary>
    /// Every wave change restarts the reward pager at page 1.
    /// </summary>
    private void SetRewardInfo(int pass)
    {
        List<EndlessAltar.EndlessPlot> list = EndlessAltar.dcPlotId[this.ShowLevel];
        this._rewards = GameTools.GetAwardsNote(list[pass].reward);
        if (this._pageControl == null)
        {
            UnityEngine.Debug.LogError("_pageControl is null");
            return;
        }
        this._pageControl.CurrentPage = 1;
        // Five rewards fit on a page, and at least one page is kept. For example, 7 rewards give
        // ceil(1.4)=2 pages, and 0 rewards still give 1.
        this._pageControl.TotalPage = Mathf.Clamp(Mathf.CeilToInt(this._rewards.Length / 5f), 1, 999);
        this.SetRewards();
    }
    /// <summary>
    /// Fills the five reward slots from the current page of _rewards. It relies on InitRewardList
    /// having created exactly five slots.
    /// </summary>
    private void SetRewards()
    {
        // The first variable counts rewards left from this page's first index. A partial page is
        // centered, for example 2 left gives startX -40, so the slots sit at -40 and 40. A full
        // page starts at -160.
        int firstIndex = (this._pageControl.CurrentPage - 1) * 5;
        int num2 = this._rewards.Length - firstIndex;
        float startX = -160f;
        if (num2 < 5)
        {
            startX = -40 * (num2 - 1); // 居中展现
        }
        // The variable is reused from here as the slot index 0..4; slots past the end of _rewards
        // are hidden.
        num2 = 0;
        for (int i = firstIndex; i < firstIndex + 5; i++)
        {
            if (i >= this._rewards.Length)
            {
                this._listReward[num2].gameObject.SetActive(false);
                num2++;
            }
            else
            {
                this._listReward[num2].gameObject.SetActive(true);
                // Type 1 rows carry count, name and icon as plain columns. Types 2, 3 and 4 carry
                // an Item, an Equip or a Pet object in column 1, and a pet always counts as 1.
                int type = (int)this._rewards[i][0];
                this._listReward[num2].Type = (int)this._rewards[i][0];
                if (type == 1)
                {
                    this._listReward[num2].Count = Sdk.Tools.str2int(((string)this._rewards[i][1]));
                    this._listReward[num2].Name = (string)this._rewards[i][2];
                    this._listReward[num2].Icon = (string)this._rewards[i][3];
                }
                else if (type == 2)
                {
                    Item item = (Item)this._rewards[i][1];
                    this._listReward[num2].Count = item.Count;
                    this._listReward[num2].Name = item.GoodsName;
                    this._listReward[num2].Icon = item.GetIcon();
                }
                else if (type == 3)
                {
                    Equip equip = (Equip)this._rewards[i][1];
                    this._listReward[num2].Count = equip.Count;
                    this._listReward[num2].Name = equip.GoodsName;
                    this._listReward[num2].Icon = equip.GetIcon();
                }
                else if (type == 4)
                {
                    Pet pet = (Pet)this._rewards[i][1];
                    this._listReward[num2].Count = 1;
                    this._listReward[num2].Name = pet.Name;
                    this._listReward[num2].Icon = pet.IconPath;
                }
                this._listReward[num2].transform.localPosition = Tools.GetVector3(startX + 80 * num2, 10f, 0f);
                num2++;
            }
        }
    }
    /// <summary>
    /// The argument is the number of waves reached on the level. For example, 2 marks cells 1 and 2
    /// as cleared, opens cell 3 without clearing it, and closes cells 4 and 5. A value of 5 marks
    /// all five cells as cleared.
    /// </summary>
    private void SetPassState(int pass)
    {
        for (int i = 0; i < 5; i++)
        {
            this._fiveChallengeState[i].Pass = i + 1;
            if (i < pass)
            {
                this._fiveChallengeState[i].State = 1;
            }
            else
            {
                this._fiveChallengeState[i].State = 0;
            }
            if (i <= pass)
            {
                this._fiveChallengeState[i].Open = true;
            }
            else
            {
                this._fiveChallengeState[i].Open = false;
            }
        }
    }
    /// <summary>
    /// The left button is shown only above level 1, but its label is written regardless. The right
    /// button starts enabled and is then restricted by the check below.
    /// </summary>
    private void SetLevelBtnState(int level)
    {
        this._btnDownLeft.SetActive(level > 1);
        this._btnDownRight.collider.enabled = true;
        if (this._labDownLeft)
        {
            this._labDownLeft.text = "第" + (level - 1) + "层";
        }
        if (this._labDownRight)
        {
            this._labDownRight.color = Color.black;
            this._labDownRight.text = "第" + (level + 1) + "层";
        }
        // Waves of this level already cleared. The right button is disabled only on the newest
        // level while this is under 5. For example, BeingPassed 7 on level 2 gives 7-5=2, so the
        // button is disabled.
        int wavesCleared = GameData.mainRole.endlessAltar.BeingPassed - (level - 1) * 5; // 当前层挑战掉了几个
        if (level == LastestLevel && wavesCleared < 5)
        {
            if (this._labDownRight)
            {
                this._labDownRight.color = Color.gray; // 置灰因为挑战进度还没到指定层数
            }
            this._btnDownRight.collider.enabled = false;
        }
    }
    /// <summary>
    /// Builds five hidden rows per column, only on the first call. That is why SendGetRankInfoRes
    /// can call it again safely. The rows are stacked 30 units apart at y 55, 25, -5, -35 and -65.
    /// </summary>
    private void InitRankList()
    {
        if (this._listLeftRank.Count == 0)
        {
            for (int i = 0; i < 5; i++)
            {
                GameObject gameObject = NGUITools.AddChild(this._objLeftParent, this._objPlayerClone);
                EA_PlayerInfo component = gameObject.GetComponent<EA_PlayerInfo>();
                component.Rank = i + 1;
                gameObject.transform.localPosition = Tools.GetVector3(0f, 55f - (float)(i % 5) * 30f, 0f);
                gameObject.SetActive(false);
                this._listLeftRank.Add(component);
            }
        }
        if (this._listRightRank.Count == 0)
        {
            for (int i = 0; i < 5; i++)
            {
                GameObject gameObject = NGUITools.AddChild(this._objRightParent, this._objPlayerClone);
                EA_PlayerInfo component = gameObject.GetComponent<EA_PlayerInfo>();
                component.Rank = i + 1;
                gameObject.transform.localPosition = Tools.GetVector3(0f, 55f - (float)(i % 5) * 30f, 0f);
                gameObject.SetActive(false);
                this._listRightRank.Add(component);
            }
        }
    }
    /// <summary>
    /// Creates the five reward slots once, spaced at x -160, -80, 0, 80 and 160. SetRewards
    /// repositions them afterwards.
    /// </summary>
    private void InitRewardList()
    {
        if (this._listReward.Count == 0)
        {
            for (int i = 0; i < 5; i++)
            {
                GameObject gameObject = NGUITools.AddChild(this._objRewardsParent, this._objRewardClone);
                EA_RewardInfo component = gameObject.GetComponent<EA_RewardInfo>();
                gameObject.transform.localPosition = Tools.GetVector3(-160 + 80 * i, 10f, 0f);
                this._listReward.Add(component);
            }
        }
    }
    /// <summary>
    /// Takes a label from the free pool, cloning the template at 0.8 scale when the pool is empty,
    /// and queues it behind the last busy label. Labels recycled by Update are reused here.
    /// </summary>
    private void AddMarquee(string text) // text: 滚动文字
    {
        if (this._listFreeLabel.Count == 0)
        {
            UILabel component = NGUITools.AddChild(this._labMarquee.transform.parent.gameObject, this._labMarquee.gameObject).GetComponent<UILabel>();
            component.transform.localScale = Tools.GetVector3(0.8f, 0.8f, 1f);
            this._listFreeLabel.Add(component);
        }
        UILabel uiLabel = this._listFreeLabel[0];
        this._listFreeLabel.RemoveAt(0);
        uiLabel.text = text;
        UILabel uiLabel2 = null;
        if (this._listBusyLabel.Count > 0)
        {
            uiLabel2 = this._listBusyLabel[this._listBusyLabel.Count - 1];
        }
        // Treats localPosition.x as the left edge of the label. The new label starts 50 units
        // after the right edge of the previous one. For the first label this gives 0, which is
        // raised to 330 so it begins off to the right.
        float startX = 0f;
        if (uiLabel2 != null)
        {
            startX += uiLabel2.transform.localPosition.x + uiLabel2.width * uiLabel2.transform.localScale.x + 50f;
        }
        if (startX < 330f)
        {
            startX = 330f;
        }
        uiLabel.transform.localPosition = Tools.GetVector3(startX, 0f, 0f);
        this._listBusyLabel.Add(uiLabel);
    }
    /// <summary>
    /// Scrolls every busy label each frame. Only the head of the queue is tested for leaving, so at
    /// most one label returns to the free pool per frame.
    /// </summary>
    private void Update()
    {
        if (this._listBusyLabel.Count > 0)
        {
            for (int i = 0; i < this._listBusyLabel.Count; i++)
            {
                this._listBusyLabel[i].transform.localPosition += Tools.GetVector3(this.speed * Time.deltaTime, 0f, 0f);
            }
            // Recycles a label once its right edge has moved past x = -270, that is, when its left
            // edge is below -270 minus its scaled width.
            float width = this._listBusyLabel[0].width * this._listBusyLabel[0].transform.localScale.x;
            if (this._listBusyLabel[0].transform.localPosition.x < -270f - width)
            {
                this._listFreeLabel.Add(this._listBusyLabel[0]);
                this._listBusyLabel.RemoveAt(0);
            }
        }
    }
    /// <summary>
    /// Both page callbacks ignore the argument and redraw from _pageControl.CurrentPage.
    /// </summary>
    private void PageUp(int curPage)
    {
        this.SetRewards();
    }
    private void PageDown(int curPage)
    {
        this.SetRewards();
    }
    /// <summary>
    /// Registering only while the panel is enabled means OnMyClick never fires for a hidden panel.
    /// </summary>
    private void OnEnable()
    {
        TouchCenter.registerListener(this);
    }
    private void OnDisable()
    {
        TouchCenter.unRegisterListener(this);
    }
    public bool OnMyPress(GameObject sender)
    {
        return false;
    }
    /// <summary>
    /// Compares the sender against each cached button and returns true when one of them handles the
    /// click.
    /// </summary>
    public bool OnMyClick(GameObject sender)
    {
        // While a sent request still awaits its reply, every click is left unhandled. This keeps
        // actions from overlapping a pending request and its refresh.
        if (GameData.httpSender.NetNeedWaitResult()) // 当有等待结果的网络请求
        {
            return false;
        }
        Debug.Log("EndlessAltarUI: 点击按钮" + sender.name);
        if (sender == _btnClose)
        {
            this.DestroyUI();
            return true;
        }
        if (sender == this._btnThirdLeft)
        {
            this.OnBtnThird(0);
            return true;
        }
        if (sender == this._btnThirdRight)
        {
            this.OnBtnThird(1);
            return true;
        }
        if (sender == this._btnDownLeft)
        {
            this.OnBtnFifth(0);
            return true;
        }
        if (sender == this._btnDownRight)
        {
            this.OnBtnFifth(1);
            return true;
        }
        if (sender == this._btnRank.gameObject)
        {
            this.OnBtnState(1);
            return true;
        }
        if (sender == this._btnReward.gameObject)
        {
            this.OnBtnState(2);
            return true;
        }
        if (sender == this._btnChallenge)
        {
            this.OnBtnChallenge();
            return true;
        }
        if (sender == this._btnReset)
        {
            this.OnBtnReset();
            return true;
        }
        if (sender == this._btnSweep)
        {
            this.OnBtnSweep();
            return true;
        }
        return false;
    }
    /// <summary>
    /// Steps the viewed wave by one within 0..4. The wave-reached limit is not checked here; it is
    /// enforced by the collider that SetPassTip disables on the right arrow.
    /// </summary>
    private void OnBtnThird(int dir)
    {
        if (dir == 0) // 向左
        {
            if (this._showPass == 0)
            {
                return;
            }
            this.SetCurPass(this._showPass - 1);
        }
        else if (dir == 1) // 向右
        {
            if (this._showPass >= 4)
            {
                return;
            }
            this.SetCurPass(this._showPass + 1);
        }
    }
    /// <summary>
    /// Steps the viewed level by one and always opens it at wave 0. Moving right is also gated by
    /// the collider disabled in SetLevelBtnState and by the level requirement checked here.
    /// </summary>
    private void OnBtnFifth(int dir)
    {
        if (dir == 0) // 向左
        {
            if (this.ShowLevel == 1)
            {
                return;
            }
            this.SetShowLevel(this.ShowLevel - 1, 0);
        }
        else if (dir == 1) // 向右
        {
            // A level beyond LastestLevel cannot be left to the right, whatever the collider
            // state.
            if (this.ShowLevel > this.LastestLevel) // 当前层大于最新层时不可切换
            {
                return;
            }
            // 当前层往下一层切换时需要判断是否已解锁
            bool open = EndlessAltar.IsOpen(this.ShowLevel + 1, GameData.mainRole.Lv);
            if (!open)
            {
                UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(165), EndlessAltar.NeedLv(this.ShowLevel + 1)), 1f);
                return;
            }
            this.SetShowLevel(this.ShowLevel + 1, 0);
        }
    }
    /// <summary>
    /// Same-state calls return at once, so a repeated click neither re-sends the rank request nor
    /// clears the model. Entering state 1 or 2 hides both panels and the model before showing the
    /// chosen panel. Entering state 0 only deselects both buttons.
    /// </summary>
    private void OnBtnState(int state) // 更改大按钮状态
    {
        if (this.curState == state)
        {
            return;
        }
        this.ClickNone();
        if (state != 0)
        {
            this._objRank.SetActive(false);
            this._objRewardsParent.SetActive(false);
            this.OnClickPet(null);
        }
        this.curState = state;
        if (state == 1) // 当切换大按钮状态为显示排名信息时
        {
            this._btnRank.select = true;
            this._objRank.SetActive(true);
            if (!this._getRankInfo) // 若还未获取服务器排名信息时需向服务器请求数据
            {
                this.SendGetRankInfo();
            }
        }
        else if (state == 2) // 当切换大按钮状态为显示奖励信息时
        {
            this._btnReward.select = true;
            this._objRewardsParent.SetActive(true);
        }
    }
    private void ClickNone() // 设置大按钮切换到没有选择
    {
        this._btnRank.select = false;
        this._btnReward.select = false;
    }
    /// <summary>
    /// Selecting null hides the model. Selecting a slot switches to state 0 if needed and shows
    /// that slot's model. Calling OnBtnState(0) cannot recurse into this method with null, because
    /// only non-zero states do that.
    /// </summary>
    private void OnClickPet(EA_PetInfo info)
    {
        // Re-selecting the same slot does nothing, which is why SetMonsterInfo clears the
        // selection first.
        if (this._lastSelected == info)
        {
            return;
        }
        if (this._lastSelected)
        {
            this._lastSelected.Select = false;
        }
        this._lastSelected = info;
        if (this._lastSelected == null)
        {
            if (this._objMonster)
            {
                this._objMonster.transform.parent.gameObject.SetActive(false);
            }
            return;
        }
        if (this.curState != 0) // 如果此时大按钮不为显示模型状态就切换一下
        {
            this.OnBtnState(0);
            // The model is loaded only after the rank button's tween reports finished. The
            // callback is added as one-shot, so it runs once per switch.
            EventDelegate.Add(this._btnRank.target.onFinished, new EventDelegate.Callback(this.OnFinishTweenPanel), true);
        }
        else
        {
            this.InitMonster(this._lastSelected.ModelPath, this._lastSelected.ModelScale);
        }
        this._lastSelected.Select = true;
    }
    /// <summary>
    /// The selection may have been cleared while the tween ran; in that case no model is loaded.
    /// </summary>
    private void OnFinishTweenPanel()
    {
        if (this._lastSelected == null)
        {
            return;
        }
        this.InitMonster(this._lastSelected.ModelPath, this._lastSelected.ModelScale);
    }
    /// <summary>
    /// The model's parent is re-shown, because OnClickPet(null) hides the parent rather than the
    /// model. The model is then loaded at a fixed spot with the given scale, and its touch area is
    /// set.
    /// </summary>
    private void InitMonster(string path, int scale = 100)
    {
        if (this._objMonster)
        {
            this._objMonster.transform.parent.gameObject.SetActive(true);
        }
        this._objMonster = this.uIRole.SetUIRole(path, Tools.GetVector3(-90f, -125f, 0f), true, scale, 150f);
        this.uIRole.SetTouchZone(-90f, -35f, 440f, 190f);
    }
    /// <summary>
    /// Only the wave equal to the count reached can be fought. Earlier waves give message 157 and
    /// later waves give message 158.
    /// </summary>
    private void OnBtnChallenge() // 挑战按钮
    {
        int passReached = GameData.mainRole.endlessAltar.GetPassByLevel(this.ShowLevel); // 当前层已挑战到的波数
        if (this._showPass < passReached) // 若当前展现波数小于挑战波数时（意味着向上切换了）
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(157), 1f);
            return;
        }
        if (this._showPass > passReached) // 若当前展现波数大于挑战波数时（意味着向下切换了）
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(158), 1f);
            return;
        }
        // Converts to a global 1-based wave. For example, level 3 at _showPass 2 gives 2+10=12,
        // and 13 is sent.
        int plot = this._showPass + (this.ShowLevel - 1) * 5; // _showPass从0开始
        this.SendEndlessChallenge(plot + 1);
    }
    /// <summary>
    /// Sweeping is refused when all five waves of the level are already reached, or when the
    /// level's rank is below 3.
    /// </summary>
    private void OnBtnSweep() // 扫荡按钮
    {
        int passReached = GameData.mainRole.endlessAltar.GetPassByLevel(this.ShowLevel); // 当前层已挑战到的波数
        // 检查自动扫荡条件
        if (passReached >= 5)
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(159), 1f);
            return;
        }
        int rank = GameData.mainRole.endlessAltar.GetRankByLevel(this.ShowLevel);
        if (rank < 3)
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(160), 1f);
            return;
        }
        this.SendEndlessSweep();
    }
    /// <summary>
    /// Checks the remaining resets first and then the diamond balance, both against values that
    /// SetShowLevel wrote. Only when both pass is a request sent.
    /// </summary>
    private void OnBtnReset() // 重置按钮
    {
        if (this.ResetLeftCount <= 0) // 重置次数小于等于0时不予重置
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(161), 1f);
            return;
        }
        if (GameData.mainRole.GetTotalDiamond() < this.ResetCost) // 当钻石不足时
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(162), 1f);
            return;
        }
        this.SendEndlessReset();
    }
    /// <summary>
    /// Every request in this class writes the same frame: the act code as a short, the server time
    /// as a long, the session id as UTF (empty when null), then one int. Reset and sweep send
    /// ShowLevel.
    /// </summary>
    private void SendEndlessReset()
    {
        short type = NetAct.ACT_PLAENDLESS_RESET;
        DataOutputStream dataOutputStream = new DataOutputStream();
        dataOutputStream.writeShort(type);
        dataOutputStream.writeLong(GameData.GetServerTime());
        dataOutputStream.writeUTF((GameData.sessionId != null) ? GameData.sessionId : string.Empty);
        dataOutputStream.writeInt(this.ShowLevel);
        string text = "发送重置关卡数据: ShowLevel = " + this.ShowLevel;
        Sdk.Print.printString(TAG + text);
        GameData.httpSender.send(type, dataOutputStream.toByteArray(), this, text, null, true, 4000L);
    }
    /// <summary>
    /// The argument here is the global 1-based wave computed in OnBtnChallenge, not a wave within
    /// the level.
    /// </summary>
    private void SendEndlessChallenge(int pass) // 发送挑战请求
    {
        short type = NetAct.ACT_PLAENDLESS_CHA;
        DataOutputStream dataOutputStream = new DataOutputStream();
        dataOutputStream.writeShort(type);
        dataOutputStream.writeLong(GameData.GetServerTime());
        dataOutputStream.writeUTF((GameData.sessionId != null) ? GameData.sessionId : string.Empty);
        dataOutputStream.writeInt(pass);
        string text = "发送挑战无尽祭坛: pass = " + pass;
        Sdk.Print.printString(TAG + text);
        GameData.httpSender.send(type, dataOutputStream.toByteArray(), this, text, null, true, 4000L);
    }
    private void SendEndlessSweep() // 发送扫荡请求
    {
        short type = NetAct.ACT_PLAENDLESS_SWEEP;
        DataOutputStream dataOutputStream = new DataOutputStream();
        dataOutputStream.writeShort(type);
        dataOutputStream.writeLong(GameData.GetServerTime());
        dataOutputStream.writeUTF((GameData.sessionId != null) ? GameData.sessionId : string.Empty);
        dataOutputStream.writeInt(this.ShowLevel);
        string text = "发送扫荡无尽祭坛: ShowLevel = " + this.ShowLevel;
        Sdk.Print.printString(TAG + text);
        GameData.httpSender.send(type, dataOutputStream.toByteArray(), this, text, null, true, 4000L);
    }
    /// <summary>
    /// Asks for rank rows for the viewed wave as a global 1-based number. For example, level 2 at
    /// ShowPass 3 gives 4+5=9.
    /// </summary>
    private void SendGetRankInfo() // 发送获取排名信息请求
    {
        int pass = this.ShowPass + 1;
        int firstPass = (this.ShowLevel - 1) * 5;
        int globalPass = pass + firstPass;
        short type = NetAct.ACT_PLAENDLESS_GETRANK;
        DataOutputStream dataOutputStream = new DataOutputStream();
        dataOutputStream.writeShort(type);
        dataOutputStream.writeLong(GameData.GetServerTime());
        dataOutputStream.writeUTF((GameData.sessionId != null) ? GameData.sessionId : string.Empty);
        dataOutputStream.writeInt(globalPass);
        string text = "发送获取排名信息: pass = " + globalPass;
        Sdk.Print.printString(TAG + text);
        GameData.httpSender.send(type, dataOutputStream.toByteArray(), this, text, null, true, 4000L);
    }
    /// <summary>
    /// This overload is empty; replies are handled by the five-argument overload.
    /// </summary>
    public void callBack(int act, int result, string strData)
    {
    }
    /// <summary>
    /// Result 0 goes to the handler for the act, and result 1 shows strData as an alert. Any
    /// exception thrown while handling a reply is caught and printed, so it does not leave this
    /// method.
    /// </summary>
    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
    {
        try
        {
            Print.printString("EndlessAltarUI: 联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);
            if (result == 0)
            {
                if (act == NetAct.ACT_PLAENDLESS_CHA) // 挑战无尽祭坛
                {
                    this.SendEndlessChallengeRes();
                }
                // The challenge check above stands apart from this chain, so an act that matches
                // it is still tested against the acts below.
                if (act == NetAct.ACT_PLAENDLESS_SWEEP) // 扫荡无尽祭坛
                {
                    this.SendEndlessSweepRes(strData);
                }
                else if (act == NetAct.ACT_PLAENDLESS_RESET) // 重置无尽祭坛数据
                {
                    this.SendEndlessResetRes();
                }
                else if (act == NetAct.ACT_PLAENDLESS_GETRANK) // 获得通关与挑战前几的玩家信息
                {
                    this.SendGetRankInfoRes(strData);
                }
            }
            else if (result == 1)
            {
                UI_Alert.ShowAlert(strData, 1f);
            }
        }
        catch (Exception e)
        {
            Print.printException(e);
        }
    }
    /// <summary>
    /// Only logs. The panel changes only when GetBattleResult reports a win.
    /// </summary>
    private void SendEndlessChallengeRes() // 挑战请求返回（SendEndlessChallenge）
    {
        Debug.LogError("挑战无尽祭坛");
    }
    /// <summary>
    /// Static entry point for battle results. It does nothing when the panel is closed or when
    /// result is not 1.
    /// </summary>
    public static void GetBattleResult(JSONObject js)
    {
        if (!EndlessAltarUI.self)
        {
            return;
        }
        int battleResult = (int)js["result"];
        bool won = battleResult == 1;
        if (!won)
        {
            return;
        }
        EndlessAltarUI.self.ChallengeSucceed();
    }
    /// <summary>
    /// Advances local progress without asking the server. On the newest level it moves the global
    /// count and can raise the best level. On an earlier level it only advances the viewed wave.
    /// </summary>
    private void ChallengeSucceed()
    {
        UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(163), 1f);
        EndlessAltar endlessAltar = GameData.mainRole.endlessAltar;
        // Progress record for the viewed level, if one exists; its schedule is incremented.
        EndlessAltar.EndlessReset rd = endlessAltar.listEndlessReset.Find((EndlessAltar.EndlessReset x) => x.level == this.ShowLevel); // 当前层数
        if (rd != null)
        {
            rd.schedule++; // 挑战次数增加
        }
        if (this.ShowLevel == this.LastestLevel) // 当前层为最新层
        {
            // ▲挑战数据
            endlessAltar.BeingPassed++; // 已挑战一波
            // Integer division gives the number of levels fully cleared. For example, 9 cleared
            // waves become 10, giving level 2, so a best level of 1 is raised to 2 and another
            // entry with value 3 is added to listRank.
            int level = endlessAltar.BeingPassed / 5; // 当前层数
            if (endlessAltar.BestLevel < level) // 玩家到达最高层时
            {
                endlessAltar.BestLevel = level;
                endlessAltar.listRank.Add(3);
            }
            // ▲展示数据
            this.ShowLevel = Mathf.Clamp(Mathf.CeilToInt((endlessAltar.BeingPassed + 1) / 5f), 1, 999); // 当前层为已挑战层向上取一层
            this.ShowPass = endlessAltar.GetPassByLevel(this.ShowLevel);
            // 如果当前大关被玩家主动重置时，这里要判断一下，是第几层解锁，如果当前层还未解锁时，则向上取一层
            if (!EndlessAltar.IsOpen(this.ShowLevel, GameData.mainRole.Lv))
            {
                this.ShowLevel--;
                this.ShowPass = endlessAltar.GetPassByLevel(this.ShowLevel);
            }
            this.BestLevel = endlessAltar.BestLevel;
            this.BestStars = endlessAltar.BestRank;
            this.SetShowLevel(this.ShowLevel, this.ShowPass);
        }
        else
        {
            // OnBtnChallenge allowed only the wave equal to the count reached, so after this step
            // _showPass is one past the old count. That value is passed to SetPassState as the new
            // count reached.
            this._showPass++; // 展示波数增加
            if (this._showPass >= 5)
            {
                // After the fifth wave the next level opens at wave 0.
                this.ShowLevel++;
                this.SetShowLevel(this.ShowLevel, 0);
            }
            else
            {
                this.SetCurPass(this._showPass);
                this.SetPassState(this._showPass);
            }
        }
    }
    /// <summary>
    /// Shows the sweep results and applies the sweep rewards to the role, then marks the whole
    /// level cleared and moves the view on. If the model was showing, the close callback re-shows
    /// it.
    /// </summary>
    private void SendEndlessSweepRes(string strData) // 扫荡请求返回（SendEndlessSweep）
    {
        UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(164), 1f);
        JSONObject js = JSON.Load(strData);
        if (_objMonster && _objMonster.activeSelf)
        {
            EA_SweepUI.OpenUI(new EA_SweepUI.CallWhenClose(this.ShowMonster));
        }
        else
        {
            EA_SweepUI.OpenUI(null);
        }
        // In js[0], each stage holds [type, count] pairs. Type 2 adds money, type 3 adds bound
        // diamonds and type 4 adds diamonds; entries that are not pairs are skipped.
        EA_SweepUI.GetInstance().ShowRewards(js[0], this.ShowPass);
        for (int i = 0; i < js[0].Count; i++) // 每个阶段的奖励可以是道具、装备、宠物，或者金币、钻石
        {
            for (int j = 0; j < js[0][i].Count; j++)
            {
                if (js[0][i][j].Count != 2)
                {
                    continue;
                }
                int type = (int)js[0][i][j][0];
                int count = (int)js[0][i][j][1];
                if (type == 2)
                {
                    GameData.mainRole.AddMoney(count, NetAct.ACT_PLAENDLESS_SWEEP, 1, "扫荡无尽祭坛");
                }
                else if (type == 3)
                {
                    GameData.mainRole.AddDiamondOfBind(count, NetAct.ACT_PLAENDLESS_SWEEP, 1, "扫荡无尽祭坛");
                }
                else if (type == 4)
                {
                    GameData.mainRole.AddDiamond(count, NetAct.ACT_PLAENDLESS_SWEEP, 1, "扫荡无尽祭坛", false);
                }
            }
        }
        // In js[1], each stage holds goods data, which is applied to the role only when non-empty.
        for (int i = 0; i < js[1].Count; i++)
        {
            if (js[1][i].Count > 0)
            {
                Goods.UpdateGoodsByJson(NetAct.ACT_PLAENDLESS_SWEEP, 1, js[1][i], GameData.mainRole);
            }
        }
        EndlessAltar endlessAltar = GameData.mainRole.endlessAltar;
        EndlessAltar.EndlessReset rd = endlessAltar.listEndlessReset.Find((EndlessAltar.EndlessReset x) => x.level == this.ShowLevel);
        if (rd != null)
        {
            // A sweep clears all five waves of the level at once.
            rd.schedule = 5;
        }
        if (this.ShowLevel == this.LastestLevel) // 当前层为最新层
        {
            // Moves the global count to the end of this level. For example, level 3 gives 15
            // cleared waves, and the view then steps to level 4 unless that level is still locked.
            endlessAltar.BeingPassed = this.ShowLevel * 5; // 挑战通关
            this.ShowLevel++;
            if (!EndlessAltar.IsOpen(this.ShowLevel, GameData.mainRole.Lv))
            {
                this.ShowLevel--;
                this.ShowPass = endlessAltar.GetPassByLevel(this.ShowLevel);
            }
            this.SetShowLevel(this.ShowLevel, this.ShowPass);
        }
        else
        {
            this.SetShowLevel(this.ShowLevel + 1, 0);
        }
        // The level before the one now shown counts as completed, so it becomes the best level if
        // it is higher.
        if (this.BestLevel < this.ShowLevel - 1)
        {
            this.BestLevel = this.ShowLevel - 1;
            this.BestStars = endlessAltar.BestRank;
        }
        // Hides the shared role display while the sweep panel is open; ShowMonster restores it
        // through the close callback.
        if (_objMonster && _objMonster.activeSelf)
        {
            Globals.uIRole.gameObject.SetActive(false);
        }
    }
    private void ShowMonster()
    {
        Globals.uIRole.gameObject.SetActive(true);
    }
    /// <summary>
    /// Clears the level's progress locally and reopens it at wave 0, which also refreshes the reset
    /// count and the strip.
    /// </summary>
    private void SendEndlessResetRes() // 重置请求返回（SendEndlessReset）
    {
        EndlessAltar endlessAltar = GameData.mainRole.endlessAltar;
        endlessAltar.ResetData(this.ShowLevel);
        this.SetShowLevel(this.ShowLevel, 0);
    }
    /// <summary>
    /// js[0] fills the left column and js[1] the right column. Each row is [level, head number,
    /// name], and at most five rows are shown per column.
    /// </summary>
    private void SendGetRankInfoRes(string strData) // 获取排名信息返回（SendGetRankInfo）
    {
        if (Tools.isNull(strData))
        {
            return;
        }
        // Ensures the row objects exist in case a reply arrives before Start has built them.
        this.InitRankList();
        JSONObject js = JSON.Load(strData);
        for (int i = 0; i < 5; i++)
        {
            if (i >= js[0].Count) // 服务器返回数量小于5时关闭超出提示
            {
                this._listLeftRank[i].gameObject.SetActive(false);
            }
            else
            {
                this._listLeftRank[i].gameObject.SetActive(true);
                this._listLeftRank[i].Lv = (int)js[0][i][0];
                this._listLeftRank[i].HeadNum = (int)js[0][i][1];
                this._listLeftRank[i].Name = (string)js[0][i][2];
            }
        }
        for (int i = 0; i < 5; i++)
        {
            if (i >= js[1].Count) // 服务器返回数量小于5时关闭超出提示
            {
                this._listRightRank[i].gameObject.SetActive(false);
            }
            else
            {
                this._listRightRank[i].gameObject.SetActive(true);
                this._listRightRank[i].Lv = (int)js[1][i][0];
                this._listRightRank[i].HeadNum = (int)js[1][i][1];
                this._listRightRank[i].Name = (string)js[1][i][2];
            }
        }
        // The "no record" tip appears only when the server sent no rows for that column.
        this._labLeftRankTip.enabled = js[0].Count == 0; // 数量为0提示没有战况
        this._labRightRankTip.enabled = js[1].Count == 0; // 数量为0提示没有战况
    }
}
