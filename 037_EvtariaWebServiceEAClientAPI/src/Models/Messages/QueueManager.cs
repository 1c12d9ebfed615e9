/*
 * Builds XML command and status messages for other modules and sends them through one static
 * outgoing message queue connection. Each public builder fills header nodes and command parameters
 * on a CXMLMessage and ends in SendMessage, which initializes the connection before every send.
 * The connection is created with ThrowSendingExceptions off, and SendMessage logs a failure to
 * open it instead of throwing.
 */
using System;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Logging;
using Evtaria.DataAccess.EA.Database;
using Evtaria.MessageQueuing.MSMQ2;
using Evtaria.Xml;
using Evtaria.Common.Definitions.EnterpriseAlert.Constants;
using Evtaria.WebService.EAClientAPI.Logging;

namespace Evtaria.WebService.EAClientAPI.Models.Messages
{
    public static class QueueManager
    {
        public static CTraceLogger Logger
        {
            get
            {
                return LogManager.Logger;
            }
        }

        /// <summary>
        /// Shared by every call and configured for a private outgoing queue that may be created
        /// when absent. Its Logger is read from LogManager once, when this static field is
        /// initialized.
        /// </summary>
        private static readonly MSMQConnection MsmqConnection = new MSMQConnection
        {
            MessageQueueName = "mmeaclientapirest_out",
            MessageQueueSuffixOut = "",
            MessageQueueScope = MessageQueueScopes.Private,
            MessageQueueType = MessageQueueTypes.Out,
            HandlerLocation = MessageQueueHandlerLocations.ClientSide,
            CreateQueueIfNotExists = true,
            Logger = Logger,
            ThrowSendingExceptions = false,
        };

        /// <summary>
        /// Reports one user's response to a set of alerts, e.g. alerts 3 and 7 become the TicketIDs
        /// parameter "3;7". Response text is added only when it has non-whitespace content, and any
        /// exception is logged, not rethrown.
        /// </summary>
        public static void SendTicketStatusChangeMessage(string strUsername, int[] alertIds, TicketMessageStatus ticketMessageStatus, string responseText, string strDevice)
        {
            try
            {
                CXMLMessage message = CreateCommandMessage(strUsername, alertIds);

                // The status is sent as the lowercase enum name.
                message.PutCommandParameter("TicketMessageStatus", ticketMessageStatus.ToString().ToLower());
                // The media type pairs the push media type with the device name, separated by
                // a slash.
                message.PutCommandParameter("MediaType", string.Format("{0}/{1}", MediaType.MediaTypesToString(MediaType.MediaTypes.Push), strDevice));
                if (!string.IsNullOrWhiteSpace(responseText))
                {
                    message.PutCommandParameter("ResolutionText", responseText);
                }

                SendMessage(message);

                // Logged after the send, and SendMessage can return after only logging an open
                // failure, so this line can appear even when nothing was sent.
                Logger.LogDebugFormat(@"Sending ""{0}"" for alert with ID={1} and user={2} to kernel.", ticketMessageStatus, string.Join(";", alertIds), strUsername);
            }
            catch (Exception ex)
            {
                Logger.LogErrorFormat("Error while sending ticket status change. Exception: {0}", Logger.FormatExceptionLogString(ex));
            }
        }

        /// <summary>
        /// Reports a ticket message as delivered, referencing it by message index and by a strref
        /// built from the ticket ID, e.g. ticket 42 gives UniqueTicketID_42. A null message sends
        /// nothing, and exceptions while building reach the caller.
        /// </summary>
        public static void ConfirmTicketDelivery(string userName, MMTICKETMESSAGE ticketMessage)
        {
            if (ticketMessage == null)
            {
                return;
            }

            const string strFormat = @"UniqueTicketID_{0}";
            CXMLMessage message = CXMLMessage.CreateStatusMessage();

            message.PutNode("mm_message/mm_header/@index", ticketMessage.MSGINDEX);
            message.PutNode("mm_message/mm_header/@strref", string.Format(strFormat, ticketMessage.TICKETID));
            message.PutNode("mm_message/mm_header/@service_from", CXMLMessage.CreateModuleAddress("mmeaclientapi", "EAClientAPI"));
            message.PutNode("mm_message/mm_header/@subtype", "inbound");
            message.PutNode("mm_message/mm_header/@username", userName);
            message.PutNode("mm_message/mm_status/@status", "delivered");
            message.PutNode("mm_message/mm_status/description", "Message successfully delivered to device.");

            SendMessage(message);
        }

