/*
 * Defines the serializable shapes that the event-provider web service takes as arguments and
 * returns. These are event parameters and their definitions, attachments, status records for
 * events, alerts and tickets, and license-information holders. Each type is a property bag with no
 * logic of its own; the web methods fill or read them. For example, RaiseEvent passes
 * EventParameter and Attachment arrays on to the proxy, and GetEventStatus returns an EventStatus.
 * Public parameterless construction and settable properties let XML serialization build and emit
 * them. Field initializers fix the values a property keeps when the matching element is absent.
 */
using System;
using System.Text;
using System.Xml.Serialization;

namespace Evtaria.Web.EnterpriseAlert
{
    #region WebService Structures
    // Structures for all web service interfaces below (.NET acceptable as Return Values)
    [Serializable]
    public class Event
    {
        public string Name
        {
            get;
            set;
        }

        public EventParameter[] EventParameters
        {
            get;
            set;
        }

        public Attachment[] Attachments
        {
            get;
            set;
        }

        /// <summary>
        /// Public parameterless constructor that XML serialization uses to create the object before
        /// assigning the properties found in the message.
        /// </summary>
        public Event()
        {
        }
    }

    /// <summary>
    /// Name/value pair for one event parameter. RaiseEvent, RaiseEventAsynchronous and
    /// SubmitEventUpdate hand arrays of these to the proxy as received, without inspecting them.
    /// </summary>
    [Serializable]
    public class EventParameter
    {
        public string Name
        {
            get;
            set;
        }

        public string Value
        {
            get;
            set;
        }
      
        public EventParameter()
        {
        }
    }

    /// <summary>
    /// Parameter declared when a provider registers. RegisterEventProvider replaces a null array of
    /// these with an empty one before passing it to the proxy, so the proxy gets an array even when
    /// the client sends none.
    /// </summary>
    [Serializable]
    public class EventParameterDefinition
    {
        public string Name
        {
            get;
            set;
        }

        public string DisplayName
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public EventParameterDefinition()
        {
        }
    }

    /// <summary>
    /// The event status type returned by the GET_EVENT_STATUS web service method. Contains
    /// current status of the alert.
    /// </summary>
    [Serializable]
    public class EventStatus
    {
        /// <summary>
        /// When the proxy finds no event, GetEventStatus builds this object with only EventID,
        /// StatusCode -1, Status "error" and StatusDescription. Counters then stay 0, AlertIDs
        /// stays null and Timestamp stays at its default. EventID keeps the caller's value, which
        /// is 0 or less when the lookup used ExternalEventID.
        /// </summary>
        public int EventID 
        { 
            get; set; 
        }

        public int StatusCode
        { 
            get; set; 
        }

        public string Status
        { 
            get; set; 
        }

        public string StatusDescription
        { 
            get; set; 
        }

        public string ReferenceID
        { 
            get; set; 
        }

        public string ExternalID
        {
            get; set;
        }

        public DateTime Timestamp
        { 
            get; set; 
        }

        public int AppliedPolicies
        { 
            get; set; 
        }

        public int Duplicates
        { 
            get; set; 
        }

        public int AlertsDelayed
        { 
            get; set; 
        }

        public int AlertsCreated
        { 
            get; set; 
        }

        public int[] AlertIDs
        {
            get; set;
        }
    }
     
    /// <summary>
    /// Returned by the GET_TICKET_STATUS web service method. Contains the status of a single ticket.
    /// </summary>
    [Serializable]
    public class TicketStatus
    {           
        /// <summary>
        /// Fields start at zero and null, so a status built without setters reports TicketID 0 and
        /// no status text.
        /// </summary>
        private int m_nTicketID = 0;
        private int m_nStatusCode = 0;
        private string m_strStatus = null;
        private string m_strStatusDescription = null;
       
        public int TicketID
        {
            get { return m_nTicketID; }
            set { m_nTicketID = value; }
        }

        public int StatusCode
        {
            get { return m_nStatusCode; }
            set { m_nStatusCode = value; }
        }

        public string Status
        {
            get { return m_strStatus; }
            set { m_strStatus = value; }
        }

        public string StatusDescription
        {
            get { return m_strStatusDescription; }
            set { m_strStatusDescription = value; }
        }
    }

    /// <summary>
    /// Returned by the GET_ALERT_STATUS web service method. Contains the status of a single alert.
    /// </summary>
    [Serializable]
    public class AlertStatusInfo
    {
        /// <summary>
        /// GetAlertStatus throws when the proxy returns null, so a caller of that web method never
        /// receives a null AlertStatusInfo.
        /// </summary>
        public int AlertID { get; set; }
        public Evtaria.Common.Definitions.EnterpriseAlert.AlertStatus Status { get; set; }
        public string Reason { get; set; }
        public string StatusChangeUser { get; set; }
    }

