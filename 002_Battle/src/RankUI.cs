/*
 * Shows a two-tab leaderboard, one for level and one for compete rank ("Dp"), in a single NGUI
 * panel kept in the static self. OpenUI either builds the panel or reactivates it, and stores the
 * requested tab and the calling UI in statics. Start then finds named children, builds ten row
 * objects per board from template cells and shows the stored tab. Switching to the Dp tab with an
 * empty cache sends request 2054, and a profession popup change sends request 2051. The network
 * callback parses the JSON reply into cached row structs and writes them into the prebuilt rows,
 * and both boards share one "nothing" label.
 */
using System;
using System.Collections.Generic;
using TinyJSON;
using UnityEngine;

/// <summary>
/// Touches arrive through OnMyClick while enabled, and replies arrive through the five-argument
/// callBack because each request passes this as the listener.
/// </summary>
public class RankUI : UI, Sdk.NetListener, Sdk.NetListenerEx, Sdk.TouchListener {
    private GameObject _lvRankContainer;

    private GameObject _dpRankContainer;

    private GameObject _rankLvListObj;

    private GameObject _rankDpListObj;

    /// <summary>
    /// Public, unlike the other references; Awake takes the UIPopupList from it only when it is
    /// set.
    /// </summary>
    public GameObject _professionPopObj;

    private UIPopupList _professionPop;

    private GameObject _btnDp;

    private GameObject _btnLv;

    /// <summary>
    /// Assigned in Awake and cleared in DestroyUI; OpenUI reads it to decide between building a new
    /// panel and reactivating the existing one.
    /// </summary>
    private static RankUI self;

    private UILabel titleLab;




    /// <summary>
    /// Templates found under "Child-Clone" in Start; each board's ten rows are cloned from them.
    /// </summary>
    private GameObject prefabLvRankCell;
    private GameObject prefabDpRankCell;

    private GameObject labelNothing;

    /// <summary>
    /// Ten row objects per board, built once in Start; row i always shows cached entry i.
    /// </summary>
    private List<GameObject> lvRankListCells;
    private List<GameObject> dpRankListCells;

    /// <summary>
    /// Each row pairs a numeric id string at [0] with a display name at [1]; Awake fills the popup
    /// from [1] and OnLvSelectChange maps a chosen name back to [0].
    /// </summary>
    private string[][] professionArr;

    /// <summary>
    /// Static so OpenUI can set it before the new instance's Start reads it; DestroyUI resets it to
    /// RankLv.
    /// </summary>
    private static RankState openRankState = RankState.RankLv;
    //排行榜的状态
    public enum RankState {

        /// <summary>
        /// Level board, the default tab.
        /// </summary>
        RankLv,
        /// <summary>
        /// Compete board, whose rows add the jjRank column.
        /// </summary>
        RankDp,
    }

    //从哪里打开排行榜的
    private static UI from;

    //当前的排行榜 状态
    private RankState curRankState = RankState.RankLv;

    //选择的 职业 筛选
    private string selectValue;
    //等级排行缓存
    List<LvRankCell> lvRankList;

    //竞技排行缓存
    List<CompeteRankCell> competeRankList;

    /// <summary>
    /// Builds the popup items in order: the leading "全部" entry first, then one entry per profession
    /// name in professionArr order.
    /// </summary>
    void Awake() {
        self = this;
        if (_professionPopObj) {
            _professionPop = _professionPopObj.GetComponent<UIPopupList>();
            _professionPop.items.Add("全部");
        }
        professionArr = RoleBase.GetSeriesNumAndNameArr();
        for (int i = 0; professionArr != null && i < professionArr.Length; i++) {
            _professionPop.items.Add(professionArr[i][1]);
        }

    }

