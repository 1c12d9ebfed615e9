/*
 * Runs ODBC work against one stored connection string. Every instance method opens its own
 * OdbcConnection for a single call: a non-query, a scalar, a reader, an adapter fill or a batch of
 * commands in one transaction. Depending on bThrowException, a failure is either rethrown or
 * reported as false, -1 or null, and the overloads without that flag pass false. The static
 * helpers rewrite command text through comment markers embedded in SQL templates (paging numbers,
 * extra WHERE conditions), escape literal input, delete rows in timed batches and check decimals
 * against the SQL money range.
 */
using System;
using System.Data.Odbc;
using System.Data;
using System.Threading;

namespace Evtaria.Database
{
	/// <summary>
	/// Summary description for DatabaseHelper.
	/// </summary>
	public class DatabaseHelper
	{
		public DatabaseHelper()
		{
		}

		public DatabaseHelper(string  strConnectionString)
		{
			m_strConnectionString = strConnectionString;
		}

		public DatabaseHelper(string strConnectionString, string strDatabaseType)
		{
			m_strConnectionString = strConnectionString;
			try
			{
				// Enum.Parse matches member names case-sensitively and also accepts numeric
				// strings. If parsing fails, m_DatabaseType keeps its default of SQLServer (0).
				m_DatabaseType = (DBType)Enum.Parse(typeof(DBType) , strDatabaseType);
			}
			catch(Exception)
			{
			}
		}

		public DatabaseHelper(string strConnectionString, DBType type)
		{
			m_strConnectionString = strConnectionString;
			m_DatabaseType = type;
		}

		#region Members

		/// <summary>
		/// Shared by every call; a change takes effect for the next connection opened and does not
		/// affect readers already handed out.
		/// </summary>
		private string m_strConnectionString = "";

		public const int COMMAND_TIMEOUT_DEFAULT = 180;

		public const int COMMAND_TIMEOUT_LONG = 360;

		public const int MAX_RECORDS = 2147483647;

		public const int COMMAND_TIMEOUT_INFINATE = 0;
		public const int DELETE_RECORD_COUNT = 2000;
		public const int DELETE_RECORD_MILLISECOND_INTERVAL = 1000;

		/// <summary>
		/// A sortable ISO 8601 layout with a literal T and no fractional seconds.
		/// </summary>
		public const string SQL_DATE_TIME_FORMAT = "yyyy-MM-ddTHH:mm:ss";

		private DBType m_DatabaseType;

		#endregion

		#region Properties

		public string ConnectionString
		{
			get { return m_strConnectionString; }
			set { m_strConnectionString = @value; }
		}

		public DBType DatabaseType
		{
			get
			{
				return m_DatabaseType;
			}
		}
		#endregion
		#region Methods

		/// <summary>
		/// Sets the database type for this client.
		/// </summary>
		/// <param name="strType"></param>
		public void SetDatabaseType(string strType)
		{
			try
			{
				// Same parse rule as the constructor: an unknown name leaves the previous type
				// unchanged.
				m_DatabaseType = (DBType)Enum.Parse(typeof(DBType), strType);
			}
			catch (Exception)
			{
				// Ignore.
			}
		}

		/// <summary>
		/// Executes a sql statement on the database.
		/// </summary>
		/// <param name="dbCommand"></param>
		/// <returns></returns>
		public bool ExecuteSQL(OdbcCommand dbCommand)
		{
			return ExecuteSQL( dbCommand, false );
		}

		/// <summary>
		/// Executes a sql statement on the database.
		/// </summary>
		/// <param name="dbCommand"></param>
		/// <param name="bThrowException"></param>
		/// <returns></returns>
		public bool ExecuteSQL(OdbcCommand dbCommand, bool bThrowException)
		{
			using (OdbcConnection connection = new OdbcConnection(m_strConnectionString))
            {
				try
				{
					// The caller's command is bound to this method's connection, which the using
					// block disposes on return, so the command cannot be reused on that connection
					// afterwards.
					dbCommand.Connection = connection;
					connection.Open();
					dbCommand.ExecuteNonQuery();
			
					return true;
				}
				catch(Exception e)
				{
					// With the flag off, every failure collapses to false and the exception is
					// discarded.
					if( bThrowException )
						throw e;
					else
						return false;
				}
			}
		}

		/// <summary>
		/// Executes a sql statement on the database.
		/// </summary>
		/// <param name="strSQL"></param>
		/// <returns></returns>
		public bool ExecuteSQL(string strSQL)
		{
			return ExecuteSQL( strSQL, false );
		}

