using System;

namespace Evtaria.Common.Definitions.EnterpriseAlert.Constants
{
	/// <summary>
	/// Status of one ticket message. MMTICKETMESSAGE.STATUS holds the lower-cased name, and the
	/// statistics filters combine values, so each member is its own bit. Numbers shared with the
	/// ticket status flags are the same.
	/// </summary>
	[Flags]
	public enum TicketMessageStatus {
		Unknown = 0x0000,
		Open = 0x0001,
		Closed = 0x0002,
		Failed = 0x0004,
		Error = 0x0008,
		Acknowledged = 0x0010,
		NotAccepted = 0x0020,
		Unanswered = 0x0040,
		Forwarded = 0x0200,
		Buffered = 0x0400,
		Delivered = 0x0800,
		Answered = 0x1000,
		UserUnavailable = 0x2000,
		Omitted = 0x4000,
		Withheld = 0x8000,
		SoftwareError = 0x10000,
		FloodProtected = 0x20000,
		Escalated = 0x40000,
		Annotated = 0x80000,
		Followup = 0x100000,
		EventGroup = 0x200000
	}
}
