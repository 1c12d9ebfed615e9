/*
 * Three alert severity levels; Low is 0 and so the default value.
 */
namespace Evtaria.Net.Jalrolio.Models.Alerts
{
    public enum AlertSeverities
    {
        Low = 0,
        Major = 1,
        Critical = 2,
    }
}
