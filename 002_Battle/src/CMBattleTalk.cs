/*
 * Shows scripted battle dialogue one line at a time through a child CMUIBattleDialog and calls
 * onTalkDone when the script is used up. Setup must run first, because it finds the dialog and
 * creates the queue. Talk splits a script into lines and queues them. Update shows one queued line
 * while Running, then stays in Waiting until the player clicks, the dialog fades, or the dialog
 * goes idle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CMBattleTalk : MonoBehaviour
{
	private enum State
	{
		kSTIdle,
		kSTRunning,
		kSTWaiting,
		kSTLast
	}

	private State _State;

	private CMUIBattleDialog _dialog;
	
    public delegate void VoidDelegate();
	public VoidDelegate onTalkDone;

	private Queue<string> _talks;
	public void Setup()
	{
		_dialog = gameObject.GetComponentInChildren<CMUIBattleDialog>();
		_dialog.Reset();
		
		_talks = new Queue<string>();
		
		_State = State.kSTIdle;
	}
	
	/// <summary>
	/// The default separator is '#', and blank or whitespace-only entries are dropped. If a line is
	/// already waiting, the state is left alone so the Waiting branch picks up the new lines after
	/// the next click.
	/// </summary>
	public void Talk(string talks, char [] seps = null)
	{
		if(seps == null){ seps = new char[] {'#'}; }

		string[] tks = talks.Split(seps, System.StringSplitOptions.RemoveEmptyEntries);
		foreach(string tk in tks)
		{
			string str = tk.Trim();
			if(str.Length > 0)
			{
				_talks.Enqueue(str);
			}
		}

		if(_talks.Count > 0 && State.kSTWaiting != _State)
		{
			_State = State.kSTRunning;
		}
	}
	
	void Update ()
	{
		if(State.kSTIdle == _State){ return; }

		if(State.kSTWaiting == _State)
		{
			// Clicking with lines left shows the next line. Clicking with none left hides the
			// dialog at once, returns to Idle and fires the callback.
			if(_dialog.isExpanedClicked())
			{
				if(_talks.Count > 0)
				{
					_State = State.kSTRunning;
				}
				else
				{
					_State = State.kSTIdle;
					_dialog.FadeOutImmediate();
					if(onTalkDone != null)
					{
						onTalkDone();
					}
					return;
				}
			}
			else if(_dialog.isExpaned() && _talks.Count <= 0)
			{
				_dialog.FadeOut(); 
				return;
			}
			else if(_dialog.isIdle())
			{
				_State = State.kSTIdle;
				if(onTalkDone != null)
				{
					onTalkDone();
				}
				return;
			}
			else
			{
				return ;
			}
		}
		
		// A line is a speaker, an optional NPC id, a mode and quoted text, for example
		// NPC,10001,LSAY,'Hi' or PLAYER LSAY "Hi". Single quotes are turned into double quotes so
		// either kind works.
		string tk = _talks.Dequeue();
		
		tk = tk.Replace('\'', '\"');
		
		string[] words = tk.Split(new char[]{',', ' ', '\t'}, System.StringSplitOptions.RemoveEmptyEntries);
		
		string path = string.Empty;
		string name = string.Empty;
		string speak= string.Empty;
		
		if("NPC" == words[0])
		{
			int id = int.Parse(words[1]);
			// IDs of 10000 and above come from the event-NPC tables, and lower IDs come from the
			// map-NPC tables.
			if (id >= 10000)
			{
				path = Npc.GetFace(Npc.TYPE_NPC.TYPE_EventNpc, id);                
				name = Npc.GetName(Npc.TYPE_NPC.TYPE_EventNpc, id); 
			}
			else
			{
				path = Npc.GetFace(Npc.TYPE_NPC.TYPE_MapNpc, id);            
				name = Npc.GetName(Npc.TYPE_NPC.TYPE_MapNpc, id); 
			}
			
			speak = words[2];
		}
		else if("PLAYER" == words[0])
		{
			path = GameData.mainRole.GetRoleHeadPath(RoleBase.RoleHeadTex_Type.RoleHeadTex_Event);
			speak = words[1];
			name = GameData.mainRole.Name;
		}

		// The text runs from the first double quote to the end, quotes included, so 'Hi' is shown
		// as "Hi".
		int pos = tk.IndexOf('\"', 0);
		tk = tk.Substring(pos, tk.Length - pos);

		// Any mode other than LSAY or RSAY shows nothing, but the state still moves to Waiting
		// below.
		if ("LSAY" == speak)
		{
			_dialog.SayIconLeft(path, tk, name, Color.green); 
		}
		else if ("RSAY" == speak)
		{
			_dialog.SayIconRight(path, tk, name, Color.green); 
		}
		
		_State = State.kSTWaiting;
	}
}
