/*
 * Task result that also carries the items a connector handled; success defaults to true.
 */
namespace Evtaria.Modules.EA
{
	public class ConnectorServiceHandleResult<T> : ConnectorServiceTaskResult
	{
		public ConnectorServiceHandleResult()
			: base(true)
		{
		}

		public ConnectorServiceHandleResult(bool bWasSuccessful)
			: base(bWasSuccessful)
		{
		}

		public T[] HandledItems { get; set; }
	}
}
