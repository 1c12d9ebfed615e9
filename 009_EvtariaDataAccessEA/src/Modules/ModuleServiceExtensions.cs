/*
 * Maps module-service database rows and module configuration items into model info objects. Each
 * mapper returns null when its source row is null. Tenant lists are turned into arrays while
 * mapping, and any null tenant ID is stored as -1.
 */
using Evtaria.Models.Modules;
using Evtaria.Common.Conversion;
using System.Data.Linq.SqlClient;
using System.Linq;
using Evtaria.DataAccess.EA.Database;
using System;

namespace Evtaria.DataAccess.EA.Modules
{
    internal static class ModuleServiceExtensions
    {
        #region ModuleService

        public static ModuleServiceInfo ToModuleServiceInfo(this ModuleService moduleService)
        {
            // Passing null for tenants leaves TenantIDs null rather than an empty array.
            return moduleService.ToModuleServiceInfo(null);
        }

        /// <summary>
        /// ToArray runs the tenant query here, so its data context must still be open; tenants {3,
        /// null} become [3, -1].
        /// </summary>
        public static ModuleServiceInfo ToModuleServiceInfo(this ModuleService moduleService, IQueryable<int?> tenantIds)
        {
            if (moduleService == null) return null;

            return new ModuleServiceInfo
            {
                ID = moduleService.ID,
                ModuleID = moduleService.ModuleID,
                ServiceID = moduleService.ServiceID,
                TenantIDs = tenantIds?.Select(tid => tid ?? -1).ToArray()
            };
        }

        #endregion

        #region ModuleConfigurationItem

        public static ModuleServiceDetails ToModuleServiceDetails(this ModuleConfigurationItem mci, ModuleService moduleService, IQueryable<int?> tenantIds)
        {
            // A null configuration item yields null even when a module service is supplied.
            if (mci == null) return null;

            return new ModuleServiceDetails
            {
                ConfigurationItemID = mci?.ID,
                ModuleID = mci?.ModuleID,
                ModuleServiceID = moduleService?.ID,
                Name = mci?.Name,
                ServiceID = mci == null ? moduleService?.ServiceID : mci.ServiceID,
                IsActive = (mci == null || mci.IsActive == true),
                StatusCode = (mci == null ? 0 : mci.StatusCode),
                LastStatusUpdate = (mci == null ? DateTime.MinValue : mci.LastStatusUpdate),
                StatusDescription = mci?.StatusDescription,
                StatusDescription_DE = mci?.StatusDescription_DE,
                ServerID = mci?.ServerID,
                TenantIDs = tenantIds?.Select(tid => tid ?? -1).ToArray()
            };
        }

        #endregion

        #region ModuleServiceRelation

        /// <summary>
        /// The relation type integer is converted to ModuleServiceRelationTypes through EnumHelper,
        /// with the enum value 0 passed as the fallback.
        /// </summary>
        public static ModuleServiceRelationInfo ToModuleServiceRelationInfo(this ModuleService moduleService, ModuleService moduleServiceRelated, int relationType)
        {
            if (moduleService == null) return null;

            return new ModuleServiceRelationInfo
            {
                ModuleServiceID = moduleService.ID,
                ModuleID = moduleService.ModuleID,
                ServiceID = moduleService.ServiceID,

                RelatedModuleServiceID = moduleServiceRelated.ID,
                RelatedModuleID = moduleServiceRelated.ModuleID,
                RelatedServiceID = moduleServiceRelated.ServiceID,

                RelationType = EnumHelper.ParseToEnum<ModuleServiceRelationTypes>(relationType, (ModuleServiceRelationTypes)0)
            };
        }

        #endregion

    }
}
