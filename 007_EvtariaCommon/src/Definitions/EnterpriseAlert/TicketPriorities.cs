/*
 * Three ticket priority levels, 0 to 2; any use raises an obsolete warning.
 */
using System;

namespace Evtaria.Common.Definitions.EnterpriseAlert
{
	[Obsolete("Use enums WorkflowActions, AlertSeverities and NotificationPriorities")]
	public enum TicketPriorities {
		Low = 0,
		Major = 1,
		Critical = 2
	}
}
