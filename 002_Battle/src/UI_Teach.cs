/*
 * Runs a step-by-step tutorial overlay driven by the string script in
 * Teach.curTeach_NewFunctionModule. Each frame Update calls DoTeach, which runs the tab-separated
 * command at curStep through DoScript. DoTeach keeps running the following commands in the same
 * frame until one pauses (Wait) or blocks (NextCons); NextStep only advances the shared curStep
 * counter. Drawn items are kept as TeachElement records, which Update animates (move, alpha, fill)
 * and Clear destroys. Other UI code reaches the singleton through the static CheckNextStepCond and
 * CheckClickLimit, to release blocked steps and to filter clicks against the active limit and
 * click areas.
 */
using UnityEngine;
using System.Collections.Generic;
using Sdk;

public class UI_Teach : UI, Sdk.TouchListener
{
    private const string pfbName = "UI_Teach";
    private string TAG = "UI_Teach ";

    /// <summary>
    /// Set in Awake and reset to null in DestroyUI, so OpenUI can tell whether the prefab still has
    /// to be built; every static entry point returns early while it is null.
    /// </summary>
    private static UI_Teach self;			//单例模式

    /// <summary>
    /// Enabled by CloseClickPierce and disabled by OpenClickPierce or Clear; while enabled, this
    /// layer's own collider receives clicks, which reach OnClick.
    /// </summary>
    private BoxCollider boxCollider;
    /// <summary>
    /// Debug overlay that outlines the latest click area; Clear skips it when destroying children,
    /// so it survives every reset.
    /// </summary>
    private UISprite spr_ClickAreaBg;

    private bool isDoTeaching;		//是否正在执行教学
    private bool isStartMask;
    /// <summary>
    /// Set by the Wait command. time_Pause is the length in seconds and time_PauseStart the
    /// Time.time at which it began; DoTeach compares the two each frame.
    /// </summary>
    private bool isPause;
    private float time_Pause;
    private float time_PauseStart;

    /// <summary>
    /// Null means no elements. AddTeachElement creates the list on demand, and Clear or a "Clean 0"
    /// command sets it back to null.
    /// </summary>
    private List<TeachElement> teachElements;

    /// <summary>
    /// Condition array from a NextCons command. Index 0 is the condition type and index 1 its
    /// argument; CheckNextStepCond matches against it and nulls it once met.
    /// </summary>
    private int[] cond_NextStep;
    /// <summary>
    /// While true, DoTeach returns immediately, so the script stays on the step after NextCons
    /// until CheckNextStepCond releases it.
    /// </summary>
    private bool isWaitNextStep;

    /// <summary>
    /// Array from a LimitClick command. Index 0 selects the limit kind and index 1 its target; read
    /// by CheckClickLimit and removed by RemoveLimitClick or Clear.
    /// </summary>
    private int[] clickLimit;

    /// <summary>
    /// Set to true just before Teach.StartDoTeach(0) is called when a tutorial finishes.
    /// </summary>
    public static bool isInUpdateCheckTeachStart;

    public bool IsDoTeaching
    {
        get { return this.isDoTeaching; }
    }

    /// <summary>
    /// 打开UI_Teach
    /// </summary>
    public static void OpenUI()
    {
        // Building the prefab runs Awake, which assigns self; an instance that already exists is
        // only shown again.
        if (null == self)
        {
            GameObject obj = UIManager.MakeUI("UI/Prefabs/" + pfbName, GameRoot.root_AllUI);
            obj.name = pfbName;
        }
        else
        {
            self.ShowUI();
        }
    }

    //获取UI的实例
    public static UI_Teach GetInstance()
    {
        return self;
    }

    private void Awake()
    {
        // Stores the singleton before anything else, so the static helpers work as soon as the
        // prefab has been created.
        self = this;

        TouchCenter.registerListener(this);

        boxCollider = transform.GetComponent<BoxCollider>();
        // The child "Spr_ClickAreaBg" must exist on the prefab, or Find returns null and this line
        // throws.
        spr_ClickAreaBg = transform.Find("Spr_ClickAreaBg").GetComponent<UISprite>();
        spr_ClickAreaBg.gameObject.SetActive(false);
    }

