/*
 * Connects a mail client to an Exchange mailbox through EWS: it sends outbound XML messages as
 * e-mails and, when a read method is set, turns new mailbox items into inbound XML messages for
 * the client context. InitializeClient builds the shared ExchangeService, applies one of four
 * credential schemes, sets the server URL and finds the inbound folder. It then catches up on mail
 * since the last stored receive time and hands polling or push notifications to an
 * ExchangeEmailReader, whose events feed m_reader_EmailRead. HandleSendMessage builds an
 * EmailMessage from each XML message and retries transmission failures recursively. Close detaches
 * and disposes the reader and clears the service, so sending reports a shutting-down status until
 * InitializeClient runs again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Evtaria.Common;
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.ExceptionHandling;
using Evtaria.Common.Exceptions;
using Evtaria.Common.Helper;
using Evtaria.Common.IO;
using Evtaria.Common.Logging;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Mail;
using Evtaria.Messaging;
using Evtaria.Modules.Communication;
using Evtaria.Modules.EmailModule.Clients.Exchange;
using Evtaria.Modules.EmailModule.Common;
using Evtaria.Xml;
using static Evtaria.Xml.XMLMessagePriorities;
using Microsoft.Exchange.WebServices.Autodiscover;
using Microsoft.Exchange.WebServices.Data;
using Microsoft.Identity.Client;

namespace Evtaria.Modules.EmailModule
{
    /// <summary>
    /// Mail client bound to one Exchange mailbox (EwsAddress). Every property marked
    /// ConfigurationParam is filled from configuration before InitializeClient runs, and most of
    /// them are read again on each send or read.
    /// </summary>
    public class EmailClientExchange : EmailClient, IEmailClientExchange
    {
        /// <summary>
        /// Backing field for EwsDefRcptDomain; the setter strips every '@' before storing it.
        /// </summary>
        private string m_strEwsDefRcptDomain;

        /// <summary>
        /// Formats outgoing bodies. It is created at the end of InitializeClient, and while it is
        /// null HandleSendMessage sends the raw XML body as plain text.
        /// </summary>
        private MailTextFormatter m_mailTextFormatter;

        /// <summary>
        /// The EWS service shared by sending, folder lookup and the reader. Close sets it to null,
        /// and GetExchangeService then returns null.
        /// </summary>
        private ExchangeService m_service;

        /// <summary>
        /// Reader that performs the initial read and the later polling or push handling. It exists
        /// only when EwsReadMethod is not Off and InitializeClient got as far as creating it.
        /// </summary>
        private ExchangeEmailReader m_reader = null;

        /// <summary>
        /// The delegate instances are kept so Close can detach exactly the handlers that were
        /// attached and can tell whether any were attached at all.
        /// </summary>
        private ExchangeEmailReader.EmailReadDelegate m_emailReadDelegate = null;

        private ServerResponseDelegate m_serverRespondedDelegate = null;

        /// <summary>
        /// Upper bound for the connection test in TestClientConnection and for disposing the reader
        /// in Close. If it runs out, the call gives up waiting instead of blocking the client.
        /// </summary>
        private static readonly TimeSpan EWS_ACCESS_TIMEOUT = TimeSpan.FromSeconds(20);

        /// <summary>
        /// Scope requested by the app-only client-credentials flow in GetExchangeCredentialsAsync.
        /// </summary>
        private static readonly string[] OAuthClientCredentialScopes = new string[]
        {
            "https://outlook.office.com/.default"
        };

        /// <summary>
        /// Delegated scope requested by both the silent call and the username/password call of the
        /// resource-owner flow.
        /// </summary>
        private static readonly string[] OAuthResourceOwnerScopes = new string[]
        {
            "https://outlook.office365.com/EWS.AccessAsUser.All"
        };

        /// <summary>
        /// Chooses how SetServiceCredentials authenticates. UseServiceAccount switches to the
        /// process's default credentials, BasicAuthentication builds a NetworkCredential once, and
        /// the two OAuth values fetch a fresh access token on every GetExchangeService call.
        /// </summary>
        public enum ExchangeCredentialsTypes
        {
            BasicAuthentication,
            UseServiceAccount,
            OAuthAzureADClientCredentials,
            OAuthResourceOwnerPassword,
        }

        /// <summary>
        /// Off means send only (the MessageProcessingType getter returns Sending alone). Poll and
        /// Push both run the initial catch-up read, and then either poll every EwsReadInterval
        /// seconds or subscribe to push notifications.
        /// </summary>
        public enum ExchangeReadMethods
        {
            Off,
            Poll,
            Push
        }

        [ConfigurationParam]
        public ExchangeVersion EwsVersion { get; set; }

        [ConfigurationParam]
        public ExchangeCredentialsTypes EwsCredentialsType { get; set; }

        [ConfigurationParam]
        public string EwsAddress { get; set; }

        [ConfigurationParam]
        public string EwsDomain { get; set; }

        [ConfigurationParam]
        public string EwsOAuthTenantId { get; set; }

        [ConfigurationParam]
        public string EwsOAuthClientId { get; set; }

        [ConfigurationParam(Encrypt = true)]
        public string EwsOAuthClientSecret { get; set; }

        [ConfigurationParam]
        public string EwsUserName { get; set; }

        /// <summary>
        /// Holds the password as a SecureString. The resource-owner OAuth flow passes it on
        /// directly, while Basic authentication goes through the plain-string EwsPassword getter.
        /// </summary>
        private SecureString _EwsPassword { get; set; }

        [ConfigurationParam(Encrypt = true)]
        public string EwsPassword
        {
            get
            {
                // Converts back to a plain string on every read, so each configuration save or
                // Basic credential build creates a new plain copy.
                return Converter.SecureStringToUnsaveString(_EwsPassword);
            }
            set
            {
                _EwsPassword = Converter.UnsaveStringToSecureString(value);
            }
        }

        [ConfigurationParam]
        public string EwsServer { get; set; }

        [ConfigurationParam]
        public string EwsServerURLFormat { get; set; }

        [ConfigurationParam]
        public bool EwsSaveCopy { get; set; }

        [ConfigurationParam]
        public SendWithHighPriority EwsSendMailWithHighPriority { get; set; }

        [ConfigurationParam]
        public int EwsNumResendAttempts { get; set; }

        [ConfigurationParam]
        public int EwsResendInterval { get; set; }

        [ConfigurationParam]
        public bool EwsUseHTMLContent { get; set; }


        [ConfigurationParam]
        public bool EwsTracingEnabled { get; set; }

        [ConfigurationParam]
        public string EwsDefRcptDomain
        {
            get
            {
                return m_strEwsDefRcptDomain;
            }
            set
            {
                m_strEwsDefRcptDomain = value;
                // If user entered an e-mail accidentally with a '@' symbol assume
                // they intended all addresses to be like 
                if (m_strEwsDefRcptDomain != null && m_strEwsDefRcptDomain.IndexOf('@') >= 0)
                {
                    // Example: an entered value "@mail.test" is stored as "mail.test". Every '@'
                    // is removed, not only a leading one.
                    m_strEwsDefRcptDomain = m_strEwsDefRcptDomain.Replace("@", "");
                }
            }
        }

        [ConfigurationParam]
        public ExchangeReadMethods EwsReadMethod { get; set; }

        [ConfigurationParam]
        public string EwsEmailFolder { get; set; }

        [ConfigurationParam]
        public int EwsReadInterval { get; set; }

        [ConfigurationParam]
        public int EwsFrequency { get; set; }

        [ConfigurationParam]
        public int EwsPushListeningPort { get; set; }

        [ConfigurationParam]
        public string EwsPushListeningPublicAddress { get; set; }

        [ConfigurationParam]
        public int EwsPushTimeout { get; set; }

        [ConfigurationParam]
        public AfterMailReceivedActions EwsAfterMailReceived { get; set; }

        [ConfigurationParam]
        public bool EwsAttachments { get; set; }

        [ConfigurationParam]
        public bool EwsHtmlFormattingEnabled { get; set; }

        [ConfigurationParam]
        public string EwsHtmlTemplateFile { get; set; }

        [ConfigurationParam]
        public bool EwsHtmlWrapReceivedHtml { get; set; }

        [ConfigurationParam]
        public bool EwsHtmlTemplateExtractBodyFromExistingHtml { get; set; }

        /// <summary>
        /// Maps the two HTML flags to a formatter mode. With formatting disabled the wrap flag is
        /// ignored and the mode is PassThrough. With formatting on, wrap=true gives
        /// UseTemplateAlways and wrap=false gives UseTemplateIfPlainText.
        /// </summary>
        internal HtmlTextModes EwsHtmlTextMode
        {
            get
            {
                if (!EwsHtmlFormattingEnabled)
                {
                    return HtmlTextModes.PassThrough;
                }
                if (EwsHtmlWrapReceivedHtml)
                {
                    return HtmlTextModes.UseTemplateAlways;
                }
                return HtmlTextModes.UseTemplateIfPlainText;
            }
        }

        public override MessageProcessingType MessageProcessingType
        {
            get
            {
                // Only Off limits the client to sending. Poll, Push and any value outside the enum
                // all report sending and receiving.
                switch (EwsReadMethod)
                {
                    case ExchangeReadMethods.Off:
                        return MessageProcessingType.Sending;
                    case ExchangeReadMethods.Poll:
                    case ExchangeReadMethods.Push:
                        return MessageProcessingType.Sending | MessageProcessingType.Receiving;
                }
                return MessageProcessingType.Sending | MessageProcessingType.Receiving;
            }
        }

        public override int AsynchInitializationTimeout
        {
            get
            {
                // Push setup waits on the push listener, so it gets a longer start-up allowance;
                // Off and Poll keep the base timeout.
                if (EwsReadMethod == ExchangeReadMethods.Push)
                {
                    if (EwsPushTimeout > 0)
                    {
                        // The value is in milliseconds with a floor of 30 s. For example,
                        // EwsPushTimeout 10 gives max(10000, 30000) = 30000, and 45 gives 45000.
                        return Math.Max(EwsPushTimeout * 1000, 30000);
                    }
                    // A push timeout of zero or less falls back to one minute.
                    return 1000 * 60;
                }
                else
                {
                    return base.AsynchInitializationTimeout;
                }
            }
        }

        /// <summary>
        /// Set during InitializeClient from EwsEmailFolder. It is used by the reader and again by
        /// the push re-subscription in TestClientConnection.
        /// </summary>
        public FolderId InboundFolder { get; private set; }

        /// <summary>
        /// Returns true iff the client as currently configured can accept rule collection requests.
        /// </summary>
        public bool CanHandleInboundEvents
        {
            get
            {
                return ClientContext.CanHandleInboundEvents;
            }
        }

        /// <summary>
        /// Every caller that needs the service goes through here, so OAuth tokens get refreshed
        /// just before use. After Close it returns null.
        /// </summary>
        public ExchangeService GetExchangeService()
        {
            SetServiceCredentials();
            return m_service;
        }

        /// <summary>
        /// Sets credentials on the current service and does nothing when no service exists. It
        /// blocks on the async token fetch with .Result, so MSAL failures reach callers wrapped in
        /// an AggregateException, which InitializeClient unwraps.
        /// </summary>
        private void SetServiceCredentials()
        {
            if (m_service == null)
                return;

            if (EwsCredentialsType == ExchangeCredentialsTypes.UseServiceAccount)
            {
                // Uses the identity the process runs under; no credential object is built.
                m_service.UseDefaultCredentials = true;
            }
            else
            {
                m_service.UseDefaultCredentials = false;

                // Basic credentials are built only when none are set yet, so later calls reuse
                // them. Both OAuth types rebuild them every time.
                var reInitOAuth = m_service.Credentials == null ? true : EwsCredentialsType != ExchangeCredentialsTypes.BasicAuthentication; //OAuth access tokens are only valid for a limited time, so they are renewed each time

                if (reInitOAuth)
                {
                    Logger.LogDebug("Initializing Access Credentials...");
                    m_service.Credentials = GetExchangeCredentialsAsync().Result;
                }
            }
        }

        private IAccount OAuthAccount { get; set; }

        private IConfidentialClientApplication ConfidentialClientApplication { get; set; }

        private IPublicClientApplication PublicClientApplication { get; set; }

        /// <summary>
        /// Returns the credential object for the configured type. Basic gives a NetworkCredential,
        /// and the two OAuth types give an OAuthCredentials wrapping a bearer token. For any other
        /// type it returns null.
        /// </summary>
        private async Task<ExchangeCredentials> GetExchangeCredentialsAsync()
        {
            if (EwsCredentialsType == ExchangeCredentialsTypes.BasicAuthentication)
            {
                return new NetworkCredential(EwsUserName, EwsPassword, EwsDomain);
            }
            if (EwsCredentialsType == ExchangeCredentialsTypes.OAuthAzureADClientCredentials)
            {
                //https://docs.microsoft.com/en-us/exchange/client-developer/how-to-authenticate-an-ews-application-by-using-oauth
                if (ConfidentialClientApplication == null || ClientContext.Status != ServiceStatuses.OK) //dont reset app if already OK
                {
                    // https://docs.microsoft.com/en-us/samples/azure-samples/ms-identity-ciam-dotnet-tutorial/ms-identity-ciam-javascript-tutorial/
                    // https://docs.microsoft.com/en-us/azure/active-directory/develop/msal-net-client-assertions
                    // https://docs.microsoft.com/en-us/azure/active-directory/develop/msal-logging-dotnet
                    // https://docs.microsoft.com/en-us/exchange/client-developer/exchange-web-services/how-to-authenticate-an-ews-application-by-using-oauth#configure-the-application-in-azure
                    ConfidentialClientApplication = ConfidentialClientApplicationBuilder.Create(EwsOAuthClientId)
                                                            .WithAuthority(AzureCloudInstance.AzurePublic, EwsOAuthTenantId, true)
                                                            .WithClientSecret(EwsOAuthClientSecret)
                                                            .Build();
                }
                // App-only token for the registered application. The mailbox is chosen later
                // through ImpersonatedUserId in InitializeClient.
                var authenticationResult = await ConfidentialClientApplication
                    .AcquireTokenForClient(OAuthClientCredentialScopes)
                    .ExecuteAsync();


                return new OAuthCredentials(authenticationResult.AccessToken);
            }
            if (EwsCredentialsType == ExchangeCredentialsTypes.OAuthResourceOwnerPassword)
            {
                // https://docs.microsoft.com/en-us/exchange/client-developer/exchange-web-services/how-to-authenticate-an-ews-application-by-using-oauth#authenticate-the-user
                // https://docs.microsoft.com/en-us/exchange/client-developer/exchange-web-services/how-to-authenticate-an-ews-application-by-using-oauth#use-the-access-token-to-access-the-ews-api
                if (PublicClientApplication == null || ClientContext.Status != ServiceStatuses.OK) //dont reset app if already OK
                {
                    PublicClientApplication = PublicClientApplicationBuilder.Create(EwsOAuthClientId)
                        .WithTenantId(EwsOAuthTenantId)
                        .Build();
                }

                //try to get toaken for current user silent ()
                try
                {
                    // A silent call is possible only after an earlier username/password call
                    // stored the account. On the first call OAuthAccount is null and this block is
                    // skipped.
                    if (OAuthAccount != null)
                    {
                        var acquireTokenSilent =
                            await PublicClientApplication.AcquireTokenSilent(OAuthResourceOwnerScopes, OAuthAccount)
                                .ExecuteAsync();
                        OAuthAccount = acquireTokenSilent.Account;
                        return new OAuthCredentials(acquireTokenSilent.AccessToken);
                    }
                }
                catch
                {
                    // Any failure of the silent call, such as an expired refresh token, clears the
                    // account so that the username/password call below runs in the same
                    // invocation.
                    OAuthAccount = null;
                    //ignore
                }

                if (OAuthAccount == null)
                {
                    // Resource-owner password flow using EwsUserName and the SecureString
                    // password. It stores the account for later silent renewals.
                    var result = await PublicClientApplication.AcquireTokenByUsernamePassword(
                        OAuthResourceOwnerScopes,
                        EwsUserName,
                        _EwsPassword).ExecuteAsync();
                    OAuthAccount = result.Account;
                    return new OAuthCredentials(result.AccessToken);
                }
            }

            return null;
        }

        /// <summary>
        /// Brings the client up in fixed order: database and mailbox record, TLS check, service and
        /// credentials, URL, then inbound reading (or a plain connection test), then the mail
        /// formatter. Each failing stage is mapped to a ModuleStatusException with a specific
        /// ServiceStatuses value, which is how callers learn what went wrong.
        /// </summary>
        protected override void InitializeClient()
        {
            Logger.LogDebug(this, "InitializeClient", ClientContext.Name, "Set DB Connection.");
            // The database connection must be set before OpenMailbox, because the mailbox record
            // holds the LastReceived and LastRead values used by the catch-up read.
            BaseDataManager.SetDatabaseConnection(ClientContext.DBConnectionString, true);

            try
            {
                Logger.LogInfo(this, "InitializeClient", ClientContext.Name, "Opening mailbox: Account: {0}; Folder: {1};", EwsAddress, EwsEmailFolder);
                ClientMailBox.OpenMailbox(EwsAddress, MailProtocols.Exchange, EwsEmailFolder);
            }
            catch (Exception exp)
            {
                // Any failure opening the mailbox record is reported as a database error, before
                // any Exchange connection is tried.
                throw new ModuleStatusException(ServiceStatuses.ErrorDBAccess, exp);
            }
            // ServicePointManager is static, so this callback applies to every HTTPS connection in
            // the process. It accepts a server certificate only when there are no SSL policy
            // errors.
            ServicePointManager.ServerCertificateValidationCallback = (obj, certificate, chain, errors) => errors == SslPolicyErrors.None;
            try
            {
                m_service = new ExchangeService(EwsVersion);

                // setup tracing of ews if enabled
                if (EwsTracingEnabled)
                {
                    // Routes the EWS request and response trace through the module logger, with
                    // all trace flags on.
                    m_service.TraceListener = new ExchangeTraceListener(Logger);
                    m_service.TraceEnabled = true;
                    m_service.TraceFlags = TraceFlags.All;
                }

                switch (EwsCredentialsType)
                {
                    case ExchangeCredentialsTypes.BasicAuthentication:
                        Logger.LogDebug(this, "InitializeClient", ClientContext.Name, "Logging on using Basic Authentication: {0}\\{1}", EwsDomain, EwsUserName);
                        break;
                    case ExchangeCredentialsTypes.UseServiceAccount:
                        Logger.LogDebug(this, "InitializeClient", ClientContext.Name, "Using service impersonation.");
                        break;
                    case ExchangeCredentialsTypes.OAuthAzureADClientCredentials:
                        Logger.LogDebug(this, "InitializeClient", ClientContext.Name, "Logging on using OAuth Client Credentials: Tenant ID=" + EwsOAuthTenantId + ", Client ID=" + EwsOAuthClientId);
                        break;
                    case ExchangeCredentialsTypes.OAuthResourceOwnerPassword:
                        Logger.LogDebug(this, "InitializeClient", ClientContext.Name, "Logging on using OAuth Resource Owner Credentials: Tenant ID=" + EwsOAuthTenantId + ", Client ID=" + EwsOAuthClientId + ", Username=" + EwsUserName);
                        break;
                }

                // Credentials must be on the service before autodiscovery or the first request,
                // both of which contact the server.
                SetServiceCredentials();

                if (EwsCredentialsType == ExchangeCredentialsTypes.OAuthAzureADClientCredentials)
                {
                    // An app-only token is not tied to a mailbox, so the requests impersonate
                    // EwsAddress by SMTP address.
                    m_service.ImpersonatedUserId = new ImpersonatedUserId(ConnectingIdType.SmtpAddress, EwsAddress);
                    // Routes requests to the server that hosts EwsAddress.
                    m_service.HttpHeaders.Add("X-AnchorMailbox", EwsAddress);
                    // This is strongly recommend in the docs. Only needed when using pub folders.
                    m_service.HttpHeaders.Add("X-PreferServerAffinity", "true");
                }

                if (EwsCredentialsType == ExchangeCredentialsTypes.OAuthResourceOwnerPassword)
                {
                    // The resource-owner flow authenticates as the user, so no impersonation is
                    // set, only the routing headers.
                    m_service.HttpHeaders.Add("X-AnchorMailbox", EwsAddress);
                    // This is strongly recommend in the docs. Only needed when using pub folders.
                    m_service.HttpHeaders.Add("X-PreferServerAffinity", "true");
                }

                Logger.LogDebug(this, "InitializeClient", ClientContext.Name, "Using mailbox for: {0}", EwsAddress);

                if (string.IsNullOrEmpty(EwsServer))
                {
                    //doesnt work when using OAuth AAD
                    Logger.LogDebug(this, "InitializeClient", ClientContext.Name, "Auto discovery with {0}", EwsAddress);
                    // With no server configured, the EWS URL is found by autodiscovery from the
                    // mailbox address. Its failures are caught by the two Autodiscover handlers
                    // below.
                    m_service.AutodiscoverUrl(EwsAddress);
                }
                else
                {
                    string serverURLFormat = EwsServerURLFormat?.Trim();
                    if (string.IsNullOrEmpty(serverURLFormat))
                    {
                        //Default
                        serverURLFormat = "https://{0}/ews/Exchange.asmx";
                    }
                    // The format must contain {0}, which the server name replaces. With the
                    // default format, EwsServer "mx01" yields an HTTPS URL to the EWS endpoint on
                    // host mx01.
                    string url = string.Format(serverURLFormat, EwsServer);
                    Logger.LogDebug(this, "InitializeClient", ClientContext.Name, "Connection with URL {0}", url);
                    m_service.Url = new Uri(url);
                }


                // Records a successful server contact for health tracking once the service is
                // fully set up.
                UpdateServerResponse();
            }

            catch (AutodiscoverRemoteException exp)
            {
                Close();
                if (exp.Error != null)
                {
                    Logger.LogError(this, "InitializeClient", ClientContext.Name, $"Autodiscover Error: {exp.Error.Message}");
                    // Autodiscover error code 500 is reported as an unknown mail address; every
                    // other remote autodiscover error becomes ErrorAutoDiscover.
                    if (exp.Error.ErrorCode == 500)
                    {
                        throw new ModuleStatusException(ServiceStatuses.ErrorUnknownMailAddress, exp);
                    }
                }
                throw new ModuleStatusException(ServiceStatuses.ErrorAutoDiscover, exp);
            }
            catch (AutodiscoverLocalException exp)
            {
                throw new ModuleStatusException(ServiceStatuses.ErrorAutoDiscover, exp);
            }
            catch (Exception exp)
            {
                Close();

                //https://aadcodes.login.fund/
                var aggregateException = exp as AggregateException;
                // MSAL errors usually arrive wrapped in an AggregateException because
                // SetServiceCredentials uses .Result. Flattening lets each inner exception be
                // checked, while a non-aggregate exception is checked on its own.
                foreach (var innerException in (aggregateException != null) ? aggregateException.Flatten().InnerExceptions.ToArray() : new Exception[] { exp })
                {
                    //ApplicationNotFound - https://login.microsoftonline.com/error?code=700016&messages=
                    if (innerException is MsalServiceException serviceException)
                    {
                        // Each AADSTS code prefix is mapped to a fixed module status. Some codes
                        // are matched at the start of the message and others anywhere in it, and
                        // the first match throws.
                        if (serviceException.Message.StartsWith("AADSTS700016:", StringComparison.OrdinalIgnoreCase))
                        {
                            throw new ModuleStatusException(ServiceStatuses.AzureADApplicationNotFound, innerException);
                        }
                        if (serviceException.Message.StartsWith("AADSTS90002:", StringComparison.OrdinalIgnoreCase)) //https://login.microsoftonline.com/error?code=90002
                        {
                            throw new ModuleStatusException(ServiceStatuses.AzureADApplicationNotFound, innerException);
                        }

                        if (serviceException.Message.IndexOf("AADSTS7000215:", StringComparison.OrdinalIgnoreCase) >= 0) //https://login.microsoftonline.com/error?code=7000215
                        {
                            throw new ModuleStatusException(ServiceStatuses.InvalidAppCredentials, innerException);
                        }

                        if (serviceException.Message.StartsWith("AADSTS50126:", StringComparison.OrdinalIgnoreCase)) //https://login.microsoftonline.com/error?code=50126
                        {
                            throw new ModuleStatusException(ServiceStatuses.AuthenticationError, innerException);
                        }

                        if (serviceException.Message.IndexOf("AADSTS7000218:", StringComparison.OrdinalIgnoreCase) >= 0) //https://login.microsoftonline.com/error?code=7000218
                        {
                            throw new ModuleStatusException(ServiceStatuses.AppCredentialsRequired, innerException);
                        }
                        if (serviceException.Message.StartsWith("AADSTS50076:", StringComparison.OrdinalIgnoreCase)) //https://login.microsoftonline.com/error?code=50076
                        {
                            throw new ModuleStatusException(ServiceStatuses.AuthMethodNotSupported, innerException);
                        }
                        if (serviceException.Message.StartsWith("AADSTS65001:", StringComparison.OrdinalIgnoreCase))
                        {
                            throw new ModuleStatusException(ServiceStatuses.AuthenticationError, innerException);
                        }
                        if (serviceException.Message.StartsWith("AADSTS50034:", StringComparison.OrdinalIgnoreCase))
                        {
                            throw new ModuleStatusException(ServiceStatuses.AuthenticationError, innerException);
                        }
                    }

                    // Any MSAL client-side error ends the loop with a throw: a "ClientId is not a
                    // Guid" message maps to AzureADApplicationNotFound and every other message to
                    // AuthenticationError.
                    if (innerException is MsalClientException clientException)
                    {
                        if (clientException.Message.IndexOf("ClientId is not a Guid", StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            throw new ModuleStatusException(ServiceStatuses.AzureADApplicationNotFound, innerException);
                        }
                        throw new ModuleStatusException(ServiceStatuses.AuthenticationError, innerException);
                    }

                    // A "401" anywhere in the message is treated as an authentication failure.
                    if (innerException.Message.Contains("401"))
                    {
                        throw new ModuleStatusException(ServiceStatuses.AuthenticationError, innerException);
                    }
                }

                // When nothing above matched, the outer exception is reported as a connection
                // error.
                throw new ModuleStatusException(ServiceStatuses.ConnectionError, exp);
            }

            //Notification for new Mail
            Logger.LogDebug(this, "InitializeClient", ClientContext.Name, "Receiving Mode: {0}", EwsReadMethod.ToString());
            try
            {
                // With reading off, only the connection test runs; folder lookup, catch-up read
                // and listener setup are skipped.
                if (EwsReadMethod != ExchangeReadMethods.Off)
                {
                    // Find folder
                    Logger.LogDebug(this, "InitializeClient", ClientContext.Name, "Finding folder: {0}", EwsEmailFolder);
                    // Names such as inbox, outbox and sent items resolve without a server call.
                    // Any other name needs a deep search and may return null.
                    InboundFolder = FindFolderId(EwsEmailFolder);
                    if (InboundFolder == null)
                    {
                        throw new ModuleStatusException(ServiceStatuses.FolderNotFound, new object[] { EwsEmailFolder }, null);
                    }

                    //Create Email Reader
                    m_reader = new ExchangeEmailReader(this, Logger, InboundFolder, EwsUseHTMLContent);
                    // Items are marked as read for MarkAsRead and also for MoveToDeletedItems;
                    // Delete and the other actions leave the read flag alone.
                    m_reader.MarkAsReadOnceRead = EwsAfterMailReceived == AfterMailReceivedActions.MarkAsRead || EwsAfterMailReceived == AfterMailReceivedActions.MoveToDeletedItems;

                    // This status stays in place during the catch-up read. Only at the end is it
                    // switched back to OK, and only if nothing changed it meanwhile.
                    SetStatus(ServiceStatuses.ReadingEmails);

                    // Read all unread emails

                    int? iLastReadID = null;
                    DateTime? dtNewest = null;
                    Boolean bReadMails;
                    // Without a stored LastReceived time, the catch-up read starts from midnight
                    // of the current local date.
                    DateTime dtNewestSearch = DateTime.Now.Date;
                    if (ClientMailBox.LastReceived.HasValue)
                    {
                        dtNewestSearch = ClientMailBox.LastReceived.Value;
                        dtNewest = ClientMailBox.LastReceived.Value;
                    }
                    if (ClientMailBox.LastRead.HasValue)
                    {
                        iLastReadID = ClientMailBox.LastRead;
                    }

                    // False means the mailbox has never received mail (first start). In that case
                    // existing mails are only recorded, not forwarded.
                    bReadMails = ClientMailBox.LastReceived.HasValue;

                    // Decides per item whether emailRead should see it. Known IDs return false. On
                    // first start unknown IDs are stored in the database and also return false, so
                    // a later run treats them as already seen. Otherwise unknown IDs return true.
                    ExchangeEmailReader.EmailShouldReadDelegate shouldRead = (strID, dtReceived) =>
                    {
                        bool bRead = ClientMailBox.MailBoxMailExists(strID);
                        Logger.LogDebug(this, "InitializeClient", ClientContext.Name, "Check if mail exists: {0}; Result: {1}", strID, bRead);
                        if (!bRead && !bReadMails)
                        {
                            //First start dont process but insert mail ID into DB
                            Logger.LogDebug(this, "InitializeClient", ClientContext.Name, "First start. Dont process mail but save ID: {0}", strID);
                            // The captured iLastReadID is updated so the final UpdateMailBox
                            // records the newest stored ID.
                            iLastReadID = ClientMailBox.MailBoxInsertNewMail(dtReceived, strID, 0, false);
                            return false;
                        }
                        else
                        {
                            return !bRead;
                        }
                    };

                    // Handles each item that shouldRead accepted. It forwards the mail, records
                    // its ID and tracks the newest receive time. The captured variables carry the
                    // results out to UpdateMailBox.
                    ExchangeEmailReader.EmailReadDelegate emailRead = args =>
                    {
                        UpdateServerResponse();
                        EmailMessage message = args.Message;
                        try
                        {
                            if (string.IsNullOrEmpty(message.Id.UniqueId))
                            {
                                Logger.LogWarn(this, "InitializeClient", ClientContext.Name, "Mail ID is empty. Cannot process message.");
                            }
                            else
                            {
                                //fire event
                                if (bReadMails)
                                {
                                    HandleNewInboundEmail(args);

                                    // With Delete or MoveToDeletedItems the mail leaves the
                                    // folder, so no ID is stored for it and LastRead keeps its
                                    // previous value.
                                    if (EwsAfterMailReceived != AfterMailReceivedActions.Delete
                                        && EwsAfterMailReceived != AfterMailReceivedActions.MoveToDeletedItems)
                                    {
                                        //If mail is moved or deleted then dont switch ID. Missed out mails is possible then
                                        iLastReadID = ClientMailBox.MailBoxInsertNewMail(message.DateTimeReceived, message.Id.UniqueId, 0, false);
                                    }
                                }

                                //Save newest email datetime
                                if (!dtNewest.HasValue || message.DateTimeReceived > dtNewest.Value)
                                {
                                    // Keeps the latest DateTimeReceived seen. Example: stored
                                    // 08:00 and items at 09:10 and 08:30 leave 09:10, which
                                    // becomes the next start point.
                                    dtNewest = message.DateTimeReceived;
                                }
                            }
                        }
                        catch (CommunicationException comExp)
                        {
                            //Error only available if connection to EA was not possible
                            Logger.LogError(this, "InitializeClient", ClientContext.Name, "Mail with UID={0} could not be forwarded to Enterprise Alert. Trying again on next turn...", message.Id.UniqueId);
                            // The ID is not stored here, so the same mail is offered again on a
                            // later read.
                            HandleException(comExp, ExceptionLevel.Error);
                        }
                        catch (Exception exp)
                        {
                            Logger.LogError(this, "InitializeClient", ClientContext.Name, "Error processing Email");
                            // Unlike a communication failure, any other error records the ID so
                            // the faulty mail is skipped from now on.
                            HandleException(exp, ExceptionLevel.Error);
                            //Email with error exception are skipped immediatly
                            iLastReadID = ClientMailBox.MailBoxInsertNewMail(message.DateTimeReceived, message.Id.UniqueId, 0, false);
                        }
                    };

                    //All mal at this is get will beparsed and readed. 2 May Be no good ist to send 6500 E-mails to EA on the first start...
                    Logger.LogInfo(this, "InitializeClient", ClientContext.Name, "Reading emails: Newest: {0}...", dtNewestSearch);
                    // Runs the catch-up read synchronously before any listener is started, so the
                    // stored LastReceived time is updated before new notifications arrive.
                    m_reader.ReadEmails(InboundFolder, false, dtNewestSearch, false, shouldRead, emailRead);
                    UpdateServerResponse();

                    //Save last read email
                    if (!dtNewest.HasValue)
                    {
                        // When no mail was seen and no time was stored, today's date is saved so
                        // the next start is no longer treated as first start.
                        dtNewest = DateTime.Now.Date;
                    }

                    Logger.LogInfo(this, "InitializeClient", ClientContext.Name, "Updating mailbox: Newest: {0}; Last Read: {1}...", dtNewest, iLastReadID);
                    ClientMailBox.UpdateMailBox(dtNewest, iLastReadID);

                    // register callback to notification and create email callback
                    m_emailReadDelegate = new ExchangeEmailReader.EmailReadDelegate(m_reader_EmailRead);
                    m_reader.EmailRead += m_emailReadDelegate;
                    m_serverRespondedDelegate = new ServerResponseDelegate(Email_ServerResponded);
                    m_reader.ServerResponseReceived += m_serverRespondedDelegate;

                    if (EwsReadMethod == ExchangeReadMethods.Poll)
                    {
                        // EwsReadInterval is in seconds and is multiplied by 1000 for the reader.
                        // Example: 30 gives 30000 ms.
                        Logger.LogInfo(this, "InitializeClient", ClientContext.Name, "Polling emails using interval: {0}", EwsReadInterval);
                        // start polling for updates
                        m_reader.PollNewEmails(InboundFolder, EwsReadInterval * 1000);
                    }
                    else
                    {
                        // start listening for pushes
                        try
                        {
                            Logger.LogInfo(this, "InitializeClient", ClientContext.Name, "Listen for pushes on port: {0}; Frequency: {1}", EwsPushListeningPort, EwsFrequency);
                            // Only Push reaches this branch, since Off and Poll were handled
                            // above.
                            m_reader.ListenForNewEmailPushes(EwsPushListeningPort, EwsPushListeningPublicAddress, EwsPushTimeout, InboundFolder, EwsFrequency);
                        }
                        catch (Exception exp)
                        {
                            // Module statuses from the reader pass through unchanged; any other
                            // failure is reported as a port problem carrying the port number.
                            if (exp is ModuleStatusException)
                                throw exp;
                            else
                                throw new ModuleStatusException(ServiceStatuses.ErrorOpeningPort, new object[] { EwsPushListeningPort }, exp);
                        }
                    }
                    Logger.LogInfo(this, "InitializeClient", ClientContext.Name, "Email reading initialized successfully.");

                    if (Status == ServiceStatuses.ReadingEmails)
                    {
                        SetStatus(ServiceStatuses.OK);
                    }
                }
                else
                {
                    // Only test Sending. Its the same because only folder inbox is differ: If sendmailmodule works then this also works for all other folders...
                    TestClientConnection();
                }
            }
            catch (Exception exp)
            {
                // Every failure in the reading stage tears down the reader and the service before
                // the mapped status is thrown.
                Close();
                if (exp is ModuleStatusException)
                    throw exp;
                else if (exp is ServiceResponseException && (exp as ServiceResponseException).ErrorCode == ServiceError.ErrorMailboxConfiguration)
                    throw new ModuleStatusException(ServiceStatuses.ErrorUnknownMailAddress, exp);
                else if (exp.Message.IndexOf("401") != -1) //HTTP Error 401.  The requested resource requires user authentication.
                    throw new ModuleStatusException(ServiceStatuses.AuthenticationError, exp);
                else if (exp.InnerException != null && exp.InnerException is WebException)
                {
                    // Any WebException as the direct inner exception is reported as a connection
                    // error; the status value it reads plays no part in the result.
                    WebExceptionStatus status = (exp.InnerException as WebException).Status;
                    throw new ModuleStatusException(ServiceStatuses.ConnectionError, exp);
                }
                else
                    throw new ModuleStatusException(ServiceStatuses.ErrorReadingEmails, exp);
            }

            try
            {
                if (EwsHtmlFormattingEnabled)
                {
                    Logger.LogInfo(this, "InitializeClient", ClientContext.Name, "Using template file '" + EwsHtmlTemplateFile + "' for formatting Html E-mails.");
                }
                // Formatter setup failures are only logged and never stop initialization. While
                // m_mailTextFormatter is null, sends use the unformatted body.
                m_mailTextFormatter = new MailTextFormatter(this, EwsHtmlTextMode, EwsHtmlTemplateFile, EwsHtmlTemplateExtractBodyFromExistingHtml);
                m_mailTextFormatter.LoadTemplate();
            }
            catch (Exception exp)
            {
                HandleException(exp, ExceptionLevel.Error);
            }
        }

        /// <summary>
        /// Reader callback. A subscription failure sets ErrorSubscription and records a negative
        /// response; every other response type counts as a successful contact.
        /// </summary>
        void Email_ServerResponded(object sender, ServerResponseArgs e)
        {
            if (e.ResponseType == ServerResponseArgs.ResponseTypes.SubscriptionFailure)
            {
                Logger.LogErrorFormat("Server response received ({0}).", e.ResponseType);
                SetStatus(ServiceStatuses.ErrorSubscription);
                if (e.Exception != null)
                    UpdateNegativeServerResponse(e.Exception.AsSerializable());
            }
            else
                UpdateServerResponse();
        }

        /// <summary>
        /// Health check. It always searches the server for Outbox, and for push clients it also
        /// renews the subscription when the server has been silent too long.
        /// </summary>
        protected override void TestClientConnection()
        {
            Logger.LogDebug("Finding Outbox folder...");

            // invoke Find as a workaround to ensure that connection is OK. 
            bool bHealthy = AsyncHelper.RunAsyncAndWait(() =>
            {
                // Passing true skips the well-known Outbox shortcut, which would return an ID
                // without contacting the server; the deep search forces a real request.
                FindFolderId("Outbox", true);
            },
                EWS_ACCESS_TIMEOUT,
                CancellationToken.None);

            // A false result means the search did not finish within 20 seconds; this is reported
            // as a connection error wrapping a TimeoutException.
            if (!bHealthy)
                throw new ModuleStatusException(ServiceStatuses.ConnectionError, new System.TimeoutException(String.Format("No Response after {0} seconds while accessing the mailbox.", EWS_ACCESS_TIMEOUT.TotalSeconds)));

            Logger.LogDebug("Outbox folder access OK.");

            if (EwsReadMethod == ExchangeReadMethods.Push)
            {
                // ConnectionHealthCheckInterval is compared in milliseconds. Example: with 300000
                // and a last response 6 minutes ago, 360000 >= 300000, so the client subscribes
                // again.
                if (DateTime.UtcNow.Subtract(m_reader.LastServerResponse).TotalMilliseconds >= ClientContext.ConnectionHealthCheckInterval)
                {
                    try
                    {
                        Logger.LogInfoFormat("Last server response received at {0}.", m_reader.LastServerResponse.ToShortTimeString());
                        Logger.LogInfoFormat("Re-subscribing and listing for pushes on port: {0}; Frequency: {1}...", EwsPushListeningPort, EwsFrequency);
                        m_reader.ListenForNewEmailPushes(EwsPushListeningPort, EwsPushListeningPublicAddress, EwsPushTimeout, InboundFolder, EwsFrequency);
                        Logger.LogInfo("Re-subscribing finished.");
                    }
                    catch (Exception exp)
                    {
                        if (exp is ModuleStatusException)
                            throw exp;
                        else
                            throw new ModuleStatusException(ServiceStatuses.ErrorOpeningPort, new object[] { EwsPushListeningPort }, exp);
                    }
                }
            }
        }

        /// <summary>
        /// Logs the mail's fields only at DEBUG level. The EWS item ID comes from the Tag set in
        /// GetXmlInboundMessage.
        /// </summary>
        private void LogDebugEmailRead(XMLExtendedMessage message)
        {
            if (Logger.LoggingLevel == CTraceLogger.ELoggingLevel.DEBUG && message != null)
            {
                EmailMessage emailMessage = message.Tag as EmailMessage;
                Logger.LogDebugFormat("Email read: {0}", (emailMessage == null || emailMessage.Id == null) ? "(null)" : emailMessage.Id.UniqueId);
                LogDebugEmailAttribute("Timestamp", message.TimeStamp);
                LogDebugEmailAttribute("From", message.From);
                LogDebugEmailAttribute("To", message.To);
                LogDebugEmailAttribute("Subject", message.Subject);
                LogDebugEmailAttribute("Body", message.Body);
                if (message.Attachments != null)
                {
                    foreach (var attachment in message.Attachments)
                    {
                        if (attachment != null)
                        {
                            LogDebugEmailAttribute("Attachment", attachment);
                        }
                    }
                }
            }
        }

        private void LogDebugEmailAttribute(string strName, object objValue)
        {
            Logger.LogDebugFormat("  {0}: {1}", strName, objValue ?? "(null)");
        }

        /// <summary>
        /// Builds the inbound XML for a mail, stamps this service's ID into the header and sends it
        /// to the context. Only after a successful send is the mail marked read, deleted or moved.
        /// If sending throws, the mail stays unchanged on the server.
        /// </summary>
        private void HandleNewInboundEmail(EmailReadArgs args)
        {
            EmailMessage message = args.Message;
            XMLExtendedMessage xmlMessage = GetXmlInboundMessage(args);
            LogDebugEmailRead(xmlMessage);
            xmlMessage.XMLMessage.PutNode("mm_message/mm_header/@service_from_guid", ClientContext.ServiceID.ToString());
            ClientContext.SendMessage(xmlMessage.XMLMessage);
            if (EwsAfterMailReceived == AfterMailReceivedActions.MarkAsRead || EwsAfterMailReceived == AfterMailReceivedActions.MoveToDeletedItems)
            {
                Logger.LogDebug("Mark E-Mail as Read...");
                message.IsRead = true;
                // AlwaysOverwrite writes the read flag even if the item was changed on the server
                // since it was loaded.
                message.Update(ConflictResolutionMode.AlwaysOverwrite);
            }
            if (EwsAfterMailReceived == AfterMailReceivedActions.Delete)
            {
                Logger.LogDebug("Delete E-Mail from Server...");
                // Soft delete removes the item from the folder without moving it to Deleted Items.
                message.Delete(DeleteMode.SoftDelete);
            }
            else if (EwsAfterMailReceived == AfterMailReceivedActions.MoveToDeletedItems)
            {
                Logger.LogDebug("Move E-Mail to Deleted Items ...");
                message.Delete(DeleteMode.MoveToDeletedItems);
            }
        }

        /// <summary>
        /// Helper method to track and send a mail received in the Inbox
        /// </summary>
        /// <param name="args"></param>
        private void m_reader_EmailRead(EmailReadArgs args)
        {
            UpdateServerResponse();
            EmailMessage message = args.Message;
            if (string.IsNullOrEmpty(message.Id.UniqueId))
            {
                Logger.LogError("Mail ID is empty. Cannot process message.");
            }
            else
            {
                try
                {
                    int iMsgID = MailManager.TrackMessage(ClientMailBox.ID, message.Id.UniqueId, message.DateTimeReceived, 0);
                    if (iMsgID != 0)
                    {
                        HandleNewInboundEmail(args);
                        // Records the mail as inserted, with the tracked ID and receive time,
                        // after it has been forwarded.
                        ClientMailBox.MailBoxMailInserted(iMsgID, message.DateTimeReceived, message.Id.UniqueId, 0, true);
                    }
                    else
                    {
                        Logger.LogDebugFormat("Mail already exists: {0}. ChangeKey: {1}.", message.Id.UniqueId, message.Id.ChangeKey);
                    }
                }
                catch (CommunicationException comExp)
                {
                    //Error only available if connection to EA was not possible
                    Logger.LogError(this, "m_reader_EmailRead", "", "Mail with UID={0} could not be forwarded to Enterprise Alert. Trying again on next turn...", message.Id.UniqueId);
                    // Communication errors are logged and passed to HandleException; the event
                    // handler itself never throws.
                    HandleException(comExp, ExceptionLevel.Error);
                }
                catch (Exception exp)
                {
                    Logger.LogError(this, "m_reader_EmailRead", "", "Error processing Email");
                    HandleException(exp, ExceptionLevel.Error);
                }
            }
        }

        /// <summary>
        /// Converts the mail structure used in the Mailbox into the XML based message
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private XMLExtendedMessage GetXmlInboundMessage(EmailReadArgs args)
        {
            var message = args.Message;
            string text = args.Text;
            string html = args.Html;
            // The sender defaults to an empty string when the mail has no From address.
            string strServiceFrom = ClientContext.ServiceFrom;
            string strFrom = null;
            if (message.From != null)
            {
                strFrom = message.From.Address;
            }
            if (strFrom == null)
            {
                strFrom = string.Empty;
            }
            string strTo = string.Empty;
            if (message.ToRecipients != null)
            {
                // Recipients without an address are dropped. Example: two To entries, one with an
                // empty address, give a single address and no trailing ';'.
                strTo = string.Join(";", message.ToRecipients.Where(a => !string.IsNullOrEmpty(a.Address)).Select(a => a.Address).ToList());
            }
            string strSubject = message.Subject;

            List<XmlAttachment> attachments = new List<XmlAttachment>();
            string strAttachmentsSubFolderGuid = null;
            string strAttachmentsSubFolderPath = null;
            // Add html as attachment as easy way to support HTML via XML-Attachment
            if (!string.IsNullOrEmpty(html))
            {
                // The subfolder is created lazily, at most once per message, and shared by the
                // HTML body and all attachments; a plain-text mail without attachments creates
                // none.
                if (strAttachmentsSubFolderGuid == null)
                {
                    strAttachmentsSubFolderPath = ClientContext.CreateNewAttachmentsSubFolder(out strAttachmentsSubFolderGuid);
                }

                string strFileValue;
                ClientContext.SaveAttachment(strAttachmentsSubFolderPath, "Body.html", Encoding.UTF8.GetBytes(html), strAttachmentsSubFolderGuid, out strFileValue);

                // The HTML body is passed on as a file flagged IsMessageBody, while the plain text
                // stays the message text.
                XmlAttachment xa = new XmlAttachment
                {
                    Name = "Body.html",
                    ContentID = "Body.html",
                    Flags = XmlAttachment.XmlAttachmentFlags.IsMessageBody,
                    Format = XmlAttachment.XmlAttachmentFormats.Path,
                    MimeType = "text/html",
                    Value = strFileValue
                };
                attachments.Add(xa);
            }

            // Add additional attachments
            if (EwsAttachments && message.Attachments != null)
            {
                foreach (Attachment messageAttachment in message.Attachments)
                {
                    if (strAttachmentsSubFolderGuid == null)
                    {
                        strAttachmentsSubFolderPath = ClientContext.CreateNewAttachmentsSubFolder(out strAttachmentsSubFolderGuid);
                    }

                    if (messageAttachment is FileAttachment)
                    {
                        FileAttachment attachment = messageAttachment as FileAttachment;
                        // The name falls back from FileName to Name, then to a sanitized
                        // ContentId, then to a new GUID.
                        string strFileName = string.IsNullOrEmpty(attachment.FileName) ? attachment.Name : attachment.FileName;
                        if (string.IsNullOrEmpty(strFileName))
                        {
                            if (!string.IsNullOrEmpty(attachment.ContentId))
                            {
                                //use content id as file name
                                strFileName = IOHelper.MakeFileNameValid(attachment.ContentId, '_');
                            }
                            else
                            {
                                strFileName = IOHelper.MakeFileNameValid(Guid.NewGuid().ToString(), '_');
                            }
                        }
                        else if (attachments.Exists(a => a.Name.Equals(strFileName, StringComparison.CurrentCultureIgnoreCase)))
                        {
                            if (!string.IsNullOrEmpty(attachment.ContentId))
                            {
                                //add content id before duplicate name
                                strFileName = IOHelper.MakeFileNameValid(attachment.ContentId + strFileName, '_');
                            }
                            else
                            {
                                //add uuid before duplicate name
                                strFileName = IOHelper.MakeFileNameValid(Guid.NewGuid().ToString() + strFileName, '_');
                            }
                        }

                        string strAttachValue;
                        using (MemoryStream strmAttach = new MemoryStream())
                        {
                            // The attachment content is loaded into memory in full before being
                            // saved.
                            attachment.Load(strmAttach);
                            ClientContext.SaveAttachment(strAttachmentsSubFolderPath, strFileName, strmAttach.ToArray(), strAttachmentsSubFolderGuid, out strAttachValue);
                        }
                        XmlAttachment xa = new XmlAttachment
                        {
                            Name = strFileName,
                            ContentID = attachment.ContentId,
                            Flags = XmlAttachment.XmlAttachmentFlags.None,
                            Format = XmlAttachment.XmlAttachmentFormats.Path,
                            MimeType = attachment.ContentType,
                            Value = strAttachValue
                        };
                        attachments.Add(xa);
                    }
                    else
                    {
                        // Any non-file attachment is handled as an item attachment: its MIME
                        // content is loaded and saved with ".msg" added to the file name, while
                        // the XML entry keeps the bare name.
                        ItemAttachment attachment = messageAttachment as ItemAttachment;
                        PropertySet propset = new PropertySet(ItemSchema.MimeContent);
                        attachment.Load(propset);
                        MimeContent mimecontent = attachment.Item.MimeContent;

                        string strAttachValue;
                        ClientContext.SaveAttachment(strAttachmentsSubFolderPath, attachment.Name + ".msg", mimecontent.Content, strAttachmentsSubFolderGuid, out strAttachValue);
                        XmlAttachment xa = new XmlAttachment
                        {
                            Name = attachment.Name,
                            ContentID = attachment.ContentId,
                            Flags = XmlAttachment.XmlAttachmentFlags.None,
                            Format = XmlAttachment.XmlAttachmentFormats.Path,
                            MimeType = attachment.ContentType,
                            Value = strAttachValue
                        };
                        attachments.Add(xa);
                    }
                }
            }

            XMLExtendedMessage xmlExtMessage = XMLExtendedMessage.CreateInboundMessage(strServiceFrom, strFrom, strTo, strSubject, text, attachments);
            // Tag keeps the EWS item so later logging can read its ID.
            xmlExtMessage.Tag = message;
            return xmlExtMessage;
        }

        /// <summary>
        /// Helper method to close opened ressources
        /// </summary>
        private void Close()
        {
            if (m_reader != null)
            {
                if (m_serverRespondedDelegate != null)
                {
                    m_reader.ServerResponseReceived -= m_serverRespondedDelegate;
                }
                if (m_emailReadDelegate != null)
                {
                    m_reader.EmailRead -= m_emailReadDelegate;
                }

                // invoke dispose as a workaround in HTTPInboundChannel subroutine catch the potential hang
                bool bDisposed = AsyncHelper.RunAsyncAndWait(() =>
                {
                    m_reader.Dispose();
                },
                    EWS_ACCESS_TIMEOUT,
                    CancellationToken.None);

                if (!bDisposed)
                    Logger.LogError(String.Format("Timeout on closing reader after {0} seconds", EWS_ACCESS_TIMEOUT.TotalSeconds));

                m_reader = null;
                m_serverRespondedDelegate = null;
                m_emailReadDelegate = null;
            }

            // Clearing the service makes GetExchangeService return null, which HandleSendMessage
            // reports as shutting down.
            m_service = null;
        }

        public override void Uninit()
        {
            Close();
            base.Uninit();
        }

        /// <summary>
        /// Helper method to find the folder id based on its displayname
        /// </summary>
        /// <param name="strFolderName"></param>
        /// <returns></returns>
        public FolderId FindFolderId(string strFolderName)
        {
            return FindFolderId(strFolderName, false);
        }

        /// <summary>
        /// Resolves a folder name to an ID. Unless told to ignore them, inbox, outbox and sent
        /// items (any case) map directly to well-known folders of EwsAddress without a server call.
        /// Any other name triggers a deep search from the mailbox root by exact display name.
        /// </summary>
        public FolderId FindFolderId(string strFolderName, bool bIgnoreWellknownFolders)
        {
            // On Delegated mailbox should use Mailbox Name for fetching well known folders

            if (!bIgnoreWellknownFolders)
            {
                if (strFolderName.Equals("inbox", StringComparison.InvariantCultureIgnoreCase))
                {
                    return new FolderId(WellKnownFolderName.Inbox, new Mailbox(EwsAddress));
                }
                else if (strFolderName.Equals("outbox", StringComparison.InvariantCultureIgnoreCase))
                {
                    return new FolderId(WellKnownFolderName.Outbox, new Mailbox(EwsAddress));
                }
                else if (strFolderName.Equals("sent items", StringComparison.InvariantCultureIgnoreCase))
                {
                    return new FolderId(WellKnownFolderName.SentItems, new Mailbox(EwsAddress));
                }
            }
            ExtendedPropertyDefinition folderPermanentEntryID = new ExtendedPropertyDefinition(0x3004, MapiPropertyType.String);
            // The view holds a single item, so only the first matching folder is ever returned,
            // even when several folders share the name.
            FolderView view = new FolderView(1);
            view.PropertySet = new PropertySet(BasePropertySet.IdOnly);
            view.PropertySet.Add(FolderSchema.DisplayName);
            view.PropertySet.Add(folderPermanentEntryID);
            SearchFilter filter = new SearchFilter.IsEqualTo(FolderSchema.DisplayName, strFolderName);
            view.Traversal = FolderTraversal.Deep;

            // Goes through GetExchangeService so fresh credentials are set; after Close the
            // service is null and the call fails.
            ExchangeService service = GetExchangeService();
            Logger.LogDebug("Finding folder " + strFolderName + "...");
            FindFoldersResults findResults = service.FindFolders(new FolderId(WellKnownFolderName.Root, new Mailbox(EwsAddress)), filter, view);
            foreach (Folder f in findResults.Folders)
            {
                return (f.Id);
            }
            // Null means no folder with that display name exists anywhere under the root.
            return (null);
        }


        /// <summary>
        /// Helper method to check if the given exception is a transmission error
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        private bool IsTransmissionError(Exception ex)
        {
            if (ex == null)
                return false;

            Exception innerEx = ex;
            while (innerEx != null)
            {
                if (innerEx is WebException)
                {
                    WebException webException = innerEx as WebException;
                    if (webException.Message != null && webException.Message.IndexOf("401") != -1)
                    {
                        //HTTP Error 401.  The requested resource requires user authentication.
                        return (false);
                    }
                    else
                        return (true);
                }
                innerEx = innerEx.InnerException;
            }
            return (false);
        }

        /// <summary>
        /// Only an ArgumentException counts as needing a restart; it leads to a ConnectionError
        /// status instead of a per-message failure.
        /// </summary>
        private bool IsConnectionRestartRequired(Exception ex)
        {
            if (ex == null)
                return false;

            if (ex is ArgumentException)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Entry point for each outbound message; it starts at attempt 0 so the retry budget is
        /// complete.
        /// </summary>
        protected override SendStatus HandleSendMessage(CXMLMessage xmlMessage)
        {
            return HandleSendMessage(xmlMessage, 0);
        }

        /// <summary>
        /// Reflects the actual send work. 
        /// This method can be called more than once if a transmission error occures and the send process should attempt a resend.
        /// </summary>
        /// <param name="xmlMessage">The message to be send.</param>
        /// <param name="iAttempt">indicating the attempt on which this method is invoked. 0 for the initial message.</param>
        /// <returns>The status of the sent.</returns>
        protected SendStatus HandleSendMessage(CXMLMessage xmlMessage, int iAttempt)
        {
            int iMessageIndex = 0;
            try
            {
                string strInvalidAttachmentError = string.Empty;

                XMLExtendedMessage xmlEMessage = new XMLExtendedMessage(xmlMessage, "", 0, null);

                if (xmlEMessage.Index != null)
                {
                    // The message index is used only for logging; it stays 0 when the XML carries
                    // none.
                    iMessageIndex = xmlEMessage.Index.Value;
                }

                if (iAttempt > 0)
                {
                    Logger.LogInfoFormat("Resend attempt for {0}: {1}", iMessageIndex, iAttempt);
                }
                else
                {
                    Logger.LogDebugFormat("Sending {0}", iMessageIndex);
                }

                // Get attachmnets
                List<XMLExtendedMessageAttachment> eAttachments;
                try
                {
                    // Invalid attachment names do not fail the send; their description comes back
                    // in strInvalidAttachmentError and is attached later as Text.txt. Only an
                    // ArgumentException ends the send with AttachmentError.
                    eAttachments = xmlEMessage.GetXmlAttachments(ClientContext.AttachmentsPath, false, false, out strInvalidAttachmentError);
                }
                catch (ArgumentException exp)
                {
                    return new SendStatus(SendStatus.SendStatusTypes.AttachmentError, "failed", exp.Message);
                }
                ExchangeService service = GetExchangeService();
                // A null service means Close has run, so the message is rejected as shutting down
                // instead of failing inside EWS.
                if (service == null)
                {
                    return new SendStatus(SendStatus.SendStatusTypes.ConnectionShuttingDown, "failed", StringTable.SEND_ERR_UNINITIALIZING);
                }
                Logger.LogDebug("Creating Mail message...");
                EmailMessage msg = new EmailMessage(service);
                // The sender is always the configured mailbox address, with an empty display name.
                msg.From = new Microsoft.Exchange.WebServices.Data.EmailAddress("", EwsAddress);

                // Splits the XML To field into To, Cc and Bcc lists; EwsDefRcptDomain is passed
                // along for recipients given without a domain.
                MailDestinations mailMannagemaent = new MailDestinations(xmlEMessage.To, EwsDefRcptDomain);

                // A message is sent as long as at least one of the three lists has an entry.
                if (mailMannagemaent.ToList.Count == 0 && mailMannagemaent.CcList.Count == 0 && mailMannagemaent.BccList.Count == 0)
                {
                    return new SendStatus(SendStatus.SendStatusTypes.NoRecipients, "failed", StringTable.SEND_ERR_NO_RECIPIENTS);
                }

                foreach (var to in mailMannagemaent.ToList)
                {
                    LogDebugEmailAttribute("To (address)", to.Address);
                    LogDebugEmailAttribute("To (display name)", to.DisplayName);

                    msg.ToRecipients.Add(new Microsoft.Exchange.WebServices.Data.EmailAddress(to.DisplayName, to.Address));
                }

                foreach (var cc in mailMannagemaent.CcList)
                {
                    LogDebugEmailAttribute("Cc (address)", cc.Address);
                    LogDebugEmailAttribute("Cc (display name)", cc.DisplayName);

                    msg.CcRecipients.Add(new Microsoft.Exchange.WebServices.Data.EmailAddress(cc.DisplayName, cc.Address));
                }

                foreach (var bcc in mailMannagemaent.BccList)
                {
                    LogDebugEmailAttribute("Bcc (address)", bcc.Address);
                    LogDebugEmailAttribute("Bcc (display name)", bcc.DisplayName);

                    msg.BccRecipients.Add(new Microsoft.Exchange.WebServices.Data.EmailAddress(bcc.DisplayName, bcc.Address));
                }

                var messagePriority = xmlEMessage.GetMessagePriority(EwsSendMailWithHighPriority);
                LogDebugEmailAttribute("Priority", messagePriority);

                msg.Importance = Importance.Normal;
                // Only High raises the importance; every other priority from GetMessagePriority is
                // sent as Normal.
                if (messagePriority == MessagePriority.High)
                {
                    msg.Importance = Importance.High;
                }
                LogDebugEmailAttribute("Subject", xmlEMessage.Subject);
                msg.Subject = xmlEMessage.Subject;

                bool bIsHtml = false;
                // bIsHtml stays false when no formatter exists, so the raw body goes out as plain
                // text.
                string strBody = m_mailTextFormatter == null ? xmlEMessage.Body : m_mailTextFormatter.GetFormattedMessageText(xmlEMessage, eAttachments, out bIsHtml);
                LogDebugEmailAttribute("HTML Body", bIsHtml);
                LogDebugEmailAttribute("Body", strBody);
                MessageBody body = new MessageBody(bIsHtml ? BodyType.HTML : BodyType.Text, strBody);
                msg.Body = body;

                if (eAttachments != null)
                {
                    foreach (var attachment in eAttachments)
                    {
                        LogDebugEmailAttribute("Attachment", attachment.FilePath);
                        msg.Attachments.AddAttachment(attachment);
                    }
                }

                // If we have any InvalidAttachmentNames , add its detail to Text message body of email.  
                // This addition does not restrict to Attachment env variables parsing done by configuration .
                if (!string.IsNullOrEmpty(strInvalidAttachmentError))
                {
                    msg.Attachments.AddAttachment("Text.txt", strInvalidAttachmentError, Encoding.UTF8);
                }

                bool bSendCompleted = false;
                //There seems to be a bug when the exchange service is used for accounting sent emails
                //This somehow occurs with exchange 2010. The product should not fail completely because of this
                if (EwsSaveCopy)
                {
                    try
                    {
                        Logger.LogDebug("Sending and saving copy...");
                        msg.SendAndSaveCopy();
                        bSendCompleted = true;
                    }

                    // if it's a ConnectionError, no need to continue trying, BasicThreadSchedulerObject will handle it
                    catch (Exception ex)
                    {
                        if (IsConnectionRestartRequired(ex))
                            throw;
                        else
                            HandleException(ex, ExceptionLevel.Warning);
                    }
                }
                // Runs when saving a copy is off, or when SendAndSaveCopy threw a non-restart
                // exception.
                if (!bSendCompleted)
                {
                    Logger.LogDebug("Sending mail...");
                    msg.Send();
                }

                string strEAStatusPart, strGuiReturnText;
                //Email service doesnt get delivery notification. Cannot get if the email was delivered at the final addresses...
                if (xmlEMessage.DeliveryNotification)
                {
                    strEAStatusPart = "delivered";
                    strGuiReturnText = StringTable.STATUS_SEND_OK_DELIVERED;
                }
                else
                {
                    strEAStatusPart = "transmitted";
                    strGuiReturnText = StringTable.STATUS_SEND_OK_TRANSMITTED;
                }

                if (iAttempt > 0)
                {
                    Logger.LogInfo("Message resent successfully.");
                }
                else
                {
                    Logger.LogDebug("Message sent successfully.");
                }

                UpdateServerResponse();

                return new SendStatus(SendStatus.SendStatusTypes.OK, strEAStatusPart, strGuiReturnText);
            }
            catch (Exception exp)
            {
                // Retries only transmission errors, only with a positive resend interval and only
                // while attempts remain. The thread sleeps the interval in seconds before
                // recursing.
                if (IsTransmissionError(exp) && EwsResendInterval > 0 && EwsNumResendAttempts > iAttempt)
                {
                    Logger.LogDebugFormat("Error sending message. Will attempt resend. Exception details: {0}", ExceptionHelper.GetExceptionAsText(exp));
                    Thread.Sleep(EwsResendInterval * 1000);
                    return HandleSendMessage(xmlMessage, iAttempt + 1);
                }
                if (IsConnectionRestartRequired(exp))
                {
                    Logger.LogErrorFormat("Cannot send message: Message Index: {0}; Reported Exception:\r\n{1}", iMessageIndex, ExceptionHelper.GetExceptionAsText(exp));
                    // Thrown instead of returned so the caller restarts the connection, which a
                    // SendStatus result would not cause.
                    throw new ModuleStatusException(ServiceStatuses.ConnectionError, exp);
                }
                Logger.LogWarnFormat("Cannot send message: Message Index: {0}; Reported Exception:\r\n{1}", iMessageIndex, ExceptionHelper.GetExceptionAsText(exp));
                // Every other failure becomes an UnexpectedError status carrying the exception
                // message; the exception does not propagate.
                return new SendStatus(SendStatus.SendStatusTypes.UnexpectedError, "failed", string.Format(StringTable.SEND_ERR_UNEXPECTED, exp.Message), -1, exp);
            }
        }
    }
}
