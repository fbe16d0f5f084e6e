/*
 * Runs an in-game debug panel whose child "List" holds rows named "Item<N>", each with a Lab-Name
 * label and optional inputs and an OK button. Awake writes the toggle rows' labels from static
 * flags and caches the labels that Update rewrites every frame with countdowns and values read
 * from GameData.mainRole. Clicks come in through TouchListener. OnMyClick parses N from the
 * clicked button's parent row and runs that row's action, which flips a static flag, sends a
 * request or drives game systems, and then usually closes the panel. The gift-code row sends a
 * binary request whose reply comes back through callBack.
 */
using System;
using System.Collections.Generic;
using TinyJSON;
using UnityEngine;

using Sdk;

public class UI_Debug : MonoBehaviour, NetListener, NetListenerEx, TouchListener
{
    /// <summary>
    /// Prefix for every log line this class prints.
    /// </summary>
    private const string TAG = "UI_Debug ";

    static string pfbName = "UI_Debug";
    /// <summary>
    /// The open panel instance, set in Awake and cleared in CloseUI; OpenUI checks it so it builds
    /// no second panel while one is open.
    /// </summary>
    static UI_Debug self;

    /// <summary>
    /// Parent of all rows; both Awake and Update look rows up under it.
    /// </summary>
    Transform tm_List;

    /**
     *  是否随机遇敌
     */
    public static bool isRandomEnemyBattle = true;

    /**
     *  剧情、强引导不联网
     */
    public static bool isNoHttpNet;

    /**
     *  是否跳过剧情条件
     */
    public static bool isNoCheckEventCond;

    /**
     *  测试场景模式
     */
    public static bool dcSceneEnabled;

    /// <summary>
    /// Cached by Awake from the row whose name starts with "时间增长数值". Update writes these three
    /// labels every frame without null checks, so the prefab must contain that row with its Lab-TL,
    /// Lab_ProducePoint and Lab_ActivePoint children.
    /// </summary>
    UILabel _lab_Tl;
    UILabel _lab_homeProducePoint;
    UILabel _lab_homeActivePoint;

    /// <summary>
    /// Cached from the "游戏BUFF1" row's Lab-1 child. Update sets it only while Buff_MoreExp and its
    /// timer both exist; otherwise it keeps its last text.
    /// </summary>
    UILabel _lab_buff_moreExp;

    /// <summary>
    /// Builds the panel from its prefab under GameRoot.root_AllUI and names it after the prefab; it
    /// does nothing while self is set.
    /// </summary>
    public static void OpenUI()
    {
        if (self == null)
        {
            GameObject go = UIManager.MakeUI("UI/Prefabs/" + pfbName, GameRoot.root_AllUI);
            go.name = pfbName;
        }
    }

