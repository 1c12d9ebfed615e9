/*
 * Wraps an RTP transport and an optional RTCP transport as one media endpoint. It binds them to
 * adjacent ports, stamps and optionally SRTP-encrypts outgoing packets, and parses, decrypts and
 * dispatches incoming ones. Outgoing packets go straight through SendRTPData or are queued on an
 * RTPSenderThread, which InitSenderThread must create before any queuing or StartSenderThread.
 * Incoming RTP goes to OnDataReceived first, and packets no handler consumes enter a bounded
 * receive buffer that can hand its contents to OnReceiveBufferFull. RTCP data is only logged.
 * RaiseError marks the transport invalid, and SendRTPData throws once it has stayed invalid for
 * ten seconds.
 */
using System;
using System.Collections.Generic;
using System.Net;

using Evtaria.Common.Logging;
using Evtaria.Messaging.Transports;
using System.Threading;

namespace Evtaria.Messaging.RTP
{
    public class RTPSocket
    {
        #region Delegates

        public delegate bool HandleReceivedRTPDataDelegate(RTPSocket socket, RTPPacket rtpPacket);

        public delegate void OnErrorDelegate(Exception exError);

        #endregion

        #region Events

        public event OnErrorDelegate OnError;

        #endregion

        #region Properties

        /// <summary>
        /// Written into every sent packet; Start resets it from the clock.
        /// </summary>
        public uint SSRC { get; set; }

        /// <summary>
        /// Assigned to each sent packet and then incremented; as a ushort it wraps from 65535 to 0.
        /// </summary>
        public ushort SequenceNumber { get; set; }

        /// <summary>
        /// When true, the next packet sent gets the marker bit and the flag clears; Start sets it.
        /// </summary>
        public bool IsFirstRTPPaket { get; set; }

        public SRTPCryptoContext CryptoContext { get; set; }

        public bool UseSecureRTP
        {
            get
            {
                return CryptoContext != null;
            }
        }

        private bool m_LogRTPCommunication;
        /// <summary>
        /// Turning this on sets both transports to hex dumps of traffic and enables the per-packet
        /// debug lines in SendRTPData. Only transports present at that moment are updated.
        /// </summary>
        public bool LogRTPCommunication
        {
            get
            {
                return m_LogRTPCommunication;
            }
            set
            {
                m_LogRTPCommunication = value;
                if (TransportRTP != null)
                    TransportRTP.DebugLoggingCommunicationFormat = value ? Evtaria.Messaging.Transports.Transport.DebugLoggingCommunicationFormats.Hex : Evtaria.Messaging.Transports.Transport.DebugLoggingCommunicationFormats.NoLogging;

                if (TransportRTCP != null)
                    TransportRTCP.DebugLoggingCommunicationFormat = value ? Evtaria.Messaging.Transports.Transport.DebugLoggingCommunicationFormats.Hex : Evtaria.Messaging.Transports.Transport.DebugLoggingCommunicationFormats.NoLogging;
            }
        }

        private CTraceLogger m_Logger = CTraceLogger.GetDefaultLogger();
        /// <summary>
        /// Pushed to both transports when set; a transport assigned later keeps its own logger.
        /// </summary>
        public CTraceLogger Logger 
        {
            get
            {
                return m_Logger;
            }
            set
            {
                m_Logger = value;

                if (TransportRTP != null)
                    TransportRTP.Logger = value;

                if (TransportRTCP != null)
                    TransportRTCP.Logger = value;
            }
        }

        public Transport TransportRTP { get; set; }

        public Transport TransportRTCP { get; set; }

        public event HandleReceivedRTPDataDelegate OnDataReceived;

        public delegate void HandleReceiveBufferFullDelegate(RTPSocket socket, RTPPacket[] rtpPackets);
        /// <summary>
        /// Receives the whole buffer when it overflows; with a subscriber, the buffer is then
        /// emptied instead of losing only its oldest packet.
        /// </summary>
        public event HandleReceiveBufferFullDelegate OnReceiveBufferFull;

        public SynchronousDataReceiver SynchronousDataReceiver { get; set; }
        #endregion

        #region .ctor

