using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Evtaria.Common;
using Evtaria.Modules.MOMConnector;
using Evtaria.Modules.MOMConnector.Exceptions;
using Evtaria.Xml;
using Evtaria.Modules;
using Evtaria.Modules.MOMConnector.Alerts;
using Evtaria.Modules.MOMConnector.ConnectorFrameworkServices;
using Evtaria.Models.RemoteActions.Scom;




namespace Evtaria.Modules.MOMConnector.ConnectorFrameworkServices.OpsMgr2012
{
    /// <summary>
    /// OperationsManager 2012 connector service.
    /// </summary>
    /// <remarks>
    /// OperationsManager 2012 uses WCF services
    /// </remarks>
    public class ConnectorService2012 : ConnectorService
    {
        #region Version support

        /// <summary>
        /// SUPPORTED_MINOR_VERSION.
        /// </summary>
        private const string SUPPORTED_MINOR_VERSION = "0";

        /// <summary>
        /// SUPPORTED_MAJOR_VERSION.
        /// </summary>
        private const string SUPPORTED_MAJOR_VERSION = "7";

        #endregion Version support

        /// <summary>
        /// Subscription criteria.
        /// </summary>
        /// <remarks>
        /// This xml snippet defines the standard subscription
        /// criteria for subscription creation.
        /// </remarks>
        private const string SUBSCRIPTION_CRITERIA =
                "<Or>\r\n" +
                "                        <Expression>\r\n" +
                "                            <SimpleExpression>\r\n" +
                "                                <ValueExpression>\r\n" +
                "                                    <Property>Severity</Property>\r\n" +
                "                                </ValueExpression>\r\n" +
                "                                <Operator>Equal</Operator>\r\n" +
                "                                <ValueExpression>\r\n" +
                "                                    <Value>0</Value>\r\n" +
                "                                </ValueExpression>\r\n" +
                "                            </SimpleExpression>\r\n" +
                "                        </Expression>\r\n" +
                "                        <Expression>\r\n" +
                "                            <SimpleExpression>\r\n" +
                "                                <ValueExpression>\r\n" +
                "                                    <Property>Severity</Property>\r\n" +
                "                                </ValueExpression>\r\n" +
                "                                <Operator>Equal</Operator>\r\n" +
                "                                <ValueExpression>\r\n" +
                "                                    <Value>1</Value>\r\n" +
                "                                </ValueExpression>\r\n" +
                "                            </SimpleExpression>\r\n" +
                "                        </Expression>\r\n" +
                "                        <Expression>\r\n" +
                "                            <SimpleExpression>\r\n" +
                "                                <ValueExpression>\r\n" +
                "                                    <Property>Severity</Property>\r\n" +
                "                                </ValueExpression>\r\n" +
                "                                <Operator>Equal</Operator>\r\n" +
                "                                <ValueExpression>\r\n" +
                "                                    <Value>2</Value>\r\n" +
                "                                </ValueExpression>\r\n" +
                "                            </SimpleExpression>\r\n" +
                "                        </Expression>\r\n" +
                "                        <Expression>\r\n" +
                "                            <SimpleExpression>\r\n" +
                "                                <ValueExpression>\r\n" +
                "                                    <Property>Priority</Property>\r\n" +
                "                                </ValueExpression>\r\n" +
                "                                <Operator>Equal</Operator>\r\n" +
                "                                <ValueExpression>\r\n" +
                "                                    <Value>0</Value>\r\n" +
                "                                </ValueExpression>\r\n" +
                "                            </SimpleExpression>\r\n" +
                "                        </Expression>\r\n" +
                "                        <Expression>\r\n" +
                "                            <SimpleExpression>\r\n" +
                "                                <ValueExpression>\r\n" +
                "                                    <Property>Priority</Property>\r\n" +
                "                                </ValueExpression>\r\n" +
                "                                <Operator>Equal</Operator>\r\n" +
                "                                <ValueExpression>\r\n" +
                "                                    <Value>1</Value>\r\n" +
                "                                </ValueExpression>\r\n" +
                "                            </SimpleExpression>\r\n" +
                "                        </Expression>\r\n" +
                "                        <Expression>\r\n" +
                "                            <SimpleExpression>\r\n" +
                "                                <ValueExpression>\r\n" +
                "                                    <Property>Priority</Property>\r\n" +
                "                                </ValueExpression>\r\n" +
                "                                <Operator>Equal</Operator>\r\n" +
                "                                <ValueExpression>\r\n" +
                "                                    <Value>2</Value>\r\n" +
                "                                </ValueExpression>\r\n" +
                "                            </SimpleExpression>\r\n" +
                "                        </Expression>\r\n" +
                "                    </Or>";
        #region State options

