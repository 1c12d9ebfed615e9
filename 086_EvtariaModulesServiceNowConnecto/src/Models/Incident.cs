using System;
using System.Linq;
using Evtaria.Xml;

namespace Evtaria.Modules.ServiceNowConnector.Models
{
    /// <summary>
    /// Incident Model.
    /// </summary>
    public class Incident
    {
        // --- Public API props

        /// <summary>
        /// Gets or sets the number of incident.
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// Gets or sets the events short description.
        /// </summary>
        public string ShortDescription { get; set; }

        /// <summary>
        /// Gets or sets the events description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the assignment group to which this event belongs.
        /// </summary>
        public string AssignmentGroup { get; set; }

        /// <summary>
        /// Gets or sets the user who the ticket has been assigned to.
        /// </summary>
        public string AssignedTo { get; set; }

        /// <summary>
        /// Gets or sets the date and time of when the event was closed.
        /// </summary>
        public DateTime? ClosedAt { get; set; }

        /// <summary>
        /// Gets or sets the user who closed the ticket.
        /// </summary>
        public string ClosedBy { get; set; }

        /// <summary>
        /// Gets or sets the user ID of the user who opened the form.
        /// </summary>
        public string OpenedBy { get; set; }

        /// <summary>
        /// Gets or sets the date and time of when the event was opened.
        /// </summary>
        public DateTime? OpenedAt { get; set; }

        /// <summary>
        /// Gets or sets the number of repots this ticket has had.
        /// </summary>
        public int? Reopened { get; set; }

        /// <summary>
        /// Gets or sets the impact of the event.
        /// </summary>
        public string Impact { get; set; }

        /// <summary>
        /// Gets or sets the urgency of the event.
        /// </summary>
        public string Urgency { get; set; }

        /// <summary>
        /// Gets or sets the priority ID.
        /// </summary>
        public int? Priority { get; set; }

        /// <summary>
        /// Gets or sets the category of the event.
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// Gets or sets the subcategory of the event.
        /// </summary>
        public string Subcategory { get; set; }

        /// <summary>
        /// Gets or sets the state ID.
        /// </summary>
        public string IncidentState { get; set; }

        /// <summary>
        /// Gets or sets the way the user communicated the issue
        /// </summary>
        public string ContactType { get; set; }

        /// <summary>
        /// Gets or sets the problem record that was created when this incident was opened.
        /// </summary>
        public string ProblemId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the notifications are shown or not.
        /// </summary>
        public bool? Knowledge { get; set; }

        /// <summary>
        /// Gets or sets the number of reassignment attempts on this record.
        /// </summary>
        public int? ReassignmentCount { get; set; }

        /// <summary>
        /// Gets or sets the resolution code.
        /// </summary>
        public string CloseCode { get; set; }

        /// <summary>
        /// Gets or sets the resolution notes, narrative of events.
        /// </summary>
        public string CloseNotes { get; set; }

        /// <summary>
        /// Gets or sets the date and time on which the event was resolved.
        /// </summary>
        public DateTime? ResolvedAt { get; set; }

        /// <summary>
        /// Gets or sets the user ID of the user who resolved the event.
        /// </summary>
        public string ResolvedBy { get; set; }

        /// <summary>
        /// Gets or sets the worknotes of the event.
        /// </summary>
        public string WorkNotes { get; set; }

        /// <summary>
        /// Gets or sets the additional comments the user has for the event.
        /// </summary>
        public string AdditionalComments { get; set; }

        /// <summary>
        /// Gets or sets the configuration item ID from which this event was generated.
        /// </summary>
        public string ConfigurationItem { get; set; }

        /// <summary>
        /// Gets or sets the alert user ID.
        /// </summary>
        public string Caller { get; set; }

        /// <summary>
        /// Gets or sets the ID of the location of where the event took place.
        /// </summary>
        public string Location { get; set; }
    }
}
