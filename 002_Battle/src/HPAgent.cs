/*
 * Drives one pet NPC through scripted actions: Setup receives a group's action list, TakeAction
 * picks one at random, and Update runs its commands by turning them into calls on the sibling
 * HPNpc. A state machine decides when the next command runs: after a timed wait, once the NPC is
 * idle, or when HPNpc reports back through OnActionDone. Sleep switches to a sleep action and may
 * snapshot an interrupted move, which Wakeup then resumes; otherwise Wakeup picks a fresh action.
 * Each finished action is followed by another, so the agent keeps looping once it is set up.
 */
using UnityEngine;


[RequireComponent(typeof(HPNpc))]
public class HPAgent : MonoBehaviour,CMCallback {
	/// <summary>
	/// Update advances commands only in kSTRunning. The wait states end on elapsed time, on an idle
	/// NPC, on OnActionDone, or on Wakeup for kSTWait4SleepDone. kSTIdle is the default value, so
	/// nothing runs before Setup.
	/// </summary>
	enum State
	{
		kSTIdle,
		kSTRunning,
		kSTWait4Time,
		kSTWait4Notification,
		kSTWait4Action,
		kSTWait4SleepDone,
	}
	
	State	_State;
	int		_id;
	HPNpc	_npc;
	float	_timeWait;
	float	_durWait;
	int		_actId;	// current action id
	int		_cmdIndex;	// current command index
	string	_aiGroup;
	
	System.Collections.Generic.List<HPMgrAgents.HPAction> _Actions;
	
	/// <summary>
	/// True only after a sleep action reaches its SLEEP command, not while its earlier commands are
	/// still running.
	/// </summary>
	public bool isSleeping()
	{
		return (State.kSTWait4SleepDone == _State);
	}
	
	public int id
	{
		get 
		{
			return _id;
		}
		set 
		{
			_id = value;
		}
	}
	
	public string ai
	{
		get 
		{
			return _aiGroup;
		}
	}
	
	/// <summary>
	/// Call this after the object is placed, because TakeAction filters move actions by distance
	/// from the current position. The sleep snapshot is cleared so that no stale move can be
	/// resumed.
	/// </summary>
	public void Setup(System.Collections.Generic.List<HPMgrAgents.HPAction> acts, string aiGroup)
	{
		_aiGroup = aiGroup;
		_npc = gameObject.GetComponent<HPNpc>();
		_Actions = acts;
		_sleepContext.Invalidate();
		TakeAction(false);
	}
	
	/// <summary>
	/// Snapshot of a move interrupted by Sleep, holding enough for HPNpc.RestoreContext to continue
	/// the path; an actId of -1 marks it as empty.
	/// </summary>
	struct ActContext
	{
		public int actId;
		public int cmdIndex;
		public State state;
		public Vector3 pos;
		public Quaternion rot;
		public Vector3 dirMoveStart;
		public Vector3[] posTargets;
		public bool Valid()
		{
			return actId >= 0;
		}
		public void Invalidate()
		{
			actId = -1;
		}
	}
	ActContext _sleepContext;
	
	/// <summary>
	/// In sleep-only mode the candidates are the sleep actions. Otherwise sleep actions are
	/// excluded, and a move action qualifies only if its start lies within 3 units (squared
	/// distance below 9): a start 2 units away gives 4 and qualifies, while 4 units away gives 16
	/// and is skipped. Random.Range with ints excludes the upper bound, so each candidate is
	/// equally likely; at least one candidate must exist.
	/// </summary>
	void TakeAction(bool sleepOnly)
	{
		int cntActions = _Actions.Count;
		System.Collections.Generic.List<int> actOpts = new System.Collections.Generic.List<int>(); 
		if (sleepOnly) {
			for (int i = 0; i < cntActions; ++i) {
				if (_Actions[i].at == HPMgrAgents.HPActionType.kHPActSleep) {
					actOpts.Add(i);
				}
			}
		} else {
			for (int i = 0; i < cntActions; ++i) {
				if (_Actions[i].at == HPMgrAgents.HPActionType.kHPActSleep)
					continue;
				if (_Actions[i].at == HPMgrAgents.HPActionType.kHPActMove) {
					if ((_Actions[i].startPos - transform.position).sqrMagnitude < 9) {
						actOpts.Add(i);
					}
				} else {
					actOpts.Add(i);
				}
			}
		}
		
		_actId =  actOpts[UnityEngine.Random.Range(0, actOpts.Count)];
		_cmdIndex = 0;
		_State = State.kSTRunning;
	}
	
