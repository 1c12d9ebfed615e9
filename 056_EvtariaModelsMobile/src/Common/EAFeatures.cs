/*
 * Feature flags, one bit each, combined into one value that VersionInfo carries; for example,
 * Conference | Rooms is 0x110. No member is 0, so an empty set has no name.
 */
using System;

namespace Evtaria.Models.Mobile.Common
{
    [Flags]
    public enum EAFeatures
    {
        Annotaion = 0x1,
        PushTypeSupport = 0x2,
        OnCallCalendar = 0x4,
        LastModified = 0x8,
        Conference = 0x10,
        AlertsOnOff = 0x20,
        HideWhoIsOnCall = 0x40,
        VersionInfo = 0x80,
        Rooms = 0x100,
        MobileSharing = 0x200,
        StatusPublication = 0x400,
        MessageCreation = 0x800,
    }
}
