namespace Evtaria.Messaging.EventParsing.Reader {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using Newtonsoft.Json.Linq;

    using Evtaria.Messaging.EventParsing.Extensions;
    using Models;

    /// <summary>
    /// Reader for build-service hook payloads; all six top-level tokens must be present before it
    /// claims the payload. Severity is always Major and there is no category.
    /// </summary>
    public class TfsEventReader : BaseEventReader, ITypeReader<JsonEvent> {
        private static class PropertyNames {
            public const string EventType = "eventType";
            public const string Id = "id";
            public const string Message = "message";
            /// <summary>
            /// A dotted name, read with GetToken, reaches the text field nested inside the message
            /// object.
            /// </summary>
            public const string MessageText = "message.text";
            public const string PublisherId = "publisherId";
            public const string Resource = "resource";
            public const string ResourceVersion = "resourceVersion";
        }

        public TypeReaderTypes Type {
            get {
                return TypeReaderTypes.Specialized;
            }
        }

        public bool CanRead(JObject jObject) {
            return jObject != null
                && jObject.ExistsToken(PropertyNames.Id)
                && jObject.ExistsToken(PropertyNames.PublisherId)
                && jObject.ExistsToken(PropertyNames.EventType)
                && jObject.ExistsToken(PropertyNames.Message)
                && jObject.ExistsToken(PropertyNames.Resource)
                && jObject.ExistsToken(PropertyNames.ResourceVersion);
        }

        protected override IList<JsonEventParameter> ReadParameters(JObject jObject) {
            if (jObject == null) {
                return null;
            }

            var eventParameters = jObject.ToEventParameters();

            return eventParameters?.ToList();
        }

        protected override string ReadCategory(JObject jObject, ref IList<JsonEventParameter> parameters) {
            return null;
        }

        protected override Severities ReadSeverity(JObject jObject, ref IList<JsonEventParameter> parameters) {
            return Severities.Major;
        }

        protected override string ReadText(JObject jObject, ref IList<JsonEventParameter> parameters) {
            var text = jObject?.GetToken(PropertyNames.MessageText)?.ToValueString();
            // Wrapping in a StringBuilder turns a missing message.text into an empty string
            // instead of null.
            return new StringBuilder(text).ToString();
        }

        protected override string ReadTitle(JObject jObject, ref IList<JsonEventParameter> parameters) {
            // The title is the raw eventType value; a missing token yields an empty string.
            var eventType = jObject?.GetToken(PropertyNames.EventType)?.ToValueString();
            return new StringBuilder(eventType).ToString();
        }
    }
}
