using System;
using Evtaria.Web.EnterpriseAlert;
using Newtonsoft.Json;

namespace Evtaria.WebService.EAWebService.RestAPI
{
    /// <summary>
    /// Enum for Event Statuses.
    /// </summary>
    public enum EventStatusCodes
    {
        /// <summary>
        /// Event queued.
        /// </summary>
        Queued,
        
        /// <summary>
        /// Event transmitted.
        /// </summary>
        Transmitted,
        
        /// <summary>
        /// Event failed.
        /// </summary>
        Failed,

        /// <summary>
        /// Event processed.
        /// </summary>
        Processed
    }

    /// <summary>
    /// Class to store the event status information.
    /// </summary>
    public class EventStatus
    {
        /// <summary>
        /// External Id of the event.
        /// </summary>
        public string ExternalID { get; set; }
        
        /// <summary>
        /// Event Id of the Event.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public int? EventID { get; set; }
        
        /// <summary>
        /// Status code indicating the status expressed as a number:<para></para>
        /// Event queued;<para></para>
        /// Event transmitted;<para></para>
        /// Event failed;
        /// Event processed.
        /// </summary>
        public EventStatusCodes StatusCode { get; set; }
        
        /// <summary>
        /// Status description indicating the status as string.
        /// </summary>
        public string StatusDescription { get; set; }
        
        /// <summary>
        /// Date and time of the event processing.
        /// </summary>
        public DateTime Timestamp { get; set; }
        
        /// <summary>
        /// The number of applied policies.
        /// </summary>
        public int AppliedPolicies { get; set; }
        
        /// <summary>
        /// The number of duplicates.
        /// </summary>
        public int Duplicates { get; set; }
        
        /// <summary>
        /// The number of delayed alerts.
        /// </summary>
        public int AlertsDelayed { get; set; }
        
        /// <summary>
        /// The number of created alerts.
        /// </summary>
        public int AlertsCreated { get; set; }

        /// <summary>
        /// List of AlertIDs.
        /// </summary>
        public int[] AlertIDs { get; set; } = new int[0];
        
        /// <summary>
        /// Sets the status of the EventStatus.
        /// </summary>
        /// <param name="code">Status code.</param>
        /// <param name="description">Status description.</param>
        internal void SetStatus(EventStatusCodes code, string description = null)
        {
            // Status is kept in step with StatusCode here, so the JSON carries both the number and
            // the enum name, for example Failed gives "Failed".
            this.StatusCode = code;
            this.Status = code.ToString();
            // A null description becomes an empty string, so StatusDescription is never null after
            // this call.
            this.StatusDescription = string.IsNullOrEmpty(description) ? string.Empty : description;
        }
        
        /// <summary>
        /// The status code as string.
        /// </summary>
        public string Status { get; set; } = EventStatusCodes.Queued.ToString();
    }

    /// <summary>
    /// Class with Extensions for the EventStatus.
    /// </summary>
    internal static class EventStatusExtensions
    {
        /// <summary>
        /// Extension to convert the Evtaria.Web.EnterpriseAlert.EventStatus to RestAPI EventStatus.
        /// </summary>
        /// <param name="status">object to convert.</param>
        /// <returns>converted RestAPI.EventStatus.</returns>
        public static EventStatus ToRestApiEventStatus(this Evtaria.Web.EnterpriseAlert.EventStatus status)
        {
            // A null input gives null rather than throwing, so callers have to handle a missing
            // status themselves.
            if (status == null)
            {
                return null;
            }

            // AlertIDs takes the source array reference, so the empty-array default is replaced
            // even when the source holds null.
            var restStatus = new EventStatus()
            {
                ExternalID     = status.ExternalID,
                EventID        = status.EventID,
                Timestamp      = status.Timestamp,
                AlertsCreated  = status.AlertsCreated,
                AlertsDelayed  = status.AlertsDelayed,
                AppliedPolicies= status.AppliedPolicies,
                Duplicates     = status.Duplicates,
                AlertIDs       = status.AlertIDs
            };

            // Every converted status is reported as Processed with an empty description, whatever
            // state the source object had.
            restStatus.SetStatus(EventStatusCodes.Processed);
            return restStatus;
        }
    }
}
