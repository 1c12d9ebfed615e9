/*
 * Lists channel polling modes, where Off, the zero value, is the default.
 */
namespace Evtaria.Modules.Channels
{
    public enum PollingModes
    {
        Off,
        InternalProcedure
    }
}
