/*
 * Runs the login scene's role-creation screen, from the camera fly-in through picking a role model
 * to sending the create-role request. OpenUI builds or reactivates the panel and starts a camera
 * transition with a cover sprite. Update first runs that opening or closing transition, then the
 * panel and camera tweens and a small state machine that moves through Stand, ChooseMoveCamera,
 * PlayChooseChangeAct, ChooseStand and BackAct. Touch raycasts pick a model, and button clicks
 * handle creating, closing, random names, video and left/right switching; network replies come
 * back through callBack. Static tables, indexed in parallel by role row, are filled by
 * ReadFileData (called from LoadMap) and must be loaded before LoadRole and OpenUI index them.
 */
using UnityEngine;
using Sdk;
using TinyJSON;
using Battle;
using System;

public class UI_CreateRole : UI, NetListener, NetListenerEx, TouchListener
{

    private const string pfbName = "UI_CreateRole";
    private const string TAG = "UI_CreateRole ";

    /// <summary>
    /// Used both as units per second for camera distance and degrees per second for camera angle in
    /// StartMoveAndRotateCamera; whichever motion takes longer runs at this value, and the other is
    /// slowed so both end together.
    /// </summary>
    private const float maxSpeed_Camera = 50;//摄像机调整角度的最大速率

    /// <summary>
    /// The one live instance. Awake sets it and Clear resets it to null, and OpenUI checks it to
    /// decide whether to build the prefab or just reactivate it.
    /// </summary>
    private static UI_CreateRole self;

    private UIButton btn_Close;

    private Transform root_Profession;
    private Transform root_Create;

    private UILabel lab_ProfessionName;
    private UISprite spr_Sex;
    private UILabel lab_ProfessionNote;
    private Transform clone_Prop;

    private UIImageButton iBtn_Create;

    private UIInput input_RoleName;
    private UIButton btn_Ran;

    /// <summary>
    /// Filled only by the reply to request 204 and null before that, which is how the random-name
    /// button decides whether to ask the server or pick locally.
    /// </summary>
    private string[] manNameArr;
    private string[] womanNameArr;
    /// <summary>
    /// Set from RoleBase.GetSexByNum for the chosen role; RanName reads 1 as the first name list
    /// and 2 as the second, and any other value gives an empty name.
    /// </summary>
    private int sex_CurChooseRole;

    private UIInput input_Code;
    private UIButton btn_Question;
    private UILabel lab_ChooseRoleTips;
    private UISprite spr_OpenVideo;
    private UIButton btn_Left;
    private UIButton btn_Right;
    /// <summary>
    /// While true, OnTimeOut_ChooseAct starts the stand loop itself instead of leaving it to
    /// Update; the close button resets it.
    /// </summary>
    private bool isLeftRightChooseRole = false;//是否是左右选择人物

    /// <summary>
    /// Holder for the current role voice. PlayRoleSound destroys the previous holder before making
    /// a new one, so only one voice object exists at a time.
    /// </summary>
    private GameObject objTemp_PlayRoleSound;

    /**
    * 摄像机调整后角度
    */
    public static Vector3 cameraPos_Login_Far = Vector3.zero;
    /// <summary>
    /// Stays at zero until ReadFileData finds at least three numbers for its config key.
    /// </summary>
    public static Vector3 cameraPos_Login_Near = Vector3.zero;
    /// <summary>
    /// Applied by LoadMap, and restored in Update when the closing transition finishes.
    /// </summary>
    private static Quaternion cameraQu_Login = Quaternion.identity;
    /// <summary>
    /// Overwritten by the "speed_LoginCamera" config value in ReadFileData.
    /// </summary>
    public static float speed_LoginCamera = 30;

    /// <summary>
    /// Phase values stored in phase_S_C_Choose. Update animates only phase 2 (far to near, cover
    /// fading out) and phase 3 (near to far, cover fading in), and finishing phase 3 starts phase
    /// 4; 0 means no transition is running.
    /// </summary>
    public static int openCreateRoleUI_Phase1 = 1;
    public static int openCreateRoleUI_Phase2 = 2;
    public static int closeCreateRoleUI_Phase1 = 3;
    public static int closeCreateRoleUI_Phase2 = 4;
    /// <summary>
    /// Records the login UI state as it was just before OpenUI switched it to State_CreateRole.
    /// </summary>
    public static UI_Login.STATE_LOGIN_UI preState_OpenCreateRoleUI;
    /**
     * 摄像机调整后角度
     */
    private static Vector3 cameraPos_CreateRole_Far = Vector3.zero;
    /// <summary>
    /// The opening transition moves the camera from Far to Near and the closing one moves it back.
    /// Near is also where the camera returns when a chosen role is dropped.
    /// </summary>
    private static Vector3 cameraPos_CreateRole_Near = Vector3.zero;
    private static Quaternion cameraQu_CreateRole = Quaternion.identity;
    /// <summary>
    /// Units per second for the opening and closing camera moves; replaced by the
    /// "speed_CreatRoleCamera" config value.
    /// </summary>
    public static float speed_CreateRoleCamera = 5;

    /// <summary>
    /// While true, OnPress and OnMyClick ignore all input.
    /// </summary>
    public static bool isMove_Camera_S_C = false;
    public static float startTime_Camera_S_C;
    public static int phase_S_C_Choose = 0;
    /// <summary>
    /// Cover sprite whose alpha follows the transition fraction. It is static but assigned in
    /// Awake, so it is null until the panel has been built.
    /// </summary>
    public static UISprite spr_S_C;


    /// <summary>
    /// Current step of the selection state machine driven in Update, OnPress and the close button.
    /// </summary>
    private STATE state = STATE.Stand;

    /// <summary>
    /// Read from the config "music" key.
    /// </summary>
    public static int musicNum_Login;

    private static string mapModelName;

    /// <summary>
    /// Parallel config tables: entry i of each array describes role row i, in file order. numArr
    /// holds the ids that numArr_Left and numArr_Right refer to.
    /// </summary>
    private static int[] numArr;
    private static string[] nameArr;
    private static string[] bodyModelArr;
    private static int[] mainRoleNumArr;
    /// <summary>
    /// Each inner array is read as x, y, z through indexes 0 to 2, so every config entry needs at
    /// least three comma-separated numbers.
    /// </summary>
    private static float[][] rolePosArr;
    private static float[][] roleRotArr;
    private static float[][] cameraPosAtChooseArr;
    private static float[][] cameraRotAtChooseArr;
    private static string[] noChooseStandActArr;
    private static string[] chooseActArr;
    private static string[] chooseStandActArr;
    private static string[] backNoChooseActArr;
    private static float[] shadowSizeArr;
    private static string[] noteArr;
    private static string[] movieArr;
    private static string[] sprArr_OpenMovie;
    /// <summary>
    /// Id of the neighbour role in numArr. A value above 0 shows the matching arrow button, and
    /// LeftRightChooseRole searches numArr for it; 0 or less means there is no neighbour on that
    /// side.
    /// </summary>
    private static int[] numArr_Left;
    private static int[] numArr_Right;
    /// <summary>
    /// Sound numbers passed to MusicLib.playMusic when a role plays its choose animation.
    /// </summary>
    private static int[] soundArr;

