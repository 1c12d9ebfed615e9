/*
 * Flag values; ExecutedBySystem (0x1) is the only one defined besides None.
 */
using System;

namespace Evtaria.Models.Mobile.Alerts
{
    [Flags]
    public enum AlertTimelineOptions
    {
        None = 0x0,
        ExecutedBySystem = 0x1,
    }
}
