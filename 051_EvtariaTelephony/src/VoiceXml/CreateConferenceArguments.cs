namespace Evtaria.Telephony.VoiceXml
{
    using System.Xml;

    /// <summary>
    /// Arguments for the Conference
    /// </summary>
    public class CreateConferenceArguments
    {
        /// <summary>
        /// Gets the alert code.
        /// </summary>
        /// <value>
        /// The alert code.
        /// </value>
        public string AlertCode { get; set; }

        /// <summary>
        /// Gets the VXml Callback
        /// </summary>
        public XmlDocument VXml { get; set; }
    }
}
