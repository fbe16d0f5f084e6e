/*
 * Drives an NGUI panel where the local player fills family match team slots with other family
 * members. Awake links each serialized FamilyTeamInfo to this panel and builds one grid row per
 * family member except the local player. Rows are kept in two parallel lists, _listHomeboys and
 * _listEmbattleMember, which always share the same index order. Choosing a slot stores it in
 * selectedTeamInfo and shows every row's lineup button. Clicking a lineup button fills that slot
 * through PlayerLineupRes and deletes the row. A static _self is set in Awake and cleared in
 * Close, so only one panel exists at a time.
 */
using UnityEngine;
using System.Collections.Generic;
using Sdk;
using System;

public class FamilyMatchUI : FamilyState, NetListener, NetListenerEx, TouchListener
{
    /// <summary>
    /// Filled from the prefab, not in code; Awake logs an error when it is empty.
    /// </summary>
    public List<FamilyTeamInfo> _listFamilyTeamInfo = new List<FamilyTeamInfo>();
    private const string TAG = "FamilyMatchUI: ";
    private GameObject _objClone;
    private GameObject _objGrid;
    private GameObject _objBtnClose;

    private FamilyTeamInfo.TeamPlayerInfo selectedTeamInfo = null; // 上场成员信息
    private FamilyTeamInfo.TeamPlayerInfo selfTeamInfo = null;     // 自己的信息

    private List<Family.Homeboy> _listHomeboys = new List<Family.Homeboy>();
    private List<EmbattleMember> _listEmbattleMember = new List<EmbattleMember>();
    private Family.Homeboy _specifyEmbattleMember;
    /// <summary>
    /// Predicate inputs for List.FindIndex, which accepts only a one-argument predicate; each must
    /// be set right before its FindIndex call.
    /// </summary>
    private int _specifyEmbattleMemberId = -1;

    private static FamilyMatchUI _self = null;
    public static FamilyMatchUI GetInstance()
    {
        return _self;
    }

    /** 设置当前选中要替换的队伍 */
    public void SetCurrentTeamInfo(FamilyTeamInfo.TeamPlayerInfo info)
    {
        this.selectedTeamInfo = info;
    }
    
	/// <summary>
	/// A non-null return means the panel was not opened, and the string is the reason. string.Empty
	/// means success.
	/// </summary>
	public static string OpenUI(int id, UI preUI = null, object objEx = null)
	{
        string sRet = GameData.mainRole.Family.CheckMouldIsOpen(13);
        if (sRet != null)
            return sRet;
        if (_self == null)
        {
            // Accessing _self below relies on Awake having run during MakeUI; Awake is what
            // assigns _self.
            GameObject o = UIManager.MakeUI("UI/Prefabs/Panel-FamilyMatchUI", GameRoot.root_AllUI);
            o.name = "Panel-FamilyMatchUI";

            Tools.setLayerRecursively(o, 23);
        }
        else
        {
            _self.gameObject.SetActive(true);
        }

        MainUI.HideMainUI();

		GameData.stateUI = id;
		_self.Id = id;
		_self.PreUI = preUI;

        return string.Empty;
    }

	/// <summary>
	/// Restores PreUI when it is set, otherwise the main UI. Clearing _self makes the next OpenUI
	/// build a fresh panel.
	/// </summary>
	public void Close()
	{
        UIManager.DestroyUI(gameObject);
		
		if (_self.PreUI == null)
		{
			GameData.stateUI = 0;
			
			MainUI.ShowMainUI();
		}
		else
		{
			_self.PreUI.gameObject.SetActive(true);
			GameData.stateUI = _self.PreUI.Id;
		}
		
		_self = null;
	}
	