        /// <summary>
        /// Logger is assigned after the transports so they receive the default logger too. The SSRC
        /// here is the current time in milliseconds (100 ns ticks divided by 10000) narrowed to
        /// uint; Start recomputes it.
        /// </summary>
        public RTPSocket(Transport transportRTP, Transport transportRTCP, SynchronousDataReceiver dataReceiver)
        {
            TransportRTP = transportRTP;
            TransportRTCP = transportRTCP;
            SynchronousDataReceiver = dataReceiver;

            Logger = CTraceLogger.GetDefaultLogger();

            SequenceNumber = 0x0001;
            SSRC = (uint)(DateTime.Now.Ticks / 10000);
            IsFirstRTPPaket = false;
        }

        #endregion

        #region Methods

        /// <summary>
        /// RTP goes on an even port and RTCP on the next odd one; an odd RTP port is moved up by
        /// one. Example: 25081 becomes 25082, with RTCP on 25083. With bFindFreePort, up to 100
        /// port pairs are tried in steps of two, so starting from 25080 the last try is 25278; the
        /// last failure is rethrown.
        /// </summary>
        public void Bind(bool bFindFreePort)
        {
            if (TransportRTP.LocalEndPoint == null)
                TransportRTP.LocalEndPoint = new IPEndPoint(IPAddress.Any, 25080);

            if ((TransportRTP.LocalEndPoint.Port % 2) > 0)
                TransportRTP.LocalEndPoint.Port = TransportRTP.LocalEndPoint.Port + 1;

            if (TransportRTCP != null)
            {
                if (TransportRTCP.LocalEndPoint == null)
                    TransportRTCP.LocalEndPoint = new IPEndPoint(IPAddress.Any, TransportRTP.LocalEndPoint.Port + 1);
                else
                    TransportRTCP.LocalEndPoint.Port = TransportRTP.LocalEndPoint.Port + 1;
            }

            if (bFindFreePort)
            {
                for (int i = 0; i < 100; i++)
                {
                    try
                    {
                        TransportRTP.Bind();
                        if (TransportRTCP != null)
                        {
                            try
                            {
                                TransportRTCP.Bind();
                            }
                            catch
                            {
                                // Releases the RTP port, so the next attempt can move both ports
                                // together.
                                TransportRTP.Disconnect();
                                throw;
                            }
                        }
                        break;
                    }
                    catch
                    {
                        if (i == 99)
                            throw;

                        TransportRTP.LocalEndPoint.Port = TransportRTP.LocalEndPoint.Port + 2;
                        if (TransportRTCP != null)
                            TransportRTCP.LocalEndPoint.Port = TransportRTP.LocalEndPoint.Port + 1;
                    }
                }
            }
            else
            {
                TransportRTP.Bind();
                if (TransportRTCP != null)
                    TransportRTCP.Bind();
            }

            Logger.LogInfo(this, "Bind", "RTP", "RTP Socket bound at {0}", TransportRTP.LocalEndPointToString());
            if (TransportRTCP != null)
                Logger.LogInfo(this, "Bind", "RTCP", "RTCP Socket bound at {0}", TransportRTCP.LocalEndPointToString());
        }

        /// <summary>
        /// Precondition: Bind has run. Each Start resets the sequence number to 1, picks a new SSRC
        /// and marks the next packet as the first.
        /// </summary>
        public void Start()
        {
            if (TransportRTP == null)
                throw new ApplicationException("Transport must not be null");
            if (!TransportRTP.Socket.IsBound)
                throw new ApplicationException("Local Socket not bound");

            TransportRTP.StartReceivingData(1);
            TransportRTP.RegisterForReceivingData(OnRTPData);
            TransportRTP.Connect();

            if (TransportRTCP != null)
            {
                TransportRTCP.RegisterForReceivingData(OnRTCPData);
                
                TransportRTCP.Connect();
                TransportRTCP.StartReceivingData(200);
            }

            SequenceNumber = 1;
            SSRC = (uint)(DateTime.Now.Ticks / 10000);
            IsFirstRTPPaket = true;
        }

