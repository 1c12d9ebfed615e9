/*
 * Recording options as flags; Transcribe is the single defined bit.
 */
using System;

namespace Evtaria.Jalrolio.Sdk.Models.V2.CallRouting
{
    [Flags]
    public enum InboundCallRecordingOptions
    {
        None = 0,
        Transcribe = 1
    }
}
