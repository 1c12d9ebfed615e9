/*
 * Numbers four account kinds starting at one, so the default value zero matches no named member.
 */
namespace Evtaria.DataAccess.EA.Accounts
{
	public enum AccountTypes
	{
		Profile =  1,
		Team = 2,
		Feed = 3,
		Schedule = 4
	}
}