        /// <summary>
        /// Use state options.
        /// </summary>
        private bool m_bChangeStatusOnAcknowledged = false;

        /// <summary>
        /// Gets or sets the flag for change status on acknowledged option.
        /// </summary>
        [ConfigurationParam]
        public bool ChangeStatusOnAcknowledged
        {
            get { return m_bChangeStatusOnAcknowledged; }
            set { m_bChangeStatusOnAcknowledged = value; }
        }


        /// <summary>
        /// Use state options.
        /// </summary>
        private bool m_bChangeStatusOnResolved = false;

        /// <summary>
        /// Gets or sets the flag for change status on resolved option.
        /// </summary>
        [ConfigurationParam]
        public bool ChangeStatusOnResolved
        {
            get { return m_bChangeStatusOnResolved; }
            set { m_bChangeStatusOnResolved = value; }
        }

        #endregion State options


        #region State handling
        /// <summary>
        /// The state for alerts on acknowledgement for later reference.
        /// </summary>
        private string m_strStatusForAlertAcknowledged = string.Empty;

        /// <remarks>
        /// This member stores the last known string value only.
        /// </remarks>
        [ConfigurationParam]
        public string StatusForAlertAcknowledged
        {
            get { return m_strStatusForAlertAcknowledged; }
            set
            {
                // The connect-first placeholder is never stored, so the last real state name
                // survives until a connection yields real values. The name is later matched
                // against the server's state names to find the state id.
                if (value != StringTable.PARAM_ITEM_CONNECTFIRST)
                    m_strStatusForAlertAcknowledged = value;
            }
        }

        /// <summary>
        /// Guid of the alert state to be set for alert update.
        /// </summary>
        private string m_strStatusForAlertAcknowledgedGuid = string.Empty;

        /// <summary>
        /// Guid of the alert state to be set for alert update.
        /// </summary>
        [ConfigurationParam]
        public string StatusForAlertAcknowledgedGuid
        {
            get { return m_strStatusForAlertAcknowledgedGuid; }
            set { m_strStatusForAlertAcknowledgedGuid = value; }
        }

        /// <summary>
        /// The state for alerts on resolved status for later reference.
        /// </summary>
        private string m_strStatusForAlertResolved = string.Empty;

        /// <remarks>
        /// This member stores the last known string value only.
        /// </remarks>
        [ConfigurationParam]
        public string StatusForAlertResolved
        {
            get { return m_strStatusForAlertResolved; }
            set
            {
                // Same rule as for the acknowledged state: the placeholder value is ignored and
                // the last real name is kept.
                if (value != StringTable.PARAM_ITEM_CONNECTFIRST)
                    m_strStatusForAlertResolved = value;
            }
        }

        /// <summary>
        /// Guid of the alert state to be set on resolve.
        /// </summary>
        private string m_strStatusForAlertResolvedGuid = string.Empty;

        /// <summary>
        /// Guid of the alert state to be set on resolve.
        /// </summary>
        [ConfigurationParam]
        public string StatusForAlertResolvedGuid
        {
            get { return m_strStatusForAlertResolvedGuid; }
            set { m_strStatusForAlertResolvedGuid = value; }
        }

        #endregion State handling


        #region Service operation settings

        #region Non-service impacting settings

        /// <summary>
        /// Server name.
        /// </summary>
        private string m_strServerName = "";
        /// <summary>
        /// Gets or sets the server name of the connector.
        /// </summary>
        [ConfigurationParam]
        public string ServerName
        {
            get { return m_strServerName; }
            set { m_strServerName = value; }
        }

