using System;
using System.Collections.Generic;
using System.Globalization;

using Evtaria.Modules.EA;
using Evtaria.Xml;

namespace Evtaria.Modules.SCSMConnector
{
    /// <summary>
    /// One configured Service Manager connection. It runs the connector service of the configured
    /// Service Manager version: polls it for the incidents that workflows forwarded, sends them to
    /// the server as events, and hands the server's answers to it as connector tasks.
    /// </summary>
    public class SCSMConnectorSubService : ConnectorSubServiceV2
    {
        /// <summary>
        /// The Service Manager versions, each with its connector service in
        /// ConnectorServices.&lt;version&gt;.
        /// </summary>
        public enum ServiceManagerVersions
        {
            SCSM2010 = 1,
            SCSM2012,
            SCSM2012SP1
        }

        private ConnectorService m_ConnectorService;

        public SCSMConnectorSubService()
        {
            ServiceManagerVersion = ServiceManagerVersions.SCSM2012;
        }

        /// <summary>
        /// Setting the version puts a new connector service of that version in place; it comes
        /// before ConnectorService, so the configuration fills the new one.
        /// </summary>
        [ConfigurationParam]
        public ServiceManagerVersions ServiceManagerVersion
        {
            get { return m_Version; }
            set
            {
                if (m_ConnectorService != null && m_Version == value)
                    return;

                m_Version = value;
                switch (value)
                {
                    case ServiceManagerVersions.SCSM2012:
                        m_ConnectorService = new global::Evtaria.Modules.SCSMConnector.ConnectorServices.SCSM2012.ConnectorService2012();
                        break;
                    case ServiceManagerVersions.SCSM2012SP1:
                        m_ConnectorService = new global::Evtaria.Modules.SCSMConnector.ConnectorServices.SCSM2012SP1.ConnectorService2012SP1();
                        break;
                    default:
                        throw new NotSupportedException(string.Format("Service Manager version {0} is not supported.", value));
                }
                m_ConnectorService.SubService = this;
            }
        }

        private ServiceManagerVersions m_Version;

        [ConfigurationObject]
        public ConnectorService ConnectorService
        {
            get { return m_ConnectorService; }
        }

        /// <summary>
        /// Pairs of Id and display name of the incident templates, none before the connection is
        /// made.
        /// </summary>
        public KeyValuePair<Guid, string>[] GetIncidentTemplates()
        {
            return ConnectorService.GetAvailableIncidentTemplates();
        }

        public KeyValuePair<Guid, string>[] GetAvailableResolutionClassifications()
        {
            return ConnectorService.GetAvailableResolutionClassifications();
        }

        public KeyValuePair<Guid, string>[] GetAvailableIncidentStatus()
        {
            return ConnectorService.GetAvailableIncidentStatus();
        }

        /// <summary>
        /// Switches this subservice to the module's new culture.
        /// </summary>
        public new void CultureChanged(CultureInfo culture)
        {
            base.CultureChanged(culture);
        }

        protected override ConnectorServiceSettings ConnectorSource_GetSettings()
        {
            return new ConnectorServiceSettings()
            {
                ThirdPartyPolling = true,
                ThirdPartyPollingMode = ConnectorPollingMode.Normal,
            };
        }

        protected override ConnectorServiceTaskResult ConnectorSource_Initialize()
        {
            SetServiceStatus(ServiceHealths.Starting);
            ConnectorService.OnForwardNewItemsToEA = ForwardItemsToEA;
            ConnectorService.OnForwardUpdatedItemsToEA = ForwardItemsToEA;
            ConnectorService.OnConnectorTaskResult = OnConnectorTaskResult;

            Logger.LogDebug(this, "Init", string.Empty, "Connecting to Service Manager '{0}'...", ConnectorService.GetType().Name);
            ConnectorService.Initialize();
            SetServiceStatus(ServiceHealths.OK);
            return new ConnectorServiceTaskResult(true);
        }

