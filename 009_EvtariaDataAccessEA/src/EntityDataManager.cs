/*
 * Reads and writes the generic Entities table and resolves entities across the type-specific
 * tables (MMPROFILEs, MMESCGROUPs, Tags, SubscriptionTags, MMESCSGROUPs, Policies and others).
 * Entities rows are found by their unique ID, by a type-specific EntityID plus type, or by a
 * ReferenceID plus type, and are converted to and from the Entity model with ToEntityInfo,
 * ToEntity and Update. The flag-based GetEntity lookups probe the type tables in a fixed order and
 * stop at the first hit. The list query instead builds one LINQ union over every selected type,
 * orders and limits it in the database, and then merges caller-supplied entities in memory. Public
 * methods open and dispose a data context per call, directly or through another method here, while
 * the internal ones run on a context the caller passes in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Profiles;

using Evtaria.DataAccess.EA.Entities;
using Evtaria.DataAccess.EA.Feeds;
using Evtaria.DataAccess.EA.CloudTeams;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.DataAccess.EA.Schedules;
using Evtaria.DataAccess.EA.Teams;

using Entity = Evtaria.Models.Entity;

namespace Evtaria.DataAccess.EA
{
    public class EntityDataManager : BaseDataManager
    {
        /// <summary>
        /// Filter set for the list query GetEntities: EntityTypes selects which type blocks run,
        /// SearchText narrows each of them, and the inherited Take caps the result both in the
        /// database and again after AdditionalEntities are merged.
        /// </summary>
        public class QueryEntitiesParameters : QueryListParameters
        {
            public QueryEntitiesParameters(UserInfo user, ScopeTypes scope, bool isGSA)
                : base(user, scope, isGSA) { }
            public QueryEntitiesParameters(QueryListParameters queryParams)
                : base(queryParams) { }

            /// <summary>
            /// Treated as flags; each set flag among User, Team, OnCall, Feed, Schedule and
            /// CloudTeam adds one query to the union in GetEntities, and OnCall as the only flag
            /// also restricts teams to those with a planned on-call plan.
            /// </summary>
            public EntityTypes EntityTypes { get; set; }
            public string SearchText { get; set; }
            /// <summary>
            /// Appended after the database query has already been limited by Take, then filtered
            /// with a case-insensitive substring match on SearchText, re-sorted and re-limited
            /// together with the database rows.
            /// </summary>
            public List<Entity> AdditionalEntities { get; set; }
            /// <summary>
            /// Only read by the team block, and only when Scope is Public, or Tenant with at least
            /// one tenant id.
            /// </summary>
            public bool WithPublicTenantEntities { get; set; }

            /// <summary>
            /// A null or empty array makes GetEntities pass true as the extra flag to the profile
            /// query and to the feed query.
            /// </summary>
            public int[] TenantIds {get; set;}
        }
        
        /// <summary>
        /// Common row shape that lets description queries over different tables be joined with
        /// Union in LoadEntityDescriptions; EntityType carries the requested type back so results
        /// can be matched to the caller's entities.
        /// </summary>
        private class EntityDescription
        {
            public int Id { get; set; }
            public string Description { get; set; }
            public EntityTypes EntityType { get; set; }
        }

        #region public static methods

        /// <summary>
        /// Maps a type-specific id to the ID of the matching Entities row, opening its own context
        /// for the internal overload.
        /// </summary>
        public static int GetUniqueId(EntityTypes entityType, int nEntityId)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return GetUniqueId(context, entityType, nEntityId);
            }
        }

        /// <summary>
        /// Only rows flagged Deleted are considered; returns null when no deleted row of that type
        /// has the reference id.
        /// </summary>
        internal static string GetDeletedEntityNameByReferenceId(MMEADataContext context, 
            EntityTypes entityType, string strReferenceId)
        {
            return context.Entities.Where(e =>
                                       e.ReferenceID == strReferenceId && 
                                       e.EntityType == (int)entityType &&
                                       e.Deleted == true)
                .Select(e => e.Name).FirstOrDefault();
        }

        /// <summary>
        /// Looks up by EntityID and type together, since the same EntityID can appear under several
        /// types; an unmatched pair yields 0, the int default of FirstOrDefault, not an exception.
        /// </summary>
        internal static int GetUniqueId(MMEADataContext context, EntityTypes entityType, int nEntityId)
        {
            return context.Entities.Where(e =>
                                              e.EntityID == nEntityId && e.EntityType == (int) entityType)
                .Select(e => e.ID).FirstOrDefault();
        }

        /// <summary>
        /// Probes the type tables in a fixed order: User, then Team or OnCall, then Tag, Feed,
        /// Schedule and Policy. It returns the first row found, so an id present in two selected
        /// tables resolves to the earlier type, and it returns null when no selected table has the
        /// id. The Entities table is not read here, so nEntityId is a type-specific id, not a
        /// unique ID.
        /// </summary>
        public static Entity GetEntity(EntityTypes searchForEntityTypes, int nEntityId)
        {
            using (MMEADataContext context = GetDataContext())
            {
                Entity entity = null;
                // Bitwise test: the branch runs when the User bit is set, whatever other bits the
                // mask also carries.
                if ((searchForEntityTypes & EntityTypes.User) == EntityTypes.User)
                {
                    entity = context.MMPROFILEs.Where(q => q.ID == nEntityId).Select(q => new Entity
                                                                                              {
                                                                                                  ID = q.ID,
                                                                                                  Name = q.PROFNAME,
                                                                                                  DisplayName = q.ADRNAME,
                                                                                                  Type =
                                                                                                      EntityTypes
                                                                                                      .User
                                                                                              }).FirstOrDefault();
                }
                // Each later block runs only while nothing has been found, so the first match ends
                // the search.
                if (entity == null)
                {
                    if ((searchForEntityTypes & EntityTypes.Team) == EntityTypes.Team ||
                        (searchForEntityTypes & EntityTypes.OnCall) == EntityTypes.OnCall)
                    {
                        EntityTypes teamType = EntityTypes.Team;
                        // OnCall takes precedence: a mask of Team | OnCall reads the same
                        // MMESCGROUPs row but labels it OnCall.
                        if ((searchForEntityTypes & EntityTypes.OnCall) == EntityTypes.OnCall)
                        {
                            teamType = EntityTypes.OnCall;
                        }

                        entity = context.MMESCGROUPs.Where(q => q.ID == nEntityId).Select(q => new Entity
                                                                                               {
                                                                                                   ID = q.ID,
                                                                                                   Name = q.ESCGROUP,
                                                                                                   DisplayName = q.ESCGROUP,
                                                                                                   Type = teamType
                                                                                               }).FirstOrDefault();
                    }
                }
                if (entity == null)
                {
                    if ((searchForEntityTypes & EntityTypes.Tag) == EntityTypes.Tag)
                    {
                        entity = context.Tags.Where(q => q.ID == nEntityId).Select(q => new Entity
                                                                                        {
                                                                                            ID = q.ID,
                                                                                            Name = q.Name,
                                                                                            DisplayName = q.Name,
                                                                                            Type = EntityTypes.Tag
                                                                                        }).FirstOrDefault();
                    }
                }
                if (entity == null)
                {
                    if ((searchForEntityTypes & EntityTypes.Feed) == EntityTypes.Feed)
                    {
                        entity = context.SubscriptionTags.Where(q => q.ID == nEntityId).Select(q => new Entity
                                                                                                         {
                                                                                                             ID = q.ID,
                                                                                                             Name = q.Name,
                                                                                                             DisplayName = q.Name,
                                                                                                             Type = EntityTypes.Feed
                                                                                                         }).FirstOrDefault();
                    }
                }
                if (entity == null)
                {
                    if ((searchForEntityTypes & EntityTypes.Schedule) == EntityTypes.Schedule)
                    {
                        entity = context.MMESCSGROUPs.Where(q => q.ID == nEntityId).Select(q => new Entity
                                                                                                {
                                                                                                    ID = q.ID,
                                                                                                    Name = q.ESCSGROUP,
                                                                                                    DisplayName = q.ESCSGROUP,
                                                                                                    Type =
                                                                                                        EntityTypes.
                                                                                                        Schedule
                                                                                                }).FirstOrDefault();
                    }
                }
                if (entity == null)
                {
                    if ((searchForEntityTypes & EntityTypes.Policy) == EntityTypes.Policy)
                    {
                        entity = context.Policies.Where(p => p.ID == nEntityId).Select(p => new Entity
                                                                                             {
                                                                                                 ID = p.ID,
                                                                                                 Name = p.Name,
                                                                                                 DisplayName = p.Name,
                                                                                                 Type = EntityTypes.Policy
                                                                                             })
                            .FirstOrDefault();
                    }
                }
                return entity;
            }
        }
        
        /// <summary>
        /// Same name lookup without a fallback list.
        /// </summary>
        public static Entity GetEntity(EntityTypes searchForEntityTypes, string strNameOrDisplayName)
        {
            return GetEntity(searchForEntityTypes, strNameOrDisplayName, null);
        }

        /// <summary>
        /// Name lookup in the same type order as the id overload, using exact equality in the
        /// database. Users match on either ADRNAME or PROFNAME, while the other types match their
        /// single name column. Only when every database probe misses does it fall back to a
        /// case-insensitive substring search in listAdditionalEntities.
        /// </summary>
        public static Entity GetEntity(EntityTypes searchForEntityTypes, string strNameOrDisplayName, 
            List<Entity> listAdditionalEntities = null)
        {
            using (MMEADataContext context = GetDataContext())
            {
                Entity entity = null;
                if ((searchForEntityTypes & EntityTypes.User) == EntityTypes.User)
                {
                    entity =
                        context.MMPROFILEs.Where(
                            q => q.ADRNAME == strNameOrDisplayName || q.PROFNAME == strNameOrDisplayName).Select(
                                                 q => new Entity
                                                          {
                                                              ID = q.ID,
                                                              Name = q.PROFNAME,
                                                              DisplayName = q.ADRNAME,
                                                              Type = EntityTypes.User
                                                          }).FirstOrDefault();
                }
                if (entity == null)
                {
                    if ((searchForEntityTypes & EntityTypes.Team) == EntityTypes.Team ||
                        (searchForEntityTypes & EntityTypes.OnCall) == EntityTypes.OnCall)
                    {
                        EntityTypes teamType = EntityTypes.Team;
                        if ((searchForEntityTypes & EntityTypes.OnCall) == EntityTypes.OnCall)
                        {
                            teamType = EntityTypes.OnCall;
                        }

                        entity = context.MMESCGROUPs.Where(q => q.ESCGROUP == strNameOrDisplayName).Select(
                                                           q => new Entity
                                                                    {
                                                                        ID = q.ID,
                                                                        Name = q.ESCGROUP,
                                                                        DisplayName = q.ESCGROUP,
                                                                        Type = teamType
                                                                    }).FirstOrDefault();
                    }
                }
                if (entity == null)
                {
                    if ((searchForEntityTypes & EntityTypes.Tag) == EntityTypes.Tag)
                    {
                        // Only tags referenced by at least one PolicyTags row can be found by
                        // name; a tag with no policy link returns nothing here, even though the id
                        // overload would find it.
                        entity = (from q1 in context.Tags
                                  where context.PolicyTags.Select(p1 => p1.TagID).Contains(q1.ID) 
                                  && q1.Name == strNameOrDisplayName
                                  select new Entity
                                             {
                                                 ID = q1.ID,
                                                 Name = q1.Name,
                                                 DisplayName = q1.Name,
                                                 Type = EntityTypes.Tag
                                             }).FirstOrDefault();
                    }
                }
                if (entity == null)
                {
                    if ((searchForEntityTypes & EntityTypes.Feed) == EntityTypes.Feed)
                    {
                        entity = context.SubscriptionTags.Where(q => q.Name == strNameOrDisplayName).Select(
                                                                q => new Entity
                                                                         {
                                                                             ID = q.ID,
                                                                             Name = q.Name,
                                                                             DisplayName = q.Name,
                                                                             Type = EntityTypes.Feed
                                                                         }).FirstOrDefault();
                    }
                }
                if (entity == null)
                {
                    if ((searchForEntityTypes & EntityTypes.Schedule) == EntityTypes.Schedule)
                    {
                        entity = context.MMESCSGROUPs.Where(q => q.ESCSGROUP == strNameOrDisplayName).Select(
                                                            q => new Entity
                                                                     {
                                                                         ID = q.ID,
                                                                         Name = q.ESCSGROUP,
                                                                         DisplayName = q.ESCSGROUP,
                                                                         Type = EntityTypes.Schedule
                                                                     }).FirstOrDefault();
                    }
                }
                if (entity == null)
                {
                    if ((searchForEntityTypes & EntityTypes.Policy) == EntityTypes.Policy)
                    {
                        // Restricts policies to those with no CalloutID and a Type of 0; other
                        // policies with the same name are skipped.
                        entity = context.Policies.Where(
                            p => p.CalloutID == null && p.Type == 0 && p.Name == strNameOrDisplayName).Select(
                            p => new Entity
                                     {
                                         ID = p.ID,
                                         Name = p.Name,
                                         DisplayName = p.Name,
                                         Type = EntityTypes.Policy
                                     }).FirstOrDefault();
                    }
                }
                // An additional entity qualifies when all of its type bits are set in the search
                // mask and the text occurs anywhere in its Name or DisplayName. For example,
                // searching "ops" matches a DisplayName of "DevOps Team". The first qualifying
                // entry in list order wins.
                if (entity == null && listAdditionalEntities != null)
                {
                    entity = listAdditionalEntities.Where(
                        e =>
                        (searchForEntityTypes & e.Type) == e.Type &&
                        (e.Name.IndexOf(strNameOrDisplayName, StringComparison.InvariantCultureIgnoreCase) != -1 ||
                         e.DisplayName.IndexOf(strNameOrDisplayName, StringComparison.InvariantCultureIgnoreCase) !=
                         -1)).FirstOrDefault();
                }

                return entity;
            }
        }
        
        /// <summary>
        /// Looks up type plus ReferenceID, the same key the upserts use; returns null when no row
        /// carries that reference.
        /// </summary>
        public static Entity GetEntityByReference(EntityTypes entityType, string referenceId)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return context
                    .Entities
                    .Where(e => e.EntityType == (int)entityType && e.ReferenceID == referenceId)
                    .Select(e => e.ToEntityInfo())
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// Contains on the list becomes an IN filter in the database query, so an empty list
        /// returns an empty result.
        /// </summary>
        public static List<Entity> GetEntitiesByReference(EntityTypes entityType, List<string> referenceIds)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return context
                    .Entities
                    .Where(e => e.EntityType == (int)entityType && referenceIds.Contains(e.ReferenceID))
                    .Select(e => e.ToEntityInfo())
                    .ToList();
            }
        }

        /// <summary>
        /// Matches on EntityID, the type-specific id, not on the unique ID used by
        /// GetEntities(int[]).
        /// </summary>
        public static List<Entity> GetEntities(EntityTypes entityType, List<int> entityIds)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return context
                    .Entities
                    .Where(e => e.EntityType == (int)entityType && entityIds.Contains(e.EntityID))
                    .Select(e => e.ToEntityInfo())
                    .ToList();
            }
        }

        /// <summary>
        /// Inserts or updates the Entities row keyed by Type and ReferenceID and stores the row's
        /// ID in entity.UniqueID. A missing ReferenceID is rejected before any database access
        /// because it is the only key used to find an existing row.
        /// </summary>
        public static void InsertOrUpdateEntityByReference(Entity entity)
        {
            if (String.IsNullOrEmpty(entity.ReferenceID))
            {
                throw new ArgumentException("Entities must have a ReferenceID", "entity");
            }

            using (MMEADataContext context = GetDataContext())
            {
                var e = context
                    .Entities
                    .Where(x => x.EntityType == (int)entity.Type && x.ReferenceID == entity.ReferenceID)
                    .FirstOrDefault();

                // An existing row is copied over from the model; otherwise a new row is built and
                // queued for insert, and both cases are written by the same SubmitChanges.
                if (e != null)
                {
                    e.Update(entity);
                }
                else
                {
                    e = entity.ToEntity();
                    context.Entities.InsertOnSubmit(e);
                }
                context.SubmitChanges();
                // Read after SubmitChanges so that for an inserted row the ID is the one the
                // submit stored.
                entity.UniqueID = e.ID;
            }
        }

        /// <summary>
        /// Batch form of InsertOrUpdateEntityByReference: it loads all stored rows of the type
        /// whose ReferenceID is among the inputs in one query, updates them from the matching
        /// inputs, inserts the rest and submits once. Both checks run before the database is
        /// opened, so a rejected list writes nothing.
        /// </summary>
        public static void InsertOrUpdateEntitiesByReference(EntityTypes entityType, List<Entity> entities)
        {
            if (entities.Any(e => e.Type != entityType))
            {
                throw new ArgumentException(String.Format("All entities must have the same type {0}", entityType),
                    "entities");
            }

            if (entities.Any(e => String.IsNullOrEmpty(e.ReferenceID)))
            {
                throw new ArgumentException("All entities must have a ReferenceID", "entities");
            }

            // Working copy of the inputs still to be placed; removing matched items from it leaves
            // the caller's list untouched.
            var entityLeftOvers = new List<Entity>(entities);

            // Deferred and distinct, so each reference appears once in the Contains filter of the
            // query below.
            var refs = entities.Select(e => e.ReferenceID).Distinct();

            using (MMEADataContext context = GetDataContext())
            {
                // Each stored row takes the first unplaced input with its ReferenceID. If the
                // input holds two entities with one reference and one stored row exists, the first
                // updates that row and the second is inserted as a new row.
                foreach (var entity in context
                    .Entities
                    .Where(e => e.EntityType == (int)entityType && refs.Contains(e.ReferenceID))
                    .ToList())
                {
                    var matching =
                        entityLeftOvers.FirstOrDefault(e => e.ReferenceID == entity.ReferenceID);
                    if (matching != null)
                    {
                        entity.Update(matching);
                        entityLeftOvers.Remove(matching);
                    }
                }

                // Whatever was not matched to a stored row becomes a new row.
                var newEntities = entityLeftOvers.Select(e => e.ToEntity()).ToList();

                foreach (var newEntity in newEntities)
                {
                    context.Entities.InsertOnSubmit(newEntity);
                }
                context.SubmitChanges();

                // Only inserted rows write their ID back, to the first input entity with the same
                // ReferenceID; inputs that updated an existing row keep the UniqueID they arrived
                // with.
                foreach(var entity in newEntities)
                {
                    var matching = entities.FirstOrDefault(e => e.ReferenceID == entity.ReferenceID);
                    if (matching != null)
                    {
                        matching.UniqueID = entity.ID;
                    }
                }
            }
        }

        /// <summary>
        /// Looks up by the unique ID of the Entities table, in contrast to GetEntities(EntityTypes,
        /// List&lt;int&gt;), which matches EntityID.
        /// </summary>
        public static List<Entity> GetEntities(int[] uniqueIds)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return context
                    .Entities
                    .Where(e => uniqueIds.Contains(e.ID))
                    .Select(e => e.ToEntityInfo())
                    .ToList();
            }
        }

        /// <summary>
        /// Single-row form of the unique-ID lookup; null when the id is unknown.
        /// </summary>
        public static Entity GetEntity(int uniqueId)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return context
                    .Entities
                    .Where(e => e.ID == uniqueId)
                    .Select(e => e.ToEntityInfo())
                    .FirstOrDefault();
            }
        }
        
        /// <summary>
        /// Builds one IQueryable per selected type from the other data managers' scope-aware
        /// queries, narrows each by SearchText with Contains, projects them to Entity and unions
        /// them. It then sorts by DisplayName and applies Take in the database. AdditionalEntities
        /// are merged afterwards in memory. Finally, any entity with an empty Name gets its
        /// DisplayName as Name, since every non-user type is projected with Name set to "".
        /// </summary>
        public static List<Entity> GetEntities(QueryEntitiesParameters queryParams)
        {
            String searchText = queryParams.SearchText;
            EntityTypes entityTypes = queryParams.EntityTypes;
            int[] tenantIds = queryParams.TenantIds;

            using (MMEADataContext context = GetDataContext())
            {
                // Trimming turns a whitespace-only search into an empty one, and the IsNullOrEmpty
                // checks below then skip filtering altogether.
                if (searchText != null)
                {
                    searchText = searchText.Trim();
                }

                IQueryable<Entity> combined = null;
                IQueryable<Entity> previous = null;
                // Each type block saves the query built so far in previous, builds its own query and
                // unions previous onto it, so the last block that runs holds the union of every selected
                // type. Blocks that come later reuse combined, which is why the order of the blocks
                // matters only for which query sits on the outside of the union.
                if (entityTypes.HasFlag(EntityTypes.User))
                {
                    // On this first block combined is still null, so previous is null and the union below is
                    // skipped.
                    previous = combined;
                    // The last argument is true exactly when no tenant ids were supplied.
                    var pQ = UserDataManager.GetProfilesQuery(context, queryParams.UserId, queryParams.Scope, tenantIds,
                        tenantIds == null || !tenantIds.Any());
                    if (!String.IsNullOrEmpty(searchText))
                    {
                        pQ =
                            pQ.Where(q => q.ADRNAME.Contains(searchText) || q.PROFNAME.Contains(searchText));
                    }
                    
                    // User rows keep both names: PROFNAME as Name and ADRNAME as DisplayName,
                    // which the final sort uses.
                    combined = pQ.Select(
                        q => new Entity() {ID = q.ID, Name = q.PROFNAME, DisplayName = q.ADRNAME, Type = EntityTypes.User});
                    
                    if (previous != null)
                    {
                        combined = combined.Union(previous);
                    }
                }
               
                if (entityTypes.HasFlag(EntityTypes.Team) || entityTypes.HasFlag(EntityTypes.OnCall))
                {
                    previous = combined;
                    // Same precedence as GetEntity: with both Team and OnCall set, every row from
                    // this block is labelled OnCall.
                    var teamType = entityTypes.HasFlag(EntityTypes.OnCall) ? EntityTypes.OnCall : EntityTypes.Team;
                    
                    var teamsQ = ServiceTeamDataManager.GetTeamsQuery(context, queryParams.UserId, queryParams.Scope,
                        queryParams.IsGlobalAdmin, tenantIds);
                    // Public teams are unioned in only for the Public scope, or for the Tenant
                    // scope when tenant ids were given; any other scope ignores
                    // WithPublicTenantEntities.
                    if (queryParams.WithPublicTenantEntities)
                    {
                        if (queryParams.Scope == ScopeTypes.Public ||
                            queryParams.Scope == ScopeTypes.Tenant && tenantIds != null && tenantIds.Any())
                        {
                            teamsQ = teamsQ
                                .Union(ServiceTeamDataManager.GetPublicTeamsQuery(context, queryParams.Scope));
                        }
                    }

                    //filter only on-call teams
                    if ((int) entityTypes == (int) EntityTypes.OnCall)
                    {
                        // Runs only when OnCall is the sole flag, so a mask of Team | OnCall skips
                        // this filter. A team is kept when the first row of its TeamOnCallPlans
                        // has an OnCallPlan with a PlannedUntil value.
                        teamsQ =
                            teamsQ.Select(q => new {q, plan = q.TeamOnCallPlans.FirstOrDefault()})
                                .Where(h => h.plan.OnCallPlan != null && h.plan.OnCallPlan.PlannedUntil != null)
                                .Select(h => h.q);
                    }
                    
                    if (!String.IsNullOrEmpty(searchText))
                    {
                        teamsQ = teamsQ.Where(q => q.ESCGROUP.Contains(searchText));
                    }

                    // Name is left empty and is filled from DisplayName after the query has run.
                    var team = teamsQ.Select(q => new Entity() {ID = q.ID, Name = "", DisplayName = q.ESCGROUP, Type = teamType});

                    if (previous != null)
                    {
                        team = team.Union(previous);
                    }
                    combined = team;
                }
                
                if (entityTypes.HasFlag(EntityTypes.Feed))
                {
                    previous = combined;
                    // As with profiles, the flag after tenantIds is true when no tenant ids were
                    // supplied.
                    var feedQ = FeedDataManager.GetFeedsQuery(context, queryParams.UserId, queryParams.Scope,
                        queryParams.IsGlobalAdmin, tenantIds, tenantIds == null || !tenantIds.Any(), 0, EntityTypes.User);
                    if (!String.IsNullOrEmpty(searchText))
                    {
                        feedQ = feedQ.Where(q => q.Name.Contains(searchText));
                    }
                    
                    var feed = feedQ.Select(q => new Entity() {ID = q.ID, Name = "", DisplayName = q.Name, Type = EntityTypes.Feed});

                    if (previous != null)
                    {
                        feed = feed.Union(previous);
                    }
                    combined = feed;
                }
                
                if (entityTypes.HasFlag(EntityTypes.Schedule))
                {
                    previous = combined;
                    var scheduleQ = ScheduleDataManager.GetSchedulesQuery(context, queryParams.UserId, queryParams.Scope,
                        queryParams.IsGlobalAdmin, tenantIds);
                    if (!String.IsNullOrEmpty(searchText))
                    {
                        scheduleQ = scheduleQ.Where(q => q.ESCSGROUP.Contains(searchText));
                    }
                    
                    var schedule = scheduleQ.Select(q => new Entity()
                                                             {
                                                                 ID = q.ID,
                                                                 Name = "",
                                                                 DisplayName = q.ESCSGROUP,
                                                                 Type = EntityTypes.Schedule
                                                             });

                    if (previous != null)
                    {
                        schedule = schedule.Union(previous);
                    }
                    combined = schedule;
                }

                if (entityTypes.HasFlag(EntityTypes.CloudTeam))
                {
                    previous = combined;
                    var cloudTeamQ = CloudTeamsDataManager.GetCloudTeamsQuery(context, queryParams.UserId,
                        queryParams.Scope, queryParams.IsGlobalAdmin, tenantIds);
                    if (!String.IsNullOrEmpty(searchText))
                    {
                        cloudTeamQ = cloudTeamQ.Where(q => q.Name.Contains(searchText));
                    }
                    
                    var cloudTeam = cloudTeamQ.Select(q => new Entity()
                                                            {
                                                                ID = q.ID,
                                                                Name = "",
                                                                DisplayName = q.Name,
                                                                Type = EntityTypes.CloudTeam
                                                            });

                    if (previous != null)
                    {
                        cloudTeam = cloudTeam.Union(previous);
                    }
                    
                    combined = cloudTeam;
                }
                
                if (combined != null)
                {
                    // Sorting and limiting happen in the database on the whole union, so Take
                    // applies across all types together, not per type.
                    combined = combined.OrderBy(q => q.DisplayName);

                    if (queryParams.Take.HasValue)
                    {
                        combined = combined.Take(queryParams.Take.Value);
                    }
                }

                // With no type flag selected, combined stays null and the result starts as an
                // empty list, which AdditionalEntities may still fill.
                var entities = combined != null ? combined.ToList() :  new List<Entity>();

                // Example with Take 10: ten database rows plus three additional entities give
                // thirteen, which are filtered by search text, sorted by DisplayName and cut back
                // to ten, so additional entities can displace database rows.
                if (queryParams.AdditionalEntities != null)
                {
                    entities.AddRange(queryParams.AdditionalEntities);
                    
                    IEnumerable<Entity> matching = entities.Select(q => q);

                    if (!String.IsNullOrEmpty(searchText))
                    {
                        // Unlike the database filters, this match ignores case, and it runs over
                        // the database rows as well as the additional ones.
                        matching =
                            matching.Where(
                                q =>
                                q.Name.IndexOf(searchText, StringComparison.InvariantCultureIgnoreCase) != -1 ||
                                q.DisplayName.IndexOf(searchText, StringComparison.InvariantCultureIgnoreCase) != -1);
                    }
                    
                    var sorted = matching.OrderBy(e => e.DisplayName).Select(e => e);

                    if (queryParams.Take.HasValue)
                    {
                        sorted = sorted.Take(queryParams.Take.Value);
                    }

                    entities = sorted.ToList();
                }

                // Runs whether or not AdditionalEntities was set, so every returned entity with a
                // DisplayName also has a non-empty Name.
                foreach(var entity in entities)
                {
                    if (String.IsNullOrEmpty(entity.Name) && !String.IsNullOrEmpty(entity.DisplayName))
                    {
                        entity.Name = entity.DisplayName;
                    }
                }

                return entities;
            }
        }
        
        /// <summary>
        /// The entities of GetEntities, each with Count set to the number of alerts addressed to
        /// it that the user may view within scopeViewAlerts (all view statuses together).
        /// </summary>
        public static List<Entity> GetEntitiesWithAlertCounts(QueryEntitiesParameters queryParams, ScopeTypes scopeViewAlerts)
        {
            List<Entity> entities = GetEntities(queryParams);
            foreach (Entity entity in entities)
            {
                // Entities without an ID keep their Count unchanged; every remaining entity costs
                // one count query.
                if (!entity.ID.HasValue)
                    continue;
                entity.Count = Alerts.TicketDataManager.GetAlertStatusCounts(queryParams.User, scopeViewAlerts, queryParams.IsGlobalAdmin, null,
                    new EntityFilter { Type = entity.Type, Id = entity.ID.Value }).Values.Sum();
            }
            return entities;
        }

        /// <summary>
        /// Fills Description on the given entities in a single query: entities are grouped by Type,
        /// a description query is built per group, and the queries are unioned. Each entity must
        /// have an ID value, since ids are read with ID.Value. Types without a case in
        /// GetEntityDescriptionQuery contribute nothing and keep their Description, and if no group
        /// yields a query the method returns without touching the database.
        /// </summary>
        public static void LoadEntityDescriptions(IEnumerable<Entity> entities)
        {
            using (MMEADataContext context = GetDataContext())
            {
                IQueryable<EntityDescription> qDescription = null;

                foreach (var group in entities.GroupBy(e => e.Type))
                {
                    var ids = group.Select(e => e.ID.Value);

                    var q = GetEntityDescriptionQuery(context, group.Key, ids);
                    if (q != null)
                    {
                        if (qDescription == null)
                        {
                            qDescription = q;
                        }
                        else
                        {
                            qDescription = qDescription.Union(q);
                        }
                    }
                }

                if (qDescription == null)
                {
                    return;
                }

                foreach (var desc in qDescription)
                {
                    // An entity matches on both id and type, so a user and a team that share an id
                    // number each get their own description; repeated copies of one entity in the
                    // input all receive it.
                    foreach (var entity in entities.Where(e => e.ID == desc.Id && e.Type == desc.EntityType))
                    {
                        entity.Description = desc.Description;
                    }
                }
            }
        }

        /// <summary>
        /// Returns a description query for one type, or null for types without a case here.
        /// EntityType is set from the argument rather than from the table, so Team and OnCall,
        /// which read the same MMESCGROUPs table, come back tagged with the type that was asked
        /// for.
        /// </summary>
        private static IQueryable<EntityDescription> GetEntityDescriptionQuery(MMEADataContext context, 
            EntityTypes type, IEnumerable<int> ids)
        {

            switch (type)
            {
                case EntityTypes.User:
                    return from u in context.MMPROFILEs
                           where ids.Contains(u.ID)
                           select new EntityDescription()
                           {
                               Id = u.ID,
                               Description = u.DESCRIPTION,
                               EntityType = type
                           };

                case EntityTypes.Team:
                case EntityTypes.OnCall: 
                    return from t in context.MMESCGROUPs
                           where ids.Contains(t.ID)
                           select new EntityDescription()
                           {
                               Id = t.ID,
                               Description = t.DESCRIPTION,
                               EntityType = type
                           };

                case EntityTypes.Schedule: 
                    return from s in context.MMESCSGROUPs
                           where ids.Contains(s.ID)
                           select new EntityDescription()
                           {
                               Id = s.ID,
                               Description = s.DESCRIPTION,
                               EntityType = type
                           };

                case EntityTypes.Feed: 
                    return from s in context.SubscriptionTags
                           where ids.Contains(s.ID)
                           select new EntityDescription()
                           {
                               Id = s.ID,
                               Description = s.Description,
                               EntityType = type
                           };

                case EntityTypes.SubscriptionUser: 
                    return from u in context.SubscriptionUsers
                           where ids.Contains(u.ID)
                           select new EntityDescription()
                           {
                               Id = u.ID,
                               Description = u.Description,
                               EntityType = type
                           };

                case EntityTypes.EventParameter: 
                    return from p in context.EventParameters
                           where ids.Contains(p.ID)
                           select new EntityDescription()
                           {
                               Id = p.ID,
                               Description = p.Description,
                               EntityType = type
                           };

                case EntityTypes.Policy: 
                    return from p in context.Policies
                           where ids.Contains(p.ID)
                           select new EntityDescription()
                           {
                               Id = p.ID,
                               Description = p.Description,
                               EntityType = type
                           };

                case EntityTypes.RemoteAction: 
                    return from r in context.RemoteActions
                           where ids.Contains(r.ID)
                           select new EntityDescription()
                           {
                               Id = r.ID,
                               Description = r.Description,
                               EntityType = type
                           };

                case EntityTypes.EventProvider: 
                    return from p in context.EventProviders
                           where ids.Contains(p.ID)
                           select new EntityDescription()
                           {
                               Id = p.ID,
                               Description = p.Description,
                               EntityType = type
                           };
            }
            return null;
        }

        /// <summary>
        /// Loads every Entities row of the given type and sets DisplayName from the dictionary,
        /// keyed by the type-specific EntityID. Rows absent from the dictionary are left alone, and
        /// SubmitChanges runs only when at least one name actually changed. For example, a
        /// dictionary of {5: "Ops"} submits nothing if row 5 already shows "Ops".
        /// </summary>
        public static void UpdateDisplayNames(Dictionary<int, string> dictEntityDisplayNames, EntityTypes entityType)
        {
            using (MMEADataContext context = GetDataContext())
            {
                var bOneOrMoreDisplayNamesWereUpdated = false;

                foreach (var entity in context.Entities.Where(t => t.EntityType == (int) entityType).ToList())
                {
                    string strDisplayName;
                    if (dictEntityDisplayNames.TryGetValue(entity.EntityID, out strDisplayName))
                    {
                        if (entity.DisplayName != strDisplayName)
                        {
                            entity.DisplayName = strDisplayName;

                            bOneOrMoreDisplayNamesWereUpdated = true;
                        }
                    }
                }

                if (bOneOrMoreDisplayNamesWereUpdated)
                {
                    context.SubmitChanges();
                }
            }
        }
        #endregion
    }
}
