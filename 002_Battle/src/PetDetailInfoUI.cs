/*
 * Drives a pet detail panel that shows a pet's immunities, character star levels, type, nature,
 * talent skill and free attribute points. It also lets the player stage point allocations, reset
 * allocated points, and reroll the pet's nature once or in a loop. SetCurrentPet sets a dirty flag
 * that Update consumes to redraw, and clicks arrive through OnMyClick, which either edits local
 * state or builds a binary request (action 1001, 1003 or 1035) sent through GameData.httpSender.
 * The shared callBack applies each successful result to the pet and to the role's goods or
 * diamonds, then raises isParentWillChange so a parent can poll PostParentChange and acknowledge
 * with ParentHaveGot. isSending blocks further clicks until callBack's finally block clears it,
 * and the nested listener reaches the instance through the static self.
 */
using System;
using UnityEngine;
using Sdk;
using static GameTools;
using TinyJSON;

/// <summary>
/// 宠物详细属性
/// </summary>
public class PetDetailInfoUI : MonoBehaviour ,NetListener ,NetListenerEx
{
    /// <summary>
    /// 性格变换结果效果
    /// </summary>
    [SerializeField]
    private TweenAlpha natureResult;
    /// <summary>
    /// 防御属性
    /// </summary>
    private GameObject ImmunityAttrObj;
    /// <summary>
    /// 自身属性
    /// </summary>
    private GameObject SelfAttrObj;
    /// <summary>
    /// 特技
    /// </summary>
    private GameObject TalentSkillObj;
    /// <summary>
    /// 属性点
    /// </summary>
    private GameObject AttrPointBoxObj;
    /// <summary>
    /// 加点 视图
    /// </summary>
    private GameObject AddPointViewObj;
    /// <summary>
    /// 改变性格 视图
    /// </summary>
    private GameObject ModifyNatureObj;
    /// <summary>
    /// 洗点按钮
    /// </summary>
    private GameObject btnClearPoint;

    /// <summary>
    /// 当前宠物
    /// </summary>
    private Pet currentPet;


    /// <summary>
    /// Cleared by Update right after its redraw, so several SetCurrentPet calls within one frame
    /// cause a single redraw using the last pet set.
    /// </summary>
    private bool isPetChanged;                      //宠物是否发生变化
    /// <summary>
    /// Raised by successful server results. ParentHaveGot flips it instead of clearing it, so
    /// exactly one acknowledgement after each raise returns it to false.
    /// </summary>
    private bool isParentWillChange;                //父界面是否发生变化


    /// <summary>
    /// Claimed by the first Awake and released by Close. MyGameListener reaches SendClearPoint,
    /// SendRenature and the stored prices through it, so it must still point at this panel when a
    /// purchase prompt opened here is confirmed.
    /// </summary>
    public static PetDetailInfoUI self;


	/// <summary>
	/// Caches the direct child panels by exact name and then builds the nature view.
	/// InitModifyNatureView reads ModifyNatureObj, so the child scan has to run first.
	/// </summary>
	void Awake () {
        if (self == null)
        {
            self = this;
        }
        // Only immediate children are scanned. A child whose name matches none of the cases is
        // ignored, and any panel that is not found leaves its field null.
        foreach (Transform ct in base.gameObject.transform)
        {

            if (ct.name.Equals("Child-ImmunityAttr"))
            {
                ImmunityAttrObj = ct.gameObject;
            }
            else if (ct.name.Equals("Child-SelfAttr"))
            {
                SelfAttrObj = ct.gameObject;
            }
            else if (ct.name.Equals("Child-TalentSkill"))
            {
                TalentSkillObj = ct.gameObject;
            }
            else if (ct.name.Equals("Child-ModifyAttrPoint"))
            {
                AttrPointBoxObj = ct.gameObject;
            }
            else if (ct.name.Equals("Panel-AddPointUI"))
            {
                AddPointViewObj = ct.gameObject;
            }
            else if (ct.name.Equals("Panel-ModifyNature"))
            {
                ModifyNatureObj = ct.gameObject;

            }
        }

        #region 初始化性格
        InitModifyNatureView();
        #endregion
	}

    /// <summary>
    /// 设置当前宠物
    /// </summary>
    /// <param name="currentPet"></param>
    public void SetCurrentPet(Pet currentPet)
    {
        this.currentPet = currentPet;
        // The redraw is deferred to the next Update instead of happening here.
        isPetChanged = true;
    }

    #region 处理了什么改变了父节点数据
    /// <summary>
    /// Lets a parent view poll whether a server result from this panel changed pet data that the
    /// parent also displays.
    /// </summary>
    public bool PostParentChange()
    {
       return isParentWillChange;
    }

    public void ParentHaveGot()
    {
        // Flips the flag, so a true value becomes false once the parent has read it.
        isParentWillChange = !isParentWillChange;
    }
    #endregion


    #region  界面显示或者关闭操作

    public void Close()
    {
        // Releases the static handle so that the next instance's Awake can claim it. The component
        // and its cached fields are left as they are.
        self = null;
    }
    #endregion

    #region  显示数据操作

