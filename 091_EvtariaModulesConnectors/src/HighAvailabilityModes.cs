namespace Evtaria.Modules.Connectors
{
	/// <summary>
	/// Lists the possible High Availabilty Modes for <see cref="IConnector"/>.
	/// </summary>
	public enum HighAvailabilityModes
	{
		/// <summary>
		/// The <see cref="IConnector"/> runs on only one Connector Server.
		/// </summary>
		ActivePassive = 0,

		/// <summary>
		/// The <see cref="IConnector"/> can run on more than one Connector Server.
		/// </summary>
		ActiveActive = 1
	}
}