    /// <summary>
    /// Registering on enable and unregistering on disable means a hidden panel receives no touches.
    /// </summary>
    void OnEnable() {
        Sdk.TouchCenter.registerListener(this);
    }
    void OnDisable() {
        Sdk.TouchCenter.unRegisterListener(this);
    }
    /// <summary>
    /// Finds only direct children, by exact name. Both containers start hidden so that
    /// UpdateViewByState alone decides which one shows.
    /// </summary>
    void Start() {

        foreach (Transform tf in gameObject.transform) {
            if (tf.name.Equals("Panel-Lv")) {
                _lvRankContainer = tf.gameObject;
                _rankLvListObj = _lvRankContainer.transform.FindChild("Rank-List-Lv").gameObject;
                _lvRankContainer.SetActive(false);
                continue;
            }
            if (tf.name.Equals("Panel-Dp")) {
                _dpRankContainer = tf.gameObject;
                _rankDpListObj = _dpRankContainer.transform.FindChild("Rank-List-Dp").gameObject;
                _dpRankContainer.SetActive(false);
                continue;
            }
            if (tf.name.Equals("Button-Dp")) {
                _btnDp = tf.gameObject;
                continue;
            }
            if (tf.name.Equals("Button-Lv")) {
                _btnLv = tf.gameObject;
                continue;
            }
            if (tf.name.Equals("Label-Title")) {
                titleLab = tf.GetComponent<UILabel>();
                continue;
            }
            if (tf.name.Equals("Label-Nothing")) {
                labelNothing = tf.gameObject;
                continue;
            }
            // Holds the row templates; both must exist before the Init methods run below.
            if (tf.name.Equals("Child-Clone")) {
                prefabDpRankCell = tf.FindChild("Child-Dp").gameObject;
                prefabLvRankCell = tf.FindChild("Child-Lv").gameObject;
                continue;
            }
        }
        // Must run after the loop, because both Init methods need the list parents and templates
        // it found.
        InitLvRankList();
        InitDpRankList();
        // Start runs once per instance, so this applies the tab OpenUI stored while the panel was
        // first being built.
        UpdateViewByState(openRankState);
    }
    /// <summary>
    /// 更新天梯排行榜 的 cell
    /// </summary>
    void UpdateDpRankListCell() {

        GameObject tmpObj = null;
        GameObject tempObj = null;
        // Fills row i from entry i and labels it with rank i+1. Rows past the data count are
        // hidden, and entries past the tenth row are never shown. For example, 7 entries show
        // ranks 1 to 7 and hide rows 7 to 9, while 15 entries show only the first 10.
        if (competeRankList != null && competeRankList.Count != 0) {
            CompeteRankCell cell;
            for (int i = 0; dpRankListCells != null && i < dpRankListCells.Count; i++) {
                tmpObj = dpRankListCells[i];
                if (dpRankListCells[i]) {
                    if (i < competeRankList.Count) {
                        cell = competeRankList[i];
                        tempObj = tmpObj.transform.FindChild("Label-Rank").gameObject;
                        Sdk.Tools.setLabelText(tempObj, (i + 1) + string.Empty, false);
                        tempObj = tmpObj.transform.FindChild("Label-Name").gameObject;
                        Sdk.Tools.setLabelText(tempObj, cell.name, false);
                        tempObj = tmpObj.transform.FindChild("Label-Profession").gameObject;
                        // The stored profession number is turned into display text by RoleBase.
                        Sdk.Tools.setLabelText(tempObj, RoleBase.GetRoleProfessionByNum(cell.num), false);
                        tempObj = tmpObj.transform.FindChild("Label-Lv").gameObject;
                        Sdk.Tools.setLabelText(tempObj, "Lv." + cell.lv);
                        tempObj = tmpObj.transform.FindChild("Label-Dp").gameObject;
                        Sdk.Tools.setLabelText(tempObj, cell.jjRank.ToString());
                        tmpObj.SetActive(true);
                    }
                    else {
                        tmpObj.SetActive(false);
                    }
                }


            }
            // labelNothing is shared with the level board, so whichever board updates last decides
            // whether it is visible.
            _rankDpListObj.SetActive(true);
            labelNothing.SetActive(false);
        }
        else {
            _rankDpListObj.SetActive(false);
            labelNothing.SetActive(true);
        }

    }

    /// <summary>
    /// 更新等级排行榜 的 cell
    /// </summary>
    void UpdateLvRankListCell() {

        GameObject tmpObj = null;
        GameObject tempObj = null;

        Sdk.Print.printString("lvRankList = " + (lvRankList == null ? " null " : lvRankList + " 长度 = " + lvRankList.Count));

        Sdk.Print.printString("lvRankListCells = " + (lvRankListCells == null ? " null " : lvRankListCells + " 长度 = " + lvRankListCells.Count));

        // Same row mapping as the Dp version, without the jjRank column. An empty or null cache
        // hides the list and shows the nothing label.
        if (lvRankList != null && lvRankList.Count != 0) {
            LvRankCell cell;
            for (int i = 0; lvRankListCells != null && i < lvRankListCells.Count; i++) {
                tmpObj = lvRankListCells[i];
                if (lvRankListCells[i]) {
                    if (i < lvRankList.Count) {
                        cell = lvRankList[i];

                        tempObj = tmpObj.transform.FindChild("Label-Rank").gameObject;
                        Sdk.Tools.setLabelText(tempObj, (i + 1) + string.Empty, false);
                        tempObj = tmpObj.transform.FindChild("Label-Name").gameObject;
                        Sdk.Tools.setLabelText(tempObj, cell.name, false);
                        tempObj = tmpObj.transform.FindChild("Label-Profession").gameObject;
                        Sdk.Tools.setLabelText(tempObj, RoleBase.GetRoleProfessionByNum(cell.num), false);
                        tempObj = tmpObj.transform.FindChild("Label-Lv").gameObject;
                        Sdk.Tools.setLabelText(tempObj, "Lv." + cell.lv);
                        tmpObj.SetActive(true);
                    }
                    else {
                        tmpObj.SetActive(false);
                    }
                }


            }
            _rankLvListObj.SetActive(true);
            labelNothing.SetActive(false);
        }
        else {
            _rankLvListObj.SetActive(false);
            labelNothing.SetActive(true);
        }

    }

