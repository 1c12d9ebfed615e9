using System.Collections.Generic;
using System.ServiceModel;
using System.Web;
using Evtaria.Models;
using Evtaria.Models.AccessControl;
using Evtaria.Common.Logging;
using Evtaria.Models.OperationsModule;
using Evtaria.ServiceModel.OperationsModule;
using System.Net.Sockets;
using Evtaria.AppLogic.ServiceModel;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Models.Tenants;
using Evtaria.ServiceModel;

namespace Evtaria.Web.UI.Modules
{
    /// <summary>
    /// Static facade over the operations service client: every call goes through one shared
    /// instance and maps connection failures to portal errors.
    /// </summary>
    public class OperationsModuleManager : ServiceClientWebPortal<OperationsModuleClient, IOperationsModule>
    {
        private static object m_lockInstance = new object();
        private static OperationsModuleManager m_instance = null;


        private static OperationsModuleManager Instance
        {
            get
            {
                // The lock keeps concurrent requests from creating two client instances.
                lock (m_lockInstance)
                {
                    if (m_instance == null)
                    {
                        m_instance = new OperationsModuleManager();
                    }

                    return m_instance;
                }

            }
        }

        public override string ComponentName
        {
            get
            {
                return "OperationsModule";
            }
        }

        public override string QueueName
        {
            get
            {
                // Queue name the base client uses to reach the operations module.
                return "mmopmodule";
            }
        }

        public override string DisplayName
        {
            get
            {
                // Shown in the timeout and no-response messages raised by CallMethod.
                return Resources.StringTable.COMPONENT_DISPLAYNAME_OPERATIONSMODULE;
            }
        }

        public static CallResult<UserAuthenticationConfiguration> GetUserAuthenticationSettings()
        {
            return Instance.CallMethod(delegate { return Instance.Client.GetUserAuthenticationSettings(); });
        }

        public static CallResult UpdateUserAuthenticationSettings(UserAuthenticationConfiguration settings)
        {
            return Instance.CallMethod(delegate { return Instance.Client.UpdateUserAuthenticationSettings(settings); });
        }

        /// <summary>
        /// bCreateNewCertAlways is passed through unchanged; whether a certificate is reused is
        /// decided by the service.
        /// </summary>
        public static CallResult SetHttpsBindingInIIS(string strPublicDns, string strSite, bool bCreateNewCertAlways)
        {
            return Instance.CallMethod(delegate { return Instance.Client.SetHttpsBindingInIIS(strPublicDns, strSite, bCreateNewCertAlways); });
        }

        /// <summary>
        /// bUpdateAllMobileAPIs is passed through unchanged.
        /// </summary>
        public static CallResult SetPublicDns(PublicDnsInfo publicDnsInfo, bool bUpdateAllMobileAPIs)
        {
            return Instance.CallMethod(delegate { return Instance.Client.SetPublicDns(publicDnsInfo, bUpdateAllMobileAPIs); });
        }

        public static CallResult SetMobileAPILoggingLevel(CTraceLogger.ELoggingLevel loggingLevel)
        {
            return Instance.CallMethod(delegate { return Instance.Client.SetMobileAPILoggingLevel(loggingLevel); });
        }

        public static CallResult ClearMobileAPISessions()
        {
            return Instance.CallMethod(delegate { return Instance.Client.ClearMobileAPISessions(); });
        }

        public static CallResult<LogCleanerConfig> GetLogCleanerConfig()
        {
            return Instance.CallMethod(delegate { return Instance.Client.GetLogCleanerConfig(); });
        }

        public static CallResult UpdateLogCleanerConfig(LogCleanerConfig config)
        {
            return Instance.CallMethod(delegate { return Instance.Client.SetLogCleanerConfig(config); });
        }

        /// <summary>
        /// Reports the state of the tenant integrity check that
        /// StartRecalculateTenantInconsistencies starts.
        /// </summary>
        public static CallResult<TenantsIntegrityCheckStatus> GetIntegrityCheckStatus() 
        {
            return Instance.CallMethod(delegate { return Instance.Client.GetIntegrityCheckStatus(); });
        }

        /// <summary>
        /// Get information of all tenant conflicts between entities. Optionally get specific inconsistencies when filter is set.
        /// </summary>
        /// <param name="tenantId">When set only tenant inconsistencies with tenant are returned</param>
        /// <param name="entityTypes">When set only tenant inconsistencies of entities with entityTypes are returned</param>
        /// <param name="relationTypes">When set only tenant inconsistencies betweem entities with relationTypes are returned</param>
        /// <param name="entityId">When set only tenant inconsistencies of entity are returned</param>
        public static CallResult<List<TenantInconsistencyInfo>> GetTenantInconsistencies(int? tenantId = -1, EntityTypes? entityTypes = null, EntityRelationTypes? relationTypes = null, int? entityId = null)
        {
            return Instance.CallMethod(delegate { return Instance.Client.GetTenantInconsistencies(tenantId, entityTypes, relationTypes, entityId); });
        }

        /// <summary>
        /// Calculate all tenant associations of one entity including details of subentities which will lead to inconsistencies
        /// </summary>
        /// <param name="entityTypes">Button type cannot be recalculated</param>
        public static CallResult<TenantsIntegrityCheckResult> RecalculateTenantInconsistencies(EntityTypes entityTypes, int entityId)
        {
            return Instance.CallMethod(delegate { return Instance.Client.RecalculateTenantInconsistencies(entityTypes, entityId); });
        }

        /// <summary>
        /// Start recalculation of all tenant associations where tenantId is involved for all whole system if tenantId is negative or null. 
        /// Calculation can affect detail entities like EventSources rule in EventProviders which will lead to inconsistencies.
        /// </summary>
        public static CallResult<bool> StartRecalculateTenantInconsistencies(int? tenantId = -1, EntityTypes? entityTypes = null)
        {
            return Instance.CallMethod(delegate { return Instance.Client.StartRecalculateTenantInconsistencies(tenantId, entityTypes); });
        }
    }
}
