/*
 * Parses pet behaviour scripts from a text asset and spawns pets that run them. Load splits the
 * text into groups, LoadAgentGroup reads each group's header lines and actions, and ParseCommand
 * turns each script line into an HPCommand for HPAgent to execute. SpawnByModels and SpawnByIds
 * place prefabs under a 'Pets' root, add HPNpc and HPAgent, and hand every agent its group's
 * action list, so Load must run first. GetAgents, GetAgent and ClearAllAgents work on the root's
 * children, and Unload drops both the root and the parsed groups.
 */
using UnityEngine;
using System.Collections.Generic;

public class HPMgrAgents {
	
	const string kHpStrRole = 		"ME";
	const string kHpStrActFaceTo =	"FACETO";
	const string kHpStrActMoveTo =	"MOVETO";
	const string kHpStrActBackMoveTo =	"BACKMOVETO";
	const string kHpStrActWalkTo =  "WALKTO";
	const string kHpStrActRunTo =   "RUNTO";
	const string kHpStrActFlyTo =   "FLYTO";
	const string kHpStrActWait =	"WAIT";
	const string kHpStrActWaitHere= "WAITHERE";
	const string kHpStrActWait4Action="WAIT4ACTION";
	const string kHpStrActSleep =	"SLEEP";
	
	const string kHpStrActSet = "SET";
	const string kHpStrActEnable = "ENABLE";
	const string kHpStrActDisable = "DISABLE";
	const string kHpStrActAttach = "ATTACH";
	const string kHpStrActDetach = "DETACH";
	const string kHpStrActPlug = "PLUG";
	const string kHpStrActUnplug = "UNPLUG";
	const string kHpStrActPreload = "PRELOAD";
	const string kHpStrActKill = 	"KILL";
	
	const string kHpStrActColor = "COLOR";
	const string kHpStrActPlay = "PLAY";
	
	/// <summary>
	/// Move is given only to actions made of one MOVETO command, Sleep to actions ending in SLEEP,
	/// and Idle to all others; Unknown exists only while parsing.
	/// </summary>
	public enum HPActionType
	{
		kHPActUnknown,
		kHPActMove,
		kHPActIdle,
		kHPActSleep,
	}
	
	public enum HPAct 
	{
		CMActUnknown 	= 0x8000,
		CMActEnable		,
		CMActDisable	,
		CMActAttach		,
		CMActDetach		,
		CMActPlay		,
		CMActPlug		,
		CMActUnplug		,
		CMActColor		,
		
		CMActSet		,
		
		CMActMoveTo		,
		CMActBackMoveTo	,
		CMActFlyTo		,
		CMActRunTo		,
		CMActWalkTo		,
		CMActFaceTo		,
		
		CMActWait 		,
		CMActWaitHere	, 
		CMActWait4Action,
		
		CMActPreload	,
		
		CMActKill,
		
		CMActSleep,
	}
	
	public enum HPRole
	{
		CMRoleUnknown = 0x1000, 
		CMRoleSystem,
		CMRoleMe,
	}
	
	/// <summary>
	/// role is Me for lines starting with ME and System for lines starting with an action keyword.
	/// param differs by role: for Me it is the remaining tokens each followed by a comma, and for
	/// System it is the raw text after the keyword.
	/// </summary>
	public struct HPCommand
	{
		public bool waitHere;
		public HPRole role;
		public HPAct  act;
		public string param;
	}
	
	public struct HPAction 
	{
		public HPActionType at;
		public bool 		reversed;	// when in move action, whether the path is walked backwards
		public Vector3		startPos;
		public System.Collections.Generic.List<HPCommand> cmds;
	}
	
	struct HPModel
	{
		public float scale;
		public float shadowScale;
		public string path;
	}
	
	/// <summary>
	/// startPoints hold a position in x, y and z and a yaw in degrees in w.
	/// </summary>
	struct HPAgentGroup
	{
		public string name;
		public System.Collections.Generic.List<HPModel> models;
		public System.Collections.Generic.List<Vector4> startPoints;
		public System.Collections.Generic.List<HPAction> actions;
	}
	
