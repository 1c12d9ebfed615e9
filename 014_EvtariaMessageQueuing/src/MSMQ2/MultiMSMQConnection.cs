/*
 * Spreads one MSMQ queue across several machines, using a main connection plus extra connections
 * that share its queue name and point at other hosts. All connections live in one list, and every
 * access to that list locks the list object itself. Settings written through this class go to the
 * main connection first and are then copied to each other connection, and each of those gets its
 * own clone of the messaging processor. Init starts the main connection before the others, and
 * Exit stops connections on parallel threads with a bounded wait. A send either goes to every
 * connection and is tallied in MultiSendResult, or goes to one connection picked by machine name,
 * where an empty name means the main connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Messaging;

using Evtaria.Xml;
using Evtaria.Common.Logging;
using System.Threading;


namespace Evtaria.MessageQueuing.MSMQ2
{
    /// <summary>
    /// The main connection is added to the list in the constructor and is refused by every remove
    /// path, so the list always contains it.
    /// </summary>
    public class MultiMSMQConnection : IMultiMSMQConnection, IDisposable
    {
        #region InnerTypes

        /// <summary>
        /// Tallies the outcome of one broadcast, one count per connection. It is a struct, so the
        /// send methods increment a local copy and return it by value.
        /// </summary>
        public struct MultiSendResult
        {
            /// <summary>
            /// Every connection in a broadcast lands in exactly one bucket, and skipped connections
            /// count as Error. For example, 3 connections where 2 sent and 1 was skipped as invalid
            /// give Success 2, Error 1, All 3.
            /// </summary>
            public int All
            {
                get { return Success + Error; }
            }
            /// <summary>
            /// The setters are internal, so only this assembly fills in the counts.
            /// </summary>
            public int Success { get; internal set; }
            public int Error { get; internal set; }
        }

        #endregion

        #region Fields

        #endregion

        #region Properties

        /// <summary>
        /// Source of every shared setting and of the answers given by the read-only members below.
        /// Dispose leaves it running.
        /// </summary>
        public MSMQConnection MSMQConnectionMain { get; private set; }
        /// <summary>
        /// Holds the main connection and all added ones. The list instance is also the lock object
        /// for every method here.
        /// </summary>
        private List<MSMQConnection> MSMQConnections { get; set; }

        #region IMSMQConnection Members (Hide to main connection)
        
        /// <summary>
        /// These getters report on the main connection only, so IsValid says nothing about the
        /// health of the added connections.
        /// </summary>
        public string MessageQueueName            { get { return MSMQConnectionMain.MessageQueueName; }    }
        public bool IsInitialized                 { get { return MSMQConnectionMain.IsInitialized; }       }
        public bool IsValid                       { get { return MSMQConnectionMain.IsValid; }             }
        public bool EnableMultiConnectionAtOneMachine { get { return MSMQConnectionMain.EnableMultiConnectionAtOneMachine; }    }
        public bool ThrowSendingExceptions        { get { return MSMQConnectionMain.ThrowSendingExceptions; }  }
        /// <summary>
        /// Every setter in this region writes to the main connection and then re-copies all shared
        /// settings to the other connections.
        /// </summary>
        public CTraceLogger Logger
        {
            get { return MSMQConnectionMain.Logger; }
            set { MSMQConnectionMain.Logger = value;
                SetSpecialPropertiesToAllConnections();
               }
        }
        public string MessageLabelDefault 
        { 
            get { return MSMQConnectionMain.MessageLabelDefault; }
            set { MSMQConnectionMain.MessageLabelDefault = value;
                  SetSpecialPropertiesToAllConnections();
                }
        }
        public IMessagingProcessor MessagingProcessor
        {
            get { return MSMQConnectionMain.MessagingProcessor; }
            set
            {
                MSMQConnectionMain.MessagingProcessor = value;
                SetSpecialPropertiesToAllConnections();
            }
        }
        public ProcessingOptions ProcessingOptions
        {
            get { return MSMQConnectionMain.ProcessingOptions; }
            set { MSMQConnectionMain.ProcessingOptions = value;
                SetSpecialPropertiesToAllConnections();
                }
        }

        #endregion

        #region Special members (which appear only in multi connection)

        /// <summary>
        /// The getter yields null if the main processor is not an IMultiMessagingProcessor. The
        /// constructor makes sure it is one.
        /// </summary>
        public IMultiMessagingProcessor MultiMessagingProcessor
        {
            get { return (MSMQConnectionMain.MessagingProcessor as IMultiMessagingProcessor); }
            set
            {
                MSMQConnectionMain.MessagingProcessor = value;
                SetSpecialPropertiesToAllConnections();
            }
        }

        /// <summary>
        /// Reads and writes through MultiMessagingProcessor, so it depends on the processor the
        /// constructor installed.
        /// </summary>
        public MultiConnectionProcessingOptions MultiConnectionProcessingOptions
        {
            get { return MultiMessagingProcessor.MultiConnectionProcessingOptions; }
            set
            {
                MultiMessagingProcessor.MultiConnectionProcessingOptions = value;
                SetSpecialPropertiesToAllConnections();
            }
        }

        /// <summary>
        /// Applies to the main connection and is then copied, like the settings above.
        /// </summary>
        public TimeSpan ValidityTimeOfMessagesLeavedInQueue
        {
            get { return MSMQConnectionMain.ValidityTimeOfMessagesLeavedInQueue; }
            set
            {
                MSMQConnectionMain.ValidityTimeOfMessagesLeavedInQueue = value;
                SetSpecialPropertiesToAllConnections();
            }
        }

        /// <summary>
        /// When true, which the constructor sets as the default, a failed Init of a connection is
        /// logged as a warning instead of thrown. The connection stays in the list in an invalid
        /// state.
        /// </summary>
        public bool AllowInvalidConnections { get; set; }

        /// <summary>
        /// Copies every shared setting from the main connection to each other connection, not only
        /// the one just changed. Each non-main connection's old processor is disposed if it is
        /// disposable and is replaced by a fresh Clone of the main processor. Every setter call
        /// therefore rebuilds all secondary processors.
        /// </summary>
        private void SetSpecialPropertiesToAllConnections()
        {
            lock (MSMQConnections)
            {
                foreach (var conn in MSMQConnections)
                {
                    // The main connection is the source of the copy. Skipping it keeps its own
                    // processor from being disposed.
                    if (conn != MSMQConnectionMain)
                    {
                        conn.Logger = Logger;
                        conn.MessageLabelDefault = MessageLabelDefault;
                        if (conn.MessagingProcessor is IDisposable)
                            (conn.MessagingProcessor as IDisposable).Dispose();
                        // Each connection gets its own clone instead of sharing the main processor
                        // instance.
                        conn.MessagingProcessor = this.MessagingProcessor.Clone();
                        conn.ProcessingOptions = this.ProcessingOptions;
                        conn.ValidityTimeOfMessagesLeavedInQueue = ValidityTimeOfMessagesLeavedInQueue;
                        // The multi-connection options are copied only when the clone supports
                        // them.
                        if (conn.MessagingProcessor is IMultiMessagingProcessor)
                            (conn.MessagingProcessor as IMultiMessagingProcessor).MultiConnectionProcessingOptions = this.MultiConnectionProcessingOptions;
                    }
                }
            }
        }

        #endregion


        #endregion

        #region Constructors

        /// <summary>
        /// Puts the main connection first in the list. If its processor is not multi-capable, it is
        /// replaced by a MessagingProcessorMultiConnection, built from the old processor when that
        /// is a MessagingProcessor and built empty otherwise.
        /// </summary>
        public MultiMSMQConnection(MSMQConnection mainConnection)
        {
            MSMQConnectionMain = mainConnection;
            MSMQConnections = new List<MSMQConnection>();
            MSMQConnections.Add(mainConnection);
            IMessagingProcessor msgProc = MSMQConnectionMain.MessagingProcessor;
            if (!(msgProc is IMultiMessagingProcessor))
            {
                if (msgProc is MessagingProcessor)
                    MSMQConnectionMain.MessagingProcessor = new MessagingProcessorMultiConnection((msgProc as MessagingProcessor));
                else
                    MSMQConnectionMain.MessagingProcessor = new MessagingProcessorMultiConnection();
                // The old processor is disposed only after the replacement has been built from it.
                if (msgProc is IDisposable)
                    (msgProc as IDisposable).Dispose();
            }
            // Default: a failure to reach one host does not stop the whole multi connection.
            AllowInvalidConnections = true; 
        }

        #endregion


        #region IMSMQConnection Members

        /// <summary>
        /// Initializes the main connection, then every connection not yet initialized. Any
        /// exception that escapes triggers Exit(), which stops all connections including the main
        /// one, and is then rethrown.
        /// </summary>
        public void Init()
        {
            try
            {
                // The main connection is initialized outside the per-connection try, so its
                // failure always propagates whatever AllowInvalidConnections says. In the loop
                // below it is already initialized and is skipped.
                if (!IsInitialized)
                    MSMQConnectionMain.Init();
                lock (MSMQConnections)
                {
                    foreach (var conn in MSMQConnections)
                    {
                        if (!conn.IsInitialized)
                        {
                            try
                            {
                                conn.Init();
                            }
                            catch (Exception e)
                            {
                                // With AllowInvalidConnections false, the exception reaches the
                                // outer catch, which rolls back every connection started so far.
                                if (!AllowInvalidConnections)
                                    throw e;
                                Logger.LogWarn(this, "Init", ToString(), "Could not initialize Connection to host: " + conn.MessageQueueMachineName);
                                Logger.LogWarn(this, "Init", ToString(), Logger.FormatExceptionLogString(e));
                            }
                        }
                    }
                }
            }
            catch
            {
                // Rolls back a partial start before the exception is rethrown.
                Exit();
                throw;
            }
        }

        /// <summary>
        /// Stops every connection, the main one included.
        /// </summary>
        public void Exit()
        {
            Exit(true);
        }

        /// <summary>
        /// Each initialized connection is stopped on its own thread, so slow hosts do not queue
        /// behind each other. Passing false skips the main connection, which is how Dispose calls
        /// it.
        /// </summary>
        public void Exit(bool bStopMainConnection)
        {
            lock (MSMQConnections)
            {
                List<Thread> thrList = new List<Thread>();
                foreach (var conn in MSMQConnections)
                {
                    if (bStopMainConnection || conn != MSMQConnectionMain)
                    {
                        if (conn.IsInitialized)
                        {
                            Thread thr = new Thread(
                                new ParameterizedThreadStart(connection =>
                                {
                                    try
                                    {
                                        (connection as MSMQConnection).Exit();
                                    }
                                    catch (Exception e)
                                    {
                                        // Runs on the worker thread, so an error is logged here
                                        // because it cannot reach the caller.
                                        Logger.LogError(this, "Exit", conn.ToString(), "Error stopping queue connection: " + Logger.FormatExceptionLogString(e));
                                    }
                                })
                                );
                            thrList.Add(thr);
                            thr.Start(conn);
                        }
                    }
                }
                // Up to six rounds. Each round joins the threads in order and ends at the first
                // one still running after 10 seconds. A connection that never stops ends the wait
                // after six such timeouts, about a minute, and its thread is left running.
                for (int i = 0; i < 6; i++)
                {
                    bool isAllStopped = true;
                    foreach (var thr in thrList)
                    {
                        if (!thr.Join(10000))
                        {
                            isAllStopped = false;
                            break;
                        }
                    }
                    if (isAllStopped)
                        break;
                }
            }
        }

        #endregion

        #region Connection manager Methods

        /// <summary>
        /// Preconditions: the connection is not yet initialized, its queue name matches the main
        /// one, and no listed connection already has the same machine and queue name. If this multi
        /// connection is already initialized, the new one is initialized at once, and under
        /// AllowInvalidConnections it is added even if that fails.
        /// </summary>
        public void AddMSMQConnection(MSMQConnection connection)
        {
            if (connection.IsInitialized)
                    throw new InvalidOperationException("MSMQ Connection must not be initialized before adding to multi connection.");
            // string.Equals without a comparison argument is ordinal and case-sensitive here,
            // unlike the case-insensitive duplicate check below.
            if (!connection.MessageQueueName.Equals(MSMQConnectionMain.MessageQueueName))
                throw new InvalidOperationException("MSMQ Connection must have the same queue name as the main connection.");
            lock (MSMQConnections)
            {
                foreach (var conn in MSMQConnections)
                {
                    // The main connection is part of this scan, so adding the main machine's name
                    // again throws.
                    if (conn.MessageQueueMachineName.Equals(connection.MessageQueueMachineName, StringComparison.CurrentCultureIgnoreCase)
                        && conn.MessageQueueName.Equals(connection.MessageQueueName, StringComparison.CurrentCultureIgnoreCase))
                        throw new InvalidOperationException("MSMQ Connection with same machine name already in the list");
                }
                // Copied from the main connection before Init so the new connection starts with
                // the same setting.
                connection.EnableMultiConnectionAtOneMachine = EnableMultiConnectionAtOneMachine;
                if (IsInitialized)
                {
                    try
                    {
                        connection.Init();
                    }
                    catch (Exception e)
                    {
                        if (!AllowInvalidConnections)
                            throw e;
                        Logger.LogWarn(this, "AddMSMQConnection", ToString(), "Could not initialize Connection to host: " + connection.MessageQueueMachineName);
                        Logger.LogWarn(this, "AddMSMQConnection", ToString(), Logger.FormatExceptionLogString(e));
                    }
                }
                // Reached after a tolerated Init failure too. The invalid connection can be
                // retried with ReInitializeInvalidConnections.
                MSMQConnections.Add(connection);
            }
        }

        /// <summary>
        /// Clones the main connection so the new one inherits its settings, changes only the
        /// machine, and goes through all the checks above.
        /// </summary>
        public void AddMSMQConnection(string strMachineName)
        {
            MSMQConnection connection = MSMQConnectionMain.Clone();
            connection.MessageQueueMachineName = strMachineName;
            AddMSMQConnection(connection);
        }

        /// <summary>
        /// Matches on machine and queue name ignoring case, not on the instance itself.
        /// </summary>
        public bool ContainsMSMQConnection(MSMQConnection connection)
        {
            lock (MSMQConnections)
            {
                foreach (var conn in MSMQConnections)
                {
                    if (conn.MessageQueueMachineName.Equals(connection.MessageQueueMachineName, StringComparison.CurrentCultureIgnoreCase)
                        && conn.MessageQueueName.Equals(connection.MessageQueueName, StringComparison.CurrentCultureIgnoreCase))
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Checks for the given machine under the main connection's queue name.
        /// </summary>
        public bool ContainsMSMQConnection(string strMachineName)
        {
            lock (MSMQConnections)
            {
                foreach (var conn in MSMQConnections)
                {
                    if (conn.MessageQueueMachineName.Equals(strMachineName, StringComparison.CurrentCultureIgnoreCase)
                        && conn.MessageQueueName.Equals(MSMQConnectionMain.MessageQueueName, StringComparison.CurrentCultureIgnoreCase))
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Includes the main connection's machine. The snapshot is built under the lock and
        /// returned as an array after the lock is released.
        /// </summary>
        public string[] GetAllMSMQConnectionMachineNames()
        {
            List<String> list = new List<string>();
            lock (MSMQConnections)
            {
                foreach (var conn in MSMQConnections)
                {
                    if (conn.MessageQueueName.Equals(MSMQConnectionMain.MessageQueueName, StringComparison.CurrentCultureIgnoreCase))
                        list.Add(conn.MessageQueueMachineName);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// The connection is taken out of the list before Exit and Dispose run. If either of them
        /// throws, it is still removed, and the error is logged rather than rethrown.
        /// </summary>
        public void RemoveMSMQConnection(MSMQConnection connection)
        {
            if (connection == MSMQConnectionMain)
                throw new InvalidOperationException("Main Connection cannot be removed.");
            lock (MSMQConnections)
            {
                if (!MSMQConnections.Contains(connection))
                    throw new InvalidOperationException("Connection does not exist.");
                try
                {
                    MSMQConnections.Remove(connection);
                    if (connection.IsInitialized)
                        connection.Exit();
                    connection.Dispose();
                }
                catch (Exception e)
                {
                    Logger.LogError(this, "RemoveMSMQConnection", ToString(), "Error stopping queue connection: " + Logger.FormatExceptionLogString(e));
                }
            }
        }

        /// <summary>
        /// Loops over an array copy because RemoveMSMQConnection changes the list. Taking the lock
        /// again on the same thread is allowed, since Monitor locks are reentrant.
        /// </summary>
        public void RemoveMSMQConnection(string strMachineName)
        {
            lock (MSMQConnections)
            {
                foreach (var conn in MSMQConnections.ToArray())
                {
                    if (conn != MSMQConnectionMain
                        && conn.MessageQueueMachineName.Equals(strMachineName, StringComparison.CurrentCultureIgnoreCase)
                        && conn.MessageQueueName.Equals(MSMQConnectionMain.MessageQueueName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        RemoveMSMQConnection(conn);
                    }
                }
            }
        }

        /// <summary>
        /// Removes, stops and disposes every connection except the main one.
        /// </summary>
        public void RemoveAllMSMQConnections()
        {
            lock (MSMQConnections)
            {
                foreach (var conn in MSMQConnections.ToArray())
                {
                    if (conn != MSMQConnectionMain)
                    {
                        RemoveMSMQConnection(conn);
                    }
                }
            }
        }

        #endregion

        #region Other Methods
        
        /// <summary>
        /// A null or empty name selects the main connection. Otherwise it returns the first
        /// connection in list order whose machine name matches ignoring case, or null if none does.
        /// It takes no lock itself, and all callers hold the list lock.
        /// </summary>
        private MSMQConnection FindConnectionByMachineName(string strMachine)
        {
            if (string.IsNullOrEmpty(strMachine))
                return MSMQConnectionMain;
            return 
                MSMQConnections.Find(
                    c => c.MessageQueueMachineName.Equals(strMachine, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Retries every connection whose IsValid is false, the main one included, by calling Exit
        /// and then Init. Failures are only logged, whatever AllowInvalidConnections says.
        /// </summary>
        public void ReInitializeInvalidConnections()
        {
            lock (MSMQConnections)
            {
                foreach (var conn in MSMQConnections)
                {
                    if (!conn.IsValid)
                    {
                        try
                        {
                            // Exit errors are ignored so that Init is still attempted.
                            conn.Exit();
                        }
                        catch
                        { 
                        }
                        try
                        {
                            conn.Init();
                        }
                        catch (Exception e)
                        {
                            Logger.LogWarn(this, "ReInitializeInvalidConnections", ToString(), "Could not initialize Connection to host: " + conn.MessageQueueMachineName);
                            Logger.LogWarn(this, "ReInitializeInvalidConnections", ToString(), Logger.FormatExceptionLogString(e));
                        }
                    }
                }
            }
        }
        #endregion

        #region Send Message Methods

        #region Message

        /// <summary>
        /// Tries each connection in turn. An invalid connection is skipped and counted as an error,
        /// unless ThrowSendingExceptions is set, in which case it is tried so its exception can
        /// surface. A false return or an exception also counts as an error, and the last exception
        /// is remembered.
        /// </summary>
        public MultiSendResult SendMessageToAll(Message message)
        {
            MultiSendResult result = new MultiSendResult();
            Exception ex = null;
            lock (MSMQConnections)
            {
                foreach (var conn in MSMQConnections)
                {
                    try
                    {
                        // The nested if has no braces, so a skipped connection or a false return
                        // both fall through to the error count.
                        if (conn.IsValid || ThrowSendingExceptions)
                            if (conn.SendMessage(message))
                            {
                                result.Success++;
                                continue;
                            }
                        result.Error++;
                    }
                    catch (Exception e)
                    {
                        ex = e;
                        result.Error++;
                    }
                }
            }
            // Rethrows only when nothing succeeded. For example, two connections that both throw
            // rethrow the second exception, while one success among three means the method returns
            // normally.
            if (ThrowSendingExceptions && result.Success <= 0 && ex != null)
                throw ex;
            return result;
        }

        /// <summary>
        /// An unknown machine, or an invalid connection when ThrowSendingExceptions is off, gives
        /// false. Unlike the broadcast, exceptions from SendMessage reach the caller here.
        /// </summary>
        public bool SendMessageTo(Message message, string strMachine)
        {
            lock (MSMQConnections)
            {
                MSMQConnection conn = FindConnectionByMachineName(strMachine);
                if (conn != null)
                    if (conn.IsValid || ThrowSendingExceptions)
                        return conn.SendMessage(message);
            }
            return false;
        }

        #endregion

        #region Xml

        /// <summary>
        /// Same counting and rethrow rule as the Message broadcast, for XML messages.
        /// </summary>
        public MultiSendResult SendMessageToAll(CXMLMessage xmlMessage)
        {
            MultiSendResult result = new MultiSendResult();
            Exception ex = null;
            lock (MSMQConnections)
            {
                foreach (var conn in MSMQConnections)
                {
                    try
                    {
                        if (conn.IsValid || ThrowSendingExceptions)
                            if (conn.SendMessage(xmlMessage))
                            {
                                result.Success++;
                                continue;
                            }
                        result.Error++;
                    }
                    catch (Exception e)
                    {
                        ex = e;
                        result.Error++;
                    }
                }
            }
            if (ThrowSendingExceptions && result.Success <= 0 && ex != null)
                throw ex;
            return result;
        }

        /// <summary>
        /// Single-machine send with the same lookup and validity rule as the Message overload.
        /// </summary>
        public bool SendMessageTo(CXMLMessage xmlMessage, string strMachine)
        {
            lock (MSMQConnections)
            {
                MSMQConnection conn = FindConnectionByMachineName(strMachine);
                if (conn != null)
                    if (conn.IsValid || ThrowSendingExceptions)
                        return conn.SendMessage(xmlMessage);
            }
            return false;
        }

        /// <summary>
        /// Routes by the address from GetServiceAddressFrom. A non-empty queue name that differs
        /// from the main one gives false without sending. A unicast address goes to its machine, or
        /// to the main connection when the machine is empty. Any other mode is broadcast and
        /// returns true if at least one connection accepted it.
        /// </summary>
        public bool SendMessage(CXMLMessage xmlMessage)
        {
            ModuleServiceAddress address = xmlMessage.GetServiceAddressFrom();
            if (!String.IsNullOrEmpty(address.QueueName) && !address.QueueName.Equals(MSMQConnectionMain.MessageQueueName, StringComparison.CurrentCultureIgnoreCase))
                return false;
            if (address.AddressingMode == AddressingModes.Unicast)
                return SendMessageTo(xmlMessage, address.MachineName);
            else
                return SendMessageToAll(xmlMessage).Success > 0;
        }

        #endregion

        #region string label message

        /// <summary>
        /// Broadcast of a string body with a label, with the same counting and rethrow rule.
        /// </summary>
        public MultiSendResult SendMessageToAll(String strMessage, String strLabel)
        {
            MultiSendResult result = new MultiSendResult();
            Exception ex = null;
            lock (MSMQConnections)
            {
                foreach (var conn in MSMQConnections)
                {
                    try
                    {
                        if (conn.IsValid || ThrowSendingExceptions)
                            if (conn.SendMessage(strMessage, strLabel))
                            {
                                result.Success++;
                                continue;
                            }
                        result.Error++;
                    }
                    catch (Exception e)
                    {
                        ex = e;
                        result.Error++;
                    }
                }
            }
            if (ThrowSendingExceptions && result.Success <= 0 && ex != null)
                throw ex;
            return result;
        }

        /// <summary>
        /// As the broadcast above, passing the priority through to every connection.
        /// </summary>
        public MultiSendResult SendMessageToAll(String strMessage, String strLabel, MessagePriority priority)
        {
            MultiSendResult result = new MultiSendResult();
            Exception ex = null;
            lock (MSMQConnections)
            {
                foreach (var conn in MSMQConnections)
                {
                    try
                    {
                        if (conn.IsValid || ThrowSendingExceptions)
                            if (conn.SendMessage(strMessage, strLabel, priority))
                            {
                                result.Success++;
                                continue;
                            }
                        result.Error++;
                    }
                    catch (Exception e)
                    {
                        ex = e;
                        result.Error++;
                    }
                }
            }
            if (ThrowSendingExceptions && result.Success <= 0 && ex != null)
                throw ex;
            return result;
        }

        /// <summary>
        /// Unicast string send. An empty machine name targets the main connection.
        /// </summary>
        public bool SendMessageTo(String strMessage, String strLabel, String strMachine)
        {
            lock (MSMQConnections)
            {
                MSMQConnection conn = FindConnectionByMachineName(strMachine);
                if (conn != null)
                    if (conn.IsValid || ThrowSendingExceptions)
                        return conn.SendMessage(strMessage, strLabel);
            }
            return false;
        }

        /// <summary>
        /// Unicast string send with priority, with the same lookup and validity rule.
        /// </summary>
        public bool SendMessageTo(String strMessage, String strLabel, MessagePriority priority, String strMachine)
        {
            lock (MSMQConnections)
            {
                MSMQConnection conn = FindConnectionByMachineName(strMachine);
                if (conn != null)
                    if (conn.IsValid || ThrowSendingExceptions)
                        return conn.SendMessage(strMessage, strLabel, priority);
            }
            return false;
        }

        #endregion

        #endregion

        #region Put Message Back

        /// <summary>
        /// Unlike the send methods, this does not check IsValid before handing the message to the
        /// connection.
        /// </summary>
        public bool PutMessageBackTo(Message message, string strMachine)
        {
            lock (MSMQConnections)
            {
                MSMQConnection conn = FindConnectionByMachineName(strMachine);
                if (conn != null)
                    return conn.PutMessageBackToInQueue(message);
            }
            return false;
        }

        /// <summary>
        /// Same lookup as above, for XML messages.
        /// </summary>
        public bool PutMessageBackTo(CXMLMessage xmlMessage, string strMachine)
        {
            lock (MSMQConnections)
            {
                MSMQConnection conn = FindConnectionByMachineName(strMachine);
                if (conn != null)
                    return conn.PutMessageBackToInQueue(xmlMessage);
            }
            return false;
        }

        /// <summary>
        /// Routes by the address from GetServiceAddressTo. Only unicast addresses for this queue
        /// are handled, and everything else returns false without any action.
        /// </summary>
        public bool PutMessageBackToInQueue(CXMLMessage xmlMessage)
        {
            ModuleServiceAddress address = xmlMessage.GetServiceAddressTo();
            if (!String.IsNullOrEmpty(address.QueueName) && !address.QueueName.Equals(MSMQConnectionMain.MessageQueueName, StringComparison.CurrentCultureIgnoreCase))
                return false;
            if (address.AddressingMode == AddressingModes.Unicast)
                return PutMessageBackTo(xmlMessage, address.MachineName);
            else
                return false;
        }

        #endregion

        #region Put Back To Queue Later

        /// <summary>
        /// Hands the message to the single connection matching the To address's machine. Another
        /// queue, a non-unicast address or an unknown machine makes the call return without doing
        /// anything.
        /// </summary>
        public void BufferMessageToPutBackToQueueOnExit(CXMLMessage xmlMessage, TimeSpan tsValidity)
        {
            ModuleServiceAddress address = xmlMessage.GetServiceAddressTo();
            if (!String.IsNullOrEmpty(address.QueueName) && !address.QueueName.Equals(MSMQConnectionMain.MessageQueueName, StringComparison.CurrentCultureIgnoreCase))
                return;
            if (address.AddressingMode == AddressingModes.Unicast)
            {
                lock (MSMQConnections)
                {
                    MSMQConnection conn = FindConnectionByMachineName(address.MachineName);
                    if (conn != null)
                        conn.BufferMessageToPutBackToQueueOnExit(xmlMessage, tsValidity);
                }
            }
        }

        #endregion

        /// <summary>
        /// Log entries in this class use the main connection's text as their context.
        /// </summary>
        public override string ToString()
        {
            return MSMQConnectionMain.ToString();
        }

        #region Not implemented and unnecessary

        /// <summary>
        /// Single-message calls without a machine are refused. Use PutMessageBackTo or the XML
        /// overload instead.
        /// </summary>
        public bool PutMessageBackToInQueue(Message message)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Refused as well. SendMessageTo and SendMessageToAll cover Message objects.
        /// </summary>
        public bool SendMessage(Message message)
        {
            throw new NotSupportedException();
        }

        #endregion


        /// <summary>
        /// Stops only the added connections, then removes and disposes them. The main connection
        /// stays initialized and undisposed, and keeps the processor the constructor may have
        /// installed.
        /// </summary>
        public void Dispose()
        {
            Exit(false); //not the main connection will be shut down because this is assumed to be externally shared
            // Exit(false) has already stopped these connections. Removal calls Exit again only for
            // those still initialized, then disposes each one.
            RemoveAllMSMQConnections();
        }
    }
}
