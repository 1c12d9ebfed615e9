using System;
using System.Collections.Generic;
using System.Xml;
using Evtaria.Xml;
using Evtaria.Common.Definitions.EnterpriseAlert;
using System.Globalization;
using System.Linq;

namespace Evtaria.Modules.SCSMConnector.ConnectorServices.SCSM2010
{
    /// <summary>
    /// Workitem base class
    /// </summary>
    public abstract class WorkItem : IInteropItemFromEA, IInteropItemToEA, IInteropItemFromEAForSCSM2010
    {
        /// <summary>
        /// Defines different workitem types
        /// </summary>
        public enum WorkItemTypes
        {
            /// <summary>
            /// A new created workitem in EA
            /// </summary>
            New,
            /// <summary>
            /// An updated workitem in EA
            /// </summary>
            Update,
        }

        #region Protected
        /// <summary>
        /// The message represents an open ticket
        /// </summary>
        protected const string MM_TICKET_STATUS_OPEN = "open";

        /// <summary>
        /// The message represents an accepted ticket
        /// </summary>
        protected const string MM_TICKET_STATUS_ACCEPED = "accepted";

        /// <summary>
        /// The message represents a ticket that should be processed based on a given timestamp
        /// </summary>
        protected const string MM_TICKET_STATUS_SHEDULED = "sheduled";

        /// <summary>
        /// The message represents an unanswered ticket (unable to notify oncall)
        /// </summary>
        protected const string MM_TICKET_STATUS_UNANSWERED = "unanswered";

        /// <summary>
        /// The message represents a closed ticket
        /// </summary>
        protected const string MM_TICKET_STATUS_CLOSED = "closed";
        #endregion

        /// <summary>
        /// Holds the xml message
        /// </summary>
        private CXMLMessage m_XmlMessage;

        /// <summary>
        /// The unique id for the workitem. In EA terms a external id
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets the cross reference xml class member that holds EA xml message.
        /// </summary>
        public CXMLMessage XmlMessage
        {
            get
            {
                return this.m_XmlMessage;
            }
        }

        private WorkItemTypes m_workItemType;

        /// <summary>
        /// The workitem type
        /// </summary>
        /// <remarks>
        /// <seealso cref="WorkItemTypes"/>
        /// </remarks>
        public WorkItemTypes WorkItemType
        {
            get
            {
                return this.m_workItemType;
            }
            set
            {
                this.m_workItemType = value;
            }
        }

        private List<EventParameter> m_Properties = new List<EventParameter>();