        /// <summary>
        /// Also clears each transport's default receive handler, not only the handlers registered
        /// in Start.
        /// </summary>
        public void Stop()
        {
            TransportRTP.StopReceivingData();
            TransportRTP.Disconnect();
            TransportRTP.DefaultReceiveDataHandler = null;
            TransportRTP.UnregisterForReceivingData(OnRTPData);

            if (TransportRTCP != null)
            {
                TransportRTCP.StopReceivingData();
                TransportRTCP.Disconnect();
                TransportRTCP.DefaultReceiveDataHandler = null;
                TransportRTCP.UnregisterForReceivingData(OnRTCPData);
            }
        }

        /// <summary>
        /// Detaches only RTP from the shared receiver; RTCP and the sender thread are not touched.
        /// </summary>
        public void StopReceiving()
        {
            SynchronousDataReceiver.RemoveTransport(TransportRTP);
            TransportRTP.UnregisterForReceivingData(OnRTPData);
        }

        public void StartReceiving()
        {
            TransportRTP.RegisterForReceivingData(OnRTPData);
            SynchronousDataReceiver.AddTransport(TransportRTP, false);
        }

        #region Sending

        /// <summary>
        /// Overwrites the packet's timestamp, sequence number and SSRC, so values set by the caller
        /// are replaced. The first log line shows the header before these are set, the second the
        /// values sent. PacketSent fires only after the bytes were handed to the transport, and the
        /// session's completion callbacks wait for that.
        /// </summary>
        internal void SendRTPData(RTPPacket rtpPacket, uint timestamp)
        {
            VerifyTransportValidity();

            if (LogRTPCommunication)
            {
                Logger.LogDebug(this, "SendRTPData", this.ToString(), string.Format("Sending Paket at {2}: seq={0}, timestamp={1}", rtpPacket.Header.SequenceNumber, rtpPacket.Header.Timestamp, DateTime.Now.ToString("HH:mm:ss.fff")));
            }

            if (IsFirstRTPPaket)
            {
                rtpPacket.Header.Marker = true;
                IsFirstRTPPaket = false;
            }

            rtpPacket.Header.Timestamp = timestamp;

            rtpPacket.Header.SequenceNumber = SequenceNumber;
            rtpPacket.Header.SSRC = SSRC;

            // Encryption needs an SRTPPacket. Any other packet type is carried over into one with
            // the same header and payload, and that one is sent.
            SRTPPacket srtpPacket = UseSecureRTP ? (rtpPacket as SRTPPacket ?? new SRTPPacket(rtpPacket.Header, rtpPacket.Payload)) : null;
            if (srtpPacket != null)
                CryptoContext.EncryptAndSign(srtpPacket);
            TransportRTP.SendData((srtpPacket ?? rtpPacket).ToBytes());
            // Incremented only after the send call returns; if SendData throws, the same number
            // goes to the next packet.
            SequenceNumber++;
            if (LogRTPCommunication)
            {
                Logger.LogDebug(this, "SendRTPData", this.ToString(), string.Format("Paket sent at {2}: seq={0}, timestamp={1}", rtpPacket.Header.SequenceNumber, rtpPacket.Header.Timestamp, DateTime.Now.ToString("HH:mm:ss.fff")));
            }
            rtpPacket.PacketSent();
        }

        /// <summary>
        /// An invalid transport is tolerated for 10 seconds after its last validity change, and
        /// every send after that throws. Example: marked invalid at time t, sends still go out
        /// until t plus 10 s.
        /// </summary>
        private void VerifyTransportValidity()
        {
            if (TransportRTP.IsValid) return;

            DateTime lastValidityChange = TransportRTP.LastValidityChange;
            lastValidityChange = lastValidityChange.Add(new TimeSpan(0,0,10));
            if (lastValidityChange.CompareTo(DateTime.UtcNow) < 0)
            {
                throw new ApplicationException("Underlying transport invalid");
            }
        }

        /// <summary>
        /// Throws if InitSenderThread never succeeded.
        /// </summary>
        public void AddPacketForSending(RTPPacket rtpPacket)
        {
            if (SenderThread == null)
            {
                throw new InvalidOperationException("Sender thread not running!");
            }
            SenderThread.AddPacketForSending(rtpPacket);
        }

