/*
 * Builds deferred LINQ queries that pick teams and pair each with its first on-call plan, filtered
 * by the request parameters and then by the requested scope. GetOnCallTeamPlansQuery starts from
 * GetTeamsQuery and adds scope rules based on the given user's plain membership and direct
 * ownership of teams. Nothing reaches the database until the caller enumerates the result. Without
 * a user, results come only for System scope with IsGlobalAdmin set.
 */
using System.Linq;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.AccessControl;
using Evtaria.Models.OnCall;
using Evtaria.Models.Profiles;

namespace Evtaria.DataAccess.EA.OnCall
{
    public partial class OnCallDataManager : BaseDataManager
    {
        /// <summary>
        /// The teams the parameters name: by team ids, by tenants (given ones, or the user's own
        /// under Tenant scope), by name, by tags and by active state. Scope rules are applied by
        /// the caller.
        /// </summary>
        private static IQueryable<MMESCGROUP> GetTeamsQuery(MMEADataContext context, GetOnCallInfosParams getParams)
        {
            IQueryable<MMESCGROUP> teams = context.MMESCGROUPs;
            // A null or empty TeamIds list adds no id filter, so every team stays in.
            if (getParams.TeamIds != null && getParams.TeamIds.Any())
                teams = teams.Where(t => getParams.TeamIds.Contains(t.ID));

            // Given tenant ids win: the user's own tenant is used only when TenantIDs is null or
            // empty.
            if (getParams.TenantIDs != null && getParams.TenantIDs.Any())
            {
                teams = from t in teams
                        join tid in Tenants.TenantDataManager.QueryEntityIdsOfTenants(context, Common.Definitions.EnterpriseAlert.EntityTypes.Team, getParams.TenantIDs)
                        on t.ID equals tid
                        select t;
            }
            else if (getParams.Scope == ScopeTypes.Tenant && getParams.User != null)
            {
                // The explicit cast throws InvalidCastException if User is set to some other type.
                int userId = ((UserBasicInfo)getParams.User).Id;
                teams = from t in teams
                        join tt in context.fn_GetEntityIdsOfSameTenant(userId, (int)Common.Definitions.EnterpriseAlert.EntityTypes.User, (int)Common.Definitions.EnterpriseAlert.EntityTypes.Team)
                        on t.ID equals tt.EntityID
                        select t;
            }

            if (!string.IsNullOrEmpty(getParams.Search))
                teams = teams.Where(t => t.ESCGROUP.Contains(getParams.Search));

            // A team is kept when any one of its tags has a name in the list.
            if (getParams.Tags != null && getParams.Tags.Any())
                teams = teams.Where(t => t.TeamTags.Any(tt => getParams.Tags.Contains(tt.Tag.Name)));

            // Only GROUPACTIVE 1 counts as active, so with TeamsActive false a team with 0 or 2 is
            // kept.
            if (getParams.TeamsActive.HasValue)
                teams = teams.Where(t => (t.GROUPACTIVE == 1) == getParams.TeamsActive.Value);

            return teams;
        }

