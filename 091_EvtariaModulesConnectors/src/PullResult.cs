namespace Evtaria.Modules.Connectors
{
	/// <summary>
	/// Describes the result of a poll procedure done by <see cref="IConnector"/>.
	/// </summary>
	/// <remarks>
	/// Used in <see cref="IConnector.PullEvents"/>.
	/// </remarks>
	public struct PullResult
	{
		/// <summary>
		/// Indicates whether the poll operation was successful.
		/// </summary>
		public bool Success;

		/// <summary>
		/// Indicates the number of items found and (optionally) processed.
		/// </summary>
		public int ItemCount;
	}
}
