using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Ownership;
using Evtaria.Models.Profiles;
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using System.Linq.Expressions;

namespace Evtaria.DataAccess.EA.AccessControl
{
    /// <summary>
    /// Classe für die Verwaltung des Ownerships
    /// </summary>
    public class OwnershipDataManager : BaseDataManager
    {
        /// <summary>
        /// Matches one exact ownership: entity ID, entity type, owner ID and owner type must all be
        /// equal. The enum values are compared as ints because the columns store them as int.
        /// </summary>
        internal static Func<MMEADataContext, OwnershipInfo, IQueryable<Ownership>> GetOwnershipsQuery = (context, ownershipInfo) => from o in context.Ownerships
                                                                                                                                       where
                                                                                                                                           o.EntityID == ownershipInfo.EntityId &&
                                                                                                                                           o.EntityType == (int)ownershipInfo.EntityType &&
                                                                                                                                           o.OwnerID == ownershipInfo.OwnerId &&
                                                                                                                                           o.OwnerType == (int)ownershipInfo.OwnerType
                                                                                                                                       select o;

        /// <summary>
        /// Returns every ownership row of one entity, whatever the owner type. GetOwners and
        /// RemoveAllOwners rely on this being unfiltered by owner.
        /// </summary>
        internal static Func<MMEADataContext, EntityTypes, int, IQueryable<Ownership>> GetOwnersQuery = (context, entityType, nEntityId) => from o in context.Ownerships
                                                                                                                                           where
                                                                                                                                               o.EntityID == nEntityId &&
                                                                                                                                               o.EntityType == (int)entityType
                                                                                                                                           select o;

        /// <summary>
        /// Same filter as GetOwnersQuery, kept as its own delegate for QueryOwners, which hands the
        /// IQueryable back to callers that compose further Where clauses on it.
        /// </summary>
        internal static Func<MMEADataContext, EntityTypes, int, IQueryable<Ownership>> GetOwnersQueryNonCompiled = (context, entityType, nEntityId) => from o in context.Ownerships
                                                                                                                                                     where
                                                                                                                                                         o.EntityID == nEntityId &&
                                                                                                                                                         o.EntityType == (int)entityType
                                                                                                                                                     select o;

        /// <summary>
        /// Filters by owner ID and owner type only, so the result mixes all entity types owned by
        /// that owner.
        /// </summary>
        internal static Func<MMEADataContext, EntityTypes, int, IQueryable<Ownership>> GetOwnedEntitiesQuery = (context, ownerType, nOwnerId) => from o in context.Ownerships
                                                                                                                                                where
                                                                                                                                                    o.OwnerID == nOwnerId &&
                                                                                                                                                    o.OwnerType == (int)ownerType
                                                                                                                                                select o;

        /// <summary>
        /// Unlike GetOwnedEntitiesQuery, this filters on the entity type and not the owner type, so
        /// an owner ID can match both a user and a department that share the same number.
        /// </summary>
        internal static Func<MMEADataContext, int, EntityTypes, IQueryable<int>> GetOwnedEntityIdsQuery = (context, nOwnerId, entityType) => from o in context.Ownerships
                                                                                                                                            where
                                                                                                                                                o.OwnerID == nOwnerId &&
                                                                                                                                                o.EntityType == (int)entityType
                                                                                                                                            select o.EntityID;

        /// <summary>
        /// Liefert alle entities des angegebenen EntityTypes, die einem Owner gehören
        /// </summary>
        /// <param name="nOwnerId">ID des Owners</param>
        /// <param name="entityType">Business-Typ der entity nach deren IDs gefragt ist</param>
        public static IQueryable<int> QueryEntityIds(MMEADataContext context, int nOwnerId, EntityTypes entityType)
        {
            // Returns a deferred query bound to the caller's context; it runs only when
            // enumerated, and the context must still be open then.
            return GetOwnedEntityIdsQuery(context, nOwnerId, entityType);
        }

        /// <summary>
        /// Liefert alle entities, die einem angegebenen Owner gehören
        /// </summary>
        /// <param name="nOwnerId">ID des Owners</param>
        /// <param name="ownerType">Business-Typ der entity nach deren IDs gefragt ist</param>
        public static IQueryable<Ownership> QueryOwnedEntities(MMEADataContext context, EntityTypes ownerType, int nOwnerId)
        {
            // Same filter as GetOwnedEntitiesQuery, written inline; the result stays deferred and
            // tied to the given context.
            return from o in context.Ownerships
                   where
                       o.OwnerID == nOwnerId &&
                       o.OwnerType == (int)ownerType
                   select o;
        }

