/*
 * Static helpers that move a UTC time of day onto a later date in a given zone, combine dates with
 * times, drop milliseconds, look up system time zones by id, parse and format leniently, and
 * convert between .NET ticks and 64-bit NTP timestamps. The methods share no state and can be
 * called in any order.
 */
using System;
using Evtaria.Common.Text;
using System.Globalization;

namespace Evtaria.Common.Helper
{
    public class DateTimeHelper
    {
        /// <summary>
        /// Takes dateOld's time of day in timeZone and puts it on dateStart's local date, one day
        /// later if it comes before dateStart's time of day, then converts back to UTC. In a
        /// constant UTC+2 zone, dateOldUtc 06:00 (08:00 local) and dateStartUtc 10:00 (12:00 local)
        /// give 08:00 local on the next day, returned as 06:00 UTC. An equal time of day stays on
        /// the same day, and milliseconds are dropped.
        /// </summary>
        public static DateTime GetNextUtcDateTime(DateTime dateOldUtc, DateTime dateStartUtc, TimeZoneInfo timeZone)
        {
            TimeSpan oldUtcOffset = timeZone.GetUtcOffset(dateOldUtc);
            DateTime dateOld = dateOldUtc.AddSeconds(oldUtcOffset.TotalSeconds);  //becomes corresponding time zone date
            TimeSpan dateOldTimeOfDay = dateOld.TimeOfDay;

            TimeSpan startUtcOffset = timeZone.GetUtcOffset(dateStartUtc);
            DateTime dateStart = dateStartUtc.AddSeconds(startUtcOffset.TotalSeconds);  //becomes corresponding time zone date
            int nDayOfMonth = (dateOldTimeOfDay < dateStart.TimeOfDay) ? 1 : 0;
            // The local wall time is stored with Kind Utc, so the offset looked up next belongs to
            // that value read as a UTC instant, which can differ from the local offset near a
            // daylight-saving switch.
            DateTime dateRun = new DateTime(dateStart.Year, dateStart.Month, dateStart.Day, dateOldTimeOfDay.Hours, dateOldTimeOfDay.Minutes, dateOldTimeOfDay.Seconds, DateTimeKind.Utc).AddDays(nDayOfMonth);

            TimeSpan runUtcOffset = timeZone.GetUtcOffset(dateRun);
            return dateRun.AddSeconds(-1 * runUtcOffset.TotalSeconds);  //Convert back to UTC approximately
        }

        public static DateTime GetDateTime(DateTime date, TimeSpan time)
        {
            // time is added to midnight, so 24 hours or more roll into later days and negative
            // values into earlier ones.
            DateTime dateStartOfDay = new DateTime(date.Year, date.Month, date.Day, 0, 0, 0, 0, date.Kind);
            return dateStartOfDay.AddSeconds(time.TotalSeconds);
        }

        public static DateTime GetDateTime(DateTime date, TimeSpan time, DateTimeKind kind)
        {
            DateTime dateStartOfDay = new DateTime(date.Year, date.Month, date.Day, 0, 0, 0, 0, kind);
            return dateStartOfDay.AddSeconds(time.TotalSeconds);
        }

        public static DateTime? RemoveMilliseconds(DateTime? dateTime)
        {
            if (dateTime == null) { return dateTime; }
            DateTime dt = dateTime.Value;
            // Everything below a second is dropped and the result has Kind Unspecified.
            return new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
        }

        public static DateTime RemoveMilliseconds(DateTime dateTime)
        {
            return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second);
        }

        /// <summary>
        /// The module side uses the system's own time zone ids (IANA ids under Mono on Linux):
        /// an id converts when the system knows it, to the id the system gives it.
        /// </summary>
        public static bool TryIanaToWindows(string strIanaId, out string strWindowsId)
        {
            // If the system knows strIanaId as it stands, the out value is that same id and the
            // result is false; it is true only when the system reports a different id.
            strWindowsId = FindSystemTimeZone(strIanaId)?.Id;
            return strWindowsId != null && strWindowsId != strIanaId;
        }

