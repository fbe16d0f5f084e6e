/*
 * Moves and turns a CharacterController from two desired world-space directions that subclasses
 * set through setMoveDir and setFaceDir. Each frame the subclass calls one facing update and one
 * velocity update: the planar pair when gravity is on, the 3d pair otherwise. Velocity eases
 * toward the desired value with a capped change per call, and facing rotates at _mobility.y
 * degrees per second. init must run before the movement members, because they use the cached
 * controller.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class HPNpcMotor : MonoBehaviour
    {
    // Directions are all kept in world space
    private Vector3 _desiredMoveDir;
    private Vector3 _desiredFaceDir;

    private CharacterController _cc;
    protected bool _grounded = false;

    public float _facBackwardMove = 0.75f;	// Backwards move speed factor.
    public float _maxVelocityChange = 0.75f;// change of velocity threshold.

    protected float _gravity = 10.0f;	// gravity, absolute value.

    // Horizontal speeds, might be diff to Move() speeds.
    protected Vector2 _mobility = new Vector2(5.0f, 270.0f);
    protected bool _gravityEnabled = true;
    protected bool _orientationEnabled = true;

    protected void init()
    {
        _cc = GetComponent<CharacterController>();
        clearSteer();
    }

    public CharacterController cc
    {
        get { return _cc; }
    }

    public void clearSteer()
    {
        _desiredFaceDir = Vector3.zero;
        _desiredMoveDir = Vector3.zero;
        _cc.Move(Vector3.zero);
    }

    protected void setMoveDir(Vector3 dir)
    {
        _desiredMoveDir = dir;
        // Only vectors longer than 1 are normalized; shorter ones keep their length, which scales
        // the speed in getDesiredVel.
        if (_desiredMoveDir.sqrMagnitude > 1.0f) {
            _desiredMoveDir.Normalize();
        }
    }

    protected void setFaceDir(Vector3 dir)
    {
        _desiredFaceDir = dir;
        // This magnitude is the weight of the face direction against the move direction in the
        // facing updates, so a zero vector means face where moving.
        if (_desiredFaceDir.sqrMagnitude > 1.0f) {
            _desiredFaceDir.Normalize();
        }
    }

    /// <summary>
    /// With orientation on and a backward factor below 1, speed depends on heading relative to
    /// facing: full speed forward, the factor backward, and the midpoint sideways. For example,
    /// speed 5 with factor 0.75 gives 5 forward, 3.75 backward and fMidd 4.375 sideways.
    /// </summary>
    protected Vector3 getDesiredVel()
    {
        if (_desiredMoveDir.sqrMagnitude < 0.0001)
        {
            return Vector3.zero;
        } 
        else if (_facBackwardMove == 1.0f) {
            return _desiredMoveDir * _mobility.x;
        }
        else if(_orientationEnabled)
        {
            float fBack = _mobility.x * _facBackwardMove;
            float fForw = _mobility.x;
            float fMidd = _mobility.x * (_facBackwardMove + (1.0f - _facBackwardMove) * 0.5f);

            Vector3 localVel = transform.InverseTransformDirection(_desiredMoveDir);
            float fDelta = (localVel.z > 0.0f ? fForw : fBack) / fMidd;

            Vector3 localVelNrm = new Vector3(localVel.x, 0.0f, localVel.z / fDelta).normalized;
            Vector3 localVelS = new Vector3(localVelNrm.x, 0.0f, localVelNrm.z * fDelta);
            float fVel = localVelS.magnitude * fMidd;

            Vector3 newVelocity = localVel * fVel;
            return transform.rotation * newVelocity;
        }
        else {
            return _desiredMoveDir * _mobility.x;
        }
    }

    protected void UpdateFacingDirection(float timeDelta)
    {
        float afac = _desiredFaceDir.magnitude;
        // A face direction of length 1 takes over fully; a cleared one (length 0) turns the body
        // toward the move direction instead.
        Vector3 vFace = _desiredMoveDir * (1 - afac) + _desiredFaceDir * afac; // world space

        vFace = Sdk.Tools.getPerpendicular(vFace, Vector3.up); // To slerp by arc.

        if (vFace.sqrMagnitude > 0.01f) {
            float ad = _mobility.y * timeDelta;
            // Turns at most _mobility.y * dt degrees: at 270°/s and dt 0.02 that is 5.4°, so a 90°
            // gap gives af = 0.06 of the arc this frame.
            float af = Mathf.Min(1.0f, ad / Vector3.Angle(transform.forward, vFace));
            Vector3 fd = Vector3.Slerp(transform.forward, vFace, af);

            fd = Sdk.Tools.getPerpendicular(fd, Vector3.up);
            transform.rotation = Quaternion.LookRotation(fd, Vector3.up);
        }
    }


    protected void UpdateVelocity(float timeDelta)
    {
        Vector3 inVelo = Sdk.Tools.getPerpendicular(_cc.velocity, Vector3.up);
        Vector3 newVelo = getDesiredVel() - inVelo;

        // The change in horizontal velocity is capped per call, not per second, so going from rest
        // to 5 at 0.75 takes seven frames.
        if (newVelo.magnitude > _maxVelocityChange) {
            newVelo = newVelo.normalized * _maxVelocityChange;
        }
        inVelo += newVelo;

        // Apply falldown gravity
        if (_gravityEnabled) {
            // Upward vertical speed is discarded, and falling speed grows by _gravity * dt each
            // call, which is 0.2 per frame at dt 0.02.
            Vector3 vec = Vector3.Project(_cc.velocity, Vector3.up);
            vec.y = Mathf.Min(0.0f, vec.y);
            inVelo += vec - Vector3.up * _gravity * timeDelta;
        }

        CollisionFlags flags = _cc.Move(inVelo * timeDelta);
        // _grounded reports whether this move touched something below.
        _grounded = (0 != (flags & CollisionFlags.Below));
    }

    protected void UpdateFacingDirection3d(float timeDelta)
    {
        float afac = _desiredFaceDir.magnitude;
        Vector3 vFace = _desiredMoveDir * (1 - afac) + _desiredFaceDir * afac; // world space

        if (vFace.sqrMagnitude > 0.01f) {
            float ad = _mobility.y * timeDelta;
            float af = Mathf.Min(1.0f, ad / Vector3.Angle(transform.forward, vFace));
            Vector3 fd = Vector3.Slerp(transform.forward, vFace, af);

            transform.rotation = Quaternion.LookRotation(fd, Vector3.up);
        }
    }

    protected void UpdateVelocity3d(float timeDelta)
    {
        // Uses the full 3D velocity with no gravity, eased toward the desired velocity with the
        // same per-call cap.
        Vector3 inVelo = _cc.velocity;
        Vector3 stVelo = inVelo;
        Vector3 newVelo = getDesiredVel() - inVelo;
  
        if (newVelo.magnitude > _maxVelocityChange) {
            newVelo = newVelo.normalized * _maxVelocityChange;
        }

        stVelo += newVelo;
        _cc.Move(stVelo * timeDelta);
    }

    protected void SimpleMove(Vector3 pos2)
    {
        // Moves by the whole offset to pos2 in one call, with collisions still applied by the
        // controller.
        _cc.Move(pos2 - transform.position);
    }
}