        /// <summary>
        /// String of the language codes used to delivery annotations.
        /// </summary>
        /// <remarks>
        /// LCID/ReaderFriendly Name
        /// 1031 German - Germany
        /// 1036 French - France
        /// 1040 Italian - Italy
        /// 3082 Spanish - Spain
        /// 1033 English - United States
        /// 2057 English - United Kingdom
        /// </remarks>
        private string m_strLanguageCode = "";
        /// <summary>
        /// Gets or sets the language codes of the connector.
        /// </summary>
        /// <remarks>
        /// LCID/ReaderFriendly Name
        /// 1031 German - Germany
        /// 1036 French - France
        /// 1040 Italian - Italy
        /// 3082 Spanish - Spain
        /// 1033 English - United States
        /// 2057 English - United Kingdom
        /// </remarks>
        [ConfigurationParam]
        public string LanguageCode
        {
            get { return m_strLanguageCode; }
            set { m_strLanguageCode = value; }
        }

        /// <summary>
        /// How many alerts to return at once.
        /// </summary>
        private int m_nMaxAlertsAtOnce = 50;
        /// <summary>
        /// Gets or sets the maximum number of alerts to handle at once.
        /// </summary>
        [ConfigurationParam]
        public int MaxAlertsAtOnce
        {
            get { return m_nMaxAlertsAtOnce; }
            set { m_nMaxAlertsAtOnce = value; }
        }

        /// <summary>
        /// Maximum length of the annotations.
        /// </summary>
        private int m_nMaxAnnotationLength = 2000;
        /// <summary>
        /// Gets or sets the maximum length for annotations.
        /// </summary>
        [ConfigurationParam]
        public int MaxAnnotationLength
        {
            get { return m_nMaxAnnotationLength; }
            set { m_nMaxAnnotationLength = value; }
        }

        /// <summary>
        /// display name of the connector alert subscription
        /// </summary>
        private string m_strAlertSubscriptionDisplayName = "Auto created by MMEA";
        /// <summary>
        /// Gets or sets the name of the subscription.
        /// </summary>
        [ConfigurationParam]
        public string AlertSubscriptionDisplayName
        {
            get { return m_strAlertSubscriptionDisplayName; }
            set
            {
                // Null or empty input is ignored, so the default subscription name remains in
                // effect.
                if (!string.IsNullOrEmpty(value))
                {
                    m_strAlertSubscriptionDisplayName = value;
                }
            }
        }

        /// <summary>
        /// description of the connector alert subscription
        /// </summary>
        private string m_strAlertSubscriptionDescription =
                "This subscription forwards all alerts without any restriction to MMEA.";
        /// <summary>
        /// Gets or sets the description of the subscription.
        /// </summary>
        [ConfigurationParam]
        public string AlertSubscriptionDescription
        {
            get { return m_strAlertSubscriptionDescription; }
            set
            {
                // Null or empty input is ignored, so the default subscription description remains
                // in effect.
                if (!string.IsNullOrEmpty(value))
                {
                    m_strAlertSubscriptionDescription = value;
                }
            }
        }

        #endregion Non-service impacting settings

        #endregion Service operation settings

        /// <summary>
        /// connector service proxy
        /// </summary>
        private IConnectorService2012Proxy m_connectorServiceProxy;

        /// <summary>
        /// Handler passed to the proxy to report a received connector ID.
        /// </summary>
        private ConnectorService.EventConnectorIDReceivedHandler OnConnectorIDReceivedInternal;

        /// <summary>
        /// connector service proxy
        /// </summary>
        [ConfigurationObject]
        private IConnectorService2012Proxy ConnectorServiceProxy
        {
            get
            {
                return m_connectorServiceProxy;
            }
        }
        /// <summary>
        /// Change proxy ID in ConnectorService if ID is changed .
        /// </summary>
        /// <param name="newGuid"></param>
        public void ConnectorIDChanged(Guid newGuid)
        {
            // Before Setup has created the proxy, an id change is not forwarded to it.
            if (ConnectorServiceProxy != null)
                ConnectorServiceProxy.Settings.ConnectorId = newGuid;
        }

