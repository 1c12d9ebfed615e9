/*
 * Bit flags where Incoming | Outgoing, value 3, marks both directions at once.
 */
namespace Evtaria.DataAccess.EA.Events
{
	[System.Flags]
	public enum EventDirection
	{
		None = 0,
		Incoming =1,
		Outgoing = 2
	}
}
