/*
 * Three alert severity levels; Low is 0 and thus the default value.
 */
namespace Evtaria.Net.Jalrolio.Models.V2.Alerts
{
    public enum AlertSeverities
    {
        Low = 0,
        Major = 1,
        Critical = 2,
    }
}
