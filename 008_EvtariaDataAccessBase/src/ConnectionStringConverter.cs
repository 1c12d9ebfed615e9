using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Evtaria.Xml;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Xml;
using System.Reflection;
using System.IO;

namespace Evtaria.DataAccess.Base
{
    /// <summary>
    /// Describes a Keyword Mapping ConnectionString ODBC <=> SQL
    /// </summary>
    [Serializable]
    [XmlRoot("Keyword")]
    public class ConnectionStringKeyword
    {
        /// <summary>
        /// Equals Server Name in SQL.<br />
        /// There can be more than one.
        /// </summary>
        [XmlAttribute("sql")]
        public string KeywordsSQLAsString { get; set; }
        /// <summary>
        /// Equals Data Source Name.<br />
        /// There can be more than one.
        /// </summary>
        [XmlAttribute("odbc")]
        public string KeywordsODBCAsString { get; set; }
        /// <summary>
        /// Defines the type of the value. Almost all values are string (typeof(string).Name or "String"), but it can be bool, then the value should be converted: YES equals True, NO equals False.
        /// </summary>
        [XmlAttribute("type")]
        public string ValueType { get; set; }

        // Helper Properies
        /// <summary>
        /// Splits SQLKeywords on ",". Uses class member KeywordsSQLAsString for its job.
        /// </summary>
        [XmlIgnore]
        internal string[] KeywordsSQL { set { KeywordsSQLAsString = String.Join(",", value); } get { return KeywordsSQLAsString.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries); } }
        /// <summary>
        /// Splits ODBCKeywords on ",". Uses class member KeywordsODBCAsString for its job.
        /// </summary>
        [XmlIgnore]
        public string[] KeywordsODBC { set { KeywordsODBCAsString = String.Join(",", value); } get { return KeywordsODBCAsString.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries); } }
        /// <summary>
        /// Returns the first string in array KeywordsSQL.
        /// </summary>
        [XmlIgnore]
        public string FirstKeywordSQL
        { get { if (KeywordsSQL != null) { return KeywordsSQL.FirstOrDefault(); } return null; } }
        /// <summary>
        /// Returns the first string in array KeywordsODBC.
        /// </summary>
        [XmlIgnore]
        public string FirstKeywordODBC
        { get { if (KeywordsODBC != null) { return KeywordsODBC.FirstOrDefault(); } return null; } }

        /// <summary>
        /// Converts the value to SQL Server format.<br />
        /// bool values come here as "yes" or "no" and will be converted to "true" or "false".
        /// </summary>
        public bool ToSQL(string strODBCValue, out string strSQLKey, out string strSQLValue)
        {
            // A keyword with an empty or missing sql list gives a null key, and the pair is then
            // skipped by the caller.
            strSQLKey = FirstKeywordSQL;
            strSQLValue = strODBCValue;

            if (strSQLKey == null)
            {
                return false;
            }

            // The type is compared with typeof(bool).Name, which is "Boolean", so the XML must use
            // exactly that spelling. Any other value, "bool" included, is passed through
            // unchanged.
            if (ValueType == typeof(bool).Name)
            {
                string str = strODBCValue.ToLower();

                // For a bool, anything other than "yes" or "true" (ignoring case) becomes "false",
                // including an empty string or "1".
                if (str == "yes" || str == "true")
                    strSQLValue = "true";
                else
                    strSQLValue = "false";
            }

            return true;
        }

        /// <summary>
        /// Converts the value to ODBC format.<br />
        /// bool values come here as "yes" or "no" and will be converted from "true" or "false".
        /// </summary>
        public bool ToODBC(string strSQLValue, out string strODBCKey, out string strODBCValue)
        {
            // Mirrors ToSQL: the first odbc keyword wins, and bool values become "yes" or "no",
            // with anything unrecognised mapping to "no".
            strODBCKey = FirstKeywordODBC;
            strODBCValue = strSQLValue;

            if (strODBCKey == null)
            {
                return false;
            }

            if (ValueType == typeof(bool).Name)
            {
                string str = strSQLValue.ToLower();

                if (str == "yes" || str == "true")
                    strODBCValue = "yes";
                else
                    strODBCValue = "no";
            }

            return true;
        }
    }

    /// <summary>
    /// Keyword map between ODBC and SQL Server connection strings, loaded from XML. Keys with no
    /// entry in the map are dropped during conversion.
    /// </summary>
    [Serializable]
    [XmlRoot("ConnectionStringConverter")]
    public class ConnectionStringConverter
    {
        /// <summary>
        /// Collection of Keyword Pairs ODBC <=> SQL
        /// </summary>
        [XmlArray("Keywords")]
        [XmlArrayItem("Keyword")]
        public List<ConnectionStringKeyword> Keywords { get; set; }

        /// <summary>
        /// Reads the map embedded in this assembly. The resource name has to match the assembly's
        /// default namespace plus file name, otherwise the stream is null and this throws.
        /// </summary>
        public static ConnectionStringConverter Create()
        {
            Assembly ea = Assembly.GetExecutingAssembly();
            XmlSerializer xml = new XmlSerializer(typeof(ConnectionStringConverter));
            using (Stream read = ea.GetManifestResourceStream("Evtaria.DataAccess.EA.ConnectionStringConverter.xml"))
            {
                if (read == null)
                {
                    throw new InvalidOperationException("Embedded resource ConnectionStringConverter.xml not found!");
                }
                return xml.Deserialize(read) as ConnectionStringConverter;
            }
        }

        public static ConnectionStringConverter Create(string strConnectionStringConverterXmlFile)
        {
            return XmlObjectSerializer.GetObjectFromXmlFile(strConnectionStringConverterXmlFile, typeof(ConnectionStringConverter)) as ConnectionStringConverter;
        }

        /// <summary>
        /// Matching is case-insensitive under the current culture, and the first entry containing
        /// the key wins, so the order of entries in the XML decides any overlap.
        /// </summary>
        private ConnectionStringKeyword GetSQLKeyword(string strSQLKeyword)
        {
            return
                (from kws in Keywords
                 where kws.KeywordsSQL.Contains(strSQLKeyword, StringComparer.CurrentCultureIgnoreCase)
                 select kws).FirstOrDefault<ConnectionStringKeyword>();
        }

        private ConnectionStringKeyword GetODBCKeyword(string strODBCKeyword)
        {
            return
                (from kws in Keywords
                 where kws.KeywordsODBC.Contains(strODBCKeyword, StringComparer.CurrentCultureIgnoreCase)
                 select kws).FirstOrDefault<ConnectionStringKeyword>();
        }

        public string ODBCConnectionStringtoSQL(string strODBC)
        {
            // Throws ArgumentException if the ODBC string cannot be parsed. A SQL key that also
            // appears in the SqlConnectionStringBuilder must be a keyword it recognises, otherwise
            // the assignment throws.
            OdbcConnectionStringBuilder odbc = new OdbcConnectionStringBuilder(strODBC);
            SqlConnectionStringBuilder sql = new SqlConnectionStringBuilder();

            foreach (string iKey in odbc.Keys)
            {
                var kw = GetODBCKeyword(iKey);
                string strSQLKey;
                string strSQLValue;
                if (kw != null && kw.ToSQL(odbc[iKey].ToString(), out strSQLKey, out strSQLValue))
                {
                    // When several ODBC keys map to the same SQL key, the one enumerated last
                    // overwrites the others.
                    sql[strSQLKey] = strSQLValue;
                }
            }
            return sql.ConnectionString;
        }

        public string SQLConnectionStringtoODBC(string strSQL)
        {
            OdbcConnectionStringBuilder odbc = new OdbcConnectionStringBuilder();
            SqlConnectionStringBuilder sql = new SqlConnectionStringBuilder(strSQL);

            foreach (string iKey in sql.Keys)
            {
                var kw = GetSQLKeyword(iKey);
                string strODBCKey;
                string strODBCValue;
                if (kw != null && kw.ToODBC(sql[iKey].ToString(), out strODBCKey, out strODBCValue))
                {
                    odbc[strODBCKey] = strODBCValue;
                }
            }
            return odbc.ConnectionString;
        }
    }
}
