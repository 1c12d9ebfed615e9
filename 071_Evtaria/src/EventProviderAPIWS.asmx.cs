using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Services;
using Evtaria.Common;
using Evtaria.DataAccess.EA;
using Evtaria.Web.Services;
using Evtaria.Web.Services.WebService;
using Evtaria.Web.WebService;
using Evtaria.Xml;
using Evtaria.Common.ModuleSettings;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Web.EnterpriseAlert;

[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1), WebService(Namespace = "http://evtaria.com/WebInterface/EnterpriseAlert")]
public class EventProviderAPIWS 
{
    protected MainModule m_WebInterfaceManager;

    public EventProviderAPIWS()
    {
        m_WebInterfaceManager = MainModuleEventProvider.Instance;            
    }

    protected Evtaria.Web.EnterpriseAlert.MessageMasterProxyEA MessageMasterProxy
    {
        get
        {
            return m_WebInterfaceManager.MessageMasterProxy as Evtaria.Web.EnterpriseAlert.MessageMasterProxyEA;
        }
    }

    /// <summary>
    /// Provides basic information about this service including version information
    /// </summary>
    /// <remarks>
    /// Containing app-name, copyright information and assembly version.
    /// </remarks>
    [WebMethod()]       
    public string About()
    {
        ModuleInformation info = MainModuleEventConnectorServer.GetModuleInformation();

        return string.Format(Evtaria.WebService.EAWebService.App_GlobalResources.StringTable.ABOUT_ENTERPRISE_ALERT_WS, 
                info.AssemblyVersion.ToString(3),
                info.CopyRight);
    }
    
    /// <summary>
    /// Allows clients to register an event provider via the API.
    /// </summary>
    /// <param name="Username">
    /// This parameter determines the user name used by the provider
    /// to access the Evtaria system. The user must have enough rights to
    /// register a new EventProvider
    /// </param>
    /// <param name="Password">
    /// The password of the user.
    /// </param>
    /// <param name="ProviderName">
    /// A unique name used to register one or more events.
    /// </param>
    /// <param name="ProviderDescription">
    /// A textual description of the type of events handled by
    /// this event provider. This text may be used in routing rules
    /// to categorize events.
    /// </param>
    /// <param name="EventParameters">
    /// List of event parameters that are shared by all events sent 
    /// by this provider. *All* events sent to API need to obey this
    /// list, or else an error code will be issued.
    /// </param>
    /// <param name="ResponseURI">
    /// The response URI is optionally appended to the standard Local
    /// Provider (Pull) response URI consisting of
    /// 
    /// http://hostname/wmmservice/mmwebconnector/eventproviderapi.asmx/WS_EVENT
    /// 
    /// followed by /resource, the above resource being the parameter used
    /// in RegisterEventProvider.
    /// </param>
    /// <returns>
    /// Event provider index is the only way to associate this provider with
    /// usernames and workflows in EnterpriseAlert. It never changes over the
    /// entire lifetime of this event provider definition.
    /// </returns>
    [WebMethod]
    public int RegisterEventProvider(string Username, string Password, string ProviderName, string ProviderDescription,
                                    EventParameterDefinition[] EventParameters, string ResponseURI)
    {
        // Argument checks run before logon, so a missing provider name is rejected without
        // touching credentials.
        MessageMasterProxy.CheckRequiredMethodArgument("ProviderName", ProviderName);
        MessageMasterProxy.Logon(Username, Password);

        // Stays empty when no ResponseURI is given, so the provider is registered with no response
        // address.
        string addr = "";

        if (!string.IsNullOrEmpty(ResponseURI))
        {
            // The service's own WS_EVENT address is the base; the caller's ResponseURI is appended
            // as one more path segment after a slash.
            addr = CXMLMessage.CreateServiceAddress("mmwebconnector", "EventProviderAPI", "WS_EVENT");
            addr += "/" + ResponseURI;
        }

        // Null description and null parameter list become "" and an empty array, so the proxy
        // never receives nulls for these two.
        if (ProviderDescription == null)
            ProviderDescription = "";

        if (EventParameters == null)
            EventParameters = new EventParameterDefinition[0];

        // Every registration gets a fresh Guid, so registering the same ProviderName twice never
        // reuses an identifier from this side.
        Guid UUID = Guid.NewGuid();
        // ProviderName is passed twice, once in each of the proxy's two name slots.
        return MessageMasterProxy.RegisterEventProvider(ProviderName, UUID, ProviderName, 
            ProviderDescription, EventProviderTypes.StandardAPIEventProvider, EventParameters, addr);
    }