		/// <summary>
		/// Executes a sql statement on the database.
		/// </summary>
		/// <param name="strSQL"></param>
		/// <param name="bThrowException"></param>
		/// <returns></returns>
		public bool ExecuteSQL(string strSQL, bool bThrowException)
		{
			using (OdbcConnection connection = new OdbcConnection(m_strConnectionString))
            {
                try
                {
                    // The connection opens only after the command exists, so both a bad connection
                    // string and bad SQL end up in the same catch.
                    OdbcCommand cmd = new OdbcCommand(strSQL, connection);
                    connection.Open();
                    cmd.ExecuteNonQuery();

                    return true;
                }
                catch (Exception e)
                {
                    if (bThrowException)
                        throw e;
                    else
                        return false;

                }
            }
		}

		/// <summary>
		/// Executes a sql statement on the database and returns the row affected.
		/// </summary>
		/// <param name="dbCommand"></param>
		/// <param name="bThrowException"></param>
		/// <returns></returns>
		public int ExecuteNonQuery(OdbcCommand dbCommand, bool bThrowException)
		{
			using (OdbcConnection connection = new OdbcConnection(m_strConnectionString))
            {
                try
                {
                    dbCommand.Connection = connection;
                    connection.Open();

                    // For statements other than UPDATE, INSERT or DELETE, ADO.NET returns -1 here,
                    // the same value used below for a swallowed failure.
                    return dbCommand.ExecuteNonQuery();
                }
                catch (Exception e)
                {
                    if (bThrowException)
                        throw e;
                    else
                        return -1;

                }

            }
		}

		/// <summary>
		/// Executes the sql statements in a transaction.
		/// </summary>
		/// <param name="arrayOdbcCommands"></param>
		/// <returns></returns>
		public bool ExecuteTransaction(OdbcCommand[] arrayOdbcCommands)
		{
			return ExecuteTransaction( arrayOdbcCommands, false );
		}

		/// <summary>
		/// Executes the sql statements in a transaction.
		/// </summary>
		/// <param name="arrayOdbcCommands"></param>
		/// <param name="bThrowException"></param>
		/// <returns></returns>
		public bool ExecuteTransaction(OdbcCommand[] arrayOdbcCommands, bool bThrowException)
		{
			using (OdbcConnection connection = new OdbcConnection(m_strConnectionString))
            {
                // Open and BeginTransaction sit outside the try, so their exceptions always
                // propagate, even when bThrowException is false.
                connection.Open();
                OdbcTransaction trans = connection.BeginTransaction();

                try
                {
                    // Commands run in array order on the shared transaction. An empty array
                    // commits nothing and returns true.
                    foreach (OdbcCommand cmd in arrayOdbcCommands)
                    {
                        cmd.Connection = connection;
                        cmd.Transaction = trans;
                        cmd.ExecuteNonQuery();
                    }

                    trans.Commit();

                    return true;
                }
                catch (Exception e)
                {
                    try
                    {
                        // A failing rollback is ignored so that the original exception is the one
                        // rethrown or turned into false.
                        trans.Rollback();
                    }
                    catch { }

                    if (bThrowException)
                        throw e;
                    else
                        return false;
                }
            }
		}

		/// <summary>
		/// Executes the sql scalar.
		/// </summary>
		/// <param name="strSQL"></param>
		/// <returns></returns>
		public object ExecuteScalarSQL( string strSQL )
		{
			return ExecuteScalarSQL( strSQL, false );
		}

		/// <summary>
		/// Executes the sql scalar.
		/// </summary>
		/// <param name="strSQL"></param>
		/// <param name="bThrowException"></param>
		/// <returns></returns>
		public object ExecuteScalarSQL( string strSQL, bool bThrowException )
		{
            OdbcConnection connection = null;
            try
            {
                connection = new OdbcConnection(m_strConnectionString);

                OdbcCommand comm = new OdbcCommand(strSQL, connection);

                connection.Open();

                // A null result is ambiguous: ExecuteScalar gives null when no row comes back, and
                // the catch also returns null on failure. A database NULL arrives as DBNull.
                object objReturn = comm.ExecuteScalar();

                connection.Close();

                return objReturn;
            }
            catch (Exception ex)
            {
                if (connection != null)
                {
                    connection.Close();
                    connection = null;
                }

                if (bThrowException)
                    throw ex;
                else
                    return null;
            }
        }

