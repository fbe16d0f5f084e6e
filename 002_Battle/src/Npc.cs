/*
 * Describes non-player characters built from tab-separated text tables. ReadFileData parses the
 * tables once into parallel static arrays. The constructor's Init then copies one row, chosen by
 * NPC number, into instance fields. LoadModel builds the scene object and registers it with the
 * sprite manager, the name manager and the minimap. Init reads only the static arrays, so
 * ReadFileData must run before an Npc is constructed; LoadMapNpc, LoadCopyMapNpc and LoadEventNpc
 * call it first. FixedUpdate runs a patrol loop over Path_AutoMove, while the static good-feeling
 * methods keep rows of [npc number, value, level] on a Role and unlock tasks as levels rise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Games;
using TinyJSON;

/// <summary>
/// NPC
/// </summary>
public class Npc : MySprite
{
    private const string TAG = "Npc ";

    /// <summary>
    /// LoadMapNpc loads map NPC numbers from here up to, but not including,
    /// startNum_UseForEvent_MapNpc straight as real models, and these skip layer 10. Numbers below
    /// 8000 or from 10000 up are loaded as collider placeholders and put on layer 10. Example: 8500
    /// loads real; 7999 and 10001 load as placeholders.
    /// </summary>
    public const int startNum_UseLift_MapNpc = 8000;//地图中利用等级自动设置分层的部分，属于c#脚本设置的NPC的编号范围(有些NPC是在资源上直接摆放的，也有等级分层)
	public const int startNum_UseForEvent_MapNpc = 10000;//地图中NPC，属于事件中自动创建/销毁的部分，属于c#脚本设置NPC的编号范围(xml)

	/// <summary>
	/// Selects which static tables Init reads. Only TYPE_MapNpc, TYPE_EventNpc and TYPE_CopyMapNpc
	/// have a branch there, so daily-boss and family-bless NPCs keep default fields until the
	/// caller fills them after construction.
	/// </summary>
	public enum TYPE_NPC
	{
		TYPE_MapNpc = 1,
		TYPE_EventNpc = 2,
		TYPE_CopyMapNpc = 3,
		TYPE_DailyBossNpc = 4,
		TYPE_FamilyBlessNpc = 5,
	};
	
	/// <summary>
	/// NPC类型
	/// </summary>
	private TYPE_NPC type_Npc;
	/// <summary>
	/// 对话的内容
	/// </summary>
	private string dialog;
    /// <summary>
    /// 对话后的若干选项描述
    /// </summary>
	private string[] dialogOption;
    /// <summary>
    /// 对话的若干选项，对应的相机位置（已经旋转好了）
    /// </summary>
    public float[][] cameraPos_OptOpenUI;
	/// <summary>
	/// 选择一个对话选项后行为二维数组，行数与dialogOption对应，列数表示行为个数，注：参考MyEventManager.EXECUTE_ACT_N... 行为ID
	/// </summary>
	private int[][] dialogOptionAct;
	/// <summary>
	/// 选择一个对话选项后，触发对应ID全部事项的执行
	/// </summary>
	private int[] dialogOptionEvent;
    /// <summary>
    /// 与NPC对话后，选项的出现条件
    /// </summary>
    private string dialogOptionAppearCond;
    /// <summary>
    /// 好感度图标
    /// </summary>
    private string headIcon;
	/// <summary>
	/// NPC好感度最大值
	/// </summary>
	private int maxGoodFeeling;
    /// <summary>
    /// 好感度对应的任务
    /// </summary>
    private int[][] task;
    /// <summary>
    /// 好感值到对应等级时对应的对话
    /// </summary>
    private string[] taskDialog;
    /// <summary>
    /// 送礼品可达好感度,需要最低多少等级GoodFeelingLevel
    /// </summary>
    public int giveNeedLv;
	/// <summary>
	/// 主角对话时摄像机参考点，相机始终看着主角
	/// </summary>
	private float[] point_MainRoleDialog=null;

    /// <summary>
    /// 自动巡路数据
    /// </summary>
    private float[][] path_AutoMove;
    /// <summary>
    /// Index of the path point the NPC is walking to or last reached. It starts at 0, so the first
    /// walk from LoadModel targets point 0; FixedUpdate advances it and wraps it back to 0 after
    /// the last point.
    /// </summary>
    private byte index_Path_AutoMove;
    /// <summary>
    /// 是否暂停自动移动
    /// </summary>
    private bool isPause_AutoMove = false;
    /// <summary>
    /// Real-time-since-startup stamp of the last arrival at a path point. FixedUpdate waits until 5
    /// seconds have passed from it before walking on.
    /// </summary>
    private float time_StartStop_AutoMove;
    private float time_StartChangeDir_AutoMove;

    /// <summary>
    /// 和NPC对话后触发的战斗
    /// </summary>
    private int[] battleNum = null;
    /// <summary>
    /// Visibility condition rows. For map NPCs each row is [condition type, id] and is checked by
    /// CheckAppearCond. For copy-map NPCs, RefreshCopyMapNpcIsAppear reads only row 0, as a list of
    /// battle numbers whose win hides the NPC.
    /// </summary>
    private int[][] appearCond;

    /// <summary>
    /// Stays true unless a loaded table row holds a value other than 1 in its touch column. While
    /// true, LoadModel adds the touch collider and, for copy-map and daily-boss NPCs, sets layer
    /// 10.
    /// </summary>
    private bool isAllowTouch = true;

    /// <summary>
    /// Name of an animation action that LoadModel starts once, on the first load, right after
    /// setting the NPC to stand. Null or empty means no action.
    /// </summary>
    private string act_LoadInit;

    /// <summary>
    /// Minimap label and icon. The label stays null when the table holds "0", and a null label
    /// keeps the NPC off the minimap in LoadModel and RefreshNpcIsAppear.
    /// </summary>
    private string name_SmallMap;
    private string icon_SmallMap;

    /// <summary>
    /// Loaded from column 23 of the map NPC table and exposed through SountNum; nothing else in
    /// this class reads it.
    /// </summary>
    private int sountNum;

    /// <summary>
    /// Quest-mark instance made by SetHeadTaskAni and parented to Obj_Model. LoadModel re-parents
    /// it onto a replacement model, so the mark survives a placeholder being swapped for a real
    /// body.
    /// </summary>
    private GameObject obj_HeadTaskAni;


    /// <summary>
    /// 地图NPC数据
    /// </summary>
    private static int[] numberArr_MapNpc = null;
    /// <summary>
    /// These arrays are parallel to numberArr_MapNpc. Entry k of each holds column data for the
    /// k-th non-null role row of npc_map.txt, so the single index returned by a number lookup reads
    /// them all.
    /// </summary>
    private static string[] nameArr_MapNpc = null;
    private static string[] bodyArr_MapNpc = null;
    private static string[] faceArr_MapNpc = null;
    private static string[] dialogArr_MapNpc = null;
	private static string[][] dialogOptionArr_MapNpc = null;
	private static int[][][] dialogOptionActArr_MapNpc = null;
	private static int[][] dialogOptionEventArr_MapNpc = null;
    private static string[] dialogOptionAppearCondArr_MapNpc = null;
    private static string[] headIconArr_MapNpc = null;
	private static int[] maxGoodFeelingArr_MapNpc = null;
	private static int[][][] goodFeelingTaskArr_MapNpc = null;
    private static string[][] goodFeelingTaskDialogArr_MapNpc = null;
    private static float[] shadowSizeArr_MapNpc = null;
    private static float[] bodySizeArr_MapNpc = null;
    /// <summary>
    /// One flag per role row; 1 means touchable, and any other value makes Init clear isAllowTouch.
    /// </summary>
    private static byte[] isAllowTouchArr_MapNpc = null;
    private static int[][][] appearCondArr_MapNpc = null;
    private static string[] act_LoadInitArr_MapNpc = null;
    private static string[] name_SmallMapArr_MapNpc = null;
    private static string[] icon_SmallMapArr_MapNpc = null;
    /// <summary>
    /// Camera positions per role row, one per dialog option. An entry stays null when the table
    /// column is "0".
    /// </summary>
    private static float[][][] cameraPosArr_OptOpenUI_MapNpc = null;
    private static int[] giveNeedLvArr_MapNpc = null;
    private static int[] sountNumArr_MapNpc = null;
	/// <summary>
	/// 地图号
	/// </summary>
	private static int[] mapNumArr_MapNpc = null;
	/// <summary>
	/// NPC号
	/// </summary>
	private static int[] npcNumArr_MapNpc = null;
	/// <summary>
	/// 位置(3维坐标)
	/// </summary>
	private static float[][] posArr_MapNpc = null;
	/// <summary>
	/// 朝向
	/// </summary>
	private static float[] rotationArr_MapNpc = null;
    /// <summary>
    /// 自动移动路线数据
    /// </summary>
    private static float[][][] path_AutoMoveArr_MapNpc = null;
    /// <summary>
    /// Walk speed per placement row. LoadMapNpc applies it only when it is greater than 0, so 0
    /// keeps the default SpeedWalk. This table and the other placement tables share one index per
    /// pos-section row, which is separate from the role-row index of the tables above.
    /// </summary>
    private static float[] walkSpeedArr_MapNpc = null;
	/// <summary>
	/// Camera reference point per placement row. Init takes it only when it holds at least 4
	/// values.
	/// </summary>
	private static float[][] point_MainRoleDialogArr_MapNpc = null;


    
    /// <summary>
    /// 事件,剧情NPC数据
    /// </summary>
    private static int[] numberArr_EventNpc = null;
    /// <summary>
    /// Parallel to numberArr_EventNpc, with one entry per non-null role row of npc_event.txt.
    /// </summary>
    private static string[] nameArr_EventNpc = null;
    private static string[] bodyArr_EventNpc = null;
    private static string[] faceArr_EventNpc = null;
    private static float[] shadowSizeArr_EventNpc = null;
    private static float[] bodySizeArr_EventNpc = null;


    /// <summary>
    /// 副本场景NPC数据
    /// </summary>
    private static int[] numberArr_CopyMapNpc = null;
    /// <summary>
    /// Parallel to numberArr_CopyMapNpc, with one entry per non-null npc row of copymap.txt.
    /// </summary>
    private static string[] nameArr_CopyMapNpc = null;
    private static string[] bodyArr_CopyMapNpc = null;
    private static string[] faceArr_CopyMapNpc = null;
    private static string[] dialogArr_CopyMapNpc = null;
    /// <summary>
    /// One option string per copy-map NPC. Init wraps it in a one-element DialogOption array.
    /// </summary>
    private static string[] dialogOptionArr_CopyMapNpc = null;
    private static int[][] battleNumArr_CopyMapNpc = null;
    private static float[] shadowSizeArr_CopyMapNpc = null;
    private static byte[] isAllowTouchArr_CopyMapNpc = null;
    private static int[][][] appearCondArr_CopyMapNpc = null;
    private static float[] bodySizeArr_CopyMapNpc = null;
    /// <summary>
    /// Four values per row: x, y and z, then the Y rotation that Init copies into RotationInit.
    /// </summary>
    private static float[][] posArr_CopyMapNpc = null;
    private static float[][] point_MainRoleDialogArr_CopyMapNpc = null;



    /// <summary>
    /// 构造
    /// </summary>
    public Npc(TYPE_NPC npcType, int num, int mapNum)
    {
        // Type and number are set before Init because Init picks the table by Type_Npc and the row
        // by Number. MapNum is needed for the map NPC camera-point lookup.
        SpriteType = MySprite.SPRITE_TYPE.TYPE_Npc;
        Type_Npc = npcType;
        Number = num;
        MapNum = mapNum;

        // Init fills fields only from the static tables, so ReadFileData must have run first for
        // this object to receive any data.
        Init();
    }

    public TYPE_NPC Type_Npc
    {
        get { return type_Npc; }
        set { type_Npc = value; }
    }

    public string DialogContent
    {
        get { return dialog; }
        set { dialog = value; }
    }

    public string[] DialogOption
    {
        get { return dialogOption; }
    }

	public int[][] DialogOptionAct
	{
		get { return dialogOptionAct; }
	}

	public int[] DialogOptionEvent
	{
		get { return dialogOptionEvent; }
	}

    public int MaxGoodFeeling
    {
        get { return maxGoodFeeling; }
    }

	public float[] Point_MainRoleDialog
	{
		get{ return point_MainRoleDialog; }
		set{ point_MainRoleDialog = value; }
	}

    /// <summary>
    /// Set only from LoadMapNpc, before LoadModel. LoadModel starts the patrol only when this is
    /// non-null at the first load.
    /// </summary>
    public float[][] Path_AutoMove
    {
        get { return path_AutoMove; }
    }

    /// <summary>
    /// While true, FixedUpdate returns at once, freezing both the wait at a point and any walk in
    /// progress. RestoreNpcAutoWalk clears it for all map NPCs.
    /// </summary>
    public bool IsPause_AutoMove
    {
        get { return isPause_AutoMove; }
        set { isPause_AutoMove = value; }
    }

    public int[] BattleNumber
    {
        get { return battleNum; }
        set { battleNum = value; }
    }

    public bool IsAllowTouch
    {
        get { return isAllowTouch; }
    }

    public string Act_LoadInit
    {
        get { return act_LoadInit; }
        set { act_LoadInit = value; }
    }

    public string Name_SmallMap
    {
        get { return name_SmallMap; }
    }

    public string Icon_SmallMap
    {
        get { return icon_SmallMap; }
    }

    public int SountNum
    {
        get { return sountNum; }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void Init()
    {
        // Each branch finds the row by Number. The code treats a negative index as "not found",
        // which leaves every field at its default.
        if (Type_Npc == TYPE_NPC.TYPE_MapNpc)
        {
            int index = Sdk.Tools.getIndexByInt(numberArr_MapNpc, Number);
            if (index >= 0)
            {
                Name = nameArr_MapNpc[index];
                Body = bodyArr_MapNpc[index];
                Face = faceArr_MapNpc[index];
                dialog = dialogArr_MapNpc[index];
                dialog = Games.Game.GetInstance().ReplaceStrAboutMainRole(dialog);//像对话这种表现用颜色字符串处理
                dialogOption = dialogOptionArr_MapNpc[index];
                dialogOptionAct = dialogOptionActArr_MapNpc[index];
                dialogOptionEvent = dialogOptionEventArr_MapNpc[index];
                dialogOptionAppearCond = dialogOptionAppearCondArr_MapNpc[index];
                headIcon = headIconArr_MapNpc[index];
                maxGoodFeeling = maxGoodFeelingArr_MapNpc[index];
                task = goodFeelingTaskArr_MapNpc[index];
                taskDialog = goodFeelingTaskDialogArr_MapNpc[index];
                if (taskDialog != null)
                {
                    for (byte i = 0; i < taskDialog.Length; i++)
                    {
                        taskDialog[i] = Games.Game.GetInstance().ReplaceStrAboutMainRole(taskDialog[i]);//像对话这种表现用颜色字符串处理
                    }
                }
                ShadowSize = shadowSizeArr_MapNpc[index];
                // A missing table leaves BodySize as it was.
                if (bodySizeArr_MapNpc != null)
                {
                    BodySize = bodySizeArr_MapNpc[index];
                }
                // A body size of 0 from the table becomes 1, so LoadModel's BodySize > 0 scale
                // step runs for such map NPCs.
                if (BodySize == 0)
                {
                    BodySize = 1;//模型默认大小为1
                }
                if (isAllowTouchArr_MapNpc != null)
                {
                    isAllowTouch = (isAllowTouchArr_MapNpc[index] == 1 ? true : false);
                }
                appearCond = appearCondArr_MapNpc[index];
                if (act_LoadInitArr_MapNpc != null)
                {
                    act_LoadInit = act_LoadInitArr_MapNpc[index];
                }
                // "0" in the minimap columns means no label or icon, and the field stays null.
                if (name_SmallMapArr_MapNpc != null && !name_SmallMapArr_MapNpc[index].Equals("0"))
                {
                    name_SmallMap = name_SmallMapArr_MapNpc[index];
                }
                if (icon_SmallMapArr_MapNpc != null && !icon_SmallMapArr_MapNpc[index].Equals("0"))
                {
                    icon_SmallMap = icon_SmallMapArr_MapNpc[index];
                }
                cameraPos_OptOpenUI = cameraPosArr_OptOpenUI_MapNpc[index];
                if (giveNeedLvArr_MapNpc != null)
                {
                    giveNeedLv = giveNeedLvArr_MapNpc[index];
                }
                sountNum = sountNumArr_MapNpc[index];


                // Searches the placement table for the first row with this map and NPC number. The
                // camera point is kept only when it has at least 4 values; otherwise
                // point_MainRoleDialog stays null.
                for (int i = 0; mapNumArr_MapNpc != null && i < mapNumArr_MapNpc.Length; i++)
                {
                    if (mapNumArr_MapNpc[i] == MapNum && Number == npcNumArr_MapNpc[i])
                    {
                        if (point_MainRoleDialogArr_MapNpc[i] != null && point_MainRoleDialogArr_MapNpc[i].Length >= 4)
                        {
                            point_MainRoleDialog = point_MainRoleDialogArr_MapNpc[i];
                        }
                        break;
                    }
                }

            }
        }
        else if (Type_Npc == TYPE_NPC.TYPE_EventNpc)
        {
            int index = Sdk.Tools.getIndexByInt(numberArr_EventNpc, Number);
            if (index >= 0)
            {
                Name = nameArr_EventNpc[index];
                Body = bodyArr_EventNpc[index];
                Face = faceArr_EventNpc[index];
                ShadowSize = shadowSizeArr_EventNpc[index];
                // Event rows always receive a body size from ReadFileData, 0 when the column is
                // absent, and the check below turns that 0 into 1.
                if (bodySizeArr_EventNpc != null)
                {
                    BodySize = bodySizeArr_EventNpc[index];
                }
                if (BodySize == 0)
                {
                    BodySize = 1;//模型默认大小为1
                }
            }
        }
        else if (Type_Npc == TYPE_NPC.TYPE_CopyMapNpc)
        {
            int index = Sdk.Tools.getIndexByInt(numberArr_CopyMapNpc, Number);
            if (index >= 0)
            {
                // Copy-map rows carry their own position, so PosInit and RotationInit come from
                // the table here. Map NPCs instead have their placement set by LoadMapNpc after
                // construction.
                Name = nameArr_CopyMapNpc[index];
                Body = bodyArr_CopyMapNpc[index];
                Face = faceArr_CopyMapNpc[index];
                dialog = dialogArr_CopyMapNpc[index];
                dialog = Games.Game.GetInstance().ReplaceStrAboutMainRole(dialog);//像对话这种表现用颜色字符串处理
                ShadowSize = shadowSizeArr_CopyMapNpc[index];
                // This branch does not replace a body size of 0 with 1, so LoadModel then skips
                // scaling.
                if (bodySizeArr_CopyMapNpc != null)
                {
                    BodySize = bodySizeArr_CopyMapNpc[index];
                }
                if (isAllowTouchArr_CopyMapNpc != null)
                {
                    isAllowTouch = (isAllowTouchArr_CopyMapNpc[index] == 1 ? true : false);
                }
                appearCond = appearCondArr_CopyMapNpc[index];
                // Values 0 to 2 give the position and value 3 gives the Y rotation.
                PosInit = new Vector3(posArr_CopyMapNpc[index][0], posArr_CopyMapNpc[index][1], posArr_CopyMapNpc[index][2]);
                RotationInit = posArr_CopyMapNpc[index][3];
                point_MainRoleDialog = point_MainRoleDialogArr_CopyMapNpc[index];
                // Copy-map NPCs have exactly one dialog option.
                dialogOption = new string[] { dialogOptionArr_CopyMapNpc[index] };
                // Battle numbers for the fight that follows the dialog.
                battleNum = battleNumArr_CopyMapNpc[index];
            }
        }
    }
    
    /// <summary>
    /// 加载NPC创建出来的实体
    /// 在加载对应地图的所有NPC时，在对应区域加入类似这样的代码，就OK
    /// {
    ///     Npc npc = new Npc(TYPE_NPC.TYPE_MapNpc, 1000, 1001);
    ///     npc.LoadModel(isReal);
    /// }
    /// </summary>
    public override void LoadModel(bool isReal, Transform parent = null)
    {
        // Once a real model is loaded, further calls return at once. A placeholder load leaves
        // IsLoadRealModel false, so a later call with isReal true can still replace the
        // placeholder.
        if (IsLoadRealModel)
        {
            return;
        }
        IsLoadRealModel = isReal;

        //父级节点
        if (null == parent)
        {
            // Without an explicit parent, the object goes under the game root.
            parent = GameRoot.root_Game.transform;
        }

        //模型对象
        GameObject obj_Target = null;

        //是实体，则根据动作资源，创建实体
        if (isReal)
        {
            Sdk.Print.printError("Npc num=" + Number);
            // The real body is instantiated from the Body resource at PosInit and renamed to the
            // NPC name.
            obj_Target = Sdk.Tools.makeInstance(Body, parent, PosInit, true, false);
            obj_Target.name = Name;
        }
        //不是放在实体，则仅仅创建碰撞体
        else
        {
            // A placeholder is an empty object with only a CharacterController of radius 0.25 and
            // height 2. Its centre is 1 unit up, so the capsule's base sits at the object's
            // origin.
            obj_Target = new GameObject(Name);
            obj_Target.transform.parent = parent;
            CharacterController controller = obj_Target.AddComponent<CharacterController>();
            controller.slopeLimit = 45;// 设置斜率限制 开太大游戏角色会有多余速度向上飞
            controller.stepOffset = 0.3f;// 设置台阶步距
            controller.center = new Vector3(0, 1f, 0);
            controller.radius = 0.25f;//半径(0.3f会有些许碰撞不到)
            controller.height = 2;//高度（注意与半径的比例，太细会卡进XZ交线，卡进地块中）
        }


        //层级
        if (Type_Npc == TYPE_NPC.TYPE_MapNpc)
        {
            // Map NPC numbers outside 8000–9999 get layer 10 on the object and its children.
            if (Number < startNum_UseLift_MapNpc || Number >= startNum_UseForEvent_MapNpc)
            {
                Sdk.Tools.setLayerRecursively(obj_Target, 10);
            }
        }
        else if (Type_Npc == TYPE_NPC.TYPE_CopyMapNpc || Type_Npc == TYPE_NPC.TYPE_DailyBossNpc)
        {
            // Copy-map and daily-boss NPCs get layer 10 only when touchable.
            if (IsAllowTouch)
            {
                Sdk.Tools.setLayerRecursively(obj_Target, 10);
            }
        }


        //不规则碰撞体
        if (IsAllowTouch)
        {
            // Only touchable NPCs get the extra irregular touch collider.
            Globals.AddTouchCollider(obj_Target, 11, 2, 1.5f);
        }



        //连接精灵
        MySpriteLink ms = obj_Target.AddComponent<MySpriteLink>();
        ms.MySprite = this;
        // 阴影组件
        if (ShadowSize > 0)
        {
            RoleShadow rs = obj_Target.AddComponent<RoleShadow>();
            rs._Size = ShadowSize;
        }
        
        
        //把旧于对象的信息，关联到新建的对象上来
        if (null != Obj_Model)
        {
            // When a model already exists, the new object takes over its parent, local position
            // and rotation. It also takes the scale, but only when BodySize > 0, along with the
            // quest mark and any CMNpc component. The old object is then removed from the minimap
            // and the name manager and destroyed.
            obj_Target.transform.parent = Obj_Model.transform.parent;
            obj_Target.transform.localPosition = Obj_Model.transform.localPosition;
            obj_Target.transform.localRotation = Obj_Model.transform.localRotation;
            if (BodySize > 0)
            {
                obj_Target.transform.localScale = Obj_Model.transform.localScale;
            }
            if (null != obj_HeadTaskAni)
            {
                obj_HeadTaskAni.transform.parent = obj_Target.transform;
                CharacterController controller = obj_Target.GetComponent<CharacterController>();
                // The mark is placed 1.2 times the new object's CharacterController height above
                // its origin, for example 2.4 units for a height of 2.
                obj_HeadTaskAni.transform.localPosition = Vector3.up * controller.height * 1.2f;
                obj_HeadTaskAni.GetComponent<QuestMark>().Restart();
            }
            //如果旧实体上有组件，则新实体也要赋上
            CMNpc cmNpc = Obj_Model.GetComponent<CMNpc>();
            if (null != cmNpc)
            {
                // Only the presence of CMNpc is carried over: the new object gets a fresh
                // component, not the old one's state.
                obj_Target.AddComponent<CMNpc>();
            }
            //旧实体从小地图上移除
            if (null != Game.GetInstance().minimap)
            {
                Game.GetInstance().minimap.DelObject(Obj_Model);
            }
            //旧实体从名字块图元中移除
            Globals.mgrNames.DelRole(Obj_Model);

            // Unity defers Destroy to the end of the frame, and Obj_Model is reassigned below
            // regardless.
            GameObject.Destroy(Obj_Model);
        }
        else
        {
            // First load: position, Y rotation and uniform scale come from the values that Init or
            // the loader set before this call.
            obj_Target.transform.localPosition = PosInit;
            obj_Target.transform.localRotation = Quaternion.Euler(new Vector3(0, RotationInit, 0));
            if (BodySize > 0)
            {
                obj_Target.transform.localScale = new Vector3(BodySize, BodySize, BodySize);
            }
        }
        


        //模型对象
        Obj_Model = obj_Target;

        //通知地图，管理精灵的对象
		Game.GetInstance().mySpriteManage.AddSprite(this);

        //初始化Npc状态（只需初始化一次）
        if (MoveState == MOVE_STATE.STATE_INIT)
        {
            // SetStateMove moves MoveState out of STATE_INIT, so the stand state, the initial
            // action and the patrol start happen once per Npc, even when a placeholder is later
            // replaced.
            SetStateMove(MOVE_STATE.STATE_STAND, true);

            if (!string.IsNullOrEmpty(act_LoadInit))
            {
                SetAniAct(act_LoadInit, true);
            }

            //自动巡路设置
            if (Path_AutoMove != null)
            {
                // The walk heads to path point 0 while index_Path_AutoMove is still 0, so after
                // arrival and the 5-second wait FixedUpdate moves on to point 1.
                Vector3 to = new Vector3(Path_AutoMove[0][0], Path_AutoMove[0][1], Path_AutoMove[0][2]);
                SetWalkToPoint(to);
                SetStateMove(MOVE_STATE.STATE_WALK, true);
            }
        }

        //名字块图元、小地图图元
        //因为加了地图条件限制，所以这两步放在这里初始化
        if (Type_Npc == TYPE_NPC.TYPE_MapNpc)
        {
            // Map NPCs whose conditions fail are hidden and kept out of the name and minimap
            // registries. RefreshNpcIsAppear can show and register them later.
            if (!CheckAppearCond(appearCond))
            {
                Obj_Model.SetActive(false);
            }
            else
            {
                if (Name_SmallMap != null && null != Game.GetInstance().minimap)
                {
                    Game.GetInstance().minimap.AddObject(obj_Target, Name_SmallMap, Icon_SmallMap, Color.white, USMinimap.BigmapDrawType.kDTBoth);
                }
                Globals.mgrNames.AddRole(obj_Target);
            }
        }
        else if (Type_Npc == TYPE_NPC.TYPE_DailyBossNpc || type_Npc == TYPE_NPC.TYPE_FamilyBlessNpc)
        {
            // Daily-boss and family-bless NPCs get a name block but no minimap entry.
            Globals.mgrNames.AddRole(obj_Target);
        }
    }


    //读取数据文件
    public static void ReadFileData()
    {
        // Each table is parsed only while its number array is still null, so repeated calls do no
        // work once the data is loaded. If a file yields no non-null rows, the number array stays
        // null and the next call parses it again.
        if (numberArr_MapNpc == null)
        {
            string content = Sdk.Tools.readTextFile("/Data/npc_map.txt");
			// Each row comes back as an array of column strings, and null rows are skipped below.
			string[][] liner = Sdk.Tools.getStrLineArrEx2(content, "role:", "roleEnd", null, "\t");
            if (liner != null)
            {
                // These per-row tables are sized by the raw row count and filled at the row's
                // compacted index, the same index the addTo... tables reach by growing only for
                // non-null rows.
                goodFeelingTaskArr_MapNpc = new int[liner.Length][][];
                dialogOptionActArr_MapNpc = new int[liner.Length][][];
                dialogOptionEventArr_MapNpc = new int[liner.Length][];
                appearCondArr_MapNpc = new int[liner.Length][][];
                cameraPosArr_OptOpenUI_MapNpc = new float[liner.Length][][];
                for (int i = 0; i < liner.Length; i++)
                {
                    if (liner[i] != null)
                    {
                        // Appending the number first makes numberArr_MapNpc.Length - 1 the
                        // compacted index of this row, which the fixed-size tables in this loop
                        // are written at.
                        numberArr_MapNpc = Sdk.Tools.addToIntArr(numberArr_MapNpc, Sdk.Tools.str2int(liner[i][0]));

                        nameArr_MapNpc = Sdk.Tools.addToStrArr(nameArr_MapNpc, liner[i][1]);
                        bodyArr_MapNpc = Sdk.Tools.addToStrArr(bodyArr_MapNpc, liner[i][2]);
                        faceArr_MapNpc = Sdk.Tools.addToStrArr(faceArr_MapNpc, liner[i][3]);
                        dialogArr_MapNpc = Sdk.Tools.addToStrArr(dialogArr_MapNpc, liner[i][4]);
                        // Column 5 holds the dialog options as a comma-separated list.
                        dialogOptionArr_MapNpc = Sdk.Tools.addToStrArr2(dialogOptionArr_MapNpc, Sdk.Tools.splitStr(liner[i][5], ",", false), 1);
                        // "0" in column 6 means no option actions. Otherwise options are separated
                        // by "|" and action ids within an option by ",".
                        if (!liner[i][6].Equals("0"))
                        {
                            dialogOptionActArr_MapNpc[numberArr_MapNpc.Length - 1] = Sdk.Tools.splitStrToIntArr2(liner[i][6], "|", ",", false);
                        }
                        // Column 7 lists the event ids started by each option, comma-separated, or
                        // "0" for none.
                        if (!liner[i][7].Equals("0"))
                        {
                            dialogOptionEventArr_MapNpc[numberArr_MapNpc.Length - 1] = Sdk.Tools.splitStrToIntArr(liner[i][7], ",", false);
                        }
                        // The option appear-condition text is kept raw and parsed only when
                        // GetIndexArr_AllowAppearOpt runs.
                        dialogOptionAppearCondArr_MapNpc = Sdk.Tools.addToStrArr(dialogOptionAppearCondArr_MapNpc, liner[i][8]);

                        headIconArr_MapNpc = Sdk.Tools.addToStrArr(headIconArr_MapNpc, liner[i][9]);
						maxGoodFeelingArr_MapNpc = Sdk.Tools.addToIntArr(maxGoodFeelingArr_MapNpc, Sdk.Tools.str2int(liner[i][10]));

						// Column 11 holds "|"-separated levels, each written as "threshold,task
						// number", in the form read by SetGoodFeeling and AddGoodFeeling. Column
						// 12 holds one dialog per level in the same order, used by GetDialog.
						goodFeelingTaskArr_MapNpc[numberArr_MapNpc.Length - 1] = Sdk.Tools.splitStrToIntArr2(liner[i][11], "|", ",", false);
                        goodFeelingTaskDialogArr_MapNpc = Sdk.Tools.addToStrArr2(goodFeelingTaskDialogArr_MapNpc, Sdk.Tools.splitStr(liner[i][12], "|", false), 1);

                        shadowSizeArr_MapNpc = Sdk.Tools.addToFloatArr(shadowSizeArr_MapNpc, Sdk.Tools.str2float(liner[i][13]));
                        // Body size is read from column 15; column 14 is not read.
                        bodySizeArr_MapNpc = Sdk.Tools.addToFloatArr(bodySizeArr_MapNpc, Sdk.Tools.str2float(liner[i][15]));

                        isAllowTouchArr_MapNpc = Sdk.Tools.addToByteArr(isAllowTouchArr_MapNpc, Sdk.Tools.str2byte(liner[i][16]));
                        // Column 17 holds "|"-separated conditions, each written as "type,id", for
                        // CheckAppearCond.
                        appearCondArr_MapNpc[numberArr_MapNpc.Length - 1] = Sdk.Tools.splitStrToIntArr2(liner[i][17], "|", ",", false);
                        act_LoadInitArr_MapNpc = Sdk.Tools.addToStrArr(act_LoadInitArr_MapNpc, liner[i][18]);
                        name_SmallMapArr_MapNpc = Sdk.Tools.addToStrArr(name_SmallMapArr_MapNpc, liner[i][19]);
                        icon_SmallMapArr_MapNpc = Sdk.Tools.addToStrArr(icon_SmallMapArr_MapNpc, liner[i][20]);
                        // Column 21 holds the camera positions, "|" between options and ","
                        // between values, or "0" for none.
                        if (!liner[i][21].Equals("0"))
                        {
                            cameraPosArr_OptOpenUI_MapNpc[numberArr_MapNpc.Length - 1] = Sdk.Tools.splitStrToFloatArr2(liner[i][21], "|", ",", false);
                        }
                        giveNeedLvArr_MapNpc = Sdk.Tools.addToIntArr(giveNeedLvArr_MapNpc, Sdk.Tools.str2int(liner[i][22]));
                        sountNumArr_MapNpc = Sdk.Tools.addToIntArr(sountNumArr_MapNpc, Sdk.Tools.str2int(liner[i][23]));
                    }
                }
            }



            // The placement section of the same file says where each NPC stands on each map. One
            // NPC number may appear on several rows, for different maps.
            string[][] liner2 = Sdk.Tools.getStrLineArrEx2(content, "pos:", "end", null, "\t");
            if (liner2 != null)
            {
                // Path rows are stored at the row's compacted index, the same index the other pos
                // tables reach by growing only for non-null rows.
                path_AutoMoveArr_MapNpc = new float[liner2.Length][][];
                for (int i = 0; i < liner2.Length; i++)
                {
                    if (liner2[i] != null)
                    {


                        mapNumArr_MapNpc = Sdk.Tools.addToIntArr(mapNumArr_MapNpc, Sdk.Tools.str2int(liner2[i][0]));
                        npcNumArr_MapNpc = Sdk.Tools.addToIntArr(npcNumArr_MapNpc, Sdk.Tools.str2int(liner2[i][1]));
                        // Column 2 is "x,y,z", and LoadMapNpc reads its first three values.
                        posArr_MapNpc = Sdk.Tools.addToFloatArr2(posArr_MapNpc, Sdk.Tools.splitStrToFloatArr(liner2[i][2], ",", false));
                        rotationArr_MapNpc = Sdk.Tools.addToFloatArr(rotationArr_MapNpc, Sdk.Tools.str2float(liner2[i][3]));
                        // Column 4 is "0" for no patrol, or "|"-separated path points written as
                        // "x,y,z".
                        if (!liner2[i][4].Equals("0"))
                        {
                            path_AutoMoveArr_MapNpc[mapNumArr_MapNpc.Length - 1] = Sdk.Tools.splitStrToFloatArr2(liner2[i][4], "|", ",", false);
                        }
                        walkSpeedArr_MapNpc = Sdk.Tools.addToFloatArr(walkSpeedArr_MapNpc, Sdk.Tools.str2float(liner2[i][5]));
                        point_MainRoleDialogArr_MapNpc = Sdk.Tools.addToFloatArr2(point_MainRoleDialogArr_MapNpc, Sdk.Tools.splitStrToFloatArr(liner2[i][6], ",", false));
                    }
                }
            }
        }

        //---

        if (numberArr_EventNpc == null)
        {
            // Event NPCs come from /Bin, not /Data. Column 5 is optional; a row that leaves it out
            // stores a body size of 0.
            string content = Sdk.Tools.readTextFile("/Bin/npc_event.txt");
			string[][] liner = Sdk.Tools.getStrLineArrEx2(content, "role:", "roleEnd", null, "\t");
            if (liner != null)
            {
                for (int i = 0; i < liner.Length; i++)
                {
                    if (liner[i] != null)
                    {
                        numberArr_EventNpc = Sdk.Tools.addToIntArr(numberArr_EventNpc, Sdk.Tools.str2int(liner[i][0]));

                        nameArr_EventNpc = Sdk.Tools.addToStrArr(nameArr_EventNpc, liner[i][1]);
                        bodyArr_EventNpc = Sdk.Tools.addToStrArr(bodyArr_EventNpc, liner[i][2]);
                        faceArr_EventNpc = Sdk.Tools.addToStrArr(faceArr_EventNpc, liner[i][3]);
                        shadowSizeArr_EventNpc = Sdk.Tools.addToFloatArr(shadowSizeArr_EventNpc, Sdk.Tools.str2float(liner[i][4]));
                        // A row without column 5 stores 0, which Init treats as the default size.
                        if (liner[i].Length > 5)
                        {
                            bodySizeArr_EventNpc = Sdk.Tools.addToFloatArr(bodySizeArr_EventNpc, Sdk.Tools.str2float(liner[i][5]));
                        }
                        else
                        {
                            bodySizeArr_EventNpc = Sdk.Tools.addToFloatArr(bodySizeArr_EventNpc, 0);
                        }
                    }
                }
            }
        }


        //---

        if (numberArr_CopyMapNpc == null)
        {
            // Copy-map NPC rows are read from the npc section of copymap.txt.
            string content = Sdk.Tools.readTextFile("/Data/copymap.txt");
			string[][] liner = Sdk.Tools.getStrLineArrEx2(content, "npc:", "end", null, "\t");
            if (liner != null)
            {
                // The appear conditions are stored at the row's compacted index, the same index the
                // other copy-map tables reach by growing only for non-null rows.
                appearCondArr_CopyMapNpc = new int[liner.Length][][];
                for (int i = 0; i < liner.Length; i++)
                {
                    if (liner[i] != null)
                    {
                        numberArr_CopyMapNpc = Sdk.Tools.addToIntArr(numberArr_CopyMapNpc, Sdk.Tools.str2int(liner[i][0]));

                        nameArr_CopyMapNpc = Sdk.Tools.addToStrArr(nameArr_CopyMapNpc, liner[i][1]);
                        bodyArr_CopyMapNpc = Sdk.Tools.addToStrArr(bodyArr_CopyMapNpc, liner[i][2]);
                        faceArr_CopyMapNpc = Sdk.Tools.addToStrArr(faceArr_CopyMapNpc, liner[i][3]);
                        dialogArr_CopyMapNpc = Sdk.Tools.addToStrArr(dialogArr_CopyMapNpc, liner[i][4]);
                        dialogOptionArr_CopyMapNpc = Sdk.Tools.addToStrArr(dialogOptionArr_CopyMapNpc, liner[i][5]);
                        // Column 6 lists the battle numbers fought after talking, comma-separated.
                        battleNumArr_CopyMapNpc = Sdk.Tools.addToIntArr2(battleNumArr_CopyMapNpc, Sdk.Tools.splitStrToIntArr(liner[i][6], ",", false));
                        shadowSizeArr_CopyMapNpc = Sdk.Tools.addToFloatArr(shadowSizeArr_CopyMapNpc, Sdk.Tools.str2float(liner[i][7]));
                        isAllowTouchArr_CopyMapNpc = Sdk.Tools.addToByteArr(isAllowTouchArr_CopyMapNpc, Sdk.Tools.str2byte(liner[i][8]));
                        // Column 9 uses the same "|" and "," layout as map conditions, but
                        // RefreshCopyMapNpcIsAppear reads only its first part, as battle numbers.
                        appearCondArr_CopyMapNpc[numberArr_CopyMapNpc.Length - 1] = Sdk.Tools.splitStrToIntArr2(liner[i][9], "|", ",", false);
                        bodySizeArr_CopyMapNpc = Sdk.Tools.addToFloatArr(bodySizeArr_CopyMapNpc, Sdk.Tools.str2float(liner[i][10]));
                        // Column 11 is "x,y,z,rotation", which Init reads as four values.
                        posArr_CopyMapNpc = Sdk.Tools.addToFloatArr2(posArr_CopyMapNpc, Sdk.Tools.splitStrToFloatArr(liner[i][11], ",", false));
                        point_MainRoleDialogArr_CopyMapNpc = Sdk.Tools.addToFloatArr2(point_MainRoleDialogArr_CopyMapNpc, Sdk.Tools.splitStrToFloatArr(liner[i][12], ",", false));
                    }
                }
            }
        }

    }

    public static string GetFace(TYPE_NPC type, int num)
    {
        // Loads the tables if needed. Only map and event NPCs are searched; other types and
        // unknown numbers give null.
        ReadFileData();

        if (type == TYPE_NPC.TYPE_MapNpc)
        {
            int index = Sdk.Tools.getIndexByInt(numberArr_MapNpc, num);
            if (index >= 0)
            {
                return faceArr_MapNpc[index];
            }
        }
        else if (type == TYPE_NPC.TYPE_EventNpc)
        {
            int index = Sdk.Tools.getIndexByInt(numberArr_EventNpc, num);
            if (index >= 0)
            {
                return faceArr_EventNpc[index];
            }
        }

        return null;
    }

    public static string GetName(TYPE_NPC type, int num)
    {
        // Same lookup as GetFace, but returns the name column.
        ReadFileData();

        if (type == TYPE_NPC.TYPE_MapNpc)
        {
            int index = Sdk.Tools.getIndexByInt(numberArr_MapNpc, num);
            if (index >= 0)
            {
                return nameArr_MapNpc[index];
            }
        }
        else if (type == TYPE_NPC.TYPE_EventNpc)
        {
            int index = Sdk.Tools.getIndexByInt(numberArr_EventNpc, num);
            if (index >= 0)
            {
                return nameArr_EventNpc[index];
            }
        }
        return null;
    }
    /// <summary>
    /// 获取NPC对话内容
    /// </summary>
    /// <returns></returns>
    public string GetDialog()
    {
		// Only map NPCs that have a good-feeling system and level data switch their dialog by
		// level.
		if (type_Npc == TYPE_NPC.TYPE_MapNpc && maxGoodFeeling > 0 && task != null)
		{
            int[] goodFeelingValue = GetGoodFeeling(GameData.mainRole, Number);
            if (null != goodFeelingValue)
            {
                // The row layout is [npc number, value, level]. Level k selects taskDialog[k - 1],
                // so level 2 returns taskDialog[1]; level 0, or no row at all, falls back to the
                // plain dialog.
                int curLv = goodFeelingValue[2];
				int taskDialogIndex = curLv - 1;
                if(taskDialogIndex >= 0)
                {
                    return taskDialog[taskDialogIndex];
                }
            }

        }
        return dialog;
    }


    /// <summary>
    /// 获取NPC已经匹配了全部出现条件的选项
    /// </summary>
    /// <returns></returns>
    public int[] GetIndexArr_AllowAppearOpt()
    {
        // Returns null, not an empty array, for non-map NPCs, for a whole condition field of "0",
        // and when no option qualifies.
        int[] indexs = null;

        //仅仅地图NPC，需要做条件逻辑判断，才能出现对话选项
        if (type_Npc == TYPE_NPC.TYPE_MapNpc)
        {
            if (!"0".Equals(dialogOptionAppearCond))
            {
                // The text has one "|"-separated part per dialog option, in order. A part of "0"
                // always shows that option; otherwise the part is a set of "&"-separated "type,id"
                // conditions that must all pass. Example: "0|1,100&3,200" allows option 0 always,
                // and option 1 only when both event 100 and task 200 pass CheckAppearCond.
                string[] strArr = Sdk.Tools.splitStr(dialogOptionAppearCond, "|", false);
                if (strArr != null)
                {
                    for (int i = 0; i < strArr.Length; i++)
                    {
                        string tmpStr = strArr[i];
                        if (!"0".Equals(tmpStr))
                        {
                            int[][] arr = Sdk.Tools.splitStrToIntArr2(tmpStr, "&", ",", false);
                            if (CheckAppearCond(arr))
                            {
                                indexs = Sdk.Tools.addToIntArr(indexs, i);
                            }
                        }
                        else
                        {
                            indexs = Sdk.Tools.addToIntArr(indexs, i);
                        }
                    }
                }
            }
        }

        return indexs;
    }



    public override void FixedUpdate()
    {
        if (Obj_Model != null && !Obj_Model.activeSelf)//有可能隐藏了，所以还需要放这里
        {
            return;
        }

        // A paused NPC keeps its current state and target, and resumes from them once the pause is
        // cleared.
        if (IsPause_AutoMove)
        {
            return;
        }

        bool isArrivalPos = false;
        switch (MoveState)
        {
            case MOVE_STATE.STATE_STAND:
                {
                    //自动巡路设置
                    if (Path_AutoMove != null)
                    {
                        // While standing on a path, after 5 real-time seconds since the last
                        // arrival the index moves on, wrapping after the last point. With 3 points
                        // the targets run 0, 1, 2, 0.
                        if (Time.realtimeSinceStartup - time_StartStop_AutoMove >= 5)
                        {
                            index_Path_AutoMove++;
                            if (index_Path_AutoMove >= Path_AutoMove.Length)
                            {
                                index_Path_AutoMove = 0;
                            }
                            Vector3 to = new Vector3(Path_AutoMove[index_Path_AutoMove][0], Path_AutoMove[index_Path_AutoMove][1], Path_AutoMove[index_Path_AutoMove][2]);
                            SetWalkToPoint(to);
                            SetStateMove(MOVE_STATE.STATE_WALK, false);
                        }
                    }
                }
                break;
            case MOVE_STATE.STATE_WALK:
                {
                    isArrivalPos = Move(SpeedWalk);
                }
                break;
            case MOVE_STATE.STATE_RUN:
                {
                    isArrivalPos = Move(SpeedRun);
                }
                break;
        }
        // Move returns true on arrival, which sets the NPC back to standing and restarts both
        // timers, so the next walk waits another 5 seconds.
        if (isArrivalPos)
        {
            SetStateMove(MOVE_STATE.STATE_STAND, true);
            time_StartStop_AutoMove = Time.realtimeSinceStartup;
            time_StartChangeDir_AutoMove = Time.realtimeSinceStartup;
        }
    }



    //设置NPC头顶任务标记（类型：0-不显示，1-黄色感叹号，2-灰色感叹号，3-黄色问号，4-灰色问号）
    public void SetHeadTaskAni(byte actId)
    {
        if (Sdk.Print.isPrint)
        {
            Sdk.Print.printString("Npc SetHeadTaskAni() num=" + Number + ",actId=" + actId);
        }
        // Without a model there is nothing to attach a mark to.
        if (Obj_Model == null)
        {
            return;
        }
        string pfbName = string.Empty;
        // actId 0 removes an existing mark and returns. An id above 4, or 0 with no mark, leaves
        // pfbName empty, so nothing is created.
        if (actId == 1 || actId == 2)
        {
            pfbName = "P1/UIAni/TaskAni/pfb-tanhao";
        }
        else if (actId == 3 || actId == 4)
        {
            pfbName = "P1/UIAni/TaskAni/pfb-wenhao";
        }
        else if (actId == 0 && null != obj_HeadTaskAni)
        {
            GameObject.DestroyImmediate(obj_HeadTaskAni);
            obj_HeadTaskAni = null;
            return;
        }

        if (Sdk.Print.isPrint)
        {
            Sdk.Print.printString("Npc SetHeadTaskAni() pfbName=" + pfbName);
        }

        //黄色感叹号/灰色感叹号/黄色问号/灰色问号
        if (actId > 0 && !string.IsNullOrEmpty(pfbName))
        {
            // Any existing mark is destroyed first, so each NPC has at most one mark.
            if (null != obj_HeadTaskAni)
            {
                GameObject.DestroyImmediate(obj_HeadTaskAni);
            }
            obj_HeadTaskAni = Sdk.Tools.makeInstance(pfbName);
            obj_HeadTaskAni.transform.parent = Obj_Model.transform;
            CharacterController controller = Controller;
            // The new mark is placed 1.2 times the controller height above the model origin, and
            // its animation is restarted.
            obj_HeadTaskAni.transform.localPosition = Vector3.up * controller.height * 1.2f;
            obj_HeadTaskAni.GetComponent<QuestMark>().Restart();
            //黄色/灰色标记
            if (actId == 1 || actId == 3)
            {
                obj_HeadTaskAni.GetComponent<QuestMark>().SetMarkColor(QuestMark.QuestMarkColor.kMCYellow);
            }
            else if (actId == 2 || actId == 4)
            {
                obj_HeadTaskAni.GetComponent<QuestMark>().SetMarkColor(QuestMark.QuestMarkColor.kMCGray);
            }
        }
    }

    public void SetHeadIconActive(bool value)
    {
        // Only shows or hides an existing mark; it never creates one.
        if (null != obj_HeadTaskAni)
        {
            obj_HeadTaskAni.SetActive(value);
        }
    }
    




    /// <summary>
    /// 剧情Npc使用
    /// </summary>
    public static GameObject LoadEventNpc(int num)
    {
        try
        {
            // Event NPCs are built here as real models at the origin under root_Npcs, without
            // going through LoadModel. The stand state, naming, layer, shadow and registrations
            // are therefore done in this method.
            ReadFileData();

            Npc npc = new Npc(TYPE_NPC.TYPE_EventNpc, num, Game.GetInstance().curMapData.Number);
            if (Sdk.Print.isPrint)
            {
                Sdk.Print.printString("Npc LoadEventNpc() Body=" + npc.Body);
            }
            // An empty Body leaves nothing built, and null is returned.
            if (!Sdk.Tools.isNull(npc.Body))
            {
                Vector3 pos = Vector3.zero;
                GameObject obj_Model = Sdk.Tools.makeInstance(npc.Body, Game.root_Npcs.transform, pos, true, true);
                if (obj_Model != null)
                {
                    npc.IsLoadRealModel = true;
                    npc.Obj_Model = obj_Model;
                    npc.SetStateMove(MOVE_STATE.STATE_STAND, true);
                    obj_Model.name = npc.Name;
                    obj_Model.transform.localRotation = Quaternion.identity;
                    if (npc.BodySize > 0)
                    {
                        obj_Model.transform.localScale = new Vector3(npc.BodySize, npc.BodySize, npc.BodySize);
                    }

                    // Same layer rule as for map NPCs, applied to the event NPC number.
                    if (num < startNum_UseLift_MapNpc || num >= startNum_UseForEvent_MapNpc)
                    {
                        Sdk.Tools.setLayerRecursively(obj_Model, 10);
                    }

                    MySpriteLink ms = obj_Model.AddComponent<MySpriteLink>();
                    ms.MySprite = npc;
                    // 阴影组件
                    if (npc.ShadowSize > 0)
                    {
                        RoleShadow rs = obj_Model.AddComponent<RoleShadow>();
                        rs._Size = npc.ShadowSize;
                    }

                    //名字块图元

                    Globals.mgrNames.AddRole(obj_Model);

                    //通知地图，管理精灵的对象
					Game.GetInstance().mySpriteManage.AddSprite(npc);
					
					return obj_Model;
                }
            }
        }
        catch (Exception e)
        {
            if (Sdk.Print.isPrint)
            {
                Sdk.Print.printException(e);
            }
        }

        return null;
    }

    /// <summary>
    /// 剧情Npc使用
    /// </summary>
    public static void RemoveEventNpc(int num)
    {
		// Removes the first event NPC with this number from the sprite manager and the name
		// manager, then destroys its object. If nothing matches, the call does nothing.
		MySprite ms = GetNpcByNum(TYPE_NPC.TYPE_EventNpc, num);

        if (ms != null)
        {
			Game.GetInstance().mySpriteManage.RemoveSprite(ms);
			                       
            Globals.mgrNames.DelRole(ms.Obj_Model);
            GameObject.Destroy(ms.Obj_Model);
        }
    }
	/// <summary>
	/// 地图NPC才有的方法，用于根据npcNum获取所有数据
	/// </summary>
	/// <param name="npcNum">NPC编号</param>
	/// <returns></returns>
	public static int[][] GetGoodFeelingLvNeedValues(int npcNum)
	{
		// Returns the level table for the NPC, one [threshold, task number] pair per level in
		// ascending order. It does not call ReadFileData, so it depends on the map tables already
		// being loaded.
		int index = Sdk.Tools.getIndexByInt (numberArr_MapNpc, npcNum);
		if(index >= 0)
		{
			return goodFeelingTaskArr_MapNpc[index];//npcNum这个NPC一共可提升几个等级
		}
        return null;
	}
    /// <summary>
    /// 根据角色存储信息的json重置好感度信息
    /// </summary>
    /// <returns></returns>
    public static void InitGoodFeelingDataByJson(Role role, JSONObject json)
    {
        ReadFileData();
        //刷新所有NPC的好感度数据
        for (int i = 0; i < numberArr_MapNpc.Length; i++)
        {
            if (maxGoodFeelingArr_MapNpc[i] > 0)
            {
                SetGoodFeeling(role, numberArr_MapNpc[i], 0);
            }
        }
        //保存已有的
        if (json != null && json.Count > 0)
        {
            // Each JSON entry is read as [npc number, value]. The level is not saved;
            // SetGoodFeeling recomputes it from the thresholds.
            for (int i = 0; i < json.Count; i++)
            {
                JSONObject jsonObj = json[i];
                SetGoodFeeling(role, (int)jsonObj[0], (int)jsonObj[1]);
            }
        }
    }

    public static void SetGoodFeeling(Role role, int npcNum, int value)
    {
        //重新计算这个值对应的等级
        int lv = 0;
        int[][] arrLvNeedValues = GetGoodFeelingLvNeedValues(npcNum);
        // An NPC without level data gets no row at all.
        if (arrLvNeedValues == null)
        {
            return;
        }
        // Scans from the highest level down, and the first threshold the value reaches gives level
        // j + 1. Example: with thresholds 10, 30 and 60, a value of 35 gives level 2 and a value
        // of 5 gives level 0.
        for (int j = arrLvNeedValues.Length - 1; arrLvNeedValues != null && j >= 0; j--)
        {
            if (value >= arrLvNeedValues[j][0])
            {
                lv = j + 1;
                break;
            }
        }
        //设置
        if (role.GoodFeelingValues != null)
        {
            // Overwrites this NPC's existing row or appends a new one. The value is stored as
            // given, with no clamp to the maximum.
            int index = Sdk.Tools.getIndexByInt2(role.GoodFeelingValues, 0, npcNum);
            if(index >= 0)
            {
                role.GoodFeelingValues[index][1] = value;
                role.GoodFeelingValues[index][2] = lv;
            }
            else
            {
                //[0]：NPC编号
                //[1]：好感度总值
                //[2]：好感到达等级
                role.GoodFeelingValues = Sdk.Tools.addToIntArr2(role.GoodFeelingValues, new int[] { npcNum, value, lv });
            }
        }
        else
        {
            //[0]：NPC编号
            //[1]：好感度总值
            //[2]：好感到达等级
            role.GoodFeelingValues = Sdk.Tools.addToIntArr2(role.GoodFeelingValues, new int[] { npcNum, value, lv });
        }
    }
    public static void AddGoodFeeling(Role role, int npcNum, int add)
	{
        int index = -1;
        if (role.GoodFeelingValues != null)
        {
            index = Sdk.Tools.getIndexByInt2(role.GoodFeelingValues, 0, npcNum);
        }
        // Only NPCs that already have a row are changed. With no row the call does nothing, so
        // SetGoodFeeling or InitGoodFeelingDataByJson must have created the row first.
        if (index >= 0)
        {
            //加
            int newValue = role.GoodFeelingValues[index][1] + add;
            role.GoodFeelingValues[index][1] = newValue;
            //重新计算这个值对应的等级
            int oldLv = role.GoodFeelingValues[index][2];
            int lv = 0;
            int[][] arrLvNeedValues = GetGoodFeelingLvNeedValues(npcNum);
            int addGoodFeelingIndex = -1;//新等级在数组中的位置
            for (int j = arrLvNeedValues.Length - 1; arrLvNeedValues != null && j >= 0; j--)
            {
                if (newValue >= arrLvNeedValues[j][0])
                {
                    lv = j + 1;
                    addGoodFeelingIndex = j;
                    break;
                }
            }
            // The stored level only rises. A negative add lowers the value but keeps the old
            // level. On a rise, the task of every level up to the new one, lower ones included, is
            // passed to AddToAllowAccept. Example: at level 1 with value 25, adding 10 gives 35;
            // with thresholds 10, 30 and 60 that is level 2, so the tasks of rows 0 and 1 are
            // passed.
            if (lv > oldLv)
            {
                role.GoodFeelingValues[index][2] = lv;
                for (byte i = 0; i <= addGoodFeelingIndex; i++)
                {
                    int taskNum = arrLvNeedValues[i][1];
                    CommonTask.AddToAllowAccept(role, taskNum);
                }

                //感情系统 --- 与固定NPC的好感度增加
                if (lv == 1)
                {
                    // Levels 1 to 3 each trigger their own nickname check, and the check is always
                    // made for the main role, whatever role was passed in.
                    global::Nickname.CheckNickNameIsFinish(global::Nickname.STATE_CT._STATE_likeAbilityOne_Npc, 0L, 0, GameData.mainRole);
                }
                else if (lv == 2)
                {
                    global::Nickname.CheckNickNameIsFinish(global::Nickname.STATE_CT._STATE_likeAbilityTwo_Npc, 0L, 0, GameData.mainRole);
                }
                else if (lv == 3)
                {
                    global::Nickname.CheckNickNameIsFinish(global::Nickname.STATE_CT._STATE_likeAbilityThree_Npc, 0L, 0, GameData.mainRole);
                }
            }
        }
	}
    public static int[] GetGoodFeeling(Role role, int npcNum)
    {
        // Returns the stored row array itself, [npc number, value, level], so writes to it change
        // the role's data. Returns null when the NPC has no row.
        if (role.GoodFeelingValues != null)
        {
            int index = Sdk.Tools.getIndexByInt2(role.GoodFeelingValues, 0, npcNum);
            if (index >= 0)
            {
                return role.GoodFeelingValues[index];
            }
        }
        return null;
    }

    /// <summary>
    /// 获取主角与指定NPC的好感度当前进度（如达到最大等级时 ，返回上限值）
    /// </summary>
    /// <returns></returns>
    public static int GetCurGoodFeelingValue(int npcNum)
    {
        int curGoodFeelingValue = 0;
        int[] GoodFeelingValue = GetGoodFeeling(GameData.mainRole, npcNum);
        if (GoodFeelingValue != null)
        {
            // The value is capped at the NPC's maximum, so a value of 120 with a maximum of 100
            // gives 100. No row gives 0.
            curGoodFeelingValue = GoodFeelingValue[1];
            int maxGoodFeelingValue = GetMaxGoodFeeling(npcNum);
            if (curGoodFeelingValue > maxGoodFeelingValue)
            {
                curGoodFeelingValue = maxGoodFeelingValue;
            }
        }

        return curGoodFeelingValue;
    }

    public static int[] GetHaveGoodFeelingNpcByMap(int mapNum)
    {
        int[] arr = null;
        // Walks the placement table, so an NPC placed on the map twice is listed twice. Returns
        // null when none qualify or when the tables are not loaded.
        if (mapNumArr_MapNpc != null)
        {
            for (int i = 0; i < mapNumArr_MapNpc.Length; i++)
            {
                if (mapNumArr_MapNpc[i] == mapNum)
                {
                    int npcNum = npcNumArr_MapNpc[i];
                    if (GetMaxGoodFeeling(npcNum) > 0)//最大等级大于0，则表示这个NPC有对应的好感度系统
                    {
                        arr = Sdk.Tools.addToIntArr(arr, npcNum);
                    }
                }
            }
        }
        return arr;
    }

    public static int GetMaxGoodFeeling(int npcNum)
    {
        // Returns 0 both for unknown numbers and for NPCs without a good-feeling system.
        int index = Sdk.Tools.getIndexByInt(numberArr_MapNpc, npcNum);
		if (index >= 0)
        {
            return maxGoodFeelingArr_MapNpc[index];
        }
        return 0;
    }
    public static int GetGiveNeedLv(int npcNum)
    {
        // Returns 0 when the number is not in the map NPC table.
        int index = Sdk.Tools.getIndexByInt(numberArr_MapNpc, npcNum);
        if (index >= 0)
        {
            return giveNeedLvArr_MapNpc[index];
        }
        return 0;
    }
    /// <summary>
    /// 加载本地图所有的npc
    /// </summary>
    /// <param name="mapData"></param>
    public static void LoadMapNpc(MapData mapData, Transform parent)
    {
        ReadFileData();

        if (mapNumArr_MapNpc != null)
        {
            // Creates one Npc per placement row for this map. Index i of the placement tables
            // supplies the speed, position, rotation and path for that Npc.
            for (int i = 0; i < mapNumArr_MapNpc.Length; i++)
            {
                if (mapNumArr_MapNpc[i] == mapData.Number)
				{
					int npcNum = npcNumArr_MapNpc[i];
					Npc npc = new Npc(TYPE_NPC.TYPE_MapNpc, npcNum, mapData.Number);

					if(walkSpeedArr_MapNpc[i]>0)
					{
						npc.SpeedWalk = walkSpeedArr_MapNpc[i];
					}

                    npc.PosInit = new Vector3(posArr_MapNpc[i][0], posArr_MapNpc[i][1], posArr_MapNpc[i][2]);
                    npc.RotationInit = rotationArr_MapNpc[i];

                    // The path must be set before LoadModel, because LoadModel starts the patrol
                    // only when the path is non-null at the first load.
                    npc.path_AutoMove = path_AutoMoveArr_MapNpc[i];

                    // Numbers outside 8000–9999 get only a placeholder collider here. A later
                    // LoadModel(true) call on the same Npc swaps in the real body and keeps the
                    // placeholder's transform.
                    if (npc.Number < startNum_UseLift_MapNpc || npc.Number >= startNum_UseForEvent_MapNpc)
                    {
                        //先挖坑，后填实体
                        npc.LoadModel(false, parent);
                    }
                    else
                    {
                        //直接放实体
                        npc.LoadModel(true, parent);
                    }
                }
            }
        }
    }

    public static void RestoreNpcAutoWalk()
    {
        // Unpauses patrol for every map NPC currently registered with the sprite manager.
        List<MySprite> ns = Npc.GetNpcsByNpcType(Npc.TYPE_NPC.TYPE_MapNpc);
        if (ns != null)
        {
            for (int i = 0; i < ns.Count; i++)
            {
                Npc npc = (Npc)ns[i];
                if (npc != null)
                {
                    if (npc.IsPause_AutoMove)
                    {
                        npc.IsPause_AutoMove = false;
                    }
                }
            }
        }
    }

    public static void SetAllNpcHeadIconActive(bool value)
    {
        List<MySprite> ns = Npc.GetNpcsByNpcType(Npc.TYPE_NPC.TYPE_MapNpc);
        if (ns != null)
        {
            for (int i = 0; i < ns.Count; i++)
            {
                Npc npc = (Npc)ns[i];
                if (npc != null)
                {
                    // Shows or hides the quest mark on every map NPC, leaving NPCs without a mark
                    // unchanged.
                    npc.SetHeadIconActive(value);
                }
            }
        }
    }

    /// <summary>
    /// 获取游戏层所有NPC
    /// </summary>
    /// <returns>NPC集合</returns>
    public static List<MySprite> GetNpcsByNpcType(Npc.TYPE_NPC type)
    {
        List<MySprite> ns = null;
        if (Game.GetInstance().mySpriteManage != null)
        {
            List<MySprite> allNs = Game.GetInstance().mySpriteManage.GetSpritesByType(SPRITE_TYPE.TYPE_Npc);
            if (allNs != null)
            {
                for (int i = 0; i < allNs.Count; i++)
                {
                    // Every sprite of type TYPE_Npc is cast to Npc. The method returns null, not
                    // an empty list, when no NPC has the requested type.
                    if (((Npc)allNs[i]).Type_Npc == type)
                    {
                        if (ns == null)
                        {
                            ns = new List<MySprite>();
                        }
                        ns.Add(allNs[i]);
                    }
                }
            }
        }
        return ns;
    }

    public static MySprite GetNpcByNum(TYPE_NPC type, int num)
    {
        try
        {
            List<MySprite> mss = GetNpcsByNpcType(type);
            if (mss != null)
            {
                for (int i = 0; i < mss.Count; i++)
                {
                    // Returns the first NPC of that type with this number. A failure during the
                    // search is logged and gives null.
                    if (mss[i].Number == num)
                    {
                        return mss[i];
                    }
                }
            }
        }
        catch (Exception e)
        {
            if (Sdk.Print.isPrint)
            {
                Sdk.Print.printException(e);
            }
        }
        return null;
    }



    /// <summary>
    /// 加载副本NPC
    /// </summary>
    /// <param name="copyMap"></param>
    public static void LoadCopyMapNpc(CopyMap copyMap, Transform parent)
    {
        int[] npcs = copyMap.MapNPCS;
        if (npcs == null)
        {
            return;
        }

        ReadFileData();

        // Copy-map NPCs are loaded as placeholder colliders at the position Init read from
        // copymap.txt; nothing in this method loads a real body.
        for (int i = 0; i < npcs.Length; i++)
        {
            int npcNum = npcs[i];
            Npc npc = new Npc(TYPE_NPC.TYPE_CopyMapNpc, npcNum, copyMap.MapNumber);
            npc.LoadModel(false, parent);
        }
    }

    public static void RefreshCopyMapNpcIsAppear(int winBattleNum)
    {
        // Outside a copy map the call does nothing.
        if (!Game.GetInstance().isInCopyMap)
        {
            return;
        }

        List<MySprite> ns = Npc.GetNpcsByNpcType(Npc.TYPE_NPC.TYPE_CopyMapNpc);
        if (ns != null)
        {
            for (int i = 0; i < ns.Count; i++)
            {
                Npc npc = (Npc)ns[i];
                if (npc != null)
                {
                    // Only row 0 of the appear conditions is used, as a list of battle numbers.
                    // Winning any of them hides the NPC; other rows are ignored here.
                    if (npc.appearCond != null && npc.appearCond[0] != null)
                    {
                        int[] cond = npc.appearCond[0];
                        if (Sdk.Tools.intArrContain(cond, winBattleNum))
                        {
                            npc.Obj_Model.SetActive(false);
                        }
                    }
                }
            }
        }
    }



    /// <summary>
    /// 加载常驻NPC（要放在onPlot(int plotNum)回调事件后，这样就能获取到doingCopyMyNum的值了）
    /// </summary>
    /// <param name="mapData"></param>
    public static void LoadDailyBossNpc(MapData mapData, Transform parent)
    {
        string[][] arr = DailyBossUI.DailyBossData;
        if (arr == null)
        {
            return;
        }

        for (int i = 0; i < arr.Length; i++)
        {
            // In each row, column 0 is the battle number and column 1 is "x,y,z,rotation". Columns
            // 2, 4 and 7 are compared with small values below to decide whether the boss is
            // placed.
            int dailyBossBattleNum = Sdk.Tools.str2int(arr[i][0]);
            int dailyBossMapNum = DailyBossUI.GetMapNum(dailyBossBattleNum);
            if (dailyBossMapNum == mapData.Number)
            {
                // && binds tighter than ||, so this makes three alternatives: column 2 is 2 and
                // column 4 is 1; column 4 is 2 and column 2 is 0; or column 4 is 2, column 2 is 2
                // and column 7 is 1.
                if ((Sdk.Tools.str2byte(arr[i][2]) == 2 && Sdk.Tools.str2byte(arr[i][4]) == 1) || Sdk.Tools.str2byte(arr[i][4]) == 2 && Sdk.Tools.str2byte(arr[i][2]) == 0 || (Sdk.Tools.str2byte(arr[i][4]) == 2 && Sdk.Tools.str2byte(arr[i][2]) == 2 && Sdk.Tools.str2byte(arr[i][7]) == 1))
                {
                    int dailyBossPetNum = DailyBossUI.GetPetNum(dailyBossBattleNum);
                    // Init has no branch for daily-boss NPCs, so the name, body, dialog,
                    // placement, scale and battle are all set here, before LoadModel needs them.
                    Npc npc = new Npc(TYPE_NPC.TYPE_DailyBossNpc, dailyBossPetNum, mapData.Number);

                    string[] info = MyEventManager.GetDailyBossInfo(dailyBossPetNum);
                    npc.Name = info[0];
                    npc.Body = info[1];
                    npc.DialogContent = "我是不可战胜的！！[ff0000]（日常BOSS，推荐组队挑战）[-]";

                    float[] pos = Sdk.Tools.splitStrToFloatArr(arr[i][1], ",", false);
                    npc.PosInit = new Vector3(pos[0], pos[1], pos[2]);
                    npc.RotationInit = pos[3];

                    int[] scale = DailyBossUI.GetScale(dailyBossBattleNum);
                    // Element 1 of the scale array becomes the uniform body size.
                    npc.BodySize = scale[1];
                    
                    npc.battleNum = new int[] { dailyBossBattleNum };
                    // Being touchable gives the boss layer 10 and the touch collider in LoadModel.
                    npc.isAllowTouch = true;

                    npc.LoadModel(false, parent);
                }
            }
        }
    }

    public static void RefreshDailyBossNpc(string[] dailyBossData, bool isShow)
    {
        if (dailyBossData == null)
        {
            return;
        }

        int dailyBossBattleNum = Sdk.Tools.str2int(dailyBossData[0]);
        int dailyBossMapNum = DailyBossUI.GetMapNum(dailyBossBattleNum);
        MapData currMd = Game.GetInstance().curMapData;
        // Only bosses on the current map are affected. Showing builds the boss when it is absent,
        // and hiding unregisters and destroys the existing one; showing with one present, or
        // hiding with none, does nothing.
        if (dailyBossMapNum == currMd.Number)
        {
            int dailyBossPetNum = DailyBossUI.GetPetNum(dailyBossBattleNum);
            MySprite ms = Npc.GetNpcByNum(Npc.TYPE_NPC.TYPE_DailyBossNpc, dailyBossPetNum);
            if (ms == null)
            {
                if (isShow)
                {
                    // Unlike LoadDailyBossNpc, this path sets no dialog text and always parents
                    // the boss under root_Npcs.
                    Npc npc = new Npc(TYPE_NPC.TYPE_DailyBossNpc, dailyBossPetNum, Game.GetInstance().curMapData.Number);
                    string[] info = MyEventManager.GetDailyBossInfo(dailyBossPetNum);
                    npc.Name = info[0];
                    npc.Body = info[1];

                    float[] pos = Sdk.Tools.splitStrToFloatArr(dailyBossData[1], ",", false);
                    npc.PosInit = new Vector3(pos[0], pos[1], pos[2]);
                    npc.RotationInit = pos[3];

                    int[] scale = DailyBossUI.GetScale(dailyBossBattleNum);
                    npc.BodySize = scale[1];

                    npc.battleNum = new int[] { dailyBossBattleNum };
                    npc.isAllowTouch = true;

                    npc.LoadModel(false, Game.root_Npcs.transform);
                }
            }
            else
            {
                if (!isShow)
                {
                    Globals.mgrNames.DelRole(ms.Obj_Model);
                    if (null != Game.GetInstance().minimap)
                    {
                        Game.GetInstance().minimap.DelObject(ms.Obj_Model);
                    }
                    GameObject.Destroy(ms.Obj_Model);
                    Game.GetInstance().mySpriteManage.RemoveSprite(ms);
                }
            }
        }
    }

    public static void SetDailyBossNpcActive(bool value)
    {
        List<MySprite> ls = GetNpcsByNpcType(Npc.TYPE_NPC.TYPE_DailyBossNpc);
        if (ls != null)
        {
            for (int i = 0; i < ls.Count; i++)
            {
                // Toggles every daily-boss object without touching the name, minimap or sprite
                // registries.
                ls[i].Obj_Model.SetActive(value);
            }
        }
    }





    /// <summary>
    /// 检也出现条件是否满足
    /// 
    /// 
    /// 出现条件类型(1事件已完成,2任务已领取,3任务已完成,4任务可接受,5事件未完成)
    /// </summary>
    /// <returns></returns>
    private bool CheckAppearCond(int[][] cond)
    {
        // Every row must pass, and a null or empty list passes. Each row is [type, id]. Type 1
        // needs the event finished, type 2 needs CheckTaskCompleted to be false, type 3 needs
        // CheckTaskFinished, type 4 needs CheckTaskAccepted2, and type 5 needs the event not
        // finished. Rows of any other type are ignored.
        if (cond != null)
        {
            for (int i = 0; i < cond.Length; i++)
            {
                int cdt = cond[i][0];
                if (cdt == 1)
                {
                    if (!MyEventManager.CheckEventIsFinished(GameData.mainRole, cond[i][1]))
                    {
                        return false;
                    }
                }
                else if (cdt == 2)
                {
                    if (TaskManager.GetInstance().CheckTaskCompleted(GameData.mainRole, cond[i][1]))
                    {
                        return false;
                    }
                    
                }
                else if (cdt == 3)
                {
                    if (!TaskManager.GetInstance().CheckTaskFinished(GameData.mainRole, cond[i][1]))
                    {
                        return false;
                    }
                    
                }
                else if (cdt == 4)
                {
                    if (!TaskManager.GetInstance().CheckTaskAccepted2(GameData.mainRole, cond[i][1]))
                    {
                        return false;
                    }
                    
                }
                else if (cdt == 5)
                {
                    if (MyEventManager.CheckEventIsFinished(GameData.mainRole, cond[i][1]))
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }
    public static void RefreshNpcIsAppear()
    {
        List<MySprite> ns = Npc.GetNpcsByNpcType(Npc.TYPE_NPC.TYPE_MapNpc);
        if (ns != null)
        {
            for (int i = 0; i < ns.Count; i++)
            {
                Npc npc = (Npc)ns[i];
                if (npc != null)
                {
                    // Re-evaluates every map NPC. Those that pass are shown and registered with
                    // the name manager and, if they have a label, the minimap; the others are
                    // hidden and removed from both. The registration calls run for every passing
                    // NPC on each call.
                    if (npc.CheckAppearCond(npc.appearCond))
                    {
                        npc.Obj_Model.SetActive(true);
                        Globals.mgrNames.AddRole(npc.Obj_Model);
                        if (npc.Name_SmallMap != null && null != Game.GetInstance().minimap)
                        {
                            Game.GetInstance().minimap.AddObject(npc.Obj_Model, npc.Name_SmallMap, npc.Icon_SmallMap, Color.white, USMinimap.BigmapDrawType.kDTBoth);
                        }
                    }
                    else
                    {
                        npc.Obj_Model.SetActive(false);
                        Globals.mgrNames.DelRole(npc.Obj_Model);
                        if (null != Game.GetInstance().minimap)
                        {
                            Game.GetInstance().minimap.DelObject(npc.Obj_Model);
                        }
                    }
                }
            }
        }
    }
}
