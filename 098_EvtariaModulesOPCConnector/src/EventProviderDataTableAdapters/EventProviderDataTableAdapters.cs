using System;
using System.Data;
using System.Data.Odbc;

namespace Evtaria.Modules.OPCConnector.EventProviderDataTableAdapters
{
    /// <summary>
    /// Fills one table of EventProviderData over ODBC. Initialize opens the connection of the
    /// given connection string; the queries name the MMEA database, which TableAdapterHelper takes
    /// out so that they run against the database of the connection.
    /// </summary>
    public abstract class EventProviderTableAdapter : IDisposable
    {
        private OdbcConnection m_connection;
        private readonly OdbcDataAdapter m_adapter = new OdbcDataAdapter();
        private readonly OdbcCommand[] m_commandCollection;

        protected EventProviderTableAdapter(string strSelectByProviderName)
        {
            OdbcCommand cmd = new OdbcCommand(strSelectByProviderName);
            cmd.Parameters.Add(new OdbcParameter("ProviderName", OdbcType.VarChar, 255));
            m_commandCollection = new OdbcCommand[] { cmd };
        }

        public void Initialize(string strDbConnectionString)
        {
            TableAdapterHelper.DoDispose(m_connection);
            m_connection = TableAdapterHelper.GetConnection(strDbConnectionString);
            TableAdapterHelper.ReplaceDBNameCommandText(m_commandCollection, m_adapter);
        }

        protected T Fill<T>(T table, string strProviderName) where T : DataTable
        {
            OdbcCommand cmd = m_commandCollection[0];
            cmd.Connection = m_connection;
            cmd.Parameters[0].Value = strProviderName;
            m_adapter.SelectCommand = cmd;
            m_adapter.Fill(table);
            return table;
        }

        public void Dispose()
        {
            m_adapter.Dispose();
            TableAdapterHelper.DoDispose(m_connection);
            m_connection = null;
        }
    }

    public class EventParametersTableAdapter : EventProviderTableAdapter
    {
        public EventParametersTableAdapter()
            : base("SELECT p.[ID], p.[Name], p.[ProviderID] FROM [MMEA].[dbo].[EventParameters] p " +
                   "INNER JOIN [MMEA].[dbo].[EventProviders] e ON e.[ID] = p.[ProviderID] WHERE e.[Name] = ?")
        {
        }

        public EventProviderData.EventParametersDataTable GetDataByProviderName(string strProviderName)
        {
            return Fill(new EventProviderData.EventParametersDataTable(), strProviderName);
        }
    }

    public class EventParameterValuesTableAdapter : EventProviderTableAdapter
    {
        public EventParameterValuesTableAdapter()
            : base("SELECT v.[ID], v.[ParameterID], v.[Value], v.[Options] FROM [MMEA].[dbo].[EventParameterValues] v " +
                   "INNER JOIN [MMEA].[dbo].[EventParameters] p ON p.[ID] = v.[ParameterID] " +
                   "INNER JOIN [MMEA].[dbo].[EventProviders] e ON e.[ID] = p.[ProviderID] WHERE e.[Name] = ?")
        {
        }

        public EventProviderData.EventParameterValuesDataTable GetDataByProviderName(string strProviderName)
        {
            return Fill(new EventProviderData.EventParameterValuesDataTable(), strProviderName);
        }
    }
}