    /// <summary>
    /// File attachments accompanying an event.
    /// </summary>
    [Serializable]
    public class Attachment
    {
        /// <summary>
        /// ProcessAttachments skips any attachment whose Value is null or empty. Otherwise it takes
        /// only the file-name part of Location, so "C:\tmp\log.txt" becomes "log.txt", and writes
        /// Value into the new attachment folder under that name.
        /// </summary>
        private string m_nID = null;
        private string m_strLocation = null;
        /// <summary>
        /// Has no initializer, so an omitted Encoding element leaves the enum's zero value.
        /// ProcessAttachments decodes Value from Base64 only for AttachmentEncoding.Base64 and
        /// writes every other encoding as plain text.
        /// </summary>
        private AttachmentEncoding m_Encoding;
        private string m_strValue = null;
        private string m_strContentType = null;
        
        public string ID
        {
            get { return m_nID; }
            set { m_nID = value; }
        }

        public string Location
        {
            get { return m_strLocation; }
            set { m_strLocation = value; }
        }

        public AttachmentEncoding Encoding
        {
            get { return m_Encoding; }
            set { m_Encoding = value; }
        }

        public string Value
        {
            get { return m_strValue; }
            set { m_strValue = value; }
        }

        public string ContentType
        {
            get { return m_strContentType; }
            set { m_strContentType = value; }
        }
    }

    /// <summary>
    /// Name and value start as empty strings rather than null, so an item deserialized without one
    /// of them still yields a string.
    /// </summary>
    [Serializable]
    public class RestrictionItem
    {
        public string Name 
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        public string Value
        {
            get { return m_strValue; }
            set { m_strValue = value; }
        }

        private string m_strName = "";
        private string m_strValue = "";
    }

    /// <summary>
    /// Class containing license information about EnterpriseAlert /
    /// EventProviderAPI. Serializable.
    /// </summary>
    [Serializable]
    public class EvtariaSignedProviderLicenseInfo
    {                
        private string m_strLicenseName = "";
        /// <summary>
        /// Until set, MaxInstances is -1 and Licensed is false.
        /// </summary>
        private long m_nMaxInstances = -1;
        private bool m_bLicensed = false;
        private EventProviderSecurityMode m_SecurityMode;
        /// <summary>
        /// Starts as an empty array, so reading LicenseRestrictions on an instance that never set
        /// it returns no items rather than null.
        /// </summary>
        private RestrictionItem[] m_dictRestrictions = new RestrictionItem[] { };
        private string m_strPublicKey = null;

        public string LicenseName
        {
            get { return m_strLicenseName; }
            set { m_strLicenseName = value; }
        }

        public bool Licensed
        {
            get { return m_bLicensed; }
            set { m_bLicensed = value; }
        }

        public EventProviderSecurityMode SecurityMode
        {
            get { return m_SecurityMode; }
            set { m_SecurityMode = value; }
        }

        public long MaxInstances
        {
            get { return m_nMaxInstances; }
            set { m_nMaxInstances = value; }
        }
        
        public RestrictionItem[] LicenseRestrictions
		{	
			get { return m_dictRestrictions; }
			set { m_dictRestrictions = value; }
		}
        
        /// <summary>
        /// XmlIgnore keeps PublicKey out of XML serialization in both directions. It is never
        /// written out, and an instance read back from XML has a null PublicKey.
        /// </summary>
        [XmlIgnore]
        public string PublicKey
        {
            get { return m_strPublicKey; }
            set { m_strPublicKey = value; }
        }
    }

    /// <summary>
    /// Class containing license information about EnterpriseAlert /
    /// EventProviderAPI. Serializable.
    /// </summary>
    [Serializable]
    public class EventProviderLicenseInfo
    {
        /// <summary>
        /// Defaults describe invalid license information: no signed-provider record and zero
        /// allowed clients, recipients and throughput until a caller sets them.
        /// </summary>
        private bool m_bLicenseInfoValid = false;
        public bool IsLicenseInfoValid
        {
            get { return m_bLicenseInfoValid; }
            set { m_bLicenseInfoValid = value; }
        }

        private EvtariaSignedProviderLicenseInfo m_EvtariaSignedProvider = null;
        public EvtariaSignedProviderLicenseInfo EvtariaSignedProvider
        {
            get { return m_EvtariaSignedProvider; }
            set { m_EvtariaSignedProvider = value; }
        }

        private int m_nClients = 0;
        public int AllowedClients
        {
            get { return m_nClients; }
            set { m_nClients = value; }
        }

        private int m_nRecipients = 0;
        public int AllowedRecipients
        {
            get { return m_nRecipients; }
            set { m_nRecipients = value; }
        }

        private int m_nThroughput = 0;
        public int AllowedThroughput
        {
            get { return m_nThroughput; }
            set { m_nThroughput = value; }
        }


        private string m_strRawLicenseInfoMessage = null;
        public string RawLicenseInfoMessage
        {
            get { return m_strRawLicenseInfoMessage; }
            set { m_strRawLicenseInfoMessage = value; }
        }
    }
    #endregion
}
