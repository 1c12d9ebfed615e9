/*
 * Web portal client for the connector service, exposed through static methods that share one
 * lazily created OMSManager instance. The base class supplies Client; ComponentName, QueueName and
 * DisplayName tell it which component and queue to use. ValidateConnectionAndGetSavedQueries
 * passes a connection to the service and returns its call result, and IsLicensedAndLoaded asks the
 * component manager about the same component name.
 */
using System.Collections.Generic;
using Evtaria.Models.OMS;
using Evtaria.ServiceModel.OMS;

using StringTable = Resources.StringTable;

namespace Evtaria.Web.UI.Modules.OMS
{
    public class OMSManager : ServiceClientWebPortal<OMSConnectorClient, IOMSConnector>
    {
        public override string ComponentName
        {
            get { return "OMSConnector"; }
        }

        public override string QueueName
        {
            get { return "mmomsconnector"; }
        }

        public override string DisplayName
        {
            get { return StringTable.COMPONENT_DISPLAYNAME_OMSCONNECTOR; }
        }

        static object m_lockInstance = new object();
        static OMSManager m_instance = null;
        static OMSManager Instance
        {
            get
            {
                // The lock makes only one thread create the shared instance; later reads return
                // the cached one.
                lock (m_lockInstance)
                {
                    if (m_instance == null)
                    {
                        m_instance = new OMSManager();
                    }

                    return m_instance;
                }
            }
        }

        public static CallResult<List<SavedQueryInfo>> ValidateConnectionAndGetSavedQueries(ConnectionSettings connection)
        {
            return Instance.Client.ValidateConnectionAndGetSavedQueries(connection);
        }

        public static bool IsLicensedAndLoaded()
        {
            // The literal matches ComponentName.
            return ComponentManagerProxy.Instance.IsComponentLicensedAndLoaded("OMSConnector", true);
        }

    }
}
