/*
 * Models a weekly time window as either one continuous span from a start weekday and time to an
 * end weekday and time, or a daily time range repeated over a range of weekdays, and converts
 * between the two forms. Spans are compared and merged as seconds counted from the start of the
 * week, after MakeDayRangeComparable aligns two frames. The two Combine… methods convert every
 * input to one form, then pass the pieces one at a time to CombineOrAdd, which calls Combine until
 * nothing more merges. Conversions to and from TimeFramesPerDay shift day indices by one and store
 * times as seconds.
 */
using Evtaria.DataAccess.EA.Database;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls.WebParts;

/// <summary>
/// An end time with 59 seconds is read as ending one second later, so 23:59:59 marks the end of a
/// day; IsFullTime and ToString both rely on this.
/// </summary>
[Serializable]
public class TimeFrameInfo
{
  /// <summary>
  /// 0 == Sunday 
  /// </summary>
  public int WeekdayStart { get; set; }
  /// <summary>
  /// 0 == Sunday 
  /// </summary>
  public int WeekdayEnd { get; set; }
  public TimeSpan TimeStart { get; set; }
  public TimeSpan TimeEnd { get; set; }
  /// <summary>
  /// Only code in this class can set this; the constructor defaults it to the continuous form, and
  /// the factory and conversion methods overwrite it.
  /// </summary>
  public TimeFrameInfoTypes Type { get; private set; }
  /// <summary>
  /// Position of the start in seconds from the start of the week, e.g. Tuesday (2) at 08:00 gives 2
  /// * 86400 + 28800 = 201600; TotalSecondsEnd works the same way, and an end below the start means
  /// the span wraps past the end of the week.
  /// </summary>
  private int TotalSecondsStart
  {
    get
    {
      return this.WeekdayStart * 24 * 3600 + (int)this.TimeStart.TotalSeconds;
    }
  }
  private int TotalSecondsEnd
  {
    get
    {
      return this.WeekdayEnd * 24 * 3600 + (int)this.TimeEnd.TotalSeconds;
    }
  }

  public TimeFrameInfo()
  {
    this.Type = TimeFrameInfoTypes.TimeFrameOverAllDays;
  }

  /// <summary>
  /// Builds a per-day frame from a stored record, taking one from its day indices and reading its
  /// begin and end as seconds of the day; ToTimeFramesPerDay is the inverse.
  /// </summary>
  public static TimeFrameInfo FromTimeFramesPerDay(TimeFramesPerDay tfPerDay)
  {
    return new TimeFrameInfo()
    {
      Type = TimeFrameInfoTypes.TimeFramePerDay,
      WeekdayStart = tfPerDay.FirstDayIndex - 1,
      WeekdayEnd = tfPerDay.LastDayIndex - 1,
      TimeStart = TimeSpan.FromSeconds(tfPerDay.TimePerDayBegin),
      TimeEnd = TimeSpan.FromSeconds(tfPerDay.TimePerDayEnd)
    };
  }

