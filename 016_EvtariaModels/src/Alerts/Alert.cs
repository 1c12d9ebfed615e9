/*
 * Models one alert as a serializable record of identifiers, parties, timestamps, status, severity,
 * workflow, message text, acknowledgement and delivery counters, and a linked AlertDetails object.
 * Every stored property is a DataMember, so DataContract serialization carries the raw state, and
 * the get-only predicates are recomputed from it on each read. The predicates read only Status,
 * Options and AlertType, so changing any of those three at once changes StatusView, the Is* flags
 * and the two Can* checks. Setting Details links the details object back to this alert.
 */
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Xml;
using System;
using System.Runtime.Serialization;
using System.Web.Script.Serialization;

namespace Evtaria.Models.Alerts
{
    [Serializable]
    [DataContract]
    public class Alert
    {
        /// <summary>
        /// Backing field for Details, kept explicit so the setter can wire the back-reference.
        /// </summary>
        private AlertDetails m_alertDetails;

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int ShortId { get; set; }

        [DataMember]
        public int UniqueId { get; set; }

        [DataMember]
        public AlertTypes AlertType { get; set; }

        [DataMember]
        public Entity Destination { get; set; }

        [DataMember]
        public Entity AcknowledgedBy { get; set; }

        [DataMember]
        public Entity CurrentlyNotifying { get; set; }

        [DataMember]
        public DateTime CreationTime { get; set; }

        [DataMember]
        public DateTime? AcknowledgedTime { get; set; }

        [DataMember]
        public DateTime? ClosingTime { get; set; }

        [DataMember]
        public DateTime? LastModified { get; set; }

        [DataMember]
        public DateTime? ResponseTimeout { get; set; }

        [DataMember]
        public AlertStatus Status { get; set; }

        [DataMember]
        public AlertSeverities Severity { get; set; }

        [DataMember]
        public WorkflowActions Workflow { get; set; }

        /// <summary>
        /// ScriptIgnore drops Options from JavaScriptSerializer output while DataContract still
        /// carries it; its DontDisplayInOverdueTable bit feeds StatusView and IsInOverdue.
        /// </summary>
        [DataMember]
        [ScriptIgnore]
        public AlertOptions Options { get; set; }

        [DataMember]
        public XMLMessageOptions MsgOptions { get; set; }

        [DataMember]
        public string Tags { get; set; }

        [DataMember]
        public string Subject { get; set; }

        [DataMember]
        public string MessageText { get; set; }

        [DataMember]
        public AlertDetails Details
        {
            get { return m_alertDetails; }
            set
            {
                m_alertDetails = value;
                // The back-reference lets AlertDetails.CurrentNotification read
                // ParentAlert.Workflow to decide whether a Buffered notification counts as
                // current; assigning null only clears the field.
                if (value != null)
                {
                    value.ParentAlert = this;
                }
            }
        }

        [DataMember]
        public int AcknowledgementsRequired { get; set; }

        [DataMember]
        public int Acknowledgements { get; set; }

        [DataMember]
        public int DeliveriesRequired { get; set; }

        [DataMember]
        public int Deliveries { get; set; }

        /// <summary>
        /// Maps the raw Status to the view bucket; the overdue group is split by the
        /// DontDisplayInOverdueTable option, and every status not listed, such as Closed or
        /// Forwarded, falls to Closed.
        /// </summary>
        public AlertStatusViews StatusView
        {
            get
            {
                switch (Status)
                {
                    case AlertStatus.Open:
                        return AlertStatusViews.Open;
                    case AlertStatus.Accepted:
                        return AlertStatusViews.Acknowledged;
                    case AlertStatus.Canceled:
                    case AlertStatus.NotAccepted:
                    case AlertStatus.Unanswered:
                    case AlertStatus.Error:
                    case AlertStatus.Failed:
                        // Bitwise test where a clear DontDisplayInOverdueTable bit keeps the
                        // status in Overdue. Example: Status Unanswered with Options lacking the
                        // bit gives Overdue; with the bit set it gives Closed, and IsInOverdue
                        // flips from true to false the same way.
                        if ((Options & AlertOptions.DontDisplayInOverdueTable) == 0)
                        {
                            return AlertStatusViews.Overdue;
                        }
                        return AlertStatusViews.Closed;
                    default:
                        return AlertStatusViews.Closed;
                }
            }
        }

