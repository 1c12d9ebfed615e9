/*
 * Flag set of channel options whose only defined member is None, zero.
 */
using System;

namespace Evtaria.Modules.Channels
{
    [Flags]
    public enum ChannelOptions
    {
        None = 0x0000
    }
}
