/*
 * Lists directory object kinds with implicit values from None at zero to SubscriptionTeam at four.
 */
namespace Evtaria.DataAccess.EA.ActiveDirectory
{
	public enum ObjectTypes
	{
		None,
		Profile,
		Team,
		SubscriptionProfile,
		SubscriptionTeam
	}
}
