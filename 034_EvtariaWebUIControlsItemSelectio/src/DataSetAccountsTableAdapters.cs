namespace Evtaria.Web.UI.Controls.ItemSelectionControl.DataSetAccountsTableAdapters
{
    using System.Configuration;
    using System.Data;
    using System.Data.Odbc;

    using Evtaria.Database;

    /// <summary>
    /// Reads the schedule tables over ODBC, on the portal's connection string
    /// (ConnectionStringMMXSPODBC of the web configuration).
    /// </summary>
    public abstract class AccountsTableAdapter
    {
        protected T Fill<T>(T table, string strSql) where T : DataTable
        {
            DatabaseHelper database = new DatabaseHelper(ConfigurationManager.ConnectionStrings["ConnectionStringMMXSPODBC"].ConnectionString);
            OdbcCommand command = new OdbcCommand(strSql);

            try
            {
                using (OdbcDataReader reader = database.ExecuteSQLQuery(command, true))
                {
                    table.Load(reader);
                }
            }
            finally
            {
                command.Connection.Close();
            }

            return table;
        }
    }

    public class MMSGROUPSTableAdapter : AccountsTableAdapter
    {
        public DataSetAccounts.MMSGROUPSDataTable GetScheduleGroups()
        {
            return Fill(new DataSetAccounts.MMSGROUPSDataTable(), "SELECT ID, SGROUP FROM MMSGROUPS");
        }
    }

    public class MMESCSGROUPSTableAdapter : AccountsTableAdapter
    {
        public DataSetAccounts.MMESCSGROUPSDataTable GetScheduleEscalations()
        {
            return Fill(new DataSetAccounts.MMESCSGROUPSDataTable(), "SELECT ID, ESCSGROUP FROM MMESCSGROUPS");
        }
    }
}
