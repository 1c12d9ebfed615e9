/*
 * Reads, creates and updates the on-call post-shift alert report through ReportsDataManager, and
 * manages which profiles subscribe to it. Each lookup falls back to CreatePostShiftReport when the
 * data layer returns nothing, so a missing report is created on demand. Subscribe and unsubscribe
 * calls first pass the requested profile IDs through GetAvailableSubscriberIds for the user and
 * scope, and act only when that filter keeps them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.DataAccess.EA.Reports;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Reports;

namespace Evtaria.Web.UI.Reports
{
    internal static class AlertReportManager
    {
        /// <summary>
        /// Builds the default report: a one-day interval stored in minutes (1440), starting today
        /// at 09:00, with no options. The result is null if the returned record is null or not of
        /// the post-shift type.
        /// </summary>
        public static PostShiftReport CreatePostShiftReport()
        {
            var alertReportInfo = new AlertReportInfo()
                                      {
                                          Interval = (int)TimeSpan.FromDays(1).TotalMinutes,
                                          Start = DateTime.Today.AddHours(9),
                                          Options = 0,
                                          Type = AlertReportTypes.OnCallPostShiftReport
                                      };
            return ReportsDataManager.CreateAlertReport(alertReportInfo).ToPostShiftReport();
        }

        /// <summary>
        /// Unlike the public overload, this lookup has no user or scope, and it is the one the
        /// subscription methods use. If no report exists, a new default one is created on every
        /// call.
        /// </summary>
        private static PostShiftReport GetPostShiftReport()
        {
            var reportInfo = ReportsDataManager.GetAlertReport(AlertReportTypes.OnCallPostShiftReport);
            return reportInfo != null
                       ? reportInfo.ToPostShiftReport()
                       : CreatePostShiftReport();
        }

        /// <summary>
        /// Same fallback as the private overload, but the lookup is keyed by user and scope.
        /// </summary>
        public static PostShiftReport GetPostShiftReport(int userId, ScopeTypes scope)
        {
            var reportInfo = ReportsDataManager.GetAlertReport(userId, scope, AlertReportTypes.OnCallPostShiftReport);
            return reportInfo != null
                       ? reportInfo.ToPostShiftReport()
                       : CreatePostShiftReport();
        }

        /// <summary>
        /// Converting back parses Interval and Start, so non-numeric text throws before anything is
        /// saved.
        /// </summary>
        public static bool SavePostShiftReport(PostShiftReport reportInfo)
        {
            return ReportsDataManager.UpdateAlertReport(reportInfo.Id, reportInfo.ToAlertReportInfo());
        }

        public static bool SubscribeToPostShiftReport(int userId, ScopeTypes scope, int profileId)
        {
            var report = GetPostShiftReport();
            if (report == null)
            {
                return false;
            }

            // The single ID is filtered as a one-element array; a null or empty result returns
            // false without touching subscriptions.
            var availableProfileIds = ReportsDataManager.GetAvailableSubscriberIds(userId, scope, new[] { profileId });
            if (availableProfileIds == null || !availableProfileIds.Any())
            {
                return false;
            }

            return ReportsDataManager.SubscribeToAlertReport(report.Id, profileId);
        }

        /// <summary>
        /// For null or empty input, the input is returned unchanged; a missing report gives null.
        /// Otherwise only the filtered IDs are subscribed. For example, [3, 5, 8] filtered to [3,
        /// 8] subscribes 3 and 8 and returns [3, 8], or null if the data call fails.
        /// </summary>
        public static int[] SubscribeToPostShiftReport(int userId, ScopeTypes scope, int[] profileIds)
        {
            if (profileIds == null || !profileIds.Any())
            {
                return profileIds;
            }

            var report = GetPostShiftReport();
            if (report == null)
            {
                return null;
            }

            var availableProfileIds = ReportsDataManager.GetAvailableSubscriberIds(userId, scope, profileIds.ToArray());
            if (availableProfileIds == null || !availableProfileIds.Any())
            {
                return availableProfileIds;
            }

            return ReportsDataManager.SubscribeToAlertReport(report.Id, availableProfileIds) ? availableProfileIds : null;
        }

        /// <summary>
        /// Mirrors the single subscribe, but removes the subscription for the ID once the filter
        /// keeps it.
        /// </summary>
        public static bool UnsubscribeFromPostShiftReport(int userId, ScopeTypes scope, int profileId)
        {
            var report = GetPostShiftReport();
            if (report == null)
            {
                return false;
            }

            var availableProfileIds = ReportsDataManager.GetAvailableSubscriberIds(userId, scope, new[] { profileId });
            if (availableProfileIds == null || !availableProfileIds.Any())
            {
                return false;
            }

            return ReportsDataManager.UnsubscribeFromAlertReport(report.Id, profileId);
        }

        /// <summary>
        /// Mirrors the batch subscribe and has the same return values.
        /// </summary>
        public static int[] UnsubscribeFromPostShiftReport(int userId, ScopeTypes scope, int[] profileIds)
        {
            if (profileIds == null || !profileIds.Any())
            {
                return profileIds;
            }

            var report = GetPostShiftReport();
            if (report == null)
            {
                return null;
            }

            var availableProfileIds = ReportsDataManager.GetAvailableSubscriberIds(userId, scope, profileIds.ToArray());
            if (availableProfileIds == null || !availableProfileIds.Any())
            {
                return availableProfileIds;
            }

            return ReportsDataManager.UnsubscribeFromAlertReport(report.Id, availableProfileIds) ? availableProfileIds : null;
        }

        /// <summary>
        /// The search and take values go straight to the data layer. A null record becomes a null
        /// list entry here, because nothing filters it out.
        /// </summary>
        public static List<PostShiftReportSubscriber> GetAvailableSubscribers(int userId, ScopeTypes scope, string search, int take)
        {
            return ReportsDataManager.GetAvailableSubscribers(userId, scope, search, take)
                .Select(s => s.ToPostShiftReportSubscriber())
                .ToList();
        }
    }
}
