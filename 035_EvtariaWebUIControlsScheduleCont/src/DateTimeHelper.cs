using System;
using System.Collections;
using System.Collections.Generic;

namespace Evtaria.Web.UI.Controls.ScheduleControl
{
    /// <summary>
    ///   Helper methods dealing with DateTime values.
    /// </summary>
    public class DateTimeHelper
    {
      /// <summary>
      /// Converts a DateTime object into a string and adjusts the whitespace to be HTML compatible.
      /// </summary>
      /// <param name="dt">DateTime object to convert to a time-only string.</param>
      /// <returns>string representing the date in RTF Format time-only 'hh:mm'. Includes whitespace compensation to a non-breaking-whitespace form '&nbsp;'</returns>
      public static string ToTimeString(DateTime dt)
      {
        // ToShortTimeString follows the current culture, so a value like "9:00 PM" becomes
        // "9:00&nbsp;PM" and the time never wraps across two lines in the rendered HTML.
        return dt.ToShortTimeString().Replace(" ", "&nbsp;");
      }

        /// <summary>
        /// Parses a date and time both given as string each into a common DateTime.
        /// </summary>
        /// <typeparam name="T">Generic TimeSpanParseException indicating as what exception to throw when the DateTime can not be parsed.</typeparam>
        /// <param name="strDate">string containing a parseable date.</param>
        /// <param name="strTime">string containing a parseable time.</param>
        /// <param name="dtResult">Datetime object containing the parsed date and time.</param>
        /// <exception cref="ArgumentNullException">Thrown if any of the parameters is null.</exception>
        /// <exception cref="TimeSpanParseException">If any value of the parameter parameter list can not be parsed.</exception>
        public void ParseDateAndTimeFromStrings<T>(String strDate, String strTime, out DateTime dtResult)  where T:TimeSpanParseException,new()
        {
          if(strDate==null || strTime==null)
          {
            throw new ArgumentNullException();
          }
          DateTime dtDate = new DateTime();
          DateTime dtTime = new DateTime();

          bool blnIsDateTimeParseException = true;
          // Because blnIsDateTimeParseException is always true, an empty date string is accepted
          // without an exception. dtDate then keeps the value TryParse left in it
          // (DateTime.MinValue), so the result falls on 0001-01-01 with the parsed time.
          if(!DateTime.TryParse(strDate,out dtDate) && !(strDate.Length==0 && blnIsDateTimeParseException))
          {
            // The new() constraint lets the generic type be created here, and the where clause
            // guarantees it is a TimeSpanParseException. PartCausedError tells the caller whether
            // the date or the time failed.
            TimeSpanParseException ex = new T() as TimeSpanParseException;
            ex.PartCausedError = TimeSpanParseException.ErrorParts.Date;
            throw ex;
          }
          else
          {
            dtResult = dtDate;
          }

          if(!DateTime.TryParse(strTime,out dtTime))
          {
            TimeSpanParseException ex = new T() as TimeSpanParseException;
            ex.PartCausedError = TimeSpanParseException.ErrorParts.Time;
            throw ex;
          }

          // Only hour, minute and second are taken from the time. Milliseconds are dropped, which
          // keeps the result comparable with the whole-second half-hour checks below.
          dtResult = new DateTime(dtDate.Year,dtDate.Month,dtDate.Day,dtTime.Hour, dtTime.Minute, dtTime.Second);
        }

        public void ParseStartDateAndTimeFromStrings(String strDate, String strTime, out DateTime dtResult)
        {
          ParseDateAndTimeFromStrings<TimeSpanStartParseException>(strDate,strTime,out dtResult);
        }

        public void ParseEndDateAndTimeFromStrings(String strDate, String strTime, out DateTime dtResult)
        {
          ParseDateAndTimeFromStrings<TimeSpanEndParseException>(strDate,strTime,out dtResult);
        }