        private static IQueryable<OnCallTeamPlan> GetOnCallTeamPlansQuery(MMEADataContext context, GetOnCallInfosParams getParams)
        {
            IQueryable<OnCallTeamPlan> query = null;
            // These two defaults filter on negative ids and stay in place only when no user is
            // given.
            IQueryable<int> memberOfTeamQuery = context.MMESCALATIONs.Where(m => m.ID < 0).Select(m => m.TeamID);
            IQueryable<int> ownerOfTeamQuery = context.Ownerships.Where(o => o.ID < 0).Select(o => o.EntityID);
            // The null-conditional yields null when User is null, which sends control to the scope
            // check below.
            var profID = ((UserBasicInfo)getParams.User)?.Id;
            if (profID != null)
            {
                // Only rows with ADMINLEVEL 0 count as membership here. Admin rows with level 1
                // are tested separately under ManagedOnly.
                memberOfTeamQuery = context.MMESCALATIONs.Where(m => m.ProfileID == profID.Value && m.ADMINLEVEL==0).Select(m => m.TeamID).Distinct();
                ownerOfTeamQuery = context.Ownerships.Where(o => o.EntityType == (int)Common.Definitions.EnterpriseAlert.EntityTypes.Team && o.OwnerID == profID.Value && o.OwnerType == (int)Common.Definitions.EnterpriseAlert.EntityTypes.User).Select(o => o.EntityID);
            }
            else if (getParams.Scope != ScopeTypes.System || !getParams.IsGlobalAdmin)
            {
                return Enumerable.Empty<OnCallTeamPlan>().AsQueryable();
            }
            var teams = GetTeamsQuery(context, getParams);
            switch (getParams.Scope)
            {
                case ScopeTypes.Owner:
                    // Only the team's first plan is taken. A team is kept when it passes the
                    // PlannedOnly check and is managed by the user (only with ManagedOnly), owned
                    // by them, or has them as a member while bit 4 of the plan's Options is set.
                    query = teams.Select(t => new { t, plan = t.TeamOnCallPlans.FirstOrDefault() })
                        .Where(tp => (!getParams.PlannedOnly || (tp.plan.OnCallPlan != null && tp.plan.OnCallPlan.PlannedUntil != null)) &&
                                (getParams.ManagedOnly && tp.t.MMESCALATIONs.Any(m => (m.ADMINLEVEL == 1 && m.ProfileID == profID))
                                || ownerOfTeamQuery.Any(tid => tid == tp.t.ID)
                                || (memberOfTeamQuery.Any(tid => tid == tp.t.ID) && (tp.plan.OnCallPlan.Options & 4) != 0)))
                        .Select(tp =>
                            new OnCallTeamPlan
                            {
                                Team = tp.t,
                                Plan = tp.plan
                            })
                        .Distinct();
                    break;
                case ScopeTypes.Team:
                    // Same as Owner, but membership alone is enough. When profID is -1, the whole
                    // condition is true and every team passes.
                    query = teams.Select(t => new { t, plan = t.TeamOnCallPlans.FirstOrDefault() })
                        .Where(tp => profID == -1 ||
                                (!getParams.PlannedOnly || (tp.plan.OnCallPlan != null && tp.plan.OnCallPlan.PlannedUntil != null)) &&
                                (getParams.ManagedOnly && tp.t.MMESCALATIONs.Any(m => (m.ADMINLEVEL == 1 && m.ProfileID == profID))
                                || ownerOfTeamQuery.Any(tid => tid == tp.t.ID)
                                || memberOfTeamQuery.Any(tid => tid == tp.t.ID)))
                        .Select(tp =>
                            new OnCallTeamPlan
                            {
                                Team = tp.t,
                                Plan = tp.plan
                            })
                        .Distinct();
                    break;
                case ScopeTypes.Tenant:
                case ScopeTypes.System:
                    // When ManagedOnly is false, each team that passes the PlannedOnly check is
                    // kept. When it is true, the user must manage or own the team. Unlike the
                    // other cases, no Distinct is applied.
                    query = teams.Select(t => new { t, plan = t.TeamOnCallPlans.FirstOrDefault() })
                        .Where(tp => (!getParams.PlannedOnly || (tp.plan.OnCallPlan != null && tp.plan.OnCallPlan.PlannedUntil != null)) &&
                                (!getParams.ManagedOnly || tp.t.MMESCALATIONs.Any(m => (m.ADMINLEVEL == 1 && m.ProfileID == profID))
                                || ownerOfTeamQuery.Any(tid => tid == tp.t.ID)))
                        .Select(tp =>
                            new OnCallTeamPlan
                            {
                                Team = tp.t,
                                Plan = tp.plan
                            });
                    break;
                default:
                    // Any other scope value yields an empty query rather than an error.
                    return Enumerable.Empty<OnCallTeamPlan>().AsQueryable();
            }
            return query;
        }
    }
}
