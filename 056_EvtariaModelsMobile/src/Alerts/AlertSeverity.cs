/*
 * Alert severity levels; UseFromEvent is -1, below Low at 0.
 */
namespace Evtaria.Models.Mobile.Alerts
{
    public enum AlertSeverity
    {
        UseFromEvent = -1,
        Low = 0,
        Major = 1,
        Critical = 2
    }
}
