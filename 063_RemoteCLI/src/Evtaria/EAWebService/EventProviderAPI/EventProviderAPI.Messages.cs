namespace RemoteCLI.Evtaria.EAWebService.EventProviderAPI {
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Runtime.Serialization;

    // The wrapped SOAP messages and data types of the web service (document/literal, as the
    // service's WSDL describes them): each request is the element named after the operation, each
    // response the element "<operation>Response" holding "<operation>Result".

    [MessageContract(WrapperName="About", WrapperNamespace="http://evtaria.com/WebInterface/EnterpriseAlert", IsWrapped=true)]
    public partial class AboutRequest {
    }

    [MessageContract(WrapperName="AboutResponse", WrapperNamespace="http://evtaria.com/WebInterface/EnterpriseAlert", IsWrapped=true)]
    public partial class AboutResponse {
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=0)]
        public string AboutResult;
    }

    [MessageContract(WrapperName="RegisterEventProvider", WrapperNamespace="http://evtaria.com/WebInterface/EnterpriseAlert", IsWrapped=true)]
    public partial class RegisterEventProviderRequest {
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=0)]
        public string Username;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=1)]
        public string Password;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=2)]
        public string ProviderName;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=3)]
        public string ProviderDescription;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=4)]
        public EventParameterDefinition[] EventParameters;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=5)]
        public string ResponseURI;
    }

    [MessageContract(WrapperName="RegisterEventProviderResponse", WrapperNamespace="http://evtaria.com/WebInterface/EnterpriseAlert", IsWrapped=true)]
    public partial class RegisterEventProviderResponse {
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=0)]
        public int RegisterEventProviderResult;
    }

    [MessageContract(WrapperName="UnregisterEventProvider", WrapperNamespace="http://evtaria.com/WebInterface/EnterpriseAlert", IsWrapped=true)]
    public partial class UnregisterEventProviderRequest {
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=0)]
        public string Username;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=1)]
        public string Password;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=2)]
        public string ProviderName;
    }

    [MessageContract(WrapperName="UnregisterEventProviderResponse", WrapperNamespace="http://evtaria.com/WebInterface/EnterpriseAlert", IsWrapped=true)]
    public partial class UnregisterEventProviderResponse {
    }

    [MessageContract(WrapperName="RaiseEvent", WrapperNamespace="http://evtaria.com/WebInterface/EnterpriseAlert", IsWrapped=true)]
    public partial class RaiseEventRequest {
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=0)]
        public string Username;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=1)]
        public string Password;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=2)]
        public string ProviderName;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=3)]
        public EventParameter[] EventParameters;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=4)]
        public Attachment[] EventAttachments;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=5)]
        public string ExternalID;
    }

    [MessageContract(WrapperName="RaiseEventResponse", WrapperNamespace="http://evtaria.com/WebInterface/EnterpriseAlert", IsWrapped=true)]
    public partial class RaiseEventResponse {
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=0)]
        public int RaiseEventResult;
    }

    [MessageContract(WrapperName="RaiseEventAsynchronous", WrapperNamespace="http://evtaria.com/WebInterface/EnterpriseAlert", IsWrapped=true)]
    public partial class RaiseEventAsynchronousRequest {
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=0)]
        public string Username;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=1)]
        public string Password;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=2)]
        public string ProviderName;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=3)]
        public EventParameter[] EventParameters;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=4)]
        public Attachment[] EventAttachments;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=5)]
        public string ExternalID;
    }

    [MessageContract(WrapperName="RaiseEventAsynchronousResponse", WrapperNamespace="http://evtaria.com/WebInterface/EnterpriseAlert", IsWrapped=true)]
    public partial class RaiseEventAsynchronousResponse {
    }

    [MessageContract(WrapperName="GetEventStatus", WrapperNamespace="http://evtaria.com/WebInterface/EnterpriseAlert", IsWrapped=true)]
    public partial class GetEventStatusRequest {
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=0)]
        public string Username;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=1)]
        public string Password;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=2)]
        public int EventID;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=3)]
        public string ProviderName;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=4)]
        public string ExternalEventID;
    }

    [MessageContract(WrapperName="GetEventStatusResponse", WrapperNamespace="http://evtaria.com/WebInterface/EnterpriseAlert", IsWrapped=true)]
    public partial class GetEventStatusResponse {
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=0)]
        public EventStatus GetEventStatusResult;
    }

    [MessageContract(WrapperName="ResetEvent", WrapperNamespace="http://evtaria.com/WebInterface/EnterpriseAlert", IsWrapped=true)]
    public partial class ResetEventRequest {
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=0)]
        public string Username;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=1)]
        public string Password;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=2)]
        public string ProviderName;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=3)]
        public int EventID;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=4)]
        public string ExternalEventID;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=5)]
        public string Description;
    }

    [MessageContract(WrapperName="ResetEventResponse", WrapperNamespace="http://evtaria.com/WebInterface/EnterpriseAlert", IsWrapped=true)]
    public partial class ResetEventResponse {
    }

    [MessageContract(WrapperName="GetAlertStatus", WrapperNamespace="http://evtaria.com/WebInterface/EnterpriseAlert", IsWrapped=true)]
    public partial class GetAlertStatusRequest {
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=0)]
        public string Username;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=1)]
        public string Password;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=2)]
        public int AlertID;
    }

    [MessageContract(WrapperName="GetAlertStatusResponse", WrapperNamespace="http://evtaria.com/WebInterface/EnterpriseAlert", IsWrapped=true)]
    public partial class GetAlertStatusResponse {
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=0)]
        public AlertStatusInfo GetAlertStatusResult;
    }

    [MessageContract(WrapperName="CloseAlert", WrapperNamespace="http://evtaria.com/WebInterface/EnterpriseAlert", IsWrapped=true)]
    public partial class CloseAlertRequest {
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=0)]
        public string Username;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=1)]
        public string Password;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=2)]
        public string ProviderName;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=3)]
        public int AlertID;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=4)]
        public string Description;
    }

    [MessageContract(WrapperName="CloseAlertResponse", WrapperNamespace="http://evtaria.com/WebInterface/EnterpriseAlert", IsWrapped=true)]
    public partial class CloseAlertResponse {
    }

    [MessageContract(WrapperName="GetTicketStatus", WrapperNamespace="http://evtaria.com/WebInterface/EnterpriseAlert", IsWrapped=true)]
    public partial class GetTicketStatusRequest {
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=0)]
        public string Username;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=1)]
        public string Password;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=2)]
        public int TicketID;
    }

    [MessageContract(WrapperName="GetTicketStatusResponse", WrapperNamespace="http://evtaria.com/WebInterface/EnterpriseAlert", IsWrapped=true)]
    public partial class GetTicketStatusResponse {
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=0)]
        public TicketStatus GetTicketStatusResult;
    }

    [MessageContract(WrapperName="UpdateTicket", WrapperNamespace="http://evtaria.com/WebInterface/EnterpriseAlert", IsWrapped=true)]
    public partial class UpdateTicketRequest {
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=0)]
        public string Username;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=1)]
        public string Password;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=2)]
        public string ProviderName;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=3)]
        public int TicketID;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=4)]
        public string NewTicketStatus;
        [MessageBodyMember(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", Order=5)]
        public string Description;
    }

    [MessageContract(WrapperName="UpdateTicketResponse", WrapperNamespace="http://evtaria.com/WebInterface/EnterpriseAlert", IsWrapped=true)]
    public partial class UpdateTicketResponse {
    }

    [DataContract(Name="EventParameter", Namespace="http://evtaria.com/WebInterface/EnterpriseAlert")]
    public partial class EventParameter {
        [DataMember(Order=0)]
        public string Name { get; set; }
        [DataMember(Order=1)]
        public string Value { get; set; }
    }

    [DataContract(Name="EventParameterDefinition", Namespace="http://evtaria.com/WebInterface/EnterpriseAlert")]
    public partial class EventParameterDefinition {
        [DataMember(Order=0)]
        public string Name { get; set; }
        [DataMember(Order=1)]
        public string DisplayName { get; set; }
        [DataMember(Order=2)]
        public string Description { get; set; }
    }

    [DataContract(Name="Attachment", Namespace="http://evtaria.com/WebInterface/EnterpriseAlert")]
    public partial class Attachment {
        [DataMember(Order=0)]
        public string ID { get; set; }
        [DataMember(Order=1)]
        public string Location { get; set; }
        [DataMember(Order=2)]
        public AttachmentEncoding Encoding { get; set; }
        [DataMember(Order=3)]
        public string Value { get; set; }
        [DataMember(Order=4)]
        public string ContentType { get; set; }
    }

    [DataContract(Name="EventStatus", Namespace="http://evtaria.com/WebInterface/EnterpriseAlert")]
    public partial class EventStatus {
        [DataMember(Order=0)]
        public int EventID { get; set; }
        [DataMember(Order=1)]
        public int StatusCode { get; set; }
        [DataMember(Order=2)]
        public string Status { get; set; }
        [DataMember(Order=3)]
        public string StatusDescription { get; set; }
        [DataMember(Order=4)]
        public string ReferenceID { get; set; }
        [DataMember(Order=5)]
        public string ExternalID { get; set; }
        [DataMember(Order=6)]
        public DateTime Timestamp { get; set; }
        [DataMember(Order=7)]
        public int AppliedPolicies { get; set; }
        [DataMember(Order=8)]
        public int Duplicates { get; set; }
        [DataMember(Order=9)]
        public int AlertsDelayed { get; set; }
        [DataMember(Order=10)]
        public int AlertsCreated { get; set; }
        [DataMember(Order=11)]
        public ArrayOfInt AlertIDs { get; set; }
    }

    [DataContract(Name="AlertStatusInfo", Namespace="http://evtaria.com/WebInterface/EnterpriseAlert")]
    public partial class AlertStatusInfo {
        [DataMember(Order=0)]
        public int AlertID { get; set; }
        [DataMember(Order=1)]
        public AlertStatus Status { get; set; }
        [DataMember(Order=2)]
        public string Reason { get; set; }
        [DataMember(Order=3)]
        public string StatusChangeUser { get; set; }
    }

    [DataContract(Name="TicketStatus", Namespace="http://evtaria.com/WebInterface/EnterpriseAlert")]
    public partial class TicketStatus {
        [DataMember(Order=0)]
        public int TicketID { get; set; }
        [DataMember(Order=1)]
        public int StatusCode { get; set; }
        [DataMember(Order=2)]
        public string Status { get; set; }
        [DataMember(Order=3)]
        public string StatusDescription { get; set; }
    }

    [CollectionDataContract(Name="ArrayOfInt", Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", ItemName="int")]
    public class ArrayOfInt : List<int> {
    }
}
