/*
 * Holds one system message read from the database and derives further data from its XML payload.
 * Setting MsgData clears the earlier parsed forms and tries to load the new text as XML. For null,
 * empty or unparsable text, the parsed message stays null. ParseParameters depends on that parsed
 * message and on ServiceFrom: it finds the event provider for the sending service and keeps the
 * provider's parameters found in the XML whose trimmed values are not empty. InitFields builds
 * StatusField from EventType and Status, so those must be set before it is called.
 */
namespace Evtaria.Web.UI
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using global::Evtaria.DataAccess.EA.Database;
    using global::Evtaria.Xml;
    using global::Evtaria.DataAccess;
    using global::Evtaria.Configuration.Components;
    using global::Evtaria.Web.UI.Modules;
    using global::Evtaria.Web.UI.Policies;

    public class SystemMessage
    {
        #region Properties
        #region Data Collected from the Database
        public SystemMessageTypes MessageType
        {
            get;
            set;
        }

        public string EventType
        {
            get;
            set;
        }

        public string StatusDescription
        {
            get;
            set;
        }

        public string Status
        {
            get;
            set;
        }

        public string ServiceFrom
        {
            get;
            set;
        }

        public string ServiceTo
        {
            get;
            set;
        }

        public string ServerID
        {
            get;
            set;
        }

        public int MsgIndex
        {
            get;
            set;
        }

        public int ReferenceID
        {
            get;
            set;
        }
        
        public Nullable<DateTime> TimeStamp
        {
            get;
            set;
        }
        #endregion

        #region Data Collected by Parsing the XML Data
        public string MsgData
        {
            get
            {
                return this.m_strMsgData;
            }
            set
            {
                // The old parsed forms are cleared before parsing; otherwise, when the new text
                // fails to load, the previous document would remain and no longer match MsgData.
                this.m_strMsgData = value;
                this.MsgDataXml = null;
                this.MsgDataXMLMessage = null;
                this.ParseMsgData(value);
            }
        }

        public XmlDocument MsgDataXml
        {
            get;
            set;
        }

        public CXMLMessage MsgDataXMLMessage
        {
            get;
            set;
        }

        /// <summary>
        /// Collection of used predefined parameters.
        /// </summary>
        public Dictionary<EventParameter, string> Parameters
        {
            get;
            set;
        }
        #endregion
        #endregion

        public void InitFields()
        {
            this.SetStatusField();
        }

        private void SetStatusField()
        {
            // A new field is built on each call, so calling InitFields again replaces earlier
            // values.
            this.StatusField = new DataboundField();
            // Only OnTicketStatus events get an image URL and tooltip; for any other or null event
            // type, both stay unset.
            if (this.EventType != null && this.EventType.Equals("OnTicketStatus"))
            {
                MessageConverter oMessageConverter = new MessageConverter();
                this.StatusField.ImageUrl = oMessageConverter.GetMessageStatusImageUrl(this.Status);
                this.StatusField.ImageTooltip = oMessageConverter.GetMessageStatusFromStringTable(this.Status);
            }
        }

        #region Data Parsing
        /// <summary>
        /// Essential info for the statusbar
        /// </summary>
        public DataboundField StatusField
        {
            get;
            set;
        }

        /// <summary>
        /// Assumes the data to be XML and creates the XMLDocument
        /// </summary>
        /// <param name="strMsgData">the message data</param>
        private void ParseMsgData(string strMsgData)
        {
            XmlDocument oXmlDocument = null;
            if (!String.IsNullOrEmpty(strMsgData))
            {
                // The document is assigned only after LoadXml succeeds. The empty catch swallows
                // any exception, from loading or from building the CXMLMessage, so setting MsgData
                // does not throw on bad input.
                oXmlDocument = new XmlDocument();
                try
                {
                    oXmlDocument.LoadXml(strMsgData);
                    this.MsgDataXml = oXmlDocument;
                    this.MsgDataXMLMessage = new CXMLMessage(oXmlDocument);
                }
                catch { }
            }
        }

        /// <summary>
        /// If the inner data is an XML document, this method extracts all predefined parameters inside.
        /// </summary>
        public void ParseParameters()
        {
            // Reset first, so Parameters is an empty dictionary rather than null or stale when no
            // parsed message exists.
            this.Parameters = new Dictionary<EventParameter, string>();

            if (this.MsgDataXMLMessage == null)
            {
                return;
            }

            Dictionary<EventParameter, string> dict = new Dictionary<EventParameter, string>();
            String strModuleName = CXMLMessage.GetModuleName(this.ServiceFrom);
            String strServiceName = CXMLMessage.GetServiceName(this.ServiceFrom);
            String strMQName = CXMLMessage.GetMQName(this.ServiceFrom);

            // ServiceFrom is dereferenced here when no module name was found, so it must not be
            // null. For a "//q:" address, every component whose ModulePath occurs in ServiceFrom,
            // ignoring case, is a match, and the last match wins.
            if (String.IsNullOrEmpty(strModuleName) && this.ServiceFrom.StartsWith("//q:"))
            {
                foreach (ComponentInformation component in ComponentManagerProxy.Instance.GetAllComponents().Values)
                {
                    if (this.ServiceFrom.IndexOf(component.ModulePath, StringComparison.InvariantCultureIgnoreCase) != -1)
                    {
                        strModuleName = component.Name;
                    }
                }
            }

            // The sending service's GUID from the message header is passed to the provider lookup
            // together with the names derived above.
            string strServiceGuid = this.MsgDataXMLMessage.GetNodeValue(@"mm_message/mm_header/@service_from_guid");

            EventProvider oEventProvider = EventProviderManager.GetEventProviderByModuleService(strServiceName, strServiceGuid, strModuleName,
                        strMQName, false);
            if (oEventProvider != null)
            {
                List<EventParameter> collEPs = EventParameterManager.GetEventParametersForProvider(oEventProvider, null, true);
                foreach (EventParameter oEventParameter in collEPs)
                {
                    // A parameter is kept only when its ParameterXPath node exists in the message.
                    // The parameter whose XPath is the header's service_from attribute is skipped.
                    if (this.MsgDataXMLMessage.HasNode(oEventParameter.ParameterXPath) && !oEventParameter.XPath.Equals("mm_message/mm_header/@service_from"))
                    {
                        String strValue = this.MsgDataXMLMessage.GetNodeValue(oEventParameter.ParameterXPath);

                        long lActiveTime;
                        // For the OPCConnector provider's ActiveTime, a numeric value is read as
                        // DateTime ticks and shown as short date plus short time in the current
                        // culture. For example, 0 becomes midnight on 1 January of year 1.
                        // Non-numeric values stay as they are, and ticks outside DateTime's range
                        // throw ArgumentOutOfRangeException.
                        if (oEventParameter.Name.Equals("ActiveTime") && oEventProvider.Name.Equals("OPCConnector") &&
                            Int64.TryParse(strValue, out lActiveTime))
                        {
                            var theTime = new DateTime(lActiveTime);
                            strValue = theTime.ToShortDateString() + " " + theTime.ToShortTimeString();
                        }

                        // Dictionary.Add throws ArgumentException if the provider's list yields an
                        // equal parameter twice.
                        dict.Add(oEventParameter, strValue);
                    }
                }
            }

            // Second pass: values are trimmed and kept only if non-empty, so " 5 " becomes "5"
            // while null and "   " are dropped.
            Dictionary<EventParameter, string> dictFilteredParameters = new Dictionary<EventParameter, string>();
            foreach (EventParameter oEventParameter in dict.Keys)
            {
                string strValue = dict[oEventParameter];
                if (strValue != null)
                {
                    strValue = strValue.Trim();
                }

                if (!String.IsNullOrEmpty(strValue))
                {
                    dictFilteredParameters.Add(oEventParameter, strValue);
                }
            }

            // Assigned only at the end, so if an exception is thrown earlier, Parameters remains
            // the empty dictionary set at the start.
            this.Parameters = dictFilteredParameters;
        }
        #endregion

        #region private member
        /// <summary>
        /// Backing store for MsgData; the parsed XML properties are derived from it in the setter.
        /// </summary>
        private String m_strMsgData;
        #endregion
    }
}
