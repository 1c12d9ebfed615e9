/*
 * Extends the 2007 alert with Groups and Classes event parameters. ParseFromXml reads them after
 * the base parse, and ConvertToXml appends them to the base message. When
 * SetAlertHistoryEntryValues runs on an Update alert, the history comment, resolver and resolution
 * state are captured in an AlertOpsMgrUpdateData object exposed through UpdateData.
 */
using System;
using System.Linq;
using Evtaria.Xml;
using Evtaria.Modules.MOMConnector.Alerts;

namespace Evtaria.Modules.MOMConnector.Alerts
{
    // New in Operations Manager 2012. Other versions can be derived from this class.
    public class AlertOpsMgr2012 : AlertOpsMgr2007
    {
        /// <summary>
        /// Stays null until SetAlertHistoryEntryValues runs on an Update alert, and each such call
        /// replaces it, so callers must check for null.
        /// </summary>
        private AlertOpsMgrUpdateData _updateData = null;

        public string Groups { get; set; }
        public string Classes { get; set; }

        public AlertOpsMgrUpdateData UpdateData { get { return _updateData; } }

        /// <summary>
        /// These names are the keys used both when reading parameters in ParseFromXml and when
        /// writing them in ConvertToXml.
        /// </summary>
        public class EAEventParameters2012 : AlertOpsMgr.EAEventParameters
        {
            public const string Groups = "Groups";
            public const string Classes = "Classes";
        }

        public AlertOpsMgr2012()
            : base()
        {
        }

        public override void ParseFromXml(CXMLMessage xmlMessage, string strConnectorName, byte resolutionState)
        {
            base.ParseFromXml(xmlMessage, strConnectorName, resolutionState);

            // The base parse runs for every message, but only headers of type "event" (matched
            // ignoring case) set Groups and Classes; any other type leaves them unchanged.
            if (!xmlMessage.GetNodeValue("mm_message/mm_header/@type").Equals("event", StringComparison.InvariantCultureIgnoreCase)) 
                return;

            XmlEventParameterCollection parameters = xmlMessage.GetEventParameters2();

            Groups = parameters.GetParamValue(EAEventParameters2012.Groups);
            Classes = parameters.GetParamValue(EAEventParameters2012.Classes);
        }

        public override CXMLMessage ConvertToXml(string strServiceFrom, string strMonitoringToolName)
        {
            CXMLMessage xmlMessage = base.ConvertToXml(strServiceFrom, strMonitoringToolName);
            XmlEventParameterCollection parameters = new XmlEventParameterCollection
            {
                ConvertTimesToUtcOnSetParam = false 
            };
            parameters.SetParamIfNotEmpty(EAEventParameters2012.Groups, Groups, XmlEventParameterTypes.Undefined);
            parameters.SetParamIfNotEmpty(EAEventParameters2012.Classes, Classes, XmlEventParameterTypes.Undefined);

            // The extra parameters are written after the base message has been built, so they sit
            // alongside whatever the base conversion produced.
            xmlMessage.PutEventParameters(parameters, true);

            return xmlMessage;
        }

        public override void SetAlertHistoryEntryValues(ref AlertHistoryEntry historyEntry)
        {
            base.SetAlertHistoryEntryValues(ref historyEntry);
            
            // This runs after the base call so it reads the comment the base has just set on the
            // entry.
            TryExtractSCOMUpdateInfo(historyEntry.Comment);
        }

        private void TryExtractSCOMUpdateInfo(string strAnnotation)
        {
            if (AlertType != AlertOpsMgr.AlertTypes.Update)
                return;

            // The resolver becomes the update's Owner, and the annotation is the history entry's
            // comment.
            _updateData = new AlertOpsMgrUpdateData(strAnnotation, ResolvedBy, ResolutionState);
        }
    }
}

namespace Evtaria.Modules.MOMConnector.Alerts
{
    public class AlertOpsMgrUpdateData
    {
        string m_strAnnotation = "";

        public string Annotation
        {
            get
            {
                return m_strAnnotation;
            }
            set
            {
                m_strAnnotation = value;
            }
        }

        string m_strOwner = "";
        public string Owner
        {
            get
            {
                return m_strOwner;
            }
        }

        byte m_byteResolutionState = 0;
        public byte ResolutionState
        {
            get
            {
                return m_byteResolutionState;
            }
        }

        /// <summary>
        /// This constructor leaves the annotation and owner as empty strings and the resolution
        /// state at 0.
        /// </summary>
        public AlertOpsMgrUpdateData()
        {
        }

        public AlertOpsMgrUpdateData(
            string strAnnotation,
            string strOwner,
            byte resolutionState)
        {
            this.m_strAnnotation = strAnnotation;
            this.m_strOwner = strOwner;
            this.m_byteResolutionState = resolutionState;
        }
    }
}
