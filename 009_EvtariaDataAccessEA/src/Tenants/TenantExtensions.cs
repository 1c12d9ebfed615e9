/*
 * Converts tenant rows, tenant-entity links, buffered inconsistency results and entity rows from
 * the EA database into the model objects used by callers, and copies tenant fields back into a
 * database row. The ToTenantInfo and ToTenantDetails conversions share the TenantInfo.Update field
 * copy, and ToTenantDetails reuses ToTenantEntityInfo for its entity list, as ToEntityTenantsInfo
 * does for the optional links it receives. Integer columns become enums through
 * EnumHelper.ParseToEnum, each call given a None or Custom default, and the model enums are cast
 * back to int when written to the row.
 */
using System;
using System.ComponentModel.Design;
using System.Linq;
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Common;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Models.Tenants;

namespace Evtaria.DataAccess.EA.Tenants
{
    public static class TenantExtensions
    {
        public static TenantInfo ToTenantInfo(this Database.Tenant tenant)
        {
            if (tenant == null) return null;

            var tenantInfo = new TenantInfo();
            tenantInfo.Update(tenant);

            return tenantInfo;
        }

        /// <summary>
        /// With allTenantsIfNull set, a null row becomes a pseudo-tenant with ID -1, the same value
        /// ToTenantEntityInfo gives a link whose TenantID is null.
        /// </summary>
        public static TenantInfo ToTenantInfo(this Database.Tenant tenant, bool allTenantsIfNull)
        {
            if (tenant == null)
            {
                if (!allTenantsIfNull) return null;

                // add a fake 'tenant' info object as a representation of all tenants.
                return new TenantInfo
                {
                    ID = -1,
                    Enabled = true,
                    Type = TenantTypes.Custom,
                    Name = "All",
                    Description = "All tenant entity",
                    Options = TenantOptions.None,
                    CreatedBy = default(int?)
                };
            }

            var tenantInfo = new TenantInfo();
            tenantInfo.Update(tenant);

            return tenantInfo;
        }

        /// <summary>
        /// Has no null guard of its own; both ToTenantInfo overloads and ToTenantDetails check the
        /// row for null before calling it.
        /// </summary>
        public static void Update(this TenantInfo tenantInfo, Database.Tenant tenant)
        {
            tenantInfo.ID = tenant.ID;
            tenantInfo.Name = tenant.Name;
            tenantInfo.Description = tenant.Description;
            tenantInfo.Enabled = tenant.Enabled;
            tenantInfo.Type = EnumHelper.ParseToEnum(tenant.Type, TenantTypes.Custom);
            tenantInfo.Options = EnumHelper.ParseToEnum(tenant.Options, TenantOptions.None);
            tenantInfo.CreatedBy = tenant.CreatedBy;
        }


        /// <summary>
        /// Either argument being null makes this a no-op rather than an exception.
        /// </summary>
        public static void Update(this Database.Tenant tenant, TenantInfo tenantInfo)
        {
            if (tenant == null || tenantInfo == null) return;
            // Only a row whose ID is still 0 takes the model's ID, so an existing row is never
            // renumbered; for example, row ID 7 with model ID 9 stays 7.
            if (tenant.ID == 0) tenant.ID = tenantInfo.ID;
            tenant.Name = tenantInfo.Name;
            tenant.Description = tenantInfo.Description;
            tenant.Enabled = tenantInfo.Enabled;
            tenant.Type = (int)tenantInfo.Type;
            tenant.Options = (int)tenantInfo.Options;
            // A null CreatedBy on the model keeps the row's current creator instead of clearing
            // it.
            tenant.CreatedBy = tenantInfo.CreatedBy ?? tenant.CreatedBy;
        }

        public static TenantDetails ToTenantDetails(this Database.Tenant tenant)
        {
            if (tenant == null) return null;

            var tenantDetails = new TenantDetails();
            // Calling the TenantInfo overload of Update on TenantDetails means TenantDetails
            // derives from TenantInfo, so the base tenant fields are filled the same way as in
            // ToTenantInfo.
            tenantDetails.Update(tenant);

            // Entities stays null, not an empty list, when the row has no loaded TenantEntities
            // collection.
            tenantDetails.Entities = tenant.TenantEntities?.Select(e => e.ToTenantEntityInfo()).ToList();
            return tenantDetails;
        }

        public static TenantEntityInfo ToTenantEntityInfo(this TenantEntity tenantEntity)
        {
            if (tenantEntity == null) return null;

            return new TenantEntityInfo
            {
                ID = tenantEntity.ID,
                TenantID = tenantEntity.TenantID ?? -1,
                EntityID = tenantEntity.EntityID,
                EntityType = EnumHelper.ParseToEnum(tenantEntity.EntityType, EntityTypes.None),
                Options = EnumHelper.ParseToEnum(tenantEntity.Options, TenantEntityOptions.None)
            };
        }

        /// <summary>
        /// Unlike the other conversions there is no null check, so a null result object throws
        /// here.
        /// </summary>
        public static TenantInconsistencyInfo ToInconsistencyInfo(this sp_GetBufferedTenantInconsistenciesResult inconsistency)
        {
            return new TenantInconsistencyInfo
            {
                ID = inconsistency.ID,
                TenantID = inconsistency.TenantID,
                ParentEntityID = inconsistency.ParentEntityID,
                ParentEntityType = EnumHelper.ParseToEnum(inconsistency.ParentEntityType, EntityTypes.None),
                ChildEntityID = inconsistency.ChildEntityID,
                ChildEntityType = EnumHelper.ParseToEnum(inconsistency.ChildEntityType, EntityTypes.None),
                RelationType = EnumHelper.ParseToEnum(inconsistency.RelationType, EntityRelationTypes.None),
                ChildDeleted = inconsistency.ChildDeleted,
                TenantName = inconsistency.TenantName,
                ParentName = inconsistency.ParentName,
                ParentDisplayName = string.IsNullOrWhiteSpace(inconsistency.ParentDisplayName) ? inconsistency.ParentName : inconsistency.ParentDisplayName,
                ChildName = inconsistency.ChildName,
                ChildDisplayName = string.IsNullOrWhiteSpace(inconsistency.ChildDisplayName) ? inconsistency.ChildName : inconsistency.ChildDisplayName,
            };
        }

        /// <summary>
        /// Without tenantEntities, EntityTenants is left null; when a query is passed, ToList runs
        /// it here.
        /// </summary>
        public static EntityTenantsInfo ToEntityTenantsInfo(this Entity entity, IQueryable<TenantEntity> tenantEntities = null)
        {
            if (entity == null) return null;

            var entityTenantsInfo = new EntityTenantsInfo();
            // Writing through the base Evtaria.Models.Entity type sets the inherited members
            // directly; UniqueID receives the row's own ID while ID receives its EntityID.
            var baseEntity = (Evtaria.Models.Entity)entityTenantsInfo;
            baseEntity.UniqueID = entity.ID;
            baseEntity.ID = entity.EntityID;
            baseEntity.Name = entity.Name;
            baseEntity.DisplayName = string.IsNullOrWhiteSpace(entity.DisplayName) ? entity.Name : entity.DisplayName;
            baseEntity.Type = EnumHelper.ParseToEnum(entity.EntityType, EntityTypes.None);
            baseEntity.Deleted = entity.Deleted;
            entityTenantsInfo.EntityTenants = tenantEntities?.Select(te => te.ToTenantEntityInfo()).ToList();

            return entityTenantsInfo;
        }        
    }
}
