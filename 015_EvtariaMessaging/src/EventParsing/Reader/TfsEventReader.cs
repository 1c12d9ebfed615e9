using Evtaria.Messaging.EventParsing.Extensions;
using Evtaria.Messaging.EventParsing.Models;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.Messaging.EventParsing.Reader
{
    /// <summary>
    /// Reader for service hook events of a team foundation server: the short message is the
    /// title, the detailed message the text and the event type the category.
    /// </summary>
    public class TfsEventReader : BaseEventReader, ITypeReader<JsonEvent>
    {
        private static class PropertyNames
        {
            public const string EventType = "eventType";
            public const string PublisherId = "publisherId";
            public const string MessageText = "message.text";
            public const string DetailedMessageText = "detailedMessage.text";
        }

        public TypeReaderTypes Type => TypeReaderTypes.Specialized;

        public bool CanRead(JObject jObject)
        {
            return jObject != null &&
                   jObject.ExistsToken(PropertyNames.PublisherId) &&
                   jObject.ExistsToken(PropertyNames.EventType) &&
                   jObject.ExistsToken(PropertyNames.MessageText);
        }

        protected override string ReadCategory(JObject jObject, ref IList<JsonEventParameter> parameters)
        {
            return jObject?.GetToken(PropertyNames.EventType)?.ToValueString();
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
            return jObject?.GetToken(PropertyNames.DetailedMessageText)?.ToValueString();
        }

        protected override string ReadTitle(JObject jObject, ref IList<JsonEventParameter> parameters)
        {
            return jObject?.GetToken(PropertyNames.MessageText)?.ToValueString();
        }
    }
}
