using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using System.Linq.Expressions;
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Text;
using Evtaria.Models;
using Evtaria.Models.Modules;
using Evtaria.Models.Tenants;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Entities;
using Evtaria.Tenants;
using Entity = Evtaria.DataAccess.EA.Database.Entity;

namespace Evtaria.DataAccess.EA.Tenants
{  
    public class TenantDataManager : BaseDataManager
    {
        private const int MaxTenantNameLength = 255;

        /// <summary>
        /// These are bit masks over EntityTypes, tested with "&amp; mask &gt; 0". Each bit set in a
        /// mask selects one entity type, so adding a type to one of these groups means changing the
        /// number.
        /// </summary>
        private const EntityTypes SharedEntityTypes = (EntityTypes)352256;
        private const EntityTypes AllEntityTypes = (EntityTypes)917503;
        private const EntityTypes AssignableEntityTypes = (EntityTypes)354079;
        private const EntityTypes PublicAvailableEntityTypes = (EntityTypes)352785;

        /// <summary>
        /// This is compiled once and reused for every call. When nExcludeTenantId is given, that
        /// tenant's own row is skipped, so an existing tenant can be renamed to its current name.
        /// </summary>
        // compared as int? (a cast of the parameter is evaluated before translation under Mono and throws for null)
        private static readonly Func<MMEADataContext, string, int?, bool> DoesTenantNameExist = CompiledQuery.Compile((MMEADataContext context, string tenantName, int? nExcludeTenantId) => context.Tenants.Any(t => t.Name == tenantName && (nExcludeTenantId == null || t.ID != nExcludeTenantId)));

        /// <summary>
        /// These delegates are not set in this class. They stay null until assigned elsewhere, so
        /// calling one before then throws.
        /// </summary>
        internal static Func<MMEADataContext, int, int?, int?, IQueryable<int>> QueryEntityIdsOfSameTenant;

        internal static Func<MMEADataContext, int, int?, int?, int?, IQueryable<int>> QueryEntityIdsOfSameTenant2;

        /// <summary>
        /// queries the ids of all users which are assigned to at least one tenant of the given user
        /// </summary>
        internal static readonly Func<MMEADataContext, int, IQueryable<int>> QueryUserIdsOfSameTenant = (context, userId) =>
            (from t1 in context.TenantEntities
             join t2 in context.TenantEntities on t1.TenantID equals t2.TenantID
             where t2.EntityType == (int)EntityTypes.User && t2.EntityID == userId && t1.EntityType == (int)EntityTypes.User
             select t1.EntityID).Distinct();

        public static Func<MMEADataContext, int?, int?, bool> IsPublicTenantEntityQuery;
        
        #region Tenant
        public static List<TenantInfo> GetTenants()
        {
            using (MMEADataContext context = GetDataContext())
            {
                return context.Tenants.OrderBy(t => t.Name).Where(t => t.Enabled).Select(t => t.ToTenantInfo()).ToList();
            }
        }

        public static TenantInfo GetTenant(int id)
        {
            using (MMEADataContext context = GetDataContext())
            {
                var tenant = context.Tenants.Where(t => t.ID == id).SingleOrDefault();
                return tenant == null ? null : tenant.ToTenantInfo();
            }
        }

        public static TenantDetails GetTenantDetails(int id)
        {
            using (MMEADataContext context = GetDataContext())
            {
                var tenant = context.Tenants.Where(t => t.ID == id).SingleOrDefault();
                return tenant == null ? null : tenant.ToTenantDetails();
            }
        }

        /// <summary>
        /// Creates full copies of one or more tenants. This copy will include the tenant's names, descriptions, 
        /// enabled states and options and all of it's assigned entities and their associated options.
        /// </summary>
        /// <param name="tenantIds"></param>
        /// <param name="formatCopyName"></param>
        /// <param name="createdBy"></param>
        public static void CopyTenants(List<int> tenantIds, string formatCopyName, int? createdBy)
        {
            using (MMEADataContext context = GetDataContext())
            {
                foreach (var nId in tenantIds)
                {
                    // Ids with no matching tenant are skipped without an error.
                    Tenant tenantOriginal = context.Tenants.FirstOrDefault(r => r.ID == nId);
                    if (tenantOriginal != null)
                    {
                        string copyName = GetAvailableTenantCopyName(context, tenantOriginal.Name, formatCopyName);
                        Tenant copy = CreateTenantCopy(tenantOriginal, copyName);
                        copy.CreatedBy = createdBy;
                        context.Tenants.InsertOnSubmit(copy);
                        // The TenantEntity rows need copy.ID. It only exists once the insert has
                        // been submitted, so this first submit must come before
                        // CreateTenantEntitiesCopy.
                        context.SubmitChanges(); //needed to create the ID of the tenant that is needed by the following line
                        // Only EntityID and EntityType are copied. Options on each row are left at
                        // their default, so Synchronized flags do not carry over to the copy. The
                        // copy is always created as a Normal tenant, even when the original is the
                        // Default tenant.
                        copy.TenantEntities = CreateTenantEntitiesCopy(copy.ID, tenantOriginal.TenantEntities);
                        context.SubmitChanges();
                    }
                }
            }
        }

        private static Tenant CreateTenantCopy(Tenant tenantOriginal, string copyName)
        {
            return new Tenant()
                                {
                                    Name = copyName,
                                    Description = tenantOriginal.Description,
                                    Type = (int)TenantTypes.Custom,
                                    Enabled = tenantOriginal.Enabled,
                                    Options = tenantOriginal.Options,
                                };
        }

