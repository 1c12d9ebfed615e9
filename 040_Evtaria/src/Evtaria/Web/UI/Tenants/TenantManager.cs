using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.Models.Modules;
using Evtaria.Models.Profiles;
using Evtaria.Models.Tenants;
using Evtaria.Tenants;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Web.UI.License;
using Evtaria.Web.UI.Modules;

namespace Evtaria.Web.UI.Tenants
{
    /// <summary>
    /// The portal's tenants: whether multi-tenancy is on (licensed and switched on in the server
    /// settings), which entities need a tenant, and the tenant pages' operations through
    /// TenantDataManager.
    /// </summary>
    public static class TenantManager
    {
        #region Multi-tenancy

        /// <summary>
        /// Only when the licence grants multi-tenancy and the server settings switch it on.
        /// </summary>
        public static bool IsMultiTenancyEnabled
        {
            get { return LicenseRestrictions.GetLicenseRestrictions().IsMultiTenancyEnabled && ComponentManagerProxy.Instance.IsMultiTenancyEnabled(); }
        }

        /// <summary>
        /// A tenant is required when multi-tenancy is on and the server settings do not allow the
        /// type without one.
        /// </summary>
        public static bool IsTenantRequiredForEntity(TenantEntityTypes entityType)
        {
            return IsMultiTenancyEnabled && !ComponentManagerProxy.Instance.GetAllowedTenantlessEntityTypes().HasFlag(entityType);
        }

        /// <summary>
        /// The entity type's tenant type of the same name; a type that has none needs no tenant.
        /// </summary>
        public static bool IsTenantRequiredForEntity(EntityTypes entityType)
        {
            TenantEntityTypes tenantEntityType;
            return Enum.TryParse(entityType.ToString(), out tenantEntityType) && tenantEntityType != TenantEntityTypes.None && IsTenantRequiredForEntity(tenantEntityType);
        }

        /// <summary>
        /// True when every type in the flags needs a tenant.
        /// </summary>
        public static bool IsTenantRequiredForAllEntityTypes(EntityTypes entityTypes, ConfigurationTypes[] configurationTypes)
        {
            var types = Enum.GetValues(typeof(EntityTypes)).Cast<EntityTypes>().Where(t => (int)t > 0 && ((int)t & ((int)t - 1)) == 0 && entityTypes.HasFlag(t)).ToList();
            return types.Count > 0 && types.All(IsTenantRequiredForEntity);
        }

        #endregion

        #region Tenants

        public static List<TenantUIInfo> GetTenants()
        {
            return TenantDataManager.GetTenants().ToTenantUIInfos();
        }

        /// <summary>
        /// A new tenant (no id) starts as an empty custom one.
        /// </summary>
        public static TenantUIInfo GetTenantUIInfo(int? nTenantId)
        {
            if (!nTenantId.HasValue)
                return new TenantUIInfo { Type = TenantTypes.Custom };
            return TenantDataManager.GetTenant(nTenantId.Value).ToTenantUIInfo();
        }

        public static bool TenantNameExists(string strName, int? nExcludeTenantId)
        {
            return TenantDataManager.TenantNameExists(strName, nExcludeTenantId);
        }

        public static TenantUIInfo InsertTenant(TenantInfo tenant)
        {
            tenant.CreatedBy = MMIdentity.Current?.UserInfo?.Id;
            TenantDataManager.AddTenant(tenant);
            return GetTenantUIInfo(tenant.ID);
        }

        public static TenantUIInfo UpdateTenant(TenantInfo tenant)
        {
            TenantDataManager.AddOrUpdateTenant(tenant);
            return GetTenantUIInfo(tenant.ID);
        }

        /// <summary>
        /// Makes the tenant the default one; the former default becomes a custom tenant.
        /// </summary>
        public static void SetDefaultTenant(int nTenantId)
        {
            foreach (var tenant in TenantDataManager.GetTenants())
            {
                var type = tenant.ID == nTenantId ? TenantTypes.BuildInDefault : tenant.Type == TenantTypes.BuildInDefault ? TenantTypes.Custom : tenant.Type;
                if (type != tenant.Type)
                {
                    tenant.Type = type;
                    TenantDataManager.AddOrUpdateTenant(tenant);
                }
            }
        }

