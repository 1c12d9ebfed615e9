/*
 * Reads and changes schedules (MMESCSGROUP rows) and their time-ranged team shifts (MMESCSCHEDULE
 * rows) through a LINQ to SQL data context. Most public methods open their own context with
 * GetDataContext, run one unit of work and commit it with SubmitChanges. Overloads that take a
 * context only build queries or queue changes, so the caller must submit. The schedule list
 * queries pick owner and tenant joins by scope and GSA flag and can be filtered and projected to
 * ScheduleInfo. The shift methods can trim, split or delete overlapping shifts of the same
 * schedule. CreateNewScheduleShift, ReassignScheduleShift and DeleteScheduleShift add or remove
 * the ScheduleTeam row that pairs a team with a schedule and a color.
 */
namespace Evtaria.DataAccess.EA.Schedules;

using System;
using System.Collections.Generic;
using System.Linq;
using AccessControl;
using Accounts;
using Common.DateAndTime;
using Common.Definitions.EnterpriseAlert;
using Common.Helper;
using Database;
using Models.AccessControl;
using Models.OnCall;
using Models.Schedules;
using Teams;
using Tenants;

/// <summary>
/// Every member is static; the data context comes from GetDataContext and, for the count, from
/// ExecuteNonTableLocking, both inherited from BaseDataManager.
/// </summary>
public class ScheduleDataManager : BaseDataManager
{
    #region Static members

    /// <summary>
    /// Keeps the schedules whose ID appears among the Team-type entity IDs that
    /// OwnershipDataManager.QueryEntityIds returns for ownerId; schedules are matched against
    /// Team-type ownership entries.
    /// </summary>
    private static Func<MMEADataContext, int, IQueryable<MMESCSGROUP>> GetSchedulesQueryOwner = (MMEADataContext context, int ownerId) =>
        from t in context.MMESCSGROUPs
        join teamId in OwnershipDataManager.QueryEntityIds(context, ownerId, EntityTypes.Team)
        on t.ID equals teamId
        select t;

    /// <summary>
    /// Keeps the schedules whose ID is in the Team-type entity IDs that fn_GetEntityIdsOfSameTenant
    /// returns for the given entity, i.e. the schedules in that entity's tenant.
    /// </summary>
    private static readonly Func<MMEADataContext, int, EntityTypes, IQueryable<MMESCSGROUP>> GetSchedulesQueryTenant =
        (MMEADataContext context, int entityId, EntityTypes entityType) =>
        from s in context.MMESCSGROUPs
        join t in context.fn_GetEntityIdsOfSameTenant(entityId, (int)entityType, (int)EntityTypes.Team)
        on s.ID equals t.EntityID
        select s;

    /// <summary>
    /// Same tenant join as GetSchedulesQueryTenant, but through fn_GetEntityIdsOfSameTenant2, which
    /// also receives the requesting user's ID.
    /// </summary>
    private static readonly Func<MMEADataContext, int, int, EntityTypes, IQueryable<MMESCSGROUP>> GetSchedulesQueryTenant2 =
        (MMEADataContext context, int userId, int entityId, EntityTypes entityType) =>
        from s in context.MMESCSGROUPs
        join t in context.fn_GetEntityIdsOfSameTenant2(userId, entityId, (int)entityType, (int)EntityTypes.Team)
        on s.ID equals t.EntityID
        select s;

    /// <summary>
    /// Intersection of the owner query and the tenant join: a schedule must be owned by ownerId and
    /// lie in the tenant of the given entity.
    /// </summary>
    private static readonly Func<MMEADataContext, int, int, EntityTypes, IQueryable<MMESCSGROUP>> GetSchedulesQueryOwnerAndTenant =
        (MMEADataContext context, int ownerId, int entityId, EntityTypes entityType) =>
        from s in GetSchedulesQueryOwner(context, ownerId)
        join t in context.fn_GetEntityIdsOfSameTenant(entityId, (int)entityType, (int)EntityTypes.Team)
        on s.ID equals t.EntityID
        select s;

    /// <summary>
    /// Like GetSchedulesQueryOwnerAndTenant, but the owner is the user and the tenant lookup goes
    /// through fn_GetEntityIdsOfSameTenant2 with that user's ID.
    /// </summary>
    private static readonly Func<MMEADataContext, int, int, EntityTypes, IQueryable<MMESCSGROUP>> GetSchedulesQueryOwnerAndTenant2 =
        (MMEADataContext context, int userId, int entityId, EntityTypes entityType) =>
        from s in GetSchedulesQueryOwner(context, userId)
        join t in context.fn_GetEntityIdsOfSameTenant2(userId, entityId, (int)entityType, (int)EntityTypes.Team)
        on s.ID equals t.EntityID
        select s;

    [Obsolete]
    public static IQueryable<MMESCSGROUP> QueryOwnedSchedules(MMEADataContext context, int nOwnerId)
    {
        // The ID query is composed into the Contains filter below, so both run as one database
        // query when the result is enumerated.
        var owners = OwnershipDataManager.QueryEntityIds(context, nOwnerId, Common.Definitions.EnterpriseAlert.EntityTypes.Team);

        return
            from g
            in context.MMESCSGROUPs
            where owners.Contains(g.ID)
            select
            g;
    }

