/*
 * Turns ODBC connection strings into SQL Server connection strings, deletes LINQ to SQL entities
 * by primary key, and copies simple property values between objects. Conversion first tries the
 * keyword mapping loaded by ConnectionStringConverter.Create, and falls back to reading a fixed
 * set of ODBC keys if that throws or yields an empty string. Both DeleteByPK overloads build a
 * DELETE command from the table name and key column that GetTableDef reads from the entity's
 * mapping attributes. GetTableDef caches each result per entity type in a static dictionary shared
 * by all threads.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;
using System.Data.SqlClient;
using System.Data.Odbc;

namespace Evtaria.DataAccess.Base
{
    /// <summary>
    /// Contains helpers for Linq To SQL managers in DataAccess
    /// </summary>
    public class LinqHelper
    {
        #region OdbcToSqlServerString
        /// <summary>
        /// Keys read only by the fallback path of OdbcToSqlServerString; connection string builders
        /// look up keys without regard to case.
        /// </summary>
        private static readonly string ODBC_PARAM_SERVER = "Server";
        private static readonly string ODBC_PARAM_DATABASE = "Database";
        private static readonly string ODBC_PARAM_USERNAME = "Uid";
        private static readonly string ODBC_PARAM_PASSWORD = "Pwd";
        private static readonly string ODBC_PARAM_FAILOVER_PARTNER = "Failover_Partner";

        public static string OdbcToSqlServerString(string strOdbcConnection)
        {
            return OdbcToSqlServerString(strOdbcConnection, null);
        }
        /// <summary>
        /// The timeout is applied only in the fallback path; a string produced by the converter is
        /// returned unchanged.
        /// </summary>
        public static string OdbcToSqlServerString(string strOdbcConnection, int? nConnectionTimeout)
        {
            try
            {
                // Create reads the embedded mapping resource on every call, and any exception from
                // loading or converting goes to the catch below.
                var sqlConnectionString = ConnectionStringConverter.Create().ODBCConnectionStringtoSQL(strOdbcConnection);
                if (!String.IsNullOrEmpty(sqlConnectionString))
                {
                    return sqlConnectionString;
                }
                // Throwing here sends an empty result into the same catch, so it is logged and
                // handled by the fallback like any other failure.
                throw new ApplicationException("ConnectionStringConverter has returned an empty String.");
            }
            catch (Exception exc)
            {
                BaseDataManager.Logger.LogError("ConnectionStringConverter was not able to create SQL Server Connection String from ODBC Connection String.");
                BaseDataManager.Logger.LogError(BaseDataManager.Logger.FormatExceptionLogString(exc));
            }

            // Server and Database are read without a ContainsKey check, while Uid, Pwd and
            // Failover_Partner are copied only when present.
            OdbcConnectionStringBuilder obuilder = new OdbcConnectionStringBuilder(strOdbcConnection);
            SqlConnectionStringBuilder sbuilder = new SqlConnectionStringBuilder();
            sbuilder.DataSource = obuilder[ODBC_PARAM_SERVER].ToString();
            sbuilder.InitialCatalog = obuilder[ODBC_PARAM_DATABASE].ToString();
            if (obuilder.ContainsKey(ODBC_PARAM_USERNAME))
                sbuilder.UserID = obuilder[ODBC_PARAM_USERNAME].ToString();
            if (obuilder.ContainsKey(ODBC_PARAM_PASSWORD))
                sbuilder.Password = obuilder[ODBC_PARAM_PASSWORD].ToString();
            // Integrated security is on only when no user ID was copied: "Server=s;Database=d"
            // gives Integrated Security=True, and adding "Uid=u" makes it False.
            sbuilder.IntegratedSecurity = String.IsNullOrEmpty(sbuilder.UserID);
            if (obuilder.ContainsKey(ODBC_PARAM_FAILOVER_PARTNER))
                sbuilder.FailoverPartner = obuilder[ODBC_PARAM_FAILOVER_PARTNER].ToString();
            // A null, zero or negative timeout leaves the builder's default in place.
            if (nConnectionTimeout.HasValue && nConnectionTimeout.Value > 0)
                sbuilder.ConnectTimeout = nConnectionTimeout.Value;

            return sbuilder.ConnectionString;
        }

        #endregion

        /// <summary>
        /// Deletes an Entity in the database.
        /// </summary>
        /// <typeparam name="TSource">The type of the Entity</typeparam>
        /// <typeparam name="TPK">The type of the PrimaryKey</typeparam>
        /// <param name="pk">Instance of TPK</param>
        /// <param name="dc">The current DataContext instance</param>
        /// <example>
        /// LinqHelper.DeleteByPK<Registry, int>(6, dc);
        /// </example>
        public static void DeleteByPK<TSource, TPK>(TPK pk, DataContext dc) where TSource : class
        {
            Table<TSource> tbl = dc.GetTable<TSource>();
            TableDef td = GetTableDef<TSource>();
            // The key value goes to ExecuteCommand as parameter {0}; only the bracketed table and
            // column names come from the mapping. For Registry with table "dbo.Registry" and
            // storage "_ID", the command is DELETE FROM [Registry] WHERE [ID] = {0}.
            string sql = "DELETE FROM [" + td.TableName + "] WHERE [" + td.PKFieldName + "] = {0}";
            dc.ExecuteCommand(sql, pk);
        }

        public static void DeleteByPK<TSource, TPK>(TPK[] pkArray, DataContext data)
            where TSource : class
        {
            // Returning early means no command runs for an empty array, and the list written below
            // always holds at least one placeholder.
            if (pkArray.Length == 0)
                return;
            Table<TSource> tbl = data.GetTable<TSource>();
            TableDef td = GetTableDef<TSource>();
            StringBuilder sql = new StringBuilder("DELETE FROM [");
            sql.Append(td.TableName).Append("] WHERE [").Append(td.PKFieldName).Append("] IN (");
            object[] parameters = new object[pkArray.Length];
            for (int i = 0; i < pkArray.Length; i++)
            {
                // Each key gets its own numbered placeholder: three keys give "IN ({0},{1},{2}"
                // once the trailing comma is removed, with parameters holding the keys in the same
                // order.
                sql.Append('{').Append(i).Append('}').Append(',');
                parameters[i] = pkArray[i];
            }
            // Removes the trailing comma. An empty array returns earlier, so at least one key is
            // present here.
            sql.Length--;
            sql.Append(')');
            data.ExecuteCommand(sql.ToString(), parameters);
        }

        /// <summary>
        /// Entries are added once per entity type and never removed, so a mapping read once is used
        /// for the life of the process.
        /// </summary>
        internal static Dictionary<Type, TableDef> _TableDefCache = new Dictionary<Type, TableDef>();

        /// <summary>
        /// Holds the unqualified table name and the primary key column name that the DELETE
        /// commands put in brackets.
        /// </summary>
        internal class TableDef
        {
            public string TableName;
            public string PKFieldName;
        }

        internal static TableDef GetTableDef<TEntity>() where TEntity : class
        {
            Type entityType = typeof(TEntity);
            // Both checks run under the lock, and the second stops two threads from adding the
            // same type.
            lock (_TableDefCache)
            {
            if (!_TableDefCache.ContainsKey(entityType))
            {
                lock (_TableDefCache)
                {
                    if (!_TableDefCache.ContainsKey(entityType))
                    {
                        
                        /** Get table name **/
                        object[] attrsTable = entityType.GetCustomAttributes(typeof(TableAttribute), true);
                        // The name comes from the first TableAttribute found. A leading "dbo." is
                        // stripped, so "dbo.Registry" becomes "Registry"; any other schema prefix
                        // is kept.
                        string tableName = (attrsTable[0] as TableAttribute).Name;
                        if (tableName.StartsWith("dbo."))
                        {
                            tableName = tableName.Substring("dbo.".Length);
                        }
                        /** Get Primary Key **/
                        string pkFieldName = "ID";
                        // The key name stays "ID" if no property's ColumnAttribute has
                        // IsPrimaryKey set. The loop does not stop at a match, so a later key
                        // property replaces an earlier one.
                        PropertyInfo[] pis = entityType.GetProperties();
                        foreach (PropertyInfo pi in pis)
                        {
                            object[] attrsColumn = pi.GetCustomAttributes(typeof(ColumnAttribute), true);
                            if (attrsColumn.Length == 0)
                                continue;
                            ColumnAttribute ca = attrsColumn[0] as ColumnAttribute;
                            if (!ca.IsPrimaryKey)
                                continue;
                            // The name comes from Storage, the backing field, with leading
                            // underscores trimmed: "_RegistryID" gives "RegistryID".
                            pkFieldName = ca.Storage.TrimStart(new char[] { '_' });
                        }
                       
                        /** Create Definition **/
                        TableDef td = new TableDef()
                        {
                            TableName = tableName,
                            PKFieldName = pkFieldName
                        };
                        _TableDefCache.Add(entityType, td);
                        return td;
                    }
                    else
                    {
                        // Another thread added this type between the two checks, so the cached
                        // definition is returned.
                        return _TableDefCache[entityType];
                    }
                }
            }
            else
            {
                return _TableDefCache[entityType];
            }
            }
        }

        /// <summary>
        /// Copies the properties from one Entity to another.
        /// Only properties of simple types are copied; names given in columnsToIgnore are skipped.
        /// </summary>
        /// <param name="objSource">Source object. This objects does not need to be an Entity.</param>
        /// <param name="objDestination">Destination object.</param>
        /// <example>
        /// Registry regSource = (...);
        /// Registry regDest = (...);
        /// LinqHelper.CopyProperties(regSource, regDest);
        /// </example>
        public static void CopyProperties(object objSource, object objDestination, params string[] columnsToIgnore)
        {
            // An explicit null for columnsToIgnore is treated like an empty list.
            List<string> columnsToIgnoreList = new List<string>();
            if (columnsToIgnore != null)
            {
                columnsToIgnoreList.AddRange(columnsToIgnore);
            }

            // Properties come from the source's runtime type and are set through the same
            // PropertyInfo, so the destination needs to be that type or derive from it. Ignored
            // names are compared with case.
            Type objType = objSource.GetType();
            PropertyInfo[] pis = objType.GetProperties();
            foreach (PropertyInfo pi in pis)
            {
                // The property type must match an entry exactly, so enums, byte, double, Guid and
                // reference types other than string are not copied.
                if (UPDATEABLE_TYPES.Contains(pi.PropertyType) && !columnsToIgnoreList.Contains(pi.Name))
                {
                    pi.SetValue(objDestination, pi.GetValue(objSource, null), null);
                }
            }
        }

        /// <summary>
        /// These are the exact property types CopyProperties copies: the listed value types, their
        /// nullable forms, and string.
        /// </summary>
        private static readonly List<Type> UPDATEABLE_TYPES = new List<Type>(new Type[]
            {
            typeof(int),
            typeof(short),
            typeof(string),
            typeof(DateTime),
            typeof(decimal),
            typeof(float),
            typeof(long),
            typeof(bool),

            typeof(int?),
            typeof(short?),
            typeof(DateTime?),
            typeof(decimal?),
            typeof(float?),
            typeof(long?),
            typeof(bool?)
            }
        );
    }
}
