using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

using Evtaria.Configuration.Items;
using Evtaria.MessageQueuing.MSMQ;
using Evtaria.Xml;

namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
    /// <summary>
    /// Requests a component's configuration from the component, over its configuration message
    /// queue or over HTTP, and sends the changed configuration back. A configuration once received
    /// is kept for every page until it is requested again or the state is cleared.
    /// </summary>
    public class ConfigManager : IDisposable
    {
        #region Inner Types

        /// <summary>
        /// Numbered as ConfigException.EErrorType.
        /// </summary>
        public enum ErrorType
        {
            General,
            Timeout,
        }

        public class ConfigurationRequestEventArgs : EventArgs
        {
            public string ComponentName { get; set; }
        }

        public delegate void ConfigurationRequestedDelegate(ConfigManager sender, ConfigurationRequestEventArgs e);

        /// <summary>
        /// A component's configuration as received, with the items and lists read from it; the
        /// pages change these items, and an update writes them back into the configuration.
        /// </summary>
        private class Configuration
        {
            public CXMLMessage Xml;
            public Dictionary<string, ConfigItemGlobal> GlobalItems = new Dictionary<string, ConfigItemGlobal>();
            public Dictionary<string, ConfigItemList> ItemLists = new Dictionary<string, ConfigItemList>();
            public DateTime Received = DateTime.UtcNow;
        }

        #endregion Inner Types

        #region Members

        public static TimeSpan REQUEST_TIMEOUT = new TimeSpan(0, 0, 30);

        /// <summary>
        /// Raised when a component's configuration was received anew from the component.
        /// </summary>
        public static event ConfigurationRequestedDelegate ConfigurationRequested;

        private static readonly Dictionary<string, Configuration> s_dictConfigurations = new Dictionary<string, Configuration>();

        private CMSMQConnection m_connection = null;
        private string m_strHttpUrl = null;
        private NetworkCredential m_httpCredential = null;
        private CXMLMessage m_xmlResponse = null;
        private readonly AutoResetEvent m_responseReceived = new AutoResetEvent(false);
        private Configuration m_configuration = null;

        #endregion Members

        #region Properties

        public TimeSpan RequestTimeout { get; set; } = REQUEST_TIMEOUT;

        /// <summary>
        /// When set, every message sent to a component and every answer is written to a file in
        /// DumpComponentMessagesDirectory.
        /// </summary>
        public static bool DumpComponentMessages { get; set; }

        /// <summary>
        /// The component whose configuration RefreshConfiguration asks for.
        /// </summary>
        public string DefaultComponentName { get; set; }

        public static string DumpComponentMessagesDirectory { get; set; }

        public string LastError { get; private set; } = "";

        public ErrorType LastErrorType { get; private set; }

        public string ComponentName
        {
            get { return GetConfigValue("mm_message/mm_config/@group"); }
        }

        public string ComponentDisplayName
        {
            get { return GetConfigValue("mm_message/mm_config/@display"); }
        }

        public string ComponentDescription
        {
            get { return GetConfigValue("mm_message/mm_config/description"); }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Drops every configuration received so far.
        /// </summary>
        public static void ClearState()
        {
            lock (s_dictConfigurations)
                s_dictConfigurations.Clear();
        }

        /// <summary>
        /// Opens the component's configuration queue; the portal takes the side given.
        /// </summary>
        public bool Init(string strMessageQueue, bool bServerSide)
        {
            try
            {
                m_connection = new CMSMQConnection(strMessageQueue, CBaseMSMQConnection.EMessageQueueType.InOut,
                    bServerSide ? CBaseMSMQConnection.EMessageQueueHandlerLocation.ServerSide : CBaseMSMQConnection.EMessageQueueHandlerLocation.ClientSide);
                m_connection.XmlMessageHandler = new CBaseMSMQConnection.XmlMessageHandlerDelegate(OnXmlMessage);
                if (m_connection.Init())
                    return true;
                SetError(string.Format(StringTable.ERROR_MSMQ_CONNECT, strMessageQueue), ErrorType.General);
            }
            catch (Exception ex)
            {
                SetError(string.Format(StringTable.ERROR_MSMQ_CONNECT, strMessageQueue) + " " + ex.Message, ErrorType.General);
            }
            return false;
        }

        /// <summary>
        /// Talks to the component over HTTP: each message is posted to the url.
        /// </summary>
        public bool Init(string strHttpPostUrl, string strHttpUsername, string strHttpPassword)
        {
            if (string.IsNullOrEmpty(strHttpPostUrl))
            {
                SetError(string.Format(StringTable.ERROR_CONFIG_ADDRESS, strHttpPostUrl), ErrorType.General);
                return false;
            }
            m_strHttpUrl = strHttpPostUrl;
            if (!string.IsNullOrEmpty(strHttpUsername))
                m_httpCredential = new NetworkCredential(strHttpUsername, strHttpPassword);
            return true;
        }

        public void Exit()
        {
            if (m_connection != null)
                m_connection.Exit();
            m_connection = null;
        }

        public void Dispose()
        {
            Exit();
        }

        /// <summary>
        /// Sends the message without waiting for an answer.
        /// </summary>
        public bool SendMessage(CXMLMessage xmlMessage)
        {
            if (m_connection == null)
            {
                SetError(StringTable.ERROR_NO_MESSAGE_QUEUE, ErrorType.General);
                return false;
            }
            if (!m_connection.SendXmlMessage(xmlMessage))
            {
                SetError(string.Format(StringTable.ERROR_CONFIG_REQUEST, xmlMessage.GetNodeValue("mm_message/mm_header/@service_to"), ""), ErrorType.General);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends the message and waits up to RequestTimeout for the component's answer.
        /// </summary>
        public bool SendAndReceiveMessage(CXMLMessage xmlRequest, out CXMLMessage xmlResponse)
        {
            xmlResponse = null;
            try
            {
                if (m_strHttpUrl != null)
                    return PostAndReceiveMessage(xmlRequest, out xmlResponse);

                if (m_connection == null)
                {
                    SetError(StringTable.ERROR_NO_MESSAGE_QUEUE, ErrorType.General);
                    return false;
                }

                m_responseReceived.Reset();
                m_xmlResponse = null;
                if (!m_connection.SendXmlMessage(xmlRequest))
                {
                    SetError(string.Format(StringTable.ERROR_CONFIG_REQUEST, xmlRequest.GetNodeValue("mm_message/mm_header/@service_to"), ""), ErrorType.General);
                    return false;
                }
                if (!m_responseReceived.WaitOne(RequestTimeout))
                {
                    SetError(StringTable.ERROR_CONFIG_TIMEOUT, ErrorType.Timeout);
                    return false;
                }
                xmlResponse = m_xmlResponse;
                DumpMessage(xmlRequest, "request");
                DumpMessage(xmlResponse, "response");
                return true;
            }
            catch (Exception ex)
            {
                SetError(string.Format(StringTable.ERROR_CONFIG_REQUEST, xmlRequest.GetNodeValue("mm_message/mm_header/@service_to"), ex.Message), ErrorType.General);
                return false;
            }
        }

        /// <summary>
        /// As above, waiting up to the given time; it stays the RequestTimeout of later requests.
        /// </summary>
        public bool SendAndReceiveMessage(CXMLMessage xmlRequest, out CXMLMessage xmlResponse, TimeSpan timeout)
        {
            RequestTimeout = timeout;
            return SendAndReceiveMessage(xmlRequest, out xmlResponse);
        }

        private bool PostAndReceiveMessage(CXMLMessage xmlRequest, out CXMLMessage xmlResponse)
        {
            xmlResponse = null;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(m_strHttpUrl);
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            request.Timeout = (int)RequestTimeout.TotalMilliseconds;
            if (m_httpCredential != null)
                request.Credentials = m_httpCredential;
            byte[] abBody = Encoding.UTF8.GetBytes(xmlRequest.GetXml());
            using (Stream stream = request.GetRequestStream())
                stream.Write(abBody, 0, abBody.Length);

            string strResponse;
            try
            {
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    strResponse = reader.ReadToEnd();
            }
            catch (WebException ex)
            {
                SetError(string.Format(StringTable.ERROR_CONFIG_HTTP, ex.Message), ex.Status == WebExceptionStatus.Timeout ? ErrorType.Timeout : ErrorType.General);
                return false;
            }

            if (string.IsNullOrEmpty(strResponse))
            {
                SetError(StringTable.ERROR_CONFIG_HTTP_NO_RESPONSE, ErrorType.General);
                return false;
            }
            xmlResponse = new CXMLMessage();
            if (!xmlResponse.LoadFromString(strResponse))
            {
                xmlResponse = null;
                SetError(StringTable.ERROR_CONFIG_HTTP_XML_RESPONSE_LOAD, ErrorType.General);
                return false;
            }
            return true;
        }

        private static void DumpMessage(CXMLMessage xmlMessage, string strKind)
        {
            if (!DumpComponentMessages || string.IsNullOrEmpty(DumpComponentMessagesDirectory) || xmlMessage == null)
                return;
            try
            {
                string strFile = Path.Combine(DumpComponentMessagesDirectory, string.Format("{0:yyyyMMdd_HHmmss_fff}_{1}_{2}.xml", DateTime.UtcNow, strKind, Guid.NewGuid().ToString("N")));
                File.WriteAllText(strFile, xmlMessage.GetXml(), Encoding.UTF8);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        private void OnXmlMessage(CXMLMessage xmlMessage)
        {
            m_xmlResponse = xmlMessage;
            m_responseReceived.Set();
        }

        /// <summary>
        /// When the shared configuration of the component was received (UTC); null while none
        /// was received.
        /// </summary>
        public DateTime? GetConfigurationLastRefresh(string strComponentName)
        {
            lock (s_dictConfigurations)
            {
                Configuration configuration;
                return s_dictConfigurations.TryGetValue(strComponentName, out configuration) ? configuration.Received : (DateTime?)null;
            }
        }

        public Dictionary<string, ConfigItemGlobal> GetConfigGlobalItems(string strComponentName, bool bRequestConfig)
        {
            return LoadConfiguration(strComponentName, bRequestConfig) ? m_configuration.GlobalItems : null;
        }

        /// <summary>
        /// As above, waiting at most the given time for the component's answer.
        /// </summary>
        public Dictionary<string, ConfigItemGlobal> GetConfigGlobalItems(string strComponentName, bool bRequestConfig, TimeSpan requestTimeout)
        {
            TimeSpan previousTimeout = RequestTimeout;
            RequestTimeout = requestTimeout;
            try
            {
                return GetConfigGlobalItems(strComponentName, bRequestConfig);
            }
            finally
            {
                RequestTimeout = previousTimeout;
            }
        }

        public Dictionary<string, ConfigItemList> GetConfigItemLists(string strComponentName, bool bRequestConfig)
        {
            return LoadConfiguration(strComponentName, bRequestConfig) ? m_configuration.ItemLists : null;
        }

        public ConfigItemList GetConfigItemList(string strComponentName, string strListName, bool bRequestConfig)
        {
            Dictionary<string, ConfigItemList> dictLists = GetConfigItemLists(strComponentName, bRequestConfig);
            if (dictLists == null)
                return null;
            if (!dictLists.ContainsKey(strListName))
            {
                SetError(string.Format(StringTable.ERROR_CONFIG_KEY_FOUND, strListName, strComponentName), ErrorType.General);
                return null;
            }
            return dictLists[strListName];
        }

        public ConfigItemListMember GetConfigItemListMember(string strComponentName, string strListName, int nMemberId, bool bRequestConfig)
        {
            ConfigItemList list = GetConfigItemList(strComponentName, strListName, bRequestConfig);
            if (list == null)
                return null;
            if (!list.Members.ContainsKey(nMemberId))
            {
                SetError(string.Format(StringTable.ERROR_CONFIG_KEY_FOUND, nMemberId, strListName), ErrorType.General);
                return null;
            }
            return list.Members[nMemberId];
        }

        /// <summary>
        /// Sends the configuration, with the values the items and lists were given since they were
        /// read, to the component and waits for its result.
        /// </summary>
        /// <summary>
        /// Asks the default component for its configuration anew.
        /// </summary>
        public bool RefreshConfiguration()
        {
            return LoadConfiguration(DefaultComponentName, true);
        }

        public bool UpdateConfiguration(string strComponentName, bool bRequestConfig)
        {
            if (!LoadConfiguration(strComponentName, bRequestConfig))
                return false;

            foreach (ConfigItemGlobal item in m_configuration.GlobalItems.Values)
                item.UpdateXmlElement(item.XmlElementParam);
            foreach (ConfigItemList list in m_configuration.ItemLists.Values)
                list.UpdateXmlElement(list.XmlElementParam);

            CXMLMessage xmlRequest = new CXMLMessage();
            xmlRequest.SetXml(m_configuration.Xml.GetXml());
            xmlRequest.PutNode("mm_message/mm_header/@type", "config");
            xmlRequest.PutNode("mm_message/mm_config/@type", "config");

            CXMLMessage xmlResponse;
            if (!SendAndReceiveMessage(xmlRequest, out xmlResponse))
                return false;
            if (xmlResponse.GetNodeValue("mm_message/mm_config/@result") != "ok")
            {
                SetError(string.Format(StringTable.ERROR_CONFIG_UPDATE, xmlResponse.GetNodeValue("mm_message/mm_config/description")), ErrorType.General);
                return false;
            }
            return true;
        }

        private bool LoadConfiguration(string strComponentName, bool bRequestConfig)
        {
            if (!bRequestConfig)
            {
                if (m_configuration != null && ComponentName == strComponentName)
                    return true;
                lock (s_dictConfigurations)
                {
                    if (s_dictConfigurations.TryGetValue(strComponentName, out m_configuration))
                        return true;
                }
            }

            CXMLMessage xmlResponse;
            if (!SendAndReceiveMessage(CXMLMessage.CreateConfigRequest("", strComponentName), out xmlResponse))
                return false;
            if (xmlResponse.GetNodeValue("mm_message/mm_config/@result") == "error")
            {
                SetError(xmlResponse.GetNodeValue("mm_message/mm_config/description"), ErrorType.General);
                return false;
            }

            Configuration configuration = new Configuration() { Xml = xmlResponse };
            foreach (XmlNode node in xmlResponse.XmlDocument.SelectNodes("mm_message/mm_config/param"))
            {
                XmlElement element = node as XmlElement;
                if (element == null)
                    continue;
                bool bList = string.Equals(element.GetAttribute("type"), "LIST", StringComparison.OrdinalIgnoreCase);
                ConfigItemBase item = bList ? (ConfigItemBase)new ConfigItemList() : new ConfigItemGlobal();
                if (!item.Parse(element))
                {
                    SetError(StringTable.ERROR_CONFIG_PARSE, ErrorType.General);
                    return false;
                }
                if (bList)
                    configuration.ItemLists[item.Name] = (ConfigItemList)item;
                else
                    configuration.GlobalItems[item.Name] = (ConfigItemGlobal)item;
            }

            m_configuration = configuration;
            lock (s_dictConfigurations)
                s_dictConfigurations[strComponentName] = configuration;

            if (ConfigurationRequested != null)
                ConfigurationRequested(this, new ConfigurationRequestEventArgs() { ComponentName = strComponentName });
            return true;
        }

        private string GetConfigValue(string strXPath)
        {
            return m_configuration == null ? "" : m_configuration.Xml.GetNodeValue(strXPath);
        }

        private void SetError(string strError, ErrorType errorType)
        {
            LastError = strError;
            LastErrorType = errorType;
        }

        #endregion Methods
    }
}
