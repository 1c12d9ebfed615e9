namespace Evtaria.Common.Definitions.EnterpriseAlert.Constants
{
	/// <summary>
	/// State of a ticket as the dashboard counts it. Open and Closed keep the numbers of
	/// AlertStatus, which the alert status column stores; the other states follow after
	/// AlertStatus.Forwarded (10), so no number stands for two states.
	/// </summary>
	public enum TicketState
	{
		Open = 1,
		Closed = 3,
		New = 11,
		Unconfirmed = 12,
		Unread = 13,
		Pending = 14,
		Assigned = 15,
		Taken = 16,
		ClosedByAcknowledge = 17,
		ClosedByResolutionNote = 18,
		ClosedByAction = 19
	}
}
