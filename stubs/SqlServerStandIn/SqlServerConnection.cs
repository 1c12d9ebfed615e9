// Stands in for Microsoft SQL Server, which the MMEA database runs on and which can't be had here.
// The connection, command and transaction below wrap MySqlConnector's and send the code's T-SQL
// to MariaDB 10.11 started with sql_mode=MSSQL (database "dbo"): a SQL Server connection string
// is turned into a MariaDB one, and what MariaDB does not speak (TOP, SCOPE_IDENTITY, NOLOCK,
// GETDATE/GETUTCDATE, DATEADD/DATEDIFF, CONVERT, LEN, EXEC of a procedure) is rewritten. LINQ to SQL contexts are built on SqlServerConnection.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace SqlServerStandIn
{
    /// <summary>
    /// A connection to the database, opened from a SQL Server or ODBC connection string.
    /// </summary>
    public class SqlServerConnection : DbConnection
    {
        private readonly MySqlConnection m_Connection = new MySqlConnection();
        private string m_strConnectionString;

        public SqlServerConnection()
        {
        }

        public SqlServerConnection(string strConnectionString)
        {
            ConnectionString = strConnectionString;
        }

        public override string ConnectionString
        {
            get { return m_strConnectionString ?? string.Empty; }
            set
            {
                m_strConnectionString = value;
                m_Connection.ConnectionString = ToMariaDb(value);
            }
        }

        public override string Database { get { return m_Connection.Database; } }
        public override string DataSource { get { return m_Connection.DataSource; } }
        public override string ServerVersion { get { return m_Connection.ServerVersion; } }
        public override ConnectionState State { get { return m_Connection.State; } }

        public override void ChangeDatabase(string databaseName) { m_Connection.ChangeDatabase(databaseName); }
        public override void Open() { m_Connection.Open(); }
        public override void Close() { m_Connection.Close(); }

        /// <summary>
        /// Joins the ambient transaction (a TransactionScope around LINQ to SQL work).
        /// </summary>
        public override void EnlistTransaction(System.Transactions.Transaction transaction) { m_Connection.EnlistTransaction(transaction); }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return new SqlServerTransaction(this, m_Connection.BeginTransaction(isolationLevel));
        }

        protected override DbCommand CreateDbCommand()
        {
            return new SqlServerCommand(this, m_Connection.CreateCommand());
        }

        internal MySqlConnection Inner { get { return m_Connection; } }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                m_Connection.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Maps the keywords of a SQL Server ("Data Source=host,port;Initial Catalog=..") or ODBC
        /// ("Server=..;Port=..;Database=..;Uid=..;Pwd=..") string; keywords MariaDB has no use for
        /// (Driver, Integrated Security, APP, MultipleActiveResultSets...) are dropped.
        /// </summary>
        internal static string ToMariaDb(string strConnectionString)
        {
            var source = new DbConnectionStringBuilder { ConnectionString = strConnectionString ?? "" };
            var target = new MySqlConnectionStringBuilder();
            foreach (string strKey in source.Keys)
            {
                string strValue = Convert.ToString(source[strKey]);
                switch (strKey.Replace(" ", "").ToLowerInvariant())
                {
                    case "datasource":
                    case "server":
                    case "address":
                    case "addr":
                        string[] hostAndPort = strValue.Replace("tcp:", "").Split(',');
                        target.Server = hostAndPort[0];
                        if (hostAndPort.Length > 1)
                            target.Port = uint.Parse(hostAndPort[1].Trim());
                        break;
                    case "port":
                        target.Port = uint.Parse(strValue);
                        break;
                    case "initialcatalog":
                    case "database":
                        target.Database = strValue;
                        break;
                    case "userid":
                    case "uid":
                    case "user":
                        target.UserID = strValue;
                        break;
                    case "password":
                    case "pwd":
                        target.Password = strValue;
                        break;
                    case "connecttimeout":
                    case "connectiontimeout":
                    case "timeout":
                        target.ConnectionTimeout = uint.Parse(strValue);
                        break;
                }
            }
            // The CALLs that stand for EXEC pass OUTPUT arguments through user variables.
            target.AllowUserVariables = true;
            return target.ConnectionString;
        }
    }

    /// <summary>
    /// A command whose text is rewritten from T-SQL before it reaches MariaDB.
    /// </summary>
    public class SqlServerCommand : DbCommand
    {
        private readonly MySqlCommand m_Command;
        private SqlServerConnection m_Connection;
        private SqlServerTransaction m_Transaction;

        internal SqlServerCommand(SqlServerConnection connection, MySqlCommand command)
        {
            m_Connection = connection;
            m_Command = command;
        }

        public override string CommandText
        {
            get { return m_Command.CommandText; }
            set { m_Command.CommandText = ToMariaDb(value); }
        }

        public override int CommandTimeout { get { return m_Command.CommandTimeout; } set { m_Command.CommandTimeout = value; } }
        public override CommandType CommandType { get { return m_Command.CommandType; } set { m_Command.CommandType = value; } }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get { return m_Command.UpdatedRowSource; } set { m_Command.UpdatedRowSource = value; } }

        protected override DbConnection DbConnection
        {
            get { return m_Connection; }
            set
            {
                m_Connection = (SqlServerConnection)value;
                m_Command.Connection = m_Connection == null ? null : m_Connection.Inner;
            }
        }

        protected override DbParameterCollection DbParameterCollection { get { return m_Command.Parameters; } }

        protected override DbTransaction DbTransaction
        {
            get { return m_Transaction; }
            set
            {
                // As with SQL Server, a transaction that has been committed or rolled back is left
                // out (its Connection is null then), so a context keeps working after it.
                m_Transaction = (SqlServerTransaction)value;
                m_Command.Transaction = m_Transaction == null || m_Transaction.Inner.Connection == null ? null : m_Transaction.Inner;
            }
        }

        public override void Cancel() { m_Command.Cancel(); }
        public override void Prepare() { m_Command.Prepare(); }
        protected override DbParameter CreateDbParameter() { return m_Command.CreateParameter(); }

        public override int ExecuteNonQuery()
        {
            List<DbParameter> outputs = PrepareExec();
            if (outputs == null)
                return m_Command.ExecuteNonQuery();

            // A procedure gives its return value as a row with the one column RETURN_VALUE, and
            // the closing SELECT gives the output variables (columns @out0, @out1...).
            using (DbDataReader reader = m_Command.ExecuteReader())
            {
                do
                {
                    while (reader.Read())
                    {
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            string strName = reader.GetName(i);
                            object value = reader.IsDBNull(i) ? null : reader.GetValue(i);
                            if (strName == "RETURN_VALUE" && m_ReturnValue != null)
                                m_ReturnValue.Value = Convert.ToInt32(value);
                            else if (strName.StartsWith("@out"))
                                outputs[int.Parse(strName.Substring(4))].Value = value;
                        }
                    }
                }
                while (reader.NextResult());
            }
            return -1;
        }

        public override object ExecuteScalar()
        {
            PrepareExec();
            return m_Command.ExecuteScalar();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            PrepareExec();
            DbDataReader reader = m_Command.ExecuteReader(behavior);
            return m_ReturnValue == null ? reader : new SqlServerDataReader(reader, m_ReturnValue);
        }

        private static readonly Regex EXEC = new Regex(@"^\s*EXEC(?:UTE)?\s+(?:@\w+\s*=\s*)?((?:\[?\w+\]?\.)?\[?\w+\]?)(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex ODBC_CALL = new Regex(@"^\s*\{\s*(\?\s*=\s*)?call\s+([^\s(}]+)\s*(\(.*\))?\s*\}\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex OUTPUT = new Regex(@"\s+OUT(?:PUT)?\s*$", RegexOptions.IgnoreCase);

        /// <summary>
        /// "EXEC @RETURN_VALUE = [dbo].[sp] @a = @p0, @b = @p1 OUTPUT" becomes
        /// "SET @out0 = @p1; CALL [dbo].[sp](@p0, @out0); SELECT @out0". A MariaDB procedure returns
        /// no value: the return value reads 0 unless the procedure selects a RETURN_VALUE. The
        /// OUTPUT arguments go through user variables. ExecuteNonQuery reads both back. Returns
        /// the OUTPUT parameters, or null for no EXEC.
        /// </summary>
        private DbParameter m_ReturnValue;

        private List<DbParameter> PrepareExec()
        {
            // ODBC's call escape "{? = call sp (?, ?) }": the first parameter takes the return value,
            // the others go to the ?s in their order.
            Match call = ODBC_CALL.Match(m_Command.CommandText ?? "");
            if (call.Success)
            {
                if (call.Groups[1].Success)
                {
                    m_ReturnValue = m_Command.Parameters[0];
                    m_ReturnValue.Value = 0;
                    m_Command.Parameters.RemoveAt(0);
                }
                m_Command.CommandType = CommandType.Text;
                m_Command.CommandText = "CALL " + call.Groups[2].Value + (call.Groups[3].Success ? call.Groups[3].Value : "()");
                return new List<DbParameter>();
            }
            Match match = EXEC.Match(m_Command.CommandText ?? "");
            if (!match.Success)
                return null;

            var outputs = new List<DbParameter>();
            var args = new List<string>();
            var sbSet = new StringBuilder();
            foreach (string strArg in match.Groups[2].Value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string strValue = OUTPUT.Replace(strArg, "");
                bool bOutput = strValue.Length != strArg.Length;
                strValue = strValue.Substring(strValue.IndexOf('=') + 1).Trim();
                if (bOutput)
                {
                    string strVariable = "@out" + outputs.Count;
                    sbSet.Append("SET ").Append(strVariable).Append(" = ").Append(strValue).Append("; ");
                    outputs.Add(m_Command.Parameters[strValue]);
                    strValue = strVariable;
                }
                args.Add(strValue);
            }
            foreach (MySqlParameter parameter in m_Command.Parameters)
            {
                if (parameter.Direction == ParameterDirection.ReturnValue || parameter.ParameterName.TrimStart('@') == "RETURN_VALUE")
                {
                    m_ReturnValue = parameter;
                    parameter.Value = 0;
                }
                parameter.Direction = ParameterDirection.Input;
            }

            var sb = new StringBuilder(sbSet.ToString());
            sb.Append("CALL ").Append(match.Groups[1].Value).Append('(').Append(string.Join(", ", args)).Append(')');
            if (outputs.Count > 0)
            {
                sb.Append("; SELECT ");
                for (int i = 0; i < outputs.Count; i++)
                    sb.Append(i == 0 ? "" : ", ").Append("@out").Append(i);
            }
            m_Command.CommandText = sb.ToString();
            return outputs;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                m_Command.Dispose();
            base.Dispose(disposing);
        }

        private static readonly Regex TOP = new Regex(@"\bSELECT(\s+DISTINCT)?\s+TOP\s*(\(\s*([^()]+?)\s*\)|(\d+))\s*", RegexOptions.IgnoreCase);
        private static readonly Regex IDENTITY = new Regex(@"\b(CONVERT\s*\(\s*\w+\s*,\s*SCOPE_IDENTITY\s*\(\s*\)\s*\)|SCOPE_IDENTITY\s*\(\s*\)|@@IDENTITY)", RegexOptions.IgnoreCase);
        private static readonly Regex NEXT_STATEMENT = new Regex(@"(?<=[^;\s(])(\s+)(?=SELECT LAST_INSERT_ID\(\))");
        private static readonly Regex NOLOCK = new Regex(@"\s*(WITH\s*)?\(\s*NOLOCK\s*\)", RegexOptions.IgnoreCase);
        private static readonly Regex GETUTCDATE = new Regex(@"\bGETUTCDATE\s*\(\s*\)", RegexOptions.IgnoreCase);
        private static readonly Regex GETDATE = new Regex(@"\bGETDATE\s*\(\s*\)", RegexOptions.IgnoreCase);
        private static readonly Regex COUNT_BIG = new Regex(@"\bCOUNT_BIG\s*\(", RegexOptions.IgnoreCase);
        private static readonly Regex LEN = new Regex(@"\bLEN\s*\(", RegexOptions.IgnoreCase);
        private static readonly Regex TYPED_FUNCTION = new Regex(@"\b(DATEADD|DATEDIFF|CONVERT)\s*\(\s*(\w+)(?:\s*\(\s*(?:\d+|MAX)\s*\))?\s*,", RegexOptions.IgnoreCase);
        private static readonly Regex INTEGER_DIVISION = new Regex(@"^\s*/(?=\s*(@\w+|\d+)\b(?!\.))");
        private static readonly Regex COUNT_OF_DERIVED = new Regex(@"\bCOUNT\(\*\)\s+FROM\s+\(\s*SELECT NULL AS \[EMPTY\]\s+", RegexOptions.IgnoreCase);
        private static readonly Regex DERIVED_END = new Regex(@"\G\s*\)\s*AS\s+\[\w+\]");
        private static readonly Regex TABLE_FUNCTION_NO_ARGUMENTS = new Regex(@"\b(FROM|JOIN)(\s+(?:\[dbo\]\.)?\[fn_\w+\])\s*\(\s*\)", RegexOptions.IgnoreCase);
        private static readonly Regex TABLE_FUNCTION_OF_TENANT = new Regex(@"(?:\[dbo\]\.)?\[(fn_GetEntityIdsOfSameTenant2?)\]\s*\(", RegexOptions.IgnoreCase);
        /// <summary>
        /// fn_GetEntityIdsOfSameTenant(entityId, entityType, entityTypeToQuery): the ids of the entities
        /// of entityTypeToQuery that share a tenant with the entity, and the public ones (no tenant or
        /// tenant 0); fn_GetEntityIdsOfSameTenant2(userId, entityId, entityType, entityTypeToQuery): of
        /// those, the ones that share that tenant with the user too.
        /// </summary>
        private const string ENTITY_IDS_OF_SAME_TENANT = "(SELECT DISTINCT q.[EntityID] FROM [TenantEntities] q WHERE q.[EntityType] = ({2}) AND (IFNULL(q.[TenantID], 0) = 0 OR (q.[TenantID] IN (SELECT e.[TenantID] FROM [TenantEntities] e WHERE e.[EntityID] = ({0}) AND e.[EntityType] = ({1})){3})))";
        private const string AND_OF_USER = " AND q.[TenantID] IN (SELECT u.[TenantID] FROM [TenantEntities] u WHERE u.[EntityID] = ({0}) AND u.[EntityType] = 1)";
        private static readonly Regex COUNT_OF_CASE = new Regex(@"\bCOUNT\(\*\)\s+FROM\s+\(\s*SELECT\s+\(CASE\s+WHEN\s+", RegexOptions.IgnoreCase);
        private static readonly Regex CASE_REST = new Regex(@"\G\s+THEN 1\s+WHEN NOT \((?<cond>.*?)\) THEN 0\s+ELSE NULL\s+END\) AS \[value\]\s+FROM\s+", RegexOptions.Singleline);
        private static readonly Regex CASE_END = new Regex(@"\G\s*\)\s*AS\s+\[(\w+)\]\s+WHERE\s+\[\1\]\.\[value\]\s*=\s*1");
        private static readonly Regex DERIVED_START = new Regex(@"\bFROM\s*\(\s*(?=SELECT\s)", RegexOptions.IgnoreCase);
        private static readonly Regex DERIVED_ALIAS = new Regex(@"\G\s*\)\s*AS\s+\[(t\d+)\]");
        private static readonly Regex ONE_TABLE_SELECT = new Regex(@"^SELECT\s+(?:NULL AS \[EMPTY\]|\[(?<t>t\d+)\]\.\[\w+\](?:\s*,\s*\[\k<t>\]\.\[\w+\])*)\s+FROM\s+(?<table>(?:\[dbo\]\.)?\[\w+\]\s+AS\s+\[(?<alias>t\d+)\])(?<where>\s+WHERE\s.*?)?(?<limit>\s+LIMIT\s+\d+)?$", RegexOptions.Singleline);
        private static readonly Regex ALIAS_REFERENCE = new Regex(@"\[(t\d+)\]\.");
        private static readonly Regex UNION_ORDER_BY = new Regex(@"^(?<select>\s*SELECT\s.*?)\sFROM\s.*\bUNION\b.*\sORDER\s+BY\s+(?<by>[^()]*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex SELECTED_AS = new Regex(@"(?<=[\s,])([\w.\[\]]+)\s+AS\s+(\[?\w+\]?)", RegexOptions.IgnoreCase);
        private static readonly Regex COLUMN_NAME = new Regex(@"[\w.\[\]]+");

        /// <summary>
        /// The date parts of DATEADD/DATEDIFF, by their SQL Server names and abbreviations.
        /// </summary>
        private static readonly Dictionary<string, string> DATE_PARTS = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "year", "YEAR" }, { "yy", "YEAR" }, { "yyyy", "YEAR" }, { "quarter", "QUARTER" }, { "qq", "QUARTER" }, { "q", "QUARTER" },
            { "month", "MONTH" }, { "mm", "MONTH" }, { "m", "MONTH" }, { "week", "WEEK" }, { "wk", "WEEK" }, { "ww", "WEEK" },
            { "day", "DAY" }, { "dd", "DAY" }, { "d", "DAY" }, { "hour", "HOUR" }, { "hh", "HOUR" },
            { "minute", "MINUTE" }, { "mi", "MINUTE" }, { "n", "MINUTE" }, { "second", "SECOND" }, { "ss", "SECOND" }, { "s", "SECOND" },
        };

        /// <summary>
        /// The types of CONVERT that LINQ to SQL names without a length, as CAST takes them.
        /// </summary>
        private static readonly Dictionary<string, string> CONVERT_TYPES = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "Int", "SIGNED" }, { "BigInt", "SIGNED" }, { "SmallInt", "SIGNED" }, { "TinyInt", "SIGNED" },
            { "NVarChar", "CHAR" }, { "VarChar", "CHAR" }, { "NChar", "CHAR" }, { "Char", "CHAR" }, { "Float", "DOUBLE" }, { "Real", "DOUBLE" },
            { "DateTimeOffset", "DATETIME(3)" }, { "Bit", "SIGNED" },
        };

        /// <summary>
        /// Rewrites T-SQL for MariaDB: "SELECT TOP (n) x ..." becomes "SELECT x ... LIMIT n" (the
        /// LIMIT closes the SELECT's own parenthesis level), SCOPE_IDENTITY() becomes
        /// LAST_INSERT_ID() (a statement of its own), NOLOCK hints are dropped, GETDATE/GETUTCDATE become NOW/UTC_TIMESTAMP, COUNT_BIG COUNT,
        /// "DATEADD(minute, n, x)" becomes "DATE_ADD(x, INTERVAL (n) MINUTE)" and "DATEDIFF(minute, a, b)"
        /// "TIMESTAMPDIFF(MINUTE, a, b)", "CONVERT(Int, x)" "CAST(x AS SIGNED)" (a type's length dropped), "LEN(x)" "CHAR_LENGTH(RTRIM(x))"; a whole number (DATEDIFF, CONVERT to
        /// Int) divided by a whole number divides as whole numbers (DIV), as in SQL Server; "COUNT(*) FROM
        /// (SELECT NULL AS [EMPTY] FROM x WHERE y) AS [t]" counts "FROM x WHERE y" itself (MariaDB's
        /// derived tables can't see the columns of the query around them).
        /// </summary>
        internal static string ToMariaDb(string strSql)
        {
            if (string.IsNullOrEmpty(strSql))
                return strSql;

            strSql = IDENTITY.Replace(strSql, "LAST_INSERT_ID()");
            strSql = NEXT_STATEMENT.Replace(strSql, ";$1");
            strSql = NOLOCK.Replace(strSql, "");
            strSql = GETUTCDATE.Replace(strSql, "UTC_TIMESTAMP()");
            strSql = GETDATE.Replace(strSql, "NOW()");
            // COUNT is already a BIGINT in MariaDB.
            strSql = COUNT_BIG.Replace(strSql, "COUNT(");
            // A table-valued function without arguments is a view of MMEA.sql.
            strSql = TABLE_FUNCTION_NO_ARGUMENTS.Replace(strSql, "$1$2");

            Match match;
            int nFrom = 0;
            // A table-valued function with arguments (MariaDB has none) is the query it stands for.
            while ((match = TABLE_FUNCTION_OF_TENANT.Match(strSql, nFrom)).Success)
            {
                nFrom = match.Index + 1;
                int nEnd;
                List<string> args = Arguments(strSql, match.Index + match.Length, out nEnd);
                bool bOfUser = match.Groups[1].Value.EndsWith("2");
                if (args.Count != (bOfUser ? 4 : 3))
                    continue;
                if (bOfUser)
                    args.Add(string.Format(AND_OF_USER, args[0]));
                else
                    args.Insert(0, null);
                strSql = strSql.Substring(0, match.Index) + string.Format(ENTITY_IDS_OF_SAME_TENANT, args[1], args[2], args[3], bOfUser ? args[4] : "") + strSql.Substring(nEnd);
            }
            nFrom = 0;
            while ((match = TYPED_FUNCTION.Match(strSql, nFrom)).Success)
            {
                nFrom = match.Index + 1;
                string strFunction = match.Groups[1].Value.ToUpperInvariant();
                string strType;
                int nEnd;
                List<string> args = Arguments(strSql, match.Index + match.Length, out nEnd);
                string strCall = null;
                if (strFunction == "CONVERT")
                {
                    if (args.Count == 1 && CONVERT_TYPES.TryGetValue(match.Groups[2].Value, out strType))
                        strCall = "CAST(" + args[0] + " AS " + strType + ")";
                }
                else if (args.Count == 2 && DATE_PARTS.TryGetValue(match.Groups[2].Value, out strType))
                {
                    strCall = strFunction == "DATEADD"
                        ? "DATE_ADD(" + args[1] + ", INTERVAL (" + args[0] + ") " + strType + ")"
                        : "TIMESTAMPDIFF(" + strType + ", " + args[0] + ", " + args[1] + ")";
                }
                if (strCall == null)
                    continue;
                string strRest = strSql.Substring(nEnd);
                if (strCall.StartsWith("TIMESTAMPDIFF") || strCall.EndsWith("SIGNED)"))
                    strRest = INTEGER_DIVISION.Replace(strRest, " DIV");
                strSql = strSql.Substring(0, match.Index) + strCall + strRest;
            }
            // LEN counts the characters without the trailing blanks.
            nFrom = 0;
            while ((match = LEN.Match(strSql, nFrom)).Success)
            {
                nFrom = match.Index + 1;
                int nEnd;
                List<string> args = Arguments(strSql, match.Index + match.Length, out nEnd);
                if (args.Count == 1)
                    strSql = strSql.Substring(0, match.Index) + "CHAR_LENGTH(RTRIM(" + args[0] + "))" + strSql.Substring(nEnd);
            }

            while ((match = COUNT_OF_DERIVED.Match(strSql)).Success)
            {
                int nStart = match.Index + match.Length;
                int nEnd = EndOfStatement(strSql, nStart);
                Match end = DERIVED_END.Match(strSql, nEnd);
                if (!end.Success)
                    break;
                strSql = strSql.Substring(0, match.Index) + "COUNT(*) " + strSql.Substring(nStart, nEnd - nStart) + strSql.Substring(end.Index + end.Length);
            }

            // "COUNT(*) FROM (SELECT (CASE WHEN c THEN 1 WHEN NOT (c) THEN 0 ELSE NULL END) AS [value]
            // FROM x) AS [t] WHERE [t].[value] = 1" (a Count with a condition) counts "FROM x WHERE c".
            nFrom = 0;
            while ((match = COUNT_OF_CASE.Match(strSql, nFrom)).Success)
            {
                nFrom = match.Index + 1;
                int nCondStart = match.Index + match.Length;
                int nCondEnd = strSql.IndexOf(" THEN 1", nCondStart, StringComparison.Ordinal);
                Match rest = nCondEnd < 0 ? Match.Empty : CASE_REST.Match(strSql, nCondEnd);
                string strCond = nCondEnd < 0 ? null : strSql.Substring(nCondStart, nCondEnd - nCondStart).Trim();
                if (!rest.Success || rest.Groups["cond"].Value.Trim() != strCond)
                    continue;
                int nFromStart = rest.Index + rest.Length;
                int nFromEnd = EndOfStatement(strSql, nFromStart);
                Match end = CASE_END.Match(strSql, nFromEnd);
                if (!end.Success)
                    continue;
                strSql = strSql.Substring(0, match.Index) + "COUNT(*) FROM " + strSql.Substring(nFromStart, nFromEnd - nFromStart) + " WHERE " + strCond + strSql.Substring(end.Index + end.Length);
            }

            while ((match = TOP.Match(strSql)).Success)
            {
                string strCount = match.Groups[3].Success ? match.Groups[3].Value : match.Groups[4].Value;
                int nEnd = EndOfStatement(strSql, match.Index + match.Length);
                var sb = new StringBuilder();
                sb.Append(strSql, 0, match.Index);
                sb.Append("SELECT").Append(match.Groups[1].Value).Append(' ');
                sb.Append(strSql, match.Index + match.Length, nEnd - match.Index - match.Length);
                sb.Append(" LIMIT ").Append(strCount);
                sb.Append(strSql, nEnd, strSql.Length - nEnd);
                strSql = sb.ToString();
            }

            // "FROM (SELECT [t1].[a] FROM [x] AS [t1] WHERE [t1].[b] = [t0].[c]) AS [t2]" (what LINQ to
            // SQL writes for a FirstOrDefault or Any in a projection) reads "FROM [x] AS [t1] WHERE ..."
            // and [t2] becomes [t1]: MariaDB's derived tables can't see the columns of the query around
            // them. The aliases of one query are all different.
            nFrom = 0;
            while ((match = DERIVED_START.Match(strSql, nFrom)).Success)
            {
                nFrom = match.Index + 1;
                int nInner = match.Index + match.Length;
                int nInnerEnd = EndOfStatement(strSql, nInner);
                Match alias = DERIVED_ALIAS.Match(strSql, nInnerEnd);
                Match inner = ONE_TABLE_SELECT.Match(strSql.Substring(nInner, nInnerEnd - nInner));
                if (!alias.Success || !inner.Success || (inner.Groups["t"].Success && inner.Groups["t"].Value != inner.Groups["alias"].Value))
                    continue;
                string strWhere = inner.Groups["where"].Value;
                bool bOuterReference = false;
                foreach (Match reference in ALIAS_REFERENCE.Matches(strWhere))
                    bOuterReference |= reference.Groups[1].Value != inner.Groups["alias"].Value && !strWhere.Contains("AS [" + reference.Groups[1].Value + "]");
                int nAfter = alias.Index + alias.Length;
                string strAfter = strSql.Substring(nAfter).TrimStart();
                if (!bOuterReference || (inner.Groups["limit"].Success && strAfter.Length > 0 && strAfter[0] != ')' && strAfter[0] != ';'))
                    continue;
                strSql = strSql.Substring(0, match.Index) + "FROM " + inner.Groups["table"].Value + strWhere + inner.Groups["limit"].Value + strSql.Substring(nAfter);
                strSql = strSql.Replace("[" + alias.Groups[1].Value + "].", "[" + inner.Groups["alias"].Value + "].");
                nFrom = 0;
            }

            // "SELECT a AS x ... UNION SELECT ... ORDER BY a": SQL Server takes a column of the first
            // select by its source name; MariaDB orders a UNION by the name it has in the result, x.
            match = UNION_ORDER_BY.Match(strSql);
            if (match.Success)
            {
                var names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (Match column in SELECTED_AS.Matches(match.Groups["select"].Value))
                    names[column.Groups[1].Value] = column.Groups[2].Value;
                string strName;
                strSql = strSql.Substring(0, match.Groups["by"].Index) + COLUMN_NAME.Replace(match.Groups["by"].Value, m => names.TryGetValue(m.Value, out strName) ? strName : m.Value);
            }
            return strSql;
        }

        /// <summary>
        /// The end of the statement that starts before nStart: the parenthesis that closes its
        /// level, a ';' on its level, or the end of the text. Quoted text is skipped.
        /// </summary>
        private static int EndOfStatement(string strSql, int nStart)
        {
            int nDepth = 0;
            for (int i = nStart; i < strSql.Length; i++)
            {
                char c = strSql[i];
                if (c == '\'' || c == '[' || c == '"' || c == '`')
                {
                    char cClose = c == '[' ? ']' : c;
                    i = strSql.IndexOf(cClose, i + 1);
                    if (i < 0)
                        return strSql.Length;
                }
                else if (c == '(')
                    nDepth++;
                else if (c == ')')
                {
                    if (nDepth == 0)
                        return TrimEnd(strSql, i);
                    nDepth--;
                }
                else if (c == ';' && nDepth == 0)
                    return TrimEnd(strSql, i);
            }
            return TrimEnd(strSql, strSql.Length);
        }

        /// <summary>
        /// The arguments of a call from nStart (after its first argument's comma) up to its closing
        /// parenthesis, split at the commas of its own level; nEnd is the position after the parenthesis.
        /// </summary>
        private static List<string> Arguments(string strSql, int nStart, out int nEnd)
        {
            var args = new List<string>();
            int nDepth = 0;
            int nArg = nStart;
            for (int i = nStart; i < strSql.Length; i++)
            {
                char c = strSql[i];
                if (c == '\'' || c == '[' || c == '"' || c == '`')
                {
                    i = strSql.IndexOf(c == '[' ? ']' : c, i + 1);
                    if (i < 0)
                        break;
                }
                else if (c == '(')
                    nDepth++;
                else if ((c == ')' && nDepth-- == 0) || (c == ',' && nDepth == 0))
                {
                    args.Add(strSql.Substring(nArg, i - nArg).Trim());
                    nArg = i + 1;
                    if (c == ')')
                    {
                        nEnd = i + 1;
                        return args;
                    }
                }
            }
            nEnd = strSql.Length;
            return new List<string>();
        }

        private static int TrimEnd(string strSql, int nEnd)
        {
            while (nEnd > 0 && char.IsWhiteSpace(strSql[nEnd - 1]))
                nEnd--;
            return nEnd;
        }
    }

    /// <summary>
    /// The rows of a procedure that also gives a return value: the procedure selects it after
    /// them, as a last row with the one column RETURN_VALUE, which is read into the return value
    /// parameter when the reader moves past the rows, as SQL Server sets it once they are read.
    /// </summary>
    public class SqlServerDataReader : DbDataReader
    {
        private readonly DbDataReader m_Reader;
        private readonly DbParameter m_ReturnValue;

        internal SqlServerDataReader(DbDataReader reader, DbParameter returnValue)
        {
            m_Reader = reader;
            m_ReturnValue = returnValue;
        }

        public override bool NextResult()
        {
            if (!m_Reader.NextResult())
                return false;
            if (m_Reader.FieldCount != 1 || m_Reader.GetName(0) != "RETURN_VALUE")
                return true;
            if (m_Reader.Read() && !m_Reader.IsDBNull(0))
                m_ReturnValue.Value = Convert.ToInt32(m_Reader.GetValue(0));
            return NextResult();
        }

        public override void Close() { while (!m_Reader.IsClosed && NextResult()) { } m_Reader.Close(); }
        public override bool Read() { return m_Reader.Read(); }
        public override int Depth { get { return m_Reader.Depth; } }
        public override int FieldCount { get { return m_Reader.FieldCount; } }
        public override bool HasRows { get { return m_Reader.HasRows; } }
        public override bool IsClosed { get { return m_Reader.IsClosed; } }
        public override int RecordsAffected { get { return m_Reader.RecordsAffected; } }
        public override object this[int ordinal] { get { return m_Reader[ordinal]; } }
        public override object this[string name] { get { return m_Reader[name]; } }
        public override bool GetBoolean(int ordinal) { return m_Reader.GetBoolean(ordinal); }
        public override byte GetByte(int ordinal) { return m_Reader.GetByte(ordinal); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return m_Reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override char GetChar(int ordinal) { return m_Reader.GetChar(ordinal); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return m_Reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override string GetDataTypeName(int ordinal) { return m_Reader.GetDataTypeName(ordinal); }
        public override DateTime GetDateTime(int ordinal) { return m_Reader.GetDateTime(ordinal); }
        public override decimal GetDecimal(int ordinal) { return m_Reader.GetDecimal(ordinal); }
        public override double GetDouble(int ordinal) { return m_Reader.GetDouble(ordinal); }
        public override System.Collections.IEnumerator GetEnumerator() { return ((System.Collections.IEnumerable)m_Reader).GetEnumerator(); }
        public override Type GetFieldType(int ordinal) { return m_Reader.GetFieldType(ordinal); }
        public override float GetFloat(int ordinal) { return m_Reader.GetFloat(ordinal); }
        public override Guid GetGuid(int ordinal) { return m_Reader.GetGuid(ordinal); }
        public override short GetInt16(int ordinal) { return m_Reader.GetInt16(ordinal); }
        public override int GetInt32(int ordinal) { return m_Reader.GetInt32(ordinal); }
        public override long GetInt64(int ordinal) { return m_Reader.GetInt64(ordinal); }
        public override string GetName(int ordinal) { return m_Reader.GetName(ordinal); }
        public override int GetOrdinal(string name) { return m_Reader.GetOrdinal(name); }
        public override DataTable GetSchemaTable() { return m_Reader.GetSchemaTable(); }
        public override string GetString(int ordinal) { return m_Reader.GetString(ordinal); }
        public override object GetValue(int ordinal) { return m_Reader.GetValue(ordinal); }
        public override int GetValues(object[] values) { return m_Reader.GetValues(values); }
        public override bool IsDBNull(int ordinal) { return m_Reader.IsDBNull(ordinal); }
    }

    /// <summary>
    /// A transaction of a SqlServerConnection.
    /// </summary>
    public class SqlServerTransaction : DbTransaction
    {
        private readonly SqlServerConnection m_Connection;
        private readonly MySqlTransaction m_Transaction;

        internal SqlServerTransaction(SqlServerConnection connection, MySqlTransaction transaction)
        {
            m_Connection = connection;
            m_Transaction = transaction;
        }

        internal MySqlTransaction Inner { get { return m_Transaction; } }

        public override IsolationLevel IsolationLevel { get { return m_Transaction.IsolationLevel; } }
        protected override DbConnection DbConnection { get { return m_Connection; } }
        public override void Commit() { m_Transaction.Commit(); }
        public override void Rollback() { m_Transaction.Rollback(); }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                m_Transaction.Dispose();
            base.Dispose(disposing);
        }
    }
}