    /// <summary>
    /// Local x of the profession panel when shown and when parked off screen. Awake parks it, and
    /// choosing a role slides it to the shown value.
    /// </summary>
    private float x_Show_ProfessionRoot = -302f;
    private float x_NoShow_ProfessionRoot = -530f;

    private float x_Show_CreateRoot = 293f;
    private float x_NoShow_CreateRoot = 535f;

    /// <summary>
    /// Tween endpoints for the profession panel; StartMoveUI takes the start from its current
    /// position, so a reversed slide starts mid-way without a jump.
    /// </summary>
    private Vector3 startPos_ProfessionRoot, endPos_ProfessionRoot;

    /// <summary>
    /// Speed is in local units per second: sliding the profession panel from -530 to -302 covers
    /// 228 units and takes 228 / 500 ≈ 0.46 s.
    /// </summary>
    private float startTime_ProfessionRoot, speed_ProfessionRoot = 500;

    private bool isMove_ProfessionRoot = false;


    private Vector3 startPos_CreateRoot, endPos_CreateRoot;

    private float startTime_CreateRoot, speed_CreateRoot = 500;

    private bool isMove_CreateRoot = false;

    /// <summary>
    /// Camera tween data; StartMoveAndRotateCamera sets the speeds so position and rotation finish
    /// at the same time.
    /// </summary>
    private Vector3 startPos_CameraMove, endPos_CameraMove;

    private float startTime_CameraMove, speed_CameraMove;

    private bool isMoveCamera = false;


    private Quaternion startQu_CameraRotate, endQu_CameraRotate;

    private float startTime_CameraRotate, speed_CameraRotate;

    private bool isRotateCamera = false;

    /// <summary>
    /// Row of the selected role, or -1 when the last touch matched no model.
    /// </summary>
    private static int index_CurChooseRole;
    /// <summary>
    /// One model per config row; rows with an empty model path stay null. It is static, so the
    /// models outlive the panel until Clear nulls the array and LoadRole builds them again.
    /// </summary>
    private static GameObject[] objArr_roleModel;

    /// <summary>
    /// Set when a one-shot animation's timer fires, or set at once when the clip is missing, so the
    /// state machine can move on either way.
    /// </summary>
    private bool playOver_ChooseChangeAct = false;
    private bool playOver_BackAct = false;

    /// <summary>
    /// Stand shows all roles; ChooseMoveCamera waits for the camera to reach the chosen role;
    /// PlayChooseChangeAct plays its choose animation while the panels slide in; ChooseStand is the
    /// idle selected view; BackAct plays the return animation and waits for everything to settle
    /// back to Stand.
    /// </summary>
    enum STATE
    {
        Stand,
        ChooseMoveCamera,
        PlayChooseChangeAct,
        ChooseStand,
        BackAct
    }
    /**
     * 会出现界面
     */
    public static void OpenUI()
    {
        // Saved before the state is overwritten a few lines below.
        preState_OpenCreateRoleUI = UI_Login.state_LoginUI;

        if (null == self)
        {
            // Instantiating the prefab runs Awake, which sets self.
            GameObject go = UIManager.MakeUI("UI/Prefabs/Login/UI_CreateRole", LoginRoot.anchor_LoginUI_Info);
            go.name = pfbName;
        }
        else
        {
            self.gameObject.SetActive(true);
        }

        UI_Login.state_LoginUI = UI_Login.STATE_LOGIN_UI.State_CreateRole;

        // Only the rotation is snapped here, because the opening phase tweens position alone.
        LoginRoot.camera_LoginScene.transform.localRotation = cameraQu_CreateRole;

        // Phase 2 makes the cover opaque and starts the far-to-near move; Update fades the cover
        // out as the camera arrives.
        SetCameraMovePhase_S_C(openCreateRoleUI_Phase2);
    }
    /// <summary>
    /// Returns null before the panel is first built and after Clear.
    /// </summary>
    public static UI_CreateRole GetInstance()
    {
        return self;
    }

    /// <summary>
    /// Looks up every child by a fixed name, so renaming a node in the prefab makes these lookups
    /// fail with a null reference. It also hides the tips, video button and arrows, and parks both
    /// panels off screen.
    /// </summary>
    void Awake()
    {
        self = this;
        TouchCenter.registerListener(this);

        spr_S_C = transform.Find("Spr_S_C").GetComponent<UISprite>();
        lab_ChooseRoleTips = transform.Find("Lab_ChooseRoleTips").GetComponent<UILabel>();
        lab_ChooseRoleTips.gameObject.SetActive(false);

        btn_Close = transform.Find("Btn-Close").GetComponent<UIButton>();

        root_Profession = transform.Find("Spr-ProfessionBg");
        root_Create = transform.Find("Root-Create");

        Transform root_Temp = root_Profession.Find("Spr-Profession");
        lab_ProfessionName = root_Temp.Find("Lab-ProfessionName").GetComponent<UILabel>();
        spr_Sex = root_Temp.Find("Spr-Sex").GetComponent<UISprite>();
        lab_ProfessionNote = root_Profession.Find("Lab-Note").GetComponent<UILabel>();
        clone_Prop = root_Profession.Find("Spr-Prop");

        iBtn_Create = root_Create.Find("Btn-Create").GetComponent<UIImageButton>();

        root_Temp = root_Create.Find("Spr-NameBg");
        input_RoleName = root_Temp.Find("Input-Name").GetComponent<UIInput>();
        btn_Ran = root_Temp.Find("Btn-Ran").GetComponent<UIButton>();

        root_Temp = root_Create.Find("Spr-CodeBg");
        input_Code = root_Temp.Find("Input-Code").GetComponent<UIInput>();
        btn_Question = root_Temp.Find("Btn-Question").GetComponent<UIButton>();

        spr_OpenVideo = root_Create.Find("Spr_OpenVideo").GetComponent<UISprite>();
        spr_OpenVideo.gameObject.SetActive(false);
        btn_Left = transform.Find("Btn-Left").GetComponent<UIButton>();
        btn_Right = transform.Find("Btn-Right").GetComponent<UIButton>();
        btn_Left.gameObject.SetActive(false);
        btn_Right.gameObject.SetActive(false);

        //调整面板 默认位置
        root_Profession.localPosition = new Vector3(x_NoShow_ProfessionRoot, root_Profession.localPosition.y, 0);
        // Only x changes; the prefab's y is kept for both panels.
        root_Create.localPosition = new Vector3(x_NoShow_CreateRoot, root_Create.localPosition.y, 0);
    }

