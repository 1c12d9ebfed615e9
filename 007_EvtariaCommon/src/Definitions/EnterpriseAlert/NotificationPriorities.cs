/*
 * Notification priority levels with explicit values 0, 1 and 2.
 */
namespace Evtaria.Common.Definitions.EnterpriseAlert
{
	public enum NotificationPriorities {
		Low = 0,
        Normal = 1,
		High = 2
	}
}
