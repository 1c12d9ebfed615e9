/*
 * File copy overwrite options held as separate combinable bits 1 and 2.
 */
using System;

namespace Evtaria.Common.IO
{
	[Flags]
	public enum CopyFileFlags {
		OverwriteIfOlder = 0x01,
		OverwriteAlways = 0x02
	}
}