        /// <summary>
        /// Change ID in ConnectorService if ID is received from Proxy.
        /// </summary>
        /// <param name="newGuid"></param>
        public void ConnectorIDReceivedInternal(Guid newGuid)
        {
            // The received id is stored in the base class first, so listeners notified below
            // already see the new value.
            base.ConnectorID = newGuid;

            // notify other modules that the ConnectorId has changed
            if (OnConnectorIDReceived != null)
                OnConnectorIDReceived(newGuid);
        }
        /// <summary>
        /// Assign Delegates to itself.
        /// </summary>
        public ConnectorService2012()
            : base()
        {
            // Both handlers are wired in the constructor. ConnectorIDReceivedInternal is handed to
            // the proxy by reference during Initialize, so it has to exist before that call.
            OnConnectorIDChanged += new ConnectorService.ConnectorIdChangedHandler(ConnectorIDChanged);
            OnConnectorIDReceivedInternal += new ConnectorService.EventConnectorIDReceivedHandler(ConnectorIDReceivedInternal);
        }
        /// <summary>
        /// The SetupModule method of the ConnectorService executes the complete algorithm
        /// for the setup of the connector service and the connector service proxy.
        /// </summary>
        ///<remarks>
        ///  We create the proxy settings via this generic method.
        /// </remarks>
        public override void Setup()
        {
            Guid statusForAcknowlede;
            Guid statusForResolve;
            if (m_connectorServiceProxy == null)
            {

                if (!Guid.TryParse(StatusForAlertAcknowledgedGuid, out statusForAcknowlede))
                {
                    statusForAcknowlede = Guid.Empty;
                }

                if (!Guid.TryParse(StatusForAlertResolvedGuid, out statusForResolve))
                {
                    statusForResolve = Guid.Empty;
                }

                // The settings are built only on the first Setup, when no proxy exists yet; a
                // state id that does not parse as a Guid is passed as Guid.Empty.
                ConnectorService2012Settings settings = new ConnectorService2012Settings(ConnectorID)
                {
                    ServerName = ServerName,
                    SubscriptionName = AlertSubscriptionDisplayName,
                    SubscriptionDescription = AlertSubscriptionDescription,
                    LanguageCodes = LanguageCode,
                    MaxAlertsAtOnce = MaxAlertsAtOnce,
                    MaxAnnotationLength = MaxAnnotationLength,
                    StatusForAcknowleded = statusForAcknowlede,
                    StatusForResolved = statusForResolve
                };

                // really only set configuration here 
                m_connectorServiceProxy = new ConnectorService2012Proxy(settings)
                {
                    Logger = base.SubService.Logger
                };
            }

            // These assignments run on every Setup, so a proxy built by an earlier call picks up
            // the current configuration values without being recreated.
            ConnectorServiceProxy.Settings.ServerName = this.ServerName;
            ConnectorServiceProxy.Settings.LanguageCodes = this.LanguageCode;
            ConnectorServiceProxy.Settings.MaxAlertsAtOnce = this.MaxAlertsAtOnce;
            ConnectorServiceProxy.Settings.MaxAnnotationLength = this.MaxAnnotationLength;
            ConnectorServiceProxy.Settings.SubscriptionName = this.AlertSubscriptionDisplayName;
            ConnectorServiceProxy.Settings.SubscriptionDescription = this.AlertSubscriptionDescription;
            ConnectorServiceProxy.Settings.ChangeStatusOnAcknowleded = this.m_bChangeStatusOnAcknowledged;

            // TryParse sets its out value to Guid.Empty on failure, and the setting is assigned
            // only on success. An unparsable id therefore leaves the previously applied state id
            // on an existing proxy instead of clearing it.
            statusForAcknowlede = Guid.Empty;
            if (Guid.TryParse(this.m_strStatusForAlertAcknowledgedGuid, out statusForAcknowlede))
                ConnectorServiceProxy.Settings.StatusForAcknowleded = statusForAcknowlede;

            ConnectorServiceProxy.Settings.ChangeStatusOnResolved = this.m_bChangeStatusOnResolved;

            // Same rule as for the acknowledged state: an unparsable resolved id keeps the state
            // id the proxy already holds.
            if (Guid.TryParse(this.m_strStatusForAlertResolvedGuid, out statusForResolve))
                ConnectorServiceProxy.Settings.StatusForResolved = statusForResolve;

        }

        /// <summary>
        /// Removal is not supported by this connector service.
        /// </summary>
        public override void Remove()
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        /// <summary>
        /// This method is used to get a connector-service specific instance of the AlertOpsMgr class
        /// </summary>
        /// <returns>A isntance of AlertOpsMgr2012.</returns>
        public override AlertOpsMgr GetNewAlertObject()
        {
            return new AlertOpsMgr2012();
        }

