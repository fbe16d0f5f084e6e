/*
 * Drives the family panel: the member list with paging, position changes, batch kicking, leaving
 * and impeaching the leader, plus editing the family's notes and its QQ and Weixin contacts.
 * Clicks arrive through OnMyClick, and risky actions open confirm dialogs whose MyGameListener
 * callbacks send the matching request. Successful replies in callBack then change both the UI rows
 * and GameData.mainRole.Family. Server pushes handled by FamilyUIPushListener always update the
 * family data, and update the open panel through the static self only when it exists. After any
 * change to positions or membership, the rows are sorted again by GetSortValue, placed seven to a
 * page, and shown or hidden by page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TinyJSON;
using Sdk;

public class FamilyUI : FamilyState, NetListener,NetListenerEx, TouchListener
{
    private const string TAG = "FamilyUI：";
    /// <summary>
    /// Button action codes for the confirm dialogs. Each is passed into a MyGameListener and
    /// matched again in its callBack to decide which request to send. The cancel codes lead to no
    /// action.
    /// </summary>
    private const byte _ACT_PositionAdjust_Sure = 1;
    private const byte _ACT_PositionAdjuct_Cancel = 2;
    private const byte _ACT_KickMember_Sure = 3;
    private const byte _ACT_KickMember_Cancel = 4;
    private const byte _ACT_ExitFamily_Sure = 5;
    private const byte _ACT_ExitFamily_Cancel = 6;
    private const byte _ACT_Accuse_Sure = 7;
    private const byte _ACT_Accuse_Cancel = 8;
    private const byte _ACT_ByKick_Sure = 9;

    /// <summary>
    /// The single live panel. Awake sets it and DestroyUI clears it. The static OpenUI, the dialog
    /// listeners and the push listener all reach the panel through this field, and the push
    /// listener only touches panel widgets when it is non-null.
    /// </summary>
    private static FamilyUI self;

    private GameObject _btnClose;//关闭UI
    private GameObject[] _topBtnObj;//上方切换按钮的

    /// <summary>
    /// One rendered member row: the member data, the row's cloned GameObject and the row's position
    /// popup and kick toggle. Because this is a struct, code that changes a field of a list element
    /// copies it out, edits the copy and writes the copy back.
    /// </summary>
    private struct _Homeboy
    {
        public Family.Homeboy homeboy;//数据相关
        public UIPopupList popupList_position;
        public UIToggle toggle_kick;
        public GameObject _obj_family;
    }
    /// <summary>
    /// The rows in display order, sorted by sortHomeboy. Index i sits on page i / 7 + 1, in slot i
    /// % 7.
    /// </summary>
    private List<_Homeboy> _AllHomeboy = new List<_Homeboy>();
    /// <summary>
    /// The row whose position popup was clicked last, or -1. It is set by the "Popup List" click
    /// and read by OnSelectPositionChange, by the send methods and by AdjusetPosition. Index 0 is
    /// never accepted as a target, because every check requires _index &gt; 0.
    /// </summary>
    private int _index = -1;
    private int factionRanking;
    private GameObject _obj_allFamily_parent;//（左边的界面）族员区域控制左右按钮
    /// <summary>
    /// The current page and the total page count. Both are 1-based bytes and are shown in
    /// _label_PageNum as "页 cur/total".
    /// </summary>
    private byte _curPage = 1;
    private byte _totalPage = 1;
    private byte _pageNumber = 7;//单页显示数量，最大关系需求来配置：7
    /// <summary>
    /// Manage mode. While it is on, the kick toggles of the rows eligible for kicking are visible.
    /// ManagerHomeBoy flips it, and VisibleObj turns it off again.
    /// </summary>
    private bool _isManager;
    private bool _firstClick;
    /// <summary>
    /// The position picked in the popup for the row at _index: 0 member, 1 deputy, 2 leader; -1
    /// means none. On confirm, the value 2 routes to the leader-transfer request and any other
    /// value routes to the adjust request.
    /// </summary>
    private int _id_position = -1;

    private UILabel _label_PageNum;
    private UILabel _label_familyLv;
    private UILabel _label_familyName;
    private UILabel _label_familyRanking;
    private UILabel _label_MasterName;
    private UILabel _label_people;
    private UILabel _label_weixin;
    private UILabel _label_qq;
    private UILabel _label_familyMoney;
    private UILabel _label_inNote;
    private UILabel _label_outNote;
    private UILabel _label_expValue;
    private UISprite _sprite_expBar;

    private GameObject _Btn_kick;
    private GameObject _Btn_manager;
    private GameObject _obj_right;
    private GameObject _Btn_inNote;
    private GameObject _Btn_outNote;
    private GameObject _sprite_qq;
    private GameObject _sprite_weixin;
    private GameObject _sprite_inNote;
    private GameObject _sprite_outNote;

    private UIInput _input_inNote;
    private UIInput _input_outNote;
    private UIInput _input_QQ;
    private UIInput _input_Weixin;

    /// <summary>
    /// 0 is the inner note, 1 the outer note, 2 Weixin and 3 QQ. It is set when an input is clicked
    /// and read by isNull and by the update reply. It is also written as the field type byte in
    /// sendUpdateFactionInfo.
    /// </summary>
    private byte _InputType;//选择哪个输入框

    /// <summary>
    /// Title labels next to the QQ and Weixin values. Clicking one shows the full stored value in
    /// an alert, because the labels shorten values longer than 8 characters.
    /// </summary>
    private GameObject obj_qq_alert;
    private GameObject obj_weixin_alert;


    /// <summary>
    /// Opens the panel in the family tab. If a panel already exists, it is shown again with the
    /// first top button selected. If not, the prefab is created only when the role has a family;
    /// otherwise the apply UI is opened and returned instead.
    /// </summary>
    public static new UI OpenUI(int id, UI preUI = null, object objEx = null)
    {

        // The state is written before any other step, so that the push listener and the tab checks
        // in OnMyClick treat the family tab as the active one.
        _familyState = STATE_FamilyUI._STATE_family;
        if (self != null)
        {
            self.ShowUI();
            UIManager.TopBotton(self._topBtnObj, 0);
            Globals.HideMainCamera();
        }
        else
        {
            // Creating the prefab runs Awake, which sets self. The UISet calls that follow depend
            // on self already being set.
            if (GameData.mainRole.IsHaveFamily())
            {
                GameObject go = UIManager.MakeUI("UI/Prefabs/Panel-FamilyUI", GameRoot.root_AllUI);
                go.name = "Panel-FamilyUI";
                Globals.HideMainCamera();
                UIManager.UISet(id, self, preUI);
            }
            else
            {
                return FamilyApplyUI.OpenUI(1501, preUI, null);
            }


        }
        UIManager.UISet(id, self, preUI);
        return self;
    }

    /// <summary>
    /// Leaves manage mode and builds the member rows. Awake calls it last, after the right-hand
    /// widgets it needs have been looked up.
    /// </summary>
    void Init()
    {
        self._isManager = false;
        self._firstClick = true;
        InitFamily();
    }

    public static FamilyUI GetInstance()
    {
        return self;
    }
    /// <summary>
    /// Looks up every widget and fills the right-hand info panel from GameData.mainRole.Family. For
    /// non-managers it switches to read-only mode, then builds the rows through Init. The ranking
    /// request is sent early, and its reply writes into _label_familyRanking.
    /// </summary>
    void Awake()
    {
        self = this;
        TouchCenter.registerListener(this);


        _btnClose = Tools.findObjInChild(gameObject, "Btn-close");


        GameObject obj_topParent = Tools.findObjInChild(gameObject, "Panel-Top");
        GameObject btn_family = Tools.findObjInChild(obj_topParent, "Btn-family");
        // The order here sets the indexes that OnMyClick compares against: 0 is the family tab, 1
        // the notepad and 2 the family list.
        _topBtnObj = Tools.addToObjArr(_topBtnObj, btn_family);
        GameObject btn_notes = Tools.findObjInChild(obj_topParent, "Btn-notes");
        _topBtnObj = Tools.addToObjArr(_topBtnObj, btn_notes);
        GameObject btn_familyList = Tools.findObjInChild(obj_topParent, "Btn-familylist");
        _topBtnObj = Tools.addToObjArr(_topBtnObj, btn_familyList);

        GameObject obj_middle = Tools.findObjInChild(gameObject, "Panel-family");

        _obj_allFamily_parent = Tools.findObjInChild(obj_middle, "Panel-Left");



        _label_PageNum = Tools.findObjInChild(Tools.findObjInChild(_obj_allFamily_parent, "Panel-pageInfo"), "Lab-pageNum").GetComponent<UILabel>();
        _Btn_kick = Tools.findObjInChild(_obj_allFamily_parent, "ImgBtn-kick");
        _Btn_manager = Tools.findObjInChild(_obj_allFamily_parent, "ImgBtn-manager");

        sendFamilyRanking();

        _obj_right = Tools.findObjInChild(obj_middle, "Panel-Right");

        if (GameData.mainRole.IsHaveFamily())
        {
            _label_familyLv = Tools.findObjInChild(_obj_right, "Lab-familyLv").GetComponent<UILabel>();
            _label_familyLv.text = "Lv." + GameData.mainRole.Family.LV;

            _label_familyName = Tools.findObjInChild(_obj_right, "Lab-familyName").GetComponent<UILabel>();
            _label_familyName.text = GameData.mainRole.Family.Name;

            _label_familyRanking = Tools.findObjInChild(_obj_right, "Lab-familyRanking").GetComponent<UILabel>();
            // A fixed placeholder. The ACT_getFamilyRanking_1764 reply overwrites it with the
            // parsed ranking.
            _label_familyRanking.text = "5";

            _label_MasterName = Tools.findObjInChild(_obj_right, "Lab-name").GetComponent<UILabel>();
            _label_MasterName.text = GameData.mainRole.Family.Name_Master;

            _label_people = Tools.findObjInChild(_obj_right, "Lab-people").GetComponent<UILabel>();
            _label_people.text = GameData.mainRole.Family.Cur_Homeboy + "/" + GameData.mainRole.Family.Max_Homeboy;


            _sprite_qq = Tools.findObjInChild(_obj_right, "spr-icon02");
            _sprite_weixin = Tools.findObjInChild(_obj_right, "spr-icon01");
            _sprite_inNote = Tools.findObjInChild(_obj_right, "spr-icon03");
            _sprite_outNote = Tools.findObjInChild(_obj_right, "spr-icon04");

            _label_weixin = Tools.findObjInChild(_obj_right, "Lab-weixin").GetComponent<UILabel>();
            _label_weixin.text = GameData.mainRole.Family.Weixin;

            _label_qq = Tools.findObjInChild(_obj_right, "Lab-qq").GetComponent<UILabel>();
            _label_qq.text = GameData.mainRole.Family.QQ;

            _label_familyMoney = Tools.findObjInChild(_obj_right, "Lab-money").GetComponent<UILabel>();
            _label_familyMoney.text = GameData.mainRole.Family.Capital + string.Empty;

            _label_inNote = Tools.findObjInChild(_obj_right, "Lab-inNote").GetComponent<UILabel>();
            _label_inNote.text = GameData.mainRole.Family.InNote;


            _label_outNote = Tools.findObjInChild(_obj_right, "Lab-outNote").GetComponent<UILabel>();
            _label_outNote.text = GameData.mainRole.Family.OutNote;

            _input_inNote = Tools.findObjInChild(_obj_right, "InNote_Input").GetComponent<UIInput>();
            _input_inNote.value = GameData.mainRole.Family.InNote;

            _input_outNote = Tools.findObjInChild(_obj_right, "OutNote_Input").GetComponent<UIInput>();
            _input_outNote.value = GameData.mainRole.Family.OutNote;

            _input_QQ = Tools.findObjInChild(_obj_right, "QQ_Input").GetComponent<UIInput>();

            // The input shows at most 8 characters followed by "…". For example, "123456789" is
            // shown as "12345678…". Clicking the input puts the full value back before editing
            // starts.
            if (!string.IsNullOrEmpty(GameData.mainRole.Family.QQ))
            {
                if (GameData.mainRole.Family.QQ.Length > 8)
                {
                    _input_QQ.value = GameData.mainRole.Family.QQ.Substring(0, 8) + "…";
                }
                else
                {
                    _input_QQ.value = GameData.mainRole.Family.QQ;
                }
            }
            else {
                _input_QQ.value = string.Empty;
            }



            _input_Weixin = Tools.findObjInChild(_obj_right, "Weixin_Input").GetComponent<UIInput>();
      

            // transform.Find only searches direct children of _obj_right, unlike the
            // recursive-looking Tools.findObjInChild used elsewhere.
            obj_qq_alert = _obj_right.transform.Find("Lab-qq-title").gameObject;
            obj_weixin_alert = _obj_right.transform.Find("Lab-weixin-title").gameObject;

            if (!string.IsNullOrEmpty(GameData.mainRole.Family.Weixin))
            {
                if (GameData.mainRole.Family.Weixin.Length > 8)
                {
                    _input_Weixin.value = GameData.mainRole.Family.Weixin.Substring(0, 8) + "…";
                }
                else
                {
                    _input_Weixin.value = GameData.mainRole.Family.Weixin;
                }
            }
            else {
                _input_Weixin.value = string.Empty;
            }



            // Positions 0 and below (member) get read-only labels instead of inputs. Members also
            // see the impeach panel once the days computed below reach 3.
            if (GameData.mainRole.PositionFamily <= 0)
            {
                VisibleObj(false);
                // Milliseconds are divided down to whole days. For example, 259,200,000 ms gives
                // 72 hours, which gives 3 days and shows the panel. 71 hours gives 2 days, which
                // does not.
                int day = (int)((GameData.GetServerTime() - GameData.mainRole.Family.Last_loginTime) / 1000 / 60 / 60) / 24;
                if (day >= 3)
                {
                    Tools.findObjInChild(_obj_allFamily_parent, "Panel-accuse").SetActive(true);
                }
            }
            GameObject obj_exp = Tools.findObjInChild(_obj_right, "Panel-exp");
            _label_expValue = Tools.findObjInChild(obj_exp, "ExpValue").GetComponent<UILabel>();
            _sprite_expBar = Tools.findObjInChild(obj_exp, "ExpBar").GetComponent<UISprite>();

            UpdateFamilyExpBar();

        }

        Init();
    }
    /// <summary>
    /// 注意只有家族当前等级的时候才会刷新
    /// </summary>
    void UpdateFamilyExpBar()
    {
        // A required exp of 0 or less for the current level is treated as the top level, shown
        // with the full-level text and a full bar.
        if (Family.GetFamilyExp(GameData.mainRole.Family.LV) <= 0)
        {
            _label_expValue.text = "已满级";
            _sprite_expBar.fillAmount = 1;
        }
        else
        {
            float bar = Family.GetFamilyExp(GameData.mainRole.Family.LV) > 0 ? (float)GameData.mainRole.Family.Exp / (float)Family.GetFamilyExp(GameData.mainRole.Family.LV) : 0;
            // Any positive exp is drawn as at least 3% of the bar so that it stays visible. For
            // example, 10 of 1000 gives 0.01, which is raised to 0.03. An exp of 0 stays at 0.
            if (GameData.mainRole.Family.Exp > 0 && bar < 0.03f)
            {
                bar = 0.03f;
            }
            _sprite_expBar.fillAmount = bar;
            _label_expValue.text = GameData.mainRole.Family.Exp + "/" + Family.GetFamilyExp(GameData.mainRole.Family.LV);
        }
    }
    /// <summary>
    /// Handles a value change in a row's position popup. It works out the target position from the
    /// row's current position and the chosen text, stores it in _id_position, and opens a confirm
    /// dialog. Picking the row's own current position, or any pick on a leader row, does nothing.
    /// </summary>
    public void OnSelectPositionChange()
    {

        // _index comes from the "Popup List" click in OnMyClick, which has to happen before this
        // change event. At -1, out of range or at 0, the change is ignored.
        if (_index > 0 && _index < _AllHomeboy.Count)
        {
            if (_AllHomeboy[_index].homeboy.id_FamilyPosition == 0)//族员
            {
                if (_AllHomeboy[_index].popupList_position.value == "副族长")
                {
                    // When the deputy slots are full, an alert that includes Max_deputyMaster is
                    // shown and _id_position is left unchanged.
                    if (isFillDeputyMaster())
                    {
                        UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(243), GameData.mainRole.Family.Max_deputyMaster), 1);
                    }
                    else
                    {
                        // Position 1 is confirmed through the adjust request, while position 2
                        // goes through the leader-transfer request, which MyGameListener chooses
                        // on confirm.
                        _id_position = 1;
                        UI_Alert.ShowOperate("设立副族长", "将[ffff00]" + _AllHomeboy[_index].homeboy.name + "[-]提升为副族长?", new MyGameListener(_ACT_PositionAdjust_Sure, "确定"), new MyGameListener(_ACT_PositionAdjuct_Cancel, "放弃"));
                    }
                }
                else if (_AllHomeboy[_index].popupList_position.value == "族长")
                {
                    _id_position = 2;
                    UI_Alert.ShowOperate("族长禅让", "将族长之位禅让与[ffff00]" + _AllHomeboy[_index].homeboy.name + "[-]?", new MyGameListener(_ACT_PositionAdjust_Sure, "确定"), new MyGameListener(_ACT_PositionAdjuct_Cancel, "放弃"));
                }
            }
            else if (_AllHomeboy[_index].homeboy.id_FamilyPosition == 1)//副族长
            {
                if (_AllHomeboy[_index].popupList_position.value == "族员")
                {
                    _id_position = 0;
                    UI_Alert.ShowOperate("改变职位", "将[ffff00]" + _AllHomeboy[_index].homeboy.name + "[-]变为族员", new MyGameListener(_ACT_PositionAdjust_Sure, "确定"), new MyGameListener(_ACT_PositionAdjuct_Cancel, "放弃"));
                }
                else if (_AllHomeboy[_index].popupList_position.value == "族长")
                {
                    _id_position = 2;
                    UI_Alert.ShowOperate("族长禅让", "将族长之位禅让与[ffff00]" + _AllHomeboy[_index].homeboy.name + "[-]?", new MyGameListener(_ACT_PositionAdjust_Sure, "确定"), new MyGameListener(_ACT_PositionAdjuct_Cancel, "放弃"));
                }
            }

        }
    }

    /// <summary>
    /// Runs when an input finishes. It passes the current text of the input chosen by _InputType to
    /// isNull, which validates it and possibly sends it. Values of _InputType outside 0 to 3 do
    /// nothing.
    /// </summary>
    public void OnInputComplete()
    {
        if (_InputType == 1)
        {
            isNull(_input_outNote.value);
        }
        else if (_InputType == 0)
        {
            isNull(_input_inNote.value);
        }
        else if (_InputType == 2)
        {
            isNull(_input_Weixin.value);
        }
        else if (_InputType == 3)
        {
            isNull(_input_QQ.value);
        }

    }

    /// <summary>
    /// Checks an edited field and sends it only when it is valid and different from the stored
    /// value. It returns early, with an alert, when both the stored value and the new value are
    /// empty. Invalid input is cut down or put back to the stored value instead of being sent.
    /// </summary>
    private void isNull(string content)
    {
        if (_InputType == 0)
        {
            // Tools.isNull is applied to both the stored value and the new one. Clearing a field
            // that already has a value is therefore allowed and is sent as an empty string.
            if (Tools.isNull(GameData.mainRole.Family.InNote) && Tools.isNull(content))
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(244), 1);
                return;
            }


            char[] c = content.ToCharArray();
            // Notes longer than 90 characters are cut to 90 with an alert, and nothing is sent
            // this time. Finishing the input again with the shortened text then sends it.
            if (c.Length > 90)
            {
                _input_inNote.value = content.Substring(0, 90);
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(245), 1);
            }
            else
            {
                // No request is sent when the text equals the stored note, so finishing without a
                // change costs no network call.
                if (!_input_inNote.value.Equals(GameData.mainRole.Family.InNote))
                {
                    sendUpdateFactionInfo(_input_inNote.value);
                }
            }
        }
        else if (_InputType == 1)
        {
            if (Tools.isNull(GameData.mainRole.Family.OutNote) && Tools.isNull(content))
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(244), 1);
                return;
            }
            char[] c = content.ToCharArray();
            if (c.Length > 90)
            {
                _input_outNote.value = content.Substring(0, 90);
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(245), 1);
            }
            else
            {
                if (!_input_outNote.value.Equals(GameData.mainRole.Family.OutNote))
                {
                    sendUpdateFactionInfo(_input_outNote.value);
                }
            }

        }
        else if (_InputType == 2)
        {

            if (Tools.isNull(GameData.mainRole.Family.Weixin) && Tools.isNull(content))
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(244), 1);
                return;
            }

            char[] c = content.ToCharArray();
            // Weixin accepts up to 20 characters. Longer input is thrown away and the full stored
            // value is put back without shortening, and nothing is sent.
            if (c.Length > 20)
            {
               
                if (Tools.isNull(GameData.mainRole.Family.Weixin))
                {
                    _input_Weixin.value = string.Empty;
                }
                else
                {
                    _input_Weixin.value = GameData.mainRole.Family.Weixin;
                }
              
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(246), 1);
            }
            else
            {
                // Only ASCII digits (48 to 57), uppercase letters (65 to 90) and lowercase letters
                // (97 to 122) pass. "abc_1" fails at '_' (95), and an empty string passes with
                // nothing to check.
                bool flag = true;
                for (int i = 0; i < c.Length; i++)
                {
                    char ch = c[i];

                    int x = (int)ch;
                    if (x >= 48 && x <= 57)
                    {
                        continue;
                    }
                    else if (x >= 65 && x <= 90)
                    {
                        continue;
                    }
                    else if (x >= 97 && x <= 122)
                    {
                        continue;
                    }
                    else
                    {
                        flag = false;
                        break;
                    }

                }

                if (flag)//匹配
                {
                    // This compares against the stored Weixin, which may still be null when none
                    // has been set.
                    if (!string.Equals(GameData.mainRole.Family.Weixin, _input_Weixin.value))
                    {
                        sendUpdateFactionInfo(_input_Weixin.value);
                    }
                }
                else
                {
                    // On a character check failure, the input is reset to a shortened stored
                    // value. This one is cut to 8 characters with no "…" added.
                    if (Tools.isNull(GameData.mainRole.Family.Weixin))
                    {
                        _input_Weixin.value = string.Empty;
                    }
                    else if (!string.IsNullOrEmpty(GameData.mainRole.Family.Weixin) && GameData.mainRole.Family.Weixin.Length > 8)
                    {
                        _input_Weixin.value = GameData.mainRole.Family.Weixin.Substring(0, 8);
                    }
                    else
                    {
                        _input_Weixin.value = GameData.mainRole.Family.Weixin;
                    }
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(247), 1);
                }

            }
        }
        else if (_InputType == 3)
        {

            if (Tools.isNull(GameData.mainRole.Family.QQ) && Tools.isNull(content))
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(244), 1);
                return;
            }


            char[] c = content.ToCharArray();
            // QQ accepts up to 11 characters, and the check below allows only digits (48 to 57).
            // For example, "12345678901" passes, while "1234a" fails at 'a'.
            if (c.Length > 11)
            {
             
                if (Tools.isNull(GameData.mainRole.Family.QQ))
                {
                    _input_QQ.value = string.Empty;
                }
                else if (!string.IsNullOrEmpty(GameData.mainRole.Family.QQ) && GameData.mainRole.Family.QQ.Length > 8)
                {
                    _input_QQ.value = GameData.mainRole.Family.QQ.Substring(0, 8) + "…";
                }
                else
                {
                    _input_QQ.value = string.Empty;
                }
               
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(246), 1);
            }
            else
            {
                bool flag = true;
                for (int i = 0; i < c.Length; i++)
                {
                    char ch = c[i];

                    int x = (int)ch;
                    if (x >= 48 && x <= 57)
                    {
                        continue;
                    }
                    else
                    {
                        flag = false;
                        break;
                    }

                }

                if (flag)//匹配
                {
                    if (!string.Equals(GameData.mainRole.Family.QQ, _input_QQ.value))
                    {
                        sendUpdateFactionInfo(_input_QQ.value);
                    }
                }
                else
                {
                    // On a failed digit check, a stored QQ longer than 8 is shown shortened with
                    // "…"; any other stored value leaves the input empty.
                    if (Tools.isNull(GameData.mainRole.Family.QQ))
                    {
                        _input_QQ.value = string.Empty;
                    }
                    else if (!string.IsNullOrEmpty(GameData.mainRole.Family.QQ) && GameData.mainRole.Family.QQ.Length > 8)
                    {
                        _input_QQ.value = GameData.mainRole.Family.QQ.Substring(0, 8) + "…";
                    }
                    else
                    {
                        _input_QQ.value = string.Empty;
                    }
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(248), 1);
                    return;
                }

            }
        }
    }

    /// <summary>
    /// Presses are not handled here; returning false leaves them to other listeners.
    /// </summary>
    public bool OnMyPress(GameObject gameObject)
    {
        return false;
    }
    /// <summary>
    /// Routes every click on the panel by comparing the sender with stored widgets or by its name
    /// prefix. It returns true when the click was handled, and false for unknown senders and while
    /// a network reply is pending.
    /// </summary>
    public bool OnMyClick(GameObject sender)
    {
        // While httpSender is waiting for a result, all clicks are refused. This keeps a second
        // request from being started before the first reply has updated the state.
        if (GameData.httpSender.NetNeedWaitResult())
        {
             
            return false;
        }

        Print.printString("家族界面上点击的名称=" + sender.name);
        // DestroyUI also closes the notepad and list panels, so the close button removes all
        // three.
        if (sender == _btnClose)
        {
            DestroyUI();
            return true;
        }
        else if (sender == _topBtnObj[0])//大家族
        {
            return true;
        }
        else if (sender == _topBtnObj[1])//家族记事
        {
            // A tab switch hides this panel rather than destroying it, and clears _index. OpenUI
            // shows it again later.
            if (_familyState != STATE_FamilyUI._STATE_notepad && _topBtnObj != null)
            {
                UIManager.TopBotton(_topBtnObj, 1);
                FamilyNoteUI.OpenUI(1501);
                _index = -1;
                HideUI();
            }
            return true;
        }
        else if (sender == _topBtnObj[2])//家族名录
        {
            if (_familyState != STATE_FamilyUI._STATE_familylist && _topBtnObj != null)
            {
                UIManager.TopBotton(_topBtnObj, 2);
                FamilyListUI.OpenUI(1501);
                _index = -1;
                HideUI();
            }
            return true;
        }
        else if (sender.name.StartsWith("Btn-add"))
        {
            // SetActive_obj_forPage is called with the new page and the old page before _curPage
            // is changed, because it needs both values to hide the old rows. At either end, an
            // alert is shown instead.
            if (_curPage < _totalPage)
            {
                SetActive_obj_forPage((byte)(_curPage + 1), _curPage);
                _curPage++;
                _index = -1;
                _label_PageNum.text = "页 " + _curPage + "/" + _totalPage;
            }
            else
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(249), 1);
            }
            return true;
        }
        else if (sender.name.StartsWith("Btn-reduce"))
        {
            if (_curPage > 1)
            {
                SetActive_obj_forPage((byte)(_curPage - 1), _curPage);
                _curPage--;
                _index = -1;
                _label_PageNum.text = "页 " + _curPage + "/" + _totalPage;
            }
            else
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(250), 1);
            }
            return true;
        }
        else if (sender.name.StartsWith("Lab-kick"))
        {


            // The impeach prompt names the first row of the sorted list. Its confirm sends the
            // impeach request.
            UI_Alert.ShowOperate("弹劾", "弹劾族长“" + _AllHomeboy[0].homeboy.name + "”|需花费100钻石|是否确定？", new MyGameListener(_ACT_Accuse_Sure, "确定"), new MyGameListener(_ACT_Accuse_Cancel, "取消"));
            return true;
        }
        else if (sender == _input_inNote.gameObject)
        {
            // Clicking a field records which field is being edited, and puts the full stored text
            // back into the input, replacing any shortened display.
            _InputType = 0;
            if (!Tools.isNull(GameData.mainRole.Family.InNote))
            {
                _input_inNote.value = GameData.mainRole.Family.InNote;
            }
            return true;
        }
        else if (sender == _input_outNote.gameObject)
        {
            _InputType = 1;
            if (!Tools.isNull(GameData.mainRole.Family.OutNote))
            {
                _input_outNote.value = GameData.mainRole.Family.OutNote;
            }
            return true;
        }
        else if (sender == _input_QQ.gameObject)
        {
            // QQ is restored only when a value is stored. Weixin below is restored
            // unconditionally, even when the stored value is empty.
            _InputType = 3;

            if (!string.IsNullOrEmpty(GameData.mainRole.Family.QQ))
            {
                _input_QQ.value = GameData.mainRole.Family.QQ;
            }


            return true;
        }
        else if (sender == _input_Weixin.gameObject)
        {
            _InputType = 2;
            _input_Weixin.value = GameData.mainRole.Family.Weixin;
            return true;
        }
        else if (sender == obj_qq_alert)
        {
            // The full stored value is shown in an alert. Nothing happens when the value is empty.
            if (!string.IsNullOrEmpty(GameData.mainRole.Family.QQ))
            {
                UI_Alert.ShowAlert(GameData.mainRole.Family.QQ, 1);
            }

            return true;
        }
        else if (sender == obj_weixin_alert)
        {
            if (!string.IsNullOrEmpty(GameData.mainRole.Family.Weixin))
            {
                UI_Alert.ShowAlert(GameData.mainRole.Family.Weixin, 1);
            }

            return true;
        }
        else if (sender.name.StartsWith("Toggle"))
        {
            // The kick button is shown only while at least one checked toggle is active. Toggles
            // of hidden rows or from an earlier manage session are ignored.
            bool flag = false;
            for (int i = 0; i < _AllHomeboy.Count; i++)
            {
                if (_AllHomeboy[i].toggle_kick.value)
                {
                    if (_AllHomeboy[i].toggle_kick.gameObject.activeSelf)
                    {
                        flag = true;
                        break;
                    }
                }
            }
            _Btn_kick.SetActive(flag);
            return true;
        }
        else if (sender == _Btn_kick)
        {
            UI_Alert.ShowOperate("批量踢除", "确认踢出选中家族成员？", new MyGameListener(_ACT_KickMember_Sure, "确定"), new MyGameListener(_ACT_KickMember_Cancel, "取消"));
            return true;
        }
        else if (sender.name.StartsWith("Btn-exitFamily"))
        {   //退出家族族长需要族长禅让
            // The exit prompt has three wordings. They are chosen only when the role is leader
            // (position 2) and the family's homeboys array has exactly one entry; every other case
            // gets the plain prompt.
            if (GameData.mainRole.PositionFamily == 2 && GameData.mainRole.Family.homeboys.Length == 1)
            {
                if (isHaveDeputyMaster())
                {
                    UI_Alert.ShowOperate("退出家族", "是否确认退出家族？|（退出后族长会自动禅让给总贡献最高的副族长）", new MyGameListener(_ACT_ExitFamily_Sure, "确定"), new MyGameListener(_ACT_ExitFamily_Cancel, "放弃"));
                }
                else if (_AllHomeboy.Count > 1)
                {
                    UI_Alert.ShowOperate("退出家族", "是否确认退出家族？|（退出后族长会自动禅让给总贡献最高的族员）", new MyGameListener(_ACT_ExitFamily_Sure, "确定"), new MyGameListener(_ACT_ExitFamily_Cancel, "放弃"));
                }
                else
                {
                    UI_Alert.ShowOperate("退出家族", "是否确认退出家族？", new MyGameListener(_ACT_ExitFamily_Sure, "确定"), new MyGameListener(_ACT_ExitFamily_Cancel, "放弃"));
                }
            }
            else
            {
                UI_Alert.ShowOperate("退出家族", "是否确认退出家族？", new MyGameListener(_ACT_ExitFamily_Sure, "确定"), new MyGameListener(_ACT_ExitFamily_Cancel, "放弃"));
            }
            return true;
        }
        else if (sender.name.StartsWith("ImgBtn-manager"))//家族管理
        {
            ManagerHomeBoy();
            return true;
        }
        else if (sender.name.StartsWith("Popup List"))
        {
            // Records which row's popup was opened, so that the change handler that follows knows
            // its target row.
            for (int i = 0; _AllHomeboy != null && i < _AllHomeboy.Count; i++)
            {
                if (sender == _AllHomeboy[i].popupList_position.gameObject)
                {
                    _index = i;
                    break;
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Switches manage mode on and off and shows or hides the kick toggles. Before switching, it
    /// refuses with an alert when there is no one to manage: one row or fewer, or a deputy with two
    /// rows or fewer.
    /// </summary>
    private void ManagerHomeBoy()
    {
        // For example, a deputy in a family of two sees only itself and the leader, neither of
        // whom it can kick, so the mode is refused.
        if (_AllHomeboy.Count <= 1 || (GameData.mainRole.PositionFamily == 1 && _AllHomeboy.Count <= 2))
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(251), 1);
            return;
        }
        // The kick button is always hidden on a switch, because every toggle is either cleared or
        // left unchanged on a row that cannot be kicked.
        _isManager = !_isManager;
        _Btn_kick.gameObject.SetActive(false);
        for (int i = 0; i < _AllHomeboy.Count; i++)
        {
            if (_AllHomeboy[i].homeboy.id == GameData.mainRole.Id)//自己只要勾选了就会自动消除
            {
                continue;
            }
            // When manage mode is turned on, the leader row is skipped so its toggle stays hidden.
            // When it is turned off, the leader row is cleared and hidden like every other row.
            // The viewer's own row is never touched.
            if (_isManager && _AllHomeboy[i].homeboy.id_FamilyPosition == 2)//族长一直不能被勾选
            {
                continue;
            }
            _AllHomeboy[i].toggle_kick.value = false;
            _AllHomeboy[i].toggle_kick.gameObject.SetActive(_isManager);
        }
    }



    /// <summary>
    /// Rebuilds all rows from GameData.mainRole.Family.homeboys. It clones the hidden "homeboy"
    /// template once per member, fills each clone, sorts the rows, places them and recomputes the
    /// page count.
    /// </summary>
    void InitFamily()
    {

        // Clones from an earlier build are destroyed first; otherwise they would stay in the scene
        // next to the new ones.
        if (_AllHomeboy != null)
        {

            //每次做页数切换的时候都要把 手动克隆的GameObject给删除掉
            foreach (var home in _AllHomeboy)
            {
                Destroy(home._obj_family);
            }
            _AllHomeboy = null;
        }

        _AllHomeboy = new List<_Homeboy>();
        // One struct is reused for every member. Each Add stores a copy of it, so later changes to
        // the struct do not affect rows already added.
        _Homeboy newHomeboy = new _Homeboy();
        GameObject obj_homeboy = Tools.findObjInChild(_obj_allFamily_parent, "homeboy");

        if (GameData.mainRole != null && GameData.mainRole.IsHaveFamily())
        {
            for (int i = 0; i < GameData.mainRole.Family.homeboys.Length; i++)
            {
                int x = -355;
                // Rows go down in 40-unit steps from y = 105 within a page. For example, i = 9
                // gives slot 9 % 7 = 2 and y = 25.
                int y = 105 - i % _pageNumber * 40;
                newHomeboy.homeboy = GameData.mainRole.Family.homeboys[i];
                newHomeboy._obj_family = Tools.Instantiate(obj_homeboy, _obj_allFamily_parent.transform,
                      Tools.GetVector3(x, y, -1), obj_homeboy.transform.localScale);
                newHomeboy._obj_family.name = "Homeboy";
                newHomeboy.popupList_position = Tools.findObjInChild(newHomeboy._obj_family, "Popup List").GetComponent<UIPopupList>();
                newHomeboy.toggle_kick = Tools.findObjInChild(newHomeboy._obj_family, "Toggle").GetComponent<UIToggle>();
                setBaseInfo(newHomeboy, i);
                _AllHomeboy.Add(newHomeboy);
            }

            // Positions given during creation follow homeboys order. The rows are therefore placed
            // again after sorting, and only the first seven are made active.
            sortHomeboy(_AllHomeboy);
            for (int i = 0; i < _AllHomeboy.Count; i++)
            {
                int x = -355;
                int y = 105 - i % _pageNumber * 40;
                _AllHomeboy[i]._obj_family.transform.localPosition = Tools.GetVector3(x, y, -1);
                if (i >= _pageNumber)
                {
                    _AllHomeboy[i]._obj_family.SetActive(false);
                }
                else {

                    _AllHomeboy[i]._obj_family.SetActive(true);
                }
            }
            // A ceiling division. For example, 15 members give 15 / 7 = 2 with remainder 1, so 3
            // pages. Exactly 14 give 2 pages.
            _totalPage = (byte)(GameData.mainRole.Family.homeboys.Length / _pageNumber);
            if (GameData.mainRole.Family.homeboys.Length % _pageNumber != 0)
            {
                _totalPage++;
            }
            _label_PageNum.text = "页 " + _curPage + "/" + _totalPage;
        }
        // The template itself is hidden, so that only the clones are shown.
        obj_homeboy.SetActive(false);
    }

    /// <summary>
    /// Fills one row's labels. It sets up the position popup according to the viewer's own
    /// position: only a leader viewer gets popups, with options that depend on the row's position.
    /// The default value "族长" is set together with the items. Rows at index 7 or above start
    /// hidden.
    /// </summary>
    private void setBaseInfo(_Homeboy homeboy, int index)
    {
        Tools.findObjInChild(homeboy._obj_family, "Lab-name").GetComponent<UILabel>().text = homeboy.homeboy.name;
        Tools.findObjInChild(homeboy._obj_family, "Lab-level").GetComponent<UILabel>().text = "Lv." + homeboy.homeboy.lv;
        Tools.findObjInChild(homeboy._obj_family, "Lab-liveness").GetComponent<UILabel>().text = homeboy.homeboy.contribution + string.Empty;

        // Only sex 1 changes the sprite. For any other value the template's sprite is kept.
        if (homeboy.homeboy.sex == 1)
        {
            Tools.findObjInChild(homeboy._obj_family, "Spr-sex").GetComponent<UISprite>().spriteName = "menubg_sts33";
        }


        UILabel lab_title = Tools.findObjInChild(homeboy._obj_family, "Lab-title").GetComponent<UILabel>();

        // For a leader viewer, member rows offer leader or deputy, deputy rows offer leader or
        // member, and the leader row has no popup. These are the same lists that AdjusetPosition
        // and the push handlers set again later.
        if (GameData.mainRole.PositionFamily == 2) //自己是族长
        {
            if (homeboy.homeboy.id_FamilyPosition == 0)//下级是族员
            {
                lab_title.text = "族员";
                homeboy.popupList_position.items = new List<string>() { "族长", "副族长" };
                homeboy.popupList_position.value = "族长";
            }
            else if (homeboy.homeboy.id_FamilyPosition == 1)//下级是副族长
            {
                lab_title.text = "副族长";
                if (homeboy.homeboy.id == GameData.mainRole.Id)
                {
                    homeboy.popupList_position.gameObject.SetActive(false);
                }
                else
                {
                    homeboy.popupList_position.items = new List<string>() { "族长", "族员" };
                    homeboy.popupList_position.value = "族长";
                }

            }
            else if (homeboy.homeboy.id_FamilyPosition == 2)//自己族长
            {
                lab_title.text = "族长";
                homeboy.popupList_position.gameObject.SetActive(false);
            }
        }
        else
        {
            if (homeboy.homeboy.id_FamilyPosition == 0)//下级是族员
            {
                lab_title.text = "族员";
            }
            else if (homeboy.homeboy.id_FamilyPosition == 1)//下级是副族长
            {
                lab_title.text = "副族长";
            }
            else if (homeboy.homeboy.id_FamilyPosition == 2)//下级族长
            {
                lab_title.text = "族长";
            }
            // Viewers who are not leader never see a popup, so OnSelectPositionChange can only run
            // for a leader.
            homeboy.popupList_position.gameObject.SetActive(false);
        }
        // AgreeApply passes 0 here, so a newly added row is never hidden at this point; its
        // visibility is set again after sorting.
        if (index >= _pageNumber)
        {
            homeboy._obj_family.SetActive(false);
        }
    }

    /// <summary>
    /// 注意只会控制第 1/2/3/4.... 页的隐藏与出现
    /// </summary>
    void SetActive_obj_forPage(byte curNum, byte preNum)
    {

        // Pages are 1-based. The new page is shown before the old page is hidden, and the last
        // page is cut at _AllHomeboy.Count rather than at a full seven.
        if (_AllHomeboy != null && _AllHomeboy.Count > 0)
        {
            // For a page before the last, the full range (curNum-1)*7 to curNum*7-1 is shown. For
            // example, with 16 rows and 3 pages, going 3 to 2 shows rows 7 to 13 and hides rows 14
            // to 15 through the last-page branch.
            if (curNum < _totalPage)
            {
                if (curNum > 0)
                {
                    for (int i = (curNum - 1) * _pageNumber; i < curNum * _pageNumber; i++)
                    {
                        _AllHomeboy[i]._obj_family.SetActive(true);
                    }
                }
                if (preNum > 0 && preNum != _totalPage)//上一页不是最后一页
                {
                    for (int i = (preNum - 1) * _pageNumber; i < preNum * _pageNumber; i++)
                    {
                        _AllHomeboy[i]._obj_family.SetActive(false);
                    }
                }
                else if (preNum > 0)//上一页是最后一页
                {
                    for (int i = (preNum - 1) * _pageNumber; i < _AllHomeboy.Count; i++)
                    {
                        _AllHomeboy[i]._obj_family.SetActive(false);
                    }
                }
            }
            else
            {
                // The new page is the last one, so it is shown from (curNum-1)*7 to the end. Going
                // 2 to 3 with 16 rows shows 14 to 15 and hides the full page 7 to 13.
                if (curNum > 0)
                {
                    for (int i = (curNum - 1) * _pageNumber; i < _AllHomeboy.Count; i++)//这一页是最后一页
                    {
                        _AllHomeboy[i]._obj_family.SetActive(true);
                    }
                }
                if (preNum > 0)
                {
                    for (int i = (preNum - 1) * _pageNumber; i < preNum * _pageNumber; i++)//这一页是最后一页
                    {
                        _AllHomeboy[i]._obj_family.SetActive(false);
                    }

                }
            }
        }
    }
    /// <summary>
    ///   按照贡献度/还有身份  对家族列表排序
    /// </summary>
    private void sortHomeboy(List<_Homeboy> list)
    {
        // A Shell sort of the list, in place, putting higher GetSortValue first. The gap is halved
        // each round, so a list of 5 rows uses gaps 2 and then 1.
        if (list == null || list.Count < 0)
        {
            return;
        }
        int nCount = list.Count;

        // The gap sequence is n/2, n/4 and so on, down to 1. Lists of 0 or 1 rows skip the loop
        // because the first gap is already 0.
        for (int step = nCount / 2; step != 0; step /= 2)
        {
            for (int i = step; i < nCount; i++)
            {
                long key = 0;
                long before = 0;

                _Homeboy keyH = list[i];
                // Rows without a GameObject keep a key of 0. While shifting, a neighbour without a
                // GameObject is read as int.MinValue, so the key moves past it.
                if (keyH._obj_family != null)
                {
                    key = keyH.homeboy.GetSortValue();
                }
                int j = i - step;

                if (list[j]._obj_family != null)
                {
                    _Homeboy beforeH = list[j];
                    before = beforeH.homeboy.GetSortValue();
                }

                // Entries smaller than the key move one gap to the right until a larger or equal
                // one is found or the start is passed. Equal values do not move, but with gaps
                // greater than 1 the sort can still change the order of equal rows.
                while (key > before && j >= 0 && j < nCount)
                {
                    list[j + step] = list[j];
                    j -= step;

                    // When j falls below 0, the loop condition fails on the next check, so the key
                    // goes in at j + step, the first slot of its chain.
                    if (j < 0 || j >= nCount)
                    {
                        continue;
                    }
                    if (list[j]._obj_family == null)
                    {
                        before = int.MinValue;
                    }
                    else
                    {
                        _Homeboy beforeH = list[j];
                        before = beforeH.homeboy.GetSortValue();
                    }
                }
                list[j + step] = keyH;
            }
        }
    }

    /// <summary>
    /// 副族长满不满
    /// </summary>
    /// <returns></returns>
    private bool isFillDeputyMaster()
    {
        // Counts the deputies (position 1) in Family.homeboys against Max_deputyMaster. For
        // example, a maximum of 2 with 2 deputies gives true. A maximum of 0 or less always counts
        // as full, so no promotion is possible.
        if (GameData.mainRole.Family.Max_deputyMaster > 0)
        {
            int deputPosition = 0;
            for (int i = 0; GameData.mainRole.Family.homeboys != null && i < GameData.mainRole.Family.homeboys.Length; i++)
            {

                if (GameData.mainRole.Family.homeboys[i].id_FamilyPosition == 1)
                {
                    deputPosition++;
                }
            }
            if (deputPosition >= GameData.mainRole.Family.Max_deputyMaster)
            {
                return true;
            }
            else
            {
                return false;
            }

        }
        else
        {
            return true;
        }
    }
    /// <summary>
    /// 有没有副族长
    /// </summary>
    /// <returns></returns>
    private bool isHaveDeputyMaster()
    {
        // True only when deputy slots exist and at least one member holds position 1. It is only
        // used to choose the wording of the exit prompt.
        if (GameData.mainRole.Family.Max_deputyMaster > 0)
        {
            for (int i = 0; GameData.mainRole.Family.homeboys != null && i < GameData.mainRole.Family.homeboys.Length; i++)
            {

                if (GameData.mainRole.Family.homeboys[i].id_FamilyPosition == 1)
                {
                    return true;
                }
            }
            return false;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Switches the right-hand panel between edit mode (inputs and icons shown, static labels
    /// hidden) and read-only mode (the reverse). It also ends manage mode when it is on, so a
    /// member who lost their position keeps no kick toggles.
    /// </summary>
    private void VisibleObj(bool isShow)
    {
        _Btn_manager.SetActive(isShow);
        if (_isManager)
        {
            ManagerHomeBoy();
        }

        _input_inNote.gameObject.SetActive(isShow);
        _input_outNote.gameObject.SetActive(isShow);
        _input_QQ.gameObject.SetActive(isShow);
        _input_Weixin.gameObject.SetActive(isShow);

        _sprite_qq.SetActive(isShow);
        _sprite_weixin.SetActive(isShow);
        _sprite_inNote.SetActive(isShow);
        _sprite_outNote.SetActive(isShow);
        // The labels are the reverse of the inputs, so exactly one of each input/label pair is
        // visible.
        _label_inNote.gameObject.SetActive(!isShow);
        _label_outNote.gameObject.SetActive(!isShow);
        _label_qq.gameObject.SetActive(!isShow);
        _label_weixin.gameObject.SetActive(!isShow);
    }
    /// <summary>
    /// Closes the tab panels that may be open, destroys all row clones and shows the main camera
    /// again. Clearing self last lets OpenUI and the push listener see that no panel exists.
    /// </summary>
    public override void DestroyUI()
    {
        if (FamilyNoteUI.GetInstance() != null)
        {
            FamilyNoteUI.GetInstance().DestroyUI();
        }
        if (FamilyListUI.GetInstance() != null)
        {
            FamilyListUI.GetInstance().DestroyUI();
        }

        if (_AllHomeboy != null)
        {
            foreach (var home in _AllHomeboy)
            {
                if (home._obj_family != null)
                {
                    Destroy(home._obj_family);
                }
            }
        }

        // Setting the list to null means that methods which check it, such as PushAdjustPosition,
        // skip their loops after destruction.
        _AllHomeboy = null;
        Globals.ShowMainCamera();
        base.DestroyUI();
        self = null;

    }

    /// <summary>
    /// 族长改变改变族员职位
    /// </summary>
    public void AdjusetPosition()
    {

        // Applies a confirmed position change locally after the server reply. It updates the row
        // struct and the matching entry in Family.homeboys, then the label and popup, adds a
        // notepad entry, alerts, and finally sorts and places the rows again.
        if (_index > 0 && _index < _AllHomeboy.Count)
        {

            //修改职位
            _Homeboy temp = _AllHomeboy[_index];
            // The row is copied, changed and stored back, because the list indexer returns a copy
            // of the _Homeboy struct.
            temp.homeboy.id_FamilyPosition = _id_position;
            _AllHomeboy[_index] = temp;

            // The family data array is updated by id as well, so that later rebuilds and counts
            // such as isFillDeputyMaster see the new position.
            for (int i = 0; i < GameData.mainRole.Family.homeboys.Length; i++)
            {
                if (temp.homeboy.id == GameData.mainRole.Family.homeboys[i].id)
                {
                    GameData.mainRole.Family.homeboys[i].id_FamilyPosition = _id_position;
                }
            }

            // Changing to member and to deputy both reset _index and _id_position to -1, so a
            // later popup change has to pick a row again.
            if (_id_position == 0)
            {
                //修改Lab-title
                _Homeboy temp1 = _AllHomeboy[_index];
                Tools.findObjInChild(temp1._obj_family, "Lab-title").GetComponent<UILabel>().text = "族员";

                //修改PopupList
                int index = _index;
                // The index is kept in a local first, because _index is cleared before the row is
                // used for the popup and the note below.
                _index = -1;
                _id_position = -1;
                _Homeboy temp2 = _AllHomeboy[index];
                temp2.popupList_position.items = new List<string>() { "族长", "副族长" };
                _AllHomeboy[index].popupList_position.value = "族长";




                //记事堂
                FamilyNoteUI.AddFamilyNote(GameData.GetServerTime(), 25, GameData.mainRole.Family.Name_Master, _AllHomeboy[index].homeboy.name, "族员");
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(236), 1);
            }
            else if (_id_position == 1)
            {
                //修改Lab-title
               Tools.findObjInChild(_AllHomeboy[_index]._obj_family, "Lab-title").GetComponent<UILabel>().text = "副族长";

                //修改PopupList
                int index = _index;
                _index = -1;
                _id_position = -1;
                _AllHomeboy[index].popupList_position.items = new List<string>() { "族长", "族员" };
                _AllHomeboy[index].popupList_position.value = "族长";

                //记事堂
                FamilyNoteUI.AddFamilyNote(GameData.GetServerTime(), 25, GameData.mainRole.Family.Name_Master, _AllHomeboy[index].homeboy.name, "副族长");
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(236), 1);
            }
            else if (_id_position == 2)
            {
                //修改Lab-title
                Tools.findObjInChild(_AllHomeboy[_index]._obj_family, "Lab-title").GetComponent<UILabel>().text = "族长";

                //修改PopupList
                _AllHomeboy[_index].popupList_position.gameObject.SetActive(false);
                // For a leader transfer, the viewer's own position drops to 0 both in the role and
                // in Family.homeboys. The panel then changes to member mode further down.
                GameData.mainRole.PositionFamily = 0;
                for (int i = 0; i < GameData.mainRole.Family.homeboys.Length; i++)
                {
                    if (GameData.mainRole.Family.homeboys[i].id == GameData.mainRole.Id)
                    {
                        GameData.mainRole.Family.homeboys[i].id_FamilyPosition = 0;
                        break;
                    }
                }
                // Name_Master is written before the notes and labels that follow, which read the
                // new leader's name.
                GameData.mainRole.Family.Name_Master = _AllHomeboy[_index].homeboy.name;



                // The viewer's own row is found by id, changed to member, and logged with note
                // type 23, which records the old and the new leader name.
                for (int i = 0; i < _AllHomeboy.Count; i++)
                {
                    if (GameData.mainRole.Id == _AllHomeboy[i].homeboy.id)
                    {
                        //数据修改
                        _Homeboy mine = _AllHomeboy[i];
                        mine.homeboy.id_FamilyPosition = 0;
                        _AllHomeboy[i] = mine;

                        //修改位置显示
                        Tools.findObjInChild(_AllHomeboy[i]._obj_family, "Lab-title").GetComponent<UILabel>().text = "族员";

                        //记事堂
                        FamilyNoteUI.AddFamilyNote(GameData.GetServerTime(), 23, mine.homeboy.name, temp.homeboy.name);
                        break;
                    }

                }
                //修改族长显示
                for (int i = 0; i < _AllHomeboy.Count; i++)
                {
                    _AllHomeboy[i].popupList_position.gameObject.SetActive(false);
                }
                 _label_MasterName.text = _AllHomeboy[_index].homeboy.name;


                // Like Awake, the panel switches to read-only mode, and the impeach panel appears
                // once the computed days since Last_loginTime reach 3.
                VisibleObj(false);
                int day = (int)((GameData.GetServerTime() - GameData.mainRole.Family.Last_loginTime) / 1000 / 60 / 60) / 24;
                if (day >= 3)
                {
                    Tools.findObjInChild(_obj_allFamily_parent,"Panel-accuse").SetActive( true);
                }

                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(237), 1);
            }


            // After sorting, only the first seven rows are shown, while _curPage and its label are
            // left as they are.
            sortHomeboy(_AllHomeboy);
            for (int i = 0; i < _AllHomeboy.Count; i++)
            {
                int x = -355;
                int y = 105 - i % _pageNumber * 40;
                _AllHomeboy[i]._obj_family.transform.localPosition = Tools.GetVector3(x, y, -1);
                if (i >= _pageNumber)
                {
                    _AllHomeboy[i]._obj_family.SetActive(false);
                }
                else
                {
                    _AllHomeboy[i]._obj_family.SetActive(true);
                }
            }

        }
    }
    /// <summary>
    /// Removes the given member ids from the family data and from the rows, destroying their
    /// clones. It then sorts, places the rows again, recounts pages and returns to page 1. Ids that
    /// are not found are skipped. A null array does nothing.
    /// </summary>
    private void kickHomeboy(int[] arrId)
    {
        if (arrId == null)
        {
            return;
        }

        //剔除数据和对象
        for (int i = 0; i < arrId.Length; i++)
        {
            for (int j = 0; j < _AllHomeboy.Count; j++)
            {
                if (_AllHomeboy[j].homeboy.id == arrId[i])
                {
                    // Each matched id is removed from Family.homeboys too, which callers rely on,
                    // for example the 407 push when the panel is open.
                    Family.RemoveHomeboy(ref GameData.mainRole.Family.homeboys, _AllHomeboy[j].homeboy.id);
                    Destroy(_AllHomeboy[j]._obj_family);
                    _AllHomeboy.Remove(_AllHomeboy[j]);
                    break;
                }
            }
        }





        //重新排序
        sortHomeboy(_AllHomeboy);

        //调整对象排序
        for (int i = 0; i < _AllHomeboy.Count; i++)
        {
            int x = -355;
            int y = 105 - i % _pageNumber * 40;
            _AllHomeboy[i]._obj_family.transform.localPosition = Tools.GetVector3(x, y, -1);
            if (i >= _pageNumber)
            {
                _AllHomeboy[i]._obj_family.SetActive(false);
            }
            else
            {

                _AllHomeboy[i]._obj_family.SetActive(true);
            }
        }


        //修改按钮显示
        _totalPage = (byte)(_AllHomeboy.Count / _pageNumber);
        // The same ceiling as in InitFamily, now from the row count. For example, 8 rows minus 2
        // kicked leave 6, which gives 1 page.
        if (_AllHomeboy.Count % _pageNumber != 0)
        {
            _totalPage++;
        }

        // The view always returns to page 1, since the old page may no longer exist after rows
        // were removed.
        _curPage = 1;
        _label_PageNum.text = "页 " + _curPage + "/" + _totalPage;
        arrId = null;
    }
    /// <summary>
    /// 同意申请
    /// </summary>
    /// <param name="jsonData"></param>
    public void AgreeApply(JSONObject jsonData)
    {

        // Adds an accepted applicant. Family.AddHomeBoy puts the member into the data, and a new
        // row is cloned and filled. The rows are then sorted and shown again within the current
        // page, and the page count and headcount labels are refreshed.
        Family.Homeboy hb = GameData.mainRole.Family.AddHomeBoy(jsonData, GameData.mainRole);
        _Homeboy newHomeboy = new _Homeboy();
        GameObject obj_homeboy = Tools.findObjInChild(_obj_allFamily_parent, "homeboy");

        if (GameData.mainRole != null && GameData.mainRole.IsHaveFamily())
        {

            newHomeboy.homeboy = hb;
            // The clone starts at the origin. The placement loop below moves it to its sorted
            // slot.
            newHomeboy._obj_family = Tools.Instantiate(obj_homeboy, _obj_allFamily_parent.transform,
                  Tools.GetVector3(0, 0, -1), obj_homeboy.transform.localScale);
            newHomeboy._obj_family.name = "Homeboy";
            newHomeboy.popupList_position = Tools.findObjInChild(newHomeboy._obj_family, "Popup List").GetComponent<UIPopupList>();
            newHomeboy.toggle_kick = Tools.findObjInChild(newHomeboy._obj_family, "Toggle").GetComponent<UIToggle>();
            // Index 0 is passed so that setBaseInfo does not hide the row. The toggle is shown
            // only in manage mode, to match the other rows.
            setBaseInfo(newHomeboy, 0);
            newHomeboy.toggle_kick.value = false;
            if (_isManager)
            {
                newHomeboy.toggle_kick.gameObject.SetActive(true);
            }

            _AllHomeboy.Add(newHomeboy);

            //重新排序
            sortHomeboy(_AllHomeboy);
            for (int i = 0; i < _AllHomeboy.Count; i++)
            {
                int x = -355;
                int y = 105 - i % _pageNumber * 40;
                _AllHomeboy[i]._obj_family.transform.localPosition = Tools.GetVector3(x, y, -1);
                // Only rows of the current page are active. For example, on page 2, indexes 7 to
                // 13 are shown, so the user stays on the page they were viewing.
                if (i >= (_curPage - 1) * _pageNumber && i < _curPage * _pageNumber)
                {
                    _AllHomeboy[i]._obj_family.SetActive(true);
                }
                else
                {
                    _AllHomeboy[i]._obj_family.SetActive(false);
                }
            }
            _totalPage = (byte)(GameData.mainRole.Family.homeboys.Length / _pageNumber);
            if (GameData.mainRole.Family.homeboys.Length % _pageNumber != 0)
            {
                _totalPage++;
            }

            //收益人数
            _label_people.text = GameData.mainRole.Family.Cur_Homeboy + "/" + GameData.mainRole.Family.Max_Homeboy;

            _label_PageNum.text = "页 " + _curPage + "/" + _totalPage;
        }
        obj_homeboy.SetActive(false);
    }

    /// <summary>
    /// Replaces the role's family with one parsed from the JSON and resets the role's name,
    /// position (member) and exploit fields. No UI is touched, so it can be called without a panel.
    /// </summary>
    public static void JoinFamily(JSONObject jsonData)
    {
        GameData.mainRole.Family = new Family();
        GameData.mainRole.Family.setDataByJson(jsonData, GameData.mainRole);
        GameData.mainRole.FamilyName = GameData.mainRole.Family.Name;
        GameData.mainRole.PositionFamily = 0;
        GameData.mainRole.FamilyExploit = 0;
    }

    /// <summary>
    /// Resets every family field of the role. It is called after leaving or being kicked, before
    /// the panel is destroyed.
    /// </summary>
    private static void ClearFamilyInfo()
    {
        GameData.mainRole.Family = null;
        GameData.mainRole.FamilyExploit = 0;
        GameData.mainRole.FamilyLiveness_Before = 0;


        GameData.mainRole.FamilyId = 0;
        GameData.mainRole.FamilyName = string.Empty;
        GameData.mainRole.PositionFamily = 0;

    }
    /// <summary>
    /// Applies a pushed position change, where jsonData[0] is the member id and jsonData[1] the new
    /// position. It updates the matching row, switches the viewer's own panel mode when the change
    /// is their own, and sorts and shows the current page again.
    /// </summary>
    private void PushAdjustPosition(JSONObject jsonData)
    {
        for (int i = 0; _AllHomeboy != null && i < _AllHomeboy.Count; i++)
        {
            // Only positions 0 and 1 get their label and popup updated. For any other value only
            // the data changes.
            if (_AllHomeboy[i].homeboy.id == (int)jsonData[0])
            {
                _Homeboy temp = _AllHomeboy[i];
                temp.homeboy.id_FamilyPosition = (int)jsonData[1];
                _AllHomeboy[i] = temp;
                //是否是族员
                if ((int)jsonData[1] == 0)
                {
                    _Homeboy temp1 = _AllHomeboy[i];
                    //标签显示族员（没有副族长/族长）
                    Tools.findObjInChild(temp1._obj_family, "Lab-title").GetComponent<UILabel>().text = "族员";

                    _Homeboy temp2 = _AllHomeboy[i];
                    temp2.popupList_position.items = new List<string>() { "族长", "副族长" };
                    _AllHomeboy[i].popupList_position.value = "族长";
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(236), 1);
                }
                else if ((int)jsonData[1] == 1)
                {
                    Tools.findObjInChild(_AllHomeboy[i]._obj_family, "Lab-title").GetComponent<UILabel>().text = "副族长";
                    _AllHomeboy[i].popupList_position.items = new List<string>() { "族长", "族员" };
                    _AllHomeboy[i].popupList_position.value = "族长";
                }
                break;
            }
        }

        // When the viewer is the member changed, the panel switches to read-only (position 0) or
        // edit mode. In edit mode the impeach panel is always hidden.
        if ((int)jsonData[0] == GameData.mainRole.Id)
        {
            //是否是族员
            if ((int)jsonData[1] == 0)
            {
                VisibleObj(false);
                int day = (int)((GameData.GetServerTime() - GameData.mainRole.Family.Last_loginTime) / 1000 / 60 / 60) / 24;
                if (day >= 3)
                {
                    Tools.findObjInChild(_obj_allFamily_parent,"Panel-accuse").SetActive( true);
                }
            }
            else
            {
                VisibleObj(true);
                Tools.findObjInChild(_obj_allFamily_parent,"Panel-accuse").SetActive(false);
            }
        }

        //重新排序
        sortHomeboy(_AllHomeboy);
        for (int i = 0; i < _AllHomeboy.Count; i++)
        {
            int x = -355;
            int y = 105 - i % _pageNumber * 40;
            _AllHomeboy[i]._obj_family.transform.localPosition = Tools.GetVector3(x, y, -1);
            if (i >= (_curPage - 1) * _pageNumber && i < _curPage * _pageNumber)
            {
                _AllHomeboy[i]._obj_family.SetActive(true);
            }
            else
            {
                _AllHomeboy[i]._obj_family.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 族长禅让
    /// </summary>
    /// <param name="roleId"></param>
    private void PushShanRang(int roleId)
    {

        //修改数据
        for (int i = 0; i < _AllHomeboy.Count; i++)
        {
            // A pushed leader transfer. The row with roleId becomes leader and any other leader
            // row drops to member, with the popups hidden on both.
            if (_AllHomeboy[i].homeboy.id == roleId)
            {
                _Homeboy temp = _AllHomeboy[i];
                temp.homeboy.id_FamilyPosition = 2;
                _AllHomeboy[i] = temp;
                
                //修改名称显示
                UILabel lab_title = Tools.findObjInChild(_AllHomeboy[i]._obj_family, "Lab-title").GetComponent<UILabel>();
                lab_title.text = "族长";
                _AllHomeboy[i].popupList_position.gameObject.SetActive(false);
                
                //修改族长名称显示
                _label_MasterName.text = _AllHomeboy[i].homeboy.name;
            }
            else
            {
                // Only the row that was leader before is demoted, so deputies keep their position.
                if (_AllHomeboy[i].homeboy.id_FamilyPosition == 2)//之前族长变为族员
                {
                    _Homeboy temp = _AllHomeboy[i];
                    temp.homeboy.id_FamilyPosition = 0;
                    _AllHomeboy[i] = temp;

                    UILabel lab_title = Tools.findObjInChild(_AllHomeboy[i]._obj_family, "Lab-title").GetComponent<UILabel>();
                    lab_title.text = "族员";
                    _AllHomeboy[i].popupList_position.gameObject.SetActive(false);
                }
            }
        }


        //如果是自己族长禅让
        if (GameData.mainRole.Id == roleId)
        {
            // When the viewer becomes leader, every row gets the leader-viewer popups from
            // setBaseInfo, and the panel switches to edit mode with the impeach panel hidden.
            for (int i = 0; i < _AllHomeboy.Count; i++)//修改他所有成员的显示
            {
                UILabel lab_title = Tools.findObjInChild(_AllHomeboy[i]._obj_family, "Lab-title").GetComponent<UILabel>();

                if (_AllHomeboy[i].homeboy.id_FamilyPosition == 0)
                {
                    lab_title.text = "族员";
                    _AllHomeboy[i].popupList_position.items = new List<string>() { "族长", "副族长" };
                    _AllHomeboy[i].popupList_position.value = "族长";
                    _AllHomeboy[i].popupList_position.gameObject.SetActive(true);
                }
                else if (_AllHomeboy[i].homeboy.id_FamilyPosition == 1)
                {
                    lab_title.text = "副族长";
                    if (_AllHomeboy[i].homeboy.id == GameData.mainRole.Id)
                    {
                        _AllHomeboy[i].popupList_position.gameObject.SetActive(false);
                    }
                    else
                    {
                        _AllHomeboy[i].popupList_position.items = new List<string>() { "族长", "族员" };
                        _AllHomeboy[i].popupList_position.value = "族长";
                        _AllHomeboy[i].popupList_position.gameObject.SetActive(true);
                    }

                }
                else if (_AllHomeboy[i].homeboy.id_FamilyPosition == 2)
                {
                    lab_title.text = "族长";
                    _AllHomeboy[i].popupList_position.gameObject.SetActive(false);
                }
            }
            VisibleObj(true);
            Tools.findObjInChild(_obj_allFamily_parent,"Panel-accuse").SetActive( false);
        }
        //重新排序
        sortHomeboy(_AllHomeboy);
        // After sorting, the current page is shown, not page 1, in the same way as in AgreeApply.
        for (int i = 0; i < _AllHomeboy.Count; i++)
        {
            int x = -355;
            int y = 105 - i % _pageNumber * 40;
            _AllHomeboy[i]._obj_family.transform.localPosition = Tools.GetVector3(x, y, -1);
            if (i >= (_curPage - 1) * _pageNumber && i < _curPage * _pageNumber)
            {
                _AllHomeboy[i]._obj_family.SetActive(true);
            }
            else
            {
                _AllHomeboy[i]._obj_family.SetActive(false);
            }
        }
    }
    /// <summary>
    /// list移除列表
    /// </summary>
    /// <param name="list"></param>
    /// <param name="removeHomeboy"></param>
    private void RemoveItemFromList(ref List<_Homeboy> list, _Homeboy removeHomeboy)
    {
        // Builds a new list without the rows whose member id matches removeHomeboy, skipping rows
        // equal to one already kept. The caller's variable is then pointed at the new list through
        // ref.
        List<_Homeboy> tempList = new List<_Homeboy>();
        foreach (var item in list)
        {
            if (item.homeboy.id != removeHomeboy.homeboy.id && !tempList.Contains(item))
            {
                tempList.Add(item);
            }
        }
        list = tempList;
    }

    public string replace(string content, string strFrom, string strTo)
    {
        // Replaces every occurrence of strFrom with strTo by scanning left to right. For example,
        // "a-b-c" with "-" to "+": a match at 1 adds "a+", a match at 3 adds "b+", and the tail
        // "c" completes "a+b+c".
        int cur = 0; //当前起始下标
        int find = 0;
        string rstr = string.Empty;//返回结果串
        string curStr = content;
        int len = strFrom.Length;
        // On a match, find jumps past it, so the replacement text is never scanned again and
        // overlapping matches are not found.
        while (find < content.Length) //使用while循环来查找所有要替换的字符串
        {
            //如果发现起始字符串，就将查找起始位置cur置为find，组合结果串，继续查找
            if (content.Substring(find).StartsWith(strFrom))
            {
                curStr = content.Substring(cur, find - cur) + strTo;
                rstr += curStr;
                //改变两个下标值，继续查找
                find += len;
                cur = find;
                continue;
            }
            find++;
        }

        // cur marks the start of text not yet copied, so whatever follows the last match is
        // appended here.
        rstr += content.Substring(cur);//将最后起始下标之后的子串进行连接
        return rstr;
    }


    #region 客户端与服务端交互的方法
    /// <summary>
    /// 发送弹劾族长申请
    /// </summary>
    private void sendImpeachFamilyMaster()
    {
        // Every request starts with the same header: the act as a short, the server time as a
        // long, and the session id as UTF, empty when missing. This one sends nothing more.
        short act = NetHelper.ACT_ImpeachFamilyMaster_1770;
        DataOutputStream send = new DataOutputStream();
        send.writeShort(act);
        send.writeLong(GameData.GetServerTime());
        send.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);

        string debugString = "发送弹劾族长请求";
        GameData.httpSender.send(act, send.toByteArray(), this, debugString, null, true, 4000L);

    }
    /// <summary>
    /// 发送退出家族请求
    /// </summary>
    private void sendExitFaction()
    {
        // The leave request carries only the header. Its reply clears the family and reopens the
        // default UI.
        short act = NetHelper.ACT_ExitFaction_1759;
        DataOutputStream send = new DataOutputStream();
        send.writeShort(act);
        send.writeLong(GameData.GetServerTime());
        send.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);

        string debugString = "发送解散家族请求";
        GameData.httpSender.send(act, send.toByteArray(), this, debugString, null, true, 4000L);

    }
    /// <summary>
    /// 发送调整职位请求
    /// </summary>
    private void sendAdjusetPosition()
    {
        // Sends the id of the target row and the new position as a byte. It relies on _index and
        // _id_position that were set through the popup and the confirm dialog.
        short act = NetHelper.ACT_AdjustPosition_1757;
        DataOutputStream send = new DataOutputStream();
        send.writeShort(act);
        send.writeLong(GameData.GetServerTime());
        send.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        send.writeInt(_AllHomeboy[_index].homeboy.id);
        send.writeByte((byte)_id_position);

        string debugString = "发送调整职位请求 id = " + _AllHomeboy[_index].homeboy.id + ",positionId = " + _id_position;
        GameData.httpSender.send(act, send.toByteArray(), this, debugString, null, true, 4000L);
    }
    /// <summary>
    /// 发送禅让职位请求
    /// </summary>
    private void sendShanRangPosition()
    {
        // Sends only the target row's id. The reply is handled by AdjusetPosition, which reads
        // _id_position, still 2.
        short act = NetHelper.ACT_ShanRangPosition_1760;
        DataOutputStream send = new DataOutputStream();
        send.writeShort(act);
        send.writeLong(GameData.GetServerTime());
        send.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        send.writeInt(_AllHomeboy[_index].homeboy.id);

        string debugString = "发送禅让职位请求";
        GameData.httpSender.send(act, send.toByteArray(), this, debugString, null, true, 4000L);
    }
    /// <summary>
    /// 发送踢除家族成员申请
    /// </summary>
    /// <param name="arrId"></param>
    private void sendKickHomeboy(int[] arrId)
    {
        // The ids are joined with commas. For example, [3, 5, 9] is sent as "3,5,9". The array
        // itself is passed as objEx, so the reply knows which rows to remove.
        short act = NetHelper.ACT_KickHomeboy_1758;
        DataOutputStream send = new DataOutputStream();
        send.writeShort(act);
        send.writeLong(GameData.GetServerTime());
        send.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        string str_arrId = string.Empty;
        for (int i = 0; i < arrId.Length; i++)
        {
            if (i > 0)
                str_arrId += ",";

            str_arrId += arrId[i];

        }
        send.writeUTF(str_arrId);

        string debugString = "发送剔除帮众请求 id = " + str_arrId;
        GameData.httpSender.send(act, send.toByteArray(), this, debugString, arrId, true, 4000L);
    }
    /// <summary>
    /// 获取家族排名
    /// </summary>
    private void sendFamilyRanking()
    {
        // Sent from Awake. The reply is a number in text, parsed into _label_familyRanking.
        short act = NetHelper.ACT_getFamilyRanking_1764;
        DataOutputStream send = new DataOutputStream();
        send.writeShort(act);
        send.writeLong(GameData.GetServerTime());
        send.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);

        string debugString = "发送获取自己家族的排名";
        GameData.httpSender.send(act, send.toByteArray(), this, debugString, null, true, 4000L);

    }

    /// <summary>
    /// 发送修改群公告申请
    /// </summary>
    /// <param name="content"></param>
    private void sendUpdateFactionInfo(string content)
    {
        // Sends the field type from _InputType followed by the new text. The text is also passed
        // as objEx, so the reply stores exactly what was sent.
        short act = NetHelper.ACT_UpdateFactionInfo_1755;
        DataOutputStream send = new DataOutputStream();
        send.writeShort(act);
        send.writeLong(GameData.GetServerTime());
        send.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        send.writeByte(_InputType);
        send.writeUTF(content);

        string debugString = "发送修改帮派信息content" + content + ",type = " + _InputType;
        GameData.httpSender.send(act, send.toByteArray(), this, debugString, content, true, 4000L);
    }
    /// <summary>
    /// The short callback is not used; replies arrive through the overload with debug info and
    /// objEx.
    /// </summary>
    public void callBack(int act, int result, string strData)
    {
    }
    /// <summary>
    /// Handles every reply for requests sent by this panel. A result of 0 applies the change for
    /// the given act, a result of 1 shows strData as an alert, and any exception is only logged,
    /// leaving the UI partly updated.
    /// </summary>
    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
    {
        try
        {
            Print.printString("FamilyUI：" + "联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);
            if (result == 0)
            {
                if (act == NetHelper.ACT_ExitFaction_1759)
                {
                    ClearFamilyInfo();
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(239), 1);
                    DestroyUI();
                    UIManager.OpenUI(1501, null, null, true);
                }
                else if (act == NetHelper.ACT_AdjustPosition_1757)
                {
                    // Both the adjust reply and the transfer reply run AdjusetPosition. It tells
                    // them apart by _id_position.
                    self.AdjusetPosition();
                }
                else if (act == NetHelper.ACT_ShanRangPosition_1760)
                {
                    self.AdjusetPosition();
                }
                else if (act == NetHelper.ACT_ImpeachFamilyMaster_1770)
                {
                    // A successful impeachment makes the viewer leader. The old leader rows are
                    // demoted, and the popups are rebuilt for a leader viewer.
                    GameData.mainRole.PositionFamily = 2;
                    GameData.mainRole.Family.Name_Master = GameData.mainRole.Name;

                    //设置副族长族员为族长
                    for (var i = 0; i < self._AllHomeboy.Count; i++)
                    {
                        if (_AllHomeboy[i].homeboy.id == GameData.mainRole.Id)
                        {
                            _Homeboy temp1 = _AllHomeboy[i];
                            temp1.homeboy.id_FamilyPosition = 2;
                            _AllHomeboy[i] = temp1;
                            _label_MasterName.text = _AllHomeboy[i].homeboy.name;
                        }
                        else {
                            if (_AllHomeboy[i].homeboy.id_FamilyPosition == 2) {
                                _Homeboy temp = _AllHomeboy[i];
                                temp.homeboy.id_FamilyPosition = 0;
                                _AllHomeboy[i] = temp;
                            }
                        }
                    }

                    // The labels and popups are rebuilt from the updated positions, with the same
                    // rules that setBaseInfo uses for a leader viewer.
                    for (var i = 0; i < self._AllHomeboy.Count; i++)
                    {
                        UILabel lab_title = Tools.findObjInChild(self._AllHomeboy[i]._obj_family, "Lab-title").GetComponent<UILabel>();
                        if (self._AllHomeboy[i].homeboy.id_FamilyPosition == 0)
                        {
                            lab_title.text = "族员";
                            self._AllHomeboy[i].popupList_position.items = new List<string>() { "族长", "副族长" };
                            self._AllHomeboy[i].popupList_position.value = "族长";
                            self._AllHomeboy[i].popupList_position.gameObject.SetActive(true);
                        }
                        else if (self._AllHomeboy[i].homeboy.id_FamilyPosition == 1)
                        {
                            lab_title.text = "副族长";
                            //自己是副族长的时候
                            if (self._AllHomeboy[i].homeboy.id == GameData.mainRole.Id)
                            {
                                self._AllHomeboy[i].popupList_position.gameObject.SetActive(false);
                            }
                            else
                            {
                                self._AllHomeboy[i].popupList_position.items = new List<string>() { "族长", "族员" };
                                self._AllHomeboy[i].popupList_position.value = "族长";
                                self._AllHomeboy[i].popupList_position.gameObject.SetActive(true);
                            }
                        }
                        else if (self._AllHomeboy[i].homeboy.id_FamilyPosition == 2)
                        {
                            lab_title.text = "族长";
                            self._AllHomeboy[i].popupList_position.gameObject.SetActive(false);
                        }
                    }

                    // Edit mode is switched on and the impeach panel hidden, since the viewer now
                    // leads the family.
                    self.VisibleObj(true);

                    Tools.findObjInChild(self._obj_allFamily_parent, "Panel-accuse").SetActive(false);

                    //修改改变数据源 记事堂数据
                    for (var i = 0; i < GameData.mainRole.Family.homeboys.Length; i++)
                    {
                        // The data is updated with the same rule, and note type 24 is added for
                        // the viewer when their entry is reached.
                        if (GameData.mainRole.Family.homeboys[i].id_FamilyPosition == 2)
                        {
                            GameData.mainRole.Family.homeboys[i].id_FamilyPosition = 0;
                        }
                        else if(GameData.mainRole.Family.homeboys[i].id == GameData.mainRole.Id) {
                            GameData.mainRole.Family.homeboys[i].id_FamilyPosition = 2;
                            FamilyNoteUI.AddFamilyNote(GameData.GetServerTime(), 24, GameData.mainRole.Name);
                        }
                    }

                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(240), 1);

                    // After sorting, only the first seven rows are shown, as in AdjusetPosition.
                    sortHomeboy(_AllHomeboy);
                    for (int i = 0; i < _AllHomeboy.Count; i++)
                    {
                        int x = -355;
                        int y = 105 - i % _pageNumber * 40;
                        _AllHomeboy[i]._obj_family.transform.localPosition = Tools.GetVector3(x, y, -1);
                        if (i >= _pageNumber)
                        {
                            _AllHomeboy[i]._obj_family.SetActive(false);
                        }
                        else
                        {

                            _AllHomeboy[i]._obj_family.SetActive(true);
                        }
                    }

                }
                else if (act == NetHelper.ACT_KickHomeboy_1758)
                {

                    // The names are joined with "、" while the kicked ids are still in
                    // Family.homeboys. kickHomeboy removes them right after the note is added.
                    int[] arrHomeboy = (int[])objEx;

                    string id = string.Empty;
                    for (int i = 0; i < arrHomeboy.Length; i++)
                    {
                        if (i > 0)
                            id += "、";
                        id += GameData.mainRole.Family.GetNameByHomeboyId(arrHomeboy[i]);
                    }

                    FamilyNoteUI.AddFamilyNote(GameData.GetServerTime(), 4, id, GameData.mainRole.Name);
                    self.kickHomeboy((int[])objEx);
                    _Btn_kick.SetActive(false);
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(241), 1);
                }
                else if (act == NetHelper.ACT_getFamilyRanking_1764)
                {
                    // short.Parse throws on text that is not a number. The catch below then logs
                    // it and the placeholder stays.
                    _label_familyRanking.text = short.Parse(strData) + string.Empty;
                }
                else if (act == NetHelper.ACT_UpdateFactionInfo_1755)
                {
                    // _InputType is read at reply time. The text itself comes from objEx, because
                    // the input may have changed after the request was sent.
                    if (_InputType == 0)
                    {
                        _input_inNote.value = (string)objEx;
                        _label_inNote.text = (string)objEx;
                        GameData.mainRole.Family.InNote = (string)objEx;
                        FamilyNoteUI.AddFamilyNote(GameData.GetServerTime(), 5, GameData.mainRole.Name, "家族公告");
                    }
                    else if (_InputType == 1)
                    {
                        _input_outNote.value = (string)objEx;
                        _label_outNote.text = (string)objEx;
                        GameData.mainRole.Family.OutNote = (string)objEx;
                        FamilyNoteUI.AddFamilyNote(GameData.GetServerTime(), 5, GameData.mainRole.Name, "对外宣言");
                    }
                    else if (_InputType == 2)
                    {
                        string weixin = (string)objEx;
                        // The stored value keeps the full text, while the input and label get the
                        // 8-character shortened form with "…".
                        if (!string.IsNullOrEmpty(weixin) &&  weixin.Length > 8)
                        {
                            _input_Weixin.value = weixin.Substring(0, 8) + "…";
                            _label_weixin.text = weixin.Substring(0, 8) + "…";
                        }
                        else
                        {
                            _input_Weixin.value = weixin;
                            _label_weixin.text = weixin;
                        }

                        GameData.mainRole.Family.Weixin = (string)objEx;
                        FamilyNoteUI.AddFamilyNote(GameData.GetServerTime(), 5, GameData.mainRole.Name, "族长微信");
                    }
                    else if (_InputType == 3)
                    {
                        string qq = (string)objEx;
                        if (!string.IsNullOrEmpty(qq) && qq.Length > 8)
                        {
                            _input_QQ.value = qq.Substring(0, 8) + "…";
                            _label_qq.text = qq.Substring(0, 8) + "…";
                        }
                        else
                        {
                            _input_QQ.value = qq;
                            _label_qq.text = qq;
                        }

                        GameData.mainRole.Family.QQ = (string)objEx;
                        FamilyNoteUI.AddFamilyNote(GameData.GetServerTime(), 5, GameData.mainRole.Name, "QQ群号");
                    }
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(242), 1);
                }

            }
            else if (result == 1)
            {
                // Result 1 carries a message text from the server, which is shown as it is. Other
                // non-zero results are only logged.
                UI_Alert.ShowAlert(strData, 1);
            }
        }
        catch (System.Exception ex)
        {
            Print.printString("异常=" + ex.StackTrace);
        }
    }

    /// <summary>
    /// The handler for dialog buttons. It maps each action code to a request or a local cleanup,
    /// and always reaches the panel through FamilyUI.self.
    /// </summary>
    private class MyGameListener : GameListener
    {
        public MyGameListener(int act, string strData, object objEx = null) : base(act, strData, objEx) { }
        public override void callBack(int act, string strData, object objEx)
        {
            Print.printString("FamilyUI：子类GameListener callBack act=" + act + ",strData=" + strData + ",objEx" + objEx);
            if (_ACT_PositionAdjust_Sure == act)
            {
              
                // _id_position 2 means a leader transfer, which uses a different request from the
                // other position changes.
                if (FamilyUI.self._id_position == 2)//禅让
                {
                    FamilyUI.self.sendShanRangPosition();
                }
                else
                {
                    FamilyUI.self.sendAdjusetPosition();
                }
            }
            else if (_ACT_PositionAdjuct_Cancel == act)
            {
            }
            else if (_ACT_KickMember_Sure == act)
            {
                // The ids of rows whose toggle is checked and active are collected. With none
                // selected, an alert is shown and nothing is sent.
                int[] arrHomeboy = null;
                for (int i = 0; i < FamilyUI.self._AllHomeboy.Count; i++)
                {
                    if (FamilyUI.self._AllHomeboy[i].toggle_kick.value)
                    {
                        if (FamilyUI.self._AllHomeboy[i].toggle_kick.gameObject.activeSelf)
                        {
                            arrHomeboy = Tools.addToIntArr(arrHomeboy, FamilyUI.self._AllHomeboy[i].homeboy.id);
                        }
                    }
                }
                if (arrHomeboy != null)
                {
                    FamilyUI.self.sendKickHomeboy(arrHomeboy);

                }
                else
                {
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(238), 1);
                }
            }
            else if (_ACT_KickMember_Cancel == act)
            {
            }
            else if (_ACT_ExitFamily_Sure == act)
            {
                FamilyUI.self.sendExitFaction();
            }
            else if (_ACT_ExitFamily_Cancel == act)
            {
            }
            //弹劾族长
            else if (_ACT_Accuse_Sure == act)
            {
                FamilyUI.self.sendImpeachFamilyMaster();
            }
            else if (_ACT_Accuse_Cancel == act)
            {
            }
            else if (_ACT_ByKick_Sure == act)
            {
                // The confirm after being kicked clears the family data before destroying the
                // panel.
                FamilyUI.ClearFamilyInfo();
                FamilyUI.self.DestroyUI();

            }
        }
    }

    /// <summary>
    /// Handles server pushes about the family. It always updates the shared family data, and
    /// updates the open panel only when FamilyUI.self is non-null. It returns true for handled acts
    /// that reach their own return.
    /// </summary>
    public  class FamilyUIPushListener : Sdk.PushListener
    {
        public FamilyUIPushListener() { }

        /// <summary>
        /// Acts are matched one after another. Most branches return true, even when strData is
        /// empty.
        /// </summary>
        public override bool PushResultDo(ref  Sdk.PushListener.PushResult pushResult)
        {
       
            try
            {
                //演武结束推送
                if (pushResult.act ==Sdk.NetHelper.ACT_PushFamilyExp_417)
                {
                    if (Tools.isNull(pushResult.strData))
                    {
                        return true;
                    }

                    
                    // The pushed amount is added to the exp of FamilyState.s_family. UpFamilyGrade
                    // then reports whether the level rose, in which case the level label is
                    // refreshed.
                    FamilyState.s_family.Exp += Tools.str2int(pushResult.strData);
                    bool isUp = Family.UpFamilyGrade(FamilyState.s_family.LV);


                    if (FamilyUI.self != null)
                    {
                        FamilyUI.self.UpdateFamilyExpBar();

                        if (isUp)//升级
                        {
                            FamilyUI.self._label_familyLv.text = "Lv." + FamilyState.s_family.LV;
                        }
                    }


                }
                else if (pushResult.act == Sdk.NetHelper.ACT_PushUpdateFactionInfo_404)
                {
                    if (Tools.isNull(pushResult.strData))
                    {
                        return true;
                    }
                    JSONObject data = JSON.Load(pushResult.strData);
                    if (data != null && data.Count > 0)
                    {
                        // data[0] is the editor's member id, data[1] the field type with the same
                        // mapping as _InputType, and data[2] the new text.
                        if ((int)data[1] == 0)
                        {
                            if (FamilyUI.self != null)
                            {
                                FamilyUI.self._input_inNote.value = (string)data[2];
                                FamilyUI.self._label_inNote.text = (string)data[2];
                            }
                                // The data is updated even without a panel, so the next OpenUI
                                // shows the new text.
                                GameData.mainRole.Family.InNote = (string)data[2];
                            FamilyNoteUI.AddFamilyNote(GameData.GetServerTime(), 5, GameData.mainRole.Family.GetNameByHomeboyId((int)data[0]), "家族公告");
                        }
                        else if ((int)data[1] == 1)
                        {
                            if (FamilyUI.self != null)
                            {
                                FamilyUI.self._input_outNote.value = (string)data[2];
                                FamilyUI.self._label_outNote.text = (string)data[2];
                            }
                            GameData.mainRole.Family.OutNote = (string)data[2];
                            FamilyNoteUI.AddFamilyNote(GameData.GetServerTime(), 5, GameData.mainRole.Family.GetNameByHomeboyId((int)data[0]), "对外宣言");
                        }
                        else if ((int)data[1] == 2)
                        {
                            string weixin = (string)data[2];
                            if (FamilyUI.self != null)
                            {
                                if (!string.IsNullOrEmpty(weixin) && weixin.Length > 8)
                                {
                                    FamilyUI.self._input_Weixin.value =weixin.Substring(0, 8) + "…";
                                    FamilyUI.self._label_weixin.text = weixin.Substring(0, 8) + "…";
                                }
                                else
                                {
                                    FamilyUI.self._input_Weixin.value = weixin;
                                    FamilyUI.self._label_weixin.text = weixin;
                                }
                            }

                            GameData.mainRole.Family.Weixin = weixin;
                            FamilyNoteUI.AddFamilyNote(GameData.GetServerTime(), 5, GameData.mainRole.Family.GetNameByHomeboyId((int)data[0]), "族长微信");
                        }
                        else if ((int)data[1] == 3)
                        {
                            string qq = (string)data[2];
                            if (FamilyUI.self != null)
                            {
                                if (!string.IsNullOrEmpty(qq)  && qq.Length > 8)
                                {
                                    FamilyUI.self._input_QQ.value = qq.Substring(0, 8) + "…";
                                    FamilyUI.self._label_qq.text = qq.Substring(0, 8) + "…";
                                }
                                else
                                {
                                    FamilyUI.self._input_QQ.value = qq;
                                    FamilyUI.self._label_qq.text = qq;
                                }
                            }
                            GameData.mainRole.Family.QQ = (string)data[2];
                            FamilyNoteUI.AddFamilyNote(GameData.GetServerTime(), 5, GameData.mainRole.Family.GetNameByHomeboyId((int)data[0]), "QQ群号");
                        }
                    }
                    return true;
                }
                else if (pushResult.act == Sdk.NetHelper.ACT_PushByKick_413)
                {
                    JSONObject data = JSON.Load(pushResult.strData);
                    // The kick notice is shown only when the family tab is open, or the notepad
                    // tab with its panel present. Its confirm clears the family data and destroys
                    // the panel. Without an open panel, the data is cleared at once.
                    if (FamilyUI.self != null && FamilyUI._familyState == FamilyState.STATE_FamilyUI._STATE_family)
                    {
                        UI_Alert.ShowInfo("提示", "您已被[ffff00]"+(string)data[3]+"[-]踢出[ffff00]"+(string)data[1] +"[-]家族|将自动退出家族地图。", new MyGameListener(_ACT_ByKick_Sure, "确定"));
                    }
                    else if (FamilyUI.self != null && FamilyUI._familyState == FamilyState.STATE_FamilyUI._STATE_notepad)
                    {
                        if (FamilyNoteUI.GetInstance() != null)
                        {
                            UI_Alert.ShowInfo("提示", "您已被[ffff00]" + (string)data[3] + "[-]踢出[ffff00]" + (string)data[1] + "[-]家族|将自动退出家族地图。", new MyGameListener(_ACT_ByKick_Sure, "确定"));
                        }
                    }
                    else
                    {
                        // This branch also covers an open panel in the family-list tab, where the
                        // data is cleared without a dialog.
                        FamilyUI.ClearFamilyInfo();
                    }
                    return true;
                }
                else if (pushResult.act == Sdk.NetHelper.ACT_PushKickHomeboy_407)//剔除家族成员
                {
                    if (Tools.isNull(pushResult.strData))
                    {
                        return true;
                    }
                    JSONObject data = JSON.Load(pushResult.strData);
                    // data[0] is the member who kicked and data[1] the array of kicked ids. The
                    // kicker's name is looked up in FamilyState.s_family.
                    string name = FamilyState.s_family.GetNameByHomeboyId((int)data[0]);
                    // With a panel open, kickHomeboy removes both the rows and the data entries.
                    // Without one, only the data entries are removed below.
                    if (FamilyUI.self != null)
                    {
                        int[] arrHomeboy = null;
                        string id = string.Empty;
                        for (int i = 0; i < data[1].Count; i++)
                        {
                            arrHomeboy = Tools.addToIntArr(arrHomeboy, (int)data[1][i]);
                            if (i > 0)
                                id += "、";
                            id += GameData.mainRole.Family.GetNameByHomeboyId((int)data[1][i]);
                        }
                        FamilyUI.self.kickHomeboy(arrHomeboy);
                        FamilyNoteUI.AddFamilyNote(GameData.GetServerTime(), 4, id, name);

                    }
                    else
                    {
                        string id = string.Empty;
                        for (int i = 0; data[1] != null && i < data[1].Count; i++)
                        {
                            if (i > 0)
                                id += "、";

                            id += GameData.mainRole.Family.GetNameByHomeboyId((int)data[1][i]);

                            Family.RemoveHomeboy(ref GameData.mainRole.Family.homeboys, (int)data[1][i]);
                        }

                        FamilyNoteUI.AddFamilyNote(GameData.GetServerTime(), 4, id, name);
                    }
                    return true;
                }
                else if (pushResult.act == Sdk.NetHelper.ACT_PushImpeachFamilyMaster_408)//弹劾族长
                {
                    if (Tools.isNull(pushResult.strData))
                    {
                        return true;
                    }
                    JSONObject data = JSON.Load(pushResult.strData);

                    // data[0] is the member recorded in a type-2 note and removed from the family.
                    // data[1], when present, is the member who becomes leader.
                    FamilyNoteUI.AddFamilyNote(GameData.GetServerTime(), 2, GameData.mainRole.Family.GetNameByHomeboyId((int)data[0]));

                    if (FamilyUI.self != null)
                    {

                        if (data.Count >= 2)//族长禅让
                        {
                            // When the viewer is the new leader, the popups are rebuilt for a
                            // leader viewer and edit mode is switched on. Otherwise only the new
                            // leader's row and the leader name label change.
                            if (GameData.mainRole.Id == (int)data[1])
                            {
                                GameData.mainRole.PositionFamily = 2;
                                GameData.mainRole.Family.Name_Master = GameData.mainRole.Name;


                                for (var i = 0; i < FamilyUI.self._AllHomeboy.Count; i++)
                                {
                                    if (FamilyUI.self._AllHomeboy[i].homeboy.id == (int)data[1])
                                    {
                                        _Homeboy temp1 = FamilyUI.self._AllHomeboy[i];
                                        temp1.homeboy.id_FamilyPosition = 2;
                                        FamilyUI.self._AllHomeboy[i] = temp1;
                                        FamilyUI.self._label_MasterName.text = FamilyUI.self._AllHomeboy[i].homeboy.name;
                                        break;
                                    }
                                }

                                for (var i = 0; i < FamilyUI.self._AllHomeboy.Count; i++)
                                {
                                    UILabel lab_title = Tools.findObjInChild(FamilyUI.self._AllHomeboy[i]._obj_family, "Lab-title").GetComponent<UILabel>();
                                    if (FamilyUI.self._AllHomeboy[i].homeboy.id_FamilyPosition == 0)
                                    {
                                        lab_title.text = "族员";
                                        FamilyUI.self._AllHomeboy[i].popupList_position.items = new List<string>() { "族长", "副族长" };
                                        FamilyUI.self._AllHomeboy[i].popupList_position.value = "族长";
                                        FamilyUI.self._AllHomeboy[i].popupList_position.gameObject.SetActive(true);
                                    }
                                    else if (FamilyUI.self._AllHomeboy[i].homeboy.id_FamilyPosition == 1)
                                    {
                                        lab_title.text = "副族长";
                                        //自己是副族长
                                        if (FamilyUI.self._AllHomeboy[i].homeboy.id == GameData.mainRole.Id)
                                        {
                                            FamilyUI.self._AllHomeboy[i].popupList_position.gameObject.SetActive(false);
                                        }
                                        else
                                        {
                                            FamilyUI.self._AllHomeboy[i].popupList_position.items = new List<string>() { "族长", "族员" };
                                            FamilyUI.self._AllHomeboy[i].popupList_position.value = "族长";
                                            FamilyUI.self._AllHomeboy[i].popupList_position.gameObject.SetActive(true);
                                        }
                                    }
                                    else if (FamilyUI.self._AllHomeboy[i].homeboy.id_FamilyPosition == 2)
                                    {
                                        lab_title.text = "族长";
                                        FamilyUI.self._AllHomeboy[i].popupList_position.gameObject.SetActive(false);
                                    }
                                }
                                FamilyUI.self.VisibleObj(true);
                                Tools.findObjInChild(FamilyUI.self._obj_allFamily_parent, "Panel-accuse").SetActive(false);
                            }
                            else//修改他人职位
                            {
                                for (int i = 0; i < FamilyUI.self._AllHomeboy.Count; i++)
                                {
                                    if (FamilyUI.self._AllHomeboy[i].homeboy.id == (int)data[1])
                                    {
                                        _Homeboy temp1 = FamilyUI.self._AllHomeboy[i];
                                        temp1.homeboy.id_FamilyPosition = 2;
                                        FamilyUI.self._AllHomeboy[i] = temp1;

                                        FamilyUI.self._label_MasterName.text = FamilyUI.self._AllHomeboy[i].homeboy.name;
                                        break;
                                    }
                                }
                            }

                            //数据
                            for (var i = 0; GameData.mainRole.Family != null && i < GameData.mainRole.Family.homeboys.Length; i++)
                            {
                                if (GameData.mainRole.Family.homeboys[i].id == (int)data[1])
                                {
                                    GameData.mainRole.Family.Name_Master = GameData.mainRole.Family.homeboys[i].name;
                                    GameData.mainRole.Family.homeboys[i].id_FamilyPosition = 2;
                                    break;
                                }
                            }

                        }

                        // The row and data entry of data[0] are removed after the leader change
                        // has been applied.
                        FamilyUI.self.kickHomeboy(new int[] { (int)data[0] });
                    }
                    else
                    {
                        // Without a panel, data[0] is removed from the data and the new leader is
                        // set there, including the viewer's own position when it matches.
                        Family.RemoveHomeboy(ref GameData.mainRole.Family.homeboys, (int)data[0]);

                        if (data.Count >= 2)//族长禅让
                        {
                            for (var i = 0; GameData.mainRole.Family != null && i < GameData.mainRole.Family.homeboys.Length; i++)
                            {
                                if (GameData.mainRole.Family.homeboys[i].id == (int)data[1])
                                {
                                    GameData.mainRole.Family.Name_Master = GameData.mainRole.Family.homeboys[i].name;
                                    GameData.mainRole.Family.homeboys[i].id_FamilyPosition = 2;

                                    if (GameData.mainRole.Id == (int)data[1])
                                    {
                                        GameData.mainRole.PositionFamily = 2;
                                        GameData.mainRole.Family.Name_Master = GameData.mainRole.Name;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    return true;
                }
                else if (pushResult.act == Sdk.NetHelper.ACT_PushShanRangPosition_416)//禅让
                {
                    // The new leader id arrives as plain text, not JSON. int.Parse throws on
                    // anything else, which the catch logs.
                    int newMasterId = int.Parse(pushResult.strData);
                    if (FamilyUI.self != null)
                    {
                        for (int i = 0; i < FamilyUI.self._AllHomeboy.Count; i++)
                        {
                            // The new leader's id arrives as plain text, parsed once above.
                            if (FamilyUI.self._AllHomeboy[i].homeboy.id == newMasterId)
                            {
                                _Homeboy temp1 = FamilyUI.self._AllHomeboy[i];
                                temp1.homeboy.id_FamilyPosition = 2;
                                FamilyUI.self._AllHomeboy[i] = temp1;

                                FamilyUI.self._label_MasterName.text = FamilyUI.self._AllHomeboy[i].homeboy.name;
                            }
                            else
                            {
                                if (FamilyUI.self._AllHomeboy[i].homeboy.id_FamilyPosition == 2)
                                {
                                    _Homeboy temp = FamilyUI.self._AllHomeboy[i];
                                    temp.homeboy.id_FamilyPosition = 0;
                                    FamilyUI.self._AllHomeboy[i] = temp;
                                }
                            }
                        }

                        // The popups are rebuilt from the positions after the change, for every
                        // row that is not the leader.
                        for (int i = 0; i < FamilyUI.self._AllHomeboy.Count; i++)
                        {
                            UILabel lab_title = Tools.findObjInChild(FamilyUI.self._AllHomeboy[i]._obj_family, "Lab-title").GetComponent<UILabel>();
                            if (FamilyUI.self._AllHomeboy[i].homeboy.id_FamilyPosition == 0)
                            {
                                lab_title.text = "族员";
                                FamilyUI.self._AllHomeboy[i].popupList_position.items = new List<string>() { "族长", "副族长" };
                                FamilyUI.self._AllHomeboy[i].popupList_position.value = "族长";
                                FamilyUI.self._AllHomeboy[i].popupList_position.gameObject.SetActive(true);
                            }
                            else if (FamilyUI.self._AllHomeboy[i].homeboy.id_FamilyPosition == 1)
                            {
                                lab_title.text = "副族长";
                                //自己是副族长
                                if (FamilyUI.self._AllHomeboy[i].homeboy.id == GameData.mainRole.Id)
                                {
                                    FamilyUI.self._AllHomeboy[i].popupList_position.gameObject.SetActive(false);
                                }
                                else
                                {
                                    FamilyUI.self._AllHomeboy[i].popupList_position.items = new List<string>() { "族长", "族员" };
                                    FamilyUI.self._AllHomeboy[i].popupList_position.value = "族长";
                                    FamilyUI.self._AllHomeboy[i].popupList_position.gameObject.SetActive(true);
                                }
                            }
                            else if (FamilyUI.self._AllHomeboy[i].homeboy.id_FamilyPosition == 2)
                            {
                                lab_title.text = "族长";
                                FamilyUI.self._AllHomeboy[i].popupList_position.gameObject.SetActive(false);
                            }
                        }

                    }

                    // Note type 24 is added for the new leader, and any other entry holding
                    // position 2 drops to member.
                    for (int i = 0; GameData.mainRole.Family != null && i < GameData.mainRole.Family.homeboys.Length; i++)
                    {
                        if (GameData.mainRole.Family.homeboys[i].id == newMasterId)
                        {
                            GameData.mainRole.Family.Name_Master = GameData.mainRole.Family.homeboys[i].name;
                            GameData.mainRole.Family.homeboys[i].id_FamilyPosition = 2;

                            FamilyNoteUI.AddFamilyNote(GameData.GetServerTime(), 24, GameData.mainRole.Family.homeboys[i].name);
                        }
                        else if (GameData.mainRole.Family.homeboys[i].id_FamilyPosition == 2)
                        {
                            GameData.mainRole.Family.homeboys[i].id_FamilyPosition = 0;
                        }
                    }

                    return true;
                }
                else if (pushResult.act == Sdk.NetHelper.ACT_PushShanRangHomeboy_409)//原来的族长禅让他族员变为族长
                {
                    if (Tools.isNull(pushResult.strData))
                    {
                        return true;
                    }
                    int newMasterId = int.Parse(pushResult.strData);



                    // The note is added before Name_Master is overwritten, so it records the old
                    // leader's name and the new one.
                    for (var i = 0; i < GameData.mainRole.Family.homeboys.Length; i++)
                    {
                        if (GameData.mainRole.Family.homeboys[i].id_FamilyPosition == 2)
                        {
                            GameData.mainRole.Family.homeboys[i].id_FamilyPosition = 0;
                        }
                        else if (GameData.mainRole.Family.homeboys[i].id == newMasterId)
                        {
                            GameData.mainRole.Family.homeboys[i].id_FamilyPosition = 2;
                            FamilyNoteUI.AddFamilyNote(GameData.GetServerTime(), 23, GameData.mainRole.Family.Name_Master, GameData.mainRole.Family.homeboys[i].name);
                            GameData.mainRole.Family.Name_Master = GameData.mainRole.Family.homeboys[i].name;
                        }
                    }
                    // The viewer's own position is updated before PushShanRang runs, although
                    // PushShanRang itself checks only the id.
                    if (GameData.mainRole.Id == newMasterId)
                    {
                        GameData.mainRole.PositionFamily = 2;
                    }

                    if (FamilyUI.self != null)
                    {
                        FamilyUI.self.PushShanRang(newMasterId);
                    }
                    return true;
                }
                else if (pushResult.act == Sdk.NetHelper.ACT_PushAdjustPosition_406)//调整职位
                {
                    if (Tools.isNull(pushResult.strData))
                    {
                        return true;
                    }

                    // data[0] is the member id and data[1] the new position. Fewer than two
                    // entries ends the push without any change.
                    JSONObject data = JSON.Load(pushResult.strData);
                    if (data != null && data.Count >= 2)
                    {
                        for (int i = 0; i < GameData.mainRole.Family.homeboys.Length; i++)
                        {
                            if (GameData.mainRole.Family.homeboys[i].id == (int)data[0])
                            {
                                GameData.mainRole.Family.homeboys[i].id_FamilyPosition = (int)data[1];

                                if ((int)data[1] == 0)
                                {
                                    FamilyNoteUI.AddFamilyNote(GameData.GetServerTime(), 25, GameData.mainRole.Family.Name_Master, GameData.mainRole.Family.homeboys[i].name, "族员");
                                }
                                else if ((int)data[1] == 1)
                                {
                                    FamilyNoteUI.AddFamilyNote(GameData.GetServerTime(), 25, GameData.mainRole.Family.Name_Master, GameData.mainRole.Family.homeboys[i].name, "副族长");
                                }
                                break;
                            }
                        }

                        //用来控制登陆时族长经常登陆
                        if (GameData.mainRole.Id == (int)data[0])
                        {
                            GameData.mainRole.PositionFamily = (int)data[1];
                        }


                        // The panel is updated after the data, so PushAdjustPosition sees the
                        // role's new PositionFamily.
                        if (FamilyUI.self != null)
                        {
                            FamilyUI.self.PushAdjustPosition(data);
                        }

                    }
                    return true;
                }
                else if (pushResult.act == Sdk.NetHelper.ACT_PushFamilyCapital_427)
                {
                    if (Tools.isNull(pushResult.strData))
                    {
                        return true;
                    }
                    if (FamilyState.s_family != null)
                    {
                        // The capital is added only when FamilyState.s_family exists. The money
                        // label is refreshed only when the panel is open.
                        FamilyState.s_family.AddCapital(Tools.str2int(pushResult.strData), 427, 1, "增加家族资源");

                       
                        if (FamilyUI.self != null)
                        {
                            FamilyUI.self._label_familyMoney.text = FamilyState.s_family.Capital + string.Empty;
                        }
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                Sdk.Print.printException(ex);
            }
            // Reached after an exception, for an act not listed here, and after the family-exp
            // branch, which has no return of its own.
            return false;
        }
    }
    #endregion
}
