/*
 * Reads, counts, pages and deletes rows of the inbound and outbound message tables, and stores and
 * looks up message reference rows. Each public reader opens its own data context and builds a
 * query through GetMessagesInboundQuery or GetMessagesOutboundQuery, then runs it inside that
 * using block. These two builders pick a base query by scope from the static delegate fields
 * below, narrow it with the search criteria, and apply paging last. The delegate fields are the
 * only shared state, and they hold only query shapes, so calls share no data. Any query a builder
 * returns must be run before its context is disposed.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using System.Linq.Expressions;
using System.Transactions;
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Messages;
using Evtaria.Models.Profiles;
using Evtaria.Xml;
using Evtaria.Xml.Events;
using Evtaria.Xml.UserMessages;

namespace Evtaria.DataAccess.EA.Messages
{
	public partial class MessageDataManager : BaseDataManager
	{
		#region Inbound
		/// <summary>
		/// System scope sees the whole inbound table, newest ID first.
		/// </summary>
		static readonly Func<MMEADataContext, IOrderedQueryable<MMINBOUND>> GetMessagesInboundQuerySystem =
			context =>
			context.MMINBOUNDs.OrderByDescending(m => m.ID);

		/// <summary>
		/// Tenant scope keeps inbound messages whose MODULESERVICEID is among the module service
		/// entities that the table function returns for the user's tenant.
		/// </summary>
		static readonly Func<MMEADataContext, int, EntityTypes, IQueryable<MMINBOUND>> GetMessagesInboundQueryTenant = (
			context, userId, userType) =>
			context.MMINBOUNDs
				.Join(context.fn_GetEntityIdsOfSameTenant(userId, (int) userType,
					(int) EntityTypes.ModuleService),
					m => m.MODULESERVICEID, //MMINBOUND.MODULESERVICEID = ApplicationModule.ID
					tm => tm.EntityID, //fn_GetEntityIdsOfSameTenantResult.EntityID = ApplicationModule.ID
					(m, tm) => m
				).OrderByDescending(m => m.ID);

		/// <summary>
		/// Team scope for non-GSA users: the team query, also restricted by the same tenant module
		/// service join as the tenant query.
		/// </summary>
		static readonly Func<MMEADataContext, int, EntityTypes, IQueryable<MMINBOUND>>
			GetMessagesInboundQueryTeamAndTenant =
				(context, userId, userType) =>
					(from m in GetMessagesInboundQueryTeam(context, (int) ToRecipientType(userType), userId)
						join tm in context.fn_GetEntityIdsOfSameTenant(userId, (int) userType,
							(int) EntityTypes.ModuleService) on m.MODULESERVICEID 
						equals tm.EntityID
						select m);

		/// <summary>
		/// Finds the teams that nProfileId escalates in, then every profile in any of those teams.
		/// A message matches if it is linked to one of those profiles with the given recipient
		/// type, or if its USERNAME equals one of their PROFNAMEs.
		/// </summary>
		static readonly Func<MMEADataContext, int /*recipient type*/, int /*profile Id*/, IQueryable<MMINBOUND>>
			GetMessagesInboundQueryTeam =
				(context, nRecipientType, nProfileId) =>
					(
						from m in context.MMINBOUNDs
						let memberProfiles =
							(from p in context.MMPROFILEs
							let teamIds =
								(from t in context.MMESCALATIONs
								where t.MMPROFILE != null && t.MMPROFILE.ID == nProfileId
								select t.TeamID).Distinct()
							where p.MMESCALATIONs.Any(e => teamIds.Any(id => id == e.TeamID))
							select p).Distinct()
						where (m.MMPROFILE != null && m.USERTYPE == nRecipientType &&
						       memberProfiles.Any(p => p.ID == m.MMPROFILE.ID)) ||
						      (memberProfiles.Any(p => m.USERNAME == p.PROFNAME))
						select m
					).OrderByDescending(m => m.ID);

		/// <summary>
		/// Self scope for non-GSA users: the self query restricted to the module services of the
		/// user's tenant.
		/// </summary>
		static readonly Func<MMEADataContext, int, EntityTypes, string, IQueryable<MMINBOUND>>
			GetMessagesInboundQuerySelfAndTenant = (context, userId, userType, userName) =>
				GetMessagesInboundQuerySelf(context, (int) ToRecipientType(userType), userId, userName)
					.Join(context.fn_GetEntityIdsOfSameTenant(userId, (int) userType,
							(int) EntityTypes.ModuleService),
						m => m.MODULESERVICEID, //MMINBOUND.MODULESERVICEID = ApplicationModule.ID
						tm => tm.EntityID, //fn_GetEntityIdsOfSameTenantResult.EntityID = ApplicationModule.ID
						(m, tm) => m
					);

		/// <summary>
		/// Because &amp;&amp; binds tighter than ||, this reads as (profile linked, type matches
		/// and profile ID matches) or USERNAME equals the profile name.
		/// </summary>
		static readonly Func<MMEADataContext, int, int, string, IOrderedQueryable<MMINBOUND>>
			GetMessagesInboundQuerySelf = (context, nRecipientType, nProfileId, strProfileName) => context.MMINBOUNDs
				.Where(
					m =>
						m.MMPROFILE != null && m.USERTYPE == nRecipientType && m.MMPROFILE.ID == nProfileId ||
						m.USERNAME == strProfileName)
				.OrderByDescending(m => m.ID);

		/// <summary>
		/// Pages the whole inbound table newest first, with no scope check. For example, nSkip = 20
		/// and nTake = 10 returns the 21st to 30th newest rows.
		/// </summary>
		public static List<MMINBOUND> GetLastMessagesInbound(int nSkip, int nTake)
		{
			using (var context = GetDataContext())
			{
				return
					context.MMINBOUNDs.OrderByDescending(m => m.ID).Skip(nSkip).Take(nTake).ToList();
			}
		}

		/// <summary>
		/// Same paging, but only over rows with an ID above nGreaterThanID. This gives just the
		/// rows added after a known ID.
		/// </summary>
		public static List<MMINBOUND> GetLastMessagesInbound(int nGreaterThanID, int nSkip, int nTake)
		{
			using (var context = GetDataContext())
			{
				return
					context.MMINBOUNDs.Where(m => m.ID > nGreaterThanID)
						.OrderByDescending(m => m.ID).Skip(nSkip).Take(nTake).ToList();
			}
		}

		/// <param name="userInfo">not needed for system scope (<see cref="ScopeTypes.System"/>) as seeing all messages</param>
		public static List<MMINBOUND> GetMessagesInbound(ScopeTypes scope, UserInfo userInfo, bool isGSA,
			MessageSearchCriteria searchCriteria, bool bLoadDetails = false, int? nSkip = null, int? nTake = null)
		{
			using (var context = GetDataContext())
			{
				// Gets null only for a missing context or criteria whose direction is not inbound;
				// ?. turns that into a null list.
				var messageQuery = GetMessagesInboundQuery(context, scope, userInfo, isGSA, searchCriteria, nSkip, nTake);
				var messagesInbound = messageQuery?.ToList();

				// A null or empty result returns a fresh list at once, so the policy lookup below
				// is skipped when there is nothing to detail.
				if (!(messagesInbound?.Any() ?? false))
					return new List<MMINBOUND>();

				if (bLoadDetails)
				{
					// Triggered policies for all loaded messages are fetched in one call and then
					// split by message ID; with no userInfo (system scope) user 0 reads them.
					var triggeredPolicies = Evtaria.DataAccess.EA.Policies.PolicyDataManager.GetTriggeredPolicies(userInfo?.Id ?? 0, isGSA, 
						messagesInbound.Select(m => m.ID).ToArray(), EventSourceTypes.UserInboundEvent);
				
					foreach (var message in messagesInbound)
					{
						// Each message gets only the policies whose EventId is its own ID.
						var triggeredInboundPolicies = 
							triggeredPolicies.Where(p => p.EventId == message.ID).ToList();
					
						message.LoadDetails(context, triggeredInboundPolicies);
					}
				}
				return messagesInbound;
			}
		}

		public static void DeleteInboundInStages(DateTime? dtOlderThan)
		{
			// With no date the clause stays empty, so the base helper gets the table name with no
			// row filter.
			var strWhere = string.Empty;
			// The date is written into the SQL text in SQL_DATE_TIME_FORMAT; rows strictly older
			// than it match.
			if (dtOlderThan != null)
				strWhere = $" WHERE MSGTIMESTAMP < '{dtOlderThan.Value.ToString(SQL_DATE_TIME_FORMAT)}' ";

			DeleteInStages("MMINBOUND", strWhere);
		}

		public static void DeleteInboundAll(DateTime? dtOlderThan)
		{
			// Same clause building as DeleteInboundInStages, but passed to DeleteAll instead of
			// DeleteInStages.
			string strWhere = "";
			if (dtOlderThan != null)
				strWhere = $" WHERE MSGTIMESTAMP < '{dtOlderThan.Value.ToString(SQL_DATE_TIME_FORMAT)}' ";

			DeleteAll("MMINBOUND", strWhere);
		}

		public static DateTime? GetOldestInboundTimeStamp()
		{
			using (var context = GetDataContext())
			{
				// Takes the timestamp of the row with the lowest ID, not the minimum MSGTIMESTAMP.
				return
					context.MMINBOUNDs.OrderBy(m => m.ID).Select(m => m.MSGTIMESTAMP).FirstOrDefault();
			}
		}
		/// <summary>
		/// The inbound messages the user sees in the scope, narrowed by the search criteria. As
		/// for outbound messages, the result is null for no context or outbound criteria, and
		/// scopes that may see nothing give an empty query.
		/// </summary>
		internal static IQueryable<MMINBOUND> GetMessagesInboundQuery(MMEADataContext context, ScopeTypes scope,
			UserInfo userInfo, bool isGSA, MessageSearchCriteria searchCriteria, int? nSkip = null, int? nTake = null)
		{
			if (context == null || (searchCriteria != null && searchCriteria.Direction != MessageDirection.Inbound))
				return null;

			// The base is a query that matches nothing, so every early return below yields an
			// empty result rather than null.
			IQueryable<MMINBOUND> messageQuery = context.MMINBOUNDs.Where(t => false);

			switch (scope)
			{
				// These scopes may see no messages.
				case ScopeTypes.None:
				case ScopeTypes.No:
					return messageQuery;
				case ScopeTypes.Team:
					// Team, tenant and self scopes all need the user; without one they give the
					// empty query.
					if (userInfo == null)
						return messageQuery;
					// GSA users get the team query without the tenant join. Everyone else is also
					// limited to their tenant's module services.
					if (isGSA)
						messageQuery = GetMessagesInboundQueryTeam(context, (int)ToRecipientType(userInfo.EntityType), userInfo.Id);
					else
						messageQuery = GetMessagesInboundQueryTeamAndTenant(context, userInfo.Id, userInfo.EntityType);
					break;
				case ScopeTypes.Tenant:
					if (userInfo == null)
						return messageQuery;
					messageQuery = GetMessagesInboundQueryTenant(context, userInfo.Id, userInfo.EntityType);
					break;
				// System scope is the only one that works without userInfo.
				case ScopeTypes.System:
					messageQuery = GetMessagesInboundQuerySystem(context);
					break;
				case ScopeTypes.Self:
					if (userInfo == null)
						return messageQuery;
					// Here the flag is tested the other way round from the team case: non-GSA gets
					// the tenant-restricted self query.
					if (!isGSA)
						messageQuery = GetMessagesInboundQuerySelfAndTenant(context, userInfo.Id, userInfo.EntityType, userInfo.Name);
					else
						messageQuery = GetMessagesInboundQuerySelf(context, (int)ToRecipientType(userInfo.EntityType), userInfo.Id, userInfo.Name);
					break;
				default:
					// Any scope value not handled above throws.
					throw new UnsupportedScopeException(scope);
			}

			if (searchCriteria != null)
			{
				// Both timestamp bounds are inclusive. Min alone gives an open-ended range.
				if (searchCriteria.TimestampMin != null)
					messageQuery = messageQuery.Where(m => m.MSGTIMESTAMP >= searchCriteria.TimestampMin.Value);

				if (searchCriteria.TimestampMax != null)
					messageQuery = messageQuery.Where(m => m.MSGTIMESTAMP <= searchCriteria.TimestampMax.Value);

				// Every text filter is a substring match. The null check keeps rows with a null
				// column out instead of comparing them.
				if (!string.IsNullOrEmpty(searchCriteria.ServiceFromContains))
					messageQuery = messageQuery.Where(m => m.SERVICEFROM != null && m.SERVICEFROM.Contains(searchCriteria.ServiceFromContains));

				if (!string.IsNullOrEmpty(searchCriteria.ServiceToContains))
					messageQuery = messageQuery.Where(m => m.SERVICETO != null && m.SERVICETO.Contains(searchCriteria.ServiceToContains));

				// Entries are ORed together, starting from a false predicate. For {"SMS", ""} the
				// filter is MEDIATYPE containing "SMS" or MEDIATYPE equal to the empty string.
				if (searchCriteria.MediaTypes != null && searchCriteria.MediaTypes.Count > 0)
				{
					Expression<Func<MMINBOUND, bool>> filterByMediaTypes = PredicateBuilder.False<MMINBOUND>();
					foreach (string strMediaType in searchCriteria.MediaTypes)
					{
						// Each lambda captures its own copy of the current entry.
						string strTemp = strMediaType;
						// An empty entry cannot use Contains, because every string contains "". So
						// it matches only rows whose media type is exactly empty.
						if (strTemp == string.Empty)
							filterByMediaTypes = PredicateBuilder.Or(filterByMediaTypes, p => p.MEDIATYPE == strTemp);
						else
							filterByMediaTypes = PredicateBuilder.Or(filterByMediaTypes, p => p.MEDIATYPE.Contains(strTemp));
					}
					messageQuery = messageQuery.Where(filterByMediaTypes);
				}

				if (!string.IsNullOrEmpty(searchCriteria.MessageTextContains))
					messageQuery = messageQuery.Where(m => m.MSGTEXT != null && m.MSGTEXT.Contains(searchCriteria.MessageTextContains));

				// The originator text matches either the ORIGINATOR or the USERNAME column.
				if (!string.IsNullOrEmpty(searchCriteria.OriginatorContains))
				{
					var strFilterText = searchCriteria.OriginatorContains;
					messageQuery = messageQuery.Where(
						m => (m.ORIGINATOR != null && m.ORIGINATOR.Contains(strFilterText)) || (m.USERNAME != null && m.USERNAME.Contains(strFilterText)));
				}

				if (!string.IsNullOrEmpty(searchCriteria.DestinationContains))
				{
					var strFilterText = searchCriteria.DestinationContains;
					messageQuery = messageQuery.Where(m => m.DESTINATION != null && m.DESTINATION.Contains(strFilterText));
				}
			}

			// Skip runs on a newest-first order, so nSkip = 20 drops the 20 newest matching rows.
			// Take alone adds no order of its own.
			if (nSkip != null)
			{
				messageQuery = messageQuery.OrderByDescending(m => m.ID);
				messageQuery = messageQuery.Skip(nSkip.Value);
			}

			if (nTake != null)
				messageQuery = messageQuery.Take(nTake.Value);

			return messageQuery;
		}

		#endregion
		#region Outbound
		/// <summary>
		/// Outbound counterpart of GetMessagesInboundQuery, with the same null and empty rules and
		/// the same scope switch. Tenant limits here are based on recipient users rather than
		/// module services, and there are extra status and recipient-name filters.
		/// </summary>
		internal static IQueryable<MMOUTBOUND> GetMessagesOutboundQuery(MMEADataContext context, ScopeTypes scope,
			UserInfo userInfo, bool isGSA, MessageSearchCriteria searchCriteria, int? nSkip = null, int? nTake = null)
		{
			if (context == null || (searchCriteria != null && searchCriteria.Direction != MessageDirection.Outbound))
				return null;

			IQueryable<MMOUTBOUND> messageQuery = context.MMOUTBOUNDs.Where(t => false);

			switch (scope)
			{
				case ScopeTypes.None:
				case ScopeTypes.No:
					return messageQuery;
				case ScopeTypes.Team:
					if (userInfo == null)
						return messageQuery;
					if (isGSA)
						messageQuery = GetMessagesOutboundQueryTeam(context, (int)ToRecipientType(userInfo.EntityType), userInfo.Id);
					else
						messageQuery = GetMessagesOutboundQueryTeamAndTenant(context, userInfo.Id, userInfo.EntityType);
					break;
				case ScopeTypes.Tenant:
				{
					if (null == userInfo)
						return messageQuery;
					messageQuery = GetMessagesOutboundQueryTenant(context, userInfo.Id, userInfo.EntityType);
					break;
				}
				case ScopeTypes.System:
					messageQuery = GetMessagesOutboundQuerySystem(context);
					break;
				case ScopeTypes.Self:
					if (userInfo == null)
						return messageQuery;
					if (!isGSA)
						messageQuery = GetMessagesOutboundQuerySelfAndTenant(context, userInfo.Id, userInfo.EntityType, userInfo.Name); 
					else
						messageQuery = GetMessagesOutboundQuerySelf(context, (int)ToRecipientType(userInfo.EntityType), userInfo.Id, userInfo.Name);
					break;
				default:
					throw new UnsupportedScopeException(scope);
			}

			if (searchCriteria != null)
			{
				if (searchCriteria.TimestampMin != null)
					messageQuery = messageQuery.Where(m => m.MSGTIMESTAMP >= searchCriteria.TimestampMin.Value);

				if (searchCriteria.TimestampMax != null)
					messageQuery = messageQuery.Where(m => m.MSGTIMESTAMP <= searchCriteria.TimestampMax.Value);

				if (!string.IsNullOrEmpty(searchCriteria.ServiceToContains))
					messageQuery = messageQuery.Where(m => m.SERVICETO != null && m.SERVICETO.Contains(searchCriteria.ServiceToContains));

				if (searchCriteria.MediaTypes != null && searchCriteria.MediaTypes.Count > 0)
				{
					Expression<Func<MMOUTBOUND, bool>> filterByMediaTypes = PredicateBuilder.False<MMOUTBOUND>();

					foreach (string strMediaType in searchCriteria.MediaTypes)
					{
						string strTemp = strMediaType; // avoid access to modified closure
						if (strTemp == string.Empty)
						{
							filterByMediaTypes = PredicateBuilder.Or(filterByMediaTypes, p => p.MEDIATYPE == strTemp);
						}
						else
						{
							filterByMediaTypes = PredicateBuilder.Or(filterByMediaTypes, p => p.MEDIATYPE.Contains(strTemp));
						}
					}

					messageQuery = messageQuery.Where(filterByMediaTypes);
				}

				// Statuses are ORed like media types. Each name is parsed to the enum and compared
				// with MSGSTATUS through its byte value.
				if (searchCriteria.MessageStatuses != null && searchCriteria.MessageStatuses.Count > 0)
				{
					Expression<Func<MMOUTBOUND, bool>> filterByMessageStatuses = PredicateBuilder.False<MMOUTBOUND>();

					foreach (string strMessageStatus in searchCriteria.MessageStatuses)
					{
						// A status string that cannot be parsed falls back to buffered, so
						// an unknown status filters for that status instead of being ignored.
						var eMessageStatus = XMLUserMessageStatuses.buffered;

						eMessageStatus = EnumHelper.ParseToEnum(strMessageStatus, eMessageStatus);

						filterByMessageStatuses = PredicateBuilder.Or(filterByMessageStatuses, p => p.MSGSTATUS == (int)(byte)eMessageStatus);
					}
					messageQuery = messageQuery.Where(filterByMessageStatuses);
				}

				if (!string.IsNullOrEmpty(searchCriteria.MessageTextContains))
					messageQuery = messageQuery.Where(m => m.MSGTEXT != null && m.MSGTEXT.Contains(searchCriteria.MessageTextContains));

				if (!string.IsNullOrEmpty(searchCriteria.OriginatorContains))
				{
					var strFilterText = searchCriteria.OriginatorContains;
					messageQuery = messageQuery.Where(
						m => (m.ORIGINATOR != null && m.ORIGINATOR.Contains(strFilterText)) || (m.USERNAME != null && m.USERNAME.Contains(strFilterText)));
				}

				// Destination text also matches the recipient user name, and the recipient's name
				// looked up by USERIDTO. For type 1 the lookup is in MMPROFILEs.ADRNAME, and for
				// type 16 it is in SubscriptionUsers.Name.
				if (!string.IsNullOrEmpty(searchCriteria.DestinationContains))
				{
					var strFilterText = searchCriteria.DestinationContains;
					messageQuery = from m in messageQuery
						where ((m.DESTINATION != null && m.DESTINATION.Contains(strFilterText)) ||
						        (m.USERNAMETO != null && m.USERNAMETO.Contains(strFilterText)) ||
						        (m.USERIDTO != null &&
						         ((m.USERTYPETO == 1 && context.MMPROFILEs.Any(p => p.ID == m.USERIDTO && p.ADRNAME.Contains(strFilterText))) ||
						          (m.USERTYPETO == 16 && context.SubscriptionUsers.Any(s => s.ID == m.USERIDTO && s.Name.Contains(strFilterText))))))
						select m;
				}
			}

			if (nSkip != null)
			{
				messageQuery = messageQuery.OrderByDescending(m => m.ID);
				messageQuery = messageQuery.Skip(nSkip.Value);
			}

			if (nTake != null)
				messageQuery = messageQuery.Take(nTake.Value);

			return messageQuery;
		}

		/// <summary>
		/// Keeps the outbound messages sent to a user of the given user's tenants.
		/// </summary>
		static IQueryable<MMOUTBOUND> FilterQueryByTenants(MMEADataContext context, int userId, IQueryable<MMOUTBOUND> query)
		{
			// Subquery of the user entity IDs that the table function returns for userId's tenant.
			// It is not run separately but becomes part of the SQL.
			var tenantUserIds = context.fn_GetEntityIdsOfSameTenant(userId, (int)EntityTypes.User, (int)EntityTypes.User).Select(t => t.EntityID);
			// Only messages addressed to a user entity can pass. Messages to other recipient types
			// are dropped.
			return query.Where(m => m.USERTYPETO == (int)EntityTypes.User && tenantUserIds.Contains(m.USERIDTO.Value));
		}

		/// <summary>
		/// Tenant scope for outbound: every outbound message addressed to a user in the caller's
		/// tenant.
		/// </summary>
		static readonly Func<MMEADataContext, int, EntityTypes, IQueryable<MMOUTBOUND>>
			GetMessagesOutboundQueryTenant = (
				context, userId, userType) => FilterQueryByTenants(context, userId, context.MMOUTBOUNDs).OrderByDescending(m => m.ID);

		/// <summary>
		/// Team scope for non-GSA users: the outbound team query limited to recipients in the
		/// caller's tenant.
		/// </summary>
		static readonly Func<MMEADataContext, int, EntityTypes, IQueryable<MMOUTBOUND>>
			GetMessagesOutboundQueryTeamAndTenant =
				(context, userId, userType) =>
					FilterQueryByTenants(context, userId,
						GetMessagesOutboundQueryTeam(context, (int) ToRecipientType(userType), userId));

		/// <summary>
		/// Self scope for non-GSA users: the outbound self query limited to recipients in the
		/// caller's tenant.
		/// </summary>
		static readonly Func<MMEADataContext, int, EntityTypes, string, IQueryable<MMOUTBOUND>>
			GetMessagesOutboundQuerySelfAndTenant = (context, userId, userType, profileName) =>
				FilterQueryByTenants(context, userId,
					GetMessagesOutboundQuerySelf(context, (int) ToRecipientType(userType), userId, profileName));

		static readonly Func<MMEADataContext, IOrderedQueryable<MMOUTBOUND>>
			GetMessagesOutboundQuerySystem = context =>
				context.MMOUTBOUNDs.OrderByDescending(m => m.ID);

		/// <summary>
		/// Member profiles are found as in the inbound team query. A message matches if its
		/// recipient type and ID point to a member, or if its USERNAMETO or USERNAME equals a
		/// member's PROFNAME.
		/// </summary>
		static readonly Func<MMEADataContext, int /*recipient type*/, int /*profile Id*/, IQueryable<MMOUTBOUND>>
			GetMessagesOutboundQueryTeam =
				(context, nRecipientType, nProfileId) =>
					(
						from m in context.MMOUTBOUNDs
						let memberProfiles =
							(from p in context.MMPROFILEs
							let teamIds =
								(from t in context.MMESCALATIONs
								where t.MMPROFILE != null && t.MMPROFILE.ID == nProfileId
								select t.TeamID).Distinct()
							where p.MMESCALATIONs.Any(e => teamIds.Any(id => id == e.TeamID))
							select p).Distinct()
						where (m.USERTYPETO == nRecipientType && memberProfiles.Any(p => p.ID == m.USERIDTO)) || 
						       memberProfiles.Any(p => m.USERNAMETO == p.PROFNAME) ||
						       memberProfiles.Any(p => m.USERNAME == p.PROFNAME)
						select m
					).OrderByDescending(m => m.ID);

		/// <summary>
		/// Matches by recipient type and ID, or when either the recipient user name or the sender
		/// user name equals the profile name.
		/// </summary>
		static readonly Func<MMEADataContext, int, int, string, IOrderedQueryable<MMOUTBOUND>>
			GetMessagesOutboundQuerySelf = (context, nRecipientType, nProfileId, strProfileName) => context.MMOUTBOUNDs
				.Where(
					m =>
						m.USERTYPETO == nRecipientType && m.USERIDTO == nProfileId ||
						m.USERNAMETO.Equals(strProfileName) || m.USERNAME.Equals(strProfileName))
				.OrderByDescending(m => m.ID);

		/// <param name="userInfo">not needed for system scope (<see cref="ScopeTypes.System"/>) as seeing all messages</param>
		public static List<MMOUTBOUND> GetMessagesOutbound(ScopeTypes scope, UserInfo userInfo, bool isGSA,
			MessageSearchCriteria searchCriteria, bool bLoadDetails = false, int? nSkip = null, int? nTake = null)
		{
			using (var context = GetDataContext())
			{
				var messageQuery = GetMessagesOutboundQuery(context, scope, userInfo, isGSA, searchCriteria, nSkip, nTake);
				var messagesOutbound = messageQuery?.ToList();

				// Only a null query gives null here. An empty list is returned as is.
				if (null == messagesOutbound)
					return new List<MMOUTBOUND>();

				if (bLoadDetails)
				{
					foreach (MMOUTBOUND message in messagesOutbound)
					{
						// Outbound details load without triggered policies, unlike inbound.
						message.LoadDetails(context);
					}
				}
				return messagesOutbound;
			}
		}

		public static void DeleteOutboundInStages(DateTime? dtOlderThan)
		{
			var strWhere = string.Empty;
			if (dtOlderThan != null)
				strWhere = $" WHERE MSGTIMESTAMP < '{dtOlderThan.Value.ToString(SQL_DATE_TIME_FORMAT)}' ";

			DeleteInStages("MMOUTBOUND", strWhere);
		}

		public static void DeleteOutboundAll(DateTime? dtOlderThan)
		{
			string strWhere = "";
			if (dtOlderThan != null)
				strWhere = $" WHERE MSGTIMESTAMP < '{dtOlderThan.Value.ToString(SQL_DATE_TIME_FORMAT)}' ";

			DeleteAll("MMOUTBOUND", strWhere);
		}

		public static DateTime? GetOldestOutboundTimeStamp()
		{
			using (var context = GetDataContext())
			{
				return
					context.MMOUTBOUNDs.OrderBy(m => m.ID).Select(m => m.MSGTIMESTAMP).FirstOrDefault();
			}
		}

		public static CXMLMessage GetOutboundMessageXML(int nMessageIndex)
		{
			CXMLMessage xmlMessage = null;

			using (var context = GetDataContext())
			{
				// Looks the message up by MSGINDEX, not by ID.
				var message = context.MMOUTBOUNDs.FirstOrDefault(m => m.MSGINDEX == nMessageIndex);
				if (message != null)
				{
					try
					{
						// A parse failure is only logged, and the method returns null, just as
						// when no row matches.
						xmlMessage = CXMLMessage.CreateXmlMessage(message.MSGDATA);
					}
					catch
					{
						Logger.LogWarn("GetOutboundMessageXML", "Cannot parse outbound message data");
					}
				}
			}

			return xmlMessage;
		}

		#endregion
		#region Common

		public static int? GetMessageCount(ScopeTypes scope, UserInfo userInfo, bool isGSA, 
			MessageSearchCriteria searchCriteria = null)
		{
			// With no criteria the direction is unknown, so no count is made.
			if (null == searchCriteria)
				return null;

			using (var context = GetDataContext())
			{
				// DataContext.CommandTimeout is in seconds, so counts on large tables may run up
				// to three minutes.
				context.CommandTimeout = 180;
				// An unfiltered system-wide count uses the stored procedure's table count instead
				// of a COUNT over the query.
				if (scope == ScopeTypes.System && MessageSearchCriteria.IsEmpty(searchCriteria))
				{
					switch (searchCriteria.Direction)
					{
						case MessageDirection.Inbound:
							return (int) context.sp_StatsGetSimpleTableCount("MMINBOUND").FirstOrDefault()?.Cnt;

						case MessageDirection.Outbound:
							return (int) context.sp_StatsGetSimpleTableCount("MMOUTBOUND").FirstOrDefault()?.Cnt;

						default:
							return null;
					}
				}

				switch (searchCriteria.Direction)
				{
					case MessageDirection.Inbound:
						// The criteria's direction matches the chosen builder, so the builder does
						// not return null for a mismatched direction here.
						return GetMessagesInboundQuery(context, scope, userInfo, isGSA, searchCriteria).Count();

					case MessageDirection.Outbound:
						return GetMessagesOutboundQuery(context, scope, userInfo, isGSA, searchCriteria).Count();

					default:
						return null;
				}
			}
		}

		public static Message GetMessage(ScopeTypes scope, UserInfo userInfo, bool isGSA, int nMessageId,
			MessageDirection messageDirection)
		{
			using (var context = GetDataContext())
			{
				switch (messageDirection)
				{
					case MessageDirection.Inbound:
						// Null criteria skip the direction check and all filters. The scope alone
						// decides whether the ID is visible.
						var messageInbound =
							GetMessagesInboundQuery(context, scope, userInfo, isGSA, null).FirstOrDefault(m => m.ID == nMessageId);
						if (messageInbound != null)
						{
							// With no userInfo (system scope) user 0 reads the triggered policies.
							var triggeredPolicies = Evtaria.DataAccess.EA.Policies.PolicyDataManager.GetTriggeredPolicies(userInfo?.Id ?? 0, isGSA, 
								messageInbound.ID, EventSourceTypes.UserInboundEvent);
							
							messageInbound.LoadDetails(context, triggeredPolicies);
						}
						// When the message is not visible or does not exist, null is passed to the
						// converter.
						return Message.FromMMINBOUND(messageInbound);

					case MessageDirection.Outbound:
						var messageOutbound =
							GetMessagesOutboundQuery(context, scope, userInfo, isGSA, null).FirstOrDefault(m => m.ID == nMessageId);
						if (messageOutbound != null)
						{
							messageOutbound.LoadDetails(context);
						}
						return Message.FromMMOUTBOUND(messageOutbound);

					default:
						return null;
				}
			}
		}

		public static bool ExistsMessage(ScopeTypes scope, UserInfo userInfo, bool isGSA, int nMessageId, 
			MessageDirection messageDirection)
		{
			using (var context = GetDataContext())
			{
				// Any exception while building or running the query is reported as "does not
				// exist".
				try
				{
					switch (messageDirection)
					{
						case MessageDirection.Inbound:
							return
								GetMessagesInboundQuery(context, scope, userInfo, isGSA, null).Any(m => m.ID == nMessageId);

						case MessageDirection.Outbound:
							return
								GetMessagesOutboundQuery(context, scope, userInfo, isGSA, null).Any(m => m.ID == nMessageId);

						default:
							return false;
					}
				}
				catch
				{
					return false;
				}
			}
		}

		public static List<int> GetNextMessageIDs(ScopeTypes scope, UserInfo userInfo, bool isGSA, 
			int nMessageId, MessageDirection messageDirection, int nTake = 10, MessageSearchCriteria searchCriteria = null)
		{
			// An ID or count that is not positive gives null rather than an empty list.
			if (nMessageId <= 0 || nTake <= 0)
				return null;

			using (var context = GetDataContext())
			{
				switch (messageDirection)
				{
					case MessageDirection.Inbound:
						// Includes the given ID itself. With visible IDs 52, 50, 47 and 45,
						// nMessageId = 50 and nTake = 3 give [50, 47, 45].
						return
							GetMessagesInboundQuery(context, scope, userInfo, isGSA, searchCriteria).Where(m => m.ID <= nMessageId)
								.OrderByDescending(m => m.ID).Select(m => m.ID).Take(nTake).ToList();

					case MessageDirection.Outbound:
						return GetMessagesOutboundQuery(context, scope, userInfo, isGSA, searchCriteria).Where(
							m => m.ID <= nMessageId)
							.OrderByDescending(m => m.ID).Select(m => m.ID).Take(nTake).ToList();

					default:
						return null;
				}
			}
		}

		public static List<int> GetPreviousMessageIDs(ScopeTypes scope, UserInfo userInfo, bool isGSA,
			int nMessageId, MessageDirection messageDirection, int nTake = 10, MessageSearchCriteria searchCriteria = null)
		{
			if (nMessageId <= 0 || nTake <= 0)
				return null;

			var list = new List<int>();

			using (var context = GetDataContext())
			{
				switch (messageDirection)
				{
					case MessageDirection.Inbound:
						// Sorted ascending first, so Take picks the IDs closest to nMessageId.
						// With visible IDs 45, 50, 52, 55 and 60, nMessageId = 50 and nTake = 3
						// give [50, 52, 55].
						list = GetMessagesInboundQuery(context, scope, userInfo, isGSA, searchCriteria).Where(
							m => m.ID >= nMessageId)
							.OrderBy(m => m.ID).Select(m => m.ID).Take(nTake).ToList();
						break;

					case MessageDirection.Outbound:
						list =
							GetMessagesOutboundQuery(context, scope, userInfo, isGSA, searchCriteria).Where(m => m.ID >= nMessageId)
								.OrderBy(m => m.ID).Select(m => m.ID).Take(nTake).ToList();
						break;

					default:
						return null;
				}

				// Reversing gives newest first, matching GetNextMessageIDs. The example above
				// becomes [55, 52, 50].
				list.Reverse();
				return list;
			}
		}
		#endregion

		#region Message references
		public static List<MessageReference> GetMessageReferences(string strModuleService, string strProtID)
		{
			using (var context = GetDataContext())
			{
				// The final projection calls a local method, so LINQ to SQL runs it on the client
				// after fetching the rows.
				return
					(from r in context.MMINDEXREFs
					 where r.MODULESERVICE == strModuleService && r.PROTMSGID == strProtID
					 select MessageReferenceFromMMINDEXREF(r)).ToList();
			}
		}

		public static List<MessageReference> GetMessageReferences(string strModuleService, DateTime? dtNewerThan)
		{
			using (var context = GetDataContext())
			{
				if (dtNewerThan != null)
				{
					// The date bound is strict, so references stamped exactly at dtNewerThan are
					// left out. With no date, every reference of the module service is returned.
					return
					(from r in context.MMINDEXREFs
					 where r.MSGTIMESTAMP > dtNewerThan && r.MODULESERVICE == strModuleService
					 select MessageReferenceFromMMINDEXREF(r)).ToList();
				}
				else
				{
					return
						(from r in context.MMINDEXREFs
						 where r.MODULESERVICE == strModuleService
						 select MessageReferenceFromMMINDEXREF(r)).ToList();
				}
			}
		}

		public static void SaveMessageReferences(List<MessageReference> listReferences)
		{
			using (var context = GetDataContext())
			{
				// All inserts are queued first and sent in one SubmitChanges call. LINQ to SQL
				// runs that call in a transaction when none is open, so either every row is saved
				// or none is. ID is not set from the reference.
				foreach (var referenceItem in listReferences)
				{
					context.MMINDEXREFs.InsertOnSubmit(new MMINDEXREF()
					{
						MODULESERVICE = referenceItem.ModuleService,
						MSGTIMESTAMP = referenceItem.Timestamp,
						SESSIONID = referenceItem.SessionID,
						STRINGREF = referenceItem.StringRef,
						SERVERID = referenceItem.ServerID,
						MSGINDEX = referenceItem.MsgIndex,
						PROTINDEX = referenceItem.ProtIndex,
						PROTMSGID = referenceItem.ProtMsgID,
						PROTTRANSID = referenceItem.ProtTransID,
						ORIGINATOR = referenceItem.Originator,
						DESTINATION = referenceItem.Destination,
						PROFNAME = referenceItem.ProfName,
						LASTSTATUS = referenceItem.LastStatus,
						STATUSDESC = referenceItem.StatusDescription,
						OPTIONS = referenceItem.Options,
						META = referenceItem.Meta
					});
				}
				context.SubmitChanges();
			}
		}

		public static void SaveMessageReference(MessageReference msgRef)
		{
			using (var context = GetDataContext())
			{
				context.MMINDEXREFs.InsertOnSubmit(new MMINDEXREF()
				{
					MODULESERVICE = msgRef.ModuleService,
					MSGTIMESTAMP = msgRef.Timestamp,
					SESSIONID = msgRef.SessionID,
					STRINGREF = msgRef.StringRef,
					SERVERID = msgRef.ServerID,
					MSGINDEX = msgRef.MsgIndex,
					PROTINDEX = msgRef.ProtIndex,
					PROTMSGID = msgRef.ProtMsgID,
					PROTTRANSID = msgRef.ProtTransID,
					ORIGINATOR = msgRef.Originator,
					DESTINATION = msgRef.Destination,
					PROFNAME = msgRef.ProfName,
					LASTSTATUS = msgRef.LastStatus,
					STATUSDESC = msgRef.StatusDescription,
					OPTIONS = msgRef.Options,
					META = msgRef.Meta
				});
				context.SubmitChanges();
			}
		}

		public static void DeleteMessageReference(int nID)
		{
			using (var context = GetDataContext())
			{
				var references = context.MMINDEXREFs.Where(r => r.ID == nID);
				// DeleteAllOnSubmit loads the matching rows and deletes them one by one. An ID
				// with no row deletes nothing and does not throw.
				context.MMINDEXREFs.DeleteAllOnSubmit(references);
				context.SubmitChanges();
			}
		}

		public static void DeleteMessageReferences(string strModuleService, DateTime dtOlderThanOrEqual)
		{
			using (var context = GetDataContext())
			{
				// Unlike the newer-than lookup, this bound is inclusive: references stamped
				// exactly at dtOlderThanOrEqual are deleted too.
				var references =
					context.MMINDEXREFs.Where(r => r.MSGTIMESTAMP <= dtOlderThanOrEqual && r.MODULESERVICE == strModuleService);
				context.MMINDEXREFs.DeleteAllOnSubmit(references);
				context.SubmitChanges();
			}
		}

		public static MessageReference MessageReferenceFromMMINDEXREF(MMINDEXREF indexRef)
		{
			// A null row maps to a null reference instead of throwing.
			if (indexRef == null)
				return null;

			return new MessageReference
			{
				ID = indexRef.ID,
				ModuleService = indexRef.MODULESERVICE,
				Timestamp = indexRef.MSGTIMESTAMP,
				SessionID = indexRef.SESSIONID,
				StringRef = indexRef.STRINGREF,
				ServerID = indexRef.SERVERID,
				MsgIndex = indexRef.MSGINDEX,
				ProtIndex = indexRef.PROTINDEX,
				ProtMsgID = indexRef.PROTMSGID,
				ProtTransID = indexRef.PROTTRANSID,
				Originator = indexRef.ORIGINATOR,
				Destination = indexRef.DESTINATION,
				ProfName = indexRef.PROFNAME,
				LastStatus = indexRef.LASTSTATUS,
				StatusDescription = indexRef.STATUSDESC,
				Options = indexRef.OPTIONS,
				Meta = indexRef.META
			};
		}
		#endregion

		/// <summary>
		/// Only users and teams map to a specific recipient type; every other entity
		/// type maps to Unknown.
		/// </summary>
		private static RecipientTypes ToRecipientType(EntityTypes entityType)
		{
			switch (entityType)
			{
				case EntityTypes.User:
					return RecipientTypes.User;
				case EntityTypes.Team:
					return RecipientTypes.Group;
				default:
					return RecipientTypes.Unknown;
			}
		}
	}
}
