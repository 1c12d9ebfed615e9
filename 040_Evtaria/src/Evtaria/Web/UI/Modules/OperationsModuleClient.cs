using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Logging;
using Evtaria.Models;
using Evtaria.Models.AccessControl;
using Evtaria.Models.OperationsModule;
using Evtaria.Models.Tenants;
using Evtaria.ServiceModel;
using Evtaria.ServiceModel.OperationsModule;

namespace Evtaria.Web.UI.Modules
{
    /// <summary>
    /// Client of the operations module's WCF service over the endpoints the module stored.
    /// </summary>
    public class OperationsModuleClient : MultiClientBase<IOperationsModule>, IOperationsModule
    {
        public OperationsModuleClient(RemoteEndpointAddress[] endpoints)
            : base(endpoints)
        {
        }

        public CallResult SetHttpsBindingInIIS(string strPublicDns, string strSite, bool bCreateNewCertAlways)
        {
            return Invoke(c => c.SetHttpsBindingInIIS(strPublicDns, strSite, bCreateNewCertAlways));
        }

        public CallResult<X509Certificate2> GetCertificateOfHttpsBinding(string strSite)
        {
            return Invoke(c => c.GetCertificateOfHttpsBinding(strSite));
        }

        public CallResult SetLogCleanerConfig(LogCleanerConfig config)
        {
            return Invoke(c => c.SetLogCleanerConfig(config));
        }

        public CallResult<LogCleanerConfig> GetLogCleanerConfig()
        {
            return Invoke(c => c.GetLogCleanerConfig());
        }

        public CallResult<UserAuthenticationConfiguration> GetUserAuthenticationSettings()
        {
            return Invoke(c => c.GetUserAuthenticationSettings());
        }

        public CallResult UpdateUserAuthenticationSettings(UserAuthenticationConfiguration settings)
        {
            return Invoke(c => c.UpdateUserAuthenticationSettings(settings));
        }

        public CallResult SetPublicDns(PublicDnsInfo publicDnsInfo, bool bUpdateAllMobileAPIs)
        {
            return Invoke(c => c.SetPublicDns(publicDnsInfo, bUpdateAllMobileAPIs));
        }

        public CallResult ClearMobileAPISessions()
        {
            return Invoke(c => c.ClearMobileAPISessions());
        }

        public CallResult SetMobileAPILoggingLevel(CTraceLogger.ELoggingLevel loggingLevel)
        {
            return Invoke(c => c.SetMobileAPILoggingLevel(loggingLevel));
        }

        public CallResult<List<TenantInconsistencyInfo>> GetTenantInconsistencies(int? tenantId, EntityTypes? entityTypes, EntityRelationTypes? relationTypes, int? entityId)
        {
            return Invoke(c => c.GetTenantInconsistencies(tenantId, entityTypes, relationTypes, entityId));
        }

        public CallResult<TenantsIntegrityCheckResult> RecalculateTenantInconsistencies(EntityTypes entityTypes, int entityId)
        {
            return Invoke(c => c.RecalculateTenantInconsistencies(entityTypes, entityId));
        }

        public CallResult<bool> StartRecalculateTenantInconsistencies(int? tenantId, EntityTypes? entityTypes)
        {
            return Invoke(c => c.StartRecalculateTenantInconsistencies(tenantId, entityTypes));
        }

        public CallResult<TenantsIntegrityCheckStatus> GetIntegrityCheckStatus()
        {
            return Invoke(c => c.GetIntegrityCheckStatus());
        }
    }
}
