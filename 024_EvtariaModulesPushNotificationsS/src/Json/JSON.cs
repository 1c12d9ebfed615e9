using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Evtaria.Modules.PushNotifications.Json
{
	/// <summary>
	/// Serialization options of JSON.ToJSON.
	/// </summary>
	public class JSONParamters
	{
		public bool EnableAnonymousTypes { get; set; }

		public bool SerializeNullValues { get; set; } = true;
	}

	/// <summary>
	/// Writes push payloads as JSON, with the property names as declared.
	/// </summary>
	public class JSON
	{
		public static readonly JSON Instance = new JSON();

		private JSON()
		{
		}

		public string ToJSON(object obj, JSONParamters parameters)
		{
			var settings = new JsonSerializerSettings
			{
				NullValueHandling = parameters.SerializeNullValues ? NullValueHandling.Include : NullValueHandling.Ignore,
				ContractResolver = new DefaultContractResolver()
			};
			return JsonConvert.SerializeObject(obj, settings);
		}
	}
}
