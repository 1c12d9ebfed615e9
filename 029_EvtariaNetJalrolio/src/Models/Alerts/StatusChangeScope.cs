/*
 * Scope argument of AcknowledgeAllAlerts and CloseAllAlerts, which both default it to Default, the
 * zero value.
 */
namespace Evtaria.Net.Jalrolio.Models.Alerts
{
    public enum StatusChangeScope
    {
        Default = 0,
        AllTeams = 1,
        SpecificTeams = 2
    }
}
