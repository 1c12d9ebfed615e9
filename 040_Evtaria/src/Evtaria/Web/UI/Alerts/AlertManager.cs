/*
 * Serves the alert center pages in three ways: it supplies icon paths for priorities, severities
 * and workflow actions, and it fetches alert counts and pages of AlertInfo rows through
 * TicketDataManager. It also builds the message shown when no alerts are listed. A status change
 * is a request/reply exchange: UpdateAlertStatus joins the ids, builds a TicketMessageResponse
 * command through CreateCommandMessageForAlertAction and sends it through a ConfigManager set up
 * with the default module configuration. The wait is scaled by GetRequestTimeout, and the reply
 * becomes either the affected ids or an exception. Every member is static, and the only shared
 * values are the two timeout bounds.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.Linq;
using System.Linq;

using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Constants = Evtaria.Common.Definitions.EnterpriseAlert.Constants;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Alerts;
using Evtaria.Models;
using Evtaria.Models.Alerts;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Profiles;
using Evtaria.Web.UI.Controls.ConfigurationControl;
using Evtaria.Xml.Commands.ProfileManager;
using Evtaria.Xml;

namespace Evtaria.Web.UI.Alerts
{
    public class AlertManager : BaseManager
    {
        /// <summary>
        /// Bounds in milliseconds that GetRequestTimeout clamps its result to, so a small batch
        /// still gets a 15-second wait and a large one never waits longer than 120 seconds.
        /// </summary>
        private const int m_nRequestTimeoutMin = 15000; // 15s
        private const int m_nRequestTimeoutMax = 120000; // 120s

        /// <summary>
        /// Returns an image url for the given priority.
        /// </summary>
        public static string GetNotificationPriorityImageUrl(NotificationPriorities priority)
        {
            // Maps the three priorities to page-relative icon paths; any other value falls through
            // and gets an empty string.
            switch (priority)
            {
                case NotificationPriorities.High:
                    return "../images/Alarm/alarm_16_high.png";

                case NotificationPriorities.Low:
                    return "../images/Alarm/alarm_16_low.png";

                case NotificationPriorities.Normal:
                    return "../images/Alarm/alarm_16_normal.png";
            }

            return string.Empty;
        }

        /// <summary>
        /// UseFromEvent has its own icon, and any value outside the four cases returns an empty
        /// string. Paths here are relative to the calling page, unlike the application-root "~/"
        /// paths of GetAlertWorkflowImageUrl.
        /// </summary>
        public static string GetAlertSeverityImageUrl(AlertSeverities severity)
        {
            switch(severity)
            {
                case AlertSeverities.UseFromEvent:
                    return @"../images/Alarm/install.png";

                case AlertSeverities.Low:
                    return @"../images/Alarm/bullet_square_blue.png";

                case AlertSeverities.Major:
                    return @"../images/Alarm/bullet_square_yellow.png";

                case AlertSeverities.Critical:
                    return @"../images/Alarm/bullet_square_red.png";
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns application-root ("~/") paths as used by ASP.NET; an unmatched workflow action
        /// gives an empty string.
        /// </summary>
        public static string GetAlertWorkflowImageUrl(WorkflowActions workflow)
        {
            switch (workflow)
            {
                case WorkflowActions.ManualAck:
                    return "~/images/signal_flag_red.png";

                case WorkflowActions.AutoAckOnDelivery:
                    return "~/images/signal_flag_yellow.png";

                case WorkflowActions.AutoCloseOnDelivery:
                    return "~/images/signal_flag_white.png";
            }

            return string.Empty;
        }
        
        /// <summary>
        /// Asks TicketDataManager for per-view counts under the given user, scope, severity and
        /// entity filter, and wraps the dictionary in AlertCounts. This overload applies no search
        /// text; the next one adds it.
        /// </summary>
        public static AlertCounts GetAlertStatusCounts(UserInfo userInfo, ScopeTypes scope, bool isGSA,
            AlertSeverities? priority, EntityFilter entityFilter)
        {
            Dictionary<AlertStatusViews, int> dictTagCounts = TicketDataManager.GetAlertStatusCounts(userInfo, scope, isGSA,
                priority, entityFilter);

            return AlertCounts.FromDictionary(dictTagCounts);
        }

        public static AlertCounts GetAlertStatusCounts(UserInfo userInfo, ScopeTypes scope, bool isGSA,
            AlertSeverities? priority, EntityFilter entityFilter, string strSearchText)
        {
            Dictionary<AlertStatusViews, int> dictTagCounts = TicketDataManager.GetAlertStatusCounts(userInfo, scope, isGSA,
                priority, entityFilter, strSearchText);

            return AlertCounts.FromDictionary(dictTagCounts);
        }

        /// <summary>
        /// Fetches one page of alerts, with nSkip and nTake passed straight to TicketDataManager
        /// and the search text passed explicitly as null. A null list from the data layer comes
        /// back as null, because AlertInfo.FromAlerts returns null for null input.
        /// </summary>
        public static List<AlertInfo> GetAlertInfos(UserInfo userInfo, ScopeTypes scope, bool isGSA,
            AlertStatusViews status, AlertSeverities? priority, EntityFilter entityFilter,
            int? nSkip, int? nTake)
        {
            List<Alert> listAlerts = TicketDataManager.GetAlertInfos(userInfo, scope, isGSA, status, priority,
                entityFilter, nSkip, nTake, null);

            return AlertInfo.FromAlerts(listAlerts);
        }

        public static List<AlertInfo> GetAlertInfos(UserInfo userInfo, ScopeTypes scope, bool isGSA,
            AlertStatusViews status, AlertSeverities? priority, EntityFilter entityFilter,
            int? nSkip, int? nTake, string strSearchText)
        {
            List<Alert> listAlerts = TicketDataManager.GetAlertInfos(userInfo, scope, isGSA, status, priority,
                entityFilter, nSkip, nTake, strSearchText);

            return AlertInfo.FromAlerts(listAlerts);
        }

        /// <summary>
        /// The short overloads send no recipient and Options.None, and the enum forms pass
        /// newStatus.ToString(). All of them end in the full string overload, which does the actual
        /// exchange.
        /// </summary>
        public static int[] UpdateAlertStatus(string strProfname, int[] alertIds, string strNewStatus,
            string strResolutionText)
        {
            return UpdateAlertStatus(strProfname, alertIds, strNewStatus, strResolutionText, null, Evtaria.Xml.Commands.ProfileManager.TicketMessageResponse.Options.None);
        }

        public static int[] UpdateAlertStatus(string strProfname, int[] alertIds, Constants.TicketMessageStatus newStatus,
            string strResolutionText)
        {
            return UpdateAlertStatus(strProfname, alertIds, newStatus.ToString(), strResolutionText, null, Evtaria.Xml.Commands.ProfileManager.TicketMessageResponse.Options.None);
        }

        public static int[] UpdateAlertStatus(string strProfname, int[] alertIds, Constants.TicketMessageStatus newStatus,
            string strResolutionText, string strRecipient, Evtaria.Xml.Commands.ProfileManager.TicketMessageResponse.Options options)

        {
            return UpdateAlertStatus(strProfname, alertIds, newStatus.ToString(), strResolutionText, strRecipient, options);
        }

        /// <summary>
        /// Allows 500 ms per alert and clamps the result between the two bounds. For example, 10
        /// alerts give 5000 ms, which is raised to 15000; 100 alerts give 50000; 300 alerts give
        /// 150000, which is capped at 120000. A count of zero or less gets the maximum.
        /// </summary>
        private static int GetRequestTimeout(int nItemCount)
        {
            if (nItemCount > 0)
            {
                int timeout = 500 * nItemCount;
                if (timeout < AlertManager.m_nRequestTimeoutMin)
                {
                    return AlertManager.m_nRequestTimeoutMin;
                }
                if (timeout > AlertManager.m_nRequestTimeoutMax)
                {
                    return AlertManager.m_nRequestTimeoutMax;
                }
                return timeout;
            }
            return AlertManager.m_nRequestTimeoutMax;
        }

        public static int[] UpdateAlertStatus(string strProfname, int[] alertIds, string strNewStatus, string strResolutionText, string strRecipient, Evtaria.Xml.Commands.ProfileManager.TicketMessageResponse.Options options)
        {
            // A null or empty id list returns an empty array without contacting the server, so
            // everything below can rely on at least one id.
            if (alertIds == null || alertIds.Length == 0)
            {
                return new int[] { };
            }

            // The ids travel as one semicolon-separated string; for example, {12, 7} becomes
            // "12;7".
            string strTicketIds = string.Join(";", alertIds.Select(x => x.ToString()).ToArray());

            // The using block disposes the ConfigManager on every path, including each exception
            // thrown below.
            using (ConfigManager configManager = new ConfigManager())
            {
                // Use default module configuration
                if (!configManager.Init("mmserver-cfg", false))
                {
                    // An initialisation failure surfaces as ApplicationException carrying the
                    // manager's LastError text.
                    throw new ApplicationException(configManager.LastError);
                }

                CXMLMessage requestMessage = CreateCommandMessageForAlertAction(strProfname,
                    strTicketIds, strNewStatus, strResolutionText, strRecipient, options);

                CXMLMessage responseMessage;
                // GetRequestTimeout works in milliseconds while this TimeSpan constructor takes
                // seconds, hence the division. Integer division drops the remainder: 37 alerts
                // give 18500 ms and an 18-second wait.
                TimeSpan requestTimeout = new TimeSpan(0, 0, GetRequestTimeout(alertIds.Length) / 1000);
                // A failed exchange is split by LastErrorType. Timeouts become TimeoutException
                // and every other failure becomes ApplicationException, so callers can catch the
                // two separately.
                if (!configManager.SendAndReceiveMessage(requestMessage, out responseMessage, requestTimeout))
                {
                    if (configManager.LastErrorType == ConfigManager.ErrorType.Timeout)
                    {
                        throw new TimeoutException(configManager.LastError);
                    }
                    else
                    {
                        throw new ApplicationException(configManager.LastError);
                    }
                }

                // The reply is classified by its header type. A "status" reply always ends in an
                // exception, and only a "command" reply named TicketMessageResponseAck produces a
                // result; any other type is rejected.
                string strMessageType = responseMessage.GetNodeValue("mm_message/mm_header/@type");
                // Command rejected by config manager?
                if (strMessageType == "status")
                {
                    string strStatus = responseMessage.GetNodeValue("mm_message/mm_status/@status");
                    // "rejected" maps to ArgumentException and "error" maps to
                    // ApplicationException, both carrying the status description text. Any other
                    // status value is treated as an invalid response.
                    if (strStatus == "rejected")
                    {
                        throw new ArgumentException(responseMessage.GetNodeValue("mm_message/mm_status/description"));
                    }
                    else if (strStatus == "error")
                    {
                        throw new ApplicationException(responseMessage.GetNodeValue("mm_message/mm_status/description"));
                    }
                    throw new InvalidProgramException("Invalid response received.");
                }
                else if (strMessageType == "command")
                {
                    if (responseMessage.GetNodeValue("mm_message/mm_command/@name") != "TicketMessageResponseAck")
                    {
                        throw new InvalidProgramException("Invalid response received.");
                    }
                    NameValueCollection nameValues = responseMessage.GetCommandParameters();
                    string strAffectedTicketIds = nameValues["AffectedTicketIDs"];
                    string strUnaffectedTicketIds = nameValues["UnaffectedTicketIDs"];

                    // An empty AffectedTicketIDs value means no alert changed, and an empty array
                    // is returned. Otherwise the value is split on ';' with empty pieces dropped,
                    // such as the one after a trailing separator, and each piece goes through
                    // int.Parse, which throws FormatException on a non-numeric piece. For example,
                    // "12;7;" gives {12, 7}.
                    if (strAffectedTicketIds.Length > 0)
                    {
                        string[] arrAffectedTicketIdsString = strAffectedTicketIds.Split(new char[] { ';' },
                            StringSplitOptions.RemoveEmptyEntries);
                        return Array.ConvertAll<string, int>(arrAffectedTicketIdsString, int.Parse);
                    }
                    else
                    {
                        return new int[] { };
                    }
                }
                else
                {
                    throw new InvalidProgramException("Invalid response received.");
                }
            }
        }

        /// <summary>
        /// Short form that sends no recipient and Options.None.
        /// </summary>
        private static CXMLMessage CreateCommandMessageForAlertAction(string strProfname, string strTicketIds, string strNewStatus, string strResolutionText)
        {
            return CreateCommandMessageForAlertAction(strProfname, strTicketIds, strNewStatus, strResolutionText, null, Evtaria.Xml.Commands.ProfileManager.TicketMessageResponse.Options.None);
        }

        private static CXMLMessage CreateCommandMessageForAlertAction(string strProfname, string strTicketIds, string strNewStatus, string strResolutionText, string strRecipient, Evtaria.Xml.Commands.ProfileManager.TicketMessageResponse.Options options)
        {
            // Builds a TicketMessageResponse command addressed from the WebPortal address of the
            // configured server module to the Internal Profile Manager.
            CXMLMessage requestMessage = CXMLMessage.CreateCommandMessage(0,
                CXMLMessage.CreateModuleAddress("mmserver-cfg", "WebPortal"),
                CXMLMessage.CreateModuleAddress("Internal Profile Manager"),
                "TicketMessageResponse");

            requestMessage.PutCommandParameter("TicketIDs", strTicketIds);
            requestMessage.PutCommandParameter("ResponseSender", strProfname);
            // The Recipient parameter is added only when a recipient is given, so a null recipient
            // leaves it out of the command entirely.
            if (strRecipient != null)
            {
                requestMessage.PutCommandParameter("Recipient", strRecipient);
            }
            // The status is lower-cased, so the enum overloads (for example "Closed" becomes
            // "closed") and free-text callers send the same form. Options is sent as its integer
            // value in text form.
            requestMessage.PutCommandParameter("TicketMessageStatus", strNewStatus.ToLower());
            requestMessage.PutCommandParameter("ResolutionText", strResolutionText);
            requestMessage.PutCommandParameter("MediaType", Evtaria.Common.Definitions.MediaType.MediaTypes.TicketMessage.ToString());
            requestMessage.PutCommandParameter("Options", ((int)options).ToString());

            return requestMessage;
        }

        /// <summary>
        /// Creates the end user message showed when there are no alerts. Generates an error message depending
        /// on the search string and the alert's status and privilege.
        /// </summary>
        /// <param name="scope">scope to show</param>
        /// <param name="nStatus">status to show</param>
        /// <param name="nSeverity">Severity to show</param>
        /// <param name="strSearch">search string for specific alert</param>
        public static string GetNoAlertsMessage(ScopeTypes? scope, int nStatus, int nSeverity, string strSearch)
        {
            // Builds a qualifier from the severity first and then the status. Each recognised
            // value is appended with a space on either side, and values outside the listed cases
            // add nothing, so an unrecognised severity and status leave the qualifier empty.
            string strStatusMessage = string.Empty;
            switch (nSeverity)
            {
                case (int)AlertSeverities.Critical:
                    strStatusMessage = string.Format("{0} {1} ", strStatusMessage, Resources.UserMessages.ERROR_ALERT_CENTER_CRITICAL);
                    break;

                case (int)AlertSeverities.Major:
                    strStatusMessage = string.Format("{0} {1} ", strStatusMessage, Resources.UserMessages.ERROR_ALERT_CENTER_MAJOR);
                    break;

                case (int)AlertSeverities.Low:
                    strStatusMessage = string.Format("{0} {1} ", strStatusMessage, Resources.UserMessages.ERROR_ALERT_CENTER_LOW);
                    break;
            }

            switch (nStatus)
            {
                case (int)AlertStatusViews.Open:
                    strStatusMessage = string.Format("{0} {1} ", strStatusMessage, Resources.UserMessages.ERROR_ALERT_CENTER_OPEN);
                    break;

                case (int)AlertStatusViews.Overdue:
                    strStatusMessage = string.Format("{0} {1} ", strStatusMessage, Resources.UserMessages.ERROR_ALERT_CENTER_OVERDUE);
                    break;

                case (int)AlertStatusViews.Acknowledged:
                    strStatusMessage = string.Format("{0} {1} ", strStatusMessage, Resources.UserMessages.ERROR_ALERT_CENTER_ACKNOWLEDGED);
                    break;

                case (int)AlertStatusViews.Closed:
                    strStatusMessage = string.Format("{0} {1} ", strStatusMessage, Resources.UserMessages.ERROR_ALERT_CENTER_CLOSED);
                    break;
            }

            string strMessage = string.Empty;
            // Without search text the qualifier fills the plain format; with search text, the
            // search format also receives the search string as its second argument.
            if (string.IsNullOrEmpty(strSearch))
            {
                strMessage = string.Format(Resources.UserMessages.ERROR_ALERT_CENTER_NO_ITEMS_FORMAT,
                    strStatusMessage);
            }
            else
            {
                strMessage = string.Format(Resources.UserMessages.ERROR_ALERT_CENTER_NO_ITEMS_SEARCH_FORMAT,
                    strStatusMessage, strSearch);
            }

            // Any scope other than Team adds the restricted-view note after a comma. No scope, or
            // the Team scope, ends the sentence with a period instead.
            if (scope.HasValue && scope.Value != ScopeTypes.Team)
            {
                return (string.Format("{0}, {1}", strMessage, Resources.UserMessages.ERROR_ALERT_CENTER_NO_ITEMS_RESTRICTED));
            }
            else
            {
                return (string.Format("{0}.", strMessage));
            }
        }
    }
}
