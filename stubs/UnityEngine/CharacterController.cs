// Stand-in for the Unity engine: CharacterController, moves its transform by the motion (no collisions but the
// ground: the maps' collision models don't ship, and a move down onto height 0, where the tables put the maps'
// points, stops there, as a pet of the home or a racer falling by its gravity lands).
namespace UnityEngine
{
	public class CharacterController : Collider
	{
		public float height { get; set; } = 2f;
		public float radius { get; set; } = 0.5f;
		public Vector3 center { get; set; }
		public float slopeLimit { get; set; } = 45f;
		public float stepOffset { get; set; } = 0.3f;
		public Vector3 velocity { get; private set; }
		public CollisionFlags collisionFlags { get; private set; }

		public CollisionFlags Move(Vector3 motion)
		{
			Vector3 from = transform.position, to = from + motion;
			collisionFlags = CollisionFlags.None;
			if (motion.y < 0f && from.y >= 0f && to.y < 0f) { to.y = 0f; collisionFlags = CollisionFlags.Below; }
			transform.position = to;
			float dt = Time.deltaTime;
			velocity = dt > 0f ? (to - from) / dt : Vector3.zero;
			return collisionFlags;
		}
	}

	[System.Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }
}
