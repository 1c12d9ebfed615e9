using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.Models.AccessControl;
using System.Linq;

namespace Evtaria.DataAccess.EA.CloudTeams
{
	public class CloudTeamsDataManager : BaseDataManager
	{
		/// <summary>
		/// The cloud teams a user sees in a scope. Given tenant ids decide alone; otherwise System
		/// gives every cloud team, Tenant those of the user's tenants, and any other scope none.
		/// </summary>
		public static IQueryable<CloudTeam> GetCloudTeamsQuery(MMEADataContext context, int userId, ScopeTypes scope, bool isGSA, int[] tenantIds)
		{
			if (tenantIds != null && tenantIds.Any())
			{
				return from c in context.CloudTeams
					   join tid in TenantDataManager.QueryEntityIdsOfTenants(context, EntityTypes.CloudTeam, tenantIds)
					   on c.ID equals tid
					   select c;
			}

			switch (scope)
			{
				case ScopeTypes.System:
					return context.CloudTeams;
				case ScopeTypes.Tenant:
					return from c in context.CloudTeams
						   join t in context.fn_GetEntityIdsOfSameTenant(userId, (int)EntityTypes.User, (int)EntityTypes.CloudTeam)
						   on c.ID equals t.EntityID
						   select c;
				default:
					return context.CloudTeams.Where(c => false);
			}
		}
	}
}
