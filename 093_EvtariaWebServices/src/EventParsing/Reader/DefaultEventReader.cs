/*
 * General reader that accepts any non-null object and takes the title, text and category from
 * String parameters whose names match known tag lists. The title and text parameters are removed
 * from the event's parameters, but the category parameter is kept. Severity is always Major.
 */
namespace Evtaria.Web.Services.EventParsing.Reader
{
    using System.Collections.Generic;
    using System.Linq;
    using global::Evtaria.Web.Services.EventParsing.Extensions;
    using global::Evtaria.Web.Services.EventParsing.Models;

    public class DefaultEventReader : BaseEventReader, ITypeReader<JsonEvent>
    {
        public TypeReaderTypes Type => TypeReaderTypes.Default;

        public bool CanRead(Newtonsoft.Json.Linq.JObject jObject) => jObject != null;

        protected override string ReadCategory(Newtonsoft.Json.Linq.JObject jObject, ref IList<JsonEventParameter> parameters)
        {
            if (parameters == null || !parameters.Any()) return null;

            // The category is looked up in the list after the title and text parameters have
            // already been removed.
            return GetFirstMatchingParameter(parameters, PropertyNames.S4CategoryTags)?.Value.Trim();
        }

        protected override IList<JsonEventParameter> ReadParameters(Newtonsoft.Json.Linq.JObject jObject) => jObject?.ToEventParameters()?.ToList();

        protected override Severities ReadSeverity(Newtonsoft.Json.Linq.JObject jObject, ref IList<JsonEventParameter> parameters) => Severities.Major;

        protected override string ReadText(Newtonsoft.Json.Linq.JObject jObject, ref IList<JsonEventParameter> parameters)
        {
            if (parameters == null) return null;

            var param = GetFirstMatchingParameter(parameters, PropertyNames.TextTags);
            if (param == null) return null;
            // Removing the parameter keeps the text from also showing up as a parameter.
            parameters.Remove(param);
            return param.Value.Trim();
        }

        protected override string ReadTitle(Newtonsoft.Json.Linq.JObject jObject, ref IList<JsonEventParameter> parameters)
        {
            if (parameters == null) return null;

            // A parameter found by tag is removed. The fallbacks below, the first String parameter
            // or else the first parameter of any type, are left in the list. The base Read only
            // gets here with a non-empty list.
            var param = GetFirstMatchingParameter(parameters, PropertyNames.TitleTags);
            if (param != null)
            {
                parameters.Remove(param);
                return param.Value?.Trim();
            }

            param = parameters.FirstOrDefault(p => p.Type == JsonEventParameterTypes.String);
            if (param == null)
            {
                param = parameters.FirstOrDefault();
            }

            return param.Value?.Trim();
        }

        /// <summary>
        /// Tag order decides priority: the first tag that has any matching parameter wins, even if
        /// another tag's parameter appears earlier. Name matching ignores case, and only String
        /// parameters count.
        /// </summary>
        private JsonEventParameter GetFirstMatchingParameter(IEnumerable<JsonEventParameter> parameters, IEnumerable<string> tokenNames)
        {
            if (parameters == null || parameters.Count() == 0 || tokenNames == null || tokenNames.Count() == 0)
                return null;

            foreach (var tokenName in tokenNames)
            {
                if (string.IsNullOrWhiteSpace(tokenName))
                    continue;
                var param = parameters.FirstOrDefault(p => string.Equals(tokenName, p.Name, System.StringComparison.OrdinalIgnoreCase) && p.Type == JsonEventParameterTypes.String);

                if (param != null)
                    return param;
            }

            return null;
        }
    }
}
