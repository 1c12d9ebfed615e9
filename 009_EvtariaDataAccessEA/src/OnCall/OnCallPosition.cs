namespace Evtaria.DataAccess.EA.OnCall
{
	/// <summary>
	/// The Hierarchy of an on-call shift: 0 is the primary member, 1 the secondary.
	/// </summary>
	public enum OnCallPosition
	{
		Primary = 0,
		Secondary = 1
	}
}
