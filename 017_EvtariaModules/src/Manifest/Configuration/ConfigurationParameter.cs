/*
 * Describes one configuration parameter read from JSON with Json.NET, whose JsonProperty
 * attributes map lowercase keys such as "flag", "type" and "values" to the properties.
 * DefaultValue turns the raw default token into text. ConfigurationParameterValue is a name and
 * value pair listed under "values".
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Evtaria.Modules.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evtaria.Modules.Manifest.Configuration
{
	[JsonObject]
	public class ConfigurationParameter
	{
		public string Name { get; set; }

		[JsonProperty(PropertyName = "flag")]
		public ConfigurationParameterFlags Flags { get; set; }
		
		/// <summary>
		/// Kept as a raw JToken so the default may be a scalar or an array; a number is read as its
		/// text by Value&lt;string&gt;().
		/// </summary>
		[JsonProperty(PropertyName = "defaultValue")]
		public JToken _DefaultValue { get; set; }
		
		/// <summary>
		/// Array defaults are flattened to one ';'-separated string, the same separator the
		/// STRINGLIST and FLAGS values use. A null _DefaultValue gives null.
		/// </summary>
		public string DefaultValue
		{
			get
			{
				var defaultValueFormatted = _DefaultValue as JArray;

				return defaultValueFormatted == null
					? _DefaultValue?.Value<string>()
					: string.Join(";", defaultValueFormatted.Values<string>());
			}
		}

		[JsonProperty(PropertyName = "description")]
		public string Description { get; set; }

		[JsonProperty(PropertyName = "name")]
		public string DisplayName { get; set; }

		[JsonProperty(PropertyName = "values")]
		public List<ConfigurationParameterValue> Values { get; set; }

		[JsonProperty(PropertyName = "type")]
		public ConfigurationParameterTypes Type { get; set; }

		public override string ToString()
		{
			return Name;
		}
	}

	[JsonObject]
	public class ConfigurationParameterValue
	{
		[JsonProperty(PropertyName = "name")]
		public string Name { get; set; }

		[JsonProperty(PropertyName = "value")]
		public string Value { get; set; }

		public override string ToString()
		{
			return Name + ": " + Value;
		}
	}
}
