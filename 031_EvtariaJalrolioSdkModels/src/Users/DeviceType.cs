/*
 * Device platforms, with None (0) as the default.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Users
{
    public enum DeviceType
    {
        None        = 0,
        Android     = 1,
        iOS         = 2
    }
}
