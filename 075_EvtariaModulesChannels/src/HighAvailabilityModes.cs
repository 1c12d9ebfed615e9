/*
 * Lists high-availability modes, where ActivePassive, the zero value, is the default.
 */
namespace Evtaria.Modules.Channels
{
    public enum HighAvailabilityModes
    {
        ActivePassive,
        ActiveActive
    }
}
