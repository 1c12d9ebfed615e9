using System.Collections.Generic;
using System.ServiceModel;
using Evtaria.Models.BMCBPPM;

namespace Evtaria.ServiceModel.BMCBPPM
{
    /// <summary>
    /// The WCF service of the BMC BPPM connector, which the portal calls to check a web service
    /// address and list its event managers.
    /// </summary>
    [ServiceContract]
    public interface IBMCBPPMConnector
    {
        [OperationContract]
        CallResult<List<EventManagerInfo>> ValidateConnectionAndGetEventManager(ConnectionSettings connectionSettings);
    }
}