		/// <summary>
		/// Executes the sql scalar.
		/// </summary>
		/// <param name="dbCommand"></param>
		/// <returns></returns>
		public object ExecuteScalarSQL( OdbcCommand dbCommand )
		{
			return ExecuteScalarSQL( dbCommand, false );
		}

		/// <summary>
		/// Executes the sql scalar.
		/// </summary>
		/// <param name="dbCommand"></param>
		/// <param name="bThrowException"></param>
		/// <returns></returns>
		public object ExecuteScalarSQL( OdbcCommand dbCommand, bool bThrowException )
		{
            OdbcConnection connection = null;
            try
            {
                connection = new OdbcConnection(m_strConnectionString);

                connection.Open();

                // The connection is opened before it is attached to the caller's command. It is
                // closed on both the success and the failure path but is not disposed.
                dbCommand.Connection = connection;

                object objReturn = dbCommand.ExecuteScalar();

                connection.Close();

                return objReturn;
            }
            catch (Exception ex)
            {
                if (connection != null)
                {
                    connection.Close();
                    connection = null;
                }

                if (bThrowException)
                    throw ex;
                else
                    return null;

            }
        }

        /// <summary>
        /// Executes the sql query.
        /// </summary>
        /// <param name="strSQL"></param>
        /// <param name="strTable"></param>
        /// <returns></returns>
        [Obsolete]
        public DataSet ExecuteSQLQuery(string strSQL, string strTable)
		{
			return ExecuteSQLQuery( strSQL, strTable, false );
		}

		/// <summary>
		/// Executes the sql query.
		/// </summary>
		/// <param name="strSQL"></param>
		/// <param name="strTable"></param>
		/// <param name="bThrowException"></param>
		/// <returns></returns>
		[Obsolete]
		public DataSet ExecuteSQLQuery(string strSQL, string strTable, bool bThrowException)
		{
			OdbcConnection connection = null;
			DataSet dsReturn = null;

			try
			{
				// A throwaway connection is opened and closed only to surface connection errors
				// before the adapter is built.
				connection = new OdbcConnection(m_strConnectionString);

				connection.Open();

				connection.Close();

				connection = new OdbcConnection(m_strConnectionString);

				OdbcDataAdapter adapter = new OdbcDataAdapter(strSQL, connection);                
				dsReturn = new DataSet();
                                
                // Fill opens the closed connection itself and closes it again, then names the
                // resulting table strTable inside the new DataSet.
                adapter.Fill(dsReturn, strTable);
                            
                return dsReturn;
			}
			catch( DataException ex )
			{
                    // Reached only for a DataException. An OdbcException from Open or Fill is not
                    // a DataException, so it leaves the method whatever bThrowException says.
                    if (connection != null)
                    {
                        connection.Close();
                        connection = null;
                    }

					if( bThrowException )
						throw ex;
					else
						return null;
			}
		}

		/// <summary>
		/// Executes the sql query reader.
		/// </summary>
		/// <param name="strSQL"></param>
		/// <returns></returns>
		public OdbcDataReader ExecuteSQLQuery(string strSQL)
		{
			return ExecuteSQLQuery( strSQL, false );
		}

		/// <summary>
		/// Executes the sql query reader.
		/// </summary>
		/// <param name="strSQL"></param>
		/// <param name="bThrowException"></param>
		/// <returns></returns>
		public OdbcDataReader ExecuteSQLQuery(string strSQL, bool bThrowException)
		{
			OdbcConnection connection = null;
			
			try
			{
				connection = new OdbcConnection(m_strConnectionString);

				OdbcCommand comm = new OdbcCommand(strSQL, connection);

				connection.Open();

				// CloseConnection ties the connection to the reader. Closing or disposing the
				// returned reader closes the connection, so the caller owns that cleanup.
				return comm.ExecuteReader(CommandBehavior.CloseConnection);
			}
			catch( Exception ex )
			{
                    if (connection != null)
                    {
                        connection.Close();
                        connection = null;
                    }

					if( bThrowException )
						throw ex;
					else
						return null;
			}
		}

		/// <summary>
		/// Executes the sql query reader.
		/// </summary>
		/// <param name="dbCommand"></param>
		/// <returns></returns>
        public OdbcDataReader ExecuteSQLQuery(OdbcCommand dbCommand)
		{
			return ExecuteSQLQuery( dbCommand, false);
		}

