/*
 * Groups one RTP socket per media type into a call session and carries audio and DTMF through
 * them. Outgoing audio is split into packets using the audio payload type set in AddRTPSocket,
 * then either sent directly or queued on the socket's sender thread. DTMF is queued, and the
 * caller blocks until the last event packet is out. Incoming packets reach OnRTPPacket, which
 * Start hooks up: telephone events become OnDTMF calls, and audio goes to OnAudio and an optional
 * bounded queue. Packets left unconsumed stay in the socket's receive buffer, which recording
 * drains. AddRTPSocket must run before Start, and Stop before CleanSockets.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Evtaria.Common.Logging;
using Evtaria.Messaging.DTMF;

#endregion

namespace Evtaria.Messaging.RTP
{
    /* Represents a RTP Session for sharing different types of media which are streamed via RTP*/
    
    public class RTPSession
    {
        #region Properties

        /// <summary>
        /// Keyed by media type; AddRTPSocket replaces any earlier socket for the same type. Every
        /// access locks this dictionary, so it is also the lock that serialises socket setup, start
        /// and stop.
        /// </summary>
        private Dictionary<RTPPayloadType.MediaTypes, RTPSocket> RTPSockets { get; set; }

        public delegate void DTMFHandlerDelegate(DTMFSignal dtmf);
        public delegate void AudioHandlerDelegate(RTPSession session, byte[] audio);


        /// <summary>
        /// Must be set before telephone events arrive, since OnRTPPacket calls it directly.
        /// </summary>
        public DTMFHandlerDelegate OnDTMF { get; set; }
        /// <summary>
        /// Optional; receives the raw payload of every incoming packet whose payload type matches
        /// the audio format, before any buffering.
        /// </summary>
        public AudioHandlerDelegate OnAudio { get; set; }

        #endregion

        #region .ctor

        internal RTPSession()
        {
            RTPSockets = new Dictionary<RTPPayloadType.MediaTypes, RTPSocket>();
        }

        #endregion

        #region Public Interface

        public void SetRTPAudioDefaultPacketStreamingEnabled(bool bEnabled)
        {
            RTPSocket rtpSocket = GetRTPSocket(RTPPayloadType.MediaTypes.Audio);

            if (rtpSocket != null)
            {
                rtpSocket.SetRTPDefaultPacketStreamingEnabled(bEnabled);
            }
        }

        /// <summary>
        /// Sends on the calling thread through SendRTPData instead of the sender thread queue.
        /// Every packet produced by one call carries the same timestamp. Throws
        /// ApplicationException from GetRTPSocket if no audio socket was added.
        /// </summary>
        public void SendAudio(byte[] byteAudio, uint timestamp)
        {
            if (byteAudio == null || byteAudio.Length == 0)
                return;

            RTPSocket rtpSocket = GetRTPSocket(RTPPayloadType.MediaTypes.Audio);

            // A buffer of exactly one payload's size becomes one packet; any other length is split
            // by CreateRTPPackets.
            if (byteAudio.Length == RTPAudioFormat.PayloadSize)
            {
                RTPPacket rtpPacket = RTPAudioFormat.CreateRTPPacket(byteAudio, rtpSocket.UseSecureRTP);
                rtpSocket.SendRTPData(rtpPacket, timestamp);
            }
            else
            {
                List<RTPPacket> rtpPackets = RTPAudioFormat.CreateRTPPackets(byteAudio, rtpSocket.UseSecureRTP);

                foreach (RTPPacket rtpPacket in rtpPackets)
                    rtpSocket.SendRTPData(rtpPacket, timestamp);
            }
        }

        public delegate void AudioSentDelegate(Exception exErrorOnSending);

        /// <summary>
        /// Queues the packets on the sender thread and returns at once. The callback receives null
        /// once the last packet has gone out, or the exception passed to the socket's OnError. For
        /// null or empty input it receives null immediately.
        /// </summary>
        public void SendAudioAsynch(byte[] byteAudio, AudioSentDelegate callbackOnAudioSent)
        {
            if (byteAudio == null || byteAudio.Length == 0)
            {
                if (callbackOnAudioSent != null)
                    callbackOnAudioSent.Invoke(null);

                return;
            }

            // Declared before they are assigned, so each lambda below can refer to both handlers
            // and unhook them from inside.
            RTPSocket.OnErrorDelegate onError = null;
            RTPPacket.OnPacketSentDelegate onPacketSent = null;
            RTPSocket socket = GetRTPSocket(RTPPayloadType.MediaTypes.Audio);
            List<RTPPacket> rtpPackets = RTPAudioFormat.CreateRTPPackets(byteAudio, socket.UseSecureRTP);

            if (callbackOnAudioSent != null)
            {
                onPacketSent = new RTPPacket.OnPacketSentDelegate((packet) =>
                {
                    callbackOnAudioSent.Invoke(null);
                    packet.OnRTPPacketSent -= onPacketSent;
                    socket.OnError -= onError;
                });
                // Only the last packet is watched, so the callback marks the end of the whole
                // buffer rather than of each packet.
                rtpPackets[rtpPackets.Count - 1].OnRTPPacketSent += onPacketSent;

                // The error handler also unhooks itself after its first call. If the send
                // succeeds, it is unhooked when the last packet is sent.
                onError = new RTPSocket.OnErrorDelegate((ex) =>
                {
                    callbackOnAudioSent(ex);
                    socket.OnError -= onError;
                });
                socket.OnError += onError;
            }
            foreach (RTPPacket rtpPacket in rtpPackets)
            {
                socket.AddPacketForSending(rtpPacket);
            }
        }

        public void CancelAudioSending()
        {
            RTPSocket rtpSocket = GetRTPSocket(RTPPayloadType.MediaTypes.Audio);
            rtpSocket.ClearSendBuffer();
        }

        /// <summary>
        /// Returns false, not true, when the audio socket has no sender thread, as
        /// IsSendBufferEmpty does.
        /// </summary>
        public bool IsAudioBufferEmpty()
        {
            RTPSocket rtpSocket = GetRTPSocket(RTPPayloadType.MediaTypes.Audio);
            return rtpSocket.IsSendBufferEmpty();
        }

        /// <summary>
        /// Blocks the caller until the sender thread has sent the last event packet of the digit;
        /// the wait has no timeout. The handler is removed after the wait.
        /// </summary>
        public void SendDTMF(DTMFSignal dtmf)
        {
            RTPSocket socket = GetRTPSocket(RTPPayloadType.MediaTypes.Audio);
            socket.Logger.LogDebug(this, "SendDTMF", socket.ToString(), "Sending DTMF " + dtmf.StringValue + "...");

            List<RTPPacket> rtpPackets = RTPEventPacket.CreateDTMFRTPEventPackets(dtmf, socket.UseSecureRTP);
            AutoResetEvent eventPacketSent = new AutoResetEvent(false);
            RTPPacket.OnPacketSentDelegate onSent = new RTPPacket.OnPacketSentDelegate((packet) =>
            {
                eventPacketSent.Set();
            });
            rtpPackets[rtpPackets.Count-1].OnRTPPacketSent += onSent;

            foreach (RTPPacket rtpPacket in rtpPackets)
            {
                socket.AddPacketForSending(rtpPacket);
            }
            eventPacketSent.WaitOne();
            rtpPackets[rtpPackets.Count-1].OnRTPPacketSent -= onSent;
        }

        /// <summary>
        /// Throws ApplicationException rather than returning null when the media type has no
        /// socket, so the public audio methods fail this way before AddRTPSocket.
        /// </summary>
        internal RTPSocket GetRTPSocket(RTPPayloadType.MediaTypes media)
        {
            lock (RTPSockets)
            {
                if (!RTPSockets.ContainsKey(media))
                    throw new ApplicationException(String.Format("No rtp socket for media {0} available", media.ToString()));

                return RTPSockets[media];
            }
        }

        /// <summary>
        /// Unlike GetRTPSocket, a missing socket yields false instead of an exception.
        /// </summary>
        public bool UseSecureRTP(RTPPayloadType.MediaTypes media)
        {
            lock (RTPSockets)
            {
                if (!RTPSockets.ContainsKey(media))
                    return false;

                return RTPSockets[media].UseSecureRTP;
            }
        }

        /// <summary>
        /// Collects the packets handed over each time the audio socket's receive buffer overflows
        /// during a recording.
        /// </summary>
        List<RTPPacket> m_listAudioReceived = new List<RTPPacket>();

        void BufferReceivedAudio(RTPSocket rtpSocket, RTPPacket[] rtpPackets)
        {
            m_listAudioReceived.AddRange(rtpPackets);
        }

        /// <summary>
        /// Both buffers are emptied first, so the recording holds only packets received from now
        /// on. The handler is added on every call, so each start should be paired with
        /// RecordAudioStop.
        /// </summary>
        public void RecordAudioStart()
        {
            RTPSocket socket = GetRTPSocket(RTPPayloadType.MediaTypes.Audio);
            socket.ClearReceiveBuffer();
            m_listAudioReceived.Clear();

            socket.OnReceiveBufferFull += new RTPSocket.HandleReceiveBufferFullDelegate(BufferReceivedAudio);
        }

        /// <summary>
        /// Takes the rest of the socket's receive buffer, clearing it, and concatenates the
        /// payloads in arrival order. Example: three 160-byte payloads yield a 480-byte array. Only
        /// packets that OnRTPPacket did not consume reach the socket buffer, so audio taken by the
        /// session's own audio queue is not part of the recording.
        /// </summary>
        public byte[] RecordAudioStop()
        {
            RTPSocket socket = GetRTPSocket(RTPPayloadType.MediaTypes.Audio);
            m_listAudioReceived.AddRange(socket.GetAllReceivePackets(true));

            System.IO.MemoryStream mstrm = new System.IO.MemoryStream();

            foreach (RTPPacket packetReceived in m_listAudioReceived)
            {
                mstrm.Write(packetReceived.Payload, 0, packetReceived.Payload.Length);
            }

            byte[] byteRecord = new byte[mstrm.Length];
            mstrm.Position = 0;
            mstrm.Read(byteRecord, 0, byteRecord.Length);

            m_listAudioReceived.Clear();

            // A new delegate for the same method and target compares equal, so this removes the
            // handler added in RecordAudioStart.
            socket.OnReceiveBufferFull -= new RTPSocket.HandleReceiveBufferFullDelegate(BufferReceivedAudio);

            return byteRecord;
        }
        #endregion

        #region RTP Handling

        /// <summary>
        /// Requires AddRTPSocket to have run for each socket, since StartSenderThread uses the
        /// sender thread that AddRTPSocket creates. Each socket keeps up to about 1000 unconsumed
        /// packets and passes every incoming packet to OnRTPPacket first.
        /// </summary>
        internal void Start()
        {
            lock (RTPSockets)
            {
                foreach (RTPSocket socket in RTPSockets.Values)
                {
                    socket.EnableReceiveBuffer(1000);
                    socket.OnDataReceived += new RTPSocket.HandleReceivedRTPDataDelegate(OnRTPPacket);

                    socket.Start();
                    socket.StartSenderThread();
                }
            }
        }

        /// <summary>
        /// Unlike Start, receiving here goes through each socket's SynchronousDataReceiver, and the
        /// transports are not reconnected.
        /// </summary>
        public void StartSendReceive()
        {
            lock (RTPSockets)
            {
                foreach (RTPSocket socket in RTPSockets.Values)
                {
                    socket.StartReceiving();
                    socket.StartSenderThread();
                }
            }
        }

        public void StopSendReceive()
        {
            lock (RTPSockets)
            {
                foreach (RTPSocket socket in RTPSockets.Values)
                {
                    socket.StopReceiving();
                    socket.StopSenderThread();
                }
            }
        }

        public void StartReceiving()
        {
            lock (RTPSockets)
            {
                foreach (RTPSocket socket in RTPSockets.Values)
                {
                    socket.StartReceiving();
                }
            }
        }

        public void StopReceiving()
        {
            lock (RTPSockets)
            {
                foreach (RTPSocket socket in RTPSockets.Values)
                {
                    socket.StopReceiving();
                }
            }
        }

        public void StartSending()
        {
            lock (RTPSockets)
            {
                foreach (RTPSocket socket in RTPSockets.Values)
                {
                    socket.StartSenderThread();
                }
            }
        }

        public void StopSending()
        {
            lock (RTPSockets)
            {
                foreach (RTPSocket socket in RTPSockets.Values)
                {
                    socket.StopSenderThread();
                }
            }
        }

        public RTPPayloadType RTPAudioFormat { get; private set; }

        /// <summary>
        /// Initialises the socket's sender thread for the payload type before publishing the
        /// socket; if that throws, the socket is not added. Only the audio payload type is kept, in
        /// RTPAudioFormat, for packetising outgoing audio and matching incoming audio.
        /// </summary>
        internal void AddRTPSocket(RTPPayloadType.MediaTypes media, RTPSocket socket, RTPPayloadType rtpPayloadType)
        {
            socket.InitSenderThread(rtpPayloadType);

            lock (RTPSockets)
            {
                RTPSockets[media] = socket;
            }

            if (media == RTPPayloadType.MediaTypes.Audio)
                RTPAudioFormat = rtpPayloadType;
        }

        /// <summary>
        /// Stops the sender thread before the transports, then detaches OnRTPPacket, which Start
        /// attaches again.
        /// </summary>
        internal void Stop()
        {
            lock (RTPSockets)
            {
                foreach (RTPSocket socket in RTPSockets.Values)
                {
                    socket.StopSenderThread();
                    socket.Stop();
                    socket.OnDataReceived -= OnRTPPacket;
                }
            }
        }

        /// <summary>
        /// Only forgets the sockets and does not stop them, so Stop has to run first.
        /// </summary>
        internal void CleanSockets()
        {
            lock (RTPSockets)
            {
                RTPSockets.Clear();
            }
        }

        /// <summary>
        /// Returns a copy, so callers can iterate without holding the dictionary lock.
        /// </summary>
        internal RTPSocket[] GetRTPSockets()
        {
            lock (RTPSockets)
            {
                RTPSocket[] sockets = new RTPSocket[RTPSockets.Count];
                RTPSockets.Values.CopyTo(sockets, 0);

                return sockets;
            }
        }

        #endregion

        #region Receiving

        /// <summary>
        /// Together with the next field, tracks the last telephone-event digit seen and whether its
        /// end has already been reported, so repeated end packets are dropped.
        /// </summary>
        DTMFSignal m_LastDTMF;
        bool m_bLastDTMFHandled = false;

        /// <summary>
        /// The return value tells the socket whether the packet was consumed; false lets the socket
        /// keep it in its own receive buffer. Telephone events are always consumed, and audio only
        /// when the session audio queue took it.
        /// </summary>
        private bool OnRTPPacket(RTPSocket socket, RTPPacket rtpPacket)
        {
            if (rtpPacket.Header.PayloadType == 101)
            {
                try
                {
                    RTPEventPacket eventPacket = RTPEventPacket.Parse(rtpPacket);
                    DTMFSignal dtmf = eventPacket.GetDTMFSignal();
                    if (dtmf != null)
                    {
                        if (dtmf.Value != DTMFTones.Unknown)
                        {
                            if (eventPacket.EndOfEvent)
                            {
                                // An end packet reports the digit if it differs from the last one,
                                // or if the last one's end was not reported yet. Example: start 5,
                                // start 5, end 5, end 5 calls OnDTMF once; a later start 5 clears
                                // the flag, so the next end 5 reports again.
                                if (m_LastDTMF == null || m_LastDTMF.Value != dtmf.Value)
                                {
                                    OnDTMF(dtmf);
                                }
                                else
                                {
                                    if (!m_bLastDTMFHandled)
                                    {
                                        OnDTMF(dtmf);
                                    }
                                }
                                m_bLastDTMFHandled = true;
                                m_LastDTMF = dtmf;
                            }
                            else
                            {
                                // A start or continuation packet arms reporting for this digit.
                                m_LastDTMF = dtmf;
                                m_bLastDTMFHandled = false;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    socket.Logger.LogError(this, "OnRTPPacket", "RTP", "Could not parse RTP telephone Event: {0}", socket.Logger.FormatExceptionLogString(ex));
                }
                // Even an unparsable event counts as consumed, so it never lands in the socket's
                // receive buffer.
                return true;
            }
            else if (rtpPacket.Header.PayloadType == (ushort)RTPAudioFormat.TypeID)
            {
                if (OnAudio != null)
                {
                    OnAudio(this, rtpPacket.Payload);
                }
                // When the session audio queue is disabled, the packet is returned as unconsumed
                // and the socket buffers it instead.
                if (BufferAudioPacket(rtpPacket))
                    return true;
            }
            return false;
        }

        Queue<byte[]> m_qReceiveAudioBuffer;
        internal int m_nReceiveAudioBufferSize;

        /// <summary>
        /// Replaces any existing queue, so audio already buffered is discarded. A size of 0 leaves
        /// audio unbuffered.
        /// </summary>
        public void EnableReceiveAudioBuffer(int nSize)
        {
            lock (m_syncReceiveAudioBuffer)
            {
                m_qReceiveAudioBuffer = new Queue<byte[]>(nSize);
                m_nReceiveAudioBufferSize = nSize;
            }
        }
        public void DisableReceiveAudioBuffer()
        {
            lock (m_syncReceiveAudioBuffer)
            {
                m_qReceiveAudioBuffer = null;
                m_nReceiveAudioBufferSize = 0;
            }
        }

        /// <summary>
        /// Returns the queued payloads oldest first and empties the queue. Requires
        /// EnableReceiveAudioBuffer first, since the queue is null otherwise.
        /// </summary>
        public byte[][] GetReceivedAudio()
        {
            lock (m_syncReceiveAudioBuffer)
            {
                byte[][] receiveBuffer = m_qReceiveAudioBuffer.ToArray();
                m_qReceiveAudioBuffer.Clear();
                return receiveBuffer;
            }
        }

        object m_syncReceiveAudioBuffer = new object();

        /// <summary>
        /// Keeps at most m_nReceiveAudioBufferSize payloads by dropping the oldest. Example: with
        /// size 3, payloads a, b, c, d leave b, c, d.
        /// </summary>
        private bool BufferAudioPacket(RTPPacket rtpPacket)
        {
            lock (m_syncReceiveAudioBuffer)
            {
                if (m_qReceiveAudioBuffer == null)
                    return false;

                if (m_nReceiveAudioBufferSize == 0)
                    return false;

                if (m_qReceiveAudioBuffer.Count >= m_nReceiveAudioBufferSize)
                    m_qReceiveAudioBuffer.Dequeue();

                m_qReceiveAudioBuffer.Enqueue(rtpPacket.Payload);

                return true;
            }
        }
                
        #endregion
    }
}
