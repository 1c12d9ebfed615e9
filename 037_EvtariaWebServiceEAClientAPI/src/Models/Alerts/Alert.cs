/*
 * Builds the alert data contract returned to API clients from three sources: a ticket table row, a
 * domain alert object and a stored-procedure result row. Each static factory copies the shared
 * fields and, when an overview is requested, reports alerts flagged ShowAsNew as closed. It then
 * fills the texts and times, and keeps a response timeout only for alerts not yet accepted or
 * closed. Every status assignment goes through the Status setter, which rewrites forwarded as
 * closed, so the lowercase status checks in the factories see the rewritten value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Evtaria.DataAccess.EA.Database;
using Evtaria.WebService.EAClientAPI.Common;
using Evtaria.WebService.EAClientAPI.Models.Attachments;

using CommonDefs = Evtaria.Common.Definitions;
using EAEnums = Evtaria.Common.Definitions.EnterpriseAlert;

namespace Evtaria.WebService.EAClientAPI.Models.Alerts
{
    /// <summary>
    /// Code outside the class gets instances only through the static factories below, since the
    /// constructor is private.
    /// </summary>
    [Serializable]
    [DataContract]
    public class Alert
    {
        /// <summary>
        /// Backing store for Status, holding the value after the forwarded-to-closed rewrite.
        /// </summary>
        private string m_strStatus;
        
        [DataMember(IsRequired = true)]
        [Required]
        public int ID { get; set; }
        [DataMember]
        public int InternalID { get; set; }
        [DataMember]
        public string SourceUser { get; set; }
        [DataMember]
        public string Destination { get; set; }
        [DataMember]
        public string Subject { get; set; }
        [DataMember]
        public string AlarmText { get; set; }

        [DataMember]
        public string Status
        {
            get
            {
                return m_strStatus;
            }
            set
            {
                // The match below is exact and case-sensitive: only lowercase forwarded is
                // rewritten, and null or any other value is stored unchanged.
                string strNewValue = value;

                /* Convert FORWARDED status to CLOSED for external applications.
                * This is necessary because forwarded status has no counterpart in the status bar,
                * hence will be interpreted as None and prevents the alert from being closed
                * (even though the alert actually is closed, it only shows a different status).
                */
                if (strNewValue == "forwarded")
                {
                    strNewValue = "closed";
                }

                m_strStatus = strNewValue;
            }
        }
        
        [DataMember]
        public int Priority { get; set; }
        [DataMember]
        public int Type { get; set; }

        [DataMember]
        public DateTime? CreationTime { get; set; }
        [DataMember]
        public DateTime? ClosingTime { get; set; }
        [DataMember]
        public DateTime? AcceptedTime { get; set; }
        [DataMember]
        public DateTime? CanceledTime { get; set; }

        [DataMember]
        public string AcceptedBy { get; set; }
        [DataMember]
        public string ClosedBy { get; set; }
        [DataMember]
        public string CanceledBy { get; set; }

        [DataMember]
        public int EscalationStepsLeft { get; set; }
        [DataMember]
        public DateTime? TicketTimeout { get; set; }

        [DataMember]
        public int TimeToAccept { get; set; }
        [DataMember]
        public bool IsAcceptable { get; set; }
        [DataMember]
        public bool IsManagedByUser { get; set; }
        [DataMember]
        public bool IsAddressedToUser { get; set; }
        [DataMember]
        public bool HasAttachments { get; set; }

        [DataMember]
        public List<Attachment> Attachments { get; set; }
        [DataMember]
        public List<MessageHistory> Messages { get; set; }
        [DataMember]
        public List<EventParameter> EventParameters { get; set; }
        [DataMember]
        public List<Contact> Contacts { get; set; }

        /// <summary>
        /// Starts every collection empty so each factory hands out non-null lists.
        /// </summary>
        private Alert()
        {
            Attachments = new List<Attachment>();
            Messages = new List<MessageHistory>();
            EventParameters = new List<EventParameter>();
            Contacts = new List<Contact>();
        }

        /// <summary>
        /// Shortens text longer than nMaxLength to a cut ending in three dots, breaking at the last
        /// space where possible. Null, empty or short enough text, or a non-positive limit, comes
        /// back unchanged. Example: "hello world foo" (15 chars) with limit 10 is cut to "hello w",
        /// then back to the space at index 5 giving "hello", and returned as "hello...".
        /// </summary>
        public static string ToMaxLengthString(string strText, int nMaxLength)
        {
            if (!string.IsNullOrEmpty(strText) && nMaxLength > 0 && strText.Length > nMaxLength)
            {
                // Reserves three characters for the appended dots, so the result never exceeds
                // nMaxLength.
                strText = strText.Substring(0, nMaxLength - 3);

                int nLastWhiteSpace = strText.LastIndexOf(' ');
                // A space at index 0 is ignored because cutting there would leave nothing, and
                // text with no space keeps the hard cut.
                if (nLastWhiteSpace > 0)
                {
                    strText = strText.Substring(0, nLastWhiteSpace);
                }

                // Trim drops surrounding spaces so the dots follow the last word directly.
                strText = string.Format("{0}...", strText.Trim());
            }

            return strText;
        }

        /// <summary>
        /// Maps a ticket table row, where a missing internal ID or type becomes 0. IsAcceptable,
        /// IsManagedByUser, IsAddressedToUser and AcceptedBy stay at their defaults here, unlike in
        /// the other two factories.
        /// </summary>
        public static Alert FromMMTICKET(MMTICKET ticketDb, bool bOverview)
        {
            Alert alert = new Alert()
            {
                ID = ticketDb.ID,
                InternalID = ticketDb.INTERNALID.GetValueOrDefault(),
                SourceUser = ticketDb.SOURCEUSER,
                Destination = ticketDb.DESTINATION,
                Status = ticketDb.STATUS,
                Priority = ticketDb.PRIORITY,
                Type = ticketDb.TYPE.GetValueOrDefault(),
                HasAttachments = Toolbox.GetAttachmentStrings(ticketDb.MSGDATA).Length != 0,
                CreationTime = ticketDb.CREATIONTIME
            };

            int? nOptions = null;
            if (bOverview)
            {
                // Keeps only the ShowAsNew bit of the options, so the test below ignores every
                // other flag. The lowercased enum name gives the same lowercase status text the
                // later comparisons use.
                nOptions = ticketDb.OPTIONS & (int)EAEnums.AlertOptions.ShowAsNew;
                if (nOptions == (int)EAEnums.AlertOptions.ShowAsNew)
                {
                    alert.Status = EAEnums.AlertStatus.Closed.ToString().ToLower();
                }
            }

            alert.AlarmText = ticketDb.ALERTTEXT;
            alert.Subject = Toolbox.GetSubject(ticketDb.MSGDATA);
            if (ticketDb.CLOSINGTIME.HasValue)
            {
                alert.ClosingTime = ticketDb.CLOSINGTIME;
            }
            if (ticketDb.ACCEPTEDTIME.HasValue)
            {
                alert.AcceptedTime = ticketDb.ACCEPTEDTIME;
            }
            // nOptions is reused only as a nullable holder, and a missing escalation count leaves
            // EscalationStepsLeft at 0.
            nOptions = ticketDb.ESCALATIONSTEPSLEFT;
            if (nOptions.HasValue)
            {
                alert.EscalationStepsLeft = ticketDb.ESCALATIONSTEPSLEFT.Value;
            }
            // Runs after the overview override, so an alert shown as closed because of ShowAsNew
            // gets no timeout. The case-sensitive compare matches only lowercase accepted and
            // closed.
            if (ticketDb.TICKETTIMEOUT.HasValue && alert.Status != EAEnums.AlertStatus.Accepted.ToString().ToLower() && alert.Status != EAEnums.AlertStatus.Closed.ToString().ToLower())
            {
                alert.TicketTimeout = ticketDb.TICKETTIMEOUT;
            }

            return alert;
        }

        /// <summary>
        /// Maps a domain alert for the profile nProfileId, which decides IsAddressedToUser.
        /// IsAcceptable mirrors the alert's IsNew flag, and EscalationStepsLeft is not set here, so
        /// it stays 0.
        /// </summary>
        public static Alert FromAlert(Evtaria.Models.Alerts.Alert alert, int nProfileId, bool bOverview)
        {
            var retAlert = new Alert
            {
                ID = alert.Id,
                InternalID = alert.ShortId,
                Status = alert.Status.ToString().ToLower(),
                Priority = (int)alert.Severity,
                Type = (int)alert.AlertType,
                CreationTime = alert.CreationTime,
                IsAcceptable = alert.IsNew,
                AcceptedBy = alert.AcknowledgedBy != null ? alert.AcknowledgedBy.DisplayName : null
            };

            if (bOverview && (alert.Options & EAEnums.AlertOptions.ShowAsNew) == EAEnums.AlertOptions.ShowAsNew)
            {
                retAlert.Status = EAEnums.AlertStatus.Closed.ToString().ToLower();
            }

            // Without a destination, Destination stays null and IsAddressedToUser stays false.
            if (alert.Destination != null)
            {
                retAlert.Destination = alert.Destination.DisplayName;
                retAlert.IsAddressedToUser = alert.Destination.ID == nProfileId;
            }
            // Without details, SourceUser stays null and HasAttachments and IsManagedByUser stay
            // false.
            if (alert.Details != null)
            {
                retAlert.SourceUser = alert.Details.SourceUser.DisplayName;
                retAlert.HasAttachments = Toolbox.GetAttachmentStrings(alert.Details.MsgData).Length != 0;
                retAlert.IsManagedByUser = alert.Details.IsManagerOfDestinationTeam;
            }

            retAlert.AlarmText = alert.MessageText;
            retAlert.Subject = alert.Subject;
            if (alert.ClosingTime.HasValue)
            {
                retAlert.ClosingTime = alert.ClosingTime;
            }
            if (alert.AcknowledgedTime.HasValue)
            {
                retAlert.AcceptedTime = alert.AcknowledgedTime;
            }
            // Tests the source alert's enum status rather than retAlert.Status, so here the
            // ShowAsNew overview override does not remove the timeout.
            if (alert.ResponseTimeout.HasValue && alert.Status != EAEnums.AlertStatus.Accepted && alert.Status != EAEnums.AlertStatus.Closed)
            {
                retAlert.TicketTimeout = alert.ResponseTimeout;
            }
            return retAlert;
        }

        /// <summary>
        /// Maps a stored-procedure row that also carries the team relation, the acceptor and the
        /// acceptability used for the per-user flags.
        /// </summary>
        public static Alert FromTicketInfo(sp_GetTicketsForAPIResult ticketDb, bool bOverview)
        {
            // The TEAM code sets the two user flags: TEAM marks the alert as managed, PROFILE as
            // addressed, and MANAGER sets both, while any other code leaves both false.
            // IsAcceptable is set only when the row's value is true.
            Alert alert = new Alert()
            {
                ID = ticketDb.ID,
                InternalID = ticketDb.INTERNALID,
                SourceUser = ticketDb.SOURCEUSER,
                Destination = ticketDb.DESTINATION,
                Status = ticketDb.STATUS,
                Priority = ticketDb.PRIORITY,
                Type = ticketDb.TYPE,
                CreationTime = ticketDb.CREATIONTIME,
                HasAttachments = Toolbox.GetAttachmentStrings(ticketDb.MSGDATA).Length != 0,
                IsManagedByUser = ticketDb.TEAM == (int)TicketResender.TEAMCODE.TEAM || ticketDb.TEAM == (int)TicketResender.TEAMCODE.MANAGER,
                IsAddressedToUser = ticketDb.TEAM == (int)TicketResender.TEAMCODE.PROFILE || ticketDb.TEAM == (int)TicketResender.TEAMCODE.MANAGER,
                AcceptedBy = ticketDb.AcceptedBy,
                IsAcceptable = ticketDb.IsAcceptable == true
            };
            
            int? nOptions = null;
            if (bOverview)
            {
                nOptions = ticketDb.OPTIONS & (int)EAEnums.AlertOptions.ShowAsNew;
                if (nOptions == (int)EAEnums.AlertOptions.ShowAsNew)
                {
                    alert.Status = EAEnums.AlertStatus.Closed.ToString().ToLower();
                }
            }

            alert.AlarmText = ticketDb.ALERTTEXT;
            alert.Subject = Toolbox.GetSubject(ticketDb.MSGDATA);
            if (ticketDb.CLOSINGTIME.HasValue)
            {
                alert.ClosingTime = ticketDb.CLOSINGTIME;
            }
            if (ticketDb.ACCEPTEDTIME.HasValue)
            {
                alert.AcceptedTime = ticketDb.ACCEPTEDTIME;
            }
            nOptions = ticketDb.ESCALATIONSTEPSLEFT;
            if (nOptions.HasValue)
            {
                alert.EscalationStepsLeft = ticketDb.ESCALATIONSTEPSLEFT.Value;
            }
            // Checked after the overview override, so the timeout is dropped for alerts now shown
            // as closed.
            if (ticketDb.TICKETTIMEOUT.HasValue && alert.Status != EAEnums.AlertStatus.Accepted.ToString().ToLower() && alert.Status != EAEnums.AlertStatus.Closed.ToString().ToLower())
            {
                alert.TicketTimeout = ticketDb.TICKETTIMEOUT;
            }

            return alert;
        }
    }
}
