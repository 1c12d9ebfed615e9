/*
 * Flag values; PinNotRequired (0x1) is the only one defined besides None.
 */
using System;

namespace Evtaria.Models.Mobile.RemoteAction
{
    [Flags]
    public enum RemoteActionOptions
    {
        None = 0x0,
        PinNotRequired = 0x1,
    }
}
