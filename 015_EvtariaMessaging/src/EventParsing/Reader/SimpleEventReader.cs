using Evtaria.Messaging.EventParsing.Extensions;
using Evtaria.Messaging.EventParsing.Models;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.Messaging.EventParsing.Reader
{
    /// <summary>
    /// Last resort for any object: the whole JSON becomes the text, and its properties the
    /// parameters. It reads even an empty object.
    /// </summary>
    public class SimpleEventReader : ITypeReader<JsonEvent>
    {
        public TypeReaderTypes Type => TypeReaderTypes.Simple;

        public bool CanRead(JObject jObject)
        {
            return jObject != null;
        }

        public bool Read(JObject jObject, out JsonEvent target)
        {
            target = new JsonEvent
            {
                Text = jObject.ToString(),
                Severity = Severities.Major,
                Parameters = new List<JsonEventParameter>(jObject.ToEventParameters())
            };
            return true;
        }
    }
}