    /// <summary>
    /// 基本属性
    /// </summary>
    private void UpdateDetailAttr()
    {
        Print.printString("刷新宠物详细信息 currentPet = " + currentPet);
        // Does nothing without a pet. Every lookup below assumes the named children exist under
        // the cached panels.
        if (currentPet != null)
        {
            #region 防御属性
            GameObject denObj = null;
            GameObject lObj;
            // Children Child-1 to Child-4 map by index directly onto TYPE_Immunity values 1 to 4.
            for (int i = 1;i<=4;i++)
            {
               denObj= ImmunityAttrObj.transform.FindChild("Child-" + i).gameObject;
               if (denObj != null)
               {
                   lObj = denObj.transform.FindChild("Label-Value").gameObject;
                   Tools.setLabelText(lObj, currentPet.GetImmunityByType((TYPE_Immunity)i) + string.Empty);
               }
            }
            #endregion
      
            #region 宠物基本信息 资质 类型 性格
            // The five star rows Child-0 to Child-4 are offset by one from TYPE_Character, so row
            // 0 shows type 1 and row 4 shows type 5.
            for (int j = 0; j <= 4; j++)
            {
                denObj = SelfAttrObj.transform.FindChild("Child-" + j + "-StarLevel").gameObject;
                int lv = currentPet.GetAttrStarLvByType((TYPE_Character)(j + 1));
                PetUI.PaintPetApLevel(denObj, lv);
            }
            #region 类型
            denObj = SelfAttrObj.transform.FindChild("Child-PetType").gameObject;
            lObj = denObj.transform.FindChild("Label-Type").gameObject;
            Tools.setLabelText(lObj, currentPet.PetTypeName + string.Empty);
            #endregion
            #region 性格
            denObj = SelfAttrObj.transform.FindChild("Child-Nature").gameObject;
            lObj = denObj.transform.FindChild("Label-Nature").gameObject;
            Tools.setLabelText(lObj, currentPet.PetNatureName);
            #endregion
            #endregion

            #region  等级
            denObj = SelfAttrObj.transform.FindChild("Child-StarLevel").gameObject;
            PetUI.PaintPetStartLevel(denObj, currentPet);
            #endregion

            #region 特技

            lObj = TalentSkillObj.transform.FindChild("Label-Skill-Name").gameObject;
            Tools.setLabelText(lObj, ("特技  " +currentPet.TalentSkillName) + string.Empty);
            lObj = TalentSkillObj.transform.FindChild("Label-Skill-Descr").gameObject;
            // The talent description depends on both the pet number and whether the pet's talent
            // buff is currently active.
            Tools.setLabelText(lObj, Pet.GetTalentDescByPetNum(currentPet.Number, true, currentPet.GetTalentBuffActiveFlag())+string.Empty);
            #endregion

            #region 属性点
            lObj = AttrPointBoxObj.transform.FindChild("Label-PointValue").gameObject;
            Tools.setLabelText(lObj, currentPet.AttrPointValue + string.Empty);
            #endregion
        }
    }
    #endregion


    #region 加点操作

    /// <summary>
    /// Points staged per character attribute, where index i stands for TYPE_Character i+1. Nothing
    /// is sent until IBtn-AddOk, and the add handler keeps the staged sum at or below the pet's
    /// AttrPointValue.
    /// </summary>
    private int[] modifyPointArr = new int[5];//修改的数值

    /// <summary>
    /// 属性值字符串
    /// </summary>
    /// <returns></returns>
    private string GetModifyPointArrStr()
    {
        // Builds list text such as [2,0,1,0,0] from the staged points. This text is the parameter
        // payload for action 1001.
        String str = "[";
        for (int j = 0; modifyPointArr != null && j < modifyPointArr.Length; j++)
        {
            str += modifyPointArr[j];
            if (j < modifyPointArr.Length - 1)
            {
                str += ",";
            }
        }
        str += "]";
        return str;
    }

    /// <summary>
    /// 点数总数
    /// </summary>
    /// <returns></returns>
    private int GetBeUsedPointTotal()
    {
        // Example: staged points of [2,0,1,0,0] give a total of 3. That total is subtracted from
        // AttrPointValue for the remaining-points label, and again when a 1001 result is
        // committed.
        int total = 0;
        for (int i = 0; i < modifyPointArr.Length; i++)
        {
            total += modifyPointArr[i];
        }
        return total;
    }

    /// <summary>
    /// 重置已用点数
    /// </summary>
    private void ResetBeUsedPointArr()
    {
        // Zeroes the array in place, so the same array instance stays in use.
        for (int i = 0; i < modifyPointArr.Length; i++)
        {
            modifyPointArr[i] = 0;
        }
    }

    /// <summary>
    /// 加点视图
    /// </summary>
    private void UpdateModifyPointView()
    {
        // Redraws the allocation panel from the pet's current values plus the staged array. It is
        // called after every staging change and after the 1001 and 1035 results.
        if (currentPet != null && AddPointViewObj != null)
        {
            #region 剩余点数
            GameObject ckeckLeftAmountObj = AddPointViewObj.transform.FindChild("Panel-Surplus").gameObject;
            GameObject checkLeftAmountLabel = ckeckLeftAmountObj.transform.FindChild("Lab-Count").gameObject;
            // Remaining points are the pet's free points minus the staged total. For example, 10
            // free with [2,0,1,0,0] staged shows 7.
            Tools.setLabelText(checkLeftAmountLabel, (currentPet.AttrPointValue - GetBeUsedPointTotal()) + string.Empty);

            #endregion


            #region 五种性格属性
            GameObject ckeckPanelObj = AddPointViewObj.transform.FindChild("Panel-AddPoint").gameObject;
            GameObject ckeckObj;
            GameObject ckeckLabelObj;
            // One row per character name. Each row shows the staged bonus in yellow and the pet's
            // current value for TYPE_Character i+1.
            for (int i = 0; i < Pet.PetCharacterNameArr.Length; i++)
            {
                ckeckObj = ckeckPanelObj.transform.FindChild("Panel-" + i).gameObject;
                ckeckLabelObj = ckeckObj.transform.FindChild("LabModify-Value-" + i).gameObject;
                Tools.setLabelText(ckeckLabelObj, string.Format("[f5de20]+{0}[-]", modifyPointArr[i]));
                ckeckLabelObj = ckeckObj.transform.FindChild("Lab-Amount-" + i).gameObject;
                Tools.setLabelText(ckeckLabelObj, currentPet.GetCharacterValueByType((TYPE_Character)(i + 1))+"");

            }
            #endregion


            #region 实际加点
            GameObject chekProObj = AddPointViewObj.transform.FindChild("Panel-ProValue").gameObject;
            // The number of derived-attribute labels comes from the scene as a child count, and
            // each Lab-i label is read as ROLE_BASE_ATTR i.
            int petProNum = chekProObj.transform.childCount;

            for (int i = 0; i < petProNum; i++)
            {
                ckeckLabelObj = chekProObj.transform.FindChild("Lab-" + i).gameObject;
                // Converts the staged main-attribute points into the gain for derived attribute i.
                // A gain is appended as "+ n" after the current value only when it is positive.
                int addValue = RoleBase.GetBaseAttrFromMainAttr((ROLE_BASE_ATTR)i, modifyPointArr);
                Tools.setLabelText(ckeckLabelObj, addValue > 0 ?(currentPet.GetAttrValueByAttrType((ROLE_BASE_ATTR)i)+"  [f5de20]+ "+addValue) :currentPet.GetAttrValueByAttrType((ROLE_BASE_ATTR)i) + string.Empty);
            }
            #endregion
        }
    }
    #endregion