    /// <summary>
    /// Allows clients to unregister an event provider.
    /// </summary>
    /// <param name="Username">
    /// This parameter determines the user name used by the provider
    /// to access the Evtaria system. The user must have enough rights to
    /// register a new EventProvider.
    /// </param>
    /// <param name="Password">
    /// The password of the user.
    /// </param>
    /// <param name="ProviderName">
    /// The name of the event provider to be unregistered.
    /// </param>
    [WebMethod]
    public void UnregisterEventProvider(string Username, string Password, string ProviderName)
    {
        MessageMasterProxy.CheckRequiredMethodArgument("ProviderName", ProviderName);
        MessageMasterProxy.Logon(Username, Password);

        MessageMasterProxy.UnregisterEventProvider(ProviderName, EventProviderTypes.StandardAPIEventProvider);
    }

    #region Event Functions
    /// <summary>
    /// This function allows event providers to raise a new event. The given 
    /// event parameters values are checked against previously registered values.
    /// </summary>
    /// <param name="Username">
    /// This parameter determines the user name used by the provider
    /// to access the Evtaria system. The user must have enough rights to
    /// register a new EventProvider.
    /// </param>
    /// <param name="Password">
    /// The password of the user.
    /// </param>
    /// <param name="ProviderName">
    /// A unique name used to register one or more events.
    /// </param>
    /// <param name="EventParameters">
    /// List of event parameters that are shared by all events sent 
    /// by this provider. *All* events sent to API need to obey this
    /// list, or else an error code will be issued.
    /// </param>
    /// <param name="EventAttachments">
    /// List of attachments accompanying a transmitted event.
    /// </param>
    /// <param name="ExternalID">
    /// An external string identifier associated with an event. This external
    /// event identifier can be used later to reference a given event.
    /// </param>
    /// <returns>-1 on error, or the event ID on success.</returns>
    [WebMethod]
    public int RaiseEvent(string Username, string Password, string ProviderName, EventParameter[] EventParameters, Attachment[] EventAttachments, string ExternalID)
    {
        MessageMasterProxy.CheckRequiredMethodArgument("ProviderName", ProviderName);
        // Raising events uses LogonAndVerify, while the other methods here use plain Logon.
        MessageMasterProxy.LogonAndVerify(Username, Password);

        // Attachments are written to disk before the event is raised, so files stay behind even if
        // the raise fails afterwards.
        string strAttachment = this.ProcessAttachments(EventAttachments);

        MessageStatus TransmitStatus;

        TransmitStatus = MessageMasterProxy.APIRaiseEvent(ProviderName,EventProviderTypes.StandardAPIEventProvider, EventParameters, strAttachment, ExternalID);

        // Any status other than the exact lowercase string "transmitted" becomes a fault carrying
        // the proxy's code and description, so callers see a SOAP fault rather than a -1 return.
        if (TransmitStatus.LastStatus != "transmitted")
            throw new MMHttpInterfaceException(TransmitStatus.StatusDescription, TransmitStatus.StatusCode);

        return TransmitStatus.MsgIndex;         
    }

    [WebMethod]
    public void RaiseEventAsynchronous(string Username, string Password, string ProviderName, EventParameter[] EventParameters, Attachment[] EventAttachments, string ExternalID)
    {
        MessageMasterProxy.CheckRequiredMethodArgument("ProviderName", ProviderName);
        MessageMasterProxy.LogonAndVerify(Username, Password);

        string strAttachment = this.ProcessAttachments(EventAttachments);           
        MessageMasterProxy.APIRaiseEventAsync(ProviderName, EventProviderTypes.StandardAPIEventProvider, EventParameters, strAttachment, ExternalID);         
    }

