/*
 * Writes trace rows into a SQL Server table named LogTrace over ODBC. Each time an instance is
 * built, the constructor stores the connection string and runs three guarded scripts in a fixed
 * order: create the table, add the clustered primary key on ID, then add a getdate() default to
 * TimeStamp. Every script and every Log call opens its own connection and disposes it, so the
 * instance never holds an open connection. The connection string is the only state shared between
 * calls.
 */
using System;
using System.Data.Odbc;

namespace Evtaria.Common
{
    public class DbLogger
    {
        /// <summary>
        /// Set only in the constructor; every later connection in this class is opened from this
        /// value.
        /// </summary>
        public string DatabaseConnectionString
        {
            get;
            private set;
        }

        /// <summary>
        /// Creates LogTrace only when no object of that name exists, so building a logger against a
        /// prepared database does nothing here. ID is an identity column, so inserts never supply
        /// it. TimeStamp is NOT NULL and gets its value from the default that the third script
        /// adds.
        /// </summary>
        private string m_strSQLCreate1 
            =
            @"

        if not exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[LogTrace]')) 
	        CREATE TABLE [dbo].[LogTrace] (
	        [ID] [int] IDENTITY(1,1) NOT NULL,
	        [TimeStamp] [datetime] NOT NULL,
	        [SourceId] [nvarchar](100) NULL,
	        [ObjectId] [nvarchar](100) NULL,
	        [TrackingId] [nvarchar](100) NULL,
	        [MessageText] [nvarchar](1000) NULL,
	        [TraceData1] [nvarchar](100) NULL,
	        [TraceData2] [nvarchar](100) NULL,
	        [TraceData3] [nvarchar](100) NULL,
	        [Data] [nvarchar](max) NULL,
	        ) ON [PRIMARY]
";

        /// <summary>
        /// Must run after the table script because it alters LogTrace. The existence guard lets
        /// repeated construction pass without error.
        /// </summary>
        private string m_strSQLCreate2
            =
            @"

        -- Primary key
        if not exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[PK_LogTrace]')) 
        ALTER TABLE [dbo].[LogTrace] WITH NOCHECK ADD
	        CONSTRAINT [PK_LogTrace] PRIMARY KEY CLUSTERED
	        (
		        [ID]
	        ) ON [PRIMARY]
";
        /// <summary>
        /// The default stores the server's current time on insert. Both Log overloads leave
        /// TimeStamp out of their column lists, so without this default their inserts would break
        /// the NOT NULL rule.
        /// </summary>
        private string m_strSQLCreate3
            =
            @"

        if not exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[DF_LogTrace_TimeStamp]'))
	        ALTER TABLE [dbo].[LogTrace] ADD  CONSTRAINT [DF_LogTrace_TimeStamp]  DEFAULT (getdate()) FOR [TimeStamp]

";