    /// <summary>
    /// 每帧刷新
    /// </summary>
    void Update()
    {
        /****更新宠物详细信息**********/
        if (isPetChanged)
        {
            // Besides redrawing, the block resets the reroll toggles and auto flags. An
            // auto-reroll loop started for one pet therefore stops when the pet changes, because a
            // pending AutoModifyNature call returns while isAutoModify is false.
            UpdateDetailAttr();
            #region 改变性格Toggle
            togAutoModify.value = false;
            togAutoUse.value = false;
            isAutoModify = false;
            isAutoUseDimaond = false;
            // The toggle label names the nature that activates this pet's talent II, which is the
            // nature the auto loop aims for.
            labelAutoModifyDesc.text = string.Format("自动更改至[ff5bd1]{0}[-] 激活[ff5bd1] 特技II", Pet.GetNatureName(currentPet._talentBuff2ActiveCondition));
            #endregion
            // Runs only when the flag was true, so the flip always sets it back to false.
            isPetChanged = !isPetChanged;

        }

    }



    #region 监听器处理


    public void OnMyPress(GameObject obj)
    {

    }
    /// <summary>
    /// Set by each Send method and cleared in callBack's finally block, or on SendClearPoint's
    /// early exits. While it is true, every click is ignored.
    /// </summary>
    private bool isSending = false;
    /// <summary>
    /// Diamond price of item 63 in the shop. It is refreshed before the purchase prompt is shown
    /// and again when a 1035 result is applied.
    /// </summary>
    int spendValue = 0;//钻石消耗量

    /// <summary>
    /// Dispatches on the clicked object's name, mixing prefix checks (StartsWith) with exact
    /// matches. A new button name must not begin with an existing prefix such as BtnModify- or
    /// IBtn-AddOk, or it would be handled by that branch.
    /// </summary>
    public void OnMyClick(GameObject obj)
    {

        Print.printString("PetDetailInfo obj.name = " + obj.name);

        if (isSending)
        {
            return;

        }

        // Clicks are also dropped while the HTTP sender reports that it must wait for a pending
        // result.
        if (GameData.httpSender.NetNeedWaitResult())
        {
            return;
        }
 
        #region 洗点操作

        if ("Button-Clear-Cancel".Equals(obj.name))
        {//洗点面板关闭
            clearPointView.SetActive(false);
            return;
        }
        // A reset is refused when nothing has been allocated. With item 63 in the bag the request
        // goes out directly. Otherwise the shop price is read: -1 ends the flow with an alert, and
        // any other price closes the reset panel and opens a diamond-purchase prompt.
        if ("Button-ClearPoint-Commit".Equals(obj.name))
        {//确认洗点
            //判断 是否宠物有加过的属性点
            if (0 < currentPet.GetHaveAddedPointAmount())
            {
                //判断是否有洗点符
                int amount = Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_consumeItem, 63, GameData.mainRole);
                string name = Item.GetItemName(Goods.GOODS_TYPE._GOODS_TYPE_consumeItem, 63);
                if (amount <= 0)
                {
                    spendValue = ShopCityUI.GetGoodsIsExist(Goods.GOODS_TYPE._GOODS_TYPE_consumeItem, 63);
                    if (spendValue == -1)
                    {
                        UI_Alert.ShowAlert(string.Format("[f5de20]背包[-]中未发现{0}", name), 1);
                        return;
                    }

                    string contentInfo = string.Format("当前背包中未发现 {0}|使用[f5de20]钻石 x {1}从商城后买并使用", name, spendValue);
                    clearPointView.SetActive(false);
                    // The prompt carries the tag 洗点, which MyGameListener matches to check the
                    // diamond balance again and then send action 1035.
                    UI_Alert.ShowOperate("洗点", contentInfo, new MyGameListener(0, "洗点", amount), null, string.Empty, null);

                    return;
                }
                #region 发送洗点请求


                SendClearPoint();
                #endregion


            }
            else
            {
                UI_Alert.ShowAlert(string.Format("{0}尚未加点", currentPet.NameContainColor), 1f);
            }
            return;
        }
        #endregion