    private void Update()
    {
        // Script commands run first, so an animation flag set by MoveTo, ChangeTranslucent or
        // DrawSpr in this frame is processed in the same frame.
        DoTeach();
        if (teachElements!=null)
        {
            for (int i = 0; i < teachElements.Count; i++)
            {
                TeachElement teachElement = teachElements[i];
                // The mover picks the tex, spr or lab transform by element type; MoveObj returns
                // true once the element has reached endPos_Move, which ends the move.
                if (teachElement.isMove)
                {
                    Transform moveTargetTrans=null;
                    if (teachElement.type == 1)
                    {
                        moveTargetTrans = teachElement.tex.transform;
                    }
                    else if (teachElement.type == 2)
                    {
                        moveTargetTrans = teachElement.spr.transform;
                    }
                    else if (teachElement.type == 3)
                    {
                        moveTargetTrans = teachElement.lab.transform;
                    }

                    if (UI_CreateRole.MoveObj(moveTargetTrans, teachElement.startPos_Move, teachElement.endPos_Move, teachElement.startTime_Move, teachElement.speed_Move))
                    {
                        teachElement.isMove = false;
                    }
                }

                if (teachElement.isChangeAlpha)
                {
                    // Alpha changes by a fixed amount per frame, not per second. For example,
                    // ChangeTranslucent with end 255 and speed 51 stores 1.0 and 0.2, so a texture
                    // at alpha 0 reaches 1.0 after five frames and then stops.
                    float preValue = 0;
                    float alpha = 0;
                    if (teachElement.type == 1)
                    {
                        alpha = teachElement.tex.color.a;
                    }
                    else if (teachElement.type == 2)
                    {
                        alpha = teachElement.spr.color.a;
                    }
                    else if (teachElement.type == 3)
                    {
                        alpha = teachElement.lab.color.a;
                    }
                    else if (teachElement.type == 4)
                    {
                        alpha = teachElement.colorfulText.GetMainPanel().alpha;
                    }

                    // The sign of speed_Alpha gives the direction: a positive speed clamps at the
                    // end value from below and a negative one from above. Reaching the end value
                    // turns the animation off.
                    if (teachElement.speed_Alpha > 0)
                    {
                        preValue = alpha + teachElement.speed_Alpha;
                        if (preValue > teachElement.endValue_Alpha)
                        {
                            preValue = teachElement.endValue_Alpha;
                            teachElement.isChangeAlpha = false;
                        }
                    }
                    else if (teachElement.speed_Alpha < 0)
                    {
                        preValue = alpha + teachElement.speed_Alpha;
                        if (preValue < teachElement.endValue_Alpha)
                        {
                            preValue = teachElement.endValue_Alpha;
                            teachElement.isChangeAlpha = false;
                        }
                    }

                    // Only the alpha is replaced and RGB is kept; type 4 writes to the
                    // ColorfulText panel alpha because that element has no single widget color.
                    if (teachElement.type == 1)
                    {
                        teachElement.tex.color = new Color(teachElement.tex.color.r, teachElement.tex.color.g, teachElement.tex.color.b, preValue);
                    }
                    else if (teachElement.type == 2)
                    {
                        teachElement.spr.color = new Color(teachElement.spr.color.r, teachElement.spr.color.g, teachElement.spr.color.b, preValue);
                    }
                    else if (teachElement.type == 3)
                    {
                        teachElement.lab.color = new Color(teachElement.lab.color.r, teachElement.lab.color.g, teachElement.lab.color.b, preValue);
                    }
                    else if (teachElement.type == 4)
                    {
                        teachElement.colorfulText.GetMainPanel().alpha = preValue;
                    }
                }

                // Fill animation is time-based. With needTime_FillAmount 2 and a start of 0, the
                // fill is 0.25 after 0.5 seconds and is clamped to 1 at 2 seconds. A start of 1
                // runs the same curve downwards, and any other start value leaves the fill
                // unchanged.
                if (null != teachElement.spr)
                {
                    if (teachElement.isChangeFillAmount)
                    {
                        float changedTime = Time.time - teachElement.startTime_FillAmount;
                        if (teachElement.startFillAmount == 0)
                        {
                            teachElement.spr.fillAmount = changedTime / teachElement.needTime_FillAmount;
                            if (teachElement.spr.fillAmount >= 1)
                            {
                                teachElement.spr.fillAmount = 1;
                                teachElement.isChangeFillAmount = false;
                            }
                        }
                        else if (teachElement.startFillAmount == 1)
                        {
                            teachElement.spr.fillAmount = 1 - changedTime / teachElement.needTime_FillAmount;
                            if (teachElement.spr.fillAmount <= 0)
                            {
                                teachElement.spr.fillAmount = 0;
                                teachElement.isChangeFillAmount = false;
                            }
                        }
                    }
                }
            }
        }
        //显示FPS时显示可点击区域
        if (FPS.isShowFPS)
        {
            if (teachElements != null && teachElements.Count > 0)
            {
                // Only the most recently added element is shown. Its clickArea is x, y, width,
                // height with y growing downwards, the same space ClickArea tests against.
                TeachElement teachElement = teachElements[teachElements.Count - 1];
                if (teachElement.clickArea != null)
                {
                    float clickAreaBgWidth = teachElement.clickArea[2];
                    float clickAreaBgHeight = teachElement.clickArea[3];
                    // Turns the top-left rectangle into a centre position with y pointing up. For
                    // example, area [100, 50, 200, 100] gives x = -400 + 100 + 100 = -200 and y =
                    // 240 - 50 - 50 = 140.
                    Vector3 pos = new Vector3(-400 + teachElement.clickArea[0] + clickAreaBgWidth / 2, 240 - teachElement.clickArea[1] - clickAreaBgHeight / 2, 0);
                    spr_ClickAreaBg.transform.localPosition = pos;
                    spr_ClickAreaBg.width = (int)clickAreaBgWidth;
                    spr_ClickAreaBg.height = (int)clickAreaBgHeight;
                    spr_ClickAreaBg.gameObject.SetActive(true);
                }
                else
                {
                    spr_ClickAreaBg.gameObject.SetActive(false);
                }
            }
            else
            {
                spr_ClickAreaBg.gameObject.SetActive(false);
            }
        }
        else
        {
            spr_ClickAreaBg.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 点击教学层
    /// </summary>
    private void OnClick()
    {
        // Called for clicks on this layer's collider; type 3 asks CheckNextStepCond to test the
        // mouse against the click area named by the pending condition.
        CheckNextStepCond(new int[] { 3 }, TAG + "OnClick()");
    }

    /// <summary>
    /// 销毁UI
    /// </summary>
    public override void DestroyUI()
    {
        // Unregisters before the object is destroyed and nulls self last, so a later OpenUI builds
        // a fresh instance.
        TouchCenter.unRegisterListener(this);
        UIManager.DestroyUI(gameObject);
        TouchCenter.clearAllUnreg();
        self = null;
    }

    /// <summary>
    /// Both TouchListener callbacks only return false and do nothing else.
    /// </summary>
    public bool OnMyClick(GameObject obj)
    {
        return false;
    }

    public bool OnMyPress(GameObject obj)
    {
        return false;
    }

    public void StartTeach()
    {
        // Clear runs even when no tutorial is set, so a call without a module still wipes any
        // previous overlay and leaves isDoTeaching false.
        Clear();

        if (Teach.curTeach_NewFunctionModule == null)
        {
            return;
        }
        Print.printString(TAG + "StartTeach() 开始执行教学" + Teach.curTeach_NewFunctionModule.num);
        isDoTeaching = true;

        // The task animation stays hidden while the tutorial runs; DoTeach turns it back on when
        // the last step has been passed.
        MainUI.GetInstance().SetTaskAniActive(false);
    }

    /// <summary>
    /// Resets all tutorial state and destroys drawn content. Elements are cleared first, so items
    /// reparented under a FunctionModule are destroyed too; then each remaining child except
    /// spr_ClickAreaBg is deactivated and destroyed at once.
    /// </summary>
    public void Clear()
    {
        isDoTeaching = false;
        isStartMask = false;
        isPause = false;
        time_Pause = time_PauseStart = 0;

        if (teachElements != null)
        {
            for (int j = 0; j < teachElements.Count; j++)
            {
                teachElements[j].Clear();
            }
        }

        // Children are collected first and destroyed afterwards, because destroying them inside
        // the loop would shift the childCount indices being walked.
        List<GameObject> goToDestroyList = new List<GameObject>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject != spr_ClickAreaBg.gameObject)
            {
                child.gameObject.SetActive(false);
                goToDestroyList.Add(child.gameObject);
            }
        }
        if (goToDestroyList.Count > 0)
        {
            for (int i = 0; i < goToDestroyList.Count; i++)
            {
                // DestroyImmediate removes the children in this call, unlike the deferred Destroy
                // used by TeachElement.Clear, so new elements created in the same frame do not
                // share the hierarchy with old ones.
                DestroyImmediate(goToDestroyList[i]);
            }
        }

        // The element list is only dropped after the children have been destroyed. Elements that
        // were reparented under a FunctionModule are not children here, so they are cleared through
        // their elements before this loop.
        teachElements = null;

        cond_NextStep = null;
        isWaitNextStep = false;

        // Click pass-through and click limits return to their defaults, so a new tutorial starts
        // with no blocking collider and no restriction.
        boxCollider.enabled = false;

        clickLimit = null;
    }

