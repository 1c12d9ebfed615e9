/*
 * Timeframes over which alerts are counted; All is 0, so an unset value reads as All.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    public enum AlertCountTimeframes
    {
        All                         = 0,
        Last24h                     = 1,
        LastDutyChange              = 2,
        TeamCurrentDuty             = 3,
        TeamLastDuty                = 4,
    }
}