    /// <summary>
    /// Builds ten hidden rows stacked 20 units apart (row 3 sits at y = -60), only when both the
    /// list parent and the template were found. Rows are appended, so the list holds ten rows per
    /// call; Start makes a single call.
    /// </summary>
    void InitLvRankList() {
        Sdk.Print.printString("------ > _rankLvListObj = " + _rankLvListObj + " prefabLvRankCell = " + prefabLvRankCell);
        if (_rankLvListObj != null && prefabLvRankCell) {
            if (lvRankListCells == null) {
                lvRankListCells = new List<GameObject>();
            }
            GameObject tmpObj = null;

            for (int i = 0; i < 10; i++) {
                tmpObj = NGUITools.AddChild(_rankLvListObj, prefabLvRankCell);
                // Negative y stacks each row below the previous one.
                tmpObj.transform.localPosition = new Vector3(0, -(20 * i), 0);
                tmpObj.name = "Child-Lv-" + i;
                tmpObj.SetActive(false);
                lvRankListCells.Add(tmpObj);
            }
        }
    }





    /// <summary>
    /// Mirrors InitLvRankList for the compete board.
    /// </summary>
    void InitDpRankList() {
        if (_rankDpListObj != null && prefabDpRankCell) {
            if (dpRankListCells == null) {
                dpRankListCells = new List<GameObject>();
            }
            GameObject tmpObj = null;
            Sdk.Print.printString("prefabDpRankCell = " + prefabDpRankCell);
            for (int i = 0; i < 10; i++) {
                tmpObj = NGUITools.AddChild(_rankDpListObj, prefabDpRankCell);
                tmpObj.name = "Child-Dp-" + i;
                tmpObj.transform.localPosition = new Vector3(0, -(20 * i), 0);
                tmpObj.SetActive(false);
                dpRankListCells.Add(tmpObj);
            }
            // Logs the template's child names, which are the labels UpdateDpRankListCell looks up.
            if (prefabDpRankCell) {
                foreach (Transform tf in prefabDpRankCell.transform) {
                    Sdk.Print.printString(tf.name);
                }
            }
        }
    }



    /// <summary>
    /// When no instance exists, the prefab is made under the shared UI root and renamed. Otherwise
    /// the existing panel is re-shown.
    /// </summary>
    public static UI OpenUI(int id, UI preUI, params object[] objEx) {
        if (GetInstance() == null) {

            GameObject obj = UIManager.MakeUI("UI/Prefabs/Panel-RankUI", GameRoot.root_AllUI);
            obj.name = ("Panel-RankInfo");
            Sdk.Tools.setLayerRecursively(obj, 23);
        }
        else {
            GetInstance().gameObject.SetActive(true);
        }

        // objEx[0] is unboxed as an int and cast to RankState (0 is RankLv, 1 is RankDp). objEx[1]
        // is taken as the calling UI, which DestroyUI checks later.
        if (objEx != null) {
            for (int i = 0; i < objEx.Length; i++) {
                if (i == 0) {
                    openRankState = (RankState)(int)objEx[i];
                }
                else if (i == 1) {
                    from = (UI)objEx[i];
                }
            }
        }
        // Registers the panel with UIManager under the given id and previous UI, then returns the
        // instance that Awake assigned to self.
        UIManager.UISet(id, self, preUI);
        return self;
    }
    public static RankUI GetInstance() {
        return self;
    }
    /// <summary>
    /// Returns true when the clicked object's name matches one of this panel's buttons, and false
    /// otherwise.
    /// </summary>
    public bool OnMyClick(GameObject obj) {
        if (obj.name.Equals("Button-Close")) {
            DestroyUI();
            return true;
        }
        if (obj.name.Equals("Button-Dp")) {
            UpdateViewByState(RankState.RankDp);
            return true;
        }
        if (obj.name.Equals("Button-Lv")) {
            UpdateViewByState(RankState.RankLv);
            return true;
        }

        return false;
    }

