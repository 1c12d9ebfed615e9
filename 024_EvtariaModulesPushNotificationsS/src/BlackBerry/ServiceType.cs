/*
 * Identifies the BlackBerry push route by number: BIS as 1, BES as 2.
 */
namespace Evtaria.Modules.PushNotifications.Services.BlackBerry
{
    public enum ServiceType
    {
        BIS = 1,
        BES = 2
    }
}