        /// <summary>
        /// This method is invoked every time the language of the thread, 
        /// to which this connector service object belongs to, changes.
        /// </summary>
        public override void CultureChanged(System.Globalization.CultureInfo newCulture)
        {
            base.CultureChanged(newCulture);

            // The proxy is re-initialized after a culture change, as the annotation language
            // follows the thread culture.
            Initialize();
        }

        /// <summary>
        /// The InitializeModule method of the ConnectorService initializes the connector
        /// and starts the data tracking of the operations manager domain.
        /// </summary>
        /// <exception cref="ConnectorServiceUnavailableException">
        /// If SCOM or the EA web-service (OM) is not available.
        /// </exception>
        public override void Initialize()
        {
            // Initialize quietly does nothing until Setup has created the proxy and a sub-service
            // is attached.
            if ((base.SubService == null) ||
                (ConnectorServiceProxy == null))
                return;

            // The logger is set again here because the sub-service logger can differ from the one
            // seen when the proxy was built.
            ConnectorServiceProxy.Logger = base.SubService.Logger;

            // create management group
            ConnectorServiceProxy.Initialize(
                base.ConnectorName,
                base.AccessCredentialsType,
                base.AccessCredentialsDomain,
                base.AccessCredentialsUsername,
                base.AccessCredentialsPassword,
                ref OnConnectorIDReceivedInternal);

            //get caching duration and traversal depth for class queries from the main module and...
            MOMConnectorMainModule mainModule = (base.SubService.MainModule as MOMConnectorMainModule);
            // The main module is cast with "as" and used without a null check. The sub-service's
            // main module must be a MOMConnectorMainModule, or this line throws.
            ConnectorServiceProxy.InitializeClassQueryProperties(mainModule.ClassCachingDuration, mainModule.ClassDerivedClassDepth, mainModule.ClassTraversalDepth);
            ConnectorServiceProxy.InitializeGroupQueryProperties(mainModule.GroupCachingDuration, mainModule.GroupDerivedClassDepth, mainModule.GroupTraversalDepth);

            // May be an old state Guid is configured but we need the new one.
            CorrectAlertStates();



        }

        /// <summary>
        /// The ModuleUninitialize method of the ConnectorService undo the efforts
        /// of the considered sub-service by processing the steps inversely to the
        /// setup phase.
        /// </summary>
        /// <remarks>
        /// The method implementation closes the connection of the data
        /// tracking service by calling the connector service proxy's Uninitialize()-method.
        /// </remarks>
        public override void Uninitialize()
        {
            // Nothing is closed unless Initialize has completed and a proxy exists.
            if ((!base.IsInitialized) ||
                (ConnectorServiceProxy == null))
                return;

            ConnectorServiceProxy.Uninitialize();
        }

        /// <summary>
        /// Pulls alerts from the operations manager data tracking od EA in the operations manager domain.
        /// </summary>
        /// <returns>
        /// 	Alert amount of pulled and forwarded alerts.
        /// </returns>
        /// <exception cref="ConnectorServiceOperationException">
        /// If something unexpected happens while connector operation.
        /// </exception>
        public override int PullAlerts()
        {
            int nAmount = 0;

            try
            {
                // The forward handlers are passed by reference, so the proxy raises whatever
                // subscribers are attached at call time. Any failure is wrapped in
                // ConnectorServiceOperationException with the original as inner exception.
                nAmount = ConnectorServiceProxy.PullAlerts(
                        ref OnForwardNewAlerts, ref OnForwardUpdatedAlerts);
            }
            catch (Exception e)
            {
                throw new ConnectorServiceOperationException("Something unexpected happened while " +
                    "attempting to pull alerts from SCOM, please evaluate the inner exception.", e);
            }

            return nAmount;
        }

        public override void UpdateAlerts(AlertOpsMgr[] arrayAlerts)
        {
            try
            {
                // The success and failure handlers are passed by reference for each alert. Any
                // exception thrown by the proxy itself is wrapped in
                // ConnectorServiceOperationException.
                ConnectorServiceProxy.UpdateAlerts(arrayAlerts,
                    ref OnAlertUpdateSuccessful, ref OnAlertUpdateFailed);
            }
            catch (Exception e)
            {
                throw new ConnectorServiceOperationException("Something unexpected happened while " +
                    "attempting to pull alerts from SCOM, please evaluate the inner exception.", e);
            }
        }
        #region Remote actions