		/// <summary>
		/// Executes the sql query reader.
		/// </summary>
		/// <param name="dbCommand"></param>
		/// <param name="bThrowException"></param>
		/// <returns></returns>
        public OdbcDataReader ExecuteSQLQuery(OdbcCommand dbCommand, bool bThrowException)
		{
			OdbcConnection connection = null;
			try
			{
				connection = new OdbcConnection(m_strConnectionString);

				dbCommand.Connection = connection;

				connection.Open();

				// Without CloseConnection, the connection stays open after the reader closes until
				// dbCommand.Connection is closed by the caller.
				return dbCommand.ExecuteReader();
			}
			catch( Exception ex )
			{
                    if (connection != null)
                    {
                        connection.Close();
                        connection = null;
                    }

					if( bThrowException )
						throw ex;
					else
						return null;

			}
		}

		/// <summary>
		/// Executes the sql query.
		/// </summary>
		/// <param name="dataHandler"></param>
		/// <param name="strSQL"></param>
		/// <returns></returns>
		public bool ExecuteSQLQuery(IDataHandler dataHandler, string strSQL)
		{
			return ExecuteSQLQuery ( dataHandler, strSQL, false );
		}

		/// <summary>
		/// Executes the sql query.
		/// </summary>
		/// <param name="dataHandler"></param>
		/// <param name="strSQL"></param>
		/// <param name="bThrowException"></param>
		/// <returns></returns>
		public bool ExecuteSQLQuery(IDataHandler dataHandler, string strSQL, bool bThrowException)
		{
			OdbcConnection connection = null;
			OdbcCommand comm = null;

			// GetDataTable is called here and again as the Fill target. Only the second result is
			// filled, so an implementation should return the same table both times.
			dataHandler.GetDataTable();
			
			try
			{
				connection = new OdbcConnection(m_strConnectionString);

				comm = new OdbcCommand(strSQL, connection);

				// Replaces whatever SelectCommand the handler's adapter had. The adapter opens and
				// closes the new connection during Fill, which appends rows to the handler's
				// table.
				dataHandler.DataAdpter.SelectCommand = comm;

				dataHandler.DataAdpter.Fill(dataHandler.GetDataTable());
			}
			catch( Exception ex )
			{
                if (connection != null)
                {
                    connection.Close();
                    connection = null;
                }

				if( bThrowException )
					throw ex;
				else
					return false;
			}

			return true;
		}

		#endregion

		#region Static Methods

		/// <summary>
		/// Escapes single quotes and removes comment markers from the input.
		/// </summary>
		/// <param name="strInput"></param>
		/// <returns></returns>
		public static string ValidateInput(string strInput)
		{
			string strOutput = "";

			// A null argument throws here; an empty string returns empty.
			if( strInput.Length > 0 )
			{
				// Quotes are doubled before dashes are stripped. "O'Brien--x" becomes
				// "O''Brien--x" and then "O''Brienx", and "---" leaves "-".
				strOutput = strInput.Replace("'", "''");
				strOutput = strOutput.Replace("--", "");
			}

			return strOutput;
		}

		/// <summary>
		/// Sets the parameter @startRecord and @maxRecords by concatenating the text passed 
		/// in as a prefix to each parameter name (@startRecord and @maxRecords) before 
		/// setting it to the values passed in lStartRecord and lEndRecord.
		/// </summary>
		/// <param name="arrayCommands"></param>
		/// <param name="lStartRecord"></param>
		/// <param name="lMaxRecords"></param>
		public static void SetPagingParameters(OdbcCommand[] arrayCommands, long lStartRecord, long lMaxRecords)
		{
			// The markers must appear exactly as written, including the default literals 0 and 10.
			// Once replaced they are gone, so a second call changes nothing.
			ReplaceCommandText( arrayCommands, "/*<startRecord>*/0/*</startRecord>*/",  lStartRecord.ToString()); 
			ReplaceCommandText( arrayCommands, "/*<maxRecords>*/10/*</maxRecords>*/",  lMaxRecords.ToString());
		}

		/// <summary>
		/// Sets the command timeout.
		/// </summary>
		/// <param name="arrayCommands"></param>
		/// <param name="iCommandTimeout"></param>
		public static void SetCommandTimeout(OdbcCommand[] arrayCommands, int iCommandTimeout)
		{
			foreach( OdbcCommand cmd in arrayCommands)
			{
				// Applies the same timeout to every command; 0 (COMMAND_TIMEOUT_INFINATE) means no
				// limit under ADO.NET.
				cmd.CommandTimeout = iCommandTimeout;
			}
		}
 
