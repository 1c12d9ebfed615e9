namespace Evtaria.Web.UI.Controls.ItemSelectionControl
{
    using System.Data;

    /// <summary>
    /// Typed tables of the schedule accounts: the schedule groups and the escalation schedules. The
    /// adapters in DataSetAccountsTableAdapters fill them.
    /// </summary>
    public partial class DataSetAccounts : DataSet
    {
        public abstract class AccountsDataTable : DataTable
        {
            protected AccountsDataTable(string strTableName) : base(strTableName)
            {
            }

            public System.Collections.IEnumerator GetEnumerator()
            {
                return Rows.GetEnumerator();
            }
        }

        public class MMSGROUPSDataTable : AccountsDataTable
        {
            public MMSGROUPSDataTable() : base("MMSGROUPS") { }
            protected override System.Type GetRowType() { return typeof(MMSGROUPSRow); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new MMSGROUPSRow(builder); }
        }

        public class MMSGROUPSRow : DataRow
        {
            internal MMSGROUPSRow(DataRowBuilder builder) : base(builder) { }
            public string SGROUP { get { return (string)this["SGROUP"]; } }
        }

        public class MMESCSGROUPSDataTable : AccountsDataTable
        {
            public MMESCSGROUPSDataTable() : base("MMESCSGROUPS") { }
            protected override System.Type GetRowType() { return typeof(MMESCSGROUPSRow); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new MMESCSGROUPSRow(builder); }
        }

        public class MMESCSGROUPSRow : DataRow
        {
            internal MMESCSGROUPSRow(DataRowBuilder builder) : base(builder) { }
            public string ESCSGROUP { get { return (string)this["ESCSGROUP"]; } }
        }
    }
}
