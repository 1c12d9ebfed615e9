/*
 * Wraps an IModuleCommunicator so a web service can exchange XML messages with the message master.
 * Before each mm_message is handed to the communicator, its header gets the sender address, the
 * calling thread's stored login data and sys_options flags, and the replies are read as status,
 * user or config messages. Credentials are stored per calling thread by Logon, read back by the
 * send helpers, and threads that have ended are pruned at most once a minute. InitModuleSettings
 * registers a default handler and then requests module settings. Settings replies, whether awaited
 * or pushed later, replace the settings, the license info, the attachment folder and the thread
 * culture under a lock on the instance.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using Evtaria.Common.Logging;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.XSP;
using Evtaria.Web.MessageQueuing;
using Evtaria.Xml;
using Evtaria.Web.WebRequestHandler;
using Evtaria.Common.Security;
using Evtaria.Common.Conversion;
using Evtaria.Common.ModuleSettings;
using System.Web;
using Evtaria.Web.Services.WebService.Communication;

namespace Evtaria.Web.Services.WebService
{
    /// <summary>
    /// Every forwarding property and send method goes through ModuleCommunicator, which the
    /// constructor creates, so the instance is usable as soon as it is constructed.
    /// </summary>
    public class MessageMasterProxy : IDisposable, IMessageMasterProxy
    {
        public const string COMPONENT_NAME = "MessageMasterProxy";
        /// <summary>
        /// Component part of every sender address built by GetServiceFrom; it starts as
        /// COMPONENT_NAME and can be replaced through ComponentName.
        /// </summary>
        protected string m_strComponentName = COMPONENT_NAME;
        /// <summary>
        /// Base address for GetOppositeService; while it is empty, that method returns an empty
        /// string for any sub-service.
        /// </summary>
        protected string m_strOppositeServiceAddress = "";
        /// <summary>
        /// Backing field for AttachmentFolder; the getter and setter both keep it ending in a
        /// backslash once it is non-empty.
        /// </summary>
        private string m_strAttachmentFolder = "";
        /// <summary>
        /// The Logger setter also hands the new logger to the communicator, so both write to the
        /// same trace.
        /// </summary>
        protected CTraceLogger m_Logger = CTraceLogger.CreateNewDefaultLogger();
        internal delegate void ModuleSettingsReceivedDelegate(ModuleSettings moduleSettings);
        /// <summary>
        /// Raised from DefaultXmlMessageHandler while lock(this) is held, with the current settings
        /// after a settings message is parsed.
        /// </summary>
        internal event ModuleSettingsReceivedDelegate ModuleSettingsReceived;
        /// <summary>
        /// Raised from DefaultXmlMessageHandler, also under lock(this), for pushed messages that
        /// are not settings messages.
        /// </summary>
        internal event XmlMessageHandlerDelegate PushMessageFromKernelReceived;
        protected string m_strDefaultBillCode = "";

        /// <summary>
        /// Keyed by thread so that concurrent requests on different threads each send their own
        /// credentials; the value is {username, password}. All access takes a lock on the
        /// dictionary itself.
        /// </summary>
        private Dictionary<System.Threading.Thread, string[]> m_dictUserLoginData = new Dictionary<System.Threading.Thread, string[]>();
        /// <summary>
        /// Time of the last prune; CleanLoginData does nothing until a minute after this.
        /// </summary>
        private DateTime m_dtUserLoginDataLastClear = DateTime.UtcNow;

        /// <summary>
        /// Replaced with a new object by the settings handlers rather than changed in place, so a
        /// reader gets either the old settings or the new ones.
        /// </summary>
        private ModuleSettings m_ModuleSettings = new ModuleSettings();
        private Evtaria.Common.Licensing.LicenseInfo m_LicenseInfo = new Evtaria.Common.Licensing.LicenseInfo();

        protected IModuleCommunicator ModuleCommunicator { get; set; }
        /// <summary>
        /// The queue name is also used as the key into the license's module table and as the queue
        /// part of sender addresses.
        /// </summary>
        protected internal string MessageQueue { get { return ModuleCommunicator.MessageQueue; } set { ModuleCommunicator.MessageQueue = value; } }
        internal bool ServerSide { get { return ModuleCommunicator.ServerSide; } set { ModuleCommunicator.ServerSide = value; } }

        public TimeSpan RequestTimeout { get { return ModuleCommunicator.RequestTimeout; } set { ModuleCommunicator.RequestTimeout = value; } }
        public string ComponentName { get { return m_strComponentName; } set { m_strComponentName = value; } }
        public string OppositeServiceAddress {
            get { return m_strOppositeServiceAddress; } 
            set { m_strOppositeServiceAddress = value; }
        }
        /// <summary>
        /// Settings received from the message master win over any value set by hand: the getter
        /// copies AttachmentDirectory into the field each time it is read. For example, a directory
        /// of D:\att is stored and returned as D:\att\.
        /// </summary>
        public string AttachmentFolder {
            get 
            {
                if (m_ModuleSettings.Initialized && !string.IsNullOrEmpty(m_ModuleSettings.AttachmentDirectory)) {
                    m_strAttachmentFolder = m_ModuleSettings.AttachmentDirectory;
                }

                // The backslash is added here as well because the value copied from the settings
                // is not normalized.
                if (!string.IsNullOrEmpty(m_strAttachmentFolder) && !m_strAttachmentFolder.EndsWith(@"\"))
                    m_strAttachmentFolder += @"\";
                return m_strAttachmentFolder;
            }
            set { 
                m_strAttachmentFolder = value;
                // An empty value stays empty, so callers such as CreateAttachmentsSubFolder can
                // test IsNullOrEmpty to find out whether a folder is configured.
                if (m_strAttachmentFolder != string.Empty && !m_strAttachmentFolder.EndsWith(@"\"))
                    m_strAttachmentFolder += @"\";
            } 
        }
        public CTraceLogger Logger
        {
            get { return m_Logger; }
            internal set {
                m_Logger = value;
                // Assumes ModuleCommunicator is already set; the constructor ensures this.
                ModuleCommunicator.Logger = m_Logger;
            }
        }

        public string DefaultBillCode
        {
            get { return m_strDefaultBillCode; }
            set { m_strDefaultBillCode = value; }
        }

        /// <summary>
        /// All forwarding properties depend on the communicator created here.
        /// </summary>
        public MessageMasterProxy()
        {
            ModuleCommunicator = new ModuleCommunicator();
        }

        public void Exit()
        {
            ModuleCommunicator.Exit();
        }
        /// <summary>
        /// Disposing only exits the communicator; the login dictionary and settings stay as they
        /// are.
        /// </summary>
        public void Dispose()
        {
            Exit();
        }
        /// <summary>
        /// Sends a request and waits for one reply. Any sys_options bits the caller already set are
        /// kept, and REQUEST_STATUS is added to them.
        /// </summary>
        public virtual void SendAndReceiveMessage(CXMLMessage xmlRequest, out CXMLMessage xmlResponse)
        {
            PrepareMessageForSending(xmlRequest);

            // A missing or unparsable attribute falls back to NONE, so the OR below then leaves
            // REQUEST_STATUS as the only flag.
            XMLMessageSysOptions nSysOptions = EnumHelper.ParseToEnum<XMLMessageSysOptions>(xmlRequest.GetNodeValue("mm_message/mm_header/@sys_options"), XMLMessageSysOptions.NONE);
            nSysOptions |= XMLMessageSysOptions.REQUEST_STATUS;
            // The merged flags are written back as an integer so the communicator sees a numeric
            // attribute.
            xmlRequest.PutNode("mm_message/mm_header/@sys_options", (int)nSysOptions);

            ModuleCommunicator.SendAndReceiveMessage(xmlRequest, out xmlResponse);
        }
        /// <summary>
        /// Multi-reply variant. The delegate is called for each received message and returns
        /// StopReceiving or ReceiveMore. The sys_options merge is the same as for a single reply.
        /// </summary>
        public virtual void SendAndReceiveMessages(CXMLMessage xmlRequest, HandleReceivedMessageDelegate delegateHandleReceivedMessage, out CXMLMessage[] aXMLMessagesReceived)
        {
            PrepareMessageForSending(xmlRequest);

            XMLMessageSysOptions nSysOptions = EnumHelper.ParseToEnum<XMLMessageSysOptions>(xmlRequest.GetNodeValue("mm_message/mm_header/@sys_options"), XMLMessageSysOptions.NONE);
            nSysOptions |= XMLMessageSysOptions.REQUEST_STATUS;
            xmlRequest.PutNode("mm_message/mm_header/@sys_options", (int)nSysOptions);

            ModuleCommunicator.SendAndReceiveMessages(xmlRequest, delegateHandleReceivedMessage, out aXMLMessagesReceived);
        }
        /// <summary>
        /// Sends without touching sys_options, so only flags the caller set are present.
        /// </summary>
        public virtual void SendMessage(CXMLMessage xmlRequest)
        {
            PrepareMessageForSending(xmlRequest);
            ModuleCommunicator.SendMessage(xmlRequest);
        }

        /// <summary>
        /// Only an empty service_from is filled in. A sender address that the caller or a helper
        /// such as CreateConfigRequest already set is kept.
        /// </summary>
        private void PrepareMessageForSending(CXMLMessage xmlRequest)
        {
            // set service_from when empty
            string strServiceFrom = xmlRequest.GetNodeValue("mm_message/mm_header/@service_from");
            if (string.IsNullOrEmpty(strServiceFrom))
            {
                xmlRequest.PutNode("mm_message/mm_header/@service_from", GetServiceFrom());
            }
        }
        

        public string GetServiceFrom()
        {
            return GetServiceFrom(true);
        }
        /// <summary>
        /// With bIncludeQueue the address also carries the communicator's queue name; without it,
        /// only the component name is used.
        /// </summary>
        public string GetServiceFrom(bool bIncludeQueue)
        {
            if (bIncludeQueue)
            {
                return CXMLMessage.CreateModuleAddress(ModuleCommunicator.MessageQueue, m_strComponentName);
            }
            else
            {
                return CXMLMessage.CreateModuleAddress(m_strComponentName);
            }
        }
        public string GetServiceFrom(IWebRequestHandler webRequestHandler)
        {
            return GetServiceFrom(webRequestHandler, true);
        }
        public string GetServiceFrom(IWebRequestHandler webRequestHandler, bool bIncludeQueue)
        {
            return GetServiceFrom(webRequestHandler.Name, bIncludeQueue);
        }
        public string GetServiceFrom(string strSubService)
        {
            return GetServiceFrom(strSubService, true);
        }
        /// <summary>
        /// Builds a service address with a sub-service, such as a web request handler's name, under
        /// this component.
        /// </summary>
        public string GetServiceFrom(string strSubService, bool bIncludeQueue)
        {
            if (bIncludeQueue)
            {
                return CXMLMessage.CreateServiceAddress(ModuleCommunicator.MessageQueue, m_strComponentName, strSubService);
            }
            else
            {
                return CXMLMessage.CreateServiceAddress(m_strComponentName, strSubService);
            }
        }
        public string GetOppositeService(IWebRequestHandler webRequestHandler)
        {
            return GetOppositeService(webRequestHandler.Name);
        }
        /// <summary>
        /// With OppositeServiceAddress set to Main and sub-service Orders, the result is
        /// Main/Orders. No separator is checked for, so a trailing slash on the base gives a double
        /// slash.
        /// </summary>
        public string GetOppositeService(string strSubService)
        {
            if (string.IsNullOrEmpty(m_strOppositeServiceAddress))
                return "";
            
            return m_strOppositeServiceAddress + @"/" + strSubService;
        }
        

        /// <summary>
        /// Only null and the empty string are rejected; a value of spaces passes. The thrown
        /// ArgumentException carries strParamName as its parameter name.
        /// </summary>
        public void CheckRequiredMethodArgument(string strParamName, string strParamValue)
        {
            if (strParamValue == null || strParamValue == string.Empty)
            {
                throw new System.ArgumentException(StringTable.ERROR_REQUIRED_METHOD_ARGUMENT_INVALID, strParamName);
            }
        }
        /// <summary>
        /// There are three cases: an explicit username is stored with the given password; with no
        /// username, the HTTP context user's identity is stored with an empty password; otherwise
        /// the current thread's entry is removed, so later sends carry no credentials.
        /// </summary>
        public void Logon(string strUsername, string strPassword)
        {
            if (!string.IsNullOrEmpty(strUsername))
                SaveLoginData(strUsername, strPassword);
            else if (System.Web.HttpContext.Current.User != null && System.Web.HttpContext.Current.User.Identity != null) {
                // Windows NT Integrated Security
                strUsername = GetEAUserNameFromIdentity(System.Web.HttpContext.Current.User.Identity);
                // Integrated logins pass no password, so an empty one is stored in its place.
                strPassword = "";

                SaveLoginData(strUsername, strPassword);
            }
            else
            {
                lock (m_dictUserLoginData)
                {
                    // Removing an entry that does not exist is harmless for a Dictionary, so this
                    // branch also works for a thread that never logged on.
                    m_dictUserLoginData.Remove(System.Threading.Thread.CurrentThread);
                }
            }
        }

        protected string GetEAUserNameFromIdentity(IIdentity identity)
        {
            if (identity == null) return null;

            string strIdentityName = identity.Name;
            int n = strIdentityName.IndexOf(@"\");
            if (n >= 0)
                strIdentityName = strIdentityName.Substring(n + 1);
            return strIdentityName;
        } 

        private void SaveLoginData(string strUsername, string strPassword)
        {
            lock (m_dictUserLoginData)
            {
                // Overwrites any earlier entry for the same thread, so the most recent Logon on
                // that thread wins.
                m_dictUserLoginData[System.Threading.Thread.CurrentThread] = new string[] { strUsername, strPassword };
            }
        }
        /// <summary>
        /// When the current thread has no entry, both outputs are null and the result is false. The
        /// send helpers in this class ignore the result and write whatever username they get.
        /// </summary>
        protected bool GetLoginData(out string strUsername, out string strPassword)
        {
            strUsername = null;
            strPassword = null;
            bool bResult = false;
            lock (m_dictUserLoginData)
            {
                if (m_dictUserLoginData.ContainsKey(System.Threading.Thread.CurrentThread))
                {
                    string[] aLoginData = m_dictUserLoginData[System.Threading.Thread.CurrentThread];
                    strUsername = aLoginData[0];
                    strPassword = aLoginData[1];
                    bResult = true;
                }
            }
            // Pruning runs after the lookup lock is released; CleanLoginData takes the same lock
            // again for itself.
            CleanLoginData();
            return bResult;
        }
        private void CleanLoginData()
        {
            // Throttle: if the last prune was at 10:00:00, a call at 10:00:30 returns at once and
            // a call at 10:01:01 prunes.
            if (m_dtUserLoginDataLastClear.AddMinutes(1.0) > DateTime.UtcNow)
                return;

            lock (m_dictUserLoginData)
            {
                // Keys are copied to an array first, because removing entries while enumerating
                // Keys would throw InvalidOperationException.
                System.Threading.Thread[] athreadsUserLoginData = new System.Threading.Thread[m_dictUserLoginData.Count];
                m_dictUserLoginData.Keys.CopyTo(athreadsUserLoginData, 0);
                foreach (System.Threading.Thread thrd in athreadsUserLoginData)
                {
                    // Only threads that have ended are removed, so a pooled thread that is still
                    // alive keeps its last credentials until it logs on again or calls Logon with
                    // no user.
                    if (!thrd.IsAlive)
                        m_dictUserLoginData.Remove(thrd);
                }
            }
            // The timestamp is written outside the lock, so two threads that pass the throttle
            // together may both prune; the second pass finds nothing left to remove.
            m_dtUserLoginDataLastClear = DateTime.UtcNow;
        }

        /// <summary>
        /// Fire-and-forget send. sys_options is replaced entirely rather than merged, and
        /// REQUEST_STATUS is left out, so no reply is awaited.
        /// </summary>
        protected void SendMessageAsynch(CXMLMessage xmlMessage, bool bAuthenticate)
        {
            // The username is always written. The password is written only when bAuthenticate is
            // set, together with the AUTHENTICATE flag.
            string strUsername;
            string strPassword;
            GetLoginData(out strUsername, out strPassword);
            xmlMessage.PutNode("mm_message/mm_header/@username", strUsername);
            XMLMessageSysOptions nSysOptions = XMLMessageSysOptions.PRESERVE_SERVICE_FROM;
            if (bAuthenticate)
            {
                nSysOptions |= XMLMessageSysOptions.AUTHENTICATE;
                xmlMessage.PutNode("mm_message/mm_header/@password", strPassword);
            }
            xmlMessage.PutNode("mm_message/mm_header/@sys_options", ((int)(nSysOptions)).ToString());

            // Only an empty service_to gives inbound; any non-empty target makes the message
            // outbound. The status-response helpers below use the same rule.
            if (string.IsNullOrEmpty(xmlMessage.GetNodeValue("mm_message/mm_header/@service_to")))
            {
                // Eingehende unaufgeforderte Meldungen an den Kernel
                xmlMessage.PutNode("mm_message/mm_header/@subtype", "inbound");
            }
            else
            {
                xmlMessage.PutNode("mm_message/mm_header/@subtype", "outbound");
            }

            // SendMessage adds service_from only if it is still empty, which matches the
            // PRESERVE_SERVICE_FROM flag set above.
            SendMessage(xmlMessage);
        }
        /// <summary>
        /// Default: authenticate and accept the message master's own status reply, without waiting
        /// for the destination module.
        /// </summary>
        protected MessageStatus SendMessageWithStatusResponse(CXMLMessage xmlMessage)
        {
            return SendMessageWithStatusResponse(xmlMessage, false, true);
        }
        /// <summary>
        /// Returns the reply's mm_status and header fields as a MessageStatus. It throws
        /// ApplicationException when no status reply arrives, or when the last message received is
        /// not a status.
        /// </summary>
        protected MessageStatus SendMessageWithStatusResponse(CXMLMessage xmlMessage, bool bWaitForResponseOfDestinationModule, bool bAuthenticate)
        {
            string strUsername;
            string strPassword;
            GetLoginData(out strUsername, out strPassword);
            xmlMessage.PutNode("mm_message/mm_header/@username", strUsername);
            // The flags replace any caller value. SendAndReceiveMessage and SendAndReceiveMessages
            // later OR in REQUEST_STATUS again, which changes nothing because it is already set.
            XMLMessageSysOptions nSysOptions = XMLMessageSysOptions.REQUEST_STATUS | XMLMessageSysOptions.PRESERVE_SERVICE_FROM;
            if (bAuthenticate)
            {
                nSysOptions |= XMLMessageSysOptions.AUTHENTICATE;
                xmlMessage.PutNode("mm_message/mm_header/@password", strPassword);
            }
            xmlMessage.PutNode("mm_message/mm_header/@sys_options", ((int)(nSysOptions)).ToString());
            
            if (string.IsNullOrEmpty(xmlMessage.GetNodeValue("mm_message/mm_header/@service_to")))
            {
                // Eingehende unaufgeforderte Meldungen an den Kernel
                xmlMessage.PutNode("mm_message/mm_header/@subtype", "inbound");
            }
            else
            {
                xmlMessage.PutNode("mm_message/mm_header/@subtype", "outbound");
            }
            CXMLMessage xmlMessageResponse = null;
            // Without waiting for the destination, the single reply from SendAndReceiveMessage is
            // the response.
            if (!bWaitForResponseOfDestinationModule)
            {
                SendAndReceiveMessage(xmlMessage, out xmlMessageResponse);
            }
            else
            {
                // Keeps receiving until a status arrives whose service_from names the module in
                // service_to. Any other message is passed to the MQ Manager check, which throws on
                // a non-transmitted status and so ends the wait early.
                CXMLMessage[] aXMLMessagesReceived;
                SendAndReceiveMessages(
                    xmlMessage,
                    (xmlReceived) =>
                    {
                        if (IsResponseFromModule(xmlReceived, xmlMessage.GetServiceModuleName("mm_message/mm_header/@service_to"), "status"))
                        {
                            return HandleReceivedMessageResult.StopReceiving;
                        }
                        else
                        {
                            CheckForValidStatusResponseOfMQManager(xmlReceived);
                            return HandleReceivedMessageResult.ReceiveMore;
                        }
                    },
                    out aXMLMessagesReceived
                    );
                // An empty result means no message was collected at all, which is treated the same
                // as an invalid reply.
                if (aXMLMessagesReceived == null || aXMLMessagesReceived.Length == 0)
                {
                    throw new System.ApplicationException(StringTable.ERROR_INVALID_MESSAGEMASTER_RESPONSE);
                }
                // The last message collected is taken as the response; the type check below still
                // rejects it if it is not a status.
                xmlMessageResponse = aXMLMessagesReceived[aXMLMessagesReceived.Length -1];
            }
            
            if (xmlMessageResponse == null)
            {
                throw new System.ApplicationException(StringTable.ERROR_INVALID_MESSAGEMASTER_RESPONSE);
            }
            // Both waiting modes need the final message to be of type status before its fields are
            // read.
            if (xmlMessageResponse.GetNodeValue("mm_message/mm_header/@type") != "status")
            {
                throw new System.ApplicationException(StringTable.ERROR_INVALID_MESSAGEMASTER_RESPONSE);
            }
            MessageStatus status = new MessageStatus();
            // The string fields are copied as found. The integer fields come from GetNodeIntValue,
            // and the timestamp is set only when it parses, otherwise the MessageStatus default
            // stays.
            status.LastStatus = xmlMessageResponse.GetNodeValue("mm_message/mm_status/@status");
            status.StatusDescription = xmlMessageResponse.GetNodeValue("mm_message/mm_status/description");
            status.StatusCode = xmlMessageResponse.GetNodeIntValue("mm_message/mm_status/@resultcode");
            status.MsgIndex = xmlMessageResponse.GetNodeIntValue("mm_message/mm_header/@index");
            status.SessionID = xmlMessageResponse.GetNodeIntValue("mm_message/mm_header/@sessionid");
            status.StrRef = xmlMessageResponse.GetNodeValue("mm_message/mm_header/@strref");
            status.ProtID = xmlMessageResponse.GetNodeValue("mm_message/mm_header/@protocolid");
            DateTime dtStatus;
            if (DateTime.TryParse(xmlMessageResponse.GetNodeValue("mm_message/mm_header/@timestamp"), out dtStatus))
            {
                status.Timestamp = dtStatus;
            }
            return status;
        }
        /// <summary>
        /// Used while waiting for a user reply. Status messages marked transmitted are skipped, and
        /// any other status throws with its description. For example, transmitted, then user stops
        /// on the user message.
        /// </summary>
        private HandleReceivedMessageResult HandleReceivedMessageWaitForUserMsg(CXMLMessage xmlMessage)
        {
            if (xmlMessage.GetNodeValue("mm_message/mm_header/@type") == "user")
            {
                return HandleReceivedMessageResult.StopReceiving;
            }
            else if (xmlMessage.GetNodeValue("mm_message/mm_header/@type") == "status" &&
                xmlMessage.GetNodeValue("mm_message/mm_status/@status") != "transmitted")
            {
                throw new Exception(xmlMessage.GetNodeValue("mm_message/mm_status/description"));
            }
            else
            {
                return HandleReceivedMessageResult.ReceiveMore;
            }
        }
        /// <summary>
        /// Same rule as the user-message wait, but stops on the first config message instead.
        /// </summary>
        private HandleReceivedMessageResult HandleReceivedMessageWaitForConfigMsg(CXMLMessage xmlMessage)
        {
            if (xmlMessage.GetNodeValue("mm_message/mm_header/@type") == "config")
            {
                return HandleReceivedMessageResult.StopReceiving;
            }
            else if (xmlMessage.GetNodeValue("mm_message/mm_header/@type") == "status" &&
                xmlMessage.GetNodeValue("mm_message/mm_status/@status") != "transmitted")
            {
                throw new Exception(xmlMessage.GetNodeValue("mm_message/mm_status/description"));
            }
            else
            {
                return HandleReceivedMessageResult.ReceiveMore;
            }
        }
        /// <summary>
        /// Returns true only for a transmitted status from the Internal MQ Manager. A
        /// non-transmitted one from it throws, and every other message returns false. The lambda
        /// above ignores the return value.
        /// </summary>
        private bool CheckForValidStatusResponseOfMQManager(CXMLMessage xmlMessage)
        {
            if (xmlMessage.GetNodeValue("mm_message/mm_header/@type") == "status"
                &&
                xmlMessage.GetServiceModuleName("mm_message/mm_header/@service_from") == "Internal MQ Manager"
                )
            {
                if (xmlMessage.GetNodeValue("mm_message/mm_status/@status") != "transmitted")
                {
                    throw new Exception(xmlMessage.GetNodeValue("mm_message/mm_status/description"));
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// An empty message type matches any type, so only the sending module is compared.
        /// </summary>
        private bool IsResponseFromModule(CXMLMessage xmlMessage, string strModule, string strMessageType)
        {
            // Both the module name and the type are compared exactly, so case matters.
            if (string.IsNullOrEmpty(strMessageType) || xmlMessage.GetNodeValue("mm_message/mm_header/@type") == strMessageType)
            {
                if (xmlMessage.GetServiceModuleName("mm_message/mm_header/@service_from") == strModule)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Authenticates, waits for a user message and reads the status from named mm_data items
        /// instead of mm_status.
        /// </summary>
        protected MessageStatus SendMessageWithStatusResponseInUserMessage(CXMLMessage xmlMessage)
        {
            string strUsername;
            string strPassword;
            GetLoginData(out strUsername, out strPassword);

            xmlMessage.PutNode("mm_message/mm_header/@username", strUsername);
            xmlMessage.PutNode("mm_message/mm_header/@password", strPassword);
            
            if (string.IsNullOrEmpty(xmlMessage.GetNodeValue("mm_message/mm_header/@service_to")))
            {
                // Eingehende unaufgeforderte Meldungen an den Kernel
                xmlMessage.PutNode("mm_message/mm_header/@subtype", "inbound");
            }
            else
            {
                xmlMessage.PutNode("mm_message/mm_header/@subtype", "outbound");
            }

            // sys_options is replaced, not merged. PRESERVE_SERVICE_FROM is not set on this path.
            XMLMessageSysOptions nSysOptions = XMLMessageSysOptions.REQUEST_STATUS | XMLMessageSysOptions.AUTHENTICATE;
            xmlMessage.PutNode("mm_message/mm_header/@sys_options", ((int)(nSysOptions)).ToString());

            CXMLMessage[] aXMLMessagesReceived;
            // HandleReceivedMessageWaitForUserMsg throws as soon as a non-transmitted status
            // arrives, so that error reaches the caller as a plain Exception before the checks
            // below run.
            SendAndReceiveMessages(xmlMessage, HandleReceivedMessageWaitForUserMsg, out aXMLMessagesReceived);
            if (aXMLMessagesReceived == null || aXMLMessagesReceived.Length == 0)
            {
                throw new System.ApplicationException(StringTable.ERROR_INVALID_MESSAGEMASTER_RESPONSE);
            }

            CXMLMessage xmlMessageResponse = aXMLMessagesReceived[aXMLMessagesReceived.Length - 1];
            if (xmlMessageResponse.GetNodeValue("mm_message/mm_header/@type") != "user")
            {
                throw new System.ApplicationException(StringTable.ERROR_INVALID_MESSAGEMASTER_RESPONSE);
            }
            MessageStatus status = new MessageStatus();
            // Each value is found by its item name. Code, index and timestamp are set only when
            // they parse. SessionID, StrRef and ProtID are never filled on this path.
            status.LastStatus = xmlMessageResponse.GetNodeValue(string.Format("mm_message/mm_data/item[@name=\"{0}\"]/value", "LASTSTATUS"));
            status.StatusDescription = xmlMessageResponse.GetNodeValue(string.Format("mm_message/mm_data/item[@name=\"{0}\"]/value", "ERRORTEXT"));
            int n;
            if (int.TryParse(xmlMessageResponse.GetNodeValue(string.Format("mm_message/mm_data/item[@name=\"{0}\"]/value", "ERRORCODE")), out n))
                status.StatusCode = n;
            DateTime dtStatus;
            if (DateTime.TryParse(xmlMessageResponse.GetNodeValue(string.Format("mm_message/mm_data/item[@name=\"{0}\"]/value", "LASTTIMESTAMP")), out dtStatus))
            {
                status.Timestamp = dtStatus;
            }
            if (int.TryParse(xmlMessageResponse.GetNodeValue(string.Format("mm_message/mm_data/item[@name=\"{0}\"]/value", "MSGINDEX")), out n))
            {
                status.MsgIndex = n;
            }
            return status;
        }

        /// <summary>
        /// Strips one leading Config: prefix, so Config:/Internal Log Manager/ becomes /Internal
        /// Log Manager/. The identifier is checked first, so null or empty throws
        /// ArgumentException.
        /// </summary>
        public CXMLMessage GetSystemInfo(string strIdentifier)
        {
            CheckRequiredMethodArgument("strIdentifier", strIdentifier);
            if (strIdentifier.StartsWith("Config:"))
            {
                strIdentifier = strIdentifier.Substring("Config:".Length);
            }
            // The request already carries service_from, so PrepareMessageForSending leaves it as
            // it is.
            CXMLMessage xmlMessage = CXMLMessage.CreateConfigRequest(GetServiceFrom(), strIdentifier);
            string strUsername;
            string strPassword;
            GetLoginData(out strUsername, out strPassword);

            xmlMessage.PutNode("mm_message/mm_header/@username", strUsername);
            xmlMessage.PutNode("mm_message/mm_header/@password", strPassword);

            // Replaces sys_options as the user-message path does; SendAndReceiveMessages then ORs
            // REQUEST_STATUS again with no effect.
            XMLMessageSysOptions nSysOptions = XMLMessageSysOptions.REQUEST_STATUS | XMLMessageSysOptions.AUTHENTICATE;
            xmlMessage.PutNode("mm_message/mm_header/@sys_options", ((int)(nSysOptions)).ToString());

            CXMLMessage[] aXMLMessagesReceived;
            // The wait throws on any non-transmitted status, so the checks below only have to
            // catch an empty or wrongly typed result.
            SendAndReceiveMessages(xmlMessage, HandleReceivedMessageWaitForConfigMsg, out aXMLMessagesReceived);
            if (aXMLMessagesReceived == null || aXMLMessagesReceived.Length == 0)
            {
                throw new System.ApplicationException(StringTable.ERROR_INVALID_MESSAGEMASTER_RESPONSE);
            }

            CXMLMessage xmlMessageResponse = aXMLMessagesReceived[aXMLMessagesReceived.Length - 1];
            if (xmlMessageResponse.GetNodeValue("mm_message/mm_header/@type") != "config")
            {
                throw new System.ApplicationException(StringTable.ERROR_INVALID_MESSAGEMASTER_RESPONSE);
            }
            // Returns the whole config message; callers read parameters from it themselves.
            return xmlMessageResponse;

        }

        /// <summary>
        /// The identifier and category are both derived from the error code. The event is written
        /// to the local log first and then sent without waiting for any reply.
        /// </summary>
        public void SendInfoMessage(
            object sender, 
            string strSource,
            string strInfoType, 
            string strDescription, 
            int nErrorCode)
        {
            string strIdentifier = Evtaria.Xml.InfoMessages.ErrorCodes.ErrorCodeToString(nErrorCode);
            Evtaria.Xml.InfoMessages.EventCategories nCategory = Evtaria.Xml.InfoMessages.EventCategory.EventCategoryFromErrorCode(nErrorCode);
            
            LogInfoMessage(sender, strSource, strInfoType, strIdentifier, strDescription, nErrorCode);

            CXMLMessage xmlMessage = CXMLMessage.CreateInfoMessage(GetServiceFrom(), strInfoType, strIdentifier, strDescription, nErrorCode, nCategory);
            SendMessage(xmlMessage);
        }
        /// <summary>
        /// The caller supplies the identifier; the category is still derived from the error code.
        /// </summary>
        public void SendInfoMessage(
            object sender, 
            string strSource,
            string strInfoType, 
            string strIdentifier, 
            string strDescription, 
            int nErrorCode)
        {
            Evtaria.Xml.InfoMessages.EventCategories nCategory = Evtaria.Xml.InfoMessages.EventCategory.EventCategoryFromErrorCode(nErrorCode);
            
            LogInfoMessage(sender, strSource, strInfoType, strIdentifier, strDescription, nErrorCode);

            CXMLMessage xmlMessage = CXMLMessage.CreateInfoMessage(GetServiceFrom(), strInfoType, strIdentifier, strDescription, nErrorCode, nCategory);
            SendMessage(xmlMessage);
        }
		/// <summary>
		/// Forwards to the overload below with bServiceStatusChanged set to false.
		/// </summary>
		internal void SendInfoMessage(
            MMWebHandler webHandler,
			string strInfoType,
			string strIdentifier,
			string strDescription, 
			int nErrorCode)
        {
            SendInfoMessage(webHandler, strInfoType, strDescription, nErrorCode, false);
        }
        /// <summary>
        /// The sender address includes the handler's name as a sub-service. A service_status block
        /// carries the handler's status name, its numeric value and a 1/0 flag for whether it just
        /// changed.
        /// </summary>
        internal void SendInfoMessage(
            MMWebHandler webHandler,
			string strInfoType,
			string strDescription, 
			int nErrorCode,
            bool bServiceStatusChanged)
		{
            string strIdentifier = Evtaria.Xml.InfoMessages.ErrorCodes.ErrorCodeToString(nErrorCode);
            Evtaria.Xml.InfoMessages.EventCategories nCategory = Evtaria.Xml.InfoMessages.EventCategory.EventCategoryFromErrorCode(nErrorCode);
            
			LogInfoMessage(webHandler, webHandler.Name, strInfoType, strIdentifier, strDescription, nErrorCode);

			CXMLMessage xmlMessage = CXMLMessage.CreateInfoMessage(GetServiceFrom(webHandler.Name), strInfoType, strIdentifier, strDescription, nErrorCode, nCategory);
            // The same status is written twice, once by name and once as an integer, so a reader
            // can use either.
            xmlMessage.PutNode("mm_message/mm_info/service_status/@status", webHandler.Status.ToString()); 
            xmlMessage.PutNode("mm_message/mm_info/service_status/@statuscode", (int)webHandler.Status);
            xmlMessage.PutNode("mm_message/mm_info/service_status/@changed", bServiceStatusChanged ? "1" : "0");
            
			SendMessage(xmlMessage);
		}

        /// <summary>
        /// Picks the logger and source for the local log. A null sender is logged as this proxy, a
        /// request-handler sender supplies its own logger and its name as a missing source, and a
        /// string sender becomes a missing source.
        /// </summary>
        private void LogInfoMessage(
            object sender, 
            string strSource,
			string strInfoType,
			string strIdentifier,
			string strDescription, 
			int nErrorCode)
        {
            CTraceLogger logger = m_Logger;
            if (sender == null)
                sender = this;
            else if (sender is IWebRequestHandler)
            {
                if (string.IsNullOrEmpty(strSource))
                    strSource = (sender as IWebRequestHandler).Name;
                logger = (sender as IWebRequestHandler).Logger;
            }
            else if (sender is string && string.IsNullOrEmpty(strSource))
            {
                strSource = sender as string;
            }

			// Only exact lowercase warning and error map to their levels; any other info type,
			// including differently cased ones, is logged as info.
			if (strInfoType == "warning") 
			{
				logger.LogWarn(sender, "SystemEvent", strSource, strDescription);
			}
			else if (strInfoType == "error") 
			{
				logger.LogError(sender, "SystemEvent", strSource, strDescription);
			}
			else
			{
                logger.LogInfo(sender, "SystemEvent", strSource, strDescription);
			}
        }

        /// <summary>
        /// Sends an authenticated inbound command and throws UnauthorizedAccessException with the
        /// reply's description unless the status is transmitted.
        /// </summary>
        public void VerifyUserCredentials(SystemRoles[] requiredRoles)
        {
            CXMLMessage xmlRequest = CXMLMessage.CreateCommandMessage(0, GetServiceFrom(), "", "");
            xmlRequest.PutNode("mm_message/mm_header/@subtype", "inbound");
            string strUsername;
            string strPassword;
            GetLoginData(out strUsername, out strPassword);

            xmlRequest.PutNode("mm_message/mm_header/@username", strUsername);
            xmlRequest.PutNode("mm_message/mm_header/@password", strPassword);

            XMLMessageSysOptions nSysOptions = XMLMessageSysOptions.REQUEST_STATUS | XMLMessageSysOptions.AUTHENTICATE;
            xmlRequest.PutNode("mm_message/mm_header/@sys_options", ((int)(nSysOptions)).ToString());

            // Seclevel = Check Menu RightId
            string strSeclevel = string.Empty;
            // Joins the roles' integer values with semicolons; roles with values 3 and 7 give 3;7.
            // An empty array leaves out the seclevel attribute entirely.
            foreach (SystemRoles register in requiredRoles)
            {
                if (strSeclevel.Length > 0)
                    strSeclevel += ";";
                strSeclevel += ((int)register).ToString();
            }
            if (strSeclevel != string.Empty)
            {
                xmlRequest.PutNode("mm_message/mm_header/@seclevel", strSeclevel);
            }

            CXMLMessage xmlResponse;
            // The merge in SendAndReceiveMessage keeps REQUEST_STATUS and AUTHENTICATE set above.
            SendAndReceiveMessage(xmlRequest, out xmlResponse);
            if (xmlResponse == null)
            {
                throw new System.ApplicationException(StringTable.ERROR_INVALID_MESSAGEMASTER_RESPONSE);
            }
            // A missing reply or a reply of the wrong type is an invalid response, which is kept
            // apart from a refusal by the message master.
            if (xmlResponse.GetNodeValue("mm_message/mm_header/@type") != "status")
            {
                throw new System.ApplicationException(StringTable.ERROR_INVALID_MESSAGEMASTER_RESPONSE);
            }

            if (xmlResponse.GetNodeValue("mm_message/mm_status/@status") != "transmitted")
            {
                throw new System.UnauthorizedAccessException(xmlResponse.GetNodeValue("mm_message/mm_status/description"));
            }
        }

        /// <summary>
        /// Returns true here; derived proxies can override it with their own check.
        /// </summary>
        protected internal virtual bool CheckLicense()
        {
            return true;
        }

        public ModuleSettings ModuleSettings { get { return m_ModuleSettings; } }
        public Evtaria.Common.Licensing.LicenseInfo LicenseInfo { get { return m_LicenseInfo; } }
        /// <summary>
        /// License entry for this module's queue. It is null until a license has been parsed from a
        /// message, or when that license has no entry for the queue.
        /// </summary>
        public Evtaria.Common.Licensing.ModuleLicense LicenseInfoModule
        {
            get
            {
                if (m_LicenseInfo.Initialized && m_LicenseInfo.ModuleLicenses.ContainsKey(MessageQueue))
                    return m_LicenseInfo.ModuleLicenses[MessageQueue];
                return null;
            }
        }

        /// <summary>
        /// Registers the default handler, then requests module settings, retrying once after a
        /// timeout. A second timeout is logged but not rethrown, and other exceptions propagate.
        /// The return value tells whether initialized settings are now present.
        /// </summary>
        internal bool InitModuleSettings(ModuleInformation modInfo)
        {
            Logger.LogInfo(this, "InitModuleSettings", "", "Initialize proxy version {0}", modInfo.AssemblyVersion.ToString(4));
            // Registered before the request so that settings or pushes arriving outside the
            // awaited exchange are still handled.
            ModuleCommunicator.RegisterDefaultMessageHandler(DefaultXmlMessageHandler);
            CXMLMessage xmlMessage = ModuleSettings.CreateModuleSettingsRequest(GetServiceFrom(), modInfo);
            CXMLMessage[] aXMLMessagesReceived;
            try
            {
                SendAndReceiveMessages(xmlMessage, HandleReceivedMessageWaitForModuleSettings, out aXMLMessagesReceived);
            }
            catch (System.TimeoutException)
            {
                Logger.LogWarn(this, "InitModuleSettings", "", "Module settings not received in time. Trying again...");
                try
                {
                    SendAndReceiveMessages(xmlMessage, HandleReceivedMessageWaitForModuleSettings, out aXMLMessagesReceived);
                }
                catch (System.TimeoutException)
                {
                    Logger.LogError(this, "InitModuleSettings", "", "Module settings not received in time");
                }
            }

            // Copies the received directory into AttachmentFolder so it carries its trailing
            // backslash.
            if (m_ModuleSettings.Initialized && !string.IsNullOrEmpty(m_ModuleSettings.AttachmentDirectory))
            {
                AttachmentFolder = m_ModuleSettings.AttachmentDirectory;
            }
            return m_ModuleSettings.Initialized;
        }
        /// <summary>
        /// Reply handler used during InitModuleSettings. A license is taken from any message that
        /// carries one. A non-settings message keeps the wait going, while both valid and invalid
        /// settings messages end it.
        /// </summary>
        private HandleReceivedMessageResult HandleReceivedMessageWaitForModuleSettings(CXMLMessage xmlMessage)
        {
            // Locks the instance, the same lock DefaultXmlMessageHandler takes, so the two never
            // replace settings or license at the same time.
            lock (this)
            {
                Evtaria.Common.Licensing.LicenseInfo li = new Evtaria.Common.Licensing.LicenseInfo();
                if (li.FromXMLMessage(xmlMessage, MessageQueue) == Evtaria.Common.Licensing.LicenseInfo.ParsingResult.Parsed)
                {
                    m_LicenseInfo = li;
                }
                
                ModuleSettings newModuleSettings = new ModuleSettings();
                ModuleSettings.ParsingResult nResult = newModuleSettings.FromXMLMessage(xmlMessage);
                if (nResult == ModuleSettings.ParsingResult.NoModuleSettingsMessage)
                {
                    // Message is not a settings message
                    return HandleReceivedMessageResult.ReceiveMore;
                }
                else if (nResult == ModuleSettings.ParsingResult.Parsed)
                {
                    // Valid Module Settings received
                    if (newModuleSettings.Initialized)
                    {
                        // Called before the field is replaced, so an override sees the new
                        // settings in its argument and the previous ones in m_ModuleSettings.
                        OnNewModuleSettings(newModuleSettings);
                        m_ModuleSettings = newModuleSettings;
                    }
                    return HandleReceivedMessageResult.StopReceiving;
                }
                else
                {
                    // Valid Module Settings message but settings are invalid
                    return HandleReceivedMessageResult.StopReceiving;
                }
            }
        }
        /// <summary>
        /// Handles messages that arrive outside an awaited exchange. The license and settings rules
        /// are the same as in the reply handler. ModuleSettingsReceived fires with the current
        /// settings even when the new ones were not initialized, and any other parse result is
        /// ignored.
        /// </summary>
        private void DefaultXmlMessageHandler(CXMLMessage xmlMessage)
        {
            lock (this)
            {
                Evtaria.Common.Licensing.LicenseInfo li = new Evtaria.Common.Licensing.LicenseInfo();
                if (li.FromXMLMessage(xmlMessage, MessageQueue) == Evtaria.Common.Licensing.LicenseInfo.ParsingResult.Parsed)
                {
                    m_LicenseInfo = li;
                }
                

                ModuleSettings newModuleSettings = new ModuleSettings();
                ModuleSettings.ParsingResult nResult = newModuleSettings.FromXMLMessage(xmlMessage);
                if (nResult == ModuleSettings.ParsingResult.Parsed)
                {
                    // Message is a valid settings message
                    if (newModuleSettings.Initialized)
                    {
                        OnNewModuleSettings(newModuleSettings);
                        m_ModuleSettings = newModuleSettings;
                    }
                    if (m_ModuleSettings.Initialized && !string.IsNullOrEmpty(m_ModuleSettings.AttachmentDirectory))
                    {
                        AttachmentFolder = m_ModuleSettings.AttachmentDirectory;
                    }
                    // Event handlers run while lock(this) is held, so they also block the other
                    // settings handler until they return.
                    if (ModuleSettingsReceived != null)
                        ModuleSettingsReceived(m_ModuleSettings);
                }
                else if (nResult == ModuleSettings.ParsingResult.NoModuleSettingsMessage)
                {
                    // Message is a message pushed from the core
                    if (PushMessageFromKernelReceived != null)
                        PushMessageFromKernelReceived(xmlMessage);
                }
            }
        }
        /// <summary>
        /// Applies the settings language to the thread that runs the handler and to StringTable. A
        /// name CultureInfo does not recognize makes its constructor throw, and the settings are
        /// then not stored.
        /// </summary>
        protected virtual void OnNewModuleSettings(ModuleSettings moduleSettings)
        {
            //no lock here because lock is already called by DefaultXmlMessageHandler()
            if (!string.IsNullOrEmpty(moduleSettings.Language))
            {
                System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo(moduleSettings.Language);
                System.Threading.Thread.CurrentThread.CurrentCulture = ci;
                System.Threading.Thread.CurrentThread.CurrentUICulture = ci;
                StringTable.Culture = ci;
            }
        }

        /// <summary>
        /// Prefers the directory from module settings, returned with a trailing backslash.
        /// Otherwise it asks the Internal Log Manager for its AttachmentDir parameter and returns
        /// that value unchanged and without storing it.
        /// </summary>
        public string GetAttachmentFolderPath()
        {
            if (m_ModuleSettings.Initialized && !string.IsNullOrEmpty(m_ModuleSettings.AttachmentDirectory))
            {
                AttachmentFolder = m_ModuleSettings.AttachmentDirectory;
                return AttachmentFolder;
            }

            CXMLMessage xmlMessage = CXMLMessage.CreateConfigRequest(GetServiceFrom(), "/Internal Log Manager/");
            CXMLMessage xmlMessageResponse;
            SendAndReceiveMessage(xmlMessage, out xmlMessageResponse);
            if (xmlMessageResponse == null)
            {
                throw new System.ApplicationException(StringTable.ERROR_INVALID_MESSAGEMASTER_RESPONSE);
            }
            if (xmlMessageResponse.GetNodeValue("mm_message/mm_header/@type") != "config")
            {
                throw new System.ApplicationException(StringTable.ERROR_INVALID_MESSAGEMASTER_RESPONSE);
            }
            return xmlMessageResponse.GetConfigParamString("AttachmentDir");
        }

        /// <summary>
        /// Creates a uniquely named folder under AttachmentFolder. The name is ComponentName, an
        /// underscore, a 14-digit UTC timestamp and the hash of a second UtcNow reading. It returns
        /// the absolute path with a trailing backslash and, through the out value, the name wrapped
        /// in backslashes.
        /// </summary>
        public string CreateAttachmentsSubFolder(out string strAttFolderRelPath)
        {
            if (string.IsNullOrEmpty(AttachmentFolder))
            {
                throw new Exception(StringTable.ERROR_PROPERTY_ATTACHMENTSFOLDER_INVALID);
            }
            string strAttFolderAbsPath = AttachmentFolder;
            // The two UtcNow calls can differ slightly; the hash only serves to tell apart folders
            // created within the same second.
            string strSubFolderName = ComponentName + "_" + DateTime.UtcNow.ToString("yyyyMMddHHmmss") + DateTime.UtcNow.GetHashCode().ToString();
            string strFullSubFolderPath = strAttFolderAbsPath + strSubFolderName;
            System.IO.Directory.CreateDirectory(strFullSubFolderPath);
            strAttFolderRelPath = "\\" + strSubFolderName + "\\";
            return strFullSubFolderPath + "\\";
        }

        /// <summary>
        /// Reads AttachmentFolder and MMResponseTimeout config parameters, and returns false if
        /// either is missing or the timeout is not an integer. Settings from the message master
        /// still override the folder parameter.
        /// </summary>
        protected internal virtual bool LoadSettingsFromXMLMessage(CXMLMessage xmlMessage, bool bLoadConfig)
        {
            bool bResult = true;
            string strTemp = xmlMessage.GetConfigParamString("AttachmentFolder");
            if (strTemp != null)
            {
                if (m_ModuleSettings.Initialized && !string.IsNullOrEmpty(m_ModuleSettings.AttachmentDirectory))
                {
                    AttachmentFolder = m_ModuleSettings.AttachmentDirectory;
                }
                else
                {
                    AttachmentFolder = strTemp;
                }
            }
            else
            {
                bResult = false;
            }

            strTemp = xmlMessage.GetConfigParamString("MMResponseTimeout");
            int nTemp = 0;
            if (strTemp != null && int.TryParse(strTemp, out nTemp))
            {
                // The timeout is at least 10 seconds: 5 becomes 10, while 30 stays 30.
                if (nTemp < 10)
                    nTemp = 10;
                try
                {
                    // Any exception from the communicator while setting the timeout only turns the
                    // result to false.
                    RequestTimeout = TimeSpan.FromSeconds(nTemp);
                }
                catch
                {
                    bResult = false;
                }
            }
            else
            {
                bResult = false;
            }
            return bResult;
        }
        
        /// <summary>
        /// Writes the folder with its trailing backslash and the timeout truncated to whole
        /// seconds, so 12.7 seconds is saved as 12. It always returns true.
        /// </summary>
        protected internal virtual bool SaveSettingsInXMLMessage(CXMLMessage xmlMessage)
        {
            xmlMessage.SetConfigParamString("AttachmentFolder", AttachmentFolder);
            xmlMessage.SetConfigParamInt("MMResponseTimeout", (int)RequestTimeout.TotalSeconds);
            return true;
        }
    }
}