        public void ClearSendBuffer()
        {
            if (SenderThread != null)
                SenderThread.ClearSendQueue();
        }

        /// <summary>
        /// Reports false when there is no sender thread.
        /// </summary>
        public bool IsSendBufferEmpty()
        {
            return (SenderThread != null && SenderThread.IsSendQueueEmpty());
        }

        #endregion
        #region Receiving

        /// <summary>
        /// Returns false when SRTP verification fails or any step throws, and logs the error. The
        /// remote MKI length is needed to parse the SRTP trailer.
        /// </summary>
        private bool OnRTPData(ReceivedDataArgs args)
        {
            try
            {
                RTPPacket rtpPacket;

                if (UseSecureRTP)
                {
                    SRTPPacket packet = SRTPPacket.Parse(args.Data, CryptoContext.MKILengthRemote);
                    if (!CryptoContext.VerifyAndDecrypt(packet))
                    {
                        Logger.LogError("Error decrypting SRTP packet: " + packet.Header.SequenceNumber.ToString());
                        return false;
                    }
                    rtpPacket = packet;
                }
                else
                {
                    rtpPacket = RTPPacket.Parse(args.Data);
                }

                if (LogRTPCommunication)
                {
                    args.Transport.LogReceivedData(args);
                }

                if (OnDataReceived != null)
                {
                    // With several subscribers, only the last one's return value counts. True
                    // means the packet was consumed and is not buffered.
                    if (OnDataReceived(this, rtpPacket))
                    {
                        return true;
                    }
                }
                BufferPacket(rtpPacket);
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogError("Error processing new RTP data: " + Logger.FormatExceptionLogString(ex));
            }
            return false;
        }

        #region Receive Buffer

        /// <summary>
        /// Null until EnableReceiveBuffer runs; the methods that lock it require it to exist.
        /// </summary>
        private Queue<RTPPacket> ReceiveBuffer { get; set; }

        internal int ReceiveBufferSize { get; private set; }

        internal void EnableReceiveBuffer(int nSize)
        {
            ReceiveBuffer = new Queue<RTPPacket>();
            ReceiveBufferSize = nSize;
        }

        /// <summary>
        /// Returns null when buffering is off; on an empty buffer, Dequeue throws
        /// InvalidOperationException.
        /// </summary>
        public RTPPacket GetNextReceivePacket()
        {
            if (ReceiveBuffer == null)
                return null;
            lock (ReceiveBuffer)
            {
                return ReceiveBuffer.Dequeue();
            }
        }

        public RTPPacket[] GetAllReceivePackets(bool bClearBuffer)
        {
            lock (ReceiveBuffer)
            {
                RTPPacket[] packets = ReceiveBuffer.ToArray();
                if (bClearBuffer)
                    ReceiveBuffer.Clear();
                return packets;
            }
        }

        public void ClearReceiveBuffer()
        {
            lock (ReceiveBuffer)
            {
                ReceiveBuffer.Clear();
            }
        }

        /// <summary>
        /// Nothing is buffered when buffering is disabled or sized 0. The overflow check runs
        /// before enqueueing and triggers once Count exceeds the size. With size 1000, a packet
        /// arriving while 1001 are queued first sends the buffer to OnReceiveBufferFull and empties
        /// it, or drops the oldest packet when there is no subscriber.
        /// </summary>
        private void BufferPacket(RTPPacket rtpPacket)
        {
            if (ReceiveBuffer == null)
                return;

            if (ReceiveBufferSize == 0)
                return;

            lock (ReceiveBuffer)
            {
                if (ReceiveBufferSize > 0)
                {
                    if (ReceiveBuffer.Count > ReceiveBufferSize)
                    {
                        if (OnReceiveBufferFull != null)
                        {
                            OnReceiveBufferFull(this, ReceiveBuffer.ToArray());
                            ReceiveBuffer.Clear();
                        }
                        else
                            ReceiveBuffer.Dequeue();
                    }
                }

                ReceiveBuffer.Enqueue(rtpPacket);
            }
        }

        #endregion

        #region Receive RTCP Data

