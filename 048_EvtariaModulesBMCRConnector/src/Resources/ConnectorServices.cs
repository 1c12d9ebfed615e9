/*
 * Declares connector client kinds numbered from 1, plus string keys for two service event dates.
 */
using Evtaria.Modules;

namespace Evtaria.Modules.BMCRConnector.Resources
{
	public enum ConnectorServices
	{
		StandardClient = 1,
		EvtariaClient = 2,
		IxdalinClient = 3,
		DradeVioClient = 4,
	}

	public class ServiceEventIDs
	{
		public const string LastReportedDate = "LastReportedDate";
		public const string LastModifiedDate = "LastModifiedDate";
	}
}
