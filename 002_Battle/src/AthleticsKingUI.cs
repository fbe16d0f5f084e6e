/*
 * Drives an eight-player, two-sided bracket screen: a countdown for the current match stage,
 * Lineup and Prepare buttons, and green progress bars that animate as players advance. SetTime
 * turns a competition's prepare and battle durations into six static stage boundaries. UpdateTime
 * then uses them to pick the current stage, set the buttons and start or reset a countdown timer.
 * When that timer fires, MyTimeListener calls UpdateTime again or ends the display. A push
 * listener fills GameData.mainRole.AthleticsPlayers from message 752 and applies match results
 * from 755 through jjcKingResultData. The screen's single live instance is kept in _self, and the
 * listener only redraws while it is set.
 */
using UnityEngine;
using System.Text;
using Sdk;
using System.Collections.Generic;
using TinyJSON;

/// <summary>
/// 竞技王者界面
/// </summary>
public class AthleticsKingUI : UI, NetListener, NetListenerEx, TouchListener
{
    /// <summary>
    /// Prefix for every log line this class writes, so its output can be found in the shared log.
    /// </summary>
    private const string TAG = "AthleticsKingUI:";

    /// <summary>
    /// Set in Awake and cleared in Close. The static result handler, the timer listener and the
    /// push listener all check it for null before touching the screen, so they still update data
    /// while the screen is closed.
    /// </summary>
    private static AthleticsKingUI _self;
    
    /** 个人关闭按钮 **/
    private GameObject _btn_Close;

    /** 阵型按钮 **/
    private GameObject _iBtn_Lineup;

    /** 准备比赛按钮 **/
    private GameObject _iBtn_Prepare;

    /** 取消准备比赛按钮 **/
    private GameObject _iBtn_PrepareCancel;


    /** 所有人的父节点 **/
    private GameObject _tf_Left;
    /** 所有人的父节点 **/
    private GameObject _tf_Right;

    /** 底部所有是否正在准备的父节点 **/
    private GameObject _tf_Bottom;

    /** 显示"_timeStr" **/
    private UILabel _lab_TimeInfo;

    /** 显示"xx分xx秒" **/
    private UILabel _Lab_Time;

    /** 挑战结束显示 **/
    private GameObject _Lab_Over;

    //进度条
    private UISprite[] _bars_Left;
    private UISprite[] _bars_Right;

    /// <summary>
    /// Seven bracket slots per side. Slots 0–3 are the first-round players, 4–5 are the two
    /// semi-final places, and 6 is the side's finalist. Only slots 0–5 have a bar, because _bars_*
    /// holds six sprites.
    /// </summary>
    private Gird[] _grids_Left;
    private Gird[] _grids_Right;

    /** 时间说明 **/
    private string _timeStr;


    /// <summary>
    /// MyTimeManager.MyTime监听
    /// </summary>
    private GameLis_ACT gameLis_ACT;

    private GameObject _spr_Title;
    /** 跨服 **/
    private GameObject _spr_Title_F;
    /** 跨服 个人按钮 **/
    private GameObject _iBtn_M_F;
    //跨服 正在挑战菜单中
    private GameObject _spr_Battle;
    /** 是否正在准备中 **/
    private bool isPrepare = false;
    /** 时间进度条 **/
    private MyTimeManager.MyTime _myTime;

    /**开服时间参考用**/
    public static long _F_Start_T = 0;
    /**开服时间参考用**/
    public static long _F_Over_T = 0;
    /**九天时间参考用**/
    public static long _S_Start_T = 0;
    /**九天时间参考用**/
    public static long _S_Over_T = 0;
    /**世界时间参考用**/
    public static long _T_Start_T = 0;
    /**世界时间参考用**/
    public static long _T_Over = 0;
    /** 当前比赛阶段是否轮到自己比赛 **/
    private bool _isSelfAtCurMatch = false;

    /// <summary>
    /// Static so that the push listener can compute the boundaries before the screen exists. Each
    /// stage starts after a prepare interval and ends after a battle interval, and each prepare
    /// interval is counted from the end of the stage before it.
    /// </summary>
    public static void SetTime(Athletics athletics, Role role)
    {
        if (athletics == null)
        {
            return;
        }
        athletics.KingStartTime = Tools.getTimeStr4(role.AthleticsKingTime);
       
        // Durations are multiplied by 1000 to match the millisecond values UpdateTime compares
        // against. For example, with KingStartTimeLong = 72000000, prepare 300 and battle 600,
        // _F_Start_T is 72300000 and _F_Over_T is 72900000. If KingPrepareTime_2 is also 300,
        // _S_Start_T is 73200000.
        _F_Start_T = athletics.KingStartTimeLong + athletics.KingPrepareTime * 1000;
        _F_Over_T = _F_Start_T + athletics.KingBattleTime * 1000;
        _S_Start_T = _F_Over_T + athletics.KingPrepareTime_2 * 1000;
        _S_Over_T = _S_Start_T + athletics.KingBattleTime_2 * 1000;
        _T_Start_T = _S_Over_T + athletics.KingPrepareTime_3 * 1000;
        _T_Over = _T_Start_T + athletics.KingBattleTime_3 * 1000;
    }

    /// <summary>
    /// Opens nothing: it shows a "not open yet" alert for one second and returns null to the
    /// caller.
    /// </summary>
    public static UI OpenUI(int id, UI preUI, object objEx = null)
    {
        UI_Alert.ShowAlert("暂未开放！", 1.0f);
        return null;
    }

    public static AthleticsKingUI GetInstance()
    {
        return _self;
    }

    /// <summary>
    /// Tears the screen down and gives control back to the screen underneath. It closes any
    /// LineupUI opened from here and shows the AthleticsUI head bar again.
    /// </summary>
    void Close()
    {
        MainChatUI.HideMainChatUI();
        MainChatUI.SetMainChatUIDepth(1);
        if (null != LineupUI.GetInstance())
        {
            LineupUI.GetInstance().DestroyUI();
        }
        if (null != AthleticsUI.GetInstance())
        {
            AthleticsUI.GetInstance()._tf_HeadUI.SetActive(true);
        }
        
        // Unregisters before the object is destroyed, so TouchCenter never calls OnMyClick on a
        // destroyed screen.
        TouchCenter.unRegisterListener(this);

        UIManager.DestroyUI(gameObject);
        // Once this is null, later timer and push callbacks skip all UI work.
        _self = null;
    }

