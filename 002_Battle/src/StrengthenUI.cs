/*
 * Builds a two-column panel of feature groups: a left column of group titles and a right column of
 * entry rows, both cloned from hidden templates when the panel wakes. Rows are stored per group
 * number in a dictionary, and curIndex names the group whose rows are visible. Clicking a title
 * hides that group, restyles every title and shows the chosen group. A row whose feature is open
 * keeps an open button; clicking it reads the feature number back out of the row name and opens
 * that UI by id. Touches arrive through TouchCenter once Awake has registered the panel.
 */
using System.Collections.Generic;
using Sdk;
using UnityEngine;

public class StrengthenUI : UI, TouchListener
{
    private const string TAG = "StrengthenUI：";
    /// <summary>
    /// Set at the end of Awake and cleared in DestroyUI; OpenUI and GetInstance hand out this
    /// value, so they see the panel only after its Awake has run.
    /// </summary>
    private static StrengthenUI self;
    private UIButton _btn_Close;//关闭按钮
    private GameObject Clone_ObjTitle;//克隆Label标题
    private GameObject Clone_ObjContent;//克隆Label内容
    private Transform transform_left;//标题容器
    private Transform transform_right;//内容容器
    /// <summary>
    /// Keys are the group numbers from numArr_strengthenItem. A row whose group number is not a key
    /// is logged and never created. OnMyClick indexes this dictionary with curIndex, so curIndex
    /// has to be one of these keys.
    /// </summary>
    private Dictionary<int, List<GameObject>> strengthenItem = new Dictionary<int, List<GameObject>>();//加强界面的Item，主键为变强编号
    private List<GameObject> titleItem = new List<GameObject>();//标题Item
    private GameObject curObjTitle;//当前标题
    /// <summary>
    /// Starts at 1, so at build time only the rows of group 1 stay active.
    /// </summary>
    private int curIndex = (int)STATE_BagUI._STATE_main;//当前变强编号

    /// <summary>
    /// Returns self, which is assigned by Awake of the newly made panel; UISet ties the panel to id
    /// and preUI.
    /// </summary>
    public static UI OpenUI(int id, UI preUI = null, object objEx = null)
    {
        GameObject _panelStrengthen = UIManager.MakeUI("UI/Prefabs/Panel-StrengthenUI", GameRoot.root_AllUI);
        _panelStrengthen.name = "Panel-StrengthenUI";
        UIManager.UISet(id, self, preUI);
        return self;
    }

    public enum STATE_BagUI//状态机
    {
        _STATE_main = 1,
        _STATE_equip = 2,
        _STATE_item = 3,
        _STATE_task = 4,
        _STATE_other = 5,
    };

    //初始化变强数据
    private void Init()
    {
        // When numArr_strengthenItem is null, nothing is cloned, the templates stay as they are,
        // and only state is reset.
        if (FunctionModule.numArr_strengthenItem != null)
        {
            for (int i = 0; i < FunctionModule.numArr_strengthenItem.Length; i++)
            {
                // Titles stack downward 50 units apart: i = 0 sits at 0 and i = 2 at -100.
                int dy = (-i) * 50;//纵坐标增量
                if (!strengthenItem.ContainsKey(FunctionModule.numArr_strengthenItem[i]))
                {
                    strengthenItem[FunctionModule.numArr_strengthenItem[i]] = new List<GameObject>();
                }
                GameObject temp_Title = Tools.Instantiate(Clone_ObjTitle, transform_left, Tools.GetVector3(0, dy, -1), Clone_ObjTitle.transform.localScale);//实例化标题
                temp_Title.name = "ItemTitle-" + FunctionModule.numArr_strengthenItem[i];//修改对象名称
                temp_Title.transform.Find("Label").GetComponent<UILabel>().text = FunctionModule.nameArr_strengthenItem[i];
                titleItem.Add(temp_Title);
                // The first title gets the selected look: sprite menubg_pub05 at width 150 with
                // black text.
                if (0 == i)
                {
                    curObjTitle = temp_Title;
                    UISprite tempSprite = curObjTitle.transform.Find("Sprite").GetComponent<UISprite>();
                    tempSprite.spriteName = "menubg_pub05";
                    tempSprite.width = 150;
                    curObjTitle.transform.Find("Label").GetComponent<UILabel>().color = Color.black;
                }
            }
            // The template is hidden only after every title is cloned, so it does not linger as an
            // extra visible row.
            Clone_ObjTitle.SetActive(false);//克隆体隐藏

            // The null check is part of the loop condition, so a missing feature list just
            // produces no rows.
            for (int i = 0; FunctionModule.functionModules_Strengthen != null && i < FunctionModule.functionModules_Strengthen.Length; i++)
            {
                if (strengthenItem.ContainsKey(FunctionModule.functionModules_Strengthen[i].StrengthenItemNum))
                {
                    // Rows in a group stack 76 units apart, starting 18 above the origin: the
                    // first row (count 0) goes at 18, the second at -58 and the third at -134.
                    int dy = -(strengthenItem[FunctionModule.functionModules_Strengthen[i].StrengthenItemNum].Count * 76 - 18);//纵坐标增量
                    GameObject temp_Content = Tools.Instantiate(Clone_ObjContent, transform_right, Tools.GetVector3(0, dy, -1), Clone_ObjContent.transform.localScale);//实例化内容
                    // The name ends in the feature number, which OnMyClick later splits out after
                    // the '-' to choose the UI to open.
                    temp_Content.name = "ContentItem-" + FunctionModule.functionModules_Strengthen[i].Number;//修改对象名称
                    temp_Content.transform.Find("Lab-name").GetComponent<UILabel>().text = FunctionModule.functionModules_Strengthen[i].FmName;
                    temp_Content.transform.Find("Lab-note").GetComponent<UILabel>().text = FunctionModule.functionModules_Strengthen[i].Notes[2];

                    // A null result keeps the open button and hides the open label. Any other
                    // string replaces the button and icon with that text, so the row offers
                    // nothing to click.
                    string desc = FunctionModule.CheckFunctionOpen(GameData.mainRole, FunctionModule.functionModules_Strengthen[i].Number);
                    if (null == desc)
                    {
                        temp_Content.transform.Find("Lab-open").gameObject.SetActive(false);
                        temp_Content.transform.Find("bg").GetComponent<UISprite>().spriteName = "menubg_pub31";
                    }
                    else
                    {
                        temp_Content.transform.Find("Btn-open").gameObject.SetActive(false);
                        temp_Content.transform.Find("Sprite").gameObject.SetActive(false);
                        temp_Content.transform.Find("Lab-open").GetComponent<UILabel>().text = desc;
                    }
                    if (curIndex != FunctionModule.functionModules_Strengthen[i].StrengthenItemNum)
                    {
                        temp_Content.SetActive(false);
                    }
                    
                    strengthenItem[FunctionModule.functionModules_Strengthen[i].StrengthenItemNum].Add(temp_Content);
                }
                else
                {
                    Print.printString("不存在的变强编号 = " + FunctionModule.functionModules_Strengthen[i].StrengthenItemNum);
                }
            }
            Clone_ObjContent.SetActive(false);
        }
        state = STATE_BagUI._STATE_main;
    }

