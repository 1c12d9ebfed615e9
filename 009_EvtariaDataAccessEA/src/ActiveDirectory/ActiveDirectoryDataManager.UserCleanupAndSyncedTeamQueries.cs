/*
 * Removes and looks up directory-synced records in the database. Synced users are
 * ActiveDirectoryObjects rows with ObjectType 1, and synced teams relate to rows with ObjectType
 * 2; each row points at a profile or team through ObjectID. CleanSyncedUsers deletes the profiles
 * of synced users whose guid is not in a keep list. GetProfileByEmployeeID finds a single profile
 * and attaches its directory info. The team count and team list both build on GetSyncedTeamsQuery
 * and run through ExecuteNonTableLocking with 180 passed as its second argument.
 */
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.Models.Profiles;
using Evtaria.Models.ActiveDirectory;
using Evtaria.Models.Teams;
using System;

namespace Evtaria.DataAccess.EA.ActiveDirectory
{
    public partial class ActiveDirectoryDataManager : BaseDataManager
    {
        public static List<UserInfo> CleanSyncedUsers(List<string> listGuidsNotToDelete)
        {
            using (var context = GetDataContext())
            {
                var listADInfo = context.ActiveDirectoryObjects.Where(o => o.ObjectType == 1).Select(o => new ActiveDirectoryInfo()
                {
                    Name = o.Name,
                    DistinguishedName = o.DistinguishedName,
                    Guid = o.Guid,
                    Options = o.Options,
                    EmployeeID = o.EmployeeID,
                    MemberCount = o.SyncCount
                }).ToList();

                // Guids in the keep list are dropped here, so an empty keep list leaves every
                // synced user set for deletion.
                listADInfo.RemoveAll(o => listGuidsNotToDelete.Contains(o.Guid));
                List<UserInfo> listDeletedUsers = new List<UserInfo>();
                foreach (var info in listADInfo)
                {

                    // Profiles are matched through all type-1 rows that share this guid, so
                    // several rows with one guid can remove several profiles. Only the profiles
                    // are deleted; the directory rows stay.
                    var listProfiles = context.MMPROFILEs.Where(p => (
                        from o in context.ActiveDirectoryObjects
                        where o.ObjectType == 1 && o.Guid == info.Guid
                        select o.ObjectID
                        ).Contains(p.ID)
                        ).ToList();

                    context.MMPROFILEs.DeleteAllOnSubmit(listProfiles);

                    listDeletedUsers.AddRange(listProfiles.Select(p => p.ToUserInfo(true)));
                }
                // All deletions queued in the loop are written in this single call, so an
                // exception inside the loop removes nothing.
                context.SubmitChanges();
                return listDeletedUsers;
            }
        }

        public static Profile GetProfileByEmployeeID(string strEmployeeID)
        {
            // A null ID returns before any data context is opened.
            if (strEmployeeID == null)
            {
                return null;
            }

            Profile profile = null;
            using (var context = GetDataContext())
            {
                // GroupJoin works as a left join here. Only the first matching directory row and
                // its first profile are used, so a directory row with no profile gives a null
                // User.
                var joined = context.ActiveDirectoryObjects.Where(a => a.ObjectType == 1 && a.EmployeeID == strEmployeeID).GroupJoin(context.MMPROFILEs, info => info.ObjectID, p => p.ID, (info, user) => new { User = user.FirstOrDefault(), Info = info }).FirstOrDefault();

                if (joined != null && joined.User != null)
                {
                    profile = Profile.FromMMPROFILE(joined.User);
                    if (joined.Info != null)
                    {
                        profile.ADInfo = new ActiveDirectoryInfo()
                        {
                            Name = joined.Info.Name,
                            Guid = joined.Info.Guid,
                            DistinguishedName = joined.Info.DistinguishedName,
                            Options = joined.Info.Options,
                            EmployeeID = joined.Info.EmployeeID,
                            MemberCount = joined.Info.SyncCount
                        };
                    }
                }

                return profile;
            }
        }

        #region Synced Teams

        private static IQueryable<MMESCGROUP> GetSyncedTeamsQuery(MMEADataContext context)
        {
            if (context == null)
            {
                return null;
            }

            // For each team, the first type-2 row whose ObjectID equals the team ID is looked up.
            var joined = from t in context.MMESCGROUPs
                         let info = context.ActiveDirectoryObjects.FirstOrDefault(o => o.ObjectType == 2 && o.ObjectID == t.ID)
                         select new { t, info };

            // A team counts as synced if it has such a row or if its DISTNAME is neither null nor
            // empty.
            return joined.Where(entry => entry.info != null || ((entry.t.DISTNAME != null) && entry.t.DISTNAME != String.Empty)).Select(entry => entry.t);
        }

        public static int GetSyncedTeamCount()
        {
            return ExecuteNonTableLocking(context => GetSyncedTeamsQuery(context).Count(), 180);
        }

        public static List<TeamADInfo> GetSyncedTeams(bool loadMemberCount = false)
        {
            // Directory info is filled from the team's own DISTNAME and GUID columns. Options
            // falls back to 0 when null. Members are counted only when loadMemberCount is true;
            // otherwise MemberCount is 0.
            return ExecuteNonTableLocking(context => GetSyncedTeamsQuery(context).Select(team => new TeamADInfo()
            {
                ID = team.ID,
                Name = team.NAME,
                ActiveDirectory = new ActiveDirectoryInfo() { DistinguishedName = team.DISTNAME, Guid = team.GUID },
                Options = team.ADCONNOPTIONS ?? 0,
                MemberCount = loadMemberCount ? team.MMESCALATIONs.Count() : 0
            }).ToList(), 180);
        }
        #endregion

    }
}
