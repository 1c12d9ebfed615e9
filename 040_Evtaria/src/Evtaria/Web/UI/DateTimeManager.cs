/*
 * Converts date-time values between a storage zone, fixed at UTC, and a display zone held per
 * instance, and turns them into localized text for pages. Every conversion goes through
 * ConvertTime, which treats the input as wall-clock time in the source zone and translates it by
 * system zone Id. Instances come from the Create and CreateForUser factories; CreateForUser picks
 * the display zone from the session selection, then the user's own zone, then the server's local
 * zone. Formatting methods first move stored values to display time when told they come from
 * storage, then build strings from StringTable resource text. Static helpers also list the
 * selectable zones and pack date lists into comma-separated text.
 */
#region USING DIRECTIVES

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;

using Resources;

using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Common;
using Evtaria.DataAccess.EA;
using System.Runtime.Serialization;
#endregion

namespace Evtaria.Web.UI
{
    public class DateTimeManager
    {
        #region MEMBERS

        /// <summary>
        /// Storage zone for every instance; the private setter of TimeZoneDatabase is only ever
        /// given this value, so stored times are read and written as UTC.
        /// </summary>
        public static readonly TimeZoneInfo DEFAULT_TIMEZONE_DATABASE = TimeZoneInfo.Utc;
        /// <summary>
        /// Fallback display zone, the server's local zone, used when no valid zone is supplied.
        /// </summary>
        public static readonly TimeZoneInfo DEFAULT_TIMEZONE_DISPLAY = TimeZoneInfo.Local;

        /// <summary>
        /// Session slot holding the Id of a display zone chosen during the current session; in
        /// CreateForUser it takes priority over the user's stored zone.
        /// </summary>
        private const string SESSION_KEY_SELECTED_DISPLAY_TIMEZONE_ID = "Base.SelectedDisplayTimezoneId";

        private TimeZoneInfo _timeZoneDisplay = DEFAULT_TIMEZONE_DISPLAY;
        private TimeZoneInfo _timeZoneDatabase = DEFAULT_TIMEZONE_DATABASE;

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Static pass-through to TimeZonesDataManager, so the value is shared by all instances
        /// rather than held per manager.
        /// </summary>
        public static DateTime TimestampTimeZones
        {
            get { return TimeZonesDataManager.TimestampTimeZones; }
            set { TimeZonesDataManager.TimestampTimeZones = value; }
        }

        public TimeZoneInfo TimeZoneDisplay
        {
            get { return _timeZoneDisplay; }
            set
            {
                // Compares references, so assigning the same TimeZoneInfo object again raises no
                // event, while a distinct object for the same zone counts as a change; null is
                // ignored and the previous zone stays.
                if ((object)_timeZoneDisplay == (object)value || value == null)
                    return;

                _timeZoneDisplay = value;

                // Subscribers hear only real changes; the assignment made in the constructor fires
                // nothing because no handler can be attached yet.
                if (TimeZoneDisplayChanged != null)
                    TimeZoneDisplayChanged(this, value);
            }
        }

        public TimeZoneInfo TimeZoneDatabase
        {
            get { return _timeZoneDatabase; }
            private set
            {
                if ((object)_timeZoneDatabase == (object)value || value == null)
                    return;

                _timeZoneDatabase = value;
            }
        }

        #endregion

        #region EVENTS

        public event TimeZoneChangedHandler TimeZoneDisplayChanged;
        /// <summary>
        /// Handlers receive the manager as sender and the newly set display zone.
        /// </summary>
        public delegate void TimeZoneChangedHandler(object sender, TimeZoneInfo timezone);

        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// Passing null leaves the display zone at the server's local zone, because the
        /// TimeZoneDisplay setter ignores null.
        /// </summary>
        private DateTimeManager(TimeZoneInfo timeZoneDisplay)
        {
            TimeZoneDatabase = DEFAULT_TIMEZONE_DATABASE;
            TimeZoneDisplay = timeZoneDisplay;
        }

        #endregion

        #region PUBLIC FUNCTIONS