    /// <summary>
    /// Called every frame. It does nothing without an active module or while waiting on NextCons,
    /// and otherwise runs script lines from curStep onward.
    /// </summary>
    private void DoTeach()
    {
        if (Teach.curTeach_NewFunctionModule == null)
        {
            return;
        }

        if (isDoTeaching)
        {
            if (isWaitNextStep)
            {
                return;
            }

            // When the Wait has elapsed, the step after the Wait is reached with NextStep and runs
            // in this same frame; until then the frame ends here.
            if (isPause)
            {
                if (Time.time - time_PauseStart > time_Pause)
                {
                    isPause = false;
                    NextStep();
                }
                else
                {
                    return;
                }
            }

            if (Teach.curTeach_NewFunctionModule != null && Teach.curTeach_NewFunctionModule.scriptArr != null)
            {
                // Because NextStep increments curStep while this loop is running, the next index
                // also matches, so consecutive non-blocking commands all run in one frame. Wait
                // and NextCons leave curStep unchanged, which stops the chain until a later frame.
                for (int i = 0; i < Teach.curTeach_NewFunctionModule.scriptArr.Length; i++)
                {
                    if (i == Teach.curTeach_NewFunctionModule.curStep)
                    {
                        string script = Teach.curTeach_NewFunctionModule.scriptArr[i];
                        if (!isStartMask)
                        {
                            if (script.Contains("/*"))			//遮罩注释开始
                            {
                                isStartMask = true;
                                NextStep();
                            }
                            else if (script.Contains("//"))		//注释
                            {
                                NextStep();
                            }
                            else
                            {
                                DoScript(script);
                            }
                        }
                        else
                        {
                            // The closing line itself is skipped too, as is every line inside the
                            // block.
                            if (script.Contains("*/"))			//遮罩注释结束
                            {
                                isStartMask = false;
                            }
                            NextStep();
                        }

                    }
                }

                //教学结束
                if (Teach.curTeach_NewFunctionModule.curStep > Teach.curTeach_NewFunctionModule.scriptArr.Length - 1)
                {
                    MainUI.GetInstance().SetTaskAniActive(true);

                    Print.printString(TAG + "教学" + Teach.curTeach_NewFunctionModule.num + "结束");
                    Clear();
                    Teach.EndTeach(Teach.curTeach_NewFunctionModule.num);
                    Teach.curTeach_NewFunctionModule = null;

                    isInUpdateCheckTeachStart = true;
                    Teach.StartDoTeach(0);
                }
            }
        }
    }

