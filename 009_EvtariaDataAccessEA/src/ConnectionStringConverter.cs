/*
 * Translates connection strings between ODBC and SQL Server forms using a keyword table
 * deserialized from XML, either from an embedded resource or from a file. Each conversion parses
 * the input with the framework's connection string builder and looks up every key in the table.
 * The first matching ConnectionStringKeyword produces the target key and value. Keys with no
 * mapping, or whose mapping returns false, are dropped from the output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using Evtaria.DataAccess.Base;

namespace Evtaria.DataAccess.EA
{
    [Serializable()]
    [XmlRoot("ConnectionStringConverter")]
    public class ConnectionStringConverter
    {
        [XmlArray("Keywords")]
        [XmlArrayItem("Keyword")]
        public List<ConnectionStringKeyword> Keywords { get; set; }

        /// <summary>
        /// Throws InvalidOperationException when the manifest resource is absent, so a wrong
        /// namespace or build action fails here rather than producing an empty table.
        /// </summary>
        public static ConnectionStringConverter Create()
        {
            Assembly currentAssembly = Assembly.GetExecutingAssembly();
            XmlSerializer serializer = new XmlSerializer(typeof(ConnectionStringConverter));

            using (Stream stream = currentAssembly.GetManifestResourceStream("Evtaria.DataAccess.EA.ConnectionStringConverter.xml"))
            {
                if (stream == null)
                {
                    throw new InvalidOperationException("Embedded resource ConnectionStringConverter.xml not found!");
                }

                return serializer.Deserialize(stream) as ConnectionStringConverter;
            }
        }

        public static ConnectionStringConverter Create(String strConnectionStringConverterXmlFile)
        {
            return Evtaria.Xml.XmlObjectSerializer.GetObjectFromXmlFile(strConnectionStringConverterXmlFile, typeof(ConnectionStringConverter)) as ConnectionStringConverter;
        }

        /// <summary>
        /// Matches against a comma-separated list, ignoring case and empty entries but not trimming
        /// spaces. For example, "Data Source,Server" matches "server" but not " Server". If several
        /// keywords list the same name, the first one wins.
        /// </summary>
        private ConnectionStringKeyword GetSQLKeyword(String strSQLKeyword)
        {
            return Keywords.Where(kws => kws.KeywordsSQLAsString.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Contains(strSQLKeyword, StringComparer.CurrentCultureIgnoreCase)).FirstOrDefault();
        }

        /// <summary>
        /// Same lookup as GetSQLKeyword, but against KeywordsODBC as a collection instead of a
        /// comma-separated string.
        /// </summary>
        private ConnectionStringKeyword GetODBCKeyword(String strODBCKeyword)
        {
            return Keywords.Where(kws => kws.KeywordsODBC.Contains(strODBCKeyword, StringComparer.CurrentCultureIgnoreCase)).FirstOrDefault();
        }

        public String ODBCConnectionStringtoSQL(String strODBC)
        {
            OdbcConnectionStringBuilder odbcConnectionStringBuilder = new OdbcConnectionStringBuilder(strODBC);
            SqlConnectionStringBuilder sqlConnectionStringBuilder = new SqlConnectionStringBuilder();

            foreach (String strODBCKey in odbcConnectionStringBuilder.Keys)
            {
                ConnectionStringKeyword kw = GetODBCKeyword(strODBCKey);
                if (kw != null)
                {
                    String strSQLKey;
                    String strSQLVal;
                    if (kw.ToSQL(odbcConnectionStringBuilder[strODBCKey].ToString(), out strSQLKey, out strSQLVal))
                    {
                        // SqlConnectionStringBuilder rejects unknown keywords with
                        // ArgumentException, so a mapping that yields an unrecognized SQL key
                        // throws here. If two ODBC keys map to the same SQL key, the later one
                        // overwrites the earlier.
                        sqlConnectionStringBuilder[strSQLKey] = strSQLVal;
                    }
                }
            }

            return sqlConnectionStringBuilder.ConnectionString;
        }
        public String SQLConnectionStringtoODBC(String strSQL)
        {
            OdbcConnectionStringBuilder odbcConnectionStringBuilder = new OdbcConnectionStringBuilder();
            SqlConnectionStringBuilder sqlConnectionStringBuilder = new SqlConnectionStringBuilder(strSQL);

            // SqlConnectionStringBuilder.Keys enumerates all keywords it knows, not only those
            // present in strSQL, so ToODBC is also called with default values of unset keys.
            foreach (String strSQLKey in sqlConnectionStringBuilder.Keys)
            {
                ConnectionStringKeyword kw = GetSQLKeyword(strSQLKey);
                if (kw != null)
                {
                    String strODBCKey;
                    String strODBCVal;
                    if (kw.ToODBC(sqlConnectionStringBuilder[strSQLKey].ToString(), out strODBCKey, out strODBCVal))
                    {
                        odbcConnectionStringBuilder[strODBCKey] = strODBCVal;
                    }
                }
            }

            return odbcConnectionStringBuilder.ConnectionString;
        }
    }
}
