/*
 * Wraps Newtonsoft.Json with one settings object that is shared by serialization and
 * deserialization. The default constructor chooses compact output, omits default values, and uses
 * UTC ISO dates and no type names.
 */
using Newtonsoft.Json;

namespace Evtaria.Common.Json
{
	/// <summary>
	/// Serialize and deserialize json objects
	/// </summary>
	public class JsonHelper
	{
		public JsonSerializerSettings Settings { get; set; }

		public JsonHelper()
			: this(new JsonSerializerSettings
				{
					Formatting = Formatting.None,
					DefaultValueHandling = DefaultValueHandling.Ignore,
					DateTimeZoneHandling = DateTimeZoneHandling.Utc,
					DateFormatHandling = DateFormatHandling.IsoDateFormat,
					TypeNameHandling = TypeNameHandling.None
				})
		{
		}

		public JsonHelper(JsonSerializerSettings settings)
		{
			this.Settings = settings;
		}

		public string Serialize(object obj)
		{
			return JsonConvert.SerializeObject(obj, this.Settings);
		}

		public T Deserialize<T>(string strJson)
		{
			// Any exception from parsing or conversion is caught. Invalid JSON therefore returns
			// default(T), such as 0 for int or null for a class, the same result as a "null"
			// document.
			try
			{
				return JsonConvert.DeserializeObject<T>(strJson, this.Settings);
			}
			catch
			{
				return default(T);
			}
		}

		public object Deserialize(string strJson)
		{
			try
			{
				return JsonConvert.DeserializeObject(strJson, this.Settings);
			}
			catch
			{
				return null;
			}
		}

	}

}
