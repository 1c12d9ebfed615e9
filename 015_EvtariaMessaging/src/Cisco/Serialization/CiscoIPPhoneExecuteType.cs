namespace Evtaria.Messaging.Cisco.Serialization {
    using System.Xml.Serialization;

    /// <summary>
    /// The CiscoIPPhoneExecute object a phone takes at /CGI/Execute: the URLs it is to run.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute("CiscoIPPhoneExecute", Namespace="", IsNullable=false)]
    public partial class CiscoIPPhoneExecuteType {

        [System.Xml.Serialization.XmlElementAttribute("ExecuteItem")]
        public CiscoIPPhoneExecuteItemType[] ExecuteItem { get; set; }
    }

    /// <summary>
    /// The CiscoIPPhoneResponse a phone answers an execute request with: one item per URL.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute("CiscoIPPhoneResponse", Namespace="", IsNullable=false)]
    public partial class CiscoIPhoneResponseType {

        [System.Xml.Serialization.XmlElementAttribute("ResponseItem")]
        public CiscoIPPhoneResponseItemType[] ResponseItem { get; set; }
    }

    /// <summary>
    /// The CiscoIPPhoneError a phone answers when it can't run a request.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute("CiscoIPPhoneError", Namespace="", IsNullable=false)]
    public partial class CiscoIPPhoneError {

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Number { get; set; }
    }
}