    void Awake()
    {
        // Registering here pairs with the unregister in CloseUI.
        self = this;
        TouchCenter.registerListener(this);

        tm_List = transform.Find("List");

        // Looks rows up by name from Item1 to Item100, skipping missing numbers and rows without
        // Lab-Name, so the numbering can have gaps. The flags are static and outlive the panel, so
        // each reopen rewrites a label, found by its text prefix, to show the flag's current
        // value.
        for (int i = 0; i < 100; i++)
        {
            Transform tm = tm_List.Find("Item" + (i + 1));
            if (tm != null)
            {
                var tmName = tm.Find("Lab-Name");
                if (tmName == null)
                {
                    continue;
                }

                UILabel labName = tmName.GetComponent<UILabel>();
                if (labName.text.StartsWith("跳过剧情条件"))
                {
                    labName.text = "跳过剧情条件=" + isNoCheckEventCond;
                }
                else if (labName.text.StartsWith("不联网"))
                {
                    labName.text = "不联网=" + isNoHttpNet;
                }
                else if (labName.text.StartsWith("遇敌"))
                {
                    labName.text = "遇敌=" + isRandomEnemyBattle;
                }
                else if (labName.text.StartsWith("时间增长数值"))
                {
                    _lab_Tl = tm.transform.Find("Lab-TL").GetComponent<UILabel>();
                    _lab_homeProducePoint = tm.transform.Find("Lab_ProducePoint").GetComponent<UILabel>();
                    _lab_homeActivePoint = tm.transform.Find("Lab_ActivePoint").GetComponent<UILabel>();
                }
                else if (labName.text.StartsWith("游戏BUFF1"))
                {
                    _lab_buff_moreExp = tm.transform.Find("Lab-1").GetComponent<UILabel>();
                }
            }
        }
    }
    void Update()
    {
        // Scans every active row each frame. The reset row shows the remaining time of
        // GameData.myTime_ResetDataAtZeroPoint in its Lab_Time label and is left alone while that
        // timer is null.
        for (int i = 0; i < tm_List.childCount; i++)
        {
            Transform tm = tm_List.GetChild(i);
            if (tm.gameObject.activeSelf && tm.Find("Lab-Name") != null)
            {
                UILabel labName = tm.Find("Lab-Name").GetComponent<UILabel>();
                if (labName.text.StartsWith("重置日常数据") && GameData.myTime_ResetDataAtZeroPoint != null)
                {
                    labName = tm.Find("Lab_Time").GetComponent<UILabel>();
                    labName.text = GameData.myTime_ResetDataAtZeroPoint.GetTimeStr(1);
                }
            }
        }

        // A null _myTime means no refill countdown is running, and the label shows the value as at
        // its maximum. Otherwise it shows the countdown followed by the current value.
        if (GameData.mainRole.addTlValueByMyTime._myTime == null)
        {
            _lab_Tl.text = "体力已到最大值：" + GameData.mainRole.CurTl;
        }
        else
        {
            _lab_Tl.text = GameData.mainRole.addTlValueByMyTime._myTime.GetTimeStr(0) + "  体力：" + GameData.mainRole.CurTl;
        }

        // Each home-point label has three states: holder null (feature not opened), holder's
        // _myTime null (at maximum), or a running countdown.
        if (GameData.mainRole.addPetHameActivePointByMyTime == null)
        {
            _lab_homeActivePoint.text = "家园行动点数功能未开启";
        }
        else if (GameData.mainRole.addPetHameActivePointByMyTime._myTime == null)
        {
            _lab_homeActivePoint.text = "家园行动点数已到最大值：" + GameData.mainRole.PetHomeActionValue;
        }
        else
        {
            _lab_homeActivePoint.text = GameData.mainRole.addPetHameActivePointByMyTime._myTime.GetTimeStr(0) + "  家园行动点数：" + GameData.mainRole.PetHomeActionValue;
        }

        if (GameData.mainRole.addPetHameProductPointByMyTime == null)
        {
            _lab_homeProducePoint.text = "家园生产点数功能未开启";
        }
        else if (GameData.mainRole.addPetHameProductPointByMyTime._myTime == null)
        {
            _lab_homeProducePoint.text = "家园生产点数已到最大值：" + GameData.mainRole.PetHomeProducePoint;
        }
        else
        {
            _lab_homeProducePoint.text = GameData.mainRole.addPetHameProductPointByMyTime._myTime.GetTimeStr(0) + "  家园生产点数：" + GameData.mainRole.PetHomeProducePoint;
        }
        if (GameData.mainRole.Buff_MoreExp != null)
        {
            if (GameData.mainRole.Buff_MoreExp.MyTime != null)
            {
                _lab_buff_moreExp.text = "双倍符BUFF:" + GameData.mainRole.Buff_MoreExp.MyTime.GetTimeStr(0);
            }
        }
    }

