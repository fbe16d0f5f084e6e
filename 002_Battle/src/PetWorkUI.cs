/*
 * Runs one pet-home panel in one of three modes (work, training or exploration), chosen by
 * GameData.stateUI, which OpenUI sets before the prefab is built. Awake finds the widgets for that
 * mode, reads the pets' states into list_Pet and list_WorkPet, and builds the lists. Clicks arrive
 * in OnMyClick. It checks capacity, building level and stones locally, then either opens a
 * confirmation dialog whose MyGameListener sends the request, or sends a binary request through
 * GameData.httpSender itself. callBack applies each successful reply to the pets, timers and home
 * data, then rebuilds the lists from the pets' states. Update polls the countdown timers every
 * frame, and stoneSpend and curChooseExploreTeam carry state from a click to its reply.
 */
using System.Collections;
using System.Collections.Generic;
using TinyJSON;
using UnityEngine;
using Sdk;

/// <summary>
/// Only one instance is live at a time, held in the static self. It gets server replies through
/// callBack and, while enabled and registered with TouchCenter, clicks through OnMyClick.
/// </summary>
public class PetWorkUI : UI, NetListener, NetListenerEx, TouchListener
{
    #region 常量

    private const string TAG = "PetWorkUI ";
    /// <summary>
    /// 主界面预设的名字
    /// </summary>
    private const string pfbName = "Panel-PetWorkUI";

    #endregion

    #region 静态方法

    /// <summary>
    /// 主界面的单例
    /// </summary>
    private static PetWorkUI self;
    /// <summary>
    /// 获取界面实例
    /// </summary>
    /// <returns></returns>
    public static UI OpenUI(int id, UI preUI = null, object objEx = null)
    {
        // This is set before the prefab is instantiated because Awake reads GameData.stateUI to
        // choose the work, training or exploration layout. Setting it afterwards would build the
        // wrong mode.
        GameData.stateUI = id;
        if (null == self)
        {
            // Instantiating the prefab is expected to run this component's Awake, which assigns
            // self. That is why UISet below gets the new instance and not null.
            GameObject petShopUIObj = UIManager.MakeUI("UI/Prefabs/PetHome/Panel-PetWorkUI", GameRoot.root_AllUI);
            petShopUIObj.name = pfbName;

            // The main UI is hidden only when the panel is first built. Reopening an instance that
            // was only deactivated skips this step.
            MainUI.HideMainUI();
        }
        else
            self.gameObject.SetActive(true);
        // The panel is registered with UIManager under the mode id, together with the UI it was
        // opened from.
        UIManager.UISet(id, self, preUI);

        return self;
    }
    /// <summary>
    /// Returns null before the first OpenUI and again after DestroyUI clears self.
    /// </summary>
    public static PetWorkUI GetInstance()
    {
        return self;
    }

    #endregion

    #region 成员函数
    /// <summary>
    /// This is the 1-based number of the exploration team page being viewed. The arrow buttons wrap
    /// it between 1 and maxExploreTeamCount, and it is sent as the team number when an exploration
    /// starts.
    /// </summary>
    private int curExplorePageNum = 1;

    /// <summary>
    /// 获取操作组件
    /// </summary>
    void ObtainOperateComponent()
    {
        // Caches the labels and buttons of the top summary bar and of the upgrade confirmation
        // panel. UpdateTopOperateView and UpdateOperateView write to these fields without looking
        // them up, so this must run before either of them.
        topOperateView = this.gameObject.transform.FindChild("Child-Top-Operate").gameObject;
        topOperateTitleLab = topOperateView.transform.FindChild("Label-Title").GetComponent<UILabel>();
        topResultLab = topOperateView.transform.FindChild("Sprite-Data").FindChild("Label-Data").GetComponent<UILabel>();
        topOperateBtn = topOperateView.transform.FindChild("Button-Operate").gameObject;

        // Panel-Commit-Operate is the upgrade panel that UpdateOperateView fills and shows. Its
        // commit button and its Button-GiveUp are matched by name in OnMyClick.
        operateView = this.gameObject.transform.FindChild("Panel-Commit-Operate").gameObject;
        Transform operateTransForm = operateView.transform;
        operateTitleLab = operateTransForm.FindChild("Label-Title").GetComponent<UILabel>();
        resultTitleLab = operateTransForm.FindChild("Child-Operate").FindChild("Label-Title").GetComponent<UILabel>();
        curResultLab = operateTransForm.FindChild("Child-Operate").FindChild("Label-Cur").GetComponent<UILabel>();
        nextResultLab = operateTransForm.FindChild("Child-Operate").FindChild("Label-Next").GetComponent<UILabel>();

        needStonesLab = operateTransForm.FindChild("Child-NeedAsset").FindChild("Label-Amount").GetComponent<UILabel>();
        haveStonesLab = operateTransForm.FindChild("Child-HaveAsset").FindChild("Label-Amount").GetComponent<UILabel>();

        conditionTitleLab = operateTransForm.FindChild("Child-BuildingCondition").FindChild("Label-Title").GetComponent<UILabel>();
        conditionAlertSpr = operateTransForm.FindChild("Child-BuildingCondition").FindChild("Sprite-Alert").gameObject;
        conditionContentLab = operateTransForm.FindChild("Child-BuildingCondition").FindChild("Label-Condition").GetComponent<UILabel>();

        commiteOperateBtn = operateView.transform.FindChild("Button-Commite-Operate").gameObject;
    }

    /// <summary>
    /// Builds the whole panel in one pass, keyed on GameData.stateUI. First come the lookups shared
    /// by all modes, then the mode-specific list widgets, then the pet lists read from pet state.
    /// After that the lists are built, and last the operate widgets are cached and the summary bar
    /// is filled.
    /// </summary>
    void Awake()
    {
        // self is assigned first so that OpenUI, GetInstance and MyGameListener can all reach this
        // instance.
        self = this;

        btn_Close = this.transform.Find("Btn-Close").GetComponent<UIButton>();

        // The Clone node holds the item templates that the list builders copy with
        // NGUITools.AddChild. Hiding it keeps the templates themselves off screen.
        Transform childTF = this.transform.Find("Clone")as Transform;
        childTF.gameObject.SetActive(false);
        obj_UseClonePetItem = childTF.Find("PetItem").gameObject;
        obj_UseCloneWorkItem = childTF.Find("WorkItem").gameObject;
        awardItem = childTF.FindChild("Child-Award").gameObject;
        Transform list_PetList = this.transform.Find("Spr-PetList") as Transform;
        obj_PetList = list_PetList.Find("PetList");
        petScrollView = obj_PetList.GetComponent<UIScrollView>();
        grid_PetList = obj_PetList.transform.Find("Grid").GetComponent<UIGrid>();

        //空间工作场
        instructionContainer = this.transform.Find("Child-Instruction").gameObject;
        awardRuleLabel = instructionContainer.transform.FindChild("Lab-rules").GetComponent<UILabel>();
        // Only the explore mode moves the instruction block, to local y = 24. Each mode gets its
        // own reward-rule text.
        if (GameData.stateUI == UIManager.UI_PetExplore)
        {
            instructionContainer.transform.localPosition = new Vector3(instructionContainer.transform.localPosition.x, 24, 0);
            awardRuleLabel.text = "[ffff00]奖励规则[-]:参与探险的队伍中宠物星级以及宠物等级越高获得物品的数量越多，获得的物品也越好。";
        }
        else if (GameData.stateUI == UIManager.UI_PetTrain)
        {
            awardRuleLabel.text = "[ffff00]奖励规则[-]:训练加成等级越高，训练所获得经验也越高。";
        }
        else
        {
            awardRuleLabel.text = "[ffff00]奖励规则[-]:参与打工的宠物等级和星级越高，获得的金钱也越高。";
        }
        instructionHarvestLab = instructionContainer.transform.Find("Lab-Harvest").GetComponent<UILabel>();
        instructionTimeLab = instructionContainer.transform.Find("Lab-Time").GetComponent<UILabel>();
        instructionOperateBtn = instructionContainer.transform.Find("Btn-Operate").gameObject;

        Transform spr_WorkList = this.transform.Find("Spr-WorkList") as Transform;

        // The work grid is looked up only in training and work modes. Explore mode hides
        // Spr-WorkList and uses Spr-ExploreList, and only here are its Go button, time label and
        // arrow fields set. OnMyClick and Update touch those fields only while in explore mode.
        if (GameData.stateUI == UIManager.UI_PetTrain || GameData.stateUI == UIManager.UI_PetWork)
        {
            obj_WorkList = spr_WorkList.Find("WorkList");
            grid_WorkList = obj_WorkList.transform.Find("Grid").GetComponent<UIGrid>();
        }
        else if (GameData.stateUI == UIManager.UI_PetExplore)
        {
            spr_WorkList.gameObject.SetActive(false);
            spr_WorkList = this.transform.Find("Spr-ExploreList") as Transform;
            spr_WorkList.gameObject.SetActive(true);
            obj_ExploreList = spr_WorkList.Find("List");
            grid_ExploreList = obj_ExploreList.transform.Find("Grid").GetComponent<UIGrid>();
            iBtn_Go = spr_WorkList.Find("Btn-Go").GetComponent<UIImageButton>();
            lab_ExploreTime = spr_WorkList.Find("Lab-Time").GetComponent<UILabel>();
            Transform child=spr_WorkList.Find("Spr-TeamCount");
            btn_LeftArrow = child.Find("Btn-LeftArrow").GetComponent<UIButton>();
            btn_RightArrow = child.Find("Btn-RightArrow").GetComponent<UIButton>();
            lab_TeamCount = child.Find("Lab-Count").GetComponent<UILabel>();
        }

        Transform Title = this.transform.Find("Title") as Transform;
        lab_Title = Title.Find("Label").GetComponent<UILabel>();

        // list_Pet holds the free pets in storage and is the source of the left-hand pet list in
        // every mode.
        list_Pet = Pet.GetPetsByState(GameData.mainRole, Position_Pet.Position_InStore, Pet.Pet_STATE.State_Free);

        if (GameData.stateUI == UIManager.UI_PetTrain)
        {
            lab_Title.text = "训练场";

            UILabel tempLab = instructionOperateBtn.transform.Find("Label").GetComponent<UILabel>();
            tempLab.text = "训练";

            // workTitleSprite is never assigned in this class, so it has to come from the
            // reference serialized on the prefab before Awake reads it here.
            workTitleSprite.spriteName = "menubg_sts87";
            // In training mode, list_WorkPet holds the pets already training. UpDateWorkList fills
            // the open slots in this list's order.
            list_WorkPet = Pet.GetPetsByState(GameData.mainRole, Position_Pet.Position_InStore, Pet.Pet_STATE.State_Train);

            //更新工作场列表
            UpDateWorkList();
        }
        else if (GameData.stateUI == UIManager.UI_PetWork)
        {
            workTitleSprite.spriteName = "menubg_sts86";
            list_WorkPet = Pet.GetPetsByState(GameData.mainRole, Position_Pet.Position_InStore, Pet.Pet_STATE.State_Work);

            //更新工作场列表
            UpDateWorkList();
        }
        else if (GameData.stateUI == UIManager.UI_PetExplore)
        {
            lab_Title.text = "幻境";

            UILabel tempLab = instructionOperateBtn.transform.Find("Label").GetComponent<UILabel>();
            tempLab.text = "选择";

            // The team count comes from the exploration science level and sets the upper bound of
            // the page arrows. For example, page 1 with 3 teams reads "探险队伍 1 / 3".
            maxExploreTeamCount = PetExplore.GetMaxExploreTeamAmount(GameData.mainRole.PetHome.Lv_ExploreScience);
            lab_TeamCount.text = "探险队伍 " + curExplorePageNum + " / " + maxExploreTeamCount;

            //更新探险场列表
            UpDateExploreList();
        }

        // UpDatePetList runs before ObtainOperateComponent because ChoosePet only needs the
        // instruction labels found above. UpdateTopOperateView, though, needs the fields that
        // ObtainOperateComponent caches, so that order must be kept.
        UpDatePetList();
        ObtainOperateComponent();
        UpdateTopOperateView();
        // The coroutine is started by name. It resets the scroll view after the grid built in this
        // frame has been laid out.
        StartCoroutine("ScorllRefresh");
    }

