/*
 * Drives the social panel. The left side lists friends, blacklisted players or family members, and
 * the right side shows the selected player's role info, album photo and flower and chat actions.
 * The panel also hosts an add-friend sub-panel and a give-flower sub-panel. Clicks arrive through
 * OnMyClick, which first offers them to whichever sub-panel is open and then switches tabs,
 * toggles list edit mode or sends a request. Each request is a binary packet built by a Send
 * method and answered in callBack by action code (801 add or move, 802 delete, 803 search, 804
 * flower, 806 nearby players, 851 album), which updates GameData.mainRole or the view. The single
 * instance sits in the static _self, which OpenUI, the static helpers and the dialog listener all
 * go through, and the array _select_FriendIds carries chosen ids from row clicks into the
 * requests.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Awake registers the instance with Sdk.TouchCenter so OnMyClick and OnMyPress receive clicks. Of
/// the two net callBack overloads, only the five-argument one does any work.
/// </summary>
public class SocialContactUI : UI, Sdk.NetListener, Sdk.NetListenerEx, Sdk.TouchListener {
    private const string _TAG = "社交:";
    /// <summary>
    /// Values 1 to 4 follow the top tab buttons Btn-1 to Btn-4, and (int)state - 1 gives the tab
    /// index passed to UIManager.TopBotton. For example, State_BlackFriendUI (4) highlights index
    /// 3.
    /// </summary>
    private enum StateUI {
        State_FriendUI = 1,
        State_FamilyUI = 2,
        State_PhotosUI = 3,
        State_BlackFriendUI = 4,
    }
    /// <summary>
    /// Action codes that MyGameListener carries from confirmation dialogs back into its callBack.
    /// The two delete codes are also reused as the list type sent with request 802: 1 for friends,
    /// 2 for the blacklist.
    /// </summary>
    private const byte _ACT_Del_Friend = 1;
    private const byte _ACT_Del_BlackFriend = 2;
    private const byte _ACT_Cancel = 3;
    private const byte _ACT_Flower = 4;
    /// <summary>
    /// The one live instance. Awake sets it and DestroyUI clears it; the static entry points check
    /// it for null before use.
    /// </summary>
    private static SocialContactUI _self;
    private GameObject _panel_Left_List;
    private GameObject _panel_Left_List_Clone;
    private UIGrid _panel_Left_List_Grid;
    private UIScrollBar _panel_Left_List_ScrollBar;
    private GameObject _tf_LeftBottom;
    private GameObject _iBtn_Left;
    private UILabel _lab_iBtn_Left;
    private GameObject _iBtn_Middle;
    private UILabel _lab_iBtn_Middle;
    private GameObject _iBtn_Right;
    private UILabel _lab_iBtn_Right;
    private UISprite _spr_iBtn_Right;
    private GameObject _Panel_AddFriendUI;
    private UIInput _input_NameOrId;
    private GameObject _tf_Search_One;
    private GameObject _panel_AddFriend_List;
    private GameObject _panel_AddFriend_List_Clone;
    private UIGrid _panel_AddFriend_List_Grid;
    private UIScrollBar _panel_AddFriend_List_ScrollBar;
    private GameObject _iBtn_SearchOne_Ok;
    private GameObject _iBtn_SearchOne_Canel;
    private GameObject _imgBtn_AddBreakFriend_OK;
    private GameObject _tf_Bottom;
    private UILabel _Lab_SelectNearPlayerCount;
    private UILabel _addFriend_lab_Title;
    /// <summary>
    /// The four top tab buttons, Btn-1 to Btn-4, looked up in Awake. Entries 0 and 3 also hold the
    /// friend and blacklist count labels.
    /// </summary>
    private GameObject[] _top_BtnArr;
    private GameObject _roleProInfor;
    private GameObject _lab_NoFriendInfo;
    private GameObject _btn_Photo;
    private GameObject _btn_Flower;
    private GameObject _btn_Chat;
    private GameObject _panel_FlowerUI;
    private GameObject _btn_CloseFlowerUI;
    private UILabel _lab_FlowerTotal;
    private UILabel _lab_DiamondTotal;
    /// <summary>
    /// Tier of the last chosen give-flower button, 1 to 3, which is its index in
    /// _iBtn_GiveFlowerArr plus one; it stays 0 until a button is clicked. The 804 reply uses
    /// _giveFlowerNum - 1 to find the cost that was paid.
    /// </summary>
    private int _giveFlowerNum;
    private GameObject[] _iBtn_GiveFlowerArr = new GameObject[3];
    /// <summary>
    /// Flower cost per tier, aligned by index with _iBtn_GiveFlowerArr; Awake writes these values
    /// into the three cost labels.
    /// </summary>
    private int[] _giveFlowerCountArr = {10, 99, 999};
    private StateUI _State_UI;
    /// <summary>
    /// Nearby players from the latest 806 reply. Each reply replaces the list wholesale, and
    /// UpdateAddFriendUIList shows it.
    /// </summary>
    private List<Friend> _list_nearyFriends;
    /// <summary>
    /// Player found by the single search (803). AddFriend-OK and AddBreakFriend-OK add this player
    /// only while the single-result block is showing.
    /// </summary>
    private Friend _friend_search;
    /// <summary>
    /// Row currently highlighted in the left list. UpdateLeftList points it at the first row each
    /// time it builds rows.
    /// </summary>
    private GameObject _leftListSelectObj;
    /// <summary>
    /// True while the left list is in edit mode. In that mode a row click toggles a check mark
    /// instead of selecting a player, and the left button deletes instead of adding.
    /// </summary>
    private bool isOperateLeftList_Del;
    /// <summary>
    /// Selection state is recorded in the row sprite itself: a Spr-SelectPoint showing _str_selSpr
    /// counts as checked, and any other sprite counts as unchecked.
    /// </summary>
    private string _str_selSpr = "menubg_slot11";
    private string _str_noSelSpr = "menubg_slot07";
    /// <summary>
    /// Ids checked in edit mode or in the nearby-player list, with null meaning nothing is
    /// selected. Sdk.Tools helpers grow and shrink the array, and it is joined into a comma list
    /// for requests.
    /// </summary>
    private int[] _select_FriendIds;
    /// <summary>
    /// Placeholder written into the search box; a search equal to it is treated as empty input.
    /// </summary>
    private string _str_inPutTip = "按名字或ID搜索";
    private UILabel _lab_friendCount;
    private UILabel _lab_blackFriendCount;
    /// <summary>
    /// First player of the last built left list; Start opens the role panel for this player.
    /// </summary>
    private Friend _friendInfo_first = null;
    /// <summary>
    /// Limits used by the add checks below; _selectMaxCount caps how many nearby players can be
    /// checked in one batch.
    /// </summary>
    private int _friendMax = 100;
    private int _blackFriendMax = 100;
    private int _selectMaxCount = 10;
    /// <summary>
    /// Player that the role info, album, flower and chat actions on the right currently target.
    /// </summary>
    private Friend _selectFrind = null;
    public Friend SelectFriend {
        get { return _selectFrind; }
        set { _selectFrind = value; }
    }
    private GameObject _lab_NoFriendAdd;
    /// <summary>
    /// Static because SendAddFrOrBl is static. The list type (1 friends, 2 blacklist) of the last
    /// 801 request is kept here, and its comma-joined ids in _addFriendIds, so callBack can apply
    /// the reply.
    /// </summary>
    private static int addFriendType = 0;
    private GameObject _tf_Photo;
    private UITexture _tex_Photo;
    private UILabel _lab_PhotoInfo;
    private GameObject _spr_NoPhoto;
    private GameObject _spr_Bg_RoleInfo;
    /// <summary>
    /// While true, OnMyClick ignores every click; SetPhotoUITexture sets it back to false.
    /// </summary>
    private bool _isNoHaveClick = false;
    /// <summary>
    /// Tab requested through OpenUI's objEx, or -1 for the default friend tab. Both ShowUI and
    /// Start read it.
    /// </summary>
    private static int _openStateUI = -1;
    private static string _addFriendIds = string.Empty;
    /// <summary>
    /// Resets the requested tab, then reads it from objEx, which must be a boxed int when given or
    /// the cast throws. With no live instance it instantiates the prefab under GameRoot.root_AllUI,
    /// and the new object's Awake assigns the _self read below. With an existing instance it calls
    /// ShowUI to reapply the tab. Either way the instance is registered with UIManager and
    /// returned.
    /// </summary>
    public static UI OpenUI(int id, UI preUI = null, object objEx = null) {
        _openStateUI = -1;
        if (null != objEx) { _openStateUI = (int) objEx; }
        if (null == _self || null == _self.gameObject) {
            GameObject obj = UIManager.MakeUI("UI/Prefabs/Panel-SocialContactUI", GameRoot.root_AllUI);
            obj.name = "Panel-SocialContactUI";
        } else {
            _self.ShowUI();
        }
        UIManager.UISet(id, _self, preUI);
        return _self;
    }
    /// <summary>
    /// Picks the tab the same way Start does, highlights its button, then lets UpdateUI rebuild the
    /// view. This is the path taken when an existing instance is reopened.
    /// </summary>
    public override void ShowUI() { 
        if (_openStateUI > 0) { _State_UI = (StateUI) _openStateUI; }
        else { _State_UI = StateUI.State_FriendUI; }
        UIManager.TopBotton(_top_BtnArr, (int) _State_UI - 1); 
        base.ShowUI(); 
        UpdateUI(_State_UI);
    }
    public static SocialContactUI GetInstance() { return _self; }
    /// <summary>
    /// Closes the role panel and the photo UI if they are open, and drops the Role reference on
    /// every entry of both friend lists while the lists stay in GameData. It then lets the base
    /// destroy the panel and clears _self, so the next OpenUI builds a fresh instance.
    /// </summary>
    public override void DestroyUI() {
        if (RoleProInforUI.GetInstance() != null) { RoleProInforUI.GetInstance().Close(); }
        if (TakePhotoUI.GetInstance() != null) { TakePhotoUI.GetInstance().DestroyUI(); }
        for (int i = 0; i < GameData.mainRole.FriendList.Count; i++) {
            GameData.mainRole.FriendList[i].Role = null;
        }
        for (int i = 0; i < GameData.mainRole.BlackFriendList.Count; i++) {
            GameData.mainRole.BlackFriendList[i].Role = null;
        }
        base.DestroyUI();
        _self = null;
    }
    /// <summary>
    /// Caches every widget this class uses by fixed child paths, so renaming a node in the prefab
    /// makes the matching Find return null and the chained call throw. It also sets _self,
    /// registers for touch events and writes each flower cost into its label.
    /// </summary>
    private void Awake() {
        _self = this;
        Sdk.TouchCenter.registerListener(this);
        //==>上面部分按钮
        Transform tf_Top = transform.Find("TF-Top");
        _top_BtnArr = new GameObject[4];
        for (int i = 0; i < _top_BtnArr.Length; i++) {
            _top_BtnArr[i] = tf_Top.Find("Btn-" + (i + 1)).gameObject;
        }
        _lab_friendCount = _top_BtnArr[0].transform.Find("Lab-Count").GetComponent<UILabel>();
        _lab_blackFriendCount = _top_BtnArr[3].transform.Find("Lab-Count").GetComponent<UILabel>();
        _lab_NoFriendInfo = transform.Find("Lab-NoFriendInfo").gameObject;
        //==>左侧
        //==>中间
        Transform tf_LeftMiddle = transform.Find("TF-LeftMiddle");
        _panel_Left_List = tf_LeftMiddle.Find("Panel-Left-List").gameObject;
        _panel_Left_List_Clone = tf_LeftMiddle.Find("Clone").gameObject;
        _panel_Left_List_Grid = _panel_Left_List.transform.Find("Grid").GetComponent<UIGrid>();
        _panel_Left_List_ScrollBar = tf_LeftMiddle.Find("Scroll Bar-PL").GetComponent<UIScrollBar>();
        //=> 下面
        _tf_LeftBottom = transform.Find("TF-LeftBottom").gameObject;
        _iBtn_Left = _tf_LeftBottom.transform.Find("IBtn-Left").gameObject;
        _iBtn_Right = _tf_LeftBottom.transform.Find("IBtn-Right").gameObject;
        _iBtn_Middle = _tf_LeftBottom.transform.Find("IBtn-Middle").gameObject;
        _lab_iBtn_Middle = _iBtn_Middle.transform.Find("Label").GetComponent<UILabel>();
        //==>添加好友二级界面
        _Panel_AddFriendUI = transform.Find("Panel-AddFriendUI").gameObject;
        Transform tf_SUI = _Panel_AddFriendUI.transform;
        _imgBtn_AddBreakFriend_OK = tf_SUI.Find("ImgBtn-AddBreakFriend-OK").gameObject;
        _tf_Bottom = tf_SUI.Find("TF-Bottom").gameObject;
        _lab_NoFriendAdd = tf_SUI.Find("Lab-NoFriendAdd").gameObject;
        Transform tf_1 = _tf_Bottom.transform.Find("TF-1");
        _Lab_SelectNearPlayerCount = tf_1.Find("Lab-SelectNearPlayerCount").GetComponent<UILabel>();
        //--->上
        Transform tf_SUI_Top = tf_SUI.Find("TF-Top");
        _addFriend_lab_Title = tf_SUI_Top.Find("Lab-Title-TPSOPS").GetComponent<UILabel>();
        //--->中间
        Transform tf_InputFriend = tf_SUI.Find("TF-InputFriend");
        _input_NameOrId = tf_InputFriend.Find("Input-NameOrId").GetComponent<UIInput>();
        _tf_Search_One = tf_InputFriend.Find("TF-Search-One").gameObject;
        _iBtn_SearchOne_Ok = tf_InputFriend.Find("IBtn-SearchOne-Ok").gameObject;
        _iBtn_SearchOne_Canel = tf_InputFriend.Find("IBtn-SearchOne-Canel").gameObject;
        //-->附近好友
        Transform tf_Friends = _Panel_AddFriendUI.transform.Find("TF-Friends");
        _panel_AddFriend_List = tf_Friends.Find("Panel-AddFriend-List").gameObject;
        _panel_AddFriend_List_Clone = tf_Friends.Find("Clone").gameObject;
        _panel_AddFriend_List_Grid = _panel_AddFriend_List.transform.Find("Grid").GetComponent<UIGrid>();
        _panel_AddFriend_List_ScrollBar = tf_Friends.Find("Scroll Bar").GetComponent<UIScrollBar>();
        //==>右侧
        Transform tf_RightBottom = transform.Find("TF-RightBottom");
        _btn_Photo = tf_RightBottom.Find("Btn-Photo").gameObject;
        _btn_Flower = tf_RightBottom.Find("Btn-Flower").gameObject;
        _btn_Chat = tf_RightBottom.Find("Btn-Chat").gameObject;
        _panel_FlowerUI = transform.Find("Panel-FlowerUI").gameObject;
        Transform tf_F_Top = _panel_FlowerUI.transform.Find("TF-Top");
        _btn_CloseFlowerUI = tf_F_Top.Find("Btn-CloseFlowerUI").gameObject;
        Transform tf_F_Bottom = _panel_FlowerUI.transform.Find("TF-Bottom");
        Transform tf_FlowerCount = tf_F_Bottom.Find("Spr-FlowerCount");
        _lab_FlowerTotal = tf_FlowerCount.Find("Lab-Flower").GetComponent<UILabel>();
        Transform tf_DiamondCount = tf_F_Bottom.Find("Spr-DiamondCount");
        _lab_DiamondTotal = tf_DiamondCount.Find("Lab-Diamond").GetComponent<UILabel>();
        Transform tf_FlowerList = _panel_FlowerUI.transform.Find("TF-FlowerList");
        Transform tf_F_1 = tf_FlowerList.Find("Spr-Flower-1");
        Transform tf_F_2 = tf_FlowerList.Find("Spr-Flower-2");
        Transform tf_F_3 = tf_FlowerList.Find("Spr-Flower-3");
        _iBtn_GiveFlowerArr[0] = tf_F_1.Find("IBtn-Flower-1").gameObject;
        _iBtn_GiveFlowerArr[1] = tf_F_2.Find("IBtn-Flower-2").gameObject;
        _iBtn_GiveFlowerArr[2] = tf_F_3.Find("IBtn-Flower-3").gameObject;
        tf_F_1.Find("Lab-1").GetComponent<UILabel>().text = "消耗            " + _giveFlowerCountArr[0];
        tf_F_2.Find("Lab-2").GetComponent<UILabel>().text = "消耗            " + _giveFlowerCountArr[1];
        tf_F_3.Find("Lab-3").GetComponent<UILabel>().text = "消耗            " + _giveFlowerCountArr[2];
        //==>相册
        _tf_Photo = transform.Find("TF-Photo").gameObject;
        _tex_Photo = _tf_Photo.transform.Find("Tex-Photo").GetComponent<UITexture>();
        _spr_NoPhoto = _tf_Photo.transform.Find("Spr-NoPhoto").gameObject;
        Transform tf_PhotoInfo = _tf_Photo.transform.Find("Spr-Info");
        _lab_PhotoInfo = tf_PhotoInfo.Find("Lab-Info").GetComponent<UILabel>();
        _spr_Bg_RoleInfo = transform.Find("Spr-Bg-RoleInfo").gameObject;
        _lab_iBtn_Right = _iBtn_Right.transform.Find("Label").GetComponent<UILabel>();
        _spr_iBtn_Right = _iBtn_Right.transform.Find("Background").GetComponent<UISprite>();
        _lab_iBtn_Left = _iBtn_Left.transform.Find("Label").GetComponent<UILabel>();
    }
    /// <summary>
    /// Runs after Awake on the first open only; later opens go through ShowUI. It resolves the tab,
    /// fills the flower and bound-diamond totals and builds the left list. If any row was built, it
    /// selects the first player and opens the role panel for it, passing this object, under which
    /// the code later looks up Panel-RoleProInfor.
    /// </summary>
    private void Start() {
        if (_openStateUI > 0) { _State_UI = (StateUI) _openStateUI; }
        else { _State_UI = StateUI.State_FriendUI; }
        UIManager.TopBotton(_top_BtnArr, (int) _State_UI - 1);
        _lab_FlowerTotal.text = GameData.mainRole.FlowerAmount + string.Empty;
        _lab_DiamondTotal.text = GameData.mainRole.DiamondOfBind + string.Empty;
        UpdateLeftList();
        if (_friendInfo_first != null) {
            _selectFrind = _friendInfo_first;
            RoleProInforUI.OpenUI(_friendInfo_first.Id, new Vector3(180, 0, 0), false, gameObject);
        }
    }
    //========================================= 交互区 =================================================
    public bool OnMyClick(GameObject sender) {
        if (GameData.httpSender.NetNeedWaitResult() || null == sender || _isNoHaveClick) { return false; }
        //添加好友二级界面
        if (Click_AddFriendUI(sender)) { return false; }
        //赠送鲜花界面
        if (Click_FlowerUI(sender)) { return false; }
        // Re-clicking the active tab does nothing; only a change of tab rebuilds the view. The
        // photos tab always calls UpdateUI, which opens the photo UI and hides this panel.
        if (sender.name.Equals("Btn-1")) {
            if (_State_UI == StateUI.State_FriendUI) {
                return true;
            } else {
                _State_UI = StateUI.State_FriendUI;
                UpdateUI(_State_UI);
                return true;
            }
        } else if (sender.name.Equals("Btn-2")) {
            if (_State_UI == StateUI.State_FamilyUI) { return true; } else {
                _State_UI = StateUI.State_FamilyUI;
                UpdateUI(_State_UI);
                return true;
            }
        } else if (sender.name.Equals("Btn-3")) {
            _State_UI = StateUI.State_PhotosUI;
            UpdateUI(_State_UI);
            return true;
        } else if (sender.name.Equals("Btn-4")) {
            if (_State_UI == StateUI.State_BlackFriendUI) { return true; } else {
                _State_UI = StateUI.State_BlackFriendUI;
                UpdateUI(_State_UI);
                return true;
            }
        } else if (sender.name.Equals("Btn-Close")) {
            DestroyUI();
            return true;
        } else if (sender.name.StartsWith("Person-")) {//列表点击
            if (!isOperateLeftList_Del) {
                if (_leftListSelectObj == sender) { return true; }
                _leftListSelectObj.transform.Find("Spr-SelectBar").gameObject.SetActive(false);
                _leftListSelectObj = sender;
                _leftListSelectObj.transform.Find("Spr-SelectBar").gameObject.SetActive(true);
                UILink ul = _leftListSelectObj.GetComponent<UILink>();
                _selectFrind = (Friend) ul.LinkObject;
                RoleProInforUI.OpenUI(_selectFrind.Id, new Vector3(180, 0, 0), false, gameObject);
                if (_tf_Photo.activeSelf) {
                    if (string.IsNullOrEmpty(_selectFrind.SmallPhoto_name)) {
                        _selectFrind.PhotoNote = "这家伙很懒什么都没留下～～";
                        SendPlayerAlbum(_selectFrind.Id);
                    } else {
                        ShowPhotoUI();
                    }
                }
            } else {
                // In edit mode the id is cut from the row name, which UpdateLeftList builds as
                // Person-, a padded four-character index, a dash and the id. For example,
                // Person-0003-1024 gives 1024 from character 12 onward. The check-mark sprite is
                // then flipped, and the id is removed from or appended to _select_FriendIds.
                UISprite sp_select = sender.transform.Find("Spr-SelectPoint").GetComponent<UISprite>();
                int int_friendId = Sdk.Tools.str2int(sender.name.Substring(12, sender.name.Length - 12));
                if (sp_select.spriteName == _str_selSpr) {
                    sp_select.spriteName = _str_noSelSpr;
                    if (_select_FriendIds != null && _select_FriendIds.Length > 0) {
                        _select_FriendIds = Sdk.Tools.removeNumberFromIntArr(_select_FriendIds, int_friendId);
                    }
                } else {
                    sp_select.spriteName = _str_selSpr;
                    _select_FriendIds = Sdk.Tools.addToIntArr(_select_FriendIds, int_friendId);
                }
            }
            return true;
        } else if (sender.name.StartsWith("IBtn-Left")) {
            // In edit mode the left button asks for confirmation before deleting the checked ids;
            // the dialog's MyGameListener sends request 802. Nothing is asked when the selection
            // is null or empty.
            if (isOperateLeftList_Del) {
                if (_select_FriendIds == null || _select_FriendIds.Length <= 0) {
                    UI_Alert.ShowAlert("请选择要删除的" + (_State_UI == StateUI.State_FriendUI ? "好友" : "黑名单") + "！", 1);
                    return true;
                }
                if (_State_UI == StateUI.State_FriendUI) {
					// GetUIRole(false) here is undone by GetUIRole(true) in MyGameListener's
					// cancel branch, matching how SetRoleProInforShowOrHide pairs it with hiding
					// and showing the role panel.
					RoleProInforUI.GetUIRole(false);
                    UI_Alert.ShowOperate("批量删除", "确认批量删除选中好友？"
                        , new MyGameListener(_ACT_Del_Friend, "确定", null)
                        , new MyGameListener(_ACT_Cancel, "取消", null)
                        , string.Empty, null, 0);
                } else if (_State_UI == StateUI.State_BlackFriendUI) {
                    RoleProInforUI.GetUIRole(false);
                    UI_Alert.ShowOperate("批量删除", "确认批量删除选中黑名单？"
                        , new MyGameListener(_ACT_Del_BlackFriend, "确定", null)
                        , new MyGameListener(_ACT_Cancel, "取消", null)
                        , string.Empty, null, 0);
                }
            } else {
                // Outside edit mode the left button opens the add panel. On the friend tab it
                // hides the nearby list, zeroes the counter and requests nearby players (806); the
                // reply rebuilds the list. On the blacklist tab it only hides the list and its
                // scroll bar.
                if (_State_UI == StateUI.State_FriendUI) {
                    if (GameData.mainRole.FriendList != null && GameData.mainRole.FriendList.Count >= _blackFriendMax) {
                        UI_Alert.ShowAlert("添加好友已达到上限！", 1);
                        return true;
                    }
                    _panel_AddFriend_List.SetActive(false);
                    _Lab_SelectNearPlayerCount.text = "0";
                    SendPlayerSeacher();
                } else if (_State_UI == StateUI.State_BlackFriendUI) {
                    if (GameData.mainRole.BlackFriendList != null && GameData.mainRole.BlackFriendList.Count >= _blackFriendMax) {
                        UI_Alert.ShowAlert("添加黑名单达到上限！", 1);
                        return true;
                    }
                    _panel_AddFriend_List.SetActive(false);
                    _panel_AddFriend_List_ScrollBar.alpha = 0f;
                }
                // The add panel always opens with no selection, the Ok search button shown, the
                // single-result block hidden and the placeholder in the input.
                _select_FriendIds = null;
                _Panel_AddFriendUI.SetActive(true);
				RoleProInforUI.GetUIRole(false);
                _iBtn_SearchOne_Canel.SetActive(false);
                _iBtn_SearchOne_Ok.SetActive(true);
                _tf_Search_One.SetActive(false);
                _input_NameOrId.value = _str_inPutTip;
            }
            // The role panel is found lazily as the child Panel-RoleProInfor. When its depth is
            // not below the add panel's, the add panel is raised to one above it and its scroll
            // list to two above, so the sub-panel draws on top. For example, role depth 5 and add
            // depth 3 become add 6 and list 7.
            if (_roleProInfor == null) {
                Transform roleInfo = gameObject.transform.Find("Panel-RoleProInfor");
                if (null != roleInfo) {
                    _roleProInfor = roleInfo.gameObject;
                }
            }
            if (_roleProInfor != null && _roleProInfor.GetComponent<UIPanel>().depth >= _Panel_AddFriendUI.GetComponent<UIPanel>().depth) {
                _Panel_AddFriendUI.GetComponent<UIPanel>().depth = _roleProInfor.GetComponent<UIPanel>().depth + 1;
                _panel_AddFriend_List.GetComponent<UIPanel>().depth = _roleProInfor.GetComponent<UIPanel>().depth + 2;
            }
            return true;
        } else if (sender == _iBtn_Middle) {
            if (_select_FriendIds == null) {
                if (_State_UI == StateUI.State_FriendUI) {
                    UI_Alert.ShowAlert("请先选择要移入黑名单的好友！", 1);
                } else if (_State_UI == StateUI.State_BlackFriendUI) {
                    UI_Alert.ShowAlert("请先选择要移入好友的黑名单！", 1);
                }
                return true;
            }
            string ids = string.Empty;
            for (int i = 0; i < _select_FriendIds.Length; i++) {
                ids += _select_FriendIds[i];
                if (i < _select_FriendIds.Length - 1) {
                    ids += ",";
                }
            }
            SendAddFrOrBl(ids, _State_UI == StateUI.State_FriendUI ? 2 : 1, this);
            return true;
        } else if (sender.name.StartsWith("IBtn-Right")) {
            if (!isOperateLeftList_Del) {
                if (_State_UI == StateUI.State_FriendUI) {
                    if (GameData.mainRole.FriendList == null || GameData.mainRole.FriendList.Count <= 0) {
                        UI_Alert.ShowAlert("请先添加好友！", 1);
                        return true;
                    }
                } else if (_State_UI == StateUI.State_BlackFriendUI) {
                    if (GameData.mainRole.BlackFriendList == null || GameData.mainRole.BlackFriendList.Count <= 0) {
                        UI_Alert.ShowAlert("无黑名单可编辑！", 1);
                        return true;
                    }
                }
                UpdataLeftBottomBtn(true);
                _select_FriendIds = null;
            } else {
                UpdataLeftBottomBtn(false);
                _lab_iBtn_Right.text = "编辑列表";
            }
            isOperateLeftList_Del = !isOperateLeftList_Del;
            _leftListSelectObj.transform.Find("Spr-SelectBar").gameObject.SetActive(!isOperateLeftList_Del);
            foreach (Transform child in _panel_Left_List_Grid.transform) {
                child.Find("Spr-SelectPoint").gameObject.SetActive(isOperateLeftList_Del);
            }
            return true;
        } else if (sender == _btn_Photo) {
            if (!_tf_Photo.activeSelf) {
                if (string.IsNullOrEmpty(_selectFrind.SmallPhoto_name)) {
                    _selectFrind.PhotoNote = "这家伙很懒什么都没留下～～";
                    SendPlayerAlbum(_selectFrind.Id);
                } else {
                    ShowPhotoUI();
                }
            } else {
                _spr_Bg_RoleInfo.SetActive(true);
                _roleProInfor.SetActive(true);
                _tf_Photo.SetActive(false);
            }
            return true;
        } else if (sender == _btn_Flower) {
            if (_roleProInfor == null) {
                Transform roleInfo = gameObject.transform.Find("Panel-RoleProInfor");
                if (null != roleInfo) {
                    _roleProInfor = roleInfo.gameObject;
                }
            }
            if (_roleProInfor != null && _roleProInfor.GetComponent<UIPanel>().depth >= _panel_FlowerUI.GetComponent<UIPanel>().depth) {
                _panel_FlowerUI.GetComponent<UIPanel>().depth = _roleProInfor.GetComponent<UIPanel>().depth + 1;
            }
            _panel_FlowerUI.SetActive(true);
            return true;
        } else if (sender == _btn_Chat) {
            if (_selectFrind.IsOnline == false) {
                UI_Alert.ShowAlert("不能给离线的玩家发送消息！", 1);
                return true;
            }
            MGRChat.pmPlayer = _selectFrind.Id;
            MGRChat.channel = 2;
            USBigchat.OpenUI();
            return true;
        }
        return false;
    }
    /// <summary>
    /// Presses are not handled; every sender gets false.
    /// </summary>
    public bool OnMyPress(GameObject sender) {
        return false;
    }
    //================================= 功能区 ==========================================
    IEnumerator DoRefresh() {
        yield return new WaitForEndOfFrame();
        _panel_Left_List.GetComponent<UIScrollView>().ResetPosition();
    }
    /// <summary>
    /// Same as DoRefresh for the nearby-player list; UpdateAddFriendUIList starts it by name.
    /// </summary>
    IEnumerator DoRefresh_addFriend() {
        yield return new WaitForEndOfFrame();
        _panel_AddFriend_List.GetComponent<UIScrollView>().ResetPosition();
    }
    /// <summary>
    /// Rebuilds the left list for the current tab. The friend and blacklist tabs use the lists in
    /// GameData.mainRole directly, so the sort below reorders those lists in place. The family tab
    /// builds fresh Friend objects from the family members, or leaves the list null when there is
    /// no family.
    /// </summary>
    private void UpdateLeftList() {
        List<Friend> list_friend = null;
        if (_State_UI == StateUI.State_FriendUI) {
            list_friend = GameData.mainRole.FriendList;
            _lab_NoFriendInfo.GetComponent<UILabel>().text = "您还没有好友，请添加好友！";
        } else if (_State_UI == StateUI.State_BlackFriendUI) {
            list_friend = GameData.mainRole.BlackFriendList;
            _lab_NoFriendInfo.GetComponent<UILabel>().text = "没有玩家被列入黑名单！";
        } else if (_State_UI == StateUI.State_FamilyUI) {
            Family family = GameData.mainRole.Family;
            if (family != null) {
                list_friend = new List<Friend>();
                for (int i = 0; i < GameData.mainRole.Family.homeboys.Length; i++) {
                    Friend friend = new Friend();
                    friend.Id = GameData.mainRole.Family.homeboys[i].id;
                    friend.Name = GameData.mainRole.Family.homeboys[i].name;
                    friend.Lv = GameData.mainRole.Family.homeboys[i].lv;
                    friend.IsOnline = GameData.mainRole.Family.homeboys[i].isOnLine;
                    list_friend.Add(friend);
                }
            }
            _lab_NoFriendInfo.GetComponent<UILabel>().text = "你还没有加入家族！";
        }
        // Only the friend and blacklist tabs have bottom buttons and tab counts, so here the
        // bottom bar returns to its normal layout and both counts are refreshed.
        if (_State_UI != StateUI.State_FamilyUI) {
            UpdataLeftBottomBtn(false);
            UpdateFriendOrBlackFriend();
        }
        // A null or empty list hides the list, its scroll bar and the role panel, and shows the
        // tab's empty message instead.
        if (list_friend == null || list_friend.Count <= 0) {
            _panel_Left_List.SetActive(false);
            SetRoleProInforShowOrHide(false);
            _lab_NoFriendInfo.SetActive(true);
            _panel_Left_List_ScrollBar.alpha = 0;
            if (_roleProInfor != null) {
                _roleProInfor.SetActive(false);
            }
            return;
        }
        // Orders by getSortValue(1), highest first: b is compared with a, so a value of 9 sorts
        // before 3.
        list_friend.Sort((Friend a, Friend b) => { return b.getSortValue(1).CompareTo(a.getSortValue(1)); });
        _panel_Left_List.SetActive(true);
        SetRoleProInforShowOrHide(true);
        _lab_NoFriendInfo.SetActive(false);
        if (_roleProInfor != null) {
            _roleProInfor.SetActive(true);
        }
        // Old rows are destroyed and rebuilt from the clone template. Each row name carries the
        // padded index and the id, and each row's UILink points at its Friend; click handling and
        // SetFriendIsOnline find the player again through that link. The first row becomes the
        // highlighted row and _friendInfo_first, and every later row starts with its bar and check
        // mark hidden.
        Sdk.Tools.DestroyChild(_panel_Left_List_Grid.transform);
        for (int i = 0; i < list_friend.Count; ++i) {
            GameObject friendObj = NGUITools.AddChild(_panel_Left_List_Grid.gameObject, _panel_Left_List_Clone);
            friendObj.SetActive(true);
            friendObj.name = "Person-" + Sdk.Tools.addPrefix(i, "0", 4);
            friendObj.name = friendObj.name + "-" + list_friend[i].Id;
            UILink ul = friendObj.AddComponent<UILink>();//好友是UILink对象。
            ul.LinkObject = list_friend[i];
            Transform trans_1 = friendObj.transform;
            GameObject spriteSelectBar = trans_1.Find("Spr-SelectBar").gameObject;
            GameObject spriteSelect = trans_1.Find("Spr-SelectPoint").gameObject;
            GameObject labName = trans_1.Find("Lab-Name").gameObject;
            GameObject labLv = trans_1.Find("Lab-Lv").gameObject;
            GameObject labState = trans_1.Find("Lab-State").gameObject;
            if (i == 0) {
                _leftListSelectObj = friendObj;
                _friendInfo_first = list_friend[0];
                spriteSelectBar.SetActive(true);
            } else {
                spriteSelectBar.SetActive(false);
                spriteSelect.SetActive(false);
            }
            labName.GetComponent<UILabel>().text = list_friend[i].Name;
            labLv.GetComponent<UILabel>().text = "Lv." + list_friend[i].Lv;
            // Family members carry only an online flag, while friends and blacklisted players show
            // their map state.
            if (_State_UI == StateUI.State_FamilyUI) {
                labState.GetComponent<UILabel>().text = list_friend[i].IsOnline ? "在线" : "离线";
            } else {
                labState.GetComponent<UILabel>().text = list_friend[i].GetMapState();
            }
        }
        _panel_Left_List_Grid.hideInactive = false; // 如果child最上面缺一条边，那就需要把这一项设置为false
        _panel_Left_List_Grid.Reposition();
        StartCoroutine("DoRefresh");
    }
    /// <summary>
    /// Writes online/total counts on the friend and blacklist tabs; 3 online out of 10 gives 3/10,
    /// and a null list gives 0/0.
    /// </summary>
    private void UpdateFriendOrBlackFriend() {
        int onlineNumber = 0;
        for (int i = 0; (GameData.mainRole.FriendList != null && i < GameData.mainRole.FriendList.Count); i++) {
            if (GameData.mainRole.FriendList[i].IsOnline) { onlineNumber++; }
        }
        _lab_friendCount.text = onlineNumber + "/" + (GameData.mainRole.FriendList != null ? GameData.mainRole.FriendList.Count : 0);
        onlineNumber = 0;
        for (int i = 0; (GameData.mainRole.BlackFriendList != null && i < GameData.mainRole.BlackFriendList.Count); i++) {
            if (GameData.mainRole.BlackFriendList[i].IsOnline) { onlineNumber++; }
        }
        _lab_blackFriendCount.text = onlineNumber + "/" + (GameData.mainRole.BlackFriendList != null ? GameData.mainRole.BlackFriendList.Count : 0);
    }
    /// <summary>
    /// Returns the first non-null entry whose Name equals str_name exactly (ordinal and
    /// case-sensitive), or null when nothing matches or the list is null.
    /// </summary>
    private Friend CheckNoAtListFriendByName(List<Friend> list_src, string str_name) {
        for (int i = 0; list_src != null && i < list_src.Count; i++) {
            if (list_src[i] != null && list_src[i].Name.Equals(str_name)) { return list_src[i]; }
        }
        return null;
    }
    /// <summary>
    /// Input that Sdk.Tools.IsNum rejects returns null at once. Otherwise the input is parsed and
    /// compared with each Id, so 1024 matches Id 1024.
    /// </summary>
    private Friend CheckIsAtListFriendById(List<Friend> list_src, string strId) {
        if (!Sdk.Tools.IsNum(strId)) { return null; }
        int int_id = Sdk.Tools.str2int(strId);
        for (int i = 0; list_src != null && i < list_src.Count; i++) {
            if (list_src[i] != null && list_src[i].Id == int_id) { return list_src[i]; }
        }
        return null;
    }
    /// <summary>
    /// Switches the bottom bar between two layouts. The edit layout puts Delete on the left at x
    /// -290, Cancel on the right at x -70 in the second button style, and shows the middle move
    /// button. The normal layout puts the add button at -280, Edit List at -110 in the first style,
    /// and hides the middle button. The right button always takes its y and z from the left button.
    /// Outline colors are 0–255 RGB values scaled to 0–1, e.g. 239/255 ≈ 0.94.
    /// </summary>
    private void UpdataLeftBottomBtn(bool isOperate) {
        if (isOperate) {
            _lab_iBtn_Left.text = "删除";
            _iBtn_Left.transform.localPosition = new Vector3(-290, _iBtn_Left.transform.localPosition.y, _iBtn_Left.transform.localPosition.z);
            _lab_iBtn_Right.text = "取消";
            _lab_iBtn_Right.effectColor = new Color(239.0f / 255, 76.0f / 255, 38.0f / 255);
            _iBtn_Right.transform.localPosition = new Vector3(-70, _iBtn_Left.transform.localPosition.y, _iBtn_Left.transform.localPosition.z);
            _iBtn_Right.GetComponent<UIImageButton>().normalSprite = "menubg_btnbg02";
            _iBtn_Right.GetComponent<UIImageButton>().hoverSprite = "menubg_btnbg02";
            _iBtn_Right.GetComponent<UIImageButton>().pressedSprite = "menubg_btnbg02p";
            _spr_iBtn_Right.spriteName = "menubg_btnbg02";
            _iBtn_Middle.SetActive(true);
            if (_State_UI == StateUI.State_FriendUI) {
                _lab_iBtn_Middle.text = "移到黑名单";
            } else {
                _lab_iBtn_Middle.text = "移到好友";
            }
        } else {
            if (_State_UI == StateUI.State_FriendUI) {
                _lab_iBtn_Left.text = "加好友";
            } else {
                _lab_iBtn_Left.text = "加黑名单";
            }
            _iBtn_Left.transform.localPosition = new Vector3(-280, _iBtn_Left.transform.localPosition.y, _iBtn_Left.transform.localPosition.z);
            _lab_iBtn_Right.text = "编辑列表";
            _lab_iBtn_Right.effectColor = new Color(95.0f / 255, 237.0f / 255, 50.0f / 255);
            _iBtn_Right.transform.localPosition = new Vector3(-110, _iBtn_Left.transform.localPosition.y, _iBtn_Left.transform.localPosition.z);
            _iBtn_Right.GetComponent<UIImageButton>().normalSprite = "menubg_btnbg01";
            _iBtn_Right.GetComponent<UIImageButton>().hoverSprite = "menubg_btnbg01";
            _iBtn_Right.GetComponent<UIImageButton>().pressedSprite = "menubg_btnbg01p";
            _spr_iBtn_Right.spriteName = "menubg_btnbg01";
            _iBtn_Middle.SetActive(false);
        }
    }
    /// <summary>
    /// Rebuilds the nearby-player list in the add panel from _list_nearyFriends, building rows the
    /// same way UpdateLeftList does but with no highlighted row. An empty or null list shows the
    /// no-player message instead.
    /// </summary>
    private void UpdateAddFriendUIList() {
        List<Friend> list_nearyFriend = _list_nearyFriends;
        if (null == _panel_AddFriend_List_Clone) { return; }
        if (list_nearyFriend == null || list_nearyFriend.Count <= 0) {
            _lab_NoFriendAdd.SetActive(true);
            _panel_AddFriend_List.SetActive(false);
            _panel_AddFriend_List_ScrollBar.alpha = 0;
            return;
        }
        _panel_AddFriend_List.SetActive(true);
        _lab_NoFriendAdd.SetActive(false);
        // Rows here use the same Person- names as the left list. While the add panel is active,
        // Click_AddFriendUI runs before the main handler and takes these clicks, reading the id
        // from the UILink rather than from the name.
        Sdk.Tools.DestroyChild(_panel_AddFriend_List_Grid.transform);
        for (int i = 0; i < list_nearyFriend.Count; ++i) {
            GameObject friendObj = NGUITools.AddChild(_panel_AddFriend_List_Grid.gameObject, _panel_AddFriend_List_Clone);
            friendObj.SetActive(true);
            friendObj.name = "Person-" + Sdk.Tools.addPrefix(i, "0", 4);
            friendObj.name = friendObj.name + "-" + list_nearyFriend[i].Id;
            UILink ul = friendObj.AddComponent<UILink>();
            ul.LinkObject = list_nearyFriend[i];
            Transform trans_1 = friendObj.transform;
            GameObject spriteSelect = trans_1.Find("Spr-SelectPoint").gameObject;
            GameObject labName = trans_1.Find("Lab-Name").gameObject;
            GameObject labLv = trans_1.Find("Lab-Lv").gameObject;
            GameObject labState = trans_1.Find("Lab-State").gameObject;
            labName.GetComponent<UILabel>().text = list_nearyFriend[i].Name;
            labLv.GetComponent<UILabel>().text = "Lv." + list_nearyFriend[i].Lv;
            labState.GetComponent<UILabel>().text = list_nearyFriend[i].GetMapState();
        }
        _panel_AddFriend_List_Grid.hideInactive = false;
        _panel_AddFriend_List_Grid.Reposition();
        StartCoroutine("DoRefresh_addFriend");
    }
    /// <summary>
    /// Hides the add panel and rebuilds the left list, so entries added by a reply appear.
    /// </summary>
    private void CloseSecondUI() {
        _Panel_AddFriendUI.SetActive(false);
        UpdateLeftList();
    }
    //添加好友二级界面
    private bool Click_AddFriendUI(GameObject sender) {
        if (!_Panel_AddFriendUI.activeSelf) { return false; }
        if (sender.name.Equals("Btn-CloseAddFriendUI")) {
            _lab_NoFriendAdd.SetActive(false);
            CloseSecondUI();
            return true;
        } else if (sender.name.Equals("IBtn-SearchOne-Ok")) {
            string inPut = _input_NameOrId.value;
            if (inPut.Equals(_str_inPutTip) || inPut.Equals(string.Empty)) {
                UI_Alert.ShowAlert("请输入要搜索玩家的名字或ID！", 1);
                return true;
            }

            _friend_search = null;
            if (_State_UI == StateUI.State_FriendUI) {
                _friend_search = CheckNoAtListFriendByName(GameData.mainRole.FriendList, inPut);
                if (_friend_search == null) {
                    _friend_search = CheckIsAtListFriendById(GameData.mainRole.FriendList, inPut);
                }
                if (_friend_search != null) {
                    UI_Alert.ShowAlert("对方已经是你好友了！", 1);
                    return true;
                }
            } else {
                _friend_search = CheckNoAtListFriendByName(GameData.mainRole.BlackFriendList, inPut);
                if (_friend_search == null) {
                    _friend_search = CheckIsAtListFriendById(GameData.mainRole.BlackFriendList, inPut);
                }
                if (_friend_search != null) {
                    UI_Alert.ShowAlert("对方已经是你黑名单了！", 1);
                    return true;
                }
            }
            SendFridendSeacher(inPut + string.Empty);
            return true;
        } else if (sender.name.Equals("IBtn-SearchOne-Canel")) {
            if (_State_UI == StateUI.State_FriendUI) {
                _panel_AddFriend_List.SetActive(true);
            }
            _panel_AddFriend_List_ScrollBar.alpha = 0;
            _iBtn_SearchOne_Canel.SetActive(false);
            _iBtn_SearchOne_Ok.SetActive(true);
            _tf_Search_One.SetActive(false);
            return true;
        } else if (sender.name.Equals("ImgBtn-AddFriend-OK")) {
            if (_tf_Search_One.activeSelf) {
                if (_friend_search != null) {
                    if (GameData.mainRole.FriendList != null && GameData.mainRole.FriendList.Count + 1 >= _friendMax) {
                        UI_Alert.ShowAlert("好友数量已达到最大值！", 1);
                        return true;
                    }
                    SendAddFrOrBl(_friend_search.Id + string.Empty, _State_UI == StateUI.State_FriendUI ? 1 : 2, this);
                }
            } else {
                if (_list_nearyFriends == null || _list_nearyFriends.Count <= 0) {
                    UI_Alert.ShowAlert("您附近没有可添加的好友！", 1);
                    return true;
                }
                if (_select_FriendIds == null) {
                    UI_Alert.ShowAlert("请选择您要添加的好友！", 1);
                } else {
                    string ids = string.Empty;
                    for (int i = 0; i < _select_FriendIds.Length; i++) {
                        ids += _select_FriendIds[i];
                        if (i < _select_FriendIds.Length - 1) {
                            ids += ",";
                        }
                    }
                    SendAddFrOrBl(ids, _State_UI == StateUI.State_FriendUI ? 1 : 2, this);
                }
            }
            return true;
        } else if (sender == _imgBtn_AddBreakFriend_OK) {
            if (_tf_Search_One.activeSelf) {
                if (_friend_search != null) {
                    if (GameData.mainRole.BlackFriendList != null && GameData.mainRole.BlackFriendList.Count + 1 >= _friendMax) {
                        UI_Alert.ShowAlert("黑名单数量已达到最大值！", 1);
                        return true;
                    }
                    SendAddFrOrBl(_friend_search.Id + string.Empty, _State_UI == StateUI.State_FriendUI ? 1 : 2, this);
                }
            } else {
                UI_Alert.ShowAlert("请输入您要添加黑名单！", 1);
                return true;
            }
            return true;
        } else if (sender.name.Equals("Btn-NearbyPlayer-Refresh")) {
            SendPlayerSeacher();
            return true;
        } else if (sender.name.StartsWith("Person-")) {
            UISprite sp_select = sender.transform.Find("Spr-SelectPoint").GetComponent<UISprite>();
            int int_friendId = ((Friend) sender.GetComponent<UILink>().LinkObject).Id;
            if (sp_select.spriteName == _str_selSpr) {
                sp_select.spriteName = _str_noSelSpr;
                if (_select_FriendIds != null && _select_FriendIds.Length > 0) {
                    _select_FriendIds = Sdk.Tools.removeNumberFromIntArr(_select_FriendIds, int_friendId);
                }
            } else {
                if (_select_FriendIds != null && _select_FriendIds.Length >= _selectMaxCount) {
                    UI_Alert.ShowAlert("一次性最多只能添加" + _selectMaxCount + "好友！", 1);
                    return true;
                }
                if (GameData.mainRole.FriendList != null) {
                    if (GameData.mainRole.FriendList.Count + (_select_FriendIds != null ? _select_FriendIds.Length : 0) >= _friendMax) {
                        UI_Alert.ShowAlert("好友数量已达到最大值！", 1);
                        return true;
                    }
                }
                sp_select.spriteName = _str_selSpr;
                _select_FriendIds = Sdk.Tools.addToIntArr(_select_FriendIds, int_friendId);
            }
            if (_select_FriendIds == null) {
                _Lab_SelectNearPlayerCount.text = "0";
            } else {
                _Lab_SelectNearPlayerCount.text = _select_FriendIds.Length + string.Empty;
            }
            return true;
        }
        return false;
    }
    //送花朵二级界面
    private bool Click_FlowerUI(GameObject sender) {
        if (!_panel_FlowerUI.activeSelf) { return false; }
        if (sender == _btn_CloseFlowerUI) {
            _panel_FlowerUI.SetActive(false);
            return true;
        } else {
            for (int i = 0; i < _iBtn_GiveFlowerArr.Length; i++) {
                if (sender == _iBtn_GiveFlowerArr[i]) {
                    _giveFlowerNum = i + 1;
                    if (GameData.mainRole.FlowerAmount < _giveFlowerCountArr[i]) {
                        UI_Alert.ShowOperate("赠送", "当前鲜花不足，是否花费" + (_giveFlowerCountArr[i] - GameData.mainRole.FlowerAmount) + "钻石进行补充？"
                            , new MyGameListener(_ACT_Flower, "确定", null)
                            , new MyGameListener(-1, "取消", null)
                            , string.Empty, null, 0);
                    } else {
                        SendGiveFlower(_selectFrind.Id, (byte) _giveFlowerNum);
                    }
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Being static, this can be called without an instance and with any listener. It stores the
    /// type and ids in statics that this class's 801 handler reads. Every request here is framed
    /// the same way: action short, server time, session id (empty when null), then the payload,
    /// sent through GameData.httpSender.
    /// </summary>
    public static void SendAddFrOrBl(string str_ids, int int_style, Sdk.NetListener listener) {
        addFriendType = int_style;
        _addFriendIds = str_ids;
        short act = 801;
        Sdk.DataOutputStream dos = new Sdk.DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeUTF(str_ids);
        dos.writeInt(int_style);
        string sendInfo = " 发送加好友或黑名单==>str_ids：" + str_ids + "==>类型:" + int_style;
        Sdk.Print.printString(_TAG + "-->SendEqRecast()==>sendInfo=" + sendInfo);
        GameData.httpSender.send(act, dos.toByteArray(), listener, sendInfo, null, true, 4000);
    }
    /// <summary>
    /// Request 802 removes the comma-joined ids. int_style 1 targets friends and 2 the blacklist,
    /// as MyGameListener passes its delete codes.
    /// </summary>
    private void SendDeleteFrOrBl(string ids, int int_style) {
        short act = 802;
        Sdk.DataOutputStream dos = new Sdk.DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeUTF(ids);
        dos.writeInt(int_style);
        string sendInfo = " 发送删除好友或黑名单==>ids：" + ids + "==>类型:" + int_style;
        Sdk.Print.printString(_TAG + "-->SendEqRecast()==>sendInfo=" + sendInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendInfo, null, true, 4000);
    }
    /// <summary>
    /// Request 803 looks up one player by the typed name or id; the reply fills the single-result
    /// block.
    /// </summary>
    private void SendFridendSeacher(string nameOrId) {
        short act = 803;
        Sdk.DataOutputStream dos = new Sdk.DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeUTF(nameOrId);
        string sendInfo = " 获取搜索好友nameOrId:" + nameOrId;
        Sdk.Print.printString(_TAG + "-->SendFridendSeacher()==>sendInfo=" + sendInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendInfo, null, true, 4000);
    }
    /// <summary>
    /// Request 806 asks for nearby players; the payload after the header is a fixed integer.
    /// </summary>
    private void SendPlayerSeacher() {
        short act = 806;
        Sdk.DataOutputStream dos = new Sdk.DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeInt(10);
        string sendInfo = " 获取搜索好友nameOrId:" + 10;
        Sdk.Print.printString(_TAG + "-->SendFridendSeacher()==>sendInfo=" + sendInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendInfo, null, true, 4000);
    }
    /// <summary>
    /// Request 804 gives flowers of the chosen tier to a player id; the reply deducts the cost
    /// locally.
    /// </summary>
    private void SendGiveFlower(int id, byte number) {
        short act = 804;
        Sdk.DataOutputStream dos = new Sdk.DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeInt(id);
        dos.writeByte(number);
        string sendInfo = " 送鲜花好友nameOrId:" + id + ",number=" + number;
        Sdk.Print.printString(_TAG + "-->SendGiveFlower()==>sendInfo=" + sendInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendInfo, null, true, 4000);
    }
    /// <summary>
    /// Request 851 fetches a player's album entry; the reply sets the photo names on _selectFrind
    /// and shows the photo panel.
    /// </summary>
    private void SendPlayerAlbum(int playerId) {
        short act = 851;
        Sdk.DataOutputStream dos = new Sdk.DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeInt(playerId);
        string sendInfo = "发送获取指定玩家相册请求 playerId = " + playerId;
        Sdk.Print.printString(_TAG + "SendPlayerAlbum()=" + sendInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendInfo, null, true, 4000);
    }
    //带发送请求的id的回调
    public void callBack(int act, int result, string strData) { }
    /// <summary>
    /// Dispatches replies by action code. Any exception while parsing or applying a reply is caught
    /// and printed, so a malformed reply can leave the view partly updated. A failed result shows
    /// the server text as an alert.
    /// </summary>
    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx) {
        try {
            Sdk.Print.printString(_TAG + "联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);
            if (result == Sdk.NetSender.RESULT_SUCCESS) {
                // The reply is a JSON array of player records; each record becomes a Friend and is
                // appended to the list chosen by the stored type. The stored ids are then split
                // back into ints (12,34 gives [12, 34]). Each one found locally is passed to the
                // target list's add method again and removed from the other list.
                if (act == 801) {
                    bool isHaveBaseFriend = false;
                    int id = -1;
                    TinyJSON.JSONObject jsonObj = TinyJSON.JSON.Load(strData);
                    for (int i = 0; (jsonObj != null && i < jsonObj.Count); i++) {
                        Friend friend = new Friend(jsonObj[i]);
                        if (addFriendType == 1) {
                            GameData.mainRole.AddFriend(friend);
                        } else if (addFriendType == 2) {
                            GameData.mainRole.AddBlackFriend(friend);
                        }
                    }
                    int[] lookIds = Sdk.Tools.splitStrToIntArr(_addFriendIds, ",", false);
                    if (lookIds != null) {
                        if (addFriendType == 1) {
                            isHaveBaseFriend = GameData.mainRole.FriendList.Count <= 0;
                            for (int i = 0; i < lookIds.Length; i++) {
                                Friend f = GameData.mainRole.GetFriendById(lookIds[i]);
                                if (f != null) {
                                    GameData.mainRole.AddFriend(f);
                                    GameData.mainRole.RemoveBlackFriend(f.Id);
                                }
                            }
                            // The role panel opens for the first entry of the target list, or for
                            // -1 when the stored ids could not be split.
                            id = GameData.mainRole.FriendList[0].Id;
                        } else if (addFriendType == 2) {
                            isHaveBaseFriend = GameData.mainRole.BlackFriendList.Count <= 0;
                            for (int i = 0; i < lookIds.Length; i++) {
                                Friend f = GameData.mainRole.GetBlackFriendById(lookIds[i]);
                                if (f != null) {
                                    GameData.mainRole.AddBlackFriend(f);
                                    GameData.mainRole.RemoveFriend(f.Id);
                                }
                            }
                            id = GameData.mainRole.BlackFriendList[0].Id;
                        }
                    }
                    // Closing the add panel rebuilds the left list; the role panel is hidden when
                    // the current tab's list is still empty. Edit mode is switched off at the end.
                    _friend_search = null;
                    CloseSecondUI();
                    if (_State_UI == StateUI.State_FriendUI) {
                        if (GameData.mainRole.FriendList == null || GameData.mainRole.FriendList.Count <= 0) {
                            RoleProInforUI.GetUIRole(false);
                        }
                    } else {
                        if(GameData.mainRole.BlackFriendList == null || GameData.mainRole.BlackFriendList.Count <= 0) {
                            RoleProInforUI.GetUIRole(false);
                        }
                    }
                    UI_Alert.ShowAlert("添加成功！", 1);
                    RoleProInforUI.OpenUI(id, new Vector3(180, 0, 0), false, gameObject);
                    isOperateLeftList_Del = false;
                } else if (act == 802) {
                    _lab_iBtn_Right.text = "编辑列表";
                    _leftListSelectObj.transform.Find("Spr-SelectBar").gameObject.SetActive(!isOperateLeftList_Del);
                    foreach (Transform child in _panel_Left_List_Grid.transform) {
                        child.Find("Spr-SelectPoint").gameObject.SetActive(isOperateLeftList_Del);
                    }
                    UpdataLeftBottomBtn(false);
                    for (int i = 0; _select_FriendIds != null && i < _select_FriendIds.Length; i++) {
                        if (_State_UI == StateUI.State_FriendUI) {
                            GameData.mainRole.RemoveFriend(_select_FriendIds[i]);
                        } else {
                            GameData.mainRole.RemoveBlackFriend(_select_FriendIds[i]);
                        }
                    }
                    isOperateLeftList_Del = false;
                    UpdateLeftList();
                    UpdateFriendOrBlackFriend();
                    if (_State_UI == StateUI.State_FriendUI) {
                        SetRoleProInforShowOrHide(GameData.mainRole.FriendList != null && GameData.mainRole.FriendList.Count > 0);
                    } else {
                        SetRoleProInforShowOrHide(GameData.mainRole.BlackFriendList != null && GameData.mainRole.BlackFriendList.Count > 0);
                    }
                } else if (act == 803) {
                    TinyJSON.JSONObject jsonObj = TinyJSON.JSON.Load(strData);
                    _friend_search = new Friend();
                    _friend_search.Id = (int) jsonObj[0];
                    _friend_search.Name = (string) jsonObj[1];
                    _friend_search.Lv = (int) jsonObj[2];
                    _friend_search.Sex = (int) jsonObj[3];
                    _friend_search.IsOnline = (int) jsonObj[4] == 1;
                    Transform trans = _tf_Search_One.transform;
                    trans.Find("Lab-Name").GetComponent<UILabel>().text = (string) jsonObj[1];
                    trans.Find("Lab-Lv").GetComponent<UILabel>().text = "Lv." + (int) jsonObj[2];
                    trans.Find("Lab-State").GetComponent<UILabel>().text = _friend_search.GetMapState();
                    _panel_AddFriend_List.SetActive(false);
                    _iBtn_SearchOne_Canel.SetActive(true);
                    _iBtn_SearchOne_Ok.SetActive(false);
                    _tf_Search_One.SetActive(true);
                    _panel_AddFriend_List_ScrollBar.alpha = 0;
                } else if (act == 806) {
                    TinyJSON.JSONObject jsonObj = TinyJSON.JSON.Load(strData);
                    _list_nearyFriends = new List<Friend>();
                    for (int i = 0; (jsonObj != null && i < jsonObj.Count); i++) {
                        Friend friend = new Friend();
                        friend.Id = (int) jsonObj[i][0];
                        friend.Name = (string) jsonObj[i][1];
                        friend.Lv = (int) jsonObj[i][2];
                        friend.Sex = (int) jsonObj[i][3];
                        friend.MapNum = (int) jsonObj[i][4];
                        friend.IsOnline = true;
                        _list_nearyFriends.Add(friend);
                    }
                    UpdateAddFriendUIList();
                } else if (act == 804) {
                    int number = GameData.mainRole.FlowerAmount - _giveFlowerCountArr[_giveFlowerNum - 1];
                    if (number >= 0) {
                        GameData.mainRole.FlowerAmount -= _giveFlowerCountArr[_giveFlowerNum - 1];
                    } else {
                        GameData.mainRole.FlowerAmount = 0;
                        GameData.mainRole.AddDiamond(-(-number), act, 1, "赠送鲜花", true);
                        _lab_DiamondTotal.text = GameData.mainRole.DiamondOfBind + string.Empty;
                    }
                    _lab_FlowerTotal.text = GameData.mainRole.FlowerAmount + string.Empty;
                    UI_Alert.ShowAlert("赠送鲜花给" + _selectFrind.Name + "成功！", 1);
                } else if (act == 851) {
                    TinyJSON.JSONObject jsonObj = TinyJSON.JSON.Load(strData);
                    if (jsonObj != null && jsonObj.Count > 0) {
                        TinyJSON.JSONObject photoInfo = jsonObj[0];
                        if (photoInfo != null && photoInfo.Count > 0) {
                            _selectFrind.BigPhoto_name = (string) photoInfo[0] + ".jpg";
                            _selectFrind.SmallPhoto_name = (string) photoInfo[0] + "s.jpg";
                            _selectFrind.PhotoNote = (string) photoInfo[1];
                            GameData.mainRole.IsAllowNotFriend = (int) photoInfo[2] == 0 ? false : true;
                        }
                    } else {
						_selectFrind.BigPhoto_name = string.Empty;
						_selectFrind.SmallPhoto_name = string.Empty;
                    }
                    ShowPhotoUI();
                }
            } else if (result == Sdk.NetSender.RESULT_FAIL) {
                UI_Alert.ShowAlert(strData, 1);
            }
        } catch (System.Exception e) {
            Sdk.Print.printException(e);
        }
    }
    /// <summary>
    /// Finds the role panel child lazily, as several methods here do, toggles it, and passes the
    /// same visibility to RoleProInforUI through GetUIRole.
    /// </summary>
    private void SetRoleProInforShowOrHide(bool isShow) {
        if (_roleProInfor == null) {
            Transform roleInfo = gameObject.transform.Find("Panel-RoleProInfor");
            if (null != roleInfo) {
                _roleProInfor = roleInfo.gameObject;
            }
        }
        if (_roleProInfor != null) {
            _roleProInfor.SetActive(isShow);
        }
        RoleProInforUI.GetUIRole(isShow);
    }
    /// <summary>
    /// Finds the left-list row whose linked Friend has this id and refreshes its state label,
    /// stopping at the first match. On the family tab it also stores the new online flag; on the
    /// other tabs it only re-reads GetMapState. It does nothing when no instance or grid exists.
    /// </summary>
    public static void SetFriendIsOnline(int id, bool isOnline) {
        if (null == _self || null == _self._panel_Left_List_Grid) { return; }
        for (int i = 0; i < _self._panel_Left_List_Grid.transform.childCount; i++) {
            Transform trans = _self._panel_Left_List_Grid.transform.GetChild(i);
            UILink ul = trans.GetComponent<UILink>();
            if (null != ul) {
                Friend friend = (Friend) ul.LinkObject;
                if (friend.Id == id) {
                    UILabel lab = trans.Find("Lab-State").GetComponent<UILabel>();
                    if (null != lab) {
                        if (_self._State_UI == StateUI.State_FamilyUI) {
                            friend.IsOnline = isOnline;
                            lab.text = friend.IsOnline ? "在线" : "离线";
                        } else {
                            lab.text = friend.GetMapState();
                        }
                    }
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Applies a tab. The photos tab hands over to TakePhotoUI and deactivates this panel without
    /// rebuilding anything. Every other tab rebuilds the left list, highlights its tab button and
    /// re-targets the right side. The friend and blacklist tabs also leave edit mode and show the
    /// bottom bar. Photo, flower, chat and the nearby-player bottom appear only on the friend tab,
    /// and the blacklist-add button appears only off it.
    /// </summary>
    private void UpdateUI(StateUI state) {
		if (state == StateUI.State_FriendUI) {
			_addFriend_lab_Title.text = "加好友";
		} else if (state == StateUI.State_FamilyUI) {
			_tf_LeftBottom.SetActive(false);
			_btn_Photo.SetActive(false);
			_btn_Flower.SetActive(false);
			_btn_Chat.SetActive(false);
        } else if (state == StateUI.State_PhotosUI) {
            TakePhotoUI.OpenUI(100, null, null);
            _self.gameObject.SetActive(false);
        } else if (state == StateUI.State_BlackFriendUI) {
			_iBtn_Right.transform.localPosition = new Vector3(-110, _iBtn_Right.transform.localPosition.y, _iBtn_Right.transform.localPosition.z);
			_addFriend_lab_Title.text = "加黑名单";
        }
        if (state != StateUI.State_PhotosUI) {
			UpdateLeftList();
			UIManager.TopBotton(_top_BtnArr, (int) state - 1);
			if (state != StateUI.State_FamilyUI) {
				_tf_LeftBottom.SetActive(true);
				isOperateLeftList_Del = false;
				_btn_Photo.SetActive(state == StateUI.State_FriendUI);
				_btn_Flower.SetActive(state == StateUI.State_FriendUI);
				_btn_Chat.SetActive(state == StateUI.State_FriendUI);
				_tf_Bottom.SetActive(state == StateUI.State_FriendUI);
				_imgBtn_AddBreakFriend_OK.SetActive(state != StateUI.State_FriendUI);
				_tf_Bottom.SetActive(state == StateUI.State_FriendUI);
				_lab_iBtn_Right.text = "编辑列表";
			}
			// When UpdateLeftList built rows, this is the first row, whose Friend becomes the role
			// panel's target.
			if (null != _leftListSelectObj){
				UILink ul = _leftListSelectObj.GetComponent<UILink>();
				_selectFrind = (Friend) ul.LinkObject;
				RoleProInforUI.OpenUI(_selectFrind.Id, new Vector3(180, 0, 0), false, gameObject);
			}
			// On every tab change except photos, the role info background is shown and the photo
			// panel hidden.
			_spr_Bg_RoleInfo.SetActive(true);
			_tf_Photo.SetActive(false);
        }
    }
    /// <summary>
    /// Replaces the role info with the photo panel for _selectFrind. With a small photo name it
    /// starts a download from the thumb/ folder through TakePhotoUI.DownLoadPic, keyed by the
    /// player id; SetPhotoUITexture is the entry that assigns a texture to this panel. Without a
    /// name it shows the no-photo sprite. The note label always gets the default text here.
    /// </summary>
    private void ShowPhotoUI() {
        if (_roleProInfor == null) {
            Transform roleInfo = gameObject.transform.Find("Panel-RoleProInfor");
            if (null != roleInfo) {
                _roleProInfor = roleInfo.gameObject;
            }
        }
        _tf_Photo.SetActive(true);
        _lab_PhotoInfo.text = "这家伙很懒什么都没留下～～";
        _spr_Bg_RoleInfo.SetActive(false);
        _roleProInfor.SetActive(false);
        if (!string.IsNullOrEmpty(_selectFrind.SmallPhoto_name)) {
            _tex_Photo.gameObject.SetActive(true);
            _spr_NoPhoto.SetActive(false);
            TakePhotoUI.DownLoadPic("thumb/", _selectFrind.SmallPhoto_name, _selectFrind.Id);
        } else {
            _spr_NoPhoto.SetActive(true);
            _tex_Photo.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Assigns the texture only while the instance exists and is active, and clears _isNoHaveClick
    /// so clicks are accepted again.
    /// </summary>
    public static void SetPhotoUITexture(Texture texture) {
        if (_self && _self.gameObject.activeSelf) {
            _self._tex_Photo.mainTexture = texture;
            _self._isNoHaveClick = false;
        }
    }
    /// <summary>
    /// Callback for the confirmation dialogs; it reaches the panel through the static _self. The
    /// delete codes join the checked ids with commas and send 802, passing the code itself as the
    /// list type. Cancel re-shows the role panel hidden before the dialog, and the flower code
    /// sends 804 for the last chosen tier. Other codes, such as the flower dialog's -1, only log.
    /// </summary>
    private class MyGameListener : GameListener {
        public MyGameListener(int act, string strData, object objEx) : base(act, strData, objEx) { }
        public override void callBack(int act, string strData, object objEx) {
            Sdk.Print.printString("社交:子类GameListener callBack act=" + act + ",strData=" + strData + ",objEx" + objEx);
            if (act == SocialContactUI._ACT_Del_Friend || act == SocialContactUI._ACT_Del_BlackFriend) {
                string ids = string.Empty;
                for (int i = 0; i < _self._select_FriendIds.Length; i++) {
                    ids += _self._select_FriendIds[i];
                    if (i < _self._select_FriendIds.Length - 1) {
                        ids += ",";
                    }
                }
                if (act == SocialContactUI._ACT_Del_Friend) {
                    _self.SendDeleteFrOrBl(ids, SocialContactUI._ACT_Del_Friend);
                } else {
                    _self.SendDeleteFrOrBl(ids, SocialContactUI._ACT_Del_BlackFriend);
                }
            } else if (act == SocialContactUI._ACT_Cancel) {
				RoleProInforUI.GetUIRole(true);
            } else if (act == _ACT_Flower && null != _self) {
                _self.SendGiveFlower(_self._selectFrind.Id, (byte)_self._giveFlowerNum);
            }
        }
    }
}
