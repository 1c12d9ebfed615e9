/*
 * Bit flags for send and receive processing; both combine to 3.
 */
using System;

namespace Evtaria.Common.Definitions.EnterpriseAlert
{
	[Flags]
	public enum MessageProcessingType {
		None = 0x00,
		Sending = 0x01,
		Receiving = 0x02,
	}
}
