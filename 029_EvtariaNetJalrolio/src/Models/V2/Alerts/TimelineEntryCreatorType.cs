/*
 * Who created an alert timeline entry; Unknown is the zero default.
 */
namespace Evtaria.Net.Jalrolio.Models.V2.Alerts
{
    public enum TimelineEntryCreatorType
    {
        Unknown = 0,
        User = 1,
        ApiKey = 2,
        System = 3,
    }
}
