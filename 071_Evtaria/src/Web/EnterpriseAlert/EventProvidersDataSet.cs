using System;
using System.Data;
using System.Data.Odbc;

namespace Evtaria.Web.EnterpriseAlert
{
    /// <summary>
    /// The event providers and their event parameters, as the table adapters fill them from the
    /// MMEA tables EventProviders and EventParameters.
    /// </summary>
    public class EventProvidersDataSet : DataSet
    {
        public EventProvidersDataTable EventProviders { get; } = new EventProvidersDataTable();
        public EventParametersDataTable EventParameters { get; } = new EventParametersDataTable();

        public EventProvidersDataSet()
        {
            Tables.Add(EventProviders);
            Tables.Add(EventParameters);
        }

        public class EventProvidersDataTable : DataTable
        {
            public EventProvidersDataTable() : base("EventProviders") { }

            public int Count { get { return Rows.Count; } }

            protected override Type GetRowType() { return typeof(EventProvidersRow); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new EventProvidersRow(builder); }
        }

        public class EventProvidersRow : DataRow
        {
            internal EventProvidersRow(DataRowBuilder builder) : base(builder) { }

            public int ID { get { return Convert.ToInt32(this["ID"]); } }
        }

        public class EventParametersDataTable : DataTable
        {
            public EventParametersDataTable() : base("EventParameters") { }

            public int Count { get { return Rows.Count; } }

            protected override Type GetRowType() { return typeof(EventParametersRow); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new EventParametersRow(builder); }
        }

        public class EventParametersRow : DataRow
        {
            internal EventParametersRow(DataRowBuilder builder) : base(builder) { }

            public string Name { get { return this["Name"] as string; } }
        }
    }
}

namespace Evtaria.Web.EnterpriseAlert.EventProvidersDataSetTableAdapters
{
    /// <summary>
    /// Runs the adapters' SQL over ODBC, with the module's database connection string.
    /// </summary>
    public abstract class TableAdapterBase
    {
        public OdbcConnection Connection { get; } = new OdbcConnection();

        protected void Fill(DataTable table, string strSql, params object[] aValues)
        {
            table.Clear();
            using (OdbcDataAdapter adapter = new OdbcDataAdapter(CreateCommand(strSql, aValues)))
            {
                adapter.Fill(table);
            }
        }

        protected int Execute(string strSql, params object[] aValues)
        {
            OdbcCommand command = CreateCommand(strSql, aValues);
            bool bOpened = Connection.State != ConnectionState.Open;
            if (bOpened)
            {
                Connection.Open();
            }
            try
            {
                return command.ExecuteNonQuery();
            }
            finally
            {
                if (bOpened)
                {
                    Connection.Close();
                }
            }
        }

        private OdbcCommand CreateCommand(string strSql, object[] aValues)
        {
            OdbcCommand command = new OdbcCommand(strSql, Connection);
            foreach (object value in aValues)
            {
                command.Parameters.Add(new OdbcParameter() { Value = value ?? DBNull.Value });
            }
            return command;
        }
    }

    public class EventProvidersTableAdapter : TableAdapterBase
    {
        private const string SELECT = "SELECT ID, Name, DisplayName, Description, Type, Options, ResponseAddress, LicenseName, ServiceID, UserID, DateCreated FROM EventProviders ";

        public void FillByName(EventProvidersDataSet.EventProvidersDataTable table, string strName)
        {
            Fill(table, SELECT + "WHERE Name = ?", strName);
        }

        public void FillByNameAndType(EventProvidersDataSet.EventProvidersDataTable table, string strName, int nType)
        {
            Fill(table, SELECT + "WHERE Name = ? AND Type = ?", strName, nType);
        }

        public void FillByLicenseNameAndType(EventProvidersDataSet.EventProvidersDataTable table, string strLicenseName, int nType)
        {
            Fill(table, SELECT + "WHERE LicenseName = ? AND Type = ?", strLicenseName, nType);
        }

        /// <summary>
        /// Custom providers are those registered without a licence name.
        /// </summary>
        public void FillCustomProvidersByType(EventProvidersDataSet.EventProvidersDataTable table, int nType)
        {
            Fill(table, SELECT + "WHERE LicenseName IS NULL AND Type = ?", nType);
        }

        public int Insert(string strName, string strDisplayname, string strDescription, DateTime dtRegisteredOn, int nType, int options, int? ownerUserId,
            string strResponseServiceAddress, string strLicenseName, string requestIPAddress, string servideId)
        {
            return Execute("INSERT INTO EventProviders (Name, DisplayName, ProviderDisplayName, Description, DateCreated, Type, ProviderType, Options, ProviderOptions, UserID, ResponseAddress, LicenseName, ClientAddress, ServiceID, RelatedMediaType) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, 0)",
                strName, strDisplayname, strDisplayname, strDescription, dtRegisteredOn, nType, nType, options, options, ownerUserId, strResponseServiceAddress, strLicenseName, requestIPAddress, servideId);
        }

        public int Delete(int nID)
        {
            return Execute("DELETE FROM EventProviders WHERE ID = ?", nID);
        }
    }

    public class EventParametersTableAdapter : TableAdapterBase
    {
        public void FillByProviderID(EventProvidersDataSet.EventParametersDataTable table, int nProviderID)
        {
            Fill(table, "SELECT ID, ProviderID, Name, DisplayName, XPath, Description, Options, ForbiddenEvaluations FROM EventParameters WHERE ProviderID = ?", nProviderID);
        }

        public int Insert(int nProviderID, string strName, string strDisplayName, string strXPath, string strDescription, int nOptions, int nForbiddenEvaluations)
        {
            return Execute("INSERT INTO EventParameters (ProviderID, Name, DisplayName, ParameterDisplayName, XPath, ParameterXPath, Description, Options, ParameterOptions, ForbiddenEvaluations, ParameterForbiddenEvaluations, UseableForDuplicateSuppression) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, 0)",
                nProviderID, strName, strDisplayName, strDisplayName, strXPath, strXPath, strDescription, nOptions, nOptions, nForbiddenEvaluations, nForbiddenEvaluations);
        }

        public int DeleteByProviderID(int nProviderID)
        {
            return Execute("DELETE FROM EventParameters WHERE ProviderID = ?", nProviderID);
        }
    }

    /// <summary>
    /// Only its connection is set; nothing fills it.
    /// </summary>
    public class MMPROFILESTableAdapter : TableAdapterBase
    {
    }
}
