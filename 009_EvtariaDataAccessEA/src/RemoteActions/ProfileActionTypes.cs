/*
 * Profile action kinds numbered from one, Created first and then Executed.
 */
namespace Evtaria.DataAccess.EA.RemoteActions
{
	public enum ProfileActionTypes
	{
		Created = 1,
		Executed = 2
	}
}
