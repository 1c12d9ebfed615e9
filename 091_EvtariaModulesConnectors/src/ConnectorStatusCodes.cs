namespace Evtaria.Modules.Connectors
{
	/// <summary>
	/// Describes <see cref="IConnector"/> status codes.
	/// </summary>
	public enum ConnectorStatusCodes
	{
		/// <summary>
		/// Unknown status.
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// The IConnector is starting.
		/// </summary>
		Starting = 2,

		/// <summary>
		/// The IConnector is requested to stop.
		/// </summary>
		Stopping = 3,

		/// <summary>
		/// The IConnector is initialized but not running.
		/// </summary>
		Stopped = 4,

		/// <summary>
		/// The IConnector is running and everything is fine.
		/// </summary>
		OK = 1000,

		/// <summary>
		/// The IConnector is running but something is wrong.
		/// </summary>
		Warning = 2000,

		/// <summary>
		/// The IConnector has stopped because of errors.
		/// </summary>
		Error = 3000
	}
}