        /// <summary>
        /// Prüft ob ein bestimmter ab/come als Besitzer (Owner) einer Entität definiert wurde
        /// </summary>
        /// <param name="entityType">business-typ der entity</param>
        /// <param name="nEntityId">Id der entity</param>
        /// <param name="userInfo">der abteilung/user</param>
        public static bool IsOwner(EntityTypes entityType, int nEntityId, UserInfo userInfo)
        {
            // A null user is never an owner. The user's own EntityType decides whether the check
            // is for a user or a department owner.
            return userInfo != null &&
                   ExistsOwnership(entityType, nEntityId, userInfo.EntityType, userInfo.Id);
        }

        /// <summary>
        /// Prüft ob ein ab/come als Besitzer (Owner) einer Entität definiert wurde
        /// </summary>
        /// <param name="entityType">business-typ der entity</param>
        /// <param name="nEntityId">Id der entity</param>
        /// <param name="ownerType">business-typ des owners (ab/come)</param>
        /// <param name="nOwnerId">Id des Owners (ab/come)</param>
        public static bool ExistsOwnership(EntityTypes entityType, int nEntityId, EntityTypes ownerType, int nOwnerId)
        {
            return ExistsOwnership(new OwnershipInfo
            {
                EntityId = nEntityId,
                EntityType = entityType,
                OwnerId = nOwnerId,
                OwnerType = ownerType
            });
        }

        /// <summary>
        /// Prüft ob ein ab/come als Besitzer (Owner) einer Entität definiert wurde
        /// </summary>
        /// <param name="ownershipInfo">OwnershipInfo</param>
        public static bool ExistsOwnership(OwnershipInfo ownershipInfo)
        {
            // A null argument counts as "no ownership" instead of throwing, so AddOwner and
            // RemoveOwner can pass it through.
            if (ownershipInfo == null)
                return false;

            // Opens its own context, so the check runs outside any transaction the caller may have
            // open.
            using (var context = GetDataContext())
            {
                return GetOwnershipsQuery(context, ownershipInfo).Any();
            }
        }

        /// <summary>
        /// Liefert eine Abfrage aller Ownerships einer bestimmten Entität
        /// </summary>
        /// <param name="entityType">Business-Typ der entity</param>
        /// <param name="nEntityId">Id der entity</param>
        public static IQueryable<Ownership> QueryOwners(MMEADataContext context, EntityTypes entityType, int nEntityId)
        {
            // Deferred; the caller's context must outlive enumeration, unlike GetOwners, which
            // materializes before disposing.
            return GetOwnersQueryNonCompiled(context, entityType, nEntityId);
        }

        /// <summary>
        /// Liefert alle identities (ab/User), welche als Besitzer für eine bestimmte Entität (z.B. Notlösung) angegeben wurden.
        /// </summary>
        /// <param name="entityType">Business-Typ der entity für welche die Besitzer ermittelt werden sollen</param>
        /// <param name="nEntityId">Id der entity</param>
        public static List<OwnershipInfo> GetOwners(EntityTypes entityType, int nEntityId)
        {
            using (var context = GetDataContext())
            {
                // AsEnumerable switches to in-memory LINQ, so ToOwnershipInfo runs on loaded rows;
                // ToList forces loading before the context is disposed.
                return GetOwnersQuery(context, entityType, nEntityId).AsEnumerable().Select(ToOwnershipInfo).ToList();
            }
        }

        /// <summary>
        /// Fügt einer Entität einen Besitzer (Owner) hinzu
        /// </summary>
        /// <param name="entityType">Business-Typ der entity welcher ein Owner hinzugefügt werden soll</param>
        /// <param name="nEntityId">Id der entity</param>
        /// <param name="ownerType">Business-Typ des Owners der hinzugefügt werden soll (ab/come)</param>
        /// <param name="nOwnerId">Id des Owners (ab/come)</param>
        public static void AddOwner(EntityTypes entityType, int nEntityId, EntityTypes ownerType, int nOwnerId)
        {
            AddOwner(new OwnershipInfo
            {
                EntityId = nEntityId,
                EntityType = entityType,
                OwnerId = nOwnerId,
                OwnerType = ownerType
            });
        }

