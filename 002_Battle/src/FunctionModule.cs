/*
 * Builds the main-screen menu buttons for game functions from a tab-separated data file, and plays
 * an effect when a function first opens. ReadFileData parses the rows into static parallel arrays.
 * LoadAllFunctionModule clones one button per row, fills it with Init, and files it into the top,
 * bottom or right bar array, or into a child group, each sorted by sort number.
 * SetFunctionModuleMenus lays out the open buttons for a scene type and then runs
 * CheckSendOpenFunction, which tests open conditions, records new opens on the main role and
 * queues them. StartNewOpenEffect takes one queued button at a time and waits on a timer;
 * SetNewOpenEffectData then places it, and every instance's Update slides its neighbours and zooms
 * the icon in before starting the next one.
 */
using UnityEngine;
using System.Collections.Generic;
using Games;
using Sdk;

/// <summary>
/// Implements Sortable through getSortValue, which returns the row's sort number; every bar array
/// is passed to Sdk.Tools.sort after it is built or grown, so array order is the on-screen order.
/// </summary>
public class FunctionModule : MonoBehaviour,Sortable
{
    private const string TAG = "FunctionModule ";
    public enum FunctionOpen { FOID_EquipIntensify = 701, FOID_EquipEmbed = 702, FOID_EquipCasting = 711 } // module numbers (GameData.stateUI_*)
    /// <summary>
    /// Spacing between neighbouring buttons and the side of each button's square collider. Slot i
    /// of the top bar sits at x = i * 55, so the third button is at 110.
    /// </summary>
    public const int whMenuBox = 55;
    /// <summary>
    /// Signed per-frame alpha step for the badge pulse in Update. It flips between -0.05 and +0.05
    /// at the turning points, so subtracting it makes alpha fall and then rise.
    /// </summary>
    private float curSpeedAlpha = 0.05f;
    private const float speedAlpha = 0.05f;

    /// <summary>
    /// Hidden parent that holds every cloned button. Once it exists, LoadAllFunctionModule returns
    /// at once, so buttons are built only once; RecoverToParent moves buttons back under it.
    /// </summary>
    private static GameObject obj_FunctionModuleTemp;
    /// <summary>
    /// Every cloned button transform, in file-row order. GetFunctionModuleByNum and
    /// CheckSendOpenFunction scan this list, so it must be filled before any lookup by number.
    /// </summary>
    public static List<Transform> objs_AllFunctionModule = null;
    /// <summary>
    /// Buttons per bar, each kept sorted by sort number: pos 1 fills up, 2 fills down and 4 fills
    /// right. Rows with pos 0 go into the daily-activities or strengthen group according to father
    /// number 1410 or 106.
    /// </summary>
    public static FunctionModule[] upFunctionModules = null;
    public static FunctionModule[] downFunctionModules = null;
    public static FunctionModule[] rightFunctionModules = null;
    public static FunctionModule[] dailyActivitiesFunctionModules = null;
    public static FunctionModule[] functionModules_Strengthen = null;

    /// <summary>
    /// Newly opened modules that still wait for their open effect. AddNewOpenFunctionModule refuses
    /// a second entry with the same number, and StartNewOpenEffect removes entries as it handles
    /// them.
    /// </summary>
    public static List<FunctionModule> list_NewOpenFunctionModule = null;
    /// <summary>
    /// Module whose open effect is running. While it is non-null, StartNewOpenEffect returns at
    /// once, so only one effect plays at a time; Update clears it when the zoom ends.
    /// </summary>
    public static FunctionModule curNewFunctionModule = null;
    /// <summary>
    /// Button whose number equals the current module's father number, or null when no such button
    /// exists.
    /// </summary>
    private static FunctionModule curNew_FatherFunctionModule = null;
    /// <summary>
    /// Button that actually animates: the father button when one was found, otherwise the new
    /// module itself. Update and SetNewOpenEffectData work on this one.
    /// </summary>
    private static FunctionModule curNew_UseFunctionModule = null;
    /// <summary>
    /// Set true each time AddNewOpenFunctionModule adds a module to the queue.
    /// </summary>
    public static bool isInUpdateCheckNewOpenRun = false;

    private int num;
    private string fmName;
    private string iconName;
    private byte pos;
    private int sortNum;
    /// <summary>
    /// Open conditions of the row; each inner array holds a condition type and one parameter. Null
    /// means the row had "0", and such a module is opened outright at load.
    /// </summary>
    private int[][] openCond;
    private int fatherNum;
    /// <summary>
    /// Scene types in which the button may appear. Init turns a lone 0 into null, and then
    /// CheckFnIsAppear uses the father's list instead.
    /// </summary>
    private byte[] appearWhere;
    private string[] notes;
    private bool isOpen;
    private int strengthenItemNum;
    private string uiClassName;
    private int teachNum;
    private bool isOpenUiDoTeach;
    /// <summary>
    /// Text for the opening tip popup; the value "0" suppresses the popup in ShowOpenFnTips.
    /// </summary>
    private string openTips;

    /// <summary>
    /// True from queueing until its zoom-in finishes. SetFunctionModuleMenus skips such buttons, so
    /// they stay hidden until the effect reveals them.
    /// </summary>
    private bool isNewOpen = false;
    /// <summary>
    /// Pixels this button still has to slide in the open effect. SetNewOpenEffectData sets it to 55
    /// and Update takes 2 per frame, so 55, 53, ..., 1, -1 gives 28 frames.
    /// </summary>
    private float maxMoveDis = 0f;
    /// <summary>
    /// Zoom-in state for the new icon: zoomValue grows by 0.05 per frame from 0 to 1, which is 20
    /// frames, and is applied as the x and y scale.
    /// </summary>
    private bool isStartZoomIn = false;
    private float zoomValue = 0f;
    /// <summary>
    /// Last position written by layout or sliding. SetNewOpenEffectData uses it as the slot a new
    /// icon takes or lines up next to.
    /// </summary>
    public Vector3 pos_Last;
    /// <summary>
    /// Shared gate for the slide and zoom parts of Update. OnTimeOut_StartRunNewOpenEffect sets it
    /// true after positions are set, and StartNewOpenEffect sets it false before choosing the next
    /// module.
    /// </summary>
    private static bool isStartRunNewOpenEffect = false;
    public UISprite spr_IconBg;
    public UISprite spr_IconBg2;
    /// <summary>
    /// Count shown on the badge, capped at 99 by SetCount.
    /// </summary>
    private int count_HaveOp = 0;
    private UILabel lab_Count;
    private UISprite spr_CountBg;
    /// <summary>
    /// Turns on the pulsing badge animation in Update; SetCount sets it only when the count is
    /// above zero.
    /// </summary>
    private bool isAlpha = false;

    /// <summary>
    /// Ring effect under this button, created by ShowCircle on first show and then only toggled on
    /// and off.
    /// </summary>
    private GameObject obj_Circle = null;

    /// <summary>
    /// Scene type last passed to SetFunctionModuleMenus. CheckFnIsAppear and SetNewOpenEffectData
    /// test appearWhere lists against it.
    /// </summary>
    public static int whereType;

    /// <summary>
    /// Tip popup and its labels, created on first use by ShowOpenFnTips and reused after that;
    /// Clear drops the reference.
    /// </summary>
    private static GameObject pfbObj_OpenFnTips;
    private static UILabel lab_FnName_OpenFnTips;
    private static UILabel lab_Open_OpenFnTips;
    private static UILabel lab_Note_OpenFnTips;

    /// <summary>
    /// Per-row data filled by ReadFileData. Index i in every array is the same file row, and
    /// Init(i) relies on this when it copies a row into a button.
    /// </summary>
    private static int[] numArr_module;
    private static string[] nameArr_module;
    /// <summary>
    /// Allocated at full row count, so a row whose icon column is "0" keeps a null entry here and
    /// its button is built without an icon.
    /// </summary>
    private static string[] iconNameArr_module;
    private static byte[] posArr_module;
    private static int[] sortNumArr_module;
    /// <summary>
    /// Also allocated at full row count; a "0" condition column leaves null, which means the module
    /// opens without conditions.
    /// </summary>
    private static int[][][] openCondArr_module;
    private static int[] fatherNumArr_module;
    private static byte[][] appearWhereArr_module;
    private static string[][] noteArr_module;
    private static int[] strengthenItemArr_module;
    private static string[] uiClassNameArr_module;
    private static int[] teachNumArr_module;
    private static int[] isOpenUiDoTeachArr_module;
    private static string[] openTipsArr_module;

    /// <summary>
    /// Number and name columns of the strengthenSonItemName section of the same file.
    /// </summary>
    public static int[] numArr_strengthenItem;
    public static string[] nameArr_strengthenItem;

    public int Number
    {
        get { return num; }
    }

    public string FmName
    {
        get { return fmName; }
    }

    public string IconName
    {
        get { return this.iconName; }
    }

    public byte Pos
    {
        get { return pos;  }
    }

    public int FatherNum
    {
        get { return fatherNum; }
    }

