/*
 * Presence states numbered implicitly from 0 (Unknown) to 5 (OnThePhone).
 */
namespace Evtaria.Common.Definitions.EnterpriseAlert
{
    public enum UserPresenceStates
    {
        Unknown,
        Online,
        Offline,
        Away,
        Busy,
        OnThePhone
    }
}
