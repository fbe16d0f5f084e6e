// Stand-in for the TinyJSON library: loads JSON text into JSONObject trees and writes values as JSON text.
// The parsing and the escaping are done by System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace TinyJSON
{
	public static class JSON
	{
		// Parses JSON text; JSON null (or no text) gives null.
		public static JSONObject Load(string json)
		{
			if (string.IsNullOrEmpty(json)) return null;
			using (JsonDocument doc = JsonDocument.Parse(json))
				return JSONObject.From(doc.RootElement);
		}

		public static List<object> MakeArray() { return new List<object>(); }

		public static Dictionary<string, object> MakeDictionary() { return new Dictionary<string, object>(); }

		public static JSONObject MakeProxyArray() { return new JSONObject(new List<JSONObject>()); }

		// Turns a plain value (number, string, bool, list, dictionary, array, JSONObject) into a JSONObject.
		public static JSONObject MakeVariant(object data) { return Load(ToJson(data)); }

		public static void MakeInto<T>(JSONObject data, out T item)
		{
			item = data == null ? default(T) : JsonSerializer.Deserialize<T>(data.ToJson());
		}

		// Compact JSON text of a value (non-ASCII text is written as it is); pretty indents it.
		public static string ToJson(object data, bool pretty = false)
		{
			var buffer = new MemoryStream();
			using (var writer = new Utf8JsonWriter(buffer, new JsonWriterOptions { Indented = pretty, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				Write(writer, data);
			return Encoding.UTF8.GetString(buffer.ToArray());
		}

		static void Write(Utf8JsonWriter w, object data)
		{
			switch (data)
			{
				case null: w.WriteNullValue(); break;
				case JSONObject j: j.Write(w); break;
				case string s: w.WriteStringValue(s); break;
				case bool b: w.WriteBooleanValue(b); break;
				case float f: w.WriteNumberValue(f); break;
				case double d: w.WriteNumberValue(d); break;
				case IConvertible n when n.GetTypeCode() >= TypeCode.SByte && n.GetTypeCode() <= TypeCode.Decimal:
					w.WriteNumberValue(n.ToDecimal(CultureInfo.InvariantCulture)); break;
				case IDictionary dict:
					w.WriteStartObject();
					foreach (DictionaryEntry e in dict)
					{
						w.WritePropertyName(e.Key.ToString());
						Write(w, e.Value);
					}
					w.WriteEndObject();
					break;
				case IEnumerable list:
					w.WriteStartArray();
					foreach (object o in list) Write(w, o);
					w.WriteEndArray();
					break;
				default: w.WriteStringValue(data.ToString()); break;
			}
		}
	}
}
