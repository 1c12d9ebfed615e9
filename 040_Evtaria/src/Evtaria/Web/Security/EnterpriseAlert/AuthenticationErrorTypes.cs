/*
 * Login failure reasons with implicit values 0 to 4, so reordering members renumbers them.
 */
namespace Evtaria.Web.Security.EnterpriseAlert
{
	public enum AuthenticationErrorTypes
	{
		InvalidPassword,
		InvalidPasswordOrNotSynchronized,
		InactiveUser,
		RefreshUserNotAvailableError,
	    EmptyPassword
	}
}
