/*
 * Runs a paged panel that lists either nearby teams to apply to or nearby players to invite, and
 * handles team pushes from the server. OpenUI creates the panel, Awake caches its widgets, and
 * Start calls SetState, which requests the first page; callBack parses the reply and Update_List
 * lays out up to row*col cloned items. An item click sends an apply or invite request. After the
 * server confirms, callBack records the target id in two cooldowns: a batch cap of five sends per
 * thirty seconds and a ten-second lock per id, which Update counts down on the labels. The nested
 * push listener reaches the open panel through the static self.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sdk;
using Games;
using TinyJSON;

/// <summary>
/// Receives replies to its own requests through the five-argument callBack and clicks through
/// OnMyClick; Awake registers it with TouchCenter.
/// </summary>
public class TeamUI : UI, NetListener, NetListenerEx, TouchListener {
	private const string TAG = "TeamUI ";

	/// <summary>
	/// Set in Awake and cleared in DestroyUI. OpenUI, GetInstance and the push listener reach the
	/// single open panel through it, so null means no panel exists.
	/// </summary>
	static TeamUI self = null;
	/// <summary>
	/// These two values are also what callers pass boxed as objEx to OpenUI and IsAllowOpenUI.
	/// </summary>
	public const int STATE_Team = 1;
	public const int STATE_Invite = 2;

	UIButton btn_Close;
	UILabel lab_Title;
	/// <summary>
	/// Total item count used for paging: taken from json[0] of the team list reply, and forced to 1
	/// for the invite list.
	/// </summary>
	int allCount;
	/// <summary>
	/// Ceiling of allCount/(row*col), computed in Update_List; it stays 0 until a non-empty list
	/// has arrived. page is 1-based and wraps around in OnMyClick.
	/// </summary>
	int maxPageCount;
	int page = 1;
	/// <summary>
	/// row*col = 10 items per page, laid out by Update_List.
	/// </summary>
	int row = 5;//行数=5
	int col = 2;//列数=2

	UIImageButton btn_CreateTeam;
	UIImageButton btn_QuickTeam;

	GameObject obj_List;
	UIButton btn_LeftArrow;
	UIButton btn_RightArrow;
	UILabel lab_PageCount;
	GameObject obj_UseCloneTeamItem;                    //克隆体队伍列表元素
	GameObject obj_UseCloneInviteItem;                  //克隆体邀请玩家列表元素

	/// <summary>
	/// Ids already applied to or invited in the current batch, each stored once. When its length
	/// reaches maxSendCount_SomeId, startTime_SomeId is stamped and every item click is locked
	/// until Update drops the array maxTime_SomeId seconds later.
	/// </summary>
	int[] sendIds_SomeId;   //已发送邀请（申请）的队伍leaderID(玩家id)集合                  
	float startTime_SomeId = 0f;        //玩家发送计时起点
	/// <summary>
	/// Tells Update to redraw lab_Note. It stays true while the cap is reached so the countdown
	/// redraws every frame; below the cap it is cleared after one redraw.
	/// </summary>
	bool isUpdate_SomeId = false;
	byte maxSendCount_SomeId = 5;      			//玩家允许发送邀请的最大次数
	float maxTime_SomeId = 30f;        	        //玩家发送范围,倒计时时间(秒)

	UILabel lab_Note;

	#region 特定id（one）发送冷却
	//对于邀请队伍已申请/玩家已邀请
	bool isUpdate_OneId = false;
	/// <summary>
	/// Per-id time of a confirmed send. Update hides the item's button until maxTime_OneId seconds
	/// have passed, then removes the entry and shows the button again.
	/// </summary>
	Dictionary<int, float> list_OneId = new Dictionary<int, float>();   //已发送邀请（申请）的队伍leaderID(玩家id)+对应时间
	float maxTime_OneId = 10f;        	//允许发送邀请的最大时间(秒)
	#endregion

	static string pfbName = "Panel-TeamUI";
	static int state = STATE_Team;
	/// <summary>
	/// objEx must be a boxed int, or the unboxing cast throws. The state is taken only when a new
	/// panel is created; an already open panel is just shown again and keeps its current mode.
	/// </summary>
	public static UI OpenUI(int id, UI preUI, object objEx)//参数说明：当前界面ID、上级界面ID、附带数据
	{
		int valEx = (int)objEx;
		if (null == self) {
			state = valEx;

			GameObject obj = UIManager.MakeUI("UI/Prefabs/" + pfbName, GameRoot.root_AllUI);

			obj.name = pfbName;
		} else {
			self.ShowUI();
		}

		UIManager.UISet(id, self, preUI);
		return self;
	}
	/// <summary>
	/// Team mode is refused while the main role already has a team. Instead a confirm dialog asks
	/// the leader to disband or a member to leave, and "0" is returned. An empty string lets the
	/// panel open.
	/// </summary>
	public static string IsAllowOpenUI(int id, object objEx)//参数说明：当前界面ID、附带数据
	{
		int valEx = (int)objEx;

		if (valEx == STATE_Team && GameData.mainRole.SelfTeam != null) {
			if (GameData.mainRole.SelfIsLeader()) {
				UI_Alert.ShowOperate("提示", "确定解散队伍吗？", new MainUI.MyGameListener(2009, string.Empty, null), null, string.Empty, null, 0);
			} else {
				UI_Alert.ShowOperate("提示", "确定离开队伍吗？", new MainUI.MyGameListener(2008, string.Empty, null), null, string.Empty, null, 0);
			}
			return "0";//不打开下个界面，停留在上个界面
		}

		return string.Empty;
	}
	public static TeamUI GetInstance() {
		return self;
	}

	/// <summary>
	/// Runs before Start, so every widget is cached before SetState uses it. The two clone
	/// templates are deactivated so that only their copies appear in the list.
	/// </summary>
	void Awake() {
		self = this;

		TouchCenter.registerListener(this);

		lab_Title = Tools.findObjInChild(gameObject, "Title").GetComponent<UILabel>();
		btn_Close = Tools.findObjInChild(gameObject, "Btn-Close").GetComponent<UIButton>();

		GameObject obj_Clone = Tools.findObjInChild(gameObject, "Clone");
		btn_CreateTeam = Tools.findObjInChild(gameObject, "ImgBtn-CreateTeam").GetComponent<UIImageButton>();
		btn_QuickTeam = Tools.findObjInChild(gameObject, "ImgBtn-QuickTeam").GetComponent<UIImageButton>();

		obj_UseCloneTeamItem = Tools.findObjInChild(obj_Clone, "TeamItem");
		obj_UseCloneTeamItem.SetActive(false);

		obj_List = Tools.findObjInChild(gameObject, "List");

		GameObject obj_Page = Tools.findObjInChild(gameObject, "Page");
		btn_LeftArrow = Tools.findObjInChild(obj_Page, "Btn-LeftArrow").GetComponent<UIButton>();
		btn_RightArrow = Tools.findObjInChild(obj_Page, "Btn-RightArrow").GetComponent<UIButton>();
		lab_PageCount = Tools.findObjInChild(obj_Page, "Lab-PageCount").GetComponent<UILabel>();

		lab_Note = Tools.findObjInChild(gameObject, "Lab-Note").GetComponent<UILabel>();

		obj_UseCloneInviteItem = Tools.findObjInChild(obj_Clone, "InviteItem");
		obj_UseCloneInviteItem.SetActive(false);
	}
	void Start() {
		SetState(state);
	}
	/// <summary>
	/// Writes the static state so that Update, OnMyClick and callBack all see the same mode. page
	/// is not reset, so a switch from team mode on page 2 requests page 2 of the invite list. The
	/// title is only written in invite mode.
	/// </summary>
	void SetState(int state) {
		TeamUI.state = state;

		if (TeamUI.state == STATE_Team) {
			btn_CreateTeam.gameObject.SetActive(true);
			btn_QuickTeam.gameObject.SetActive(true);

			SendGetTeamList(page);
		} else if (TeamUI.state == STATE_Invite) {
			lab_Title.text = "邀请";

			btn_CreateTeam.gameObject.SetActive(false);
			btn_QuickTeam.gameObject.SetActive(false);

			SendGetInviteList(page);
		}
	}
	/// <summary>
	/// Drives two independent countdowns: the batch cap shown on lab_Note, and the per-id locks
	/// shown on each listed item.
	/// </summary>
	void Update() {
		if (isUpdate_SomeId) {
			int tmp = 0;
			if (sendIds_SomeId != null) {
				tmp = sendIds_SomeId.Length;
			}
			if (tmp >= maxSendCount_SomeId) {
				// At the cap, count is the number of seconds left in the batch window. For
				// example, a window that started at 100s gives 100+30-112.4 = 17.6 at 112.4s,
				// shown as 17. Once count reaches zero the array is dropped, so the next frame
				// sees 0 sends, writes "0/5" and stops updating.
				float count = startTime_SomeId + maxTime_SomeId - Time.time;
				if (state == STATE_Team) {
					lab_Note.text = "已申请队伍  " + tmp + "/" + maxSendCount_SomeId + " (" + (int)count + "秒后再申请)";
				} else {
					lab_Note.text = "已邀请玩家  " + tmp + "/" + maxSendCount_SomeId + " (" + (int)count + "秒后再邀请)";
				}
				if (count <= 0f) {
					sendIds_SomeId = null;
				}
			} else {
				if (state == STATE_Team) {
					lab_Note.text = "已申请队伍  " + tmp + "/" + maxSendCount_SomeId;
				} else {
					lab_Note.text = "已邀请玩家  " + tmp + "/" + maxSendCount_SomeId;
				}
				// Below the cap the label only needs one write; a later confirmed send sets the
				// flag again.
				isUpdate_SomeId = false;
			}
		}
		if (isUpdate_OneId) {
			// Matches each shown item by leader id in team mode or by player id in invite mode. id
			// stays 0 when the item has no data.
			for (int i = 0; i < obj_List.transform.childCount; i++) {
				Transform tan = obj_List.transform.GetChild(i);
				UILink link = tan.GetComponent<UILink>();
				if (link != null) {
					int id = 0;
					if (state == STATE_Team) {
						if (link.Team != null) {
							id = link.Team.LeaderId;
						}
					} else {
						if (link.MySprite != null) {
							id = link.MySprite.Id;
						}
					}
					if (list_OneId.ContainsKey(id)) {
						// Seconds left for this id; the value is truncated to an int for display.
						float count = list_OneId[id] + maxTime_OneId - Time.time;
						UILabel lab_Note = Tools.findObjInChild(tan.gameObject, "Lab-Note").GetComponent<UILabel>();
						UIImageButton imgBtn = null;
						if (state == STATE_Team) {
							imgBtn = Tools.findObjInChild(tan.gameObject, "Btn-Apply").GetComponent<UIImageButton>();
							lab_Note.text = "已申请\n" + (int)count + "秒后再申请";
						} else {
							imgBtn = Tools.findObjInChild(tan.gameObject, "Btn-Invite").GetComponent<UIImageButton>();
							lab_Note.text = "已邀请\n" + (int)count + "秒后再邀请";
						}
						lab_Note.gameObject.SetActive(true);
						imgBtn.gameObject.SetActive(false);
						// Once expired, the entry is removed and the item's button is restored.
						// Removing from the dictionary inside this loop is allowed because the
						// loop walks the list's children, not the dictionary.
						if (count <= 0f) {
							list_OneId.Remove(id);
							lab_Note.gameObject.SetActive(false);
							imgBtn.gameObject.SetActive(true);
						}
					}
				}
			}
			// Entries are only removed while their item is on screen, so an id that is not on the
			// current page keeps this flag set.
			if (list_OneId.Count <= 0) {
				isUpdate_OneId = false;
			}
		}
	}
	/// <summary>
	/// Clearing self makes the next OpenUI create a fresh panel and makes the push handlers skip
	/// this one.
	/// </summary>
	public override void DestroyUI() {
		//销毁UI
		base.DestroyUI();

		//数据清理
		self = null;
	}
	/// <summary>
	/// Every click is ignored, and false returned, while a request is still waiting for its reply.
	/// True means the click was consumed.
	/// </summary>
	public bool OnMyClick(GameObject sender)
	{
		if (GameData.httpSender.NetNeedWaitResult()) {
			return false;
		}

		if (sender == btn_Close.gameObject) {
			DestroyUI();
			return true;
		} else if (sender == btn_CreateTeam.gameObject) {
			SendCreateTeam();
			return true;
		} else if (sender == btn_QuickTeam.gameObject) {
			// The quick-team button consumes the click without sending anything.
			return true;
		} else if (sender.name.StartsWith("Btn-Apply") ||
				 sender.name.StartsWith("Btn-Invite") || sender.name.StartsWith("Lab-Look")) {
			// Item buttons are matched by name prefix, and their UILink sits on the parent item. A
			// click is locked, with an alert shown, when the batch cap is reached or the target id
			// is still in list_OneId. A Lab-Look click (state 2) passes these checks but sends
			// nothing.
			bool isLock = false;

			int tmp = 0;
			if (sendIds_SomeId != null) {
				tmp = sendIds_SomeId.Length;
			}
			if (tmp < maxSendCount_SomeId) {
				// This local value shadows the static state and only describes the kind of click.
				int state = 0;//0表示申请组队,1表示邀请组队,2表示点击投影
				if (sender.name.StartsWith("Btn-Invite")) {
					state = 1;
				} else if (sender.name.StartsWith("Lab-Look")) {
					state = 2;
				}
				UILink link = sender.transform.parent.GetComponent<UILink>();
				if (link != null) {
					if (state == 0) {
						if (link.Team != null) {
							int id = link.Team.LeaderId;
							if (!list_OneId.ContainsKey(id)) {
								SendTeam_Apply(link.Team);
							} else {
								isLock = true;
							}
						}
					} else {
						if (link.MySprite != null) {
							// Invite items hold a Role in MySprite, as set by Update_List.
							Role role = (Role)link.MySprite;
							int id = role.Id;

							if (state == 1) {
								if (!list_OneId.ContainsKey(id)) {
									List<Role> list = new List<Role>();
									list.Add(role);

									// A single-element list; SendTeamInvite joins the ids with
									// commas.
									SendTeamInvite(list);
								} else {
									isLock = true;
								}
							}
						}
					}
				}
			} else {
				isLock = true;
			}

			if (isLock) {
				UI_Alert.ShowAlert("冷却中", 1f);
			}

			return true;
		} else if (sender == btn_LeftArrow.gameObject) {
			// Left from page 1 wraps to maxPageCount. If no page count is known yet (0), page
			// becomes 0 and no request is sent.
			page--;
			if (page < 1) {
				page = maxPageCount;
			}
			if (page >= 1) {
				if (state == STATE_Team) {
					SendGetTeamList(page);
				} else if (state == STATE_Invite) {
					SendGetInviteList(page);
				}
			}

			return true;
		} else if (sender == btn_RightArrow.gameObject) {
			// Right past the last page wraps to 1; with 3 pages, page 3 goes to page 1.
			page++;
			if (page > maxPageCount) {
				page = 1;
			}
			if (page >= 1) {
				if (state == STATE_Team) {
					SendGetTeamList(page);
				} else if (state == STATE_Invite) {
					SendGetInviteList(page);
				}
			}

			return true;
		}
		return false;
	}
	public bool OnMyPress(GameObject gameObject) {
		return false;
	}
	/// <summary>
	/// Uses only the list that matches the current state and ignores the other argument. The old
	/// items are destroyed first, so a null or empty list leaves the page blank and leaves the page
	/// label unchanged.
	/// </summary>
	void Update_List(List<Team> teamList, List<Role> teamMemberList) {
		//检测是否有数据
		int arrLen = 0;
		if (state == STATE_Team) {
			if (teamList != null && teamList.Count > 0) {
				arrLen = teamList.Count;
			}
		} else if (state == STATE_Invite) {
			if (teamMemberList != null && teamMemberList.Count > 0) {
				arrLen = teamMemberList.Count;
			}
		}
		//清除原始Item
		Tools.DestroyChild(obj_List.transform);

		if (arrLen > 0) {
			// Ceiling division: with allCount 23 and 10 per page, 23/10 = 2 remainder 3, so there
			// are 3 pages.
			maxPageCount = allCount / (row * col);
			if ((allCount % (row * col)) != 0) {
				maxPageCount++;
			}
			lab_PageCount.text = page + "/" + maxPageCount;

			//先列再行
			byte paddingX = 20;
			byte paddingY = 1;
			float itemWidth = 350;
			float itemHeight = 70;

			float totalW = itemWidth * col + (col - 1) * paddingX;
			float totalH = itemHeight * row + (row - 1) * paddingY;

			// With these sizes, totalW = 350*2+20 = 720, so startX = (800-720)/2 - 400 + 175 =
			// -185. totalH = 70*5+4 = 354, so startY = 240 - 63 - 35 = 142. Together they give the
			// centre of the first item.
			float startX = (800 - totalW) / 2f - 400 + itemWidth / 2f;
			float startY = 240 - (480 - totalH) / 2f - itemHeight / 2f;

			// Shows at most row*col items, even if the reply holds more.
			for (byte i = 0; i < row * col && i < arrLen; i++)//列
			{
				Team team = null;
				if (state == STATE_Team) {
					team = teamList[i];
				}
				Role role = null;
				if (state == STATE_Invite) {
					role = teamMemberList[i];
				}

				GameObject useObj = null;
				if (state == STATE_Team) {
					useObj = obj_UseCloneTeamItem;
				} else if (state == STATE_Invite) {
					useObj = obj_UseCloneInviteItem;
				}
				GameObject obj = NGUITools.AddChild(obj_List, useObj);
				UILink link = obj.AddComponent<UILink>();
				UILabel lab_Name = Tools.findObjInChild(obj, "Lab-Name").GetComponent<UILabel>();
				UILabel lab_Lv = Tools.findObjInChild(obj, "Lab-Lv").GetComponent<UILabel>();
				if (state == STATE_Team) {
					obj.name = "Item_" + team.Name;
					link.Team = team;

					lab_Name.text = team.Name;
					// The [ff0000] prefix is an NGUI colour tag that makes the text red. Member
					// count is shown out of a fixed 5.
					lab_Lv.text = "[ff0000]LV." + team.Lv + " " + RoleBase.GetRoleProfessionByNum(team.LeaderNum) + " " + team.MemberCount + "/" + 5;
				} else if (state == STATE_Invite) {
					obj.name = "Item_" + role.Name;
					link.MySprite = role;

					lab_Name.text = role.Name;
					lab_Lv.text = "[ff0000]LV." + role.Lv + " " + RoleBase.GetRoleProfessionByNum(role.Number);
				}

				// Items fill left to right, then downward. Index 3 is column 1, row 1, placed at x
				// = -185 + 370 = 185 and y = 142 - 71 = 71.
				float tmpX = startX + (i % col) * (itemWidth + paddingX);
				float tmpY = startY - (i / col) * (itemHeight + paddingY);

				obj.transform.localPosition = new Vector3(tmpX, tmpY, 0);

				obj.SetActive(true);
			}
		}
	}
	/// <summary>
	/// 删除
	/// 特定略有不同
	///1.普通可以刷新后全拉取
	///2.特定需要先判断是否为当前页内容
	/// </summary> 
	public void DelRole_CurPage(Role role_Del) {
		// Works only in invite mode. Rebuilds the page from the items already shown, minus the
		// given player, and removes that player from both cooldowns. No request is sent, so the
		// page just shows one fewer item.
		if (state == STATE_Invite) {
			List<Role> list = null;
			for (int i = 0; i < obj_List.transform.childCount; i++) {
				Transform tan = obj_List.transform.GetChild(i);
				UILink link = tan.GetComponent<UILink>();
				Role role = (Role)link.MySprite;
				if (role.Id != role_Del.Id) {
					if (list == null) {
						list = new List<Role>();
					}
					list.Add(role);
				} else {
					sendIds_SomeId = Tools.removeNumberFromIntArr(sendIds_SomeId, role_Del.Id);
					list_OneId.Remove(role_Del.Id);
				}
			}
			Update_List(null, list);
		}
	}
	public void DelTeam_CurPage(Team team_Del) {
		// The team-mode counterpart: drops the team with the matching leader id, clears its
		// cooldowns and flags the note label for a redraw.
		if (state == STATE_Team) {
			List<Team> list = null;
			for (int i = 0; i < obj_List.transform.childCount; i++) {
				Transform tan = obj_List.transform.GetChild(i);
				UILink link = tan.GetComponent<UILink>();
				Team team = link.Team;
				if (team.LeaderId != team_Del.LeaderId) {
					if (list == null) {
						list = new List<Team>();
					}
					list.Add(team);
				} else {
					sendIds_SomeId = Tools.removeNumberFromIntArr(sendIds_SomeId, team_Del.LeaderId);
					list_OneId.Remove(team_Del.LeaderId);
					isUpdate_SomeId = true;//界面字符更新
				}
			}
			Update_List(list, null);
		}
	}

	/// <summary>
	/// Request body: act as a short, server time as a long, the session id as UTF (empty when
	/// null), then the page as an int. The other senders use the same header.
	/// </summary>
	void SendGetTeamList(int page) {
		//发送面板字符串信息
		short act = 2010;

		DataOutputStream dos = new DataOutputStream();
		dos.writeShort(act);
		dos.writeLong(GameData.GetServerTime());
		dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		dos.writeInt(page);

		string sendDebugInfo = "发送获取队伍列表，第" + page + "页";
		Print.printString(TAG + "SendGetTeamList() " + sendDebugInfo);
		bool needShowWait = true;//显示风火轮
		// Passing this routes the reply to callBack; objEx is null here because the reply handler
		// needs nothing extra.
		GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, null, needShowWait, 4000L);
	}
	void SendCreateTeam() {
		//发送面板字符串信息
		short act = 2001;

		DataOutputStream dos = new DataOutputStream();
		dos.writeShort(act);
		dos.writeLong(GameData.GetServerTime());
		dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);

		string sendDebugInfo = "发送创建队伍";
		Print.printString(TAG + "SendCreateTeam() " + sendDebugInfo);
		bool needShowWait = true;//显示风火轮
		GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, null, needShowWait, 4000L);
	}
	void SendGetInviteList(int page) {
		//发送面板字符串信息
		short act = 2011;

		DataOutputStream dos = new DataOutputStream();
		dos.writeShort(act);
		dos.writeLong(GameData.GetServerTime());
		dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		dos.writeInt(page);

		string sendDebugInfo = "发送获取邀请人列表，第" + page + "页";
		Print.printString(TAG + "SendGetInviteList()" + sendDebugInfo);
		bool needShowWait = true;//显示风火轮
		GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, null, needShowWait, 4000L);
	}
	/// <summary>
	/// Joins the ids with commas, so ids 7 and 9 give "7,9". The same string goes out as objEx so
	/// that callBack can split it back into ids for the cooldowns.
	/// </summary>
	void SendTeamInvite(List<Role> teamMemberList) {
		//发送面板字符串信息
		short act = 2002;

		DataOutputStream dos = new DataOutputStream();
		dos.writeShort(act);
		dos.writeLong(GameData.GetServerTime());
		dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		string str = string.Empty;
		for (int i = 0; i < teamMemberList.Count; i++) {
			str = str + string.Empty + teamMemberList[i].Id;
			if (i != teamMemberList.Count - 1) {
				str += ",";
			}
		}
		dos.writeUTF(str);

		string sendDebugInfo = "发送邀请组队,ID=" + str;
		Print.printString(TAG + "SendTeamInvite() " + sendDebugInfo);
		bool needShowWait = true;//显示风火轮
		GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, str, needShowWait, 4000L);
	}
	void SendTeam_Apply(Team team) {
		//发送面板字符串信息
		short act = 2004;

		DataOutputStream dos = new DataOutputStream();
		dos.writeShort(act);
		dos.writeLong(GameData.GetServerTime());
		dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		dos.writeInt(team.LeaderId);

		string sendDebugInfo = "申请入队,队长ID=" + team.LeaderId;
		Print.printString(TAG + "SendTeam_Apply() " + sendDebugInfo);
		bool needShowWait = true;//显示风火轮
		// The leader id travels boxed as objEx and is unboxed to int in callBack.
		GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, team.LeaderId, needShowWait, 4000L);
	}
	/// <summary>
	/// This overload does nothing; replies arrive through the five-argument overload.
	/// </summary>
	public void callBack(int act, int result, string strData) {
	}
	public void callBack(int act, int result, string strData, string sendDebugInfo, System.Object objEx) {
		// Any exception while parsing a reply is caught and logged, leaving the panel as it was.
		try {
			Print.printString(TAG + "联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);
			if (result == 0)//服务器成功响应了
			{
				if (act == 2010)                 //获取周围队伍列表
				{
					JSONObject json = JSON.Load(strData);
					// Reply layout: json[0] is the total count and json[1] an array whose entries
					// hold the leader id at [0] and the level at [3]. Leaders missing from the
					// known nearby teams are skipped with a warning. An empty array skips
					// Update_List, so the old items stay on screen.
					allCount = (int)json[0];
					JSONObject maps1Obj = json[1];
					if (maps1Obj != null) {
						List<Team> teamList = new List<Team>();
						JSONObject countObj = maps1Obj;
						if (countObj.Count > 0) {
							for (int i = 0; i < countObj.Count; i++) {
								int leaderId = (int)countObj[i][0];
								Team team = GameData.GetOtherTeam(leaderId);
								if (team != null) {
									team.Lv = (int)countObj[i][3];
									teamList.Add(team);
								} else {
									Print.printWarning(TAG + SysLog.GetActName(act, 1) + "，leaderId=" + leaderId + "在周围队伍中未找到");
								}
							}

							Update_List(teamList, null);
						}
					}
				} else if (act == 2001)           //创建队伍
				{
					// Builds the local team from the main role's id, name, number, level and a 0,
					// in the JSON-array form the Team constructor takes. It then adds the role
					// with 1 and switches to invite mode, which requests the invite list.
					List<object> dataObjs = JSON.MakeArray();
					dataObjs.Add(GameData.mainRole.Id);
					dataObjs.Add(GameData.mainRole.Name);
					dataObjs.Add(GameData.mainRole.Number);
					dataObjs.Add(GameData.mainRole.Lv);
					dataObjs.Add(0);
					GameData.mainRole.SelfTeam = new Team(JSON.MakeVariant(dataObjs));
					GameData.mainRole.SelfTeam.AddTeamMember(GameData.mainRole, 1);

					//界面字符更新
					isUpdate_SomeId = true;

					//刷新下个界面
					SetState(STATE_Invite);
				} else if (act == 2011)                 //获取邀请列表
				{
					// The invite reply is a bare array with no total, so allCount is fixed at 1
					// and the pager always shows a single page. Update_List runs even for an empty
					// list, which clears the page.
					allCount = 1;
					JSONObject json = JSON.Load(strData);
					List<Role> list = new List<Role>();
					if (json != null) {
						for (int i = 0; i < json.Count; i++) {
							int needId = (int)json[i][0];
							Role otherPlayer = GameData.GetOtherPlayer(needId);
							if (otherPlayer != null) {
								otherPlayer.Lv = (int)json[i][3];
								list.Add(otherPlayer);
							} else {
								Print.printWarning(TAG + SysLog.GetActName(act, 1) + "，id=" + needId + "在周围玩家 中未找到");
							}
						}
					}
					Update_List(null, list);

					//界面字符更新
					isUpdate_SomeId = true;
				} else if (act == 2002)               //邀请组队
				{
					string teamStrId = (string)objEx;

					// Both cooldowns change only after the server confirms. Each id is added to
					// the batch once and stamped in list_OneId only if it is not already there.
					int[] ids = Tools.splitStrToIntArr(teamStrId, ",", false);
					if (ids != null) {
						for (byte j = 0; j < ids.Length; j++) {
							int id = ids[j];
							//某id发送冷却状态
							if (!Tools.intArrContain(sendIds_SomeId, id)) {
								isUpdate_SomeId = true;
								sendIds_SomeId = Tools.addToIntArr(sendIds_SomeId, id);
							}
							//每个id的个体冷却状态
							if (!list_OneId.ContainsKey(id)) {
								isUpdate_OneId = true;
								list_OneId[id] = Time.time;
							}
						}
						//达到发送次数上限
						if (sendIds_SomeId.Length >= maxSendCount_SomeId) {
							startTime_SomeId = Time.time;
						}
					}

					UI_Alert.ShowAlert("邀请已发出，等待对方确认", 1f);
				} else if (act == 2004)           //申请入队
				{
					// Same bookkeeping as the invite reply, but for one leader id; here the window
					// only starts when a new id brings the batch to the cap.
					int leaderId = (int)objEx;

					//某id发送冷却状态
					if (!Tools.intArrContain(sendIds_SomeId, leaderId)) {
						isUpdate_SomeId = true;
						sendIds_SomeId = Tools.addToIntArr(sendIds_SomeId, leaderId);
						//达到发送次数上限
						if (sendIds_SomeId.Length >= maxSendCount_SomeId) {
							startTime_SomeId = Time.time;
						}
					}
					//每个id的个体冷却状态
					if (!list_OneId.ContainsKey(leaderId)) {
						isUpdate_OneId = true;
						list_OneId[leaderId] = Time.time;
					}

					UI_Alert.ShowAlert("申请已发出，等待对方确认", 1f);
				}
			} else if (result == 1)//操作失败,把错误返回显示
			{
				UI_Alert.ShowAlert(strData, 1f);
			} else if (result == 3 || result == 4)//强制下线,重新登录
			{
				GameSet.AlertReLogin(strData);
			}
		} catch (Exception e) {
			Print.printException(e);
		}
	}

	/// <summary>
	/// Handles team pushes by act code. It returns true for each act it recognises and false
	/// otherwise; a parse exception is logged and also returns false.
	/// </summary>
	public class MyPushListener : PushListener {
		public MyPushListener() {

		}
		public override bool PushResultDo(ref PushResult pushResult) {
			try {
				if (pushResult.act == 451)//有玩家(多个中的一个)邀请入队
				{
					JSONObject first = JSON.Load(pushResult.strData);
					int leaderId = (int)first[0];

					Team team = GameData.GetOtherTeam(leaderId);
					if (team != null) {
						// Queues a confirm request for the player that carries 2003 and the
						// inviting team.
						MyMessageManager.GetInstance().AddRequest(team.Name + "邀请您组队，确定同意入队吗？",
																2003, team);
					} else {
						Print.printWarning(TAG + SysLog.GetActName(pushResult.act, 2) + "，leaderId=" + leaderId + "在周围队伍中未找到");
					}
					return true;
				} else if (pushResult.act == 453)               //有玩家接受邀请,该玩家已加入
				{
					JSONObject first = JSON.Load(pushResult.strData);
					int needId = (int)first[0];

					//由移动服务器推送队伍坐标自动同步，故不需要加入队伍时发送同步指令
					Role role = GameData.GetOtherPlayer(needId);
					if (role != null) {
						role.Lv = (int)first[3];
						// Adds the player to the own team. If the panel is open, it also removes
						// the player from the invite page and from both cooldowns.
						GameData.mainRole.SelfTeam.AddTeamMember(role, 1);
						UI_Alert.ShowAlert("“" + role.Name + "”加入队伍", 1f);

						//队伍列表中，相应的队员删除
						if (null != TeamUI.self) {
							TeamUI.self.DelRole_CurPage(role);
						}
					} else {
						Print.printWarning(TAG + SysLog.GetActName(pushResult.act, 2) + "，id=" + needId + "在周围玩家中未找到");
					}
					return true;
				} else if (pushResult.act == 452)                   //有玩家申请入队(队长收到)
				{
					JSONObject first = JSON.Load(pushResult.strData);
					int needId = (int)first[0];
					string needName = (string)first[1];
					// The leader is asked to confirm; the request carries 2005 and the applicant's
					// id.
					MyMessageManager.GetInstance().AddRequest(needName + "申请入队，确定同意吗？", 2005, needId);//询问队长是否允许入队
					return true;
				} else if (pushResult.act == 454)            //离线队员提示：队长自动进行转移
				{
					// The whole payload is the id of the new leader.
					int needId = Tools.str2int(pushResult.strData);
					GameData.mainRole.SelfTeam.TurnOverLeader(needId);
					return true;
				} else if (pushResult.act == 455)                 //有玩家踢出某人
				{
					int needId = Tools.str2int(pushResult.strData);
					// The name is read before the kick so the alert can still show it.
					string thisName = GameData.mainRole.SelfTeam.GetTeamMemberName(needId);

					GameData.mainRole.SelfTeam.KickOutTeamMember(needId);

					UI_Alert.ShowAlert(thisName + "被踢出队伍", 1f);
					return true;
				} else if (pushResult.act == 456)                    //玩家被踢出队伍(被踢的人收到)
				{
					// The team is first copied into the other-teams collection, then the main role
					// is removed from it.
					GameData.AddTeamToOtherTeam(GameData.mainRole.SelfTeam);

					GameData.mainRole.SelfTeam.KickOutTeamMember(GameData.mainRole);

					UI_Alert.ShowAlert("您被踢出队伍", 1f);
					return true;
				} else if (pushResult.act == 457)                      //有玩家离开队伍
				{
					int needId = Tools.str2int(pushResult.strData);
					string thisName = GameData.mainRole.SelfTeam.GetTeamMemberName(needId);

					GameData.mainRole.SelfTeam.KickOutTeamMember(needId);

					UI_Alert.ShowAlert(thisName + "退出队伍了", 1f);
					return true;
				} else if (pushResult.act == 458)                    //有玩家解散队伍(队长解散，被解散的人收到)
				{
					GameData.mainRole.SelfTeam.DismissTeam();
					UI_Alert.ShowAlert("队伍被解散了", 1f);
					return true;
				} else if (pushResult.act == 459)               //队长拒绝申请
				{
					JSONObject json = JSON.Load(pushResult.strData);
					int needId = (int)json[0];
					string needName = (string)json[1];
					UI_Alert.ShowAlert("您的组队邀请被" + needName + "拒绝", 1f);

					return true;
				} else if (pushResult.act == 460)               //队长同意申请
				{
					JSONObject json = JSON.Load(pushResult.strData);

					if (json != null && json.Count > 0) {
						JSONObject one = json[0];

						// The leader id sits one array deeper, at json[0][0][0].
						int leaderId = (int)one[0][0];

						Team team = GameData.GetOtherTeam(leaderId);
						if (team != null) {
							// Order matters here: join the team, close the panel, remove the team
							// from the other teams, then stop sending the role's own moves.
							GatherMark.GetInstance().DestroyGatherMark();
							team.AddTeamMember(GameData.mainRole, 1);
							UI_Alert.ShowAlert("成功加入“" + team.Name + "”的队伍", 1f);
							if (null != TeamUI.self) {
								TeamUI.self.DestroyUI();
							}

							GameData.DestroyOtherTeam(team);

							//请关闭发送坐标状态
							Game.GetInstance().CloseSendRoleMove(GameData.mainRole);
						} else {
							Print.printWarning(TAG + SysLog.GetActName(pushResult.act, 2) + "，leaderId=" + leaderId + "在周围队伍中未找到");
						}
					}

					return true;
				} else if (pushResult.act == 461)                 //队长拒绝邀请
				{
					JSONObject json = JSON.Load(pushResult.strData);
					int needId = (int)json[0];
					string needName = (string)json[1];
					UI_Alert.ShowAlert("您的组队申请被" + needName + "拒绝", 1f);

					return true;
				} else if (pushResult.act == 462)     //队长带着队伍进副本
				{
					JSONObject json = JSON.Load(pushResult.strData);
					int mMainMapNum = (int)json[0];
					int mOtherMapNum = (int)json[1];

					// The second map number selects the entry in MapData's arrays that holds the
					// position and rotation. An unknown number leaves the role in place and does
					// not enter the map.
					int index = Tools.getIndexByInt(MapData.inNumArr_In, mOtherMapNum);
					if (index >= 0) {
						Vector3 mainPosVector3 = Vector3.zero;
						mainPosVector3.x = MapData.pointArr_In[index][0];
						mainPosVector3.y = MapData.pointArr_In[index][1];
						mainPosVector3.z = MapData.pointArr_In[index][2];

						GameData.mainRole.PosInit = mainPosVector3;
						GameData.mainRole.RotationInit = MapData.rotationArr_In[index];
						GameData.mainRole.MapNum = mMainMapNum;
						Game.GetInstance().EnterMap(mMainMapNum);
					}
					return true;
				} else if (pushResult.act == 465
						   || pushResult.act == 1014)                       //有位置发生了变化,收到队伍列表位置（相对服务器的坐标）
				{
					JSONObject root = JSON.Load(pushResult.strData);

					// Coordinates arrive as strings at indices 4 to 6, and the move type at index
					// 7. Type 1 teleports the leader through Gps, types 2 and 3 make it run to the
					// point, and any other value is ignored.
					float x = Tools.str2float((string)root[4]);
					float y = Tools.str2float((string)root[5]);
					float z = Tools.str2float((string)root[6]);

					Vector3 posVector3 = new Vector3(x, y, z);

					Role leader = GameData.mainRole.GetTeamLeader();
					if (leader != null) {
						int state = Tools.str2int((string)root[7]);
						if (state == 1)            //闪现
						{
							Game.GetInstance().Gps(leader, posVector3);
						} else if (state == 2 || state == 3)   //前进、后退
						{
							leader.SetWalkToPoint(posVector3);
							leader.SetStateMove(MySprite.MOVE_STATE.STATE_RUN, false);
						}
					} else {
						Print.printWarning(TAG + SysLog.GetActName(pushResult.act, 2) + "队长对象未找到");
					}

					return true;
				}
			} catch (Exception e) {
				Print.printException(e);
			}
			return false;
		}
	}
}
