using System.Collections.Generic;
using Evtaria.Models.OMS;
using Evtaria.ServiceModel;
using Evtaria.ServiceModel.OMS;

namespace Evtaria.Web.UI.Modules.OMS
{
    /// <summary>
    /// Client of the OMS connector's WCF service over the endpoints the module stored.
    /// </summary>
    public class OMSConnectorClient : MultiClientBase<IOMSConnector>, IOMSConnector
    {
        public OMSConnectorClient(RemoteEndpointAddress[] endpoints)
            : base(endpoints)
        {
        }

        public CallResult<List<SavedQueryInfo>> ValidateConnectionAndGetSavedQueries(ConnectionSettings connectionSettings)
        {
            return Invoke(c => c.ValidateConnectionAndGetSavedQueries(connectionSettings));
        }
    }
}