    /// <summary>
    /// 本类
    /// 注册监视
    /// 并赋值UI
    /// </summary>
    void Awake()
    {
        // Set first so that static handlers can reach this screen as soon as it exists.
        _self = this;

        TouchCenter.registerListener(this);

        _btn_Close = Tools.findObjInChild(
                    gameObject, "Btn-Close");
        _iBtn_Lineup = Tools.findObjInChild(
                    gameObject, "IBtn-Lineup");

        _iBtn_Prepare = Tools.findObjInChild(
                    gameObject, "IBtn-Prepare");
        _iBtn_PrepareCancel = Tools.findObjInChild(
                    gameObject, "IBtn-PrepareCancel");
        //绿色进度条
        GameObject tf_LeftTop = Tools.findObjInChild(
                    gameObject, "TF-LeftTop");
        _Lab_Time = Tools.findObjInChild(tf_LeftTop, "Lab-Time").GetComponent<UILabel>();
        _lab_TimeInfo = Tools.findObjInChild(tf_LeftTop, "Lab-TimeInfo").GetComponent<UILabel>();

        _Lab_Over = Tools.findObjInChild(tf_LeftTop, "Lab-Over");

        //在左边的父节点
        _tf_Left = Tools.findObjInChild(gameObject, "TF-Left");
        _tf_Right = Tools.findObjInChild(gameObject, "TF-Right");

        _tf_Bottom = Tools.findObjInChild(gameObject, "TF-Bottom");

        _spr_Battle = Tools.findObjInChild(gameObject, "Spr-Battle");

       


    }

    /// <summary>
    /// 9、初始化数据
    /// </summary>
	void Start ()
    {
        // Unity calls Start after Awake, so every child found in Awake is available here. The
        // order below matters: bars must exist before UpdatePlayerState builds grids that hold
        // them.
        isPrepare = false;
        //取消准备
        _iBtn_PrepareCancel.SetActive(false);
        _Lab_Over.SetActive(false);

        // Six bars per side, one for each of slots 0–5. They begin invisible, and PlayAnimate or
        // ShowBar makes them visible.
        _bars_Left = new UISprite[6];
        _bars_Right = new UISprite[6];
        for (int i = 0; i < _bars_Left.Length; i++)
        {
            _bars_Left[i] = Tools.findObjInChild(_tf_Left, "Spr-Bar-" + (i+1)).GetComponent<UISprite>();
            _bars_Left[i].alpha = 0;

            _bars_Right[i] = Tools.findObjInChild(_tf_Right, "Spr-Bar-" + (i + 1)).GetComponent<UISprite>();
            _bars_Right[i].alpha = 0;
        }

        // Gird is a struct, so slots not yet assigned hold its default value: a null bar and state
        // _bar_NoStart. PlayAnimate returns at once for such slots, which lets FixedUpdate loop
        // over all seven slots.
        _grids_Left = new Gird[7];
        _grids_Right = new Gird[7];



        // Needs GameData.mainRole.AthleticsPlayers to be filled and ranked already, for example by
        // push 752.
        UpdatePlayerState();

        _spr_Title = Tools.findObjInChild(gameObject, "Spr-Title");
        _spr_Title_F = Tools.findObjInChild(gameObject, "Spr-Title-F");
        _iBtn_M_F = Tools.findObjInChild(gameObject, "IBtn-M-F");

        //普通TodayGame_Type_Noraml)
        if (null != AthleticsUI.GetInstance())
        {
            // When AthleticsUI is open, the regular layout is shown. Otherwise the other title and
            // its personal button replace the bottom bar and the Lineup and Prepare buttons.
            _spr_Title.SetActive(true);
            _tf_Bottom.SetActive(true);
            _iBtn_Lineup.SetActive(true);
            _iBtn_Prepare.SetActive(true);
            //跨服
            _spr_Title_F.SetActive(false);
            _iBtn_M_F.SetActive(false);
        }
        //跨服（TodayGame_Type_KuaFu)
        else 
        {
            _spr_Title_F.SetActive(true);
            _iBtn_M_F.SetActive(true);
            _spr_Title.SetActive(false);
            _tf_Bottom.SetActive(false);
            _iBtn_Lineup.SetActive(false);
            _iBtn_Prepare.SetActive(false);
        }


        //如果是本人，隐藏 下方自己
        for (int i = 0; i < GameData.mainRole.AthleticsPlayers.Length; i++)
        {
            // Hides the bottom lineup bar whenever the player is one of the bracket's own entries.
            if (GameData.mainRole.AthleticsPlayers[i]._id == GameData.mainRole.Id)
            {
                _tf_Bottom.SetActive(false);
                break;
            }
        }

        // Must run after the buttons are set above, because it may hide them again for the current
        // stage.
        UpdateTime();
        //设置宠物头像
        SetPetHead();

        //假数据（分组用）
        for (int i = 0; i < GameData.mainRole.AthleticsPlayers.Length; i++)
        {
            // Replays the advance animation for every player whose ranking is 1–7. The simulated
            // result value 4 is neither 1 nor 3, so it takes the winner path. Because isSimulate
            // is true, the ranking is not changed. For example, a player at index 3 with ranking 2
            // starts the bar of left slot 5 and rebuilds left slot 6.
            if (GameData.mainRole.AthleticsPlayers[i]._ranking_King > 0 && GameData.mainRole.AthleticsPlayers[i]._ranking_King < 8)
            {
                List<object> js = JSON.MakeArray();
                js.Add(GameData.mainRole.AthleticsPlayers[i]._id);
                js.Add(4);
                jjcKingResultData(JSON.MakeVariant(js), "客服端模拟", true);
            }
        }
	}