	GameObject _PetRoot;
	System.Collections.Generic.List<HPAgentGroup> _AGroup = new System.Collections.Generic.List<HPAgentGroup>();
	
	public GameObject petRoot
	{
		get {
			return _PetRoot;
		}
	}
	
	/// <summary>
	/// Each '&lt;group' up to the next '&lt;/group&gt;' is parsed without the closing tag, so every
	/// opening tag needs a closing one. Moving two characters past the match lets the next search
	/// find the following group. Groups are appended, so calling Load twice without Unload
	/// duplicates them.
	/// </summary>
	public void Load()
	{
		TextAsset cfgfile = Sdk.Tools.Load("Shared/Bin/home_pets", null) as TextAsset;
		int pos = 0;
		while (true) {
			pos = cfgfile.text.IndexOf("<group", pos);
			if (pos < 0) break;
			int posTagEnd = cfgfile.text.IndexOf("</group>", pos + 2);
			HPAgentGroup group;
			LoadAgentGroup(cfgfile.text.Substring(pos, posTagEnd - pos), out group);
			_AGroup.Add(group);
			pos += 2;
		}
	}
	
	public void Unload()
	{
		UnityEngine.Object.DestroyImmediate(_PetRoot);
		_PetRoot = null;
		_AGroup.Clear();
	}
	
	/// <summary>
	/// Creates a new root on every call and one pet per model per group. Without start points it
	/// uses the start of a random move action, so such a group needs at least one move action.
	/// Position and yaw are set before Setup because the agent's first action choice depends on
	/// where it stands. Both branches lift the height by 0.5.
	/// </summary>
	public void SpawnByModels()
	{
		_PetRoot = new GameObject("Pets");
		Sdk.Tools.Attach(_PetRoot.transform, GameRoot.root_GameScene.transform, 
							0, 0, 0, 0, 0, 0, 1, 1, 1);
		foreach (HPAgentGroup group in _AGroup) {
			foreach (HPModel model in group.models) {
				GameObject prefab = Sdk.Tools.Load(model.path, typeof(GameObject)) as GameObject;
				prefab = UnityEngine.Object.Instantiate(prefab) as GameObject;
				Sdk.Tools.Attach(prefab.transform, _PetRoot.transform, 
									0, 0, 0, 0, 0, 0, 1, 1, 1);
				prefab.transform.localScale = Vector3.one * model.scale;
				prefab.animation.playAutomatically = false;
				RoleShadow shadow = prefab.AddComponent<RoleShadow>();
				shadow._Size = model.shadowScale;
				HPNpc npc = prefab.AddComponent<HPNpc>();
				HPAgent agent = prefab.AddComponent<HPAgent>();
				Vector3 startPos;
				float	rot = 0;
				if (group.startPoints.Count > 0) {
					Vector4 posrot = group.startPoints[Random.Range(0, group.startPoints.Count)];
					startPos = new Vector3(posrot.x, posrot.y, posrot.z);
					startPos.y += 0.5f;
					rot = posrot.w;
				} else {
					System.Collections.Generic.List<Vector3> temp_moveStarts = new System.Collections.Generic.List<Vector3>();
					foreach(HPAction action in group.actions) {
						if (action.at == HPActionType.kHPActMove)
							temp_moveStarts.Add(action.startPos);
					}
					startPos = temp_moveStarts[Random.Range(0, temp_moveStarts.Count)];
					startPos.y += 0.5f;
				}
				prefab.transform.position = startPos;
				prefab.transform.rotation = Quaternion.Euler(0, rot,0);
				Sdk.Tools.setLayerRecursively(prefab, 10);
				agent.Setup(group.actions, group.name);
			}
		}
	}
	
