// Stand-in for the Unity engine: Physics with no physics world. A ray cast as a Ray (the game's touch
// rays, from Camera.ScreenPointToRay) hits the active colliders of the masked layers by the
// collider's bounds (Raycast: the nearest, RaycastAll: each); the other casts (the ground probes)
// hit nothing: no ground model ships (only a CharacterController stops at height 0).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{ hitInfo = default; return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{ hitInfo = default; return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default;
			float nearest = float.MaxValue;
			foreach (var h in Hits(ray, maxDistance, layerMask))
				if (h.Key < nearest) { nearest = h.Key; hitInfo = h.Value; }
			return nearest < float.MaxValue;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) => Hits(ray, maxDistance, layerMask).Select(h => h.Value).ToArray();

		// Each hit with its distance along the ray.
		static List<KeyValuePair<float, RaycastHit>> Hits(Ray ray, float maxDistance, int layerMask)
		{
			var hits = new List<KeyValuePair<float, RaycastHit>>();
			foreach (var go in Host.objects.ToArray())
			{
				if (go.destroyed || go.isAsset || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (var c in go.GetComponents<Collider>())
					if (c.enabled && Enter(ray, c.bounds, out float d) && d <= maxDistance)
						hits.Add(new KeyValuePair<float, RaycastHit>(d, new RaycastHit { point = ray.origin + ray.direction * d, collider = c }));
			}
			return hits;
		}

		// Where the ray enters the box (slab test); a box of no size is never hit.
		static bool Enter(Ray ray, Bounds b, out float near)
		{
			near = 0f;
			if (b.size == Vector3.zero) return false;
			float far = float.MaxValue;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] c = { b.center.x, b.center.y, b.center.z }, h = { b.size.x * 0.5f, b.size.y * 0.5f, b.size.z * 0.5f };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (Math.Abs(o[i] - c[i]) > h[i]) return false;
					continue;
				}
				float t1 = (c[i] - h[i] - o[i]) / d[i], t2 = (c[i] + h[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return near <= far;
		}
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{ hitInfo = default; return false; }
		public static void IgnoreLayerCollision(int layer1, int layer2) { }
	}
}