    public string[] Notes
    {
        get { return notes; }
    }

    /// <summary>
    /// Public setter lets other code mark a module open; layout then shows it if the scene allows.
    /// </summary>
    public bool IsOpen
    {
        get{ return this.isOpen;}
        set { this.isOpen = value; }
    }

    public int StrengthenItemNum
    {
        get { return strengthenItemNum; }
    }

    public string UiClassName
    {
        get { return uiClassName; }
    }

    public int TeachNum
    {
        get { return teachNum;}
    }

    public bool IsOpenUiDoTeach
    {
        get { return isOpenUiDoTeach; }
    }

    public bool IsNewOpen
    {
        get { return this.isNewOpen; }
        set { this.isNewOpen = value; }
    }
    
    
    /// <summary>
    /// Copies row index from the static arrays into this button, so ReadFileData must have run
    /// first. A lone 0 in the appear list becomes null, and isOpenUiDoTeach is true only when the
    /// column held 1.
    /// </summary>
    private void Init(int index)
    {
        this.num = FunctionModule.numArr_module[index];
        this.fmName = FunctionModule.nameArr_module[index];
        this.iconName = FunctionModule.iconNameArr_module[index];
        this.pos = FunctionModule.posArr_module[index];
        this.sortNum = FunctionModule.sortNumArr_module[index];
        this.openCond = FunctionModule.openCondArr_module[index];
        this.fatherNum = FunctionModule.fatherNumArr_module[index];
        this.appearWhere = FunctionModule.appearWhereArr_module[index];
        if (this.appearWhere.Length == 1 && this.appearWhere[0] == 0)
        {
            this.appearWhere = null;
        }
        this.notes = FunctionModule.noteArr_module[index];
        this.strengthenItemNum = FunctionModule.strengthenItemArr_module[index];
        this.uiClassName = FunctionModule.uiClassNameArr_module[index];
        this.teachNum = FunctionModule.teachNumArr_module[index];
        this.isOpenUiDoTeach = FunctionModule.isOpenUiDoTeachArr_module[index] == 1 ? (true) : (false);
        this.openTips = FunctionModule.openTipsArr_module[index];
    }

    /// <summary>
    /// Runs every frame on each button. It drives three effects: the zoom-in of a newly opened
    /// icon, the slide of neighbours that make room for it, and the pulsing of the count badge.
    /// </summary>
    void Update() 
    {
        // Hidden buttons neither animate nor pulse, and a hidden button's zoom never finishes.
        if(!this.gameObject.activeSelf)
        {
            return;
        }

        if(FunctionModule.isStartRunNewOpenEffect)
        {
            // Zoom-in of the new icon. When the scale reaches 1, the module's new flag and the
            // current-effect state are cleared before StartNewOpenEffect runs, so the next queued
            // module can start.
            if (this.isStartZoomIn)
            {
                this.zoomValue += speedAlpha;
                if (this.zoomValue >= 1)
                {
                    this.zoomValue = 1;
                    this.isStartZoomIn = false;
                    this.isNewOpen = false;
                    FunctionModule.curNewFunctionModule = null;
                    FunctionModule.curNew_FatherFunctionModule = null;
                    FunctionModule.curNew_UseFunctionModule = null;
                    FunctionModule.StartNewOpenEffect();
                }
                this.gameObject.transform.localScale = Sdk.Tools.GetVector3(this.zoomValue, this.zoomValue, 1);
            }

            // Slide speed in pixels per frame; at this speed a slide of 55 takes 28 frames.
            float mvSpeed = 2f;
            if(this.maxMoveDis > 0f)
            {
                this.maxMoveDis -= mvSpeed;
                // Every neighbour that slides reaches zero on the same frame. The isStartZoomIn
                // check makes only the first one start the zoom, so the later ones don't reset it
                // to scale zero.
                if (this.maxMoveDis <= 0f)
                {
                    this.maxMoveDis = 0f;
                    if (!FunctionModule.curNew_UseFunctionModule.isStartZoomIn)
                    {
                        FunctionModule.curNew_UseFunctionModule.transform.localScale = Vector3.zero;
                        FunctionModule.curNew_UseFunctionModule.zoomValue = 0f;
                        FunctionModule.curNew_UseFunctionModule.isStartZoomIn = true;
                        FunctionModule.curNew_UseFunctionModule.gameObject.SetActive(true);
                    }
                }
                // Top bar is laid out from x = 0 to the right, so its buttons slide right to open
                // a gap.
                if (this.pos == 1)
                {
                    float x = gameObject.transform.localPosition.x + mvSpeed;
                    this.gameObject.transform.localPosition = Sdk.Tools.GetVector3(x, this.gameObject.transform.localPosition.y, 1);
                    this.pos_Last = this.gameObject.transform.localPosition;
                }
                else if (this.pos == 2)
                {
                    // Bottom bar sits at negative x and ends near the origin, so its buttons slide
                    // left to open a gap.
                    float x = gameObject.transform.localPosition.x - mvSpeed;
                    this.gameObject.transform.localPosition = Sdk.Tools.GetVector3(x, this.gameObject.transform.localPosition.y, 1);
                    this.pos_Last = this.gameObject.transform.localPosition;

                    // Bottom array is sorted left to right, so its first active entry is the
                    // leftmost button with the most negative x.
                    Transform downFunctionModule = null;
                    for(int i = 0;i < FunctionModule.downFunctionModules.Length;i++)
                    {
                        FunctionModule downFm = FunctionModule.downFunctionModules[i];
                        if(downFm.gameObject.activeSelf)
                        {
                            downFunctionModule = downFm.gameObject.transform;
                            break;
                        }
                    }
                    if(null != downFunctionModule)
                    {
                        // Menu background is resized to reach past the leftmost button. For a
                        // leftmost x of -165: right = 47 + 165 + 35 = 247, so the width is 267.
                        float mw = 47f;
                        float right = mw + (-downFunctionModule.localPosition.x) + 35f;
                        MainUI.GetInstance().spr_MenusBg.width = (int)(right + 20f);
                        MainUI.GetInstance().spr_MenusBg.ResizeCollider();
                    }
                }
            }
        }

        // Badge pulse: the icon and badge alpha move by curSpeedAlpha each frame. The step turns
        // negative below 0.1, so alpha rises, and positive above 1, so it falls. From 1.0 it drops
        // to 0.05 in 19 frames and then climbs back.
        if(this.isAlpha)
        {
            float r = this.spr_IconBg.color.r;
            float g = this.spr_IconBg.color.g;
            float b = this.spr_IconBg.color.b;
            float a = this.spr_IconBg.color.a;
            a -= this.curSpeedAlpha;
            if (a < 0.1 || b < 0.1)
            {
                this.curSpeedAlpha = -FunctionModule.speedAlpha;
            }
            else if (a > 1 || b > 1)
            {
                this.curSpeedAlpha = FunctionModule.speedAlpha;
            }
            this.spr_IconBg.color = Sdk.Tools.GetColor(r,g,b,a);
            this.spr_CountBg.color = Sdk.Tools.GetColor(r, g, b, a);

            // While alpha is rising, the second background is shown, grows by 0.025 in scale each
            // frame and fades by the step. In the falling phase it is hidden and reset to white at
            // scale one, so each rise starts from the same state.
            if (this.curSpeedAlpha > 0f && a >= 0f)
            {
                this.spr_IconBg2.gameObject.SetActive(true);
                this.spr_IconBg2.color = Sdk.Tools.GetColor(r, g, b, this.spr_IconBg2.color.a - this.curSpeedAlpha);
                this.spr_IconBg2.transform.localScale = Sdk.Tools.GetVector3(this.spr_IconBg2.transform.localScale.x + this.curSpeedAlpha / 2f, this.spr_IconBg2.transform.localScale.y + this.curSpeedAlpha / 2f, 1f);
            }
            else
            {
                this.spr_IconBg2.gameObject.SetActive(false);
                this.spr_IconBg2.color = Color.white;
                this.spr_IconBg2.transform.localScale = Vector3.one;
            }
        }
    }

    /// <summary>
    /// Sort key used when the bar arrays are ordered.
    /// </summary>
    public int getSortValue()
    {
        return this.sortNum;
    }

    /// <summary>
    /// Sets a badge count by function number. The call does nothing if the number is unknown or the
    /// button has at most one child, since the badge sprites are found among its children.
    /// </summary>
    public static void SetCount(int num, int count)
    {
        FunctionModule fm = FunctionModule.GetFunctionModuleByNum(num);
        if (null == fm)
        {
            return;
        }
        if (fm.transform.childCount <= 1)
        {
            return;
        }
        fm.SetCount(count);
    }

