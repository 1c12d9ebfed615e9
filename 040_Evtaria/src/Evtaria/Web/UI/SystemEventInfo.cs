/*
 * Turns one MMEVENT record into display strings for a system-events grid. Severity text and image
 * come from the alert type, the source from the sending service or module, and the timestamp is
 * formatted for the current user. The message text is HTML-encoded, and it is first shortened to
 * fit the Description column when a grid is given. When the event's message data loads as XML,
 * status, status code, change marker and a server ID are read from fixed paths under
 * mm_message/mm_info; otherwise those strings stay empty. Triggered policies are copied into a
 * list this object owns.
 */
namespace Evtaria.Web.UI
{
    using System;
    using System.Collections.Generic;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using global::Evtaria.DataAccess.EA.Database;
    using global::Evtaria.DataAccess;

    public class SystemEventInfo : ViewInfo
    {
        public SystemEventInfo(MMEVENT evt, GridView gridView, string strViewDetailsUrl)
        {
            this.Data = evt;
            this.ID = evt.ID;
            this.Severity = SystemEventsManager.GetImageTooltip(evt.ALERTTYPE);
            this.SeverityImageUrl = SystemEventsManager.GetImageUrl(evt.ALERTTYPE);
            this.Source = Evtaria.Web.UI.Modules.ModulePathManager.GetServiceOrModuleDisplay(evt.SERVICEFROM).GetDisplayText();
            this.Timestamp = DateTimeManager.CreateForUser().GetDateTimeDisplayString(evt.MSGTIMESTAMP);
            // Without a grid there is no column width to fit to, so the full text is used and no
            // tooltip is set.
            if (gridView != null)
            {
                string displayText;
                // Fitting happens before HTML encoding, so the width is judged on the raw text.
                // The tooltip gets the full, unencoded message.
                this.Description = GetStringValue(TextSizer.GetTextToFit(gridView, (int)SystemEventsGridViewColumnIndex.Description, evt.MSGTEXT, out displayText));
                this.DescriptionTooltip = evt.MSGTEXT;
            }
            else
            {
                this.Description = GetStringValue(evt.MSGTEXT);
            }
            this.Server = evt.SERVERID;
            // A null error code shows as an empty string; a code of 42 shows as "42".
            this.Code = evt.ERRORCODE == null ? "" : evt.ERRORCODE.Value.ToString();

            if (evt.TriggeredPolicies != null && evt.TriggeredPolicies.Count > 0)
            {
                // AddRange copies the references into this object's own list, so later changes to
                // the record's collection do not change this list.
                this.m_listTriggeredPolicies.AddRange(evt.TriggeredPolicies);
            }

            // Defaults are set first so these fields are empty strings, not null, when the message
            // data is missing, fails to load, or lacks the attributes.
            this.Status = "";
            this.StatusCode = "";
            this.StatusChanged = "";
            if (!String.IsNullOrEmpty(evt.MSGDATA))
            {
                var oXMLMessage = new global::Evtaria.Xml.CXMLMessage();
                if (oXMLMessage.SetXml(evt.MSGDATA))
                {
                    // The null-coalescing operator turns a missing attribute into an empty string.
                    this.Status = oXMLMessage.GetNodeValue("mm_message/mm_info/service_status/@status") ?? "";
                    this.StatusCode = oXMLMessage.GetNodeValue("mm_message/mm_info/service_status/@statuscode") ?? "";
                    this.StatusChanged = oXMLMessage.GetNodeValue("mm_message/mm_info/service_status/@changed") ?? "";
                    // ServerID is only assigned here, so it stays 0 when no XML was loaded. It is
                    // separate from Server, which comes from the record's SERVERID column.
                    this.ServerID = oXMLMessage.GetNodeIntValue(@"mm_message/mm_info/@serverid");
                }
            }

            this.DetailsUrl = strViewDetailsUrl;
        }

        public string Severity { get; set; } //Describes the severity of the alert
        public string SeverityImageUrl { get; set; } //The image url of the severity for grid view
        public string Timestamp { get; set; }
        public string Source { get; set; }  //Where the alert comes from
        public string Code { get; set; }
        public string Description { get; set; }
        public string DescriptionTooltip { get; set; }
        public string Server { get; set; }
        public int ServerID { get; set; }
        public string DetailsUrl { get; set; }  //Link to the details view
        public MMEVENT Data { get; set; }  //Underlying database record
        public int ID { get; set; }
        public string Status { get; set; }
        public string StatusCode { get; set; }
        public string StatusChanged { get; set; }
        //holds data about the triggered policies
        public List<global::Evtaria.DataAccess.EA.Policies.PolicyTriggerInfo> TriggeredPolicies
        {
            get
            {
                return this.m_listTriggeredPolicies;
            }
        }

        /// <summary>
        /// Null becomes an empty string; any other value is HTML-encoded, so "a&lt;b" becomes
        /// "a&amp;lt;b".
        /// </summary>
        private string GetStringValue(string strValue)
        {
            if (strValue == null)
            {
                return "";
            }
            else
            {
                return global::System.Web.HttpUtility.HtmlEncode(strValue);
            }
        }

        #region private members
        /// <summary>
        /// Created with the object and exposed only through a getter, so callers can change the
        /// list's contents but cannot replace the list.
        /// </summary>
        private List<global::Evtaria.DataAccess.EA.Policies.PolicyTriggerInfo> m_listTriggeredPolicies = new List<global::Evtaria.DataAccess.EA.Policies.PolicyTriggerInfo>();
        #endregion
    }
}
