/*
 * Tracks sent messages that asked for a delivery notification and polls their delivery status on a
 * background thread. Senders call StoreMessageForStatusCheckIfRequired after each send, which
 * inserts a row with status "transmitted" into the MMINDEXREF table. Setting StatusCheckInterval
 * starts a thread running CheckMessageStatuses. That thread repeatedly loads the pending rows,
 * asks the subclass's CheckMessageStatus about each one, writes final results back and reports
 * them through Module.SendStatusMessage. A ManualResetEvent shared with StopStatusCheck ends the
 * loop, and ActiveMessageCount, guarded by a lock, mirrors how many rows are still pending.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Odbc;
using System.Threading;
using Evtaria.Common;
using Evtaria.Common.ExceptionHandling;
using Evtaria.Common.Helper;
using Evtaria.Modules.SMSFinder.MMDataTableAdapters;

namespace Evtaria.Modules.SMSFinder
{
    /// <summary>
    /// A class to check status on sent messages
    /// </summary>
    /// <typeparam name="TypeModule"></typeparam>
    /// <typeparam name="TypeSubService"></typeparam>
    public abstract class MessageStatusChecker<TypeModule, TypeSubService> : ServiceClassBase<TypeModule, TypeSubService>, IDisposable
    where TypeModule : MainModule
    where TypeSubService : SubService
    {
        /// <summary>
        /// Subclasses return this from CheckMessageStatus. A fresh instance is Pending, so
        /// returning it unchanged leaves the row to be checked again on the next pass.
        /// </summary>
        protected class MessageStatusCheckResults
        {
            public enum Statuses
            {
                Pending,
                Delivered,
                Failed
            }

            public Statuses Status { get; set; }
            public string StatusDescription { get; set; }

            public MessageStatusCheckResults()
            {
                Status = Statuses.Pending;
                StatusDescription = string.Empty;
            }
        }

        /// <summary>
        /// The thread sets this to null itself when CheckMessageStatuses leaves its loop;
        /// StopStatusCheck polls for that to learn the thread has finished.
        /// </summary>
        private Thread m_statusCheckThread = null;
        /// <summary>
        /// Replaced with a new, unsignaled event on each start; once it is set, every WaitOne on it
        /// in the loop returns at once.
        /// </summary>
        private ManualResetEvent m_statusCheckStopEvent = null;
        /// <summary>
        /// In milliseconds, because it is used directly as the WaitOne timeout between passes;
        /// 60000 means one pass per minute.
        /// </summary>
        private int m_nStatusCheckInterval = 0;
        /// <summary>
        /// Setting a positive value starts a new checker thread; zero or less stops it. The setter
        /// stops an existing thread first.
        /// </summary>
        public int StatusCheckInterval
        {
            get { return m_nStatusCheckInterval; }
            set
            {
                m_nStatusCheckInterval = value;
                if (m_nStatusCheckInterval > 0)
                {
                    StartStatusCheck();
                }
                else
                {
                    StopStatusCheck();
                }
            }
        }

        /// <summary>
        /// Raised by one for each stored message and overwritten with the database count on every
        /// checker pass, so between passes it is only approximate.
        /// </summary>
        public int ActiveMessageCount { get; private set; }
        private object m_objActiveMessageCountLock = new object();
        private int m_iMinutesOlderThanNoCheck;

        public MessageStatusChecker(TypeSubService subService) : base(subService)
        {
            // The default age limit is 1440 minutes, one day; a missing or non-integer app setting
            // keeps it.
            m_iMinutesOlderThanNoCheck = 1440;
            int nMinutesOlderThanNoCheck;
            if (int.TryParse(ConfigurationManager.AppSettings["DoNotCheckMessageStatusesOlderThan"], out nMinutesOlderThanNoCheck))
                m_iMinutesOlderThanNoCheck = nMinutesOlderThanNoCheck;
        }

        /// <summary>
        /// Called by sender after every send message operation. This will check if the current settings
        /// for status check require keeping track of send message progress. If so, the message is stored in DB.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="strMessageId"></param>
        public void StoreMessageForStatusCheckIfRequired(Message message, string strMessageId)
        {
            // Sets the calling thread's UI culture to the shared CultureInfo before any database
            // work.
            ResetCultureInfo();

            // Messages without the notification bit are neither stored nor ever polled.
            if (message.DeliveryNotification)
            {
                using (OdbcConnection sc = new OdbcConnection(Module.ModuleSettings.DBConnectionString))
                {
                    sc.Open();

                    using (MMINDEXREFTableAdapter adapter = new MMINDEXREFTableAdapter())
                    {
                        adapter.Connection = sc;
                        adapter.ReplaceDBNameCommandText();

                        // A message without a timestamp gets the current UTC time, and
                        // milliseconds are dropped, so 12:00:05.734 becomes 12:00:05.
                        DateTime? dtNonMilisecond = message.TimeStamp ?? DateTime.UtcNow;
                        dtNonMilisecond = DateTimeHelper.RemoveMilliseconds(dtNonMilisecond.Value);

                        // Turned on so that a missing SessionId, Index or ResponsePriority is
                        // inserted as -1, and a missing From, To or StringReference as an empty
                        // string. The flag stays on in the caller's message afterwards.
                        message.UseDefaultValuesForNull = true;

                        // The "transmitted" status is what GetPendingMessages and
                        // SetActiveMessageCount later filter on, together with this service's
                        // address and the machine name, so each machine polls only rows it stored
                        // itself.
                        adapter.Insert(
                            ServiceAddress,
                            dtNonMilisecond,
                            message.SessionId,
                            message.StringReference,
                            Environment.MachineName,
                            message.Index,
                            null,
                            strMessageId,
                            null, message.From,
                            message.To,
                            null,
                            "transmitted",
                            string.Empty,
                            message.ResponsePriority,
                            null);
                    }
                }

                // The lock keeps this increment from clashing with the checker thread overwriting
                // the count at the same time.
                lock (m_objActiveMessageCountLock)
                {
                    ActiveMessageCount++;
                }
            }
        }

        /// <summary>
        /// Get the current amount of active messages (pending status check) in store
        /// </summary>
        /// <param name="sc"></param>
        private void SetActiveMessageCount(OdbcConnection sc)
        {
            using (MMINDEXREFTableAdapter adapter = new MMINDEXREFTableAdapter())
            {
                adapter.Connection = sc;

                // Only rows newer than this cutoff are counted. With the default 1440 minutes, a
                // message stored more than a day ago drops out and is never checked again.
                DateTime dtCanTryMessagesOlderThan = DateTime.UtcNow.AddMinutes(-1 * m_iMinutesOlderThanNoCheck);
                // A null query result is treated as zero pending messages.
                int? nActiveMessageCount = adapter.GetPendingMessagesCountNewerThan(this.ServiceAddress, "transmitted", Environment.MachineName, DateTimeHelper.RemoveMilliseconds(dtCanTryMessagesOlderThan));
                if (nActiveMessageCount == null)
                    nActiveMessageCount = 0;

                lock (m_objActiveMessageCountLock)
                {
                    ActiveMessageCount = nActiveMessageCount.Value;
                }
            }
        }

        /// <summary>
        /// Get the pending messages in store
        /// </summary>
        /// <param name="sc"></param>
        /// <returns></returns>
        private MMData.MMINDEXREFDataTable GetPendingMessages(OdbcConnection sc)
        {
            using (MMINDEXREFTableAdapter adapter = new MMINDEXREFTableAdapter())
            {
                adapter.Connection = sc;
                // Uses the same cutoff and filters as SetActiveMessageCount, so the count there
                // matches the rows returned here.
                DateTime dtCanTryMessagesOlderThan = DateTime.UtcNow.AddMinutes(-1 * m_iMinutesOlderThanNoCheck);

                return adapter.GetPendingMessagesNewerThan(this.ServiceAddress, "transmitted", Environment.MachineName, DateTimeHelper.RemoveMilliseconds(dtCanTryMessagesOlderThan));
            }
        }

        /// <summary>
        /// The job function for the message status checker thread. Regularly check the status for pending messages and generate a 
        /// service report message for messages with final status (delivered or failed).
        /// </summary>
        public void CheckMessageStatuses()
        {
            Logger.LogDebug("CheckMessageStatuses", "Message status check thread started");

            // Both checks end the thread before its loop ever starts.
            if (!Module.ModuleSettings.Initialized)
            {
                Logger.LogError(this, "CheckMessageStatuses", this.SubService.Name, "Module settings with DB information not initialized. Unable to connect to database.");
                return;
            }

            if (m_nStatusCheckInterval <= 0)
            {
                Logger.LogError(this, "CheckMessageStatuses", this.SubService.Name, "Status check interval <= 0. Message statuses will NOT be checked.");
                return;
            }

            while (true)
            {
                try
                {
                    try
                    {
                        // The stop event is polled without waiting here and again after the
                        // connection opens, so a stop requested during connecting does not start a
                        // pass.
                        if (m_statusCheckStopEvent.WaitOne(0))
                            break;

                        ResetCultureInfo();

                        using (OdbcConnection sc = new OdbcConnection(Module.ModuleSettings.DBConnectionString))
                        {
                            sc.Open();

                            if (m_statusCheckStopEvent.WaitOne(0))
                                break;

                            SetActiveMessageCount(sc);
                            MMData.MMINDEXREFDataTable dataPendingStatusCheck = GetPendingMessages(sc);
                            if(dataPendingStatusCheck.Rows.Count > 0)
                            {
                                // Each pending row is asked about once per pass; rows still
                                // pending are left untouched and come back on the next pass.
                                foreach (MMData.MMINDEXREFRow row in dataPendingStatusCheck)
                                {
                                    string strMessageId = row.PROTMSGID;

                                    MessageStatusCheckResults results = CheckMessageStatus(strMessageId);
                                    string strMessageStatusOptions = null;
                                    string strMessageStatus = null;
                                    // Delivered stores an empty options text, while Failed stores
                                    // the subclass's description, so the reason reaches both the
                                    // row and the status message.
                                    if (results.Status == MessageStatusCheckResults.Statuses.Delivered)
                                    {
                                        strMessageStatus = "delivered";
                                        strMessageStatusOptions = string.Empty;
                                    }
                                    else if (results.Status == MessageStatusCheckResults.Statuses.Failed)
                                    {
                                        strMessageStatus = "notdelivered";
                                        strMessageStatusOptions = results.StatusDescription;
                                    }

                                    int iRowID = row.ID;
                                    int iMsgIndex = row.MSGINDEX;
                                    string strModuleService = row.MODULESERVICE;
                                    string strStringRef = row.STRINGREF;
                                    int iSessionID = row.SESSIONID;

                                    if (results.Status == MessageStatusCheckResults.Statuses.Delivered
                                        || results.Status == MessageStatusCheckResults.Statuses.Failed)
                                    {
                                        LogDebugFormat("Updating message status: Index: {0}; Protocol Message Id: {1}; New Status: {2}", iMsgIndex, strMessageId, strMessageStatus);

                                        using (MMINDEXREFTableAdapter adapter = new MMINDEXREFTableAdapter())
                                        {
                                            adapter.Connection = sc;
                                            // The row is updated before the status message is
                                            // sent, so a row marked final here is not polled again
                                            // even if sending then fails.
                                            adapter.UpdateStatus(strMessageStatus, strMessageStatusOptions, iRowID);
                                        }

                                        // A NULL OPTIONS column is passed on as -1.
                                        int iClientOptions = -1;
                                        if (!row.IsOPTIONSNull())
                                        {
                                            iClientOptions = row.OPTIONS;
                                        }

                                        Module.SendStatusMessage(iMsgIndex, ServiceAddress, strMessageStatus, 0, strMessageStatusOptions, iSessionID, strStringRef, iClientOptions);
                                    }
                                    else
                                    {
                                        LogDebugFormat("Message status is not final: Index: {0}; Protocol Message Id: {1};", iMsgIndex, strMessageId);
                                    }
                                }

                                // Recounted after the updates, so ActiveMessageCount drops by the
                                // rows that just became final.
                                SetActiveMessageCount(sc);
                            }
                        }

                        // Waits one interval between passes, but returns early and leaves the loop
                        // when the stop event is signaled.
                        if (m_statusCheckStopEvent.WaitOne(m_nStatusCheckInterval, false))
                            break;
                    }
                    catch (SMSFinderModuleException)
                    {
                        // Already of the module's type, so it goes straight to the outer handler
                        // without being wrapped again.
                        throw;
                    }
                    catch (ThreadInterruptedException)
                    {
                        Logger.LogDebug("CheckMessageStatuses", "Status checker thread interrupted.");
                        break;
                    }
                    catch (ThreadAbortException)
                    {
                        // ResetAbort cancels the automatic rethrow of ThreadAbortException, which
                        // lets the loop exit normally and clear m_statusCheckThread.
                        Thread.ResetAbort();
                        Logger.LogDebug("CheckMessageStatuses", "Status checker thread aborted.");
                        break;
                    }
                    catch (Exception e)
                    {
                        // Any other error, such as a database failure, is wrapped so that the
                        // outer handler reports it and the loop carries on instead of the thread
                        // ending.
                        throw new SMSFinderModuleException(string.Format(StringTable.LOG_ERROR_CHECK_STATUS, e.Message), e);
                    }
                }
                catch (SMSFinderModuleException e)
                {
                    Module.HandleException(e, ExceptionLevel.Error, ExceptionFlags.WriteEventLogEntry, SubService);
                    // After a reported error the thread waits one interval and retries. The wait's
                    // result is ignored because the check at the top of the loop exits on a
                    // signaled stop event.
                    m_statusCheckStopEvent.WaitOne(m_nStatusCheckInterval, false);
                }
            }   // while (true)

            Logger.LogDebug("CheckMessageStatuses", "Message status check thread exited");
            // Tells StopStatusCheck, which polls this field, that the thread is gone.
            m_statusCheckThread = null;
        }

        private void StartStatusCheck()
        {
            // Stopping first keeps at most one checker thread per instance when the interval is
            // set again.
            StopStatusCheck();

            //Create the stop event
            m_statusCheckStopEvent = new ManualResetEvent(false);

            // Start the status check thread
            m_statusCheckThread = new Thread(new ThreadStart(CheckMessageStatuses));
            m_statusCheckThread.Start();
        }

        private void StopStatusCheck()
        {
            if (m_statusCheckStopEvent != null)
            {
                //Signal the stop event to end the status check thread...
                m_statusCheckStopEvent.Set();

                //Give up to a second for the role thread to stop.
                for (var i = 0; i < 10; i++)
                {
                    // Polls up to ten times at 100 ms each; the thread clears m_statusCheckThread
                    // itself when it leaves its loop.
                    if (m_statusCheckThread == null)
                    {
                        break;
                    }
                    Thread.Sleep(100);
                }
            }

            // If the thread has not finished within that second, CloseThread interrupts it and
            // then aborts it.
            if (m_statusCheckThread != null)
            {
                CloseThread(m_statusCheckThread);
                m_statusCheckThread = null;
            }
        }

        /// <summary>
        /// Method to check the sent messages for status updates. Interact with subclasses.
        /// </summary>
        /// <param name="strMessageId"></param>
        /// <returns></returns>
        protected abstract MessageStatusCheckResults CheckMessageStatus(string strMessageId);

        #region IDisposable Members

        /// <summary>
        /// Calling this again after the thread is gone only sets the already-signaled event.
        /// </summary>
        public void Dispose()
        {
            StopStatusCheck();
        }

        /// <summary>
        /// The finalizer also stops the checker thread, for instances that were never disposed.
        /// </summary>
        ~MessageStatusChecker()
        {
            Dispose();
        }

        #endregion
    }
}
