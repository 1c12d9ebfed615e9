/*
 * Task result carrying the number of polled items; the single-argument constructor marks the poll
 * as successful.
 */
namespace Evtaria.Modules.EA
{
	public class ConnectorServicePollingResult : ConnectorServiceTaskResult
	{
		public ConnectorServicePollingResult(int nPolledItems) : this(nPolledItems, true)
		{
		}

		public ConnectorServicePollingResult(int nPolledItems, bool bWasSuccessful)
			: base(bWasSuccessful)
		{
			PolledItems = nPolledItems;
		}

		/// <summary>
		/// Number of polled items.
		/// </summary>
		public int PolledItems { get; set; }
	}
}