        public static bool DeleteTenants(IEnumerable<int> tenantIds)
        {
            return TenantDataManager.DeleteTenants(tenantIds.ToList());
        }

        public static void CopyTenants(IEnumerable<int> tenantIds)
        {
            TenantDataManager.CopyTenants(tenantIds.ToList(), Resources.StringTable.RULE_COPY_NAME_PREFIX + " {0}", MMIdentity.Current?.UserInfo?.Id);
        }

        /// <summary>
        /// Every tenant for a global administrator, else the tenants the user belongs to; none
        /// for no user.
        /// </summary>
        public static List<TenantInfo> GetTenantsAssignableByUser(UserInfo userInfo)
        {
            if (userInfo == null)
                return new List<TenantInfo>();
            return userInfo.IsGlobalAdmin() ? TenantDataManager.GetTenants() : TenantDataManager.GetTenantsOfUser(userInfo.Id);
        }

        public static List<TenantInfo> GetTenantsAssignableByUser(UserInfo userInfo, out bool bHasSingleTenant)
        {
            var tenants = GetTenantsAssignableByUser(userInfo);
            bHasSingleTenant = tenants.Count == 1;
            return tenants;
        }

        #endregion

        #region Entities

        public static int GetTenantEntitiesCount(int nTenantId, EntityTypes? entityTypes, ConfigurationTypes[] configurationTypes, string strSearch)
        {
            return TenantDataManager.GetTenantEntitiesCount(nTenantId, entityTypes, configurationTypes, strSearch);
        }

        public static int GetUnassignedEntitiesCount(EntityTypes? entityTypes, ConfigurationTypes[] configurationTypes, string strSearch)
        {
            return TenantDataManager.GetUnassignedEntitiesCount(entityTypes, configurationTypes, strSearch);
        }

        public static bool AnyAvailableTenantEntities(int nTenantId, EntityTypes? entityTypes, ConfigurationTypes[] configurationTypes, string strSearch)
        {
            return TenantDataManager.AnyAvailableTenantEntities(nTenantId, entityTypes, configurationTypes, strSearch);
        }

        public static List<Evtaria.Models.Entity> GetAvailableTenantEntities(int nTenantId, EntityTypes? entityTypes, ConfigurationTypes[] configurationTypes, string strSearch, int nTake)
        {
            return TenantDataManager.GetAvailableTenantEntities(nTenantId, entityTypes, configurationTypes, strSearch, null, nTake);
        }

        /// <summary>
        /// The tenant's entities for the page, with their tenants, icons and edit links.
        /// </summary>
        public static List<TenantEntityUIInfo> GetTenantEntityUIInfos(int nTenantId, EntityTypes? entityTypes, ConfigurationTypes[] configurationTypes, string strSearch, int nStartRowIndex, int nMaximumRows)
        {
            return TenantDataManager.GetTenantEntities(nTenantId, entityTypes, configurationTypes, strSearch, nStartRowIndex, nMaximumRows)
                .Select(e => ToTenantEntityUIInfo(e, e.EntityTenants)).ToList();
        }

        /// <summary>
        /// The entities that belong to no tenant, for the page.
        /// </summary>
        public static List<TenantEntityUIInfo> GetUnassignedEntityUIInfos(EntityTypes? entityTypes, ConfigurationTypes[] configurationTypes, string strSearch, int nStartRowIndex, int nMaximumRows)
        {
            return TenantDataManager.GetUnassignedEntities(entityTypes, configurationTypes, strSearch, nStartRowIndex, nMaximumRows)
                .Select(e => ToTenantEntityUIInfo(e, new List<TenantEntityInfo>())).ToList();
        }

        private static TenantEntityUIInfo ToTenantEntityUIInfo(Evtaria.Models.Entity entity, List<TenantEntityInfo> entityTenants)
        {
            int nEntityId = entity.ID ?? 0;
            return new TenantEntityUIInfo
            {
                EntityID = nEntityId,
                EntityType = entity.Type,
                EntityUniqueID = entity.UniqueID ?? 0,
                DisplayName = entity.DisplayName,
                Description = entity.Description,
                EntityTypeName = EntityManager.EntityTypeToString(entity.Type, nEntityId),
                IconUrl = EntityManager.GetEntityIcon16Url(entity.Type, nEntityId),
                EditUrl = EntityManager.GetEntityEditUrl(entity.Type, nEntityId, entity.Name),
                EntityTenants = entityTenants,
                TenantIsRequired = IsTenantRequiredForEntity(entity.Type)
            };
        }

