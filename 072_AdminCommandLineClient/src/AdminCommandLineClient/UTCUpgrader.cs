/*
 * Converts stored local date columns to UTC in place by adding the negated current UTC offset in
 * minutes, table by table, in chunks of up to 1000 rows walking downward from the highest ID.
 * Progress is kept in three settings. UTCUpgraded holds the index of the last finished table,
 * UTCMaxId the highest unconverted ID of the table in progress, and UTCHeartbeat the time of the
 * last chunk, so an interrupted run resumes where it stopped. UpgradeToUTC sets the connection,
 * builds the table list from the enum names and drops finished tables. It then runs UpgradeDates
 * inside the progress form, directly for the console, or on a lowest-priority thread that it waits
 * for.
 */
using Evtaria.DataAccess.EA;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace AdminCommandLineClient
{
    class UTCUpgrader : BaseTask
    {
        /// <summary>
        /// One table to convert: its name, its resume index and the column names taken from the
        /// enum.
        /// </summary>
        private class TableInfos
        {
            public string TableName { get; set; }

            /// <summary>
            /// The position at which the table first appears in the enum, from 0 to 30; this is
            /// what gets stored as UTCUpgraded and compared on resume, independent of list order.
            /// </summary>
            public int Index { get; set; }

            private List<string> m_listColumns = new List<string>();
            public List<string> Columns
            {
                get
                {
                    return m_listColumns;
                }
            }
        }

        private class TaskResult
        {
            public TaskResults Result { get; set; }

            public string Message { get; set; }
        }

        /// <summary>
        /// Each name is Table_Column and doubles as SQL identifiers; only the first two
        /// underscore-separated parts are used, so the table and column names here contain no
        /// underscore.
        /// </summary>
        private enum ColumsnWithoutUTCToUpgrade
        {
            EmergencyCalloutAlerts_AcceptedTime,
            EmergencyCalloutAlerts_ClosingTime,
            EmergencyCalloutAlerts_CreationTime,
            EmergencyCalloutAlerts_Timeout,
            EmergencyCalloutInstances_LastTimestamp,
            EmergencyCalloutInstances_Started,
            EmergencyCalloutInstances_Timeout,
            RemoteActions_Created,
            RemoteActionsHistory_Created,
            RemoteJobs_CreationTime,
            RemoteJobs_LastTimestamp,
            RemoteJobs_StartTime,
            RemoteJobsHistory_CreationTime,
            RemoteJobsHistory_LastTimestamp,
            RemoteJobsHistory_StartTime,
            OnCallPlaner_NotifyGapLastSent,
            OnCallPlans_FirstGap,
            OnCallPlans_PlannedUntil,
            ServiceActionSynch_ReservedFrom,
            ServiceActionSynch_ReservedUntil,
            Instances_LastAliveTimestamp,
            MMATTACHMENTS_CREATETIME,
            MMESCSCHEDULES_RELATIONBEGIN,
            MMESCSCHEDULES_RELATIONEND,
            MMGROUPSCHEDULES_RELATIONBEGIN,
            MMGROUPSCHEDULES_RELATIONEND,
            MMINDEXREF_MSGTIMESTAMP,
            MMPROFILES_VALIDFROM,
            MMPROFILES_VALIDUNTIL,
            MMSEND_TIMETOSEND,
            MMSPLITTINGPARTS_LASTTIMESTAMP,
            MMSPLITTINGPARTS_MSGTIMESTAMP,
            MMSPOOLER_TIMETOSEND,
            MMSPOOLER_VALIDUNTIL,
            MMEVENTS_MSGTIMESTAMP,
            EAEvents_Timestamp,
            AlertDetails_TimeStamp,
            AlertResponses_Timestamp,
            AlertRuntimeDetails_AlertTimeout,
            AlertRuntimeDetails_ClosingTime,
            AlertRuntimeDetails_CreationTime,
            DelayedAlerts_CreationTime,
            MMTICKETMESSAGES_REPLYTIME,
            MMTICKETMESSAGES_SENDINGTIME,
            MMTICKETS_ACCEPTEDTIME,
            MMTICKETS_CLOSINGTIME,
            MMTICKETS_CREATIONTIME,
            MMTICKETS_TICKETTIMEOUT,
            PolicyExecutionHistory_StoreUntil,
            PolicyExecutionHistory_Timestamp,
            PolicyExecutionJournal_Timestamp,
            PolicyExecutions_LastExecutionTimestamp,
            MMINBOUND_MSGTIMESTAMP,
            MMOUTBOUND_LASTTIMESTAMP,
            MMOUTBOUND_MSGTIMESTAMP,
            MMOUTBOUND_VALIDUNTIL,

        }

        /// <summary>
        /// Result handed back from the worker thread that UpgradeToUTC starts in NoUI mode.
        /// </summary>
        private static TaskResult m_taskResult;

        /// <summary>
        /// Set by UpgradeToUTC before any work; decides whether progress goes to the console, to
        /// the progress form or nowhere.
        /// </summary>
        private static UIModes m_uiMode;

        private static List<TableInfos> GetTablesToUpgrade()
        {
            var dict = new Dictionary<string, TableInfos>();

            string[] arrColsToUpgrade = Enum.GetNames(typeof(ColumsnWithoutUTCToUpgrade));
            int iCnt = 0;
            // Groups columns by table in enum order. The four EmergencyCalloutAlerts names give
            // table index 0 with four columns, and the next three give EmergencyCalloutInstances
            // index 1; MMOUTBOUND ends up at index 30.
            foreach (string strCol in arrColsToUpgrade)
            {
                string[] arrColSplit = strCol.Split('_');
                string strTableName = arrColSplit[0];
                string strColName = arrColSplit[1];
                if (!dict.ContainsKey(strTableName))
                {
                    dict.Add(strTableName, new TableInfos { TableName = strTableName, Index = iCnt });
                    iCnt++;
                }
                dict[strTableName].Columns.Add(strColName);
            }

            return dict.Values.ToList();
        }

        private static void OnTableUpgraded(DateTime dtStart, ProgressForm progressForm, TableInfos table, int iAffectedCount)
        {
            DateTime dtEnd = DateTime.Now;
            // Seconds are truncated, so a table taking 1.9 s reports 1. The form step happens only
            // in WindowsForms mode, the only mode in which progressForm is non-null.
            int iSeconds = (int)dtEnd.Subtract(dtStart).TotalSeconds;
            if (m_uiMode == UIModes.Console)
            {
                Console.WriteLine(string.Format("Upgrade of {0} ({1}) took {2} seconds. Affected count: {3}.", table.TableName, string.Join(", ", table.Columns.ToArray()), iSeconds, iAffectedCount));
            }
            if (m_uiMode == UIModes.WindowsForms)
            {
                progressForm.Increment();
            }
            Thread.Sleep(100);
        }

        private static void DoUpgradeDates(Object objListTablesToUpgrade)
        {
            // ParameterizedThreadStart needs a void method taking an object, so the result is
            // parked in m_taskResult for UpgradeToUTC to read after Join.
            m_taskResult = UpgradeDates(objListTablesToUpgrade, null);
        }

        private static TaskResult UpgradeDates(Object objListTablesToUpgrade, ProgressForm progressForm = null)
        {
            var listTablesToUpgrade = (List<TableInfos>)objListTablesToUpgrade;

            var taskResult = new TaskResult();
            try
            {
                if (m_uiMode == UIModes.Console)
                {
                    Console.WriteLine("Upgrading dates to UTC...");
                }


                using (var dc = BaseDataManager.GetDataContext())
                {
                    string strHeart = KeyValueCollectionManager.GetValueString("MMEA", "UTCHeartbeat", null);
                    DateTime dtTimeStamp;
                    // A heartbeat within five minutes of UtcNow, on either side, ends the run with
                    // OK and changes nothing. The heartbeat is written before every chunk, so a
                    // second run started during an active one stops here.
                    if (!string.IsNullOrEmpty(strHeart) && DateTime.TryParseExact(strHeart, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtTimeStamp))
                    {
                        DateTime dtNow = DateTime.UtcNow;
                        var ts = dtNow.Subtract(dtTimeStamp);
                        if (Math.Abs(ts.TotalMinutes) < 5.0d)
                        {
                            taskResult.Message = "Server already running.";
                            taskResult.Result = TaskResults.OK;
                            return taskResult;
                        }
                    }
                    // 28800 seconds is eight hours per command; the connection is opened
                    // explicitly so transactions can be begun on it.
                    dc.CommandTimeout = 28800;
                    dc.Connection.Open();

                    // The single offset in force now is applied to every row. At UTC+2 the offset
                    // is 120 minutes and iOffsetMinutes becomes -120, so a stored 14:00 becomes
                    // 12:00.
                    TimeSpan offset = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
                    int iOffsetMinutes = (int)offset.TotalMinutes;
                    iOffsetMinutes = -1 * iOffsetMinutes;

                    for (int iTbCnt = 0; iTbCnt < listTablesToUpgrade.Count; iTbCnt++)
                    {
                        TableInfos table = listTablesToUpgrade[iTbCnt];

                        const int iChunkSize = 1000;

                        DateTime dtStart = DateTime.Now;

                        int iAffectedCount = 0;

                        if (m_uiMode == UIModes.Console)
                        {
                            Console.WriteLine(string.Format("Upgrading table {0}...", table.TableName));
                        }
                        else if (m_uiMode == UIModes.WindowsForms)
                        {
                            progressForm.UpdateStatus(string.Format("Upgrading table {0}...", table.TableName));
                        }

                        // The resume point within a table: UTCMaxId holds the highest ID still
                        // unconverted, and it is emptied whenever a table completes through the
                        // chunk loop.
                        int? iUpgradedFromId = Evtaria.Common.Conversion.Converter.GetInt(KeyValueCollectionManager.GetValueString("MMEA", "UTCMaxId", null));

                        while (true)
                        {
                            // The remaining count is only queried when a console or form will show
                            // it; with a bound of 5000 it counts the rows with ID below 5001.
                            if (m_uiMode == UIModes.Console || m_uiMode == UIModes.WindowsForms)
                            {
                                string strCount = string.Format("SELECT COUNT(*) FROM [{0}] ", table.TableName);
                                if (iUpgradedFromId != null)
                                {
                                    strCount += string.Format("WHERE [ID] < {0}", iUpgradedFromId.Value + 1);
                                }
                                int iCount = dc.ExecuteQuery<int>(strCount).FirstOrDefault();
                                if (m_uiMode == UIModes.Console)
                                {
                                    Console.WriteLine(string.Format("Upgrading table {0} ({1} remaining)...", table.TableName, iCount));
                                }
                                else if (m_uiMode == UIModes.WindowsForms)
                                {
                                    progressForm.UpdateStatus(string.Format("Upgrading table {0} ({1} remaining)...", table.TableName, iCount));
                                }
                            }


                            // A fresh table takes its current maximum ID as the inclusive upper
                            // bound and saves it, so rows inserted later with higher IDs are not
                            // shifted. An empty table, or one whose maximum ID is 0 or below, is
                            // marked done at once.
                            if (iUpgradedFromId == null)
                            {
                                string strMaxCommand = string.Format("SELECT MAX([ID]) FROM [{0}]", table.TableName);
                                int? iMaxIdTable = dc.ExecuteQuery<int?>(strMaxCommand).FirstOrDefault();
                                if (iMaxIdTable == null || Convert.IsDBNull(iMaxIdTable) || Convert.ToInt32(iMaxIdTable) <= 0)
                                {
                                    //Mark as upgraded
                                    KeyValueCollectionManager.UpdateValue(dc, "MMEA", "UTCUpgraded", null, table.Index.ToString());

                                    OnTableUpgraded(dtStart, progressForm, table, iAffectedCount);

                                    iUpgradedFromId = null;
                                    break;
                                }
                                iUpgradedFromId = Convert.ToInt32(iMaxIdTable);
                                KeyValueCollectionManager.UpdateValue(dc, "MMEA", "UTCMaxId", null, iUpgradedFromId.Value.ToString());
                            }

                            //Get upgrade start id
                            string strReader = string.Format(
                                "SELECT TOP 1 o.[ID] FROM (SELECT TOP ({1}) i.[ID] FROM [{0}] i WHERE i.[ID] < {2} ORDER BY i.[ID] DESC) o ORDER BY o.[ID] ASC",
                                table.TableName, iChunkSize, (iUpgradedFromId.Value + 1));

                            // Returns the lowest ID of the next chunk of up to 1000 rows at or
                            // below the bound. With IDs 1 to 2500 and a bound of 2500, the inner
                            // query takes 2500 down to 1501 and this returns 1501; gaps in the IDs
                            // do not change the chunk size in rows.
                            int? iMinId = dc.ExecuteQuery<int?>(strReader).FirstOrDefault();
                            // No rows left below the bound, or a chunk starting at ID 0 or below,
                            // finishes the table. Clearing UTCMaxId and setting UTCUpgraded in one
                            // transaction keeps the two settings consistent with each other.
                            if (iMinId == null || Convert.IsDBNull(iMinId) || Convert.ToInt32(iMinId) <= 0)
                            {
                                //Set upgrade complete
                                using (DbTransaction transaction = dc.Connection.BeginTransaction(System.Data.IsolationLevel.RepeatableRead))
                                {
                                    dc.Transaction = transaction;

                                    //Delete MaxUpgradedId
                                    KeyValueCollectionManager.UpdateValue(dc, "MMEA", "UTCMaxId", null, "");

                                    //Mark as upgraded
                                    KeyValueCollectionManager.UpdateValue(dc, "MMEA", "UTCUpgraded", null, table.Index.ToString());

                                    transaction.Commit();
                                }

                                OnTableUpgraded(dtStart, progressForm, table, iAffectedCount);

                                iUpgradedFromId = null;
                                break;
                            }
                            int iFromId = Convert.ToInt32(iMinId);

                            //Build command
                            var strBuilder = new StringBuilder();
                            strBuilder.AppendFormat("UPDATE [{0}] SET ", table.TableName);
                            for (int iColCnt = 0; iColCnt < table.Columns.Count; iColCnt++)
                            {
                                if (iColCnt > 0)
                                {
                                    strBuilder.Append(", ");
                                }
                                string strColName = table.Columns[iColCnt];
                                // For EmergencyCalloutInstances at offset -120 this builds SET
                                // [LastTimestamp] = DATEADD(minute,-120,[LastTimestamp]), followed
                                // by the same for [Started] and [Timeout]. DATEADD leaves NULL
                                // values NULL.
                                strBuilder.AppendFormat("[{0}] = DATEADD(minute,{1},[{0}])", strColName, iOffsetMinutes);
                            }
                            strBuilder.AppendLine();
                            // BETWEEN includes both ends, so the bound itself is converted: 1501
                            // to 2500 in the example.
                            strBuilder.AppendFormat("WHERE [ID] BETWEEN {0} AND {1}\r\n", iFromId, iUpgradedFromId.Value);

                            string strCommand = strBuilder.ToString();

                            //Run upgrade
                            using (DbTransaction transaction = dc.Connection.BeginTransaction(System.Data.IsolationLevel.RepeatableRead))
                            {
                                dc.Transaction = transaction;

                                // Refreshes the heartbeat that the five-minute check at the start
                                // of UpgradeDates compares against.
                                KeyValueCollectionManager.UpdateValue("MMEA", "UTCHeartbeat", null, DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"));

                                // ServiceActionSynch is never updated; forcing 0 affected rows
                                // sends it straight to the completion branch on its first chunk.
                                if (table.TableName.Equals("ServiceActionSynch", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    iAffectedCount = 0;
                                }
                                else
                                {
                                    iAffectedCount = dc.ExecuteCommand(strCommand);
                                }
                                // Zero affected rows ends the table the same way as running out of
                                // IDs does.
                                if (iAffectedCount <= 0)
                                {
                                    //Set upgrade complete
                                    //Delete MaxUpgradedId
                                    KeyValueCollectionManager.UpdateValue(dc, "MMEA", "UTCMaxId", null, "");

                                    //Mark as upgraded
                                    KeyValueCollectionManager.UpdateValue(dc, "MMEA", "UTCUpgraded", null, table.Index.ToString());

                                    iUpgradedFromId = null;

                                    transaction.Commit();

                                    OnTableUpgraded(dtStart, progressForm, table, iAffectedCount);

                                    break;
                                }
                                // The next bound lies just below this chunk, 1500 in the example.
                                // It is saved in the same transaction as the UPDATE, so a restart
                                // resumes at the next chunk and no chunk is shifted twice.
                                iUpgradedFromId = iFromId - 1;
                                KeyValueCollectionManager.UpdateValue(dc, "MMEA", "UTCMaxId", null, iUpgradedFromId.Value.ToString());
                                transaction.Commit();
                            }

                            // Only headless runs pause two seconds between chunks; 2500 rows take
                            // three chunks and so about six seconds of pauses.
                            if (m_uiMode == UIModes.NoUI)
                            {
                                Thread.Sleep(2000);
                            }
                        }
                    }
                }

                if (m_uiMode == UIModes.Console)
                {
                    Console.Write("\r\n");
                    Thread.Sleep(500);
                }

                taskResult.Message = "Dates upgraded to UTC successfully.";
                taskResult.Result = TaskResults.OK;
            }
            catch (DbException ex)
            {
                // Database errors map to SqlError (-2) and anything else to InternalError (-3);
                // because errors become a result here, the worker thread ends with m_taskResult
                // assigned.
                taskResult.Message = LogException(ex);
                taskResult.Result = TaskResults.SqlError;
            }
            catch (Exception ex)
            {
                taskResult.Message = LogException(ex); ;
                taskResult.Result = TaskResults.InternalError;
            }

            return taskResult;
        }

        public static TaskResults UpgradeToUTC(string strDbConnectionString, UIModes uiMode, out string strError)
        {
            // The mode is stored before UpgradeDates runs, since UpgradeDates and OnTableUpgraded
            // read it from the static field.
            m_uiMode = uiMode;

            try
            {
                BaseDataManager.SetDatabaseConnection(strDbConnectionString, true);

                List<TableInfos> listTables = GetTablesToUpgrade();

                //Check which tables already upgraded
                int? iLatestUpgradedTableIndex = Evtaria.Common.Conversion.Converter.GetInt(KeyValueCollectionManager.GetValueString("MMEA", "UTCUpgraded", null));
                if (iLatestUpgradedTableIndex != null)
                {
                    // A stored "8" drops indexes 0 to 8, through ServiceActionSynch, and leaves
                    // the 22 tables from Instances onward.
                    listTables.RemoveAll(t => t.Index <= iLatestUpgradedTableIndex.Value);
                }

                // Nothing is left, so the result is code 2, which Program does not treat as an
                // error.
                if (listTables.Count == 0)
                {
                    strError = "The dates have already been upgraded to UTC.";
                    return TaskResults.DatesAlreadyUpgradedToUTC;
                }


                if (m_uiMode == UIModes.WindowsForms)
                {
                    // One progress step per table, matching the single Increment in
                    // OnTableUpgraded.
                    int iMaxSteps = listTables.Count;
                    // UpgradeDates matches ExecuteDelegate because it takes an object and a form;
                    // its TaskResult comes back boxed as ExecutionResult.
                    var taskResult = (TaskResult)ProgressForm.ShowProgressForm("Database Upgrade", "Upgrading dates to UTC...", iMaxSteps, new ExecuteDelegate(UpgradeDates), listTables);
                    strError = taskResult.Message;
                    return taskResult.Result;
                }

                if (m_uiMode == UIModes.Console)
                {
                    // Console mode runs on the calling thread with no form.
                    TaskResult taskResult = UpgradeDates(listTables);
                    strError = taskResult.Message;
                    return taskResult.Result;
                }

                //run on thread
                var thread = new Thread(DoUpgradeDates)
                {
                    Priority = ThreadPriority.Lowest
                };
                // In headless mode, a lowest-priority thread does the work while this one waits in
                // Join and then reads m_taskResult.
                thread.Start(listTables);
                thread.Join();

                strError = m_taskResult.Message;
                return m_taskResult.Result;
            }
            catch (DbException ex)
            {
                strError = LogException(ex);
                return TaskResults.SqlError;
            }
            catch (Exception ex)
            {
                strError = LogException(ex);
                return TaskResults.InternalError;
            }
        }
    }
}
