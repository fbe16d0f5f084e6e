/*
 * Runs the sweep result pop-up, a single panel that reveals reward drops wave by wave with short
 * pauses and then marks the sweep complete. OpenUI builds the panel from a prefab on first use,
 * and Awake stores the instance and creates a pool of hidden reward cells. ShowRewards resets the
 * cells, the wave label and the completion label, then starts a coroutine. The coroutine turns
 * each wave's JSON drops into an award string, parses it with GameTools and fills the cells in
 * order. The close button works only after SweepCompleted is true.
 */
using UnityEngine;
using System.Collections;
using Sdk;
using TinyJSON;

public class EA_SweepUI : MonoBehaviour, TouchListener
{
    public delegate void CallWhenClose();

    private const string TAG = "EA_SweepUI: ";

    /// <summary>
    /// The live panel, set in Awake and cleared by DestroyUI. OpenUI uses it to decide whether to
    /// build the panel or reactivate it.
    /// </summary>
    private static EA_SweepUI self;
    private CallWhenClose callWhenClose = null;
    private GameObject _btnClose;

    /// <summary>
    /// waitTime is the pause after each reward cell. waitTime2 is the pause before each wave and
    /// before completion.
    /// </summary>
    public float waitTime = 0.3f;
    public float waitTime2 = 0.5f;

    #region 波数
    /// <summary>
    /// Indexed by Pass, which is clamped to stay inside these five entries.
    /// </summary>
    private string[] _strPassName = { "第一波", "第二波", "第三波", "第四波", "第五波" };

    private UILabel _labPassTip;

    private int _pass;
    #endregion

    #region 奖励
    private GameObject _objClone;
    private GameObject _objParent;
    private UILabel _labComplete; // 显示竞技场扫荡完成

    /// <summary>
    /// The rewards array kept for the running coroutine; each element is one wave.
    /// </summary>
    private JSONObject _jsonRewards;
    /// <summary>
    /// The next free cell in _listRewards, counting across all waves of one reveal.
    /// </summary>
    private int _rewardsCount = 0;
    #endregion

    #region logic

    private System.Collections.Generic.List<EA_RewardInfo> _listRewards = new System.Collections.Generic.List<EA_RewardInfo>();
    #endregion

    public static EA_SweepUI GetInstance()
    {
        return self;
    }

    public static void OpenUI(CallWhenClose callBack = null)
    {
        /*** 创建扫荡窗口 ***/
        if (self == null)
        {
            GameObject goSweepUI = UIManager.MakeUI("UI/Prefabs/Panel-EA_SweepUI", GameRoot.root_AllUI);
            if (goSweepUI)
            {
                goSweepUI.name = "Panel-EA_SweepUI";
                Tools.setLayerRecursively(goSweepUI, 23);
            }
        }
        else
        {
            self.gameObject.SetActive(true);
        }

        // The close callback is stored only if self is set by now. If the prefab could not be
        // made, the callback is dropped.
        if (self != null)
        {
            self.callWhenClose = callBack;
        }
    }

    /*** 关闭 ***/
    void Close()
    {
        // Hiding keeps the panel and its cells for the next OpenUI, which only reactivates it.
        gameObject.SetActive(false);
        if (callWhenClose != null)
        {
            callWhenClose();
        }
    }

    public void DestroyUI()
    {
        UIManager.DestroyUI(gameObject);
        // Clearing self makes the next OpenUI build a new panel instead of reactivating this one.
        self = null;
    }

    private void Awake()
    {
        _btnClose = Tools.findObjInChild(gameObject, "Btn-close");
        // Setting self here lets OpenUI attach the close callback right after it creates the
        // panel.
        self = this;
        /*** 初始化波数 ***/
        GameObject go = Tools.findObjInChild(gameObject, "Content");
        _labPassTip = Tools.findObjInChild(go, "Lab-passtip").GetComponent<UILabel>();
        _labComplete = Tools.findObjInChild(go, "Lab-complete").GetComponent<UILabel>();
        _objParent = Tools.findObjInChild(go, "Rewards");

        /*** 初始化Clone，创建对象池 ***/
        go = Tools.findObjInChild(gameObject, "Clone");
        // The template that every pooled reward cell is copied from.
        _objClone = Tools.findObjInChild(go, "RewardElement");
        InitRewards();
    }

    /********** 波数 *********/

    public int Pass
    {
        get { return _pass; }
        set
        {
            // Setting 7 stores 4 and shows the fifth name. Once Pass reaches 4, further increments
            // stay there.
            _pass = Mathf.Clamp(value, 0, 4);
            if (_labPassTip) _labPassTip.text = _strPassName[_pass];
        }
    }

    /********** 奖励 *********/

    private void InitRewards()
    {
        // The pool is built only once, so a second call cannot add duplicate cells.
        if (_listRewards.Count != 0) 
        {
            return;
        }
        _listRewards.Clear();
        // Eight slots in rows of four, 80 apart, two rows 105 apart. For example, i=5 is at (-40,
        // -40). Rewards beyond the eighth slot are not shown.
        for (int i = 0; i < 8; ++i)
        {
            // Each cell is a copy of the template, parented under the rewards container.
            GameObject objReward = NGUITools.AddChild(_objParent, _objClone);
            EA_RewardInfo rewardInfo = objReward.GetComponent<EA_RewardInfo>();
            _listRewards.Add(rewardInfo);
            objReward.SetActive(false);
            objReward.transform.localPosition = new Vector3(-120+80*(i%4), 65-105*(i/4));
        }
    }

    void DisableAllRewards()
    {
        for (int i = 0; i < _listRewards.Count; ++i)
        {
            _listRewards[i].gameObject.SetActive(false);
        }
    }

