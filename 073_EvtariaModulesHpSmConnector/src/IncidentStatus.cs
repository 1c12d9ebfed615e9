/*
 * String constants for incident and alert states, resolution fix types, job execution parameter
 * names and the incident category, plus the reply texts that end a record listing.
 * IncidentAlertStatus values are lowercase apart from DeadlineAlert, while IncidentStatus values
 * are title case. The two sets therefore differ even for the same word, e.g. "closed" versus
 * "Closed".
 */
using System;

namespace Evtaria.Modules.HpSmConnector
{
    public class IncidentAlertStatus
    {
        public const string Open = "open";
        public const string Closed = "closed";
        public const string Updated = "updated";
        public const string Resolved = "resolved";
        public const string Reopened = "reopened";
        public const string AlertStage1 = "alert stage 1";
        public const string AlertStage2 = "alert stage 2";
        public const string AlertStage3 = "alert stage 3";
        /// <summary>
        /// Unlike the other alert statuses this value is uppercase, so a case-sensitive comparison
        /// must use this exact casing.
        /// </summary>
        public const string DeadlineAlert = "DEADLINE ALERT";
    }

    public class IncidentStatus
    {
        /// <summary>
        /// Closed here is "Closed", distinct from the lowercase "closed" that ConnectorEntity and
        /// EventManager write as the ticket status.
        /// </summary>
        public const string Open = "Open";
        public const string Closed = "Closed";
        public const string PendingOther = "Pending Other";
        public const string Referred = "Referred";
        public const string ReplacedProblem = "Replaced Problem";
        public const string Resolved = "Resolved";
        public const string Accepted = "Accepted";
        public const string Rejected = "Rejected";
        public const string WorkInProgress = "Work In Progress";
        public const string PendingCustomer = "Pending Customer";
        public const string PendingVendor = "Pending Vendor";
        public const string PendingChange = "Pending Change";
    }

    public class IncidentResolutionFixTypes
    {
        public const string Permanent = "permanent";
    }

    public class JobExecutionParameters
    {
        /// <summary>
        /// Display-style parameter names with spaces; Service maps to "Affected Service" and
        /// JournalUpdates to the singular "Journal Update".
        /// </summary>
        public const string IncidentID = "Incident ID";
        public const string Title = "Title";
        public const string Description = "Description";
        public const string AssignmentGroup = "Assignment Group";
        public const string Service = "Affected Service";
        public const string Area = "Area";
        public const string Subarea = "Subarea";
        public const string Urgency = "Urgency";
        public const string Impact = "Impact";
        public const string Assignee = "Assignee";
        public const string Status = "Status";
        public const string JournalUpdates = "Journal Update";
        public const string ClosureCode = "Closure Code";
        public const string Solution = "Solution";
    }

    public class IncidentCategory
    {
        public const string Incident = "incident";
    }

    public class IncidentConstants
    {
        /// <summary>
        /// Two language wordings of the no-more-records reply, so a check against this array should
        /// accept either entry.
        /// </summary>
        public static string[] NO_MORE_RECORDS = new string[] { "No (more) records found", "Keine (weiteren) Datensätze gefunden" };
    }
}
