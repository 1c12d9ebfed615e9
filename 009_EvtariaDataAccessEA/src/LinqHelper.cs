/*
 * Converts ODBC-style connection strings into SQL Server and Entity Framework connection strings,
 * deletes LINQ to SQL rows by primary key with hand-built SQL, and copies property values between
 * objects by reflection. Both delete methods get their table and key column names from
 * GetTableDef. GetTableDef reads the mapping attributes once per entity type and keeps the result
 * in a static cache guarded by a lock. The ODBC conversion first tries ConnectionStringConverter
 * and falls back to mapping individual keys with the framework's connection string builders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Reflection;
using System.Data.Linq.Mapping;

namespace Evtaria.DataAccess.EA
{
    public class LinqHelper
    {
        #region ODBC -> Microsoft SQL Server
        /// <summary>
        /// Keys read from the ODBC string by the fallback path; Server and Database are read
        /// directly, while the other three are copied only when present.
        /// </summary>
        private static readonly string ODBC_PARAM_SERVER = "Server";
        private static readonly string ODBC_PARAM_DATABASE = "Database";
        private static readonly string ODBC_PARAM_USERNAME = "Uid";
        private static readonly string ODBC_PARAM_PASSWORD = "Pwd";
        private static readonly string ODBC_PARAM_FAILOVER_PARTNER = "Failover_Partner";

        /// <summary>
        /// Passing null leaves the SQL builder's default connect timeout in place.
        /// </summary>
        public static string OdbcToSqlServerString(string strOdbcConnection)
        {
            return OdbcToSqlServerString(strOdbcConnection, null);
        }

        /// <summary>
        /// Converts an .Net SQL Server connection string to an entity framework connection string
        /// </summary>
        public static string SqlServerToEntityFrameworkString(string strSqlServerConnection)
        {
            // The metadata resource paths name the embedded model files, and the given SQL Server
            // string is passed through unchanged as the provider connection string.
            return new System.Data.EntityClient.EntityConnectionStringBuilder
            {
                Metadata = "res://*/Entities.Model.csdl|res://*/Entities.Model.ssdl|res://*/Entities.Model.msl",
                Provider = "System.Data.SqlClient",
                ProviderConnectionString = strSqlServerConnection
            }.ToString();
        }

        public static string OdbcToSqlServerString(string strOdbcConnection, int? nConnectionTimeout)
        {
            #region [v9.5.7.11] ODBC to SQL Server Connection String
            try
            {
                // A non-empty result from the converter is returned as is; otherwise the manual
                // mapping below builds the string.
                string strConnectionString = ConnectionStringConverter.Create()
                    .ODBCConnectionStringtoSQL(strOdbcConnection);
                if (!string.IsNullOrEmpty(strConnectionString))
                {
                    return strConnectionString;
                }
                // Thrown so that an empty result takes the same logging path as a converter
                // failure before the fallback runs.
                throw new ApplicationException("ConnectionStringConverter has returned an empty String.");
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed, so the method continues to the
                // builder-based conversion instead of failing.
                BaseDataManager.Logger.LogError("ConnectionStringConverter was not able to create SQL Server Connection String from ODBC Connection String.");
                BaseDataManager.Logger.LogError(BaseDataManager.Logger.FormatExceptionLogString(ex));
            }
            #endregion

            // Converts ODBC connection string to SQL Server String
            OdbcConnectionStringBuilder strOdbcConnectionStringBuilder =
                new OdbcConnectionStringBuilder(strOdbcConnection);
            SqlConnectionStringBuilder strSqlConnectionStringBuilder = new SqlConnectionStringBuilder();

            strSqlConnectionStringBuilder.DataSource = strOdbcConnectionStringBuilder[ODBC_PARAM_SERVER].ToString();
            strSqlConnectionStringBuilder.InitialCatalog = strOdbcConnectionStringBuilder[ODBC_PARAM_DATABASE].ToString();
            if (strOdbcConnectionStringBuilder.ContainsKey(ODBC_PARAM_USERNAME))
                strSqlConnectionStringBuilder.UserID = strOdbcConnectionStringBuilder[ODBC_PARAM_USERNAME].ToString();

            if (strOdbcConnectionStringBuilder.ContainsKey(ODBC_PARAM_PASSWORD))
                strSqlConnectionStringBuilder.Password = strOdbcConnectionStringBuilder[ODBC_PARAM_PASSWORD].ToString();

            // No user id means Windows authentication, e.g. "Server=db1;Database=X" becomes "Data
            // Source=db1;Initial Catalog=X;Integrated Security=True".
            strSqlConnectionStringBuilder.IntegratedSecurity = string.IsNullOrEmpty(strSqlConnectionStringBuilder.UserID);

            if (strOdbcConnectionStringBuilder.ContainsKey(ODBC_PARAM_FAILOVER_PARTNER))
                strSqlConnectionStringBuilder.FailoverPartner = strOdbcConnectionStringBuilder[ODBC_PARAM_FAILOVER_PARTNER].ToString();

            // Zero, negative or null timeouts are ignored and the builder default applies.
            if (nConnectionTimeout.HasValue && nConnectionTimeout.Value > 0)
            {
                strSqlConnectionStringBuilder.ConnectTimeout = nConnectionTimeout.Value;
            }

            return strSqlConnectionStringBuilder.ConnectionString;
        }
        #endregion

        #region Delete methods
        #region By PK

        public static void DeleteByPK<TSource, TPK>(TPK pk, System.Data.Linq.DataContext dc) where TSource : class
        {
            dc.GetTable<TSource>();
            TableDef tblDef = GetTableDef<TSource>();
            // The doubled braces leave a literal {0} in the SQL, which ExecuteCommand binds to pk
            // as a parameter, e.g. "DELETE FROM [Orders] WHERE [OrderID] = {0}".
            dc.ExecuteCommand(string.Format("DELETE FROM [{0}] WHERE [{1}] = {{0}}", tblDef.TableName, tblDef.PKFieldName), pk);
        }

        /// <summary>
        /// Deletes all rows whose key is in the array with one statement; an empty array issues no
        /// command at all.
        /// </summary>
        public static void DeleteByPK<TSource, TPK>(TPK[] pkArray, System.Data.Linq.DataContext data) where TSource : class
        {
            if (pkArray.Length == 0)
                return;
            data.GetTable<TSource>();
            TableDef tblDef = GetTableDef<TSource>();
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("DELETE FROM [").Append(tblDef.TableName).Append("] ")
                .Append("WHERE [").Append(tblDef.PKFieldName).Append("] IN (");

            for (int i = 0; i < pkArray.Length; i++)
            {
                // Each key is written as a quoted literal from its ToString value with single
                // quotes doubled, so keys 1 and 2 give "IN ('1','2')".
                sbSql.Append('\'').Append(pkArray[i].ToString().Replace("'", "''")).Append('\'').Append(',');
            }
            // Drops the trailing comma after the last key; an empty array returns earlier, so at
            // least one key is present here.
            --sbSql.Length;
            sbSql.Append(')');

            data.ExecuteCommand(sbSql.ToString());
        }

        #endregion By PK

        #endregion Delete methods

        #region Support methods

        /// <summary>
        /// Table and key column names resolved from a mapped entity type, as used to build the
        /// delete statements.
        /// </summary>
        internal class TableDef
        {
            public string TableName;
            public string PKFieldName;
        }

        /// <summary>
        /// Shared by all threads and keyed by entity type; entries are added once and never
        /// removed, and every access goes through a lock on this dictionary.
        /// </summary>
        internal static Dictionary<Type, TableDef> _TableDefCache = new Dictionary<Type, TableDef>();

        internal static TableDef GetTableDef<TEntity>() where TEntity : class
        {
            Type entityType = typeof(TEntity);
            // Checked once for the fast path and again inside the same lock, so two threads
            // missing together add the entry only once.
            bool blnCached;
            lock (_TableDefCache)
            {
                blnCached = _TableDefCache.ContainsKey(entityType);
            }
            if (!blnCached)
            {
                lock (_TableDefCache)
                {
                    if (!_TableDefCache.ContainsKey(entityType))
                    {
                        // We need to determine the actual table name
                        object[] objTable = entityType.GetCustomAttributes(typeof(System.Data.Linq.Mapping.TableAttribute), true);
                        // Uses the Name of the first TableAttribute found on the type or its base
                        // types.
                        string strTableName = (objTable[0] as System.Data.Linq.Mapping.TableAttribute).Name;
                        
                        // The schema prefix is removed because the name is placed inside a single
                        // pair of brackets, e.g. "dbo.Orders" becomes [Orders].
                        if (strTableName.StartsWith("dbo."))
                            strTableName = strTableName.Substring("dbo.".Length);

                        // Used when no property carries a primary key ColumnAttribute.
                        string strPKFieldName = "ID";
                        // We need to determine the name of the PK field
                        foreach (PropertyInfo property in entityType.GetProperties())
                        {
                            object[] objColumn = property.GetCustomAttributes(typeof(ColumnAttribute), true);
                            if (objColumn.Length > 0)
                            {
                                ColumnAttribute columnAttribute = objColumn[0] as ColumnAttribute;
                                if (columnAttribute.IsPrimaryKey)
                                {
                                    // The key column comes from the Storage field name with
                                    // leading underscores removed, not from the column Name, e.g.
                                    // "_OrderID" gives "OrderID"; if several properties are keys,
                                    // the last one returned by GetProperties wins.
                                    strPKFieldName = columnAttribute.Storage.TrimStart('_');
                                }
                            }
                        }

                        TableDef tableDef = new TableDef
                        {
                            TableName = strTableName,
                            PKFieldName = strPKFieldName
                        };

                        _TableDefCache.Add(entityType, tableDef);
                        return tableDef;
                    }
                    else
                    {
                        return _TableDefCache[entityType];
                    }
                }
            }
            else
            {
                lock (_TableDefCache)
                {
                    // Reads also take the lock because another thread may be adding to the
                    // dictionary at the same time.
                    return _TableDefCache[entityType];
                }
            }
        }

        /// <summary>
        /// Property types that CopyProperties will copy; any other type, such as Guid, double,
        /// entity references or collections, is skipped.
        /// </summary>
        private static readonly List<Type> UPDATEABLE_TYPES = new List<Type>(
            new Type[] {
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
                typeof(bool?) });
        /// <summary>
        /// Copies all properties that have get and set methods of the source object to 
        /// the destination object. For instance, this method is used to synchronize the
        /// attributes of an addressable entity with its addressable notification endpoint object that share most of the custom fields.
        /// </summary>
        /// <param name="objSource">The source object containing the values of the properties to copy</param>
        /// <param name="objDestination">The destination object to copy the property values to</param>
        /// <param name="columnsToIgnore">A string array containing the names of properties to ignore while copying</param>
        public static void CopyProperties(object objSource, object objDestination, params string[] columnsToIgnore)
        {
            List<string> columns = new List<string>();
            // A null ignore list is allowed and means nothing is ignored; names match exactly and
            // case-sensitively.
            if (columnsToIgnore != null) columns.AddRange(columnsToIgnore);
            foreach (PropertyInfo prop in objSource.GetType().GetProperties())
            {
                if (UPDATEABLE_TYPES.Contains(prop.PropertyType) && !columns.Contains(prop.Name))
                {
                    // Writability is checked on the source type's PropertyInfo, which is also used
                    // on the destination, so the destination must be an instance of the type
                    // declaring that property.
                    if (prop.CanWrite)
                    {
                        prop.SetValue(objDestination, prop.GetValue(objSource, null), null);
                    }
                }
            }
        }

        /// <summary>
        /// Same as CopyProperties but without the type filter, so reference-typed properties such
        /// as associations and collections are assigned the same instances as on the source.
        /// </summary>
        public static void CopyAllProperties(object objSource, object objDestination, params string[] columnsToIgnore)
        {
            List<string> columns = new List<string>();
            if (columnsToIgnore != null) columns.AddRange(columnsToIgnore);
            foreach (PropertyInfo prop in objSource.GetType().GetProperties())
            {
                if (!columns.Contains(prop.Name))
                {
                    if (prop.CanWrite)
                    {
                        prop.SetValue(objDestination, prop.GetValue(objSource, null), null);
                    }
                }
            }
        }


        #endregion Support methods
    }
}
