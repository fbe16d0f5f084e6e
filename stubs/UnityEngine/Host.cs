// Stand-in for the Unity engine's player loop: the small API that the host (stubs/Player) drives.
//
//   Host.SceneLoader = name => ...;  Application.LoadLevel(name) asks for a scene: at the end of the
//                                    frame every root not kept by DontDestroyOnLoad is destroyed and
//                                    SceneLoader(name) runs (it builds the scene, e.g. with
//                                    Host.Spawn). Unset: logged.
//   Host.LoadScene(name)             the same, at once (for the first scene).
//   Host.Spawn(name)                 a live placeholder root object named name carrying the game's
//                                    MonoBehaviour of that name when there is one (Awake/OnEnable run).
//   Host.Frame(dt)                   one frame: Time advances by dt (scaled by Time.timeScale), then
//                                    pending Start, FixedUpdate, trigger messages (Triggers.cs), Update,
//                                    animation events, Invoke timers, coroutines, LateUpdate, end-of-frame
//                                    coroutines, due Destroys, a scene load.
//   Host.Roots                       every live root GameObject, in creation order.
//   Host.Send(go, method, value)     calls a message on each MonoBehaviour of go (any access level).
//   Host.Finger                      where a finger touches the screen (Input.mousePosition).
//   Host.Press(down)                 the finger goes down (or up): during the next frame Input reports
//                                    the left mouse button's change.
//   Host.QuitRequested               set by Application.Quit.
//   Host.DataPath, PersistentDataPath: what Application reports (a folder under the system's
//                                    temporary folder unless set); ResourcesPath: a folder where
//                                    Resources.Load finds text files; PrefsFile: the file that keeps
//                                    PlayerPrefs (default: playerprefs.txt in PersistentDataPath).
//   Host.JavaStatic(class, method, args): answers AndroidJavaClass.CallStatic (the device's Java side);
//                                    unset or null: the default value.
//   Host.Reset()                     forgets every object, coroutine, timer, asset and the time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public static Action<string> SceneLoader;
		public static Func<string, string, object[], object> JavaStatic;
		public static bool QuitRequested;
		static readonly string Home = Path.Combine(Path.GetTempPath(), "unity-standin");
		public static string DataPath = Path.Combine(Home, "Data");
		public static string PersistentDataPath = Path.Combine(Home, "persistent");
		public static string ResourcesPath;
		public static string PrefsFile;
		public static Vector3 Finger { get { return Input.mousePosition; } set { Input.mousePosition = value; } }
		public static void Press(bool down) { if (down) Input.buttonDown = true; else Input.buttonUp = true; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Timer> invokes = new List<Timer>();
		internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		internal static string pendingLevel;
		internal static int building;
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		internal class Timer { public MonoBehaviour owner; public string method; public float at, repeat; }

		public static IEnumerable<GameObject> Roots
		{
			get
			{
				foreach (var go in objects.ToArray())
					if (!go.destroyed && go.transform.parent == null) yield return go;
			}
		}

		public static void Reset()
		{
			objects.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroys.Clear(); pendingStart.Clear();
			pendingLevel = null; building = 0; QuitRequested = false; Finger = Vector3.zero; Input.buttonDown = Input.buttonUp = false;
			Resources.assets.Clear();
			Triggers.Reset();
			PlayerPrefs.values = null;
			Time.Reset();
		}

		public static void LoadScene(string name)
		{
			foreach (var go in Roots) if (!go.dontDestroy) DestroyNow(go);
			if (SceneLoader != null) SceneLoader(name);
			else Debug.Log("LoadLevel " + name + ": no scene loader");
		}

		public static GameObject Spawn(string name)
		{
			var go = new GameObject(name) { placeholder = true };
			Type t = FindType(name, typeof(MonoBehaviour));
			if (t != null) go.AddPrefabScript(t);
			return go;
		}

		public static void Frame(float dt)
		{
			Time.Advance(dt);
			RunStarts();
			var live = new List<MonoBehaviour>();
			foreach (var go in objects.ToArray())
				if (!go.destroyed)
					foreach (var c in go.components) if (c is MonoBehaviour mb) live.Add(mb);
			foreach (var mb in live) if (mb.started && mb.enabledState && !mb.destroyed) Call(mb, "FixedUpdate");
			Triggers.Step();
			foreach (var mb in live) if (mb.started && mb.enabledState && !mb.destroyed) Call(mb, "Update");
			Animation.DeliverEvents();
			foreach (var t in invokes.ToArray())
			{
				if (t.at > Time.time || !invokes.Contains(t)) continue;
				if (t.repeat > 0f) t.at += t.repeat; else invokes.Remove(t);
				if (t.owner.destroyed) { invokes.Remove(t); continue; }
				var m = FindMethod(t.owner.GetType(), t.method, 0);
				if (m == null) Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
				else Invoke(t.owner, m, null);
			}
			StepCoroutines(false);
			foreach (var mb in live) if (mb.started && mb.enabledState && !mb.destroyed) Call(mb, "LateUpdate");
			StepCoroutines(true);
			Input.buttonDown = Input.buttonUp = false;
			foreach (var d in pendingDestroys.ToArray())
				if (d.Value <= Time.time) { pendingDestroys.Remove(d); DestroyNow(d.Key); }
			objects.RemoveAll(go => go.destroyed);
			coroutines.RemoveAll(c => c.finished);
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
		}

		static void RunStarts()
		{
			for (int round = 0; round < 100 && pendingStart.Count > 0; round++)
			{
				var list = pendingStart.ToArray();
				pendingStart.Clear();
				foreach (var mb in list)
				{
					if (mb.started || !mb.enabledState || mb.destroyed) continue;
					mb.started = true;
					if (Call(mb, "Start") is IEnumerator e) StartCoroutine(mb, e, null);
				}
			}
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (var c in coroutines.ToArray())
			{
				if (c.owner.destroyed) c.Stop();
				if (c.Ready(endOfFrame)) c.Step();
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			if (!mb.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(mb, routine, methodName);
			coroutines.Add(c);
			c.Step();
			return c;
		}

		internal static void Register(GameObject go) { objects.Add(go); }

		// Brings each MonoBehaviour of the subtree in line with its active/enabled state: Awake on
		// first activation, then OnEnable/OnDisable on each change; deactivation stops its coroutines.
		internal static void Sync(GameObject go)
		{
			foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb) SyncOne(mb);
			foreach (var child in go.transform.children.ToArray()) Sync(child.gameObject);
		}

		internal static void SyncOne(MonoBehaviour mb)
		{
			var go = mb.gameObject;
			if (go.isAsset || mb.destroyed) return;
			bool active = go.activeInHierarchy;
			if (active && !mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
				if (mb.destroyed) return;
			}
			bool want = go.activeInHierarchy && mb.enabled;
			if (want == mb.enabledState) return;
			mb.enabledState = want;
			if (want)
			{
				if (!mb.started) pendingStart.Add(mb);
				Call(mb, "OnEnable");
			}
			else
			{
				Call(mb, "OnDisable");
				if (!go.activeInHierarchy)
					foreach (var c in coroutines) if (c.owner == mb) c.Stop();
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed) return;
			if (obj is GameObject go)
			{
				if (go.dying) return;
				go.dying = true;
				var all = go.GetComponentsInChildren<Component>(true);
				foreach (var c in all)
					if (c is MonoBehaviour mb && mb.enabledState) { mb.enabledState = false; Call(mb, "OnDisable"); }
				foreach (var c in all)
					if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
				foreach (var c in all) { Forget(c); c.gameObject.destroyed = true; }
				go.transform.parentRaw?.children.Remove(go.transform);
				go.transform.parentRaw = null;
			}
			else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					if (mb.enabledState) { mb.enabledState = false; Call(mb, "OnDisable"); }
					if (mb.awoken) Call(mb, "OnDestroy");
				}
				c.gameObject.components.Remove(c);
				Forget(c);
			}
			else obj.destroyed = true;
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			foreach (var co in coroutines) if (co.owner == c) co.Stop();
			invokes.RemoveAll(t => t.owner == c);
		}

		// Calls a message on each MonoBehaviour of an active object; true when one had it.
		public static bool Send(GameObject go, string methodName, object value)
		{
			if (go.destroyed || !go.activeInHierarchy) return false;
			bool found = false;
			foreach (var c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				var m = (value != null ? FindMethod(mb.GetType(), methodName, 1) : null) ?? FindMethod(mb.GetType(), methodName, 0) ?? FindMethod(mb.GetType(), methodName, 1);
				if (m == null) continue;
				found = true;
				Invoke(mb, m, value);
			}
			return found;
		}

		internal static object Call(MonoBehaviour mb, string name)
		{
			var m = FindMethod(mb.GetType(), name, 0);
			return m == null ? null : Invoke(mb, m, null);
		}

		internal static object Invoke(MonoBehaviour mb, MethodInfo m, object value)
		{
			try { return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}

		// A method by name on the type or its bases, any access level, with argc parameters.
		internal static MethodInfo FindMethod(Type type, string name, int argc)
		{
			string key = type.FullName + ":" + name + ":" + argc;
			if (methods.TryGetValue(key, out var found)) return found;
			for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == argc && !m.ContainsGenericParameters) { found = m; break; }
			return methods[key] = found;
		}

		// A type by simple name that derives from baseType, the game's assembly first.
		internal static Type FindType(string name, Type baseType)
		{
			string key = baseType.Name + ":" + name;
			if (types.TryGetValue(key, out var found)) return found;
			try { Assembly.Load("Game"); } catch (IOException) { }
			var asms = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
			asms.Sort((a, b) => (b.GetName().Name == "Game").CompareTo(a.GetName().Name == "Game"));
			foreach (var asm in asms)
			{
				Type[] all;
				try { all = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types; }
				foreach (var t in all)
					if (t != null && t.Name == name && baseType.IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters) { found = t; break; }
				if (found != null) break;
			}
			return types[key] = found;
		}

		internal static object NewInstance(Type type)
		{
			try { return Activator.CreateInstance(type, true); }
			catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type); }
		}
	}
}
