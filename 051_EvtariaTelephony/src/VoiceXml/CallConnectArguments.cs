using System.Collections.Specialized;
using System.Collections.Generic;
using System.Xml;

namespace Evtaria.Telephony.VoiceXml
{
    /// <summary>
    /// Payload passed to OnActionCallConnect. Every property is optional and may be null.
    /// </summary>
    public class CallConnectArguments
    {
        public CallConnectDestination Destination { get; set; }
        public XmlDocument VXml { get; set; }
        public NameValueCollection Variables { get; set; }
        public List<WaitLoop> WaitLoops { get; set; }

        /// <summary>
        /// Gets or sets the alert text.
        /// </summary>
        /// <value>The alert text.</value>
        public string AlertText { get; set; }

        /// <summary>
        /// Gets or sets the language.
        /// </summary>
        /// <value>The language.</value>
        public string Language { get; set; }
    }
}
