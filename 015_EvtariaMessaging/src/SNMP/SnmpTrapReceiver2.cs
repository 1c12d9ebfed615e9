/*
 * Listens for SNMP messages on one UDP socket and hands each parsed message to subscribers. Start
 * binds the socket and queues a thread-pool loop that runs one BeginReceiveFrom at a time and
 * waits for it to finish. Each completed receive is read in AsyncEndReceive, parsed in
 * HandleMessage and raised through OnMessageReceived. Receive and parse failures go to
 * OnMessageError instead of being thrown. Socket errors are turned into SnmpException, setting
 * Status and Error on the way. Stop or Dispose clear or close the socket, and the loop ends once
 * IsSocketBound turns false.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Evtaria.Common.Logging;
using Evtaria.Messaging.SNMP.Messages;

namespace Evtaria.Messaging.SNMP
{
    public class SnmpTrapReceiver2 : IDisposable
    {
        private Socket m_socket;
        /// <summary>
        /// Set from the socket's ReceiveBufferSize in Start; every receive buffer has this size.
        /// </summary>
        private int m_bufferSize;

        /// <summary>
        /// Once set, Dispose does nothing more and Stop returns at once.
        /// </summary>
        private bool m_disposed;

        public CTraceLogger Logger {
            get { return m_Logger; }
            set 
            {
                m_Logger = value;
                // Also passes the logger to SnmpObject, so parser output goes to the same logger
                // as the receiver's.
                SnmpObject.SetLogger(value);
            }
        }
        private CTraceLogger m_Logger = CTraceLogger.GetDefaultLogger();


        public SnmpTrapReceiverSettings Settings { get; set; }
        public SnmpTrapReceiverStatus Status { get; private set; }
        public SnmpTrapReceiverErrorCodes Error { get; private set; }

        /// <summary>
        /// Ends the receive loop: Stop nulls m_socket and Dispose closes it, and either makes this
        /// false.
        /// </summary>
        private bool IsSocketBound
        {
            get { return m_socket != null && m_socket.IsBound; }
        }

        public event SnmpMessageReceivedHandler OnMessageReceived;
        public event SnmpMessageErrorHandler OnMessageError;

        /// <summary>
        /// Only stores the settings; no socket exists until Start.
        /// </summary>
        public SnmpTrapReceiver2(SnmpTrapReceiverSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            this.Status = SnmpTrapReceiverStatus.Inactive;
            this.Settings = settings;
        }

        /// <summary>
        /// Runs only when Dispose was not called; it only marks the object disposed and leaves the
        /// socket alone.
        /// </summary>
        ~SnmpTrapReceiver2()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Releases the socket only when disposing is true, because a finalizer must not touch
        /// other managed objects.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }

            if (disposing)
            {
                if (m_socket != null)
                {
                    m_socket.Close();
                    m_socket.Dispose();
                    m_socket = null;
                }
            }

            m_disposed = true;
        }

        /// <summary>
        /// Suppressing finalization is safe here because the socket has already been released.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Binds the socket and starts the receive loop. Every failure sets Status to Error,
        /// records an Error code and is rethrown as SnmpException. For SocketException,
        /// ConvertSocketException sets those fields.
        /// </summary>
        public void Start()
        {
            try
            {
                this.Status = SnmpTrapReceiverStatus.Initializing;
                // IPAddress.Parse throws FormatException for bad text and ArgumentNullException
                // for null. The IPEndPoint constructor throws ArgumentOutOfRangeException with
                // ParamName "port" outside 0 to 65535. Each is mapped to its own catch below.
                var endpoint = new IPEndPoint(IPAddress.Parse(this.Settings.InterfaceIP), this.Settings.Port);

                //Determine the addres family. This determines if we are using IPv4 or IPv6.
                //If the addressfamily is InterNetwork, we are in an IPv4 environment
                //If the addressfamily is InterNetworkV6, we are in an IPv6 environment
                AddressFamily addressfamily = endpoint.AddressFamily;

                //Make sure that the Operating System supports the address family:
                if (addressfamily == AddressFamily.InterNetwork && !Socket.SupportsIPv4)
                {
                    throw new InvalidOperationException("Cannot use IPv4 because the OS does not support it.");
                }

                if (addressfamily == AddressFamily.InterNetworkV6 && !Socket.OSSupportsIPv6)
                {
                    throw new InvalidOperationException("Cannot use IPv6 because the OS does not support it.");
                }
                // A repeated Start returns here, so no second socket or second receive loop is
                // created.
                if (this.IsSocketBound)
                {
                    this.Logger.LogDebugFormat("Using already bound socket at {0}.", m_socket.LocalEndPoint);
                    return;
                }

                this.Logger.LogDebugFormat("Initializing socket at {0}:{1} ...", this.Settings.InterfaceIP, this.Settings.Port);

                // ExclusiveAddressUse keeps other sockets from binding the same address and port.
                // A clash then fails as a SocketException in Bind.
                m_socket = new Socket(
                    addressfamily,
                    SocketType.Dgram,
                    ProtocolType.Udp)
                    {ExclusiveAddressUse = true};

                m_socket.Bind(endpoint);
                m_bufferSize = m_socket.ReceiveBufferSize;

                this.Logger.LogDebug("Socket created and bound successfully.");

                // The loop blocks on each receive, so it runs on a thread-pool thread and Start
                // returns at once.
                ThreadPool.QueueUserWorkItem(this.AsyncBeginReceive);
                this.Logger.LogDebug("Receiver loop started.");

                this.Status = SnmpTrapReceiverStatus.OK;
            }
            catch (ArgumentOutOfRangeException ex)
            {
                this.Status = SnmpTrapReceiverStatus.Error;

                if (ex.ParamName == "port")
                {
                    var message = string.Format("An error occurred while creating the socket. Port is out of range. Port: {0}", this.Settings.Port);
                    Logger.LogError(message);
                    this.Error = SnmpTrapReceiverErrorCodes.InvalidPort;
                    throw new SnmpException(message, ex);
                }

                else 
                {
                    var message = string.Format("An error occurred while creating the socket. Parameter '{0}' is out of range.", ex.ParamName);
                    Logger.LogError(message);
                    this.Error = SnmpTrapReceiverErrorCodes.InvalidArgument;
                    throw new SnmpException(message, ex);
                }
            }

            catch (ArgumentNullException ex)
            {
                this.Status = SnmpTrapReceiverStatus.Error;
                var message = string.Format("An error occurred while creating the socket. Parameter '{0}' is NULL: ", ex.ParamName);
                Logger.LogError(message);
                this.Error = SnmpTrapReceiverErrorCodes.Unknown;
                throw new SnmpException(message, ex);
            }

            catch (FormatException ex)
            {
                this.Status = SnmpTrapReceiverStatus.Error;
                var message = string.Format("An error occurred while creating the socket. The IP Address '{0}' is not valid.", Settings.InterfaceIP);
                Logger.LogError(message);
                this.Error = SnmpTrapReceiverErrorCodes.InvalidIpAddress;
                throw new SnmpException(message, ex);
            }

            catch (SocketException ex)
            {
                // ConvertSocketException logs the error and sets Status and Error before the
                // rethrow.
                throw ConvertSocketException(ex);
            }

            catch (Exception ex)
            {
                this.Status = SnmpTrapReceiverStatus.Error;
                var message = string.Format("An error occurred while creating the socket. IP Address: {0} | Port: {1} | Exception: {2} "
                        , Settings.InterfaceIP, Settings.Port, Logger.FormatExceptionLogString(ex));
                Logger.LogError(message);
                this.Error = SnmpTrapReceiverErrorCodes.Unknown;
                
                throw new SnmpException(message, ex);
            }
        }

        /// <summary>
        /// Closes the socket and nulls it, which ends the receive loop. A pending receive then
        /// completes and AsyncEndReceive returns early because the socket is no longer bound.
        /// </summary>
        public void Stop()
        {
            try
            {
                // Calling Stop after Stop or Dispose is a no-op, apart from a debug log line.
                if(m_socket == null || m_disposed)
                {
                    Logger.LogDebug("Socket is already closed.");
                    return;
                }

                Logger.LogDebugFormat("Closing socket at {0}...", m_socket.LocalEndPoint);

                m_socket.Close();
                m_socket = null;
                Logger.LogDebug("Trap receiver stopped.");
                this.Status = SnmpTrapReceiverStatus.Inactive;
            }
            catch (SocketException ex)
            {
                Logger.LogErrorFormat("A socket error occurred while closing the socket. Error Code: {1} | Exception: {0}", Logger.FormatExceptionLogString(ex), ex.SocketErrorCode);
                throw ConvertSocketException(ex);
            }
            catch (Exception ex)
            {
                this.Status = SnmpTrapReceiverStatus.Error;
                this.Error = SnmpTrapReceiverErrorCodes.Unknown;
                Logger.LogErrorFormat("An unknown error occurred while closing the socket. Exception: {0}", Logger.FormatExceptionLogString(ex));
                throw new SnmpException("Unknown error while closing socket.", ex);
            }
        }

        /// <summary>
        /// Matches the WaitCallback signature that ThreadPool.QueueUserWorkItem expects.
        /// </summary>
        private void AsyncBeginReceive(object o)
        {
            AsyncBeginReceive();
        }

        /// <summary>
        /// Keeps at most one receive outstanding. A new buffer is made on each pass and handed to
        /// the callback as its state, so each callback owns the bytes of its own datagram.
        /// </summary>
        private void AsyncBeginReceive()
        {
            while(this.IsSocketBound)
            {
                byte[] buffer = new byte[m_bufferSize];
                // Only fills the ref parameter of BeginReceiveFrom; the sender's address is read
                // later from EndReceiveFrom.
                EndPoint remoteEp = new IPEndPoint(IPAddress.Any, 0);

                IAsyncResult asyncResult = null;
                try
                {
                    asyncResult = m_socket.BeginReceiveFrom(
                        buffer, 0, m_bufferSize, SocketFlags.None, ref remoteEp, 
                        this.AsyncEndReceive, buffer);
                }
                catch (SocketException socketEx)
                {
                    // Picks the SocketException overload, which converts and logs the error before
                    // raising OnMessageError.
                    HandleException(socketEx);
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }

                // asyncResult stays null when BeginReceiveFrom threw, and then the loop starts its
                // next pass without waiting.
                if (asyncResult != null)
                {
                    // wait until current receive operation is finished to prevent reception of same package multiple times
                    asyncResult.AsyncWaitHandle.WaitOne();
                }
            }
        }

        /// <summary>
        /// Runs as the BeginReceiveFrom callback. The socket may have been stopped between the
        /// start of the receive and this call.
        /// </summary>
        private void AsyncEndReceive(IAsyncResult asyncResult)
        {
            if (!this.IsSocketBound)
            {
                Logger.LogDebug("Received message, but socket is already closed.");
                return;
            }

            byte[] buffer = (byte[]) asyncResult.AsyncState;

            try
            {
                Logger.LogDebug("Receiving SNMP messages...");

                // EndReceiveFrom needs an endpoint of the socket's own family; IPv4 sockets get
                // IPAddress.Any and all others IPv6Any.
                EndPoint endpoint = m_socket.AddressFamily == AddressFamily.InterNetwork ?
                    new IPEndPoint(IPAddress.Any, 0) : new IPEndPoint(IPAddress.IPv6Any, 0);

                // length is the datagram's size; the buffer bytes after it are left over from the
                // allocation and are not parsed.
                var length = m_socket.EndReceiveFrom(asyncResult, ref endpoint);
                Logger.LogDebugFormat("Remote Endpoint: {0}", endpoint);
                Logger.LogDebugFormat("Length: {0}", length);
                
                HandleMessage(new MessageParams(buffer, length, endpoint));
            }
            catch (SocketException socketEx)
            {
                HandleException(socketEx);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Parses one datagram into messages and raises OnMessageReceived for each, in order, on
        /// the receiving thread. A slow handler therefore delays the next receive.
        /// </summary>
        private void HandleMessage(MessageParams param)
        {
            System.Collections.Generic.IList<SnmpMessage> messages = null;
            try
            {
                messages = SnmpMessageFactory.ParseMessages(param.GetBytes(), 0, param.Length);
            }
            catch (Exception ex)
            {
                // A parse failure is reported to OnMessageError, and messages stays null, so
                // nothing from this datagram is raised.
                HandleException(ex);
            }

            if (messages == null)
                return;
            foreach (SnmpMessage snmpMessage in messages)
            {
                // Messages without an agent address get the sender's IP, taken from the datagram's
                // source endpoint.
                if (string.IsNullOrEmpty(snmpMessage.AgentAddress))
                {
                    snmpMessage.AgentAddress = param.Sender.Address.ToString();
                }
                if (this.OnMessageReceived != null)
                {
                    this.OnMessageReceived(this, snmpMessage);
                }
            }

            Logger.LogInfoFormat("{0} messages received and forwarded", messages.Count);
        }

        /// <summary>
        /// Same test as IsSocketBound, exposed for callers; true from a successful Start until Stop
        /// or Dispose.
        /// </summary>
        public bool CheckConnectionHealth()
        {
            return m_socket != null && m_socket.IsBound;
        }

        private void HandleException(SocketException socketException)
        {
            HandleException(ConvertSocketException(socketException));
        }

        /// <summary>
        /// With no OnMessageError subscriber, the exception is dropped silently.
        /// </summary>
        private void HandleException(Exception exception)
        {
            if (this.OnMessageError != null)
            {
                this.OnMessageError(this, exception);
            }
        }

        /// <summary>
        /// Maps a SocketException to an SnmpException, sets Status to Error and picks an Error code
        /// from the socket error number. The message is logged and also returned for the caller to
        /// throw or report.
        /// </summary>
        private SnmpException ConvertSocketException(SocketException sockEx)
        {
            // With a null input, Status is left unchanged and the result has error code 0.
            if(sockEx == null)
            {
                Logger.LogDebugFormat("Error handling socket exception. Exception is NULL.");
                this.Error = SnmpTrapReceiverErrorCodes.Unknown;
                return new SnmpException("Unknown exception.", null, 0);
            }

            this.Status = SnmpTrapReceiverStatus.Error;

            var logMessage = string.Empty;
            // ErrorCode holds the Windows Sockets error number; each case handles the condition
            // its log message names.
            switch (sockEx.ErrorCode)
            {
                case 10056:
                    logMessage = string.Format("Socket is already connected.  IP Address: {0} | Port: {1}"
                        , this.Settings.InterfaceIP, this.Settings.Port);
                    this.Error = SnmpTrapReceiverErrorCodes.AlreadyConnected;
                    break;
                case 10051:
                    logMessage = string.Format("Network is unreachable. IP Address: {0} | Port: {1}"
                     , this.Settings.InterfaceIP, this.Settings.Port);
                    this.Error = SnmpTrapReceiverErrorCodes.NetworkUnreachable;
                    break;

                case 10050:
                    logMessage = string.Format("Network is down.  IP Address: {0} | Port: {1}"
                      , this.Settings.InterfaceIP, this.Settings.Port);
                    this.Error = SnmpTrapReceiverErrorCodes.NetworkDown;
                    break;

                case 10049:
                    logMessage = string.Format("Cannot assign requested address.  IP Address: {0} | Port: {1}"
                     , this.Settings.InterfaceIP, this.Settings.Port);
                    this.Error = SnmpTrapReceiverErrorCodes.AddressNotAassigned;
                    break;

                case 10048:
                    logMessage = string.Format("Address already in use.  IP Address: {0} | Port: {1}"
                     , this.Settings.InterfaceIP, this.Settings.Port);
                    this.Error = SnmpTrapReceiverErrorCodes.AddressAlreadyInUse;
                    break;

                case 10035:
                    logMessage = string.Format("Resource temporarily unavailable.  IP Address: {0} | Port: {1}"
                     , this.Settings.InterfaceIP, this.Settings.Port);
                    this.Error = SnmpTrapReceiverErrorCodes.ResourceUnavailable;
                    break;

                case 10024:
                    logMessage = string.Format("Too many open files.  IP Address: {0} | Port: {1}"
                    , this.Settings.InterfaceIP, this.Settings.Port);
                    this.Error = SnmpTrapReceiverErrorCodes.TooManyOpenFiles;
                    break;

                case 10014:
                    logMessage = string.Format("Bad address.  IP Address: {0} | Port: {1}"
                    , this.Settings.InterfaceIP, this.Settings.Port);
                    this.Error = SnmpTrapReceiverErrorCodes.BadAddress;
                    break;

                case 10013:
                    logMessage = string.Format("Permission to open socket denied.  IP Address: {0} | Port: {1}"
                    , this.Settings.InterfaceIP, this.Settings.Port);
                    this.Error = SnmpTrapReceiverErrorCodes.PermissionDenied;
                    break;

                default:
                    // Unlisted codes include SocketErrorCode in the log text so the cause can
                    // still be identified.
                    logMessage = string.Format("Unknown socket error. Error Code: {1} | Message: {0}", sockEx.Message, sockEx.SocketErrorCode);
                    this.Error = SnmpTrapReceiverErrorCodes.Unknown;
                    break;
            }

            Logger.LogError(logMessage);
            // The original exception and its error number travel with the SnmpException, so
            // callers can inspect the raw error.
            return new SnmpException(logMessage, sockEx, sockEx.ErrorCode);
        }

        /// <summary>
        /// sender is always the receiver that raised the event.
        /// </summary>
        public delegate void SnmpMessageErrorHandler(object sender, Exception exception);
        public delegate void SnmpMessageReceivedHandler(object sender, SnmpMessage snmpMessage);
    }
}
