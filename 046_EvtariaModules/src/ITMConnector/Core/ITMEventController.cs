using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Evtaria.Modules.ITMConnector.Core.Definitions;
using Evtaria.Modules.ITMConnector.Core.Exceptions;
using Evtaria.Modules.ITMConnector.Data;
using Evtaria.Xml;

namespace Evtaria.Modules.ITMConnector.Core
{
    /// <summary>
    /// The event engine of one ITM connector service. Each poll hands the messages Evtaria sent to
    /// the service on to ITM, hands the situations raised since the last poll on as new alerts,
    /// and closes the alerts of situations that were closed, stopped or deleted since. The
    /// situations handed on, and the last ITM timestamp polled, are kept in the ITMEvents table.
    /// </summary>
    internal sealed class ITMEventController
    {
        /// <summary>
        /// The sub service whose configuration this controller works with.
        /// </summary>
        public ITMConnectorSubService m_subservice;

        private ITMConfig m_itmConfig;
        private ITivoliSoapRequest m_soapRequest;

        /// <summary>
        /// The managed systems whose situations are handed on; null for all ("*").
        /// </summary>
        private string[] m_validEventSources;

        public long BytesSent { get; set; }
        public long BytesReceived { get; set; }
        public long RequestCounter { get; set; }

        public ITMEventController(ITMConnectorSubService subservice)
        {
            m_subservice = subservice;
        }

        private string ServiceName { get { return m_subservice.Name; } }

        private string Hub { get { return m_subservice.RemoteHub ?? string.Empty; } }

        private ITMConnectorMainModule ITMConnector { get { return (ITMConnectorMainModule)m_subservice.MainModule; } }

        #region Start and stop

        /// <summary>
        /// Reads the parameter mapping, checks the event sources against ITM's managed systems and,
        /// on the service's first start, stores ITM's latest timestamp, so that situations raised
        /// before are not handed on.
        /// </summary>
        public void Initialize()
        {
            m_itmConfig = new ITMConfig(m_subservice);
            m_itmConfig.LoadConfig(Path.Combine(ITMConnector.BaseDirectory, ITMConstants.CONFIG_FILE));
            m_soapRequest = new ITMSoapRequest(this, m_subservice.TivoliServer, m_subservice.Username ?? string.Empty,
                m_subservice.Password ?? string.Empty, ITMConstants.CT_GET);

            string[] sources = (m_subservice.ValidEventSources ?? string.Empty).Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
            if (sources.Length == 0)
                throw new ITMServiceException(StringTable.LOG_ERROR_NO_EVENT_SOURCES, ITMConnectorSubService.ServiceStatuses.ErrorNoEventSources);

            m_validEventSources = sources.Contains("*") ? null : sources;
            if (m_validEventSources != null)
            {
                var nodes = new HashSet<string>(Query(ITMHelper.SQL.GetNodesQuery(m_itmConfig)).Select(r => Value(r, "ManagedSystemOriginnode")));
                string[] unknown = m_validEventSources.Where(s => !nodes.Contains(s)).ToArray();
                if (unknown.Length > 0)
                    throw new ITMServiceException(string.Format(StringTable.LOG_ERROR_INVALID_EVENT_SOURCES, string.Join(";", unknown)),
                        ITMConnectorSubService.ServiceStatuses.ErrorInvalidEventSources);
            }

            Store(() =>
            {
                if (!EventDataManager.HasDummyRow(ServiceName))
                {
                    long lMax = Query(ITMHelper.SQL.GetMaxTimestampQuery(m_itmConfig)).Select(r => ToTimestamp(Value(r, "SituationGbltmstmp"))).DefaultIfEmpty(0).Max();
                    EventDataManager.InsertDummyRow(ServiceName);
                    EventDataManager.UpdateDummyRow(ServiceName, lMax);
                }
            });
        }

        public void CleanUp()
        {
            m_subservice.Logger.LogDebug(this, "CleanUp", ServiceName, "{0} requests, {1} bytes sent, {2} bytes received.", RequestCounter, BytesSent, BytesReceived);
            m_soapRequest = null;
        }

        #endregion

        #region Polling

        /// <summary>
        /// One poll; returns the number of situations handed on or closed.
        /// </summary>
        public int ProcessEvents()
        {
            int nProcessed = 0;
            Store(() =>
            {
                HandleEAMessages();
                nProcessed = HandOnRaisedSituations();
                nProcessed += CloseEndedSituations();
                CheckEventNonExistence();
            });
            return nProcessed;
        }

