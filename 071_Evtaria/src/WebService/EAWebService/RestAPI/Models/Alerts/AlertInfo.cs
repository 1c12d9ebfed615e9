using System;
using System.Collections.Generic;

namespace Evtaria.WebService.EAWebService.RestAPI.Models.Alerts
{
    /// <summary>An alert as the REST API shows it</summary>
    public class AlertInfo
    {
        /// <summary>The alert's id</summary>
        public int ID { get; set; }

        /// <summary>The alert's subject</summary>
        public string Subject { get; set; }

        /// <summary>The alert's text</summary>
        public string Text { get; set; }

        /// <summary>The alert's status</summary>
        public AlertStatusCodes Status { get; set; }

        /// <summary>The alert's severity</summary>
        public Severities Severity { get; set; }

        /// <summary>When the alert was created</summary>
        public DateTime CreationTime { get; set; }

        /// <summary>When the alert was acknowledged</summary>
        public DateTime? AcknowledgedTime { get; set; }

        /// <summary>When the alert was closed</summary>
        public DateTime? ClosingTime { get; set; }

        /// <summary>What the alert is addressed to</summary>
        public DestinationTypes DestinationType { get; set; }

        /// <summary>The user the alert is addressed to</summary>
        public User DestinationUser { get; set; }

        /// <summary>The team the alert is addressed to</summary>
        public Team DestinationTeam { get; set; }

        /// <summary>The user who acknowledged the alert</summary>
        public User AcknowledgedBy { get; set; }

        /// <summary>The user who forwarded the alert</summary>
        public User ForwardedBy { get; set; }

        /// <summary>The user who sent the alert</summary>
        public User SourceUser { get; set; }

        /// <summary>The parameters of the event that raised the alert</summary>
        public Dictionary<string, string> Parameters { get; set; }

        /// <summary>The alert's annotations, oldest first</summary>
        public List<AlertResponse> Responses { get; set; }
    }
}
