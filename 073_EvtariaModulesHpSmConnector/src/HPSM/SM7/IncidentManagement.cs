// The client of HP Service Manager 7's IncidentManagement web service (document/literal SOAP 1.1,
// namespace http://schemas.hp.com/SM/7), as the service's WSDL describes it: the operations and
// the parts of the Incident model that the connector calls.
namespace Evtaria.Modules.HpSmConnector.HPSM.SM7.IncidentManagement
{
    using System;
    using System.Web.Services;
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [WebServiceBinding(Name = "IncidentManagement", Namespace = IncidentManagement.NAMESPACE)]
    public partial class IncidentManagement : SoapHttpClientProtocol
    {
        public const string NAMESPACE = "http://schemas.hp.com/SM/7";

        public bool PreAddBasicAuthHeader { get; set; }

        /// <summary>
        /// An empty user name leaves the request unauthenticated.
        /// </summary>
        public void SetCredentials(string userName, string userPassword, bool bPreAddBasicAuthHeader)
        {
            if (string.IsNullOrEmpty(userName))
            {
                return;
            }

            PreAddBasicAuthHeader = bPreAddBasicAuthHeader;
            Credentials = new System.Net.NetworkCredential(userName, userPassword);
            PreAuthenticate = true;
        }

        protected override System.Net.WebRequest GetWebRequest(Uri uri)
        {
            System.Net.WebRequest webRequest = base.GetWebRequest(uri);
            var networkCredential = Credentials as System.Net.NetworkCredential;
            if (PreAddBasicAuthHeader && networkCredential != null)
            {
                webRequest.Headers[System.Net.HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(
                    System.Text.Encoding.UTF8.GetBytes(networkCredential.UserName + ":" + networkCredential.Password));
            }
            return webRequest;
        }

        [SoapDocumentMethod("Retrieve", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("RetrieveIncidentResponse", Namespace = NAMESPACE)]
        public RetrieveIncidentResponse RetrieveIncident([XmlElement("RetrieveIncidentRequest", Namespace = NAMESPACE)] RetrieveIncidentRequest request)
        {
            return (RetrieveIncidentResponse)Invoke("RetrieveIncident", new object[] { request })[0];
        }

        [SoapDocumentMethod("RetrieveKeysList", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("RetrieveIncidentKeysListResponse", Namespace = NAMESPACE)]
        public RetrieveIncidentKeysListResponse RetrieveIncidentKeysList([XmlElement("RetrieveIncidentKeysListRequest", Namespace = NAMESPACE)] RetrieveIncidentKeysListRequest request)
        {
            return (RetrieveIncidentKeysListResponse)Invoke("RetrieveIncidentKeysList", new object[] { request })[0];
        }

        [SoapDocumentMethod("RetrieveList", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("RetrieveIncidentListResponse", Namespace = NAMESPACE)]
        public RetrieveIncidentListResponse RetrieveIncidentList([XmlElement("RetrieveIncidentListRequest", Namespace = NAMESPACE)] RetrieveIncidentListRequest request)
        {
            return (RetrieveIncidentListResponse)Invoke("RetrieveIncidentList", new object[] { request })[0];
        }

        [SoapDocumentMethod("Retrieve", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("RetrieveIncidentwithoutJournalUpdatesResponse", Namespace = NAMESPACE)]
        public RetrieveIncidentwithoutJournalUpdatesResponse RetrieveIncidentwithoutJournalUpdates([XmlElement("RetrieveIncidentwithoutJournalUpdatesRequest", Namespace = NAMESPACE)] RetrieveIncidentwithoutJournalUpdatesRequest request)
        {
            return (RetrieveIncidentwithoutJournalUpdatesResponse)Invoke("RetrieveIncidentwithoutJournalUpdates", new object[] { request })[0];
        }

        [SoapDocumentMethod("Create", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("CreateIncidentResponse", Namespace = NAMESPACE)]
        public CreateIncidentResponse CreateIncident([XmlElement("CreateIncidentRequest", Namespace = NAMESPACE)] CreateIncidentRequest request)
        {
            return (CreateIncidentResponse)Invoke("CreateIncident", new object[] { request })[0];
        }

        [SoapDocumentMethod("Update", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("UpdateIncidentResponse", Namespace = NAMESPACE)]
        public UpdateIncidentResponse UpdateIncident([XmlElement("UpdateIncidentRequest", Namespace = NAMESPACE)] UpdateIncidentRequest request)
        {
            return (UpdateIncidentResponse)Invoke("UpdateIncident", new object[] { request })[0];
        }

        [SoapDocumentMethod("Resolve", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("ResolveIncidentResponse", Namespace = NAMESPACE)]
        public ResolveIncidentResponse ResolveIncident([XmlElement("ResolveIncidentRequest", Namespace = NAMESPACE)] ResolveIncidentRequest request)
        {
            return (ResolveIncidentResponse)Invoke("ResolveIncident", new object[] { request })[0];
        }

        [SoapDocumentMethod("Close", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("CloseIncidentResponse", Namespace = NAMESPACE)]
        public CloseIncidentResponse CloseIncident([XmlElement("CloseIncidentRequest", Namespace = NAMESPACE)] CloseIncidentRequest request)
        {
            return (CloseIncidentResponse)Invoke("CloseIncident", new object[] { request })[0];
        }

        [SoapDocumentMethod("Reopen", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("ReopenIncidentResponse", Namespace = NAMESPACE)]
        public ReopenIncidentResponse ReopenIncident([XmlElement("ReopenIncidentRequest", Namespace = NAMESPACE)] ReopenIncidentRequest request)
        {
            return (ReopenIncidentResponse)Invoke("ReopenIncident", new object[] { request })[0];
        }
    }

    public enum StatusType
    {
        SUCCESS,
        FAILURE,
    }

    public class MessageType
    {
        [XmlText]
        public string Value { get; set; }
    }

    public partial class StringType
    {
        [XmlText]
        public string Value { get; set; }

        public static implicit operator StringType(string strValue)
        {
            return strValue == null ? null : new StringType { Value = strValue };
        }
    }

    public class DecimalType
    {
        [XmlText]
        public decimal Value { get; set; }

        public static implicit operator DecimalType(decimal? value)
        {
            return value.HasValue ? new DecimalType { Value = value.Value } : null;
        }
    }

    public class DateTimeType
    {
        [XmlText]
        public DateTime Value { get; set; }

        public static implicit operator DateTimeType(DateTime? value)
        {
            return value.HasValue ? new DateTimeType { Value = value.Value } : null;
        }
    }

    public class AttachmentType
    {
        [XmlAttribute] public string href { get; set; }
        [XmlAttribute] public string contentId { get; set; }
        [XmlAttribute] public string action { get; set; }
        [XmlAttribute] public string name { get; set; }
        [XmlAttribute] public string type { get; set; }
        [XmlAttribute] public int len { get; set; }
        [XmlIgnore] public bool lenSpecified { get; set; }
        [XmlAttribute] public string charset { get; set; }
        [XmlAttribute] public string attachmentType { get; set; }
    }

    public class IncidentKeysType
    {
        public StringType IncidentID { get; set; }

        [XmlAttribute] public string query { get; set; }
    }

    public class IncidentwithoutJournalUpdatesKeysType
    {
        public StringType IncidentID { get; set; }

        [XmlAttribute] public string query { get; set; }
    }

    public class IncidentInstanceTypeDescription
    {
        [XmlElement("Description")] public StringType[] Description { get; set; }
        [XmlAttribute] public string type { get; set; }
    }

    public class IncidentInstanceTypeSolution
    {
        [XmlElement("Solution")] public StringType[] Solution { get; set; }
        [XmlAttribute] public string type { get; set; }
    }

    public class IncidentInstanceTypeJournalUpdates
    {
        [XmlElement("JournalUpdates")] public StringType[] JournalUpdates { get; set; }
        [XmlAttribute] public string type { get; set; }
    }

    public class IncidentInstanceTypeExplanation
    {
        [XmlElement("explanation")] public StringType[] explanation { get; set; }
        [XmlAttribute] public string type { get; set; }
    }

    public class IncidentwithoutJournalUpdatesInstanceTypeDescription
    {
        [XmlElement("Description")] public StringType[] Description { get; set; }
        [XmlAttribute] public string type { get; set; }
    }

    public class IncidentwithoutJournalUpdatesInstanceTypeSolution
    {
        [XmlElement("Solution")] public StringType[] Solution { get; set; }
        [XmlAttribute] public string type { get; set; }
    }

    public class IncidentwithoutJournalUpdatesInstanceTypeExplanation
    {
        [XmlElement("explanation")] public StringType[] explanation { get; set; }
        [XmlAttribute] public string type { get; set; }
    }

    /// <summary>
    /// The incident's fields in the order the WSDL lists them.
    /// </summary>
    public class IncidentInstanceType
    {
        public StringType IncidentID { get; set; }
        public StringType Category { get; set; }
        public DateTimeType OpenTime { get; set; }
        public StringType OpenedBy { get; set; }
        public StringType Urgency { get; set; }
        public DateTimeType UpdatedTime { get; set; }
        public StringType AssignmentGroup { get; set; }
        public DateTimeType ClosedTime { get; set; }
        public StringType ClosedBy { get; set; }
        public StringType ClosureCode { get; set; }
        public StringType AffectedCI { get; set; }
        public IncidentInstanceTypeDescription Description { get; set; }
        public IncidentInstanceTypeSolution Solution { get; set; }
        public StringType Assignee { get; set; }
        public StringType Contact { get; set; }
        public IncidentInstanceTypeJournalUpdates JournalUpdates { get; set; }
        public StringType AlertStatus { get; set; }
        public StringType ContactLastName { get; set; }
        public StringType ContactFirstName { get; set; }
        public StringType Company { get; set; }
        public StringType Title { get; set; }
        public StringType TicketOwner { get; set; }
        public StringType UpdatedBy { get; set; }
        public StringType Status { get; set; }
        public StringType Area { get; set; }
        public DecimalType SLAAgreementID { get; set; }
        public StringType SiteCategory { get; set; }
        public StringType Subarea { get; set; }
        public StringType ProblemType { get; set; }
        public StringType ResolutionFixType { get; set; }
        public StringType UserPriority { get; set; }
        public StringType Location { get; set; }
        public IncidentInstanceTypeExplanation explanation { get; set; }
        public StringType Impact { get; set; }
        public StringType folder { get; set; }
        public StringType Service { get; set; }
        [XmlArrayItem("attachment")] public AttachmentType[] attachments { get; set; }
        [XmlAttribute] public string query { get; set; }
        [XmlAttribute] public string uniquequery { get; set; }
        [XmlAttribute] public string recordid { get; set; }
        [XmlAttribute] public long updatecounter { get; set; }
        [XmlIgnore] public bool updatecounterSpecified { get; set; }
    }

    public class IncidentwithoutJournalUpdatesInstanceType
    {
        public StringType IncidentID { get; set; }
        public StringType Category { get; set; }
        public DateTimeType OpenTime { get; set; }
        public StringType OpenedBy { get; set; }
        public StringType Urgency { get; set; }
        public DateTimeType UpdatedTime { get; set; }
        public StringType AssignmentGroup { get; set; }
        public DateTimeType ClosedTime { get; set; }
        public StringType ClosedBy { get; set; }
        public StringType ClosureCode { get; set; }
        public StringType AffectedCI { get; set; }
        public IncidentwithoutJournalUpdatesInstanceTypeDescription Description { get; set; }
        public IncidentwithoutJournalUpdatesInstanceTypeSolution Solution { get; set; }
        public StringType Assignee { get; set; }
        public StringType Contact { get; set; }
        public StringType AlertStatus { get; set; }
        public StringType ContactLastName { get; set; }
        public StringType ContactFirstName { get; set; }
        public StringType Company { get; set; }
        public StringType Title { get; set; }
        public StringType TicketOwner { get; set; }
        public StringType UpdatedBy { get; set; }
        public StringType Status { get; set; }
        public StringType Area { get; set; }
        public DecimalType SLAAgreementID { get; set; }
        public StringType SiteCategory { get; set; }
        public StringType Subarea { get; set; }
        public StringType ProblemType { get; set; }
        public StringType ResolutionFixType { get; set; }
        public StringType UserPriority { get; set; }
        public StringType Location { get; set; }
        public IncidentwithoutJournalUpdatesInstanceTypeExplanation explanation { get; set; }
        public StringType Impact { get; set; }
        public StringType folder { get; set; }
        public StringType Service { get; set; }
        [XmlArrayItem("attachment")] public AttachmentType[] attachments { get; set; }
        [XmlAttribute] public string query { get; set; }
        [XmlAttribute] public string uniquequery { get; set; }
        [XmlAttribute] public string recordid { get; set; }
        [XmlAttribute] public long updatecounter { get; set; }
        [XmlIgnore] public bool updatecounterSpecified { get; set; }
    }

    public class IncidentModelType
    {
        public IncidentKeysType keys { get; set; }
        public IncidentInstanceType instance { get; set; }
    }

    public class IncidentwithoutJournalUpdatesModelType
    {
        public IncidentwithoutJournalUpdatesKeysType keys { get; set; }
        public IncidentwithoutJournalUpdatesInstanceType instance { get; set; }
    }

    /// <summary>
    /// What every response carries: the outcome, its message and the server's messages.
    /// </summary>
    public abstract class ResponseType
    {
        [XmlArrayItem("message")] public MessageType[] messages { get; set; }
        [XmlAttribute] public StatusType status { get; set; }
        [XmlAttribute] public string message { get; set; }
        [XmlAttribute] public decimal returnCode { get; set; }
    }

    public class IncidentModelRequest
    {
        public IncidentModelType model { get; set; }
    }

    public class IncidentModelResponse : ResponseType
    {
        public IncidentModelType model { get; set; }
    }

    public class RetrieveIncidentRequest : IncidentModelRequest { }
    public class RetrieveIncidentResponse : IncidentModelResponse { }
    public class CreateIncidentRequest : IncidentModelRequest { }
    public class CreateIncidentResponse : IncidentModelResponse { }
    public class UpdateIncidentRequest : IncidentModelRequest { }
    public class UpdateIncidentResponse : IncidentModelResponse { }
    public class ResolveIncidentRequest : IncidentModelRequest { }
    public class ResolveIncidentResponse : IncidentModelResponse { }
    public class CloseIncidentRequest : IncidentModelRequest { }
    public class CloseIncidentResponse : IncidentModelResponse { }
    public class ReopenIncidentRequest : IncidentModelRequest { }
    public class ReopenIncidentResponse : IncidentModelResponse { }

    public class RetrieveIncidentwithoutJournalUpdatesRequest
    {
        public IncidentwithoutJournalUpdatesModelType model { get; set; }
    }

    public class RetrieveIncidentwithoutJournalUpdatesResponse : ResponseType
    {
        public IncidentwithoutJournalUpdatesModelType model { get; set; }
    }

    public class RetrieveIncidentKeysListRequest : IncidentModelRequest
    {
        [XmlAttribute] public bool ignoreEmptyElements { get; set; }
    }

    public class RetrieveIncidentKeysListResponse : ResponseType
    {
        [XmlElement("keys")] public IncidentKeysType[] keys { get; set; }
    }

    public class RetrieveIncidentListRequest
    {
        [XmlElement("keys")] public IncidentKeysType[] keys { get; set; }
    }

    public class RetrieveIncidentListResponse : ResponseType
    {
        [XmlElement("instance")] public IncidentInstanceType[] instance { get; set; }
    }
}
