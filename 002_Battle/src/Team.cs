/*
 * Holds one party's header fields, read from a positional JSON array, and an ordered member list
 * in which slot 0 is treated as the head. Every later member follows the one before it through
 * FollowTarget. Joining extends that chain at the tail. Leaving, kicking and leader transfer
 * rebuild it from slot 0 and refresh the team UI, though some only refresh when this is the main
 * role's team. Roles that leave are handed back to GameData through AddRoleToOtherRole. Static
 * helpers build member Roles from JSON, pick a free ground point behind a character, and assemble
 * a display-only team for a copy map.
 */
using System.Collections.Generic;
using UnityEngine;
using TinyJSON;

public class Team {

	/// <summary>
	/// Prefix for the collision log lines in GetPlacePoint.
	/// </summary>
	private const string TAG = "Team ";

	//队伍成员的最大数
	public const int maxMemberCount = 5;

	// 封队伍名称
	private string name;

	// 队伍的等级
	private int lv;

	//队长ID
	private int leaderId;

	//队长的IID
	private int leaderNum;

	//成员的数量
	private int memberCount;

	//队伍成员
	private List<Role> teamMembers;

	//有新成员加入
	private bool isHaveNewJoin;

	public Team(JSONObject jsonData) {
		SetDataByJson (jsonData);
	}

	public string Name{
		get{ return name; }
	}

	public int Lv {
		get {
			return lv;
		}
		set {
			lv = value;
		}
	}

	public int LeaderId{
		get{ return leaderId; }
	}

	public int LeaderNum{
		get{ return leaderNum; }
	}

	public int MemberCount{
		get{ return memberCount; }
	}

	public List<Role> TeamMembers {
		get {
			return teamMembers;
		}
		set {
			teamMembers = value;
		}
	}

	public bool IsHaveNewJoin {
		get {
			return isHaveNewJoin;
		}
		set {
			isHaveNewJoin = value;
		}
	}

	/// <summary>
	/// 使用Json数据 设置角色数据
	/// </summary>
	private void SetDataByJson(JSONObject jsonData){
		//队长ID
		leaderId = (int)jsonData[0];
		//队伍名称
		name = (string)jsonData[1];
		//队长IID
		leaderNum = (int)jsonData[2];
		//队伍的等级
		lv = (int)jsonData[3];
		//队伍成员数量
		if( jsonData.Count>4 ){
			// The fifth element is optional; with a four-element array memberCount stays 0 until
			// AddTeamMember counts members up.
			memberCount = (int)jsonData[4];
		}

		Sdk.Print.printString("Team SetDataByJson() LeaderId="+LeaderId+",Name="+Name+",LeaderNum="+LeaderNum+",Lv="+Lv+",memberCount="+memberCount);
	}

	/// <summary>
	/// 解散队伍
	/// </summary>
	public void DismissTeam(){
		// teamMembers must be non-null here; each member loses its team and follow links, while
		// the list itself is left as it is.
		for (byte i = 0; i < teamMembers.Count; i++) {
			GameData.AddRoleToOtherRole(teamMembers[i]);
			//新队员加入队伍后 先让他回到队伍的位置 在让他跟随前面的一个队员
			teamMembers[i].FollowTarget = null;
			//离开队伍
			teamMembers[i].SelfTeam = null;
		}

		MainUI.GetInstance().Update_TeamUI();
	}

	/// <summary>
	/// 新队员加入到队伍里面 队长有权限
	/// </summary>
	public void AddTeamMember(Role role,int whereAdd=1){
		if (role == null) {
			return;
		}

		//表示已经进入队伍了 不能再进入了
		role.SelfTeam = this;

		// The list is created on the first add, so the first role added must be the leader: a
		// non-leader reads the last element, and on an empty list that throws
		// ArgumentOutOfRangeException.
		if (teamMembers == null) {
			teamMembers = new List<Role> ();
		}
		//跟随的对象为 上一个队员
		if(role.Id != LeaderId){
			// Appending at the tail keeps the chain, e.g. with [leader, A], adding B sets
			// B.FollowTarget = A.
			role.FollowTarget = teamMembers[teamMembers.Count-1];
		}else{
			//表示队长 不需要跟任何东西
			role.FollowTarget = null;
		}


		teamMembers.Add (role);
		memberCount++;

		if (this == GameData.mainRole.SelfTeam) {
			MainUI.GetInstance().Update_TeamUI();
		}

		// Only whereAdd 1, the default, counts as a live join: it sets isHaveNewJoin, records
		// justJoinTeamType as 1 for the main role and 2 for anyone else, and stops the leader. The
		// leader never gets here because its FollowTarget is null, and CreateCopyMapTeam passes 2
		// to skip this.
		if (whereAdd == 1 && role.FollowTarget != null) {
			isHaveNewJoin = true;
			role.justJoinTeamType = (byte)(role.Id==GameData.mainRole.Id?1:2);
			//跟随队长到 新队员那边去
			Role leader = role.GetTeamLeader();
			leader.StopMove(true);
		}
	}