        public List<EventParameter> Properties
        {
            get
            {
                return this.m_Properties;
            }
            private set
            {
                this.m_Properties = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the workflow is closed or not
        /// </summary>
        public abstract bool IsClosed { get; }

        /// <summary>
        /// Gets a value indicating whether the workflow is resolved or not
        /// </summary>
        public abstract bool IsResolved { get; }

        private object m_CustomProperty;

        /// <summary>
        /// Stores a custom property
        /// </summary>
        public object CustomProperty
        {
            get
            {
                return this.m_CustomProperty;
            }
            set
            {
                this.m_CustomProperty = value;
            }
        }

        /// <summary>
        /// Gets the unique event timestamp
        /// </summary>
        public DateTime UniqueEventTimestamp
        {
            get
            {
                DateTime result;
                EventParameter eventParameter = this.Properties.SingleOrDefault(p => p.Name.Equals("ForwardTimestamp"));
                if (eventParameter != null && DateTime.TryParse(eventParameter.Value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out result))
                {
                    return result;
                }
                return DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Gets the severity of the source event/object
        /// </summary>
        public abstract AlertSeverities? EventSeverity { get; }

        private ConnectorTasks m_ConnectorTask = ConnectorTasks.Undefined;

        /// <summary>
        /// Gets the connector task
        /// </summary>
        public ConnectorTasks ConnectorTask
        {
            get
            {
                return m_ConnectorTask;
            }
        }

        #region CTOR
        /// <summary>
        /// Inits a new instance of this class
        /// </summary>
        public WorkItem(ConnectorTasks task)
        {
            this.m_ConnectorTask = task;
        }
        #endregion

        #region CreateXmlMessage
        /// <summary>
        /// Builds the lifecycle event. It carries the external id and a new-or-updated flag, and
        /// only updates carry status info.
        /// </summary>
        public virtual CXMLMessage ConvertToXml_BusinessEvent()
        {
            CXMLMessage xmlMessage = CXMLMessage.CreateEventMessage("", "", "ConnectorEvent", "NewConnectorEvent", 0, "", "", "");
            xmlMessage.SetNodeValue("mm_message/mm_header/@subtype", "inbound");

            // The creator (source) time holds the source event unique timestamp
            xmlMessage.SetTimestamp(this.UniqueEventTimestamp);
            xmlMessage.AddNodeRecursive("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value", this.Id.ToString());
            if (EventSeverity != null)
            {
                // Writes the enum's numeric value, not its name.
                xmlMessage.PutMetaItem("EAEventSeverity", ((int)EventSeverity).ToString());
            }
            string tagToSet = "mm_message/mm_event/param[@name=\"ExternalAlertTypeIsNew\"]/value";
            if (this.WorkItemType == WorkItemTypes.Update)
            {
                tagToSet = "mm_message/mm_event/param[@name=\"ExternalAlertTypeIsUpdated\"]/value";
            }
            xmlMessage.AddNodeRecursive(tagToSet, "1");

            AddEventParameterToXmlMessage(ref xmlMessage);

            if (this.WorkItemType == WorkItemTypes.Update)
            {
                CreateUpdateInfoForEA(ref xmlMessage);
            }

            return xmlMessage;
        }

        /// <summary>
        /// Plain inbound event used for incident creation. Unlike the business event, it has no
        /// external id and no new-or-updated flag, and it always adds status info.
        /// </summary>
        public virtual CXMLMessage ConvertToXml_PlainInboundEvent()
        {
            CXMLMessage xmlMessage = CXMLMessage.CreateEventMessage("", "", "ConnectorEvent", "NewConnectorEvent", 0, "", "", "");
            xmlMessage.SetNodeValue("mm_message/mm_header/@subtype", "inbound");

            // The creator (source) time holds the source event unique timestamp
            xmlMessage.SetTimestamp(this.UniqueEventTimestamp);
            if (EventSeverity != null)
            {
                xmlMessage.PutMetaItem("EAEventSeverity", ((int)EventSeverity).ToString());
            }

            AddEventParameterToXmlMessage(ref xmlMessage);

            CreateUpdateInfoForEA(ref xmlMessage);

            return xmlMessage;
        }

        /// <summary>
        /// Writes one parameter node per distinct name, with all values for that name joined
        /// together. Attribute flags are taken from the first entry with the name only.
        /// </summary>
        private void AddEventParameterToXmlMessage(ref CXMLMessage xmlMessage)
        {
            string[] distinctEventParameters = EventParameter.GetDistinguishedParameterNames(this.Properties);

            for (int i = 0; i < distinctEventParameters.Length; i++)
            {
                string strParameterName = distinctEventParameters[i];

                var eventParamsForName = from q in
                                             this.Properties
                                         where q.Name.Equals(strParameterName)
                                         select q;

                string xPathToSet = string.Format("mm_message/mm_event/param[@name=\"{0}\"]/value", strParameterName);

                string strXPathValue = EventParameter.GetValueListing(eventParamsForName);

                xmlMessage.AddNodeRecursive(xPathToSet, strXPathValue);

                // Count and First run the query again each time, so they reflect Properties as it
                // is at that moment.
                if (eventParamsForName.Count() > 0)
                {
                    EventParameter param = eventParamsForName.First();

                    if (param.IsComplexType)
                    {
                        xmlMessage.AddAttributeRecursive(string.Format("mm_message/mm_event/param[@name=\"{0}\"]", strParameterName), "valuePrefix", param.GetValuePrefix());
                    }

                    if (param.IsProjectionProperty)
                    {
                        xmlMessage.AddAttributeRecursive(string.Format("mm_message/mm_event/param[@name=\"{0}\"]", strParameterName), "projectionProperty", "true");
                    }

                    if (param.IsCustmonObjectName)
                    {
                        xmlMessage.AddAttributeRecursive(string.Format("mm_message/mm_event/param[@name=\"{0}\"]", strParameterName), "customParameterName", "true");
                    }
                }
            }
        }
        #endregion

        #region Abstract Methods

        public abstract void ParseUpdateInfoFromEA(CXMLMessage xmlMessage, string strIncidentStatusForTicketAcknowledged, string strIncidentStatusForTicketResolved);

        public abstract void CreateUpdateInfoForEA(ref CXMLMessage xmlMessage);
        #endregion

        protected virtual void HandleIncdientTemplateId(string strTemplateId)
        {

        }

        protected virtual void HandleIncdientUserName(string strUserName)
        {

        }

        #region ParseFromXml

        /// <summary>
        /// This overload always throws, so callers must use the overload that takes the status
        /// mapping.
        /// </summary>
        public virtual void ParseFromXml(CXMLMessage xmlMessage)
        {
            throw new Exception("Not implemented.");
        }
        /// <summary>
        /// Parses native xml message from Enterpise Alert and sets this WorkItem accordingly
        /// </summary>
        /// <param name="xmlMessage">Xml message Enterprise Alert</param>
        public virtual void ParseFromXml(CXMLMessage xmlMessage, string strIncidentStatusForTicketAcknowledged, string strIncidentStatusForTicketResolved)
        {
            // Holds the xml message for access over the cross reference xml member
            m_XmlMessage = xmlMessage;

            // Set the default workitem type to update
            this.WorkItemType = WorkItemTypes.Update;

            // Based on the type and name we get to know what type of worktiem this belongs
            if (xmlMessage.GetNodeValue("mm_message/mm_header/@type").Equals("event"))
            {
                string strEventName = xmlMessage.GetNodeValue("mm_message/mm_event/@name");
                string strEventType = xmlMessage.GetNodeValue("mm_message/mm_event/@type");

                if (strEventName.Equals("Incident Creation"))
                {
                    this.WorkItemType = WorkItemTypes.New;
                }
            }

            // The external ticket id stores the id from SCOM that can be used for a workitem update
            if (this.WorkItemType == WorkItemTypes.Update)
            {
                // If the id is missing or malformed, it is ignored and Id keeps its previous
                // value, which starts as Guid.Empty.
                try
                {
                    this.Id = new Guid(xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value"));
                }
                catch (Exception ex)
                {
                }
            }

            // Now we create an array of all fields that are NOT the standard fields (new or update) and store those fields in our object
            XmlNode nodeEvent = xmlMessage.XmlDocument.SelectSingleNode("mm_message/mm_event");

            // For the next two loops we need to identify nodes we don't want to copy to this object
            List<XmlNode> nodesNotToRetrieve = new List<XmlNode>();

            XmlNode node = null;

            // Only these marker and template value nodes are excluded. The child check below
            // compares each param's first child node with them.
            if ((node = xmlMessage.XmlDocument.SelectSingleNode("mm_message/mm_event/param[@name=\"ExternalAlertTypeIsNew\"]/value")) != null)
            {
                nodesNotToRetrieve.Add(node);
            }

            if ((node = xmlMessage.XmlDocument.SelectSingleNode("mm_message/mm_event/param[@name=\"ExternalAlertTypeIsUpdated\"]/value")) != null)
            {
                nodesNotToRetrieve.Add(node);
            }

            string strNodeTemplateId = string.Format("mm_message/mm_event/param[@name=\"{0}\"]/value", "IncidentTemplateGUID");
            if ((node = xmlMessage.XmlDocument.SelectSingleNode(strNodeTemplateId)) != null)
            {
                nodesNotToRetrieve.Add(node);
                // The template id is passed on even for updates, but only Incident keeps it.
                HandleIncdientTemplateId(node.InnerText);
            }

            // We parse each event parameter from the xml message
            this.Properties.Clear();
            foreach (XmlNode childNode in nodeEvent.ChildNodes)
            {
                // We don't copy ExternalAlertTypeIsNew and ExternalAlertTypeIsUpdated because we don't need them for processing
                if (!nodesNotToRetrieve.Contains(childNode.FirstChild))
                {
                    XmlAttribute xmlAttr = null;
                    string strParameterName = "";
                    string strParameterValuePrefix = "";
                    bool bIsProjectionProperty = false;
                    bool bIsCustomMonObjectName = false;
                    string strParameterValueToParse = "";

                    // Now we read the parameter's name
                    strParameterName = childNode.Attributes["name"].InnerText;

                    // Now we read the parameter's value prefix
                    if ((xmlAttr = childNode.Attributes["valuePrefix"]) != null)
                    {
                        strParameterValuePrefix = xmlAttr.InnerText;
                    }

                    // Now we read the parameter's projection property flag
                    if ((xmlAttr = childNode.Attributes["projectionProperty"]) != null)
                    {
                        bIsProjectionProperty = xmlAttr.InnerText.Equals("true", StringComparison.OrdinalIgnoreCase);
                    }

                    // Now we read the parameter's custom name data
                    if ((xmlAttr = childNode.Attributes["customParameterName"]) != null)
                    {
                        bIsCustomMonObjectName = xmlAttr.InnerText.Equals("true", StringComparison.OrdinalIgnoreCase);
                    }

                    strParameterValueToParse = childNode.InnerText;

                    this.Properties.AddRange(EventParameter.Parse(strParameterName, strParameterValueToParse, strParameterValuePrefix, bIsProjectionProperty, bIsCustomMonObjectName));
                }
            }

            // Parse the update info
            if (this.WorkItemType == WorkItemTypes.Update)
            {
                ParseUpdateInfoFromEA(xmlMessage, strIncidentStatusForTicketAcknowledged, strIncidentStatusForTicketResolved);
            }
            else
            {
                // We have to capture the user who invoked the create event. Otherwise SCOM will throw an exception because the response xml message don't hold a user with admin rights
                if (this.WorkItemType == WorkItemTypes.New && !string.IsNullOrEmpty(xmlMessage.GetNodeValue("mm_message/mm_header/@username")))
                {
                    HandleIncdientUserName(xmlMessage.GetNodeValue("mm_message/mm_header/@username"));
                }
            }
        }
        #endregion

        #region IInteropItemToEA Member

        /// <summary>
        /// Converts the current workitem into a cross reference xml (inbound)
        /// </summary>
        /// <returns></returns>
        public CXMLMessage ConvertToXml()
        {
            // Any task other than incident creation produces the business event.
            switch (m_ConnectorTask)
            {
                case ConnectorTasks.SynchronizeLifecycleStatus:
                    {
                        return ConvertToXml_BusinessEvent();
                    }
                case ConnectorTasks.IncidentCreate:
                    {
                        return ConvertToXml_PlainInboundEvent();
                    }
                default:// SynchronizeLifecycleStatus
                    {
                        return ConvertToXml_BusinessEvent();
                    }
            }
        }

        #endregion

        #region IInteropItemFromEA Member

        /// <summary>
        /// Gets the external id
        /// </summary>
        public string ExternalId
        {
            // Guid.Empty gives the all-zero text form when no id was set.
            get
            {
                return this.Id.ToString();
            }
        }
        #endregion
    }
}
