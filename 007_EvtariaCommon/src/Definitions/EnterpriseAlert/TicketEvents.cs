/*
 * Combinable ticket event flags; values 1, 2, 4 occupy separate bits.
 */
using System;
namespace Evtaria.Common.Definitions.EnterpriseAlert
{
	[Flags]
	public enum TicketEvents {
		StatusChanged = 1,
		EscalationNextMember = 2,
		MemberNextMedia = 4
	}
}