    /// <summary>
    /// 更新玩家状态(根据排名等属性设置，一定要先初始化排名)
    /// </summary>
    private void UpdatePlayerState()
    {

        // Logs each player's current ranking before the bracket is redrawn.
        for (int i = 0; i < GameData.mainRole.AthleticsPlayers.Length; i++)
        {
            Print.printWarning(i+"=_把0设置排名前ranking_King=" + GameData.mainRole.AthleticsPlayers[i]._ranking_King);
        }

        for (int i = 0; i < GameData.mainRole.AthleticsPlayers.Length; i++)
        {
            // Resets Lab-Name-1 to Lab-Name-7 on both sides to the black placeholder, because i
            // goes from 0 to 6. The names for the first four places are written over it just
            // below.
            if (i < 7)
            {
                //全都设置为 无
                Tools.findObjInChild(_tf_Left, "Lab-Name-"+(i+1)).GetComponent<UILabel>().text = "[000000]无";
                Tools.findObjInChild(_tf_Right, "Lab-Name-" + (i + 1)).GetComponent<UILabel>().text = "[000000]无";

            }
            // Assumes eight players. Indices 0–3 fill left slots 0–3, and indices 4–7 fill right
            // slots 0–3 with labels 1–4.
            if (i < 4)
            {
                //4变8(2张图，每张有4人)
                _grids_Left[i] = new Gird(GameData.mainRole.AthleticsPlayers[i], _bars_Left[i], i, true);
                Tools.findObjInChild(_tf_Left, "Lab-Name-" + (i + 1)).GetComponent<UILabel>().text = "[000000]" + GameData.mainRole.AthleticsPlayers[i]._name;
            }
            else
            {
                //4变8
                _grids_Right[i-4] = new Gird(GameData.mainRole.AthleticsPlayers[i], _bars_Right[i-4], i- 4, true);
                Tools.findObjInChild(_tf_Right, "Lab-Name-" + (i + 1-4)).GetComponent<UILabel>().text = "[000000]" + GameData.mainRole.AthleticsPlayers[i]._name;
            }
        }

        for (int i = 0; i < GameData.mainRole.AthleticsPlayers.Length; i++)
        {
            // Ranking values used here: 4 means the player reached the semi-final, 2 the final,
            // and 1 the title. A player with 0 or 8 stays in the first round only.
            if (GameData.mainRole.AthleticsPlayers[i]._ranking_King == 4 || GameData.mainRole.AthleticsPlayers[i]._ranking_King == 2 || GameData.mainRole.AthleticsPlayers[i]._ranking_King == 1)
            {
                // Pairs 0–1 and 4–5 advance into slot 4 (label 5), and pairs 2–3 and 6–7 into slot
                // 5 (label 6). The bar of the player's own first-round slot is then filled at
                // once, with no animation.
                if (i < 2)
                {
                    //出4进2
                    int pos = 4;
                    _grids_Left[pos] = new Gird(GameData.mainRole.AthleticsPlayers[i], _bars_Left[pos], pos, true);
                    _grids_Left[i].ShowBar();
                    Tools.findObjInChild(_tf_Left, "Lab-Name-5").GetComponent<UILabel>().text = "[000000]" + GameData.mainRole.AthleticsPlayers[i]._name;
                }
                else if (i < 4)
                {
                    //出4进2
                    int pos = 5;
                    _grids_Left[pos] = new Gird(GameData.mainRole.AthleticsPlayers[i], _bars_Left[pos], pos, true);
                    _grids_Left[i].ShowBar();//绿色已前进
                    Tools.findObjInChild(_tf_Left, "Lab-Name-6").GetComponent<UILabel>().text = "[000000]" + GameData.mainRole.AthleticsPlayers[i]._name;
                }
                else if (i < 6)
                {
                    //出4进2
                    int pos = 4;
                    _grids_Right[pos] = new Gird(GameData.mainRole.AthleticsPlayers[i], _bars_Right[pos], pos, true);
                    _grids_Right[i-4].ShowBar();//绿色已前进
                    Tools.findObjInChild(_tf_Right, "Lab-Name-5").GetComponent<UILabel>().text = "[000000]" + GameData.mainRole.AthleticsPlayers[i]._name;
                }
                else if (i < 8)
                {
                    //出4进2
                    int pos = 5;
                    _grids_Right[pos] = new Gird(GameData.mainRole.AthleticsPlayers[i], _bars_Right[pos], pos, true);
                    _grids_Right[i-4].ShowBar();//绿色已前进
                    Tools.findObjInChild(_tf_Right, "Lab-Name-6").GetComponent<UILabel>().text = "[000000]" + GameData.mainRole.AthleticsPlayers[i]._name;
                }

                // Finalists also fill slot 6 of their side, which has no bar. The semi-final slot
                // they came from gets a full bar. For example, index 5 with ranking 2 creates
                // right slot 4, shows right bar 1, creates right slot 6 and shows right bar 4.
                if (GameData.mainRole.AthleticsPlayers[i]._ranking_King == 2 || GameData.mainRole.AthleticsPlayers[i]._ranking_King == 1)
                {
                    if (i < 4)
                    {
                        if (i < 2)
                        {
                            //出2进1
                            _grids_Left[6] = new Gird(GameData.mainRole.AthleticsPlayers[i], null, 6, true);
                            _grids_Left[4].ShowBar();//绿色已前进
                            Tools.findObjInChild(_tf_Left, "Lab-Name-7").GetComponent<UILabel>().text = "[000000]" + GameData.mainRole.AthleticsPlayers[i]._name;
                        }
                        else
                        {
                            //出2进1
                            _grids_Left[6] = new Gird(GameData.mainRole.AthleticsPlayers[i], null, 6, true);
                            _grids_Left[5].ShowBar();//绿色已前进
                            Tools.findObjInChild(_tf_Left, "Lab-Name-7").GetComponent<UILabel>().text = "[000000]" + GameData.mainRole.AthleticsPlayers[i]._name;
                        }
                    }
                    else if(i < 6)
                    {
                        //出2进1
                        _grids_Right[6] = new Gird(GameData.mainRole.AthleticsPlayers[i], null, 6, true);
                        _grids_Right[4].ShowBar();//绿色已前进
                        Tools.findObjInChild(_tf_Right, "Lab-Name-7").GetComponent<UILabel>().text = "[000000]" + GameData.mainRole.AthleticsPlayers[i]._name;
                    }
                    else
                    {
                        //出2进1
                        _grids_Right[6] = new Gird(GameData.mainRole.AthleticsPlayers[i], null, 6, true);
                        _grids_Right[5].ShowBar();//绿色已前进
                        Tools.findObjInChild(_tf_Right, "Lab-Name-7").GetComponent<UILabel>().text = "[000000]" + GameData.mainRole.AthleticsPlayers[i]._name;
                    }

                    // The champion's name is written again in red over the black finalist label,
                    // and the in-battle sprite is hidden.
                    if (GameData.mainRole.AthleticsPlayers[i]._ranking_King == 1)
                    {
                        //最终排名为1,则所有激战消失
                        if (i < 4)
                        {
                            Tools.findObjInChild(_tf_Left, "Lab-Name-7").GetComponent<UILabel>().text = "[ff0000]" + GameData.mainRole.AthleticsPlayers[i]._name;
                        }
                        else
                        {
                            Tools.findObjInChild(_tf_Right, "Lab-Name-7").GetComponent<UILabel>().text = "[ff0000]" + GameData.mainRole.AthleticsPlayers[i]._name;
                        }
                        _self._spr_Battle.SetActive(false);
                    }
                }

            }
        }

    }

    /// <summary>
    /// 更新剩余时间显示并播放进度条动画
    /// </summary>
    void FixedUpdate()
    {
 
        // Runs on each physics step. The label falls back to "0:0" when the timer returns no text.
        if (_myTime != null)
        {
            string time = _myTime.GetTimeStr(1);
            if (time == null || time.Length<1)
            {
                time = "0:0";
            }
            _Lab_Time.text = "还有：" + time;
        }

        // Moves each bar one step through its fill state machine. Array element access calls the
        // struct method on the stored slot itself, so its state change is kept.
        for (int i = 0; i < _grids_Left.Length; i++)
        {
            _grids_Left[i].PlayAnimate();
        }
        for (int i = 0; i < _grids_Right.Length; i++)
        {
            _grids_Right[i].PlayAnimate();
        }

    }