    public bool OnMyPress(GameObject obj) {
        return false;
    }

    /// <summary>
    /// Trims the popup value and looks up a profession with that name. A value that matches no
    /// name, such as the leading "全部" entry, leaves the id at 0. For example, a row {"3", name}
    /// sends id 3 in request 2051.
    /// </summary>
    public void OnLvSelectChange() {
        Sdk.Print.printString("_professionPop = " + (_professionPop ? _professionPop + "" : " null "));
        int selectProId = 0;
        if (_professionPop) {
            selectValue = _professionPop.value.Trim();
            Sdk.Print.printString("selectValue -- >" + selectValue);
            for (int i = 0; professionArr != null && i < professionArr.Length; i++) {
                if (selectValue.Equals(professionArr[i][1])) {
                    selectProId = Sdk.Tools.str2int(professionArr[i][0]);
                    break;
                }
            }
            SendGetLvRankList((byte)selectProId);
        }
    }

    /// <summary>
    /// Resets the stored tab so the next open defaults to the level board. A panel opened from
    /// another UI clears that reference and is destroyed through UIManager; otherwise the base UI
    /// handles it.
    /// </summary>
    public override void DestroyUI() {
        openRankState = RankState.RankLv;
        if (from) {
            from = null;
            UIManager.DestroyUI(gameObject);
        }
        else {
            base.DestroyUI();
        }

        // Clearing self makes the next OpenUI build a fresh panel.
        self = null;

    }

    void Log(string logStr) {
        Sdk.Print.printString(logStr);
    }
    /// <summary>
    /// 更新主界面按状态 显示的排行榜
    /// </summary>
    /// <param name="state"></param>
    void UpdateViewByState(RankState state) {
        // Shows the chosen board's title and hides that board's own button, leaving only the
        // button for the other board visible.
        curRankState = state;
        if (state == RankState.RankLv) {
            titleLab.text = "等级榜";
            _lvRankContainer.SetActive(true);
            _dpRankContainer.SetActive(false);
            _btnLv.SetActive(false);
            _btnDp.SetActive(true);
        }
        else if (state == RankState.RankDp) {
            titleLab.text = "天梯榜";
            _lvRankContainer.SetActive(false);

            _btnLv.SetActive(true);
            _btnDp.SetActive(false);

            // Only an empty compete cache triggers request 2054. In that case the container stays
            // hidden until callBack shows it, and a filled cache is shown at once.
            if (competeRankList == null || competeRankList.Count == 0) {
                SendGetComPeteRankList();
            }
            else {
                _dpRankContainer.SetActive(true);
                labelNothing.SetActive(false);
            }
        }
    }


    /// <summary>
    /// 发送获取 等级排行榜信息
    /// </summary>
    private void SendGetLvRankList(byte proId) {

        // Request body in order: short action id, long server time, UTF session id (empty when
        // null), byte profession id.
        short act = 2051;

        Sdk.DataOutputStream dos = new Sdk.DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeByte(proId);
        // The profession id as a string goes along with the send for use in the reply's logging.
        string loaclData = proId.ToString();

        string strDebug = "发送获取等级榜信息：act = " + act + " loaclData" + loaclData;


        Sdk.Print.printString("排行榜请求：" + strDebug);
        GameData.httpSender.send(act, dos.toByteArray(), this, strDebug, loaclData, true, 4000);
    }
    /// <summary>
    /// 发送 获取 竞技排行榜信息
    /// </summary>
    private void SendGetComPeteRankList() {

        // Same layout as the level request, without the profession byte.
        short act = 2054;

        Sdk.DataOutputStream dos = new Sdk.DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        string strDebug = "发送获取竞技榜信息-->";
        Sdk.Print.printString("排行榜请求：" + strDebug);
        GameData.httpSender.send(act, dos.toByteArray(), this, strDebug, null, true, 4000);
    }