    /// <summary>
    /// Writes each non-empty attachment into a fresh subfolder and returns the concatenated
    /// subfolder-relative paths. Returns "" for null or empty input, and no folder is created then.
    /// </summary>
    private string ProcessAttachments(Attachment[] attachments)
    {
        string strAttachmentList = "";

        if (attachments != null && attachments.Length > 0)
        {
            string SubFolder;

            // One subfolder per call; SubFolder is the relative prefix recorded in the result,
            // while the returned folder is the absolute write location.
            string strAttachmentFolder = MessageMasterProxy.CreateAttachmentsSubFolder(out SubFolder);

            foreach (Attachment a in attachments)
            {
                // Attachments with null or empty Value are skipped, and they add nothing to the
                // returned list.
                if (string.IsNullOrEmpty(a.Value))
                    continue;

                // GetFileName keeps only the last path segment of the client-supplied Location,
                // e.g. "C:\logs\app.txt" becomes "app.txt". Two attachments with the same file
                // name overwrite each other.
                string FileName = System.IO.Path.GetFileName(a.Location);

                if (a.Encoding == AttachmentEncoding.Base64)
                {
                    // Throws FormatException on invalid Base64, which aborts the call after
                    // earlier attachments were already written.
                    byte[] DecodedValue = Convert.FromBase64String(a.Value);

                    // FileMode.Create replaces any existing file of the same name.
                    System.IO.FileStream fs = new System.IO.FileStream(
                        strAttachmentFolder + FileName, System.IO.FileMode.Create);

                    fs.Write(DecodedValue, 0, DecodedValue.Length);
                    fs.Close();
                }
                else  //TEXT
                {
                    System.IO.StreamWriter tw = new System.IO.StreamWriter(
                        strAttachmentFolder + FileName);

                    tw.Write(a.Value);
                    tw.Close();
                }

                // Paths are joined with no separator, e.g. "sub\a.txt" followed by "sub\b.txt"
                // gives "sub\a.txtsub\b.txt". Joining rests on the format of SubFolder as returned
                // by the proxy.
                strAttachmentList += SubFolder + FileName;
            }

        }

        return strAttachmentList;
    }     

    /// <summary>
    /// Submitting an event update allows to enrich an active event with new parameter values.
    /// </summary>
    /// <param name="Username">
    /// The userName value which should be used to submit the event update.
    /// This user must have enough rights on the event to modify it.
    /// </param>
    /// <param name="Password">
    /// The password of the user.
    /// </param>
    /// <param name="ProviderName">
    /// The name of the event provider associated with this event.
    /// </param>
    /// <param name="EventID">
    /// A unique identifier for an event that should be updated.
    /// Either EventID or ExternalEventID must be provided, or both
    /// </param>
    /// <param name="ExternalID">
    /// This value may be used to identify an event with a provider
    /// specific unique identifier. If specified, this method tries to 
    /// load the event for updating. This value is ignored when EventID is provided.
    /// </param>
    /// <param name="Description">
    /// Description of the the event update.
    /// </param>
    /// <param name="ResetEvents">
    /// If true, the event status is changed to 'Reset' if the update is successfully logged in EA.
    /// </param>
    /// <param name="EventParameters">
    /// List of parameters that shall be added or overwritten with this event update.
    /// </param>
    /// <returns>
    /// On error: -1, otherwise the eventId associated with this event update.
    /// </returns>
    [WebMethod]
    public virtual int SubmitEventUpdate(string Username, string Password, string ProviderName, int EventID,
        string ExternalID, string Description, bool ResetEvents, EventParameter[] EventParameters)
    {
        MessageMasterProxy.CheckRequiredMethodArgument("ProviderName", ProviderName);
        MessageMasterProxy.Logon(Username, Password);

        MessageStatus TransmitStatus;
        // EventID and ExternalID are both forwarded unchanged; which one wins is decided by the
        // proxy.
        TransmitStatus = MessageMasterProxy.APISubmitEventUpdate(ProviderName, EventProviderTypes.StandardAPIEventProvider, EventID, ExternalID, Description, ResetEvents, EventParameters);

        if (TransmitStatus.LastStatus != "transmitted")
            throw new MMHttpInterfaceException(TransmitStatus.StatusDescription, TransmitStatus.StatusCode);

        return TransmitStatus.MsgIndex;
    }

