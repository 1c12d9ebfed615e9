/*
 * Role codes with explicit numbers; declaration order differs from numeric order.
 */
namespace Evtaria.Common.Definitions.EnterpriseAlert
{
	public enum SystemRoles
	{
		Unknown = 0,
		Administrator = 1,
		PowerUser = 3,
		AlertUser = 4,
		User = 2,
		SubscriptionUser = 5,
		EventAlarmSubscriber = 6
	}
}
