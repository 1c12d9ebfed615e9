using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;

using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Events;
using Evtaria.DataAccess.EA.Text;
using Evtaria.Models;
using Evtaria.Models.Profiles;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Callouts;
using static Evtaria.Xml.Meta;
using static Evtaria.Xml.Meta.EnterpriseAlert;
using TicketMessageStatus = Evtaria.Common.Definitions.EnterpriseAlert.Constants.TicketMessageStatus;


namespace Evtaria.DataAccess.EA.Callouts
{
	public partial class CalloutDataManager : BaseDataManager
	{
		#region GetCallout[s]Query

		/// <summary>
		/// Gets a Linq Query for a given scope (without any Where Clauses regarding ID and stuff)
		/// </summary>
		/// <param name="context">The data context</param>
		/// <param name="userId">The user ID</param>
		/// <param name="scope">The scope of the query</param>
		/// <param name="isGSA">Is Global Admin?</param>
		/// <returns>The (interim) Linq Query depending on scope.</returns>
		internal static IQueryable<EmergencyCallout> GetCalloutsQuery(MMEADataContext context, int userId, ScopeTypes scope, bool isGSA)
		{
			// Only a null context yields null. Any scope not listed throws
			// UnsupportedScopeException.
			if (context == null) return null;
			switch (scope)
			{
				// None and Self return an empty but composable query instead of null, so callers
				// can keep chaining Where, Count or Any.
				case ScopeTypes.None:
				case ScopeTypes.Self:
				{
					return context.EmergencyCallouts.Where(t => false);
				}

				case ScopeTypes.System:
				{
					return GetCalloutsQuerySystem(context);
				}

				case ScopeTypes.Tenant:
				{
					return GetCalloutsQueryTenant(context, userId);
				}

				case ScopeTypes.Owner:
				{
					// Owner scope uses the ACL of the callout's access control item. Global admins
					// take the owner-only query.
					return (isGSA) ? GetCalloutsQueryOwner(context, userId) : GetCalloutsQueryOwnerAndTenant(context, userId);
				}

				default:
				{
					throw new UnsupportedScopeException(scope);
				}
			}
		}

		/// <summary>
		/// Wrapped in Select so that System scope returns an IQueryable like the other scopes.
		/// </summary>
		internal static readonly Func<MMEADataContext, IQueryable<EmergencyCallout>> GetCalloutsQuerySystem = context => context.EmergencyCallouts.Select(c => c);
		/// <summary>
		/// Tenant scope keeps only callouts whose ID is returned by the tenant function for this
		/// user.
		/// </summary>
		internal static readonly Func<MMEADataContext, int, IQueryable<EmergencyCallout>> GetCalloutsQueryTenant = (context, userId) =>
			context.EmergencyCallouts.Join(context.fn_GetEntityIdsOfSameTenant(userId, 1, 1024), c => c.ID, ct => ct.EntityID, (c, ct) => c);
		internal static readonly Func<MMEADataContext, int, IQueryable<EmergencyCallout>> GetCalloutsQueryOwner = (context, userId) =>
			from c in context.EmergencyCallouts
			where (from acl in context.AccessControlLists
				   where acl.AccessControlItemID == c.AccessControlItemID && acl.AccountID == userId && acl.AccountType == (int)AccountType.Profile
				   select acl.AccountID).Contains(userId)
			select c;
		internal static readonly Func<MMEADataContext, int, IQueryable<EmergencyCallout>> GetCalloutsQueryOwnerAndTenant = (context, userId) =>
			from c in context.EmergencyCallouts
			where (from acl in context.AccessControlLists
				   where acl.AccessControlItemID == c.AccessControlItemID && acl.AccountID == userId && acl.AccountType == (int)AccountType.Profile
				   select acl.AccountID).Contains(userId)
			select c;

		/// <summary>
		/// Gets the Linq Query for emergency callouts.
		/// </summary>
		/// <param name="context">The data context</param>
		/// <param name="getParams">The parameter container</param>
		/// <returns>The (interim) Linq Query for the callouts depending on the given parameters.</returns>
		internal static IQueryable<EmergencyCallout> GetCalloutsQuery(MMEADataContext context, QueryCalloutsParameters getParams)
		{
			// Descending ID gives a fixed order before Skip/Take, so paging is repeatable and
			// newest callouts come first.
			IQueryable<EmergencyCallout> query = GetCalloutsQuery(context, getParams.UserId, getParams.Scope, getParams.IsGlobalAdmin)
				.OrderByDescending(c => c.ID);

			// Only Callouts with at least one route are triggerable:
			if (getParams.TriggerableOnly)
			{
				// Routes are the provider's policies. A callout without a provider, or with no
				// policies, is dropped.
				query = query.Where(c => c.EventProvider != null && c.EventProvider.Policies != null && c.EventProvider.Policies.Any());
			}
			if (getParams.UserIsTargetOf.HasValue)
			{
				// A callout matches if any of its policies reaches the user directly, through a
				// team, through a subscription, or through a schedule that ends now or later. Team
				// membership counts only with ADMINLEVEL 0.
				query = query.Where(c =>
					c.Policies.Any( // Is this Callout targetted...
						p =>
							(p.DestinationType == (int)Policies.PolicyDestinationTypes.User && p.DestinationID == getParams.UserIsTargetOf.Value) || // ... at the user itself?
							((p.DestinationType == (int)Policies.PolicyDestinationTypes.Group || p.DestinationType == (int)Policies.PolicyDestinationTypes.EscalationChain) && // ... at a team the user is a direct member of?
								context.MMESCALATIONs.Any(
									m => m.TeamID == p.DestinationID && m.ProfileID == getParams.UserIsTargetOf.Value && m.ADMINLEVEL == 0)) ||
							(p.DestinationType == (int)Policies.PolicyDestinationTypes.SubscriptionFeed && // ... at one of the users' subscriptions?
								context.Subscriptions.Any(
									m =>
										// ... one of the users' subscriptions, targetted at itself?
										(m.SubscriptionTagID == p.DestinationID && m.MMPROFILEID == getParams.UserIsTargetOf.Value) ||
										// ... a direct member of the team of the subscription?
										context.MMESCALATIONs.Any(
											tm => tm.TeamID == m.TeamID && tm.ProfileID == getParams.UserIsTargetOf.Value && tm.ADMINLEVEL == 0))) ||
							((p.DestinationType == 3 || p.DestinationType == 5) && // ... at a current schedule with a team the user is a direct member of?
								context.MMESCSCHEDULEs.Any(
									st =>
										st.ESCSGROUPID == p.DestinationID && st.RELATIONEND >= DateTime.UtcNow &&
										context.MMESCALATIONs.Any(tm => tm.TeamID == st.ESCGROUPID && tm.ProfileID == getParams.UserIsTargetOf.Value && tm.ADMINLEVEL == 0)))
						));
			}
			if (!string.IsNullOrEmpty(getParams.SearchString))
			{
				// The search text may match either Name or Code.
				query = query.Where(c => c.Name.Contains(getParams.SearchString) || c.Code.Contains(getParams.SearchString));
			}
			// Skip comes before Take. For example, Skip 20 with Take 10 returns rows 21 to 30 of
			// the ordered set.
			if (getParams.Skip.HasValue)
			{
				query = query.Skip(getParams.Skip.Value);
			}
			if (getParams.Take.HasValue)
			{
				query = query.Take(getParams.Take.Value);
			}

			return query;
		}

