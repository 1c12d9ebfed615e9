/*
 * Channel flags with the same numbers as AlertNotificationInfoChannelType, but combinable, so 3
 * prints as "Push, Email".
 */
using System;

namespace Evtaria.Jalrolio.Sdk.Models.Users
{
    [Flags]
    public enum ChannelTypes
    {
        None    = 0,
        Push    = 1,
        Email   = 2,
        Bot     = 4,
        Voice   = 8,
        SMS     = 16
    }

}
