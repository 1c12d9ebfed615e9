/*
 * Team category opt-out modes, with None as the default 0.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    public enum TeamCategoryOptOutModes
    {
        None            = 0,
        Disabled        = 1,
        Personal        = 2
    }
}
