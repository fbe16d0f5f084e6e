/*
 * Drives a CharacterController-based NPC through scripted actions: walking a queue of waypoints
 * forwards or backwards, turning in place toward a point, or playing a chain of animation clips.
 * Callers start an action with Move2, BackMove2, Face2 or PlayQueued, which set _State. On each
 * Update the HPNpcMotor base first steers and moves the body, and then UpdateLogic checks whether
 * the current action has finished. Move and face actions end by going Idle, playing the default
 * clip and invoking the stored CMCallback once. The gravity flag picks between the planar and full
 * 3D steering routines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HPNpc : HPNpcMotor
{
    private NPCState _State = NPCState.kNSIdle;
    private Vector3 _dirMoveStart;
    private Vector3 _dirTarget;
    /// <summary>
    /// Notified once when a move or face action completes and cleared before that call; Stop drops
    /// it, and Move2, BackMove2 or Face2 overwrite it.
    /// </summary>
    private CMCallback _callback;
    /// <summary>
    /// _queueTime counts seconds since the current queued clip started; _queueDue is when the next
    /// queued clip takes over, which is the clip length minus 0.1 s.
    /// </summary>
    private float _queueTime;
    private float _queueDue;

    /// <summary>
    /// Arrival radius for a waypoint; checkMoving compares squared distances against its square, so
    /// 0.2 means within 0.2 units.
    /// </summary>
    private float _thMove = 0.2f;
    /// <summary>
    /// Clip names waiting to follow the current clip during kNSActing; Move2, BackMove2, Face2 and
    /// PlayQueued clear it.
    /// </summary>
    private Queue<string> _aqueue = new Queue<string>();
    /// <summary>
    /// Waypoints still to reach, head first; checkMoving peeks it on every moving frame, so a walk
    /// must start with at least one point.
    /// </summary>
    private Queue<Vector3> _posTarget = new Queue<Vector3>();

    private enum NPCState
    {
        kNSIdle,
        kNSFacing,
        kNSMoving,
        kNSBackMoving,
        kNSActing,
    }

    public bool isIdle()
    {
        return (NPCState.kNSIdle == _State);
    }

    public bool isMoving()
    {
        return (NPCState.kNSMoving == _State);
    }

    public Vector3 dirMoveStart
    {
        get { return _dirMoveStart; }
    }

    public Queue<Vector3> getPosQueue()
    {
        return _posTarget;
    }

    public bool gravityEnabled()
    {
        return _gravityEnabled;
    }

    public bool orientationEnabled()
    {
        return _orientationEnabled;
    }

    public void enableGravity(bool bEnable)
    {
        _gravityEnabled = bEnable;
        // EnableShadowCast gets the opposite of the gravity flag, so turning gravity off calls it
        // with true.
        Globals.mgrShadow.EnableShadowCast(gameObject, !bEnable);
    }

    public void enableOrientation(bool bEnabled)
    {
        _orientationEnabled = bEnabled;
    }

    public bool collisionEnabled()
    {
        // Collision counts as enabled only on layer 10; any other layer reports false.
        return (gameObject.layer == 10);
    }

    public void enableCollision(bool bEnabled)
    {
        if (bEnabled) {
            gameObject.layer = 10;
        }
        else {
            // Disabling moves the object to layer 0, so whatever layer it had before is not kept.
            gameObject.layer = 0;
        }
    }

    public void setMoveThreshold(float val)
    {
        _thMove = val;
    }

    public void setAnimSpeed(string aniName, float val)
    {
        // A missing Animation component or unknown clip name leaves speeds unchanged without
        // error.
        if (null == animation) {
            return;
        }

        if (null != animation[aniName]) {
            animation[aniName].speed = val;
        }
    }

    /// <summary>
    /// Resumes a forward walk from saved values and leaves the speeds in _mobility as they are;
    /// posTargets needs at least one point, because checkMoving peeks the queue on the next frame.
    /// </summary>
    public void RestoreContext(string ani, Vector3 pos, Quaternion rot,
        Vector3 dirMoveStart, Vector3[] posTargets, CMCallback cb)
    {
        _State = NPCState.kNSMoving;

        transform.position = pos;
        transform.rotation = rot;

        // Stored because checkMoving uses it as the reference heading for its overshoot test.
        _dirMoveStart = dirMoveStart;
        setMoveDir(_dirMoveStart);

        _posTarget.Clear();
        foreach (Vector3 vec in posTargets) {
            _posTarget.Enqueue(vec);
        }

        _callback = cb;
        
        PlayAnim(ani);
    }

    /// <summary>
    /// Halts steering and goes Idle without invoking the pending callback; the waypoint queue is
    /// kept but no longer read, since checkMoving runs only while moving.
    /// </summary>
    public void Stop()
    {
        clearSteer();
        _callback = null;
        _State = NPCState.kNSIdle;
    }

    // Use this for initialization
    void Awake()
    {
        // init caches the CharacterController that clearSteer and every motor update use, so it
        // has to run first.
        init();
        _thMove = 0.2f;
        _State = NPCState.kNSIdle;
    }
    
    // Update is called once per frame
    void Update()
    {
        float dt = Time.deltaTime;

        // The motor runs before UpdateLogic, so completion checks see the position after this
        // frame's move; gravity selects the planar routines, otherwise the 3D variants run.
        if (!_gravityEnabled) {
            if (_orientationEnabled) {
                UpdateFacingDirection3d(dt);
            }
            UpdateVelocity3d(dt);
        }
        else {
            if (_orientationEnabled) {
                UpdateFacingDirection(dt);
            }
            UpdateVelocity(dt);
        }

        UpdateLogic(dt);
    }

    void UpdateLogic(float timeDelta)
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
            case NPCState.kNSActing:
                // Clips chain by time: when _queueTime crosses _queueDue the next name is dequeued
                // and cross-faded in. For example, a 1.2 s clip gives a due time of 1.1 s, so the
                // next clip starts fading in 0.1 s before the first ends.
                if (_queueTime < _queueDue)
                {
                    float tOld = _queueTime;

                    _queueTime += timeDelta;
                    if (tOld < _queueDue && _queueTime >= _queueDue)
                    {
                        // With nothing left the state goes Idle at the due time, and no new clip
                        // is started here.
                        if (_aqueue.Count <= 0)
                        {
                            _State = NPCState.kNSIdle;
                        }
                        else
                        {
                            string strAni = _aqueue.Dequeue();

                            _queueTime     = 0.0f;
                            // The name is used as an exact key here, unlike PlayAnim's fuzzy
                            // lookup, so queued names must match clip names exactly.
                            _queueDue      = animation[strAni].length - 0.1f;
                            animation[strAni].time = 0.0f;

                            PlayAnim(strAni);
                        }
                    }
                }
                break;
        }
    }

    public void PlayDefaultAnim()
    {
        if (null != animation && animation.GetClipCount() > 0) {
            // Cross-fades to the component's default clip and does nothing when there are no
            // clips.
            animation.CrossFade(animation.clip.name);
        }
    }

    public void PlayAnim(string aniName)
    {
        // Lookup falls back in three steps: the exact clip name, then the first state whose name
        // contains aniName ignoring case ("run" finds "Run_Fast"), then, for "Idle" only, the
        // first state containing "Wait"; if nothing matches, the current animation keeps playing.
        if (null != animation) {
            if (null != animation[aniName]) {
                animation.CrossFade(aniName);
                return;
            }

            System.StringComparison comp = System.StringComparison.OrdinalIgnoreCase;
            foreach (AnimationState aState in animation) {
                int nIndex = aState.name.IndexOf(aniName, comp);
                if (nIndex >= 0) {
                    animation.CrossFade(aState.name);
                    return;
                }
            }

            if ("Idle" == aniName) {
                string strFind = "Wait";
                foreach (AnimationState aState in animation) {
                    int nIndex = aState.name.IndexOf(strFind, comp);
                    if (nIndex >= 0) {
                        animation.CrossFade(aState.name);
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Play the animation specified queued.
    /// @param aniList Anim name list seperated by ',' or ' '
    /// </summary>
    public void PlayQueued(string aniList)
    {
        _aqueue.Clear();

        // Quotes, spaces, commas and tabs all separate names, and empty pieces are dropped, so
        // "Attack, Hit" plays Attack now and queues Hit. At least one name is required, and the
        // first must be an exact clip name because its length is read directly.
        string[] aniStrs = aniList.Split(new char[]{ '"', ' ', ',', '\t' },
            System.StringSplitOptions.RemoveEmptyEntries);
        string strAni = aniStrs[0];

        _queueTime     = 0.0f;
        _queueDue      = animation[strAni].length - 0.1f;
        animation[strAni].time = 0.0f;
        PlayAnim(strAni);

        int nCount = aniStrs.Length;
        for(int i=1; i<nCount; ++i)
        {
            _aqueue.Enqueue(aniStrs[i]);
        }

        // This state hands timing over to the kNSActing branch of UpdateLogic.
        _State = NPCState.kNSActing;
    }

    public void Move2(List<Vector3> pos2, string anim, float moveSpeed,
        float rotSpeed, CMCallback callback)
    {
        // Starting a walk cancels any clips still queued by PlayQueued.
        _aqueue.Clear();

        _posTarget.Clear();
        foreach (Vector3 pos in pos2) {
            _posTarget.Enqueue(pos);
        }

        _callback = callback;
        PlayAnim(anim);

        // x is the move speed used by getDesiredVel; y is the turn rate in degrees per second used
        // by the facing updates.
        _mobility.Set(moveSpeed, rotSpeed);

        // The initial heading points at the first waypoint, so an empty list makes Peek throw;
        // with gravity on, the vector goes through Sdk.Tools.xz before it is normalized.
        _dirMoveStart = _posTarget.Peek() - transform.position;

        if (_gravityEnabled) { _dirMoveStart = Sdk.Tools.xz(_dirMoveStart).normalized; }
        else { _dirMoveStart = _dirMoveStart.normalized; }

        setMoveDir(_dirMoveStart);

        _State = NPCState.kNSMoving;
    }

    public void BackMove2(List<Vector3> pos2, string anim, float moveSpeed,
        float rotSpeed, CMCallback callback)
    {
        _aqueue.Clear();

        _posTarget.Clear();
        foreach (Vector3 pos in pos2) {
            _posTarget.Enqueue(pos);
        }

        _callback = callback;
        PlayAnim(anim);

        _mobility.Set(moveSpeed, rotSpeed);

        _dirMoveStart = _posTarget.Peek() - transform.position;

        if (_gravityEnabled) { _dirMoveStart = Sdk.Tools.xz(_dirMoveStart).normalized; }
        else { _dirMoveStart = _dirMoveStart.normalized; }

        setMoveDir(_dirMoveStart);
        // Facing opposite to travel makes the local velocity point backwards, so getDesiredVel
        // applies the backward speed factor.
        setFaceDir(-_dirMoveStart);

        _State = NPCState.kNSBackMoving;
    }

    public void Face2(Vector3 pos2, string Anim, float rotSpeed, CMCallback callback)
    {
        // With orientation disabled nothing starts, and the callback is never invoked.
        if (!_orientationEnabled) {
            return;
        }

        _aqueue.Clear();

        _dirTarget = pos2 - transform.position;

        if (_gravityEnabled) { _dirTarget = Sdk.Tools.xz(_dirTarget).normalized; }
        else { _dirTarget.Normalize(); }

        _callback = callback;
        PlayAnim(Anim);

        // Only the turn rate changes; the move speed stays as last set.
        _mobility.y = rotSpeed;

        // Clearing steer zeroes the move direction, so the NPC turns in place; the unit face
        // direction then gets full weight in the facing blend.
        clearSteer();
        setFaceDir(_dirTarget);

        _State = NPCState.kNSFacing;
    }

    void checkMoving()
    {
        Vector3 vtPos = _posTarget.Peek();
        Vector3 vtDir = vtPos - transform.position;
        if (_gravityEnabled) {
            vtDir = Sdk.Tools.xz(vtDir);
        }

        // A waypoint counts as reached when it is within _thMove (a squared check against 0.04 for
        // 0.2), or when it lies more than about 84° off the start heading (dot below 0.1), which
        // catches overshooting.
        if ((vtDir.sqrMagnitude < _thMove * _thMove)
            || Vector3.Dot(vtDir.normalized, _dirMoveStart) < 0.1f) {
            _posTarget.Dequeue();
            if (_posTarget.Count > 0) {
                if (!_gravityEnabled) {
                    _dirMoveStart = (_posTarget.Peek() - transform.position).normalized;
                }
                else {
                    _dirMoveStart = Sdk.Tools.xz(_posTarget.Peek() - transform.position).normalized;
                }
                setMoveDir(_dirMoveStart);
                if (_State == NPCState.kNSBackMoving) {
                    setFaceDir(-_dirMoveStart);
                }
            }
            else {
                clearSteer();
                PlayDefaultAnim();
                _State = NPCState.kNSIdle;

                // The field is cleared before the call, so a callback that starts a new action
                // keeps its new callback.
                if (null != _callback) {
                    CMCallback callback = _callback;
                    _callback = null;
                    callback.OnActionDone(gameObject);
                }
            }
        }

        // vtDir still measures the waypoint checked above. Beyond 0.5 units (0.25 squared) the
        // heading is re-aimed at the queue head each frame to correct drift; closer in it stays
        // fixed, so the dot test can detect passing the point.
        if (_posTarget.Count > 0 && vtDir.sqrMagnitude > 0.25f) {
            if (!_gravityEnabled) {
                _dirMoveStart = (_posTarget.Peek() - transform.position).normalized;
            }
            else {
                _dirMoveStart = Sdk.Tools.xz(_posTarget.Peek() - transform.position).normalized;
            }
            setMoveDir(_dirMoveStart);
            if (_State == NPCState.kNSBackMoving) {
                setFaceDir(-_dirMoveStart);
            }
        }
    }

    void checkFacing()
    {
        float fCosA = Vector3.Dot(transform.forward, _dirTarget);
        // 0.999 accepts a facing within about 2.6° of the target; both branches go Idle and play
        // the default clip, and they differ only in the callback.
        if (fCosA > 0.999f) {
            if (null != _callback) {
                _State = NPCState.kNSIdle;

                clearSteer();
                PlayDefaultAnim();

                CMCallback callback = _callback;
                _callback = null;
                callback.OnActionDone(gameObject);
            }
            else {
                _State = NPCState.kNSIdle;

                clearSteer();
                PlayDefaultAnim();
            }
        }
    }
}
