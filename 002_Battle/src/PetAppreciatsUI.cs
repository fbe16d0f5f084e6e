/*
 * Shows the pet appreciation-card collection. A popup filter picks a group of cards, the grid
 * lists them four to a row, and selecting a cell fills the main panel with the pet's model, stars,
 * element attributes and detail texts. OnSelectionChange builds the sorted array and
 * UpdateAppereciateList rebuilds the grid and selects the first cell. UpdateMainInfo and
 * UpdateApprListCell paint from the player's registered set, met set and bag. Registering a card
 * sends action 758, and callBack then updates the bag, the registered set and the selected cell
 * from the curSelect, curSelectObj and curSelectGoods fields set before sending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sdk;

/// <summary>
/// The single live instance is kept in self. OnEnable and OnDisable add it to and remove it from
/// TouchCenter, and SendUseAppreciationCard passes it as the listener for the card-use reply.
/// </summary>
public class PetAppreciatsUI : UI, NetListener, NetListenerEx, TouchListener
{
    public enum State_PetAppreciates : byte 
    {
        _state_main		 = 0,		// 主界面状态
        _state_details	 = 1,		// 细节状态（人物模型和形象细节详情切换状态）
    }

    /// <summary>
    /// Degrees added to the model's Y rotation on each OnGUI call while a rotate button is held;
    /// OnMyPress chooses the sign.
    /// </summary>
    const int _rotateAngle = 2;							// 转动角度
    /// <summary>
    /// Assigned only in Awake and cleared in DestroyUI; OpenUI reuses the panel while this is not
    /// null.
    /// </summary>
    static PetAppreciatsUI self;
    /// <summary>
    /// Last array shown in the grid, rebuilt by OnSelectionChange with the cards held in the bag
    /// moved ahead of the rest.
    /// </summary>
    PetAppreciate[] tempApprs;
    UIRole _MgrDolls;
    int _doll = -1;
    public string _usedTexture;
    public string _unusedTexture;
    public string _unMeetTexture;
    public UIButton _leftRotateButton;
    public UIButton _rightRotateButton;
    GameObject _objPetAppreciates;				// 左右两个按钮的父节点
    public GameObject panelDetailsObj;
    public GameObject scrollBarObj;
    public GameObject turnLeftBtn;
    public GameObject turnRightBtn;
    public GameObject operateBtn;
    public GameObject haveUsedObj;
    UIRole uiRole;
    /// <summary>
    /// Set to _state_main in Awake; the visible mode otherwise follows which turn button and
    /// whether panelDetailsObj are active.
    /// </summary>
    State_PetAppreciates _state;
    private GameObject pfbSelectAnim;
    private GameObject selectAnim;
    UISprite selectAnimSp;

    GameObject talentSkillDescTitle;
    UILabel talentSkillDescLabel;						// 详情页面资质描述
    Transform getMethodDescTitleTr;
    UILabel getMethodDescLabel;							// 详情页面获取方式描述
    Transform addAttrDescTitleTr;
    UILabel addAttrDescLabel;							// 详情页面带来属性描述

    GameObject pfbGridLineObj;
    public GameObject apprtListPanelObj;
    GameObject apprtGridObj;
    UIGrid apprtGrid;
    UIScrollView apprScrollView;
    public GameObject popupListObj;
    string[] optionNames;
    public GameObject labelTotalObj;
    public GameObject labelCountObj;
    public GameObject elementAttrObj0;
    public GameObject elementAttrObj1;
    public GameObject petStarLevelObj;
    public GameObject nameAndEthnicLabelObj;
    /// <summary>
    /// Card, cell and bag item of the current selection. The card-use reply reads all three, so
    /// they must still describe the card that was sent.
    /// </summary>
    PetAppreciate curSelect;
    Shader normalShader;
    Shader grayShader;
    /// <summary>
    /// Name of the last clicked cell; a second click on the same cell is ignored, so the model is
    /// not rebuilt.
    /// </summary>
    string lastClickName;
    string lastClickObjName;
    UIPopupList popupList;
    /// <summary>
    /// Previous popup value, so OnSelectionChange does nothing when the same option is picked
    /// again.
    /// </summary>
    string _lastSelectOption;
    string selectName;
    Goods curSelectGoods;
    GameObject curSelectObj;
    /// <summary>
    /// Flipped by each press on a rotate button; while it is true, OnGUI keeps turning the model by
    /// _angle.
    /// </summary>
    bool isLongTouchBegin = false;
    int _angle = 0;

    /// <summary>
    /// Moves the selection highlight onto a cell and aligns it with the cell's "Texture-Pet" child,
    /// creating it from pfbSelectAnim on first use. If the earlier highlight was destroyed together
    /// with its row, Unity's null check treats it as null and a new one is made. A null parent does
    /// nothing, and the creation branch shows the highlight whatever isShow says.
    /// </summary>
    void SetSelectParent(GameObject parent, bool isShow)
    {
        if (parent != null)
        {
            if (selectAnim != null)
            {
                selectAnim.SetActive(isShow);
                selectAnim.transform.parent = parent.transform;
                selectAnim.transform.localPosition = Tools.findObjInChild(parent, "Texture-Pet").transform.localPosition;
                selectAnim.transform.localScale = Vector3.one;
                selectAnim.transform.localRotation = Quaternion.identity;
                if (selectAnimSp == null)
                {
                    selectAnimSp = selectAnim.GetComponent<UISprite>();
                }
                Vector4 vector = selectAnimSp.drawingDimensions;
                vector.Set(selectAnimSp.drawingDimensions.x, selectAnimSp.drawingDimensions.y, 80, 80);
            }
            else
            {
                selectAnim = NGUITools.AddChild(parent, pfbSelectAnim);
                if (selectAnimSp == null)
                {
                    selectAnimSp = selectAnim.GetComponent<UISprite>();
                }
                Vector4 vector = selectAnimSp.drawingDimensions;
                vector.Set(selectAnimSp.drawingDimensions.x, selectAnimSp.drawingDimensions.y, 80, 80);
                selectAnim.transform.localPosition = Tools.findObjInChild(parent, "Texture-Pet").transform.localPosition;
                
                selectAnim.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Caches the templates, grid, scroll view, role and popup components, and fills the popup
    /// options. The grid itself is filled by UpdateAppereciateList, which is called from
    /// OnSelectionChange.
    /// </summary>
    void Awake()
    {
        self = this;
        if (pfbGridLineObj == null)
        {
            // The row and highlight templates live under "Child-Pfb" and are copied for each row
            // and for the highlight.
            GameObject childPfbObj = Tools.findObjInChild(gameObject, "Child-Pfb");
            if (childPfbObj != null)
            {
                pfbGridLineObj = Tools.findObjInChild(childPfbObj, "Grid-Line-");
                pfbSelectAnim = Tools.findObjInChild(childPfbObj, "Sprite-Anim");
            }
        }

        apprtGridObj = Tools.findObjInChild(apprtListPanelObj, "UIGrid-Pet");
        apprtGrid = apprtGridObj.GetComponent<UIGrid>();
        apprScrollView = apprtListPanelObj.GetComponent<UIScrollView>();
        uiRole = transform.FindChild("UI-Role").GetComponent<UIRole>();
        popupList = popupListObj.GetComponent<UIPopupList>();
        UpdatePopupOptions();
        _state = State_PetAppreciates._state_main;
        // The gray shader marks cards that are in the bag but have been neither met nor registered
        // (see UpdateApprListCell).
        normalShader = Shader.Find("Unlit/Transparent Colored");
        grayShader = Shader.Find("Unlit/Transparent Gray");
    }

    // Use this for initialization
    void Start()
    {
        // Starts in the model view, so only the button that switches to the detail panel is shown.
        if (turnRightBtn) turnRightBtn.SetActive(true);
        if (turnLeftBtn) turnLeftBtn.SetActive(false);
    }

    void OnEnable()
    {
        // Paired with OnDisable, so a hidden panel gets no touch callbacks.
        TouchCenter.registerListener(this);
    }

    void OnDisable()
    {
        TouchCenter.unRegisterListener(this);
    }

    //销毁UI
    public override void DestroyUI()
    {
        base.DestroyUI();
        // Clearing the static reference makes the next OpenUI build a new panel from the prefab.
        self = null;
    }

    //打开UI
    static public UI OpenUI(int id, UI preUI = null, System.Object objEx = null)
    {
        // An existing instance is reactivated rather than rebuilt, which keeps its grid and its
        // selection.
        if (self != null)
        {
            self.gameObject.SetActive(true);
        }
        else
        {
            GameObject obj = UIManager.MakeUI("UI/Prefabs/Panel-PetApprecites", GameRoot.root_AllUI);
            obj.name = "Panel-PetApprecites";
        }
        // self is assigned only in Awake, so in the create branch it holds whatever instance Awake
        // registered last.
        UIManager.UISet(id, self, preUI);
        return self;
    }
    /// <summary>
    /// Loads a model into uiRole, scales it by scaleRate and turns it 195 degrees about Y, then
    /// attaches first-stage widget models to named child objects. It ends with the model and shadow
    /// hidden; UpdateMainInfo shows them again according to the active view. The unknown-card path
    /// passes -1 with a scale of 150.
    /// </summary>
    void InitPetModel(int petNum, string rolePath, float scaleRate)
    {
        GameObject roleGo = uiRole.SetUIRole(rolePath, new Vector3(-195, -60, 0), true, 100, 150);
        // 拖拽区左侧坐标设值为-189，用于把模型向右偏移6个像素
        uiRole.SetTouchZone(-189, 18, 140, 200);
        uiRole.SetRoleAnimation(Pet.GetPetActionOnUI(petNum));
        if (null != roleGo)
        {
            roleGo.transform.localScale = new Vector3(scaleRate, scaleRate, scaleRate);
            roleGo.transform.localRotation = Quaternion.Euler(0, 180 + 15, 0);
            // 处理在3D场景中显示部件
            if (null != roleGo)
            {
                // wNum and wNames are read in pairs by position, so wNames needs at least as many
                // entries as wNum; an empty name or path skips that widget.
                int[] wNum = Pet.GetWidgetNumByPetNum(petNum);
                string[] wNames = Pet.GetWidgetNameByPetNum(petNum);
                for (int i = 0; null != wNames && null != wNum && i < wNum.Length; i++)
                {
                    string path = Widget.GetWidgetPath(wNum[i], WidgetStage.FirstStage);
                    if (null != wNames[i] && !wNames[i].Equals(string.Empty))
                    {
                        GameObject obj = Tools.findObjInChildAll(roleGo, wNames[i]);
                        if (null != obj && null != path && !path.Equals(string.Empty))
                        {
                            GameObject goWidget = Tools.makeInstance(path);
                            if (null != goWidget)
                            {
                                goWidget.transform.parent = obj.transform;
                                goWidget.transform.localScale = Vector3.one;
                                goWidget.transform.localRotation = Quaternion.Euler(0, 0, 0);
                                goWidget.transform.localPosition = Vector3.zero;
                                Tools.setLayerRecursively(goWidget, 22);
                            }
                        }
                    }
                }
            }
        }
        if (uiRole)
        {
            uiRole.Show(false);
            uiRole.ShowShadow(false);
        }
    }

    /// <summary>
    /// Handles taps on grid cells, the two view-switch buttons, close and the register button, and
    /// returns true when the tap is consumed.
    /// </summary>
    public bool OnMyClick(GameObject obj)
    {
        // Every tap is refused while a request is in flight, which keeps curSelect and
        // curSelectGoods unchanged until callBack runs.
        if( GameData.httpSender.NetNeedWaitResult() )
        {
            return false;
        }

        if (obj.name.StartsWith("Child-Item--"))
        {
            // A repeat tap on the selected cell returns early, so the model is not reloaded.
            if (lastClickName != null)
            {
                if (obj.name.Equals(lastClickName))
                {
                    return true;
                }
                else
                {
                    lastClickName = obj.name;
                }
            }
            else
            {
                lastClickName = obj.name;
            }
            int petnum = Tools.str2int(obj.name.Replace("Child-Item--", string.Empty));
            UpdateMainInfo(obj);
            SetSelectParent(obj, true);
            return true;
        }
        else if (obj.Equals(turnLeftBtn))
        {
            turnRightBtn.SetActive(true);
            turnLeftBtn.SetActive(false);
            uiRole.Show(true);
            uiRole.ShowShadow(true);

            uiRole.SetRoleAnimation(Pet.GetPetActionOnUI(curSelect.AppreciatePetNum));
            panelDetailsObj.SetActive(false);
            if (null != _leftRotateButton)
            {
                _leftRotateButton.gameObject.SetActive(true);
            }
            if (null != _rightRotateButton)
            {
                _rightRotateButton.gameObject.SetActive(true);
            }
            return true;
        }
        else if (obj.Equals(turnRightBtn))
        {
            turnRightBtn.SetActive(false);
            turnLeftBtn.SetActive(true);
            if (null != _leftRotateButton)
            {
                _leftRotateButton.gameObject.SetActive(false);
            }
            if (null != _rightRotateButton)
            {
                _rightRotateButton.gameObject.SetActive(false);
            }
            uiRole.Show(false);
            uiRole.ShowShadow(false);
            panelDetailsObj.SetActive(true);
            return true;
        }
        else if (obj.name.StartsWith("Btn-Close"))
        {
            DestroyUI();
            return true;
        }
        else if (obj.name.StartsWith("Button-Operate"))
        {
            // Registered cards are skipped; otherwise the bag is searched for a card with the same
            // AppreciateNum, and its goods id is sent.
            if (curSelect != null && !GameData.mainRole.PetAppreciateUses.Contains(curSelect))
            {
                // 找到该图鉴卡
                curSelectGoods = GetAppreciateCardIdBag(curSelect.AppreciateNum);
                if (curSelectGoods != null)
                {
                    SendUseAppreciationCard(curSelectGoods.Id);
                }
                else
                {
                    UI_Alert.ShowAlert("图鉴卡不存在", 1f);
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each accepted call flips isLongTouchBegin and sets the direction: right gives -2 degrees,
    /// left gives +2. Two calls therefore start and then stop the turning.
    /// </summary>
    public bool OnMyPress(GameObject gobj)
    { 
        if( GameData.httpSender.NetNeedWaitResult() )
        {
            return false;
        }

        if (gobj.name.StartsWith("Button-RightRotate"))
        {
            _angle = -_rotateAngle;
            if (!isLongTouchBegin)
            {
                isLongTouchBegin = true;
            }
            else
            {
                isLongTouchBegin = false;
            }
            return true;
        }
        else if (gobj.name.StartsWith("Button-LeftRotate"))
        {
            if (!isLongTouchBegin)
            {
                isLongTouchBegin = true;
            }
            else
            {
                isLongTouchBegin = false;
            }
            _angle = _rotateAngle;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Turns the model while the flag is set. Because the rotation is multiplied on the right, it
    /// turns about the model's own up axis. Unity can call OnGUI more than once per frame, so the
    /// turning speed follows the number of GUI events.
    /// </summary>
    void OnGUI()
    {
        if (isLongTouchBegin)
        {
            Quaternion rotateQua = Quaternion.AngleAxis(_angle, Vector3.up);
            uiRole.GetRole().transform.localRotation = uiRole.GetRole().transform.localRotation * rotateQua;
        }
    }

    /// <summary>
    /// 刷新下拉列表的选项
    /// </summary>
    void UpdatePopupOptions()
    {
        if (popupListObj != null)
        {
            optionNames = Pet.GetEthnicNames();
            popupList.items.Add("全部");
            if (optionNames != null)
            {
                for (int i = 0; i < optionNames.Length; i++)
                {
                    popupList.items.Add(optionNames[i]);
                }
            }
        }
    }

    /// <summary>
    /// Destroys every existing row, lays the cards four to a row from the row template, links each
    /// cell to its card and selects the first cell. For 10 cards the remainder is 2 and totalLine
    /// is 3, so the last row shows cards 8 and 9 and hides slots 2 and 3. A null array clears the
    /// grid and leaves the count labels unchanged. An empty array builds no rows and shows zero
    /// totals.
    /// </summary>
    void UpdateAppereciateList(PetAppreciate[] arr)
    {
        if (apprtListPanelObj != null)
        {
            // Children are collected first so that destroying them does not shift the indices
            // being read.
            List<Transform> list = new List<Transform>();
            for (int i = 0; i < apprtGridObj.transform.childCount; i++)
            {
                list.Add(apprtGridObj.transform.GetChild(i));
            }

            GameObject gridLineSampleObj = pfbGridLineObj;
            for (int j = 0; j < list.Count; j++)
            {
                // When the template highlight's parent name matches the row about to go, the
                // highlight is moved under the list panel and hidden.
                if (pfbSelectAnim != null && pfbSelectAnim.transform.parent.name.Equals(list[j].name))
                {
                    SetSelectParent(apprtListPanelObj, false);
                }
                // DestroyImmediate removes the rows at once, so only the new rows are children
                // when Reposition runs.
                DestroyImmediate(list[j].gameObject);
            }

            scrollBarObj.GetComponent<UIScrollBar>().value = 0;
            scrollBarObj.GetComponent<UIScrollBar>().alpha = 0;
            if (arr == null) { return; }
            int remainder = arr.Length % 4;				// 每行该放置的个数
            int totalLine = remainder > 0 ? arr.Length / 4 + 1 : arr.Length / 4;
            GameObject gridLine;
            GameObject childObj;
            int num = 0;
            int docNum = 0;
            int alrCount = 0;
            for (int i = 0; arr != null && i < totalLine; i++)
            {
                gridLine = NGUITools.AddChild(apprtGridObj, gridLineSampleObj);
                gridLine.name = "Grid-Line-" + Tools.addPrefix(i, "0", 4);
                for (int j = 0; j < 4; j++)
                {
                    childObj = Tools.findObjInChild(gridLine, "Child-Item-" + j);
                    num = i * 4 + j;
                    if (num < arr.Length)
                    {
                        // 统计图鉴卡已登录和可登录数量
                        if (GameData.mainRole.PetAppreciateUses.Contains(arr[num]))
                        {
                            docNum++;
                            alrCount++;
                        }
                        else if (GameData.mainRole.PetAppreciateMeets.Contains(arr[num]))
                        {
                            alrCount++;
                        }
                        // Cells carry their card through UILink, which UpdateApprListCell,
                        // UpdateMainInfo and OnMyClick read back.
                        childObj.GetComponent<UILink>().LinkObject = arr[num];
                        UpdateApprListCell(childObj);
                        if (0 == num)
                        { // 默认显示第一个
                            SetSelectParent(childObj, true);
                            UpdateMainInfo(childObj);
                        }
                    }
                    else
                    {
                        childObj.SetActive(false);
                    }
                }
                gridLine.SetActive(true);
            }
            Tools.setLabelText(labelTotalObj, string.Format("总 {0}", arr == null ? 0 : arr.Length));
            // docNum counts registered cards and alrCount counts registered plus met ones; for
            // example, 3 registered and 2 met shows " 3 / 5".
            Tools.setLabelText(labelCountObj, string.Format(" {0} / {1}", docNum, alrCount));
            apprtGrid.Reposition();
            // The scroll view reset is deferred by DoRefresh until after the grid has placed the
            // new rows.
            StartCoroutine("DoRefresh");
        }
    }

    /// <summary>
    /// Waiting for the end of the frame lets the layout settle before ResetPosition.
    /// </summary>
    IEnumerator DoRefresh()
    {
        yield return new WaitForEndOfFrame();
        apprScrollView.ResetPosition();
    }

    /// <summary>
    /// Renames the cell to "Child-Item--" plus the card number, the prefix OnMyClick matches, and
    /// paints it by state in this order: met, registered, in the bag only, none. Met cards show the
    /// color icon, with the alert label only when the bag holds the card. Registered cards use
    /// slot06 with no alert. Bag-only cards show a gray icon with the alert. All other cards hide
    /// the icon.
    /// </summary>
    void UpdateApprListCell(GameObject itemObj)
    {
        PetAppreciate appr = (PetAppreciate)itemObj.GetComponent<UILink>().LinkObject;
        bool isHave = IsHavePetAppreciateInBag(appr);
        itemObj.name = "Child-Item--" + appr.AppreciateNum;
        UISprite bg = itemObj.transform.FindChild("Sprite-bg").GetComponent<UISprite>();   // 蓝底除了已登录之外
        UITexture icon = itemObj.transform.FindChild("Texture-Pet").GetComponent<UITexture>();
        GameObject labelObj = itemObj.transform.FindChild("Label-Alert").gameObject;
        // The shader is reset first because a cell repainted after registration could still carry
        // the gray shader.
        icon.shader = normalShader;
        if (GameData.mainRole.PetAppreciateMeets.Contains(appr))
        { // 相遇
            bg.spriteName = "menubg_slot02";
            bg.MakePixelPerfect();
            Tools.setTextureContent(icon.gameObject, appr.AppreciateIconPath);
            icon.gameObject.SetActive(true);
            if (isHave)
            { // 背包有
                labelObj.SetActive(true);
            }
            else
            {
                labelObj.SetActive(false);
            }
        }
        else if (GameData.mainRole.PetAppreciateUses.Contains(appr))
        { // 已登录该卡
            labelObj.SetActive(false);
            bg.spriteName = "menubg_slot06";
            bg.MakePixelPerfect();
            Tools.setTextureContent(icon.gameObject, appr.AppreciateIconPath);
            icon.gameObject.SetActive(true);
        }
        else if (isHave)
        { // 背包有
            bg.spriteName = "menubg_slot02";
            bg.MakePixelPerfect();
            Tools.setTextureContent(icon.gameObject, appr.AppreciateIconPath);
            icon.gameObject.SetActive(true);
            icon.shader = grayShader;
            labelObj.SetActive(true);
        }
        else
        { // 啥也没
            bg.spriteName = "menubg_slot03";
            icon.gameObject.SetActive(false);
            labelObj.SetActive(false);
        }
    }

    /// <summary>
    /// 选择改变时调用的函数
    /// </summary>
    public void OnSelectionChange()
    {
        selectName = popupListObj.GetComponent<UIPopupList>().value;
        if (selectName.Equals(_lastSelectOption))
        {
            return;
        }
        _lastSelectOption = selectName;
        for (int i = 0; i < popupList.items.Count; i++)
        {
            if (selectName.Equals(popupList.items[i]))
            {
                tempApprs = PetAppreciate.GetAppereciateArrByType(i);
            }
        }
        List<PetAppreciate> apprs = new List<PetAppreciate>();
        List<PetAppreciate> eduApprs = new List<PetAppreciate>();
        for (int i = 0; tempApprs != null && i < tempApprs.Length; i++)
        {
            if (IsHavePetAppreciateInBag(tempApprs[i]))
            {
                apprs.Add(tempApprs[i]);
            }
            else
            {
                eduApprs.Add(tempApprs[i]);
            }
        }
        apprs.AddRange(eduApprs);
        tempApprs = apprs.ToArray();
        UpdateAppereciateList(tempApprs);
    }

    /// <summary>
    /// 更新主界面显示
    /// </summary>
    /// <param name="appreObj">当前选中的物体</param>
    void UpdateMainInfo(GameObject appreObj)
    {
        if (appreObj != null)
        {
            PetAppreciate appr = (PetAppreciate)appreObj.GetComponent<UILink>().LinkObject;
            curSelectObj = appreObj;
            curSelect = appr;
            // If no card is linked, curSelect becomes null and the panel stays as it was.
            if (curSelect == null) { return; }
            GameObject operateObj = Tools.findObjInChild(gameObject, "Panel-BottomOperate");
            bool isHave = IsHavePetAppreciateInBag(appr);
            if (!GameData.mainRole.PetAppreciateUses.Contains(appr) 
                && !GameData.mainRole.PetAppreciateMeets.Contains(appr)
                && !isHave)
            {
                InitPetModel(-1, "P1/UIAni/TaskAni/wenhao", 150);
                Tools.setLabelText(nameAndEthnicLabelObj, "????  " + Pet.GetEthnicNameByTypeNum(appr.AppreciatePetType), false);
                operateObj.SetActive(false);
                if (turnRightBtn) turnRightBtn.SetActive(false);
                if (turnLeftBtn) turnLeftBtn.SetActive(false);
                panelDetailsObj.SetActive(false);
                if (operateBtn) operateBtn.SetActive(false);
                if (haveUsedObj) haveUsedObj.SetActive(false);
                uiRole.Show(true);
                uiRole.ShowShadow(true);
            }
            else
            {
                Tools.setLabelText(nameAndEthnicLabelObj, appr.AppreciateName + "  " + Pet.GetEthnicNameByTypeNum(appr.AppreciatePetType), false);
				
                string rolePath = Pet.GetModelPathByPetNum(appr.AppreciatePetNum);
                float scaleRate = Pet.GetScaleRateByPetNum(TYPE_PetScale.Scale_UI, appr.AppreciatePetNum);
                InitPetModel(appr.AppreciatePetNum, rolePath, scaleRate);
                // 星级
                int stars = Pet.GetPetStarLevel(appr.AppreciatePetNum);
                PetUI.PaintPetStartLevel(petStarLevelObj, null, appr.AppreciatePetNum);
                petStarLevelObj.SetActive(true);
                // 属性
                int[][] elementAttr = Pet.GetElementAttrByNum(appr.AppreciatePetNum);
                GameObject obj;
                if (elementAttr != null)
                {
                    // Two attribute slots are filled from elementAttr[i] as {element type, value}
                    // when present and hidden otherwise; a single entry hides the second slot.
                    for (int i = 0; i < 2; i++)
                    {
                        if (i == 0)
                        {
                            obj = elementAttrObj0;
                        }
                        else
                        {
                            obj = elementAttrObj1;
                        }
                        if (i < elementAttr.Length)
                        {
                            // 属性名
                            GameObject atrrObj = Tools.findObjInChild(obj, "Sprite-Attr-icon");
                            Tools.setSpriteContent(atrrObj, RoleBase.GetElementIconName(elementAttr[i][0]), false);
                            // 属性值
                            atrrObj = Tools.findObjInChild(obj, "Lable-Attr-Value");
                            Tools.setLabelText(atrrObj, elementAttr[i][1].ToString(), false);
                            // 属性图片
                            atrrObj = obj.transform.FindChild("Label-Name").gameObject;
                            Tools.setLabelText(atrrObj, GameTools.GetElementNameByType((GameTools.ElementType)elementAttr[i][0]));
                            obj.SetActive(true);
                        }
                        else
                        {
                            obj.SetActive(false);
                        }
                    }
                }
                else
                {
                    elementAttrObj0.SetActive(false);
                    elementAttrObj1.SetActive(false);
                }
                // 显示详情状态下的宠物资质星级
                GameObject gameObj = null;
                // Five character rows; row i is painted with the stars for TYPE_Character value i
                // + 1.
                for (int i = 0; i <= 4; i++)
                {
                    obj = Tools.findObjInChild(panelDetailsObj, "Child-Character-" + i);
                    gameObj = Tools.findObjInChild(obj, "Child-Character-Star");
                    PetUI.PaintPetApLevel(gameObj, Pet.GetPetCharacterStarsByType(appr.AppreciatePetNum,
                                                                                  (TYPE_Character)(i + 1)));
                }
                // Labels and titles are looked up once and then cached in fields.
                if (!talentSkillDescLabel)
                {
                    talentSkillDescLabel = panelDetailsObj.transform.FindChild("Label-Talent-Skill").GetComponent<UILabel>();
                }
                talentSkillDescLabel.text = Pet.GetTalentDescByPetNum(appr.AppreciatePetNum, false, 1).Replace("|", "\r\n");
                Vector3 pos = talentSkillDescLabel.transform.localPosition;

                if (!getMethodDescLabel)
                {
                    getMethodDescLabel = panelDetailsObj.transform.FindChild("Label-Get-Method").GetComponent<UILabel>();
                }
                getMethodDescLabel.text = appr.AppreciateGetMethod.Replace("|", "\r\n");
                // Each label is placed below the previous one by that label's height plus 8. A
                // talent label at y 100 that is 40 high puts the get-method label at y 52, and the
                // add-attr label goes the get-method height plus 8 below that. Each title shares
                // its label's y.
                pos = new Vector3(pos.x, pos.y - Tools.GetUILabelWH(talentSkillDescLabel).y - 8, pos.z);
                getMethodDescLabel.transform.localPosition = pos;
                if (!getMethodDescTitleTr)
                {
                    getMethodDescTitleTr = panelDetailsObj.transform.FindChild("Label-Title-Get-Method");
                }
                getMethodDescTitleTr.localPosition = new Vector3(getMethodDescTitleTr.localPosition.x, pos.y, getMethodDescTitleTr.localPosition.z);

                if (!addAttrDescLabel)
                {
                    addAttrDescLabel = panelDetailsObj.transform.FindChild("Label-Add-Attr").GetComponent<UILabel>();
                }
                pos = new Vector3(pos.x, pos.y - Tools.GetUILabelWH(getMethodDescLabel).y - 8, pos.z);
                addAttrDescLabel.transform.localPosition = pos;
                if (!addAttrDescTitleTr)
                {
                    addAttrDescTitleTr = panelDetailsObj.transform.FindChild("Label-Title-Add-Attr");
                }
                addAttrDescTitleTr.localPosition = new Vector3(addAttrDescTitleTr.localPosition.x, pos.y, addAttrDescTitleTr.localPosition.z);

                // The "#" in the introduce text becomes a colored status note that says whether
                // the card is registered.
                if (GameData.mainRole.PetAppreciateUses.Contains(appr))
                {
                    addAttrDescLabel.text = appr.AppreciateIntroduce.Replace("#", "[00f0ff]（已登录图鉴卡）");
                }
                else
                {
                    addAttrDescLabel.text = appr.AppreciateIntroduce.Replace("#", "[a0a0a0]（需登录图鉴卡）");
                }
                // The register button is hidden for registered cards, shown when the card is in
                // the bag or has been met, and hidden otherwise.
                if (operateBtn)
                {
                    if (GameData.mainRole.PetAppreciateUses.Contains(appr))
                    {
                        operateBtn.SetActive(false);
                    }
                    else if (isHave)
                    {
                        operateBtn.SetActive(isHave);
                    }
                    else if (GameData.mainRole.PetAppreciateMeets.Contains(appr))
                    {
                        operateBtn.SetActive(true);
                    }
                    else
                    {
                        operateBtn.SetActive(false);
                    }
                }
                if (haveUsedObj)
                {
                    if (GameData.mainRole.PetAppreciateUses.Contains(appr))
                    {
                        haveUsedObj.SetActive(true);
                    }
                    else
                    {
                        haveUsedObj.SetActive(false);
                    }
                }
                operateObj.SetActive(true);
                // Keeps the view the player was in: with the detail panel open, the model stays
                // hidden and only the button back to the model shows.
                if (panelDetailsObj.activeSelf)
                {
                    turnLeftBtn.SetActive(true);
                    uiRole.Show(false);
                    uiRole.ShowShadow(false);
                    turnRightBtn.SetActive(false);
                }
                else
                {
                    turnLeftBtn.SetActive(false);
                    uiRole.Show(true);
                    uiRole.ShowShadow(true);
                    turnRightBtn.SetActive(true);
                }
            }
        }
    }
    // 检验背包中是否有此图鉴卡
    bool IsHavePetAppreciateInBag(PetAppreciate appr)
    {
        if (appr != null)
        {
            for (int i = 0; GameData.mainRole._bagGoods != null && i < GameData.mainRole._bagGoods.Length; i++)
            {
                if (GameData.mainRole._bagGoods[i].GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_mapIdentify_Card
                    && !GameData.mainRole.PetAppreciateUses.Contains(appr)
                    && ((Item)GameData.mainRole._bagGoods[i]).Get_mapIdentify_Num() == appr.AppreciateNum)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first card-type item in the bag matching apprNum, or null; unlike
    /// IsHavePetAppreciateInBag, it ignores the registration state.
    /// </summary>
    Goods GetAppreciateCardIdBag(int apprNum)
    {
        for (int i = 0; GameData.mainRole._bagGoods != null && i < GameData.mainRole._bagGoods.Length; i++)
        {
            if (GameData.mainRole._bagGoods[i].GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_mapIdentify_Card
                     && ((Item)GameData.mainRole._bagGoods[i]).Get_mapIdentify_Num() == apprNum)
            {
                return GameData.mainRole._bagGoods[i];
            }
        }
        return null;
    }

    // 使用图鉴卡片
    void SendUseAppreciationCard(int id)
    {
        short act = 758;
        Sdk.DataOutputStream opStream = new Sdk.DataOutputStream();
        opStream.writeShort(act);
        opStream.writeLong(GameData.GetServerTime());
        opStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        opStream.writeInt(id);
        string DebugInfo = "发送使用图鉴卡片 id = " + id;
        GameData.httpSender.send((int)act, opStream.toByteArray(), this, DebugInfo, null,true, 4000);
    }
    /// <summary>
    /// The three-parameter reply form has no work in this panel.
    /// </summary>
    public void callBack(int act, int result, string strData)
    {
        // do nothing
    }
    /// <summary>
    /// On result 0 for action 758, the card item leaves the bag and the card is marked registered
    /// before the panel and cell are repainted, so both show the registered state. Other results
    /// are ignored without a message. An exception is caught and dropped, which skips the steps
    /// after it.
    /// </summary>
    public void callBack(int act, int result, string strData, string sendDebugInfo, System.Object objEx)
    {
        // 使用图鉴卡片回调
        try
        {
            if (result == 0 && act == 758)
            {
                UI_Alert.ShowAlert("登录[00f0ff]" + curSelect.AppreciateName + "[ffffff]图鉴卡成功", 1f);
                GameData.mainRole._bagGoods = Goods.RemoveOneFromArr(GameData.mainRole._bagGoods, curSelectGoods);
                PetAppreciate.UsePetAppreciateCard(GameData.mainRole, curSelect);
                Assistant.AddAssistantTaskProgress(GameData.mainRole, Assistant.TypeModule_Assistant.TypeModule_Experience, 3, 0);
                UpdateMainInfo(curSelectObj);
                Nickname.CheckNickNameIsFinish(Nickname.STATE_CT._STATE_picture_count, 1, 0, GameData.mainRole);
                UpdateApprListCell(curSelectObj);
            }
        }
        catch (System.Exception)
        {
            // do nothing
        }
    }
}
