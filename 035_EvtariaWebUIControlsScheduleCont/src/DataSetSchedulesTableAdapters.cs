using System;
using System.Data;
using System.Data.Odbc;

using Evtaria.Web.UI.Controls.ScheduleControl.Properties;

namespace Evtaria.Web.UI.Controls.ScheduleControl.DataSetSchedulesTableAdapters
{
    /// <summary>
    /// Reads and writes the schedule tables over ODBC, on the connection string of the schedule
    /// control's settings (MMXSPConnectionString). Every value goes in as a parameter.
    /// </summary>
    public abstract class ScheduleTableAdapter
    {
        protected OdbcCommand CreateCommand(OdbcConnection connection, string strSql, object[] aParams)
        {
            OdbcCommand cmd = new OdbcCommand(strSql, connection);
            foreach (object param in aParams)
                cmd.Parameters.Add(new OdbcParameter() { Value = param });
            return cmd;
        }

        protected T Fill<T>(T table, string strSql, params object[] aParams) where T : DataTable
        {
            using (OdbcConnection connection = new OdbcConnection(Settings.Default.MMXSPConnectionString))
            using (OdbcDataAdapter adapter = new OdbcDataAdapter(CreateCommand(connection, strSql, aParams)))
            {
                adapter.Fill(table);
            }
            return table;
        }

