// Stands in for the SerializerFree JSON serializer: JSON through Newtonsoft.Json.
using Newtonsoft.Json;

namespace SerializerFree
{
	public static class Serializer
	{
		static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };

		public static string Serialize(object obj)
		{
			return JsonConvert.SerializeObject(obj, Settings);
		}

		public static T Deserialize<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json, Settings);
		}
	}
}
