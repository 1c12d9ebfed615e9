/*
 * Provides the template for JSON readers: Read collects the parameters, then fills title, text,
 * severity and category from them, and derived classes supply each step.
 */
using Evtaria.Messaging.EventParsing.Extensions;
using Evtaria.Messaging.EventParsing.Models;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.Messaging.EventParsing.Reader
{
    public abstract class BaseEventReader
    {

        protected abstract IList<JsonEventParameter> ReadParameters(JObject jObject);
        protected abstract Severities ReadSeverity(JObject jObject, ref IList<JsonEventParameter> parameters);
        protected abstract string ReadText(JObject jObject, ref IList<JsonEventParameter> parameters);
        protected abstract string ReadTitle(JObject jObject, ref IList<JsonEventParameter> parameters);
        protected abstract string ReadCategory(JObject jObject, ref IList<JsonEventParameter> parameters);

        /// <summary>
        /// The steps run in this order on one shared list, so a parameter that a step removes is
        /// absent from later steps and from the copy stored on the event. An empty list, or any
        /// exception including one from a null list returned by ReadParameters, yields false with
        /// target left null.
        /// </summary>
        public bool Read(JObject jObject, out JsonEvent target)
        {
            target = null;
            try
            {
                var parameters = ReadParameters(jObject);
                if (!parameters.Any())
                    return false;

                target = new JsonEvent
                {
                    Title = ReadTitle(jObject, ref parameters),
                    Text = ReadText(jObject, ref parameters),
                    Severity = ReadSeverity(jObject, ref parameters),
                    Category = ReadCategory(jObject, ref parameters),
                    Parameters = new List<JsonEventParameter>(parameters)
                };

                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
