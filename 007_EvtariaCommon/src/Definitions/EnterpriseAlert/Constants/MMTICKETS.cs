namespace Evtaria.Common.Definitions.EnterpriseAlert.Constants
{
	/// <summary>
	/// Values of the MMTICKETS columns. TICKETOPTION_ESCALATED is a bit of OPTIONS, after the
	/// AlertOptions and TicketOptions bits.
	/// </summary>
	public static class MMTICKETS
	{
		public const int TICKETOPTION_ESCALATED = 0x800;
	}
}