    [Obsolete]
    public static IQueryable<ScheduleInfo> GetSchedulesQuery(MMEADataContext context, int nProfileID, ScopeTypes scope, string strFilterText)
    {
        // Starts from all schedules; the scope switch below narrows this or replaces it.
        var scheds = 
            from t
            in context.MMESCSGROUPs
            select
            t;

        switch (scope)
        {
            case ScopeTypes.Owner:
                {
                    scheds = QueryOwnedSchedules(context, nProfileID);

                    break;
                }

            case ScopeTypes.System:
                {
                    break;
                }

            default:
                {
                    // Any scope other than Owner and System yields an empty in-memory result
                    // instead of a database query.
                    return new List<ScheduleInfo>().AsQueryable();
                }
        }

        if (!(String.IsNullOrEmpty(strFilterText)))
        {

            // Substring match on either the schedule name or its description.
            scheds =
                from g
                in scheds
                where g.ESCSGROUP.Contains(strFilterText) || g.DESCRIPTION.Contains(strFilterText)
                select g;
        }

        // Projects to ScheduleInfo first and sorts by the projected Name.
        return
            from schedule
            in scheds
            select schedule.ToScheduleInfo()
            into s
            orderby s.Name
            select s;
    }
    /// <summary>
    /// A non-empty tenantIds array takes priority over the scope: the result is then every schedule
    /// attached to those tenants, whatever managerScope and isManagerGSA say.
    /// </summary>
    public static IQueryable<MMESCSGROUP> GetSchedulesQuery(MMEADataContext context, int managerID, ScopeTypes managerScope, bool isManagerGSA, int[] tenantIds = null)
    {
        IQueryable<MMESCSGROUP> schedules;
        if (tenantIds != null && tenantIds.Any())
        {
            // Joining on the Team-type entity IDs of the tenants keeps only schedules registered
            // under those tenants.
            schedules =
                from s in context.MMESCSGROUPs
                join tid in TenantDataManager.QueryEntityIdsOfTenants(context, EntityTypes.Team, tenantIds)
                on s.ID equals tid
                select s;

            return schedules;
        }

        schedules =
                from schedule in context.MMESCSGROUPs
                select schedule;

        switch (managerScope)
        {
            case ScopeTypes.Owner:
                {
                    // GSA owners see every schedule they own; other owners see only owned
                    // schedules that also lie in their own tenant, because the user is passed as
                    // both owner and tenant entity.
                    schedules = isManagerGSA
                        ? GetSchedulesQueryOwner(context, managerID)
                        : GetSchedulesQueryOwnerAndTenant(context, managerID, managerID, EntityTypes.User)
                        ;
                    break;
                }
            case ScopeTypes.Tenant:
                {
                    schedules = GetSchedulesQueryTenant(context, managerID, EntityTypes.User);
                    break;
                }
            case ScopeTypes.System:
                {
                    // System scope returns the full table unfiltered.
                    return context.MMESCSGROUPs; //tenantIds.NullOrEmpty = if no tenantId was given (this is the case for Admin)
                }
            default:
                {
                    // Unknown scopes get an empty list wrapped as IQueryable, so callers can still
                    // compose and count without special cases.
                    return new List<MMESCSGROUP>().AsQueryable();
                }
        }

        return schedules;
    }
    /// <summary>
    /// Restricts schedules to the tenant of an arbitrary entity (entityId of entityType) instead of
    /// the manager's own tenant.
    /// </summary>
    public static IQueryable<MMESCSGROUP> GetSchedulesQuery(MMEADataContext context, int managerID, ScopeTypes scope, bool isGSA, int entityId, EntityTypes entityType)
    {
        var schedules =
                from schedule in context.MMESCSGROUPs
                select schedule;

        switch (scope)
        {
            case ScopeTypes.Owner:
                {
                    // GSA owners use the plain tenant function for the entity; other owners use
                    // the variant that also takes the manager's user ID.
                    schedules = isGSA
                        ? GetSchedulesQueryOwnerAndTenant(context, managerID, entityId, entityType)
                        : GetSchedulesQueryOwnerAndTenant2(context, managerID, entityId, entityType);
                    break;
                }
            case ScopeTypes.Tenant:
                {
                    schedules = GetSchedulesQueryTenant2(context, managerID, entityId, entityType);
                    break;
                }
            case ScopeTypes.System:
                {
                    // System scope skips the owner check but still limits the result to the
                    // entity's tenant.
                    return GetSchedulesQueryTenant(context, entityId, entityType);
                }
            default:
                {
                    return new List<MMESCSGROUP>().AsQueryable();
                }
        }

        return schedules;
    }

    public static IQueryable<ScheduleInfo> GetSchedulesQuery(MMEADataContext context, int managerID, ScopeTypes managerScope, bool isManagerGSA, string filterText)
    {
        // No tenantIds are passed, so the result always follows the scope rules of the
        // managerScope overload.
        var schedules = GetSchedulesQuery(context, managerID, managerScope, isManagerGSA);

        if (!(String.IsNullOrEmpty(filterText)))
        {
            // Filters on the entity before projection, so the Contains checks run as SQL on the
            // name and description columns.
            schedules =
                from schedule in schedules
                where schedule.ESCSGROUP.Contains(filterText) || schedule.DESCRIPTION.Contains(filterText)
                select schedule;
        }

        // Sorting by ESCSGROUP happens before the ToScheduleInfo projection, so the order is by
        // raw schedule name.
        return
            from schedule
            in
            (
                from schedule in schedules
                orderby schedule.ESCSGROUP
                select schedule
            )
            select
                schedule.ToScheduleInfo();
    }

    public static List<ScheduleInfo> GetSchedules(int managerID, ScopeTypes managerScope, bool isManagerGSA, string strFilterText)
    {
        using (var context = GetDataContext())
        {
            // ToList runs the query while the context is still open; enumerating after disposal
            // would fail.
            return GetSchedulesQuery(context, managerID, managerScope, isManagerGSA, strFilterText).ToList();
        }
    }

    /// <summary>
    /// Returns null when no schedule has that ID.
    /// </summary>
    public static ScheduleInfo GetSchedule(int id)
    {
        using (var context = GetDataContext())
        {
            return
                (from schedule in context.MMESCSGROUPs
                 where schedule.ID == id
                 select
                     schedule.ToScheduleInfo()).FirstOrDefault();
        }
    }

