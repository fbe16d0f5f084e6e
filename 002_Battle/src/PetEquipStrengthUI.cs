using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sdk;

/// <summary>
/// Pet equipment strengthening screen. The left panel lists the main role's bagged pets three per
/// row, the right panel lists the chosen pet's equipment with rune stone costs, and a strength
/// sub-panel shows the next level and sends the upgrade request. One live instance is kept in self,
/// which Awake sets and DestroyUI clears. Clicks arrive through TouchCenter while the panel is
/// enabled, and request results arrive through the five-argument callBack.
/// </summary>
public class PetEquipStrengthUI : UI, NetListenerEx , NetListener ,TouchListener {
    private const string TAG = "PetEquipStrengthUI ";
    //唯一对象
    private static PetEquipStrengthUI self;

    /// <summary>
    /// Inspector-assigned panel roots. AwakeView and UpdateSelectPet check them for null before
    /// building their half of the screen.
    /// </summary>
    public GameObject _leftPanelObj;
    public GameObject _rightPanelObj;
    /// <summary>
    /// Secondary panel that UpdateStrengthView fills and shows. Button-Back hides it, and so does a
    /// strengthen result that reaches max level.
    /// </summary>
    public GameObject _strengthPanelObj;//强化界面

    //当前选中的宠物
    private Pet _curSelectPet;
    //当前宠物的装备列表  与  equipList,是同一个列表
    List<GameObject> equipObjects;


    //主角的宠物列表
    private List<Pet> _petList;

    //动画特效
    private GameObject pfbSelectAnim;
    //列表信息预制
    private GameObject pfbPetRowObj;
    //装备信息预制
    private GameObject pfbEquipCell;

    //装备列表
    private GameObject equipListObj;
    //装备容器
    private GameObject equipGridObj;
    //当前选中的宠物物体
    private GameObject curSelectPetObj;
    //宠物选择部分
    private GameObject petSelectPanelObj;
    //宠物显示列表
    private GameObject petListObj;
    //宠物容器
    private GameObject petGridObj;

    private bool isRefreshEquipList;
    private bool isRefreshEquipCell;

    //当前宠物的头像
    GameObject curSelectPetIcon;
    //当前宠物的名字
    GameObject curSelectPetName;
    //当前宠物的等级
    GameObject curSelectPetLv;

    //使用UILink，让选中宠物，显示该宠物，之前选中宠物，恢复状态

    GameObject selectAnim;
    //动画特效的头部配置 selectAnimSp
    UISprite selectAnimSp;

    /// <summary>
    /// Placeholders shown when the pet list or the chosen pet's equipment list is empty. They are
    /// looked up only when not yet held and are kept across refreshes.
    /// </summary>
    GameObject nothingPet;
    GameObject nothingEquip;

    /**装备界面的滚动条.*/
    private UIScrollBar equipScrollBar;
    /**
     * 上一次点击界面的按钮名.
     */
    private string lastClickName;
    /// <summary>
    /// Equipment picked with Button-Goto-Strength. Button-Strength, the 1011 result handler and
    /// MyGameListener all act on this one object.
    /// </summary>
    Pet_Equip curSelectEquip;
    /// <summary>
    /// Cost stored by UpdateStrengthView and subtracted from the role's stones on a successful 1011
    /// result. It therefore reflects the equipment last shown in the sub-panel.
    /// </summary>
    int _selectNeedSpend;