		/// <summary>
		/// Gets a EmergencyCallout by its ID.
		/// </summary>
		/// <param name="context">The data context</param>
		/// <param name="getParams">The parameter container</param>
		/// <param name="id">The ID of the EmergencyCallout to be retrieved</param>
		/// <returns>The specified EmergencyCallout.</returns>
		internal static EmergencyCallout GetCalloutQuery(MMEADataContext context, QueryParameters getParams, int id)
		{
			return GetCalloutsQuery(context, getParams.UserId, getParams.Scope, getParams.IsGlobalAdmin).FirstOrDefault(c => c.ID == id);
		}

		#endregion

		#region GetCallout

		/// <summary>
		/// Gets a EmergencyCallout by its ID.
		/// </summary>
		/// <param name="getParams">The parameter container</param>
		/// <param name="id">The ID of the EmergencyCallout to be retrieved</param>
		/// <returns>The specified EmergencyCallout.</returns>
		public static EmergencyCallout GetCallout(QueryParameters getParams, int id)
		{
			if (getParams == null) return null;
			using (var context = GetDataContext())
			{
				return GetCalloutQuery(context, getParams, id);
			}
		}

		/// <summary>
		/// Gets a EmergencyCallout by its ID.
		/// </summary>
		/// <param name="nCalloutId">The ID of the EmergencyCallout to be retrieved</param>
		/// <returns>The specified EmergencyCallout.</returns>
		public static EmergencyCallout GetCallout(int nCalloutId)
		{
			using (var context = GetDataContext())
			{
				return GetCalloutsQuerySystem(context).FirstOrDefault(c => c.ID == nCalloutId);
			}
		}

		#endregion

		#region GetCallouts

		/// <summary>
		/// Get all emergency callouts, including policies where this emergency callout is referenced to.
		/// </summary>
		/// <param name="getParams">The parameter container</param>
		/// <returns>A List of all emergency callouts</returns>
		public static List<EmergencyCallout> GetCallouts(QueryCalloutsParameters getParams)
		{
			if (getParams == null) return null;
			return ExecuteNonTableLocking(context => GetCalloutsQuery(context, getParams).ToList(), 180);
		}

		#region GetCalloutInfos

		/// <summary>
		/// Get all emergency callouts, including policies where this emergency callout is referenced to.
		/// </summary>
		/// <param name="getParams">The parameter container</param>
		/// <returns>A List of all emergency callouts</returns>
		public static List<CalloutInfo> GetCalloutInfos(QueryCalloutsParameters getParams)
		{
			if (getParams == null) return null;
			return ExecuteNonTableLocking(context => GetCalloutsQuery(context, getParams).Select(c => c.ToCalloutInfo()).ToList(), 180);
		}

		#endregion

		#region GetCalloutOverviewInfo

		/// <summary>
		/// Get all emergency callouts, including their raise count
		/// </summary>
		/// <param name="getParams">The parameter container</param>
		/// <returns>A List of all emergency callouts</returns>
		public static List<CalloutOverviewInfo> GetCalloutOverviewInfo(QueryCalloutsParameters getParams)
		{
			if (getParams == null) return null;
			return ExecuteNonTableLocking(context =>
			{
				// Skip and Take are not copied here, so the inner query returns every match.
				// Paging is applied below, after the name ordering and projection.
				var queryParameters = new QueryCalloutsParameters(getParams.User, getParams.Scope, getParams.IsGlobalAdmin)
				{
					TriggerableOnly = getParams.TriggerableOnly,
					SearchString = getParams.SearchString,
					UserIsTargetOf = getParams.UserIsTargetOf
				};

				IQueryable<CalloutOverviewInfo> calloutOverviews = GetCalloutsQuery(context, queryParameters)
					.OrderBy(c => c.Code)
					.OrderBy(c => c.Name)
					.Select(c => ToCalloutOverviewInfo(context, c, getParams));

				// Paging comes after the ordering so that pages follow the sort used here, not the
				// ID order of the inner query.
				if (getParams.Skip.HasValue) calloutOverviews = calloutOverviews.Skip(getParams.Skip.Value);
				if (getParams.Take.HasValue) calloutOverviews = calloutOverviews.Take(getParams.Take.Value);

				return calloutOverviews.ToList();
			}, 180);
		}

		#endregion

		#endregion

		/// <summary>
		/// Gets the number of callouts
		/// </summary>
		/// <param name="getParams">The parameter container</param>
		/// <returns>The number of callouts</returns>
		public static int GetCalloutCount(QueryCalloutsParameters getParams)
		{
			if (getParams == null) return 0;
			return ExecuteNonTableLocking(context =>
			{
				// The command timeout is set on the context as well, so the Count query can run up
				// to 180 seconds.
				context.CommandTimeout = 180;
				return GetCalloutsQuery(context, getParams).Count();
			}, 180);
		}

		/// <summary>
		/// Existing emergency callout.
		/// </summary>
		/// <param name="calloutId"></param>
		/// <returns></returns>
		public static bool ExistsCallout(int calloutId)
		{
			using (MMEADataContext context = GetDataContext())
			{
				return context.EmergencyCallouts.Any(c => c.ID == calloutId);
			}
		}

