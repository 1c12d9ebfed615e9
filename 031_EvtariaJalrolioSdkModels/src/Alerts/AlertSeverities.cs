/*
 * Severity values rise from Low 0 to Critical 2, so comparing the numbers orders them.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    public enum AlertSeverities
    {
        Low             = 0,
        Major           = 1,      
        Critical        = 2
    }
}
