// Stand-in for the JsonFx.Json library: hands on to Newtonsoft.Json, keeping JsonFx's value shapes
// (ints, typed arrays such as Dictionary<string,object>[] and string[]) that the game casts to.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JsonFx.Json
{
	public static class JsonReader
	{
		public static T Deserialize<T>(string json)
		{
			if (typeof(T) == typeof(object) || typeof(T) == typeof(Dictionary<string, object>))
			{
				return (T)ToJsonFx(JsonConvert.DeserializeObject<JToken>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }));
			}
			return JsonConvert.DeserializeObject<T>(json);
		}

		static object ToJsonFx(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					Dictionary<string, object> dic = new Dictionary<string, object>();
					foreach (JProperty p in ((JObject)token).Properties())
					{
						dic[p.Name] = ToJsonFx(p.Value);
					}
					return dic;
				case JTokenType.Array:
					object[] items = token.Select(ToJsonFx).ToArray();
					Type type = items.Length > 0 && items[0] != null ? items[0].GetType() : null;
					if (type == null || items.Any(i => i == null || i.GetType() != type))
					{
						return items;
					}
					Array typed = Array.CreateInstance(type, items.Length);
					Array.Copy(items, typed, items.Length);
					return typed;
				case JTokenType.Integer:
					long l = token.Value<long>();
					if (l >= int.MinValue && l <= int.MaxValue) return (int)l;
					return l;
				case JTokenType.Float:
					return token.Value<double>();
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				default:
					return ((JValue)token).Value;
			}
		}
	}

	public static class JsonWriter
	{
		public static string Serialize(object value)
		{
			return JsonConvert.SerializeObject(value);
		}
	}
}