		/// <summary>
		/// Inserts emergency callout.
		/// </summary>
		/// <param name="callout">The callout object to be added to the database</param>
		/// <param name="nOwnerId">The id of the owner of the callout</param>
		/// <returns>The ID of the new created emergency callout</returns>
		public static int InsertCallout(EmergencyCallout callout, int nOwnerId)
		{ 
			if(callout == null)
			{
				// Insert is strict: a null callout throws instead of returning a default ID.
				throw new ArgumentNullException("Unable to insert emergency callout. Provided callout is NULL");
			}

			using (MMEADataContext context = GetDataContext())
			{
				var eventProvider = new EventProvider
				{ 
					Name = Guid.NewGuid().ToString(),
					DisplayName = callout.Name,
					Type = (int)EventProviderTypes.EmergencyCallouts,
					DateCreated = DateTime.UtcNow,
					Description = String.Empty,
					Options = (int)EventProviderOptions.None,
				};
				context.EventProviders.InsertOnSubmit(eventProvider);
				// Submitted on its own so the database assigns eventProvider.ID. Both the site
				// scope and callout.EventProviderID need that ID.
				context.SubmitChanges();

				// A default site is optional. Without one, neither the provider nor the callout
				// gets a site scope.
				var defaultSiteId = RoleDataManager.GetDefaultSiteID(context, false);
				if(defaultSiteId != null)
					EntityScopeDataManager.AddScope<EventProviderScope>(context, new EntityScope(eventProvider.ID, ScopeTypes.Site, defaultSiteId.Value));

				callout.EventProviderID = eventProvider.ID;

				// The parameters are added to the provider's collection and are stored with the
				// next SubmitChanges.
				AddEventParameter(eventProvider, "Code", "CALLOUT_PARAM_CODE");
				AddEventParameter(eventProvider, "Name", "CALLOUT_PARAM_NAME");
				AddEventParameter(eventProvider, "MessageText", "CALLOUT_PARAM_MESSAGETEXT");

				// Create new ACL for callout
				var accessControlItem = new AccessControlItem { ResourceType = (int)ResourceType.Callout, Created = DateTime.UtcNow };

				var accessControlList = new AccessControlList
				{
					AccessControlItem = accessControlItem,
					AccountType = (int)AccountType.Profile,
					AccountID = nOwnerId,
					Permission = (int)Permissions.Read | (int)Permissions.Edit | (int)Permissions.Delete | (int)Permissions.Add
				};

				context.AccessControlItems.InsertOnSubmit(accessControlItem);
				context.AccessControlLists.InsertOnSubmit(accessControlList);
				// The ACL item and its list are stored before the callout, so the callout row can
				// point at an existing AccessControlItem.
				context.SubmitChanges();

				callout.AccessControlItem = accessControlItem;

				context.EmergencyCallouts.InsertOnSubmit(callout);
				// After this submit callout.ID is assigned. The callout scope and the provider
				// rename both depend on it.
				context.SubmitChanges();


				if (defaultSiteId != null)
					EntityScopeDataManager.AddScope<EmergencyCalloutScope>(context, new EntityScope(callout.ID, ScopeTypes.Site, defaultSiteId.Value));

				// The ID only exists after the callout row is submitted, so the provider first
				// gets a unique GUID name and is renamed here to the enum name plus the ID. For
				// example, callout 42 gives "Callout/42". The final SubmitChanges below stores the
				// new name.
				eventProvider.Name = string.Format("{0}/{1}", EventProviderTypes.EmergencyCallouts, callout.ID);

				context.SubmitChanges();

				return callout.ID;
			}
		}

		/// <summary>
		/// Updates emergency callout.
		/// </summary>
		/// <param name="callout">Contains the updated callout info.</param>
		public static void UpdateCallout(EmergencyCallout callout)
		{
			// A null callout is ignored without error.
			if (callout == null)
			{
				return;
			}

			using (MMEADataContext context = GetDataContext())
			{
				EmergencyCallout entity = context.EmergencyCallouts.FirstOrDefault(p => p.ID == callout.ID);
				if (entity == null)
				{
					// A missing ID throws. A null callout, by contrast, simply returns.
					throw new ArgumentException(string.Format("Unable to update emergency callout. No subscription callout with ID {0} found.", callout.ID));
				}

				// AccessControlItemID and EventProviderID are left out of the copy. This keeps the
				// ACL and provider links made at insert even if the caller's object has other
				// values.
				LinqHelper.CopyProperties(callout, entity, new[]{"AccessControlItemID", "EventProviderID"});
				context.SubmitChanges();
			}
		}

		/// <summary>
		/// Delete callout.
		/// </summary>
		/// <param name="getParams"></param>
		/// <param name="nCalloutId"></param>
		public static void DeleteCallout(QueryCalloutsParameters getParams, int nCalloutId)
		{
			DeleteCallouts(getParams, new[] { nCalloutId });
		}

		/// <summary>
		/// Deletes several emergency callouts
		/// </summary>
		/// <param name="getParams"></param>
		/// <param name="calloutIds"></param>
		public static void DeleteCallouts(QueryCalloutsParameters getParams, IEnumerable<int> calloutIds)
		{
			using(MMEADataContext context = GetDataContext())
			{
				// Only callouts visible under getParams' scope are found. IDs outside the scope,
				// or unknown IDs, are skipped without error.
				var callouts = GetCalloutsQuery(context, getParams).Where(c => calloutIds.Contains(c.ID));
				foreach(var eventProvider in callouts)
				{
					// The callout and its event provider are both queued here and removed together
					// by the single SubmitChanges after the loop.
					context.EmergencyCallouts.DeleteOnSubmit(eventProvider);

					// DeleteOnSubmit(EventProvider) will cause a Cascade-Delete (producing an SqlException)
					// due to the deletion rules of the constraint "FK_EMERGENCY_CALLOUT_EVENTPROVIDER" (N:1).
					var callout = EventProviderDataManager.GetEventProviderByID(context, eventProvider.EventProviderID, false);
					// The provider may already be missing; then only the callout is deleted.
					if (callout != null) context.EventProviders.DeleteOnSubmit(callout);
				}
				context.SubmitChanges();
			}
		}

		#region Adding callout specific EventProvider modifications

		/// <summary>
		/// Adds an event parameter.
		/// </summary>
		/// <param name="eventProvider"></param>
		/// <param name="strParameterName"></param>
		/// <param name="strParameterDisplay"></param>
		private static void AddEventParameter(EventProvider eventProvider, string strParameterName, string strParameterDisplay)
		{
			if (eventProvider == null) return;

			var eventParameter = new EventParameter()
			{
				Name = strParameterName,
				DisplayName = strParameterDisplay,
				Description = String.Empty,
				Options = (int)EventParameterOptions.None,
				ForbiddenEvaluations = (int)EventParameterEvaluations.None,
				XPath = String.Empty
			};

			eventProvider.EventParameters.Add(eventParameter);
		}

		#endregion

		/// <summary>
		/// Check if an emergency callout with the given numeric code already exists.
		/// </summary>
		/// <param name="strNumericCode">Numeric code of the emergency callout</param>
		/// <returns>If an emergency callout with the given Id exists <b>True</b> is returned, otherwise <b>False</b>.</returns>
		public static bool NumericCodeExists(string strNumericCode)
		{
			using (MMEADataContext context = GetDataContext())
			{
				return context.EmergencyCallouts.Any(p => p.NumericCode.Equals(strNumericCode));
			}
		}

