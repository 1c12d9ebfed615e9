using System.Linq;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Manage;
using Evtaria.Models.OnCall;
using Evtaria.Models.Profiles;
using Evtaria.Models.Queue;
using Evtaria.Models.Security;

namespace Evtaria.DataAccess.EA.OnCall
{
    public partial class OnCallDataManager : BaseDataManager
    {
        /// <summary>
        /// Builds a deferred query of teams, each paired with its first on-call plan, filtered by
        /// the visibility scope. Nothing runs until the caller enumerates.
        /// </summary>
        private static IQueryable<OnCallTeamPlan> GetOnCallTeamPlansQuery(MMEADataContext context, GetOnCallInfosParams getParams)
        {
            IQueryable<OnCallTeamPlan> query = null;
            // Placeholder queries that match no rows, so a caller without a user id still gets
            // valid, empty membership and ownership subqueries.
            IQueryable<int> memberOfTeamQuery = context.MMESCALATIONs.Where(m => m.ID < 0).Select(m => m.TeamID);
            IQueryable<int> ownerOfTeamQuery = context.Ownerships.Where(o => o.ID < 0).Select(o => o.EntityID);
            var profID = ((UserBasicInfo)getParams.User)?.Id;
            if (profID != null)
            {
                // Counts only memberships with ADMINLEVEL 0. Admin-level rows are checked
                // separately through the ManagedOnly test.
                memberOfTeamQuery = context.MMESCALATIONs.Where(m => m.ProfileID == profID.Value && m.ADMINLEVEL==0).Select(m => m.TeamID).Distinct();
                ownerOfTeamQuery = context.Ownerships.Where(o => o.EntityType == (int)EntityTypes.Team && o.OwnerID == profID.Value && o.OwnerType == (int)OwnerTypes.User).Select(o => o.EntityID);
            }
            else if (getParams.Scope != ScopeTypes.Baseline || !getParams.IsGlobalAdmin)
            {
                return Enumerable.Empty<OnCallTeamPlan>().AsQueryable();
            }
            var teams = GetTeamsQuery(context, getParams);
            switch (getParams.Scope)
            {
                case ScopeTypes.Own:
                    // With ManagedOnly set, && binds tighter than ||, so ownership and membership
                    // still admit a team. Plain membership counts only when bit 4 of the plan's
                    // Options is set.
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
                case ScopeTypes.Group:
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
                case ScopeTypes.Organization:
                case ScopeTypes.Baseline:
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
                    return Enumerable.Empty<OnCallTeamPlan>().AsQueryable();
            }
            return query;
        }
    }
}
