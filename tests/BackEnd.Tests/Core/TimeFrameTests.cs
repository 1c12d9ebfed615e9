using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Common.DateAndTime;
using Xunit;

namespace BackEnd.Tests.Core
{
    public class TimeFrameTests
    {
        private static TimeFrame Hours(int nFrom, int nTo, int nType = 0)
        {
            var day = new DateTime(2026, 3, 2);
            return new TimeFrame(day.AddHours(nFrom), day.AddHours(nTo), null, nType);
        }

        private static string Show(IEnumerable<TimeFrame> frames)
        {
            return string.Join(",", frames.Select(f => f.Start.Hour + "-" + f.End.Hour));
        }

        [Fact]
        public void UnionIsTheOverlap()
        {
            Assert.Equal(Hours(10, 12), Hours(8, 12).Union(Hours(10, 14)));
            Assert.Null(Hours(8, 10).Union(Hours(10, 14)));
        }

        [Fact]
        public void ExceptInKeepsWhatTheOtherDoesNotCover()
        {
            Assert.Equal("8-10", Show(Hours(8, 12).ExceptIn(Hours(10, 14))));
            Assert.Equal("8-9,11-12", Show(Hours(8, 12).ExceptIn(Hours(9, 11))));
            Assert.Empty(Hours(9, 11).ExceptIn(Hours(8, 12)));
        }

        [Fact]
        public void ExceptInAListTakesOutEveryExclusion()
        {
            var result = new List<TimeFrame> { Hours(8, 18) }.ExceptIn(new List<TimeFrame> { Hours(12, 13), Hours(9, 10) });
            Assert.Equal("8-9,10-12,13-18", Show(result));

            var touching = new List<TimeFrame> { Hours(8, 18) }.ExceptIn(new List<TimeFrame> { Hours(9, 10), Hours(10, 11) });
            Assert.Equal("8-9,11-18", Show(touching));

            var gone = new List<TimeFrame> { Hours(9, 10), Hours(14, 15) }.ExceptIn(new List<TimeFrame> { Hours(8, 11), Hours(14, 16) });
            Assert.Empty(gone);
        }

        [Fact]
        public void FillGapsAddsTheFreeTimesSorted()
        {
            var frames = new List<TimeFrame> { Hours(11, 12), Hours(9, 10) };
            frames.FillGaps(7, Hours(8, 13).Start, Hours(8, 13).End);

            Assert.Equal("8-9,9-10,10-11,11-12,12-13", Show(frames));
            Assert.Equal(new[] { 7, 0, 7, 0, 7 }, frames.Select(f => f.Type));
        }

        [Fact]
        public void AGenericFrameAndItsPiecesCarryItsTag()
        {
            var day = new DateTime(2026, 3, 2);
            var frame = new TimeFrame<string>(day.AddHours(8), day.AddHours(12), "duty");
            Assert.Equal("duty", frame.Tag);
            Assert.Equal("duty", Assert.Single(frame.ExceptIn(new TimeFrame<string>(day.AddHours(10), day.AddHours(14)))).Tag);

            // A value-type frame without a tag gives its default.
            var untagged = new TimeFrame<int> { Start = day.AddHours(8), End = day.AddHours(12) };
            Assert.Equal(0, untagged.Union(new TimeFrame<int>(day.AddHours(10), day.AddHours(14))).Tag);
        }

        [Fact]
        public void FromStringSplitsAtTheMiddleDash()
        {
            var frame = TimeFrame.FromString("2009-05-06 - 2009-10-10");
            Assert.Equal(new DateTime(2009, 5, 6), frame.Start);
            Assert.Equal(new DateTime(2009, 10, 10), frame.End);
            Assert.Null(TimeFrame.FromString("2009-05-06"));
            Assert.Null(TimeFrame.FromString("x - y"));
        }
    }
}