	void Awake()
    {
        if (this._listFamilyTeamInfo.Count == 0)
        {
            Debug.LogError("FamilyLeaguiUI: _listFamilyTeamInfo.Count = 0");
        }

        for (int i = 0; i < this._listFamilyTeamInfo.Count; i++)
        {
            _listFamilyTeamInfo[i].leagueUI = this;
        }

        var panelSingle = Tools.findObjInChild(this.gameObject, "Clone");
        this._objClone = Tools.findObjInChild(panelSingle, "Homeboy");

        var panelBottom = Tools.findObjInChild(this.gameObject, "Panel-Right");
        panelBottom = Tools.findObjInChild(panelBottom, "SubPanel");
        this._objGrid = Tools.findObjInChild(panelBottom, "Grid");

        // selectedTeamInfo is still null here, so every row starts with its lineup button hidden.
        this._listHomeboys.Clear();
        for (int i = 0; i < s_family.homeboys.Length; i++)
        {
            if (s_family.homeboys[i].id == GameData.mainRole.Id) // 自己
                continue;
            AddHomeboyToEmbattle(s_family.homeboys[i]);
        }

        var panelTop = Tools.findObjInChild(this.gameObject, "Top");
        this._objBtnClose = Tools.findObjInChild(panelTop, "Btn-close");

        _self = this;
    }

    private class EmbattleMember
    {
        public UILabel name;
        public UILabel lv;
        public UILabel profession;
        public GameObject embattle;
    }
    
    /// <summary>
    /// True when SortHomeboyByLv(new member, existing member) is at least 0. Used by FindIndex to
    /// find the first existing row the new member should come before.
    /// </summary>
    private bool CompareSpecifyEmbattleMember(Family.Homeboy homeBoy)
    {
        int flag = Family.SortHomeboyByLv(_specifyEmbattleMember, homeBoy);
        if (flag >= 0)
            return true;
        else
            return false;
    }

    private bool FindSpecifyEmbattleMember(Family.Homeboy homeBoy)
    {
        if (_specifyEmbattleMemberId == homeBoy.id)
            return true;
        else
            return false;
    }

    /// <summary>
    /// The row is named with the player id, because OnMyClick parses the button's parent name back
    /// into that id. For example, if _listHomeboys already holds members A, B and C, and C is the
    /// first entry the comparer accepts, the new member goes to index 2 and C moves to index 3. If
    /// no entry is accepted, it goes to the end. The same index is used for both lists.
    /// </summary>
    private void AddHomeboyToEmbattle(Family.Homeboy homeBoy)
    {
        GameObject obj = NGUITools.AddChild(this._objGrid, this._objClone);
        obj.name = homeBoy.id + "";
        EmbattleMember mem = new EmbattleMember();
        mem.name = Tools.findObjInChild(obj, "Lab-name").GetComponent<UILabel>();
        mem.lv = Tools.findObjInChild(obj, "Lab-lv").GetComponent<UILabel>();
        mem.profession = Tools.findObjInChild(obj, "Lab-profession").GetComponent<UILabel>();
        mem.embattle = Tools.findObjInChild(obj, "Btn-lineup");

        mem.name.text = homeBoy.name;
        mem.lv.text = "Lv." + homeBoy.lv;
        mem.profession.text = RoleBase.GetRoleProfessionByNum(homeBoy.num);
        mem.embattle.SetActive((selectedTeamInfo == null) ? false : true);
        
        int flag = 0;
        this._specifyEmbattleMember = homeBoy;
        if (this._listHomeboys.Count != 0)
        {
            flag = this._listHomeboys.FindIndex(CompareSpecifyEmbattleMember);
            if (flag == -1)
                flag = this._listHomeboys.Count;
        }

        this._listHomeboys.Insert(flag, homeBoy);
        this._listEmbattleMember.Insert(flag, mem);
        
        UpdateEmbattleElementPos();
    }

    /// <summary>
    /// An id that is not in the list is ignored. The row destroyed is the parent of the lineup
    /// button, which is the clone created in AddHomeboyToEmbattle.
    /// </summary>
    private void RemoveHomeboyFromEmbattle(int iPlayerID)
    {
        this._specifyEmbattleMemberId = iPlayerID;
        int index = -1;
        index = this._listHomeboys.FindIndex(FindSpecifyEmbattleMember);
        if (index == -1)
            return;
        this._listHomeboys.RemoveAt(index);
        GameObject parent = this._listEmbattleMember[index].embattle.transform.parent.gameObject;
        Destroy(parent);
        this._listEmbattleMember.RemoveAt(index);

        UpdateEmbattleElementPos();
    }