    public PetEquipStrengthUI() { }
    //查询宠物是否在列表里，在就返回对应的pet，否则返回一个宠物
    private Pet GetCurSelectPet(int petId)
    {
        // An id of zero or less returns the first pet, and a positive id returns the matching pet.
        // An empty or null list, or an id not found, returns null. For example, petId 0 with three
        // pets gives _petList[0].
        if (_petList != null && _petList.Count > 0)
        {
            if (petId <= 0)
            {
                return _petList[0];
            }
            foreach (Pet _pet in _petList)
            {
                if (_pet != null && _pet.Id == petId)
                {
                    return _pet;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 获取自身的实例.
    /// </summary>
    /// <returns>唯一的实例.</returns>
    public static PetEquipStrengthUI GetInstance() {
        return self;
    }

    /// <summary>
    /// On first use the panel is built from its prefab, and the new object's Awake fills self
    /// before UISet reads it. Otherwise the existing panel is just reactivated. Either way it is
    /// registered with UIManager under id, with preUI passed through.
    /// </summary>
    public static UI OpenUI(int id, UI preUI = null, System.Object objEx = null) {
        if (GetInstance() == null){
            GameObject go = UIManager.MakeUI ("UI/Prefabs/Panel-PetEquipStrength", GameRoot.root_AllUI);
            go.name = "Panel-PetEquipStrength";
            // Applies layer 23 to the whole hierarchy, not only the root object.
            Tools.setLayerRecursively (go, 23);
        } else {
            GetInstance().gameObject.SetActive(true);
        }
        UIManager.UISet (id, self, preUI);
        return self;
    }
    void Awake() {
        // Stores the shared instance, then takes the three clone templates from the Child-Prefab
        // child. If that child or its named objects are absent, the templates stay null and later
        // AddChild calls have nothing to clone.
        self = this;
        foreach (Transform transform in this.gameObject.transform)
        {
            if (transform.name.Equals("Child-Prefab"))
            {
                GameObject childObj = transform.gameObject;
                pfbSelectAnim = Tools.findObjInChild(childObj, "Sprite");
                pfbPetRowObj = Tools.findObjInChild(childObj, "Panel-Child-Line");
                pfbEquipCell = Tools.findObjInChild(childObj, "Panel-Equip");
            }
        }
        // 为了初始化就有数据,先默认的取主角宠物列表
        this._petList = Pet.GetPetsByState(GameData.mainRole,Position_Pet.Position_InBag, Pet.Pet_STATE.STATUS_NONE);
    }
    void OnEnable()
    {
        // OnMyClick only receives clicks while the panel is active, since the listener is added
        // here and removed in OnDisable.
        TouchCenter.registerListener(this);
    }
    void OnDisable()
    {
        TouchCenter.unRegisterListener(this);
    }
    void Start() {
        // AwakeView builds both lists first. DoInitRefresh then waits to the end of the frame, so
        // the scroll views reset after this frame's layout changes.
        AwakeView();
        StartCoroutine("DoInitRefresh");
    }
    void InitEquipList()
    {
        // Looks up the equipment list and grid and starts an empty tracking list. UpdateEquipList
        // adds cells to equipObjects, so this must run before it.
        if (_rightPanelObj)
        {
            if (!nothingEquip)
            {
                nothingEquip = _rightPanelObj.transform.FindChild("Nothing-Equip").gameObject;
            }
            equipListObj = _rightPanelObj.transform.FindChild("Panel-EquipList").gameObject;
            equipGridObj = equipListObj.transform.FindChild("Child-EquipGrid").gameObject;
            equipObjects = new List<GameObject>();
        }
    }
    // 界面的初始化
    void AwakeView() {
        // Order matters here. InitPetList highlights the first pet through SetSelectParent, which
        // sets curSelectPetObj. UpdateSelectPet then reads the Pet from that object, so
        // _curSelectPet is set before UpdateEquipList needs it.
        if (_leftPanelObj != null)
        {
            petSelectPanelObj = Tools.findObjInChild(_leftPanelObj, "Panel-Pet-Select");
            if (nothingPet == null)
            {
                nothingPet = Tools.findObjInChild(_leftPanelObj, "Nothing-Pet");
            }
            petListObj = Tools.findObjInChild(petSelectPanelObj, "Panel-PetList");
            petGridObj = Tools.findObjInChild(petListObj, "Child-PetGrid");
            //创建列表显示
            InitPetList();
            UpdateSelectPet(curSelectPetObj);
        }
        if (_rightPanelObj != null)
        {
            //List左右的界面
            InitEquipList();
            UpdateEquipList();
        }
    }
    //选中的宠物，宠物的图片
    private void UpdateSelectPet(GameObject selectPetObj) {
        // The icon, level label and name label are looked up on first call and cached in fields.
        if (_leftPanelObj != null)
        {
            if (!curSelectPetIcon)
            {
                curSelectPetIcon = _leftPanelObj.transform.FindChild("Texture-Cur-PetIcon").gameObject;
            }
            if (!curSelectPetLv)
            {
                curSelectPetLv = _leftPanelObj.transform.FindChild("Label-Cur-Lv").gameObject;
            }
            if (!curSelectPetName)
            {
                curSelectPetName = _leftPanelObj.transform.FindChild("Label-Cur-Name").gameObject;
            }
            //因为这里存储的宠物的宠物ID，而宠物是克隆的，所以要从UILink查找该游戏物体对应的宠物
            if (curSelectPetObj)
            {
                // The Pet is read from the UILink on curSelectPetObj, where InitPetList stored it
                // as MySprite when the cell was built.
                _curSelectPet = ((UILink)curSelectPetObj.GetComponent<UILink>()).MySprite as Pet;
            }

            // With no pet, the icon is hidden and the labels read Lv.0 and an empty name.
            if (_curSelectPet != null)
            {
                curSelectPetIcon.SetActive(true);
                Tools.setTextureContent(curSelectPetIcon, _curSelectPet.IconPath);
                Tools.setLabelText(curSelectPetLv, string.Format("Lv.{0}", _curSelectPet.PetLv));
                Tools.setLabelText(curSelectPetName, _curSelectPet.PetNick);
            }
            else
            {
                curSelectPetIcon.SetActive(false);
                Tools.setLabelText(curSelectPetLv, "Lv.0");
                Tools.setLabelText(curSelectPetName, string.Empty);
            }

        }
    }
    //动画特效和父类
    private void SetSelectParent(GameObject parent, bool isShow) {
        // A null parent changes nothing. Otherwise the cell becomes curSelectPetObj and the single
        // highlight sprite moves under it. The highlight is cloned from pfbSelectAnim only when
        // none is held yet, so one highlight serves every selection.
        if (parent != null) {
            curSelectPetObj = parent;
            if (selectAnim != null)
            {
                selectAnim.SetActive(isShow);
                // Setting transform.parent keeps the world transform. Local position, scale and
                // rotation are therefore reset so the highlight lines up with the cell's
                // Texture-Icon.
                selectAnim.transform.parent = parent.transform;
                selectAnim.transform.localPosition = Tools.findObjInChild(parent, "Texture-Icon").transform.localPosition;
                selectAnim.transform.localScale = Vector3.one;
                selectAnim.transform.localRotation = Quaternion.identity;
                if (selectAnimSp == null)
                {
                    selectAnimSp = selectAnim.GetComponent<UISprite>();
                }
                // Depth 3 makes NGUI draw the highlight over widgets of lower depth in the same
                // panel.
                selectAnimSp.depth = 3;
                Vector4 v = selectAnimSp.drawingDimensions;
                v.Set(selectAnimSp.drawingDimensions.x, selectAnimSp.drawingDimensions.y, 80, 80);
            }
            else
            {
                // First selection with no highlight yet: NGUITools.AddChild clones the template
                // under the cell, then it is sized and placed like the reparented case.
                selectAnim = NGUITools.AddChild(parent, pfbSelectAnim);
                if (selectAnimSp == null)
                {
                    selectAnimSp = selectAnim.GetComponent<UISprite>();
                }
                selectAnimSp.depth = 3;
                Vector4 v = selectAnimSp.drawingDimensions;
                v.Set(selectAnimSp.drawingDimensions.x, selectAnimSp.drawingDimensions.y, 80, 80);
                selectAnim.transform.localPosition = Tools.findObjInChild(parent, "Texture-Icon").transform.localPosition;
                selectAnim.SetActive(true);
            }
        }
    }
    //创建宠物列表
    private void InitPetList() {
        if (_leftPanelObj != null)
        {
            // The placeholder starts hidden and is shown only in the empty-list branch below.
            nothingPet.SetActive(false);
            if (Print.isPrint) { Print.printString("宠物 数量: " + _petList.Count); }
            if (petSelectPanelObj != null)
            {
                // Reuses a Sprite found under the pet list as the highlight when no highlight is
                // held.
                if (selectAnim == null)
                {
                    selectAnim = Tools.findObjInChild(petListObj, "Sprite");
                }
                UIGrid gridPanel = petGridObj.GetComponent<UIGrid>();
                List<Transform> childList = new List<Transform>();
                // Children are first copied to a separate list and then destroyed. This way
                // DestroyImmediate does not change childCount or shift indices while the transform
                // is being walked.
                for (int i = 0; i < petGridObj.transform.childCount; i++)
                {
                    childList.Add(petGridObj.transform.GetChild(i));
                }
                for (int i = 0; i < childList.Count; i++)
                {
                    GameObject.DestroyImmediate(childList[i].gameObject);
                }
                if (Print.isPrint) { Print.printString(" pfbPetRowObj = " + pfbPetRowObj + "   petGridObj = " + petGridObj); }
                GameObject cell = null;
                GameObject pfbObj = null;
                if (_petList != null && _petList.Count > 0)
                {
                    // The row count rounds up. For example, 7 pets give 7 / 3 = 2 plus 1 for the
                    // remainder, so 3 rows; the last row shows one cell and hides two.
                    int mod = _petList.Count % 3;//每行3个
                    int rowCount = _petList.Count / 3 + (mod > 0 ? 1 : 0);

                    Transform childTran;
                    for (int i = 0; i < rowCount; i++)
                    {
                        pfbObj = NGUITools.AddChild(petGridObj, pfbPetRowObj);
                        pfbObj.name = string.Format("Panel-Child-Line{0}", i);
                        if (pfbObj != null)
                        {
                            for (int j = 0; j < 3; j++)
                            {
                                childTran = pfbObj.transform.FindChild(string.Format("Item-Pet-{0}", j));
                                // The flat index j + 3 * i maps slot j of row i into the pet list.
                                // Slots past the end are hidden, while a null pet leaves its slot
                                // untouched.
                                if (j + 3 * i < _petList.Count)
                                {
                                    if (_petList[j + 3 * i] != null)
                                    {
                                        // The pet at index 0 gets the highlight and becomes
                                        // curSelectPetObj by default.
                                        if (j + 3 * i == 0)
                                        {
                                            SetSelectParent(childTran.gameObject, true);
                                        }
                                        cell = childTran.FindChild("Label-Lv").gameObject;
                                        Tools.setLabelText(cell, string.Format("Lv.{0}", _petList[j + 3 * i].PetLv));
                                        cell = childTran.FindChild("Label-Name").gameObject;
                                        Tools.setLabelText(cell, _petList[j + 3 * i].PetNick);
                                        cell = childTran.FindChild("Texture-Icon").gameObject;
                                        Tools.setTextureContent(cell, _petList[j + 3 * i].IconPath);
                                        // The Item-Pet#index name is what OnMyClick matches with
                                        // StartsWith to recognise pet clicks.
                                        childTran.name = string.Format("Item-Pet#{0}", j + 3 * i);
                                        // The cell's UILink carries the Pet itself, so
                                        // UpdateSelectPet can recover it from the clicked object.
                                        childTran.GetComponent<UILink>().MySprite = _petList[j + 3 * i];
                                        childTran.gameObject.SetActive(true);
                                    }
                                }
                                else
                                {
                                    childTran.gameObject.SetActive(false);
                                }
                            }

                        }
                        pfbObj.SetActive(true);
                    }
                    // Reposition lays out the new rows. It runs only when at least one pet exists.
                    gridPanel.Reposition();
                }
                else if (nothingPet != null)
                {
                    nothingPet.SetActive(true);
                }
            }
        }
    }

    private void UpdateEquipList() {
        // Does nothing when no pet is selected, leaving any existing cells in place.
        if (_curSelectPet != null){
            //更新内存
            PetEquipBox petEquipBox;
            // flag stays -1 unless at least one box is filled. It then decides whether the
            // Nothing-Equip placeholder is shown or hidden.
            int flag = -1;
            //清除已经存在的内容
            if (equipObjects != null && equipObjects.Count > 0) {
                for (int i = 0; i < equipObjects.Count; i++) {
                    GameObject.DestroyImmediate(equipObjects[i]);
                }
                equipObjects.Clear();
            }
            //添加装备的信息
            for (int i = 0; i < _curSelectPet._petEquipBoxList.Count; i++) {
                petEquipBox = _curSelectPet._petEquipBoxList[i];
                // A box counts as filled when it holds an equipment object or a nonzero id. If it
                // holds only an id, the cell's UILink gets null and UpdateEquipListCell hides that
                // cell.
                if (petEquipBox.petEquip != null || petEquipBox.petEquipId != 0) {
                    flag = 1;
                    //进行克隆
                    GameObject equipObj = NGUITools.AddChild(equipGridObj, pfbEquipCell);
                    // Cells are named by box index and appended to equipObjects in box order.
                    equipObj.name = string.Format("Child-Equip-{0}", i);
                    equipObjects.Add(equipObj);
                    equipObj.GetComponent<UILink>().MySprite = petEquipBox.petEquip;
                    UpdateEquipListCell(equipObj);
                }
            }
            if (Print.isPrint) { Print.printString("flag ======== > " + flag); }
            if (flag < 0)
            {
                nothingEquip.SetActive(true);
            }
            else
            {
                nothingEquip.SetActive(false);
            }
            equipGridObj.GetComponent<UIGrid>().Reposition();
            // Resetting the scroll position is deferred to the end of the frame in DoEquipRefresh,
            // after the Reposition above.
            StartCoroutine("DoEquipRefresh");
        }
    }
    //初始化后重置滚动位置
    IEnumerator DoInitRefresh()
    {
        //下一帧执行
        yield return new WaitForEndOfFrame();
        // Runs once after Start, so that both scroll views reset after this frame's layout
        // changes.
        equipListObj.GetComponent<UIScrollView>().ResetPosition();
        petListObj.GetComponent<UIScrollView>().ResetPosition();
    }
    //协同
    IEnumerator DoEquipRefresh()
    {
        //下一帧执行
        yield return new WaitForEndOfFrame();
        equipListObj.GetComponent<UIScrollView>().ResetPosition();
    }
    //装备信息 更新
    void UpdateEquipListCell(GameObject container)
    {
        if (container != null)
        {
            // The cell's UILink holds the Pet_Equip assigned in UpdateEquipList. A null value
            // hides the whole cell.
            Pet_Equip equip = ((Pet_Equip)((UILink)container.GetComponent<UILink>()).MySprite);
            if (Print.isPrint) { Print.printString("container.name -- > " + container.name + " eq = " + equip); }
            if (equip != null)
            {
                // The owned stone count is read from the main role for each cell and compared with
                // the cost of the next level.
                int haveStonNum=GameData.mainRole.PetEquipRunesStones;//拥有
                GameObject childObj;
                container.SetActive(true);
                childObj = Tools.findObjInChild(container, "Label-Name");
                Tools.setLabelText(childObj, equip.Name, false);
                childObj = Tools.findObjInChild(container, "Label-StrengthLv");
                Tools.setLabelText(childObj, string.Format("强化等级: {0}", equip.StrengthLv.ToString()));
                childObj = Tools.findObjInChild(container, "Texture-EquipIcon");
                Tools.setTextureContent(childObj, equip.IconPath);

                childObj = Tools.findObjInChild(container, "Label-Need");
                // At or above max level, the cost label and Goto button are hidden and the
                // Sprite-Max mark shows. Below max it is the reverse, and the cost label is
                // filled.
                if (equip.StrengthLv >= equip.GetMaxStrengthLv()){
                    childObj.SetActive(false);
                    childObj = Tools.findObjInChild(container, "Sprite-Max");
                    childObj.SetActive(true);
                    childObj = Tools.findObjInChild(container, "Button-Goto-Strength");
                    childObj.SetActive(false);
                } else {
                    childObj.SetActive(true);

                    int needStonNum=equip.GetNextStrengthLvNeed();
                    string labStrNum=String.Empty;
                    // The cost reads have/need. For example, 3/5 uses the first color tag, while
                    // 5/5 or 7/5 uses the second, because equal counts are enough.
                    if (haveStonNum<needStonNum) {
                        labStrNum=String.Format("符石:[e30c0c]{0}/{1}[-]",haveStonNum,needStonNum);
                    } else {
                        labStrNum=String.Format("符石:[ffffff]{0}/{1}[-]",haveStonNum,needStonNum);
                    }

                    Tools.setLabelText(childObj, labStrNum, false);
                    childObj = Tools.findObjInChild(container, "Sprite-Max");
                    childObj.SetActive(false);
                    childObj = Tools.findObjInChild(container, "Button-Goto-Strength");
                    childObj.SetActive(true);
                }
                container.SetActive(true);
            } else {
                container.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Fills the strength sub-panel for eq and shows it; a null eq returns at once. It also stores
    /// the next level's cost in _selectNeedSpend, which the success handler deducts.
    /// </summary>
    private void UpdateStrengthView(Pet_Equip eq){
        if (eq == null){
            return;
        }
        if (_strengthPanelObj != null){
            GameObject obj;
            GameObject panelContent = _strengthPanelObj.transform.FindChild("PanelContent").gameObject;
            obj = panelContent.transform.FindChild("Label-Name").gameObject;
            // The name is prefixed with the quality color tag that Equip_Com returns for
            // eq.ColorQuality.
            Tools.setLabelText(obj, Equip_Com.GetColorByQualNum((int)eq.ColorQuality) + eq.Name, false);
            obj = panelContent.transform.FindChild("Texture-Icon").gameObject;
            Tools.setTextureContent(obj, eq.IconPath);
            GameObject needPanel = panelContent.transform.FindChild("Panel-Spend").gameObject;
            obj = Tools.findObjInChild(needPanel, "Label-Spend");
            _selectNeedSpend=eq.GetNextStrengthLvNeed();
            String strNeedMoney=String.Empty;
            // The first color tag is used only when the cost is strictly above the stones owned.
            // This matches the check that Button-Strength makes before sending.
            if (_selectNeedSpend>GameData.mainRole.PetEquipRunesStones) {
                strNeedMoney=String.Format("[e30c0c]{0}/{1}[-]",GameData.mainRole.PetEquipRunesStones,_selectNeedSpend);
            } else {
                strNeedMoney=String.Format("[ffffff]{0}/{1}[-]",GameData.mainRole.PetEquipRunesStones,_selectNeedSpend);
            }
            Tools.setLabelText(obj,strNeedMoney);

            GameObject lvPanel = panelContent.transform.FindChild("Panel-Level").gameObject;

            obj = Tools.findObjInChild(lvPanel, "Label-Lv-1");
            // Shows the current level and the one after it. For example, level 4 shows 4 and 5.
            Tools.setLabelText(obj, eq.StrengthLv.ToString());

            obj = Tools.findObjInChild(lvPanel, "Label-Lv-2");
            Tools.setLabelText(obj, (eq.StrengthLv + 1).ToString());

            GameObject attrPanel = panelContent.transform.FindChild("Panel-Attr").gameObject;
            // Up to four attribute rows are filled. Row i shows the name of attribute type i and
            // the two values GetEquipAttrByType returns with false and then true. Rows at or past
            // OwnAttrValue.Length are hidden.
            for (int i = 0; i < 4; i++)
            {
                GameObject childObj = Tools.findObjInChild(attrPanel, string.Format("Child-Attr-{0}", i));
                if (childObj != null)
                {
                    if (i < eq.OwnAttrValue.Length)
                    {
                        //名称
                        obj = Tools.findObjInChild(childObj, "Label");
                        Tools.setLabelText(obj, Pet.GetAttrNameByType((GameTools.ROLE_BASE_ATTR)eq.EquipOwnAttrType[i]), false);
                        //第一个属性
                        obj = Tools.findObjInChild(childObj, "Label-1");
                        Tools.setLabelText(obj, eq.GetEquipAttrByType((GameTools.ROLE_BASE_ATTR)eq.EquipOwnAttrType[i], false).ToString(), false);
                        //第二个属性
                        obj = Tools.findObjInChild(childObj, "Label-2");
                        Tools.setLabelText(obj, eq.GetEquipAttrByType((GameTools.ROLE_BASE_ATTR)eq.EquipOwnAttrType[i], true).ToString(), false);

                        childObj.SetActive(true);
                    }
                    else
                    {
                        childObj.SetActive(false);
                    }
                }
            }

            _strengthPanelObj.SetActive(true);
        }
    }

    /// <summary>
    /// Clearing self makes the next OpenUI build a new panel from the prefab instead of
    /// reactivating this one.
    /// </summary>
    public override void DestroyUI() {
        base.DestroyUI ();
        //..释放顺序.
        self = null;
    }

    /// <summary>
    /// 在本地处理消息监听.
    /// </summary>
    /// <returns><c>true</c>, if click was oned, <c>false</c> otherwise.</returns>
    /// <param name="obj">Object.</param>
    public bool OnMyClick(GameObject obj) {
        if (Print.isPrint) { Print.printString("监听 : obj.name = " + obj.name); }
        // While httpSender reports it is waiting for a result, every click returns false and is
        // left unhandled.
        if (GameData.httpSender.NetNeedWaitResult())
        {
            //如果是在联网等待结果过程中
            return false;
        }
        // With no equipment picked, this does nothing. If the next level costs more stones than
        // the role owns, it shows an alert. Otherwise it sends request 1011 with the equipment id.
        // Every path returns true.
        if (obj.name.Equals("Button-Strength"))
        {
            if (Print.isPrint) { Print.printString("监听 : obj.parent.name = " + obj.transform.parent.name); }
            if (curSelectEquip != null)
            {
                if (curSelectEquip.GetNextStrengthLvNeed() > GameData.mainRole.PetEquipRunesStones)
                {
                    UI_Alert.ShowAlert("强化使用的[e30c0c]符石[ffffff]数量不足", 1.0f);
                    return true;
                }
                else
                {
                    SendStrength(curSelectEquip.Id);
                    return true;
                }
            }
            return true;
        }
        else if (obj.name.Equals("Button-Close"))
        {
            this.DestroyUI();
            return true;
        }
        else if (obj.name.StartsWith("Item-Pet#"))
        {
            // Pet cell click: moves the highlight to the cell, which sets curSelectPetObj. It then
            // reloads the Pet from that cell's UILink and rebuilds the equipment list for it.
            SetSelectParent(obj, true);
            string name = obj.name;
            int rowIndex = Tools.str2int(name.Replace("Item-Pet#", string.Empty));
            UpdateSelectPet(obj);
            UpdateEquipList();
            return true;
        }
        else if (obj.name.Equals("Button-Goto-Strength"))
        {
            //打开强化界面
            curSelectEquip = ((Pet_Equip)((UILink)obj.transform.parent.GetComponent<UILink>()).MySprite);
            UpdateStrengthView(curSelectEquip);
            return true;
        }
        else if (obj.name.Equals("Button-Back"))
        {
            // Button-Back hides the object two levels above the button.
            obj.transform.parent.parent.gameObject.SetActive(false);
            return true;
        }
        // Names matching no branch return false.
        return false;
    }
    /*
     * press事件.
     */
    public bool OnMyPress(GameObject obj) {
        return false;
    }

    /// <summary>
    /// 通知回调-这个最终调用.
    /// </summary>
    /// <param name="act">Act.</param>
    /// <param name="result">Result.</param>
    /// <param name="strData">String data.</param>
    public void callBack(int act, int result, string strData){
    }

    //联网监听
    public void callBack(int act, int result, String strData, String sendDebugInfo, System.Object objEx){
        
    	try
    	{
            if (Print.isPrint) { Print.printString("宠物装备强化网络请求:联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",netData=" + strData); }
            // A nonzero result shows strData as an alert. On success, only act 1011 is handled.
            if (result == 0)
            {
                if (act == 1011)
                {
                    //强化成功
                    PetEquipBox petEquipBox;
                    bool isMax = false;
                    // Walks the chosen pet's boxes to find the one holding curSelectEquip. For
                    // that box it deducts the stored cost, raises the level by one and shows an
                    // alert. Cells are redrawn by box index along the way, so their stone counts
                    // reflect the deduction.
                    for (int i = 0; i < _curSelectPet._petEquipBoxList.Count; i++)
                    {
                        petEquipBox = _curSelectPet._petEquipBoxList[i];
                        if (petEquipBox.petEquip != null && petEquipBox.petEquip.Equals(curSelectEquip))
                        {//消耗符石
                            // The deduction uses the cost stored when the sub-panel was last
                            // filled, not a fresh lookup.
                            GameData.mainRole.PetEquipRunesStones-=_selectNeedSpend;
                            petEquipBox.petEquip.SetStrengthLv(petEquipBox.petEquip.StrengthLv + 1);
                            // On reaching max, the sub-panel is closed after the loop. Otherwise
                            // it is refilled for the next level, which also stores the new cost.
                            if (curSelectEquip.StrengthLv >= curSelectEquip.GetMaxStrengthLv())
                            {
                                isMax = true;
                            }
                            if (isMax)
                            {
                                UI_Alert.ShowAlert(petEquipBox.petEquip.Name + "已强化至[e30c0c]+顶峰了", 1.0f);
                            }
                            else
                            {
                                UI_Alert.ShowAlert(petEquipBox.petEquip.Name + "已强化至[e30c0c]+" + petEquipBox.petEquip.StrengthLv, 1.0f);
                                UpdateStrengthView(petEquipBox.petEquip);
                            }
                        }
                        // The bound check stops indexing when there are more boxes than cells.
                        if (i < equipObjects.Count)
                        {
                            UpdateEquipListCell(equipObjects[i]);
                        }
                    }
                    if (isMax)
                    {
                        if (Print.isPrint) { Print.printString("关闭二级界面"); }
                        _strengthPanelObj.SetActive(false);
                    }
                }
            }
            else
            {
                UI_Alert.ShowAlert(strData.ToString().ToString(), 1.0f);
            }
            return;
        }
    	catch (Exception e)
    	{
            // Any exception is logged with its stack trace and then swallowed. The finally block
            // logs completion on every path.
            if (Print.isPrint) { Print.printString("宠物装备强化网络请求捕捉异常  =" + e.StackTrace); }
            return;
		}
		finally
		{
            if (Print.isPrint)
            {
                Print.printString("联网请求处理结束");
            }
		}
	}
    /**
     * 与服务器交互开始.
     */
    //发送强化装备
    void SendStrength(int equipId){
        // Request layout: act as a short, server time as a long, the session id as UTF (empty when
        // null), then the equipment id as an int.
        short act = 1011;
        Sdk.DataOutputStream outData = new Sdk.DataOutputStream();
        outData.writeShort(act);
        outData.writeLong(GameData.GetServerTime());
        outData.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        outData.writeInt(equipId);
        
        string checkParam = "["+equipId+"]";
        String sendDebugInfo = "发送宠物升级技能:本地参数" + checkParam;
        if (Print.isPrint) { Print.printString("宠物网络请求：" + sendDebugInfo); }
        // This object is passed as the listener, so the reply reaches the five-argument callBack
        // above together with sendDebugInfo.
        GameData.httpSender.send(act, outData.toByteArray(), this, sendDebugInfo, checkParam,true,4000);
    }

    /// <summary>
    /// 联网监听.-自定义的一些实现
    /// </summary>
    class MyGameListener : GameListener
    {
        public MyGameListener(int act, String strData, System.Object objEx)
                : base(act, strData, objEx) { }

        public override void callBack(int act, String strData, System.Object objEx)
        {
            if (Print.isPrint) { Print.printString("PetEquipStrengthUI 子类GameListener callBack act=" + act + ",strData=" + strData + ",objEx" + objEx); }
            // For act 1011, resends the strength request for the current equipment through self
            // and hides the sub-panel. It needs self and curSelectEquip to be set when it runs.
            if (act == 1011)
            {
                PetEquipStrengthUI.self.SendStrength(PetEquipStrengthUI.self.curSelectEquip.Id);
                PetEquipStrengthUI.self._strengthPanelObj.SetActive(false);
            }
        }
    }
}
