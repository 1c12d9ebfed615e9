/*
 * Reads JSON that has status, context and properties members plus a context.resourceGroupName
 * path. It is a Specialized reader, so it is tried before the Default and Simple readers. Every
 * token becomes a parameter, with none removed. The title and text are built from context fields,
 * category is always null and severity is always Major.
 */
namespace Evtaria.Web.Services.EventParsing.Reader
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using global::Evtaria.Web.Services.EventParsing.Extensions;
    using global::Evtaria.Web.Services.EventParsing.Models;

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
        /// These four checks decide whether this reader is used at all; without them, the generic
        /// readers handle the object.
        /// </summary>
        public bool CanRead(Newtonsoft.Json.Linq.JObject jObject)
            => jObject != null
            && jObject.ExistsToken(PropertyNames.Status)
            && jObject.ExistsToken(PropertyNames.Context)
            && jObject.ExistsToken(PropertyNames.Properties)
            && jObject.ExistsToken($"{PropertyNames.Context}.{PropertyNames.ResourceGroupName}");

        protected override string ReadCategory(Newtonsoft.Json.Linq.JObject jObject, ref IList<JsonEventParameter> parameters) => null;

        protected override IList<JsonEventParameter> ReadParameters(Newtonsoft.Json.Linq.JObject jObject) => jObject?.ToEventParameters()?.ToList();

        protected override Severities ReadSeverity(Newtonsoft.Json.Linq.JObject jObject, ref IList<JsonEventParameter> parameters) => Severities.Major;

        protected override string ReadText(Newtonsoft.Json.Linq.JObject jObject, ref IList<JsonEventParameter> parameters)
        {
            // Both context values are optional; a missing one just leaves out its part of the
            // text.
            var desc = jObject?.GetToken($"{PropertyNames.Context}.{PropertyNames.Description}")?.ToValueString();
            var resourceName = jObject?.GetToken($"{PropertyNames.Context}.{PropertyNames.ResourceName}")?.ToValueString();

            // Example: description "CPU high" and resourceName "vm1" produce "CPU high", a blank
            // line, "Resource Name: vm1" and a blank line. If both are missing, the text is an
            // empty string.
            var stringBuilder = new StringBuilder();

            if (!string.IsNullOrWhiteSpace(desc))
            {
                stringBuilder.AppendLine(desc);
                stringBuilder.AppendLine();
            }

            if (!string.IsNullOrWhiteSpace(resourceName))
            {
                stringBuilder.AppendLine($"Resource Name: {resourceName}");
                stringBuilder.AppendLine();
            }

            return stringBuilder.ToString();
        }

        protected override string ReadTitle(Newtonsoft.Json.Linq.JObject jObject, ref IList<JsonEventParameter> parameters)
        {
            var name = jObject?.GetToken($"{PropertyNames.Context}.{PropertyNames.Name}")?.ToValueString();
            var resourceName = jObject?.GetToken($"{PropertyNames.Context}.{PropertyNames.ResourceName}")?.ToValueString();

            // A missing name starts the builder empty, so the title can be just " (vm1)" or an
            // empty string.
            var stringBuilder = new StringBuilder(name);

            if (!string.IsNullOrWhiteSpace(resourceName))
            {
                stringBuilder.Append($" ({resourceName})");
            }

            return stringBuilder.ToString();
        }
    }
}
