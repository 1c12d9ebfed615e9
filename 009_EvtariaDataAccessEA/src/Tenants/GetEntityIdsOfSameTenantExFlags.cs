/*
 * Options with None at zero and IncludePublicTenantEntities at one.
 */
namespace Evtaria.DataAccess.EA.Tenants
{
	public enum GetEntityIdsOfSameTenantExFlags
	{
		None = 0,
		IncludePublicTenantEntities = 1
	}
}
