/*
 * Service-level module of the SCSM connector: it fixes queue names, file locations and throttling
 * limits, creates SCSMConnectorSubService workers and sits between configuration messages and
 * those workers. Outgoing config (AddSpecialConfigInformation) receives dropdown lists of
 * resolution and status display names gathered from the subservices, and display names matching
 * stored GUIDs; incoming config (BeforeConfigureService) does the reverse, writing the GUID for
 * each chosen display name. The GetIncidentTemplates command gathers templates from active
 * subservices and replies to the sender. All of these walk m_ListSubServices, the inherited list
 * of subservices.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Threading;
using System.Xml;

using Evtaria.Modules;
using Evtaria.Modules.Communication;
using Evtaria.Xml;
using System.Reflection;

namespace Evtaria.Modules.SCSMConnector
{
    public class SCSMConnectorMainModule : MainModule
    {
        // Specifies the path of the config file used by this module.
        protected override string ConfigFilePath
        {
            get
            {
                // The file sits next to the assembly: "C:\Modules\SCSMConnector.dll" gives
                // "C:\Modules\SCSMConnector.xml". The +1 keeps the trailing separator.
                string strLocation = System.Reflection.Assembly.GetExecutingAssembly().Location;
                int nLastIndexOf = strLocation.LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1;
                return strLocation.Substring(0, nLastIndexOf) + "SCSMConnector.xml";
            }
        }

        // Specifies the path of the log file used by this module.
        protected override string LogFilePath
        {
            get
            {
                // Same directory logic as ConfigFilePath with "SCSMConnector.log" as the file
                // name, so config and log both sit beside the loaded assembly.
                string strLocation = System.Reflection.Assembly.GetExecutingAssembly().Location;
                int nLastIndexOf = strLocation.LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1;
                return strLocation.Substring(0, nLastIndexOf) + "SCSMConnector.log";
            }
        }

        // Specifies the name of this module.
        public override string MMServiceName
        {
            get
            {
                // This name also forms the last part of the sender address used in the
                // GetIncidentTemplates response.
                return "SCSM Connector";
            }
        }

        public override string NTServiceName
        {
            get
            {
                // Comes from the same StringTable constant that Program assigns as the Windows
                // service name, so both stay aligned.
                return SCSMConnector.StringTable.SERVICE_NAME;
            }
        }

        public override ResourceManager ResourceManager
        {
            get
            {
                return StringTable.ResourceManager;
            }
        }

        // Specifies the log format used by this module.
        public override string LogFormat
        {
            get
            {
                return "%I; %D; %T; %L; %C::%F(); %M\r\n";
            }
        }


        public SCSMConnectorMainModule()
            : base( true )
        {
            // Work queue and config queue both live on the local machine ("." is MSMQ's name for
            // it); the config queue name reappears in the response address built in
            // HandleCommandMessage.
            m_strMSMQName = "mmscsmconnector";
            m_strMSMQHost = ".";

            m_strMSMQConfigName = "mmscsmconnector-cfg";
            m_strMSMQConfigHost = ".";

            // The EA does it`s best to send out the messages as fast as possible. As a result, bursts of messages could be sent out within
            // less than a second. The problem is, that we need a certain amount of time to synchronize messages with the service manager and
            // as a result, we only can handle a certain amount of messages in time. The solution is to limit the amount of subservices. These
            // subservices could then handle messages in time, but could not handle them all at one point of time. All other messages would 
            // end up in the MMModules NT services msmq queue and be handled when there is time.
            m_nMaxAllowedSubServices = 1;

            // SCSM connector should not check if the service is allowed to run from Manager Manager.
            m_RequiredServerInformationForStartUp = RequiredServerInformationForStartUp.None;

            // This could be reasonable, because creating Incident costs quite lot resources. Creating one should include
            // more than constructing a message, serializing it and send it via http to service manager and doing the same
            // thing on the other direction ;-)
            m_nMaxHandleMessagesAtOnce = 10;

            // Created last, when the queue names and limits above already hold their values.
            ModuleCommunicator = new ModuleCommunicator2(this, true);
        }


        /// <summary>
        /// Subservices created through this factory are SCSMConnectorSubService; the loops below
        /// still check the type before casting.
        /// </summary>
        protected override SubService GetNewSubService()
        {
            return new SCSMConnectorSubService();
        }

        /// <summary>
        /// Applies the new culture to the base, to StringTable's resource lookups and to the
        /// current thread's UI culture, then forwards it to each SCSMConnectorSubService. An
        /// exception while setting the thread culture or notifying a subservice is caught and
        /// dropped, so the remaining subservices are skipped but the StringTable culture stays set.
        /// </summary>
        protected override void CultureChanged(System.Globalization.CultureInfo culture)
        {
            base.CultureChanged(culture);

            StringTable.Culture = culture;

            try
            {
                Thread.CurrentThread.CurrentUICulture = culture;

                foreach (SubService subService in m_ListSubServices)
                {
                    if (subService is SCSMConnectorSubService)
                    {
                        (subService as SCSMConnectorSubService).CultureChanged(culture);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// After base handling, scans the direct children of mm_message for mm_command elements
        /// named GetIncidentTemplates; each such command produces its own response, so two of them
        /// in one message send two replies.
        /// </summary>
        protected override void HandleCommandMessage(CXMLMessage xmlMessage)
        {
            base.HandleCommandMessage(xmlMessage);

            XmlNode commandRootNode = xmlMessage.XmlDocument.SelectSingleNode("mm_message");

            // Iterate over all command
            foreach (XmlNode node in commandRootNode.ChildNodes)
            {
                if (node.Name.Equals("mm_command"))
                {
                    XmlAttribute nameAttribute = node.Attributes["name"];
                    // A command without a name attribute is skipped rather than failing on a null
                    // reference.
                    if ( nameAttribute != null && nameAttribute.InnerText.Equals("GetIncidentTemplates"))
                    {
                        KeyValuePair<Guid, string>[] templateMap = GetIncidentTemplates();

                        // Builds the XML fragment by hand; display names pass through
                        // SecurityElement.Escape so characters such as < or & become entities,
                        // while GUIDs need no escaping. Two templates give one incident_templates
                        // element holding two template elements.
                        string strTemplatesXml = "<incident_templates>";
                        foreach ( KeyValuePair<Guid, string> pair in templateMap )
                        {
                            string strTemplateXml = "<template><guid>{0}</guid><displayname>{1}</displayname></template>";
                            strTemplatesXml += string.Format( strTemplateXml, pair.Key, System.Security.SecurityElement.Escape( pair.Value ) );
                        }
                        strTemplatesXml += "</incident_templates>";

                        // Create the list of services
                        string strServices = "";
                        // Subservice names are joined with ';' and no trailing separator, e.g. A
                        // and B give "A;B"; no subservices gives an empty string.
                        foreach( SubService subService in m_ListSubServices )
                        {
                            if (!string.IsNullOrEmpty(strServices))
                            {
                                strServices += ";";
                            }
                            strServices += subService.Name;
                        }

                        // Create the response message
                        string strResponseCommandName = "GetIncidentTemplates_Response";

                        // The reply is addressed from this module's config queue to the
                        // service_from value of the request header.
                        CXMLMessage returnMessage = CXMLMessage.CreateCommandMessage(0, 
                            "//q:mmscsmconnector-cfg/SCSM Connector" , 
                            xmlMessage.GetNodeValue("mm_message/mm_header/@service_from"), 
                            strResponseCommandName );

                        // The response command gets id "1", a param IncidentTemplates holding the
                        // fragment and a param ConfiguredServices holding the joined subservice
                        // names.
                        returnMessage.AddNode("mm_message/mm_command/@id", "1");
                        returnMessage.AddNodeRecursive(string.Format("mm_message/mm_command[@name=\"{0}\"]/param[@name=\"{1}\"]/value", strResponseCommandName, "IncidentTemplates"),
                            strTemplatesXml);

                        // Assigning InnerXml turns the template markup into real child elements of
                        // the value node instead of text, replacing whatever AddNodeRecursive
                        // stored there.
                        returnMessage.XmlDocument.SelectSingleNode(
                            string.Format("mm_message/mm_command[@name=\"{0}\"]/param[@name=\"{1}\"]/value", strResponseCommandName, "IncidentTemplates")).InnerXml = strTemplatesXml;

                        returnMessage.AddNodeRecursive(string.Format("mm_message/mm_command[@name=\"{0}\"]/param[@name=\"{1}\"]/value", strResponseCommandName, "ConfiguredServices"),
                           strServices);

                        SendMessage(returnMessage);
                    }
                }
            }
        }

        /// <summary>
        /// Merges templates from active SCSMConnectorSubService instances; a pair is dropped only
        /// when both GUID and name equal one already taken, so one GUID under two names appears
        /// twice. Order follows subservice order, then each subservice's own order.
        /// </summary>
        private KeyValuePair<Guid, string>[] GetIncidentTemplates()
        {
            List<KeyValuePair<Guid, string>> combinedTemplates = new List<KeyValuePair<Guid, string>>();

            foreach (SubService subService in m_ListSubServices)
            {
                if (subService.IsActive && subService is SCSMConnectorSubService)
                {
                    foreach (KeyValuePair<Guid, string> pair in (subService as SCSMConnectorSubService).GetIncidentTemplates() )
                    {
                        if ( !combinedTemplates.Contains( pair ) )
                        {
                            combinedTemplates.Add( pair );
                        }
                    }
                }
            }

            return combinedTemplates.ToArray();
        }


        /// <summary>
        /// Start and Stop add nothing to MainModule's behaviour.
        /// </summary>
        protected override void Start()
        {
            base.Start();
        }

        protected override void Stop()
        {
            base.Stop();
        }

        /// <summary>
        /// The returned path ends with a directory separator.
        /// </summary>
        public string GetModuleDirectory()
        {
            string strLocation = System.Reflection.Assembly.GetExecutingAssembly().Location;
            int nLastIndexOf = strLocation.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
            return strLocation.Substring(0, nLastIndexOf + 1);
        }

        /// <summary>
        /// Public wrapper so callers outside the class hierarchy can trigger the protected
        /// SaveConfiguration and see its result.
        /// </summary>
        public bool SaveModuleConfiguration()
        {
            return SaveConfiguration();
        }

        // Resolution and status values
        protected override void AddSpecialConfigInformation(CXMLMessage xmlMessage)
        {
            // Extends the outgoing config message: fills the list_descriptor "values" attributes
            // for the three display-name dropdowns, then writes into each list member the display
            // names that match its stored GUIDs.
            base.AddSpecialConfigInformation(xmlMessage);

            // Build HashTables to map between GUID and displayed value for incidnet resolution classification
            List<string> resolutionClassificationDisplayNames = new List<string>();
            List<string> statusDisplayNames = new List<string>();

            // These hold the pairs of the last initialized subservice only, since each initialized
            // one overwrites them; with none initialized they stay empty and the GUID-to-name pass
            // below changes nothing.
            KeyValuePair<Guid, string>[] aResolutions = new KeyValuePair<Guid,string>[0];
            KeyValuePair<Guid, string>[] aStatus      = new KeyValuePair<Guid,string>[0];

            foreach (SubService subservice in m_ListSubServices)
            {
                if (subservice is SCSMConnectorSubService)
                {
                    SCSMConnectorSubService oCsSubService = subservice as SCSMConnectorSubService;

                    // if connector not initialized, get initial resolutions from configuration
                    if (!oCsSubService.ConnectorService.IsInitialized)
                    {
                        // Without a live connection, the names already configured are offered as
                        // choices, skipping empty and duplicate ones; acknowledged and resolved
                        // status names share one list.
                        if (!resolutionClassificationDisplayNames.Contains(oCsSubService.ConnectorService.SynchronizationSettings.IncidentResolutionClassificationDisplayName) && !String.IsNullOrEmpty(oCsSubService.ConnectorService.SynchronizationSettings.IncidentResolutionClassificationDisplayName))
                            resolutionClassificationDisplayNames.Add(oCsSubService.ConnectorService.SynchronizationSettings.IncidentResolutionClassificationDisplayName);

                        if (!statusDisplayNames.Contains(oCsSubService.ConnectorService.SynchronizationSettings.IncidentStatusForTicketAcknowledged) && !String.IsNullOrEmpty(oCsSubService.ConnectorService.SynchronizationSettings.IncidentStatusForTicketAcknowledged))
                            statusDisplayNames.Add(oCsSubService.ConnectorService.SynchronizationSettings.IncidentStatusForTicketAcknowledged);
                        if (!statusDisplayNames.Contains(oCsSubService.ConnectorService.SynchronizationSettings.IncidentStatusForTicketResolved) && !String.IsNullOrEmpty(oCsSubService.ConnectorService.SynchronizationSettings.IncidentStatusForTicketResolved))
                            statusDisplayNames.Add(oCsSubService.ConnectorService.SynchronizationSettings.IncidentStatusForTicketResolved);
                    }
                    else
                    {
                        // Initialized subservices add each distinct display name they report;
                        // names are compared alone, so one name under two GUIDs is listed once.
                        aResolutions = oCsSubService.GetAvailableResolutionClassifications();
                        foreach (KeyValuePair<Guid,string> value in aResolutions)
                        {
                            if (!resolutionClassificationDisplayNames.Contains(value.Value))
                            {
                                resolutionClassificationDisplayNames.Add(value.Value);
                            }
                        }

                        aStatus = oCsSubService.GetAvailableIncidentStatus();
                        foreach (KeyValuePair<Guid,string> value in aStatus)
                        {
                            if (!statusDisplayNames.Contains(value.Value))
                            {
                                statusDisplayNames.Add(value.Value);
                            }
                        }
                    }
                }
            }

            // Default string sort, so dropdown order is alphabetical regardless of subservice
            // order, e.g. Resolved, Active becomes Active, Resolved.
            resolutionClassificationDisplayNames.Sort();
            statusDisplayNames.Sort();

            // An empty list gets the connect-first placeholder, which the InteropItemSyncSettings
            // display-name setters refuse to store, so picking it cannot overwrite a real value.
            if( resolutionClassificationDisplayNames.Count == 0 )
                resolutionClassificationDisplayNames.Add( StringTable.PARAM_ResolutionClassificationDisplayName_ITEM_CONNECTFIRST );

            if( statusDisplayNames.Count == 0 )
                statusDisplayNames.Add( StringTable.PARAM_ResolutionClassificationDisplayName_ITEM_CONNECTFIRST );

            // append default values for MMSM, resolutions
            string strPath = "";
            string strValues = "";
            // Joined with ';' and no trailing separator: Active and Closed give "Active;Closed".
            foreach (string strValue in resolutionClassificationDisplayNames)
            {
                if (strValues.Length > 0)
                {
                    strValues += ";";
                }
                strValues += strValue;
            }
            // The values attribute lands on the Services list_descriptor entry named like the
            // InteropItemSyncSettings property it feeds.
            strPath = "mm_message/mm_config/param[@name=\"Services\"]/value/list_descriptor/param[@name=\"IncidentResolutionClassificationDisplayName\"]";
            xmlMessage.AddAttribute(strPath, "values", strValues);

            // append default values for MMSM, status
            string strStatusValues = "";
            foreach (string strValue in statusDisplayNames)
            {
                if (strStatusValues.Length > 0)
                {
                    strStatusValues += ";";
                }
                strStatusValues += strValue;
            }
            strPath = "mm_message/mm_config/param[@name=\"Services\"]/value/list_descriptor/param[@name=\"IncidentStatusForTicketAcknowledged\"]";
            // Acknowledged and resolved status dropdowns receive the same value list.
            xmlMessage.AddAttribute(strPath, "values", strStatusValues);
            strPath = "mm_message/mm_config/param[@name=\"Services\"]/value/list_descriptor/param[@name=\"IncidentStatusForTicketResolved\"]";
            xmlMessage.AddAttribute(strPath, "values", strStatusValues);

            // append display values (resolution, status) to GUID values
            XmlNode valueNode = xmlMessage.XmlDocument.SelectSingleNode("mm_message/mm_config/param[@name=\"Services\"]/value");
            // Only list_member children are processed; each must hold all three GUID params with
            // text the Guid constructor accepts, or SelectSingleNode yields null or the
            // constructor throws.
            foreach (XmlNode listMemberNode in valueNode.ChildNodes)
            {
                if (listMemberNode.Name.Equals("list_member"))
                {
                    // obtain GUID values from config
                    Guid guidResolution = Guid.Empty;
                    Guid guidStatusAcknowledged = Guid.Empty;
                    Guid guidStatusResolved = Guid.Empty;

                    XmlNode guidResolutionNode = listMemberNode.SelectSingleNode("param[@name=\"IncidentResolutionClassificationGUID\"]/value");
                    guidResolution = new Guid(guidResolutionNode.InnerText);
                    XmlNode guidStatusAckNode = listMemberNode.SelectSingleNode("param[@name=\"IncidentStatusForTicketAcknowledgedGUID\"]/value");
                    guidStatusAcknowledged = new Guid(guidStatusAckNode.InnerText);
                    XmlNode guidStatusResNode = listMemberNode.SelectSingleNode("param[@name=\"IncidentStatusForTicketResolvedGUID\"]/value");
                    guidStatusResolved = new Guid(guidStatusResNode.InnerText);

                    // compare guid to displayname and append
                    foreach( KeyValuePair<Guid, string> value in aResolutions )
                    {
                        // Resolution lookup stops at the first match; with no match the stored
                        // display name is left untouched.
                        if (value.Key.Equals(guidResolution))
                        {
                            listMemberNode.SelectSingleNode("param[@name=\"IncidentResolutionClassificationDisplayName\"]/value").InnerText = value.Value;
                            break;
                        }
                    }

                    // Status pairs are checked against both GUIDs without a break, so one pair can
                    // fill both the acknowledged and the resolved name.
                    foreach( KeyValuePair<Guid, string> value in aStatus )
                    {
                        if (value.Key.Equals(guidStatusAcknowledged))
                        {
                            listMemberNode.SelectSingleNode("param[@name=\"IncidentStatusForTicketAcknowledged\"]/value").InnerText = value.Value;
                        }

                        if (value.Key.Equals(guidStatusResolved))
                        {
                            listMemberNode.SelectSingleNode("param[@name=\"IncidentStatusForTicketResolved\"]/value").InnerText = value.Value;
                        }
                    }
                }
            }
        }


        // Resolution and status values
        protected override bool BeforeConfigureService(CXMLMessage xmlMessage, bool bServiceStart)
        {
            // Build HashTables to map between GUID and displayed value for incidnet resolution classification
            List<KeyValuePair<Guid, string>> resolutionClassifications = new List<KeyValuePair<Guid, string>>();
            // Incoming config carries the display names chosen in the dropdowns; this collects
            // distinct (GUID, name) pairs from initialized subservices so each name can be turned
            // back into its GUID before the base class applies the configuration.
            List<KeyValuePair<Guid, string>> incidentStatus = new List<KeyValuePair<Guid, string>>();
            foreach (SubService subservice in m_ListSubServices)
            {
                if (subservice is SCSMConnectorSubService)
                {
                    SCSMConnectorSubService oCsSubService = subservice as SCSMConnectorSubService;
                    // Uninitialized subservices add nothing; if none is initialized, every GUID
                    // value in the message stays as sent.
                    if (oCsSubService.ConnectorService.IsInitialized)
                    {
                        // Contains compares whole pairs, so the same GUID listed under two names
                        // is kept twice.
                        foreach ( KeyValuePair<Guid, string> pair in oCsSubService.GetAvailableResolutionClassifications() )
                        {
                            if ( !resolutionClassifications.Contains( pair ) )
                            {
                                resolutionClassifications.Add( pair );
                            }
                        }

                        foreach (KeyValuePair<Guid, string> pair in oCsSubService.GetAvailableIncidentStatus())
                        {
                            if ( !incidentStatus.Contains( pair ) )
                            {
                                incidentStatus.Add( pair );
                            }
                        }
                    }
                }
            }

            // For each config list member, get the display name value for resolution classification and map it to it's GUID value.
            XmlNode ValueNode = xmlMessage.XmlDocument.SelectSingleNode("mm_message/mm_config/param[@name=\"Services\"]/value");
            // Each list_member must contain the three display-name params, or SelectSingleNode
            // returns null and reading InnerText throws.
            foreach (XmlNode listMemberNode in ValueNode.ChildNodes)
            {
                if (listMemberNode.Name.Equals("list_member"))
                {
                    string strResolutionClassificationDisplayName = "";
                    string strStatusAcknowledgedDisplayName = "";
                    string strStatusResolvedDisplayName = "";

                    XmlNode resDisplayNode = listMemberNode.SelectSingleNode("param[@name=\"IncidentResolutionClassificationDisplayName\"]/value");
                    strResolutionClassificationDisplayName = resDisplayNode.InnerText;
                    XmlNode statusAckNode = listMemberNode.SelectSingleNode("param[@name=\"IncidentStatusForTicketAcknowledged\"]/value");
                    strStatusAcknowledgedDisplayName = statusAckNode.InnerText;
                    XmlNode statusResNode = listMemberNode.SelectSingleNode("param[@name=\"IncidentStatusForTicketResolved\"]/value");
                    strStatusResolvedDisplayName = statusResNode.InnerText;

                    // The first pair with an equal, case-sensitive name wins; a name not found,
                    // such as the placeholder, leaves the GUID value as it was.
                    foreach ( KeyValuePair<Guid, string> pair in resolutionClassifications )
                    {
                        if (pair.Value.Equals(strResolutionClassificationDisplayName))
                        {
                            listMemberNode.SelectSingleNode("param[@name=\"IncidentResolutionClassificationGUID\"]/value").InnerText = pair.Key.ToString();
                            break;
                        }
                    }

                    // No break here, so if two GUIDs share a status name, the later pair's GUID is
                    // the one written.
                    foreach ( KeyValuePair<Guid, string> pair in incidentStatus )
                    {
                        if (pair.Value.Equals(strStatusAcknowledgedDisplayName))
                        {
                            listMemberNode.SelectSingleNode("param[@name=\"IncidentStatusForTicketAcknowledgedGUID\"]/value").InnerText = pair.Key.ToString();
                        }
                        if (pair.Value.Equals(strStatusResolvedDisplayName))
                        {
                            listMemberNode.SelectSingleNode("param[@name=\"IncidentStatusForTicketResolvedGUID\"]/value").InnerText = pair.Key.ToString();
                        }
                    }
                }
            }

            // Base processing runs last, on the message with rewritten GUID values, and its result
            // is returned unchanged.
            return base.BeforeConfigureService(xmlMessage, bServiceStart);
        }

    }
}
