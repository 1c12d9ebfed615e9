/*
 * Turns the configured push settings into a single IPushService backend, sends outbound XML
 * messages through it, and reports delivery outcomes back to the main module. Start picks the
 * backend from PushDevice, together with UseFirebase or BlackBerryServerType. It then attaches the
 * logger and the result and status handlers, and starts the base subservice before the backend.
 * Stop undoes this in reverse. HandleMessage validates each message, converts it to PushData and
 * pushes it; any failure becomes a failed PushResult. Result and status events from the backend
 * resolve their XML, either from the event itself or from MessageDataManager by index. They then
 * pass through SendStatusMessage to PushNotificationsModuleMain. AfterConfigure publishes shared
 * key-value settings for the client API.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Evtaria.Common;
using Evtaria.Common.Security;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Messages;
using Evtaria.Modules.PushNotifications.Services;
using Evtaria.Modules.PushNotifications.Services.Apns;
using Evtaria.Modules.PushNotifications.Services.BlackBerry;
using Evtaria.Modules.PushNotifications.Services.Firebase;
using Evtaria.Modules.PushNotifications.Services.Gcm;
using Evtaria.Modules.PushNotifications.Services.Windows;
using Evtaria.Modules.Proxy.Socks;
using Evtaria.Xml;

namespace Evtaria.Modules.PushNotifications
{
    internal class PushNotificationsSubService : SubService
    {
        #region Configuration Parameters

        [ConfigurationParam]
        public string AndroidNotificationUrl { get; set; }

        [ConfigurationParam]
        public bool BESAuthenticationRequired { get; set; }

        [ConfigurationParam(Encrypt = true)]
        public string BESPassword { get; set; }

        [ConfigurationParam]
        public string BESUsername { get; set; }

        /// <summary>
        /// Used only for the BES backend, where a null value falls back to port 100.
        /// </summary>
        [ConfigurationParam]
        public int? BlackBerryDevicePort { get; set; }

        [ConfigurationParam]
        public string BlackBerryMdsAdress { get; set; }

        /// <summary>
        /// Only the value BlackBerryServerTypeBIS (1) selects the BIS backend. Every other value,
        /// including 0, selects BES.
        /// </summary>
        [ConfigurationParam]
        public int BlackBerryServerType { get; set; }

        /// <summary>
        /// When false, Start passes null instead of the CUCM username and password, whatever values
        /// are configured.
        /// </summary>
        [ConfigurationParam]
        public bool CiscoCucmAuth { get; set; }

        [ConfigurationParam(Encrypt = true)]
        public string CiscoCucmAuthPassword { get; set; }

        [ConfigurationParam]
        public string CiscoCucmAuthUsername { get; set; }

        /// <summary>
        /// When false, Start passes null for the phone device credentials.
        /// </summary>
        [ConfigurationParam]
        public bool CiscoIPPhoneAuth { get; set; }

        [ConfigurationParam(Encrypt = true)]
        public string CiscoIPPhoneAuthPassword { get; set; }

        [ConfigurationParam]
        public string CiscoIPPhoneAuthUsername { get; set; }

        [ConfigurationParam]
        public bool CiscoIPPushAlertNotificationUpdates { get; set; }

        [ConfigurationParam]
        public bool CiscoIPPushPlaySound { get; set; }

        [ConfigurationParam]
        public string CiscoIPPushPlaySoundFileName { get; set; }

        [ConfigurationParam]
        public bool CiscoIPPushSolveUserID { get; set; }

        [ConfigurationParam]
        public bool CiscoIPPushVibrate { get; set; }

        /// <summary>
        /// Start multiplies this by 1000 and truncates the result to int, so 0.25 becomes 250 and
        /// 0.0004 becomes 0.
        /// </summary>
        [ConfigurationParam]
        public double CiscoIPPushVibrateDuration { get; set; }

        [ConfigurationParam]
        public double CiscoIPPushVibrateDurationSilence { get; set; }

        [ConfigurationParam]
        public int CiscoIPPushVibrationCount { get; set; }

        [ConfigurationParam]
        public string CiscoRisPortUrl { get; set; }

        [ConfigurationParam]
        public string ClientApiRestUrl { get; set; }

        [ConfigurationParam]
        public bool UserActionsEnabled { get; set; }

        [ConfigurationParam]
        public int? IOSNotifikationPort { get; set; }

        [ConfigurationParam]
        public string IOSNotifikationURL { get; set; }

        /// <summary>
        /// Compared as an int against the Models.Modules.PushDevice values. A value that matches no
        /// case in Start leaves m_pushService null, and Start then throws.
        /// </summary>
        [ConfigurationParam]
        public int PushDevice { get; set; }

        [ConfigurationParam]
        public string WPImageGeneratorPath { get; set; }

        /// <summary>
        /// Read only in the iOS and Android branches of Start. HandleMessage marks messages as
        /// Firebase only for iOS.
        /// </summary>
        [ConfigurationParam]
        public bool UseFirebase { get; set; }

        [ConfigurationParam]
        public string FirebaseTokenServiceUrl { get; set; }

        /// <summary>
        /// Initialized to an instance, so both Firebase branches always hand over a non-null
        /// SocksSettings.
        /// </summary>
        [ConfigurationObject]
        public SocksSettings SocksSettings { get; set; } = new SocksSettings();

        #endregion

        #region Fields and Properties

        private const int BlackBerryServerTypeBIS = 1;

        /// <summary>
        /// Returns the module singleton directly. Start's iOS branch and AfterConfigure use the
        /// cast MainModule instead.
        /// </summary>
        protected PushNotificationsModuleMain PushMainModule
        {
            get { return PushNotificationsModuleMain.Instance; }
        }

        /// <summary>
        /// Created in Start and used afterwards by HandleMessage and Stop. It stays assigned after
        /// Stop, and its handlers are detached at that point.
        /// </summary>
        private IPushService m_pushService;

        #endregion

        #region Methods

        protected override void Start()
        {
            // The guard prevents a second backend and a second set of event subscriptions when
            // Start is called again.
            if (IsStarted)
            {
                return;
            }

            switch (this.PushDevice)
            {
                case (int)Models.Modules.PushDevice.BlackBerry:
                    // Check BlackBerry server type
                    if (BlackBerryServerType == BlackBerryServerTypeBIS)
                    {
                        this.m_pushService = new BISService(new BISServiceSettings
                        {
                            ApplicationId = "YOUR_BIS_APPLICATION_ID",
                            ApplicationPassword = "YOUR_BIS_APPLICATION_PASSWORD",
                            PushUrl = "https://cp1131.pushapi.na.blackberry.com/mss/PD_pushRequest",
                            DevicePort = 38267,
                            MaxPushAttempts = 3
                        });
                    }
                    else
                    {
                        this.m_pushService = new BESService()
                        {
                            MdsAdress = this.BlackBerryMdsAdress,
                            DevicePort = BlackBerryDevicePort ?? 100,
                            BESAuthenticationRequired = BESAuthenticationRequired,
                            BESUsername = BESUsername,
                            BESPassword = BESPassword
                        };
                    }
                    break;

                case (int)Models.Modules.PushDevice.iOS:
                    // The result of the as-cast is dereferenced only in the APNs branch below.
                    var mainModule = this.MainModule as PushNotificationsModuleMain;

                    if (this.UseFirebase)
                    {
                        this.m_pushService = new PushServiceFirebase(this, Models.Modules.PushDevice.iOS)
                        {
                            FirebaseTokenServiceUrl = this.FirebaseTokenServiceUrl,
                            SocksSettings = this.SocksSettings
                        };
                    }
                    else
                    {
                        this.m_pushService = new PushServiceApns(new PushServiceApnsSettings
                        {
                            CertificatePathV1 = Path.Combine(mainModule.BaseDirectory, mainModule.iOSPushCertificatePath),
                            CertificatePathV2 = Path.Combine(mainModule.BaseDirectory, mainModule.iOSPushCertificatePathV2),
                            CertificatePassword = mainModule.iOSPushCertificatePassword,
                            ServerEnvironmentV1 = mainModule.iOSServerEnvironment,
                            ServerEnvironmentV2 = mainModule.iOSServerEnvironmentV2
                        });
                    }

                    break;

                case (int)Models.Modules.PushDevice.WindowsPhone:

                    this.m_pushService = new PushServiceWindows();
                    break;

                case (int)Models.Modules.PushDevice.Android:

                    if (this.UseFirebase)
                    {
                        this.m_pushService = new PushServiceFirebase(this, Models.Modules.PushDevice.Android)
                        {
                            FirebaseTokenServiceUrl = this.FirebaseTokenServiceUrl,
                            SocksSettings = this.SocksSettings
                        };
                    }
                    else
                    {
                        m_pushService = new PushServiceGcm() { NotificationUrl = this.AndroidNotificationUrl };
                    }
                    break;

                case (int)Models.Modules.PushDevice.CiscoIp:
                    {
                        // The credential pairs are set to null when their auth flag is off. The
                        // vibration durations are converted from the configured fractional values
                        // into whole thousandths.
                        this.m_pushService = new PushServiceCiscoIp()
                        {
                            RisPortUrl = this.CiscoRisPortUrl,
                            CucmAuthUsername = this.CiscoCucmAuth ? this.CiscoCucmAuthUsername : null,
                            CucmAuthPassword = this.CiscoCucmAuth ? this.CiscoCucmAuthPassword : null,
                            DeviceAuthUsername = this.CiscoIPPhoneAuth ? this.CiscoIPPhoneAuthUsername : null,
                            DeviceAuthPassword = this.CiscoIPPhoneAuth ? this.CiscoIPPhoneAuthPassword : null,
                            PlaySound = this.CiscoIPPushPlaySound,
                            PlaySoundFileName = this.CiscoIPPushPlaySoundFileName,
                            Vibrate = this.CiscoIPPushVibrate,
                            VibrateDuration = (int)(this.CiscoIPPushVibrateDuration * 1000),
                            VibrateDurationSilence = (int)(this.CiscoIPPushVibrateDurationSilence * 1000),
                            VibrationCount = this.CiscoIPPushVibrationCount,
                            ClientAPIUrl = this.ClientApiRestUrl,
                            ApplicationDirectoryPath = PushMainModule.BaseDirectory
                        };
                        break;
                    }
            }

            // This is reached with null when PushDevice matched no case. The exception stops Start
            // before any event wiring or base start takes place.
            if (this.m_pushService == null)
            {
                throw new ArgumentNullException("Push Service is NULL. Subservice not initialized correctly.");
            }

            // The logger and handlers are attached before the backend starts, so results and
            // status changes are already received for the first push.
            this.m_pushService.Logger = this.Logger;
            this.m_pushService.OnPushResult += new PushResultDelegate(HandleMessageResult);
            this.m_pushService.OnPushStatus += new PushStatusDelegate(HandleMessageStatus);
            this.Logger.LogInfo(this, "Start", string.Empty, string.Format("Service Type: {0}", this.m_pushService.GetType()));

            // start subservice
            base.Start();
            this.m_pushService.Start();
        }

        protected override void Stop()
        {
            // The backend is stopped first, and only then are its logger and handlers detached.
            // Removing with new delegate instances works because delegate equality compares the
            // target and the method.
            this.m_pushService.Stop();

            this.m_pushService.Logger = null;
            this.m_pushService.OnPushResult -= new PushResultDelegate(HandleMessageResult);
            this.m_pushService.OnPushStatus -= new PushStatusDelegate(HandleMessageStatus);

            base.Stop();
        }

        /// <summary>
        /// Event handler for backend results. It uses the XML carried by the result or loads it by
        /// MessageIndex. Exceptions are logged rather than rethrown, so they do not propagate back
        /// into the backend that raised the event.
        /// </summary>
        public void HandleMessageResult(IPushService sender, PushResult pushResult)
        {
            if (pushResult == null)
            {
                return;
            }

            try
            {
                var strTextMessage = pushResult.XMLMessage ?? MessageDataManager.GetOutboundMessageXML(pushResult.MessageIndex);
                HandleMessageResult(strTextMessage, pushResult);
            }
            catch (Exception e)
            {
                this.Logger.LogErrorFormat("Unexpected error while handling message result for message index {0}. Exception: {1}", pushResult.MessageIndex, Logger.FormatExceptionLogString(e));
            }
        }

        /// <summary>
        /// Also called directly from HandleMessage's catch block. The index is read only for the
        /// debug log, and a failure to read it is caught like any other error, so no status message
        /// is sent in that case.
        /// </summary>
        public void HandleMessageResult(CXMLMessage xmlMessage, PushResult pushResult)
        {
            if (pushResult == null)
            {
                return;
            }

            if (xmlMessage == null)
            {
                this.Logger.LogInfo(this, "HandleMessageResult", "PushModul", $"Cannot handle message result for empty message.");
                return;
            }

            try
            {
                int nMessageIndex = xmlMessage.GetNodeIntValue("mm_message/mm_header/@index");
                this.Logger.LogDebug(this, "HandleMessageResult", "PushModul", "Handling message result for index '{0}'", nMessageIndex);

                SendStatusMessage(xmlMessage, pushResult);
            }
            catch (Exception e)
            {
                this.Logger.LogErrorFormat("Unexpected error while handling message result for message index {0}. Exception: {1}", pushResult.MessageIndex, Logger.FormatExceptionLogString(e));
            }
        }

        /// <summary>
        /// Event handler for intermediate status changes. It follows the same XML lookup and error
        /// handling as the result handler.
        /// </summary>
        public void HandleMessageStatus(IPushService sender, PushStatus status)
        {
            if (status == null)
            {
                return;
            }

            try
            {
                var strTextMessage = status.XMLMessage ?? MessageDataManager.GetOutboundMessageXML(status.MessageIndex);
                HandleMessageStatus(strTextMessage, status);
            }
            catch (Exception e)
            {
                this.Logger.LogErrorFormat("Unexpected error while handling message status for message index {0}. Exception: {1}", status.MessageIndex, Logger.FormatExceptionLogString(e));
            }
        }
        /// <summary>
        /// A null message is logged and skipped. Errors while reading the index or sending the
        /// status are logged and not rethrown.
        /// </summary>
        public void HandleMessageStatus(CXMLMessage xmlMessage, PushStatus status)
        {
            if (status == null)
            {
                return;
            }

            if (xmlMessage == null)
            {
                this.Logger.LogInfo(this, "HandleMessageResult", "PushModule", $"Cannot handle message status for empty message.");

                return;
            }

            try
            {
                int messageIndex = xmlMessage.GetNodeIntValue("mm_message/mm_header/@index");
                this.Logger.LogDebug(this, "HandleMessageResult", "PushModule", "Handling message status for index '{0}'", messageIndex);

                SendStatusMessage(xmlMessage, status);
            }
            catch (Exception e)
            {
                this.Logger.LogErrorFormat("Unexpected error while handling message status for message index {0}. Exception: {1}", status.MessageIndex, Logger.FormatExceptionLogString(e));
            }
        }

        /// <summary>
        /// Builds the status text and code from a push result. For example, Success false with
        /// Error "timeout" and ResponseCode "503" produces the text "Failed to deliver push
        /// message. Error: timeout | Code: 503", status "failed" and error number -1. Success
        /// produces "transmitted" and 0.
        /// </summary>
        public void SendStatusMessage(CXMLMessage xmlMessage, PushResult pushResult)
        {
            StringBuilder strMessage = new StringBuilder(string.Empty);
            string status = "failed";
            int errorNumber = 0;

            if (pushResult.Success)
            {
                strMessage.Append("Push message successfully delivered to server.");
                status = "transmitted";
                errorNumber = 0;
            }
            else
            {
                strMessage.Append("Failed to deliver push message.");
                status = "failed";
                errorNumber = -1;

                if (!String.IsNullOrEmpty(pushResult.Error))
                {
                    strMessage.Append(string.Format(" Error: {0}", pushResult.Error));
                }
            }

            // The response code and response message are appended for both successful and failed
            // results.
            if (!String.IsNullOrEmpty(pushResult.ResponseCode))
            {
                strMessage.Append(string.Format(" | Code: {0}", pushResult.ResponseCode));
            }

            if (!String.IsNullOrEmpty(pushResult.ResponseMessage))
            {
                strMessage.Append(string.Format(" | Response: {0}", pushResult.ResponseMessage)); ;
            }

            // The same text is logged as info or as an error depending on success, and then
            // forwarded unchanged.
            if (pushResult.Success)
            {
                base.Logger.LogInfo(strMessage.ToString());
            }
            else
            {
                base.Logger.LogError(strMessage.ToString());
            }

            PushMainModule.SendStatusMessage(xmlMessage, status, errorNumber, strMessage.ToString());
        }

        /// <summary>
        /// Passes the backend's MessageStatus and ErrorCode straight through. A blank Description
        /// is replaced by a generated text, for example "Push status changed to X." when the status
        /// is X.
        /// </summary>
        public void SendStatusMessage(CXMLMessage xmlMessage, PushStatus status)
        {
            Logger.LogInfoFormat("Push status for message with index {0} changed to {1}. {2}", status.MessageIndex, status.MessageStatus, status.Description);

            var message = string.IsNullOrWhiteSpace(status.Description) ?
                $"Push status changed to {status.MessageStatus}." :
                status.Description;
            PushMainModule.SendStatusMessage(xmlMessage, status.MessageStatus, status.ErrorCode, message);
        }

        /// <summary>
        /// Handles one outbound message. It checks it with the backend, converts it to PushData,
        /// requires a device token, and then pushes it. Any exception in these steps is turned into
        /// a failed PushResult carrying the exception message, reported through the CXMLMessage
        /// overload, and passed to the module's exception handling. Nothing is rethrown.
        /// </summary>
        protected override void HandleMessage(CXMLMessage xmlMessage)
        {
            try
            {
                if (!this.m_pushService.IsValidMessage(xmlMessage))
                {
                    throw new InvalidOperationException(string.Format("Xml message values are invalid for push type '{0}'.", this.m_pushService.GetType()));
                }

                // True only for iOS with Firebase. Android with Firebase passes false.
                var isFirebase = UseFirebase && PushDevice == (int)Models.Modules.PushDevice.iOS;

                // PushData.FromCXMLMessage receives the UserActionsEnabled setting together with
                // the isFirebase flag.
                var pushData = PushData.FromCXMLMessage(xmlMessage,
                    UserActionsEnabled,
                    isFirebase);

                if (pushData == null)
                {
                    throw new ModuleException("Unable to parse push data from xml message.");
                }

                // An empty or missing device token fails the message before any push is attempted.
                if (String.IsNullOrEmpty(pushData.DeviceToken))
                {
                    throw new ModuleException("Message does not contain a valid push address.");
                }

                // Tickets are logged as "Alert", and every other message as "Notification".
                this.Logger.LogInfo(this, "HandleMessage", string.Empty, string.Format("Push type: {0}", pushData.IsTicket ? "Alert" : "Notification"));

                // The outcome arrives later through OnPushResult or OnPushStatus, not as a return
                // value.
                this.m_pushService.Push(pushData);
            }
            catch (Exception ex)
            {
                // Creating Push Result
                var pushResult = new PushResult()
                {
                    Success = false,
                    Error = ex.Message
                };

                // Send Action
                this.HandleMessageResult(xmlMessage, pushResult);

                // Exception Handling
                PushMainModule.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, this);
            }
        }

        /// <summary>
        /// Publishes shared settings only when module settings exist and are initialized, the
        /// subservice is active, and the main module is not in its ServiceStarting phase. The base
        /// AfterConfigure runs in every case.
        /// </summary>
        protected override bool AfterConfigure(bool bServiceStart)
        {
            if (this.MainModule != null && this.MainModule.ModuleSettings != null && this.MainModule.ModuleSettings.Initialized)
            {
                PushNotificationsModuleMain pushMainModule = this.MainModule as PushNotificationsModuleMain;

                if (IsActive && !pushMainModule.ServiceStarting)
                {
                    // Entries are written to two collections: "PushNotificationsModule" for
                    // device-specific values and "EAClientAPI" for values used by the client API.
                    KeyValueCollectionManager keyValueManagerPushModule = new KeyValueCollectionManager("PushNotificationsModule");
                    KeyValueCollectionManager keyValueManagerClientAPI = new KeyValueCollectionManager("EAClientAPI");

                    List<KeyValueCollection> listKeyValueCollections = new List<KeyValueCollection>();
                    // The app logging level is written for every device type. The BB and CISCO
                    // groups are added only for their own device type.
                    listKeyValueCollections.Add(keyValueManagerClientAPI.CreateKeyValue("LoggingLevelApp", null, (this.MainModule as PushNotificationsModuleMain).AppLoggingLevel.ToString()));

                    if (PushDevice == (int)Models.Modules.PushDevice.BlackBerry)
                    {
                        listKeyValueCollections.Add(keyValueManagerPushModule.CreateKeyValue("ServerType", "BB", BlackBerryServerType.ToString()));
                        // These are the same literal values used for the BIS settings in Start,
                        // not the configured BlackBerryDevicePort, and they are written whatever
                        // the server type is.
                        listKeyValueCollections.Add(keyValueManagerPushModule.CreateKeyValue("DevicePort", "BB", 38267.ToString()));
                        listKeyValueCollections.Add(keyValueManagerPushModule.CreateKeyValue("BISRegistrationURL", "BB", "http://cp1131.pushapi.na.blackberry.com"));
                        listKeyValueCollections.Add(keyValueManagerPushModule.CreateKeyValue("ApplicationID", "BB", "YOUR_BIS_APPLICATION_ID"));
                    }
                    else if (PushDevice == (int)Models.Modules.PushDevice.CiscoIp)
                    {
                        listKeyValueCollections.Add(keyValueManagerPushModule.CreateKeyValue("RisPortUrl", "CISCO", CiscoRisPortUrl));
                        listKeyValueCollections.Add(keyValueManagerPushModule.CreateKeyValue("CucmAuthEnabled", "CISCO", CiscoCucmAuth.ToString()));
                        listKeyValueCollections.Add(keyValueManagerPushModule.CreateKeyValue("CucmAuthUsername", "CISCO", CiscoCucmAuthUsername));
                        // The password is RSA-encrypted before it is shared. If encryption fails,
                        // null is stored as the value.
                        listKeyValueCollections.Add(keyValueManagerPushModule.CreateKeyValue("CucmAuthPassword", "CISCO", EncryptSharedConfigProperty(CiscoCucmAuthPassword)));
                        listKeyValueCollections.Add(keyValueManagerPushModule.CreateKeyValue("SolveUserID", "CISCO", CiscoIPPushSolveUserID.ToString()));
                        listKeyValueCollections.Add(keyValueManagerPushModule.CreateKeyValue("PushAlertNotificationUpdates", "CISCO", CiscoIPPushAlertNotificationUpdates.ToString()));
                        listKeyValueCollections.Add(keyValueManagerClientAPI.CreateKeyValue("RestServiceUrl", "CISCO", ClientApiRestUrl));
                    }

                    // All collected entries are written in a single call.
                    KeyValueCollectionManager.UpdateValues(listKeyValueCollections);
                }
            }
            else
            {
                Logger.LogInfo("Unable to initialize settings: ModuleSettings not set.");
            }

            return base.AfterConfigure(bServiceStart);
        }

        /// <summary>
        /// Encrypts a value for shared storage using the "EnterpriseAlert" key store and returns
        /// Base64 RSA ciphertext. It returns null either when no provider can be obtained, which is
        /// logged, or when encryption throws, which is passed to the module's exception handling.
        /// </summary>
        private string EncryptSharedConfigProperty(string strValue)
        {
            var cryptHelper = new CryptHelper(true);
            RSACryptoServiceProvider rsaCryptoServiceProvider = cryptHelper.GetRSAKeysFromKeyStore("EnterpriseAlert");

            if (rsaCryptoServiceProvider == null)
            {
                Logger.LogError(this, "CiscoCucmAuthPassword", "", "Could not create RSA Provider from Keystore: {0} for encrypting Password.", "EnterpriseAlert");
                return null;
            }

            try
            {
                return cryptHelper.EncryptTextToBase64RSA(rsaCryptoServiceProvider, strValue);
            }
            catch (Exception ex)
            {
                PushMainModule.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, this);
            }

            return null;
        }
        #endregion
    }
}
