/*
 * Drives a role's scene model: building it, moving it each physics step and reacting when a move
 * finishes. LoadModel creates either the real model or a lightweight placeholder with a
 * CharacterController, and replaces any earlier model in place. FixedUpdate moves roles that have
 * no FollowTarget. A false result from Move drives team following and random-encounter distance. A
 * true result advances the auto-attack path or the GPS waypoints, or else stops the role and runs
 * arrival logic for touched NPCs, path targets and gather points. Followers are placed by their
 * leader's RefreshTeamFollow, and the join-team and scene login/logout effects chain their steps
 * through USTimeListener callbacks.
 */
using UnityEngine;
using Games;

public class RoleSprite : MySprite
{
	public enum WALK_TYPE : int
	{
		Type_FindPath = 1,			// 打怪寻路
		Type_ShotStick = 2,			// 自动打怪
		Type_TouchMap_NoFindPath = 3,	// 点击地图走去
	}
	const string TAG = "RoleSprite ";
	private Role followTarget;

	/// <summary>
	/// Number of consecutive Update frames with side-and-below contact before the role is stopped.
	/// </summary>
	private const int maxTime_collidedSides = 20;
	private float dis_TeamMember = 0.8f;

    private int time_collidedSides;
	/// <summary>
	/// Walked distance, in world units, that triggers a random encounter; walkDistance accumulates
	/// toward it.
	/// </summary>
	private const float dis_RandomEnemyBattle = 50f;

    private float walkDistance;									//行走的距离
	private float[][] path_AutoMove;								// 自动打怪寻路的数据
	/// <summary>
	/// Index into path_AutoMove of the point being walked to. It wraps to 0 after the last point,
	/// so the path loops until StopAutoMove_KillEnemy clears it.
	/// </summary>
	private int index_Path_AutoMove;

	public Role FollowTarget { get { return followTarget; } set { followTarget = value; } }

    public float[][] Path_AutoMove { get { return path_AutoMove; } set { path_AutoMove = value; } }


	public byte justJoinTeamType;										// 加入队伍时附近的状态   1=消失；2=出现
	private bool isDisappeared_JoinTeamEffect;
	private bool isAppeared_JoinTeamEffect;								// 首次被视野检测显示
	private GameObject obj_JoinTeamEffect;

	private int type_LoginOrOut_Scene;	// 上下线特效 -1=无特效 1=登录；2=下线前


	// 请在此实现对对象的初始化
	public override void LoadModel(bool isReal, Transform parent = null)
	{
		// Once the real model is loaded, every later call is ignored, including placeholder
		// requests. A placeholder can still be upgraded to the real model.
		if( IsLoadRealModel == true )
		{
			return;
		}
		IsLoadRealModel = isReal;

		if( null == parent )
		{
			parent = GameRoot.root_Game.transform;
		}

		GameObject obj = null;

		if (isReal)
		{
			obj = Sdk.Tools.makeInstance(Body, parent, Vector3.zero, true, true);
			obj.name = Name;
		}
		else
		{
			// The placeholder is an empty object with a CharacterController 2 units high, radius
			// 0.25, centred 1 unit above its origin so it stands on its pivot.
			obj = new GameObject(Name);
			obj.transform.parent = parent;
			
			// 真实对象不用物理移动，其他真实对象会跟着模拟对象走
			CharacterController cc = obj.AddComponent<CharacterController>();
			cc.slopeLimit = 45;
			cc.stepOffset = 0.3f;
			cc.center = new Vector3(0, 1, 0);
			cc.radius = 0.25f;
			cc.height = 2;
		}
		// Root.Awake sets layer 10 to ignore collisions with itself, so role bodies on this layer
		// pass through each other.
		Sdk.Tools.setLayerRecursively(obj, 10);
		// The touch collider is added here but disabled once the object becomes Obj_Model.
		Globals.AddTouchCollider(obj, 11, 2f, 1.5f);

		MySpriteLink msl = obj.AddComponent<MySpriteLink>();
		msl.MySprite = this;
		
		var rs = obj.AddComponent<RoleShadow>();
		rs._Size = ShadowSize;

		// A new model takes over the old one's parent, local position and rotation. The old model
		// is then removed from the name manager and destroyed, so swapping placeholder for real
		// model does not move the role.
		if( null != Obj_Model )
		{
			obj.transform.parent = Obj_Model.transform.parent;
			obj.transform.localPosition = Obj_Model.transform.localPosition;
			obj.transform.localRotation = Obj_Model.transform.localRotation;

			Globals.mgrNames.DelRole(Obj_Model);
			GameObject.Destroy(Obj_Model);
		}
		Globals.mgrNames.AddRole(obj);
		Obj_Model = obj;
		Globals.SetTouchColliderActive(Obj_Model, false);

		Game game = Game.GetInstance();
		game.mySpriteManage.AddSprite(this);

		// Non-main roles get their id appended, e.g. Name "Hero" and Id 7 give "Hero,id=7"; the
		// main role keeps its bare name.
		if (this != GameData.mainRole)
		{
			Obj_Model.name = Name + ",id=" + Id;
		}
	}
	
