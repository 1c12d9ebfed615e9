/*
 * Handles payloads that carry an X_Evtaria_Subject token. The payload is flattened into a list of
 * parameters, and the title, text and category are then picked from String-typed parameters by
 * name. ReadTitle and ReadText remove the parameter they choose from that list. Because the list
 * is passed by ref, the order in which these reads run decides what later reads can still see.
 */
namespace Evtaria.Web.Services.EventParsing.Reader {
    using System.Collections.Generic;
    using System.Linq;

    using Newtonsoft.Json.Linq;

    using Evtaria.Web.Services.EventParsing.Extensions;
    using Models;

    /// <summary>
    /// Reader for payloads carrying the X_Evtaria_Subject token; severity is always Major and the
    /// category comes only from an X-S4-Service string parameter.
    /// </summary>
    public class JsonFromXMLReader : BaseEventReader, ITypeReader<JsonEvent> {
        public TypeReaderTypes Type {
            get {
                return TypeReaderTypes.Specialized;
            }
        }

        public bool CanRead(JObject jObject) {
            // A null object is rejected here, before any token lookup.
            return jObject != null && jObject.ExistsToken(PropertyNames.X_Evtaria_Subject);
        }

        protected override string ReadCategory(JObject jObject, ref IList<JsonEventParameter> parameters) {
            if (parameters == null || !parameters.Any()) {
                return null;
            }
            // The category parameter is left in the list, unlike the parameters chosen for text
            // and title.
            return GetFirstMatchingParameter(parameters, PropertyNames.S4CategoryTags)?.Value.Trim();
        }

        protected override IList<JsonEventParameter> ReadParameters(JObject jObject) {
            if (jObject == null) {
                return null;
            }

            // The extension's result is copied into a List so that the ReadText and ReadTitle
            // methods can Remove items from it.
            var eventParameters = jObject.ToEventParameters();

            return eventParameters?.ToList();
        }

        protected override Severities ReadSeverity(JObject jObject, ref IList<JsonEventParameter> parameters) {
            return Severities.Major;
        }

        protected override string ReadText(JObject jObject, ref IList<JsonEventParameter> parameters) {
            if (parameters == null) {
                return null;
            }
        
            // TextTags is walked in its own order, not the order of the parameters. For example,
            // with a description "a" and a message "b", "b" is chosen, because Message comes
            // before Description in TextTags.
            var textParameter = GetFirstMatchingParameter(parameters, PropertyNames.TextTags);
            if (textParameter == null) {
                return null;
            }

            // Removing the chosen parameter stops it from also showing up as an ordinary parameter
            // or being matched again by a later read.
            parameters.Remove(textParameter);

            return textParameter.Value.Trim();
        }

        protected override string ReadTitle(JObject jObject, ref IList<JsonEventParameter> parameters) {
            if (parameters == null) {
                return null;
            }

            // X_Evtaria_Subject is tried before the generic TitleTags, so it wins even when a
            // "title" or "subject" parameter is also present.
            var titleParameter = GetFirstMatchingParameter(parameters, new List<string> { PropertyNames.X_Evtaria_Subject });
            if (titleParameter != null) {
                parameters.Remove(titleParameter);
                return titleParameter.Value?.Trim();
            }

            titleParameter = GetFirstMatchingParameter(parameters, PropertyNames.TitleTags);
            if (titleParameter != null) {
                parameters.Remove(titleParameter);
                return titleParameter.Value?.Trim();
            }

            // These fallback picks are not removed from the list. If the list is empty, the result
            // is null.
            titleParameter = parameters.FirstOrDefault(p => p.Type == JsonEventParameterTypes.String);
            if (titleParameter == null) {
                titleParameter = parameters.FirstOrDefault();
            }

            return titleParameter?.Value?.Trim();
        }

        /// <summary>
        /// Tries the tag names in order and returns the first String-typed parameter whose name
        /// matches, ignoring case. Blank tag names are skipped. For example, with tags
        /// ["title","subject"], a numeric "title" and a string "Subject", the numeric one is passed
        /// over and "Subject" is returned. Null or empty inputs return null.
        /// </summary>
        private JsonEventParameter GetFirstMatchingParameter(IEnumerable<JsonEventParameter> parameters, IEnumerable<string> tokenNames) {
            if (parameters == null || parameters.Count() == 0 || tokenNames == null || tokenNames.Count() == 0) {
                return null;
            }

            foreach (var tokenName in tokenNames) {
                if (string.IsNullOrWhiteSpace(tokenName)) {
                    continue;
                }
                var found = parameters.FirstOrDefault(p => string.Equals(tokenName, p.Name, System.StringComparison.OrdinalIgnoreCase) && p.Type == JsonEventParameterTypes.String);
                if(found != null) {
                    return found;
                }
            }
            return null;
        }
    }
}