        /// <summary>
        /// Runs a step that reads or writes the event store; a database failure is reported as
        /// such.
        /// </summary>
        private static void Store(Action step)
        {
            try
            {
                step();
            }
            catch (DbException e)
            {
                throw new ITMServiceException(StringTable.LOG_ERROR_DATABASE, ITMConnectorSubService.ServiceStatuses.DatabaseAccess, e);
            }
        }

        /// <summary>
        /// A message with a Command and a ManagedSystem runs that command on the managed system;
        /// an alert of a known situation accepted in Evtaria acknowledges the situation in ITM, a
        /// closed one acknowledges a sampled situation until its expiry and resets a pure one.
        /// A message leaves the list once ITM took it.
        /// </summary>
        private void HandleEAMessages()
        {
            CXMLMessage[] messages;
            lock (m_subservice.ListMessages) messages = m_subservice.ListMessages.ToArray();

            foreach (CXMLMessage xmlMessage in messages)
            {
                NameValueCollection parameters = xmlMessage.GetEventParameters();
                string strCommand = parameters[ITMConstants.RECOVERY_FIRST_PARAM];
                string strManagedSystem = parameters[ITMConstants.RECOVERY_SECOND_PARAM];
                string strID = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value");
                string strStatus = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"EATicketStatus\"]/value");

                if (!string.IsNullOrEmpty(strCommand) && !string.IsNullOrEmpty(strManagedSystem))
                {
                    // The agent's product code ends the managed system's name, e.g. Primary:SRV01:NT.
                    string strAgentCode = strManagedSystem.Substring(strManagedSystem.LastIndexOf(':') + 1).ToLower();
                    m_soapRequest.ExecuteRemoteCommand(strCommand, Hub, strManagedSystem, strAgentCode);
                }
                else if (!string.IsNullOrEmpty(strID))
                {
                    ITMEvent itmEvent = EventDataManager.GetEventByID(strID);
                    if (itmEvent != null && strStatus == "accepted" && itmEvent.LifeCycleState == (int)ITMConstants.LIFECYCLE.WAIT_ACK)
                    {
                        m_soapRequest.CTAcknowledge(Hub, itmEvent.SituationName, itmEvent.SituationOriginnode, xmlMessage.GetNodeValue("mm_message/mm_body") ?? string.Empty,
                            itmEvent.SituationDisplayItem ?? string.Empty, EventTypeName(itmEvent.EventType), m_subservice.EventExpirationTime1);
                        EventDataManager.UpdateRegisteredEventLifeCycleState(itmEvent.ID, (byte)ITMConstants.LIFECYCLE.WAIT_CLOSE);
                    }
                    else if (itmEvent != null && strStatus == "closed")
                    {
                        if (itmEvent.EventType == ITMConstants.ITM_EVENT_TYPE_PURE)
                            m_soapRequest.CTReset(Hub, itmEvent.SituationName, itmEvent.SituationOriginnode, itmEvent.SituationDisplayItem ?? string.Empty,
                                EventTypeName(itmEvent.EventType), xmlMessage.GetNodeValue("mm_message/mm_body") ?? string.Empty);
                        else
                            m_soapRequest.CTAcknowledge(Hub, itmEvent.SituationName, itmEvent.SituationOriginnode, xmlMessage.GetNodeValue("mm_message/mm_body") ?? string.Empty,
                                itmEvent.SituationDisplayItem ?? string.Empty, EventTypeName(itmEvent.EventType), m_subservice.EventExpirationTime2);
                        EventDataManager.RemoveRegisteredEvent(itmEvent.ID);
                    }
                }

                lock (m_subservice.ListMessages) m_subservice.ListMessages.Remove(xmlMessage);
            }
        }

