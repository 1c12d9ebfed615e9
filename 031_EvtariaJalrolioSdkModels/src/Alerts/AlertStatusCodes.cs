/*
 * Alert status as bit flags; each member is its own power of two, so Open combined with
 * Acknowledged gives 3.
 */
using System;

namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    [Flags]
    public enum AlertStatusCodes
    {
        None                        = 0,
        Open                        = 1,
        Acknowledged                = 2,
        Closed                      = 4,
        NoReply                     = 8,
        Failed                      = 16,
        Error                       = 32
    }
}
