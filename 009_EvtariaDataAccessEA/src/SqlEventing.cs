/*
 * Checks whether SQL Server query notifications reach this process over one connection. Start
 * builds the default monitor, insert and delete commands around one fresh GUID and restarts the
 * SqlDependency listener for the connection string. TestEventing then subscribes to the monitor
 * query, inserts the GUID row and waits for the change notice before deleting the row again. Stop
 * ends the listener and closes the connection. Start must run before TestEventing, because the
 * default commands are created there.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Threading;

namespace Evtaria.DataAccess.EA
{
    public class SqlEventing
    {
        #region Testing SQL Connection Eventing

        public SqlCommand SqlCommandTestEventingMonitor { get; set; }
        public SqlCommand SqlCommandTestEventingModify { get; set; }
        public SqlCommand SqlCommandTestEventingCleanup { get; set; }

        private string m_strConnectionString;

        private void InitTestEventingDefaultSqlCommands()
        {
            // All three commands share this GUID, so the row the insert adds is exactly the row
            // the monitor query watches and the cleanup deletes.
            Guid guid = Guid.NewGuid();

            string strMonitorSql = "SELECT [ID] FROM [dbo].[TestSqlEventing] WHERE [ID] = @ID";
            string strModifySql = "INSERT INTO [dbo].[TestSqlEventing] ([ID]) VALUES (@ID)";
            string strCleanupSql = "DELETE FROM [dbo].[TestSqlEventing] WHERE [ID] = @ID";

            SqlCommandTestEventingMonitor = new SqlCommand(strMonitorSql, SqlConnection);
            SqlCommandTestEventingModify = new SqlCommand(strModifySql, SqlConnection);
            SqlCommandTestEventingCleanup = new SqlCommand(strCleanupSql, SqlConnection);

            SqlCommandTestEventingMonitor.CommandType = CommandType.Text;
            SqlCommandTestEventingModify.CommandType = CommandType.Text;
            SqlCommandTestEventingCleanup.CommandType = CommandType.Text;

            SqlCommandTestEventingMonitor.Parameters.Add(new SqlParameter("@ID", SqlDbType.UniqueIdentifier)).Value = guid;
            SqlCommandTestEventingModify.Parameters.Add(new SqlParameter("@ID", SqlDbType.UniqueIdentifier)).Value = guid;
            SqlCommandTestEventingCleanup.Parameters.Add(new SqlParameter("@ID", SqlDbType.UniqueIdentifier)).Value = guid;
        }

        public SqlConnection SqlConnection { get; private set; }

        public SqlEventing(string strConnectionString)
        {
            m_strConnectionString = strConnectionString;
            SqlConnection = new SqlConnection(m_strConnectionString);
        }

        public SqlEventing(SqlConnection sqlConnection)
        {
            SqlConnection = sqlConnection;
            m_strConnectionString = sqlConnection.ConnectionString;
        }

        public void Start()
        {
            InitTestEventingDefaultSqlCommands();
            // Stopping first ends any listener already running for this connection string before a
            // new one is started.
            SqlDependency.Stop(m_strConnectionString);
            SqlDependency.Start(m_strConnectionString);
        }

        public void Stop()
        {
            SqlDependency.Stop(m_strConnectionString);
            SqlConnection.Close();
        }

        private bool CanRequestNotifications()
        {
            try
            {
                // Any failure of the permission demand, a security exception included, makes
                // TestEventing return false without touching the database.
                var permission = new SqlClientPermission(System.Security.Permissions.PermissionState.Unrestricted);
                permission.Demand();
                return true;
            }
            catch //any exception - return false
            {
                return false;
            }
        }

        /// <summary>
        /// Simple method to track whether the SQL connection is alive.
        /// When the connection has been stopped, the method returns false;
        /// </summary>
        /// <returns></returns>
        public bool TestEventing(TimeSpan tsTimeoutForEvent)
        {
            if (!CanRequestNotifications())
            {
                return false;
            }
            // The lock keeps concurrent tests from sharing the same commands and notification
            // request at once.
            lock (SqlConnection)
            {
                bool bEventResult = false;
                // Clearing the request left by an earlier test lets the new dependency attach its
                // own to the monitor command.
                SqlCommandTestEventingMonitor.Notification = null;

                // Make a dependency on the monitor command.
                SqlDependency dependency = new SqlDependency(SqlCommandTestEventingMonitor);
                AutoResetEvent eventOnChangeEvent = new AutoResetEvent(false);

                // Subscribes to the SqlDependency OnChange event.
                OnChangeEventHandler onChangeHandler = (sender, args) => eventOnChangeEvent.Set();
                dependency.OnChange += onChangeHandler;

                if (SqlConnection.State == ConnectionState.Closed)
                {
                    SqlConnection.Open();
                }

                // Running the monitor query is what registers the subscription on the server, so
                // it has to come before the insert, or the change would go unnoticed.
                using (SqlDataAdapter adapter = new SqlDataAdapter(SqlCommandTestEventingMonitor))
                {
                    DataTable table = new DataTable();
                    adapter.Fill(table);
                }

                SqlCommandTestEventingModify.ExecuteNonQuery();
                
                bEventResult = false;

                // Any OnChange call counts as success, whatever its event arguments say; with a
                // five-second timeout the method waits at most five seconds for it.
                if (eventOnChangeEvent.WaitOne(tsTimeoutForEvent))
                {
                    bEventResult = true;
                }

                // The handler is detached and the row deleted so the same GUID can be inserted by
                // the next test; failures here leave the result unchanged.
                try
                {
                    dependency.OnChange -= onChangeHandler;
                    SqlCommandTestEventingCleanup.ExecuteNonQuery();
                }
                catch //ignore any exceptions: this is analyzed already
                {
                }

                return bEventResult;
            }
        }
    }
    #endregion
}