    /// <summary>
    /// Returns true for the buttons handled here, whose names start with Btn-Close or Btn-Ok, and
    /// false for any other object.
    /// </summary>
    public bool OnMyClick(GameObject obj)
    {
        if (obj.name.StartsWith("Btn-Close"))
        {
            CloseUI();
            return true;
        }
        if (obj.name.StartsWith("Btn-Ok"))
        {
            UILabel labName = null;

            if (obj.transform.parent.Find("Lab-Name") != null)
            {
                labName = obj.transform.parent.Find("Lab-Name").GetComponent<UILabel>();
            }

            // The row number is the parent's name after its first four characters, e.g. "Item11"
            // gives "11", which parses to 11. A name whose remainder is not a number makes
            // int.Parse throw.
            int what = int.Parse(obj.transform.parent.name.Substring(4));

            if (what == 11)
            {
                UIInput input = obj.transform.parent.Find("Input").GetComponent<UIInput>();
                SendGetGiftBag(input.value);
            }
            else if (what == 1)
            {
                // The map jump is refused while FollowTarget is set, and the parsed map number
                // must be positive.
                if (GameData.mainRole.FollowTarget == null)
                {
                    UIInput input = obj.transform.parent.Find("Input").GetComponent<UIInput>();
                    int mapNum = Tools.str2int(input.value);
                    if (mapNum > 0)
                    {
                        Games.Game.GetInstance().SendChangeMap_Debug(mapNum);
                    }
                    else
                    {
                        UI_Alert.ShowAlert("输入错误的地图编号=" + input.value);
                    }
                }
                else
                {
                    UI_Alert.ShowAlert("请先离队");
                }
                // Runs whether or not the jump happened, logging how many push listeners the
                // socket client holds and then each one.
                List<PushListener> list = SocketClient.getInstance().GetListenerArr();
                Print.printWarning(TAG + "接收推送的监听有" + list.Count + "个");
                for (int i = 0; i < list.Count; i++)
                {
                    Print.printString(TAG + "分别有" + list[i]);
                }
            }
            else if (what == 5)
            {
                // Rows 5, 6 and 7 write to labName, so those rows need a Lab-Name child.
                isNoCheckEventCond = !isNoCheckEventCond;
                labName.text = "跳过剧情条件=" + isNoCheckEventCond;
            }
            else if (what == 6)
            {
                isNoHttpNet = !isNoHttpNet;
                labName.text = "不联网=" + isNoHttpNet;

                if (isNoHttpNet)
                {
                    MGRChat.AddSystemMessage("禁用网络发送");
                }
                else
                {
                    MGRChat.AddSystemMessage("允许网络发送");
                }
            }
            else if (what == 7)
            {
                isRandomEnemyBattle = !isRandomEnemyBattle;
                labName.text = "遇敌=" + isRandomEnemyBattle;
                if (isRandomEnemyBattle)
                {
                    MGRChat.AddSystemMessage("开启遇敌");
                }
                else
                {
                    MGRChat.AddSystemMessage("禁用遇敌");
                }
            }
            else if (what == 8)
            {
                // Row 8 passes two positive map numbers to FindPathToOtherMap, then returns before
                // CloseUI so the panel stays open.
                UIInput input1 = obj.transform.parent.Find("Input1").GetComponent<UIInput>();
                UIInput input2 = obj.transform.parent.Find("Input2").GetComponent<UIInput>();
                int mapNum1 = Tools.str2int(input1.value);
                int mapNum2 = Tools.str2int(input2.value);
                if (mapNum1 > 0 && mapNum2 > 0)
                {
                    Games.Game.GetInstance().FindPathToOtherMap(mapNum1, mapNum2);
                }
                else
                {
                    UI_Alert.ShowAlert("地图编号需>0");
                }
                return true;
            }
            else if (what == 9)
            {
                // Row 9 reconfigures the shared reset timer, setting the listener's Act before
                // SetMyTime starts it. The panel stays open, so Update shows the new countdown in
                // the reset row.
                GameData.myTime_ResetDataAtZeroPoint.Listener_TimeOut.Act = 20001;
                GameData.myTime_ResetDataAtZeroPoint.SetMyTime(5, 0);
                return true;
            }
            else if (what == 2)
            {
                FPS.ShowHideFps();
            }
            else if (what == 3)
            {
                UIInput input = obj.transform.parent.Find("Input").GetComponent<UIInput>();
                // Row 3 takes comma-separated module numbers, and a null result counts as bad
                // input. The new-open list and current teach are cleared first, so only the listed
                // modules are re-queued. For example, "802,101" leaves 802 visible, hides 101, and
                // queues both before the menus are rebuilt and the effect starts.
                int[] moduleArr = Tools.splitStrToIntArr(input.value, ",", false);
                if (moduleArr != null)
                {
                    FunctionModule.ClearAllNewOpenFunctionModule();
                    Teach.curTeach_NewFunctionModule = null;
                    for (int i = 0; i < moduleArr.Length; i++)
                    {
                        int num = moduleArr[i];
                        FunctionModule module = FunctionModule.GetFunctionModuleByNum(num);
                        if (module != null)
                        {
                            if (module.Number != 802)
                            {
                                // 不隐藏竞技场图标
                                module.gameObject.SetActive(false);
                            }
                            FunctionModule.AddNewOpenFunctionModule(module);
                            Teach.AddTeach(module);
                        }
                    }
                    FunctionModule.SetFunctionModuleMenus(FunctionModule.whereType);
                    FunctionModule.StartNewOpenEffect();
                }
                else
                {
                    UI_Alert.ShowAlert("输入错误的编号=" + input.value);
                }
            }
            else if (what == 4)
            {
                // Row 4 toggles the scene mode, hiding or showing the main UI, chat, name labels,
                // NPC root and shadows together.
                dcSceneEnabled = !dcSceneEnabled;

                if (dcSceneEnabled)
                {
                    isRandomEnemyBattle = false;
                    MainUI.GetInstance().gameObject.SetActive(false);
                    MainChatUI.GetInstance().gameObject.SetActive(false);
                    Globals.mgrNames.gameObject.SetActive(false);
                    Games.Game.root_Npcs.SetActive(false);
                    Globals.mgrShadow.transform.Find("Shadows").gameObject.SetActive(false);
                }
                else
                {
                    isRandomEnemyBattle = false;
                    MainUI.GetInstance().gameObject.SetActive(true);
                    MainChatUI.GetInstance().gameObject.SetActive(true);
                    Globals.mgrNames.gameObject.SetActive(true);
                    Games.Game.root_Npcs.SetActive(true);
                    Globals.mgrShadow.transform.Find("Shadows").gameObject.SetActive(true);
                }
            }
            else if (what == 12)
            {
                UIInput input = obj.transform.parent.Find("Input").GetComponent<UIInput>();
                // Row 12 reads the file under Replay/ named by the input and passes its text to
                // battleReplay with false.
                Battle.Battle.battleReplay(Tools.readTextFile("Replay/" + input.value ), false);
            }
            else if (what == 13)
            {
                // Row 13 toggles Print.isPrint, which is global and stays set after the panel
                // closes.
                Print.isPrint = !Print.isPrint;
                if (Print.isPrint)
                {
                    MGRChat.AddSystemMessage("开启日志打印");
                }
                else
                {
                    MGRChat.AddSystemMessage("禁用日志打印");
                }
            }

            // Every other row, including numbers with no branch, closes the panel here.
            CloseUI();
            return true;
        }

        return false;
    }