    /// <summary>
    /// 刷新成员列表位置
    /// </summary>
    private void UpdateEmbattleElementPos()
    {    
        // Rows are stacked 40 units apart from the top. Index 3, for example, sits at y = -120.
        // This runs after every insert or removal, so no gaps remain.
        for (int i = 0; i < this._listEmbattleMember.Count; i++)
        {
            Transform pTransform = this._listEmbattleMember[i].embattle.transform.parent;
            pTransform.localPosition = Tools.GetVector3(0, 0 - i * 40, 0);
        }
    }

    /// <summary>
    /// The previously occupied slot, if any, is first put back to its blank state: blank head
    /// texture, clickable head, and select/embattle controls shown. Then the given slot is filled
    /// with the main role.
    /// </summary>
    private void AddSelfToTeam(FamilyTeamInfo.TeamPlayerInfo info)
	{
		if (this.selfTeamInfo != null)
		{
			if (selfTeamInfo.remove)
			{
				selfTeamInfo.remove.SetActive(false);
			}
			if (selfTeamInfo.select)
			{
				selfTeamInfo.select.SetActive(true);
			}
			if (selfTeamInfo.embattle)
			{
				selfTeamInfo.embattle.SetActive(true);
			}
			selfTeamInfo.check.SetActive(false);
			
			selfTeamInfo.name.enabled = false;
			selfTeamInfo.lv.enabled = false;
			// Turning the head collider back on lets the emptied slot receive touches again.
			selfTeamInfo.headIcon.collider.enabled = true;
            Tools.SetUITexture(selfTeamInfo.headIcon, "P1/Head-GUI/teambg_head00blank", false);
		}
		
		this.selfTeamInfo = info;
		
		selfTeamInfo.name.enabled = true;
		selfTeamInfo.name.text = GameData.mainRole.Name;
		selfTeamInfo.lv.enabled = true;
		selfTeamInfo.lv.text = GameData.mainRole.Lv + "";
		selfTeamInfo.PlayerID = GameData.mainRole.Id;

        if (selfTeamInfo.select)
        {
            selfTeamInfo.select.SetActive(false);
        }
        if (selfTeamInfo.embattle)
        {
            selfTeamInfo.embattle.SetActive(false);
        }
        selfTeamInfo.check.SetActive(true);
		selfTeamInfo.headIcon.collider.enabled = false;

		//读取角色资源
		string path = RoleBase.GetRoleHeadPath(GameData.mainRole.HeadNum, RoleBase.RoleHeadTex_Type.RoleHeadTex_Team);
        Tools.SetUITexture(selfTeamInfo.headIcon, path, false);
		
		// The remove control is shown only when the family position value equals 2.
		if (GameData.mainRole.PositionFamily == 2)
		{
			selfTeamInfo.remove.SetActive(true);
		}
    }
	
	private void RemoveSelfFromTeam()
	{
		this.selfTeamInfo = null;
	}

    /// <summary>
    /// The panel receives touches through TouchCenter only while it is active.
    /// </summary>
    private void OnEnable()
    {
        TouchCenter.registerListener(this);
    }

    private void OnDisable()
    {
        TouchCenter.unRegisterListener(this);
    }

    public bool OnMyPress(GameObject sender)
    {
        return false;
    }

    /// <summary>
    /// Returning true marks the click as handled. All clicks are ignored while a network request is
    /// awaiting its result.
    /// </summary>
    public bool OnMyClick(GameObject sender)
    {
        if (GameData.httpSender.NetNeedWaitResult())
        {
            return false;
        }

       	Debug.Log("FamilyLeagueUI: click button " + sender.name);

        if (sender == this._objBtnClose)
        {
            this.Close();

            return true;
        }

        // 检测是否点击上阵下阵按钮
		if (sender.name.Equals("Btn-lineup"))
		{			
			// The row's GameObject name is the player id. int.Parse throws if the name is not
			// numeric.
			int id = int.Parse(sender.transform.parent.name);
            // The slot is filled before the row is removed. Lineup buttons are only visible while
            // selectedTeamInfo is set, which PlayerLineupRes needs.
            this.PlayerLineupRes(id);
            RemoveHomeboyFromEmbattle(id);

            return true;
		}
		
        return false;
    }