    /// <summary>
    /// Exact name match through Equals; the first match is returned, or null when there is none.
    /// </summary>
    public static ScheduleInfo GetSchedule(string name)
    {
        using (var context = GetDataContext())
        {
            return
                (from schedule in context.MMESCSGROUPs
                 where schedule.ESCSGROUP.Equals(name)
                 select
                     schedule.ToScheduleInfo()).FirstOrDefault();
        }
    }

    /// <summary>
    /// True when the schedule is in the set that GetSchedulesQuery yields for this user, scope and
    /// GSA flag (without tenant IDs), so it uses the same visibility rules as the schedule list.
    /// </summary>
    public static bool IsScheduleAvailableFor(int scheduleId, int userID, ScopeTypes scope, bool isGSA)
    {
        using (var context = GetDataContext())
        {
            return
                (from schedule in GetSchedulesQuery(context, userID, scope, isGSA)
                 where schedule.ID == scheduleId
                 select schedule).Any();
        }
    }

    /// <summary>
    /// Materializes the query below inside its own context.
    /// </summary>
    public static List<AccountInfo> GetBasicScheduleInfosStartingWith(String strName, int? nSkip = null, int? nTake = null)
    {
        using (var context = GetDataContext())
        {
            return GetBasicScheduleInfosStartingWith(context, strName, nSkip, nTake).ToList();
        }
    }

    /// <summary>
    /// Prefix match on the schedule name, ordered by name so that paging gives stable pages;
    /// FullName is empty and ItemType null for schedules.
    /// </summary>
    internal static IQueryable<AccountInfo> GetBasicScheduleInfosStartingWith(MMEADataContext context, String strName, int? nSkip = null, int? nTake = null)
    {
        var scheduleInfos =
            (from p in context.MMESCSGROUPs
             where p.ESCSGROUP.StartsWith(strName)
             orderby p.ESCSGROUP
             select new AccountInfo
             {
                 AccountType = AccountTypes.Schedule,
                 ID = p.ID,
                 Name = p.ESCSGROUP,
                 FullName = "",
                 ItemType = null
             });

        // Paging is applied only when both nSkip and nTake are given; if only one is given the
        // full ordered list is returned.
        if ((nSkip != null) && (nTake != null))
        {
            scheduleInfos = scheduleInfos.Skip(nSkip.Value).Take(nTake.Value);
        }

        return scheduleInfos;
    }
    /// <summary>
    /// Same AccountInfo projection as the prefix search, but only for schedules whose name equals
    /// strName exactly.
    /// </summary>
    internal static IQueryable<AccountInfo> GetBasicMatchingScheduleInfos(MMEADataContext context, String strName)
    {
        return
            (from p in context.MMESCSGROUPs
             where p.ESCSGROUP.Equals(strName)
             orderby p.ESCSGROUP
             select new AccountInfo
             {
                 AccountType = AccountTypes.Schedule,
                 ID = p.ID,
                 Name = p.ESCSGROUP,
                 FullName = "",
                 ItemType = null
             });
    }

    /// <summary>
    /// Returns 0 when no schedule has that name, since FirstOrDefault on an int sequence yields
    /// default(int).
    /// </summary>
    public static int GetScheduleId(string strName)
    {
        using (var context = GetDataContext())
        {
            return
                (from p in context.MMESCSGROUPs
                 where p.ESCSGROUP == strName
                 select p.ID).FirstOrDefault();
        }
    }

    /// <summary>
    /// Returns null when no schedule has that ID.
    /// </summary>
    public static string GetScheduleName(int iID)
    {
        using (var context = GetDataContext())
        {
            return
                (from p in context.MMESCSGROUPs
                 where p.ID == iID
                 select p.ESCSGROUP).FirstOrDefault();
        }
    }

    /// <summary>
    /// Returns the schedule's shifts that touch the window [start, end]; both bounds are inclusive,
    /// so a shift ending exactly at start is included.
    /// </summary>
    public static List<ScheduleShiftData> GetShiftsByScheduleId(int managerId, ScopeTypes scope, bool isGSA, int scheduleId, int[] tenantIds, bool includeGSATeams, DateTime start, DateTime end)
    {
        using (var context = GetDataContext())
        {
            // Builds the teams visible to this manager as a query, which is then used inside the
            // shift projection below.
            var tenantTeams = ServiceTeamDataManager.GetTeamsQuery(context, managerId, scope, isGSA, tenantIds, includeGSATeams);
            
            var query =
                (from data in context.MMESCSCHEDULEs
                 where data.ESCSGROUPID == scheduleId
                       && (data.RELATIONBEGIN <= end && data.RELATIONEND >= start)
                 select new ScheduleShiftData
                 {
                     Id = data.ID,
                     TeamName = data.MMESCGROUP.ESCGROUP,
                     TeamId = data.ESCGROUPID,
                     TeamColor = data.MMESCGROUP.ScheduleTeams.Where(st => st.ScheduleId == data.ESCSGROUPID).FirstOrDefault().Color.ColorCode,
                     ScheduleId = data.ESCSGROUPID,
                     IsActive = (data.ACTIVE == 1) ? true : false,
                     Start = data.RELATIONBEGIN,
                     End = data.RELATIONEND,
                     TeamIsInUserScope = tenantTeams.Any(t => t.ID == data.ESCGROUPID)
                 });

            return query.ToList();
        }
    }

    /// <summary>
    /// Inserts each shift as active and commits them together in one SubmitChanges call.
    /// </summary>
    public static List<ScheduleShiftData> InsertShifts(List<ScheduleShiftData> shifts)
    {
        using (var context = GetDataContext())
        {
            // Note: the ESCGROUPID hold the 'TEAM ID'.
            foreach (var data in shifts)
            {
                context.MMESCSCHEDULEs.InsertOnSubmit(new MMESCSCHEDULE
                   {
                       ACTIVE = 1,
                       ESCSGROUPID = data.ScheduleId,
                       ESCGROUPID = data.TeamId,
                       RELATIONBEGIN = data.Start,
                       RELATIONEND = data.End
                   });
            }

            context.SubmitChanges();
        }

        // Returns the list passed in; the IDs generated for the inserted rows are not copied back
        // into these objects.
        return shifts;
    }

