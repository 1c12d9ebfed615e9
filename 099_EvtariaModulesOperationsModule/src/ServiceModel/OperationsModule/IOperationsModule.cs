using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using Evtaria.Models.OperationsModule;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Logging;
using Evtaria.Models;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Tenants;

namespace Evtaria.ServiceModel.OperationsModule
{
    /// <summary>
    /// The WCF service of the operations module, which the portal calls: the web server's HTTPS
    /// binding, the log cleaner, the mobile API settings and the tenants' integrity check.
    /// </summary>
    [ServiceContract(Name = "OperationsModule", ConfigurationName = "OperationsModule")]
    public interface IOperationsModule
    {
        [OperationContract]
        CallResult SetHttpsBindingInIIS(string strPublicDns, string strSite, bool bCreateNewCertAlways);

        [OperationContract]
        CallResult<X509Certificate2> GetCertificateOfHttpsBinding(string strSite);

        [OperationContract]
        CallResult SetLogCleanerConfig(LogCleanerConfig config);

        [OperationContract]
        CallResult<LogCleanerConfig> GetLogCleanerConfig();

        [OperationContract]
        CallResult<UserAuthenticationConfiguration> GetUserAuthenticationSettings();

        [OperationContract]
        CallResult UpdateUserAuthenticationSettings(UserAuthenticationConfiguration settings);

        [OperationContract]
        CallResult SetPublicDns(PublicDnsInfo publicDnsInfo, bool bUpdateAllMobileAPIs);

        [OperationContract]
        CallResult ClearMobileAPISessions();

        [OperationContract]
        CallResult SetMobileAPILoggingLevel(CTraceLogger.ELoggingLevel loggingLevel);

        [OperationContract]
        CallResult<List<TenantInconsistencyInfo>> GetTenantInconsistencies(int? tenantId, EntityTypes? entityTypes, EntityRelationTypes? relationTypes, int? entityId);

        [OperationContract]
        CallResult<TenantsIntegrityCheckResult> RecalculateTenantInconsistencies(EntityTypes entityTypes, int entityId);

        [OperationContract]
        CallResult<bool> StartRecalculateTenantInconsistencies(int? tenantId, EntityTypes? entityTypes);

        [OperationContract]
        CallResult<TenantsIntegrityCheckStatus> GetIntegrityCheckStatus();
    }
}
