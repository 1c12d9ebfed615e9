/*
 * Alert status flags, identical in names and numbers to the older AlertStatusCodes; Closed
 * combined with Failed gives 20.
 */
using System;

namespace Evtaria.Jalrolio.Sdk.Models.V2.Alerts.Status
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
