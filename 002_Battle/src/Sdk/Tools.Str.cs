using System;
using System.Collections.Generic;
using System.Globalization;
using TinyJSON;

namespace Sdk
{
	/// <summary>
	/// Text and array helpers: number parsing, splitting, the "key=value" settings and the
	/// text tables (a line "name:" opens a section, rows follow one a line with tab-separated
	/// columns, a line with the end marker closes it).
	/// </summary>
	public static partial class Tools
	{
		#region 字符串转数值（不是数字时为0）

		public static int str2int(string str)
		{
			int v;
			return int.TryParse(str == null ? null : str.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
		}

		public static long str2Long(string str)
		{
			long v;
			return long.TryParse(str == null ? null : str.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
		}

		public static short str2short(string str)
		{
			return (short)str2int(str);
		}

		public static byte str2byte(string str)
		{
			return (byte)str2int(str);
		}

		public static float str2float(string str)
		{
			float v;
			return float.TryParse(str == null ? null : str.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0;
		}

		public static bool str2boolean(string str)
		{
			return str != null && (str.Trim() == "1" || str.Trim().ToLower() == "true");
		}

		/// <summary>Null, empty or the text "null" (as the server sends for no data).</summary>
		public static bool isNull(string str)
		{
			return string.IsNullOrEmpty(str) || str == "null";
		}

		/// <summary>Every character is a digit 0-9 (an empty text is not).</summary>
		public static bool checkAllNumber(string str)
		{
			if (string.IsNullOrEmpty(str))
				return false;
			foreach (char c in str)
			{
				if (c < '0' || c > '9')
					return false;
			}
			return true;
		}

		/// <summary>A whole number, optionally signed.</summary>
		public static bool IsNum(string str)
		{
			long v;
			return long.TryParse(str, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out v);
		}

		/// <summary>Pads value on the left with prefix up to len characters ("0", 4: 7 → "0007").</summary>
		public static string addPrefix(int value, string prefix = "0", int len = 4)
		{
			string str = value.ToString();
			while (str.Length < len)
				str = prefix + str;
			return str;
		}

		/// <summary>Money as shown: 12345 → "1万", 123456789 → "1亿"; below 10000 as is.</summary>
		public static string GetTransitionNum(long num)
		{
			if (num >= 100000000)
				return num / 100000000 + "亿";
			if (num >= 10000)
				return num / 10000 + "万";
			return num.ToString();
		}

		public static string intArr2Str(int[] arr)
		{
			return ext<int>.Arr2Str(arr, ',');
		}
		#endregion

		#region 拆分字符串（空串或null得null；removeEmpty去掉空的部分）

		public static string[] splitStr(string str, string sep = ",", bool removeEmpty = false)
		{
			if (string.IsNullOrEmpty(str))
				return null;
			return str.Split(new string[] { sep }, removeEmpty ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None);
		}

		/// <summary>Splits by any of seps into list, dropping empty parts; gives the number of parts.</summary>
		public static int split_string(string str, List<string> list, char[] seps)
		{
			if (string.IsNullOrEmpty(str))
				return 0;
			string[] arr = str.Split(seps, StringSplitOptions.RemoveEmptyEntries);
			list.AddRange(arr);
			return arr.Length;
		}

		private static T[] splitTo<T>(string str, string sep, bool removeEmpty, Func<string, T> conv)
		{
			string[] arr = splitStr(str, sep, removeEmpty);
			return arr == null ? null : Array.ConvertAll(arr, s => conv(s));
		}

		private static T[][] splitTo2<T>(string str, string sep1, string sep2, bool removeEmpty, Func<string, T> conv)
		{
			string[] arr = splitStr(str, sep1, removeEmpty);
			return arr == null ? null : Array.ConvertAll(arr, s => splitTo(s, sep2, removeEmpty, conv));
		}

		public static int[] splitStrToIntArr(string str, string sep = ",", bool removeEmpty = false)
		{
			return splitTo(str, sep, removeEmpty, str2int);
		}

		public static float[] splitStrToFloatArr(string str, string sep = ",", bool removeEmpty = false)
		{
			return splitTo(str, sep, removeEmpty, str2float);
		}

		public static byte[] splitStrToByteArr(string str, string sep = ",", bool removeEmpty = false)
		{
			return splitTo(str, sep, removeEmpty, str2byte);
		}

		public static short[] splitStrToShortArr(string str, string sep = ",", bool removeEmpty = false)
		{
			return splitTo(str, sep, removeEmpty, str2short);
		}

		public static short[] str2ShortArr(string str, bool removeEmpty)
		{
			return splitStrToShortArr(str, ",", removeEmpty);
		}

		public static short[] str2ShortArr(string str, string sep, bool removeEmpty)
		{
			return splitStrToShortArr(str, sep, removeEmpty);
		}

		public static byte[] str2ByteArr(string str, bool removeEmpty)
		{
			return splitStrToByteArr(str, ",", removeEmpty);
		}

		public static float[] str2floatArr(string str, bool removeEmpty)
		{
			return splitStrToFloatArr(str, ",", removeEmpty);
		}

		/// <summary>Two levels: sep1 splits the groups, sep2 the values in a group ("1,2|3,4").</summary>
		public static int[][] splitStrToIntArr2(string str, string sep1 = "|", string sep2 = ",", bool removeEmpty = false)
		{
			return splitTo2(str, sep1, sep2, removeEmpty, str2int);
		}

		public static float[][] splitStrToFloatArr2(string str, string sep1 = "|", string sep2 = ",", bool removeEmpty = false)
		{
			return splitTo2(str, sep1, sep2, removeEmpty, str2float);
		}

		public static short[][] splitStrToShortArr2(string str, string sep1 = "|", string sep2 = ",", bool removeEmpty = false)
		{
			return splitTo2(str, sep1, sep2, removeEmpty, str2short);
		}

		public static string[][] splitStrToStrArr2(string str, string sep1 = "|", string sep2 = ",", bool removeEmpty = false)
		{
			return splitTo2(str, sep1, sep2, removeEmpty, s => s);
		}
		#endregion

		#region 文本表与设置

		/// <summary>The text between the first start and the next end after it; null if either is missing.</summary>
		public static string getSubString(string str, string start, string end)
		{
			if (str == null)
				return null;
			int from = str.IndexOf(start, StringComparison.Ordinal);
			if (from < 0)
				return null;
			from += start.Length;
			int to = str.IndexOf(end, from, StringComparison.Ordinal);
			return to < 0 ? null : str.Substring(from, to - from);
		}

		/// <summary>
		/// The non-blank lines between the line that reads start and the next line that reads end
		/// (line breaks "\n" or "\r\n"; lineSep null means a line break). Never null.
		/// </summary>
		public static string[] getStrLineArrEx(string content, string start, string end, string lineSep = null)
		{
			List<string> rows = new List<string>();
			if (content == null)
				return rows.ToArray();
			string[] lines = content.Replace("\r", string.Empty).Split(lineSep == null ? "\n" : lineSep.Replace("\r", string.Empty));
			int i = Array.FindIndex(lines, l => l.Trim() == start);
			for (i = i < 0 ? lines.Length : i + 1; i < lines.Length && lines[i].Trim() != end; i++)
			{
				if (lines[i].Trim().Length > 0)
					rows.Add(lines[i]);
			}
			return rows.ToArray();
		}

		/// <summary>The rows of getStrLineArrEx, each split into columns by colSep (a tab by default).</summary>
		public static string[][] getStrLineArrEx2(string content, string start, string end, string lineSep = null, string colSep = "\t")
		{
			return Array.ConvertAll(getStrLineArrEx(content, start, end, lineSep), l => l.Split(new string[] { colSep }, StringSplitOptions.None));
		}

		public static int[][] getIntLineArrEx2(string content, string start, string end, string lineSep, string colSep)
		{
			return Array.ConvertAll(getStrLineArrEx2(content, start, end, lineSep, colSep), r => Array.ConvertAll(r, str2int));
		}

		/// <summary>The value of a line "key=value"; null if there is no such line.</summary>
		public static string getStrProperty(string content, string key)
		{
			if (content == null)
				return null;
			foreach (string line in content.Split('\n'))
			{
				string l = line.Trim();
				if (l.StartsWith(key + "=", StringComparison.Ordinal))
					return l.Substring(key.Length + 1).Trim();
			}
			return null;
		}

		public static int getIntProperty(string content, string key)
		{
			return str2int(getStrProperty(content, key));
		}

		public static short getShortProperty(string content, string key)
		{
			return str2short(getStrProperty(content, key));
		}

		public static byte getByteProperty(string content, string key)
		{
			return str2byte(getStrProperty(content, key));
		}

		public static float getFloatProperty(string content, string key)
		{
			return str2float(getStrProperty(content, key));
		}

		public static bool getBooleanProperty(string content, string key)
		{
			return str2boolean(getStrProperty(content, key));
		}

		public static string[] getStrArrProperty(string content, string key)
		{
			return splitStr(getStrProperty(content, key), ",", false);
		}

		public static short[] getShortArrProperty(string content, string key)
		{
			return splitStrToShortArr(getStrProperty(content, key), ",", false);
		}

		public static int[] getIntArrProperty(string content, string key)
		{
			return splitStrToIntArr(getStrProperty(content, key), ",", false);
		}
		#endregion

		#region 数组（加入时数组为null则新建；移除到空时为null）
		// (addToObjArr, addToStrArr2, removeOneFromStrArr2, getIndexByInt and setLayerRecursively may also be called as extensions: arr.addToObjArr(v))

		public static int[] addToIntArr(int[] arr, int v) { return ext<int>.AddOrMake(arr, v); }
		public static long[] addToLongArr(long[] arr, long v) { return ext<long>.AddOrMake(arr, v); }
		public static float[] addToFloatArr(float[] arr, float v) { return ext<float>.AddOrMake(arr, v); }
		public static byte[] addToByteArr(byte[] arr, int v) { return ext<byte>.AddOrMake(arr, (byte)v); }
		public static string[] addToStrArr(string[] arr, string v) { return ext<string>.AddOrMake(arr, v); }
		public static UnityEngine.GameObject[] addToObjArr(this UnityEngine.GameObject[] arr, UnityEngine.GameObject v) { return ext<UnityEngine.GameObject>.AddOrMake(arr, v); }

		/// <summary>addPosition 1 appends the row, any other value puts it first.</summary>
		public static int[][] addToIntArr2(int[][] arr, int[] v, byte addPosition = 1) { return ext<int>.AddOrMake(arr, v, addPosition); }
		public static float[][] addToFloatArr2(float[][] arr, float[] v, byte addPosition = 1) { return ext<float>.AddOrMake(arr, v, addPosition); }
		public static byte[][] addToByteArr2(byte[][] arr, byte[] v, byte addPosition = 1) { return ext<byte>.AddOrMake(arr, v, addPosition); }
		public static string[][] addToStrArr2(this string[][] arr, string[] v, byte addPosition = 1) { return ext<string>.AddOrMake(arr, v, addPosition); }
		public static object[][] addToObjectArr2(object[][] arr, object[] v, byte addPosition = 1) { return ext<object>.AddOrMake(arr, v, addPosition); }

		public static int[] removeOneFromIntArr(int[] arr, int index) { return ext<int>.RemoveFromArrByIndex(arr, index); }
		public static string[][] removeOneFromStrArr2(this string[][] arr, int index) { return ext<string>.RemoveFromArrByIndex(arr, index); }

		/// <summary>Removes every element equal to num.</summary>
		public static int[] removeNumberFromIntArr(int[] arr, int num)
		{
			if (arr == null)
				return null;
			int[] left = Array.FindAll(arr, v => v != num);
			return left.Length == 0 ? null : left;
		}

		/// <summary>Index of the first element equal to v, -1 if none (or arr is null).</summary>
		public static int getIndexByInt(this int[] arr, int v) { return ext<int>.IndexByValue(arr, v); }
		public static int getIndexByByte(byte[] arr, int v) { return arr == null ? -1 : Array.IndexOf(arr, (byte)v); }
		/// <summary>Index of the first row whose element subIndex equals v, -1 if none.</summary>
		public static int getIndexByInt2(int[][] arr, int subIndex, int v) { return ext<int>.IndexByValue(arr, subIndex, v); }
		public static bool intArrContain(int[] arr, int v) { return getIndexByInt(arr, v) >= 0; }
		public static bool intArrContain(byte[] arr, int v) { return getIndexByByte(arr, v) >= 0; }

		/// <summary>Sorts in place by getSortValue: order 0 ascending, 1 descending; equal values keep their order.</summary>
		public static void sort(Sortable[] arr, int order)
		{
			for (int i = 1; arr != null && i < arr.Length; i++)
			{
				Sortable s = arr[i];
				int j = i - 1;
				for (; j >= 0 && (order == 0 ? arr[j].getSortValue() > s.getSortValue() : arr[j].getSortValue() < s.getSortValue()); j--)
					arr[j + 1] = arr[j];
				arr[j + 1] = s;
			}
		}

		public static int[] GetIntArrFromJsonArr(JSONObject json, int index)
		{
			JSONObject arr = json == null ? null : json[index];
			return arr == null ? null : arr.ToIntArr();
		}

		public static int[][] GetIntArr2FromJsonArr(JSONObject json)
		{
			if (json == null)
				return null;
			int[][] arr = new int[json.Count][];
			for (int i = 0; i < arr.Length; i++)
				arr[i] = json[i].ToIntArr();
			return arr;
		}
		#endregion
	}
}
