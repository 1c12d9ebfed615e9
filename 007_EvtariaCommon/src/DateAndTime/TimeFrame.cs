/*
 * Models a span between two DateTimes that carries a free Tag and an integer Type, with overlap
 * and subtraction arithmetic, culture-formatted text and parsing. Union and the single-frame
 * ExceptIn build every result through the virtual CreateTimeFrame, so an instance of a subclass
 * such as TimeFrame<T> gets results of its own type. The list forms of ExceptIn pass to the List
 * extension in TimeFrameConversion, which calls the single-frame ExceptIn for each pair. Equality
 * ignores Tag, and the list subtraction uses that equality to tell whether an exclusion changed a
 * frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Common.Helper;

namespace Evtaria.Common.DateAndTime
{
    public class TimeFrame
    {
        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        /// <summary>
        /// Not part of Equals or GetHashCode; Union and ExceptIn copy it onto the frames they
        /// produce.
        /// </summary>
        public object Tag { get; set; }  //Any Object

        public int Type { get; set; }    //Any Int

        public TimeFrame() { }

        public TimeFrame(DateTime dtStart, DateTime dtEnd): this(dtStart, dtEnd, null, 0) 
        {}

        public TimeFrame(DateTime dtStart, DateTime dtEnd, object objTag): this(dtStart, dtEnd, objTag, 0) 
        { }

        /// <summary>
        /// Copies only Start and End; Tag becomes null and Type 0, so the copy equals the source
        /// only when the source's Type is 0.
        /// </summary>
        public TimeFrame(TimeFrame timeFrame) : this(timeFrame.Start, timeFrame.End, null, 0)
        { }

        public TimeFrame(DateTime dtStart, DateTime dtEnd, object objTag, int nType) 
        {
            Start = dtStart;
            End = dtEnd;
            Tag = objTag;
            Type = nType;
        }

        /// <summary>
        /// Frames with different tags but the same Start, End and Type compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) { return false; }
            if (!(obj is TimeFrame)) { return false; }
            TimeFrame compare = obj as TimeFrame;
            if (this.Start.Equals(compare.Start)) //Started at the same time
            {
                if (this.End.Equals(compare.End))
                {
                    return this.Type.Equals(compare.Type);   //Timeframe with the same Type
                }
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Sums the same three fields Equals compares, so equal frames give equal hashes.
            return this.Start.GetHashCode() + this.End.GetHashCode() + this.Type.GetHashCode();
        }

        /// <summary>
        /// Creates an object with the same type as the calling object
        /// Is able to overirde in subclass to return an indentical instance
        /// </summary>
        /// <param name="dtStart"></param>
        /// <param name="dtEnd"></param>
        /// <param name="objTag"></param>
        /// <param name="nType"></param>
        /// <returns></returns>
        protected virtual TimeFrame CreateTimeFrame(DateTime dtStart, DateTime dtEnd, object objTag, int nType)
        {
            // The base result is a plain TimeFrame; TimeFrame<T> overrides this so Union and
            // ExceptIn return generic instances that its wrappers can cast.
            return new TimeFrame() { Start = dtStart, End = dtEnd, Tag = objTag, Type = nType};
        }

        /// <summary>
        /// returns the Intersection time of 2 TimeFrames
        /// </summary>
        /// <param name="compareToTimeFrame"></param>
        /// <returns></returns>
        public TimeFrame Union(TimeFrame compareToTimeFrame)
        {
            // Takes the later start and the earlier end, which is the overlap: 09:00-12:00 against
            // 10:00-14:00 gives 10:00-12:00, with this frame's Tag and Type.
            DateTime dtStart = (compareToTimeFrame.Start > this.Start) ? compareToTimeFrame.Start : this.Start;
            DateTime dtEnd = (compareToTimeFrame.End < this.End) ? compareToTimeFrame.End : this.End;
            // Disjoint frames, and frames that only touch such as 09:00-10:00 and 10:00-11:00,
            // have no overlap and yield null.
            if (dtEnd <= dtStart) { return null; }
            return CreateTimeFrame(dtStart, dtEnd, this.Tag, this.Type);
        }

        public List<TimeFrame> ExceptIn(List<TimeFrame> listTimeFramesToExclude)
        {
            // Resolves to the static list overload, which runs the TimeFrameConversion extension
            // with this frame as the only entry.
            return ExceptIn(new List<TimeFrame>() { this }, listTimeFramesToExclude);
        }

        /// <summary>
        /// Returns all Timeframes that belong to the first Timeframe but not to the second, minus the intersections
        /// </summary>
        /// <param name="compareToTimeFrame"></param>
        /// <returns></returns>
        public List<TimeFrame> ExceptIn(TimeFrame compareToTimeFrame)
        {
            // The four sorted boundaries cut the timeline into three consecutive segments, and a
            // segment is kept when it overlaps this frame but not compareToTimeFrame. For
            // 08:00-12:00 minus 10:00-11:00 the points are 08, 10, 11, 12, giving 08-10 (kept),
            // 10-11 (inside the other, dropped) and 11-12 (kept).
            List<TimeFrame> listTotalResult = new List<TimeFrame>();
            //put all times in between in a list (order is import!)
            List<DateTime> listDates = new List<DateTime>();
            listDates.Add(Start);
            listDates.Add(End);
            listDates.Add(compareToTimeFrame.Start);
            listDates.Add(compareToTimeFrame.End);
            // Repeated boundaries give zero-length segments, which Union turns into null, so they
            // are never kept.
            listDates.Sort();

            //define the intersecting time frames first
            for (int i = 0; i < listDates.Count - 1; i++)
            {
                DateTime start = listDates[i];
                DateTime end = listDates[i + 1];

                TimeFrame thisPart = CreateTimeFrame(start, end, this.Tag, this.Type);
                var u1 = this.Union(thisPart);
                var u2 = compareToTimeFrame.Union(thisPart);
                // With no overlap the result is one piece equal to this frame (08:00-09:00 minus
                // 10:00-11:00 keeps 08-09 only); when compareToTimeFrame covers this frame fully
                // the list is empty.
                if (u1 != null && u2 == null)
                {
                    listTotalResult.Add(thisPart);
                }
            }
            return listTotalResult;
        }

        public static List<TimeFrame> ExceptIn(List<TimeFrame> listTimeFrames, List<TimeFrame> listTimeFramesToExclude)
        {
            // Runs the List extension in TimeFrameConversion, which leaves both input lists
            // unmodified.
            return listTimeFrames.ExceptIn(listTimeFramesToExclude);
        }

        /// <summary>
        /// Moves Start and End from one time zone into the other. MinValue and MaxValue, which
        /// stand for an open end, stay as they are.
        /// </summary>
        public void ChangeTimezone(TimeZoneInfo timeZoneFrom, TimeZoneInfo timeZoneTo)
        {
            Start = ChangeTimezone(Start, timeZoneFrom, timeZoneTo);
            End = ChangeTimezone(End, timeZoneFrom, timeZoneTo);
        }

        private static DateTime ChangeTimezone(DateTime dt, TimeZoneInfo timeZoneFrom, TimeZoneInfo timeZoneTo)
        {
            if (dt == DateTime.MinValue || dt == DateTime.MaxValue) { return dt; }
            // Kind Unspecified lets ConvertTime read the value as wall-clock time in timeZoneFrom,
            // since a Utc or Local Kind that does not match timeZoneFrom makes it throw. A time
            // that does not exist in timeZoneFrom, such as one skipped by a daylight-saving
            // switch, still throws.
            return TimeZoneInfo.ConvertTime(DateTime.SpecifyKind(dt, DateTimeKind.Unspecified), timeZoneFrom, timeZoneTo);
        }

        public bool IsValid()
        {
            // Zero-length frames count as valid; only a Start later than End fails.
            return this.Start.CompareTo(this.End) <= 0;
        }

        public override string ToString()
        {
            return string.Format("{0} - {1}", Start, End);
        }

        public string ToString(string strFormat)
        {
            return string.Format("{0} - {1}", Start.ToString(strFormat), End.ToString(strFormat));
        }

        public string ToShortDateString()
        {
            return string.Format("{0} - {1}", Start.ToShortDateString(), End.ToShortDateString());
        }

        public string ToLongDateString()
        {
            return string.Format("{0} - {1}", Start.ToLongDateString(), End.ToLongDateString());
        }

        public string ToShortTimeString()
        {
            return string.Format("{0} - {1}", Start.ToShortTimeString(), End.ToShortTimeString());

        }

        public string ToLongTimeString()
        {
            return string.Format("{0} - {1}", Start.ToLongTimeString(), End.ToLongTimeString());
        }

        public string ToShortDateTimeString()
        {
            return string.Format("{0} {1} - {2} {3}", Start.ToShortDateString(), Start.ToShortTimeString(),
                End.ToShortDateString(), End.ToShortTimeString());
        }

        public string ToLongDateTimeString()
        {
            return string.Format("{0} {1} - {2} {3}", Start.ToLongDateString(), Start.ToLongTimeString(),
                End.ToLongDateString(), End.ToLongTimeString());
        }

        /// <summary>
        /// Returns only Date for End if Date is equal to Start
        /// </summary>
        /// <returns></returns>
        public string ToDateTimeString()
        {
            // When both ends fall on the same short date the end shows only its time, as in "date
            // 08:00 - 10:00"; otherwise both ends show date and time.
            string strStartDate = Start.ToShortDateString() + " " + Start.ToShortTimeString();
            string strEndDate = End.ToShortDateString() + " " + End.ToShortTimeString();
            if (Start.ToShortDateString() == End.ToShortDateString())
            {
                strEndDate = End.ToShortTimeString();
            }

            return string.Format("{0} - {1}", strStartDate, strEndDate);
        }

        /// <summary>
        /// Returns for Date only the ShortDate and if Date has no Time the time is not part of the returning string
        /// </summary>
        /// <returns></returns>
        public string ToShortString()
        {
            string strStart = Start.ToShortDateString() + " " + Start.ToShortTimeString();
            string strEnd = End.ToShortDateString() + " " + End.ToShortTimeString();

            // Cases in order: a zero-length frame at midnight shows just its date, any other
            // zero-length frame shows date and time once, a same-day frame shows "date time -
            // time", and frames over several days drop the times and show two dates.
            if (Start.Equals(End))
            {
                // Milliseconds are not checked, so a value a few milliseconds past midnight still
                // counts as midnight.
                if (Start.Hour == 0 && Start.Minute == 0 && Start.Second == 0) { return Start.ToShortDateString(); }
            }

            if (Start.Equals(End)) { return strStart; }

            if (Start.ToShortDateString() == End.ToShortDateString())
            {
                strEnd = End.ToShortTimeString();
            }
            else
            {
                strStart = Start.ToShortDateString();
                strEnd = End.ToShortDateString();
            }

            return string.Format("{0} - {1}", strStart, strEnd);
        }

        public static TimeFrame FromString(string strFrom, string strUntil)
        {
            try
            {
                // Both ends parse with the current culture; any failure, null input included,
                // returns null instead of throwing. The result has no Tag and Type 0.
                DateTime dtStart = DateTime.Parse(strFrom);
                DateTime dtEnd = DateTime.Parse(strUntil);
                return new TimeFrame(dtStart, dtEnd);
            }
            catch (Exception) { return null; }
        }

        public static TimeFrame FromString(string strTimeFrame)  //06.05.2009 - 10.10.2009
        {
            if (string.IsNullOrEmpty(strTimeFrame)) { return null; }
            // The separator must be the middle dash of an odd count: a single dash is used
            // directly, and with more dashes the search moves nCount / 2 dashes further on. Two
            // dates with two dashes each plus the separator give five dashes, and two steps move
            // from the first dash to the third.
            int nCount = strTimeFrame.Count(c => c == '-');
            if ((nCount % 2) == 0) { return null; } //Must be uneven
            int nSeperatorIndex = strTimeFrame.IndexOf('-');
            if (nCount > 2) { for (int t = 0; t < nCount / 2; t++) { nSeperatorIndex = strTimeFrame.IndexOf('-', nSeperatorIndex + 1); } } //because of negative GMT timezone time look to the middle!!!  GMT-3:00 - GMT-4:30
            // The text on each side of the chosen dash is trimmed and parsed with the current
            // culture; any failure returns null.
            string strFrom = strTimeFrame.Substring(0, nSeperatorIndex).Trim();
            string strUntil = strTimeFrame.Substring(nSeperatorIndex + 1).Trim();
            try
            {
                DateTime dtStart = DateTime.Parse(strFrom);
                DateTime dtEnd = DateTime.Parse(strUntil);
                return new TimeFrame(dtStart, dtEnd);
            }
            catch (Exception) { return null; }
        }
    }
}
