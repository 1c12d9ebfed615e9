/*
 * Turns date values into current-culture display strings and builds day-boundary DateTime values.
 * The string methods take object, so a DBNull value, as read from a database, gives an empty
 * string, and the short-date forms cut a four-digit year to two digits. The boundary methods copy
 * the year, month and day and set a fixed time of day.
 */
using System;
using System.Resources;
using System.Globalization;
using System.Web.UI;


namespace Evtaria.Web.Formatting
{
	public class DateTimeFormatter
    {
        public static string GetShortDateTime(Object objDate)
        {
            if (Convert.IsDBNull(objDate)) return String.Empty;

            // Convert.IsDBNull is false for null, so null reaches this unboxing cast and throws,
            // as does any boxed value that is not a DateTime.
            DateTime date = (DateTime)objDate;

            // With en-US, the short pattern M/d/yyyy becomes M/d/yy and h:mm:ss tt is appended, so
            // the output has a two-digit year, seconds and an AM/PM marker; cultures whose pattern
            // has no 'yyyy' keep their year format unchanged.
            string strFormat = string.Format("{0} {1}",
                                             DateTimeFormatInfo.CurrentInfo.ShortDatePattern.Replace("yyyy", "yy"),
                                             DateTimeFormatInfo.CurrentInfo.LongTimePattern);
            return date.ToString(strFormat, DateTimeFormatInfo.CurrentInfo);
        }

        public static string GetShortDate(Object objDate)
        {
            if (Convert.IsDBNull(objDate)) return String.Empty;

            DateTime date = (DateTime)objDate;

            string strFormat = string.Format("{0}", DateTimeFormatInfo.CurrentInfo.ShortDatePattern.Replace("yyyy", "yy"));

            return date.ToString(strFormat, DateTimeFormatInfo.CurrentInfo);
        }

        public static string GetTime(Object objDate)
        {
            if (Convert.IsDBNull(objDate)) return String.Empty;

            // Uses the long time pattern, so seconds are always shown.
            return ((DateTime)objDate).ToString(DateTimeFormatInfo.CurrentInfo.LongTimePattern, DateTimeFormatInfo.CurrentInfo);
        }        

        public static string GetDateAndTime(Object objDate)
        {
            // Both helpers get the same object, so a DBNull input yields a single space rather
            // than an empty string.
            return String.Format("{0} {1}", GetShortDate(objDate), GetTime(objDate));
        }

        public static DateTime GetEndOfToday()
        {
            // Marks the last millisecond of the current local day, 23:59:59.999, and the result's
            // Kind is Unspecified because no kind is given.
            return new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59, 999);
        }

        public static DateTime GetEndOfDay(DateTime date)
        {
            // The input's time of day and Kind are dropped, so any time on a day maps to
            // 23:59:59.999 of that same day.
            return new DateTime(date.Year, date.Month, date.Day, 23, 59, 59, 999);
        }

        public static DateTime GetStartOfDay(DateTime date)
        {
            // Same value as date.Date, but the result's Kind is always Unspecified instead of
            // being copied from the input.
            return new DateTime(date.Year, date.Month, date.Day, 0, 0, 0, 0);
        }

        public static DateTime GetStartOfToday()
        {
             return new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0, 0);
        }

        public static string FormatDate(DateTime date)
        {
            // Unlike GetShortDate, this keeps the culture's full year and wraps the date in
            // parentheses with a leading space.
            return String.Format(" ({0})", date.ToString(DateTimeFormatInfo.CurrentInfo.ShortDatePattern, DateTimeFormatInfo.CurrentInfo));
        }

        public static string FormatShortDate(DateTime date)
        {
            // Same as FormatDate without the parentheses and leading space, and the year is not
            // shortened.
            return date.ToString(DateTimeFormatInfo.CurrentInfo.ShortDatePattern, DateTimeFormatInfo.CurrentInfo);
        }
    }
}
