/*
 * Keeps teams mirrored from Active Directory, and a profile's membership in them, in step with the
 * database. Insert creates the team row and submits it to get its generated ID. It then attaches
 * site scope, default business times, the directory link, roles and an on-call plan to that ID,
 * and tenants are set only after the context is disposed. Update rewrites an existing row and then
 * reapplies directory info, roles and tenants; delete removes the service team and its directory
 * object. Membership sync adds the profile to listed synced teams and, unless skipped, removes it
 * from other synced teams.
 */
using Evtaria.Common;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.OnCall;
using Evtaria.DataAccess.EA.Teams;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.Models.AccessControl;
using Evtaria.Models.ActiveDirectory;
using Evtaria.Models.OnCall;
using Evtaria.Models.Teams;
using System;
using System.Collections.Generic;
using System.Linq;
using Scope = Evtaria.Models.AccessControl.ScopeTypes;

namespace Evtaria.DataAccess.EA.ActiveDirectory
{
    public partial class ActiveDirectoryDataManager : BaseDataManager
    {
        public static void InsertSyncedTeam(TeamADInfo teamInfo)
        {
            if (teamInfo == null) return;

            // Synced teams are always created active, so GROUPACTIVE is stored as 1 whatever the
            // caller passed.
            teamInfo.IsActive = true;

            using (var context = GetDataContext())
            {
                var team = new MMESCGROUP
                {
                    GROUPACTIVE = Convert.ToInt32(teamInfo.IsActive),
                    ESCGROUP = teamInfo.Name,
                    DESCRIPTION = teamInfo.Description,
                    DISTNAME = teamInfo.ActiveDirectory.DistinguishedName,
                    ROLE = null,
                    OPTIONS = teamInfo.Options,
                };

                context.MMESCGROUPs.InsertOnSubmit(team);
                // This first submit is required because team.ID is only populated by the database
                // on insert, and every step below uses it as a key.
                context.SubmitChanges();

                var defSiteId = RoleDataManager.GetDefaultSiteID(context, false);

                // With no default site, the team is created without any site scope.
                if (defSiteId.HasValue)
                {
                    EntityScopeDataManager.AddScope<TeamScope>(context, new EntityScope(team.ID, ScopeTypes.Site, defSiteId.Value));
                }

                context.TeamBusinessTimes.InsertAllOnSubmit(ServiceTeamDataManager.GetDefaultBusinessTimes(team.ID));

                SetActiveDirectoryInfo(ObjectTypes.Team, team.ID, teamInfo.ActiveDirectory);

                RoleDataManager.SetRolesForTeam(team.ID, teamInfo.Roles);

                OnCallDataManager.CreatePlan(context, team.ID);

                // Persists the scope, business times and on-call plan queued on this context.
                context.SubmitChanges();

                // Copies the generated ID back to the caller's object; the tenant step below reads
                // it from there.
                teamInfo.ID = team.ID;
            }

            // A null or empty tenant list makes no tenant call at all.
            if (teamInfo.Tenants?.Any() == true)
            {
                TenantDataManager.SetTenantsOfEntity(teamInfo.ID, EntityTypes.Team, teamInfo.Tenants.Select(t => t.ID));
            }
        }

        public static void UpdateSyncedTeam(TeamADInfo teamInfo)
        {
            if (teamInfo == null) return;

            using (var context = GetDataContext())
            {
                var team = context.MMESCGROUPs.FirstOrDefault(t => t.ID == teamInfo.ID);

                // An unknown ID returns silently, so directory info, roles and tenants are not
                // touched either.
                if (team == null)
                    return;

                team.UpdateFromTeamInfo(teamInfo);

                context.SubmitChanges();
            }

            SetActiveDirectoryInfo(ObjectTypes.Team, teamInfo.ID, teamInfo.ActiveDirectory);

            RoleDataManager.SetRolesForTeam(teamInfo.ID, teamInfo.Roles);

            // Unlike insert, a null tenant list is still passed on, as an empty ID sequence.
            TenantDataManager.SetTenantsOfEntity(teamInfo.ID, EntityTypes.Team, teamInfo.Tenants?.Select(t => t.ID) ?? new int[0]);
        }

        public static void DeleteSyncedTeam(int nTeamId)
        {
            ServiceTeamDataManager.DeleteServiceTeam(nTeamId);

            RemoveActiveDirectoryObject(ObjectTypes.Team, nTeamId);
        }