        #region 加点操作
        // All staging buttons share this branch and return at its end, so no later branch sees
        // them.
        if (obj.name.StartsWith("BtnModify-"))
        {
            Print.printString("加点操作    ");
            // Each button name encodes a sign and an index. For example, BtnModify-+2 stages a
            // point for row 2 and BtnModify--2 removes one, and the loop tests all five indices
            // against the name.
            for (int i = 0; i < 5; i++)
            {
                if (obj.name.StartsWith("BtnModify-+" + i))
                {//添加属性点
                    if (currentPet.AttrPointValue > 0)
                    {
                        // A point is staged only while free points exceed the staged total. For
                        // example, with 3 free and 3 staged the fourth press is refused, but the
                        // confirm bar is still shown.
                        if (currentPet.AttrPointValue - GetBeUsedPointTotal()> 0)
                        {
                            modifyPointArr[i]++;
                            UpdateModifyPointView();//刷新界面
                        }



                        #region 显示底部按钮
                        if (AddPointViewObj != null)
                        {
                            // Panel-Down is looked up lazily and cached in panelDown. The cancel
                            // path, the close path and the 1001 result also use it.
                            if (panelDown == null)
                            {
                                panelDown = AddPointViewObj.transform.FindChild("Panel-Down").gameObject;
                            }
                            if (!panelDown.activeSelf)
                            {
                                panelDown.SetActive(true);
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        UI_Alert.ShowAlert("没有属性点", 1f);
                    }
                }
                else if (obj.name.StartsWith("BtnModify--" + i))
                {//减去属性点
                    if (modifyPointArr[i] > 0)
                    {
                        modifyPointArr[i]--;
                        UpdateModifyPointView();//刷新界面

                        // Hides the confirm bar once nothing is staged any more.
                        if ((GetBeUsedPointTotal()<=0) && AddPointViewObj != null)
                        {
                            if (panelDown == null)
                            {
                                panelDown = AddPointViewObj.transform.FindChild("Panel-Down").gameObject;
                            }
                            if (panelDown.activeSelf)
                            {
                                panelDown.SetActive(false);//隐藏
                            }
                        }
                    }
                    else
                    {
                        UI_Alert.ShowAlert("未曾加属性点", 1f);
                    }
                }
            }
            return;
        }//属性加点
        else if (obj.name.StartsWith("IBtn-AddCanel"))
        {//取消属性加点
            ResetBeUsedPointArr();//清除本地加点缓存数据
            UpdateModifyPointView();//刷新界面
            /*取消按钮 底部按钮消失*/
            if (AddPointViewObj != null)
            {
                if (panelDown == null)
                {
                    panelDown = AddPointViewObj.transform.FindChild("Panel-Down").gameObject;
                }
                if (panelDown.activeSelf)
                {
                    panelDown.SetActive(false);//隐藏
                }
            }
            return;
        }//属性加点取消
        else if (obj.name.StartsWith("IBtn-AddOk"))
        {//保存属性加点
            // Sends the staged array. The pet and the staged array are updated only when a
            // successful 1001 result arrives.
            SendAddProPoint(currentPet.Id);//保存修改属性
            return;
        }//属性加点快捷键
        else if (obj.name.Equals("Button-ModifyAttrPoint"))
        {//属性加点快捷键
            if (currentPet != null && AddPointViewObj != null)
            {
                /*打开 属性加点操作界面 */
                AddPointViewObj.SetActive(true);
                // Hides the role model while the allocation panel covers it. The close path shows
                // it again and restores its animation.
                Globals.uIRole.Show(false);
                UpdateModifyPointView();//更新界面显示
            }
            return;
        }
        else if (obj.name.StartsWith("Btn-CloseModifyPoint"))
        {//关闭自由属性加点面板

            if (AddPointViewObj != null && AddPointViewObj.activeSelf)
            {
                if (panelDown != null && panelDown.activeSelf)
                {//隐藏取消按钮
                    panelDown.SetActive(false);
                }
                Globals.uIRole.Show(true);
                Globals.uIRole.SetRoleAnimation(Pet.GetPetActionOnUI(currentPet.Number));

                AddPointViewObj.SetActive(false);
                // Closing discards the staged points without sending them.
                ResetBeUsedPointArr();

            }
            return;
        }
        #endregion

        #region 洗点操作
        else if (obj.name.Equals("Button-ClearPoint"))
        {/*洗点*/

            UpdateClearPointView();
            return;
        }
        #endregion


        #region 改变性格

        // Refreshes the nature labels and forces a UIPanel refresh before the panel is activated.
        if (obj.name.Equals("UnderLine-ModiqfyNature"))
        {
            if (currentPet != null && ModifyNatureObj)
            {
                RefreshModifyNature();
                ModifyNatureObj.GetComponent<UIPanel>().Refresh();
                ModifyNatureObj.SetActive(true);//显示改变性格UI
                Globals.uIRole.Show(false);

            }
            return;
        }
        else if (obj.name.Equals("Button-CloseModify"))
        {
            // Closing stops any auto-reroll loop, because a pending AutoModifyNature call returns
            // at once while isAutoModify is false.
            togAutoUse.value = false;
            togAutoModify.value = false;
            isAutoModify = false;
            isAutoUseDimaond = false;
            ModifyNatureObj.SetActive(false);//隐藏改变性格UI
            Globals.uIRole.Show(true);
            Globals.uIRole.SetRoleAnimation(Pet.GetPetActionOnUI(currentPet.Number));

            return;
        }
        else if ("Button-Modify-Nature".Equals(obj.name))//更改性格
        {
            // Auto mode disables both toggles' colliders and swaps the modify button for the
            // interrupt button until the loop ends. A pet that already has its talent nature is
            // not rerolled.
            isAutoModify = togAutoModify.value;
            if (isAutoModify)
            {
                if (currentPet.IsTalentNature())
                {
                    UI_Alert.ShowAlert(string.Format("当前宠物性格为[ff5bd1]{0}[-]，不需自动更改", Pet.GetNatureName(currentPet._talentBuff2ActiveCondition)), 1f);
                }
                else
                {
                    togAutoModify.collider.enabled = false;
                    togAutoUse.collider.enabled = false;

                    modifyNatureBtn.SetActive(false);
                    interruptModifyBtn.SetActive(true);
                    AutoModifyNature();
                }
            }
            else
            {//单次改变
                GotoModifyNature();
            }
            return;
        }
        else if ("Button-Interrupt-Modify-Nature".Equals(obj.name))
        {
            // Interrupt clears only the flag. A request already in flight still completes, but its
            // result no longer schedules another reroll.
            isAutoModify = false;
            togAutoModify.collider.enabled = true;
            togAutoUse.collider.enabled = true;

            modifyNatureBtn.SetActive(true);
            interruptModifyBtn.SetActive(false);

        }
        else if (obj.Equals(togAutoModify.gameObject))//自动更改开关
        {
            isAutoModify = togAutoModify.value;

        }
        else if (obj.Equals(togAutoUse.gameObject))//自动购买食材开关
        {
            // Read by both the single and the auto reroll paths to decide whether diamonds may be
            // spent when item 25 is missing.
            isAutoUseDimaond = togAutoUse.value;
        }
        #endregion
    }

    #region  发送属性加点请求
    /// <summary>
    /// 发送属性加点请求
    /// </summary>
    /// <param name="Id"></param>
    private void SendAddProPoint(int Id)
    {
        // Writes the request as action, server time, session id (empty if none), pet id and the
        // staged array text. The other two senders use the same header order up to the session id.
        isSending = true;
        //1001:宠物属性加点
        short act = 1001;

        DataOutputStream ou = new DataOutputStream();
        ou.writeShort(act);
        ou.writeLong(GameData.GetServerTime());
        ou.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        ou.writeInt(Id);
        ou.writeUTF(GetModifyPointArrStr());

        // A readable copy of the parameters, for example [15,[2,0,1,0,0]] for pet 15, passed to
        // the sender together with the debug text.
        string strLocalUrl = "[" + Id + "," + GetModifyPointArrStr() + "]";
        string strDebug = ("发送宠物属性加点:本地参数" + strLocalUrl);
        Print.printString("宠物网络请求：" + strDebug);


        // Passes this panel as the listener, so the reply is delivered to callBack.
        GameData.httpSender.send(act, ou.toByteArray(),this, strDebug, strLocalUrl, true, 4000);
    }
    #endregion

    #region 发送宠物改变性格请求
     private void SendRenature()
    {
        // The payload is only the pet id. callBack tells from the reply's length whether item 25
        // or diamonds were spent.
        isSending = true;
        //1003:宠物改性格
        short act = 1003;

        DataOutputStream ou = new DataOutputStream();
        ou.writeShort(act);
        ou.writeLong(GameData.GetServerTime());
        ou.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        ou.writeInt(currentPet.Id);

        string strLocalUrl ="["+currentPet.Id+"]";
        string strDebug = ("发送宠物改性格:本地参数" + strLocalUrl);
        Print.printString("宠物网络请求：" + strDebug);


        GameData.httpSender.send(act, ou.toByteArray(), this, strDebug, null, true, 4000);
    }
    #endregion

    #region 发送宠物洗点请求1035
    private void SendClearPoint()
    {
        isSending = true;
        //1035:宠物洗点
        short act = 1035;

        DataOutputStream ou = new DataOutputStream();
        ou.writeShort(act);
        ou.writeLong(GameData.GetServerTime());
        ou.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);


        // These checks come after the header is written, so each one clears isSending itself
        // before returning. Without that, every later click would be ignored.
        if (currentPet == null)
        {
            UI_Alert.ShowAlert("未知异常NULL", 1f);
            isSending = false;
            return;
        }
        if (currentPet.Id <= 0)
        {
            UI_Alert.ShowAlert("未知异常0", 1f);
            isSending = false;
            return;
        }
        ou.writeInt(currentPet.Id);


        string strDebug = ("发送宠物洗点: 宠物 id = "+currentPet.Id);
        Print.printString("宠物网络请求：" + strDebug);


        GameData.httpSender.send(act, ou.toByteArray(), this, strDebug, null, true, 4000);
    }
    #endregion

