// Stand-in for the Unity engine's PlayerPrefs: small settings kept in a file (Host.PrefsFile, by
// default playerprefs.txt in the persistent data folder), one "key<TAB>value" a line.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> values;

		static string File { get { return Host.PrefsFile ?? Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (System.IO.File.Exists(File))
					foreach (var line in System.IO.File.ReadAllLines(File))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
					}
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) ? v : defaultValue; }
		/// <summary>
		/// A number stored with SetString reads back as an int here. Unity keeps each key's type
		/// apart and gives the default instead.
		/// </summary>
		public static int GetInt(string key, int defaultValue = 0) { return int.TryParse(GetString(key, null), out var v) ? v : defaultValue; }
		/// <summary>
		/// Every change is written to the file at once. Unity writes only on Save or when the
		/// application quits.
		/// </summary>
		public static void SetString(string key, string value) { Values[key] = value; Save(); }
		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
		public static void DeleteKey(string key) { Values.Remove(key); Save(); }

		public static void Save()
		{
			var lines = new List<string>();
			foreach (var kv in Values) lines.Add(Escape(kv.Key) + "\t" + Escape(kv.Value));
			System.IO.File.WriteAllLines(File, lines);
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			var sb = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
	}
}
