using Evtaria.Common.Logging;
using Evtaria.Modules.MOMConnector.Alerts;
using System;
using System.Collections.Generic;
using System.Security;

namespace Evtaria.Modules.MOMConnector.ConnectorFrameworkServices.OpsMgr2012
{
    /// <summary>
    /// What the Operations Manager 2012 connector service asks of its proxy to the management group.
    /// </summary>
    public interface IConnectorService2012Proxy
    {
        bool IsInitialized { get; set; }

        CTraceLogger Logger { get; set; }

        Guid ManagementGroupId { get; }

        ConnectorService2012Settings Settings { get; set; }

        ConnectorService2012Tasks Tasks { get; }

        KeyValuePair<Guid, string>[] GetAvailableAlertStates(bool throwOnError = false);

        void Initialize(string strConnectorName, ConnectorService.AccessCredentialsTypes accessCredentialsType, string strDomain, string strUsername, SecureString strPassword, ref ConnectorService.EventConnectorIDReceivedHandler onConnectorIDReceived);

        void Uninitialize();

        int PullAlerts(ref ConnectorService.EventForwardAlerts onForwardNewAlerts, ref ConnectorService.EventForwardAlerts onForwardUpdatedAlerts);

        void UpdateAlerts(AlertOpsMgr[] arrayAlerts, ref ConnectorService.EventHandlerAlertUpdateResultHandler onAlertUpdateSuccessful, ref ConnectorService.EventHandlerAlertUpdateResultHandler onAlertUpdateFailed);

        void InitializeClassQueryProperties(int classCacheDuration, int classDerivedClassDepth, int classTraversalDepth);

        void InitializeGroupQueryProperties(int groupCacheDuration, int groupDerivedClassDepth, int groupTraversalDepth);
    }
}
