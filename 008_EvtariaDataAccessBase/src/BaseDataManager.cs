using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Common.Logging;
using System.Data.Linq;
using Evtaria.Common;
using Evtaria.Xml;
using System.Xml.Serialization;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.SqlClient;

namespace Evtaria.DataAccess.Base
{
    /// <summary>
    /// Base class for all related database managers and holds static database connection variables.
    /// </summary>
    public abstract class BaseDataManager
    {
        /// <summary>
        /// The connection string used for DataContext instances. 
        /// </summary>
        internal static string SqlConnectionString { get; set; }

        private static CTraceLogger m_Logger = CTraceLogger.GetDefaultLogger();

        /// <summary>
        /// Allows you to set your own logger. If none has been set a default logger is created.
        /// </summary>
        internal static CTraceLogger Logger
        {
            get { return m_Logger; }
            set
            {
                if (value == null)
                    m_Logger = CTraceLogger.GetDefaultLogger();
                else
                    m_Logger = value;
            }
        }

        /// <summary>
        /// Shorthand for the three-argument overload with no connection timeout.
        /// </summary>
        protected static bool SetDatabaseConnection(string strConnection, bool bConvertToSqlServer)
        {
            return SetDatabaseConnection(strConnection, bConvertToSqlServer, null);
        }
        /// <summary>
        /// Stores the connection string that every later GetDataContext call uses. Returns false
        /// only for a null or empty input, leaving the stored string unchanged. The timeout is
        /// accepted here but is not passed on to the conversion.
        /// </summary>
        protected static bool SetDatabaseConnection(string strConnection, bool bConvertToSqlServer, int? nConnectionTimeout)
        {

            if (string.IsNullOrEmpty(strConnection))
            {
                return false;
            }
            string strToSqlServer = bConvertToSqlServer ? LinqHelper.OdbcToSqlServerString(strConnection) : strConnection;

            // The string is stored and logged only when it differs from the stored one, so setting
            // the same connection again writes nothing to the log.
            if (strToSqlServer != SqlConnectionString)
            {
                SqlConnectionString = strToSqlServer;

                // The converted string is logged in SQL Server syntax and the original in ODBC
                // syntax, so each needs the matching builder mode to mask its password.
                Logger.LogInfo("Initialized with SQL Server Connection String: " + HidePassword(SqlConnectionString, false));
                if (bConvertToSqlServer)
                    Logger.LogInfo("Connection String converted from ODBC: " + HidePassword(strConnection, true));
            }
            return true;
        }

        /// <summary>
        /// Returns the connection string with its password values replaced, for logging.
        /// </summary>
        private static string HidePassword(string strConnection, bool bOdbc)
        {
            try
            {
                DbConnectionStringBuilder builder = new DbConnectionStringBuilder(bOdbc);
                builder.ConnectionString = strConnection;
                // The keys are copied into a list first because assigning through the indexer
                // while enumerating builder.Keys directly could invalidate the enumeration.
                foreach (string strKey in new List<string>(builder.Keys.Cast<string>()))
                {
                    if (string.Equals(strKey, "password", StringComparison.OrdinalIgnoreCase)
                        || string.Equals(strKey, "pwd", StringComparison.OrdinalIgnoreCase))
                        builder[strKey] = "*****";
                }
                return builder.ConnectionString;
            }
            catch (ArgumentException)
            {
                // A string the builder cannot parse is never written to the log, since it could
                // hold a password in plain text.
                return "<not shown>";
            }
        }

        /// <summary>
        /// Returns a new DataContext instances with connection string set depending on stored value. 
        /// </summary>
        protected static T GetDataContext<T>() where T : System.Data.Linq.DataContext
        {
            // T needs a public parameterless constructor, otherwise CreateInstance throws. The
            // connection string is applied afterwards, so SetDatabaseConnection must have run
            // before this.
            T dc = (T)Activator.CreateInstance(typeof(T));
            dc.Connection.ConnectionString = SqlConnectionString;

            return dc;
        }
    }
}
