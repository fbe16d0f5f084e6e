// Stand-in for the Unity engine's Transform: the place of a GameObject in the tree (parent,
// children, Find by name and by path) and its local/world position, rotation and scale
// (world = the parent's TransformPoint of the local values).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal Transform parentRaw;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent { get { return parentRaw; } set { SetParent(value); } }

		// Keeps the world position, rotation and scale, as the engine does.
		void SetParent(Transform newParent)
		{
			// Nothing stops a transform becoming its own parent, or a child of one of its
			// descendants. Unity refuses a parent that would form a loop in the tree.
			if (newParent == parentRaw) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			parentRaw?.children.Remove(this);
			parentRaw = newParent;
			newParent?.children.Add(this);
			position = pos;
			rotation = rot;
			localScale = newParent == null ? scale : Div(scale, newParent.lossyScale);
			Host.Sync(gameObject);
		}

		public int childCount { get { return children.Count; } }
		// On a placeholder tree a missing child at that index is made as a blank placeholder, as Find does.
		public Transform GetChild(int index)
		{
			while (index >= children.Count && gameObject.placeholder) FindPath("Child" + children.Count, true);
			return children[index];
		}
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public Transform Find(string name) { return FindPath(name, true); }
		public Transform FindChild(string name) { return FindPath(name, true); }

		// Walks a "a/b/c" path; on a placeholder tree a missing part is made as a blank placeholder.
		internal Transform FindPath(string path, bool create)
		{
			var t = this;
			foreach (var part in path.Split('/'))
			{
				Transform next = null;
				foreach (var c in t.children) if (c.gameObject.name == part && !c.destroyed) { next = c; break; }
				if (next == null)
				{
					if (!create || !t.gameObject.placeholder) return null;
					var go = new GameObject(part, t.gameObject.isAsset) { placeholder = true };
					next = go.transform;
					next.parentRaw = t;
					t.children.Add(next);
					next.gameObject.layer = t.gameObject.layer;
				}
				t = next;
			}
			return t;
		}

		public Vector3 position
		{
			get { return parentRaw == null ? localPosition : parentRaw.TransformPoint(localPosition); }
			set { localPosition = parentRaw == null ? value : parentRaw.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentRaw == null ? localRotation : parentRaw.rotation * localRotation; }
			set { localRotation = parentRaw == null ? value : Inverse(parentRaw.rotation) * value; }
		}
		Vector3 lossyScale { get { return parentRaw == null ? localScale : Mul(parentRaw.lossyScale, localScale); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value, Vector3.up); } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Mul(lossyScale, p); }
		Vector3 InverseTransformPoint(Vector3 p) { return Div(Inverse(rotation) * (p - position), lossyScale); }
		public Vector3 InverseTransformDirection(Vector3 d) { return Inverse(rotation) * d; }

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(dir, worldUp);
		}
		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
		static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(D(a.x, b.x), D(a.y, b.y), D(a.z, b.z)); }
		static float D(float a, float b) { return b == 0f ? 0f : a / b; }
	}
}
