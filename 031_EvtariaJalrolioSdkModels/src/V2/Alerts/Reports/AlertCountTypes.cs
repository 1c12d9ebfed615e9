/*
 * Count types start at 1, so default(AlertCountTypes) matches no member.
 */
namespace Evtaria.Jalrolio.Sdk.Models.V2.Alerts.Reports
{
    public enum AlertCountTypes
    {
        TeamCurrentDuty         = 1,
        TeamLastDuty            = 2,
        UserLastDutyChange      = 3,
        Last24Hours             = 4
    }
}
