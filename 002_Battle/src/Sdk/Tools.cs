using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Sdk
{
	/// <summary>
	/// The game's common helpers: objects and UI widgets, resources, files, times (partial: the
	/// text and array helpers are in Tools.Str.cs).
	/// "Unity time" is milliseconds of local DateTime ticks (DateTime.Ticks / 10000), as
	/// GameData keeps the server time; "Java time" is milliseconds since 1970-01-01 UTC.
	/// </summary>
	public static partial class Tools
	{
		#region 对象与界面

		/// <summary>The child by name (or path "a/b") under obj.</summary>
		public static GameObject findObjInChild(GameObject obj, string name)
		{
			Transform t = obj.transform.Find(name);
			return t == null ? null : t.gameObject;
		}

		/// <summary>The first object of that name among all descendants of obj, nearer levels first.</summary>
		public static GameObject findObjInChildAll(GameObject obj, string name)
		{
			GameObject found = findObjInChild(obj, name);
			for (int i = 0; found == null && i < obj.transform.childCount; i++)
				found = findObjInChildAll(obj.transform.GetChild(i).gameObject, name);
			return found;
		}

		/// <summary>The first descendant of obj whose name contains part.</summary>
		public static GameObject findObjInChildrenNameContains(GameObject obj, string part)
		{
			for (int i = 0; i < obj.transform.childCount; i++)
			{
				GameObject child = obj.transform.GetChild(i).gameObject;
				GameObject found = child.name.Contains(part) ? child : findObjInChildrenNameContains(child, part);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>The path of t from its root, "root/child/t".</summary>
		public static string getFullpathScene(Transform t)
		{
			return t.parent == null ? t.name : getFullpathScene(t.parent) + "/" + t.name;
		}

		public static List<Transform> getChildList(Transform t)
		{
			List<Transform> list = new List<Transform>();
			for (int i = 0; i < t.childCount; i++)
				list.Add(t.GetChild(i));
			return list;
		}

		/// <summary>Destroys every child of t.</summary>
		public static void DestroyChild(Transform t)
		{
			foreach (Transform child in getChildList(t))
				UnityEngine.Object.Destroy(child.gameObject);
		}

		/// <summary>Takes every child off t at once and destroys it.</summary>
		public static void clearChildList(Transform t)
		{
			foreach (Transform child in getChildList(t))
			{
				child.parent = null;
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}

		public static void setLayerRecursively(this GameObject obj, int layer)
		{
			obj.layer = layer;
			for (int i = 0; i < obj.transform.childCount; i++)
				setLayerRecursively(obj.transform.GetChild(i).gameObject, layer);
		}

		/// <summary>Puts child under parent with the given local position, euler rotation and scale.</summary>
		public static void Attach(Transform child, Transform parent, float px = 0, float py = 0, float pz = 0,
			float rx = 0, float ry = 0, float rz = 0, float sx = 1, float sy = 1, float sz = 1)
		{
			child.parent = parent;
			child.localPosition = new Vector3(px, py, pz);
			child.localRotation = Quaternion.Euler(rx, ry, rz);
			child.localScale = new Vector3(sx, sy, sz);
		}

		public static void setLabelText(GameObject obj, string text, bool pixelPerfect = true)
		{
			UILabel label = obj.GetComponent<UILabel>();
			label.text = text;
			if (pixelPerfect)
				label.MakePixelPerfect();
		}

		public static void setLabelText(UILabel label, string text, bool pixelPerfect = true)
		{
			setLabelText(label.gameObject, text, pixelPerfect);
		}

		/// <summary>The text at the given font size (the calendar marks today larger).</summary>
		public static void setLabelText(GameObject obj, string text, int fontSize)
		{
			setLabelText(obj, text);
			obj.GetComponent<UILabel>().fontSize = fontSize;
		}

		public static void setLabelText(GameObject obj, string text, Color color)
		{
			setLabelText(obj, text);
			obj.GetComponent<UILabel>().color = color;
		}

		/// <summary>The text of the button's label.</summary>
		public static void setButtonText(GameObject btn, string text)
		{
			btn.GetComponentInChildren<UILabel>().text = text;
		}

		public static void setSpriteContent(GameObject obj, string spriteName, bool pixelPerfect = true)
		{
			UISprite sprite = obj.GetComponent<UISprite>();
			sprite.spriteName = spriteName;
			if (pixelPerfect)
				sprite.MakePixelPerfect();
		}

		public static void setTextureContent(GameObject obj, string path)
		{
			SetUITexture(obj.GetComponent<UITexture>(), path);
		}

		public static void setTextureContent(UITexture tex, string path)
		{
			SetUITexture(tex, path);
		}

		public static void SetUITexture(UITexture tex, string path, bool pixelPerfect = false)
		{
			tex.mainTexture = Load(path, typeof(Texture)) as Texture;
			if (pixelPerfect)
				tex.MakePixelPerfect();
		}

		/// <summary>The printed width and height of the label's text.</summary>
		public static Vector2 GetUILabelWH(UILabel label)
		{
			return label.printedSize;
		}

		/// <summary>Screen width over the standard UI width (Const.STANDARD_GAME_SCREEN_WIDTH).</summary>
		public static float _GameScreenWidthScale
		{
			get { return (float)Screen.width / Const.STANDARD_GAME_SCREEN_WIDTH; }
		}

		public static float _GameScreenHeightScale
		{
			get { return (float)Screen.height / Const.STANDARD_GAME_SCREEN_HEIGHT; }
		}

		/// <summary>
		/// The position in standard UI units of a world point seen by cam; fromCenter puts the
		/// origin at the middle of the screen (as the UI roots have it) instead of the corner.
		/// </summary>
		public static Vector3 getUIPosByWorldPos(Camera cam, Vector3 worldPos, bool fromCenter)
		{
			Vector3 p = cam.WorldToScreenPoint(worldPos);
			p = new Vector3(p.x / _GameScreenWidthScale, p.y / _GameScreenHeightScale, 0);
			if (fromCenter)
				p -= new Vector3(Const.STANDARD_GAME_SCREEN_WIDTH / 2, Const.STANDARD_GAME_SCREEN_HEIGHT / 2, 0);
			return p;
		}
		#endregion

		#region 数学

		public static Vector3 GetVector3(float x, float y, float z)
		{
			return new Vector3(x, y, z);
		}

		public static Color GetColor(float r, float g, float b, float a)
		{
			return new Color(r, g, b, a);
		}

		/// <summary>v on the ground plane (y dropped).</summary>
		public static Vector3 xz(Vector3 v)
		{
			return new Vector3(v.x, 0, v.z);
		}

		/// <summary>The part of v perpendicular to normal.</summary>
		public static Vector3 getPerpendicular(Vector3 v, Vector3 normal)
		{
			Vector3 n = normal.normalized;
			return v - n * Vector3.Dot(v, n);
		}

		public static Vector3 lerp(Vector3 from, Vector3 to, float t)
		{
			return Vector3.Lerp(from, to, t);
		}

		public static float clamp(float v, float min, float max)
		{
			return v < min ? min : v > max ? max : v;
		}

		/// <summary>A random whole number from min to max, both included.</summary>
		public static int GetRandomValue(int min, int max)
		{
			return UnityEngine.Random.Range(min, max + 1);
		}
		#endregion

		#region 资源与实例

		public static UnityEngine.Object Load(string path)
		{
			return Load(path, null);
		}

		/// <summary>
		/// The asset at path. Once the bundles are in (MGRBundles.inited) it comes out of its bundle,
		/// which is let go after the load, so each load is a new copy (BattleRoleLib then adds its
		/// clip events to every model it loads); before that from Resources, one copy kept.
		/// </summary>
		public static UnityEngine.Object Load(string path, Type type)
		{
			if (!MGRBundles.inited)
				return type == null ? Resources.Load(path) : Resources.Load(path, type);
			AssetBundle bundle = MGRBundles.AddBundle(path);
			UnityEngine.Object asset = type == null ? bundle.Load(path) : bundle.Load(path, type);
			bundle.Unload(false);
			return asset;
		}

		/// <summary>A copy of prefab under parent at the given local position and scale.</summary>
		public static GameObject Instantiate(GameObject prefab, Transform parent, Vector3 localPos, Vector3 localScale)
		{
			GameObject obj = (GameObject)UnityEngine.Object.Instantiate(prefab);
			obj.transform.parent = parent;
			obj.transform.localPosition = localPos;
			obj.transform.localScale = localScale;
			return obj;
		}

		/// <summary>
		/// An instance of the prefab at path under parent, or null if it doesn't load. pos is local
		/// when isLocalPos, else world; isResetScale sets the local scale to one (else the
		/// prefab's stays).
		/// </summary>
		public static GameObject makeInstance(string path, Transform parent, Vector3 pos, bool isLocalPos, bool isResetScale)
		{
			GameObject prefab = Load(path, typeof(GameObject)) as GameObject;
			if (prefab == null)
			{
				Print.printError("Tools.makeInstance 加载失败 path=" + path);
				return null;
			}
			GameObject obj = (GameObject)UnityEngine.Object.Instantiate(prefab);
			Vector3 scale = isResetScale ? Vector3.one : obj.transform.localScale;
			obj.transform.parent = parent;
			if (isLocalPos)
				obj.transform.localPosition = pos;
			else
				obj.transform.position = pos;
			obj.transform.localScale = scale;
			return obj;
		}

		public static GameObject makeInstance(string path, Transform parent = null)
		{
			return makeInstance(path, parent, Vector3.zero, true, false);
		}

		public static GameObject makeInstance(string path, Transform parent, Vector3 localPos)
		{
			return makeInstance(path, parent, localPos, true, false);
		}

		public static GameObject makeInstance(string path, Transform parent, Vector3 localPos, Quaternion localRot, Vector3 localScale)
		{
			GameObject obj = makeInstance(path, parent, localPos, true, false);
			if (obj != null)
			{
				obj.transform.localRotation = localRot;
				obj.transform.localScale = localScale;
			}
			return obj;
		}
		#endregion

		#region 文件

		private static string resFolder = "/res/";

		/// <summary>The writable resource folder is Application.persistentDataPath + folder ("/res/" until set).</summary>
		public static void SetResPath(string folder)
		{
			resFolder = folder;
		}

		/// <summary>The resource folder, ending with "/": downloaded files and the data tables live here.</summary>
		public static string GetResPath()
		{
			return Application.persistentDataPath + resFolder;
		}

		public static DirectoryInfo GetResPathDirectoryInfo()
		{
			return new DirectoryInfo(GetResPath());
		}

		/// <summary>The cache folder beside the resource folder.</summary>
		public static string GetCachePath()
		{
			return GetResPathDirectoryInfo().Parent.FullName + "/cache";
		}

		/// <summary>
		/// A text file under the resource folder, path as the callers write it ("/Data/role.txt" and
		/// "Data/role.txt" are the same file); null if it is not there.
		/// </summary>
		public static string readTextFile(string path)
		{
			string full = GetResPath() + path.TrimStart('/');
			if (!File.Exists(full))
			{
				Print.printError("Tools.readTextFile 文件不存在 " + full);
				return null;
			}
			return File.ReadAllText(full);
		}

		public static byte[] readFileToBytes(string path)
		{
			return File.Exists(path) ? File.ReadAllBytes(path) : null;
		}

		public static void writeFileFromBytes(byte[] data, string path)
		{
			EnsureFolders(path);
			File.WriteAllBytes(path, data);
		}

		public static void writeFileFromString(string str, string path)
		{
			EnsureFolders(path);
			File.WriteAllText(path, str);
		}

		public static bool findFile(string path)
		{
			return File.Exists(path);
		}

		public static void deleteFile(string path)
		{
			if (File.Exists(path))
				File.Delete(path);
		}

		/// <summary>Makes the folders of path: all of a path ending with "/", else all but the file name.</summary>
		public static void EnsureFolders(string path)
		{
			string dir = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(dir))
				Directory.CreateDirectory(dir);
		}
		#endregion

		#region 时间

		public static long GetTime_Local()
		{
			return DateTime.Now.Ticks / 10000;
		}

		public static long JavaTimeToUnityTime(long javaTime)
		{
			return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(javaTime).ToLocalTime().Ticks / 10000;
		}

		public static string JaveTimeToFormat(long javaTime, string format)
		{
			return new DateTime(JavaTimeToUnityTime(javaTime) * 10000).ToString(format);
		}

		/// <summary>The Unity time of hour:minute:second on the day of date.</summary>
		public static long GetTime_TodaySomeTime(DateTime date, int hour, int minute, int second)
		{
			return new DateTime(date.Year, date.Month, date.Day, hour, minute, second).Ticks / 10000;
		}

		/// <summary>The Unity time of 0:00 on the next dayOfWeek (0 Sunday … 6 Saturday) after date's day.</summary>
		public static long GetTime_DayOfNextWeekZeroPoint(DateTime date, int dayOfWeek)
		{
			int days = (dayOfWeek - (int)date.DayOfWeek + 7) % 7;
			return date.Date.AddDays(days == 0 ? 7 : days).Ticks / 10000;
		}

		/// <summary>The number of calendar rows (weeks from Sunday) that date's month spans.</summary>
		public static int GetWeekCountByDays(DateTime date)
		{
			int first = (int)new DateTime(date.Year, date.Month, 1).DayOfWeek;
			return (first + DateTime.DaysInMonth(date.Year, date.Month) + 6) / 7;
		}

		/// <summary>Seconds from 0:00 of a time of day "HH:mm" or "HH:mm:ss".</summary>
		public static long getTimeFromString(string str)
		{
			int[] hms = splitStrToIntArr(str, ":", false);
			long seconds = 0;
			for (int i = 0; hms != null && i < 3; i++)
				seconds = seconds * 60 + (i < hms.Length ? hms[i] : 0);
			return seconds;
		}

		/// <summary>How long ago, for a span of milliseconds: "5秒前", "3分钟前", "2小时前", "1天前".</summary>
		public static string getTimeStr2(long ms)
		{
			long s = ms / 1000;
			if (s < 60)
				return s + "秒前";
			if (s < 3600)
				return s / 60 + "分钟前";
			if (s < 86400)
				return s / 3600 + "小时前";
			return s / 86400 + "天前";
		}

		/// <summary>A span of milliseconds as "1天2小时3分4秒" (no days part under a day).</summary>
		public static string getTimeStr3(long ms)
		{
			long s = Math.Max(ms, 0) / 1000;
			return (s >= 86400 ? s / 86400 + "天" : string.Empty) + s % 86400 / 3600 + "小时" + s % 3600 / 60 + "分" + s % 60 + "秒";
		}

		/// <summary>A span of milliseconds as "HH:mm:ss" (hours may pass 24).</summary>
		public static string getTimeStr4(long ms)
		{
			long s = Math.Max(ms, 0) / 1000;
			return (s / 3600).ToString("00") + ":" + (s % 3600 / 60).ToString("00") + ":" + (s % 60).ToString("00");
		}

		/// <summary>A message time: "HH:mm" today, "MM-dd HH:mm" this year, else "yyyy-MM-dd".</summary>
		public static string GetTimeStrFormat(DateTime time, DateTime now)
		{
			if (time.Date == now.Date)
				return time.ToString("HH:mm");
			return time.ToString(time.Year == now.Year ? "MM-dd HH:mm" : "yyyy-MM-dd");
		}
		#endregion
	}
}