    public static int GetScheduleCount(int userId, ScopeTypes scope, bool isGSA, string filterText)
    {
        // Counts the same scope- and text-filtered query that GetSchedules lists, through
        // ExecuteNonTableLocking with the value 180.
        return (ExecuteNonTableLocking<int>(context => GetSchedulesQuery(context, userId, scope, isGSA, filterText).Count(), 180));
    }

    /// <summary>
    /// Creates an active schedule with no options and returns its new ID.
    /// </summary>
    public static int SaveNewSchedule(string strScheduleName, string strScheduleDescription)
    {
        using (var context = GetDataContext())
        {
            MMESCSGROUP newSchedule =
                new MMESCSGROUP
                {
                    ESCSGROUP = strScheduleName,
                    DESCRIPTION = strScheduleDescription,
                    OPTIONS = 0,
                    SGROUPACTIVE = 1
                };

            context.MMESCSGROUPs.InsertOnSubmit(newSchedule);
            // Submitting here is needed before the scope is added, since the database assigns
            // newSchedule.ID only on insert.
            context.SubmitChanges();

            // When a default site exists, the new schedule gets a Site scope on it; the second
            // SubmitChanges stores that scope.
            var siteID = RoleDataManager.GetDefaultSiteID(context, false);

            if (siteID != null)
            {
                EntityScopeDataManager.AddScope<ScheduleScope>(context, new EntityScope(newSchedule.ID, ScopeTypes.Site, siteID.Value));
                context.SubmitChanges();
            }

            return newSchedule.ID;
        }
    }

    /// <summary>
    /// Does nothing when the ID is unknown; otherwise overwrites both name and description.
    /// </summary>
    public static void SaveScheduleChanges(int nScheduleID, string strScheduleName, string strScheduleDescription)
    {
        using (var context = GetDataContext())
        {
            MMESCSGROUP schedule =
                (from sched in context.MMESCSGROUPs
                 where sched.ID.Equals(nScheduleID)
                 select sched).FirstOrDefault();

            if (schedule != null)
            {
                schedule.ESCSGROUP = strScheduleName;
                schedule.DESCRIPTION = strScheduleDescription;

                context.SubmitChanges();
            }
        }
    }

    /// <summary>
    /// Stretches the shift to its neighbour in the same schedule: its end up to the start of the
    /// next shift (bUpToNext), else its start back to the end of the previous one. Without a
    /// neighbour the shift stays as it is; null for an unknown shift.
    /// </summary>
    public static ScheduleShiftData FillScheduleShift(int nShiftId, bool bUpToNext)
    {
        // The shift is loaded into this context, so changes to its begin or end are written by the
        // SubmitChanges below.
        using (var context = GetDataContext())
        {
            MMESCSCHEDULE shift = context.MMESCSCHEDULEs.FirstOrDefault(s => s.ID == nShiftId);
            if (shift == null)
                return null;

            var others = context.MMESCSCHEDULEs.Where(s => s.ESCSGROUPID == shift.ESCSGROUPID && s.ID != shift.ID);
            if (bUpToNext)
            {
                // Picks the earliest other shift starting at or after this shift's end; e.g. for a
                // shift 08:00–12:00 with others starting at 14:00 and 18:00, the end becomes
                // 14:00.
                var next = others.Where(s => s.RELATIONBEGIN >= shift.RELATIONEND).OrderBy(s => s.RELATIONBEGIN).FirstOrDefault();
                if (next != null)
                    shift.RELATIONEND = next.RELATIONBEGIN;
            }
            else
            {
                // Picks the other shift with the latest end at or before this shift's begin; e.g.
                // for 08:00–12:00 with others ending at 05:00 and 06:00, the begin becomes 06:00.
                var previous = others.Where(s => s.RELATIONEND <= shift.RELATIONBEGIN).OrderByDescending(s => s.RELATIONEND).FirstOrDefault();
                if (previous != null)
                    shift.RELATIONBEGIN = previous.RELATIONEND;
            }
            context.SubmitChanges();
            return shift.ToScheduleShiftData();
        }
    }

    /// <summary>
    /// Moves a shift to [start, end]; when overlapsShifts is set, the other shifts of the schedule
    /// are trimmed, split or deleted to make room, and the deleted ones are returned.
    /// </summary>
    public static List<ScheduleShiftBasicInfo> UpdateScheduleShift(int shiftId, DateTime start, DateTime end, bool overlapsShifts)
    {
        using (var context = GetDataContext())
        {
            MMESCSCHEDULE shift =
                (from s in context.MMESCSCHEDULEs
                 where s.ID.Equals(shiftId)
                 select s).FirstOrDefault();

            List<ScheduleShiftBasicInfo> editedShifts = new List<ScheduleShiftBasicInfo>();

            // An unknown shift ID leaves everything unchanged and returns an empty list.
            if (shift != null)
            {
                shift.RELATIONBEGIN = start;
                shift.RELATIONEND = end;

                if (overlapsShifts)
                {
                    // true tells EditOverlappingShifts to skip the shift itself by its ID, since
                    // it already exists in the table.
                    editedShifts = EditOverlappingShifts(context, shift, true);
                }

                context.SubmitChanges();
            }

            return editedShifts;
        }
    }

