using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.OnCall;
using Evtaria.Models;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Mobile;
using Evtaria.Models.Mobile.OnCall;
using Evtaria.Models.OnCall;
using Evtaria.Models.Profiles;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.AppLogic.OnCall
{
	public class OnCallShiftManager
	{
		public static ScopeTypes OnCallPlanningMinUserScopeForTeamMembers
		{
			get
			{
				return ScopeTypes.Owner;
			}
		}

		public static ScopeTypes GetUserScopeForShifts(UserInfo user)
		{
			if (OnCallPlanningMinUserScopeForTeamMembers == ScopeTypes.System)
				return ScopeTypes.System;

			return user.IsGlobalAdmin() ? ScopeTypes.System : ScopeTypes.Owner;
		}

		/// <summary>
		/// This check should only be used for my OnCall functionality, do not use this in other places since the current check does not match other functionalities
		/// </summary>
		public static IEnumerable<OnCallShift> GetNextOnCallInfo(UserInfo userInfo, DateTimeOffset? start = null, DateTimeOffset? end = null)
		{
			// I just want to ensure that we get a proper DateTimeKind, this behavior is not desired for all other datetimes
			var now = DateTime.UtcNow;
			// Defaults to midnight UTC today, and the window runs seven days from there.
			start = start ?? new DateTimeOffset(now.Subtract(now.TimeOfDay));
			end = end ?? start.Value.AddDays(7);

			// get shifts of current user
			List<OnCallTeamPlanInfo> teams = OnCallDataManager.GetTeamPlansWithShiftsForUser(userInfo.Id, start.Value.UtcDateTime, end.Value.UtcDateTime);
			List<OnCallRotationInfo> rotations = OnCallDataManager.GetOnCallRotationsForUser(userInfo.Id, start.Value.UtcDateTime, end.Value.UtcDateTime);
			foreach (var team in teams)
			{
				var isAllDayOnCall = team.PlanOptions.HasFlag(OnCallPlanOptions.AlldayOnCall);
				// Rotation shifts are appended straight into the team's own Shifts list, so that
				// list is changed by this call.
				var userShiftsOfTeam = team.Shifts;
				foreach (var rotation in rotations.Where(r => r.TeamID == team.ID))
				{
					userShiftsOfTeam.AddRange(OnCallRotationManager.ExtractUserTeamShiftsOfRotation(userInfo.Id, rotation, start.Value.UtcDateTime, end.Value.UtcDateTime));
				}

				foreach (var userShift in userShiftsOfTeam)
				{
					var onCallShift = new OnCallShift
					{
						ID = userShift.ID,
						TeamID = team.ID,
						TeamName = team.TeamName,
						Type = userShift.Hierarchy == 0 ? OnCallShiftType.Primary : OnCallShiftType.Backup,
						Start = userShift.DateStart,
						End = userShift.DateEnd
					};

					//If it is a standby shift it overrides everything as it makes no sense to work primary/secondary during a standby shift
					if (userShift.Options.HasFlag(OnCallShiftOptions.StandIn))
					{
						onCallShift.Type = OnCallShiftType.StandIn;
					}
					else if (isAllDayOnCall)
					{
						// For all-day plans a date-only shift runs from handover time on its first
						// day to handover time the day after its last day.
						onCallShift.Start = userShift.DateStart.Add(team.HandoverTime);
						onCallShift.End = userShift.DateEnd.AddDays(1).Add(team.HandoverTime);
					}

					// skip shifts which are not active right now
					// shift is in past
					if (onCallShift.End < start)
						continue;

					// shift is in future
					if (onCallShift.Start > end)
						continue;

					// Shift times are in the team's time zone and are converted to UTC only for
					// output.
					onCallShift.Start = TimeZoneInfo.ConvertTimeToUtc(onCallShift.Start, team.TimeZoneInfo);
					onCallShift.End = TimeZoneInfo.ConvertTimeToUtc(onCallShift.End, team.TimeZoneInfo);
					yield return onCallShift;
				}
			}
		}

		private static bool IsDayIndexInTime(int nCurrentDayIndex, OnCallTimeInfo time)
		{
			// When a time starts and ends on the same day with the end at or before the start, it
			// wraps overnight, so its first counted day is the next day.
			int nStartDayIndex = time.DayStart == time.DayEnd && time.TimeEnd <= time.TimeStart ? NormalizeDayIndex((int)time.DayStart + 1) : (int)time.DayStart;
			if (nStartDayIndex == nCurrentDayIndex)
				return true;

			// Walks the days from start to end, wrapping after 6 back to 0. The -1 plus the ++
			// gives 0, and the end day itself is not checked.
			for (int nDayIndex = nStartDayIndex; nDayIndex != (int)time.DayEnd; ++nDayIndex)
			{
				if (nDayIndex > 6)
					nDayIndex = -1;
				else if (nCurrentDayIndex == nDayIndex)
					return true;
			}

			return false;
		}

		private static WeekDays ConvertToWeekDay(DayOfWeek dayOfWeek)
		{
			int nDayIndex = (int)dayOfWeek;
			// DayOfWeek numbers Sunday as 0; WeekDays is cast from 1 to 7 with Sunday as 7.
			nDayIndex = nDayIndex == 0 ? 7 : nDayIndex;
			return (WeekDays)nDayIndex;
		}

		/// <summary>
		/// Corrects only by a single week, so inputs must lie between -7 and 13.
		/// </summary>
		private static int NormalizeDayIndex(int nIndex)
		{
			if (nIndex < 0)
			{
				nIndex = 7 + nIndex;
			}
			else if (nIndex > 6)
			{
				nIndex = nIndex - 7;
			}

			return nIndex;
		}

		/// <summary>
		/// A more streamlined Method to get the minimum amount of information to display on the Collaborate UI.
		/// </summary>
		public static List<CollaborateOnCallInfo> GetCollaborateOnCallInfos(UserInfo user)
		{
			// When the user is null, the admin flag defaults to true, but GetUserScopeForShifts
			// would already have thrown on the null.
			List<OnCallInfo> oncallInfos = OnCallDataManager.GetCurrentOnCallInfos(new OnCallDataManager.GetOnCallInfosParams(GetUserScopeForShifts(user), user, user?.IsGlobalAdmin() ?? true)
			{
				TeamsActive = true,
				FilterScheduleTeamsNotInSchedule = true,
				DateTime = DateTime.UtcNow,
			}, DateTime.UtcNow);

			// Keeps only on-call service entries that have a profile, so entries without a user
			// are dropped.
			return oncallInfos
				.Where(i => i.IsOnCallService && i.ProfileID.HasValue)
				.Select(i => new CollaborateOnCallInfo { UserID = i.ProfileID.Value, TeamID = i.TeamID, TeamName = i.TeamName, HideUser = i.TeamOptions.HasFlag(Evtaria.Models.Teams.TeamOptions.HideUserNameInWhosOnCall) })
				.ToList();
		}
	}
}
