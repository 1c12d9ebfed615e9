/*
 * License intervals; Annual is 4, which leaves 2 and 3 unnamed.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Subscriptions
{
    public enum UserLicenseInterval
    {
        None                        = 0,
        Monthly                     = 1,
        Annual                      = 4
    }
}
