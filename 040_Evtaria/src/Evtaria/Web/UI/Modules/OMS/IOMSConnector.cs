using System.Collections.Generic;
using System.ServiceModel;
using Evtaria.Models.OMS;

namespace Evtaria.ServiceModel.OMS
{
    /// <summary>
    /// The WCF service of the OMS connector, which the portal calls to check a workspace's
    /// connection and list its saved queries.
    /// </summary>
    [ServiceContract]
    public interface IOMSConnector
    {
        [OperationContract]
        CallResult<List<SavedQueryInfo>> ValidateConnectionAndGetSavedQueries(ConnectionSettings connectionSettings);
    }
}