    void Update()
    {
        // The back key on Android asks to quit and skips the rest of the frame.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                GameSet.AskExitGame("是否退出游戏？");
                return;
            }
        }

        // During the opening or closing transition nothing else runs this frame, including the
        // state machine and the panel tweens, because of the return at the end of this block.
        if (phase_S_C_Choose == openCreateRoleUI_Phase2 || phase_S_C_Choose == closeCreateRoleUI_Phase1)
        {
            if (isMove_Camera_S_C)
            {
                Vector3 startPos = Vector3.zero;
                Vector3 endPos = Vector3.zero;

                if (phase_S_C_Choose == openCreateRoleUI_Phase2)
                {
                    startPos = cameraPos_CreateRole_Far;
                    endPos = cameraPos_CreateRole_Near;
                }
                else if (phase_S_C_Choose == closeCreateRoleUI_Phase1)
                {
                    startPos = cameraPos_CreateRole_Near;
                    endPos = cameraPos_CreateRole_Far;
                }

                // f is the 0–1 fraction of the move. On opening the alpha is 1 - f, so at f = 0.25
                // the cover is at 0.75; on closing the alpha equals f.
                float f = MoveObj2(LoginRoot.camera_LoginScene.transform, startPos, endPos, startTime_Camera_S_C, speed_CreateRoleCamera);

                if (phase_S_C_Choose == openCreateRoleUI_Phase2)
                {
                    spr_S_C.color = new Color(1, 1, 1, 1 - f);
                }
                else if (phase_S_C_Choose == closeCreateRoleUI_Phase1)
                {
                    spr_S_C.color = new Color(1, 1, 1, f);
                }

                if (f >= 1)
                {
                    isMove_Camera_S_C = false;

                    if (phase_S_C_Choose == openCreateRoleUI_Phase2)
                    {
                        // Opening is done; phase 0 lets the rest of Update run from the next
                        // frame.
                        phase_S_C_Choose = 0;
                    }
                    else if (phase_S_C_Choose == closeCreateRoleUI_Phase1)
                    {
                        // Hands control back to the login UI. Once this object is inactive its
                        // Update stops, so phase 4 is only recorded here with a fresh start time.
                        UI_Login.GetInstance().gameObject.SetActive(true);
                        gameObject.SetActive(false);
                        LoginRoot.camera_LoginScene.transform.localRotation = cameraQu_Login;
                        SetCameraMovePhase_S_C(closeCreateRoleUI_Phase2);
                    }
                }
            }
            return;
        }

        // The choose-a-role tip is visible only in Stand.
        if (state == STATE.Stand)
        {
            lab_ChooseRoleTips.gameObject.SetActive(true);
        }
        else
        {
            lab_ChooseRoleTips.gameObject.SetActive(false);
        }

        // The panel and camera tweens run independently; each clears its own flag when MoveObj or
        // RotateObj reports arrival.
        if (isMove_ProfessionRoot)
        {
            if (MoveObj(root_Profession, startPos_ProfessionRoot, endPos_ProfessionRoot, startTime_ProfessionRoot, speed_ProfessionRoot))
            {
                isMove_ProfessionRoot = false;
            }
        }

        if (isMove_CreateRoot)
        {
            if (MoveObj(root_Create, startPos_CreateRoot, endPos_CreateRoot, startTime_CreateRoot, speed_CreateRoot))
            {
                isMove_CreateRoot = false;
            }
        }

        if (isMoveCamera)
        {
            if (MoveObj(LoginRoot.camera_LoginScene.transform, startPos_CameraMove, endPos_CameraMove, startTime_CameraMove, speed_CameraMove))
            {
                isMoveCamera = false;
            }
        }

        if (isRotateCamera)
        {
            if (RotateObj(LoginRoot.camera_LoginScene.transform, startQu_CameraRotate, endQu_CameraRotate, startTime_CameraRotate, speed_CameraRotate))
            {
                isRotateCamera = false;
            }
        }

        if (state == STATE.ChooseMoveCamera)
        {
            // Waits until both camera position and rotation have arrived before sliding the panels
            // in.
            if (!isMoveCamera && !isRotateCamera)
            {
                //进入选择后的状态
                Vector3 endPos_Profession = new Vector3(x_Show_ProfessionRoot, root_Profession.localPosition.y, 0);
                Vector3 endPos_Create = new Vector3(x_Show_CreateRoot, root_Create.localPosition.y, 0);
                StartMoveUI(endPos_Profession, endPos_Create);

                playOver_ChooseChangeAct = false;

                string name = chooseActArr[index_CurChooseRole];
                // Plays the choose clip once and arms a timer for its length that calls
                // OnTimeOut_ChooseAct. If the clip is missing, the flag is set at once so the next
                // frame goes straight to the stand loop.
                if (null != objArr_roleModel[index_CurChooseRole].animation[name])
                {
                    objArr_roleModel[index_CurChooseRole].animation[name].wrapMode = WrapMode.Once;
                    float time = objArr_roleModel[index_CurChooseRole].animation[name].length;
                    USTimeListener.Get(objArr_roleModel[index_CurChooseRole], time).onTimeOut += OnTimeOut_ChooseAct;
                    objArr_roleModel[index_CurChooseRole].animation.Play(name);

                    PlayRoleSound(soundArr[index_CurChooseRole]);
                }
                else
                {
                    playOver_ChooseChangeAct = true;
                }

                state = STATE.PlayChooseChangeAct;

                // The arrows appear only for sides whose neighbour id is above 0.
                int num=numArr_Left[index_CurChooseRole];
                if (num > 0)
                {
                    btn_Left.gameObject.SetActive(true);
                }
                else
                {
                    btn_Left.gameObject.SetActive(false);
                }

                num=numArr_Right[index_CurChooseRole];

                if (num > 0)
                {
                    btn_Right.gameObject.SetActive(true);
                }
                else
                {
                    btn_Right.gameObject.SetActive(false);
                }

            }
        }
        else if (state == STATE.PlayChooseChangeAct)
        {
            // Starts the looping stand clip once the choose animation is over, but reaches
            // ChooseStand only after both panels have finished sliding.
            if (playOver_ChooseChangeAct)
            {
                string name = chooseStandActArr[index_CurChooseRole];
                if (null != objArr_roleModel[index_CurChooseRole].animation[name])
                {
                    objArr_roleModel[index_CurChooseRole].animation.Play(name);
                    objArr_roleModel[index_CurChooseRole].animation[name].wrapMode = WrapMode.Loop;
                }

                if (!isMove_ProfessionRoot && !isMove_CreateRoot)
                {
                    state = STATE.ChooseStand;
                }
            }
        }
        else if (state == STATE.BackAct)
        {
            // Returns to Stand only after the back animation, the camera move and rotation, and
            // both panel slides have all finished.
            if (playOver_BackAct)
            {
                string name = noChooseStandActArr[index_CurChooseRole];
                if (null != objArr_roleModel[index_CurChooseRole].animation[name])
                {
                    objArr_roleModel[index_CurChooseRole].animation.Play(name);
                    objArr_roleModel[index_CurChooseRole].animation[name].wrapMode = WrapMode.Loop;
                }

                if (!isMoveCamera && !isRotateCamera && !isMove_ProfessionRoot && !isMove_CreateRoot)
                {
                    state = STATE.Stand;
                }
            }
        }
    }

    /// <summary>
    /// Touch handling for picking a model. It is ignored during the opening or closing transition,
    /// and it only acts in Stand, ChooseMoveCamera and BackAct, so once the choose animation starts
    /// another tap does nothing until the role is closed.
    /// </summary>
    void OnPress(bool isDown)
    {
        if (isMove_Camera_S_C)
        {
            return;
        }

        if (state == STATE.Stand || state == STATE.ChooseMoveCamera || state == STATE.BackAct)
        {
            if (isDown)
            {
                Ray ray = LoginRoot.camera_LoginScene.ScreenPointToRay(Input.mousePosition);
                if (GameSet.isUseLogout)
                {
                    Debug.DrawRay(ray.origin, ray.direction * 1000, Color.red, 5);
                }

                RaycastHit rch;

                // Casts 1000 units against layer 11 only, the same layer number LoadRole passes to
                // Globals.AddTouchCollider.
                if (Physics.Raycast(ray, out rch, 1000, 1 << 11))
                {
                    // The hit collider's parent is taken as the role model, so the collider must
                    // sit directly under the model root to match an entry below.
                    GameObject go = rch.transform.parent.gameObject;
                    Print.printString(TAG + "触摸到人物层的" + go);

                    if (go != null)
                    {
                        // Every model except the touched one is hidden; if the hit object matches
                        // no entry, the index stays -1 and no selection starts.
                        index_CurChooseRole = -1;

                        for (int i = 0; i < objArr_roleModel.Length; i++)
                        {
                            if (objArr_roleModel[i] == go)
                            {
                                index_CurChooseRole = i;
                            }
                            else
                            {
                                objArr_roleModel[i].SetActive(false);
                            }
                        }

                        if (index_CurChooseRole >= 0)
                        {
                            //填入职业信息
                            SetProfessionInfo(index_CurChooseRole);

                            //进入选择后的状态
                            //摄像机开始移动到职业选中照射时的位置
                            Vector3 endPos = new Vector3(cameraPosAtChooseArr[index_CurChooseRole][0], cameraPosAtChooseArr[index_CurChooseRole][1], cameraPosAtChooseArr[index_CurChooseRole][2]);
                            // The per-row camera rotation is stored as Euler degrees and converted
                            // here.
                            Quaternion endQu = Quaternion.Euler(new Vector3(cameraRotAtChooseArr[index_CurChooseRole][0], cameraRotAtChooseArr[index_CurChooseRole][1], cameraRotAtChooseArr[index_CurChooseRole][2]));
                            StartMoveAndRotateCamera(endPos, endQu);

                            state = STATE.ChooseMoveCamera;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns false while an HTTP request is pending, while the socket is connecting, or during
    /// the opening or closing transition; it returns true for every button it handles.
    /// </summary>
    public bool OnMyClick(GameObject obj)
    {

        if (GameData.httpSender.NetNeedWaitResult())
        {
            return false;
        }
        if (SocketClient.getInstance().IsConnecting())
        {
            return false;
        }
        if (isMove_Camera_S_C)
        {
            return false;
        }

        Print.printString(TAG + "state=" + state);
        if (obj == iBtn_Create.gameObject)
        {
            // When strArrs[1] is non-empty, masked words were found. The input is replaced with
            // strArrs[0] and an alert is shown instead of sending.
            string[] strArrs = MaskWord.ReplaceMaskWord(input_RoleName.value, true);
            if (!string.IsNullOrEmpty(strArrs[1]))
            {
                input_RoleName.value = strArrs[0];
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(278), 1);
            }
            else
            {
                // The checks run in order: empty name, then an all-digit name, then the length
                // limits 6 and 2 passed to UI_Login.TextLengthControl. The request is sent only
                // when that call returns true.
                string roleName = input_RoleName.value;
                if (!string.IsNullOrEmpty(roleName))
                {
                    if (!Tools.checkAllNumber(roleName))
                    {
                        bool bb = UI_Login.TextLengthControl("角色名", roleName, 6, 2);
                        if (bb)
                        {
                            // The role number sent comes from mainRoleNumArr for the selected row,
                            // not from numArr.
                            SendCreateRole(roleName, mainRoleNumArr[index_CurChooseRole]);
                        }
                    }
                    else
                    {
                        UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(279), 1);
                    }
                }
                else
                {
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(280), 1);
                }
            }

            return true;
        }
        else if (obj == btn_Close.gameObject)
        {
            // What closing does depends on the state: from Stand or BackAct it leaves the screen,
            // otherwise it backs out of the current selection.
            isLeftRightChooseRole = false;
            if (state == STATE.Stand || state == STATE.BackAct)
            {
                // Phase 3 flies the camera back out while the cover fades in; Update then returns
                // to the login UI.
                SetCameraMovePhase_S_C(closeCreateRoleUI_Phase1);
            }
            else if (state == STATE.ChooseMoveCamera)
            {
                //进入非选择状态

                //摄像机开始回到创建角色时的位置
                StartMoveAndRotateCamera(cameraPos_CreateRole_Near, cameraQu_CreateRole);
                // In ChooseMoveCamera the panels have not moved yet, so only the camera is sent
                // back and the hidden models are shown again.
                state = STATE.Stand;

                for (int i = 0; i < objArr_roleModel.Length; i++)
                {
                    objArr_roleModel[i].SetActive(true);
                }

            }
            else if (state == STATE.ChooseStand || state == STATE.PlayChooseChangeAct)
            {
                //进入非选择状态

                //移动ui
                Vector3 endPos_Profession = new Vector3(x_NoShow_ProfessionRoot, root_Profession.localPosition.y, 0);
                Vector3 endPos_Create = new Vector3(x_NoShow_CreateRoot, root_Create.localPosition.y, 0);
                // Slides both panels back off screen from wherever they are now.
                StartMoveUI(endPos_Profession, endPos_Create);

                //摄像机开始回到创建角色时的位置
                StartMoveAndRotateCamera(cameraPos_CreateRole_Near, cameraQu_CreateRole);

                //播放回去动作
                playOver_BackAct = false;
                string name = backNoChooseActArr[index_CurChooseRole];
                if (null != objArr_roleModel[index_CurChooseRole].animation[name])
                {
                    objArr_roleModel[index_CurChooseRole].animation[name].wrapMode = WrapMode.Once;
                    float time = objArr_roleModel[index_CurChooseRole].animation[name].length;
                    USTimeListener.Get(objArr_roleModel[index_CurChooseRole], time).onTimeOut += OnTimeOut_BackAct;
                    objArr_roleModel[index_CurChooseRole].animation.Play(name);
                }
                else
                {
                    // With no back clip, BackAct can finish as soon as the tweens do.
                    playOver_BackAct = true;
                }

                state = STATE.BackAct;

                for (int i = 0; i < objArr_roleModel.Length; i++)
                {
                    objArr_roleModel[i].SetActive(true);
                }
                //左右切换隐藏掉
                btn_Left.gameObject.SetActive(false);
                btn_Right.gameObject.SetActive(false);
            }
            return true;
        }
        else if (obj == btn_Ran.gameObject)
        {
            //Ran
            if (manNameArr == null)
            {
                //请求随机名字
                SendRandomName(GameData.serverId, sex_CurChooseRole);
            }
            else
            {
                input_RoleName.value = RanName(sex_CurChooseRole);
            }
            return true;
        }
        else if (obj == spr_OpenVideo.gameObject)
        {
            // An empty movie path for the row is ignored; otherwise Unity's full-screen movie
            // player is started.
            string videoPath = movieArr[index_CurChooseRole];
            if (!string.IsNullOrEmpty(videoPath))
            {
                Handheld.PlayFullScreenMovie(videoPath, Color.black, FullScreenMovieControlMode.Full);
            }
            return true;
        }
        else if (obj == btn_Left.gameObject)
        {
            //左按钮
            LeftRightChooseRole(true);
            return true;
        }
        else if (obj == btn_Right.gameObject)
        {
            //右按钮
            LeftRightChooseRole(false);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Press events are never handled here.
    /// </summary>
    public bool OnMyPress(GameObject obj)
    {
        return false;
    }

    /// <summary>
    /// Drops the model array so LoadRole builds the models again, destroys the panel, and clears
    /// the config tables so the next ReadFileData reloads them (it only reads while numArr is
    /// null).
    /// </summary>
    public static void Clear()
    {
        objArr_roleModel = null;
        if (null != self)
        {
            self.DestroyUI();
            self = null;
        }
        ClearFileData();
    }

    /// <summary>
    /// Normally this only sets the flag for Update. In left/right mode it starts the stand loop
    /// directly, but only if the timer belongs to the role that is still current, so a
    /// switched-away role's timer does not change the selected model.
    /// </summary>
    private void OnTimeOut_ChooseAct(USTimeListener sender)
    {
        if (!isLeftRightChooseRole)
        {
            playOver_ChooseChangeAct = true;
        }
        else
        {
            if (sender.gameObject == objArr_roleModel[index_CurChooseRole])
            {
                string name = chooseStandActArr[index_CurChooseRole];
                if (null != objArr_roleModel[index_CurChooseRole].animation[name])
                {
                    objArr_roleModel[index_CurChooseRole].animation.Play(name);
                    objArr_roleModel[index_CurChooseRole].animation[name].wrapMode = WrapMode.Loop;
                }
            }
        }
    }
    private void OnTimeOut_BackAct(USTimeListener sender)
    {
        playOver_BackAct = true;
    }

    /// <summary>
    /// Builds the role models once, while the array is null. Each row is placed under the scene
    /// root at its configured position and rotation, set to layer 10 for shadows, given a touch
    /// collider on layer 11 and a shadow size, and started on a looping idle clip.
    /// </summary>
    public static void LoadRole()
    {
        if (objArr_roleModel == null)
        {
            RoleBase.ReadFileData();

            objArr_roleModel = new GameObject[bodyModelArr.Length];
            for (int i = 0; i < bodyModelArr.Length; i++)
            {
                string modelPath = bodyModelArr[i];
                if (!string.IsNullOrEmpty(modelPath))
                {
                    Vector3 pos = new Vector3(rolePosArr[i][0], rolePosArr[i][1], rolePosArr[i][2]);
                    Quaternion rot = Quaternion.Euler(new Vector3(roleRotArr[i][0], roleRotArr[i][1], roleRotArr[i][2]));
                    objArr_roleModel[i] = Tools.makeInstance(modelPath, LoginRoot.root_LoginScene, pos, rot, Vector3.one);
                    if (objArr_roleModel[i] != null)
                    {
                        objArr_roleModel[i].name = modelPath;
                        Tools.setLayerRecursively(objArr_roleModel[i], 10);//设置成人物层，为了阴影正确

                        Globals.AddTouchCollider(objArr_roleModel[i], 11, 1f, 1f);

                        RoleShadow roleShadow = objArr_roleModel[i].AddComponent<RoleShadow>();
                        roleShadow._Size = shadowSizeArr[i];

                        string actName = noChooseStandActArr[i];
                        if (null == objArr_roleModel[i].animation[actName])
                        {
                            // Falls back to the model's default clip when the configured idle name
                            // is missing.
                            actName = objArr_roleModel[i].animation.clip.name;
                        }
                        objArr_roleModel[i].animation[actName].wrapMode = WrapMode.Loop;//循环播放
                        float animLength = objArr_roleModel[i].animation[actName].length;
                        // Starting each idle loop at a random point keeps the models out of step:
                        // with a 2 s clip and Random.value 0.3, the loop starts at 0.6 s.
                        float randTime = UnityEngine.Random.value * animLength;
                        objArr_roleModel[i].animation[actName].time = randTime;
                        objArr_roleModel[i].animation.Play(actName);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fills the profession panel for a row: clears the name input, sets the name and sex sprite,
    /// turns "|" in the note into line breaks, and lists attribute rows. A negative index only
    /// clears the input.
    /// </summary>
    private void SetProfessionInfo(int index)
    {
        input_RoleName.value = string.Empty;
        if (index >= 0)
        {
            int mainNum = mainRoleNumArr[index];

            lab_ProfessionName.text = nameArr[index];

            sex_CurChooseRole = RoleBase.GetSexByNum(mainNum);

            if (sex_CurChooseRole == 1)
            {
                spr_Sex.spriteName = "menubg_sts34";
            }
            else
            {
                spr_Sex.spriteName = "menubg_sts33";
            }

            string note = noteArr[index].Replace("|", "\r\n");
            lab_ProfessionNote.text = note;

            clone_Prop.gameObject.SetActive(false);

            // Each entry is read as [attribute id, value], and the id is 1-based into
            // GameTools._mainNameArr.
            int[][] tempArr = RoleBase.GetInitMainAttriPointArrByNum(mainNum);
            if (tempArr != null)
            {
                int moveYDist = 50;

                for (int i = 0; i < tempArr.Length; i++)
                {
                    // Rows are made on first use by cloning the hidden "Spr-Prop" template as
                    // Spr-Prop0, Spr-Prop1, and so on, each 50 units lower (row 2 sits 100 below
                    // the template), and reused on later calls.
                    string childName = "Spr-Prop" + i;
                    Transform tempTm = root_Profession.Find(childName);
                    if (null == tempTm)
                    {
                        GameObject tempGo = NGUITools.AddChild(root_Profession.gameObject, clone_Prop.gameObject);
                        tempGo.name = childName;
                        tempGo.transform.localPosition = new Vector3(clone_Prop.localPosition.x, clone_Prop.localPosition.y - i * moveYDist, 0);
                        tempGo.SetActive(true);
                        tempTm = tempGo.transform;
                    }
                    UILabel labTemp = tempTm.Find("Lab-PropName").GetComponent<UILabel>();
                    labTemp.text = GameTools._mainNameArr[tempArr[i][0] - 1];
                    labTemp = tempTm.Find("Lab-PropValue").GetComponent<UILabel>();
                    labTemp.text = string.Empty + tempArr[i][1];
                }
            }

            spr_OpenVideo.spriteName = sprArr_OpenMovie[index];
        }
    }

    /**
	 * 选择人物
	 * isLeft true 可以向左选择
	 */
    private void LeftRightChooseRole(bool isLeft)
    {
        if (index_CurChooseRole >= 0)
        {
            // For example, if the current row's left neighbour id is 3, the loop selects the row
            // whose numArr entry is 3.
            int num = numArr_Left[index_CurChooseRole];
            if (!isLeft)
            {
                num = numArr_Right[index_CurChooseRole];
            }
            if (num > 0)
            {
                for (int i = 0; i < numArr.Length; i++)
                {
                    if (numArr[i] == num)
                    {
                        index_CurChooseRole = i;

                        objArr_roleModel[i].SetActive(true);

                        string name = chooseActArr[index_CurChooseRole];
                        if (null != objArr_roleModel[index_CurChooseRole].animation[name])
                        {
                            objArr_roleModel[index_CurChooseRole].animation[name].wrapMode = WrapMode.Once;
                            float time = objArr_roleModel[index_CurChooseRole].animation[name].length;
                            USTimeListener.Get(objArr_roleModel[index_CurChooseRole], time).onTimeOut += OnTimeOut_ChooseAct;
                            objArr_roleModel[index_CurChooseRole].animation.Play(name);
                            isLeftRightChooseRole = true;

                            PlayRoleSound(soundArr[i]);
                        }
                    }
                    else
                    {
                        objArr_roleModel[i].SetActive(false);
                        // Removing the timer component from hidden models keeps an earlier choose
                        // timer from firing for a role that is no longer shown.
                        DestroyObject(objArr_roleModel[i].GetComponent<USTimeListener>());
                    }
                }

                if (index_CurChooseRole >= 0)
                {
                    //填入职业信息
                    SetProfessionInfo(index_CurChooseRole);

                    //进入选择后的状态
                    //摄像机开始移动到职业选中照射时的位置
                    Vector3 endPos = new Vector3(cameraPosAtChooseArr[index_CurChooseRole][0], cameraPosAtChooseArr[index_CurChooseRole][1], cameraPosAtChooseArr[index_CurChooseRole][2]);
                    Quaternion endQu = Quaternion.Euler(new Vector3(cameraRotAtChooseArr[index_CurChooseRole][0], cameraRotAtChooseArr[index_CurChooseRole][1], cameraRotAtChooseArr[index_CurChooseRole][2]));
                    // The camera jumps to the new role's view instead of tweening, and state is
                    // left unchanged.
                    LoginRoot.camera_LoginScene.transform.localPosition = (endPos);
                    LoginRoot.camera_LoginScene.transform.localRotation = (endQu);


                    num = numArr_Left[index_CurChooseRole];

                    if (num > 0)
                    {
                        btn_Left.gameObject.SetActive(true);
                    }
                    else
                    {
                        btn_Left.gameObject.SetActive(false);
                    }

                    num = numArr_Right[index_CurChooseRole];

                    if (num > 0)
                    {
                        btn_Right.gameObject.SetActive(true);
                    }
                    else
                    {
                        btn_Right.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reloads "Data/music.txt" through MusicLib on every call before playing the sound on a fresh
    /// holder object.
    /// </summary>
    private void PlayRoleSound(int soundNum)
    {
        if (null != objTemp_PlayRoleSound)
        {
            GameObject.DestroyImmediate(objTemp_PlayRoleSound);
        }
        objTemp_PlayRoleSound = new GameObject("ObjTemp_PlayRoleSound");
        MusicLib.readFixData("Data/music.txt");
        MusicLib.playMusic(objTemp_PlayRoleSound, soundNum);
    }

    /// <summary>
    /// Both panels share one start time; the start positions are taken from where the panels are
    /// now.
    /// </summary>
    private void StartMoveUI(Vector3 endPos_Profession, Vector3 endPos_Create)
    {
        Print.printString(TAG + "开始移动界面");

        endPos_ProfessionRoot = endPos_Profession;
        startPos_ProfessionRoot = root_Profession.localPosition;
        Print.printVector3(startPos_ProfessionRoot, TAG + "职业根节点开始位置");
        Print.printVector3(endPos_ProfessionRoot, TAG + "职业根节点结束位置");

        float dis_ProfessionRoot = Vector3.Distance(startPos_ProfessionRoot, endPos_ProfessionRoot);
        Print.printString(TAG + "职业根节点两点距离=" + dis_ProfessionRoot);

        endPos_CreateRoot = endPos_Create;
        startPos_CreateRoot = root_Create.localPosition;
        Print.printVector3(startPos_CreateRoot, TAG + "创建根节点开始位置");
        Print.printVector3(endPos_CreateRoot, TAG + "创建根节点结束位置");

        float dis_CreateRoot = Vector3.Distance(startPos_CreateRoot, endPos_CreateRoot);
        Print.printString(TAG + "职业根节点两点距离=" + dis_CreateRoot);

        startTime_ProfessionRoot = startTime_CreateRoot = Time.time;

        isMove_ProfessionRoot = isMove_CreateRoot = true;
    }

    /// <summary>
    /// Chooses speeds so movement and rotation end together. With distance 100 and angle 30,
    /// moveTime is 2 s and rotateTime 0.6 s, so movement runs at 50 and rotation at 30 / 2 = 15
    /// degrees per second. If both are zero, the movement speed becomes 0 / 0, but MoveObj finishes
    /// at once when the distance is zero.
    /// </summary>
    private void StartMoveAndRotateCamera(Vector3 endPos, Quaternion endQu)
    {
        Print.printString(TAG + "开始移动和旋转摄像机");

        startPos_CameraMove = LoginRoot.camera_LoginScene.transform.localPosition;
        endPos_CameraMove = endPos;
        Print.printVector3(startPos_CameraMove, TAG + "摄像机开始位置");
        Print.printVector3(endPos_CameraMove, TAG + "摄像机结束位置");

        float dis_Camera = Vector3.Distance(startPos_CameraMove, endPos_CameraMove);
        Print.printString(TAG + "摄像机两点距离=" + dis_Camera);

        float moveTime = dis_Camera / maxSpeed_Camera;

        startQu_CameraRotate = LoginRoot.camera_LoginScene.transform.localRotation;
        endQu_CameraRotate = endQu;

        float ang_Camera = Quaternion.Angle(startQu_CameraRotate, endQu_CameraRotate);
        Print.printString(TAG + "摄像机两夹角=" + ang_Camera);

        float rotateTime = ang_Camera / maxSpeed_Camera;

        speed_CameraMove = maxSpeed_Camera;
        speed_CameraRotate = maxSpeed_Camera;
        if (moveTime > rotateTime)
        {
            speed_CameraMove = maxSpeed_Camera;
            speed_CameraRotate = ang_Camera / moveTime;
        }
        else
        {
            speed_CameraMove = dis_Camera / rotateTime;
            speed_CameraRotate = maxSpeed_Camera;
        }

        startTime_CameraMove = startTime_CameraRotate = Time.time;

        isMoveCamera = isRotateCamera = true;
    }

    /// <summary>
    /// The fraction is elapsed time × speed / distance, clamped to 0–1 and applied with Lerp, so
    /// the object never passes the end point. For a distance of 228 at speed 500, 0.2 s gives 100 /
    /// 228 ≈ 0.44. It returns true on arrival or when start and end are equal.
    /// </summary>
    public static bool MoveObj(Transform tm, Vector3 startPos, Vector3 endPos, float startTime, float speed)
    {
        float dis = Vector3.Distance(startPos, endPos);
        if (dis > 0)
        {
            float f = (Time.time - startTime) * speed;
            float fracJourney = f / dis;

            //====以上这么写，主要是为了不用Vector3.MoveTowards，而使用Vector3.Lerp，免得超越点===
            fracJourney = Mathf.Clamp01(fracJourney);
            tm.localPosition = Vector3.Lerp(startPos, endPos, fracJourney);
            //==============
            if (fracJourney >= 1f)
            {
                return true;
            }
            else return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Same motion as MoveObj, but it returns the progress fraction so callers can drive other
    /// values such as the cover alpha; it returns 1 when finished or when the distance is zero.
    /// </summary>
    public static float MoveObj2(Transform tm, Vector3 startPos, Vector3 endPos, float startTime, float speed)
    {
        float dis = Vector3.Distance(startPos, endPos);
        if (dis > 0)
        {
            float f = (Time.time - startTime) * speed;
            float fracJourney = f / dis;

            //====以上这么写，主要是为了不用Vector3.MoveTowards，而使用Vector3.Lerp，免得超越点===
            fracJourney = Mathf.Clamp01(fracJourney);
            tm.localPosition = Vector3.Lerp(startPos, endPos, fracJourney);
            //==============
            if (fracJourney >= 1f)
            {
                return 1;
            }
            return fracJourney;
        }
        return 1;
    }


    /// <summary>
    /// Angle-based version of MoveObj: the speed is in degrees per second, and a zero angle counts
    /// as arrived at once.
    /// </summary>
    public static bool RotateObj(Transform tm, Quaternion startQu, Quaternion endQu, float startTime, float speed)
    {
        float ang = Quaternion.Angle(startQu, endQu);
        if (ang > 0)
        {
            float f = (Time.time - startTime) * speed;
            float fracJourney = f / ang;

            fracJourney = Mathf.Clamp01(fracJourney);
            tm.localRotation = Quaternion.Lerp(startQu, endQu, fracJourney);
            if (fracJourney >= 1f)
            {
                return true;
            }
            else return false;
        }
        else
        {
            return true;
        }
    }

    //随机姓名================================
    private string RanName(int sex)
    {
        Print.printString(TAG + "RanName() sex=" + sex);
        Print.printArray(manNameArr, TAG + "RanName() manNameArr");
        Print.printArray(womanNameArr, TAG + "RanName() womanNameArr");
        int index = 0;

        string[] strArr = null;
        if (sex == 1)
        {
            strArr = manNameArr;
        }
        else if (sex == 2)
        {
            strArr = womanNameArr;
        }
        if (strArr != null)
        {
            index = Tools.GetRandomValue(0, strArr.Length - 1);
            return strArr[index];
        }
        return string.Empty;
    }

    /**
	 * 发送创建人物协议
	 */
    private void SendCreateRole(String roleName, int roleNumber)
    {
        GameData.SetGameServerAddress(UI_Login.ServerInfo_Enter[5], UI_Login.ServerInfo_Enter[6],
            Tools.str2int(UI_Login.ServerInfo_Enter[7]));
        short actionNum = 301;

        DataOutputStream netStream = new DataOutputStream();
        netStream.writeShort(actionNum);//协议号
        netStream.writeLong(GameData.GetServerTime());//时间戳
        netStream.writeUTF(GameData.sessionId);//sessionId
        netStream.writeInt(GameData.server_virtualId);//初始服务器虚拟Id
        netStream.writeUTF(roleName);//名字
        netStream.writeByte((byte)roleNumber);//专精类型

        string debugInfo = "发送创建人物" + "，服务器id=" + GameData.serverId + "，虚拟id=" + GameData.server_virtualId;
        Print.printString(TAG + "SendCreateRole=" + debugInfo);
        GameData.httpSender.send(actionNum, netStream.toByteArray(), this, debugInfo, null, true, 4000);
    }

    /**
	 * 发送随机名字协议
	 */
    private void SendRandomName(int serverId, int sex)
    {
        // Random names go to the default user server rather than the game server chosen for
        // creation.
        GameData.SetDefaultUserServerAddress();
        short actionNum = 204;

        DataOutputStream netStream = new DataOutputStream();
        netStream.writeShort(actionNum);//协议号
        netStream.writeLong(GameData.GetServerTime());//时间戳
        netStream.writeUTF(GameData.sessionId);//sessionId
        netStream.writeInt(serverId);//服务器id
        netStream.writeByte(50);//上限50个

        string debugInfo = "发送获取随机名字，服务器id" + serverId;
        Print.printString(TAG + "SendRandomName=" + debugInfo);
        GameData.httpSender.send(actionNum, netStream.toByteArray(), this, debugInfo, null, true, 4000);
    }

    /**
	 * 联网异步监听
	 */
    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
    {
        try
        {
            Print.printString(TAG + "联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);
            if (result == 0)
            {
                if (act == 301)
                {
                    Print.printString("创建角色成功进入游戏");
                    UI_Login.GetInstance().SendLoginOfPlayer();
                }
                else if (act == 204)
                {
                    JSONObject ja = JSON.Load(strData);

                    JSONObject manNames = ja[0];//男性名字
                    if (manNames != null)
                    {
                        for (int i = 0; i < manNames.Count; i++)
                        {
                            // Names are appended to any existing list, so a second 204 reply adds
                            // to the earlier names.
                            manNameArr = Tools.addToStrArr(manNameArr, (string)manNames[i]);
                        }
                    }
                    JSONObject womanNames = ja[1];//女性名字
                    if (womanNames != null)
                    {
                        for (int i = 0; i < womanNames.Count; i++)
                        {
                            womanNameArr = Tools.addToStrArr(womanNameArr, (string)womanNames[i]);
                        }
                    }

                    // The input is filled only once both lists exist.
                    if (manNameArr != null && womanNameArr != null)
                    {
                        input_RoleName.value = RanName(sex_CurChooseRole);
                    }
                }

            }
            else if (result == 1)
            {
                UI_Alert.ShowAlert(strData, 1);
            }
            else if (result == 3 || result == 4)
            {
                GameSet.AlertReLogin(strData);
            }
        }
        catch (Exception e)
        {
            Print.printException(e);
        }
    }

    public void callBack(int act, int result, string strData)
    {
    }

    /// <summary>
    /// Reads the config only while numArr is null. Single values come from named properties, and
    /// the role rows come from the tab-separated block between "data:" and "end", where each row
    /// needs 19 columns in the order used below.
    /// </summary>
    private static void ReadFileData()
    {
        if (numArr == null)
        {
            //读数据
            string configStr = Tools.readTextFile("/Data/create_role.txt");
            string[][] tempArr = Tools.getStrLineArrEx2(configStr, "data:", "end", null, "\t");

            musicNum_Login = Tools.getIntProperty(configStr, "music");
            mapModelName = Tools.getStrProperty(configStr, "map");

            string tempStr = Tools.getStrProperty(configStr, "cameraPosLoginBefore");
            float[] tempFloatArr = Tools.splitStrToFloatArr(tempStr, ",", false);
            if (tempFloatArr != null)
            {
                // Needs at least three numbers; with fewer, the previous camera value is kept. The
                // same rule applies to each camera property below.
                if (tempFloatArr.Length > 2)
                {
                    cameraPos_Login_Far = new Vector3(tempFloatArr[0], tempFloatArr[1], tempFloatArr[2]);
                }
                tempFloatArr = null;
            }

            tempStr = Tools.getStrProperty(configStr, "cameraPosLoginAfter");
            tempFloatArr = Tools.splitStrToFloatArr(tempStr, ",", false);
            if (tempFloatArr != null)
            {
                if (tempFloatArr.Length > 2)
                {
                    cameraPos_Login_Near = new Vector3(tempFloatArr[0], tempFloatArr[1], tempFloatArr[2]);
                }
                tempFloatArr = null;
            }

            tempStr = Tools.getStrProperty(configStr, "cameraRotLoginBefore");
            tempFloatArr = Tools.splitStrToFloatArr(tempStr, ",", false);
            if (tempFloatArr != null)
            {
                if (tempFloatArr.Length > 2)
                {
                    cameraQu_Login = Quaternion.Euler(tempFloatArr[0], tempFloatArr[1], tempFloatArr[2]);
                }
                tempFloatArr = null;
            }

            speed_LoginCamera = Tools.getFloatProperty(configStr, "speed_LoginCamera");

            tempStr = Tools.getStrProperty(configStr, "cameraPosCreatRoleBefore");
            tempFloatArr = Tools.splitStrToFloatArr(tempStr, ",", false);
            if (tempFloatArr != null)
            {
                if (tempFloatArr.Length > 2)
                {
                    cameraPos_CreateRole_Far = new Vector3(tempFloatArr[0], tempFloatArr[1], tempFloatArr[2]);
                }
                tempFloatArr = null;
            }

            tempStr = Tools.getStrProperty(configStr, "cameraPosCreatRoleAfter");
            tempFloatArr = Tools.splitStrToFloatArr(tempStr, ",", false);
            if (tempFloatArr != null)
            {
                if (tempFloatArr.Length > 2)
                {
                    cameraPos_CreateRole_Near = new Vector3(tempFloatArr[0], tempFloatArr[1], tempFloatArr[2]);
                }
                tempFloatArr = null;
            }

            tempStr = Tools.getStrProperty(configStr, "cameraRotCreatRoleBefore");
            tempFloatArr = Tools.splitStrToFloatArr(tempStr, ",", false);
            if (tempFloatArr != null)
            {
                if (tempFloatArr.Length > 2)
                {
                    cameraQu_CreateRole = Quaternion.Euler(tempFloatArr[0], tempFloatArr[1], tempFloatArr[2]);
                }
                tempFloatArr = null;
            }

            speed_CreateRoleCamera = Tools.getFloatProperty(configStr, "speed_CreatRoleCamera");

            configStr = null;

            //===============================

            ClearFileData();

            if (tempArr != null)
            {
                for (int i = 0; i < tempArr.Length; i++)
                {
                    numArr = Tools.addToIntArr(numArr, Tools.str2int(tempArr[i][0]));
                    nameArr = Tools.addToStrArr(nameArr, tempArr[i][1]);
                    bodyModelArr = Tools.addToStrArr(bodyModelArr, tempArr[i][2]);
                    mainRoleNumArr = Tools.addToIntArr(mainRoleNumArr, Tools.str2int(tempArr[i][3]));
                    rolePosArr = Tools.addToFloatArr2(rolePosArr, Tools.splitStrToFloatArr(tempArr[i][4], ",", false));
                    roleRotArr = Tools.addToFloatArr2(roleRotArr, Tools.splitStrToFloatArr(tempArr[i][5], ",", false));
                    cameraPosAtChooseArr = Tools.addToFloatArr2(cameraPosAtChooseArr, Tools.splitStrToFloatArr(tempArr[i][6], ",", false));
                    cameraRotAtChooseArr = Tools.addToFloatArr2(cameraRotAtChooseArr, Tools.splitStrToFloatArr(tempArr[i][7], ",", false));
                    noChooseStandActArr = Tools.addToStrArr(noChooseStandActArr, tempArr[i][8]);
                    chooseActArr = Tools.addToStrArr(chooseActArr, tempArr[i][9]);
                    chooseStandActArr = Tools.addToStrArr(chooseStandActArr, tempArr[i][10]);
                    backNoChooseActArr = Tools.addToStrArr(backNoChooseActArr, tempArr[i][11]);
                    shadowSizeArr = Tools.addToFloatArr(shadowSizeArr, Tools.str2float(tempArr[i][12]));
                    noteArr = Tools.addToStrArr(noteArr, tempArr[i][13]);
                    movieArr = Tools.addToStrArr(movieArr, tempArr[i][14]);
                    sprArr_OpenMovie = Tools.addToStrArr(sprArr_OpenMovie, tempArr[i][15]);
                    numArr_Left = Tools.addToIntArr(numArr_Left, Tools.str2int(tempArr[i][16]));
                    numArr_Right = Tools.addToIntArr(numArr_Right, Tools.str2int(tempArr[i][17]));
                    soundArr = Tools.addToIntArr(soundArr, Tools.str2int(tempArr[i][18]));
                }
            }
         
        }
    }

    /// <summary>
    /// Clears only the per-row tables. Camera values, speeds, the music number and the map name
    /// keep their last values.
    /// </summary>
    private static void ClearFileData()
    {
        numArr = null;
        nameArr = null;
        bodyModelArr= null;
        mainRoleNumArr= null;
        rolePosArr= null;
        roleRotArr= null;
        cameraPosAtChooseArr= null;
        cameraRotAtChooseArr= null;
        noChooseStandActArr= null;
        chooseActArr= null;
        chooseStandActArr= null;
        backNoChooseActArr= null;
        shadowSizeArr= null;
        noteArr= null;
        movieArr= null;
        sprArr_OpenMovie= null;
        numArr_Left= null;
        numArr_Right= null;
        soundArr= null;
    }

    /// <summary>
    /// Must run before OpenUI, because it loads the config tables and camera values that the rest
    /// of the screen reads. It places the camera at the login start pose, registers the scene
    /// camera and shadow manager globally, and loads the map's lightmaps before instantiating the
    /// map at the origin.
    /// </summary>
    public static void LoadMap()
    {
        //读取数据
        ReadFileData();

        LoginRoot.camera_LoginScene.transform.localPosition = cameraPos_Login_Far;
        LoginRoot.camera_LoginScene.transform.localRotation = cameraQu_Login;

        Globals.mainCamera = LoginRoot.camera_LoginScene;
        Globals.mgrShadow = LoginRoot.root_LoginScene.GetComponent<MGRShadow>();

        LMTools.LoadLightmaps(mapModelName);

        GameObject go = Tools.makeInstance(mapModelName, LoginRoot.root_LoginScene, Vector3.zero, false, false);


    }

    //设计摄像机变化阶段数
    public static void SetCameraMovePhase_S_C(int phase)
    {
        phase_S_C_Choose = phase;
        if (phase_S_C_Choose == openCreateRoleUI_Phase1)
        {
            UI_Login.spr_S_C.color = new Color(1, 1, 1, 0);
            UI_Login.spr_S_C.gameObject.SetActive(true);
        }
        else if (phase_S_C_Choose == openCreateRoleUI_Phase2)
        {
            spr_S_C.color = new Color(1, 1, 1, 1);
            spr_S_C.gameObject.SetActive(true);
        }
        startTime_Camera_S_C = Time.time;
        isMove_Camera_S_C = true;
    }
}