        /// <summary>
        /// Sends the same delivered status without ticket reference or user name, and an index of
        /// zero or less sends nothing.
        /// </summary>
        public static void ConfirmMessageDelivery(int nMsgIndex)
        {
            if (nMsgIndex <= 0)
            {
                return;
            }

            CXMLMessage message = CXMLMessage.CreateStatusMessage();

            message.PutNode("mm_message/mm_header/@index", nMsgIndex);
            message.PutNode("mm_message/mm_header/@service_from", CXMLMessage.CreateModuleAddress("mmeaclientapi", "EAClientAPI"));
            message.PutNode("mm_message/mm_header/@subtype", "inbound");
            message.PutNode("mm_message/mm_status/@status", "delivered");
            message.PutNode("mm_message/mm_status/description", "Message successfully delivered to device.");

            SendMessage(message);
        }

        /// <summary>
        /// Asks the profile manager module to run NotifyIfGroupsEmpty for one user name, with no
        /// exception handling around the build.
        /// </summary>
        public static void SendAlertsOffCommand(string profileName)
        {
            CXMLMessage message = CXMLMessage.CreateCommandMessage();

            message.PutNode("mm_message/mm_header/@service_from", CXMLMessage.CreateModuleAddress("mmeaclientapi", "EAClientAPI"));
            message.PutNode("mm_message/mm_header/@service_to", CXMLMessage.CreateModuleAddress("Internal Profile Manager"));
            message.PutNode("mm_message/mm_command/@name", "NotifyIfGroupsEmpty");
            message.PutCommandParameter("UserNames", profileName);

            SendMessage(message);
        }

        /// <summary>
        /// A parameterless command addressed to the profile manager module.
        /// </summary>
        public static void SendClearUserCacheCommand()
        {
            CXMLMessage message = CXMLMessage.CreateCommandMessage();

            message.PutNode("mm_message/mm_header/@service_from", CXMLMessage.CreateModuleAddress("mmeaclientapi", "EAClientAPI"));
            message.PutNode("mm_message/mm_header/@service_to", CXMLMessage.CreateModuleAddress("Internal Profile Manager"));
            message.PutNode("mm_message/mm_command/@name", "ClearUserCache");

            SendMessage(message);
        }

        /// <summary>
        /// File IDs are joined with semicolons, so an empty array gives an empty AttachmentIDs
        /// value. Options carries the numeric value of XMLMessageOptions.NONE.
        /// </summary>
        public static void SendAnnotationCommandMessage(int alertId, int userId, string responseText, int[] fileIds)
        {
            CXMLMessage message = CXMLMessage.CreateCommandMessage();

            message.PutNode("mm_message/mm_header/@service_from", CXMLMessage.CreateModuleAddress("mmeaclientapi", "EAClientAPI"));
            message.PutNode("mm_message/mm_header/@service_to", CXMLMessage.CreateModuleAddress("Internal Profile Manager"));
            message.PutNode("mm_message/mm_command/@name", "SendAnnotationMessage");
            message.PutCommandParameter("AlertID", alertId.ToString());
            message.PutCommandParameter("UserID", userId.ToString());
            message.PutCommandParameter("Text", responseText);
            message.PutCommandParameter("AttachmentIDs", string.Join(";", fileIds));
            message.PutCommandParameter("Options", ((int)XMLMessageOptions.NONE).ToString());

            SendMessage(message);
        }

        /// <summary>
        /// Init runs before every send rather than once. When it fails and the exception is not
        /// rethrown, the message is dropped after logging and the caller gets no signal.
        /// </summary>
        public static void SendMessage(CXMLMessage message)
        {
            try
            {
                MsmqConnection.Init();
            }
            catch (MSMQExeption ex)
            {
                // A queue that can't be opened fails the send, which reaches the callers only
                // with ThrowSendingExceptions.
                if (MsmqConnection.ThrowSendingExceptions)
                    throw;
                Logger.LogErrorFormat("Error while opening the send queue. Exception: {0}", Logger.FormatExceptionLogString(ex));
                return;
            }
            MsmqConnection.SendMessage(message);
        }

        /// <summary>
        /// Shared start for ticket responses. The user is the sender, the header user name and
        /// ResponseSender, the profile manager is the target, and the alert IDs go into TicketIDs
        /// joined with semicolons.
        /// </summary>
        private static CXMLMessage CreateCommandMessage(string strUsername, int[] alertIds)
        {
            CXMLMessage message = CXMLMessage.CreateCommandMessage();
            message.PutNode("mm_message/mm_header/@from", strUsername);
            message.PutNode("mm_message/mm_header/@username", strUsername);
            message.PutNode("mm_message/mm_header/@service_to", CXMLMessage.CreateModuleAddress("Internal Profile Manager"));
            message.PutNode("mm_message/mm_command/@name", "TicketMessageResponse");
            message.PutCommandParameter("ResponseSender", strUsername);
            message.PutCommandParameter("TicketIDs", string.Join(";", alertIds));
            return message;
        }
    }
}