    private void DoScript(string script)
    {
        Print.printString(TAG + "DoScript() script=" + script);
        // Script lines are tab-separated. Field 1 is the command name and fields 2 onward are its
        // arguments; field 0 is not read here.
        string[] dataArr = Tools.splitStr(script, "\t");
        string temp = dataArr[1];
        // DrawTex fields: 2 id, 3 texture resource, 4 position, 5 rotation, 6 scale, 7 width and
        // height, 8 alpha from 0 to 255, 9 parent flag with module number, 10 depth. An existing
        // id reuses its texture object and only updates it.
        if ("DrawTex".Equals(temp))
        {
            int id = Tools.str2int(dataArr[2]);
            TeachElement teachElement = FindTeachElement(id);
            bool isFind = true;
            if (teachElement == null)
            {
                isFind = false;
                teachElement = new TeachElement();
                teachElement.id = id;
                teachElement.type = 1;
            }
            if (teachElement != null)
            {
                string texRes = dataArr[3];
                UITexture tex=null ;
                if (!isFind)
                {
                    GameObject newObj = NGUITools.AddChild(gameObject);
                    newObj.name = "Tex_" + id;
                    tex = newObj.AddComponent<UITexture>();
                    teachElement.tex = tex;
                    AddTeachElement(teachElement);
                }
                else
                {
                    tex = teachElement.tex;
                }
                Tools.SetUITexture(tex, texRes, true);
                float[] centerPos2D = Tools.splitStrToFloatArr(dataArr[4]);
                float[] roteAngle2D = Tools.splitStrToFloatArr(dataArr[5]);
                float[] centerScale2D = Tools.splitStrToFloatArr(dataArr[6]);
                int[] addObjModuleNumArr = Tools.splitStrToIntArr(dataArr[9]);
                // A flag of 1 moves the texture under that FunctionModule. The local transform is
                // set afterwards, so position, rotation and scale are relative to the module.
                if (addObjModuleNumArr[0] == 1)
                {
                    int num = addObjModuleNumArr[1];
                    FunctionModule funcModule = FunctionModule.GetFunctionModuleByNum(num);
                    if (null != funcModule)
                    {
                        tex.transform.parent = funcModule.transform;
                    }
                }
                tex.transform.localPosition = new Vector3(centerPos2D[0], centerPos2D[1], centerPos2D[2]);
                tex.transform.localRotation = Quaternion.Euler(new Vector3(roteAngle2D[0], roteAngle2D[1], roteAngle2D[2]));
                tex.transform.localScale = new Vector3(centerScale2D[0], centerScale2D[1], centerScale2D[2]);
                int[] sizeArr = Tools.splitStrToIntArr(dataArr[7]);
                // A size of 0 or less keeps the current width or height from SetUITexture.
                if (sizeArr[0] > 0)
                {
                    tex.width = sizeArr[0];
                }
                if (sizeArr[1] > 0)
                {
                    tex.height = sizeArr[1];
                }
                float alpha = Tools.str2float(dataArr[8]);
                // The script gives alpha from 0 to 255; 128 becomes about 0.50.
                tex.color = new Color(tex.color.r, tex.color.g, tex.color.b, alpha / 255.0f);
                tex.depth = Tools.str2int(dataArr[10]);
            }
            NextStep();
        }
        else if ("DrawSpr".Equals(temp))
        {
            int id = Tools.str2int(dataArr[2]);
            TeachElement teachElement = FindTeachElement(id);
            bool isFind = true;
            if (teachElement == null)
            {
                isFind = false;
                teachElement = new TeachElement();
                teachElement.id = id;
                teachElement.type = 2;
            }
            if (teachElement != null)
            {
                string[] resArr=Tools.splitStr(dataArr[3], "/");
                string uiAtlasName=resArr[0];
                string texResName=resArr[1];
                UIAtlas uiAtlas = (Tools.Load("UI/Atlas-GUI/" + uiAtlasName) as GameObject).GetComponent<UIAtlas>();
                UISprite spr=null;
                if (!isFind)
                {
                    GameObject newObj = NGUITools.AddChild(gameObject);
                    newObj.name = "Spr_" + id;
                    spr = newObj.AddComponent<UISprite>();
                    teachElement.spr = spr;
                    AddTeachElement(teachElement);
                }
                else
                {
                    spr = teachElement.spr;
                }
                spr.atlas = uiAtlas;
                spr.spriteName = texResName;
                // Index 0 is cast to UISprite.Type. For Filled, index 1 is the fill direction,
                // index 2 is invert (1 means true), index 3 is the fill duration in seconds and
                // index 4 the start fill; Update only animates a start of 0 or 1.
                int[] spriteTypeArr = Tools.splitStrToIntArr(dataArr[4]);
                UISprite.Type spriteType = (UISprite.Type)spriteTypeArr[0];
                spr.type = spriteType;
                if (spriteType == UISprite.Type.Advanced)
                {
                    spr.topType = UISprite.AdvancedType.Tiled;
                    spr.bottomType = UISprite.AdvancedType.Tiled;
                    spr.leftType = UISprite.AdvancedType.Tiled;
                    spr.rightType = UISprite.AdvancedType.Tiled;
                    spr.centerType = UISprite.AdvancedType.Tiled;
                }
                else if (spriteType == UISprite.Type.Filled)
                {
                    spr.fillDirection = (UISprite.FillDirection)spriteTypeArr[1];
                    spr.invert=spriteTypeArr[2]==1? true:false;
                    if (spriteTypeArr[3] > 0)
                    {
                        spr.fillAmount = spriteTypeArr[4];
                        teachElement.startFillAmount = spr.fillAmount;
                        teachElement.needTime_FillAmount = spriteTypeArr[3];
                        teachElement.isChangeFillAmount = true;
                        teachElement.startTime_FillAmount = Time.time;
                    }
                }
                // MakePixelPerfect runs before the explicit size is applied, so a positive size
                // from the script overrides the native sprite size.
                spr.MakePixelPerfect();
                float[] centerPos2D = Tools.splitStrToFloatArr(dataArr[5]);
                float[] roteAngle2D = Tools.splitStrToFloatArr(dataArr[6]);
                float[] centerScale2D = Tools.splitStrToFloatArr(dataArr[7]);
                int[] addObjModuleNumArr = Tools.splitStrToIntArr(dataArr[10]);
                if (addObjModuleNumArr[0] == 1)
                {
                    int num = addObjModuleNumArr[1];
                    FunctionModule funcModule = FunctionModule.GetFunctionModuleByNum(num);
                    if (null != funcModule)
                    {
                        spr.transform.parent = funcModule.transform;
                    }
                }
                spr.transform.localPosition = new Vector3(centerPos2D[0], centerPos2D[1], centerPos2D[2]);
                spr.transform.localRotation = Quaternion.Euler(new Vector3(roteAngle2D[0], roteAngle2D[1], roteAngle2D[2]));
                spr.transform.localScale = new Vector3(centerScale2D[0], centerScale2D[1], centerScale2D[2]);
                int[] sizeArr = Tools.splitStrToIntArr(dataArr[8]);
                if (sizeArr[0] > 0)
                {
                    spr.width = sizeArr[0];
                }
                if (sizeArr[1] > 0)
                {
                    spr.height = sizeArr[1];
                }
                float alpha = Tools.str2float(dataArr[9]);
                spr.color = new Color(spr.color.r, spr.color.g, spr.color.b, alpha / 255.0f);
                spr.depth = Tools.str2int(dataArr[11]);
            }
            NextStep();
        }
        else if ("Wait".Equals(temp))
        {
            time_Pause = Tools.str2float(dataArr[2]);
            time_PauseStart = Time.time;
            isPause = true;
        }
        else if ("MoveTo".Equals(temp))
        {
            // MoveTo fields: 2 id, 3 end position, 4 speed. The start is the element's current
            // local position, and the movement itself runs in Update.
            int id = Tools.str2int(dataArr[2]);
            TeachElement teachElement = FindTeachElement(id);
            if (teachElement != null)
            {
                if (teachElement.type == 1)
                {
                    teachElement.startPos_Move = teachElement.tex.transform.localPosition;
                }
                else if (teachElement.type == 2)
                {
                    teachElement.startPos_Move = teachElement.spr.transform.localPosition;
                }
                else if (teachElement.type == 3)
                {
                    teachElement.startPos_Move = teachElement.lab.transform.localPosition;
                }
                float[] endPos = Tools.splitStrToFloatArr(dataArr[3]);
                teachElement.endPos_Move = new Vector3(endPos[0], endPos[1], endPos[2]);
                teachElement.speed_Move = Tools.str2float(dataArr[4]);
                teachElement.startTime_Move = Time.time;
                teachElement.isMove = true;
            }
            NextStep();
        }
        else if ("ChangeTranslucent".Equals(temp))
        {
            // ChangeTranslucent fields: 2 id, 3 target alpha, 4 change per frame, both from 0 to
            // 255. A negative change fades out; Update does the stepping.
            int id = Tools.str2int(dataArr[2]);
            TeachElement teachElement = FindTeachElement(id);
            if (teachElement != null)
            {
                teachElement.endValue_Alpha =Tools.str2float(dataArr[3])/255.0f;
                teachElement.speed_Alpha = Tools.str2float(dataArr[4])/ 255.0f;
                teachElement.isChangeAlpha = true;
            }
            NextStep();
        }
        else if ("Clean".Equals(temp))
        {
            // Field 2 lists ids; 0 clears every element and drops the list, and any other id
            // clears and removes just that element. Unknown ids are ignored.
            int[] idArr = Tools.splitStrToIntArr(dataArr[2]);
            if (idArr != null)
            {
                for (int i = 0; i < idArr.Length; i++)
                {
                    int id = idArr[i];
                    if (id == 0)
                    {
                        //清空整个层
                        if (teachElements != null)
                        {
                            for (int j = 0; j < teachElements.Count; j++)
                            {
                                teachElements[j].Clear();
                            }
                            teachElements = null;
                        }
                    }
                    else
                    {
                        //清空指定单个
                        TeachElement teachElement = FindTeachElement(id);
                        if (teachElement != null)
                        {
                            teachElement.Clear();
                            teachElements.Remove(teachElement);
                            teachElement = null;
                        }
                    }
                }
            }
            NextStep();
        }
        else if ("DrawTxt".Equals(temp))
        {
            int id = Tools.str2int(dataArr[2]);
            TeachElement teachElement = FindTeachElement(id);
            bool isFind = true;
            if (teachElement == null)
            {
                isFind = false;
                teachElement = new TeachElement();
                teachElement.id = id;
                teachElement.type = 4;
            }
            if (teachElement != null)
            {
                float[] posAndWidthAndHeight = Tools.splitStrToFloatArr(dataArr[3]);
                int textSize = Tools.str2int(dataArr[4]);
                byte alphabyte = Tools.str2byte(dataArr[7]);
                if (!isFind)
                {
                    AddTeachElement(teachElement);
                }
                else
                {
                    teachElement.Clear();
                }
                ColorfulText colorfulText = new ColorfulText(gameObject, (int)posAndWidthAndHeight[2], (int)posAndWidthAndHeight[3], posAndWidthAndHeight[0], posAndWidthAndHeight[1], alphabyte, 0);
                colorfulText.addText(dataArr[6], "|", textSize);
                colorfulText.CreateContentObj();
                teachElement.colorfulText = colorfulText;
                float alpha = Tools.str2float(dataArr[5]);
                colorfulText.GetMainPanel().alpha = alpha;
            }
            NextStep();
        }
        else if ("DrawLabel".Equals(temp))
        {
            int id = Tools.str2int(dataArr[2]);
            TeachElement teachElement = FindTeachElement(id);
            bool isFind = true;
            if (teachElement == null)
            {
                isFind = false;
                teachElement = new TeachElement();
                teachElement.id = id;
                teachElement.type = 3;
            }
            if (teachElement != null)
            {
                float[] posAndWidthAndHeight = Tools.splitStrToFloatArr(dataArr[3]);
                int textSize = Tools.str2int(dataArr[4]);
                float alpha = Tools.str2float(dataArr[5]);
                byte alphabyte = Tools.str2byte(dataArr[7]);

                UILabel lab = null;
                if (!isFind)
                {
                    GameObject newObj = NGUITools.AddChild(gameObject);
                    newObj.name = "Lab_" + id;
                    lab = newObj.AddComponent<UILabel>();
                    teachElement.lab = lab;
                    AddTeachElement(teachElement);
                }
                else
                {
                    lab = teachElement.lab;
                }
                // Field 7 picks the pivot: 0 left, 2 center, 1 right; any other value keeps the
                // label's current pivot.
                if (alphabyte == 0)
                {
                    lab.pivot=UIWidget.Pivot.Left;
                }
                else if (alphabyte == 2)
                {
                    lab.pivot = UIWidget.Pivot.Center;
                }
                else if (alphabyte == 1)
                {
                    lab.pivot = UIWidget.Pivot.Right;
                }
                lab.transform.localPosition = new Vector3(posAndWidthAndHeight[0], posAndWidthAndHeight[1], 0);
                lab.width = (int)posAndWidthAndHeight[2];
                lab.height = (int)posAndWidthAndHeight[3];
                lab.transform.localScale = new Vector3(textSize / 20, textSize / 20, 1);
                lab.color = new Color(lab.color.r, lab.color.g, lab.color.b, alpha / 255.0f);
                lab.text = dataArr[6];
                //需要描边或加阴影
                string[] effectArr = Tools.splitStr(dataArr[8], ",");
                if ("Outline".Equals(effectArr[0]) || "Shadow".Equals(effectArr[0]))
                {
                    if ("Outline".Equals(effectArr[0]))
                    {
                        lab.effectStyle = UILabel.Effect.Outline;
                    }
                    else if ("Shadow".Equals(effectArr[0]))
                    {
                        lab.effectStyle = UILabel.Effect.Shadow;
                    }
                    lab.effectDistance = new Vector2(1, 1);	//描边的偏移量
                    float r = Tools.str2float(effectArr[1]);
                    float g = Tools.str2float(effectArr[2]);
                    float b = Tools.str2float(effectArr[3]);
                    lab.effectColor = new Color(r, g,b);
                }
            }
            NextStep();
        }
        else if ("Draw3D".Equals(temp))
        {
            int id = Tools.str2int(dataArr[2]);
            TeachElement teachElement = FindTeachElement(id);
            bool isFind = true;
            if (teachElement == null)
            {
                isFind = false;
                teachElement = new TeachElement();
                teachElement.id = id;
                teachElement.type = 7;
            }
            if (teachElement != null)
            {
                if (!isFind) {
                    AddTeachElement(teachElement);
                }
                else
                {
                    teachElement.Clear();
                }

                GameObject obj3D = Tools.makeInstance(dataArr[3], transform, Vector3.zero);
                obj3D.name = "Obj_" + id;
                teachElement.obj = obj3D;

                int[] addObjModuleNumArr = Tools.splitStrToIntArr(dataArr[7]);
                if (addObjModuleNumArr[0] == 1)
                {
                    int num = addObjModuleNumArr[1];
                    FunctionModule funcModule = FunctionModule.GetFunctionModuleByNum(num);
                    if (null != funcModule)
                    {
                        // Reparenting happens before the local transform is set, so the values in
                        // fields 4 to 6 are relative to the FunctionModule when one is found.
                        obj3D.transform.parent = funcModule.transform;
                    }
                }

                float[] centerPos2D = Tools.splitStrToFloatArr(dataArr[4]);
                float[] roteAngle2D = Tools.splitStrToFloatArr(dataArr[5]);
                float[] centerScale2D = Tools.splitStrToFloatArr(dataArr[6]);
                obj3D.transform.localPosition = new Vector3(centerPos2D[0], centerPos2D[1], centerPos2D[2]);
                obj3D.transform.localRotation = Quaternion.Euler(new Vector3(roteAngle2D[0], roteAngle2D[1], roteAngle2D[2]));
                obj3D.transform.localScale = new Vector3(centerScale2D[0], centerScale2D[1], centerScale2D[2]);

                int layRange = Tools.str2int(dataArr[8]);
                Tools.setLayerRecursively(obj3D, layRange);
            }
            NextStep();
        }
        else if ("CreatClickArea".Equals(temp))
        {
            int id = Tools.str2int(dataArr[2]);
            TeachElement teachElement = FindTeachElement(id);
            if (teachElement == null)
            {
                teachElement = new TeachElement();
                teachElement.id = id;
                teachElement.type = 6;
            }
            teachElement.clickArea = Tools.splitStrToFloatArr(dataArr[3]);
            AddTeachElement(teachElement);

            NextStep();
        }
        else if ("NextCons".Equals(temp))
        {
            cond_NextStep = Tools.splitStrToIntArr(dataArr[2]);
            isWaitNextStep = true;
        }
        else if ("CloseClickPierce".Equals(temp))
        {
            boxCollider.enabled = true;

            NextStep();
        }
        else if ("OpenClickPierce".Equals(temp))
        {
            boxCollider.enabled = false;

            NextStep();
        }
        else if ("LimitClick".Equals(temp))
        {
            clickLimit = Tools.splitStrToIntArr(dataArr[2]);

            NextStep();
        }
        else if ("RemoveLimitClick".Equals(temp))
        {
            clickLimit = null;

            NextStep();
        }
    }

