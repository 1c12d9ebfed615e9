/*
 * Event flags as single bits, matching V2 AlertFlags value for value; for example, attachments
 * plus location info gives 9.
 */
using System;

namespace Evtaria.Jalrolio.Sdk.Models.Events
{
    [Flags]
    public enum EventFlags
    {
        None                        = 0,
        HasAttachments              = 1,
        HasAnnotations              = 2,
        IsBreached                  = 4,
        HasLocationInfo             = 8
    }
}