        /// <summary>
        /// Hands on, oldest first, each situation of a valid event source raised since the last
        /// poll that is not handed on yet; the situation's definition and results join it.
        /// </summary>
        private int HandOnRaisedSituations()
        {
            long lLast = EventDataManager.GetMaxTimstamp(ServiceName);
            List<Dictionary<string, string>> raised = Query(ITMHelper.SQL.GetRaisedEventsQueryHeader(m_itmConfig, m_subservice.StatusCheck)
                + string.Format(ITMHelper.SQL.GetRaisedEventsQueryWhere(m_itmConfig), lLast)
                + ITMHelper.SQL.GetRaisedEventsQueryFooter(m_itmConfig))
                .OrderBy(r => ToTimestamp(Value(r, "SituationGbltmstmp"))).ToList();
            if (raised.Count == 0) return 0;

            var newSituations = raised.Where(r => (m_validEventSources == null || m_validEventSources.Contains(Value(r, "SituationOriginnode")))
                && !EventDataManager.IsEventRegistered(ServiceName, Value(r, "SituationName"), Value(r, "SituationOriginnode"), Value(r, "SituationAtomize"))).ToList();

            int nBatch = m_subservice.NumberEventsUsedForAgentAndDefinitionRequest;
            Dictionary<string, Dictionary<string, string>> definitions = QueryInBatches(ITMHelper.SQL.GetDefinitionHeaderQuery(m_itmConfig),
                newSituations.Select(r => string.Format(ITMHelper.SQL.GetDefinitionQueryWhereFormat(m_itmConfig), Quote(Value(r, "SituationName")))),
                ITMHelper.SQL.GetDefinitionQueryFooter(m_itmConfig), nBatch)
                .GroupBy(r => Value(r, "SituationName")).ToDictionary(g => g.Key, g => g.First());
            Dictionary<string, Dictionary<string, string>> results = QueryInBatches(ITMHelper.SQL.GetResultsHeaderQuery(m_itmConfig),
                newSituations.Select(r => string.Format(ITMHelper.SQL.GetResultsQueryWhereFormat(m_itmConfig),
                    Quote(Value(r, "SituationName")), Quote(Value(r, "SituationOriginnode")), Quote(Value(r, "SituationGbltmstmp")))),
                ITMHelper.SQL.GetResultsQueryFooter(m_itmConfig), nBatch)
                .GroupBy(r => ResultKey(r)).ToDictionary(g => g.Key, g => g.First());

            int nHandedOn = 0;
            foreach (Dictionary<string, string> row in raised)
            {
                string strName = Value(row, "SituationName"), strOriginnode = Value(row, "SituationOriginnode"), strItem = Value(row, "SituationAtomize");
                long lTimestamp = ToTimestamp(Value(row, "SituationGbltmstmp"));

                if (!newSituations.Contains(row))
                {
                    // raised again, or of an event source not handed on
                    EventDataManager.UpdateRegisteredEventSituationTimestamp(ServiceName, strName, strOriginnode, strItem, lTimestamp);
                }
                else if (!EventDataManager.IsEventRegistered(ServiceName, strName, strOriginnode, strItem))
                {
                    Dictionary<string, string> definition, result;
                    definitions.TryGetValue(strName, out definition);
                    results.TryGetValue(ResultKey(row), out result);
                    var values = new Dictionary<string, string>(row);
                    foreach (var pair in (definition ?? new Dictionary<string, string>()).Concat(result ?? new Dictionary<string, string>()))
                        if (!values.ContainsKey(pair.Key)) values.Add(pair.Key, pair.Value);

                    string strID = Guid.NewGuid().ToString();
                    SendToEA(CreateNewAlertMessage(strID, values, ITMConnector.GetServiceFrom(m_subservice, true)), strName);
                    EventDataManager.RegisterNewEvent(strID, ServiceName, strName, strOriginnode, Value(row, "SituationNode"), strItem, lTimestamp,
                        DateTime.UtcNow, (byte)EventType(values), (byte)ITMConstants.LIFECYCLE.WAIT_ACK);
                    m_subservice.Logger.LogInfo(string.Format(StringTable.LOG_INFO_EVENT_SENT, strName, strOriginnode, strItem));
                    nHandedOn++;
                }
                EventDataManager.UpdateDummyRow(ServiceName, Math.Max(lTimestamp, EventDataManager.GetMaxTimstamp(ServiceName)));
            }
            return nHandedOn;
        }

