/*
 * Pairs an event manager name with a numeric connection identifier.
 */
namespace Evtaria.Modules.BMCBPPMConnector.Models
{
	public class EventManagerConnection
	{
		public string EventManagerName { get; set; }
		public long ConnectionId { get; set; }
	}
}
