/*
 * Mobile device platforms, with None as the zero default.
 */
namespace Evtaria.Net.Jalrolio.Models.Users
{
    public enum DeviceType
    {
        None = 0,
        Android = 1,
        iOS = 2,
    }
}
