/*
 * Runs a caller-given action over and over on a dedicated thread, sleeping a set number of seconds
 * between calls until it is told to stop. Start clears the stop flag and creates a new thread each
 * time. Stop sets the flag, waits a grace period for the loop to see it, and aborts the thread if
 * it is still running after that.
 */
using System;
using System.Threading;

namespace Evtaria.Common.Threading
{
    public class WorkerThread
    {
        public delegate void Loop();

        private Thread m_WorkerThread;
        private bool m_bStopThread;
        /// <summary>
        /// Measured in seconds, and fractions are allowed, so 0.5 gives a 500 ms pause.
        /// </summary>
        private double m_dSleepTime;
        protected Loop m_Action;

        public double Sleep
        {
            get { return m_dSleepTime; }
            set { m_dSleepTime = value; }
        }

        public WorkerThread(Loop Action)
        {
            m_bStopThread = false;
            m_dSleepTime = 5;
            m_Action = Action;
        }
        public WorkerThread(Loop Action, double dSleepTime)
        {
            m_bStopThread = false;
            m_dSleepTime = dSleepTime;
            m_Action = Action;
        }

        public void Start()
        {
            m_bStopThread = false;
            m_WorkerThread = new Thread(DoWork);
            m_WorkerThread.Start();
        }
        public void Stop()
        {
            m_bStopThread = true;
            // The loop checks the flag only between iterations, so stopping can take one action
            // plus one sleep. Abort happens only when the state is exactly Running after the
            // 10-second wait.
            m_WorkerThread.Join(TimeSpan.FromSeconds(10));
            if (m_WorkerThread.ThreadState.Equals(ThreadState.Running))
            {
                m_WorkerThread.Abort();
                m_WorkerThread.Join();
            }
        }
        public void Stop(int nKillTime)
        {
            m_bStopThread = true;
            m_WorkerThread.Join(TimeSpan.FromSeconds(nKillTime));
            if (m_WorkerThread.ThreadState.Equals(ThreadState.Running))
            {
                m_WorkerThread.Abort();
                m_WorkerThread.Join();
            }
        }

        private void DoWork()
        {
            // Converted once when the thread starts, so changing Sleep afterwards only affects the
            // next Start. For example, 2.5 becomes 2500 ms.
            int nMilliseconds = (int)(m_dSleepTime * 1000);
            while (!m_bStopThread)
            {
                m_Action();
                Thread.Sleep(nMilliseconds);
            }
        }
    }
}
