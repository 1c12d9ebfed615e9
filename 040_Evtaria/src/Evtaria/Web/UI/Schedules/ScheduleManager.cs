using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Models.Schedules;
using Evtaria.DataAccess.EA.Schedules;
using Evtaria.Models.Profiles;
using Evtaria.Models.AccessControl;
using Evtaria.Web.UI.Roles;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.Common.Definitions.EnterpriseAlert;

namespace Evtaria.Web.UI.Schedules
{
	public static class ScheduleManager
	{
		public static ScheduleData GetScheduleData( int? nScheduleId )
		{
			ScheduleInfo schedule;
			// Null and -1 both mean a new schedule, and give an empty record with ID -1.
			if( !nScheduleId.HasValue || nScheduleId.Value == -1 )
			{
				schedule	= new ScheduleData();
				schedule.ID	= -1;
			}
			else
			{
				schedule = ScheduleDataManager.GetSchedule( nScheduleId.Value );
			}

			return ScheduleData.CreateFromScheduleInfo( schedule );
		}

		public static List<ScheduleData> GetSchedules( UserInfo userInfo, string strSearchText )
		{
			var schedules		= new List<ScheduleInfo>();
			var permissionScope	= RoleManager.GetPermissionScope( userInfo, PermissionTypes.EditSchedule );
			// A user without a ManageSchedules scope gets an empty list rather than an error.
			if( permissionScope != null )
				schedules = ScheduleDataManager.GetSchedules( userInfo.Id, permissionScope.Value, userInfo.IsGlobalAdmin(), strSearchText ).ToList();

			return ScheduleData.CreateFromScheduleInfos( schedules).OrderBy( i => i.Name ).ToList();
		}

		public static IEnumerable<ScheduleTeamInfo> GetAvailableTeams( int userId, ScopeTypes scope, bool isGSA, int scheduleId, int[] tenantIds, bool includeGSATeams )
		{
			return ScheduleDataManager.GetAvailableTeams( userId, scope, isGSA, scheduleId, tenantIds, includeGSATeams );
		}

		public static bool DeleteSchedules( int[] scheduleIds )
		{
			return ScheduleDataManager.DeleteSchedules( scheduleIds.ToList() );
		}

		public static bool ScheduleNameExists( string strScheduleName )
		{
			return ScheduleDataManager.GetSchedule( strScheduleName ) != null;
		}

		public static void UpdateScheduleData( ScheduleData scheduleData )
		{
			ScheduleDataManager.SaveScheduleChanges( scheduleData.ID, scheduleData.Name, scheduleData.Description );

			// Tenants are only reassigned for a global admin and when TenantIds was supplied; null
			// keeps the current links.
			if( MMIdentity.Current.IsGlobalAdmin && scheduleData.TenantIds!=null )
			{
				TenantDataManager.SetTenantsOfEntity( scheduleData.ID, EntityTypes.Schedule, scheduleData.TenantIds );
			}
		}

		public static int CreateNewSchedule( ScheduleData scheduleData )
		{
			var scheduleId	= ScheduleDataManager.SaveNewSchedule( scheduleData.Name, scheduleData.Description );
			// Unlike the update, any caller who passes TenantIds sets the tenants of a new
			// schedule.
			if( scheduleData.TenantIds != null )
			{
				TenantDataManager.SetTenantsOfEntity( scheduleId, EntityTypes.Schedule, scheduleData.TenantIds );
			}

			return scheduleId;
		}
		
		public static IEnumerable<ScheduleShiftData> GetShiftsByScheduleId( int managerId, ScopeTypes scope, bool isGSA, int scheduleId, int[] tenantIds, bool includeGSATeams, DateTime dateStart, DateTime dateEnd )
		{
			return ScheduleDataManager.GetShiftsByScheduleId( managerId, scope, isGSA, scheduleId, tenantIds, includeGSATeams, dateStart, dateEnd );
		}