    /// <summary>
    /// Creates a shift for a team in a schedule; with bUseOtherShiftAsModel the requested times can
    /// be replaced by the times derived from another shift of the same team, or fitted into a gap.
    /// </summary>
    public static ScheduleShiftData CreateNewScheduleShift(int scheduleId, int nTeamId, DateTime start, DateTime end, bool overlapsShifts, bool bUseOtherShiftAsModel)
    {
        using (var context = GetDataContext())
        {
            if (bUseOtherShiftAsModel)
            {
                // The team's time zone is used to place the new start relative to the model shift;
                // the local zone is used when the team has none.
                var timeZone = ServiceTeamDataManager.GetTimeZone(context, nTeamId);
                // Candidate models are the same team's shifts in this schedule that begin before
                // the requested start, latest first.
                var shitfsOfSchedule =
                    from s in context.MMESCSCHEDULEs
                    where s.ESCSGROUPID == scheduleId && s.RELATIONBEGIN < start && s.ESCGROUPID == nTeamId
                    orderby s.RELATIONBEGIN descending
                    select s;

                var lastShiftInThePast =
                    (from s in shitfsOfSchedule
                    select new { RELATIONBEGIN = s.RELATIONBEGIN, RELATIONEND = s.RELATIONEND }).FirstOrDefault();

                if (lastShiftInThePast == null) //Else if new shift is the first shift
                {
                    // With no earlier shift, the model falls back to the team's earliest shift
                    // beginning at or after the requested end.
                    shitfsOfSchedule =
                        from s in context.MMESCSCHEDULEs
                        where s.ESCSGROUPID == scheduleId && s.RELATIONBEGIN >= end && s.ESCGROUPID == nTeamId
                        orderby s.RELATIONBEGIN ascending
                        select s;

                    lastShiftInThePast =
                        (from s in shitfsOfSchedule
                        select new { RELATIONBEGIN = s.RELATIONBEGIN, RELATIONEND = s.RELATIONEND }).FirstOrDefault();
                }

                var isModelApplied = false;

                if (lastShiftInThePast != null)
                {
                    var duration = lastShiftInThePast.RELATIONEND.Subtract(lastShiftInThePast.RELATIONBEGIN);
                    // A model with zero or negative length is ignored, and the gap-filling branch
                    // below runs instead.
                    if (duration.TotalSeconds > 0)
                    {
                        var originalDuration = lastShiftInThePast.RELATIONEND.Subtract(lastShiftInThePast.RELATIONBEGIN);
                        // The new start comes from DateTimeHelper.GetNextUtcDateTime, given the
                        // model's begin and the requested start; the end keeps the model's length,
                        // e.g. an 08:00–16:00 model gives end = start + 8 hours.
                        start = DateTimeHelper.GetNextUtcDateTime(lastShiftInThePast.RELATIONBEGIN, start, timeZone ?? TimeZoneInfo.Local);
                        end = start.AddSeconds(originalDuration.TotalSeconds);
                        isModelApplied = true;
                    }
                }

                if (!isModelApplied)
                {
                    // Clips every shift of the schedule, of any team, to the requested range; a
                    // positive clipped length means a real overlap, so shifts that only touch are
                    // dropped.
                    var overlaps =
                        from s in context.MMESCSCHEDULEs
                        where s.ESCSGROUPID == scheduleId
                        select
                new
                {
                    ID = s.ID,
                    OverlapStart = s.RELATIONBEGIN > start ? s.RELATIONBEGIN : start,
                    OverlapEnd = s.RELATIONEND < end ? s.RELATIONEND : end
                };

                    overlaps = overlaps.Where(q => q.OverlapEnd > q.OverlapStart);

                    // Of the overlapping shifts, the one that ends last decides where the new
                    // shift can begin.
                    var currentShift = (from s in context.MMESCSCHEDULEs join q in overlaps on s.ID equals q.ID orderby s.RELATIONEND descending select s).FirstOrDefault();

                    if (currentShift != null)
                    {
                        // When that shift ends before the requested end, the new shift starts at
                        // its end and runs up to the next shift starting at or after the requested
                        // end; e.g. a request for 10:00–18:00 with an existing 08:00–12:00 and a
                        // next shift at 20:00 becomes 12:00–20:00.
                        if (currentShift.RELATIONEND < end)
                        {
                            start = currentShift.RELATIONEND;
                            var succeedingShift = (from s in context.MMESCSCHEDULEs where s.ESCSGROUPID == scheduleId && s.RELATIONBEGIN >= end orderby s.RELATIONBEGIN select s).FirstOrDefault();

                            if (succeedingShift != null)
                            {
                                end = succeedingShift.RELATIONBEGIN;
                            }
                        }
                    }
                }
            }

            MMESCSCHEDULE newShift =
                new MMESCSCHEDULE
                {
                    ACTIVE = 1,
                    ESCGROUPID = nTeamId,
                    ESCSGROUPID = scheduleId,
                    RELATIONBEGIN = start,
                    RELATIONEND = end
                };

            // The new shift is not inserted yet and has ID 0, so false makes EditOverlappingShifts
            // look at every shift of the schedule.
            if (overlapsShifts)
            {
                EditOverlappingShifts(context, newShift, false);
            }

            context.MMESCSCHEDULEs.InsertOnSubmit(newShift);
            // One SubmitChanges stores the new shift and any trims or splits queued by
            // EditOverlappingShifts.
            context.SubmitChanges();

            // Check if there is an entry for a team/schedule combination
            if (!(context.ScheduleTeams.Any(st => st.ScheduleId == scheduleId && st.TeamId == nTeamId)))
            {
                // This overload opens its own context and commits the team–schedule row there,
                // with the next free color.
                CreateNewScheduleTeam(scheduleId, nTeamId);
            }

            return newShift.ToScheduleShiftData();
        }
    }

