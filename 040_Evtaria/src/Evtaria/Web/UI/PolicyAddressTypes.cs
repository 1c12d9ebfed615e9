/*
 * Policy address kinds with lowercase names, so ToString yields lowercase text and case-sensitive
 * Enum.Parse needs it.
 */
namespace Evtaria.Web.UI
{
    public enum PolicyAddressTypes
    {
        unknown = 0,
        user = 1,
        team = 2,
        schedule = 3,
        cloudteam = 4,
        feed = 5,
        param = 6
    }
}
