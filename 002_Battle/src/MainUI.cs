/*
 * Drives the main in-game HUD, which covers the head and exp bar, the bottom, top and right
 * function menus, the sliding small map and task frame, the team member slots with voice icons,
 * the pet-home resource panel and the top resource bar. Awake caches every widget by child name
 * and stores the instance in a static field, so static helpers and the nested listener reach it
 * through that field. Each frame, Update animates the bottom menu with a spring-like velocity,
 * lays out the top and right menus once after each scene change, and redraws the clock when the
 * minute changes. Clicks are routed through OnMyClick by object identity or name prefix.
 * Confirmation prompts hand a MyGameListener whose act code chooses a Send method. Server replies
 * return to callBack keyed by the same act codes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

// 进入游戏主界面
public class MainUI : MonoBehaviour, Sdk.NetListener, Sdk.NetListenerEx, Sdk.TouchListener
{
    private const string TAG = "MainUI ";
    /// <summary>
    /// Number of slots the bottom bar is divided into in UpdateMenu_Down; with fewer children than
    /// this, the first slot starts further right so the icons stay packed against the right edge.
    /// </summary>
    private const byte maxMenuCount = 10;
    /// <summary>
    /// Starting per-frame velocity of the bottom menu slide. It is negative, so the row first moves
    /// left and overshoots before the positive acceleration brings it back.
    /// </summary>
    private const float initMenuSpeed = -210f;
    /// <summary>
    /// OpenMenu divides this by 10, so the bottom menu velocity grows by 24 per frame.
    /// </summary>
    private const float maxAddSpeed = 240f;
    /// <summary>
    /// Right edge of the bottom menu row; the last active icon ends one spacing short of this x.
    /// </summary>
    private const float x_menuRight = 0;
    /// <summary>
    /// Lower clamp of the small map slide. Reaching it sets the toggle sprite to "menubtn_unf03".
    /// </summary>
    private const float yMin_SmallMap = 0;
    /// <summary>
    /// Upper clamp of the small map slide. Reaching it sets the toggle sprite to "menubtn_unf01",
    /// and the copy-map layout pins the map here.
    /// </summary>
    private const float yMax_SmallMap = 92;
    /// <summary>
    /// Per-frame step shared by the small map slide, the task frame slide and the chat panel speed.
    /// It also adds 20 to the bottom menu background width.
    /// </summary>
    private const float speedMove = 20;
    /// <summary>
    /// Left (open) stop of the task frame slide. At 20 per frame the 100-unit range between the two
    /// stops takes 5 frames.
    /// </summary>
    private const float xMin_Task = 335f;
    /// <summary>
    /// Right (collapsed) stop of the task frame. Reaching it hides the list and the second
    /// background and shrinks the first background to height 48.
    /// </summary>
    private const float xMax_Task = 435f;
    /// <summary>
    /// Set in Awake. GetInstance, the static helpers and MyGameListener all reach the HUD through
    /// it, so they work only after Awake has run.
    /// </summary>
    private static MainUI self;
    private GameObject obj_LeftTopHead;
    private UITexture tex_Head;
    private UISprite spr_SelfLeaderIcon;
    private UISprite spr_Exp;
    private UILabel lab_MainRoleLv;      // 主角等级
    /// <summary>
    /// Tracks whether the bottom menu is shown; the toggle button and HideMainUiWidget_OnStartMove
    /// read it to decide between OpenMenu and CloseMenu.
    /// </summary>
    public bool IsOpen_BottomMenu = false;
    private GameObject obj_MenusBase_Bottom;
    private UIButton btn_OpenBottomMenu;          // 打开下方菜单按钮
    public UISprite spr_MenusBg;
    public GameObject obj_Menus;                  // 下方菜单
    /// <summary>
    /// Per-frame x velocity of the bottom menu animation. Static, so it is shared across instances
    /// and UpdateMenu_Down treats velocity and acceleration both at 0 as idle.
    /// </summary>
    public static float speed_MenuMove;
    /// <summary>
    /// Amount added to speed_MenuMove each frame; OpenMenu sets it to 24 and UpdateMenu_Down zeroes
    /// it when the row settles.
    /// </summary>
    public static float addSpeed_MenuMove;
    /// <summary>
    /// Animated left bound of the bottom menu row; OpenMenu resets it to 0 and UpdateMenu_Down
    /// moves it until it settles at -550.
    /// </summary>
    private float x_menuLeft;
    public GameObject obj_MenusBase_Top;                  // 上方菜单
    public GameObject obj_MenusBase_Right;                  // 右方菜单
    // 小地图
    private GameObject obj_SmallMapBase;
    public GameObject obj_SmallMapBase2;
    private UIButton btn_OpenSmallMap;
    public UILabel lab_MapName;   // 地图名
    private UILabel lab_Time;     // 服务器时间
    /// <summary>
    /// Hour and minute last written to lab_Time, so Update rewrites the label only when either one
    /// changes.
    /// </summary>
    private int hour_Pre;
    private int min_Pre;
    public UILabel lab_Pos;       // 地图坐标
    public static GameObject obj_MiniMap;
    /// <summary>
    /// Backing field for Speed_SmallMap; Slide_SmallMap adds it to the y position each frame and
    /// zeroes it when a clamp is reached.
    /// </summary>
    private float speed_SmallMap;
    // 任务
    private GameObject obj_TaskBase;
    private Transform tm_TaskRoot2;
    private UIButton btn_OpenTaskFrame;
    private Transform spr_OpenTaskFrameBg;
    /// <summary>
    /// Every task of the main role except the chosen main task, rebuilt by Update_TaskFrame. Null
    /// means there is nothing to list, and opening the task frame then leaves the list root hidden.
    /// </summary>
    private Task[] taskArr_NoMainTaskOther = null;
    private GameObject obj_TaskList;
    private UIScrollView sv_TaskList;
    private UIGrid grid_TaskList;
    private GameObject obj_UseCloneTaskItem;
    public UISprite spr_MainTaskBg1;
    private Transform spr_MainTaskBg2;
    private Transform tm_MainTaskItem;
    private UILabel lab_MainTaskItem;
    /// <summary>
    /// Backing field for Speed_Task; Slide_Task adds it to the frame x each frame and zeroes it at
    /// either stop.
    /// </summary>
    private float speed_Task;
    /// <summary>
    /// Set by Update_TaskFrame. It is false only when the main task can be accepted but the role
    /// level is too low. SetTaskAniActive combines it with its argument.
    /// </summary>
    private bool isShowAni_Task;
    private GameObject obj_TaskCircleAni;
    private GameObject obj_TaskFingerAni;
    // Team
    public GameObject obj_TeamBase;
    private GameObject obj_TeamMember;
    private GameObject obj_LookTeamMember;
    /// <summary>
    /// The arrays from here to isStartTalking_TeamMember are parallel and indexed by slot 0 to 3,
    /// which matches the MemberItem1 to MemberItem4 children found in Awake.
    /// </summary>
    private GameObject[] objs_TeamMember;
    private GameObject[] objs_TeamMemberTalk;
    private GameObject[] anis_TeamMemberTalk;
    private Role[] roles_TeamMember;
    /// <summary>
    /// Whether each slot's member is in the voice room; RefreshMemberTalkingAni derives icon
    /// visibility from this and the talking flags.
    /// </summary>
    private bool[] isJoinRooms_TeamMember;
    private bool[] isStartTalking_TeamMember;
    private UIButton btn_KickOutMember;
    private UIButton btn_LookMember;
    private UIButton btn_TurnOver;
    /// <summary>
    /// Member whose head was last clicked. Kick, look and turn-over use it after the popup closes,
    /// so it must stay set until the confirmation answers.
    /// </summary>
    private Role teamMember_Choosed;
    // 摇杆
    public GameObject obj_HandShank;
    public GameObject obj_HandShank_Ball;
    public GameObject obj_HandShank_Bg2;
    // 养成基地
    private GameObject rootObj_PetHome;
    private UIButton btn_ClosePetHome;
    private UILabel lab_PetHomeValue1;
    private UILabel lab_PetHomeValue2;
    private UILabel lab_PetHomeValue3;
    private UILabel lab_PetHomeValue4;
    private UILabel lab_PetHomeValue5;
    private UIButton btn_UpPetHome;
    // 资源条
    private GameObject spr_TopBar;
    private UILabel lab_Diamond;
    private UILabel lab_DiamondBind;
    private GameObject btn_BuyMoney;
    private UILabel lab_Money;
    private GameObject btn_BuyVitality;
    private UILabel lab_Vitality;
    // 滚动文本
    public ScrollInfoText scrollInfoText;
    /// <summary>
    /// Held between SendSetRoleNickname and the listener's act 1501 branch, which assigns it to the
    /// role and clears it.
    /// </summary>
    private Nickname nickname;    // 用于临时传递参数

    private GameObject btn_CopyMapLeave;

    /// <summary>
    /// When true, the next Update lays out the top menu once and clears the flag;
    /// SetActiveMainUiWidget_OnDiffScene sets it again on each scene change.
    /// </summary>
    private bool isOnlyDrawOneTime_TopMenu = true;
    /// <summary>
    /// Same one-shot layout flag for the right menu, handled by UpdateMenu_Right.
    /// </summary>
    private bool isOnlyDrawOneTime_RightMenu = true;

    /// <summary>
    /// Write-only speed. Each nonzero assignment starts another run of Slide_SmallMap, which reads
    /// the shared field every frame until a clamp zeroes it; assigning 0 starts nothing.
    /// </summary>
    private float Speed_SmallMap
    {
        set
        {
            this.speed_SmallMap = value;
            if (this.obj_SmallMapBase2 != null && this.speed_SmallMap != 0)
            {
                this.StartCoroutine("Slide_SmallMap");
            }
        }
    }

    /// <summary>
    /// Write-only speed for the task frame. A nonzero value starts Slide_Task, and that coroutine
    /// zeroes the field once a stop is reached.
    /// </summary>
    private float Speed_Task
    {
        set
        {
            this.speed_Task = value;
            if (this.obj_TaskBase != null && this.speed_Task != 0)
            {
                this.StartCoroutine("Slide_Task");
            }
        }
    }

    public static MainUI GetInstance()
    {
        return MainUI.self;
    }

    void Awake()
    {
        // Registers the instance before any lookup, so other components can find the HUD as soon
        // as Awake begins.
        MainUI.self = this;
        Sdk.TouchCenter.registerListener(this);

        // The "Clone" child holds templates, such as TaskItem, that are copied later; it is hidden
        // so the templates never show themselves.
        GameObject objClone = Sdk.Tools.findObjInChild(this.gameObject, "Clone");
        objClone.SetActive(false);

        // 角色ui
        this.obj_LeftTopHead = Sdk.Tools.findObjInChild(this.gameObject, "LeftTopHead");
        this.spr_SelfLeaderIcon = Sdk.Tools.findObjInChild(this.obj_LeftTopHead, "Spr-LeaderIcon").GetComponent<UISprite>();
        Transform tm_HpBg = this.obj_LeftTopHead.transform.Find("Spr_HpBg");
        this.spr_Exp = this.obj_LeftTopHead.transform.Find("Spr_Exp").GetComponent<UISprite>();
        this.lab_MainRoleLv = Sdk.Tools.findObjInChild(this.obj_LeftTopHead, "Lab-Lv").GetComponent<UILabel>();

        // 打开下方菜单
        this.obj_MenusBase_Bottom = Sdk.Tools.findObjInChild(this.gameObject, "Menus-Bottom");
        this.btn_OpenBottomMenu = Sdk.Tools.findObjInChild(this.obj_MenusBase_Bottom, "Btn-OpenMenu").GetComponent<UIButton>();
        this.spr_MenusBg = Sdk.Tools.findObjInChild(this.obj_MenusBase_Bottom, "bg").GetComponent<UISprite>();
        this.obj_Menus = Sdk.Tools.findObjInChild(this.obj_MenusBase_Bottom, "Menus");
        // Needs obj_Menus, spr_MenusBg and the open button looked up first. It starts the bottom
        // menu closed and sets the chat panel speed to +20.
        this.CloseMenu();
        // 上方菜单
        this.obj_MenusBase_Top = Sdk.Tools.findObjInChild(this.gameObject, "Menus-Top");
        // 右方菜单
        this.obj_MenusBase_Right = Sdk.Tools.findObjInChild(this.gameObject, "Menus-Right");
        // 小地图 - 非副本
        this.obj_SmallMapBase = Sdk.Tools.findObjInChild(this.gameObject, "SmallMap");
        this.lab_MapName = Sdk.Tools.findObjInChild(this.obj_SmallMapBase, "Lab_MapName").GetComponent<UILabel>();
        this.lab_Time = Sdk.Tools.findObjInChild(this.obj_SmallMapBase, "Lab_Time").GetComponent<UILabel>();
        this.lab_Pos = Sdk.Tools.findObjInChild(this.obj_SmallMapBase, "Lab_Pos").GetComponent<UILabel>();
        this.obj_SmallMapBase2 = Sdk.Tools.findObjInChild(this.obj_SmallMapBase, "Base2-SmallMap");
        this.btn_OpenSmallMap = Sdk.Tools.findObjInChild(this.obj_SmallMapBase2, "Btn_OpenSmallMap").GetComponent<UIButton>();
        // 任务 - 非副本
        this.obj_TaskBase = Sdk.Tools.findObjInChild(this.gameObject, "Task");
        // The task widgets below are found by fixed paths, so each lookup fails if the prefab
        // hierarchy is renamed.
        this.tm_TaskRoot2 = this.obj_TaskBase.transform.Find("TaskRoot2");
        this.btn_OpenTaskFrame = Sdk.Tools.findObjInChild(this.obj_TaskBase, "Btn-Right").GetComponent<UIButton>();
        this.spr_OpenTaskFrameBg = this.btn_OpenTaskFrame.transform.Find("Background");
        this.obj_TaskList = this.tm_TaskRoot2.Find("TaskList").gameObject;
        this.sv_TaskList = this.obj_TaskList.GetComponent<UIScrollView>();
        this.grid_TaskList = this.obj_TaskList.transform.Find("Grid").GetComponent<UIGrid>();
        this.obj_UseCloneTaskItem = Sdk.Tools.findObjInChild(objClone, "TaskItem");
        // main task
        this.spr_MainTaskBg1 = this.obj_TaskBase.transform.Find("Spr_MainTaskBg1").GetComponent<UISprite>();
        this.spr_MainTaskBg2 = this.spr_MainTaskBg1.transform.Find("Spr_MainTaskBg2");
        this.tm_MainTaskItem = this.spr_MainTaskBg2.Find("MainTaskItem");
        this.lab_MainTaskItem = this.tm_MainTaskItem.Find("Lab-TaskName").GetComponent<UILabel>();
        // Team
        this.obj_TeamBase = Sdk.Tools.findObjInChild(this.gameObject, "Team");
        this.obj_TeamMember = Sdk.Tools.findObjInChild(this.obj_TeamBase, "Member");
        this.obj_LookTeamMember = Sdk.Tools.findObjInChild(this.obj_TeamMember, "LookMemberBar");
        this.obj_LookTeamMember.SetActive(false);
        // 队员数，不含自己
        this.objs_TeamMember = new GameObject[4];
        this.objs_TeamMemberTalk = new GameObject[4];
        this.anis_TeamMemberTalk= new GameObject[4];
        this.roles_TeamMember = new Role[4];
        this.isJoinRooms_TeamMember = new bool[4];
        this.isStartTalking_TeamMember = new bool[4];
        for (int i = 0; i < 4; i++)
        {
            this.objs_TeamMember[i] = Sdk.Tools.findObjInChild(obj_TeamMember, "MemberItem" + (i + 1));
            Vector3 vc3;
            vc3.x = 60;
            vc3.y = 0;
            vc3.z = 0;
			Vector3 vc3S;
			vc3S.x = 50;
			vc3S.y = 50;
			vc3S.z = 1;
            // Each slot gets its own voice-wave effect, placed 60 units right of the slot and
            // scaled 50×50, then moved to layer 23 with all its children.
            this.objs_TeamMemberTalk[i] = Sdk.Tools.makeInstance("P1/UIAni/shengbo/shengbo", objs_TeamMember[i].transform, vc3, Quaternion.identity, vc3S);
            this.objs_TeamMemberTalk[i].name = "shengbo";
            Sdk.Tools.setLayerRecursively(this.objs_TeamMemberTalk[i], 23);

            // The "GameObject" child is the animated part. The outer object shows that the member
            // is in voice, and this child is toggled on while the member is talking.
            this.anis_TeamMemberTalk[i] = objs_TeamMemberTalk[i].transform.Find("GameObject").gameObject;
        }
        this.btn_KickOutMember = Sdk.Tools.findObjInChild(this.obj_LookTeamMember, "Btn-KickOutMember").GetComponent<UIButton>();
        this.btn_LookMember = Sdk.Tools.findObjInChild(this.obj_LookTeamMember, "Btn-LookMember").GetComponent<UIButton>();
        this.btn_TurnOver = Sdk.Tools.findObjInChild(this.obj_LookTeamMember, "Btn-TurnOver").GetComponent<UIButton>();

        // 摇杆
        this.obj_HandShank = Sdk.Tools.findObjInChild(this.gameObject, "HandShank");
        this.obj_HandShank_Ball = Sdk.Tools.findObjInChild(this.obj_HandShank, "Ball");
        this.obj_HandShank_Bg2 = Sdk.Tools.findObjInChild(this.obj_HandShank, "bg2");

        // 养成基地
        this.rootObj_PetHome = Sdk.Tools.findObjInChild(this.gameObject, "PetHome");
        this.rootObj_PetHome.SetActive(false);
        this.btn_ClosePetHome = Sdk.Tools.findObjInChild(this.rootObj_PetHome, "Btn-ClosePetHome").GetComponent<UIButton>();
        // Pet home labels use findObjInChildAll, while most other lookups here use findObjInChild.
        this.lab_PetHomeValue1 = Sdk.Tools.findObjInChildAll(this.rootObj_PetHome, "Lab-Value1").GetComponent<UILabel>();
        this.lab_PetHomeValue2 = Sdk.Tools.findObjInChildAll(this.rootObj_PetHome, "Lab-Value2").GetComponent<UILabel>();
        this.lab_PetHomeValue3 = Sdk.Tools.findObjInChildAll(this.rootObj_PetHome, "Lab-Value3").GetComponent<UILabel>();
        this.lab_PetHomeValue4 = Sdk.Tools.findObjInChildAll(this.rootObj_PetHome, "Lab-Value4").GetComponent<UILabel>();
        this.lab_PetHomeValue5 = Sdk.Tools.findObjInChildAll(this.rootObj_PetHome, "Lab-Value5").GetComponent<UILabel>();
        this.btn_UpPetHome = Sdk.Tools.findObjInChild(this.rootObj_PetHome, "Btn-Up").GetComponent<UIButton>();
        // 资源条
        this.spr_TopBar = this.gameObject.transform.Find("Spr-TopBar").gameObject;
        this.lab_Diamond = Sdk.Tools.findObjInChildAll(this.spr_TopBar, "Lab-Diamond").GetComponent<UILabel>();
        this.lab_DiamondBind = Sdk.Tools.findObjInChildAll(this.spr_TopBar, "Lab-DiamondBind").GetComponent<UILabel>();
        this.btn_BuyMoney = Sdk.Tools.findObjInChildAll(this.spr_TopBar, "Btn-BuyMoney");
        this.lab_Money = Sdk.Tools.findObjInChildAll(this.spr_TopBar, "Lab-Money").GetComponent<UILabel>();
        this.btn_BuyVitality = Sdk.Tools.findObjInChildAll(this.spr_TopBar, "Btn-BuyVitality");
        this.lab_Vitality = Sdk.Tools.findObjInChildAll(this.spr_TopBar, "Lab-Vitality").GetComponent<UILabel>();
        // 滚动文本
        this.scrollInfoText = this.transform.Find("SysMsg").GetComponent<ScrollInfoText>();

        // Found by a direct child path; SetActiveMainUiWidget_OnDiffScene shows it only for
        // whereType 4.
        this.btn_CopyMapLeave = this.transform.Find("Btn-CopyMapLeave").gameObject;
    }

    void Start()
    {
        // Opens the chat HUD and starts a one-second delayed scroll reset for the task list. The
        // delay gives the grid time to lay out items before the reset.
        MainChatUI.OpenUI();
        this.StartCoroutine("DoRefreshSV");
    }

    void Update()
    {
        // All three menu updates return early when their module arrays are null, and the top and
        // right ones run only while their one-shot flags are set.
        this.UpdateMenu_Down();
        this.UpdateMenu_Top();
        this.UpdateMenu_Right();
        // 地图标签页
        if (this.lab_Time != null)
        {
            // Compares the server hour and minute with the cached values, so the label text is set
            // about once a minute rather than every frame.
            if (this.hour_Pre != GameData.GetServerDateTime().Hour || this.min_Pre != GameData.GetServerDateTime().Minute)
            {
                this.lab_Time.text = GameData.GetServerDateTime().ToString("HH:mm");
                this.hour_Pre = GameData.GetServerDateTime().Hour;
                this.min_Pre = GameData.GetServerDateTime().Minute;
            }
        }
    }

    /// <summary>
    /// 更新角色头像、经验条和等级
    /// </summary>
    public void UpdateHpMpExpLv(Role role = null)
    {
        // With no argument, the head, exp and level come from GameData.mainRole.
        if (role == null)
        {
            role = GameData.mainRole;
        }
        // The head texture is looked up and loaded only on the first call, so a later head change
        // for the same role does not reload it.
        if (this.tex_Head == null)
        {
            this.tex_Head = Sdk.Tools.findObjInChild(this.obj_LeftTopHead, "Head").GetComponent<UITexture>();
            string texturePath = RoleBase.GetRoleHeadPath(role.HeadNum, RoleBase.RoleHeadTex_Type.RoleHeadTex_LeftUp);
            Sdk.Tools.SetUITexture(this.tex_Head, texturePath);
        }

        long nextExp = role.NextExp;
        long curExp = role.CurExp;
        // Exp fill is current over next, and 0 when next is not positive. For example, 450 of 1000
        // gives 0.45.
        float expValue = nextExp > 0 ? curExp * 1f / nextExp : 0;
        // 做个保底
        if (curExp > 0)
        {
            if (expValue < 0.015f)
            {
                expValue = 0.015f;
            }
        }
        this.spr_Exp.fillAmount = expValue;
        this.lab_MainRoleLv.text = "" + role.Lv;
    }

    /// <summary>
    /// 对所有需要处理的点击事件进行判断、处理。该函数由外部其他性质uiscript根据不同的性质进行有选择的调用。ui回掉。
    /// </summary>
    /// <param name="obj"></param>
    public bool OnMyClick(GameObject obj)
    {
        // Any nonzero stateUI makes the HUD ignore clicks and return false, so the caller can
        // handle the click elsewhere.
        if (GameData.stateUI > 0)
        {
            return false;
        }

        // 打开下方菜单
        if (obj == this.btn_OpenBottomMenu.gameObject)
        {
            // Toggles between OpenMenu and CloseMenu from IsOpen_BottomMenu.
            if (!this.IsOpen_BottomMenu)
            {
                this.OpenMenu();
            }
            else
            {
                this.CloseMenu();
            }
            return true;
        }
        // 下方菜单
        else if (obj.name.StartsWith("Menu-"))
        {
            // The number after the "Menu-" prefix is the UI number. For example, "Menu-309"
            // becomes the substring "309" and then 309. The quick icons from RefreshQuickUiIcon
            // are named the same way, so they are routed here too.
            int uiNum = Sdk.Tools.str2int(obj.name.Substring(5, obj.name.Length - 5));
            // When PetHome.ChooseBuilding returns true the click is consumed there. Otherwise the
            // UI opens through UIManager with a per-number extra argument, which is null for
            // numbers not listed.
            if (!PetHome.ChooseBuilding(uiNum))
            {
                // 判定是否需要传参数
                System.Object uiExObj = null;
                if (uiNum == 309 || uiNum == 312)     // 309神秘商店 312游戏商城
                {
                    uiExObj = false;
                }
                else if (uiNum == 802)        // 队伍
                {
                    uiExObj = 1;
                }
                else if (uiNum == 201)        // 聊天界面 系统频道
                {
                    uiExObj = 0;
                }

                UIManager.OpenUI(uiNum, null, uiExObj);
            }
            return true;
        }
        // 任务
        else if (obj == this.btn_OpenTaskFrame.gameObject)
        {
            // The visibility of the second background serves as the open state of the task frame.
            // When it is visible, a +20 speed slides the frame right to the collapsed stop, where
            // Slide_Task hides the parts.
            if (this.spr_MainTaskBg2.gameObject.activeSelf)
            {// 关
                this.Speed_Task = speedMove;
            }
            else
            {// 开
                // The list root is shown on open only when there are other tasks. The scroll view
                // stays hidden until Slide_Task reaches the open stop.
                if (this.taskArr_NoMainTaskOther != null)
                {
                    this.tm_TaskRoot2.gameObject.SetActive(true);
                }
                this.sv_TaskList.gameObject.SetActive(false);
                this.spr_MainTaskBg2.gameObject.SetActive(true);
                // The first background grows to height 88 when open; Slide_Task sets it back to 48
                // at the collapsed stop.
                this.spr_MainTaskBg1.height = 88;
                this.Speed_Task = -speedMove;
            }
            return true;
        }
        // 任务寻路
        else if (obj.name.StartsWith("TaskItem") || obj.name.StartsWith("MainTaskItem"))
        {
            // Task items carry their Task on a UILink added by Update_TaskFrame. Clicking one
            // starts pathfinding to that task and folds away the open HUD menus.
            UILink link = obj.GetComponent<UILink>();
            if (link != null && link.Task != null)
            {
                Games.Game.GetInstance().GpsByTask(link.Task);
                this.HideMainUiWidget_OnStartMove();
            }
            return true;
        }
        // 调试
        else if (obj == this.tex_Head.gameObject || obj == this.spr_MainTaskBg1.gameObject)
        {
            // Clicking the head texture or the main task background opens the debug UI only when
            // runVer is 1; otherwise the click is consumed and nothing happens.
            if (GameSet.runVer == 1)
            {
                UI_Debug.OpenUI();
            }
            return true;
        }
        // 打开大地图
        else if (obj.name.StartsWith("bg_SmallMap"))
        {
            // 非副本地图
            if (!Games.Game.GetInstance().isInCopyMap && Games.Game.GetInstance().curMapData != null && !System.String.IsNullOrEmpty(Games.Game.GetInstance().curMapData.SmallMap))
            {
                // The big map opens only outside copy maps, and only when the current map names a
                // small-map asset.
                UIManager.OpenUI(1201);
            }
            return true;
        }
        // 小地图开关
        else if (obj == this.btn_OpenSmallMap.gameObject)
        {
            // 非副本地图
            if (!Games.Game.GetInstance().isInCopyMap && Games.Game.GetInstance().curMapData != null && !System.String.IsNullOrEmpty(Games.Game.GetInstance().curMapData.SmallMap))
            {
                // The button's normal sprite doubles as the small map state. "menubtn_unf01" is
                // set at the top clamp, so the next click slides down; "menubtn_unf03" is set at
                // the bottom clamp, so the next click slides up.
                if (this.btn_OpenSmallMap.normalSprite.Equals("menubtn_unf01"))
                {
                    this.Speed_SmallMap = -speedMove;
                }
                else if (this.btn_OpenSmallMap.normalSprite.Equals("menubtn_unf03"))
                {
                    this.Speed_SmallMap = speedMove;
                }
            }
            return true;
        }
        // 养成基地 - 离开基地
        else if (obj == this.btn_ClosePetHome.gameObject)
        {
            // PetHome state is cleared on every press of the close button, even when isInPetHome
            // is false and no map is entered.
            PetHome.Clear();

            if (Games.Game.GetInstance().isInPetHome)
            {
                // 从宝石森林返回
                if (Games.Game.GetInstance().preMapData.Number == 13)
                {
                    // The four MapData arrays are parallel. The entry index stored on leaving is
                    // searched in inNumArr_In, and the same index picks the target map, the xyz
                    // start point and the rotation. A missing entry (index below 0) leaves the
                    // player where they are.
                    int enterIncludeNum = GameData.inNum_LeavePetHome;
                    int index = Sdk.Tools.getIndexByInt(MapData.inNumArr_In, enterIncludeNum);
                    if (index >= 0)
                    {
                        int enterToMapNum = MapData.mapNumArr_In[index];
                        Vector3 enterVc = Vector3.zero;
                        enterVc.x = MapData.pointArr_In[index][0];
                        enterVc.y = MapData.pointArr_In[index][1];
                        enterVc.z = MapData.pointArr_In[index][2];
                        // Position, rotation and map number are set before EnterMap, so the role
                        // spawns at the stored entry point.
                        GameData.mainRole.PosInit = enterVc;
                        GameData.mainRole.RotationInit = MapData.rotationArr_In[index];
                        GameData.mainRole.MapNum = enterToMapNum;
                        Games.Game.GetInstance().EnterMap(enterToMapNum);
                    }
                }
                else
                {
                    // From any other previous map, the player returns to that map by number
                    // without overriding the position.
                    Games.Game.GetInstance().EnterMap(Games.Game.GetInstance().preMapData.Number);
                }
            }
            return true;
        }
        // 养成基地 - 升级
        else if (obj == this.btn_UpPetHome.gameObject)
        {
            UIManager.OpenUI(1112);
            return true;
        }
        else if (obj == this.btn_KickOutMember.gameObject)
        {
            // The popup closes at once, but teamMember_Choosed is kept. After confirmation, the
            // listener with act 2007 sends the kick for that member, and the reply in callBack
            // removes the member.
            UI_Alert.ShowOperate("提示", "确定踢出该队员吗？", new MyGameListener(2007), null, string.Empty);
            this.obj_LookTeamMember.SetActive(false);
            this.RefreshMemberTalkingAni();
            return true;
        }
        else if (obj == this.btn_LookMember.gameObject)
        {
            // Member info opens only when a member is selected; the popup closes either way.
            if (this.teamMember_Choosed != null)
            {
                RoleProInforUI.OpenUI(this.teamMember_Choosed.Id);
            }
            this.obj_LookTeamMember.SetActive(false);
            this.RefreshMemberTalkingAni();
            return true;
        }
        else if (obj == this.btn_TurnOver.gameObject)
        {
            // Same flow as the kick button, with act 2006 sending the leader transfer for
            // teamMember_Choosed.
            UI_Alert.ShowOperate("提示", "确定移交队长给该队员吗？", new MyGameListener(2006), null, string.Empty);
            this.obj_LookTeamMember.SetActive(false);
            this.RefreshMemberTalkingAni();
            return true;
        }
        // 队伍角色头像点击
        else if (obj.name.StartsWith("Tex-Head"))
        {
            // A filled slot's head has a UILink holding its Role, because Update_TeamUI destroys
            // the link on empty slots. So a missing link means an empty slot.
            UILink link = obj.GetComponent<UILink>();
            if (link != null)
            {
                this.teamMember_Choosed = (Role)link.MySprite;
                bool canOpen = false;
                // 判断兄弟节点是否和上次打开的是同一个，否则重置位置
                float y_Pre = obj.transform.parent.localPosition.y;
                // The popup is matched to a row by the y of the clicked slot. Clicking the row it
                // already sits on closes it, and clicking a different row moves it there and keeps
                // it open.
                if (this.obj_LookTeamMember.activeSelf == true)
                {
                    if (y_Pre == this.obj_LookTeamMember.transform.localPosition.y) 
                    {
                        canOpen = false;
                    }
                    else
                    {
                        canOpen = true;
                    }
                }
                else
                {
                    canOpen = true;
                }

                if (canOpen)
                {
                    this.obj_LookTeamMember.transform.localPosition = Sdk.Tools.GetVector3(this.obj_LookTeamMember.transform.localPosition.x, y_Pre, this.obj_LookTeamMember.transform.localPosition.z);
                    this.obj_LookTeamMember.SetActive(true);
                }
                else
                {
                    this.obj_LookTeamMember.SetActive(false);
                }
                // The voice icon of the selected member is hidden while the popup is open, so the
                // icons are recomputed after each popup change.
                this.RefreshMemberTalkingAni();
            }
            else
            {
                // An empty slot, clicked by the leader, clears the selection and opens UI 802 with
                // the extra argument 2. Non-leaders get no action.
                if (GameData.mainRole.SelfIsLeader())
                {
                    this.teamMember_Choosed = null;
                    UIManager.OpenUI(802, null, 2);
                }
            }
            return true;
        }
        // 钻石
        else if (obj == this.lab_Diamond.gameObject)
        {
            // The resource labels show the exact value in an alert; the labels themselves may show
            // the shortened form from GetTransitionNum.
            UI_Alert.ShowAlert("钻石：" + GameData.mainRole.Diamond);
            return true;
        }
        // 绑钻
        else if (obj == this.lab_DiamondBind.gameObject)
        {
            UI_Alert.ShowAlert("绑钻：" + GameData.mainRole.DiamondOfBind);
            return true;
        }
        // 金币
        else if (obj == this.lab_Money.gameObject)
        {
            UI_Alert.ShowAlert("金币：" + GameData.mainRole.Money);
            return true;
        }
        // 体力
        else if (obj == this.lab_Vitality.gameObject)
        {
        	UI_Alert.ShowAlert("活力：" + GameData.mainRole.CurVitality + "/" + GameData.mainRole.MaxVitalityMax);
        	return true;
        }
        // 购买
        else if (obj == this.btn_BuyMoney || obj == this.btn_BuyVitality)
        {
        	// btn_BuyMoney and btn_BuyVitality are GameObjects, so they are compared directly
        	// rather than through .gameObject.
        	UIManager.OpenUI (1403);
        	return true;
        }
        // 副本离开
        else if (obj == this.btn_CopyMapLeave)
        {
            // On confirmation, the act 2856 listener calls CopyMapUI.SendLeaveRoom, and the act
            // 2856 reply in callBack exits the copy map.
            UI_Alert.ShowOperate("提示", "确定离开副本吗？", new MyGameListener(2856), null, string.Empty);
            return true;
        }

        // Clicks not matched here return false so the caller's other handlers can try them.
        return false;
    }

    /// <summary>
    /// Press events are never handled by the HUD.
    /// </summary>
    public bool OnMyPress(GameObject obj)
    {
        return false;
    }

    public void OpenMenu()
    {
        // Active menu items are reset to x 0, the right edge, before the slide. The first
        // UpdateMenu_Down frame then lays them out again from the animated left bound.
        foreach (Transform tm in this.obj_Menus.transform)
        {
            if (tm.gameObject.activeSelf)
            {
                tm.localPosition = Sdk.Tools.GetVector3(0, tm.localPosition.y, 1);
            }
        }
        // Starts the animation at velocity -210 and acceleration 24 from a left bound of 0.
        // UpdateMenu_Down then overshoots to about -816 and springs back, settling at -550 after
        // 13 frames.
        MainUI.addSpeed_MenuMove = maxAddSpeed / 10;
        MainUI.speed_MenuMove = MainUI.initMenuSpeed;
        this.x_menuLeft = 0;
        this.IsOpen_BottomMenu = true;
        this.obj_Menus.SetActive(true);
        this.spr_MenusBg.gameObject.SetActive(true);
        if (this.IsOpen_BottomMenu)
        {
            this.btn_OpenBottomMenu.normalSprite = "mainmenubtn_fold";
        }
        else
        {
            this.btn_OpenBottomMenu.normalSprite = "mainmenubtn_unf";
        }
        // 关聊天频道选择
        MainChatUI.GetInstance().obj_ChannelList.SetActive(false);
        // Opening the bottom menu closes the chat channel list and gives the chat panel a negative
        // speed, while CloseMenu sets it positive.
        MainChatUI.speed_ChatBoxPanel = -speedMove;
        // 语音频道选择
        UI_RealTimeTalk.root_ChanChoose_RealTimeTalk.SetActive(false);
    }

    public void CloseMenu()
    {
        // Setting velocity and acceleration is left to OpenMenu. Here the row and its background
        // are hidden, so any animation still running has nothing visible to move.
        this.IsOpen_BottomMenu = false;
        this.obj_Menus.SetActive(false);
        this.spr_MenusBg.gameObject.SetActive(false);
        if (this.IsOpen_BottomMenu)
        {
            this.btn_OpenBottomMenu.normalSprite = "mainmenubtn_fold";
        }
        else
        {
            this.btn_OpenBottomMenu.normalSprite = "mainmenubtn_unf";
        }
        // Pairs with the -20 set in OpenMenu, sending the chat panel back the other way.
        MainChatUI.speed_ChatBoxPanel = speedMove;
    }

    /// <summary>
    /// 开始拖动地图时，隐藏界面
    /// </summary>
    public void HideMainUiWidget_OnStartMove()
    {
        // ui 下方菜单
        if (IsOpen_BottomMenu)
        {
            // The chat speed set here is the same +20 that CloseMenu already assigns.
            this.CloseMenu();
            MainChatUI.speed_ChatBoxPanel = speedMove;
        }
        // ui 队员列表
        if (this.obj_LookTeamMember.activeSelf == true)
        {
            // Closing the member popup brings back the selected member's voice icon, so the icons
            // are recomputed.
            this.obj_LookTeamMember.SetActive(false);
            this.RefreshMemberTalkingAni();
        }
        // ui 聊天
        MainChatUI.GetInstance().obj_ChannelList.SetActive(false);
        // ui 语音聊天
        UI_RealTimeTalk.root_ChanChoose_RealTimeTalk.SetActive(false);
    }

    /// <summary>
    /// 场景切换时，刷新界面
    /// </summary>
    public void SetActiveMainUiWidget_OnDiffScene()
    {
        // whereType 1 shows the normal-map HUD, 2 the pet home and 4 a copy map. Any other value
        // only resets the one-shot menu layout flags at the end.
        if (FunctionModule.whereType == 1)
        {// 非副本
            // ui
            this.obj_LeftTopHead.SetActive(true);
            this.obj_SmallMapBase.SetActive(true);
            // A map with a small-map asset slides the map to y 0 and shows the toggle. Without one
            // it slides up to y 92 and hides the toggle.
            if (Games.Game.GetInstance().curMapData != null && !System.String.IsNullOrEmpty(Games.Game.GetInstance().curMapData.SmallMap))
            {
                this.Speed_SmallMap = -speedMove;
                this.btn_OpenSmallMap.gameObject.SetActive(true);
            }
            else
            {
                this.Speed_SmallMap = speedMove;
                this.btn_OpenSmallMap.gameObject.SetActive(false);
            }
            this.obj_TaskBase.SetActive(true);
            // 队伍组件
            FunctionModule teamFunc = FunctionModule.GetFunctionModuleByNum(802);
            // The team widget is shown only while function 802 is open. It is never hidden on this
            // path, so a team widget that was visible stays visible.
            if (teamFunc.IsOpen)
            {
                this.obj_TeamBase.SetActive(true);
            }
            // 资源条
            this.spr_TopBar.SetActive(true);
            // 养成基地
            this.rootObj_PetHome.SetActive(false);
            // The chat HUD returns only when no other UI state is active.
            if (GameData.stateUI == 0)
            {
                MainChatUI.ShowMainChatUI();
            }

            // 副本离开
            this.btn_CopyMapLeave.SetActive(false);
            // Function module 1601 is shown on normal maps and hidden in copy maps.
            teamFunc = FunctionModule.GetFunctionModuleByNum(1601);
            teamFunc.gameObject.SetActive(true);
        }
        else if (FunctionModule.whereType == 2)
        {// 养成基地
            // ui
            this.obj_LeftTopHead.SetActive(false);
            this.obj_SmallMapBase.SetActive(false);
            this.obj_TaskBase.SetActive(false);
            // 队伍组件
            this.obj_TeamBase.SetActive(false);
            // 资源条
            this.spr_TopBar.SetActive(false);
            // 养成基地
            this.rootObj_PetHome.SetActive(true);
            // Entering the pet home refreshes all its value labels and the resource bar labels
            // from the main role.
            this.SetPetHomeLabelValue();
            MainChatUI.HideMainChatUI();

            // 副本离开
            this.btn_CopyMapLeave.SetActive(false);
        }
        else if (FunctionModule.whereType == 4)
        {
            // 副本离开
            this.btn_CopyMapLeave.SetActive(true);

            // 地图差异 - 非副本<-->副本
            this.obj_SmallMapBase2.transform.localPosition = Sdk.Tools.GetVector3(this.obj_SmallMapBase2.transform.localPosition.x, yMax_SmallMap, this.obj_SmallMapBase2.transform.localPosition.z);
            this.obj_TaskBase.SetActive(false);
            // 养成基地
            this.rootObj_PetHome.SetActive(false);
            // 小地图开关
            this.btn_OpenSmallMap.gameObject.SetActive(false);

            FunctionModule teamFunc = FunctionModule.GetFunctionModuleByNum(1601);
            teamFunc.gameObject.SetActive(false);
        }

        // other
        this.isOnlyDrawOneTime_TopMenu = true;
        this.isOnlyDrawOneTime_RightMenu = true;
    }

    /// <summary>
    /// 刷新养成基地标签上各类值
    /// </summary>
    /// <param name="role">Role.</param>
    public void SetPetHomeLabelValue(Role role = null)
    {
        // With no argument, the values come from GameData.mainRole. The shared resource bar labels
        // are updated here as well, so a single call refreshes both panels.
        if (role == null)
        {
            role = GameData.mainRole;
        }
        // 绑钻
        this.lab_PetHomeValue1.text = "" + Sdk.Tools.GetTransitionNum(role.DiamondOfBind);
        // 钻石
        this.lab_PetHomeValue2.text = "" + Sdk.Tools.GetTransitionNum(role.Diamond);
        // 精华
        this.lab_PetHomeValue3.text = "" + Sdk.Tools.GetTransitionNum(role.PetHomeAssets);
        // 基地点数
        this.lab_PetHomeValue4.text = "" + Sdk.Tools.GetTransitionNum(role.PetHomeScore);
        // 金币
        this.lab_PetHomeValue5.text = "" + Sdk.Tools.GetTransitionNum(role.Money);
        // 资源条
        this.lab_Diamond.text = "" + Sdk.Tools.GetTransitionNum(role.Diamond);
        // The vitality label shows current over maximum, each shortened through GetTransitionNum.
        this.lab_DiamondBind.text = "" + Sdk.Tools.GetTransitionNum(role.DiamondOfBind);
        this.lab_Money.text = "" + Sdk.Tools.GetTransitionNum(role.Money);
        this.lab_Vitality.text = (Sdk.Tools.GetTransitionNum(role.CurVitality) + "/" + Sdk.Tools.GetTransitionNum(role.MaxVitalityMax));
    }

    /// <summary>
    /// 更新下方菜单栏
    /// </summary>
    private void UpdateMenu_Down()
    {
        // Does nothing until the function module list exists.
        if (FunctionModule.downFunctionModules == null)
        {
            return;
        }
        // Zero velocity and zero acceleration mark the idle state, so the layout below runs only
        // while the menu is animating.
        if (speed_MenuMove == 0 && addSpeed_MenuMove == 0)
        {
            return;
        }
        // Settle point of the left bound: -570 + 20 = -550.
        float x_menuRightLocal = -570 + 20;
        // Velocity grows by 24 each frame and the bound moves by it, giving -186, -348, -486 …
        // -816, then back up. The stop needs a positive velocity, so passing -550 on the way down
        // does not end the slide. On the way back -648 becomes -546, which is clamped to -550.
        MainUI.speed_MenuMove += MainUI.addSpeed_MenuMove;
        this.x_menuLeft += MainUI.speed_MenuMove;
        if (this.x_menuLeft >= x_menuRightLocal && MainUI.speed_MenuMove > 0)
        {
            this.x_menuLeft = x_menuRightLocal;
            MainUI.speed_MenuMove = 0;
            MainUI.addSpeed_MenuMove = 0;
            // Runs once when the row settles, so new-function effects start only after the menu
            // has stopped moving.
            FunctionModule.SetStartRunNewOpenEffectWait();
        }
        // 平均排列
        int count = this.obj_Menus.transform.childCount;
        // The space from the left bound to x 0 is split into 10 slots, and the first slot is
        // shifted right by the number of missing children. For example, with a bound of -550 and 8
        // children, this gives -550 + 550×2/10 = -440 and a spacing of 440/8 = 55.
        float fixLocalX1 = this.x_menuLeft + (x_menuRight - this.x_menuLeft) * (maxMenuCount - count) / maxMenuCount;
        float distance = (x_menuRight - fixLocalX1) / count;
        int activeCount = 0;
        for (int i = 0, length = this.obj_Menus.transform.childCount; i < length; i++)
        {
            Transform tm = this.obj_Menus.transform.GetChild(i);
            if (tm.gameObject.activeSelf)
            {
                activeCount += 1;
            }
        }
        // Inactive children shift the start right by one spacing each. With 6 of the 8 active, the
        // start is -440 + 110 = -330, so active items sit at -330, -275 … -55.
        float dv = distance * (count - activeCount);
        float fixLocalX2 = fixLocalX1 + dv;
        Transform lastChild = null;
        // Positions go to the active entries of downFunctionModules in array order, while the
        // counts above come from the children of obj_Menus. pos_Last records where each item was
        // placed.
        for (int i = 0; i < FunctionModule.downFunctionModules.Length; i++)
        {
            FunctionModule childFunc = FunctionModule.downFunctionModules[i];
            if (childFunc.gameObject.activeSelf)
            {
                childFunc.gameObject.transform.localPosition = new Vector3(fixLocalX2, childFunc.gameObject.transform.localPosition.y, 1);
                fixLocalX2 += distance;
                childFunc.pos_Last = childFunc.gameObject.transform.localPosition;
                // lastChild keeps the first active module placed, which is the leftmost one at
                // fixLocalX2.
                if (lastChild == null)
                {
                    lastChild = childFunc.gameObject.transform;
                }
            }
        }
        if (activeCount > 0)
        {
            // The background width follows the leftmost item: with it at -330 the width is 47 +
            // 330 + 35 + 20 = 432, after which the collider is resized to match.
            this.spr_MenusBg.width = (int)(47 + (-lastChild.localPosition.x + 35) + speedMove);
            this.spr_MenusBg.ResizeCollider();
        }
    }

    /// <summary>
    /// 更新上方菜单栏
    /// </summary>
    private void UpdateMenu_Top()
    {
        // No layout until the top module list exists.
        if (FunctionModule.upFunctionModules == null)
        {
            return;
        }
        // Runs once per arming; SetActiveMainUiWidget_OnDiffScene re-arms it.
        if (!this.isOnlyDrawOneTime_TopMenu)
        {
            return;
        }
        // 排列
        float distance = 55;
        // Active top items go left to right at x 0, 55, 110 …, keeping their y; inactive ones keep
        // their old place and take no slot.
        float fixLocalX1 = 0;
        for (int i = 0; i < FunctionModule.upFunctionModules.Length; i++)
        {
            FunctionModule childFunc = FunctionModule.upFunctionModules[i];
            if (childFunc.gameObject.activeSelf)
            {
                childFunc.gameObject.transform.localPosition = new Vector3(fixLocalX1, childFunc.gameObject.transform.localPosition.y, 1);
                fixLocalX1 += distance;
                childFunc.pos_Last = childFunc.gameObject.transform.localPosition;
            }
        }
        this.isOnlyDrawOneTime_TopMenu = false;
    }

    /// <summary>
    /// 更新右方菜单栏
    /// </summary>
    private void UpdateMenu_Right()
    {
        // Same one-shot pattern as the top menu, but laid out along y.
        if (FunctionModule.rightFunctionModules == null)
        {
            return;
        }
        if (!this.isOnlyDrawOneTime_RightMenu)
        {
            return;
        }
        // 排列
        float distance = 55;
        // Active right items are placed at y 0, 55, 110 … with x and z kept.
        float fixLocalX1 = 0;
        for (int i = 0; i < FunctionModule.rightFunctionModules.Length; i++)
        {
            FunctionModule childFunc = FunctionModule.rightFunctionModules[i];
            if (childFunc.gameObject.activeSelf)
            {
                childFunc.gameObject.transform.localPosition = new Vector3(childFunc.gameObject.transform.localPosition.x, fixLocalX1, childFunc.gameObject.transform.localPosition.z);
                fixLocalX1 += distance;
                childFunc.pos_Last = childFunc.gameObject.transform.localPosition;
            }
        }
        this.isOnlyDrawOneTime_RightMenu = false;
    }

    /// <summary>
    /// 地图点击
    /// </summary>
    /// <param name="walkPoint"></param>
    public static void OnBigMapClick(Vector3 walkPoint)
    {
        // Map clicks are ignored while the game disallows movement, so no UI is folded either.
        if (Games.Game.GetInstance().IsAllowMove() == false)
        {
            return;
        }
        // Starts pathfinding for the main role to the tapped point, then folds the open HUD menus.
        Games.Game.GetInstance().Gps(GameData.mainRole, walkPoint);
        self.HideMainUiWidget_OnStartMove();
    }

    public static void OnBigMapClick(GameObject obj)
    {
        if (Games.Game.GetInstance().IsAllowMove() == false)
        {
            return;
        }

        // A trigger object is walked to at its local position; otherwise the object is checked for
        // an NPC link.
        MyTrigger trigger = obj.GetComponent<MyTrigger>();
        if (null != trigger)
        {
            Games.Game.GetInstance().Gps(GameData.mainRole, trigger.transform.localPosition);
            self.HideMainUiWidget_OnStartMove();
        }
        else
        {
            // Only Npc links are handled; other sprite links and untagged objects do nothing.
            Games.MySpriteLink link = obj.GetComponent<Games.MySpriteLink>();
            if (null != link)
            {
                if (link.MySprite is Npc)
                {
                    Npc npc = (Npc)link.MySprite;
                    if (npc != null)
                    {
                        // 语言对话
                        Vector3 vc3 = npc.Obj_Model.transform.localPosition + npc.Obj_Model.transform.forward * 1.5f;
                        // The walk target is the NPC's dialog point when it has one, otherwise the
                        // model's position.
                        if (npc.Point_MainRoleDialog != null)
                        {
                            vc3 = Sdk.Tools.GetVector3(npc.Point_MainRoleDialog[0], npc.Point_MainRoleDialog[1], npc.Point_MainRoleDialog[2]);
                        }
                        else
                        {
                            vc3 = npc.Obj_Model.transform.localPosition;
                        }
                        Games.Game.GetInstance().Gps(GameData.mainRole, vc3);
                        // 说话对象
                        if (npc.Point_MainRoleDialog != null)
                        {
                            // The NPC becomes the touch target only when it has a dialog point, so
                            // NPCs without one are walked to but not talked to.
                            Games.Game.GetInstance().obj_Touch = npc;
                        }
                        self.HideMainUiWidget_OnStartMove();
                    }
                }
            }
        }
    }

    public void SetMapName()
    {
        // In a copy map, the label shows the copy name followed by the _wordFigure entry for the
        // layer: layer 1 takes index 0. Outside copy maps it shows the current map name, and the
        // label is left unchanged when there is none.
        if (null != this.lab_MapName)
        {
            if (Games.Game.GetInstance().isInCopyMap && Games.Game.GetInstance().curCopyMap != null)
            {
                this.lab_MapName.text = System.String.Format("{0}{1}", Games.Game.GetInstance().curCopyMap.Name, GameTools._wordFigure[Games.Game.GetInstance().curCopyMap.curLayer - 1]);
            }
            else
            {
                if (Games.Game.GetInstance().curMapData != null)
                {
                    this.lab_MapName.text = Games.Game.GetInstance().curMapData.Name;
                }
            }
        }
    }

    IEnumerator Slide_SmallMap()
    {
        // Moves the small map by speed_SmallMap each frame. From y 92 at -20 it passes 72, 52, 32,
        // 12, then -8, which is clamped to 0, so it ends after 5 frames.
        while (true)
        {
            Vector3 vc3 = this.obj_SmallMapBase2.transform.localPosition;
            vc3.y += this.speed_SmallMap;
            bool isOk = false;
            // Each clamp sets the toggle sprite that OnMyClick reads as the state, so the sprite
            // is what records where the map sits.
            if (vc3.y >= yMax_SmallMap)
            {
                vc3.y = yMax_SmallMap;
                isOk = true;
                this.btn_OpenSmallMap.normalSprite = "menubtn_unf01";
            }
            else if (vc3.y <= yMin_SmallMap)
            {
                vc3.y = yMin_SmallMap;
                isOk = true;
                this.btn_OpenSmallMap.normalSprite = "menubtn_unf03";
            }
            this.obj_SmallMapBase2.transform.localPosition = vc3;
            // The coroutine yields a frame while moving; at a clamp it zeroes the speed and ends.
            if (!isOk)
            {
                yield return null;
            }
            else
            {
                this.speed_SmallMap = 0;
                break;
            }
        }
    }

    public void Update_TaskFrame()
    {
        // Nothing is rebuilt until the main role exists.
        if (GameData.mainRole == null)
        {
            return;
        }
        // 要提前解析别的npc的任务
        Task mainTask = null;
        // A null result means no main task; the label says so and mainTask stays null, so every
        // role task goes into the other-task list.
        Task[] mainTaskArr = TaskManager.GetInstance().GetTaskByType(GameData.mainRole.Tasks, Task.TYPE_TASK.TYPE_Main);         // 主线
        if (mainTaskArr == null)
        {
            this.lab_MainTaskItem.text = "无主线任务";
        }
        else
        {
            this.isShowAni_Task = true;
            // Only the first main task is shown.
            mainTask = mainTaskArr[0];
            UILink link = this.tm_MainTaskItem.GetComponent<UILink>();
            if (null == link)
            {
                // The UILink is added once and reused, and OnMyClick reads its Task for
                // pathfinding.
                link = this.tm_MainTaskItem.gameObject.AddComponent<UILink>();
            }
            link.Task = mainTask;
            // 主线任务标签
            StringBuilder sb = new StringBuilder();
            sb.Append(mainTask.GetName());
            // A line break and spaces indent the status on a second line under the task name.
            sb.Append("\r\n       ");
            // Status uses NGUI color tags. An acceptable task shows the needed level in red when
            // the role is too low, and that turns off the guide animation. An accepted task shows
            // finished, its progress note, or unfinished when the note is empty. Other states add
            // no status.
            if (mainTask.State_Task == Task.STATE_TASK.STATE_AllowAccept)
            {
                if (!mainTask.CheckRoleLv())
                {
                    sb.Append(" [ff0000](需要" + mainTask.NeedRoleLv + "级)");
                    this.isShowAni_Task = false;

                }
                else
                {
                    sb.Append(" [4f9aff](可接)");
                }
            }
            else if (mainTask.State_Task == Task.STATE_TASK.STATE_Accepted)
            {
                if (mainTask.IsFinished)
                {
                    sb.Append(" [00ff00](已完成)");
                }
                else
                {
                    string progressNote = mainTask.GetProgressNote();
                    if (System.String.IsNullOrEmpty(progressNote))
                    {
                        sb.Append(" [f0ff00](未完成)");
                    }
                    else
                    {
                        sb.Append(" [f0ff00]").Append(progressNote);
                    }
                }
            }
            this.lab_MainTaskItem.text = sb.ToString();
            // The name keeps the "MainTaskItem" prefix that OnMyClick matches, with the task
            // number appended.
            this.tm_MainTaskItem.name = "MainTaskItem_" + mainTask.Number;
            // 任务动画
            if (this.isShowAni_Task)
            {
                // The circle effect is created once under the second background, scaled 400×400 on
                // layer 24, and then only toggled.
                if (null == this.obj_TaskCircleAni)
                {
                    Vector3 v3 = Sdk.Tools.GetVector3(-5, 3, 0);
                    Vector3 v3S = Sdk.Tools.GetVector3(400, 400, 1);
                    this.obj_TaskCircleAni = Sdk.Tools.makeInstance("P1/UIAni/UI/UI_04", this.spr_MainTaskBg2, v3, Quaternion.identity, v3S);
                    this.obj_TaskCircleAni.name = "Ani_TaskCircle";
                    Sdk.Tools.setLayerRecursively(this.obj_TaskCircleAni, 24);
                }
                this.obj_TaskCircleAni.SetActive(true);
                // The finger effect exists only while the main task number is 1; for any other
                // main task it is destroyed rather than hidden.
                if (mainTask.Number == 1)
                {
                    if (null == this.obj_TaskFingerAni)
                    {
                        Vector3 v3 = Sdk.Tools.GetVector3(-5, 3, 0);
                        Vector3 v3S = Sdk.Tools.GetVector3(50, 50, 1);
                        this.obj_TaskFingerAni = Sdk.Tools.makeInstance("P1/UIAni/tut01_sts39_P/tut01_sts39_P", this.spr_MainTaskBg2, v3, Quaternion.identity, v3S);
                        this.obj_TaskFingerAni.name = "Ani_TaskFinger";
                        Sdk.Tools.setLayerRecursively(this.obj_TaskFingerAni, 24);
                    }
                    this.obj_TaskFingerAni.SetActive(true);
                }
                else
                {
                    if (null != this.obj_TaskFingerAni)
                    {
                        GameObject.Destroy(this.obj_TaskFingerAni);
                        this.obj_TaskFingerAni = null;
                    }
                }
            }
            else
            {
                // When the animation is off, both effects are hidden but kept for reuse.
                if (null != this.obj_TaskCircleAni)
                {
                    this.obj_TaskCircleAni.SetActive(false);
                }
                if (null != this.obj_TaskFingerAni)
                {
                    this.obj_TaskFingerAni.SetActive(false);
                }
            }
        }

        // other
        this.taskArr_NoMainTaskOther = null;
        Task[] roleTaskArr = GameData.mainRole.Tasks;
        if (roleTaskArr != null)
        {
            for (int i = 0; i < roleTaskArr.Length; i++)
            {
                // Compared by reference, so only the exact main task object is left out; with no
                // main task, every task is kept.
                if (mainTask != roleTaskArr[i])
                {
                    this.taskArr_NoMainTaskOther = TaskManager.AddTaskToArr(this.taskArr_NoMainTaskOther, roleTaskArr[i]);
                }
            }
        }

        // Old list items are destroyed and all items are rebuilt from the template on every call.
        Sdk.Tools.DestroyChild(grid_TaskList.transform);

        // 滚动视图
        if (this.taskArr_NoMainTaskOther != null)
        {
            for (int i = 0; i < this.taskArr_NoMainTaskOther.Length; i++)
            {
                Task task = this.taskArr_NoMainTaskOther[i];

                // Each item is a copy of the hidden TaskItem template, with a UILink carrying its
                // Task for click pathfinding.
                GameObject objTaskItem = NGUITools.AddChild(grid_TaskList.gameObject, this.obj_UseCloneTaskItem);
                UILabel lab = Sdk.Tools.findObjInChild(objTaskItem, "Lab-TaskName").GetComponent<UILabel>();
                UILink link = objTaskItem.AddComponent<UILink>();
                link.Task = task;

                StringBuilder sb = new StringBuilder();
                sb.Append(task.GetName());
                sb.Append("\r\n       ");
                if (task.State_Task == Task.STATE_TASK.STATE_AllowAccept)
                {
                    if (!task.CheckRoleLv())
                    {
                        sb.Append(" [ff0000](需要" + task.NeedRoleLv + "级)");
                    }
                    else
                    {
                        sb.Append(" [4f9aff](可接)");
                    }
                }
                else if (task.State_Task == Task.STATE_TASK.STATE_Accepted)
                {
                    if (task.IsFinished)
                    {
                        sb.Append(" [00ff00](已完成)");
                    }
                    else
                    {
                        string progressNote = task.GetProgressNote();
                        if (System.String.IsNullOrEmpty(progressNote))
                        {
                            sb.Append(" [f0ff00](未完成)");
                        }
                        else
                        {
                            sb.Append(" [f0ff00]").Append(progressNote);
                        }
                    }
                }
                lab.text = sb.ToString();
                // The "TaskItem" prefix is matched by OnMyClick, and GetGridSortValue is appended
                // to the name.
                objTaskItem.name = "TaskItem" + task.GetGridSortValue();
            }
            this.grid_TaskList.hideInactive = false;
            // Inactive items are included in the layout, and the grid repositions on its next
            // update.
            this.grid_TaskList.repositionNow = true;
            // The list root is shown only while the frame is expanded; a collapsed frame keeps it
            // hidden until the next open.
            if (this.spr_MainTaskBg2.gameObject.activeSelf)
            {
                this.tm_TaskRoot2.gameObject.SetActive(true);
            }
        }
        else
        {
            // With no other tasks, the list root is hidden regardless of the frame state.
            this.tm_TaskRoot2.gameObject.SetActive(false);
        }
    }

    IEnumerator DoRefreshSV()
    {
        // Waits one second after Start before resetting the scroll view, so the list has time to
        // fill first.
        yield return new WaitForSeconds(1);

        if (null != this.sv_TaskList)
        {
            this.sv_TaskList.ResetPosition();
        }
    }

    IEnumerator Slide_Task()
    {
        // Moves the task frame by speed_Task each frame. From 435 at -20 it reaches 335 in 5
        // frames.
        while (true)
        {
            Vector3 vc3 = this.obj_TaskBase.transform.localPosition;
            vc3.x += this.speed_Task;
            bool isOk = false;
            // The collapsed stop hides the list root and the second background and shrinks the
            // first background to 48, undoing the open click.
            if (vc3.x >= xMax_Task)
            {
                vc3.x = xMax_Task;
                isOk = true;
                this.tm_TaskRoot2.gameObject.SetActive(false);
                this.spr_MainTaskBg2.gameObject.SetActive(false);
                this.spr_MainTaskBg1.height = 48;
            }
            else if (vc3.x <= xMin_Task)
            {
                // At the open stop, the scroll view that the open click hid is shown again.
                vc3.x = xMin_Task;
                isOk = true;
                this.sv_TaskList.gameObject.SetActive(true);
            }
            this.obj_TaskBase.transform.localPosition = vc3;
            if (!isOk)
            {
                yield return null;
            }
            else
            {
                this.speed_Task = 0;

                // At either stop the button background is mirrored on x, so its arrow points the
                // way the next click will slide.
                vc3 = this.spr_OpenTaskFrameBg.localScale;
                vc3.x = -this.spr_OpenTaskFrameBg.localScale.x;
                this.spr_OpenTaskFrameBg.localScale = vc3;

                break;
            }
        }
    }

    public void SetTaskAniActive(bool value)
    {
        // Effects show only if the caller allows it and Update_TaskFrame decided they should.
        // Effects not yet created are skipped.
        if (null != this.obj_TaskCircleAni)
        {
            this.obj_TaskCircleAni.SetActive(isShowAni_Task && value);
        }
        if (null != this.obj_TaskFingerAni)
        {
            this.obj_TaskFingerAni.SetActive(isShowAni_Task && value);
        }
    }

    /// <summary>
    /// 队伍组件
    /// </summary>
    public void Update_TeamUI()
    {
        // Nothing is refreshed until the main role exists.
        if (GameData.mainRole == null)
        {
            return;
        }
        // 有队伍/无组队-菜单性质切换
        FunctionModule teamFunc = FunctionModule.GetFunctionModuleByNum(802);
        // The team function icon switches between "icon3203" with a team and "icon3201" without.
        // The member row is shown only with a team.
        UIButton btn = teamFunc.GetComponent<UIButton>();
        if (null != btn)
        {
            if (GameData.mainRole.SelfTeam != null)
            {
                btn.normalSprite = "icon3203";
                teamFunc.spr_IconBg.spriteName = "icon3203";
                teamFunc.spr_IconBg2.spriteName = btn.normalSprite;
                this.obj_TeamMember.SetActive(true);
            }
            else
            {
                btn.normalSprite = "icon3201";
                teamFunc.spr_IconBg2.spriteName = btn.normalSprite;
                this.obj_TeamMember.SetActive(false);
            }
        }
        // 队长标识
        if (GameData.mainRole.SelfIsLeader())
        {
            this.spr_SelfLeaderIcon.gameObject.SetActive(true);
        }
        else
        {
            this.spr_SelfLeaderIcon.gameObject.SetActive(false);
        }

        // 队伍队员列表
        List<Role> teamOtherList = GameData.mainRole.GetTeamOtherRole();
        // The four slots are filled in order from the other team members, and slots beyond the
        // list count are reset to blank.
        for (int i = 0; i < this.objs_TeamMember.Length; i++)
        {
            bool use = false;
            UITexture tex = Sdk.Tools.findObjInChild(this.objs_TeamMember[i], "Tex-Head").GetComponent<UITexture>();
            UILabel lab = Sdk.Tools.findObjInChild(this.objs_TeamMember[i], "Lab-Lv").GetComponent<UILabel>();
            UISprite spr = Sdk.Tools.findObjInChild(this.objs_TeamMember[i], "Spr-LeaderIcon").GetComponent<UISprite>();
            // Each head gets a UILink if it has none; empty slots destroy it again below.
            UILink link = tex.gameObject.GetComponent<UILink>();
            if (null == link)
            {
                link = tex.gameObject.AddComponent<UILink>();
            }
            if (teamOtherList != null && i < teamOtherList.Count)
            {
                Role role = teamOtherList[i];
                // Team heads use the head number derived from role.Number, unlike the main head,
                // which uses HeadNum.
                int headNum = RoleBase.GetHeadNum(role.Number);
                string texturePath = RoleBase.GetRoleHeadPath(headNum, RoleBase.RoleHeadTex_Type.RoleHeadTex_Team);
                Sdk.Tools.SetUITexture(tex, texturePath);
                lab.text = "" + role.Lv;
                lab.gameObject.SetActive(true);
                if (role.SelfIsLeader())
                {
                    spr.gameObject.SetActive(true);
                }
                else
                {
                    spr.gameObject.SetActive(false);
                }
                // The link holds the Role so a head click can set teamMember_Choosed, and
                // roles_TeamMember keeps the same role for voice lookups by id.
                link.MySprite = role;
                this.roles_TeamMember[i] = role;
                use = true;
            }
            if (!use)
            {
                Sdk.Tools.SetUITexture(tex, "P1/Head-GUI/teambg_head00blank");
                lab.gameObject.SetActive(false);
                spr.gameObject.SetActive(false);
                // DestroyImmediate removes the link at once, so a click on this empty head finds
                // no UILink. Clearing the voice flags together with the role keeps the flags false
                // for every empty slot.
                GameObject.DestroyImmediate(link);
                this.objs_TeamMemberTalk[i].SetActive (false);
                this.roles_TeamMember[i] = null;
                this.isJoinRooms_TeamMember[i] = false;
                this.isStartTalking_TeamMember[i] = false;
            }
        }
        // Leaders get a 148-wide popup with kick and turn-over buttons; others get a 68-wide popup
        // with only the look button.
        UISprite spr_LookTeamMemberBg = Sdk.Tools.findObjInChild(this.obj_LookTeamMember, "bg").GetComponent<UISprite>();
        if (GameData.mainRole.SelfIsLeader())
        {
            this.btn_KickOutMember.gameObject.SetActive(true);
            this.btn_TurnOver.gameObject.SetActive(true);
            spr_LookTeamMemberBg.width = 148;
        }
        else
        {
            this.btn_KickOutMember.gameObject.SetActive(false);
            this.btn_TurnOver.gameObject.SetActive(false);
            spr_LookTeamMemberBg.width = 68;
        }
    }

    public void MemberJoinOrExitRoom(int roleId, bool isJoin)
    {
        // Ids of 0 or below are ignored; otherwise the first slot holding that id is updated.
        if (roleId <= 0)
        {
            return;
        }

        for (int i = 0; i < this.roles_TeamMember.Length; i++)
        {
            if (this.roles_TeamMember[i] != null && this.roles_TeamMember[i].Id == roleId)
            {
                bool showTakling = false;
                this.isJoinRooms_TeamMember[i] = isJoin;
                // On join the voice icon shows with its wave animation off. The only exception is
                // the selected member while the popup is open, whose icon stays hidden. On exit
                // the icon hides.
                if (isJoin)
                {
                    if (this.teamMember_Choosed != null && this.teamMember_Choosed.Id == roleId)
                    {
                        if (this.obj_LookTeamMember.activeSelf == false)
                        {
                            showTakling = true;
                        }
                    }
                    else
                    {
                        showTakling = true;
                    }
                }
                else
                {
                    showTakling = false;
                }
                if (showTakling)
                {
                    this.objs_TeamMemberTalk[i].SetActive(true);
                    this.anis_TeamMemberTalk[i].SetActive(false);
                }
                else
                {
                    this.objs_TeamMemberTalk[i].SetActive(false);
                }
                break;
            }
        }
    }

    public void MemberStartOrStopTalking(int roleId, bool isStartTalking)
    {
        // Only the wave animation is toggled here. It turns on at talk start unless this is the
        // selected member and the popup is open, and it turns off at talk stop.
        if (roleId <= 0)
        {
            return;
        }

        for (int i = 0; i < this.roles_TeamMember.Length; i++)
        {
            if (this.roles_TeamMember[i] != null && this.roles_TeamMember[i].Id == roleId)
            {
                this.isStartTalking_TeamMember[i] = isStartTalking;
                if (isStartTalking)
                {
                    if (this.teamMember_Choosed != null && this.teamMember_Choosed.Id == roleId)
                    {
                        if (this.obj_LookTeamMember.activeSelf == false)
                        {
                            this.anis_TeamMemberTalk[i].SetActive(true);
                        }
                    }
                    else
                    {
                        this.anis_TeamMemberTalk[i].SetActive(true);
                    }
                }
                else
                {
                    this.anis_TeamMemberTalk[i].SetActive(false);
                }
                break;
            }
        }
    }

    private void RefreshMemberTalkingAni()
    {
        // Recomputes every slot from the stored flags. The icon shows for members in the voice
        // room, except the selected one while the popup is open, and the wave shows only for those
        // talking. Because empty slots never hold a true join flag, the role is non-null whenever
        // its id is read.
        for (int i = 0; i < this.roles_TeamMember.Length; i++)
        {
            bool showTakling = false;
            if (this.isJoinRooms_TeamMember[i])
            {
                if (this.teamMember_Choosed != null && this.teamMember_Choosed.Id == this.roles_TeamMember[i].Id)
                {
                    if (this.obj_LookTeamMember.activeSelf == false)
                    {
                        showTakling = true;
                    }
                }
                else
                {
                    showTakling = true;
                }
            }
            else
            {
                showTakling = false;
            }
            if (showTakling)
            {
                this.objs_TeamMemberTalk[i].SetActive(true);
                if (this.isStartTalking_TeamMember[i])
                {
                    this.anis_TeamMemberTalk[i].SetActive(true);
                }
                else
                {
                    this.anis_TeamMemberTalk[i].SetActive(false);
                }
            }
            else
            {
                this.objs_TeamMemberTalk[i].SetActive(false);
            }
        }
    }

    public void CloseAllMemberTalkingAni()
    {
        // Clears the join and talking flags of all four slots, then hides every icon through the
        // refresh.
        for (int i = 0; i < this.isJoinRooms_TeamMember.Length; i++)
        {
            this.isJoinRooms_TeamMember[i] = false;
            this.isStartTalking_TeamMember[i] = false;
        }
        this.RefreshMemberTalkingAni();
    }

    public static void ShowMainUI()
    {
        // Does nothing until an instance exists.
        if (null == MainUI.self)
        {
            return;
        }
        MainUI.GetInstance().UpdateHpMpExpLv();
        // Showing moves the HUD back to x 0, y 0, undoing the offset from HideMainUI, and
        // activates it. The chat HUD is shown everywhere except the pet home.
        MainUI.GetInstance().transform.localPosition = Sdk.Tools.GetVector3(0, 0, MainUI.GetInstance().transform.localPosition.z);
        MainUI.GetInstance().gameObject.SetActive(true);
        if (!Games.Game.GetInstance().isInPetHome)
        {
            MainChatUI.ShowMainChatUI();
        }
        GatherMark.GetInstance().ShowMark();
    }
    
    public static void HideMainUI()
    {
        // Hiding only moves the HUD far off-screen to 5000, 5000. It stays active, so Update keeps
        // running, and ShowMainUI moves it back.
        MainUI.GetInstance().transform.localPosition = Sdk.Tools.GetVector3(5000, 5000, MainUI.GetInstance().transform.localPosition.z);
        MainChatUI.HideMainChatUI();
        GatherMark.GetInstance().HideMark();
    }

    /// <summary>
    /// Static list of the quick icons created by RefreshQuickUiIcon, so the next call can destroy
    /// them.
    /// </summary>
    private static List<GameObject> objs_QuickOpenUiIcon;

    /// <summary>
    /// Destroys the previous quick icons, then adds at most one new one. It adds the role icon with
    /// count 1 when the role has unspent points; otherwise it adds the pet icon when bag pets have
    /// unspent points.
    /// </summary>
    public static void RefreshQuickUiIcon()
    {
        // 先销毁
        if (objs_QuickOpenUiIcon != null)
        {
            for (int j = 0; j < MainUI.objs_QuickOpenUiIcon.Count; j++)
            {
                GameObject obj = MainUI.objs_QuickOpenUiIcon[j];
                GameObject.DestroyImmediate(obj);
            }
            MainUI.objs_QuickOpenUiIcon = null;
        }
        // 后刷新
        MainUI.objs_QuickOpenUiIcon = new List<GameObject>();
        // The role check comes first, so pet points are not shown while the role still has unspent
        // points.
        if (GameData.mainRole.ExcessPoint > 0)
        {
            FunctionModule mainRoleFunc = FunctionModule.GetFunctionModuleByNum(101);
            GameObject objMR = NGUITools.AddChild(MainUI.self.gameObject, mainRoleFunc.gameObject);
            // Naming the copy "Menu-" plus the module number routes its click through the Menu-
            // branch of OnMyClick.
            objMR.name = "Menu-" + mainRoleFunc.Number;
            objMR.transform.localPosition = Sdk.Tools.GetVector3(-302, -135, 1);
            mainRoleFunc = objMR.GetComponent<FunctionModule>();
            if (mainRoleFunc != null)
            {
                mainRoleFunc.SetCount(1);
            }
            MainUI.objs_QuickOpenUiIcon.Add(objMR);
        }
        else
        {
            List<Pet> petPos = Pet.GetPetListByPosition(GameData.mainRole, Position_Pet.Position_InBag);
            if (petPos != null && petPos.Count > 0)
            {
                // The count is the number of bag pets with attribute points above zero; no icon is
                // made when that count is 0.
                int calPet = 0;
                for (int j = 0; j < petPos.Count; j++)
                {
                    if (petPos[j].AttrPointValue > 0)
                    {
                        calPet += 1;
                    }
                }
                if (calPet > 0)
                {
                    FunctionModule petFunc = FunctionModule.GetFunctionModuleByNum(301);
                    GameObject objP = NGUITools.AddChild(MainUI.self.gameObject, petFunc.gameObject);
                    objP.name = "Menu-" + petFunc.Number;
                    objP.transform.localPosition = Sdk.Tools.GetVector3(-302, -135, 1);
                    petFunc = objP.GetComponent<FunctionModule>();
                    if (petFunc != null)
                    {
                        petFunc.SetCount(calPet);
                    }
                    MainUI.objs_QuickOpenUiIcon.Add(objP);
                }
            }
        }
    }

    /// <summary>
    /// The shorter NetListener callback; this class ignores it and handles replies in the
    /// five-argument overload.
    /// </summary>
    public void callBack(int act, int result, string strData)
    {
    }

    /// <summary>
    /// Handles server replies. Result 0 dispatches on the act code, result 1 shows strData as an
    /// alert, and other results are only logged. Exceptions are caught and printed, so a failing
    /// branch does not break the caller.
    /// </summary>
    public void callBack(int act, int result, string strData, string sendDebugInfo, System.Object objEx)
    {
        try
        {
            Sdk.Print.printString(TAG + "联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);
            if (result == 0)
            {
                if (act == 654)
                {
                    // Acts 654, 1224 and 1225 pass the reply to the main role's timed point
                    // objects, which parse it themselves.
                    GameData.mainRole.addTlValueByMyTime.DisposeRequestResult(strData, act);
                }
                else if (act == 1224)
                {
                    GameData.mainRole.addPetHameProductPointByMyTime.DisposeRequestResult(strData, act);
                }
                else if (act == 1225)
                {
                    GameData.mainRole.addPetHameActivePointByMyTime.DisposeRequestResult(strData, act);
                }
                else if (act == 2009)
                {
                    // Acts 2009, 2008, 2007 and 2006 are the replies to the team Send methods
                    // below, applied to SelfTeam locally and followed by an alert.
                    GameData.mainRole.SelfTeam.DismissTeam();
                    UI_Alert.ShowAlert("队伍已解散");
                }
                else if (act == 2008)
                {
                    // 保存本地队伍，以备组队恢复
                    GameData.AddTeamToOtherTeam(GameData.mainRole.SelfTeam);
                    // 离队
                    GameData.mainRole.SelfTeam.LeaveTeam(GameData.mainRole);
                    UI_Alert.ShowAlert("您已离队");
                }
                else if (act == 2007)
                {
                    // objEx is the Role passed to httpSender.send by SendTeam_KickOut, so the
                    // reply knows which member to remove.
                    GameData.mainRole.SelfTeam.KickOutTeamMember((Role)objEx);
                    UI_Alert.ShowAlert("该队员已被踢出队伍");
                }
                else if (act == 2006)
                {
                    GameData.mainRole.SelfTeam.TurnOverLeader((Role)objEx);
                    UI_Alert.ShowAlert("队长已移交");
                }
                else
                {
                    // 打开某UI前发送请求
                    if (CopyMapUI.callBackHttpSenderOpenUI(act))
                    {
                        // Acts that CopyMapUI claims are handled there; the empty statement only
                        // stops the chain.
                        ;
                    }
                    else if (act == 2856)
                    {
                        CopyMapUI.ExitCopyMap(2);
                    }
                    else if (act == 307)
                    {
                        // Act 307 stores the parsed player JSON. A delegate passed as objEx
                        // receives it; without one, the info UI is opened with false.
                        TinyJSON.JSONObject jsStart = TinyJSON.JSON.Load(strData);
                        RoleProInforUI.js_GetPlarerData = jsStart;
                        if (objEx != null)
                        {
                            RoleProInforUI.GetRoleInfoDelegate getRoleInfo = (RoleProInforUI.GetRoleInfoDelegate)objEx;
                            getRoleInfo(jsStart);
                        }
                        else
                        {
                            RoleProInforUI.OpenUI(false);
                        }
                    }
                    else if (act == 1951)
                    {
                        LineupUI.SetPetAtLineupByOpenFunction();
                    }
                }
            }
            else if (result == 1)
            {
                UI_Alert.ShowAlert(strData);
            }
        }
        catch (System.Exception ex)
        {
            Sdk.Print.printException(ex);
        }
    }

    /// <summary>
    /// 发送增加体力请求
    /// </summary>
    private void SendAddTL()
    {
        // Every request here has the same header: the act as a short, the server time as a long,
        // then the session id as UTF, which is empty when null.
        short act = 654;
        Sdk.DataOutputStream dos = new Sdk.DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF((GameData.sessionId != null) ? (GameData.sessionId) : (System.String.Empty));
        string strDebugInfo = "发送增加体力请求";
        Sdk.Print.printString(TAG + "sendAddTL() " + strDebugInfo);
        // This request and SendAddHomeProducePoint pass two extra flags that the team requests do
        // not.
        GameData.httpSender.send(act, dos.toByteArray(), this, strDebugInfo, false, true);
    }

    private void SendTeam_Dissolve()
    {
        // Sent when the act 2009 listener fires; the reply is handled in callBack.
        short act = 2009;
        Sdk.DataOutputStream dos = new Sdk.DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF((GameData.sessionId != null) ? (GameData.sessionId) : (System.String.Empty));
        string strDebugInfo = "发送解散队伍";
        Sdk.Print.printString(TAG + "sendTeam_Dissolve() " + strDebugInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, strDebugInfo);
    }

    private void SendTeam_Leave()
    {
        short act = 2008;
        Sdk.DataOutputStream dos = new Sdk.DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF((GameData.sessionId != null) ? (GameData.sessionId) : (System.String.Empty));
        string strDebugInfo = "发送离队";
        Sdk.Print.printString(TAG + "SendTeam_Leave() " + strDebugInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, strDebugInfo);
    }

    private void SendTeam_KickOut(Role teamMember)
    {
        short act = 2007;
        Sdk.DataOutputStream dos = new Sdk.DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF((GameData.sessionId != null) ? (GameData.sessionId) : (System.String.Empty));
        // The member id follows the header. The Role is also passed as objEx so the reply can act
        // on it.
        dos.writeInt(teamMember.Id);
        string strDebugInfo = "发送踢出队员,ID=" + teamMember.Id;
        Sdk.Print.printString(TAG + "SendTeam_KickOut() " + strDebugInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, strDebugInfo, teamMember);
    }

    private void SendTeam_TurnOver(Role teamMember)
    {
        short act = 2006;
        Sdk.DataOutputStream dos = new Sdk.DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF((GameData.sessionId != null) ? (GameData.sessionId) : (System.String.Empty));
        // Same layout as the kick request, carrying the member to become leader.
        dos.writeInt(teamMember.Id);
        string strDebugInfo = "发送移交队长,ID=" + teamMember.Id;
        Sdk.Print.printString(TAG + "SendTeam_TurnOver() " + strDebugInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, strDebugInfo, teamMember);
    }

    public void SendSetRoleNickname(Nickname nickname)
    {
        // Stores the nickname before the request so the listener's act 1501 branch can assign it.
        this.nickname = nickname;
        PropUI.SendSetRoleNickname(this.nickname.Number, this);
    }

    private void SendAddHomeProducePoint()
    {
        // Uses the standard header with act 1224; the reply goes to the role's production-point
        // handler in callBack.
        short act = 1224;
        Sdk.DataOutputStream dos = new Sdk.DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF((GameData.sessionId != null) ? (GameData.sessionId) : (System.String.Empty));
        string strDebugInfo = "发送角色家园计算增加生产点数";
        Sdk.Print.printString(TAG + "SendAddHomeProducePoint() " + strDebugInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, strDebugInfo, false, true);
    }

    /// <summary>
    /// Callback given to confirmation prompts and timers. It maps the act code to a HUD send method
    /// through MainUI.self, and it falls back on matching strData text for two timer cases.
    /// </summary>
    public class MyGameListener : GameListener
    {
        /// <summary>
        /// The act, data and extra object are passed to the GameListener base, which hands them
        /// back to callBack.
        /// </summary>
        public MyGameListener(int act = 0, string strData = "", System.Object objEx = null)
            : base(act, strData, objEx)
        {
        }

        /// <summary>
        /// Act codes are checked before strData, so the two text cases run only when the act
        /// matches none of the codes.
        /// </summary>
        public override void callBack(int act, string strData, System.Object objEx)
        {
            Sdk.Print.printString(TAG + "子类GameListener callBack act=" + act + ",strData=" + strData + ",objEx" + objEx);
            if (act == 654)
            {
                MainUI.self.SendAddTL();
            }
            else if (act == 2009)
            {
                MainUI.self.SendTeam_Dissolve();
            }
            else if (act == 2008)
            {
                MainUI.self.SendTeam_Leave();
            }
            else if (act == 2007)
            {
                // Kick and turn-over read teamMember_Choosed at confirmation time, not when the
                // prompt opened, so the selection must not change in between.
                MainUI.self.SendTeam_KickOut(MainUI.self.teamMember_Choosed);
            }
            else if (act == 2006)
            {
                MainUI.self.SendTeam_TurnOver(MainUI.self.teamMember_Choosed);
            }
            else if (act == 1501)
            {
                // Assigns the nickname stored by SendSetRoleNickname, clears it, and posts a
                // message naming it.
                GameData.mainRole.Nickname = MainUI.self.nickname;
                string nicknameName = GameData.mainRole.Nickname.Name;
                MainUI.self.nickname = null;
                MyMessageManager.GetInstance().AddMessage("设置称号", "完成了称号：" + nicknameName + ",当前称号设置为：" + nicknameName, 1, 0, 0);
            }
            else if (act == 1224)
            {
            }
            else if (act == 2856)
            {
                // Leaving a copy map first asks CopyMapUI to leave the room, with this HUD as the
                // listener; the act 2856 reply then exits the map.
                CopyMapUI.SendLeaveRoom(MainUI.GetInstance());
            }
            else if (strData.Equals("试用挂机倒计时"))
            {
                // A running hang-up timer is removed from the time manager and cleared before the
                // hang-up time-out is set.
                if (GameData.mainRole.MyTime_BattleHangUp != null)
                {
                    MyTimeManager.GetInstance().RemoveTime(GameData.mainRole.MyTime_BattleHangUp);
                    GameData.mainRole.MyTime_BattleHangUp = null;
                }
                BattleHangUpUI.SetBattleHangUpTimeOut();
            }
            else if (strData.Equals("寻路打开挂机"))
            {
                // This text case opens the hang-up info UI with 0 and no other arguments.
                BattleHangUpInfoUI.OpenUI(0, null, null);
            }
        }
    }
}
