/*
 * Reads and writes maintenance windows and their links to policies and tags, filtering reads by
 * the caller's access scope. Scoped reads first load windows by a filter, then load only the
 * policy and tag links visible under the scope, and keep a window when the user owns it, can see
 * one of its links, or has isGSA or the Public scope. Each public method opens and disposes its
 * own data context, changes entities and commits them with SubmitChanges. Creating or copying
 * submits once to get the new window ID, then submits again to add a site scope. Windows of one
 * recurring series share a RecurrenceID; a member changed on its own is flagged
 * EditedRecurringItem, and moving a whole series skips flagged members.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Policies;
using Evtaria.Models;
using Evtaria.Models.AccessControl;
using Evtaria.Models.MaintenanceWindows;
using ScopeTypes = Evtaria.Models.AccessControl.ScopeTypes;
using Entity = Evtaria.Models.Entity;

namespace Evtaria.DataAccess.EA.Maintenance
{
	public class MaintenanceWindowDataManager : BaseDataManager
	{
		/// <summary>
		/// Picks the query of window-policy links the user may see. None and No return a query that
		/// matches nothing, so callers can still compose and run it. Public applies no filter. For
		/// Owner, a caller without isGSA also gets the tenant's links, while isGSA narrows the
		/// result to owned policies only. Any other scope throws UnsupportedScopeException.
		/// </summary>
		private static IQueryable<MaintenanceWindowPolicy> GetMaintenanceWindowPoliciesQuery(MMEADataContext context, int userId, ScopeTypes scope, bool isGSA)
		{
			switch (scope)
			{
				case ScopeTypes.None:
				case ScopeTypes.No:
					return context.MaintenanceWindowPolicies.Where(t => false);
				case ScopeTypes.Public:
					return context.MaintenanceWindowPolicies;
				case ScopeTypes.Tenant:
					return GetMaintenanceWindowPoliciesQueryTenant(context, userId);
				case ScopeTypes.Owner:
					if (!isGSA)
						return GetMaintenanceWindowPoliciesQueryOwnerAndTenant(context, userId);
					return GetMaintenanceWindowPoliciesQueryOwner(context, userId);
				default:
					throw new UnsupportedScopeException(scope);
			}
		}

		/// <summary>
		/// Mirrors the policy version for tag links, with the same scope cases and the same
		/// exception for an unknown scope.
		/// </summary>
		private static IQueryable<MaintenanceWindowTag> GetMaintenanceWindowTagsQuery(MMEADataContext context, int userId, ScopeTypes scope, bool isGSA)
		{
			switch (scope)
			{
				case ScopeTypes.None:
				case ScopeTypes.No:
					return context.MaintenanceWindowTags.Where(t => false);
				case ScopeTypes.Public:
					return context.MaintenanceWindowTags;
				case ScopeTypes.Tenant:
					return GetMaintenanceWindowTagsQueryTenant(context, userId);
				case ScopeTypes.Owner:
					if (!isGSA)
						return GetMaintenanceWindowTagsQueryOwnerAndTenant(context, userId);
					return GetMaintenanceWindowTagsQueryOwner(context, userId);
				default:
					throw new UnsupportedScopeException(scope);
			}
		}

		/// <summary>
		/// Keeps a window-policy link when its PolicyID is among the entity IDs that
		/// fn_GetEntityIdsOfSameTenant returns for this user with the Team and Policy entity types.
		/// These queries are stored as delegates and called like methods from the scope switches.
		/// </summary>
		private static readonly Func<MMEADataContext, int, IQueryable<MaintenanceWindowPolicy>> GetMaintenanceWindowPoliciesQueryTenant =
			(context, userId) => context.MaintenanceWindowPolicies.Join(
				context.fn_GetEntityIdsOfSameTenant(userId, (int) EntityTypes.Team, (int) EntityTypes.Policy),
				mwp => mwp.PolicyID, tp => tp.EntityID, (mwp, tp) => mwp);

		/// <summary>
		/// A tag link counts as visible when some policy carrying the same tag, found through
		/// PolicyTags, is in the user's tenant. The link is produced once per such policy.
		/// </summary>
		private static readonly Func<MMEADataContext, int, IQueryable<MaintenanceWindowTag>> GetMaintenanceWindowTagsQueryTenant =
		(context, userId) => context.MaintenanceWindowTags.Join(context.PolicyTags, mwt => mwt.TagID, pt => pt.TagID, (mwt, pt) => new { mwt, pt })
			.Join(
				context.fn_GetEntityIdsOfSameTenant(userId, (int)EntityTypes.Team, (int)EntityTypes.Policy),
				h => h.pt.PolicyID, tp => tp.EntityID, (h, tp) => h.mwt);

		/// <summary>
		/// Starts from the policies PolicyDataManager reports as owned by the user and keeps the
		/// window links that point at them.
		/// </summary>
		private static readonly Func<MMEADataContext, int, IQueryable<MaintenanceWindowPolicy>> GetMaintenanceWindowPoliciesQueryOwner =
			(context, userId) => PolicyDataManager.GetPoliciesQueryOwner(context, userId).Join(
				context.MaintenanceWindowPolicies,
				p => p.ID, mwp => mwp.PolicyID, (p, mwp) => mwp);

		/// <summary>
		/// Goes from owned policies to their tags and then to window-tag links with those tags, so
		/// a tag link is visible when any owned policy carries that tag.
		/// </summary>
		private static readonly Func<MMEADataContext, int, IQueryable<MaintenanceWindowTag>> GetMaintenanceWindowTagsQueryOwner =
		(context, userId) => PolicyDataManager.GetPoliciesQueryOwner(context, userId).Join(context.PolicyTags, p => p.ID, pt => pt.PolicyID, (p, pt) => new { p, pt })
			.Join(context.MaintenanceWindowTags, h => h.pt.TagID, mwt => mwt.TagID, (h, mwt) => mwt);

		/// <summary>
		/// Distinct collapses repeated links that the owner-and-tenant policy join can produce.
		/// </summary>
		private static readonly Func<MMEADataContext, int, IQueryable<MaintenanceWindowPolicy>> GetMaintenanceWindowPoliciesQueryOwnerAndTenant =
			(context, userId) => PolicyDataManager.GetPoliciesQueryOwnerAndTenant(context, userId).Join(
				context.MaintenanceWindowPolicies,
				p => p.ID, mwp => mwp.PolicyID, (p, mwp) => mwp).Distinct();

		/// <summary>
		/// Tag counterpart of the owner-and-tenant query; Distinct removes a link repeated once per
		/// matching policy.
		/// </summary>
		private static readonly Func<MMEADataContext, int, IQueryable<MaintenanceWindowTag>> GetMaintenanceWindowTagsQueryOwnerAndTenant =
		(context, userId) => PolicyDataManager.GetPoliciesQueryOwnerAndTenant(context, userId).Join(context.PolicyTags, p => p.ID, pt => pt.PolicyID, (p, pt) => new { p, pt })
			.Join(context.MaintenanceWindowTags, h => h.pt.TagID, mwt => mwt.TagID, (h, mwt) => mwt).Distinct();

		/// <summary>
		/// The windows in the range that the user owns or that hold a policy or tag within the
		/// user's scope (every window for a global administrator or the Public scope), each with
		/// the policies and tags the user may see.
		/// </summary>
		public static IEnumerable<MaintenanceWindowInfo> GetMaintenanceWindows(int userId, ScopeTypes scope, bool isGSA, DateTime dateStart, DateTime dateEnd)
		{
			// A window overlaps the range when it starts no later than the range end and ends no
			// earlier than the range start. Touching endpoints count: for a 10:00–12:00 range, a
			// 12:00–13:00 window is returned.
			return GetMaintenanceWindows(userId, scope, isGSA, w => w.Start <= dateEnd && w.End >= dateStart);
		}

		public static MaintenanceWindowInfo GetMaintenanceWindow(int userId, ScopeTypes scope, bool isGSA, int windowId)
		{
			// Uses the same scoped read, so it returns null both when the ID does not exist and
			// when the user may not see that window.
			return GetMaintenanceWindows(userId, scope, isGSA, w => w.ID == windowId).FirstOrDefault();
		}

		/// <summary>
		/// Runs three queries in one context: the matching windows, then the visible policy links
		/// and the visible tag links limited to those window IDs. The local ID list turns into an
		/// IN clause in SQL. The last step runs in memory.
		/// </summary>
		private static List<MaintenanceWindowInfo> GetMaintenanceWindows(int userId, ScopeTypes scope, bool isGSA, System.Linq.Expressions.Expression<Func<MaintenanceWindow, bool>> filter)
		{
			using (var context = GetDataContext())
			{
				var windows = context.MaintenanceWindows.Where(filter).ToList();
				var windowIds = windows.Select(w => w.ID).ToList();
				var policies = GetMaintenanceWindowPoliciesQuery(context, userId, scope, isGSA).Where(p => windowIds.Contains(p.MaintenanceWindowID)).ToList();
				var tags = GetMaintenanceWindowTagsQuery(context, userId, scope, isGSA).Where(t => windowIds.Contains(t.MaintenanceWindowID)).ToList();
				// For example, a window owned by user 5 with no visible links is still returned to
				// user 5, but with empty policy and tag lists. Each window carries only the links
				// the scope allows, never all of its links.
				return windows
					.Where(w => isGSA || scope == ScopeTypes.Public || w.ProfileID == userId || policies.Any(p => p.MaintenanceWindowID == w.ID) || tags.Any(t => t.MaintenanceWindowID == w.ID))
					.Select(w => w.ToMaintenanceWindowInfo(policies.Where(p => p.MaintenanceWindowID == w.ID), tags.Where(t => t.MaintenanceWindowID == w.ID)))
					.ToList();
			}
		}

		/// <summary>
		/// Unscoped lookup by ID with no access check; returns null when the window does not exist.
		/// </summary>
		public static MaintenanceWindowInfoBase GetMaintenanceWindow(int windowId)
		{
			using (var context = GetDataContext())
			{
				return context.MaintenanceWindows.Where(window => window.ID == windowId)
					.Select(window => window.ToMaintenanceWindowInfoBase()).FirstOrDefault();
			}
		}

		public static void CreateMaintenanceWindow(int userId, ScopeTypes scope, bool isGSA, DateTime dateStart, DateTime dateEnd, MaintenanceWindowItemType type, int? nItemID)
		{
			using (var context = GetDataContext())
			{
				// For a policy or a tag group, access is checked before anything is written, and
				// the method returns with nothing created if the user may not use it. A tag group
				// is available when a policy within the user's scope carries it.
				if (type == MaintenanceWindowItemType.Policy && nItemID.HasValue)
				{
					if (!PolicyDataManager.IsPolicyAvailableFor(nItemID.Value, userId, scope, isGSA))
						return;
				}
				if (type == MaintenanceWindowItemType.Tag && nItemID.HasValue)
				{
					if (!PolicyDataManager.GetPoliciesTagsQuery(context, userId, scope, isGSA).Any(t => t.TagID == nItemID.Value))
						return;
				}

				// With no item, the window is flagged AllPolicies. With an item, Options starts at
				// 0 and the single policy or tag is linked below. The access check above runs only
				// when an ID is given.
				var window = new MaintenanceWindow
				{
					Start = dateStart,
					End = dateEnd,
					ProfileID = userId,
					Enabled = true,
					Options = nItemID.HasValue ? 0 : (int)MaintenanceWindowOptions.AllPolicies
				};

				if (nItemID.HasValue)
				{
					AddItemToMaintenanceWindow(context, window, type, nItemID.Value);
				}

				// The first submit inserts the window and any new link so that window.ID holds the
				// generated key before the scope row refers to it.
				context.MaintenanceWindows.InsertOnSubmit(window);
				context.SubmitChanges();

				// The site scope is added only when a default site exists, and it needs its own
				// submit.
				var defaultSiteId = RoleDataManager.GetDefaultSiteID(context);
				if (defaultSiteId != null)
				{
					EntityScopeDataManager.AddScope<MaintenanceWindowScope>(context, new EntityScope(window.ID, ScopeTypes.Site, defaultSiteId.Value));
					context.SubmitChanges();
				}
			}
		}

		public static void AddItemToMaintenanceWindow(int windowID, MaintenanceWindowItemType type, int itemID, bool saveAllRecurringItems)
		{
			using (var context = GetDataContext())
			{
				// A missing window is ignored and nothing is written.
				var window = context.MaintenanceWindows.Where(w => w.ID == windowID).FirstOrDefault();
				if (window == null)
					return;
				// Adds to this window alone when a series-wide add was not asked for or the window
				// is not recurring. A recurring member changed on its own is then flagged as
				// edited.
				if (!saveAllRecurringItems || window.RecurrenceID == null)
				{
					AddItemToMaintenanceWindow(context, window, type, itemID);
					if (window.RecurrenceID != null)
					{
						window.Options |= (int)MaintenanceWindowOptions.EditedRecurringItem;

					}
				}
				else
				{
					// Only a window of a series gets here, so the item goes to every member.
					var recWindows = context.MaintenanceWindows.Where(w => w.RecurrenceID == window.RecurrenceID);
					// Each member goes through the private helper, so members that already have
					// the item are skipped rather than given a duplicate link.
					foreach (var mWindow in recWindows)
					{
						AddItemToMaintenanceWindow(context, mWindow, type, itemID);
					}
				}
				// One submit commits every added link and the edited flag together.
				context.SubmitChanges();
			}
		}

		/// <summary>
		/// Adds a link only when the window does not already have it and the policy or tag still
		/// exists; otherwise it returns quietly. The new link is attached through the window's
		/// collection and is inserted on the caller's next submit.
		/// </summary>
		private static void AddItemToMaintenanceWindow(MMEADataContext context, MaintenanceWindow window, MaintenanceWindowItemType type, int nItemID)
		{
			if (type == MaintenanceWindowItemType.Policy)
			{
				if (window.MaintenanceWindowPolicies.Any(wp => wp.PolicyID == nItemID))
					return;

				var policy = context.Policies.FirstOrDefault(p => p.ID == nItemID);
				if (policy == null)
					return;

				window.MaintenanceWindowPolicies.Add(new MaintenanceWindowPolicy { Policy = policy, Options = 0 });
			}
			else if (type == MaintenanceWindowItemType.Tag)
			{
				if (window.MaintenanceWindowTags.Any(wp => wp.TagID == nItemID))
					return;

				var tag = context.Tags.FirstOrDefault(t => t.ID == nItemID);
				if (tag == null)
					return;

				window.MaintenanceWindowTags.Add(new MaintenanceWindowTag { Tag = tag, Options = 0 });
			}
		}

		public static void MoveMaintenanceWindow(int nWindowID, DateTime dateStart, DateTime dateEnd, bool bMoveAllRecurringItems)
		{
			using (var context = GetDataContext())
			{
				var query = context.MaintenanceWindows.Where(w => w.ID == nWindowID);

				var window = query.FirstOrDefault();
				if (window == null) return;

				// A series move shifts every member of the series that is not flagged as edited,
				// which can include this window, by the same offsets.
				if (bMoveAllRecurringItems && window.RecurrenceID != null)
				{
					var recurringWindows = context.MaintenanceWindows.Where(w =>
						w.RecurrenceID == window.RecurrenceID && (w.Options & (int)MaintenanceWindowOptions.EditedRecurringItem) == 0);
					// The offsets are computed before the loop because this window can be one of
					// the members the loop changes. Example: moving 09:00–10:00 to 11:00–13:00
					// gives +2h for starts and +3h for ends, so the next day's 09:00–10:00 member
					// becomes 11:00–13:00.
					var intervalForStart = dateStart - window.Start;
					var intervalForEnd = dateEnd - window.End;

					foreach (var recurringWindow in recurringWindows)
					{
						recurringWindow.Start = recurringWindow.Start.Add(intervalForStart);
						recurringWindow.End = recurringWindow.End.Add(intervalForEnd);
					}
				}
				else
				{
					// A single move sets the exact times and, for a series member, flags it as
					// edited so later series moves leave it alone.
					window.Start = dateStart;
					window.End = dateEnd;
					if (window.RecurrenceID != null)
					{
						window.Options |= (int) MaintenanceWindowOptions.EditedRecurringItem;
					}
				}

				context.SubmitChanges();
			}
		}

		public static MaintenanceWindowInfoBase SaveMaintenanceWindowSettings(MaintenanceWindowInfo windowInfoOld, MaintenanceWindowInfo windowInfoNew, bool saveAllRecurringItems)
		{
			using (var context = GetDataContext())
			{
				// Finds the window by the ID in the old info and passes on to the overload that
				// looks it up.
				return SaveMaintenanceWindowSettings(windowInfoOld.ID, windowInfoOld, windowInfoNew, saveAllRecurringItems);
			}

		}

		public static MaintenanceWindowInfoBase SaveMaintenanceWindowSettings(int windowID, MaintenanceWindowInfo windowInfoOld, MaintenanceWindowInfo windowInfoNew, bool saveAllRecurringItems)
		{
			using (var context = GetDataContext())
			{
				var window = context.MaintenanceWindows.Where(w => w.ID == windowID).FirstOrDefault();
				if (window == null)
				{
					// Returns null without saving when the window no longer exists.
					return null;
				}
				return SaveMaintenanceWindowSettings(context, window, windowInfoOld, windowInfoNew, saveAllRecurringItems);
			}
		}

		private static MaintenanceWindowInfoBase SaveMaintenanceWindowSettings(MMEADataContext context, MaintenanceWindow window, MaintenanceWindowInfo windowInfoOld, MaintenanceWindowInfo windowInfoNew, bool saveAllRecurringItems)
		{
			// The edited window is changed first. In a series-wide save the other members get the
			// same changes, picked by the new RecurrenceID and excluding the new info's ID.
			SetChangesForWindow(context, window, windowInfoOld, windowInfoNew);

			if (saveAllRecurringItems && windowInfoNew.RecurrenceID != null)
			{
				var recurringWindows = context.MaintenanceWindows.Where(w => w.RecurrenceID == windowInfoNew.RecurrenceID.Value && w.ID != windowInfoNew.ID);
				foreach (var recurringWindow in recurringWindows)
				{
					SetChangesForWindow(context, recurringWindow, windowInfoOld, windowInfoNew);
				}
			}
			else if (!saveAllRecurringItems && windowInfoNew.RecurrenceID != null)
			{
				// Saving one member of a series on its own flags it as edited.
				window.Options |= (int)MaintenanceWindowOptions.EditedRecurringItem;
			}

			context.SubmitChanges();
			// Returns the saved window's info after the single submit.
			return window.ToMaintenanceWindowInfoBase();
		}

		private static void SetChangesForWindow(MMEADataContext context, MaintenanceWindow window, MaintenanceWindowInfo windowInfoOld, MaintenanceWindowInfo windowInfoNew)
		{
			// A recurrence whose type is not None keeps or starts a series. With no RecurrenceID
			// in the new info, the window's own ID becomes the series ID: window 42 starts series
			// 42. Otherwise the window leaves its series.
			if (windowInfoNew.Recurrence != null && windowInfoNew.Recurrence.Type != RecurrenceType.None)
			{
				window.RecurrenceID = windowInfoNew.RecurrenceID ?? window.ID;
				window.RecurrenceObject = windowInfoNew.RecurrenceString;
			}
			else
			{
				window.RecurrenceID = null;
				window.RecurrenceObject = null;
			}

			// Empty names are stored as null; any other name is trimmed.
			window.Name = string.IsNullOrEmpty(windowInfoNew.Name) ? null : windowInfoNew.Name.Trim();

			// A link is deleted only when the old info listed it and the new info does not. Links
			// missing from the old info are kept, and no links are added here.
			foreach (var policyInfo in window.MaintenanceWindowPolicies)
			{
				if (windowInfoOld.Policies.Any(i => i.ItemID == policyInfo.PolicyID) &&
					!windowInfoNew.Policies.Any(i => i.ItemID == policyInfo.PolicyID))
				{
					context.MaintenanceWindowPolicies.DeleteOnSubmit(policyInfo);
				}
			}

			foreach (var tagInfo in window.MaintenanceWindowTags)
			{
				if (windowInfoOld.Tags.Any(i => i.ItemID == tagInfo.TagID) &&
					!windowInfoNew.Tags.Any(i => i.ItemID == tagInfo.TagID))
				{
					context.MaintenanceWindowTags.DeleteOnSubmit(tagInfo);
				}
			}
		}

		public static MaintenanceWindowInfoBase CopyMaintenanceWindow(MaintenanceWindowInfo windowInfo, DateTime start, DateTime end,  bool bCheckForDuplicate = false)
		{
			using (var context = GetDataContext())
			{
				// With the duplicate check on, a window of the same series with the same start and
				// end is returned in place of a new copy.
				if (bCheckForDuplicate)
				{
					var dupWindow = context.MaintenanceWindows.FirstOrDefault(w => w.RecurrenceID == windowInfo.RecurrenceID && w.Start == start && w.End == end);
					if (dupWindow != null)
					{
						dupWindow.RecurrenceID = windowInfo.RecurrenceID;
						dupWindow.RecurrenceObject = windowInfo.Recurrence.GetJsonString();
						return dupWindow.ToMaintenanceWindowInfoBase();
					}
				}

				// The source is reloaded by ID; null when it no longer exists.
				var window = context.MaintenanceWindows.FirstOrDefault(w => w.ID == windowInfo.ID);
				if (window == null)
				{
					return null;
				}
				// The copy keeps the source's owner, enabled state, options (including any edited
				// flag), series and name; only the times change.
				var copy = new MaintenanceWindow
				{
					Start = start,
					End = end,
					ProfileID = window.ProfileID,
					Enabled = window.Enabled,
					Options = window.Options,
					RecurrenceID = window.RecurrenceID,
					RecurrenceObject = window.RecurrenceObject,
					Name = window.Name
				};

				// Links are copied by policy and tag ID with their options, so the copy points at
				// the same policies and tags.
				foreach (var p in window.MaintenanceWindowPolicies)
				{
					copy.MaintenanceWindowPolicies.Add(new MaintenanceWindowPolicy
					{
						PolicyID = p.PolicyID,
						Options = p.Options
					});
				}

				foreach (var t in window.MaintenanceWindowTags)
				{
					copy.MaintenanceWindowTags.Add(new MaintenanceWindowTag
					{
						TagID = t.TagID,
						Options = t.Options
					});
				}

				context.MaintenanceWindows.InsertOnSubmit(copy);
				context.SubmitChanges();

				// As in creation, the window is submitted first so copy.ID exists before its
				// default site scope is added.
				var defaultSiteId = RoleDataManager.GetDefaultSiteID(context);
				if (defaultSiteId != null)
				{
					EntityScopeDataManager.AddScope<MaintenanceWindowScope>(context, new EntityScope(copy.ID, ScopeTypes.Site, defaultSiteId.Value));
					context.SubmitChanges();
				}

				return copy.ToMaintenanceWindowInfoBase();
			}
		}

		public static MaintenanceWindow DeleteMaintenanceWindow(int windowID)
		{
			using (var context = GetDataContext())
			{
				// Returns the deleted entity after the submit, or null when no window has that ID.
				var maintenanceWindow = context.MaintenanceWindows.Where(w => w.ID == windowID).FirstOrDefault();
				if (maintenanceWindow == null)
				{
					return null;
				}
				context.MaintenanceWindows.DeleteOnSubmit(maintenanceWindow);
				context.SubmitChanges();
				return maintenanceWindow;
			}
		}

		public static void DeleteMaintenanceWindows(IEnumerable<int> windowIDs)
		{
			using (var context = GetDataContext())
			{
				// The ID list turns into an IN clause; IDs with no window are ignored.
				var windows = context.MaintenanceWindows.Where(w => windowIDs.Contains(w.ID));
				context.MaintenanceWindows.DeleteAllOnSubmit(windows);
				context.SubmitChanges();
			}
		}

		public static List<MaintenanceWindow> DeleteMaintenanceWindowRecurring(int nRecurringID)
		{
			using (var context = GetDataContext())
			{

				// Deletes every window whose RecurrenceID equals the given ID and returns them. An
				// empty result is returned without a submit.
				var windows = context.MaintenanceWindows.Where(w => w.RecurrenceID == nRecurringID).ToList();
				if (windows.Count == 0)
					return windows;
				context.MaintenanceWindows.DeleteAllOnSubmit(windows);
				context.SubmitChanges();
				return windows;
			}
		}

		public static List<MaintenanceWindowInfoBase> GetRecurringMaintenanceWindows(int nRecurringID)
		{
			using (var context = GetDataContext())
			{
				// Lists every member of a series with no scope check.
				return context.MaintenanceWindows.Where(w => w.RecurrenceID == nRecurringID).ToMaintenanceWindowsInfoBase().ToList();
			}
		}

		public static List<Entity> GetFilterEntities(int userId, ScopeTypes scope, bool isGSA, EntityTypes entityType, string strSearchText)
		{
			var entities = new List<Entity>();
			// entityType is tested as flags, so both bits give tags first and then policies in one
			// list.
			if ((entityType & EntityTypes.Tag) == EntityTypes.Tag)
			{
				entities.AddRange(GetPolicyTagEntities(userId, scope, isGSA, strSearchText).ToList());
			}
			if ((entityType & EntityTypes.Policy) == EntityTypes.Policy)
			{
				entities.AddRange(GetPolicyEntities(userId, scope, isGSA, strSearchText));
			}
			return entities;
		}

		/// <summary>
		/// Policies the user may see that match the search text, ordered by name, as policy
		/// entities whose display name is the policy name.
		/// </summary>
		private static List<Entity> GetPolicyEntities(int userId, ScopeTypes scope, bool isGSA, string searchText)
		{
			using (var context = GetDataContext())
			{
				return PolicyDataManager.GetPoliciesQuery(
					context, userId, scope, isGSA, searchText)
					.OrderBy(policy => policy.Name)
					.Select(policy =>
					new Entity
					{
						ID = policy.ID,
						Name = policy.Name,
						DisplayName = policy.Name,
						Type = EntityTypes.Policy
					})
					.ToList();
			}
		}

		private static List<Entity> GetPolicyTagEntities(int userId, ScopeTypes scope, bool isGSA, string prefix)
		{
			using (var context = GetDataContext())
			{
				// Groups the PolicyTags rows of visible policies by tag, so Count is the number of
				// visible policies that carry each tag.
				var query =
					from p in PolicyDataManager.GetPoliciesQuery(context, userId, scope, isGSA)
					join pt in context.PolicyTags on p.ID equals pt.PolicyID
					group pt by pt.Tag into ptGrouped
					select new Entity
					{
						ID = ptGrouped.Key.ID,
						Name = ptGrouped.Key.Name,
						DisplayName = ptGrouped.Key.Name,
						Type = EntityTypes.Tag,
						Count = ptGrouped.Count()
					};

				if (!string.IsNullOrWhiteSpace(prefix))
				{
					// The tag name is lowercased and matched anywhere inside it, not only at the
					// start; the search text is used as passed.
					query = query.Where(e => e.Name.ToLower().Contains(prefix));
				}

				return query.ToList();
			}
		}


	}
}
