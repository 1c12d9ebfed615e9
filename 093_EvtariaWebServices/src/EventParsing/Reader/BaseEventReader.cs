/*
 * Base reader that builds an event in steps: read parameters, then title, text, severity and
 * category. Each later step may change the shared parameter list through its ref argument.
 */
namespace Evtaria.Web.Services.EventParsing.Reader
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using global::Evtaria.Web.Services.EventParsing.Extensions;
    using global::Evtaria.Web.Services.EventParsing.Models;

    public abstract class BaseEventReader
    {
        #region Methods

        protected abstract IList<JsonEventParameter> ReadParameters(Newtonsoft.Json.Linq.JObject jObject);
        protected abstract Severities ReadSeverity(Newtonsoft.Json.Linq.JObject jObject, ref IList<JsonEventParameter> parameters);
        protected abstract string ReadText(Newtonsoft.Json.Linq.JObject jObject, ref IList<JsonEventParameter> parameters);
        protected abstract string ReadTitle(Newtonsoft.Json.Linq.JObject jObject, ref IList<JsonEventParameter> parameters);
        protected abstract string ReadCategory(Newtonsoft.Json.Linq.JObject jObject, ref IList<JsonEventParameter> parameters);

        /// <summary>
        /// Stops with false when there are no parameters. A null list makes Any throw, which is
        /// also caught and gives false. The call order matters, because earlier steps can remove
        /// parameters that later steps would otherwise see. The event gets a copy of the list only
        /// after all removals, and any exception leaves target null.
        /// </summary>
        public bool Read(Newtonsoft.Json.Linq.JObject jObject, out JsonEvent target)
        {
            target = null;

            try
            {
                var parameters = ReadParameters(jObject);

                // Return if json is not simple
                if (!parameters.Any()) return false;

                target = new JsonEvent()
                {
                    Title = ReadTitle(jObject, ref parameters),
                    Text = ReadText(jObject, ref parameters),
                    Severity = ReadSeverity(jObject, ref parameters),
                    Category = ReadCategory(jObject, ref parameters),
                    Parameters = new List<JsonEventParameter>(parameters),
                };

                return true;
            }
            catch { return false; }
        }

        #endregion
    }
}
