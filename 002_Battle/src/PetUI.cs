/*
 * Drives the pet screen. Awake loads the main role's bagged pets with lineup pets moved to the
 * front and caches the child panels. Start then picks the opening tab from the UI Id, builds the
 * pet list and selects the first pet. Selecting a pet rebuilds its 3D model, refreshes the name,
 * element and bottom stat panels, and uses ViewChange to hand the pet to whichever tab panel is
 * current. Update polls that tab panel for outside changes, redraws one frame later, and swaps
 * panel visibility after a tab switch. Rename and release go through confirm dialogs and then HTTP
 * requests whose responses land in callBack; static helpers draw star, AP and element widgets for
 * other screens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sdk;

/// <summary>
/// Registers with TouchCenter while enabled so that OnMyClick and OnMyPress receive touches. It
/// also acts as the network listener passed to httpSender.send for the rename and release requests.
/// </summary>
public class PetUI : UI, NetListener, NetListenerEx, TouchListener {

    /// <summary>
    /// 宠物界面的状态
    /// </summary>
    public enum ViewState
    {
        /// <summary>
        /// The numeric values double as indexes into _titleNames and _titleBtns and as keys of
        /// _panelViews. All three must keep the same order, 0 to 4, with no gaps.
        /// </summary>
        State_Info = 0,                         // 查看信息界面
        State_Train = 1,                        // 培养界面
        State_Skill = 2,                        // 技能界面
        State_Equip = 3,                        // 装备界面
        State_Cultivate = 4,                    // 培养方式界面
    }

    /// <summary>
    /// Used as the act code of MyGameListener. Note that both buttons of the release dialog also
    /// carry Act_Rename, and they are told apart by their strData instead.
    /// </summary>
    public enum ListenerAct
    {
        Act_Rename = 0,                         // 改名
        Act_HigherCultivate = 1,
        Act_No_Alert = 2,                         // 点击无效
        Act_Cancel = 3,                         // 取消
    }

    /// <summary>
    /// Prefix string; it is not used by any logging call in this class.
    /// </summary>
    private const string TAG = "PetUI ";

    /// <summary>
    /// The order must match ViewState. ObtainView builds _titleBtns in this order, and OnMyClick
    /// turns a title button name into a ViewState by the index of the first entry it starts with.
    /// </summary>
    private string[] _titleNames = new string[] { "Button-Info", "Button-Train", "Button-Skill", "Button-Equip", "Button-Cultivate" };
    /// <summary>
    /// Degrees added to the model's local Y rotation on every frame while rotation is on. The value
    /// is per frame, not scaled by frame time, so the spin speed follows the frame rate.
    /// </summary>
    private const int _rotateAngle = 2;
    
    /// <summary>
    /// The single live instance. Awake sets it only when it is null, and DestroyUI clears it, so
    /// the next OpenUI builds a fresh panel. MyGameListener reaches back through it to send
    /// requests.
    /// </summary>
    private static PetUI self;                                  // 本类对象

    #region properity for ui refresh
    /// <summary>
    /// Holds lineup pets first, then the other bagged pets. A list cell's numeric suffix is its
    /// index in this list, so the list and the grid must be rebuilt together whenever an entry is
    /// removed.
    /// </summary>
    private List<Pet> _petList;                                 // 宠物列表
    /// <summary>
    /// This field is read by Update to decide which panel to poll and show, and by ViewChange to
    /// decide which panel receives the selected pet.
    /// </summary>
    private ViewState currentViewState;                         // 当前界面状态
    /// <summary>
    /// Set by ChangeViewStateByTitle and consumed once by Update, which then activates only the
    /// panel for currentViewState.
    /// </summary>
    private bool isViewChanged;                                 // 界面是否切换

    /// <summary>
    /// Keys are ViewState values 0 to 4. Update walks this map with indexes 0 to Count-1, which
    /// works only while those keys stay contiguous.
    /// </summary>
    private Dictionary<int, GameObject> _panelViews;            // 不同界面容器

    /// <summary>
    /// These buttons follow the order of _titleNames. They are handed to AssistantUI.ChangeTitle to
    /// mark the selected tab.
    /// </summary>
    private GameObject[] _titleBtns;                            // 标签选项供点击

    private GameObject _panelDetailAttrObj;                     // 宠物详细信息（生命值--被动技能）
    private GameObject _panelEquipObj;                          // 宠物装备界面
    private GameObject _panelSkillObj;                          // 宠物技能界面
    private GameObject _paneTrainObj;                           // 宠物培养界面
    private GameObject _panelViewTitleBtnObj;                   // 宠物各界面选项按钮
    private GameObject _panelPetListObj;                        // 宠物列表界面
    private GameObject _panelBottomInfoObj;                     // 底部等级信息
    private GameObject _panelBasicInfoObj;                      // 底部基础信息
    private GameObject _panelCultivateObj;                      // 培养方式界面
    private GameObject _petGridObj;                             // 宠物列表Grid
    /// <summary>
    /// The selected pet. Stat panels, ViewChange, model rotation and the rename request all read
    /// it. It stays null while the list is empty.
    /// </summary>
    private Pet curSelectPet;                                  // 当前选中宠物数据
    /// <summary>
    /// Set whenever a pet is selected; no code in this class reads it.
    /// </summary>
    private bool isPetChanged;                                // 当前选中宠物是否变换
    #endregion

    #region GameObject

    /// <summary>
    /// Hosts the pet's 3D model. InitPetModel rebuilds it on each selection, and Update rotates it
    /// through GetRole while a rotate button is toggled on.
    /// </summary>
    private UIRole uiRole;                                      // 西游主角生成类
    private PetDetailInfoUI petDetailInfo;                        // 宠物信息界面    
    private PetCultivateUI petCultivate;                           // 宠物培养方式界面
    private PetTrainUI petTrain;                             // 宠物培养界面
    private PetEquipUI petEquip;                              // 宠物装备界面
    private PetSkillUI petSkill;                              // 宠物技能界面
    private GameObject petPrefab;                             // 宠物Prefab
    private GameObject inputNameObj;                        // 宠物名
    #endregion

    /// <summary>
    /// Parameterless hook; see the callback field below.
    /// </summary>
    public delegate void CallBack();

    /// <summary>
    /// One-shot hook run by ShowUI or DestroyUI, whichever comes first, and then cleared. Awake
    /// resets it to null, so anything assigned before Awake is dropped.
    /// </summary>
    public CallBack callback = null;
    /// <summary>
    /// This flag is a two-frame handshake. While it is false, Update polls the current tab panel.
    /// Once that panel reports a change, the flag flips to true, and on the next frame Update
    /// redraws the list cell and the info panels, then flips it back.
    /// </summary>
    private bool isInfoChange = false;
    /// <summary>
    /// Index into _petList of the highlighted pet. It is also the number in the highlighted cell's
    /// name, for example 3 gives "Child-Pet-Item0003".
    /// </summary>
    private int _currentPetIndex;
    private UIInput _inputName;                             // 宠物名输入框

    /// <summary>
    /// 获取本类对象
    /// </summary>
    public static PetUI GetInstance()
    {
        // Returns null when no pet screen exists, and also after DestroyUI.
        return self;
    }

    /// <summary>
    /// The first instance becomes self. Pets are read from the bag once here, so changes made
    /// elsewhere later are not seen until a new panel is built.
    /// </summary>
    void Awake()
    {
        if (self == null) 
        {
            self = this;
        }
        _petList = Pet.GetPetListByPosition(GameData.mainRole, Position_Pet.Position_InBag);
        //宠物列表排序
        List<Pet> lineUpPetList = new List<Pet>();
        // This pulls lineup pets out into their own list. After each Remove, i is stepped back so
        // the element that slid into slot i is not skipped. For example, with [A(lineup), B,
        // C(lineup)] the result is lineup [A, C] and the rest [B], and both keep their original
        // relative order.
        for (int i = 0; _petList != null && i < _petList.Count; i++)
        {
            if (_petList[i].isInLineUp())
            {
                lineUpPetList.Add(_petList[i]);
                _petList.Remove(_petList[i]);
                i--;
            }
        }
        if (_petList != null && _petList.Count > 0)
        {
            lineUpPetList.AddRange(_petList);
        }
        // If GetPetListByPosition returned null, _petList becomes an empty list here rather than
        // staying null.
        _petList = lineUpPetList;
        // Child references must be cached before Start runs, because Start and the selection code
        // use them without null checks.
        ObtainView();
        callback = null;
    }

    /// <summary>
    /// When no instance exists, a new panel is built from the prefab. Otherwise the existing one is
    /// shown again, which also runs any pending callback. self is assigned only in Awake, so the
    /// value passed to UISet and returned comes from that assignment.
    /// </summary>
    public static UI OpenUI(int id, UI preUI, object objEx = null)
    {
        if (null == self)
        {
            GameObject bgui = UIManager.MakeUI("UI/Prefabs/Panel-PetUI", GameRoot.root_AllUI);
            bgui.name = "Panel-PetUI";
  
        }
        else {
            self.ShowUI();
        }
        // Registers the instance with UIManager under the caller's id and previous UI. Start later
        // reads that Id to choose the opening tab.
        UIManager.UISet(id, self, preUI);
        return self;
    }

    /// <summary>
    /// 获取界面内各个UI元素
    /// </summary>
    private void ObtainView() {
        
        // Every child here is looked up by its exact name, and .gameObject is read straight away.
        // A renamed or missing child in the prefab throws here, and the panel does not finish
        // initializing.
        _panelDetailAttrObj = transform.FindChild("Panel-DetailAttr").gameObject;
        petDetailInfo = _panelDetailAttrObj.GetComponent<PetDetailInfoUI>();

        _panelEquipObj = transform.FindChild("Panel-Equip").gameObject;
        petEquip = _panelEquipObj.GetComponent<PetEquipUI>();

        _panelSkillObj = transform.FindChild("Panel-Skill").gameObject;
        petSkill = _panelSkillObj.GetComponent<PetSkillUI>();

        _paneTrainObj = transform.FindChild("Panel-Train").gameObject;
        petTrain = _paneTrainObj.GetComponent<PetTrainUI>();

        _panelViewTitleBtnObj = transform.FindChild("Panel-ViewTitleBtn").gameObject;

        _panelPetListObj = transform.FindChild("Panel-PetList").gameObject;

        _panelBottomInfoObj = transform.FindChild("Panel-Bottom-Info").gameObject;

        _panelBasicInfoObj = transform.FindChild("Panel-Pet-BasicInfo").gameObject;

        _panelCultivateObj = transform.FindChild("Panel-Cultivate").gameObject;
        petCultivate = _panelCultivateObj.GetComponent<PetCultivateUI>();

        // The nickname input sits inside the basic info panel, not directly under this transform.
        inputNameObj = _panelBasicInfoObj.transform.FindChild("Input-Name").gameObject;
        _inputName = inputNameObj.GetComponent<UIInput>();

        // Holds the list-cell template that InitPetList clones for each pet.
        GameObject petPrefabObj = transform.FindChild("Child-PetPfb").gameObject;
        petPrefab = petPrefabObj.transform.FindChild("Child-Pet-Item").gameObject;

        // Maps each ViewState to its container. Update uses this map to show one panel and hide
        // the rest.
        _panelViews = new Dictionary<int,GameObject>();
        _panelViews.Add((int)ViewState.State_Info, _panelDetailAttrObj);
        _panelViews.Add((int)ViewState.State_Train, _paneTrainObj);
        _panelViews.Add((int)ViewState.State_Skill, _panelSkillObj);
        _panelViews.Add((int)ViewState.State_Equip, _panelEquipObj);
        _panelViews.Add((int)ViewState.State_Cultivate, _panelCultivateObj);

        // Each title button is found by the name at the same index in _titleNames, so index i is
        // always ViewState i.
        _titleBtns = new GameObject[_titleNames.Length];

        for (int i = 0; i < _titleNames.Length; i++)
        {
            _titleBtns[i] = _panelViewTitleBtnObj.transform.FindChild(_titleNames[i]).gameObject;
        }

        // Unlike the other lookups, this one keeps the UIRole component and not the GameObject.
        uiRole = transform.FindChild("UI-Role").GetComponent<UIRole>();
    }

    void Start()
    {
       // The screen ids 302 to 305 pick the Train, Skill, Equip and Cultivate tabs. Any other Id,
       // such as 301, opens the Info tab. ChangeViewStateByTitle checks the same numbers as
       // function module ids.
       ViewState viewState = ViewState.State_Info;
       if (Id == 302)
       {
           viewState = ViewState.State_Train;
       }
       else if (Id == 303)
       {
           viewState = ViewState.State_Skill;
       }
       else if (Id == 304)
       {
           viewState = ViewState.State_Equip;
       }
       else if (Id == 305)
       {
           viewState = ViewState.State_Cultivate;
       }
       // This runs before InitPetList, so curSelectPet is still null when ViewChange hands it to
       // the tab panel. The panel receives the real pet a moment later, when InitPetList selects
       // the first cell. If the tab's module is locked, the method returns early, isViewChanged
       // stays false, and panel visibility stays as the prefab left it.
       ChangeViewStateByTitle((int)viewState);
       InitPetList();
       UpdateBasicInfo();
       UpDateBottomInfo();
       // The scroll view reset is deferred to the end of this frame, after the list cells created
       // above exist.
       StartCoroutine("DoRefresh");
    }

	// Update is called once per frame
    void Update()
    {
        // rotation is applied every frame while the toggle is on. Multiplying the local rotation
        // by an AngleAxis turn of _angle degrees about Y spins the model by 2 degrees per frame,
        // to the left or the right.
        if (isLongTouchBegin)
        {
            Quaternion q = Quaternion.AngleAxis(_angle, Vector3.up);
            uiRole.GetRole().transform.localRotation *= q;
        }
        // Only the panel for the current tab is polled. PostParentChange reports a pending change
        // and ParentHaveGot acknowledges it. The actual redraw happens in the else branch on the
        // following frame.
        if (!isInfoChange)
        {
            switch (currentViewState)
            {
                case ViewState.State_Info:
                    if (petDetailInfo != null && petDetailInfo.PostParentChange())
                    {
                        isInfoChange = !isInfoChange;
                        petDetailInfo.ParentHaveGot();
                    }
                    break;
                case ViewState.State_Train:
                    if (petTrain != null && petTrain.PostParentChange())
                    {
                        isInfoChange = !isInfoChange;
                        petTrain.ParentHaveGot();
                    }
                    break;
                case ViewState.State_Equip:
                    if (petEquip != null && petEquip.PostParentChange())
                    {
                        isInfoChange = !isInfoChange;
                        petEquip.ParentHaveGot();
                    }
                    break;
                case ViewState.State_Skill:
                    if (petSkill != null && petSkill.PostParentChange())
                    {
                        isInfoChange = !isInfoChange;
                        petSkill.ParentHaveGot();
                    }
                    break;
                case ViewState.State_Cultivate:
                    if (petCultivate != null && petCultivate.PostParentChange())
                    {
                        isInfoChange = !isInfoChange;
                        petCultivate.ParentHaveGot();
                    }
                    break;
                default:
                    break;
            }
        }
        else 
        {
            // Second frame of the handshake: redraw the selected cell, the bottom stats and the
            // basic info from curSelectPet, then go back to polling.
            UpdateCurCell();
            UpDateBottomInfo();
            UpdateBasicInfo();
            isInfoChange = !isInfoChange;
        }
        // The tab switch is applied here rather than in ChangeViewStateByTitle. Any number of
        // switches within one frame therefore results in a single visibility pass for the latest
        // state.
        if (isViewChanged)
        {
            for (int i = 0; i < _panelViews.Count; i++)
            {
                if (i == (int)currentViewState)
                {
                    if (_panelViews[i] && !_panelViews[i].activeSelf)
                    {
                        _panelViews[i].SetActive(true); 
                    }
                }
                else
                {
                    // Non-current panels are deactivated whether or not they are already hidden,
                    // unlike the current panel, which is activated only when it is inactive.
                    _panelViews[i].SetActive(false);
                }
            }
            isViewChanged = false;
        }
    }

    /// <summary>
    /// 通过标题选择进行界面切换
    /// </summary>
    /// <param name="index"></param>
    private void ChangeViewStateByTitle(int index) {
        // The loop exists only to find i == index. An index outside 0 to 4 matches nothing, so
        // only the title highlight call below runs.
        for (int i = 0; i < _titleBtns.Length; i++)
        {
            if (i == index)
            {
                ViewState _viewState = (ViewState)i;
                bool isOpen = true;
                FunctionModule funcMod = null;
                string msgTips = string.Empty;
                // The Info tab has no module check and is always open. The other tabs look up
                // function modules 302 to 305, the same numbers Start maps from the screen Id.
                switch(_viewState)
                {
                    case ViewState.State_Cultivate:
                        funcMod = FunctionModule.GetFunctionModuleByNum(305);
                        isOpen = funcMod.IsOpen;
                        break;
                    case ViewState.State_Equip:
                        funcMod = FunctionModule.GetFunctionModuleByNum(304);
                        isOpen = funcMod.IsOpen;
                        break;
                    case ViewState.State_Skill:
                        funcMod = FunctionModule.GetFunctionModuleByNum(303);
                        isOpen = funcMod.IsOpen;
                        break;
                    case ViewState.State_Train:
                        funcMod = FunctionModule.GetFunctionModuleByNum(302);
                        isOpen = funcMod.IsOpen;
                        break;
                }
                // For a locked tab the alert shows the module's unlock condition for about one
                // second. The return also skips the title highlight, so the previous tab stays
                // marked and current.
                if (!isOpen)
                {
                    //打印消息功能开启错误信息提示系统
                    UI_Alert.ShowAlert(funcMod.GetOpenConditionDesc(), 1f);
                    return;
                }
                // The pet is pushed to the new panel immediately, but the panel becomes visible
                // only in the next Update.
                currentViewState = _viewState;
                ViewChange();
                isViewChanged = true;
            }
        }
        // Runs for both a successful switch and an index that matches no button.
        AssistantUI.ChangeTitle(_titleBtns, index);
    }

    /// <summary>
    /// 标题更改时进行标题按钮的背景更换
    /// </summary>
    /// <param name="btns"></param>
    /// <param name="select"></param>
    private void ChangeButtons(GameObject[] btns, int select) {
        // Each button's "Background" child gets "menubg_pub03" if its index equals select, and
        // "menubg_pub04" otherwise. Buttons without that child are skipped.
        GameObject btn_Bg = null;
        for (int i = 0; i < btns.Length; i++)
        {
            btn_Bg = Tools.findObjInChild(btns[i], "Background");
            if (btn_Bg)
            {
                if (select == i)
                {
                    Tools.setSpriteContent(btn_Bg, "menubg_pub03");
                }
                else
                {
                    Tools.setSpriteContent(btn_Bg, "menubg_pub04");
                }
            }
        }
    }

    /// <summary>
    /// 各界面更改时进行内容的更新
    /// </summary>
    private void ViewChange() {
        // Only the panel for the current tab receives curSelectPet. The other panels keep their
        // last pet until they become current again, because a tab switch calls this method again.
        switch ((ViewState)currentViewState)
        {
            case ViewState.State_Info:
                if (petDetailInfo != null)
                {
                    
                    petDetailInfo.SetCurrentPet(curSelectPet);
                }
                break;
            case ViewState.State_Train:
                if (petTrain != null)
                {
                    petTrain.SetCurrentPet(curSelectPet);
                }
                break;
            case ViewState.State_Equip:
                if (petEquip != null)
                {
                    petEquip.SetCurrentPet(curSelectPet);
                }
                break;
            case ViewState.State_Skill:
                if (petSkill != null)
                {
                    petSkill.SetCurrentPet(curSelectPet);
                }
                break;
            case ViewState.State_Cultivate:
                if (petCultivate != null)
                {
                    petCultivate.SetCurrentPet(curSelectPet);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 进入页面时初始化宠物列表
    /// </summary>
    private void InitPetList() {
        // The grid is looked up once and then reused when the list is rebuilt after a release.
        if (_petGridObj == null)
        {
            _petGridObj = Tools.findObjInChild(_panelPetListObj, "Grid-Pet");
        }
        // Children are gathered first and destroyed afterwards. DestroyImmediate detaches each
        // child at once, so destroying inside a loop over childCount would shift the indexes and
        // skip cells.
        List<Transform> petCellList = new List<Transform>();
        for (int j = 0; j < _petGridObj.transform.childCount; j++)
        {
            petCellList.Add(_petGridObj.transform.GetChild(j));
        }
        for (int k = 0; k < petCellList.Count; k++)
        {
            DestroyImmediate(petCellList[k].gameObject);
        }
        int posY = 70;
        // The template is hidden so that only its clones are visible. Each clone is activated
        // below.
        petPrefab.SetActive(false);
        GameObject listPrefab = null;
        for (int i = 0; _petList != null && i < _petList.Count; i++)
        {
            listPrefab = NGUITools.AddChild(_petGridObj, petPrefab);
            posY -= 70;
            // D4 pads the index to four digits, for example i = 12 gives "Child-Pet-Item0012".
            // Selection, rename and release all parse or rebuild this name to find the pet's index
            // in _petList.
            listPrefab.name = string.Format("Child-Pet-Item{0:D4}", i);
            listPrefab.SetActive(true);
            if (null != listPrefab)
            {
                UpdateListCell(listPrefab, _petList[i]);
            }
            // The first pet, which is a lineup pet whenever one exists, is selected automatically.
            // With an empty list nothing is selected, and curSelectPet keeps whatever value it had
            // before.
            if (i == 0)
            {
                curSelectPet = _petList[i];
                UpdateSelectListCell(listPrefab.name, false);
            }
        }
    }

    private IEnumerator DoRefresh()
    {
        // Waiting until the end of the frame lets the cells created or removed in this frame exist
        // before the scroll view resets to its start position.
        yield return new WaitForEndOfFrame();
        _panelPetListObj.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// 点击进行宠物更换时更新播放内容（底部的头像与左侧信息栏））
    /// </summary>
    private void UpdateSelectListCell(string objName, bool isRefresh) {
        Print.printError(objName);
        GameObject listSprite = null;
        // The previously highlighted cell is found by rebuilding its name from _currentPetIndex.
        // If that cell no longer exists, for instance after a release, the greying step is
        // skipped.
        if (_petGridObj != null)
        {
            Transform listItem = _petGridObj.transform.FindChild(string.Format("Child-Pet-Item{0:D4}", _currentPetIndex));
            if (listItem)
            {//将前一个选中的图片变为灰色
                listSprite = listItem.FindChild("Sprite").gameObject;
                Tools.setSpriteContent(listSprite, "menubg_pub17");
            }
            // objName must have the form "Child-Pet-Item" plus a four-digit index. The isRefresh
            // argument is not used.
            listItem = _petGridObj.transform.FindChild(objName);
            if (listItem)
            {//将当前点击的图片变为金黄色
                listSprite = listItem.FindChild("Sprite").gameObject;
                Tools.setSpriteContent(listSprite, "menubg_pub10");
                // The index is recovered from the name, for example "Child-Pet-Item0003" becomes
                // "0003" and then 3. It is used directly to index _petList, so the grid names and
                // the list must be in step.
                _currentPetIndex = Tools.str2int(objName.Replace("Child-Pet-Item", string.Empty));
                curSelectPet = _petList[_currentPetIndex];
                isPetChanged = true;
                // The model is rebuilt at a fixed UI position, with touch rotation allowed by
                // default. The panels are then refreshed, and the newly selected pet is pushed to
                // the visible tab.
                InitPetModel(uiRole, curSelectPet, new Vector3(-100, -60, 0));
                UpdateBasicInfo();
                UpDateBottomInfo();
                ViewChange();
            }
        }
    }


    /// <summary>
    /// 宠物列表item更改UI
    /// </summary>
    /// <param name="listCell"></param>
    /// <param name="listCellPet"></param>
    private void UpdateListCell(GameObject listCell, Pet listCellPet) {
        // A cell shows HP and MP, level, colored name, the InBattle marker or the release button,
        // and a pulsing hint when attribute points are unspent.
        if (listCell != null && listCellPet != null)
        {
            GameObject dataValue = Tools.findObjInChild(listCell, "Label-Item-Hp-Value");
            GameObject lv = Tools.findObjInChild(listCell, "Label-Item-Lv");
            GameObject nick = Tools.findObjInChild(listCell, "Label-Item-Name");
            GameObject mpValue = Tools.findObjInChild(listCell, "Label-Item-Mp-Value");
            GameObject desertBtnObj = listCell.transform.FindChild("Button-Desert").gameObject;
            int maxHp = listCellPet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxHP);
            // Current HP is clamped to max for display. For example, with max 500 and current 620
            // the label reads "500/500"; with current 320 it reads "320/500".
            if ((maxHp - listCellPet.CurHpValue) < 0)
            {
                Tools.setLabelText(dataValue, string.Format("{0}/{1}", maxHp, maxHp));
            }
            else
            {
                Tools.setLabelText(dataValue, string.Format("{0}/{1}", listCellPet.CurHpValue, maxHp));
            }
            Tools.setLabelText(lv, string.Format("Lv.{0}", listCellPet.PetLv));
            string nameContain = string.Empty;
            nameContain = listCellPet.NameContainColor;
            Tools.setLabelText(nick, nameContain, false);
            // maxHp is reused to hold max MP, and the same clamping applies to MP.
            maxHp = listCellPet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxMP);
            if ((maxHp - listCellPet.CurMpValue) < 0)
            {
                Tools.setLabelText(mpValue, string.Format("{0}/{1}", maxHp, maxHp ));
            }
            else
            {
                Tools.setLabelText(mpValue, string.Format("{0}/{1}", listCellPet.CurMpValue, maxHp ));
            }
            
            GameObject battleIcon = Tools.findObjInChild(listCell, "InBattle");

            // Lineup pets show the battle marker and hide the release button, so only pets outside
            // the lineup can be released from the list.
            if (listCellPet.isInLineUp())
            {
                battleIcon.SetActive(true);
                desertBtnObj.SetActive(false);
            }
            else
            {
                battleIcon.SetActive(false);
                desertBtnObj.SetActive(true);
            }
            // When AttrPointValue is above zero, the "+" sprite is shown and its alpha tween runs.
            // Otherwise both are turned off.
            GameObject addTipObj = listCell.transform.FindChild("Sprite-Add").gameObject;
            if (addTipObj)
            {
                TweenAlpha tweenAlpha = addTipObj.GetComponent<TweenAlpha>();
                if (listCellPet.AttrPointValue > 0)
                {
                    addTipObj.SetActive(true);
                    tweenAlpha.enabled = true;
                }
                else
                {
                    addTipObj.SetActive(false);
                    tweenAlpha.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// 刷新当前宠物信息（当活动开始或者其他因素引起外部更改时刷新宠物信息）
    /// </summary>
    private void UpdateCurCell() {
        // Only the cell whose name matches _currentPetIndex is redrawn, using the pet object
        // already held in curSelectPet.
        if (curSelectPet != null)
        {
            string curCellName = string.Format("Child-Pet-Item{0:D4}", _currentPetIndex);
            for (int i = 0; i < _petGridObj.transform.childCount; i++)
            {
                if (_petGridObj.transform.GetChild(i).name.Equals(curCellName))
                {
                    UpdateListCell(_petGridObj.transform.GetChild(i).gameObject, curSelectPet);
                }
            }
        }
    }

    /// <summary>
    /// 初始化 培养方式界面宠物 模型
    /// </summary>
    /// <param name="ui_Role"></param>
    /// <param name="pet"></param>
    /// <param name="pos"></param>
    public static void InitPetModel (UIRole ui_Role, Pet pet, Vector3 pos, bool isCanTouch = true)
    {
        // Nothing happens without a pet, a UIRole, or a non-empty Body name. Previously shown
        // widgets are not touched in that case.
        if (pet != null && ui_Role != null)
        {
            string bodyName = pet.Body;
            if (bodyName != null && !bodyName.Equals(string.Empty))
            {
                // The model is created at pos with the given size values. The touch zone is only
                // set when isCanTouch is true, so callers can show a pet that cannot be dragged.
                GameObject petObj = ui_Role.SetUIRole(bodyName, pos, true, 100f, 150f);
                if (isCanTouch)
                {
                    ui_Role.SetTouchZone(-100, 33, 100, 200);
                }
                // The idle animation comes from the pet's Number. The model is then turned to a
                // yaw of 195 degrees and scaled evenly by the pet's UI scale rate.
                ui_Role.SetRoleAnimation(Pet.GetPetActionOnUI(pet.Number));
                if (null != petObj)
                {
                    float charScale = pet.getScaleRate(TYPE_PetScale.Scale_UI);
                    petObj.transform.localRotation = Quaternion.Euler(0, 195f, 0);
                    petObj.transform.localScale = new Vector3(charScale, charScale, charScale);


                    GameObject dockObj, widgetObj;
                    string dockName = null, matchPath = null;
                    // WidgetNum and PetWidgetDockName are parallel arrays. Entry i of each
                    // describes one attachment, so the dock-name array must be at least as long as
                    // WidgetNum.
                    for (int i = 0; pet.WidgetNum != null && i < pet.WidgetNum.Length; i++)
                    {
                        // Entries with an empty dock name, a dock bone missing from the model, or
                        // an empty widget path are skipped without error.
                        dockName = pet.PetWidgetDockName[i];
                        matchPath = Widget.GetWidgetPath(pet.WidgetNum[i], WidgetStage.FirstStage);
                        if (dockName != null && !dockName.Equals(string.Empty))
                        {
                            dockObj = Tools.findObjInChildAll(petObj, dockName);
                            if (dockObj != null && matchPath != null && !matchPath.Equals(string.Empty))
                            {
                                widgetObj = Tools.makeInstance(matchPath);
                                if (widgetObj != null)
                                {
                                    // The widget is parented to the dock bone with an identity
                                    // local transform, then moved to layer 22 along with all of
                                    // its children.
                                    widgetObj.transform.parent = dockObj.transform;
                                    widgetObj.transform.localScale = Vector3.one;
                                    widgetObj.transform.localRotation = Quaternion.Euler(0, 0, 0);
                                    widgetObj.transform.localPosition = Vector3.zero;
                                    Tools.setLayerRecursively(widgetObj, 22);
                                }
                            }
                        }

                    }
                }
            }
        }
    }
    
    /// <summary>
    /// 输入回车提交
    /// </summary>
    public void OnInputSubmit()
    {
        // The input reference is cached lazily, because this handler may run before
        // UpdateBasicInfo has set it.
        if (_inputName == null)
        {
            _inputName = inputNameObj.GetComponent<UIInput>();
        }
        string name = _inputName.value;
        if (Print.isPrint && Print.isPrint)
        {
            Print.printString("name = " + name);
        }
        // A blank or whitespace-only name opens no dialog. Otherwise the confirm dialog carries
        // the name as strData of an Act_Rename listener, so MyGameListener sends it only if the
        // player confirms.
        if (name != null && !name.Trim().Equals(string.Empty))
        {
            string infoText = string.Format("确定修改宠物昵称为 [e30c0c]{0}[-]吗？", name);
            UI_Alert.ShowOperate("修改昵称", infoText, new MyGameListener((int)ListenerAct.Act_Rename, name), new MyGameListener((int)ListenerAct.Act_Cancel, string.Empty), string.Empty, null, 0);
        }
        // The box is cleared whether or not a dialog was shown. It is refilled with PetNick the
        // next time UpdateBasicInfo runs.
        _inputName.value = string.Empty;
    }

    /// <summary>
    /// 关闭自己
    /// </summary>
    public void CloseClick()
    {
        // Only logs. Closing is done by the "Button-Close" branch of OnMyClick.
        if (Print.isPrint && Print.isPrint)
        {
            Print.printString("关闭关闭---->> --->> -->>->>");
        }
        
    }

    /// <summary>
    /// 更新底部基础信息
    /// </summary>
    private void UpdateBasicInfo()
    {
        // If no pet is selected, the level label and element slots keep their last values, and
        // only the name input is hidden.
        if (_panelBasicInfoObj != null)
        {
            GameObject basicLabel;
            if (curSelectPet != null)
            {
                
                basicLabel = Tools.findObjInChild(_panelBasicInfoObj, "Label-Lv");
                UILabel label = basicLabel.GetComponent<UILabel>();
                // The format produces "Lv.<level> <colored name> <cultivate name>". The cultivate
                // name is wrapped in NGUI white color markup.
                Tools.setLabelText(basicLabel, string.Format("Lv.{0} {1} [ffffff]{2}[-]", curSelectPet.PetLv, curSelectPet.NameContainColor, GameTools.GetPetCultivateName(curSelectPet.CurCultivateType)));
                GameObject attrObj;
                // There are two fixed element slots, Child-Attr1 and Child-Attr2. ElementAttr[i]
                // holds [element type, value]. For example, with one element, slot 1 shows its
                // icon, value and name, and slot 2 is hidden.
                for (int i = 0; i < 2; i++)
                {
                    attrObj = _panelBasicInfoObj.transform.FindChild(string.Format("Child-Attr{0}", i + 1)).gameObject;
                    if (i < (curSelectPet.ElementAttr.Length))
                    {
                        basicLabel = attrObj.transform.FindChild(string.Format("Label-Attr{0}", i + 1)).gameObject;
                        Tools.setLabelText(basicLabel, curSelectPet.ElementAttr[i][1].ToString());
                        basicLabel = attrObj.transform.FindChild(string.Format("Sprite-Attr{0}", i + 1)).gameObject;
                        Tools.setSpriteContent(basicLabel, RoleBase.GetElementIconName(curSelectPet.ElementAttr[i][0]));

                        basicLabel = attrObj.transform.FindChild(string.Format("Label-Name")).gameObject;
                        Tools.setLabelText(basicLabel, GameTools.GetElementNameByType((GameTools.ElementType)curSelectPet.ElementAttr[i][0]));
                        attrObj.SetActive(true);
                    }
                    else
                    {
                        attrObj.SetActive(false);
                    }
                }
            }
            // The name input is shown with the pet's current nickname whenever a pet is selected,
            // so an unsubmitted edit is overwritten on each refresh.
            basicLabel = Tools.findObjInChild(_panelBasicInfoObj, "Input-Name");

            if (basicLabel != null)
            {
                if (curSelectPet != null)
                {
                    basicLabel.SetActive(true);
                    if (_inputName == null)
                    {
                        _inputName = basicLabel.GetComponent<UIInput>();
                    }
                    if (_inputName != null)
                    {
                        _inputName.value = curSelectPet.PetNick;
                    }
                }
                else 
                {
                    basicLabel.SetActive(false);
                }
            }
        }
    }


    /// <summary>
    /// 更新底部等级信息 血值 MP 攻击防御等信息
    /// </summary>
    private void UpDateBottomInfo()
    {
        // Nothing is drawn without a selected pet. Every child named below must exist, because the
        // lookups are used without null checks.
        if (_panelBottomInfoObj != null && curSelectPet != null)
        {
            GameObject exp = Tools.findObjInChild(_panelBottomInfoObj, "Slider-Exp"),
                lab = null;
            AdjustBar adjust = exp.GetComponent<AdjustBar>();
            // A next-level requirement of zero or less gives an empty exp bar, which also avoids
            // dividing by zero.
            if (curSelectPet.GetNextExp() <= 0)
            {
                adjust.curPercentValue = 0;
            }
            else
            {
                // The bar takes a percentage, for example 150 exp of 600 needed gives 25.
                adjust.curPercentValue = ((curSelectPet.CurExpValue * 1.0f / curSelectPet.GetNextExp()) * 1.0f) * 100;
            }
            // At MaxPetLv both exp labels show "--", while the bar still follows the GetNextExp
            // check above.
            if (curSelectPet.PetLv < curSelectPet.MaxPetLv)
            {
                lab = Tools.findObjInChild(exp, "Label-Cur-Exp");
                Tools.setLabelText(lab, curSelectPet.CurExpValue + "");
                lab = Tools.findObjInChild(exp, "Label-Exp");
                Tools.setLabelText(lab, curSelectPet.GetNextExp() + "");
            }
            else
            {
                lab = Tools.findObjInChild(exp, "Label-Cur-Exp");
                Tools.setLabelText(lab, "--");
                lab = Tools.findObjInChild(exp, "Label-Exp");
                Tools.setLabelText(lab, "--");
            }
            exp = Tools.findObjInChild(_panelBottomInfoObj, "Slider-Hp");
            adjust = exp.GetComponent<AdjustBar>();
            int maxHp = curSelectPet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxHP);
            // Current HP is clamped to max before drawing, so the bar never goes above 100. For
            // example, 300 of 1200 gives 25, and 1500 of 1200 gives 100.
            int curHp = curSelectPet.CurHpValue > maxHp ? maxHp : curSelectPet.CurHpValue;
            // A max of zero gives an empty bar instead of dividing by zero. The MP bar below
            // follows the same rules.
            if (curSelectPet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxHP) == 0)
            {
                adjust.curPercentValue = 0;
            }
            else
            {
                adjust.curPercentValue = (curHp * 1.0f / maxHp) * 1.0f * 100;
            }
            lab = Tools.findObjInChild(exp, "Label-Hp");
            Tools.setLabelText(lab, maxHp + "");
            lab = Tools.findObjInChild(exp, "Label-Cur-Hp");
            Tools.setLabelText(lab, curHp + "");

            exp = Tools.findObjInChild(_panelBottomInfoObj, "Slider-Mp");
            int maxMp = curSelectPet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxMP);
            int curMp = curSelectPet.CurMpValue > maxMp ? maxMp : curSelectPet.CurMpValue;
            adjust = exp.GetComponent<AdjustBar>();
            if (curSelectPet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxMP) == 0)
            {
                adjust.curPercentValue = 0;
            }
            else
            {
                adjust.curPercentValue = (curMp * 1.0f / maxMp) * 1.0f * 100;
            }
            lab = Tools.findObjInChild(exp, "Label-Mp");
            Tools.setLabelText(lab, maxMp + "");
            lab = Tools.findObjInChild(exp, "Label-Cur-Mp");
            Tools.setLabelText(lab, curMp + "");
            // The eight stat rows each hold a "Label-Value" child filled with the raw attribute
            // number: common and magic attack and defense, crit, speed, dodge and hit.
            exp = Tools.findObjInChild(_panelBottomInfoObj, "Child-Info");

            GameObject fillObj = Tools.findObjInChild(exp, "Child-BasicAtk");
            lab = Tools.findObjInChild(fillObj, "Label-Value");
            Tools.setLabelText(lab, curSelectPet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_atk_common).ToString(), false);

            fillObj = Tools.findObjInChild(exp, "Child-BasicDef");
            lab = Tools.findObjInChild(fillObj, "Label-Value");
            Tools.setLabelText(lab, curSelectPet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_def_common).ToString(), false);

            fillObj = Tools.findObjInChild(exp, "Child-Crit");
            lab = Tools.findObjInChild(fillObj, "Label-Value");
            Tools.setLabelText(lab, curSelectPet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_crit).ToString(), false);

            fillObj = Tools.findObjInChild(exp, "Child-Speed");
            lab = Tools.findObjInChild(fillObj, "Label-Value");
            Tools.setLabelText(lab, curSelectPet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_speed).ToString(), false);

            fillObj = Tools.findObjInChild(exp, "Child-Dodge");
            lab = Tools.findObjInChild(fillObj, "Label-Value");
            Tools.setLabelText(lab, curSelectPet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_dodge).ToString(), false);

            fillObj = Tools.findObjInChild(exp, "Child-Hit");
            lab = Tools.findObjInChild(fillObj, "Label-Value");
            Tools.setLabelText(lab, curSelectPet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_hit).ToString(), false);

            fillObj = Tools.findObjInChild(exp, "Child-MagicAtk");
            lab = Tools.findObjInChild(fillObj, "Label-Value");
            Tools.setLabelText(lab, curSelectPet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_atk_magic).ToString(), false);

            fillObj = Tools.findObjInChild(exp, "Child-MagickDef");
            lab = Tools.findObjInChild(fillObj, "Label-Value");
            Tools.setLabelText(lab, curSelectPet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_def_magic).ToString(), false);
        }
    }
    
    /// <summary>
    /// Same flow as OnInputSubmit, but acts only when the completed input is "Input-Name".
    /// </summary>
    private void OnInputComplete(GameObject obj)
    {
        if (Print.isPrint && Print.isPrint)
        {
            Print.printString("OnInputComplete - > obj.name = " + obj.name);
        } 
        if (obj.name.Equals("Input-Name"))
        {
            if (_inputName == null)
            {
                _inputName = obj.GetComponent<UIInput>();
            }
            string name = _inputName.value;
            if (Print.isPrint && Print.isPrint)
            {
                Print.printString("name = " + name);
            }
            if (name != null && !name.Trim().Equals(string.Empty))
            {
                string infoText = string.Format("确定修改宠物昵称为 [e30c0c]{0}[-]吗？", name);
                UI_Alert.ShowOperate("修改昵称", infoText, new MyGameListener((int)ListenerAct.Act_Rename, name), new MyGameListener((int)ListenerAct.Act_Cancel, string.Empty), string.Empty, null, 0);
            }
            _inputName.value = string.Empty;
        }
    }
    /// <summary>
    /// Registration is paired with OnDisable, so the screen stops receiving touches while it is
    /// hidden or being destroyed.
    /// </summary>
    void OnEnable()
    {
        TouchCenter.registerListener(this);
    }

    void OnDisable()
    {
		TouchCenter.unRegisterListener(this);
    }

    /// <summary>
    /// This is the dialog button listener for rename and release. It reaches the screen only
    /// through the static self, so a response after DestroyUI would find self null.
    /// </summary>
    private class MyGameListener : GameListener
    {
        public MyGameListener(int act, string strData, object objEx = null)
            : base(act, strData, objEx)
        {
        }

        /// <summary>
        /// strData is checked before act because both release buttons carry Act_Rename. Without
        /// this order, "取消放生" would be sent to the server as a new nickname.
        /// </summary>
        public override void callBack(int act, String strData, object objEx)
        {
            if (Print.isPrint && Print.isPrint)
            {
                Print.printString("PetUI 子类GameListener callBack act="
                + act + ",strData=" + strData + ",objEx" + objEx);
            }

            // The cancel button of the release dialog does nothing. The rename dialog's cancel
            // uses Act_Cancel with empty strData and also matches no branch.
            if ("取消放生".Equals(strData))
            {
            }
            else if ("宠物放生".Equals(strData))
            {
                // objEx is the Pet passed when the release dialog was built in OnMyClick.
                Pet pet = (Pet)objEx;

                // Release is refused while the pet wears equipment or carries added skills. Only a
                // pet with neither is sent to the server.
                if (pet.isHaveEquip())//拥有装备
                {
                    UI_Alert.ShowAlert("请先卸下宠物所穿戴的装备", 1f);
                }
                else if(pet.isHaveSkill())//拥有宠物附加技能
                {
                    UI_Alert.ShowAlert("请先卸下宠物所装备的技能", 1f);
                }
                else
                {
                    self.SendDesertPet(pet);

                }
            }
            else if (act == (int)ListenerAct.Act_Rename)
            {
                // Renames the pet selected at confirm time, using the name carried in strData.
                self.SendRename(self.curSelectPet.Id, strData);
            }
            
        }

    }

    #region 按钮点击以及长按
    /// <summary>
    /// These remember the last clicked pet cell and title button. A repeat click on the same one is
    /// swallowed without redrawing.
    /// </summary>
    private string lastClickName = null;
    private string lastTitle = null;

    /// <summary>
    /// Toggled by each rotate-button press and read by Update every frame.
    /// </summary>
    bool isLongTouchBegin = false;

    /// <summary>
    /// Returns true once a click is handled here or forwarded to a sub-panel. While a network
    /// request is awaiting its result, all clicks are refused and false is returned.
    /// </summary>
    public bool OnMyClick(GameObject obj)
    {
        if (Print.isPrint && Print.isPrint)
        {
            Print.printString("OnCtrlClick-----------> obj.name = " + obj.name);
        }
        if (GameData.httpSender.NetNeedWaitResult())
        {
            return false;
        }
        // Title buttons are recognized by their parent's name. The first _titleNames entry that
        // the button's name starts with gives the tab index.
        if (obj.transform.parent.name.Equals("Panel-ViewTitleBtn"))
        {
            if (obj.name.Equals(lastTitle))
            {
                return true;
            }
            for (int i = 0; i < _titleNames.Length; i++)
            {
                if (obj.name.StartsWith(_titleNames[i]))
                {
                    lastTitle = obj.name;
                    ChangeViewStateByTitle(i);
                    break;
                }
            }
            return true;
        }

        // A pet cell click selects that pet, unless the same cell was the last one clicked.
        if (obj.name.StartsWith("Child-Pet-Item"))
        {
            if (obj.name.Equals(lastClickName))
            {
                return true;
            }
            lastClickName = obj.name;
            UpdateSelectListCell(obj.name, false);
            return true;
        }
        if (obj.name.Equals("Button-Close"))
        {
            DestroyUI();
            return true;
        }
        // The release button sits inside a pet cell. Its parent's name gives the pet index, and
        // that pet is selected first if it is not already.
        if ("Button-Desert".Equals(obj.name))
        {
            int petIndex = Tools.str2int(obj.transform.parent.name.Replace("Child-Pet-Item",string.Empty));

            if (!obj.transform.parent.name.Equals(lastClickName))
            {
                lastClickName = obj.transform.parent.name;
                UpdateSelectListCell(obj.transform.parent.name, false);
            }
            // Release requires more than one pet in the list, so the last remaining pet can never
            // be released.
            if (_petList.Count > 1)//当至少存在1只宠物时显示放生
            {
                if (petIndex < _petList.Count)
                {
                    Pet pet = _petList[petIndex];
                    if (pet != null)
                    {
                        string infoText = string.Format("是否将 {0} 放生|放生后宠物将消失且不可找回|[e30c0c]([-]<spr>menubg_sts24</>[e30c0c]放生前需卸下宠物所穿戴的装备与技能)[-]", pet.NameContainColor);
                        // Both buttons carry Act_Rename and are told apart by their strData. The
                        // confirm button also carries the pet, so MyGameListener can check its
                        // equipment and skills.
                        UI_Alert.ShowOperate("宠物放生", infoText, new MyGameListener((int)ListenerAct.Act_Rename, "宠物放生", pet), new MyGameListener((int)ListenerAct.Act_Rename, "取消放生"), string.Empty, null, 0);
                    }
                }
            }
            else
            {
                UI_Alert.ShowAlert("队伍中至少需要一只宠物", 1f);
            }
            
            return true;
        }
        // Any other click goes to the first active tab panel in this order: detail, cultivate,
        // train, skill, equip. Update normally keeps just one of them active.
        if (petDetailInfo && petDetailInfo.gameObject.activeSelf)
        {
            petDetailInfo.OnMyClick(obj);
            return true;
        }
        if (petCultivate && petCultivate.gameObject.activeSelf)
        {
            petCultivate.OnMyClick(obj);
            return true;
        }
        if (petTrain && petTrain.gameObject.activeSelf)
        {
            petTrain.OnMyClick(obj);
            return true;
        }
        if (petSkill && petSkill.gameObject.activeSelf)
        {
            petSkill.OnMyClick(obj);
            return true;
        }
        if (petEquip && petEquip.gameObject.activeSelf)
        {
            petEquip.OnMyClick(obj);
            return true;
        }
        return false;
    }


    /// <summary>
    /// Rotation step for Update: -2 degrees for the right button, +2 for the left.
    /// </summary>
    int _angle;
    /// <summary>
    /// Each press toggles rotation on or off and sets the direction. For example, while spinning
    /// left (on, +2), pressing the right button sets -2 and turns rotation off, so the model stops.
    /// </summary>
    public bool OnMyPress(GameObject gobj)
    {
        if (GameData.httpSender.NetNeedWaitResult())
        {
            return false;
        }
        if (Print.isPrint && Print.isPrint)
        {
            Print.printString("OnCtrlLongTouch ---> " + gobj.name);
        }
        // With no selected pet there is no model to turn, so the press is not handled.
        if (curSelectPet == null)
        {
            return false;
        }
        if (gobj.name.StartsWith("Button-RightRotate"))
        {
            _angle = -_rotateAngle;
            isLongTouchBegin = !isLongTouchBegin;
            return true;
        }
        else if (gobj.name.StartsWith("Button-LeftRotate"))
        {
            // Same toggle as the right button, written as an explicit if/else.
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

    #endregion 按钮点击结束

    #region 联网区  发送宠物放生，发送改名

    /// <summary>
    /// Set when a rename is sent; no code in this class reads it or resets it.
    /// </summary>
    private bool isSending = false;                 // 是否正在发送
    #region 发送宠物改名
    /// <summary>
    /// 发送宠物改名
    /// </summary>
    private void SendRename(int petId, string newName)
    {
        // Packet layout: opcode 1002 as a short, server time as a long, session id as UTF (empty
        // if null), pet id as an int, and the new name as UTF.
        isSending = true;
        short num = 1002;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(num);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId == null ? string.Empty : GameData.sessionId);
        dos.writeInt(petId);
        dos.writeUTF(newName);
        
        string infoDebug = petId + "," + newName;

        string sendDebugInfo = string.Format("发送宠物改名:本地参数{0}", infoDebug);
        if (Print.isPrint && Print.isPrint)
        {
            Print.printString("宠物网络请求：" + sendDebugInfo);
        }
        // infoDebug ("petId,newName", for example "12,Lucky") travels back as objEx. callBack
        // splits it on commas and reads part 1 to recover the name.
        GameData.httpSender.send(num, dos.toByteArray(), this, sendDebugInfo, infoDebug, true, 4000);
    }
    #endregion

  
    #region 发送宠物放生相关信息
    /// <summary>
    /// 发送宠物放生
    /// </summary>
    private void SendDesertPet(Pet pet)
    {
        // Same header layout as the rename request, with opcode 1036, followed only by the pet id.
        short num = 1036;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(num);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId == null ? string.Empty : GameData.sessionId);
        dos.writeInt(pet.Id);

        string sendDebugInfo = string.Format("发送宠物改名:本地参数{0}", pet.Id);
        if (Print.isPrint && Print.isPrint)
        {
            Print.printString("宠物网络请求：" + sendDebugInfo);
        }
        // The Pet object itself is passed as objEx, so callBack can find and remove it without
        // parsing any string.
        GameData.httpSender.send(num, dos.toByteArray(), this, sendDebugInfo, pet, true, 4000);
    }
    #endregion

    #region 联网回调:发送改名包回调

    /// <summary>
    /// Three-argument form required by NetListener. It does nothing here; responses are handled by
    /// the five-argument overload.
    /// </summary>
    public void callBack(int act, int result, String strData)
    {
        
    }

    /// <summary>
    /// 联网响应回调
    /// </summary>
    /// <param name="act">区分请求的哪条协议到达本回调的唯一标识（所请求协议的状态字）</param>
    /// <param name="result">联网请求结果</param>
    /// <param name="strData">联网返回的数据，若请求失败则以UIAlert显示在场景中</param>
    /// <param name="sendDebugInfo">调试信息，此值来自HttpSender.send中的sendDebugInfo参数</param>
    /// <param name="objEx">使用联网发送器的send方法传递进来的参数（详见HttpSender.send(...,objEx) ）</param>
    public void callBack(int act, int result, String strData, String sendDebugInfo, System.Object objEx)
    {
        // Any exception while handling a response is caught and only logged when printing is on,
        // so a failed UI update leaves the screen partly refreshed with no alert.
        try
        {
            if (Print.isPrint && Print.isPrint)
            {
                Print.printString("宠物网络请求:联网监听act=" + act + "(" + sendDebugInfo + "),result="
                    + result + ",netData=" + strData);
            }
            // A result of 0 means success. Any other result shows strData, the server's message,
            // as a one-second alert.
            if (result == 0)
            {
                if (act == 1002)//发送改名
                {
                    if (Print.isPrint && Print.isPrint)
                    {
                        Print.printString("改名 ： data = " + (string)objEx);
                    }
                    // The name is recovered from the "petId,newName" string sent with the request.
                    // For example, "12,Lucky" splits into ["12", "Lucky"], giving "Lucky".
                    string[] strData1 = Tools.splitStr((string)objEx, ",");
                    string name = strData1[1];
                    if (Print.isPrint && Print.isPrint)
                    {
                        Print.printString("改名 ： name = " + name);
                    }
                    if (_panelBasicInfoObj != null)
                    {
                        GameObject label = Tools.findObjInChild(_panelBasicInfoObj, "Label-Lv");
                        UILabel labelName = label.GetComponent<UILabel>();
                        // The new nickname is applied to the pet selected when the response
                        // arrives, not looked up by the id sent.
                        curSelectPet.PetNick = name;
                        // The level label is rewritten as "<level>  <nickname>", without the "Lv."
                        // prefix or the color markup that UpdateBasicInfo uses. This lasts until
                        // the next refresh.
                        labelName.text = curSelectPet.PetLv + "  " + curSelectPet.PetNick;
                        // The list cell is found by rebuilding its name from _currentPetIndex. Its
                        // name label gets the plain nickname without color markup.
                        GameObject listItem = Tools.findObjInChild(_petGridObj, string.Format("Child-Pet-Item{0:D4}", _currentPetIndex));
                        if (listItem)
                        {
                            GameObject petName = Tools.findObjInChild(listItem, "Label-Item-Name");
                            if (petName)
                            {
                                Tools.setLabelText(petName, curSelectPet.PetNick);
                            }
                        }
                        UI_Alert.ShowAlert("[00ff00]修改成功", 1f);
                        
                    }
                }
                else if (act == 1036) //发送宠物放生
                {
                    Pet pet = (Pet)objEx;
                    if (pet != null)
                    {
                        // The pet is matched by Id rather than by index, because the list may have
                        // changed between the request and the response.
                        int petIndex = _petList.FindIndex(new Predicate<Pet>(x => x.Id == pet.Id));

                        if (petIndex > -1)
                        {
                            Transform petListItem = _petGridObj.transform.FindChild(string.Format("Child-Pet-Item{0:D4}", petIndex));
                            if (petListItem)
                            {
                                // Removal happens only if the matching cell exists. The old cells
                                // are then destroyed and rebuilt, so the remaining pets get fresh,
                                // gap-free index names.
                                petListItem.gameObject.SetActive(false);
                            
                                _petList.RemoveAt(petIndex);

                                // The pet is removed from both this screen's list and the main
                                // role's pet collection, so other screens stop seeing it as well.
                                GameData.mainRole.Pets.Remove(pet);
                                // Rebuilding the list selects the first pet again. The grid is
                                // then laid out, and the scroll view is reset at the end of the
                                // frame.
                                InitPetList();
                                _petGridObj.GetComponent<UIGrid>().Reposition();
                                _petGridObj.GetComponent<UIGrid>().repositionNow = true;
                                StartCoroutine("DoRefresh");
                                UI_Alert.ShowAlert("放生成功", 1f);
                            }
                        }
                    }
                }
            }
            else
            {
                UI_Alert.ShowAlert(strData, 1f);
            }
        }
        catch (Exception e)
        {
            // Only the stack trace is logged, and only when printing is enabled.
            if (Print.isPrint && Print.isPrint)
            {
                Print.printString("宠物网络请求异常=" + e.StackTrace);
            }
        }
        finally
        {
            if (Print.isPrint && Print.isPrint)
            {
                Print.printString("联网请求处理结束");
            }
        }
    }
    #endregion 联网回调结束

    #endregion

    #region 界面刷新显示UI

    /// <summary>
    /// Any pending one-shot callback runs before the base show logic.
    /// </summary>
    public override void ShowUI()
    {
        if (callback != null)
        {
            callback.Invoke();
            callback = null;
        }
        // Called from OpenUI when the screen already exists.
        base.ShowUI();
    }

    #endregion 界面刷新UI

    #region 界面销毁处理

    /// <summary>
    /// Tab panels are closed first, then the pending callback runs, then the main UI's quick icons
    /// are refreshed, and finally the base teardown happens.
    /// </summary>
    public override void DestroyUI()
    {
        if (petTrain != null)
        {
            petTrain.Close();
        }
        if (petCultivate != null)
        {
            petCultivate.Close();
        }
        if (petDetailInfo != null)
        {
            petDetailInfo.Close();
        }
        if (petEquip != null)
        {
            petEquip.Close();
        }
        if (petSkill != null)
        {
            petSkill.Close();
        }
        // Same one-shot hook as in ShowUI; it runs at most once in total across both methods.
        if (callback != null)
        {
            callback.Invoke();
            callback = null;
        }
        MainUI.RefreshQuickUiIcon();
        base.DestroyUI();
        // Clearing self lets the next OpenUI build a new panel instead of reusing this one.
        self = null;
    }
    #endregion 界面销毁处理

    /// <summary>
    /// 对队伍里的宠物进行排序；上阵的宠物在前，各自按编号排序
    /// </summary>
    /// <param name="petList"></param>
    /// <returns></returns>
    private List<Pet> GetPetList(List<Pet> petList)
    {
        // The result is lineup pets sorted by Number, followed by the other pets sorted by Number,
        // with null entries dropped. A null or empty input returns null rather than an empty list.
        List<Pet> returnData = null;
        List<Pet> enemyPetList = null;  //上阵的宠物
        List<Pet> myPetList = null;     //背包的宠物
        // enemyPetList collects lineup pets and myPetList collects the rest. Each is created only
        // when its first pet arrives, so either may stay null.
        if (petList != null && petList.Count > 0)
        {
            foreach (Pet item in petList)
            {
                if (item != null)
                {
                    if (item.isInLineUp())
                    {
                        if (enemyPetList == null)
                        {
                            enemyPetList = new List<Pet>();
                        }

                        enemyPetList.Add(item);
                    }
                    else
                    {
                        if (myPetList == null)
                        {
                            myPetList = new List<Pet>();
                        }

                        myPetList.Add(item);
                    }


                }
            }

            // SortPetList returns a null list unchanged, which is why both lists are null-checked
            // below.
            enemyPetList = SortPetList(enemyPetList);
            myPetList = SortPetList(myPetList);

            returnData = new List<Pet>();

            if (enemyPetList != null)
            {
                foreach (Pet pet in enemyPetList)
                {
                    if (pet != null)
                    {
                        returnData.Add(pet);
                    }
                }
            }

            if (myPetList != null)
            {
                foreach (Pet pet in myPetList)
                {
                    if (pet != null)
                    {
                        returnData.Add(pet);
                    }
                }
            }


        }
        return returnData;
    }

    

    #region 对宠物列表里的宠物进行排序
    /// <summary>
    /// Binary insertion sort by Number, ascending, done in place; the same list is returned. Null
    /// entries count as int.MaxValue and move to the end. Pets with equal numbers keep their
    /// original order.
    /// </summary>
    public List<Pet> SortPetList(List<Pet> petlist)
    {
		if (petlist != null) 
		{
			int i, j, i_start, mid;
		    int n;
		    Pet Value;
		    int ValueValue;
		    int _midValue;
		    n = petlist.Count;
		    for (i = 1; i < n; i++) 
		    {
				// For each i, the binary search finds where petlist[i] belongs within the already
				// sorted prefix from 0 to i-1.
				i_start = 0;
				j = i - 1;
				Value = petlist [i];
				if (petlist [i] != null) {
					ValueValue = petlist [i].Number;
				} 
				else {
					ValueValue = int.MaxValue;
				}
				
				// An equal value moves the search to the right, which places it after existing
				// equal values. For example, inserting 2 into [2,5,9]: mid = 1 (5) narrows j to 0,
				// then mid = 0 (2) is not greater, so i_start becomes 1, giving [2,2,5,9].
				while (j >= i_start)
		        {
		            mid = (i_start + j) / 2;
					if (petlist [mid] != null) {
						_midValue = petlist [mid].Number;
					} 
					else {
						_midValue = int.MaxValue;
					}
					if (ValueValue < _midValue)
		            {
		                j = mid - 1;
		            }
		            else
		            {
		                i_start = mid + 1;
		            }
		            
		        }
		        
				// Entries from i_start to i-1 shift right by one to open the slot. The value was
				// saved in Value beforehand because this overwrites petlist[i].
				for (int jj = i - 1; jj >= i_start; jj--) {
					petlist[jj + 1] = petlist[jj];
				}
					
				petlist [i_start] = Value;
		    }
		}
	    return petlist;
	}
	#endregion
	
    #region 绘制宠物【元灵】等级选择 （初始等级1级，最大等级30级） 5星：1  4星：5级  3星：15级  2星：25级  1星：30

    /// <summary>
    /// 绘制宠物【元灵】等级选择 （初始等级1级，最大等级30级） 5星：1  4星：5级  3星：15级  2星：25级  1星：30
    /// </summary>
    public static int PaintPetStartLevel(GameObject starsContainer,Pet pet = null,int petNum = 0)
    {
        // Returns the number of star sprites activated. It is 0 when the container is missing or
        // no star level is found, because a null pet with a petNum of 0 gives level 0.
        int returnData = 0;
        if (starsContainer)
        {
            int starLeve = 0;
            // A given pet wins over petNum. petNum is only looked up when no pet is passed.
            if (pet != null)
            {
                starLeve = pet.StarLevel;
            }
            else if (petNum != 0)
            {
                starLeve = Pet.GetPetStarLevel(petNum);
            }

            bool isLevel = starLeve / 5 > 0 ? true : false;
            // gold is the number of stars above five. For example, level 7 gives 2 and level 3
            // gives -2.
            int gold = starLeve - 5;

            GameObject obj = null;
            // There are five slots, Sprite-1 to Sprite-5. Each is first reset to "menubg_sts06"
            // before the branch below decides whether to recolor it or hide it.
            for (int i = 1; i < 6; i++)
            {
                obj = Tools.findObjInChild(starsContainer, string.Format("Sprite-{0}", i));
                Tools.setSpriteContent(obj, "menubg_sts06");
                // Above level five, all five slots are shown and the first gold of them switch to
                // "menubg_sts03". For example, level 7 shows two "menubg_sts03" and three
                // "menubg_sts06", and returns 5.
                if (gold > 0)//金色
                {
                    if (i <= gold)
                    {
                        Tools.setSpriteContent(obj, "menubg_sts03");
                    }
                    obj.SetActive(true);
                    returnData++;
                }
                else//银色
                {
                    // At level five or below, only the first starLeve slots are shown. For
                    // example, level 3 shows Sprite-1 to Sprite-3 and returns 3.
                    if (i <= starLeve)
                    {
                        obj.SetActive(true);
                        returnData++;
                    }
                    else
                    {
                        obj.SetActive(false);
                    }
                }
            }
        }
        return returnData;
    }
    #endregion 
    /// <summary>
    /// 设置宠物AP值显示
    /// </summary>
    /// <param name="starsContainer"></param>
    /// <param name="starLeve"></param>
    public static void PaintPetApLevel(GameObject starsContainer, int starLeve)
    {

        // starLeve is counted in halves: each pair of points draws one full icon, and an odd
        // leftover draws one half icon.
        if (starsContainer)
        {
            // For example, 5 gives large = 2 and remain = 1. Sprite-1 and Sprite-2 get
            // "menubg_sts36", Sprite-3 gets "menubg_sts37", and Sprite-4 to Sprite-6 are hidden.
            int remain = starLeve % 2;
            int large = starLeve / 2;
            GameObject obj = null;
            // There are six slots, so any value of 12 or more shows six full icons, and the
            // leftover half is dropped.
            for (int i = 1; i <= 6; i++)
            {

                obj = Tools.findObjInChild(starsContainer, string.Format("Sprite-{0}", i));
                if (obj)
                {
                    // Zero or a negative value hides every slot, but the container itself is still
                    // activated below.
                    if (starLeve > 0)
                    {
                        if (i <= large)
                        {
                            Tools.setSpriteContent(obj, "menubg_sts36");
                            obj.GetComponent<UISprite>().MakePixelPerfect();
                            obj.SetActive(true);
                        }
                        else if (i == large + 1)
                        {
                            if (remain > 0)
                            {
                                Tools.setSpriteContent(obj, "menubg_sts37");
                                obj.GetComponent<UISprite>().MakePixelPerfect();
                                obj.SetActive(true);
                            }
                            else
                            {
                                obj.SetActive(false);
                            }

                        }
                        else
                        {
                            obj.SetActive(false);
                        }
                    }
                    else
                    {
                        obj.SetActive(false);
                    }
                }   
            }
            // The container is shown even when every icon inside it is hidden.
            starsContainer.SetActive(true);
        }
    }
    /// <summary>
    /// 绘制宠物属性
    /// </summary>
    /// <param name="elementContainer"></param>
    /// <param name="petNum"></param>
    public static void UpdateElementContent(GameObject elementContainer, int petNum)
    {
        // Each entry is [element type, value]. A null result hides the whole container.
        int[][] elementValues = Pet.GetElementAttrByNum(petNum);
        GameObject lb = null;
        if (!elementContainer)
        {
            return;
        }
        if (Print.isPrint && Print.isPrint)
        {
            Print.printString("elementContainer = " + elementContainer+"  elementValues = "+elementValues);
        }
        if (elementValues != null)
        {
            elementContainer.SetActive(true);
            GameObject obj;
            // There are two fixed slots here named Element-0 and Element-1, zero-based, unlike the
            // Child-Attr1 and Child-Attr2 slots in UpdateBasicInfo. Slots beyond the available
            // entries are hidden.
            for (int i = 0; i < 2; i++)
            {
                // For example, a pet with one element fills Element-0 with its icon, value and
                // name, and hides Element-1.
                obj = Tools.findObjInChild(elementContainer, string.Format("Element-{0}", i));
                if (i < elementValues.Length)
                {
                    lb = Tools.findObjInChild(obj, "Sprite-Icon");
                    Tools.setSpriteContent(lb, RoleBase.GetElementIconName(elementValues[i][0]));
                    lb = Tools.findObjInChild(obj, "Label-Value");
                    Tools.setLabelText(lb, elementValues[i][1].ToString(), false);

                    lb = obj.transform.FindChild("Label-Name").gameObject;
                    Tools.setLabelText(lb, GameTools.GetElementNameByType((GameTools.ElementType)elementValues[i][0]));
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
            // No element data for this pet number, so the whole element area is hidden.
            elementContainer.SetActive(false);
        }
    }


}