    public static STATE_BagUI state;

    // 得到当前已经打开的"Panel-StrengthenUI"面板
    public static StrengthenUI GetInstance()
    {
        return self;
    }

    //Awake在构造之后执行
    void Awake()
    {
        _btn_Close = Tools.findObjInChild(gameObject, "Btn-close").GetComponent<UIButton>();
        Transform clone = transform.Find("Clone");
        Clone_ObjTitle = clone.Find("Title-Item").gameObject;
        Clone_ObjContent = clone.Find("Content-Item").gameObject;
        transform_left = transform.Find("Panel-Left");
        transform_right = transform.Find("Panel-Right");

        Init();

        self = this;
        TouchCenter.registerListener(this);
    }

    //销毁界面
    public override void DestroyUI()
    {
        // The rows are dropped before the base teardown; self is cleared afterwards, so
        // GetInstance returns null once the panel is gone.
        strengthenItem = null;
        base.DestroyUI();
        self = null;
    }

    //这里只带GameObject参数的函数，UITouchListener接口的OnPress()以及OnClick()函数不会被调用
    public bool OnMyPress(GameObject gameObject)
    {
        return false;
    }
    /// <summary>
    /// Returns true when the click is consumed. While a network request is waiting for its result,
    /// every click is swallowed.
    /// </summary>
    public bool OnMyClick(GameObject sender)
    {
        if (GameData.httpSender.NetNeedWaitResult())
        {
            return true;
        }
        Print.printString("加强界面上点击的名称=" + sender.name);
        // Checked before the prefix tests, because the close button's name "Btn-close" also starts
        // with "Btn".
        if (sender == _btn_Close.gameObject)
        {
            DestroyUI();
            return true;
        }
        if(sender.name.StartsWith("ItemTitle"))
        {
            // Clicking the title that is already selected changes nothing.
            if (null != curObjTitle && curObjTitle != sender)
            {
                for (int i = 0; i < strengthenItem[curIndex].Count; i++)
                {
                    strengthenItem[curIndex][i].SetActive(false);
                }
                for (int i = 0; null != titleItem && i < titleItem.Count; i++)
                {
                    if (sender == titleItem[i])
                    {
                        UISprite tempSprite = titleItem[i].transform.Find("Sprite").GetComponent<UISprite>();
                        tempSprite.spriteName = "menubg_pub05";
                        // The chosen title gets menubg_pub05 at width 153 with black text, and
                        // every other title gets menubg_pub13 at width 147 with white text.
                        // curIndex is parsed from the title name, so "ItemTitle-3" gives 3.
                        tempSprite.width = 153;
                        titleItem[i].transform.Find("Label").GetComponent<UILabel>().color = Color.black;
                        curIndex = Tools.str2int(Tools.splitStr(titleItem[i].name, "-")[1]);
                        curObjTitle = sender;
                    }
                    else
                    {
                        UISprite tempSprite = titleItem[i].transform.Find("Sprite").GetComponent<UISprite>();
                        tempSprite.spriteName = "menubg_pub13";
                        tempSprite.width = 147;
                        titleItem[i].transform.Find("Label").GetComponent<UILabel>().color = Color.white;
                    }
                }
                // Runs after the title loop, so it shows the group of the newly chosen title.
                for (int i = 0; i < strengthenItem[curIndex].Count; i++)
                {
                    strengthenItem[curIndex][i].SetActive(true);
                }
            }
            return true;
        }

        if (sender.name.StartsWith("Btn"))
        {
            // Only rows of the visible group are searched. A Btn-prefixed sender that matches none
            // of them is still reported as handled.
            for (int i = 0; i < strengthenItem[curIndex].Count; i++)
            {
                if (sender == strengthenItem[curIndex][i].transform.Find("Btn-open").gameObject)
                {
                    int num = Tools.str2int(Tools.splitStr(strengthenItem[curIndex][i].name, "-")[1]);
                    object arg = null;
                    // Feature numbers 309 and 312 are opened with false as the extra argument;
                    // every other number gets null.
                    if (num == 309
                        || num == 312)
                    {
                        arg = false;
                    }
                    UIManager.OpenUI(num, this, arg, true);
                    break;
                }
            }
            return true;
        }
        return false;
    }
}