        /// <summary>
        /// Updates team memberships based on needed team info.
        /// </summary>
        /// <param name="strProfileGuid"> User guid. </param>
        /// <param name="listTeamGuids"> List of team guids that user needs to be a member of. </param>
        /// <param name="bSkipDelete"> By default user is deleted from all teams that are not present in the list above.
        /// If this param is true then those teams stay intact. </param>
        public static MembershipUpdateResult UpdateTeamMemberships(string strProfileGuid, List<string> listTeamGuids, bool bSkipDelete)
        {
            var result = new MembershipUpdateResult();

            if (string.IsNullOrEmpty(strProfileGuid))
                return result;

            using (MMEADataContext context = GetDataContext())
            {
                if (listTeamGuids == null)
                    listTeamGuids = new List<string>();

                // Finds the profile through its directory object of type Profile with this GUID;
                // if either lookup finds nothing, an empty result is returned.
                MMPROFILE userProfile =
                    context.MMPROFILEs.Where(p => p.ID ==
                        context.ActiveDirectoryObjects.Where(a => a.ObjectType == (int)ObjectTypes.Profile && a.Guid == strProfileGuid).Select(a => a.ObjectID)
                        .FirstOrDefault())
                    .FirstOrDefault();

                if (userProfile == null)
                    return result;

                // Deferred query: only teams linked to a Team directory object whose GUID is in
                // the list can match, so unsynced teams are never joined.
                IQueryable<MMESCGROUP> teamsToBeAdded =
                    context.MMESCGROUPs
                    .Where(t => context.ActiveDirectoryObjects.Where(a => a.ObjectType == (int)ObjectTypes.Team && listTeamGuids.Contains(a.Guid))
                    .Select(a => a.ObjectID)
                    .Contains(t.ID));

                List<RoleBasicInfo> roles = new List<RoleBasicInfo>();

                foreach (MMESCGROUP teamItem in teamsToBeAdded)
                {
                    if (teamItem == null)
                        continue;

                    // A team where the profile already has any escalation row is skipped, so it is
                    // neither re-added nor reported.
                    var anyEscalations = teamItem.MMESCALATIONs.Any(e => e.ProfileID == userProfile.ID);

                    if (!anyEscalations)
                    {
                        // The new member goes last: with existing hierarchies up to 3, the new row
                        // gets 4; for a team with no rows Max yields null, so the row gets 1.
                        var hierarchy = teamItem.MMESCALATIONs.Max(e => e.HIERARCHY);
                        if (hierarchy == null)
                            hierarchy = 0;

                        // The options bit 4 set here is what the removal query requires, so
                        // memberships created without it are never chosen for removal.
                        context.MMESCALATIONs.InsertOnSubmit(
                            new MMESCALATION
                            {
                                ESCGROUP = teamItem.ESCGROUP,
                                RECIPIENT = userProfile.PROFNAME,
                                ADMINLEVEL = 0,
                                HIERARCHY = ++hierarchy,
                                OPTIONS = 4,
                                MMESCGROUP = teamItem,
                                MMPROFILE = userProfile,
                                TeamID = teamItem.ID,
                                ProfileID = userProfile.ID,
                            });

                        roles.AddRange(teamItem.TeamRoles.Select(t => t.Role.ToRoleBasicInfo()));

                        result.TeamsAdded.Add(teamItem.ESCGROUP);
                    }
                }

                if (!bSkipDelete)
                {
                    // The teams where user is included but not in a list.
                    var teamsToBeDeleted =
                        context.MMESCGROUPs.Select(t => new { t, invalidSyncedTeamIDs = context
                        .ActiveDirectoryObjects.Where(a => a.ObjectType == (int)ObjectTypes.Team && !listTeamGuids.Contains(a.Guid))
                        .Select(a => a.ObjectID) })
                        .Where(h => h.t.MMESCALATIONs.Any(e => e.ProfileID == userProfile.ID && e.ADMINLEVEL != 1 && (e.OPTIONS & 4) == 4) && h.invalidSyncedTeamIDs.Contains(h.t.ID))
                        .Select(h => h.t).ToList();

                    // Names are recorded when the teams are selected, before anything is deleted.
                    result.TeamsRemoved.AddRange(teamsToBeDeleted.Select(t => t.ESCGROUP));
                    var invalidTeamIds = teamsToBeDeleted.Select(t => t.ID);
                    // Deletes every row of this profile in the selected teams except ADMINLEVEL 1
                    // rows, so a team admin keeps that entry.
                    context.MMESCALATIONs.DeleteAllOnSubmit(
                        context.MMESCALATIONs.Where(m => invalidTeamIds.Contains(m.TeamID) && m.ProfileID == userProfile.ID && m.ADMINLEVEL != 1)
                        );
                }

                // Logs the counts of queued changes, before they are submitted.
                BaseDataManager.Logger.LogDebug($"User {strProfileGuid}, Added Teams: {result.TeamsAdded.Count}, Removed Teams: {result.TeamsRemoved.Count}.");

                // One submit commits the additions and removals together.
                context.SubmitChanges();
            }

            return result;
        }
    }
}
