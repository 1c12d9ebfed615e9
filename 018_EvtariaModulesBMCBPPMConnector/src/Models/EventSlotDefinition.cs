/*
 * Holds the string keys that name event slots, plus the status codes those slots carry.
 * GetDateIDsAsArray groups the slot keys that hold dates.
 */
namespace Evtaria.Modules.BMCBPPMConnector.Models
{
	public class EventSlotIdentifier
	{
		public const string EventId = "mc_ueid";
		public const string Notifications = "mc_notification_history";
		public const string Notes = "mc_notes";
		public const string Status = "status";
		public const string Owner = "mc_owner";
		public const string Date = "date";
		public const string IsNotified = "isNotified";
		public const string IncidentTime = "mc_incident_time";
		public const string IncidentReportTime = "mc_incident_report_time";
		public const string ArrivalTime = "mc_arrival_time";
		public const string LocalReceptionTime = "mc_local_reception_time";
		public const string ReceptionTime = "reception_time";
		public const string ToolTime = "mc_tool_time";
		public const string ModificationDate = "mc_date_modification";
		public const string PnLastTime = "pn_last_time";
		public const string Cell = "ea_cell";
		public const string Severity = "severity";

		/// <summary>
		/// Builds a new array on each call, listing the nine date-valued slot keys from Date to
		/// PnLastTime. Other keys, such as Status or Severity, are left out.
		/// </summary>
		public static string[] GetDateIDsAsArray()
		{
			return new string[] { Date, IncidentTime, IncidentReportTime, ArrivalTime, LocalReceptionTime, ReceptionTime, ToolTime, ModificationDate, PnLastTime };
		}
	}

	/// <summary>
	/// Status codes stored in the status slot. EventStatusHelper maps them to and from display
	/// words.
	/// </summary>
	public class EventStatuses
	{
		public const string Acknowledged = "ACK";
		public const string Assigned = "ASSIGNED";
		public const string Closed = "CLOSED";
		public const string Open = "OPEN";
		public const string Blackout = "BLACKOUT";
	}
}
