using System.Collections.Generic;
using Evtaria.Models.BMCBPPM;
using Evtaria.ServiceModel;
using Evtaria.ServiceModel.BMCBPPM;

namespace Evtaria.Web.UI.Modules.BMCBPPM
{
    /// <summary>
    /// Client of the BMC BPPM connector's WCF service over the endpoints the module stored.
    /// </summary>
    public class BMCBPPMConnectorClient : MultiClientBase<IBMCBPPMConnector>, IBMCBPPMConnector
    {
        public BMCBPPMConnectorClient(RemoteEndpointAddress[] endpoints)
            : base(endpoints)
        {
        }

        public CallResult<List<EventManagerInfo>> ValidateConnectionAndGetEventManager(ConnectionSettings connectionSettings)
        {
            return Invoke(c => c.ValidateConnectionAndGetEventManager(connectionSettings));
        }
    }
}