        public static bool TryWindowsToIana(string strWindowsId, out string strIanaId)
        {
            strIanaId = FindSystemTimeZone(strWindowsId)?.Id;
            // True whenever the id is found, even when the out value equals the input.
            return strIanaId != null;
        }

        public static System.Collections.ObjectModel.ReadOnlyCollection<TimeZoneInfo> GetSupportedWindowsTimeZones()
        {
            return TimeZoneInfo.GetSystemTimeZones();
        }

        private static TimeZoneInfo FindSystemTimeZone(string strId)
        {
            try
            {
                // Null or empty ids, and any lookup exception such as an unknown id, give null.
                return string.IsNullOrEmpty(strId) ? null : TimeZoneInfo.FindSystemTimeZoneById(strId);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static DateTime MergeDates(DateTime dtDate, DateTime dtTime)
        {
            // The date comes from dtDate and hours, minutes and seconds from dtTime; the result
            // has Kind Unspecified and no milliseconds.
            return new DateTime(dtDate.Year, dtDate.Month, dtDate.Day, dtTime.Hour, dtTime.Minute, dtTime.Second);
        }

        public static bool ParseTime(string strTimeText, out DateTime? dtTime)
        {
            dtTime = null;
            if (strTimeText.Trim().Length == 0) { return false; }
            try
            {
                // Input without a colon, non-numeric parts or an hour or minute out of range all
                // end in the catch and return false; on success the result is today's date with
                // seconds at 0.
                string[] strHourMinute = strTimeText.Trim().Split(':');
                int nHour = int.Parse(strHourMinute[0]);
                int nMinute = int.Parse(StringHelper.GetFirstString(strHourMinute[1], 2));  //maybe time is with seconds 10:15:10
                if (nHour > 23) { throw new ApplicationException("Hour invalid"); }
                if (nMinute > 59) { throw new ApplicationException("Minute invalid."); }
                DateTime now = DateTime.Now;
                dtTime = new DateTime(now.Year, now.Month, now.Day, nHour, nMinute, 0);
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Try converting a string to DateTime. Returns null if failed.
        /// </summary>
        /// <param name="strDateTime"></param>
        /// <returns></returns>
        public static DateTime? TryParseDateTime(string strDateTime)
        {
            if (string.IsNullOrEmpty(strDateTime)) { return null; }
            DateTime dt;
            // Tries the current culture, then the invariant culture, then three fixed patterns;
            // the first success wins, so an ambiguous day and month order follows the current
            // culture.
            if (DateTime.TryParse(strDateTime, out dt)) { return dt; }
            if (DateTime.TryParse(strDateTime, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out dt)) { return dt; }
            if (DateTime.TryParseExact(strDateTime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out dt)) { return dt; }
            if (DateTime.TryParseExact(strDateTime, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out dt)) { return dt; }
            if (DateTime.TryParseExact(strDateTime, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out dt)) { return dt; }

            return null;
        }

        public static string ToString(DateTime dt, bool bIncludeMilliseconds = true)
        {
            if (bIncludeMilliseconds)
            {
                return dt.ToString("yyyy-MM-dd HH:mm:ss.fff");
            }
            else
            {
                return dt.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }

        public static long Ntp2Ticks(ulong ntp)
        {
            long minticks = new DateTime(1900, 1, 1).Ticks;
            // ntp is scaled as 2^32 units per second counted from the epoch built above; decimal
            // keeps the product with 10,000,000 ticks per second from overflowing long. ntp =
            // 4294967296 adds 10,000,000 ticks, one second past the epoch.
            return minticks + (long)((((decimal)ntp) * 10000000) / 4294967296);
        }

        public static ulong NtpCurrent
        {
            get
            {
                // Uses DateTime.UtcNow, since NTP time is defined in UTC.
                return Ticks2Ntp(DateTime.UtcNow.Ticks);
            }
        }

        public static ulong Ticks2Ntp(long ticks)
        {
            long minticks = new DateTime(1900, 1, 1).Ticks;
            // The inverse scaling; the cast drops the fraction, and ticks before the epoch give a
            // negative decimal whose conversion to ulong throws OverflowException.
            return (ulong)((((decimal)(ticks - minticks)) / 10000000) * 4294967296);
        }
    }
}
