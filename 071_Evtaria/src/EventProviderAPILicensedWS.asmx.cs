/*
 * Offers the same provider operations as a SOAP web service with typed arguments. Most operations
 * come in two forms: Basic, which logs on with a user name and password, and Signature, which
 * passes a timestamp and signature to the licensed-provider proxy methods. The constructor stores
 * the shared MainModuleEventProvider instance, and the MessageMasterProxy property reads the proxy
 * through it on each access. Raising an event writes the supplied attachments into one new
 * attachments subfolder per request and passes their relative paths as a semicolon list; any
 * status other than "transmitted" becomes an MMHttpInterfaceException. Status and license queries
 * return the proxy's objects directly instead of formatted text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;

using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Web.EnterpriseAlert;
using Evtaria.Web.WebService;
using Evtaria.Xml;
using Evtaria.Web.Services.WebService;
using App_GlobalResources = Evtaria.WebService.EAWebService.App_GlobalResources;



/// <summary>   Enterprise Alert Licensed Event Provider Web Service.
///             This web service provides the needed information for a soam license
///             event provider.
///             The service provides methods for registering, unregistering and raising events.</summary>
[WebService(Namespace = "http://vendor.example/WebInterface/EnterpriseAlert")]
[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
public class EventProviderAPILicensedWS
{
    #region Attributes
    /// <summary>
    /// Holds the module captured in the constructor. It is typed as MainModule and cast to
    /// MainModuleBase when the proxy is read.
    /// </summary>
    protected MainModule m_WebInterfaceManager;
    #endregion

    /// <summary>
    /// Each service instance takes the singleton module, so all instances share one module and
    /// proxy.
    /// </summary>
    public EventProviderAPILicensedWS()
    {
        m_WebInterfaceManager =
            MainModuleEventProvider.Instance;
    }

    #region Property
    /// <summary>
    /// The "as" cast yields null when the module's proxy is not a MessageMasterProxyEA.
    /// </summary>
    protected MessageMasterProxyEA MessageMasterProxy
    {
        get { return ((MainModuleBase)m_WebInterfaceManager).MessageMasterProxy as MessageMasterProxyEA; }
    }
    #endregion

    #region About method
    /// <summary>   This method returns the version information about the module HTTP
    ///             Event Connector. </summary>
    /// <returns>   Standard about information about the Module Event Connector</returns>
    [WebMethod()]
    public String About()
    {
        // This is the same static module lookup as the HTTP handler, but it uses the WS about-text
        // resource. ToString(3) keeps major, minor and build.
        var moduleInfo =
            MainModuleEventConnectorServer.GetModuleInformation();
        return string.Format(
            App_GlobalResources.StringTable.ABOUT_ENTERPRISE_ALERT_WS,
            moduleInfo.AssemblyVersion.ToString(3),
            moduleInfo.CopyRight);
    }
    #endregion

    #region Register Event Provider Methods
    /// <summary>   Registers an event provider with the Enterprise Alert Module Event Connector.
    ///             The username and password for this methode are used for authentication purposes
    ///             only. It is not checked against a role, but the expected behaviour is that only
    ///             administrative or developer users are allowed to use this method.
    ///             An existing event provider with the parameter IDs of events will be overwritten
    ///             by this methode. The user has to verify the method arguments prior to submitting
    ///             this method call using the explanation given in this help.
    ///             Every parameter for the event provider will be readily created, despite the fact
    ///             that it may not be needed.</summary>
    /// <param name="Username">     Name of legit admin or developer user in Enterprise Alert Server.</param>
    /// <param name="Password">     Password for the admin or developer user in
    ///                             Enterprise Alert Server.</param>
    /// <param name="LicenseName">  Name of the event provider license which can be receieved via
    ///                             the 'GetLicenseInfo' web service method.</param>
    /// <param name="ProviderName"> The e9vent provider Name.</param>
    /// <param name="ProviderDescription">  Adscription for event provider.</param>
    /// <param name="EventParameters">  List of Parameter definitions. The 'Name' property
    ///                                 will have a maximum length of 50 letters. It may contain
    ///                                 only alphanumeric characters and the underscore. It has to
    ///                                 begin with a letter. If the Name property is missing or not
    ///                                 valid then an exception is thrown.
    ///                                 The 'DisplayName' is used in the web interface of Enterprise
    ///                                 Alert for displaying the Name of a parameter. If not
    ///                                 present it defaults to 'Name'. The 'Description' property
    ///                                 is also to be used in Enterprise Alert.</param>
    /// <param name="ResponseURI">          Only for backwards compatibility, actually not used.</param>
    /// <returns>   the ID of Provider if everything went okay. This ID should be stored somewhere so
    ///             that event providing does not need to look up the event provider based on
    ///             the event provider's name.</returns>
    [WebMethod()]
    public int RegisterEventProviderBasic(
        String Username,
        String Password,
        String LicenseName,
        String ProviderName,
        String ProviderDescription,
        EventParameterDefinition[] EventParameters,
        String ResponseURI)
    {
        // The provider name is checked before the password logon.
        MessageMasterProxy.CheckRequiredMethodArgument(
            "ProviderName", ProviderName);
        MessageMasterProxy.Logon(
            Username, Password);

        // Uses the same address scheme as the HTTP registration, but for the WS_EVENT endpoint:
        // the caller's value goes after a slash, and the address stays empty when no value is
        // given.
        String strResponseURIAddress = "";
        if (!string.IsNullOrEmpty(ResponseURI))
        {
            strResponseURIAddress = CXMLMessage.CreateServiceAddress(
                        "mmwebconnector", "EventProviderAPI", "WS_EVENT");
            strResponseURIAddress += "/" + ResponseURI;
        }

        // Password-based registration passes null for the timestamp and signature. The description
        // and the parameter array are passed as received, without the null-to-empty step of the
        // HTTP handler. The proxy's provider ID is returned directly as an int.
        return MessageMasterProxy.RegisterLicensedEventProvider(
            LicenseName,
            ProviderName, ProviderName, ProviderDescription,
            EventParameters, strResponseURIAddress,
            null, null);
    }

    /// <summary>   Registers an event provider with the Enterprise Alert Module Event Connector
    ///             using signature to Authenticate. This method should be used after the event
    ///             provider has received the number of licenses for connected Managers and the
    ///             secret license key. The secret key can be used to creat a signature and limit
    ///             the TimeStamp as specified in the description of this module. Not using signatures
    ///             makes the event provider vulnerable to malicous intent and will prevent the
    ///             installation from being fully supportred.
    ///             An existing event provider with the parameter IDs of events will be overwritten
    ///             by this methode. The user has to verify the method arguments prior to submitting
    ///             this method call using the explanation given in this help.
    ///             Every parameter for the event provider will be readily created, despite the fact
    ///             that it may not be needed.</summary>
    /// <param name="LicenseName">          Name of the event provider license which can be receieved via
    ///                                     the 'GetLicenseInfo' web service method.</param>
    /// <param name="TimeStamp">            Time stamp used for signature.</param>
    /// <param name="Signature">            Signature to authenticate the event provider</param>
    /// <param name="Username">             Name of legit admin or developer user in Enterprise Alert Server.</param>
    /// <param name="ProviderName">         The event provider Name.</param>
    /// <param name="ProviderDescription">  Adscription for event provider.</param>
    /// <param name="EventParameters">      List of Parameter definitions. The 'Name' property
    ///                                     will have a maximum length of 50 letters. It may contain
    ///                                     only alphanumeric characters and the underscore. It has to
    ///                                     begin with a letter. If the Name property is missing or not
    ///                                     valid then an exception is thrown.
    ///                                     The 'DisplayName' is used in the web interface of Enterprise
    ///                                     Alert for displaying the Name of a parameter. If not
    ///                                     present it defaults to 'Name'. The 'Description' property
    ///                                     is also to be used in Enterprise Alert.</param>
    /// <param name="ResponseURI">          Only for backwards compatibility, actually not used.</param>
    /// <returns>   the ID of Provider if everything went okay. This ID should be stored somewhere so
    ///             that event providing does not need to look up the event provider based on
    ///             the event provider's name.</returns>
    [WebMethod()]
    public int RegisterEventProviderSignature(
        String LicenseName,
        String TimeStamp,
        String Signature,
        String Username,
        String ProviderName,
        String ProviderDescription,
        EventParameterDefinition[] EventParameters,
        String ResponseURI)
    {
        // The provider name is checked before anything else, just as in the Basic form.
        MessageMasterProxy.CheckRequiredMethodArgument(
            "ProviderName", ProviderName);
        // Logon receives only the user name, with a null password. The timestamp and signature are
        // handed to the registration call below.
        MessageMasterProxy.Logon(
            Username, null);

        // Builds the same WS_EVENT address as RegisterEventProviderBasic, and only when a response
        // URI is supplied.
        String strResponseURIAddress = "";
        if (!string.IsNullOrEmpty(ResponseURI))
        {
            strResponseURIAddress = CXMLMessage.CreateServiceAddress(
                        "mmwebconnector", "EventProviderAPI", "WS_EVENT");
            strResponseURIAddress += "/" + ResponseURI;
        }

        // Unlike the Basic form, this passes the caller's timestamp and signature. The license
        // name, provider name and parameters are passed in the same positions.
        return MessageMasterProxy.RegisterLicensedEventProvider(
            LicenseName,
            ProviderName, ProviderName, ProviderDescription,
            EventParameters, strResponseURIAddress,
            TimeStamp, Signature);
    }
    #endregion
    #region Unregister Event Provider Methods
    /// <summary>   Removes an event provider from the Enterprise Alert Module Event Connector. There
    ///             are no restrictions whatsoever with regard to removing a provider.
    ///             The username and password for this methode are used for authentication purposes
    ///             only. It is not checked against a role, but the expected behaviour is that only
    ///             administrative or developer users are allowed to use this method.</summary>
    /// <param name="Username">     Name of legit admin or developer user in Enterprise Alert Server.</param>
    /// <param name="Password">     Password for the admin or developer user in
    ///                             Enterprise Alert Server.</param>
    /// <param name="ProviderName"> The event provider Name.</param>
    [WebMethod()]
    public void UnregisterEventProviderBasic(String Username, String Password, String ProviderName)
    {
        // Checks the name, then logs on with the user name and password, then unregisters with
        // null timestamp and signature.
        MessageMasterProxy.CheckRequiredMethodArgument(
            "ProviderName", ProviderName);
        MessageMasterProxy.Logon(
            Username, Password);

        // The password logon is the only credential here; the licensed unregister receives no
        // timestamp or signature.
        MessageMasterProxy.UnregisterLicensedEventProvider(
            ProviderName, null, null);
    }

    /// <summary>   Removes an event provider from the Enterprise Alert Module Event Connector using
    ///             signature based authentication. This method should be used after the event
    ///             provider has received the license.
    ///             There are no restrictions whatsoever with regard to removing a provider.</summary>
    /// <param name="TimeStamp">    Time stamp used for signature.</param>
    /// <param name="Signature">    Signature to authenticate the event provider</param>
    /// <param name="ProviderName"> The event provider Name.</param>
    [WebMethod()]
    public void UnregisterEventProviderSignature(
        String TimeStamp,
        String Signature,
        String ProviderName)
    {
        // This form makes no Logon call at all. After the name check, the timestamp and signature
        // go straight to the licensed unregister.
        MessageMasterProxy.CheckRequiredMethodArgument(
            "ProviderName", ProviderName);
        MessageMasterProxy.UnregisterLicensedEventProvider(
            ProviderName, TimeStamp, Signature);
    }
    #endregion
    #region Raise Event Methods
    /// <summary>   Raises an event for a registered event provider. If the event provider
    ///             is not registered, the event remains unprocessed. If an event contains
    ///             parameters that are not part of the event provider for the parameters
    ///             are ignored.
    ///             An event will be processed in first-in first-out order.
    ///             The username and password for this methode are used for authentication purposes
    ///             only. It is not checked against a role, but the expected behaviour is that only
    ///             administrative or developer users are allowed to use this method.</summary>
    /// <param name="Username">             Name of legit admin or developer user in Enterprise Alert Server.</param>
    /// <param name="Password">             Password for the admin or developer user in
    ///                                     Enterprise Alert Server.</param>
    /// <param name="ProviderName"> The registered event provider Name.</param>
    /// <param name="EventParameters">      List of Parameter definitions. The 'Name' property
    ///                                     will have a maximum length of 50 letters. It may contain
    ///                                     only alphanumeric characters and the underscore. It has to
    ///                                     begin with a letter. If the Name property is missing or not
    ///                                     valid then an exception is thrown.</param>
    /// <param name="EventAttachments">     List of attachments to the event. Event alerts can
    ///                                     take in attachments and supply them as attachments to
    ///                                     email messages and iPhone notification messages.</param>
    /// <param name="strExternalID">        The event's external ID.</param>
    /// <returns>   the Event ID of raised event for further reference. This ID should NOT be
    ///             stored as it can be re-used after a hot deployment so these ID's for same event
    ///             within the same period of time cannot be differentiated in a safe and reliable
    ///             way.</returns>
    [WebMethod()]
    public int RaiseEventBasic(
        String Username,
        String Password,
        String ProviderName,
        EventParameter[] EventParameters,
        Attachment[] EventAttachments,
        String strExternalID)
    {
        // As in the HTTP raise handlers, LogonAndVerify is used instead of Logon.
        MessageMasterProxy.CheckRequiredMethodArgument(
            "ProviderName", ProviderName);
        MessageMasterProxy.LogonAndVerify(
            Username, Password);

        // Unlike the HTTP handler, the list starts empty: only the files written below contribute
        // URIs.
        var strAttachmentURIs = "";

        // The subfolder is created as soon as the array is non-empty, even when every attachment
        // value turns out to be empty. The out value is the relative part used in URIs, and the
        // return value is the full write path.
        if ((EventAttachments != null) && (EventAttachments.Length > 0))
        {
            String strAttachmentsSubFolder;
            var strAttachmentPathForCurrentEvent =
                MessageMasterProxy.CreateAttachmentsSubFolder(
                    out strAttachmentsSubFolder);

            foreach (Attachment _objAttachment in EventAttachments)
            {
                // Attachments with a null or empty Value are skipped. The file name comes from the
                // last component of Location, so any directory part is dropped.
                if (!string.IsNullOrEmpty(_objAttachment.Value))
                {
                    // save attachment in attachments folder and add
                    // URI to Event
                    String strFileName =
                        Path.GetFileName(_objAttachment.Location);

                    // Base64 values are decoded to bytes and written with FileMode.Create, which
                    // replaces an existing file of the same name. Convert.FromBase64String throws
                    // FormatException on text that is not valid Base64.
                    if (_objAttachment.Encoding ==
                        AttachmentEncoding.Base64)
                    {
                        var value =
                            Convert.FromBase64String(_objAttachment.Value);
                        var _fileStream =
                            new FileStream(
                                strAttachmentPathForCurrentEvent + strFileName,
                                FileMode.Create);
                        // The whole decoded array is written in one call before the stream is
                        // closed.
                        _fileStream.Write(value, 0, value.Length);
                        _fileStream.Close();
                    }
                    else
                    {
                        // Values with any other encoding are written as text through StreamWriter,
                        // which creates or overwrites the file and encodes the text as UTF-8.
                        var _streamWriter =
                            new StreamWriter(
                                strAttachmentPathForCurrentEvent + strFileName);
                        _streamWriter.Write(_objAttachment.Value);
                        _streamWriter.Close();
                    }

                    // A semicolon separates entries only after the first one, so a single
                    // attachment yields "<sub>a.txt" with no separator.
                    if (strAttachmentURIs.Length > 0)
                    {
                        strAttachmentURIs += ";";
                    }

                    strAttachmentURIs += strAttachmentsSubFolder + strFileName;
                }
            }
        }

        // The event is raised through the licensed-provider call with null timestamp and
        // signature; the logon above is the only credential. The parameter array is passed
        // unchanged, and a null array is not replaced.
        var messageStatus = MessageMasterProxy.RaiseEventForLicensedEventProvider(
            ProviderName, EventProviderTypes.StandardAPIEventProvider,
            EventParameters, strAttachmentURIs, strExternalID, null, null);

        // Any LastStatus other than "transmitted" is thrown with the proxy's description and code.
        if (messageStatus.LastStatus != "transmitted")
        {
            throw new MMHttpInterfaceException(
                messageStatus.StatusDescription,
                messageStatus.StatusCode);
        }

        // The message index of the raised event is returned as the result.
        return messageStatus.MsgIndex;
    }

    /// <summary>   Raises an event for a registered event provider using signature based under
    ///             authentication mechanism. If the event provider
    ///             is not registered, the event remains unprocessed. If an event contains
    ///             parameters that are not part of the event provider for the parameters
    ///             are ignored.
    ///             An event will be processed in first-in first-out order. This method should be
    ///             used after the event provider has received the license, which consists of the
    ///             licensed number of connected manager securely with a separate email notification.
    /// </summary>
    /// <param name="TimeStamp">            Time stamp used for signature.</param>
    /// <param name="Signature">            Signature to authenticate the event provider</param>
    /// <param name="Username">             Name of legit admin or developer user in Enterprise Alert Server.</param>
    /// <param name="ProviderName">         The registered event provider Name.</param>
    /// <param name="EventParameters">      List of Parameter definitions. The 'Name' property
    ///                                     will have a maximum length of 50 letters. It may contain
    ///                                     only alphanumeric characters and the underscore. It has to
    ///                                     begin with a letter. If the Name property is missing or not
    ///                                     valid then an exception is thrown.</param>
    /// <param name="EventAttachments">     List of attachments to the event. Event alerts can
    ///                                     take in attachments and supply them as attachments to
    ///                                     email messages and iPhone notification messages.</param>
    /// <param name="strExternalID">        The event's external ID.</param>
    /// <returns>   the Event ID of raised event for further reference. This ID should NOT be
    ///             stored as it can be re-used after a hot deployment so these ID's for same event
    ///             within the same period of time cannot be differentiated in a safe and reliable
    ///             way.</returns>
    [WebMethod()]
    public int RaiseEventSignature(
        String TimeStamp,
        String Signature,
        String Username,
        String ProviderName,
        EventParameter[] EventParameters,
        Attachment[] EventAttachments,
        String strExternalID)
    {
        // The provider name is checked first, as in the Basic form.
        MessageMasterProxy.CheckRequiredMethodArgument(
            "ProviderName", ProviderName);
        // Logon receives only the user name and a null password.
        MessageMasterProxy.Logon(
            Username, null);

        // The provider, timestamp and signature are verified before any attachment is written to
        // disk.
        MessageMasterProxy.VerifyLicensedProviderAndCredentials(
            ProviderName, TimeStamp, Signature);

        // From here on the attachment handling matches RaiseEventBasic: URIs start empty and are
        // separated by semicolons.
        var strAttachmentURIs = "";

        // The subfolder is created once the array is non-empty, whether or not any value is
        // usable.
        if ((EventAttachments != null) && (EventAttachments.Length > 0))
        {
            String strAttachmentsSubFolder;
            var strAttachmentPathForCurrentEvent =
                MessageMasterProxy.CreateAttachmentsSubFolder(
                    out strAttachmentsSubFolder);

            foreach (Attachment _objAttachment in EventAttachments)
            {
                // Empty values are skipped, and Location is reduced to its file name.
                if (!string.IsNullOrEmpty(_objAttachment.Value))
                {
                    // save attachment in attachments folder and add
                    // URI to Event
                    String strFileName =
                        Path.GetFileName(_objAttachment.Location);

                    // Base64 values are decoded and written as bytes, replacing any existing file
                    // of that name.
                    if (_objAttachment.Encoding ==
                        AttachmentEncoding.Base64)
                    {
                        var value =
                            Convert.FromBase64String(_objAttachment.Value);
                        var _fileStream =
                            new FileStream(
                                strAttachmentPathForCurrentEvent + strFileName,
                                FileMode.Create);
                        _fileStream.Write(value, 0, value.Length);
                        _fileStream.Close();
                    }
                    else
                    {
                        // All other encodings are written as text, overwriting any existing file.
                        var _streamWriter =
                            new StreamWriter(
                                strAttachmentPathForCurrentEvent + strFileName);
                        _streamWriter.Write(_objAttachment.Value);
                        _streamWriter.Close();
                    }

                    // The separator goes only between entries.
                    if (strAttachmentURIs.Length > 0)
                    {
                        strAttachmentURIs += ";";
                    }

                    strAttachmentURIs += strAttachmentsSubFolder + strFileName;
                }
            }
        }

        // Unlike the Basic form, the timestamp and signature are passed along again with the raise
        // call.
        var messageStatus =
            MessageMasterProxy.RaiseEventForLicensedEventProvider(
                ProviderName, EventProviderTypes.StandardAPIEventProvider,
                EventParameters, strAttachmentURIs, strExternalID,
                TimeStamp, Signature);

        // A non-"transmitted" status is thrown as MMHttpInterfaceException.
        if (messageStatus.LastStatus != "transmitted")
        {
            throw new MMHttpInterfaceException(
                messageStatus.StatusDescription,
                messageStatus.StatusCode);
        }

        // Returns the message index of the raised event.
        return messageStatus.MsgIndex;
    }
    #endregion

    #region Event Status
    /// <summary>   Gets the status of an event using user/pass.</summary>
    /// <param name="Username">             Name of legit admin or developer user
    ///                                     in Enterprise Alert Server.</param>
    /// <param name="Password">             Password for the admin or developer user in
    ///                                     Enterprise Alert Server.</param>
    /// <param name="EventID">              ID of an event for which the action request 
    ///                                     shall be submitted ... alternatively use 
    ///                                     <paramref name="strExternalEventID"/>.</param>
    /// <param name="strProviderName">      Event provider name required when using
    ///                                     <paramref name="strExternalEventID"/>.</param>
    /// <param name="strExternalEventID">   ID of an event for which the action request shall
    ///                                     be submitted, alternatively use <paramref name="strProviderName" />.</param>
    /// <returns>   Event Status corresponding to EventID</returns>
    [WebMethod()]
    public EventStatus GetEventStatusBasic(
        String Username,
        String Password,
        int EventID,
        String strProviderName,
        String strExternalEventID)
    {
        // There is no argument check here, unlike the HTTP GetEventStatus. The proxy's result is
        // returned unchanged, including null when no event is found, which the HTTP handler turns
        // into a not-found text.
        MessageMasterProxy.Logon(
            Username, Password);

        return MessageMasterProxy.APIGetEventStatus(
            EventID, strProviderName, strExternalEventID);
    }

    /// <summary>   Gets the status of an event using license user/pass.</summary>
    /// <param name="LicenseName">  Name of the event provider license which can be receieved via
    ///                             the 'GetLicenseInfo' web service method.</param>
    /// <param name="TimeStamp">    Time stamp used for signature.</param>
    /// <param name="Signature">    Signature to authenticate the event provider.</param>
    /// <param name="EventID">              ID of an event for which the action request 
    ///                                     shall be submitted ... alternatively use 
    ///                                     <paramref name="strExternalEventID"/>.</param>
    /// <param name="strProviderName">      Event provider name required when using
    ///                                     <paramref name="strExternalEventID"/>.</param>
    /// <param name="strExternalEventID">   ID of an event for which the action request shall
    ///                                     be submitted, alternatively use <paramref name="strProviderName" />.</param>
    /// <returns>   Event Status corresponding to EventID</returns>
    [WebMethod()]
    public EventStatus GetEventStatusSignatur(
        String LicenseName,
        String TimeStamp,
        String Signature,
        int EventID,
        String strProviderName,
        String strExternalEventID)
    {
        // There is no Logon call here. The license name, timestamp and signature are passed with
        // the event identifiers to the licensed status lookup.
        return MessageMasterProxy.GetEventStatusForLicensedEventProvider(
            EventID, strProviderName, strExternalEventID,
            LicenseName, TimeStamp, Signature);
    }
    #endregion
    #region Ticket Status (deprecated)
    /// <summary>   Gets the status of a ticket using user/pass - depricated.</summary>
    /// <param name="Username">     Name of legit admin or developer user
    ///                             in Enterprise Alert Server.</param>
    /// <param name="Password">     Password for the admin or developer user in
    ///                             Enterprise Alert Server.</param>
    /// <param name="TicketID">     Ticket ID.</param>
    /// <returns>   Ticket Status corresponding to TicketID</returns>
    [WebMethod()]
    [Obsolete]
    public TicketStatus GetTicketStatusBasic(String Username, String Password, int TicketID)
    {
        // Logs on with the user name and password, then returns the proxy's ticket status
        // unchanged, with no argument check.
        MessageMasterProxy.Logon(Username, Password);

        return MessageMasterProxy.APIGetTicketStatus(TicketID);
    }

    /// <summary>   Gets the status of a ticket using license user/pass - deprecated.</summary>
    /// <param name="LicenseName">  Name of the event provider license which can be receieved via
    ///                             the 'GetLicenseInfo' web service method.</param>
    /// <param name="TimeStamp">    Time stamp used for signature.</param>
    /// <param name="Signature">    Signature to authenticate the event provider</param>
    /// <param name="TicketID">     Ticket ID.</param>
    /// <returns>   Ticket Status corresponding to TicketID</returns>
    [WebMethod()]
    [Obsolete]
    public TicketStatus GetTicketStatusSignature(
        String LicenseName,
        String TimeStamp,
        String Signature,
        int TicketID)
    {
        // There is no Logon call here. The license name, timestamp and signature go with the
        // ticket ID to the licensed ticket lookup.
        return MessageMasterProxy.GetTicketStatusForLicensedEventProvider(
            TicketID, LicenseName, TimeStamp, Signature);
    }
    #endregion
    #region Query License Info
    /// <summary>   Retrieves the license information about the event provider from the EA Server.
    ///             This is important because the module only needs to have an identifying
    ///             name of the event provider.
    /// Requirements: The event provider MUST have a valid license,
    ///    which has been communicated through appropriate means - this could be email notification.
    ///    The EA Server MUST run with licensing on and the appropriate event provider
    ///    MUST be set up there.</summary>
    /// <param name="ProviderName"> The event provider name.</param>
    /// <returns>   This information must be stored on the module side,
    ///             highly encrypted for safety.</returns>
    [WebMethod()]
    public virtual EventProviderLicenseInfo GetLicenseInfo(String ProviderName)
    {
        // There is no logon and no argument check here. The provider name is passed straight to
        // the proxy and its license information is returned unchanged.
        return MessageMasterProxy.GetLicenseInfo(ProviderName);
    }
    #endregion
}
