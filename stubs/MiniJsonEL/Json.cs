// Stands in for the MiniJsonEL JSON library, handing on to System.Text.Json. Deserialize gives Dictionary<string,object>,
// List<object>, long (whole numbers), double, string, bool or null, and null for text that is not JSON; Serialize
// writes dictionaries, lists, numbers, strings, bools and null, and anything else (enums too) as its ToString() text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace MiniJsonEL
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
				{
					return Read(doc.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		private static object Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject())
					{
						dict[p.Name] = Read(p.Value);
					}
					return dict;
				case JsonValueKind.Array:
					var list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray())
					{
						list.Add(Read(item));
					}
					return list;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long whole;
					if (e.GetRawText().IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && e.TryGetInt64(out whole))
					{
						return whole;
					}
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
			using (var stream = new MemoryStream())
			{
				using (var writer = new Utf8JsonWriter(stream))
				{
					Write(writer, obj);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		private static void Write(Utf8JsonWriter w, object value)
		{
			switch (value)
			{
				case null: w.WriteNullValue(); break;
				case string s: w.WriteStringValue(s); break;
				case bool b: w.WriteBooleanValue(b); break;
				case double d: w.WriteNumberValue(d); break;
				case float f: w.WriteNumberValue(f); break;
				case decimal m: w.WriteNumberValue(m); break;
				case ulong u: w.WriteNumberValue(u); break;
				case Enum _: w.WriteStringValue(value.ToString()); break;
				case sbyte _: case byte _: case short _: case ushort _: case int _: case uint _: case long _:
					w.WriteNumberValue(Convert.ToInt64(value)); break;
				case IDictionary dict:
					w.WriteStartObject();
					foreach (DictionaryEntry entry in dict)
					{
						w.WritePropertyName(entry.Key.ToString());
						Write(w, entry.Value);
					}
					w.WriteEndObject();
					break;
				case IEnumerable items:
					w.WriteStartArray();
					foreach (object item in items)
					{
						Write(w, item);
					}
					w.WriteEndArray();
					break;
				default: w.WriteStringValue(value.ToString()); break;
			}
		}
	}
}
