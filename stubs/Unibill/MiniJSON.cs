// Stand-in for Unibill's MiniJSON: objects decode to Dictionary<string, object>, arrays to List<object>, strings to
// string, true/false to bool, numbers to long or double; the parsing and writing are System.Text.Json's.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace Unibill.Impl
{
	public static class MiniJSON
	{
		public static object jsonDecode(string json)
		{
			if(json == null)
				return null;
			try {
				using(JsonDocument doc = JsonDocument.Parse(json))
					return Convert(doc.RootElement);
			}
			catch(JsonException) {
				return null;
			}
		}

		static object Convert(JsonElement e)
		{
			switch(e.ValueKind) {
			case JsonValueKind.Object:
				Dictionary<string, object> dict = new Dictionary<string, object>();
				foreach(JsonProperty p in e.EnumerateObject())
					dict[p.Name] = Convert(p.Value);
				return dict;
			case JsonValueKind.Array:
				List<object> list = new List<object>();
				foreach(JsonElement item in e.EnumerateArray())
					list.Add(Convert(item));
				return list;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				long l;
				if(e.TryGetInt64(out l))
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

		public static string jsonEncode(object json)
		{
			return JsonSerializer.Serialize(Plain(json));
		}

		static object Plain(object value)
		{
			IDictionary dict = value as IDictionary;
			if(dict != null) {
				Dictionary<string, object> d = new Dictionary<string, object>();
				foreach(DictionaryEntry entry in dict)
					d[System.Convert.ToString(entry.Key, CultureInfo.InvariantCulture)] = Plain(entry.Value);
				return d;
			}
			if(value is string || value == null)
				return value;
			IEnumerable list = value as IEnumerable;
			if(list != null) {
				List<object> l = new List<object>();
				foreach(object item in list)
					l.Add(Plain(item));
				return l;
			}
			if(value is System.Enum)
				return System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
			return value;
		}
	}
}
