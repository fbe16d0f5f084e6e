using UnityEngine;

/// <summary>
/// Runs the cut-scene script of an event (MyEventManager.StartEvent) with the CM* actors, which
/// report each finished action through OnActionDone. The script language is not in the code (the
/// scripts are event data), so a script is not played: the event ends on the next frame.
/// </summary>
public class CMEngine : MonoBehaviour, CMCallback
{
	private bool isRunning = false;

	void Awake()
	{
		Globals.CME = this;
	}

	void OnDestroy()
	{
		if (Globals.CME == this)
			Globals.CME = null;
	}

	public bool isIdle()
	{
		return !isRunning;
	}

	public void Run(string script, Camera cutInCamera)
	{
		isRunning = true;
	}

	void Update()
	{
		if (isRunning)
		{
			Stop(0);
		}
	}

	void Stop(int outNum)
	{
		isRunning = false;
		MyEventManager.GetInstance().StopEvent(outNum);
	}

	public void OnActionDone(GameObject sender)
	{
	}

	public void OnEffectDestroyed(int id)
	{
	}

	/// <summary>
	/// A battle that the script started has been replayed.
	/// </summary>
	public void OnBattleReplayDone()
	{
	}

	/// <summary>
	/// A map change ends any running script.
	/// </summary>
	public void OnChangeMap()
	{
		isRunning = false;
	}
}
