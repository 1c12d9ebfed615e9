/*
 * Actions a filter can take on an alert; Suppress is 0, the default.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    public enum AlertFilterActions
    {
        Suppress                    = 0,
        Hide                        = 1,
        Mute                        = 2
    }
}
