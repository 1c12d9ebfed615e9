/*
 * Connect options as flags; one bit, RecordCallWhenConnectFails, is defined.
 */
using System;

namespace Evtaria.Jalrolio.Sdk.Models.V2.CallRouting
{
    [Flags]
    public enum InboundCallDutyMemberConnectOptions
    {
        None = 0,
        RecordCallWhenConnectFails = 1
    }
}