    /// <summary>
    /// Moves a shift to another team and keeps the ScheduleTeam rows in step: the old team loses
    /// its row when this was its last shift in the schedule, and the new team gets one when it had
    /// none.
    /// </summary>
    public static ScheduleShiftUpdateData ReassignScheduleShift(int shiftId, int teamId)
    {
        using (var context = GetDataContext())
        {
            var shift =
                (from s in context.MMESCSCHEDULEs
                 where s.ID == shiftId
                 select s).FirstOrDefault();

            // When the shift ID is unknown, the returned object stays empty, with no OldShiftInfos
            // and no UpdatedShift.
            var update = new ScheduleShiftUpdateData();

            if (shift != null)
            {
                // Minus one leaves out the shift being moved, so 0 means the old team will have no
                // shifts left in this schedule.
                var teamShiftCountOld =
                    (from s in context.MMESCSCHEDULEs
                     where s.ESCSGROUPID == shift.ESCSGROUPID
                     && s.ESCGROUPID == shift.ESCGROUPID
                     select s).Count() - 1;

                var teamShiftCountNew =
                    (from s in context.MMESCSCHEDULEs
                     where s.ESCSGROUPID == shift.ESCSGROUPID
                     && s.ESCGROUPID == teamId
                     select s).Count();

                var oldTeamId = shift.ESCGROUPID;

                update.OldShiftInfos = new ScheduleShiftBasicInfo
                {
                    TeamId = shift.ESCGROUPID,
                    TeamShiftCount = teamShiftCountOld
                };

                if (teamShiftCountOld == 0)
                {
                    // Delete team association, if there is no shift anymore in the schedule
                    DeleteScheduleTeam(context, shift.ESCSGROUPID, oldTeamId);
                }

                if (teamShiftCountNew == 0)
                {
                    // Assign a new team to the schedule
                    CreateNewScheduleTeam(context, shift.ESCSGROUPID, teamId);
                }

                // The delete and insert of ScheduleTeam rows above were only queued on this
                // context; this SubmitChanges stores them together with the new team ID.
                shift.ESCGROUPID = teamId;

                context.SubmitChanges();
                update.UpdatedShift = shift.ToScheduleShiftData();
            }

            return update;
        }
    }

    /// <summary>
    /// Exchanges the time ranges of two shifts while each keeps its team; nothing happens unless
    /// both IDs exist.
    /// </summary>
    public static void SwapScheduleShifts(int firstShiftId, int secondShiftId)
    {
        using (var context = GetDataContext())
        {
            var firstShift =
                (from s in context.MMESCSCHEDULEs
                 where s.ID == firstShiftId
                 select s).FirstOrDefault();

            var secondShift =
                (from s in context.MMESCSCHEDULEs
                 where s.ID == secondShiftId
                 select s).FirstOrDefault();

            if ((firstShift != null) && (secondShift != null))
            {
                var tempBegin = firstShift.RELATIONBEGIN;
                var tempEnd = firstShift.RELATIONEND;

                firstShift.RELATIONBEGIN = secondShift.RELATIONBEGIN;
                firstShift.RELATIONEND = secondShift.RELATIONEND;

                secondShift.RELATIONBEGIN = tempBegin;
                secondShift.RELATIONEND = tempEnd;

                context.SubmitChanges();
            }
        }
    }

    /// <summary>
    /// A positive Id means the shift already exists, so it is excluded from the overlap search; an
    /// Id of 0 or less treats it as a new shift.
    /// </summary>
    public static List<ScheduleShiftBasicInfo> EditOverlappingShifts(ScheduleShiftData shift)
    {
        var model = new MMESCSCHEDULE
        {
            ID = shift.Id,
            ESCSGROUPID = shift.ScheduleId,
            RELATIONBEGIN = shift.Start,
            RELATIONEND = shift.End
        };

        using (var context = GetDataContext())
        {
            var updatedShiftInfos = EditOverlappingShifts(context, model, (shift.Id > 0) ? true : false);
            context.SubmitChanges();

            return updatedShiftInfos;
        }
    }

    /// <summary>
    /// The model has no ID, so every shift of the schedule that overlaps [start, end] is adjusted.
    /// </summary>
    public static List<ScheduleShiftBasicInfo> EditOverlappingShifts(int scheduleId, DateTime start, DateTime end)
    {
        var model = new MMESCSCHEDULE
        {
            ESCSGROUPID = scheduleId,
            RELATIONBEGIN = start,
            RELATIONEND = end
        };

        using (var context = GetDataContext())
        {
            var updatedShiftInfos = EditOverlappingShifts(context, model, false);
            context.SubmitChanges();

            return updatedShiftInfos;
        }
    }

    /// <summary>
    /// Makes room for the given range in its schedule. For a range 10:00–14:00: a shift 11:00–13:00
    /// inside it is deleted, 12:00–16:00 becomes 14:00–16:00, 08:00–12:00 becomes 08:00–10:00, and
    /// 08:00–16:00 is split into 08:00–10:00 and a new active 14:00–16:00. Trims and splits are
    /// queued on the context, so the caller must submit them.
    /// </summary>
    private static List<ScheduleShiftBasicInfo> EditOverlappingShifts(MMEADataContext context, MMESCSCHEDULE shift, bool bIsShiftSubmitted)
    {
        var nShiftId = shift.ID;
        var nScheduleId = shift.ESCSGROUPID;
        var start = shift.RELATIONBEGIN;
        var end = shift.RELATIONEND;

        var overlaps =
            from s in context.MMESCSCHEDULEs
            where
                    s.ESCSGROUPID == nScheduleId
                    && (!bIsShiftSubmitted || (bIsShiftSubmitted && s.ID != nShiftId))
            select
                    new
                    {
                        ID = s.ID,
                        OverlapStart = s.RELATIONBEGIN > start ? s.RELATIONBEGIN : start,
                        OverlapEnd = s.RELATIONEND < end ? s.RELATIONEND : end
                    };

        /* 1. AND (existing.OverlapEnd > existing.OverlapStart) */
        overlaps = overlaps.Where(q => q.OverlapEnd > q.OverlapStart);

        var updatedShifts = new List<ScheduleShiftBasicInfo>();

        foreach (var item in
                from s in context.MMESCSCHEDULEs
                join q in overlaps
                on s.ID equals q.ID
                select s)
        {
            // Switch between several cases
            if (item.RELATIONBEGIN >= shift.RELATIONBEGIN
                && item.RELATIONEND <= shift.RELATIONEND)
            {
                // Shifts fully inside the range are removed through DeleteScheduleShift, which
                // works in its own context and returns the removed shift's team and remaining
                // shift count.
                updatedShifts.Add(DeleteScheduleShift(item.ID));
            }
            else if (item.RELATIONBEGIN >= shift.RELATIONBEGIN)
            {
                // Reached only when the shift begins inside the range and ends after it, so only
                // its head is cut off.
                item.RELATIONBEGIN = shift.RELATIONEND;
            }
            else if (item.RELATIONBEGIN < shift.RELATIONBEGIN
                && item.RELATIONEND <= shift.RELATIONEND)
            {
                // The shift begins before the range and ends inside it, so only its tail is cut
                // off.
                item.RELATIONEND = shift.RELATIONBEGIN;
            }
            else if (item.RELATIONBEGIN < shift.RELATIONBEGIN
                && item.RELATIONEND > shift.RELATIONEND)
            {
                // The shift covers the whole range, so its part after the range becomes a new row
                // for the same team, and the original keeps only the part before the range.
                context.MMESCSCHEDULEs.InsertOnSubmit(new MMESCSCHEDULE
                {
                    ACTIVE = 1,
                    ESCGROUPID = item.ESCGROUPID,
                    ESCSGROUPID = item.ESCSGROUPID,
                    RELATIONBEGIN = shift.RELATIONEND,
                    RELATIONEND = item.RELATIONEND
                });

                item.RELATIONEND = shift.RELATIONBEGIN;
            }
        }

        return updatedShifts;
    }