    /// <summary>
    /// The plain three-argument callback does nothing; replies are handled by the overload below.
    /// </summary>
    public void callBack(int act, int result, string strData) {

    }
    //联网监听
    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx) {
        // Only result 0 is processed; any other result is just logged. The outer catch logs
        // anything thrown outside the level branch, which has its own catch.
        try {
            Sdk.Print.printString("排行榜网络请求:联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",netData=" + strData);
            if (result == 0) {
                if (act == 2051) {
                    Sdk.Print.printString("处理 等级排行榜 ------ >");
                    try {
                        // The reply is parsed as a JSON array of row arrays, stored in the cache,
                        // then written into the row objects.
                        GetLvRankList(JSON.Load(strData));
                        UpdateLvRankListCell();
                        // Repeats the list and label toggling that UpdateLvRankListCell already
                        // applies.
                        if (lvRankList == null || lvRankList.Count == 0) {
                            _rankLvListObj.SetActive(false);
                            labelNothing.SetActive(true);
                        }
                        else {
                            _rankLvListObj.SetActive(true);
                            labelNothing.SetActive(false);
                        }
                    }
                    catch (Exception e) {
                        Sdk.Print.printString("处理 等级排行榜 ------ >异常");
                        Sdk.Print.printException(e);
                    }

                }
                else if (act == 2054) {
                    GetCompeteRankList(JSON.Load(strData));
                    UpdateDpRankListCell();
                    // Shows the container here because UpdateViewByState leaves it hidden while
                    // the compete request is pending.
                    _dpRankContainer.SetActive(true);
                    if (competeRankList == null || competeRankList.Count == 0) {
                        _rankDpListObj.SetActive(false);
                        labelNothing.SetActive(true);
                    }
                    else {
                        _rankDpListObj.SetActive(true);
                        labelNothing.SetActive(false);
                    }
                }
            }
        }
        catch (Exception e) {
            Sdk.Print.printString("宠物OL 排行榜联网失败");
            Sdk.Print.printException(e);
        }
    }

    /// <summary>
    /// 保存 等级排行榜数据
    /// </summary>
    /// <param name="data"></param>
    private void GetLvRankList(JSONObject data) {


        // Drops the old cache first. A null or empty reply therefore leaves lvRankList null, which
        // the update methods treat as "nothing to show".
        if (lvRankList != null) {
            lvRankList.Clear();
            lvRankList = null;
        }
        if (data != null && data.Count > 0) {
            lvRankList = new List<LvRankCell>();
            LvRankCell tmpCell;
            // Each element is itself an array read by position. For example, [12, "A", 3, 40]
            // becomes id 12, name "A", profession 3, level 40.
            for (int i = 0; i < data.Count; i++) {
                tmpCell = new LvRankCell();
                // LvRankCell is a struct, so it must be filled before Add stores its copy in the
                // list; changes made after Add would not reach the list entry.
                tmpCell.initRankCell(data[i]);
                lvRankList.Add(tmpCell);
            }
        }

    }

    /// <summary>
    /// 保存 竞技排行榜数据
    /// </summary>
    /// <param name="data"></param>
    private void GetCompeteRankList(JSONObject data) {
        // Same replace-then-fill rule as GetLvRankList, for the compete cache.
        if (competeRankList != null) {
            competeRankList.Clear();
            competeRankList = null;
        }
        if (data != null && data.Count > 0) {
            competeRankList = new List<CompeteRankCell>();
            CompeteRankCell tmpCell;
            for (int i = 0; i < data.Count; i++) {
                tmpCell = new CompeteRankCell();
                tmpCell.InitCompeteRankCell(data[i]);
                competeRankList.Add(tmpCell);
            }
        }
    }


    /// <summary>
    /// One level board row read from a positional array [id, name, profession number, level]. An
    /// array with fewer than 4 elements leaves every field at its default (0 or null).
    /// </summary>
    struct LvRankCell {
        public int id;
        public string name;
        public int num;
        public int lv;

        public void initRankCell(JSONObject data) {
            if (data.Count >= 4) {
                id = (int)data[0];
                name = (string)data[1];
                num = (int)data[2];
                lv = (int)data[3];
            }
        }
    }


    /// <summary>
    /// One compete board row: the same first four positions plus jjRank at index 4. A null array,
    /// or one with fewer than 5 elements, leaves the fields at their defaults.
    /// </summary>
    struct CompeteRankCell {
        public int id;
        public string name;
        public int num;
        public int lv;
        public int jjRank;
        public void InitCompeteRankCell(JSONObject data) {
            if (data != null && data.Count >= 5) {
                id = (int)data[0];
                name = (string)data[1];
                num = (int)data[2];
                lv = (int)data[3];
                jjRank = (int)data[4];
            }

        }
    }
}