        /// <summary>
        /// RTCP is consumed without parsing; returning true marks it as handled.
        /// </summary>
        private bool OnRTCPData(ReceivedDataArgs args)
        {
            if (LogRTPCommunication)
            {
                args.Transport.LogReceivedData(args);
            }

            return true;
        }

        #endregion

        #region QOS

        /// <summary>
        /// Applies the same flowspec to both directions, chosen from the payload type.
        /// </summary>
        public void EnableQualityOfServiceForPayloadType(RTPPayloadType rtpPayloadType)
        {
            Flowspec flowspec = GetQOSFlowspecByRTPPayloadType(rtpPayloadType.TypeID);
            TransportRTP.QualityOfService = new QualityOfService() { SendingFlowspec = flowspec, ReceivingFlowspec = flowspec };
        }

        /// <summary>
        /// Codecs of one family share a flowspec; for example, PCMA and PCMU both map to G711.
        /// </summary>
        public static Flowspec GetQOSFlowspecByRTPPayloadType(RTPPayloadType.TypeIDs rtpPayloadType)
        {
            switch (rtpPayloadType)
            {
                case RTPPayloadType.TypeIDs.PCMA:
                case RTPPayloadType.TypeIDs.PCMU:
                    return Flowspec.G711;
                case RTPPayloadType.TypeIDs.G723:
                    return Flowspec.G723_1;
                case RTPPayloadType.TypeIDs.G729:
                case RTPPayloadType.TypeIDs.G729D:
                case RTPPayloadType.TypeIDs.G729E:
                    return Flowspec.G729;
                case RTPPayloadType.TypeIDs.GSM:
                case RTPPayloadType.TypeIDs.GSM_EFR:
                    return Flowspec.GSM6_10;
                case RTPPayloadType.TypeIDs.H261:
                    return Flowspec.H261CIF;
                case RTPPayloadType.TypeIDs.H263:
                    return Flowspec.H263CIF;
                case RTPPayloadType.TypeIDs.H263_1998:
                    return Flowspec.H263QCIF;
                default:
                    return Flowspec.Default;
            }
        }
        #endregion

        #endregion

        #region Sender Thread

        private RTPSenderThread SenderThread { get; set; }

        /// <summary>
        /// On failure the field is reset to null, so queuing throws InvalidOperationException
        /// instead of reaching a thread that did not initialise. The exception still propagates.
        /// </summary>
        public void InitSenderThread(RTPPayloadType payloadType)
        {
            try
            {
                SenderThread = new RTPSenderThread(this);
                SenderThread.Init(payloadType);
            }
            catch
            {
                SenderThread = null;
                throw;
            }
        }

        public void SetRTPDefaultPacketStreamingEnabled(bool bEnabled)
        {
            if (SenderThread != null)
            {
                SenderThread.EnableRTPDefaultPacketStreaming = bEnabled;
            }
        }

        /// <summary>
        /// Requires a successful InitSenderThread.
        /// </summary>
        public void StartSenderThread()
        {
            SenderThread.StartStreaming();
        }

        public void StopSenderThread()
        {
            if (SenderThread != null)
            {
                SenderThread.StopStreaming();
            }
        }

        #endregion

        #region Errors

        /// <summary>
        /// Marking the transport invalid starts the grace period that VerifyTransportValidity
        /// checks. The handler list is copied first and run on a new thread, so the caller returns
        /// without waiting for subscribers.
        /// </summary>
        internal void RaiseError(Exception ex)
        {
            this.TransportRTP.IsValid = false;
            Logger.LogError(this, "SenderThread", TransportRTP.ToString(), "Error on sending data: {0}", ex.Message);
            OnErrorDelegate handler = OnError;
            if (handler != null)
            {
                new Thread(new ThreadStart(() => { handler(ex); })).Start();
            }
        }
        #endregion

        /// <summary>
        /// Used as the log context; prefers the remote endpoint.
        /// </summary>
        public override string ToString()
        {
            if (TransportRTP != null)
            {
                if (TransportRTP.RemoteEndPoint != null)
                    return TransportRTP.RemoteEndPoint.ToString();
                return TransportRTP.ToString();
            }
            return base.ToString();
        }
        #endregion
    }
}