    #region 联网监听
    /// <summary>
    /// Left empty. Results are handled by the overload below.
    /// </summary>
    public void callBack(int act, int result, string strData)
    {

    }


    /// <summary>
    /// Applies a server result by action code, and a non-zero result shows strData as the alert
    /// text. Exceptions are logged, and the finally block clears isSending in every case, including
    /// the early return on an empty 1003 reply.
    /// </summary>
    public void callBack(int act, int result, string strData, string sendDebugInfo, System.Object objEx)
    {

        try
        {
            Print.printString("宠物网络请求->加点:联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",netData=" + strData);
            if (result == 0)//成功
            {
                Print.printString("act = " + act);
                if (act == 1035)//洗点
                {
                    // The bag count decides how the cost is applied. With item 63 present, the
                    // first JSON element updates goods; otherwise the current shop price is taken
                    // from diamonds.
                    int amount = Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_consumeItem, 63, GameData.mainRole);
                    if (amount > 0)
                    {//扣除道具
                        if (!Tools.isNull(strData))
                        {
                            JSONObject dataArr = JSON.Load(strData);
                            if (dataArr != null && dataArr.Count > 0)
                            {
                                Goods.UpdateGoodsByJson((int)act, 1, dataArr[0], GameData.mainRole);
                            }
                        }
                    }
                    else
                    {//扣除钻石
                        spendValue = ShopCityUI.GetGoodsIsExist(Goods.GOODS_TYPE._GOODS_TYPE_consumeItem, 63);
                        GameData.mainRole.AddDiamond(-spendValue, (int)act, 1, "购买洗点符");
                    }


                    // Read before ResetAddedPoint, so the refund equals what had been allocated.
                    // For example, 6 allocated with 2 free leaves 8 free.
                    int haveAddedAmount = currentPet.GetHaveAddedPointAmount();

                    /*界面数据处理*/
                    currentPet.AttrPointValue += haveAddedAmount;//恢复可用属性点
                    currentPet.ResetAddedPoint();//重置已用属性点
                    UpdateModifyPointView();//刷新加点视图


                   GameObject lObj= AttrPointBoxObj.transform.FindChild("Label-PointValue").gameObject;
                    Tools.setLabelText(lObj, currentPet.AttrPointValue + string.Empty);//属性点刷新
                    isParentWillChange = true;
                    clearPointView.SetActive(false);
                    UI_Alert.ShowAlert("洗点成功，获得[f5de20]属性点 + " + haveAddedAmount, 1f);

                }
                else if (act == 1001)//属性加点
                {
                    #region  数据封装设置
                    // Commits the staged points into the pet's character values, with row i going
                    // to TYPE_Character i+1.
                    for (int i = 0; i < Pet.PetCharacterNameArr.Length; i++)
                    {
                        currentPet.AddCharacterValueByType((TYPE_Character)(i + 1), modifyPointArr[i]);
                    }
                    // The total is taken before ResetBeUsedPointArr. If the two lines were
                    // swapped, zero would be subtracted.
                    currentPet.AttrPointValue -= GetBeUsedPointTotal();
                    ResetBeUsedPointArr();
                    #endregion

                    UpdateModifyPointView();//刷新界面

                    if (panelDown != null && panelDown.activeSelf)
                    {//取消按钮 底部按钮消失
                        panelDown.SetActive(false);
                    }


                    GameObject lObj = AttrPointBoxObj.transform.FindChild("Label-PointValue").gameObject;
                    Tools.setLabelText(lObj, currentPet.AttrPointValue + string.Empty);//属性点刷新


                    isParentWillChange = true;
                    UI_Alert.ShowAlert("加点成功", 1f);


                }
                else if (act == 1003)
                {//宠物改变性格
                    // An empty reply leaves the pet unchanged, and finally still clears isSending.
                    if (Tools.isNull(strData))
                    {
                        return;
                    }
                    /***
                     *  改变性格json里包括道具和 新的性格
                     *  只有性格的json说明用的 钻石
                     * **/
                    JSONObject dataArr = JSON.Load(strData);
                    int natureType = 0;
                    // Two or more elements mean goods were spent, so element 0 updates goods and
                    // element 1 is the new nature. Otherwise element 0 is the nature and the
                    // stored natureSpendDiamond is deducted.
                    if (dataArr != null && 2 <= dataArr.Count)
                    {
                        natureType = (int)dataArr[1];
                        Goods.UpdateGoodsByJson(1003, 1, dataArr[0], GameData.mainRole);
                    }
                    else
                    {
                        natureType = (int)dataArr[0];
                        GameData.mainRole.AddDiamond(-natureSpendDiamond, (int)act, 1, "宠物改性格");
                    }

                    //刷新宠物视图  写性格始终是可以的
                    currentPet.SetPetNature(natureType);
                    UpdateDetailAttr();

                    //刷新性格变换视图
                    RefreshModifyNature();
                    isParentWillChange = true;//刷新父节点
                  
                    // In auto mode, reaching the talent nature ends the loop, restores the
                    // controls and plays the result effect after one second. Any other nature
                    // schedules the next attempt in 0.5 seconds, and that attempt checks
                    // isAutoModify first.
                    if (isAutoModify)
                    {//是自动更改
                        if (currentPet.IsTalentNature())
                        {
                            isAutoModify = false;
                            togAutoModify.collider.enabled = true;
                            togAutoUse.collider.enabled = true;
                            modifyNatureBtn.SetActive(true);
                            interruptModifyBtn.SetActive(false);
                            if (natureResult)
                            {
                                natureResult.gameObject.SetActive(true);
                                this.Invoke("TweenResult", 1.0f);
                            }
                        }
                        else
                        {
                            this.Invoke("AutoModifyNature", 0.5f);
                        }
                    }
                }
            }
            else
            {
                // On failure the server's text is shown as is.
                UI_Alert.ShowAlert(strData, 1);
            }
        }
        catch (Exception e)
        {
            Print.printString("PetDetailInfo 网络请求回调 " + e.StackTrace);
        }
        finally{
            isSending = false;
            Print.printString("执行完毕");
        }
    }

