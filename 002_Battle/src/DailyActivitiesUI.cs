/*
 * Shows a two-column panel of daily activity modules, with open ones listed before closed ones.
 * OpenUI creates or reactivates the single panel instance, which Awake stores in the static field.
 * On Start, the module list is built, child objects are looked up, and one row prefab is cloned
 * per pair of modules. Each module's own object is reparented into its cell. While the panel is
 * enabled it receives touches from TouchCenter: a module click opens that module's UI or shows why
 * it is locked, and the close button destroys the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sdk;
using UnityEngine;

/// <summary>
/// Implements TouchListener so OnMyClick and OnMyPress receive touches once registered in OnEnable.
/// </summary>
public class DailyActivitiesUI : UI, TouchListener
{
    //----属性----
    private static DailyActivitiesUI self;//当前场景的实例
    /// <summary>
    /// Filled by InitData with open modules first, then closed ones; the cell layout reads it in
    /// this order.
    /// </summary>
    private List<FunctionModule> dailyActivities;
    private GameObject activitiesLinePrefab;
    private GameObject activitiesListContainer;
    private GameObject activitesGrid;
    private UIScrollView activitiesScrollVIew;

    public static UI OpenUI(int id, UI preUI = null, object objEx = null)
    {
        // With no live instance the prefab is instantiated, and its Awake sets self before UISet
        // below uses it.
        if (GetInstance() == null)
        {
            GameObject newBg = UIManager.MakeUI("UI/Prefabs/Panel-DailyAcitivities", GameRoot.root_AllUI);
            newBg.name = "Panel-DailyAcitivities";
            Tools.setLayerRecursively(newBg, 23);
        }
        else
        {
            GetInstance().gameObject.SetActive(true);
        }

        UIManager.UISet(id, self, preUI);

        return self;
    }

    public static DailyActivitiesUI GetInstance()
    {
        return self;
    }

    //销毁UI
    public override void DestroyUI()
    {
        // The module objects were reparented under this panel's cells in InitActivityCell, so they
        // are handed to RecoverToParent before base.DestroyUI tears the panel down.
        FunctionModule.RecoverToParent(FunctionModule.dailyActivitiesFunctionModules);

        base.DestroyUI();
        // Clearing the instance makes the next OpenUI build a fresh panel instead of reactivating
        // a destroyed one.
        self = null;
    }

    //----UNITY事件----
    void Awake()
    {
        self = this;
    }

    // Use this for initialization
    void Start()
    {
        // Order matters: InitActivitiesList needs both the data list and the found child objects.
        InitData();
        ObtainComponents();
        InitActivitiesList();
    }

    void OnEnable()
    {
        // Touches reach this panel only while it is active; OnDisable removes the registration
        // again.
        TouchCenter.registerListener(this);
    }

    void OnDisable()
    {
        TouchCenter.unRegisterListener(this);
    }

    //----UNITY事件 END----

    private void InitData()
    {
        dailyActivities = new List<FunctionModule>();

        // Two passes keep each group in array order and skip null entries. For example, [A open, B
        // closed, C open] becomes [A, C, B].
        if (null != FunctionModule.dailyActivitiesFunctionModules)
        {
            for (int iLoop = 0; iLoop < FunctionModule.dailyActivitiesFunctionModules.Length; iLoop++)
            {
                if (null != FunctionModule.dailyActivitiesFunctionModules[iLoop] && FunctionModule.dailyActivitiesFunctionModules[iLoop].IsOpen)
                {
                    this.dailyActivities.Add(FunctionModule.dailyActivitiesFunctionModules[iLoop]);
                }
            }

            for (int iLoop = 0; iLoop < FunctionModule.dailyActivitiesFunctionModules.Length; iLoop++)
            {
                if (null != FunctionModule.dailyActivitiesFunctionModules[iLoop] && false == FunctionModule.dailyActivitiesFunctionModules[iLoop].IsOpen)
                {
                    this.dailyActivities.Add(FunctionModule.dailyActivitiesFunctionModules[iLoop]);
                }
            }
        }
    }

    private void ObtainComponents()
    {
        // A missing child makes FindChild return null, and reading .gameObject then throws.
        this.activitiesLinePrefab = this.gameObject.transform.FindChild("Child-Prefab").FindChild("Child-Acitivities").gameObject;
        this.activitiesListContainer = this.gameObject.transform.FindChild("Panel-Acitivities").gameObject;
        this.activitiesScrollVIew = this.activitiesListContainer.GetComponent<UIScrollView>();
        this.activitesGrid = this.activitiesListContainer.transform.FindChild("Grid").gameObject;
    }

    private void InitActivitiesList()
    {
        // If any lookup or the data is missing, no rows are built, but the scroll reset below is
        // still started.
        if (this.activitiesListContainer && this.activitesGrid && this.activitiesLinePrefab && this.dailyActivities != null)
        {
            // This is the ceiling of Count / 2. For example, 5 modules give 2 + 1 = 3 rows.
            int iRowToShow = this.dailyActivities.Count / 2 + ((this.dailyActivities.Count % 2 == 0) ? 0 : 1);

            GameObject insGoLine = null;
            GameObject insGoIcon = null;
            for (int iLoop = 0; iLoop < iRowToShow; iLoop++)
            {
                insGoLine = NGUITools.AddChild(this.activitesGrid, this.activitiesLinePrefab);
                insGoLine.name = string.Format("Child-Acitivities-{0:D3}", iLoop);

                for (int jLoop = 0; jLoop < 2; jLoop++)
                {
                    insGoIcon = insGoLine.transform.FindChild(string.Format("Acitivity-{0}", jLoop)).gameObject;
                    // Cells past the end of the list are hidden. With 5 modules, index 2*2+1 = 5
                    // is not below 5, so the last row's second cell is hidden.
                    if (this.dailyActivities.Count > iLoop * 2 + jLoop)
                    {
                        if (null != this.dailyActivities[iLoop * 2 + jLoop])
                        {
                            insGoIcon.name = string.Format("Acitivity-{0:D4}", this.dailyActivities[iLoop * 2 + jLoop].Number);

                            // UILink carries the module to InitActivityCell, which reads it back
                            // from the cell.
                            insGoIcon.AddComponent<UILink>().LinkObject = this.dailyActivities[iLoop * 2 + jLoop];
                            this.InitActivityCell(insGoIcon);

                            insGoIcon.SetActive(true);
                        }
                        else
                        {
                            insGoIcon.SetActive(false);
                        }
                    }
                    else
                    {
                        insGoIcon.SetActive(false);
                    }
                }

                insGoLine.SetActive(true);
            }

            // Lays out the newly added rows. DoRefresh then waits for that layout before resetting
            // the scroll.
            this.activitesGrid.GetComponent<UIGrid>().Reposition();
        }

        StartCoroutine("DoRefresh");
    }

    private IEnumerator DoRefresh()
    {
        // Deferred to the end of the frame so ResetPosition sees the repositioned grid's bounds.
        yield return new WaitForEndOfFrame();
        this.activitiesScrollVIew.ResetPosition();
    }

    private void InitActivityCell(GameObject activityObj)
    {
        if (activityObj)
        {
            FunctionModule practiceOpenInfo = (FunctionModule)activityObj.GetComponent<UILink>().LinkObject;
            if (null != practiceOpenInfo)
            {
                GameObject goNode = activityObj.transform.FindChild("Node").gameObject;
                goNode.name = "Node-" + practiceOpenInfo.Number;
                // Moves the module's own object into the cell. This is why clicks later arrive on
                // objects that carry a FunctionModule component.
                practiceOpenInfo.transform.parent = goNode.transform;
                GameObject goIcon = practiceOpenInfo.transform.FindChild(string.Empty).gameObject;
                practiceOpenInfo.transform.localPosition = Vector3.zero;
                practiceOpenInfo.gameObject.SetActive(true);

                goNode = activityObj.transform.FindChild("Lab-Name").gameObject;
                goNode.GetComponent<UILabel>().text = practiceOpenInfo.FmName;

                UIWidget goBackground = practiceOpenInfo.gameObject.transform.FindChild("Background").GetComponent<UIWidget>();
                if (goBackground)
                {
                    if (practiceOpenInfo.IsOpen)
                    {
                        // Dividing by 255 turns the byte-style values into Unity's 0–1 range:
                        // 255/255 gives 1, which is full white. The 128 values below give about
                        // 0.5, a grey for locked modules.
                        goBackground.color = new Color(255, 255, 255, 255) / 255;
                    }
                    else
                    {
                        goBackground.color = new Color(128, 128, 128, 255) / 255;
                    }
                }

                UILabel labTime = activityObj.transform.FindChild("Lab-Time").GetComponent<UILabel>();
                UILabel labDesc = activityObj.transform.FindChild("Lab-Desc").GetComponent<UILabel>();
                // Notes index 0 holds the open-time text, 1 the locked text and 2 the description.
                // Each "#" becomes a line break. With fewer than three notes, both labels show the
                // module's string form instead.
                if (null != practiceOpenInfo && 3 <= practiceOpenInfo.Notes.Length)
                {
                    labDesc.text = string.Empty + practiceOpenInfo.Notes[2].Replace("#", "\n\r");
                    if (practiceOpenInfo.IsOpen)
                    {
                        labTime.text = string.Empty + practiceOpenInfo.Notes[0].Replace("#", "\n\r");
                    }
                    else
                    {
                        labTime.text = string.Empty + practiceOpenInfo.Notes[1].Replace("#", "\n\r");
                    }
                }
                else
                {
                    labTime.text = string.Empty + practiceOpenInfo;
                    labDesc.text = string.Empty + practiceOpenInfo;
                }
            }
            else
            {
                activityObj.SetActive(false);
            }
        }
    }

    //----事件响应----
    public bool OnMyClick(GameObject obj)
    {
        // While a network request awaits its result, clicks are reported as unhandled.
        if (GameData.httpSender.NetNeedWaitResult())
        {
            return false;
        }

        // Any object named with "Menu-" counts as handled, even when it has no FunctionModule
        // component.
        if (obj.name.StartsWith("Menu-"))
        {
            FunctionModule subUI = obj.GetComponent<FunctionModule>();
            if (null != subUI)
            {
                if (subUI.IsOpen)
                {
                    UIManager.OpenUI(subUI.Number, self, null, true);
                }
                else
                {
                    string condtion = subUI.GetOpenConditionDesc();
                    // One specific condition text is swapped for system message 151. Any other
                    // text is shown as it is.
                    if("200级".Equals(condtion))
                    {
                        UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(151), 1.0f);
                    }
                    else
                    {
                        UI_Alert.ShowAlert(subUI.GetOpenConditionDesc(), 1.0f);
                    }
                }
            }
            return true;
        }
        else if ("Button-Close".Equals(obj.name))
        {
            DestroyUI();
            return true;
        }

        return false;
    }

    public bool OnMyPress(GameObject obj)
    {
        // Presses are never handled here.
        return false;
    }
}