    /// <summary>
    /// 更新时间
    /// </summary>
    void UpdateTime()
    {
        // Time since today's midnight in server time, on the same scale as the static stage
        // boundaries.
        long curTime = GameData.GetServerTime() - Tools.GetTime_TodaySomeTime(GameData.GetServerDateTime(), 0, 0, 0);
        
        // These defaults apply only when the time is past every stage. In that case gameLis_ACT
        // stays _ACT_T_Over, and the timer callback ends the display instead of calling UpdateTime
        // again.
        gameLis_ACT = GameLis_ACT._ACT_T_Over;
        long timeOver = _F_Start_T;
        if (curTime < _F_Start_T)
        {
            gameLis_ACT = GameLis_ACT._ACT_F_Start_T;
            timeOver = _F_Start_T;
            _timeStr = "距离八强开始";
            ShowOrHide(true);
            // Before and between battles the Lineup and Prepare buttons are shown. During a battle
            // they are hidden. Each stage also checks whether the player is taking part in it.
            _isSelfAtCurMatch = CheckSelfIsAtMatch(1);
        }
        else if (curTime < _F_Over_T)
        {
            gameLis_ACT = GameLis_ACT._ACT_F_Over_T;
            timeOver = _F_Over_T;
            _timeStr = "距离八强结束";
            ShowOrHide(false);
            _isSelfAtCurMatch = CheckSelfIsAtMatch(1);
        }
        else if (curTime < _S_Start_T)
        {
            timeOver = _S_Start_T;
            gameLis_ACT = GameLis_ACT._ACT_S_Start_T;
            _timeStr = "距离半决赛开始";
            ShowOrHide(true);
            _isSelfAtCurMatch = CheckSelfIsAtMatch(2);
        }
        else if (curTime < _S_Over_T)
        {
            timeOver = _S_Over_T;
            gameLis_ACT = GameLis_ACT._ACT_S_Over_T;
            _timeStr = "距离半决赛结束";
            ShowOrHide(false);
            _isSelfAtCurMatch = CheckSelfIsAtMatch(2);
            // Fills in the final-slot labels with the in-battle text during the semi-final battle.
            // That happens only where the label still holds the [000000]无 placeholder written at
            // Start.
            SetBattleingName(2);
        }
        else if (curTime < _T_Start_T)
        {
            timeOver = _T_Start_T;
            gameLis_ACT = GameLis_ACT._ACT_T_Start_T;
            _timeStr = "距离总决赛开始";
            ShowOrHide(true);
            _isSelfAtCurMatch = CheckSelfIsAtMatch(3);
        }
        else if (curTime < _T_Over)
        {
            timeOver = _T_Over;
            gameLis_ACT = GameLis_ACT._ACT_T_Over;
            _timeStr = "距离总决赛结束";
            ShowOrHide(false);
            _spr_Battle.SetActive(true);
            _isSelfAtCurMatch = CheckSelfIsAtMatch(3);
        }
        else
        {
            // Past the final: _timeStr keeps its previous text, and the player counts as not
            // taking part.
            _isSelfAtCurMatch = CheckSelfIsAtMatch(0);
        }

        _lab_TimeInfo.text = _timeStr;

        // Only one timer is registered with MyTimeManager. Later stage changes reset it instead of
        // adding another.
        if (_myTime == null)
        {
            // The duration is given in whole seconds plus one. For example, a boundary at 1060000
            // with curTime 1000500 gives 59500/1000 + 1 = 60 seconds. The stage number passed to
            // the listener is the one at creation time, so the callback reads gameLis_ACT instead.
            _myTime = new MyTimeManager.MyTime(((timeOver-curTime)/1000+1), new MyTimeListener(1, "时间", (int)gameLis_ACT), 1);
            MyTimeManager.GetInstance().AddTime(_myTime);
        }
        else
        {
            //重用_myTime
            _myTime.SetMyTime(((timeOver - curTime) / 1000 + 1), 1);
        }
        // Runs after ShowOrHide, so a player who is not in the current stage never sees the stage
        // buttons.
        if (!_isSelfAtCurMatch)
        {
             _iBtn_Lineup.SetActive(false);
             _iBtn_Prepare.SetActive(false);
            _iBtn_PrepareCancel.SetActive(false);
        }
    }

    /// <summary>
    /// 设置宠物头像
    /// </summary>
    public void SetPetHead()
    {
        // A pet counts as in the lineup when the first value of its lineup position is not 0. Pets
        // are taken in list order.
        List<Pet> pets = new List<Pet>();
        if (GameData.mainRole.Pets != null)
        {
            for (int i = 0; i < GameData.mainRole.Pets.Count; i++)
            {
                //该宠物位于阵型中
                if (GameData.mainRole.Pets[i].GetLineupPos()[0] != 0)
                {
                    pets.Add(GameData.mainRole.Pets[i]);
                }
            }
        }
        

        // The bar has five head slots. Pets after the fifth are not shown, and empty slots are
        // hidden.
        for (int i = 0; i < 5; i++)
        {
            GameObject tf = Tools.findObjInChild(_tf_Bottom, "Spr-" + (i+1));
            GameObject tex = Tools.findObjInChild(_tf_Bottom, "Tex-" + (i+1));
            if (i < pets.Count)
            {
                tf.SetActive(true);
                tex.SetActive(true);
                tex.GetComponent<UITexture>().mainTexture = Tools.Load(pets[i].GetFace(), typeof(Texture)) as Texture;
            }
            else
            {
                tf.SetActive(false);
                tex.SetActive(false);
            }
        }

        // The bar is placed at x = 36 for an even pet count, including zero, and at x = 0 for an
        // odd count. Only y and z are kept.
        if (pets.Count % 2 == 0)
        {
            _tf_Bottom.transform.localPosition = new Vector3(36, _tf_Bottom.transform.localPosition.y, _tf_Bottom.transform.localPosition.z);
        }
        else
        {
            _tf_Bottom.transform.localPosition = new Vector3(0, _tf_Bottom.transform.localPosition.y, _tf_Bottom.transform.localPosition.z);
        }


    }