    /// <summary>
    /// Replays the result tween from the start and registers OnFinishOver as a one-shot finish
    /// handler, so the effect hides itself when it ends.
    /// </summary>
    private void TweenResult()
    {
        if (natureResult)
        {
            natureResult.ResetToBeginning();
            natureResult.PlayForward();
        }
        EventDelegate.Add(natureResult.onFinished, OnFinishOver, true);

    }

    //性格变换效果播放结束
    private void OnFinishOver()
    {
        // Hides and rewinds the effect so the next success can play it again from the start.
        natureResult.gameObject.SetActive(false);
        natureResult.ResetToBeginning();
      
    }
    #endregion
    #endregion

    /*游戏监听器*/
    class MyGameListener : GameListener
    {

        /// <summary>
        /// Confirmation handler for the purchase prompts. strData carries the tag that selects the
        /// action.
        /// </summary>
        public MyGameListener(int act, string strData, object objEx)
            : base(act, strData, objEx)
        {

        }

        public override void callBack(int act, string strData, System.Object objEx)
        {
            if ("洗点".Equals(strData))
            {
                // The balance is checked again at confirm time because diamonds may have changed
                // while the prompt was open.
                if (GameData.mainRole.Diamond < self.spendValue)
                {
                    UI_Alert.ShowAlert("钻石不足，不能洗点", 1f);
                }
                else
                {
                    self.SendClearPoint();
                }
            }
            else if ("修改性格".Equals(strData))
            {
                if (GameData.mainRole.Diamond < self.natureSpendDiamond)
                {
                    UI_Alert.ShowAlert("[ffff00]钻石[-]不足，无法更改宠物性格", 1f);
                }
                else
                {
                    self.SendRenature();
                }
            }
        }

    }


 