        private static EntitySet<TenantEntity> CreateTenantEntitiesCopy(int tenantId, IEnumerable<TenantEntity> originalEntities)
        {
            EntitySet<TenantEntity> copyEntities = new EntitySet<TenantEntity>();
            foreach (TenantEntity original in originalEntities)
            {
                copyEntities.Add(new TenantEntity()
                {
                    TenantID = tenantId,
                    EntityID = original.EntityID,
                    EntityType = original.EntityType
                });
            }
            return copyEntities;
        }

        private static string GetAvailableTenantCopyName(MMEADataContext context, string tenantName, string format)
        {
            // The format must contain %NAME%, otherwise "%NAME% (%COUNT%)" is used. If it has
            // %NAME% but no %COUNT%, "%NAME% %COUNT%" is used instead.
            if (string.IsNullOrEmpty(format) || !format.Contains("%NAME%"))
            {
                format = string.Format("{0} ({1})", "%NAME%", "%COUNT%");
            }
            if (!format.Contains("%COUNT%"))
            {
                format = string.Format("{0} {1}", "%NAME%", "%COUNT%");
            }

            //Get available name by checking the tenant name with incremental counter variable added to the end of the tenant name
            int constStrLength = 0;
            // This reserves 4 characters on top of the fixed text of the format. The fixed text is
            // whatever remains once the two placeholders are stripped.
            constStrLength += 4;    //two parenthesis and two space characters
            // Worked example for "%NAME% (%COUNT%)": the fixed text " ()" is 3 characters, so the
            // total reserve is 7 and a name may be at most 248 characters before it is shortened.
            constStrLength += format.Replace("%NAME%", string.Empty).Replace("%COUNT%", string.Empty).Length;
            int maxTenantNameLength = MaxTenantNameLength - constStrLength;
            if (tenantName.Length > maxTenantNameLength)
            {
                // Long names are cut to the limit minus 4 and end in "...". This leaves room for
                // the counter, which has at least two digits.
                tenantName = string.Format("{0}...", tenantName.SafeSubstring(0, maxTenantNameLength - 4));
            }

            // The counter starts at 1 and is written with at least two digits (01, 02, ...). It
            // keeps going until a name is found that no tenant uses.
            int count = 1;
            string newTenantName = string.Empty;
            format = format.Replace("%NAME%", tenantName);
            do
            {
                newTenantName = format.Replace("%COUNT%", count.ToString("00"));
                count++;
            } while (TenantNameExists(newTenantName, null));
            return newTenantName;
        }

