/*
 * Converts between the data-layer AlertReportInfo and the UI's PostShiftReport, and turns
 * subscriber records into PostShiftReportSubscriber objects. Interval is kept in minutes on the
 * data side and in hours as text on the UI side. For Start, only the time of day survives the
 * round trip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Models.Reports;

namespace Evtaria.Web.UI.Reports
{
    internal static class PostShiftReportExtensions
    {
        /// <summary>
        /// Interval hours become minutes: "24" gives 1440. Start is anchored to yesterday, so
        /// "09:00:00" becomes yesterday at 09:00. Unparsable text makes int.Parse or TimeSpan.Parse
        /// throw. A null report gives null.
        /// </summary>
        internal static AlertReportInfo ToAlertReportInfo(this PostShiftReport report)
        {
            if (report != null)
            {
                return new AlertReportInfo()
                           {
                               Id = report.Id,
                               Interval = int.Parse(report.Interval) * 60,
                               Start = DateTime.Today.AddDays(-1).Add(TimeSpan.Parse(report.Start)),
                               Type = AlertReportTypes.OnCallPostShiftReport,
                               Options = report.Options
                           };
            }
            return null;
        }

        /// <summary>
        /// Interval / 60 is integer division, so any remainder is dropped before Math.Floor runs:
        /// 1440 gives "24" and 90 gives "1". Start keeps only the time of day, such as "09:00:00".
        /// Null input or another report type gives null.
        /// </summary>
        internal static PostShiftReport ToPostShiftReport(this AlertReportInfo reportInfo)
        {
            return reportInfo != null && reportInfo.Type == AlertReportTypes.OnCallPostShiftReport
                       ? new PostShiftReport
                           {
                               Id = reportInfo.Id,
                               Interval = Math.Floor((decimal)(reportInfo.Interval / 60)).ToString(),
                               Start = reportInfo.Start.TimeOfDay.ToString(),
                               Options = reportInfo.Options,
                               Subscribers = reportInfo.Subscribers.ToPostShiftReportSubscribers()
                           }
                       : null;
        }

        /// <summary>
        /// FullName is used unless it is null or whitespace, in which case UserName is used. Both
        /// the name and the mail pass through StringFormatter.GetEncodedText. Status always starts
        /// at 0.
        /// </summary>
        internal static PostShiftReportSubscriber ToPostShiftReportSubscriber(this AlertReportSubscriberInfo subscriberInfo)
        {
            if (subscriberInfo == null)
            {
                return null;
            }

            var name = String.IsNullOrWhiteSpace(subscriberInfo.FullName)
                           ? subscriberInfo.UserName
                           : subscriberInfo.FullName;
            return new PostShiftReportSubscriber
                {
                    Id = subscriberInfo.ProfileId,
                    Name = global::StringFormatter.GetEncodedText(name),
                    Mail = global::StringFormatter.GetEncodedText(subscriberInfo.Mail),
                    Status = 0
                };
        }

        /// <summary>
        /// The Select and Where are deferred, so the sequence is re-run on each enumeration. Null
        /// entries are dropped.
        /// </summary>
        internal static IEnumerable<PostShiftReportSubscriber> ToPostShiftReportSubscribers(this IEnumerable<AlertReportSubscriberInfo> subscriberInfos)
        {
            return subscriberInfos != null
                       ? subscriberInfos.Select(ToPostShiftReportSubscriber).Where(x => x != null)
                       : null;
        }
    }
}
