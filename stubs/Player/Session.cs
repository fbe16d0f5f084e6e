// The host's part: plays the Unity player for the game's scripts. A Session loads scene "Start",
// runs frames at a fixed step paced by the clock (the game's network threads answer in real time)
// and does the typed actions: click, touch, press, release, drag, type, wait, print, quit. Program feeds it standard input;
// tests can drive the same path in-process.
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Player
{
	public class Session
	{
		public const float Step = 1f / 30f;
		// Frames that run after each action, so coroutines and network answers go on.
		public const float Settle = 0.5f;

		public bool Ended { get; private set; }
		bool ownServer;
		string persistent;

		static readonly int releaseVer = GameSet.runVer;

		// server: "host:port" of the game server's HTTP side; null starts the stand-in in-process on
		// 127.0.0.1. prefsFile: where PlayerPrefs are kept; null: in this run's own folder.
		// development: the game runs as its development build (GameSet.runVer 1).
		public void Start(string server, string prefsFile, bool development = false)
		{
			Host.Reset();
			GameSet.runVer = development ? 1 : releaseVer;
			persistent = Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N"));
			Host.PersistentDataPath = persistent;
			Host.PrefsFile = prefsFile;
			CopyTables(Path.Combine(persistent, "res"));
			// Resources.Load finds the game's text assets (the pet home's agent groups, Shared/Bin/home_pets) among the tables.
			Host.ResourcesPath = Path.Combine(persistent, "res");
			// The installed package (Application.dataPath, read as a zip): it carries no bundles to unpack,
			// the game fetches them with its resource update from the server.
			Host.DataPath = Path.Combine(persistent, "package.apk");
			using (System.IO.Compression.ZipFile.Open(Host.DataPath, System.IO.Compression.ZipArchiveMode.Create)) { }
			if (string.IsNullOrEmpty(server))
			{
				var ports = GameServer.Server.Start("127.0.0.1", 0, 0, null);
				server = "127.0.0.1:" + ports.http;
				ownServer = true;
			}
			PointAt(server);
			Host.SceneLoader = LoadScene;
			Host.JavaStatic = Java;
			Host.LoadScene("Start");
			Wait(Settle);
		}

		public void Stop()
		{
			if (ownServer) GameServer.Server.Stop();
			ownServer = false;
			Ended = true;
			try { Directory.Delete(persistent, true); } catch (IOException) { }
		}

		// The scenes: a placeholder root carrying the scene's root class.
		static void LoadScene(string name)
		{
			switch (name)
			{
				case "Start": Host.Spawn("Start"); break;
				case "Login": Host.Spawn("LoginRoot"); break;
				case "Game": Host.Spawn("GameRoot"); break;
				default: Debug.LogError("Player: no scene " + name); break;
			}
		}

		// The device's Java side that the game asks: DiskUtils.freeSpace is the free space (MB) of the
		// disk that holds the game's files. The activity (UnityPlayer.currentActivity) takes a photo
		// (TakePhoto: what for, folder, object, its method, file name, width, height): the camera
		// saves a one-pixel picture there and messages the object's method with the file's name.
		object Java(string cls, string method, object[] args)
		{
			if (cls == "com.seldavan.sdk.DiskUtils" && method == "freeSpace")
				return (int)Math.Min(int.MaxValue, new DriveInfo(persistent).AvailableFreeSpace / 1024 / 1024);
			if (cls == "com.unity3d.player.UnityPlayer" && method == "currentActivity")
				return new AndroidJavaClass("currentActivity");
			if (cls.EndsWith("currentActivity") && method == "TakePhoto")
			{
				File.WriteAllBytes(Path.Combine((string)args[1], (string)args[4]), Picture);
				GameObject.Find((string)args[2])?.SendMessage((string)args[3], args[4], SendMessageOptions.RequireReceiver);
			}
			return null;
		}

		static readonly byte[] Picture = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");

		// Every user-server address of the game (GameData.serverIpArr/serverPortArr, the index is
		// chosen by GameSet.indexInitNet or UI_SetServerAdress) is the setting's.
		static void PointAt(string server)
		{
			int colon = server.LastIndexOf(':');
			string host = colon < 0 ? server : server.Substring(0, colon);
			string port = colon < 0 ? "80" : server.Substring(colon + 1);
			for (int i = 0; i < GameData.serverIpArr.Length; i++)
			{
				GameData.serverIpArr[i] = host;
				GameData.serverPortArr[i] = port;
			}
		}

		// The data tables ship in the repo (002_Battle/Data); the game reads them from
		// persistentDataPath + "/res/Data/...".
		// The game's tables ship in <repo>/002_Battle/res; the game reads and writes under
		// <persistent>/res, so each run starts from a fresh copy (links, such as data -> Data, stay links).
		static void CopyTables(string res)
		{
			string repo = FindRepo(AppContext.BaseDirectory) ?? FindRepo(Directory.GetCurrentDirectory()) ?? FindRepo(Path.GetDirectoryName(SourceFile()));
			if (repo == null) { Debug.LogError("Player: Game.sln not found, no data tables"); return; }
			CopyFolder(new DirectoryInfo(Path.Combine(repo, "002_Battle", "res")), res);
		}

		static void CopyFolder(DirectoryInfo from, string to)
		{
			Directory.CreateDirectory(to);
			foreach (var f in from.GetFiles())
				f.CopyTo(Path.Combine(to, f.Name), true);
			foreach (var d in from.GetDirectories())
			{
				if (d.LinkTarget != null)
					Directory.CreateSymbolicLink(Path.Combine(to, d.Name), d.LinkTarget);
				else
					CopyFolder(d, Path.Combine(to, d.Name));
			}
		}

		static string SourceFile([CallerFilePath] string file = "") { return file; }

		static string FindRepo(string dir)
		{
			for (var d = new DirectoryInfo(dir); d != null; d = d.Parent)
				if (File.Exists(Path.Combine(d.FullName, "Game.sln"))) return d.FullName;
			return null;
		}

		// One typed line; returns the text to show (print) or null.
		public string Do(string line)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) return null;
			int sp = line.IndexOf(' ');
			string verb = sp < 0 ? line : line.Substring(0, sp);
			string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
			string shown = null;
			switch (verb)
			{
				case "click": Click(rest); break;
				case "touch": Touch(rest); break;
				case "press": Press(rest, true); break;
				case "release": Press(rest, false); break;
				case "drag": DragTo(rest); break;
				case "type":
					int p = rest.IndexOf(' ');
					Type(p < 0 ? rest : rest.Substring(0, p), p < 0 ? "" : rest.Substring(p + 1));
					break;
				case "wait":
					int until = rest.IndexOf(" until ");
					if (!float.TryParse(until < 0 ? rest : rest.Substring(0, until), NumberStyles.Float, CultureInfo.InvariantCulture, out float s))
						Debug.LogError("Player: wait <seconds> [until <text>]");
					else if (until < 0) Wait(s);
					else WaitUntil(s, rest.Substring(until + 7).Trim());
					return null;
				case "print": shown = Screen(); break;
				case "quit": Ended = true; return null;
				default: Debug.LogError("Player: unknown action " + verb + " (click, touch, press, release, drag, type, wait, print, quit)"); return null;
			}
			Wait(Settle);
			return shown;
		}

		// Sends NGUI's OnClick. The absent prefab carried Sdk.Click on its buttons: an object that
		// nothing would answer gets one first, so the click reaches TouchCenter and the screen.
		public void Click(string path)
		{
			GameObject go = Find(path);
			if (go == null) return;
			if (!go.activeInHierarchy) { Debug.LogError("Player: not active: " + path); return; }
			if (!ReceivesClick(go)) go.AddComponent<Sdk.Click>();
			Host.Send(go, "OnClick", null);
		}

		// A finger on a world object: it lands where the world camera (Globals.mainCamera, the battle's
		// in a battle) shows the centre of the object's collider (a placeholder with none gets a box for the
		// touch, as its prefab had one), and the touch falls through the UI to the game scene's root (NGUI's
		// fall-through receiver, carrying Games.Game): OnPress down, then up a frame later, the mouse
		// button (Input, which the battle reads) with it. The game casts its own ray from there
		// (Physics hits colliders by their bounds).
		// In the login scene the finger lands where its camera (LoginRoot.camera_LoginScene) shows the
		// object, and the press goes to the open role creation (UI_CreateRole), whose screen takes the
		// touches that no button takes.
		public void Touch(string path)
		{
			GameObject go = Find(path);
			if (go == null) return;
			if (touchBox != null) UnityEngine.Object.DestroyImmediate(touchBox);
			Collider[] colliders = go.GetComponentsInChildren<Collider>();
			// The box of a placeholder lasts until the next touch (the game casts its ray after the finger
			// is up): the placeholders of one scene's models (the pet home's buildings) stand at one point,
			// and a box left there would take the next touch.
			touchBox = colliders.Length == 0 ? go.GetComponent<BoxCollider>() : null;
			if (touchBox != null) colliders = new Collider[] { touchBox };
			bool inWorld = Games.Game.GetInstance() != null;
			Camera cam = inWorld ? Globals.mainCamera : LoginRoot.camera_LoginScene;
			GameObject world = inWorld ? Games.Game.GetInstance().gameObject : RoleCreation();
			if (colliders.Length == 0 || cam == null || world == null) { Debug.LogError("Player: nothing to touch at " + path); return; }
			Vector3 point = cam.WorldToScreenPoint(colliders[0].bounds.center);
			if (point.z <= 0f || point.x < 0f || point.y < 0f || point.x > UnityEngine.Screen.width || point.y > UnityEngine.Screen.height)
			{ Debug.LogError("Player: not on the screen: " + path); return; }
			Host.Finger = point;
			Host.Press(true);
			Host.Send(world, "OnPress", true);
			Wait(Step);
			Host.Press(false);
			Host.Send(world, "OnPress", false);
		}

		BoxCollider touchBox;

		// A finger held on a UI object (press) and lifted (release): it is where the UI shows the object
		// (its offset from the UI's camera, in the standard UI units scaled to the screen, from the
		// screen's middle), and NGUI's OnPress(true) or OnPress(false) reaches the object.
		public void Press(string path, bool down)
		{
			GameObject go = Find(path);
			if (go == null) return;
			if (!go.activeInHierarchy) { Debug.LogError("Player: not active: " + path); return; }
			Host.Finger = OnScreen(go);
			Host.Send(go, "OnPress", down);
		}

		// Where the UI shows an object: its offset from the UI's camera, in the standard UI units scaled
		// to the screen, from the screen's middle.
		static Vector3 OnScreen(GameObject go)
		{
			Transform ui = go.transform;
			while (ui.parent != null && ui.GetComponents<Camera>().Length == 0) ui = ui.parent;
			Vector3 offset = go.transform.position - ui.position;
			return new Vector3(UnityEngine.Screen.width * 0.5f + offset.x * Sdk.Tools._GameScreenWidthScale,
				UnityEngine.Screen.height * 0.5f + offset.y * Sdk.Tools._GameScreenHeightScale, 0f);
		}

		// A finger put on a UI object and dragged onto another ("drag <from-path> <to-path>"; the second
		// path starts at a root): NGUI's OnPress(true), OnDragStart and OnDrag reach the first object, the
		// finger moves from where the UI shows it to where it shows the other, and OnDragEnd and
		// OnPress(false) reach the first, OnDrop (with the first) the other. The absent prefab carried Drag
		// on what it lets drag: an object that nothing would answer gets one first, so the drag reaches
		// DragCenter and its listening screen.
		public void DragTo(string paths)
		{
			int split = -1;
			foreach (var root in Host.Roots)
			{
				int at = paths.IndexOf(" " + root.name.Trim() + "/", StringComparison.Ordinal);
				if (at > 0 && (split < 0 || at < split)) split = at;
			}
			if (split < 0) { Debug.LogError("Player: drag <from-path> <to-path>"); return; }
			GameObject from = Find(paths.Substring(0, split)), to = Find(paths.Substring(split + 1));
			if (from == null || to == null) return;
			if (!from.activeInHierarchy) { Debug.LogError("Player: not active: " + paths.Substring(0, split)); return; }
			if (!HasMethod(from, "OnDragStart") && !HasMethod(from, "OnDrag") && !HasMethod(from, "OnDragEnd")) from.AddComponent<Drag>();
			Vector3 start = OnScreen(from), end = OnScreen(to);
			Host.Finger = start;
			Host.Send(from, "OnPress", true);
			Host.Send(from, "OnDragStart", null);
			Wait(Step);
			Host.Finger = end;
			Host.Send(from, "OnDrag", new Vector2(end.x - start.x, end.y - start.y));
			Wait(Step);
			Host.Send(from, "OnDragEnd", null);
			Host.Send(from, "OnPress", false);
			Host.Send(to, "OnDrop", from);
		}

		static bool HasMethod(GameObject go, string name)
		{
			foreach (var mb in go.GetComponents<MonoBehaviour>())
				if (HasMethod(mb.GetType(), name)) return true;
			return false;
		}

		static GameObject RoleCreation()
		{
			foreach (var root in Host.Roots)
				foreach (var screen in root.GetComponentsInChildren<UI_CreateRole>())
					return screen.gameObject;
			return null;
		}

		public void Type(string path, string text)
		{
			GameObject go = Find(path);
			if (go == null) return;
			UIInput input = go.GetComponent<UIInput>();
			if (input == null) { Debug.LogError("Player: no input at " + path); return; }
			input.value = text;
			input.Submit(); // the phone keyboard's Done hands the text over
		}

		public void Wait(float seconds)
		{
			var clock = Stopwatch.StartNew();
			int frames = (int)Math.Ceiling(seconds / Step - 0.001);
			for (int i = 0; i < frames && !Ended; i++)
			{
				try { Host.Frame(Step); }
				catch (Exception e) { Debug.LogException(e); }
				if (Host.QuitRequested) { Console.Error.WriteLine("Player: the game quit"); Ended = true; }
				int ahead = (int)((i + 1) * Step * 1000) - (int)clock.ElapsedMilliseconds;
				if (ahead > 0) Thread.Sleep(ahead);
			}
		}

		// Lets the game run until print would show the text (another player's doing, an answer), at most
		// that long; a user looks at the screen again about four times a second.
		public void WaitUntil(float seconds, string text)
		{
			for (float waited = 0f; waited < seconds && !Ended; waited += 0.25f)
			{
				if (Screen().Contains(text)) return;
				Wait(0.25f);
			}
			if (!Ended && !Screen().Contains(text)) Debug.LogError("Player: not shown within " + seconds + " s: " + text);
		}

		// A path from the roots: "RootName/child/...". On a placeholder tree Find makes the path's last part
		// when it is missing inside an open screen (a button its absent prefab carried); any other part
		// that names nothing present (a closed screen, a role gone) finds nothing.
		// "Name[n]" is the n-th (from 1) of the siblings named Name, as print shows them.
		public GameObject Find(string path)
		{
			string[] parts = path.Trim('/').Split('/');
			foreach (var root in Host.Roots)
			{
				if (root.name.Trim() != parts[0]) continue;
				Transform t = root.transform;
				for (int i = 1; i < parts.Length && t != null; i++)
				{
					// A name may hold slashes (a model named after its asset path, P1/Role/hero): the
					// longest run of parts that names a child is that child.
					Transform named = null;
					for (int j = parts.Length; j > i + 1 && named == null; j--)
						if ((named = Nth(t, string.Join("/", parts, i, j - i))) != null) i = j - 1;
					t = named ?? Nth(t, parts[i]) ?? (i == parts.Length - 1 && InScreen(t) ? t.Find(parts[i]) : null);
				}
				if (t != null) return t.gameObject;
			}
			Debug.LogError("Player: nothing at " + path);
			return null;
		}

		static readonly System.Text.RegularExpressions.Regex NthName = new System.Text.RegularExpressions.Regex(@"^(.*)\[(\d+)\]$");

		// The child named part; for "Name[n]" with no child of that very name, the n-th child named Name.
		static Transform Nth(Transform parent, string part)
		{
			var m = NthName.Match(part);
			int n = m.Success ? int.Parse(m.Groups[2].Value) : 1;
			string name = m.Success ? m.Groups[1].Value : part;
			for (int i = 0; i < parent.childCount; i++)
				if (parent.GetChild(i).name == part) return parent.GetChild(i);
			for (int i = 0; i < parent.childCount && m.Success; i++)
				if (parent.GetChild(i).name == name && --n == 0) return parent.GetChild(i);
			return null;
		}

		// A child's name in a path: "Name", or "Name[n]" for the n-th (n > 1) of siblings of one name.
		static string PathName(Transform t)
		{
			int n = 1;
			Transform parent = t.parent;
			for (int i = 0; parent != null && i < parent.childCount && parent.GetChild(i) != t; i++)
				if (parent.GetChild(i).name == t.name) n++;
			return n == 1 ? t.name : t.name + "[" + n + "]";
		}

		// A UIButton with no onClick or a UIEventListener with no onClick came from a placeholder's
		// GetComponent and answers nothing, and a UIToggle with no onChange only flips itself: the
		// click reaches each component, and Sdk.Click beside them; any other script with OnClick
		// answers it.
		static bool ReceivesClick(GameObject go)
		{
			foreach (var mb in go.GetComponents<MonoBehaviour>())
			{
				if (mb is UIButton b && b.onClick.Count == 0) continue;
				if (mb is UIEventListener l && l.onClick == null) continue;
				if (mb is UIToggle toggle && toggle.onChange.Count == 0) continue;
				if (HasMethod(mb.GetType(), "OnClick")) return true;
			}
			return false;
		}

		static bool HasMethod(System.Type type, string name)
		{
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name) return true;
			return false;
		}

		// The active screens (the game's UI screens, touch listeners, UI_* behaviours and the names over
		// the roles), each with
		// its labels, inputs and toggles (path under the screen: text, [x] or [ ]) and the paths of what can be clicked or typed in.
		public string Screen()
		{
			var sb = new StringBuilder();
			var sections = new List<StringBuilder[]>();
			foreach (var root in Host.Roots) Walk(root.transform, root.name.Trim(), null, "", sections);
			foreach (var s in sections) sb.Append(s[0]).Append(s[1]).Append(s[2]);
			if (sections.Count == 0) sb.AppendLine("(no screen open)");
			return sb.ToString();
		}

		static void Walk(Transform t, string path, StringBuilder[] cur, string rel, List<StringBuilder[]> sections)
		{
			GameObject go = t.gameObject;
			if (!go.activeSelf) return;
			MonoBehaviour screen = ScreenOf(go);
			if (screen != null)
			{
				cur = new[] { new StringBuilder("== " + screen.GetType().Name + "  " + path + "\n"), new StringBuilder(), new StringBuilder() };
				sections.Add(cur);
				rel = "";
			}
			if (cur != null)
			{
				foreach (var label in go.GetComponents<UILabel>())
					if (label.enabled && !string.IsNullOrEmpty(label.text))
						cur[1].Append("  " + (rel.Length == 0 ? "." : rel) + ": " + label.text.Replace("\n", "\\n") + "\n");
				foreach (var toggle in go.GetComponents<UIToggle>())
					cur[1].Append("  " + (rel.Length == 0 ? "." : rel) + ": " + (toggle.value ? "[x]" : "[ ]") + "\n");
				foreach (var input in go.GetComponents<UIInput>())
					if (!string.IsNullOrEmpty(input.value))
						cur[1].Append("  " + (rel.Length == 0 ? "." : rel) + ": " + input.value.Replace("\n", "\\n") + "\n");
				if (Clickable(go)) cur[2].Append("  [" + (go.GetComponents<UIInput>().Length > 0 ? "type" : "click") + "] " + path + "\n");
			}
			for (int i = 0; i < t.childCount; i++)
			{
				Transform c = t.GetChild(i);
				string name = PathName(c);
				Walk(c, path + "/" + name, cur, rel.Length == 0 ? name : rel + "/" + name, sections);
			}
		}

		static MonoBehaviour ScreenOf(GameObject go)
		{
			foreach (var mb in go.GetComponents<MonoBehaviour>())
				if (mb is UI || mb is Sdk.TouchListener || mb is MGRNames || mb is Battle.Battle || mb is RaceRoot || mb.GetType().Name.StartsWith("UI_")) return mb;
			return null;
		}

		static bool InScreen(Transform t)
		{
			for (; t != null; t = t.parent) if (ScreenOf(t.gameObject) != null) return true;
			return false;
		}

		static bool Clickable(GameObject go)
		{
			return go.GetComponents<Sdk.Click>().Length + go.GetComponents<UIButton>().Length + go.GetComponents<UIEventListener>().Length
				+ go.GetComponents<UIImageButton>().Length + go.GetComponents<UIToggle>().Length + go.GetComponents<UIInput>().Length
				+ go.GetComponents<Collider>().Length + go.GetComponents<USEventListener>().Length > 0;
		}
	}
}
