/*
 * Lists the main role's friends and lets the player visit a friend's pet home. Awake sends request
 * 1230 for the ids of friends whose homes can be entered, and Start builds one row per friend from
 * FriendList. The reply handler stores those ids and, in its finally block, raises isGetResult;
 * Update then sets each row's HomeStatus to 1 or 0. A row's goto button sends request 1208 with
 * that friend's id. A non-empty reply builds a PetHome, closes this list and opens FriendPetHome,
 * while an empty reply shows an alert.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sdk;
using TinyJSON;

/// <summary>
/// 好友家园界面
/// </summary>
public class PetHomeFriendListUI : UI, NetListener, NetListenerEx, TouchListener
{

    /// <summary>
    /// Holds the same row scripts as friendInfos; used to look up a row by friend id.
    /// </summary>
    private List<PH_FriendInfo> _listFriends = new List<PH_FriendInfo>();						// 好友资料

    private const string TAG = "PetHomeFriendUI: ";
    private static PetHomeFriendListUI self;

    private GameObject _btnClose;			// 关闭按钮
    private GameObject _objClone;			// 克隆对象
    private GameObject _objParent;			// 父对象

    /// <summary>
    /// Set after every reply to a request from this UI, success or not. Update consumes it and
    /// refreshes the statuses.
    /// </summary>
    private bool isGetResult = false;

    private UIScrollView friendScrollView;		// 好友滚动层

    /// <summary>
    /// 可以进入拜访的好友ID
    /// </summary>
    public List<int> canOperateIds;

    /// <summary>
    /// 当前好友信息
    /// </summary>
    public List<PH_FriendInfo> friendInfos;


    /// <summary>
    /// 打开好友家园列表
    /// </summary>
    /// <param name="id"></param>
    /// <param name="preUI"></param>
    /// <param name="objEx"></param>
    /// <returns></returns>
    public static UI OpenUI(int id, UI preUI = null, object objEx = null)
    {
        // self is set by the new object's Awake. An existing hidden instance is reused by
        // reactivating it.
        if (self == null)
        {
            GameObject obj = UIManager.MakeUI("UI/Prefabs/PetHome/Panel-PetHomeFriendListUI", GameRoot.root_AllUI);
            if (obj)
            {
                obj.name = "Panel-PetHomeFriendUI";
                Tools.setLayerRecursively(obj, 23);
            }
        }
        else
            self.gameObject.SetActive(true);
        
        UIManager.UISet(id, self, preUI);

        return self;
    }

    public override void DestroyUI()
    {
        base.DestroyUI();
        self = null;
    }

    void OnEnable()
    {
        TouchCenter.registerListener(this);
    }

    void Awake()
    {
        self = this;

        _btnClose = Tools.findObjInChild(gameObject, "Btn-close");

        GameObject content = Tools.findObjInChild(gameObject, "Clone");
        _objClone = Tools.findObjInChild(content, "FriendElement");

        content = Tools.findObjInChild(gameObject, "Content");
        this.friendScrollView = content.transform.FindChild("Friends").GetComponent<UIScrollView>();
        _objParent = this.friendScrollView.gameObject.transform.FindChild("Grid").gameObject;

        // The status request goes out during Awake, before Start has made the rows.
        SendObtainFriendStatus();      
    }

    void Start()
    {
        InitFriends();
        // The scroll view reset waits for the end of the frame, after InitFriends has repositioned
        // the grid.
        StartCoroutine("DoRefresh");
    }

    private IEnumerator DoRefresh()
    {
        yield return new WaitForEndOfFrame();
        this.friendScrollView.ResetPosition();
    }

    /// <summary>
    /// 刷新好友家园的状态
    /// </summary>
    private void RefreshFriedzStatus()
    {
        if (this.friendInfos == null || this.friendInfos.Count == 0)
        {
            return;
        }
        // Each row's HomeStatus becomes 1 if its ID is in canOperateIds, else 0. With
        // canOperateIds null, nothing changes.
        int index = -1;
        for (int i = 0; i < this.friendInfos.Count; i++)
        {
            if (this.canOperateIds != null)
            {
                index = -1;
                index = this.canOperateIds.FindIndex(x =>
                {
                    return x == this.friendInfos[i].ID;
                });
                if (index > -1)
                {
                    this.friendInfos[i].HomeStatus = 1;
                }
                else
                    this.friendInfos[i].HomeStatus = 0;

            }
        }
    }

    void Update()
    {
        // The status refresh happens here rather than in callBack, so it runs in the next Update
        // after a reply.
        if (isGetResult)
        {
            isGetResult = false;
            RefreshFriedzStatus();
        }
    }

    /// <summary>
    /// 初始化好友列表
    /// </summary>
    private void InitFriends()
    {
        List<Friend> listDatas = GameData.mainRole.FriendList;

        // With no friends no rows are made and friendInfos stays null, which RefreshFriedzStatus
        // treats as nothing to do.
        if (listDatas.Count == 0)
            return;
            
   
        this.friendInfos = new List<PH_FriendInfo>();
        _listFriends.Clear();
        
        for (int i = 0; i < listDatas.Count; i++)
        {
            GameObject newObj = NGUITools.AddChild(_objParent, _objClone);
            
            PH_FriendInfo script = newObj.GetComponent<PH_FriendInfo>();
            this.friendInfos.Add(script);

            // The row object is named by friend id; OnMyClick reads the id back from the goto
            // button's parent name.
            newObj.name = listDatas[i].Id.ToString();								// id
            script.Name = listDatas[i].Name;										// 角色名
            script.Lv = listDatas[i].Lv;											// 角色等级
            script.Online = listDatas[i].IsOnline;									// 是否在线

            _listFriends.Add(script);
        }

        _objParent.GetComponent<UIGrid>().Reposition();
    }
	#region TouchListener implementation
	public bool OnMyPress(GameObject sender)
    {
        return false;
    }

    public bool OnMyClick(GameObject sender)
    {
        if (GameData.httpSender.NetNeedWaitResult())
        {
            return false;
        }
		if (sender == _btnClose) // 关闭按钮
		{
			DestroyUI();
			return true;
		}
        if (sender.name.Equals("Btn-goto"))
        {
            // The goto button's parent is the row, whose name InitFriends set to the friend id.
            int id = Tools.str2int(sender.transform.parent.name);
            string name = _listFriends.Find(x => x.ID == id).Name;
            SendGotoFriendHome(id);
            return true;
        }
        return false;
    }
	#endregion

    /// <summary>
    /// 获取可操作的好友家园
    /// </summary>
    private void SendObtainFriendStatus()
    {
        // Request layout: short act, long server time, then the session id as UTF (empty when
        // null). Request 1208 adds the int friend id.
        short act = 1230;
        this.isGetResult = false;

        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);

        string debugInfo = "获取可操作好友家园的好友ID";
        Print.printString(TAG + debugInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, debugInfo, null, true, 4000L);
    }

    /// <summary>
    /// 请求好友家园
    /// </summary>
    private void SendGotoFriendHome(int friendId)
    {
        short act = 1208;

        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);

        dos.writeInt(friendId);

        string debugInfo = "发送获取好友家园数据 ---- > friendId = " + friendId;
        Print.printString(TAG + debugInfo);
        // friendId is passed as objEx so that callBack can match the reply to a friend.
        GameData.httpSender.send(act, dos.toByteArray(), this, debugInfo, friendId, true, 4000L);
    }

    public void callBack(int act, int result, string strData) { }


    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
    {
        try
        {
            Print.printString("PetHomeFriendUI: 联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);
            // result 0 is success. result 1 shows strData as the alert text. Other results do
            // nothing here.
            if (result == 0)
            {
                //打开好友家园
                if (act == 1208)
                {
                    JSONObject json = JSON.Load(strData);
                    for (int i = 0; GameData.mainRole.FriendList != null && i < GameData.mainRole.FriendList.Count; i++)
                    {
                        // The reply's friend is found by the id passed as objEx. A null or empty
                        // JSON means that friend's home is not open.
                        if (GameData.mainRole.FriendList[i] != null && (int)objEx == GameData.mainRole.FriendList[i].Id)
                        {
                            if (json == null || json.Count <= 0)
                            {
                                UI_Alert.ShowAlert(GameData.mainRole.FriendList[i].Name + "的[00ff00]家园[ffffff]尚未开放", 1f);
                            }
                            else
                            {
                                PetHome home = new PetHome(GameData.mainRole.FriendList[i], json);
                                // This list is destroyed before FriendPetHome opens.
                                PetHomeFriendListUI.self.DestroyUI();
                                FriendPetHome.OpenUI(home);
                            }
                            break;
                        }
                    }
                }
                //好友家园状态
                else if (act == 1230)
                {
                    //获取当前可操作的好友id
                    if (strData != null && !"".Equals(strData) && !"[]".Equals(strData))
                    {
                        JSONObject jsonData = JSON.Load(strData);
                        if (this.canOperateIds != null)
                        {
                            this.canOperateIds.Clear();
                        }
                        else
                            this.canOperateIds = new List<int>();

                        for (int i = 0; i < jsonData.Count; i++)
                        {
                            this.canOperateIds.Add((int)jsonData[i]);
                        }
                    }
                }

            }
            else if (result == 1)
            {
                UI_Alert.ShowAlert(strData, 1f);
            }

        }
        catch (System.Exception e)
        {
            // Exceptions are logged, and finally still raises isGetResult.
            Print.printException(e);
        }
        finally
        {
            this.isGetResult = true;
        }
    } 


}
