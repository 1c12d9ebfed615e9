namespace Evtaria.DataAccess.EA.Events
{
	/// <summary>
	/// The evaluations an event parameter forbids; None (0) forbids none.
	/// </summary>
	[System.Flags]
	public enum EventParameterEvaluations
	{
		None = 0
	}
}