    /// <summary>
    /// Deletes a schedule together with its shifts and manager links; an unknown ID changes
    /// nothing.
    /// </summary>
    public static void DeleteSchedule(int nScheduleID)
    {
        using (var context = GetDataContext())
        {
            MMESCSGROUP schedule =
                (from sched in context.MMESCSGROUPs
                 where sched.ID.Equals(nScheduleID)
                 select sched).FirstOrDefault();

            if (schedule != null)
            {
                // Shift deletions are queued on this context, while the manager overload used next
                // opens its own context and commits immediately.
                DeleteAllShiftsFromSchedule(context, schedule.ID);
                DeleteAllManagersFromSchedule(schedule.ID);

                context.MMESCSGROUPs.DeleteOnSubmit(schedule);
            }

            context.SubmitChanges();
        }
    }

    /// <summary>
    /// Deletes only the schedule rows whose IDs are in the list, in one SubmitChanges; the result
    /// is always true.
    /// </summary>
    public static Boolean DeleteSchedules(List<int> listScheduleIDs)
    {
        using (var context = GetDataContext())
        {
            var bSuccess = true;

            context.MMESCSGROUPs.DeleteAllOnSubmit(context.MMESCSGROUPs.Where(s => listScheduleIDs.Contains(s.ID)));
            context.SubmitChanges();

            return bSuccess;
        }
    }

    /// <summary>
    /// Deletes one shift and, when it was its team's last shift in the schedule, also the
    /// ScheduleTeam row; returns the shift's ID, schedule, team and remaining shift count, or null
    /// for an unknown ID.
    /// </summary>
    public static ScheduleShiftBasicInfo DeleteScheduleShift(int shiftId)
    {
        using (var context = GetDataContext())
        {
            var data =
                 from s in context.MMESCSCHEDULEs
                 where s.ID.Equals(shiftId)
                 select
                 new
                 {
                     shift = s,
                     scheduleTeam =
                        (from st in s.MMESCGROUP.ScheduleTeams
                         where st.MMESCSGROUP.ID == s.ESCSGROUPID
                         select st)
                        .FirstOrDefault(),
                     shiftInfo = new ScheduleShiftBasicInfo
                     {
                         Id = s.ID,
                         ScheduleId = s.ESCSGROUPID,
                         TeamId = s.ESCGROUPID,
                         TeamShiftCount =
                            (from shift in context.MMESCSCHEDULEs
                             where shift.ESCGROUPID == s.ESCGROUPID
                                   && shift.ESCSGROUPID == s.ESCSGROUPID
                             select shift).Count() - 1
                     }
                 };

            // The projection is a query, so each of the following reads runs it again against the
            // database before anything is deleted.
            var scheduleTeam = data.Where(s => s.shiftInfo.TeamShiftCount == 0).Select(s => s.scheduleTeam).FirstOrDefault();

            if (scheduleTeam != null)
            {
                context.ScheduleTeams.DeleteOnSubmit(scheduleTeam);
            }

            var shift = data.Select(s => s.shift).FirstOrDefault();

            if (shift != null)
            {
                context.MMESCSCHEDULEs.DeleteOnSubmit(shift);
            }

            var shiftInfo = data.Select(s => s.shiftInfo).FirstOrDefault();

            // The shift and, when present, the ScheduleTeam row are removed together in this one
            // commit.
            context.SubmitChanges();

            return shiftInfo;
        }
    }

    /// <summary>
    /// Only queues the deletion on the given context; the caller has to call SubmitChanges.
    /// </summary>
    public static void DeleteScheduleTeam(MMEADataContext context, int scheduleId, int teamId)
    {
        var scheduleTeam =
            (from st in context.ScheduleTeams
             where st.ScheduleId == scheduleId && st.TeamId == teamId
             select st).FirstOrDefault();

        if (scheduleTeam != null)
        {
            context.ScheduleTeams.DeleteOnSubmit(scheduleTeam);
        }
    }

    public static void DeleteAllManagersFromSchedule(int nScheduleID)
    {
        using (var context = GetDataContext())
        {
            DeleteAllManagersFromSchedule(context, nScheduleID);
            context.SubmitChanges();
        }
    }

    /// <summary>
    /// Queues the removal of every manager link of the schedule; the caller submits.
    /// </summary>
    private static void DeleteAllManagersFromSchedule(MMEADataContext context, int nScheduleID)
    {
        var managers =
             from m
             in context.MMESCSGROUPUSERs
             where m.IDESCSGROUP == nScheduleID
             select
             m;

        context.MMESCSGROUPUSERs.DeleteAllOnSubmit(managers);
    }

