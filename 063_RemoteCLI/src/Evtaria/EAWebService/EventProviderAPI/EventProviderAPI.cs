namespace RemoteCLI.Evtaria.EAWebService.EventProviderAPI {
    using System.Xml.Serialization;
    using System;
    using System.ServiceModel;
    using System.CodeDom.Compiler;
    using System.Runtime.Serialization;


    /// <summary>
    /// Interface of the WebService
    /// </summary>
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(Namespace="http://evtaria.com/WebInterface/EnterpriseAlert", ConfigurationName="Evtaria.EAWebService.EventProviderAPI.EventProviderAPIWSSoap")]
    public interface EventProviderAPIWSSoap {

        /// <summary>
        /// Provides informations about the cuttent web service
        /// </summary>
        [OperationContractAttribute(Action="http://evtaria.com/WebInterface/EnterpriseAlert/About", ReplyAction="*")]
        AboutResponse About(AboutRequest request);
        
        /// <summary>
        /// Registers a new event provider
        /// </summary>
        [OperationContractAttribute(Action="http://evtaria.com/WebInterface/EnterpriseAlert/RegisterEventProvider", ReplyAction="*")]
        RegisterEventProviderResponse RegisterEventProvider(RegisterEventProviderRequest request);

        /// <summary>
        /// Unregisters a event provider
        /// </summary>
        [OperationContractAttribute(Action="http://evtaria.com/WebInterface/EnterpriseAlert/UnregisterEventProvider", ReplyAction="*")]
        UnregisterEventProviderResponse UnregisterEventProvider(UnregisterEventProviderRequest request);
        
        /// <summary>
        /// Raises a new event.
        /// </summary>
        [OperationContractAttribute(Action="http://evtaria.com/WebInterface/EnterpriseAlert/RaiseEvent", ReplyAction="*")]
        RaiseEventResponse RaiseEvent(RaiseEventRequest request);
        
        /// <summary>
        /// Raises a new event asynchronous
        /// </summary>
        [OperationContractAttribute(Action="http://evtaria.com/WebInterface/EnterpriseAlert/RaiseEventAsynchronous", ReplyAction="*")]
        RaiseEventAsynchronousResponse RaiseEventAsynchronous(RaiseEventAsynchronousRequest request);
        
        /// <summary>
        /// Queries the web service for an event's status
        /// </summary>
        [OperationContractAttribute(Action="http://evtaria.com/WebInterface/EnterpriseAlert/GetEventStatus", ReplyAction="*")]
        GetEventStatusResponse GetEventStatus(GetEventStatusRequest request);
        
        /// <summary>
        /// Resets an Event
        /// </summary>
        [OperationContractAttribute(Action="http://evtaria.com/WebInterface/EnterpriseAlert/ResetEvent", ReplyAction="*")]
        ResetEventResponse ResetEvent(ResetEventRequest request);

        /// <summary>
        /// Queries the web service for an alerts status
        /// </summary>
        [OperationContractAttribute(Action="http://evtaria.com/WebInterface/EnterpriseAlert/GetAlertStatus", ReplyAction="*")]
        GetAlertStatusResponse GetAlertStatus(GetAlertStatusRequest request);
        
        /// <summary>
        /// Closes the alert.
        /// </summary>
        [OperationContractAttribute(Action="http://evtaria.com/WebInterface/EnterpriseAlert/CloseAlert", ReplyAction="*")]
        CloseAlertResponse CloseAlert(CloseAlertRequest request);
        
        /// <summary>
        /// Queries the web service for a tickets status
        /// </summary>
        [OperationContractAttribute(Action="http://evtaria.com/WebInterface/EnterpriseAlert/GetTicketStatus", ReplyAction="*")]
        GetTicketStatusResponse GetTicketStatus(GetTicketStatusRequest request);
        
        /// <summary>
        /// Updates the specified ticket.
        /// </summary>
        [OperationContractAttribute(Action="http://evtaria.com/WebInterface/EnterpriseAlert/UpdateTicket", ReplyAction="*")]
        UpdateTicketResponse UpdateTicket(UpdateTicketRequest request);
    }

    /// <summary>
    /// Status of an alert
    /// </summary>
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="AlertStatus", Namespace="http://evtaria.com/WebInterface/EnterpriseAlert")]
    public enum AlertStatus {
        
        [EnumMemberAttribute()]
        None = 0,
        
        [EnumMemberAttribute()]
        Open = 1,
        
        [EnumMemberAttribute()]
        Accepted = 2,
        
        [EnumMemberAttribute()]
        Closed = 3,
        
        [EnumMemberAttribute()]
        Failed = 4,
        
        [EnumMemberAttribute()]
        Error = 5,
        
        [EnumMemberAttribute()]
        NotAccepted = 6,
        
        [EnumMemberAttribute()]
        Unanswered = 7,
        
        [EnumMemberAttribute()]
        Canceled = 8,
        
        [EnumMemberAttribute()]
        Canceling = 9,

        [EnumMemberAttribute()]
        Forwarded = 10,

    }

    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="AttachmentEncoding", Namespace="http://evtaria.com/WebInterface/EnterpriseAlert")]
    public enum AttachmentEncoding {
        
        [EnumMemberAttribute()]
        NoEncoding = 0,
        
        [EnumMemberAttribute()]
        Base64 = 1,
    }
}
