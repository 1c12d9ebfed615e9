/*
 * Extension methods over List<TimeFrame> that sweep the timeline and subtract frames.
 * ToTimeInstances turns each frame into a start and an end instant ordered by time, and FillGaps
 * walks such instants to find stretches with no open frame and adds filler frames there. ExceptIn
 * subtracts a list of exclusions from a list of frames by calling TimeFrame.ExceptIn on each pair
 * and splicing the resulting pieces back in.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.Common.DateAndTime
{
    public static class TimeFrameConversion
    {
        /// <summary>
        /// Changes the caller's list in place, appending gap frames with Tag null and Type nType.
        /// Frames 08-09 and 11-12 in a window 07-13 give gaps 07-08, 09-11 and 12-13. Gaps are
        /// found between any consecutive instants with no frame open, so frames outside
        /// dtStart..dtEnd can add gaps outside that window too.
        /// </summary>
        public static void FillGaps(this List<TimeFrame> listTimeFrames, int nType, DateTime dtStart, DateTime dtEnd)
        {
            List<TimeFrameInstant> listTimes = listTimeFrames.ToTimeInstances();
            // These window bounds carry no TimeFrame, so they add times where a gap can start or
            // end but never change the open set.
            listTimes.Add(new TimeFrameInstant() { Time = dtStart, IsStart = true });
            listTimes.Add(new TimeFrameInstant() { Time = dtEnd, IsStart = false });
            List<TimeFrame> listTimeFramesResult = new List<TimeFrame>();
            List<TimeFrame> listTimeFramesNotEmptyYet = new List<TimeFrame>();
            // Grouping by time applies all starts and ends at one moment before the gap check, so
            // a frame ending exactly when another starts leaves no gap.
            var byTime = (from t in listTimes
                          group t by t.Time into tg
                          orderby tg.Key
                          select tg).ToList();
            foreach (var timeGroup in byTime)
            {
                foreach (var timeFrameInstant in (timeGroup as IEnumerable<TimeFrameInstant>).ToList())
                {
                    if (timeFrameInstant.TimeFrame == null) { continue; }
                    if (timeFrameInstant.IsStart) { listTimeFramesNotEmptyYet.Add(timeFrameInstant.TimeFrame); }
                    else { listTimeFramesNotEmptyYet.Remove(timeFrameInstant.TimeFrame); }
                }
                if (listTimeFramesNotEmptyYet.Count == 0)
                {
                    // A gap runs to the next later instant of any kind; after the last time there
                    // is none, so no gap follows it.
                    var timeFrameInstantNextItem = listTimes.Where(t => t.Time > timeGroup.Key).OrderBy(t => t.Time).FirstOrDefault();
                    if (timeFrameInstantNextItem != null)
                    {
                        listTimeFramesResult.Add(new TimeFrame(timeGroup.Key, timeFrameInstantNextItem.Time, null, nType));
                    }
                }
            }
            listTimeFrames.AddRange(listTimeFramesResult);
            // List.Sort is not stable, so frames with equal Start may end up in any order.
            listTimeFrames.Sort((t1, t2) => { return t1.Start.CompareTo(t2.Start); });
        }

        public static List<TimeFrameInstant> ToTimeInstances(this List<TimeFrame> listTimeFrames)
        {
            List<TimeFrameInstant> listTimeFrameInstances = new List<TimeFrameInstant>();
            foreach (TimeFrame tf in listTimeFrames)
            {
                listTimeFrameInstances.Add(new TimeFrameInstant() { Time = tf.Start, IsStart = true, TimeFrame = tf });
                listTimeFrameInstances.Add(new TimeFrameInstant() { Time = tf.End, IsStart = false, TimeFrame = tf });
            }

            // OrderBy is stable, so a zero-length frame's start instant still comes before its end
            // instant.
            listTimeFrameInstances = (from t in listTimeFrameInstances
                                      orderby t.Time
                                      select t).ToList();
            return listTimeFrameInstances;
        }

        /// <summary>
        /// Returns a new list; listTimeFrames is left as it is, and the exclusions are worked on as
        /// a sorted copy.
        /// </summary>
        public static List<TimeFrame> ExceptIn(this List<TimeFrame> listTimeFrames, List<TimeFrame> listTimeFramesToExclude)
        {
            listTimeFramesToExclude = (from t in listTimeFramesToExclude
                                       orderby t.Start
                                       select t).ToList();
            // Exclusions that touch exactly, End equal to the next Start, merge into one new frame
            // with the first one's Type and Tag. Decrementing the index lets the merged frame take
            // in a further neighbour, so 08-09, 09-10 and 10-11 become 08-11. Overlapping
            // exclusions stay separate.
            for(int nExcludeIndex = 0; nExcludeIndex < listTimeFramesToExclude.Count; nExcludeIndex++)
            {
                if (nExcludeIndex + 1 < listTimeFramesToExclude.Count)
                {
                    var tfExclude1 = listTimeFramesToExclude[nExcludeIndex];
                    var tfExclude2 = listTimeFramesToExclude[nExcludeIndex + 1];
                    if (tfExclude1.End.Equals(tfExclude2.Start))
                    {
                        var tfNew = new TimeFrame() { Start = tfExclude1.Start, End = tfExclude2.End, Type = tfExclude1.Type, Tag = tfExclude1.Tag };
                        listTimeFramesToExclude[nExcludeIndex] = tfNew;
                        listTimeFramesToExclude.RemoveAt(nExcludeIndex + 1);
                        nExcludeIndex--;
                    }
                }
            }

            List<TimeFrame> listTotalResult = new List<TimeFrame>(listTimeFrames);
            for (int nIndex = 0; nIndex < listTotalResult.Count; nIndex++)
            {
                TimeFrame tfBase = listTotalResult[nIndex];
                foreach (var tfExclude in listTimeFramesToExclude)
                {
                    // Each frame is tested against the exclusions in Start order until one of them
                    // changes it.
                    var listExceptedTimeFrameFromThisTimeFrame = tfBase.ExceptIn(tfExclude);
                    if (listExceptedTimeFrameFromThisTimeFrame.Count == 0)
                    {
                        //nothing left, delete
                        listTotalResult.RemoveAt(nIndex);
                        // After the removal, the loop's increment brings nIndex back to this
                        // index, which now holds the next frame.
                        nIndex--;
                        break;
                    }
                    else if (listExceptedTimeFrameFromThisTimeFrame.Count == 1 && listExceptedTimeFrameFromThisTimeFrame[0].Equals(tfBase))
                    {
                        //nothing taken away
                    }
                    else
                    {
                        // Trace: a frame at index 2 split into two pieces puts them at 2 and 3 and
                        // leaves nIndex at 4; subtracting 3 gives 1, the loop's increment gives 2,
                        // and the first piece is tested against all exclusions from the start.
                        listTotalResult.RemoveAt(nIndex);
                        foreach (var tfExceptedProduced in listExceptedTimeFrameFromThisTimeFrame)
                        {
                            listTotalResult.Insert(nIndex, tfExceptedProduced);
                            nIndex++;
                        }
                        // Back to the first piece, so the pieces meet every exclusion in turn.
                        nIndex -= listExceptedTimeFrameFromThisTimeFrame.Count + 1;
                        break;
                    }
                }
            }
            return listTotalResult;
        }
    }

    /// <summary>
    /// One end point of a frame for the sweep; TimeFrame is null for the window bounds FillGaps
    /// adds.
    /// </summary>
    public class TimeFrameInstant
    {
        public DateTime Time { get; set; }
        public bool IsStart { get; set; }
        public bool IsEnd { get { return !IsStart; } }
        public object Tag { get; set; }
        public TimeFrame TimeFrame { get; set; }

        public override string ToString()
        {
            return string.Format("{0}(IsStart:{1},IsEnd:{2})", Time, IsStart, IsEnd);
        }
    }

    public class TimeFrameInstant<T> : TimeFrameInstant
    {
        /// <summary>
        /// Has its own storage hiding the base Tag, so code holding a plain TimeFrameInstant
        /// reference reads the separate base property.
        /// </summary>
        public new T Tag { get; set; }
    }
}
