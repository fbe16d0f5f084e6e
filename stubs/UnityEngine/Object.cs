// Stand-in for the Unity engine's UnityEngine.Object: the base of engine objects. A destroyed object
// compares equal to null (overloaded ==, implicit bool); Destroy waits for the end of the frame;
// Instantiate deep-copies a GameObject tree and its components' fields (see Clone).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string _name = "";
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if ((object)obj != null) Host.pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		public static void DestroyObject(Object obj) { Destroy(obj); } // the old name of Destroy
		public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			var t = go.transform;
			while (t.parent != null) t = t.parent;
			t.gameObject.dontDestroy = true;
		}

		public static Object Instantiate(Object original)
		{
			// Only a GameObject or a Component can be copied here; any other Object fails this
			// cast, unlike Unity, which clones it.
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			Host.building++;
			GameObject copy;
			try { copy = CloneTree(src, null, map); CopyFields(map); View.Copied(map); }
			finally { Host.building--; }
			copy.name = src.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Value is GameObject g) { g.isAsset = false; Host.Register(g); }
			Host.Sync(copy);
			return map[original];
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Instantiate(original);
			Transform t = (o as GameObject)?.transform ?? ((Component)o).transform;
			t.position = position;
			t.rotation = rotation;
			return o;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name);
			map[src] = go;
			map[src.transform] = go.transform;
			go.layer = src.layer; go.placeholder = src.placeholder;
			go.activeSelfRaw = src.activeSelf;
			var t = go.transform;
			t.parentRaw = parent;
			if (parent != null) parent.children.Add(t);
			t.localPosition = src.transform.localPosition;
			t.localRotation = src.transform.localRotation;
			t.localScale = src.transform.localScale;
			foreach (var c in src.components)
			{
				if (c is Transform) continue;
				var nc = (Component)Host.NewInstance(c.GetType());
				nc.gameObject = go;
				go.components.Add(nc);
				map[c] = nc;
			}
			foreach (var child in src.transform.children) CloneTree(child.gameObject, t, map);
			return go;
		}

		// Copies each component's fields the way the engine's serializer would: for the game's own
		// types, public fields and [SerializeField] ones; for stand-in types (engine, UI toolkit), all
		// fields. References into the copied tree point at the copies.
		static void CopyFields(Dictionary<Object, Object> map)
		{
			foreach (var pair in map)
			{
				if (!(pair.Key is Component) || pair.Key is Transform) continue;
				if (pair.Key is Behaviour b) ((Behaviour)pair.Value).enabledRaw = b.enabledRaw;
				for (Type t = pair.Key.GetType(); t != null && (t.Assembly != typeof(Object).Assembly || IsStandIn(t)); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (Serialized(f)) f.SetValue(pair.Value, CopyValue(f.GetValue(pair.Key), map, 0));
			}
		}

		// A prefab's inspector filled its scripts' references; on a placeholder, each empty one of the
		// game's serialized GameObject or engine/toolkit component fields gets the blank child named after the field.
		internal static void FillReferences(Component c)
		{
			for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type ft = f.FieldType;
					bool kit = IsStandIn(ft) || ft.Assembly.GetName().Name == "NGUI" && t.Assembly.GetName().Name == "Game";
					if (!Serialized(f) || f.GetValue(c) != null || !(ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft) && kit && !ft.IsAbstract)) continue;
					GameObject child = c.transform.Find(f.Name).gameObject;
					f.SetValue(c, ft == typeof(GameObject) ? (object)child : child.GetComponent(ft));
				}
		}

		static bool IsStandIn(Type t)
		{
			return t.Assembly == typeof(Object).Assembly && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform);
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) return false;
			bool game = f.DeclaringType.Assembly.GetName().Name == "Game";
			if (game && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
			return SerializableType(f.FieldType);
		}

		static bool SerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && SerializableType(t.GetGenericArguments()[0]);
			// Every struct counts as serializable here, even one not marked [Serializable].
			// Unity's serializer skips such custom structs.
			if (t.IsValueType) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.Assembly == typeof(object).Assembly) return false;
			return (t.Attributes & TypeAttributes.Serializable) != 0;
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			// A null field stays null in the copy. Unity's serializer gives a null field of a
			// serializable custom class a fresh instance instead.
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			// Values nested deeper than this become null. Unity's serializer cuts off at a depth
			// of ten.
			if (depth > 7) return null;
			if (v is Array a)
			{
				var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (v is IList l && v.GetType().IsGenericType)
			{
				var nl = (IList)Activator.CreateInstance(v.GetType());
				foreach (var e in l) nl.Add(CopyValue(e, map, depth + 1));
				return nl;
			}
			var n = Host.NewInstance(v.GetType());
			for (Type t = v.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f)) f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
			return n;
		}
	}
}
