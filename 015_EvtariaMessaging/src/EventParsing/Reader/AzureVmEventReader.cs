/*
 * Reads Azure VM alert payloads, recognised by their status, context, properties and
 * context.resourceGroupName tokens, as a Specialized reader that the parser tries before the
 * Default group. It turns the whole object into parameters, always reports Major severity and no
 * category, and builds title and text from the context block.
 */
using Evtaria.Messaging.EventParsing.Extensions;
using Evtaria.Messaging.EventParsing.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Evtaria.Messaging.EventParsing.Reader
{
	public class AzureVmEventReader : BaseEventReader, ITypeReader<JsonEvent>
	{
		private class PropertyNames
		{
			public const string Context = "context";
			public const string Description = "description";
			public const string Name = "name";
			public const string Properties = "properties";
			public const string ResourceGroupName = "resourceGroupName";
			public const string ResourceName = "resourceName";
			public const string Status = "status";
		}

		public TypeReaderTypes Type => TypeReaderTypes.Specialized;

		/// <summary>
		/// All four tokens must exist, and a payload lacking any of them is left to the other
		/// readers.
		/// </summary>
		public bool CanRead(JObject jObject)
		{
			return jObject != null && jObject.ExistsToken(PropertyNames.Status)
					&& jObject.ExistsToken(PropertyNames.Context)
					&& jObject.ExistsToken(PropertyNames.Properties)
					&& jObject.ExistsToken($"{PropertyNames.Context}.{PropertyNames.ResourceGroupName}");
		}

		protected override string ReadCategory(JObject jObject, ref IList<JsonEventParameter> parameters)
		{
			return null;
		}

		protected override IList<JsonEventParameter> ReadParameters(JObject jObject)
		{
			return jObject?.ToEventParameters()?.ToList();
		}

		protected override Severities ReadSeverity(JObject jObject, ref IList<JsonEventParameter> parameters)
		{
			return Severities.Major;
		}

		protected override string ReadText(JObject jObject, ref IList<JsonEventParameter> parameters)
		{
			// The text is the description followed by a "Resource Name:" line, each followed by a
			// blank line; missing parts are omitted, and if both are missing the result is an
			// empty string.
			var bodyText = jObject?.GetToken($"{PropertyNames.Context}.{PropertyNames.Description}")?.ToValueString();
			var resourceName = jObject?.GetToken($"{PropertyNames.Context}.{PropertyNames.ResourceName}")?.ToValueString();


			StringBuilder sb = new StringBuilder();
			if (!string.IsNullOrWhiteSpace(bodyText))
			{
				sb.AppendLine($"{bodyText}");
				sb.AppendLine();
			}
			if (!string.IsNullOrWhiteSpace(resourceName))
			{
				sb.AppendLine($"Resource Name: {resourceName}");
				sb.AppendLine();
			}

			return sb.ToString();
		}

		protected override string ReadTitle(JObject jObject, ref IList<JsonEventParameter> parameters)
		{
			var name = jObject?.GetToken($"{PropertyNames.Context}.{PropertyNames.Name}")?.ToValueString();
			var resourceName = jObject?.GetToken($"{PropertyNames.Context}.{PropertyNames.ResourceName}")?.ToValueString();


			// A null name starts an empty builder, so name "CPU high" with resource "vm1" gives
			// "CPU high (vm1)", and a missing name gives " (vm1)".
			StringBuilder sb = new StringBuilder(name);
			if (!string.IsNullOrWhiteSpace(resourceName))
			{
				sb.Append($" ({resourceName})");
			}

			return sb.ToString();
		}

	}
}
