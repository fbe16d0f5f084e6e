/*
 * Uses Invoke timers to run a particle effect's lifecycle. After time2start it creates the prefab
 * under this object, after a further time2stop it turns emission off, and after a further
 * time2kill it destroys the object. On destruction it reports its id to Globals.CME.
 */
using UnityEngine;

public class CMEffect : MonoBehaviour
{
	private enum State
	{
		kSTIdle=0,
		kSTPlaying,
		kSTDecaying,
		kSTLast
	}
	
	private State 		_State;

	private int 		_id;
	private GameObject  _pfbEffect;
	
	private bool IsDecaying()
	{
		return State.kSTDecaying == _State;
	}

	void OnDestroy()
	{
		// Cancelling here drops any timers that have not fired yet.
		CancelInvoke();
		if(null != Globals.CME)
		{
			Globals.CME.OnEffectDestroyed(_id);
		}
	}
	
	public void Setup(int id, GameObject pfb, float time2start, float time2stop, float time2kill)
	{
		_id = id;

		_State = State.kSTIdle;
		
		_pfbEffect = pfb;

		Invoke("OnTimeOutStart", time2start);
		if(time2stop > 0.0f)
		{
			Invoke("OnTimeOutStop", time2start + time2stop);
		}
		// The kill timer is only set when a stop time is too. With a stop time of zero or less,
		// the effect lives until something else destroys it.
		if(time2kill > 0.0f && time2stop > 0.0f)
		{
			Invoke("OnTimeOutKill", time2start + time2stop + time2kill);
		}
	}

	private void OnTimeOutStart()
	{
		GameObject skill = (Instantiate(_pfbEffect) as GameObject);
		Sdk.Tools.Attach(skill.transform, transform, 0, 0, 0, 0, 0, 0, 1, 1, 1); 
		GameData.ScaleEffects(skill, transform.localScale.x);

		_State = State.kSTPlaying;
	}
	private void OnTimeOutStop()
	{
		ParticleSystem[] ps = GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem p in ps)
		{
			p.enableEmission = false;
		}
		_State = State.kSTDecaying;
	}
	
	private void OnTimeOutKill()
	{
		Destroy(this.gameObject);
	}
}
