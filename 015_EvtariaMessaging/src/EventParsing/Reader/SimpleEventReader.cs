namespace Evtaria.Messaging.EventParsing.Reader
{
    using System.Collections.Generic;
    using System.Linq;
    using global::Evtaria.Messaging.EventParsing.Extensions;
    using global::Evtaria.Messaging.EventParsing.Models;

    /// <summary>
    /// Last-resort reader: accepts any non-null object and keeps only its parameters, leaving
    /// title, text, severity and category at their defaults.
    /// </summary>
    public class SimpleEventReader : ITypeReader<JsonEvent>
    {
        public TypeReaderTypes Type => TypeReaderTypes.Simple;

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
                    Parameters = new List<JsonEventParameter>(parameters),
                };

                return true;
            }
            catch { return false; }
        }

        protected IList<JsonEventParameter> ReadParameters(Newtonsoft.Json.Linq.JObject jObject) => jObject?.ToEventParameters()?.ToList();

        public bool CanRead(Newtonsoft.Json.Linq.JObject jObject) => jObject != null;
    }
}
