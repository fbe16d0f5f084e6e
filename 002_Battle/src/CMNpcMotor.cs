/*
 * Steers a CharacterController toward a desired move direction and face direction that subclasses
 * set through setMoveDir, setFaceDir and clearSteer. Each frame the subclass calls one facing
 * update and one velocity update: the plain pair works on the horizontal plane and adds gravity,
 * and the 3d pair steers the full velocity without gravity. Speed and turn rate come from
 * _mobility, and the velocity change per frame is capped by _maxVelocityChange. init must run
 * before clearSteer or any move, because it fetches the controller.
 */
using UnityEngine;
using Sdk;

[RequireComponent(typeof(CharacterController))]
public class CMNpcMotor : MonoBehaviour
{   //class that control motion of npc in terms of cc
    public float _facBackwardMove = 0.75f;
    
    private Vector3 _desiredMoveDir;
    private Vector3 _desiredFaceDir;
    private CharacterController _cc;
    protected bool _grounded;
    public float _maxVelocityChange = 0.75f;
    protected float _gravity = 10;
    /// <summary>
    /// x is the movement speed in units per second; y is the turn rate in degrees per second.
    /// </summary>
    protected Vector2 _mobility = new Vector2(5, 270);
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
    /// <summary>
    /// This also issues a zero-length Move, so it depends on init having set _cc.
    /// </summary>
    public void clearSteer()
    {
        _desiredFaceDir = Vector3.zero;
        _desiredMoveDir = Vector3.zero;
        _cc.Move(Vector3.zero);
    }
    protected void setMoveDir(Vector3 dir)
    {
        _desiredMoveDir = dir;
        if (_desiredMoveDir.sqrMagnitude > 1.0f)
            _desiredMoveDir.Normalize();
    }
    protected void setFaceDir(Vector3 dir)
    {
        _desiredFaceDir = dir;
        if (_desiredFaceDir.sqrMagnitude > 1.0f)
            _desiredFaceDir.Normalize();
    }

    protected Vector3 getDesiredVel()
    {   //return desired movement velocity by _desiredMoveDir
        if (_desiredMoveDir.sqrMagnitude < 0.0001)
            return Vector3.zero;
        if (_facBackwardMove == 1.0f)
            return _desiredMoveDir * _mobility.x;

        // With orientation on, the speed depends on the local direction; with defaults (speed 5,
        // factor 0.75): gold is 4.375, forward gives k1 1.143 and speed 5, straight back gives
        // speed 3.75, and pure sideways (z 0 takes the back branch) gives 4.375.
        if (_orientationEnabled)
        {
            float walk = _mobility.x;
            float back = _mobility.x * _facBackwardMove;
            float gold = _mobility.x * (_facBackwardMove + (1.0f - _facBackwardMove) * 0.5f);
            Vector3 dirLocal = transform.InverseTransformDirection(_desiredMoveDir);
            float k1 = ((dirLocal.z > 0) ? walk : back) / gold;
            Vector3 v1 = new Vector3(dirLocal.x, 0, dirLocal.z / k1).normalized;
            float l1 = new Vector3(v1.x, 0, v1.z * k1).magnitude * gold;
            Vector3 v2 = dirLocal * l1;
            return transform.rotation * v2;
        }
        else
        {
            return _desiredMoveDir * _mobility.x;
        }
    }
    protected void UpdateFacingDirection()
    {
        float s = _desiredFaceDir.magnitude;
        // The face direction's length picks the blend: a set face direction (length 1) wins fully,
        // and a cleared one (length 0) falls back to the move direction.
        Vector3 dir = _desiredMoveDir * (1.0f - s) + _desiredFaceDir * s;
        dir = Tools.getPerpendicular(dir, Vector3.up);
        if (dir.sqrMagnitude > 0.01f)
        {
            float maxAng = _mobility.y * Time.deltaTime;
            // Turning is capped at _mobility.y * deltaTime degrees per frame, e.g. 270 at 0.02 s
            // allows 5.4 degrees, so a 90-degree gap moves fac by 0.06.
            float fac = Mathf.Min(1, maxAng / Vector3.Angle(transform.forward, dir));
            Vector3 v = Vector3.Slerp(transform.forward, dir, fac);
            v = Tools.getPerpendicular(v, Vector3.up);
            transform.rotation = Quaternion.LookRotation(v, Vector3.up);
        }
    }
    protected void UpdateVelocity()
    {	//by cc
        Vector3 currVel = Tools.getPerpendicular(_cc.velocity, Vector3.up);
        Vector3 velocity = getDesiredVel() - currVel;
        // Horizontal velocity moves toward the desired velocity by at most _maxVelocityChange per
        // frame, which gives gradual acceleration and braking.
        if (velocity.magnitude > _maxVelocityChange)
            velocity = velocity.normalized * _maxVelocityChange;
        currVel += velocity;
        if (_gravityEnabled)
        {
            // Downward vertical speed is kept and upward speed is dropped, then gravity *
            // deltaTime is added downward each frame; _grounded comes from the Below collision
            // flag.
            Vector3 gravityVel = Vector3.Project(_cc.velocity, Vector3.up);
            gravityVel.y = Mathf.Min(0, gravityVel.y);
            currVel += gravityVel - Vector3.up * _gravity * Time.deltaTime;
        }

        CollisionFlags flags = _cc.Move(currVel * Time.deltaTime);
        _grounded = (flags & CollisionFlags.Below) != 0;
    }

    protected void UpdateFacingDirection3d()
    {   //rotation 3d by dir
        float s = _desiredFaceDir.magnitude;
        Vector3 dir = _desiredMoveDir * (1.0f - s) + _desiredFaceDir * s;
        if (dir.sqrMagnitude > 0.01f)
        {
            float maxAng = _mobility.y * Time.deltaTime;
            float fac = Mathf.Min(1, maxAng / Vector3.Angle(transform.forward, dir));
            Vector3 v = Vector3.Slerp(transform.forward, dir, fac);
            transform.rotation = Quaternion.LookRotation(v, Vector3.up);
        }
    }
    protected void UpdateVelocity3d()
    {   //by cc
        Vector3 currVel = _cc.velocity;
        Vector3 velocity = currVel;
        Vector3 steerTarget = getDesiredVel() - currVel;
        if (steerTarget.magnitude > _maxVelocityChange)
            steerTarget = steerTarget.normalized * _maxVelocityChange;
        velocity += steerTarget;

        _cc.Move(velocity * Time.deltaTime);
    }
    /// <summary>
    /// Moves by the offset to pos2 through the controller, so collisions can stop it short of pos2.
    /// </summary>
    protected void SimpleMove(Vector3 pos2)
    {
        _cc.Move(pos2 - transform.position);
    }
}
