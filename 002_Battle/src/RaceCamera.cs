/*
 * Moves the main camera through three race states. During the countdown it eases along a fixed
 * path. While racing it trails _Target from behind and above. When done it eases along a second
 * fixed path. OnStartRace and OnRacerReachEnd advance _State, which LateUpdate reads, and
 * SetLookAt must set a target before racing starts. Start attaches a speed particle effect that
 * EnableEmit toggles and OnDestroy removes.
 */
using UnityEngine;

public class RaceCamera : MonoBehaviour
{
	public float			_Distance = 8;
	public float			_Height = 8;
	public float			_Damp = 5;

	Racer					_Target;
	/// <summary>
	/// _camFactor runs from 0 toward 1 in the countdown and done states; _pos and _at are the shown
	/// position and look-at point, and _pos2 and _at2 are their targets.
	/// </summary>
	float					_camFactor;
	Vector3					_pos;
	Vector3					_pos2;
	Vector3					_at;
	Vector3					_at2;

	enum State {
		kSTCounting,
		kSTRacing,
		kSTDone,
	}

	State					_State;
	ParticleSystem			_ps;

	public bool isDone()
	{
		return State.kSTDone == _State;
	}

	public bool isRacing()
	{
		return State.kSTRacing == _State;
	}

	public Racer target
	{
		get { return _Target; }
	}

	void OnDestroy()
	{
		GameObject.DestroyImmediate(_ps.gameObject);
		_ps = null;
	}

	/// <summary>
	/// With bImmediate, enabling pre-simulates 1.5 seconds so the effect appears already running,
	/// and disabling clears live particles at once.
	/// </summary>
	public void EnableEmit(bool bEmit, bool bImmediate)
	{
		_ps.enableEmission = bEmit;
		if (bImmediate)
			if (bEmit)
			{
				_ps.Simulate(1.5f);
				_ps.Play();
			}
			else
				_ps.Clear();
	}

	void sync(float dis, float height)
	{
		var ofs = Vector3.up * height - Vector3.forward * dis;
		_pos2 = _Target.transform.TransformPoint(ofs);
		_pos = _pos2;
		_at2 = _Target.transform.position;
		_at = _at2;
	}

	// Use this for initialization
	void Start()
	{
		transform.rotation = Quaternion.Euler(31.65396f, 191.9657f, 1.253731e-006f);

		GameObject objSpeedEffect = Sdk.Tools.Load(@"P1/Maps/Scenes/scene029/SpeedEffect/PfbSpeedEffect") as GameObject;
		objSpeedEffect = Instantiate(objSpeedEffect) as GameObject;
		Sdk.Tools.Attach(	objSpeedEffect.transform, 
							transform,
							0, 
							0, 
							20, 
							0, 
							180, 
							0, 
							1, 
							1,
							1		);

		_ps = objSpeedEffect.GetComponent<ParticleSystem>();
		_ps.enableEmission = false;

		_State = State.kSTCounting;			
	}

	public void OnStartRace()
	{
		_State = State.kSTRacing;			
		SetLookAt(_Target);
	}

	public void OnRacerReachEnd()
	{
		_State = State.kSTDone;
		// Rotation is set once here because the done branch of LateUpdate returns before reaching
		// LookAt.
		transform.rotation = Quaternion.Euler(new Vector3(32.8681f, 333.7247f, -0.0001306192f));

		_camFactor = 0.0f;

		_ps.enableEmission = false;
		_ps.Clear();
	}

	// Update is called once per frame
	void LateUpdate()
	{
		if (State.kSTCounting == _State)
		{
			Vector3 pos0 = new Vector3(44.7442f, 7.160484f, 67.84824f);
			Vector3 pos1 = new Vector3(43.19913f, 7.257051f, 60.50913f);
			// Mathf.Lerp closes a share of the remaining gap each frame, e.g. 4 percent at 0.02
			// seconds per frame, so the camera slows as it nears pos1.
			_camFactor = Mathf.Lerp(_camFactor, 1, Time.deltaTime * 2);
			transform.position = Sdk.Tools.lerp(pos0, pos1, _camFactor);
			return;
		}
		else if (State.kSTDone == _State)
		{
			Vector3 pos0 = new Vector3(40.47051f, 7.241123f, 60.37662f);
			Vector3 pos1 = new Vector3(44.54029f, 7.241123f, 50.01397f);
			_camFactor = Mathf.Lerp(_camFactor, 1, Time.deltaTime * 1);			
			transform.position = Sdk.Tools.lerp(pos0, pos1, _camFactor);
			return;
		}

		if (State.kSTRacing == _State)
		{
			// The offset is in the target's local space: _Distance behind it and _Height above it.
			var ofs = Vector3.up * _Height - Vector3.forward * _Distance;
			
			_pos2 = _Target.transform.TransformPoint(ofs);

			RaycastHit rh;
			Physics.Raycast(ofs, -Vector3.up, out rh, 256);

			_pos2.y = Mathf.Max(rh.point.y + 1, _pos2.y);

			_at2 = _Target.transform.position;
			_at = _at2;
		}

		_pos = Sdk.Tools.lerp(_pos, _pos2, Time.deltaTime * _Damp);
		_at = Sdk.Tools.lerp(_at, _at2, Time.deltaTime * _Damp);

		transform.position = _pos;
		transform.LookAt(_at, Vector3.up);
	}

	/// <summary>
	/// With bSync the camera snaps to three times the distance and 1.5 times the height, and
	/// LateUpdate then eases it in: the defaults of 8 start it 24 behind and 12 above.
	/// </summary>
	public void SetLookAt(Racer target, bool bSync = true)
	{
		_Target = target;
		if (bSync)
			sync(_Distance * 3, _Height * 1.5f);
	}
}