	/// <summary>
	/// Acts as a toggle: choosing the selected slot again, or passing null, clears the selection
	/// and hides all lineup buttons.
	/// </summary>
	private void ClickSelectMember(FamilyTeamInfo.TeamPlayerInfo curInfo)
	{
		
		if (this.selectedTeamInfo != null)
		{
			this.selectedTeamInfo.ShowTweenAlpha(false);
		}
		
		if (this.selectedTeamInfo == curInfo)
		{
			this.selectedTeamInfo = null;
		}
		else
		{
			this.selectedTeamInfo = curInfo;
		}

        if (selectedTeamInfo != null)
        {
            this.selectedTeamInfo.ShowTweenAlpha(true);
        }

        ShowEmbattleButton((selectedTeamInfo == null) ? false : true);
	}
	
	private void ClickRemoveMember(FamilyTeamInfo.TeamPlayerInfo curInfo)
	{
	}
	
	private void ShowEmbattleButton(bool bShow)
	{
        for (int i = 0; i < this._listEmbattleMember.Count; i++)
        {
            // The Unity object truth test skips buttons that are null or destroyed.
            if (this._listEmbattleMember[i].embattle)
            {
                this._listEmbattleMember[i].embattle.SetActive(bShow);
            }
        }
	}

    private void SendPlayerLineup(int iPlayerID)
    {
        // The packet contains, in order: the message id, the server time, the session id (empty
        // when null), and the player id.
        short netId = 1754;
        DataOutputStream outStream = new DataOutputStream();
        outStream.writeShort(netId);
        outStream.writeLong(GameData.GetServerTime());
        outStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : "");
        outStream.writeInt(iPlayerID);
        string debugInfo = "发送玩家出阵 iPlayerID = " + iPlayerID;
        Print.printString(TAG + debugInfo);
        GameData.httpSender.send(netId, outStream.toByteArray(), this, debugInfo, null,
            true, 4000L);
    }

	#region Net
    public void callBack(int act, int result, string strData)
    {
    }

    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
    {
        try
        {
            Print.printString("FamilyMatchUI: 联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);
            // Result 0 is success. For result 1, strData is shown as an alert. Any other result is
            // only logged. Exceptions thrown here are logged, not rethrown.
            if (result == 0)
            {
                if (act == 1851)
                {
                    PlayerLineupRes(549);
                }
            }
            else if (result == 1)
            {
                UI_Alert.ShowAlert(strData, 1f);
            }
        }
        catch (Exception ex)
        {
            Print.printException(ex);
        }
    }
	#endregion
	
	/// <summary>
	/// Requires selectedTeamInfo to be non-null. The member is looked up by id into a new Homeboy
	/// passed by ref. Unlike AddSelfToTeam, the head texture is loaded directly through
	/// Resources.Load.
	/// </summary>
	private void PlayerLineupRes(int iPlayerID)
	{
        Family.Homeboy pHomeboy = new Family.Homeboy();
        s_family.GetHomeboyByID(iPlayerID, ref pHomeboy);
        this.selectedTeamInfo.name.enabled = true;
        this.selectedTeamInfo.name.text = pHomeboy.name;
        this.selectedTeamInfo.lv.enabled = true;
        this.selectedTeamInfo.lv.text = pHomeboy.lv + "";
        this.selectedTeamInfo.PlayerID = iPlayerID;

        if (this.selectedTeamInfo.select)
        {
            this.selectedTeamInfo.select.SetActive(false);
        }
        if (this.selectedTeamInfo.embattle)
        {
            this.selectedTeamInfo.embattle.SetActive(false);
        }
        this.selectedTeamInfo.check.SetActive(true);
        // With the collider off, the filled slot no longer receives touches.
        this.selectedTeamInfo.headIcon.collider.enabled = false;

        //读取角色资源
        string path = RoleBase.GetRoleHeadPath(pHomeboy.num, RoleBase.RoleHeadTex_Type.RoleHeadTex_Team);
        Texture pTexture = Resources.Load(path) as Texture;
        this.selectedTeamInfo.headIcon.mainTexture = pTexture;

        if (GameData.mainRole.PositionFamily == 2)
        {
            this.selectedTeamInfo.remove.SetActive(true);
        } 
        
        this.selectedTeamInfo.ShowTweenAlpha(false);

        // selectedTeamInfo is non-null and differs from null, so this call clears the selection
        // and hides every row's lineup button.
        ClickSelectMember(null);
	}
}
