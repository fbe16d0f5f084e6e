/*
 * Drives a camera with linear pans, field-of-view tweens, animation clips and random shake, and
 * combines them in LateUpdate. _State works as bit flags, so a pan and an FOV tween can run
 * together. _position holds the unshaken base position, and shake is added only to
 * transform.position, so it never builds up. A tween started with its callback flag reports its
 * end to Globals.CME.OnActionDone. reset sets the base position and clears every flag.
 */
using UnityEngine;


public class CMCamera : MonoBehaviour
{
	private enum CAMState 
	{
		kSTIdle=0,
		kSTPanning=1,
		kSTFOVing=2,
		kSTAnimating=4,
		kSTLast=5
	}

	private bool			_posCallback = false;
	private Vector3	    	_posSpeed;
	private float	    	_posTime;

	private bool			_fovCallback = false;
	private float    		_fov2;
	private float	    	_fovSpeed;
	private float	    	_fovTime;

	private float			_ampShake;
	private float			_durShake;
	private float			_timeShake;
	
	private CAMState 		_State;
	
	private Vector3			_position = Vector3.zero;

	private string			_Anim     = string.Empty;
	
	void Awake()
	{	
		_posCallback = false;
		_fovCallback = false;
	}

	public Vector3 getPos()
	{
		return _position;
	}
	public void reset(Vector3 pos, float fov)
	{
		_posCallback = false;
		_fovCallback = false;
		
		_position = pos;
		transform.position = _position;
		camera.fieldOfView = fov;

		_ampShake = 0.0f;
		_durShake = 0.0f;

		_State = CAMState.kSTIdle;
	}
    
	public void setPosTarget(Vector3 pos2, float dur, bool bCallback)
	{
		// Speed is the distance divided by the duration, measured from _position at call time. For
		// example, going from (0,0,0) to (10,0,0) over 2 seconds gives 5 units per second.
		_posSpeed = (pos2 - _position) / dur;
		_posTime = dur;
		_State |= CAMState.kSTPanning;
		_posCallback = bCallback;
	}
	
	public void setFOVTarget(float fov2, float dur, bool bCallback)
	{
		_fov2 = fov2;
		_fovSpeed = (_fov2 - camera.fieldOfView) / dur;
		_fovTime = dur;
		_State |= CAMState.kSTFOVing;
		_fovCallback = bCallback;
	}
	
	public void Shake(float delay, float amp, float dur)
	{
		// The delay is stored as a negative timer, so shaking begins once the timer passes zero.
		// With delay 0.5 and dur 1, the camera shakes at full amplitude from 0.5 s to 1.5 s, then
		// the shake decays.
		this._timeShake = -delay;
		this._ampShake = amp;
		this._durShake = dur;
	}

	public void PlayAnim(string Anim)
	{
		// Assigning the flag instead of OR-ing it cancels any running pan or FOV tween, and their
		// callbacks never fire.
		_State = CAMState.kSTAnimating;
		_Anim = Anim;
		animation.Play(Anim);
	}
	public bool isIdle()
	{
		return CAMState.kSTIdle == _State;
	}

	void LateUpdate()
	{
		if((CAMState.kSTPanning & _State) == CAMState.kSTPanning)
		{
			this._position += this._posSpeed * Time.deltaTime;
			this._posTime -= Time.deltaTime;
			if(_posTime <= 0.0f)
			{
				_State &= ~CAMState.kSTPanning;
				if(_posCallback)
				{
					_posCallback = false;
					Globals.CME.OnActionDone(gameObject);
				}
			}
		}
		if((CAMState.kSTFOVing & _State) == CAMState.kSTFOVing)
		{
			camera.fieldOfView += _fovSpeed * Time.deltaTime;
			_fovTime -= Time.deltaTime;
			if(_fovTime <= 0.0f)
			{
				_State &= ~CAMState.kSTFOVing;
				if(_fovCallback)
				{
					_fovCallback = false;
					Globals.CME.OnActionDone(gameObject);
				}
			}
		}
		if((CAMState.kSTAnimating & _State) == CAMState.kSTAnimating)
		{
			// While a clip plays, the base position follows the animated transform, so shake is
			// added on top of the clip.
			_position = this.transform.position;
			// A clip counts as finished at 98% of its normalized time.
			if(animation[_Anim].normalizedTime > 0.98f)
			{
				_Anim = string.Empty;
				_State &= ~CAMState.kSTAnimating;
			}
		}
		if(CAMState.kSTIdle == _State && this.animation.isPlaying)
		{
			_position = this.transform.position;
		}
		
		Vector3 shake = Vector3.zero;
		_timeShake += Time.deltaTime;
		if(_durShake > 0.0f && _timeShake > 0.0f)
		{
			if(_timeShake < _durShake)
			{
				shake = UnityEngine.Random.onUnitSphere * _ampShake;
			}
			else
			{
				// After the duration, the amplitude moves toward zero by deltaTime*4 each frame,
				// about 6.7% per frame at 60 fps. Below 0.0001 the shake stops entirely.
				_ampShake = Mathf.Lerp(_ampShake, 0.0f, Time.deltaTime * 4.0f);
				if(_ampShake < 0.0001f)
				{
					_ampShake = 0.0f;
					_durShake = 0.0f;
				}
				shake = UnityEngine.Random.onUnitSphere * _ampShake;
			}
		}
		
		transform.position = _position + shake;
	}
}