        /// <summary>
        /// Checks if a tenant name is already existing or not.
        /// </summary>
        /// <param name="tenantName"></param>
        /// <param name="nExcludeTenantId"></param>
        /// <returns></returns>
        public static bool TenantNameExists(string tenantName, int? nExcludeTenantId)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return DoesTenantNameExist(context, tenantName, nExcludeTenantId);
            }   
        }

        public static bool DeleteTenants(List<int> tenantIds)
        {
            using (MMEADataContext context = GetDataContext())
            {
                var tenants = context.Tenants.Where(t => tenantIds.Contains(t.ID)).ToList();
                // The Default tenant is never deleted, even when its id is passed in. Only when
                // nothing else is left to delete does the method return false.
                tenants.RemoveAll(t => t.Type == (int)TenantTypes.BuildInDefault);

                if (!tenants.Any())
                {
                    return false;
                }
                context.Tenants.DeleteAllOnSubmit(tenants);
                context.SubmitChanges();
                return true;
            }
        }

        public static void DeleteTenant(int id)
        {
            using (MMEADataContext context = GetDataContext())
            {
                var tenant = context.Tenants.Where(t => t.ID == id).SingleOrDefault();
                if (tenant != null)
                {
                    context.Tenants.DeleteOnSubmit(tenant);
                    context.SubmitChanges();
                }
            }
        }

        public static void AddTenant(TenantInfo tenantInfo)
        {
            using (MMEADataContext context = GetDataContext())
            {
                Tenant tenant = new Tenant();
                tenant.Update(tenantInfo);

                context.Tenants.InsertOnSubmit(tenant);
                context.SubmitChanges();
                tenantInfo.ID = tenant.ID;
            }
        }

        public static void AddOrUpdateTenant(TenantInfo tenantInfo)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Ids of 0 or less, and ids that match no tenant, fall through to an insert. In
                // that case tenantInfo.ID is overwritten with the new id.
                if (tenantInfo.ID > 0)
                {
                    var tenant = context.Tenants.Where(t => t.ID == tenantInfo.ID).SingleOrDefault();
                    if (tenant != null)
                    {
                        tenant.Update(tenantInfo);
                        context.SubmitChanges();
                        return;
                    }
                }
            }

            // This runs after the first context has been disposed. AddTenant then opens its own
            // context.
            AddTenant(tenantInfo);
        }
        #endregion
        
        #region TenantEntity
        /// <summary>
        /// gets the list of all tenants where the user is assigned to.
        /// </summary>
        /// <param name="profileId"></param>
        /// <returns></returns>
        public static List<TenantInfo> GetTenantsOfUser(int profileId)
        {
            return GetTenantsOfEntity(profileId, EntityTypes.User);
        }

        /// <summary>
        /// gets the list of all tenants where the given entity is assigned to.
        /// </summary>
        /// <param name="entityId"></param>
        /// <param name="entityType"></param>
        /// <returns></returns>
        public static List<TenantInfo> GetTenantsOfEntity(int entityId, EntityTypes entityType)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Rows with a null TenantID are public rows. Tenant is null for them, so the list
                // can hold whatever ToTenantInfo returns for a null tenant.
                return context.TenantEntities.Where(te => te.EntityID == entityId && te.EntityType == (int)entityType && (te.Tenant == null || te.Tenant.Enabled)).Select(te => te.Tenant.ToTenantInfo(true)).ToList();
            }
        }

        /// <summary>
        /// gets the tenant relations of the given entity
        /// </summary>
        public static List<TenantEntityInfo> GetEntityTenants(int entityId, EntityTypes entityType)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return context.TenantEntities.Where(te => te.EntityID == entityId && te.EntityType == (int)entityType && (te.Tenant == null || te.Tenant.Enabled)).Select(te => te.ToTenantEntityInfo()).ToList();
            }
        }
        
        /// <summary>
        /// gets the list of all tenant ids where the given entity is assigned to.
        /// </summary>
        public static List<int> GetTenantIdsOfEntity(int entityId, EntityTypes entityType)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // A null TenantID, meaning a public row, is reported as TenantInfo.PublicTenant so
                // that callers can tell it apart from a real tenant id.
                return context.TenantEntities.Where(te => te.EntityID == entityId && te.EntityType == (int)entityType).Select(te => te.TenantID ?? TenantInfo.PublicTenant).ToList(); 
            }
        }

        /// <summary>
        /// gets the list of all tenant ids where the given entities are assigned to.
        /// </summary>
        public static System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>> GetTenantIdsOfEnties(System.Collections.Generic.IEnumerable<int> entityIds, EntityTypes entityType)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return context.TenantEntities.
                    Where(te => entityIds.Contains(te.EntityID) && te.EntityType == (int)entityType).
                    GroupBy(te => te.EntityID).
                    Select(g => new {entityId = g.Key, tenantIds = g.Select(te => te.TenantID ?? TenantInfo.PublicTenant)}).
                    ToDictionary(g => g.entityId, g => g.tenantIds.ToList());
            }
        }
        
        /// <summary>
        /// gets list of entity ids (according to the given entity type to Qurey) which are members of tenants
        /// of given entity/user
        /// IMPORTANT : Don't use this function, if you want to use the results in a linq query of an context
        /// Otherwise you would run into an exception of too many connections.
        /// Use QueryEntityIdsOfSameTenant (which is the non-db-function version equivalent) instead.
        /// </summary>
        /// <param name="context">current context</param>
        /// <param name="userId">user id of user for which the tenants should queried</param>
        /// <param name="entityTypeToQuery">the relation type of which the entity ids of requested entity type is queried</param>
        [Obsolete("Dont use DB function in Where or Select clauses. Performance problem.")]
        internal static IQueryable<int> QueryEntityIdsOfUser(MMEADataContext context, int userId, EntityTypes entityTypeToQuery)
        {
            return QueryEntityIdsOfSameTenant_DBFunc(context, userId, EntityTypes.User, entityTypeToQuery);
        }

        /// <summary>
        /// gets list of entity ids (according to the given entity type to Qurey) which are members of tenants
        /// of given entity/user
        /// IMPORTANT : Don't use this function, if you want to use the results in a linq query of an context
        /// Otherwise you would run into an exception of too many connections.
        /// Use QueryEntityIdsOfSameTenant (which is the non-db-function version equivalent) instead.
        /// </summary>
        /// <param name="context">current context</param>
        /// <param name="entityId">entity id which entities are queried (there are n members in the tenant)</param>
        /// <param name="entityType">current entity type</param>
        /// <param name="entityTypeToQuery">the relation type of which the entity ids of requested entity type is queried</param>
        [Obsolete("Dont use DB function in Where or Select clauses. Performance problem.")] 
        internal static IQueryable<int> QueryEntityIdsOfSameTenant_DBFunc(MMEADataContext context, int entityId, EntityTypes entityType, EntityTypes entityTypeToQuery)
        {
            return context.fn_GetEntityIdsOfSameTenant(entityId, (int)entityType, (int)entityTypeToQuery).Select(te => te.EntityID);
        }

        [Obsolete("Dont use DB function in Where or Select clauses. Performance problem.")]
        internal static IQueryable<int> QueryEntityIdsOfSameTenant2_DBFunc(MMEADataContext context, int userId, int entityId, EntityTypes entityType, EntityTypes entityTypeToQuery)
        {
            return context.fn_GetEntityIdsOfSameTenant2(userId, entityId, (int)entityType, (int)entityTypeToQuery).Select(te => te.EntityID);
        }

        /// <summary>
        /// gets list of entity ids (according to the given entity type to Qurey) which are members of tenants
        /// of given entity/user
        /// </summary>
        /// <param name="entityId">entity id which entities are queried (there are n members in the tenant)</param>
        /// <param name="entityType">current entity type</param>
        /// <param name="entityTypeToQuery">the relation type of which the entity ids of requested entity type is queried</param>
        public static List<int> GetEntityIdsOfSameTenant(int entityId, EntityTypes entityType, EntityTypes entityTypeToQuery)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return context.fn_GetEntityIdsOfSameTenant(entityId, (int)entityType, (int)entityTypeToQuery).Select(entity => entity.EntityID).ToList();
            }
        }

        /// <summary>
        /// gets list of entity ids of tenants
        /// of given user
        /// </summary>
        /// <param name="userId">user id of user for which the tenants should queried</param>
        /// <param name="entityTypeToQuery">the relation type of which the entity ids of requested entity type is queried</param>
        public static List<int> GetEntityIdsOfUser(int userId, EntityTypes entityTypeToQuery)
        {
            return GetEntityIdsOfSameTenant(userId, EntityTypes.User, entityTypeToQuery);
        }
        
        /// <summary>
        /// query the list of entity ids of given entity type which have relation to one of given tenants(or no tenant which means they are available to all tenants).
        /// </summary>
        /// <param name="context">current context</param>
        /// <param name="entityType">the entity type of entity id list which is necessary to query</param>
        /// <param name="tenantIds">specifies tenants for which the entities are requested</param>
        /// <returns>IQuerable,so it can be used in exsisting expression without additional context or query</returns>
        internal static IQueryable<int> QueryEntityIdsOfTenants(MMEADataContext context, EntityTypes entityType, params int[] tenantIds)
        {
            // Public rows, those with a null TenantID, always match, whatever tenants are passed.
            // Each id is returned once even if the entity is linked to several of the given
            // tenants.
            return context.TenantEntities.Where(te => te.EntityType == (int)entityType && (te.TenantID == null || tenantIds.Contains(te.TenantID.Value))).Select(te => te.EntityID).Distinct();
        }
        
        /// <summary>
        /// query the list of entity ids of given entity type which have relation to one of given tenants(or no tenant which means they are available to all tenants).
        /// </summary>
        public static List<int> GetEntityIdsOfTenants(EntityTypes entityType, params int[] tenantIds)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return QueryEntityIdsOfTenants(context, entityType, tenantIds).ToList();
            }
        }

        /// <summary>
        /// gets all tenant entities with given tenant
        /// </summary>
        /// <param name="context"></param>
        /// <param name="tenantId"></param>
        /// <param name="types"></param>
        /// <returns></returns>
        private static IQueryable<TenantEntity> QueryTenantEntities(MMEADataContext context, int tenantId, EntityTypes? types = null)
        {
            // Public rows count toward a tenant only for entity types in SharedEntityTypes. Public
            // rows of other types are left out here.
            var queryTEntities = context.TenantEntities.Where(te => te.TenantID == tenantId || (te.TenantID == null && (te.EntityType & (int)SharedEntityTypes) > 0));

            // A filter of null, None or exactly AllEntityTypes means no type filter is applied.
            if (types != null && types != AllEntityTypes && types != EntityTypes.None)
            {
                queryTEntities = queryTEntities.Where(te => (te.EntityType & (int)(types)) > 0);
            }
            return queryTEntities;
        }
        
        /// <summary>
        /// gets relation of raw-entities of given tenant to raw-entities
        /// as an IEnumerable this method will have the effect of an outer left join query
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="types"></param>
        /// <param name="configTypes"></param>
        /// <param name="search"></param>
        /// <param name="skip"></param>
        /// <param name="take"></param>
        /// <param name="deleted"></param>
        /// <returns></returns>
        public static List<EntityTenantsInfo> GetTenantEntities(int tenantId, EntityTypes? types = null, ConfigurationTypes[] configTypes = null, string search = null, int? skip = null, int? take = null, bool? deleted = null)
        {
            using (MMEADataContext context = GetDataContext())
            {
                var queryTEntities = QueryTenantEntities(context, tenantId, types);
                // The match uses both EntityID and EntityType because entity ids only identify an
                // entity together with its type.
                IQueryable<Entity> query = context.Entities.Where(e => queryTEntities.Any(te => te.EntityID == e.EntityID && te.EntityType == e.EntityType));
                
                query = FilterAndOrderEntitiesQuery(context, query, types, configTypes, search, skip, take, deleted);
                // For each entity, this lists all of its tenant rows across every tenant, not just
                // the tenant that was asked for.
                return (from e in query
                        let tenants = context.TenantEntities.Where(te => te.EntityID == e.EntityID && te.EntityType == e.EntityType)
                        select e.ToEntityTenantsInfo(tenants)).ToList();
            }
        }

        /// <summary>
        /// gets count of relation of raw-entities of given tenant to raw-entities
        /// as an IEnumerable this method will have the effect of an outer left join query
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="types"></param>
        /// <param name="configTypes"></param>
        /// <param name="search"></param>
        /// <param name="deleted"></param>
        /// <returns></returns>
        public static int GetTenantEntitiesCount(int tenantId, EntityTypes? types = null, ConfigurationTypes[] configTypes = null, string search = null, bool? deleted = null)
        {
            using (MMEADataContext context = GetDataContext())
            {
                var queryTEntities = QueryTenantEntities(context, tenantId, types);
                IQueryable<Entity> query = context.Entities.Where(e => queryTEntities.Any(te => te.EntityID == e.EntityID && te.EntityType == e.EntityType));

                query = FilterAndOrderEntitiesQuery(context, query, types, configTypes, search, deleted: deleted);
                return query.Count();
            }
        }
        
        /// <summary>
        /// gets all raw-entities which are not assigned to any tenants
        /// </summary>
        /// <param name="types"></param>
        /// <param name="configTypes"></param>
        /// <param name="search"></param>
        /// <param name="skip"></param>
        /// <param name="take"></param>
        /// <param name="deleted"></param>
        /// <returns></returns>
        public static List<Evtaria.Models.Entity> GetUnassignedEntities(EntityTypes? types = null, ConfigurationTypes[] configTypes = null, string search = null, int? skip = null, int? take = null, bool? deleted = null)
        {
            using (MMEADataContext context = GetDataContext())
            {
                IQueryable<Entity> query = context.Entities.Where(e => !context.TenantEntities.Any(te => te.EntityID == e.EntityID && te.EntityType == e.EntityType));
                
                query = FilterAndOrderEntitiesQuery(context, query, types, configTypes, search, skip, take, deleted);
                return query.Select(e => e.ToEntityInfo()).ToList();
            }
        }

        /// <summary>
        /// gets count of all raw-entities which are not assigned to any tenants
        /// </summary>
        /// <param name="types"></param>
        /// <param name="configTypes"></param>
        /// <param name="search"></param>
        /// <param name="deleted"></param>
        /// <returns></returns>
        public static int GetUnassignedEntitiesCount(EntityTypes? types = null, ConfigurationTypes[] configTypes = null, string search = null, bool? deleted = null)
        {
            using (MMEADataContext context = GetDataContext())
            {
                IQueryable<Entity> query = context.Entities.Where(e => !context.TenantEntities.Any(te => te.EntityID == e.EntityID && te.EntityType == e.EntityType));

                query = FilterAndOrderEntitiesQuery(context, query, types, configTypes, search, deleted: deleted);
                return query.Count();
            }
        }

        public static bool AnyAvailableTenantEntities(int tenantId, EntityTypes? types = null, ConfigurationTypes[] configTypes = null, string search = null, int? skip = null, int? take = null, bool? deleted = null)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return GetAvailableTenantEntitiesQuery(context, tenantId, types, configTypes, search, skip, take, deleted).Any();
            }
        }

        /// <summary>
        /// gets all raw-entities with given tenant or which are not assigned to any tenants 
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="types"></param>
        /// <param name="configTypes"></param>
        /// <param name="search"></param>
        /// <param name="skip"></param>
        /// <param name="take"></param>
        /// <param name="deleted"></param>
        /// <returns></returns>
        public static List<Evtaria.Models.Entity> GetAvailableTenantEntities(int tenantId, EntityTypes? types = null, ConfigurationTypes[] configTypes = null, string search = null, int? skip = null, int? take = null, bool? deleted = null)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return GetAvailableTenantEntitiesQuery(context, tenantId, types, configTypes, search, skip, take, deleted).Select(e => e.ToEntityInfo()).ToList();
            }
        }
        private static IQueryable<Entity> GetAvailableTenantEntitiesQuery(MMEADataContext context, int tenantId, EntityTypes? types = null, ConfigurationTypes[] configTypes = null, string search = null, int? skip = null, int? take = null, bool? deleted = null)
        {
            var queryTEntities = QueryTenantEntities(context, tenantId);
            
            // Types in PublicAvailableEntityTypes are available when they have no row for this
            // tenant and no shared public row. All other types are available only when they have
            // no tenant rows at all.
            IQueryable<Entity> query = context.Entities.Where(e => ((e.EntityType & (int)PublicAvailableEntityTypes) > 0 && !queryTEntities.Any(te => te.EntityID == e.EntityID && te.EntityType == e.EntityType)) || ((e.EntityType & (int)PublicAvailableEntityTypes) == 0 && !context.TenantEntities.Any(te => te.EntityID == e.EntityID && te.EntityType == e.EntityType)));

            query = FilterAndOrderEntitiesQuery(context, query, types, configTypes, search, skip, take, deleted);
            return query;
        }

        private static IQueryable<Entity> FilterAndOrderEntitiesQuery(MMEADataContext context, IQueryable<Entity> query, EntityTypes? types = null, ConfigurationTypes[] configTypes = null, string search = null, int? skip = null, int? take = null, bool? deleted = null)
        {
            EntityTypes entityTypes = AssignableEntityTypes;
            if (types != null)
            {
                // The requested types are narrowed to AssignableEntityTypes. A type outside that
                // mask is never returned, even if it is asked for.
                entityTypes = entityTypes & (EntityTypes)types;
            }
            var nConfigTypes = configTypes == null ? null : configTypes.Select(ct => (int?)ct).ToArray();

            query = query.Where(e => (e.EntityType & (int)entityTypes) > 0);
            if (deleted != null)
            {
                query = query.Where(e => e.Deleted == deleted);
            }
            if (!string.IsNullOrWhiteSpace(search))
            {
                query = query.Where(e => e.Name.Contains(search) || e.DisplayName.Contains(search));
            }
            if (entityTypes.HasFlag(EntityTypes.Policy))
            {
                // Policy entities are kept only if they are Normal policies with a DestinationType
                // above Multiple and with no ActionID or CalloutID. Rows of any other entity type
                // pass this filter unchanged.
                query = query.Where(e => e.EntityType != (int)EntityTypes.Policy || context.Policies.Any(p => p.ID == e.EntityID && p.Type == (int)Policies.PolicyTypes.Normal && p.DestinationType > (int)Policies.PolicyDestinationTypes.Unknown && p.ActionID == null && p.CalloutID == null));
            }
            if (entityTypes.HasFlag(EntityTypes.ModuleService))
            {
                // With no configuration types given, module services whose module is configured as
                // Policy or GlobalPolicy are excluded. Otherwise only the listed configuration
                // types are kept.
                if (nConfigTypes == null || !nConfigTypes.Any())
                {
                    query = query.Where(e => e.EntityType != (int)EntityTypes.ModuleService || context.ModuleServices.Any(ms => ms.ID == e.EntityID && ms.Module.ConfigurationType != (int)ConfigurationTypes.Internal && ms.Module.ConfigurationType != (int)ConfigurationTypes.Kernel));
                }
                else
                {
                    query = query.Where(e => e.EntityType != (int)EntityTypes.ModuleService || context.ModuleServices.Any(ms => ms.ID == e.EntityID && nConfigTypes.Contains(ms.Module.ConfigurationType)));
                }
            }

            // Skip and Take run after this ordering, so paging stays stable across calls.
            query = query.OrderBy(e => e.EntityType).ThenBy(e => e.DisplayName).ThenBy(e => e.Name);
            if (skip != null)
            {
                query = query.Skip((int)skip);
            }
            if (take != null)
            {
                query = query.Take((int)take);
            }
            return query; 
        }

        /// <summary>
        /// checks if there is a relation of raw-entity to a tenant the user in context
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="entityId"></param>
        /// <param name="entityType"></param>
        /// <returns></returns>
        public static bool IsEntityAssignedToAnyOfUserTenants(int userId, int entityId, EntityTypes entityType)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // The DB function returns the entity ids of the given type that share a tenant
                // with the user.
                return context.fn_GetEntityIdsOfSameTenant(userId, (int)EntityTypes.User, (int)entityType).Any(u => u.EntityID == entityId);
            }
        }

        /// <summary>
        /// Assings a user to a new set of tenants.
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="tenantIDs"></param>
        /// <returns></returns>
        public static bool SetTenantsOfUser(int userID, IEnumerable<int> tenantIDs)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return SetTenantsOfEntity(context, userID, EntityTypes.User, tenantIDs.ToArray());
            }
        }

        /// <summary>
        /// Assigns a raw-entity to a new set of tenants
        /// </summary>
        /// <param name="entityID"></param>
        /// <param name="entityType"></param>
        /// <param name="tenantIDs"></param>
        /// <returns></returns>
        public static bool SetTenantsOfEntity(int entityID, EntityTypes entityType, IEnumerable<int> tenantIDs)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return SetTenantsOfEntity(context, entityID, entityType, false, tenantIDs.ToArray());
            }
        }

        /// <summary>
        /// Assigns a raw-entity to a new set of tenants
        /// </summary>
        /// <param name="context"></param>
        /// <param name="entityID"></param>
        /// <param name="entityType"></param>
        /// <param name="tenantIDs"></param>
        /// <returns></returns>
        public static bool SetTenantsOfEntity(MMEADataContext context, int entityID, EntityTypes entityType, params int[] tenantIDs)
        {
            return SetTenantsOfEntity(context, entityID, entityType, false, tenantIDs);
        }

        /// <summary>
        /// Assigns a raw-entity to a new set of tenants
        /// </summary>
        /// <param name="context"></param>
        /// <param name="entityId"></param>
        /// <param name="entityType"></param>
        /// <param name="synchronized">true, if the tenant should be synchronized from master tenant to child tenants.</param>
        /// <param name="tenantIDs"></param>
        /// <returns></returns>
        private static bool SetTenantsOfEntity(MMEADataContext context, int entityId, EntityTypes entityType, bool synchronized, params int[] tenantIDs)
        {
            // Listing the public tenant id anywhere in tenantIDs makes the entity public. Every
            // other id in the array is then ignored, and the early return skips all per-tenant
            // handling below.
            bool assignToPublicTenant = tenantIDs.Contains(TenantInfo.PublicTenant);
            int options = synchronized ? (int)TenantEntityOptions.Synchronized : 0;
            var deleteTenantEntities = new List<TenantEntity>();

            List<TenantEntity> tenantEntities = context.TenantEntities.Where(e => e.EntityID == entityId && e.EntityType == (int)entityType).ToList();

            if (assignToPublicTenant)
            {
                // An existing row is reused as the public row by nulling its TenantID, so a new
                // row is inserted only when the entity has no rows at all.
                if (tenantEntities.Any())
                {
                    if (!tenantEntities.Any(et => et.TenantID == null))
                    {
                        tenantEntities.First().TenantID = null;
                        tenantEntities.First().Options = options;
                    }
                }
                else
                {
                    // This check always passes here, because the else branch is only reached when
                    // tenantEntities is empty.
                    if (!tenantEntities.Any())
                    {
                        context.TenantEntities.InsertOnSubmit(new TenantEntity
                        {
                            TenantID = null,
                            EntityType = (int)entityType,
                            EntityID = entityId,
                            Options = options
                        });
                    }
                }
                // This list is built from the in-memory rows after the reuse above. A row whose
                // TenantID was just set to null is therefore not in it and survives as the single
                // public row.
                var entitiesToDelete = tenantEntities.Where(et => et.TenantID != null).ToList();
                context.TenantEntities.DeleteAllOnSubmit(entitiesToDelete);
                context.SubmitChanges();
                return true;
            }

            // This is a working copy of the requested ids. Ids consumed by reusing an existing row
            // are removed from it so they are not inserted again at the end.
            var assignedTenants = tenantIDs.ToList();
            foreach (TenantEntity tenantEntity in tenantEntities)
            {
                //just for check to fulfill the consistency (entities without any tenants should not exist)
                if (tenantEntity != null)
                {
                    TenantEntityOptions tenantEntityOptions = EnumHelper.ParseToEnum(tenantEntity.Options, TenantEntityOptions.None);
                    bool isSynchronized = tenantEntityOptions.HasFlag(TenantEntityOptions.Synchronized);

                    // A row marked Synchronized is only touched when the caller is also
                    // synchronizing. A plain assignment leaves synchronized rows alone.
                    if (!isSynchronized || synchronized)
                    {
                        // A public row is turned into the first requested tenant that has no row
                        // yet. If no such tenant exists, the public row is deleted, so a public
                        // row never sits next to tenant rows.
                        if (tenantEntity.TenantID == null)
                        {
                            // FirstOrDefault yields 0 when every requested id already has a row.
                            // The "> 0" check below treats that 0 as "nothing left to reassign".
                            int assignedTenantId = assignedTenants.FirstOrDefault(id => !tenantEntities.Any(te => te.TenantID == id));
                            if (assignedTenantId > 0)
                            {
                                tenantEntity.TenantID = assignedTenantId;
                                tenantEntity.Options = options;
                                assignedTenants.Remove(assignedTenantId);
                            }
                            else
                            {
                                deleteTenantEntities.Add(tenantEntity);
                            }
                        }
                        else
                        {
                            // When synchronizing, an unsynchronized row whose tenant is still
                            // requested gets the Synchronized flag added, keeping its other option
                            // bits. A synchronized row whose tenant is no longer requested is
                            // moved to an unused requested tenant or deleted.
                            if (synchronized)
                            {
                                if (!isSynchronized)
                                {
                                    // Only the flag is OR-ed in here. Unlike the reassignment
                                    // branches, Options is not overwritten.
                                    if (assignedTenants.Contains((int)tenantEntity.TenantID))
                                    {
                                        tenantEntity.Options |= (int)TenantEntityOptions.Synchronized;
                                    }
                                }
                                if (isSynchronized)
                                {
                                    if (!assignedTenants.Contains((int)tenantEntity.TenantID))
                                    {
                                        int assignedTenantId = assignedTenants.FirstOrDefault(id => !tenantEntities.Any(te => te.TenantID == id));
                                        if (assignedTenantId > 0)
                                        {
                                            tenantEntity.TenantID = assignedTenantId;
                                            tenantEntity.Options = options;
                                            assignedTenants.Remove(assignedTenantId);
                                        }
                                        else
                                        {
                                            deleteTenantEntities.Add(tenantEntity);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // In a plain assignment, an unsynchronized row whose tenant is no
                                // longer requested is moved to an unused requested tenant or
                                // deleted. Synchronized rows are not reached here because of the
                                // outer check.
                                if (!isSynchronized)
                                {
                                    if (!assignedTenants.Contains((int)tenantEntity.TenantID))
                                    {
                                        int assignedTenantId = assignedTenants.FirstOrDefault(id => !tenantEntities.Any(te => te.TenantID == id));
                                        if (assignedTenantId > 0)
                                        {
                                            tenantEntity.TenantID = assignedTenantId;
                                            tenantEntity.Options = options;
                                            assignedTenants.Remove(assignedTenantId);
                                        }
                                        else
                                        {
                                            deleteTenantEntities.Add(tenantEntity);
                                        }
                                    }
                                }
                            }  
                        }
                    }
                }
            }
            // Deletions are only queued here. They are written together with the inserts below in
            // the single SubmitChanges call.
            context.TenantEntities.DeleteAllOnSubmit(deleteTenantEntities);
            //insert newly assigned tenant entities
            foreach (int assignedTenantId in assignedTenants.Where(id => !tenantEntities.Any(te => te.TenantID == id)))
            {
                context.TenantEntities.InsertOnSubmit(new TenantEntity
                                                          {
                                                              TenantID = assignedTenantId,
                                                              EntityType = (int)entityType,
                                                              EntityID = entityId,
                                                              Options = options
                                                          });
            }
            context.SubmitChanges();
            return true;
        }
        
        /// <summary>
        /// Assings a raw-entity to a new tenant.
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="entityId"></param>
        /// <param name="entityType"></param>
        public static void AssignTenantEntity(int tenantId, int entityId, EntityTypes entityType)
        {
            // Assigning to the public tenant makes the entity public. This reuses or inserts a
            // single row with a null TenantID and deletes all of the entity's tenant rows.
            bool assignToPublicTenant = tenantId == TenantInfo.PublicTenant;

            using (MMEADataContext context = GetDataContext())
            {
                var tenantEntities = context.TenantEntities.Where(e => e.EntityID == entityId && e.EntityType == (int)entityType).ToList();

                if (assignToPublicTenant)
                {
                    if (tenantEntities.Any())
                    {
                        if (!tenantEntities.Any(et => et.TenantID == null))
                        {
                            tenantEntities.First().TenantID = null;
                        }
                    }
                    else
                    {
                        // This check always passes here, because the else branch only runs when
                        // the entity has no rows.
                        if (!tenantEntities.Any())
                        {
                            context.TenantEntities.InsertOnSubmit(new TenantEntity {TenantID = null, EntityType = (int) entityType, EntityID = entityId, Options = 0});
                        }
                    }
                    var entitiesToDelete = tenantEntities.Where(et => et.TenantID != null).ToList();
                    context.TenantEntities.DeleteAllOnSubmit(entitiesToDelete);
                    context.SubmitChanges();
                    return;
                }

                // If the entity already has a row for this tenant, nothing is changed.
                if (tenantEntities.Any(et => et.TenantID == tenantId))
                {
                    return;
                }

                TenantEntity tenantEntity = null;
                // An existing public row is turned into the tenant row, so the entity stops being
                // public when it gets its first tenant.
                if ((tenantEntity = tenantEntities.FirstOrDefault(et => et.TenantID == null)) != null)
                {
                    tenantEntity.TenantID = tenantId;
                }
                else
                {
                    context.TenantEntities.InsertOnSubmit(new TenantEntity {TenantID = tenantId, EntityType = (int)entityType, EntityID = entityId, Options = 0});
                }
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Checks whether an entity is set public or not.
        /// </summary>
        /// <param name="entityId"></param>
        /// <param name="entityType"></param>
        /// <returns></returns>
        public static bool IsPublicTenantEntity(int entityId, EntityTypes entityType)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // This reads TenantEntitiesPublics, not TenantEntities. The public flag is tracked
                // separately from the rows that SetTenantsOfEntity manages.
                return context.TenantEntitiesPublics.Where(te => te.EntityID == entityId && te.EntityType == (int)entityType && te.TenantID == null).Any();
            }
        }

        /// <summary>
        /// Sets a raw-entity to public (and therefor no longer assigned to any tenants).
        /// </summary>
        /// <param name="entityId"></param>
        /// <param name="entityType"></param>
        /// <param name="isPublic"></param>
        public static void SetPublicTenantEntity(int entityId, EntityTypes entityType, bool isPublic)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // At most one public row is expected per entity. FirstOrDefault picks one if there
                // are more.
                var entity = context.TenantEntitiesPublics.Where(te => te.EntityID == entityId && te.EntityType == (int)entityType && te.TenantID == null).FirstOrDefault();

                if (isPublic)
                {
                    if(entity != null)
                    {
                        return;
                    }
                    entity = new TenantEntitiesPublic()
                    {
                        EntityID = entityId,
                        EntityType = (int)entityType,
                        TenantID = null,
                        Options = 0
                    };
                    context.TenantEntitiesPublics.InsertOnSubmit(entity);
                    context.SubmitChanges();
                    return;
                }
                
                if (entity == null)
                {
                    return;
                }
                context.TenantEntitiesPublics.DeleteOnSubmit(entity);
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Assign all tenantless entities to a tenant depending on their relation to users.
        /// </summary>
        /// <returns>Number of assigned tenant entities</returns>
        public static int AssignTenantToUnassignedEntities(TenantEntityTypes allowedTenantlessEntityTypes)
        {
            using (var context = GetDataContext())
            {
                return context.sp_AssignTenantToUnassignedEntities((int)allowedTenantlessEntityTypes);
            }
        }

#endregion TenantEntity

        #region Tenant inconsistencies
        
        /// <summary>
        /// Returns the tenant inconsistency hierarchies for a tenant. All inconsistency filters are optional.
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="entityTypes"></param>
        /// <param name="relationTypes"></param>
        /// <param name="entityId"></param>
        /// <returns></returns>
        public static List<TenantInconsistencyInfo> GetTenantInconsistencies(int? tenantId = TenantInfo.PublicTenant, EntityTypes? entityTypes = null, EntityRelationTypes? relationTypes = null, int? entityId = null)
        {
            using (var context = GetDataContext())
            {
                return
                    context.
                        sp_GetBufferedTenantInconsistencies(tenantId, entityTypes == null ? null : (int?)entityTypes, relationTypes == null ? null : (int?)relationTypes, entityId).
                        Select(i => i.ToInconsistencyInfo()).
                        ToList();
            }
        }
        
        /// <summary>
        /// Recalculates tenant inconsistencies. If no tenant given, all tenants are processed.
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="entityTypes"></param>
        /// <param name="relationTypes"></param>
        /// <param name="entityId"></param>
        public static void RecalculateTenantInconsistencies(int? tenantId = TenantInfo.PublicTenant, EntityTypes? entityTypes = null, EntityRelationTypes? relationTypes = null, int? entityId = null)
        {
            using (var context = GetDataContext())
            {
                context.
                    sp_BufferTenantInconsistencies(tenantId, entityTypes == null ? null : (int?)entityTypes, relationTypes == null ? null : (int?)relationTypes, entityId);
            }
        }
        /// <summary>
        /// Recalculates tenant inconsistencies. If no tenant given, all tenants are processed.
        /// </summary>
        /// <param name="timeout"></param>
        /// <param name="tenantId"></param>
        /// <param name="entityTypes"></param>
        /// <param name="relationTypes"></param>
        /// <param name="entityId"></param>
        public static void RecalculateTenantInconsistencies(int timeout, int? tenantId = TenantInfo.PublicTenant, EntityTypes? entityTypes = null, EntityRelationTypes? relationTypes = null, int? entityId = null)
        {
            using (var context = GetDataContext())
            {
                // The command timeout is never set below 30. Smaller values, including zero or
                // negative ones, become 30.
                context.CommandTimeout = timeout < 30 ? 30 : timeout;
                context.
                    sp_BufferTenantInconsistencies(tenantId, entityTypes == null ? null : (int?)entityTypes, relationTypes == null ? null : (int?)relationTypes, entityId);
            }
        }
        #endregion Tenant inconsistencies
    
    }    
}
