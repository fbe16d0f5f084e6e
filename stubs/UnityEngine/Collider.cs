// Stand-in for the Unity engine: Collider and its shapes (no physics: they only hold their settings).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		// The world box around the shape: its local box (a capsule's along its axis, a character
		// controller's upright) through the transform. Other shapes keep no size: an empty box.
		public Bounds bounds
		{
			get
			{
				Vector3 c, h;
				if (this is BoxCollider box) { c = box.center; h = box.size * 0.5f; }
				else if (this is CapsuleCollider cap) { c = cap.center; h = Capsule(cap.radius, cap.height, cap.direction); }
				else if (this is CharacterController cc) { c = cc.center; h = Capsule(cc.radius, cc.height, 1); }
				else return new Bounds(transform.position, Vector3.zero);
				Vector3 min = transform.TransformPoint(c), max = min;
				for (int i = 0; i < 8; i++)
				{
					Vector3 p = transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
					min = new Vector3(System.Math.Min(min.x, p.x), System.Math.Min(min.y, p.y), System.Math.Min(min.z, p.z));
					max = new Vector3(System.Math.Max(max.x, p.x), System.Math.Max(max.y, p.y), System.Math.Max(max.z, p.z));
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		static Vector3 Capsule(float radius, float height, int axis)
		{
			float a = System.Math.Max(height * 0.5f, radius);
			return new Vector3(axis == 0 ? a : radius, axis == 1 ? a : radius, axis == 2 ? a : radius);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class SphereCollider : Collider { }

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int direction { get; set; } = 1;
	}
}