        /// <summary>
        /// Reads the status history of the situations handed on since their last known timestamp:
        /// a situation closed on its node, or stopped, deleted or in error on any node, closes its
        /// alert; one acknowledged in ITM waits for its closing, one whose acknowledgement expired
        /// or that was reopened waits for an acknowledgement again.
        /// </summary>
        private int CloseEndedSituations()
        {
            List<ITMEvent> registered = EventDataManager.GetRegisteredEvents(ServiceName);
            if (registered.Count == 0) return 0;

            List<ITMResolvedEvent> changes = QueryInBatches(ITMHelper.SQL.GetEventStatusCheckHeaderQuery(m_itmConfig),
                registered.Select(e => string.Format(ITMHelper.SQL.GetEventStatusCheckQueryFormat(m_itmConfig), Quote(e.SituationName), Quote(e.SituationOriginnode),
                    Quote(e.SituationDisplayItem), e.SituationTimestamp, Quote(e.SituationName), e.SituationTimestamp)),
                ITMHelper.SQL.GetEventStatusCheckQueryFooter(m_itmConfig), m_subservice.NumberEventsUsedForResolvedRequest)
                .Select(r => new ITMResolvedEvent
                {
                    SituationName = Value(r, "SituationName"),
                    SituationOriginnode = Value(r, "SituationOriginnode"),
                    SituationDisplayItem = Value(r, "SituationAtomize"),
                    SituationTimestamp = ToTimestamp(Value(r, "SituationGbltmstmp")),
                    SituationStatus = Value(r, "SituationStatus")
                }).OrderBy(c => c.SituationTimestamp).ToList();

            int nClosed = 0;
            foreach (ITMEvent itmEvent in registered)
            {
                foreach (ITMResolvedEvent change in changes.Where(c => c.SituationName == itmEvent.SituationName && c.SituationTimestamp > itmEvent.SituationTimestamp))
                {
                    bool bSameItem = change.SituationOriginnode == itmEvent.SituationOriginnode && (change.SituationDisplayItem ?? string.Empty) == (itmEvent.SituationDisplayItem ?? string.Empty);
                    StatusChange statusChange = ConvertStatus(m_itmConfig, change.SituationStatus, bSameItem);
                    if (statusChange == StatusChange.Close)
                    {
                        CloseAlert(itmEvent);
                        nClosed++;
                        break;
                    }
                    if (statusChange == StatusChange.Acknowledged)
                    {
                        EventDataManager.UpdateRegisteredEventLifeCycleState(itmEvent.ID, (byte)ITMConstants.LIFECYCLE.WAIT_CLOSE);
                        EventDataManager.UpdateAckTimestamp(itmEvent.ID, change.SituationTimestamp);
                    }
                    else if (statusChange == StatusChange.Reopened)
                    {
                        EventDataManager.UpdateRegisteredEventLifeCycleState(itmEvent.ID, (byte)ITMConstants.LIFECYCLE.WAIT_ACK);
                        EventDataManager.UpdateAckTimestamp(itmEvent.ID, change.SituationTimestamp);
                    }
                }
            }
            return nClosed;
        }

        /// <summary>
        /// Situations handed on longer ago than TimeToCheckForEventNonExistence seconds are looked
        /// for in ITM: one that ITM no longer knows closes its alert, the others are looked for
        /// again after that time.
        /// </summary>
        private void CheckEventNonExistence()
        {
            if (m_subservice.TimeToCheckForEventNonExistence <= 0) return;

            foreach (var situation in EventDataManager.GetRegisteredEventsByInsertTime(ServiceName, m_subservice.TimeToCheckForEventNonExistence, m_validEventSources)
                .GroupBy(e => e.SituationName))
            {
                bool bExists = Query(string.Format(ITMHelper.SQL.GetEventNonExistenceCheckQueryFormat(m_itmConfig), Quote(situation.Key))).Count > 0;
                foreach (ITMEvent itmEvent in situation)
                {
                    if (bExists)
                        EventDataManager.UpdateRegisteredEventInsertTimestamp(itmEvent.ID, ServiceName, DateTime.UtcNow);
                    else
                        CloseAlert(itmEvent);
                }
            }
        }

        private void CloseAlert(ITMEvent itmEvent)
        {
            SendToEA(CreateCloseAlertMessage(itmEvent.ID, ITMConnector.GetServiceFrom(m_subservice, true)), itmEvent.SituationName);
            EventDataManager.RemoveRegisteredEvent(itmEvent.ID);
            m_subservice.Logger.LogInfo(string.Format(StringTable.LOG_INFO_EVENT_CLOSED, itmEvent.SituationName, itmEvent.SituationOriginnode, itmEvent.SituationDisplayItem));
        }

        private void SendToEA(CXMLMessage xmlMessage, string strSituationName)
        {
            xmlMessage.PutNode("mm_message/mm_header/@service_from_guid", m_subservice.ServiceID.ToString());
            if (!ITMConnector.SendMessage(xmlMessage))
                throw new ITMServiceException(string.Format(StringTable.LOG_ERROR_SEND_EVENT, strSituationName), ITMConnectorSubService.ServiceStatuses.ErrorHandleMessage);
        }