  /// <summary>
  /// Returns true only when one frame starts strictly before the other and ends strictly inside it.
  /// Frames that are equal, nested or only touch at an edge return false, as does any pair where
  /// either frame is full time; frames of different types throw NotSupportedException.
  /// </summary>
  public bool IsOverlappingWith(TimeFrameInfo tfInfo)
  {
    if (this.Type != tfInfo.Type)
    {
      throw new NotSupportedException("Type of TimeFrameInfo must be the same as this type");
    }

    if (this.IsFullTime() || tfInfo.IsFullTime())
    {
      return false;
    }

    // Clones are passed on because MakeDayRangeComparable changes the weekdays of its arguments,
    // so this and tfInfo stay unchanged.
    TimeFrameInfo tfNew = this.Clone();
    TimeFrameInfo tfOld = tfInfo.Clone();

    MakeDayRangeComparable(tfNew, tfOld);

    var dayStart1 = tfNew.WeekdayStart;
    var dayEnd1 = tfNew.WeekdayEnd;
    var dayStart2 = tfOld.WeekdayStart;
    var dayEnd2 = tfOld.WeekdayEnd;

    if (this.Type == TimeFrameInfoTypes.TimeFrameOverAllDays)
    {
      // Day numbers come from the aligned clones, while times come from the originals, which Clone
      // leaves equal.
      var s1 = dayStart1 * 24 * 3600 + (int)this.TimeStart.TotalSeconds;
      var e1 = dayEnd1 * 24 * 3600 + (int)this.TimeEnd.TotalSeconds;
      var s2 = dayStart2 * 24 * 3600 + (int)tfInfo.TimeStart.TotalSeconds;
      var e2 = dayEnd2 * 24 * 3600 + (int)tfInfo.TimeEnd.TotalSeconds;

      if (s1 < s2 && e1 > s2 && e1 < e2)
      {
        return true;
      }
      else if (s1 > s2 && s1 < e2 && e1 > e2)
      {
        return true;
      }
      return false;
    }
    else
    {
      // Per-day frames can overlap only if their day ranges share a day; after that the same
      // crossing test is applied to the times of day alone.
      if (dayEnd1 < dayStart2 || dayEnd2 < dayStart1)
      {
        return false;
      }

      if (this.TimeStart.CompareTo(tfInfo.TimeStart) < 0 &&
         this.TimeEnd.CompareTo(tfInfo.TimeStart) > 0 && this.TimeEnd.CompareTo(tfInfo.TimeEnd) < 0)
      {
        return true;
      }
      else if (this.TimeStart.CompareTo(tfInfo.TimeStart) > 0 && this.TimeStart.CompareTo(tfInfo.TimeEnd) < 0 &&
         this.TimeEnd.CompareTo(tfInfo.TimeEnd) > 0)
      {
        return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Changes both arguments so their spans compare as plain number ranges. A frame whose end falls
  /// before its start in the week gets seven added to its end day, e.g. Saturday 22:00 to Sunday
  /// 02:00 becomes days 6 to 7. A frame that ends on or before the other's start day is then moved
  /// a week later, start and end together, when the seconds comparison finds it lies nearer the
  /// other frame that way.
  /// </summary>
  private static void MakeDayRangeComparable(TimeFrameInfo tfInfo1, TimeFrameInfo tfInfo2)
  {
    if (tfInfo1.TotalSecondsStart > tfInfo1.TotalSecondsEnd)
    {
      tfInfo1.WeekdayEnd += 7;
    }

    if (tfInfo2.TotalSecondsStart > tfInfo2.TotalSecondsEnd)
    {
      tfInfo2.WeekdayEnd += 7;
    }

    if (tfInfo2.WeekdayEnd <= tfInfo1.WeekdayStart &&
       (tfInfo2.WeekdayStart + 7) * 24 * 3600 + (int)tfInfo2.TimeStart.TotalSeconds + 7 - tfInfo1.TotalSecondsEnd < tfInfo1.TotalSecondsStart - tfInfo2.TotalSecondsEnd)
    {
      tfInfo2.WeekdayStart += 7;
      tfInfo2.WeekdayEnd += 7;
    }

    if (tfInfo1.WeekdayEnd <= tfInfo2.WeekdayStart &&
       (tfInfo1.WeekdayStart + 7) * 24 * 3600 + (int)tfInfo1.TimeStart.TotalSeconds + 7 - tfInfo2.TotalSecondsEnd < tfInfo2.TotalSecondsStart - tfInfo1.TotalSecondsEnd)
    {
      tfInfo1.WeekdayStart += 7;
      tfInfo1.WeekdayEnd += 7;
    }
  }

  /// <summary>
  /// Combines two TimeFrameInfo - this TimeFrameInfo is changes on each trigger with tfInfo
  /// </summary>
  /// <returns>false if time frame infos could not be combined</returns>
  private bool Combine(TimeFrameInfo tfInfo)
  {
    // Tries to merge tfInfo into this frame and changes this in place. Returns true when tfInfo is
    // now covered by this; on false, this is left as it was. Frames of different types never
    // merge.
    if (this.Type != tfInfo.Type)
    {
      return false;
    }

    // The aligned clones decide day positions, while the time comparisons below use the unshifted
    // originals.
    TimeFrameInfo tfValue = this.Clone();
    TimeFrameInfo tfNew = tfInfo.Clone();

    MakeDayRangeComparable(tfValue, tfNew);

    var dayStart1 = tfValue.WeekdayStart;
    var dayEnd1 = tfValue.WeekdayEnd;
    var dayStart2 = tfNew.WeekdayStart;
    var dayEnd2 = tfNew.WeekdayEnd;

    if (this.Type == TimeFrameInfoTypes.TimeFramePerDay)
    {
      // tfInfo covers the same days or more, and its hours enclose this frame's hours, so this
      // takes over all of tfInfo's values.
      if (dayStart2 <= dayStart1 && dayEnd2 >= dayEnd1)
      {
        if (tfInfo.TimeStart.CompareTo(this.TimeStart) <= 0 &&
            tfInfo.TimeEnd.CompareTo(this.TimeEnd) >= 0)
        {
          this.WeekdayStart = tfInfo.WeekdayStart;
          this.WeekdayEnd = tfInfo.WeekdayEnd;
          this.TimeStart = tfInfo.TimeStart;
          this.TimeEnd = tfInfo.TimeEnd;

          return true;
        }
      }
      // tfInfo lies within this frame's days; it is absorbed only if its hours also fit, otherwise
      // the frames stay separate.
      if (dayStart2 >= dayStart1 && dayEnd2 <= dayEnd1)
      {
        if (tfInfo.TimeStart.CompareTo(this.TimeStart) >= 0 &&
            tfInfo.TimeEnd.CompareTo(this.TimeEnd) <= 0)
        {
          return true;
        }

        return false;
      }

      // With identical hours, day ranges that overlap or sit next to each other join. Example:
      // this is Tuesday to Thursday (2 to 4) and tfInfo is Monday (1 to 1); 1 < 2 and 1 + 1 >= 2,
      // so this becomes Monday to Thursday.
      if (tfInfo.TimeStart.Equals(this.TimeStart) && tfInfo.TimeEnd.Equals(this.TimeEnd))
      {
        if (dayStart2 < dayStart1 && dayEnd2 + 1 >= dayStart1)
        {
          this.WeekdayStart = tfInfo.WeekdayStart;
          return true;
        }
        else if (dayEnd2 > dayEnd1 && dayStart2 <= dayEnd1 + 1)
        {
          this.WeekdayEnd = tfInfo.WeekdayEnd;
          return true;
        }
      }
      return false;
    }

    /// Only TimeFrameOverAllDays at this point
    if (dayEnd2 < dayStart1)
    {
      /// Sunday after Saturday
      if (dayEnd2 == dayStart1 - 1 &&
         tfInfo.TimeEnd.Equals(new TimeSpan(23, 59, 59)) &&
         this.TimeStart.Equals(TimeSpan.Zero))
      {
      }
      else
      {
        return false;
      }
    }
    else if(dayEnd2 == dayStart1 && tfInfo.TimeEnd.Add(new TimeSpan(0, 0, 1)).CompareTo(this.TimeStart) < 0)
    {
      return false;
    }

    // Together with the checks above, this lets a merge go ahead only when the frames overlap or
    // touch: an end at 23:59:59 on the day before a 00:00 start, or a gap of at most one second on
    // the same day. Any wider gap returns false before this frame is changed.
    if (dayStart2 > dayEnd1)
    {
      /// Saturday before Sunday
      if (dayStart2 == dayEnd1 + 1 &&
         this.TimeEnd.Equals(new TimeSpan(23, 59, 59)) &&
         tfInfo.TimeStart.Equals(TimeSpan.Zero))
      {
      }
      else
      {
        return false;
      }
    }
    else if (dayStart2 == dayEnd1 && tfInfo.TimeStart.CompareTo(this.TimeEnd.Add(new TimeSpan(0, 0, 1))) > 0)
    {
      return false;
    }

    // tfInfo starts on or before this frame's start day, so the merge takes its start. If tfInfo's
    // start plus one week (604800 seconds) is not after this frame's end, the two cover a full
    // week and become day 0 00:00 to day 6 23:59:59.
    if (dayStart2 <= dayStart1)
    {
      if (tfNew.TotalSecondsStart + 7 * 24 * 3600 <= tfValue.TotalSecondsEnd)
      {
        this.WeekdayStart = 0;
        this.WeekdayEnd = 6;
        this.TimeStart = TimeSpan.Zero;
        this.TimeEnd = new TimeSpan(23, 59, 59);

        return true;
      }
      else
      {
        this.WeekdayStart = tfInfo.WeekdayStart;
        // On the same start day the earlier start time is kept; when tfInfo starts on an earlier
        // day, its start time is taken.
        if (dayStart2 >= dayStart1 && tfInfo.TimeStart.CompareTo(this.TimeStart) >= 0)
        {
        }
        else
        {
          this.TimeStart = tfInfo.TimeStart;
        }
      }
    }

    // Mirrors the start step for the end: the later end is kept, and an extent of a full week
    // becomes the whole week.
    if (dayEnd2 >= dayEnd1)
    {
      if (tfValue.TotalSecondsStart + 7 * 24 * 3600 <= tfNew.TotalSecondsEnd)
      {
        this.WeekdayStart = 0;
        this.WeekdayEnd = 6;
        this.TimeStart = TimeSpan.Zero;
        this.TimeEnd = new TimeSpan(23, 59, 59);

        return true;
      }
      else
      {
        this.WeekdayEnd = tfInfo.WeekdayEnd;
        if (dayEnd2 <= dayEnd1 && tfInfo.TimeEnd.CompareTo(this.TimeEnd) <= 0)
        {
        }
        else
        {
          this.TimeEnd = tfInfo.TimeEnd;
        }
      }
    }

    return true;
  }

  /// <summary>
  /// Merges tfInfo with list entries until no more merges apply. Each successful Combine changes
  /// the list entry, which is then removed and carried on as the new candidate. The scan restarts
  /// over a fresh array copy so the list can be edited during it, and the final candidate is
  /// appended.
  /// </summary>
  private static void CombineOrAdd(List<TimeFrameInfo> listTimeFrameInfos, TimeFrameInfo tfInfo)
  {
    bool isCombined = true;
    while (isCombined)
    {
      isCombined = false;
      foreach (TimeFrameInfo tfValue in listTimeFrameInfos.ToArray())
      {
        if (tfValue.Combine(tfInfo))
        {
          tfInfo = tfValue;
          isCombined = true;
          listTimeFrameInfos.Remove(tfValue);
          break;
        }
      }
    }

    if (!isCombined)
    {
      listTimeFrameInfos.Add(tfInfo);
    }
  }

  /// <summary>
  /// Converts every input to the continuous form and merges the results. A per-day frame that
  /// covers one day, or is full time, becomes one span. A frame over several days becomes one span
  /// per day, wrapping past the end of the week: Friday (5) to Monday (1) gives dayEnd 8 and days
  /// 5, 6, 0, 1. Those daily spans join only where Combine finds them touching at midnight.
  /// </summary>
  public static List<TimeFrameInfo> CombineTimeFrameInfosOverAllDays(List<TimeFrameInfo> tfInfos)
  {
    List<TimeFrameInfo> combinedTFInfos = new List<TimeFrameInfo>();
    foreach (TimeFrameInfo tfinfo in tfInfos)
    {
      TimeFrameInfo temp;
      if (tfinfo.Type == TimeFrameInfoTypes.TimeFrameOverAllDays)
      {
        temp = tfinfo.Clone();
        temp.Type = TimeFrameInfoTypes.TimeFrameOverAllDays;
        CombineOrAdd(combinedTFInfos, temp);
      }
      else if (tfinfo.WeekdayStart == tfinfo.WeekdayEnd || tfinfo.IsFullTime())
      {
        temp = tfinfo.Clone();
        temp.Type = TimeFrameInfoTypes.TimeFrameOverAllDays;
        CombineOrAdd(combinedTFInfos, temp);
      }
      else
      {
        var dayEnd = tfinfo.WeekdayEnd < tfinfo.WeekdayStart ? tfinfo.WeekdayEnd + 7 : tfinfo.WeekdayEnd;

        for (var day = tfinfo.WeekdayStart; day <= dayEnd; day++)
        {
          var currentDay = day % 7;
          temp = tfinfo.Clone();
          temp.WeekdayStart = currentDay;
          temp.WeekdayEnd = currentDay;
          temp.Type = TimeFrameInfoTypes.TimeFrameOverAllDays;
          CombineOrAdd(combinedTFInfos, temp);
        }
      }
    }
    return combinedTFInfos;
  }

  /// <summary>
  /// Splits each input into per-day pieces through ToTimeFrameInfosPerDay, then merges the pieces
  /// in order through CombineOrAdd.
  /// </summary>
  public static List<TimeFrameInfo> CombineTimeFrameInfosPerDay(List<TimeFrameInfo> tfInfos)
  {
    List<TimeFrameInfo> combinedTFInfos = new List<TimeFrameInfo>();
    foreach (TimeFrameInfo tfInfo in tfInfos)
    {
      foreach (TimeFrameInfo tfInfoPerDay in tfInfo.ToTimeFrameInfosPerDay())
      {
        CombineOrAdd(combinedTFInfos, tfInfoPerDay);
      }
    }

    return combinedTFInfos;
  }

  /// <summary>
  /// Full time yields one piece covering days 0 to 6 all day. A per-day frame, or a span inside a
  /// single day, is copied as it is. Any other span yields up to three pieces: the partial first
  /// day, the whole days between, and the partial last day.
  /// </summary>
  public List<TimeFrameInfo> ToTimeFrameInfosPerDay()
  {
    List<TimeFrameInfo> tfInfos = new List<TimeFrameInfo>();

    if (this.IsFullTime())
    {
      TimeFrameInfo tfInfo = new TimeFrameInfo()
      {
        Type = TimeFrameInfoTypes.TimeFramePerDay,
        WeekdayStart = 0,
        WeekdayEnd = 6,
        TimeStart = TimeSpan.Zero,
        TimeEnd = new TimeSpan(23, 59, 59)
      };
      tfInfos.Add(tfInfo);
      return tfInfos;
    }

    if (this.Type == TimeFrameInfoTypes.TimeFramePerDay ||
       (this.WeekdayStart == this.WeekdayEnd && this.TimeStart.CompareTo(this.TimeEnd) <= 0))
    {
      TimeFrameInfo tfInfo = this.Clone();
      tfInfo.Type = TimeFrameInfoTypes.TimeFramePerDay;
      tfInfos.Add(tfInfo);
      return tfInfos;
    }

    // Example: Monday (1) 18:00 to Thursday (4) 09:00 gives firstFullDay 2 and lastFullDay 3. The
    // pieces are Monday 18:00-23:59:59, Tuesday to Wednesday all day, and Thursday 00:00-09:00. A
    // start at 00:00 or an end at 23:59:59 makes that end day a full day instead of a partial
    // piece.
    int firstFullDay = this.WeekdayStart;
    int lastFullDay = this.WeekdayEnd;
    if (this.TimeStart.CompareTo(TimeSpan.Zero) > 0)
    {
      firstFullDay = (firstFullDay + 1) % 7;
    }
    if (this.TimeEnd.CompareTo(new TimeSpan(23, 59, 59)) < 0)
    {
      // When the day after a partial start is also the partial end day, e.g. Monday 18:00 to
      // Tuesday 09:00, there are no whole days between them. -1 marks both as absent, so only the
      // two partial pieces are made.
      if (firstFullDay == this.WeekdayEnd)
      {
        firstFullDay = -1;
        lastFullDay = -1;
      }
      else
      {
        // Adding six modulo seven steps back one day and wraps day 0 to 6.
        lastFullDay = (lastFullDay + 6) % 7;
      }
    }

    if (this.WeekdayStart != firstFullDay)
    {
      TimeFrameInfo tfInfo = new TimeFrameInfo()
      {
        Type = TimeFrameInfoTypes.TimeFramePerDay,
        WeekdayStart = this.WeekdayStart,
        WeekdayEnd = this.WeekdayStart,
        TimeStart = this.TimeStart,
        TimeEnd = new TimeSpan(23, 59, 59)
      };
      tfInfos.Add(tfInfo);
    }

    if (firstFullDay >= 0 && lastFullDay >= 0)
    {
      TimeFrameInfo tfInfo = new TimeFrameInfo()
      {
        Type = TimeFrameInfoTypes.TimeFramePerDay,
        WeekdayStart = firstFullDay % 7,
        WeekdayEnd = lastFullDay % 7,
        TimeStart = TimeSpan.Zero,
        TimeEnd = new TimeSpan(23, 59, 59)
      };
      tfInfos.Add(tfInfo);
    }

    if (this.WeekdayEnd != lastFullDay)
    {
      TimeFrameInfo tfInfo = new TimeFrameInfo()
      {
        Type = TimeFrameInfoTypes.TimeFramePerDay,
        WeekdayStart = this.WeekdayEnd,
        WeekdayEnd = this.WeekdayEnd,
        TimeStart = TimeSpan.Zero,
        TimeEnd = this.TimeEnd
      };
      tfInfos.Add(tfInfo);
    }

    return tfInfos;
  }

  /// <summary>
  /// Maps each per-day piece to a TimeFramesPerDay record with one-based day indices and times in
  /// seconds of the day; the other fields get fixed values.
  /// </summary>
  public List<TimeFramesPerDay> ToTimeFramesPerDay()
  {
    List<TimeFramesPerDay> perDayTFInfos = new List<TimeFramesPerDay>();
    foreach (TimeFrameInfo tfInfo in this.ToTimeFrameInfosPerDay())
    {
      TimeFramesPerDay timeFrame = new TimeFramesPerDay()
      {
        FirstDayIndex = tfInfo.WeekdayStart + 1,
        LastDayIndex = tfInfo.WeekdayEnd + 1,
        TimePerDayBegin = (int)tfInfo.TimeStart.TotalSeconds,
        TimePerDayEnd = (int)tfInfo.TimeEnd.TotalSeconds,
        DaysInterval = -7,
        DaysIntervalStart = null,
        Options = 0
      };
      perDayTFInfos.Add(timeFrame);
    }
    return perDayTFInfos;
  }

  /// <summary>
  /// Copies all five properties, including Type, which only code in this class can set.
  /// </summary>
  public TimeFrameInfo Clone()
  {
    TimeFrameInfo tfInfo = new TimeFrameInfo()
    {
      Type = this.Type,
      WeekdayStart = this.WeekdayStart,
      WeekdayEnd = this.WeekdayEnd,
      TimeStart = this.TimeStart,
      TimeEnd = this.TimeEnd
    };

    return tfInfo;
  }

  public override string ToString()
  {
    DateTimeFormatInfo dtf = CultureInfo.CurrentUICulture.DateTimeFormat;
    // Builds the text with the current UI culture's day names; weekday numbers are shifted up by
    // one, modulo seven, before the cast to DayOfWeek.
    int startDayofWeek = (WeekdayStart + 1) % 7;
    int endDayofWeek = (WeekdayEnd + 1) % 7;
    // An end time with 59 seconds is shown one second later, and 23:59:59 becomes 00:00 on the
    // next day.
    TimeSpan endTime = this.TimeEnd;
    if (endTime.Seconds == 59)
    {
      endTime = endTime.Add(new TimeSpan(0, 0, 1));
      if (endTime.Hours == 0 && endTime.Minutes == 0)
      {
        endTime = endTime.Subtract(TimeSpan.FromDays(1));
        endDayofWeek = (endDayofWeek + 1) % 7;
      }
    }
    DayOfWeek startDay = (DayOfWeek)startDayofWeek;
    DayOfWeek endDay = (DayOfWeek)endDayofWeek;

    // A start equal to the adjusted end on the same day is a whole week and shows a resource text.
    // A same-day end later than the start shows the day name once; every other case shows both day
    // names.
    if (this.Type == TimeFrameInfoTypes.TimeFrameOverAllDays)
    {
      if (endDay == startDay && endTime.CompareTo(TimeStart) == 0)
      {
        return Resources.StringTableDialogs.NOT_PROFILES_TIMEFRAME_FULL;
      }

      if (endDay == startDay && endTime.CompareTo(TimeStart) <= 0)
      {
        return string.Format("{0} {1:D2}:{2:D2} - {3} {4:D2}:{5:D2}",
           dtf.GetDayName(startDay), TimeStart.Hours, TimeStart.Minutes, dtf.GetDayName(endDay), endTime.Hours, endTime.Minutes);
      }
      if ((((int)endDay + 7 - (int)dtf.FirstDayOfWeek) % 7) < (((int)startDay + 7 - (int)dtf.FirstDayOfWeek) % 7))
      {
        return string.Format("{0} {1:D2}:{2:D2} - {3} {4:D2}:{5:D2}",
           dtf.GetDayName(startDay), TimeStart.Hours, TimeStart.Minutes, dtf.GetDayName(endDay), endTime.Hours, endTime.Minutes);
      }
      else if (startDay == endDay)
      {
        return string.Format("{0} {1:D2}:{2:D2} - {3:D2}:{4:D2}",
           dtf.GetDayName(startDay), TimeStart.Hours, TimeStart.Minutes, endTime.Hours, endTime.Minutes);
      }
      else
      {
        return string.Format("{0} {1:D2}:{2:D2} - {3} {4:D2}:{5:D2}",
           dtf.GetDayName(startDay), TimeStart.Hours, TimeStart.Minutes, dtf.GetDayName(endDay), endTime.Hours, endTime.Minutes);
      }
    }
    else
    {
      // Per-day frames show one day name, or a range of shortest day names, and leave out the
      // times for a whole-day range; the times here are not adjusted, so 23:59:59 shows as 23:59.
      string days = string.Empty;
      if (startDay == endDay)
      {
        days = dtf.GetDayName(startDay);
      }
      else
      {
        days = string.Format("{0}-{1}", dtf.GetShortestDayName(startDay), dtf.GetShortestDayName(endDay));
      }

      if (TimeStart.TotalSeconds == 0 && TimeEnd == new TimeSpan(23, 59, 59))
      {
        return days;
      }

      string time = string.Format("{0:D2}:{1:D2}-{2:D2}:{3:D2}", this.TimeStart.Hours, this.TimeStart.Minutes, this.TimeEnd.Hours, this.TimeEnd.Minutes);
      return string.Format("{0} {1}", days, time);
    }
  }

  public bool IsFullTime()
  {
    // Full time when, after the same one-second adjustment of the end as ToString uses, the end
    // falls on the start's weekday at the start's time. Example: day 0 00:00 to day 6 23:59:59
    // adjusts to day 0 00:00 and is full time, and so is day 1 00:00 to day 0 23:59:59.
    var weekEnd = WeekdayEnd;
    var timeEnd = TimeEnd;
    if (timeEnd.Seconds == 59)
    {
      timeEnd = timeEnd.Add(new TimeSpan(0, 0, 1));
      if (timeEnd.Hours == 0 && timeEnd.Minutes == 0)
      {
        timeEnd = timeEnd.Subtract(TimeSpan.FromDays(1));
        weekEnd = (weekEnd + 1) % 7;
      }
    }
    return WeekdayStart == weekEnd && timeEnd.CompareTo(TimeStart) == 0;
  }
}
