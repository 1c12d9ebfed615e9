/*
 * Polls a list of transports in turn on one background thread, making non-blocking reads and
 * passing any data to the transport's own handler. The list is shared by AddTransport,
 * RemoveTransport and the polling thread, so each access locks it, and the loop releases the lock
 * between transports. A failed read leads to a reconnect attempt, and a transport added with
 * RemoveOnDisconnect is disconnected and dropped when its turn comes and it reports not connected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Net;
using Evtaria.Common.Logging;

namespace Evtaria.Messaging.Transports 
{
    /// <summary>
    /// A null or empty Data means nothing was received, and such a result is not handed to
    /// HandleReceivedData.
    /// </summary>
    public struct ReceivedDataArgs
    {
        public Transport Transport { get; set; }
        public EndPoint EndPoint { get; set; }
        public byte[] Data { get; set; }
        public bool HasMoreData { get; set; }
    }

    public class SynchronousDataReceiver
    {
        public CTraceLogger Logger { get; set; }

        private class TransportContainer
        {
            internal Transport Transport { get; set; }
            internal bool RemoveOnDisconnect { get; set; }
        }

        private List<TransportContainer> m_listTransports = new List<TransportContainer>();

        public SynchronousDataReceiver()
        {
            Logger = CTraceLogger.GetDefaultLogger();
        }

        /// <summary>
        /// A transport already in the list only gets its removal flag updated, so it appears at
        /// most once; IsValid is set in both cases so that its next failure is logged.
        /// </summary>
        public void AddTransport(Transport transport, bool bRemoveOnDisconnect)
        {
            lock (m_listTransports)
            {
                transport.IsValid = true;
                TransportContainer tc = m_listTransports.Find((tc2) => tc2.Transport == transport);
                if (tc != null)
                {
                    tc.RemoveOnDisconnect = bRemoveOnDisconnect;
                    return;
                }
                tc = new TransportContainer() { Transport = transport, RemoveOnDisconnect = bRemoveOnDisconnect };
                m_listTransports.Add(tc);
            }
        }

        public void RemoveTransport(Transport transport)
        {
            lock (m_listTransports)
            {
                TransportContainer tc = m_listTransports.Find((tc2) => tc2.Transport == transport);
                if (tc != null)
                    m_listTransports.Remove(tc);
            }
        }

        Thread m_threadReceiver = null;
        AutoResetEvent m_eventStopReceiving = new AutoResetEvent(false);
        int m_nCurrentTransport = 0;

        /// <summary>
        /// Returns true only when non-empty data was read and handled. Any exception, including one
        /// from HandleReceivedData, leads to a Reconnect attempt; IsValid is cleared on failure and
        /// set again by the next read that completes without error, so a run of failures logs the
        /// receive error only once.
        /// </summary>
        private bool ReceiveFromTransport(Transport transport)
        {
            try
            {
                ReceivedDataArgs dataArgs = transport.ReceiveData(false);
                if (dataArgs.Data != null && dataArgs.Data.Length != 0)
                {
                    transport.HandleReceivedData(dataArgs);
                    transport.IsValid = true;
                    return true;
                }
                transport.IsValid = true;
            }
            catch (Exception ex)
            {
                if (transport.IsValid)
                {
                    Logger.LogWarn(this, "ReceiveFromTransport", transport.ToString(), "Error on receiving data: {0}", ex.Message);
                    Logger.LogWarn(this, "ReceiveFromTransport", transport.ToString(), Logger.FormatExceptionLogString(ex));
                    transport.IsValid = false;
                }
                try
                {
                    transport.Reconnect();
                }
                catch (Exception ex2)
                {
                    Logger.LogWarn(this, "ReceiveFromTransport", transport.ToString(), "Error re-connecting transport: {0}", Logger.FormatExceptionLogString(ex2));
                    transport.IsValid = false;
                }
            }
            return false;
        }

        /// <summary>
        /// Scans at most one full cycle from m_nCurrentTransport and stops at the first transport
        /// that yields data, so the next call starts just after it; e.g. with three transports and
        /// a start of 1 it checks 1, 2, 0, and data from 2 sets the start to 3, which wraps to 0.
        /// Removing a disconnected transport also ends the call.
        /// </summary>
        private bool ReceiveFromNextTransport()
        {
            TransportContainer current = null;
            lock (m_listTransports)
            {
                if (m_listTransports.Count == 0)
                {
                    // This sleep holds the list lock, so AddTransport and RemoveTransport wait for
                    // it.
                    Thread.Sleep(1000);
                    return false;
                }

                if (m_nCurrentTransport >= m_listTransports.Count)
                {
                    m_nCurrentTransport = 0;
                }

                int nStarted = -1;

                while (nStarted != m_nCurrentTransport)
                {
                    if (nStarted == -1)
                        nStarted = m_nCurrentTransport;

                    current = m_listTransports[nStarted];

                    if (current.RemoveOnDisconnect && !current.Transport.IsConnected)
                    {
                        try { current.Transport.Disconnect(); }
                        catch { }
                        m_listTransports.RemoveAt(nStarted);

                        return true;
                    }

                    if (ReceiveFromTransport(current.Transport))
                    {
                        m_nCurrentTransport = nStarted + 1;
                        return true;
                    }

                    nStarted++;
                    if (nStarted >= m_listTransports.Count)
                        nStarted = 0;
                }
            }
            m_nCurrentTransport++;


            return false;
        }

        /// <summary>
        /// Handles one transport per iteration, then waits on the stop event for nSleep
        /// milliseconds: zero during a pass or after a pass that got data, the given interval after
        /// a full pass with none, and one second when the list is empty.
        /// </summary>
        private void ReceiveFromTransports(int nCheckForNewDataInterval)
        {
            int nCurrent = 0;
            int nSleep = 0;
            bool bReceivedFromAllTransports = false;
            while (!m_eventStopReceiving.WaitOne(nSleep))
            {
                lock (m_listTransports)
                {
                    nSleep = 0;

                    if (m_listTransports.Count == 0)
                    {
                        nSleep = 1000;
                        // continue leaves the lock and returns to the loop condition, which does
                        // the one-second wait.
                        continue;
                    }

                    if (nCurrent >= m_listTransports.Count)
                    {
                        nCurrent = 0;
                    }

                    TransportContainer current = m_listTransports[nCurrent];

                    if (current.RemoveOnDisconnect && !current.Transport.IsConnected)
                    {
                        try { current.Transport.Disconnect(); }
                        catch { }
                        // nCurrent stays put because the next transport moves into the removed
                        // slot.
                        m_listTransports.RemoveAt(nCurrent);
                    }
                    else
                    {
                        bReceivedFromAllTransports |= ReceiveFromTransport(current.Transport);
                        nCurrent++;
                    }

                    if (nCurrent >= m_listTransports.Count)
                    {
                        nCurrent = 0;
                        if (bReceivedFromAllTransports)
                        {
                            bReceivedFromAllTransports = false;
                        }
                        else
                        {
                            nSleep = nCheckForNewDataInterval;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each call starts a new polling thread. The interval is in milliseconds and is the wait
        /// after an idle pass.
        /// </summary>
        public void StartReceivingData(int nReceivingInterval)
        {
            // Clears any earlier stop signal so the new thread does not exit at once.
            m_eventStopReceiving.Reset();
            m_threadReceiver = new Thread(() =>
            {
                ReceiveFromTransports(nReceivingInterval);
                Logger.LogInfo(this, "ReceivingData", "", "Receiving data Stopped");
            });
            Logger.LogInfo(this, "ReceivingData", "", "Starting receiving data...");
            m_threadReceiver.Start();
        }

        public void StopReceivingData()
        {
            Logger.LogInfo(this, "StopReceivingData", "", "Stopping receiving data...");
            // Returns without waiting; the thread exits at its next wait on the event, after
            // finishing the transport it is handling.
            m_eventStopReceiving.Set();
        }
    }
}
