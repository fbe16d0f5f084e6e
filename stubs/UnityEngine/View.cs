// Stand-in for the prefabs of the game's screens that the game's code walks or relies on: a prefab is
// not shipped, its view is: one plain text file a prefab, Views/<prefab name>.txt among the game's
// data (002_Battle/res, which the player copies to <persistentDataPath>/res). Resources.Load (and an
// asset bundle's load) builds the prefab from its view when there is one. One object a line:
//
//   <path> [Component ...] [inactive] [Component.field=value ...]
//
// path: "." is the prefab's root, else the path under it ("a/b/c"; parts not named before are made
// on the way); objects come in the order of their lines, as GetChild and foreach see them. A name
// holding spaces is written in double quotes. Component: a type by its simple name, added to the
// object (the root always carries the script that a placeholder would). inactive: the object starts
// inactive. whole: the object carries just the components named (GetComponent of another gives
// null, as on the prefab that lacks it). field=value: a field that the prefab wired, set on that component of the object:
//   a GameObject or component field: the path of the object ("." the root), the component of the
//   field's type on it; an array or list of them: paths separated by commas;
//   an NGUI event list (List<EventDelegate>) or a delegate: "path:Component.Method" (commas for
//   more), calling Method on that component; a Method with one parameter gets the GameObject the
//   event belongs to (as the toolkit's SendMessage-style wiring hands on its sender);
//   a number, text, flag or enum: its value.
// A line starting with # is a comment. The built tree is a placeholder tree as before: what Find
// asks for and the view does not hold is made blank. Instantiate copies the tree; the event lists
// and delegates (which the copy leaves empty) are wired again on the copy (Copied).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class View
	{
		// An event list or delegate field of a component and what it calls.
		class Wire { public FieldInfo field; public MonoBehaviour target; public MethodInfo method; }

		static readonly ConditionalWeakTable<Component, List<Wire>> wires = new ConditionalWeakTable<Component, List<Wire>>();

		static string Folder { get { return Path.Combine(Host.PersistentDataPath, "res", "Views"); } }

		// The prefab named name built from its view, or null when it has none.
		internal static GameObject Build(string name, Type script)
		{
			string file = Path.Combine(Folder, name + ".txt");
			if (!File.Exists(file)) return null;
			var root = new GameObject(name, true);
			if (script != null) root.AddComponent(script);
			var settings = new List<KeyValuePair<GameObject, string>>();
			var wholes = new List<GameObject>();
			int number = 0;
			foreach (string line in File.ReadAllLines(file))
			{
				number++;
				List<string> tokens = Split(line);
				if (tokens.Count == 0 || tokens[0].StartsWith("#")) continue;
				GameObject go = tokens[0] == "." ? root : Make(root.transform, tokens[0]);
				for (int i = 1; i < tokens.Count; i++)
				{
					string token = tokens[i];
					if (token.Contains("=")) settings.Add(new KeyValuePair<GameObject, string>(go, token));
					else if (token == "inactive") go.activeSelfRaw = false;
					else if (token == "whole") wholes.Add(go);
					else
					{
						Type type = Host.FindType(token, typeof(Component));
						if (type == null) Debug.LogError("View " + name + ":" + number + ": no component " + token);
						else if (go.FindComponent(type) == null) go.AddComponent(type);
					}
				}
			}
			foreach (var s in settings) Set(root, s.Key, s.Value, name);
			MarkPlaceholder(root);
			foreach (var go in wholes) go.placeholder = false;
			return root;
		}

		// After Instantiate: the copies of wired components get their event lists and delegates again,
		// calling the copies of their targets.
		internal static void Copied(Dictionary<Object, Object> map)
		{
			foreach (var pair in map)
			{
				if (!(pair.Key is Component src) || !wires.TryGetValue(src, out var list)) continue;
				// The copy keeps its wires too, so that a copy of it (a row copied from a screen's
				// copied template) is wired again.
				var copied = wires.GetOrCreateValue((Component)pair.Value);
				foreach (var w in list)
				{
					var target = map.TryGetValue(w.target, out var t) ? (MonoBehaviour)t : w.target;
					copied.Add(new Wire { field = w.field, target = target, method = w.method });
					AddWire((Component)pair.Value, w.field, target, w.method);
				}
			}
		}

		static GameObject Make(Transform root, string path)
		{
			Transform t = root;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (var c in t.children) if (c.gameObject.name == part) { next = c; break; }
				if (next == null)
				{
					var go = new GameObject(part, true);
					next = go.transform;
					next.parentRaw = t;
					t.children.Add(next);
				}
				t = next;
			}
			return t.gameObject;
		}

		// Once built, the tree answers Find and GetComponent as a placeholder does, and the game's
		// scripts get their unwired references as on a placeholder.
		static void MarkPlaceholder(GameObject go)
		{
			go.placeholder = true;
			foreach (var child in go.transform.children) MarkPlaceholder(child.gameObject);
			foreach (var c in go.components.ToArray()) if (c is MonoBehaviour) Object.FillReferences(c);
		}

		static void Set(GameObject root, GameObject go, string token, string name)
		{
			int eq = token.IndexOf('='), dot = token.IndexOf('.');
			string value = token.Substring(eq + 1);
			Type type = dot < 0 || dot > eq ? null : Host.FindType(token.Substring(0, dot), typeof(Component));
			Component c = type == null ? null : go.FindComponent(type) ?? go.AddComponent(type);
			FieldInfo f = c == null ? null : Field(type, token.Substring(dot + 1, eq - dot - 1));
			if (f == null) { Debug.LogError("View " + name + ": no field " + token); return; }
			Type ft = f.FieldType;
			if (EventList(ft) != null || typeof(Delegate).IsAssignableFrom(ft))
			{
				foreach (string call in value.Split(','))
				{
					int colon = call.LastIndexOf(':'), mdot = call.LastIndexOf('.');
					Type tt = colon < 0 || mdot < colon ? null : Host.FindType(call.Substring(colon + 1, mdot - colon - 1), typeof(MonoBehaviour));
					var target = tt == null ? null : (MonoBehaviour)Find(root, call.Substring(0, colon)).GetComponent(tt);
					string method = call.Substring(mdot + 1);
					MethodInfo m = target == null ? null : Host.FindMethod(tt, method, 0) ?? Host.FindMethod(tt, method, 1);
					if (m == null) { Debug.LogError("View " + name + ": no method " + call); continue; }
					var wire = new Wire { field = f, target = target, method = m };
					if (!wires.TryGetValue(c, out var list)) wires.Add(c, list = new List<Wire>());
					list.Add(wire);
					AddWire(c, f, target, m);
				}
			}
			else f.SetValue(c, Value(root, ft, value));
		}

		static void AddWire(Component owner, FieldInfo f, MonoBehaviour target, MethodInfo m)
		{
			Type entry = EventList(f.FieldType);
			if (entry != null)
			{
				var call = new Call { target = target, method = m, sender = owner.gameObject };
				Delegate callback = Delegate.CreateDelegate(entry.GetNestedType("Callback"), call, typeof(Call).GetMethod("Run"));
				((IList)f.GetValue(owner)).Add(Activator.CreateInstance(entry, callback));
			}
			else
				f.SetValue(owner, Delegate.Combine((Delegate)f.GetValue(owner), Delegate.CreateDelegate(f.FieldType, target, m)));
		}

		// The toolkit's event list (a List of its EventDelegate) gives its entry type, else null.
		static Type EventList(Type type)
		{
			if (!type.IsGenericType || type.GetGenericTypeDefinition() != typeof(List<>)) return null;
			Type entry = type.GetGenericArguments()[0];
			return entry.Name == "EventDelegate" ? entry : null;
		}

		public class Call
		{
			public MonoBehaviour target;
			public MethodInfo method;
			public GameObject sender;
			public void Run() { Host.Invoke(target, method, sender); }
		}

		static object Value(GameObject root, Type type, string value)
		{
			if (type == typeof(GameObject)) return Find(root, value);
			if (typeof(Component).IsAssignableFrom(type)) return Find(root, value).GetComponent(type);
			if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				string[] parts = value.Split(',');
				IList list = type.IsArray ? Array.CreateInstance(element, parts.Length) : (IList)Activator.CreateInstance(type);
				for (int i = 0; i < parts.Length; i++)
					if (type.IsArray) list[i] = Value(root, element, parts[i]); else list.Add(Value(root, element, parts[i]));
				return list;
			}
			if (type.IsEnum) return Enum.Parse(type, value);
			return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
		}

		static GameObject Find(GameObject root, string path)
		{
			return path == "." ? root : Make(root.transform, path);
		}

		static FieldInfo Field(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (f != null) return f;
			}
			return null;
		}

		// Whitespace separates the parts of a line; double quotes keep a name's spaces.
		static List<string> Split(string line)
		{
			var tokens = new List<string>();
			var current = new System.Text.StringBuilder();
			bool quoted = false, any = false;
			foreach (char ch in line)
			{
				if (ch == '"') { quoted = !quoted; any = true; continue; }
				if (!quoted && char.IsWhiteSpace(ch))
				{
					if (any) tokens.Add(current.ToString());
					current.Clear();
					any = false;
					continue;
				}
				current.Append(ch);
				any = true;
			}
			if (any) tokens.Add(current.ToString());
			return tokens;
		}
	}
}
