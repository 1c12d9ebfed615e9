/*
 * Recognises JSON events that carry an X_Evtaria_Subject token and takes category, text and title
 * from the flat parameter list that ReadParameters builds from the JObject. Each lookup goes
 * through GetFirstMatchingParameter, which tries candidate names in order and accepts only
 * string-typed parameters. Text and title remove the parameter they use from the list passed by
 * reference, so later users of that list no longer see it, while category leaves its match in
 * place. Severity is always Major.
 */
using Evtaria.Messaging.EventParsing.Extensions;
using Evtaria.Messaging.EventParsing.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.Messaging.EventParsing.Reader
{
    /// <summary>
    /// Reader for payloads carrying an X_Evtaria_Subject field; CanRead accepts only those, and
    /// category, text and title come from string parameters matched by name.
    /// </summary>
    public class JsonFromXMLReader : BaseEventReader, ITypeReader<JsonEvent>
    {
        #region ITypeReader<JsonEvent> Member

        public TypeReaderTypes Type { get { return TypeReaderTypes.Specialized; } }

        public bool CanRead(JObject jObject)
        {
            return jObject != null && jObject.ExistsToken("X_Evtaria_Subject");
        }

        #endregion

        #region Read... Methods

        protected override string ReadCategory(JObject jObject, ref IList<JsonEventParameter> parameters)
        {
            // A null or empty list gives a null category; the matched parameter is not removed,
            // unlike in ReadText and ReadTitle.
            if (parameters == null || !parameters.Any()) return null;

            var parameter = GetFirstMatchingParameter(parameters, PropertyNames.S4CategoryTags);

            return parameter?.Value.Trim();
        }

        protected override IList<JsonEventParameter> ReadParameters(JObject jObject)
        {
            var parameters = jObject?.ToEventParameters();

            return parameters?.ToList();
        }

        protected override Severities ReadSeverity(JObject jObject, ref IList<JsonEventParameter> parameters)
        {
            return Severities.Major;
        }

        protected override string ReadText(JObject jObject, ref IList<JsonEventParameter> parameters)
        {
            if (parameters == null) return null;

            // Only string parameters whose name matches one of the text tags count; without one
            // the text is null.
            var parameter = GetFirstMatchingParameter(parameters, PropertyNames.TextTags);

            if (parameter == null) return null;

            parameters.Remove(parameter); // not required anymore
            return parameter.Value.Trim();
        }

        protected override string ReadTitle(JObject jObject, ref IList<JsonEventParameter> parameters)
        {
            if (parameters == null) return null;

            // if X_Evtaria_Subject is available, we take this as subject!!
            var parameter = GetFirstMatchingParameter(parameters, new[] { "X_Evtaria_Subject" });
            if (parameter != null)
            {
                parameters.Remove(parameter); // not required anymore
                return parameter.Value?.Trim();
            }

            // Fallback when no subject exists: the first matching title tag, checked in tag order.
            parameter = GetFirstMatchingParameter(parameters, PropertyNames.TitleTags);
            if (parameter != null)
            {
                parameters.Remove(parameter); // not required anymore
                return parameter.Value?.Trim();
            }

            // Last resort: the first string parameter, or else the very first parameter of any
            // type, left in the list; e.g. [Count (number), Host = "srv1"] with no subject or
            // title tags gives "srv1".
            parameter = parameters.FirstOrDefault(p => p.Type == JsonEventParameterTypes.String);
            if (parameter == null) parameter = parameters.FirstOrDefault();

            return parameter?.Value?.Trim();
        }


        #endregion

        #region Privates

        private JsonEventParameter GetFirstMatchingParameter(IEnumerable<JsonEventParameter> parameters, IEnumerable<string> tokenNames)
        {
            // Null or empty inputs on either side give null, so callers need no checks of their
            // own.
            if (parameters == null || parameters.Count() == 0 || tokenNames == null || tokenNames.Count() == 0) return null;

            JsonEventParameter parameter;

            // Priority follows the order of tokenNames, not the order of parameters; e.g. names
            // ["Title", "Name"] against parameters [Name = "a", Title = "b"] return the Title
            // parameter.
            foreach (var tokenName in tokenNames)
            {
                // Blank candidate names are skipped, not matched.
                if (string.IsNullOrWhiteSpace(tokenName)) continue;

                // Names compare case-insensitively, and a same-named parameter that is not a
                // string is passed over.
                parameter = parameters.FirstOrDefault(p => string.Equals(tokenName, p.Name, StringComparison.OrdinalIgnoreCase)
                              && p.Type == JsonEventParameterTypes.String);
                if (parameter != null) return parameter;
            }

            return null;
        }

        #endregion

    }
}