        public DateTime? ToDisplayTime(DateTime? dtSource)
        {
            if (!dtSource.HasValue)
                return null;

            return ToDisplayTime(dtSource.Value);
        }

        public DateTime ToDisplayTime(DateTime dtSource)
        {
            // Reads dtSource as storage (UTC) wall time whatever its Kind and returns the same
            // instant as display-zone wall time; for a zone at UTC+02:00, 10:00 becomes 12:00.
            return ConvertTime(dtSource, TimeZoneDatabase, TimeZoneDisplay);
        }

        public DateTimeOffset? ToDisplayTime(DateTimeOffset? dtSource)
        {
            if (!dtSource.HasValue)
                return null;

            return ToDisplayTime(dtSource.Value);
        }

        /// <summary>
        /// Uses the instant from UtcDateTime, so the input's own offset is honored before
        /// converting.
        /// </summary>
        public DateTimeOffset ToDisplayTime(DateTimeOffset dtSource)
        {
            // The offset passed is the one in effect in the display zone at that instant, so
            // daylight saving is included.
            return new DateTimeOffset(ConvertTime(dtSource.UtcDateTime, TimeZoneDatabase, TimeZoneDisplay), TimeZoneDisplay.GetUtcOffset(dtSource));
        }

        public DateTime ParseUtc(string strUtcDate)
        {
            // Strings without zone information are taken as UTC and strings with an offset are
            // shifted to UTC, so the result has Kind Utc; parsing uses the invariant culture, and
            // malformed text throws FormatException.
            return DateTime.Parse(strUtcDate, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
        }

        /// <summary>
        /// Same as ToDatabaseTime: the input is read as display-zone wall time, and the result is
        /// UTC because the storage zone is UTC.
        /// </summary>
        public DateTime ToUtc(DateTime dtSource)
        {
            return ToDatabaseTime(dtSource);
        }

        public DateTime? ToUtc(DateTime? dtSource)
        {
            return ToDatabaseTime(dtSource);
        }

        /// <summary>
        /// Checks if dtSource is a valid Utc (string) representation (in respect to DST)
        /// Throws an ArgumentException if dtSource is not a valid Utc date.
        /// </summary>
        /// <param name="dtSource">The date to check</param>
        /// <returns>A valid Utc representation of dtSource</returns>
        public DateTime ToNextValidUtcTime(DateTime dtSource)
        {
            // The defaults allow seven attempts, 30 minutes apart, reaching up to three hours
            // after dtSource.
            return ToNextValidUtcTime(dtSource, TimeSpan.FromMinutes(30), 6);
        }

        /// <summary>
        /// Checks if dtSource is a valid Utc (string) representation (in respect to DST)
        /// if not it increments dtSource by tsStepSize up to nMaxSteps times until a valid date has been found
        /// Throws an ArgumentException if no valid date could be found
        /// </summary>
        /// <param name="dtSource">The date to check</param>
        /// <param name="tsStepSize">The step size for testing alternative dates</param>
        /// <param name="nMaxSteps">The maximum number of tests that are performed</param>
        /// <returns>A valid Utc representation of dtSource</returns>
        public DateTime ToNextValidUtcTime(DateTime dtSource, TimeSpan tsStepSize, int nMaxSteps)
        {
            // Attempt n converts dtSource plus n steps, and step 0 tries dtSource itself.
            // ConvertTime throws ArgumentException for a wall time that does not exist in the
            // display zone, such as the hour skipped when daylight saving starts. With clocks
            // jumping from 02:00 to 03:00, 02:15 fails, 02:45 fails and 03:15 is converted. Once
            // the attempt numbered nMaxSteps also fails, that exception is rethrown, so an
            // nMaxSteps of zero or less allows a single attempt.
            int curStep = 0;         
            while (true)
            {
                try
                {
                    return ToUtc(dtSource.Add(TimeSpan.FromSeconds(tsStepSize.TotalSeconds * curStep)));
                }
                catch (ArgumentException)
                {
                    if (curStep >= nMaxSteps)
                        throw;
                }
                curStep++;
            }           
        }

        /// <summary>
        /// Checks if dtSource is a valid Utc (string) representation (in respect to DST)
        /// Throws an ArgumentException if dtSource is not a valid Utc date.
        /// </summary>
        /// <param name="dtSource">The date to check</param>
        /// <returns>A valid Utc representation of dtSource</returns>
        public DateTime ToPrevValidUtcTime(DateTime dtSource)
        {
            return ToPrevValidUtcTime(dtSource, TimeSpan.FromMinutes(30), 6);
        }

        /// <summary>
        /// Checks if dtSource is a valid Utc (string) representation (in respect to DST)
        /// if not it decreases dtSource by tsStepSize up to nMaxSteps times until a valid date has been found
        /// Throws an ArgumentException if no valid date could be found
        /// </summary>
        /// <param name="dtSource">The date to check</param>
        /// <param name="tsStepSize">The step size for testing alternative dates</param>
        /// <param name="nMaxSteps">The maximum number of tests that are performed</param>
        /// <returns>A valid Utc representation of dtSource</returns>
        public DateTime ToPrevValidUtcTime(DateTime dtSource, TimeSpan tsStepSize, int nMaxSteps)
        {
            // Mirrors ToNextValidUtcTime but steps backwards; with the same 02:00 to 03:00 jump,
            // 02:15 fails and 01:45 succeeds at the first step back.
            int curStep = 0;
            while (true)
            {
                try
                {
                    return ToUtc(dtSource.Subtract(TimeSpan.FromSeconds(tsStepSize.TotalSeconds * curStep)));
                }
                catch (ArgumentException)
                {
                    if (curStep >= nMaxSteps)
                        throw;
                }
                curStep++;
            }
        }

        public DateTime? ToDatabaseTime(DateTime? dtSource)
        {
            if (!dtSource.HasValue)
                return null;

            return ToDatabaseTime(dtSource.Value);
        }

        public DateTime ToDatabaseTime(DateTime dtSource)
        {
            // Reads dtSource as display-zone wall time and returns storage-zone time, the inverse
            // of ToDisplayTime; a time inside a skipped daylight-saving hour throws
            // ArgumentException.
            return ConvertTime(dtSource, TimeZoneDisplay, TimeZoneDatabase);
        }

        public DateTimeOffset? ToDatabaseTime(DateTimeOffset? dtSource)
        {
            if (!dtSource.HasValue)
                return null;

            return ToDatabaseTime(dtSource.Value);
        }

        public DateTimeOffset ToDatabaseTime(DateTimeOffset dtSource)
        {
            // Converts the instant from UTC into the storage zone; the display zone plays no part,
            // since the input's offset already fixes the instant. The attached offset is the
            // storage zone's base offset without daylight saving, which is zero for UTC.
            return new DateTimeOffset(ConvertTime(dtSource.UtcDateTime, TimeZoneInfo.Utc, TimeZoneDatabase), TimeZoneDatabase.BaseUtcOffset);
        }

        public DateTime GetDisplayNow()
        {
            // Current wall-clock time in the display zone; it is the reference point for relative
            // spans and the Today/Yesterday labels.
            return ConvertTime(DateTime.UtcNow, TimeZoneInfo.Utc, TimeZoneDisplay);
        }

        public string GetDisplayTimeZoneString()
        {
            return GetDisplayTimeZoneString(false);
        }

        public string GetDisplayTimeZoneString(bool bIncludeOffset)
        {
            return GetTimeZoneString(TimeZoneDisplay, GetDisplayNow(), bIncludeOffset);
        }

        public DateTime GetDatabaseNow()
        {
            return ConvertTime(DateTime.UtcNow, TimeZoneInfo.Utc, TimeZoneDatabase);
        }

        public string GetDatabaseTimeZoneString()
        {
            return GetTimeZoneString(TimeZoneDatabase, GetDatabaseNow(), false);
        }

        public string GetTimeZoneString(TimeZoneInfo timezone, DateTime now, bool bIncludeOffset)
        {
            if (timezone == null)
                return null;

            // Drops everything up to and including the first closing parenthesis of the display
            // name, such as a leading offset label; a name without one is kept whole, since
            // IndexOf then returns -1.
            string strTimezone = timezone.DisplayName.Remove(0, timezone.DisplayName.IndexOf(')') + 1);

            if (bIncludeOffset)
            {
                // Offset taken at the given moment, so any daylight saving in effect then is
                // included.
                TimeSpan tsOffset = timezone.GetUtcOffset(now);
                string strOffset = string.Empty;

                // Hours are padded to two digits and minutes are added only when nonzero, with
                // their sign dropped: +5:30 gives "05:30" and -3:30 gives "-03:30", the minus
                // coming from the hours.
                if (tsOffset.Minutes == 0)
                    strOffset = tsOffset.Hours.ToString("00");
                else
                    strOffset = string.Format("{0}:{1}", tsOffset.Hours.ToString("00"), Math.Abs(tsOffset.Minutes).ToString("00"));

                // The sign test looks only at whole hours, so +05:30 becomes "(UTC +05:30) ",
                // -03:30 becomes "(UTC -03:30) ", and any offset under one hour, zero included,
                // shows as "(UTC) ".
                if (tsOffset.Hours > 0)
                    strOffset = string.Format("(UTC +{0}) ", strOffset);
                else if (tsOffset.Hours < 0)
                    strOffset = string.Format("(UTC {0}) ", strOffset);
                else
                    strOffset = "(UTC) ";

                strTimezone = string.Format("{0}{1}", strOffset, strTimezone);
            }

            return strTimezone;
        }

        public string GetDateTimeDisplayString(DateTime? dtSource)
        {
            return GetDateTimeDisplayString(dtSource, true);
        }

        public string GetDateTimeDisplayString(DateTime? dtSource, bool bIsDatabaseDate)
        {
            return GetDateTimeDisplayString(dtSource, bIsDatabaseDate, false);
        }

        public string GetDateTimeDisplayString(DateTime? dtSource, bool bIsDatabaseDate, bool bMultiLine)
        {
            return GetDateTimeDisplayString(dtSource, bIsDatabaseDate, bMultiLine, false);
        }

        /// <summary>
        /// When bIsDatabaseDate is true, the value is first moved from storage to display time so
        /// it is compared with the display-zone now; a null value yields null.
        /// </summary>
        public string GetDateTimeDisplayString(DateTime? dtSource, bool bIsDatabaseDate, bool bMultiLine, bool bUseWordsForTodayAndYesterday)
        {
            if (!dtSource.HasValue)
                return null;

            if (bIsDatabaseDate)
                dtSource = ToDisplayTime(dtSource);

            return GetDateTimeString(GetDisplayNow(), dtSource, bMultiLine, bUseWordsForTodayAndYesterday);
        }

        public string GetTimespanDisplayString(DateTime? dtSource)
        {
            return GetTimespanDisplayString(dtSource, true);
        }

        public string GetTimespanDisplayString(DateTime? dtSource, bool bIsDatabaseDate)
        {
            return GetTimespanDisplayStringPos(dtSource, bIsDatabaseDate, false);
        }

        public string GetTimespanDisplayStringPos(DateTime? dtSource, bool bIsDatabaseDate, bool bDisallowNegativeValues)
        {
            if (!dtSource.HasValue)
                return string.Empty;

            if (bIsDatabaseDate)
                dtSource = ToDisplayTime(dtSource);

            // Positive when dtSource lies in the past; a future time gives a negative span.
            var timeSpan = GetDisplayNow() - dtSource;

            // Clamping turns any future time into a zero span, which then prints as zero seconds.
            if (bDisallowNegativeValues && timeSpan.HasValue)
            {
                if (timeSpan.Value.TotalMilliseconds < 0)
                    timeSpan = new TimeSpan(days: 0, hours: 0, minutes: 0, seconds: 0);
            }

            return GetTimespanString(timeSpan);
        }

        public string GetTimespanDisplayString(DateTime? dtSource, bool bIsDatabaseDate, bool bLong)
        {
            if (!dtSource.HasValue)
                return string.Empty;

            if (bIsDatabaseDate)
                dtSource = ToDisplayTime(dtSource);

            var timeSpan = GetDisplayNow() - dtSource;

            return GetTimespanString(timeSpan);
        }

        /// <summary>
        /// The result is A minus B, so it is positive when A is the later time; if either value is
        /// missing, an empty string is returned.
        /// </summary>
        public string GetTimespanDisplayString(DateTime? dtSourceA, DateTime? dtSourceB, bool bIsDatabaseDates)
        {
            if (!dtSourceA.HasValue || !dtSourceB.HasValue)
                return string.Empty;

            if (bIsDatabaseDates)
            {
                dtSourceA = ToDisplayTime(dtSourceA);
                dtSourceB = ToDisplayTime(dtSourceB);
            }

            var timeSpan = dtSourceA - dtSourceB;

            return GetTimespanString(timeSpan);
        }

        public string GetTimespanDisplayString(TimeSpan tsSource)
        {
            return GetTimespanString(tsSource);
        }

        public string GetTimespanDisplayStringLong(TimeSpan tsSource)
        {
            return GetTimespanStringLong(tsSource);
        }

        public string GetTimeDisplayString(DateTime? dtSource)
        {
            return GetTimeDisplayString(dtSource, true);
        }

        public string GetTimeDisplayString(DateTime? dtSource, bool bIsDatabaseDate)
        {
            if (!dtSource.HasValue)
                return string.Empty;

            if (bIsDatabaseDate)
                dtSource = ToDisplayTime(dtSource);

            return GetTimeString(dtSource);
        }

        /// <summary>
        /// Null input gives an empty string; the text follows the current culture's short time
        /// pattern.
        /// </summary>
        public string GetShortTimeDisplayString(DateTime? dtSource, bool bIsDatabaseDate)
        {
            if (!dtSource.HasValue)
                return string.Empty;

            if (bIsDatabaseDate)
                dtSource = ToDisplayTime(dtSource);

            if (!dtSource.HasValue)
                return null;

            return dtSource.Value.ToShortTimeString();
        }

        private static string GetDateTimeString(DateTime? dtNow, DateTime? dtValue, bool bMultiLine)
        {
            return GetDateTimeString(dtValue, dtValue, bMultiLine, false);
        }

        /// <summary>
        /// Labels compare calendar dates in the display zone: the same date gives Today, and a
        /// value on the date before now gives Yesterday even when only minutes apart, as with now
        /// at 00:10 and value at 23:50. The time follows the label after a space or, for multi-line
        /// output, an HTML line break; other dates fall back to the full date and time.
        /// </summary>
        private static string GetDateTimeString(DateTime? dtNow, DateTime? dtValue, bool bMultiLine, bool bUseWordsForTodayAndYesterday)
        {
            if (bUseWordsForTodayAndYesterday && dtNow.HasValue && dtValue.HasValue)
            {
                if (dtNow.Value.Date == dtValue.Value.Date)
                    return string.Format("{0}{1}{2}", StringTable.DATETIME_TODAY, bMultiLine ? "<br/>" : " ", GetTimeString(dtValue));
                else if (dtNow.Value.Date == dtValue.Value.Date.AddDays(1))
                    return string.Format("{0}{1}{2}", StringTable.DATETIME_YESTERDAY, bMultiLine ? "<br/>" : " ", GetTimeString(dtValue));
            }

            return GetDateTimeString(dtValue, bMultiLine);
        }

        private static string GetDateTimeString(DateTime? dtValue, bool bMultiLine)
        {
            if (!dtValue.HasValue)
                return null;

            // The date uses the current culture's short date pattern and the time its long time
            // pattern.
            return string.Format("{0}{1}{2}", GetDateString(dtValue), bMultiLine ? "<br/>" : " ", GetTimeString(dtValue));
        }

        private static string GetDateString(DateTime? dtValue)
        {
            if (dtValue.HasValue)
                return dtValue.Value.ToShortDateString();

            return null;
        }

        private static string GetTimeString(DateTime? dtValue)
        {
            if (dtValue.HasValue)
                return dtValue.Value.ToLongTimeString();

            return null;
        }

        private static string GetTimespanString(TimeSpan? timeSpan)
        {
            if (!timeSpan.HasValue)
                return null;

            // Picks the largest whole unit the span reaches and passes only that unit's
            // components: 1 day 5 hours passes just 1, and 2 h 5 min 7 s passes 2, 5 and 7. A
            // negative span fails every test and reaches the seconds branch, which shows only the
            // seconds component, so -2 h prints 0 seconds.
            if (timeSpan.Value.TotalDays >= 1)
                return string.Format(StringTable.TIMESPAN_FORMAT_DAYS, timeSpan.Value.Days);
            else if (timeSpan.Value.TotalHours >= 1)
                return string.Format(StringTable.TIMESPAN_FORMAT_HOURS, timeSpan.Value.Hours, timeSpan.Value.Minutes, timeSpan.Value.Seconds);
            else if (timeSpan.Value.TotalMinutes >= 1)
                return string.Format(StringTable.TIMESPAN_FORMAT_MINUTES, timeSpan.Value.Minutes, timeSpan.Value.Seconds);
            else
                return string.Format(StringTable.TIMESPAN_FORMAT_SECONDS, timeSpan.Value.Seconds);
        }

        private static string GetTimespanStringLong(TimeSpan? timeSpan)
        {
            if (!timeSpan.HasValue)
                return null;

            // Unlike the short form, exactly one day uses singular text and longer spans pass
            // fractional TotalDays, so 36 hours passes 1.5; anything under a day falls through to
            // hours, minutes or seconds.
            if (timeSpan.Value.TotalDays == 1)
                return string.Format(StringTable.TIMESPAN_FORMAT_DAY_LONG, 1);
            else if (timeSpan.Value.TotalDays > 1)
                return string.Format(StringTable.TIMESPAN_FORMAT_DAYS_LONG, timeSpan.Value.TotalDays);
            else if (timeSpan.Value.TotalHours >= 1)
                return string.Format(StringTable.TIMESPAN_FORMAT_HOURS_LONG, timeSpan.Value.Hours, timeSpan.Value.Minutes, timeSpan.Value.Seconds);
            else if (timeSpan.Value.TotalMinutes >= 1)
                return string.Format(StringTable.TIMESPAN_FORMAT_MINUTES_LONG, timeSpan.Value.Minutes, timeSpan.Value.Seconds);
            else
                return string.Format(StringTable.TIMESPAN_FORMAT_SECONDS_LONG, timeSpan.Value.Seconds);
        }

        public static DateTime ConvertTime(DateTime dtSource, TimeZoneInfo infoSource, TimeZoneInfo infoDestination)
        {
            // Resetting Kind to Unspecified makes the value count as wall time in infoSource;
            // otherwise a Utc or Local Kind that did not match the source zone would make the
            // conversion throw ArgumentException. Both zones are looked up again by Id, so each
            // must be known to the system. An invalid wall time in the source zone throws
            // ArgumentException, which the ToNextValidUtcTime and ToPrevValidUtcTime loops rely
            // on.
            return TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.SpecifyKind(dtSource, DateTimeKind.Unspecified), infoSource.Id, infoDestination.Id);
        }

