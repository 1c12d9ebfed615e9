namespace Evtaria.Modules.HpConnector.Connectors.OM8.Reference {
    using System.ServiceModel;
    using System.Xml;
    using System.Xml.Serialization;

    // The incident web service's message and data types that IncidentAccess and its client name:
    // WS-Management headers, WS-Transfer, WS-Enumeration and WS-Eventing bodies, and the incident,
    // annotation and filter types. The pulled items are incidents in the Incident namespace.
    internal static class Namespaces {
        internal const string WsMan = "http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd";
        internal const string Addressing = "http://schemas.xmlsoap.org/ws/2004/08/addressing";
        internal const string Transfer = "http://schemas.xmlsoap.org/ws/2004/09/transfer";
        internal const string Enumeration = "http://schemas.xmlsoap.org/ws/2004/09/enumeration";
        internal const string Eventing = "http://schemas.xmlsoap.org/ws/2004/08/eventing";
        internal const string Incident = "http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident";
        internal const string Filter = "http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/IncidentFilter";
    }

    #region WS-Management and WS-Addressing

    /// <summary>
    /// A header holding text. Its own XML reading and writing keeps the text as the header's content
    /// whichever serializer writes the headers.
    /// </summary>
    public abstract class TextHeader : IXmlSerializable {
        public string Value;

        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema() => null;
        void IXmlSerializable.ReadXml(XmlReader reader) => Value = reader.ReadElementContentAsString();
        void IXmlSerializable.WriteXml(XmlWriter writer) => writer.WriteString(Value);
    }

    public class attributableURI : TextHeader {
    }

    public class attributableDuration : TextHeader {
    }

    [XmlType(Namespace = Namespaces.WsMan)]
    public class attributableAny {
        [XmlAnyElement]
        public XmlElement Any;
    }

    [XmlType(Namespace = Namespaces.WsMan)]
    public class SelectorType {
        [XmlAttribute]
        public string Name;
        [XmlText]
        public string Value;
    }

    public class SelectorSetType : IXmlSerializable {
        public SelectorType[] Selector;

        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema() => null;

        void IXmlSerializable.ReadXml(XmlReader reader) {
            var list = new System.Collections.Generic.List<SelectorType>();
            bool bEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (!bEmpty) {
                while (reader.MoveToContent() == XmlNodeType.Element) {
                    string strName = reader.GetAttribute("Name");
                    list.Add(new SelectorType { Name = strName, Value = reader.ReadElementContentAsString() });
                }
                reader.ReadEndElement();
            }
            Selector = list.ToArray();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer) {
            foreach (SelectorType selector in Selector ?? new SelectorType[0]) {
                writer.WriteStartElement("Selector", Namespaces.WsMan);
                writer.WriteAttributeString("Name", selector.Name);
                writer.WriteString(selector.Value);
                writer.WriteEndElement();
            }
        }
    }

    [XmlType(Namespace = Namespaces.Addressing)]
    public class ReferenceParametersType {
        [XmlElement(Namespace = Namespaces.Eventing)]
        public string Identifier;
    }

    [XmlType(Namespace = Namespaces.Addressing)]
    public class EndpointReferenceType {
        public string Address;
        public ReferenceParametersType ReferenceParameters;
    }

    [XmlType(Namespace = Namespaces.Transfer)]
    public class CreateResponseType {
        [XmlElement(Namespace = Namespaces.Transfer)]
        public EndpointReferenceType ResourceCreated;
    }

    [XmlType(Namespace = Namespaces.WsMan)]
    public class RequestedEPRType {
        [XmlElement(Namespace = Namespaces.Addressing)]
        public EndpointReferenceType EndpointReference;
    }

    #endregion

    #region WS-Enumeration and WS-Eventing

    [XmlType(Namespace = Namespaces.Enumeration)]
    public class EnumerationContextType {
        [XmlText]
        public string Value;
    }

    /// <summary>
    /// The items of a pull: incident elements, read by the caller.
    /// </summary>
    [XmlType(Namespace = Namespaces.Enumeration)]
    public class anyListType {
        [XmlAnyElement]
        public XmlElement[] Any;
    }

    [XmlType(Namespace = Namespaces.Eventing)]
    public class FilterType {
        [XmlAttribute]
        public string Dialect;
        [XmlElement("IncidentEventingFilter", typeof(IncidentEventingFilter), Namespace = Namespaces.Filter)]
        [XmlElement("IncidentEnumerationFilter", typeof(IncidentEnumerationFilter), Namespace = Namespaces.Filter)]
        public object Item;
    }

    [XmlType(Namespace = Namespaces.Eventing)]
    public class DeliveryType {
        [XmlAttribute]
        public string Mode;
    }

    [XmlType(Namespace = Namespaces.Eventing)]
    public class Subscribe {
        public DeliveryType Delivery;
        public string Expires;
        public FilterType Filter;
    }

    [XmlType(Namespace = Namespaces.Eventing)]
    public class SubscribeResponse {
        public EndpointReferenceType SubscriptionManager;
        public string Expires;
        [XmlElement(Namespace = Namespaces.Enumeration)]
        public EnumerationContextType EnumerationContext;
    }

    [XmlType(Namespace = Namespaces.Eventing)]
    public class Renew {
        public string Expires;
    }

    [XmlType(Namespace = Namespaces.Eventing)]
    public class RenewResponse {
        public string Expires;
    }

    [XmlType(Namespace = Namespaces.Eventing)]
    public class Unsubscribe {
    }

    [XmlType(Namespace = Namespaces.Enumeration)]
    public class Enumerate {
        public string Expires;
        [XmlElement(Namespace = Namespaces.Eventing)]
        public FilterType Filter;
    }

    [XmlType(Namespace = Namespaces.Enumeration)]
    public class EnumerateResponse {
        public string Expires;
        public EnumerationContextType EnumerationContext;
    }

    [XmlType(Namespace = Namespaces.Enumeration)]
    public class Pull {
        public EnumerationContextType EnumerationContext;
        public string MaxTime;
        [XmlElement(DataType = "positiveInteger")]
        public string MaxElements;
    }

    [XmlType(Namespace = Namespaces.Enumeration)]
    public class PullResponse {
        public EnumerationContextType EnumerationContext;
        public anyListType Items;
        public EventsType EndOfSequence;
    }

    [XmlType(Namespace = Namespaces.Enumeration)]
    public class Release {
        public EnumerationContextType EnumerationContext;
    }

    [XmlType(Namespace = Namespaces.Enumeration)]
    public class EventsType {
    }

    #endregion

    #region Incidents, annotations and filters

    [XmlType(Namespace = Namespaces.Incident)]
    public class Person {
        [XmlAnyElement("PersonAttributes", Namespace = Namespaces.Incident)]
        public XmlElement PersonAttributes;
    }

    [XmlType(Namespace = Namespaces.Incident)]
    public class WorkItemBase {
        public string Title;
        public string Description;
        public string Solution;
    }

    [XmlType(Namespace = Namespaces.Incident)]
    public class IncidentBase : WorkItemBase {
        public string IncidentID;
        public Person AssignedOperator;
    }

    [XmlType(Namespace = Namespaces.Incident)]
    [XmlRoot(Namespace = Namespaces.Incident)]
    public class Incident : IncidentBase {
        public string Severity;
        public string LifecycleState;
        public string ChangeType;
        public string Category;
        public string Application;
        public string Object;
        public System.DateTime TimeCreated;
        [XmlIgnore]
        public bool TimeCreatedSpecified;
        public System.DateTime TimeReceived;
        [XmlIgnore]
        public bool TimeReceivedSpecified;
        public System.DateTime TimeStateChanged;
        [XmlIgnore]
        public bool TimeStateChangedSpecified;
        public bool ForwardToNotification;
        [XmlIgnore]
        public bool ForwardToNotificationSpecified;
        public bool ForwardToTroubleTicket;
        [XmlIgnore]
        public bool ForwardToTroubleTicketSpecified;
    }

    [XmlType(Namespace = Namespaces.Incident)]
    public class Annotation {
        public string ID;
        public string Text;
        public string Author;
        public System.DateTime Date;
    }

    [XmlType("UpdateAnnotation", Namespace = Namespaces.Incident)]
    public class UpdateAnnotation {
        public string AnnotationId;
        public string AnnotationText;
    }

    [XmlType("CustomAttribute", Namespace = Namespaces.Incident)]
    public class CustomAttribute1 {
        public string Key;
        public string Text;
    }

    [XmlType(Namespace = Namespaces.Filter)]
    public class IncidentEventingFilter {
        public bool ForwardToTroubleTicket;
        [XmlIgnore]
        public bool ForwardToTroubleTicketSpecified;
        public bool ForwardToNotification;
        [XmlIgnore]
        public bool ForwardToNotificationSpecified;
    }

    [XmlType(Namespace = Namespaces.Filter)]
    public class IncidentEnumerationFilter {
        [XmlElement("Severity")]
        public string[] Severity;
    }

    #endregion

    #region Messages

    [MessageContract(IsWrapped = false)]
    public class CloseRequest {
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableURI ResourceURI;
        [MessageHeader(Namespace = Namespaces.WsMan)] public SelectorSetType SelectorSet;
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableDuration OperationTimeout;
    }

    [MessageContract(IsWrapped = false)]
    public class CloseResponse {
    }

    [MessageContract(IsWrapped = false)]
    public class ReopenRequest {
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableURI ResourceURI;
        [MessageHeader(Namespace = Namespaces.WsMan)] public SelectorSetType SelectorSet;
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableDuration OperationTimeout;
    }

    [MessageContract(IsWrapped = false)]
    public class ReopenResponse {
    }

    [MessageContract(IsWrapped = false)]
    public class GetRequest {
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableURI ResourceURI;
        [MessageHeader(Namespace = Namespaces.WsMan)] public SelectorSetType SelectorSet;
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableDuration OperationTimeout;
    }

    [MessageContract(IsWrapped = false)]
    public class GetResponse {
        [MessageBodyMember(Namespace = Namespaces.Incident, Order = 0), XmlElement(Namespace = Namespaces.Incident)] public Incident Incident;
    }

    [MessageContract(IsWrapped = false)]
    public class PutRequest {
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableURI ResourceURI;
        [MessageHeader(Namespace = Namespaces.WsMan)] public SelectorSetType SelectorSet;
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableDuration OperationTimeout;
        [MessageBodyMember(Namespace = Namespaces.Incident, Order = 0), XmlElement(Namespace = Namespaces.Incident)] public Incident Incident;
    }

    [MessageContract(IsWrapped = false)]
    public class PutResponse {
        [MessageBodyMember(Namespace = Namespaces.Incident, Order = 0), XmlElement(Namespace = Namespaces.Incident)] public Incident Incident;
    }

    [MessageContract(IsWrapped = false)]
    public class CreateRequest {
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableURI ResourceURI;
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableDuration OperationTimeout;
        [MessageBodyMember(Namespace = Namespaces.Incident, Order = 0), XmlElement(Namespace = Namespaces.Incident)] public Incident Incident;
    }

    [MessageContract(IsWrapped = false)]
    public class CreateResponse {
        [MessageBodyMember(Namespace = Namespaces.Transfer, Order = 0), XmlElement(Namespace = Namespaces.Transfer)] public EndpointReferenceType ResourceCreated;
    }

    [MessageContract(IsWrapped = false)]
    public class DeleteRequest {
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableURI ResourceURI;
        [MessageHeader(Namespace = Namespaces.WsMan)] public SelectorSetType SelectorSet;
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableDuration OperationTimeout;
    }

    [MessageContract(IsWrapped = false)]
    public class DeleteResponse {
    }

    [MessageContract(IsWrapped = false)]
    public class EnumerateOpRequest {
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableURI ResourceURI;
        [MessageHeader(Namespace = Namespaces.WsMan)] public SelectorSetType SelectorSet;
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableDuration OperationTimeout;
        [MessageBodyMember(Namespace = Namespaces.Enumeration, Order = 0), XmlElement(Namespace = Namespaces.Enumeration)] public Enumerate Enumerate;
    }

    [MessageContract(IsWrapped = false)]
    public class EnumerateOpResponse {
        [MessageBodyMember(Namespace = Namespaces.Enumeration, Order = 0), XmlElement(Namespace = Namespaces.Enumeration)] public EnumerateResponse EnumerateResponse;
    }

    [MessageContract(IsWrapped = false)]
    public class PullOpRequest {
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableURI ResourceURI;
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableDuration OperationTimeout;
        [MessageBodyMember(Namespace = Namespaces.Enumeration, Order = 0), XmlElement(Namespace = Namespaces.Enumeration)] public Pull Pull;
    }

    [MessageContract(IsWrapped = false)]
    public class PullOpResponse {
        [MessageBodyMember(Namespace = Namespaces.Enumeration, Order = 0), XmlElement(Namespace = Namespaces.Enumeration)] public PullResponse PullResponse;
    }

    [MessageContract(IsWrapped = false)]
    public class ReleaseOpRequest {
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableURI ResourceURI;
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableDuration OperationTimeout;
        [MessageBodyMember(Namespace = Namespaces.Enumeration, Order = 0), XmlElement(Namespace = Namespaces.Enumeration)] public Release Release;
    }

    [MessageContract(IsWrapped = false)]
    public class ReleaseOpResponse {
    }

    [MessageContract(IsWrapped = false)]
    public class SubscribeOpRequest {
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableURI ResourceURI;
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableDuration OperationTimeout;
        [MessageBodyMember(Namespace = Namespaces.Eventing, Order = 0), XmlElement(Namespace = Namespaces.Eventing)] public Subscribe Subscribe;
    }

    [MessageContract(IsWrapped = false)]
    public class SubscribeOpResponse {
        [MessageBodyMember(Namespace = Namespaces.Eventing, Order = 0), XmlElement(Namespace = Namespaces.Eventing)] public SubscribeResponse SubscribeResponse;
    }

    [MessageContract(IsWrapped = false)]
    public class RenewOpRequest {
        [MessageHeader(Namespace = Namespaces.Eventing)] public string Identifier;
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableURI ResourceURI;
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableDuration OperationTimeout;
        [MessageBodyMember(Namespace = Namespaces.Eventing, Order = 0), XmlElement(Namespace = Namespaces.Eventing)] public Renew Renew;
    }

    [MessageContract(IsWrapped = false)]
    public class RenewOpResponse {
        [MessageBodyMember(Namespace = Namespaces.Eventing, Order = 0), XmlElement(Namespace = Namespaces.Eventing)] public RenewResponse RenewResponse;
    }

    [MessageContract(IsWrapped = false)]
    public class UnsubscribeOpRequest {
        [MessageHeader(Namespace = Namespaces.Eventing)] public string Identifier;
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableURI ResourceURI;
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableDuration OperationTimeout;
        [MessageBodyMember(Namespace = Namespaces.Eventing, Order = 0), XmlElement(Namespace = Namespaces.Eventing)] public Unsubscribe Unsubscribe;
    }

    [MessageContract(IsWrapped = false)]
    public class UnsubscribeOpResponse {
    }

    [MessageContract(IsWrapped = false)]
    public class OwnManyRequest {
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableURI ResourceURI;
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableDuration OperationTimeout;
        [MessageBodyMember(Namespace = Namespaces.Incident, Order = 0), XmlArray(Namespace = Namespaces.Incident)]
        [XmlArrayItem("id", IsNullable = false)]
        public string[] IncidentIDs;
    }

    [MessageContract(IsWrapped = false)]
    public class OwnManyResponse {
    }

    [MessageContract(IsWrapped = false)]
    public class DisownManyRequest {
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableURI ResourceURI;
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableDuration OperationTimeout;
        [MessageBodyMember(Namespace = Namespaces.Incident, Order = 0), XmlArray(Namespace = Namespaces.Incident)]
        [XmlArrayItem("id", IsNullable = false)]
        public string[] IncidentIDs;
    }

    [MessageContract(IsWrapped = false)]
    public class DisownManyResponse {
    }

    [MessageContract(IsWrapped = false)]
    public class GetAnnotationsRequest {
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableURI ResourceURI;
        [MessageHeader(Namespace = Namespaces.WsMan)] public SelectorSetType SelectorSet;
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableDuration OperationTimeout;
    }

    [MessageContract(IsWrapped = false)]
    public class GetAnnotationsResponse {
        [MessageBodyMember(Namespace = Namespaces.Incident, Order = 0), XmlArray(Namespace = Namespaces.Incident)]
        [XmlArrayItem("Annotation", IsNullable = false)]
        public Annotation[] Annotations;
    }

    [MessageContract(IsWrapped = false)]
    public class AddAnnotationRequest {
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableURI ResourceURI;
        [MessageHeader(Namespace = Namespaces.WsMan)] public SelectorSetType SelectorSet;
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableDuration OperationTimeout;
        [MessageBodyMember(Namespace = Namespaces.Incident, Order = 0), XmlElement(Namespace = Namespaces.Incident)] public string AnnotationText;
    }

    [MessageContract(IsWrapped = false)]
    public class AddAnnotationResponse {
        [MessageBodyMember(Namespace = Namespaces.Incident, Order = 0), XmlElement(Namespace = Namespaces.Incident)] public string AnnotationId;
    }

    [MessageContract(IsWrapped = false)]
    public class UpdateAnnotationRequest {
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableURI ResourceURI;
        [MessageHeader(Namespace = Namespaces.WsMan)] public SelectorSetType SelectorSet;
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableDuration OperationTimeout;
        [MessageBodyMember(Namespace = Namespaces.Incident, Order = 0), XmlElement(Namespace = Namespaces.Incident)] public UpdateAnnotation UpdateAnnotation;
    }

    [MessageContract(IsWrapped = false)]
    public class UpdateAnnotationResponse {
    }

    [MessageContract(IsWrapped = false)]
    public class DeleteAnnotationRequest {
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableURI ResourceURI;
        [MessageHeader(Namespace = Namespaces.WsMan)] public SelectorSetType SelectorSet;
        [MessageHeader(Namespace = Namespaces.WsMan)] public attributableDuration OperationTimeout;
        [MessageBodyMember(Namespace = Namespaces.Incident, Order = 0), XmlElement(Namespace = Namespaces.Incident)] public string AnnotationId;
    }

    [MessageContract(IsWrapped = false)]
    public class DeleteAnnotationResponse {
    }

    [MessageContract(IsWrapped = false)]
    public class SubscriptionEndOp {
    }

    #endregion
}
