/*
 * Keeps process-wide static connection settings for the data layer and builds LINQ to SQL data
 * contexts from them. SetDatabaseConnection has to run before any context is created. It stores a
 * SQL Server connection string, optionally converted from ODBC form, and an Entity Framework
 * string derived from it, and logs both with password values masked. Every context factory, bulk
 * delete, read-uncommitted wrapper and the server clock query opens its connection from that
 * stored SQL string, so changing it affects all later calls across the process.
 */
using System;
using System.Linq;
using Evtaria.Common.Logging;
using System.Data.Linq;
using System.Threading;
using Evtaria.DataAccess.EA.Database;

namespace Evtaria.DataAccess.EA
{
    public abstract class BaseDataManager
    {
        private static CTraceLogger m_Logger = CTraceLogger.GetDefaultLogger();
        public static CTraceLogger Logger
        {
            get { return m_Logger; }
            // Assigning null puts the default logger back instead of storing null.
            set
            {
                if (value == null)
                {
                    m_Logger = CTraceLogger.GetDefaultLogger();
                    return;
                }
                m_Logger = value;
            }
        }
        /// <summary>
        /// Batch size for DeleteInStages: each staged DELETE removes at most this many rows.
        /// </summary>
        const int MAX_RECORDS_TO_DELETE_AT_ONCE = 1500;
        /// <summary>
        /// These timeouts are assigned to DataContext.CommandTimeout, which is measured in seconds,
        /// so VERY_LONG_TIMEOUT is one hour.
        /// </summary>
        public const int DEFAULT_TIMEOUT = 30;
        public const int MODERATE_TIMEOUT = 60;
        public const int LONG_TIMEOUT = 180;
        public const int LONGER_TIMEOUT = 360;
        public const int VERY_LONG_TIMEOUT = 3600;
        public const string SQL_DATE_TIME_FORMAT = "yyyy-MM-ddTHH:mm:ss";
        
