namespace Evtaria.DataAccess.EA.Messages
{
	/// <summary>
	/// Backed by int explicitly, and None (0) is the default.
	/// </summary>
	public enum MessageDirection : int
	{
		None = 0,
		/// <summary>
		/// don't store direction in entity _model, as it could confict with different databases requiring new direction-specific api events
		/// </summary>
		Inbound = 1,
		Outbound = 2
	}
}
