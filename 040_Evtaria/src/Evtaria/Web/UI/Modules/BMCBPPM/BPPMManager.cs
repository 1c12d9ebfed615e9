/*
 * Gives static access to the BMC BPPM connector service through one lazily created BPPMManager
 * built on ServiceClientWebPortal. The overridden ComponentName, QueueName and DisplayName
 * identify the component to the base class. ValidateConnectionAndGetEventManager forwards
 * connection settings to the shared client, and IsLicensedAndLoaded asks the component manager
 * proxy whether the connector is licensed and loaded.
 */
using System.Collections.Generic;
using Evtaria.Common;
using Evtaria.ServiceModel.BMCBPPM;
using Evtaria.Models.BMCBPPM;

namespace Evtaria.Web.UI.Modules.BMCBPPM
{
    public class BPPMManager : ServiceClientWebPortal<BMCBPPMConnectorClient, IBMCBPPMConnector>
    {
        #region Public Properties

        public override string ComponentName
        {
            get { return "BMCBPPMConnector"; }
        }

        public override string QueueName
        {
            get { return "mmbmcbppmconnector"; }
        }

        public override string DisplayName
        {
            get { return Resources.StringTable.COMPONENT_DISPLAYNAME_BMCBPPM_CONNECTOR; }
        }

        #endregion

        #region Singleton

        static object m_lockInstance = new object();
        static private BPPMManager m_instance = null;

        /// <summary>
        /// Both the null check and the creation run under the lock, so the first concurrent callers
        /// share a single instance.
        /// </summary>
        static BPPMManager Instance
        {
            get
            {
                lock (m_lockInstance)
                {
                    if (m_instance == null)
                        m_instance = new BPPMManager();
                    return m_instance;
                }
            }
        }

        #endregion

        public BPPMManager()
        {
        }

        #region Public Static Methods

        /// <summary>
        /// Calls the client directly, without the base class's CallMethod wrapper used by
        /// ChannelHostClientManager, and returns the service's result list unchanged.
        /// </summary>
        public static CallResult<List<EventManagerInfo>> ValidateConnectionAndGetEventManager(ConnectionSettings connection)
        {
            return Instance.Client.ValidateConnectionAndGetEventManager(connection);
        }

        /// <summary>
        /// The component name is passed as a literal that matches ComponentName, so both must
        /// change together if the name is renamed.
        /// </summary>
        public static bool IsLicensedAndLoaded()
        {
            return ComponentManagerProxy.Instance.IsComponentLicensedAndLoaded("BMCBPPMConnector", true);
        }
        #endregion
    }
}
