/*
 * Flags type whose only named value is None (0).
 */
using System;

namespace Evtaria.Jalrolio.Sdk.Models.V2.CallRouting
{
    [Flags]
    public enum VoiceInboundNumberOptions
    {
        None = 0
    }
}
