/*
 * Parses and compares system status entries so that, of two entries for the same monitored object,
 * the more critical one can be picked. DBErrorsInInterval turns a parameter such as "10in5m" into
 * an error count and an interval in seconds. The extension methods read an entry's Parameter
 * either that way or as a comma-separated pair of queue times. IsMoreCriticalThan chooses one of
 * these parsers by object kind, or compares thresholds directly. The two serializable classes
 * carry displayed entries with an optional close time, plus the time of the last check and a
 * multi-server flag.
 */
using Evtaria.Kernel.SystemStatus;
using Evtaria.Models.SystemStatus;
using Evtaria.Web.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace EAPortal.Old_App_Code.SystemStatus
{
    [Serializable]
    public class ObjectStatusDisplayedInfo
    {
        public ObjectStatusInfo ObjectStatus { get; set; }
        public DateTime? ClosedByUserAt { get; set; }
    }

    [Serializable]
    public class SystemStatusSessionInfo
    {
        public List<ObjectStatusDisplayedInfo> ObjectStatusInfosDisplayed { get; set; }
        public DateTime LastSystemStatusCheck { get; set; }
        public bool MultiServerEnvironment { get; set; }
    }


    public class DBErrorsInInterval
    {
        public int Errors { get; set; }
        public string Interval { get; set; }
        public double IntervalInSeconds { get; set; }

        /// <summary>
        /// Expects "&lt;count&gt;in&lt;number&gt;&lt;unit&gt;". It returns null on empty input, on
        /// a missing or leading "in", on a non-integer count, or when no accepted suffix (ms, s, m,
        /// h, d, M, y) ends the string with an integer before it. Example: "10in5m" finds "in" at
        /// index 2, so the count is 10; the suffix "m" leaves "5", so Interval is "5m" and
        /// IntervalInSeconds is 300.
        /// </summary>
        public static DBErrorsInInterval TryParse(string strValue)
        {
            if (String.IsNullOrEmpty(strValue))
            {
                return null;
            }
            // IndexOf takes the first "in"; a position of 0 means no count precedes it and is
            // rejected like a missing one.
            var pos = strValue.IndexOf("in");
            if (pos <= 0)
            {
                return null;
            }
            if (int.TryParse(strValue.Substring(0, pos), out var errors) == false) {
                return null;
            }
            // Tries every suffix and rejects the value only when none of them both ends the string
            // and leaves an integer after "in". For "10in5ms", the "s" try leaves "5m" and fails,
            // but the "ms" try leaves "5" and passes.
            if (new [] { "ms", "s", "m", "h", "d", "M", "y" }.All(u => {
                return strValue.EndsWith(u) == false || int.TryParse(strValue.Substring(pos + 2, strValue.Length - pos - 2 - u.Length), out var number) == false;
            }))
            {
                return null;
            }
            var interval = strValue.Substring(pos + 2);
            return new DBErrorsInInterval { Interval = interval, Errors = errors, IntervalInSeconds = IntervalToSeconds(interval) };
        }

        /// <summary>
        /// Takes the first digits-plus-unit run, so "5m" gives 5 * 60 = 300; no match or an
        /// unparsable number yields 0.
        /// </summary>
        public static double IntervalToSeconds(string interval)
        {
            var match = Regex.Match(interval, "(\\d+)([mshdwMy]+)");
            if (match.Success == false || int.TryParse(match.Groups[1].Value, out var number) == false)
            {
                return 0;
            }
            return number * UnitToSeconds(match.Groups[2].Value);
        }

        /// <summary>
        /// Unknown units and "ms" both give 0 seconds; a month counts as 31 days and a year as 366.
        /// </summary>
        public static double UnitToSeconds(string unit) {
            switch(unit)
            {
                case "ms":
                    return 0;
                case "s":
                    return 1;
                case "m":
                    return 60;
                case "h":
                    return 60*60;
                case "d":
                    return 60 * 60 * 24;
                case "w":
                    return 60 * 60 * 24 * 7;
                case "M":
                    return 60 * 60 * 24 * 31;
                case "y":
                    return 60 * 60 * 24 * 366;
                default:
                    return 0;
            }
        }
    }

    public static class ObjectStatusInfoExtensions
    {
        /// <summary>
        /// The null-conditional access makes a null entry parse to null instead of throwing.
        /// </summary>
        public static DBErrorsInInterval AsDBErrorsInInterval(this ObjectStatusInfo statusInfo)
        {
            return DBErrorsInInterval.TryParse(statusInfo?.Parameter);
        }

        /// <summary>
        /// Reads Parameter as "in,out". The first two comma-separated values must parse as doubles,
        /// any further values are ignored, and anything else returns null.
        /// </summary>
        public static Tuple<double, double> AsMessageQueueTimesInOut(this ObjectStatusInfo statusInfo)
        {
            if (String.IsNullOrEmpty(statusInfo.Parameter))
            {
                return null;
            }
            var arr = statusInfo.Parameter.Split(new[] { ',' });
            if (arr.Length < 2)
            {
                return null;
            }
            if (double.TryParse(arr[0], out var timeIn) == false || double.TryParse(arr[1], out var timeOut) == false)
            {
                return null;
            }
            return new Tuple<double, double>(timeIn, timeOut);
        }

        /// <summary>
        /// Returns false for entries of different objects, for entries without an object, and for
        /// kinds not listed. So false means "not known to be more critical" rather than "less
        /// critical".
        /// </summary>
        public static bool IsMoreCriticalThan(this ObjectStatusInfo statusInfo, ObjectStatusInfo other)
        {
            if (statusInfo?.Object != other?.Object)
            {
                return false;
            }
            if (statusInfo == null || statusInfo.Object == null)
            {
                return false;
            }
            // RoomForRetry is more critical with a higher threshold. Stack, HolderFreeslots,
            // IdentityCacheInUse and MobileMonitorFormulas are more critical with a lower one.
            switch (statusInfo.Object)
            {
                case Objects.RoomForRetry:
                    return statusInfo.Threshold > other.Threshold;
                case Objects.Stack:
                case Objects.HolderFreeslots:
                case Objects.IdentityCacheInUse:
                case Objects.MobileMonitorFormulas:
                    return statusInfo.Threshold < other.Threshold;
                case Objects.MigrationProcesses:
                    return false;
                case Objects.DatabaseErrors:
                    var errorsOfStatusInfo=statusInfo.AsDBErrorsInInterval();
                    var errorsOfOther = other.AsDBErrorsInInterval();
                    if(errorsOfStatusInfo == null || errorsOfOther == null)
                    {
                        return false;
                    }
                    // Compares threshold per second of interval. Threshold 10 over "10in5m" (300
                    // s) is about 0.033, which beats threshold 100 over "5in1h" (3600 s) at about
                    // 0.028.
                    return (statusInfo.Threshold / errorsOfStatusInfo.IntervalInSeconds) > (other.Threshold / errorsOfOther.IntervalInSeconds);
                case Objects.MessageQueueTime:
                    var timesOfStatusInfo = statusInfo.AsMessageQueueTimesInOut();
                    var timesOfOther = other.AsMessageQueueTimesInOut();
                    if(timesOfStatusInfo == null || timesOfOther == null)
                    {
                        return false;
                    }
                    // Compares the in and out times; a longer time on either side is more critical.
                    return timesOfStatusInfo.Item1 > timesOfOther.Item1 || timesOfStatusInfo.Item2 > timesOfOther.Item2;
                default:
                    return false;
            }
        }
    }
}
