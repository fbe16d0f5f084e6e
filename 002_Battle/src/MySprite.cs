using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A sprite of the world (role, NPC, pet, pet equipment): its data and, once loaded, its model
/// (Obj_Model) with the move state, the walk target and the route points of the path search.
/// The model's MySpriteLink runs Update and FixedUpdate every frame.
/// </summary>
public class MySprite
{
	public enum SPRITE_TYPE
	{
		TYPE_Role,
		TYPE_Npc,
		TYPE_Pet,
	}

	public enum MOVE_STATE
	{
		STATE_INIT,
		STATE_STAND,
		STATE_WALK,
		STATE_RUN,
	}

	public int Id { get; set; }
	public int Number { get; set; }
	public string Name { get; set; }
	public string Body { get; set; }
	public string Face { get; set; }
	public float BodySize { get; set; }
	public float ShadowSize { get; set; }
	public int MapNum { get; set; }
	public Vector3 PosInit { get; set; }
	public float RotationInit { get; set; }
	public Vector3 PosPre { get; set; }
	public float RotationPre { get; set; }
	public SPRITE_TYPE SpriteType { get; set; }
	public bool IsLoadRealModel { get; set; }
	public GameObject Obj_Model { get; set; }

	// Units a second.
	public float SpeedWalk { get; set; } = 2f;
	public float SpeedRun { get; set; } = 5f;

	private MOVE_STATE moveState = MOVE_STATE.STATE_INIT;
	public MOVE_STATE MoveState { get { return moveState; } }

	// The route of the path search (Game.Gps): walked point by point while isGps is set.
	public List<Vector3> list_GpsPoint;
	public int index_GpsPoint;
	public bool isGps;

	private Vector3 walkToPoint;

	public CharacterController Controller
	{
		get { return Obj_Model != null ? Obj_Model.GetComponent<CharacterController>() : null; }
	}

	public virtual void LoadModel(bool isReal, Transform parent = null)
	{
	}

	public virtual void Update()
	{
	}

	public virtual void FixedUpdate()
	{
	}

	/// <summary>
	/// Sets the move state and plays its action (stand: Idle, walk: Walk, run: Run). The same state
	/// again is only played again when isForce is set.
	/// </summary>
	public void SetStateMove(MOVE_STATE state, bool isForce = false)
	{
		if (state == moveState && !isForce)
		{
			return;
		}
		moveState = state;
		if (state == MOVE_STATE.STATE_STAND)
		{
			SetAniAct("Idle", isForce);
		}
		else if (state == MOVE_STATE.STATE_WALK)
		{
			SetAniAct("Walk", isForce);
		}
		else if (state == MOVE_STATE.STATE_RUN)
		{
			SetAniAct("Run", isForce);
		}
	}

	/// <summary>
	/// Plays an action of the model: isForce restarts it, otherwise it blends in.
	/// </summary>
	public void SetAniAct(string act, bool isForce)
	{
		if (Obj_Model == null)
		{
			return;
		}
		Animation ani = Obj_Model.GetComponentInChildren<Animation>();
		if (ani == null)
		{
			return;
		}
		if (isForce)
		{
			ani.Play(act);
		}
		else
		{
			ani.CrossFade(act);
		}
	}

	public void SetWalkToPoint(Vector3 point)
	{
		walkToPoint = point;
	}

	/// <summary>
	/// One step of speed * deltaTime toward the walk point on the ground plane, turning the model to
	/// face it. Gives true once the point is reached.
	/// </summary>
	public bool Move(float speed)
	{
		if (Obj_Model == null)
		{
			return true;
		}
		Transform t = Obj_Model.transform;
		Vector3 dir = walkToPoint - t.position;
		dir.y = 0;
		float dis = dir.magnitude;
		float step = speed * Time.deltaTime;
		bool isArrival = dis <= step;
		Vector3 motion = isArrival ? dir : dir * (step / dis);
		if (dis > 0.001f)
		{
			t.rotation = Quaternion.LookRotation(dir, Vector3.up);
		}
		CharacterController cc = Controller;
		if (cc != null)
		{
			cc.Move(motion);
		}
		else
		{
			t.position = t.position + motion;
		}
		return isArrival;
	}

	public void StopGps()
	{
		isGps = false;
		index_GpsPoint = 0;
		list_GpsPoint = null;
	}
}
