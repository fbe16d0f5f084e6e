// Stand-in for the Unity engine's GameObject: a node of the scene tree carrying components, with
// its active state, layer and messages. A placeholder object (a prefab or scene that isn't
// shipped, see Resources) answers GetComponent<T>() of a missing T by adding T.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset, placeholder, dontDestroy, dying, activeSelfRaw = true;

		public Transform transform { get; }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, Host.building > 0) { }

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			if (!asset) Host.Register(this);
		}

		public bool activeSelf { get { return activeSelfRaw; } }
		public bool activeInHierarchy
		{
			get { return activeSelfRaw && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		public bool active { get { return activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (activeSelfRaw == value) return;
			activeSelfRaw = value;
			Host.Sync(this);
		}

		public T AddComponent<T>() { return (T)(object)AddComponent(typeof(T)); }
		public Component AddComponent(string className)
		{
			Type t = Host.FindType(className, typeof(Component));
			return t == null ? null : AddComponent(t);
		}
		public Component AddComponent(Type componentType)
		{
			bool prefabs = prefabScript;
			prefabScript = false;
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var need in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (need != null && FindComponent(need) == null) { prefabScript = prefabs; AddComponent(need); }
			var c = (Component)Host.NewInstance(componentType);
			c.gameObject = this;
			components.Add(c);
			// The prefab's own scripts (an asset's, a scene root's, one that a placeholder's GetComponent
			// finds) had their references filled; one that the game adds to a live object at run time has none.
			if (placeholder && c is MonoBehaviour && (isAsset || prefabs)) FillReferences(c);
			if (c is MonoBehaviour mb) Host.SyncOne(mb);
			return c;
		}

		[ThreadStatic] static bool prefabScript;

		// A component that the placeholder's absent prefab or scene carried.
		internal Component AddPrefabScript(Type type)
		{
			prefabScript = true;
			return AddComponent(type);
		}

		internal Component FindComponent(Type type)
		{
			foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		internal Component GetComponent(Type type)
		{
			var c = FindComponent(type);
			if (c == null && placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) c = AddPrefabScript(type);
			return c;
		}
		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (var c in components) if (c is T t && !c.destroyed) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			var found = GetComponentsInChildren<T>(false);
			// When nothing matching T is found anywhere in the tree, a placeholder adds T to
			// itself, not to a child, so this returns a component where Unity returns null.
			if (found.Length == 0 && placeholder && typeof(Component).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract)
				return (T)(object)AddPrefabScript(typeof(T));
			return found.Length > 0 ? found[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (var c in go.components) if (c is T t && !c.destroyed) list.Add(t);
			foreach (var child in go.transform.children) Collect(child.gameObject, includeInactive, list);
		}

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Host.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			bool path = name.Contains("/");
			string rootName = path ? name.TrimStart('/').Split('/')[0] : name;
			foreach (var go in Host.objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (!path && go.name == name) return go;
				if (path && go.transform.parent == null && go.name == rootName)
				{
					string rest = name.TrimStart('/').Substring(rootName.Length).TrimStart('/');
					var t = rest.Length == 0 ? go.transform : go.transform.FindPath(rest, false);
					if (t != null) return t.gameObject;
				}
			}
			return null;
		}

		// The engine's old shortcuts to a component of this object.
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
	}
}