	/// <summary>
	/// 退出队伍
	/// </summary>
	public void LeaveTeam(Role role){
		//删除队伍成员
		teamMembers.Remove (role);
		//队伍里面没有你了 你等着别人来邀请你吧
		role.SelfTeam = null;
		//新队员加入队伍后 先让他回到队伍的位置 再让他跟随前面的一个队员
		role.FollowTarget = null;
		//在奇遇请求里把我加上
		GameData.AddRoleToOtherRole(role);
		// The chain is rebuilt below so that no one is left following the removed role: [L, A, B]
		// minus A gives B following L.
		memberCount--;

		for (byte i = 0; i < teamMembers.Count; i++) {
			if( i==0 ){
				//表示跟随队长
				teamMembers[i].FollowTarget = null;
			}else{
				teamMembers[i].FollowTarget = teamMembers[i-1];
			}
		}

		MainUI.GetInstance().Update_TeamUI();
	}


	/// <summary>
	/// 退出队伍 使用绘ID
	/// </summary>
	public void LeaveTeam(int teamMemberId){
		// Finds the member by Id and delegates to LeaveTeam(Role); an unknown id changes nothing.
		for (int i = 0; i < teamMembers.Count; i++) {
			if( teamMembers[i].Id==teamMemberId ){
				LeaveTeam(teamMembers[i]);
				break;
			}
		}
	}

	/// <summary>
	///  踢出队伍
	///  判断自己是否是队长 这个在调用接口之前就判断了
	/// </summary>
	public void KickOutTeamMember(Role teamMember){
		KickOutTeamMember(teamMember.Id);
	}

	/// <summary>
	///  踢出队伍通过ID
	///  判断自己是否是队长 这个在调用接口之前就判断了
	/// </summary>
	public void KickOutTeamMember(int teamMemberId){
		// Same unlinking as LeaveTeam, but the index is found first, so an unknown id returns
		// before anything changes; this path also clears IsHaveNewJoin.
		int index = -1;
		for (int i = 0; i < teamMembers.Count; i++) {
			if (teamMembers [i].Id == teamMemberId) {
				index = i;
				break;
			} 
		}
		if (index < 0) {
			return;
		}
		//表示新队员离开队伍
		teamMembers[index].SelfTeam = null;
		//新队员加入队伍后 先让他回到队伍的位置 再让他跟随前面的一个队员
		teamMembers[index].FollowTarget = null;
		//在奇遇请求里把我加上
		GameData.AddRoleToOtherRole(teamMembers[index]);
		teamMembers.RemoveAt (index);
		IsHaveNewJoin = false;
		memberCount--;
		for (byte i = 0; i < teamMembers.Count; i++) {
			if( i==0 ){
				//表示跟随队长
				teamMembers[i].FollowTarget = null;
			}else{
				teamMembers[i].FollowTarget = teamMembers[i-1];
			}
		}

		MainUI.GetInstance().Update_TeamUI();
	}

	/// <summary>
	///  队长转让
	// Id为转让后队长的Id
	 /// </summary>
	public void TurnOverLeader(Role teamMember){
		TurnOverLeader (teamMember.Id);
	}

	/// <summary>
	///  队长转让通过ID
	// Id为转让后队长的Id
	 /// </summary>
	public void TurnOverLeader(int id){
		Role mCurTeamMember = null;
		int index = -1;
		for (int i = 0; i < teamMembers.Count; i++) {
			if (teamMembers [i].Id == id) {
				index = i;
				mCurTeamMember = teamMembers[i];
				break;
			}
		}
		if (mCurTeamMember == null) {
			return;
		}
		// The new leader swaps places with slot 0, and the team's name, lv and leaderNum are
		// copied from that member. E.g. [L, A, B] handing over to B becomes [B, A, L], and the
		// chain becomes A follows B, L follows A.
		Role mOldLeader = teamMembers [0];
		this.leaderId = id;
		this.name = mCurTeamMember.Name;
		this.lv = mCurTeamMember.Lv;
		this.leaderNum = mCurTeamMember.Number;
		teamMembers [index] = mOldLeader;
		teamMembers [0] = mCurTeamMember;
		for (byte i = 0; i < teamMembers.Count; i++) {
			if( i==0 ){
				//表示跟随队长
				teamMembers[i].FollowTarget = null;
			}else{
				teamMembers[i].FollowTarget = teamMembers[i-1];
			}
		}
		if (this == GameData.mainRole.SelfTeam) {
			MainUI.GetInstance().Update_TeamUI();
		}
	}