        #region RemoteActionIntegration: OpsMgr 2012

        /// <summary>
        /// Returns null, not an empty list, when no proxy exists yet. Only agent, console and
        /// recovery tasks are requested.
        /// </summary>
        public override System.Collections.Generic.IList<RemoteScomTask> GetTasks(Guid monitoringObjectId, string strUsername)
        {
            // see if 2012 proxy exists
            if (ConnectorServiceProxy == null)
                return null;

            // define filter given for tasks
            var taskTypes = new List<RemoteScomTaskType>
           {
             RemoteScomTaskType.Task,
             RemoteScomTaskType.ConsoleTask,
             RemoteScomTaskType.Recovery
           };

            try
            {
                return ConnectorServiceProxy.Tasks.GetTasks(monitoringObjectId, strUsername, taskTypes);
            }
            catch (ConnectorServiceException)
            {
                // Connector exceptions are rethrown unchanged so callers keep their specific type.
                // Any other exception is wrapped with the user and object id for context.
                throw;
            }
            catch (Exception exc)
            {
                throw new ConnectorQueryException(string.Format("Unknown error while querying tasks for user '{0}' and monitoring object with ID '{1}'.", strUsername, monitoringObjectId.ToString()), exc);
            }
        }

        public override Guid GetManagementGroupId()
        {
            if (ConnectorServiceProxy == null)
                return Guid.Empty;

            // Guid.Empty signals that no proxy, and therefore no management group, is available
            // yet.
            return ConnectorServiceProxy.ManagementGroupId;
        }

        public override void ExecuteTask(RemoteScomTask task)
        {
            // Without a proxy the task is silently not executed.
            if (ConnectorServiceProxy == null)
                return;

            try
            {
                ConnectorServiceProxy.Tasks.ExecuteTask(task);
            }
            catch (ConnectorServiceException)
            {
                // Connector exceptions pass through unchanged; any other exception is wrapped with
                // the task's display name.
                throw;
            }
            catch (Exception exc)
            {
                throw new ConnectorExecutionException(string.Format("Unknown error while executing task '{0}'", task.DisplayName), exc);
            }
        }

        #endregion RemoteActionIntegration: OpsMgr 2012

        #endregion Remote actions
        /// <summary>
        /// The ApplySpecialConfiguration() method is called while incoming special configuration
        /// </summary>
        /// <remarks>
        /// Can be implemented by derived connectors to apply special parameters which is not exist in normal connector configuration.
        /// </remarks>
        /// <param name="xmlMessage">XML-MMEA-message with special connector parameters.</param>
        public override void ApplySpecialConfiguration(CXMLMessage xmlMessage, bool bServiceStart)
        {
            if (this.SubService == null || ConnectorServiceProxy == null)
                return;

            // Alert states are loaded only when the proxy is connected. Otherwise the list stays
            // empty, no name is matched below, and the id values in the message are left as they
            // are.
            List<KeyValuePair<Guid, string>> lstAvailableStates = new List<KeyValuePair<Guid, string>>();

            if (ConnectorServiceProxy.IsInitialized)
            {
                foreach (KeyValuePair<Guid, string> state in ConnectorServiceProxy.GetAvailableAlertStates(false))
                {
                    if (!lstAvailableStates.Contains(state))
                        lstAvailableStates.Add(state);
                }
            }

            // Only the list_member whose id equals this sub-service's id is updated. The method
            // returns after the first match.
            foreach (XmlNode node in xmlMessage.XmlDocument.SelectSingleNode("mm_message/mm_config/param[@name=\"Services\"]/value").ChildNodes)
            {
                if (!node.Name.Equals("list_member", StringComparison.OrdinalIgnoreCase) || node.Attributes["id"] == null || node.Attributes["id"].Value == null)
                    continue;

                if (node.Attributes["id"].Value != this.SubService.ID.ToString())
                    continue;

                string strAcknowledged = string.Empty;
                string strResolved = string.Empty;

                // The configured state names are mapped to ids and the ids are written back into
                // the message. If the param or value node is missing, SelectSingleNode returns
                // null and this line throws.
                strAcknowledged = node.SelectSingleNode("param[@name=\"StatusForAlertAcknowledged\"]/value").InnerText;
                strResolved = node.SelectSingleNode("param[@name=\"StatusForAlertResolved\"]/value").InnerText;

                // Every state is compared, so if several states share a name, the last one in the
                // list wins.
                foreach (KeyValuePair<Guid, string> stateKvp in lstAvailableStates)
                {
                    if (stateKvp.Value.Equals(strAcknowledged))
                        node.SelectSingleNode("param[@name=\"StatusForAlertAcknowledgedGuid\"]/value").InnerText = stateKvp.Key.ToString();

                    if (stateKvp.Value.Equals(strResolved))
                        node.SelectSingleNode("param[@name=\"StatusForAlertResolvedGuid\"]/value").InnerText = stateKvp.Key.ToString();
                }

                return;
            }
        }

