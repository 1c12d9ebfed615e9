/*
 * Base for SIP transactions. It holds the transport, stack, logger and state, and gives subclasses
 * helpers for sending messages and disposing timers. The remote end point is taken lazily from the
 * transport unless it is set explicitly.
 */
using Evtaria.Common.Logging;
using Evtaria.Messaging.SIP.Constants;
using Evtaria.Messaging.SIP.Messages;
using Evtaria.Messaging.Transports;
using System.Net;
using System.Threading;

namespace Evtaria.Messaging.SIP.Transactions
{
    public class SIPTransaction
    {
        public SIPTransactionStates TransactionState { get; protected set; }

        public Transport Transport { get; private set; }

        public SIPStack Stack { get; set; }

        private IPEndPoint m_RemoteEndPoint = null;
        public IPEndPoint RemoteEndPoint 
        {
            get
            {
                // On first read, falls back to the transport's end point and caches it; later
                // changes to the transport's end point are not seen.
                if (null == m_RemoteEndPoint)
                    m_RemoteEndPoint = Transport.RemoteEndPoint;

                return m_RemoteEndPoint;
            }
            set
            {
                m_RemoteEndPoint = value;
            }
        }

        public string Identifier { get; set; }

        public CTraceLogger Logger { get; set; }

        public bool PDULoggingEnabled { get; set; }

        public SIPTransaction(Transport transport, SIPStack stack)
        {
            Transport = transport;
            Stack = stack;
            Logger = CTraceLogger.GetDefaultLogger();
            Identifier = "";
            // Outgoing and incoming messages are logged by default.
            PDULoggingEnabled = true;
        }

        /// <summary>
        /// Disposes the timer and clears the caller's field through ref, so a later call on the
        /// same field does nothing. Dispose errors are swallowed.
        /// </summary>
        protected void StopTimer(ref Timer timer)
        {
            if (null == timer)
            {
                return;
            }

            try
            {
                timer.Dispose();
                timer = null;
            }
            catch { }
        }

        public void SendMessage(SIPMessage message)
        {
            var byteMessage = message.ToBytes();

            // Logging happens before the connection check, so a message is logged even when it is
            // not sent.
            if (PDULoggingEnabled)
                Transport.LogDataToSend(byteMessage, RemoteEndPoint);

            if (Transport.IsConnected)
            {
                Transport.SendDataTo(RemoteEndPoint, byteMessage);
                return;
            }

            // A disconnected transport drops the message with only a warning; the caller gets no
            // error.
            Logger.LogWarn(this, "SendMessage", Identifier, "Cannot send message. Transport not connected.");
        }
    }
}
