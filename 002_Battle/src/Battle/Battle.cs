/*
 * Runs a turn-based battle scene through one MonoBehaviour. It reads the fixed data tables and the
 * team data, builds the selection markers, the cameras and the battlefield, and then moves through
 * the phases kept in the static `state` byte. Update does the per-frame work for the current
 * phase: the opening camera sweep, the command countdown, playing back fight results, and the
 * end-of-battle and result screens. setState does the one-time entry work for a phase and often
 * chains straight into another. Clicks become commands sent with Net.sendAct. Server or replay
 * JSON is parsed in fight() into Command and BattleResult objects that each BattleRole executes,
 * and the nested AddExpObj animates experience bars on the win panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Blade;
using Sdk;
using SdkData;
using TinyJSON;
using Games;

//战斗对象类


namespace Battle
{
    /// <summary>
    /// Only one instance is reachable at a time: Awake stores it in `self` and OnDestroy clears it.
    /// Many fields are static, so they keep their values from one battle to the next unless they
    /// are reset explicitly, as battleReplay and OnDestroy do for some of them.
    /// </summary>
    public class Battle: MonoBehaviour
    {
		//战斗状态
		public static Byte STATE_LOAD = 1;
		/// <summary>
		/// These phase codes are compared with the static `state`. setState(int) casts its argument
		/// to Byte, so only values up to 255 can be stored.
		/// </summary>
		public static Byte STATE_VIEW_ENEMY = 2;				//观察敌人状态
		public static Byte STATE_VIEW_FIELD = 3;				//观察战场状态
		public static Byte STATE_COMMAND_NEWTURN = 4;			//新回合状态
		public static Byte STATE_COMMAND_MENU = 5;				//选择指令菜单状态
		public static Byte STATE_COMMAND_SELECT_ATK_TARGET = 6;	//选择指令菜单-普通攻击
		public static Byte STATE_COMMAND_SELECT_SKILL = 7;		//选择指令菜单-技能
		public static Byte STATE_COMMAND_SELECT_SKILL_TARGET = 8;//选择指令菜单-技能-选择目标
		public static Byte STATE_COMMAND_SELECT_ITEM = 9;		//选择指令菜单-道具
		public static Byte STATE_COMMAND_SELECT_ITEM_TARGET = 10;//选择指令菜单-道具-选择目标
		public static Byte STATE_OTHER_COMMAND = 11;			//其他人在下指令的状态
		public static Byte STATE_BUFF = 12;						//角色执行buff
		public static Byte STATE_BUFF_WAIT = 13;				//角色执行buff等待回放
		public static Byte STATE_BATTLE = 14;					//战斗状态
		public static Byte STATE_TURN_END_WAIT = 15;			//回合结束，包括战斗结束，等待服务端返回战斗数据
		public static Byte STATE_BATTLE_END = 16;				//战斗结束动画
		public static Byte STATE_BATTLE_END_RESULT = 17;		//战斗结束结算界面
		
		/// <summary>
		/// This is the point the overview camera looks at (setCameraMovePath end target, viewField
		/// target) and the pivot it orbits in STATE_BATTLE_END. It stays at the origin unless set
		/// from outside.
		/// </summary>
		public Vector3 battleCenter = new Vector3(0, 0, 0);
		/// <summary>
		/// Static, so code holding no instance can read it. viewEnemy, viewField and
		/// startBattleTurn assign it directly, which skips the entry work that setState does.
		/// </summary>
		public static Byte state;

		/// <summary>
		/// The camera mode codes are 1 for 2D and 0 for 3D. The current mode lives in the static
		/// cameraMode, so a player's choice carries over to the next battle.
		/// </summary>
		public static Byte MODE_2D = 1;
        public static Byte MODE_3D = 0;

        /// <summary>
        /// setChatMsg sets this and OnTalkDone clears it. If a chat is still pending when nextTurn
        /// runs, auto battle is switched off.
        /// </summary>
        private bool haveChat;
		/// <summary>
		/// The instance returned by getInstance. It is null before Awake and after OnDestroy.
		/// </summary>
		private static Battle self;
		/// <summary>
		/// This must be set before the component is added, because Awake uses it at once to add the
		/// shadow manager and to find the UI root.
		/// </summary>
		public static GameObject battleRoot;
		/// <summary>
		/// load creates this as a parent for all the ground markers, so they share one transform
		/// under battleRoot.
		/// </summary>
		public GameObject battleSelectRoot;

		/// <summary>
		/// The battlefield scene object that load instantiates. It stays null when battlefield.txt
		/// has no row for fieldId.
		/// </summary>
		private GameObject battleField;
		/// <summary>
		/// Found by name in Awake and handed to UIStore, which caches the child widgets the battle
		/// updates.
		/// </summary>
		public GameObject battleUIRoot;
		/// <summary>
		/// Points at battleCamera3D or battleCamera2D. Input raycasts use it, while the scripted
		/// camera motion always moves battleCamera3D.
		/// </summary>
		public GameObject currBattleCamera;
		public GameObject battleCamera3D;
		public GameObject battleCamera2D;

		//战斗视角属性
		public Vector3 viewFieldCamEnd = new Vector3(13, 9, -5.013294f);//开始战斗时，指向战场中心的摄像机的位置
		/// <summary>
		/// Guards the one-time boss search in viewEnemy. load resets it to false.
		/// </summary>
		private bool viewEnemyReady = false;
		private float viewEnemyStart = 0;
		private float viewEnemyEnd = 0;
		private float viewEnemyCurrent = 0;
		/// <summary>
		/// viewEnemy uses this to pick between the boss orbit and the plain field entry. load
		/// overwrites it with ENTER_VIEW_TYPE_FIELD.
		/// </summary>
		private Byte enterViewType = 3;
		/// <summary>
		/// The first viewField call captures its start pose while this is false and then sets it
		/// true.
		/// </summary>
		private bool viewFieldReady = false;
		private Vector3 viewFieldCamStart = new Vector3();
		private Vector3 viewFieldTargetStart = new Vector3();
		private Vector3 viewFieldTargetEnd = new Vector3();
		/// <summary>
		/// When false, Update and checkAllowNextFight print state and acting-role diagnostics every
		/// frame.
		/// </summary>
		public bool showBackground = true;
		/// <summary>
		/// Amount taken off rotateSpeed per frame in rotateCamera until it reaches zero.
		/// </summary>
		private float damp = 0.005f;
		/// <summary>
		/// The viewField interpolation factor, from 0 up to just past 1. Vector3.Lerp clamps values
		/// above 1 to the end point.
		/// </summary>
		private float lerpStep;

		private int battleRoleIndex;

		/// <summary>
		/// Slow-motion window set by startSlow. isInSlowTime clears the flag once slowTime seconds
		/// have passed since slowStartTime.
		/// </summary>
		private bool inSlowTime = false;
		private float slowTime = 0;
		private float slowStartTime = 0;
		private float slowSpeed = 0;

		private float cameraHeight;
		private float cameraAngle;
		private Quaternion cameraRotation;
		private float cameraDistance;

		public static int fieldId;
		/// <summary>
		/// Rows parsed from Data/battlefield.txt. Column 0 is compared with fieldId, and column 1
		/// is the resource path that load instantiates.
		/// </summary>
		private string[][] battleFieldData;

		/// <summary>
		/// Compared with Const.BATTLE_TYPE_* values and with the literals 2 and 3.
		/// checkButtonAvailable and showBattleResultUI branch on it.
		/// </summary>
		public static int battleType = 0;
		/// <summary>
		/// Selects tutorial behaviour together with battleType. The value 9999 also turns on
		/// forceInteractive replays. OnDestroy resets it to 0.
		/// </summary>
		public static int storyNum = 0;

		/// <summary>
		/// When true, entering STATE_COMMAND_MENU in a live battle calls commandAuto straight away
		/// instead of showing the menu.
		/// </summary>
		public bool autoBattle;
		/// <summary>
		/// Uses realtimeSinceStartup, so slow motion and other Time.timeScale changes do not
		/// stretch the command countdown.
		/// </summary>
		private float cmdStartTime;
		private float buffExecStartTime;
		/// <summary>
		/// Seconds a replay stays in STATE_BUFF_WAIT before Update moves on to STATE_BATTLE.
		/// </summary>
		private float buffExecPeriodTime = 1;
		/// <summary>
		/// Horizontal drag speed. OnTouchMove sets it, rotateCamera applies it and lets it decay,
		/// and a new press in STATE_BATTLE or a new menu sets it to zero.
		/// </summary>
		public float rotateSpeed;

		/// <summary>
		/// Camera position path for moveCamera. Vector3.zero in either endpoint means no move is
		/// running, so a path that really starts or ends at the origin is never played.
		/// </summary>
		private Vector3 cameraStartPos;
		private Vector3 cameraEndPos;
		private Vector3 cameraTargetStartPos;
		private Vector3 cameraTargetEndPos;
		/// <summary>
		/// The point the battle camera keeps looking at. Rotation, pitch and most camera paths are
		/// computed relative to it.
		/// </summary>
		public Vector3 currCameraPos;
		public Vector3 currCameraTargetPos;
		/// <summary>
		/// Progress of the position and target paths. Each grows by CAMERA_MOVE_SPEED_BATTLE per
		/// second, and the path stops once it reaches 1.
		/// </summary>
		private float moveCameraPercent;
		private float moveCameraTargetPercent;

		/// <summary>
		/// True between press and release. checkTouch uses it to send drag deltas to OnTouchMove.
		/// </summary>
		private bool mousePressed;
        private bool touchPressed;
        /// <summary>
        /// The scene camera and shadow manager in use before the battle. Awake saves them and
        /// OnDestroy puts them back into Globals.
        /// </summary>
        public Camera sceneCamera;
        public MGRShadow sceneMgrShadow;

		/// <summary>
		/// The role whose command is being entered, and the command being filled in. OnTouchClick
		/// needs both to be non-null before it sends anything.
		/// </summary>
		public BattleRole currCommandRole;	
		public Command currCommand;

		/// <summary>
		/// Auto-close delays in seconds for the result screens. The escape and lose panels use the
		/// short one; the win, PvP and replay panels use the long one.
		/// </summary>
		private int shortWaitCloseSecond = 3;
        private int longWaitCloseSecond = 6;

		/// <summary>
		/// Whole-team and row markers. load creates them and hides them, and commandAuto hides them
		/// again.
		/// </summary>
		public GameObject bigRedSelectRect;
        public GameObject bigGreenSelectRect;
		public GameObject frontRedLineSelectRect;
        public GameObject backRedLineSelectRect;
		/// <summary>
		/// The parent GameObject for battle sounds and music, created in load under battleRoot.
		/// </summary>
		public GameObject soundObj;
		
		/// <summary>
		/// STATE_BATTLE_END starts here. In 3D mode Update orbits the camera until winAroundTime (2
		/// seconds) has passed.
		/// </summary>
		private float winStartTime;
		private float winAroundTime = 2f;

		/// <summary>
		/// Seconds before quit() runs once closeStartTime is set. Both the result code and
		/// AddExpObj overwrite it.
		/// </summary>
		private int closeWaitSecond = 5;
      
		/// <summary>
		/// Talk box component fetched lazily by startChat from UIStore.chatAnchor.
		/// </summary>
		public CMBattleTalk battleTalk;
		/// <summary>
		/// Static replay inputs that battleReplay fills: the replay flag, one JSON string per turn,
		/// and the ids of the winning roles.
		/// </summary>
		public static bool isReplay;
		public static string[] turnDataArr;
		public static int[] winIds;
		/// <summary>
		/// Index into turnDataArr for the turn being replayed. turnEnd moves it forward.
		/// </summary>
		public int turnIndex = 0;

        private AudioSource addExpAudio;

        /// <summary>
        /// Asks for the camera to be brought back to the overview when some states are entered.
        /// setCameraMovePath clears it.
        /// </summary>
        public bool needRecoverCamera;
        /// <summary>
        /// Reward data for the result screen, stored by setClientResultData. When it is null the
        /// win panel shows only the countdown.
        /// </summary>
        private TinyJSON.JSONObject clientResultData;

		/// <summary>
		/// Only while this is true does timeCounter count down. initTimeCounter turns it on, and
		/// the non-command states turn it off.
		/// </summary>
		public bool allowTimeCounter;
        /// <summary>
        /// Static. Awake reads it to show or hide the replay exit button, and OnDestroy resets it
        /// to false.
        /// </summary>
        public static bool allowImmediateExit;
        /// <summary>
        /// Lets a replay stop for player input. Only battleReplay sets it, and only when storyNum
        /// is 9999.
        /// </summary>
        public bool forceInteractive;
        /// <summary>
        /// Whether the friendly team has several players. When true, every result screen also
        /// starts the game-level exit timer.
        /// </summary>
        private bool haveMultiPlayer;

        /// <summary>
        /// Static turn number shown on the turn label. checkAllowNextFight increments it, and
        /// battleReplay resets it.
        /// </summary>
        public static int turnCount = 1;

        /// <summary>
        /// When set, onCameraMoveEnd shows the hint hand at showHandTargetPos once the camera path
        /// finishes, and then clears this flag.
        /// </summary>
        public bool toShowHandAfterCameraMove;

        public Vector3 showHandTargetPos;

        /// <summary>
        /// Static flag for the catch tutorial. On turn 1 it points the hint hand at the item
        /// button. OnDestroy resets it.
        /// </summary>
        public static bool isCatchTeach = false;

        /// <summary>
        /// The first soldier flagged isBoss. Once it is found, viewField blends the look target
        /// from the boss to battleCenter instead of snapping.
        /// </summary>
        private BattleRole viewBoss;
        private int batchCount;
        /// <summary>
        /// The JSON passed to battleEnd. STATE_BATTLE_END reads its win flag, and
        /// showBattleResultUI renders it.
        /// </summary>
        private TinyJSON.JSONObject battleResultData;
        private bool rotateCameraOnResult;
        /// <summary>
        /// A copy of the controlled role's model placed on the win panel. Update plays its
        /// BattleWait animation while the result screen shows.
        /// </summary>
        private GameObject uiRole;
        private UISprite energySprite;
        private UILabel energyTxt;
        /// <summary>
        /// Energy bar animation values. doReduceEnergy moves energyStart down to energyEnd at
        /// reduceEnergySpeed per second.
        /// </summary>
        private float energyStart;
        private float energyEnd;
        private int energyStartNum;
        private int energyEndNum;
        private int energyMaxNum;
        private float reduceEnergySpeed;
        /// <summary>
        /// AddExpObj rows created by showBattleResultUI. doAddExp updates each of them every frame.
        /// </summary>
        private ArrayList addExpList;
        /// <summary>
        /// The countdown label of whichever result panel is showing. Update rewrites its text each
        /// frame.
        /// </summary>
        private UILabel closeLabel;
        /// <summary>
        /// Zero means no auto-close countdown is running. Any other value is the Time.time when the
        /// countdown started.
        /// </summary>
        private float closeStartTime;
		/************************************************
		 * 
		 * 基本方法
		 * 
		*************************************************/
		public static Battle getInstance()
		{
			// Returns null outside the Awake-to-OnDestroy lifetime, so callers running at other
			// times must check for null.
			return self;
		}

		public static void quit()
		{
			// Destroying the root also destroys this component, so OnDestroy does the cleanup.
			Destroy(battleRoot);
		}
		
		/// <summary>
		/// Puts back the pre-battle camera and shadow globals, resets the static flags, clears
		/// every battle cache and singleton, and unregisters input. Then it tells Game that the
		/// battle has exited.
		/// </summary>
		private void OnDestroy()
		{ 
			closeVoicePanel();
            allowImmediateExit = false;
            isCatchTeach = false;

            // Here self is this same component. Its saved sceneCamera replaces the battle camera
            // that load wrote into Globals.mainCamera.
            Globals.mainCamera = self.sceneCamera;

            Globals.mgrShadow = self.sceneMgrShadow;
			
			// storyNum and battleRoot are static, so they are reset here so the next battle starts
			// clean.
			storyNum = 0;
			battleRoot = null;
			UIStore.clear();
			UIMenu.clear();
			UISkill.clear();
			BattleRoleLib.clear();
			EffectLib.clear();
            // Unregisters only if Awake got far enough to create the listener.
            if (myTouchListener != null)
            {
                Sdk.TouchCenter.unRegisterListener(myTouchListener);
            }
			BattleData.clear();
			MGRBattleNames.getInstance().clear();
			BloodManage.getInstance().clear();
            // Passes isReplay so the game side can tell a replay exit from a live one.
            Game.GetInstance().BattleExit(isReplay);
			// From here on getInstance returns null.
			self = null;
		}

		/// <summary>
		/// Created and registered in Awake, and unregistered in OnDestroy.
		/// </summary>
		private MyTouchListener myTouchListener;
		/// <summary>
		/// Runs when AddComponent is called, before load. It sets up the singleton, the shadow
		/// manager, the result-panel decorations and the UI lookups that load and the input code
		/// rely on.
		/// </summary>
		void Awake()
		{
			
            // This is set first so anything called later in Awake can use getInstance.
            self = this;

            // Keeps the scene's camera and shadow manager before they are replaced, so OnDestroy
            // can restore them.
            sceneCamera = Globals.mainCamera;

            sceneMgrShadow = Globals.mgrShadow;

            // Uses the static battleRoot, which must already point at the root this component sits
            // on. The new shadow manager then becomes the global one.
            battleRoot.AddComponent<MGRShadow>()._Color = new Color(0, 0, 0, 0.65f);

            Globals.mgrShadow = battleRoot.GetComponent<MGRShadow>();
			
			//UI
			battleUIRoot = Sdk.Tools.findObjInChild(battleRoot, "BattleUIRoot");
		
			// The same stars prefab is added to the PvP, replay and win panels. The PvP and replay
			// copies start hidden, and the win-panel copy stays active.
			GameObject starsPrefab = Sdk.Tools.Load("P1/UIAni/Battle/Stars") as GameObject;
			// These child paths are fixed inside the battle UI prefab. Transform.Find returns null
			// if one is missing, and then .gameObject throws.
			GameObject pvpPanel = battleUIRoot.transform.Find("Camera/ResultAnchor/PvPPanel").gameObject;

			GameObject starsObj_0 = NGUITools.AddChild(pvpPanel, starsPrefab);
			starsObj_0.transform.localPosition = Vector3.zero;
			starsObj_0.name = "Stars";
			starsObj_0.SetActive(false);

			//------------------------
			GameObject replayPanel = battleUIRoot.transform.Find("Camera/ResultAnchor/ReplayPanel").gameObject;

			GameObject starsObj_1 = NGUITools.AddChild(replayPanel, starsPrefab);
			starsObj_1.transform.localPosition = new Vector3(0, -82.23821f, 0);
			starsObj_1.name = "Stars";
			starsObj_1.SetActive(false);

			GameObject winPanel = battleUIRoot.transform.Find("Camera/ResultAnchor/WinPanel").gameObject;

			GameObject starsObj_2 = NGUITools.AddChild(winPanel, starsPrefab);
			starsObj_2.transform.localPosition = new Vector3(-238, -146.1352f, 0);
			starsObj_2.name = "Stars";

			//----------------
			GameObject handPrefab = Sdk.Tools.Load("P1/UIAni/Battle/hand") as GameObject;
			// The hint hand sits under the top camera's anchor, so it draws above the main battle
			// UI. It starts hidden.
			Transform anchor = battleUIRoot.transform.Find("TopCamera/Anchor");
			GameObject handObj = NGUITools.AddChild(anchor.gameObject, handPrefab);
			handObj.transform.localPosition = Vector3.zero;
			handObj.name = "hand";
			handObj.SetActive(false);

			//找出战斗UI需要更新的界面零件
			UIStore.getInstance().findUIObjs(battleUIRoot);
			// UIStore must have its widgets cached before load reads UIMenu and before any
			// infoPanel or hand calls.
			UIStore.getInstance().UIRoot = battleUIRoot;
            //控制和设置UI界面里的n个(离线本战斗/故事本直接退出)退出按钮
            if (allowImmediateExit)
            {
                // The replay exit button is shown only when allowImmediateExit was set before the
                // component was added.
                UIStore.getInstance().replayExitBtn.SetActive(true);
            }
            else
            {
                UIStore.getInstance().replayExitBtn.SetActive(false);
            }
			//data
			BattleData.getInstance().init();

			//Touch
			myTouchListener = new MyTouchListener();
			bool flag = Sdk.TouchCenter.registerListener(myTouchListener); 

		}

        /// <summary>
        /// Swaps between the 2D and 3D battle cameras and points Camera.SetupCurrent and
        /// Globals.mainCamera at the new one. Unlike load, it does not toggle the g2d/g3d menu
        /// widgets.
        /// </summary>
        public void switchCamera()
        {
            if (cameraMode == MODE_2D)
            {
                cameraMode = MODE_3D;
                battleCamera3D.SetActive(true);
                currBattleCamera = battleCamera3D;
                battleCamera2D.SetActive(false);
            }
            else
            {
                cameraMode = MODE_2D;
                battleCamera2D.SetActive(true);
                currBattleCamera = battleCamera2D;
                battleCamera3D.SetActive(false);
            }
            // `.camera` is Unity's older shortcut to the Camera component on the GameObject.
            Camera.SetupCurrent(currBattleCamera.camera);
            Globals.mainCamera = currBattleCamera.GetComponent<Camera>();
        }

		/// <summary>
		/// Start runs after Awake, so load can rely on UIStore having cached the UI.
		/// </summary>
		void Start()
		{
			load();
		}

		/// <summary>
		/// Static and 3D by default, so the mode picked in one battle is kept for the next.
		/// </summary>
		public static Byte cameraMode = MODE_3D;
		
		/// <summary>
		/// Builds the battle. It initialises the menu, the marker root and the camera mode. It
		/// reads every fixed data table and the network role data, places both teams, creates the
		/// ground markers, loads the battlefield and music, restores auto battle, and enters the
		/// first state.
		/// </summary>
		private void load()
		{
			UIMenu.getInstance().init();
			
			//selectRoot
			battleSelectRoot = new GameObject();
			// All ground markers are parented under this object.
			battleSelectRoot.name = "selectRect";
			battleSelectRoot.transform.parent = battleRoot.transform;
			battleSelectRoot.transform.localPosition = Vector3.zero;
			
			//model camera
			battleCamera3D = Sdk.Tools.findObjInChild(battleRoot,"BattleCamera3D");
            // Both cameras are looked up by name, and only the one matching cameraMode is left
            // active.
            battleCamera2D = Sdk.Tools.findObjInChild(battleRoot, "BattleCamera2D");

            if (cameraMode == MODE_2D)
            {
                currBattleCamera = battleCamera2D;
                UIMenu.getInstance().g2d.SetActive(true);
                UIMenu.getInstance().g3d.SetActive(false);
                battleCamera2D.SetActive(true);
                battleCamera3D.SetActive(false);
            }
            else
            {
                currBattleCamera = battleCamera3D;
                UIMenu.getInstance().g3d.SetActive(true);
                UIMenu.getInstance().g2d.SetActive(false);
                battleCamera2D.SetActive(false);
                battleCamera3D.SetActive(true);
            }
            // Input raycasts and other systems use Globals.mainCamera, so it has to follow the
            // active battle camera.
            Globals.mainCamera = currBattleCamera.GetComponent<Camera>();
            Camera.SetupCurrent(currBattleCamera.camera);


			//读取战斗数据
			ItemLib.readFixData("data/item.txt");
			// Table order matters. linkBattleRoleAndFixData runs only after the network role data
			// and battlerole.txt are both loaded.
			BattleData.readRoleTxtData();
			WeaponLib.readFixData("data/widget.txt");
			BattleSkillLib.readFixData("data/battleskill.txt");
			BattleData.getInstance().readRoleDataFromNetData();
			ModelLib.readFixData("data/model.txt");
			BattleRoleLib.readFixData("data/battlerole.txt");
			// Joins the network role entries with their fixed table rows. The team placement below
			// depends on this.
			BattleRoleLib.linkBattleRoleAndFixData();

            BuffLib.readFixData("data/buff.txt");
            SoundLib.readFixData("data/sound.txt");
            MusicLib.readFixData("data/music.txt");

			//判断战斗规模
			haveMultiPlayer = BattleData.checkHaveMultiPlayer(BattleData.getInstance().teamFriendJson);
            // An enemy team that needs extra room widens both spacings. This has to happen before
            // the team centres are computed.
            bool haveFat = BattleData.checkHaveFat(BattleData.getInstance().teamEnemyJson);
            if (haveFat)
            {
                // This spacing is added to the enemy side's vertical gap only, as the centre
                // formula below shows.
                BattleData.vSpaceAdd = 1.5f;
                BattleData.hSpaceAdd = 0.5f;
            }

			// Worked example: with teamSpace 4, vSpace 2 and vSpaceAdd 1.5, the friends centre at
			// x = 3 and the enemies at x = -(2 + 1.75) = -3.75. The two teams sit on opposite
			// sides of x = 0.
			BattleData.friendTeamCenterPos = new Vector3(BattleData.teamSpace / 2 + BattleData.vSpace / 2, 0, 0);
			BattleData.enemyTeamCenterPos = new Vector3(-(BattleData.teamSpace / 2 + (BattleData.vSpace + BattleData.vSpaceAdd) / 2), 0, 0);

			//解析队伍
			BattleData.getInstance().locateTeam(BattleData.getInstance().teamFriendJson,true);
			// The teams are placed only after both centres are fixed, because locateTeam lays out
			// roles around them.
			BattleData.getInstance().locateTeam(BattleData.getInstance().teamEnemyJson,false);

			//选择的光环
			bigRedSelectRect = (GameObject)Instantiate(BattleConfig.selectBigRedRectResource);
            // The red whole-team ring sits on the enemy centre and the green one on the friend
            // centre. Both use the same Euler(90,0,90) rotation and the select layer.
            bigGreenSelectRect = (GameObject)Instantiate(BattleConfig.selectBigGreenRectResource);
			bigRedSelectRect.layer = BattleConfig.battleBigSelectLayer;
			bigGreenSelectRect.layer = BattleConfig.battleBigSelectLayer;
			bigRedSelectRect.transform.parent = battleSelectRoot.transform;
            bigGreenSelectRect.transform.parent = battleSelectRoot.transform;
			bigRedSelectRect.transform.position = BattleData.enemyTeamCenterPos;
            bigRedSelectRect.transform.rotation = Quaternion.Euler(new Vector3(90, 0, 90));
            bigGreenSelectRect.transform.position = BattleData.friendTeamCenterPos;
            bigGreenSelectRect.transform.rotation = Quaternion.Euler(new Vector3(90, 0, 90));

			//列选择光环，红色、蓝色
			frontRedLineSelectRect = (GameObject)Instantiate(BattleConfig.selectRedLineResource);
			// Both row markers come from the same red line resource. getTouchedRect tells them
			// apart by the names set below.
			backRedLineSelectRect = (GameObject)Instantiate(BattleConfig.selectRedLineResource);
			frontRedLineSelectRect.layer = BattleConfig.battleBigSelectLayer;
			backRedLineSelectRect.layer = BattleConfig.battleBigSelectLayer;
			frontRedLineSelectRect.transform.parent = battleSelectRoot.transform;
			backRedLineSelectRect.transform.parent = battleSelectRoot.transform;
			// The row lines sit half the enemy row gap in front of and behind the enemy centre.
			// With vSpace 2 and vSpaceAdd 1.5 that is x = -3.75 ± 1.75.
			frontRedLineSelectRect.transform.position = BattleData.enemyTeamCenterPos + new Vector3((BattleData.vSpace + BattleData.vSpaceAdd) / 2, 0, 0);
			frontRedLineSelectRect.transform.rotation = Quaternion.Euler(new Vector3(90, 0, 90));
			backRedLineSelectRect.transform.position = BattleData.enemyTeamCenterPos - new Vector3((BattleData.vSpace + BattleData.vSpaceAdd) / 2, 0, 0);
			backRedLineSelectRect.transform.rotation = Quaternion.Euler(new Vector3(90, 0, 90));
            // getTouchedRect matches these exact names for the row-red and row-blue touch types.
            frontRedLineSelectRect.name = "frontRedLine";
            backRedLineSelectRect.name = "backRedLine";

            if (haveFat)
            {
                // The wide enemy formation gets a red ring 1.2 times larger.
                bigRedSelectRect.transform.localScale = bigRedSelectRect.transform.localScale * 1.2f;
            }

			// All markers start hidden.
			bigRedSelectRect.SetActive(false);
			bigGreenSelectRect.SetActive(false);
			frontRedLineSelectRect.SetActive(false);
			backRedLineSelectRect.SetActive(false);

			//翻转角色
			if (BattleData.getInstance().ctrlRoleIds!=null && BattleData.getInstance().ctrlRoleIds.Length > 0)
			{
				// Only the first controlled role decides which side the overview camera comes
				// from.
				int roleId = BattleData.getInstance().ctrlRoleIds[0];
				BattleRole role = BattleData.getInstance().getBattleRoleById(roleId);
				// If that role stands at positive z, the overview camera's z is mirrored so the
				// view comes from that side. For example, -5.01 becomes 5.01.
				if (role.getBodyObject().transform.position.z > 0)
				{
					viewFieldCamEnd.z=-viewFieldCamEnd.z;
				}
			}

            //找出战斗场景数据
            enterViewType = BattleConfig.ENTER_VIEW_TYPE_FIELD;
            
			//摄影机初始化观察敌人数据
			viewEnemyReady=false;

			//加载战场
			readBattleFieldData();
			// Takes the first battlefield.txt row whose id equals fieldId. If none matches, only
			// an error is logged and battleField stays null.
			string resourcePath = null;
			for (int i = 0; i < battleFieldData.Length; i++)
			{
				if (Sdk.Tools.str2int(battleFieldData[i][0]) == fieldId)
				{
					resourcePath = battleFieldData[i][1];
					break;
				}
			}
			// The field is parented under battleRoot and lowered by 0.05, so it is destroyed with
			// the battle.
			if (resourcePath != null)
			{
                GameObject resource = (GameObject)Sdk.Tools.Load(resourcePath);
				battleField = (GameObject)Instantiate(resource);
				battleField.transform.parent = battleRoot.transform;
				battleField.transform.localPosition = new Vector3(0, -0.05f, 0);
				battleField.transform.localScale = Vector3.one;
			}
			else
			{
				Print.printError("编号" + fieldId + "的战斗场景不存在");
			}

			//战斗进入
			Time.timeScale = 1;
            
			// Holds the audio for the battle's music and sounds, and goes away with battleRoot.
			soundObj = new GameObject();
			soundObj.transform.parent = battleRoot.transform;
			soundObj.transform.localScale=Vector3.one;
			soundObj.transform.position=Vector3.zero;
            // The menu music is stopped before the battle music for this battleType and storyNum
            // starts.
            GameMusic.StopBgMusic();
            Games.Game.GetInstance().PlayBattleMusic(battleType, storyNum);

			//摄影机保持显示,避免交互故障
			currBattleCamera.SetActive(true);
            // In 3D the camera starts 5 units above the origin looking down. viewEnemy then takes
            // over its placement.
            if (cameraMode == MODE_3D)
            {
                currBattleCamera.transform.position = new Vector3(0, 5f, 0);
                currBattleCamera.transform.LookAt(Vector3.zero);
            }

            // The game's own root objects are hidden while the battle runs.
            GameRoot.HideGameRootObj();
            //判断自动战斗是否开启
            BattleRole jz = BattleData.getInstance().getBattleRoleByPlayerId(GameData.mainRole.Id, 0);
            // Auto battle is restored from the main role's saved flag, except in story battles,
            // and only if the auto command switch allows it. If the flag is set but the switch
            // forbids it, autoBattle keeps its earlier value.
            if (jz != null && jz.isAutoBattle == true && battleType != Const.BATTLE_TYPE_STORY)
            {
                if (checkButtonAvailable(BattleConfig.COMMAND_AUTO, false))
                {
                    Battle.getInstance().autoBattle = true;
                }
            }
            else
            {
                Battle.getInstance().autoBattle = false;
            }
            
            // Docks the voice chat panel into the battle UI, except in replays.
            attachVoicePanel();
            // 2D mode skips the opening camera sweep: the 3D camera is placed at the overview pose
            // and the first turn begins at once.
            if (cameraMode == MODE_2D)
            {
                battleCamera3D.transform.position = viewFieldCamEnd;
                currCameraTargetPos = battleCenter;
                battleCamera3D.transform.LookAt(currCameraTargetPos);
                setState(STATE_COMMAND_NEWTURN);
            }
            else
            {
                // 3D mode plays the opening sweep first. Update then runs viewEnemy and viewField
                // until STATE_COMMAND_NEWTURN.
                setState(STATE_VIEW_ENEMY);
            }
		}

        /// <summary>
        /// Moves the shared voice chat panel under the battle UI anchor at a fixed offset. Replays
        /// leave it alone.
        /// </summary>
        public void attachVoicePanel()
        {
            if (!isReplay)
            {
                UI_RealTimeTalk.GetInstance().gameObject.transform.parent = UIStore.getInstance().UIAnchor.transform;
                UI_RealTimeTalk.GetInstance().gameObject.transform.localPosition = new Vector3(-328.2356f, -207.1213f, 0);
                UI_RealTimeTalk.GetInstance().gameObject.transform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// Hides the voice chat panel when the end animation starts. Replays are skipped.
        /// </summary>
        public void hiddenVoicePanel()
        {
            if (!isReplay)
            {
                UI_RealTimeTalk.GetInstance().gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Gives the voice chat panel back to its own parent when the battle is destroyed.
        /// </summary>
        public void closeVoicePanel()
        {
            if (!isReplay)
            {
                UI_RealTimeTalk.RecoverToParent();
            }
        }

		/// <summary>
		/// Turns a world point into screen pixels and then into standard-screen units. With a width
		/// scale of 2, a point at pixel x 800 becomes 400.
		/// </summary>
		public Vector3 getScreenPosByWorldPos(Camera camera, Vector3 pos)
		{
			Vector3 targetPos = camera.WorldToScreenPoint(pos);
			targetPos.x /= Sdk.Tools._GameScreenWidthScale;
			targetPos.y /= Sdk.Tools._GameScreenHeightScale;
			
			return targetPos;
		}

		/// <summary>
		/// Starts or stops the command countdown in timeCounter.
		/// </summary>
		private void setAllowTimeCounter(bool allow)
		{
			allowTimeCounter = allow;
		}

		/// <summary>
		/// Shows or hides the hint hand where it already is.
		/// </summary>
		public void showHand(bool show)
		{
			if (show)
			{
				UIStore.getInstance().hand.SetActive(true);
			}
			else
			{
				UIStore.getInstance().hand.SetActive(false);
			}
		}
		
		/// <summary>
		/// Moves the hint hand to a UI-local position before showing it. The extra -30 z keeps it
		/// in front of the UI it points at.
		/// </summary>
		public void showHand(Vector3 pos, bool show)
		{
			if (show)
			{
				UIStore.getInstance().hand.transform.localPosition = pos + new Vector3(0, 0, -30);
				UIStore.getInstance().hand.SetActive(true);
			}
			else
			{
				UIStore.getInstance().hand.SetActive(false);
			}
		}
		
		/// <summary>
		/// Runs every frame in STATE_VIEW_ENEMY. In boss mode it orbits the first boss from yaw 90
		/// down to -135, a 225-degree sweep; at a speed of 90 degrees per second that takes 2.5
		/// seconds. In field mode it jumps the camera to (0,2,0). Either way it then sets state to
		/// STATE_VIEW_FIELD directly.
		/// </summary>
		private void viewEnemy()
		{
            if (enterViewType == BattleConfig.ENTER_VIEW_TYPE_BOSS)
            {
                if (!viewEnemyReady)
                {
                    //找出boss
                    for (int i = 0; i < BattleData.getInstance().soldiers.Count; i++)
                    {
                        BattleRole soldier = (BattleRole)BattleData.getInstance().soldiers[i];
                        if (soldier.isBoss)
                        {
                            viewBoss = soldier;
                            break;
                        }
                    }

                    if (viewBoss != null)
                    {
                        Vector3 bossBodyPos = viewBoss.position + new Vector3(0, viewBoss.getHeight() / 2, 0);
                        // The orbit radius grows with the boss height, so large bosses stay in
                        // frame.
                        cameraDistance = viewBoss.getHeight() * BattleConfig.BOSS_VIEW_DISTANCE_INDEX;
                        cameraAngle = 90;
                    }

                    viewEnemyReady = true;
                }

                if (viewBoss != null)
                {
                    Vector3 bossBodyPos = viewBoss.position + new Vector3(0, viewBoss.getHeight() / 2, 0);
                    cameraAngle -= BattleConfig.BOSS_VIEW_ROTATE_SPEED * Time.deltaTime;
                    cameraRotation = Quaternion.Euler(new Vector3(0, cameraAngle, 0));
                    // Rotating (0,0,-distance) by the current yaw and adding the boss's mid-body
                    // point puts the camera on a horizontal circle around the boss.
                    currCameraPos = cameraRotation * (new Vector3(0, 0, -cameraDistance)) + bossBodyPos + new Vector3(0, 0, 0);
                    battleCamera3D.transform.position = currCameraPos;
                    battleCamera3D.transform.LookAt(bossBodyPos);

                    if (cameraAngle <= -135)
                    {
                        // Keeps the boss point so viewField can blend the look target from the
                        // boss to battleCenter.
                        lastCameraTargetPos = bossBodyPos;
                        state = STATE_VIEW_FIELD;
                    }
                }
                else
                {
                    // If there is no boss the orbit is skipped and the field view runs straight
                    // away.
                    state = STATE_VIEW_FIELD;
                }
            }
            else if (enterViewType == BattleConfig.ENTER_VIEW_TYPE_FIELD)
            {
                // The field entry starts the camera 2 units above the origin. viewField then moves
                // it to viewFieldCamEnd.
                currCameraPos = new Vector3(0, 2, 0);
                battleCamera3D.transform.position = currCameraPos;
                state = STATE_VIEW_FIELD;
            }
		}

		/// <summary>
		/// Runs every frame in STATE_VIEW_FIELD. It moves the camera from its captured start to
		/// viewFieldCamEnd by VIEW_FIELD_CAM_SPEED per second and keeps it aimed at the centre.
		/// When lerpStep passes 1 it begins the first turn; at a speed of 0.5 that is just over 2
		/// seconds.
		/// </summary>
		private void viewField()
		{
			if (!viewFieldReady)
			{
				viewFieldCamStart = battleCamera3D.transform.position;
                viewFieldTargetEnd = battleCenter;

				lerpStep = 0;
				viewFieldReady = true;
			}

			lerpStep += BattleConfig.VIEW_FIELD_CAM_SPEED * Time.deltaTime;
			battleCamera3D.transform.position = Vector3.Lerp(viewFieldCamStart, viewFieldCamEnd, lerpStep);
            if (viewBoss != null)
            {
                // After a boss orbit the look target slides from the boss to battleCenter at the
                // same rate as the position.
                currCameraTargetPos = Vector3.Lerp(lastCameraTargetPos, battleCenter, lerpStep);
            }
            else
            {
                currCameraTargetPos = battleCenter;
            }
            battleCamera3D.transform.LookAt(currCameraTargetPos);
			
			//多次运算后,摄影机的位置会有所区别，需要微调
			if (lerpStep > 1)
			{
				//回归状态
				setState(STATE_COMMAND_NEWTURN);
			}
		}

		/// <summary>
		/// Reads the battlefield table and splits the lines between the data: and dataEnd markers
		/// into string rows for load.
		/// </summary>
		private void readBattleFieldData()
		{
			string txtData = Sdk.Tools.readTextFile("Data/battlefield.txt");
			battleFieldData = Sdk.Tools.getStrLineArrEx2(txtData, "data:", "dataEnd");
		}
		
		/// <summary>
		/// The parameters hide the fields of the same name, which is why `this.` is needed. Update
		/// applies slowSpeed as Time.timeScale while the window is open.
		/// </summary>
		public void startSlow(float slowSpeed, float slowTime)
		{
			this.slowSpeed = slowSpeed;
			this.slowTime = slowTime;
			slowStartTime = Time.time;
			inSlowTime = true;
		}

		/// <summary>
		/// Ends slow motion early. Update sets timeScale back to 1 on the next STATE_BATTLE frame.
		/// </summary>
		public void endSlow()
		{
			inSlowTime = false;
		}
		
		/// <summary>
		/// The window expires on the first call after it has run out. Time.time advances at the
		/// slowed rate, so startSlow(0.5, 1) lasts about 2 real seconds.
		/// </summary>
		public bool isInSlowTime()
		{
			if (inSlowTime)
			{
				if (Time.time - slowStartTime >= slowTime)
				{
					inSlowTime = false;
					return false;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// The boss point at the end of the orbit, and the start of viewField's target blend.
		/// </summary>
		private Vector3 lastCameraTargetPos;

		/// <summary>
		/// Editor-only drawing of the x axis in red, the z axis in blue, and the camera's line of
		/// sight in green.
		/// </summary>
		private void OnDrawGizmos()
		{
			Gizmos.color = Color.red;
			Gizmos.DrawLine(new Vector3(-100, 0, 0), new Vector3(100, 0, 0));
			Gizmos.color = Color.blue;
			Gizmos.DrawLine(new Vector3(0, 0, -100), new Vector3(0, 0, 100));

			Gizmos.color = Color.green;
			if(battleCamera3D!=null){
			Gizmos.DrawLine(battleCamera3D.transform.position, currCameraTargetPos);
			}
		}

		/// <summary>
		/// Resets the ring and the seconds label to full and starts the real-time clock for the
		/// current command.
		/// </summary>
		public void initTimeCounter()
		{
			UIMenu.getInstance().ring.GetComponent<UISprite>().fillAmount = 1f;
			UIMenu.getInstance().counter.GetComponent<UILabel>().text = BattleConfig.cmdCounterLeftSec.ToString();
			
			cmdStartTime = Time.realtimeSinceStartup;
            setAllowTimeCounter(true);
		}

		/// <summary>
		/// Called every frame in the command-entry states. The remaining time is cmdCounterLeftSec
		/// minus real elapsed time. With 30 left out of 30 total, after 12.4 seconds the label
		/// shows 18 and the ring fill is 17.6 / 30 ≈ 0.59.
		/// </summary>
		private void timeCounter()
		{
			if (allowTimeCounter)
			{
				float time = BattleConfig.cmdCounterLeftSec - (Time.realtimeSinceStartup - cmdStartTime);
				// On timeout the camera heads back to the overview, every controlled role that has
				// no command gets an automatic one, and the state leaves the timed set so this
				// stops running.
				if (time <= 0f)
				{
					//停止计时,改变摄影机为全局摄影机,让该角色自动执行指令
					time = 0f;
                    setCameraMovePath(battleCamera3D.transform.position, currCameraTargetPos, viewFieldCamEnd, battleCenter);
					roleAutoCommand();
					setState(Battle.STATE_OTHER_COMMAND);
				}

				// Math.Round rounds halves to even, so 2.5 seconds shows as 2.
				UIMenu.getInstance().counter.GetComponent<UILabel>().text = System.Math.Round(time).ToString();
				UIMenu.getInstance().ring.GetComponent<UISprite>().fillAmount = time / BattleConfig.cmdCounterTotalSec;
			}
		}
		
		/// <summary>
		/// Starts a camera move that moveCamera plays from the next frame. Every call clears
		/// needRecoverCamera, so one recovery request is used up by one path.
		/// </summary>
		public void setCameraMovePath(Vector3 startPos, Vector3 startTarget, Vector3 endPos, Vector3 endTarget)
		{
			cameraStartPos = startPos;
			cameraEndPos = endPos;
			cameraTargetStartPos = startTarget;
			cameraTargetEndPos = endTarget;
			moveCameraPercent = 0;
			moveCameraTargetPercent = 0;
			needRecoverCamera = false;
		}

		/// <summary>
		/// Moves on to the next controlled role. Re-entering STATE_COMMAND_MENU either opens that
		/// role's menu or, once the index is past the end, switches to STATE_OTHER_COMMAND.
		/// </summary>
		public void nextRoleCommand()
		{
			BattleData.getInstance().ctrlRoleIndex++;
			setState(STATE_COMMAND_MENU);
		}
		
		/// <summary>
		/// Sets up a camera move to a spot near the role while the look target goes to
		/// battleCenter. For a role at (3,0,1) with viewFieldCamEnd.y 9, the camera ends at
		/// (8,9,3.5). On the z ≤ 0 side the z offset is -2.5 instead.
		/// </summary>
		private void lookAtBattleRole(BattleRole battleRole)
		{
			moveCameraPercent = 0;
			moveCameraTargetPercent = 0;
			cameraStartPos = battleCamera3D.transform.position;
			
			if (battleRole.getBodyObject().transform.position.z > 0)
			{
				cameraEndPos = battleRole.getBodyObject().transform.position + new Vector3(5, viewFieldCamEnd.y, 2.5f);
			}
			else if (battleRole.getBodyObject().transform.position.z <= 0)
			{
                cameraEndPos = battleRole.getBodyObject().transform.position + new Vector3(5, viewFieldCamEnd.y, -2.5f);
			}

			cameraTargetStartPos = currCameraTargetPos;
			cameraTargetEndPos = battleCenter;
		}
		
		/// <summary>
		/// Casts a ray from the active camera against the role layer and returns the battleRole
		/// linked to the first entry in the hit array, or null if nothing is hit.
		/// Physics.RaycastAll does not sort its hits by distance.
		/// </summary>
		private BattleRole getTouchedBattleRole(Vector2 position)
		{
			Ray ray = currBattleCamera.GetComponent<Camera>().ScreenPointToRay(position);
			RaycastHit[] hits = Physics.RaycastAll(ray, BattleConfig.MOUSE_RAY_DIST, (1 << BattleConfig.battleRoleLayer));
			int index = 0;
			while (hits != null && index < hits.Length)
			{
				GameObject chooseObj = hits[index].collider.gameObject;
				Link link = chooseObj.GetComponent<Link>();
				return link.battleRole;
			}
			return null;
		}

		/// <summary>
		/// Fallback for tapping a role's body instead of its ground marker. For the red or green
		/// body type it returns the first hit role's active "red(Clone)" or "green(Clone)" child.
		/// Any other colour type returns null.
		/// </summary>
		private GameObject getTouchedBody(Vector2 position, Byte colorType)
		{
			if (colorType == BattleConfig.touchBodyType_red || colorType == BattleConfig.touchBodyType_green)
			{
				Ray ray = currBattleCamera.GetComponent<Camera>().ScreenPointToRay(position);
				RaycastHit[] hits = Physics.RaycastAll(ray, BattleConfig.MOUSE_RAY_DIST, (1 << BattleConfig.battleRoleLayer));

				for (int i = 0; hits != null && i < hits.Length; i++)
				{
					GameObject chooseObj = hits[i].collider.gameObject;
					Transform resultObj = null;

					if (colorType == BattleConfig.touchBodyType_red)
					{
						resultObj = chooseObj.transform.FindChild("red(Clone)");
                        if (resultObj != null && resultObj.gameObject.activeSelf)
                        {
                            return resultObj.gameObject;
                        }
					}
					else if (colorType == BattleConfig.touchBodyType_green)
					{
						resultObj = chooseObj.transform.FindChild("green(Clone)");
                        if (resultObj != null && resultObj.gameObject.activeSelf)
                        {
                            return resultObj.gameObject;
                        }
					}
				}
			}
			
			return null;
		}

		/// <summary>
		/// 有顶要求返回的红色或蓝色光环
		/// </summary>
		/// <returns></returns>
		private GameObject getTouchedRect(Vector2 position, Byte colorType)
		{
			// Casts against the select layer and returns the first hit marker whose name matches
			// the requested type. The row-blue type matches the object named backRedLine.
			Ray ray = currBattleCamera.GetComponent<Camera>().ScreenPointToRay(position);
			RaycastHit[] hits = Physics.RaycastAll(ray, BattleConfig.MOUSE_RAY_DIST, (1 << BattleConfig.battleSelectLayer));
			for (int i = 0; hits != null && i < hits.Length; i++)
			{
				GameObject chooseObj = hits[i].collider.gameObject;
				
				if (colorType == BattleConfig.touchRectType_indi_red)
				{
					if (chooseObj.name.Equals("red(Clone)"))
					{
						return chooseObj;
					}
				}
				else if (colorType == BattleConfig.touchRectType_indi_blue)
				{
					if (chooseObj.name.Equals("blue(Clone)"))
					{
						return chooseObj;
					}
				}
				else if (colorType == BattleConfig.touchRectType_indi_green)
				{
					if (chooseObj.name.Equals("green(Clone)"))
					{
						return chooseObj;
					}
				}
				else if (colorType == BattleConfig.touchRectType_whole_red)
				{
					if (chooseObj.name.Equals("bigred(Clone)"))
					{
						return chooseObj;
					}
				}
				else if (colorType == BattleConfig.touchRectType_whole_green)
				{
					if (chooseObj.name.Equals("biggreen(Clone)"))
					{
						return chooseObj;
					}
				}
                else if (colorType == BattleConfig.touchRectType_row_red)
                {
                    if (chooseObj.name.Equals("frontRedLine"))
                    {
                        return chooseObj;
                    }
                }
                else if (colorType == BattleConfig.touchRectType_row_blue)
                {
                    if (chooseObj.name.Equals("backRedLine"))
                    {
                        return chooseObj;
                    }
                }
                
			}
			return null;
		}
		

		/// <summary>
		/// Records the press position for the click test and stops rotation inertia during
		/// STATE_BATTLE. If the press lands on a role in one of the listed states and no info panel
		/// is already open, it fills and shows that role's info panel.
		/// </summary>
		private void OnTouchDown(Vector2 position)
		{
			mousePressed = true;
            mousePressPosition = position;
			if (state == STATE_BATTLE)
			{
				rotateSpeed = 0;
			}
			
			//检查信息板显示
			if (state == STATE_COMMAND_MENU ||
				    state == STATE_COMMAND_SELECT_ATK_TARGET ||
				    state == STATE_COMMAND_SELECT_SKILL_TARGET ||
				    state == STATE_COMMAND_SELECT_ITEM_TARGET ||
				    state == STATE_OTHER_COMMAND ||
				    state == STATE_BUFF ||
				    state == STATE_BUFF_WAIT ||
				    state == STATE_BATTLE)
			{
				BattleRole battleRole = getTouchedBattleRole(position);
				if (battleRole != null && preTouchRole == null)
				{
					UIStore.getInstance().infoPanel.SetActive(true);
					
					// The panel is placed in standard-screen units and nudged so it stays on
					// screen. If the touch is closer than 282 to the right edge, it moves left by
					// 292.
					Vector3 uiPos = position;
					//自动调整，不让其超出屏幕
					int uiWidth = 282;
					int uiHeight = 122;
					uiPos.x /= Sdk.Tools._GameScreenWidthScale;
					uiPos.y /= Sdk.Tools._GameScreenHeightScale;

					int rightBorder = Const.STANDARD_GAME_SCREEN_WIDTH;
					int topBorder = Const.STANDARD_GAME_SCREEN_HEIGHT;

					if (uiPos.x + uiWidth > rightBorder)
					{
						uiPos.x -= uiWidth + 10;
					}
					// Same idea vertically: when the 122-high panel would go below 0, it moves up
					// by 132.
					if (uiPos.y - uiHeight < 0)
					{
						uiPos.y += uiHeight + 10;
					}
					
					UIStore.getInstance().infoPanel.transform.localPosition = uiPos;

					UITexture headTexture = Sdk.Tools.findObjInChildAll(UIStore.getInstance().infoPanel,"head").GetComponent<UITexture>();
					headTexture.mainTexture=Sdk.Tools.Load(battleRole.battleRoleFixData.facePath) as Texture2D;
					
					UILabel lvLabel = Sdk.Tools.findObjInChildAll(UIStore.getInstance().infoPanel,"Lv").GetComponent<UILabel>();
					lvLabel.text = "Lv." + battleRole.level;
					
					UILabel nameLabel = Sdk.Tools.findObjInChildAll(UIStore.getInstance().infoPanel,"name").GetComponent<UILabel>();
					nameLabel.text = battleRole.name;
					nameLabel.color = battleRole.getQualityColor();

					UILabel natureLabel = Sdk.Tools.findObjInChildAll(UIStore.getInstance().infoPanel,"nature").GetComponent<UILabel>();
                    string natureStr = battleRole.getElementPropStr();
                    if (natureStr != null && !natureStr.Equals(string.Empty))
                    {
                        natureStr += "  ";
                    }
                    natureLabel.text = natureStr + battleRole.getRaceName();

					UILabel hpLabel = Sdk.Tools.findObjInChildAll(UIStore.getInstance().infoPanel,"hp").GetComponent<UILabel>();
					UILabel mpLabel = Sdk.Tools.findObjInChildAll(UIStore.getInstance().infoPanel,"mp").GetComponent<UILabel>();

					// Roles with playerId 0 and level 1 show "??" instead of their HP and MP.
					if (battleRole.playerId == 0&&battleRole.level==1)
					{
						hpLabel.text = "??/??";
						mpLabel.text = "??/??";
					}
					else
					{
						hpLabel.text = battleRole.hp + "/" + battleRole.hpMax;
						mpLabel.text = battleRole.mp + "/" + battleRole.mpMax;
					}
					
					GameObject stars = Sdk.Tools.findObjInChildAll(UIStore.getInstance().infoPanel,"stars");
					
					//根据名字的长度设置星星的显示位置
					Vector2 nameWH = Sdk.Tools.GetUILabelWH(nameLabel);
					// The stars start 5 units to the right of where the name text ends, measured
					// with GetUILabelWH.
					stars.transform.localPosition = new Vector3(nameLabel.transform.localPosition.x + nameWH.x + 5, nameLabel.transform.localPosition.y, 0);

					Sdk.Tools.clearChildList(stars.transform);

                    // Stars are drawn for non-player roles outside story battles, and for any
                    // partner. They are placed 12 units apart.
                    if ((battleType != Const.BATTLE_TYPE_STORY && battleRole.playerId == 0) || battleRole.partnerId != 0)
                    {
                        for (int i = 0; i < battleRole.star; i++)
                        {
                            GameObject starObj = (GameObject)Instantiate(UIStore.getInstance().starSample);
                            starObj.transform.parent = stars.transform;
                            starObj.transform.localScale = Vector3.one;
                            starObj.transform.localPosition = new Vector3(i * 12, 0, 0);
                            starObj.SetActive(true);
                        }
                    }

					GameObject buffsObj = Sdk.Tools.findObjInChildAll(UIStore.getInstance().infoPanel,"buffs");

					Sdk.Tools.clearChildList(buffsObj.transform);

					ArrayList buffs = battleRole.getMyBuffs();
					
					// One 24x24 icon per buff, 29 units apart, starting at the panel's buffs
					// anchor.
					for (int i = 0; buffs != null && i < buffs.Count; i++)
					{
						Buff buff = (Buff)buffs[i];
						UITexture iconTexture = NGUITools.AddChild<UITexture>(buffsObj);
                        iconTexture.mainTexture = Sdk.Tools.Load(buff.buffFixData.iconPath) as Texture2D;
						iconTexture.width = 24;
						iconTexture.height = 24;
						iconTexture.pivot = UIWidget.Pivot.TopLeft;
						iconTexture.transform.localPosition = new Vector3(i * 29, 0, 0);
					}
					
					//记录当前显示的角色
					preTouchRole = battleRole;
				}
			}
		}
		
		/// <summary>
		/// Any release hides the info panel, even if it was never shown.
		/// </summary>
		private void OnTouchUp(Vector2 position)
		{
			mousePressed = false;
			hiddenRoleInfo();
		}
		
		/// <summary>
		/// Clearing preTouchRole lets the next press open the panel again.
		/// </summary>
		private void hiddenRoleInfo()
		{
			UIStore.getInstance().infoPanel.SetActive(false);
			preTouchRole = null;
		}

		/// <summary>
		/// Turns a tap into a target choice for the pending command, based on the selection state.
		/// When a target is chosen it sends the command, closes the menus and moves on to the next
		/// controlled role. A tap that hits nothing valid leaves the state as it was.
		/// </summary>
		private void OnTouchClick(Vector2 position)
		{
			if (state == STATE_COMMAND_SELECT_ATK_TARGET)
			{
				if (currCommandRole != null &&
					    currCommand != null &&
					    currCommand.commandType == BattleConfig.CMD_TYPE_ATK)
				{
					// The enemy's ground marker is tried first and the enemy's body second.
					GameObject clickRect = getTouchedRect(position, BattleConfig.touchRectType_indi_red);
					if (clickRect == null)
					{
						clickRect = getTouchedBody(position, BattleConfig.touchBodyType_red);
					}
					if (clickRect != null)
					{
						// Both the marker and the body child carry a Link that points back to the
						// role.
						BattleRole targetRole = clickRect.GetComponent<Link>().battleRole;
						
						if (targetRole != null)
						{
							currCommand.targetId = targetRole.id;
							currCommandRole.sendCommandToServer(currCommand);
							
							UIMenu.getInstance().closeTip();
							UISkill.getInstance().close();
							UIItem.getInstance().close();
							nextRoleCommand();

							// In the first tutorial the hint hand is hidden after the first attack
							// is sent.
							if (battleType == Const.BATTLE_TYPE_STORY && storyNum == Const.STORY_TEACH_1)
							{
								getInstance().showHand(Vector3.zero, false);
							}
						}
						
					}
				}
			}
			else if (state == STATE_COMMAND_SELECT_SKILL_TARGET)
			{
				if (currCommandRole != null &&
					    currCommand != null &&
					    currCommand.commandType == BattleConfig.CMD_TYPE_SKILL)
				{
					// The skill's targetType and range decide the marker: single targets use
					// individual markers, whole-team skills use the big ring, and row skills use
					// the row lines.
					BattleSkillFixData battleSkillFixData = BattleSkillLib.getSkillDataByNum(currCommand.skillNum);
					Byte clickRectType = 0;
					

					if (battleSkillFixData.targetType == BattleConfig.targetType_enemy)
					{
						//敌方全体
						if (battleSkillFixData.range == BattleConfig.skillTargetRange_all ||
							battleSkillFixData.range == BattleConfig.skillTargetRange_one)
						{
							// Both the one-target and the all ranges use an individual red marker
							// here. The target id chosen by the tap is sent in skillTargetIds.
							clickRectType = BattleConfig.touchRectType_indi_red;
						}
						else if (battleSkillFixData.range == BattleConfig.skillTargetRange_all_2)
						{
							// A whole-team enemy skill is sent without target ids as soon as the
							// big red ring is tapped.
							GameObject wholeRect = null;
							clickRectType = BattleConfig.touchRectType_whole_red;
							wholeRect = bigRedSelectRect;
							
							GameObject clickRect = getTouchedRect(position, clickRectType);
							if (clickRect != null)
							{
								currCommandRole.sendCommandToServer(currCommand);
								
								wholeRect.SetActive(false);
								UIMenu.getInstance().closeTip();
								UISkill.getInstance().close();
								UIItem.getInstance().close();
								nextRoleCommand();
								toShowHandAfterCameraMove = false;
								return;
							}
						}
						else if (battleSkillFixData.range == BattleConfig.skillTargetRange_line)
						{
							// Both row lines are tested, and the front row wins if one tap hits
							// both. The role's stored front or back enemy list becomes the target
							// ids.
							GameObject frontRect = getTouchedRect(position, BattleConfig.touchRectType_row_red);
							GameObject backRect = getTouchedRect(position, BattleConfig.touchRectType_row_blue);
							if (frontRect != null || backRect != null)
							{
								if (frontRect != null)
								{
									currCommand.skillTargetIds = BattleRole.getIdsFromRoles(currCommandRole.enemyFrontTargetList);
								}
								else if (backRect != null)
								{
									currCommand.skillTargetIds = BattleRole.getIdsFromRoles(currCommandRole.enemyBackTargetList);
								}
								currCommandRole.sendCommandToServer(currCommand);
								
								UIMenu.getInstance().closeTip();
								UISkill.getInstance().close();
								UIItem.getInstance().close();
								nextRoleCommand();
								
								return;
							}
						}
					}
					else if (battleSkillFixData.targetType == BattleConfig.targetType_friend)
					{
						//我方全体
						if (battleSkillFixData.range == BattleConfig.skillTargetRange_one ||
						    battleSkillFixData.range == BattleConfig.skillTargetRange_self ||
						    battleSkillFixData.range == BattleConfig.skillTargetRange_emm_row_nf ||
						    battleSkillFixData.range == BattleConfig.skillTargetRange_ato_row_nf)
						{
							// These friendly ranges, including self, all pick a target by tapping
							// an individual green marker or body.
							clickRectType = BattleConfig.touchRectType_indi_green;
						}
						else if (battleSkillFixData.range == BattleConfig.skillTargetRange_all_2 ||
						         battleSkillFixData.range == BattleConfig.skillTargetRange_all_1_3)
						{
							// A whole-team friendly skill is sent without target ids as soon as
							// the big green ring is tapped.
							GameObject wholeRect = null;
							clickRectType = BattleConfig.touchRectType_whole_green;
							wholeRect = bigGreenSelectRect;
							
							GameObject clickRect = getTouchedRect(position, clickRectType);
							if (clickRect != null)
							{
								currCommandRole.sendCommandToServer(currCommand);
								
								wholeRect.SetActive(false);
								UIMenu.getInstance().closeTip();
								UISkill.getInstance().close();
								UIItem.getInstance().close();
								nextRoleCommand();
								toShowHandAfterCameraMove = false;
								return;
							}
						}
					}
					
					// clickRectType stays 0 for combinations not listed above, and then a tap does
					// nothing.
					if (clickRectType > 0)
					{
						GameObject clickRect = getTouchedRect(position, clickRectType);
						if (clickRect == null)
						{
							clickRect = getTouchedBody(position, clickRectType);
						}
						if (clickRect != null)
						{
							BattleRole targetRole = clickRect.GetComponent<Link>().battleRole;
							
							if (targetRole != null)
							{
								currCommand.skillTargetIds = new int[]{targetRole.id};
								currCommandRole.sendCommandToServer(currCommand);
								
								UISkill.getInstance().close();
								UIMenu.getInstance().closeTip();
								UIItem.getInstance().close();
								nextRoleCommand();
								toShowHandAfterCameraMove = false;
								
							}
						}
					}
				}
			}
			else if (state == STATE_COMMAND_SELECT_ITEM_TARGET)
			{
				if (currCommandRole != null &&
				    currCommand != null &&
				    currCommand.commandType == BattleConfig.CMD_TYPE_ITEM)
				{
					// Item type 1 targets friends with green markers and type 2 targets enemies
					// with red ones. Only type 1 supports the whole-team range.
					ItemFixData currItemFixData = ItemLib.getItemFixDataByTypeNum(currCommand.itemType, currCommand.itemNum);
					Byte clickRectType = 0;

					if (battleType == Const.BATTLE_TYPE_STORY && storyNum == Const.STORY_TEACH_4)
					{
						getInstance().showHand(Vector3.zero, false);
					}

					if (currItemFixData.range == BattleConfig.ITEM_RANGE_TYPE_SINGLE)
					{
						if (currCommand.itemType == 1)
						{
							clickRectType = BattleConfig.touchRectType_indi_green;
						}
						else if (currCommand.itemType == 2)
						{
							clickRectType = BattleConfig.touchRectType_indi_red;
						}
					}
					else if (currItemFixData.range == BattleConfig.ITEM_RANGE_TYPE_ALL)
					{
						if (currCommand.itemType == 1)
						{
							GameObject wholeRect = null;
							clickRectType = BattleConfig.touchRectType_whole_green;
							wholeRect = bigGreenSelectRect;
							
							GameObject clickRect = getTouchedRect(position, clickRectType);
							if (clickRect != null)
							{
								currCommandRole.sendCommandToServer(currCommand);
								
								wholeRect.SetActive(false);
								UIMenu.getInstance().closeTip();
								UISkill.getInstance().close();
								UIItem.getInstance().close();
								nextRoleCommand();
								toShowHandAfterCameraMove = false;
								return;
							}
						}
					}
					
					// Single-target items accept only a marker tap, with no body fallback.
					if (clickRectType > 0)
					{
						GameObject clickRect = getTouchedRect(position, clickRectType);
						if (clickRect != null)
						{
							BattleRole targetRole = clickRect.GetComponent<Link>().battleRole;
							
							if (targetRole != null)
							{
								// A type 2 item is refused before sending when the target cannot
								// be caught. The table depends on whether the user is a trainer
								// and is indexed by star - 1, so a 3-star target reads entry 2.
								// Zero, or no table, shows an alert and keeps the menu open.
								if (currCommand.itemType == 2)
								{
									byte[] catchRates = null;
									if (currCommandRole.profType==BattleRole.PROF_TRAINER)
									{
										catchRates = currItemFixData.trainerCatchRate;
									}
									else
									{
										catchRates = currItemFixData.catchRate;
									}

									if (catchRates != null)
									{
										if (catchRates[targetRole.star - 1] <= 0)
										{
											UI_Alert.ShowAlert(currItemFixData.star + "星卡无法捕捉" + targetRole.star + "星宠物",Const.ALERT_SHOW_SECOND);
											return;
										}
									}
									else
									{
										UI_Alert.ShowAlert("道具不可用",Const.ALERT_SHOW_SECOND);
										return;
									}
								}
								
								currCommand.targetId = targetRole.id;
								currCommandRole.sendCommandToServer(currCommand);
								
								UISkill.getInstance().close();
								UIMenu.getInstance().closeTip();
								UIItem.getInstance().close();
								nextRoleCommand();
								toShowHandAfterCameraMove = false;
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Ignored in 2D mode. Horizontal movement becomes rotateSpeed for rotateCamera. Vertical
		/// movement tilts the camera around the current target at the same distance, with pitch
		/// clamped to 10–85 degrees.
		/// </summary>
		private void OnTouchMove(Vector2 position)
		{
            if (cameraMode == MODE_2D)
            {
                return;
            }


            rotateSpeed = position.x;

			if (position.y != 0)
			{
				Vector3 cameraRot = battleCamera3D.transform.rotation.eulerAngles;
				float distance = Vector3.Distance(battleCamera3D.transform.position, currCameraTargetPos);
				cameraRot += new Vector3(-position.y * BattleConfig.CAMERA_ROTA_SPEED, 0, 0);
				// Mathf.Clamp keeps the pitch between 10 and 85 degrees, so the camera cannot
				// reach straight down or below the horizon.
				cameraRot.x = Mathf.Clamp(cameraRot.x, 10, 85);
				Vector3 dir = Quaternion.Euler(cameraRot) * new Vector3(0, 0, -distance);
				battleCamera3D.transform.position = dir + currCameraTargetPos;
				battleCamera3D.transform.LookAt(currCameraTargetPos, Vector3.up);
			}
		}
        
		/// <summary>
		/// The states in which presses, drag rotation and camera inertia are allowed.
		/// </summary>
		private bool isAllowTouch()
		{
			if (state == STATE_BATTLE ||
				    state == STATE_COMMAND_MENU ||
				    state == STATE_COMMAND_SELECT_ATK_TARGET ||
				    state == STATE_COMMAND_SELECT_SKILL_TARGET ||
				    state == STATE_COMMAND_SELECT_ITEM_TARGET ||
				    state == STATE_BUFF_WAIT ||
				    state == STATE_OTHER_COMMAND ||
					state == STATE_TURN_END_WAIT)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Polls the mouse first and then the first touch. A release within 10 pixels of the press
		/// on both axes also counts as a click. Otherwise, while pressed, mouse axes or scaled
		/// touch deltas are sent as drag movement.
		/// </summary>
		private void checkTouch()
		{
			// A new mouse press outside the allowed states is dropped.
			if (Input.GetMouseButtonDown(0) && !isAllowTouch())
			{
				return;
			}

			if (Input.GetMouseButtonDown(0))
			{
				OnTouchDown((Vector2)Input.mousePosition);
			}
			else if (Input.GetMouseButtonUp(0))
			{
				OnTouchUp((Vector2)Input.mousePosition);
                // Example: pressed at (100,200) and released at (105,207) is a click; released at
                // (112,200) is only a release.
                if (Math.Abs(Input.mousePosition.x - mousePressPosition.x) < 10)
				{
                    if (Math.Abs(Input.mousePosition.y - mousePressPosition.y) < 10)
					{
						OnTouchClick((Vector2)Input.mousePosition);
					}
				}
			}
			else if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
			{
				OnTouchDown(Input.GetTouch(0).position);
			}
			else if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended)
			{
				OnTouchUp(Input.GetTouch(0).position);
                if (Math.Abs(Input.GetTouch(0).position.x - mousePressPosition.x) < 10)
				{
                    if (Math.Abs(Input.GetTouch(0).position.y - mousePressPosition.y) < 10)
					{
						OnTouchClick(Input.GetTouch(0).position);
					}
				}
			}
			else if (mousePressed)
			{
				// Raw mouse axes are tried first. If they are zero, the touch delta is scaled by
				// CAMERA_SPEED_TO_SCREEN_SPEED.
				float mouseX = Input.GetAxisRaw("Mouse X");
				float mouseY = Input.GetAxisRaw("Mouse Y");
				if (mouseX != 0 || mouseY != 0)
				{
					OnTouchMove(new Vector2(mouseX, mouseY));
				}
				else if (Input.touchCount > 0)
				{
					Vector2 distance = Input.GetTouch(0).deltaPosition;
					OnTouchMove(distance * BattleConfig.CAMERA_SPEED_TO_SCREEN_SPEED);
				}
			}
		}


		/// <summary>
		/// Switches to auto battle from the menu. It swaps the auto buttons, hides every marker,
		/// sends automatic commands for every controlled role that has none, and leaves command
		/// entry.
		/// </summary>
		public void commandAuto()
		{
			UIMenu.getInstance().autoBtn.SetActive(false);
			UIMenu.getInstance().calcelAutoBtn.SetActive(true);
			bigRedSelectRect.SetActive(false);	
			bigGreenSelectRect.SetActive(false);
			frontRedLineSelectRect.SetActive(false);
			backRedLineSelectRect.SetActive(false);
			
			
			//标志为自动战斗状态
			autoBattle = true;
			//执行随机命令
			roleAutoCommand();
			
			setState(Battle.STATE_OTHER_COMMAND);
		}

        /// <summary>
        /// switchData为k-v:20,1
        /// key值为指令类型，value为开关值
        /// 目前是明文控制
        /// </summary>
        /// <param name="switchData"></param>
        TinyJSON.JSONObject cmdSwitchData;
        /// <summary>
        /// Switch arrays from the server. Position cmdType - 1 holds 1 when that command is
        /// enabled. Example: escape, cmdType 5, is read from index 4, and only when Count ≥ 5.
        /// </summary>
        TinyJSON.JSONObject petCmdSwitchData;
        /// <summary>
        /// Stores the player switches and refreshes the buttons straight away.
        /// </summary>
        public void setCommandSwitch(TinyJSON.JSONObject switchData)
        {
            cmdSwitchData = switchData;
            updateCommandBtn();
        }

        /// <summary>
        /// Stores the pet switches and refreshes the buttons straight away.
        /// </summary>
        public void setPetCommandSwitch(TinyJSON.JSONObject switchData)
        {
            petCmdSwitchData = switchData;
            updateCommandBtn();
        }

        /// <summary>
        /// Escape defaults to off for battleType 2 and 3, and everything else defaults to on. A
        /// switch array long enough to hold the command overrides that default, escape included.
        /// When the array is missing or too short, the default is kept.
        /// </summary>
        private bool checkButtonAvailable(int cmdType, bool isPet)
        {
            bool available = true;
            // The literals 2 and 3 are battleType values. 3 is also the type that
            // showBattleResultUI renders as PvP.
            if(battleType==3||battleType==2){
				if (cmdType == BattleConfig.COMMAND_ESCAPE)
				{
					available = false;
				}
			}

            if (isPet)
            {
                // The pet array is read only for pet menus, and the player array otherwise.
                if (petCmdSwitchData != null && petCmdSwitchData.Count >= cmdType)
                {
                    int value = petCmdSwitchData[cmdType - 1];
                    available = value == 1 ? true : false;
                }
            }
            else
            {
                if (cmdSwitchData != null && cmdSwitchData.Count >= cmdType)
                {
                    int value = cmdSwitchData[cmdType - 1];
                    available = value == 1 ? true : false;
                }
            }
            
            return available;
        }

        /// <summary>
        /// Applies the switch arrays to the existing buttons: entry i controls command i + 1.
        /// Widgets that are missing are skipped, and entries beyond the known commands are ignored.
        /// </summary>
        public void updateCommandBtn()
        {
            if (cmdSwitchData != null)
            {
                for (int i = 0; i < cmdSwitchData.Count; i++)
                {
                    //开关值
                    int value = cmdSwitchData[i];
                    if (i + 1 == BattleConfig.COMMAND_ATK)
                    {
                        if (UIMenu.getInstance().btnAttack != null)
                        {
                            UIMenu.getInstance().btnAttack.GetComponent<UIButton>().isEnabled = value == 1 ? true : false;
                        }
                    }
                    else if (i + 1 == BattleConfig.COMMAND_DEF)
                    {
                        if (UIMenu.getInstance().btnDef != null)
                        {
                            UIMenu.getInstance().btnDef.GetComponent<UIButton>().isEnabled = value == 1 ? true : false;
                        }
                    }
                    else if (i + 1 == BattleConfig.COMMAND_SKILL)
                    {
                        if (UIMenu.getInstance().btnSkill != null)
                        {
                            UIMenu.getInstance().btnSkill.GetComponent<UIButton>().isEnabled = value == 1 ? true : false;
                        }
                    }
                    else if (i + 1 == BattleConfig.COMMAND_TOOLS)
                    {
                        if (UIMenu.getInstance().btnItem != null)
                        {
                            UIMenu.getInstance().btnItem.GetComponent<UIButton>().isEnabled = value == 1 ? true : false;
                        }
                    }
                    else if (i + 1 == BattleConfig.COMMAND_ESCAPE)
                    {
                        if (UIMenu.getInstance().btnEscape != null)
                        {
                            UIMenu.getInstance().btnEscape.GetComponent<UIButton>().isEnabled = value == 1 ? true : false;
                        }
                    }
                    else if (i + 1 == BattleConfig.COMMAND_AUTO)
                    {
                        if (UIMenu.getInstance().autoBtn != null)
                        {
                            UIMenu.getInstance().autoBtn.GetComponent<UIButton>().isEnabled = value == 1 ? true : false;
                        }
                        if (UIMenu.getInstance().calcelAutoBtn != null)
                        {
                            UIMenu.getInstance().calcelAutoBtn.GetComponent<UIButton>().isEnabled = value == 1 ? true : false;
                        }
                    }
                }
            }



            if (petCmdSwitchData != null)
            {
                for (int i = 0; i < petCmdSwitchData.Count; i++)
                {
                    //开关值
                    int value = petCmdSwitchData[i];
                    if (i + 1 == BattleConfig.COMMAND_ATK)
                    {
                        if (UIMenu.getInstance().btnPetAttack != null)
                        {
                            UIMenu.getInstance().btnPetAttack.GetComponent<UIButton>().isEnabled = value == 1 ? true : false;
                        }
                    }
                    else if (i + 1 == BattleConfig.COMMAND_DEF)
                    {
                        if (UIMenu.getInstance().btnPetDef != null)
                        {
                            UIMenu.getInstance().btnPetDef.GetComponent<UIButton>().isEnabled = value == 1 ? true : false;
                        }
                    }
                    else if (i + 1 == BattleConfig.COMMAND_SKILL)
                    {
                        if (UIMenu.getInstance().btnPetSkill != null)
                        {
                            UIMenu.getInstance().btnPetSkill.GetComponent<UIButton>().isEnabled = value == 1 ? true : false;
                        }
                    }
                }
            }
        }
        


        /// <summary>
        /// Loads the current replay turn's fight order, command results, buff execution, buff
        /// removal and an optional [roleId, buffNum] buff to add. This must run before STATE_BUFF,
        /// because that state and fight() read what it stores.
        /// </summary>
        private void setFightReplayData()
        {
            setFighterOrder(getReplayFightOrder());
            setFighterCmdAndResult(getReplayTurnResult());
            setBuffExecResult(getReplayExecBuff());
            setReduceBuffResult(getReplayReduceBuff()); 
            TinyJSON.JSONObject buffData = getReplayAddBuff();
            if (buffData != null)
            { 
                // Index 0 is the role id and index 1 the buff number, as addBuffToRole expects.
                addBuffToRole((int)buffData[0], (int)buffData[1]);
            }
        }

		/// <summary>
		/// Stores the new state and then does its entry work. Many branches call setState again, so
		/// the final state can differ from the one asked for. For example, NEWTURN goes to MENU,
		/// which in auto mode calls commandAuto and lands on OTHER_COMMAND.
		/// </summary>
		public void setState(int theState)
		{
			state = (Byte)theState;
            
            // Both turn-start states hide every role marker and refresh the turn label.
            if (theState == STATE_COMMAND_NEWTURN || theState == STATE_COMMAND_MENU)
            {
                BattleRoleLib.hideAllSelectRect();

                UIStore.getInstance().turnLabel.SetActive(true);
                UIStore.getInstance().turnLabel.GetComponent<UILabel>().text = "第" + turnCount + "回合";
            }

			if (theState == STATE_COMMAND_NEWTURN)
			{
                // In a replay whose turn has a chat line, STATE_COMMAND_MENU is held back until
                // OnTalkDone.
                bool isShowChacBeforeInteract = false;
                if (!isReplay)
                {
                    startChat();
                }
                else
                {
                    // Replays show the chat recorded for the current turnIndex.
                    string chatMsg = getReplayChat();
                    if (chatMsg != null && !chatMsg.Equals(string.Empty))
                    {
                        isShowChacBeforeInteract = true;
                        setChatMsg(chatMsg);
                        startChat();
                    }
                }

				//角色
				roleReset();
                
				// Each soldier that is alive, on the field and not in state 2 goes back to idle
				// for the new turn.
				for (int i = 0; BattleData.getInstance().soldiers != null && i < BattleData.getInstance().soldiers.Count; i++)
				{
					BattleRole soldier = (BattleRole)BattleData.getInstance().soldiers[i];
					if (soldier.hp > 0 && !soldier.isFlyout && !soldier.isRunout && soldier.state != 2)
					{
						soldier.setState(StaticData.STATE_IDLE);
					}
                    // In live battles, and in interactive replays, active soldiers show a sand
                    // timer, a name label unless auto battle is on, and HP/MP bars. Plain replays
                    // show labels and bars but no timers.
                    if (!isReplay || forceInteractive)
                    {
						if (soldier.isLive() && !soldier.isFlyout && !soldier.isRunout && !soldier.isEscape)
						{
							//显示回合计数器
							if(storyNum!=9999||soldier.partnerId==0)
							{
								// In story 9999 the partners get no sand timer.
								showSandTimer(soldier.id,true);
							}
							
							if (!autoBattle)
							{
								MGRBattleNames.getInstance().ShowLabel(soldier.getBodyObject(), true);
							}
							MGRBattleNames.getInstance().ShowHPMP(soldier.getBodyObject(), true);
						}
					}
					else
					{
						showSandTimer(soldier.id,false);
						if (soldier.isLive() && !soldier.isFlyout && !soldier.isRunout && !soldier.isEscape)
						{
							MGRBattleNames.getInstance().ShowLabel(soldier.getBodyObject(), true);
							MGRBattleNames.getInstance().ShowHPMP(soldier.getBodyObject(), true);

						}
					}
				}

                // A live turn starts command entry at the first controlled role and tells the
                // server which role is about to enter a command.
                if (!isReplay)
				{
					if (BattleData.getInstance().ctrlRoleIds!=null)
					{
						BattleData.getInstance().ctrlRoleIndex = 0;
					}

					//命令记录-玩家回合开始
					if (BattleData.getInstance().ctrlRoleIds!=null && BattleData.getInstance().ctrlRoleIds.Length > 0)
					{
						int roleId = BattleData.getInstance().ctrlRoleIds[0]; //目前一场代码只有一个人操作
						BattleRole role = BattleData.getInstance().getBattleRoleById(roleId);
						if (role != null)
						{
							// The parameter key is the config constant turned into a string,
							// because the JSON dictionary uses string keys.
							Dictionary<string, object> parameters = JSON.MakeDictionary();
							parameters[BattleConfig.PREPARE_COMMAND_CONTROL_ROLE_ID + ""] = roleId;
							Net.sendAct(HttpAct.ACT_PREPARE_COMMAND, JSON.ToJson(parameters, false));
						}
					}
				}
				else
				{
					// Interactive replays also restart command entry. Plain replays just hide the
					// menus.
					if(forceInteractive)
					{
						if (BattleData.getInstance().ctrlRoleIds!=null)
						{
							BattleData.getInstance().ctrlRoleIndex = 0;
						}
					}
					else{
						UIMenu.getInstance().menuAndInfo.SetActive(false);
						UIMenu.getInstance().auto.SetActive(false);
					}
				}

                //回合开始先播放对话框，在点击交互
                if (!isShowChacBeforeInteract)
                {
                    // Without a chat to wait for, command entry starts straight away.
                    setState(STATE_COMMAND_MENU);
                }
			}
			else if (theState == STATE_COMMAND_MENU)
			{
				if (!isReplay)
				{
                    // Auto battle never shows the menu; it issues commands and moves on at once.
                    if (autoBattle == true)
                    {
                        commandAuto();
                        return;
                    }
                    
					if (BattleData.getInstance().ctrlRoleIds != null && BattleData.getInstance().ctrlRoleIds.Length > 0)
					{
						// ctrlRoleIndex runs through ctrlRoleIds. Once it reaches the end, every
						// controlled role has been handled and the state becomes
						// STATE_OTHER_COMMAND.
						if (BattleData.getInstance().ctrlRoleIndex < BattleData.getInstance().ctrlRoleIds.Length)
						{
							int roleId = BattleData.getInstance().ctrlRoleIds[BattleData.getInstance().ctrlRoleIndex];
							BattleRole battleRole = BattleData.getInstance().getBattleRoleById(roleId);
							currCommandRole = battleRole;
							BattleRoleLib.hideAllSelectRect();
							// A role that cannot act is skipped by advancing the index, which
							// re-enters this state for the next role.
							if (battleRole != null && battleRole.canFight())
							{
								rotateSpeed = 0;
								
								battleRole.showSelectRect(BattleConfig.SELECT_RECT_TYPE_TARGET_YELLOW);
								
								UIMenu.getInstance().menuAndInfo.SetActive(true);
                                // Pets get the pet menu. Buttons are only disabled here; skill is
                                // turned back on only when the role has skills and is not under
                                // SKILL_LOCK.
                                if (battleRole.isPet())
                                {
                                    UIMenu.getInstance().menu.SetActive(false);
                                    UIMenu.getInstance().petMenu.SetActive(true);

                                    if (!checkButtonAvailable(BattleConfig.COMMAND_ATK, true))
									{
										UIMenu.getInstance().btnPetAttack.GetComponent<UIButton>().isEnabled = false;
									}
									if (!checkButtonAvailable(BattleConfig.COMMAND_DEF, true))
									{
										UIMenu.getInstance().btnPetDef.GetComponent<UIButton>().isEnabled = false;
									}
                                    if (!checkButtonAvailable(BattleConfig.COMMAND_SKILL, true))
                                    {
                                        UIMenu.getInstance().btnPetSkill.GetComponent<UIButton>().isEnabled = false;
                                    }
                                    else
                                    {
                                        if (battleRole.mySkills != null)
                                        {
                                            if (battleRole.isInAbnormalStatus(Buff.SKILL_LOCK))
											{
												UIMenu.getInstance().btnPetSkill.GetComponent<UIButton>().isEnabled = false;
											}
											else
											{
                                            	UIMenu.getInstance().btnPetSkill.GetComponent<UIButton>().isEnabled = true;
											}
                                        }
                                        else
                                        {
                                            UIMenu.getInstance().btnPetSkill.GetComponent<UIButton>().isEnabled = false;
                                        }
                                    }
                                }
                                else
                                {
                                    UIMenu.getInstance().menu.SetActive(true);
                                    UIMenu.getInstance().petMenu.SetActive(false);
									
									if (!checkButtonAvailable(BattleConfig.COMMAND_ATK, false))
									{
										UIMenu.getInstance().btnAttack.GetComponent<UIButton>().isEnabled = false;
									}
									if (!checkButtonAvailable(BattleConfig.COMMAND_DEF, false))
									{
										UIMenu.getInstance().btnDef.GetComponent<UIButton>().isEnabled = false;
									}
									if (!checkButtonAvailable(BattleConfig.COMMAND_ESCAPE, false))
									{
										UIMenu.getInstance().btnEscape.GetComponent<UIButton>().isEnabled = false;
									}
                                    if (!checkButtonAvailable(BattleConfig.COMMAND_SKILL, false))
                                    {
                                        UIMenu.getInstance().btnSkill.GetComponent<UIButton>().isEnabled = false;
                                    }
                                    else
                                    {
                                        if (battleRole.mySkills != null)
                                        {
                                            if (battleRole.isInAbnormalStatus(Buff.SKILL_LOCK))
                                            {
                                                UIMenu.getInstance().btnSkill.GetComponent<UIButton>().isEnabled = false;
                                            }
                                            else
                                            {
                                                UIMenu.getInstance().btnSkill.GetComponent<UIButton>().isEnabled = true;
                                            }
                                        }
                                        else
                                        {
                                            UIMenu.getInstance().btnSkill.GetComponent<UIButton>().isEnabled = false;
                                        }
                                    }

                                    if (!checkButtonAvailable(BattleConfig.COMMAND_TOOLS, false))
                                    {
                                        UIMenu.getInstance().btnItem.GetComponent<UIButton>().isEnabled = false;
                                    }
                                    else
                                    {
                                        // The item button is enabled only when the switch allows
                                        // it and the role holds at least one item.
                                        if (battleRole.myItems != null && battleRole.myItems.Count > 0)
                                        {
                                            UIMenu.getInstance().btnItem.GetComponent<UIButton>().isEnabled = true;
                                        }
                                        else
                                        {
                                            UIMenu.getInstance().btnItem.GetComponent<UIButton>().isEnabled = false;
                                        }
                                    }
                                }

								UIMenu.getInstance().auto.SetActive(true);

                                if (!autoBattle)
                                {
                                    UIMenu.getInstance().autoBtn.SetActive(true);
                                    UIMenu.getInstance().calcelAutoBtn.SetActive(false);
                                }

                                // Both auto buttons follow the auto switch together.
                                if (!checkButtonAvailable(BattleConfig.COMMAND_AUTO, false))
                                {
                                    UIMenu.getInstance().autoBtn.GetComponent<UIButton>().isEnabled = false;
                                    UIMenu.getInstance().calcelAutoBtn.GetComponent<UIButton>().isEnabled = false;
                                }
                                else
                                {
                                    UIMenu.getInstance().autoBtn.GetComponent<UIButton>().isEnabled = true;
                                    UIMenu.getInstance().calcelAutoBtn.GetComponent<UIButton>().isEnabled = true;
                                }
								
								lookAtBattleRole(battleRole);

                                // Catch tutorial: on the human role's first turn the hint hand
                                // points at the item button.
                                if (isCatchTeach && battleRole.isHuman() && Battle.turnCount == 1)
                                {
                                    Vector3 handPos = getBtnLocalPos(UIMenu.getInstance().btnItem);
                                    showHand(handPos,true);
                                }
								
								UIMenu.getInstance().setActNameLabel(battleRole.name+"行动中");
							}
							else
							{
								nextRoleCommand();
							}
						}
						else
						{
							setState(Battle.STATE_OTHER_COMMAND);
						}
					}
					else
					{
						setState(Battle.STATE_OTHER_COMMAND);
					}
				}
				else
				{
					if (forceInteractive)
					{
						// An interactive replay lets the controlled role choose only a skill.
						// Every other command and auto are turned off.
						if (BattleData.getInstance().ctrlRoleIds != null && BattleData.getInstance().ctrlRoleIds.Length > 0)
						{
							if (BattleData.getInstance().ctrlRoleIndex < BattleData.getInstance().ctrlRoleIds.Length)
							{
								int roleId = BattleData.getInstance().ctrlRoleIds[BattleData.getInstance().ctrlRoleIndex];
								BattleRole battleRole = BattleData.getInstance().getBattleRoleById(roleId);
								currCommandRole = battleRole;
								BattleRoleLib.hideAllSelectRect();
								if (battleRole != null && battleRole.canFight())
								{
									rotateSpeed = 0;
									
									battleRole.showSelectRect(BattleConfig.SELECT_RECT_TYPE_TARGET_YELLOW);
									
									UIMenu.getInstance().menuAndInfo.SetActive(true);
									UIMenu.getInstance().menu.SetActive(true);
									UIMenu.getInstance().petMenu.SetActive(false);
									// These buttons are set outright rather than read from the
									// switch arrays.
									UIMenu.getInstance().btnAttack.GetComponent<UIButton>().isEnabled = false;
									UIMenu.getInstance().btnDef.GetComponent<UIButton>().isEnabled = false;
									UIMenu.getInstance().btnEscape.GetComponent<UIButton>().isEnabled = false;
									UIMenu.getInstance().btnSkill.GetComponent<UIButton>().isEnabled = true;
									UIMenu.getInstance().btnItem.GetComponent<UIButton>().isEnabled = false;
									
									UIMenu.getInstance().autoBtn.SetActive(true);
									UIMenu.getInstance().autoBtn.GetComponent<UIButton>().isEnabled = false;
									UIMenu.getInstance().calcelAutoBtn.GetComponent<UIButton>().isEnabled = false;

                                    lookAtBattleRole(battleRole);

                                    if (battleType == Const.BATTLE_TYPE_STORY && storyNum == 9999)
                                    {
                                        Vector3 handPos = getBtnLocalPos(UIMenu.getInstance().btnSkill);
                                        showHand(handPos, true);
                                    }

									UIMenu.getInstance().setActNameLabel(battleRole.name+"行动中");
								}
								else
								{
									nextRoleCommand();
								}
							}
							else
							{
                                // When all controlled roles are done, the recorded turn is loaded
                                // and played from buff execution onwards.
                                setFightReplayData();
								setState(Battle.STATE_BUFF);
							}
						}
						else
						{
                            setFightReplayData();
							setState(Battle.STATE_BUFF);
						}
					}
					else
					{
					
						// A plain replay goes straight from the turn start to playing the recorded
						// turn.
						setFightReplayData();

						setState(Battle.STATE_BUFF);
					}
				}
			}
			else if (theState == STATE_COMMAND_SELECT_ATK_TARGET)
			{
				
			}
			else if (theState == STATE_COMMAND_SELECT_SKILL)
			{
                // Opening the skill list hides target markers and brings the camera back to the
                // acting role.
                BattleRoleLib.hideTargetSelectRect();
				lookAtBattleRole(currCommandRole);
			}
			else if (theState == STATE_COMMAND_SELECT_SKILL_TARGET)
			{
				
			}
			else if (theState == STATE_OTHER_COMMAND)
			{
			    // While commands from other players are awaited, the camera goes back to the
			    // overview unless auto battle is on, or does so anyway when a recovery was
			    // requested.
			    if (autoBattle == false || needRecoverCamera)
				{
                    setCameraMovePath(battleCamera3D.transform.position, currCameraTargetPos ,viewFieldCamEnd,battleCenter);
				}
				
				setAllowTimeCounter(false);
                BattleRoleLib.hideAllSelectRect();
				UISkill.getInstance().close();
				UIItem.getInstance().close();
				
				UIMenu.getInstance().menuAndInfo.SetActive(false);
				if (autoBattle == true)
				{ 
					UIMenu.getInstance().auto.SetActive(true);
				}
				else
				{
					UIMenu.getInstance().auto.SetActive(false);
				}
			}
			else if (theState == STATE_BUFF)
			{
                // Buff phase. In live battles it recovers the camera, hides timers and labels, and
                // applies the turn's buff results to every soldier before the fight starts.
                if (autoBattle == false || needRecoverCamera)
				{
                    if (!isReplay)
                    {
                        setCameraMovePath(battleCamera3D.transform.position, currCameraTargetPos, viewFieldCamEnd, battleCenter);
                    }
				}


                BattleRoleLib.hideAllSelectRect();
				setAllowTimeCounter(false);
				
				UISkill.getInstance().close();
				UIItem.getInstance().close();
				
				for (int i = 0; BattleData.getInstance().soldiers != null && i < BattleData.getInstance().soldiers.Count; i++)
				{
					BattleRole soldier = (BattleRole)BattleData.getInstance().soldiers[i];
					if (!soldier.isFlyout && !soldier.isRunout)
					{
						showSandTimer(soldier.id,false);
						if (!isReplay)
						{
							MGRBattleNames.getInstance().ShowLabel(soldier.getBodyObject(), false);
						}
					}
				}

				// Every soldier gets the whole buff result object.
				if (buffExecResult != null)
				{
					for (int i = 0; i < BattleData.getInstance().soldiers.Count; i++)
					{
						BattleRole soldier = (BattleRole)BattleData.getInstance().soldiers[i];
						soldier.execBuff(buffExecResult);
					}
				}

				if (buffExecResult != null)
				{
					if (isReplay)
					{
						buffExecStartTime = Time.time;
					}
					
					// Update moves STATE_BUFF_WAIT on to STATE_BATTLE only for replays, once
					// buffExecPeriodTime has passed since buffExecStartTime.
					setState(STATE_BUFF_WAIT);
				}
				else
				{
					setState(STATE_BATTLE);
				}
			}
			else if (theState == STATE_BATTLE)
			{
                // This reads as (needRecoverCamera && !isReplay) || forceInteractive, because &&
                // binds tighter than ||.
                if (needRecoverCamera && !isReplay || forceInteractive)
				{
                    setCameraMovePath(battleCamera3D.transform.position, currCameraTargetPos, viewFieldCamEnd, battleCenter);
				}

                setAllowTimeCounter(false);
                BattleRoleLib.hideAllSelectRect(); 

				for (int i = 0; BattleData.getInstance().soldiers != null && i < BattleData.getInstance().soldiers.Count; i++)
				{
					BattleRole soldier = (BattleRole)BattleData.getInstance().soldiers[i];
					if (!soldier.isFlyout && !soldier.isRunout)
					{
						showSandTimer(soldier.id, false);
                        if (!isReplay || forceInteractive)
						{
							MGRBattleNames.getInstance().ShowLabel(soldier.getBodyObject(), false);
						}
					}
				}

				UISkill.getInstance().close();
				UIItem.getInstance().close();
				mousePressed = false;
                if (!isReplay || forceInteractive)
				{
					UIMenu.getInstance().menuAndInfo.SetActive(false);
					if (autoBattle == true)
					{ 
						UIMenu.getInstance().auto.SetActive(true);
					}
					else
					{
						UIMenu.getInstance().auto.SetActive(false);
					}
				}
			}
			else if (theState == STATE_TURN_END_WAIT)
			{
                // Waiting for the server's next turn only moves the camera when a recovery was
                // requested.
                if (needRecoverCamera)
				{
					setCameraMovePath(battleCamera3D.transform.position, currCameraTargetPos,viewFieldCamEnd,battleCenter);
				}
			}
			else if (theState == STATE_BATTLE_END)
			{
                // End-of-battle animation. It resets the time scale, hides the menus and starts
                // the win timer. Live battles play win or lose music from the result's win flag,
                // and replays play the win music.
                hiddenVoicePanel();

				Time.timeScale = 1f;
				
                if (needRecoverCamera)
				{
                    setCameraMovePath(battleCamera3D.transform.position, currCameraTargetPos, viewFieldCamEnd, battleCenter);
				}
				
				UIMenu.getInstance().menuAndInfo.SetActive(false);
				UIMenu.getInstance().auto.SetActive(false);
				
				winStartTime = Time.time;
				
                if (!isReplay)
				{
                    GameMusic.StopBgMusic();
					// battleResultData comes from battleEnd, which has to run before this state is
					// entered in a live battle.
					int win = battleResultData[BattleConfig.RESULT_CLIENT_WIN + ""];
					if (win == 1)
					{
						MusicLib.playMusic(soundObj,BattleConfig.winMusic);
					}
					else
					{
						MusicLib.playMusic(soundObj,BattleConfig.loseMusic);
					}
				}
				else
				{
					MusicLib.playMusic(soundObj,BattleConfig.winMusic);
				}
				
				hiddenRoleInfo();
			}
			else if (theState == STATE_BATTLE_END_RESULT)
			{
				Time.timeScale = 1f;
                // Live battles build the result panels from battleResultData.
                if(!isReplay)
                {
				hiddenRoleInfo();
				showBattleResultUI(battleResultData);
				}
				else
				{
					// Replays show the replay panel with the long auto-close countdown and keep
					// the camera orbiting.
					UIStore.getInstance().turnLabel.SetActive(false);
					rotateCameraOnResult = true;
					closeWaitSecond = longWaitCloseSecond;
					closeStartTime = Time.time;
					Sdk.Tools.findObjInChildAll(UIStore.getInstance().ReplayPanel, "btnExit").SetActive(true);
					closeLabel = Sdk.Tools.findObjInChildAll(UIStore.getInstance().ReplayPanel, "closeLabel").GetComponent<UILabel>();

                    GameObject starsObj_0 = Sdk.Tools.findObjInChild(UIStore.getInstance().ReplayPanel, "Stars");
                    GameObject replayTitle = Sdk.Tools.findObjInChild(UIStore.getInstance().ReplayPanel, "WinTitle");
                    // Only story 9999 replays show the stars and title on the replay panel.
                    if (storyNum==9999)
                    {
                        starsObj_0.SetActive(true);
                        replayTitle.SetActive(true);
                    }	
					UIStore.getInstance().ReplayPanel.SetActive(true);

					if (haveMultiPlayer)
					{
						// The game-level timer gets one more second than the on-screen countdown.
						Games.Game.GetInstance().StartBattleExitTime(closeWaitSecond + 1);
					}
				}
			}
		}
		
		/// <summary>
		/// Lets the item list do its own late-frame work after every Update has run.
		/// </summary>
		void LateUpdate()
		{
			UIItem.getInstance().LateUpdate();
		}

		/// <summary>
		/// Waits until the end of the frame so the list layout is updated before its scroll
		/// position is reset.
		/// </summary>
		private IEnumerator DoRefreshSkill()
		{
			yield return new WaitForEndOfFrame();
			UISkill.getInstance().resetScrollPosition();
		}
		
		private IEnumerator DoRefreshItem()
		{
			yield return new WaitForEndOfFrame();
			UIItem.getInstance().resetScrollPosition();
		}

        Vector2 mousePressPosition;
		BattleRole preTouchRole;

		/// <summary>
		/// Per-frame driver: the command countdown, the opening camera phases, the fight or end
		/// animation for the current state, role animation, input and camera movement, and the
		/// result screen's animations and auto-close.
		/// </summary>
		void Update()
		{
			// The countdown runs in every command-entry state, including the skill and item lists.
			if (state == Battle.STATE_COMMAND_MENU ||
				    state == Battle.STATE_COMMAND_SELECT_ATK_TARGET ||
				    state == Battle.STATE_COMMAND_SELECT_SKILL ||
				    state == Battle.STATE_COMMAND_SELECT_SKILL_TARGET ||
				    state == Battle.STATE_COMMAND_SELECT_ITEM ||
				    state == Battle.STATE_COMMAND_SELECT_ITEM_TARGET)
			{
				timeCounter();
			}
			
			// viewEnemy and viewField change state directly, so the next phase begins on the next
			// frame.
			if (state == Battle.STATE_VIEW_ENEMY)
			{
				viewEnemy();
			}
			else if (state == Battle.STATE_VIEW_FIELD)
			{
				viewField();
			}
			
			//数据输入
			if (state == Battle.STATE_OTHER_COMMAND)
			{
				
			}
			//方便观察使用的回放状态
			else if (state == Battle.STATE_BUFF_WAIT)
			{
				// In a replay the buffs stay on screen for buffExecPeriodTime seconds before the
				// fight starts.
				if (isReplay && Time.time - buffExecStartTime > buffExecPeriodTime)
				{
					setState(Battle.STATE_BATTLE);
				}
			}
            else if (state == STATE_BATTLE)
            {
                //战斗实际检查
                fight();
                //检查是否是慢放状态
                if (isInSlowTime())
                {
                    // Slow motion is applied only during STATE_BATTLE. Any other frame of this
                    // state puts the normal speed back.
                    Time.timeScale = slowSpeed;
                }
                else
                {
                    Time.timeScale = 1f;
                }
            }
			else if (state == Battle.STATE_BATTLE_END)
			{
				//正方顺时针旋转
				battleCamera3D.transform.RotateAround(battleCenter, Vector3.up, BattleConfig.WIN_ROTATE_SPEED * Time.deltaTime);

                // 2D mode goes straight to the result screen; 3D waits until the camera has
                // orbited for winAroundTime seconds.
                if (cameraMode == MODE_2D || Time.time - winStartTime > winAroundTime)
                {
                    setState(Battle.STATE_BATTLE_END_RESULT);
                }
                     
			}
            
			
			// Roles animate in every state except the opening camera phases.
			if (state != Battle.STATE_VIEW_ENEMY && state !=Battle.STATE_VIEW_FIELD)
			{
				for (int i = 0; BattleData.getInstance().soldiers != null && i < BattleData.getInstance().soldiers.Count; i++)
				{
					BattleRole soldier = (BattleRole)BattleData.getInstance().soldiers[i];
					soldier.play();
					soldier.alwaysPlay();
				}
			}
			
			// Input and camera paths are frozen during the opening and on the result screen, where
			// the orbit below takes over.
			if (state != Battle.STATE_VIEW_ENEMY && state != Battle.STATE_VIEW_FIELD &&  state != Battle.STATE_BATTLE_END_RESULT)
			{
				checkTouch();
				moveCamera();
				rotateCamera();
			}
			
			if (state == Battle.STATE_BATTLE_END_RESULT)
			{
				if(!isReplay)
				{
					// The win panel model plays its idle animation each frame, and the exp and
					// energy bars advance.
					if(uiRole!=null)
					{
						uiRole.animation.Play("BattleWait");
					}
					doAddExp();
					doReduceEnergy();
				}
				
				// Auto-close countdown. With closeWaitSecond 6 and 2.3 seconds gone, the label
				// shows Ceiling(3.7) = 4, and quit() runs once more than 6 seconds have passed.
				if (closeStartTime != 0)
				{
					if (Time.time - closeStartTime > closeWaitSecond)
					{
						quit();
					}
					else
					{
						closeLabel.text = Math.Ceiling(closeWaitSecond - (Time.time - closeStartTime)) + "秒后自动退出";
					}
				}

				// On the result screen the camera orbits battleCenter at 30 degrees per second.
				if (rotateCameraOnResult)
				{
					battleCamera3D.transform.RotateAround(battleCenter, Vector3.up, 30 * Time.deltaTime);
				}
				
			}
            // Debug trace of the current state, printed when the background is turned off.
            if(!showBackground)
            {
			    Print.printWarning("state=" + state);
	        }
		}

        /// <summary>
        /// Runs when a camera position path ends. It shows the pending hint hand at the screen
        /// point of showHandTargetPos.
        /// </summary>
        private void onCameraMoveEnd()
        {
            if (toShowHandAfterCameraMove)
            {
                getInstance().showHand(Sdk.Tools.getUIPosByWorldPos(currBattleCamera.GetComponent<Camera>(),showHandTargetPos,true), true);
                toShowHandAfterCameraMove = false;
            }
        }

		
		/// <summary>
		/// Plays the two camera paths set by setCameraMovePath or lookAtBattleRole. Position and
		/// look target move independently at CAMERA_MOVE_SPEED_BATTLE per second. Each path ends by
		/// setting its endpoints back to the idle marker: zero for position and one for target.
		/// </summary>
		private void moveCamera()
		{
			// The position is interpolated before the percent grows, so the first frame shows the
			// exact start point.
			if (cameraStartPos != Vector3.zero && cameraEndPos != Vector3.zero)
			{
				battleCamera3D.transform.position = Vector3.Lerp(cameraStartPos, cameraEndPos, moveCameraPercent);
				moveCameraPercent += BattleConfig.CAMERA_MOVE_SPEED_BATTLE * Time.deltaTime;
				if (moveCameraPercent >= 1)
				{
					// Resetting to zero stops the path. The camera stays where the last lerp left
					// it.
					cameraStartPos = Vector3.zero;
					cameraEndPos = Vector3.zero;
					moveCameraPercent = 0;

                    onCameraMoveEnd();
				}
			}
			
			// Vector3.one marks the target path as idle, so a real target at (1,1,1) would never
			// be followed.
			if (cameraTargetStartPos != Vector3.one && cameraTargetEndPos != Vector3.one)
			{
				currCameraTargetPos = Vector3.Lerp(cameraTargetStartPos, cameraTargetEndPos, moveCameraTargetPercent);
				battleCamera3D.transform.LookAt(currCameraTargetPos);
				moveCameraTargetPercent += BattleConfig.CAMERA_MOVE_SPEED_BATTLE * Time.deltaTime;
				if (moveCameraTargetPercent >= 1)
				{
					cameraTargetStartPos = Vector3.one;
					cameraTargetEndPos = Vector3.one;
					moveCameraTargetPercent = 0;
				}
			}
		}

		
		/// <summary>
		/// Turns the camera around its look target by rotateSpeed × CAMERA_ROTA_SPEED degrees each
		/// frame, keeping the same distance. rotateSpeed then decays by damp. A speed of 0.02 gives
		/// four more frames of rotation: 0.02, 0.015, 0.01, 0.005, then 0.
		/// </summary>
		private void rotateCamera()
		{
			if (isAllowTouch() && rotateSpeed != 0)
			{
				//阻尼减弱
				Vector3 rotation = battleCamera3D.transform.rotation.eulerAngles;
				float distance = Vector3.Distance(battleCamera3D.transform.position, currCameraTargetPos);
				rotation += new Vector3(0, rotateSpeed * BattleConfig.CAMERA_ROTA_SPEED, 0);
				
				Vector3 dir=Quaternion.Euler(rotation)*new Vector3(0, 0, -distance);//摄影机相对位置
				battleCamera3D.transform.position = dir+currCameraTargetPos;
				battleCamera3D.transform.LookAt(currCameraTargetPos, Vector3.up);

				// A negative speed moves up toward zero in the same steps and never overshoots
				// past zero.
				if (damp > 0)
				{
					if (rotateSpeed > 0)
					{
						if (rotateSpeed - damp > 0)
						{
							rotateSpeed -= damp;
						}
						else
						{
							rotateSpeed = 0;
						}
					}
					else if (rotateSpeed < 0)
					{
						if (rotateSpeed + damp < 0)
						{
							rotateSpeed += damp;
						}
						else
						{
							rotateSpeed = 0;
						}
					}
				}
			}
		}
		
		/************************************************
		 * 
		 * 战斗方法
		 * 
		*************************************************/
		
		public void showSandTimer(int roleId,bool show)
		{
			// Shows or hides the sand timer of every soldier with this id. Soldiers with no
			// sandglass object are skipped.
			for (int i = 0; BattleData.getInstance().soldiers != null && i < BattleData.getInstance().soldiers.Count; i++)
			{
				BattleRole role=(BattleRole)BattleData.getInstance().soldiers[i];
				if (role.id == roleId && role.sandglassObj != null)
				{
					role.sandglassObj.SetActive(show);
				}
			}
		}

		/// <summary>
		/// Calls the single-id version for each id. A null array does nothing.
		/// </summary>
		public void showSandTimer(int[] roleIds, bool show)
		{
			for (int i = 0; roleIds != null && i < roleIds.Length; i++)
			{
				showSandTimer(roleIds[i],show);
			}
		}

		/// <summary>
		/// Debug dump of each role's HP, friends first and then enemies.
		/// </summary>
		public void printBlood()
		{
			for (int i = 0; BattleData.getInstance().soldiers != null && i < BattleData.getInstance().soldiers.Count; i++)
			{
				BattleRole role = (BattleRole)BattleData.getInstance().soldiers[i];
				if (role.isFriend)
				{
					Print.printWarning(role.name + "(" + role.id + "):" + role.hp);
				}
			}
			for (int i = 0; BattleData.getInstance().soldiers != null && i < BattleData.getInstance().soldiers.Count; i++)
			{
				BattleRole role = (BattleRole)BattleData.getInstance().soldiers[i];
				if (!role.isFriend)
				{
					Print.printWarning(role.name + "(" + role.id + "):" + role.hp);
				}
			}
		}

		/// <summary>
		/// Enters STATE_BATTLE without setState, so none of its camera, label or menu work runs.
		/// </summary>
		public void startBattleTurn()
		{
			state = STATE_BATTLE;
		}

		
		/// <summary>
		/// 产生所有角色的随机命令
		/// </summary>
		public void roleAutoCommand()
		{
			// Builds one batch request with an entry {1: role id, 2: CMD_TYPE_LOCAL} for each
			// controlled role that has no command yet. Each of those roles is marked as sent and
			// its sand timer hidden. With no entries, nothing is sent and an error is logged.
			Dictionary<string, object> parameters = JSON.MakeDictionary();
			List<object> cmdList = JSON.MakeArray();
			for (int i = 0; i < BattleData.getInstance().ctrlRoleIds.Length; i++)
			{
				int roleId = BattleData.getInstance().ctrlRoleIds[i];
				BattleRole battleRole = BattleData.getInstance().getBattleRoleById(roleId);
				// Roles that already sent a command are left out, so a timeout after a partial
				// entry covers only the rest.
				if (!battleRole.haveReady())
				{
					Dictionary<string, object> param = JSON.MakeDictionary();
					param["1"] = battleRole.id;
					param["2"] = (byte)BattleConfig.CMD_TYPE_LOCAL;
					cmdList.Add(param);
					battleRole.setHaveSendCmd();
					//隐藏沙漏
					getInstance().showSandTimer(battleRole.id, false);
				}
			}
			if (cmdList.Count > 0)
			{
				parameters[BattleConfig.BATCH_COMMAND_LIST + ""] = cmdList;
				Net.sendAct(HttpAct.ACT_BATCH_COMMAND, JSON.ToJson(parameters, false));
			}
			else
			{
				Print.printError("cmdArr.Count==null?"); 
			}
		}
		
		/// <summary>
		/// 角色接受指令
		/// </summary>
		/// <param name="role"></param>
		/// <param name="cmd"></param>
		public void receiveCommand(int roleId, Command command)
		{
			// Gives the command to the living soldier with this id. As a side effect, every dead
			// soldier gets Command.noneActCommand, whatever id was passed.
			for (int i = 0; BattleData.getInstance().soldiers != null && i < BattleData.getInstance().soldiers.Count; i++)
			{
				BattleRole role = (BattleRole)BattleData.getInstance().soldiers[i];
				if (role.hp > 0)
				{
					if (role.id == roleId)
					{
						role.setCommand(command);
					}
				}
				else
				{
					//死了的委托指令
					role.setCommand(Command.noneActCommand);
				}
			}
		}
		
		//回合结束
		private void turnEnd()
		{
			// Finishes a turn. Queued buff removals are applied first. A live battle then reports
			// the turn end with the main role's id and waits; a replay either moves to its next
			// recorded turn or ends the battle.
			Dictionary<string, object> parameters = JSON.MakeDictionary();
			parameters[BattleConfig.TURN_END_CONTROL_ROLE_ID + ""] = GameData.mainRole.Id;
			execReduceBuff();

            if(!isReplay)
            {
                Net.sendAct(HttpAct.ACT_TURN_END, JSON.ToJson(parameters, false));
                setState(STATE_TURN_END_WAIT);
            }
            else
            {
                // With three recorded turns, turnIndex goes 0 to 1 to 2. The turnEnd after turn 2
                // sets the winners and enters STATE_BATTLE_END.
                if (turnIndex < turnDataArr.Length - 1)
                {
                    turnIndex++;
                    setState(STATE_COMMAND_NEWTURN);
                }
                else
                {
                    //改变胜者状态
                    if (winIds != null)
                    {
                        for (int i = 0; i < winIds.Length;i++ )
                        {
                            for (int j = 0; j < BattleData.getInstance().soldiers.Count; j++)
                            {
                                BattleRole soldier = (BattleRole)BattleData.getInstance().soldiers[j];
                                // The replay's winner ids get the win state before the end
                                // animation.
                                if (soldier.id == winIds[i]) //winIds只有对方胜的时候才有数据
                                {
                                    soldier.setState(StaticData.STATE_WIN);
                                }
                            }
                        }
                    }
                    
                    setState(STATE_BATTLE_END);
                }
            }
		}

        //一个回合战斗开始时就消减buff
        private void execReduceBuff()
        {
            // Each entry is [roleId, buffNum]. Roles that are not found are skipped, and the list
            // is cleared so each removal happens once.
            if (reduceBuffResult != null)
            {
                for (int i = 0; i < reduceBuffResult.Count; i++)
                {
                    JSONObject resultObj = reduceBuffResult[i];
                    int roleId = resultObj[0];
                    int buffNum = resultObj[1];
                    BattleRole role = BattleRoleLib.getBattleRoleById(roleId);
                    if(role!=null)
                    {
                        role.removeBuff(buffNum);
                    }
                }
                reduceBuffResult = null;
            }
        }
		
		
		/// <summary>
		/// Byte index of the next group in groupOrderJson. A turn can therefore have at most 255
		/// groups.
		/// </summary>
		private byte groupOrderIndex = 0;
		/// <summary>
		/// Array of groups; each group is an array of role ids that act together.
		/// </summary>
		TinyJSON.JSONObject groupOrderJson;
		
		/// <summary>
		/// Starts a new turn's order from the first group.
		/// </summary>
		public void setFighterOrder(TinyJSON.JSONObject orderJson)
		{
			groupOrderIndex = 0;
			groupOrderJson = orderJson;
		}


		/// <summary>
		/// Replaces togetherRoleList with the roles of the next group and moves the index on. Ids
		/// that do not resolve still add an entry, and fight() skips those entries.
		/// </summary>
		public void updateTogetherRoleList()
		{
			if (groupOrderJson != null)
			{
				BattleData.getInstance().togetherRoleList = new ArrayList();
				TinyJSON.JSONObject subJson = groupOrderJson[groupOrderIndex];
				
				for (int i = 0; subJson != null && i < subJson.Count; i++)
				{
					BattleRole soldier = BattleData.getInstance().getBattleRoleById(subJson[i]);
					BattleData.getInstance().togetherRoleList.Add(soldier);
				}
				
				groupOrderIndex++;
			}
		}

		/// <summary>
		/// The flat list of per-actor results for the whole turn, used in order across groups. Its
		/// order has to match the role order inside groupOrderJson.
		/// </summary>
		private TinyJSON.JSONObject fighterCmdAndResultJson;
		/// <summary>
		/// Incremented once for each entry in togetherRoleList, null ones included.
		/// </summary>
		private int fighterCmdIndex;

		/// <summary>
		/// Sets the turn's result list and starts again from the first entry.
		/// </summary>
		public void setFighterCmdAndResult(TinyJSON.JSONObject cmdAndResult)
		{
			fighterCmdAndResultJson = cmdAndResult;
			fighterCmdIndex = 0;
		}

		/// <summary>
		/// The authoritative HP/MP snapshot applied by correctHPMP at the end of the turn.
		/// </summary>
		private TinyJSON.JSONObject rolesLeftHPMP;

		public void setRolesLeftHPMP(TinyJSON.JSONObject leftHPMP)
		{
			rolesLeftHPMP = leftHPMP;
		}

		/// <summary>
		/// The turn's buff execution data, passed whole to every soldier's execBuff in STATE_BUFF.
		/// </summary>
		TinyJSON.JSONObject buffExecResult;
		/// <summary>
		/// Buff removals applied at the next turnEnd, then cleared.
		/// </summary>
		TinyJSON.JSONObject reduceBuffResult;

		/// <summary>
		/// 设置受buff影响的角色
		/// </summary>
		/// <param name="roleId"></param>
		public void setBuffExecResult(TinyJSON.JSONObject buffResult)
		{
			// STATE_BUFF reads this to decide between STATE_BUFF_WAIT and going straight to
			// STATE_BATTLE.
			buffExecResult = buffResult;
		}

        /// <summary>
        /// Stored until execReduceBuff consumes it at turnEnd.
        /// </summary>
        public void setReduceBuffResult(TinyJSON.JSONObject reduce)
        {
            reduceBuffResult = reduce;
        }

		/// <summary>
		/// Overwrites each listed role's HP and MP from three parallel arrays (ids, hp, mp) and
		/// refreshes its bars. Ids that do not resolve are skipped.
		/// </summary>
		public void correctHPMP()
		{
			if (rolesLeftHPMP != null)
			{
				TinyJSON.JSONObject idsObj = rolesLeftHPMP["1"];
				TinyJSON.JSONObject hpsObj = rolesLeftHPMP["18"];
				TinyJSON.JSONObject mpsObj = rolesLeftHPMP["19"];

				for (int i = 0; idsObj != null && i < idsObj.Count; i++)
				{
					int id = idsObj[i];
					int hp = hpsObj[i];
					int mp = mpsObj[i];
					BattleRole role = BattleData.getInstance().getBattleRoleById(id);
					if (role != null)
					{
                        //由活变死
                        if (role.hp > 0 && hp <= 0)
                        {
                            // A role that goes from alive to HP ≤ 0 is zeroed and moved to state 9
                            // first, unless it is already there.
                            role.hp = 0;
                            if (role.state != 9)
                            {
                                role.setState(9);
                            }
                        }

                        role.hp = hp;
						role.mp = mp;
						// The bars show fractions of the maximum: 30 of 120 HP gives 0.25.
						MGRBattleNames.getInstance().SetHP(role.getBodyObject(), (float)role.hp / (float)role.hpMax);
						MGRBattleNames.getInstance().SetMP(role.getBodyObject(), (float)role.mp / (float)role.mpMax);
					}
				}
			}
		}
		
		/// <summary>
		/// Returns true when the next group may act. It returns false while any role is still
		/// acting. It also returns false once every group has been used, after running the
		/// end-of-turn sequence.
		/// </summary>
		public bool checkAllowNextFight()
		{
			//检测是否还有角色在执行动作
			for (int i = 0; BattleData.getInstance().soldiers != null && i < BattleData.getInstance().soldiers.Count; i++)
			{
				BattleRole role = (BattleRole)BattleData.getInstance().soldiers[i];
				if (role.isInActing())
				{
                   if (!showBackground)
                   {
				    Print.printString(role.id + "." + role.name + "isInActing");
				    Print.printString(role.name + ".state=" + role.state);
                   }

					return false;
				}
			}
			
			// The turn-1 divider is printed on every call during turn 1.
			if (turnCount == 1)
			{
                Print.printString("第" + turnCount + "回合---------------------------------------");
			}
			
			// With three groups, the check fires once groupOrderIndex reaches 3, that is, after
			// the third group has acted and finished.
			if (groupOrderJson != null && groupOrderIndex > groupOrderJson.Count - 1)
			{
				/*小回合*/
                turnCount++;
				// Order matters: HP/MP are corrected before the roles are reset, and turnEnd runs
				// last, because it may start the next replay turn or end the battle.
				batchCount = 0;
				correctHPMP();
                setState(STATE_TURN_END_WAIT);
                roleReset();
				turnEnd();
				return false;
			}
			return true;
		}

        /// <summary>
        /// Adds the buff to every soldier with this id.
        /// </summary>
        public void addBuffToRole(int roleId, int buffNum)
        {

            for (int i = 0; i < BattleData.getInstance().soldiers.Count; i++)
            {
                BattleRole role = (BattleRole)BattleData.getInstance().soldiers[i];
                if (role.id == roleId)
                {
                    role.addBuff(buffNum);
                }
            }
        }

		/// <summary>
		/// Calls battleReset on each soldier and then puts the living ones back in position.
		/// </summary>
		private void roleReset()
		{
			for (int i = 0; BattleData.getInstance().soldiers != null && i < BattleData.getInstance().soldiers.Count; i++)
			{
				BattleRole soldier = (BattleRole)BattleData.getInstance().soldiers[i];
				soldier.battleReset();
			}
            
			resetPosition();
		}

        /// <summary>
        /// Before a group acts, every role whose result is a defend command is put into defence, so
        /// defence is in place before the attacks land. It runs again for each group.
        /// </summary>
        private void preActiveDefence()
        {

			for (int i = 0; fighterCmdAndResultJson != null && i < fighterCmdAndResultJson.Count; i++)
			{
				TinyJSON.JSONObject subData = fighterCmdAndResultJson[i];
				// The value under CMD_FIGHT_CMD_TYPE is the role id that fight() also reads as the
				// acting role.
				int target = subData[BattleConfig.CMD_FIGHT_CMD_TYPE + ""];
				Byte cmdType = subData[BattleConfig.CMD_FIRST_CMD_TYPE + ""];
				if (cmdType == BattleConfig.CMD_TYPE_DEF)
				{
					BattleRole role = BattleData.getInstance().getBattleRoleById(target);
                    if(role.isLive())
				    {
					    role.setInDefence(true);
				    }
				}
			}
        }

		/// <summary>
		/// Moves every living, present role back to its stored position, undoing guard moves and
		/// similar shifts.
		/// </summary>
		private void resetPosition()
		{
			for (int i = 0; i < BattleData.getInstance().soldiers.Count; i++)
			{
				BattleRole role = (BattleRole)BattleData.getInstance().soldiers[i];
                if (role.isLive() && !role.isEscape && !role.isFlyout)
				{
					role.changePosition(role.position);
				}
			}
		}
		
		//下一回合开始，服务端返回当前回合的战斗数据处理完毕并成功返回
		public void nextTurn()
		{
			//重置状态
            if (haveChat)
            {
                // A chat still pending at the turn change switches auto battle off.
                autoBattle = false;
            }
            // The new turn begins through the normal turn-start entry work.
            getInstance().setState(Battle.STATE_COMMAND_NEWTURN);
		}

		/// <summary>
		/// Runs each STATE_BATTLE frame. When checkAllowNextFight allows it, it takes the next
		/// group, parses one result per member into a Command with BattleResults, and has the role
		/// execute it.
		/// </summary>
		private void fight()
		{
			//战斗前检查
			if (checkAllowNextFight())
			{
                // Defence is set before any result in this group runs.
                preActiveDefence();
				//修正一个回合里的多个角色,把做出指令的角色数据取出
				updateTogetherRoleList();
				//一个小批次的角色开始动作
				for (int i = 0; BattleData.getInstance().togetherRoleList != null && i < BattleData.getInstance().togetherRoleList.Count; i++)
				{
					// Null entries still use up a result, so results stay lined up with the
					// actors.
					BattleRole currFighter = (BattleRole)BattleData.getInstance().togetherRoleList[i];

					JSONObject cmdResult = null;
                    // If the index is past the end, the result array, the index and the stack
                    // trace are logged.
                    try
                    {
                        cmdResult = fighterCmdAndResultJson[fighterCmdIndex];
                    }
                    catch(Exception e)
                    {
                        Print.printError("fighterCmdAndResultJson=" + fighterCmdAndResultJson.ToJson());
                        Print.printError("fighterCmdIndex=" + fighterCmdIndex);
                        Print.printError(e.StackTrace);
                    }

					fighterCmdIndex++;
					
					Command cmd = new Command();
					cmd.commandType =cmdResult[BattleConfig.CMD_FIRST_CMD_TYPE+""];
					// The acting role's id, stored under the same key that preActiveDefence reads.
					int fromId=cmdResult[BattleConfig.CMD_FIGHT_CMD_TYPE+""];

					//不同指令结果解析方式不同
					//普通攻击命令
					if (cmd.commandType == BattleConfig.CMD_TYPE_ATK)
					{
						// An attack has one target. The flags arrive as single values, and each is
						// compared with its RESULT_* constant.
						cmd.targetId = cmdResult[BattleConfig.CMD_TYPE_ATK_TARGET_ID+""];
						// A non-zero id names a role that steps in to guard the target.
						int guarderId = cmdResult.optInt(BattleRole.INTERVENE_ROLE_ID+"");

						Byte isRepulsed = (Byte)cmdResult.optInt(BattleConfig.RES_FROM_REPULSE + "");
						Byte isCriticalHit = (Byte)cmdResult.optInt(BattleConfig.ATTACK_RESULT_IS_CRITICAL+"");
						Byte isHitBack = (Byte)cmdResult.optInt(BattleConfig.RES_TO_HITBACK + "");
						Byte isSuck = (Byte)cmdResult.optInt(BattleConfig.RES_TO_SUCK + "");
						Byte isMpshell = (Byte)cmdResult.optInt(BattleConfig.RES_TO_MPSHELL + "");
						Byte isStone = (Byte)cmdResult.optInt(BattleConfig.ATTACK_RESULT_IS_STONE+"");
						Byte isDodge = (Byte)cmdResult.optInt(BattleConfig.RES_TO_DODGE + "");
                        int addBuffNum = cmdResult.optInt(BattleConfig.RES_TO_ADD_BUFF + "");
                        int[] removeBuffArr = cmdResult.optIntArr(BattleConfig.RES_TO_REMOVE_BUFF + "");
                        Byte isDefence = (Byte)cmdResult.optInt(BattleConfig.RES_FROM_DEFENCE + "");

						BattleResult result = new BattleResult();
						result.fromRoleId = fromId;
						result.toRoleId = cmd.targetId;
                        // A flag counts as set only when it equals its RESULT_* constant exactly.
                        // Any other value counts as false.
                        result.isFlyout = isRepulsed == BattleConfig.RESULT_IS_REPULSE ? true : false;
                        result.isStone = isStone == BattleConfig.RESULT_IS_STONE ? true : false;
                        result.isDefence = isDefence == BattleConfig.RESULT_IS_DEFENCE ? true : false;
						
						SubResult subResult = new SubResult();
						subResult.isCriticalAtk = isCriticalHit == 1 ? true : false;
                        subResult.isHitBack = isHitBack == BattleConfig.RESULT_IS_HITBACK ? true : false;
                        subResult.isSuck = isSuck == BattleConfig.RESULT_IS_SUCK ? true : false;
                        subResult.isMpshell = isMpshell == BattleConfig.RESULT_IS_MPSHELL ? true : false;
                        subResult.isDodge = isDodge == BattleConfig.RESULT_IS_DODGE ? true : false;
                        
                        if (addBuffNum != 0)
						{
							subResult.addBuffNum = addBuffNum;
						}
						// The guard moves protectFrontDist in front of the target. Friends stand
						// on +x, so for a friendly target the guard moves toward -x, the enemy
						// side.
						if (guarderId != 0)
						{

                            BattleRole target = BattleData.getInstance().getBattleRoleById(cmd.targetId);
                            BattleRole guarder = BattleData.getInstance().getBattleRoleById(guarderId);
							if(guarder!=null)
                            {
                                result.guarder = guarder;
                                target.myGuarder = guarder;
								guarder.changePosition(target.position + (target.isFriend ? new Vector3(-BattleConfig.protectFrontDist,0,0) : new Vector3(BattleConfig.protectFrontDist,0,0)));
								guarder.setInDefence(true);
                            }
						}

						// For a plain attack only the first element of each change array is used.
						int[] toRoleHpChange = cmdResult.optIntArr(BattleConfig.RES_TO_CHANGE_HP + "");
						if (toRoleHpChange != null)
						{
							subResult.toRoleHpChange = toRoleHpChange[0];
						}

						int[] toRoleMpChange=cmdResult.optIntArr(BattleConfig.RES_TO_CHANGE_MP + "");
						if (toRoleMpChange != null)
						{
							subResult.toRoleMpChange = toRoleMpChange[0];
						}

						int[] fromRoleHpChange = cmdResult.optIntArr(BattleConfig.RES_FROM_CHANGE_HP +"");
						if (fromRoleHpChange != null)
						{
							subResult.fromRoleHpChange = fromRoleHpChange[0];
						}

                        // Every buff in the removal list is added to the one result.
                        for (int buffIndex = 0; removeBuffArr != null && buffIndex < removeBuffArr.Length; buffIndex++)
                        {
                            result.removeBuffNumArr=Sdk.Tools.addToIntArr(result.removeBuffNumArr, removeBuffArr[buffIndex]);
                        }

						result.addSubResult(subResult);
						cmd.setBattleResult(result);
						
						if (currFighter != null)
						{
							currFighter.setCommand(cmd);
							currFighter.execCommand();
						}

					}
					//技能
					else if (cmd.commandType == BattleConfig.CMD_TYPE_SKILL)
					{
                        // A skill result is read in one of two layouts. With useCombo > 0, arrays
                        // hold one entry per hit on the targets. Otherwise arrays list role ids,
                        // or id/value pairs, matched against each target.
                        short useCombo = (short)cmdResult.optInt(BattleConfig.ATTACK_RESULT_SKILL_USE_COMBO + "");
                        int[] fromRoleHpChangeArr = cmdResult.optIntArr(BattleConfig.RES_FROM_CHANGE_HP + "");
                        int[] toRoleHpChangeArr = cmdResult.optIntArr(BattleConfig.RES_TO_CHANGE_HP + "");
                        int[] toRoleMpChangeArr = cmdResult.optIntArr(BattleConfig.RES_TO_CHANGE_MP + "");
                        int[] hitBackTargetIds = cmdResult.optIntArr(BattleConfig.RES_TO_HITBACK + "");
                        int[] suckTargetIds = cmdResult.optIntArr(BattleConfig.RES_TO_SUCK + "");
                        int[] mpshellTargetIds = cmdResult.optIntArr(BattleConfig.RES_TO_MPSHELL + "");
                        int[] dodgeTargetIds = cmdResult.optIntArr(BattleConfig.RES_TO_DODGE + "");
                        int[] addBuffTargetIds = cmdResult.optIntArr(BattleConfig.RES_TO_ADD_BUFF + "");
                        int[] removeBuffTargerIds = cmdResult.optIntArr(BattleConfig.RES_TO_REMOVE_BUFF + "");

                        cmd.skillNum = cmdResult[BattleConfig.CMD_TYPE_SKILL_SKILL_NUM+""];
                        cmd.skillTargetIds = cmdResult.optIntArr(BattleConfig.CMD_TYPE_SKILL_TARGET_ID + "");
                        cmd.usedMP = cmdResult[BattleConfig.CMD_TYPE_SKILL_USE_MP+""];
						
						BattleResult[] results = null;
						
						if (cmd.skillTargetIds != null)
						{
							// One BattleResult per target id. With no target ids, the role runs an
							// empty Command.
							results = new BattleResult[cmd.skillTargetIds.Length];
							for (int j = 0; results != null && j < results.Length; j++)
							{
								results[j] = new BattleResult();
								results[j].fromRoleId = fromId;
								results[j].toRoleId = cmd.skillTargetIds[j];

                                // Summoned role data is registered again for each target, since
                                // this sits inside the per-target loop.
                                results[j].callRolesJsonArr = cmdResult.optJsonData(BattleRole.CALL_ROLES_FIX_DATA + "");
                                if (results[j].callRolesJsonArr != null)
                                {
                                    for (int k = 0; k < results[j].callRolesJsonArr.Count; k++)
                                    {
                                        TinyJSON.JSONObject subRoleJson = results[j].callRolesJsonArr[k];
                                        TinyJSON.JSONObject roleFixData = subRoleJson.optJsonData(BattleRole.CALL_ROLE_FIX_DATA + "");
                                        BattleRoleLib.addRoleFixData(roleFixData);
                                    }
                                }

                                // Combo mode uses the same single-value flags, combo count and
                                // removal list for every target.
                                if (useCombo > 0)
                                { 
                                   int guarder = cmdResult.optInt(BattleRole.INTERVENE_ROLE_ID + "");
                                   int isDef = cmdResult.optInt(BattleConfig.RES_FROM_DEFENCE + "");
                                   int isSto = cmdResult.optInt(BattleConfig.ATTACK_RESULT_IS_STONE + "");
                                   int isRep = cmdResult.optInt(BattleConfig.RES_FROM_REPULSE + "");

                                   results[j].isDefence = isDef == BattleConfig.RESULT_IS_DEFENCE ? true : false;
                                   results[j].isStone = isSto == BattleConfig.RESULT_IS_STONE ? true : false;
                                   results[j].isFlyout = isRep == BattleConfig.RESULT_IS_REPULSE ? true : false;
                                   results[j].useCombo = true;
                                   results[j].comboCount = useCombo;
                                   results[j].removeBuffNumArr = removeBuffTargerIds;

                                   // Only the first target can have a guard in combo mode.
                                   if (j == 0)
                                   {
                                       if (guarder != 0)
                                       {
                                           BattleRole target = BattleData.getInstance().getBattleRoleById(results[j].toRoleId);
                                           BattleRole guarder_2 = BattleData.getInstance().getBattleRoleById(guarder);
                                           if (guarder_2 != null)
                                           {
                                               target.myGuarder = guarder_2;
                                               results[j].guarder = guarder_2;
                                               guarder_2.changePosition(target.position + (target.isFriend ? new Vector3(-BattleConfig.protectFrontDist, 0, 0) : new Vector3(BattleConfig.protectFrontDist, 0, 0)));
                                           }
                                       }
                                   }

                                   // One SubResult per hit. With useCombo 3, hits 0 to 2 take
                                   // toRoleHpChangeArr[0..2], and each flag array entry equal to 1
                                   // marks that hit.
                                   for (int comboIndex = 0; comboIndex < useCombo;comboIndex++)
                                   {
                                       SubResult subResult = new SubResult();
                                       if (toRoleHpChangeArr != null)
                                       {
                                           subResult.toRoleHpChange = toRoleHpChangeArr[comboIndex];
                                       }
                                       if (toRoleMpChangeArr != null)
                                       {
                                           subResult.toRoleMpChange = toRoleMpChangeArr[comboIndex];
                                       }
                                       if (fromRoleHpChangeArr != null)
                                       {
                                           subResult.fromRoleHpChange = fromRoleHpChangeArr[comboIndex];
                                       }

                                       subResult.isHitBack = hitBackTargetIds[comboIndex] == 1 ? true : false;
                                       subResult.isSuck = suckTargetIds[comboIndex] == 1 ? true : false;
                                       subResult.isMpshell = mpshellTargetIds[comboIndex] == 1 ? true : false;
                                       subResult.isDodge = dodgeTargetIds[comboIndex] == 1 ? true : false;
                                       subResult.addBuffNum = addBuffTargetIds[comboIndex];

                                       results[j].addSubResult(subResult);
                                   }
                                }
                                else//普通技能
                                {

                                   // Normal mode reads the guard, repulse, defence and stone data
                                   // as arrays.
                                   int[] guarderArr = cmdResult.optIntArr(BattleRole.INTERVENE_ROLE_ID + ""); 
                                   int[] isRepulsedArr = cmdResult.optIntArr(BattleConfig.RES_FROM_REPULSE + "");
                                   int[] isDef = cmdResult.optIntArr(BattleConfig.RES_FROM_DEFENCE + "");
                                   int[] isSto = cmdResult.optIntArr(BattleConfig.ATTACK_RESULT_IS_STONE + "");


                                   SubResult subResult = new SubResult();

                                   if (toRoleHpChangeArr != null)
                                   {
                                       // HP and MP changes are matched to targets by position j.
                                       subResult.toRoleHpChange = toRoleHpChangeArr[j];
                                   }
                                   if (toRoleMpChangeArr != null)
                                   {
                                       subResult.toRoleMpChange = toRoleMpChangeArr[j];
                                   }

                                   // Repulse, defence, stone, hit-back, suck, mpshell and dodge
                                   // are lists of role ids. A target gets a flag when its id
                                   // appears anywhere in the list.
                                   for (int jj = 0; isRepulsedArr != null && jj < isRepulsedArr.Length; jj++)
                                   {
                                       if (isRepulsedArr[jj] == results[j].toRoleId)
                                       {
                                           results[j].isFlyout = true;
                                       }
                                   }

                               // Buff data comes as [id, buffNum, id, buffNum …]. For [12,5,14,7],
                               // target 14 gets buff 7. A trailing unpaired element is ignored.
                               for (int jj = 0; addBuffTargetIds != null && jj < addBuffTargetIds.Length - 1; jj += 2)
                                   {
                                       if (addBuffTargetIds[jj] == results[j].toRoleId)
                                       {
                                           subResult.addBuffNum = addBuffTargetIds[jj + 1];
                                       }
                                   }

                               // Removal pairs use the same [id, buffNum] layout, and one target
                               // may gather several removals.
                               for (int jj = 0; removeBuffTargerIds != null && jj < removeBuffTargerIds.Length - 1; jj += 2)
                               {
                                   if (removeBuffTargerIds[jj] == results[j].toRoleId)
                                   {
                                       results[j].removeBuffNumArr = Sdk.Tools.addToIntArr(results[j].removeBuffNumArr, removeBuffTargerIds[jj + 1]);
                                   }
                               }

                                   for (int jj = 0; isDef != null && jj < isDef.Length; jj++)
                                   {
                                       if (isDef[jj] == results[j].toRoleId)
                                       {
                                           results[j].isDefence = true;
                                       }
                                   }

                                   for (int jj = 0; isSto != null && jj < isSto.Length; jj++)
                                   {
                                       if (isSto[jj] == results[j].toRoleId)
                                       {
                                           results[j].isStone = true;
                                       }
                                   }

                                   // Guards are matched to targets by position j. A zero or
                                   // missing entry means that target has no guard.
                                   if (guarderArr != null && j < guarderArr.Length && guarderArr[j] != 0)
                                   {
                                       BattleRole target = BattleData.getInstance().getBattleRoleById(results[j].toRoleId);
                                       BattleRole guarder_2 = BattleData.getInstance().getBattleRoleById(guarderArr[j]);
                                       if (guarder_2 != null)
                                       {
                                           target.myGuarder = guarder_2;
                                           results[j].guarder = guarder_2;
                                           guarder_2.changePosition(target.position + (target.isFriend ? new Vector3(-BattleConfig.protectFrontDist, 0, 0) : new Vector3(BattleConfig.protectFrontDist, 0, 0)));
                                       }

                                   }

                                   // The attacker's own HP change, taken from entry 0, is attached
                                   // only to the last target's result.
                                   if (j >= results.Length - 1)
                                   {
                                       if (fromRoleHpChangeArr != null)
                                       {
                                           subResult.fromRoleHpChange = fromRoleHpChangeArr[0];
                                       }
                                   }

                               for (int k = 0; hitBackTargetIds != null && k < hitBackTargetIds.Length; k++)
                                   {
                                       if (hitBackTargetIds[k] == results[j].toRoleId)
                                       {
                                           subResult.isHitBack = true;
                                       }
                                   }

                               for (int k = 0; suckTargetIds != null && k < suckTargetIds.Length; k++)
                                   {
                                       if (suckTargetIds[k] == results[j].toRoleId)
                                       {
                                           subResult.isSuck = true;
                                       }
                                   }

                               for (int k = 0; mpshellTargetIds != null && k < mpshellTargetIds.Length; k++)
                                   {
                                       if (mpshellTargetIds[k] == results[j].toRoleId)
                                       {
                                           subResult.isMpshell = true;
                                       }
                                   }

                               for (int k = 0; dodgeTargetIds != null && k < dodgeTargetIds.Length; k++)
                                   {
                                       if (dodgeTargetIds[k] == results[j].toRoleId)
                                       {
                                           subResult.isDodge = true;
                                       }
                                   }

                                   results[j].addSubResult(subResult);
                               }
                            }

							cmd.setBattleResult(results);
							if (currFighter != null)
							{
								currFighter.setCommand(cmd);
								currFighter.execCommand();
							}
						}
						else
						{
							// A skill with no targets runs as an empty Command.
							if (currFighter != null)
							{
								currFighter.setCommand(new Command());
								currFighter.execCommand();
							}
						}
					}
					//道具
					else if (cmd.commandType == BattleConfig.CMD_TYPE_ITEM)
					{
						// An item has one target and uses only the first element of the HP and MP
						// change arrays.
						int[] hpChange = cmdResult.optIntArr(BattleConfig.RES_TO_CHANGE_HP + "");
						int[] mpChange = cmdResult.optIntArr(BattleConfig.RES_TO_CHANGE_MP + "");

						cmd.itemType = cmdResult[BattleConfig.CMD_TYPE_ITEM_ITEM_TYPE + ""];
						cmd.itemNum = cmdResult[BattleConfig.CMD_TYPE_ITEM_ITEM_NUM + ""];
						cmd.targetId = cmdResult[BattleConfig.CMD_TYPE_ITEM_TARGET_ID + ""];
						Byte isCatched = (Byte)cmdResult.optInt(BattleConfig.RESULT_CATCH_INFO + "");

						BattleResult result = new BattleResult();
						result.fromRoleId = fromId;
						result.toRoleId = cmd.targetId;

						SubResult subResult = new SubResult();

						if (hpChange != null)
						{
							subResult.toRoleHpChange = hpChange[0];
						}

						if (mpChange != null)
						{
							subResult.toRoleMpChange = mpChange[0];
						}

						result.addSubResult(subResult);
						// A catch flag of 1 marks the target as caught.
						result.catchPet = isCatched == 1 ? true : false;
						cmd.setBattleResult(result);

						string alert = cmdResult.optString(BattleConfig.RES_ALERT+"");
						if (alert != null && !alert.Equals(string.Empty))
						{
							cmd.alert = alert;
						}
						
						if (currFighter != null)
						{
							currFighter.setCommand(cmd);
							currFighter.execCommand();
						}
						
					}
					else if (cmd.commandType == BattleConfig.CMD_TYPE_NONE)
					{
						// A no-action result can carry an alert text for the role to show.
						string alert=cmdResult.optString(BattleConfig.RES_ALERT+"");
						if (alert != null && !alert.Equals(string.Empty))
						{
							cmd.alert = alert;
						}
						
						if (currFighter != null)
						{
							currFighter.setCommand(cmd);
							currFighter.execCommand();
						}
					}
					else
					{
						// Other command types run with only commandType set.
						if (currFighter != null)
						{
							currFighter.setCommand(cmd);
							currFighter.execCommand();
						}
					}
				}
				
				// Raised after each group has started.
				BattleData.getInstance().turnStart = true;
			}
		}
		/************************************************
		 * 
		 * 游戏数据
		 * 
		*************************************************/


		public static JSONObject sendDataToGame(JSONObject json)
		{
			// Reads the role id, score, result code and reward block from the battle result. The
			// ids of dead roles are taken only when the code is 1 or 4. The call returns whatever
			// Game.BattleResultCallBack returns.
			int roleId=json.optInt("28");
            int score = json.optInt(BattleConfig.RESULT_CLIENT_SCORE + "");
            Byte win = (Byte)json.optInt("27");
			TinyJSON.JSONObject otherFightInfo = json.optJsonData(BattleConfig.RESULT_CLIENT_REWARDS + "");
			
			int[] dieIds = null;
			if (win == 1 || win == 4)
			{
                dieIds = json.optIntArr(BattleConfig.RESULT_CLIENT_DIE_ROLE_IDS + "");
			}

			if (otherFightInfo!=null)
			{
				Print.printWarning("发送给game的战斗结算数据=" + otherFightInfo.ToJson());
			}
			
			TinyJSON.JSONObject backJson = Game.GetInstance().BattleResultCallBack(win, roleId, dieIds, score, otherFightInfo);

			if (backJson != null)
			{
				Print.printWarning("game返回的结果数据=" + backJson.ToJson());
			}
			
			return backJson;
		}

        private string loseTipsStr;

        //胜负方式：只有奖励传0，否则传非0信息，是文字提示
        public void battleEnd(TinyJSON.JSONObject json)
        {
            // Stores the lose tip, puts every listed winner into the win state, keeps the JSON for
            // the result screen, and starts the end animation.
            loseTipsStr = json.optString(BattleConfig.RESULT_CLIENT_LOSE_TIPS + "");
			int[] winIds = json.optIntArr(BattleConfig.RESULT_WIN_ROLE_ID + "");
			if (winIds != null)
			{
				for (int i = 0; i < winIds.Length;i++ )
				{
					for (int j = 0; j < BattleData.getInstance().soldiers.Count; j++)
					{
						BattleRole soldier = (BattleRole)BattleData.getInstance().soldiers[j];
						if (soldier.id == winIds[i])
						{
							soldier.setState(StaticData.STATE_WIN);
						}
					}
				}
			}
			// This must be stored before the setState call below, because STATE_BATTLE_END reads
			// its win flag.
			battleResultData = json;
			setState(Battle.STATE_BATTLE_END);
		}

        /// <summary>
        /// The pending turn chat text. setChatMsg sets it and OnTalkDone clears it.
        /// </summary>
        private string chatMsg;

        /// <summary>
        /// Sets the chat text and marks it pending. startChat shows it.
        /// </summary>
        public void setChatMsg(string msg)
        {
            chatMsg = msg;
            haveChat = true;
        }


        /// <summary>
        /// Shows chatMsg in the talk box, setting the box up on first use, and subscribes
        /// OnTalkDone to its completion event. An empty or null message does nothing.
        /// </summary>
        public void startChat()
        {
            if (chatMsg != null && !chatMsg.Equals(string.Empty))
            {
                if (battleTalk == null)
                {
                    battleTalk = UIStore.getInstance().chatAnchor.GetComponent<CMBattleTalk>();
                    UIStore.getInstance().dialogPfb.SetActive(true);
                    battleTalk.Setup();
                }

                battleTalk.Talk(chatMsg);
                // Each call adds another subscription to onTalkDone.
                battleTalk.onTalkDone += OnTalkDone;
            }
        }


		/// <summary>
		/// Adds up the local positions of the button and its three nearest ancestors, then shifts
		/// by half the standard screen. This assumes unit scale and needs at least three ancestors.
		/// Example: offsets (10,0), (100,-50) and (0,-200) give (110 + W/2, -250 + H/2).
		/// </summary>
		public Vector3 getBtnLocalPos(GameObject btn)
		{
			Vector3 resultPos = btn.transform.localPosition;
			resultPos += btn.transform.parent.transform.localPosition;
			resultPos += btn.transform.parent.transform.parent.transform.localPosition;
			resultPos += btn.transform.parent.transform.parent.transform.parent.transform.localPosition;
			resultPos += (new Vector3(Const.STANDARD_GAME_SCREEN_WIDTH / 2, Const.STANDARD_GAME_SCREEN_HEIGHT / 2, 0));
			return resultPos;
		}
		
		/// <summary>
		/// When the chat ends, command entry opens, the chat is cleared, and in the first and
		/// fourth tutorials the hint hand points at the attack or item button.
		/// </summary>
		public void OnTalkDone()
        {
            // The state changes before the chat is cleared. Nothing here depends on haveChat
            // during that call.
            setState(STATE_COMMAND_MENU);
            chatMsg = null;
            haveChat = false;
            
            if (battleType == Const.BATTLE_TYPE_STORY)
            {
				if (storyNum == Const.STORY_TEACH_1)
				{
					Vector3 handPos = getBtnLocalPos(UIMenu.getInstance().btnAttack);
					showHand(handPos, true);
				}
                else if (storyNum == Const.STORY_TEACH_4)
                {
                    Vector3 handPos = getBtnLocalPos(UIMenu.getInstance().btnItem);
                    showHand(handPos, true);
                }
            }
        }

        public void setClientResultData(TinyJSON.JSONObject json)
        {
            clientResultData = json;
        }

        /// <summary>
        /// Builds the end screen from the win code. Random and story battles use the win, escape
        /// (0) or lose panel. battleType 3 uses the PvP panel. Other types only hide the turn
        /// label.
        /// </summary>
        public void showBattleResultUI(TinyJSON.JSONObject json)
        {
			int win=(int)json[BattleConfig.RESULT_CLIENT_WIN+""];
			   

			if (battleType == Const.BATTLE_TYPE_RANDOM ||
					battleType == Const.BATTLE_TYPE_STORY)
				{
					if (win == BattleConfig.RESULT_CLIENT_WIN_WIN)
					{
						rotateCameraOnResult = true;
						
						// On a win, a fresh copy of the first controlled role's model, without
						// buffs, is shown on the win panel.
						if (BattleData.getInstance().ctrlRoleIds!=null && BattleData.getInstance().ctrlRoleIds.Length > 0)
						{
							int roleId = BattleData.getInstance().ctrlRoleIds[0]; 
							BattleRole role = BattleData.getInstance().getBattleRoleById(roleId);
							if (role != null)
							{
                                role.removeAllBuff();
                                // setBodyObject points the role at this UI copy, so the weapon is
                                // attached to it.
                                uiRole = (GameObject)GameObject.Instantiate(role.battleRoleFixData.resource);
								role.setBodyObject(uiRole);
                                BattleRoleLib.attachWeapon(role);
								
								// The model is moved to the UI layer so the battle UI camera draws
								// it.
								NGUITools.SetLayer(uiRole,BattleConfig.battleUILayer);

                                Camera camera = battleUIRoot.transform.Find("Camera").gameObject.GetComponent<Camera>();
								
								// Every look-at driver in the model is pointed at the UI camera.
								CTLLookAt[] lookAtCMDrive=uiRole.GetComponentsInChildren<CTLLookAt>();
								for (int i = 0; lookAtCMDrive != null && i < lookAtCMDrive.Length; i++)
								{
									lookAtCMDrive[i].SetCamera(camera);
								}


                                uiRole.transform.parent = UIStore.getInstance().winPanel.transform;
                                uiRole.transform.localPosition = new Vector3(-225, -205, 150);
                                uiRole.transform.localScale = new Vector3(205, 205, 205);
                                uiRole.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));


							}
						}
						
						closeLabel = Sdk.Tools.findObjInChildAll(UIStore.getInstance().winPanel,"closeLabel").GetComponent<UILabel>();
						
						
						// With reward data, rows animate in and the last one starts the countdown.
						// Without it, the countdown starts at once.
						if (clientResultData != null)
						{
							addExpList = new ArrayList();
							
							float expObjHeight = 69.6f;
							float expObjUp = 0;
							
							// Rows wait until the last row sets this static flag, so all bars fill
							// together.
							Battle.AddExpObj.startAddExp = false;
							
							GameObject huoliObj= Sdk.Tools.findObjInChildAll(UIStore.getInstance().winPanel,"huoli");
							energySprite = Sdk.Tools.findObjInChildAll(huoliObj,"energy").GetComponent<UISprite>();
							energyTxt = Sdk.Tools.findObjInChildAll(huoliObj,"value").GetComponent<UILabel>();
							UILabel changeTxt = Sdk.Tools.findObjInChildAll(huoliObj,"change").GetComponent<UILabel>();
							
							// Indexes 1, 2 and 3 of the energy entry are the remaining value, the
							// maximum and the cost. With 80 remaining of 100 and a cost of 5, the
							// label shows -5 and the bar drains from 0.85 to 0.80 over DELAY_TIME.
							TinyJSON.JSONObject vitData=clientResultData[BattleConfig.RESULT_CLIENT_WIN_HUOLI];
							// The animation is set up only when the maximum is non-zero, which
							// also avoids dividing by zero.
							if (vitData != null && vitData[2] != 0)
							{
								changeTxt.text = (-(int)vitData[3]) + "";
								energyStartNum = (int)vitData[1] + (int)vitData[3];
								energyEndNum = (int)vitData[1];
								energyMaxNum = (int)vitData[2];
								energyStart = (float)energyStartNum / (float)energyMaxNum;
								energyEnd = (float)energyEndNum / (float)energyMaxNum;
								reduceEnergySpeed = (energyStart - energyEnd) / StaticData.DELAY_TIME;
								energySprite.fillAmount = energyStart;
							}
							
							TinyJSON.JSONObject moneyInfo=clientResultData.optJsonData(BattleConfig.RESULT_CLIENT_WIN_MONEY);
							TinyJSON.JSONObject otherItemInfo=clientResultData.optJsonData(BattleConfig.RESULT_CLIENT_WIN_ITEM);
							
							TinyJSON.JSONObject roleInfoArr = clientResultData[BattleConfig.RESULT_CLIENT_WIN_EXP];
							// Each entry gives name, gain, level, exp, exp needed, level-up flag,
							// property text and the previous level/exp values, read by index 1 to
							// 10.
							if (roleInfoArr != null && roleInfoArr.Count > 0)
							{
								for (int i = 0; roleInfoArr != null && i < roleInfoArr.Count; i++)
								{
									TinyJSON.JSONObject subRoleInfoArr = roleInfoArr[i];
									
									string roleName = subRoleInfoArr[1];
									int addExp = subRoleInfoArr[2];
									int level = subRoleInfoArr[3];
									long exp = subRoleInfoArr[4];
									long lvUpExp = subRoleInfoArr[5];
									Byte levelup = subRoleInfoArr[6];
									string propInfo = subRoleInfoArr[7];
									
									int preLevel = subRoleInfoArr[8];
									long preExp = subRoleInfoArr[9];
									long preLvUpExp = subRoleInfoArr[10];
									
									GameObject roleinfoObj = (GameObject)Instantiate(UIStore.getInstance().roleInfoSample);
									roleinfoObj.transform.parent=UIStore.getInstance().winPanel.transform;
									roleinfoObj.transform.localScale=Vector3.one;
									// Rows start off to the right at x 500 and 69.6 units apart
									// going down. AddExpObj slides them in to x 0.
									roleinfoObj.transform.localPosition=new Vector3(500,expObjUp-i*expObjHeight,0);
									
									Battle.AddExpObj addExpObj = new Battle.AddExpObj();
									addExpObj.roleInfoObj = roleinfoObj;
									
									addExpObj.roleName = roleName;
									addExpObj.addExp = addExp;
									addExpObj.level = level;
									addExpObj.exp = exp;
									addExpObj.lvUpExp = lvUpExp;
									addExpObj.levelup = levelup;
									addExpObj.propInfo = propInfo;
									
									
									addExpObj.preLevel = preLevel;
									addExpObj.preExp = preExp;
									addExpObj.preLvUpExp = preLvUpExp;
									
									addExpObj.AddExpLabel = Sdk.Tools.findObjInChildAll(roleinfoObj,"AddExp").GetComponent<UILabel>();
									addExpObj.NameLabel = Sdk.Tools.findObjInChildAll(roleinfoObj,"NameLabel").GetComponent<UILabel>();
									addExpObj.ExpGreenSprite = Sdk.Tools.findObjInChildAll(roleinfoObj,"ExpGreen").GetComponent<UISprite>();
									addExpObj.LevelUpObj = Sdk.Tools.findObjInChildAll(roleinfoObj,"LevelUp");
									addExpObj.PropUpLabel = Sdk.Tools.findObjInChildAll(roleinfoObj,"PropUp").GetComponent<UILabel>();
									addExpObj.PropUpBack = Sdk.Tools.findObjInChildAll(roleinfoObj,"BlackBack");
									addExpObj.ExpNumberLabel = Sdk.Tools.findObjInChildAll(roleinfoObj,"ExpNumber").GetComponent<UILabel>();
									
									
									// The stat-up background is hidden when there is no property
									// text.
									if (propInfo == null || propInfo.Equals(string.Empty))
									{
										addExpObj.PropUpBack.SetActive(false);
									}
									
									// Each row starts 0.1 seconds after the one before it.
									addExpObj.delay = i * 0.1f;
									
									
									addExpList.Add(addExpObj);
									addExpObj.init();
									
									if (i == 0)
									{
										addExpObj.isFirst = true;
									}
									
									// The last row holds the energy, reward, close label and exit
									// button objects and shows them when it arrives.
									if (i == roleInfoArr.Count - 1)
									{
										addExpObj.isLast = true;
										addExpObj.huoliObj = huoliObj;
										if ((moneyInfo != null && moneyInfo.Count > 0) || (otherItemInfo != null && otherItemInfo.Count > 0))
										{
											addExpObj.awardObj = Sdk.Tools.findObjInChildAll(UIStore.getInstance().winPanel,"Award");
											
										}
										addExpObj.closeLabel = closeLabel;
										addExpObj.exitBtn = Sdk.Tools.findObjInChildAll(UIStore.getInstance().winPanel,"btnExit");
									}
								}
							}
							else
							{
								// With no exp rows, the rewards appear straight away.
								Sdk.Tools.findObjInChildAll(UIStore.getInstance().winPanel,"Award").SetActive(true);
							}
							
							// Money rows are stacked 32 units apart, then item rows 90 apart,
							// continuing down from the same offset.
							int awardStartX = -50;
							int awardStartY = 192;
							int itemCount = 0;
							
							
							GameObject awardSampleObj = Sdk.Tools.findObjInChildAll(UIStore.getInstance().winPanel,"awardSample");
							GameObject awardSampleObj_2 = Sdk.Tools.findObjInChildAll(UIStore.getInstance().winPanel,"awardSample2");
							
							GameObject scrollView = Sdk.Tools.findObjInChildAll(UIStore.getInstance().winPanel,"ScrollView");
							
							UIScrollBar scrollBar = Sdk.Tools.findObjInChildAll(UIStore.getInstance().winPanel,"ScrollBar").GetComponent<UIScrollBar>();
							
							for (int i = 0; moneyInfo != null && i < moneyInfo.Count; i++)
							{
								TinyJSON.JSONObject subMoney = moneyInfo[i];
								int amount=(int)subMoney[1];
								string icon=(string)subMoney[2];
								
								GameObject awardObj=(GameObject)Instantiate(awardSampleObj);
								UILabel amountLabel=Sdk.Tools.findObjInChildAll(awardObj,"amount").GetComponent<UILabel>();
								UISprite iconSprite=Sdk.Tools.findObjInChildAll(awardObj,"icon").GetComponent<UISprite>();
								amountLabel.text=amount+"";
								iconSprite.spriteName=icon;
								
								awardObj.transform.parent=scrollView.transform;
								awardObj.transform.localScale=Vector3.one;
								awardObj.transform.localPosition=new Vector3(awardStartX,awardStartY+itemCount,0);
								awardObj.SetActive(true);
								itemCount-=32;
							}
							
							for (int i = 0; otherItemInfo != null && i < otherItemInfo.Count; i++)
							{
								TinyJSON.JSONObject subMoney = otherItemInfo[i];
								string name=(string)subMoney[0];
								int amount=(int)subMoney[1];
								string icon=(string)subMoney[2];
								Byte show = 0;
								// An optional fourth element set to 1 shows the lock icon.
								if (subMoney.Count >= 4)
								{
									show = (Byte)subMoney[3];
								}
								
								GameObject awardObj=(GameObject)Instantiate(awardSampleObj_2);
								UILabel nameLabel=Sdk.Tools.findObjInChildAll(awardObj,"name").GetComponent<UILabel>();
								UITexture iconTexture=Sdk.Tools.findObjInChildAll(awardObj,"icon").GetComponent<UITexture>();
								GameObject lockObj=Sdk.Tools.findObjInChildAll(awardObj,"lockIcon");

                                if (show == 1)
                                {
                                    lockObj.SetActive(true);
                                }

								// Amounts above 1 are added to the name, for example "Potion" with
								// 3 shows as Potionx3.
								if (amount > 1)
								{
									nameLabel.text=name+"x"+amount;
								}
								else
								{
									nameLabel.text=name;
								}
								iconTexture.mainTexture=Sdk.Tools.Load(icon) as Texture2D;
								awardObj.transform.parent = scrollView.transform;
								awardObj.transform.localScale = Vector3.one;
								awardObj.transform.localPosition = new Vector3(awardStartX, awardStartY + itemCount, 0);
								awardObj.SetActive(true);
								itemCount -= 90;
							}
							
							
							// The reward list scrolls back to the top.
							scrollBar.value = 0;
							
						}
						else
						{
							// Without reward data the panel starts the long countdown and shows
							// the exit button straight away.
							closeWaitSecond = longWaitCloseSecond;
							closeStartTime = Time.time;
							Sdk.Tools.findObjInChildAll(UIStore.getInstance().winPanel,"btnExit").SetActive(true);
							closeLabel.gameObject.SetActive(true);
							
							if (haveMultiPlayer)
							{
								Games.Game.GetInstance().StartBattleExitTime(closeWaitSecond + 1);
							}
						}
						
						UIStore.getInstance().winPanel.SetActive(true);
					}
					else if(win==0)
					{
						// Win code 0 shows the escape panel with the short countdown.
						rotateCameraOnResult = true;
						UIStore.getInstance().escapePanel.SetActive(true);
						closeLabel = Sdk.Tools.findObjInChildAll(UIStore.getInstance().escapePanel,"closeLabel").GetComponent<UILabel>();
						closeWaitSecond = shortWaitCloseSecond;
						closeStartTime = Time.time;
						if (haveMultiPlayer)
						{
							Games.Game.GetInstance().StartBattleExitTime(closeWaitSecond + 1);
						}
					}
                    else
                    {
                        // Any other code in these battle types is a loss and shows the lose panel,
                        // its tip text and the short countdown.
                        rotateCameraOnResult = true;
                        UIStore.getInstance().losePanel.SetActive(true);
						closeLabel = Sdk.Tools.findObjInChildAll(UIStore.getInstance().losePanel,"closeLabel").GetComponent<UILabel>();
				
						UILabel tips=Sdk.Tools.findObjInChildAll(UIStore.getInstance().losePanel,"tips").GetComponent<UILabel>();
						if (loseTipsStr != null)
						{
							tips.text = loseTipsStr;
						}
						else
						{
							tips.text = string.Empty;
						}
						
						closeWaitSecond = shortWaitCloseSecond;
						closeStartTime = Time.time;
						
						if (haveMultiPlayer)
						{
							Games.Game.GetInstance().StartBattleExitTime(closeWaitSecond + 1);
						}
					}
				}
                else if (battleType == 3)
                {
                    // PvP layout: reward rows stack down 32 units at a time from beginPos_y, and
                    // the close label and exit button follow below the last row.
                    float beginPos_y = -83.92985f;
                    float pos_y_up = 0;
                    // Only the win and -1 codes change the titles. Any other code leaves them as
                    // they were.
                    if (win == BattleConfig.RESULT_CLIENT_WIN_WIN)
                    {
                        Sdk.Tools.findObjInChildAll(UIStore.getInstance().PvPPanel, "winTitle").SetActive(true);
                        Sdk.Tools.findObjInChildAll(UIStore.getInstance().PvPPanel, "loseTitle").SetActive(false);
                        Sdk.Tools.findObjInChildAll(UIStore.getInstance().PvPPanel, "Stars").SetActive(true);
                    }
                    else if (win == -1)
                    {
                        Sdk.Tools.findObjInChildAll(UIStore.getInstance().PvPPanel, "winTitle").SetActive(false);
                        Sdk.Tools.findObjInChildAll(UIStore.getInstance().PvPPanel, "loseTitle").SetActive(true);
                    }
                    if (clientResultData != null)
                    {
                        UILabel nameLabel = Sdk.Tools.findObjInChildAll(UIStore.getInstance().PvPPanel, "battleName").GetComponent<UILabel>();
                        nameLabel.text = clientResultData.optString(Pvp.BATTLE_NAME_MODLE);
                        TinyJSON.JSONObject itemInfo = clientResultData.optJsonData(Pvp.BATTLE_REWARD);

                        GameObject awardSampleObj = Sdk.Tools.findObjInChildAll(UIStore.getInstance().PvPPanel, "awardSample");
                        for (int i = 0; itemInfo != null && i < itemInfo.Count; i++)
                        {
                            TinyJSON.JSONObject subItemInfo = itemInfo[i];
                            int count = (int)subItemInfo[1];
                            string icon = (string)subItemInfo[2];
                            int add = (int)subItemInfo[3];

                            GameObject awardObj = (GameObject)Instantiate(awardSampleObj);
                            UILabel amountLabel = Sdk.Tools.findObjInChildAll(awardObj, "amount").GetComponent<UILabel>();
                            UILabel addAmountLabel = Sdk.Tools.findObjInChildAll(awardObj, "AddAmount").GetComponent<UILabel>();
                            UISprite iconSprite = Sdk.Tools.findObjInChildAll(awardObj, "icon").GetComponent<UISprite>();
                            amountLabel.text = count + "";

                            // Gains are shown with a "+", losses with their minus sign, and zero
                            // shows nothing.
                            if (add > 0)
                            {
                                addAmountLabel.text = "+" + add;
                            }
                            else if (add < 0)
                            {
                                addAmountLabel.text = add + "";
                            }
                            else
                            {
                                addAmountLabel.text = string.Empty;
                            }

                            iconSprite.spriteName = icon;

                            awardObj.transform.parent = UIStore.getInstance().PvPPanel.transform;
                            awardObj.transform.localScale = Vector3.one;
                            awardObj.transform.localPosition = new Vector3(0, beginPos_y + pos_y_up, 0);
                            awardObj.SetActive(true);
                            pos_y_up -= 32;
                        
                        }
						
                    }
                    // The PvP panel always uses the long countdown.
                    closeLabel = Sdk.Tools.findObjInChildAll(UIStore.getInstance().PvPPanel, "closeLabel").GetComponent<UILabel>();
                    closeStartTime = Time.time;                      
                    closeWaitSecond = longWaitCloseSecond;

                    closeLabel.transform.localPosition = new Vector3(0, beginPos_y + pos_y_up, 0);
                    pos_y_up -= 32;
                    closeLabel.gameObject.SetActive(true);
                    GameObject exitBtn = Sdk.Tools.findObjInChildAll(UIStore.getInstance().PvPPanel, "btnExit");
                    exitBtn.transform.localPosition = new Vector3(0, beginPos_y + pos_y_up, 0);
					
					if (haveMultiPlayer)
					{
						Games.Game.GetInstance().StartBattleExitTime(closeWaitSecond + 1);
					}
                    UIStore.getInstance().PvPPanel.SetActive(true);                  
                }
			// The turn label is hidden on every result screen.
			UIStore.getInstance().turnLabel.SetActive(false);
        }


		/// <summary>
		/// Moves each exp row's animation forward by one frame.
		/// </summary>
		private void doAddExp()
		{
			for (int i = 0; addExpList != null && i < addExpList.Count; i++)
			{
				AddExpObj addExpObj = (AddExpObj)addExpList[i];
				addExpObj.update();
			}
		}

		/// <summary>
		/// Drains the energy bar from energyStart to energyEnd. Setting energySprite to null at the
		/// end stops it. If the bar starts at zero, it never runs.
		/// </summary>
		private void doReduceEnergy()
		{
			if (energySprite != null && energyStart > 0)
			{
				// Example: draining 0.05 over 0.5 seconds is 0.1 per second. At 60 frames per
				// second the bar loses about 0.0017 per frame.
				energyStart -= reduceEnergySpeed * Time.deltaTime;
				energyStartNum = (int)(energyStart * energyMaxNum);

				// Overshooting below the target snaps the bar and the number to the exact end
				// values.
				if (energyStart < energyEnd)
				{
					energyStart = energyEnd;
					energyStartNum = energyEndNum;
					energySprite.fillAmount = energyStart;
					energySprite = null;
				}
				else
				{
					energySprite.fillAmount = energyStart;
				}
				energyTxt.text = energyStartNum + "/" + energyMaxNum;
			}
		}



		//战斗
		public static void battleReplay(string replayData,bool isStory)
		{
            // Starts a replay. The lines between the markers are laid out as a header JSON, one
            // line per turn, and a final winners JSON; with 5 lines that makes 3 turns. It resets
            // the static battle settings, builds a new root and adds this component.
            string[] dataArr = Sdk.Tools.getStrLineArrEx(replayData, "data:", "dataEnd");
            Battle.isReplay = true;

			// Any earlier battle root is destroyed immediately, so the new one is the only object
			// with that name.
			GameObject browserWebOld = GameObject.Find("BattleRoot");
			if (browserWebOld != null)
			{
				GameObject.DestroyImmediate(browserWebOld);
			}

			// The battle config is read before the header, because the BattleConfig keys are used
			// to read it.
			BattleConfig.readConfigData(BattleConfig.BATTLE_CONFIG_DATA_URL);

			// The header also serves as the network role data for load's readRoleDataFromNetData.
			BattleData.getInstance().battleRoleDataFromNet = TinyJSON.JSON.Load(dataArr[0]);
			int battleType = (int)BattleData.getInstance().battleRoleDataFromNet[BattleConfig.BATTLE_INIT_TYPE + ""];
			int storyNum = (int)BattleData.getInstance().battleRoleDataFromNet[BattleConfig.BATTLE_INIT_NUM + ""];

			BattleData.getInstance().battleId = (long)BattleData.getInstance().battleRoleDataFromNet[BattleConfig.BATTLE_INIT_BATTLE_ID + ""];
			fieldId = (int)BattleData.getInstance().battleRoleDataFromNet[BattleConfig.BATTLE_INIT_FIELD_ID + ""];
            Battle.turnCount = 1;
            Battle.battleType = battleType;
            Battle.storyNum = storyNum;
            
            // The starting turn count is optional. If reading it throws, turnCount stays at 1.
            try
            {
                Battle.turnCount = (int)BattleData.getInstance().battleRoleDataFromNet[BattleConfig.BATTLE_INIT_BEGIN_TURN_COUNT + ""];
            }
            catch(Exception e)
            {
            }

			Print.printWarning("回放战斗id=" + BattleData.getInstance().battleId);
			// The middle lines, from index 1 up to but not including the last, become turnDataArr.
			turnDataArr = new string[dataArr.Length - 2];
			for (int i = 0; i < dataArr.Length - 2; i++)
			{
				turnDataArr[i] = dataArr[i + 1];
			}
			// The last line holds the winner ids that turnEnd uses after the final turn.
			TinyJSON.JSONObject wins=TinyJSON.JSON.Load(dataArr[dataArr.Length-1]);
			winIds=wins.optIntArr(BattleConfig.RESULT_WIN_ROLE_ID+"");

            //初始化战斗场景
			GameObject browserWeb=(GameObject)Instantiate(BattleConfig.battleRootResource);
			// battleRoot is set below before the component is added, because Awake reads it.
			browserWeb.transform.position=Vector3.zero;
			browserWeb.name="BattleRoot";
			battleRoot=browserWeb;
            
            //生成在场景里
			battleRoot.AddComponent<Battle>();
			if(isReplay)
			{
                // Story replays, and story 9999, have no immediate exit button. Other replays do.
                if (storyNum == 9999)
                {
                    allowImmediateExit = false;
                }
                else if (isStory)
                {
					allowImmediateExit = false;
				}
                else
                {
                    allowImmediateExit = true;
                }
			}

            //开启战斗交互
            if (storyNum == 9999)
            {
                // Unity runs Awake inside AddComponent, so getInstance already returns the new
                // component here.
                getInstance().forceInteractive = true;
            }
		}

        public JSONObject getReplayTurnResult()
        {
            // Each replay getter parses the current turn string again and returns one field from
            // it.
            JSONObject json = JSON.Load(turnDataArr[turnIndex]);
            return json.optJsonData(BattleConfig.REPLAY_TURN_RESULT+"");
        }

        public JSONObject getReplayFightOrder()
        {
            JSONObject json = JSON.Load(turnDataArr[turnIndex]);
            return json.optJsonData(BattleConfig.REPLAY_FIGHT_ORDER+"");
        }

        public JSONObject getReplayExecBuff()
        {
            JSONObject json = JSON.Load(turnDataArr[turnIndex]);
            return json.optJsonData(BattleConfig.REPLAY_EXEC_BUFF+"");
        }

        public JSONObject getReplayReduceBuff()
        {
            JSONObject json = JSON.Load(turnDataArr[turnIndex]);
            return json.optJsonData(BattleConfig.REPLAY_REDUCE_BUFF+"");
        }

        public JSONObject getReplayAddBuff()
        {
            JSONObject json = JSON.Load(turnDataArr[turnIndex]);
            return json.optJsonData(BattleConfig.REPLAY_ADD_BUFF + "");
        }

        public string getReplayChat()
        {
            JSONObject json = JSON.Load(turnDataArr[turnIndex]);
            return json.optString(BattleConfig.REPLAY_CHAT+"");
        }
		
		// AddExpObj
		private class AddExpObj
		{
			/// <summary>
			/// One animated exp row on the win panel. showBattleResultUI creates it and doAddExp
			/// drives it. It slides in, waits for the last row, fills the exp bar, and does a
			/// second fill after a level-up.
			/// </summary>
			public string roleName;
			public int addExp;
			public int level;
			public long exp;
			public long lvUpExp;
			public Byte levelup;
			public string propInfo;
			
			/// <summary>
			/// Level and exp values before the battle. The bar starts from these.
			/// </summary>
			public int preLevel;
			public long preExp;
			public long preLvUpExp;
			
			public GameObject roleInfoObj;
			public UILabel AddExpLabel;
			public UILabel ExpNumberLabel;
			public UILabel NameLabel;
			public UISprite ExpGreenSprite;
			public GameObject LevelUpObj;
			public UILabel PropUpLabel;
			
			public GameObject PropUpBack;
			
			public GameObject lockIconObj;
			public GameObject huoliObj;
			public GameObject awardObj;
			public UILabel closeLabel;
			public GameObject exitBtn;
			
			
			/// <summary>
			/// Bar fractions for the current fill phase.
			/// </summary>
			private float expFloatStart;
			private float expFloatEnd;
			private float expFloat;
			
			/// <summary>
			/// The exp number shown is the bar fraction × expNumberMax. It snaps to expNumberEnd
			/// when the phase ends.
			/// </summary>
			private long expNumberEnd;
			private long expNumberMax;
			private long expNumber;
			
			/// <summary>
			/// Set to false when the row is done, so update stops.
			/// </summary>
			private bool run = true;
			
			private int showLv;
			/// <summary>
			/// Current animation step. It starts at its default of 0 and is compared with the
			/// StaticData.ADD_EXP_STEP_* values.
			/// </summary>
			private Byte step;
			
			/// <summary>
			/// Seconds after init before the row starts sliding in.
			/// </summary>
			public float delay;
			public float startTime;
			
			public bool isFirst;
			public bool isLast;
			/// <summary>
			/// Shared by all rows. The last row sets it when it arrives, and every row then starts
			/// filling.
			/// </summary>
			public static bool startAddExp;
			/// <summary>
			/// Set when lvUpExp is 0. The row then shows an empty bar and no number.
			/// </summary>
			public bool haveToTopLevel;
			
			/// <summary>
			/// Bar fraction per second for the whole fill, level-up included.
			/// </summary>
			public float speed;

			public AddExpObj()
			{
			}
			
			/// <summary>
			/// Works out the fill. Without a level-up the bar goes from preExp/preLvUpExp to
			/// exp/lvUpExp. With one, it first fills to 1, and the speed covers the whole distance,
			/// so both phases move at the same rate. Example: from 50/100 to 30/200 after a
			/// level-up, the speed is (1 + 0.15 - 0.5) / DELAY_TIME.
			/// </summary>
			public void init()
			{
				if (lvUpExp > 0)
				{
					expFloatStart = (float)preExp / (float)preLvUpExp;
					// Same level: the bar fills in a single phase.
					if (preLevel == level)
					{
						expNumberEnd = exp;
						expFloatEnd = (float)exp / (float)lvUpExp;
						speed = (expFloatEnd - expFloatStart) / StaticData.DELAY_TIME;
					}
					else
					{
						// Level changed: the first phase ends at a full bar showing preLvUpExp.
						expNumberEnd = preLvUpExp;
						expFloatEnd = 1f;
						speed = (1f + (float)exp / (float)lvUpExp - expFloatStart) / StaticData.DELAY_TIME;
					}
					expFloat = expFloatStart;
				}
				else
				{
					haveToTopLevel = true;
				}
				
				// The old level and old maximum are shown until lvup.
				showLv = preLevel;
				expNumberMax = preLvUpExp;
				
				NameLabel.text = roleName + " Lv." + showLv;
				AddExpLabel.text = "Exp +" + addExp;
				
				AddExpLabel.gameObject.SetActive(false);
				roleInfoObj.SetActive(true);
				
				// The delay is measured from here.
				startTime = Time.time;
			}
			
			public void lvup()
			{
				// Second phase after a level-up: the bar restarts at 0 and fills to exp/lvUpExp,
				// showing the new level, the stat text and a sound.
				expFloatStart = 0;
				expFloatEnd = (float)exp / (float)lvUpExp;
				expFloat = expFloatStart;
				showLv = level;
				expNumberEnd = exp;
				expNumberMax = lvUpExp;
				
				AddExpLabel.gameObject.SetActive(false);
				LevelUpObj.SetActive(true);
				PropUpLabel.text = propInfo;
				NameLabel.text = roleName + " Lv." + showLv;
				SoundLib.playSound(Battle.getInstance().soundObj, BattleConfig.levelupSound, false,BattleConfig.HIGH_PRIORITY);
			}
			
			//画面
			public void update()
			{
				// Steps INIT, INTO, UPDATE and then optionally LVUP, one frame at a time, and
				// stops by setting run to false.
				if (run)
				{
					//延迟角色出现的时间
					if (step == StaticData.ADD_EXP_STEP_INIT)
					{
						// After the delay the row slides left at MOVE_SPEED_3 per second,
						// truncated to whole units each frame, until x reaches 0.
						if (Time.time - startTime > delay)
						{
							Vector3 roleInfoObjPos=roleInfoObj.transform.localPosition;
							
							roleInfoObjPos.x -= (int)(BattleConfig.MOVE_SPEED_3 * Time.deltaTime);
							roleInfoObj.transform.localPosition = roleInfoObjPos;
							
							if (roleInfoObjPos.x <= 0)
							{
								roleInfoObjPos.x = 0;
								roleInfoObj.transform.localPosition = roleInfoObjPos;
								
								// Only the first row starts the looping exp sound.
								if (isFirst)
								{
									Battle.getInstance().addExpAudio=SoundLib.playSound(Battle.getInstance().soundObj, BattleConfig.addExpSound, true,BattleConfig.HIGH_PRIORITY);
								}
								step = StaticData.ADD_EXP_STEP_INTO;
							}
						}
					}
					else if (step == StaticData.ADD_EXP_STEP_INTO)
					{
						// When the last row arrives it shows the energy, rewards, close label and
						// exit button and starts the long auto-close countdown.
						if (isLast)
						{
							startAddExp = true;
							huoliObj.SetActive(true);
							if (awardObj != null)
							{
								awardObj.SetActive(true);
							}
							
							closeLabel.gameObject.SetActive(true);
							exitBtn.SetActive(true);
							
							Battle.getInstance().closeWaitSecond=Battle.getInstance().longWaitCloseSecond;
							Battle.getInstance().closeStartTime = Time.time;

							if (Battle.getInstance().haveMultiPlayer)
							{
								Games.Game.GetInstance().StartBattleExitTime(Battle.getInstance().closeWaitSecond + 1);
							}
						}
						
						// Rows that arrive earlier wait in this step until the last row sets
						// startAddExp.
						if (startAddExp)
						{
							if (addExp > 0)
							{
								AddExpLabel.gameObject.SetActive(true);
							}
							
							step = StaticData.ADD_EXP_STEP_UPDATE;
						}
					}
					else if (haveToTopLevel)
					{
						// Rows already at the top level skip the fill and stop with an empty bar.
						ExpNumberLabel.text=string.Empty;
						ExpGreenSprite.fillAmount=0;
						run = false;
					}
					else
					{
						//经验槽
						expFloat += speed * Time.deltaTime;
						// The number is read from the bar, for example 0.62 × 200 = 124.
						expNumber = (int)(expFloat * expNumberMax);
						
						if (expFloat >= expFloatEnd)
						{
							expFloat = expFloatEnd;
							expNumber = expNumberEnd;

							// The last row stops the shared exp sound when its fill finishes.
							if(isLast&&Battle.getInstance().addExpAudio!=null)
							{
								SoundLib.stopSound(Battle.getInstance().addExpAudio);
							}
							
							// A fill that ends in UPDATE with a level-up starts the second phase.
							// Any other end stops the row.
							if (step == StaticData.ADD_EXP_STEP_UPDATE && levelup == 1)
							{
								lvup();
								step = StaticData.ADD_EXP_STEP_LVUP;
							}
							else
							{
								run = false;
							}
						}
						
						ExpGreenSprite.fillAmount = expFloat;
						ExpNumberLabel.text = expNumber + "/" + expNumberMax + "";
					}
				}
			}
		}
    }
}
