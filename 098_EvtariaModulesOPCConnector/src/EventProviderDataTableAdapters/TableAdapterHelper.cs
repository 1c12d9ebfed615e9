/*
 * Opens and disposes ODBC connections for the table adapters and strips a fixed
 * database-and-schema prefix from adapter SQL. ReplaceDBNameCommandText passes that prefix to
 * ReplaceCommandText, which rewrites in place the given command array and the adapter's insert,
 * update and delete commands.
 */
using System.Data.Odbc;

namespace Evtaria.Modules.OPCConnector.EventProviderDataTableAdapters
{
	/// <summary>
    /// DataTable TableAdapter Helper functions
    /// </summary>
    internal class TableAdapterHelper
    {
		public static OdbcConnection GetConnection(string strDbConnectionString)
        {
			OdbcConnection conn = new OdbcConnection(strDbConnectionString);
			// The connection is returned already open, so the caller owns it and closes it through
			// DoDispose.
			conn.Open ();
			return conn;
        }

        public static void DoDispose(OdbcConnection conn)
        {
            if (conn != null)
            {
                conn.Dispose ();
            }
        }

		public static void ReplaceDBNameCommandText(System.Data.Odbc.OdbcCommand[] commandCollection, System.Data.Odbc.OdbcDataAdapter adapter)
		{
			ReplaceCommandText(commandCollection, adapter, "[MMEA].[dbo].");
		}

        public static void ReplaceCommandText(System.Data.Odbc.OdbcCommand[] commandCollection, System.Data.Odbc.OdbcDataAdapter adapter, string strText)
        {
            foreach (System.Data.Odbc.OdbcCommand cmd in commandCollection)
            {
                // Every occurrence is removed, e.g. "SELECT * FROM [MMEA].[dbo].Events" becomes
                // "SELECT * FROM Events".
                cmd.CommandText = cmd.CommandText.Replace(strText, "");
            }

            // Each adapter command may be null, so each is checked on its own.
            if (adapter.InsertCommand != null)
            {
                adapter.InsertCommand.CommandText = adapter.InsertCommand.CommandText.Replace(strText, "");
            }
            if (adapter.UpdateCommand != null)
            {
                adapter.UpdateCommand.CommandText = adapter.UpdateCommand.CommandText.Replace(strText, "");
            }
            if (adapter.DeleteCommand != null)
            {
                adapter.DeleteCommand.CommandText = adapter.DeleteCommand.CommandText.Replace(strText, "");
            }
        }
    }
}
