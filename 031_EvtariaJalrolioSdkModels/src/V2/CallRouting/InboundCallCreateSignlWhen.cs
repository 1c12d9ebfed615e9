/*
 * Conditions as combinable flags; Never is 0, so HasFlag(Never) returns true for any value.
 */
using System;

namespace Evtaria.Jalrolio.Sdk.Models.V2.CallRouting
{
    [Flags]    
    public enum InboundCallCreateSignlWhen
    {
        Never                   = 0,
        DutyMemberConnected     = 1,
        DutyMemberCallFailed    = 2,
        CallRecorded            = 4,
        CallNotRecorded         = 8
    }
}
