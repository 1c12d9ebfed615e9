/*
 * Combinable bit flags for alert update kinds; Never is zero and All, 127, is the sum of all seven
 * bits.
 */
using Evtaria.Modules.ChannelHost.ChannelTypes;
using System;

namespace Evtaria.Modules.ChannelHost.CloudBridge
{
    [Flags]
    internal enum AlertUpdateTypes
    {
        Never = 0,
        Acknowledged = 1,
        Closed = 2,
        Declined = 4,
        NoReply = 8,
        Forwarded = 16,
        Canceled = 32,
        Failed = 64,
        All = 127
    }
}
