/*
 * Scope of a status change: Default (0), all teams, or specific teams.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    public enum StatusChangeScope
    {
        Default             = 0,
        AllTeams            = 1,
        SpecificTeams       = 2
    }
}
