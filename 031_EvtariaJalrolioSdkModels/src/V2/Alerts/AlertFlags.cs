/*
 * Alert flags as single bits, matching the numbers of EventFlags; IsBreached combined with
 * HasAnnotations gives 6.
 */
using System;

namespace Evtaria.Jalrolio.Sdk.Models.V2.Alerts
{
    [Flags]
    public enum AlertFlags
    {
        None                        = 0,
        HasAttachments              = 1,
        HasAnnotations              = 2,
        IsBreached                  = 4,
        HasLocationInfo             = 8
    }
}
