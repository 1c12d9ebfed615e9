/*
 * Provides socket-based message transports: an abstract base that holds endpoints, timeouts,
 * logging settings and a chain of receive handlers, a TCP implementation, and a TLS implementation
 * layered on the TCP one. Callers set up a socket through BindAndConnect or BindAndListen. They
 * then either poll ReceiveData or call StartReceivingData, which runs a background loop that
 * passes each non-empty read to HandleReceivedData. Bytes read from the socket can pass through an
 * optional MessageReassembler before they reach the caller. A listening transport accepts
 * connections asynchronously and hands each accepted socket, wrapped in a new transport instance,
 * to OnNewConnection subscribers. The TLS variant routes connect, accept, send and receive through
 * an SslStream over the same socket.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Threading;
using System.Net;
using System.IO;
using Evtaria.Common.Logging;
using Evtaria.Common.Conversion;

namespace Evtaria.Messaging.Transports
{
    /// <summary>
    /// Derived classes supply the socket, binding, disconnecting and the raw send and receive. This
    /// base class supplies receive dispatch, payload logging, the polling thread and endpoint
    /// bookkeeping on top of them.
    /// </summary>
    public abstract class Transport
    {
        /// <summary>
        /// Defaults are 10-second receive and connect timeouts and IPv4. Identifier starts empty,
        /// so ToString falls back to the local endpoint. Debug logging shows byte counts only.
        /// </summary>
        public Transport()
        {
            ReceiveTimeout = new TimeSpan(0, 0, 10);
            ConnectTimeout = new TimeSpan(0, 0, 10);

            Logger = CTraceLogger.GetDefaultLogger();
            IPAddressFamily = AddressFamily.InterNetwork;
            Identifier = "";
            DebugLoggingCommunicationFormat = DebugLoggingCommunicationFormats.NumberOfBytes;
        }

        /// <summary>
        /// Creates a new object of the runtime type through its parameterless constructor, with
        /// none of this instance's settings. CloneTransport is the variant that copies
        /// configuration.
        /// </summary>
        public Transport CreateInstance()
        {
            return Activator.CreateInstance(this.GetType()) as Transport;
        }

        /// <summary>
        /// When this is non-null, TransportTCP.Bind first tries to create a socket with these
        /// settings and falls back to a plain socket if that fails.
        /// </summary>
        public QualityOfService QualityOfService;

        /// <summary>
        /// Selects how LogDataToSend and LogReceivedData render payloads. With NoLogging no payload
        /// branch matches, and HandleReceivedData also skips its dispatch debug messages.
        /// </summary>
        public enum DebugLoggingCommunicationFormats
        {
            NoLogging = 0,
            Text = 1,
            NumberOfBytes = 2,
            Hex = 3
        }
        /// <summary>
        /// Derived transports expose their socket here. The endpoint getters and the receive checks
        /// read it, and null means no socket exists.
        /// </summary>
        public abstract Socket Socket { get; }
        public abstract bool IsConnected { get; }

        public CTraceLogger Logger { get; set; }

        /// <summary>
        /// Caches the last known local endpoint. It stays readable after the socket is closed, and
        /// Bind can use a configured value before any socket exists.
        /// </summary>
        private IPEndPoint m_LocalEndPoint;
        public IPEndPoint LocalEndPoint
        {
            get
            {
                // Once the socket is bound, the endpoint the OS assigned replaces the cached one.
                // For example, a configured port 0 becomes the actual ephemeral port the next time
                // this is read.
                if (Socket != null && Socket.IsBound)
                {
                    m_LocalEndPoint = Socket.LocalEndPoint as IPEndPoint;
                }
                return m_LocalEndPoint;
            }
            set
            {
                m_LocalEndPoint = value;
            }
        }

        /// <summary>
        /// Returns the local endpoint which the remote site will see as remote address to this transport instance.
        /// Some OS's will return invalid address like 0.0.0.0 as local address for the socket, this method will
        /// take this into account and return the pysical local address instead.
        /// </summary>
        /// <returns></returns>
        public IPEndPoint GetLocalEndpointForRemoteSite()
        {
            // If there is no endpoint or it is the IPv4 wildcard, returns the first address of the
            // local host name whose family matches IPAddressFamily, keeping the port (0 without an
            // endpoint). If no address matches, control falls through and returns LocalEndPoint
            // unchanged, which may be null or the wildcard.
            if (LocalEndPoint == null || LocalEndPoint.Address.Equals(IPAddress.Any))
            {
                foreach (IPAddress hostAddress in Dns.GetHostAddresses(Dns.GetHostName()))
                {
                    if (hostAddress.AddressFamily == IPAddressFamily)
                    {
                        return new IPEndPoint(hostAddress, LocalEndPoint != null ? LocalEndPoint.Port : 0);
                    }
                }
            }
            return LocalEndPoint;
        }
        /// <summary>
        /// Remembers who sent the last socket read. ReceiveData can then attribute data dequeued
        /// from the reassembler buffer, which involves no new read, to that sender.
        /// </summary>
        private EndPoint m_EndPointLastReceived { get; set; }
        /// <summary>
        /// Like m_LocalEndPoint, caches the peer so it can be preset before Connect and is still
        /// known after disconnecting.
        /// </summary>
        private IPEndPoint m_RemoteEndPoint;
        public IPEndPoint RemoteEndPoint
        {
            get
            {
                // Only a stream socket is connected to one peer; Mono also reports a UDP socket
                // that has sent or received as connected, yet it has no remote end point.
                if (Socket != null && Socket.Connected && Socket.SocketType == SocketType.Stream)
                {
                    m_RemoteEndPoint = Socket.RemoteEndPoint as IPEndPoint;
                }
                return m_RemoteEndPoint;
            }
            set
            {
                m_RemoteEndPoint = value;
            }
        }
        /// <summary>
        /// Address family used for new sockets in Bind and for choosing a host address in
        /// GetLocalEndpointForRemoteSite. An accepted transport takes it from the accepted socket.
        /// </summary>
        public AddressFamily IPAddressFamily { get; set; }
        public string Identifier { get; set; }
        /// <summary>
        /// Size in bytes of each socket or stream read. The derived receive loops issue another
        /// read while a chunk fills this buffer completely.
        /// </summary>
        public int ReceiveDataBufferSize
        {
            get;
            set;
        } = 10240;
        public DebugLoggingCommunicationFormats DebugLoggingCommunicationFormat { get; set; }

        /// <summary>
        /// Optional stage between the socket and the caller. ReceiveData gives it every fresh read
        /// and, when the socket is idle, asks it for the next buffered PDU.
        /// </summary>
        public IMessageReassembler MessageReassembler { get; set; }

        /// <summary>
        /// True when the reassembler still holds data or the socket has bytes available. A poller
        /// therefore sees buffered messages even when the socket is idle.
        /// </summary>
        public bool HasDataToReceive()
        {
            if (MessageReassembler != null && MessageReassembler.HasDataInBuffer)
                return true;
            return HasSocketDataToReceive();
        }
        /// <summary>
        /// Reads from the socket only when bytes are already available, so a call on an idle socket
        /// does not wait for the receive timeout. Fresh data goes to the reassembler. Without fresh
        /// data, one buffered PDU is dequeued instead, so each call takes at most one reassembler
        /// step. The args are passed by ref so the reassembler can replace Data. If nothing is
        /// available, Data is null.
        /// </summary>
        public ReceivedDataArgs ReceiveData(bool debugLogData = false)
        {            
            // Result used when the socket delivers nothing. It carries the previous sender, so a
            // PDU dequeued from the buffer is attributed to the peer it came from.
            ReceivedDataArgs args = new ReceivedDataArgs()
            {
                EndPoint = m_EndPointLastReceived,
                Transport = this,
                Data = null
            };
            if(HasSocketDataToReceive())
            {
                args = ReceiveDataFromSocket();
                // Updated only after a real read, so later calls that only drain the buffer keep
                // the right sender.
                m_EndPointLastReceived = args.EndPoint;
            }

            if(MessageReassembler!=null)
            {
                if(args.Data!=null)
                { 
                    MessageReassembler.HandleData(ref args);
                }
                else if (MessageReassembler.HasDataInBuffer)
                {
                    MessageReassembler.DequeueNextPDUFromBuffer(ref args);
                }
            }
            // Logging runs after reassembly, so it shows what is returned to the caller rather
            // than the raw socket bytes.
            if(debugLogData)
            {
                LogReceivedData(args);
            }
            return args;
        }
        
        /// <summary>
        /// Used by ReceiveData to decide whether ReceiveDataFromSocket may be called without
        /// waiting. Overrides should answer without blocking.
        /// </summary>
        protected abstract bool HasSocketDataToReceive();
        protected abstract ReceivedDataArgs ReceiveDataFromSocket();

        public abstract void SendData(byte[] byteData);
        public abstract void SendDataTo(IPEndPoint epRemote, byte[] byteData);
        
        /// <summary>
        /// Health flag for the receive thread. It is cleared when a receive or reconnect fails and
        /// set again after any non-empty receive.
        /// </summary>
        bool m_bValid = true;
        /// <summary>
        /// Holds default(DateTime) until IsValid first changes. After that it records when the
        /// current state began.
        /// </summary>
        public DateTime LastValidityChange { get; private set; }
        public bool IsValid 
        { 
            get 
            { 
                return m_bValid; 
            } 
            set 
            { 
                // The timestamp moves only on a real change, so setting the same value repeatedly
                // keeps the original time.
                if (value != m_bValid) LastValidityChange = DateTime.UtcNow;
                m_bValid = value; 
            } 
        }
        /// <summary>
        /// The log line names the current RemoteEndPoint and is written before the send, so it
        /// appears even if the send then throws.
        /// </summary>
        public void SendData(byte[] byteData, bool debugLogData)
        {
            if (debugLogData)
                LogDataToSend(byteData, RemoteEndPoint);
            SendData(byteData);
        }
        /// <summary>
        /// Reads straight from the socket and skips HasSocketDataToReceive and the
        /// MessageReassembler. It therefore waits for the reply up to the receive timeout, returns
        /// the raw bytes and leaves m_EndPointLastReceived unchanged.
        /// </summary>
        public ReceivedDataArgs SendAndReceiveData(byte[] byteData, bool debugLogData=false)
        {
            if (debugLogData)
            {
                LogDataToSend(byteData, RemoteEndPoint);
                SendData(byteData);
                ReceivedDataArgs result = ReceiveDataFromSocket();
                LogReceivedData(result);
                return result;
            }
            else
            {
                SendData(byteData);
                return ReceiveDataFromSocket();
            }
        }

        /// <summary>
        /// No-ops in the base class that derived transports override. BindAndConnect and
        /// BindAndListen call them after Bind.
        /// </summary>
        public virtual void Connect() { }
        public virtual void Listen() { }

        /// <summary>
        /// If Bind or Connect throws, a best-effort Disconnect releases whatever socket exists, and
        /// the bare throw rethrows the original exception with its stack. Exceptions from
        /// Disconnect are swallowed so they cannot replace the original one.
        /// </summary>
        public void BindAndConnect()
        {
            try
            {
                Bind();
                Connect();
            }
            catch
            {
                try
                {
                    this.Disconnect();
                }
                catch { }
                throw;
            }
        }

        /// <summary>
        /// Uses the same cleanup-and-rethrow pattern as BindAndConnect, for the listening side.
        /// </summary>
        public void BindAndListen()
        {
            try
            {
                this.Bind();
                this.Listen();
            }
            catch
            {
                try
                {
                    this.Disconnect();
                }
                catch { }
                throw;
            }
        }

        public abstract void Bind();
        public abstract void Disconnect();
        /// <summary>
        /// Both timeouts are applied as milliseconds; the 10-second default becomes 10000.
        /// ReceiveTimeout is set on the socket before reads, and ConnectTimeout bounds only the
        /// reads of the TLS handshake.
        /// </summary>
        public TimeSpan ReceiveTimeout { get; set; }
        public TimeSpan ConnectTimeout { get; set; }
        /// <summary>
        /// The receive thread calls this after a receive error. In the base class it does nothing,
        /// so the loop simply runs its next pass.
        /// </summary>
        public virtual void Reconnect()
        {

        }

        /// <summary>
        /// A handler returns true to claim the data, and HandleReceivedData stops at the first
        /// handler that claims it.
        /// </summary>
        public delegate bool HandleReceivedDataDelegate(ReceivedDataArgs args);
        /// <summary>
        /// Called only when no registered handler claimed the data, including when every registered
        /// handler threw.
        /// </summary>
        public HandleReceivedDataDelegate DefaultReceiveDataHandler { get; set; }
        /// <summary>
        /// The list is locked both while registering and during dispatch, so a registration from
        /// another thread waits until the current dispatch finishes.
        /// </summary>
        private List<HandleReceivedDataDelegate> m_listDataReceivedHandler=new List<HandleReceivedDataDelegate>();
        public void RegisterForReceivingData(HandleReceivedDataDelegate handleReceivedData)
        {
            lock (m_listDataReceivedHandler)
            {
                if(!m_listDataReceivedHandler.Contains(handleReceivedData))
                {
                    // Inserting at index 0 means the newest handler is tried first. A duplicate is
                    // ignored, so registering a handler again does not move it to the front.
                    m_listDataReceivedHandler.Insert(0, handleReceivedData);
                }
            }
        }
        public void UnregisterForReceivingData(HandleReceivedDataDelegate handleReceivedData)
        {
            lock (m_listDataReceivedHandler)
            {
                // Contains and Remove compare delegates by equality, so a new delegate for the
                // same method and target also matches.
                if (m_listDataReceivedHandler.Contains(handleReceivedData))
                {
                    m_listDataReceivedHandler.Remove(handleReceivedData);
                }
            }
        }

        /// <summary>
        /// Writes only at DEBUG level, and epRemote must then be non-null. Text mode decodes with
        /// Encoding.Default, so the output depends on the platform's default encoding.
        /// </summary>
        public void LogDataToSend(byte[] bytesData, EndPoint epRemote)
        {
            if (Logger.LoggingLevel == CTraceLogger.ELoggingLevel.DEBUG)
            {
                if (DebugLoggingCommunicationFormat == DebugLoggingCommunicationFormats.NumberOfBytes)
                    Logger.LogDebug(this, "SendData", base.ToString(), "Sending {0} bytes to {1}", bytesData.Length, epRemote.ToString());
                else if (DebugLoggingCommunicationFormat == DebugLoggingCommunicationFormats.Text)
                    Logger.LogDebug(this, "SendData", base.ToString(), "Sending Data to {0}:{1}{2}", epRemote.ToString(), Environment.NewLine, Encoding.Default.GetString(bytesData));
                else if (DebugLoggingCommunicationFormat == DebugLoggingCommunicationFormats.Hex)
                    Logger.LogDebug(this, "SendData", base.ToString(), "Sending Data to {0}: {1}", epRemote.ToString(), Converter.BytesToHex(bytesData,false));
            }
        }
        /// <summary>
        /// Skips null or empty data. Otherwise it chooses the format the same way as LogDataToSend
        /// and names the args' endpoint, which must then be non-null.
        /// </summary>
        public void LogReceivedData(ReceivedDataArgs args)
        {
            if (args.Data != null && args.Data.Length > 0 && Logger.LoggingLevel == CTraceLogger.ELoggingLevel.DEBUG)
            {
                if (DebugLoggingCommunicationFormat == DebugLoggingCommunicationFormats.NumberOfBytes)
                    Logger.LogDebug(this, "ReceiveData", base.ToString(), "Receiving {0} bytes from {1}", args.Data.Length, args.EndPoint.ToString());
                else if (DebugLoggingCommunicationFormat == DebugLoggingCommunicationFormats.Text)
                    Logger.LogDebug(this, "ReceiveData", base.ToString(), "Receiving Data from {0}:{1}{2}", args.EndPoint.ToString(), Environment.NewLine, Encoding.Default.GetString(args.Data));
                else if (DebugLoggingCommunicationFormat == DebugLoggingCommunicationFormats.Hex)
                    Logger.LogDebug(this, "SendData", base.ToString(), "Receiving Data from {0}: {1}", args.EndPoint.ToString(), Converter.BytesToHex(args.Data, false));
            }
        }
        /// <summary>
        /// Null or empty data is dropped at once. Registered handlers are tried newest first, and
        /// each one is guarded, so one that throws is logged and the next is tried. The default
        /// handler runs only if none returned true. Dispatch runs on the caller's thread, which is
        /// the receive thread when StartReceivingData is used. Registered handlers run under the
        /// list lock, so a slow handler delays the next receive.
        /// </summary>
        public void HandleReceivedData(ReceivedDataArgs args)
        {
            if (args.Data == null || args.Data.Length <= 0) return;
            bool bHandledSuccessfully = false;
            lock (m_listDataReceivedHandler)
            {
                foreach (HandleReceivedDataDelegate receiveHandler in m_listDataReceivedHandler)
                {
                    try
                    {
                        if (receiveHandler(args))
                        {                            
                            if(DebugLoggingCommunicationFormat != DebugLoggingCommunicationFormats.NoLogging)
                                Logger.LogDebug(this, "HandleReceivedData", this.ToString(), "New received data processed by registered receive data handler.");
                            bHandledSuccessfully = true;
                            break;
                        }
                    }
                    catch (Exception e)
                    {
                        // The payload is logged only on failure paths, so a failing message
                        // appears in debug logs while a successful one does not.
                        LogReceivedData(args);
                        Logger.LogError(this, "HandleReceivedData", this.ToString(), "Error handling new received data by registered handler. Try next handler if there is one...: " + Logger.FormatExceptionLogString(e));
                    }
                }
            }

            // Reached when the list is empty, every handler returned false, or every handler
            // threw.
            if (!bHandledSuccessfully)
            {
                if (DefaultReceiveDataHandler != null)
                {
                    try
                    {
                        bool bHandled = DefaultReceiveDataHandler(args);
                        if (bHandled)
                        {
                            if (DebugLoggingCommunicationFormat != DebugLoggingCommunicationFormats.NoLogging)
                                Logger.LogDebug(this, "ReceivingData", this.ToString(), "New received data were processed by default receive data handler.");
                        }
                        else
                        {
                            LogReceivedData(args);
                            Logger.LogDebug(this, "ReceivingData", this.ToString(), "Default receive data handler was not able to process received data.");
                        }
                    }
                    catch (Exception e)
                    {
                        LogReceivedData(args);
                        Logger.LogError(this, "HandleReceivedData", this.ToString(), "Error handling new received data by default handler: " + Logger.FormatExceptionLogString(e));
                    }
                }
                else if (DebugLoggingCommunicationFormat != DebugLoggingCommunicationFormats.NoLogging)
                {
                    // With no default handler the data is dropped. This note is written only when
                    // the communication log format is not NoLogging.
                    LogReceivedData(args);
                    Logger.LogDebug(this, "ReceivingData", this.ToString(), "No registered handler was able to process received data and default receive data handler is not registered. Data will be discarded.");
                }
            }
        }

        /// <summary>
        /// Starts a thread that repeats: call ReceiveData, dispatch non-empty data, otherwise sleep
        /// nCheckForNewDataInterval milliseconds. With 50, for example, an idle transport checks
        /// about 20 times per second. Stopping is cooperative: StopReceivingData sets an event that
        /// is checked only at the top of each pass, so a read, dispatch or sleep already running
        /// finishes first.
        /// </summary>
        public void StartReceivingData(int nCheckForNewDataInterval)
        {
            // Resetting the event lets receiving restart after an earlier StopReceivingData. A
            // still-set event would end the new loop before its first pass.
            m_eventStopReceiving.Reset();
            m_threadReceiver = new Thread(new ThreadStart(() =>
            {
                Logger.LogInfo(this, "ReceivingData", this.ToString(), "Receiving data started");
                // WaitOne(0) tests the stop event without blocking.
                while (!m_eventStopReceiving.WaitOne(0))
                {
                    try
                    {
                        ReceivedDataArgs args = ReceiveData();                        
                        if (args.Data != null && args.Data.Length > 0)
                        {
                            this.HandleReceivedData(args);
                            // Any non-empty receive marks the transport valid again after an
                            // earlier failure.
                            this.IsValid = true;
                        }
                        else
                        {
                            Thread.Sleep(nCheckForNewDataInterval);
                        }
                    }
                    catch (Exception e)
                    {
                        // Only the first failure while the transport is valid is logged in full.
                        // Repeated failures while IsValid stays false are not logged again, but
                        // each failed reconnect still is.
                        if (IsValid)
                        {
                            Logger.LogWarn(this, "ReceiveFromTransport", this.ToString(), "Error on receiving data: {0}", e.Message);                            
                            Logger.LogWarn(this, "ReceiveFromTransport", this.ToString(), Logger.FormatExceptionLogString(e));
                            IsValid = false;
                        }

                        try
                        {
                            // For TCP this closes the socket and then binds and connects again. If
                            // it throws, the loop continues with the next pass.
                            Reconnect();
                        }
                        catch (Exception re)
                        {
                            Logger.LogWarn(this, "ReceiveFromTransport", this.ToString(), "Error re-connecting transport: {0}", Logger.FormatExceptionLogString(re));
                            IsValid = false;
                        }
                    }
                }
                Logger.LogInfo(this, "ReceivingData", this.ToString(), "Receiving data Stopped");
            }));
            Logger.LogInfo(this, "ReceivingData", this.ToString(), "Starting receiving data...");
            m_threadReceiver.Start();
        }
        /// <summary>
        /// Holds the thread from the latest StartReceivingData. m_eventStopReceiving is the stop
        /// signal that thread checks.
        /// </summary>
        Thread m_threadReceiver = null;
        ManualResetEvent m_eventStopReceiving = new ManualResetEvent(false);
        /// <summary>
        /// Only sets the stop event. It neither waits for the thread nor closes the socket, so the
        /// loop may still be running when this returns.
        /// </summary>
        public void StopReceivingData()
        {
            Logger.LogInfo(this, "StopReceivingData", this.ToString(), "Stopping receiving data...");
            m_eventStopReceiving.Set();
        }
        /// <summary>
        /// This is the source name used in the log calls: Identifier when it is set, otherwise the
        /// local endpoint text, or empty when no endpoint is known.
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(this.Identifier)) 
                return this.Identifier;
            return LocalEndPointToString();
        }

        public string LocalEndPointToString()
        {
            if (LocalEndPoint != null)
            {
                if (LocalEndPoint.Address.Equals(IPAddress.Any))
                    return "[any address]:" + LocalEndPoint.Port.ToString();
                return LocalEndPoint.ToString();
            }
            return "";
        }

        /// <summary>
        /// Copies configuration, not the socket, into a new instance of the same runtime type. The
        /// Identifier gets a suffix, so "Gateway" becomes "Gateway(Clone)". LocalEndPoint is not
        /// copied, so Bind on the clone uses the wildcard address with an OS-chosen port.
        /// </summary>
        public virtual Transport CloneTransport()
        {
            Transport t = System.Activator.CreateInstance(this.GetType()) as Transport;
            t.DebugLoggingCommunicationFormat = this.DebugLoggingCommunicationFormat;
            t.DefaultReceiveDataHandler = this.DefaultReceiveDataHandler;
            t.Identifier = this.Identifier + "(Clone)";
            t.IPAddressFamily = this.IPAddressFamily;
            t.Logger = this.Logger;
            t.QualityOfService = this.QualityOfService;
            t.ReceiveTimeout = this.ReceiveTimeout;

            // Reading RemoteEndPoint first refreshes it from a connected stream socket, so the
            // clone targets the live peer.
            t.RemoteEndPoint = this.RemoteEndPoint;
            return t;
        }
    }

    /// <summary>
    /// One instance either connects as a client or listens as a server. Each accepted connection
    /// becomes a separate TransportTCP that is delivered through OnNewConnection.
    /// </summary>
    public class TransportTCP : Transport
    {
        protected Socket m_Socket;
        public delegate void OnNewConnectionDelegate(TransportTCP transport);
        /// <summary>
        /// Raised from OnAccept with each accepted connection. While nobody subscribes, accepted
        /// sockets are closed immediately.
        /// </summary>
        public virtual event OnNewConnectionDelegate OnNewConnection;

        public override Socket Socket
        {
            get
            {
                return m_Socket;
            }
        }

        /// <summary>
        /// Sends to the current RemoteEndPoint through SendDataTo.
        /// </summary>
        public override void SendData(byte[] byteData)
        {
            SendDataTo(RemoteEndPoint, byteData);
        }
        public override void SendDataTo(IPEndPoint epRemote, byte[] byteData)
        {
            Socket.SendTo(byteData, epRemote);
        }
        /// <summary>
        /// Any existing socket is disconnected first, with errors ignored, so a rebind replaces the
        /// old socket. Without a configured endpoint the socket binds to the wildcard address with
        /// port 0, and the OS picks the port. When QualityOfService is set, a QoS socket is tried
        /// first. Any failure there closes the partial socket and falls through to a plain TCP
        /// socket.
        /// </summary>
        public override void Bind()
        {
            if (m_Socket != null)
            {
                try
                {
                    Disconnect();
                }
                catch { }
            }

            // After an earlier bind, this returns the endpoint cached while that socket was bound,
            // so Reconnect binds the same local port again.
            if (LocalEndPoint == null)
            {
                LocalEndPoint = new IPEndPoint(IPAddress.Any, 0);
            }
            if (this.QualityOfService != null)
            {
                string endPointString = LocalEndPoint.ToString();
                try
                {
                    m_Socket = QualityOfService.CreateQOSSocket(this.IPAddressFamily, SocketType.Stream, ProtocolType.Tcp);
                    Logger.LogInfo(this, "Bind", base.ToString(), "TCP Socket " + endPointString + " with Quality of Service support created. Binding socket...");
                    m_Socket.Bind(this.LocalEndPoint);
                    Logger.LogInfo(this, "Bind", base.ToString(), "TCP Socket " + endPointString + " with Quality of Service support bound. Setting Quality of Service properties: " + this.QualityOfService.ToHex() + "...");
                    QualityOfService.SetToSocket(m_Socket, this.QualityOfService);
                    Logger.LogInfo(this, "Bind", base.ToString(), "Quality of Service properties successfully set.");
                }
                catch (Exception e)
                {
                    Logger.LogWarn(this, "Bind", base.ToString(), "Cannot enable Quality of Service support for TCP socket " + endPointString + ". Creating normal socket without Quality of Service...");
                    Logger.LogWarn(this, "Bind", base.ToString(), Logger.FormatExceptionLogString(e));
                    try
                    {
                        if (m_Socket != null)
                            m_Socket.Close();
                    }
                    catch { }
                    // Clearing the field is what routes control into the plain-socket branch
                    // below.
                    m_Socket = null;   
                }
            }

            if (m_Socket == null)
            {
                m_Socket = new Socket(this.IPAddressFamily, SocketType.Stream, ProtocolType.Tcp);
                Socket.Bind(this.LocalEndPoint);
            }
        }

        /// <summary>
        /// Blocking connect to RemoteEndPoint, which must be set beforehand; a null value throws in
        /// the log call.
        /// </summary>
        public override void Connect()
        {
            Logger.LogInfo(this, "Connect", base.ToString(), "Connecting from {0} to {1}", LocalEndPointToString(), RemoteEndPoint.ToString());
            Socket.Connect(RemoteEndPoint);
        }

        public override bool IsConnected
        {
            get
            {
                return Socket != null && Socket.Connected;
            }
        }
        /// <summary>
        /// Allows a backlog of 10 pending connections. Only one accept is outstanding at a time,
        /// and OnAccept arms the next one.
        /// </summary>
        public override void Listen()
        {
            Socket.Listen(10); 
            Socket.BeginAccept(OnAccept, Socket);
        }

        /// <summary>
        /// Runs as an asynchronous accept callback. lock(this) serialises it with Disconnect, and
        /// the null check catches a socket that was closed in the meantime. Every path arms
        /// BeginAccept again so the listener keeps accepting. After an error it tries once more and
        /// only logs if that fails too.
        /// </summary>
        protected virtual void OnAccept(IAsyncResult asyncResult)
        {
            lock (this)
            {
                if (Socket == null) return;
                try
                {
                    Socket s = m_Socket.EndAccept(asyncResult);
                    if (OnNewConnection == null)
                    {
                        s.Close();
                        Socket.BeginAccept(OnAccept, Socket);
                        return;
                    }
                    // The new transport owns the accepted socket and takes the listener's logging,
                    // QoS, timeout and Identifier. Its endpoints come from the accepted socket.
                    TransportTCP newTransport = new TransportTCP()
                    {
                        m_Socket = s,
                        DebugLoggingCommunicationFormat = this.DebugLoggingCommunicationFormat,
                        Identifier = this.Identifier,
                        IPAddressFamily = s.AddressFamily,
                        Logger = this.Logger,
                        QualityOfService = this.QualityOfService,
                        ReceiveTimeout = this.ReceiveTimeout,
                        RemoteEndPoint = s.RemoteEndPoint as IPEndPoint,
                        LocalEndPoint = s.LocalEndPoint as IPEndPoint
                    };
                    // Applied to the accepted socket here. ReceiveDataFromSocket sets it again
                    // from ReceiveTimeout on every read.
                    s.ReceiveTimeout = (int)ReceiveTimeout.TotalMilliseconds;
                    if(OnNewConnection!=null)
                        OnNewConnection(newTransport);
                    Socket.BeginAccept(OnAccept, Socket);
                }
                catch (Exception e)
                {
                    Logger.LogError(this, "OnAccept", base.ToString(), "Error accepting connection: {0}", Logger.FormatExceptionLogString(e));
                    try
                    {
                        Socket.BeginAccept(OnAccept, Socket);
                    }
                    catch (Exception be)
                    {
                        Logger.LogError(this, "OnAccept", base.ToString(), "Error starting listening for new connections: {0}", Logger.FormatExceptionLogString(be));
                    }
                }
            }
        }

        /// <summary>
        /// Tears the socket down completely, then runs a fresh Bind and Connect. A failure there is
        /// cleaned up and rethrown by BindAndConnect.
        /// </summary>
        public override void Reconnect()
        {
            this.Disconnect();
            this.BindAndConnect();
        }

        /// <summary>
        /// Can be called repeatedly: a null socket returns at once, and a socket that is neither
        /// connected nor bound is just dropped. Otherwise a connected socket is shut down in both
        /// directions, and Close(0) runs in finally so the socket closes even if Shutdown throws.
        /// The timeout of 0 means no time is spent waiting for queued data. lock(this) serialises
        /// this with OnAccept.
        /// </summary>
        public override void Disconnect()
        {
            lock (this)
            {
                if (m_Socket == null) return;
                if (!m_Socket.Connected && !m_Socket.IsBound)
                {
                    Logger.LogWarn(this, "Disconnect", base.ToString(), "Socket already disconnected");
                    m_Socket = null;
                    return;
                }

                try
                {
                    if (m_Socket.Connected)
                    {
                        Logger.LogInfo(this, "Disconnect", base.ToString(), "Socket shutdown...");
                        m_Socket.Shutdown(SocketShutdown.Both);
                    }
                }
                finally
                {
                    Logger.LogInfo(this, "Disconnect", base.ToString(), "Closing Socket...");
                    m_Socket.Close(0);
                }

                m_Socket = null;
            }
        }


        /// <summary>
        /// Answers without blocking, from the count of bytes the socket already holds.
        /// </summary>
        protected override bool HasSocketDataToReceive()
        {
            if (Socket == null) return false;
            return Socket.Available > 0;
        }

        /// <summary>
        /// Reads chunks and joins them until a chunk is shorter than the buffer or no more bytes
        /// are waiting. With the default 10240-byte buffer and 25000 bytes waiting, the chunks are
        /// 10240, 10240 and 4520, and the result holds 25000 bytes. A first read of 0 gives an
        /// empty array. The first read blocks up to ReceiveTimeout and throws when it expires,
        /// which sends the receive thread into its Reconnect path.
        /// </summary>
        protected override ReceivedDataArgs ReceiveDataFromSocket()
        {   
            m_Socket.ReceiveTimeout = (int)ReceiveTimeout.TotalMilliseconds;

            int nBufferSize = ReceiveDataBufferSize;
            // byteData grows with Array.Resize, and each chunk is copied to its end;
            // byteData.Length - nDataLength is where the newest chunk starts.
            byte[] byteData = new byte[0], byteDataBuffer = new byte[nBufferSize];
            // ReceiveFrom overwrites this with the sender's endpoint, and its address family must
            // match the socket's.
            EndPoint epRemote = new IPEndPoint(IPAddress.Any, 0);
            int nDataLength = Socket.ReceiveFrom(byteDataBuffer, ref epRemote);
            while (nDataLength > 0)
            {
                Array.Resize(ref byteData, byteData.Length + nDataLength);
                Array.Copy(byteDataBuffer, 0, byteData, byteData.Length - nDataLength, nDataLength);
                // Because the loop stops on a short chunk or when Available is 0, it never blocks
                // after the first read. Bytes still in transit are therefore returned by a later
                // call.
                if (nDataLength < nBufferSize || Socket.Available == 0) break;
                nDataLength = Socket.ReceiveFrom(byteDataBuffer, ref epRemote);
            }

            ReceivedDataArgs args = new ReceivedDataArgs()
            {
                EndPoint = epRemote,
                Transport = this,
                Data = byteData
            };
            return args;
        }
    }

    /*
     * Is is not supported to open mutiple client ssl streams on the same socket concurrently (see http://msdn.microsoft.com/de-de/library/12eh62w3%28v=vs.80%29.aspx )
     * 1. Use a different transport instance and socket for this use case.
     * 2. Create new connection for every new stream
     * */
    public class TransportTLS : TransportTCP
    {
        /// <summary>
        /// Raised by the TLS OnAccept only after the server handshake has succeeded.
        /// </summary>
        public override event OnNewConnectionDelegate OnNewConnection;
        /// <summary>
        /// Starts as a NetworkStream over the socket and is replaced by the SslStream after the
        /// client handshake. All TLS sends and reads use this stream, not the socket.
        /// </summary>
        private Stream Stream { get; set; }
        public System.Security.Cryptography.X509Certificates.X509CertificateCollection ClientCertificates { get; private set; }
        public TLSAcceptServerCertificates AcceptServerCertificates { get; set; }
        public System.Security.Cryptography.X509Certificates.X509Certificate2 AcceptServerCertificate { get; set; }
        public System.Security.Cryptography.X509Certificates.X509Certificate2 ServerCertificate { get; set; }
        public System.Security.Authentication.SslProtocols SslProtocols { get; set; }
        /// <summary>
        /// Defaults set AcceptServerCertificates to All and enable TLS 1.0 through 1.3, so the
        /// handshake negotiates among all four versions.
        /// </summary>
        public TransportTLS()
        {
            ClientCertificates = new System.Security.Cryptography.X509Certificates.X509CertificateCollection();
            AcceptServerCertificates = TLSAcceptServerCertificates.All;
            SslProtocols = System.Security.Authentication.SslProtocols.Tls | System.Security.Authentication.SslProtocols.Tls11 | System.Security.Authentication.SslProtocols.Tls12 | System.Security.Authentication.SslProtocols.Tls13;
        }


        /// <summary>
        /// Checks the server certificate on the client side according to the flags. With Valid,
        /// there must be no policy errors and an empty chain status. Otherwise, with Specified, the
        /// certificate must equal AcceptServerCertificate. With neither flag, only the absence of
        /// policy errors is required. Valid wins when both flags are set.
        /// </summary>
        private bool RemoteServerCertificateValidationCallback(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            if ((AcceptServerCertificates & TLSAcceptServerCertificates.Valid) > 0)
            {
                System.Security.Cryptography.X509Certificates.X509Certificate2 certificate2 = certificate as System.Security.Cryptography.X509Certificates.X509Certificate2;
                if (certificate2 == null)
                    certificate2 = new System.Security.Cryptography.X509Certificates.X509Certificate2(certificate);
                return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None && (chain.ChainStatus == null || chain.ChainStatus.Length == 0);
            }
            else if ((AcceptServerCertificates & TLSAcceptServerCertificates.Specified) > 0)
            {
                return certificate.Equals(AcceptServerCertificate);
            }
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }

        private System.Security.Cryptography.X509Certificates.X509Certificate LocalServerCertificateSelectionCallback(object sender, string targetHost, System.Security.Cryptography.X509Certificates.X509CertificateCollection localCertificates, System.Security.Cryptography.X509Certificates.X509Certificate remoteCertificate, string[] acceptableIssuers)
        {
            // take the first of local certificates
            return localCertificates[0];
        }

        private bool RemoteClientCertificateValidationCallback(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            return true;
        }

        /// <summary>
        /// Connects the TCP socket and then wraps it. Handshake reads are bounded by
        /// ConnectTimeout, and only after authentication does the read timeout switch to
        /// ReceiveTimeout. The server name given for validation is the remote IP address as text.
        /// With SslProtocols set to None, the plain NetworkStream is kept and no handshake runs.
        /// </summary>
        public override void Connect()
        {
            base.Connect();
            this.Stream = new NetworkStream(Socket);
            this.Stream.ReadTimeout = (int)ConnectTimeout.TotalMilliseconds;
            if (SslProtocols != System.Security.Authentication.SslProtocols.None)
            {
                // With leaveInnerStreamOpen set to true, disposing the SslStream does not close
                // the NetworkStream below it.
                System.Net.Security.SslStream sslStream = new System.Net.Security.SslStream(Stream, true, RemoteServerCertificateValidationCallback);
                sslStream.AuthenticateAsClient(RemoteEndPoint.Address.ToString(), ClientCertificates, SslProtocols, false);
                // These checks turn a dropped connection or an unauthenticated stream into a
                // SocketException. BindAndConnect answers that by disconnecting and rethrowing.
                if (!IsConnected || Stream == null)
                    throw new SocketException(10053);
                if (!sslStream.IsAuthenticated)
                    throw new SocketException(10013);
                sslStream.ReadTimeout = (int)ReceiveTimeout.TotalMilliseconds;
                this.Stream = sslStream;
            }
        }

        /// <summary>
        /// Server mode requires ServerCertificate, because each accepted connection authenticates
        /// with it. The check fails before the socket starts listening.
        /// </summary>
        public override void Listen()
        {
            if (ServerCertificate == null) throw new ApplicationException("ServerCertificate must not be null if the transport is used as server.");
            base.Listen();
        }

        /// <summary>
        /// Unlike the TCP version, the server handshake runs synchronously inside the accept
        /// callback under lock(this), so the next accept is armed only after it completes or fails.
        /// ConnectTimeout bounds its reads. Authentication and other errors are logged and the
        /// connection is not delivered. Every path except the early return reaches the single
        /// re-arm after the try.
        /// </summary>
        protected override void OnAccept(IAsyncResult asyncResult)
        {
            lock (this)
            {
                if (Socket == null) return;
                try
                {
                    Socket s = m_Socket.EndAccept(asyncResult);
                    if (OnNewConnection == null)
                    {
                        s.Close();
                        Socket.BeginAccept(OnAccept, Socket);
                        return;
                    }
                    else
                    {
                        NetworkStream stream = new NetworkStream(s);
                        stream.ReadTimeout = (int)ConnectTimeout.TotalMilliseconds;
                        // With leaveInnerStreamOpen set to false, disposing the SslStream also
                        // closes this NetworkStream. The NetworkStream was created without owning
                        // the socket, so Disconnect closes the socket separately.
                        System.Net.Security.SslStream sslStream = new System.Net.Security.SslStream(stream, false, RemoteClientCertificateValidationCallback);                        
                        sslStream.AuthenticateAsServer(ServerCertificate, false, SslProtocols, false);
                        TransportTLS newTransport = new TransportTLS()
                        {
                            m_Socket = s,
                            Stream = sslStream,
                            DebugLoggingCommunicationFormat = this.DebugLoggingCommunicationFormat,
                            Identifier = this.Identifier,
                            IPAddressFamily = s.AddressFamily,
                            Logger = this.Logger,
                            QualityOfService = this.QualityOfService,
                            ReceiveTimeout = this.ReceiveTimeout,
                            RemoteEndPoint = s.RemoteEndPoint as IPEndPoint,
                            LocalEndPoint = s.LocalEndPoint as IPEndPoint
                        };
                        s.ReceiveTimeout = (int)ReceiveTimeout.TotalMilliseconds;
                        if (OnNewConnection != null)
                            OnNewConnection(newTransport);
                    }
                }
                catch (System.Security.Authentication.AuthenticationException ae)
                {
                    Logger.LogError(this, "OnAccept", base.ToString(), "Authentication error accepting connection: {0}", Logger.FormatExceptionLogString(ae));
                }
                catch (Exception e)
                {
                    Logger.LogError(this, "OnAccept", base.ToString(), "Error accepting connection: {0}", Logger.FormatExceptionLogString(e));
                }
                
                // Start accepting next one.
                try
                {
                    Socket.BeginAccept(OnAccept, Socket);
                }
                catch (Exception e)
                {
                    Logger.LogError(this, "OnAccept", base.ToString(), "Error starting listening for new connections: {0}", Logger.FormatExceptionLogString(e));
                }
            }
        }

        /// <summary>
        /// Disposes the stream first, ignoring errors, so the TLS layer goes away before the base
        /// class shuts down and closes the socket. The stream step and base.Disconnect each take
        /// lock(this) on their own.
        /// </summary>
        public override void Disconnect()
        {
            lock (this)
            {

                Logger.LogDebug(this, "Disconnect", "", "Disconnecting...");
                if (Stream != null)
                {
                    Logger.LogDebug(this, "Disconnect", "", "Closing Stream...");
                    try
                    {
                        Stream.Dispose();
                    }
                    catch { }
                    Logger.LogDebug(this, "Disconnect", "", "Stream closed");
                    Stream = null;
                }
            }
            base.Disconnect();
        }

        /// <summary>
        /// Writes through Stream, which is encrypted once a handshake has happened. The endpoint
        /// argument is not used, because the stream belongs to one peer. Returns silently when
        /// there is no socket, and sends nothing when the stream cannot write.
        /// </summary>
        public override void SendDataTo(IPEndPoint epRemote, byte[] byteData)
        {
            if (Socket == null) return;
            if (Stream.CanWrite)
            {
                Stream.Write(byteData, 0, byteData.Length);
            }
        }

        /// <summary>
        /// Reads from the stream rather than the socket and never throws: a read error or timeout
        /// ends the loop and returns what was collected, possibly an empty array. Because of this
        /// the receive thread's Reconnect path is not reached by read failures here. A full chunk
        /// leads to another blocking read, while a short chunk or 0 ends the loop. For example,
        /// reads of 10240 and then 3000 bytes return 13240 bytes.
        /// </summary>
        protected override ReceivedDataArgs ReceiveDataFromSocket()
        {
            int nBufferSize = ReceiveDataBufferSize;
            byte[] byteData = new byte[0], byteDataBuffer = new byte[nBufferSize];
            int nDataLength = 0;
            EndPoint epRemote = new IPEndPoint(IPAddress.Any, 0);
            if (Socket != null && Stream != null)
            {
                // Stream reads do not report a sender, so the endpoint is taken from the connected
                // socket.
                epRemote = Socket.RemoteEndPoint;
                if (Stream.CanRead)
                {
                    Socket.ReceiveTimeout = (int)ReceiveTimeout.TotalMilliseconds;
                    do
                    {
                        try
                        {
                            nDataLength = Stream.Read(byteDataBuffer, 0, byteDataBuffer.Length);
                            if (nDataLength > 0)
                            {
                                Array.Resize(ref byteData, byteData.Length + nDataLength);
                                Array.Copy(byteDataBuffer, 0, byteData, byteData.Length - nDataLength, nDataLength);
                                if (nDataLength < nBufferSize) break;
                            }
                        }
                        catch
                        {
                            break;
                        }
                    } while (nDataLength > 0);
                }
            }
            else
            {
                Logger.LogWarn(this, "Receive", "", "Socket invalid.");
            }

            ReceivedDataArgs args = new ReceivedDataArgs()
            {
                EndPoint = epRemote,
                Transport = this,
                Data = byteData
            };

            return args;
        }

        /// <summary>
        /// Adds the certificate settings to the base clone. The base class creates the instance
        /// from the runtime type, so the cast holds. ClientCertificates is shared by reference, so
        /// certificates added to one collection are seen by both transports.
        /// </summary>
        public override Transport CloneTransport()
        {
            TransportTLS t = base.CloneTransport() as TransportTLS;

            t.ClientCertificates = this.ClientCertificates;
            t.AcceptServerCertificates = this.AcceptServerCertificates;
            t.AcceptServerCertificate = this.AcceptServerCertificate;
            t.ServerCertificate = this.ServerCertificate;

            return t;
        }
    }
}