        /// <summary>
        /// Fügt einer Entität einen Besitzer (Owner) hinzu
        /// </summary>
        /// <param name="ownershipInfo">OwnershipInfo</param>
        public static void AddOwner(OwnershipInfo ownershipInfo)
        {
            // Null input is ignored silently, matching RemoveOwner.
            if (ownershipInfo == null)
                return;

            // Skips the insert when the exact same ownership already exists, so repeated calls
            // don't add duplicate rows. The check and the insert use separate contexts, so two
            // concurrent calls can still both insert.
            if (ExistsOwnership(ownershipInfo))
                return;

            using (var context = GetDataContext())
            {
                // The enum values are stored as their int values; see ToOwnership.
                var ownership = ToOwnership(ownershipInfo);
                context.Ownerships.InsertOnSubmit(ownership);
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Entfernt einen Besitzer (Owner) von einer Entität
        /// </summary>
        /// <param name="entityType">Business-Typ der entity von welcher der Owner entfernt werden soll</param>
        /// <param name="nEntityId">Id der entity</param>
        /// <param name="ownerType">Business-Typ des Owners der entfernt werden soll (ab/come)</param>
        /// <param name="nOwnerId">Id des Owners (ab/come)</param>
        public static void RemoveOwner(EntityTypes entityType, int nEntityId, EntityTypes ownerType, int nOwnerId)
        {
            RemoveOwner(new OwnershipInfo
            {
                EntityId = nEntityId,
                EntityType = entityType,
                OwnerId = nOwnerId,
                OwnerType = ownerType
            });
        }

        /// <summary>
        /// Entfernt einen Besitzer (Owner) von einer Entität
        /// </summary>
        /// <param name="ownershipInfo">OwnershipInfo</param>
        public static void RemoveOwner(OwnershipInfo ownershipInfo)
        {
            if (ownershipInfo == null)
                return;

            using (var context = GetDataContext())
            {
                var ownerships = GetOwnershipsQuery(context, ownershipInfo);
                // Deletes every matching row, so duplicates are all removed; no matching row means
                // nothing is deleted and no error is raised.
                context.Ownerships.DeleteAllOnSubmit(ownerships);
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Entfernt alle Besitzer (Owner) von einer Entität (notlö /mm)
        /// </summary>
        /// <param name="entityType">business type of the entity</param>
        /// <param name="nEntityId">Id of the entity</param>
        internal static void RemoveAllOwners(EntityTypes entityType, int nEntityId)
        {
            using (var context = GetDataContext())
            {
                // Removes owners of every type (users and departments) for the entity in one
                // submit.
                var ownerships = GetOwnersQuery(context, entityType, nEntityId);
                context.Ownerships.DeleteAllOnSubmit(ownerships);
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Liefert alle Users, welche als Besitzer für eine bestimmte Entität (z.B. Notlösung)
        /// angegeben wurden.
        /// </summary>
        /// <param name="userId">the user id</param>
        /// <param name="isGSA">is the user GSA</param>
        /// <param name="entityID">the entity id</param>
        /// <param name="type">the bussiness entity type</param>
        public static List<UserBasicInfo> GetOwners(int userId, bool isGSA, int entityID, EntityTypes type)
        {
            using (var context = GetDataContext())
            {
                var ownershipsQuery = QueryOwners(context, type, entityID);

                // Only user owners are kept; department owners are dropped here because the result
                // is matched against profile IDs.
                var ownerIds = ownershipsQuery.Where(o => o.OwnerType == (int)EntityTypes.User).Select(o => o.OwnerID);

                // GSA callers see all profiles; other callers see only their own profile scope.
                // The owner list is limited to what the caller may see.
                var scopeType = isGSA ? ScopeTypes.System : ScopeTypes.Owner;
                var query = UserDataManager.GetProfilesQuery(context, userId, scopeType);

                // Owners outside the caller's scope are left out, so the result can hold fewer
                // users than there are ownership rows.
                return query.Where(p => ownerIds.Any(oId => (oId == p.ID))).Select(p => p.ToUserBasicInfo()).ToList();
            }
        }

        /// <summary>
        /// Liefert alle Users, welche NICHT als Besitzer für eine bestimmte Entität (z.B. Notlösung)
        /// angegeben wurden.
        /// </summary>
        /// <param name="userId">the user id</param>
        /// <param name="isGSA">is the user GSA</param>
        /// <param name="entityID">the entity id</param>
        /// <param name="type">the bussiness entity type</param>
        /// <param name="search">the search filter</param>
        /// <param name="tenantIds">the list of allowed tenant ids</param>
        public static List<UserBasicInfo> GetAvailableOwners(int userId, bool isGSA, int entityID, EntityTypes type, string search, int[] tenantIds)
        {
            using (var context = GetDataContext())
            {
                // Only user ownerships are excluded from the candidates; a department owner never
                // removes a profile from the list.
                var ownershipsQuery = QueryOwners(context, type, entityID).Where(o => o.OwnerType == (int)EntityTypes.User);
                var ownerIds = ownershipsQuery.Select(o => o.OwnerID);

                var scopeType = isGSA ? ScopeTypes.System : ScopeTypes.Owner;
                // Unlike GetOwners, this overload also limits the candidates to the given tenant
                // IDs.
                var profilesByScopeQuery = UserDataManager.GetProfilesQuery(context, userId, scopeType, tenantIds, isGSA);

                IQueryable<MMPROFILE> query;

                // Profiles that already own the entity are removed, so one user can't be offered
                // twice. ownerIds stays a subquery and runs inside the same SQL statement.
                query = profilesByScopeQuery.Where(p => !ownerIds.Any(oId => (oId == p.ID)));
                
                // A null or empty search returns all candidates in scope without a name filter.
                if (!string.IsNullOrEmpty(search))
                {
                    // Contains becomes a SQL LIKE, so the match follows the database's case and
                    // collation rules. A hit on either PROFNAME or ADRNAME is enough.
                    query = query.Where(p => p.PROFNAME.Contains(search) || p.ADRNAME.Contains(search));
                }

                return query.Select(p => p.ToUserBasicInfo()).ToList();
            }
        }

        /// <summary>
        /// Prüft, ob ein User im sichtbaren Bereich des aktuellen Users liegt und somit als Besitzer angegeben werden kann.
        /// </summary>
        /// <param name="userId">the user id</param>
        /// <param name="isGSA">is the user GSA</param>
        /// <param name="ownerId">the ownerId</param>
        /// <param name="tenantIds">the list of available tenant ids</param>
        public static bool IsAvailableOwner(int userId, bool isGSA, int ownerId, int[] tenantIds)
        {
            using (var context = GetDataContext())
            {
                var scopeType = isGSA ? ScopeTypes.System : ScopeTypes.Owner;
                // Uses the same scope and tenant filter as GetAvailableOwners, so a user offered
                // there passes this check. Whether the user already owns the entity is not checked
                // here.
                var profilesQuery = UserDataManager.GetProfilesQuery(context, userId, scopeType, tenantIds, isGSA);

                return profilesQuery.Any(p => p.ID == ownerId);
            }
        }

        private static OwnershipInfo ToOwnershipInfo(Ownership ownership)
        {
            EntityTypes entityType;
            // The TryParse result is ignored: a stored value that matches no enum member leaves
            // entityType as the default value instead of failing.
            EnumHelper.TryParseToEnum(ownership.EntityType, out entityType);

            EntityTypes ownerType;
            // Same as above: an unknown stored owner type silently becomes the default EntityTypes
            // value.
            EnumHelper.TryParseToEnum(ownership.OwnerType, out ownerType);

            return new OwnershipInfo
            {
                EntityId = ownership.EntityID,
                EntityType = entityType,
                OwnerId = ownership.OwnerID,
                OwnerType = ownerType
            };
        }

        private static Ownership ToOwnership(OwnershipInfo ownershipInfo)
        {

            // Stores the enums as plain ints; this must stay in line with the (int) casts in the
            // query filters, or lookups won't find the inserted rows.
            return new Ownership
            {
                EntityID = ownershipInfo.EntityId,
                EntityType = (int) ownershipInfo.EntityType,
                OwnerID = ownershipInfo.OwnerId,
                OwnerType = (int) ownershipInfo.OwnerType
            };
        }
    }
}