    #region 自动修改性格


    /// <summary>
    /// Shop price of item 25, read once in InitModifyNatureView. The 1003 result deducts this
    /// stored value, not a fresh price.
    /// </summary>
    private int natureSpendDiamond = 0;//单次更改性格 花费的钻石
    UILabel labelCurNatureName;//当前宠物性格
    UILabel labelSrcAmount;//更改性格需要的消耗的道具数量
    UILabel labelCurNatureDesc;//当前性格描述

    GameObject modifyNatureBtn;//更改性格按钮
    GameObject interruptModifyBtn;//中断更改性格按钮

    /// <summary>
    /// Filled on the first init only; later init calls keep the cached name.
    /// </summary>
    string natureSrcName;//更改性格消耗的道具名称
    UILabel labelAutoModifyDesc;//更改性格描述
    UIToggle togAutoModify;//自动修改开关
    UIToggle togAutoUse;//自动购买食材
    UILabel labelDiamondInModify;//自动购买食材需要钻石

    GameObject modifyNatureContentObj;
    GameObject contentInfoObj;
    GameObject contentOperateObj;
    GameObject contentResultObj;
    GameObject ProValueObj;
    /// <summary>
    /// 初始化更改性格视图
    /// </summary>
    private void InitModifyNatureView()
    {
        // Needs ModifyNatureObj from Awake's child scan. It caches the labels, buttons and toggles
        // that RefreshModifyNature, AutoModifyNature, Update and callBack use later.
        Transform natureTr = ModifyNatureObj.transform.FindChild("Panel-Content");
        modifyNatureBtn = natureTr.FindChild("Button-Modify-Nature").gameObject;
        interruptModifyBtn = natureTr.FindChild("Button-Interrupt-Modify-Nature").gameObject;

        labelCurNatureName = natureTr.FindChild("Label-Cur-Nature").GetComponent<UILabel>();
        labelCurNatureDesc = natureTr.FindChild("Label-Cur-N-Desc").GetComponent<UILabel>();
        Transform consumeTr = natureTr.FindChild("Child-Spend");
        labelDiamondInModify= natureTr.FindChild("Label-Diamond").GetComponent<UILabel>();

        // labelSrcName is reassigned below to the toggle's Label-Extra, so the item name is
        // written before that reassignment.
        UILabel labelSrcName = consumeTr.FindChild("Label").GetComponent<UILabel>();

        if (string.IsNullOrEmpty(natureSrcName))
        {
            natureSrcName = Item.GetItemName(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, 25);
        }

        labelSrcName.text = natureSrcName;
        labelSrcAmount = consumeTr.FindChild("Label-Spend-Amount").GetComponent<UILabel>();

        GameObject texConcume = consumeTr.FindChild("Texture-Spend-Icon").gameObject;
        Tools.setTextureContent(texConcume, Item.SpecificProperty_forType(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, 25, 1));


        togAutoModify = natureTr.FindChild("Toggle-Auto-Modify").GetComponent<UIToggle>();
        labelAutoModifyDesc = togAutoModify.gameObject.transform.FindChild("Label").GetComponent<UILabel>();

       

        togAutoUse = natureTr.FindChild("Toggle-Auto-Use").GetComponent<UIToggle>();

        labelSrcName = togAutoUse.gameObject.transform.FindChild("Label-Extra").GetComponent<UILabel>();

        // The price shown on the auto-buy toggle and used for all later diamond checks is fixed at
        // this point.
        natureSpendDiamond = ShopCityUI.GetGoodsIsExist(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, 25);

        labelSrcName.text = string.Format("[ffff00]x {0}[-]购买", natureSpendDiamond);

    }

