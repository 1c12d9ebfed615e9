using System;
using System.Collections.Generic;
using System.Linq;

using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.AccessControl;
using Evtaria.Models.OnCall;

namespace Evtaria.DataAccess.EA.OnCall
{
    /// <summary>
    /// The on-call lookups of one user across all his plans, as the app logic's "my on-call",
    /// calendar and overview read them.
    /// </summary>
    public partial class OnCallDataManager : BaseDataManager
    {
        public static List<OnCallShiftInfo> GetShifts(int managerId, ScopeTypes scope, int nPlanID, int teamId, DateTime dateStart, DateTime dateEnd, OnCallShiftLayers? layer, bool bIgnoreEmptyProfileIDs)
        {
            return GetShifts(managerId, scope, nPlanID, teamId, dateStart, dateEnd, layer, bIgnoreEmptyProfileIDs, false);
        }

        /// <summary>
        /// The rotations of the plan whose range touches the given one, with their users.
        /// </summary>
        public static List<OnCallRotationInfo> GetOnCallRotations(int nPlanID, DateTime dateStart, DateTime dateEnd)
        {
            using (MMEADataContext context = GetDataContext())
            {
                var team = context.TeamOnCallPlans.FirstOrDefault(t => t.OnCallPlanID == nPlanID);
                return context.OnCallRotations
                    .Where(r => r.OnCallPlanID == nPlanID && r.DateStart <= dateEnd && (r.DateEnd == null || r.DateEnd >= dateStart))
                    .ToList()
                    .Select(r => AsOnCallRotationInfo(r, team))
                    .ToList();
            }
        }

        /// <summary>
        /// The rotations in the range that the user takes part in, once for each team of the
        /// rotation's plan, so that each copy carries that team's ID and name.
        /// </summary>
        public static List<OnCallRotationInfo> GetOnCallRotationsForUser(int nProfileID, DateTime dateStart, DateTime dateEnd)
        {
            using (MMEADataContext context = GetDataContext())
            {
                var rotations = context.OnCallRotations
                    .Where(r => r.DateStart <= dateEnd && (r.DateEnd == null || r.DateEnd >= dateStart)
                        && r.OnCallRotationUsers.Any(ru => ru.OnCallPlanUser.ProfileID == nProfileID))
                    .ToList();

                List<OnCallRotationInfo> listRotations = new List<OnCallRotationInfo>();
                foreach (OnCallRotation rotation in rotations)
                {
                    foreach (TeamOnCallPlan team in context.TeamOnCallPlans.Where(t => t.OnCallPlanID == rotation.OnCallPlanID).ToList())
                    {
                        listRotations.Add(AsOnCallRotationInfo(rotation, team));
                    }
                }

                return listRotations;
            }
        }

        /// <summary>
        /// One entry for each team plan that the user is planned in, with the plan's times,
        /// holidays, handover time and time zone and the user's own shifts in the range. A plan
        /// where the user has no shift in the range is listed too, with no shifts, so that its
        /// rotation shifts can be added to it.
        /// </summary>
        public static List<OnCallTeamPlanInfo> GetTeamPlansWithShiftsForUser(int nProfileID, DateTime dtStart, DateTime dtEnd)
        {
            using (MMEADataContext context = GetDataContext())
            {
                var listPlanIds = context.OnCallPlanUsers.Where(u => u.ProfileID == nProfileID)
                    .Select(u => u.OnCallPlanID).Distinct().ToList();

                List<OnCallTeamPlanInfo> listTeamPlans = new List<OnCallTeamPlanInfo>();
                foreach (int nPlanID in listPlanIds)
                {
                    OnCallPlan plan = context.OnCallPlans.FirstOrDefault(p => p.ID == nPlanID);
                    OnCallPlanInfo planInfo = AsOnCallPlanInfo(context, plan, null);
                    if (planInfo == null)
                        continue;

                    var listShifts = GetShiftsBasicInfo(context, nPlanID, dtStart, dtEnd, null).Where(s => s.ProfileID == nProfileID).ToList();
                    foreach (TeamOnCallPlan team in plan.TeamOnCallPlans.Where(t => t.TeamID != null))
                    {
                        listTeamPlans.Add(new OnCallTeamPlanInfo
                        {
                            ID = team.TeamID.Value,
                            TeamID = team.TeamID,
                            TeamName = team.TeamDisplayName,
                            TeamDescription = plan.Description,
                            OnCallPlanID = nPlanID,
                            Options = (OnCallTeamOptions)team.Options,
                            PlanOptions = planInfo.Options,
                            HandoverTime = planInfo.HandoverTime,
                            Times = planInfo.Times,
                            Holidays = planInfo.Holidays,
                            TimeZoneId = planInfo.TimeZoneId,
                            Shifts = listShifts.Select(s => new OnCallTeamShiftInfo
                            {
                                ID = s.ID,
                                OnCallPlanID = nPlanID,
                                TeamID = team.TeamID,
                                TeamName = team.TeamDisplayName,
                                DateStart = s.DateStart,
                                DateEnd = s.DateEnd,
                                Hierarchy = s.Hierarchy,
                                Options = s.Options
                            }).ToList()
                        });
                    }
                }

                return listTeamPlans;
            }
        }

        /// <summary>
        /// The rotation with its users; null when there is none of the ID.
        /// </summary>
        public static OnCallRotationInfo GetOnCallRotation(int nRotationID)
        {
            using (MMEADataContext context = GetDataContext())
            {
                var rotation = context.OnCallRotations.FirstOrDefault(r => r.ID == nRotationID);
                if (rotation == null)
                    return null;
                return AsOnCallRotationInfo(rotation, context.TeamOnCallPlans.FirstOrDefault(t => t.OnCallPlanID == rotation.OnCallPlanID));
            }
        }

        private static OnCallRotationInfo AsOnCallRotationInfo(OnCallRotation r, TeamOnCallPlan team)
        {
            return new OnCallRotationInfo
            {
                ID = r.ID,
                PlanID = r.OnCallPlanID,
                DateStart = r.DateStart,
                DateEnd = r.DateEnd,
                Interval = r.Interval,
                StartHierarchy = r.StartHierarchy,
                StartIntervalPos = r.StartIntervalPos,
                Options = (OnCallRotationOptions)r.Options,
                TeamID = team?.TeamID,
                TeamName = team?.TeamDisplayName,
                RotationUsers = r.OnCallRotationUsers.Select(ru => new OnCallRotationUserInfo
                {
                    ID = ru.ID,
                    RotationID = ru.OnCallRotationID,
                    Hierarchy = ru.Hierarchy,
                    PlanUserID = ru.OnCallPlanUserID,
                    ProfileID = ru.OnCallPlanUser.ProfileID,
                    ProfileName = ru.OnCallPlanUser.ProfileDisplayName
                }).ToList()
            };
        }
    }
}
