/*
 * Builds LINQ to SQL queries for the feeds (SubscriptionTag rows) a manager or subscription user
 * may see under an access scope, then pages, counts, lists tags and writes feeds. Static Func
 * fields each produce an IQueryable<int> of feed IDs from subscriptions, ownership or tenant
 * links, and joins on equal IDs intersect them. Each scope switch picks an ID filter, an optional
 * public flag and optional extra IDs, and the private GetFeedsQuery folds these into one Where on
 * SubscriptionTags. Public methods open a data context, add tag and name filters, order by name,
 * skip and take, and materialize or count before the context is disposed. Insert, update and
 * delete submit their changes first, then adjust ownership, scope and orphaned tag rows.
 */
using Evtaria.DataAccess.EA.Database;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.DataAccess.EA.Feeds
{
	public class FeedDataManager : BaseDataManager
	{
		private class SubscriptionTagStats
		{
			public int ID { get; set; }
			public int SubscriberCount { get; set; }
		}

		/// <summary>
		/// Pairs a feed with its subscription count so that both come from one database query and
		/// the count can be copied onto the entity afterwards.
		/// </summary>
		private class SubscriptionQueryResults
		{
			public SubscriptionTag Feed { get; set; }
			public int SubscriberCount { get; set; }
		}

		/// <summary>
		/// Feeds with at least one subscription pointing at the subscriber: a User is matched on
		/// MMPROFILEID, a Team on TeamID and a SubscriptionUser on SubscriptionUserID. Any other
		/// type takes the Any(s =&gt; false) arm, which selects no feed but still yields an
		/// IQueryable&lt;int&gt;, so callers can join or union it without a null check.
		/// </summary>
		private static readonly System.Func<MMEADataContext, int, Common.Definitions.EnterpriseAlert.EntityTypes, IQueryable<int>> GetFeedIdsQuerySubscribed
			= (MMEADataContext context, int subscriberId, Common.Definitions.EnterpriseAlert.EntityTypes subscriberType) =>
				subscriberType switch
				{
					Common.Definitions.EnterpriseAlert.EntityTypes.User => from f in context.SubscriptionTags where f.Subscriptions.Any(s => s.MMPROFILEID == subscriberId) select f.ID,
					Common.Definitions.EnterpriseAlert.EntityTypes.Team => from f in context.SubscriptionTags where f.Subscriptions.Any(s => s.TeamID == subscriberId) select f.ID,
					Common.Definitions.EnterpriseAlert.EntityTypes.SubscriptionUser => from f in context.SubscriptionTags where f.Subscriptions.Any(s => s.SubscriptionUserID == subscriberId) select f.ID,
					_ => from f in context.SubscriptionTags where f.Subscriptions.Any(s => false) select f.ID,
				};

		/// <summary>
		/// The join on equal IDs works as a set intersection: a feed is kept only if the subscriber
		/// is subscribed to it and it is also among the user's feeds. Example: subscribed {1, 2, 5}
		/// and user feeds {2, 5, 9} give {2, 5}.
		/// </summary>
		private static readonly System.Func<MMEADataContext, int, int, Common.Definitions.EnterpriseAlert.EntityTypes, IQueryable<int>> GetFeedIdsQuerySubscribedAndTenant
			= (MMEADataContext context,
			   int userId,
			   int subscriberId,
			   Common.Definitions.EnterpriseAlert.EntityTypes subscriberType) =>
				from fId1Subscribed     in GetFeedIdsQuerySubscribed.Invoke(
					context,
					subscriberId,
					subscriberType)
				join fId2UserTenant in Tenants.TenantDataManager.QueryEntityIdsOfUser(context, userId, Common.Definitions.EnterpriseAlert.EntityTypes.Feed) on fId1Subscribed equals fId2UserTenant
				select fId1Subscribed;

		/// <summary>
		/// Same intersection as above, but the tenant side is the feeds that share a tenant with
		/// the subscription user itself, so no separate user ID is involved.
		/// </summary>
		private static readonly System.Func<MMEADataContext, int, IQueryable<int>> GetFeedIdsQuerySubUserSubscribedAndTenant
			= (MMEADataContext context,
			   int subUserId) =>
				from fId1Subscribed     in GetFeedIdsQuerySubscribed.Invoke(
					context,
					subUserId,
					Common.Definitions.EnterpriseAlert.EntityTypes.SubscriptionUser)
				join fId2UserTenant in Tenants.TenantDataManager.QueryEntityIdsOfSameTenant_DBFunc(context, subUserId, Common.Definitions.EnterpriseAlert.EntityTypes.SubscriptionUser, Common.Definitions.EnterpriseAlert.EntityTypes.Feed) on fId1Subscribed equals fId2UserTenant
				select fId1Subscribed;

		/// <summary>
		/// IDs of feeds that the ownership data lists as owned by ownerId. It is the base set for
		/// every owner-based query below.
		/// </summary>
		private static readonly System.Func<MMEADataContext, int, IQueryable<int>> GetFeedIdsQueryOwner
			= (MMEADataContext context,
			   int ownerId) =>
				AccessControl.OwnershipDataManager.QueryEntityIds(context, ownerId, Common.Definitions.EnterpriseAlert.EntityTypes.Feed);

		/// <summary>
		/// Feeds in the same tenant as the given entity. GetFeedsQuery passes the manager as a User
		/// entity here.
		/// </summary>
		private static readonly System.Func<MMEADataContext, int, Common.Definitions.EnterpriseAlert.EntityTypes, IQueryable<int>> GetFeedIdsQueryTenant
			= (MMEADataContext context,
			   int entityId,
			   Common.Definitions.EnterpriseAlert.EntityTypes entityType) =>
				Tenants.TenantDataManager.QueryEntityIdsOfSameTenant_DBFunc(context, entityId, entityType, Common.Definitions.EnterpriseAlert.EntityTypes.Feed);

		private static readonly System.Func<MMEADataContext, int, int, Common.Definitions.EnterpriseAlert.EntityTypes, IQueryable<int>> GetFeedIdsQueryTenant2
			= (MMEADataContext context,
			   int userId,
			   int entityId,
			   Common.Definitions.EnterpriseAlert.EntityTypes entityType) =>
				Tenants.TenantDataManager.QueryEntityIdsOfSameTenant2_DBFunc(
					context,
					userId,
					entityId,
					entityType,
					Common.Definitions.EnterpriseAlert.EntityTypes.Feed);

		/// <summary>
		/// Owned feeds intersected with the feeds in the entity's tenant. The Owner scope calls it
		/// for a non-GSA manager, passing managerId both as the owner and as the entity.
		/// </summary>
		private static readonly System.Func<MMEADataContext, int, int, Common.Definitions.EnterpriseAlert.EntityTypes, IQueryable<int>> GetFeedIdsQueryOwnerAndTenant
			= (MMEADataContext context,
			   int ownerId,
			   int entityId,
			   Common.Definitions.EnterpriseAlert.EntityTypes entityType) =>
				from fId1Tenant in GetFeedIdsQueryOwner.Invoke(context, ownerId)
				join fId2Tenant
					in Tenants.TenantDataManager.QueryEntityIdsOfSameTenant_DBFunc(
						context, entityId, entityType, Common.Definitions.EnterpriseAlert.EntityTypes.Feed) on fId1Tenant equals fId2Tenant
				select fId1Tenant;

		private static readonly System.Func<MMEADataContext, int, int, int, Common.Definitions.EnterpriseAlert.EntityTypes, IQueryable<int>> GetFeedIdsQueryOwnerAndTenant2
			= (MMEADataContext context,
			   int ownerId,
			   int userId,
			   int entityId,
			   Common.Definitions.EnterpriseAlert.EntityTypes entityType) =>
				from fId1 in GetFeedIdsQueryOwner.Invoke(context, ownerId)
				join fId2
					in Tenants.TenantDataManager.QueryEntityIdsOfUser(context, userId, Common.Definitions.EnterpriseAlert.EntityTypes.Feed) on fId1 equals fId2
				join fId3
					in Tenants.TenantDataManager.QueryEntityIdsOfSameTenant_DBFunc(
						context, entityId, entityType, Common.Definitions.EnterpriseAlert.EntityTypes.Feed) on fId1 equals fId3
				select fId1;

		/// <summary>
		/// Feed IDs for a tenant list. The result depends on the list and the flag: non-empty list
		/// with flag set gives the tenants' feeds united with untenanted feeds; null or empty list
		/// with flag set gives only untenanted feeds; non-empty list without the flag gives only
		/// the tenants' feeds; null or empty list without the flag gives no feed.
		/// </summary>
		private static readonly System.Func<MMEADataContext, int[], bool, IQueryable<int>> GetFeedIdsQueryTenants
			= (MMEADataContext context,
			   int[] tenantIds,
			   bool includeFeedsWithoutTenants) =>
			  {
				  var fIdsOfSameTenants
					  = Tenants.TenantDataManager.QueryEntityIdsOfTenants(
						  context,
						  Common.Definitions.EnterpriseAlert.EntityTypes.Feed,
						  tenantIds);

				  if (includeFeedsWithoutTenants)
				  {
					  // A feed counts as untenanted when no TenantEntities row of type Feed
					  // carries its ID.
					  var fIdsWithoutTenants
						  = from f in context.SubscriptionTags
						    let feIds
							    = from te in context.TenantEntities
							      where te.EntityType == (int) Common.Definitions.EnterpriseAlert.EntityTypes.Feed
							      select te.EntityID
						    where !feIds.Any(feID => feID == f.ID)
						    select f.ID;

					  // A null tenant list is treated the same as an empty one, so a caller may
					  // pass null here without an exception from this lambda.
					  return 
						  tenantIds == null || !tenantIds.Any() ?
						  fIdsWithoutTenants : fIdsOfSameTenants.Union(fIdsWithoutTenants);
				  }

				  // The where-false query keeps the result an IQueryable<int> that selects
				  // nothing, so joins on it produce an empty set rather than failing.
				  return 
					  tenantIds == null || !tenantIds.Any() ?
					  from f in context.SubscriptionTags where false select f.ID : fIdsOfSameTenants;
			  };

		/// <summary>
		/// Feeds from the tenant set of GetFeedIdsQueryTenants that are also linked to the user.
		/// The third argument is forwarded as the flag that adds untenanted feeds.
		/// </summary>
		private static readonly System.Func<MMEADataContext, int, int[], bool, IQueryable<int>> GetFeedIdsQueryTenants2
			= (MMEADataContext context,
			   int userId,
			   int[] tenantIds,
			   bool includeGSAFeeds) =>
				from uUId in Tenants.TenantDataManager.QueryEntityIdsOfUser(context, userId, Common.Definitions.EnterpriseAlert.EntityTypes.Feed)
				join eUId
					in GetFeedIdsQueryTenants.Invoke(context, tenantIds, includeGSAFeeds) on uUId equals eUId
				select uUId;

		/// <summary>
		/// Owned feeds limited to the tenant set. This is the GSA form of the owner filter and has
		/// no user-link step.
		/// </summary>
		private static readonly System.Func<MMEADataContext, int, int[], bool, IQueryable<int>> GetFeedIdsQueryOwnerAndTenants
			= (MMEADataContext context,
			   int ownerId,
			   int[] tenantIds,
			   bool includeGSAFeeds) =>
				from fId1 in GetFeedIdsQueryOwner.Invoke(context, ownerId)
				join fId2
					in GetFeedIdsQueryTenants.Invoke(context, tenantIds, includeGSAFeeds) on fId1 equals fId2
				select fId1;

		/// <summary>
		/// Three-way intersection: a feed must be owned by ownerId, linked to userId and inside the
		/// tenant set. Callers pass managerId for both IDs.
		/// </summary>
		private static readonly System.Func<MMEADataContext, int, int, int[], bool, IQueryable<int>> GetFeedIdsQueryOwnerAndTenants2
			= (MMEADataContext context,
			   int ownerId,
			   int userId,
			   int[] tenantIds,
			   bool includeGSAFeeds) =>
				from fId1 in GetFeedIdsQueryOwner.Invoke(context, ownerId)
				join fId2
					in Tenants.TenantDataManager.QueryEntityIdsOfUser(context, userId, Common.Definitions.EnterpriseAlert.EntityTypes.Feed) on fId1 equals fId2
				join fId3
					in GetFeedIdsQueryTenants.Invoke(context, tenantIds, includeGSAFeeds) on fId1 equals fId3
				select fId1;

		/// <summary>
		/// Core filter. A null idFilter means no ID restriction, a null publicFlag means no
		/// IsPublic check, and includeAdditionalIds is ORed in so those feeds pass regardless of
		/// the other two. Example: idFilter {1, 2}, publicFlag true, extra IDs {7}, where feed 1 is
		/// public and feed 2 is private: the result is feeds 1 and 7.
		/// </summary>
		private static IQueryable<SubscriptionTag> GetFeedsQuery(MMEADataContext context, IQueryable<int> idFilter,
		                                                         bool?                                 publicFlag,
		                                                         IQueryable<int>                       includeAdditionalIds)
		{
			if (idFilter != null)
			{
				if (!publicFlag.HasValue)
				{
					if (includeAdditionalIds != null)
					{
						return
							from f in context.SubscriptionTags
							where (idFilter.Any(id => id == f.ID) || includeAdditionalIds.Any(id => id == f.ID))
							select f;
					}

					return
						from f in context.SubscriptionTags
						where idFilter.Any(id => id == f.ID)
						select f;
				}

				if (includeAdditionalIds != null)
				{
					// The brackets make the extra IDs skip the public check. In the example above,
					// feed 7 is returned even if it is private.
					return from f in context.SubscriptionTags
					       where (idFilter.Any(id => id == f.ID) && f.IsPublic == publicFlag)
					             || includeAdditionalIds.Any(id => id == f.ID)
					       select f;
				}

				return
					from f in context.SubscriptionTags
					where idFilter.Any(id => id == f.ID) && f.IsPublic == publicFlag
					select f;
			}

			// With neither an ID filter nor a public flag every feed passes, so any extra IDs
			// would add nothing and are not applied.
			if (!publicFlag.HasValue) return context.SubscriptionTags;

			if (includeAdditionalIds != null)
			{
				return
					from f in context.SubscriptionTags
					where f.IsPublic == publicFlag || includeAdditionalIds.Any(id => id == f.ID)
					select f;
			}

			return
				from f in context.SubscriptionTags
				where f.IsPublic == publicFlag
				select f;
		}

		/// <summary>
		/// Scope-based feed set without a tenant list. None yields an empty query; Owner yields
		/// owned feeds, also limited to the manager's tenant unless GSA; Tenant yields the
		/// manager's tenant; Public yields public feeds, within the manager's tenant unless GSA;
		/// System yields all feeds. Any scope not listed, including No and Yes, throws
		/// UnsupportedScopeException. A null context returns null.
		/// </summary>
		internal static IQueryable<SubscriptionTag> GetFeedsQuery(MMEADataContext                    context, int managerId,
		                                                          Models.AccessControl.ScopeTypes managerScope, 
		                                                          bool                               isManagerGSA)
		{
			if (context == null) return null;

			IQueryable<int> idFilter = null;
			bool?           publicFlag = null;

			switch (managerScope)
			{
				case Models.AccessControl.ScopeTypes.None:
					return from t in context.SubscriptionTags where false select t;
				case Models.AccessControl.ScopeTypes.Owner:
					// For a non-GSA manager, managerId is used both as the owner and as the User
					// whose tenant bounds the result.
					idFilter = isManagerGSA ? GetFeedIdsQueryOwner.Invoke(context, managerId)
						           : GetFeedIdsQueryOwnerAndTenant.Invoke(context, managerId, managerId, Common.Definitions.EnterpriseAlert.EntityTypes.User);
					break;
				case Models.AccessControl.ScopeTypes.Tenant:
					idFilter = GetFeedIdsQueryTenant.Invoke(context, managerId, Common.Definitions.EnterpriseAlert.EntityTypes.User);
					break;
				case Models.AccessControl.ScopeTypes.Public:
					publicFlag = true;
					// For a GSA manager the null filter combined with publicFlag true selects
					// every public feed across all tenants.
					idFilter = isManagerGSA ? null : GetFeedIdsQueryTenant.Invoke(context, managerId, Common.Definitions.EnterpriseAlert.EntityTypes.User);
					break;
				case Models.AccessControl.ScopeTypes.System:
					idFilter = null;
					break;
				default:
					throw new UnsupportedScopeException(managerScope);
			}

			// This overload never adds extra IDs, so subscriptions have no effect on its result.
			return GetFeedsQuery(context, idFilter, publicFlag, null);
		}

		/// <summary>
		/// Skip is applied after ordering by name so that pages stay stable. Take without Skip
		/// returns the first page.
		/// </summary>
		/// <summary>
		/// The feeds of the paged query below, each with SubscriberCount set to the number of its
		/// subscriptions.
		/// </summary>
		public static List<SubscriptionTag> GetFeedsWithSubscriberInfos(QueryListParameters queryParams, string tag, string search)
		{
			using (var context = GetDataContext())
			{
				// The subscription count is computed inside the database projection, so the
				// Subscriptions rows are not loaded one feed at a time. The count is copied onto
				// each entity in memory after ToList, because the projection returns the feed and
				// its count separately.
				var results = GetFeedsQuery(context, queryParams, tag, search)
					.Select(f => new SubscriptionQueryResults { Feed = f, SubscriberCount = f.Subscriptions.Count() }).ToList();
				foreach (var result in results)
				{
					result.Feed.SubscriberCount = result.SubscriberCount;
				}
				return results.Select(r => r.Feed).ToList();
			}
		}

		/// <summary>
		/// Paged list for QueryListParameters, built on the scope-only overload from UserId, Scope
		/// and IsGlobalAdmin. The steps run in a fixed order: tag filter, name filter, order by
		/// name, Skip, then Take. Example: Skip 20 and Take 10 return the 21st to 30th feeds by
		/// name after filtering.
		/// </summary>
		internal static IQueryable<SubscriptionTag> GetFeedsQuery(MMEADataContext        context,
		                                                          QueryListParameters    queryParams,
		                                                          string                 tag,
		                                                          string                 search = null)
		{
			// A null context returns null instead of a query, so the caller must check before
			// composing further.
			if (context == null) return null;

			var query = GetFeedsQuery(context, queryParams.UserId , queryParams.Scope, queryParams.IsGlobalAdmin);
		
			if (!string.IsNullOrEmpty(tag))
			{
				// The tag filter keeps a feed if at least one of its link rows has a non-null Tag
				// whose Name equals the given tag.
				query = query.Where(
				                    f => f.SubscriptionFeedTags
				                          .Any(
				                               t => t.Tag != null
				                                    && tag.Equals(t.Tag.Name))
				                   );
			}

			if (!string.IsNullOrEmpty(search))
			{
				// Search is a substring match on the feed name; an empty or null string skips this
				// filter.
				query = query.Where(f => f.Name.Contains(search));
			}

			query = query.OrderBy(f => f.Name);

			if (queryParams.Skip.HasValue)
			{
				query = query.Skip(queryParams.Skip.Value);
			}

			if (queryParams.Take.HasValue)
			{
				query = query.Take(queryParams.Take.Value);
			}

			return query;
		}

		/// <summary>
		/// Tenant-aware feed set. A null tenantIds falls back to the scope-only overload, which
		/// ignores includeGSAFeeds and the subscription include; an empty array does not fall back.
		/// The tenantIds check comes before the context check, and the fallback also returns null
		/// on a null context.
		/// </summary>
		internal static IQueryable<SubscriptionTag> GetFeedsQuery(MMEADataContext                    context, int managerId, 
		                                                          Models.AccessControl.ScopeTypes scope,
		                                                          bool                               isGSA,
		                                                          int[]                              tenantIds,
		                                                          bool                               includeGSAFeeds,
		                                                          int                                includeSubscribedForEntityId = 0,
		                                                          Common.Definitions.EnterpriseAlert.EntityTypes entityType = Common.Definitions.EnterpriseAlert.EntityTypes.User)
		{
			if (tenantIds == null) return GetFeedsQuery(context, managerId, scope, isGSA);
			if (context == null) return null;

			IQueryable<int>  idFilter  = null;
			bool?            publicFlag   = null;
			IQueryable<int> includeIds = null;

			// A positive entity ID adds that entity's subscribed feeds as extra IDs, which then
			// pass the final filter regardless of scope. For a GSA caller all subscribed feeds
			// count; otherwise only those also linked to managerId. Zero or a negative ID adds
			// nothing.
			if (includeSubscribedForEntityId > 0)
			{
				includeIds = isGSA
					             ? GetFeedIdsQuerySubscribed.Invoke(context, includeSubscribedForEntityId, entityType)
					             : GetFeedIdsQuerySubscribedAndTenant.Invoke(context, managerId, includeSubscribedForEntityId, entityType);
			}

			// The flag that adds untenanted feeds is honoured only for a GSA caller; for others it
			// is forced to false before any tenant query is built.
			includeGSAFeeds = includeGSAFeeds && isGSA;

			switch (scope)
			{
				// With no scope the result is only the subscribed feeds. If there are none,
				// the always-false filter returns no feed.
				case Models.AccessControl.ScopeTypes.No:
				case Models.AccessControl.ScopeTypes.None:
					{
						idFilter = includeIds ?? from f in context.SubscriptionTags where false select f.ID;
						break;
					}
				// Public feeds in the tenant set, plus the manager's owned feeds in that set
				// whether public or not, plus any subscribed feeds. Example: tenant feeds {1, 2,
				// 3} with only 1 public, owned {3}, subscribed {8} give {1, 3, 8}.
				case Models.AccessControl.ScopeTypes.Yes:
					{
						publicFlag = true;
						// A GSA caller uses the tenant set directly; any other caller also needs
						// each feed to be linked to managerId.
						idFilter = isGSA ? GetFeedIdsQueryTenants.Invoke(context, tenantIds, includeGSAFeeds)
							       : GetFeedIdsQueryTenants2.Invoke(context, managerId, tenantIds, includeGSAFeeds);
						var tenantFIds = isGSA
							                 ? GetFeedIdsQueryOwnerAndTenants.Invoke(context, managerId,
								                 tenantIds, includeGSAFeeds)
							                 : GetFeedIdsQueryOwnerAndTenants2.Invoke(context, managerId, managerId,
								                 tenantIds, includeGSAFeeds);

						// The owned tenant feeds join the subscribed ones as extra IDs, so they
						// skip the IsPublic check that publicFlag applies to idFilter.
						includeIds = includeIds != null
							           ? includeIds.Union(tenantFIds)
							           : tenantFIds;
						break;
					}
				// Owned feeds within the tenant set, with no public check. Subscribed feeds still
				// come in through includeIds.
				case Models.AccessControl.ScopeTypes.Owner:
					{
						idFilter = isGSA ? GetFeedIdsQueryOwnerAndTenants.Invoke(context, managerId, tenantIds, includeGSAFeeds)
							       : GetFeedIdsQueryOwnerAndTenants2.Invoke(context, managerId, managerId, tenantIds, includeGSAFeeds);
						break;
					}
				case Models.AccessControl.ScopeTypes.Tenant:
					{
						// Unlike the Public and System branches, this one always uses the
						// user-linked form, even for a GSA caller.
						idFilter = GetFeedIdsQueryTenants2.Invoke(context, managerId, tenantIds, includeGSAFeeds);
						break;
					}
				case Models.AccessControl.ScopeTypes.Public:
					{
						// Public feeds in the tenant set. Unlike the Yes branch, the manager's
						// private owned feeds are not added, so only subscribed feeds bypass the
						// public check.
						publicFlag = true;
						idFilter = isGSA ? GetFeedIdsQueryTenants.Invoke(context, tenantIds, includeGSAFeeds)
							       : GetFeedIdsQueryTenants2.Invoke(context, managerId, tenantIds, includeGSAFeeds);
						break;
					}
				case Models.AccessControl.ScopeTypes.System:
					{
						// NOTE: public feeds are not considered here
						idFilter = GetFeedIdsQueryTenants.Invoke(context, tenantIds, includeGSAFeeds);
						break;
					}
				default:
					// Scopes not handled above throw instead of returning an unfiltered query.
					throw new UnsupportedScopeException(scope);
			}

			// includeIds may still be null here when no subscription include was requested and the
			// scope was not Yes.
			return GetFeedsQuery(context, idFilter, publicFlag, includeIds);
		}

		/// <summary>
		/// Paged list over the tenant-aware set, applying the same tag, name, order, Skip and Take
		/// steps as the scope-only paged overload.
		/// </summary>
		internal static IQueryable<SubscriptionTag> GetFeedsQuery(MMEADataContext context, 
		                                                          QueryListParameters queryParams, 
		                                                          int[] tenantIds, bool includeGSAFeeds,
		                                                          int includeSubscribedForEntityId,
		                                                          Common.Definitions.EnterpriseAlert.EntityTypes entityType,
		                                                          string tag, string search = null)
		{
			if (context == null) return null;

			var query = GetFeedsQuery(context, queryParams.UserId, queryParams.Scope, queryParams.IsGlobalAdmin, 
			                          tenantIds, includeGSAFeeds, includeSubscribedForEntityId, entityType);
		
			if (!string.IsNullOrEmpty(tag))
			{
				query = query.Where(
				                    f => f.SubscriptionFeedTags
				                          .Any(
				                               t => t.Tag != null
				                                    && tag.Equals(t.Tag.Name))
				                   );
			}

			if (!string.IsNullOrEmpty(search))
			{
				query = query.Where(f => f.Name.Contains(search));
			}

			query = query.OrderBy(f => f.Name);

			if (queryParams.Skip.HasValue)
			{
				query = query.Skip(queryParams.Skip.Value);
			}

			if (queryParams.Take.HasValue)
			{
				query = query.Take(queryParams.Take.Value);
			}

			return query;
		}

		/// <summary>
		/// Feed set for a subscription user, who is both the subscriber and the entity whose tenant
		/// is matched. When includeSubscribedFeeds is true, includeGSAFeeds chooses between all
		/// subscribed feeds and only those sharing the subscription user's tenant. Only No, None,
		/// Tenant, Public and System are handled; Owner and Yes throw. A null context returns null.
		/// </summary>
		private static IQueryable<SubscriptionTag> GetFeedsQuerySubscriptionUser(MMEADataContext                    context, int subUserId,
		                                                                         Models.AccessControl.ScopeTypes subUserScope,
		                                                                         int[]                              tenantIds, bool includeGSAFeeds,
		                                                                         bool                               includeSubscribedFeeds = false)
		{
			if (context == null) return null;

			IQueryable<int>  idFilter  = null;
			bool?            publicFlag   = null;

			// When includeSubscribedFeeds is false and the scope is None or No, the always-false
			// filter below returns no feed.
			var includeIds = includeSubscribedFeeds ?
				                 includeGSAFeeds ? 
					                 GetFeedIdsQuerySubscribed.Invoke(context, subUserId, Common.Definitions.EnterpriseAlert.EntityTypes.SubscriptionUser) :
				                 GetFeedIdsQuerySubUserSubscribedAndTenant.Invoke(context, subUserId)
				                 : null;

			switch (subUserScope)
			{
				case Models.AccessControl.ScopeTypes.No:
				case Models.AccessControl.ScopeTypes.None:
					{
						idFilter = includeIds ?? from f in context.SubscriptionTags where false select f.ID;
						break;
					}
				case Models.AccessControl.ScopeTypes.Tenant:
					{
						// tenantIds may be null on this path because nothing here falls back on
						// null; GetFeedIdsQueryTenants treats null as an empty list.
						idFilter = GetFeedIdsQueryTenants.Invoke(context, tenantIds, includeGSAFeeds);
						break;
					}
				case Models.AccessControl.ScopeTypes.Public:
					{
						publicFlag = true;
						// Same tenant set as the Tenant branch, narrowed to public feeds;
						// subscribed feeds still pass through includeIds.
						idFilter = GetFeedIdsQueryTenants.Invoke(context, tenantIds, includeGSAFeeds);
						break;
					}
				case Models.AccessControl.ScopeTypes.System:
					{
						// NOTE: public feeds are not considered here
						idFilter = GetFeedIdsQueryTenants.Invoke(context, tenantIds, includeGSAFeeds);
						break;
					}
				default:
					throw new UnsupportedScopeException(subUserScope);
			}

			return GetFeedsQuery(context, idFilter, publicFlag, includeIds);
		}

		/// <summary>
		/// Paged list for a subscription user, passing includeSubscribedFeeds through to the query
		/// builder.
		/// </summary>
		internal static IQueryable<SubscriptionTag> GetFeedsQuerySubscriptionUser(MMEADataContext        context, 
		                                                                          QueryListParameters    queryParams, 
			                                                                      int[] tenantIds, bool includeGSAFeeds, bool includeSubscribedFeeds,
			                                                                      string                 tag,  string search)
		{
			if (context == null) return null;

			// UserId from queryParams is taken as the subscription user's ID.
			var query = GetFeedsQuerySubscriptionUser(context, queryParams.UserId, queryParams.Scope, tenantIds,
																	  includeGSAFeeds, includeSubscribedFeeds);
		
			if (!string.IsNullOrEmpty(tag))
			{
				query = query.Where(
				                    f => f.SubscriptionFeedTags
				                          .Any(
				                               t => t.Tag        != null
				                                    && tag.Equals(t.Tag.Name))
				                   );
			}

			if (!string.IsNullOrEmpty(search))
			{
				query = query.Where(f => f.Name.Contains(search));
			}

			query = query.OrderBy(f => f.Name);

			if (queryParams.Skip.HasValue)
			{
				query = query.Skip(queryParams.Skip.Value);
			}

			if (queryParams.Take.HasValue)
			{
				query = query.Take(queryParams.Take.Value);
			}

			return query;
		}

		/// <summary>
		/// Delegates with User as the entity type of the subscription include.
		/// </summary>
		public static List<SubscriptionTag> GetFeeds(QueryListParameters queryParams, 
		                                             int[] tenantIds, bool includeGSAFeeds,
		                                             int includeSubscribedForUserId, string tag, string search)
		{
			return GetFeeds(queryParams, tenantIds, includeGSAFeeds, 
			                includeSubscribedForUserId, 
			                Common.Definitions.EnterpriseAlert.EntityTypes.User, tag, search);
		}

		/// <summary>
		/// Loads the tenant-aware paged list inside one context and returns it as a materialized
		/// list.
		/// </summary>
		public static List<SubscriptionTag> GetFeeds(QueryListParameters queryParams, 
		                                             int[] tenantIds, bool includeGSAFeeds,
		                                             int includeSubscribedForEntityId,
		                                             Common.Definitions.EnterpriseAlert.EntityTypes entityType,
		                                             string tag, string search)
		{
			using (var context = GetDataContext())
			{
				// LoadWith fetches each feed's Subscriptions together with the feed, so they stay
				// readable after the context is disposed. LINQ to SQL accepts LoadOptions only
				// before the context runs its first query, so this must stay ahead of the ToList.
				var dlo = new System.Data.Linq.DataLoadOptions();
				dlo.LoadWith<SubscriptionTag>(f => f.Subscriptions);

				context.LoadOptions = dlo;

				return 
					GetFeedsQuery(context, queryParams, tenantIds, 
					              includeGSAFeeds, includeSubscribedForEntityId, entityType, tag, search).ToList();
			}
		}

		public static List<SubscriptionTag> GetFeedsSubscriptionUser(QueryListParameters queryParams,
		                                                             int[] tenantIds, bool includeGSAFeeds, 
		                                                             string tag, string search)
		{
			using (var context = GetDataContext())
			{
				var dlo = new System.Data.Linq.DataLoadOptions();
				dlo.LoadWith<SubscriptionTag>(f => f.Subscriptions);

				context.LoadOptions = dlo;

				// Subscribed feeds are always included here, so the list matches the set counted
				// by GetFeedCountSubscriptionUser.
				return 
					GetFeedsQuerySubscriptionUser(context, queryParams, tenantIds, 
					                              includeGSAFeeds, true, tag, search).ToList();
			}
		}

		/// <summary>
		/// Total count for the scope-only set with the same tag and name filters as the paged list
		/// but without ordering, Skip or Take. The result is therefore the size of all pages
		/// together, for use alongside a paged list.
		/// </summary>
		public static int GetFeedCount(QueryParameters queryParams, string tag = null, string search = null)
		{
			using (var context = GetDataContext())
			{
				var query = GetFeedsQuery(context, queryParams.UserId, queryParams.Scope, queryParams.IsGlobalAdmin);

				if (!string.IsNullOrEmpty(tag))
				{
					query = query.Where(
					                    f => f.SubscriptionFeedTags
						                          .Any(
						                               t => t.Tag   != null
						                                    && tag.Equals(t.Tag.Name))
					                   );
				}
				if (!string.IsNullOrEmpty(search))
				{
					query = query.Where(f => f.Name.Contains(search));
				}

				// Count runs as a single SQL COUNT, so the feeds are not loaded.
				return query.Count();
			}
		}

		/// <summary>
		/// Delegates with User as the entity type of the subscription include.
		/// </summary>
		public static int GetFeedCount(QueryParameters queryParams,
		                               int[] tenantIds, bool includeGSAFeeds,
		                               int includeSubscribedForUserId, string tag = null, string search = null)
		{
			return GetFeedCount(queryParams, tenantIds, includeGSAFeeds,
                                includeSubscribedForUserId,
                                Common.Definitions.EnterpriseAlert.EntityTypes.User, tag, search);
		}

		/// <summary>
		/// Total count for the tenant-aware set, built from the same arguments the paged list takes
		/// but without paging.
		/// </summary>
		public static int GetFeedCount(QueryParameters queryParams,
		                               int[] tenantIds, bool includeGSAFeeds,
		                               int includeSubscribedForEntityId,
		                               Common.Definitions.EnterpriseAlert.EntityTypes entityType,
		                               string tag = null, string search = null)
		{
			using (var context = GetDataContext())
			{
				var query = GetFeedsQuery(context, queryParams.UserId, queryParams.Scope, queryParams.IsGlobalAdmin, 
				                          tenantIds, includeGSAFeeds, includeSubscribedForEntityId, entityType);

				if (!string.IsNullOrEmpty(tag))
				{
					query = query.Where(
					                    f => f.SubscriptionFeedTags
						                          .Any(
						                               t => t.Tag   != null
						                                    && tag.Equals(t.Tag.Name))
					                   );
				}

				if (!string.IsNullOrEmpty(search))
				{
					query = query.Where(f => f.Name.Contains(search));
				}

				return query.Count();
			}
		}

		/// <summary>
		/// Counts with subscribed feeds included, matching GetFeedsSubscriptionUser.
		/// </summary>
		public static int GetFeedCountSubscriptionUser(QueryParameters queryParams, 
		                                               int[] tenantIds, bool includeGSAFeeds,
		                                               string tag,  string search)
		{
			using (var context = GetDataContext())
			{
				var query = GetFeedsQuerySubscriptionUser(context, queryParams.UserId, queryParams.Scope,
				                                          tenantIds, includeGSAFeeds, true);

				if (!string.IsNullOrEmpty(tag))
				{
					query = query.Where(
					                    f => f.SubscriptionFeedTags
						                          .Any(
						                               t => t.Tag != null
						                                    && tag.Equals(t.Tag.Name))
					                   );
				}

				if (!string.IsNullOrEmpty(search))
				{
					query = query.Where(f => f.Name.Contains(search));
				}

				return query.Count();
			}
		}
        
		/// <summary>
		/// Older paged form taking explicit skip and take instead of QueryListParameters; it has no
		/// name search.
		/// </summary>
		[Obsolete("Use Query with QueryListParameters")]
		internal static IQueryable<SubscriptionTag> GetFeedsQuery(MMEADataContext               context, int                                   managerId,
		                                                          Models.AccessControl.ScopeTypes managerScope, bool                                  isManagerGSA,
		                                                          string                               tag, int?                                 skip = null,
		                                                          int?                                 take = null)
		{
			if (context == null) return null;

			var query = GetFeedsQuery(context, managerId, managerScope, isManagerGSA);
		
			if (!string.IsNullOrEmpty(tag))
			{
				query = query.Where(
				                    f => f.SubscriptionFeedTags
				                          .Any(
				                               t => t.Tag        != null
				                                    && tag.Equals(t.Tag.Name))
				                   );
			}

			query = query.OrderBy(f => f.Name);

			if (skip.HasValue)
			{
				query = query.Skip(skip.Value);
			}

			if (take.HasValue)
			{
				query = query.Take(take.Value);
			}

			return query;
		}

		/// <summary>
		/// Older tenant-aware paged form with explicit skip and take and no name search.
		/// </summary>
		[Obsolete("Use Query with QueryListParameters")]
		internal static IQueryable<SubscriptionTag> GetFeedsQuery(MMEADataContext                    context, int managerId,
		                                                          Models.AccessControl.ScopeTypes scope,  bool isGSA,
		                                                          int[]                              tenantIds, bool includeGSAFeeds,
		                                                          int                                includeSubscribedForEntityId,
		                                                          Common.Definitions.EnterpriseAlert.EntityTypes entityType,
		                                                          string                             tag,
		                                                          int?                               skip = null, int? take = null)
		{
			if (context == null) return null;

			var query = GetFeedsQuery(context, managerId, scope, isGSA, tenantIds, includeGSAFeeds, 
				includeSubscribedForEntityId, entityType);
		
			if (!string.IsNullOrEmpty(tag))
			{
				query = query.Where(
				                    f => f.SubscriptionFeedTags
				                          .Any(
				                               t => t.Tag != null
				                                    && tag.Equals(t.Tag.Name))
				                   );
			}

			query = query.OrderBy(f => f.Name);

			if (skip.HasValue)
			{
				query = query.Skip(skip.Value);
			}

			if (take.HasValue)
			{
				query = query.Take(take.Value);
			}

			return query;
		}

		/// <summary>
		/// Delegates with User as the entity type.
		/// </summary>
		[Obsolete("Use Query with QueryListParameters")]
		public static List<SubscriptionTag> GetFeeds(int      managerId, Models.AccessControl.ScopeTypes managerScope,
		                                             bool     isManagerGSA, int[] tenantIds,
		                                             bool     includeGSAFeeds,
		                                             int      includeSubscribedForUserId, string tag,
		                                             int?     skip = null, int? take     = null)
		{
			return GetFeeds(managerId, managerScope, isManagerGSA, tenantIds, includeGSAFeeds, includeSubscribedForUserId, 
			                Common.Definitions.EnterpriseAlert.EntityTypes.User, tag, skip, take);
		}

		/// <summary>
		/// Materializes the older tenant-aware paged query with Subscriptions loaded along with
		/// each feed.
		/// </summary>
		[Obsolete("Use Query with QueryListParameters")]
		public static List<SubscriptionTag> GetFeeds(int managerId, Models.AccessControl.ScopeTypes managerScope,
		                                             bool isManagerGSA, int[] tenantIds, bool includeGSAFeeds, 
		                                             int includeSubscribedForEntityId,
		                                             Common.Definitions.EnterpriseAlert.EntityTypes entityType,
		                                             string tag, int? skip = null, int? take = null)
		{
			using (var context = GetDataContext())
			{
				var dlo = new System.Data.Linq.DataLoadOptions();
				dlo.LoadWith<SubscriptionTag>(f => f.Subscriptions);

				context.LoadOptions = dlo;

				return 
					GetFeedsQuery(context, managerId, managerScope, isManagerGSA, 
					              tenantIds, includeGSAFeeds, includeSubscribedForEntityId, entityType, tag, skip, take).ToList();
			}
		}

		/// <summary>
		/// Count over the scope-only set with an optional tag filter and no paging.
		/// </summary>
		[Obsolete("Use Query with QueryListParameters")]
		public static int GetFeedCount(int managerId, Models.AccessControl.ScopeTypes managerScope, bool isManagerGSA,
		                               string tag = null)
		{
			using (var context = GetDataContext())
			{
				var query = GetFeedsQuery(context, managerId, managerScope, isManagerGSA);

				if (!string.IsNullOrEmpty(tag))
				{
					query = query.Where(
					                    f => f.SubscriptionFeedTags
						                          .Any(
						                               t => t.Tag   != null
						                                    && tag.Equals(t.Tag.Name))
					                   );
				}

				return query.Count();
			}
		}

		/// <summary>
		/// Delegates with User as the entity type.
		/// </summary>
		[Obsolete("Use Query with QueryListParameters")]
		public static int GetFeedCount(int managerId, Models.AccessControl.ScopeTypes scope, bool isGSA,
                                       int[] tenantIds, bool includeGSAFeeds,
                                       int includeSubscribedForUserId, string tag = null)
        {
	        return GetFeedCount(managerId, scope, isGSA, tenantIds, includeGSAFeeds,
		        includeSubscribedForUserId,
		        Common.Definitions.EnterpriseAlert.EntityTypes.User, tag);
        }

        /// <summary>
        /// Count over the tenant-aware set with an optional tag filter and no paging.
        /// </summary>
        [Obsolete("Use Query with QueryListParameters")]
        public static int GetFeedCount(int managerId, Models.AccessControl.ScopeTypes scope, bool isGSA,
                                       int[] tenantIds, 
                                       bool includeGSAFeeds, int includeSubscribedForEntityId, 
                                       Common.Definitions.EnterpriseAlert.EntityTypes entityType, string tag = null)
        {
	        using (var context = GetDataContext())
	        {
		        var query = GetFeedsQuery(context, managerId, scope, isGSA, tenantIds, includeGSAFeeds, includeSubscribedForEntityId, 
			        entityType);

		        if (!string.IsNullOrEmpty(tag))
		        {
			        query = query.Where(
			                            f => f.SubscriptionFeedTags
				                                  .Any(
				                                       t => t.Tag != null
				                                            && tag.Equals(t.Tag.Name))
			                           );
		        }

		        return query.Count();
	        }
        }

        /// <summary>
        /// True when the feed is in the scope-only set for this user, so the edit check follows the
        /// same rules as the list. Any becomes an EXISTS query, so no feed row is loaded.
        /// </summary>
        public static bool IsFeedAvailableForEdit(int                                feedId, int userID,
		                                          Models.AccessControl.ScopeTypes scope, bool isGSA)
		{
			using (var context = GetDataContext())
			{
				return GetFeedsQuery(context, userID, scope, isGSA).Any(t => t.ID == feedId);
			}
		}

		/// <summary>
		/// Uses the tenant-aware set with no subscription include (entity ID 0), so a feed passes
		/// only by scope and tenant rules. A null tenantIds falls back to the scope-only set.
		/// </summary>
		public static bool IsFeedAvailableForSubscribe(int  feedId, int userID,
		                                               Models.AccessControl.ScopeTypes scope, bool isGSA,
		                                               int[]                    tenantIds, bool includeGSAFeeds)
		{
			using (var context = GetDataContext())
			{
				return GetFeedsQuery(context, userID, scope, isGSA, tenantIds, includeGSAFeeds, 0, 
					Common.Definitions.EnterpriseAlert.EntityTypes.User).Any(t => t.ID       == feedId);
			}
		}

		/// <summary>
		/// includeSubscribedFeeds keeps its default of false here, so being subscribed does not
		/// make a feed available; only the scope and tenant rules decide.
		/// </summary>
		public static bool IsFeedAvailableForSubscriptionUser(int  feedId, int subUserID,
		                                                      Models.AccessControl.ScopeTypes scope,
		                                                      int[]                    tenantIds, bool includeGSAFeeds)
		{
			using (var context = GetDataContext())
			{
				return GetFeedsQuerySubscriptionUser(context, subUserID, scope, tenantIds, 
				                                     includeGSAFeeds).Any(t => t.ID == feedId);
			}
		}

		/// <summary>
		/// The first SubmitChanges writes the feed and its tag links together and assigns feed.ID;
		/// ownership and scope both need that ID, so they must follow it. The default-site scope is
		/// added only when a default site ID exists, and it is written by a second SubmitChanges.
		/// Returns the new ID.
		/// </summary>
		public static int InsertFeed(SubscriptionTag feed, int nOwnerId, IEnumerable<string> tagNames)
		{
			if (feed == null)
			{
				throw new ArgumentNullException(
					"Unable to insert subscription feed. Provided feed is NULL");
			}

			using (var context = GetDataContext())
			{ 
				context.SubscriptionTags.InsertOnSubmit(feed);

				SetFeedTags(context, feed, tagNames);

				context.SubmitChanges();

				// The owner is the given user ID, registered as a User entity against this feed.
				AccessControl.OwnershipDataManager.AddOwner(
					Common.Definitions.EnterpriseAlert.EntityTypes.Feed, feed.ID,
					Common.Definitions.EnterpriseAlert.EntityTypes.User,         nOwnerId);

				var defaultSiteId = AccessControl.RoleDataManager.GetDefaultSiteID(context, false);
				if (defaultSiteId.HasValue)
				{
					EntityScopeDataManager.AddScope<SubscriptionFeedScope>(context, 
					                                                       new EntityScope(feed.ID, Models.AccessControl.ScopeTypes.Site, 
					                                                                       defaultSiteId.Value));
					context.SubmitChanges();
				}

				return feed.ID;
			}
		}

		public static void UpdateFeed(SubscriptionTag feed, IEnumerable<string> tagNames)
		{
			// A null feed is ignored without an error, unlike InsertFeed, which throws.
			if (feed == null) return;

			using (var context = GetDataContext())
			{
				var cFeed = context.SubscriptionTags.FirstOrDefault(p => p.ID == feed.ID);

				if (cFeed == null)
				{
					// A feed ID that has no row throws instead of inserting a new feed.
					throw new ArgumentException(
						$"Unable to update subscription feed. No subscription feed with ID {feed.ID} found.");
				}

				LinqHelper.CopyProperties(feed, cFeed);
				
				// The old link rows are marked for deletion and the collection is emptied before
				// SetFeedTags adds the new ones, so the tag set is replaced rather than merged.
				context.SubscriptionFeedTags.DeleteAllOnSubmit(cFeed.SubscriptionFeedTags);
				cFeed.SubscriptionFeedTags.Clear();
				SetFeedTags(context, cFeed, tagNames);
				context.SubmitChanges();

				// Runs after SubmitChanges so that the removed links are already gone in the
				// database when the tag count is checked.
				DeleteUnassignedFeedTags(context);
			}
		}


		/// <summary>
		/// Deletes each existing feed whose ID is in feedIds: owners, then tag links, then the feed
		/// row. IDs with no row are skipped, since the query yields only existing rows, and a
		/// duplicate ID still matches its row once. Orphaned feed tags are removed after the
		/// deletions are submitted.
		/// </summary>
		public static void DeleteFeeds(Models.AccessControl.ScopeTypes scope, Common.Definitions.EnterpriseAlert.EntityTypes entityType, int nEntityId, IEnumerable<int> feedIds)
		{

			using (var context = GetDataContext())
			{
				foreach (var feed in context.SubscriptionTags.Where(f => feedIds.Contains(f.ID)))
				{
					if (feed != null)
					{
						AccessControl.OwnershipDataManager.RemoveAllOwners(
						                                          Common.Definitions.EnterpriseAlert.EntityTypes.Feed, feed.ID);
						context.SubscriptionFeedTags.DeleteAllOnSubmit(feed.SubscriptionFeedTags);
						context.SubscriptionTags.DeleteOnSubmit(feed);
					}
				}

				context.SubmitChanges();

				DeleteUnassignedFeedTags(context);
			}
		}

		public static List<Tag> GetFeedTags(int nFeedId)
		{
			using (var context = GetDataContext())
			{
				// Distinct collapses a tag that is linked to the same feed more than once.
				return (from t in context.SubscriptionFeedTags
				        where t.SubscriptionTagID == nFeedId
				        select t.Tag).Distinct().ToList();
			}
		}

		public static List<Tag> GetFeedTags(int managerId, Models.AccessControl.ScopeTypes scope, 
			bool isGSA, int[] tenantIds, bool includeGSAFeeds, int includeSubscribedForUserId)
		{
			return GetFeedTags(managerId, scope, isGSA, tenantIds, includeGSAFeeds, includeSubscribedForUserId, 
				Common.Definitions.EnterpriseAlert.EntityTypes.User);
		}

		/// <summary>
		/// Distinct tags across all feeds in the tenant-aware set, ordered by name. Tags of
		/// subscribed feeds are included when an entity ID is given.
		/// </summary>
		public static List<Tag> GetFeedTags(int managerId, Models.AccessControl.ScopeTypes scope, 
		                                    bool isGSA, 
		                                    int[] tenantIds, bool includeGSAFeeds, 
		                                    int includeSubscribedForEntityId, 
		                                    Common.Definitions.EnterpriseAlert.EntityTypes entityType)
		{
			using (var context = GetDataContext())
			{
				return GetFeedsQuery(context, managerId, scope, isGSA, tenantIds, includeGSAFeeds, 
				                     includeSubscribedForEntityId, entityType)
				      .SelectMany(f => f.SubscriptionFeedTags).Select(t => t.Tag)
				      .Distinct().OrderBy(t => t.Name).ToList();
			}
		}

		/// <summary>
		/// Distinct tags across the scope-only set, optionally narrowed to names starting with
		/// startsWith and limited by take, then returned ordered by name.
		/// </summary>
		public static List<Tag> GetFeedTags(int                                  managerId, Models.AccessControl.ScopeTypes managerScope, bool isManagerGSA,
		                                    string                               startsWith = null, int?                                 take     = null)
		{
			using (var context = GetDataContext())
			{
				var query = GetFeedsQuery(context, managerId, managerScope, isManagerGSA).SelectMany(f => f.SubscriptionFeedTags)
				                                       .Select(t => t.Tag).Distinct();

				if (!string.IsNullOrEmpty(startsWith))
				{
					query = query.Where(t => t.Name != null && t.Name.StartsWith(startsWith));
				}

				if (take.HasValue)
				{
					query = query.Take(take.Value);
				}

				return query.OrderBy(t => t.Name).ToList();
			}
		}

		/// <summary>
		/// Distinct tags across the subscription user's set, with subscribed feeds included,
		/// narrowed and limited the same way as the scope-only tag list.
		/// </summary>
		public static List<Tag> GetFeedTagsSubscriptionUser(int subUserId, Models.AccessControl.ScopeTypes subUserScope,
		                                                    int[] tenantIds, bool includeGSAFeeds, 
		                                                    string startsWith = null, int? take = null)
		{
			using (var context = GetDataContext())
			{
				var query = GetFeedsQuerySubscriptionUser(context, subUserId, subUserScope, tenantIds, 
				                                          includeGSAFeeds, true).SelectMany(f => f.SubscriptionFeedTags)
				                                                                .Select(t => t.Tag).Distinct();

				if (!string.IsNullOrEmpty(startsWith))
				{
					query = query.Where(t => t.Name != null && t.Name.StartsWith(startsWith));
				}

				if (take.HasValue)
				{
					query = query.Take(take.Value);
				}

				return query.OrderBy(t => t.Name).ToList();
			}
		}

		/// <summary>
		/// Adds one link per distinct tag name to the feed; it does not remove existing links, so
		/// UpdateFeed clears them first. Names are trimmed and de-duplicated case-insensitively,
		/// keeping the first spelling. Example: " News", "news ", "", null, "Sport" become links to
		/// News and Sport. Each Tag comes from GetOrCreateTag as a SubscriptionFeed tag, and each
		/// link gets Options 0.
		/// </summary>
		private static void SetFeedTags(MMEADataContext context, SubscriptionTag feed, IEnumerable<string> tagNames)
		{
			if (feed == null) return;

			tagNames = tagNames.Select(t => t?.Trim()).ToList();
			tagNames = tagNames.Distinct(StringComparer.InvariantCultureIgnoreCase).ToList();

			foreach (var tagName in tagNames)
			{
				var name = tagName?.Trim();
				// Null and empty names are skipped only after de-duplication, so at most one of
				// each passes Distinct and is then dropped here.
				if (string.IsNullOrEmpty(name)) continue;

				feed.SubscriptionFeedTags.Add(
				                               new SubscriptionFeedTag
				                               {
					                               Tag = Tags.TagDataManager.GetOrCreateTag(
						                               context, 
						                               name,
						                               Tags.TagTypes.SubscriptionFeed),
					                               Options = 0
				                               });
			}
		}

		/// <summary>
		/// Deletes every SubscriptionFeed-type tag that has no feed link left and submits at once.
		/// Both callers run it after their own SubmitChanges, because the link count is evaluated
		/// in the database.
		/// </summary>
		private static void DeleteUnassignedFeedTags(MMEADataContext context)
		{
			if (context == null) return;

			var query = context.Tags.Where(t => t.Type == (int)Models.Tags.TagTypes.SubscriptionFeed &&
			                                    t.SubscriptionFeedTags.Count == 0);
			context.Tags.DeleteAllOnSubmit(query);
			context.SubmitChanges();
		}

		/// <summary>
		/// Feeds whose name starts with strName, as AccountInfo rows ordered by name. Ordering
		/// comes before Skip and Take so that pages follow name order.
		/// </summary>
		internal static IQueryable<Accounts.AccountInfo> GetBasicFeedInfosStartingWith(MMEADataContext context, string strName, 
		                                                                                                          int? nSkip = null, int? nTake = null)
		{
			IQueryable<Accounts.AccountInfo> query
				= from f in context.SubscriptionTags where f.Name.StartsWith(strName)
				  orderby f.Name
				  select ToAccountInfo(f);

			if (nSkip != null)
				query = query.Skip(nSkip.GetValueOrDefault());
			if (nTake != null)
				query = query.Take(nTake.GetValueOrDefault());

			return query;
		}

		/// <summary>
		/// Feeds whose name equals strName, mapped to AccountInfo; the ordering only matters when
		/// several feeds share that name.
		/// </summary>
		internal static IQueryable<Accounts.AccountInfo> GetBasicMatchingFeedInfos(MMEADataContext context, string strName)
		{
			return
				from f in context.SubscriptionTags where f.Name.Equals(strName)
				orderby f.Name
				select ToAccountInfo(f);
		}
		
		/// <summary>
		/// Maps a feed to an AccountInfo of type Feed with its ID and name; FullName is an empty
		/// string and ItemType is null. A null feed gives null.
		/// </summary>
		internal static Accounts.AccountInfo ToAccountInfo(SubscriptionTag feed)
		{
			if (feed == null)
				return null;

			return new Accounts.AccountInfo
			       {
				       AccountType = Accounts.AccountTypes.Feed,
				       ID          = feed.ID,
				       Name        = feed.Name,
				       FullName    = string.Empty,
				       ItemType    = null
			       };
		}
	}
}
