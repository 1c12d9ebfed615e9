/*
 * Turns an incoming XML message into an alert-call record, or returns null when the message is not
 * VTS media, has no integer EAUniqueTicketID, or is not a "TicketMessage" notification. Optional
 * numeric meta fields fall back to 0 when missing or not integers. The validity time is converted
 * to UTC, or set to one hour from now when absent. The call type comes from the VoiceTransfer flag
 * and the alert and broadcast option flags. LastStatus is not filled here;
 * MessageContext.SendStatusMessage sets it after a status message is sent.
 */
using Evtaria.Common.Conversion;
using System;
using System.Collections.Specialized;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Constants = Evtaria.Common.Definitions.EnterpriseAlert.Constants;
using Evtaria.Xml;
using static Evtaria.Xml.Meta.EnterpriseAlert;

namespace Evtaria.Modules.VoIPModule.Common
{
    class AlertNotificationInfo
    {
        public int AlertID { get; set; }
        public int ShortID { get; set; }

        public int UserID { get; set; }
        public string To { get; set; }
        public DateTime ValidUntil { get; set; }
        public int AlertIteration { get; set; }
        public int AlertDestinationID { get; set; }
        public int AlertDestinationIteration { get; set; }

        public Constants.TicketMessageStatus LastStatus { get;  set; }
        public AlertSeverities? AlertSeverity { get;  set; }
        public string[] AlertReplyActions { get; set; }

        /// <summary>
        /// Chosen in FromXmlMessage, in priority order: CallTransfer, then JoinConference, then
        /// CreateConference, otherwise AlertCall.
        /// </summary>
        public AlertNotificationType Type { get;  set; }

        public static AlertNotificationInfo FromXmlMessage(CXMLMessage xmlMessage)
        {
            if (Evtaria.Common.Definitions.MediaType.GetMediaTypeOfMessage(xmlMessage, false) == Evtaria.Common.Definitions.MediaType.MediaTypes.VTS)
            {
                NameValueCollection mm_meta = xmlMessage.GetMetaItems();

                int nAlertID;
                // The unique ticket id is required. Without it the whole message is skipped and
                // the method returns null.
                if (Int32.TryParse(mm_meta["EAUniqueTicketID"], out nAlertID))
                {
                    if (mm_meta["EANotificationType"] == "TicketMessage")
                    {
                        int shortID;
                        // The short ticket id is optional, so an absent or non-numeric value gives
                        // 0 rather than rejecting the message.
                        if (!int.TryParse(mm_meta["EATicketID"], out shortID)) { shortID = 0; }

                        var priority = xmlMessage.GetNodeIntValue("mm_message/mm_header/@priority");
                        var type = AlertNotificationType.AlertCall;
                        // Only the exact text "1" counts as a transfer. When it matches, the
                        // option flags below are not read at all.
                        if (mm_meta["VoiceTransfer"] == "1")
                            type = AlertNotificationType.CallTransfer;
                        else
                        {
                            // An empty or unknown option text gives the enum default, so neither
                            // conference flag is set and the type stays AlertCall.
                            var alertOptions = mm_meta["EAAlertOptions"].ParseToEnum(default(EAAlertOptions));
                            var broadcastOptions = mm_meta["EABroadcastOptions"].ParseToEnum(EABroadcastOptions.None);

                            // JoinConference is checked first, so a message that carries both
                            // flags becomes JoinConference.
                            if (alertOptions.HasFlag(EAAlertOptions.JoinConference))
                                type = AlertNotificationType.JoinConference;
                            else if (broadcastOptions.HasFlag(EABroadcastOptions.CreateConference))
                                type = AlertNotificationType.CreateConference;
                        }

                        int nAlertIteration;
                        if (!Int32.TryParse(mm_meta["EAAlertIterationCount"], out nAlertIteration))
                            nAlertIteration = 0;
                        int nAlertDestinationID;
                        if (!Int32.TryParse(mm_meta["EAAlertDestinationID"], out nAlertDestinationID))
                            nAlertDestinationID = 0;
                        int nAlertDestinationIteration;
                        if (!Int32.TryParse(mm_meta["EAAlertDestinationIterationCount"], out nAlertDestinationIteration))
                            nAlertDestinationIteration = 0;
                        DateTime? dtAlertValidUntil = xmlMessage.GetNodeDateTimeValue("mm_message/mm_header/@validity");
                        // Only Local times are converted. Utc and Unspecified values are kept as
                        // they are.
                        if (dtAlertValidUntil?.Kind == DateTimeKind.Local)
                            dtAlertValidUntil = dtAlertValidUntil.Value.ToUniversalTime();
                        // Example: with no validity attribute and UtcNow at 10:00, ValidUntil
                        // becomes 11:00 UTC.
                        if (dtAlertValidUntil == null)
                            dtAlertValidUntil = DateTime.UtcNow + TimeSpan.FromHours(1);

                        int nUserID = (int)xmlMessage.GetNodeIntValue("mm_message/mm_header/@userid_to");
                        // A negative priority gives a null AlertSeverity. Reply actions are split
                        // on ';' with empty entries dropped, so "Ack;;Decline" gives two entries,
                        // and a missing meta item gives null.
                        return new AlertNotificationInfo
                        {
                            AlertID = nAlertID,
                            ShortID = shortID,
                            To = xmlMessage.GetNodeValue("mm_message/mm_header/@to"),
                            UserID = nUserID,
                            ValidUntil = dtAlertValidUntil.Value,
                            AlertIteration = nAlertIteration,
                            AlertDestinationID = nAlertDestinationID,
                            AlertDestinationIteration = nAlertDestinationIteration,
                            AlertSeverity = priority < 0 ? null : EnumHelper.TryParseToEnum<AlertSeverities>(priority),
                            AlertReplyActions = mm_meta["EATicketReplyActions"]?.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries),
                            Type = type
                        };
                    }
                }
            }

            return null;
        }
    }
}
