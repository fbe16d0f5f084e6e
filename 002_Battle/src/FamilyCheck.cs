/*
 * Shows a family's member roster as a paged list of seven rows. SetMemberInfo parses server JSON
 * into a static list, sorts it, and redraws through the single live instance held in _self, so the
 * panel's Awake must have run before data arrives. Awake builds a fixed pool of row objects once.
 * InitMemberList fills those rows for the current page. Arrow clicks step pages with wraparound,
 * and clicks are only received while the panel is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using Sdk;


public class FamilyCheck : MonoBehaviour, TouchListener
{
    const string TAG = "FamilyCheck_";
    /// <summary>
    /// Rows per page, which is also the number of pooled row objects created in Awake.
    /// </summary>
    const int LINE_NUM = 7;


    public GameObject objClone;
    public GameObject objParent;
    public GameObject objBtnClose;

    /// <summary>
    /// Set in Awake; OpenUI and SetMemberInfo both reach the panel through this reference.
    /// </summary>
    static FamilyCheck _self;
    UILabel _labPageNum;

    /// <summary>
    /// Holds one pooled row's widgets; the write-only properties push a value straight into the
    /// matching widget.
    /// </summary>
    private class MemberInfo
    {
        public UISprite spSex;
        public UILabel lbName;
        public UILabel lbLv;
        public UILabel lbPos;


        /// <summary>
        /// A sex of 0 picks one sprite; any other value picks the other.
        /// </summary>
        public int sex { set { spSex.spriteName = value == 0 ? "menubg_sts34" : "menubg_sts33"; } }
        public string name { set { lbName.text = value; } }
        public int lv { set { lbLv.text = "Lv." + value; } }
        /// <summary>
        /// Positions 0 and 1 get their own titles; any other value shows the third title.
        /// </summary>
        public int pos { set { lbPos.text = value == 0 ? "族员" : value == 1 ? "副族长" : "族长"; } }
    }
    List<MemberInfo> listMembers = new List<MemberInfo>();
    GameObject[] _objPageBtn = new GameObject[2];

    int _currentPage = 1;
    int _totalPage = 1;
    /// <summary>
    /// Static, so the parsed roster outlives a hidden or re-opened panel.
    /// </summary>
    static List<Family.Homeboy> listHomeBoy = new List<Family.Homeboy>();

    void Awake()
    {
        GameObject PageControl = Tools.findObjInChild(gameObject, "PageControl");
        _objPageBtn[0] = Tools.findObjInChild(PageControl, "Btn-leftarrow");
        _objPageBtn[1] = Tools.findObjInChild(PageControl, "Btn-rightarrow");
        _labPageNum = Tools.findObjInChild(PageControl, "Lab-pagenum").GetComponent<UILabel>();

        if (objClone == null)
        {
            objClone = Tools.findObjInChild(gameObject, "Clone").transform.GetChild(0).gameObject;
            if (objClone == null)
            {
                Debug.LogError("Could not find 'Clone' gameobject!");
                return;
            }
        }


        // The pool is built only once; rows start hidden until InitMemberList fills them.
        if (listMembers.Count == 0)
        {
            for (int i = 0; i < LINE_NUM; ++i)
            {
                GameObject gameClone = NGUITools.AddChild(objParent, objClone);
                MemberInfo memberInfo = new MemberInfo();
                memberInfo.lbLv = Tools.findObjInChild(gameClone, "Lab-lv").GetComponent<UILabel>();
                memberInfo.lbPos = Tools.findObjInChild(gameClone, "Lab-pos").GetComponent<UILabel>();
                memberInfo.lbName = Tools.findObjInChild(gameClone, "Lab-name").GetComponent<UILabel>();
                memberInfo.spSex = Tools.findObjInChild(gameClone, "Spr-sex").GetComponent<UISprite>();
                // Rows step down 32 units from y=90, so row 0 sits at 90 and row 6 at -102.
                gameClone.transform.localPosition = Tools.GetVector3(0, 90 - 32 * i, 0);
                gameClone.SetActive(false);
                listMembers.Add(memberInfo);
            }
        }
        _self = this;
    }

    public static void OpenUI(Transform parent)
    {
        // An existing panel is reparented and reset to identity transform instead of loading the
        // prefab again.
        if (_self)
        {
            _self.transform.parent = parent;
            _self.transform.localPosition = Vector3.zero;
            _self.transform.localScale = Vector3.one;
            _self.gameObject.SetActive(true);
        }
        else
        {
            GameObject objUI = UIManager.MakeUI("UI/Prefabs/Panel-FamilyCheckUI", parent);
            if ((bool)objUI)
            {
                objUI.name = "Panel-FamilyCheckUI";
                Tools.setLayerRecursively(objUI, 23);
            }
        }
    }

    #region Request from server
    public static void SetMemberInfo(TinyJSON.JSONObject jsonData)
    {
        // Clearing first makes each call replace the roster rather than append to it.
        listHomeBoy.Clear();
        for (int i = 0; i < jsonData.Count; i++)
        {
            Family.Homeboy hb = new Family.Homeboy();
            TinyJSON.JSONObject jObjHb = jsonData[i];
            // Entries with fewer than 9 fields are skipped; field 6 is never read.
            if (jsonData[i].Count < 9)
            {
                continue;
            }
            hb.id = (int)jObjHb[0];
            hb.name = (string)jObjHb[1];
            hb.lv = (int)jObjHb[2];
            hb.isOnLine = (int)jObjHb[3] == 1;
            hb.num = (int)jObjHb[4];
            // Sex is derived from the num field rather than read from the entry.
            hb.sex = (byte)RoleBase.GetSexByNum(hb.num);
            hb.vipLv = (int)jObjHb[5];
            hb.time_lastLogin = Tools.JavaTimeToUnityTime((long)jObjHb[7]);
            hb.id_FamilyPosition = (int)jObjHb[8];
            hb.isInFamilyMap = (int)jObjHb[9] == 1;
            hb.contribution = (int)jObjHb[10];
            listHomeBoy.Add(hb);
        }
        listHomeBoy.Sort(Family.SortHomeboy);
        // Returns to page 1 because the old page may not exist in the new roster.
        _self._currentPage = 1;
        // For example, 15 members give ceil(15/7) = 3 pages; an empty roster still counts as 1
        // page, so the label reads 1/1.
        _self._totalPage = Mathf.Clamp(Mathf.CeilToInt((float)listHomeBoy.Count / LINE_NUM), 1, 999);
        _self.InitMemberList();

    }
    #endregion

    #region Show data
    void InitMemberList()
    {
        // Page 2 maps rows 0..6 to entries 7..13; rows past the end of the list are hidden.
        int startNo = (_currentPage - 1) * LINE_NUM;
        int j = 0;
        for (int i = startNo; i < startNo + LINE_NUM; ++i)
        {
            if (i >= listHomeBoy.Count)
            {
                // The label's parent is the cloned row object, so hiding it hides the whole row.
                listMembers[j].lbLv.transform.parent.gameObject.SetActive(false);
                ++j;
                continue;
            }
            listMembers[j].lbLv.transform.parent.gameObject.SetActive(true);
            listMembers[j].lv = listHomeBoy[i].lv;
            listMembers[j].name = listHomeBoy[i].name;
            listMembers[j].pos = listHomeBoy[i].id_FamilyPosition;
            listMembers[j].sex = (int)listHomeBoy[i].sex;
            ++j;
        }
        _labPageNum.text = _currentPage + "/" + _totalPage;
    }
    #endregion
    #region TouchListener
    public bool OnMyPress(GameObject sender)
    {
        return false;
    }
    public bool OnMyClick(GameObject sender)
    {
        // While a request is pending, the click is reported as handled but does nothing.
        if (GameData.httpSender.NetNeedWaitResult())
            return true;
        Sdk.Print.printString(TAG + "界面上点击的名称=" + sender.name);

        if (sender == objBtnClose)
        {
            Close();
            return true;
        }
        if (sender == _objPageBtn[0])
        {
            // Moving left from page 1 wraps to the last page.
            if (_totalPage > 1)
            {
                _currentPage--;
                if (_currentPage < 1)
                {//已经是第一页了，所以，设置最后一页
                    _currentPage = _totalPage;
                }
                InitMemberList();
            }
            else
            {
                UI_Alert.ShowAlert("只有一页哦~", 1);
            }
            return true;
        }
        if (sender == _objPageBtn[1])
        {
            if (_totalPage > 1)
            {
                // Moving right from the last page wraps to page 1.
                _currentPage++;
                if (_currentPage > _totalPage)
                {//已经是最后一页了，所以，设置第一页
                    _currentPage = 1;
                }
                InitMemberList();
            }
            else
            {
                UI_Alert.ShowAlert("只有一页哦~", 1);
            }
            return true;
        }
        // Any other sender is not handled here.
        return false;
    }
    #endregion

    /// <summary>
    /// Registration follows the active state, so a hidden panel gets no clicks.
    /// </summary>
    void OnEnable()
    {
        Sdk.TouchCenter.registerListener(this);
    }
    void OnDisable()
    {
        Sdk.TouchCenter.unRegisterListener(this);
    }
    void Close()
    {
        // Only deactivates the panel; the instance stays in _self, and OpenUI re-activates it.
        gameObject.SetActive(false);
    }
}