        public void ParseDateAndTimeRange(string strDateTimeRange, string strSeparator, out DateTime dtStart, out DateTime dtEnd)
        {
          dtStart = DateTime.MinValue;
          dtEnd = DateTime.MinValue;

          if(!strDateTimeRange.Contains(strSeparator))
          {
            throw new ArgumentException("DateTime range string does not contain the passed separator.", "strSeparator");
          }

          // RemoveEmptyEntries discards pieces that are empty, such as those from a leading or
          // trailing separator. The input must then split into exactly two non-empty parts. For
          // example, with separator " - ", "a - b - c" yields three parts and is rejected.
          string[] strStartEnd = strDateTimeRange.Split(new string[] {strSeparator}, StringSplitOptions.RemoveEmptyEntries);
          if(strStartEnd.Length!=2)
          {
            throw new FormatException("Splitting by passed separator did not result in to DateTime strings.");
          }

          if(!DateTime.TryParse(strStartEnd[0], out dtStart))
          {
            throw new FormatException("Could not parse the start DateTime.");
          }
          if(!DateTime.TryParse(strStartEnd[1], out dtEnd))
          {
            throw new FormatException("Could not parse the end DateTime.");
          }
        }

        /// <summary>
        /// Tests wether a passed DateTime is valid for a StartTimeSpanObject, which means it contains a valid Minutue and Second part to be
        /// considered the start time of a StartTimeSpanObject.
        /// </summary>
        /// <param name="dtAnyTime">DateTime to validate.</param>
        /// <remarks>Only a DateTime value which is referring to hh:00:00 or hh:30:00 is a valid Half Hour dateTime accepted by this method.</remarks>
        /// <returns>true, if Either D:all:00:0(M).S:00:0(M) or D:all:30:0(M).S:00:0(M) is matched. False otherwise.</returns>
        public bool IsHalfHourDateTime(DateTime dtAnyTime)
        {
            // Milliseconds are not checked, so 10:30:00.500 still counts as a half-hour start.
            if(dtAnyTime.Minute==0 || dtAnyTime.Minute==30)
            {
                if(dtAnyTime.Second==0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Tests wether a passed DateTime is valid for a StartTimeSpanObject Endtime.
        /// It tests for a Minute part of either 29 or 59 and a Second part of 59. Only DateTime values with theese Minute and Second
        /// Parts are considered valid for StartTimeSpanObject Endtimes.
        /// </summary>
        /// <param name="dtAnyTime">DateTime to validate.</param>
        /// <returns>true, if Either D:all:00:0(M).S:29:5(M) or D:all:30:0(M).S:59:5(M) is matched. False otherwise.</returns>
        public bool IsHalfHourEndDateTime(DateTime dtAnyTime)
        {
            // An end time is the last whole second of a half hour, such as 9:29:59 or 9:59:59.
            if(dtAnyTime.Minute==29 || dtAnyTime.Minute==59)
            {
                if(dtAnyTime.Second==59)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Tests wether a matched TimeSpan DateTime are to be considered valid.
        /// This method tests for start and endtime to be not timespan.minValue, and that the endtime is not the same as the start time or lower.
        /// </summary>
        /// <param name="dtTimSpanStart">DateTime Object containing the start time.</param>
        /// <param name="dtTimeSpanEnd">DateTime Object containing the end time.</param>
        /// <returns>true if all checks pass. False Otherwise.</returns>
        public bool IsValidTimeSpan(DateTime dtTimSpanStart, DateTime dtTimeSpanEnd)
        {
            // DateTime.MinValue is treated as "not set", so a span with either bound unset is
            // invalid. An end equal to its start is also invalid.
            if(dtTimSpanStart==DateTime.MinValue || dtTimeSpanEnd==DateTime.MinValue)
            {
                return false;
            }
            if(dtTimeSpanEnd<=dtTimSpanStart)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Tells wether two StartTimeSpanObject time spans do overlap.
        /// </summary>
        public bool IsTimeSpanOverlapping(DateTime dtStart1, DateTime dtEnd1, DateTime dtStart2, DateTime dtEnd2)
        {
            // Spans that only touch do not overlap. For example, 9:00 to 10:00 and 10:00 to 11:00
            // return false.
            if(dtEnd1<=dtStart2 || dtStart1>=dtEnd2)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        ///   Converts a DateTime containing timespans with Endtime specification (9:59:59PM) to a
        ///   DateTime containing timespans with StartTimeSpanObject specification (10:00PM)
        /// </summary>
        public DateTime HalfHourEndToHalfHour(DateTime dtAnyDate)
        {
            // DateTime.MinValue passes through unchanged as the "not set" value, instead of
            // raising HalfHourTimeException.
            if(dtAnyDate==DateTime.MinValue)
            {
                return dtAnyDate;
            }
            if (!IsHalfHourEndDateTime(dtAnyDate))
            {
                throw new HalfHourTimeException("The passed DateTime is no HalfHourEnd date.");
            }

            // Adding one second turns an end time into the next start, for example 9:59:59 becomes
            // 10:00:00. The method HalfHourToHalfHourEnd below does the reverse.
            return dtAnyDate.AddSeconds(1);
        }

        /// <summary>
        ///   Converts a DateTime containing timespans with StartTimeSpanObject specification (9:00PM) to a
        ///   DateTime containing timespans with Endtime specification (8:59:59PM)
        /// </summary>
        public DateTime HalfHourToHalfHourEnd(DateTime dtAnyDate)
        {
            if(dtAnyDate==DateTime.MinValue)
            {
                return dtAnyDate;
            }

            if (!IsHalfHourDateTime(dtAnyDate))
            {
                throw new HalfHourTimeException("The passed DateTime is no HalfHour date.");
            }

            // Subtracting one second gives the end of the preceding half hour, for example 9:00:00
            // becomes 8:59:59.
            return dtAnyDate.Subtract(new TimeSpan(0,0,1));
        }


        /// <summary>
        /// Creates a new DateTime, leaving only the datepart (year,month,day), and filling the time part (hour,minute,second,millisecond)
        /// by zeros.
        /// </summary>
        /// <param name="dtAnyDate">DateTime to copy the day component from.</param>
        /// <returns>A new Datetime, containing the same values for the day component and zeros for the time component. </returns>
        public DateTime CopyDayComponent(DateTime dtAnyDate)
        {
            // The DateTime constructor creates the result with DateTimeKind.Unspecified, whatever
            // the Kind of the input.
            return new DateTime(dtAnyDate.Year,dtAnyDate.Month,dtAnyDate.Day);
        }


        /// <summary>
        /// Creates a new DateTime, leaving only the datepart (year,month,day), and filling the time part (hour,minute,second)
        /// by the passed values.
        /// </summary>
        /// <param name="dtAnyDate">DateTime to copy the day component from.</param>
        /// <returns>A new Datetime, containing the same values for the day component and the passed values for the time component. </returns>
        public DateTime CopyDayComponent(DateTime dtAnyDate, int nHour, int nMinute, int nSecond)
        {
            return new DateTime(dtAnyDate.Year, dtAnyDate.Month, dtAnyDate.Day, nHour, nMinute, nSecond);
        }



        /// <summary>
        /// Creates a new DateTime beinh composed of a date aqnd a time component.
        /// </summary>
        /// <returns>A new DateTime obejct representing a time on the specified date.</returns>
        public DateTime MergeDateAndTimeComponents(DateTime dtDateComponent, DateTime dtDateTimeComponent)
        {
            // The date comes from the first argument and hour, minute and second from the second.
            // Milliseconds are dropped.
            return new DateTime(dtDateComponent.Year, dtDateComponent.Month, dtDateComponent.Day, dtDateTimeComponent.Hour, dtDateTimeComponent.Minute, dtDateTimeComponent.Second);
        }

        public Dictionary<DayOfWeek, DateTime> GetWeekDatesAroundDate(DateTime dtAnyWeekDate)
        {


            /* CALCULATION FOR CALENDAR POSITION */
            int nDateDayOfWeekNumber = -1;

            // Each day is numbered by its distance from the culture's first day of the week, so
            // the first day is 0 and the last day is 6. Example: with Monday first, a Wednesday is
            // 2 and Sunday is 6, so the Sunday key gets 2-6 = -4, which is Wednesday plus 4 days.
            nDateDayOfWeekNumber = ((int)dtAnyWeekDate.DayOfWeek - (int)System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek + 7) % 7;

            /* --- END POSITION CALCULATION --- */

            /* CALCULATION FOR ALL DAYSOFWEEK STRUCTURED DATES AROUND THE PASSED DATE */
            Dictionary<DayOfWeek, DateTime> dctDateNames = new Dictionary<DayOfWeek, DateTime>();
            foreach(String strDayOfWeekName in Enum.GetNames(typeof(DayOfWeek)) )
            {
                DayOfWeek dayName = (DayOfWeek)Enum.Parse(typeof(DayOfWeek), strDayOfWeekName);

                /* CALCULATION FOR POSITION TO THE PASSED DATE */
                int nDayOfWeekNameNumber = -1;


                // The same numbering is applied to the target day, so both positions are on one
                // scale before the difference is taken.
                nDayOfWeekNameNumber = ((int)dayName - (int)System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek + 7) % 7;

                if(!dctDateNames.ContainsKey(dayName))
                {
                    // A negative difference means the target day lies later in the week than the
                    // passed date. Zero maps the passed date to itself. The time of day is kept on
                    // every entry.
                    int nDayDifference = (nDateDayOfWeekNumber)-nDayOfWeekNameNumber;

                    if(nDayDifference < 0)
                    {
                        dctDateNames.Add(dayName, dtAnyWeekDate.AddDays(Math.Abs(nDayDifference)));
                    }
                    else
                    {
                        dctDateNames.Add(dayName, dtAnyWeekDate.Subtract(new TimeSpan(Math.Abs(nDayDifference),0,0,0,0)));
                    }
                }
            }

            /* --- ASC SORTING --- */
            if(dctDateNames.Count == 0)
            {
                return dctDateNames;
            }

            // This assumes the dictionary enumerates in insertion order. Because insertion follows
            // Enum.GetNames (Sunday first), the first key is Sunday. When the culture's week also
            // starts on Sunday, the dictionary is already in calendar order.
            IEnumerator enmKeys = dctDateNames.GetEnumerator();
            enmKeys.MoveNext();

            if(((KeyValuePair<DayOfWeek, DateTime>)enmKeys.Current).Key == System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek)
            {
                return dctDateNames;
            }


            // Starting from the culture's first day, the remaining days are added in wrapping
            // order (6 is followed by 0) until all seven are present. Callers rely on enumeration
            // order to get the week in calendar order.
            int nCurrentLow = (int)System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            Dictionary<DayOfWeek, DateTime> dctNewSorted = new Dictionary<DayOfWeek, DateTime>();
            dctNewSorted.Add(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek, dctDateNames[System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek]);

            // Strategy: Name new dictionary num alloc in current culture style; if count(newdays <= count(dayofweek) then break;
            while(dctNewSorted.Count <7 )
            {
                nCurrentLow++;
                if(nCurrentLow > 6)
                {
                    nCurrentLow = 0;
                }

                DayOfWeek newSortedDayOfWeek = (DayOfWeek)Enum.ToObject(typeof(DayOfWeek), nCurrentLow);
                dctNewSorted.Add(newSortedDayOfWeek, dctDateNames[newSortedDayOfWeek]);
            }

            return dctNewSorted;
        }


        public List<DateTime> GetWeekDatesAroundDateList(DateTime dtAnyWeekDate)
        {
            List<DateTime> dates = new List<DateTime>();

            // The list order is the dictionary's enumeration order, so it follows the sorted order
            // built by GetWeekDatesAroundDate.
            IEnumerator enmValues = GetWeekDatesAroundDate(dtAnyWeekDate).GetEnumerator();
            while(enmValues.MoveNext())
            {
                dates.Add(((KeyValuePair<DayOfWeek, DateTime>)enmValues.Current).Value);
            }
            return dates;
        }

        public  List<DateTime> GetMonthDatesAroundDate(DateTime dtAnyMonthDate)
        {
            List<DateTime> lReturnList = new List<DateTime>();
            Dictionary<int, DateTime> dictMonthDates = new Dictionary<int,DateTime>();

            // Back:
            for(DateTime dtMonth=dtAnyMonthDate;(dtMonth = dtMonth.Subtract(new TimeSpan(1, 0, 0, 0))).Month==dtAnyMonthDate.Month;)
            {
                dictMonthDates.Add(dtMonth.Day, dtMonth);
            }

            // CurrentFirst and Forth:
            for(DateTime dtMonth=dtAnyMonthDate;(dtMonth=dtMonth.AddDays(1)).Month==dtAnyMonthDate.Month;)
            {
                dictMonthDates.Add(dtMonth.Day, dtMonth);
            }

            // AnyDate:
            dictMonthDates.Add(dtAnyMonthDate.Day, dtAnyMonthDate);

            // Convert to sorted list:
            int[] tDayNums = new int[dictMonthDates.Keys.Count];
            dictMonthDates.Keys.CopyTo(tDayNums,0);
            // Sorting the day numbers gives ascending dates. Every entry keeps the time of day of
            // the passed date.
            Array.Sort<int>(tDayNums);

            foreach(int n in tDayNums)
            {
                lReturnList.Add(dictMonthDates[n] );
            }

            return lReturnList;
        }

        public Dictionary<int, DateTime[]> GetYearDatesAroundDate(DateTime dtAnyYearDate)
        {
            Dictionary<int, DateTime[]> dictReturn = new Dictionary<int, DateTime[]>();
            Dictionary<int, DateTime[]> dictSorted = new Dictionary<int, DateTime[]>();

            DateTime dtYear = dtAnyYearDate;
            int nMonthPointer = dtAnyYearDate.Month;

            // BackFill:
            while((dtYear = dtYear.Subtract(new TimeSpan(1,0,0,0))).Year == dtAnyYearDate.Year)
            {
                if(dtYear.Month==nMonthPointer-1)
                {
                    nMonthPointer = dtYear.Month;
                    dictReturn.Add(nMonthPointer, GetMonthDatesAroundDate(dtYear).ToArray());
                }
            }

            dtYear = dtAnyYearDate;
            nMonthPointer = dtAnyYearDate.Month;

            // ForthFill:
            while((dtYear = dtYear.AddDays(1)).Year == dtAnyYearDate.Year)
            {
                if(dtYear.Month==nMonthPointer+1)
                {
                    nMonthPointer = dtYear.Month;
                    dictReturn.Add(nMonthPointer, GetMonthDatesAroundDate(dtYear).ToArray());
                }
            }

            // PointFill:
            dictReturn.Add(dtAnyYearDate.Month, GetMonthDatesAroundDate(dtAnyYearDate).ToArray());


            // DictionarySort:
            int[] tMonthNums = new int[dictReturn.Keys.Count];
            dictReturn.Keys.CopyTo(tMonthNums, 0);
            // The months are re-inserted in ascending order, so enumeration of dictSorted runs
            // January to December.
            Array.Sort(tMonthNums);

            foreach(int n in tMonthNums)
            {
                dictSorted.Add(n, dictReturn[n]);
            }

            return dictSorted;
        }

        public  List<DateTime> GetYearDatesAroundDateList(DateTime dtAnyYearDate)
        {
            List<DateTime> dtReturnList = new List<DateTime>();

            Dictionary<int, DateTime[]> dictYearDates = GetYearDatesAroundDate(dtAnyYearDate);
            int[] tMonthNums = new int[dictYearDates.Keys.Count];
            dictYearDates.Keys.CopyTo(tMonthNums, 0);

            // The order comes from the key order of the dictionary returned by
            // GetYearDatesAroundDate, which is ascending by month.
            foreach(int n in tMonthNums)
            {
                dtReturnList.AddRange(dictYearDates[n]);
            }

            return dtReturnList;
        }
    }
}
