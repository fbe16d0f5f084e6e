/*
 * Shows a batch of extraction results as up to ten prefab slots that appear one at a time.
 * InitResultView must run first, because it clones the "Prefab-Result" child into the ten slots in
 * two rows of five. GotoShowResult fills each slot that has a result and hides all of them. It
 * then schedules ShowResultTween, which reveals one more slot every 0.2 seconds through repeated
 * Invoke calls. While that chain runs, isShowing stays true and Gather will not hide the view.
 */
using UnityEngine;
using System.Collections.Generic;
public class ExtractResultView : MonoBehaviour {
    /// <summary>
    /// result struct
    /// </summary>
    public class ExtractResult
    {
        public int       quality;       //Unit_Main.Grade
        public int       type;          //Sua_TYPE
        public int       num;           //Unit_Main.num
        public int       id;            //Eq_id
        public int       extentValue;   //Unit_RewardAllot.Value
        public TinyJSON.JSONObject extendData;    //params
		public int[]	 extendDataArr;
        /** Gem instance infomation:#item instance id **/
        public string    desc;
        /** resultObj infomation**/
        public int count;
        public string icon;
    };
    /// <summary>
    /// The list given to GotoShowResult; entry i fills slot i.
    /// </summary>
    private List<ExtractResult> extractResults;
    List<GameObject> resultObjs;
    GameObject preResultObj;
    /// <summary>
    /// Index of the next slot ShowResultTween reveals; each GotoShowResult call resets it to zero.
    /// </summary>
    int showIndex;

    bool isShowing;
    public void GotoShowResult(List<ExtractResult> results)
    {
        extractResults = results;
        showIndex = 0;
        
        if ( extractResults != null)
        {
            
            Vector3 pos;
            // A single result moves slot 0 to the centred position (0, 74). Otherwise slot 0 goes
            // back to (-240, 110), the grid place InitResultView gave it. Only slot 0 is
            // repositioned here.
            if (extractResults.Count == 1)
            {
                pos.x = 0;
                pos.y = 74;
                pos.z = 0;
            }
            else
            {
                pos.x = -240;
                pos.y = 110f;
                pos.z = 0;
            }
            resultObjs[0].transform.localPosition = pos;
            // Results beyond the ten slots are never shown. Slots beyond the result count stay
            // hidden and keep whatever content they had before.
            for (int i = 0; i < resultObjs.Count; i++)
            {
                resultObjs[i].SetActive(false);
                if (i < extractResults.Count)
                {
                    UpdateResultContent(resultObjs[i], extractResults[i]);
                }
            }
            isShowing = true;
            this.gameObject.SetActive(true);
            Invoke("ShowResultTween", 0.2f);
        }
    }
    
    public void InitResultView()
    {
        preResultObj = this.transform.FindChild("Prefab-Result").gameObject;
        resultObjs = new List<GameObject>();
        GameObject resultObj = null;
        // The column is i % 5, so x steps by 120 from -240 to 240. Slots 0-4 sit at y 110 and
        // slots 5-9 at y -25; slot 7, for example, lands at (0, -25).
        for (int i = 0; i < 10; i++)
        {
            resultObj = NGUITools.AddChild(this.gameObject, preResultObj);
            resultObjs.Add(resultObj);
            if (i < 5)
            {
                resultObj.transform.localPosition = new Vector3(-240+120 * (i%5), 110f, 0f);
            }
            else
            {
                resultObj.transform.localPosition = new Vector3(-240 + 120 * (i % 5), -25f, 0f);
            }
        }
    }

    public void UpdateResultContent(GameObject resultObj,ExtractResult result)
    {
        if (resultObj)
        {
            GameObject lblCount = resultObj.transform.FindChild("Label-Count").gameObject;
            GameObject lblDesc;
            GameObject iconTex = resultObj.transform.FindChild("Tex-Icon").gameObject;
            lblDesc = resultObj.transform.FindChild("Label-Desc").gameObject;

            // A count of zero or less hides the count label, so only results with a positive count
            // show a number.
            if (result.count > 0)
            {
                lblCount.GetComponent<UILabel>().text = result.count.ToString();
                lblCount.SetActive(true);
            }
            else
            {
                lblCount.SetActive(false);
            }
            lblDesc.GetComponent<UILabel>().text = result.desc;
            Sdk.Tools.setTextureContent(iconTex, result.icon);
        }
    }
    void ShowResultTween()
    {
        // The index only grows up to Count, or the ten slots if fewer, so a call after the last
        // reveal just clears isShowing.
        if (showIndex < extractResults.Count && showIndex < resultObjs.Count)
        {
            resultObjs[showIndex].SetActive(true);
            showIndex++;
        }
        if (showIndex < extractResults.Count && showIndex < resultObjs.Count)
        {
            Invoke("ShowResultTween", 0.2f);
            return;
        }
        else
        {
            isShowing = false;
        }
    }

    public bool Gather()
    {
        // Returns true and hides the view only after the reveal chain has finished. While the
        // chain runs it returns false and leaves the view up.
        if (!isShowing)
        {
            this.gameObject.SetActive(false);
        }
        return !isShowing;
    }
}