	// 请在此实现对象每帧更新
	public override void Update()
	{
		if (Obj_Model == null || (!Obj_Model.activeSelf))
		{
			return;
		}
		
		// Only roles without a FollowTarget count collisions. Frames with no collision flags leave
		// the counter unchanged rather than resetting it.
		if (FollowTarget == null && Controller.collisionFlags != CollisionFlags.None)		// 队员不进行此操作
		{
			// Only the exact combination of side and below contact counts. For example, 20 frames
			// in a row pressed against a wall while grounded trigger StopMove, while any other
			// non-empty flag set resets the count.
			if (Controller.collisionFlags == (CollisionFlags.Sides | CollisionFlags.Below))
			{
				time_collidedSides++;
				if (time_collidedSides >= maxTime_collidedSides)
				{
					StopMove();
					time_collidedSides = 0;
				}
			}
			else
			{
				time_collidedSides = 0;
			}
		}
	}

	public override void FixedUpdate()
	{
		if (Obj_Model == null || (!Obj_Model.activeSelf))	// 主角和队员都执行
		{
			return;
		}

		// The cast requires this sprite to be a Role; any other MySprite subclass would throw
		// InvalidCastException here.
		Role role = (Role)this;
		// While the team has a new joiner, all movement for this role pauses. Only a role with
		// justJoinTeamType above 0 runs the join effect, and SetJoinTeamEffect ignores the
		// repeated calls made each step.
		if (role.SelfTeam != null && role.SelfTeam.IsHaveNewJoin)
		{
			if (this.justJoinTeamType > 0)
			{
				this.SetJoinTeamEffect();
			}
			return;
		}

		if (MoveState == MySprite.MOVE_STATE.STATE_STAND)	// 主角和队员都执行
		{
			return;
		}

		if (FollowTarget == null)		// 队员不执行下面的走路逻辑
		{
			// 行走
			float move_speed = SpeedWalk;
			// Running uses SpeedRun; every other non-standing state uses SpeedWalk.
			if (MoveState == MySprite.MOVE_STATE.STATE_RUN)
			{
				move_speed = SpeedRun;
			}
			
			// Position before Move, used to add this step's travelled distance to walkDistance.
			Vector3 pos_begin = Obj_Model.transform.position;
			bool isWalking = Move(move_speed);
			if (!isWalking)  // 停止走动
			{
				RefreshTeamFollow();

				if (this == GameData.mainRole)	// 主角   随机遇敌
				{
					// Distance counts only when encounters are allowed and either the copy map has
					// enemy groups or num_RandomEnemy is positive.
					if (Game.GetInstance().isAllowAddRanEnemyDis)
					{
						bool isAddRanEnemy = false;
						if (Game.GetInstance().isInCopyMap)
						{
							if (Game.GetInstance().curCopyMap.MapGroup_EnemyArr != null)
							{
								isAddRanEnemy = true;
							}
						}
						else if (Game.GetInstance().num_RandomEnemy > 0)
						{
							isAddRanEnemy = true;
						}

						if (isAddRanEnemy)
						{
							walkDistance += Vector3.Distance(Obj_Model.transform.position, pos_begin);
							// Example: at 0.25 units per step, 200 steps reach 50 units. The
							// counter then resets and a battle is requested, but only if no event
							// is playing and UI_Debug.isRandomEnemyBattle is set; otherwise
							// distance keeps accumulating.
							if (this.walkDistance >= dis_RandomEnemyBattle && (!MyEventManager.GetInstance().IsEventPlaying) && UI_Debug.isRandomEnemyBattle)
							{
								Sdk.Print.printString(TAG + "遇敌了");
								walkDistance = 0;
								// 战斗
								int battleType = (int)BattleField.Type_Random;
								int challengeNum = Game.GetInstance().num_RandomEnemy;	// 随机遇敌怪物ID群组
								if (Game.GetInstance().isInCopyMap)
								{
									battleType = (int)BattleField.Type_CopyMap;
								}
								Game.GetInstance().SendBattle(battleType, challengeNum);

								// Returning here skips GameData.OnMainRoleMove for this step.
								return;		// 不发送停止走动信息，战斗后继续走动
							}
						}
					}

					GameData.OnMainRoleMove();
				}
			}
			else
			{
				// 寻路自动打怪时的路径点   			// 只在主角下处理（队员下不会有自动打怪的）
				if (this == GameData.mainRole)
				{
					Sdk.Print.printArray(Path_AutoMove, TAG + "Path_AutoMove");
					if (Path_AutoMove != null)
					{
						// 下一个路径点
						index_Path_AutoMove++;
						// With three points, the index goes 0, 1, 2, 0, so the auto-attack route
						// repeats.
						if (index_Path_AutoMove >= Path_AutoMove.Length)
						{
							index_Path_AutoMove = 0;
						}
						
						Vector3 point = new Vector3();
						point.x = Path_AutoMove[this.index_Path_AutoMove][0];
						point.y = Path_AutoMove[this.index_Path_AutoMove][1];
						point.z = Path_AutoMove[this.index_Path_AutoMove][2];
	                    SetWalkToPoint(point);
						SetStateMove(MySprite.MOVE_STATE.STATE_RUN);
						
						Game.GetInstance().OpenSendRoleMove();
						Game.GetInstance().vc3_TargetPoint = point;
						Game.GetInstance().walkType = RoleSprite.WALK_TYPE.Type_FindPath;

						// Returning here means the GPS and stand logic below never run while an
						// auto path is set.
						return;
					}
				}
				
				bool isSet = true;
				// isSet stays true unless another GPS waypoint remains. Reaching the last waypoint
				// calls StopGps and falls through to the stand-and-arrive logic.
				if (isGps)
				{
					index_GpsPoint++;
					if (index_GpsPoint < list_GpsPoint.Count)
					{
						SetWalkToPoint(list_GpsPoint[index_GpsPoint]);
						SetStateMove(MySprite.MOVE_STATE.STATE_RUN);
						isSet = false;
					}
					else
					{
						StopGps();
					}
				}

				if (isSet)
				{
					Game.GetInstance().CloseSendRoleMove(role);
					SetStateMove(MySprite.MOVE_STATE.STATE_STAND, true);

					if (role.SelfTeam != null)	// 让队长带的队员显示站立动作
					{
						// The loop skips this role, which was already set to stand above.
						for (int i = 0; i < role.SelfTeam.TeamMembers.Count; i++)
						{
							Role mem = role.SelfTeam.TeamMembers[i];
							if (mem != this)
							{
								mem.SetStateMove(MOVE_STATE.STATE_STAND, true);
							}
						}
					}


					if (this == GameData.mainRole)	// 主角
					{
						if (!Game.GetInstance().isBattle)
						{
							Sdk.Print.printString(TAG + "FixedUpdate() 点击到对象=" + Game.GetInstance().obj_Touch);
							Sdk.Print.printArray(Game.GetInstance().data_FindPathTargetPoint, TAG + "FixedUpdate() 寻路数据");
							Sdk.Print.printArray(GatherMark.GetInstance().gatherRoleRanPos, TAG + "FixedUpdate() 点采集图标时人物走到随机位置");
							
							// Only one arrival action runs per stop, in this priority: a touched
							// object, then path data whose first value is 2, then a gather
							// position.
							if (Game.GetInstance().obj_Touch != null)	// 优先寻找点击到的对象
							{
								if (Game.GetInstance().obj_Touch is Npc)
								{
									Npc npc = (Npc)Game.GetInstance().obj_Touch;
									if (npc != null)
									{
										TouchNpcLogic(npc);
										StopGps();
									}
								}

								// The touched object is cleared even when it is not an NPC, so a
								// non-NPC touch is used up with no action.
								Game.GetInstance().obj_Touch = null;
							}
							else if (Game.GetInstance().data_FindPathTargetPoint != null && Game.GetInstance().data_FindPathTargetPoint[0] == 2)
							{
								// Applies only on the current map and only when the array holds
								// more than the header and the trailing jump value.
								if (Game.GetInstance().data_FindPathTargetPoint[1] == Game.GetInstance().curMapData.Number && Game.GetInstance().data_FindPathTargetPoint.Length >= 6)
								{
									float jumpId = Game.GetInstance().data_FindPathTargetPoint[Game.GetInstance().data_FindPathTargetPoint.Length - 1];
									if (jumpId == 1)
									{
										if (Game.GetInstance().data_FindPathTargetPoint.Length >= 9)
										{
											// 开始自动打怪
											float[][] pos_AutoMove = null;
											// Values after the two header entries are read as
											// x,y,z triples, and the last entry is the jump value.
											// For a length-9 array, i takes 2 and 5, giving points
											// (2,3,4) and (5,6,7), and index 8 is the jump value.
											for (int i = 2; i < Game.GetInstance().data_FindPathTargetPoint.Length - 1; i += 3)
											{
												float x = Game.GetInstance().data_FindPathTargetPoint[i];
												float y = Game.GetInstance().data_FindPathTargetPoint[i + 1];
												float z = Game.GetInstance().data_FindPathTargetPoint[i + 2];
												pos_AutoMove = Sdk.Tools.addToFloatArr2(pos_AutoMove, new float[]{x, y, z});
											}
											this.StartAutoMove_KillEnemy(pos_AutoMove);
										}
										// This alert shows whenever the jump value is 1, even when
										// too few values are present to start auto-attack.
										UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(8), 1.0f);		// 如果NPC是自动跳转则提示开始自动打怪
									}
									else if (jumpId == 2)
									{
										UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(9), 1.0f);		// 如果NPC是大地图传送则提示进入下一个场景
									}
								}
							}
							else if (GatherMark.GetInstance().gatherRoleRanPos != null && GatherMark.GetInstance().gatherRoleRanPos.Length >= 6)	// 走到点击到采集图标时主角的随机位置
							{
								// 设置方向
								Vector3 _pos = new Vector3();
								// Yaw comes from gatherRoleRanPos[4]; x and z are taken from the
								// current rotation quaternion's components. The array is cleared
								// after the UI opens, so this runs once.
								_pos.x = Globals.mainRole.transform.rotation.x; 
								_pos.y = GatherMark.GetInstance().gatherRoleRanPos[4];
								_pos.z = Globals.mainRole.transform.rotation.z; 
								Globals.mainRole.transform.rotation = Quaternion.Euler(_pos);

								UIManager.OpenUI(705, null, null, true);			// 打开采集UI
								GatherMark.GetInstance().gatherRoleRanPos = null;
							}
						}
					}

					// The position is sent for every stop handled here, including stops that open
					// NPC or gather UI.
					Game.GetInstance().SendUpdatePos(role);
				}
			}
		}
	}

	// 队员跟随队长
	private void RefreshTeamFollow()
	{
		if (((Role)this).SelfTeam == null)
		{
			return;
		}

		// 队员跟随队长
		for (int i = 0; i < ((Role)this).SelfTeam.TeamMembers.Count; i++)
		{
			Role mem = ((Role)this).SelfTeam.TeamMembers[i];
			if (mem != this)
			{
				float _smooth = 5.0f;
				// Vector from the member to its leader. A zero vector means the member sits
				// exactly on the leader and is skipped.
				Vector3 targetPos_Interval = mem.FollowTarget.Obj_Model.transform.position - mem.Obj_Model.transform.position;
				if (targetPos_Interval.sqrMagnitude == 0)
				{
					continue;
				}
				
				// Example: sqrt(0.8) ≈ 0.894, so a member 2 units away (sqrMagnitude 4) gets lerp
				// ≈ 0.224, and the target is the leader's position plus 0.224 of that vector.
				// Members within about 0.946 units get lerp ≥ 1 and are not moved.
				float lerp = Mathf.Sqrt(this.dis_TeamMember) / targetPos_Interval.sqrMagnitude;
				if (lerp <= 0f || lerp >= 1)
				{
					continue;
				}
				Vector3 targetPos = mem.FollowTarget.Obj_Model.transform.position + lerp * targetPos_Interval;
				
				// Each step moves the member deltaTime × 5 of the way to the target, e.g. 0.1 of
				// the way at a 0.02 step. Rotation eases toward the leader's at twice that rate.
				mem.SetStateMove(MySprite.MOVE_STATE.STATE_RUN, true);
				// 走
				mem.Obj_Model.transform.position = Vector3.Lerp(mem.Obj_Model.transform.position, targetPos, Time.deltaTime * _smooth);

				// 方向
				mem.Obj_Model.transform.localRotation = Quaternion.Lerp(mem.Obj_Model.transform.localRotation, mem.FollowTarget.Obj_Model.transform.localRotation, Time.deltaTime * 10);
			}
		}
	}

	// 快速移出队伍的队员消失后再出现
	private void OnTimeOut_Effect_JoinTeam(USTimeListener sender)
	{
		GameObject.Destroy(sender.gameObject);

		// Fires 2.5 s after each effect spawn. The first time, it enters the appear phase and
		// calls SetJoinTeamEffect again to replay the effect beside the leader. The second time,
		// it resets all join state and clears IsHaveNewJoin, so FixedUpdate resumes movement.
		if (!this.isAppeared_JoinTeamEffect)		// 队员消失后再出现
		{
			this.isAppeared_JoinTeamEffect = true;
			this.obj_JoinTeamEffect = null;
			SetJoinTeamEffect();			// 设置队员下线或出现特效
		}
		else
		{
			justJoinTeamType = 0;
			isDisappeared_JoinTeamEffect = isAppeared_JoinTeamEffect = false;
			obj_JoinTeamEffect = null;

			Role role = (Role)this;
			if (role.SelfTeam != null)
			{
				role.SelfTeam.IsHaveNewJoin = false;
			}
		}
	}

	// 快速移出队伍的队员消失后再出现
	private void OnTimeOut_Player_JoinTeam(USTimeListener sender)
	{
		GameObject.Destroy(sender.gameObject);

		// Fires 1.5 s after each effect spawn. In the disappear phase it hides every child except
		// the effect and removes the role from the name manager. In the appear phase it matches
		// the leader's facing, shows the children and registers the name again.
		if (!this.isAppeared_JoinTeamEffect)		// 队员消失后再出现
		{
			for (int i = 0; i < this.Obj_Model.transform.childCount; i++)
			{
				Transform child = this.Obj_Model.transform.GetChild(i);
				if (!child.name.Equals("Effect_JoinTeam"))
				{
					child.gameObject.SetActive(false);
				}
			}
			Globals.mgrNames.DelRole(this.Obj_Model);
		}
		else
		{
			// 出现时方向同队长方向
			if (this.FollowTarget != null && this.FollowTarget.Obj_Model != null)
			{
				this.Obj_Model.transform.localRotation = this.FollowTarget.Obj_Model.transform.localRotation;
			}

			for (int i = 0; i < this.Obj_Model.transform.childCount; i++)
			{
				Transform child = this.Obj_Model.transform.GetChild(i);
				if (!child.name.Equals("Effect_JoinTeam"))
				{
					child.gameObject.SetActive(true);
				}
			}

			this.Obj_Model.name = Name;
			Globals.mgrNames.AddRole(this.Obj_Model);

			if (this != GameData.mainRole)
			{
				Obj_Model.name = Name + ",id=" + Id;
			}
		}
	}

	// 设置队员下线或出现特效
	private void SetJoinTeamEffect()
	{
		if (!this.isDisappeared_JoinTeamEffect) 
		{
			this.isDisappeared_JoinTeamEffect = true;
		}
		
		// A non-null effect means one is already playing, so repeated calls from FixedUpdate do
		// nothing until the timeout sets it back to null.
		if (this.obj_JoinTeamEffect == null)
		{
			if (this.isAppeared_JoinTeamEffect)			// 消失出现时人物位置在队长的左右边
			{
				if (this.FollowTarget != null)
	            {
	                this.Obj_Model.transform.localPosition = Team.GetPlacePoint(this.FollowTarget.Obj_Model);
	            }
			}
			// Both timers start together: the 1.5 s one toggles visibility and the 2.5 s one ends
			// the phase. A full disappear-and-appear cycle therefore takes about 5 s.
			this.obj_JoinTeamEffect = Sdk.Tools.makeInstance("P1/pokerCity/FX/skill_36", this.Obj_Model.transform, Vector3.zero, true, true);
			obj_JoinTeamEffect.name = "Effect_JoinTeam";
			USTimeListener.Get(this.obj_JoinTeamEffect, 2.5f).onTimeOut += OnTimeOut_Effect_JoinTeam;
	
			GameObject _obj = new GameObject("Temp_JoinTeam");
			USTimeListener.Get(_obj, 1.5f).onTimeOut += OnTimeOut_Player_JoinTeam;	// 消失时使用的时间
		}
	}

	public void StopMove(bool isSetStand = true)
	{
		if (isSetStand)
		{
			SetStateMove(MySprite.MOVE_STATE.STATE_STAND, true);
		}

		if (Obj_Model.activeSelf)
		{
			Controller.Move(Vector3.zero);
		}
		
		StopGps();		// 停止NPC导航

		// 停止队长带的队友
		Role role = (Role)this;
		if (role.SelfTeam != null && role.SelfTeam.TeamMembers != null)
		{
			// Every member in the list is set to standing, not only the followers.
			for (int i = 0; i < role.SelfTeam.TeamMembers.Count; i++)
			{
				role.SelfTeam.TeamMembers[i].SetStateMove(MySprite.MOVE_STATE.STATE_STAND, true);
			}
		}

		// Always clears any auto-attack path and stops sending move updates.
		StopAutoMove_KillEnemy(true);
	}

	// NPC逻辑
	private void TouchNpcLogic(Npc npc)
	{
		if (npc == null)
		{
			return;
		}
		// The family-task NPC opens its own UI and skips turning and the dialog.
		if (npc.Number == GameData.familyTaskNpcNum)
		{
			UIManager.OpenUI(1507, null, null, true);
			return;
		}
		
		// 	解决阿鲁卡冬npc乱对话   2013-7-11
		if (npc.Point_MainRoleDialog != null)
		{
			// With a dialog point, element 3 becomes the yaw. Otherwise the main role turns toward
			// the NPC at its own height, so it does not tilt.
			float farr = Globals.mainRole.transform.rotation.x;
			float flag = npc.Point_MainRoleDialog[3];
			float sarr = Globals.mainRole.transform.rotation.z;
			Globals.mainRole.transform.rotation = Quaternion.Euler(new Vector3(farr, flag, sarr));
		}
		else
		{
			Vector3 _posNpc = npc.Obj_Model.transform.position;
			_posNpc.y = Globals.mainRole.transform.position.y;
			Globals.mainRole.transform.LookAt(_posNpc);
		}

		UIManager.OpenUI (905, null, npc, true);
	}


	private void OnTimeOut_LoginOrOut_Effect(USTimeListener sender)
	{
		GameObject.Destroy(sender.gameObject);

		if (this is Role)
		{
			Role role = (Role)this;
			// Only type 2 removes the role after the effect; type 1 just lets the effect expire.
			if (this.type_LoginOrOut_Scene == 2)		// 下线时玩家消失
			{
				GameData.DestroyOtherRole(role);
			}
		}
	}
	
	public void SetEffect_LoginOrOut_Scene(int type)
	{
		type_LoginOrOut_Scene = type;
		LoadEffect_LoginOrOut_Scene();
	}

	private void LoadEffect_LoginOrOut_Scene()
	{
		// Types of 0 or below, such as -1, play no effect and schedule no callback.
		if (type_LoginOrOut_Scene > 0)
		{
			GameObject objEffect = Sdk.Tools.makeInstance("P1/pokerCity/FX/skill_36", this.Obj_Model.transform, Vector3.zero, true, true);
			objEffect.name = "Effect_LoginOrOut_Scene";
			USTimeListener.Get(objEffect, 2.3f).onTimeOut += OnTimeOut_LoginOrOut_Effect;
		}
	}

    /// <summary>
    /// 开始打怪寻路
    /// </summary>
    private void StartAutoMove_KillEnemy(float[][] path)
    {
        // path must hold at least one point of three values. The role runs to the first point, and
        // FixedUpdate advances through the rest.
        this.Path_AutoMove = path;
        index_Path_AutoMove = 0;

        Vector3 point = new Vector3(Path_AutoMove[index_Path_AutoMove][0], Path_AutoMove[index_Path_AutoMove][1], Path_AutoMove[index_Path_AutoMove][2]);
        this.SetWalkToPoint(point);

        this.SetStateMove(MySprite.MOVE_STATE.STATE_RUN);

        Game.GetInstance().OpenSendRoleMove();
        Game.GetInstance().vc3_TargetPoint = point;
        Game.GetInstance().walkType = RoleSprite.WALK_TYPE.Type_FindPath;
    }

    /// <summary>
    /// 停止打怪寻路
    /// </summary>
    public void StopAutoMove_KillEnemy(bool isCloseSendRoleMove)
    {
        // Passing false clears the path but leaves move sending as it was.
        this.Path_AutoMove = null;
        index_Path_AutoMove = 0;

        if (isCloseSendRoleMove)
        {
            Role role = (Role)this;
            Game.GetInstance().CloseSendRoleMove(role);
        }
    }
}
