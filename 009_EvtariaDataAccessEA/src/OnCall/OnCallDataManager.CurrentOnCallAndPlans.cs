/*
 * Reads and writes on-call plan data and works out who is on duty right now. The current-duty path
 * starts in the public GetCurrentOnCallInfo and GetCurrentOnCallInfos: GetOnCallInfos picks the
 * teams, the private GetCurrentOnCallInfo runs sp_OnCallGetCurrentDuties in the team's time zone,
 * and GetOnCallInfo turns the sorted rows into one primary duty with backups. Teams with schedule
 * shifts get their span and contact addresses from those schedules, and GetCurrentOnCallInfos
 * returns one entry per schedule for them. The other methods keep a plan's exception days in step
 * with a list, check whether a date falls in a plan's time frames, and load plans, shifts, options
 * and visible contact addresses.
 */
#pragma warning disable CA1873, CS0168
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Linq;
using System.Linq;
using System.Transactions;

using Evtaria.Common.Conversion;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.AccessControl;
using Evtaria.Models.OnCall;
using Evtaria.Models.Profiles;
using Evtaria.Models.Schedules;


namespace Evtaria.DataAccess.EA.OnCall
{
	public partial class OnCallDataManager : BaseDataManager
	{
		/// <summary>
		/// Makes the stored exception days match the list: rows from GetExceptionDays whose date is
		/// not in the list are deleted, and list dates with no matching row are inserted with
		/// Options 0. When iYear is set, dates from other years in the list are ignored.
		/// </summary>
		public static void SetExceptionDays(int iPlanId, int? iYear, List<DateTime> listExceptionDays)
		{
			using (var context = GetDataContext())
			{
				var listExistingExceptionDays = GetExceptionDays(context, iPlanId, iYear, false);

				foreach (var exceptionDay in listExistingExceptionDays)
				{
					if (!listExceptionDays.Contains(exceptionDay.ExceptionDay))
					{
						context.OnCallPlanExceptionDays.DeleteOnSubmit(exceptionDay);
					}
				}

				foreach (var dtExceptionDay in listExceptionDays)
				{
					// A list date outside iYear is skipped, so a date from the following year is
					// not inserted.
					if (iYear != null && dtExceptionDay.Year != iYear)
						continue;

					// Dates match only on exact DateTime equality, so a differing time of day
					// counts as a different day. A matching row is kept unchanged.
					OnCallPlanExceptionDay exceptionDay = listExistingExceptionDays.FirstOrDefault(delegate (OnCallPlanExceptionDay h) { return h.ExceptionDay == dtExceptionDay; });
					if (exceptionDay == null)
					{
						exceptionDay = new OnCallPlanExceptionDay()
						{
							OnCallPlanID = iPlanId,
							ExceptionDay = dtExceptionDay,
							Options = 0
						};
						context.OnCallPlanExceptionDays.InsertOnSubmit(exceptionDay);
					}

				}

				// The deletes and inserts are saved together in this one SubmitChanges call.
				context.SubmitChanges();
			}
		}
		/// <summary>
		/// Checks the day only, not the time of day, in this order: a holiday decides through the
		/// plan's Holiday time entry; otherwise the all-day option or a full-week time frame
		/// returns true; otherwise the weekday must fall in some frame's DayStart to DayEnd range.
		/// </summary>
		public static bool IsOnCallDate(OnCallPlanInfo plan, DateTime dt)
		{
			// Check holidays first, as they should override customized time frames
			if (plan.Holidays.Exists(
				delegate (OnCallPlanHolidayInfo h)
				{
					// The holiday covers dt from its stored moment up to one day later, so a
					// holiday stored at midnight covers the whole day.
					return h.Holiday <= dt && h.Holiday.AddDays(1) > dt;
				}))
			{
				// SingleOrDefault throws if the plan has more than one Holiday entry. With no such
				// entry, the weekly rules below decide even on a holiday.
				var timeAllDay = plan.Times.SingleOrDefault(
					delegate (OnCallTimeInfo t)
					{
						return t.DayStart == Evtaria.Models.WeekDays.Holiday;
					});
				// A Holiday entry with zero duration means no duty on holidays.
				if (timeAllDay != null)
					return timeAllDay.Duration != TimeSpan.Zero;
			}

			if ((plan.Options & OnCallPlanOptions.AlldayOnCall) > 0
				|| plan.Times.Exists(
					delegate (OnCallTimeInfo t)
					{
						// Start and end are turned into seconds within the week. They are equal
						// only when a frame ends where it starts, e.g. day 1 at 8:00 gives 86400 +
						// 28800 = 115200 on both sides.
						return t.DayStart != Evtaria.Models.WeekDays.Holiday
						&& (int)t.DayStart * 24 * 60 * 60 + t.TimeStart.TotalSeconds == (int)t.DayEnd * 24 * 60 * 60 + t.TimeEnd.TotalSeconds;
					}))
			{
				return true;
			}

			// Monday is 1 and Sunday is 7, the scale on which (int)DayStart and (int)DayEnd are
			// compared below.
			int iDayOfWeek = dt.DayOfWeek == System.DayOfWeek.Sunday ? 7 : (int)dt.DayOfWeek;

			foreach (OnCallTimeInfo time in plan.Times)
			{
				if (time.DayStart != Evtaria.Models.WeekDays.Holiday)
				{
					if (time.DayStart == time.DayEnd && (int)time.DayStart == iDayOfWeek)
					{
						return true;
					}

					int iCompareDay = iDayOfWeek;
					int iCompareDayStart = (int)time.DayStart;
					int iCompareDayEnd = (int)time.DayEnd;
					// A frame that wraps past the week's end is unrolled. For Friday (5) to
					// Tuesday (2), the end becomes 9. Monday (1) is below 5, so it becomes 8 and
					// matches. Wednesday becomes 10 and does not. Saturday stays 6 and matches.
					if (iCompareDayStart > iCompareDayEnd)
					{
						// DayEnd and current DayOfWeek on saturday or sunday
						// means Day of Week loop was called twice before
						iCompareDayEnd = 7 + iCompareDayEnd;
						if (iCompareDay < iCompareDayStart)
						{
							iCompareDay = 7 + iCompareDay;
						}
					}

					if (iCompareDay >= iCompareDayStart && iCompareDay <= iCompareDayEnd)
					{
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Same as the overload below, keeping users and shifts without a profile.
		/// </summary>
		public static OnCallPlanInfo GetPlanWithShifts(int nPlanId, DateTime dtStart, DateTime dtEnd)
		{
			return GetPlanWithShifts(nPlanId, dtStart, dtEnd, false);
		}
		/// <summary>
		/// The plan with its users, each holding his shifts in the range. With
		/// bIgnoreEmptyProfileIDs, users and shifts without a profile are left out.
		/// </summary>
		public static OnCallPlanInfo GetPlanWithShifts(int nPlanId, DateTime dtStart, DateTime dtEnd, bool bIgnoreEmptyProfileIDs)
		{
			using (MMEADataContext context = GetDataContext())
			{
				OnCallPlanInfo plan = AsOnCallPlanInfo(context, GetOnCallPlanById(context, nPlanId).FirstOrDefault(), null);
				// If no plan is found, null is returned and no shifts are loaded.
				if (plan == null)
					return null;

				List<OnCallShiftInfo> listShifts = GetShiftsBasicInfo(context, nPlanId, dtStart, dtEnd, null);
				// Users are read into memory so that the profile filter and the shift matching
				// below run as LINQ to Objects.
				var listPlanUsers = context.OnCallPlanUsers.Where(u => u.OnCallPlanID == nPlanId).ToList();
				if (bIgnoreEmptyProfileIDs)
				{
					listShifts = listShifts.Where(s => s.ProfileID != null).ToList();
					listPlanUsers = listPlanUsers.Where(u => u.ProfileID != null).ToList();
				}

				// A shift belongs to the plan user with its profile, or, for users without a
				// profile, with its display name.
				plan.Users = listPlanUsers.Select(u => new OnCallUserInfo
				{
					ID = u.ID,
					ProfileID = u.ProfileID,
					Name = u.ProfileDisplayName,
					IsInPlan = true,
					Shifts = listShifts.Where(s => u.ProfileID != null ? s.ProfileID == u.ProfileID : (s.ProfileID == null && s.ProfileName == u.ProfileDisplayName)).ToList()
				}).ToList();

				// The count reflects the shifts that are left after the profile filter.
				foreach (OnCallUserInfo user in plan.Users)
					user.NumberShifts = user.Shifts.Count;

				return plan;
			}
		}
		private static TimeZoneInfo GetTimeZoneInfo(string strTimeZoneId)
		{
			try
			{
				// An empty id means the local time zone. An id that cannot be found or is invalid
				// also falls back to the local zone instead of throwing.
				return string.IsNullOrEmpty(strTimeZoneId) ? TimeZoneInfo.Local : TimeZoneInfo.FindSystemTimeZoneById(strTimeZoneId);
			}
			catch
			{
				return TimeZoneInfo.Local;
			}
		}
		public static OnCallInfo GetCurrentOnCallInfo(int teamId, int? scheduleId, DateTime dateTime)
		{
			// Looks up only the planned on-call info of this one team at dateTime. If there is
			// none, the method returns null without a database duty query.
			var getParams = new OnCallDataManager.GetOnCallInfosParams(ScopeTypes.Team, null, true);

			getParams.PlannedOnly = true;
			getParams.TeamIds = new int[] { teamId };
			getParams.DateTime = dateTime;

			var teamInfoEx = OnCallDataManager.GetOnCallInfos(getParams, true)?.FirstOrDefault();
			if (teamInfoEx == null)
			{
				return null;
			}
			else
			{
				return
					ExecuteNonTableLocking(30,
					(context) =>
					{
						OnCallInfo result = OnCallDataManager.GetCurrentOnCallInfo(context, teamInfoEx.TeamInfo, dateTime);

						// Schedule data is added only when the team has shifts for the requested
						// schedule, or any shifts when scheduleId is null.
						if (result != null && teamInfoEx.ScheduleShifts?.Any(s => scheduleId == null || s.ScheduleId == scheduleId.Value) == true)
						{
							var shifts = scheduleId == null ? teamInfoEx.ScheduleShifts : teamInfoEx.ScheduleShifts.Where(s => s.ScheduleId == scheduleId.Value);
							// Shift times are relabelled as UTC, not converted, before they are
							// moved into the team's time zone. The span runs from the earliest
							// start to the latest end.
							var minDateTime = DateTime.SpecifyKind(shifts.Min(s => s.Start), DateTimeKind.Utc);
							var maxDateTime = DateTime.SpecifyKind(shifts.Max(s => s.End), DateTimeKind.Utc);

							result.ScheduleId = scheduleId;
							result.ScheduleShiftStart = OnCallDataManager.ConvertToTimezone(minDateTime, result.TimeZoneInfo);
							result.ScheduleShiftEnd = OnCallDataManager.ConvertToTimezone(maxDateTime, result.TimeZoneInfo);

							var teamAddresses = OnCallDataManager.GetScheduleContactAddresses(scheduleId);
							// Schedule contact addresses replace the team addresses only when
							// there are some.
							if (teamAddresses?.Any() == true)
							{
								result.TeamAddresses = teamAddresses;
							}
						}

						return result;
					});
			}
		}
		private static OnCallInfo GetCurrentOnCallInfo(MMEADataContext context, OnCallTeamInfo teamInfo, DateTime dateTime)
		{
			// The stored procedure gets the team's local time, not the caller's.
			DateTime teamDateTime = ConvertToTimezone(dateTime, teamInfo.TimeZoneInfo);

			// Rows are sorted by ShiftHierarchy because GetOnCallInfo takes the first row as the
			// primary duty and the rest as backups.
			var teamCurrentDuties = context.sp_OnCallGetCurrentDuties(teamDateTime, teamInfo.TeamId)
				.Select(duty => duty)
				.OrderBy(d => d.ShiftHierarchy)
				.ToList();

			var teamOnCallInfo = GetOnCallInfo(context, teamCurrentDuties);
			if (teamOnCallInfo == null)
				return null;

			teamOnCallInfo.TimeZoneId = teamInfo.TimeZoneId;
			teamOnCallInfo.TeamOptions = teamInfo.TeamOptions;

			return teamOnCallInfo;
		}
		[Obsolete("Use GetCurrentOnCallInfos(GetOnCallInfosParams params")]
		public static List<OnCallInfo> GetCurrentOnCallInfos(DateTime dateTime, bool? activeTeams = null)
		{
			// Team scope, with teams that are not in a schedule filtered out.
			return GetCurrentOnCallInfos(new GetOnCallInfosParams(ScopeTypes.Team, null, true)
			{
				TeamsActive = activeTeams,
				FilterScheduleTeamsNotInSchedule = true,
				DateTime = dateTime
			}, dateTime);
		}
		/// <summary>
		/// How many users are on call at the time among the on-call infos of the parameters, and
		/// how many of them have their alerts off.
		/// </summary>
		public static OnCallDutyCounts GetCurrentOnCallCounts(GetOnCallInfosParams getParams, DateTime dateTime)
		{
			// Rows without a profile are dropped, and profiles are counted once each. For example,
			// one profile on duty for two teams, with alerts off in one, gives 1 for both counts.
			var onCallUsers = GetCurrentOnCallInfos(getParams, dateTime).Where(i => i.ProfileID.HasValue).ToList();
			return new OnCallDutyCounts()
			{
				CurrentOnCallUserCount = onCallUsers.Select(i => i.ProfileID.Value).Distinct().Count(),
				CurrentUnavailableOnCallUserCount = onCallUsers.Where(i => i.HasAlertsOff).Select(i => i.ProfileID.Value).Distinct().Count()
			};
		}

		public static List<OnCallInfo> GetCurrentOnCallInfos(GetOnCallInfosParams getParams, DateTime dateTime)
		{
			return
				ExecuteNonTableLocking(30,
				(context) =>
				{
					List<OnCallInfo> result = new List<OnCallInfo>();
					// Teams with no current duty are left out of the result.
					foreach (var teamInfoEx in OnCallDataManager.GetOnCallInfos(getParams, getParams.FilterScheduleTeamsNotInSchedule))
					{
						var teamOnCallInfo = OnCallDataManager.GetCurrentOnCallInfo(context, teamInfoEx.TeamInfo, dateTime);

						if (teamOnCallInfo != null)
						{
							if (teamInfoEx.ScheduleShifts?.Any() == true)
							{
								// A team with schedule shifts yields one entry per schedule
								// instead of a team entry.
								foreach (var schedule in teamInfoEx.ScheduleShifts.GroupBy(s => s.ScheduleId))
								{
									if (schedule.Any())
									{
										// A new object per schedule is filled from the team
										// result, so the schedule fields set below can differ
										// between entries.
										var scheduleCopy = new OnCallInfo();
										LinqHelper.CopyAllProperties(teamOnCallInfo, scheduleCopy);
										// For example, schedule Night on team Ops becomes "Night
										// (Ops)".
										scheduleCopy.TeamName = $"{schedule.First().ScheduleName}" + $" ({scheduleCopy.TeamName})";
										var minDateTime = DateTime.SpecifyKind(schedule.Min(s => s.Start), DateTimeKind.Utc);
										var maxDateTime = DateTime.SpecifyKind(schedule.Max(s => s.End), DateTimeKind.Utc);
										scheduleCopy.ScheduleId = schedule.Key;
										scheduleCopy.ScheduleShiftStart = ConvertToTimezone(minDateTime, teamOnCallInfo.TimeZoneInfo);
										scheduleCopy.ScheduleShiftEnd = ConvertToTimezone(maxDateTime, teamOnCallInfo.TimeZoneInfo);

										var teamAddresses = OnCallDataManager.GetScheduleContactAddresses(scheduleCopy.ScheduleId);
										if (teamAddresses?.Any() == true)
										{
											scheduleCopy.TeamAddresses = teamAddresses;
										}

										result.Add(scheduleCopy);
									}
								}
							}
							else
								result.Add(teamOnCallInfo);
						}
					}

					return result;
				}
				);
		}
		public static DateTime? GetNearestHoliday(int nPlanID, DateTime dtStart, DateTime dtEnd)
		{
			using (var context = GetDataContext())
			{
				// Earliest holiday in the half-open range from dtStart up to dtEnd, or null if
				// there is none.
				OnCallPlanHoliday holiday = context.OnCallPlanHolidays.Where(h => h.OnCallPlanID == nPlanID && h.Holiday >= dtStart && h.Holiday < dtEnd).OrderBy(h => h.Holiday).FirstOrDefault();
				return holiday != null ? (DateTime?)holiday.Holiday : null;
			}
		}
		private static OnCallInfo GetOnCallInfo(MMEADataContext context, IEnumerable<sp_OnCallGetCurrentDutiesResult> oncalls, int? nProfileID = null)
		{
			if (oncalls == null)
				return null;

			// Without nProfileID the first row, which is the lowest ShiftHierarchy after the
			// caller's sort, is primary. With nProfileID, the first row of that profile is
			// primary.
			sp_OnCallGetCurrentDutiesResult info = (nProfileID != null) ? oncalls.FirstOrDefault(o => o.ProfileID == nProfileID) : oncalls.FirstOrDefault();

			if (info == null)
				return null;

			// TeamID.Value requires the row to have a team. Missing TimeStart or TimeEnd becomes
			// zero, while missing holiday and exception times stay null.
			return new OnCallInfo()
			{
				PlanID = info.PlanID,
				TeamID = info.TeamID.Value,
				TeamAddresses = GetTeamContactAddresses(info.TeamID),
				TeamName = info.TeamName,
				ProfileID = info.ProfileID,
				ProfileName = info.ProfileName,
				ProfileStatus = info.Status,
				ProfileImageContent = info.ProfileImageContent,
				HandoverTime = TimeSpan.FromSeconds(info.HandoverTime),
				PlanOptions = (OnCallPlanOptions)info.PlanOptions,
				Addresses = info.ProfileID == null ? new List<ContactAddressInfo>() : GetVisibleProfileContactAddresses(context, info.TeamID.Value, info.ProfileID.Value),
				DayStart = info.DayStart,
				DayEnd = info.DayEnd,
				TimeStart = TimeSpan.FromSeconds(info.TimeStart ?? 0),
				TimeEnd = TimeSpan.FromSeconds(info.TimeEnd ?? 0),

				ShiftStart = info.ShiftStart,
				ShiftEnd = info.ShiftEnd,
				ShiftHierarchy = info.ShiftHierarchy,
				ShiftOptions = Evtaria.Common.Conversion.EnumHelper.ParseToEnum<OnCallShiftOptions>(info.ShiftOptions, OnCallShiftOptions.None),

				Backups =
				(
				 from o in oncalls
				 where o != info && (nProfileID == null || o.ShiftHierarchy > info.ShiftHierarchy)
				 select ToOnCallBackup(context, o)
				).ToList(),
				HolidayYesterday = info.HolidayYesterday,
				HolidayTomorrow = info.HolidayTomorrow,
				ExceptionDayYesterday = info.ExceptionDayYesterday,
				ExceptionDayTomorrow = info.ExceptionDayTomorrow,
				HolidaysTimeStart = info.HolidaysTimeStart != null ? (Nullable<TimeSpan>)TimeSpan.FromSeconds((int)info.HolidaysTimeStart) : null,
				HolidaysTimeEnd = info.HolidaysTimeEnd != null ? (Nullable<TimeSpan>)TimeSpan.FromSeconds((int)info.HolidaysTimeEnd) : null,
				ExceptionsTimeStart = info.ExceptionsTimeStart != null ? (Nullable<TimeSpan>)TimeSpan.FromSeconds((int)info.ExceptionsTimeStart) : null,
				ExceptionsTimeEnd = info.ExceptionsTimeEnd != null ? (Nullable<TimeSpan>)TimeSpan.FromSeconds((int)info.ExceptionsTimeEnd) : null,
			};
		}
		private static OnCallBackup ToOnCallBackup(MMEADataContext context, sp_OnCallGetCurrentDutiesResult oncall)
		{
			// A backup without a profile gets an empty address list instead of a query.
			return new OnCallBackup()
			{
				ProfileID = oncall.ProfileID,
				ProfileName = oncall.ProfileName,
				ProfileStatus = oncall.Status,
				ProfileImageContent = oncall.ProfileImageContent,
				Addresses = oncall.ProfileID == null ? new List<ContactAddressInfo>() : GetVisibleProfileContactAddresses(context, oncall.TeamID.Value, oncall.ProfileID.Value),
				ShiftStart = oncall.ShiftStart,
				ShiftEnd = oncall.ShiftEnd,
				ShiftHierarchy = oncall.ShiftHierarchy,
				ShiftOptions = Evtaria.Common.Conversion.EnumHelper.ParseToEnum<OnCallShiftOptions>(oncall.ShiftOptions, OnCallShiftOptions.None)
			};
		}
		public static bool AnyOnCallPlanned()
		{
			using (var context = GetDataContext())
			{
				// True when at least one active plan has PlannedUntil set.
				return context.OnCallPlans.Any(plan => plan.Active && plan.PlannedUntil != null);
			}
		}
		public static List<ContactAddressInfo> GetVisibleProfileContactAddresses(int nTeamID, int nProfileID)
		{
			using (var context = GetDataContext())
			{
				return GetVisibleProfileContactAddresses(context, nTeamID, nProfileID);
			}
		}
		/// <summary>
		/// The profile's contact addresses whose channel (media type and site) the team
		/// publishes.
		/// </summary>
		private static List<ContactAddressInfo> GetVisibleProfileContactAddresses(MMEADataContext context, int nTeamID, int nProfileID)
		{
			// These queries are only composed here. They run as one database query when the join
			// below is listed.
			var publishedTypeIds = context.TeamPublishAddresses.Where(p => p.TeamID == nTeamID).Select(p => p.MediaTypeID);
			var publishedTypes = context.MediaTypesManifests.Where(m => publishedTypeIds.Contains(m.ID));
			// An address is visible when its MediaType and Site pair matches a manifest entry
			// whose ID the team publishes. ToContactAddress runs in memory after ToList.
			return (from a in context.ProfileContactAddresses
					join m in publishedTypes on new { a.MediaType, a.Site } equals new { m.MediaType, m.Site }
					where a.ProfileID == nProfileID
					select a).ToList().Select(a => Media.ContactAddressExtensions.ToContactAddress(a)).ToList();
		}
		public static OnCallPlanInfo GetPlan(int nTeamID, bool createIfNotExists)
		{
			return GetPlan(nTeamID, null, createIfNotExists);
		}
		public static OnCallPlanOptions GetPlanOptions(int nPlanId)
		{
			using (var context = GetDataContext())
			{
				// A missing plan yields the default Options value, and ParseToEnum gets None as
				// its fallback.
				return Evtaria.Common.Conversion.EnumHelper.ParseToEnum<OnCallPlanOptions>(context.OnCallPlans.Where(p => p.ID == nPlanId).Select(p => p.Options).FirstOrDefault(), OnCallPlanOptions.None);
			}
		}
		public static int GetPlanId(int nTeamID)
		{
			using (var context = GetDataContext())
			{
				return GetPlanId(context, nTeamID);
			}
		}
		public static int GetPlanId(MMEADataContext context, int nTeamID)
		{
			// Returns 0 when the team has no plan.
			return GetOnCallPlan(context, nTeamID).Select(p => p.ID).FirstOrDefault();
		}
	}
}
#pragma warning restore CA1873, CS0168