		/// <summary>
		/// Sets the command text by searching for a 'placeholder' string and then replacing 
		/// it with the value given.
		/// </summary>
		/// <param name="arrayCommands"></param>
		/// <param name="strOldValue"></param>
		/// <param name="strNewValue"></param>
		public static void ReplaceCommandText(OdbcCommand[] arrayCommands, string strOldValue, string strNewValue)
		{
			foreach(OdbcCommand cmd in arrayCommands)
			{
				// string.Replace is ordinal and case-sensitive and replaces every occurrence, so a
				// marker repeated in a batch is filled everywhere.
				cmd.CommandText = cmd.CommandText.Replace( strOldValue, strNewValue );
			}
		}
		public static void SetWhereClause( OdbcCommand[] arrayCommands, string strWhere ) 
		{ 
			// The default marker is a self-closing comment, so an unreplaced template still runs
			// as valid SQL.
			SetWhereClause( arrayCommands, "/*<searchWhereClause />*/", strWhere );
		}
		public static void SetWhereClause( OdbcCommand[] arrayCommands, string strTextToReplace, string strWhere ) 
		{ 
			if( !string .IsNullOrEmpty( strWhere  ) )
			{
				// The condition is joined with AND, so the template must already hold a WHERE
				// before the marker. For example, "x=1" becomes " AND x=1". Null or empty leaves
				// the marker untouched.
				strWhere  = " AND " + strWhere ;
				ReplaceCommandText( arrayCommands, strTextToReplace, strWhere  );
			}
		}

		public static void ClearRecords(string strTable, string strTempTable, OdbcConnection connection, ref int iRecordsDeleted, int iTotalRecordCount)
		{
			// Works in batches of DELETE_RECORD_COUNT rows with a
			// DELETE_RECORD_MILLISECOND_INTERVAL pause after each batch. The connection is
			// supplied already open, and the caller owns it.
			int iRecordsToDeleteMax = DatabaseHelper.DELETE_RECORD_COUNT;
			int iDeleteSleepTimeMs = DatabaseHelper.DELETE_RECORD_MILLISECOND_INTERVAL;
			int iRecordCount = 0;

			do
			{
				using (OdbcCommand checkForx = new OdbcCommand())
				{
					checkForx.Connection = connection;
					checkForx.CommandText = string.Format("SELECT COUNT(*) FROM {0}", strTempTable);
					// The cast assumes COUNT(*) comes back as a 32-bit int, as it does on SQL
					// Server.
					iRecordCount = (int)checkForx.ExecuteScalar();
				}
				if (iRecordCount > 0)
				{
					using (OdbcCommand command = new OdbcCommand())
                    {
                        command.Connection = connection;
                        // Both statements pick the same TOP IDs from the temp table. The main
                        // table is cleared first, while those IDs are still in the temp table; the
                        // second statement then removes them there, so the next count shrinks.
                        command.CommandText = string.Format(@"
DELETE FROM {1}
WHERE ID IN (SELECT TOP {0} ID FROM {2} ORDER BY ID DESC)

DELETE FROM {2}
WHERE ID IN (SELECT TOP {0} ID FROM {2} ORDER BY ID DESC)", iRecordsToDeleteMax, strTable, strTempTable  );

                        command.ExecuteNonQuery();
                        // Adds the batch size for each pass, however many rows the statements
                        // actually removed.
                        iRecordsDeleted = iRecordsDeleted + iRecordsToDeleteMax;
                    }

                    // Runs only after a batch; the loop ends on the first count of zero without
                    // sleeping.
                    Thread.Sleep(iDeleteSleepTimeMs);
				}
			}
			while (iRecordCount > 0);
		}

		/// <summary>
		/// Checks the range for a money(decimal) value.
		/// </summary>
		/// <param name="nValue"></param>
		/// <returns></returns>
		public static bool CheckMoneyRange(decimal nValue)
		{
			// Decimal bits: mid word 0x80000000, negative, scale 4, which is -2^63 / 10^4 =
			// -922337203685477.5808, the lower bound of SQL money.
			decimal nMin = new decimal(0, Int32.MinValue, 0, true, 4);
			// Low word all ones, mid word 0x7FFFFFFF, scale 4, which is (2^63 - 1) / 10^4 =
			// 922337203685477.5807, the upper bound of SQL money. Both bounds are inclusive.
			decimal nMax = new decimal(-1, DatabaseHelper.MAX_RECORDS, 0, false, 4);
			if(nValue > nMax || nValue < nMin)
				return false;

			return true;
		}
		#endregion

		/// <summary>
		/// SQLServer is 0, the default for an unparsed or unset type.
		/// </summary>
		public enum DBType
		{
			SQLServer	= 0,
			Oracle		= 1
		}
	}
}
