/*
 * Notification channels as bit flags, so several can be combined: Push | SMS is 17.
 */
using System;

namespace Evtaria.Net.Jalrolio.Models.Users
{
    [Flags]
    public enum ChannelTypes
    {
        None = 0,
        Push = 1,
        Email = 2,
        Bot = 4,
        Voice = 8,
        SMS = 16,
    }
}