    public bool SweepCompleted
    {
        set
        {
            if (_labComplete) _labComplete.enabled = value;
        }
        get
        {
            if (_labComplete) return _labComplete.enabled;
            return false;
        }
    }

    /// <summary>
    /// startPass is the first wave shown, and each processed wave advances it by one. Nothing here
    /// stops a StartShowRewards run that is already going.
    /// </summary>
    public void ShowRewards(JSONObject rewards, int startPass = 0)
    {

        _jsonRewards = rewards;

        DisableAllRewards();

        Pass = startPass;

        // Resetting the counter makes this reveal fill cells from the first slot again.
        _rewardsCount = 0;

        SweepCompleted = false;

        // The coroutine is started by name, so StopCoroutine with the same name can end it.
        StartCoroutine("StartShowRewards");
    }

    /// <summary>
    /// Each wave holds zero, one or two drop arrays, and only the first two are read. The pause
    /// before each wave also applies to waves with no drops.
    /// </summary>
    IEnumerator StartShowRewards()
    {
        for (int i = 0; i < _jsonRewards.Count; ++i)
        {
            yield return new WaitForSeconds(waitTime2);

            /*** 构造某1波的奖励字符串 ***/
            string strReward = string.Empty;
            if (_jsonRewards[i].Count > 1)
            {
                /*** 某1波掉了2个物品 ***/
                int[] re;
                // Each drop is converted to an int array and written back as JSON text, giving a
                // bracketed, comma-separated list.
                JSON.MakeInto(_jsonRewards[i][0], out re);
                string strRe1 = JSON.ToJson(re, false);
                JSON.MakeInto(_jsonRewards[i][1], out re);
                string strRe2 = JSON.ToJson(re, false);

                // The brackets are stripped and two drops are joined with a bar. For example,
                // [2,1001,3] and [3,2005,1] become 2,1001,3|3,2005,1.
                strReward = strRe1.Substring(1, strRe1.Length - 2);
                strReward += "|";
                strReward += strRe2.Substring(1, strRe2.Length - 2);
            }
            else if (_jsonRewards[i].Count > 0)
            {
                /*** 某1波掉了1个物品 ***/
                int[] re;
                JSON.MakeInto(_jsonRewards[i][0], out re);
                string strRe1 = JSON.ToJson(re, false);

                strReward = strRe1.Substring(1, strRe1.Length - 2);
            }
            else
            {
                /*** 某1波没有掉落奖励 ***/
                ++Pass;
                // A wave with no drops still advances the wave label.
                continue;
            }

            /*** 显示某1波的所有奖励 ***/
            object[][] reward = GameTools.GetAwardsNote(strReward);
            // Once every cell is used, later awards are skipped without a pause, but the wave
            // label still advances.
            for (int j = 0; j < reward.Length && _rewardsCount < _listRewards.Count; ++j)
            {
                _listRewards[_rewardsCount].gameObject.SetActive(true);

                int type = (int)reward[j][0];
                // Type is set before Icon because EA_RewardInfo chooses the sprite or the texture
                // from it.
                _listRewards[_rewardsCount].Type = type;

                // Type 1 rows hold count, name and sprite name as strings. Types 2 to 4 hold an
                // Item, Equip or Pet, and a pet always counts as 1. Any other type shows a cell
                // with only Type set.
                if (type == 1)
                {
                    _listRewards[_rewardsCount].Count = Tools.str2int((string)(reward[j][1]));
                    _listRewards[_rewardsCount].Name = (string)reward[j][2];
                    _listRewards[_rewardsCount].Icon = (string)reward[j][3];
                }
                else if (type == 2)
                {
                    Item item = (Item)reward[j][1];
                    _listRewards[_rewardsCount].Count = item.Count;
                    _listRewards[_rewardsCount].Name = item.GoodsName;
                    _listRewards[_rewardsCount].Icon = item.GetIcon();
                }
                else if (type == 3)
                {
                    Equip equip = (Equip)reward[j][1];
                    _listRewards[_rewardsCount].Count = equip.Count;
                    _listRewards[_rewardsCount].Name = equip.GoodsName;
                    _listRewards[_rewardsCount].Icon = equip.GetIcon();
                }
                else if (type == 4)
                {
                    Pet pet = (Pet)reward[j][1];
                    _listRewards[_rewardsCount].Count = 1;
                    _listRewards[_rewardsCount].Name = pet.Name;
                    _listRewards[_rewardsCount].Icon = pet.IconPath;
                }
                ++_rewardsCount;
                yield return new WaitForSeconds(waitTime);
            }

            ++Pass;
        }

        yield return new WaitForSeconds(waitTime2);
        // Turning on the completion label is also what lets the close button close the panel.
        SweepCompleted = true;
    }
    #region Mono
    private void OnEnable()
    {
        // Touch input reaches this panel only while it is active.
        TouchCenter.registerListener(this);
    }

    private void OnDisable()
    {
        TouchCenter.unRegisterListener(this);
    }

    #endregion
    #region TouchListener

    public bool OnMyPress(GameObject sender)
    {
        return false;
    }

    public bool OnMyClick(GameObject sender)
    {
        // Clicks are not handled while a network request is waiting for its result.
        if (GameData.httpSender.NetNeedWaitResult())
        {
            return false;
        }

        Debug.Log(TAG + "点击按钮" + sender.name);
       
        if (sender == _btnClose)
        {
            // Before the reveal finishes, a close click is consumed but does nothing.
            if (SweepCompleted)
            { 
                Close();
            }

            return true;
        }

        return false;
    }

    #endregion
}