	/// <summary>
	/// Only groups whose name equals aiGroup spawn pets, one per id, and an existing root is
	/// reused. Model and scale come from the pet number rather than the group's models, and the
	/// shadow size is fixed at 2. An empty or unmatched request returns an empty list.
	/// </summary>
	public System.Collections.Generic.List<HPAgent> SpawnByIds(string aiGroup, int[] Ids)
	{
		if (null == _PetRoot) {
			_PetRoot = new GameObject("Pets");
			Sdk.Tools.Attach(_PetRoot.transform, GameRoot.root_GameScene.transform, 
							0, 0, 0, 0, 0, 0, 1, 1, 1);
		}
		
		System.Collections.Generic.List<HPAgent> ret = new System.Collections.Generic.List<HPAgent>();
		
		foreach (HPAgentGroup group in _AGroup) {
			if (group.name == aiGroup) {
				foreach (int Id in Ids) {
					// ModelPath may changed with defend gear ou, we must reload it.
					string path = Pet.GetModelPathByPetNum(Id);
					GameObject prefab = Sdk.Tools.Load(path, typeof(GameObject)) as GameObject;
					prefab = UnityEngine.Object.Instantiate(prefab) as GameObject;
					Sdk.Tools.Attach(prefab.transform, _PetRoot.transform, 
										0, 0, 0, 0, 0, 0, 1, 1, 1);
					float scale = Pet.GetScaleRateByPetNum(TYPE_PetScale.Scale_HomeLand, Id);
					prefab.transform.localScale = Vector3.one * scale;
					prefab.animation.playAutomatically = false;
					RoleShadow shadow = prefab.AddComponent<RoleShadow>();
					shadow._Size = 2.0f;
					HPNpc npc = prefab.AddComponent<HPNpc>();
					HPAgent agent = prefab.AddComponent<HPAgent>();
					agent.id = Id;
					Vector3 startPos;
					float	rot = 0;
					if (group.startPoints.Count > 0) {
						Vector4 posrot = group.startPoints[Random.Range(0, group.startPoints.Count)];
						startPos = new Vector3(posrot.x, posrot.y, posrot.z);
						startPos.y += 0.5f;
						rot = posrot.w;
					} else {
						System.Collections.Generic.List<Vector3> temp_moveStarts = new System.Collections.Generic.List<Vector3>();
						foreach(HPAction action in group.actions) {
							if (action.at == HPActionType.kHPActMove)
								temp_moveStarts.Add(action.startPos);
						}
						startPos = temp_moveStarts[Random.Range(0, temp_moveStarts.Count)];
						startPos.y += 0.5f;
					}
					prefab.transform.position = startPos;
					prefab.transform.rotation = Quaternion.Euler(0, rot,0);
					Sdk.Tools.setLayerRecursively(prefab, 10);
					
					Globals.AddTouchCollider(prefab, 11, 2.0f, 1.5f);
					agent.Setup(group.actions, group.name);
					ret.Add(agent);
				}
			}
		}
		
		return ret;
	}
	
	/// <summary>
	/// Returns null when nothing has been spawned. GetComponentsInChildren without includeInactive
	/// skips inactive pets.
	/// </summary>
	public HPAgent[] GetAgents(string aiGroup)
	{
		if (null == _PetRoot) {
			return null;
		}
		HPAgent[] agents = _PetRoot.GetComponentsInChildren<HPAgent>();
		return System.Array.FindAll<HPAgent>(agents, (x)=>{return aiGroup == x.ai;});
	}
	
	/// <summary>
	/// Returns the first agent that matches both id and group, or null.
	/// </summary>
	public HPAgent GetAgent(int Id, string aiGroup)
	{
		if (null == _PetRoot) {
			return null;
		}
		HPAgent[] agents = _PetRoot.GetComponentsInChildren<HPAgent>();
		return System.Array.Find<HPAgent>(agents, (x)=>{return Id == x.id && aiGroup == x.ai;});
	}
	
