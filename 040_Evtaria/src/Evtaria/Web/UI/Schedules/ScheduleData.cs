/*
 * Extends a schedule record with display and permission fields, and converts plain schedule
 * records into it one by one, in input order.
 */
using System.Collections.Generic;
using Evtaria.Models.Schedules;

namespace Evtaria.Web.UI.Schedules
{
	public class ScheduleData : ScheduleInfo
	{
		public int[] TenantIds { get; set; }

		public string Icon { get; set; }

		public string Url { get; set; }

		public ScheduleActions AllowedActions { get; set; }

		public bool CanEdit { get; set; }

		public bool CanCreate { get; set; }

		public static ScheduleData CreateFromScheduleInfo( ScheduleInfo schedule )
		{
			// Only ID, Name and Description are copied; Icon is fixed to "calendar" and every
			// other added field keeps its default.
			return new ScheduleData
			{
				ID				= schedule.ID,
				Name			= schedule.Name,
				Icon			= "calendar",
				Description		= schedule.Description,
				TenantIds		= null
			};
		}

		public static List<ScheduleData> CreateFromScheduleInfos( IEnumerable<ScheduleInfo> schedules )
		{
			var data = new List<ScheduleData>();
			foreach( var schedule in schedules )
			{
				data.Add( CreateFromScheduleInfo( schedule ) );
			}
			return data;
		}
	}
}