    /// <summary>
    /// 拖动之后停留
    /// </summary>
    /// <returns></returns>
    IEnumerator ScorllRefresh()
    {
        // Waiting until the end of the frame lets the grid's Reposition take effect before
        // ResetPosition measures the content.
        yield return new WaitForEndOfFrame();

        petScrollView.ResetPosition();
    }

    void OnEnable()
    {
        // Registration follows the enable state, so clicks reach OnMyClick only while the panel is
        // active. OpenUI reactivates a hidden instance, which registers it again.
        TouchCenter.registerListener(this);
    }

    void OnDisable()
    {
        TouchCenter.unRegisterListener(this);
    }

    /// <summary>
    /// Fills the top bar with the current effect of the mode's science level: base money, team
    /// count or experience bonus in percent. It shows the upgrade button only while a higher level
    /// exists.
    /// </summary>
    void UpdateTopOperateView()
    {
        //打工
        if (GameData.stateUI == UIManager.UI_PetWork)
        {
            topOperateTitleLab.text = "当前打工获得基础金钱";
            topResultLab.text = PetWork.GetBasicMoneyByScienceLv(GameData.mainRole.PetHome.Lv_WorkScience).ToString();

            // For example, if GetMaxScienceLv() returned 10 and Lv_WorkScience were 10, the button
            // would be hidden because there is no next level to offer.
            if (PetWork.GetMaxScienceLv() <= GameData.mainRole.PetHome.Lv_WorkScience)
            {
                topOperateBtn.SetActive(false);
            }
            else
            {
                Tools.setButtonText(topOperateBtn, "提升基础");
                topOperateBtn.SetActive(true);
            }
        }
        //探险场
        else if (GameData.stateUI == UIManager.UI_PetExplore)
        {
            topOperateTitleLab.text = "当前可探险队伍数量";
            topResultLab.text = PetExplore.GetMaxExploreTeamAmount(GameData.mainRole.PetHome.Lv_ExploreScience).ToString();

            if (PetExplore.GetMaxScienceLv() <= GameData.mainRole.PetHome.Lv_ExploreScience)
            {
                topOperateBtn.SetActive(false);
            }
            else
            {
                Tools.setButtonText(topOperateBtn, "解锁队伍");
                topOperateBtn.SetActive(true);
            }
        }
        else if (GameData.stateUI == UIManager.UI_PetTrain)
        {
            topOperateTitleLab.text = "当前训练获得经验加成";
            topResultLab.text = PetTrain.GetEfficiencyByScienceLv(GameData.mainRole.PetHome.Lv_TrainScience) + "%";

            if (PetTrain.GetMaxScienceLv() <= GameData.mainRole.PetHome.Lv_TrainScience)
            {
                topOperateBtn.SetActive(false);
            }
            else
            {
                Tools.setButtonText(topOperateBtn, "提升加成");
                topOperateBtn.SetActive(true);
            }
        }

        // The bar is activated after whichever branch ran.
        topOperateView.SetActive(true);
    }

    /// <summary>
    /// 更新操作界面
    /// </summary>
    void UpdateOperateView()
    {
        // Fills the upgrade panel by comparing the effect at the current science level with that
        // at level + 1, along with the stone cost and the building level needed. This is display
        // only; OnMyClick's commit branch repeats the checks that actually block the request.
        int haveAssets = GameData.mainRole.PetHomeAssets;
        haveStonesLab.text = haveAssets.ToString();

        // isEnough tracks the building condition only. Whether the stones are enough is shown
        // separately, by coloring the cost below.
        bool isEnough = false;
        string conditionStr = string.Empty;
        int needBuildLv = 0;
        int needStoneNum = 0;

        if (GameData.stateUI == UIManager.UI_PetWork)
        {
            operateTitleLab.text = "基础金钱";
            resultTitleLab.text = "基础金钱";
            curResultLab.text = PetWork.GetBasicMoneyByScienceLv(GameData.mainRole.PetHome.Lv_WorkScience).ToString();
            nextResultLab.text = PetWork.GetBasicMoneyByScienceLv(GameData.mainRole.PetHome.Lv_WorkScience + 1).ToString();

            conditionTitleLab.text = "提升条件";
            // Cost and building requirement are looked up for the next level. For example, with
            // Lv_WorkScience 3 they are the values for level 4.
            needStoneNum = PetWork.GetSciencLvNeedStonesByLv(GameData.mainRole.PetHome.Lv_WorkScience + 1);
            needBuildLv = PetWork.GetScienceOpenNeedBuildingLv(GameData.mainRole.PetHome.Lv_WorkScience + 1);
            if (GameData.mainRole.PetHome.Lv_WorkBuilding >= needBuildLv)
            {
                conditionStr = string.Format("商会Lv.{0}", needBuildLv);
                isEnough = true;
            }
            else
            {
                // The [808080] NGUI color tag greys out an unmet building condition, and the alert
                // sprite is shown for it further down.
                conditionStr = string.Format("[808080]商会Lv.{0}", needBuildLv);
            }

            Tools.setButtonText(commiteOperateBtn, "提升");
        }
        else if (GameData.stateUI == UIManager.UI_PetTrain)
        {
            operateTitleLab.text = "经验加成";
            resultTitleLab.text = "经验加成";
            curResultLab.text = string.Format("{0}%", PetTrain.GetEfficiencyByScienceLv(GameData.mainRole.PetHome.Lv_TrainScience));
            nextResultLab.text = string.Format("{0}%", PetTrain.GetEfficiencyByScienceLv(GameData.mainRole.PetHome.Lv_TrainScience + 1));

            conditionTitleLab.text = "提升条件";
            needStoneNum = PetTrain.GetSciencLvNeedStonesByLv(GameData.mainRole.PetHome.Lv_TrainScience + 1);
            needBuildLv = PetTrain.GetScienceOpenNeedBuildingLv(GameData.mainRole.PetHome.Lv_TrainScience + 1);
            if (GameData.mainRole.PetHome.Lv_TrainBuilding >= needBuildLv)
            {
                conditionStr = string.Format("训练所Lv.{0}", needBuildLv);
                isEnough = true;
            }
            else
            {
                conditionStr = string.Format("[808080]训练所Lv.{0}", needBuildLv);
            }

            Tools.setButtonText(commiteOperateBtn, "提升");
        }
        else if (GameData.stateUI == UIManager.UI_PetExplore)
        {
            operateTitleLab.text = "解锁队伍";
            resultTitleLab.text = "队伍数量";
            conditionTitleLab.text = "解锁条件";
            curResultLab.text = PetExplore.GetMaxExploreTeamAmount(GameData.mainRole.PetHome.Lv_ExploreScience).ToString();
            nextResultLab.text = PetExplore.GetMaxExploreTeamAmount(GameData.mainRole.PetHome.Lv_ExploreScience + 1).ToString();

            needStoneNum = PetExplore.GetSciencLvNeedStonesByLv(GameData.mainRole.PetHome.Lv_ExploreScience + 1);
            needBuildLv = PetExplore.GetScienceOpenNeedBuildingLv(GameData.mainRole.PetHome.Lv_ExploreScience + 1);
            if (GameData.mainRole.PetHome.Lv_ExploreBuilding >= needBuildLv)
            {
                conditionStr = string.Format("探险Lv.{0}", needBuildLv);
                isEnough = true;
            }
            else
            {
                conditionStr = string.Format("[808080]探险Lv.{0}", needBuildLv);
            }

            Tools.setButtonText(commiteOperateBtn, "解锁");
        }

        //消耗资材为负
        if (haveAssets - needStoneNum >= 0)
        {
            needStonesLab.text = needStoneNum.ToString();
        }
        else
        {
            needStonesLab.text = string.Format("[e30c0c]{0}[-]", needStoneNum);
        }

        if (isEnough)
        {
            conditionAlertSpr.SetActive(false);
        }
        else
        {
            conditionAlertSpr.SetActive(true);
        }
        conditionContentLab.text = conditionStr;

        operateView.SetActive(true);
    }

    void UpdateExploreAwardList(JSONObject data)
    {
        // The award panel nodes are looked up on first use and then kept in fields.
        if (!awardView)
        {
            awardView = transform.FindChild("Panel-ExploreAwards").gameObject;
        }

        if (!awardList)
        {
            awardList = awardView.transform.FindChild("Panel-AwardList").gameObject;
        }

        if (!awardTable)
        {
            awardTable = awardList.transform.FindChild("ChildTable").gameObject;
        }

        // Children are copied into a list first, because destroying them while enumerating the
        // transform would change the collection being walked. DestroyImmediate removes them at
        // once, so the Reposition in this same call only sees the new entries.
        List<GameObject> tempDelList = new List<GameObject>();
        foreach (Transform t in awardTable.transform)
        {
            tempDelList.Add(t.gameObject);
        }

        for (int n = 0; n < tempDelList.Count; n++)
        {
            UnityEngine.Object.DestroyImmediate(tempDelList[n].gameObject);
        }

        // A null data hides the award panel. Otherwise one entry is built for each element of the
        // JSON array.
        if (data != null)
        {
            Item item = null;
            GameObject childItem = null;

            for (int i = 0; i < data.Count; i++)
            {
                item = new Item(data[i]);
                childItem = NGUITools.AddChild(awardTable, awardItem);
                // D4 pads the item number to four digits: item 7 becomes "Award-0007".
                childItem.name = string.Format("Award-{0:D4}", item.Number);

                childItem.transform.FindChild("Label-Name").GetComponent<UILabel>().text = item.GetNameByLine();
                Tools.setTextureContent(childItem.transform.FindChild("Tex-Icon").gameObject, item.GetIcon());
                childItem.SetActive(true);
            }
            // Reposition lays the table out now, and repositionNow asks NGUI to lay it out again
            // on its next update.
            awardTable.GetComponent<UITable>().Reposition();
            awardTable.GetComponent<UITable>().repositionNow = true;

            awardView.SetActive(true);
        }
        else
        {
            awardView.SetActive(false);
        }
    }

