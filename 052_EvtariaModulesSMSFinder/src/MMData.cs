using System;
using System.ComponentModel;
using System.Data;
using System.Data.Odbc;

namespace Evtaria.Modules.SMSFinder
{
    /// <summary>
    /// Typed data set over the MMINDEXREF table, which keeps the messages sent with a delivery
    /// notification until their final status is known.
    /// </summary>
    public partial class MMData : DataSet
    {
        public MMData()
        {
            DataSetName = "MMData";
            Tables.Add(new MMINDEXREFDataTable());
        }

        public partial class MMINDEXREFDataTable : TypedTableBase<MMINDEXREFRow>
        {
            public MMINDEXREFDataTable()
            {
                TableName = "MMINDEXREF";
                Columns.Add("ID", typeof(int));
                Columns.Add("MODULESERVICE", typeof(string));
                Columns.Add("MSGTIMESTAMP", typeof(DateTime));
                Columns.Add("SESSIONID", typeof(int));
                Columns.Add("STRINGREF", typeof(string));
                Columns.Add("SERVERID", typeof(string));
                Columns.Add("MSGINDEX", typeof(int));
                Columns.Add("PROTINDEX", typeof(int));
                Columns.Add("PROTMSGID", typeof(string));
                Columns.Add("PROTTRANSID", typeof(string));
                Columns.Add("ORIGINATOR", typeof(string));
                Columns.Add("DESTINATION", typeof(string));
                Columns.Add("PROFNAME", typeof(string));
                Columns.Add("LASTSTATUS", typeof(string));
                Columns.Add("STATUSDESC", typeof(string));
                Columns.Add("OPTIONS", typeof(int));
                Columns.Add("META", typeof(string));
            }

            protected override DataTable CreateInstance()
            {
                return new MMINDEXREFDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new MMINDEXREFRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(MMINDEXREFRow);
            }
        }

        public partial class MMINDEXREFRow : DataRow
        {
            internal MMINDEXREFRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int ID { get { return (int)this["ID"]; } }
            public string MODULESERVICE { get { return this["MODULESERVICE"] as string; } }
            public int SESSIONID { get { return (int)this["SESSIONID"]; } }
            public string STRINGREF { get { return this["STRINGREF"] as string; } }
            public int MSGINDEX { get { return (int)this["MSGINDEX"]; } }
            public string PROTMSGID { get { return this["PROTMSGID"] as string; } }
            public int OPTIONS { get { return (int)this["OPTIONS"]; } }

            public bool IsOPTIONSNull()
            {
                return IsNull("OPTIONS");
            }
        }
    }
}

namespace Evtaria.Modules.SMSFinder.MMDataTableAdapters
{
    /// <summary>
    /// Reads and writes MMINDEXREF over the caller's open ODBC connection.
    /// </summary>
    public partial class MMINDEXREFTableAdapter : Component
    {
        private const string SQL_INSERT = "INSERT INTO [MMEA].[dbo].[MMINDEXREF] ([MODULESERVICE], [MSGTIMESTAMP], [SESSIONID], [STRINGREF], [SERVERID], [MSGINDEX], [PROTINDEX], [PROTMSGID], [PROTTRANSID], [ORIGINATOR], [DESTINATION], [PROFNAME], [LASTSTATUS], [STATUSDESC], [OPTIONS], [META]) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
        private const string SQL_PENDING_WHERE = " FROM [MMINDEXREF] WHERE [MODULESERVICE] = ? AND [LASTSTATUS] = ? AND [SERVERID] = ? AND [MSGTIMESTAMP] > ?";
        private const string SQL_UPDATE_STATUS = "UPDATE [MMINDEXREF] SET [LASTSTATUS] = ?, [STATUSDESC] = ? WHERE [ID] = ?";

        private string m_strInsertCommandText = SQL_INSERT;

        public OdbcConnection Connection { get; set; }

        /// <summary>
        /// Removes the fixed database and schema prefix, so the insert runs against the database
        /// the connection string selects.
        /// </summary>
        public void ReplaceDBNameCommandText()
        {
            m_strInsertCommandText = m_strInsertCommandText.Replace("[MMEA].[dbo].", "");
        }

        public int Insert(string MODULESERVICE, DateTime? MSGTIMESTAMP, int? SESSIONID, string STRINGREF, string SERVERID, int? MSGINDEX, int? PROTINDEX, string PROTMSGID, string PROTTRANSID, string ORIGINATOR, string DESTINATION, string PROFNAME, string LASTSTATUS, string STATUSDESC, int? OPTIONS, string META)
        {
            using (OdbcCommand cmd = CreateCommand(m_strInsertCommandText, MODULESERVICE, MSGTIMESTAMP, SESSIONID, STRINGREF, SERVERID, MSGINDEX, PROTINDEX, PROTMSGID, PROTTRANSID, ORIGINATOR, DESTINATION, PROFNAME, LASTSTATUS, STATUSDESC, OPTIONS, META))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        public int? GetPendingMessagesCountNewerThan(string MODULESERVICE, string LASTSTATUS, string SERVERID, DateTime MSGTIMESTAMP)
        {
            using (OdbcCommand cmd = CreateCommand("SELECT COUNT(*)" + SQL_PENDING_WHERE, MODULESERVICE, LASTSTATUS, SERVERID, MSGTIMESTAMP))
            {
                object objCount = cmd.ExecuteScalar();
                return objCount == null || objCount is DBNull ? (int?)null : Convert.ToInt32(objCount);
            }
        }

        public MMData.MMINDEXREFDataTable GetPendingMessagesNewerThan(string MODULESERVICE, string LASTSTATUS, string SERVERID, DateTime MSGTIMESTAMP)
        {
            MMData.MMINDEXREFDataTable table = new MMData.MMINDEXREFDataTable();
            using (OdbcCommand cmd = CreateCommand("SELECT *" + SQL_PENDING_WHERE, MODULESERVICE, LASTSTATUS, SERVERID, MSGTIMESTAMP))
            using (OdbcDataReader reader = cmd.ExecuteReader())
            {
                table.Load(reader);
            }
            return table;
        }

        public int UpdateStatus(string LASTSTATUS, string STATUSDESC, int ID)
        {
            using (OdbcCommand cmd = CreateCommand(SQL_UPDATE_STATUS, LASTSTATUS, STATUSDESC, ID))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        private OdbcCommand CreateCommand(string strCommandText, params object[] values)
        {
            OdbcCommand cmd = new OdbcCommand(strCommandText, Connection);
            foreach (object value in values)
            {
                cmd.Parameters.Add(new OdbcParameter { Value = value ?? DBNull.Value });
            }
            return cmd;
        }
    }
}
