using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace BackEnd.Tests.Portal
{
    /// <summary>
    /// The notification profile's time frames: a window over several days is stored as windows per
    /// day, windows per day with the same hours join, and only windows that partly cover each
    /// other overlap.
    /// </summary>
    public class TimeFrameInfoTests
    {
        private static TimeFrameInfo OverDays(int nDayStart, string strStart, int nDayEnd, string strEnd)
        {
            return new TimeFrameInfo { WeekdayStart = nDayStart, TimeStart = TimeSpan.Parse(strStart), WeekdayEnd = nDayEnd, TimeEnd = TimeSpan.Parse(strEnd) };
        }

        private static string Show(IEnumerable<TimeFrameInfo> frames)
        {
            return string.Join(", ", frames.Select(f => string.Format("{0}-{1} {2:hh\\:mm}-{3:hh\\:mm\\:ss}", f.WeekdayStart, f.WeekdayEnd, f.TimeStart, f.TimeEnd)));
        }

        [Fact]
        public void AWindowOverSeveralDaysIsStoredAsAPartialFirstDayTheFullDaysAndAPartialLastDay()
        {
            TimeFrameInfo frame = OverDays(0, "08:00", 3, "17:00");

            Assert.Equal("0-0 08:00-23:59:59, 1-2 00:00-23:59:59, 3-3 00:00-17:00:00", Show(frame.ToTimeFrameInfosPerDay()));

            // the stored rows count the days from 1 and the times in seconds of the day
            var rows = frame.ToTimeFramesPerDay();
            Assert.Equal(new[] { 1, 2, 4 }, rows.Select(r => r.FirstDayIndex));
            Assert.Equal(new[] { 1, 3, 4 }, rows.Select(r => r.LastDayIndex));
            Assert.Equal(new[] { 8 * 3600, 0, 0 }, rows.Select(r => r.TimePerDayBegin));
            Assert.Equal(new[] { 86399, 86399, 17 * 3600 }, rows.Select(r => r.TimePerDayEnd));
        }

        [Fact]
        public void AWindowWithinADayStaysOneAndTheWholeWeekIsOneWindowOverAllDays()
        {
            Assert.Equal("2-2 09:00-12:00:00", Show(OverDays(2, "09:00", 2, "12:00").ToTimeFrameInfosPerDay()));

            TimeFrameInfo week = OverDays(0, "00:00", 6, "23:59:59");
            Assert.True(week.IsFullTime());
            Assert.Equal("0-6 00:00-23:59:59", Show(week.ToTimeFrameInfosPerDay()));
        }

        [Fact]
        public void DaysWithTheSameHoursJoinAndOtherHoursStayApart()
        {
            var joined = TimeFrameInfo.CombineTimeFrameInfosPerDay(new List<TimeFrameInfo>
            {
                OverDays(0, "09:00", 0, "17:00"), OverDays(1, "09:00", 1, "17:00"), OverDays(2, "09:00", 2, "17:00")
            });
            Assert.Equal("0-2 09:00-17:00:00", Show(joined));

            var apart = TimeFrameInfo.CombineTimeFrameInfosPerDay(new List<TimeFrameInfo>
            {
                OverDays(0, "09:00", 0, "17:00"), OverDays(1, "10:00", 1, "17:00")
            });
            Assert.Equal(2, apart.Count);

            // a window inside another is taken up by it
            var inside = TimeFrameInfo.CombineTimeFrameInfosPerDay(new List<TimeFrameInfo>
            {
                OverDays(0, "08:00", 0, "18:00"), OverDays(0, "09:00", 0, "12:00")
            });
            Assert.Equal("0-0 08:00-18:00:00", Show(inside));
        }

        [Fact]
        public void OnlyWindowsThatPartlyCoverEachOtherOverlap()
        {
            Assert.True(OverDays(0, "08:00", 0, "12:00").IsOverlappingWith(OverDays(0, "10:00", 0, "14:00")));
            Assert.True(OverDays(0, "10:00", 0, "14:00").IsOverlappingWith(OverDays(0, "08:00", 0, "12:00")));
            // windows that only touch, and windows on other days, do not
            Assert.False(OverDays(0, "08:00", 0, "12:00").IsOverlappingWith(OverDays(0, "12:00", 0, "16:00")));
            Assert.False(OverDays(0, "08:00", 0, "12:00").IsOverlappingWith(OverDays(1, "08:00", 1, "12:00")));
            // a window over Sunday night into Monday is compared across the week's end
            Assert.True(OverDays(6, "20:00", 0, "06:00").IsOverlappingWith(OverDays(0, "04:00", 0, "10:00")));
            // the whole week never overlaps
            Assert.False(OverDays(0, "00:00", 6, "23:59:59").IsOverlappingWith(OverDays(0, "08:00", 0, "12:00")));

            TimeFrameInfo perDay = OverDays(0, "08:00", 0, "12:00").ToTimeFrameInfosPerDay().Single();
            Assert.Throws<NotSupportedException>(() => perDay.IsOverlappingWith(OverDays(0, "10:00", 0, "14:00")));
        }
    }
}