    public bool OnMyPress(GameObject obj)
    {
        return false;
    }

    void CloseUI()
    {
        // Unregisters before destroying so TouchCenter drops this listener. Clearing self lets
        // OpenUI build the panel again.
        TouchCenter.unRegisterListener(this);
        UIManager.DestroyUI(gameObject);
        self = null;
    }

    /************************************************************* 发送兑换礼包码 begin **************************************************************/
    void SendGetGiftBag(string giftCode)
    {
        // A null or empty code only shows an alert, and nothing is sent.
        if (string.IsNullOrEmpty(giftCode))
        {
            UI_Alert.ShowAlert("请输入礼包码", 1);
        }
        else
        {
            // Writes the request fields in this order: short act 3101, long server time, UTF
            // session id (an empty string when null), then UTF gift code. The panel is passed as
            // listener, so the reply reaches callBack, and the code is also passed as extra data.
            DataOutputStream outputStream = new DataOutputStream();
            short act = 3101;
            outputStream.writeShort(act);
            outputStream.writeLong(GameData.GetServerTime());
            outputStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
            outputStream.writeUTF(giftCode);

            string sendDebugInfo = "兑换礼包码 giftCode = " + giftCode;
            GameData.httpSender.send(act, outputStream.toByteArray(), this, sendDebugInfo, giftCode, true, 4000L);
        }
    }
    /// <summary>
    /// Acts only when result is 0, act is 3101 and the body is non-empty. It parses the body as
    /// JSON and applies it to the main role's goods through Goods.UpdateGoodsByJson, then shows a
    /// success alert. An exception from logging, parsing or updating is caught and dropped.
    /// </summary>
    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
    {
        try
        {
            Print.printString(TAG + "联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);

            if (result == 0)
            {
                // 兑换礼包
                if (act == 3101)
                {
                    if (!string.IsNullOrEmpty(strData))
                    {
                        JSONObject jsonObj = JSON.Load(strData);
                        Goods.UpdateGoodsByJson(act, 1, jsonObj, GameData.mainRole);
                        UI_Alert.ShowAlert("领取成功");
                    }
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// The three-argument overload does nothing.
    /// </summary>
    public void callBack(int act, int result, string strData)
    {
    }
    /************************************************************* 发送兑换礼包码 end ***************************************************************/
}
