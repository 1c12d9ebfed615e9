/*
 * Reads and writes the holiday and exception-day dates of on-call plans through a LINQ to SQL data
 * context, and turns the stored rows into Info objects for callers. Public overloads open and
 * dispose their own context with GetDataContext. Overloads that take an MMEADataContext let a
 * caller reuse a context it already has. The year-based queries share one window rule: a null year
 * applies no date filter, and a year otherwise maps to a half-open range from January 1 of that
 * year to January 1 of the next, widened by a year on each side when surrounding years are
 * requested. SetHolidays brings the stored holidays in line with a given list and applies
 * everything in one SubmitChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.OnCall;

namespace Evtaria.DataAccess.EA.OnCall
{
	public partial class OnCallDataManager : BaseDataManager
	{
        public static List<OnCallPlanHolidayInfo> GetHolidays(int iPlanId, int? iYear, bool bIncludeSurroundingYears)
		{
			using (var dataContext = GetDataContext())
			{
				// The private overload returns entities already loaded into memory, so this Select
				// runs in memory and casts the stored int Options to the enum.
				return GetHolidays(dataContext, iPlanId, iYear, bIncludeSurroundingYears)
					.Select(h => new OnCallPlanHolidayInfo {ID = h.ID, PlanID = h.OnCallPlanID, Holiday = h.Holiday, Options = (OnCallPlanHolidayOptions)h.Options}).ToList();
			}
		}

        public static List<OnCallPlanHolidayInfo> GetHolidays(int iPlanId, DateTime dtStartDate, DateTime dtEndDate)
        {
            using (var dataContext = GetDataContext())
            {
                return GetHolidays(dataContext, iPlanId, dtStartDate, dtEndDate);
            }
        }

        /// <summary>
        /// Both bounds are inclusive and include the time of day, unlike the year-based overloads,
        /// whose upper bound is exclusive.
        /// </summary>
        public static List<OnCallPlanHolidayInfo> GetHolidays(MMEADataContext context, int iPlanId, DateTime dtStartDate, DateTime dtEndDate)
        {
            return context.OnCallPlanHolidays
                .Where(h => h.OnCallPlanID == iPlanId && h.Holiday >= dtStartDate && h.Holiday <= dtEndDate)
                .OrderBy(h => h.Holiday)
                .ToList()
                .Select(h => new OnCallPlanHolidayInfo { ID = h.ID, PlanID = h.OnCallPlanID, Holiday = h.Holiday, Options = (OnCallPlanHolidayOptions)h.Options }).ToList();
        }

        private static List<OnCallPlanHoliday> GetHolidays(MMEADataContext context, int iPlanId, int? iYear, bool bIncludeSurroundingYears)
        {
            // When iYear is null these default values are never compared, because the iYear ==
            // null test short-circuits the filter.
            var dtStart = new DateTime();
            var dtEnd = new DateTime();
            if (iYear != null)
            {
                // For example, iYear 2024 with surrounding years gives the range 2023-01-01 up to
                // but excluding 2026-01-01, which spans 2023 to 2025; without them the range is
                // 2024-01-01 to 2025-01-01.
                dtStart = new DateTime(bIncludeSurroundingYears ? iYear.Value - 1 : iYear.Value, 1, 1); // bei true ist dtStart ein Jahr vor iYear
                dtEnd = new DateTime(bIncludeSurroundingYears ? iYear.Value + 2 : iYear.Value + 1, 1, 1); // bei true ist dtEnd ein Jahr nach iYear
            }
            return context.OnCallPlanHolidays
                .Where(h => h.OnCallPlanID == iPlanId && (iYear == null || (iYear != null && h.Holiday >= dtStart && h.Holiday < dtEnd)))
                .OrderBy(h => h.Holiday)
                .ToList();
        }

        private static bool IsHoliday(int nPlanID, DateTime dateTime)
        {
            using (var dataContext = GetDataContext())
            {
                // Only the Date parts are compared, so the time of day on either side does not
                // matter.
                return dataContext.OnCallPlanHolidays.Any(h => h.OnCallPlanID == nPlanID && h.Holiday.Date == dateTime.Date);
            }
        }


        public static void SetHolidays(int iPlanId, List<DateTime> listHolidays)
		{
			// A null year takes all of the plan's stored holidays into account, so any holiday not
			// in the list is deleted, whatever its year.
			SetHolidays(iPlanId, null, listHolidays);
		}

        public static void SetHolidays(int iPlanId, int? iYear, List<DateTime> listHolidays)
		{
			using (var dataContext = GetDataContext())
			{
				// Surrounding years are excluded, so only rows inside the given year can be
				// deleted.
				var originalHolidays = GetHolidays(dataContext, iPlanId, iYear, false);
				foreach (var h in originalHolidays)
				{
					// Matching uses exact DateTime equality, so a stored value with a different
					// time of day counts as absent.
					if (!listHolidays.Contains(h.Holiday))
						dataContext.OnCallPlanHolidays.DeleteOnSubmit(h);
				}
				foreach (var dtHoliday in listHolidays)
				{
					// Dates outside the requested year are ignored, so a call for one year never
					// inserts rows into another year.
					if (iYear != null && dtHoliday.Year != iYear) continue;
					// An existing row is kept as it is, including its Options.
					var h = originalHolidays.FirstOrDefault(oh => oh.Holiday == dtHoliday);
					if (h == null)
					{
						// New holidays start with no options set.
						h = new OnCallPlanHoliday { OnCallPlanID = iPlanId, Holiday = dtHoliday, Options = 0};
						dataContext.OnCallPlanHolidays.InsertOnSubmit(h);
					}
				}
				
				// Deletions and insertions are sent together in one submit.
				dataContext.SubmitChanges();
			}
		}



        public static List<OnCallPlanExceptionDayInfo> GetExceptionDays(int iPlanId, int? iYear)
        {
            // Uses only the given year, without surrounding years.
            return GetExceptionDays(iPlanId, iYear, false);
        }

        public static List<OnCallPlanExceptionDayInfo> GetExceptionDays(int iPlanId, int? iYear, bool bIncludeSurroundingYears)
        {
            using (var dataContext = GetDataContext())
            {
                return GetExceptionDays(dataContext, iPlanId, iYear, bIncludeSurroundingYears)
                    .Select(h => new OnCallPlanExceptionDayInfo {ID = h.ID, PlanID = h.OnCallPlanID, ExceptionDay = h.ExceptionDay, Options = (OnCallPlanExceptionDayOptions)h.Options}).ToList();
            }
        }

		public static List<OnCallPlanExceptionDayInfo> GetExceptionDays(int iPlanId, DateTime dtStartDate, DateTime dtEndDate)
		{
			using (var dataContext = GetDataContext())
			{
				// The range is inclusive at both ends, as in the holiday range overload.
				return dataContext.OnCallPlanExceptionDays
                    .Where(h => h.OnCallPlanID == iPlanId && h.ExceptionDay >= dtStartDate && h.ExceptionDay <= dtEndDate)
                    .OrderBy(h => h.ExceptionDay)
                    .ToList()
                    .Select(h => new OnCallPlanExceptionDayInfo { ID = h.ID, PlanID = h.OnCallPlanID, ExceptionDay = h.ExceptionDay, Options = (OnCallPlanExceptionDayOptions)h.Options }).ToList();
			}
		}

        public static bool IsOnCall24_7(int nTeamId)
	    {
            using (var dataContext = GetDataContext())
            {
                return IsOnCall24_7(dataContext, nTeamId);
            }
	    }

        public static bool IsOnCall24_7(MMEADataContext context, int nTeamId)
        {
            // Links plans to teams and returns true if any plan linked to the team has the
            // AlldayOnCall bit set. The bit test still matches when other option flags are set as
            // well.
            return context.OnCallPlans.Join(context.TeamOnCallPlans,
                p => p.ID,
                t => t.OnCallPlanID,
                (p,t) => new {p, t})
                .Where(h => h.t.TeamID == nTeamId && ((h.p.Options & (int)OnCallPlanOptions.AlldayOnCall) == (int)OnCallPlanOptions.AlldayOnCall))
                .Select(h => h.p)
                .Any();
        }

        private static List<OnCallPlanExceptionDay> GetExceptionDays(MMEADataContext context, int iPlanId, int? iYear, bool bIncludeSurroundingYears)
        {
            var dtStart = new DateTime();
            var dtEnd = new DateTime();
            if (iYear != null)
            {
                // Uses the same year window as the holiday query above.
                dtStart = new DateTime(bIncludeSurroundingYears ? iYear.Value - 1 : iYear.Value, 1, 1); // bei true ist dtStart ein Jahr vor iYear
                dtEnd = new DateTime(bIncludeSurroundingYears ? iYear.Value + 2 : iYear.Value + 1, 1, 1); // bei true ist dtEnd ein Jahr nach iYear
            }

            return context.OnCallPlanExceptionDays
                .Where(h => h.OnCallPlanID == iPlanId && (iYear == null || (iYear != null && h.ExceptionDay >= dtStart && h.ExceptionDay < dtEnd)))
                .OrderBy(h => h.ExceptionDay)
                .ToList();
        }

        public static List<OnCallPlanExceptionDayInfo> GetExceptionDaysForUser(int iUserID, DateTime dtStartDate, DateTime dtEndDate)
        {
            using (var dataContext = GetDataContext())
            {
                // Collects the exception days of every plan in which the profile appears, across
                // all of that profile's plans, and builds the Info objects inside the query.
                return dataContext.OnCallPlanExceptionDays
                    .Join(dataContext.OnCallPlanUsers,
                    h => h.OnCallPlanID,
                    p => p.OnCallPlanID,
                    (h, p) => new { h, p })
                    .Where(h => h.p.ProfileID == iUserID && h.h.ExceptionDay >= dtStartDate && h.h.ExceptionDay <= dtEndDate)
                    .OrderBy(h => h.h.ExceptionDay)
                    .Select(h => new OnCallPlanExceptionDayInfo { ID = h.h.ID, PlanID = h.h.OnCallPlanID, ExceptionDay = h.h.ExceptionDay, Options = (OnCallPlanExceptionDayOptions)h.h.Options }).ToList();
            }
        }

		public static void SetExceptionDays(int iPlanId, List<DateTime> listExceptionDays)
		{
			// A null year applies the list across all years of the plan.
			SetExceptionDays(iPlanId, null, listExceptionDays);
		}
	}
}