        internal static string SqlConnectionString{ get; set; }
        internal static string EntityConnectionString { get; set; }
        public static bool SetDatabaseConnection(string strConnection, bool bConvertToSqlServer)
        {
            return SetDatabaseConnection(strConnection, bConvertToSqlServer, null);
        }
        /// <summary>
        /// Returns false only for a null or empty input and true in every other case, even when
        /// nothing changed. Comparing against the stored value means a repeated call with the same
        /// string neither reassigns the strings nor logs again.
        /// </summary>
        public static bool SetDatabaseConnection(string strConnection, bool bConvertToSqlServer, int? nConnectionTimeout)
        {
            if (string.IsNullOrEmpty(strConnection))
                return false;

            string strSqlConnection = bConvertToSqlServer ? LinqHelper.OdbcToSqlServerString(strConnection) : strConnection;

            if (strSqlConnection != SqlConnectionString)
            {
                SqlConnectionString = strSqlConnection;
                EntityConnectionString = LinqHelper.SqlServerToEntityFrameworkString(strSqlConnection);

                string strMaskedSqlConnection = MaskConnectionStringSecrets(SqlConnectionString);
                Logger.LogInfo("Initialized with SQL Server Connection String: " + strMaskedSqlConnection);
                // The logged Entity Framework string is derived from the masked SQL string, so the
                // password does not reach the log through this line either.
                Logger.LogInfo("Initialized with Entity Framework Connection String: " + LinqHelper.SqlServerToEntityFrameworkString(strMaskedSqlConnection));

                if (bConvertToSqlServer)
                {
                    Logger.LogInfo("Connection String converted from ODBC: " + MaskConnectionStringSecrets(strConnection));
                }
            }

            return true;
        }
        /// <summary>
        /// Parses the string with DbConnectionStringBuilder and overwrites any Password or PWD
        /// value. A string the builder rejects with ArgumentException becomes a fixed placeholder,
        /// so logging never throws here.
        /// </summary>
        private static string MaskConnectionStringSecrets(string strConnection)
        {
            try
            {
                var builder = new System.Data.Common.DbConnectionStringBuilder { ConnectionString = strConnection };
                foreach (string strKey in new[] { "Password", "PWD" })
                {
                    if (builder.ContainsKey(strKey))
                        builder[strKey] = "*****";
                }
                return builder.ConnectionString;
            }
            catch (ArgumentException)
            {
                return "<unparsable connection string>";
            }
        }
        /// <summary>
        /// Each call returns a new context that the caller must dispose. Passing the shared mapping
        /// source lets contexts reuse one set of mapping metadata.
        /// </summary>
        public static MMEADataContext GetDataContext()
        {
            return new MMEADataContext(BaseDataManager.SqlConnectionString, MMEADataContext.SharedMappingSource);
        }
        public static T GetDataContext<T>() where T : DataContext
        {
            // Activator.CreateInstance<T> needs a public parameterless constructor, which the
            // DataContext constraint does not guarantee; without one it throws
            // MissingMethodException.
            T dbc = Activator.CreateInstance<T>();
            dbc.Connection.ConnectionString = SqlConnectionString;

            return dbc;
        }
        /// <summary>
        /// The table needs an ID column. strWhere is appended verbatim, so it must either start
        /// with WHERE or be empty. Rows go in ascending ID order, in batches, with a NOLOCK recount
        /// after each batch. Example with 4000 matching rows: the first delete leaves 2500, a batch
        /// leaves 1000, and then one unbounded DELETE removes the rest and the loop ends.
        /// </summary>
        public static void DeleteInStages(string strTable, string strWhere)
        {
            using (var dbc = GetDataContext())
            {
                string strDeleteSQLToExec = string.Format("DELETE FROM {0} WHERE ID IN (SELECT TOP {1} ID FROM {0} {2} ORDER BY ID ASC)", strTable, MAX_RECORDS_TO_DELETE_AT_ONCE, strWhere);

                // We need more time to execute delete in stages
                dbc.CommandTimeout = BaseDataManager.LONG_TIMEOUT;

                // First deletion
                dbc.ExecuteCommand(strDeleteSQLToExec);

                // Count the records existing
                int nRecords = dbc.ExecuteQuery<int>(string.Format("SELECT COUNT(*) FROM {0} (NOLOCK) {1}", strTable, strWhere)).FirstOrDefault();

                while (nRecords > 0)
                {
                    // Pauses for 200 ms between batches before the next delete.
                    Thread.Sleep(200);

                    if (nRecords > MAX_RECORDS_TO_DELETE_AT_ONCE)
                    {
                        // Batch deletion
                        dbc.ExecuteCommand(strDeleteSQLToExec);
                    }
                    else
                    {
                        // Last batch deletion
                        dbc.ExecuteCommand(String.Format("DELETE FROM {0} {1}", strTable, strWhere));
                        // The final unbounded DELETE removed everything still matching, so no
                        // recount is needed.
                        break;
                    }

                    // Count the records existing
                    nRecords = dbc.ExecuteQuery<int>(String.Format("SELECT COUNT(*) FROM {0} (NOLOCK) {1}", strTable, strWhere)).FirstOrDefault();
                }
            }
        }
        /// <summary>
        /// Issues a single unbatched DELETE with strWhere appended verbatim, using the one-hour
        /// timeout.
        /// </summary>
        public static void DeleteAll(string strTable, string strWhere)
        {
            using (var dbc = GetDataContext())
            {
                var strDeleteSQLToExec = string.Format("DELETE FROM {0} {1}", strTable, strWhere);

                // We need more time to execute the deletion
                dbc.CommandTimeout = BaseDataManager.VERY_LONG_TIMEOUT;

                // command execution
                dbc.ExecuteCommand(strDeleteSQLToExec);
            }
        }
        /// <summary>
        /// This overload and the next one both create a fresh context and dispose it after the
        /// action. This one takes the timeout first; the public one takes the action first and
        /// defaults to LONG_TIMEOUT.
        /// </summary>
        protected static T ExecuteNonTableLocking<T>(int timeout, Func<MMEADataContext, T> action)
        {
            using (MMEADataContext dbc = GetDataContext())
            {
                return ExecuteNonTableLocking(dbc, timeout, action);
            }
        }
        public static T ExecuteNonTableLocking<T>(Func<MMEADataContext, T> action, int timeout = LONG_TIMEOUT)
        {
            using (MMEADataContext dbc = GetDataContext())
            {
                return ExecuteNonTableLocking(dbc, timeout, action);
            }
        }
        /// <summary>
        /// The connection string is rewritten before Open, so the passed context's connection must
        /// not be open yet. Changing the string on an open connection throws. The action runs
        /// inside a ReadUncommitted transaction and is committed if it returns. On any exception a
        /// rollback is attempted, failures of that rollback are ignored, and the original exception
        /// is rethrown.
        /// </summary>
        protected static T ExecuteNonTableLocking<T>(MMEADataContext context, int? timeout, Func<MMEADataContext, T> action)
        {
            // A null timeout leaves the context's existing CommandTimeout in place.
            if (timeout != null)
                context.CommandTimeout = timeout.Value;

            // In SqlClient, APP is an alias for Application Name, so these connections carry that
            // name on the server.
            context.Connection.ConnectionString = SqlConnectionString + ";APP=ReadUncommitted";
            context.Connection.Open();
            context.Transaction = context.Connection.BeginTransaction(System.Data.IsolationLevel.ReadUncommitted);

            try
            {
                T returnValue = action(context);
                context.Transaction.Commit();
                return returnValue;
            }
            catch
            {
                try
                {
                    if (context.Transaction != null)
                        context.Transaction.Rollback();
                }
                catch
                {
                    // probably the transaction is already rolled back from the caller or
                    // NOLOCK is not allowed for this database
                }

                // A bare throw keeps the original stack trace.
                throw;
            }
        }

        public static DateTime GetDBTimeUTC()
        {
            using (var dbc = GetDataContext())
            {
                // The time comes from the database server's clock rather than the local machine.
                // SpecifyKind marks the result as UTC, because the materialized value's Kind is
                // not set to UTC otherwise.
                return DateTime.SpecifyKind(dbc.ExecuteQuery<DateTime>("SELECT GETUTCDATE()").FirstOrDefault(), DateTimeKind.Utc);
            }
        }
    }
}