        #endregion

        #region Rules

        /// <summary>
        /// What a status history row means for a situation handed on.
        /// </summary>
        internal enum StatusChange
        {
            None,
            Close,
            Acknowledged,
            Reopened
        }

        /// <summary>
        /// A row of the same node and display item that closes the situation closes its alert, as
        /// does stopping, deleting or an error of the situation on any node; acknowledging,
        /// expiring and reopening count for the same node and display item only.
        /// </summary>
        internal static StatusChange ConvertStatus(ITMConfig itmConfig, string strStatus, bool bSameItem)
        {
            if (strStatus == itmConfig.StoppedCriterion || strStatus == itmConfig.DeletedCriterion || strStatus == itmConfig.ErrorCriterion)
                return StatusChange.Close;
            if (!bSameItem)
                return StatusChange.None;
            if (strStatus == itmConfig.ClosedCriterion)
                return StatusChange.Close;
            if (strStatus == itmConfig.AcknowledgedCriterion)
                return StatusChange.Acknowledged;
            if (strStatus == itmConfig.ExpiredCriterion || strStatus == itmConfig.ReopenedCriterion)
                return StatusChange.Reopened;
            return StatusChange.None;
        }

        /// <summary>
        /// The new alert of a raised situation: every mapped value is an event parameter of its
        /// name, the severity that the situation's definition names (SEV=) its alert severity,
        /// and the situation's ITM time its time.
        /// </summary>
        internal static CXMLMessage CreateNewAlertMessage(string strID, Dictionary<string, string> values, string strServiceFrom)
        {
            CXMLMessage xmlMessage = CreateMessage(strID, strServiceFrom, "NewAlert", "ExternalAlertTypeIsNew");

            Severity severity;
            string strSeverity = Value(values, "SituationInfo").Split(';').Select(s => s.Trim())
                .Where(s => s.StartsWith("SEV=", StringComparison.OrdinalIgnoreCase)).Select(s => s.Substring(4)).FirstOrDefault();
            if (strSeverity != null && Enum.TryParse(strSeverity, true, out severity) && ITMHelper.SituationSeverityToEASeverity(severity).HasValue)
                xmlMessage.PutMetaItem("EAEventSeverity", ((int)ITMHelper.SituationSeverityToEASeverity(severity).Value).ToString());

            var parameters = new XmlEventParameterCollection();
            foreach (var pair in values.OrderBy(p => p.Key, StringComparer.Ordinal))
                parameters.SetParamIfNotEmpty(pair.Key, pair.Value);
            xmlMessage.PutEventParameters(parameters, true);

            xmlMessage.SetTimestamp(ITMHelper.GetSituationLocalTimestamp(values).ToUniversalTime());
            return xmlMessage;
        }

        internal static CXMLMessage CreateCloseAlertMessage(string strID, string strServiceFrom)
        {
            CXMLMessage xmlMessage = CreateMessage(strID, strServiceFrom, "AlertUpdate", "ExternalAlertTypeIsUpdated");
            xmlMessage.AddNodeRecursive("mm_message/mm_meta/item[@name=\"EATicketStatus\"]/value", "closed");
            xmlMessage.SetTimestamp(DateTime.UtcNow);
            return xmlMessage;
        }

        private static CXMLMessage CreateMessage(string strID, string strServiceFrom, string strEventName, string strTypeParam)
        {
            CXMLMessage xmlMessage = CXMLMessage.CreateEventMessage(strServiceFrom, string.Empty, "ConnectorEvent", "NewConnectorEvent", 0, string.Empty, string.Empty, string.Empty);
            xmlMessage.SetNodeValue("mm_message/mm_header/@subtype", "inbound");
            xmlMessage.AddNodeRecursive("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value", strID);
            xmlMessage.SetNodeValue("mm_message/mm_event/@name", strEventName);
            xmlMessage.AddNodeRecursive("mm_message/mm_event/param[@name=\"" + strTypeParam + "\"]/value", "1");
            xmlMessage.PutMetaItem("EventType", "ITM");
            return xmlMessage;
        }