        /// <summary>
        /// An entity whose type needs a tenant must keep at least one, and one whose type allows no
        /// more than one tenant may not get more; strMessage tells the user which.
        /// </summary>
        public static bool ValidateTenantSelection(Evtaria.Models.Entity entity, IEnumerable<int> tenantIds, out string strMessage)
        {
            int nCount = tenantIds?.Count() ?? 0;
            strMessage = null;
            if (nCount == 0 && IsTenantRequiredForEntity(entity.Type))
                strMessage = string.Format(Resources.StringTable.TENANTS_SELECT_ANY_FOR_ENTITY, entity.DisplayName);
            else if (nCount > 1 && (TenantEntityInfo.EntityTypesSupportMultiTenants & entity.Type) == 0)
                strMessage = string.Format(Resources.StringTable.TENANTS_SELECT_ONE_FOR_ENTITY, entity.DisplayName);
            return strMessage == null;
        }

        #endregion

        #region Integrity

        private static readonly object m_lockIntegrityCheck = new object();
        private static bool m_bIntegrityCheckRunning;
        private static bool m_bIntegrityCheckError;
        private static DateTime? m_dtIntegrityCheckStart;
        private static DateTime? m_dtIntegrityCheckEnd;

        /// <summary>
        /// Recalculates the tenant inconsistencies in the background; false when a check is
        /// already running.
        /// </summary>
        public static bool StartIntegrityCheck(int nTimeout, int? nTenantId)
        {
            lock (m_lockIntegrityCheck)
            {
                if (m_bIntegrityCheckRunning)
                    return false;
                m_bIntegrityCheckRunning = true;
                m_bIntegrityCheckError = false;
                m_dtIntegrityCheckStart = DateTime.UtcNow;
                m_dtIntegrityCheckEnd = null;
            }
            System.Threading.ThreadPool.QueueUserWorkItem(state =>
            {
                bool bError = false;
                try
                {
                    TenantDataManager.RecalculateTenantInconsistencies(nTimeout, nTenantId);
                }
                catch (Exception)
                {
                    bError = true;
                }
                lock (m_lockIntegrityCheck)
                {
                    m_bIntegrityCheckError = bError;
                    m_dtIntegrityCheckEnd = DateTime.UtcNow;
                    m_bIntegrityCheckRunning = false;
                }
            });
            return true;
        }

        /// <summary>
        /// The state of the last check, its times in the user's time zone.
        /// </summary>
        public static TenantIntegrityCheckStatusData GetIntegrityCheckStatus(DateTimeManager dateTimeManager)
        {
            lock (m_lockIntegrityCheck)
            {
                return new TenantIntegrityCheckStatusData
                {
                    IsRunning = m_bIntegrityCheckRunning,
                    IsError = m_bIntegrityCheckError,
                    StartTime = m_dtIntegrityCheckStart.HasValue ? dateTimeManager.ToDisplayTime(m_dtIntegrityCheckStart.Value) : (DateTime?)null,
                    EndTime = m_dtIntegrityCheckEnd.HasValue ? dateTimeManager.ToDisplayTime(m_dtIntegrityCheckEnd.Value) : (DateTime?)null,
                    StatusText = m_bIntegrityCheckRunning ? Resources.StringTable.TENANTS_INTEGRITY_CHECK_STARTED
                        : m_dtIntegrityCheckEnd.HasValue ? Resources.StringTable.TENANTS_INTEGRITY_CHECK_COMPLETED : null,
                    InfoText = m_dtIntegrityCheckEnd.HasValue ? Resources.StringTable.TENANTS_INTEGRITY_LAST_CHECK + " " + dateTimeManager.ToDisplayTime(m_dtIntegrityCheckEnd.Value) : null
                };
            }
        }

        public static List<TenantInconsistencyInfo> GetTenantInconsistencies()
        {
            return TenantDataManager.GetTenantInconsistencies();
        }

        public static void RecalculateTenantInconsistencies(EntityTypes entityTypes, int nEntityId)
        {
            TenantDataManager.RecalculateTenantInconsistencies(TenantInfo.PublicTenant, entityTypes, null, nEntityId);
        }

        #endregion
    }
}
