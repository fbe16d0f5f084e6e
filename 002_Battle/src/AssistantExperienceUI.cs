/*
 * Shows a list of experience milestones filtered by one of six tabs, laid out two per row, with a
 * count badge per tab for awards that can be claimed, and claims one award at a time over the
 * network. Awake finds the row prefab, scroll view, grid and toggles by child name. Start builds
 * the badge labels, loads the upgrade tab and counts the badges. A tab click or Start goes through
 * InitCurExperienceList, which drops entries whose prerequisite is not reached and rebuilds the
 * grid. A claim click sets isSending and sends action 1104; the five-argument callBack redraws the
 * clicked cell and the badges, then clears isSending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using TinyJSON;

/// <summary>
/// Implements both Sdk listener interfaces so it can be passed as the reply target to
/// httpSender.send; only the five-argument callBack has a body.
/// </summary>
public class AssistantExperienceUI : MonoBehaviour , Sdk.NetListener , Sdk.NetListenerEx {
    private GameObject prefabExpLine;
    private GameObject experienceListObj;
    private UIScrollView expScrollView;
    private GameObject experienceGridObj;
    private UIGrid experienceGridUI;
    /// <summary>
    /// The entries now on screen, in display order; OnMyClick looks up the clicked entry here and
    /// treats the entry before it as the one that must be claimed first.
    /// </summary>
    private List<Assistant.AssistantExperience> curExperienceList;

    private UIToggle[] toggleStates;

    public GameObject prefabAwardObj;

    /// <summary>
    /// One badge label per Buddle-i child; index i belongs to experience type i+1 in UpdateBuddles.
    /// </summary>
    private List<UILabel> buddles;

    void Awake()
    {
        foreach (Transform child in gameObject.transform)
        {
            if (child.name.Equals("Child-Prefab"))
            {
                // Row template; each row instance holds two cells named Child-Item-0 and
                // Child-Item-1.
                prefabExpLine = Sdk.Tools.findObjInChild(child.gameObject , "Item-Line");
            }
            else if (child.name.Equals("Panel-Content-List"))
            {
                experienceListObj = child.gameObject;
                expScrollView = child.GetComponent<UIScrollView>();
                experienceGridUI = child.FindChild("Content-Grid").GetComponent<UIGrid>();
            }
            else if (child.name.Equals("Child-Seclect"))
            {
                // Index i holds the toggle for experience type i+1, matching the Toggle-N names
                // parsed in OnMyClick.
                toggleStates = new UIToggle[6];
                toggleStates[0] = Sdk.Tools.findObjInChild(child.gameObject, "Toggle-1").GetComponent<UIToggle>();
                toggleStates[1] = Sdk.Tools.findObjInChild(child.gameObject, "Toggle-2").GetComponent<UIToggle>();
                toggleStates[2] = Sdk.Tools.findObjInChild(child.gameObject, "Toggle-3").GetComponent<UIToggle>();
                toggleStates[3] = Sdk.Tools.findObjInChild(child.gameObject, "Toggle-4").GetComponent<UIToggle>();
                toggleStates[4] = Sdk.Tools.findObjInChild(child.gameObject, "Toggle-5").GetComponent<UIToggle>();
                toggleStates[5] = Sdk.Tools.findObjInChild(child.gameObject, "Toggle-6").GetComponent<UIToggle>();
            }
        }
    }

    void Start ()
    {
        buddles = new List<UILabel>();
        Transform buddleTF = gameObject.transform.FindChild("Child-Buddles");
        // Children must be named Buddle-0 up to Buddle-(count-1); a gap makes FindChild return
        // null and the chained call throws.
        for (int i = 0; i < buddleTF.childCount; i++)
        {
            buddles.Add(buddleTF.FindChild("Buddle-"+i).FindChild("Label").GetComponent<UILabel>());
        }
        
        // Awake has already filled toggleStates, so the upgrade tab's toggle is marked active
        // here.
        InitCurExperienceList(Assistant.Type_Experience.Type_Experience_Upgrade);
        UpdateBuddles();
    } 

    public void UpdateBuddles()
    {
        int num = 0;
        List<Assistant.AssistantExperience> expList = null;
        // For badge i, counts entries of type i+1 that are achieved but not yet claimed; e.g.
        // three such entries show "3", and zero hides the badge.
        for (int i = 0; i < buddles.Count; i++)
        {
            num = 0;
            expList = Assistant.GetExpListByType((Assistant.Type_Experience)(i+1) , GameData.mainRole , string.Format("UpdateBuddles -- > {0}" , i));
            if (expList != null)
            {
                for (int j = 0; j < expList.Count; j++)
                {
                    if (expList[j].isHaveAchieved() && !expList[j].isHaveGotAward())
                    {
                        num += 1;
                    }
                }
            }
            
            if (num > 0)
            {
                // The label's parent is the badge background, so this shows or hides the whole
                // badge.
                buddles[i].gameObject.transform.parent.gameObject.SetActive(true);
                buddles[i].text = num.ToString();
            }
            else
            {
                buddles[i].gameObject.transform.parent.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Marks only the toggle whose index plus one equals type as startsActive and takes that type's
    /// list; if type matches none of 1 to 6, curExperienceList keeps its previous value.
    /// </summary>
    private void InitCurExperienceList(Assistant.Type_Experience type)
    {
        if (toggleStates != null)
        {
            for (int i = 0; i < toggleStates.Length; i++)
            {
                if (i + 1 == (int)type)
                {
                    toggleStates[i].startsActive = true;
                    curExperienceList = Assistant.GetExpListByType(type , GameData.mainRole , "筛选当前的列表");
                }
                else
                {
                    toggleStates[i].startsActive = false;
                }
            }
        }
        // The full list is needed because an entry's prerequisite may not be in the filtered list.
        List<Assistant.AssistantExperience> allExpList = Assistant.GetExpListByType(Assistant.Type_Experience.Type_Experience_All , GameData.mainRole , "获取所有");
        curExperienceList = CheckExperienceOver(allExpList , curExperienceList);

        UpdateContentList();
    }

    //检查该经验是否可取
    private List<Assistant.AssistantExperience> CheckExperienceOver(List<Assistant.AssistantExperience> allList , List<Assistant.AssistantExperience> srcList)
    {
        int needCheck = -1;
        if (allList != null && srcList != null)
        {
            for (int i = 0; i < srcList.Count; i++)
            {
                if (srcList[i] != null)
                {
                    for (int j = 0; j < allList.Count; j++)
                    {
                        if (allList[j] != null)
                        {
                            if (allList[j].ExperienceNum == srcList[i].PreExperienceNum)
                            {
                                if (!allList[j].isHaveAchieved())
                                {
                                    needCheck = i;
                                    // This break leaves only the inner loop; the check below then
                                    // leaves the outer loop so the first hit is the one removed.
                                    break;
                                }
                            }
                        }
                    }
                    if (needCheck > -1)
                    {
                        break;
                    }
                }      
            }
            if (needCheck > -1)
            {
                srcList.RemoveAt(needCheck);
                return CheckExperienceOver(allList, srcList);
            }
        }
        return srcList;
    }

    private void UpdateAwardData(GameObject awardContainer , Assistant.AssistantExperience expCell)
    {
        if (awardContainer != null && expCell != null)
        {
            // Each element of award is one award's data handed to AssistantUI.UpdateAwardCell; a
            // null result adds nothing.
            object[][] award = GameTools.GetAwardsNote(expCell.ExperienceAwards , null);
            GameObject awardObj = null;
            for (int i = 0; award != null && i < award.Length; i++)
            {
                awardObj = NGUITools.AddChild(awardContainer , prefabAwardObj);
                // Stacks award cells downward 28 units apart starting at y = 12: the first at 12,
                // the second at -16, the third at -44.
                awardObj.transform.localPosition = new Vector3(-60f , 12f-i*28f,0f);
                AssistantUI.UpdateAwardCell(awardObj , award[i]);
            }
        }
    }

    /// <summary>
    /// Rebuilds the grid from curExperienceList: destroys the existing rows, then creates rows of
    /// two cells.
    /// </summary>
    private void UpdateContentList()
    {
        if (experienceListObj != null && experienceGridUI != null)
        {
            GameObject experienceGridObj = experienceGridUI.gameObject;
            if (experienceGridObj != null)
            {
                // Children are copied into a list first so destroying them does not change the
                // transform while it is being enumerated; DestroyImmediate removes them at once so
                // Reposition below lays out only the new rows.
                List<Transform> childCells = new List<Transform>();
                foreach (Transform expLineTF in experienceGridObj.transform)
                {
                    childCells.Add(expLineTF);
                }
                for (int i = 0; i < childCells.Count; i++)
                {
                    if (childCells[i] != null)
                    {
                        DestroyImmediate(childCells[i].gameObject);
                    }
                }
                
                if (curExperienceList != null)
                {
                    int yu = curExperienceList.Count % 2;
                    // Row count is count / 2 rounded up: 5 entries give 2 + 1 = 3 rows, and the
                    // last row's second cell is hidden.
                    int lineNum = (yu > 0 ? 1 : 0) + curExperienceList.Count / 2;
                    GameObject expLineObj = null, expCellObj = null;
                    for (int i = 0; i < lineNum; i++)
                    {
                        expLineObj = NGUITools.AddChild(experienceGridObj , prefabExpLine);
                        expLineObj.name = "Item-Line" + Sdk.Tools.addPrefix(i, "0", 3);
                        for (int j = 0; j < 2; j++)
                        {
                            expCellObj = Sdk.Tools.findObjInChild(expLineObj, "Child-Item-" + j);
                            if(expCellObj != null)
                            {
                                // Cell j of row i shows entry i * 2 + j; e.g. row 2, cell 1 shows
                                // entry 5.
                                if (i*2 + j < curExperienceList.Count)
                                {
                                    expCellObj.SetActive(true);
                                    UpdateExpCell(expCellObj , curExperienceList[i * 2 + j]);
                                }
                                else
                                {
                                    expCellObj.SetActive(false);
                                }
                            }
                        }
                        expLineObj.SetActive(true);
                    }
                }
            }
            
            experienceGridUI.Reposition();
        }
        // The scroll reset runs in DoRefresh after the end of the frame, once the new grid has
        // been laid out; the string must match the coroutine's method name.
        StartCoroutine("DoRefresh");
    }
    IEnumerator DoRefresh()
    {
        yield return new WaitForEndOfFrame();
        expScrollView.ResetPosition();
    }
    /// <summary>
    /// Fills one cell: title, award items, and either the claimed mark or a claim button styled by
    /// whether the entry is achieved.
    /// </summary>
    public void UpdateExpCell(GameObject expCellObj, Assistant.AssistantExperience expCell)
    {
        if (expCell != null)
        {
            if (expCell != null)
            {
                expCellObj.SetActive(true);
                // The cell name carries ExperienceNum; OnMyClick parses it back from the button's
                // parent to find the entry.
                expCellObj.name = "Child-Item#" + expCell.ExperienceNum;
                GameObject btnObj = expCellObj.transform.FindChild("Button-Get-Exp").gameObject;
                GameObject haveAwardedObj = expCellObj.transform.FindChild("Spr-HaveGot").gameObject;
                GameObject titleObj = expCellObj.transform.FindChild("Label-Title").gameObject;
                UISprite bkSpr = expCellObj.transform.FindChild("Sprite").GetComponent<UISprite>();

                Sdk.Tools.setLabelText(titleObj, GetExperienceTitle(expCell));

                UpdateAwardData(expCellObj, expCell);

                if (expCell.isHaveGotAward())
                {
                    btnObj.SetActive(false);
                    haveAwardedObj.SetActive(true);
                    bkSpr.spriteName = "menubg_pub31";
                }
                else
                {
                    haveAwardedObj.SetActive(false);
                    bkSpr.spriteName = "menubg_pub33";
                    UIImageButton imgBtn = btnObj.GetComponent<UIImageButton>();
                    UISprite btnSpr = btnObj.transform.FindChild("Background").GetComponent<UISprite>();
                    UILabel btnLabel = btnObj.transform.FindChild("Label").GetComponent<UILabel>();
                    if (imgBtn)
                    {
                        // Achieved but unclaimed gets the active button sprites and a green
                        // shadow; otherwise the unavailable sprites. The button stays visible in
                        // both cases, so clicking an unachieved one shows an alert instead.
                        if (expCell.isHaveAchieved())
                        {
                            imgBtn.normalSprite = "menubg_btnbg01";
                            imgBtn.pressedSprite = "menubg_btnbg01p";
                            imgBtn.hoverSprite = "menubg_btnbg01";
                            btnSpr.spriteName = "menubg_btnbg01";
                            btnLabel.effectStyle = UILabel.Effect.Shadow;
                            // Components are divided by 255 to give 0 to 1 values: (90, 237, 50,
                            // 255) becomes about (0.35, 0.93, 0.20, 1).
                            btnLabel.effectColor = new Color(90 , 237 , 50,255) / 255f;
                        }
                        else
                        {
                            btnLabel.effectStyle = UILabel.Effect.None;
                            imgBtn.normalSprite = "menubg_btnun01";
                            imgBtn.pressedSprite = "menubg_btnun02";
                            imgBtn.hoverSprite = "menubg_btnun01";
                            btnSpr.spriteName = "menubg_btnun01";
                        }
                    }
                    btnObj.SetActive(true);
                }
               
            }
            else
            {
                expCellObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Builds the condition text for ConditionType 1 to 6, and any other type gives an empty
    /// string. Type 2 looks up a task name through CommonTask.GetName; the others insert
    /// ConditionContent directly. The [00ffff]...[-] parts are NGUI color markup.
    /// </summary>
    private string GetExperienceTitle(Assistant.AssistantExperience exp)
    {
        string needString = string.Empty;
        if (exp != null)
        {
            if (exp.ConditionType == 1)
            {
                needString = string.Format("等级达到 {0}级" , exp.ConditionContent);
            }
            else if (exp.ConditionType == 4)
            {
                needString = string.Format("通关副本 [00ffff]{0}[-]个 " , exp.ConditionContent);
            }
            else if (exp.ConditionType == 3)
            {
                needString = string.Format("登录图鉴卡数量 x{0}" , exp.ConditionContent);
            }
            else if (exp.ConditionType == 2)
            {
                needString = string.Format("完成任务 [00ffff]{0}" ,CommonTask.GetName(exp.ConditionContent));
            }
            else if (exp.ConditionType == 5)
            {
                needString = string.Format("好友人数达到 [00ffff]{0}" , exp.ConditionContent);
            }
            else if (exp.ConditionType == 6)
            {
                needString = string.Format("{0} 个NPC好感度达到3颗心" , exp.ConditionContent);
            }
        }
        return needString;
    }


    public void OnMyPress(GameObject obj)
    {
    }

    private Transform curSelectExpTr;
    private Assistant.AssistantExperience curSelectExperience;

   
    /// <summary>
    /// Set by SendGetExperienceAward and cleared in callBack's finally block; while it is true
    /// every click is ignored, so only one claim request is in flight.
    /// </summary>
    private bool isSending = false;
    public void OnMyClick(GameObject obj)
    {
        if (isSending)
        {
            return;
        }

        if (obj.name.StartsWith("Toggle-"))
        {
            string ss = obj.name;
            // Toggle-N gives N as the experience type; values outside 1 to 6 are ignored.
            int index = Sdk.Tools.str2int(ss.Replace("Toggle-", string.Empty));
            if (index > 0 && index <= 6)
            {
                InitCurExperienceList((Assistant.Type_Experience)index);
            }
        }
        else if (obj.name.Equals("Button-Get-Exp"))
        {
            curSelectExpTr = obj.transform.parent;
            // The button's parent is the cell, named Child-Item#ExperienceNum in UpdateExpCell.
            int expNum = Sdk.Tools.str2int(curSelectExpTr.name.Replace("Child-Item#" , string.Empty));

            for (int i = 0; curExperienceList != null && i < curExperienceList.Count; i++)
			{
                if (curExperienceList[i] != null)
			    {
                    if (curExperienceList[i].ExperienceNum == expNum)
                    {
                        curSelectExperience = curExperienceList[i];
                        if (curExperienceList[i].isHaveAchieved())
                        {
                            // Claims go in list order: an entry is sent only if it is first in the
                            // current list or the entry before it is already claimed; otherwise an
                            // alert names the earlier entry.
                            if (i - 1 >= 0)
                            {
                                if (curExperienceList[i - 1].isHaveGotAward())
                                {
                                    SendGetExperienceAward((byte)expNum);
                                }
                                else
				                {
                                    UI_Alert.ShowAlert(string.Format("请先领取 {0} 的奖励" , GetExperienceTitle(curExperienceList[i-1])) , 1f);
			                    }
                            }
                            else
			                {
                                SendGetExperienceAward((byte)expNum);
			                }
			            }
                        else
                        {
                            // Not achieved yet: the alert text comes from SysMsg entry 12 with the
                            // condition title inserted.
                            UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(12) , GetExperienceTitle(curExperienceList[i])) , 1f);
                        }
                        break;
                    }
			    }
			}
        }
    }
    
    /// <summary>
    /// Request body is the action code, server time, session id (empty if null) and the experience
    /// number as a single byte.
    /// </summary>
    private void SendGetExperienceAward(byte experienceNum)
    {
        isSending = true;
        short act = 1104;
        Sdk.DataOutputStream doStream = new Sdk.DataOutputStream();
        doStream.writeShort(act);
        doStream.writeLong(GameData.GetServerTime());
        doStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);

        doStream.writeByte(experienceNum);

        string strParam = "["+experienceNum+"]";
        string debugInfo = "发送活跃度:本地参数" + strParam;
        // Passes this as the listener, so the reply arrives in callBack.
        GameData.httpSender.send(act , doStream.toByteArray() ,this,debugInfo ,null , true , 4000);
    }
    public void callBack(int act, int result, string strData)
    {
    }

    /// <summary>
    /// On result 0 for action 1104, shows an alert, grants the stored awards locally, marks
    /// curSelectExperience claimed via GetAwards and applies goods from the reply. It then redraws
    /// the clicked cell and the badges. Any other result shows strData as the alert text. It relies
    /// on curSelectExperience and curSelectExpTr having been set in OnMyClick before the send.
    /// </summary>
    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
    {
        try
        {
            if (result == 0)
            {
                if (act == 1104)
                {
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(13) , 1f);
                    GameTools.GetAwards(curSelectExperience.ExperienceAwards, act, 1, "历程领取奖励" , GameData.mainRole);
                    
                    int oldLv = curSelectExperience.GetAwards();
                    
                    if (!Sdk.Tools.isNull(strData))
                    {
                        JSONObject jsonGoods = JSON.Load(strData);
                        // The reply must be a JSON array of at least two elements; element 0 holds
                        // goods updates, and element 1 only produces a debug print.
                        if (jsonGoods != null && jsonGoods.Count >= 2)
                        {
                            if (jsonGoods[0] != null && jsonGoods[0].Count > 0)
                            {
                                Goods.UpdateGoodsByJson(act, 1, jsonGoods[0], GameData.mainRole);
                            }
                            if (jsonGoods[1] != null && jsonGoods[1].Count > 0)
                            {
                                Sdk.Print.printString("领奖第二个元素为空");
                            }
                        }
                    }
                    UpdateExpCell(curSelectExpTr.gameObject , curSelectExperience);
                    //更新气泡
                    AssistantUI.ChangeBuddleByFlag(3);
                    //检查主界面冒泡
                    FunctionModule.RefreshHaveOp(1001);
                    UpdateBuddles();
                }
            }
            else
            {
                UI_Alert.ShowAlert(strData , 1f);
            }
        }
        catch (System.Exception)
        {
        }
        finally
        {
            // Reset here even when handling throws, so clicks are accepted again.
            isSending = false;
        }
    }
}