		/// <summary>
		/// Copies the shifts between start and end (display time) to pasteAt, numberOfCopies times,
		/// each copy placed right after the previous one, and first trims existing shifts that
		/// overlap each target range.
		/// </summary>
		public static IEnumerable<ScheduleShiftData> CopyShiftsByScheduleId( DateTimeManager dtManager, int managerId, ScopeTypes scope, bool isGSA, int scheduleId, int[] tenantIds, bool includeGSATeams, DateTime start, DateTime end, DateTime pasteAt, int numberOfCopies = 1 )
		{
			DateTime startUtc		= dtManager.ToNextValidUtcTime( start );
			DateTime endUtc			= dtManager.ToPrevValidUtcTime( end );
			pasteAt					= pasteAt.Date;
			// Length of the source range in whole days, rounded up, used as the step between
			// copies; for example 1.5 days gives 2.
			int nStartDaysOffset	= (int)Math.Ceiling( ( end - start ).TotalDays );
			var shifts				= GetShiftsByScheduleId( managerId, scope, isGSA, scheduleId, tenantIds, includeGSATeams, startUtc, endUtc );

			//cut shifts at boundaries
			foreach( var shift in shifts.Where( s => s.Start < startUtc )) shift.Start = startUtc;
			foreach( var shift in shifts.Where( s => s.End > endUtc ) ) shift.End = endUtc;
			// ToList fixes the trimmed set, so the time zone conversion below and every copy pass
			// work on the same objects.
			shifts = shifts.Where( s => s.End > s.Start ).ToList();

			//back to display time zone
			shifts = shifts.Select( shift =>
			{
				shift.Start = dtManager.ToDisplayTime( shift.Start );
				shift.End = dtManager.ToDisplayTime( shift.End );
				return shift;
			} ).ToList();

			List<ScheduleShiftData> newShifts = new List<ScheduleShiftData>();
			for( int nCopyIndex=0; nCopyIndex < numberOfCopies; ++nCopyIndex )
			{
				// For example start Mon 08:00, end Wed 08:00 and pasteAt Fri gives an offset of 2
				// and a newEnd of Sun 08:00.
				DateTime newEnd = pasteAt.AddDays( nStartDaysOffset ) + new TimeSpan( end.Hour, end.Minute, 0 );

				//drag in day (24 hours) results between pasteAt and pasteAt + 24 hours
				if( ( start - start.Date ) < ( end - end.Date ) )
				{
					newEnd -= TimeSpan.FromDays( 1 );
				}


				//edit shift(s) overlapping the start of new shift(s)
				ScheduleDataManager.EditOverlappingShifts( new ScheduleShiftData
				{
					Id			= 0,
					ScheduleId	= scheduleId,
					Start		= dtManager.ToNextValidUtcTime( pasteAt + new TimeSpan( start.Hour, start.Minute, 0 ) ),
					End			= dtManager.ToPrevValidUtcTime( newEnd )
				} );

				//add new shifts
				foreach( ScheduleShiftData shift in shifts )
				{
					newShifts.Add( new ScheduleShiftData()
					{
						IsActive		= true,
						ScheduleId		= scheduleId,
						TeamId			= shift.TeamId,
						Start			= dtManager.ToNextValidUtcTime( pasteAt + ( shift.Start.Date - start.Date ) + new TimeSpan( shift.Start.Hour, shift.Start.Minute, 0 ) ),
						End				= dtManager.ToPrevValidUtcTime( pasteAt + ( shift.End.Date - start.Date ) + new TimeSpan( shift.End.Hour, shift.End.Minute, 0 ) )
					} );
				}

				// The next copy starts one source length later, so the copies line up end to end.
				pasteAt = pasteAt.AddDays( nStartDaysOffset );
			}

			return ScheduleDataManager.InsertShifts( newShifts );
		}

		/// <summary>
		/// Return the shift records updated and expanded by valid shifts placed next to updated shift
		/// </summary>
		public static List<ScheduleShiftBasicInfo> UpdateScheduleShift( int shiftId, DateTime start, DateTime end, bool overlapsShifts )
		{
			return ScheduleDataManager.UpdateScheduleShift( shiftId, start, end, overlapsShifts );
		}

		/// <summary>
		/// Get updated record of a given shift (start or end extended to previous or next shift boundary, if any)
		/// </summary>
		public static ScheduleShiftData FillScheduleShift( int nShiftId, bool bUpToNext )
		{
			return ScheduleDataManager.FillScheduleShift( nShiftId, bUpToNext );
		}

		/// <summary>
		/// Create new shift record
		/// </summary>
		public static ScheduleShiftData CreateNewScheduleShift( int scheduleId, int teamId, DateTime start, DateTime end, bool overlapsShifts, bool bAutoSnap )
		{
			return ScheduleDataManager.CreateNewScheduleShift( scheduleId, teamId, start, end, overlapsShifts, bAutoSnap );
		}

		/// <summary>
		/// Deletes shift with id
		/// </summary>
		/// <param name="shiftId">Id of the shift to be deleted</param>
		/// <returns>Basic info of deleted shift</returns>
		public static ScheduleShiftBasicInfo DeleteScheduleShift( int shiftId )
		{
			return ScheduleDataManager.DeleteScheduleShift( shiftId );
		}

		/// <summary>
		/// Set team of a shift
		/// </summary>
		/// <param name="shiftId">Id of the shift to be edited</param>
		/// <param name="teamId">ID of the team this shift should be reassigned to</param>
		/// <returns>Updated shift record</returns>
		public static ScheduleShiftUpdateData ReassignScheduleShift( int shiftId, int teamId )
		{
			return ScheduleDataManager.ReassignScheduleShift( shiftId, teamId );
		}

		/// <summary>
		/// Exchange teams of to given shifts
		/// </summary>
		/// <param name="firstShiftId">Id of the first shift</param>
		/// <param name="secondShiftId">Id of the second shift</param>
		public static void SwapScheduleShifts( int firstShiftId, int secondShiftId )
		{
			ScheduleDataManager.SwapScheduleShifts( firstShiftId, secondShiftId );
		}
	}
}
