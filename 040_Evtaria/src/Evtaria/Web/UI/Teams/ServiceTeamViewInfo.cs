/*
 * Wraps a team for display together with one user's rights on it: the constructor keeps the team,
 * copies its fields into flat properties and asks the role layer whether the user may edit the
 * team and its on-call plan.
 */
using Evtaria.Models.Profiles;
using Evtaria.DataAccess.EA.Teams;
using Evtaria.Web.UI.Roles;
using Evtaria.Models.AccessControl;

namespace Evtaria.Web.UI.Teams
{
	public class ServiceTeamViewInfo
	{
		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="userInfo"></param>
		/// <param name="team"></param>
		public ServiceTeamViewInfo( UserInfo userInfo, ServiceTeam team )
		{
			Team						= team;
			// A null team throws here on team.ID; both rights are checked once, so later
			// permission changes do not update these flags.
			CanEdit						= RoleManager.HasEditTeamPermissions( userInfo , team.ID );
			CanEditPlan					= RoleManager.HasEditOnCallPermissions( userInfo, team.ID );
			// These are value snapshots: later changes to Team do not show here.
			AvailableMembers			= team.AvailableMembers;
			DistName					= team.DistName;
			GroupActive					= team.GroupActive;
			ID							= team.ID;
			IsActivated					= team.IsActivated;
			IsADSynchronized			= team.IsADSynchronized;
			Options						= team.Options;
			Role						= team.Role;
			ServiceTeamDescription		= team.ServiceTeamDescription;
			ServiceTeamName				= team.ServiceTeamName;
			TimeZoneID					= team.TimeZoneID;
			TotalMembers				= team.TotalMembers;
		}

		public ServiceTeam Team { get; set; }
		public int AvailableMembers { get; set; }
		public string DistName { get; set; }
		public int? GroupActive { get; set; }
		public int ID { get; set; }
		public bool IsActivated { get; set; }
		public bool IsADSynchronized { get; set; }
		public int Options { get; set; }
		public int? Role { get; set; }
		public string ServiceTeamDescription { get; set; }
		public string ServiceTeamName { get; set; }
		public string TimeZoneID { get; set; }
		public int TotalMembers { get; set; }
		public bool CanEdit { get; set; }
		public bool CanEditPlan { get; set; }
	}
}