    /// <summary>
    /// Queues the removal of every shift of the schedule; the caller submits.
    /// </summary>
    private static void DeleteAllShiftsFromSchedule(MMEADataContext context, int nScheduleID)
    {
        var shifts =
             from q
             in context.MMESCSCHEDULEs
             where q.ESCSGROUPID == nScheduleID
             select
             q;

        context.MMESCSCHEDULEs.DeleteAllOnSubmit(shifts);
    }

    /// <summary>
    /// Case-insensitive match of the name against either the address name or the profile name; a
    /// null or empty name returns false without a query.
    /// </summary>
    public static Boolean CheckUserNameExists(String strUserName)
    {
        if (String.IsNullOrEmpty(strUserName))
        {
            return false;
        }

        strUserName = strUserName.ToLower();

        using (var context = GetDataContext())
        {
            var user =
                (from profile in context.MMPROFILEs
                 where
                    profile.ADRNAME.ToLower().Equals(strUserName)
                    ||
                    profile.PROFNAME.ToLower().Equals(strUserName)
                 select
                    profile).FirstOrDefault();

            if (user == null)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Like CheckUserNameExists, but true only for profiles whose security level is Administrator
    /// or User.
    /// </summary>
    public static Boolean CheckUserPrivileges(String strUserName)
    {
        strUserName = strUserName.ToLower();

        using (var context = GetDataContext())
        {
            var user =
                (from profile in context.MMPROFILEs
                 where
                        (profile.ADRNAME.ToLower().Equals(strUserName) || profile.PROFNAME.ToLower().Equals(strUserName))
                        &&
                        (profile.SECURITYLEVEL == (int)SystemRoles.Administrator || profile.SECURITYLEVEL == (int)SystemRoles.User)
                 select
                    profile).FirstOrDefault();

            if (user == null)
            {
                return false;
            }
        }

        return true;
    }

    public static Boolean CheckScheduleExists(int nScheduleID)
    {
        using (var context = GetDataContext())
        {
            // Any exception raised by the query is reported as false, the same as a missing
            // schedule.
            try
            {
                return
                    context.MMESCSGROUPs.Any(s => s.ID == nScheduleID);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Picks the color used least often by this schedule's ScheduleTeam rows, with ties going to
    /// the lowest color ID; e.g. colors 1, 2 and 3 used 1, 0 and 1 times give 2. Returns 0 when the
    /// color table is empty.
    /// </summary>
    public static int GetNextScheduleTeamColorID(MMEADataContext context, int scheduleId)
    {
        var item =
            (from c in context.Colors
             group c by new { c.ID, c.ColorCode } into cg
             select
             new
             {
                 cg.Key.ID,
                 Color = cg.Key.ColorCode,
                 Cnt = context.ScheduleTeams.Count(st => st.ScheduleId == scheduleId
                               && st.ColorId == cg.Key.ID)
             }
            ).OrderBy(c => c.Cnt).ThenBy(c => c.ID).Take(1);

        return item.Select(c => c.ID).FirstOrDefault();
    }

    /// <summary>
    /// True when the second span begins inside the first, ends inside it, or lies wholly within it;
    /// e.g. 08–12 against 10–14 gives true, while 08–10 against 10–12 gives false, since the spans
    /// only touch.
    /// </summary>
    public static bool IsTimeSpanInTimeSpan(DateTime firstStart, DateTime firstEnd, DateTime secondStart, DateTime secondEnd)
    {
        if ((firstStart <= secondStart && firstEnd > secondStart) ||
            (firstStart < secondEnd && firstEnd >= secondEnd) ||
            (firstStart >= secondStart && firstEnd <= secondEnd))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Lists the teams visible to the manager, each with the color of its ScheduleTeam row for this
    /// schedule.
    /// </summary>
    public static List<ScheduleTeamInfo> GetAvailableTeams(int managerID, ScopeTypes scope, bool isGSA, int scheduleId, int[] tenantIds, bool includeGSATeams)
    {
        using (var context = GetDataContext())
        {
            return ServiceTeamDataManager.GetTeamsQuery(context, managerID, scope, isGSA, tenantIds, includeGSATeams)
                .Select(team => new ScheduleTeamInfo
                {
                    Id = team.ID,
                    TeamName = team.ESCGROUP,
                    Color = team.ScheduleTeams.Where(st => st.ScheduleId == scheduleId)
                    .FirstOrDefault()
                    .Color.ColorCode
                }).ToList();
        }
    }

    /// <summary>
    /// Only queues the insert on the caller's context, so the caller submits it together with its
    /// other changes, as ReassignScheduleShift does.
    /// </summary>
    public static ScheduleTeam CreateNewScheduleTeam(MMEADataContext context, int scheduleId, int teamId)
    {
        var newScheduleTeam = new ScheduleTeam
        {
            ScheduleId = scheduleId,
            TeamId = teamId,
            ColorId = GetNextScheduleTeamColorID(context, scheduleId)
        };

        context.ScheduleTeams.InsertOnSubmit(newScheduleTeam);

        return newScheduleTeam;
    }

    /// <summary>
    /// Standalone version that opens its own context, picks the next color and commits at once.
    /// </summary>
    public static ScheduleTeam CreateNewScheduleTeam(int scheduleId, int teamId)
    {
        using (var context = GetDataContext())
        {
            var newScheduleTeam = new ScheduleTeam
            {
                ScheduleId = scheduleId,
                TeamId = teamId,
                ColorId = GetNextScheduleTeamColorID(context, scheduleId),
            };

            context.ScheduleTeams.InsertOnSubmit(newScheduleTeam);
            context.SubmitChanges();

            return newScheduleTeam;
        }
    }

    #endregion
}