        /// <summary>
        /// The AddSpecialConnectorConfiguration() method is called while connector config request.
        /// </summary>
        /// <remarks>
        /// Can be implemented by derived module to set special connector config data to xml-arc-config.
        /// </remarks>
        /// <param name="xmlMessage">XML-MMEA-message for connector config data</param>
        public override void AddSpecialConfiguration(Evtaria.Xml.CXMLMessage xmlMessage)
        {
            if (this.SubService == null || ConnectorServiceProxy == null)
                return;

            // Pfade der Parameter
            string strAcknowledgeParameter = @"mm_message/mm_config/param[@name=""Services""]" +
                    @"/value/list_descriptor/param[@name=""StatusForAlertAcknowledged""]";
            string strResolveParameter = @"mm_message/mm_config/param[@name=""Services""]" +
                                     @"/value/list_descriptor/param[@name=""StatusForAlertResolved""]";
            string strDelimiter = ";";

            List<string> lstAvailableStates = new List<string>();

            // get paramter values stored in configuration
            try
            {
                // The "values" lists of both parameters are joined with the delimiter. For example,
                // "New;Closed" followed by "Closed;Resolved" gives "New;Closed;Closed;Resolved".
                // Any failure here is swallowed, leaving the list
                // empty.
                string strConfiguredAlertStates = string.Empty;
                strConfiguredAlertStates += xmlMessage.GetNodeValue(string.Format("{0}/@values", strAcknowledgeParameter));
                strConfiguredAlertStates += strDelimiter + xmlMessage.GetNodeValue(string.Format("{0}/@values", strResolveParameter));
                lstAvailableStates.AddRange(strConfiguredAlertStates.Split(new string[] { strDelimiter }, StringSplitOptions.RemoveEmptyEntries).Distinct().ToList());
            }
            catch
            {
            }

            // get all potential states
            KeyValuePair<Guid, string>[] marrarAlertResolutionStates = new KeyValuePair<Guid, string>[0];

            // see if proxy is initilized/connected
            try
            {
                // If the proxy is not connected and throws, the catch below falls back to the two
                // configured state names so that they remain selectable.
                marrarAlertResolutionStates = ConnectorServiceProxy.GetAvailableAlertStates(false);

                foreach (KeyValuePair<Guid, string> state in marrarAlertResolutionStates)
                {
                    if (!lstAvailableStates.Contains(state.Value))
                        lstAvailableStates.Add(state.Value);
                }
            }
            catch
            {
                // Empty names are not added as fallbacks.
                if (!lstAvailableStates.Contains(this.StatusForAlertAcknowledged) && !string.IsNullOrEmpty(this.StatusForAlertAcknowledged))
                    lstAvailableStates.Add(this.StatusForAlertAcknowledged);

                if (!lstAvailableStates.Contains(this.StatusForAlertResolved) && !string.IsNullOrEmpty(this.StatusForAlertResolved))
                    lstAvailableStates.Add(this.StatusForAlertResolved);
            }

            // Duplicates and empty entries are removed before the defaults are considered, so the
            // defaults are used only when no real name is left.
            lstAvailableStates = lstAvailableStates.Distinct().ToList();
            lstAvailableStates.RemoveAll(s => { return (string.IsNullOrEmpty(s)); });

            // set default
            if (lstAvailableStates.Count == 0)
            {
                // With no known state at all, "New" and "Closed" are offered so the choice list is
                // never empty.
                lstAvailableStates.Add("New");
                lstAvailableStates.Add("Closed");
            }

            // The list is sorted so the choice list has a stable order. The same list is written
            // to both parameters.
            lstAvailableStates.Sort();

            string strAddedStates = string.Join(strDelimiter, lstAvailableStates);


            // add values to config
            xmlMessage.AddAttribute(strAcknowledgeParameter, "values", strAddedStates);
            xmlMessage.AddAttribute(strResolveParameter, "values", strAddedStates);


            foreach (XmlNode node in xmlMessage.XmlDocument.SelectSingleNode("mm_message/mm_config/param[@name=\"Services\"]/value").ChildNodes)
            {
                if (!node.Name.Equals("list_member", StringComparison.OrdinalIgnoreCase) || node.Attributes["id"] == null || node.Attributes["id"].Value == null)
                    continue;

                if (node.Attributes["id"].Value != this.SubService.ID.ToString())
                    continue;

                // On the way out, state ids are mapped back to display names. An unparsable id
                // becomes Guid.Empty and matches only a state whose key is Guid.Empty.
                Guid StatusForAcknowledge;
                if (!Guid.TryParse(node.SelectSingleNode("param[@name=\"StatusForAlertAcknowledgedGuid\"]/value").InnerText, out StatusForAcknowledge))
                    StatusForAcknowledge = Guid.Empty;

                Guid StatusForResolve;
                if (!Guid.TryParse(node.SelectSingleNode("param[@name=\"StatusForAlertResolvedGuid\"]/value").InnerText, out StatusForResolve))
                    StatusForResolve = Guid.Empty;

                // The states array is empty when the proxy query failed, and the stored names are
                // then left as they are.
                foreach (KeyValuePair<Guid, string> stateKvp in marrarAlertResolutionStates)
                {
                    if (stateKvp.Key.Equals(StatusForAcknowledge))
                        node.SelectSingleNode("param[@name=\"StatusForAlertAcknowledged\"]/value").InnerText = stateKvp.Value;

                    if (stateKvp.Key.Equals(StatusForResolve))
                        node.SelectSingleNode("param[@name=\"StatusForAlertResolved\"]/value").InnerText = stateKvp.Value;
                }

                // Only the first list_member belonging to this sub-service is processed.
                return;
            }
        }

