/*
 * Acts as the catch-all Default reader: it accepts any non-null object, turns it into parameters,
 * and takes title, text and category from string parameters whose names appear in the
 * PropertyNames tag lists, with severity fixed at Major.
 */
using Evtaria.Messaging.EventParsing.Extensions;
using Evtaria.Messaging.EventParsing.Models;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.Messaging.EventParsing.Reader
{
    public class DefaultEventReader : BaseEventReader, ITypeReader<JsonEvent>
    {
        public TypeReaderTypes Type => TypeReaderTypes.Default;

        public bool CanRead(JObject jObject)
        {
            return jObject != null;
        }

        /// <summary>
        /// Category is read last, and its matched parameter stays in the list.
        /// </summary>
        protected override string ReadCategory(JObject jObject, ref IList<JsonEventParameter> parameters)
        {
            if (parameters == null || !parameters.Any())
                return null;

            return GetFirstMatchingParameter(parameters, PropertyNames.S4CategoryTags)?.Value.Trim();
        }

        protected override IList<JsonEventParameter> ReadParameters(JObject jObject)
        {
            return jObject?.ToEventParameters()?.ToList();
        }

        protected override Severities ReadSeverity(JObject jObject, ref IList<JsonEventParameter> parameters)
        {
            return Severities.Major;
        }

        /// <summary>
        /// The matched text parameter is removed, so it is not repeated among the event's
        /// parameters.
        /// </summary>
        protected override string ReadText(JObject jObject, ref IList<JsonEventParameter> parameters)
        {
            if (parameters == null)
                return null;

            var param = GetFirstMatchingParameter(parameters, PropertyNames.TextTags);

            if (param == null)
                return null;

            parameters.Remove(param);

            return param.Value.Trim();
        }

        protected override string ReadTitle(JObject jObject, ref IList<JsonEventParameter> parameters)
        {
            if (parameters == null)
                return null;

            // A tagged title is removed from the list; otherwise the first string parameter, or
            // else the first parameter, is used and kept. Read has already rejected empty lists,
            // so this fallback always finds a parameter.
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
        /// Tag order takes priority over parameter order, so with tags [title, subject] and
        /// parameters [subject, title] the title parameter is returned. Names compare
        /// case-insensitively, only String-typed parameters match, and blank tags are skipped.
        /// </summary>
        private JsonEventParameter GetFirstMatchingParameter(IEnumerable<JsonEventParameter> parameters,
                                                             IEnumerable<string> tokenNames)
        {
            if (parameters == null || parameters.Count() == 0 || tokenNames == null || tokenNames.Count() == 0)
                return null;

            foreach (var tokenName in tokenNames)
            {
                if (!string.IsNullOrWhiteSpace(tokenName))
                {
                    var result = parameters.FirstOrDefault(p => string.Equals(tokenName, p.Name, System.StringComparison.OrdinalIgnoreCase) && p.Type == JsonEventParameterTypes.String);
                    if (result != null)
                        return result;
                }
            }
            return null;
        }
    }
}
