/*
 * Runs the field game from a single MonoBehaviour. It loads game data and scenes, turns taps,
 * drags and joystick input into main-role movement and pathfinding, and talks to the server
 * through act-coded HTTP requests whose replies return to callBack. Each Enter method sets
 * isLoading and typeOfLoad, hands listener_MapLoadEnd to the load bar and starts LoadRes, which
 * calls the matching Load method one frame later; the load-end branch of MyGameListener clears
 * isLoading and resumes any stored cross-map route. Routes between maps are found breadth-first
 * over exit and NPC-portal tables and walked one map at a time. Battle results are folded into the
 * role's exp, money, items, HP/MP and arena scores, while MyPushListener applies pushed movement,
 * sight and team changes for nearby players.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TinyJSON;
using Object = UnityEngine.Object;
using Sdk;
using Games;

namespace Games{
    /*
     *游戏主类
     */
    public class Game : MonoBehaviour, NetListener, NetListenerEx{
        
        /// <summary>
        /// Prefix added to this class's log lines so they can be told apart from other output.
        /// </summary>
        private const string TAG = "Game " ;
        //单例
        private static Game self;

        //常量
        private const short TYPE_LOAD_Map = -1;
        /// <summary>
        /// Load kinds are negative codes stored in typeOfLoad; each Enter method sets one before
        /// starting LoadRes, and LoadRes calls the matching Load method. TYPE_LOAD_GameData is
        /// public while the others, including TYPE_LOAD_Map above, stay private.
        /// </summary>
        public const short TYPE_LOAD_GameData = -2;
        private const short TYPE_LOAD_CopyMap_Scene = -3;
        private const short TYPE_LOAD_PetHome_Scene = -4;
        private const short TYPE_LOAD_Family_Scene = -5;
        // 载入完毕状态
        public static bool isLoading = false;
        //当前载入类型
        public int typeOfLoad;
        
        //当前画手柄的时候进行拖拽的状态，如果在ui上进行拖拽的话，这个变量将为false，在ui上拖拽的时候不能进行拖拽手柄
        private bool isStartDrag = false;
        //发送人物移动的计时器
        private MyTimeManager.MyTime myTime_MainRoleMoveSend;
        /// <summary>
        /// Target point of the last move report, or the value captured when the send timer was
        /// opened; SendRoleMove compares it with vc3_TargetPoint and sends nothing when the
        /// distance is exactly zero.
        /// </summary>
        private Vector3 vc3_PreTargetPoint;
        /// <summary>
        /// Point the main role is heading to, reported to the server by SendRoleMove;
        /// CloseSendRoleMove replaces it with the role's own position so the last report marks
        /// where the role stopped.
        /// </summary>
        public UnityEngine.Vector3 vc3_TargetPoint;
        /// <summary>
        /// Movement kind sent as an int in each move report: Gps(Role, Vector3) sets Type_FindPath,
        /// and MainRoleMove sets Type_ShotStick or Type_TouchMap_NoFindPath.
        /// </summary>
        public RoleSprite.WALK_TYPE walkType;
        //发送人物移动的时间间隔
        private long timeInterval_SendRoleMove = 1;
        //地图根节点
        private GameObject root_MapObj;
        //NPC编辑根节点
        public static GameObject root_Npcs; 
        //当前地图的基本信息
        public MapData curMapData;
        /// <summary>
        /// Map data that was current before the last EnterMap, EnterPetHome or EnterFamilyScene; it
        /// is only replaced when a current map existed, so it stays null on the first login map.
        /// </summary>
        public MapData preMapData;
        //点击到的obj
        public MySprite obj_Touch;
        //地图的出口触发器obj
        private GameObject obj_OutMapTrigger;
        //地图的小地图信息
        public USMinimap minimap;
        //寻路的来源
        private System.Object src_FindPathTargetPoint;
        //寻路的目标数据
        public float[] data_FindPathTargetPoint;
        //是否需要跨地图寻路
        public bool isNeedFindPath_AcrossMap;
        //随机遇敌计数
        public int num_RandomEnemy;
        //任务采集触发器
        public GameObject obj_TaskGatherTrigger;
        public MyTrigger myTrigger_Gather;
        //是否在副本中
        public bool isInCopyMap;
        //当前副本
        public CopyMap curCopyMap;
        //是否在战斗中
        public bool isBattle;
        //剧情战斗胜利后播放的事件
        public MyEvent myEvent_EventBattleWin;
        //是否在宠物家园中
        public bool isInPetHome;
        //是否在家族场景中
        public bool isInFamilyScene;

        /// <summary>
        /// One listener type serves three jobs, chosen by the strData it was built with: the
        /// map-load-end text, the task-refresh text and the main-role-move text. Every branch
        /// reaches the running game through the static self, so Awake must have run before any of
        /// them fires.
        /// </summary>
        public class MyGameListener : GameListener
        {
            /// <summary>
            /// Passes act, text and extra object straight to GameListener; the text is what
            /// callBack later switches on.
            /// </summary>
            public MyGameListener(int act, String strData, System.Object objEx) : base(act, strData, objEx)
            {
            }

            /// <summary>
            /// Dispatches on strData first, then separately on act: any instance called with act
            /// 306 or 20001 also sends the zero-point reset request, whatever its text.
            /// </summary>
            public override void callBack(int act, String strData, System.Object objEx)
            {
                // Post-load branch, reached through listener_MapLoadEnd, the listener that
                // EnterGame and every Enter method hand to UI_Load.ShowLoadBar.
                if ("地图载入完回调".Equals(strData))
                {
                    if (Print.isPrint)
                    {
                        Print.printString("Game 子类GameListener callBack act=" + act + ",strData=" + strData + ",objEx=" + objEx);
                    }
                    
                    // isLoading is cleared before anything else because IsAllowMove rejects
                    // movement while it is set, and the resumed Gps call below starts with an
                    // IsAllowMove check.
                    Game.isLoading = false;
                    //停止所有主角移动
                    Game.self.MainRoleStopMove(false,true);
                    //跨地图寻路时继续寻路
                    if (Game.self.isNeedFindPath_AcrossMap)
                    {
                        // The flag is reset before Gps runs because Gps sets it again when the
                        // target is still on another map, so a long route is walked one map per
                        // load.
                        Game.self.isNeedFindPath_AcrossMap = false;
                        Game.self.Gps(Game.self.data_FindPathTargetPoint, Game.self.src_FindPathTargetPoint);
                    }
                    //第一次进游戏时候要做的事情
                    if (Game.self.isFirstEnterGame)
                    {
                        //游戏界面刷新
                        GameData.RefreshUI();
                        //发送恢复战斗请求
                        SocketClient.getInstance().receiveReady = true; //接收准备好
                        Game.self.SendRecoverBattle();
                        //进地图游戏开始时的事件
                        Game.self.FirstEnterMapDoThing();
                        //初始化实时聊天信息
                        UI_RealTimeTalk.Init();
                        // Cleared last so this block runs once per login; EnterGame sets the field
                        // back to true.
                        Game.self.isFirstEnterGame = false;
                    }
                    
                    //显示副本信息
                    CopyMapUI.SetShowCopyMapUI();
                    //播放背景音乐
                    if (Game.self.isInCopyMap && Game.self.curCopyMap!=null)
                    {
                        // Dungeon music takes precedence whenever a dungeon is active, the same
                        // choice BattleExit makes after a fight.
                        GameMusic.PlayBgMusic(Game.self.curCopyMap.Music, 1, true);
                    }
                    else
                    {
                        GameMusic.PlayBgMusic(Game.self.curMapData.Music, 1, true);
                    }
                }
                else if ("刷新任务回调".Equals(strData))
                {
                    // Task-refresh branch: installed as the TaskManager's update listener in
                    // LoadGameData, and also called directly at the end of LoadMap so head icons
                    // appear once the map NPCs exist.
                    if (Print.isPrint)
                    {
                        Print.printString("Game 子类GameListener callBack act=" + act + ",strData=" + strData + ",objEx=" + objEx);
                    }
                    MyTrigger.CheckAllTaskGatherTriggerIsOpen();
                    //刷新任务栏
                    MainUI.GetInstance().Update_TaskFrame();
                    //刷新NPC头上的任务状态动画效果
                    Npc.RefreshNpcIsAppear();
                    // Only map NPCs get head icons; each is matched with the tip task the
                    // TaskManager ties to the NPC's map and number.
                    List<MySprite> listNpc = Npc.GetNpcsByNpcType(Npc.TYPE_NPC.TYPE_MapNpc);
                    for (short i = 0; listNpc != null && i < listNpc.Count; i++)
                    {
                        Npc npc = (Npc)listNpc[i];
                        if (npc != null)
                        {
                            Task task = TaskManager.GetInstance().GetTipTaskByNpcNum(GameData.mainRole,npc.MapNum, npc.Number);
                            if (task != null)
                            {
                                if(Print.isPrint)
                                {
                                    Print.printString("NPC" + npc.Number + "相关的任务=" + task.Number);
                                }
                                // Icon codes passed to SetHeadTaskAni: 1 acceptable with the level
                                // met, 2 acceptable but CheckRoleLv fails, 3 accepted and
                                // finished, 4 accepted and unfinished, 0 no related task. A task
                                // in any other state leaves the NPC's current icon unchanged.
                                if (task.State_Task == Task.STATE_TASK.STATE_AllowAccept)
                                {
                                    if (task.CheckRoleLv())
                                    {
                                        npc.SetHeadTaskAni(1);
                                    }
                                    else
                                    {
                                        npc.SetHeadTaskAni(2);
                                    }
                                    

                                }
                                else if (task.State_Task == Task.STATE_TASK.STATE_Accepted)
                                {
                                    if (task.IsFinished)
                                    {
                                        npc.SetHeadTaskAni(3);
                                    }
                                    else
                                    {
                                        npc.SetHeadTaskAni(4);
                                    }
                                }
                            }
                            else
                            {
                                npc.SetHeadTaskAni(0);
                            }
                        }
                    }
                }
                else if ("主角移动".Equals(strData))
                {
                    // Fired by the move-send timer that OpenSendRoleMove creates with the
                    // main-role-move text.
                    Game.self.SendRoleMove();
                }
                //带0点重置日常数据
                if (act == 306 || act == 20001)
                {
                    Game.self.SendResetDataAtZeroPoint(act);
                }
            }
        }
        //现在所进地图第一次进时要做的事情，0为进时执行，1为执行完第一次要做的事情
        private int index_FirstEnterMapDoThing;
        /// <summary>
        /// Sprites on the current scene; every Load method empties it first, and LoadSelfTeam
        /// registers the main role again.
        /// </summary>
        public MySpriteManage mySpriteManage = new MySpriteManage();
        //地图载入时的监听器
        private MyGameListener listener_UpdateTask = new MyGameListener(0, "刷新任务回调", null);
        /// <summary>
        /// Handed to the load bar by EnterGame and each Enter method; listener_UpdateTask above
        /// goes to the TaskManager in LoadGameData and is also called directly at the end of
        /// LoadMap.
        /// </summary>
        private MyGameListener listener_MapLoadEnd = new MyGameListener(0, "地图载入完回调", null);
        //是否允许发送随机遇敌(一定距离内或一定时间内不能遇敌发送)
        public Boolean isAllowAddRanEnemyDis = true;
        /// <summary>
        /// Unity creates this component itself; setup happens in Awake and Start rather than here.
        /// </summary>
        public Game()
        {

        }
        //是否使用摇杆
        public static bool userShotStickSet = true;
        //地图根节点
        public GameObject Root_MapObj
        {
            get
            {
                return root_MapObj;
            }
        }
        /// <summary>
        /// Returns the instance stored in Awake, or null if no Game has woken yet.
        /// </summary>
        public static Game GetInstance()
        {
            return self;
        }
        /// <summary>
        /// Stores the instance before Start calls EnterGame, since the load listeners and push
        /// handlers reach the game through it.
        /// </summary>
        void Awake()
        {
            Game.self = this;
            //设置初始化游戏状态
            GameData.stateGame = 2;
        }
        /// <summary>
        /// Starts the login load chain: EnterGame loads game data, which then enters the role's
        /// saved map.
        /// </summary>
        void Start()
        {
            EnterGame();
        }
        // Update is called once per frame
        void Update()
        {
            // Android's back button arrives as KeyCode.Escape; the frame returns right after
            // asking to exit, so timers are not ticked on that frame.
            if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
            {
                GameSet.AskExitGame("是否退出游戏？");
                return;
            }
            //执行时间控制器的方法
            if (MyTimeManager.GetInstance() != null)
            {
                // Ticks the timer manager that owns the move-send timer and the other MyTime
                // timers added by this class.
                MyTimeManager.GetInstance().ManageTimes();
            }
            
            //当界面状态为随意点击状态0时，不在载入、副本和事件中时，检查新功能开放和教学
            if (GameData.stateUI == 0 && !isLoading && !isInCopyMap && !MyEventManager.GetInstance().IsEventPlaying)
            {
                // New-function effects and teaching start only when the UI is idle, nothing is
                // loading, no dungeon is open and no event plays; each pending flag is cleared
                // before its start call so the effect is started once.
                if (FunctionModule.isInUpdateCheckNewOpenRun && null == FunctionModule.curNewFunctionModule)
                {
                    FunctionModule.isInUpdateCheckNewOpenRun = false;
                    FunctionModule.StartNewOpenEffect();
                }
                if (UI_Teach.isInUpdateCheckTeachStart && null == FunctionModule.curNewFunctionModule)
                {
                    UI_Teach.isInUpdateCheckTeachStart = false;
                    Teach.StartDoTeach(0);
                }
            }
            
            if(isInPetHome)
            {
                // In the pet home, input drives the camera instead of the role, so joystick
                // movement is skipped.
                PetHome.CameraLogic();
            }
            else
            {
                if (isStartDrag&&userShotStickSet)
                {
                    // While a drag is active the joystick steers the role every frame, not only on
                    // frames where OnDrag fires.
                    MainRoleMove(RoleSprite.WALK_TYPE.Type_ShotStick);
                }
            }
        }
        //当前方法为协程方法的开头，每次只调用一个LoadRes方法导入一个新资源
        IEnumerator LoadRes()
        {
            //每次只导入一个资源
            if (isLoading)
            {
                //每次载入等待一帧，有效释放，防止肉眼感觉的卡壳
                yield return 0;
                // Runs as a coroutine: it ends at once when isLoading is off, otherwise waits one
                // frame and calls the Load method for typeOfLoad. One run handles one load;
                // LoadGameData's EnterMap call starts a second run for the map.
                if (typeOfLoad == TYPE_LOAD_GameData)
                {
                    //加载游戏数据
                    LoadGameData();
                }
                else if (typeOfLoad == TYPE_LOAD_Map)
                {
                    //加载地图
                    LoadMap();
                }
                else if(typeOfLoad==TYPE_LOAD_CopyMap_Scene)
                {
                    //加载副本场景
                    LoadCopyMapScene();
                }
                else if (typeOfLoad == TYPE_LOAD_PetHome_Scene)
                {
                    LoadPetHome();
                }
                else if (typeOfLoad == TYPE_LOAD_Family_Scene)
                {
                    LoadFamilyScene();
                }
            }
        }
        /// <summary>
        /// Press and release on the game's touch area. Release always ends the joystick first, even
        /// in the pet home; a press walks the role only after the teach lock, active teaching and
        /// IsAllowMove all pass, and it cancels any earlier route before moving.
        /// </summary>
        private void OnPress(bool isDown)
        {
            if (!isDown)
            {
                DrawOverHandShank();
            }
            //宠物家园处理touch
            if (isInPetHome)
            {
                PetHome.OnPress(isDown);
                return;
            }
            
            if (isDown)
            {
                String strLock_OnPress;
                //检查是否是锁定状态，如果锁定，就跳出不响应
                if (!string.IsNullOrEmpty(strLock_OnPress=UI_Teach.CheckClickLimit("Game OnPress()")))
                {
                    return;
                }
                //教学时，主角和按钮都不能点击
                if (UI_Teach.GetInstance() != null && UI_Teach.GetInstance().IsDoTeaching)
                {
                    if (Sdk.Print.isPrint)
                    {
                        Sdk.Print.printString("Game OnPress() 教学中" + Teach.curTeach_NewFunctionModule.num);
                    }
                    return;
                }
                //是否允许玩家操作
                if (!IsAllowMove())
                {
                    return;
                }
                if (isDown)
                {
                    //清空gps信息
                    WalkBeforeClearData();
                    // A press always uses tap mode; joystick mode is driven from Update while a
                    // drag is active.
                    MainRoleMove(RoleSprite.WALK_TYPE.Type_TouchMap_NoFindPath);
                }
            }
            
        }
        //==移动时的拖拽开始
        void OnDragStart()
        {
            // Starting a drag cancels routes and auto-walk, then puts the joystick base where the
            // finger went down. isStartDrag is set even in the pet home because OnDrag checks it
            // before handing deltas to PetHome.
            WalkBeforeClearData();

            isStartDrag = true;
            if (!isInPetHome && userShotStickSet)
            {
                // Only a player without a team or the team leader gets the joystick; other team
                // members get none.
                if (GameData.mainRole.SelfTeam == null || GameData.mainRole.SelfIsLeader())
                {
                    // Converts the touch to joystick-local units: offset from the screen center,
                    // then divided by the game's screen scale. On a 1280x720 screen a touch at
                    // (840, 360) gives (200, 0), and a width scale of 2 makes it (100, 0).
                    UnityEngine.Vector3 mousePos = Input.mousePosition - Tools.GetVector3(Screen.width / 2, Screen.height / 2, 0);
                    mousePos = Tools.GetVector3(mousePos.x / Tools._GameScreenWidthScale, mousePos.y / Tools._GameScreenHeightScale, 0);
                    //复制手柄
                    MainUI.GetInstance().obj_HandShank.transform.localPosition = mousePos;
                    
                    MainUI.GetInstance().obj_HandShank.SetActive(true);

                }
            }
            

        }

        /// <summary>
        /// Moves the joystick knob while dragging; the role itself moves from Update. It does
        /// nothing when no drag started, passes the delta to PetHome in the pet home, and obeys the
        /// same teach and IsAllowMove gates as OnPress, where a failing IsAllowMove also hides the
        /// joystick.
        /// </summary>
        void OnDrag(UnityEngine.Vector2 delta)
        {
            if (!isStartDrag)
            {
                return;
            }
            //处理touch
            if (isInPetHome)
            {
                PetHome.OnDrag(delta);
                return;
            }

            String strLock = UI_Teach.CheckClickLimit("Game OnDrag()");
            if (!string.IsNullOrEmpty(strLock))
            {
                return;
            }
            //对话教学中时候，主角和按钮都不能点击
            if (UI_Teach.GetInstance() != null && UI_Teach.GetInstance().IsDoTeaching)
            {
                if (Sdk.Print.isPrint)
                {
                    Sdk.Print.printString("Game OnDrag() 教学中" + Teach.curTeach_NewFunctionModule.num);
                }
                return;
            }
            //是否允许玩家操作
            if (!IsAllowMove())
            {
                return;
            }
            if (userShotStickSet)
            {
                if (GameData.mainRole.SelfTeam == null || GameData.mainRole.SelfIsLeader())
                {
                    UnityEngine.Vector3 mousePos = Input.mousePosition - Tools.GetVector3(Screen.width / 2, Screen.height / 2, 0);
                    mousePos = Tools.GetVector3(mousePos.x / Tools._GameScreenWidthScale, mousePos.y / Tools._GameScreenHeightScale, 0);
                    // 设置圆圈的半径for屏幕 
                    float radius = 60;
                    // The knob offset is measured from the joystick base that OnDragStart placed
                    // at the touch-down point.
                    UnityEngine.Vector3 dirHand = mousePos - MainUI.GetInstance().obj_HandShank.transform.localPosition;
                    //这里设置手柄的上下限  
                    if (dirHand.sqrMagnitude > radius * radius)
                    {
                        // Clamps the knob to a circle of radius 60: an offset of (120, 0) has
                        // squared length 14400, above 3600, so it is scaled by 60/120 to (60, 0).
                        // Comparing squared lengths avoids a square root unless clamping is
                        // needed.
                        float scalar = radius / dirHand.magnitude;
                        dirHand *= scalar;
                    }

                    // The knob keeps the clamped, unnormalized offset; MainRoleMove later reads
                    // its length to decide whether the stick is outside its dead zone.
                    MainUI.GetInstance().obj_HandShank_Ball.transform.localPosition = dirHand;
                    dirHand.Normalize();

                    // Vector3.Angle returns 0 to 180 degrees, so the sign comes from y: a downward
                    // (0, -1) direction gives 90, flipped to -90, and the ring turns toward the
                    // knob.
                    var angle = UnityEngine.Vector3.Angle(dirHand, UnityEngine.Vector3.right);
                    angle *= dirHand.y > 0 ? 1 : -1;
                    MainUI.GetInstance().obj_HandShank_Bg2.transform.localRotation = UnityEngine.Quaternion.Euler(0, 0, angle);
                }
            }
        }

        /// <summary>
        /// Turns input into movement in one of two modes. Tap mode casts a ray from the touch: an
        /// NPC hit walks to its talk spot, a ground hit walks to that point, straight in dungeons
        /// and by path search elsewhere. Stick mode faces the role along the knob and walks 1.5
        /// units ahead.
        /// </summary>
        private void MainRoleMove(RoleSprite.WALK_TYPE walkType)
        {
            if (walkType == RoleSprite.WALK_TYPE.Type_TouchMap_NoFindPath)
            {
                Ray inputRay = Globals.mainCamera.ScreenPointToRay(Input.mousePosition);
                //主角移动
                if (GameSet.isUseLogout)
                {
                    // Debug ray drawn only when GameSet.isUseLogout is on; it stays visible for
                    // five seconds.
                    Debug.DrawRay(inputRay.origin, inputRay.direction * 1000, Color.red, 5);
                }
                //在点击是首先发个射线到NPC层的所有npc，检查下有没有点着npc
                RaycastHit hitInfo;
                // The NPC cast (1000 units, layer mask 2048) runs first and returns on a hit, so
                // an NPC takes the tap instead of the ground behind it.
                if (Physics.Raycast(inputRay, out hitInfo, 1000, 2048))
                {
                    //获得点击到的游戏对象
                    GameObject obj = hitInfo.transform.parent.gameObject;
                    if (Sdk.Print.isPrint)
                    {
                        Print.printString("Game 触摸到npc层的" + obj);
                    }
                    //如果点击到的对象不为空，那么看看是不是点击到的是NPC层的NPC
                    if (obj != null)
                    {
                        // The sprite link is read from the parent of the collider that was hit.
                        MySpriteLink sl = obj.GetComponent<MySpriteLink>();
                        if (sl != null && sl.MySprite != null)
                        {
                            //点击到的是NPC就开始自动寻路到NPC的对话位置
                            if (sl.MySprite is Npc)
                            {
                                Npc npc = (Npc)sl.MySprite;
                                if (npc != null)
                                {
                                    // Default talk spot is 1.5 units in front of the NPC.
                                    Vector3 vc3_temp = obj.transform.position + obj.transform.forward * 1.5f;
                                    // A walking NPC is halted, paused and turned to face the role
                                    // at its own height, and the spot in front is recomputed from
                                    // the new facing; a standing NPC with a dialog point uses that
                                    // point instead.
                                    if (npc.Path_AutoMove != null)
                                    {
                                        //NPC停止自动移动
                                        npc.SetStateMove(MySprite.MOVE_STATE.STATE_STAND,true);
                                        npc.IsPause_AutoMove = true;
                                        Vector3 vc3Target = Globals.mainRole.transform.position;
                                        vc3Target.y = obj.transform.position.y;
                                        obj.transform.LookAt(vc3Target);
                                        vc3_temp = obj.transform.position + obj.transform.forward * 1.5f;
                                    }
                                    else if (npc.Point_MainRoleDialog != null)
                                    {
                                        vc3_temp = Tools.GetVector3(npc.Point_MainRoleDialog[0], npc.Point_MainRoleDialog[1], npc.Point_MainRoleDialog[2]);
                                    }
                                    Gps(GameData.mainRole, vc3_temp);
                                }
                            }
                            // obj_Touch is set after Gps because Gps(Role, Vector3) clears it for
                            // the main role; any linked sprite is stored, not only NPCs.
                            obj_Touch = sl.MySprite;
                            //主角实现移动，并且收缩主界面小按钮
                            MainUI.GetInstance().HideMainUiWidget_OnStartMove();
                            return;
                        }
                    }
                }
                //如果射线击中主角层的地图，就给主角对象下达移动指令
                if (Physics.Raycast(inputRay, out hitInfo, 10000, 256))
                {
                    // Ground cast uses 10000 units and layer mask 256. In dungeons the role walks
                    // straight to the hit point; OpenSendRoleMove runs before the target changes,
                    // so the old target becomes vc3_PreTargetPoint and the next report sees a new
                    // one.
                    if (isInCopyMap)
                    {
                        OpenSendRoleMove();
                        vc3_TargetPoint = hitInfo.point;
                        // This sets the walkType field, so the timed move send reports a direct tap
                        // while in a dungeon.
                        this.walkType = RoleSprite.WALK_TYPE.Type_TouchMap_NoFindPath;
                        GameData.mainRole.SetWalkToPoint(hitInfo.point);
                        GameData.mainRole.SetStateMove(MySprite.MOVE_STATE.STATE_RUN,false);
                    }
                    else
                    {
                        // Outside dungeons the ground hit goes through the nav-graph search, which
                        // also sets walkType to Type_FindPath.
                        Gps(GameData.mainRole, hitInfo.point);
                    }
                    //主角实现移动，并且收缩主界面小按钮
                    MainUI.GetInstance().HideMainUiWidget_OnStartMove();
                }

            }
            else if (walkType == RoleSprite.WALK_TYPE.Type_ShotStick)
            {
                // Stick mode reads the knob offset left by OnDrag. A squared length of 5 or less
                // (about 2.2 units) keeps the current facing; beyond that, the knob's x and y
                // become a ground direction, rotated by the camera's mapRot.
                UnityEngine.Vector3 dirHand = MainUI.GetInstance().obj_HandShank_Ball.transform.localPosition;
                UnityEngine.Quaternion traQ = Globals.mainRole.transform.localRotation;
                if (dirHand.sqrMagnitude > 5f)
                {
                    dirHand.Normalize();
                    traQ = UnityEngine.Quaternion.LookRotation(Tools.GetVector3(dirHand.x, 0, dirHand.y), UnityEngine.Vector3.up) * MainCameraLogic.GetInstance().mapRot;
                }
                // Lerp with t = 1.0 returns traQ itself, so the turn is immediate.
                Globals.mainRole.transform.localRotation = UnityEngine.Quaternion.Lerp(Globals.mainRole.transform.localRotation, traQ, 1.0f);
                // The walk target sits 1.5 units ahead of the new facing and is refreshed on each
                // call while the stick is held.
                UnityEngine.Vector3 vc3 = Globals.mainRole.transform.position + Globals.mainRole.transform.forward * 1.5f;
                OpenSendRoleMove();
                vc3_TargetPoint = vc3;
                // This sets the walkType field used by the timed move send.
                this.walkType = RoleSprite.WALK_TYPE.Type_ShotStick;
                GameData.mainRole.SetWalkToPoint(vc3);
                GameData.mainRole.SetStateMove(MySprite.MOVE_STATE.STATE_RUN,false);
                //主角实现移动，并且收缩主界面小按钮
                MainUI.GetInstance().HideMainUiWidget_OnStartMove();
            }
        }
        /// <summary>
        /// Cancels everything a new manual move would conflict with: the touched sprite, paused NPC
        /// walking, the role's nav path, the stored cross-map route and the StopAutoMove_KillEnemy
        /// state.
        /// </summary>
        private void WalkBeforeClearData()
        {
            //移动点击物体设置为null
            obj_Touch = null;
            //设置NPC为可自动走路状态
            Npc.RestoreNpcAutoWalk();
            GameData.mainRole.StopGps();
            ClearAcrossMapFindPath();
            GameData.mainRole.StopAutoMove_KillEnemy(false);
        }
        //手柄绘制结束，滑动结束
        private void DrawOverHandShank()
        {
            // Ends a drag and recenters the knob before hiding the joystick, so the next drag
            // starts from a neutral offset.
            isStartDrag = false;
            if (MainUI.GetInstance().obj_HandShank.activeSelf)
            {
                MainUI.GetInstance().obj_HandShank_Ball.transform.localPosition = UnityEngine.Vector3.zero;
                MainUI.GetInstance().obj_HandShank.SetActive(false);
            }
        }
        //主角停止移动
        public void MainRoleStopMove(bool isClearGpsInfo, bool isSetStand)
        {
            // isClearGpsInfo also drops the stored cross-map route, and isSetStand is passed to
            // StopMove; nothing happens while the main role does not exist.
            if (GameData.mainRole != null)
            {
                GameData.mainRole.StopMove(isSetStand);
                if (isClearGpsInfo)
                {
                    ClearAcrossMapFindPath();
                }
            }
        }
        //是否允许主角移动，由游戏状态控制
        public Boolean IsAllowMove()
        {
            // Checks every blocker instead of returning at the first, so each active blocker is
            // logged. Any failure also hides the joystick and stops the role.
            Boolean isAllow = true;
            Boolean isCanStopMove = true;
            //摄像机不存在
            if (null == Globals.mainCamera || !Globals.mainCamera.enabled)
            {
                isAllow = false;
            }
            //主角未建立
            if (GameData.mainRole == null)
            {
                isAllow = false;
            }
            //加载地图中
            if (isLoading)
            {
                isAllow = false;
                if (Sdk.Print.isPrint)
                {
                    Print.printString(TAG + "IsAllowMove() 加载地图中");
                }
            }
            //非随意点击状态
            if (GameData.stateUI > 0)
            {
                isAllow = false;
                if (Sdk.Print.isPrint)
                {
                    Print.printString(TAG + "IsAllowMove() 界面状态=" + GameData.stateUI);
                }
            }
            //在事件中
            if (MyEventManager.GetInstance().IsEventPlaying)
            {
                isAllow = false;
                // During an event or gathering isCanStopMove turns false, so the stop at the end
                // does not force the stand state.
                isCanStopMove = false;
                if (Sdk.Print.isPrint)
                {
                    Print.printString(TAG + "IsAllowMove() 在事件中");
                }
            }
            //等待http联网结果中
            if (GameData.httpSender.NetNeedWaitResult())
            {
                isAllow = false;
                if (Sdk.Print.isPrint)
                {
                    Print.printString(TAG + "IsAllowMove() 联网等待中");
                }
            }
            //播放添加队友效果中
            if(GameData.mainRole != null && GameData.mainRole.SelfTeam != null && GameData.mainRole.SelfTeam.IsHaveNewJoin)
            {
                isAllow = false;
                if (Sdk.Print.isPrint)
                {
                    Print.printString(TAG + "IsAllowMove() 播放加入队伍效果中");
                }
            }
            //战斗中
            if (isBattle)
            {
                isAllow = false;
                if (Sdk.Print.isPrint)
                {
                    Print.printString(TAG + "IsAllowMove() 战斗中");
                }
            }
            //正在采集中
            if (GameData.mainRole != null && GameData.mainRole.IsGathering)
            {
                isAllow = false;
                isCanStopMove = false;
                if (Sdk.Print.isPrint)
                {
                    Print.printString(TAG + "IsAllowMove() 采集中");
                }
            }
            //有功能开放的效果播放中
            if (null != FunctionModule.curNewFunctionModule)
            {
                isAllow = false;
                if (Sdk.Print.isPrint)
                {
                    Print.printString(TAG + "IsAllowMove() 功能开放效果中" + FunctionModule.curNewFunctionModule.Number);
                }
            }
            //自动跟随组队中
            if(GameData.mainRole != null && GameData.mainRole.FollowTarget != null)
            {
                isAllow = false;
                if (Sdk.Print.isPrint)
                {
                    Print.printString(TAG + "IsAllowMove() 跟随中");
                }
            }

            //不允许操作时清空手杆数据，停止主角移动
            if (!isAllow)
            {
                DrawOverHandShank();
                MainRoleStopMove(false, isCanStopMove);
                return false;
            }
            return true;

        }
        //玩家进入游戏的时候，先运行此方法
        public void EnterGame() 
        {
            // Login entry: marks the first entry so the load-end callback runs its one-time steps,
            // shows the load bar and starts a game-data load. LoadGameData then calls EnterMap
            // with isFirstEnterGame true, which keeps this same load bar.
            isFirstEnterGame = true;
            if (Sdk.Print.isPrint)
            {
                Print.printString("Game EnterGame() 开始进游戏");
            }
            
            isLoading = true;
            typeOfLoad = TYPE_LOAD_GameData;
            UI_Load.ShowLoadBar(listener_MapLoadEnd, false);
            UI_Load.GetInstance().SetLoadingPercent(1);
            UI_Load.GetInstance().SetInfo("初始化游戏资源");
            //启动协程LoadRes方法
            StartCoroutine(LoadRes());
        }
        // 加载游戏数据
        private void LoadGameData()
        {

            // Loads saved data, the battle root and the main UI, creates the main role from the
            // login JSON, then positions it and enters its map. The camera target, the
            // touch-collider removal and the position writes all need the model created by
            // LoadModel.
            GameData.LoadLocalData();
            //最初建立人物时主角为null，进其他地图时主角不为空
            Globals.mainRole = null;

            //载入战斗根物体
            Battle.BattleConfig.loadBattleRoot();

            //加载主界面UI
            GameObject game_UI = Tools.makeInstance("UI/Prefabs/Panel-MainUI", transform, UnityEngine.Vector3.zero, true, true);
            
            
            if (game_UI != null)
            {
                game_UI.name = "MainUI";
            }
            //设置刷新任务回调
            TaskManager.GetInstance().Listener_UpdateTaskList = listener_UpdateTask;
            // Globals.mainRole was set to null just above, so on login the role is built here.
            if (Globals.mainRole == null)
            {
                //加载主角
                GameData.mainRole = Role.CreateRoleByJsonData(GameData.json_LoginPlayer, 0, false, GameRoot.root_Game.transform);
                GameData.mainRole.LoadModel(true, null);
                // Globals.mainRole holds the model GameObject while GameData.mainRole holds the
                // Role; the code below uses both.
                Globals.mainRole = GameData.mainRole.Obj_Model;
                //摄像机对焦主角
                Globals.mainCamera.GetComponent<MainCameraLogic>().target = Globals.mainRole.transform;
                //删除主角身上的TouchCollider，主角不需要点击
                GameObject touchCollider = Tools.findObjInChild(Globals.mainRole, "Collider_touch");
                if (touchCollider != null)
                {
                    Destroy(touchCollider);
                }
                GameData.LoadUserRoleData();

                //检查是否有过期的时装装备
                bool isHaveOutTime = false;
                //装备栏中的装备进行检查
                if (GameData.mainRole.Equips[(int)Goods.CONTAINER_TYPE.CT_FASHION] != null
                    && ((Equip_Fashion)GameData.mainRole.Equips[(int)Goods.CONTAINER_TYPE.CT_FASHION]).IsTimeOut())
                {
                    isHaveOutTime = true;
                }
                //背包中的装备也进行检查
                if (GameData.mainRole._bagGoods != null && !isHaveOutTime)
                {
                    // The bag is scanned only if the equipped fashion item has not already
                    // expired, and the scan stops at the first expired item; one act 560 request
                    // covers them all, and its callBack branch removes them locally.
                    Goods[] goods = GameData.mainRole._bagGoods;
                    for (int i = 0; i < goods.Length; i++)
                    {
                        if (goods[i].GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Fashion
                            && ((Equip_Fashion)goods[i]).IsTimeOut())
                        {
                            isHaveOutTime = true;
                            break;
                        }
                    }
                }
                //如果有过期的时装装备，就发送删除 的Http请求
                if (isHaveOutTime)
                {
                    SendAllOutTimeFashionEquip();
                }
            }
           
            //设置玩家除了动态位置外的其他属性
            GameData.SetOtherDataByJson(GameData.json_LoginPlayer);
            //主角位置改变为初始进地图点
            Globals.mainRole.transform.localPosition = GameData.mainRole.PosInit;
            Globals.mainRole.transform.localRotation = UnityEngine.Quaternion.Euler(new UnityEngine.Vector3(0, GameData.mainRole.RotationInit, 0));
            //切换到具体的地图
            EnterMap(GameData.mainRole.MapNum, true);
        }
        //进游戏后第一次进地图要做的事情
        public void FirstEnterMapDoThing()
        {
            // Three states: 0 not yet run, 1 ready to open the chest UI, -1 done. On 0 it moves to
            // 1 and, unless an event is playing, calls itself once to handle state 1 at once;
            // while an event plays, a later call finishes state 1.
            if (index_FirstEnterMapDoThing < 0)
            {
                return;
            }
            if (index_FirstEnterMapDoThing == 0)
            {
                index_FirstEnterMapDoThing = 1;
                //在播放剧情动画时，其他要的功能等剧情动画播放完了再说
                if (MyEventManager.GetInstance().IsEventPlaying)
                {
                    return;
                }
                FirstEnterMapDoThing();
                return;
            }
            else if (index_FirstEnterMapDoThing == 1)
            {
                index_FirstEnterMapDoThing = -1;
                //打开宝箱界面
                if (UIManager.OpenUI(1005, null, null, false))
                {
                    return;
                }
            }
        }
        //切换地图的方法
        public void EnterMap(int mapNum) 
        {
            // Normal map change with its own load bar; only the login path passes true.
            EnterMap(mapNum,false);
        }
        //首次进地图的时候
        private Boolean isFirstEnterGame = false;

        //切换地图的方法
        public void EnterMap(int mapNum, Boolean isFirstEnterGame)
        {
            //清除所有touch事件，防止新建的touch在原来的touch上触发，产生意外效果
            TouchCenter.clearAllUnreg();

            // The parameter shadows the isFirstEnterGame field; it only decides whether a new load
            // bar is shown, while the field drives the one-time post-load steps.
            if (Sdk.Print.isPrint)
            {
                Print.printString("Game EnterMap() 开始进地图");
            }
            
            isLoading = true;
            typeOfLoad = TYPE_LOAD_Map;
            if (!isFirstEnterGame)
            {
                UI_Load.ShowLoadBar(listener_MapLoadEnd, true);
                UI_Load.GetInstance().SetLoadingPercent(1);
                UI_Load.GetInstance().SetInfo("加载地图资源");
            }
            // preMapData keeps the previous map only when there was one, so on login it stays
            // null.
            if (curMapData != null)
            {
                preMapData = curMapData;
            }
            // Placement uses PosInit and RotationInit, which the map-change branch of callBack
            // fills from the entry tables before calling here.
            curMapData = new MapData(mapNum);
            //位置改变为初始进地图点
            Globals.mainRole.transform.localPosition = GameData.mainRole.PosInit;
            Globals.mainRole.transform.localRotation = UnityEngine.Quaternion.Euler(new UnityEngine.Vector3(0, GameData.mainRole.RotationInit, 0));
            //显示队伍成员
            GameData.mainRole.ShowTeamMember();
            //摄像机跟随主角
            MainCameraLogic.OpenFollow();
            // Clearing all three scene flags lets LoadMap and the post-load callback treat the
            // result as an ordinary map.
            isInPetHome = false;
            isInCopyMap = false;
            isInFamilyScene = false;
            MainUI.GetInstance().SetMapName();
            GatherMark.GetInstance().DestroyGatherMark();
            //进大世界地图时的视角旋转清0
            MainCameraLogic.GetInstance().mapRot = UnityEngine.Quaternion.identity;

            //进地图时的一些全局设置重置
            GameData.OnStartLoadMap();

            //启动协程LoadRes方法
            StartCoroutine(LoadRes());
        }
        /// <summary>
        /// Builds an ordinary map after EnterMap. NPCs must exist before the task-refresh call near
        /// the end, which walks the map NPC list to set head icons, and the nearby-player request
        /// goes out after the old players are cleared so its reply (act 1558) fills fresh lists.
        /// </summary>
        private void LoadMap()
        {
            mySpriteManage.RemoveAllSprite();
            
            LoadLightMapEtc(curMapData.Name, curMapData.MapUnityName);
            //设置游戏桌面隐藏功能模块
            FunctionModule.SetFunctionModuleMenus(1);
            //设置屏感现实和隐藏
            MainUI.GetInstance().SetActiveMainUiWidget_OnDiffScene();
            

            //载入小地图
            LoadMiniMap();
            //绑定带任务对话的NPC头上状态图标说明的任务回调函数
            TaskManager.GetInstance().AddFinishedNpcDialogEvent(GameData.mainRole);
            //载入事件
            MyEventManager.GetInstance().LoadEvent();
            // Random-encounter count and permission restart on every map.
            num_RandomEnemy = 0;
            isAllowAddRanEnemyDis = true;
            MyEventManager.GetInstance().LoadRandomEnemyArea();
            //载入从其他地图上前来的队伍和自己的队伍
            LoadSelfTeam();
            //清除所有其他玩家
            ClearAllOtherPlayer();
            //发送获取周围玩家
            SendGetOtherPlayer(curMapData);
            
            //载入地图的NPC
            Npc.LoadMapNpc(curMapData, root_Npcs.transform);
            //载入每日指名
            Npc.LoadDailyBossNpc(curMapData, root_Npcs.transform);
            //载入出口触发器
            obj_OutMapTrigger = MapData.LoadOutMap(curMapData, GameRoot.root_GameScene.transform);
            //载入采集触发器
            GatherAreaData.LoadLifeGatherTrigger();
            obj_TaskGatherTrigger = GatherAreaData.LoadTaskGatherTrigger();

            // Runs the task-refresh listener at once, with its own stored act, text and object.
            listener_UpdateTask.callBack(listener_UpdateTask.Act, listener_UpdateTask.StrData, listener_UpdateTask.ObjEx);
            
            //载入场景结束
            GameData.OnEndLoadMap();
            UI_Load.GetInstance().SetLoadingPercent(100);
        }
        //打开副本事件
        public void EnterCopyMapScene()
        {
            // Dungeon entry. curCopyMap must already be set, since its camera angle is read here
            // and LoadCopyMapScene loads its model, exits and NPCs from it; curMapData is left
            // unchanged.
            if (Sdk.Print.isPrint)
            {
                Print.printString("Game EnterCopyMapScene() 开始进副本场景");
            }
            
            isLoading = true;
            typeOfLoad = TYPE_LOAD_CopyMap_Scene;
            isInCopyMap = true;
            MainUI.GetInstance().SetMapName();
            UI_Load.ShowLoadBar(listener_MapLoadEnd, true);
            UI_Load.GetInstance().SetLoadingPercent(1);
            UI_Load.GetInstance().SetInfo("加载副本资源");
            MainCameraLogic.GetInstance().mapRot = UnityEngine.Quaternion.Euler(0, curCopyMap.MapCameraAngleY, 0);

            //进地图时的一些全局设置重置
            GameData.OnStartLoadMap();

            //启动协程LoadRes方法
            StartCoroutine(LoadRes());
        }
        // 加载副本场景
        private void LoadCopyMapScene()
        {
            // Same pattern as LoadMap with dungeon data and menu set 4; no events, gather triggers
            // or nearby-player request are loaded here.
            mySpriteManage.RemoveAllSprite();
            
            LoadLightMapEtc(curCopyMap.Name, curCopyMap.MapModelName);
            //删除原来的小地图
            Destroy(MainUI.obj_MiniMap);
            //载入从其他地图上前来的队伍和自己的队伍
            LoadSelfTeam();
            //清除所有其他玩家
            ClearAllOtherPlayer();
            //设置游戏桌面隐藏功能模块
            FunctionModule.SetFunctionModuleMenus(4);
            //设置屏感现实和隐藏
            MainUI.GetInstance().SetActiveMainUiWidget_OnDiffScene();


            //载入小地图
            LoadMiniMap();
            isAllowAddRanEnemyDis = true;

            //载入地图的NPC
            Npc.LoadCopyMapNpc(curCopyMap,root_Npcs.transform);
            //载入出口触发器
            obj_OutMapTrigger = CopyMap.LoadOutMap(curCopyMap, GameRoot.root_GameScene.transform);
            //载入场景结束
            GameData.OnEndLoadMap();
            UI_Load.GetInstance().SetLoadingPercent(100);

        }
        //进宠物家园
        public void EnterPetHome()
        {
            // Pet-home entry stops camera follow, since PetHome.CameraLogic drives the camera from
            // Update, and switches curMapData to GameData.petHomeMapNum.
            if (Sdk.Print.isPrint)
            {
                Print.printString("Game EnterPetHome() 开始进家园场景");
            }
            
            isLoading = true;
            typeOfLoad = TYPE_LOAD_PetHome_Scene;
            MainCameraLogic.CloseFollow();
            isInPetHome = true;
            
            UI_Load.ShowLoadBar(listener_MapLoadEnd, true);
            UI_Load.GetInstance().SetLoadingPercent(1);
            UI_Load.GetInstance().SetInfo("加载宠物家园");
            if (curMapData != null)
            {
                preMapData = curMapData;
            }
            curMapData = new MapData(GameData.petHomeMapNum);
            DrawOverHandShank();
            
            //进地图时的一些全局设置重置
            GameData.OnStartLoadMap();

            //启动协程LoadRes方法
            StartCoroutine(LoadRes());
        }
        //加载家园
        private void LoadPetHome()
        {
            // Puts the camera at a fixed pose and hides team members; new-function checks are
            // deferred to Update through isInUpdateCheckNewOpenRun.
            mySpriteManage.RemoveAllSprite();
            
            LoadLightMapEtc(curMapData.Name, curMapData.MapUnityName);
            Globals.mgrNames.Clear();
            GameData.mainRole.HideTeamMember(true);

            Globals.mainCamera.transform.localPosition = new UnityEngine.Vector3(14, 20, 7);
            Globals.mainCamera.transform.localRotation = UnityEngine.Quaternion.Euler(38, 0, 0);
            //设置游戏桌面隐藏功能模块
            FunctionModule.SetFunctionModuleMenus(2);
            //设置屏感现实和隐藏
            MainUI.GetInstance().SetActiveMainUiWidget_OnDiffScene();
            //家园开放功能的检查放在Update里
            FunctionModule.isInUpdateCheckNewOpenRun = true;
            PetHome.SetBuildingOpenState(GameData.mainRole.PetHome);
           
            //清除所有其他玩家
            ClearAllOtherPlayer();
            
            //加载农田的内容
            PetHome.InitFarmLandContent();
            //加载训练师的宠物代理界面
            PetHome.InitPetHomeAgent();
            //加载捣蛋精灵界面
            PetHome.InitHomeDebuffBuddle();
            //载入场景结束
            GameData.OnEndLoadMap();
            UI_Load.GetInstance().SetLoadingPercent(100);
        }
        //进入家族场景
        private void EnterFamilyScene()
        {
            // Reached from callBack when the act 1768 request from SendEnterFamilyScene succeeds.
            // It resolves the family map's default entry into PosInit, RotationInit and MapNum; if
            // that entry is not in the table, the role keeps its previous start values.
            if (Sdk.Print.isPrint)
            {
                Print.printString("Game EnterFamilyScene() 开始进家族场景");
            }
            
            isLoading = true;
            typeOfLoad = TYPE_LOAD_Family_Scene;
            isInFamilyScene = true;

            UI_Load.ShowLoadBar(listener_MapLoadEnd, true);
            UI_Load.GetInstance().SetLoadingPercent(1);
            UI_Load.GetInstance().SetInfo("加载家族场景");
            if (curMapData != null)
            {
                preMapData = curMapData;
            }
            curMapData = new MapData(GameData.familyMapNum);

            DrawOverHandShank();
            
            //获得家族场景的人物初始位置和角度
            int inNum_Me = MapData.GetInNum_Init(GameData.familyMapNum);
            // getIndexByInt gives the entry's row in the parallel In tables, or a negative value
            // when absent; the same row indexes pointArr_In and rotationArr_In.
            int index_In = Tools.getIndexByInt(MapData.inNumArr_In, inNum_Me);
            if (index_In >= 0)
            {
                Vector3 pointMe = Vector3.zero;
                pointMe.x = MapData.pointArr_In[index_In][0];
                pointMe.y = MapData.pointArr_In[index_In][1];
                pointMe.z = MapData.pointArr_In[index_In][2];
                GameData.mainRole.PosInit = pointMe;
                GameData.mainRole.RotationInit = MapData.rotationArr_In[index_In];
                GameData.mainRole.MapNum = GameData.familyMapNum;
            }


            //进地图时的一些全局设置重置
            GameData.OnStartLoadMap();

            //启动协程LoadRes方法
            StartCoroutine(LoadRes());
        }
        //加载家族场景
        private void LoadFamilyScene()
        {
            
            // Family scene load: like LoadMap without events or gather triggers, plus the family
            // blessing NPCs, with menu set 3.
            mySpriteManage.RemoveAllSprite();

            LoadLightMapEtc(curMapData.Name, curMapData.MapUnityName);
            //删除原来的小地图
            Destroy(MainUI.obj_MiniMap);
            //载入从其他地图上前来的队伍和自己的队伍
            LoadSelfTeam();
            //清除所有其他玩家
            ClearAllOtherPlayer();
            //设置游戏桌面隐藏功能模块
            FunctionModule.SetFunctionModuleMenus(3);
            //设置屏感现实和隐藏
            MainUI.GetInstance().SetActiveMainUiWidget_OnDiffScene();
            
            //载入小地图
            LoadMiniMap();
            
            //载入地图的NPC
            Npc.LoadMapNpc(curMapData, root_Npcs.transform);
            //载入家族祈福动作Npc
            Family.LoadFamilyBlessNpc(curMapData, root_Npcs.transform);
            //载入出口触发器
            obj_OutMapTrigger = MapData.LoadOutMap(curMapData, GameRoot.root_GameScene.transform);
            //载入场景结束
            GameData.OnEndLoadMap();
            UI_Load.GetInstance().SetLoadingPercent(100);
        }
        //载入光照贴图和地图
        private void LoadLightMapEtc(String mapName,String mapModelName)
        {
            
            // Replaces the whole scene: the name manager is reset to just the main role, the old
            // GameScene root is destroyed immediately, and a fresh root with an Npc child is made
            // before anything loads, so new objects never mix with the old scene.
            root_MapObj = null;
            Globals.mgrNames.Clear();
            Globals.mgrNames.AddRole(Globals.mainRole);

            //删除旧的游戏场景根节点
            Object.DestroyImmediate(GameRoot.root_GameScene);
            //建立新的游戏场景根节点
            GameRoot.root_GameScene = new GameObject("GameScene");
            //设置新的游戏场景节点为游戏根节点的子节点
            GameRoot.root_GameScene.transform.parent = GameRoot.root_Game.transform;
            //新建NPC根节点
            root_Npcs = new GameObject("Npc");
            root_Npcs.transform.parent = GameRoot.root_GameScene.transform;

            //第一步先加载光照贴图到Unity环境中
            LMTools.LoadLightmaps(mapModelName);

            //获取地图模型文件名后一部分字符，检查是否是Maze迷宫
            String str_fileName = mapModelName.Substring(mapModelName.IndexOf('/') + 1);
            //不是迷宫模型就处理
            if (!str_fileName.StartsWith("Maze", StringComparison.OrdinalIgnoreCase))
            {
                // This branch handles names whose text after the first '/' does not start with
                // Maze in any case: for "Scene/Maze_2" that text is "Maze_2", which goes to the
                // maze branch. Without a '/', IndexOf gives -1 and the whole name is tested.
                root_MapObj = Tools.makeInstance(mapModelName, GameRoot.root_GameScene.transform, UnityEngine.Vector3.zero, false, false);
                if (null != root_MapObj)
                {
                    //装载地图遮挡优化数据
                    OCCTools.loadOccluderData(root_MapObj, mapModelName);
                    PickableObject.Load(root_MapObj, mapModelName);
                    UTNavGraph.loadGraph(mapModelName);

                    //添加地图碰撞模型
                    String strModelPath = mapModelName.Substring(0, mapModelName.LastIndexOf('/'));
                    // Collision and gather-effect prefabs live beside the map model: for
                    // "Scene/Town" the folder is "Scene", so collisions load from
                    // "Scene/Collisions". Each prefab is optional and renamed when found.
                    String str1 = strModelPath + "/Collisions";
                    GameObject root_collisions;
                    root_collisions = Tools.makeInstance(str1, GameRoot.root_GameScene.transform, UnityEngine.Vector3.zero, false, false);
                    if (root_collisions != null)
                    {
                        root_collisions.name = "Collisions";
                    }

                    //添加任务采集特效
                    root_collisions = Tools.makeInstance(strModelPath + "/GatherEffects_Task", GameRoot.root_GameScene.transform, UnityEngine.Vector3.zero, false, false);
                    if (root_collisions != null)
                    {
                        root_collisions.name = "GatherEffects_Task";
                    }
                    //添加生活采集特效
                    root_collisions = Tools.makeInstance(strModelPath + "/GatherEffects_Lift", GameRoot.root_GameScene.transform, UnityEngine.Vector3.zero, false, false);
                    if (root_collisions != null)
                    {
                        root_collisions.name = "GatherEffects_Lift";
                    }
                }
            }
            else
            {
                // Mazes come from UTMaze and are put under the new scene root.
                root_MapObj = UTMaze.LoadMaze2(mapModelName);
                if (null != root_MapObj)
                {
                    root_MapObj.transform.parent = GameRoot.root_GameScene.transform;
                }
                if (null != root_MapObj)
                {
                    // Maze assets share the model's suffix from its last '_': for "Scene/Maze_2"
                    // collisions load from "Scene/Collisions_2" and the nav graph from
                    // "Scene/NavGraph_2". Without a '_', no collisions, occluders or graph are
                    // loaded.
                    int num_under_leave = mapModelName.LastIndexOf('_');
                    if (num_under_leave >= 0)
                    {
                        String str_Collision_path = string.Format("{0}/Collisions{1}", mapModelName.Substring(0, mapModelName.LastIndexOf('/')), mapModelName.Substring(num_under_leave));
                        GameObject tempGObj;
                        tempGObj = Tools.makeInstance(str_Collision_path, GameRoot.root_GameScene.transform, UnityEngine.Vector3.zero, false, false);
                        if (null != tempGObj)
                        {
                            tempGObj.name = "Collisions";
                            // Collisions, occluders and nav graph take the maze's x scale so they
                            // line up with the scaled maze.
                            tempGObj.transform.localScale = UnityEngine.Vector3.one * root_MapObj.transform.localScale.x;
                        }
                        GameObject root_occluder = OCCTools.loadOccluderData(root_MapObj, mapModelName);
                        if (null != root_occluder)
                        {
                            root_occluder.name = "Occluders";
                            root_occluder.transform.localScale = UnityEngine.Vector3.one * root_MapObj.transform.localScale.x;
                        }
                        String str_navgraph_path = string.Format("{0}/NavGraph{1}", mapModelName.Substring(0, mapModelName.LastIndexOf('/')), mapModelName.Substring(num_under_leave));
                        TextAsset navGraphAsset = Tools.Load(str_navgraph_path, typeof(TextAsset)) as TextAsset;
                        if (null != navGraphAsset)
                        {
                            UTNavGraph.loadGraph(navGraphAsset);
                            UTNavGraph.setScale(root_MapObj.transform.localScale.x);
                        }
                    }
                }
            }

            //设置加载的地图名字
            if (null != root_MapObj)
            {
                // Renamed last so the root carries the map name whichever branch built it.
                root_MapObj.name = mapName;
            }
        }
        //载入自己队伍
        private void LoadSelfTeam()
        {
            //主角停止移动
            MainRoleStopMove(false,true);
            //主角设置位置
            Globals.mainRole.transform.localPosition = GameData.mainRole.PosInit;
            // Resets the main role to its entry pose and registers it; team members then get
            // models, names and other-role entries. Member 0 stands on the entry point and the
            // rest go behind their follow targets in list order, so a target earlier in the list
            // has already been moved.
            Globals.mainRole.transform.localRotation = Quaternion.Euler(new Vector3(0, GameData.mainRole.RotationInit, 0));
            mySpriteManage.AddSprite(GameData.mainRole);
            //载入队伍中的成员
            if (GameData.mainRole.SelfTeam != null && GameData.mainRole.SelfTeam.TeamMembers != null)
            {
                for (int i = 0; i < GameData.mainRole.SelfTeam.TeamMembers.Count; i++)
                {
                    Role role = GameData.mainRole.SelfTeam.TeamMembers[i];

                    //队伍成员角色是主角时就不需要重新建立模型了
                    if (role != GameData.mainRole)
                    {
                        // Members still lacking a real model are loaded here; the main role is
                        // skipped because its model already exists.
                        if (!role.IsLoadRealModel)
                        {
                            role.LoadModel(true,null);
                        }
                        role.Obj_Model.name = role.Name;
                        Globals.mgrNames.AddRole(role.Obj_Model);
                        //如果队伍成员角色不是主角，则名字添加id
                        if (role != GameData.mainRole)
                        {
                            // The id suffix keeps members with the same name distinct in the scene
                            // hierarchy.
                            role.Obj_Model.name = role.Name + ",id=" + role.Id;
                        }
                        //放入其他人容器
                        GameData.AddRoleToOtherRole(role);
                    }
                    if (i == 0)
                    {
                        role.Obj_Model.transform.localPosition = GameData.mainRole.PosInit;
                        role.Obj_Model.transform.localRotation = Quaternion.Euler(new Vector3(0, GameData.mainRole.RotationInit, 0));
                    }
                    else
                    {
                        role.Obj_Model.transform.localPosition = Team.GetPlacePoint(role.FollowTarget.Obj_Model);
                        role.Obj_Model.transform.localRotation = role.FollowTarget.Obj_Model.transform.localRotation;
                    }
                }
            }
            MainUI.GetInstance().Update_TeamUI();
        }
        //设置所有的附近玩家是否显示
        public void SetAllOtherPlayerActive(Boolean value)
        {
            // Shows or hides nearby players, leaving members of the main role's own team
            // untouched.
            if (GameData.otherRoles != null)
            {
                for (int i = 0; i < GameData.otherRoles.Count; i++)
                {
                    //是否在自己的队伍中
                    Boolean isOutBattleTeam = true;
                    //检查是否自己队伍中的角色
                    if (GameData.mainRole.SelfTeam != null && GameData.mainRole.SelfTeam.TeamMembers != null)
                    {
                        for (int j = 0; j < GameData.mainRole.SelfTeam.TeamMembers.Count; j++)
                        {
                            if (GameData.otherRoles[i] == GameData.mainRole.SelfTeam.TeamMembers[j])
                            {
                                isOutBattleTeam = false;
                                break;
                            }
                        }
                    }
                    if (isOutBattleTeam)
                    {
                        GameData.otherRoles[i].Obj_Model.SetActive(value);
                    }
                }
            }
        }
        //切换地图时,删除除自己队伍外的玩家
        private void ClearAllOtherPlayer()
        {
            // 删除所有附近玩家
            if (GameData.otherRoles != null)
            {
                // Destroys nearby players outside the main role's team, then replaces both lists
                // with new empty ones; team members keep their models but also leave otherRoles.
                for (int i = 0; i < GameData.otherRoles.Count; i++)
                {
                    //是否在自己的队伍中
                    Boolean isOutBattleTeam = true;
                    //检查是否自己队伍中的角色
                    if (GameData.mainRole.SelfTeam != null && GameData.mainRole.SelfTeam.TeamMembers != null)
                    {
                        for (int j = 0; j < GameData.mainRole.SelfTeam.TeamMembers.Count; j++)
                        {
                            if (GameData.otherRoles[i] == GameData.mainRole.SelfTeam.TeamMembers[j])
                            {
                                isOutBattleTeam = false;
                                break;
                            }
                        }
                    }
                    if (isOutBattleTeam)
                    {
                        Globals.mgrNames.DelRole(GameData.otherRoles[i].Obj_Model);
                        mySpriteManage.RemoveSprite(GameData.otherRoles[i]);
                        Destroy(GameData.otherRoles[i].Obj_Model);
                    }
                }
            }
            GameData.otherRoles = new List<Role>();
            GameData.otherTeams = new List<Team>();
        }
        //载入周围玩家
        private void LoadOtherPlayer(JSONObject json)
        {
            //附近的散人
            if (json == null)
            {
                // Parses the act 1558 reply: json[0] lists players as [id, name, model number,
                // rotation, x, y, z] with the last four as strings, and json[1] lists teams as
                // arrays of ids. A null or empty reply is ignored.
                return;
            }
            if (json.Count <= 0)
            {
                return;
            }
            JSONObject json1 = json[0];
            if (json1 != null)
            {
                for (int i = 0; i < json1.Count; i++)
                {
                    JSONObject json2 = json1[i];
                    int id = (int)json2[0];
                    //检查id是否为主角的
                    if (id == GameData.mainRole.Id)
                    {
                        // The main role and players already known by id are skipped, so a repeated
                        // reply does not duplicate models.
                        continue;
                    }
                    //检查在其他玩家列表中是否存在，存在就不新建该玩家
                    int index = -1;
                    if (GameData.otherRoles != null)
                    {
                        for (int j = 0; j < GameData.otherRoles.Count; j++)
                        {
                            if (GameData.otherRoles[j].Id == id)
                            {
                                index = j;
                                break;
                            }
                        }
                    }
                    //不存在就建立该玩家
                    if (index < 0)
                    {
                        String name = (String)json2[1];
                        int modelNum = (int)json2[2];
                        Role role = new Role(modelNum, false, null);
                        role.Id = id;
                        role.Name = name;
                        role.LoadModel(false, null);
                        float roleRotation = Tools.str2float((string)json2[3]);
                        float x = Tools.str2float((string)json2[4]);
                        float y = Tools.str2float((string)json2[5]);
                        float z = Tools.str2float((string)json2[6]);
                        role.Obj_Model.transform.localPosition = new Vector3(x, y, z);
                        role.Obj_Model.transform.localRotation = Quaternion.Euler(new Vector3(0, roleRotation, 0));

                        GameData.AddRoleToOtherRole(role);
                    }
                }
            }
            JSONObject json2s = json[1];
            if (json2s != null)
            {
                for (int j = 0; j < json2s.Count; j++)
                {
                    List<Role> leader = new List<Role>();
                    JSONObject json3 = json2s[j];
                    for (int k = 0; k < json3.Count; k++)
                    {
                        int id = (int)json3[k];
                        // Ids of 0 or less are skipped, and unknown ids are dropped, so a team is
                        // built only from players already loaded.
                        if (id <= 0)
                        {
                            continue;
                        }
                        //在其他玩家列表中找到该队员
                        if (GameData.otherRoles != null)
                        {
                            for (int i = 0; i < GameData.otherRoles.Count; i++)
                            {
                                if (GameData.otherRoles[i].Id == id)
                                {
                                    leader.Add(GameData.otherRoles[i]);
                                    break;
                                }
                            }
                        }
                    }
                    //检查队伍中是否有角色
                    if (leader.Count > 0)
                    {
                        // Team header from the first found member: [id, name, Number, Lv, member
                        // count]. That member leads and each later member follows the one before
                        // it, so ids 7, 9, 4 make 9 follow 7 and 4 follow 9.
                        List<object> teamData = JSON.MakeArray();
                        teamData.Add(leader[0].Id);
                        teamData.Add(leader[0].Name);
                        teamData.Add(leader[0].Number);
                        teamData.Add(leader[0].Lv);
                        teamData.Add(leader.Count);
                        Team team = new Team(JSON.MakeVariant(teamData));
                        team.TeamMembers = leader;
                        for (int i = 0; i < leader.Count; i++)
                        {
                            leader[i].SelfTeam = team;
                            //检查是否是队长
                            if (i == 0)
                            {
                                leader[i].FollowTarget = null;
                            }
                            else
                            {
                                leader[i].FollowTarget = leader[i - 1];
                            }
                        }
                        GameData.AddTeamToOtherTeam(team);
                    }
                }
            }
        }
        //获取需要显示的附近玩家数量
        private int GetShowOtherPlayerCount()
        {
            // Counts nearby players whose real model is loaded.
            int count = 0;
            if (GameData.otherRoles != null)
            {
                for (int i = 0; i < GameData.otherRoles.Count; i++)
                {
                    if (GameData.otherRoles[i].IsLoadRealModel)
                    {
                        count = count + 1;
                    }
                }
            }
            return count;
        }
        //载入地图上小地图
        private void LoadMiniMap()
        {
            //先删除旧小地图
            Destroy(MainUI.obj_MiniMap);
            // //载入小地图预设
            GameObject gObj = Tools.Load("UI/Prefabs/Minimap", null) as GameObject;
            //建立小地图到主界面中
            MainUI.obj_MiniMap = NGUITools.AddChild(MainUI.GetInstance().obj_SmallMapBase2,gObj);
            // The old minimap is destroyed and a new one added under the small-map base; setup
            // uses curMapData's texture, MapSize as x, y, width and height, and the small-map
            // width and height.
            MainUI.obj_MiniMap.name = "Minimap";
            //地图的小地图设置
            minimap = MainUI.obj_MiniMap.GetComponent<USMinimap>();
            Texture2D tex = null;
            // A map without a small-map path gets a null texture.
            if(!string.IsNullOrEmpty(curMapData.SmallMap))
            {
                tex = Tools.Load(curMapData.SmallMap, null) as Texture2D;
            }
            Rect size = new Rect(curMapData.MapSize[0], curMapData.MapSize[1], curMapData.MapSize[2], curMapData.MapSize[3]);

            UIAtlas _atlas_Arrow = MainUI.GetInstance().spr_MenusBg.atlas;
            minimap.SetupMinimap(size, tex, _atlas_Arrow, MainUI.GetInstance().lab_Pos, MainUI.GetInstance().lab_MapName,curMapData.W_SmallMap,curMapData.H_SmallMap);
            //主角用箭头显示
            minimap.SetPlayerSprite("Arrow", Color.white);
            if(curMapData.EnemyInfo != null)
            {
                for(byte i = 0; i < curMapData.EnemyInfo.Length; ++i)
                {
                    String[] eStr = curMapData.EnemyInfo[i];
                    // Each EnemyInfo row is a side code followed by text lines: ["1", "Wolf",
                    // "Lv5"] gives side 1 with "Wolf" and "Lv5" on two lines.
                    USBigmap.Side eSide = (USBigmap.Side)Tools.str2byte(eStr[0]);
                    String sText = String.Empty;
                    for(byte j = 1; j < eStr.Length; ++j)
                    {
                        sText += eStr[j];
                        if(j != eStr.Length - 1)
                        {
                            sText += "\n";
                        }
                    }
                    minimap.AddInfo(sText, eSide, 0.8f, Color.green);
                }
            }
        }
       
        /// <summary>
        /// 游戏寻路
        /// </summary>
        /// <param name="pathTarget"></param>
        /// <param name="src"></param>
        public void Gps(float[] pathTarget,System.Object src)  
        {
            // Task and route pathfinding. pathTarget[0] picks the kind: 1 is [1, map, NPC number]
            // and 2 is [2, map, x, y, z]. The data and source are stored before walking so the
            // load-end callback can call this again in each new map. It returns at once when
            // IsAllowMove fails or the data is null.
            if (!IsAllowMove())
            {
                return;
            }
            //打印寻路数据
            if (Sdk.Print.isPrint)
            {
                Print.printArray(pathTarget, "Game Gps() 自动寻路导航pathTarget");
            }
            if (pathTarget == null)
            {
                return;
            }
            data_FindPathTargetPoint = pathTarget;
            src_FindPathTargetPoint = src;

            obj_Touch = null;
            GameData.mainRole.StopAutoMove_KillEnemy(true);   
            if (pathTarget[0] == 1)
            {
                int gpsMapNum = (int)pathTarget[1];
                int gpsNpcNum = (int)pathTarget[2];

                //寻路目标点在当前地图时
                if (gpsMapNum == curMapData.Number)
                {
                    // On the target's map the role walks to the NPC's dialog point when it has
                    // one, otherwise to the NPC's own position.
                    Npc npc = (Npc)Npc.GetNpcByNum(Npc.TYPE_NPC.TYPE_MapNpc, gpsNpcNum);
                    if (npc != null)
                    {
                        Vector3 vc3 = npc.Obj_Model.transform.localPosition + npc.Obj_Model.transform.forward * 1.5f;
                        if (npc.Point_MainRoleDialog != null)
                        {
                            vc3 = new Vector3(npc.Point_MainRoleDialog[0], npc.Point_MainRoleDialog[1], npc.Point_MainRoleDialog[2]);
                        }
                        else
                        {
                            vc3 = npc.Obj_Model.transform.localPosition;
                        }
                        Gps(GameData.mainRole, vc3);
                        if (Sdk.Print.isPrint)
                        {
                            Print.printWarning(TAG + "Gps() 111obj_Touch=" + obj_Touch);
                        }
                        // 检查NPC是否带导航点
                        if (npc.Point_MainRoleDialog != null)
                        {
                            // obj_Touch is set only for NPCs with a dialog point, and after Gps so
                            // that Gps's own reset does not erase it.
                            obj_Touch = npc;
                            if (Sdk.Print.isPrint)
                            {
                                Print.printWarning(TAG + "Gps() 222obj_Touch=" + obj_Touch);
                            }
                        }
                    }
                    else
                    {
                        if (Sdk.Print.isPrint)
                        {
                            Print.printWarning(TAG + "GpsByTask() aaa未找到npc" + gpsNpcNum);
                        }
                    }
                }
                else
                {
                    // On another map the flag is set first so the load-end callback resumes the
                    // route; FindPathToOtherMap returns only the first hop, and the role walks to
                    // that exit trigger (type 1) or portal NPC (type 2).
                    isNeedFindPath_AcrossMap = true;
                    MapPoint map = FindPathToOtherMap(curMapData.Number, gpsMapNum);
                    if (map != null)
                    {
                        if (map.type == 1)
                        {
                            int outNum = map.outNum;
                            if (Sdk.Print.isPrint)
                            {
                                Print.printString(TAG + "outNum=" + outNum);
                            }
                            GameObject outObj = FindMapOutByNum(outNum);
                            if (Sdk.Print.isPrint)
                            {
                                Print.printString(TAG + "outObj=" + outObj);
                            }
                            if (outObj != null)
                            {
                                Gps(GameData.mainRole, outObj.transform.localPosition);
                            }
                        }
                        else if (map.type == 2)
                        {
                            gpsNpcNum = map.npcNum;
                            Npc npc = (Npc)Npc.GetNpcByNum(Npc.TYPE_NPC.TYPE_MapNpc, gpsNpcNum);
                            if (npc != null)
                            {
                                Vector3 vc3 = npc.Obj_Model.transform.localPosition + npc.Obj_Model.transform.forward * 1.5f;
                                if (npc.Point_MainRoleDialog != null)
                                {
                                    vc3 = new Vector3(npc.Point_MainRoleDialog[0], npc.Point_MainRoleDialog[1], npc.Point_MainRoleDialog[2]);
                                }
                                else
                                {
                                    vc3 = npc.Obj_Model.transform.localPosition;
                                }
                                Gps(GameData.mainRole, vc3);
                                // 检查NPC是否带导航点
                                if (npc.Point_MainRoleDialog != null)
                                {
                                    obj_Touch = npc;
                                }
                            }
                            else
                            {
                                if (Sdk.Print.isPrint)
                                {
                                    Print.printWarning(TAG + "GpsByTask() bbb未找到npc" + gpsNpcNum);
                                }
                            }
                        }
                    }
                }
            }
            else if (pathTarget[0] == 2)
            {
                // Point targets on the current map go straight to the nav search; other maps take
                // the same first-hop walk as NPC targets.
                int gpsMapNum = (int)pathTarget[1];
                if (gpsMapNum == curMapData.Number)
                {
                    Gps(GameData.mainRole, new Vector3(pathTarget[2], pathTarget[3], pathTarget[4]));
                }
                else
                {
                    isNeedFindPath_AcrossMap = true;
                    MapPoint map = FindPathToOtherMap(curMapData.Number, gpsMapNum);
                    if (map != null)
                    {
                        if (map.type == 1)
                        {
                            int outNum = map.outNum;
                            if (Sdk.Print.isPrint)
                            {
                                Print.printString(TAG + "outNum=" + outNum);
                            }
                            GameObject outObj = FindMapOutByNum(outNum);
                            if (Sdk.Print.isPrint)
                            {
                                Print.printString(TAG + "outObj=" + outObj);
                            }
                            if (outObj != null)
                            {
                                Gps(GameData.mainRole, outObj.transform.localPosition);
                            }
                        }
                        else if (map.type == 2)
                        {
                            int gpsNpcNum = map.npcNum;
                            Npc npc = (Npc)Npc.GetNpcByNum(Npc.TYPE_NPC.TYPE_MapNpc, gpsNpcNum);
                            if (npc != null)
                            {
                                Vector3 vc3 = npc.Obj_Model.transform.localPosition + npc.Obj_Model.transform.forward * 1.5f;
                                if (npc.Point_MainRoleDialog != null)
                                {
                                    vc3 = new Vector3(npc.Point_MainRoleDialog[0], npc.Point_MainRoleDialog[1], npc.Point_MainRoleDialog[2]);
                                }
                                else
                                {
                                    vc3 = npc.Obj_Model.transform.localPosition;
                                }
                                Gps(GameData.mainRole, vc3);
                                // 检查NPC是否带导航点
                                if (npc.Point_MainRoleDialog != null)
                                {
                                    obj_Touch = npc;
                                }
                            }
                            else
                            {
                                if (Sdk.Print.isPrint)
                                {
                                    Print.printWarning(TAG + "GpsByTask() ccc未找到npc" + gpsNpcNum);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary> 
        /// 自动寻路 
        /// </summary> 
        /// <param name="task">任务</param> 
        public void GpsByTask(Task task)
        {
            // Routes to a task's target; a null task or a task without a path target does nothing.
            // The task becomes the route source, which IsStopAutoMove_KillEnemy checks for
            // completion.
            if (task != null)
            {
                float[] pathTarget = task.GetPathTarget();
                //打印寻路数据
                if (Sdk.Print.isPrint)
                {
                    Print.printArray(pathTarget, "Game GpsByTask() 任务自动寻路导航pathTarget");
                }
                if (pathTarget == null)
                {
                    return;
                }
                Gps(pathTarget,task);
            }
        }
        //地图内部寻路
        public void Gps(Role role, Vector3 vc3)  
        {
            // In-map pathfinding for any role. For the main role it starts the move-send timer,
            // records the target as a path walk and clears obj_Touch. The nav graph fills
            // list_GpsPoint with waypoints using the role's collider radius.
            if (Sdk.Print.isPrint)
            {
                Print.printVector3(vc3, "Game ~~~~~~~~~~~~~~~~~~~~~~~~~~~~Gps() roleId=" + role.Id + ",vc3=");
            }

            if (role == GameData.mainRole)
            {
                OpenSendRoleMove();
                vc3_TargetPoint = vc3;
                walkType = RoleSprite.WALK_TYPE.Type_FindPath;
                obj_Touch = null;
            }

            //新建路径点
            role.list_GpsPoint = new List<UnityEngine.Vector3>();
            //角色半径
            float radius = role.Controller.radius;
            //开始寻路
            UTNavGraph.SearchResult result = UTNavGraph.Search(role.Obj_Model.transform.position, vc3, radius, role.list_GpsPoint);
            // The role holds the full waypoint list and walks index 0 first; when the search gives
            // no waypoints it runs straight at the target.
            if (role.list_GpsPoint != null && role.list_GpsPoint.Count > 0)
            {
                role.index_GpsPoint = 0;
                role.isGps = true;
                role.SetWalkToPoint(role.list_GpsPoint[role.index_GpsPoint]);
                role.SetStateMove(MySprite.MOVE_STATE.STATE_RUN,false);
            }
            else
            {
                role.SetWalkToPoint(vc3);
                role.SetStateMove(MySprite.MOVE_STATE.STATE_RUN,false);
            }
        }
        // 清空跨地图寻路参数
        private void ClearAcrossMapFindPath()
        {
            // Forgets the stored route so the next map load does not resume it.
            data_FindPathTargetPoint = null;
            isNeedFindPath_AcrossMap = false;
            src_FindPathTargetPoint = null;
        }
        // 检查是否停止自动寻路
        public void IsStopAutoMove_KillEnemy()
        {
            //检查是否在自动寻路中
            if (GameData.mainRole.Path_AutoMove != null && src_FindPathTargetPoint != null)
            {
                //任务引发的自动寻路
                if (src_FindPathTargetPoint is Task)
                {
                    //任务完成就停止
                    Task task = (Task)src_FindPathTargetPoint;
                    // Called after random battles: a route started by a task stops, with its
                    // stored data cleared, once that task is finished; routes from other sources
                    // continue.
                    if (task.IsFinished)
                    {
                        GameData.mainRole.StopMove(true);
                        ClearAcrossMapFindPath();
                    }
                }
            }
        }
        //退出时发送主角位置
        public static void LogOutUpdatePos()
        {
            // Static so it can run during shutdown; it reports the main role's position only when
            // a Game instance and main role exist, and SendUpdatePos may still skip it.
            if (null != self && GameData.mainRole!=null)
            {
                //发送玩家此时的位置
                self.SendUpdatePos(GameData.mainRole);
            }
        }
        /// <summary>
        /// 强制关闭程序的时候 
        /// </summary>
        void OnDestroy()
        {
            // Destroying the component reports the last position through the same path.
            LogOutUpdatePos();
        }
        //寻找两个地图之间的路径(1是出口点，2是传送门npc点)
        
        public MapPoint FindPathToOtherMap(int startMapNum, int endMapNum)
        {
            // Breadth-first search over maps linked by exits (Out tables resolved through the In
            // table) and by NPC portals whose conditions pass. It returns the first hop after the
            // start, not the full path; the caller walks that hop and searches again on the next
            // map. Returns null for the same map or when the end is unreachable.
            if (Sdk.Print.isPrint)
            {
                Print.printString("Game 开始找 场景" + startMapNum + " 到 场景" + endMapNum + " 路径");
            }
            if (startMapNum == endMapNum)
            {
                if (Sdk.Print.isPrint)
                {
                    Print.printWarning("Game 开始和结束场景一样，毋须查找");
                }
                return null;
            }

            MapPoint sr = null;
            List<MapPoint> list_Qurey = new List<MapPoint>();
            Queue<MapPoint> queqe = new Queue<MapPoint>();

            // The start node is typed as an exit node with no preMap, which is where the backtrack
            // stops.
            MapPoint tempMap = new MapPoint();
            //地图点
            tempMap.type = 1;
            tempMap.mapNum = startMapNum;
            queqe.Enqueue(tempMap);
            list_Qurey.Add(tempMap);

            while (queqe.Count > 0)
            {
                tempMap = queqe.Dequeue();
                //寻找到了终点
                if (tempMap.mapNum == endMapNum)
                {
                    // Stopping at dequeue time leaves the matched node in tempMap for the
                    // backtrack below.
                    break;
                }
                else
                {
                    for (int i = 0; MapData.numArr_NpcWarpPortal != null && i < MapData.numArr_NpcWarpPortal.Length; i++)
                    {
                        if (MapData.mapNumArr_NpcWarpPortal[i] == tempMap.mapNum)
                        {
                            for (int j = 0; j < MapData.gotoInNumArr_NpcWarpPortal[i].Length; j++)
                            {
                                //判断是否符合传送条件
                                int[] temp_int3s = null;
                                if (MapData.condArr_NpcWarpPortal != null && MapData.condArr_NpcWarpPortal[i] != null)
                                {
                                    temp_int3s = MapData.condArr_NpcWarpPortal[i][j];
                                }
                                // A portal slot is usable when it has no condition or
                                // CheckChangeMapCondition returns null for it.
                                if (temp_int3s == null || MapData.CheckChangeMapCondition(temp_int3s) == null)
                                {
                                    int inNum = MapData.gotoInNumArr_NpcWarpPortal[i][j];
                                    int index = Tools.getIndexByInt(MapData.inNumArr_In, inNum);
                                    if (index >= 0)
                                    {
                                        int mapNum = MapData.mapNumArr_In[index];
                                        //防止地图重复
                                        bool isSameGo = false;
                                        // Visited checks compare only nodes of the same kind, so a
                                        // map can be queued once as a portal hop and once as an
                                        // exit hop.
                                        for (int k = 0; k < list_Qurey.Count; k++)
                                        {
                                            if (list_Qurey[k].type==2 && list_Qurey[k].mapNum == mapNum)
                                            {
                                                isSameGo = true;
                                                break;
                                            }
                                        }
                                        if (!isSameGo)
                                        {
                                            //npc传送门点
                                            MapPoint map = new MapPoint();
                                            map.type = 2;
                                            map.mapNum = mapNum;
                                            map.preMap = tempMap;
                                            // The portal node keeps the portal number and the NPC
                                            // to walk to on tempMap's map.
                                            map.num_NpcWarpPortal = MapData.numArr_NpcWarpPortal[i];
                                            map.npcNum = MapData.npcNumArr_NpcWarpPortal[i];
                                            queqe.Enqueue(map);
                                            list_Qurey.Add(map);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    for (int i = 0; MapData.mapNumArr_Out != null && i < MapData.mapNumArr_Out.Length; i++)
                    {
                        if (MapData.mapNumArr_Out[i] == tempMap.mapNum)
                        {
                            int outNum = MapData.outNumArr_Out[i];
                            int inNum = MapData.inNumArr_Out[i];
                            // The exit's target entry is resolved to a map through the In tables;
                            // exits whose entry is missing are skipped.
                            int index = Tools.getIndexByInt(MapData.inNumArr_In, inNum);
                            //必须进地图
                            if (index >= 0)
                            {
                                int mapNum = MapData.mapNumArr_In[index];
                                //防止地图重复
                                bool isSameGo = false;
                                for (int j = 0; j < list_Qurey.Count; j++)
                                {
                                    if (list_Qurey[j].type==1 && list_Qurey[j].mapNum == mapNum)
                                    {
                                        isSameGo = true;
                                        break;
                                    }
                                }
                                if (!isSameGo)
                                {
                                    //出口点
                                    MapPoint map = new MapPoint();
                                    map.type = 1;
                                    map.mapNum = mapNum;
                                    map.preMap = tempMap;
                                    map.outNum = outNum;
                                    queqe.Enqueue(map);
                                    list_Qurey.Add(map);
                                }
                            }
                        }
                    }
                    continue;
                }
            }
            // The backtrack lists nodes from end to start: start 1, to map 2 by exit 5, to map 3
            // by an NPC gives [3, 2, 1], and index Count - 2 is map 2, the exit hop returned. The
            // loop visits every hop but only logs them.
            if (tempMap.mapNum == endMapNum)
            {
                List<MapPoint> maps = new List<MapPoint>();
                maps.Add(tempMap);
                while (tempMap.preMap != null)
                {
                    tempMap = tempMap.preMap;
                    maps.Add(tempMap);
                }
                for (int i = maps.Count - 2; i >= 0; i--)
                {
                    MapPoint map = maps[i];
                    if (Sdk.Print.isPrint)
                    {
                        if (map.type == 1)
                        {
                            Print.printWarning("Game 从 场景" + map.preMap.mapNum + " 经 出口" + map.outNum + " 跑动到 场景" + map.mapNum);
                        }
                        else if (map.type == 2)
                        {
                            Print.printWarning("Game 从 场景" + map.preMap.mapNum + " 经 npc" + map.npcNum + " 传送到 场景" + map.mapNum);
                        }
                    }
                    if (i == maps.Count - 2)
                    {
                        sr = map;
                    }
                }
            }
            else
            {
                if (Sdk.Print.isPrint)
                {
                    Print.printWarning("Game 未找到场景寻路路径");
                }
            }
            return sr;
        }
        /// <summary>
        /// Searches only the direct children of the exit-trigger root made by the last load,
        /// matching MyTrigger.num; returns null when there is no root or no match.
        /// </summary>
        private GameObject FindMapOutByNum(int num)
        {
            if (obj_OutMapTrigger != null)
            {
                foreach (Transform child in obj_OutMapTrigger.transform)
                {
                    MyTrigger myTrigger = child.gameObject.GetComponent<MyTrigger>();
                    if (myTrigger != null)
                    {
                        if (myTrigger.num == num)
                        {
                            return child.gameObject;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 自动上阵
        /// </summary> 
        public void AutoBattleTeamData(JSONObject json)
        {
            // Builds the hang-up team summary from json["21"], counting only entries whose fields
            // 1 and 2 are both 0. Each row is [field 4, field 5, count, field 14]; rows with equal
            // fields 4 and 14 merge, so two such pets give one row with count "2".
            if (Sdk.Print.isPrint)
            {
                Print.printString("Game AutoBattleTeamData() json=" + json.ToJson());
            }
            Dictionary<String, System.Object> baseDict = JSON.MakeDictionary();
            String[][] strArr = null;
            if (json != null)
            {
                JSONObject jsonPets = json["21"];
                if (jsonPets != null)
                {
                    for (int i = 0; i < jsonPets.Count; i++)
                    {
                        if ((int)jsonPets[i][1] == 0 && (int)jsonPets[i][2] == 0)
                        {
                            String[] temp_str = null;
                            temp_str = Tools.addToStrArr(temp_str, (String)jsonPets[i][4]);
                            temp_str = Tools.addToStrArr(temp_str, (String)jsonPets[i][5]);
                            temp_str = Tools.addToStrArr(temp_str, 1 + "");
                            temp_str = Tools.addToStrArr(temp_str, (String)jsonPets[i][14]);
                            //检查没有重复，重复就数量增加
                            bool isRe = false;
                            if (strArr != null)
                            {
                                for (int j = 0; j < strArr.Length; j++)
                                {
                                    if (strArr[j][0].Equals(temp_str[0]) && strArr[j][3].Equals(temp_str[3]))
                                    {
                                        strArr[j][2] = (Tools.str2int(strArr[j][2]) + 1) + "";
                                        isRe = true;
                                    }
                                }
                            }
                            if (!isRe)
                            {
                                strArr = Tools.addToStrArr2(strArr, temp_str);
                            }
                        }
                    }
                }
            }
            if (Sdk.Print.isPrint)
            {
                Print.printArray(strArr, "Game AutoBattleTeamData() strArr");
            }
            BattleHangUpInfoUI.GetBattleTeam(strArr);
        }

        //战斗类型1随机战斗,2剧情战斗,3pvp战斗,4副本随机战斗
        private int battleType;
        //战斗胜负
        public int battleResult;
        // 游戏战斗结果返回
        /// <param name="battleResult">0输1赢2逃跑</param>
        /// <param name="enemyNumArr"> 敌人的数组</param>
        /// <param name="json"> json有固定格式</param>
        /// <returns>返回给战斗系统的json</returns>
        public JSONObject BattleResultCallBack(int battleType, int battleResult, int[] enemyNumArr, int battleNum, JSONObject json)
        {
            // Applies a finished battle to the player and returns the summary for the battle
            // system; battleType and battleResult are kept for BattleExit. A win grants exp, money
            // and items, while HP/MP, potions, caught pets and arena scores are synced for any
            // result when json is present. The gem loses durability on every call.
            this.battleType = battleType;
            this.battleResult = battleResult;
            //固定key
            String key_exp = "exp";
            String key_money = "money";
            String key_item = "item";
            String key_vitality = "vitality";
            //返回的数据
            Dictionary<String, System.Object> dict = JSON.MakeDictionary();
            //经验
            List<object> expArr = JSON.MakeArray();
            //金钱
            List<object> moneyArr = JSON.MakeArray();
            //物品
            List<object> itemArr = JSON.MakeArray();
            //体力
            List<object> vitalityArr = JSON.MakeArray();

            //日常Boss数据
            Dictionary<String, System.Object> dict_Bonn = JSON.MakeDictionary();
            List<object> expArr_Bonn = JSON.MakeArray();
            List<object> moneyArr_Bonn = JSON.MakeArray();
            List<object> itemArr_Bonn = JSON.MakeArray();

            // The hang-up, endless-altar and family-challenge summaries carry the result even when
            // no rewards follow.
            dict_Bonn["result"] = battleResult;

            //无尽祭坛数据
            Dictionary<String, System.Object> dict_EndlessAltar = JSON.MakeDictionary();
            dict_EndlessAltar["result"] = battleResult;

            //展示物品数据
            JSONObject json_Awards = null;
            //遇到宠物数据
            JSONObject json_meet_ex = null;

            //家族挑战数据
            Dictionary<String, System.Object> dict_FamilyChallenge = JSON.MakeDictionary();
            dict_FamilyChallenge["result"] = battleResult;

            if (Sdk.Print.isPrint)
            {
                Print.printString(TAG + "战斗结果回调,battleType=" + battleType + ",battleResult=" + battleResult + ",battleNum=" + battleNum);
                Print.printArray(enemyNumArr, "Game 战斗结果回调,enemyNumArr");
            }

            //获得当前体力消耗值
            int curVitality = 0;
            if (Sdk.Print.isPrint)
            {
                if (json != null)
                {
                    Print.printString("Game 战斗结果回调,json=" + json.ToJson());
                }
                else
                {
                    Print.printString("Game 战斗结果回调,json=null");
                }
            }
            //物品来源类型
            int ST_WJJT = 1552;
            //来源
            int from = 2;
            // Rewards apply only on a win; ST_WJJT and from, set just above, tag most reward
            // calls, and a story battle switches ST_WJJT to 1553.
            if (battleResult == 1)
            {
                string temp_reason = "随机野怪战斗";
                //战斗胜利处理背包
                if (battleType == 1 || battleType == 4)
                {
                    //显示杀死n个怪物
                    TaskManager.GetInstance().UpdateTaskArr_Progress(GameData.mainRole, Task.TYPE_FinishCond.Type_KillEnemy, enemyNumArr);
                    // After kill progress updates, a task-started route stops if that task is now
                    // finished.
                    IsStopAutoMove_KillEnemy();


                    //统计杀怪数据 [怪物模型 数量 1普通怪2boss怪]
                    int[][] zhanDouInfo = null;
                    //计数敌人队伍
                    for (int i = 0; i < enemyNumArr.Length; i += 2)
                    {
                        // enemyNumArr holds pairs [model, flag]; a zero flag counts as type 1,
                        // anything else as 2. {10,0, 10,0, 12,1} tallies to {10,2,1} and {12,1,2},
                        // each as model, count, type.
                        int enemyModelNum = enemyNumArr[i];
                        int enemyType = enemyNumArr[i + 1] == 0 ? 1 : 2;
                        int num = -1;
                        if (zhanDouInfo != null)
                        {
                            for (int j = 0; j < zhanDouInfo.Length; j++)
                            {
                                if (enemyModelNum == zhanDouInfo[j][0] && enemyType == zhanDouInfo[j][2])
                                {
                                    num = j;
                                    break;
                                }
                            }
                        }
                        if (num < 0)
                        {
                            //塞入增加
                            zhanDouInfo = Tools.addToIntArr2(zhanDouInfo, new int[] { 
                            enemyModelNum,1,enemyType});
                        }
                        else
                        {
                            zhanDouInfo[num][1]++;
                        }
                    }

                }
                else if (battleType == 2)
                {
                    TaskManager.GetInstance().UpdateTaskArr_Progress(GameData.mainRole, Task.TYPE_FinishCond.Type_EventBattleWin, battleNum);
                    ST_WJJT = 1553;
                    temp_reason = "剧情BOSS战斗";
                    if (GameData.mainRole.IsJoinCopyMap)
                    {
                        //进入副本战斗后刷新NPC的消失问题
                        Npc.RefreshCopyMapNpcIsAppear(battleNum);
                    }
                }
                #region 处理经验，金钱，触发任务
                // From here json drives the rewards; json["from"] names the battle source that
                // picks the item handler further down.
                if (json != null)
                {
                    //战斗来源
                    int battleFrom = (int)(json["from"]);
                    //增加经验
                    JSONObject json_Exp = json["exp"];
                    if (json_Exp != null)
                    {
                        for (int i = 0; i < json_Exp.Count; i++)
                        {
                            JSONObject json_Exp2 = json_Exp[i];
                            // Exp rows are [id, amount]: a positive id is a pet found by id, 0 or
                            // less is the main role, who also loses that much vitality. For [0,
                            // 30] the role gains 30 exp, vitality drops by 30 and the vitality row
                            // reports 30.
                            int proId = (int)json_Exp2[0];
                            int exp = (int)json_Exp2[1];
                            if (proId > 0)
                            {
                                if (GameData.mainRole.Pets != null)
                                {
                                    for (int j = 0; j < GameData.mainRole.Pets.Count; j++)
                                    {
                                        Pet pet = GameData.mainRole.Pets[j];
                                        if (pet.Id == proId)
                                        {
                                            List<object> dataTemp1 = JSON.MakeArray();
                                            dataTemp1.Add(pet.Name);
                                            dataTemp1.Add(exp);
                                            expArr.Add(pet.AddExp(exp));
                                            expArr_Bonn.Add(dataTemp1);
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                List<object> dataTemp2 = JSON.MakeArray();
                                dataTemp2.Add(GameData.mainRole.Name);
                                dataTemp2.Add(exp);
                                expArr.Add(GameData.mainRole.AddExp(exp, ST_WJJT, from, temp_reason));
                                expArr_Bonn.Add(dataTemp2);
                                //消耗体力
                                GameData.mainRole.AddCurVitality(-exp, from, 1, "战斗结果", false);
                                curVitality = exp;
                            }
                        }
                    }
                    dict[key_exp] = expArr;
                    dict_Bonn[key_exp] = expArr_Bonn;
                    
                    //增加金钱和概率获得物品
                    JSONObject json_Award = json["award"];

                    #region 处理物品奖励
                    // award[0] is applied through GetAwards and described by GetAwardsNote; only
                    // notes of type 1 go back to the battle, as [name, amount, text]. award[1],
                    // when present, holds goods and pets.
                    if (json_Award != null && json_Award.Count > 0)
                    {
                        //金钱
                        int[][] moneyEtc = Tools.GetIntArr2FromJsonArr(json_Award[0]);
                        if (Sdk.Print.isPrint)
                        {
                            Print.printArray(moneyEtc, "Game moneyEtc");
                        }
                        GameTools.GetAwards(moneyEtc, ST_WJJT, from, temp_reason, GameData.mainRole);
                        object[][] moneysTemp = GameTools.GetAwardsNote(moneyEtc, null);
                        if (moneysTemp != null)
                        {
                            for (int i = 0; i < moneysTemp.Length; i++)
                            {
                                int type = (int)(moneysTemp[i][0]);
                                //只获取金钱返回给战斗
                                if (type == 1)
                                {
                                    String name = (String)(moneysTemp[i][2]);
                                    Int64 num = Tools.str2Long((String)moneysTemp[i][1]);
                                    String content = (String)(moneysTemp[i][3]);
                                    List<object> dataTemp = JSON.MakeArray();
                                    dataTemp.Add(name);
                                    dataTemp.Add(num);
                                    dataTemp.Add(content);
                                    moneyArr.Add(dataTemp);
                                    moneyArr_Bonn.Add(dataTemp);
                                }
                            }
                            dict[key_money] = moneyArr;
                            dict_Bonn[key_money] = moneyArr_Bonn;
                        }

                        //物品和宠物
                        if (json_Award.Count > 1)
                        {
                            //处理宠物和物品数据
                            JSONObject json_GoodsPet = json_Award[1];
                            if (json_GoodsPet != null)
                            {
                                if (Sdk.Print.isPrint)
                                {
                                    Print.printString("Game json_GoodsPet=" + json_GoodsPet.ToJson());
                                }
                                List<object> temp_list1n1 = GameData.UpdateGoodsPetEtcByJson(ST_WJJT, from, json_GoodsPet);
                                if (temp_list1n1 != null)
                                {
                                    for (int i = 0; i < temp_list1n1.Count; i++)
                                    {
                                        if (temp_list1n1[i] != null)
                                        {
                                            itemArr.Add(temp_list1n1[i]);
                                            itemArr_Bonn.Add(temp_list1n1[i]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #endregion

                    //按战斗来源处理获得的物品
                    JSONObject json_Goods = json["func"];
                    List<object> tempJson_Item = null;
                    // The func block is applied by battle source: most sources use
                    // Goods.UpdateGoodsByJson, 2351 uses the goods-and-pets updater, 1806 also
                    // stamps the family call time, and 2251 first grants currency from the
                    // separator-split string in func[0] and items from func[1][0].
                    if (battleFrom == 1552)
                    {
                        tempJson_Item = Goods.UpdateGoodsByJson(ST_WJJT, from, json_Goods, GameData.mainRole);
                    }
                    else if (battleFrom == 1553)
                    {
                        tempJson_Item = Goods.UpdateGoodsByJson(ST_WJJT, from, json_Goods, GameData.mainRole);
                    }
                    else if (battleFrom == 2868)
                    {
                        tempJson_Item = Goods.UpdateGoodsByJson(ST_WJJT, from, json_Goods, GameData.mainRole);
                    }
                    else if (battleFrom == 2351)
                    {
                        tempJson_Item = GameData.UpdateGoodsPetEtcByJson(ST_WJJT, from, json_Goods);
                    }
                    else if (battleFrom == 2867)
                    {
                        tempJson_Item = Goods.UpdateGoodsByJson(ST_WJJT, from, json_Goods, GameData.mainRole);
                    }
                    else if (battleFrom == 1806)
                    {
                        tempJson_Item = Goods.UpdateGoodsByJson(ST_WJJT, from, json_Goods, GameData.mainRole);
                        GameData.mainRole.BlessBossAwardMark = GameData.mainRole.Family.CallTime;

                    }
                    else if (battleFrom == 2251 && json_Goods != null && json_Goods.Count > 0)
                    {
                        int[][] moneyEtc = Tools.splitStrToIntArr2(((String)json_Goods[0]), "|", ",", false);
                        GameTools.GetAwards(moneyEtc, ST_WJJT, 1, "无尽祭坛战斗", GameData.mainRole);
                        tempJson_Item = Goods.UpdateGoodsByJson(ST_WJJT, from, json_Goods[1][0], GameData.mainRole);

                        //获得金钱
                        object[][] moneysTemp = GameTools.GetAwardsNote(moneyEtc, null);
                        if (moneysTemp != null)
                        {
                            for (int i = 0; i < moneysTemp.Length; i++)
                            {
                                int type = (int)(moneysTemp[i][0]);
                                //只获取金钱返回给战斗
                                if (type == 1)
                                {
                                    String name = (String)(moneysTemp[i][2]);
                                    Int64 num = Tools.str2Long((String)moneysTemp[i][1]);
                                    String content = (String)(moneysTemp[i][3]);
                                    List<object> dataTemp = JSON.MakeArray();
                                    dataTemp.Add(name);
                                    dataTemp.Add(num);
                                    dataTemp.Add(content);
                                    moneyArr.Add(dataTemp);
                                    moneyArr_Bonn.Add(dataTemp);
                                }
                            }
                            dict[key_money] = moneyArr;
                        }
                        
                    }
                    if (tempJson_Item != null)
                    {
                        string tempJson = JSON.ToJson(tempJson_Item, false);
                        if (Sdk.Print.isPrint)
                        {
                            Print.printString("Game tempJson_Item=" + tempJson);
                        }
                        // Each item entry is cut to its first two fields, plus the third when
                        // present, before it enters both summaries.
                        if (tempJson.Length > 0)
                        {
                            for (int n = 0; n < tempJson_Item.Count; n++)
                            {
                                List<object> obj = (List<object>)tempJson_Item[n];
                                List<object> obj2 = JSON.MakeArray();
                                obj2.Add(obj[0]);
                                obj2.Add(obj[1]);
                                if (obj.Count > 2)
                                {
                                    obj2.Add(obj[2]);
                                }
                                itemArr.Add(obj2);
                                itemArr_Bonn.Add(obj2);
                            }
                        }
                    }

                    // An empty item list is swapped for a new empty array, so the item key is
                    // always present after a win with json.
                    if (itemArr == null || itemArr.Count <= 0)
                    {
                        itemArr = JSON.MakeArray();
                    }
                    dict[key_item] = itemArr;

                    if (itemArr_Bonn == null || itemArr_Bonn.Count <= 0)
                    {
                        itemArr_Bonn = JSON.MakeArray();
                    }
                    dict_Bonn[key_item] = itemArr_Bonn;
                    json_Awards = json_Goods;

                    //====体力栏
                    vitalityArr.Add("今日活力");
                    vitalityArr.Add(GameData.mainRole.CurVitality);//当前
                    vitalityArr.Add(GameData.mainRole.MaxVitalityMax);//上限
                    vitalityArr.Add(curVitality);//增加值
                    dict[key_vitality] = vitalityArr;
                }
                #endregion
            }

            int from_Meet_Catch = -1;
            if (json != null)
            {
                // The same source code later decides whether the family-challenge UI is told; it
                // stays -1 when json is null.
                from_Meet_Catch = (int)(json["from"]);
                
                #region 处理生命宠物之类的数据
                //同步主角和宠物的Hp,Mp
                JSONObject json_HpMp = json["hpmp"];
                // hpmp rows are [id, hp, mp], positive ids for pets and 0 or less for the main
                // role, as in the exp rows.
                if (json_HpMp != null)
                {
                    for (int i = 0; i < json_HpMp.Count; i++)
                    {
                        JSONObject json_HpMp2 = json_HpMp[i];
                        int proId = (int)json_HpMp2[0];
                        int hp = (int)json_HpMp2[1];
                        int mp = (int)json_HpMp2[2];
                        if (proId > 0)
                        {
                            if (GameData.mainRole.Pets != null)
                            {
                                for (int j = 0; j < GameData.mainRole.Pets.Count; j++)
                                {
                                    Pet pet = GameData.mainRole.Pets[j];
                                    if (pet.Id == proId)
                                    {
                                        pet.CurHpValue = hp;
                                        pet.CurMpValue = mp;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            GameData.mainRole.CurHp = hp;
                            GameData.mainRole.CurMp = mp;
                        }
                    }
                }
                //有使用物品回血的情况出现
                if (json["reshp"] != null)
                {
                    // A reshp value means potions were used: stored HP and MP are set from reshp
                    // and resmp, used items are deducted, and met and caught pets are read in the
                    // same block.
                    int reshp = (int)json["reshp"];
                    //药剂量就直接当药剂赋值
                    GameData.mainRole.CurStoreHp = reshp;
                    int resmp = (int)json["resmp"];
                    GameData.mainRole.CurStoreMp = resmp;
                    JSONObject json_useitem=json["useitem"];
                    Goods.UpdateGoodsByJson(ST_WJJT, from, json_useitem, GameData.mainRole);
                    //遇到宠物数据获取
                    JSONObject json_meet =json.optJsonData("meetpet");
                    json_meet_ex = json_meet;
                    //捕捉宠物
                    JSONObject json_catch = json["catchpet"];
                    if (json_catch != null)
                    {
                        for (int i = 0; i < json_catch.Count; i++)
                        {
                            // Each caught pet is added to the role; PetShowInfoUI.Pet ends as the
                            // last one, which BattleExit then shows.
                            Pet pet = new Pet(json_catch[i], GameData.mainRole);
                            GameData.mainRole.Pets = Role.AddPet(GameData.mainRole.Pets, pet);
                            PetShowInfoUI.Pet = pet;
                        }
                    }
                }
                //竞技系统战斗结果处理
                if (battleType == 3)
                {
                   // Arena battles label the mode with the mode number on both sides, so mode 3
                   // gives a 3V3 label.
                   int mode =  Athletics.GetFreedomJJCMode();
                    dict["mode"] = "竞技" + mode + "V" + mode; 
                    if (json["func"] != null)
                    {
                        int[] func = json["func"].ToIntArr();
                        if (func != null)
                        {
	                        List<System.Object> athleticsAward = JSON.MakeArray();
	                        // func[0] changes AthleticsPoint (note type 15) and func[1]
	                        // AthleticsHighScore (note type 20); those rows are [name, old value,
	                        // text, change], while later indices add only [name, text, change].
	                        // Points clamp at 0 and the score at 1: 50 points with -70 become 0, a
	                        // score of 3 with -5 becomes 1.
	                        for (int i = 0; i < func.Length; i ++) {
	                            object[][] objs = GameTools.GetAwardsNote(new int[][]{new int[]{
	                            i == 0 ? 15 : 20, func[i]
	                            }}, null);
	                            String name = (String) objs[0][2];
	                            int num = Tools.str2int((String)objs[0][1]);
	                            String content = (String) objs[0][3];
	                            List<System.Object> awardData = JSON.MakeArray();
	                            awardData.Add(name);
	                            if (i == 0) {
	                            	
	                            	if(Sdk.Print.isPrint){
	                            		Print.printString("竞技点数增加："+num);
	                            	}
	                                awardData.Add(GameData.mainRole.AthleticsPoint);
	                                GameData.mainRole.AthleticsPoint += num;
	                                if (GameData.mainRole.AthleticsPoint < 0) {
	                                    GameData.mainRole.AthleticsPoint = 0;
	                                }
	                            } else if (i == 1) {
	                            	if(Sdk.Print.isPrint){
	                            		Print.printString("竞技天梯积分增加："+num);
	                            	}
	                                awardData.Add(GameData.mainRole.AthleticsHighScore);
	                                GameData.mainRole.AthleticsHighScore += num;
	                                if (GameData.mainRole.AthleticsHighScore < 1) {
	                                    GameData.mainRole.AthleticsHighScore = 1;
	                                }
	                            }
	                            awardData.Add(content);
	                            awardData.Add(num);
	                            athleticsAward.Add(awardData);
	                        }
	                        dict["jjcAward"] = athleticsAward;
	                     }
                    }   
                }
                #endregion
            }
            //一键挂机战斗结果
            BattleHangUpInfoUI.GetBattleResult(JSON.MakeVariant(dict_Bonn));
            //发送无尽祭坛数据
            EndlessAltarUI.GetBattleResult(JSON.MakeVariant(dict_EndlessAltar));
            //副本展示物品界面
            CopyMapUI.GetShowAwardGoods(json_Awards);
            //遇到宠物记录
            PetAppreciate.AddMeetAppreciate(json_meet_ex, null);
            //家族挑战战斗结果
            if (from_Meet_Catch == 1804)
            {
                // Only battles whose source is 1804 report to the family challenge UI.
                FamilyChallengeUI.FamilyChallengeResult(JSON.MakeVariant(dict_FamilyChallenge));
            }
            if (Sdk.Print.isPrint)
            {
                Print.printString(TAG + "返回给战斗的数据=" + JSON.ToJson(dict,false));
            }
           
            //宝玉扣除持久度
            if (GameData.mainRole.Equips[(int)Goods.CONTAINER_TYPE.CT_GEM] != null)
            {
                //消耗一回合
                ((Equip_Gem)GameData.mainRole.Equips[(int)Goods.CONTAINER_TYPE.CT_GEM]).DurabilityCur--;
                // The equipped gem loses one durability whatever the outcome; at 0 or below it is
                // removed with a message.
                if (((Equip_Gem)GameData.mainRole.Equips[(int)Goods.CONTAINER_TYPE.CT_GEM]).DurabilityCur <= 0)
                {
                    MyMessageManager.GetInstance().AddMessage("宝玉删除", GameData.mainRole.Equips[(int)Goods.CONTAINER_TYPE.CT_GEM].GoodsName + "持久度为0，已删除！", 1, 0L, 0);
                    GameData.mainRole.Equips[(int)Goods.CONTAINER_TYPE.CT_GEM] = null;
                }
            }
            return JSON.MakeVariant(dict);
        }

        /**
         * 战斗退出
         * <param name="isBattleReplay">是否回放战斗</param>
         */
        public void BattleExit(Boolean isBattleReplay)
        {
           
            // Ends a battle view. A live battle clears isBattle, restores the scene and music,
            // updates arena UI and handles the win follow-up before resetting battleType and
            // battleResult; a replay restores scene and music and tells the battle state machine
            // the replay ended. The HP/MP panel refreshes in both cases.
            if (!isBattleReplay)
            {
                isBattle = false;
                //显示游戏根节点
                GameRoot.ShowGameRootObj();
                //回复播放普通的背景音乐
                if (isInCopyMap && curCopyMap!=null)
                {
                    GameMusic.PlayBgMusic(curCopyMap.Music, 1, true);
                }
                else
                {
                    GameMusic.PlayBgMusic(curMapData.Music, 1, true);
                }
                
                //判定下竞技状态
                AthleticsUI.BattleOverSetAthletics();
                //并更新竞技界面数据
                AthleticsRandomUI.UpdateAthleticsRandomUI();
                //进行战斗场景之外的处理
                if (battleResult == 1)
                {
                    //检查是否打完了所有怪物
                    if (GameData.mainRole.IsJoinCopyMap && curCopyMap != null)
                    {
                        // A dungeon win opens the award UI only after the last layer and only
                        // while the dungeon UI exists.
                        if (curCopyMap.curLayer >= curCopyMap.maxLayer)
                        {
                            if (CopyMapUI.GetInstance() != null)
                            {
                                //打开奖励界面
                                CopyMapAwardUI.OpenUI();
                            }
                        }
                    }
                    else if (battleType == 2)
                    {
                        //剧情战斗胜利后播放事件
                        if (myEvent_EventBattleWin != null)
                        {
                            // The story-win event plays only for a role with no follow target, but
                            // it is cleared either way so the same event is not replayed.
                            if (GameData.mainRole.FollowTarget == null)
                            {
                                Camera mainCamera =GameRoot.root_Game.transform.Find("Main Camera").GetComponent<Camera>();
                                MyEventManager.GetInstance().StartEvent(myEvent_EventBattleWin, mainCamera);
                            }
                            myEvent_EventBattleWin = null;
                        }
                    }

                }
                // Reset here so a later exit does not reuse this battle's type or result.
                battleResult = battleType = 0;
                //捕捉宠物展示
                if (PetShowInfoUI.Pet != null)
                {
                    // A pet left in PetShowInfoUI.Pet, such as one caught in BattleResultCallBack,
                    // opens UI 105.
                    UIManager.OpenUI(105, null, null, false);
                }
                
            }
            else
            {
                //显示游戏根节点
                GameRoot.ShowGameRootObj();
                //回复播放普通的背景音乐
                GameMusic.PlayBgMusic(curMapData.Music, 1, true);
                if (!Globals.CME.isIdle())
                {
                    //告诉战斗状态机,回放战斗结束
                    Globals.CME.OnBattleReplayDone();
                }
            }
            //刷新主角状态显示
            MainUI.GetInstance().UpdateHpMpExpLv(GameData.mainRole);
        }
        //通知 战斗播放音乐
        /// <param name="battleType">战斗类型</param>
        /// <param name="eventBattleNum">剧情战斗的战斗编号</param>
        public void PlayBattleMusic(int battleType,int eventBattleNum)
        {
            // Picks the battle track: type 1 uses the map's random-battle music unless in a
            // dungeon, type 2 the event battle's track, type 3 the PvP track; any other type plays
            // track 0.
            int num = 0;
            if (battleType == 1)
            {
                num = curMapData.Music_RandomBattle;
                if (isInCopyMap && curCopyMap != null)
                {
                    num = curCopyMap.BattleMusic;
                }
            }
            else if (battleType == 2)
            {
                num = MyEventManager.GetEventBattleMusic(eventBattleNum);
            }
            else if (battleType == 3)
            {
               num = Battle.BattleConfig.pvpMusic;
            }
            GameMusic.PlayBgMusic(num, 1, true);
        }

        //--------------------战斗结束监听
        public GameObject obj_Temp_BattleExitTime;
        /// <summary>
        /// Creates a temporary object carrying a timer of the given length; the field stays
        /// non-null until the timer fires and the object is destroyed.
        /// </summary>
        public void StartBattleExitTime(int second)
        {
            obj_Temp_BattleExitTime = new GameObject("Temp_BattleExitTime");
            USTimeListener.Get(obj_Temp_BattleExitTime, second).onTimeOut += OnTimeOut_StartBattleExitTime;
        }
        private void OnTimeOut_StartBattleExitTime(USTimeListener sender)
        {
            Destroy(sender.gameObject);
            obj_Temp_BattleExitTime = null;
        }
        //----------------------------------------------
#region 发送请求部分分割线
        //开启主角移动发送计时
        public void OpenSendRoleMove()
        {
            // Starts or re-arms the move report for a main role that is not following. The timer
            // is made once and re-armed only after it has timed out, so repeated calls do not
            // shorten the wait. Callers set vc3_TargetPoint after this call, so the old target
            // lands in vc3_PreTargetPoint and the new one is reported.
            if (GameData.mainRole.FollowTarget == null)
            {
                if (myTime_MainRoleMoveSend == null)
                {
                    myTime_MainRoleMoveSend = new MyTimeManager.MyTime(timeInterval_SendRoleMove, null, 0);
                    myTime_MainRoleMoveSend.Listener_TimeOut = new MyGameListener(0, "主角移动", null);
                    MyTimeManager.GetInstance().AddTime(myTime_MainRoleMoveSend);
                }
                else if (myTime_MainRoleMoveSend.IsTimeOut)
                {
                    myTime_MainRoleMoveSend.SetMyTime(timeInterval_SendRoleMove);
                }
                vc3_PreTargetPoint = vc3_TargetPoint;
            }
        }
        //主角结束移动
        public void CloseSendRoleMove(Role role)
        {
            // Sends a final report whose target is the role's current position, then marks the
            // timer timed out so the next OpenSendRoleMove re-arms it; other roles and followers
            // are ignored.
            if (role == GameData.mainRole && role.FollowTarget == null)
            {
                //发送停止移动给服务器
                if (myTime_MainRoleMoveSend != null)
                {
                    vc3_TargetPoint = Globals.mainRole.transform.localPosition;
                    SendRoleMove();
                    myTime_MainRoleMoveSend.IsTimeOut = true;
                }
                vc3_PreTargetPoint = vc3_TargetPoint;
            }
        }
        //替换带 玩家主角有关字符
        public String ReplaceStrAboutMainRole(String str)
        {
            // Fills role placeholders: every '&' becomes the role's name, and one $1male|female1$
            // block picks its side by sex. For "a$1he|she1$b" sex 1 gives "aheb" and sex 2 gives
            // "asheb". Other sex values, or a block without '|', leave the text unchanged; input
            // rejected by Tools.isNull returns null.
            if (Tools.isNull(str))
            {
                return null;
            }
            //检查次字符串中有没有与玩家对话的字符
            if (str.IndexOf("&") != -1)
            {
                str = str.Replace("&", GameData.mainRole.Name);

            }
            //查看是否带匹配与角色性别有关的字符
            int indexOf_1s = str.IndexOf("$1");
            if (indexOf_1s != -1)
            {
                //查看有没有$1-1$样式
                int indexOf_1e = str.IndexOf("1$");
                if (indexOf_1e != -1)
                {
                    // strTemp1 is the block without its leading '$' and closing "1$", e.g.
                    // "1he|she"; the replace pattern rebuilds the whole block from it.
                    String strTemp1 = str.Substring(indexOf_1s + 1, indexOf_1e - (indexOf_1s + 1));
                    //检查中间是否是|，是|就可以转换，否则不转换
                    int indexOf_line = strTemp1.IndexOf("|");
                    if (indexOf_line != -1)
                    {
                        //1为男生，2为女生
                        byte sex = GameData.mainRole.Sex;
                        if (sex == 1)
                        {
                            // Male text runs from just after "$1" to the '|': in the example,
                            // start 3 and length 2 give "he". Female text runs from after the '|'
                            // to the closing "1$": start 6 and length 3 give "she".
                            String strTemp2 = str.Substring(indexOf_1s + 2, ((indexOf_1s + indexOf_line + 1) - (indexOf_1s + 2)));
                            str = str.Replace("$" + strTemp1 + "1$", strTemp2);
                        }
                        else if (sex == 2)
                        {
                            String strTemp2 = str.Substring(indexOf_1s + indexOf_line + 2, (indexOf_1e - (indexOf_1s + indexOf_line + 2)));
                            str = str.Replace("$" + strTemp1 + "1$", strTemp2);
                        }
                    }
                }
            }
            return str;
        }
        #region 3.0.0实时聊天（原生）版本更新添加
        //私聊消息，下发单条聊天信息
        public void callBack(int act, int result, String strData) { 
            //不需要处理
        }
        #endregion
        //联网结果回调
        public void callBack(int act, int result, String strData, string sendDebugInfo, System.Object objEx)
        {
            // Handles replies to the requests this class sends, keyed by act: result 0 runs the
            // success path, 1 a per-act refusal, 3 or 4 asks for a new login. Exceptions are
            // caught and printed only when Print.isPrint is on. With UI_Debug.isNoHttpNet, several
            // Send methods call this directly with result 0 and empty data.
            try
            {
                if (Sdk.Print.isPrint)
                {
                    Print.printString("Game HTTP联网结果返回，act=" + SysLog.GetActName(act, 1) + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData + ",objEx=" + objEx);
                }
                if (result == 0)
                {
                    if (act == 1551 ||//切换地图
                        act == 1554 ||//传送门切换地图
                        act == 20004 ||//Debug切换地图
                        act == 1769)//离开家族场景
                    {
                        // For map changes objEx is the entry number chosen by the sender; it is
                        // resolved to map, start point and rotation before EnterMap, and an
                        // unknown entry leaves the role where it is.
                        int inNum_In = (int)objEx;
                        //由入口编号获取地图编号
                        int index_In = Tools.getIndexByInt(MapData.inNumArr_In, inNum_In);
                        if (index_In >= 0)
                        {
                            int mapNum = MapData.mapNumArr_In[index_In];
                            Vector3 point = Vector3.zero;
                            point.x = MapData.pointArr_In[index_In][0];
                            point.y = MapData.pointArr_In[index_In][1];
                            point.z = MapData.pointArr_In[index_In][2];
                            GameData.mainRole.PosInit = point;
                            GameData.mainRole.RotationInit = MapData.rotationArr_In[index_In];
                            GameData.mainRole.MapNum = mapNum;
                            EnterMap(mapNum);
                        }
                    }
                    else if (act == 1651)
                    {
                        MyEvent myEvent = (MyEvent)objEx;
                        if (myEvent != null)
                        {
                            MyEventManager.GetInstance().StartEvent(myEvent, Globals.mainCamera);
                        }
                    }
                    else if (act == 1652)
                    {
                       isAllowAddRanEnemyDis = true;
                    }
                    else if (act == 306||act==20001)
                    {
                        
                        // Zero-point reply: result 1 resets daily data, result 0 with a time
                        // corrects the server clock. Either way the timer is set to the next
                        // midnight, today's 00:00 plus 86400000 ms minus now; at 15:00 that is
                        // 32400000 ms, passed as 32400 after dividing by 1000.
                        JSONObject json = JSON.Load(strData);
                        if (json != null)
                        {
                            long serverTime = 0;
                            int result1 = (int)json["result"];
                            if (result1 == 1)
                            {
                                //重置
                                GameData.ResetDataAtZeroPoint();
                            }else if(result1==0&&json["time"]!=null)
                            {
                                //修改时间
                                serverTime=(long)json["time"];
                                GameData.SetServerTime(serverTime);
                            }
                            //取当天距离24点的剩余时间毫秒,下一个0点一瞬间发送请求
                            serverTime = Sdk.Tools.GetTime_TodaySomeTime(GameData.GetServerDateTime(),0,0,0) + 86400000L - GameData.GetServerTime();
                            // Setting act 306 makes the next timeout send the normal reset even
                            // after a 20001 request.
                            GameData.myTime_ResetDataAtZeroPoint.Listener_TimeOut.Act = 306;
                            GameData.myTime_ResetDataAtZeroPoint.SetMyTime(serverTime/1000);
                        }
                    }
                    else if (act == 1558)
                    {
                        //解析数据
                        JSONObject json = JSON.Load(strData);
                        LoadOtherPlayer(json);
                    } else if (act == 1768) {
                        //进家族场景
                        EnterFamilyScene();
                    }
                    else if (act == 351)
                    {
                        
                        // objEx carries the modules passed to SendOpenFunction; module 803 starts
                        // the hang-up trial timer and module 801 sends the lineup update.
                        FunctionModule[] fms = (FunctionModule[])objEx;
                        for (int i = 0; i < fms.Length; i++)
                        {
                            if (fms[i].Number == 803)
                            {
                                GameData.mainRole.MyTime_BattleHangUp = new MyTimeManager.MyTime(GameData.mainRole.BattleHangUp_Time, new MainUI.MyGameListener(-10, "试用挂机倒计时", null), 0);
                                MyTimeManager.GetInstance().AddTime(GameData.mainRole.MyTime_BattleHangUp);
                                //检查战斗挂机的设置数据
                                BattleHangUpUI.SetHangUpSetJsOpenFunction();
                            }
                            else if (fms[i].Number == 801)
                            {
                                LineupUI.SendPetAtLineupByOpenFunction(2);
                            }
                        }
                    }
                    else if (act == 560) 
                    {
                        // 删除过期时装
                        if (GameData.mainRole.Equips[(int) Goods.CONTAINER_TYPE.CT_FASHION] != null
                                    && ((Equip_Fashion)GameData.mainRole.Equips[(int) Goods.CONTAINER_TYPE.CT_FASHION]).IsTimeOut()) {
                            // Expired fashion is dropped locally after the server accepted act
                            // 560; the loop reads the captured array while the bag field is
                            // replaced, so its indices stay valid.
                            GameData.mainRole.Equips[(int) Goods.CONTAINER_TYPE.CT_FASHION] = null;
                        }
                        if (GameData.mainRole._bagGoods != null) {
                            Goods[] goods = GameData.mainRole._bagGoods;
                            for (int i = 0; i < goods.Length; i++) {
                                if (goods[i].GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Fashion
                                        && ((Equip_Fashion)goods[i]).IsTimeOut()) {
                                    GameData.mainRole._bagGoods = Goods.RemoveOneFromArr(GameData.mainRole._bagGoods, goods[i]);
                                }
                            }
                        }
                    }
                }
                else if (result == 1)
                {
                    //失败时战斗
                    if (act == 1552 ||//随机怪物战斗_场景 
                        act == 1553 ||//剧情战斗_场景
                        act == 2867 ||//随机遇敌_副本
                        act == 2868 ||//剧情战斗_副本
                        act == 2351)//日常boss
                    {
                        // SendBattle sets isBattle before sending, so a refused battle request has
                        // to clear it again.
                        isBattle = false;
                    }
                    else if (act == 1651||
                        act == 1652)
                    {
                        //随机遇敌地图时设为true 
                        isAllowAddRanEnemyDis = true;
                    }
                    else if(!"请求频率过快".Equals(strData))
                    {
                        // Other refusals show the act name and server text, except the rate-limit
                        // reply, which stays silent.
                        UI_Alert.ShowAlert( SysLog.GetActName(act, 1) + strData,1);
                    }
                }else if(result == 3 || result == 4){
                    // Results 3 and 4 send the player back to login with the server's message.
                    GameSet.AlertReLogin(strData);
                }
            }
            catch (Exception e4)
            {
                if (Sdk.Print.isPrint)
                {
                    Sdk.Print.printException(e4);
                }
            }

        }
        //发送切换地图请求
        public void SendChangeMap(int outNum)
        {
            // Each request here starts with the same header: act as short, server time as long,
            // then the session id as UTF, empty when unset. The destination entry, looked up from
            // the exit number, rides along as objEx so callBack can place the role; an unknown
            // exit sends 0.
            short act = 1551;
            DataOutputStream dos = new DataOutputStream();
            dos.writeShort(act);
            dos.writeLong(GameData.GetServerTime());
            dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : String.Empty);
            dos.writeInt(outNum);
            //联网提示信息
            String sendDebugInfo = string.Format("发送换地图,出口编号={0}",outNum);
            if (Sdk.Print.isPrint)
            {
                Sdk.Print.printString("Game SendChangeMap=" + sendDebugInfo);
            }
            //当前objEx作为进地图后新角色的入口编号保存
            int inNum_In = 0;
            // outNumArr_Out and inNumArr_Out are parallel: exit 5 found at row 2 leads to entry
            // inNumArr_Out[2].
            int index = Tools.getIndexByInt(MapData.outNumArr_Out, outNum);
            if (index >= 0)
            {
                inNum_In = MapData.inNumArr_Out[index];
            }
            if (!UI_Debug.isNoHttpNet)
            {
                GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, inNum_In);
            }
            else
            {
                callBack(act, 0, String.Empty, sendDebugInfo, inNum_In);
            }
        }

        //发送npc传送门切换地图请求
        public void SendChangeMapByNpc(int num_NpcWarpPortal, int inNum)
        {
            // Portal travel sends both the portal number and the chosen entry; the entry returns
            // as objEx for placement.
            short act = 1554;
            DataOutputStream dos = new DataOutputStream();
            dos.writeShort(act);
            dos.writeLong(GameData.GetServerTime());
            dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : String.Empty);
            dos.writeInt(num_NpcWarpPortal);
            dos.writeInt(inNum);
            //联网提示信息
            String sendDebugInfo = string.Format("发送NPC传送换地图,传送编号={0},入口编号={1}",num_NpcWarpPortal,inNum);
            if (Sdk.Print.isPrint)
            {
                Sdk.Print.printString("Game SendChangeMapByNpc=" + sendDebugInfo);
            }
            if (!UI_Debug.isNoHttpNet)
            {
                GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, inNum);
            }
            else
            {
                callBack(act, 0, String.Empty, sendDebugInfo, inNum);
            }
        }

        //Debug切换到指定地图请求
        public void SendChangeMap_Debug(int mapNum)
        {
            short act = 20004;
            DataOutputStream dos = new DataOutputStream();
            dos.writeShort(act);
            dos.writeLong(GameData.GetServerTime());
            dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : String.Empty);
            dos.writeInt(mapNum);
            //联网提示信息
            String sendDebugInfo = string.Format("发送去指定城市,城市编号={0}", mapNum);
            if (Sdk.Print.isPrint)
            {
                Sdk.Print.printString("Game SendChangeMap_Debug=" + sendDebugInfo);
            }
            // The debug jump places the role at the map's default entry.
            int inNum_In = MapData.GetInNum_Init(mapNum);
            if (!UI_Debug.isNoHttpNet)
            {
                GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, inNum_In);
            }
            else
            {
                callBack(act, 0, String.Empty, sendDebugInfo, inNum_In);
            }
        }

        //发送触发事件
        public void SendEventDo(MyEvent myEvent)
        {
            if (myEvent != null)
            {
                // The event object rides along as objEx so callBack can start it once the server
                // agrees.
                short act = 1651;
                DataOutputStream dos = new DataOutputStream();
                dos.writeShort(act);
                dos.writeLong(GameData.GetServerTime());
                dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : String.Empty);
                dos.writeInt(myEvent.Id);
                //联网提示信息
                String sendDebugInfo = string.Format("发送触发事件{0}",myEvent.Id);
                if (Sdk.Print.isPrint)
                {
                    Sdk.Print.printString("Game SendEventDo=" + sendDebugInfo);
                }
                if (!UI_Debug.isNoHttpNet)
                {
                    GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, myEvent);
                }
                else
                {
                    callBack(act, 0, String.Empty, sendDebugInfo, myEvent);
                }
            }
        }

        //发送完成事件
        public void SendEventFinish(MyEvent myEvent)
        {
            if (myEvent != null)
            {
                // Whether this request succeeds or is refused, callBack turns
                // isAllowAddRanEnemyDis back on.
                short act = 1652;
                DataOutputStream dos = new DataOutputStream();
                dos.writeShort(act);
                dos.writeLong(GameData.GetServerTime());
                dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : String.Empty);
                //联网提示信息
                String sendDebugInfo = string.Format("发送完成事件{0}", myEvent.Id);
                if (Sdk.Print.isPrint)
                {
                    Sdk.Print.printString("Game SendEventFinish=" + sendDebugInfo);
                }
                if (!UI_Debug.isNoHttpNet)
                {
                    GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, myEvent);
                }
                else
                {
                    callBack(act, 0, String.Empty, sendDebugInfo, myEvent);
                }
            }
        }

        //发送战斗请求
        ///<param name="act">战斗通信命令</param>
        public void SendBattle(int act, int num)
        {
            // isBattle turns true before the reply so movement is blocked at once; acts 1552, 1553
            // and 2351 carry num, the others send only the header, and num returns as objEx.
            isBattle = true;
            DataOutputStream dos = new DataOutputStream();
            dos.writeShort(act);
            dos.writeLong(GameData.GetServerTime());
            dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : String.Empty);
            //联网提示信息
            String sendDebugInfo = String.Empty;
            if (act == 1552)
            {
                dos.writeInt(num);
                sendDebugInfo = "发送战斗_随机遇敌_场景,num=" + num;
            }
            else if (act == 1553)
            {
                dos.writeInt(num);
                sendDebugInfo = "发送战斗_剧情战斗_场景,num=" + num;
            }
            else if (act == 2867)
            {
                sendDebugInfo = "发送战斗_随机遇敌_副本";
            }
            else if (act == 2868)
            {
                sendDebugInfo = "发送战斗_剧情战斗_副本";
            }
            else if (act == 2351)
            {
                dos.writeInt(num);
                sendDebugInfo = "发送战斗_日常Boss,num=" + num;
            }
            else if (act == 1806)
            {
                sendDebugInfo = "发送战斗_祈福神兽";
            }
            if (Sdk.Print.isPrint)
            {
                Sdk.Print.printString("Game SendBattle=" + sendDebugInfo);
            }
            if (!UI_Debug.isNoHttpNet)
            {
                GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, num);
            }
            else
            {
                callBack(act, 0, String.Empty, sendDebugInfo, num);
            }
        }
        //发送功能开放请求
        public void SendOpenFunction(FunctionModule[] fms)
        {
            if (fms != null)
            {
                // Module numbers are sent comma-joined, so 801 and 803 give "801,803"; the array
                // returns as objEx for the act 351 success branch.
                short act = 351;
                DataOutputStream dos = new DataOutputStream();
                dos.writeShort(act);
                dos.writeLong(GameData.GetServerTime());
                dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : String.Empty);
                String str = String.Empty;
                for (int i = 0; i < fms.Length; i++)
                {
                    str += String.Empty+ fms[i].Number;
                    if (i != fms.Length - 1)
                    {
                        str += ",";
                    }
                }
                dos.writeUTF(str);
                //联网提示信息
                String sendDebugInfo = string.Format("发送开放功能{0}",str);
                if (Sdk.Print.isPrint)
                {
                    Sdk.Print.printString("Game SendOpenFunction=" + sendDebugInfo);
                }
                GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, fms,false);
            }
        }
        //发送恢复战斗
        private void SendRecoverBattle()
        {
            // Sent from the load-end callback on the first map load after login; callBack has no
            // act 1555 branch, so success is silent and a refusal shows the alert.
            short act = 1555;
            DataOutputStream dos = new DataOutputStream();
            dos.writeShort(act);
            dos.writeLong(GameData.GetServerTime());
            dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : String.Empty);

            String sendDebugInfo = "发送恢复战斗";
            if (Sdk.Print.isPrint)
            {
                Print.printString(TAG + sendDebugInfo);
            }
            GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, null);
        }
        /*人物移动*/
        private void SendRoleMove()
        {
            // Timer-driven move report, skipped while following or loading, or when the target has
            // not changed since the last report. OpenSendRoleMove runs before the skip, so unless
            // the role is following the timer is re-armed even when nothing is sent. Dungeons use
            // act 2872 instead of 1557.
            Boolean isSend = true;
            if (GameData.mainRole.FollowTarget != null || isLoading)
            {
                isSend = false;
            }
            //目标点没有变化就不发送
            if (Vector3.Distance(vc3_PreTargetPoint, vc3_TargetPoint) == 0)
            {
                isSend = false;
            }
            OpenSendRoleMove();
            if (!isSend)
            {
                return;
            }
            short act = 1557;
            //检查是否在副本中
            if (isInCopyMap)
            {
                act = 2872;
            }
            DataOutputStream dos = new DataOutputStream();
            dos.writeShort(act);
            dos.writeLong(GameData.GetServerTime());
            dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : String.Empty);
            Transform tsf = GameData.mainRole.Obj_Model.transform;
            List<object> json = JSON.MakeArray();
            // Payload is a JSON array of strings: facing y, position x, y, z, target x, y, z, then
            // the walk type as an integer string. Format 0.0## keeps one to three decimals:
            // 12.34567 becomes "12.346" and 5 becomes "5.0".
            json.Add(String.Format("{0:0.0##}", tsf.localRotation.eulerAngles.y));
            json.Add(String.Format("{0:0.0##}", tsf.localPosition.x));
            json.Add(String.Format("{0:0.0##}", tsf.localPosition.y));
            json.Add(String.Format("{0:0.0##}", tsf.localPosition.z));
            json.Add(String.Format("{0:0.0##}", vc3_TargetPoint.x));
            json.Add(String.Format("{0:0.0##}", vc3_TargetPoint.y));
            json.Add(String.Format("{0:0.0##}", vc3_TargetPoint.z));
            //移动类型
            json.Add(((int)walkType).ToString());
            String jsonStr = JSON.ToJson(json, false);
            dos.writeUTF(jsonStr);
            String sendDebugInfo = string.Format("发送人物移动{0}",jsonStr);
            if (Sdk.Print.isPrint)
            {
                Print.printError(TAG + sendDebugInfo);
            }
            GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, null, false);
            // Remembering the sent target lets the next tick skip an unchanged one.
            vc3_PreTargetPoint = vc3_TargetPoint;
        }
        //发送更新位置
        /// <param name="role">角色</param>
        public void SendUpdatePos(Role role)
        {
            
            // Position-only report with act 1559: facing y and position x, y, z in the same number
            // format. It is skipped without an HTTP sender, while loading, in a dungeon, during an
            // event, for other roles and while following.
            if (GameData.httpSender == null)
            {
                return;
            }
            //载入中、副本中、事件中、非主角或跟随状态时不发送
            if (isLoading ||GetInstance().isInCopyMap || MyEventManager.GetInstance().IsEventPlaying||role != GameData.mainRole ||role.FollowTarget != null)
                return;
            short act = 1559;
            DataOutputStream dos = new DataOutputStream();
            dos.writeShort(act);
            dos.writeLong(GameData.GetServerTime());
            dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : String.Empty);
            List<object> json = JSON.MakeArray();
            json.Add(String.Format("{0:0.0##}", GameData.mainRole.Obj_Model.transform.localRotation.eulerAngles.y));
            json.Add(String.Format("{0:0.0##}", GameData.mainRole.Obj_Model.transform.localPosition.x));
            json.Add(String.Format("{0:0.0##}", GameData.mainRole.Obj_Model.transform.localPosition.y));
            json.Add(String.Format("{0:0.0##}", GameData.mainRole.Obj_Model.transform.localPosition.z));
            String jsonStr = JSON.ToJson(json, false);
            dos.writeUTF(jsonStr);
            String sendDebugInfo = string.Format("发送更新所在位置{0}",jsonStr);
            if (Sdk.Print.isPrint)
            {
                Print.printString(TAG + sendDebugInfo);
            }
            GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, null, false);
        }
        //发送0点重置日常数据
        private void SendResetDataAtZeroPoint(int act)
        {

            // Header-only request; act 306 is the normal reset and 20001 the debug one, and
            // callBack handles both the same way.
            DataOutputStream dos = new DataOutputStream();
            dos.writeShort(act);
            dos.writeLong(GameData.GetServerTime());
            dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : String.Empty);
            //联网提示信息
            String sendDebugInfo =String.Empty;
            if (act == 306)
            {
                sendDebugInfo = "发送0点重置日常数据";
            }
                //带测试部分
            else if (act == 20001)
            {
                sendDebugInfo = "发送0点重置日常数据(Debug)";
            }
            if (Sdk.Print.isPrint)
            {
                Print.printString(TAG + sendDebugInfo);
            }
            GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, null, false);
        }
        //发送获取周围玩家
        private void SendGetOtherPlayer(MapData curMapData)
        {
            // Asks for players near the given map; the act 1558 reply feeds LoadOtherPlayer. A
            // null map sends nothing.
            if (curMapData == null)
            {
                return;
            }
            short act = 1558;
            DataOutputStream dos = new DataOutputStream();
            dos.writeShort(act);
            dos.writeLong(GameData.GetServerTime());
            dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : String.Empty);
            dos.writeInt(curMapData.Number);
            String sendDebugInfo = "发送获取周围玩家";
            if (Sdk.Print.isPrint)
            {
                Print.printString(TAG + sendDebugInfo);
            }
            GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, null);
        }
        //发送进入家族场景
        public void SendEnterFamilyScene()
        {
            // The scene switch happens in callBack's act 1768 branch, only after the server
            // accepts.
            short act = 1768;
            DataOutputStream dos = new DataOutputStream();
            dos.writeShort(act);
            dos.writeLong(GameData.GetServerTime());
            dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : String.Empty);
            //联网提示信息
            string sendDebugInfo = "发送进家族场景";
            if (Sdk.Print.isPrint)
            {
                Print.printString("Game SendEnterFamilyScene=" + sendDebugInfo);
            }
            GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, null);

        }
        //发送离开家族场景
        public void SendLeaveFamilyScene(int outNum)
        {
            // The exit number is not sent, but it is still mapped to its entry locally and
            // returned as objEx, so callBack's act 1769 branch places the role like a normal map
            // change.
            short act = 1769;
            DataOutputStream dos = new DataOutputStream();
            dos.writeShort(act);
            dos.writeLong(GameData.GetServerTime());
            dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : String.Empty);
            //联网提示信息
            string sendDebugInfo = "发送离开家族场景";
            if (Sdk.Print.isPrint)
            {
                Print.printString("Game SendLeaveFamilyScene=" + sendDebugInfo);
            }
            //当前objEx作为进地图后新角色的入口编号保存
            int inNum_In = 0;
            int index = Tools.getIndexByInt(MapData.outNumArr_Out, outNum);
            if (index >= 0)
            {
                inNum_In = MapData.inNumArr_Out[index];
            }
            GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, inNum_In);
        }

        //发送删除所有过期的时装
        public void SendAllOutTimeFashionEquip()
        {

            // Header-only; local removal of expired fashion waits for the act 560 success reply.
            short act = 560;
            DataOutputStream dos = new DataOutputStream();
            dos.writeShort(act);
            dos.writeLong(GameData.GetServerTime());
            dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : String.Empty);
            //联网提示信息
            string sendDebugInfo = "删除所有过期时装";
            GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, null);
        }

#endregion

        //推送消息监听
        public class MyPushListener : PushListener
        {
            /// <summary>
            /// Stateless handler for server pushes about nearby players, teams and battle state; it
            /// reaches the game through Game.GetInstance and Game.self.
            /// </summary>
            public MyPushListener() { }

            /// <summary>
            /// Returns true when the act has a branch here, false for any other act or when
            /// handling throws; exceptions are printed only when Print.isPrint is on.
            /// </summary>
            public override Boolean PushResultDo(ref PushResult pushResult)
            {
                try
                {
                    #region 更新附近玩家移动
                    if (pushResult.act == 1051)
                    {
                        JSONObject json = JSON.Load(pushResult.strData);

                        // Move push: json[4..6] is the target, json[7] the walk type and json[8]
                        // the player id. Type 1 routes through the nav graph, types 2 and 3 walk
                        // straight there; unknown players are only logged.
                        int id = (int)json[8];
                        Role role = GameData.GetOtherPlayer(id);
                        if (role != null)
                        {
                            float x = Tools.str2float((string)json[4]);
                            float y = Tools.str2float((string)json[5]);
                            float z = Tools.str2float((string)json[6]);
                            //按后台提供数据更新位置
                            Vector3 vc3 = new Vector3(x, y, z);
                            int walkType = Tools.str2int((String)json[7]);
                            if (walkType == 1)
                            {
                                //1为目标点 
                                Game.GetInstance().Gps(role, vc3);
                            }
                            else if (walkType == 2 || walkType == 3)
                            {//2为朝向点3 手持摇杆
                                role.SetWalkToPoint(vc3);
                                role.SetStateMove(MySprite.MOVE_STATE.STATE_RUN, false);
                            }


                        }
                        else
                        {
                            if (Sdk.Print.isPrint)
                            {
                                Print.printWarning(TAG + SysLog.GetActName(pushResult.act, 2) + "，id=" + id + "在周围玩家中未找到");
                            }
                        }
                        return true;
                    }
#endregion
                    else if (pushResult.act == 1052)
                    {
                        
                        //在副本或宠物家园中不加载
                        if (Game.GetInstance().isInCopyMap||Game.GetInstance().isInPetHome)
                        {
                            return true;
                        }
                        // 附近玩家进入视线
                        JSONObject json = JSON.Load(pushResult.strData);
                        // Enter-sight push, ignored in dungeons and the pet home. One entry is a
                        // single player, created when unknown and placed from its data; several
                        // entries form a team whose first entry leads.
                        if (json.Count == 1)
                        {
                            JSONObject json_j_in = json[0];
                            int id = (int)json_j_in[0];
                            // In the single-player case the main role's own id is ignored.
                            if (id != GameData.mainRole.Id)
                            {
                                Role role = GameData.GetOtherPlayer(id);
                                if (role == null)
                                {
                                    String name = (String)json_j_in[1];
                                    int modelNum = (int)json_j_in[2];
                                    role = new Role(modelNum, false, null);
                                    role.Id = id;
                                    role.Name = name;
                                    role.LoadModel(false, null);
                                    GameData.AddRoleToOtherRole(role);
                                }
                                if (role != null)
                                {
                                    float roleRotation = Tools.str2float((string)json_j_in[3]);
                                    float x = Tools.str2float((string)json_j_in[4]);
                                    float y = Tools.str2float((string)json_j_in[5]);
                                    float z = Tools.str2float((string)json_j_in[6]);
                                    role.Obj_Model.transform.localPosition = new Vector3(x, y, z);
                                    role.Obj_Model.transform.localRotation = Quaternion.Euler(new Vector3(0, roleRotation, 0));
                                    //事件播放中隐藏
                                    if (MyEventManager.GetInstance().IsEventPlaying)
                                    {
                                        // Players arriving during an event are created but hidden.
                                        role.Obj_Model.SetActive(false);
                                    }
                                }
                            }
                        }
                        else if (json.Count > 1)
                        {
                            List<Role> listRole = new List<Role>();
                            for (int i = 0; i < json.Count; i++)
                            {
                                JSONObject json_j_in = json[i];
                                if (json_j_in == null)
                                {
                                    continue;
                                }
                                int id = (int)json_j_in[0];
                                Role role = GameData.GetOtherPlayer(id);
                                if (role == null)
                                {
                                    String name = (String)json_j_in[1];
                                    int modelNum = (int)json_j_in[2];
                                    role = new Role(modelNum, false, null);
                                    role.Id = id;
                                    role.Name = name;
                                    role.LoadModel(false, null);
                                }
                                //初始化静态位置
                                if (i == 0)
                                {
                                    // Only the first member is placed from the pushed data; later
                                    // members are put behind the one before them once the team is
                                    // linked below.
                                    float roleRotation = Tools.str2float((string)json_j_in[3]);
                                    float x = Tools.str2float((string)json_j_in[4]);
                                    float y = Tools.str2float((string)json_j_in[5]);
                                    float z = Tools.str2float((string)json_j_in[6]);
                                    role.Obj_Model.transform.localPosition = new Vector3(x, y, z);
                                    role.Obj_Model.transform.localRotation = Quaternion.Euler(new Vector3(0, roleRotation, 0));
                                }
                                listRole.Add(role);
                                GameData.AddRoleToOtherRole(role);
                                //事件播放中隐藏
                                if (MyEventManager.GetInstance().IsEventPlaying)
                                {
                                    role.Obj_Model.SetActive(false);
                                }
                            }
                            if (listRole.Count > 0)
                            {
                                // Team header as in LoadOtherPlayer: [id, name, Number, Lv, count]
                                // from the first member, who leads, and each later member follows
                                // the previous one.
                                List<object> teamData = JSON.MakeArray();
                                teamData.Add(listRole[0].Id);
                                teamData.Add(listRole[0].Name);
                                teamData.Add(listRole[0].Number);
                                teamData.Add(listRole[0].Lv);
                                teamData.Add(listRole.Count);
                                Team team = new Team(JSON.MakeVariant(teamData));
                                team.TeamMembers = listRole;
                                for (int i = 0; i < listRole.Count; i++)
                                {
                                    listRole[i].SelfTeam = team;
                                    if (i == 0)
                                    {
                                        listRole[i].FollowTarget = null;
                                    }
                                    else
                                    {
                                        listRole[i].FollowTarget = listRole[i - 1];
                                        //初始化静态位置
                                        listRole[i].Obj_Model.transform.localPosition = Team.GetPlacePoint(listRole[i].FollowTarget.Obj_Model);
                                        listRole[i].Obj_Model.transform.localRotation = listRole[i].FollowTarget.Obj_Model.transform.localRotation;
                                    }
                                }
                                GameData.AddTeamToOtherTeam(team);
                            }
                        }
                        return true;
                    }
                    else if (pushResult.act == 1053)
                    {
                        //附近玩家离开视线
                        int id = Tools.str2int(pushResult.strData);
                        //主角除外
                        if (id != GameData.mainRole.Id)
                        {
                            // Leave-sight push: a departing leader takes every team member and the
                            // team record with it; anyone else is removed alone.
                            Role role = GameData.GetOtherPlayer(id);
                            if (role != null)
                            {
                                if (role.SelfTeam != null && role.SelfIsLeader())
                                {
                                    for (int i = 0; i < role.SelfTeam.TeamMembers.Count;i++ )
                                    {
                                        Role teamMember=role.SelfTeam.TeamMembers[i];
                                        GameData.DestroyOtherRole(teamMember);
                                    }
                                    GameData.DestroyOtherTeam(role.SelfTeam);
                                }
                                else
                                {
                                    GameData.DestroyOtherRole(role);
                                }
                            }
                            else
                            {
                                if (Sdk.Print.isPrint)
                                {
                                    Print.printWarning(TAG + SysLog.GetActName(pushResult.act, 2) + "，id=" + id + "在周围玩家中未找到");
                                }
                            }

                        }
                        return true;
                    }
                    #region 玩家和队伍常规操作相关
                    else if (pushResult.act == 1054)
                    {
                        // Join push data is "playerId,leaderId": "12,7" adds player 12 to leader
                        // 7's team and removes 12 from the open team UI page.
                        int[] ids = Tools.splitStrToIntArr(pushResult.strData, ",", false);
                        int playerId = ids[0];
                        Role player = GameData.GetOtherPlayer(playerId);
                        //检查玩家是否在周围玩家中
                        if (player != null)
                        {
                            int leaderId = ids[1];
                            Role leader = GameData.GetOtherPlayer(leaderId);
                            //检查队伍是否存在
                            if (leader != null)
                            {
                                leader.SelfTeam.AddTeamMember(player);
                                if (null != TeamUI.GetInstance())
                                {
                                    TeamUI.GetInstance().DelRole_CurPage(player);
                                }
                            }
                            else
                            {
                                if (Sdk.Print.isPrint)
                                {
                                    Print.printWarning(TAG + SysLog.GetActName(pushResult.act, 2) + "，leaderId=" + leaderId + "在周围玩家中未找到");
                                }
                            }
                        }
                        else
                        {
                            if (Sdk.Print.isPrint)
                            {
                                Print.printWarning(TAG + SysLog.GetActName(pushResult.act, 2) + "，playerId=" + playerId + "在周围玩家中未找到");
                            }
                        }
                        return true;
                    }
                    else if (pushResult.act == 1055)
                    {
                        //离开队伍
                        int id = Tools.str2int(pushResult.strData);
                        // Leave-team push: the player leaves whatever team it belongs to.
                        Role role = GameData.GetOtherPlayer(id);
                        if (role != null)
                        {
                            role.SelfTeam.LeaveTeam(role);
                        }
                        else
                        {
                            if (Sdk.Print.isPrint)
                            {
                                Print.printWarning(TAG + SysLog.GetActName(pushResult.act, 2) + "，id=" + id + "在周围玩家中未找到");
                            }
                        }
                        return true;
                    }
                    else if (pushResult.act == 1056)
                    {
                        int id = Tools.str2int(pushResult.strData);
                        // Create-team push: the player becomes leader of a new one-member team
                        // registered with the nearby teams.
                        Role role = GameData.GetOtherPlayer(id);
                        if (role != null)
                        {
                            List<object> teamData = JSON.MakeArray();
                            teamData.Add(role.Id);
                            teamData.Add(role.Name);
                            teamData.Add(role.Number);
                            teamData.Add(role.Lv);
                            teamData.Add(1);
                            Team team = new Team(JSON.MakeVariant(teamData));
                            team.TeamMembers = new List<Role>();
                            team.TeamMembers.Add(role);
                            role.SelfTeam = team;
                            role.FollowTarget = null;
                            GameData.AddTeamToOtherTeam(team);
                        }
                        else
                        {
                            if (Sdk.Print.isPrint)
                            {
                                Print.printWarning(TAG + SysLog.GetActName(pushResult.act, 2) + "，id=" + id + "在周围玩家中未找到");
                            }
                        }
                        return true;
                    }
                    else if (pushResult.act == 1057)
                    {
                        //解散队伍
                        int id = Tools.str2int(pushResult.strData);
                        // Dismiss push: the team leaves the team UI page and the nearby-team list
                        // before DismissTeam runs.
                        Role role = GameData.GetOtherPlayer(id);
                        if (role != null)
                        {
                            if (null != TeamUI.GetInstance())
                            {
                                TeamUI.GetInstance().DelTeam_CurPage(role.SelfTeam);
                            }
                            GameData.DestroyOtherTeam(role.SelfTeam);
                            role.SelfTeam.DismissTeam();
                        }
                        else
                        {
                            if (Sdk.Print.isPrint)
                            {
                                Print.printWarning(TAG + SysLog.GetActName(pushResult.act, 2) + "，id=" + id + "在周围玩家中未找到");
                            }
                        }
                        return true;
                    }
                    else if (pushResult.act == 1058)
                    {
                        //转换队长
                        //memberId为当前队员
                        int[] ids = Tools.splitStrToIntArr(pushResult.strData, ",", false);
                        // Leader-change push data is "memberId,playerId": both must be nearby, and
                        // playerId's team hands leadership to memberId.
                        int memberId = ids[0];
                        Role member = GameData.GetOtherPlayer(memberId);
                        if (member != null)
                        {
                            int playerId = ids[1];
                            Role player = GameData.GetOtherPlayer(playerId);
                            if (player != null)
                            {
                                //队伍转让队长
                                player.SelfTeam.TurnOverLeader(memberId);
                            }
                            else
                            {
                                if (Sdk.Print.isPrint)
                                {
                                    Print.printWarning(TAG + SysLog.GetActName(pushResult.act, 2) + "，playerId=" + playerId + "在周围玩家中未找到");
                                }
                            }
                        }
                        else
                        {
                            if (Sdk.Print.isPrint)
                            {
                                Print.printWarning(TAG + SysLog.GetActName(pushResult.act, 2) + "，memberId=" + memberId + "在周围玩家中未找到");
                            }
                        }
                        return true;
                    }
                    #endregion
                    #region 战斗状态
                    else if (pushResult.act == 463)
                    {
                        //战斗开始
                        Game.self.isBattle = true;
                        // The flag set just above blocks movement through IsAllowMove until the
                        // act 464 push clears it.
                        return true;
                    }
                    else if (pushResult.act == 464)
                    {
                        //战斗结束
                        Game.self.isBattle = false;

                        return true;
                    }
                    #endregion
                    else if (pushResult.act == 1059)
                    {
                        if (Game.GetInstance().isInCopyMap || Game.GetInstance().isInPetHome)
                        {
                            return true;
                        }
                        // 附近玩家进入视线
                        JSONObject json = JSON.Load(pushResult.strData);
                        // Like the single-player case of act 1052, but LoadModel gets true instead
                        // of false and the appear effect plays unless an event is running, in
                        // which case the player is hidden.
                        if (json.Count == 1)
                        {
                            JSONObject json_j_in = json[0];
                            int id = (int)json_j_in[0];
                            if (id != GameData.mainRole.Id)
                            {
                                Role role = GameData.GetOtherPlayer(id);
                                if (role == null)
                                {
                                    String name = (String)json_j_in[1];
                                    int modelNum = (int)json_j_in[2];
                                    role = new Role(modelNum, false, null);
                                    role.Id = id;
                                    role.Name = name;
                                    role.LoadModel(true, null);
                                    GameData.AddRoleToOtherRole(role);
                                }
                                if (role != null)
                                {
                                    float roleRotation = Tools.str2float((string)json_j_in[3]);
                                    float x = Tools.str2float((string)json_j_in[4]);
                                    float y = Tools.str2float((string)json_j_in[5]);
                                    float z = Tools.str2float((string)json_j_in[6]);
                                    role.Obj_Model.transform.localPosition = new Vector3(x, y, z);
                                    role.Obj_Model.transform.localRotation = Quaternion.Euler(new Vector3(0, roleRotation, 0));
                                    //播放出现效果，事件中则隐藏
                                    if (!MyEventManager.GetInstance().IsEventPlaying)
                                    {
                                        role.SetEffect_LoginOrOut_Scene(1);
                                    }
                                    else
                                    {
                                        role.Obj_Model.SetActive(false);
                                    }
                                }
                            }
                        }
                        return true;
                    }
                    else if (pushResult.act == 1060)
                    {
                        //附近玩家离开视线
                        int id = Tools.str2int(pushResult.strData);
                        //主角除外
                        if (id != GameData.mainRole.Id)
                        {
                            // Leave push with effect: outside events the role plays its leave
                            // effect, during an event it is destroyed at once.
                            Role role = GameData.GetOtherPlayer(id);
                            if (role != null)
                            {
                                //播放消失效果，事件中则直接删除
                                if (!MyEventManager.GetInstance().IsEventPlaying)
                                {
                                    role.SetEffect_LoginOrOut_Scene(2);
                                }
                                else
                                {
                                    GameData.DestroyOtherRole(role);
                                }
                            }
                            else
                            {
                                if (Sdk.Print.isPrint)
                                {
                                    Print.printWarning(TAG + SysLog.GetActName(pushResult.act, 2) + "，id=" + id + "在周围玩家中未找到");
                                }
                            }

                        }
                        return true;
                    }
                }
                catch (Exception e4)
                {
                    if (Sdk.Print.isPrint)
                    {
                        Print.printException(e4);
                    }
                }
                // Reached only when the act matched no branch or an exception was caught.
                return false;
            }
        }

        /// <summary>
        /// Search node for FindPathToOtherMap: type 1 arrives through an exit with outNum set, type
        /// 2 through a portal NPC with num_NpcWarpPortal and npcNum set; preMap links back toward
        /// the start node, which has none.
        /// </summary>
        public class MapPoint
        {
            public int type;
            public int mapNum;
            public int outNum;
            public int num_NpcWarpPortal;
            public int npcNum;
            public MapPoint preMap;

        }
    }
}