        /// <summary>
        /// A situation that is not sampled (sampling interval 0) is a pure event.
        /// </summary>
        private static int EventType(Dictionary<string, string> values)
        {
            return Value(values, "SituationSamplingInterval").Trim('0', ' ').Length == 0 ? ITMConstants.ITM_EVENT_TYPE_PURE : ITMConstants.ITM_EVENT_TYPE_SAMPLED;
        }

        private static string EventTypeName(int nEventType)
        {
            return nEventType == ITMConstants.ITM_EVENT_TYPE_PURE ? "pure" : "sampled";
        }

        #endregion

        #region ITM queries

        /// <summary>
        /// Runs a CT_Get request; each row of the answer (the root element the mapping names)
        /// becomes a dictionary of the mapped names of its values.
        /// </summary>
        internal List<Dictionary<string, string>> Query(string strSql)
        {
            return ParseRows(m_itmConfig, m_soapRequest.CTGet(Hub, strSql));
        }

        internal static List<Dictionary<string, string>> ParseRows(ITMConfig itmConfig, string strAnswer)
        {
            var doc = new XmlDocument();
            try
            {
                doc.LoadXml(strAnswer);
            }
            catch (XmlException e)
            {
                throw new ITMServiceException(StringTable.LOG_ERROR_XML_PARSER, ITMConnectorSubService.ServiceStatuses.ErrorXMLParser, e);
            }

            XmlNode fault = doc.GetElementsByTagName("faultstring").Cast<XmlNode>().FirstOrDefault();
            if (fault != null)
                throw new ITMServiceException(StringTable.LOG_ERROR_INTERNAL_SERVER + " " + fault.InnerText, ITMConnectorSubService.ServiceStatuses.ErrorServerInternal);

            var names = new Dictionary<string, string>();
            for (int i = 0; i < 4; i++)
                foreach (var parameter in itmConfig.GetTable(i).DictParameters)
                    if (parameter.Value.SqlResponseName != null && !names.ContainsKey(parameter.Value.SqlResponseName))
                        names.Add(parameter.Value.SqlResponseName, parameter.Key);

            var rows = new List<Dictionary<string, string>>();
            foreach (XmlNode rowNode in doc.GetElementsByTagName(itmConfig.RootElement))
            {
                var row = new Dictionary<string, string>();
                foreach (XmlNode value in rowNode.ChildNodes.OfType<XmlElement>())
                {
                    string strName;
                    if (names.TryGetValue(value.LocalName, out strName))
                        row[strName] = value.InnerText.Trim();
                }
                rows.Add(row);
            }
            return rows;
        }

        /// <summary>
        /// Asks for the rows the conditions select, nBatchSize conditions (joined by OR) a request
        /// and no request longer than ITM takes.
        /// </summary>
        private List<Dictionary<string, string>> QueryInBatches(string strHeader, IEnumerable<string> conditions, string strFooter, int nBatchSize)
        {
            var rows = new List<Dictionary<string, string>>();
            var batch = new List<string>();
            foreach (string strCondition in conditions.Distinct())
            {
                if (batch.Count > 0 && (batch.Count >= Math.Max(1, nBatchSize)
                    || strHeader.Length + strFooter.Length + string.Join(" OR ", batch).Length + 4 + strCondition.Length > ITMConstants.MAX_SQL_QUERY_LENGTH))
                {
                    rows.AddRange(Query(strHeader + string.Join(" OR ", batch) + strFooter));
                    batch.Clear();
                }
                batch.Add(strCondition);
            }
            if (batch.Count > 0)
                rows.AddRange(Query(strHeader + string.Join(" OR ", batch) + strFooter));
            return rows;
        }

        private static string Value(Dictionary<string, string> row, string strName)
        {
            string strValue;
            return row.TryGetValue(strName, out strValue) ? strValue : string.Empty;
        }

        private static string ResultKey(Dictionary<string, string> row)
        {
            return Value(row, "SituationName") + "|" + Value(row, "SituationOriginnode") + "|" + Value(row, "SituationGbltmstmp");
        }

        private static string Quote(string strValue)
        {
            return (strValue ?? string.Empty).Replace("'", "''");
        }

        /// <summary>
        /// An ITM timestamp (CYYMMDDHHMMSSmmm) as a number; 0 for none.
        /// </summary>
        private static long ToTimestamp(string strTimestamp)
        {
            long lTimestamp;
            return long.TryParse(strTimestamp, NumberStyles.None, CultureInfo.InvariantCulture, out lTimestamp) ? lTimestamp : 0;
        }

        #endregion
    }
}