    /// <summary>
    /// Getting an event status allows to obtain information about events.
    /// </summary>
    /// <param name="Username">
    /// The userName value which should be used to get information about event.
    /// This user must have enough rights to get event information.
    /// </param>
    /// <param name="Password">
    /// The password of the user.
    /// </param>
    /// <param name="EventID">
    /// A unique identifier for an event that should be enriched.
    /// </param>
    /// <param name="ProviderName">
    /// The name of the event provider associated with this event.
    /// </param>
    /// <param name="ExternalEventID">
    /// This value may be used to identify an event with a provider
    /// specific unique identifier. If specified, this method tries to 
    /// load the event for updating. This value is ignored when eventID is provided.
    /// </param>
    [WebMethod]
    public EventStatus GetEventStatus(string Username, string Password,
        int EventID, string ProviderName, string ExternalEventID)
    {
        // The ID check passes if either value is non-empty. An EventID of zero or below adds
        // nothing, e.g. EventID 0 with ExternalEventID "abc" passes, while 0 with null fails.
        MessageMasterProxy.CheckRequiredMethodArgument("EventID or ExternalEventID", ExternalEventID + (EventID <= 0 ? "" : EventID.ToString()));

        // ProviderName is only required when lookup goes by external ID, since an external ID is
        // only meaningful per provider.
        if (EventID <= 0)
            MessageMasterProxy.CheckRequiredMethodArgument("ProviderName", ProviderName);

        MessageMasterProxy.Logon(Username, Password);

        EventStatus EventInfo = MessageMasterProxy.APIGetEventStatus(EventID, ProviderName, ExternalEventID);

        // A missing event is reported in-band with StatusCode -1 and Status "error" instead of as
        // a fault, unlike GetAlertStatus.
        if (EventInfo == null)
        {
            EventInfo = new EventStatus()
            {
                EventID = EventID,
                StatusCode = -1,
                Status = "error",
                StatusDescription = String.Format("Event with ID {0} does not exist.", EventID > 0 ? EventID.ToString() : ExternalEventID)
            };
        }

        return EventInfo;
    }

    /// <summary>
    /// Resetting an event updates the event state to "reset" from e.g. "open".
    /// </summary>
    /// <param name="Username">
    /// The userName value which should be used to reset the event.
    /// This user must have enough rights on the event to modify it.
    /// </param>
    /// <param name="Password">
    /// The password of the user.
    /// </param>
    /// <param name="ProviderName">
    /// The name of the event provider associated with this event.
    /// </param>
    /// <param name="EventID">
    /// A unique identifier for an event that should be updated.
    /// Either eventID or ExternalEventID must be provided, or both
    /// </param>
    /// <param name="ExternalEventID">
    /// This value may be used to identify an event with a provider
    /// specific unique identifier. If specified, this method tries to 
    /// load the event for updating. This value is ignored when eventID is provided.
    /// </param>
    /// <param name="Description">
    /// Description of the the event reset.
    /// </param>
    [WebMethod]
    public virtual void ResetEvent(string Username, string Password, string ProviderName, int EventID, string ExternalEventID, string Description)
    {
        // Same identification rule as GetEventStatus: a positive EventID, or a non-empty
        // ExternalEventID together with ProviderName.
        MessageMasterProxy.CheckRequiredMethodArgument("EventID or ExternalEventID", ExternalEventID + (EventID <= 0 ? "" : EventID.ToString()));

        if (EventID <= 0)
            MessageMasterProxy.CheckRequiredMethodArgument("ProviderName", ProviderName);

        MessageMasterProxy.Logon(Username, Password);

        MessageMasterProxy.APIResetEvent(ProviderName, EventID, ExternalEventID, Description);
    }
    #endregion

    #region Alert Functions

    /// <summary>
    /// Retrieving the alert status allows a service to query whether or not a given alert is still
    /// open or already closed.
    /// </summary>
    /// <param name="Username">
    /// The userName value which should be used to get information about alert.
    /// This user must have enough rights to get alert information.
    /// </param>
    /// <param name="Password">
    /// The password of the user.
    /// </param>
    /// <param name="AlertID">
    /// The user defined identifier for the alert. This identifier would have been
    /// passed to an alert creation function.
    /// </param>
    [WebMethod]
    public AlertStatusInfo GetAlertStatus(string Username, string Password, int AlertID)
    {
        // Mapping non-positive IDs to null makes the required-argument check reject them.
        MessageMasterProxy.CheckRequiredMethodArgument("AlertID", AlertID <= 0 ? null : AlertID.ToString());

        MessageMasterProxy.Logon(Username, Password);

        AlertStatusInfo Info = MessageMasterProxy.APIGetAlertStatus(AlertID);

        // A missing alert is raised as a fault with code 1, unlike GetEventStatus, which returns
        // an error object.
        if (Info == null)
            throw new MMHttpInterfaceException(Evtaria.WebService.EAWebService.App_GlobalResources.StringTable.HTTP_RESPONSE_MSG_ALERT_NOT_FOUND, 1);

        return Info;
    }
    