        protected int Execute(string strSql, params object[] aParams)
        {
            using (OdbcConnection connection = new OdbcConnection(Settings.Default.MMXSPConnectionString))
            {
                connection.Open();
                return CreateCommand(connection, strSql, aParams).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Null when the query gives no value.
        /// </summary>
        protected int? Count(string strSql, params object[] aParams)
        {
            using (OdbcConnection connection = new OdbcConnection(Settings.Default.MMXSPConnectionString))
            {
                connection.Open();
                object objResult = CreateCommand(connection, strSql, aParams).ExecuteScalar();
                if (objResult == null || objResult is DBNull)
                    return null;
                return Convert.ToInt32(objResult);
            }
        }

        /// <summary>
        /// "?, ?, ?" for each ID, to go into an IN list.
        /// </summary>
        protected static string Markers(int[] arrayIDs)
        {
            return String.Join(", ", Array.ConvertAll(arrayIDs, n => "?"));
        }

        protected static object[] Values(int[] arrayIDs)
        {
            return Array.ConvertAll(arrayIDs, n => (object)n);
        }
    }

    /// <summary>
    /// Duties of the schedule groups: one row per group account and duty time.
    /// </summary>
    public class MMGROUPSCHEDULESTableAdapter : ScheduleTableAdapter
    {
        /// <summary>
        /// Duties of the schedule that overlap the range, with the name, description and state of
        /// their group.
        /// </summary>
        public DataSetSchedules.MMGROUPSCHEDULESDataTable GetGroupDutyByRange(DateTime dtFrom, DateTime dtUntil, int nScheduleID)
        {
            return Fill(new DataSetSchedules.MMGROUPSCHEDULESDataTable(),
                "SELECT S.ID, S.GROUPID, S.SGROUPID, S.ACTIVE, S.RELATIONBEGIN, S.RELATIONEND, G.GROUPNAME, G.DESCRIPTION, G.ACTIVE AS GROUPACTIVE " +
                "FROM MMGROUPSCHEDULES S INNER JOIN MMGROUPS G ON G.ID = S.GROUPID " +
                "WHERE S.RELATIONEND > ? AND S.RELATIONBEGIN < ? AND S.SGROUPID = ? ORDER BY S.RELATIONBEGIN",
                dtFrom, dtUntil, nScheduleID);
        }

        public DataSetSchedules.MMGROUPSCHEDULESDataTable GetGroupDutyByID(int nID)
        {
            return Fill(new DataSetSchedules.MMGROUPSCHEDULESDataTable(),
                "SELECT ID, GROUPID, SGROUPID, ACTIVE, RELATIONBEGIN, RELATIONEND FROM MMGROUPSCHEDULES WHERE ID = ?", nID);
        }

        public int Insert(int nGroupID, int nScheduleID, int nActive, DateTime dtBegin, DateTime dtEnd)
        {
            return Execute("INSERT INTO MMGROUPSCHEDULES (GROUPID, SGROUPID, ACTIVE, RELATIONBEGIN, RELATIONEND) VALUES (?, ?, ?, ?, ?)",
                nGroupID, nScheduleID, nActive, dtBegin, dtEnd);
        }

        public int UpdateGroupDutyByID(int nGroupID, int nScheduleID, int nActive, DateTime dtBegin, DateTime dtEnd, int nID)
        {
            return Execute("UPDATE MMGROUPSCHEDULES SET GROUPID = ?, SGROUPID = ?, ACTIVE = ?, RELATIONBEGIN = ?, RELATIONEND = ? WHERE ID = ?",
                nGroupID, nScheduleID, nActive, dtBegin, dtEnd, nID);
        }

        public int? GetGroupDutyCountByAccountID(int nGroupID)
        {
            return Count("SELECT COUNT(*) FROM MMGROUPSCHEDULES WHERE GROUPID = ?", nGroupID);
        }

        public int? GetGroupDutyCountByAccountIDs(int[] arrayGroupIDs)
        {
            return Count("SELECT COUNT(*) FROM MMGROUPSCHEDULES WHERE GROUPID IN (" + Markers(arrayGroupIDs) + ")", Values(arrayGroupIDs));
        }

        public int DeleteGroupDutiesByAccountID(int nGroupID)
        {
            return Execute("DELETE FROM MMGROUPSCHEDULES WHERE GROUPID = ?", nGroupID);
        }
    }

    /// <summary>
    /// Duties of the escalation schedules: one row per escalation and duty time.
    /// </summary>
    public class MMESCSCHEDULESTableAdapter : ScheduleTableAdapter
    {
        public DataSetSchedules.MMESCSCHEDULESDataTable GetEscDutyByRange(DateTime dtFrom, DateTime dtUntil, int nScheduleID)
        {
            return Fill(new DataSetSchedules.MMESCSCHEDULESDataTable(),
                "SELECT S.ID, S.ESCGROUPID, S.ESCSGROUPID, S.ACTIVE, S.RELATIONBEGIN, S.RELATIONEND, E.ESCGROUP, E.DESCRIPTION, E.ACTIVE AS GROUPACTIVE " +
                "FROM MMESCSCHEDULES S INNER JOIN MMESCGROUPS E ON E.ID = S.ESCGROUPID " +
                "WHERE S.RELATIONEND > ? AND S.RELATIONBEGIN < ? AND S.ESCSGROUPID = ? ORDER BY S.RELATIONBEGIN",
                dtFrom, dtUntil, nScheduleID);
        }

        public DataSetSchedules.MMESCSCHEDULESDataTable GetEscDutyByID(int nID)
        {
            return Fill(new DataSetSchedules.MMESCSCHEDULESDataTable(),
                "SELECT ID, ESCGROUPID, ESCSGROUPID, ACTIVE, RELATIONBEGIN, RELATIONEND FROM MMESCSCHEDULES WHERE ID = ?", nID);
        }

        public int Insert(int nEscalationID, int nScheduleID, int nActive, DateTime dtBegin, DateTime dtEnd)
        {
            return Execute("INSERT INTO MMESCSCHEDULES (ESCGROUPID, ESCSGROUPID, ACTIVE, RELATIONBEGIN, RELATIONEND) VALUES (?, ?, ?, ?, ?)",
                nEscalationID, nScheduleID, nActive, dtBegin, dtEnd);
        }

        public int UpdateEscDutyByID(int nEscalationID, int nScheduleID, int nActive, DateTime dtBegin, DateTime dtEnd, int nID)
        {
            return Execute("UPDATE MMESCSCHEDULES SET ESCGROUPID = ?, ESCSGROUPID = ?, ACTIVE = ?, RELATIONBEGIN = ?, RELATIONEND = ? WHERE ID = ?",
                nEscalationID, nScheduleID, nActive, dtBegin, dtEnd, nID);
        }

        public int? GetEscDutyCountByAccountID(int nEscalationID)
        {
            return Count("SELECT COUNT(*) FROM MMESCSCHEDULES WHERE ESCGROUPID = ?", nEscalationID);
        }

        public int? GetEscDutyCountByAccountIDs(int[] arrayEscalationIDs)
        {
            return Count("SELECT COUNT(*) FROM MMESCSCHEDULES WHERE ESCGROUPID IN (" + Markers(arrayEscalationIDs) + ")", Values(arrayEscalationIDs));
        }

        public int DeleteEscDutiesByAccountID(int nEscalationID)
        {
            return Execute("DELETE FROM MMESCSCHEDULES WHERE ESCGROUPID = ?", nEscalationID);
        }
    }

    public class MMGROUPSTableAdapter : ScheduleTableAdapter
    {
        public DataSetSchedules.MMGROUPSDataTable GetGroups()
        {
            return Fill(new DataSetSchedules.MMGROUPSDataTable(), "SELECT ID, GROUPNAME, DESCRIPTION FROM MMGROUPS ORDER BY GROUPNAME");
        }
    }

    public class MMESCGROUPSTableAdapter : ScheduleTableAdapter
    {
        public DataSetSchedules.MMESCGROUPSDataTable GetEscalations()
        {
            return Fill(new DataSetSchedules.MMESCGROUPSDataTable(), "SELECT ID, ESCGROUP, DESCRIPTION FROM MMESCGROUPS ORDER BY ESCGROUP");
        }
    }

    public class MMHOLIDAYSTableAdapter : ScheduleTableAdapter
    {
        private const string SELECT_HOLIDAYS = "SELECT ID, NAME, DESCRIPTION, ACTIVE, HOLIDAYBEGIN, HOLIDAYEND, PERMANENT FROM MMHOLIDAYS ";

        /// <summary>
        /// Holidays beginning or ending within the range or covering it, and all permanent ones
        /// (their day recurs every year; the caller matches it against the range).
        /// </summary>
        public DataSetSchedules.MMHOLIDAYSDataTable GetHolidaysInRange(DateTime dtBeginFrom, DateTime dtBeginUntil, DateTime dtEndFrom, DateTime dtEndUntil)
        {
            return Fill(new DataSetSchedules.MMHOLIDAYSDataTable(),
                SELECT_HOLIDAYS + "WHERE (HOLIDAYBEGIN BETWEEN ? AND ?) OR (HOLIDAYEND BETWEEN ? AND ?) OR (HOLIDAYBEGIN <= ? AND HOLIDAYEND >= ?) OR PERMANENT = 1",
                dtBeginFrom, dtBeginUntil, dtEndFrom, dtEndUntil, dtBeginFrom, dtEndUntil);
        }

        /// <summary>
        /// lRecordStart is the zero-based offset of the first holiday, in order of their begin.
        /// </summary>
        public DataSetSchedules.MMHOLIDAYSDataTable GetHolidaysPaged(long lRecordStart, long lRecordCount)
        {
            return Fill(new DataSetSchedules.MMHOLIDAYSDataTable(),
                SELECT_HOLIDAYS + "ORDER BY HOLIDAYBEGIN, ID OFFSET ? ROWS FETCH NEXT ? ROWS ONLY", lRecordStart, lRecordCount);
        }

        public DataSetSchedules.MMHOLIDAYSDataTable GetHolidayByID(int nID)
        {
            return Fill(new DataSetSchedules.MMHOLIDAYSDataTable(), SELECT_HOLIDAYS + "WHERE ID = ?", nID);
        }

        public int? GetHolidayCount()
        {
            return Count("SELECT COUNT(*) FROM MMHOLIDAYS");
        }

        public int Insert(string strName, string strDescription, int nActive, DateTime dtBegin, DateTime dtEnd, int nPermanent)
        {
            return Execute("INSERT INTO MMHOLIDAYS (NAME, DESCRIPTION, ACTIVE, HOLIDAYBEGIN, HOLIDAYEND, PERMANENT) VALUES (?, ?, ?, ?, ?, ?)",
                strName, strDescription, nActive, dtBegin, dtEnd, nPermanent);
        }

        public int UpdateHolidayByID(string strName, string strDescription, int nActive, DateTime dtBegin, DateTime dtEnd, int nPermanent, int nID)
        {
            return Execute("UPDATE MMHOLIDAYS SET NAME = ?, DESCRIPTION = ?, ACTIVE = ?, HOLIDAYBEGIN = ?, HOLIDAYEND = ?, PERMANENT = ? WHERE ID = ?",
                strName, strDescription, nActive, dtBegin, dtEnd, nPermanent, nID);
        }

        public int DeleteHolidays(int[] arrayIDs)
        {
            return Execute("DELETE FROM MMHOLIDAYS WHERE ID IN (" + Markers(arrayIDs) + ")", Values(arrayIDs));
        }
    }

    /// <summary>
    /// Number of duties of a schedule that overlap a range.
    /// </summary>
    public class DUTYCOUNTSTableAdapter : ScheduleTableAdapter
    {
        public int? GetExistingGroupDutyCountInRange(DateTime dtFrom, DateTime dtUntil, int nScheduleID)
        {
            return Count("SELECT COUNT(*) FROM MMGROUPSCHEDULES WHERE RELATIONEND > ? AND RELATIONBEGIN < ? AND SGROUPID = ?", dtFrom, dtUntil, nScheduleID);
        }

        public int? GetExistingEscDutyCountInRange(DateTime dtFrom, DateTime dtUntil, int nScheduleID)
        {
            return Count("SELECT COUNT(*) FROM MMESCSCHEDULES WHERE RELATIONEND > ? AND RELATIONBEGIN < ? AND ESCSGROUPID = ?", dtFrom, dtUntil, nScheduleID);
        }
    }
}