    /// <summary>
    /// Polls timers every frame. In training and work modes, each active slot that holds a pet
    /// shows its countdown, and once the pet's timer is null the slot switches to the finished
    /// look. In explore mode, the viewed team's countdown is refreshed, and the Go button is
    /// relabelled as a claim once its end timer is null.
    /// </summary>
    void Update()
    {
        if (GameData.stateUI == UIManager.UI_PetTrain || GameData.stateUI == UIManager.UI_PetWork)
        {
            for (int i = 0; i < grid_WorkList.transform.childCount; i++)
            {
                Transform child = grid_WorkList.transform.GetChild(i);
                if (child.gameObject.activeSelf)
                {
                    UILink link = child.GetComponent<UILink>();

                    if (null != link && link.MySprite != null)
                    {
                        Pet tempPet = (Pet)link.MySprite;

                        UISprite Spr_Ok = child.Find("Spr-Ok").GetComponent<UISprite>();
                        UILabel Lab_Get = child.Find("Lab-Get").GetComponent<UILabel>();
                        UILabel Lab_Time = child.Find("Lab-Time").GetComponent<UILabel>();

                        // This loop tests only for a null timer. The click handler also treats
                        // IsTimeOut as finished, so a timed-out slot can be claimed before its
                        // look changes here.
                        if (tempPet.MyTime_WorkState != null)
                        {
                            Lab_Time.text = tempPet.MyTime_WorkState.GetTimeStr();
                        }
                        else
                        {
                            Spr_Ok.spriteName = "menubg_btnagr";
                            Spr_Ok.gameObject.SetActive(true);
                            Lab_Get.gameObject.SetActive(true);
                            if (GameData.stateUI == UIManager.UI_PetTrain)
                            {
                                Lab_Get.text = "领取经验";
                            }
                            Lab_Time.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
        else if (GameData.stateUI == UIManager.UI_PetExplore)
        {
            // Nothing is polled when the viewed page has no started team.
            if (curChooseExploreTeam != null)
            {
                if (curChooseExploreTeam.MyTime_ExploreEnd != null)
                {
                    lab_ExploreTime.text = curChooseExploreTeam.MyTime_ExploreEnd.GetTimeStr();
                    lab_ExploreTime.gameObject.SetActive(true);
                }
                else
                {
                    UILabel lab_Btn = iBtn_Go.transform.Find("Label").GetComponent<UILabel>();
                    lab_Btn.text = "领取奖励";
                    lab_ExploreTime.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 析构当前脚本所属界面对象
    /// </summary>
    public override void DestroyUI()
    {
        // The preview model that ChoosePet created is destroyed explicitly before the panel is
        // torn down.
        Destroy(obj_CurChoosedPetModel);

        PetHome.RecoverMainCamera();

        base.DestroyUI();
        // self is cleared after the base teardown, so the next OpenUI builds a fresh panel from
        // the prefab instead of reactivating this one.
        self = null;
    }

    /// <summary>
    /// 响应点击
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public bool OnMyClick(GameObject obj)
    {
        // Routes a click by the object's name or by reference and returns true when the click was
        // handled. The branches are tried in order: award panel, give-up, commit, top button,
        // close, pet item, slot, instruction button, then the explore-only arrows and Go button.
        if (Print.isPrint) { Print.printString(" PetWorkUI ---- > OnMyClick --- > obj.name = " + obj.name); }

        // While httpSender reports it is waiting for a reply, every click is ignored and reported
        // as unhandled. This keeps a second request from going out before callBack has updated
        // levels, stoneSpend and the lists.
        if (GameData.httpSender.NetNeedWaitResult())
            return false;

        //幻境奖励界面
        if ("Button-GetExploreAward".Equals(obj.name))
        {
            // This only closes the award panel and shows the score again, computed by the same
            // call used in callBack. The score itself was already added when the reward reply
            // arrived.
            if (awardView)
            {
                awardView.SetActive(false);

                int score = PetHome.GetPetHomeScoreByOperate(PetHome.PH_Score_type.PH_Score_Adventure);
                UI_Alert.ShowAlert("领奖成功，家园积分 [00ff00]+" + score, 1);
            }
            return true;
        }
        //放弃提升
        else if ("Button-GiveUp".Equals(obj.name))
        {
            if (operateView)
            {
                operateView.SetActive(false);
            }
            return true;
        }
        //提升界面-提升
        else if ("Button-Commite-Operate".Equals(obj.name))
        {
            // For each mode, the commit first refuses when the building level is below what the
            // next science level needs, then compares the cost with PetHomeAssets. stoneEnough is
            // set when the cost is higher than the assets and leads to the shortage alert. For
            // example, a cost of 200 against 150 assets shows the alert and sends nothing.
            bool resourceEnough = false;
            bool stoneEnough = false;

            if (GameData.stateUI == UIManager.UI_PetExplore)
            {
                // stoneSpend is kept in a field so that callBack deducts exactly this amount once
                // the server confirms. Every path that reaches SendUpScienceLv has set it first.
                stoneSpend = PetExplore.GetSciencLvNeedStonesByLv(GameData.mainRole.PetHome.Lv_ExploreScience + 1);
                if (PetExplore.GetScienceOpenNeedBuildingLv(GameData.mainRole.PetHome.Lv_ExploreScience + 1) > GameData.mainRole.PetHome.Lv_ExploreBuilding)
                {
                    UI_Alert.ShowAlert("[00ff00]幻境[-]的等级[e30c0c]不满足[-]解锁条件", 1);
                    return true;
                }

                if (stoneSpend > GameData.mainRole.PetHomeAssets)
                {
                    stoneEnough = true;
                }
            }
            else if (GameData.stateUI == UIManager.UI_PetTrain)
            {
                if (PetTrain.GetScienceOpenNeedBuildingLv(GameData.mainRole.PetHome.Lv_TrainScience + 1) > GameData.mainRole.PetHome.Lv_TrainBuilding)
                {
                    UI_Alert.ShowAlert("[00ff00]训练场[-]的等级[e30c0c]不满足[-]\r\n提升加成条件", 1);
                    return true;
                }

                stoneSpend = PetTrain.GetSciencLvNeedStonesByLv(GameData.mainRole.PetHome.Lv_TrainScience + 1);
                if (stoneSpend > GameData.mainRole.PetHomeAssets)
                {
                    stoneEnough = true;
                }
            }
            else if (GameData.stateUI == UIManager.UI_PetWork)
            {
                if (PetWork.GetScienceOpenNeedBuildingLv(GameData.mainRole.PetHome.Lv_WorkScience + 1) > GameData.mainRole.PetHome.Lv_WorkBuilding)
                {
                    UI_Alert.ShowAlert("[00ff00]商会[-]的等级[e30c0c]不满足[-]提升加成条件", 1);
                    return true;
                }

                stoneSpend = PetWork.GetSciencLvNeedStonesByLv(GameData.mainRole.PetHome.Lv_WorkScience + 1);
                if (stoneSpend > GameData.mainRole.PetHomeAssets)
                {
                    stoneEnough = true;
                }
            }

            if (stoneEnough)
            {
                UI_Alert.ShowAlert("水晶资材不足", 1);
                return true;
            }

            // No level or asset changes here; both change only in callBack after a successful
            // reply.
            SendUpScienceLv();

            return true;
        }
        //上面提升按钮
        else if (topOperateBtn && obj.Equals(topOperateBtn))
        {
            UpdateOperateView();
            return true;
        }
        //关闭
        else if (obj == btn_Close.gameObject)
        {
            DestroyUI();
            return true;
        }
        //宠物item
        else if (obj.name.StartsWith("PetItem"))
        {
            if (!obj.Equals(curChoosedPetItem))
            {
                ChoosePet(obj);
            }
            return true;
        }
        //工作item
        else if (obj.name.StartsWith("WorkItem"))
        {
            if (GameData.stateUI == UIManager.UI_PetTrain || GameData.stateUI == UIManager.UI_PetWork)
            {
                UILink link = obj.GetComponent<UILink>();

                if (null != link && link.MySprite != null)
                {
                    Pet tempPet = (Pet)link.MySprite;

                    // A slot with no timer, or a timed-out one, is claimed at once. A running slot
                    // asks for confirmation first, and MyGameListener checks the timer again
                    // before it sends the interrupt.
                    if (tempPet.MyTime_WorkState == null || tempPet.MyTime_WorkState.IsTimeOut)
                    {
                        if (GameData.stateUI == UIManager.UI_PetTrain)
                        {
                            SendGetPetTrainAwards(tempPet);
                        }
                        else if (GameData.stateUI == UIManager.UI_PetWork)
                        {
                            SendGetPetWorkAwards(tempPet);
                        }
                    }
                    else
                    {
                        if (GameData.stateUI == UIManager.UI_PetTrain)
                        {
                            UI_Alert.ShowOperate("提示", "确定取消该宠物训练吗？", new MyGameListener(0, "取消训练", tempPet),
                                null, string.Empty, null);
                        }
                        else if (GameData.stateUI == UIManager.UI_PetWork)
                        {
                            UI_Alert.ShowOperate("提示", "确定取消该宠物打工吗？", new MyGameListener(0, "取消打工", tempPet),
                                null, string.Empty, null);
                        }
                    }
                }
            }
            else if (GameData.stateUI == UIManager.UI_PetExplore)
            {
                if (curChooseExploreTeam == null) //只有当前探险队伍没在探险中时才能在列表中删除宠物
                {
                    DelPetFromExploreGrid(obj);
                }
            }
            return true;
        }
        //点击指导栏操作宠物
        else if (obj == instructionOperateBtn)
        {
            if (Print.isPrint) { Print.printString(" --- > curChoosedPetItem = " + curChoosedPetItem); }

            // With an empty pet list there is no selection and the button does nothing.
            if (null == curChoosedPetItem)
            {
                return true;
            }

            if (GameData.stateUI == UIManager.UI_PetTrain || GameData.stateUI == UIManager.UI_PetWork)
            {
                // Capacity comes from the current building level and is compared with the number
                // of pets already in this activity. For example, with capacity 3 and 3 pets
                // working, "无空闲位置" is shown.
                int curPetNum_SameTime = 0;
                if (GameData.stateUI == UIManager.UI_PetTrain)
                {
                    curPetNum_SameTime = PetTrain.GetPetCount_SameTime(GameData.mainRole.PetHome.Lv_TrainBuilding);
                }
                else if (GameData.stateUI == UIManager.UI_PetWork)
                {
                    curPetNum_SameTime = PetWork.GetPetCount_SameTime(GameData.mainRole.PetHome.Lv_WorkBuilding);
                }

                int curWorkNum = 0;
                if (list_WorkPet != null)
                {
                    curWorkNum = list_WorkPet.Count;
                }

                if (curWorkNum >= curPetNum_SameTime)
                {
                    UI_Alert.ShowAlert("无空闲位置", 1);
                    return true;
                }

                // UpDatePetList attached the pet to the item's UILink.
                Pet tempPet = (Pet)curChoosedPetItem.GetComponent<UILink>().MySprite;

                if (GameData.stateUI == UIManager.UI_PetTrain)
                {
                    // The request is not sent here. MyGameListener sends it only after the player
                    // confirms.
                    UI_Alert.ShowOperate("训练场", "是否确定开始训练？", new MyGameListener(0, "开始训练", tempPet),
                        null, string.Empty, null);
                }
                else if (GameData.stateUI == UIManager.UI_PetWork)
                {
                    UI_Alert.ShowOperate("训练场", "是否确定开始打工？", new MyGameListener(0, "开始打工", tempPet),
                        null, string.Empty, null);
                }
            }
            else if (GameData.stateUI == UIManager.UI_PetExplore)
            {
                // Once the viewed page has a team, whether still exploring or waiting to be
                // claimed, its cells can no longer take pets.
                if (curChooseExploreTeam != null)
                {
                    UI_Alert.ShowAlert("探险已开始，无法放置新宠物", 1);
                    return true;
                }

                // Capacity comes from the exploration building level and is compared with the
                // number of cells that already hold a pet. For example, capacity 2 with two linked
                // cells shows "无空闲位置".
                int curPetNum_SameTime = PetExplore.GetMaxExplorePetAmount(GameData.mainRole.PetHome.Lv_ExploreBuilding);
                if (Print.isPrint) { Print.printString("探险最大队伍宠物数 -- > curLv_PetCount_SameTime = " + curPetNum_SameTime); }

                int curNeedNum = 0;
                for (int i = 0; i < grid_ExploreList.transform.childCount; i++)
                {
                    Transform child = grid_ExploreList.transform.GetChild(i);
                    UILink link = child.GetComponent<UILink>();

                    if (null != link && link.MySprite != null)
                    {
                        curNeedNum++;
                    }
                }

                if (curNeedNum >= curPetNum_SameTime)
                {
                    UI_Alert.ShowAlert("无空闲位置", 1);
                    return true;
                }

                Pet tempPet = (Pet)curChoosedPetItem.GetComponent<UILink>().MySprite;

                // The pet is placed only in the local grid. Nothing reaches the server until the
                // Go button's start is confirmed.
                AddPetToExploreGrid(tempPet);
            }
        }

        // The instruction-button branch above does not return, so it falls through to here and
        // ends with false. The arrow and Go checks run only in explore mode, where those fields
        // were found.
        if (GameData.stateUI == UIManager.UI_PetExplore)
        {
            if (obj == btn_LeftArrow.gameObject || obj == btn_RightArrow.gameObject)
            {
                // Paging wraps. With 3 teams, left from page 1 goes to 0 and wraps to 3, and right
                // from page 3 goes to 4 and wraps to 1. With a single team the page never changes,
                // so nothing is rebuilt.
                int oldPageNum = curExplorePageNum;

                if (obj == btn_LeftArrow.gameObject)
                {
                    curExplorePageNum--;
                    if (curExplorePageNum < 1)
                    {
                        curExplorePageNum = maxExploreTeamCount;
                    }
                }
                else if (obj == btn_RightArrow.gameObject)
                {
                    curExplorePageNum++;
                    if (curExplorePageNum > maxExploreTeamCount)
                    {
                        curExplorePageNum = 1;
                    }
                }

                if (curExplorePageNum != oldPageNum)
                {
                    // When the viewed team has not started, pets placed in its cells are put back
                    // into list_Pet before UpDateExploreList clears the grid. Without this they
                    // would be in neither list.
                    if (curChooseExploreTeam == null)
                    {
                        bool canUpList = false;

                        for (int i = 0; i < grid_ExploreList.transform.childCount; i++)
                        {
                            Transform child = grid_ExploreList.transform.GetChild(i);
                            UILink link = child.GetComponent<UILink>();

                            if (null != link)
                            {
                                canUpList = true;
                                Pet tempPet = (Pet)link.MySprite;
                                list_Pet.Add(tempPet);
                            }
                        }

                        if (canUpList)
                        {
                            UpDatePetList();
                        }
                    }

                    lab_TeamCount.text = "探险队伍 " + curExplorePageNum + " / " + maxExploreTeamCount;
                    UpDateExploreList();
                }
                return true;
            }
            else if (obj == iBtn_Go.gameObject)
            {
                // The Go button has three cases. With no team, the pets in the linked cells are
                // collected and a start is confirmed. A team whose end timer is null has its
                // reward claimed. Any other team gets a cancel confirmation.
                if (curChooseExploreTeam == null)
                {
                    List<Pet> petList = new List<Pet>();
                    for (int i = 0; i < grid_ExploreList.transform.childCount; i++)
                    {
                        Transform child = grid_ExploreList.transform.GetChild(i);
                        UILink link = child.GetComponent<UILink>();

                        if (null != link)
                        {
                            Pet tempPet = (Pet)link.MySprite;
                            petList.Add(tempPet);
                        }
                    }

                    // A team with no pets placed is not offered for start.
                    if (petList.Count > 0)
                    {
                        UI_Alert.ShowOperate("训练场", "是否确定开始探险？", new MyGameListener(0, "开始探险", petList),
                            null, string.Empty, null);
                    }
                }
                else
                {
                    if (curChooseExploreTeam.MyTime_ExploreEnd == null)
                    {
                        SendGetExploreAward(curChooseExploreTeam);//领取奖励
                    }
                    else
                    {
                        UI_Alert.ShowOperate("提示", "确定取消该队伍探险吗？", new MyGameListener(0, "取消探险", curChooseExploreTeam),
                            null, string.Empty, null);
                    }
                }

                return true;
            }
        }

        // Clicks that match none of the branches are reported as unhandled.
        return false;
    }

    public bool OnMyPress(GameObject obj)
    {
        // Presses are never handled by this panel.
        return false;
    }

    /// <summary>
    /// 更新宠物列表
    /// </summary>
    void UpDatePetList()
    {
        // Rebuilds the left-hand list from list_Pet and selects its first pet. It does nothing
        // when the list node was not found in Awake.
        if (obj_PetList != null)
        {
            //清空列表
            List<GameObject> tempList = new List<GameObject>();
            // Old items are hidden and destroyed immediately, so the Reposition below only lays
            // out the new ones.
            foreach (Transform t in grid_PetList.transform)
            {
                t.gameObject.SetActive(false);
                tempList.Add(t.gameObject);
            }
            if (tempList.Count > 0)
            {
                for (int i = 0; i < tempList.Count; ++i)
                {
                    DestroyImmediate(tempList[i]);
                }
            }

            // An empty list still calls ChoosePet(null). That destroys the preview model and hides
            // the instruction panel.
            if (list_Pet == null || list_Pet.Count == 0)
            {
                ChoosePet(null);
                return;
            }

            int petCount = list_Pet.Count;

            for (int j = 0; j < petCount; ++j)
            {
                Pet tempPet = list_Pet[j];

                GameObject petItem = NGUITools.AddChild(grid_PetList.gameObject, obj_UseClonePetItem);

                // The name starts with "PetItem", which OnMyClick matches, and ends with the pet's
                // Number.
                petItem.name = "PetItem" + Tools.addPrefix(j) + "_" + tempPet.Number;

                GameObject spr_SelectAni = petItem.transform.Find("Spr-SelectAni").gameObject;
                spr_SelectAni.SetActive(false);

                UITexture tex_Head = petItem.transform.Find("Tex-Head").GetComponent<UITexture>();
                Tools.SetUITexture(tex_Head, tempPet.IconPath);

                UILabel lab_Name = petItem.transform.Find("Lab-Name").GetComponent<UILabel>();
                lab_Name.text = tempPet.Name;

                UILabel lab_Lv = petItem.transform.Find("Lab-Lv").GetComponent<UILabel>();
                if (GameData.stateUI == UIManager.UI_PetTrain)
                {
                    lab_Lv.text = "Lv." + tempPet.PetLv;
                }
                else if (GameData.stateUI == UIManager.UI_PetWork)
                {
                    lab_Lv.text = "Lv." + tempPet.PetLv;
                }
                else if (GameData.stateUI == UIManager.UI_PetExplore)
                {
                    lab_Lv.text = "Lv." + tempPet.PetLv;
                }

                GameObject IGC_Job_Level = petItem.transform.Find("StarLv").gameObject;
                PetUI.PaintPetStartLevel(IGC_Job_Level, tempPet);

                // The UILink carries the pet for ChoosePet and for the instruction button.
                petItem.AddComponent<UILink>().MySprite = tempPet;

                // Every rebuild selects the first pet. Adding or removing a pet therefore moves
                // the selection back to the top of the list.
                if (j == 0)
                {
                    ChoosePet(petItem);
                }
            }
            //修改位置完全
            grid_PetList.hideInactive = false;
            grid_PetList.Reposition();
            StartCoroutine("ScorllRefresh");
        }
    }

    /// <summary>
    /// 选择宠物
    /// </summary>
    /// <param name="obj_Choose"></param>
    void ChoosePet(GameObject obj_Choose)
    {
        // Replaces the preview model with the given item's pet, highlights that item only, and
        // fills the instruction labels with the expected gain and the duration at the current
        // science level. A null item hides the instruction panel.
        if (Print.isPrint) { Print.printString("  ---- > 设置选择的宠物 ---- > obj_Choose = " + obj_Choose + " ---- > "); }

        // The previous model is destroyed on every call, including the null case.
        Destroy(obj_CurChoosedPetModel);
        obj_CurChoosedPetModel = null;
        curChoosedPetItem = obj_Choose;

        if (null != curChoosedPetItem)
        {
            foreach (Transform t in grid_PetList.transform)
            {
                GameObject spr_SelectAni = t.Find("Spr-SelectAni").gameObject;
                if (t.gameObject == curChoosedPetItem)
                {
                    spr_SelectAni.SetActive(true);
                }
                else
                {
                    spr_SelectAni.SetActive(false);
                }
            }

            Pet tempPet = (Pet)curChoosedPetItem.GetComponent<UILink>().MySprite;
            // The preview is a fresh instance of the pet's Body, so it has to be destroyed here or
            // in DestroyUI.
            obj_CurChoosedPetModel = Tools.makeInstance(tempPet.Body);

            // GetPetPos returns the pose for this building and model type. pos[0] is the world
            // position (x, y, z) and pos[1] holds Euler angles in degrees.
            float[][] pos = null;

            if (GameData.stateUI == UIManager.UI_PetTrain)
            {
                pos = PetHome.GetPetPos(PetHome.BuildingNum.Building_Train, tempPet.ModelType);
                instructionHarvestLab.text = "[ffff00]可获得经验[-]:" + PetTrain.GetExpByTrain(GameData.mainRole.PetHome.Lv_TrainScience, tempPet);
                if (Print.isPrint) { Print.printString("收益 ---- >  " + PetTrain.GetExpByTrain(GameData.mainRole.PetHome.Lv_TrainScience, tempPet)); }
                instructionTimeLab.text = "[ffff00]训练时间[-]:" + PetTrain.GetTimeByTrain(GameData.mainRole.PetHome.Lv_TrainScience) + "分钟";
                instructionHarvestLab.gameObject.SetActive(true);
            }
            else if (GameData.stateUI == UIManager.UI_PetWork)
            {
                pos = PetHome.GetPetPos(PetHome.BuildingNum.Building_Work, tempPet.ModelType);
                instructionHarvestLab.text = "[ffff00]可获得金钱[-]:" + PetWork.GetMoneyByWork(GameData.mainRole.PetHome.Lv_WorkScience, tempPet);
                if (Print.isPrint) { Print.printString("收益 ---- >  " + PetWork.GetMoneyByWork(GameData.mainRole.PetHome.Lv_WorkScience, tempPet)); }
                instructionTimeLab.text = "[ffff00]打工时间[-]:" + PetWork.GetTimeByWork(GameData.mainRole.PetHome.Lv_WorkScience) + "分钟";
                instructionHarvestLab.gameObject.SetActive(true);
            }
            else if (GameData.stateUI == UIManager.UI_PetExplore)
            {
                pos = PetHome.GetPetPos(PetHome.BuildingNum.Building_Explore, tempPet.ModelType);
                instructionTimeLab.text = "[ffff00]探险时间[-]:" + PetExplore.GetTimeByExplore(GameData.mainRole.PetHome.Lv_ExploreScience) + "分钟";
                // Exploration has no per-pet gain to show, so only the duration label stays
                // visible.
                instructionHarvestLab.gameObject.SetActive(false);
            }
            // 设置位置和朝向
            obj_CurChoosedPetModel.transform.position = new Vector3(pos[0][0], pos[0][1], pos[0][2]);
            obj_CurChoosedPetModel.transform.rotation = Quaternion.Euler(new Vector3(pos[1][0], pos[1][1], pos[1][2]));

            // The same home-land scale rate is used on all three axes.
            float scaleRate = tempPet.getScaleRate(TYPE_PetScale.Scale_HomeLand);
            obj_CurChoosedPetModel.transform.localScale = new Vector3(scaleRate, scaleRate, scaleRate);


            // The operate button's parent is the whole instruction panel, so this shows or hides
            // it together with its labels.
            instructionOperateBtn.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            instructionOperateBtn.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 更新工作列表
    /// </summary>
    void UpDateWorkList()
    {
        // Rebuilds the training or work slots. The number of slots is the capacity at the highest
        // building level. Each slot is open when the building level reaches the requirement for
        // its 1-based position, and open slots are filled from list_WorkPet in order.
        if (obj_WorkList != null)
        {
            //清空列表
            List<GameObject> tempList = new List<GameObject>();
            foreach (Transform t in grid_WorkList.transform)
            {
                t.gameObject.SetActive(false);
                tempList.Add(t.gameObject);
            }
            if (tempList.Count > 0)
            {
                for (int i = 0; i < tempList.Count; ++i)
                {
                    DestroyImmediate(tempList[i]);
                }
            }

            int curPetNum_SameTime = 0;
            if (Print.isPrint) { Print.printString("GameData.mainRole.PetHome  ----- > " + GameData.mainRole.PetHome); }
            if (GameData.stateUI == UIManager.UI_PetTrain)
            {
                // Using the last entry of LvArr_Building gives the capacity at the highest level,
                // so locked slots are also shown, each with the level it needs.
                curPetNum_SameTime = PetTrain.GetPetCount_SameTime(PetTrain.LvArr_Building[PetTrain.LvArr_Building.Length - 1]);
            }
            else if (GameData.stateUI == UIManager.UI_PetWork)
            {
                curPetNum_SameTime = PetWork.GetPetCount_SameTime(PetWork.LvArr_Building[PetWork.LvArr_Building.Length - 1]);
            }

            for (int i = 0; i < curPetNum_SameTime; i++)
            {
                GameObject tempChild = NGUITools.AddChild(grid_WorkList.gameObject, obj_UseCloneWorkItem);
                tempChild.name = "WorkItem" + Tools.addPrefix(i);

                bool canOpen = false;
                int needBuildingLv = 0;
                if (GameData.stateUI == UIManager.UI_PetTrain)
                {
                    // Slot positions are 1-based for the lookup: slot index 0 asks
                    // GetNeedBuildingLvByGrid(1).
                    needBuildingLv = PetTrain.GetNeedBuildingLvByGrid(i + 1);
                    if (GameData.mainRole.PetHome.Lv_TrainBuilding >= needBuildingLv)
                    {
                        canOpen = true;
                    }
                }
                else if (GameData.stateUI == UIManager.UI_PetWork)
                {
                    needBuildingLv = PetWork.GetNeedBuildingLvByGrid(i + 1);
                    if (GameData.mainRole.PetHome.Lv_WorkBuilding >= needBuildingLv)
                    {
                        canOpen = true;
                    }
                }

                UISprite Spr_Bg = tempChild.transform.Find("Spr-Bg").GetComponent<UISprite>();
                UISprite Spr_Ok = tempChild.transform.Find("Spr-Ok").GetComponent<UISprite>();
                UILabel Lab_Get = tempChild.transform.Find("Lab-Get").GetComponent<UILabel>();
                UILabel Lab_Time = tempChild.transform.Find("Lab-Time").GetComponent<UILabel>();
                UITexture tex_Head = tempChild.transform.Find("Tex-Head").GetComponent<UITexture>();
                UILabel Lab_Lv = tempChild.transform.Find("Lab-Lv").GetComponent<UILabel>();

                Spr_Ok.gameObject.SetActive(false);
                Lab_Get.gameObject.SetActive(false);
                tex_Head.gameObject.SetActive(false);
                Lab_Time.gameObject.SetActive(false);
                Lab_Lv.gameObject.SetActive(false);

                if (canOpen)
                {
                    Pet tempPet = null;
                    if (list_WorkPet != null && i < list_WorkPet.Count)
                    {
                        tempPet = list_WorkPet[i];
                    }
                    if (tempPet != null)
                    {
                        tempChild.AddComponent<UILink>().MySprite = tempPet;

                        Tools.SetUITexture(tex_Head, tempPet.IconPath);
                        tex_Head.gameObject.SetActive(true);

                        // A finished pet shows the ok sprite and the claim label. A running pet
                        // shows the exit sprite, and Update keeps its countdown text current.
                        if (tempPet.MyTime_WorkState == null || tempPet.MyTime_WorkState.IsTimeOut)
                        {
                            Spr_Ok.gameObject.SetActive(true);
                            Lab_Get.gameObject.SetActive(true);
                            if (GameData.stateUI == UIManager.UI_PetTrain)
                            {
                                Lab_Get.text = "领取经验";
                            }
                        }
                        else
                        {
                            Lab_Time.gameObject.SetActive(true);
                            Spr_Ok.spriteName = "menubg_btnexit";
                            Spr_Ok.gameObject.SetActive(true);
                        }

                        Lab_Lv.text = "LV." + tempPet.PetLv;
                        Lab_Lv.gameObject.SetActive(true);
                    }
                    else
                    {
                        Lab_Time.gameObject.SetActive(false);
                    }
                }
                else
                {
                    // A locked slot gets the menubg_slot03 background and a label with the level
                    // it needs, for example "训练场Lv.4" when needBuildingLv is 4.
                    Spr_Bg.spriteName = "menubg_slot03";
                    if (GameData.stateUI == UIManager.UI_PetTrain)
                    {
                        Lab_Time.text = "训练场Lv." + needBuildingLv;
                    }
                    else if (GameData.stateUI == UIManager.UI_PetWork)
                    {
                        Lab_Time.text = "商会LV." + needBuildingLv;
                    }
                    Lab_Time.gameObject.SetActive(true);
                }
            }
            //修改位置完全
            grid_WorkList.hideInactive = false;
            grid_WorkList.Reposition();
        }
    }

    /// <summary>
    /// Rebuilds the explore grid for curExplorePageNum. It fetches that page's team, which is null
    /// when none has started, stores it in curChooseExploreTeam, fills cells from the team's pets,
    /// locks cells beyond the current building capacity and sets the Go label.
    /// </summary>
    void UpDateExploreList()
    {
        if (obj_ExploreList != null)
        {
            Tools.DestroyChild(grid_ExploreList.transform);

            List<Pet> curPetList = null;
            // A null team means this page can still be edited. Every explore-mode check of
            // curChooseExploreTeam depends on this assignment.
            curChooseExploreTeam = PetExplore.GetExploreTeamByNum(curExplorePageNum);
            if (curChooseExploreTeam != null)
            {
                curPetList = curChooseExploreTeam.pets;
            }

            if (Print.isPrint) { Print.printString(" --- > PetExplore.lvArr_Building = " + PetExplore.lvArr_Building + " ---- > PetExplore.LvArr_Science = " + PetExplore.lvArr_Science); }

            // The number of cells is the capacity at the highest building level, and cell i opens
            // when the current capacity is at least i + 1. With a current capacity of 3, cells 0
            // to 2 are open.
            int maxExplorePetAmount = PetExplore.GetMaxExplorePetAmount(PetExplore.lvArr_Building[PetExplore.lvArr_Building.Length - 1]);
            int curPetAmountExplore = PetExplore.GetMaxExplorePetAmount(GameData.mainRole.PetHome.Lv_ExploreBuilding);
            if (Print.isPrint) { Print.printString(" --- 》 curPetAmountExplore = " + curPetAmountExplore); }

            for (int i = 0; i < maxExplorePetAmount; i++)
            {
                GameObject tempChild = NGUITools.AddChild(grid_ExploreList.gameObject, obj_UseCloneWorkItem);
                tempChild.name = "WorkItem" + Tools.addPrefix(i);

                bool canOpen = false;
                if (curPetAmountExplore >= (i + 1))
                {
                    canOpen = true;
                }

                UISprite Spr_Bg = tempChild.transform.Find("Spr-Bg").GetComponent<UISprite>();
                UISprite Spr_Ok = tempChild.transform.Find("Spr-Ok").GetComponent<UISprite>();
                UILabel Lab_Get = tempChild.transform.Find("Lab-Get").GetComponent<UILabel>();
                UILabel Lab_Time = tempChild.transform.Find("Lab-Time").GetComponent<UILabel>();
                UITexture tex_Head = tempChild.transform.Find("Tex-Head").GetComponent<UITexture>();
                UILabel Lab_Lv = tempChild.transform.Find("Lab-Lv").GetComponent<UILabel>();

                Spr_Ok.gameObject.SetActive(false);
                Lab_Get.gameObject.SetActive(false);
                tex_Head.gameObject.SetActive(false);
                Lab_Time.gameObject.SetActive(false);
                Lab_Lv.gameObject.SetActive(false);

                if (canOpen)
                {
                    Pet tempPet = null;
                    if (curPetList != null && i < curPetList.Count)
                    {
                        tempPet = curPetList[i];
                    }
                    if (tempPet != null)
                    {
                        tempChild.AddComponent<UILink>().MySprite = tempPet;

                        Tools.SetUITexture(tex_Head, tempPet.IconPath);
                        tex_Head.gameObject.SetActive(true);

                        Lab_Lv.text = "LV." + tempPet.PetLv;
                        Lab_Lv.gameObject.SetActive(true);
                    }
                    else
                    {
                        Lab_Time.text = string.Empty;
                    }
                }
                else
                {
                    Spr_Bg.spriteName = "menubg_slot03";
                    // A locked cell shows, in red, the building level that capacity i + 1 needs.
                    Lab_Time.text = "[e30c0c]探险Lv." + PetExplore.GetExplorePetAmountNeedBuildingLv(i + 1);
                    Lab_Time.gameObject.SetActive(true);
                }
            }
            //修改位置完全
            grid_ExploreList.hideInactive = false;
            grid_ExploreList.Reposition();

            if (curChooseExploreTeam != null)
            {
                if (Print.isPrint) { Print.printWarning("PetWorkUI 当前选择的探险队伍编号=" + curChooseExploreTeam.num); }

                // A null end timer means the exploration has finished and is waiting to be
                // claimed. A team with a running timer offers cancel instead.
                if (curChooseExploreTeam.MyTime_ExploreEnd == null)
                {
                    UILabel lab_Btn = iBtn_Go.transform.Find("Label").GetComponent<UILabel>();
                    lab_Btn.text = "领取奖励";
                }
                else
                {
                    UILabel lab_Btn = iBtn_Go.transform.Find("Label").GetComponent<UILabel>();
                    lab_Btn.text = "取消";
                }
            }
            else
            {
                lab_ExploreTime.gameObject.SetActive(false);
                UILabel lab_Btn = iBtn_Go.transform.Find("Label").GetComponent<UILabel>();
                lab_Btn.text = "出发";
            }
        }
    }

    /// <summary>
    /// 添加宠物到探险队伍列表
    /// </summary>
    /// <param name="pet"></param>
    void AddPetToExploreGrid(Pet pet)
    {
        // Puts the pet into the first open, empty cell in index order, shows its icon, level and
        // exit sprite, then takes it out of list_Pet and rebuilds that list. If no cell qualifies,
        // nothing changes; OnMyClick checks capacity before calling.
        if (Print.isPrint) { Print.printString(" --- > 宠物添加到探险队伍中 ---- > pet = " + pet); }

        for (int i = 0; i < grid_ExploreList.transform.childCount; i++)
        {
            // The lookup builds the same "WorkItem" name that UpDateExploreList gave cell i.
            Transform child = grid_ExploreList.transform.FindChild("WorkItem" + Tools.addPrefix(i));

            UILink link = child.GetComponent<UILink>();
            UISprite Spr_Bg = child.Find("Spr-Bg").GetComponent<UISprite>();

            // A cell qualifies only while its background still reads menubg_slot02.
            // UpDateExploreList gives locked cells menubg_slot03, so those are skipped.
            if (null == link && Spr_Bg.spriteName.Equals("menubg_slot02"))
            {
                child.gameObject.AddComponent<UILink>().MySprite = pet;

                UITexture tex_Head = child.gameObject.transform.Find("Tex-Head").GetComponent<UITexture>();
                Tools.SetUITexture(tex_Head, pet.IconPath);
                tex_Head.gameObject.SetActive(true);

                UISprite Spr_Ok = child.Find("Spr-Ok").GetComponent<UISprite>();
                Spr_Ok.spriteName = "menubg_btnexit";
                Spr_Ok.gameObject.SetActive(true);

                UILabel Lab_Lv = child.Find("Lab-Lv").GetComponent<UILabel>();
                Lab_Lv.text = "LV." + pet.PetLv;
                Lab_Lv.gameObject.SetActive(true);

                list_Pet.Remove(pet);

                UpDatePetList();

                break;
            }
        }
    }

    /// <summary>
    /// 从探险队伍列表删除宠物
    /// </summary>
    /// <param name="obj"></param>
    void DelPetFromExploreGrid(GameObject obj)
    {
        // Finds the clicked cell. If it holds a pet, the link and the pet's visuals are removed
        // and the pet goes back to list_Pet. Cells without a pet are left alone.
        for (int i = 0; i < grid_ExploreList.transform.childCount; i++)
        {
            Transform child = grid_ExploreList.transform.GetChild(i);

            if (child.gameObject == obj)
            {
                UILink link = child.GetComponent<UILink>();

                if (null != link)
                {
                    Pet tempPet = (Pet)link.MySprite;

                    Destroy(link); //编辑器中删除link没有删除link，只能先Destroy了

                    UITexture tex_Head = child.gameObject.transform.Find("Tex-Head").GetComponent<UITexture>();
                    tex_Head.gameObject.SetActive(false);
                    UISprite Spr_Ok = child.Find("Spr-Ok").GetComponent<UISprite>();
                    Spr_Ok.gameObject.SetActive(false);
                    UILabel Lab_Lv = child.Find("Lab-Lv").GetComponent<UILabel>();
                    Lab_Lv.gameObject.SetActive(false);

                    // The pet reappears in the left-hand list, and the rebuild selects the first
                    // pet.
                    list_Pet.Add(tempPet);
                    UpDatePetList();
                }

                break;
            }
        }
    }




    /// <summary>
    /// 发送宠物打工
    /// </summary>
    /// <param name="pet"></param>
    void SendPetGoToWork(Pet pet)
    {
        // Every request here starts the same way: a short action code, a long server time, and the
        // session id as UTF text (an empty string when it is null), followed by the action's own
        // ints.
        DataOutputStream outStream = new DataOutputStream();
        short Act = Client_Act.Act_PetHome_PetGoToWork;
        outStream.writeShort(Act);
        outStream.writeLong(GameData.GetServerTime());
        outStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        outStream.writeInt(pet.Id);

        string strDebugInfo = "发送宠物参加打工 --- > 宠物ID = " + pet.Id;
        // The pet is passed as the extra object, so callBack can tell which pet to change.
        GameData.httpSender.send(Act, outStream.toByteArray(), this, strDebugInfo, pet);
    }

    /// <summary>
    /// 发送收取宠物打工奖励
    /// </summary>
    /// <param name="pet"></param>
    void SendGetPetWorkAwards(Pet pet)
    {
        // On success, callBack works out the money reward locally and frees the pet.
        DataOutputStream outStream = new DataOutputStream();
        short Act = Client_Act.Act_PetHome_ObtainPetWorkAwards;
        outStream.writeShort(Act);
        outStream.writeLong(GameData.GetServerTime());
        outStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        outStream.writeInt(pet.Id);

        string strDebugInfo = "发送领取宠物打工奖励 --- > 宠物ID = " + pet.Id;
        GameData.httpSender.send(Act, outStream.toByteArray(), this, strDebugInfo, pet);
    }

    /// <summary>
    /// 发送中断宠物打工
    /// </summary>
    /// <param name="pet"></param>
    void SendInterruptPetWork(Pet pet)
    {
        // On success, callBack's Pet branch removes the timer and frees the pet.
        DataOutputStream outStream = new DataOutputStream();
        short Act = Client_Act.Act_PetHome_InterruptPetWork;
        outStream.writeShort(Act);
        outStream.writeLong(GameData.GetServerTime());
        outStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        outStream.writeInt(pet.Id);

        string strDebugInfo = "发送中断宠物打工 --- > 宠物ID = " + pet.Id;
        GameData.httpSender.send(Act, outStream.toByteArray(), this, strDebugInfo, pet);
    }

    /// <summary>
    /// 发送唤醒宠物去工作
    /// </summary>
    /// <param name="pet"></param>
    /// <param name="friend"></param>
    void SendAwakePetToWork(Pet pet, Friend friend)
    {
        // The friend id is written before the pet id. Both are also handed back as a two-element
        // array.
        DataOutputStream outStream = new DataOutputStream();
        short Act = Client_Act.Act_PetHome_AwakePetToWork;
        outStream.writeShort(Act);
        outStream.writeLong(GameData.GetServerTime());
        outStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        outStream.writeInt(friend.Id);
        outStream.writeInt(pet.Id);

        string strDebugInfo = "发送唤醒宠物打工 --- > 宠物ID = " + pet.Id + " --- > friend.Id = " + friend.Id;
        GameData.httpSender.send(Act, outStream.toByteArray(), this, strDebugInfo, new object[] { friend, pet });
    }

    #region 训练相关

    /// <summary>
    /// 发送宠物训练
    /// </summary>
    /// <param name="pet"></param>
    void SendPetGoToTrain(Pet pet)
    {
        // The packet is the same as SendPetGoToWork apart from the training action code.
        DataOutputStream outStream = new DataOutputStream();
        short Act = Client_Act.Act_PetHome_PetGoToTrain;
        outStream.writeShort(Act);
        outStream.writeLong(GameData.GetServerTime());
        outStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        outStream.writeInt(pet.Id);

        string strDebugInfo = "发送宠物参加训练 --- > 宠物ID = " + pet.Id;
        GameData.httpSender.send(Act, outStream.toByteArray(), this, strDebugInfo, pet);
    }

    void SendUpScienceLv()
    {
        // Sends the mode's building code, and hands the same int back as the extra object.
        // callBack casts it to PetHome.BuildingNum, so these numbers must match that enum for its
        // switch to pick the matching branch.
        DataOutputStream outStream = new DataOutputStream();
        short Act = Client_Act.Act_PetHome_UpScienceLv;
        outStream.writeShort(Act);
        outStream.writeLong(GameData.GetServerTime());
        outStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);

        int building = 0;
        if (GameData.stateUI == UIManager.UI_PetExplore)
        {
            building = 4;
        }
        else if (GameData.stateUI == UIManager.UI_PetTrain)
        {
            building = 2;
        }
        else if (GameData.stateUI == UIManager.UI_PetWork)
        {
            building = 3;
        }
        outStream.writeInt(building);

        string strDebugInfo = "发送提升建筑科技 --- > 建筑编号 = " + building;
        GameData.httpSender.send(Act, outStream.toByteArray(), this, strDebugInfo, building);
    }

    /// <summary>
    /// 发送中断宠物训练
    /// </summary>
    /// <param name="pet"></param>
    void SendInterruptPetTrain(Pet pet)
    {
        // On success, callBack's Pet branch frees the pet and rebuilds the slots.
        DataOutputStream outStream = new DataOutputStream();
        short Act = Client_Act.Act_PetHome_InterruptPetTrain;
        outStream.writeShort(Act);
        outStream.writeLong(GameData.GetServerTime());
        outStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        outStream.writeInt(pet.Id);

        string strDebugInfo = "发送中断宠物训练 --- > 宠物ID = " + pet.Id;
        GameData.httpSender.send(Act, outStream.toByteArray(), this, strDebugInfo, pet);
    }

    /// <summary>
    /// 发送收取宠物训练奖励
    /// </summary>
    /// <param name="pet"></param>
    void SendGetPetTrainAwards(Pet pet)
    {
        // On success, callBack adds the training experience to the pet and frees it.
        DataOutputStream outStream = new DataOutputStream();
        short Act = Client_Act.Act_PetHome_ObtainPetTrainAwards;
        outStream.writeShort(Act);
        outStream.writeLong(GameData.GetServerTime());
        outStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        outStream.writeInt(pet.Id);

        string strDebugInfo = "发送领取宠物训练奖励 --- > 宠物ID = " + pet.Id;
        GameData.httpSender.send(Act, outStream.toByteArray(), this, strDebugInfo, pet);
    }

    /// <summary>
    /// 发送唤醒宠物去训练
    /// </summary>
    /// <param name="friend"></param>
    /// <param name="pet"></param>
    void SendAwakePetToTrain(Friend friend, Pet pet)
    {
        // The friend id goes out before the pet id, the same wire order as SendAwakePetToWork even
        // though the parameter order differs.
        DataOutputStream outStream = new DataOutputStream();
        short Act = Client_Act.Act_PetHome_AwakePetToTarin;
        outStream.writeShort(Act);
        outStream.writeLong(GameData.GetServerTime());
        outStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        outStream.writeInt(friend.Id);
        outStream.writeInt(pet.Id);

        string strDebugInfo = "发送唤醒宠物训练 --- > 宠物ID = " + pet.Id + " --- > friend.Id  = " + friend.Id;
        GameData.httpSender.send(Act, outStream.toByteArray(), this, strDebugInfo, new object[] { friend, pet });
    }

    #endregion 训练相关

    #region 探险相关

    /// <summary>
    /// 发送开始探险
    /// </summary>
    void SendPetGoToExplore(int exploreTeamNum,List<Pet> pets)
    {
        // After the team number, the pet ids are written as one UTF string holding a JSON array,
        // for example ids 12 and 40 give [12,40].
        short Act = Client_Act.Act_PetHome_PetGoToExplore;
        DataOutputStream outStream = new DataOutputStream();
        outStream.writeShort(Act);
        outStream.writeLong(GameData.GetServerTime());
        outStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        outStream.writeInt(exploreTeamNum);

        List<object> petIdList = JSON.MakeArray();
        for (byte i = 0; i < pets.Count; i++)
        {
            petIdList.Add(pets[i].Id);
        }
        outStream.writeUTF(JSON.ToJson(petIdList));

        string strDebugInfo = "发送开始宠物探险，队伍编号=" + exploreTeamNum + ",宠物id有=" + JSON.ToJson(petIdList);
        if (Print.isPrint) { Print.printString("PetWorkUI SendStartExplore() " + strDebugInfo); }

        // The team number and the pet list are passed as a two-element array, which callBack
        // unpacks in that order.
        GameData.httpSender.send(Act, outStream.toByteArray(), this, strDebugInfo, new object[] { exploreTeamNum, pets });
    }

    /// <summary>
    /// 发送获取探险奖励
    /// </summary>
    /// <param name="exploreTeam"></param>
    void SendGetExploreAward(PetExplore.ExploreTeam exploreTeam)
    {
        // The packet carries only the team number. The list of pet ids feeds only the debug text.
        short Act = Client_Act.Act_PetHome_PetGetExploreAward;
        DataOutputStream outStream = new DataOutputStream();
        outStream.writeShort(Act);
        outStream.writeLong(GameData.GetServerTime());
        outStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        outStream.writeInt(exploreTeam.num);

        List<object> petIdList = JSON.MakeArray();
        for (byte i = 0; i < exploreTeam.pets.Count; i++)
        {
            petIdList.Add(exploreTeam.pets[i].Id);
        }

        string strDebugInfo = "发送获取宠物探险奖励，队伍编号=" + exploreTeam.num + ",宠物id有=" + JSON.ToJson(petIdList);
        if (Print.isPrint) { Print.printString("PetWorkUI SendGetExploreAward() " + strDebugInfo); }

        GameData.httpSender.send(Act, outStream.toByteArray(), this, strDebugInfo, exploreTeam);
    }

    /// <summary>
    /// 发送中断宠物探险
    /// </summary>
    /// <param name="team"></param>
    void SendInterruptPetExplore(PetExplore.ExploreTeam team)
    {
        // The team is passed as the extra object, so callBack takes its ExploreTeam branch and not
        // the Pet branch.
        DataOutputStream outStream = new DataOutputStream();
        short Act = Client_Act.Act_PetHome_InterruptPetExplore;
        outStream.writeShort(Act);
        outStream.writeLong(GameData.GetServerTime());
        outStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        outStream.writeInt(team.num);

        string strDebugInfo = "发送中断宠物探险 --- > 队伍编号 = " + team.num;
        GameData.httpSender.send(Act, outStream.toByteArray(), this, strDebugInfo, team);
    }

    #endregion 探险相关

    /// <summary>
    /// 联网返回后调用
    /// </summary>
    /// <param name="act"></param>
    /// <param name="result"></param>
    /// <param name="strData"></param>
    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
    {
        try
        {
            // On result 0 it dispatches on act and applies the change locally. Results 3 and 4 ask
            // for a new login; 1 and any other value show strData as an alert. An exception is
            // caught and only printed when Print.isPrint, so the remaining steps of that branch
            // are skipped.
            if (Print.isPrint) { Print.printString("PetWorkUI 联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData); }
            if (result == 0)
            {
                #region act == Client_Act.Act_PetHome_UpScienceLv

                if (act == Client_Act.Act_PetHome_UpScienceLv)
                {
                    // The int comes from SendUpScienceLv.
                    PetHome.BuildingNum building = (PetHome.BuildingNum)(int)objEx;
                    string content = string.Empty;

                    switch (building)
                    {
                        case PetHome.BuildingNum.Building_Explore:
                            // The science level goes up locally only after the server agrees.
                            // maxExploreTeamCount and the label are refreshed so the page arrows
                            // wrap over the new team count.
                            GameData.mainRole.PetHome.Lv_ExploreScience++;
                            content = "解锁成功，队伍数量增加至\r\n[00ff00]" + PetExplore.GetMaxExploreTeamAmount(GameData.mainRole.PetHome.Lv_ExploreScience);

                            maxExploreTeamCount = PetExplore.GetMaxExploreTeamAmount(GameData.mainRole.PetHome.Lv_ExploreScience);
                            lab_TeamCount.text = "探险队伍 " + curExplorePageNum + " / " + maxExploreTeamCount;
                            break;
                        case PetHome.BuildingNum.Building_Train:
                            GameData.mainRole.PetHome.Lv_TrainScience++;
                            content = "提升成功，经验加成增加至\r\n[00ff00]" + PetTrain.GetEfficiencyByScienceLv(GameData.mainRole.PetHome.Lv_TrainScience) + "%";
                            break;
                        case PetHome.BuildingNum.Building_Work:
                            GameData.mainRole.PetHome.Lv_WorkScience++;
                            content = "提升成功，金钱加成增加至\r\n[00ff00]" + PetWork.GetBasicMoneyByScienceLv(GameData.mainRole.PetHome.Lv_WorkScience) + "%";
                            break;
                        default:
                            break;
                    }

                    UI_Alert.ShowAlert(content, 1);

                    // stoneSpend was stored by the last commit click. OnMyClick ignores clicks
                    // while a reply is pending, so another commit cannot replace the value first.
                    GameData.mainRole.PetHomeAssets = GameData.mainRole.PetHomeAssets - stoneSpend;
                    operateView.SetActive(false);
                    UpdateTopOperateView();

                    // The work and training slot layouts are rebuilt after an upgrade in those
                    // modes. The explore grid is not rebuilt here.
                    if (building != PetHome.BuildingNum.Building_Explore)
                    {
                        UpDateWorkList();
                    }
                }

                #endregion

                #region Act_PetHome_PetGoToWork | Act_PetHome_PetGoToTrain

                else if (act == Client_Act.Act_PetHome_PetGoToWork || act == Client_Act.Act_PetHome_PetGoToTrain)
                {
                    Pet tempPet = (Pet)objEx;

                    Pet.Pet_STATE curPetState = Pet.Pet_STATE.State_Free;
                    long timewWork = 0;
                    if (act == Client_Act.Act_PetHome_PetGoToTrain)
                    {
                        // Durations are in minutes and the timer takes seconds, so 30 minutes
                        // becomes 1800.
                        timewWork = PetTrain.GetTimeByTrain(GameData.mainRole.PetHome.Lv_TrainScience) * 60; //需要秒作为单位
                        curPetState = Pet.Pet_STATE.State_Train;

                        Assistant.AddAssistantTaskProgress(GameData.mainRole, Assistant.TypeModule_Assistant.TypeModule_Active, 15, 1);
                    }
                    else if (act == Client_Act.Act_PetHome_PetGoToWork)
                    {
                        timewWork = PetWork.GetTimeByWork(GameData.mainRole.PetHome.Lv_WorkScience) * 60; //需要秒作为单位

                        Assistant.AddAssistantTaskProgress(GameData.mainRole, Assistant.TypeModule_Assistant.TypeModule_Active, 14, 1);
                        curPetState = Pet.Pet_STATE.State_Work;
                    }

                    // The pet's state changes first, then its countdown starts and the home agent
                    // moves from Free to the new state. Both lists are then read again from pet
                    // state, so each side shows the move.
                    tempPet.ChangePetWorkState(curPetState, 0L, 0L);
                    tempPet.SetTime_WorkState(timewWork); //倒计时跟随宠物

                    PetHome.ChangePetHomeAgent(tempPet, Pet.Pet_STATE.State_Free, curPetState);

                    list_Pet = Pet.GetPetsByState(GameData.mainRole, Position_Pet.Position_InStore, Pet.Pet_STATE.State_Free);
                    list_WorkPet = Pet.GetPetsByState(GameData.mainRole, Position_Pet.Position_InStore, curPetState);

                    UpDatePetList();
                    UpDateWorkList();
                }

                #endregion

                #region Act_PetHome_ObtainPetWorkAwards | Act_PetHome_ObtainPetTrainAwards

                else if (act == Client_Act.Act_PetHome_ObtainPetWorkAwards || act == Client_Act.Act_PetHome_ObtainPetTrainAwards)
                {
                    Pet tempPet = (Pet)objEx;

                    Pet.Pet_STATE curState;
                    if (act == Client_Act.Act_PetHome_ObtainPetWorkAwards)
                    {
                        curState = Pet.Pet_STATE.State_Work;
                    }
                    else //训练场
                    {
                        curState = Pet.Pet_STATE.State_Train;
                    }

                    // Rewards are worked out locally from the current science level and the pet,
                    // after the server has agreed to the claim.
                    tempPet.ChangePetWorkState(Pet.Pet_STATE.State_Free, 0L, 0L);
                    PetHome.ChangePetHomeAgent(tempPet, curState, Pet.Pet_STATE.State_Free);

                    int curScore = 0;
                    PetHome.HomeLogAct basicScore = PetHome.HomeLogAct.LogAct_ObtainTrainAwards;

                    if (curState == Pet.Pet_STATE.State_Train)
                    {
                        basicScore = PetHome.HomeLogAct.LogAct_ObtainTrainAwards;

                        int expGain = 0;
                        expGain = PetTrain.GetExpByTrain(GameData.mainRole.PetHome.Lv_TrainScience, tempPet);
                        curScore = PetHome.GetPetHomeScoreByOperate(PetHome.PH_Score_type.PH_Score_Train);

                        tempPet.AddExp(expGain);

                        UI_Alert.ShowAlert("获得经验 [00ff00]+" + expGain + "[-],家园积分 [00ff00]+" + curScore, 1);

                        GameData.mainRole.AddPetHomeScore(curScore, basicScore, new object[] { GameData.GetServerTime(), tempPet.Name, expGain, curScore });
                    }
                    else if (curState == Pet.Pet_STATE.State_Work)
                    {
                        basicScore = PetHome.HomeLogAct.LogAct_ObtainWorkAwards;

                        int moneyGain = 0;
                        moneyGain = PetWork.GetMoneyByWork(GameData.mainRole.PetHome.Lv_WorkScience, tempPet);
                        curScore = PetHome.GetPetHomeScoreByOperate(PetHome.PH_Score_type.PH_Score_Working);

                        // The money reward goes through AddMoney with this action code, and the
                        // home score is logged along with the pet's name and its gain.
                        GameData.mainRole.AddMoney(moneyGain, act, 1, "领取宠物打工奖励");

                        UI_Alert.ShowAlert("获得金币 [00ff00]+" + moneyGain + "[-],家园积分 [00ff00]+" + curScore, 1);

                        GameData.mainRole.AddPetHomeScore(curScore, basicScore, new object[] { GameData.GetServerTime(), tempPet.Name, moneyGain, curScore });
                    }

                    list_Pet = Pet.GetPetsByState(GameData.mainRole, Position_Pet.Position_InStore, Pet.Pet_STATE.State_Free);
                    list_WorkPet = Pet.GetPetsByState(GameData.mainRole, Position_Pet.Position_InStore, curState);

                    UpDatePetList();
                    UpDateWorkList();
                }

                #endregion

                #region Act_PetHome_PetGoToExplore

                else if (act == Client_Act.Act_PetHome_PetGoToExplore)
                {
                    object[] temp = (object[])objEx;
                    int exploreTeamNum = (int)temp[0];
                    List<Pet> pets = (List<Pet>)(temp[1]);

                    // Minutes from the science level are converted to seconds for the team's end
                    // timer.
                    long timeExplore = (PetExplore.GetTimeByExplore(GameData.mainRole.PetHome.Lv_ExploreScience)) * 60;

                    // The new team becomes the viewed one. That locks the cells against editing
                    // and lets Update show its countdown.
                    curChooseExploreTeam = PetExplore.AddExploreTeam(exploreTeamNum, pets, timeExplore);

                    UILabel lab_Lv = iBtn_Go.transform.Find("Label").GetComponent<UILabel>();
                    lab_Lv.text = "取消";

                    // The exit sprites are hidden, so the cells no longer show a remove mark now
                    // that the team has left.
                    for (int i = 0; i < grid_ExploreList.transform.childCount; i++)
                    {
                        Transform child = grid_ExploreList.transform.GetChild(i);

                        UISprite Spr_Ok = child.Find("Spr-Ok").GetComponent<UISprite>();
                        Spr_Ok.gameObject.SetActive(false);
                    }

                    Assistant.AddAssistantTaskProgress(GameData.mainRole, Assistant.TypeModule_Assistant.TypeModule_Active, 16, 1);
                }

                #endregion

                #region Act_PetHome_PetGetExploreAward

                else if (act == Client_Act.Act_PetHome_PetGetExploreAward)
                {
                    // The reply data updates the goods and then fills the award panel.
                    JSONObject data = JSON.Load(strData);
                    Goods.UpdateGoodsByJson(act, 1, data, GameData.mainRole);

                    PetExplore.ExploreTeam exploreTeam = (PetExplore.ExploreTeam)objEx;
                    // The team is removed and the view cleared. Its pets come back through the
                    // fresh free-pet query, and the page is rebuilt empty.
                    PetExplore.DelExploreTeam(exploreTeam.num);
                    curChooseExploreTeam = null;

                    list_Pet = Pet.GetPetsByState(GameData.mainRole, Position_Pet.Position_InStore, Pet.Pet_STATE.State_Free);

                    UpDatePetList();
                    UpDateExploreList();

                    UpdateExploreAwardList(data);

                    // The home score is added here. The award panel's close button only shows it.
                    int score = PetHome.GetPetHomeScoreByOperate(PetHome.PH_Score_type.PH_Score_Adventure);
                    GameData.mainRole.AddPetHomeScore(score, PetHome.HomeLogAct.LogAct_ObtainExploreAwards, new object[] { GameData.GetServerTime(), score });

                    UILabel lab_Lv = iBtn_Go.transform.Find("Label").GetComponent<UILabel>();
                    lab_Lv.text = "出发";
                }

                #endregion

                #region 由宠物的中断 --- > Act_PetHome_InterruptPetExplore | Act_PetHome_InterruptPetTrain | Act_PetHome_InterruptPetWork

                else if (act == Client_Act.Act_PetHome_InterruptPetExplore || act == Client_Act.Act_PetHome_InterruptPetTrain
                    || act == Client_Act.Act_PetHome_InterruptPetWork)
                {
                    // The type of the extra object tells a pet interrupt (work or training) from a
                    // team interrupt (exploration).
                    if (objEx is Pet)
                    {
                        Pet tempPet = (Pet)objEx;

                        // The state is read before the pet is reset to Free, so list_WorkPet and
                        // the home agent are updated for the activity the pet just left.
                        Pet.Pet_STATE curState = tempPet.CurState;

                        // The timer is taken out of MyTimeManager before it is dropped, so it
                        // stops ticking.
                        MyTimeManager.GetInstance().RemoveTime(tempPet.MyTime_WorkState);
                        tempPet.MyTime_WorkState = null;
                        tempPet.ChangePetWorkState(Pet.Pet_STATE.State_Free, 0L, 0L);
                        list_Pet = Pet.GetPetsByState(GameData.mainRole, Position_Pet.Position_InStore, Pet.Pet_STATE.State_Free);
                        list_WorkPet = Pet.GetPetsByState(GameData.mainRole, Position_Pet.Position_InStore, curState);

                        PetHome.ChangePetHomeAgent(tempPet, curState, Pet.Pet_STATE.State_Free);

                        UpDatePetList();
                        UpDateWorkList();
                    }
                    else if (objEx is PetExplore.ExploreTeam)
                    {
                        PetExplore.ExploreTeam team = (PetExplore.ExploreTeam)objEx;
                        PetExplore.DelExploreTeam(team.num);
                        curChooseExploreTeam = null;
                        list_Pet = Pet.GetPetsByState(GameData.mainRole, Position_Pet.Position_InStore, Pet.Pet_STATE.State_Free);

                        UpDatePetList();
                        UpDateExploreList();

                        UILabel lab_Lv = iBtn_Go.transform.Find("Label").GetComponent<UILabel>();
                        lab_Lv.text = "出发";
                    }
                }

                #endregion
            }
            else if (result == 1)
            {
                UI_Alert.ShowAlert(strData, 1);
            }
            else if (result == 3 || result == 4) //重新登陆
            {
                // Results 3 and 4 lead to the login prompt instead of a plain alert.
                GameSet.AlertReLogin(strData);
            }
            else
            {
                UI_Alert.ShowAlert(strData, 1);
            }
        }
        catch (System.Exception e)
        {
            if (Print.isPrint) { Print.printException(e); }
        }
    }

    /// <summary>
    /// This overload is empty. The requests in this class all go through the five-argument callBack
    /// above.
    /// </summary>
    public void callBack(int act, int result, string strData)
    {

    }

    #endregion

    #region 静态内部类

    /// <summary>
    /// 游戏监听，默认实现空方法
    /// </summary>
    class MyGameListener : GameListener
    {
        /// <summary>
        /// Carries a command string and its payload into a confirmation dialog. Its callBack runs
        /// when the player confirms and reaches the panel through the static self, so the panel
        /// must still be open at that point.
        /// </summary>
        public MyGameListener(int act = 0, string strData = "", object objEx = null)
            : base(act, strData, objEx)
        {

        }

        public override void callBack(int act, string strData, object objEx)
        {
            // Each command is told apart by comparing the text it was created with.
            if ("取消打工".Equals(strData))
            {
                Pet tempPet = (Pet)objEx;

                if (tempPet == null) { return; }

                // The timer is checked again because it may have run out while the dialog was
                // open. A finished pet is then pointed to its reward instead of being interrupted.
                if (tempPet.MyTime_WorkState == null || tempPet.MyTime_WorkState.IsTimeOut) //判断界面和数据层
                {
                    UI_Alert.ShowAlert("打工已结束，赶快去领取奖励吧", 1);
                }
                else
                {
                    PetWorkUI.self.SendInterruptPetWork(tempPet);
                }
            }
            else if ("取消训练".Equals(strData))
            {
                Pet tempPet = (Pet)objEx;

                if (tempPet == null) { return; }

                if (tempPet.MyTime_WorkState == null || tempPet.MyTime_WorkState.IsTimeOut) //判断界面和数据层
                {
                    UI_Alert.ShowAlert("训练已结束，赶快去领取奖励吧", 1);
                }
                else
                {
                    PetWorkUI.self.SendInterruptPetTrain(tempPet);
                }
            }
            else if ("取消探险".Equals(strData))
            {
                PetExplore.ExploreTeam team = (PetExplore.ExploreTeam)objEx;
                if (team == null) { return; }

                if (team.MyTime_ExploreEnd == null || team.MyTime_ExploreEnd.IsTimeOut) //判断界面和数据层
                {
                    UI_Alert.ShowAlert("探险已结束，赶快去领取奖励吧", 1);
                }
                else
                {
                    PetWorkUI.self.SendInterruptPetExplore(team);
                }
            }
            else if ("开始打工".Equals(strData))
            {
                PetWorkUI.self.SendPetGoToWork((Pet)objEx);
            }
            else if ("开始探险".Equals(strData))
            {
                // The current page number is read when the player confirms, not when the dialog
                // was opened.
                PetWorkUI.self.SendPetGoToExplore(PetWorkUI.self.curExplorePageNum, (List<Pet>)objEx);
            }
            else if ("开始训练".Equals(strData))
            {
                PetWorkUI.self.SendPetGoToTrain((Pet)objEx);
            }
        }
    }

    /// <summary>
    /// Handles no push results and always returns false.
    /// </summary>
    public class MyPushListener : PushListener
    {
        /// <summary>
        /// 处理推送结果
        /// </summary>
        /// <param name="pushResult"></param>
        /// <returns>是否消除当前推送</returns>
        public override bool PushResultDo(ref PushResult pushResult)
        {
            try
            {
            }
            catch (System.Exception e)
            {
                if (Print.isPrint) { Print.printException(e); }
            }

            return false;
        }
    }

    #endregion

    /// <summary>
    /// The pet-item template inside the hidden Clone node, copied by UpDatePetList.
    /// </summary>
    GameObject obj_UseClonePetItem;                             //可使用的宠物预设体
    UIButton btn_Close;                                         //关闭按钮
    UILabel lab_Title;                                          //Title
    Transform obj_PetList;                                      //宠物列表上级节点
    UIGrid grid_PetList;                                        //宠物列表
    UIScrollView petScrollView;
    /// <summary>
    /// Free pets shown on the left. In explore mode, pets move between this list and the grid
    /// locally before the server hears of them.
    /// </summary>
    List<Pet> list_Pet;                                         //宠物列表
    /// <summary>
    /// The selected pet item. It is null when the list is empty, and the instruction button then
    /// does nothing.
    /// </summary>
    GameObject curChoosedPetItem;                               //当前选择的
    /// <summary>
    /// The 3D preview made by ChoosePet. It is destroyed on every selection change and in
    /// DestroyUI.
    /// </summary>
    GameObject obj_CurChoosedPetModel;                          //当前选择的模型

    /// <summary>
    /// The slot template, used by both the work grid and the explore grid.
    /// </summary>
    GameObject obj_UseCloneWorkItem;                            //可使用的宠物预设体
    /// <summary>
    /// Pets already in this mode's activity. Its count is checked against capacity, and it fills
    /// the slots in order.
    /// </summary>
    List<Pet> list_WorkPet;                                     //工作的宠物列表
    Transform obj_WorkList;                                     //工作中的宠物列表上级节点
    UIGrid grid_WorkList;                                       //工作中的宠物列表

    Transform obj_ExploreList;                                  //探险队伍
    UIGrid grid_ExploreList;                                    //探险队伍列表
    UIImageButton iBtn_Go;                                      //右下角的按钮
    UILabel lab_ExploreTime;                                    //探索结束时间
    UIButton btn_LeftArrow;                                     //探险队伍的左箭头
    UIButton btn_RightArrow;                                    //探险队伍的右箭头
    UILabel lab_TeamCount;                                      //探险队伍的数字标签

    /// <summary>
    /// Upper bound of curExplorePageNum. It is set in Awake and again after an exploration upgrade.
    /// </summary>
    int maxExploreTeamCount; //可致剑的探险队伍最大数目

    /// <summary>
    /// While null, the page's team can be edited. Once set, cells are locked and the Go button
    /// claims or cancels.
    /// </summary>
    PetExplore.ExploreTeam curChooseExploreTeam; //当前查看的宠物队伍数据

    /// <summary>
    /// Public so it can be assigned on the prefab. Awake sets its sprite per mode.
    /// </summary>
    public UISprite workTitleSprite;

    GameObject topOperateView;
    GameObject topOperateBtn;

    UILabel topOperateTitleLab;
    UILabel topResultLab;

    /// <summary>
    /// The upgrade panel. UpdateOperateView shows it, and Button-GiveUp or a successful upgrade
    /// reply hides it.
    /// </summary>
    GameObject operateView;

    UILabel operateTitleLab;

    UILabel resultTitleLab;
    UILabel curResultLab;
    UILabel nextResultLab;

    UILabel needStonesLab;
    UILabel haveStonesLab;

    UILabel conditionTitleLab;
    GameObject conditionAlertSpr;
    UILabel conditionContentLab;

    GameObject commiteOperateBtn;

    GameObject instructionContainer;
    GameObject instructionOperateBtn;
    UILabel instructionHarvestLab;
    UILabel instructionTimeLab;

    UILabel awardRuleLabel;

    GameObject awardItem;
    /// <summary>
    /// The award panel and its table are looked up on first use by UpdateExploreAwardList.
    /// </summary>
    GameObject awardView;
    GameObject awardList;
    GameObject awardTable;

    /// <summary>
    /// The stone cost of the pending upgrade. It is set on commit and subtracted from PetHomeAssets
    /// when the upgrade reply succeeds.
    /// </summary>
    int stoneSpend;
}
