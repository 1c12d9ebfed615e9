/*
 * Reads and writes alert report rows and their subscriber links. Each public method opens its own
 * data context from BaseDataManager and disposes it on return. Public methods find a report by ID
 * or type, change the report or its subscriber collection, then call SubmitChanges once, so all
 * changes made in one call are saved together. The internal overloads take the caller's context
 * and report and only stage changes, leaving the submit to the caller. Subscriber lists are
 * limited to the profiles that UserDataManager.GetProfilesQuery returns for a user and scope, and
 * ReportsDataManagerExtensions converts entities to models.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Reports;

namespace Evtaria.DataAccess.EA.Reports
{
	/// <summary>
	/// Contains methods to retrieve or set alert report data.
	/// </summary>
	public class ReportsDataManager : BaseDataManager
	{
		/// <summary>
		/// Creates a new alert report.
		/// </summary>
		public static AlertReportInfo CreateAlertReport(AlertReportInfo reportInfo)
		{
			using (var context = BaseDataManager.GetDataContext())
			{
				var report = new Database.AlertReport();
				// Copies interval, options, start and type onto the new row; a null reportInfo
				// leaves the row at its defaults.
				report.UpdateReportSettings(reportInfo);

				context.AlertReports.InsertOnSubmit(report);
				context.SubmitChanges();

				// Converted after SubmitChanges, so a database-generated ID is read back into the
				// result; no subscribers are passed, so Subscribers is not filled.
				return report.ToReportInfo();
			}
		}

		/// <summary>
		/// Gets an alert report by its type.
		/// </summary>
		public static AlertReportInfo GetAlertReport(AlertReportTypes type)
		{
			// With no report of this type, FirstOrDefault yields null and ToReportInfo turns that
			// into a null result instead of throwing; subscribers are not loaded.
			using (var context = BaseDataManager.GetDataContext())
				return context.AlertReports.FirstOrDefault(r => r.Type == (int)type).ToReportInfo();
		}

		/// <summary>
		/// Gets an alert report by its type, with the subscribers visible in the given scope.
		/// </summary>
		public static AlertReportInfo GetAlertReport(Int32 userId, ScopeTypes scope, AlertReportTypes type)
		{
			using (var context = BaseDataManager.GetDataContext())
			{
				// Group-joins each report to the subscriber rows whose profile is in the user's
				// scope, so subscribers outside the scope are left out. A matching report with no
				// visible subscribers still returns with an empty list, and null is returned when
				// no report has the type.
				return context.AlertReports
					.GroupJoin(
						UserDataManager.GetProfilesQuery(context, userId, scope)
							.Join(context.AlertReportSubscribers, p => p.ID, s => s.ProfileID, (p, s) => s),
						r => r.ID, s => s.AlertReportID, (r, subscribers) => new { r, subscribers })
						.Where(h => h.r.Type == (int)type)
						.Select(h => h.r.ToReportInfo(h.subscribers))
						.FirstOrDefault();
			}
		}

		/// <summary>
		/// Adds a report subscriber.
		/// </summary>
		public static Boolean SubscribeToAlertReport(Int32 reportId, Int32 profileId)
		{
			using (var context = BaseDataManager.GetDataContext())
			{
				var report = context.AlertReports.FirstOrDefault(r => r.ID == reportId);
				// An unknown report ID returns false with nothing saved.
				if (report == null)
					return false;

				// The internal result is ignored, so true is returned even when the profile does
				// not exist or is already subscribed.
				ReportsDataManager.SubscribeToAlertReport(context, report, profileId);
				context.SubmitChanges();

				return true;
			}
		}

		/// <summary>
		/// Adds a report subscriber.
		/// </summary>
		public static Boolean SubscribeToAlertReport(Int32 reportId, IEnumerable<Int32> profileIds)
		{
			// A null list returns false before any database work, while an empty list returns
			// true.
			if (profileIds == null)
				return false;

			using (var context = BaseDataManager.GetDataContext())
			{
				var report = context.AlertReports.FirstOrDefault(r => r.ID == reportId);
				if (report == null)
					return false;

				// Each check looks at the report's collection, which includes rows added earlier
				// in this loop, so a profile ID listed twice is added once.
				foreach (var profileId in profileIds)
					ReportsDataManager.SubscribeToAlertReport(context, report, profileId);

				context.SubmitChanges();

				return true;
			}
		}

		/// <summary>
		/// Removes a report subscriber.
		/// </summary>
		public static Boolean UnsubscribeFromAlertReport(Int32 reportId, Int32 profileId)
		{
			using (var context = BaseDataManager.GetDataContext())
			{
				var report = context.AlertReports.FirstOrDefault(r => r.ID == reportId);
				if (report == null)
					return false;

				// Returns true even when the profile was not a subscriber.
				ReportsDataManager.UnsubscribeFromAlertReport(context, report, profileId);
				context.SubmitChanges();

				return true;
			}
		}

		/// <summary>
		/// Removes a report subscriber.
		/// </summary>
		public static Boolean UnsubscribeFromAlertReport(Int32 reportId, IEnumerable<Int32> profileIds)
		{
			if (profileIds == null)
				return false;

			using (var context = BaseDataManager.GetDataContext())
			{
				var report = context.AlertReports.FirstOrDefault(r => r.ID == reportId);
				if (report == null)
					return false;

				foreach (var profileId in profileIds)
					ReportsDataManager.UnsubscribeFromAlertReport(context, report, profileId);

				context.SubmitChanges();

				return true;
			}
		}
		/// <summary>
		/// Updates an alert report.
		/// </summary>
		public static Boolean UpdateAlertReport(Int32 reportId, AlertReportInfo reportInfo)
		{
			if (reportInfo == null)
				return false;

			using (var context = BaseDataManager.GetDataContext())
			{
				var report = context.AlertReports.FirstOrDefault(r => r.ID == reportId);
				if (report == null)
					return false;

				// Only the four report settings change; the subscriber collection is left as it
				// is.
				report.UpdateReportSettings(reportInfo);
				context.SubmitChanges();

				return true;
			}
		}

		/// <summary>
		/// Stages one subscriber row on the report without saving, so the caller must call
		/// SubmitChanges on the same context. Returns false for a null report, an unknown profile,
		/// or a profile already subscribed, which keeps each profile at most once per report.
		/// </summary>
		internal static Boolean SubscribeToAlertReport(MMEADataContext context, AlertReport report, Int32 profileId)
		{
			if (context == null)
				throw new ArgumentNullException("context", "Database context is null.");

			if (report == null
				|| !context.MMPROFILEs.Any(p => p.ID == profileId)
				|| report.AlertReportSubscribers.Any(s => s.ProfileID == profileId))
				return false;

			// LastSent is not set, and Options starts at None.
			report.AlertReportSubscribers.Add(new AlertReportSubscriber { ProfileID = profileId, AlertReportID = report.ID, Options = (int)AlertReportSubscriberOptions.None });
			return true;
		}

		/// <summary>
		/// Stages removal of every subscriber row for the profile. It returns true even when none
		/// matched, and nothing is saved until the caller submits.
		/// </summary>
		internal static Boolean UnsubscribeFromAlertReport(MMEADataContext context, AlertReport report, Int32 profileId)
		{
			if (context == null)
				throw new ArgumentNullException("context", "Database context is null.");

			if (report == null)
				return false;

			// ToList copies the matches first, because removing from the collection while
			// enumerating it would break the enumeration.
			foreach (var item in report.AlertReportSubscribers.Where(s => s.ProfileID == profileId).ToList())
				report.AlertReportSubscribers.Remove(item);

			return true;
		}

		/// <summary>
		/// Gets the profiles available as alert report subscribers.
		/// </summary>
		public static List<AlertReportSubscriberInfo> GetAvailableSubscribers(Int32 userId, ScopeTypes scope, String search, Int32 take)
		{
			using (var context = BaseDataManager.GetDataContext())
			{
				var query = UserDataManager.GetProfilesQuery(context, userId, scope);

				// Null or empty search skips filtering; otherwise it is a case-insensitive
				// substring match on either PROFNAME or ADRNAME.
				if (!String.IsNullOrEmpty(search))
					query = query.Where(p => p.PROFNAME.ToLower().Contains(search.ToLower()) || p.ADRNAME.ToLower().Contains(search.ToLower()));

				// Sorting comes before Take, so the limit keeps the first profiles by ADRNAME
				// rather than an arbitrary set.
				query = query.OrderBy(p => p.ADRNAME);

				// A negative take returns every match, and zero returns none.
				if (take >= 0)
					query = query.Take(take);

				// Each profile becomes a not-yet-subscribed entry with AlertReportId 0.
				return query.Select(p => p.ToSubscriberInfo()).ToList();
			}
		}

		/// <summary>
		/// Gets the profile identifiers of available alert report subscribers.
		/// </summary>
		public static Int32[] GetAvailableSubscriberIds(Int32 userId, ScopeTypes scope, Int32[] profileIds)
		{
			// Keeps only the given IDs that are visible to the user in the scope. For example, [3,
			// 7, 9] with only 3 and 9 visible yields 3 and 9, in the order the query returns them.
			using (var context = BaseDataManager.GetDataContext())
				return UserDataManager.GetProfilesQuery(context, userId, scope)
					.Where(p => profileIds.Contains(p.ID))
					.Select(p => p.ID)
					.ToArray();
		}
	}
}