        public bool IsNew
        {
            get { return Status == AlertStatus.Open; }
        }

        public bool IsNotClosed
        {
            // An alert is open when it is new, acknowledged or overdue; Forwarded and Closed
            // are not in any of these, so they count as closed.
            get { return IsNew || IsAcknowledged || IsInOverdue; }
        }

        public bool IsAcknowledged
        {
            get { return Status == AlertStatus.Accepted; }
        }

        /// <summary>
        /// Narrower than IsClosed: true only for the Closed status, whereas IsClosed is also true
        /// for Forwarded and for overdue-group statuses whose DontDisplayInOverdueTable bit is set.
        /// </summary>
        public bool IsResolved
        {
            get { return Status == AlertStatus.Closed; }
        }

        public bool IsClosed
        {
            get { return !IsNotClosed; }
        }

        /// <summary>
        /// True only for the overdue status group while DontDisplayInOverdueTable is clear,
        /// mirroring the Overdue branch of StatusView.
        /// </summary>
        public bool IsInOverdue
        {
            get
            {
                // This status list must stay identical to the one in StatusView, or IsNotClosed
                // and StatusView will disagree about the same alert.
                switch (Status)
                {
                    case AlertStatus.Canceled:
                    case AlertStatus.NotAccepted:
                    case AlertStatus.Unanswered:
                    case AlertStatus.Error:
                    case AlertStatus.Failed:
                        if ((Options & AlertOptions.DontDisplayInOverdueTable) == 0)
                        {
                            return true;
                        }
                        return false;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// These four predicates test AlertType only: IsTeamAlert is true for exactly the union of
        /// the IsTeamBroadcast and IsTeamEscalation types, and IsSchedule takes one type from each
        /// of those pairs, STeam and SGroup.
        /// </summary>
        public bool IsTeamBroadcast
        {
            get { return AlertType == AlertTypes.SGroup || AlertType == AlertTypes.Group; }
        }

        public bool IsTeamAlert
        {
            get
            {
                return AlertType == AlertTypes.Team ||
                    AlertType == AlertTypes.STeam ||
                    AlertType == AlertTypes.SGroup ||
                    AlertType == AlertTypes.Group;
            }
        }

        public bool IsTeamEscalation
        {
            get { return AlertType == AlertTypes.Team || AlertType == AlertTypes.STeam; }
        }

        public bool IsSchedule
        {
            get { return AlertType == AlertTypes.STeam || AlertType == AlertTypes.SGroup; }
        }

        /// <summary>
        /// Forwarded can still send notifications although IsNotClosed reports it as closed;
        /// Accepted cannot send.
        /// </summary>
        public bool CanSendNotifications
        {
            get
            {
                // Only Open and Forwarded pass; the overdue-group statuses return false even when
                // IsInOverdue still shows them as open.
                AlertStatus alertStatus = Status;
                if (alertStatus == AlertStatus.Open || alertStatus == AlertStatus.Forwarded)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Same statuses as CanSendNotifications plus Accepted, so an acknowledged alert still
        /// accepts responses but sends no more notifications.
        /// </summary>
        public bool CanReceiveResponses
        {
            get
            {
                // Closed and the overdue group, such as Unanswered or Failed, return false
                // whatever Options holds.
                AlertStatus alertStatus = Status;
                if (alertStatus == AlertStatus.Open || alertStatus == AlertStatus.Accepted || alertStatus == AlertStatus.Forwarded)
                {
                    return true;
                }
                return false;
            }
        }
    }
}
