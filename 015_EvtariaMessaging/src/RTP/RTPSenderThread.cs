/*
 * Runs a background thread that sends one RTP packet through RTPSocket every SendInterval
 * milliseconds. Init sets the default packet and the intervals from a payload type. On each turn a
 * queued packet from AddPacketForSending takes precedence over the default packet. StartStreaming
 * and StopStreaming create and join the thread, with m_eventStop telling the loop to end. The
 * queue is shared between callers and the sender thread, so every access takes its lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Evtaria.Messaging.RTP
{
    internal class RTPSenderThread
    {
        private AutoResetEvent m_eventStop = new AutoResetEvent(false);
        private Thread m_SenderThread;

        private Queue<RTPPacket> m_queueSendBuffer = new Queue<RTPPacket>();

        internal RTPSocket RTPSocket { get; private set; }

        public RTPPacket RTPDefaultPacket { get; set; }

        public bool EnableRTPDefaultPacketStreaming{ get; set; }

        public uint SendInterval { get; set; }
        public uint TimestampInterval { get; set; }

        public RTPSenderThread(RTPSocket socket)
        {
            this.RTPSocket = socket;
        }


        public void AddPacketForSending(RTPPacket rtpPacket)
        {
            lock (m_queueSendBuffer)
            {
                m_queueSendBuffer.Enqueue(rtpPacket);
            }

        }

        public void ClearSendQueue()
        {
            lock (m_queueSendBuffer)
            {
                m_queueSendBuffer.Clear();
            }
        }


        internal bool IsSendQueueEmpty()
        {
            lock (m_queueSendBuffer)
            {
                return (m_queueSendBuffer.Count == 0);
            }
        }

        private void SenderThread()
        {
            try
            {
                // The timestamp starts at the current millisecond count truncated to uint and
                // grows by TimestampInterval per sent packet.
                uint nTimestamp = (uint)(System.DateTime.Now.Ticks / 10000);
                uint nSequenceNumber = 0;

                //Send the packet for the first time without blocking
                long lLastSendTick = System.DateTime.Now.Ticks / 10000;

                while (!m_eventStop.WaitOne(0))
                {
                    RTPPacket packetToSend = null;
                    // The default packet is chosen first and replaced by a queued packet if one
                    // exists; with secure RTP each send gets a new SRTPPacket over a copied
                    // payload.
                    if (this.EnableRTPDefaultPacketStreaming)
                    {                    
                        packetToSend = this.RTPSocket.UseSecureRTP ? new SRTPPacket(this.RTPDefaultPacket.Header, this.RTPDefaultPacket.ClonePayload()) 
                            : this.RTPDefaultPacket;
                    }

                    lock (m_queueSendBuffer)
                    {
                        if (m_queueSendBuffer.Count > 0)
                        {
                            packetToSend = m_queueSendBuffer.Dequeue();
                        }
                    }

                    // When there is nothing to send, the loop sleeps one interval and resets the
                    // last tick, so the next packet waits a full interval from now.
                    if (packetToSend == null)
                    {
                        System.Threading.Thread.Sleep((int)this.SendInterval);
                        lLastSendTick = System.DateTime.Now.Ticks / 10000;
                        continue;
                    }

                    long lCurrentTick = System.DateTime.Now.Ticks / 10000;
                    // The next time is based on the planned tick, not the actual one, so delays do
                    // not add up: with interval 20 and last tick 1000, now 1013 sleeps 7; now 1025
                    // does not sleep and the next send is planned for 1040.
                    long lNextSendTick = lLastSendTick + SendInterval;
                    long lSleep = lNextSendTick - lCurrentTick;

                    if (lSleep > 0)
                    {
                        System.Threading.Thread.Sleep((int)lSleep);
                    }

                    lLastSendTick = lNextSendTick;

                    RTPSocket.SendRTPData(packetToSend, nTimestamp);
                    nTimestamp += TimestampInterval;
                    nSequenceNumber++;
                }
            }
            catch (Exception exc)
            {
                // Any exception ends the thread and is reported through the socket; m_SenderThread
                // stays set, so StartStreaming does nothing until StopStreaming has run.
                RTPSocket.RaiseError(exc);
            }
        }


        /// <summary>
        /// Starts streaming the current packet at the send interval
        /// </summary>
        public void StartStreaming()
        {
            lock (this)
            {
                if (m_SenderThread != null)
                    return;
                m_SenderThread = new Thread(new ThreadStart(SenderThread));
                // Resetting keeps a stale stop signal from ending the new thread at once.
                m_eventStop.Reset();
                m_SenderThread.Start();
            }
        }

        /// <summary>
        /// Stops streaming the current packet
        /// </summary>
        public void StopStreaming()
        {
            lock (this)
            {
                if (m_SenderThread == null)
                    return;
                m_eventStop.Set();
                // Join waits for the loop to finish its current sleep or send, which can take up
                // to one interval.
                m_SenderThread.Join();
                m_SenderThread = null;
            }
        }



        public void Init(RTPPayloadType payloadType)
        {
            // For PCMU the payload is 160 bytes, so 160 samples per packet, 8000 / 160 = 50
            // packets per second, a 20 ms send interval and a timestamp step of 160.
            RTPDefaultPacket = payloadType.CreateRTPDefaultPacket(RTPSocket.UseSecureRTP);
            SendInterval = payloadType.PacketTransmissionInterval;
            TimestampInterval = payloadType.SamplesPerPacket;
            EnableRTPDefaultPacketStreaming = true;
        }

    }
}
