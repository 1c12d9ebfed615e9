/*
 * Persistent notification modes; Off is 0 and therefore the default.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    public enum PersistentNotificationModes
    {
        Off                             = 0,
        Summary                         = 1
    }
}
