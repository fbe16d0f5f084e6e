/*
 * Shows a list of the bag items that can be given to an NPC, and sends a give request for the item
 * the player picks. IsAllowOpenUI checks the daily give count, the role's level, the NPC's favor
 * cap and whether the bag holds any giftable item, and loads the static goods array as it goes.
 * OpenUI then builds the panel or shows it again, and stores the Npc. Awake lays out one row per
 * entry of goods. A "Btn-Give" click sends act 601, and a successful reply adds favor, uses up one
 * of the item, closes this panel and opens UI 905 with the same NPC.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sdk;

/// <summary>
/// NPC赠送界面
/// </summary>
public class NpcGiveUI : UI,NetListener, NetListenerEx,TouchListener
{
    private const string TAG = "NpcGiveUI ";
    private static string pfbName = "Panel-NpcGiveUI";

    //静态UI对象
    private static NpcGiveUI self;

    private UIButton btn_Close = null;			//关闭按钮
    private Npc npc = null;						//记录NPC对象

    #region==========List相关==========
    private GameObject obj_UseCloneItem = null;	//复制使用的预设物体
    private GameObject obj_GoodsList = null;	//列表物体
    private UIScrollView sv_GoodsList = null;	//列表的SV
    private UIGrid grid_GoodsList = null;		//列表的Grid

    /// <summary>
    /// Static, so it is shared by IsAllowOpenUI, OpenUI and Awake; Awake builds its rows from
    /// whatever this holds at that moment, and DestroyUI sets it to null.
    /// </summary>
    private static Goods[] goods = null;		//可用物品列表
    #endregion

    public static NpcGiveUI GetInstance()
    {
        return self;
    }

    /// <summary>
    /// 打开UI
    /// </summary>
    /// <param name="id"></param>
    /// <param name="preUI">上级UI</param>
    /// <param name="objEx">额外参数,应为Npc</param>
    /// <returns></returns>
    public static UI OpenUI(int id, UI preUI, object objEx)
    {
        // The extra argument must be an Npc (or null); any other type makes this cast throw.
        Npc npc = (Npc)objEx;
        if (npc != null)
        {
            if (null == self)
            {
                GameObject _this = UIManager.MakeUI("UI/Prefabs/" + pfbName, GameRoot.root_AllUI);
                _this.name = pfbName;
            }
            else
            {
                self.ShowUI();
            }

            // self must be set by this point; for a newly made panel, Awake sets it.
            self.npc = npc;
            goods = Item.GetItemPresentMayNPC(GameData.mainRole);

            UIManager.UISet(id, self, preUI);
            return self;
        }
        return null;
    }

    /// <summary>
    /// 判断是否允许打开
    /// </summary>
    /// <param name="id"></param>
    /// <param name="objEx"></param>
    /// <returns></returns>
    public static string IsAllowOpenUI(int id, object objEx)
    {
        //check次数
        int curMaxGiveTimes = Vip.GetFunctionMaxTimesByCurVip(Vip.VipType.VipType_npcGiveTimes, GameData.mainRole.VipLv);
        // The daily cap depends on VIP level; for example, a cap of 3 blocks opening once
        // curGiveCount reaches 3.
        if (GameData.mainRole.curGiveCount >= curMaxGiveTimes)
        {
            return "今日已无赠送次数，请明天再来！";
        }

        Npc npc = (Npc)objEx;
        if (npc != null)
        {
            //check差值
            if (GameData.mainRole.Lv >= npc.giveNeedLv)
            {
                // Index 1 of the returned array is the value compared with the NPC's favor cap.
                int[] goodsData = Npc.GetGoodFeeling(GameData.mainRole, npc.Number);
                //check好感度是否已滿
                if (goodsData[1] >= npc.MaxGoodFeeling)
                {
                    return "好感度已满";
                }
                //check背包中是否可赠送物品
                goods = Item.GetItemPresentMayNPC(GameData.mainRole);
                if (goods == null)
                {
                    return "背包中无可赠送的物品";
                }
            }
            else
            {
                return "该NPC需人物达" + npc.giveNeedLv + "级才可赠送";
            }
        }

        // An empty string means opening is allowed; when objEx is null, only the daily-count check
        // runs.
        return string.Empty;
    }

    void Awake()
    {
        self = this;
        Sdk.TouchCenter.registerListener(this);

        btn_Close = Sdk.Tools.findObjInChild(gameObject, "Btn-Close").GetComponent<UIButton>();
        GameObject clone = Sdk.Tools.findObjInChild(gameObject, "Clone");
        clone.SetActive(false);
        obj_UseCloneItem = Sdk.Tools.findObjInChild(clone, "Item");

        obj_GoodsList = Sdk.Tools.findObjInChild(gameObject, "List");
        sv_GoodsList = obj_GoodsList.GetComponent<UIScrollView>();
        grid_GoodsList = sv_GoodsList.transform.Find("Grid").GetComponent<UIGrid>();

        // The rows are built once here, so calling OpenUI again on a live panel does not rebuild
        // them.
        UpDateGoodsList();
    }

    void Start()
    {
        // Started from Start, so the scroll view is reset only after the grid has been filled in
        // Awake.
        StartCoroutine("DoRefreshSV");
    }

    public override void DestroyUI()
    {
        // Clears the shared item array together with the instance, so the next opening has to load
        // it again.
        goods = null;
        base.DestroyUI();

        self = null;
    }

 
    public bool OnMyClick(GameObject gameObject)
    {
        // Clicks are ignored while a request is still waiting for its reply, which stops a second
        // give from being sent.
        if (GameData.httpSender.NetNeedWaitResult())
        {
            return false;
        }
        if (gameObject==btn_Close.gameObject)
        {
            DestroyUI();
            return true;
        }
        else if (gameObject.name.StartsWith("Btn-Give"))
        {
            // The Give button's parent is the cloned row that carries the UILink added in
            // UpDateGoodsList.
            UILink link = gameObject.transform.parent.GetComponent<UILink>();
            if (link!=null&&link.Goods!=null)
            {
                SendGiveNpcGoods(link.Goods);
            }
            return true;
        }
        return false;
    }

    public  bool OnMyPress(GameObject gameObject)
    {
        return false;
    }
    #region Other

    /// <summary>
    /// 更新List物品列表
    /// </summary>
    private void UpDateGoodsList()
    {
        if (obj_GoodsList != null)
        {
            //清空列表容器
            Tools.DestroyChild(grid_GoodsList.transform);

			//如果没有物品
			if(goods == null || goods.Length==0)
			{
                return;
			}

			//物品数量
			int goodsCount = goods.Length;
            //循环创建物品
            for (int idx = 0; idx < goodsCount; idx++)
            {
                //创建副本
                GameObject clone = NGUITools.AddChild(grid_GoodsList.gameObject, obj_UseCloneItem);
                int feel = ((Item)goods[idx]).GoodFeel;
                // Items that give more favor get smaller suffixes: a feel of 30 gives "Item970",
                // and a feel of 50 gives "Item950".
                clone.name = "Item"+(1000 - feel);

                //名称
                UILabel lab = Tools.findObjInChild(clone, "Lab-Name").GetComponent<UILabel>();
                // "[ff0000]" is an NGUI color tag, so the favor gain is shown in red below the
                // name.
                lab.text = goods[idx].GoodsName + "\n[ff0000][好感度+" + feel + "]";

                //说明
                lab = Tools.findObjInChild(clone, "Lab-Note").GetComponent<UILabel>();
                lab.text = goods[idx].Note;

                //贴图
                UITexture tex = Tools.findObjInChildAll(clone, "Tex-Icon").GetComponent<UITexture>();
                string icon = goods[idx].GetIcon();
                Tools.SetUITexture(tex, icon, false);


                //数量
                lab = Tools.findObjInChildAll(clone, "Lab-Count").GetComponent<UILabel>();
                lab.text = "" + goods[idx].Count;

                // Links each row to its Goods so that OnMyClick can find out which item to give.
                clone.AddComponent<UILink>().Goods = goods[idx];
            }

            //重新定位Grid
            grid_GoodsList.hideInactive = false;
            grid_GoodsList.Reposition();
        }
    }
    /// <summary>
    /// 延后刷新SV(需SV就位后)
    /// </summary>
    /// <returns></returns>
    IEnumerator DoRefreshSV()
    {
        // Waits until the end of the frame so the grid layout is in place before the scroll view
        // resets its position.
        yield return new WaitForEndOfFrame();
        if (null != sv_GoodsList)
        {
            sv_GoodsList.ResetPosition();
        }
    }


    /// <summary>
    /// 发送npc赠送物品
    /// </summary>
    /// 
    private void SendGiveNpcGoods(Goods goods)
    {
        short act = 601;
        // Request layout: short act, long server time, UTF session id (empty when there is none),
        // int NPC number, int goods id.
        Sdk.DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId == null ? string.Empty : GameData.sessionId);
        dos.writeInt(npc.Number);
        dos.writeInt(goods.Id);

        string sendDebugInfo = "发送赠送物品id" + goods.Id + "给Npc" + npc.Number;
        Print.printString(TAG+"SendGiveNpcGoods="+sendDebugInfo);
        // The Goods is passed as the extra object so that the callback gets it back and
        // GiveSuccess can update that exact item.
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo,goods, true, 4000);
    }
    public  void callBack(int act, int result, string strData)
    {

    }
    public  void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
    {
        try
        {
            Print.printString(TAG + "联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);
            if (result == 0)
            {
                if (act == 601)
                {
                    // On success, the server's reply text is the new give count for the day.
                    GameData.mainRole.curGiveCount =Tools.str2int( strData);
                    GiveSuccess((Goods)objEx);
                }
            }
            else if (result == 1)
            {
                // Result 1 means the server refused the give, and its text is shown as the
                // message.
                UI_Alert.ShowAlert(strData, 1f);
            }
        }
        catch (Exception ex)
        {
           Print.printException(ex);
        }
    }
    private void GiveSuccess(Goods goods)
    {
        int feel = ((Item)goods).GoodFeel;
        // Favor is added locally by the item's GoodFeel, the same amount that was shown in the row
        // label.
        Npc.AddGoodFeeling(GameData.mainRole, npc.Number, feel);
        goods.Count--;
        if (goods.Count <= 0)
        {
            // Once its count reaches zero, the item is taken out of the bag array, so it no longer
            // appears in later gift lists.
            GameData.mainRole._bagGoods=Goods.RemoveOneFromArr(GameData.mainRole._bagGoods, goods);
        }
        TaskManager.GetInstance().UpdateAcceptedTask(GameData.mainRole);
        // The panel is destroyed before the dialog opens; npc is still readable afterwards because
        // it is an instance field, not one of the statics that get cleared.
        DestroyUI();
        //关闭当前，打开常态对话界面,弹出提示文字
        NpcDialogUI.isNoPlayNpcSound = true;
        UIManager.OpenUI(905, null, npc, true);
        UI_Alert.ShowAlert("好感度+" + feel, 1f);
    }
    #endregion
}
