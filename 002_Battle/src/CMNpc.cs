/*
 * Drives a scripted NPC through one action at a time: moving along waypoints, moving backward
 * while facing away, turning toward a point, following a track over a fixed time, or playing a
 * chain of animations. Each command clears the animation queue, stores its data and a completion
 * callback, and sets _State; every frame the motor first steers the CharacterController and then
 * UpdateLogic polls the state to decide whether the action is finished. Finished move, face and
 * path actions go back to idle, play the default clip and fire the stored callback once. In dummy
 * mode the motor is not stepped and positions or orientation are snapped directly instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sdk;

public class CMNpc : CMNpcMotor
{
    private enum NPCState
    {
        kNSIdle,
        kNSFacing,
        kNSMoving,
        kNSBackMoving,
        kNSActing,

        kNSPathMoving,
    }
    /// <summary>
    /// Current scripted action; UpdateLogic reads it each frame, and each action sets it back to
    /// kNSIdle when it completes.
    /// </summary>
    private NPCState _State;

    private Vector3 _dirMoveStart;
    private Vector3 _dirTarget;
    private CMCallback _callback;
    private float _pathMovingDur;
    private float _pathMovingTime;
    private RaceTrack _pathMovingTrack;
    /// <summary>
    /// Time spent in the current queued clip and the time at which the next queued clip starts;
    /// used only in kNSActing.
    /// </summary>
    private float _queueTime, _queueDue;
    private bool _isDummy;              //will skip motion control

    /// <summary>
    /// Waypoints for Move2 and BackMove2; the head of the queue is the current target, and it is
    /// dequeued on arrival.
    /// </summary>
    private Queue<Vector3> _posTarget = new Queue<Vector3>();
    /// <summary>
    /// Arrival radius, compared squared in checkMoving, so the default 0.2 becomes 0.04.
    /// </summary>
    private float _thMove = 0.2f;
    private string _quitAnim;
    private Queue<string> _aqueue = new Queue<string>();

    public Vector3 getTargetPos()
    {
        // Returns Vector3.zero when there are no waypoints, so a real target at the origin looks
        // the same as no target.
        return _posTarget.Count > 0 ? _posTarget.Peek() : Vector3.zero;
    }
    public bool isIdle()
    {
        return NPCState.kNSIdle == _State;
    }
    public bool gravityEnabled()
    {
        return _gravityEnabled;
    }
    public void enableGravity(bool bEnable)
    {
        _gravityEnabled = bEnable;
        // Shadow casting is switched the opposite way: gravity off turns casting on, and gravity
        // on turns it off.
        Globals.mgrShadow.EnableShadowCast(gameObject, !bEnable);
    }
    public bool orientationEnabled()
    {
        return _orientationEnabled;
    }
    public void enableOrientation(bool bEnabled)
    {
        _orientationEnabled = bEnabled;
    }
    public bool collisionEnabled()
    {
        // Only layer 10 counts as enabled; enableCollision(false) sets layer 0, and any other
        // layer also reads as disabled.
        return gameObject.layer == 10;
    }
    public void enableCollision(bool bEnabled)
    {
        if (bEnabled)
            gameObject.layer = 10;  //Layer 10 = Character
        else
            gameObject.layer = 0;   //Layer 0 == Default
    }
    public bool isDummy()
    {
        return _isDummy;
    }
    public void setDummy(bool bDummy)
    {
        _isDummy = bDummy;
    }
    public void setQuitAnim(string anim)
    {
        _quitAnim = anim;
    }
    public void setMoveThreshold(float val)
    {
        _thMove = val;
    }
    public void setAnimSpeed(string aniName, float val)
    {
        if (null == animation)
            return;
        if (null != animation[aniName])
            animation[aniName].speed = val;
    }
    void Awake()
    {
        init();

        _quitAnim = string.Empty;
        // The quit animation defaults to the component's default clip, or stays empty when there
        // are no clips.
        if (null != animation && animation.GetClipCount() > 0)
            _quitAnim = animation.clip.name;
        _thMove = 0.2f;
        _isDummy = false;
        _State = NPCState.kNSIdle;
    }
    void Update()
    {
        // Motor steering runs before UpdateLogic, so the arrival and facing checks see this
        // frame's movement; the 3d variants are used when gravity is off.
        if (!_isDummy)
        {
            if (!_gravityEnabled)
            {
                if (_orientationEnabled)
                    UpdateFacingDirection3d();
                UpdateVelocity3d();
            }
            else
            {
                if (_orientationEnabled)
                    UpdateFacingDirection();
                UpdateVelocity();
            }
        }
        UpdateLogic();
    }
    private void UpdateLogic()
    {
        switch (_State)
        {
            case NPCState.kNSMoving:
            case NPCState.kNSBackMoving:
                checkMoving();
                break;
            case NPCState.kNSFacing:
                checkFacing();
                break;
            case NPCState.kNSPathMoving:
                checkPathMoving();
                break;
            case NPCState.kNSActing:
                // Each queued clip runs until _queueDue, then the next one is dequeued; an empty
                // queue ends the action as idle without playing the default clip.
                if (_queueTime < _queueDue)
                {
                    _queueTime += Time.deltaTime;
                    if (_queueTime >= _queueDue)
                    {
                        if (_aqueue.Count <= 0)
                            _State = NPCState.kNSIdle;
                        else
                        {
                            string s = _aqueue.Dequeue();
                            _queueTime = 0;
                            // The next clip is due 0.1 s before this one ends so the crossfade
                            // overlaps, e.g. a 1.5 s clip hands over at 1.4 s; the name must match
                            // a clip exactly, because the fuzzy matching in PlayAnim does not
                            // apply to this lookup.
                            _queueDue = animation[s].length - 0.1f;
                            animation[s].time = 0;
                            PlayAnim(s);
                        }
                    }
                }
                break;
            default:
                break;
        }
    }
    public void PlayDefaultAnim()
    {
        if (null != animation && animation.GetClipCount() > 0)
            animation.CrossFade(animation.clip.name);
    }
    public void PlayQuitAnim()
    {
        if (null != animation && null != animation[_quitAnim])
            animation.CrossFade(_quitAnim);
    }
    public void PlayAnim(string aniName)
    {
        // Tries the exact clip name first, then the first state in the animation's enumeration
        // whose name contains aniName ignoring case ("run" matches "Run01"), then for "Idle" any
        // state containing "Wait"; if nothing matches, nothing is played.
        if (null != animation)
        {
            if (null != animation[aniName])
            {
                animation.CrossFade(aniName);
                return;
            }

            //try don't care case
            foreach (AnimationState ast in animation)
            {
                int idx = ast.name.IndexOf(aniName, System.StringComparison.OrdinalIgnoreCase);
                if (idx >= 0)
                {
                    animation.CrossFade(ast.name);
                    return;
                }
            }
            //for Idle motion
            if ("Idle" == aniName)
            {
                foreach (AnimationState ast in animation)
                {
                    int idx = ast.name.IndexOf("Wait", System.StringComparison.OrdinalIgnoreCase);
                    if (idx >= 0)
                    {
                        animation.CrossFade(ast.name);
                        return;
                    }
                }
            }
        }
    }
    public void PlayQueued(string aniList)
    {
        _aqueue.Clear();
        // Quotes, spaces, commas and tabs all separate names, so "\"Attack\",\"Idle\"" gives
        // Attack to play now and Idle queued after it.
        string[] ss = aniList.Split(new char[] { '"', ' ', ',', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
        // The list must yield at least one name, since the first entry is read without a check.
        string first = ss[0];
        _queueTime = 0;
        _queueDue = animation[first].length - 0.1f;
        animation[first].time = 0;
        PlayAnim(first);

        int max = ss.Length;
        for (int i = 1; i < max; ++i)
        {
            _aqueue.Enqueue(ss[i]);
        }
        _State = NPCState.kNSActing;
    }
    /// <summary>
    /// pos2 must hold at least one point because Peek is called right away; moveSpeed and rotSpeed
    /// replace _mobility for the motor.
    /// </summary>
    public void Move2(List<Vector3> pos2, string anim, float moveSpeed, float rotSpeed, CMCallback callback)
    {
        _aqueue.Clear();
        _posTarget.Clear();
        foreach (Vector3 pos in pos2)
            _posTarget.Enqueue(pos);

        _callback = callback;
        PlayAnim(anim);
        _mobility.Set(moveSpeed, rotSpeed);

        // With gravity on, the start direction is flattened to the XZ plane, so height differences
        // between waypoints don't tilt the steering.
        _dirMoveStart = _posTarget.Peek() - transform.position;
        if (_gravityEnabled)
            _dirMoveStart = Tools.xz(_dirMoveStart).normalized;
        else
            _dirMoveStart = _dirMoveStart.normalized;
        setMoveDir(_dirMoveStart);

        // A dummy skips motor steering, so it jumps to the waypoint; checkMoving then sees zero
        // distance and advances one waypoint per frame.
        if (_isDummy)
            transform.position = _posTarget.Peek();

        _State = NPCState.kNSMoving;
    }
    /// <summary>
    /// Like Move2, but the NPC faces against its travel direction; with orientation enabled,
    /// getDesiredVel then applies the backward speed factor.
    /// </summary>
    public void BackMove2(List<Vector3> pos2, string anim, float moveSpeed, float rotSpeed, CMCallback callback)
    {
        _aqueue.Clear();
        _posTarget.Clear();
        foreach (Vector3 pos in pos2)
            _posTarget.Enqueue(pos);

        _callback = callback;
        PlayAnim(anim);
        _mobility.Set(moveSpeed, rotSpeed);

        _dirMoveStart = _posTarget.Peek() - transform.position;
        if (_gravityEnabled)
            _dirMoveStart = Tools.xz(_dirMoveStart).normalized;
        else
            _dirMoveStart = _dirMoveStart.normalized;
        setMoveDir(_dirMoveStart);
        // A nonzero face direction overrides the move direction in the motor's facing blend, so
        // the body stays turned away from the target.
        setFaceDir(-_dirMoveStart);

        if (_isDummy)
            transform.position = _posTarget.Peek();

        _State = NPCState.kNSBackMoving;
    }
    //default direction is pos2
    public void Face2(Vector3 pos2, string Anim, float rotSpeed, CMCallback callback)
    {
        // With orientation disabled nothing happens: the state stays as it was, and the callback
        // is neither stored nor called.
        if (!_orientationEnabled)
            return;
        _aqueue.Clear();
        _dirTarget = pos2 - transform.position;
        if (_gravityEnabled)
            _dirTarget = Tools.xz(_dirTarget).normalized;
        else
            _dirTarget.Normalize();
        _callback = callback;
        PlayAnim(Anim);
        // Only the turn rate changes; the stored move speed is kept.
        _mobility.y = rotSpeed;
        clearSteer();
        // clearSteer zeroes the move direction first, so the motor rotates in place toward
        // _dirTarget.
        setFaceDir(_dirTarget);

        if (_isDummy)
            transform.LookAt(pos2);

        _State = NPCState.kNSFacing;
    }
    //move the npc along specified path
    public void PathMove(string anim, RaceTrack track, float dur, CMCallback callback)
    {
        _aqueue.Clear();
        _callback = callback;
        PlayAnim(anim);
        // The track is sampled by elapsed time divided by dur, so dur must be nonzero; steering is
        // cleared so that the motor adds no desired velocity of its own.
        _pathMovingDur = dur;
        _pathMovingTrack = track;
        _pathMovingTime = 0.0f;
        clearSteer();
        _State = NPCState.kNSPathMoving;
    }

    private void checkMoving()
    {
        Vector3 pos2 = _posTarget.Peek();
        Vector3 dir = pos2 - transform.position;
        if (_gravityEnabled)
            dir = Tools.xz(dir);
        // A waypoint counts as reached when it is within _thMove, or when the direction to it has
        // turned more than about 84 degrees from the start direction (dot below 0.1), which
        // catches overshooting, e.g. start (1,0,0) and now (-1,0,0) gives a dot of -1.
        if (dir.sqrMagnitude < _thMove * _thMove ||
            Vector3.Dot(dir.normalized, _dirMoveStart) < 0.1f)
        {
            _posTarget.Dequeue();
            if (_posTarget.Count > 0)
            {
                _dirMoveStart = _gravityEnabled ? Tools.xz(_posTarget.Peek() - transform.position).normalized
                    : (_posTarget.Peek() - transform.position).normalized;
                setMoveDir(_dirMoveStart);
                if (_State == NPCState.kNSBackMoving)
                    setFaceDir(-_dirMoveStart);

                if (_isDummy)
                    transform.position = _posTarget.Peek();
            }
            else
            {
                clearSteer();
                PlayDefaultAnim();
                _State = NPCState.kNSIdle;
                // The callback is cleared before it is invoked, so a new command issued from
                // inside OnActionDone keeps its own callback.
                if (_callback != null)
                {
                    CMCallback cb = _callback;
                    _callback = null;
                    cb.OnActionDone(gameObject);
                }
            }
        }

        //dynamically adjust direction towards target
        if (_posTarget.Count > 0 && dir.sqrMagnitude > 0.25f)
        {
            // The direction is re-aimed each frame only while the target is more than 0.5 units
            // away (squared 0.25); closer than that, the last direction is kept.
            _dirMoveStart = _gravityEnabled ? Tools.xz(_posTarget.Peek() - transform.position).normalized
                    : (_posTarget.Peek() - transform.position).normalized;
            setMoveDir(_dirMoveStart);
            if (_State == NPCState.kNSBackMoving)
                setFaceDir(-_dirMoveStart);
        }
    }
    private void checkFacing()
    {
        float dot = Vector3.Dot(transform.forward, _dirTarget);
        // A dot above 0.999 means forward is within about 2.6 degrees of the target direction.
        if (dot > 0.999f)
        {
            if (_callback != null)
            {
                _State = NPCState.kNSIdle;
                clearSteer();
                PlayDefaultAnim();
                CMCallback cb = _callback;
                _callback = null;
                cb.OnActionDone(gameObject);
            }
            else
            {
                _State = NPCState.kNSIdle;
                clearSteer();
                PlayDefaultAnim();
            }
        }
    }
    private void checkPathMoving()
    {
        _pathMovingTime += Time.deltaTime;
        Vector3 pos, dir;
        // E.g. with dur 2, after 0.5 s the ratio is 0.25; the action ends once elapsed time
        // reaches dur.
        _pathMovingTrack.GetPosOnPathByRatio(_pathMovingTime / _pathMovingDur, out pos, out dir);
        // The track point is lowered by groundOffset minus 0.02, so an offset of 0.5 moves the NPC
        // down by 0.48.
        if (_gravityEnabled)
            pos.y -= (_pathMovingTrack.groundOffset - 0.02f);
        SimpleMove(pos);

        if (_gravityEnabled)
            dir = Tools.xz(dir).normalized;
        // Rotation is set directly from the track tangent, without the motor's turn-rate limit.
        transform.rotation = Quaternion.LookRotation(dir, Vector3.up);
        if (_pathMovingTime >= _pathMovingDur)
        {
            _State = NPCState.kNSIdle;
            clearSteer();
            _pathMovingTrack = null;
            PlayDefaultAnim();
            if (_callback != null)
            {
                CMCallback cb = _callback;
                _callback = null;
                cb.OnActionDone(gameObject);
            }
        }
    }
}
