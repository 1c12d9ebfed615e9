/*
 * Builds the navigation menu, the page lookup and the dashboard tile data for the web UI of the
 * signed-in user. A static constructor fills a table that maps page or definition names to
 * permission requirements. The full menu data is loaded once into application state under a lock.
 * For each request it is filtered by permissions, license restrictions and account properties into
 * a MenuUserRole. CreateMenu turns that role into an InfoMenu of entries, sections and main-area
 * items, which GetMenu and GetShortcuts then decorate with tile states, labels, URLs, client
 * actions and the profile image. Tile states and shortcut edits are run through small delegates,
 * so the lookup and the ID tagging are shared by every caller.
 */
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Menu;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Modules;
using Evtaria.Models.Profiles;
using Evtaria.Web;
using Evtaria.Web.Authentication;
using Evtaria.Web.Helper;
using static Evtaria.Web.Helper.RequestParam;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Web.UI.Controls.ItemSelectionControl;
using Evtaria.Web.UI.Dashboard;
using Evtaria.Web.UI.License;
using Evtaria.Web.UI.Modules;
using Evtaria.Web.UI.OnCall;
using Evtaria.Web.UI.Roles;
using Evtaria.Web.UI.Tenants;
using Evtaria.Web.UI.Users;
using EAPortal.Auth;
using ICSharpCode.SharpZipLib.Zip;
using Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Web;

namespace Evtaria.Web.UI.Menu
{
	/// <summary>
	/// Holds no per-request cache of the user menu: each public entry point rebuilds the filtered
	/// menu from the shared application-wide MenuInfo, so permission or license changes show up on
	/// the next call.
	/// </summary>
	public class MenuManager
	{
		/// <summary>
		/// Key under which the unfiltered MenuInfo is stored in HttpContext.Application, where
		/// every user and request shares it.
		/// </summary>
		private static string MENU_DATA;

		private static string USER_MENU;

		/// <summary>
		/// Guards both the cache check and the reload in GetMenuInfo, so concurrent first requests
		/// build the menu data once instead of racing to overwrite it.
		/// </summary>
		private static object m_objLockMenuData;

		private static object m_objLockMenuPage;

		private HttpContext m_httpContext;

		/// <summary>
		/// Identity whose menu GetMenu builds; its ID also selects the profile image shown on the
		/// personal entries.
		/// </summary>
		private MMIdentity m_user;

		/// <summary>
		/// Filled once by the static constructor and only read afterwards. Each entry names a page
		/// or definition and the permissions needed to keep it. GenerateUserMenu removes the
		/// definition with that name, ignoring case, when the check fails.
		/// </summary>
		private static List<MenuManager.MenuPermissionRequirement> MenuPermissionRequirements;