	/// <summary>
	/// A snapshot is kept only when a move action is actually moving. Otherwise it stays invalid,
	/// and Wakeup picks a new action.
	/// </summary>
	public void Sleep()
	{
		if (_State == State.kSTWait4SleepDone)
			return;
		_sleepContext.Invalidate();
		if (_Actions[_actId].at == HPMgrAgents.HPActionType.kHPActMove && _npc.isMoving()) {
			_sleepContext.actId = _actId;
			// Update has already advanced _cmdIndex past the move command, so a resumed agent
			// continues with the command after it.
			_sleepContext.cmdIndex = _cmdIndex;
			_sleepContext.state = _State;
			_sleepContext.pos = transform.position;
			_sleepContext.rot = transform.rotation;
			_sleepContext.dirMoveStart = _npc.dirMoveStart;
			_sleepContext.posTargets = _npc.getPosQueue().ToArray();
		}
		_npc.Stop();
		TakeAction(true);
	}
	
	/// <summary>
	/// Ignored unless the SLEEP command was reached. The saved state is restored before HPNpc
	/// resumes the path with this agent as callback, so a restored kSTWait4Notification is released
	/// when the move ends.
	/// </summary>
	public void Wakeup()
	{
		if (_State != State.kSTWait4SleepDone)
			return ;
		if (_sleepContext.Valid()) {
            _actId = _sleepContext.actId;
            _cmdIndex = _sleepContext.cmdIndex;
            _State = _sleepContext.state;
            // Move actions built by the loader hold a single MOVETO command, so cmds[0] carries
            // the speed token. That token is stripped of its first and last character, as in
            // OnActionMove.
            HPMgrAgents.HPCommand moveCmd = _Actions[_actId].cmds[0];
            string[] argsParam = moveCmd.param.Split(new char[] { ' ', '\t', ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            string strSpeed = argsParam[0].Substring(1, argsParam[0].Length - 2);
            _npc.RestoreContext(strSpeed, _sleepContext.pos, _sleepContext.rot, _sleepContext.dirMoveStart, _sleepContext.posTargets, this);
		} else {
			TakeAction(false);
		}
	}
	
	void Update () {
		if (Games.Game.isLoading == true)
			return;
		
		if (_State == State.kSTIdle) return;
		
		if (_State == State.kSTWait4SleepDone) {
			return ;
		}
		
		if (_State == State.kSTWait4Notification)
		{
			return;
		}
		
		// A finished timed wait or action wait falls through and runs commands in the same frame.
		// Example: WAIT 1.5 at 60 frames per second returns for about 90 frames.
		if (_State == State.kSTWait4Time) {
			_timeWait += Time.deltaTime;
			if (_timeWait < _durWait)
				return;
			_State = State.kSTRunning;
		}
		if (_State == State.kSTWait4Action) {
			if (!_npc.isIdle()) {
				return;
			}
			_State = State.kSTRunning;
		}
		
		// The return delays the newly chosen action's first command to the next frame.
		if (_cmdIndex >= _Actions[_actId].cmds.Count) {
			TakeAction(false);
			return ;
		}
		
		// Runs commands back to back within one frame until one leaves kSTRunning or the action
		// runs out of commands.
		while (true) {
			HPMgrAgents.HPCommand cmd = _Actions[_actId].cmds[_cmdIndex];
			if (cmd.role == HPMgrAgents.HPRole.CMRoleSystem) {
				if (cmd.act == HPMgrAgents.HPAct.CMActWait) {
					_State = State.kSTWait4Time;
					_timeWait = 0;
					_durWait = float.Parse(cmd.param, System.Globalization.CultureInfo.InvariantCulture);
				} else if (cmd.act == HPMgrAgents.HPAct.CMActWait4Action) {
					_State = State.kSTWait4Action;
				} else if (cmd.act == HPMgrAgents.HPAct.CMActSleep) {
					_State = State.kSTWait4SleepDone;
				}
				if (cmd.waitHere)
					_State = State.kSTWait4Notification;
			} else if (cmd.role == HPMgrAgents.HPRole.CMRoleMe) {
				if (cmd.act == HPMgrAgents.HPAct.CMActSet) {
					OnActionSet(ref cmd);
				} else if (cmd.act == HPMgrAgents.HPAct.CMActEnable || cmd.act == HPMgrAgents.HPAct.CMActDisable) {
					OnActionEnable(ref cmd);
				} else if (cmd.act == HPMgrAgents.HPAct.CMActColor) {
					OnActionColor(ref cmd);
				} else if (cmd.act == HPMgrAgents.HPAct.CMActFaceTo) {
					OnActionFace(ref cmd);
				} else if (cmd.act == HPMgrAgents.HPAct.CMActMoveTo) {
					OnActionMove(ref cmd);
				} else if (cmd.act == HPMgrAgents.HPAct.CMActBackMoveTo) {
					OnActionBackMove(ref cmd);
				} else if (cmd.act == HPMgrAgents.HPAct.CMActWalkTo || cmd.act == HPMgrAgents.HPAct.CMActRunTo ||
							cmd.act == HPMgrAgents.HPAct.CMActFlyTo) {
					OnActionMoveShortcut(ref cmd);
				} else if (cmd.act == HPMgrAgents.HPAct.CMActPlay) {
					_npc.PlayQueued(cmd.param);
				}
				
				if (cmd.waitHere)
					_State = State.kSTWait4Notification;
			}
			// Example: [ME WALKTO ... WAITHERE, WAIT 2] starts the walk and stops at index 1 in
			// kSTWait4Notification. After OnActionDone the WAIT runs, and 2 seconds later index 2
			// ends the action.
			++_cmdIndex;
			if (_State != State.kSTRunning || _cmdIndex >= _Actions[_actId].cmds.Count)
				break;
		}
	}
	
	/// <summary>
	/// Only releases kSTWait4Notification; callbacks that arrive in any other state are ignored.
	/// </summary>
	public void OnActionDone(GameObject sender)
	{
		if (_State == State.kSTWait4Notification) {
			_State = State.kSTRunning;
		}
	}
	
	/// <summary>
	/// param is the ME form, with tokens joined by commas, and here it is also split on angle
	/// brackets, so token 0 is a keyword and its value follows. Without a keyword it needs x, y, z,
	/// Euler x, y, z and an optional uniform scale; with fewer than six tokens nothing changes.
	/// Example: '1,0,2,0,90,0,1.5,' places the object at (1,0,2) with yaw 90 and scale 1.5.
	/// </summary>
	void OnActionSet(ref HPMgrAgents.HPCommand cmd)
	{
		string[] argsParam = cmd.param.Split(new char[]{' ', '\t', ',', '<', '>'}, 
												System.StringSplitOptions.RemoveEmptyEntries);
		if (cmd.param.IndexOf("MOVETHRESHOLD") >= 0) {
			float moveThreshold = float.Parse(argsParam[1], System.Globalization.CultureInfo.InvariantCulture);
			_npc.setMoveThreshold(moveThreshold);
		} else if (cmd.param.IndexOf("QUITANIM") >= 0) {
		} else if (cmd.param.IndexOf("ANIMSPEED") >= 0) {
			string clipName = argsParam[1].Substring(1, argsParam[1].Length - 2);
			float animSpeed = float.Parse(argsParam[2], System.Globalization.CultureInfo.InvariantCulture);
			_npc.setAnimSpeed(clipName, animSpeed);
		} else {
			if (argsParam.Length < 6) return ;
			Vector3 transPos = transform.position;
			transPos.x = float.Parse(argsParam[0], System.Globalization.CultureInfo.InvariantCulture);
			transPos.y = float.Parse(argsParam[1], System.Globalization.CultureInfo.InvariantCulture);
			transPos.z = float.Parse(argsParam[2], System.Globalization.CultureInfo.InvariantCulture);
			Vector3 eulerrot = transform.eulerAngles;
			eulerrot.x = float.Parse(argsParam[3], System.Globalization.CultureInfo.InvariantCulture);
			eulerrot.y = float.Parse(argsParam[4], System.Globalization.CultureInfo.InvariantCulture);
			eulerrot.z = float.Parse(argsParam[5], System.Globalization.CultureInfo.InvariantCulture);
			if (argsParam.Length >= 7) {
				float scaleParam = float.Parse(argsParam[6], System.Globalization.CultureInfo.InvariantCulture);
				transform.localScale = Vector3.one * scaleParam;
			}
			transform.rotation = Quaternion.Euler(eulerrot);
			transform.position = transPos;
		}
	}
	
	void OnActionEnable(ref HPMgrAgents.HPCommand cmd)
	{
		string[] argsParam = cmd.param.Split(new char[]{' ', '\t', ','}, 
												System.StringSplitOptions.RemoveEmptyEntries);
		// One command can list several features. CMActEnable turns each one on, CMActDisable turns
		// it off, and unknown tokens are skipped.
		foreach(string par in argsParam)
		{
			if ("GRAVITY" == par) {
				if (cmd.act == HPMgrAgents.HPAct.CMActEnable)
					_npc.enableGravity(true);
				else
					_npc.enableGravity(false);
			} else if ("COLLISION" == par) {
				if (cmd.act == HPMgrAgents.HPAct.CMActEnable)
					_npc.enableCollision(true);
				else
					_npc.enableCollision(false);
			} else if ("SHADOWCULLING" == par) {
			} else if ("ORIENTATION" == par) {
				if (cmd.act == HPMgrAgents.HPAct.CMActEnable)
					_npc.enableOrientation(true);
				else
					_npc.enableOrientation(false);
			} else if ("ANIMATEALWAYS" == par) {
				if (cmd.act == HPMgrAgents.HPAct.CMActEnable)
					animation.cullingType = AnimationCullingType.AlwaysAnimate;
				else
					animation.cullingType = AnimationCullingType.BasedOnRenderers;
			}
		}
	}
	
	/// <summary>
	/// Reads each bracketed triple after the first '&lt;', which must exist. Example:
	/// '&lt;1,0,2&gt;,&lt;3,0,4&gt;,' splits into '1,0,2', ',', '3,0,4' and ','; the short ','
	/// pieces are skipped, giving two targets. Groups without exactly three numbers are dropped.
	/// </summary>
	System.Collections.Generic.List<Vector3> NpcParseMoveTargets(string cmdstr)
	{
		System.Collections.Generic.List<Vector3> poss = new System.Collections.Generic.List<Vector3>();
		int index = cmdstr.IndexOf('<');
		string[] argsParamPos = 
			cmdstr.Substring(index, 
				cmdstr.Length - index).
					Split(new char[]{'<','>'},System.StringSplitOptions.RemoveEmptyEntries);
		foreach(string strPos in argsParamPos) {
			if (strPos.Length < 3) continue;
			string[] posparam = strPos.Split(new char[]{' ', ',', '\t'}, System.StringSplitOptions.RemoveEmptyEntries);
			if (posparam.Length < 1) continue;
			if (posparam.Length == 3) {
				float x = float.Parse(posparam[0], System.Globalization.CultureInfo.InvariantCulture);
				float y = float.Parse(posparam[1], System.Globalization.CultureInfo.InvariantCulture);
				float z = float.Parse(posparam[2], System.Globalization.CultureInfo.InvariantCulture);
				poss.Add(new Vector3(x, y, z));
			}
		}
		return poss;
	}
	
	/// <summary>
	/// Uses fixed presets: RUNTO runs at 5 turning at 270, WALKTO walks at 1.75, and FLYTO disables
	/// gravity and runs at 5 turning at 180. A reversed move action walks the same points
	/// backwards.
	/// </summary>
	void OnActionMoveShortcut(ref HPMgrAgents.HPCommand cmd)
	{
		System.Collections.Generic.List<Vector3> targets = NpcParseMoveTargets(cmd.param);
		// this is moving act, we should change the move target 
		if (_Actions[_actId].at == HPMgrAgents.HPActionType.kHPActMove) {
			if (_Actions[_actId].reversed) {
				targets.Reverse();
			}
		}
		if (cmd.act == HPMgrAgents.HPAct.CMActRunTo) {
            _npc.Move2(targets, "Run", 5f, 270f, cmd.waitHere?this:null);
		} else if (cmd.act == HPMgrAgents.HPAct.CMActWalkTo) {
            _npc.Move2(targets, "Walk", 1.75f, 270f, cmd.waitHere?this:null);
		} else {
			_npc.enableGravity(false);
            _npc.Move2(targets, "Run", 5f, 180f, cmd.waitHere ? this:null);
		}
	}
	
	void OnActionMove(ref HPMgrAgents.HPCommand cmd) 
	{
		string[] argsParam = cmd.param.Split(new char[]{' ', '\t', ','}, System.StringSplitOptions.RemoveEmptyEntries);
		string strSpeed = argsParam[0].Substring(1, argsParam[0].Length - 2);
		float pace = float.Parse(argsParam[1], System.Globalization.CultureInfo.InvariantCulture);
		float rotSpeed = float.Parse(argsParam[2], System.Globalization.CultureInfo.InvariantCulture);
		System.Collections.Generic.List<Vector3> targets = NpcParseMoveTargets(cmd.param);
		// this is moving act, we should change the move target 
		if (_Actions[_actId].at == HPMgrAgents.HPActionType.kHPActMove) {
			if (_Actions[_actId].reversed) {
				targets.Reverse();
			}
		}
		_npc.Move2(targets, strSpeed, pace, rotSpeed, cmd.waitHere?this:null);
	}
	
	/// <summary>
	/// After the speed name, pace and turn rate, every three tokens form one target, and one or two
	/// leftover tokens are dropped: 10 tokens give (10-3)/3 = 2 targets. Unlike forward moves, this
	/// path is never reversed.
	/// </summary>
	void OnActionBackMove(ref HPMgrAgents.HPCommand cmd)
	{
		string[] argsParam = cmd.param.Split(new char[]{' ', '\t', ',', '<', '>'}, System.StringSplitOptions.RemoveEmptyEntries);
		if (argsParam.Length > 3) {
			string speedstr = argsParam[0].Substring(1, argsParam[0].Length - 2);
			float pace = float.Parse(argsParam[1], System.Globalization.CultureInfo.InvariantCulture);
			float rotSpeed = float.Parse(argsParam[2], System.Globalization.CultureInfo.InvariantCulture);
			Vector3 target;
			System.Collections.Generic.List<Vector3> targets = new System.Collections.Generic.List<Vector3>();
			int cntPosParm = (argsParam.Length - 3) / 3;
			for (int i = 0; i < cntPosParm; ++i) {
				target.x = float.Parse(argsParam[i * 3 + 3], System.Globalization.CultureInfo.InvariantCulture);
				target.y = float.Parse(argsParam[i * 3 + 4], System.Globalization.CultureInfo.InvariantCulture);
				target.z = float.Parse(argsParam[i * 3 + 5], System.Globalization.CultureInfo.InvariantCulture);
				targets.Add(target);
			}
            _npc.BackMove2(targets, speedstr, pace, rotSpeed, cmd.waitHere ? this:null);
		}
	}
	
	void OnActionFace(ref HPMgrAgents.HPCommand cmd)
	{
		string[] argsParam = cmd.param.Split(new char[]{' ', ',', '<', '>', '\t'}, System.StringSplitOptions.RemoveEmptyEntries);
		Vector3 target = Vector3.zero;
		string speedstr = argsParam[0].Substring(1, argsParam[0].Length - 2);
		float rotSpeed = float.Parse(argsParam[1], System.Globalization.CultureInfo.InvariantCulture);
		target.x = float.Parse(argsParam[2], System.Globalization.CultureInfo.InvariantCulture);
		target.y = float.Parse(argsParam[3], System.Globalization.CultureInfo.InvariantCulture);
		target.z = float.Parse(argsParam[4], System.Globalization.CultureInfo.InvariantCulture);
        _npc.Face2(target, speedstr, rotSpeed, cmd.waitHere ? this:null);
	}
	
	void OnActionColor(ref HPMgrAgents.HPCommand cmd)
	{
		// The colour is read from just after the first '[' and scaled by the ambient light.
		// Reading Renderer.material gives each child renderer its own material instance.
		Color newcolor = NGUIText.ParseColor(cmd.param, cmd.param.IndexOf('[') + 1);
		newcolor *= RenderSettings.ambientLight;
		Renderer[] rends = gameObject.GetComponentsInChildren<Renderer>();
		foreach(Renderer end in rends)
		{
			end.material.color = newcolor;
		}
	}
};