        #endregion

        #region STATIC FUNCTIONS

        public static DateTimeManager Create()
        {
            return new DateTimeManager(DEFAULT_TIMEZONE_DISPLAY);
        }

        public static DateTimeManager Create(TimeZoneInfo timeZoneDisplay)
        {
            return new DateTimeManager(timeZoneDisplay);
        }

        public static DateTimeManager CreateForUser()
        {
            return CreateForUser(MMIdentity.Current);
        }

        /// <summary>
        /// Chooses the display zone in this order: the session selection, then the user's zone,
        /// then the server's local zone. A session Id that matches no system zone yields null, and
        /// the constructor then keeps the local zone. The session is read first, so this needs
        /// HttpContext.Current with session state.
        /// </summary>
        public static DateTimeManager CreateForUser(MMIdentity user)
        {
            TimeZoneInfo info = DEFAULT_TIMEZONE_DISPLAY;

            if (!string.IsNullOrEmpty(SelectedDisplayTimezoneId))
                info = TimeZoneInfo.GetSystemTimeZones().FirstOrDefault(t => t.Id == SelectedDisplayTimezoneId);
            else if (user != null && user.TimeZone != null)
                info = user.TimeZone;

            return DateTimeManager.Create(info);
        }

        /// <summary>
        /// Reads and writes the current request's session; outside a request HttpContext.Current is
        /// null.
        /// </summary>
        public static string SelectedDisplayTimezoneId
        {
            get { return HttpContext.Current.Session[SESSION_KEY_SELECTED_DISPLAY_TIMEZONE_ID] as string; }
            set { HttpContext.Current.Session[SESSION_KEY_SELECTED_DISPLAY_TIMEZONE_ID] = value; }
        }

