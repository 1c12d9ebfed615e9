/*
 * Runs a caller-supplied callback on a dedicated loop thread that wakes on a process signal, a
 * reset signal, an exit signal or an optional timeout. StartThread launches the loop, which first
 * calls the callback with start arguments, then creates three auto-reset events and waits on them;
 * each process signal or timeout spawns a worker thread that invokes the callback under a shared
 * lock. Stopping goes through a separate stopper thread that sets the exit event, which makes the
 * loop send terminate arguments, and then interrupts or aborts threads that stay alive. Every
 * started loop and stopper thread is recorded in a static registry so StopAllThreads can stop them
 * together.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Evtaria.Common;
using Evtaria.Common.Logging;
using Evtaria.Common.ExceptionHandling;

namespace Evtaria.Modules.OPCConnector
{
    public class ThreadProcessor : IDisposable
    {
        private CTraceLogger Logger { get; set; }
        /// <summary>
        /// Held around each callback invocation so a terminate call and processing workers do not
        /// run the callback at the same time; the loop and workers also take it briefly just to
        /// wait until it is free.
        /// </summary>
        private object m_processLock = new object();

        #region events and delegates
        /// <summary>
        /// Base type handed to the single ProcessCallback; the callback tells start, process and
        /// terminate calls apart by the concrete subclass.
        /// </summary>
        public abstract class BaseProcessEventArgs : EventArgs
        {
            public BaseProcessEventArgs()
            {

            }

        }

        /// <summary>
        /// Passed for each process signal or timeout. Setting Cancel makes DoProcessing stop the
        /// processor after the callback returns, and ExecuteOnCancellation, if set, then runs once.
        /// </summary>
        public class ProcessEventArgs : BaseProcessEventArgs
        {
            public bool Cancel { get; set; }
            /// <summary>
            /// True when the loop woke because ProcessWaitInterval elapsed rather than from
            /// SignalProcessingThread.
            /// </summary>
            public bool Timeout { get; private set; }

            public delegate void ExecuteOnCancellationDelegate();
            public ExecuteOnCancellationDelegate ExecuteOnCancellation { get; set; }
           public
         ProcessEventArgs(bool bTimeout)
            {
                Timeout = bTimeout;
            }
        }

        public class ProcessTerminateEventArgs : BaseProcessEventArgs
        {
            public ProcessTerminateEventArgs()
            {
            }
        }

        /// <summary>
        /// Passed once before the events are created; the callback sets Cancel to true to end the
        /// loop at startup.
        /// </summary>
        public class ProcessStartEventArgs : BaseProcessEventArgs
        {
            public bool Cancel { get; set; }
            public ProcessStartEventArgs(bool bCancel)
            {
                Cancel = bCancel;
            }
        }


        public delegate void ProcessCallback(BaseProcessEventArgs args);
        #endregion //events and delegates

        #region variables
        private bool m_bExit = false;
        private bool m_bDisposed = false;

        private System.Threading.Thread m_threadStop = null;
        private System.Threading.Thread m_threadProcess = null;

        private ProcessCallback m_processCallback;

        /// <summary>
        /// Created by ProcessingProc only after the start callback; null before that and again
        /// after ClearProcessVariables, which is how the other methods tell that the loop is not
        /// running.
        /// </summary>
        private AutoResetEvent m_eventExiting;
        private AutoResetEvent m_eventProcess;
        private AutoResetEvent m_eventReset;

        private Thread m_thread;

        /// <summary>
        /// Guards the static registry shared by every instance; entries are added in StartThread
        /// and StopThread and removed only by StopAllThreads.
        /// </summary>
        private static object m_objThreadPoolAccess = new object();
        private static Dictionary<Thread, string> m_threadPool = new Dictionary<Thread, string>();
        #endregion //variables

        #region properties
        public string Name { get; private set; }

        /// <summary>
        /// Milliseconds passed to WaitHandle.WaitAny; the default -1 waits with no timeout, while
        /// for example 5000 makes the loop call the callback with Timeout true after 5 seconds with
        /// no signal. It is read on each wait, so changes apply from the next one.
        /// </summary>
        private int m_iProcessWaitInterval = -1;
        public int ProcessWaitInterval { get { return m_iProcessWaitInterval; } set { m_iProcessWaitInterval = value; } }

        /// <summary>
        /// Reports whether the loop thread from StartThread is still alive, not whether a callback
        /// is currently running on a worker.
        /// </summary>
        public bool IsProcessing
        {
            get
            {
                if (m_thread != null && m_thread.IsAlive)
                    return true;
                else
                    return false;
            }
        }
        #endregion //properties

        #region ctor dtor
        /// <summary>
        /// Both the callback and a non-empty name are required; the name prefixes log messages and
        /// the registry entries.
        /// </summary>
        public ThreadProcessor(ProcessCallback processCallback, string strName, CTraceLogger logger)
        {
            if (processCallback == null)
                throw new ArgumentNullException("processCallback");

            if (string.IsNullOrEmpty(strName)) throw new ArgumentNullException("strName");

            m_processCallback = processCallback;

            Name = strName;

            Logger = logger;

        }
        #endregion //ctor dtor

        #region methods

        /// <summary>
        /// Each call creates and registers a new loop thread; the events are created inside it, so
        /// signals sent right after this returns are dropped until the loop has created them.
        /// </summary>
        public void StartThread()
        {
            m_bExit = false;
            m_thread = new Thread(ProcessingProc);
            lock (m_objThreadPoolAccess)
            {
                m_threadPool.Add(m_thread, Name + "_starter");
            }
            m_thread.Start();
        }

        /// <summary>
        /// Wakes the loop to run the callback; does nothing while the events are null. Being
        /// auto-reset, several signals sent before the loop waits again produce a single run.
        /// </summary>
        public void SignalProcessingThread()
        {
            Logger.LogDebugFormat("{0}: Signalling processing thread.", Name);
            if (m_eventProcess != null)
                m_eventProcess.Set();
        }

        /// <summary>
        /// Wakes the loop without running the callback, so it simply begins a fresh wait and the
        /// timeout interval starts again.
        /// </summary>
        public void ResetProcessingThread()
        {
            Logger.LogDebugFormat("{0}: Resetting processing thread.", Name);
            if (m_eventReset != null)
                m_eventReset.Set();
        }

        /// <summary>
        /// Nulling the events makes the check at the top of the loop end it on its next pass and
        /// turns later signals into no-ops.
        /// </summary>
        private void ClearProcessVariables()
        {
            m_eventExiting = null;
            m_eventProcess = null;
            m_eventReset = null;
        }

        private void ProcessingProc()
        {
            Logger.LogDebugFormat("{0}: Starting processing", Name);
            if (m_processCallback != null)
            {
                var eventArgs = new ProcessStartEventArgs(false);
                m_processCallback(eventArgs);
                // A cancelled start returns before the events exist, so signals and StopThread
                // have nothing to act on.
                if (eventArgs.Cancel)
                {
                    Logger.LogDebugFormat("{0}: Terminating processing thread on startup.",Name);
                    ClearProcessVariables();
                    return;
                }
            }

            m_eventExiting = new AutoResetEvent(false);
            m_eventProcess = new AutoResetEvent(false);
            m_eventReset = new AutoResetEvent(false);

            while (true)
            {
                try
                {
                    if (m_bExit || m_eventExiting == null || m_eventProcess == null || m_eventReset == null)
                    {
                        return;
                    }

                    Logger.LogDebugFormat("{0}: Processing Wait. {1}. {2}.", Name, m_iProcessWaitInterval, m_eventExiting.GetHashCode().ToString());
                    // WaitAny returns the index of the signalled event (0 exit, 1 process, 2
                    // reset) or WaitHandle.WaitTimeout when the interval elapses; if several are
                    // signalled the lowest index wins, so exit takes precedence.
                    int index = WaitHandle.WaitAny(new WaitHandle[] { m_eventExiting, m_eventProcess, m_eventReset }, m_iProcessWaitInterval);

                    if (index == 0)
                    {
                        Logger.LogDebugFormat("{0}: Before exit processing.",Name);
                        if (m_processCallback != null)
                        {
                            var eventArgs = new ProcessTerminateEventArgs();
                            // Taking the lock waits for any running worker callback to finish
                            // before the terminate call.
                            lock (m_processLock)
                            {
                                m_processCallback(eventArgs);
                            }
                        }
                        ClearProcessVariables();
                        Logger.LogDebugFormat("{0}: Exit processing complete.", Name);
                        return;
                    }
                    if (index == 2)
                    {
                        Logger.LogDebugFormat("{0}: Reset processing.", Name);
                    }
                    else
                    {
                        // Reached for index 1 or a timeout.
                        if (m_processCallback != null)
                        {
                            Logger.LogDebugFormat("{0}: Processing. Timeout: {1}.", Name, (index == WaitHandle.WaitTimeout));

                            var eventArgs = new ProcessEventArgs(index == WaitHandle.WaitTimeout);
                            Logger.LogDebug("Waiting for process lock");
                            // The empty lock only blocks until no callback holds it, delaying the
                            // next worker while the previous one is still inside the callback.
                            lock (m_processLock)
                            {
                                //Do nothing
                            }
                            Logger.LogDebug("Process lock acquired");

                            // Each run gets its own worker thread so the loop returns to waiting
                            // at once; m_threadProcess keeps only the latest one for DoStopThread.
                            m_threadProcess = new Thread(DoProcessing);
                            m_threadProcess.Start(eventArgs);
                        }
                    }
                }
                catch(Exception ex)
                {
                    // An exception from the wait or logging ends the loop after clearing the
                    // events; exceptions thrown inside worker callbacks happen on the worker
                    // thread and are not caught here.
                    Logger.LogErrorFormat("{0}: Exception on wait. Terminating. Details: {1}",Name, ExceptionHelper.GetExceptionAsText(ex));
                    ClearProcessVariables();
                    return;
                }
            }
        }

        /// <summary>
        /// Runs on a worker thread with the ProcessEventArgs built by the loop.
        /// </summary>
        private void DoProcessing(object parm)
        {
            lock (m_processLock)
            {
                //Process so that we do not get multiple calls
            }

            var eventArgs = parm as ProcessEventArgs;
            if (m_processCallback != null)
            { 
                lock (m_processLock)
                {
                    m_processCallback(eventArgs);
                }
                if (eventArgs.Cancel)
                {
                    // StopThread runs on its own stopper thread, which sets the exit event and
                    // then interrupts or aborts the loop and workers still alive; the local copy
                    // below also sets the exit event without reading the field twice while it may
                    // be cleared.
                    StopThread();//No need for lock thread here, as autoresetevents stop the thread
                    var eventExiting = m_eventExiting;
                    if (eventExiting != null)
                        eventExiting.Set();
                    ClearProcessVariables();
                    // The cancellation action runs after the events are cleared and is nulled so
                    // it cannot run again from the same arguments.
                    if (eventArgs.ExecuteOnCancellation != null)
                    {
                        eventArgs.ExecuteOnCancellation();
                        eventArgs.ExecuteOnCancellation = null;
                    }
                }
            }
        }

        /// <summary>
        /// Returns at once; the work happens on a registered stopper thread that Dispose joins.
        /// </summary>
        public void StopThread()
        {
            m_threadStop = new Thread(DoStopThread);
            lock (m_objThreadPoolAccess)
            {
                m_threadPool.Add(m_threadStop, Name + "_stopper");
            }
            m_threadStop.Start();
        }

        /// <summary>
        /// If the loop never created its events, or already cleared them, nothing is stopped.
        /// Otherwise the 200 ms sleep gives the loop time to make the terminate call; the loop
        /// thread then gets another 100 ms and the latest worker 5 ms before being interrupted or
        /// aborted.
        /// </summary>
        private void DoStopThread()
        {
            Logger.LogDebug("Stop thread called: " + (m_eventExiting == null).ToString());
            if (m_eventExiting != null)
            {
                Logger.LogDebugFormat("Setting exit signal {0}.", m_eventExiting.GetHashCode());
                m_eventExiting.Set();
                Thread.Sleep(200);
                StopThread(m_thread, 100);
                if (m_threadProcess != null)
                {
                    StopThread(m_threadProcess, 5);
                }
            }
        }

        /// <summary>
        /// Escalates in steps: wait iWaitBefore ms if the thread is alive, then Interrupt, then
        /// Abort if still alive; errors from either call are logged and swallowed. A null or
        /// finished thread only produces the two debug messages.
        /// </summary>
        public static void StopThread(Thread thread, int iWaitBefore, string strName)
        {
            CTraceLogger logger = OPCConnectorMainModule.MainModule.Logger;
            logger.LogDebugFormat("{0}: Stopping thread.", strName);
            if (thread != null && thread.IsAlive)
            {
                if (iWaitBefore > 0)
                    Thread.Sleep(iWaitBefore);
                if (thread != null && thread.IsAlive)
                {
                    // LogThreadState takes the registry lock; when reached from StopAllThreads the
                    // same thread already holds it, and since C# locks are reentrant this does not
                    // block.
                    LogThreadState();
                    try
                    {
                        logger.LogWarnFormat("{0} thread still alive. Interrupt.", strName);
                        thread.Interrupt();
                    }
                    catch (Exception e)
                    {
                        logger.LogError("Error interrupting thread: " + e.Message);
                    }
                    try
                    {
                        if (thread != null)
                        {
                            if (thread.IsAlive)
                            {
                                logger.LogWarnFormat("{0} thread still alive. Abort.", strName);
                                thread.Abort();
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        logger.LogError("Error aborting thread: " + e.Message);
                    }
                }
            }
            logger.LogDebugFormat("{0}: Thread stopped.", strName);
        }

        public void StopThread(Thread thread, int iWaitBefore)
        {
            StopThread(thread, iWaitBefore,Name);
        }

        /// <summary>
        /// Stops through StopThread and waits up to 1000 ms for the stopper thread; a timeout or
        /// join error is logged, and the instance is still marked disposed.
        /// </summary>
        public void Dispose()
        {
            if (!m_bDisposed)
            {
                Logger.LogDebugFormat("Doing dispose: '{0}'",Name);
                StopThread();
                try
                {
                    if (!m_threadStop.Join(1000))
                    {
                        Logger.LogErrorFormat("Error joining thead: {0}", Name);

                    }
                }
                catch(Exception e)
                {
                    Logger.LogErrorFormat("Error joining thead: {0}; Details: {1}", Name, e.Message);
                }
                m_bDisposed = true;
            }
        }

        /// <summary>
        /// The finalizer runs the same shutdown, so an undisposed processor still signals its loop
        /// to exit when collected.
        /// </summary>
        ~ThreadProcessor()
        {
            this.Dispose();
        }

        #endregion //methods

         /// <summary>
         /// Stops every registered thread, giving each 100 ms, then empties the registry; the whole
         /// pass holds the registry lock, so concurrent registrations wait for it.
         /// </summary>
         public static void StopAllThreads()
        {
            OPCConnectorMainModule.MainModule.Logger.LogDebug("Stopping all threads");
            lock (m_objThreadPoolAccess)
            {

                foreach (Thread t in m_threadPool.Keys)
                {
                    if (t != null)
                    {
                        string strName = m_threadPool[t];
                        StopThread(t, 100, strName);
                    }
                }
                m_threadPool.Clear();
            }
        }

        /// <summary>
        /// Logs name, state and background flag of each registered thread; state and background
        /// fields are blank for threads that have ended.
        /// </summary>
        private static void LogThreadState()
        {
            lock (m_objThreadPoolAccess)
            {
                OPCConnectorMainModule.MainModule.Logger.LogDebug("Logging thread state.");
                foreach (Thread t in m_threadPool.Keys)
                {
                    if (t != null)
                    {
                        string strName = m_threadPool[t];
                        OPCConnectorMainModule.MainModule.Logger.LogDebugFormat("Thread '{0}'. State '{1}'. IsAlive '{2}'. Background '{3}'.",
                            strName, (t.IsAlive ? t.ThreadState.ToString() : ""),
                            t.IsAlive.ToString(), (t.IsAlive ? t.IsBackground.ToString() : "")
                            );
                    }
                }

            }
        }
    }
}
