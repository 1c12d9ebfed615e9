/*
 * Lists connector service kinds; Unknown is 0, the default value.
 */
namespace Evtaria.Modules.HpConnector.Connectors
{
	public enum ConnectorServiceType
	{
		Unknown,
		ConnectorServiceOM8Windows,
		ConnectorServiceOM8Unix,
		ConnectorServiceOMi
	}
}
