// Stands in for MiniJSON (Json.Deserialize / Json.Serialize), handed on to System.Text.Json.
// Objects are Dictionary<string, object>, arrays List<object>, whole numbers long, other numbers double.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		// Reads the first value and lets what follows it be (such as a cipher's NUL padding); bad or
		// empty text gives null.
		public static object Deserialize(string json)
		{
			if (string.IsNullOrEmpty(json))
				return null;
			try
			{
				Utf8JsonReader reader = new Utf8JsonReader(System.Text.Encoding.UTF8.GetBytes(json), new JsonReaderOptions { AllowMultipleValues = true });
				using (JsonDocument doc = JsonDocument.ParseValue(ref reader))
					return ToObject(doc.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object ToObject(JsonElement e)
		{
			switch (e.ValueKind)
			{
			case JsonValueKind.Object:
				Dictionary<string, object> dict = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject())
					dict[p.Name] = ToObject(p.Value);
				return dict;
			case JsonValueKind.Array:
				List<object> list = new List<object>();
				foreach (JsonElement i in e.EnumerateArray())
					list.Add(ToObject(i));
				return list;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				long l;
				if (e.TryGetInt64(out l))
					return l;
				return e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}

		public static string Serialize(object obj)
		{
			using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
			{
				using (Utf8JsonWriter w = new Utf8JsonWriter(ms))
					Write(w, obj);
				return System.Text.Encoding.UTF8.GetString(ms.ToArray());
			}
		}

		static void Write(Utf8JsonWriter w, object obj)
		{
			switch (obj)
			{
			case null:
				w.WriteNullValue();
				break;
			case string s:
				w.WriteStringValue(s);
				break;
			case bool b:
				w.WriteBooleanValue(b);
				break;
			case IDictionary d:
				w.WriteStartObject();
				foreach (DictionaryEntry kv in d)
				{
					w.WritePropertyName(kv.Key.ToString());
					Write(w, kv.Value);
				}
				w.WriteEndObject();
				break;
			case IEnumerable list:
				w.WriteStartArray();
				foreach (object i in list)
					Write(w, i);
				w.WriteEndArray();
				break;
			case float f:
				w.WriteNumberValue(f);
				break;
			case double db:
				w.WriteNumberValue(db);
				break;
			// Enums become numbers here; MiniJSON writes an enum's name as a string.
			case System.Enum en:
				w.WriteNumberValue(System.Convert.ToInt64(en));
				break;
			case System.IConvertible n when n.GetTypeCode() >= System.TypeCode.SByte && n.GetTypeCode() <= System.TypeCode.Int64:
				w.WriteNumberValue(n.ToInt64(CultureInfo.InvariantCulture));
				break;
			// Decimal and ulong values end here as strings; MiniJSON writes them as numbers.
			default:
				w.WriteStringValue(obj.ToString());
				break;
			}
		}
	}
}
