/*
 * Script runtime states; Error is -1, so the default 0 is Unknown rather than an error.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Scripts.Instance
{
    public enum ScriptInstanceInfoRuntimeStatus
    {
        Error       = -1,
        Unknown     = 0,
        Starting    = 1,
        OK          = 2,
        Stopping    = 3
    }
}