        /// <summary>
        /// Open throws when the server cannot be reached or the connection string is unusable, so
        /// construction fails outright in that case. The scripts run in this order because the
        /// second and third alter the table that the first creates.
        /// </summary>
        public DbLogger(string strDbConnectionString)
        {
            DatabaseConnectionString = strDbConnectionString;

            using (OdbcConnection conn = new OdbcConnection(DatabaseConnectionString))
            {
                conn.Open();

                OdbcCommand cmd = new OdbcCommand(m_strSQLCreate1, conn);

                cmd.ExecuteNonQuery();
            }

            using (OdbcConnection conn = new OdbcConnection(DatabaseConnectionString))
            {
                conn.Open();

                OdbcCommand cmd = new OdbcCommand(m_strSQLCreate2, conn);

                cmd.ExecuteNonQuery();
            }

            using (OdbcConnection conn = new OdbcConnection(DatabaseConnectionString))
            {
                conn.Open();

                OdbcCommand cmd = new OdbcCommand(m_strSQLCreate3, conn);

                cmd.ExecuteNonQuery();
            }

        }
        /// <summary>
        /// Writes one row. TimeStamp comes from the column default, and TraceData2 and TraceData3
        /// stay NULL. Any argument may be null.
        /// </summary>
        public void Log(
                        string strSourceId
                        , string strObjectId
                        , string strTrackingId
                        , string strMessage
                        , string strTraceData1
                        , string strData
                       )
        {
            using (OdbcConnection conn = new OdbcConnection(DatabaseConnectionString))
            {
                conn.Open();

                // ODBC binds each question mark by position, not by parameter name, so the
                // Parameters.Add calls below must stay in the same order as this column list.
                OdbcCommand cmd = new OdbcCommand("INSERT INTO [LogTrace]\r\n           (\r\n           [SourceId]\r\n           ,[ObjectId]\r\n           ,[TrackingId]\r\n           ,[MessageText]\r\n           ,[TraceData1]\r\n           ,[Data])\r\n     VALUES\r\n           (\r\n           ?\r\n           ,?\r\n           ,?\r\n           ,?\r\n           ,?\r\n           ,?)", conn);

                // A null argument becomes DBNull.Value so that the column receives SQL NULL. The
                // names given here play no part in binding.
                cmd.Parameters.Add(new OdbcParameter("SourceId", strSourceId != null ? (object)strSourceId : DBNull.Value));
                cmd.Parameters.Add(new OdbcParameter("ObjectId", strObjectId != null ? (object)strObjectId : DBNull.Value));
                cmd.Parameters.Add(new OdbcParameter("TrackingId", strTrackingId != null ? (object)strTrackingId : DBNull.Value));
                cmd.Parameters.Add(new OdbcParameter("MessageText", strMessage != null ? (object)strMessage : DBNull.Value));
                cmd.Parameters.Add(new OdbcParameter("TraceData1", strTraceData1 != null ? (object)strTraceData1 : DBNull.Value));
                cmd.Parameters.Add(new OdbcParameter("Data", strData != null ? (object)strData : DBNull.Value));


                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Does the same as the six-argument overload but also fills TraceData2 and TraceData3.
        /// </summary>
        public void Log(
                        string strSourceId
                        , string strObjectId
                        , string strTrackingId
                        , string strMessage
                        , string strTraceData1
                        , string strTraceData2
                        , string strTraceData3
                        , string strData
                       )
        {
            using (OdbcConnection conn = new OdbcConnection(DatabaseConnectionString))
            {
                conn.Open();

                // Data comes before TraceData2 and TraceData3 in this column list, unlike the
                // argument order, and the parameters below follow the column list rather than the
                // arguments.
                OdbcCommand cmd = new OdbcCommand("INSERT INTO [LogTrace]\r\n           (\r\n           [SourceId]\r\n           ,[ObjectId]\r\n           ,[TrackingId]\r\n           ,[MessageText]\r\n           ,[TraceData1]\r\n           ,[Data]\r\n           ,[TraceData2]\r\n            ,[TraceData3]\r\n)\r\n     VALUES\r\n           (\r\n           ?\r\n           ,?\r\n           ,?\r\n           ,?\r\n           ,?\r\n           ,?\r\n           ,?\r\n           ,?\r\n)", conn);

                cmd.Parameters.Add(new OdbcParameter("SourceId", strSourceId != null ? (object)strSourceId : DBNull.Value));
                cmd.Parameters.Add(new OdbcParameter("ObjectId", strObjectId != null ? (object)strObjectId : DBNull.Value));
                cmd.Parameters.Add(new OdbcParameter("TrackingId", strTrackingId != null ? (object)strTrackingId : DBNull.Value));
                cmd.Parameters.Add(new OdbcParameter("MessageText", strMessage != null ? (object)strMessage : DBNull.Value));
                cmd.Parameters.Add(new OdbcParameter("TraceData1", strTraceData1 != null ? (object)strTraceData1 : DBNull.Value));
                cmd.Parameters.Add(new OdbcParameter("Data", strData != null ? (object)strData : DBNull.Value));
                cmd.Parameters.Add(new OdbcParameter("TraceData2", strTraceData2 != null ? (object)strTraceData2 : DBNull.Value));
                cmd.Parameters.Add(new OdbcParameter("TraceData3", strTraceData3 != null ? (object)strTraceData3 : DBNull.Value));

                cmd.ExecuteNonQuery();
            }
        }

    }
}
