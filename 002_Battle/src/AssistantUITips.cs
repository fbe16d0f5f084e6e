/*
 * Builds a scrollable two-column list of tips from Assistant.tipsList and shows the selected tip's
 * content. Awake finds the row prefab, the selection marker template and the list grid by child
 * names. Start rebuilds the grid, selects the first tip, and resets the scroll views at the end of
 * the frame through coroutines. Clicks forwarded from AssistantUI read the tip number back from
 * the cell name, show that tip and move the single selection marker onto the cell.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Sdk;

public class AssistantUITips : MonoBehaviour {

    // ----------------------------------------

    // 小贴士组，组一个小列表展示
    // 根据Id 帮助模块提供描述小帮助

    // 示例json

    //     "1":{
    //         "name":"商场"
    //         "content":"1、在“商场”可以购买增益道具|2、在“商场”可以购买重生道具|3、在“商场”可以购买技能重制道具|4、在“商场”可以购买装备重制道具"
    //     }
    // ----------------------------------------

    GameObject pfbTipsLineObj = null;
    /// <summary>
    /// Root of the tip list, found in Awake under the name Panel-Tips-List.
    /// </summary>
    GameObject tipsListObj = null;
    UIScrollView tipsScrollView = null;
    GameObject tipsGridObj = null;
    /// <summary>
    /// Set in the inspector; TipsContentRefresh resets this scroll view after the shown content
    /// changes.
    /// </summary>
    public UIScrollView contentScrollView = null;
    public GameObject tipsInfoLabObj = null;
    public UILabel tipsInfoLab = null;

    /// <summary>
    /// selectPrefab is the template. selectSprite is the one marker built from it on the first
    /// selection, then moved from cell to cell.
    /// </summary>
    GameObject selectPrefab = null;
    GameObject selectSprite = null;

    //抢点击的控件
    string lastClick = null;

    void Awake()
    {
        //------------------------------
        // 初始化小贴士
        //------------------------------

        foreach (Transform t in this.gameObject.transform)
        {
            if (t != null)
            {
                if (t.name.Equals("Child-Info"))
                {
                    tipsInfoLabObj = t.FindChild("Panel-Contents ").FindChild("Grid").FindChild("Label").gameObject;
                }
                else if (t.name.Equals("Child-Prefab"))
                {
                    pfbTipsLineObj = t.FindChild("Child-Tps-Line").gameObject;
                    selectPrefab = t.FindChild("Sprite-Select").gameObject;
                }
                else if (t.name.Equals("Panel-Tips-List"))
                {
                    tipsListObj = t.gameObject;
                    tipsScrollView = t.GetComponent<UIScrollView>();
                    tipsGridObj = t.FindChild("TipsGrid").gameObject;
                }
            }
        }

        // Clears any leftover text before a tip is shown.
        if (tipsInfoLab)
        {
            tipsInfoLab.text = string.Empty;
        }
    }

    /// <summary>
    /// The marker is created only once and reparented afterwards. It is placed at the localPosition
    /// of the parent's Sprite child, so every cell needs that child.
    /// </summary>
    private void SetCurSelect(GameObject parent)
    {
        //设置选中
        if (!selectSprite)
        {
            selectSprite = NGUITools.AddChild(parent, selectPrefab);
            selectSprite.transform.localPosition = selectSprite.transform.parent.FindChild("Sprite").localPosition;
        }
        else
        {
            selectSprite.transform.parent = parent.transform;
            selectSprite.transform.localPosition = selectSprite.transform.parent.FindChild("Sprite").localPosition;
        }
        selectSprite.SetActive(true);
    }

    void Start()
    {
        InitTipsList();
        // The reset waits for the end of the frame, so it runs after the grid from InitTipsList
        // has been laid out.
        StartCoroutine("TipsListRefresh");
    }

    /// <summary>
    /// 修正一下小贴士列表显示不正确问题
    /// </summary>
    /// <returns></returns>
    IEnumerator TipsListRefresh()
    {
        yield return new WaitForEndOfFrame();
        tipsScrollView.ResetPosition();
    }

    /// <summary>
    /// 刷新总览列表单个Cell
    /// </summary>
    /// <param name="cell"></param>
    private void UpdateTipsCellContent(GameObject cell, Assistant.AssistantTips tips)
    {
        if (cell != null)
        {
            if (tips == null)
            {
                cell.SetActive(false);
            }
            else
            {
                cell.SetActive(true);
                // OnMyClick reads the tip number back from this name with str2int to look the tip
                // up.
                cell.name = "Child-Tips-Item-" + Tools.addPrefix(tips.tipsNum, "0", 4);
                GameObject _labelGO = Tools.findObjInChild(cell, "Label");                
                /// 设置文字信息
                Tools.setLabelText(_labelGO, tips.tipsName);
            }
        }
    }

    /// <summary>
    /// 刷新小贴士总览列表
    /// </summary>
    private void InitTipsList()
    {
        if (tipsGridObj != null)
        {
            // Children are copied to a list first, so the grid's transform is not enumerated while
            // they are destroyed.
            List<Transform> lst = new List<Transform>();
            foreach (Transform item in tipsGridObj.transform)
            {
                lst.Add(item);
            }
            for (int i = 0; i < lst.Count; i++)
            {
                DestroyImmediate(lst[i].gameObject);
            }
      
            if (Assistant.tipsList != null)
            {
                // Rows are the tip count divided by two, rounded up. For example, 5 tips give
                // orphan 1 and row 3; the last row's second cell has index 5, which is not below
                // 5, so it is hidden.
                int orphan = Assistant.tipsList.Count % 2;
                int row = Assistant.tipsList.Count / 2 + orphan;
                GameObject lineObj = null;
                GameObject cell = null;
                for (int i = 0; i < row; i++)
                {
                    lineObj = NGUITools.AddChild(tipsGridObj, pfbTipsLineObj);
                    lineObj.name = "Child-Tps-Line" + Tools.addPrefix(i, "0", 4);
                    for (int j = 0; j < 2; j++)
                    {
                        // Cells are found by the prefab's names Child-Tips-Item-0 and -1, before
                        // UpdateTipsCellContent renames them.
                        cell = Tools.findObjInChild(lineObj, "Child-Tips-Item-" + j);
                        if (i * 2 + j < row * 2 - orphan)
                        {
                            UpdateTipsCellContent(cell, Assistant.tipsList[i * 2 + j]);
                            // The first tip is selected by default, and lastClick is set so that
                            // clicking it again does nothing.
                            if (i * 2 + j == 0)
                            {
                                lastClick = cell.name;
                                SetCurSelect(cell);
                                UpdateTipsInfo(Assistant.tipsList[i * 2 + j]);
                                StartCoroutine("TipsContentRefresh");
                            }
                            cell.SetActive(true);
                        }
                        else
                        {
                            cell.SetActive(false);
                        }
                    }
                    lineObj.SetActive(true);
                }

                tipsGridObj.GetComponent<UIGrid>().hideInactive = false;
                // Lays out the new rows with inactive children counted as well.
                tipsGridObj.GetComponent<UIGrid>().Reposition();
            }
        }
    }

    private void UpdateTipsInfo(Assistant.AssistantTips tips)
    {
        if (tipsInfoLab != null)
        {
            if (tips != null)
            {
                Print.printString("tips.tipsContent = " + tips.tipsContent);
                tipsInfoLab.text = tips.tipsContent;
                Sdk.Tools.setLabelText(tipsInfoLabObj, tips.tipsContent);
            }
            else
            {
                tipsInfoLab.text = string.Empty;
            }
        }
    }

    void Update()
    {
    }

    public void OnMyPress(GameObject obj)
    {

    }

    
    public void OnMyClick(GameObject obj)
    {
        Print.printString("小贴士 -- > 触摸 obj = " + obj);
        // Clicks outside tip cells are ignored, as are clicks on the tip already selected.
        if (obj.name.StartsWith("Child-Tips-Item"))
        {
            if (obj.name.Equals(lastClick))
            {
                return;
            }

            lastClick = obj.name;
            int temp = Tools.str2int(obj.name.Replace("Child-Tips-Item-", string.Empty));
            // Tips are looked up by tipsNum. If none matches, the content and marker stay as they
            // were, but lastClick already holds the new name.
            Assistant.AssistantTips tips = Assistant.tipsList.Find(delegate(Assistant.AssistantTips x) { return x.tipsNum == temp; });
            if (tips != null)
            {
                UpdateTipsInfo(tips);
                SetCurSelect(obj);
                StartCoroutine("TipsContentRefresh");
            }
        }
    }

    IEnumerator TipsContentRefresh()
    {
        yield return new WaitForEndOfFrame();
        // Waits for the end of the frame so the label's new text is measured before the scroll
        // position is reset.
        contentScrollView.ResetPosition();
    }
}
