/*
 * Lets external event providers register, unregister, raise, update and reset events over plain
 * HTTP, and query event and alert status. Every handler follows the same path: check the required
 * arguments, log on through MessageMasterProxy, turn raw HTTP inputs (semicolon lists,
 * dictionaries, posted files) into the proxy's types, make one proxy call, and return a response
 * string built from the resource string table. The proxy is read through MainModule on each
 * access, and that always resolves to the shared MainModuleEventProvider instance. A proxy status
 * other than "transmitted" is thrown as MMHttpInterfaceException, which CreateErrorResponse writes
 * as a plain-text body with the configured HTTP status code.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.IO;

using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Web.Services.WebService;
using Evtaria.Web.WebService;
using Evtaria.Web.EnterpriseAlert;
using Evtaria.Xml;
using App_GlobalResources = Evtaria.WebService.EAWebService.App_GlobalResources;

public class EventProviderAPI : HttpInterfaceBasePage
{
    #region HTML
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    #endregion
    #region About Method
    /// <summary>
    /// This method returns information about the Enterprise Alert
    /// Module HTTP Event Connector
    /// </summary>
    /// <returns>Stringtable that contains the module version 
    /// as well as copyright information</returns>
    [MMHTTPRequestHandler]
    public virtual String About()
    {
        var moduleInfo =
            Evtaria.Web.EnterpriseAlert.MainModuleEventConnectorServer.GetModuleInformation();
        return string.Format(
            App_GlobalResources.StringTable.ABOUT_ENTERPRISE_ALERT_HTTP,
            moduleInfo.AssemblyVersion.ToString(3),
            moduleInfo.CopyRight);
    }
    #endregion

    #region Register Event Provider Method
    /// <summary>
    /// This method registers a new Event Provider for the
    /// Enterprise Alert Module HTTP Event Connector.
    /// The result is the created / updated ProviderID.
    /// </summary>
    /// <param name="strUsername">User Name to Logon User</param>
    /// <param name="strPassword">Password to Logon User</param>
    /// <param name="strProviderName">Unique Event Provider Name, 
    /// recognized by the Enterprise Alert
    /// Module. To raise events the module must be registered with
    /// this name. Associations for handling the events must be done
    /// with this name, too.</param>
    /// <param name="strProviderDescription">Optinonal Event Provider
    /// description.</param>
    /// <param name="strEventParameters">The event parameters that will 
    /// be provided when raising events, separated by semicolon.</param>
    /// <param name="strResponseURI">The response URI for the event provider.</param>
    /// <returns>The created / updated Provider ID</returns>
    [MMHTTPRequestHandler]
    public virtual String RegisterEventProvider(
        String strUsername,
        String strPassword,
        String strProviderName,
        String strProviderDescription,
        String strEventParameters,
        String strResponseURI)
    {
        // The provider-name check runs before the logon, so a request without a name is checked
        // before its credentials are used.
        MessageMasterProxy.CheckRequiredMethodArgument(
            "strProviderName", strProviderName);
        MessageMasterProxy.Logon(
            strUsername, strPassword);

        // The address stays empty when no response URI is given. Otherwise it is the HTTP_EVENT
        // service address with the caller's value appended after a slash, so "abc" becomes
        // "<service address>/abc".
        String strResponseURIAddress = "";
        if (!string.IsNullOrEmpty(strResponseURI))
        {
            strResponseURIAddress = CXMLMessage.CreateServiceAddress(
                        "mmwebconnector", "EventProviderAPI", "HTTP_EVENT");
            strResponseURIAddress += "/" + strResponseURI;
        }

        // A null description becomes an empty string, so registration always receives a string.
        if (strProviderDescription == null)
        {
            strProviderDescription = "";
        }

        // Each semicolon-separated name becomes one definition whose name and display name are
        // equal and whose description is empty. Empty entries are dropped, so "a;;b;" yields two
        // definitions, a and b. Entries are not trimmed, so "a; b" yields "a" and " b". A null
        // string yields an empty list.
        var eventParameters = new List<EventParameterDefinition>();
        if (strEventParameters != null)
        {
            foreach (var parameter in strEventParameters.Split(
                new char[] { ';' },
                StringSplitOptions.RemoveEmptyEntries))
            {
                eventParameters.Add(
                    new EventParameterDefinition
                    {
                        Name = parameter,
                        DisplayName = parameter,
                        Description = ""
                    });
            }
        }

        // A fresh GUID is created on every call. The provider name is passed in two argument
        // positions, and the type is fixed to StandardAPIEventProvider.
        var providerGuid = Guid.NewGuid();
        var nProviderID = MessageMasterProxy.RegisterEventProvider(
            strProviderName, providerGuid, strProviderName,
            strProviderDescription,
            EventProviderTypes.StandardAPIEventProvider,
            eventParameters.ToArray(), strResponseURIAddress);

        // The provider ID returned by the proxy is placed into the registered-response text.
        return string.Format(
            App_GlobalResources.StringTable.HTTP_RESPONSE_EVENT_PROVIDER_REGISTERED,
            nProviderID);
    }
    #endregion

    #region Unregister Event Provider Method
    /// <summary>
    /// This method unregisters the Event Provider with the given Name.
    /// </summary>
    /// <param name="strUsername">User Name to Logon User</param>
    /// <param name="strPassword">Password to Logon User</param>
    /// <param name="strProviderName">The name of the registered Event
    /// Provider, that shall be removed.</param>
    /// <returns>Success</returns>
    [MMHTTPRequestHandler]
    public virtual String UnregisterEventProvider(
        String strUsername,
        String strPassword,
        String strProviderName)
    {
        // This uses the same order as registration: argument check, then logon. Unregistration
        // matches the name only among StandardAPIEventProvider providers.
        MessageMasterProxy.CheckRequiredMethodArgument(
            "strProviderName", strProviderName);
        MessageMasterProxy.Logon(
            strUsername, strPassword);

        MessageMasterProxy.UnregisterEventProvider(
            strProviderName, EventProviderTypes.StandardAPIEventProvider);

        return App_GlobalResources.StringTable.HTTP_RESPONSE_OK;
    }
    #endregion

    #region Raise Event
    /// <summary>
    /// This method raises an event in Enterprise Alert.
    /// </summary>
    /// <param name="strUsername">User Name to Logon User</param>
    /// <param name="strPassword">Password to Logon User</param>
    /// <param name="strProviderName">The name of the registered Event
    /// Provider, which raises the Event.</param>
    /// <param name="dictEventParameters">The event parameters of
    /// the raised event. Use for serialization within HTTP request.</param>
    /// <param name="Attachments">Attachments for the event. Use for MIME
    /// serialization within HTTP request.</param>
    /// <param name="AttachmentURIs">Attachment URIs for the event. Use for MIME
    /// serialization within HTTP request.</param>
    /// <param name="strExternalID">The event's external ID.</param>
    /// <returns>Success</returns>
    [MMHTTPRequestHandler]
    public virtual String RaiseEvent(
        String strUsername,
        String strPassword,
        String strProviderName,
        Dictionary<string, string> dictEventParameters,
        HttpFileCollection Attachments,
        String AttachmentURIs,
        String strExternalID)
    {
        // Raising an event uses LogonAndVerify instead of Logon, and so does the asynchronous
        // variant. The other handlers call plain Logon.
        MessageMasterProxy.CheckRequiredMethodArgument(
            "strProviderName", strProviderName);
        MessageMasterProxy.LogonAndVerify(
            strUsername, strPassword);

        // Parameters are converted and posted files are saved to disk before the proxy raises the
        // event. A null dictionary yields an empty parameter array.
        var eventParameters =
            ConvertEventParameters(dictEventParameters);
        var eventAttachmentURIs =
            ProcessAttachments(Attachments, AttachmentURIs);

        var messageStatus = MessageMasterProxy.APIRaiseEvent(
            strProviderName, EventProviderTypes.StandardAPIEventProvider,
            eventParameters.ToArray(), eventAttachmentURIs, strExternalID);

        // Only a LastStatus of exactly "transmitted" counts as success. Any other status is thrown
        // with the proxy's description and code, and CreateErrorResponse renders it.
        if (messageStatus.LastStatus != "transmitted")
        {
            throw new MMHttpInterfaceException(
                messageStatus.StatusDescription,
                messageStatus.StatusCode);
        }

        // The message index from the status goes into the event-raised response text.
        return string.Format(
            App_GlobalResources.StringTable.HTTP_RESPONSE_EVENT_RAISED,
            messageStatus.MsgIndex);
    }
    #endregion

    #region Raise Event Asynchronous
    /// <summary>
    /// This method raises an event in Enterprise Alert asynchronous.
    /// The web service responds immediately after the method is called and
    /// does not wait for the transmission of the event.
    /// </summary>
    /// <param name="strUsername">User Name to Logon User</param>
    /// <param name="strPassword">Password to Logon User</param>
    /// <param name="strProviderName">The name of the registered Event
    /// Provider, which raises the Event.</param>
    /// <param name="dictEventParameters">The event parameters of
    /// the raised event. Use for serialization within HTTP request.</param>
    /// <param name="Attachments">Attachments for the event. Use for MIME
    /// serialization within HTTP request.</param>
    /// <param name="AttachmentURIs">Attachment URIs for the event. Use for MIME
    /// serialization within HTTP request.</param>
    /// <param name="strExternalID">The event's external ID.</param>
    /// <returns>Success</returns>
    [MMHTTPRequestHandler]
    public virtual String RaiseEventAsynchronous(
        String strUsername,
        String strPassword,
        String strProviderName,
        Dictionary<string, string> dictEventParameters,
        HttpFileCollection Attachments,
        String AttachmentURIs,
        String strExternalID)
    {
        MessageMasterProxy.CheckRequiredMethodArgument(
            "strProviderName", strProviderName);
        MessageMasterProxy.LogonAndVerify(
            strUsername, strPassword);

        var eventParameters =
            ConvertEventParameters(dictEventParameters);
        var eventAttachmentURIs =
            ProcessAttachments(Attachments, AttachmentURIs);

        // No status is inspected here. The OK response only means that APIRaiseEventAsync
        // returned; it says nothing about a later transmission.
        MessageMasterProxy.APIRaiseEventAsync(
            strProviderName, EventProviderTypes.StandardAPIEventProvider,
            eventParameters.ToArray(), eventAttachmentURIs, strExternalID);

        return App_GlobalResources.StringTable.HTTP_RESPONSE_OK;
    }
    #endregion

    #region SubmitEventUpdate
    /// <summary>
    /// This method submits an update for a EA event.
    /// </summary>
    /// <param name="strUsername">User Name to Logon User</param>
    /// <param name="strPassword">Password to Logon User</param>
    /// <param name="strProviderName">The name of the registered Event
    /// Provider, which submits the update.</param>
    /// <param name="nEventID">The ID of the event for which
    /// the action request shall be submitted - optional when strExternalID is given.</param>
    /// <param name="strExternalID">The external ID of the event for which
    /// the action request shall be submitted - optional when nEventID is given.</param>
    /// <param name="strDescription">The action request description.</param>
    /// <param name="bResetEvents">Determines if all existing alerts
    /// belonging to the event are closed before closing the event.
    /// Otherwise it waits until all alerts are closed.</param>
    /// <param name="dictEventParameters">The event parameters of
    /// the raised event. Use for serialization within HTTP request.</param>
    /// <returns>Success</returns>
    [MMHTTPRequestHandler]
    public virtual String SubmitEventUpdate(
        String strUsername,
        String strPassword,
        String strProviderName,
        Int32 nEventID,
        String strExternalID,
        String strDescription,
        bool bResetEvents,
        Dictionary<string, string> dictEventParameters)
    {
        // Only the provider name is required here. The event ID and external ID are passed to the
        // proxy unchanged, so the proxy decides which of them identifies the event.
        MessageMasterProxy.CheckRequiredMethodArgument(
            "strProviderName", strProviderName);
        MessageMasterProxy.Logon(
            strUsername, strPassword);

        var eventParameters =
            ConvertEventParameters(dictEventParameters);

        // Unlike the raise handlers, this handler uses plain Logon. The reset flag is passed
        // through unchanged.
        var messageStatus = MessageMasterProxy.APISubmitEventUpdate(
            strProviderName, EventProviderTypes.StandardAPIEventProvider,
            nEventID, strExternalID, strDescription, bResetEvents,
            eventParameters.ToArray());

        // The same "transmitted" rule as RaiseEvent turns any other status into an
        // MMHttpInterfaceException.
        if (messageStatus.LastStatus != "transmitted")
        {
            throw new MMHttpInterfaceException(
                messageStatus.StatusDescription,
                messageStatus.StatusCode);
        }

        // The success text reuses the event-raised format and carries the message index of the
        // update.
        return string.Format(
            App_GlobalResources.StringTable.HTTP_RESPONSE_EVENT_RAISED,
            messageStatus.MsgIndex);
    }
    #endregion

    #region Private Helpers
    /// <summary>
    /// Creates one EventParameter per dictionary key and looks up its value by that key, in the
    /// dictionary's enumeration order. A null dictionary yields an empty list and never null, so
    /// callers can always call ToArray on the result.
    /// </summary>
    private List<EventParameter> ConvertEventParameters(
        Dictionary<string, string> dictEventParameters)
    {
        var eventParameters = new List<EventParameter>();

        if (dictEventParameters != null)
        {
            foreach (var _parameter in dictEventParameters.Keys)
            {
                eventParameters.Add(
                    new EventParameter
                    {
                        Name = _parameter,
                        Value = dictEventParameters[_parameter]
                    });
            }
        }

        return eventParameters;
    }

    /// <summary>
    /// Builds the semicolon-separated attachment URI list. It starts from the caller's URI string
    /// (null becomes empty) and appends subfolder plus file name for each saved non-empty file.
    /// With AttachmentURIs "x" and files a.txt and b.txt, the result is
    /// "x;&lt;sub&gt;a.txt;&lt;sub&gt;b.txt".
    /// </summary>
    private String
        ProcessAttachments(
        HttpFileCollection attachments,
        String strAttachmentURIs)
    {
        var eventAttachmentURIs =
            strAttachmentURIs == null ? "" : strAttachmentURIs;
        // If there is no file collection, or it is empty, the caller's URI string is returned as
        // given, or an empty string if it was null.
        if ((attachments != null) && (attachments.Count > 0))
        {
            // save posted files in attachments folder and add
            // URIs to Event

            String strAttachmentsSubFolder = null;
            String strAttachmentPathForCurrentEvent = null;

            foreach (String _attachmentFormKey in attachments.Keys)
            {
                HttpPostedFile postedFile = attachments[_attachmentFormKey];
                // Zero-length files are neither saved nor listed.
                if (postedFile.ContentLength > 0)
                {
                    // Only the last component of the client-supplied name is kept, so
                    // "C:\tmp\a.txt" becomes "a.txt".
                    String strFileName =
                        Path.GetFileName(postedFile.FileName);

                    // The subfolder is created lazily, on the first non-empty file and at most
                    // once per request, so a request holding only empty files creates none. The
                    // return value is the full path that files are written to. The out value is
                    // the subfolder text used in URIs. Both are joined directly to the file name
                    // with no separator added here.
                    if (string.IsNullOrEmpty(strAttachmentPathForCurrentEvent))
                    {
                        strAttachmentPathForCurrentEvent =
                            MessageMasterProxy.CreateAttachmentsSubFolder(
                                out strAttachmentsSubFolder);
                    }

                    postedFile.SaveAs(strAttachmentPathForCurrentEvent + strFileName);
                    // A semicolon is added only when something already precedes the new entry, so
                    // the list never starts with a separator.
                    if (eventAttachmentURIs.Length > 0)
                    {
                        eventAttachmentURIs += ";";
                    }

                    eventAttachmentURIs += strAttachmentsSubFolder + strFileName;
                }
            }
        }

        return eventAttachmentURIs;
    }
    #endregion
    #region GetEventStatus
    [MMHTTPRequestHandler]
    public virtual String GetEventStatus(
        String strUsername,
        String strPassword,
        Int32 nEventID,
        String strProviderName,
        String strExternalEventID)
    {
        // The two identifiers are concatenated, and an ID of 0 or less contributes nothing.
        // External ID null with ID 0 yields "" and counts as missing. External ID "" with ID 5
        // yields "5" and passes.
        MessageMasterProxy.CheckRequiredMethodArgument("EventID or ExternalEventID", strExternalEventID + (nEventID <= 0 ? "" : nEventID.ToString()));
        // Without a positive event ID, the event is looked up by external ID, so the provider name
        // becomes required as well.
        if (nEventID <= 0)
        {
            MessageMasterProxy.CheckRequiredMethodArgument("strProviderName", strProviderName);
        }
        MessageMasterProxy.Logon(
            strUsername, strPassword);
        var eventStatus = MessageMasterProxy.APIGetEventStatus(
            nEventID, strProviderName, strExternalEventID);
        // A missing event is returned as a regular response with code 1 and the not-found text,
        // not thrown through CreateErrorResponse.
        if (eventStatus == null)
        {
            return
                GetDefaultResponseText(
                    1,
                    App_GlobalResources.StringTable.HTTP_RESPONSE_MSG_EVENT_NOT_FOUND);
        }
        else
        {
            // Alert IDs are joined with semicolons, so [3, 7] gives "3;7". A null list gives an
            // empty string.
            var strAlertIDs = eventStatus.AlertIDs != null ? string.Join(";", eventStatus.AlertIDs.Select(id => id.ToString()).ToArray()) : string.Empty;
            var strResponse = string.Format(
                App_GlobalResources.StringTable.HTTP_RESPONSE_EVENT_STATUS,
                eventStatus.EventID,
                eventStatus.AppliedPolicies,
                eventStatus.Duplicates,
                eventStatus.AlertsDelayed,
                eventStatus.AlertsCreated,
                strAlertIDs);

            return strResponse;
        }
    }
    #endregion

    #region ResetEvent
    [MMHTTPRequestHandler]
    public virtual String ResetEvent(
        String strUsername,
        String strPassword,
        String strProviderName,
        Int32 nEventID,
        String strExternalEventID,
        String strDescription)
    {
        // This uses the same identification rule as GetEventStatus: either a positive event ID, or
        // an external ID together with a provider name.
        MessageMasterProxy.CheckRequiredMethodArgument("EventID or ExternalEventID", strExternalEventID + (nEventID <= 0 ? "" : nEventID.ToString()));
        if (nEventID <= 0)
        {
            MessageMasterProxy.CheckRequiredMethodArgument("strProviderName", strProviderName);
        }
        MessageMasterProxy.Logon(
            strUsername, strPassword);

        // The provider name is passed even when the event is identified by ID, where it may be
        // null.
        MessageMasterProxy.APIResetEvent(
            strProviderName, nEventID, strExternalEventID, strDescription);

        return App_GlobalResources.StringTable.HTTP_RESPONSE_OK;
    }
    #endregion
    #region GetAlertStatus
    [MMHTTPRequestHandler]
    public virtual String GetAlertStatus(
        String strUsername,
        String strPassword,
        Int32 nAlertID)
    {
        // An ID of 0 or less is mapped to null, so it is checked as a missing argument.
        MessageMasterProxy.CheckRequiredMethodArgument("nAlertID", nAlertID <= 0 ? null : nAlertID.ToString());

        MessageMasterProxy.Logon(
            strUsername, strPassword);

        var oRecord = MessageMasterProxy.APIGetAlertStatus(nAlertID);

        // An unknown alert yields the default response text with code 1, as in GetEventStatus.
        if (oRecord == null)
        {
            return
                GetDefaultResponseText(
                    1,
                    App_GlobalResources.StringTable.HTTP_RESPONSE_MSG_ALERT_NOT_FOUND);
        }
        else
        {
            // The status is written twice, as its enum name and as its numeric value, followed by
            // the reason and the user who changed the status.
            var strResponse = string.Format(
                App_GlobalResources.StringTable.HTTP_RESPONSE_ALERT_STATUS,
                oRecord.AlertID,
                oRecord.Status.ToString(),
                (int)oRecord.Status,
                oRecord.Reason,
                oRecord.StatusChangeUser);

            return strResponse;
        }
    }
    #endregion
    #region CloseAlert
    [MMHTTPRequestHandler]
    public virtual String CloseAlert(
        String strUsername,
        String strPassword,
        String strProviderName,
        Int32 nAlertID,
        String strDescription)
    {
        // Both the provider name and a positive alert ID are checked before the logon.
        MessageMasterProxy.CheckRequiredMethodArgument("strProviderName", strProviderName);
        MessageMasterProxy.CheckRequiredMethodArgument("nAlertID", nAlertID <= 0 ? null : nAlertID.ToString());

        MessageMasterProxy.Logon(
            strUsername, strPassword);

        MessageMasterProxy.APICloseAlert(
            strProviderName, nAlertID, strDescription);

        return App_GlobalResources.StringTable.HTTP_RESPONSE_OK;
    }
    #endregion
    #region GetTicketStatus (only WS) (depricated)
    [MMHTTPRequestHandler(Hidden = true)]
    [Obsolete]
    public virtual String GetTicketStatus(String strUsername, String strPassword, int nTicketID)
    {
        // This handler makes no argument check and no null check on the record before formatting
        // it.
        MessageMasterProxy.Logon(strUsername, strPassword);
        var oRecord = MessageMasterProxy.APIGetTicketStatus(nTicketID);

        var strResponse = string.Format(App_GlobalResources.StringTable.HTTP_RESPONSE_TICKET_STATUS,
            oRecord.TicketID,
            oRecord.Status,
            oRecord.StatusCode,
            oRecord.StatusDescription);

        return strResponse;
    }
    #endregion
    #region UpdateTicket (only WS) (depricated)
    [MMHTTPRequestHandler(Hidden = true)]
    [Obsolete]
    public virtual String UpdateTicket(String strUsername, String strPassword, String strProviderName, int nTicketID, String strNewTicketStatus, String strDescription)
    {
        MessageMasterProxy.CheckRequiredMethodArgument("strProviderName", strProviderName);
        // Only an ID of exactly 0 is treated as missing here; unlike the alert handlers, negative
        // IDs are passed on.
        MessageMasterProxy.CheckRequiredMethodArgument("nTicketID", nTicketID == 0 ? null : nTicketID.ToString());
        // The new status must map to a non-empty internal status; otherwise the required-argument
        // check is called with null for strNewTicketStatus. The caller's original string, not the
        // mapped value, is what goes to APIUpdateTicket.
        if (string.IsNullOrEmpty(Evtaria.Common.Definitions.EnterpriseAlert.Constants.TicketStatus.ToInternalTicketStatus(strNewTicketStatus)))
        {
            MessageMasterProxy.CheckRequiredMethodArgument("strNewTicketStatus", null);
        }

        MessageMasterProxy.Logon(strUsername, strPassword);

        var oMsgStatus = MessageMasterProxy.APIUpdateTicket(strProviderName, nTicketID, strNewTicketStatus, strDescription);

        // The same "transmitted" rule as the event handlers applies.
        if (oMsgStatus.LastStatus != "transmitted")
        {
            throw new MMHttpInterfaceException(oMsgStatus.StatusDescription, oMsgStatus.StatusCode);
        }
        return App_GlobalResources.StringTable.HTTP_RESPONSE_OK;
    }
    #endregion

    #region Property
    /// <summary>
    /// The "as" cast yields null when the module's proxy is not a MessageMasterProxyEA.
    /// </summary>
    protected MessageMasterProxyEA MessageMasterProxy
    {
        get { return MainModule.MessageMasterProxy as MessageMasterProxyEA; }
    }
    #endregion

    #region Overrides
    /// <summary>
    /// Builds the error body from the exception's error code and message, using the same text
    /// helper as the not-found responses.
    /// </summary>
    protected override void CreateErrorResponse(MMHttpInterfaceException exception)
    {
        var strContent = GetDefaultResponseText(exception.ErrorCode, exception.Message);

        Response.ContentType = "text/plain";
        Response.Write(strContent);

        // on failures respond with the configured http statuscode
        Response.StatusCode = MainModuleEventProvider.Instance.HTTPErrorCodeOnFailure;
    }
    /// <summary>
    /// Every request resolves to the same MainModuleEventProvider instance, so all handlers share
    /// one module and one proxy.
    /// </summary>
    public override MainModuleBase MainModule
    {
        get
        {
            return MainModuleEventProvider.Instance;
        }
    }
    #endregion
}