    /// <summary>
    /// 关闭LineupUI后回到本界面
    /// </summary>
    public void CloseLineupUI()
    {
        //更新宠物头像
        SetPetHead();
        //更改状态
        GameData.stateUI = 1301;
        // Reactivates this screen after the lineup screen closes. GameData.stateUI is set just
        // before.
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 10、监视点击
    /// </summary>
    public bool OnMyClick(GameObject sender)
    {
       // Ignores every click while a network request is still waiting for its result, so Prepare
       // and Cancel cannot overlap.
       if (GameData.httpSender.NetNeedWaitResult())
       {
           return false;
       }
       
       if (sender == _btn_Close)
       {
           Close();
           return true;
       }
       else if (sender == _iBtn_Lineup)
       {
           //临时使用addui
           UIManager.OpenUI(801, this, null, true);
           // Opens screen 801 with this screen as the previous UI.
           return true;
       }
       else if (sender == _iBtn_Prepare)
       {
           SendKingPrepare();
           return true;
       }
       else if (sender == _iBtn_PrepareCancel)
       {
           SendKingPrepareCancel();
           return true;
       }
       else if (sender == _iBtn_M_F)
       {
           
           // Opens screen 1512 without a previous UI.
           UIManager.OpenUI(1512, null, null, true);
           return true;
       }
       return false;
    }
    
    public bool OnMyPress(GameObject sender)
    {
        return false;
    }
    
    /// <summary>
    /// 发送竞技场王者战准备
    /// </summary>
    private void SendKingPrepare()
    {
        // The request body is the short act number, the current server time as a long, and the
        // session id as UTF. A null session id is sent as an empty string.
        short sh = 2753;
        DataOutputStream args = new DataOutputStream();
        args.writeShort(sh);//协议号
        args.writeLong(GameData.GetServerTime());
        args.writeUTF(GameData.sessionId == null ? string.Empty : GameData.sessionId);

        string debugInfo = "发送竞技场王者战准备";
        Print.printString(TAG + "SendKingPrepare() " + debugInfo);
        // The reply comes back through callBack(act, result, strData, sendDebugInfo, objEx) with
        // act 2753.
        GameData.httpSender.send(sh, args.toByteArray(), this, string.Empty, null, true, 4000);
    }

    /// <summary>
    /// 发送竞技场王者战取消准备
    /// </summary>
    private void SendKingPrepareCancel()
    {
        // Same layout as SendKingPrepare, but with act 2754. The reply switches the buttons back.
        short sh = 2754;
        DataOutputStream args = new DataOutputStream();
        args.writeShort(sh);//协议号
        args.writeLong(GameData.GetServerTime());
        args.writeUTF(GameData.sessionId == null ? string.Empty : GameData.sessionId);

        string debugInfo = "竞技场王者战取消准备";
        Print.printString(TAG + "SendKingPrepare() " + debugInfo);
        GameData.httpSender.send(sh, args.toByteArray(), this, string.Empty, null, true, 4000);
    }

    /// <summary>
    /// 11、子类实现监听联网 （服务器回调类）
    /// </summary>
    public void callBack(int act, int result, string strData)
    {
    }

    /// <summary>
    /// 11.1.4、带发送信息的监听
    /// </summary>
    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
    {
        // Handles replies to the Prepare and Cancel requests. Only result 0 changes state: it
        // flips isPrepare and swaps which of the two buttons is visible. Result 1 and any other
        // value are ignored. Exceptions are logged, not thrown.
        try
        {
            Print.printString(string.Concat(
            TAG + "联网监听act=", act, "(" + sendDebugInfo + ")", 
            ",result=", result, ",strData=", strData));

            //成功返回
            if (result == 0)
            {
                if (act == 2753)
                {
                    isPrepare = true;
                    _iBtn_Prepare.SetActive(false);
                    _iBtn_PrepareCancel.SetActive(true);
                }
                else if (act == 2754)
                {
                    isPrepare = false;
                    _iBtn_Prepare.SetActive(true);
                    _iBtn_PrepareCancel.SetActive(false);
                }
            }
            //失败返回
            else if (result == 1)
            {
            }
        }
        catch (System.Exception e)
        {
            Print.printString("异常=" + e.StackTrace);
        }
    }

    /// <summary>
    /// Applies one match result to the stored player list and, when the screen is open, animates
    /// it. Called from push 755 and from Start's simulation. With isSimulate set, rankings are not
    /// changed and only the drawing for the current ranking is replayed.
    /// </summary>
    private static void jjcKingResultData(JSONObject js_jjcking, string printNoStr = "", bool isSimulate = false)
    {
        string strdata = "有竞技王者比赛结果";
        if (js_jjcking != null)
        {
            strdata += "(" + js_jjcking.ToJson() + ")：";

            //[[1149, 1, 3, 1000], [214, 5, 3, 1000], [215, 6, 3, 2000], [208, 1, 3, 2400], [216, 6, 3, 3000], [207, 1, 0, 4000], [213, 5, 0, 4000], [210, 1, 1, 4000], [209, 6, 1, 5000], [211, 6, 1, 5000]]
            //[id, result, rank, time]
            //rank : 1冠军 2亚军 3四强 0海选
            int jso_jjcking_id = (int)js_jjcking[0];
            // Element 0 is the player id and element 1 is the value named rank here. A null input
            // does nothing.
            int jso_jjcking_rank = (int)js_jjcking[1];

            // Values 1 and 3 mark a loss. Only a player still at ranking 0 is moved to 8, so a
            // later loss does not lower an existing ranking.
            if (jso_jjcking_rank == 1 || jso_jjcking_rank == 3)
            {
                //失败者：海选中的记为八强
                for (int i = 0; i < GameData.mainRole.AthleticsPlayers.Length; i++)
                {
                    if (GameData.mainRole.AthleticsPlayers[i]._id == jso_jjcking_id && GameData.mainRole.AthleticsPlayers[i]._ranking_King == 0)
                    {
                        GameData.mainRole.AthleticsPlayers[i]._ranking_King = 8;
                        break;
                    }
                }
            }
            else //其余明确排名的都是胜利的
            {
                //胜利的排名设置给这个人
                for (int i = 0; i < GameData.mainRole.AthleticsPlayers.Length; i++)
                {
                    if (GameData.mainRole.AthleticsPlayers[i]._id == jso_jjcking_id)
                    {
                        // A real win moves a player up one round: 0 becomes 4, and any other
                        // ranking is halved, so 4 becomes 2 and 2 becomes 1.
                        if (!isSimulate)
                        {
                            //自己的海选胜负结果
                            if (GameData.mainRole.AthleticsPlayers[i]._ranking_King == 0)
                            {
                                GameData.mainRole.AthleticsPlayers[i]._ranking_King = 4;
                            }
                            else //自己的4进2结果
                            {
                                GameData.mainRole.AthleticsPlayers[i]._ranking_King /= 2;
                            }
                        }

                        //4人留下来
                        if (GameData.mainRole.AthleticsPlayers[i]._ranking_King == 4)
                        {
                            // Reaching the semi-final: the bar of the player's first-round slot
                            // starts animating, and the player is written into semi-final slot 4
                            // or 5 of that side, using the same pairing as UpdatePlayerState.
                            if (null != _self)
                            {
                                //4进2的节点
                                if (i < 4)
                                {
                                    // Called on the array element, so the state change is stored
                                    // in the struct slot and picked up by FixedUpdate.
                                    _self._grids_Left[i].SetAnimateStart();
                                    if (i < 2)
                                    {
                                        //出4进2
                                        int pos = 4;
                                        _self._grids_Left[pos] = new Gird(GameData.mainRole.AthleticsPlayers[i], _self._bars_Left[pos], pos, true);
                                        Tools.findObjInChild(_self._tf_Left, "Lab-Name-5").GetComponent<UILabel>().text = "[000000]" + GameData.mainRole.AthleticsPlayers[i]._name;
                                    }
                                    else
                                    {
                                        //出4进2
                                        int pos = 5;
                                        _self._grids_Left[pos] = new Gird(GameData.mainRole.AthleticsPlayers[i], _self._bars_Left[pos], pos, true);
                                        Tools.findObjInChild(_self._tf_Left, "Lab-Name-6").GetComponent<UILabel>().text = "[000000]" + GameData.mainRole.AthleticsPlayers[i]._name;
                                    }
                                }
                                else
                                {
                                    //4进2的节点
                                    _self._grids_Right[i - 4].SetAnimateStart();
                                    if (i < 6)
                                    {
                                        //出4进2
                                        int pos = 4;
                                        _self._grids_Right[pos] = new Gird(GameData.mainRole.AthleticsPlayers[i], _self._bars_Right[pos], pos, true);
                                        Tools.findObjInChild(_self._tf_Right, "Lab-Name-5").GetComponent<UILabel>().text = "[000000]" + GameData.mainRole.AthleticsPlayers[i]._name;
                                    }
                                    else
                                    {
                                        //出4进2
                                        int pos = 5;
                                        _self._grids_Right[pos] = new Gird(GameData.mainRole.AthleticsPlayers[i], _self._bars_Right[pos], pos, true);
                                        Tools.findObjInChild(_self._tf_Right, "Lab-Name-6").GetComponent<UILabel>().text = "[000000]" + GameData.mainRole.AthleticsPlayers[i]._name;
                                    }
                                }

                            }
                        }
                        else if (GameData.mainRole.AthleticsPlayers[i]._ranking_King == 2)
                        {
                            if (null != _self)
                            {
                                if (i < 4)
                                {
                                    // Indices 0–1 came from left slot 4 and 2–3 from left slot 5.
                                    // The ternary starts that semi-final bar before the player
                                    // moves to slot 6.
                                    _self._grids_Left[i < 2 ? 4 : 5].SetAnimateStart();
                                    //出2进1
                                    int pos = 6;
                                    _self._grids_Left[pos] = new Gird(GameData.mainRole.AthleticsPlayers[i], null, pos, true);
                                    Tools.findObjInChild(_self._tf_Left, "Lab-Name-7").GetComponent<UILabel>().text = "[000000]" + GameData.mainRole.AthleticsPlayers[i]._name;
                                }
                                else
                                {
                                    _self._grids_Right[i < 6 ? 4 : 5].SetAnimateStart();
                                    //出2进1
                                    int pos = 6;
                                    _self._grids_Right[pos] = new Gird(GameData.mainRole.AthleticsPlayers[i], null, pos, true);
                                    Tools.findObjInChild(_self._tf_Right, "Lab-Name-7").GetComponent<UILabel>().text = "[000000]" + GameData.mainRole.AthleticsPlayers[i]._name;
                                }
                            }
                        }
                        else if (GameData.mainRole.AthleticsPlayers[i]._ranking_King == 1)
                        {
                            // The champion gets no bar animation. Only the finalist label turns
                            // red and the in-battle sprite is hidden.
                            if (null != _self)
                            {
                                if (i < 4)
                                {
                                    Tools.findObjInChild(_self._tf_Left, "Lab-Name-7").GetComponent<UILabel>().text = "[ff0000]" + GameData.mainRole.AthleticsPlayers[i]._name;
                                }
                                else
                                {
                                    Tools.findObjInChild(_self._tf_Right, "Lab-Name-7").GetComponent<UILabel>().text = "[ff0000]" + GameData.mainRole.AthleticsPlayers[i]._name;
                                }
                                _self._spr_Battle.SetActive(false);
                            }
                        }
                        // Player ids are treated as unique, so processing stops at the first
                        // match.
                        break;
                    }
                }
            }

        }
    }

    /// <summary>
    /// Cancel is hidden on every stage change, whatever isPrepare holds.
    /// </summary>
    private void ShowOrHide(bool isShow)
    {
        _iBtn_Lineup.SetActive(isShow);
        _iBtn_Prepare.SetActive(isShow);
        _iBtn_PrepareCancel.SetActive(false);
    }

    /// <summary>
    /// 检测自己是否在本次比赛
    /// </summary>
    /// <param name="type">1海选，2,半决赛(4进2)，3，总决赛(2进1)，0全赛完</param>
    /// <returns></returns>
    private bool CheckSelfIsAtMatch(int type)
    {

        // Only the player's own entry is checked. Stage 1 needs it to be present. Stage 2 needs a
        // ranking below 8, and stage 3 a ranking below 4. A ranking of 0 passes both of these,
        // while 8 fails stage 2 and 4 fails stage 3.
        if (type <= 0)
        {
            //全赛完
            return false;
        }

        for (int i = 0; i < GameData.mainRole.AthleticsPlayers.Length; i++)
        {
            if (type == 1)
            {
                if (GameData.mainRole.AthleticsPlayers[i]._id == GameData.mainRole.Id)
                {
                    return true;
                }
            }
            else if (type == 2)
            {
                if (GameData.mainRole.AthleticsPlayers[i]._id == GameData.mainRole.Id)
                {
                    if (GameData.mainRole.AthleticsPlayers[i]._ranking_King < 8)
                    {
                        return true;
                    }
                }
            }
            else if (type == 3)
            {
                if (GameData.mainRole.AthleticsPlayers[i]._id == GameData.mainRole.Id)
                {
                    if (GameData.mainRole.AthleticsPlayers[i]._ranking_King < 4)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 设置战斗状态的对战—我是谁
    /// </summary>
    /// <param name="type"></param>
    private void SetBattleingName(int type)
    {
        // Writes red "in battle" text into a next-round label while that slot's bar is not shown,
        // but only if the label still holds the expected empty text. Stage 1 checks slots 4–5 and
        // stage 2 checks slot 6.
        if (type == 1)
        {
            if (_grids_Left[4]._bar == null || _grids_Left[4]._bar.alpha == 0)
            {
                UILabel gridSprite_4_5 = (UILabel)_tf_Left.transform.Find("Lab-Name-5").GetComponent<UILabel>();
                if (gridSprite_4_5.text.Equals("无"))
                {
                    gridSprite_4_5.text = "[ff0000]" + "激战中";
                }
                
            }
            if (_grids_Left[5]._bar == null || _grids_Left[5]._bar.alpha == 0)
            {
                UILabel gridSprite_5_5 = (UILabel)_tf_Left.transform.Find("Lab-Name-6").GetComponent<UILabel>();
                if (gridSprite_5_5.text.Equals("无"))
                {
                    gridSprite_5_5.text = "[ff0000]" + "激战中";
                }
            }
            if (_grids_Right[4]._bar == null || _grids_Right[4]._bar.alpha == 0)
            {
                UILabel gridSprite_R4_5 = (UILabel)_tf_Right.transform.Find("Lab-Name-5").GetComponent<UILabel>();
                if (gridSprite_R4_5.text.Equals("无"))
                {
                    gridSprite_R4_5.text = "[ff0000]" + "激战中";
                }
            }
            if (_grids_Right[5]._bar == null || _grids_Right[5]._bar.alpha == 0)
            {
                UILabel gridSprite_R5_6 = (UILabel)_tf_Right.transform.Find("Lab-Name-6").GetComponent<UILabel>();
                if (gridSprite_R5_6.text.Equals("无"))
                {
                    gridSprite_R5_6.text = "[ff0000]" + "激战中";
                }
            }

        }
        else if (type == 2)
        {
            // Slot 6 is always built with a null bar or left at its default, so here the label
            // text alone decides.
            if (_grids_Left[6]._bar == null || _grids_Left[6]._bar.alpha == 0)
            {
                UILabel gridSprite_6_7 = (UILabel)_tf_Left.transform.Find("Lab-Name-7").GetComponent<UILabel>();
                if (gridSprite_6_7.text.Equals("[000000]无"))
                {
                    gridSprite_6_7.text = "[ff0000]" + "激战中";
                }
            }
            if (_grids_Right[6]._bar == null || _grids_Right[6]._bar.alpha == 0)
            {
                UILabel gridSprite_R6_7 = (UILabel)_tf_Right.transform.Find("Lab-Name-7").GetComponent<UILabel>();
                if (gridSprite_R6_7.text.Equals("[000000]无"))
                {
                    gridSprite_R6_7.text = "[ff0000]" + "激战中";
                }
            }
            
        }
    }

    /// <summary>
    /// One bracket place: its player, its optional bar and the state of the bar's fill animation.
    /// As a struct stored in arrays, it must be changed through the array element. Changes made to
    /// a copy are lost.
    /// </summary>
    private struct Gird
    {
        /// <summary>
        /// PlayAnimate moves forward in declaration order: fill horizontally, then vertically, then
        /// stop at _bar_Over.
        /// </summary>
        public enum Bar_State
        {
            _bar_NoStart,//未开始
            _bar_H,
            _bar_H_Start,
            _bar_V,
            _bar_V_Start,
            _bar_Over
        }

        public UISprite _bar;
        private Bar_State _bar_State;
        private float _speed;
        public int _pos;//self位置
        private bool _isLeft;
        /// <summary>
        /// 玩家信息
        /// </summary>
        public Athletics.Player _player;

        /// <summary>
        /// Every slot starts in _bar_NoStart, so it stays still until SetAnimateStart is called.
        /// The speed is 0.05 fill per step.
        /// </summary>
        public Gird(Athletics.Player player, UISprite bar, int pos, bool isLeft)
        {
            _player = player;
            _bar = bar;
            _speed = 0.05f;
            _pos = pos;
            _isLeft = isLeft;

            _bar_State = Bar_State._bar_NoStart;
        }

        /// <summary>
        /// 获取名字（如果是空的，则按阶段返回）
        /// </summary>
        /// <returns></returns>
        public string GetName()
        {
            // A player id above 0 counts as a real player. Otherwise the text depends on the
            // screen's current stage, so _self must be set when this is called.
            if (_player._id > 0)
            {
                return _player._name;
            }
            else
            {
                if (_self.gameLis_ACT == GameLis_ACT._ACT_F_Over_T)
                {
                    if (this._pos == 4 || this._pos == 5)
                    {
                        return "[ff0000]" + "激战中";
                    }
                }
                if (_self.gameLis_ACT == GameLis_ACT._ACT_S_Over_T)
                {
                    if (this._pos == 6)
                    {
                        return "[ff0000]" + "激战中";
                    }
                }
                return "无";
            }
        }

        public void PlayAnimate()
        {
            // Default slots, finished bars and slots without a bar do nothing.
            if (_bar_State == Bar_State._bar_NoStart || _bar_State == Bar_State._bar_Over || _bar == null)
            {
                return;
            }

            // First step: makes the bar visible and resets it to an empty, non-inverted horizontal
            // fill.
            if (_bar_State == Bar_State._bar_H)
            {
                _bar.alpha = 1;
                _bar.fillDirection = UISprite.FillDirection.Horizontal;
                _bar.fillAmount = 0f;
                _bar.invert = false;

                _bar_State = Bar_State._bar_H_Start;
            }
            //前进
            else if (_bar_State == Bar_State._bar_H_Start)
            {
                // Adds 0.05 per step. After 17 steps the fill is 0.85, which is clamped to 0.825,
                // and the bar switches to the vertical phase.
                _bar.fillAmount += _speed;
                if (_bar.fillAmount >= 0.825)//中继点
                {
                    _bar.fillAmount = 0.825f;
                    _bar_State = Bar_State._bar_V;
                }
            }
            else if (_bar_State == Bar_State._bar_V)
            {
                // Switches to an inverted vertical fill that starts at 0.238.
                _bar.fillDirection = UISprite.FillDirection.Vertical;
                _bar.fillAmount = 0.238f;
                _bar.invert = true;
                _bar_State = Bar_State._bar_V_Start;
            }
            else if (_bar_State == Bar_State._bar_V_Start)
            {
                // Adds speed twice, so 0.1 per step. From 0.238 the fill passes 1 after eight
                // steps (1.038), is clamped to 1, and the animation ends.
                _bar.fillAmount += _speed;
                _bar.fillAmount += _speed;

                if (_bar.fillAmount >= 1f)//中继点
                {
                    _bar.fillAmount = 1f;
                    _bar_State = Bar_State._bar_Over;
                }
            }


        }

        /// <summary>
        /// 设置动画开始
        /// </summary>
        public void SetAnimateStart()
        {
            // Restarts from the horizontal phase even if the bar had already finished.
            _bar_State = Bar_State._bar_H;
        }

        /// <summary>
        /// Shows a full bar at once, with no animation. Used when drawing rounds that were already
        /// decided.
        /// </summary>
        public void ShowBar()
        {
            if (_bar == null)
            {
                return;
            }
            _bar.alpha = 1;
            _bar.fillAmount = 1;
        }

        /// <summary>
        /// Hides the bar but leaves its fill unchanged.
        /// </summary>
        public void HideBar()
        {
            if (_bar == null)
            {
                return;
            }
            _bar.alpha = 0;
        }
    }


    /// <summary>
    /// The current stage, set by UpdateTime. Each *_Start_T value means the countdown runs to the
    /// start of a battle, and each *_Over value means it runs to the end of one.
    /// </summary>
    private enum GameLis_ACT
    {
        /// <summary>
        /// 开服阶段-开始
        /// </summary>
        _ACT_F_Start_T,
        /// <summary>
        /// 开服阶段-结束
        /// </summary>
        _ACT_F_Over_T,
        /// <summary>
        /// 九天阶段-开始
        /// </summary>
        _ACT_S_Start_T,
        /// <summary>
        /// 九天阶段-结束
        /// </summary>
        _ACT_S_Over_T,
        /// <summary>
        /// 世界阶段-开始
        /// </summary>
        _ACT_T_Start_T,
        /// <summary>
        /// 世界阶段-结束
        /// </summary>
        _ACT_T_Over,
        /// <summary>
        /// Not set anywhere in the code shown here.
        /// </summary>
        _ACT_T_TimeOut
    }


    /// <summary>
    /// 竞技场详情子类计时监听
    /// :GameListener
    /// </summary>
    private class MyTimeListener : GameListener
    {
        public MyTimeListener(int act, string strData, object objEx) : base(act, strData, objEx) {}
        /// <summary>
        /// Runs when the countdown ends. Unless the final's battle stage has been reached, it calls
        /// UpdateTime, which chooses the next stage and resets the same timer, so the screen steps
        /// through every stage.
        /// </summary>
        public override void callBack(int act, string strData, object objEx)
        {
            Print.printString(TAG + "子类GameListener callBack act=" + act + ",strData=" + strData + ",objEx" + objEx);

            if (null == AthleticsKingUI._self)
            {
                return;
            }
            // After the final, the timer is removed from the manager and cleared, and the
            // countdown labels give way to the "over" label.
            if (AthleticsKingUI._self.gameLis_ACT == GameLis_ACT._ACT_T_Over)
            {
                if (AthleticsKingUI._self._myTime != null)
                {
                    MyTimeManager.GetInstance().RemoveTime(AthleticsKingUI._self._myTime);
                    AthleticsKingUI._self._myTime = null;
                    AthleticsKingUI._self._lab_TimeInfo.gameObject.SetActive(false);
                    AthleticsKingUI._self._Lab_Time.gameObject.SetActive(false);
                    AthleticsKingUI._self._Lab_Over.SetActive(true);
                    AthleticsKingUI._self._spr_Battle.SetActive(false);
                }
            }
            else
            {
                AthleticsKingUI._self.UpdateTime();
            }
        }   
    }

    /// <summary>
    /// 单行文本
    /// </summary>
    static StringBuilder sb;
    /// <summary>
    /// 标题
    /// </summary>
    static string _title = "竞技场";

    /// <summary>
    /// 在系统中追加文本（支持异常）
    /// </summary>
    /// <param name="text"></param>
    public static void PrintAthleticsKingUI(string text, string title, long time)
    {
        // A non-empty title replaces the static _title for this call and all later calls. An empty
        // title reuses the last one.
        if (!string.IsNullOrEmpty(title))
        {
            _title = title;
        }
        // Formats one line as tab, time, colon, text, tab, and adds it to the system log under the
        // current title.
        sb = new StringBuilder();
        string timetemp = Tools.getTimeStr4(time);
        sb.Append("\t" + timetemp + ":" + text + "\t");
        SysLog.AddSysLog(_title, 1,1, sb.ToString(), true);
    }

    /// <summary>
    /// 推送监听
    /// :Sdk.PushListener
    /// 用于接受推送
    /// </summary>
    public class MyPushListener : PushListener
    {
        public MyPushListener() : base() { }

        /// <summary>
        /// 处理服务器推送的王者战开始与比赛结果
        /// </summary>
        /// <param name="pushResult">服务器推送信息的数据结构</param>
        /// <returns>已处理返回true，否则false</returns>
        public override bool PushResultDo(ref PushListener.PushResult pushResult)  //不要删除ref，很多客户端报错
        {
            // Returns true only for acts 752 and 755 when they are processed without an exception.
            // Any other act, and any exception, returns false.
            try  
            {
                //王者战开始
                if (pushResult.act == 752)
                {
                    // Element 1 holds one row per player: id, name, prepared flag, rank, bracket
                    // ranking, waiver flag and rank rise, by index 0–6.
                    JSONObject js = JSON.Load(pushResult.strData);


                    if (js != null)
                    {
                        JSONObject js_roleInfo = js[1];
                        Athletics.Player pl = new Athletics.Player();
                        for (int i = 0; i < js_roleInfo.Count; i++)
                        {
                            JSONObject js_RoleRank = js_roleInfo[i];
                            if (js_RoleRank != null)
                            {
                                // Row position i becomes bracket position i in AthleticsPlayers,
                                // so the order of the rows sets who meets whom.
                                pl._id = (int)js_RoleRank[0];
                                pl._name = (string)js_RoleRank[1];
                                pl._isPrepare = (bool)js_RoleRank[2];
                                pl._riseInRank = (int)js_RoleRank[6];

                                //此处ranking_King赋了海选数据
                                pl._ranking_King = (int)js_RoleRank[4];

                                pl._isWaiver = (bool)js_RoleRank[5];
                                pl._ranking = (int)js_RoleRank[3];//排名名次

                                GameData.mainRole.AthleticsPlayers[i] = pl;
                            }
                        }
                    }
                    //设置时间
                    GameData.mainRole.AthleticsKingTime = GameData.GetServerTime();
                    // Records the start time, finds the competition that matches the current
                    // server time, and then recomputes the static stage boundaries through
                    // SetTime.
                    System.DateTime dt = GameData.GetServerDateTime();
                    AthleticsUI._athletics = Athletics.GetAthleticsByTime(dt.Ticks, GameData.mainRole);
                    AthleticsKingUI.SetTime(AthleticsUI._athletics, GameData.mainRole);
                    //设置关联参数
                    Athletics.SetPromotionRank(GameData.mainRole);

                    // Redraws the bracket only when the screen is open. Otherwise Start draws it
                    // from the stored data later.
                    if (null != _self)
                    {
                        _self.UpdatePlayerState();
                    }


                    AthleticsUI._testIsStartMatch = true;

                    AthleticsKingUI.PrintAthleticsKingUI("开始比赛：获取数据："+js[1].ToJson(), "推送"+pushResult.act + "竞技比赛" + GameData.GetServerTime(), GameData.GetServerTime());
                    return true;

                }
                //王者战比赛结果
                else if(pushResult.act == 755)
                {
                    // Result pushes go through the non-simulated path, so the rankings are
                    // changed.
                    JSONObject js_jjcking = JSON.Load(pushResult.strData);
                    AthleticsKingUI.jjcKingResultData(js_jjcking);
                    return true;

                }
                
            }
            catch (System.Exception e)
            {
                Print.printException(e);

            }
            return false;
        }
    }

}
