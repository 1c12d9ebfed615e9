namespace Evtaria.Common.Definitions.EnterpriseAlert.Constants
{
	/// <summary>
	/// The alert statuses that events and the API name, and the values MMTICKET.STATUS holds for
	/// them.
	/// </summary>
	public static class TicketStatus
	{
		/// <summary>
		/// "open", "acknowledged" and "resolved" (any case) give "open", "accepted" and "closed";
		/// any other name gives null.
		/// </summary>
		public static string ToInternalTicketStatus(string strStatus)
		{
			switch (strStatus?.ToLowerInvariant())
			{
				case "open": return "open";
				case "acknowledged": return "accepted";
				case "resolved": return "closed";
				default: return null;
			}
		}

		/// <summary>
		/// The way back: "open", "accepted" and "closed" (any case) give "open", "acknowledged" and
		/// "resolved"; any other value, none too, gives an empty string.
		/// </summary>
		public static string FromInternalTicketStatus(string strStatus)
		{
			switch (strStatus?.ToLowerInvariant())
			{
				case "open": return "open";
				case "accepted": return "acknowledged";
				case "closed": return "resolved";
				default: return string.Empty;
			}
		}
	}
}