		/// <summary>
		/// Check if an other emergency callout with the given numeric code already exists.
		/// </summary>
		/// <param name="strNumericCode">Numeric code of the emergency callout</param>
		/// <param name="nCurrentCalloutId">Current emergency callout ID</param>
		/// <returns>If another emergency callout with the given Id exists <b>True</b> is returned, otherwise <b>False</b>.</returns>
		public static bool NumericCodeExists(string strNumericCode, int nCurrentCalloutId)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// Excludes the callout being edited, so it does not collide with its own code.
				return context.EmergencyCallouts.Any(p => p.NumericCode.Equals(strNumericCode) && p.ID != nCurrentCalloutId);
			}
		}

		/// <summary>
		/// Check if an emergency callout with the given numeric code and options already exists.
		/// </summary>
		/// <param name="strNumericCode">Numeric code of the emergency callout</param>
		/// <param name="options">Options</param>
		/// <returns>If an emergency callout with the given Id exists <b>True</b> is returned, otherwise <b>False</b>.</returns>
		public static bool CalloutWithNumericCodeExists(string strNumericCode, CalloutOptions options)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// Every requested option bit must be set. Passing no options (0) matches any
				// callout with that numeric code.
				return context.EmergencyCallouts.Any(p => p.NumericCode.Equals(strNumericCode) && (p.Options & (int) options) == (int) options);
			}
		}

		/// <summary>
		/// Check if an emergency callout with the given numeric code and options already exists.
		/// </summary>
		/// <param name="strNumericCode">Numeric code of the emergency callout</param>
		/// <param name="media">Media type</param>
		/// <param name="options">Options</param>
		/// <param name="nProfileID">Current profile</param>
		/// <returns>If an emergency callout with the given Id exists <b>True</b> is returned, otherwise <b>False</b>.</returns>
		public static bool CalloutWithNumericCodeExecutableByMediaExists(string strNumericCode, MediaType.MediaTypes media, CalloutOptions options, int? nProfileID)
		{
			using (MMEADataContext dataContext = GetDataContext())
			{
				// Also requires a policy routed to the given media provider, and the permission
				// function to grant the profile's right on the callout.
				return dataContext.EmergencyCallouts.Any(c =>
					c.NumericCode.Equals(strNumericCode) && (c.Options & (int) options) == (int) options &&
					c.Policies.Any(p => p.EventProvider.Type == (int) EventProviderTypes.MessagingModule && p.EventProvider.Name == MediaType.MediaTypesToString(media)) &&
					dataContext.fn_PermissionCalloutHasPermission(nProfileID, 40, c.ID) == true);
			}
		}

		#region Converter

		internal static CalloutOverviewInfo ToCalloutOverviewInfo(MMEADataContext context, EmergencyCallout callout, QueryCalloutsParameters getParams)
		{
			if (callout == null) return null;
			var getInstanceParams = new QueryInstancesParameters(getParams.User, getParams.Scope, getParams.IsGlobalAdmin);
			// Instances are filtered by the caller's scope, so LastCallout reflects only instances
			// this user may see.
			var lastTimestamps =
				from i in GetCalloutInstancesQuery(context, getInstanceParams)
				where i.EmergencyCalloutID == callout.ID
				select i.LastTimestamp;
			return new CalloutOverviewInfo
			{
				ID = callout.ID,
				Code = callout.Code,
				Name = callout.Name,
				LastCallout = (lastTimestamps != null && lastTimestamps.Count() > 0) ? lastTimestamps.Max() : (DateTime?)null
			};
		}

		#endregion

		#region Callout Options

		/// <summary>
		/// Updates (overwrites) the callout options for a given callout
		/// </summary>
		/// <param name="nCalloutID">Callout ID</param>
		/// <param name="options">New options</param>
		public static void UpdateCalloutOptions(int nCalloutID, CalloutOptions options)
		{
			using (MMEADataContext dataContext = GetDataContext())
			{
				EmergencyCallout callout = dataContext.EmergencyCallouts.FirstOrDefault(c => c.ID == nCalloutID);
				if (callout != null)
				{
					callout.Options = (int) options;
					dataContext.SubmitChanges();
				}
			}
		}

		#endregion

		#region GetCalloutInstance[s]Query

		/// <summary>
		/// Gets a Linq Query for a given Scope.
		/// </summary>
		/// <param name="context">The data context</param>
		/// <param name="userId">The user ID</param>
		/// <param name="scope">The scope of the query</param>
		/// <param name="isGSA">Is Global Admin?</param>
		/// <returns>The (interim) Linq Query depending on scope.</returns>
		internal static IQueryable<EmergencyCalloutInstance> GetCalloutInstancesQuery(MMEADataContext context, int userId, ScopeTypes scope, bool isGSA)
		{
			if (context == null) return null;
			switch (scope)
			{
				case ScopeTypes.None:
				case ScopeTypes.Self:
				{
					// As with callouts, an empty query instead of null, so it can be chained.
					return context.EmergencyCalloutInstances.Where(t => false);
				}

				case ScopeTypes.System:
				{
					return GetCalloutInstancesQuerySystem(context);
				}

				case ScopeTypes.Tenant:
				{
					return GetCalloutInstancesQueryTenant(context, userId);
				}

				case ScopeTypes.Owner:
				{
					return (isGSA) ? GetCalloutInstancesQueryOwner(context, userId) : GetCalloutInstancesQueryOwnerAndTenant(context, userId);
				}

				default:
				{
					throw new UnsupportedScopeException(scope);
				}
			}
		}

		internal static readonly Func<MMEADataContext, IQueryable<EmergencyCalloutInstance>> GetCalloutInstancesQuerySystem = context => context.EmergencyCalloutInstances.Select(c => c);
		/// <summary>
		/// Instances are filtered by tenant through their callout's ID, not their own ID.
		/// </summary>
		internal static readonly Func<MMEADataContext, int, IQueryable<EmergencyCalloutInstance>> GetCalloutInstancesQueryTenant = (context, userId) =>
			context.EmergencyCalloutInstances.Join(context.fn_GetEntityIdsOfSameTenant(userId, 1, 1024), c => c.EmergencyCalloutID, ct => ct.EntityID, (c, ct) => c);
		internal static readonly Func<MMEADataContext, int, IQueryable<EmergencyCalloutInstance>> GetCalloutInstancesQueryOwner = (context, userId) =>
			from c in context.EmergencyCalloutInstances
			where (from acl in context.AccessControlLists
				   where acl.AccessControlItemID == c.EmergencyCallout.AccessControlItemID && acl.AccountID == userId && acl.AccountType == (int)AccountType.Profile
				   select acl.AccountID).Contains(userId)
			select c;
		internal static readonly Func<MMEADataContext, int, IQueryable<EmergencyCalloutInstance>> GetCalloutInstancesQueryOwnerAndTenant = (context, userId) =>
			from c in context.EmergencyCalloutInstances
			where (from acl in context.AccessControlLists
				   where acl.AccessControlItemID == c.EmergencyCallout.AccessControlItemID && acl.AccountID == userId && acl.AccountType == (int)AccountType.Profile
				   select acl.AccountID).Contains(userId)
			select c;

		/// <summary>
		/// Gets the Linq Query for emergency instances.
		/// </summary>
		/// <param name="context">The data context</param>
		/// <param name="getParams">The parameter container</param>
		/// <returns>The (interim) Linq Query for the callout instances depending on the given parameters.</returns>
		internal static IQueryable<EmergencyCalloutInstance> GetCalloutInstancesQuery(MMEADataContext context, QueryInstancesParameters getParams)
		{
			IQueryable<EmergencyCalloutInstance> query = GetCalloutInstancesQuery(context, getParams.UserId, getParams.Scope, getParams.IsGlobalAdmin)
				.OrderByDescending(c => c.ID);

			// The default All (0) matches no case, so all states are kept. Closed means any status
			// other than Running.
			switch (getParams.States)
			{
				case InstanceStates.Active:
				{
					query = query.Where(i => i.Status == (int)AlertStatus.Open);
					break;
				}
				case InstanceStates.Closed:
				{
					query = query.Where(i => i.Status != (int)AlertStatus.Open);
					break;
				}
			}

			if (!string.IsNullOrEmpty(getParams.SearchString))
			{
				// Instances are searched by Code only.
				query = query.Where(i => i.Code.Contains(getParams.SearchString));
			}


			// When Sort is set, the Started ordering replaces the ID ordering above. A direction
			// other than Ascending or Descending keeps the ID order.
			if (getParams.Sort)
			{
				if (getParams.SortDirection == SortDirections.Ascending)
				{
					query = query.OrderBy(i => i.Started);
				}
				else if (getParams.SortDirection == SortDirections.Descending)
				{
					query = query.OrderByDescending(i => i.Started);
				}
			}

			if (getParams.Skip.HasValue)
			{
				query = query.Skip(getParams.Skip.Value);
			}
			if (getParams.Take.HasValue)
			{
				query = query.Take(getParams.Take.Value);
			}

			return query;
		}

		/// <summary>
		/// Gets a EmergencyCalloutInstance by its ID.
		/// </summary>
		/// <param name="context">The data context</param>
		/// <param name="getParams">The parameter container</param>
		/// <param name="nInstanceId">The ID of the EmergencyCalloutInstance to be retrieved</param>
		/// <returns>The specified EmergencyCalloutInstance.</returns>
		internal static EmergencyCalloutInstance GetCalloutInstanceQuery(MMEADataContext context, QueryInstanceParameters getParams, int nInstanceId)
		{
			return GetCalloutInstancesQuery(context, getParams.UserId, getParams.Scope, getParams.IsGlobalAdmin).FirstOrDefault(i => i.ID == nInstanceId);
		}

		#endregion

		#region GetCalloutInstance

		private static CalloutInstanceInfo GetCalloutInstance(QueryInstanceParameters getParams, int instanceId, bool isRetry)
		{
			try
			{
				return ExecuteNonTableLocking(context =>
				{
					EmergencyCalloutInstance instance = GetCalloutInstanceQuery(context, getParams, instanceId);
					return ToCalloutInstanceInfo(context, instance, getParams);
				}, 180);
			}
			catch (SqlException ex)
			{
				// 1205 = deadlock, try once more
				if (ex.Number == 1205 && !isRetry)
				{
					return GetCalloutInstance(getParams, instanceId, isRetry: true);
				}
				throw;
			}
		}

		/// <summary>
		/// Gets an emergency callout instance by its ID.
		/// </summary>
		/// <param name="getParams">The parameter container</param>
		/// <param name="nInstanceId">The ID of the EmergencyCalloutInstance to be retrieved</param>
		/// <returns>The specified callout.</returns>
		public static CalloutInstanceInfo GetCalloutInstance(QueryInstanceParameters getParams, int nInstanceId)
		{
			return GetCalloutInstance(getParams, nInstanceId, false);
		}

		/// <summary>
		/// Gets an emergency callout instance by its ID.
		/// </summary>
		/// <param name="getParams">The parameter container</param>
		/// <param name="nCalloutId">The ID of the EmeregencyCallout to get the corresponding EmergencyCalloutInstance from</param>
		/// <param name="dtCalloutRaised">Date and time the emergency callout was raised (EmergencyCalloutInstanceInfo.Started)</param>
		/// <returns>The specified callout.</returns>
		public static CalloutInstanceInfo GetCalloutInstance(QueryInstanceParameters getParams, int nCalloutId, DateTime dtCalloutRaised)
		{
			return ExecuteNonTableLocking(context =>
			{
				EmergencyCalloutInstance instance = GetCalloutInstancesQuery(context, getParams.UserId, getParams.Scope, getParams.IsGlobalAdmin).
					Where(i => i.EmergencyCalloutID == nCalloutId && i.Started >= dtCalloutRaised).
					OrderByDescending(i => i.Started).
					FirstOrDefault();

				return ToCalloutInstanceInfo(context, instance, getParams);
			}, 180);
		}

		/// <summary>
		/// Gets an emergency callout instance by its ID.
		/// </summary>
		/// <param name="nInstanceId">The ID of the EmergencyCalloutInstance to be retrieved</param>
		/// <returns>The specified callout.</returns>
		public static CalloutInstanceInfo GetCalloutInstance(int nInstanceId)
		{
			return GetCalloutInstance(QueryInstanceParameters.System, nInstanceId);
		}

		#endregion

		#region GetCalloutInstances

		/// <summary>
		/// Gets emergency callout instances by their callout ID.
		/// </summary>
		/// <param name="getParams">The parameter container</param>
		/// <returns>An array of emergency callout instances.</returns>
		public static List<CalloutInstanceInfo> GetCalloutInstances(QueryInstancesParameters getParams)
		{
			if (getParams == null) return null;
			return ExecuteNonTableLocking(context =>
			{
				// Materialized first, so the alert loading in ToCalloutInstanceInfo runs per
				// instance on the same open context.
				var instances = GetCalloutInstancesQuery(context, getParams).ToList();
				// Converts the list parameters into single-instance parameters for that
				// per-instance conversion.
				var getInstanceParams = new QueryInstanceParameters(getParams);
				return instances.Select(i => ToCalloutInstanceInfo(context, i, getInstanceParams)).ToList();
			}, 180);
		}

		/// <summary>
		/// Gets the number of callout instances, if any at all..
		/// </summary>
		/// <returns>The number of callout instances.</returns>
		public static int GetCalloutInstanceCount(QueryInstancesParameters getParams)
		{
			return ExecuteNonTableLocking(context =>
			{
				context.CommandTimeout = 180;
				return GetCalloutInstancesQuery(context, getParams).Count();
			}, 180);
		}

		#endregion

		#region Existence check

		/// <summary>
		/// Checks whether an instance with the given instance ID exists in the callout instance table.
		/// </summary>
		/// <param name="nInstanceId">The instance ID to be checked.</param>
		/// <returns>True if an instance with given ID exists.</returns>
		public static bool ExistsCalloutInstance(int nInstanceId)
		{
			return ExecuteNonTableLocking(context => GetCalloutInstancesQuerySystem(context).Any(i => i.ID == nInstanceId), 180);
		}

		/// <summary>
		/// Checks whether an instance with the given instance ID exists in the callout instance table.
		/// </summary>
		/// <param name="getParams">The parameter container</param>
		/// <param name="nInstanceId">The instance ID to be checked.</param>
		/// <returns>True if an instance with given ID exists.</returns>
		public static bool ExistsCalloutInstance(QueryInstancesParameters getParams, int nInstanceId)
		{
			return ExecuteNonTableLocking(context => GetCalloutInstancesQuery(context, getParams).Any(i => i.ID == nInstanceId), 180);
		}

		#endregion

		#region Converter

		internal static CalloutInstanceInfo ToCalloutInstanceInfo(MMEADataContext context, EmergencyCalloutInstance calloutInstance, QueryInstanceParameters getParams)
		{
			CalloutInstanceInfo calloutInstanceInfo = calloutInstance.ToCalloutInstanceInfo();
			// A null conversion result is passed on as null, so callers get null for an instance
			// that was not found.
			if (calloutInstanceInfo == null) return null;

			// Alerts are read only when basic infos or details are requested. Otherwise
			// CalloutAlerts stays as the converter set it.
			if (getParams.LoadAlertBasicInfos || getParams.LoadAlertDetails)
			{
				calloutInstanceInfo.CalloutAlerts = GetCalloutAlertInfos(context, calloutInstance.ID, getParams, null);
			}

			return calloutInstanceInfo;
		}

		#region GetCalloutAlertMessages

		/// <summary>
		/// Returns the callout alert messages for the given <paramref name="alertID"/>
		/// </summary>
		/// <param name="alertID">The alert ID for which we want messages</param>
		/// <param name="skip">The number of skipped alert messages</param>
		/// <param name="take">The number of returned alert messages</param>
		/// <param name="loadAlertOutboundMessageDetails">Whether we want to have host based attributes as well (relevant for email only)</param>
		/// <param name="msgStatusFilter">The message states to be returned</param>
		/// <returns>The callout alert info messages</returns>
		public static List<CalloutAlertMessageInfo> GetCalloutAlertMessages(int alertID, int? skip = null, int? take = null, bool loadAlertOutboundMessageDetails = false, TicketMessageStatus[] msgStatusFilter = null)
		{
			return ExecuteNonTableLocking(context => GetCalloutAlertMessagesQuery(context, alertID, skip, take, loadAlertOutboundMessageDetails, msgStatusFilter).ToList(), 180);
		}

		public static int GetCalloutAlertMessageCount(int alertID, TicketMessageStatus? msgStatusFilter = null)
		{
			return ExecuteNonTableLocking(context =>
			{
				IQueryable<MMTICKETMESSAGE> ticketMessages = context.MMTICKETMESSAGEs
					.Where(tm => tm.TICKETID == alertID);

				if (msgStatusFilter.HasValue)
				{
					// A bit-mask match: a message counts if its status shares any flag with the
					// filter.
					ticketMessages = ticketMessages.Where(tm => ((int)msgStatusFilter & tm.AlertNotificationDetail.Status) > 0);
				}

				return ticketMessages.Count();
			}, 180);
		}

		private static int GetCalloutAlertMessageCountQuery(MMEADataContext context, int? alertID, TicketMessageStatus[] msgStatusFilter = null)
		{
			IQueryable<MMTICKETMESSAGE> ticketMessages = context.MMTICKETMESSAGEs
				.Where(tm => tm.TICKETID == alertID);

			if (msgStatusFilter != null)
			{
				// Unlike the count above, this matches exact status values from the array. A null
				// array applies no filter.
				ticketMessages = ticketMessages.Where(tm => msgStatusFilter.Cast<int>().Contains(tm.AlertNotificationDetail.Status.Value));
			}

			return ticketMessages.Count();
		}

		#endregion

		#region GetCalloutAlert[s]

		/// <summary>
		/// Gets the alert infos for the given emergency callout instance ID.
		/// </summary>
		/// <param name="nInstanceId">The ID of the callout instance</param>
		/// <param name="getParams">The parameter container</param>
		/// <param name="groupId">The group ID (NULL to get the callout as a whole)</param>
		/// <returns>List of callout alert infos. Empty list if the given parameter container and group ID don't have any alerts.</returns>
		public static List<CalloutAlertInfo> GetCalloutAlertInfos(int nInstanceId, QueryInstanceParameters getParams, int? groupId = null)
		{
			return ExecuteNonTableLocking(context => GetCalloutAlertInfos(context, nInstanceId, getParams, groupId), 180);
		}

		private class CalloutAlertDetails
		{
			internal EmergencyCalloutAlert Alert { get; set; }
			internal EAAlertingTimes? AlertingTimes { get; set; }
			internal string DestinationName { get; set; }
			internal string Message { get; set; }
			internal string AcceptedBy { get; set; }
			internal AlertSeverities Severity { get; set; }
			internal int? PolicyId { get; set; }
			internal int? DestinationContainerId { get; set; }
			internal List<CalloutAlertMessageInfo> AlertMessages { get; set; }
			internal AlertOptions? AlertOptions { get; set; }
		}

		#endregion

		public static DateTime? GetCalloutInstanceOldestTimeStamp()
		{
			return ExecuteNonTableLocking(context =>
			{
				// System builds a new instance on every get, so changing its properties here
				// affects no other caller.
				var qryParams = QueryInstancesParameters.System;
				qryParams.States = InstanceStates.Closed;
				qryParams.SortDirection = SortDirections.Ascending;
				qryParams.Sort = true;

				DateTime? date;
				// Closed instances are sorted by Started ascending, so the first row is the
				// oldest. An empty result yields default(DateTime), which is mapped to null below.
				date = GetCalloutInstancesQuery(context, qryParams).Select(q => q.Started).FirstOrDefault();
				if (date == DateTime.MinValue)
				{
					date = null;
				}

				return date;
			}, 180);
		}

		/// <summary>
		/// Delete staged instances.
		/// </summary>
		/// <param name="dtOlderThan"></param>
		public static void DeleteInstancesInStages(DateTime? dtOlderThan)
		{
			// Only rows with Status above 1 are deleted, so None and Open instances always stay. A
			// null date removes every closed instance, whatever its age.
			string subQuery = " WHERE Status > 1 /* 0 = None, 1 = Open */ ";

			if (dtOlderThan != null)
			{
				// The date is inlined as text in SQL_DATE_TIME_FORMAT. For example, a cutoff date
				// gives " AND Started < '<formatted date>' ".
				subQuery += String.Format(" AND Started < '{0}' ", dtOlderThan.Value.ToString(SQL_DATE_TIME_FORMAT));
			}

			DeleteInStages("EmergencyCalloutInstances", subQuery);
		}

		/// <summary>
		/// Delete all instances.
		/// </summary>
		/// <param name="dtOlderThan"></param>
		public static void DeleteInstancesAll(DateTime? dtOlderThan)
		{
			// Same filter as the staged delete. The difference lies only in DeleteAll versus
			// DeleteInStages.
			string subQuery = " WHERE Status > 1 /* 0 = None, 1 = Open */ ";

			if(dtOlderThan != null)
			{
				subQuery += String.Format(" AND Started < '{0}' ", dtOlderThan.Value.ToString(SQL_DATE_TIME_FORMAT));
			}

			DeleteAll("EmergencyCalloutInstances", subQuery);
		}

		#endregion


		#region Policies

		#region GetCalloutPolic[y|ies]Query

		/// <summary>
		/// Get a Linq query for emergency callout policies.
		/// </summary>
		/// <param name="context">The data context</param>
		/// <param name="nCalloutId">The callout ID</param>
		/// <param name="bExcludeHiddenPolicies">Whether to exclude hidden policies or not</param>
		/// <returns>The Linq Query for all policies of a given emergency callout.</returns>
		internal static IQueryable<Policy> GetCalloutPoliciesQuery(MMEADataContext context, int nCalloutId, bool bExcludeHiddenPolicies)
		{
			if (context == null) return null;
			// Uses System parameters, so the callout's access control is not applied to these
			// policy lookups.
			return GetCalloutPoliciesQuery(context, QueryCalloutsParameters.System, nCalloutId, bExcludeHiddenPolicies);
		}

		/// <summary>
		/// Get a Linq query for emergency callout policies.
		/// </summary>
		/// <param name="context">The data context</param>
		/// <param name="getParams">Needed to query callouts using the callout access control</param>
		/// <param name="nCalloutId">The callout ID</param>
		/// <param name="bExcludeHiddenPolicies">Whether to exclude hidden policies or not</param>
		/// <returns>The Linq Query for all policies of a given emergency callout.</returns>
		internal static IQueryable<Policy> GetCalloutPoliciesQuery(MMEADataContext context, QueryCalloutsParameters getParams, int nCalloutId, bool bExcludeHiddenPolicies)
		{
			// Policies are reachable only through callouts visible under getParams.
			if (context == null || getParams == null) return null;
			/* SQL Query:
				SELECT dbo.[Policy].*
				FROM [dbo].[EmergencyCallout]
				INNER JOIN [dbo].[Policy] ON [dbo].[EmergencyCallout].[ID] = {Callout ID} AND [dbo].[Policy].CalloutId = [dbo].[EmergencyCallout].[ID]
				*/
			IQueryable<EmergencyCallout> emergencyCalloutQuery = GetCalloutsQuery(context, getParams);
			IQueryable<Policy> pQry = from c in emergencyCalloutQuery
					   join p in context.Policies on c.ID equals p.CalloutID
					   where c.ID == nCalloutId
					   select p;
			// Hidden policies are the ones whose EventProviderID differs from the callout's own
			// provider. Excluding them keeps only the callout's own routes.
			if (!bExcludeHiddenPolicies)
			{
				return pQry;
			}
			/**
			 * SQL Query:
			 * SELECT dbo.[Policy].*
				FROM [dbo].[Policy]
				INNER JOIN [dbo].[EmergencyCallout] ON [dbo].[Policy].[CalloutID] = [dbo].[EmergencyCallout].[ID] AND [dbo].[EmergencyCallout].[ID] = {Callout ID} AND [dbo].[Policy].[EventProviderID] = [dbo].[EmergencyCallout].[EventProviderID]
			 */
			return (from p in pQry
					join c in context.EmergencyCallouts on p.CalloutID equals c.ID
					where c.ID == nCalloutId && p.EventProviderID == c.EventProviderID
					select p);
		}

		/// <summary>
		/// Loads the destination display of the given policy
		/// </summary>
		/// <param name="context">The data context</param>
		/// <param name="policy">The policy to be used</param>
		internal static void LoadPolicyDestinationDisplay(MMEADataContext context, Policy policy)
		{
			if (context == null || policy == null) return;
			int? destinationId = policy.DestinationID;
			int? destinationType = policy.DestinationType;
			string destinationName = policy.Destination;
			TextLanguages language = TextDataManager.CurrentLanguage;

			switch (policy.DestinationType)
			{
				case (int)Policies.PolicyDestinationTypes.User:
					{
						// An unknown destination ID leaves DestinationDisplay null, as in the
						// team, subscription and cloud lookups below.
						policy.DestinationDisplay = context.MMPROFILEs.Where(prof => prof.ID == destinationId).Select(prof => prof.ADRNAME).FirstOrDefault();
						break;
					}
				case (int)Policies.PolicyDestinationTypes.Group:
				case (int)Policies.PolicyDestinationTypes.EscalationChain:
					{
						policy.DestinationDisplay = context.MMESCGROUPs.Where(team => team.ID == destinationId).Select(team => team.ESCGROUP).FirstOrDefault();
						break;
					}
				case (int)Policies.PolicyDestinationTypes.SubscriptionFeed:
					{
						policy.DestinationDisplay = context.SubscriptionTags.Where(feed => feed.ID == destinationId).Select(feed => feed.Name).FirstOrDefault();
						break;
					}
				case (int)Policies.PolicyDestinationTypes.CloudTeam:
				{
					policy.DestinationDisplay = context.CloudTeams.Where(team => team.ID == destinationId).Select(team => team.Name).FirstOrDefault();
						break;
					}
				case (int)Policies.PolicyDestinationTypes.EventParam:
					{
						// An event parameter destination looks up the policy's Destination key as a text in the
						// current language. If there is none, the display is null.
						policy.DestinationDisplay = context.Texts.Where(text => destinationType.Value == (int)Policies.PolicyDestinationTypes.EventParam && text.Language == (int)language && text.Type == (int)TextTypes.EventProviderParameter && text.Key == destinationName).Select(text => text.TextValue).FirstOrDefault();
						break;
					}
				default:
					{
						// Other destination types show the raw Destination value.
						policy.DestinationDisplay = policy.Destination;
						break;
					}
			}
		}

		#endregion

		#region GetCalloutPolic[y|ies]

		/// <summary>
		/// Check if a policy belongs to an incident object type exists.
		/// </summary>
		/// <param name="nCalloutId">The callout ID</param>
		/// <param name="nEventProviderId">The event provider ID</param>
		/// <returns>If the specified policy exists <b>True</b> is returned, otherwise <b>False</b>.</returns>
		public static bool ExistsPolicy(int nCalloutId, int nEventProviderId)
		{
			return ExecuteNonTableLocking(context => GetCalloutPoliciesQuery(context, nCalloutId, false).Any(p => p.EventProviderID == nEventProviderId), 180);
		}

		/// <summary>
		/// Get policy by incident object type, instance ID and event provider.
		/// </summary>
		/// <param name="nCalloutId">The callout ID</param>
		/// <param name="nEventProviderId">The event provider ID</param>
		/// <returns>The policy of a incident object type by its event provider.</returns>
		public static Policy GetPolicy(int nCalloutId, int nEventProviderId)
		{
			return ExecuteNonTableLocking(context => GetCalloutPoliciesQuery(context, nCalloutId, false).FirstOrDefault(p => p.EventProviderID == nEventProviderId), 180);
		}

		/// <summary>
		/// Get policy count for given callout ID.
		/// </summary>
		/// <param name="nCalloutId">The callout ID</param>
		/// <param name="bExcludeHiddenPolicies"></param>
		/// <returns>The policy count for a given incident object type and its given instance ID.</returns>
		public static int GetPolicyCount(int nCalloutId, bool bExcludeHiddenPolicies = false)
		{
			return ExecuteNonTableLocking(context => GetCalloutPoliciesQuery(context, nCalloutId, bExcludeHiddenPolicies).Count(), 180);
		}

		/// <summary>
		/// Get policies.
		/// </summary>
		/// <param name="getParams">The parameter container</param>
		/// <param name="nCalloutId">The callout ID</param>
		/// <param name="bExcludeHiddenPolicies"></param>
		/// <returns></returns>
		public static List<Policy> GetPolicies(QueryCalloutsParameters getParams, int nCalloutId, bool bExcludeHiddenPolicies)
		{
			using (MMEADataContext context = GetDataContext())
			{
				var lstPolicies = GetCalloutPoliciesQuery(context, getParams, nCalloutId, bExcludeHiddenPolicies).ToList();
				foreach (Policy p in lstPolicies)
				{
					LoadPolicyDestinationDisplay(context, p);
				}
				// Display names are filled in memory above, so sorting by them can only happen
				// after loading.
				return lstPolicies.OrderBy(p => p.DestinationDisplay).AsQueryable().ToList();
			}
		}

		/// <summary>
		/// Get policies.
		/// </summary>
		/// <param name="getParams">The parameter container</param>
		/// <param name="nCalloutId">The callout ID</param>
		/// <param name="bExcludeHiddenPolicies">Exclude hidden route steps?</param>
		/// <param name="nSkip">How many policies should be skipped?</param>
		/// <param name="nTake">How many policies should be returned? A value of null will return all matches.</param>
		/// <returns></returns>
		public static List<CalloutPolicyInfo> GetPolicies(QueryCalloutsParameters getParams, int nCalloutId, bool bExcludeHiddenPolicies, int? nSkip, int? nTake)
		{
			using (MMEADataContext dataContext = GetDataContext())
			{
				var lstPolicies = GetCalloutPoliciesQuery(dataContext, getParams, nCalloutId, bExcludeHiddenPolicies).ToList();

				foreach (Policy p in lstPolicies)
				{
					LoadPolicyDestinationDisplay(dataContext, p);
				}

				// Paging is applied to the in-memory list sorted by display name. A null nTake
				// returns the rest.
				var qryPolicies = lstPolicies.OrderBy(p => p.DestinationDisplay).AsQueryable();

				if (nSkip.HasValue)
				{
					qryPolicies = qryPolicies.Skip(nSkip.Value);
				}
				if (nTake.HasValue)
				{
					qryPolicies = qryPolicies.Take(nTake.Value);
				}

				return qryPolicies.Select(ToCalloutPolicyInfo).ToList();
			}
		}

		#endregion

		/// <summary>
		/// Gets the policy ACL IDs of a given profile ID
		/// </summary>
		/// <param name="nProfileId">The profile ID</param>
		/// <param name="nCalloutId">The callout ID</param>
		/// <returns>The policy ACL IDs</returns>
		public static List<int> GetPolicyAccessControlListIds(int nProfileId, int nCalloutId)
		{
			// Returns the IDs of ACL entries on this callout's policies that name the profile
			// directly.
			return ExecuteNonTableLocking(context =>
				(from p in GetCalloutPoliciesQuery(context, nCalloutId, false)
				join a in context.AccessControlLists on p.AccessControlItemID equals a.AccessControlItemID
				where
					a.AccountType == (int)AccountType.Profile &&
					a.AccountID == nProfileId
				select a.ID).
				ToList(), 180);
		}

		/// <summary>
		/// Combines an callout policy with its destination display.
		/// </summary>
		/// <param name="calloutPolicy">The callout policy</param>
		/// <returns>The policy info</returns>
		internal static CalloutPolicyInfo ToCalloutPolicyInfo(Policy calloutPolicy)
		{
			if (calloutPolicy == null) return null;
			return new CalloutPolicyInfo
			{
				ID = calloutPolicy.ID,
				DestinationID = calloutPolicy.DestinationID,
				DestinationType = calloutPolicy.DestinationType,
				DestinationDisplayName = calloutPolicy.DestinationDisplay,
				Transform = calloutPolicy.Transform,
				Policy = calloutPolicy,
				CanRead = true,
				CanEdit = true
			};
		}

		#endregion


		#region Owner

		/// <summary>
		/// Checks if given profile is owner of emergency callout
		/// if emergency callout has none permission, true will be returned
		/// </summary>
		/// <param name="nCalloutId">Emergency callout ID</param>
		/// <param name="nProfileId">Profile ID</param>
		/// <returns>True if emergency callout is owned by user</returns>
		public static bool IsCalloutOwner(int nCalloutId, int nProfileId)
		{
			using (MMEADataContext dataContext = GetDataContext())
			{
				/* SQL Query:
					SELECT [t4].[AccessControlItemID] AS [ACIID]
					FROM [dbo].[EmergencyCallout] AS [t4]
					WHERE [t4].[ID] = @p0
				 */
				AccessControlItem accessControlItem = dataContext.EmergencyCallouts.
					Where(callout => callout.ID == nCalloutId).
					Select(callout => callout.AccessControlItem).
					FirstOrDefault();

				// A callout with no access control item, or a missing callout, counts as owned.
				return (accessControlItem != null) ? AccessControlManager.HasPermissions(accessControlItem.ID, nProfileId) : true;
			}
		}

		#endregion

		/// <summary>
		/// Checks if a given callout is visible for a certain scope, user
		/// </summary>
		/// <param name="calloutId">Callout info</param>
		/// <param name="userID">User</param>
		/// <param name="scope">Scope</param>
		/// <param name="isGSA">Is user a global administrator?</param>
		public static bool IsCalloutAvailableFor(int calloutId, int userID, ScopeTypes scope, bool isGSA)
		{
			using (MMEADataContext dataContext = GetDataContext())
			{
				return GetCalloutsQuery(dataContext, userID, scope, isGSA).Any(p => p.ID == calloutId);
			}
		}

		#region Parameters

		/// <summary>
		/// Parameter container for querying emergency callouts.
		/// </summary>
		public class QueryCalloutsParameters : QueryListParameters
		{
			public QueryCalloutsParameters(UserInfo user, ScopeTypes scope, bool isGSA) : base(user, scope, isGSA)
			{
			}

			public QueryCalloutsParameters(QueryListParameters queryParams) : base(queryParams)
			{
			}

			public static QueryCalloutsParameters System
			{
				// Needs no user; System scope with global admin rights.
				get { return new QueryCalloutsParameters(null, ScopeTypes.System, true); }
			}

			public string SearchString { get; set; }
			public bool TriggerableOnly { get; set; }
			public int? UserIsTargetOf { get; set; }
		}

		/// <summary>
		/// Parameter container for querying emergency callout instances.
		/// </summary>
		public class QueryInstancesParameters : QueryListParameters
		{
			public QueryInstancesParameters(UserInfo user, ScopeTypes scope, bool isGSA) : base(user, scope, isGSA)
			{
			}

			public QueryInstancesParameters(QueryListParameters queryParams) : base(queryParams)
			{
			}

			public static QueryInstancesParameters System
			{
				// A new instance on each access, so callers may change it freely.
				get { return new QueryInstancesParameters(null, ScopeTypes.System, true); }
			}

			public InstanceStates States { get; set; }
			public bool Sort { get; set; }
			public SortDirections SortDirection { get; set; }
			public string SearchString { get; set; }
		}

		/// <summary>
		/// Parameter container for querying a single emergency callout instance.
		/// </summary>
		public class QueryInstanceParameters : QueryParameters
		{
			public QueryInstanceParameters(UserInfo user, ScopeTypes scope, bool isGSA) : base(user, scope, isGSA)
			{
			}

			public QueryInstanceParameters(QueryParameters queryParams) : base(queryParams)
			{
			}

			public static QueryInstanceParameters System
			{
				get { return new QueryInstanceParameters(null, ScopeTypes.System, true); }
			}

			public bool LoadAlertBasicInfos { get; set; }
			public bool LoadAlertDetails { get; set; }
			public bool LoadAlertMessageOutboundInfos { get; set; }
			public int? MaxAlertMessages { get; set; }
			public TicketMessageStatus[] AlertMessageStatusFilter { get; set; }
			public AlertStatus[] AlertStatusFilter { get; set; }
		}

		/// <summary>
		/// States of emergency callout instances to be queried.
		/// </summary>
		public enum InstanceStates
		{
			/// <summary>
			/// All is the default value, so unset States means no status filter.
			/// </summary>
			All = 0,
			Active = 1,
			Closed = 2,
		}

		#endregion
	}
}
