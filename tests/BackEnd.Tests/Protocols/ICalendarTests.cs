using System;
using Evtaria.Messaging.ICalendar;
using Xunit;

namespace BackEnd.Tests.Protocols
{
    public class ICalendarTests
    {
        [Fact]
        public void HalfHourZoneKeepsTheMinutesOfItsOffset()
        {
            VTimeZone zone = new VTimeZone(TimeZoneInfo.FindSystemTimeZoneById("Asia/Kolkata"));

            Assert.Contains("TZOFFSETTO:+0530", zone.ToString());
        }
    }
}