    /// <summary>
    /// Closing an alert allows a service to update the status of an existing alert from e.g.
    /// open to closed.
    /// </summary>
    /// <param name="Username">
    /// The userName value which should be used to close the alert.
    /// This user must have enough rights on the alert to close it.
    /// </param>
    /// <param name="Password">
    /// The password of the user.
    /// </param>
    /// <param name="ProviderName">
    /// The name of the event provider associated with this alert.
    /// </param>
    /// <param name="AlertID">
    /// The ID of the alert that should be closed.
    /// </param>
    /// <param name="Description">
    /// Description of the the alert update.
    /// </param>
    [WebMethod]
    public void CloseAlert(string Username, string Password, string ProviderName, int AlertID, string Description)
    {
        MessageMasterProxy.CheckRequiredMethodArgument("ProviderName", ProviderName);
        MessageMasterProxy.CheckRequiredMethodArgument("AlertID", AlertID <= 0 ? null : AlertID.ToString());

        MessageMasterProxy.Logon(Username, Password);

        MessageMasterProxy.APICloseAlert(ProviderName, AlertID, Description);            
    }
#endregion

#region Obsolete Ticket Handling
    /// <summary>
    /// Getting an ticket status allows services to obtain more information about a 
    /// ticket.
    /// </summary>
    /// <param name="Username">
    /// The userName value which should be used to get information about ticket.
    /// </param>
    /// <param name="Password">
    /// The password of the user.
    /// </param>
    /// <param name="TicketID">
    /// A unique identifier for an ticket that should be enriched.
    /// </param>
    [WebMethod]
    [Obsolete]
    public TicketStatus GetTicketStatus(string Username, string Password,int TicketID)
    {
        MessageMasterProxy.Logon(Username, Password);
        return MessageMasterProxy.APIGetTicketStatus(TicketID);
    }

    /// <summary>
    /// Updating an ticket updates the ticket state from e.g. "new" to "processed".
    /// </summary>
    /// <param name="Username">
    /// The userName value which should be used to update the ticket.
    /// This user must have enough rights on the ticket to modify it.
    /// </param>
    /// <param name="Password">
    /// The password of the user.
    /// </param>
    /// <param name="ProviderName">
    /// The name of the event provider associated with this ticket.
    /// </param>
    /// <param name="TicketID">
    /// A unique identifier for an ticket that should be updated.
    /// Either ticketID or ExternalTicketID must be provided, or both
    /// </param>
    /// <param name="NewTicketStatus">
    /// This value depends on the type of ticket 
    /// (@see EnterpriseAlert.TicketStatus.TicketStatusTypes).
    /// </param>
    /// <param name="Description">
    /// Description of the the ticket update.
    /// </param>
    [WebMethod]
    [Obsolete]
    public virtual void UpdateTicket(string Username, string Password, string ProviderName, int TicketID,
                                    string NewTicketStatus, string Description)
    {
        MessageMasterProxy.CheckRequiredMethodArgument("ProviderName", ProviderName);
        MessageMasterProxy.Logon(Username, Password);
        // Unlike the other ID checks, only zero is rejected here, and this check runs after logon.
        MessageMasterProxy.CheckRequiredMethodArgument("TicketID", TicketID == 0 ? null : TicketID.ToString());

        // A status with no internal mapping is rejected by passing null to the required-argument
        // check, which reports NewTicketStatus as missing.
        if (string.IsNullOrEmpty(Evtaria.Common.Definitions.EnterpriseAlert.Constants.TicketStatus.ToInternalTicketStatus(NewTicketStatus)))
            MessageMasterProxy.CheckRequiredMethodArgument("NewTicketStatus", (string)null);
  
        MessageStatus TransmitStatus;
        // The caller's original status string is forwarded, not the mapped internal value.
        TransmitStatus = MessageMasterProxy.APIUpdateTicket(ProviderName, TicketID, NewTicketStatus, Description);

        if (TransmitStatus.LastStatus != "transmitted")
            throw new MMHttpInterfaceException(TransmitStatus.StatusDescription, TransmitStatus.StatusCode);
    }
#endregion     
}