		/// <summary>
		/// Runs once before the first use of the class. The order of the entries does not change
		/// the result: each failing entry adds its definition to a removal list independently, and
		/// a definition listed twice is still removed only once.
		/// </summary>
		static MenuManager()
		{
			MenuManager.MENU_DATA = "MENU_DATA";
			MenuManager.USER_MENU = "USER_MENU";
			MenuManager.m_objLockMenuData = new object();
			MenuManager.m_objLockMenuPage = new object();
			List<MenuManager.MenuPermissionRequirement> requirements = new List<MenuManager.MenuPermissionRequirement>();
			// Scope flags are combined as a bit set. How a held permission's scope is matched
			// against these flags is decided by RoleManager.ValidatePermissions, together with
			// Operation.
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "AlertCenter.aspx",
				Operation = RequirementOperation.Or,
				RequiredPermissions = new PermissionRequirement[] { new PermissionRequirement() { Type = PermissionTypes.ViewAlert, Scope = ScopeTypes.Self | ScopeTypes.Owner | ScopeTypes.Tenant } }
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "Insights.aspx",
				Operation = RequirementOperation.Or,
				RequiredPermissions = new PermissionRequirement[] { new PermissionRequirement() { Type = PermissionTypes.ViewInsights, Scope = ScopeTypes.System } }
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "JournalEvents.aspx",
				Operation = RequirementOperation.Or,
				RequiredPermissions = new PermissionRequirement[] { new PermissionRequirement() { Type = PermissionTypes.ViewEventsHistory, Scope = ScopeTypes.System } }
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "PolicyAlerts.aspx",
				Operation = RequirementOperation.Or,
				RequiredPermissions = new PermissionRequirement[] { new PermissionRequirement() { Type = PermissionTypes.ViewPolicy, Scope = ScopeTypes.Team | ScopeTypes.Tenant } }
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "Messenger.aspx",
				Operation = RequirementOperation.Or,
				RequiredPermissions = new PermissionRequirement[] { new PermissionRequirement() { Type = PermissionTypes.ViewMessage, Scope = ScopeTypes.System } }
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "ConfigTicketManager.aspx",
				Operation = RequirementOperation.Or,
				RequiredPermissions = new PermissionRequirement[] { new PermissionRequirement() { Type = PermissionTypes.EditAlertSettings, Scope = ScopeTypes.System } }
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "MaintenanceWindows.aspx",
				Operation = RequirementOperation.Or,
				RequiredPermissions = new PermissionRequirement[] { new PermissionRequirement() { Type = PermissionTypes.ViewMaintenanceWindows, Scope = ScopeTypes.System } }
			});
			// A Page key may carry a query string. The match in GenerateUserMenu compares it with
			// the whole definition name, so the definition must be named with the same query text,
			// compared without regard to case.
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "Messenger.aspx?selectedTab=1",
				Operation = RequirementOperation.Or,
				RequiredPermissions = new PermissionRequirement[] { new PermissionRequirement() { Type = PermissionTypes.SendMessage, Scope = ScopeTypes.System } }
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "JournalMessages.aspx",
				Operation = RequirementOperation.Or,
				RequiredPermissions = new PermissionRequirement[] { new PermissionRequirement() { Type = PermissionTypes.ViewMessage, Scope = ScopeTypes.Self | ScopeTypes.Owner | ScopeTypes.Tenant } }
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "MessageStatistics.aspx",
				Operation = RequirementOperation.Or,
				RequiredPermissions = new PermissionRequirement[] { new PermissionRequirement() { Type = PermissionTypes.ViewMessageReports, Scope = ScopeTypes.System } }
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "Callouts.aspx",
				Operation = RequirementOperation.Or,
				RequiredPermissions = new PermissionRequirement[] { new PermissionRequirement() { Type = PermissionTypes.EditCallout, Scope = ScopeTypes.Team | ScopeTypes.Owner | ScopeTypes.Tenant } }
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "JournalCallouts.aspx",
				Operation = RequirementOperation.Or,
				RequiredPermissions = new PermissionRequirement[] { new PermissionRequirement() { Type = PermissionTypes.ViewCalloutHistory, Scope = ScopeTypes.Team | ScopeTypes.Tenant } }
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "CalloutsRaise.aspx",
				Operation = RequirementOperation.Or,
				RequiredPermissions = new PermissionRequirement[] { new PermissionRequirement() { Type = PermissionTypes.ViewCalloutHistory, Scope = ScopeTypes.Team | ScopeTypes.Tenant } }
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "Users.aspx",
				Operation = RequirementOperation.Or,
				RequiredPermissions = new PermissionRequirement[] { new PermissionRequirement() { Type = PermissionTypes.EditUser, Scope = ScopeTypes.Owner | ScopeTypes.Tenant } }
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "ServiceTeams.aspx",
				Operation = RequirementOperation.Or,
				RequiredPermissions = new PermissionRequirement[] { new PermissionRequirement() { Type = PermissionTypes.EditTeam, Scope = ScopeTypes.Team | ScopeTypes.Tenant } }
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "SubscriptionFeeds.aspx",
				Operation = RequirementOperation.Or,
				RequiredPermissions = new PermissionRequirement[] { new PermissionRequirement() { Type = PermissionTypes.EditFeed, Scope = ScopeTypes.Team | ScopeTypes.Tenant } }
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "SubscriptionUsers.aspx",
				Operation = RequirementOperation.Or,
				RequiredPermissions = new PermissionRequirement[] { new PermissionRequirement() { Type = PermissionTypes.EditSubscriptionUser, Scope = ScopeTypes.Tenant } }
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "UserRoles.aspx",
				Operation = RequirementOperation.Or,
				RequiredPermissions = new PermissionRequirement[] { new PermissionRequirement() { Type = PermissionTypes.EditRole, Scope = ScopeTypes.System } }
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "Tenants.aspx",
				Operation = RequirementOperation.Or,
				RequiredPermissions = new PermissionRequirement[] { new PermissionRequirement() { Type = PermissionTypes.EditTenants, Scope = ScopeTypes.System } }
			});
			// The only entries with two requirements are this one and PostShiftReport. They are
			// joined with the Or operation and passed together to ValidatePermissions.
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "ConfigAD.aspx",
				Operation = RequirementOperation.Or,
				RequiredPermissions = new PermissionRequirement[] { new PermissionRequirement() { Type = PermissionTypes.ImportAD, Scope = ScopeTypes.System }, new PermissionRequirement() { Type = PermissionTypes.EditADMappings, Scope = ScopeTypes.System } }
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "OnCallPlans.aspx",
				Operation = RequirementOperation.Or,
				RequiredPermissions = new PermissionRequirement[] { new PermissionRequirement() { Type = PermissionTypes.EditOnCallPlan, Scope = ScopeTypes.Team | ScopeTypes.Owner | ScopeTypes.Tenant } }
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "OnCallOverview.aspx",
				Operation = RequirementOperation.Or,
				RequiredPermissions = new PermissionRequirement[] { new PermissionRequirement() { Type = PermissionTypes.ViewWhoIsOnCall, Scope = ScopeTypes.System } }
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "Schedules.aspx",
				Operation = RequirementOperation.Or,
				RequiredPermissions = new PermissionRequirement[] { new PermissionRequirement() { Type = PermissionTypes.EditSchedule, Scope = ScopeTypes.Team | ScopeTypes.Tenant } }
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "OnCallTeamMapping.aspx",
				Operation = RequirementOperation.Or,
				RequiredPermissions = new PermissionRequirement[] { new PermissionRequirement() { Type = PermissionTypes.EditOnCallTeamMappings, Scope = ScopeTypes.System } }
			});
			// From here on, several entries take a predefined requirement array from
			// PermissionRequirements and do not set Operation. That property then keeps the
			// default value of RequirementOperation.
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "RemoteActions.aspx",
				RequiredPermissions = PermissionRequirements.EditRemoteAction
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "JournalRemoteActions.aspx",
				RequiredPermissions = PermissionRequirements.ViewRemoteActionHistory
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "Config.aspx?ConfigType=2",
				RequiredPermissions = PermissionRequirements.EditEventSource
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "Config.aspx?ConfigType=1",
				RequiredPermissions = PermissionRequirements.EditChannel
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "Config.aspx?ConfigType=4",
				RequiredPermissions = PermissionRequirements.EditITAutomation
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "ConfigScript.aspx",
				RequiredPermissions = PermissionRequirements.EditScriptingHost
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "ConfigRedundancy.aspx",
				RequiredPermissions = PermissionRequirements.EditHighAvailability
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "ConfigRouting.aspx",
				RequiredPermissions = PermissionRequirements.EditMessageRouting
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "ConfigUserAuthentication.aspx",
				RequiredPermissions = PermissionRequirements.EditSystemSettings
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "ConfigExtra.aspx",
				RequiredPermissions = PermissionRequirements.EditSystemSettings
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "License.aspx",
				RequiredPermissions = PermissionRequirements.EditLicense
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "JournalSystem.aspx",
				RequiredPermissions = PermissionRequirements.ViewSystemLog
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "TicketStatistics.aspx",
				Operation = RequirementOperation.Or,
				RequiredPermissions = new PermissionRequirement[] { new PermissionRequirement() { Type = PermissionTypes.ViewAlertReports, Scope = ScopeTypes.System } }
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "PostShiftReport.aspx",
				Operation = RequirementOperation.Or,
				RequiredPermissions = new PermissionRequirement[] { new PermissionRequirement() { Type = PermissionTypes.AdministratePostShiftReport, Scope = ScopeTypes.System }, new PermissionRequirement() { Type = PermissionTypes.SubscribePostSiftReport, Scope = ScopeTypes.Self | ScopeTypes.Tenant } }
			});
			// Not every key is a page file. "AlertsOnOff", "Help", "OnlineKB" and similar keys
			// match menu definition names directly, because the comparison is plain name equality.
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "AlertsOnOff",
				Operation = RequirementOperation.Or,
				RequiredPermissions = new PermissionRequirement[] { new PermissionRequirement() { Type = PermissionTypes.DisableAlerts, Scope = ScopeTypes.System } }
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "AppsInfo.aspx",
				Operation = RequirementOperation.Or,
				RequiredPermissions = new PermissionRequirement[] { new PermissionRequirement() { Type = PermissionTypes.ViewAppInfo, Scope = ScopeTypes.System } }
			});
			// The three help-related entries share the same ViewHelp requirement set, so granting
			// or revoking it affects all three together.
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "Help",
				RequiredPermissions = PermissionRequirements.ViewHelp
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "OnlineKB",
				RequiredPermissions = PermissionRequirements.ViewHelp
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "FirstSteps.aspx",
				RequiredPermissions = PermissionRequirements.ViewHelp
			});
			// Four entries depend on the same EditCloudTeams requirement set and appear or
			// disappear together.
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "CloudTeams",
				RequiredPermissions = PermissionRequirements.EditCloudTeams
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "Signl4Teams.aspx",
				RequiredPermissions = PermissionRequirements.EditCloudTeams
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "Signl4Portal",
				RequiredPermissions = PermissionRequirements.EditCloudTeams
			});
			requirements.Add(new MenuManager.MenuPermissionRequirement()
			{
				Page = "Signl4OnlineKB",
				RequiredPermissions = PermissionRequirements.EditCloudTeams
			});
			// Assigned only after every entry has been added, so readers never see a partly filled
			// list through this field.
			MenuManager.MenuPermissionRequirements = requirements;
		}

		/// <summary>
		/// Stores the identity for GetMenu and captures the request context at construction time.
		/// </summary>
		public MenuManager(MMIdentity user)
		{
			this.m_user = user;
			this.m_httpContext = HttpContext.Current;
		}

		/// <summary>
		/// Always reads through the application cache of the current request; it never forces a
		/// refresh.
		/// </summary>
		private static MenuInfo GetMenuInfo()
		{
			return MenuManager.GetMenuInfo(HttpContext.Current, false);
		}

		/// <summary>
		/// Returns the shared MenuInfo. It is built from the definitions, items and sections
		/// supplied by MenuDataManager and stored in application state. Passing bForceRefresh as
		/// true skips the cache check and rebuilds and replaces the stored instance. Every caller
		/// shown passes false.
		/// </summary>
		private static MenuInfo GetMenuInfo(HttpContext httpContext, bool bForceRefresh)
		{
			lock (MenuManager.m_objLockMenuData)
			{
				if (!bForceRefresh && httpContext != null)
				{
					MenuInfo cachedMenuInfo = httpContext.Application[MenuManager.MENU_DATA] as MenuInfo;
					if (cachedMenuInfo != null)
					{
						return cachedMenuInfo;
					}
				}
				// Init receives the three raw lists together, because menu items reference
				// definitions by ID and are grouped into sections.
				MenuInfo menuInfo = new MenuInfo();
				List<MenuItemDefinition> menuItemDefinitions = MenuDataManager.GetMenuItemDefinitions();
				List<Evtaria.DataAccess.EA.Database.MenuItem> menuItems = MenuDataManager.GetMenuItems();
				List<MenuSection> menuSections = MenuDataManager.GetMenuSections();
				menuInfo.Init(menuItemDefinitions, menuItems, menuSections);
				// The stored instance is shared by all requests. GenerateUserMenu therefore copies
				// its lists into new lists before removing anything, which leaves this object
				// unchanged.
				httpContext.Application[MenuManager.MENU_DATA] = menuInfo;
				return menuInfo;
			}
		}

		/// <summary>
		/// Produces the menu for one user in three passes that only collect definitions into
		/// definitionsToRemove: the permission table, license and account rules, and on-call
		/// membership. It then drops those definitions and every item that points at them, and
		/// builds a fresh MenuInfo from what remains. It returns null when any argument is null.
		/// </summary>
		private static MenuUserRole GenerateUserMenu(MMIdentity user, UserInfo userInfo, MenuInfo menuInfo)
		{
			if (userInfo == null || menuInfo == null || user == null)
			{
				return null;
			}
			MenuInfo userMenuInfo = new MenuInfo();
			List<MenuItemDefinition> definitions = new List<MenuItemDefinition>();
			List<Evtaria.DataAccess.EA.Database.MenuItem> items = new List<Evtaria.DataAccess.EA.Database.MenuItem>();
			List<MenuSection> sections = new List<MenuSection>();
			// Copies the shared lists so that the RemoveAll calls below affect only this user's
			// menu.
			definitions.AddRange(menuInfo.Definitions);
			items.AddRange(menuInfo.Items);
			sections.AddRange(menuInfo.Sections);
			List<MenuItemDefinition> definitionsToRemove = new List<MenuItemDefinition>();
			// All names in these groups are lowercased because they are tested with Contains
			// against definition.Name.ToLower().
			List<string> calloutPages = new List<string>()
			{
				"Callouts".ToLower(),
				"Callouts.aspx".ToLower(),
				"CalloutDetails.aspx".ToLower(),
				"CalloutsEdit.aspx".ToLower(),
				"JournalCallouts.aspx".ToLower(),
				"CalloutsRaise.aspx".ToLower()
			};
			List<string> subscriptionPages = new List<string>()
			{
				"MyNotificationFeeds".ToLower(),
				"SubscriptionUsers.aspx".ToLower(),
				"SubscriptionUsers.aspx?action=edit".ToLower()
			};
			List<string> periodicReportPages = new List<string>()
			{
				"PostShiftReport.aspx".ToLower()
			};
			List<string> ticketingPages = new List<string>()
			{
				"AlertCenter.aspx".ToLower(),
				"Insights.aspx".ToLower(),
				"ConfigTicketManager.aspx".ToLower(),
				"Messenger.aspx".ToLower(),
				"AlertsOnOff".ToLower(),
				"Analytics".ToLower(),
				"Messenger.aspx?selectedTab=1".ToLower(),
				"SubscriptionFeeds.aspx".ToLower()
			};
			List<string> alertPolicyPages = new List<string>()
			{
				"PolicyAlerts.aspx".ToLower(),
				"MaintenanceWindows.aspx".ToLower()
			};
			// The user's permissions are resolved once and reused for every row of the requirement
			// table.
			List<PermissionInfo> permissions = RoleManager.GetPermissions(userInfo);
			LicenseRestrictions licenseRestrictions = LicenseRestrictions.GetLicenseRestrictions();
			// Subscribing to feeds is only offered when the user can also edit their own profile.
			// Both checks must pass before the "MyNotificationFeeds" entry is kept.
			bool canEditOwnProfile = RoleManager.HasEditOwnProfilePermissions(userInfo) || RoleManager.HasEditOwnSubscriptionProfilePermissions(userInfo);
			bool canSubscribeFeeds = canEditOwnProfile && RoleManager.HasSubscribeFeedsPermissions(userInfo);
			// If no license restrictions are found, these flags stay false. Roles, callouts,
			// remote actions and periodic reporting are then treated as unlicensed.
			bool isUserRolesEnabled = licenseRestrictions != null && licenseRestrictions.IsUserRolesEnabled;
			bool isCalloutsEnabled = licenseRestrictions != null && !licenseRestrictions.IsCalloutsDisabled;
			// The license for subscription users comes from the component manager rather than from
			// LicenseRestrictions.
			bool areSubscriptionUsersLicensed = ComponentManagerProxy.Instance.AreSubscriptionUsersLicensed();
			bool isRemoteActionsEnabled = licenseRestrictions != null && licenseRestrictions.IsRemoteActionsEnabled;
			bool isPeriodicReportingEnabled = licenseRestrictions != null && licenseRestrictions.IsPeriodicAlertReportingEnabled;
			// Any exception from the module lookup is swallowed. hasEventModules then stays false,
			// which hides the event journal and the event source pages.
			bool hasEventModules = false;
			try
			{
				hasEventModules = ModuleManager.GetLicensedModules(ConfigurationTypes.EventSource).Count > 0;
			}
			catch
			{
			}
			foreach (MenuManager.MenuPermissionRequirement requirement in MenuManager.MenuPermissionRequirements)
			{
				// Rows with an empty Page, and rows whose permissions the user holds, are skipped.
				// Only failing rows lead to a removal.
				if (string.IsNullOrEmpty(requirement.Page) || RoleManager.ValidatePermissions(permissions, requirement.RequiredPermissions, requirement.Operation))
				{
					continue;
				}
				// Takes the first definition whose name equals the page key without regard to
				// case. If no definition has that name, the row has no effect.
				MenuItemDefinition definitionToRemove = (
					from d in definitions
					where d.Name.ToLower() == requirement.Page.ToLower()
					select d).FirstOrDefault<MenuItemDefinition>();
				if (definitionToRemove == null)
				{
					continue;
				}
				definitionsToRemove.Add(definitionToRemove);
			}
			// The second pass applies license and account rules to every definition, including
			// ones already marked by the permission pass.
			foreach (MenuItemDefinition definition in definitions)
			{
				string name = definition.Name.ToLower();
				bool remove = false;
				if (licenseRestrictions.IsTicketingDisabled)
				{
					if (ticketingPages.Contains(name))
					{
						remove = true;
					}
					// This check compares "Alerts" exactly and is case-sensitive, unlike the
					// lowercased list lookups around it.
					if (definition.Name == "Alerts")
					{
						remove = true;
					}
				}
				// A MaxAlertPolicies limit of 0 hides both the policy page and the maintenance
				// window page, whatever the user's permissions are.
				if (licenseRestrictions.MaxAlertPolicies == 0L && alertPolicyPages.Contains(name))
				{
					remove = true;
				}
				// Example: when high availability is disabled by license, "configredundancy.aspx"
				// matches here and the redundancy page is hidden.
				if (name.Equals("ConfigRedundancy.aspx".ToLower()) && licenseRestrictions.IsHighAvailabilityDisabled)
				{
					remove = true;
				}
				// Without any licensed event source module, the event journal is removed, even
				// though the permission table may have kept it.
				if (!hasEventModules && "JournalEvents.aspx".Equals(name, StringComparison.OrdinalIgnoreCase))
				{
					remove = true;
				}
				// From here the rules form an else-if chain, so each definition is tested against
				// them in order until one matches. Example: with callouts enabled, "callouts.aspx"
				// fails the first test and runs down the chain without being marked.
				if (!isCalloutsEnabled && calloutPages.Contains(name))
				{
					remove = true;
				}
				else if (!areSubscriptionUsersLicensed && subscriptionPages.Contains(name))
				{
					remove = true;
				}
				else if (!isPeriodicReportingEnabled && periodicReportPages.Contains(name))
				{
					remove = true;
				}
				else if (!isUserRolesEnabled && "UserRoles.aspx".Equals(name, StringComparison.OrdinalIgnoreCase))
				{
					remove = true;
				}
				else if (!TenantManager.IsMultiTenancyEnabled && "Tenants.aspx".Equals(name, StringComparison.OrdinalIgnoreCase))
				{
					remove = true;
				}
				else if (!canEditOwnProfile && "MyProfile".Equals(name, StringComparison.OrdinalIgnoreCase))
				{
					remove = true;
				}
				else if (!canSubscribeFeeds && "MyNotificationFeeds".Equals(name, StringComparison.OrdinalIgnoreCase))
				{
					remove = true;
				}
				else if (!isRemoteActionsEnabled && ("ITAutomation".Equals(name, StringComparison.OrdinalIgnoreCase) || "Config.aspx?ConfigType=4".Equals(name, StringComparison.OrdinalIgnoreCase) || "Actions".Equals(name, StringComparison.OrdinalIgnoreCase)))
				{
					remove = true;
				}
				else if (!hasEventModules && ("EventSources".Equals(name, StringComparison.OrdinalIgnoreCase) || "Config.aspx?ConfigType=2".Equals(name, StringComparison.OrdinalIgnoreCase)))
				{
					remove = true;
				}
				else if ("ForgotPassword.aspx".Equals(name, StringComparison.OrdinalIgnoreCase))
				{
					// The password reset page stays only for synchronized users whose
					// authentication type is not "Custom".
					if (userInfo == null || !userInfo.IsSynchronized || user == null || user.AuthenticationType == "Custom")
					{
						remove = true;
					}
				}
				else if ("System".Equals(name, StringComparison.OrdinalIgnoreCase) && (userInfo == null || !userInfo.IsGlobalAdmin()))
				{
					remove = true;
				}
				if (!remove)
				{
					continue;
				}
				definitionsToRemove.Add(definition);
			}
			// The on-call page for a single user is removed for subscription users and for users
			// who belong to no on-call plan. Subscription users skip the plan lookup because of
			// short-circuit evaluation.
			if (userInfo.IsSubscriptionUser || !OnCallManager.IsMemberOfAnyPlan(((UserBasicInfo)userInfo).Id))
			{
				MenuItemDefinition onCallUserDefinition = (
					from d in definitions
					where d.Name.ToLower() == "OnCallUser.aspx".ToLower()
					select d).FirstOrDefault<MenuItemDefinition>();
				if (onCallUserDefinition != null)
				{
					definitionsToRemove.Add(onCallUserDefinition);
				}
			}
			// A definition can be in definitionsToRemove more than once, for example when it
			// failed both the permission check and a license rule. RemoveAll still drops it only
			// once.
			definitions.RemoveAll((MenuItemDefinition d) => definitionsToRemove.Contains(d));
			// Items are removed by their MenuDefinitionID, so the filtered menu has no item that
			// points at a removed definition. Sections are passed through unfiltered.
			List<int> definitionIdsToRemove = (
				from d in definitionsToRemove
				select d.ID).ToList<int>();
			items.RemoveAll((Evtaria.DataAccess.EA.Database.MenuItem i) => definitionIdsToRemove.Contains(i.MenuDefinitionID));
			userMenuInfo.Init(definitions, items, sections);
			// The user's result comes from GenerateMenu on the filtered MenuInfo rather than from
			// the shared one.
			return userMenuInfo.GenerateMenu();
		}

		/// <summary>
		/// Converts a user's MenuUserRole into the InfoMenu sent to the UI. It records special IDs
		/// and entries from every user item, builds the sections, copies all pages, and then walks
		/// the Main area to build the items and the home shortcut list. A null role yields an empty
		/// InfoMenu.
		/// </summary>
		private static InfoMenu CreateMenu(MenuInfo menuInfo, MenuUserRole userMenuData)
		{
			InfoMenu infoMenu = new InfoMenu();
			if (userMenuData == null)
			{
				return infoMenu;
			}
			List<int> hiddenItemIds = new List<int>();
			foreach (MenuUserItem menuUserItem in userMenuData.UserItemsById.Values)
			{
				MenuUserItemDefinition entry = menuUserItem.Entry;
				// Home and Main store the user item ID, while Personal and MyProfile store the
				// entry ID. SetProfileImageInMenu looks these up in Entries, which is keyed by
				// entry ID.
				switch (entry.Identifier)
				{
					case "Start.aspx":
					{
						infoMenu.HomeID = menuUserItem.ID;
						break;
					}
					case "Personal":
					{
						infoMenu.PersonalID = menuUserItem.Entry.ID;
						break;
					}
					case "MyProfile":
					{
						infoMenu.MyProfileID = menuUserItem.Entry.ID;
						break;
					}
					case "Main":
					{
						infoMenu.MainID = menuUserItem.ID;
						break;
					}
					case "Logout":
					{
						// Active Directory users in Enterprise authentication mode get no logout
						// entry. Every user item of that entry is marked hidden, and continue
						// skips adding the entry. All other cases break out of the switch and fall
						// through to the entry registration below.
						if (MMPrincipal.Current.AuthType == MMPrincipal.AuthenticationType.ActiveDirectory && AuthConfiguration.AuthenticationMode == AuthenticationModes.Enterprise)
						{
							hiddenItemIds.AddRange(
								from u in entry.UserItems
								select u.ID);
							continue;
						}
						else
						{
							break;
						}
					}
				}
				// Entries are keyed by the entry ID as a string. When several user items share an
				// entry, only the first adds it.
				if (!infoMenu.Entries.ContainsKey(entry.ID.ToString()))
				{
					InfoMenuEntry infoMenuEntry = entry.ToUIMenuEntry();
					infoMenu.Entries.Add(entry.ID.ToString(), infoMenuEntry);
				}
			}
			// Section names are resolved through StringFormatter, so stored names may be resource
			// references rather than display text.
			foreach (MenuSection menuSection in userMenuData.MenuSections)
			{
				InfoMenuSection section = new InfoMenuSection()
				{
					Name = StringFormatter.ResolveName(menuSection.Name)
				};
				infoMenu.Sections.Add(menuSection.ID.ToString(), section);
			}
			InfoMenuArea infoMenuArea = new InfoMenuArea();
			// The counter only marks the first visible Main item as the area's Root. Skipped items
			// do not advance it.
			int index = 0;
			infoMenu.Pages.AddRange(
				from p in menuInfo.Pages
				select p.Value.ToInfoPage());
			// The user's saved shortcuts are fetched once for the home item found above and reused
			// for the home children and for IsPinnedToHome.
			List<Evtaria.DataAccess.EA.Database.MenuItem> entityDefinedMenuItems = MenuDataManager.GetEntityDefinedMenuItems(infoMenu.HomeID, ((UserBasicInfo)MMIdentity.Current.UserInfo).Id);
			// Only the Main area is turned into InfoMenuUserItems. Other areas contribute entries
			// and IDs through the first loop only.
			MenuArea mainArea = userMenuData.Sections[MenuAreas.Main];
			foreach (int itemId in mainArea.UserItems.Keys)
			{
				Evtaria.DataAccess.EA.Database.MenuItemDefinition definition;
				if (hiddenItemIds.Contains(itemId))
				{
					continue;
				}
				MenuUserItem userItem = mainArea.UserItems[itemId];
				// Items whose entry is not licensed and loaded are left out entirely, and so are
				// their children.
				if (!userItem.Entry.LicensedAndLoaded)
				{
					continue;
				}
				InfoMenuUserItem infoMenuUserItem = userItem.ToUIMenuUserItem();
				if (index == 0)
				{
					infoMenuArea.Root = infoMenuUserItem;
				}
				List<Evtaria.DataAccess.EA.Database.MenuItem> childMenuItems = null;
				definition = userItem.Definition;
				// With custom shortcuts, the home item's children are the saved shortcut items.
				// Each one is wrapped with the home item as parent and one level deeper, and added
				// to the area at once. Without custom shortcuts, the home item lists its own
				// licensed children.
				if (definition.Name == "Start.aspx")
				{
					infoMenu.Home = infoMenuUserItem;
					if (MenuDataManager.HasCustomShortcuts(MMIdentity.Current.UserInfo))
					{
						childMenuItems = new List<Evtaria.DataAccess.EA.Database.MenuItem>();
						foreach (Evtaria.DataAccess.EA.Database.MenuItem entityDefinedMenuItem in entityDefinedMenuItems)
						{
							// A shortcut placeholder added here can later be replaced at the
							// overwrite below when the same item ID comes up in the Main walk.
							if (!infoMenuArea.UserItems.ContainsKey(entityDefinedMenuItem.ID.ToString()))
							{
								MenuUserItem shortcutUserItem = new MenuUserItem()
								{
									UserItem = entityDefinedMenuItem,
									ParentUserItem = userItem,
									Level = userItem.Level + 1,
									Entry = menuInfo.DefinitionsById[entityDefinedMenuItem.MenuDefinitionID]
								};
								infoMenuArea.UserItems.Add(entityDefinedMenuItem.ID.ToString(), shortcutUserItem.ToUIMenuUserItem());
							}
							childMenuItems.Add(entityDefinedMenuItem);
						}
					}
					else
					{
						childMenuItems = new List<Evtaria.DataAccess.EA.Database.MenuItem>();
						foreach (MenuUserItem childItem in 
							from u in userItem.ChildItems
							where u.Entry.LicensedAndLoaded
							select u)
						{
							childMenuItems.Add(childItem.UserItem);
						}
					}
				}
				else
				{
					// Marks a non-home item as pinned when any saved shortcut refers to the same
					// definition, not necessarily the same item.
					infoMenuUserItem.IsPinnedToHome = entityDefinedMenuItems.Exists((Evtaria.DataAccess.EA.Database.MenuItem u) => u.MenuDefinitionID == definition.ID);
					childMenuItems = (
						from u in userItem.ChildItems
						where u.Entry.LicensedAndLoaded
						select u.UserItem).ToList<Evtaria.DataAccess.EA.Database.MenuItem>();
				}
				// Items holds child item IDs as strings. Hidden items, such as the logout items
				// above, are left out here as well.
				foreach (Evtaria.DataAccess.EA.Database.MenuItem menuItem in childMenuItems)
				{
					if (hiddenItemIds.Contains(menuItem.ID))
					{
						continue;
					}
					infoMenuUserItem.Items.Add(menuItem.ID.ToString());
				}
				string userItemKey = userItem.ID.ToString();
				// The value is overwritten rather than added, so a shortcut placeholder with the
				// same key is replaced by the full item instead of raising a duplicate-key error.
				if (infoMenuArea.UserItems.ContainsKey(userItemKey))
				{
					infoMenuArea.UserItems[userItemKey] = infoMenuUserItem;
				}
				else
				{
					infoMenuArea.UserItems.Add(userItemKey, infoMenuUserItem);
				}
				// Items is keyed by ItemId and mirrors the area's items, so a later item with the
				// same ItemId replaces the earlier one.
				if (infoMenu.Items.ContainsKey(infoMenuUserItem.ItemId))
				{
					infoMenu.Items[infoMenuUserItem.ItemId] = infoMenuUserItem;
				}
				else
				{
					infoMenu.Items.Add(infoMenuUserItem.ItemId, infoMenuUserItem);
				}
				index++;
			}
			infoMenu.Main = infoMenuArea;
			return infoMenu;
		}

		/// <summary>
		/// Resolves the page against the shared, unfiltered menu data, so the result does not
		/// depend on the user's permissions. It returns null when no page matches.
		/// </summary>
		public InfoPage GetPage(string strUrl)
		{
			MenuPage pageForUrl = MenuManager.GetPageForUrl(MenuManager.GetMenuInfo(), strUrl);
			if (pageForUrl != null)
			{
				return pageForUrl.ToInfoPage();
			}
			return null;
		}

		/// <summary>
		/// Order matters here. The menu is built first, then the current page and its default item
		/// are found, then parent page items are collected, and the decorators run last so their
		/// text, state and icons are applied to the finished entries.
		/// </summary>
		public InfoMenu GetMenu(string strCurrentPage)
		{
			MenuInfo menuInfo = MenuManager.GetMenuInfo();
			MenuUserRole menuForUser = MenuManager.GetMenuForUser(this.m_user, this.m_user.UserInfo);
			InfoMenu infoMenu = MenuManager.CreateMenu(menuInfo, menuForUser);
			// Cleared up front so that a URL matching no page leaves both values null.
			infoMenu.PageParameter = null;
			infoMenu.DefaultItemIdForPageParameter = null;
			string currentUrl = strCurrentPage;
			MenuPage pageForUrl = MenuManager.GetPageForUrl(menuInfo, currentUrl);
			if (pageForUrl != null)
			{
				infoMenu.Page = pageForUrl.ToInfoPage();
			}
			if (pageForUrl != null)
			{
				MenuUserItem defaultItem = null;
				// When a page is reachable from several items, the first item whose parent is not
				// "Home" is preferred. The page's regular place in the tree therefore wins over a
				// dashboard shortcut. Example: a page under both Home and Alerts selects the
				// Alerts item. If every item sits under Home, the first item is used.
				if (pageForUrl.Items.Count != 1)
				{
					defaultItem = pageForUrl.Items.FirstOrDefault<MenuUserItem>((MenuUserItem u) =>
					{
						if (u.ParentUserItem == null)
						{
							return false;
						}
						return u.ParentUserItem.Entry.Identifier != "Home";
					});
					if (defaultItem == null)
					{
						defaultItem = pageForUrl.Items[0];
					}
				}
				else
				{
					defaultItem = pageForUrl.Items[0];
				}
				// The page parameter is the page and query of the URL in lowercase, paired with
				// the ID of the chosen default item.
				string pageAndQueryFromUrl = UrlManager.GetPageAndQueryFromUrl(currentUrl);
				pageAndQueryFromUrl = pageAndQueryFromUrl.ToLower();
				infoMenu.PageParameter = pageAndQueryFromUrl;
				infoMenu.DefaultItemIdForPageParameter = defaultItem.ID.ToString();
				// Collects the IDs of every user item of each parent definition, without repeats
				// and ignoring case. Parent names with no definition are skipped.
				if (pageForUrl.ParentPageSecurityConstants.Count > 0)
				{
					foreach (string parentPageSecurityConstant in pageForUrl.ParentPageSecurityConstants)
					{
						if (!menuInfo.DefinitionsByName.ContainsKey(parentPageSecurityConstant))
						{
							continue;
						}
						foreach (string parentItemId in 
							from u in menuInfo.DefinitionsByName[parentPageSecurityConstant].UserItems
							select u.ID.ToString())
						{
							if (infoMenu.PageParameterParentPageItemIds.Contains<string>(parentItemId, StringComparer.InvariantCultureIgnoreCase))
							{
								continue;
							}
							infoMenu.PageParameterParentPageItemIds.Add(parentItemId);
						}
					}
				}
			}
			MenuManager.SetMenuItemSpecificInfo(this.m_user, infoMenu);
			MenuManager.SetMenuEntryRuntimeInfo(this.m_user, infoMenu);
			MenuManager.SetProfileImageInMenu(infoMenu, this.m_user.ID);
			return infoMenu;
		}

		/// <summary>
		/// Replaces the icons of the Personal and MyProfile entries with the user's profile image,
		/// passing 32 and 48 to GetProfileImageSource respectively. Nothing changes when the menu
		/// is null or the profile has no image.
		/// </summary>
		private static void SetProfileImageInMenu(InfoMenu menu, int nProfileID)
		{
			if (menu != null)
			{
				FileContent profileImageByProfileID = ProfileDataManager.GetProfileImageByProfileID(nProfileID);
				if (profileImageByProfileID != null)
				{
					// The lookups rely on PersonalID and MyProfileID being entry IDs set by
					// CreateMenu. An entry that was filtered out is simply skipped.
					if (menu.Entries.ContainsKey(menu.PersonalID.ToString()))
					{
						menu.Entries[menu.PersonalID.ToString()].UseCustomIcon = true;
						menu.Entries[menu.PersonalID.ToString()].CustomIcon = UserManager.GetProfileImageSource(profileImageByProfileID, new int?(32));
					}
					if (menu.Entries.ContainsKey(menu.MyProfileID.ToString()))
					{
						menu.Entries[menu.MyProfileID.ToString()].UseCustomIcon = true;
						menu.Entries[menu.MyProfileID.ToString()].CustomIcon = UserManager.GetProfileImageSource(profileImageByProfileID, new int?(48));
					}
				}
			}
		}

		/// <summary>
		/// Matches a URL to a page definition. Empty or non-content URLs give null. Otherwise every
		/// page whose key starts with the page name is a candidate, and a single candidate is
		/// returned directly. Several candidates are resolved by the query parameters of the
		/// current request, checking the most specific candidate first.
		/// </summary>
		private static MenuPage GetPageForUrl(MenuInfo menuInfo, string strUrl)
		{
			if (string.IsNullOrEmpty(strUrl) || !UrlManager.IsContentPage(strUrl))
			{
				return null;
			}
			string pageFromUrl = UrlManager.GetPageFromUrl(strUrl);
			if (pageFromUrl == null)
			{
				return null;
			}
			// The prefix test lets keys with a query string, such as "Config.aspx?ConfigType=2",
			// match the bare page name "Config.aspx".
			List<MenuPage> list = (
				from p in menuInfo.Pages
				where p.Key.StartsWith(pageFromUrl, StringComparison.InvariantCultureIgnoreCase)
				select p.Value).ToList<MenuPage>();
			if (list.Count == 0)
			{
				return null;
			}
			if (list.Count == 1)
			{
				return list[0];
			}
			// Candidates with more query parameters are tried first, so a key without parameters
			// matches any request and serves as the fallback. Example: with ConfigType=2 in the
			// request, the ConfigType=1 candidate fails, the ConfigType=2 candidate matches, and
			// the parameterless key is never reached.
			list = list.OrderByDescending<MenuPage, int>((MenuPage p) => p.QueryParameters.Count).ToList<MenuPage>();
			// These parameters come from GetCurrentPageQueryParameters, which takes no URL
			// argument, so the query string of strUrl itself is not consulted here.
			Dictionary<string, string> currentPageQueryParameters = UrlManager.GetCurrentPageQueryParameters();
			MenuPage matchingPage = null;
			foreach (MenuPage candidate in list)
			{
				bool matches = true;
				foreach (string key in candidate.QueryParameters.Keys)
				{
					// A candidate parameter must be present in the request with exactly equal
					// text. The value comparison is ordinal and case-sensitive, while the page key
					// prefix match ignores case.
					if (currentPageQueryParameters.ContainsKey(key) && !(currentPageQueryParameters[key] != candidate.QueryParameters[key]))
					{
						continue;
					}
					matches = false;
					break;
				}
				if (!matches)
				{
					continue;
				}
				matchingPage = candidate;
				break;
			}
			// Null when several candidates exist and none has all of its parameters satisfied.
			return matchingPage;
		}

		private static MenuPage GetCurrentPage()
		{
			MenuInfo menuInfo = MenuManager.GetMenuInfo();
			if (menuInfo == null)
			{
				return null;
			}
			// The explicitly requested page takes precedence, and the URL of the current page is
			// used only when none was requested.
			string requestedPage = UrlManager.GetRequestedPage();
			if (requestedPage == null)
			{
				requestedPage = UrlManager.GetCurrentPageUrl();
			}
			return MenuManager.GetPageForUrl(menuInfo, requestedPage);
		}

		/// <summary>
		/// Returns the resolved default entry text of the current page, or null when the request
		/// maps to no page.
		/// </summary>
		public static string GetPageHeadlineForCurrentPage(MMIdentity user)
		{
			MenuPage currentPage = MenuManager.GetCurrentPage();
			if (currentPage == null)
			{
				return null;
			}
			return StringFormatter.ResolveName(currentPage.DefaultEntry.Text);
		}

		/// <summary>
		/// Returns the alerts on/off tile for the current user only when the "AlertsOnOff"
		/// definition survived the user's filtering. The tile is tagged with that definition's ID.
		/// </summary>
		public static DashboardTileInfo GetTileInfoAlertsOnOff()
		{
			MMIdentity current = MMIdentity.Current;
			MenuUserRole menuForUser = MenuManager.GetMenuForUser(current, current.UserInfo);
			if (menuForUser == null)
			{
				return null;
			}
			if (!menuForUser.UsedDefinitions.ContainsKey("AlertsOnOff"))
			{
				return null;
			}
			DashboardTileInfo tileInfoAlertsOnOff = DashboardManager.GetTileInfoAlertsOnOff(current, false);
			tileInfoAlertsOnOff.DefinitionId = new int?(menuForUser.UsedDefinitions["AlertsOnOff"].ID);
			return tileInfoAlertsOnOff;
		}

		/// <summary>
		/// Rebuilds the filtered menu on every call, with no per-user cache. It returns null for a
		/// missing user or a user with ID 0.
		/// </summary>
		private static MenuUserRole GetMenuForUser(MMIdentity user, UserInfo userInfo)
		{
			if (userInfo == null || ((UserBasicInfo)userInfo).Id == 0)
			{
				return null;
			}
			MenuInfo menuInfo = MenuManager.GetMenuInfo(HttpContext.Current, false);
			if (menuInfo != null)
			{
				return MenuManager.GenerateUserMenu(user, userInfo, menuInfo);
			}
			return null;
		}

		/// <summary>
		/// True when the named definition is in the user's filtered menu. The name is matched
		/// however the UsedDefinitions dictionary compares its keys.
		/// </summary>
		public static bool HasMenuItem(MMIdentity user, string strPageConstant)
		{
			MenuUserRole menuForUser = MenuManager.GetMenuForUser(user, user.UserInfo);
			if (menuForUser == null)
			{
				return false;
			}
			return menuForUser.UsedDefinitions.ContainsKey(strPageConstant);
		}

		/// <summary>
		/// Wraps del so that a non-null tile returned by it is stamped with the given definition
		/// and item IDs. A null tile is returned unchanged.
		/// </summary>
		private static void AddGetTileInfoDelegate(List<GetTileInfoDelegate> listGetTileInfoDelegates, int? nEntryId, int? nItemId, GetTileInfoDelegate del)
		{
			GetTileInfoDelegate getTileInfoDelegate = () =>
			{
				DashboardTileInfo dashboardTileInfo = del();
				if (dashboardTileInfo != null)
				{
					dashboardTileInfo.DefinitionId = nEntryId;
					dashboardTileInfo.ItemId = nItemId;
				}
				return dashboardTileInfo;
			};
			listGetTileInfoDelegates.Add(getTileInfoDelegate);
		}

		/// <summary>
		/// Maps a definition name to a deferred DashboardManager call. Nothing is computed until
		/// the returned delegate runs, and the lambdas capture the arguments as passed. Names
		/// without a tile give null. bStateOnlyIfAvailable is forwarded unchanged, and the
		/// AlertsOnOff call takes neither the entry ID nor the license restrictions.
		/// </summary>
		private static GetTileInfoDelegate GetTileStateDelegate(string strMenuEntryName, int? nEntryId, MMIdentity user, LicenseRestrictions licenseRestrictions, bool bStateOnlyIfAvailable)
		{
			switch (strMenuEntryName)
			{
				case "AlertCenter.aspx":
				{
					return () => DashboardManager.GetTileInfoAlertCenter(nEntryId, licenseRestrictions, user, bStateOnlyIfAvailable);
				}
				case "Insights.aspx":
				{
					return () => DashboardManager.GetTileInfoInsights(nEntryId, licenseRestrictions, user, bStateOnlyIfAvailable);
				}
				case "JournalEvents.aspx":
				{
					return () => DashboardManager.GetTileInfoIncomingEvents(nEntryId, user, bStateOnlyIfAvailable);
				}
				case "PolicyAlerts.aspx":
				{
					return () => DashboardManager.GetTileInfoAlertPolicies(nEntryId, user, bStateOnlyIfAvailable);
				}
				case "JournalMessages.aspx":
				{
					return () => DashboardManager.GetTileInfoMessages(nEntryId, user, bStateOnlyIfAvailable);
				}
				case "Callouts.aspx":
				{
					return () => DashboardManager.GetTileInfoCalloutPlans(nEntryId, user, bStateOnlyIfAvailable);
				}
				case "JournalCallouts.aspx":
				{
					return () => DashboardManager.GetTileInfoCalloutsJournal(nEntryId, user, bStateOnlyIfAvailable);
				}
				case "CalloutsRaise.aspx":
				{
					return () => DashboardManager.GetTileInfoCalloutsRaise(nEntryId, user, bStateOnlyIfAvailable);
				}
				case "Users.aspx":
				{
					return () => DashboardManager.GetTileInfoUsers(nEntryId, user, bStateOnlyIfAvailable);
				}
				case "ServiceTeams.aspx":
				{
					return () => DashboardManager.GetTileInfoTeams(nEntryId, user, bStateOnlyIfAvailable);
				}
				case "SubscriptionFeeds.aspx":
				{
					return () => DashboardManager.GetTileInfoFeeds(nEntryId, user, bStateOnlyIfAvailable);
				}
				case "SubscriptionUsers.aspx":
				{
					return () => DashboardManager.GetTileInfoSubscriptionUsers(nEntryId, user, bStateOnlyIfAvailable);
				}
				case "ConfigAD.aspx":
				{
					return () => DashboardManager.GetTileInfoAD(nEntryId, user, bStateOnlyIfAvailable);
				}
				case "OnCallPlans.aspx":
				{
					return () => DashboardManager.GetTileInfoOnCallSchedules(nEntryId, user, bStateOnlyIfAvailable);
				}
				case "OnCallOverview.aspx":
				{
					return () => DashboardManager.GetTileInfoWhosOnCall(nEntryId, user, bStateOnlyIfAvailable);
				}
				case "Schedules.aspx":
				{
					return () => DashboardManager.GetTileInfoMultiTeamSchedules(nEntryId, user, bStateOnlyIfAvailable);
				}
				case "RemoteActions.aspx":
				{
					return () => DashboardManager.GetTileInfoRemoteActionPolicies(nEntryId, user, bStateOnlyIfAvailable);
				}
				case "JournalRemoteActions.aspx":
				{
					return () => DashboardManager.GetTileInfoRemoteActionsJournal(nEntryId, user, bStateOnlyIfAvailable);
				}
				case "JournalSystem.aspx":
				{
					return () => DashboardManager.GetTileInfoSystemLog(nEntryId, user, bStateOnlyIfAvailable);
				}
				case "License.aspx":
				{
					return () => DashboardManager.GetTileInfoLicensing(nEntryId, user, bStateOnlyIfAvailable);
				}
				case "Signl4Teams.aspx":
				{
					return () => DashboardManager.GetTileInfoCloudTeams(nEntryId, user, bStateOnlyIfAvailable);
				}
				case "MyProfile":
				{
					return () => DashboardManager.GetTileInfoMyProfile(nEntryId, user, bStateOnlyIfAvailable);
				}
				case "MyNotificationFeeds":
				{
					return () => DashboardManager.GetTileInfoMyFeeds(nEntryId, user, bStateOnlyIfAvailable);
				}
				case "UserRoles.aspx":
				{
					return () => DashboardManager.GetTileInfoUserRoles(nEntryId, user, bStateOnlyIfAvailable);
				}
				case "Tenants.aspx":
				{
					return () => DashboardManager.GetTileInfoTenants(nEntryId, user, bStateOnlyIfAvailable);
				}
				case "AlertsOnOff":
				{
					return () => DashboardManager.GetTileInfoAlertsOnOff(user, bStateOnlyIfAvailable);
				}
				case "AppsInfo.aspx":
				{
					return () => DashboardManager.GetTileInfoGetTheApp(nEntryId, user, bStateOnlyIfAvailable);
				}
				case "FirstSteps.aspx":
				{
					return () => DashboardManager.GetTileInfoFirstSteps(nEntryId, user, bStateOnlyIfAvailable);
				}
			}
			return null;
		}

		/// <summary>
		/// Looks up the tile delegate for a definition name and, when one exists, adds a wrapper
		/// that stamps the entry and item IDs on its result. Names without a tile add nothing.
		/// </summary>
		private static void AddGetTileStateDelegate(MMIdentity user, LicenseRestrictions licenseRestrictions, List<GetTileInfoDelegate> listGetTileInfoDelegates, int? nEntryId, int? nItemId, string strMenuEntryName, bool bStateOnlyIfAvailable)
		{
			GetTileInfoDelegate tileStateDelegate = MenuManager.GetTileStateDelegate(strMenuEntryName, nEntryId, user, licenseRestrictions, bStateOnlyIfAvailable);
			if (tileStateDelegate != null)
			{
				GetTileInfoDelegate getTileInfoDelegate = () =>
				{
					DashboardTileInfo dashboardTileInfo = tileStateDelegate();
					if (dashboardTileInfo != null)
					{
						dashboardTileInfo.DefinitionId = nEntryId;
						dashboardTileInfo.ItemId = nItemId;
					}
					return dashboardTileInfo;
				};
				listGetTileInfoDelegates.Add(getTileInfoDelegate);
			}
		}

		/// <summary>
		/// Builds the tile states of all children of one menu item for the current user. It returns
		/// an empty list when there is no signed-in user, no license restrictions, an unknown item
		/// ID, or no child with a tile.
		/// </summary>
		public static List<DashboardTileInfo> GetTileStates(int iMenuUserID)
		{
			MMIdentity current = MMIdentity.Current;
			if (current == null || current.ID == 0)
			{
				return new List<DashboardTileInfo>();
			}
			MenuInfo menuInfo = MenuManager.GetMenuInfo();
			LicenseRestrictions licenseRestrictions = LicenseRestrictions.GetLicenseRestrictions();
			if (licenseRestrictions == null)
			{
				return new List<DashboardTileInfo>();
			}
			List<GetTileInfoDelegate> getTileInfoDelegates = new List<GetTileInfoDelegate>();
			MenuUserRole menuForUser = MenuManager.GetMenuForUser(current, current.UserInfo);
			if (menuForUser.UserItems.ContainsKey(iMenuUserID))
			{
				MenuUserItem parentItem = menuForUser.UserItems[iMenuUserID];
				List<MenuUserItem> childItems = parentItem.ChildItems;
				// For the home item with custom shortcuts, the children are rebuilt from the saved
				// shortcuts exactly as in CreateMenu, so the dashboard tiles follow the user's own
				// arrangement.
				if (parentItem.Definition.Name == "Start.aspx" && MenuDataManager.HasCustomShortcuts(current.UserInfo))
				{
					childItems = new List<MenuUserItem>();
					List<Evtaria.DataAccess.EA.Database.MenuItem> entityDefinedMenuItems = MenuDataManager.GetEntityDefinedMenuItems(parentItem.ID, ((UserBasicInfo)current.UserInfo).Id);
					foreach (Evtaria.DataAccess.EA.Database.MenuItem menuItem in entityDefinedMenuItems)
					{
						MenuUserItem menuUserItem = new MenuUserItem()
						{
							UserItem = menuItem,
							ParentUserItem = parentItem,
							Level = parentItem.Level + 1,
							Entry = menuInfo.DefinitionsById[menuItem.MenuDefinitionID]
						};
						childItems.Add(menuUserItem);
					}
				}
				if (childItems.Count > 0)
				{
					foreach (MenuUserItem childItem in childItems)
					{
						MenuUserItemDefinition entry = childItem.Entry;
						// Tiles are requested with bStateOnlyIfAvailable set to false here,
						// whereas SetMenuItemSpecificInfo passes true.
						MenuManager.AddGetTileStateDelegate(current, licenseRestrictions, getTileInfoDelegates, entry.ID, childItem.ID, entry.Identifier, false);
					}
				}
			}
			if (getTileInfoDelegates.Count <= 0)
			{
				return new List<DashboardTileInfo>();
			}
			List<DashboardTileInfo> tileInfos = new List<DashboardTileInfo>();
			foreach (GetTileInfoDelegate getTileInfoDelegate in getTileInfoDelegates)
			{
				// Each tile runs in its own try block, so one failing tile is logged and left out
				// without stopping the rest.
				try
				{
					DashboardTileInfo dashboardTileInfo = getTileInfoDelegate();
					tileInfos.Add(dashboardTileInfo);
				}
				catch (Exception exception)
				{
					WebDiagnostics.Current.Logger.LogErrorFormat("Error retrieving tile information: {0}", new object[] { WebDiagnostics.Current.Logger.FormatExceptionLogString(exception) });
				}
			}
			return tileInfos;
		}

		/// <summary>
		/// Decorates every entry in place. It first attaches the tile state, requested with
		/// bStateOnlyIfAvailable true, and then applies the name-specific text, header, URL, icon
		/// or client action. Each case ends with continue, so only one case applies per entry.
		/// </summary>
		private static void SetMenuItemSpecificInfo(MMIdentity user, InfoMenu menu)
		{
			foreach (InfoMenuEntry entry in menu.Entries.Values)
			{
				// Entry IDs are the numeric strings written by CreateMenu, so int.Parse is given
				// the entry's ID. License restrictions are fetched again for each entry.
				GetTileInfoDelegate tileStateDelegate = MenuManager.GetTileStateDelegate(entry.Name, new int?(int.Parse(entry.ID)), user, LicenseRestrictions.GetLicenseRestrictions(), true);
				if (tileStateDelegate != null)
				{
					entry.State = tileStateDelegate();
				}
				// Starts with no scope flags and is only reassigned by the scope-dependent cases
				// below.
				ScopeTypes? permissionScope = 0;
				bool hasWideScope = false;
				switch (entry.Name)
				{
					case "Home":
					{
						entry.Header = string.Format(StringTable.DASHBOARD_TITLE, user.UserInfo.FullName);
						continue;
					}
					case "Personal":
					{
						entry.Text = user.UserInfo.FullName;
						continue;
					}
					case "PolicyAlerts.aspx":
					{
						permissionScope = RoleManager.GetPermissionScope(user.UserInfo, PermissionTypes.ViewPolicy);
						// A scope that includes the tenant or system flag counts as wide and gets
						// the general icon and text. Otherwise the "me" variants are used.
						hasWideScope = permissionScope.HasValue && (permissionScope.Value & (ScopeTypes.Tenant | ScopeTypes.System)) > 0;
						entry.Icon = (hasWideScope ? "alert_policy" : "certificate");
						entry.Text = (hasWideScope ? StringTable.DASHBOARD_ALERTS_POLICIES : StringTable.DASHBOARD_ALERTS_POLICIES_ME);
						continue;
					}
					case "ServiceTeams.aspx":
					{
						permissionScope = RoleManager.GetPermissionScope(user.UserInfo, PermissionTypes.EditTeam);
						// Example: an EditTeam scope of Team | Owner contains neither Tenant nor
						// System, so the "me" text is shown, while Team | Tenant yields the
						// general teams text.
						hasWideScope = permissionScope.HasValue && (permissionScope.Value & (ScopeTypes.Tenant | ScopeTypes.System)) > 0;
						entry.Text = (hasWideScope ? StringTable.DASHBOARD_TEAMS : StringTable.DASHBOARD_TEAMS_ME);
						continue;
					}
					case "RemoteActions.aspx":
					{
						// The label follows the ViewRemoteAction scope, while the menu table keeps
						// or removes this page by the EditRemoteAction requirement set.
						permissionScope = RoleManager.GetPermissionScope(user.UserInfo, PermissionTypes.ViewRemoteAction);
						hasWideScope = permissionScope.HasValue && (permissionScope.Value & (ScopeTypes.Tenant | ScopeTypes.System)) > 0;
						entry.Text = (hasWideScope ? StringTable.DASHBOARD_REMOTE_ACTIONS : StringTable.DASHBOARD_REMOTE_ACTIONS_ME);
						continue;
					}
					case "License.aspx":
					{
						// Sets both the menu text and the entry text, and points the URL at the
						// status view of the license page.
						entry.MenuText = (entry.Text = StringTable.MENU_LICENSE);
						entry.Url = "License.aspx?view=status";
						continue;
					}
					case "OnlineKB":
					{
						// Actions are JavaScript snippets that the client runs on its m_menu
						// object instead of following a URL.
						entry.Action = "m_menu.openKB();";
						continue;
					}
					case "Signl4Portal":
					{
						entry.Action = "m_menu.openSignl4Portal();";
						continue;
					}
					case "Signl4OnlineKB":
					{
						entry.Action = "m_menu.openSignl4KB();";
						continue;
					}
					case "About":
					{
						// The About entry opens a dialog. The target control's name goes into a
						// Blank.aspx URL, which is passed with a dialog name and two numeric
						// arguments to GetCompiledRequestUrl, and the result becomes the client
						// action.
						string aboutUrl = string.Format("Blank.aspx?control={0}", FundamentalBasePage.TargetControl.AboutDialog.ToString());
						object[] dialogArguments = new object[] { aboutUrl, "AboutDialog", 585, 314 };
						string action = WebIOHelper.GetInstance().GetCompiledRequestUrl("OpenAboutDialog", dialogArguments, true);
						entry.Action = action;
						continue;
					}
					case "ConfigUserAuthentication.aspx":
					{
						entry.MenuText = StringTable.MENU_USER_AUTHENTICATION_MENU;
						continue;
					}
					case "MyProfile":
					{
						// Subscription users edit their own record on the subscription users page
						// and other users on the users page. Both open tab 0, use the shared "me"
						// text and have an empty header.
						if (user.UserInfo.IsSubscriptionUser)
						{
							string subscriptionProfileUrl = "SubscriptionUsers.aspx?myprofile=1";
							subscriptionProfileUrl = WebIOHelper.GetInstance().AddRequestParamToExistingUrl(ReqParams.selectedTab, "0", subscriptionProfileUrl);
							SubscriptionProfileDataManager.HasContactAddress(user.ID);
							subscriptionProfileUrl = WebIOHelper.GetInstance().AddRequestParamToExistingUrl(ReqParams.action, "edit", subscriptionProfileUrl);
							subscriptionProfileUrl = WebIOHelper.GetInstance().AddRequestParamToExistingUrl(ReqParams.id, user.ID.ToString(), subscriptionProfileUrl);
							entry.Url = subscriptionProfileUrl;
							entry.Text = StringTable.DASHBOARD_PROFILES_ME;
							entry.Header = string.Empty;
						}
						else
						{
							string userProfileUrl = string.Format("Users.aspx?action=edit&id={0}&myprofile=1", user.ID);
							userProfileUrl = WebIOHelper.GetInstance().AddRequestParamToExistingUrl(ReqParams.selectedTab, "0", userProfileUrl);
							entry.Url = userProfileUrl;
							entry.Text = StringTable.DASHBOARD_PROFILES_ME;
							entry.Header = string.Empty;
						}
						continue;
					}
					case "MyNotificationFeeds":
					{
						// The feeds tab differs by account type: tab "2" on the subscription users
						// page and tab "4" on the users page. Both open sub-tab 1 in edit mode for
						// the user's own ID.
						string feedsUrl = (!user.UserInfo.IsSubscriptionUser ? "Users.aspx?myprofile=1" : "SubscriptionUsers.aspx?myprofile=1");
						feedsUrl = WebIOHelper.GetInstance().AddRequestParamToExistingUrl(ReqParams.selectedTab, (!user.UserInfo.IsSubscriptionUser ? "4" : "2"), feedsUrl);
						feedsUrl = WebIOHelper.GetInstance().AddRequestParamToExistingUrl(ReqParams.action, "edit", feedsUrl);
						feedsUrl = WebIOHelper.GetInstance().AddRequestParamToExistingUrl(ReqParams.id, user.ID.ToString(), feedsUrl);
						feedsUrl = WebIOHelper.GetInstance().AddRequestParamToExistingUrl(ReqParams.CUR_SUBTAB_ID, "1", feedsUrl);
						entry.Url = feedsUrl;
						continue;
					}
					case "AlertsOnOff":
					{
						entry.Action = "m_menu.toggleAlertsOnOff(this);";
						continue;
					}
					case "Logout":
					{
						entry.Action = "m_menu.logout(this);";
						continue;
					}
					case "Techblog":
					{
						entry.Action = "m_menu.openTechblog();";
						continue;
					}
					case "ForgotPassword.aspx":
					{
						// The password reset entry always opens its "ADInit" view.
						entry.Url = "ForgotPassword.aspx?View=ADInit";
						continue;
					}
				}
			}
		}

		/// <summary>
		/// Sets the Home header to the user's full name and the Personal text to that name, for
		/// entries whose name is not null.
		/// </summary>
		private static void SetMenuEntryRuntimeInfo(MMIdentity user, InfoMenu menu)
		{
			foreach (InfoMenuEntry entry in menu.Entries.Values)
			{
				string name = entry.Name;
				if (name != null)
				{
					if (name == "Home")
					{
						entry.Header = string.Format(StringTable.DASHBOARD_TITLE, user.UserInfo.FullName);
					}
					else if (name == "Personal")
					{
						entry.Text = user.UserInfo.FullName;
					}
				}
			}
		}

		/// <summary>
		/// Builds the full menu for the current identity, decorates it like GetMenu, and returns
		/// the items pinned to Home as shortcut descriptions. The info argument is not read; the
		/// current identity is used instead.
		/// </summary>
		public static List<InfoShortcutItem> GetShortcuts(UserInfo info)
		{
			MenuInfo menuInfo = MenuManager.GetMenuInfo();
			MMIdentity current = MMIdentity.Current;
			MenuUserRole menuForUser = MenuManager.GetMenuForUser(current, MMIdentity.Current.UserInfo);
			InfoMenu infoMenu = MenuManager.CreateMenu(menuInfo, menuForUser);
			MenuManager.SetProfileImageInMenu(infoMenu, current.ID);
			MenuManager.SetMenuItemSpecificInfo(current, infoMenu);
			MenuManager.SetMenuEntryRuntimeInfo(current, infoMenu);
			return MenuManager.CreateShortcutItems(infoMenu);
		}

		/// <summary>
		/// Selects the Main items listed among the Home item's children and sorts them by Order.
		/// Each one becomes a shortcut from its entry. State text wins over entry text when it is
		/// non-empty, and the custom icon wins when UseCustomIcon is set. Example: entry text
		/// "Users" with state text "12 users" shows "12 users".
		/// </summary>
		private static List<InfoShortcutItem> CreateShortcutItems(InfoMenu menu)
		{
			IOrderedEnumerable<InfoMenuUserItem> homeItems = 
				from i in menu.Main.UserItems.Values
				where menu.Home.Items.Any<string>((string e) => e == i.ItemId)
				orderby i.Order
				select i;
			List<InfoShortcutItem> infoShortcutItems = new List<InfoShortcutItem>();
			foreach (InfoMenuUserItem infoMenuUserItem in homeItems)
			{
				InfoMenuEntry infoMenuEntry;
				// Items whose entry is not in Entries are skipped rather than shown without text
				// or icon.
				menu.Entries.TryGetValue(infoMenuUserItem.EntryId, out infoMenuEntry);
				if (infoMenuEntry == null)
				{
					continue;
				}
				infoShortcutItems.Add(new InfoShortcutItem()
				{
					ItemId = infoMenuUserItem.ItemId,
					EntryId = infoMenuUserItem.EntryId,
					ParentId = infoMenuUserItem.ParentItemId,
					State = infoMenuEntry.State,
					Text = (infoMenuEntry.State == null || string.IsNullOrEmpty(infoMenuEntry.State.Text) ? infoMenuEntry.Text : infoMenuEntry.State.Text),
					UseCustomIcon = infoMenuEntry.UseCustomIcon,
					Icon = (infoMenuEntry.UseCustomIcon ? infoMenuEntry.CustomIcon : infoMenuEntry.Icon),
					JSAction = infoMenuEntry.Action,
					Url = infoMenuEntry.Url
				});
			}
			return infoShortcutItems;
		}

		/// <summary>
		/// Looks up the current user's shortcut container item and passes it, with the identity, to
		/// the update action. Every shortcut edit therefore targets the same container.
		/// </summary>
		private static bool PerformShortcutUpdate(MenuManager.GetMenuItemsDelegate action)
		{
			MMIdentity current = MMIdentity.Current;
			Evtaria.DataAccess.EA.Database.MenuItem shortcutMenuItem = MenuDataManager.GetShortcutMenuItem(current.UserInfo);
			return action(shortcutMenuItem, current);
		}

		/// <summary>
		/// Success means the data layer returned at least one item after the append.
		/// </summary>
		public static bool AppendToShortcuts(int nMenuUserItemID)
		{
			return MenuManager.PerformShortcutUpdate((Evtaria.DataAccess.EA.Database.MenuItem shortcutItem, MMIdentity user) => MenuDataManager.AppendToDashboard(shortcutItem.ID, nMenuUserItemID, user.UserInfo).Count > 0);
		}

		/// <summary>
		/// Success means the data layer returned at least one item after the removal.
		/// </summary>
		public static bool RemoveFromShortcuts(int nMenuUserItemID)
		{
			return MenuManager.PerformShortcutUpdate((Evtaria.DataAccess.EA.Database.MenuItem shortcutItem, MMIdentity user) => MenuDataManager.RemoveFromDashboard(shortcutItem.ID, nMenuUserItemID, user.UserInfo).Count > 0);
		}

		/// <summary>
		/// Both the old and the new index are forwarded to the data layer. Success means it
		/// returned at least one item.
		/// </summary>
		public static bool MoveToIndex(int nMenuUserItemID, int nOldIndex, int nNewIndex)
		{
			return MenuManager.PerformShortcutUpdate((Evtaria.DataAccess.EA.Database.MenuItem shortcutItem, MMIdentity user) => MenuDataManager.MoveToIndex(shortcutItem.ID, nMenuUserItemID, nOldIndex, nNewIndex, user.UserInfo).Count > 0);
		}

		/// <summary>
		/// One row of the permission table: a page or definition name, the permissions it needs,
		/// and how they are combined.
		/// </summary>
		private class MenuPermissionRequirement
		{
			public string Page
			{
				get;
				set;
			}

			public RequirementOperation Operation
			{
				get;
				set;
			}

			public PermissionRequirement[] RequiredPermissions
			{
				get;
				set;
			}

			public MenuPermissionRequirement()
			{
			}
		}

		/// <summary>
		/// Signature of the shortcut edits run by PerformShortcutUpdate. It receives the user's
		/// shortcut container item and the identity and reports whether the edit changed anything.
		/// </summary>
		private delegate bool GetMenuItemsDelegate(Evtaria.DataAccess.EA.Database.MenuItem shortcutItem, MMIdentity user);
	}
}