    /// <summary>
    /// Asks the type named in the row's UI class column for a count. That type needs a public
    /// static parameterless RefreshHaveOp returning an int, which is invoked with no target. An
    /// empty or "0" column means no such type.
    /// </summary>
    public static void RefreshHaveOp(int id)
    {
        FunctionModule fm = FunctionModule.GetFunctionModuleByNum(id);
        if (null == fm)
        {
            return;
        }
        if (fm.transform.childCount <= 1)
        {
            return;
        }
        string uiClassStr = fm.UiClassName;
        if(!string.IsNullOrEmpty(uiClassStr) && !"0".Equals(uiClassStr))
        {
            try
            {
                // Type.GetType with a plain name searches only the calling assembly and mscorlib,
                // and returns null when nothing is found, which leaves the count unchanged.
                System.Type uiClassType = System.Type.GetType(uiClassStr);
                if(null != uiClassType)
                {
                    // A missing method or a non-int result throws here; the catch below swallows
                    // it, so the badge keeps its old count.
                    object obj = uiClassType.GetMethod("RefreshHaveOp").Invoke(null, null);
                    fm.SetCount((int)obj);
                }
            }
            catch(System.Exception)
            {

            }
        }
    }

    /// <summary>
    /// Shows a count badge. The child sprites are looked up by name on first use if they are not
    /// set yet.
    /// </summary>
    public void SetCount(int count)
    {
        if (null == this.spr_CountBg)
        {
            this.spr_IconBg = base.transform.Find("Background").GetComponent<UISprite>();
            this.spr_IconBg2 = base.transform.Find("Background2").GetComponent<UISprite>();
            this.spr_IconBg2.gameObject.SetActive(false);

            this.spr_CountBg = base.transform.Find("Spr_CountBg").GetComponent<UISprite>();
            this.lab_Count = this.spr_CountBg.transform.Find("Lab-Count").GetComponent<UILabel>();
        }
        this.count_HaveOp = count;
        if (this.count_HaveOp > 0)
        {
            // Counts above 99 are clamped, so 150 is shown as "99".
            if (this.count_HaveOp > 99)
            {
                this.count_HaveOp = 99;
            }
            this.lab_Count.text = this.count_HaveOp.ToString();
            this.spr_CountBg.gameObject.SetActive(true);
            this.isAlpha = true;
        }
        else
        {
            // Zero or a negative count hides the badge and stops the pulse. The colours and scale
            // that Update changed are reset, so the icon does not stay half-faded.
            this.spr_CountBg.gameObject.SetActive(false);
            this.isAlpha = false;
            this.spr_IconBg.color = Color.white;
            this.spr_CountBg.color = Color.white;
            this.spr_IconBg2.gameObject.SetActive(false);
            this.spr_IconBg2.color = Color.white;
            this.spr_IconBg2.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Builds every button once from the parsed data. role supplies the opened-function list and
    /// the series and sex used for one icon.
    /// </summary>
    public static void LoadAllFunctionModule(Role role)
    {
        if (null != obj_FunctionModuleTemp)
        {
            return;
        }

        // Holder is created under MainUI and then hidden. Any button left under it stays
        // invisible, which is how pos 0 buttons and recovered buttons are kept off screen.
        FunctionModule.obj_FunctionModuleTemp = NGUITools.AddChild(MainUI.GetInstance().gameObject);
        FunctionModule.obj_FunctionModuleTemp.name = "FunctionModuleTemp";
        FunctionModule.obj_FunctionModuleTemp.SetActive(false);

        // Template container and button are deactivated first. Instantiated clones copy the active
        // state, so each new button starts hidden until layout activates it.
        Transform clone = MainUI.GetInstance().gameObject.transform.Find("Clone");
        clone.gameObject.SetActive(false);
        GameObject menu = clone.Find("Button-Menu").gameObject;
        menu.SetActive(false);

        objs_AllFunctionModule = new List<Transform>();
        // With no parsed rows, the list stays empty and the bar arrays stay null.
        if (FunctionModule.numArr_module != null)
        {
            for (int i = 0; i < FunctionModule.numArr_module.Length; i++)
            {
                Transform trans = NGUITools.AddChild(FunctionModule.obj_FunctionModuleTemp, menu).transform;
                FunctionModule fm = trans.GetComponent<FunctionModule>();
                if (fm != null)
                {
                    fm.Init(i);
                    // Buttons are named "Menu-" plus their function number, for example
                    // "Menu-701".
                    trans.name = "Menu-" + fm.num;
                    fm.spr_IconBg = trans.Find("Background").GetComponent<UISprite>();
                    fm.spr_IconBg2 = trans.Find("Background2").GetComponent<UISprite>();
                    fm.spr_IconBg2.gameObject.SetActive(false);
                    Transform label = trans.Find("Label");
                    fm.spr_CountBg = trans.Find("Spr_CountBg").GetComponent<UISprite>();
                    fm.lab_Count = fm.spr_CountBg.transform.Find("Lab-Count").GetComponent<UILabel>();
                    fm.spr_CountBg.gameObject.SetActive(false);
                    // Rows with an icon get their sprite, a size taken from the atlas entry and a
                    // 55 by 55 collider. Rows without one lose their click components and sprites
                    // in the else branch below.
                    if (false == Sdk.Tools.isNull(fm.iconName))
                    {
                        fm.spr_IconBg.spriteName = fm.iconName;
                        fm.spr_IconBg2.spriteName = fm.iconName;
                        // Function 101 replaces the file icon with a sprite chosen by the role's
                        // series (1 to 4) and sex (1 or 2). Any other combination keeps the file
                        // icon.
                        if(fm.num == 101)
                        {
                            if (role.Series == 1)
                            {
                                if (role.Sex == 1)
                                {
                                    fm.spr_IconBg.spriteName = "icon4801a";
                                    fm.spr_IconBg2.spriteName = fm.spr_IconBg.spriteName;
                                }
                                else if (role.Sex == 2)
                                {
                                    fm.spr_IconBg.spriteName = "icon4801b";
                                    fm.spr_IconBg2.spriteName = fm.spr_IconBg.spriteName;
                                }
                            }
                            else if (role.Series == 2)
                            {
                                if (role.Sex == 1)
                                {
                                    fm.spr_IconBg.spriteName = "icon4801e";
                                    fm.spr_IconBg2.spriteName = fm.spr_IconBg.spriteName;
                                }
                                else if (role.Sex == 2)
                                {
                                    fm.spr_IconBg.spriteName = "icon4801f";
                                    fm.spr_IconBg2.spriteName = fm.spr_IconBg.spriteName;
                                }
                            }
                            else if (role.Series == 3)
                            {
                                if (role.Sex == 1)
                                {
                                    fm.spr_IconBg.spriteName = "icon4801g";
                                    fm.spr_IconBg2.spriteName = fm.spr_IconBg.spriteName;
                                }
                                else if (role.Sex == 2)
                                {
                                    fm.spr_IconBg.spriteName = "icon4801h";
                                    fm.spr_IconBg2.spriteName = fm.spr_IconBg.spriteName;
                                }
                            }
                            else if (role.Series == 4)
                            {
                                if (role.Sex == 1)
                                {
                                    fm.spr_IconBg.spriteName = "icon4801c";
                                    fm.spr_IconBg2.spriteName = fm.spr_IconBg.spriteName;
                                }
                                else if (role.Sex == 2)
                                {
                                    fm.spr_IconBg.spriteName = "icon4801d";
                                    fm.spr_IconBg2.spriteName = fm.spr_IconBg.spriteName;
                                }
                            }
                        }
                        // Both backgrounds take the atlas sprite's native size, so the pulsing
                        // copy overlays the icon exactly. This runs after the 101 swap, so the
                        // swapped sprite sets the size.
                        fm.spr_IconBg.width = fm.spr_IconBg.GetAtlasSprite().width;
                        fm.spr_IconBg.height = fm.spr_IconBg.GetAtlasSprite().height;
                        fm.spr_IconBg2.width = fm.spr_IconBg.width;
                        fm.spr_IconBg2.height = fm.spr_IconBg.height;

                        BoxCollider boxCol = trans.GetComponent<BoxCollider>();
                        boxCol.size = Sdk.Tools.GetVector3((float)FunctionModule.whMenuBox, (float)FunctionModule.whMenuBox, boxCol.size.z);
                    }
                    else
                    {
                        // A row without an icon becomes a label-only entry that cannot be clicked.
                        // Destroy takes effect at the end of the frame, but the references read
                        // above are already valid.
                        GameObject.Destroy(trans.GetComponent<UIButton>());
                        GameObject.Destroy(trans.GetComponent<UIPlaySound>());
                        GameObject.Destroy(trans.GetComponent<Click>());
                        GameObject.Destroy(trans.GetComponent<BoxCollider>());
                        GameObject.Destroy(fm.spr_IconBg.gameObject);
                        GameObject.Destroy(fm.spr_IconBg2.gameObject);
                        GameObject.Destroy(fm.spr_CountBg.gameObject);
                    }
                    // Label gets the function name but stays hidden.
                    label.GetComponent<UILabel>().text = fm.fmName;
                    label.gameObject.SetActive(false);
                    // Bar membership follows pos: up, down and right buttons are moved under their
                    // bar roots. Pos 0 buttons stay under the hidden holder and are only grouped
                    // by father number.
                    if (fm.pos == 1)
                    {
                        trans.parent = MainUI.GetInstance().obj_MenusBase_Top.transform;
                        FunctionModule.upFunctionModules = FunctionModule.AddToFunctionModuleArr(FunctionModule.upFunctionModules, fm);
                    }
                    else if (fm.pos == 2)
                    {
                        trans.parent = MainUI.GetInstance().obj_Menus.transform;
                        FunctionModule.downFunctionModules = FunctionModule.AddToFunctionModuleArr(FunctionModule.downFunctionModules, fm);
                    }
                    else if (fm.pos == 4)
                    {
                        trans.parent = MainUI.GetInstance().obj_MenusBase_Right.transform;
                        FunctionModule.rightFunctionModules = FunctionModule.AddToFunctionModuleArr(FunctionModule.rightFunctionModules, fm);
                    }
                    else if(fm.pos == 0)
                    {
                        if(fm.fatherNum == 1410)
                        {
                            FunctionModule.dailyActivitiesFunctionModules = FunctionModule.AddToFunctionModuleArr(FunctionModule.dailyActivitiesFunctionModules, fm);
                        }
                        else if (fm.fatherNum == 106)
                        {
                            FunctionModule.functionModules_Strengthen = FunctionModule.AddToFunctionModuleArr(FunctionModule.functionModules_Strengthen, fm);
                        }
                    }
                    trans.localPosition = Vector3.zero;
                    // A module counts as open if the role's saved list has its number.
                    if(Sdk.Tools.intArrContain(role.OpenedFunctionNums,fm.Number))
                    {
                        fm.isOpen = true;
                    }
                    // A module with no open conditions is opened at once and added to the role's
                    // list. CheckSendOpenFunction therefore never treats it as newly opened, and
                    // it gets no effect or server notice.
                    if (!fm.isOpen && fm.openCond == null)
                    {
                        fm.isOpen = true;
                        if (!Sdk.Tools.intArrContain(role.OpenedFunctionNums, fm.Number))
                        {
                            role.OpenedFunctionNums = Sdk.Tools.addToIntArr(role.OpenedFunctionNums, fm.Number);
                        }
                    }
                    //活动-任务-背包面板中的设置-一些特殊的功能
                    if (fm.Number == 802)
                    {
                        fm.transform.parent = MainUI.GetInstance().obj_TeamBase.transform;
                        fm.transform.localPosition = Sdk.Tools.GetVector3(465f - 372f, 4f, 0f);
                        fm.gameObject.SetActive(true);
                    }
                    else if (fm.Number == 908)
                    {
                        fm.transform.parent = MainUI.GetInstance().obj_SmallMapBase2.transform;
                        fm.transform.localPosition = Sdk.Tools.GetVector3(-36f, -60f, 0f);
                        fm.gameObject.SetActive(true);
                    }
                    else if (fm.Number == 1601)
                    {
                        fm.transform.parent = MainUI.GetInstance().obj_SmallMapBase2.transform;
                        fm.transform.localPosition = Sdk.Tools.GetVector3(44f, -60f, 0f);
                        fm.gameObject.SetActive(true);
                    }
                    else if(fm.Number == 902)
                    {
                        fm.transform.parent = MainUI.GetInstance().spr_MainTaskBg1.transform;
                        fm.transform.localPosition = Sdk.Tools.GetVector3(596f - 481f, -15f, 0f);
                        fm.gameObject.SetActive(true);
                    }
                }
                // Every clone is listed here, in row order, whatever its pos.
                FunctionModule.objs_AllFunctionModule.Add(trans);
            }

            // Final sort fixes each bar's left-to-right order, and SetFunctionModuleMenus and
            // SetNewOpenEffectData depend on it.
            Sdk.Tools.sort(FunctionModule.upFunctionModules, 0);
            Sdk.Tools.sort(FunctionModule.downFunctionModules, 0);
            Sdk.Tools.sort(FunctionModule.rightFunctionModules, 0);
            Sdk.Tools.sort(FunctionModule.functionModules_Strengthen, 0);
        }
    }

    /// <summary>
    /// Lays out the bars for scene type whereType and then checks for new opens.
    /// LoadAllFunctionModule must have run, and function 904 must exist, because the lookup below
    /// is used without a null check.
    /// </summary>
    public static void SetFunctionModuleMenus(int whereType)
    {
        FunctionModule.whereType = whereType;
        //设置任务开启
        FunctionModule curTaskFm = FunctionModule.GetFunctionModuleByNum(904);
        curTaskFm.transform.parent = MainUI.GetInstance().gameObject.transform;
        curTaskFm.transform.localPosition = Sdk.Tools.GetVector3(-392f + 30f, -100f-35f, 1f);
        curTaskFm.gameObject.SetActive(true);

        List<FunctionModule> upCanUseList = new List<FunctionModule>();
        // Only open, already-revealed buttons are shown or hidden by scene. Closed or still-new
        // buttons keep their current active state, so new ones stay hidden until their effect.
        for (int i = 0; i < FunctionModule.upFunctionModules.Length; i++)
        {
            FunctionModule fm = FunctionModule.upFunctionModules[i];
            if (fm.isOpen && !fm.isNewOpen)
            {
                if (Sdk.Tools.intArrContain(fm.appearWhere, whereType))
                {
                    fm.gameObject.SetActive(true);
                    upCanUseList.Add(fm);
                }
                else
                {
                    fm.gameObject.SetActive(false);
                }
            }
            if(Sdk.Print.isPrint)
            {
                Sdk.Print.printString("FunctionModule 上方的菜单顺序编号=" + fm.Number);
            }
        }
        // Shown top buttons are packed from x = 0 in sort order: 0, 55, 110. pos_Last records each
        // slot for the open effect.
        for(int i = 0; i < upCanUseList.Count; i++)
        {
            float x = i * FunctionModule.whMenuBox;
            float y = upCanUseList[i].gameObject.transform.localPosition.y;
            upCanUseList[i].gameObject.transform.localPosition = Sdk.Tools.GetVector3(x, y, 1);
            upCanUseList[i].pos_Last = upCanUseList[i].gameObject.transform.localPosition;
        }
 
        List<FunctionModule> downCanUseList = new List<FunctionModule>();
        for (int i = 0; i < FunctionModule.downFunctionModules.Length; i++)
        {
            FunctionModule fm = FunctionModule.downFunctionModules[i];
            if (fm.isOpen && !fm.isNewOpen)
            {
                if (Sdk.Tools.intArrContain(fm.appearWhere, whereType))
                {
                    fm.gameObject.SetActive(true);
                    downCanUseList.Add(fm);
                }
                else
                {
                    fm.gameObject.SetActive(false);
                }
            }
            if (Sdk.Print.isPrint)
            {
                Sdk.Print.printString("FunctionModule 下方的菜单顺序编号=" + fm.Number);
            }
        }
        // Shown bottom buttons are packed so the last one ends left of the origin. With 3 buttons,
        // x = (i - 3) * 55 gives -165, -110 and -55.
        for (int i = downCanUseList.Count - 1; i >= 0; i-- )
        {
            float x = (i - downCanUseList.Count) * FunctionModule.whMenuBox;
            float y = downCanUseList[i].gameObject.transform.localPosition.y;
            downCanUseList[i].gameObject.transform.localPosition = Sdk.Tools.GetVector3(x, y, 1);
            downCanUseList[i].pos_Last = downCanUseList[i].gameObject.transform.localPosition;
        }

        MainUI.GetInstance().CloseMenu();

        // Right bar buttons are only shown or hidden here; their positions are left as they are.
        for (int i = 0; i < FunctionModule.rightFunctionModules.Length; i++)
        {
            FunctionModule fm = FunctionModule.rightFunctionModules[i];
            if(fm.isOpen && !fm.isNewOpen)
            {
                if (Sdk.Tools.intArrContain(fm.appearWhere, whereType))
                {
                    fm.gameObject.SetActive(true);
                }
                else
                {
                    fm.gameObject.SetActive(false);
                }
            }
        }

        // Runs after layout so that any module that opens now is queued against the current scene
        // type.
        CheckSendOpenFunction();
    }

    /// <summary>
    /// Returns true only when the module is still closed, has conditions and meets all of them.
    /// Unknown condition types pass. For [[1,30],[2,1005]], the role needs level 30 or more and
    /// task 1005 finished.
    /// </summary>
    private bool CheckAchieveCondition()
    {
        if (Sdk.Print.isPrint)
        {
            Sdk.Print.printString("FunctionModule 检测功能" + this.Number + "的开放条件是否达到");
        }
        if (!this.isOpen && this.openCond != null)
        {
            for (byte i = 0; i < this.openCond.Length; i++)
            {
                int type = this.openCond[i][0];
                if (Sdk.Print.isPrint)
                {
                    Sdk.Print.printString("FunctionModule type=" + type);
                }
                if (type == 1)//角色等级
                {
                    if (GameData.mainRole.Lv < this.openCond[i][1])
                    {
                        return false;
                    }
                }
                else if (type == 2)//任务完成
                {
                    if (!TaskManager.GetInstance().CheckTaskFinished(GameData.mainRole, this.openCond[i][1]))
                    {
                        return false;
                    }
                }
                else if (type == 3)//任务已接
                {
                    if (!TaskManager.GetInstance().CheckTaskAccepted(GameData.mainRole, this.openCond[i][1]))
                    {
                        return false;
                    }
                }
                else if (type == 4)//加入家族
                {
                    // Family condition needs a family whose level is at least the parameter; a
                    // role with no family always fails.
                    if (!(GameData.mainRole.IsHaveFamily() && GameData.mainRole.Family.LV >= this.openCond[i][1]))
                    {
                        return false;
                    }
                }
            }
            if (Sdk.Print.isPrint)
            {
                Sdk.Print.printString("FunctionModule 功能" + this.Number + "的开放条件达到了");
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Linear scan of the built buttons that returns the first with this number. It returns null
    /// before LoadAllFunctionModule and after Clear.
    /// </summary>
    public static FunctionModule GetFunctionModuleByNum(int num)
    {
        if (null != FunctionModule.objs_AllFunctionModule && FunctionModule.objs_AllFunctionModule.Count > 0)
        {
            for (int i = 0; i < FunctionModule.objs_AllFunctionModule.Count; i++)
            {
                FunctionModule fm = FunctionModule.objs_AllFunctionModule[i].GetComponent<FunctionModule>();
                if (fm.num == num)
                {
                    return fm;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Describes only the first open condition. It returns an empty string when there are no
    /// conditions or the type is unknown; [[1,30]] yields the level-30 text.
    /// </summary>
    public string GetOpenConditionDesc()
    {
        if(this.openCond != null)
        {
            if(this.openCond[0] != null)
            {
                int type = this.openCond[0][0];
                if(type == 1)
                {//1-角色等级       参数1-开放等级
                    return string.Format("{0}级开启", openCond[0][1]);
                }
                else if(type == 2)
                {//2-任务完成       参数1-任务num
                    return string.Format("任务 “{0}” 完成后开启", CommonTask.GetName(openCond[0][1]));
                }
                else if(type == 3)
                {//3-任务已接       参数1-任务num
                    return string.Format("接到任务 “{0}” 开启", CommonTask.GetName(openCond[0][1]));
                }
                else if(type == 4)
                {//4-加入家族       参数1-开放等级
                    return string.Format("家族 {0} 级开启", openCond[0][1]);
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns null when the role has already opened the function or no button has that number.
    /// Otherwise it returns the lock text, which can be empty.
    /// </summary>
    public static string CheckFunctionOpen(Role role, int num)
    {
        if (Sdk.Tools.intArrContain(role.OpenedFunctionNums, num))
        {
            return null;
        }
        FunctionModule fm = FunctionModule.GetFunctionModuleByNum(num);
        if(fm != null)
        {
            return fm.GetOpenConditionDesc();
        }
        return null;
    }

    /// <summary>
    /// Every module not yet on the main role's list whose conditions now hold is added to that list
    /// at once, so a later call will not open it again. Each one is queued for its effect and
    /// passed to Teach and to the pet home. The whole batch is then sent in one SendOpenFunction
    /// call.
    /// </summary>
    public static void CheckSendOpenFunction()
    {
        if (null != FunctionModule.objs_AllFunctionModule && FunctionModule.objs_AllFunctionModule.Count > 0)
        {
            FunctionModule[] allNewOpenFunctionModule = null;
            for (int i = 0; i < FunctionModule.objs_AllFunctionModule.Count; i++)
            {
                FunctionModule fm = FunctionModule.objs_AllFunctionModule[i].GetComponent<FunctionModule>();
                if (!Sdk.Tools.intArrContain(GameData.mainRole.OpenedFunctionNums, fm.Number)
                    && fm.CheckAchieveCondition())
                {
                    allNewOpenFunctionModule = FunctionModule.AddToFunctionModuleArr(allNewOpenFunctionModule, fm);
                    GameData.mainRole.OpenedFunctionNums = Sdk.Tools.addToIntArr(GameData.mainRole.OpenedFunctionNums, fm.Number);
                    if (Sdk.Print.isPrint)
                    {
                        Sdk.Print.printString("FunctionModule 新开的功能=" + fm.Number);
                    }
                    AddNewOpenFunctionModule(fm);
                    Teach.AddTeach(fm);
                    GameData.mainRole.PetHome.OpenBuildingByUIState(fm.Number);
                }
            }
            if(allNewOpenFunctionModule != null)
            {
                Game.GetInstance().SendOpenFunction(allNewOpenFunctionModule);
            }
        }
    }

    /// <summary>
    /// Marks a module open and new and queues it. A module already queued with the same number is
    /// not added a second time.
    /// </summary>
    public static void AddNewOpenFunctionModule(FunctionModule fm)
    {
        if(null == fm)
        {
            return;
        }
        fm.isOpen = true;
        fm.isNewOpen = true;
        if(null == FunctionModule.list_NewOpenFunctionModule)
        {
            FunctionModule.list_NewOpenFunctionModule = new List<FunctionModule>();
        }
        bool isAdd = false;
        for(int i = 0;i < FunctionModule.list_NewOpenFunctionModule.Count;i++)
        {
            if(fm.Number == FunctionModule.list_NewOpenFunctionModule[i].Number)
            {
                isAdd = true;
                break;
            }
        }
        if(!isAdd)
        {
            FunctionModule.list_NewOpenFunctionModule.Add(fm);
            FunctionModule.isInUpdateCheckNewOpenRun = true;
        }
    }

    /// <summary>
    /// Picks the next queued module and starts its effect; it calls itself again whenever a module
    /// needs no animation. Clearing the animation gate first stops Update from moving anything
    /// until positions are set.
    /// </summary>
    public static void StartNewOpenEffect()
    {
        if(null != FunctionModule.curNewFunctionModule)
        {
            return;
        }
        FunctionModule.isStartRunNewOpenEffect = false;
        if (Sdk.Print.isPrint)
        {
            Sdk.Print.printString("FunctionModule whereType=" + FunctionModule.whereType);
        }
        if (null != FunctionModule.list_NewOpenFunctionModule)
        {
            List<FunctionModule> list_FatherFm = null;
            for (int i = 0; i < FunctionModule.list_NewOpenFunctionModule.Count; i++)
            {
                FunctionModule fm = FunctionModule.list_NewOpenFunctionModule[i];
                // Modules with pos 0 and no father have no button to animate, so they only get the
                // tip. They are collected and removed after the loop, so the list is not changed
                // while it is iterated. Several in one pass share one popup, and the last call's
                // text stays.
                if(fm.Pos == 0 && fm.fatherNum == 0)
                {
                    if (null == list_FatherFm)
                    {
                        list_FatherFm = new List<FunctionModule>();
                    }
                    list_FatherFm.Add(fm);
                    FunctionModule.ShowOpenFnTips(fm);
                    continue;
                }
                // First queued module that appears in the current scene becomes current. Others
                // stay queued for later calls, even if they can't appear in this scene.
                bool isAppear = fm.CheckFnIsAppear();
                if (isAppear)
                {
                    if (null == FunctionModule.curNewFunctionModule)
                    {
                        FunctionModule.curNewFunctionModule = fm;
                        FunctionModule.curNew_FatherFunctionModule = FunctionModule.GetFunctionModuleByNum(FunctionModule.curNewFunctionModule.fatherNum);
                    }
                }
            }

            if(null != list_FatherFm)
            {
                for(int i = 0;i < list_FatherFm.Count;i++)
                {
                    FunctionModule.list_NewOpenFunctionModule.Remove(list_FatherFm[i]);
                }
                list_FatherFm = null;
            }
        }

        // Once nothing is left to animate, the tutorial queue gets its turn.
        if(null == FunctionModule.curNewFunctionModule)
        {
            Teach.StartDoTeach(0);
            return;
        }

        FunctionModule.list_NewOpenFunctionModule.Remove(FunctionModule.curNewFunctionModule);

        if (Sdk.Print.isPrint)
        {
            Sdk.Print.printString("FunctionModule 执行新开功能" + FunctionModule.curNewFunctionModule.Number
                + "的效果");
        }
        FunctionModule.ShowOpenFnTips(FunctionModule.curNewFunctionModule);

        // When the father button exists, it is the one animated or circled; for example, a new
        // child of group 106 lights up its group button instead.
        FunctionModule.curNew_UseFunctionModule = FunctionModule.curNewFunctionModule;
        if (null != FunctionModule.curNew_FatherFunctionModule)
        {
            FunctionModule.curNew_UseFunctionModule = FunctionModule.curNew_FatherFunctionModule;
        }

        if (FunctionModule.curNew_UseFunctionModule.Pos == 1)
        {
            FunctionModule.SetStartRunNewOpenEffectWait();
        }
        else if (FunctionModule.curNew_UseFunctionModule.Pos == 2)
        {
            // Bottom bar effect needs the bottom menu open. If the menu is open already, the timer
            // starts here; otherwise only OpenMenu is called.
            if (!MainUI.GetInstance().IsOpen_BottomMenu)
            {
                MainUI.GetInstance().OpenMenu();
            }
            else
            {
                FunctionModule.SetStartRunNewOpenEffectWait();
            }
        }
        else
        {
            // Other bars have no slide animation, so the icon is shown at once and the queue moves on.
            if (FunctionModule.curNew_UseFunctionModule.IsNewOpen)
            {
                FunctionModule.curNew_UseFunctionModule.IsNewOpen = false;
                FunctionModule.curNew_UseFunctionModule.gameObject.SetActive(true);
            }
            FunctionModule.curNewFunctionModule = null;
            FunctionModule.curNew_FatherFunctionModule = null;
            FunctionModule.curNew_UseFunctionModule = null;
            FunctionModule.StartNewOpenEffect();
        }
    }

    /// <summary>
    /// Places the new or father button once the timer fires. A button already shown is a father
    /// that only gets a ring. A new top button takes the slot of the first visible button after it
    /// and those after it slide right 55; with no such button it goes right of the last visible one
    /// before it, or at 0, and zooms at once.
    /// </summary>
    private static void SetNewOpenEffectData()
    {
        if (null == FunctionModule.curNew_UseFunctionModule)
        {
            return;
        }
        if (FunctionModule.curNew_UseFunctionModule.pos == 1)
        {
            if (!FunctionModule.curNew_UseFunctionModule.IsNewOpen)//前面已出现的功能，不执行新开功能显示的操作
            {
                FunctionModule.ShowCircle(FunctionModule.curNew_UseFunctionModule.num, true);

                FunctionModule.curNewFunctionModule = null;
                FunctionModule.curNew_FatherFunctionModule = null;
                FunctionModule.curNew_UseFunctionModule = null;
                FunctionModule.StartNewOpenEffect();
            }
            else
            {
                bool isCurNewFm = false;
                List<FunctionModule> afterList = new List<FunctionModule>();
                bool isAfter = true;
                FunctionModule beforeFm = null;
                for (int i = 0; i < FunctionModule.upFunctionModules.Length; i++)
                {
                    FunctionModule fm = FunctionModule.upFunctionModules[i];
                    // Sorted array order is screen order: visible buttons after the new one are
                    // collected, and beforeFm ends as the last visible one before it.
                    if (fm.Number == FunctionModule.curNew_UseFunctionModule.Number)
                    {
                        isAfter = false;
                        isCurNewFm = true;
                    }
                    else if (fm.gameObject.activeSelf && Sdk.Tools.intArrContain(fm.appearWhere, FunctionModule.whereType))
                    {
                        if (isCurNewFm)
                        {
                            afterList.Add(fm);
                        }
                        if (isAfter)
                        {
                            beforeFm = fm;
                        }
                    }
                }
                if (Sdk.Print.isPrint)
                {
                    Sdk.Print.printString("FunctionModule 后面已开的数量=" + afterList.Count);
                }
                if (afterList.Count > 0)
                {
                    if (Sdk.Print.isPrint)
                    {
                        Sdk.Print.printString("FunctionModule 分别为");
                    }
                    for (int i = 0; i < afterList.Count; i++)
                    {
                        if (Sdk.Print.isPrint)
                        {
                            Sdk.Print.printString("FunctionModule 功能" + afterList[i].Number);
                        }
                        // Neighbours after the gap slide right by one slot. The new icon takes the
                        // first neighbour's old slot, and Update starts its zoom when the slide
                        // ends.
                        afterList[i].maxMoveDis = FunctionModule.whMenuBox;
                        if (i == 0)
                        {
                            FunctionModule.curNew_UseFunctionModule.transform.localPosition = afterList[i].pos_Last;
                        }
                    }
                }
                else
                {
                    if (null != beforeFm)
                    {
                        if (Sdk.Print.isPrint)
                        {
                            Sdk.Print.printString("FunctionModule 前面有已开的功能" + beforeFm.Number);
                        }
                        // Example: visible buttons at 0 and 55 with the new one sorted last puts
                        // it at 55 + 55 = 110.
                        float x = beforeFm.pos_Last.x + (float)FunctionModule.whMenuBox;
                        float y = FunctionModule.curNew_UseFunctionModule.transform.localPosition.y;
                        FunctionModule.curNew_UseFunctionModule.transform.localPosition = Sdk.Tools.GetVector3(x, y, 1);
                    }
                    else
                    {
                        if (Sdk.Print.isPrint)
                        {
                            Sdk.Print.printString("FunctionModule 前面无已开的功能");
                        }
                        float x = 0f;
                        float y = FunctionModule.curNew_UseFunctionModule.transform.localPosition.y;
                        FunctionModule.curNew_UseFunctionModule.transform.localPosition = Sdk.Tools.GetVector3(x, y, 1);
                    }
                    FunctionModule.curNew_UseFunctionModule.transform.localScale = Sdk.Tools.GetVector3(0f, 0f, 1f);
                    FunctionModule.curNew_UseFunctionModule.zoomValue = 0f;
                    FunctionModule.curNew_UseFunctionModule.isStartZoomIn = true;
                    FunctionModule.curNew_UseFunctionModule.gameObject.SetActive(true);
                }
                // pos_Last is stored so that later effects and slides measure from the new slot.
                FunctionModule.curNew_UseFunctionModule.pos_Last = FunctionModule.curNew_UseFunctionModule.transform.localPosition;
            }
        }
        else if (FunctionModule.curNew_UseFunctionModule.pos == 2)
        {
            // Bottom bar mirrors the top: visible buttons before the new one slide left 55, and it
            // takes the slot of the last of them. With none before it goes left of the first
            // visible button after it, or at -55.
            if (!FunctionModule.curNew_UseFunctionModule.IsNewOpen)//前面已出现的功能，不执行新开功能显示的操作
            {
                FunctionModule.ShowCircle(FunctionModule.curNew_UseFunctionModule.num, true);

                FunctionModule.curNewFunctionModule = null;
                FunctionModule.curNew_FatherFunctionModule = null;
                FunctionModule.curNew_UseFunctionModule = null;
                FunctionModule.StartNewOpenEffect();
            }
            else
            {
                bool isCurNewFm = false;
                List<FunctionModule> beforeList = new List<FunctionModule>();
                bool isAfter = false;
                FunctionModule afterFm = null;
                for (int i = 0; i < FunctionModule.downFunctionModules.Length; i++)
                {
                    FunctionModule fm = FunctionModule.downFunctionModules[i];
                    // afterFm becomes the first visible button after the new one, and the break
                    // stops the scan there.
                    if (fm.Number == FunctionModule.curNew_UseFunctionModule.Number)
                    {
                        isCurNewFm = true;
                        isAfter = true;
                    }
                    else if (fm.gameObject.activeSelf && Sdk.Tools.intArrContain(fm.appearWhere, FunctionModule.whereType))
                    {
                        if (!isCurNewFm)
                        {
                            beforeList.Add(fm);
                        }
                        if (isAfter)
                        {
                            afterFm = fm;
                            break;
                        }
                    }
                }
                if (Sdk.Print.isPrint)
                {
                    Sdk.Print.printString("FunctionModule 前面已开的数量=" + beforeList.Count);
                }
                if (beforeList.Count > 0)
                {
                    if (Sdk.Print.isPrint)
                    {
                        Sdk.Print.printString("FunctionModule 分别为");
                    }
                    for (int i = 0; i < beforeList.Count; i++)
                    {
                        if (Sdk.Print.isPrint)
                        {
                            Sdk.Print.printString("FunctionModule 功能" + beforeList[i].Number);
                        }
                        beforeList[i].maxMoveDis = FunctionModule.whMenuBox;
                        // Example: visible at -110 and -55 with the new one sorted last; both
                        // slide to -165 and -110, and the new icon takes -55.
                        if (i == beforeList.Count - 1)
                        {
                            FunctionModule.curNew_UseFunctionModule.transform.localPosition = beforeList[i].pos_Last;
                        }
                    }
                }
                else
                {
                    if (null != afterFm)
                    {
                        if (Sdk.Print.isPrint)
                        {
                            Sdk.Print.printString("FunctionModule 后面有已开的功能" + afterFm.Number);
                        }
                        // Example: visible at -110 and -55 with the new one sorted first puts it
                        // at -110 - 55 = -165, and it zooms in without any slide.
                        float x = afterFm.pos_Last.x - (float)FunctionModule.whMenuBox;
                        float y = FunctionModule.curNew_UseFunctionModule.transform.localPosition.y;
                        FunctionModule.curNew_UseFunctionModule.transform.localPosition = Sdk.Tools.GetVector3(x, y, 1);
                    }
                    else
                    {
                        if (Sdk.Print.isPrint)
                        {
                            Sdk.Print.printString("FunctionModule 后面无已开的功能");
                        }
                        float x = -(float)FunctionModule.whMenuBox;
                        float y = FunctionModule.curNew_UseFunctionModule.transform.localPosition.y;
                        FunctionModule.curNew_UseFunctionModule.transform.localPosition = Sdk.Tools.GetVector3(x, y, 1);
                    }
                    FunctionModule.curNew_UseFunctionModule.transform.localScale = Sdk.Tools.GetVector3(0f, 0f, 1f);
                    FunctionModule.curNew_UseFunctionModule.zoomValue = 0f;
                    FunctionModule.curNew_UseFunctionModule.isStartZoomIn = true;
                    FunctionModule.curNew_UseFunctionModule.gameObject.SetActive(true);
                }
                FunctionModule.curNew_UseFunctionModule.pos_Last = FunctionModule.curNew_UseFunctionModule.transform.localPosition;
            }
        }
    }

    /// <summary>
    /// Delays the effect through a temporary object holding a USTimeListener with value 1. When it
    /// fires, the object is destroyed, positions are set and the Update animation is enabled.
    /// </summary>
    public static void SetStartRunNewOpenEffectWait()
    {
        if (null == FunctionModule.curNew_UseFunctionModule)
        {
            return;
        }
        GameObject obj = new GameObject("StartRunNewOpenEffect");
        USTimeListener llistener = USTimeListener.Get(obj, 1);
        llistener.onTimeOut += OnTimeOut_StartRunNewOpenEffect;
    }

    /// <summary>
    /// Positions are set before the gate is opened, so Update never slides with stale slide
    /// distances.
    /// </summary>
    private static void OnTimeOut_StartRunNewOpenEffect(USTimeListener sender)
    {
        GameObject.Destroy(sender.gameObject);
        FunctionModule.SetNewOpenEffectData();
        FunctionModule.isStartRunNewOpenEffect = true;
    }

    /// <summary>
    /// Shows the opening tip popup with the module name and tip text, then hides it after a 2.5
    /// timer. The popup is created from its prefab the first time and only reactivated after that.
    /// </summary>
    private static void ShowOpenFnTips(FunctionModule fm)
    {
        if("0".Equals(fm.openTips))
        {
            return;
        }
        //开启出来时的提示
        if(null == FunctionModule.pfbObj_OpenFnTips)
        {
            FunctionModule.pfbObj_OpenFnTips = Sdk.Tools.makeInstance("UI/Prefabs/Pfb_OpenFnTips", MainUI.GetInstance().transform, Vector3.zero, true, true);
            FunctionModule.pfbObj_OpenFnTips.name = "Tips_OpenFn";
            FunctionModule.lab_FnName_OpenFnTips = FunctionModule.pfbObj_OpenFnTips.transform.Find("Lab_FnName").GetComponent<UILabel>();
            FunctionModule.lab_Open_OpenFnTips = FunctionModule.pfbObj_OpenFnTips.transform.Find("Label").GetComponent<UILabel>();
            FunctionModule.lab_Note_OpenFnTips = FunctionModule.pfbObj_OpenFnTips.transform.Find("Lab_OpenNote").GetComponent<UILabel>();
        }
        else
        {
            FunctionModule.pfbObj_OpenFnTips.SetActive(true);
        }
        if(null != FunctionModule.pfbObj_OpenFnTips)
        {
            USTimeListener cd = USTimeListener.Get(FunctionModule.pfbObj_OpenFnTips, 2.5f);
            cd.onTimeOut += OnTimeOut_OpenFnTipsShow;

            FunctionModule.lab_FnName_OpenFnTips.text = fm.FmName;
            // The "Label" text is placed at half the name label's scaled width; a width of 120 at
            // scale 1 puts it at x = 60.
            float width = FunctionModule.lab_FnName_OpenFnTips.width * FunctionModule.lab_FnName_OpenFnTips.transform.localScale.x;
            FunctionModule.lab_Open_OpenFnTips.transform.localPosition = Sdk.Tools.GetVector3(width / 2f, FunctionModule.lab_Open_OpenFnTips.transform.localPosition.y, 0f);

            Sdk.Tools.setLabelText(FunctionModule.lab_Note_OpenFnTips, fm.openTips);
        }
    }

    private static void OnTimeOut_OpenFnTipsShow(USTimeListener sender)
    {
        sender.gameObject.SetActive(false);
    }

    /// <summary>
    /// Uses the module's own appear list when it has one. Otherwise it uses the father's list; a
    /// module whose father number matches no button always appears.
    /// </summary>
    public bool CheckFnIsAppear()
    {
        bool appear = false;
        if (this.appearWhere != null)
        {
            if (Sdk.Tools.intArrContain(this.appearWhere, FunctionModule.whereType))
            {
                appear = true;
            }
        }
        else
        {
            FunctionModule fatherFm = FunctionModule.GetFunctionModuleByNum(this.fatherNum);
            if (null != fatherFm)
            {
                if (Sdk.Tools.intArrContain(fatherFm.appearWhere, FunctionModule.whereType))
                {
                    appear = true;
                }
            }
            else
            {
                appear = true;
            }
        }
        return appear;
    }

    /// <summary>
    /// Moves the given buttons back under the hidden holder, which hides them.
    /// LoadAllFunctionModule must have created the holder first.
    /// </summary>
    public static void RecoverToParent(FunctionModule[] fms)
    {
        if(fms == null)
        {
            return;
        }
        for(int i = 0;i < fms.Length;i++)
        {
            fms[i].transform.parent = FunctionModule.obj_FunctionModuleTemp.transform;
        }
    }

    /// <summary>
    /// Reads only the parsed file arrays, so it works before any button exists. It returns an empty
    /// string for an unknown number.
    /// </summary>
    public static string GetFunctionName(int num)
    {
        int index = Sdk.Tools.getIndexByInt(FunctionModule.numArr_module, num);
        if (index >= 0)
        {
            return FunctionModule.nameArr_module[index];
        }
        return string.Empty;
    }

    /// <summary>
    /// Shows or hides the ring effect on a button. The effect is loaded and attached on first show,
    /// and later calls only toggle it.
    /// </summary>
    public static void ShowCircle(int num, bool isShow)
    {
        FunctionModule fm = FunctionModule.GetFunctionModuleByNum(num);
        if(null != fm)
        {
            if(isShow)
            {
                if(null == fm.obj_Circle)
                {
                    object poolObj = Sdk.Tools.Load("P1/UIAni/Effects/IconCircle", null);
                    GameObject obj = poolObj as GameObject;
                    fm.obj_Circle = NGUITools.AddChild(fm.gameObject, obj);
                    CTLEmit emit = fm.obj_Circle.GetComponent<CTLEmit>();
                    if(null != emit)
                    {
                        emit._time2stop = -1f;
                    }
                }
                else
                {
                    fm.obj_Circle.SetActive(true);
                }
            }
            else
            {
                if(null != fm.obj_Circle)
                {
                    fm.obj_Circle.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Returns a new sorted array of the open modules with this pos, or null when none match.
    /// </summary>
    private static FunctionModule[] GetFunctionModulesByPos(FunctionModule[] functionModules, int pos)
    {
        if (functionModules == null)
        {
            return null;
        }
        List<FunctionModule> list = new List<FunctionModule>();
        for (int i = 0; i < functionModules.Length; i++)
        {
            if (functionModules[i].pos == pos)
            {
                if (Sdk.Print.isPrint)
                {
                    Sdk.Print.printString("pos=" + pos + ",num=" + functionModules[i].num + ",isOpen=" + functionModules[i].isOpen);
                }
                if (functionModules[i].isOpen)
                {
                    list.Add(functionModules[i]);
                }
            }
        }
        FunctionModule[] fms = null;
        if (list.Count > 0)
        {
            fms = new FunctionModule[list.Count];
            list.CopyTo(fms);
            list = null;
            Sdk.Tools.sort(fms, 0);
        }
        return fms;
    }

    /// <summary>
    /// Adds the button with this number unless one is already present; an unknown number leaves the
    /// array unchanged.
    /// </summary>
    private static FunctionModule[] AddToFunctionModuleArrByNum(FunctionModule[] functionModules, int num)
    {
        int index = -1;
        for (int i = 0; functionModules != null && i < functionModules.Length; i++)
        {
            if (functionModules[i].num == num)
            {
                index = i;
                break;
            }
        }
        if (index < 0)
        {
            FunctionModule fm = GetFunctionModuleByNum(num);
            if (fm != null)
            {
                functionModules = AddToFunctionModuleArr(functionModules, fm);
            }
        }
        return functionModules;
    }

    /// <summary>
    /// Never changes the input. It returns a new, re-sorted array one longer, or the same array
    /// when a module with the same Number is already in it, so callers must keep the return value.
    /// </summary>
    private static FunctionModule[] AddToFunctionModuleArr(FunctionModule[] functionModules, FunctionModule functionModule)
    {
        int index = -1;
        for (int i = 0; functionModules != null && i < functionModules.Length; i++)
        {
            if (functionModules[i].Number == functionModule.Number)
            {
                index = i;
                break;
            }
        }
        if (index < 0)
        {
            if (functionModules == null)
            {
                functionModules = new FunctionModule[1];
                functionModules[0] = functionModule;
                return functionModules;
            }
            else
            {
                FunctionModule[] temp = new FunctionModule[functionModules.Length + 1];
                System.Array.Copy(functionModules, 0, temp, 0, functionModules.Length);
                temp[temp.Length - 1] = functionModule;
                Sdk.Tools.sort(temp, 0);
                return temp;
            }
        }
        return functionModules;
    }

    /// <summary>
    /// Returns the array unchanged when no entry has this number.
    /// </summary>
    private static FunctionModule[] RemoveOneFromFunctionModuleArrByNum(FunctionModule[] functionModules, int num)
    {
        if (functionModules == null)
        {
            return null;
        }
        int index = -1;
        for (int i = 0; functionModules != null && i < functionModules.Length; i++)
        {
            if (functionModules[i].num == num)
            {
                index = i;
                break;
            }
        }
        if (index >= 0)
        {
            functionModules = RemoveOneFromFunctionModuleArr(functionModules, index);
            return functionModules;
        }
        return functionModules;
    }

    /// <summary>
    /// Finds the index of the entry with the same Number and removes it through the index overload.
    /// </summary>
    private static FunctionModule[] RemoveOneFromFunctionModuleArr(FunctionModule[] functionModules, FunctionModule functionModule)
    {
        if (functionModules == null)
        {
            return null;
        }
        int index = -1;
        for (int i = 0; i < functionModules.Length; i++)
        {
            if (functionModules[i].Number == functionModule.Number)
            {
                index = i;
                break;
            }
        }
        functionModules = RemoveOneFromFunctionModuleArr(functionModules, index);
        return functionModules;
    }

    /// <summary>
    /// Shifts the entries after index down by one inside the input array, then copies all but the
    /// last into a new array. Example: [A,B,C] with index 1 leaves the input as [A,C,C] and returns
    /// [A,C].
    /// </summary>
    private static FunctionModule[] RemoveOneFromFunctionModuleArr(FunctionModule[] functionModules, int index)
    {
        if (functionModules == null)
        {
            return null;
        }
        for (int i = index; index >= 0 && i < functionModules.Length - 1; i++)
        {
            functionModules[i] = functionModules[i + 1];
        }
        FunctionModule[] temp = new FunctionModule[functionModules.Length - 1];
        System.Array.Copy(functionModules, 0, temp, 0, functionModules.Length - 1);
        functionModules = temp;
        return functionModules;
    }


    /// <summary>
    /// Parses the data file only once, while the number array is still null. Function rows have 14
    /// tab-separated columns: number, name, icon, pos, sort, conditions, father, appear list,
    /// notes, strengthen item, UI class, teach number, teach-on-open flag and tip.
    /// </summary>
    public static void ReadFileData()
    {
        if (FunctionModule.numArr_module == null)
        {
            string text = Sdk.Tools.readTextFile("/Data/function.txt");
            string[][] lines_Function = Sdk.Tools.getStrLineArrEx2(text, "function:", "functionEnd", null, "\t");
            string[][] lines_StrengthenItem = Sdk.Tools.getStrLineArrEx2(text, "strengthenSonItemName:", "End", null, "\t");
            text = null;
            // The add helpers append to whatever array they are given, so the arrays are reset
            // before filling.
            FunctionModule.ClearFileData();
            if (lines_Function != null)
            {
                // These three arrays are indexed by row so they can keep null for "0" columns; the
                // others grow by appending, one entry per row, and stay aligned with them.
                FunctionModule.iconNameArr_module = new string[lines_Function.Length];
                FunctionModule.openCondArr_module = new int[lines_Function.Length][][];
                FunctionModule.noteArr_module = new string[lines_Function.Length][];
                for (int i = 0; i < lines_Function.Length; i++)
                {
                    FunctionModule.numArr_module = Sdk.Tools.addToIntArr(FunctionModule.numArr_module, Sdk.Tools.str2int(lines_Function[i][0]));
                    FunctionModule.nameArr_module = Sdk.Tools.addToStrArr(FunctionModule.nameArr_module, lines_Function[i][1]);
                    if (!lines_Function[i][2].Equals("0"))
                    {
                        FunctionModule.iconNameArr_module[i] = lines_Function[i][2];
                    }
                    FunctionModule.posArr_module = Sdk.Tools.addToByteArr(FunctionModule.posArr_module, Sdk.Tools.str2byte(lines_Function[i][3]));
                    FunctionModule.sortNumArr_module = Sdk.Tools.addToIntArr(FunctionModule.sortNumArr_module, Sdk.Tools.str2int(lines_Function[i][4]));
                    if (!lines_Function[i][5].Equals("0"))
                    {
                        // Conditions are split on "|" and then on ",", so "1,30|2,1005" gives two
                        // type-and-parameter pairs.
                        FunctionModule.openCondArr_module[i] = Sdk.Tools.splitStrToIntArr2(lines_Function[i][5], "|", ",", false);
                    }
                    FunctionModule.fatherNumArr_module = Sdk.Tools.addToIntArr(FunctionModule.fatherNumArr_module, Sdk.Tools.str2int(lines_Function[i][6]));
                    FunctionModule.appearWhereArr_module = Sdk.Tools.addToByteArr2(FunctionModule.appearWhereArr_module, Sdk.Tools.splitStrToByteArr(lines_Function[i][7], ",", false));
                    if (!lines_Function[i][8].Equals("0"))
                    {
                        FunctionModule.noteArr_module[i] = Sdk.Tools.splitStr(lines_Function[i][8], "|", false);
                    }
                    FunctionModule.strengthenItemArr_module = Sdk.Tools.addToIntArr(FunctionModule.strengthenItemArr_module, Sdk.Tools.str2int(lines_Function[i][9]));
                    FunctionModule.uiClassNameArr_module = Sdk.Tools.addToStrArr(FunctionModule.uiClassNameArr_module, lines_Function[i][10]);
                    FunctionModule.teachNumArr_module = Sdk.Tools.addToIntArr(FunctionModule.teachNumArr_module, Sdk.Tools.str2int(lines_Function[i][11]));
                    FunctionModule.isOpenUiDoTeachArr_module = Sdk.Tools.addToIntArr(FunctionModule.isOpenUiDoTeachArr_module, Sdk.Tools.str2int(lines_Function[i][12]));
                    FunctionModule.openTipsArr_module = Sdk.Tools.addToStrArr(FunctionModule.openTipsArr_module, lines_Function[i][13]);
                }
            }
            
            if(lines_StrengthenItem != null)
            {
                for (int i = 0; i < lines_StrengthenItem.Length; i++)
                {
                    FunctionModule.numArr_strengthenItem = Sdk.Tools.addToIntArr(FunctionModule.numArr_strengthenItem, Sdk.Tools.str2int(lines_StrengthenItem[i][0]));
                    FunctionModule.nameArr_strengthenItem = Sdk.Tools.addToStrArr(FunctionModule.nameArr_strengthenItem, lines_StrengthenItem[i][1]);
                }
            }
        }
    }

    /// <summary>
    /// Resets the parsed row arrays listed here to null.
    /// </summary>
    private static void ClearFileData()
    {
        FunctionModule.numArr_module = null;
        FunctionModule.nameArr_module = null;
        FunctionModule.iconNameArr_module = null;
        FunctionModule.posArr_module = null;
        FunctionModule.sortNumArr_module = null;
        FunctionModule.openCondArr_module = null;
        FunctionModule.fatherNumArr_module = null;
        FunctionModule.appearWhereArr_module = null;
        FunctionModule.noteArr_module = null;
    }

    /// <summary>
    /// Drops the queue and the effect in progress. Queued modules lose their new flag, so the next
    /// layout shows them without an effect.
    /// </summary>
    public static void ClearAllNewOpenFunctionModule()
    {
        FunctionModule.curNewFunctionModule = null;
        FunctionModule.curNew_FatherFunctionModule = null;
        FunctionModule.curNew_UseFunctionModule = null;
        if(null != FunctionModule.list_NewOpenFunctionModule)
        {
            for(int i = 0;i < FunctionModule.list_NewOpenFunctionModule.Count;i++)
            {
                FunctionModule.list_NewOpenFunctionModule[i].IsNewOpen = false;
            }
        }
        FunctionModule.list_NewOpenFunctionModule = null;
    }

    /// <summary>
    /// Drops the static references to built buttons and the tip popup without destroying any
    /// objects. The next ShowOpenFnTips builds a new popup.
    /// </summary>
    public static void Clear()
    {
        FunctionModule.objs_AllFunctionModule = null;
        FunctionModule.upFunctionModules = null;
        FunctionModule.downFunctionModules = null;
        FunctionModule.rightFunctionModules = null;
        dailyActivitiesFunctionModules = null;
        FunctionModule.ClearAllNewOpenFunctionModule();
        FunctionModule.pfbObj_OpenFnTips = null;
    }
}
