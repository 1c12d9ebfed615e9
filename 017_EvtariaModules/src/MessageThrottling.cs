namespace Evtaria.Modules
{
    using System;
    using System.Threading;

    /// <summary>
    /// Per-instance throttle state kept across calls; nothing here is locked, so one instance
    /// should be driven by one thread at a time.
    /// </summary>
    public class MessageThrottling
    {
        public MessageThrottling()
        {
            MessagesSentInInterval = 0;
            LastSent = DateTime.MinValue;
            IntervalStartTime = DateTime.MinValue;
            // Starts unrestricted (-1); the MinValue times let the first call pass without
            // waiting.
            ThroughputPerHour = -1;
        }

        /// <summary>
        /// Number of messages sent in the current interval
        /// </summary>
        public int MessagesSentInInterval { get; set; }

        /// <summary>
        /// Last time a message has been sent
        /// </summary>
        public DateTime LastSent { get; set; }

        /// <summary>
        /// Start time of the current interval
        /// </summary>
        public DateTime IntervalStartTime { get; set; }

        /// <summary>
        /// Number of messages allowed to send per hour. If set to "-1" there is no restriction at all!
        /// </summary>
        public int ThroughputPerHour { get; set; }

        public int MaxThroughputPerSecond
        {
            get
            {
                if (ThroughputPerHour == -1)
                {
                    return int.MaxValue;
                }

                // Rates below one per second still report 1, e.g. 1800 per hour gives 1 although
                // the real pace is one every 2 seconds.
                if (ThroughputPerHour < 3600)
                {
                    return 1;
                }

                // Integer division drops the remainder: 7199 per hour gives 1 per second, so up to
                // 3599 messages an hour go unused.
                return ThroughputPerHour / 3600;
            }
        }

        /// <summary>
        /// Returns the number of messages allowed to send in the current interval/second
        /// 
        /// If number of messages per hour is 
        /// -1.......nMaxMessages will be returned but nothing gets tracked
        /// 0........0 is returned
        /// 1...3599 ONE message is returned if MaxMessagesPerHour is below 3600/hour
        ///          and is only tracked if the delay has passed
        /// >=3600   the number of messages per hour is divided by 3600 and is returned
        ///          if nMaxMessages > MessagesPerSecond
        ///          handle messages in 1 second interval
        /// </summary>
        /// <param name="nMaxMessages"></param>
        /// <returns></returns>
        public int GetNumberOfAllowedMessages(int nMaxMessages)
        {
            // no throttling at all
            if (ThroughputPerHour == -1)
            {
                return nMaxMessages;
            }

            // no messages allowed to sent at all
            if (ThroughputPerHour == 0)
            {
                return 0;
            }

            // 3600 seconds are one hour, so for every second we can send throughputPerHour/3600 messages
            // large numbers are allowed only, no floating point fractions
            // less than one message per second, restrict
            if (ThroughputPerHour < 3600)
            {
                // Gap between single messages, e.g. 1200 per hour gives 3000 ms; the result is at
                // least 1001 ms since the rate is 1 to 3599.
                var nDelayMs = 3600000 / ThroughputPerHour;

                // ensure delay has passed
                if (LastSent.AddMilliseconds(nDelayMs).CompareTo(DateTime.UtcNow) > 0)
                {
                    return 0;
                }

                // LastSent moves only when a message is granted, so refused calls never push the
                // next slot back.
                LastSent = DateTime.UtcNow;
                return 1;
            }

            // greater than one message per second, restrict
            if (IntervalStartTime.CompareTo(DateTime.UtcNow.Subtract(new TimeSpan(0, 0, 1))) <= 0)
            {
                MessagesSentInInterval = 0;
                IntervalStartTime = DateTime.UtcNow;
            }

            var nAllowed = ThroughputPerHour / 3600 - MessagesSentInInterval;

            if (nAllowed <= 0)
            {
                return 0;
            }

            // Never hand out more than the caller asked for, but count only what was actually
            // granted.
            if (nAllowed > nMaxMessages)
            {
                nAllowed = nMaxMessages;
            }

            MessagesSentInInterval += nAllowed;
            return nAllowed;
        }

        /// <summary>
        /// Adjust current time and sleep if required (messages per hour)
        /// this method sleeps the required number of milliseconds until the next message
        /// can be sent gracefully
        /// 
        /// (synchronous)
        /// </summary>
        /// <returns></returns>
        public bool ThrottleMessaging()
        {
            // no throttling at all
            if (ThroughputPerHour == -1)
            {
                return true;
            }

            // no messages allowed to sent at all
            if (ThroughputPerHour == 0)
            {
                return false;
            }

            // 3600 seconds are one hour, so for every second we can send throughputPerHour/3600 messages
            // large numbers are allowed only, no floating point fractions
            // less than one message per second, restrict
            if (ThroughputPerHour < 3600)
            {
                // Same gap rule as GetNumberOfAllowedMessages, e.g. 360 per hour waits 10000 ms
                // between messages.
                var nDelayMs = 3600000 / ThroughputPerHour;

                var dtDelay = LastSent.AddMilliseconds(nDelayMs);
                var dtCurrent = DateTime.UtcNow;

                if (dtDelay.CompareTo(dtCurrent) > 0)
                {
                    // Blocks the calling thread for the rest of the gap; it always returns true
                    // afterwards.
                    Thread.Sleep(dtDelay.Subtract(dtCurrent));
                }

                LastSent = DateTime.UtcNow;
                return true;
            }

            // greater than one message per second, restrict
            var dtIntervalEnd = IntervalStartTime.Add(new TimeSpan(0, 0, 1));
            var dtNow = DateTime.UtcNow;

            // there is still time within the current interval
            if (dtIntervalEnd.CompareTo(dtNow) > 0)
            {
                // Per-second quota, e.g. 7200 per hour allows 2 messages in each one-second
                // window.
                var nAllowed = ThroughputPerHour / 3600;

                if (MessagesSentInInterval < nAllowed)
                {
                    MessagesSentInInterval += 1;
                    return true;
                }

                // Quota used up: sleep until the window ends, then fall through and open a new
                // one.
                Thread.Sleep(dtIntervalEnd.Subtract(dtNow));
            }

            // reset interval
            MessagesSentInInterval = 1;
            IntervalStartTime = DateTime.UtcNow;
            return true;
        }
    }
}
