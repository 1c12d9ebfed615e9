using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Models;
using Evtaria.Models.Alerts;

namespace Evtaria.Web.UI.Alerts
{
    /// <summary>
    /// serializable class that contains alert information based on <see cref="Alert"/>
    /// </summary>
    [DataContract, Serializable]
    public class AlertInfo
    {
        #region Public Properties

        /// <summary>
        /// Alert unique id
        /// </summary>
        [DataMember]
        public int UniqueId { set; get; }

        /// <summary>
        /// see <see cref="Alert.ShortId"/>
        /// </summary>
        [DataMember]
        public int ShortId { set; get; }

        /// <summary>
        /// see <see cref="Alert.Subject"/>
        /// </summary>
        [DataMember]
        public string Subject { set; get; }

        /// <summary>
        /// see <see cref="Alert.MessageText"/>
        /// </summary>
        [DataMember]
        public string Text { set; get; }

        /// <summary>
        /// see <see cref="Alert.Destination"/>
        /// </summary>
        [DataMember]
        public string Destination { set; get; }

        /// <summary>
        /// see <see cref="Alert.Tags"/>
        /// </summary>
        [DataMember]
        public string Tags { set; get; }

        /// <summary>
        /// see <see cref="Alert.Severity"/>
        /// </summary>
        [DataMember]
        public int Priority { set; get; }

        /// <summary>
        /// The notification status of the ticket.
        /// Holds data for column "Notification status".
        /// </summary>
        [DataMember]
        public string NotificationStatus { set; get; }

        /// <summary>
        /// For sorting. Set to the closing time if present, otherwise the acknowledged time if present,
        /// otherwise the creation time.
        /// </summary>
        [DataMember]
        public DateTime Timestamp { set; get; }

        /// <summary>
        /// Time column value and tooltip.
        /// </summary>
        [DataMember]
        public string Time { set; get; }

        #endregion // Public Properties

        #region Public Methods

        /// <summary>
        /// Converts an Alert model object to an AlertInfo.
        /// </summary>
        /// <param name="alert">An alert</param>
        /// <returns>An AlertInfo object</returns>
        public static AlertInfo FromAlert(Alert alert)
        {
            // Stays null for any status other than new or acknowledged, and when the related
            // person or destination is missing.
            string notificationStatus = null;
            // A new alert shows who is being notified right now; an acknowledged alert shows who
            // acknowledged it.
            if (alert.Status == AlertStatus.Open && alert.CurrentlyNotifying != null)
            {
                // DisplayName is preferred; Name is used when DisplayName is null or empty.
                string destination = string.IsNullOrEmpty(alert.CurrentlyNotifying.DisplayName) ?
                    alert.CurrentlyNotifying.Name : alert.CurrentlyNotifying.DisplayName;
                // The name is cut to 100 characters before it is put into the localized format
                // string.
                notificationStatus = string.Format(Resources.StringTable.ALERT_CENTER_NOTIFYING_FORMAT,
                    StringFormatter.ToMaxLengthStringCutRear(destination, 100, true));
            }
            else if (alert.Status == AlertStatus.Accepted && alert.AcknowledgedBy != null)
            {
                string ackBy = string.IsNullOrEmpty(alert.AcknowledgedBy.DisplayName) ?
                    alert.AcknowledgedBy.Name : alert.AcknowledgedBy.DisplayName;
                // Same 100-character limit as the notifying text, so both status texts stay the
                // same width.
                notificationStatus = string.Format(Resources.StringTable.ALERT_CENTER_ACKNOWLEDGED_BY_FORMAT,
                    StringFormatter.ToMaxLengthStringCutRear(ackBy, 100, true));
            }

            // Determine the latest relevant time for sorting
            DateTime maxTime = alert.ClosingTime.HasValue ? alert.ClosingTime.Value :
                alert.AcknowledgedTime.HasValue ? alert.AcknowledgedTime.Value : alert.CreationTime;

            // Subject and Text are cut to 150 characters, Destination to 50 and Tags to 100. For
            // example, a 200-character subject is cut down to 150.
            AlertInfo alertInfo = new AlertInfo()
            {
                ShortId = alert.ShortId,
                Subject = StringFormatter.ToMaxLengthStringCutRear(alert.Subject, 150, true),
                Text = StringFormatter.ToMaxLengthStringCutRear(alert.MessageText, 150, true),
                Destination = alert.Destination != null ?
                    StringFormatter.ToMaxLengthStringCutRear(
                    string.IsNullOrEmpty(alert.Destination.DisplayName) ? alert.Destination.Name : alert.Destination.DisplayName, 50, true) : null,
                Tags = StringFormatter.ToMaxLengthStringCutRear(alert.Tags, 100, true),
                Priority = (int)alert.Severity,
                NotificationStatus = notificationStatus,
                Timestamp = maxTime,
                Time = StringFormatter.GetTimestampString(maxTime),
                UniqueId = alert.UniqueId
            };

            // Timestamp and Time come from the same value, so the column sorts in the same order
            // as the text it shows.
            return alertInfo;
        }

        /// <summary>
        /// Converts a list of Alert model objects to a list of AlertInfo objects.
        /// </summary>
        /// <param name="listAlerts">A list of alerts</param>
        /// <returns>A list of AlertInfo objects</returns>
        public static List<AlertInfo> FromAlerts(List<Alert> listAlerts)
        {
            // A null input gives null, not an empty list.
            if (listAlerts == null)
            {
                return null;
            }
            List<AlertInfo> listAlertInfos = new List<AlertInfo>();
            foreach (Alert alert in listAlerts)
            {
                // The output keeps the input order, with exactly one record per alert.
                listAlertInfos.Add(FromAlert(alert));
            }

            return listAlertInfos;
        }
        #endregion // Public Methods
    }
}
