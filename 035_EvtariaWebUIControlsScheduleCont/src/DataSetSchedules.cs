using System;
using System.Data;

namespace Evtaria.Web.UI.Controls.ScheduleControl
{
    /// <summary>
    /// Typed tables of the schedule pages: duties of schedule groups and escalations, the groups
    /// and escalations themselves and the holidays. The adapters in DataSetSchedulesTableAdapters
    /// fill them.
    /// </summary>
    public partial class DataSetSchedules : DataSet
    {
        #region base classes

        public abstract class ScheduleDataTable : DataTable
        {
            protected ScheduleDataTable(string strTableName) : base(strTableName)
            {
            }

            protected abstract DataRow CreateRow(DataRowBuilder builder);

            public System.Collections.IEnumerator GetEnumerator()
            {
                return Rows.GetEnumerator();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return CreateRow(builder);
            }
        }

        public abstract class ScheduleDataRow : DataRow
        {
            protected ScheduleDataRow(DataRowBuilder builder) : base(builder)
            {
            }

            protected int GetInt(string strColumn)
            {
                return Convert.ToInt32(this[strColumn]);
            }

            protected DateTime GetDateTime(string strColumn)
            {
                return Convert.ToDateTime(this[strColumn]);
            }

            protected string GetString(string strColumn)
            {
                return IsNull(strColumn) ? "" : this[strColumn].ToString();
            }
        }

        #endregion

        #region MMGROUPSCHEDULES

        public class MMGROUPSCHEDULESDataTable : ScheduleDataTable
        {
            public MMGROUPSCHEDULESDataTable() : base("MMGROUPSCHEDULES") { }
            protected override Type GetRowType() { return typeof(MMGROUPSCHEDULESRow); }
            protected override DataRow CreateRow(DataRowBuilder builder) { return new MMGROUPSCHEDULESRow(builder); }
        }

        public class MMGROUPSCHEDULESRow : ScheduleDataRow
        {
            internal MMGROUPSCHEDULESRow(DataRowBuilder builder) : base(builder) { }
            public int GROUPID { get { return GetInt("GROUPID"); } }
            public int ACTIVE { get { return GetInt("ACTIVE"); } }
            public DateTime RELATIONBEGIN { get { return GetDateTime("RELATIONBEGIN"); } }
            public DateTime RELATIONEND { get { return GetDateTime("RELATIONEND"); } }
        }

        #endregion

        #region MMESCSCHEDULES

        public class MMESCSCHEDULESDataTable : ScheduleDataTable
        {
            public MMESCSCHEDULESDataTable() : base("MMESCSCHEDULES") { }
            protected override Type GetRowType() { return typeof(MMESCSCHEDULESRow); }
            protected override DataRow CreateRow(DataRowBuilder builder) { return new MMESCSCHEDULESRow(builder); }
        }

        public class MMESCSCHEDULESRow : ScheduleDataRow
        {
            internal MMESCSCHEDULESRow(DataRowBuilder builder) : base(builder) { }
            public int ESCGROUPID { get { return GetInt("ESCGROUPID"); } }
            public int ACTIVE { get { return GetInt("ACTIVE"); } }
            public DateTime RELATIONBEGIN { get { return GetDateTime("RELATIONBEGIN"); } }
            public DateTime RELATIONEND { get { return GetDateTime("RELATIONEND"); } }
        }

        #endregion

        #region MMGROUPS

        public class MMGROUPSDataTable : ScheduleDataTable
        {
            public MMGROUPSDataTable() : base("MMGROUPS") { }
            protected override Type GetRowType() { return typeof(MMGROUPSRow); }
            protected override DataRow CreateRow(DataRowBuilder builder) { return new MMGROUPSRow(builder); }
        }

        public class MMGROUPSRow : ScheduleDataRow
        {
            internal MMGROUPSRow(DataRowBuilder builder) : base(builder) { }
            public int ID { get { return GetInt("ID"); } }
            public string GROUPNAME { get { return GetString("GROUPNAME"); } }
            public string DESCRIPTION { get { return GetString("DESCRIPTION"); } }
        }

        #endregion

        #region MMESCGROUPS

        public class MMESCGROUPSDataTable : ScheduleDataTable
        {
            public MMESCGROUPSDataTable() : base("MMESCGROUPS") { }
            protected override Type GetRowType() { return typeof(MMESCGROUPSRow); }
            protected override DataRow CreateRow(DataRowBuilder builder) { return new MMESCGROUPSRow(builder); }
        }

        public class MMESCGROUPSRow : ScheduleDataRow
        {
            internal MMESCGROUPSRow(DataRowBuilder builder) : base(builder) { }
            public int ID { get { return GetInt("ID"); } }
            public string ESCGROUP { get { return GetString("ESCGROUP"); } }
            public string DESCRIPTION { get { return GetString("DESCRIPTION"); } }
        }

        #endregion

        #region MMHOLIDAYS

        public class MMHOLIDAYSDataTable : ScheduleDataTable
        {
            public MMHOLIDAYSDataTable() : base("MMHOLIDAYS") { }
            protected override Type GetRowType() { return typeof(MMHOLIDAYSRow); }
            protected override DataRow CreateRow(DataRowBuilder builder) { return new MMHOLIDAYSRow(builder); }
        }

        public class MMHOLIDAYSRow : ScheduleDataRow
        {
            internal MMHOLIDAYSRow(DataRowBuilder builder) : base(builder) { }
            public int ID { get { return GetInt("ID"); } }
            public string NAME { get { return GetString("NAME"); } }
            public string DESCRIPTION { get { return GetString("DESCRIPTION"); } }
            public int ACTIVE { get { return GetInt("ACTIVE"); } }
            public DateTime HOLIDAYBEGIN { get { return GetDateTime("HOLIDAYBEGIN"); } }
            public DateTime HOLIDAYEND { get { return GetDateTime("HOLIDAYEND"); } }
            public int PERMANENT { get { return GetInt("PERMANENT"); } }
        }

        #endregion
    }
}
