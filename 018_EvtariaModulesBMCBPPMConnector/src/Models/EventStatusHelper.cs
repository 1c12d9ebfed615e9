/*
 * Translates in both directions between display words such as "Assigned" and the short status
 * codes in EventStatuses.
 */
namespace Evtaria.Modules.BMCBPPMConnector.Models
{
	internal static class EventStatusHelper
	{
		/// <summary>
		/// Matching is exact and case-sensitive: "Closed" gives "CLOSED", while "closed", null or
		/// any unknown word gives an empty string.
		/// </summary>
		public static string StringToEventStatus(string strInput)
		{
			switch (strInput)
			{
				case "Assigned": return EventStatuses.Assigned;
				case "Acknowledged": return EventStatuses.Acknowledged;
				case "Closed": return EventStatuses.Closed;
				case "Open": return EventStatuses.Open;
				case "Blackout": return EventStatuses.Blackout;
				default: break;
			}
			return string.Empty;
		}

		/// <summary>
		/// Inverse of StringToEventStatus: "ACK" gives "Acknowledged", and an unknown code or null
		/// gives an empty string.
		/// </summary>
		public static string EventStatusToString(string strInput)
		{
			switch (strInput)
			{
				case EventStatuses.Assigned: return "Assigned";
				case EventStatuses.Acknowledged: return "Acknowledged";
				case EventStatuses.Closed: return "Closed";
				case EventStatuses.Open: return "Open";
				case EventStatuses.Blackout: return "Blackout";
				default: break;
			}
			return string.Empty;
		}
	}
}
