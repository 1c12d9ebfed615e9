/*
 * Event processing states numbered 0 to 6, with Error set apart at 1000, so a check such as status
 * < Error covers every other named state.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Events
{
    public enum EventStatusCodes
    {
        None                        = 0,
        Processing                  = 1,
        Signled                     = 2,
        Filtered                    = 3,
        Resolved                    = 4,
        Discarded                   = 5,
        Acknowledged                = 6,
        Error                       = 1000
    }
}
