/*
 * Provides two session-enabled script methods for team pages, each wrapping an internal handler in
 * the base class's `PerformWebMethodAction`. Name lookup checks the caller's EditTeam scope
 * itself. The holiday lookup passes EditTeam and any positive scope to the wrapper, and resolves
 * the team, then its on-call plan, then that plan's holidays for one year.
 */
using System;
using System.Linq;
using System.Web.Services;
using System.Web.Script.Services;
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.OnCall;
using Evtaria.DataAccess.EA.Teams;
using Evtaria.Models.AccessControl;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Web.UI.OnCall;
using Evtaria.Web.UI.Roles;
using Resources;

namespace Evtaria.Web.UI.Handlers
{
	[WebService(Namespace = "http://localhost")]
	[ScriptService]
	public class TeamsService : BaseWebService
	{
		[WebMethod(EnableSession = true)]
		[ScriptMethod]
		public PageMethodResult GetTeamNames(string strSearch)
		{
			return PerformWebMethodAction(() => OnGetTeamNames(strSearch), true);
		}

		internal PageMethodResult OnGetTeamNames(string strSearch)
		{
			MMIdentity identity = MMIdentity.Current;
			// Scope falls back to `ScopeTypes.No`. It is passed with the user's ID and global
			// admin flag to limit which team names are returned.
			ScopeTypes scopeType = RoleManager.GetPermissionScope(identity.UserInfo,
			                                                      PermissionTypes.EditTeam,
			                                                      ScopeTypes.No, false);

			var teamInfos = ServiceTeamDataManager.GetTeamNames(identity.ID, scopeType, identity.IsGlobalAdmin, strSearch,
			                                                    0, 20, false); //autocompletextender requires limit

			return new PageMethodResult{Status=PAGE_METHOD_STATUS_OK, Result=teamInfos, StatusDescription=String.Empty} ;
		}

		[WebMethod(EnableSession = true)]
		[ScriptMethod]
		public PageMethodResult GetTeamHolidays(string strTeamName, int nYear)
		{
			return PerformWebMethodAction(() => OnGetTeamHolidays(strTeamName, nYear), PermissionTypes.EditTeam, Evtaria.Web.UI.Roles.RoleManager.ANY_POSITIVE_SCOPE);
		}

		/// <summary>
		/// An empty name and a team without an on-call plan both return OK with no data. Only an
		/// unknown name, which gives ID 0, returns an error.
		/// </summary>
		internal PageMethodResult OnGetTeamHolidays(string strTeamName, int nYear)
		{
			// Get holidays
			if (String.IsNullOrEmpty(strTeamName))
				return new PageMethodResult(PageMethodStatusTypes.OK);

			var teamId = ServiceTeamDataManager.GetServiceTeamId(strTeamName);
			if (teamId == 0)
				return new PageMethodResult(PageMethodStatusTypes.Error, string.Format(UserMessages.ERROR_TEAM_NOT_FOUND, strTeamName));

			var planId = OnCallDataManager.GetPlanId(teamId);
			if (planId == 0)
				return new PageMethodResult(PageMethodStatusTypes.OK);

			// Passes only the holiday dates for the plan and year to
			// `DateTimeManager.ToDatesString`, and returns that string as the extra value of the
			// result.
			var holidays = DateTimeManager.ToDatesString(OnCallManager.GetHolidays(planId, nYear).Select(h => h.Holiday).ToList());
			return new PageMethodResult(PageMethodStatusTypes.OK, null, null, holidays);
		}
	}
}
