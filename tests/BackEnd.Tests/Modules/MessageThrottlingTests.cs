using System;
using System.Diagnostics;
using Evtaria.Modules;
using Xunit;

namespace BackEnd.Tests.Modules
{
    /// <summary>
    /// The throughput limit every sending module applies (messages per hour).
    /// </summary>
    public class MessageThrottlingTests
    {
        [Fact]
        public void UnlimitedPassesAllAndZeroPassesNone()
        {
            var unlimited = new MessageThrottling();
            Assert.Equal(500, unlimited.GetNumberOfAllowedMessages(500));
            Assert.True(unlimited.ThrottleMessaging());

            var blocked = new MessageThrottling { ThroughputPerHour = 0 };
            Assert.Equal(0, blocked.GetNumberOfAllowedMessages(500));
            Assert.False(blocked.ThrottleMessaging());
        }

        [Fact]
        public void BelowOnePerSecondGrantsOneMessagePerGap()
        {
            // 1200 an hour: one message every 3 s.
            var throttling = new MessageThrottling { ThroughputPerHour = 1200 };
            Assert.Equal(1, throttling.GetNumberOfAllowedMessages(10));
            DateTime dtGranted = throttling.LastSent;
            Assert.Equal(0, throttling.GetNumberOfAllowedMessages(10));
            // a refused call does not push the next slot back
            Assert.Equal(dtGranted, throttling.LastSent);

            throttling.LastSent = DateTime.UtcNow.AddSeconds(-3);
            Assert.Equal(1, throttling.GetNumberOfAllowedMessages(10));
        }

        [Fact]
        public void PerSecondQuotaIsCappedByTheRequestAndRenewedEachSecond()
        {
            // 18000 an hour: 5 a second.
            var throttling = new MessageThrottling { ThroughputPerHour = 18000 };
            Assert.Equal(3, throttling.GetNumberOfAllowedMessages(3));
            Assert.Equal(2, throttling.GetNumberOfAllowedMessages(3));
            Assert.Equal(0, throttling.GetNumberOfAllowedMessages(3));

            throttling.IntervalStartTime = DateTime.UtcNow.AddSeconds(-2);
            Assert.Equal(5, throttling.GetNumberOfAllowedMessages(10));
        }

        [Fact]
        public void ThrottleMessagingWaitsForTheNextSecondOnceTheQuotaIsUsed()
        {
            // 7200 an hour: 2 a second.
            var throttling = new MessageThrottling { ThroughputPerHour = 7200, IntervalStartTime = DateTime.UtcNow };
            var watch = Stopwatch.StartNew();
            Assert.True(throttling.ThrottleMessaging());
            Assert.True(throttling.ThrottleMessaging());
            Assert.True(watch.ElapsedMilliseconds < 500);
            Assert.True(throttling.ThrottleMessaging());
            Assert.True(watch.ElapsedMilliseconds >= 900, watch.ElapsedMilliseconds.ToString());
            Assert.Equal(1, throttling.MessagesSentInInterval);
        }
    }
}