        /// <summary>
        /// Replaces the stored state ids with the ids the server reports for the configured state
        /// names. Names with no match keep their previous id.
        /// </summary>
        public void CorrectAlertStates()
        {
            if (this.SubService == null || ConnectorServiceProxy == null)
                return;

            List<KeyValuePair<Guid, string>> lstAvailableStates = new List<KeyValuePair<Guid, string>>();

            if (ConnectorServiceProxy.IsInitialized)
            {
                // The argument here is true, whereas the configuration paths pass false. Nothing
                // is loaded when the proxy is not connected.
                foreach (KeyValuePair<Guid, string> state in ConnectorServiceProxy.GetAvailableAlertStates(true))
                {
                    if (!lstAvailableStates.Contains(state))
                        lstAvailableStates.Add(state);
                }
            }

            foreach (KeyValuePair<Guid, string> state in lstAvailableStates)
            {
                // States with an empty name or an empty id are skipped, so an empty id never
                // overwrites a configured one.
                if (string.IsNullOrEmpty(state.Value))
                    continue;

                Guid emptyuid = Guid.Empty;
                if (!emptyuid.Equals(state.Key))
                {
                    if (state.Value.Equals(StatusForAlertAcknowledged))
                        StatusForAlertAcknowledgedGuid = state.Key.ToString();

                    if (state.Value.Equals(StatusForAlertResolved))
                        StatusForAlertResolvedGuid = state.Key.ToString();

                }

            }

        }

        #region Version support
        /// <summary>
        /// Gets the supported operations manager major version.
        /// </summary>
        /// <value>The supported ops mgr major version.</value>
        public override string SupportedOpsMgrMajorVersion
        {
            // This service supports major version 7, minor version 0; the values are compared as
            // strings.
            get { return SUPPORTED_MAJOR_VERSION; }
        }

        /// <summary>
        /// Gets the supported operations manager minor version.
        /// </summary>
        /// <value>The supported ops mgr minor version.</value>
        public override string SupportedOpsMgrMinorVersion
        {
            get { return SUPPORTED_MINOR_VERSION; }
        }
        #endregion Version support
    }

}
