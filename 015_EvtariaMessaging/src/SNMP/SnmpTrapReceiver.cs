/*
 * Receives SNMP messages as UDP datagrams on a configured local address and port, parses each into
 * an SnmpMessage and reports it through two events. Start binds a UdpClient and posts one
 * asynchronous receive; OnReceive completes it, parses and dispatches, then posts the next
 * receive, so one receive is pending per socket at a time. Stop closes the socket, which ends the
 * loop when the pending receive sees ObjectDisposedException. Status and Error are written by
 * Start, Stop, OnReceive and HandleSocketException, which turns socket error codes into
 * SnmpException. Setup and close failures are thrown to the caller, while receive and parse
 * failures go to OnMessageError.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Linq;
using Evtaria.Common.Logging;

namespace Evtaria.Messaging.SNMP
{
    public class SnmpTrapReceiver
    {
        private UdpClient m_socket;

        public delegate void SnmpMessageReceivedHandler(object sender, SnmpMessage snmpMessage);
        /// <summary>
        /// Handlers run synchronously inside the receive callback before the next receive is
        /// posted, so a slow handler delays reading the next datagram.
        /// </summary>
        public event SnmpMessageReceivedHandler OnMessageReceived;

        public delegate void SnmpMessageErrorHandler(object sender, Exception exception);
        /// <summary>
        /// Raised for parse, argument and socket failures while receiving; the receive loop keeps
        /// running unless re-posting the receive itself fails.
        /// </summary>
        public event SnmpMessageErrorHandler OnMessageError;

        public SnmpTrapReceiverSettings Settings { get; set; }
        public SnmpTrapReceiverStatus Status { get; private set; }
        public SnmpTrapReceiverErrorCodes Error { get; private set; }
        private CTraceLogger m_Logger = CTraceLogger.GetDefaultLogger();
        public CTraceLogger Logger
        {
            get
            {
                return m_Logger;
            }
            set
            {
                m_Logger = value;
                // This also replaces the static logger in SnmpObject, which affects every receiver
                // and parser, not just this instance.
                SnmpObject.SetLogger(value);
            }
        }

        /// <summary>
        /// Only checks settings for null; nothing is bound until Start.
        /// </summary>
        public SnmpTrapReceiver(SnmpTrapReceiverSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            this.Status = SnmpTrapReceiverStatus.Inactive;
            this.Settings = settings;
        }

        public void Start()
        {
            try
            {
                // Status reads Initializing until the bind succeeds; every failing catch below
                // moves it to Error.
                this.Status = SnmpTrapReceiverStatus.Initializing;
                // IPAddress.Parse throws FormatException for a malformed InterfaceIP. IPEndPoint
                // throws ArgumentOutOfRangeException named "port" for a port outside 0 to 65535.
                // Each maps to its own catch below.
                IPEndPoint ipLocal = new IPEndPoint(IPAddress.Parse(this.Settings.InterfaceIP), this.Settings.Port);
                this.m_socket = new UdpClient(ipLocal);
                this.Status = SnmpTrapReceiverStatus.OK;
                Logger.LogDebugFormat("Socket created: {0}:{1}", this.Settings.InterfaceIP, this.Settings.Port);
                // The callback state is unused; OnReceive reads the socket from m_socket.
                this.m_socket.BeginReceive(new AsyncCallback(this.OnReceive), null);
            }
            catch (ArgumentOutOfRangeException argumentOutOfRangeException)
            {
                this.Status = SnmpTrapReceiverStatus.Error;
                // ParamName separates the port case, reported as InvalidPort, from any other
                // out-of-range argument.
                if (argumentOutOfRangeException.ParamName == "port")
                {
                    string sMessage = string.Format("An error occurred while creating the socket. Port is out of range. Port: {0}", this.Settings.Port);
                    Logger.LogError(sMessage);
                    this.Error = SnmpTrapReceiverErrorCodes.InvalidPort;
                    throw new SnmpException(sMessage, argumentOutOfRangeException);
                }
                else
                {
                    string sMessage = string.Format("An error occurred while creating the socket. Parameter '{0}' is out of range.", argumentOutOfRangeException.ParamName);
                    Logger.LogError(sMessage);
                    this.Error = SnmpTrapReceiverErrorCodes.InvalidArgument;
                    throw new SnmpException(sMessage, argumentOutOfRangeException);
                }
            }
            catch (ArgumentNullException argumentNullException)
            {
                this.Status = SnmpTrapReceiverStatus.Error;
                string sMessage = string.Format("An error occurred while creating the socket. Parameter '{0}' is NULL: ", argumentNullException.ParamName);
                Logger.LogError(sMessage);
                this.Error = SnmpTrapReceiverErrorCodes.Unknown;
                throw new SnmpException(sMessage, argumentNullException);
            }
            catch (FormatException formatException)
            {
                this.Status = SnmpTrapReceiverStatus.Error;
                string sMessage = string.Format("An error occurred while creating the socket. The IP Address '{0}' is not valid.", this.Settings.InterfaceIP);
                Logger.LogError(sMessage);
                this.Error = SnmpTrapReceiverErrorCodes.InvalidIpAddress;
                throw new SnmpException(sMessage, formatException);
            }
            catch (SocketException socketEx)
            {
                // HandleSocketException sets Status and Error and builds the SnmpException thrown
                // here.
                throw this.HandleSocketException(socketEx);
            }
            catch (Exception ex)
            {
                this.Status = SnmpTrapReceiverStatus.Error;
                string sMessage = string.Format
                (
                    "An error occurred while creating the socket. IP Address: {0} | Port: {1} | Exception: {2} ",
                    this.Settings.InterfaceIP, this.Settings.Port, Logger.FormatExceptionLogString(ex)
                );
                Logger.LogError(sMessage);
                this.Error = SnmpTrapReceiverErrorCodes.Unknown;
                throw new SnmpException(sMessage, ex);
            }
        }

        public void Stop()
        {
            try
            {
                // A receiver that was never started has no socket, so Stop returns without
                // changing Status.
                if (this.m_socket == null)
                {
                    Logger.LogDebug("Socket is already closed.");
                    return;
                }
                Logger.LogDebug("Trying to close socket...");
                // m_socket keeps the closed client, so a later Stop calls Close again rather than
                // taking the null branch.
                this.m_socket.Close();
                this.Status = SnmpTrapReceiverStatus.Inactive;
            }
            catch (SocketException socketEx)
            {
                Logger.LogErrorFormat("A socket error occurred while closing the socket. Error Code: {1} | Exception: {0}", Logger.FormatExceptionLogString(socketEx), socketEx.SocketErrorCode);
                throw this.HandleSocketException(socketEx);
            }
            catch (Exception ex)
            {

                this.Status = SnmpTrapReceiverStatus.Error;
                this.Error = SnmpTrapReceiverErrorCodes.Unknown;
                Logger.LogErrorFormat("An unknown error occurred while closing the socket. Exception: {0}", Logger.FormatExceptionLogString(ex));
                throw new SnmpException("Unknown error while closing socket.", ex);
            }
        }

        private void OnReceive(IAsyncResult result)
        {
            bool bSocketClosed = false;
            try
            {
                try
                {
                    // This is a placeholder endpoint: EndReceive overwrites it with the datagram's
                    // sender, which is logged and used as the fallback agent address.
                    IPEndPoint ipEndPoint = new IPEndPoint(IPAddress.Any, this.Settings.Port);
                    byte[] data;
                    try
                    {
                        // A SocketException here is not caught by the inner handlers; the finally
                        // block still re-posts the receive before the outer catch reports it.
                        data = this.m_socket.EndReceive(result, ref ipEndPoint);
                    }
                    catch (ObjectDisposedException)
                    {
                        Logger.LogDebugFormat("The socket was closed");
                        // Setting this flag before returning keeps the finally block below from
                        // posting another receive, which stops the receive loop after Stop.
                        bSocketClosed = true;
                        return;
                    }
                    try
                    {

                        Logger.LogDebugFormat("Message received from {0}. Length: {1}: ", ipEndPoint.ToString(), data.Length);
                        SnmpMessage snmpMessage = SnmpMessage.ReadMessageFromStream(new MemoryStream(data));
                        // When the parsed message carries no agent address, the datagram's source
                        // address fills it, so handlers always see one.
                        if (string.IsNullOrEmpty(snmpMessage.AgentAddress))
                        {
                            snmpMessage.AgentAddress = ipEndPoint.Address.ToString();
                        }
                        Logger.LogDebugFormat("Message parsed: {0}.", snmpMessage.ToString());
                        if (this.OnMessageReceived != null)
                        {
                            this.OnMessageReceived(this, snmpMessage);
                        }
                    }
                    catch (SnmpFormatException snmpFormatEx)
                    {
                        // A malformed datagram is reported and skipped, and the loop continues
                        // with the next datagram.
                        Logger.LogWarnFormat("Error parsing SNMP message. Type: {1} | Exception: {0}", Logger.FormatExceptionLogString(snmpFormatEx), snmpFormatEx.ErrorCode);
                        if (this.OnMessageError != null)
                        {
                            this.OnMessageError(this, snmpFormatEx);
                        }
                    }
                }
                catch (ArgumentNullException argumentNullEx)
                {
                    // ArgumentNullException derives from ArgumentException, so it has to be caught
                    // first to get its own message.
                    Logger.LogWarnFormat("Error receiving SNMP message. Parameter '{0}' is NULL.", argumentNullEx.ParamName);
                    if (this.OnMessageError != null)
                    {
                        this.OnMessageError(this, argumentNullEx);
                    }
                }
                catch (ArgumentException argumentEx)
                {
                    Logger.LogWarnFormat("Error receiving SNMP message. Parameter '{0}' is not valid.", argumentEx.ParamName);
                    if (this.OnMessageError != null)
                    {
                        this.OnMessageError(this, argumentEx);
                    }
                }
                catch (InvalidOperationException invOpEx)
                {
                    Logger.LogWarnFormat("Error receiving SNMP message. The EndReceive method was previously called for the asynchronous read. Exception: {0}", Logger.FormatExceptionLogString(invOpEx));
                    if (this.OnMessageError != null)
                    {
                        this.OnMessageError(this, invOpEx);
                    }
                }
                finally
                {
                    // This runs after success and after any handled or unhandled exception. A
                    // throwing OnMessageReceived handler therefore still leaves the next receive
                    // posted, while the outer catch marks Status as Error.
                    if (!bSocketClosed)
                    {
                        this.m_socket.BeginReceive(new AsyncCallback(this.OnReceive), null);
                    }
                }

            }
            catch (SocketException socketEx)
            {
                // The SnmpException returned here is discarded: the call only records Status and
                // Error and logs, and handlers get the raw SocketException. If this catch is
                // reached from BeginReceive in the finally block, no receive is left pending.
                this.HandleSocketException(socketEx);
                Logger.LogErrorFormat("Socket error while receiving SNMP message. Error Code: {1} | Exception: {0}", Logger.FormatExceptionLogString(socketEx), socketEx.SocketErrorCode);
                if (this.OnMessageError != null)
                {
                    this.OnMessageError(this, socketEx);
                }
            }
            catch (Exception ex)
            {
                // Any other exception, including one from an event handler, marks the receiver as
                // failed even though the next receive may already be posted.
                this.Status = SnmpTrapReceiverStatus.Error;
                this.Error = SnmpTrapReceiverErrorCodes.Unknown;
                Logger.LogErrorFormat("Unknown error while receiving SNMP message. Exception: {0}", Logger.FormatExceptionLogString(ex));
                if (this.OnMessageError != null)
                {
                    this.OnMessageError(this, ex);
                }
            }
        }

        /// <summary>
        /// Returns true once Start has created the socket. Stop and errors do not reset the field,
        /// so this shows that a socket was created, not that receiving works.
        /// </summary>
        public bool CheckConnectionHealth()
        {
            return this.m_socket != null;
        }

        private SnmpException HandleSocketException(SocketException sockEx)
        {
            // A null argument only sets Error to Unknown and leaves Status unchanged.
            if (sockEx == null)
            {
                Logger.LogDebugFormat("Error handling socket exception. Exception is NULL.");
                this.Error = SnmpTrapReceiverErrorCodes.Unknown;
                return new SnmpException("Unknown exception.", null, 0);
            }
            this.Status = SnmpTrapReceiverStatus.Error;

            string sMessage = string.Empty;
            // ErrorCode is matched against Windows Sockets error codes; each match sets a specific
            // Error value and a message naming the configured address and port. Unmatched codes
            // fall to Unknown with the platform message.
            switch (sockEx.ErrorCode)
            {
                case 10056:
                    sMessage = string.Format("Socket is already connected.  IP Address: {0} | Port: {1}", this.Settings.InterfaceIP, this.Settings.Port);
                    this.Error = SnmpTrapReceiverErrorCodes.AlreadyConnected;
                    break;
                case 10051:
                    sMessage = string.Format("Network is unreachable. IP Address: {0} | Port: {1}", this.Settings.InterfaceIP, this.Settings.Port);
                    this.Error = SnmpTrapReceiverErrorCodes.NetworkUnreachable;
                    break;
                case 10050:
                    sMessage = string.Format("Network is down.  IP Address: {0} | Port: {1}", this.Settings.InterfaceIP, this.Settings.Port);
                    this.Error = SnmpTrapReceiverErrorCodes.NetworkDown;
                    break;
                case 10049:
                    sMessage = string.Format("Cannot assign requested address.  IP Address: {0} | Port: {1}", this.Settings.InterfaceIP, this.Settings.Port);
                    this.Error = SnmpTrapReceiverErrorCodes.AddressNotAassigned;
                    break;
                case 10048:
                    sMessage = string.Format("Address already in use.  IP Address: {0} | Port: {1}", this.Settings.InterfaceIP, this.Settings.Port);
                    this.Error = SnmpTrapReceiverErrorCodes.AddressAlreadyInUse;
                    break;
                case 10035:
                    sMessage = string.Format("Resource temporarily unavailable.  IP Address: {0} | Port: {1}", this.Settings.InterfaceIP, this.Settings.Port);
                    this.Error = SnmpTrapReceiverErrorCodes.ResourceUnavailable;
                    break;
                case 10024:
                    sMessage = string.Format("Too many open files.  IP Address: {0} | Port: {1}", this.Settings.InterfaceIP, this.Settings.Port);
                    this.Error = SnmpTrapReceiverErrorCodes.TooManyOpenFiles;
                    break;
                case 10014:
                    sMessage = string.Format("Bad address.  IP Address: {0} | Port: {1}", this.Settings.InterfaceIP, this.Settings.Port);
                    this.Error = SnmpTrapReceiverErrorCodes.BadAddress;
                    break;
                case 10013:
                    sMessage = string.Format("Permission to open socket denied.  IP Address: {0} | Port: {1}", this.Settings.InterfaceIP, this.Settings.Port);
                    this.Error = SnmpTrapReceiverErrorCodes.PermissionDenied;
                    break;
                default:
                    sMessage = string.Format("Unknown socket error. Error Code: {1} | Message: {0}", sockEx.Message, sockEx.SocketErrorCode);
                    this.Error = SnmpTrapReceiverErrorCodes.Unknown;
                    break;

            }
            Logger.LogError(sMessage);
            // The caller decides whether to throw the result; the original exception and its
            // numeric code are kept inside it.
            return new SnmpException(sMessage, sockEx, sockEx.ErrorCode);

        }

    }

}
