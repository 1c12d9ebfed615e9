/*
 * Settings for whether and how a connector polls the third party.
 */
namespace Evtaria.Modules.EA
{
	public class ConnectorServiceSettings
	{
		public bool ThirdPartyPolling { get; set; }
		public ConnectorPollingMode ThirdPartyPollingMode { get; set; }
	}
}
