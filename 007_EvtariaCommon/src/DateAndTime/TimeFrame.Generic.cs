using System;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.Common.DateAndTime
{
    //With <T> you can store anything but not in different Types of Lists as you do with Non-Generics
    public class TimeFrame<T> : TimeFrame
    {
        /// <summary>
        /// This hides the base Tag but reads and writes the base property. The constructors and CreateTimeFrame
        /// store the tag in the base property, and code holding a plain TimeFrame reference sees
        /// only that one.
        /// </summary>
        public new T Tag { get { return base.Tag == null ? default(T) : (T)base.Tag; } set { base.Tag = value; } }  //Any Class

        public TimeFrame() 
        : base(){ }

        public TimeFrame(DateTime dtStart, DateTime dtEnd) 
        : base(dtStart, dtEnd, default(T), 0)
        { }

        public TimeFrame(DateTime dtStart, DateTime dtEnd, T tag) 
        : base(dtStart, dtEnd, tag, 0)
        { }

        public TimeFrame(DateTime dtStart, DateTime dtEnd, T tag, int nType) 
        : base(dtStart, dtEnd, tag, nType)
        { }

        /// <summary>
        /// Creates an instance of the generic time frame
        /// </summary>
        /// <param name="dtStart"></param>
        /// <param name="dtEnd"></param>
        /// <param name="objTag"></param>
        /// <param name="nType"></param>
        /// <returns></returns>
        protected override TimeFrame CreateTimeFrame(DateTime dtStart, DateTime dtEnd, object objTag, int nType)
        {
            // objTag comes from the base Tag. The cast throws when it holds something other than a
            // T; null becomes default(T).
            return new TimeFrame<T>(dtStart, dtEnd, objTag == null ? default(T) : (T)objTag, nType);
        }

        /// <summary>
        /// returns the Intersection time of 2 TimeFrames
        /// </summary>
        /// <param name="compareToTimeFrame"></param>
        /// <returns></returns>
        public new TimeFrame<T> Union(TimeFrame<T> compareToTimeFrame)
        {
            // Null when the frames do not overlap.
            return base.Union(compareToTimeFrame) as TimeFrame<T>;
        }

        /// <summary>
        /// Returns all Timeframes that belong to the first Timeframe but not to the second, minus the intersections
        /// </summary>
        /// <param name="compareToTimeFrame"></param>
        /// <returns></returns>
        public List<TimeFrame<T>> ExceptIn(TimeFrame<T> compareToTimeFrame)
        {
            // The cast holds because the pieces come from this instance's CreateTimeFrame.
            return base.ExceptIn(compareToTimeFrame).Cast<TimeFrame<T>>().ToList();
        }

        public new static List<TimeFrame<T>> ExceptIn(List<TimeFrame<T>> listTimeFrames, List<TimeFrame<T>> listTimeFramesToExclude)
        {
            // Every returned frame is either an input frame or a piece made by an input frame's
            // CreateTimeFrame, so all of them cast back to TimeFrame<T>. Merged exclusions are
            // plain TimeFrame objects, but they are never returned.
            return (TimeFrame.ExceptIn(listTimeFrames.Cast<TimeFrame>().ToList(), listTimeFramesToExclude.Cast<TimeFrame>().ToList())).Cast<TimeFrame<T>>().ToList();
        }
    }
}