    /// <summary>
    /// Only changes the shared counter; DoTeach either picks up the new index later in the same
    /// loop or in the next frame.
    /// </summary>
    private void NextStep()
    {
        Teach.curTeach_NewFunctionModule.curStep++;
    }

    /// <summary>
    /// 检查是否满足条件执行下一步
    /// </summary>
    /// <returns>false不满足true满足</returns>
    public static bool CheckNextStepCond(int[] opDataArr,string from)
    {
        // Returns false when no NextCons condition is pending, so callers can report every action
        // and only the awaited one counts.
        if (null == self || self.cond_NextStep == null)
        {
            return false;
        }

        Print.printString(self.TAG + "CheckNextStepCond() from=" + from);
        int type = self.cond_NextStep[0];
        // The incoming opDataArr[0] must equal the pending type. Type 1 also needs opDataArr[1] to
        // equal the stored argument; for example, pending [1, 5] is met by [1, 5] but not by [1,
        // 4].
        if (type == 1 && type == opDataArr[0])
        {
            if (opDataArr[1] == self.cond_NextStep[1])
            {
                self.NextStep();
                self.isWaitNextStep = false;
                self.cond_NextStep = null;
                UIPanelDepthAdd(self.TAG);
                return true;
            }
        }
        else if (type == 2 && type == opDataArr[0])
        {

        }
        else if (type == 3 && type == opDataArr[0])
        {
            // For type 3 the stored argument is a click area element id, and the live mouse
            // position decides; opDataArr only needs to be [3].
            int id = self.cond_NextStep[1];
            if (self.ClickArea(id))
            {
                self.NextStep();
                self.isWaitNextStep = false;
                self.cond_NextStep = null;
                // After a met condition the overlay is pushed above every other panel, so the
                // drawn guidance stays on top of UI opened by the action.
                UIPanelDepthAdd(self.TAG);
                return true;
            }
        }
        else if (type == 4 && type == opDataArr[0])
        {

        }
        else if (type == 5 && type == opDataArr[0])
        {

        }
        else if (type == 6 && type == opDataArr[0])
        {

        }
        else if (type == 7 && type == opDataArr[0])
        {
            // Type 7 is met by any call of that type and, unlike types 1 and 3, does not raise the
            // panel depth.
            self.NextStep();
            self.isWaitNextStep = false;
            self.cond_NextStep = null;
            return true;
        }
        return false;
    }

