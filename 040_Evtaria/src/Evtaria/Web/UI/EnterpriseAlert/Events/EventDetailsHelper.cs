/*
 * Fills an MMTable with the details of one event and builds a panel that renders a message's raw
 * XML. The event is loaded by id from the events data manager, or from the inbound message table
 * when the inbound flag is set. Its XML payload is parsed, the page header text and severity are
 * chosen, and the event provider is resolved from a stored id or from the message's service_from
 * address. The provider's parameter values are then written as property rows, followed by
 * triggered policies and attachment links. The DateTimeManager property, when set, formats the
 * timestamp row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Evtaria.Xml;
using System.Web.UI;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls.MessageMasterTable;
using Evtaria.Common;
using Evtaria.Web.UI.Modules;
using Evtaria.Web.Security.EnterpriseAlert;
using System.Web.UI.WebControls;
using Evtaria.Web.UI.Policies;
using Evtaria.DataAccess.EA.Policies;
using Evtaria.Web.UI.Roles;
using Evtaria.Web.Helper;
using System.Xml.Xsl;
using System.Globalization;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Web.UI.Controls;
using static EAPortal.Data.MMEA;
using EAPortal.Data.MMEATableAdapters;
using Evtaria.DataAccess.EA;
using Evtaria.Models.Profiles;
using Evtaria.DataAccess.EA.AccessControl;

namespace Evtaria.Web.UI.EnterpriseAlert.Events
{
    /// <summary>
    /// Class which provides details about an MM alert.
    /// </summary>
    public class EventDetailsHelper
    {
        /// <summary>
        /// Maximum length of a displayed policy name.
        /// </summary>
        private const int MAX_MODULEADDRESS_LENGTH_DETAIL = 80;

        /// <summary>
        /// Maximum length of a message line.
        /// </summary>
        private const int MAX_MESSAGE_LINE_LENGTH_DETAIL = 90;

        #region Constants
        /// <summary>
        /// ID Attribute for Table containing raw message data.
        /// </summary>
        private const string ID_TABLE_MESSAGE_XML = "TableXMLMsgSrc";
        /// <summary>
        /// ID Attribute of MenuItem which shows or hides  XML-Message-Source.
        /// </summary>
        private const string ID_MENUITEM_SHOWHIDE_MESSAGE_XML = "MenuItemXMLMsgSrc";
        /// <summary>
        /// ID Attribute of MenuItem which opens the policy create page with source xml message.
        /// </summary>
        private const string ID_MENUITEM_CREATE_POLICY = "CreatePolicy";

        /// <summary>
        /// Style class of div container containing xml-message data.
        /// </summary>
        private const string CLASS_DIV_XML_MSG_DETAILS = "XmlMessageDetails";
        #endregion Constants

        /// <summary>
        /// Optional formatter for the event timestamp row. When it is null, the row falls back to
        /// the server culture's short date and short time. It is separate from the per-user manager
        /// that formats DateTime parameter values.
        /// </summary>
        public DateTimeManager DateTimeManager { get; set; }

        /// <summary>
        /// Gets the details of a single event.
        /// </summary>
        /// <param name="iEventID">The event id.</param>
        public void DisplaySingleEventDetails(MMTable mmTable, int? iEventID, bool bShowMoreDetails, out string strDisplayHeader, out PageHeaderInfoType pageHeaderInfoType)
        {
            // The title is set here, before delegating, because DisplayEventDetails changes only
            // the paging info of the description header, not its title.
            mmTable.DescriptionHeader.Title = Resources.StringTable.TABLE_HEADER_TEXT_EVENT_DETAILS;
            string strMsgData;
            // Always takes the events lookup path: it is not inbound, not triggering, and does not
            // use the event id flag. The raw message data returned through strMsgData is
            // discarded.
            DisplayEventDetails(mmTable, iEventID, bShowMoreDetails, out strDisplayHeader, out pageHeaderInfoType, false, out strMsgData, false, false);
        }

        /// <summary>
        /// Displays the event details.
        /// </summary>
        /// <param name="m_mmTable">The M_MM table.</param>
        /// <param name="iEventID">The i EVENT ID.</param>
        /// <param name="bShowMoreDetails">if set to <c>true</c> [b show more details].</param>
        /// <param name="pageHeaderInfoType">Type of the page header info.</param>
        /// <param name="strDisplayHeader">The STR display header.</param>
        /// <param name="bInboundSource">if set to <c>true</c> [b inbound source].</param>
        /// <param name="strMsgData">The STR MSG data.</param>
        /// <param name="bTriggering">if set to <c>true</c> [b triggering].</param>
        /// <param name="bUseEventID">if set to <c>true</c> [b use event ID].</param>
        private void DisplayEventDetails(MMTable m_mmTable, int? iEventID, bool bShowMoreDetails, out string strDisplayHeader, out PageHeaderInfoType pageHeaderInfoType, bool bInboundSource, out string strMsgData, bool bTriggering, bool bUseEventID)
        {
            // With no current identity, userInfo stays null. It is dereferenced unconditionally by
            // the events lookup below.
            MMIdentity mmIdentity = MMIdentity.Current;
            UserInfo userInfo = (mmIdentity != null) ? mmIdentity.UserInfo : null;

            //Setting the return values of the method by default
            strDisplayHeader = null;
            // Every out parameter gets a default first, so the method can return on any path with
            // the header null and Info severity until a branch below overrides them.
            pageHeaderInfoType = PageHeaderInfoType.Info;
            bool bMessageFound = false;
            strMsgData = null;

            //Declare output parameters
            string strEventName = string.Empty;
            string strEventMessage = string.Empty;
            string strEventStatus = string.Empty;
            string strServiceFrom = null;
            string strServiceTo = null;
            string strSDESClass = null;
            string strWorkstationID = null;
            int iEventOutputID = 0;
            // MaxValue marks "no timestamp". The timestamp row is only written when a message was
            // found, and then this value has been replaced.
            DateTime dtTimestamp = DateTime.MaxValue;
            EventProvider eventProvider = null;
            int? eventProviderID = null;
            EAEvent eventInfo = null;

            //Prepare the data depending on the alert category
            if (iEventID != null && iEventID != 0)
            {
                // Only a non-null, non-zero id reaches the lookups. For null or zero,
                // bMessageFound stays false and the "not found" header is produced.
                if (bInboundSource)
                {
                    // The adapter is disposed by the using block once the row values have been
                    // copied into locals.
                    using (MMINBOUNDTableAdapter ta = new MMINBOUNDTableAdapter())
                    {
                        MMINBOUNDDataTable tab = ta.GetDataByMSGINDEX(iEventID.Value);
                        // Only the first row returned for the message index is used. An empty
                        // result leaves bMessageFound false.
                        if (tab.Count > 0)
                        {
                            bMessageFound = true;
                            // Inbound rows carry no event name, status or provider id, so those
                            // locals keep their defaults. The OnTicketStatus rows and
                            // stored-provider lookup are then skipped.
                            MMINBOUNDRow msg = tab[0];
                            strMsgData = msg.MSGDATA;
                            strServiceFrom = msg.SERVICEFROM;
                            strServiceTo = msg.SERVICETO;
                            dtTimestamp = msg.MSGTIMESTAMP;
                            iEventOutputID = msg.MSGINDEX;
                            strWorkstationID = msg.SERVERID;
                        }
                    }
                }
                else
                {
                    // The lookup is scoped to the current user's id and global-admin flag, so an
                    // event the user may not see comes back as null and is reported as not found.
                    eventInfo = Evtaria.DataAccess.EA.Events.EventsDataManager.GetEventDetailsById(iEventID.Value, userInfo.Id, userInfo.IsGlobalAdmin());

                    if (eventInfo != null)
                    {
                        bMessageFound = true;

                        strEventName = eventInfo.EventName;
                        strEventMessage = eventInfo.StatusText;
                        strEventStatus = eventInfo.Status;
                        strMsgData = eventInfo.MsgData;
                        strServiceFrom = eventInfo.ServiceFrom;
                        strServiceTo = eventInfo.ServiceTo;
                        dtTimestamp = eventInfo.Timestamp;
                        iEventOutputID = eventInfo.EventID;
                        strWorkstationID = eventInfo.ServerID;
                        // A stored provider id lets the provider be fetched directly later,
                        // instead of being inferred from service_from.
                        eventProviderID = eventInfo.EventProviderID;
                    }
                }
            }

            //Operation specific work
            m_mmTable.TableControlsToAppend = MMTable.TableControls.NoControls;

            // A CSS class the caller set beforehand is kept. The secondary dynamic view class is
            // applied only when none is present.
            string strCssClass = m_mmTable.CssClass;

            if (string.IsNullOrEmpty(strCssClass))
            {
                m_mmTable.CssClass = FundamentalBasePage.CSS_CLASS_TABLE_SECONDARY_VIEW_DYN;
            }

            // Paging information is switched off because the table holds a single record's
            // properties.
            m_mmTable.DescriptionHeader.PagingInfos = DescriptionHeader.PagingInformations.None;

            bool bXmlDataValid = false;
            XmlDocument xmlDocument = null;

            if (bMessageFound && !string.IsNullOrEmpty(strMsgData))
            {
                xmlDocument = new XmlDocument();
                // Setting the resolver to null stops LoadXml from fetching external DTDs or
                // entities referenced by the message.
                xmlDocument.XmlResolver = null;
                // Any exception from parsing is swallowed and only marks the payload invalid. A
                // found event with malformed XML then gets the "event invalid" error header and no
                // property rows.
                try
                {
                    xmlDocument.LoadXml(strMsgData);
                    bXmlDataValid = true;
                }
                catch
                {
                    bXmlDataValid = false;
                }
            }

            // This text is what the table shows when the steps below add no rows, for example when
            // the event was not found.
            m_mmTable.MessageOnEmptyTable = Resources.StringTable.TABLE_HEADER_TEXT_EVENT_NO_PROPERTIES;

            // Header selection: not found gives Info severity when triggering and Error otherwise.
            // Found with unparseable XML gives Error. Found with valid XML gives the triggering or
            // plain "found" text with Info.
            if (!bMessageFound)
            {
                if (bTriggering)
                {
                    strDisplayHeader = Resources.StringTable.PAGE_HEADER_TRIGGER_EVENT_NOT_FOUND;
                    pageHeaderInfoType = PageHeaderInfoType.Info;
                }
                else
                {
                    strDisplayHeader = Resources.StringTable.PAGE_HEADER_TRIGGER_EVENT_NOT_FOUND;
                    pageHeaderInfoType = PageHeaderInfoType.Error;
                }
            }
            else
            {
                if (!bXmlDataValid)
                {
                    strDisplayHeader = Resources.StringTable.PAGE_HEADER_EVENT_INVALID;
                    pageHeaderInfoType = PageHeaderInfoType.Error;
                }
                else
                {
                    if (bTriggering)
                    {
                        strDisplayHeader = Resources.StringTable.PAGE_HEADER_TRIGGER_EVENT_FOUND;
                        pageHeaderInfoType = PageHeaderInfoType.Info;
                    }
                    else
                    {
                        strDisplayHeader = Resources.StringTable.PAGE_HEADER_EVENT_FOUND;
                        pageHeaderInfoType = PageHeaderInfoType.Info;
                    }
                }
            }

            // The rows below are built only for a found event with valid XML. Otherwise the table
            // stays empty apart from its header settings.
            string strAttachmentPaths = string.Empty;
            if (bMessageFound && bXmlDataValid)
            {
                CXMLMessage xml = new CXMLMessage(xmlDocument);
                strAttachmentPaths = xml.GetAttachmentPaths();
                Dictionary<EventParameter, string> lstParameters = new Dictionary<EventParameter, string>();

                // A stored provider id takes precedence. If that lookup returns null, the
                // module/service resolution below is still attempted.
                if (eventProviderID != null)
                {
                    eventProvider = EventProviderManager.GetEventProviderByID(eventProviderID.Value);
                }

                // Without a stored provider id, the provider is resolved from the module and
                // service in service_from.
                if (eventProvider == null)
                {
                    //Build hyperlink for paramters
                    string strModuleName = CXMLMessage.GetModuleName(strServiceFrom);
                    // Module, service and queue names are parsed from the service_from address,
                    // which may be null for events whose record lacks it.
                    string strServiceName = CXMLMessage.GetServiceName(strServiceFrom);
                    string strQueueName = CXMLMessage.GetMQName(strServiceFrom);

                    // The module name is refined against registered modules only for queue
                    // addresses, i.e. those starting with "//q:".
                    if (!string.IsNullOrEmpty(strModuleName) && strServiceFrom.StartsWith("//q:"))
                    {
                        List<ModuleUIInfo> lstModules = ModuleManager.GetModules();
                        if (lstModules != null)
                        {
                            // First choice is a module whose queue name and module name both match
                            // case-insensitively.
                            ModuleUIInfo moduleInfo = lstModules.FirstOrDefault(m => strQueueName.Equals(m.QueueName, StringComparison.InvariantCultureIgnoreCase) && strModuleName.Equals(m.ModuleName, StringComparison.InvariantCultureIgnoreCase));

                            if (moduleInfo == null)
                            {
                                // Fallback: the first module whose component ModulePath appears
                                // anywhere in service_from, ignoring case.
                                moduleInfo = lstModules.FirstOrDefault(
                                    m => m.ComponentInformation != null
                                    && !(strServiceFrom.IndexOf(m.ComponentInformation.ModulePath,
                                                                StringComparison.InvariantCultureIgnoreCase) == -1));
                            }

                            if (moduleInfo != null)
                            {
                                // The registered module's name replaces the parsed one, so the
                                // provider lookup uses the name as configured.
                                strModuleName = moduleInfo.ModuleName;
                            }
                        }
                    }

                    // The service_from_guid header attribute is passed with the names, so the
                    // provider lookup can also match on it.
                    string strServiceFromGuid = xml.GetNodeValue("mm_message/mm_header/@service_from_guid");

                    eventProvider = EventProviderManager.GetEventProviderByModuleService(strServiceName, strServiceFromGuid, strModuleName, strQueueName, false);
                }

                if (eventProvider != null)
                {
                    // Per-user manager used only to reformat DateTime parameter values. It is
                    // distinct from the DateTimeManager property that formats the timestamp row.
                    DateTimeManager dateTimeManager = DateTimeManager.CreateForUser();

                    // Typed values from the event's param elements, indexed by parameter name.
                    XmlEventParameterCollection eventParameters = xml.GetEventParameters2();

                    // The provider's configured parameter definitions decide which values are
                    // shown and in what order they are collected.
                    List<EventParameter> params1 = EventParameterManager.GetEventParametersForProvider(eventProvider, null, false);

                    foreach (EventParameter ep in params1)
                    {
                        string strXPath = ep.XPath;
                        if (string.IsNullOrEmpty(strXPath))
                        {
                            // With no configured XPath, the parameter is looked up by name among
                            // the event params. For a parameter named Host the path becomes
                            // mm_message/mm_event/param[@name="Host"]/value.
                            strXPath = string.Format("mm_message/mm_event/param[@name=\"{0}\"]/value", ep.Name);
                        }
                        string value = null;

                        // Event-param paths are read from the typed collection so the parameter
                        // type is known. If the name is missing there, the else branch tries the
                        // XPath directly against the document.
                        if (strXPath.StartsWith("mm_message/mm_event/param") && (eventParameters[ep.Name] != null))
                        {
                            var val = eventParameters[ep.Name];
                            value = val.Value;
                            // Only DateTime-typed values in exactly "yyyy-MM-dd HH:mm:ss" form are
                            // reformatted, and they are read as UTC. Any other text is shown
                            // unchanged.
                            if (!string.IsNullOrEmpty(value) && val.Type == XmlEventParameterTypes.DateTime && dateTimeManager != null && DateTime.TryParseExact(value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var dt))
                            {
                                value = dateTimeManager.GetDateTimeDisplayString(dt);
                            }
                        }
                        else
                        {
                            // The service_from attribute is excluded because it already has its
                            // own row. A path not present in the message leaves value null.
                            if (xml.HasNode(strXPath) && !strXPath.Equals("mm_message/mm_header/@service_from"))
                            {
                                // For the OPCConnector provider, ActiveTime holds a tick count.
                                // The parsed long is turned into a DateTime and shown as short
                                // date plus short time. A non-numeric value is shown as read.
                                if (ep.Name.Equals("ActiveTime") && eventProvider.Name.Equals("OPCConnector"))
                                {
                                    value = xml.GetNodeValue(strXPath);
                                    long timeStamp;

                                    if (long.TryParse(value, out timeStamp))
                                    {
                                        DateTime dateTime = new DateTime(timeStamp);
                                        value = dateTime.ToShortDateString() + " " + dateTime.ToShortTimeString();
                                    }
                                }
                                else
                                {
                                    value = xml.GetNodeValue(strXPath);
                                }
                            }
                        }

                        // Null or empty values are dropped, so a configured parameter with no
                        // value in this message produces no row.
                        if (!string.IsNullOrEmpty(value))
                        {
                            lstParameters.Add(ep, value);
                        }
                    }
                }

                // The helper appends rows to the table. The property/value header must be added
                // before any row.
                MMTableHelper mmHelper = new MMTableHelper(m_mmTable);
                mmHelper.AddPropertyValueHeader();
                MessageConverter converter = new MessageConverter();

                //Add all known attributes (if available)
                if (iEventOutputID > 0)
                {
                    // The id row appears only for a positive id, which holds whenever a record was
                    // found by a non-zero id.
                    mmHelper.AddPropertyValueRow(Resources.StringTable.MATCHFIELD_EVENT_ID, iEventOutputID.ToString(), true);
                }

                //Add other information separately
                string ticketId = xml.GetNodeValue("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value");

                // A provider parameter whose display name equals the external-alert label is taken
                // out of the list, so that label appears once. Its value is used only when the
                // meta ExternalTicketID item is empty.
                EventParameter externalAlertParameter = lstParameters.Keys.FirstOrDefault(p => p.ParameterDisplayName == Resources.StringTable.MATCHFIELD_EXTERNAL_ALERT_ID);
                if (externalAlertParameter != null)
                {
                    if (string.IsNullOrEmpty(ticketId))
                    {
                        ticketId = lstParameters[externalAlertParameter];
                    }
                    lstParameters.Remove(externalAlertParameter);
                }

                // This row is added whether or not a ticket id was found.
                mmHelper.AddPropertyValueRow(Resources.StringTable.MATCHFIELD_EXTERNAL_ALERT_ID, ticketId, true);

                // Service addresses are shown in their module or service display form rather than
                // as the raw address.
                string sValue = ModulePathManager.GetServiceOrModuleDisplay(strServiceFrom);
                mmHelper.AddPropertyValueRow(Resources.StringTable.MESSAGE_PROPERTY_SERVICE_FROM, sValue, true);

                sValue = ModulePathManager.GetServiceOrModuleDisplay(strServiceTo);
                mmHelper.AddPropertyValueRow(Resources.StringTable.MESSAGE_PROPERTY_SERVICE_TO, sValue, true);

                // With the property set, the timestamp is shown through the manager's display
                // string. Otherwise the server culture's short date and time are joined with a
                // space.
                if (this.DateTimeManager != null)
                {
                    mmHelper.AddPropertyValueRow(Resources.StringTable.MESSAGE_PROPERTY_TIMESTAMP, this.DateTimeManager.GetDateTimeDisplayString(dtTimestamp), true);
                }
                else
                {
                    mmHelper.AddPropertyValueRow(Resources.StringTable.MESSAGE_PROPERTY_TIMESTAMP, string.Format("{0} {1}", dtTimestamp.ToShortDateString(), dtTimestamp.ToShortTimeString()), true);
                }

                // Status image and error text rows exist only for OnTicketStatus events. Inbound
                // messages leave the event name empty and skip them.
                if (strEventName.Equals("OnTicketStatus"))
                {
                    mmHelper.AddPropertyValueRow(Resources.StringTable.MESSAGE_PROPERTY_STATUS, converter.GetMessageStatusImage(strEventStatus));
                    mmHelper.AddPropertyValueRow(Resources.StringTable.MESSAGE_PROPERTY_ERROR_DESCRIPTION, strEventMessage, true);
                }

                // In EntAl it's possible to show the workstationID.
                mmHelper.AddPropertyValueRow(Resources.StringTable.MESSAGE_PROPERTY_WORKSTATIONID, strWorkstationID, true);

                // Remaining provider parameters are written after the fixed rows, each under its
                // display name.
                foreach (EventParameter ep in lstParameters.Keys)
                {
                    string strParamValue = lstParameters[ep];

                    mmHelper.AddPropertyValueRow(ep.ParameterDisplayName, strParamValue, true);
                }

                //Add triggered policies
                if (iEventID != null && eventInfo != null && eventInfo.TriggeredPolicies != null && eventInfo.TriggeredPolicies.Count > 0)
                {

                    // Triggered policies are listed alphabetically by policy name, all within one
                    // cell.
                    var orderedPolicies = eventInfo.TriggeredPolicies.OrderBy(i => i.PolicyName);

                    // One cell collects every policy entry. Each entry is a link or label, an
                    // optional status label and a line break.
                    TableCell cl = new TableCell();

                    foreach (PolicyTriggerInfo info in orderedPolicies)
                    {
                        // The edit page URL carries the policy id as its id request parameter.
                        List<RequestParam> parameters = new List<RequestParam>() { new RequestParam(RequestParam.ReqParams.id, info.PolicyId.ToString()) };
                        string policyEditLink = WebIOHelper.GetInstance().GetCompiledRequestUrl(parameters, "~/pages/PolicyAlertsEdit.aspx");


                        // The shown name is cut at the rear to 80 characters. The untruncated name
                        // goes into the tooltip.
                        string policyName = global::StringFormatter.ToMaxLengthStringCutRear(info.PolicyName, MAX_MODULEADDRESS_LENGTH_DETAIL);
                        // The state id of the current request URL is added as the referstate
                        // parameter of the edit link.
                        string guid = PageState.GetStateID(System.Web.HttpContext.Current.Request.Url);
                        policyEditLink = WebIOHelper.GetInstance().
                            AddRequestParameterToURI(policyEditLink, "referstate", guid);

                        // A link is rendered only for an authenticated identity with permission to
                        // edit this triggered policy. Everyone else sees the name as plain text.
                        if (mmIdentity != null
                            && mmIdentity.IsAuthenticated
                            && RoleManager.HasEditTriggeredPolicyPermissions(mmIdentity.UserInfo, info))
                        {
                            HyperLink hyperLink = new HyperLink();
                            hyperLink.NavigateUrl = policyEditLink;
                            hyperLink.Text = policyName;
                            hyperLink.ToolTip = info.PolicyName;
                            hyperLink.CssClass = "DefaultHyperLink";
                            cl.Controls.Add(hyperLink);
                        }
                        else
                        {
                            Label label = new Label();
                            label.Text = policyName;
                            label.ToolTip = info.PolicyName;
                            cl.Controls.Add(label);
                        }

                        // When the trigger status maps to a non-empty text, it is appended in
                        // parentheses with its own TriggerStatus style.
                        string triggerStatusText = PolicyUIManager.GetTriggerStatusText(info.TriggerStatus);

                        if (!string.IsNullOrEmpty(triggerStatusText))
                        {
                            triggerStatusText = string.Format(" ({0})", triggerStatusText);
                            Label l = new Label();
                            l.CssClass = "TriggerStatus";
                            l.Text = triggerStatusText;
                            cl.Controls.Add(l);
                        }

                        // Each policy entry ends with a line break, so entries stack vertically in
                        // the cell.
                        cl.Controls.Add(new LiteralControl("<br/>"));
                    }

                    // The assembled cell becomes the value of the triggered-policies row.
                    mmHelper.AddPropertyValueRow(Resources.StringTable.EVENTS_PROPERTY_TRIGGERED_POLICIES, cl);
                }

                if (!string.IsNullOrEmpty(strAttachmentPaths))
                {
                    TableCell attachmentcell = new TableCell();
                    foreach (string strAttachmentPath in converter.GetListAttachments(strAttachmentPaths))
                    {
                        // The link text is the URL-decoded file name after the last slash or
                        // backslash. For example "files%2Freport.pdf" decodes to
                        // "files/report.pdf", separator index 5, giving "report.pdf". A separator
                        // at index 0 is kept, so "/a.txt" stays as is.
                        string decoded = System.Web.HttpUtility.UrlDecode(strAttachmentPath);
                        int i = decoded.LastIndexOfAny(new char[] { '/', '\\' });
                        if (i > 0)
                        {
                            decoded = decoded.Substring(i + 1);
                        }
                        // The link target is the raw, undecoded path, and only when
                        // IsAttachmentUrlAllowed accepts it. Otherwise NavigateUrl is empty while
                        // the file name text is still shown. Links open in a new window.
                        attachmentcell.Controls.Add(
                            new HyperLink()
                            {
                                Text = decoded,
                                NavigateUrl = IsAttachmentUrlAllowed(strAttachmentPath) ? strAttachmentPath : string.Empty,
                                CssClass = "DefaultHyperLink",
                                Target = "_blank"
                            });
                        // A line break separates the attachment links within the single
                        // attachments cell.
                        attachmentcell.Controls.Add(new LiteralControl("<br />"));
                    }

                    mmHelper.AddPropertyValueRow(Resources.StringTable.MESSAGE_PROPERTY_ATTACHMENTS, attachmentcell);
                }
            }
        }

        /// <summary>
        /// Determines whether an attachment path may be used as a hyperlink target
        /// (relative paths and http, https, ftp or file locations).
        /// </summary>
        private static bool IsAttachmentUrlAllowed(string strUrl)
        {
            Uri uri;
            // Null, empty or unparsable strings are rejected before any scheme check.
            if (string.IsNullOrEmpty(strUrl) || !Uri.TryCreate(strUrl, UriKind.RelativeOrAbsolute, out uri))
            {
                return false;
            }
            if (!uri.IsAbsoluteUri)
            {
                // A relative string is accepted when it has no colon, or when a slash, backslash,
                // question mark or hash comes before the first colon. For "dir/x:y" the separator
                // is at 3 and the colon at 5, so it is accepted. A colon before any separator
                // rejects it.
                int colon = strUrl.IndexOf(':');
                int separator = strUrl.IndexOfAny(new char[] { '/', '\\', '?', '#' });
                return colon < 0 || (separator >= 0 && separator < colon);
            }
            // Absolute URIs pass only with the http, https, ftp or file scheme. A mailto URI, for
            // example, returns false.
            return uri.Scheme == Uri.UriSchemeHttp
                || uri.Scheme == Uri.UriSchemeHttps
                || uri.Scheme == Uri.UriSchemeFtp
                || uri.Scheme == Uri.UriSchemeFile;
        }

        /// <summary>
        /// Gets the message XML.
        /// </summary>
        /// <param name="strXml">String xml.</param>
        /// <returns></returns>
        public Control GetMessageXmlControl(string strXml, string strControlID)
        {
            // Delegates with bVisible false, so the returned table starts hidden.
            return GetMessageXmlControl(strXml, strControlID, false);
        }

        /// <summary>
        /// Gets the message XML.
        /// </summary>
        /// <param name="strXml">String xml.</param>
        ///  /// <param name="bVisible">If set to true; make message XML visible</param>
        /// <returns></returns>
        public Control GetMessageXmlControl(string strXml, string strControlID, bool bVisible)
        {
            MessageConverter converter = new MessageConverter();
            Table tableControl = new Table();
            // The control id is used as both the table's id and its class attribute.
            tableControl.Attributes.Add("id", strControlID);
            tableControl.Attributes.Add("class", strControlID);
            if (!bVisible)
            {
                // Hidden tables get an inline display:none, so they stay in the page but are not
                // shown.
                tableControl.Style.Add(HtmlTextWriterStyle.Display, "none");
            }

            TableRow row = null;
            int index = 0;

            CXMLMessage xmlMsg = new CXMLMessage();
            // The message is parsed from the given string, and the XPath values below are
            // rewritten in this in-memory copy before rendering.
            xmlMsg.LoadFromString(strXml);

            // Fixed set of header, body, attachment and meta item paths whose text values are
            // wrapped for display. Paths absent from a message are skipped by the formatter.
            string[] arrayXPaths = new string[] { "mm_message/mm_header/@to", "mm_message/mm_body", "mm_message/mm_header/@strref", "mm_message/mm_header/@subject", "mm_message/mm_attachments/item[@name=\"attachments\"]/value", "mm_message/mm_meta/item[@name=\"Name\"]/value", "mm_message/mm_meta/item[@name=\"ComputerDomain\"]/value", "mm_message/mm_meta/item[@name=\"ComputerName\"]/value", "mm_message/mm_meta/item[@name=\"ComputerID\"]/value", "mm_message/mm_meta/item[@name=\"CustomField1\"]/value", "mm_message/mm_meta/item[@name=\"CustomField2\"]/value", "mm_message/mm_meta/item[@name=\"CustomField3\"]/value", "mm_message/mm_meta/item[@name=\"CustomField4\"]/value", "mm_message/mm_meta/item[@name=\"CustomField5\"]/value", "mm_message/mm_meta/item[@name=\"LastTimeStateModified\"]/value", "mm_message/mm_meta/item[@name=\"ModifiedBy\"]/value", "mm_message/mm_meta/item[@name=\"OwnerName\"]/value", "mm_message/mm_meta/item[@name=\"RelatedID\"]/value", "mm_message/mm_meta/item[@name=\"RepeatCount\"]/value", "mm_message/mm_meta/item[@name=\"ReolutionState\"]/value", "mm_message/mm_meta/item[@name=\"ResolvedBy\"]/value", "mm_message/mm_meta/item[@name=\"RuleID\"]/value", "mm_message/mm_meta/item[@name=\"Severity\"]/value", "mm_message/mm_meta/item[@name=\"Source\"]/value", "mm_message/mm_meta/item[@name=\"TimeAdded\"]/value", "mm_message/mm_meta/item[@name=\"TimeLastModified\"]/value", "mm_message/mm_meta/item[@name=\"TimeRaised\"]/value", "mm_message/mm_meta/item[@name=\"Url\"]/value", "mm_message/mm_meta/item[@name=\"AlertParams\"]/value", "mm_message/mm_meta/item[@name=\"Category\"]/value", "mm_message/mm_meta/item[@name=\"Component\"]/value", "mm_message/mm_meta/item[@name=\"Context\"]/value", "mm_message/mm_meta/item[@name=\"AlertParams\"]/value", "mm_message/mm_meta/item[@name=\"CustomField1\"]/value", "mm_message/mm_meta/item[@name=\"CustomField2\"]/value", "mm_message/mm_meta/item[@name=\"CustomField3\"]/value", "mm_message/mm_meta/item[@name=\"CustomField4\"]/value", "mm_message/mm_meta/item[@name=\"CustomField5\"]/value", "mm_message/mm_meta/item[@name=\"CustomField9\"]/value", "mm_message/mm_meta/item[@name=\"CustomField8\"]/value", "mm_message/mm_meta/item[@name=\"CustomField7\"]/value", "mm_message/mm_meta/item[@name=\"CustomField6\"]/value", "mm_message/mm_meta/item[@name=\"CustomField10\"]/value", "mm_message/mm_meta/item[@name=\"Description\"]/value", "mm_message/mm_meta/item[@name=\"DisplayString\"]/value", "mm_message/mm_meta/item[@name=\"Name\"]/value", "mm_message/mm_meta/item[@name=\"MonitoringToolName\"]/value", "mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value" };

            // Formatting must happen before the document is handed to the Xml control, because the
            // transform renders whatever the nodes contain at that point.
            FormatXmlMessageValues(arrayXPaths, ref xmlMsg, converter);

            //Create and add xml availability
            XslTransform xslTransform = new XslTransform();
            // The stylesheet is resolved from the application path and loaded on every call.
            xslTransform.Load(System.Web.HttpContext.Current.Server.MapPath("~/styles/msgdata.xsl"));

            System.Web.UI.WebControls.Xml xml = new System.Web.UI.WebControls.Xml();
            // The Xml control renders the message through the stylesheet when the page is
            // rendered.
            xml.Document = xmlMsg.GetXmlDocument();
            xml.Transform = xslTransform;

            //Add xml as text in a new row
            row = new TableRow();
            // The table has one row with one cell, and the index points at that cell.
            row.Cells.Add(new TableCell()); index = row.Cells.Count - 1;
            row.Cells[index].Controls.Add(xml);
            tableControl.Rows.Add(row);

            //Add xml in div environment with special style
            Panel xmlDetailsPlace = new Panel();
            // The table is wrapped in a Panel carrying the XML details class, and the Panel is
            // what callers receive.
            xmlDetailsPlace.Attributes.Add("class", CLASS_DIV_XML_MSG_DETAILS);
            xmlDetailsPlace.Controls.Add(tableControl);
            return xmlDetailsPlace;
        }

        /// <summary>
        /// Formats the XML message values.
        /// </summary>
        /// <param name="arrayXPaths">The array X paths.</param>
        /// <param name="xmlMessage">The XML message.</param>
        /// <param name="msgConverter">The MSG converter.</param>
        private void FormatXmlMessageValues(string[] arrayXPaths, ref CXMLMessage xmlMessage, MessageConverter msgConverter)
        {
            // Each path is read and, if it has text, written back in place through PutNode.
            foreach (string strXPath in arrayXPaths)
            {
                string strNodeValue = xmlMessage.GetNodeValue(strXPath);
                // Null or empty values are left untouched, so absent nodes are not created.
                if (strNodeValue != null && strNodeValue.Length > 0)
                {
                    // Text is passed through FormatMessageText with a width of 70. Its "<br />"
                    // markers are then turned into CRLF, so the stored node text holds plain line
                    // breaks instead of markup.
                    xmlMessage.PutNode(strXPath, msgConverter.FormatMessageText(strNodeValue, 70, false).Replace("<br />", "\r\n"));
                }
            }
        }
    }
}