	/// <summary>
	/// Keeps the root and the parsed groups, so pets can be spawned again without calling Load.
	/// Destroy is deferred to the end of the frame, so lookups made in the same frame still find
	/// the pets.
	/// </summary>
	public void ClearAllAgents()
	{
		if (null == _PetRoot) {
			return;
		}
		
		System.Collections.Generic.List<Transform> childs = Sdk.Tools.getChildList(_PetRoot.transform);
		foreach (Transform t in childs) {
			GameObject.Destroy(t.gameObject);
		}
	}
	
	/// <summary>
	/// Drops empty lines and lines whose first character is '/', then trims the rest and joins them
	/// with '\n'. The check runs before Trim, so '  // note' survives as '// note'.
	/// </summary>
	string RemoveComments(string str)
	{
		string[] strLines = str.Split(new char[] { '\r','\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        string strRet = string.Empty;
		foreach(string line in strLines) {
			if (line[0] == '/') continue;
			strRet = strRet + line.Trim() + '\n';
		}
		return strRet;
	}
	
	/// <summary>
	/// Parses the actions first, then the header before the first '&lt;action', which must exist.
	/// An action with no command lines is dropped.
	/// </summary>
	void LoadAgentGroup(string str, out HPAgentGroup group)
	{
		group.name = "Unamed";
		group.models = new System.Collections.Generic.List<HPModel>();
		group.actions = new System.Collections.Generic.List<HPAction>();
		group.startPoints = new System.Collections.Generic.List<Vector4>();
		str = RemoveComments(str);
		
		string	strGrpTag = null;
		string[]	rstrSplitg = null;
		int	posTagEnd;
		int pos = 0;
		while (true) {
			pos = str.IndexOf("<action", pos);
			if (pos < 0) break;
			posTagEnd = str.IndexOf("</>", pos + 2);
			HPAction act;
			LoadAgentAction(str.Substring(pos, posTagEnd - pos + 3), out act);
			
			if (act.cmds.Count > 0) {
				if (act.cmds.Count == 1) {
					if (act.cmds[0].act == HPAct.CMActMoveTo) {
						// a independent move action, generate two actions for reversed play
						act.at = HPActionType.kHPActMove;
						act.reversed = false;
						string strMoveParam = act.cmds[0].param;
						int firstpos = strMoveParam.IndexOf('<');
						string strPos = strMoveParam.Substring(firstpos, strMoveParam.Length - firstpos);
						// Example: param '<1,0,2>,<3,0,4>,' splits into 1,0,2,3,0,4, so the
						// forward copy starts at (1,0,2). The reversed copy reads the last three
						// numbers and starts at (3,0,4). HPAction is a struct, so the second Add
						// stores a separate copy with reversed set.
						rstrSplitg = strPos.Split(new char[]{'<', '>',','}, System.StringSplitOptions.RemoveEmptyEntries);
						act.startPos = new Vector3(float.Parse(rstrSplitg[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(rstrSplitg[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(rstrSplitg[2], System.Globalization.CultureInfo.InvariantCulture));
						group.actions.Add(act);
						
						act.reversed = true;
						firstpos = rstrSplitg.Length-3;
						act.startPos = new Vector3(float.Parse(rstrSplitg[firstpos], System.Globalization.CultureInfo.InvariantCulture), float.Parse(rstrSplitg[firstpos + 1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(rstrSplitg[firstpos + 2], System.Globalization.CultureInfo.InvariantCulture));
						group.actions.Add(act);
						pos += 2;
						continue;
					}
				}
				if (act.cmds[act.cmds.Count - 1].act == HPAct.CMActSleep) {
					act.at = HPActionType.kHPActSleep;
					group.actions.Add(act);
				} else {
					act.at = HPActionType.kHPActIdle;
					group.actions.Add(act);
				}
			}
			
			// we need advance two characters to avoid repeated parsing
			// some name may included "group" or "action"
			pos += 2;
		}
		
		// analysis the tag before the first action
		pos = str.IndexOf("<action");
		str = str.Substring(0, pos);
		rstrSplitg = str.Split(new char[]{'\r', '\n'}, System.StringSplitOptions.RemoveEmptyEntries);
		foreach(string strLine in rstrSplitg) {
			if (strLine.StartsWith("start=")) {
				string[] pars = strLine.Split(new char[]{'<','>', '=', ' ', '\t',','}, System.StringSplitOptions.RemoveEmptyEntries);
				if (pars.Length == 1)
					continue;
				// Each start point takes four numbers after the 'start' token:
				// 'start=<1,0,2,90><3,0,4,180>' gives (9-1)/4 = 2 points. A line with no numbers
				// is skipped.
				int cntstart = (pars.Length - 1) / 4;
				for(int _j = 0; _j < cntstart; ++_j) {
					group.startPoints.Add(new Vector4(float.Parse(pars[1 + _j * 4], System.Globalization.CultureInfo.InvariantCulture), float.Parse(pars[1 + _j * 4 + 1], System.Globalization.CultureInfo.InvariantCulture), 
															float.Parse(pars[1 + _j * 4 + 2], System.Globalization.CultureInfo.InvariantCulture), float.Parse(pars[1 + _j * 4 + 3], System.Globalization.CultureInfo.InvariantCulture)));
				}
			} else if (strLine.StartsWith("model=")) {
				// Expects the path, scale and shadow scale after 'model', in that order.
				string[] pars = strLine.Split(new char[]{'=', ' ', '\t', ','}, System.StringSplitOptions.RemoveEmptyEntries);
				HPModel model;
				model.path = pars[1];
				model.scale = float.Parse(pars[2], System.Globalization.CultureInfo.InvariantCulture);
				model.shadowScale = float.Parse(pars[3], System.Globalization.CultureInfo.InvariantCulture);
				group.models.Add(model);
			}
		}
		
		// set group name
		strGrpTag = str.Substring(0, str.IndexOf('>'));
		// Only an opening tag that splits into exactly two tokens names the group. '<group=Cats>'
		// gives 'Cats', while '<group name=Cats>' gives three tokens and keeps 'Unamed'.
		rstrSplitg = strGrpTag.Split(new char[] {'<', '>', '=', ' ', '\t'}, System.StringSplitOptions.RemoveEmptyEntries);
		if (rstrSplitg.Length == 2) {
			group.name = rstrSplitg[1];
		}
	}
	
	/// <summary>
	/// Matches exactly and case-sensitively; any other word yields CMActUnknown.
	/// </summary>
	HPAct getAction(string s)
	{
		if (kHpStrActFaceTo == s) return HPAct.CMActFaceTo;
		if (kHpStrActFlyTo == s) return HPAct.CMActFlyTo;
		if (kHpStrActMoveTo == s) return HPAct.CMActMoveTo;
		if (kHpStrActWalkTo == s) return HPAct.CMActWalkTo;
		if (kHpStrActRunTo == s) return HPAct.CMActRunTo;
		if (kHpStrActBackMoveTo == s) return HPAct.CMActBackMoveTo;
		if (kHpStrActWait == s) return HPAct.CMActWait;
		if (kHpStrActWaitHere == s) return HPAct.CMActWaitHere;
		if (kHpStrActWait4Action == s) return HPAct.CMActWait4Action;
		if (kHpStrActSleep == s) return HPAct.CMActSleep;
		
		// attribute
		if (kHpStrActSet == s) return HPAct.CMActSet;
		if (kHpStrActEnable == s) return HPAct.CMActEnable;
		if (kHpStrActDisable == s) return HPAct.CMActDisable;
		if (kHpStrActAttach == s) return HPAct.CMActAttach;
		if (kHpStrActDetach == s) return HPAct.CMActDetach;
		if (kHpStrActPlug == s) return HPAct.CMActPlug;
		if (kHpStrActUnplug == s) return HPAct.CMActUnplug;
		if (kHpStrActPreload == s) return HPAct.CMActPreload;
		if (kHpStrActKill == s) return HPAct.CMActKill;
		
		if (kHpStrActColor == s) return HPAct.CMActColor;
		if (kHpStrActPlay == s) return HPAct.CMActPlay;
		
		return HPAct.CMActUnknown;
	}
	
	HPRole getRole(string s)
	{
		if (kHpStrRole == s) 
			return HPRole.CMRoleMe;
		return HPRole.CMRoleUnknown;
	}
	
	/// <summary>
	/// A trailing WAITHERE that follows at least one other token sets waitHere and is removed. 'ME'
	/// lines take the next token as the action, which must exist, and rebuild param: 'ME WALKTO
	/// &lt;1 0 2&gt; WAITHERE' gives param '&lt;1,0,2&gt;,'. Lines starting with an action keyword
	/// become System commands with the raw remainder: 'WAIT 1.5 WAITHERE' gives '1.5' after cutting
	/// at the last WAITHERE and trimming. Anything else stays Unknown, and HPAgent skips it.
	/// </summary>
	void ParseCommand(string cmdStr, out HPCommand cmd)
	{
		cmd.waitHere = false;
		cmd.role = HPRole.CMRoleUnknown;
		cmd.act = HPAct.CMActUnknown;
		cmd.param = string.Empty;
		System.Collections.Generic.List<string> argsCmd = new System.Collections.Generic.List<string>();
		
		if (Sdk.Tools.split_string(cmdStr, argsCmd, 
				new char[]{' ', '\t', ','}) <= 0)
			return ;
		HPAct actWaitHere = getAction(argsCmd[argsCmd.Count - 1]);
		if (actWaitHere == HPAct.CMActWaitHere && argsCmd.Count > 1) {
			cmd.waitHere = true;
			argsCmd.RemoveAt(argsCmd.Count - 1);
		}
		
		cmd.role = getRole(argsCmd[0]);
		if (cmd.role != HPRole.CMRoleUnknown) {
			int actIndex = 1;
			cmd.act = getAction(argsCmd[actIndex]);
			if (cmd.act == HPAct.CMActUnknown) return ;
			cmd.param = string.Empty;
			for(int i = actIndex + 1; i < argsCmd.Count; ++i) {
				cmd.param += argsCmd[i];
				cmd.param += ',';
			}
		} else {  // action first
			HPAct act = getAction(argsCmd[0]);
			if (act == HPAct.CMActUnknown) return ;
			cmd.role = HPRole.CMRoleSystem;
			cmd.act = act;
			if (argsCmd.Count > 1) {
				cmd.param = cmdStr.Substring(argsCmd[0].Length + 1);
				if (cmd.waitHere)
					cmd.param = cmd.param.Substring(0, cmd.param.LastIndexOf(kHpStrActWaitHere)).TrimEnd(' ', '\t', ',');
			}
		}
	}
	
	/// <summary>
	/// Removes the leading '&lt;action&gt;' by its length and everything from the last '&lt;/&gt;'
	/// onward. Each remaining line becomes one command, including lines that are not recognised.
	/// </summary>
	void LoadAgentAction(string scp, out HPAction act)
	{
		scp = scp.Remove(0, "<action>".Length);
		scp = scp.Remove(scp.LastIndexOf("</>"));
		act.cmds = new System.Collections.Generic.List<HPCommand>();
		act.at = HPActionType.kHPActUnknown;
		act.reversed = false;
		act.startPos = Vector3.zero;
		string[] rstrSplitg = scp.Split(new char[]{'\r','\n'}, System.StringSplitOptions.RemoveEmptyEntries);
		act.cmds = new System.Collections.Generic.List<HPCommand>();
		foreach(string cmdStr in rstrSplitg) {
			HPCommand cmd;
			ParseCommand(cmdStr.Trim(), out cmd);
			act.cmds.Add(cmd);
		}
	}
};
