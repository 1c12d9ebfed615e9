/*
 * Combinable directory copy options on separate bits 1, 2 and 4.
 */
using System;

namespace Evtaria.Common.IO
{
    [Flags]
    public enum CopyDirectoryFlags
    {
        OverwriteOlderFiles = 0x01,
        OverwriteAllFiles = 0x02,
        Recursive = 0x04
    }
}