        protected override ConnectorServiceTaskResult ConnectorSource_Uninitialize()
        {
            ConnectorService.OnForwardNewItemsToEA = null;
            ConnectorService.OnForwardUpdatedItemsToEA = null;
            ConnectorService.OnConnectorTaskResult = null;
            if (ConnectorService.IsInitialized)
                ConnectorService.Uninitialize();
            return new ConnectorServiceTaskResult(true);
        }

        protected override ConnectorServiceTaskResult ConnectorSource_CheckConnectionHealth()
        {
            return new ConnectorServiceTaskResult(ConnectorService.IsInitialized);
        }

        protected override ConnectorServicePollingResult ConnectorSource_PullThirdPartyItems()
        {
            int nItems = ConnectorService.PullThirdPartyItems();
            return new ConnectorServicePollingResult(nItems, true);
        }

        protected override void HandleMessage(CXMLMessage xmlMessage)
        {
            ConnectorSource_HandleMessages(new CXMLMessage[] { xmlMessage });
        }

        /// <summary>
        /// Each message becomes the connector item of its task; the items are performed together.
        /// Messages of no task the service performs are handled without effect.
        /// </summary>
        protected override ConnectorServiceHandleResult<CXMLMessage> ConnectorSource_HandleMessages(CXMLMessage[] arrayMessages)
        {
            List<IInteropItemFromEA> listItems = new List<IInteropItemFromEA>();
            foreach (CXMLMessage xmlMessage in arrayMessages)
            {
                ConnectorTasks task = GetConnectorTask(xmlMessage);
                IInteropItemFromEA item = ConnectorService.GetNewInteropObject(task);
                if (item == null)
                {
                    Logger.LogWarn(string.Format("The connector service performs no task {0}; message skipped.", task));
                    continue;
                }
                item.ParseFromXml(xmlMessage);
                listItems.Add(item);
            }

            ConnectorService.PerformConnectorTasks(listItems.ToArray());
            return new ConnectorServiceHandleResult<CXMLMessage>(true) { HandledItems = arrayMessages };
        }

        /// <summary>
        /// The task a message from the server asks for: an "Incident Creation" event creates an
        /// incident, an event with an AnalystComment parameter comments one, a ticket annotation
        /// annotates one, and any other message synchronizes an incident's lifecycle status.
        /// </summary>
        public static ConnectorTasks GetConnectorTask(CXMLMessage xmlMessage)
        {
            if (xmlMessage.GetNodeValue("mm_message/mm_event/@name") == "Incident Creation")
                return ConnectorTasks.IncidentCreate;

            if (xmlMessage.XmlDocument.SelectSingleNode("mm_message/mm_event/param[@name=\"AnalystComment\"]") != null)
                return ConnectorTasks.IncidentAddAnalystComment;

            if (xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"EANotificationType\"]/value") == "TicketAnnotation")
                return ConnectorTasks.AddAnnotation;

            return ConnectorTasks.SynchronizeLifecycleStatus;
        }

        /// <summary>
        /// Sends each item to the server as an event and returns the ones that were sent.
        /// </summary>
        private IInteropItemToEA[] ForwardItemsToEA(IInteropItemToEA[] arrayItems)
        {
            List<IInteropItemToEA> listSent = new List<IInteropItemToEA>();
            foreach (IInteropItemToEA item in arrayItems)
            {
                CXMLMessage xmlMessage = item.ConvertToXml();
                if (xmlMessage == null)
                    continue;

                xmlMessage.PutNode("mm_message/mm_header/@service_from_guid", ServiceID.ToString());
                if (MainModule.SendMessage(xmlMessage))
                {
                    Logger.LogInfo(string.Format("The incident {0} has been forwarded.", item.ExternalId));
                    listSent.Add(item);
                }
                else
                {
                    Logger.LogError(string.Format("The incident {0} could not be forwarded.", item.ExternalId));
                }
            }
            return listSent.ToArray();
        }

        private void OnConnectorTaskResult(IInteropItemFromEA item, ConnectorTaskResult result)
        {
            Logger.LogInfo(string.Format("Connector task {0}: {1} {2}", item.ConnectorTask, result.Result, result.Description));
        }
    }
}
