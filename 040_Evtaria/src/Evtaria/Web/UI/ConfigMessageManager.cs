/*
 * Builds the command that reports a user's confirm or refuse decision on tickets, sends it to the
 * configuration server and turns the reply into a ConfigResult, which the last method renders as a
 * header message. Callers create the message with CreateAlertUpdateStatusMessage, pass it to
 * UpdateAlertStatus and hand the returned result to HandleUpdateAlertStatusResponse. ConfigResult
 * carries the status, the optional error text and the two ticket ID lists split from the server's
 * acknowledgement. No state is shared between calls; each method works only on its arguments.
 */
using System;
using System.Collections.Specialized;

using Evtaria.Xml;
using Evtaria.Web.UI.Controls.ConfigurationControl;
using Evtaria.Common;
using Evtaria.Common.Definitions;

using Evtaria.Web.Security.EnterpriseAlert;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Manages the creation and sending of config messages
    /// </summary>
    public class ConfigMessageManager
    {
        public ConfigMessageManager()
        {
            //This class has only static functions.
        }

		#region Ticket actions
        /// <summary>
        /// Creates a message for updating an alert status (ticket status)
        /// </summary>
        /// <param name="strTicketIDs">IDs of the tickets to update</param>
        /// <param name="strResponseStatus">Response status (enum TicketMessageStatus)</param>
        /// <param name="strResolutionText">Resolution text</param>
        /// <returns>The create message</returns>
        public static CXMLMessage CreateAlertUpdateStatusMessage(string strTicketIDs, string strResponseStatus, string strResolutionText)
        {
            // The command is named TicketMessageResponse and is addressed from the WebPortal
            // module of mmserver-cfg to the Internal Profile Manager module. UpdateAlertStatus
            // later expects a TicketMessageResponseAck command in reply to it.
            CXMLMessage msg = CXMLMessage.CreateCommandMessage(0, CXMLMessage.CreateModuleAddress("mmserver-cfg", "WebPortal"),
                CXMLMessage.CreateModuleAddress("Internal Profile Manager"), "TicketMessageResponse");

            //these are the IDs of the tickets that the user confirmed or refused in the web page
            msg.PutCommandParameter("TicketIDs", strTicketIDs);

            //sender, just to keep track
            msg.PutCommandParameter("ResponseSender", MMIdentity.Current.Name);

            //the user response
            msg.PutCommandParameter("TicketMessageStatus", strResponseStatus);
            // The resolution text is passed through unchanged, so a null or empty text is sent as
            // given.
            msg.PutCommandParameter("ResolutionText", strResolutionText);

            // The media type goes out as the enum member's name string, not as its numeric value.
            msg.PutCommandParameter("MediaType", MediaType.MediaTypes.FilterText.ToString());
            return msg;
        }

        /// <summary>
        /// Sends a server config message for updating the AlertStatus (Ticket status)
        /// </summary>
        /// <param name="alertNotificationResponse">The message</param>
        /// <returns>Status code check is with ConfigStatus.OK</returns>
        public static ConfigResult UpdateAlertStatus(CXMLMessage alertNotificationResponse)
        {
            // The result starts as OK and keeps that status unless a later branch overwrites it.
            ConfigResult result = new ConfigResult();
            // The using block disposes the manager on every exit, including the early returns
            // after an init or send failure.
            using (ConfigManager cfgManager = new ConfigManager())
            {
                // Init must succeed before anything can be sent; on failure the manager's
                // LastError text becomes the result's description.
                if (!cfgManager.Init("mmserver-cfg", false))
                {
                    result.SetError(ConfigStatus.ErrorGeneral, cfgManager.LastError);
                    return result;
                }

                //send message
                CXMLMessage recvMsg;
                // A failed send is split into two cases: timeouts map to ErrorTimeout and every
                // other failure maps to ErrorGeneral, both carrying LastError.
                if (!cfgManager.SendAndReceiveMessage(alertNotificationResponse, out recvMsg))
                {
                    if (cfgManager.LastErrorType == ConfigManager.ErrorType.Timeout)
                    {
                        result.SetError(ConfigStatus.ErrorTimeout, cfgManager.LastError);
                    }
                    else
                    {
                        result.SetError(ConfigStatus.ErrorGeneral, cfgManager.LastError);
                    }

                    return result;
                }

                #region Check message type and eventually its contents
                // The header's type attribute selects the branch: a status reply, a command reply,
                // or anything else, which counts as InvalidResponse.
                string strType = recvMsg.GetNodeValue("mm_message/mm_header/@type");
                if (strType == "status")
                {
                    string strDescription = recvMsg.GetNodeValue("mm_message/mm_status/description");
                    string strInnerStatus = recvMsg.GetNodeValue("mm_message/mm_status/@status");
                    // A status reply never produces OK here. Both "rejected" and "error" become
                    // ErrorStatus, and any other inner status becomes InvalidResponse; in each
                    // case the inner status is stored as ErrorType.
                    if (strInnerStatus == "rejected")
                    {
                        result.SetError(ConfigStatus.ErrorStatus, strInnerStatus, strDescription);
                    }
                    else if (strInnerStatus == "error")
                    {
                        result.SetError(ConfigStatus.ErrorStatus, strInnerStatus, strDescription);
                    }
                    else
                    {
                        result.SetError(ConfigStatus.InvalidResponse, strInnerStatus, strDescription);
                    }
                }
                else if (strType == "command")
                {
                    string strCommand = recvMsg.GetNodeValue("mm_message/mm_command/@name");
                    // Only the TicketMessageResponseAck command is accepted. Any other command
                    // returns InvalidResponse with no description, so the header later shows an
                    // empty error text.
                    if (strCommand != "TicketMessageResponseAck")
                    {
                        result.Status = ConfigStatus.InvalidResponse;
                        return result;
                    }
                    NameValueCollection nvcParameters = recvMsg.GetCommandParameters();
                    string strAffectedIDs = nvcParameters["AffectedTicketIDs"];
                    string strUnaffectedIDs = nvcParameters["UnaffectedTicketIDs"];

                    // Both parameters are semicolon-separated ID lists with empty entries dropped;
                    // for example "12;15;" becomes {"12","15"}.
                    result.AffectedIDs = strAffectedIDs.Split(new char[]{';'}, StringSplitOptions.RemoveEmptyEntries);
                    result.UnaffectedIDs = strUnaffectedIDs.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                }
                else
                {
                    result.Status = ConfigStatus.InvalidResponse;
                }
                #endregion
            }

            return result;
        }

        /// <summary>
        /// Handles the server response config message of UpdateAlertStatus
        /// </summary>
        /// <param name="header">Header to set messages</param>
        /// <param name="result">The result to handle</param>
        public static void HandleUpdateAlertStatusResponse(HeaderControl header, ConfigResult result)
        {
            // IDCount is the affected count plus the unaffected count, so the message is chosen
            // from how the server split the tickets. For example, 1 affected and 2 unaffected
            // gives IDCount 3 and picks the multi-error text, formatted with 1, 3 and 2.
            if (result.Status == ConfigStatus.OK)
            {
                string msg = null;
                // For a single ticket, success means that one ticket is the affected one;
                // otherwise the single-error text is shown.
                if (result.IDCount == 1)
                {
                    if (result.AffectedIDs != null && result.AffectedIDs.Length == 1)
                    {
                        msg = Resources.StringTable.PAGE_TICKET_ACTION_HEADER_DETAILS_SUCCESS;
                    }
                    else
                    {
                        msg = Resources.StringTable.PAGE_TICKET_ACTION_HEADER_SINGLE_ERROR;
                    }
                }
                else
                {
                    // No unaffected IDs means all tickets succeeded. This branch is also taken
                    // when both lists are null, because IDCount is then 0.
                    if (result.UnaffectedIDs == null || result.UnaffectedIDs.Length == 0)
                    {
                        msg = Resources.StringTable.PAGE_TICKET_ACTION_HEADER_DETAILS_SUCCESS;
                    }
                    else if (result.UnaffectedIDs.Length == 1)
                    {
                        msg = String.Format(
                                Resources.StringTable.PAGE_TICKET_ACTION_HEADER_SUCCESS_SINGLE_ERROR,
                                result.AffectedIDs.Length, result.IDCount);
                    }
                    else
                    {
                        msg = String.Format(
                                Resources.StringTable.PAGE_TICKET_ACTION_HEADER_SUCCESS_MULTI_ERROR,
                                result.AffectedIDs.Length, result.IDCount, result.UnaffectedIDs.Length);
                    }
                }

                // The one-argument SetHeader overload is used for the normal header type, while
                // the branches below pass Warning or Error explicitly.
                header.SetHeader(msg);
            }
            else if (result.Status == ConfigStatus.Warning)
            {
				// GENERIC MM ERROR: Warning Message was returned
                new WebUIException(WebUIException.MMErrors.MessageMasterNotResponding, result.ErrorDescription);

                // A Warning status shows the error description as a warning header.
                header.SetHeader(result.ErrorDescription, HeaderTypes.Warning);
            }
            else if (result.Status == ConfigStatus.ErrorTimeout ||
                    result.Status == ConfigStatus.ErrorGeneral ||
                    result.Status == ConfigStatus.ErrorStatus)
            {
				// GENERIC MM ERROR: Error Message was returned
                new WebUIException(WebUIException.MMErrors.MessageMasterNotResponding, result.ErrorDescription);

                // Timeout, general and status errors all share the Error header type and show the
                // stored description.
                header.SetHeader(result.ErrorDescription, HeaderTypes.Error);
            }
            else if (result.Status == ConfigStatus.InvalidResponse)
            {
				// GENERIC INTERNAL WEB PORTAL ERROR: Invalid message response was returned
                new WebUIException(WebUIException.MMErrors.InvalidRequest, result.ErrorDescription);

                // Any status not matched by these branches leaves the header untouched.
                header.SetHeader(result.ErrorDescription, HeaderTypes.Error);
            }
        }

        #endregion
    }

    /// <summary>
    /// Holds the outcome of one config exchange. The status starts as OK, the error fields are set
    /// through SetError, and the ID lists are set only from an acknowledgement reply.
    /// </summary>
    public class ConfigResult
    {
        public ConfigStatus Status { get; set; }
        public string ErrorType { get; set; }
        public string ErrorDescription { get; set; }
        public string[] AffectedIDs { get; set; }
        public string[] UnaffectedIDs { get; set; }

        /// <summary>
        /// A null list counts as zero, so IDCount is 0 before any acknowledgement has been parsed.
        /// </summary>
        public int IDCount
        {
            get
            {
                int nAffected = 0;
                int nUnaffected = 0;
                if (AffectedIDs != null)
                    nAffected = AffectedIDs.Length;
                if (UnaffectedIDs != null)
                    nUnaffected = UnaffectedIDs.Length;
                return nAffected + nUnaffected;
            }
        }

        public ConfigResult()
        {
            Status = ConfigStatus.OK;
        }

        /// <summary>
        /// This overload leaves ErrorType as it was; only the three-argument overload sets it.
        /// </summary>
        public void SetError(ConfigStatus status, string strErrorDescription)
        {
            this.ErrorDescription = strErrorDescription;
            this.Status = status;
        }
        public void SetError(ConfigStatus status, string strErrorType, string strErrorDescription)
        {
            this.ErrorType = strErrorType;
            this.ErrorDescription = strErrorDescription;
            this.Status = status;
        }
    }
}
