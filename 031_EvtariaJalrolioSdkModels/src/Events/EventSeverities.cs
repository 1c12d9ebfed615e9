/*
 * Uses the same Low 0 to Critical 2 scale as the alert severities, so the numbers carry over
 * unchanged.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Events
{
    public enum EventSeverities
    {
        Low             = 0,
        Major           = 1,      
        Critical        = 2
    }
}
