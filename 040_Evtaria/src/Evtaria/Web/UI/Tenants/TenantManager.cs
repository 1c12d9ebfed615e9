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

        #endregion

        #region Integrity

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