    /// <summary>
    /// 刷新更改性格视图
    /// </summary>
    private void RefreshModifyNature()
    {

        // A talent nature is drawn in the highlight colour. The diamond balance and the item 25
        // count are read again on each refresh so they match after a reroll.
        if (currentPet.IsTalentNature())
        {
            labelCurNatureName.text = string.Format("[ff5bd1]{0}", currentPet.PetNatureName);
        }
        else
        {
            labelCurNatureName.text = currentPet.PetNatureName;
        }
        labelDiamondInModify.text = GameData.mainRole.Diamond.ToString();
     
        labelCurNatureDesc.text = Pet.GetNatureDescStr( currentPet.PetNatureAttrs);
        labelSrcAmount.text = Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, 25, GameData.mainRole).ToString();

    }

    /// <summary>
    /// 刷新更改性格操作视图
    /// </summary>
    private void UpdataModifyNatureOperate()
    {
        if (ModifyNatureObj == null && currentPet == null)
        {
            return;
        }
        if (contentOperateObj)
        {
            GameObject panelObj = contentOperateObj.transform.FindChild("Panel-Pet").gameObject;
            GameObject itemObj = panelObj.transform.FindChild("Label-Nature").gameObject;
            Tools.setLabelText(itemObj, string.Empty + currentPet.PetNatureName, false);
            itemObj = panelObj.transform.FindChild("Label-Pet-Name").gameObject;
            Tools.setLabelText(itemObj, string.Empty + currentPet.PetNick, false);
            itemObj = panelObj.transform.FindChild("Texture").gameObject;
            Tools.setTextureContent(itemObj, currentPet.IconPath);
            itemObj.SetActive(true);

            panelObj = contentOperateObj.transform.FindChild("Panel-Spend").gameObject;
            itemObj = panelObj.transform.FindChild("Label-Count").gameObject;
            int count = Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, 25, GameData.mainRole);
            // A zero count is drawn in red.
            Tools.setLabelText(itemObj, count == 0 ? "[e30c0c]0" : count + string.Empty);
            itemObj = panelObj.transform.FindChild("Texture").gameObject;
            Tools.setTextureContent(itemObj, Item.SpecificProperty_forType(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, 25, 1));

            itemObj = contentOperateObj.transform.FindChild("Label-Desc").gameObject;
            Tools.setLabelText(itemObj, "消耗[e30c0c]" + Item.SpecificProperty_forType(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, 25, 2) + "x1[ffffff]更改当前宠物的性格是否进行更改？", false);
            contentOperateObj.SetActive(true);
        }
        if (contentInfoObj)
        {
            contentInfoObj.SetActive(false);
        }
        if (contentResultObj)
        {
            contentResultObj.SetActive(false);
        }
    }






    /// <summary>
    /// 是否自动使用钻石购买
    /// </summary>
     bool isAutoUseDimaond;
       /// <summary>
    /// 是否自动更改性格
    /// </summary>
    bool isAutoModify;
    /// <summary>
    /// One step of the reroll loop, started by the button and rescheduled from callBack. It uses
    /// item 25 first, then diamonds if auto-buy is on and the balance covers the price. In any
    /// other case it alerts and restores the controls, and since nothing is sent, no further step
    /// is scheduled.
    /// </summary>
    private void AutoModifyNature()
    {
        if (!isAutoModify)
        {
            return;
        }
        int amount = Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, 25, GameData.mainRole);
        if (amount > 0)
        {///可以直接 更改性格
            SendRenature();
            return;
        }
        else if (isAutoUseDimaond)
        {////可以购买并更改性格
            
            if (GameData.mainRole.Diamond < natureSpendDiamond)
            {
                UI_Alert.ShowAlert("[ffff00]钻石[-]不足，无法更改宠物性格", 1f);
                togAutoModify.collider.enabled = true;
                togAutoUse.collider.enabled = true;

                modifyNatureBtn.SetActive(true);
                interruptModifyBtn.SetActive(false);
                return;
            }


            SendRenature();
             



        }
        else//不能自动更改性格
        {
            
            UI_Alert.ShowAlert(string.Format("{0}不足，无法更改宠物性格", natureSrcName), 1f);
            togAutoModify.collider.enabled = true;
            togAutoUse.collider.enabled = true;

            modifyNatureBtn.SetActive(true);
            interruptModifyBtn.SetActive(false);
        }
    }

    /// <summary>
    /// A single reroll in the same item-then-diamond order as the auto step. Without auto-buy it
    /// opens a purchase prompt tagged 修改性格 instead of failing, and it does not change the buttons.
    /// </summary>
    private void GotoModifyNature()
    {
        int amount = Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, 25, GameData.mainRole);
        if (amount > 0)
        {///可以直接 更改性格
            SendRenature();
            return;
        }
        else if (isAutoUseDimaond)
        {////可以购买并更改性格

            if (GameData.mainRole.Diamond < natureSpendDiamond)
            {
                UI_Alert.ShowAlert("[ffff00]钻石[-]不足，无法更改宠物性格", 1f);

                return;
            }


            SendRenature();




        }
        else//不能自动更改性格
        {
             string content = string.Format("*当前背包中没有发现[00ff00]{0}[ffffff]|*可使用[f5de20]钻石 x {1} [ffffff]直接购买并使用|是否使用?", natureSrcName, natureSpendDiamond);
             UI_Alert.ShowOperate("宠物性格", content, new MyGameListener(0, "修改性格",null), null, string.Empty, null);
         }

    }


    #endregion

    #region 洗点
    /// <summary>
    /// Looked up lazily by UpdateClearPointView. The cancel and commit handlers and the 1035 result
    /// hide it.
    /// </summary>
    GameObject clearPointView;
    /// <summary>
    /// Cached confirm bar of the allocation panel, shown while points are staged.
    /// </summary>
    GameObject panelDown;

    /// <summary>
    /// 显示清洗点信息
    /// </summary>
    private void UpdateClearPointView()
    {
        // The panel is found on first use; later calls only refresh its text and icons.
        if (!clearPointView)
        {
            clearPointView = transform.FindChild("Panel-ClearPoint").gameObject;
           
        }
        if (clearPointView)
        {

            Transform tr = clearPointView.transform.FindChild("Label-Pet-Name");
            tr.GetComponent<UILabel>().text = currentPet.Name;
           

            tr = clearPointView.transform.FindChild("Label-Lv");
            tr.GetComponent<UILabel>().text = "Lv." + currentPet.PetLv.ToString();


            tr = clearPointView.transform.FindChild("Texture-Pet");
            Tools.setTextureContent(tr.gameObject, currentPet.IconPath);


            tr = clearPointView.transform.FindChild("Texture-Spend");
            Tools.setTextureContent(tr.gameObject, Item.SpecificProperty_forType(Goods.GOODS_TYPE._GOODS_TYPE_consumeItem, 63, 1));
            tr = clearPointView.transform.FindChild("Label-Count");
            int count = Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_consumeItem, 63, GameData.mainRole);
            // A count of zero or less is drawn in red.
            if (count > 0)
            {
                tr.GetComponent<UILabel>().text = count.ToString();
            }
            else
            {
                tr.GetComponent<UILabel>().text = "[e30c0c]"+count.ToString();
            }

            tr = clearPointView.transform.FindChild("Label-Desc");
            string itemName = Item.SpecificProperty_forType(Goods.GOODS_TYPE._GOODS_TYPE_consumeItem,63, 2);
            tr.GetComponent<UILabel>().text = "消耗[e30c0c]" + itemName + " x 1 [ffffff]重置当前宠物所加[f5de20]属性点[ffffff]\r\n重置后所加[f5de20]属性点[ffffff]将全部返还\r\n是否重置属性点?";
            // Activated last, after all labels have been filled.
            if (!clearPointView.activeSelf)
            {
                clearPointView.SetActive(true);
            }
        }

    }




    #endregion
}
