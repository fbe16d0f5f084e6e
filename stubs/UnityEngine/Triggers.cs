// Stand-in for the Unity engine's trigger messages (no physics world): each frame, an object that
// moves with a CharacterController (the controller) or a Rigidbody (its colliders) that comes to
// overlap, stays in or leaves the bounds of an active, enabled collider whose isTrigger is set gets
// OnTriggerEnter, OnTriggerStay or OnTriggerExit, and so does the trigger's object, each with the
// other's collider. The trigger's bounds are its box through position, rotation and scale.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	static class Triggers
	{
		// The (trigger, mover) pairs that overlapped in the last frame.
		static HashSet<(Collider trigger, Collider mover)> touching = new HashSet<(Collider, Collider)>();

		internal static void Reset() { touching.Clear(); }

		internal static void Step()
		{
			var triggers = new List<Collider>();
			var movers = new List<Collider>();
			foreach (var go in Host.objects.ToArray())
			{
				if (go.destroyed || go.isAsset || !go.activeInHierarchy) continue;
				foreach (var c in go.components)
				{
					if (c is Collider col && col.enabled && col.isTrigger) triggers.Add(col);
					if (c is CharacterController cc && cc.enabled) movers.Add(cc);
					else if (c is Rigidbody)
						foreach (var own in go.GetComponentsInChildren<Collider>())
							if (own.enabled && !own.isTrigger) movers.Add(own);
				}
			}
			var now = new HashSet<(Collider, Collider)>();
			foreach (var t in triggers)
			{
				Bounds tb = t.bounds;
				foreach (var m in movers)
					if (m.gameObject != t.gameObject && Overlap(tb, m.bounds)) now.Add((t, m));
			}
			var was = touching;
			touching = now;
			foreach (var pair in now)
				Both(pair, was.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (var pair in was)
				if (!now.Contains(pair) && Alive(pair.trigger) && Alive(pair.mover)) Both(pair, "OnTriggerExit");
		}

		static void Both((Collider trigger, Collider mover) pair, string message)
		{
			if (Alive(pair.trigger) && Alive(pair.mover)) Host.Send(pair.trigger.gameObject, message, pair.mover);
			if (Alive(pair.trigger) && Alive(pair.mover)) Host.Send(pair.mover.gameObject, message, pair.trigger);
		}

		static bool Alive(Collider c) => !c.destroyed && !c.gameObject.destroyed && c.gameObject.activeInHierarchy;

		static bool Overlap(Bounds a, Bounds b)
		{
			return Math.Abs(a.center.x - b.center.x) <= (a.size.x + b.size.x) * 0.5f
				&& Math.Abs(a.center.y - b.center.y) <= (a.size.y + b.size.y) * 0.5f
				&& Math.Abs(a.center.z - b.center.z) <= (a.size.z + b.size.z) * 0.5f;
		}
	}
}
