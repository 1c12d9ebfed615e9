/*
 * Models group and escalation schedules along with the classes that hold and display them.
 * Schedule.Parse builds a Schedule from a row of a typed group or escalation table and records
 * which kind it is through ScheduleType. ScheduleComparer orders schedules by name. The two data
 * handlers each own an ODBC adapter, paging parameters and one typed table, which they expose as a
 * plain DataTable. ScheduleConverter turns a ScheduleType into an icon or a text control for the
 * page.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.Odbc;
using System.Collections.Generic;

using Evtaria.Database;
using static EAPortal.Data.MMEA;

namespace Evtaria.Web.UI
{
public class Schedule
{
	#region member Region

	/// <summary>
	/// A new Schedule has ID -1, an empty name and description, and is active; its type is
	/// GroupSchedule because the enum field starts at 0.
	/// </summary>
	private int m_nID = -1;
	private string m_strName = "";
	private string m_strDescription = "";
	private bool m_bActive = true;
	private ScheduleType m_Type;
	

	#endregion

	#region Properties Region

	public int ID
	{
		get
		{
			return m_nID;
		}
		set
		{
			m_nID = value;			
		}
	}
	public string Name
	{
		get
		{
			return m_strName;
		}
		set
		{
			m_strName = value;			
		}
	}
	public string Description
	{
		get
		{
			return m_strDescription;
		}
		set
		{
			m_strDescription = value;			
		}
	}
	public bool Active
	{
		get
		{
			return m_bActive;
		}
		set
		{
			m_bActive = value;			
		}
	}
	public ScheduleType Type
	{
		get
		{
			return m_Type;
		}
		set
		{
			m_Type = value;
		}
	}

	#endregion

	#region Constructor Region

	public Schedule()
    {
    }

    public Schedule(int nID, string strName,string strDescription, bool bIsActive, ScheduleType type)
    {
		m_nID = nID;
		m_strName = strName;
		m_strDescription = strDescription;
		m_bActive = bIsActive;
		m_Type = type;
    }

	#endregion

	#region Public variables
	/// <summary>
	/// GroupSchedule is 0 and EscSchedule implicitly takes 1; the converter treats every value
	/// other than GroupSchedule as an escalation schedule.
	/// </summary>
	public enum ScheduleType
	{
		GroupSchedule = 0,
		EscSchedule
	}
	
	#endregion

	#region Public Methodes

	/// <summary>
	/// returns a new Schedule object 
	/// if table rows count is > 0
	/// </summary>
	/// <param name="table">DataSet table</param>
	/// <returns></returns>
	public static Schedule Parse(MMSGROUPSDataTable table)
	{
		// Only the first row is parsed; further rows are ignored, and an empty table gives null.
		if (table.Rows.Count > 0)
		{
			return Parse(table[0]);
		}

		// no rows in data table
		return null;
	}

	/// <summary>
	/// returns a new Schedule object 
	/// if table rows count is > 0
	/// </summary>
	/// <param name="table">DataSet table</param>
	/// <returns></returns>
	public static Schedule Parse(MMESCSGROUPSDataTable table)
	{
		if (table.Rows.Count > 0)
		{
			return Parse(table[0]);
		}

		// no rows in data table
		return null;
	}
	/// <summary>
	/// returns a new Schedule object 
	/// from the specified DataTable row
	/// </summary>
	/// <param name="row">a DataTable row</param>
	/// <returns></returns>
	public static Schedule Parse(MMSGROUPSRow row)
	{
		Schedule schedule = new Schedule();

		schedule.ID = row.ID;
		// The row type alone fixes the schedule type; the escalation overload sets EscSchedule and
		// reads its name from ESCSGROUP instead of SGROUP.
		schedule.Type = ScheduleType.GroupSchedule;
		schedule.Name = row.SGROUP;
		// A null DESCRIPTION becomes an empty string, so Description is never null when set
		// through this path.
		schedule.Description = ((row.IsDESCRIPTIONNull()) ? "" : row.DESCRIPTION.ToString());
		// Active is true only when SGROUPACTIVE reads exactly "1", and it is false whenever
		// SGROUPACTIVE is null.
		schedule.Active = ((row.IsNull("SGROUPACTIVE")) ? false : (row.SGROUPACTIVE.ToString().Equals("1") ? true : false));
		return schedule;
	}

	/// <summary>
	/// returns a new Schedule object 
	/// from the specified DataTable row
	/// </summary>
	/// <param name="row">a DataTable row</param>
	/// <returns></returns>
	public static Schedule Parse(MMESCSGROUPSRow row)
	{
		Schedule schedule = new Schedule();

		schedule.ID = row.ID;
		schedule.Type = ScheduleType.EscSchedule;
		schedule.Name = row.ESCSGROUP;
		schedule.Description = ((row.IsDESCRIPTIONNull()) ? "" : row.DESCRIPTION.ToString());
		// Same rule as for group schedules: a null SGROUPACTIVE forces Active to false.
		schedule.Active = ((row.IsNull("SGROUPACTIVE")) ? false : (row.SGROUPACTIVE.ToString().Equals("1") ? true : false));
		return schedule;
	}

    #endregion
}

public class ScheduleComparer : IComparer<Schedule>
{
	#region IComparer<Schedule> Members

	public int Compare(Schedule s1, Schedule s2)
	{
		// Culture-sensitive comparison by Name only; two schedules with equal names compare as 0
		// whatever their type, and a null Name on s1 throws NullReferenceException.
		return s1.Name.CompareTo(s2.Name);
	}

	#endregion
}

/// <summary>
/// Holds an ODBC adapter, paging parameters and a typed group schedule table, each created once per
/// handler instance; GetDataTable returns that same table instance, so rows put into
/// DataTableGroupSchedule are visible through it.
/// </summary>
public class ScheduleGroupDataHandler : IDataHandler
{
	#region member Region

	private System.Data.Odbc.OdbcDataAdapter m_DataAdpter = new OdbcDataAdapter();

	private PagedDBQueryParams m_PagedQueryParams = new PagedDBQueryParams();

	private MMSGROUPSDataTable m_DataTableGroupSchedule = new MMSGROUPSDataTable();

	#endregion

	#region Properties Region

	public System.Data.Odbc.OdbcDataAdapter DataAdpter
	{
		get
		{
			return m_DataAdpter;
		}
	}

	public PagedDBQueryParams PagedQueryParams
	{
		get
		{
			return m_PagedQueryParams;
		}
	}

	public MMSGROUPSDataTable DataTableGroupSchedule
	{
		get
		{
			return m_DataTableGroupSchedule;
		}
	}

	#endregion

	#region public Methode

	public System.Data.DataTable GetDataTable()
	{
		return m_DataTableGroupSchedule;
	}

	#endregion
}

/// <summary>
/// Counterpart of ScheduleGroupDataHandler for escalation schedules, exposing the MMESCSGROUPS
/// table through GetDataTable.
/// </summary>
public class ScheduleEscDataHandler : IDataHandler
{
	#region member Region

	private System.Data.Odbc.OdbcDataAdapter m_DataAdpter = new OdbcDataAdapter();

	private PagedDBQueryParams m_PagedQueryParams = new PagedDBQueryParams();

	private MMESCSGROUPSDataTable m_DataTableEscSchedule = new MMESCSGROUPSDataTable();

	#endregion

	#region Properties Region

	public System.Data.Odbc.OdbcDataAdapter DataAdpter
	{
		get
		{
			return m_DataAdpter;
		}
	}

	public PagedDBQueryParams PagedQueryParams
	{
		get
		{
			return m_PagedQueryParams;
		}
	}

	public MMESCSGROUPSDataTable DataTableEscSchedule
	{
		get
		{
			return m_DataTableEscSchedule;
		}
	}

	#endregion

	#region public Methode

	public System.Data.DataTable GetDataTable()
	{
		return m_DataTableEscSchedule;
	}

	#endregion
}

public class ScheduleConverter : BaseConverter
{
	#region Public Methodes

	/// <summary>
	/// Builds a fresh Image on each call; GroupSchedule gets the group calendar icon and tooltip,
	/// and every other value gets the escalation ones.
	/// </summary>
	public Image GetScheduleTypeIcon(Schedule.ScheduleType type)
	{
		Image scheduleTypeImage = new Image();
		if (type == Schedule.ScheduleType.GroupSchedule)
		{
			scheduleTypeImage.ImageUrl = "~/images/Schedules/calendar_group.png";
			scheduleTypeImage.ToolTip = Resources.StringTable.SCHEDULE_GROUP;
		}
		else
		{
			scheduleTypeImage.ImageUrl = "~/images/Schedules/calendar_users_into.png";
			scheduleTypeImage.ToolTip = Resources.StringTable.SCHEDULE_ESCALATION;
		}

		return scheduleTypeImage;
	}

	/// <summary>
	/// The text follows the same two-way split as the icon and uses the same string resources as
	/// its tooltip.
	/// </summary>
	public LiteralControl GetScheduleTypeText(Schedule.ScheduleType type)
	{
		if (type == Schedule.ScheduleType.GroupSchedule)
		{
			return new System.Web.UI.LiteralControl(Resources.StringTable.SCHEDULE_GROUP);
		}
		else
		{
			return new System.Web.UI.LiteralControl(Resources.StringTable.SCHEDULE_ESCALATION);
		}
	}

	#endregion
}
}
