/*
 * Entity kinds with distinct bit values, up to PasswordForgotten = 0x100000; the enum carries no
 * Flags attribute.
 */
namespace Evtaria.Models.Mobile
{
    public enum EntityTypes
    {
        None = 0x00,
        User = 0x01,
        Team = 0x02,
        Schedule = 0x04,
        Feed = 0x08,
        SubscriptionUser = 0x10,
        EventParameter = 0x20,
        PasswordForgotten = 0x100000
    }
}