        /// <summary>
        /// Serializable description of one selectable zone; UtcOffset is in minutes, for example
        /// 330 for UTC+05:30.
        /// </summary>
        [Serializable]
        [DataContract()]
        public class TimezoneInfo
        {
            [DataMember()]
            public string Id { get; set; }
            [DataMember()]
            public string Name { get; set; }
            [DataMember()]
            public int UtcOffset { get; set; }
        }

        public static List<TimezoneInfo> GetUsedTimezones(DateTimeManager dateTimeManager)
        {
            // Keeps the system zones whose Id appears among the TimeZoneID values from
            // TimeZonesDataManager.GetDisplayTimeZones, so stored Ids without a matching system
            // zone are dropped.
            List<TimeZoneInfo> timeZoneInfos = TimeZoneInfo.GetSystemTimeZones()
                .Select(timeZoneInfo => new { timeZoneInfo, timeZoneIds = TimeZonesDataManager.GetDisplayTimeZones().Select(t => t.TimeZoneID) })
                .Where(entry => entry.timeZoneIds.Contains(entry.timeZoneInfo.Id))
                .Select(entry => entry.timeZoneInfo).Distinct().ToList();

            // The server's local zone is always offered, even when it is not among the configured
            // zones.
            if (!timeZoneInfos.Contains(TimeZoneInfo.Local))
                timeZoneInfos.Add(TimeZoneInfo.Local);

            var dtNow = DateTime.UtcNow;

            // Offsets come from one captured moment, so all entries are measured alike; the list
            // is ordered by current offset ascending, then by name.
            return timeZoneInfos.Where(t => t != null).Select(t => new TimezoneInfo()
            {
                Id = t.Id,
                Name = dateTimeManager.GetTimeZoneString(t, DateTime.UtcNow, bIncludeOffset: true),
                UtcOffset = (int)t.GetUtcOffset(dtNow).TotalMinutes
            })
                .OrderBy(t => t.UtcOffset)
                .ThenBy(t => t.Name)
                .ToList();
        }

        /// <summary>
        /// Each date becomes its yyyy-MM-dd text in single quotes, joined by commas without spaces;
        /// the time of day is dropped, and null gives an empty string.
        /// </summary>
        public static string ToDatesString(List<DateTime> listDates)
        {
            if (listDates == null)
                return string.Empty;
            else
                return string.Join(",", listDates.Select(d => string.Format("'{0}'", d.ToString("yyyy-MM-dd"))).ToArray());
        }

        /// <summary>
        /// Inverse of ToDatesString: quotes are removed, the text is split on commas and each piece
        /// is parsed exactly as yyyy-MM-dd, so any other piece, including one with a space, throws
        /// FormatException; null or empty text gives an empty list.
        /// </summary>
        public static List<DateTime> FromDatesString(string strDates)
        {
            if (string.IsNullOrEmpty(strDates))
                return new List<DateTime>();
            else
                return strDates.Replace("'", "").Split(',').Select(s => DateTime.ParseExact(s, "yyyy-MM-dd", CultureInfo.InvariantCulture)).ToList();
        }

        #endregion
    }
}