    /// <summary>
    /// 检查点击限定，返回点击限定文字描述
    /// </summary>
    /// <returns></returns>
    public static string CheckClickLimit(string from, GameObject obj = null)
    {
        // A null result means the click may go ahead; with no instance or no active limit every
        // click is allowed.
        if (null == self || self.clickLimit == null)
        {
            return null;
        }
        Print.printString(self.TAG + "CheckClickLimit() from=" + from);
        int type = self.clickLimit[0];
        if (type == 1)
        {
            FunctionModule funcModule = FunctionModule.GetFunctionModuleByNum(self.clickLimit[1]);
            // Type 1 allows only clicks whose object is the named FunctionModule's own GameObject.
            if (null != funcModule && funcModule.gameObject == obj)
            {
                return null;
            }
        }
        else if (type == 2)
        {
            int id = self.clickLimit[1];
            // Type 2 allows clicks inside the click area and also tries to release a pending type
            // 3 NextCons in the same call.
            if(self.ClickArea(id))
            {
                CheckNextStepCond(new int[] { 3 }, from);
                return null;
            }
        }
        // Any other click, or a limit type other than 1 or 2, returns this message so the caller
        // can block the click and show it.
        return "请按照教学引导操作!!!";
    }

    /// <summary>
    /// Tests the current mouse position against a type 6 element. The position is scaled back by
    /// the game screen scale factors and y is flipped with 480 - y, so it uses the same top-left
    /// space as clickArea. For example, a scaled point (150, 380) becomes (150, 100), which lies
    /// inside [100, 50, 200, 100].
    /// </summary>
    private bool ClickArea(int id)
    {
        TeachElement teachElement = self.FindTeachElement(id);
        if (teachElement != null && teachElement.type == 6 && teachElement.clickArea != null)
        {
            Vector3 mousePos = Input.mousePosition;
            mousePos.x = mousePos.x / Tools._GameScreenWidthScale;
            mousePos.y = mousePos.y / Tools._GameScreenHeightScale;
            Print.printString(TAG + "mousePos.x=" + mousePos.x + ",y=" + mousePos.y);
            mousePos.y = 480 - mousePos.y;
            Rect rect = new Rect(teachElement.clickArea[0], teachElement.clickArea[1], teachElement.clickArea[2], teachElement.clickArea[3]);
            Print.printString(TAG + "rect.x=" + rect.x + ",y=" + rect.y + ",w=" + rect.width + ",h=" + rect.height + ",isIn=" + rect.Contains(mousePos));
            if (rect.Contains(mousePos))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 让所有UI突显出来
    /// </summary>
    public static void UIPanelDepthAdd(string from)
    {
        if (null == self)
        {
            return;
        }

        Print.printString(self.TAG + "UIPanelDepthAdd() from=" + from);
        // The depth goes one above the highest panel UIManager reports for this object, so the
        // overlay draws over all of them.
        int maxDepth = UIManager.GetUIPanelMaxDepth(self.gameObject);
        Print.printString(self.TAG + "maxDepth=" + maxDepth);
        self.gameObject.GetComponent<UIPanel>().depth = maxDepth + 1;

        Print.printString(self.TAG + "posZ=" + UIManager.posZ);
        // UIManager.posZ is a shared counter; each call moves it by changeValue and puts this
        // layer at the new z, so every further call shifts it again.
        UIManager.posZ = UIManager.posZ - UIManager.changeValue;
        self.gameObject.transform.localPosition = new Vector3(0, 0, UIManager.posZ);
    }

    private void AddTeachElement(TeachElement teachElement)
    {
        // The list is created on the first add, which keeps null as the empty state that Clear and
        // Clean set.
        if (teachElements == null)
        {
            teachElements = new List<TeachElement>();
        }
        teachElements.Add(teachElement);
    }

    private TeachElement FindTeachElement(int id)
    {
        if (teachElements == null)
        {
            return null;
        }
        // Linear search returning the first element with this id, or null when there are none.
        for (int i = 0; i < teachElements.Count; i++)
        {
            if (teachElements[i].id == id)
            {
                return teachElements[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 教学元素
    /// </summary>
    private class TeachElement
    {
        //因为教学需要，子元素可删除，需要记录子元素信息，并且子元素父类顺序不能变(否则教学时NGUI层的显示有问题，但显示的位置永远是自身层的前端，无论父类如何改变)
        public int id;
        /// <summary>
        /// The type decides which reference Update animates and which commands apply: MoveTo
        /// handles 1 to 3, alpha handles 1 to 4, and ClickArea accepts only 6.
        /// </summary>
        public int type;                //类型  1贴图2UISprite3label4文字5偏移6可点击区域7obj
        public UITexture tex;
        public UISprite spr;
        public UILabel lab;
        public ColorfulText colorfulText;
        public UIImageButton iBtn;
        public float[] clickArea;
        public GameObject obj;

        /// <summary>
        /// Move state written by MoveTo and used by Update through UI_CreateRole.MoveObj until it
        /// reports arrival.
        /// </summary>
        public bool isMove;
        public Vector3 startPos_Move;
        public Vector3 endPos_Move;
        public float startTime_Move;
        public float speed_Move;

        /// <summary>
        /// Alpha fade target and per-frame step, both from 0 to 1 after the division by 255 in
        /// ChangeTranslucent.
        /// </summary>
        public bool isChangeAlpha;
        public float endValue_Alpha;
        public float speed_Alpha;

        /// <summary>
        /// Fill animation state set by DrawSpr for Filled sprites: duration in seconds, start time
        /// and the start fill that chooses the direction.
        /// </summary>
        public bool isChangeFillAmount;
        public float needTime_FillAmount;
        public float startTime_FillAmount;
        public float startFillAmount;

        /// <summary>
        /// Destroys whatever this element owns, wherever it is now parented, and stops all
        /// animations. id and type are kept, so DrawTxt and Draw3D can refill the same record;
        /// Destroy is deferred until the end of the frame.
        /// </summary>
        public void Clear()
        {
            if (null != tex)
            {
                UnityEngine.Object.Destroy(tex.gameObject);
                tex = null;
            }
            if (null != spr)
            {
                UnityEngine.Object.Destroy(spr.gameObject);
                spr = null;
            }
            if (null != lab)
            {
                UnityEngine.Object.Destroy(lab.gameObject);
                lab = null;
            }
            if(colorfulText != null)
            {
                colorfulText.Clear();
                colorfulText = null;
            }
            if (null != iBtn)
            {
                UnityEngine.Object.Destroy(iBtn.gameObject);
                iBtn = null;
            }
            if (null != obj)
            {
                UnityEngine.Object.Destroy(obj);
                obj = null;
            }
            clickArea = null;
            isMove = isChangeAlpha = isChangeFillAmount = false;
        }
    }
}
