// Stand-in for TinyJSON's JSONObject: one JSON value (object, array, number, string or bool).
// A missing key or index reads as null, as the callers' null checks expect.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace TinyJSON
{
	public class JSONObject
	{
		readonly Dictionary<string, JSONObject> fields;
		readonly List<JSONObject> items;
		readonly JsonValueKind kind;
		readonly string text; // a number's digits, a string's characters

		internal JSONObject(List<JSONObject> items) { this.items = items; kind = JsonValueKind.Array; }
		JSONObject(Dictionary<string, JSONObject> fields) { this.fields = fields; kind = JsonValueKind.Object; }
		JSONObject(JsonValueKind kind, string text) { this.kind = kind; this.text = text; }

		internal static JSONObject From(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var fields = new Dictionary<string, JSONObject>();
					foreach (JsonProperty p in e.EnumerateObject()) fields[p.Name] = From(p.Value);
					return new JSONObject(fields);
				case JsonValueKind.Array:
					var items = new List<JSONObject>();
					foreach (JsonElement i in e.EnumerateArray()) items.Add(From(i));
					return new JSONObject(items);
				case JsonValueKind.String: return new JSONObject(e.ValueKind, e.GetString());
				case JsonValueKind.Number: return new JSONObject(e.ValueKind, e.GetRawText());
				case JsonValueKind.True:
				case JsonValueKind.False: return new JSONObject(e.ValueKind, null);
				default: return null;
			}
		}

		public JSONObject this[int index]
		{
			get { return items != null && index >= 0 && index < items.Count ? items[index] : null; }
			set { items[index] = value; }
		}

		public JSONObject this[string key]
		{
			get { JSONObject v; return fields != null && key != null && fields.TryGetValue(key, out v) ? v : null; }
		}

		// Items of an array, members of an object, 0 for a single value.
		public int Count { get { return items != null ? items.Count : fields != null ? fields.Count : 0; } }

		public void Add(JSONObject item) { items.Add(item); }

		// Java-style lookups: a missing key gives 0 / null.
		public int optInt(string key) { JSONObject v = this[key]; return v == null ? 0 : (int)v; }
		public string optString(string key) { return (string)this[key]; }
		public JSONObject optJsonData(string key) { return this[key]; }
		public int[] optIntArr(string key) { JSONObject v = this[key]; return v == null ? null : v.ToIntArr(); }

		public int[] ToIntArr() { return ToIntList().ToArray(); }

		public List<int> ToIntList()
		{
			var list = new List<int>();
			foreach (JSONObject i in items) list.Add(i);
			return list;
		}

		public string ToJson() { return JSON.ToJson(this); }

		// A string gives its characters, anything else its JSON text.
		public override string ToString() { return kind == JsonValueKind.String ? text : ToJson(); }

		internal void Write(Utf8JsonWriter w)
		{
			switch (kind)
			{
				case JsonValueKind.Object:
					w.WriteStartObject();
					foreach (var p in fields) { w.WritePropertyName(p.Key); if (p.Value == null) w.WriteNullValue(); else p.Value.Write(w); }
					w.WriteEndObject();
					break;
				case JsonValueKind.Array:
					w.WriteStartArray();
					foreach (var i in items) { if (i == null) w.WriteNullValue(); else i.Write(w); }
					w.WriteEndArray();
					break;
				case JsonValueKind.String: w.WriteStringValue(text); break;
				case JsonValueKind.Number: w.WriteRawValue(text); break;
				default: w.WriteBooleanValue(kind == JsonValueKind.True); break;
			}
		}

		double Number()
		{
			if (kind == JsonValueKind.True) return 1;
			if (kind == JsonValueKind.False) return 0;
			return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		long Whole()
		{
			long l;
			return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out l) ? l : (long)Number();
		}

		public static implicit operator int(JSONObject j) { return (int)j.Whole(); }
		public static implicit operator long(JSONObject j) { return j.Whole(); }
		public static implicit operator byte(JSONObject j) { return (byte)j.Whole(); }
		public static implicit operator short(JSONObject j) { return (short)j.Whole(); }
		public static implicit operator string(JSONObject j) { return j == null ? null : j.ToString(); }
		public static explicit operator float(JSONObject j) { return (float)j.Number(); }
		public static explicit operator double(JSONObject j) { return j.Number(); }
		public static explicit operator bool(JSONObject j)
		{
			return j.kind == JsonValueKind.String ? bool.Parse(j.text) : j.Number() != 0;
		}
	}
}