	/// <summary>
	/// 获取队员名称
	/// </summary>
	/// <returns>The team member name.</returns>
	/// <param name="teamMemberId">Team member identifier.</param>
	public string GetTeamMemberName(int teamMemberId){
		//不是0或null的话 就是null了
		if (teamMemberId <= 0) {
			// Ids of zero or below return empty without a search; a null list, an empty list or no
			// match also return empty.
			return string.Empty;
		}

		if (teamMembers != null && teamMembers.Count > 0) {
			for( byte i=0;i<teamMembers.Count;i++ ){
				if( teamMembers[i].Id == teamMemberId ){
					return teamMembers[i].Name;
				}
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// 创建队伍成员 玩家设置
	/// </summary>
	/// <returns>The team member role by json data.</returns>
	/// <param name="jsonData">Json data.</param>
	public static Role CreateTeamMemberRoleByJsonData(JSONObject jsonData,bool isLoadModel=false){
		//成员ID
		int mId = (int)jsonData[0];
		
		// An existing other-player Role for this id is reused unchanged. Only a new Role reads
		// elements 1 to 3, optionally loads its model, and is registered through
		// AddRoleToOtherRole.
		Role mRole = GameData.GetOtherPlayer (mId);
		//null表示 还没有这个玩家
		if (mRole == null) {
			//玩家昵称
			string nikeName = (string)jsonData[1];
			//角色IID
			int characterId = (int)jsonData[2];
			//玩家的等级
			int lv = (int)jsonData[3];
			
			mRole = new Role(characterId);
			mRole.Id = mId;
			mRole.Name = nikeName;
			mRole.Lv = lv;
			if( isLoadModel ){
				mRole.LoadModel();
			}
			GameData.AddRoleToOtherRole(mRole);
		}
		return mRole;
	}

	/// <summary>
	/// 获取旁边的随机安置点
	/// </summary>
	/// <returns>The place point.</returns>
	public static Vector3 GetPlacePoint(GameObject targetObj){
		CharacterController targetCtrler = targetObj.GetComponent<CharacterController> ();
		//默认是为新成员后面的位置
		Vector3 backPoint = targetObj.transform.position - targetObj.transform.forward*(targetCtrler.radius*2.5f+0.2f);
		Sdk.Print.printVector3 (backPoint,"Team backPoint");
		// Three candidates are tried in order: the back point, then that point moved 2 radii along
		// world Vector3.forward, then 2 radii against it. The offset is in world space, not
		// relative to the target's rotation.
		for (int i=0; i<3; i++) {
			//找出点
			Vector3 sourcePos = backPoint;
			if( i==1 ){
				//向左
				sourcePos += Vector3.forward*targetCtrler.radius*2f;
				Sdk.Print.printVector3 (sourcePos,"Team i="+i+",point");
			}else if( i==2 ){
				//向右
				sourcePos -= Vector3.forward*targetCtrler.radius*2f;
				Sdk.Print.printVector3 (sourcePos,"Team i="+i+",point");
			}


			//判断障碍物
			RaycastHit hit1;
			// Each candidate sphere-casts straight down from 100 units above. A hit with mask
			// argument 1 rejects it as blocked; otherwise a second cast with 256 looks for ground
			// and returns its hit point.
			if (UTNavGraph.CastSphere (sourcePos+Vector3.up*100,targetCtrler.radius,-Vector3.up,out hit1,1000,1)) {
				Sdk.Print.printString(TAG+i+"有碰撞");
			} else {
				Sdk.Print.printString(TAG+i+"无碰撞");
				//没有障碍物 寻找地面
				RaycastHit hit2;
				if (UTNavGraph.CastSphere (sourcePos+Vector3.up*100,targetCtrler.radius,-Vector3.up,out hit2,1000,256)) {
					Sdk.Print.printVector3(hit2.point,"Team hit2.name="+hit2.transform.name+",hit2.layer="+hit2.transform.gameObject.layer+",hit2.point");
					return hit2.point;
				}

			}
		}
		
		// If no candidate yields ground, the target's own position is returned.
		return targetObj.transform.position;
	}

	/// <summary>
	/// 创建副本地图的组队 定义为一个用于 显示成员数据方便的类 和我自己的组队不发生数据关系
	/// </summary>
	/// <param name="jsonData">Json data.</param>
	public static void CreateCopyMapTeam(JSONObject jsonData){
		// Each entry is one member array. Entry 0 also builds the team header, so its id, name,
		// second id and level double as leaderId, name, leaderNum and lv. Every member is added
		// with whereAdd 2. The team is reachable only through the members' SelfTeam links, and new
		// Roles made here are not registered in GameData.
		if (jsonData != null) {
			Team mTeam = null;
			for( int i=0;i<jsonData.Count;i++ ){
				JSONObject jTeamData = jsonData[i];
				//队员的ID
				int rId = (int)jTeamData[0];
				if( i==0 ){
					mTeam = new Team(jTeamData);
				}
				//表示刚刚进入
				if( rId == GameData.mainRole.Id ){
					mTeam.AddTeamMember(GameData.mainRole,2);
				}else{
					Role temRole = GameData.GetOtherPlayer(rId);
					//null表示 还没有这个玩家
					if (temRole == null) {
						//玩家昵称
						string tNikeName = (string)jTeamData[1];
						//角色IID
						int tCharacterId = (int)jTeamData[2];
						//玩家的等级
						int tLv = (int)jTeamData[3];
						
						temRole = new Role(tCharacterId);
						temRole.Id = rId;
						temRole.Name = tNikeName;
						temRole.Lv = tLv;
					}
					mTeam.AddTeamMember(temRole,2);
				}
			}
		}
	}
}
