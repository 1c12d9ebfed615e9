using System;

namespace Evtaria.Common.Definitions.EnterpriseAlert.Constants
{
	/// <summary>
	/// Bits of MMTICKETS.OPTIONS. The column holds the AlertOptions bits (1 to 0x100) as well, so
	/// these take the next free bits.
	/// </summary>
	[Flags]
	public enum TicketOptions
	{
		None = 0x0,
		IsDeleted = 0x200,
		IsHidden = 0x400
	}
}
