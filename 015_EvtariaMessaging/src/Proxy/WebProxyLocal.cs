/*
 * Runs a loopback HTTP proxy endpoint that hands every accepted client connection to an
 * IProxyClient, which reaches the target through a SOCKS proxy. For each connection, the first
 * data received is parsed as an HTTP request and the target host and port are taken from it. The
 * code then connects through the proxy client: for CONNECT it answers 200 to the local client, and
 * for any other method it forwards the cleaned request. Bytes are then relayed in both directions
 * until one direction ends. Failures become HTTP error responses to the local client and are also
 * raised through OnError. Through IWebProxy, HTTP clients are pointed at the listening port once
 * Listen has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

using Evtaria.Common.Exceptions;
using Evtaria.Common.Logging;
using Evtaria.Messaging.HTTP;
using Evtaria.Messaging.Transports;

namespace Evtaria.Messaging.Proxy
{
    /// <summary>
    ///  The local web proxy listens on a local port, forwards to the target proxy and
    ///  - based on the HTTPS Proxy RFC for the "Connect" command - will relay the traffic
    ///  back and forth between a local client and target endpoint that was forwarded by the target proxy.
    /// </summary>
    public class WebProxyLocal : IWebProxy, IDisposable
    {
        [Flags]
        public enum WebProxyLocalFlags
        {
            None = 0,
            /// <summary>
            /// Some proxies send out empty replies/acks right before sending the actual response.
            /// </summary>
            ProxyAcksBeforeResponse = 1
        }
        public CTraceLogger Logger { get; set; } = CTraceLogger.GetDefaultLogger();
        public WebProxyLocalFlags Flags { get; set; }
        /// <summary>
        /// The same timeout bounds both the wait for the first request and the whole relay. A
        /// relay's loops stop when it expires, even while traffic is still flowing.
        /// </summary>
        public TimeSpan ReceiveTimeout { get; set; } = TimeSpan.FromSeconds(30);
        /// <summary>
        /// This value is applied as the receive buffer size on the client side and on each relay
        /// source before reading.
        /// </summary>
        public int RelayBufferSize { get; set; } = 8192;
        public IProxyClient ProxyClient { get; private set; }
        public int LocalListeningPort { get; set; }
        public event EventHandler<Exception> OnError;
        public bool CommuniationDebugLogging { get; set; }

        private TransportTCP Listener { get; set; }

        public WebProxyLocal(IProxyClient proxyClient)
        {
            this.ProxyClient = proxyClient ?? throw new ArgumentNullException("proxyClient", "proxyClient must not be null");
        }

        ICredentials IWebProxy.Credentials { get; set; }

        /// <summary>
        /// Before Listen, or after Close, the destination is returned unchanged. Otherwise the
        /// proxy address uses the port actually bound, read from the listener rather than from
        /// LocalListeningPort.
        /// </summary>
        Uri IWebProxy.GetProxy(Uri destination)
        {
            if (Listener?.LocalEndPoint == null)
            {
                return destination;
            }
            else
            {
                return new UriBuilder("http", "127.0.0.1", Listener.LocalEndPoint.Port).Uri;
            }
        }

        bool IWebProxy.IsBypassed(Uri host)
        {
            return false;
        }

        /// <summary>
        /// Begins to listen at the given local ip port on the local loop back address 127.0.0.1
        /// until it is closed by the caller with ClosE()
        /// </summary>
        public void Listen()
        {
            try
            {
                this.Listener = new TransportTCP()
                {
                    Logger = this.Logger,
                    Identifier = "Listener",
                    DebugLoggingCommunicationFormat = Transport.DebugLoggingCommunicationFormats.Text,
                    LocalEndPoint = new IPEndPoint(IPAddress.Loopback, this.LocalListeningPort)
                };
                // The connection handler is attached before listening starts.
                this.Listener.OnNewConnection += Listener_OnNewConnection;
                this.Listener.BindAndListen();
                Logger.LogDebug(this, nameof(Listen), "", $"Listening for local connections at {this.Listener.LocalEndPointToString()}...");
            }
            catch
            {
                // On failure, Close disconnects any listener that was partly created and resets it
                // to null, so that GetProxy falls back to direct addresses.
                this.Close();
                throw;
            }
        }
        /// <summary>
        /// Closes the local listening transport and disconnects ("hangs up") all remaining connections to and from clients and proxies.
        /// </summary>
        public void Close()
        {
            // Close returns at once when there is no listener, so repeated calls and a Dispose
            // after Close do nothing.
            if (this.Listener == null)
            {
                return;
            }
            this.Disconnect(this.Listener);
            this.Listener.OnNewConnection -= Listener_OnNewConnection;
            this.Listener = null;
        }

        /// <summary>
        ///  Will hang up the given transport. The current contents of the sending and receiving buffers
        ///  will be discarded and not flushed.
        /// </summary>
        /// <param name="transport"></param>
        private void Disconnect(Transport transport)
        {
            // A null transport is ignored, and any exception raised while disconnecting is
            // swallowed, so cleanup paths can call this method without guarding it.
            if (transport == null)
            {
                return;
            }
            try
            {
                if (transport.RemoteEndPoint != null)
                {
                    Logger.LogDebug(this, nameof(Disconnect), "", $"Disconnecting from {transport.RemoteEndPoint}...");
                }
                else
                {
                    Logger.LogDebug(this, nameof(Disconnect), "", $"Closing local endpoint {transport.LocalEndPointToString()}...");
                }
                transport.Disconnect();
            }
            catch { }
        }

        public void Dispose()
        {
            this.Close();
        }
        /// <summary>
        /// Each accepted connection runs in its own async void handler. Every exception therefore
        /// has to be caught here, and each catch turns its exception into an HTTP error response to
        /// the local client. The request object is created before the try block so that those
        /// responses can be built even when parsing fails.
        /// </summary>
        private async void Listener_OnNewConnection(TransportTCP transportSource)
        {
            var http = new HttpRequest();
            try
            {
                transportSource.Identifier = "Source";
                byte[] data = null;
                Logger.LogDebug(this, nameof(Listener_OnNewConnection), "", $"New local client connected at {transportSource.LocalEndPointToString()}. Waiting for request...");

                using (var cancelationTokenSource = new CancellationTokenSource(this.ReceiveTimeout))
                {
                    data = await WaitFirstDataReceived(transportSource, cancelationTokenSource.Token);
                }
                // Null means nothing arrived before ReceiveTimeout expired, or an error occurred
                // while reading. The client is disconnected without any HTTP response.
                if (data == null)
                {
                    Logger.LogError(this, nameof(Listener_OnNewConnection), "", $"Local client connected at {transportSource.LocalEndPointToString()} but nothing received in time from.");
                    this.OnError?.Invoke(this, new ApplicationException($"Local client connected at {transportSource.LocalEndPointToString()} but nothing received in time from."));
                    this.Disconnect(transportSource);
                    return;
                }

                try
                {
                    http.Parse(data);
                }
                catch (Exception ex)
                {
                    Logger.LogError(this, nameof(Listener_OnNewConnection), "", $"Error parsing HTTP request: {Logger.FormatExceptionLogString(ex)}.");
                    this.OnError?.Invoke(this, ex);
                    this.SendHttpResponse(transportSource, http, HttpStatusCode.BadRequest, "Bad Request", "Parser error", true);
                    return;
                }
            
                if (!http.TryGetTargetHostAndPort(out var targetHost, out var targetPort))
                {
                    Logger.LogError(this, nameof(Listener_OnNewConnection), "", $"Bad Request received: No valid host header or request URI");
                    this.OnError?.Invoke(this, new ApplicationException("Bad Request received: No valid host header or request URI"));
                    this.SendHttpResponse(transportSource, http, HttpStatusCode.BadRequest, "Bad Request", "No valid host header or request URI", true);
                    return;
                }

                // ConnectToProxy can throw the exception types caught below. Socket errors map to
                // 504 or 502, authentication failures to 401, proxy reply codes to 502 and
                // anything else to 500.
                var proxyTransport = ConnectToProxy(transportSource, http, targetHost, targetPort);
                using (var cancelationTokenSource = new CancellationTokenSource(this.ReceiveTimeout))
                {
                    await this.StartRelay(transportSource, proxyTransport, cancelationTokenSource.Token);
                }

            }
            catch (SocketException ex)
            {
                Logger.LogError(this, nameof(Listener_OnNewConnection), "", $"Proxy connection failed: {ex.SocketErrorCode.ToString()}, {ex.Message}");
                this.OnError?.Invoke(this, ex);
                // Only a socket timeout becomes 504 Gateway Timeout; every other socket error
                // becomes 502 Bad Gateway.
                if (ex.SocketErrorCode == SocketError.TimedOut)
                {
                    this.SendHttpResponse(transportSource, http, HttpStatusCode.GatewayTimeout, "Gateway Timeout", $"Socket-Error: {ex.SocketErrorCode.ToString()}, Details: {ex.Message}", true);
                }
                else
                {
                    this.SendHttpResponse(transportSource, http, HttpStatusCode.BadGateway, "Bad Gateway", $"Socket-Error: {ex.SocketErrorCode.ToString()}, Details: {ex.Message}", true);
                }

            }
            catch (UnauthorizedAccessException ex)
            {
                Logger.LogError(this, nameof(Listener_OnNewConnection), "", $"Proxy rejects connection because of invalid credentials: {ex.Message}");
                this.OnError?.Invoke(this, ex);
                this.SendHttpResponse(transportSource, http, HttpStatusCode.Unauthorized, "Unauthorized", ex.Message, true);
            }
            catch (ProxyClientException ex)
            {
                Logger.LogError(this, nameof(Listener_OnNewConnection), "", $"Proxy rejects connection with reply code {ex.ReplyCode}: {ex.Message}");
                this.OnError?.Invoke(this, ex);
                this.SendHttpResponse(transportSource, http, HttpStatusCode.BadGateway, "Bad Gateway", $"Proxy-Reply: {ex.ReplyCode}, Details: {ex.Message}", true);
            }
            catch (Exception ex)
            {
                Logger.LogError(this, nameof(Listener_OnNewConnection), "", $"Proxy Error: {Logger.FormatExceptionLogString(ex)}");
                this.OnError?.Invoke(this, ex);
                this.SendHttpResponse(transportSource, http, HttpStatusCode.InternalServerError, "Internal Server Error", $"Details: {ex.Message}", true);
            }
        }
        /// <summary>
        /// Every response carries the proxy identification headers. When closeConnection is set, a
        /// Connection header is added and the transport is disconnected after sending. A failure is
        /// logged and swallowed, so error paths never throw from here.
        /// </summary>
        private void SendHttpResponse(Transport transport, HttpRequest http, HttpStatusCode statusCode, string reason, string message, bool closeConnection)
        {
            try
            {
                Logger.LogDebug(this, nameof(SendHttpResponse), "", $"Sending Http response {statusCode} {reason} {message}...");
                var headers = new List<string> { "Proxy-Agent: Evtaria-LocalWebProxy", "Server: Evtaria-LocalWebProxy", "X-Powered-By: Evtaria" };
                if (closeConnection)
                {
                    headers.Add("Connection: Closed");
                }
                var response = http.CreateTextResponseBytes(statusCode, reason, message, headers.ToArray());
                transport.SendData(response, this.CommuniationDebugLogging);
                if (closeConnection)
                {
                    this.Disconnect(transport);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(this, nameof(SendHttpResponse), "", $"Error sending Http response: {Logger.FormatExceptionLogString(ex)}");
            }
        }
        private Transport ConnectToProxy(Transport transportSource, HttpRequest http, string host, int port)
        {
            // The method is compared case-insensitively, so "CONNECT" and "connect" are both
            // treated as tunnel requests.
            var isConnectRequest = http.Method.Equals("Connect", StringComparison.CurrentCultureIgnoreCase);
            var transport = this.ProxyClient.Connect(host, port);
            transport.Identifier = "Target";
            transport.DebugLoggingCommunicationFormat = transportSource.DebugLoggingCommunicationFormat;
            Logger.LogDebug(this, nameof(ConnectToProxy), "", $"Connection established to Proxy {transport.RemoteEndPoint}.");

            // A Proxy-Connection: keep-alive header from the client turns on TCP keep-alive on the
            // socket to the proxy.
            if ("keep-alive".Equals(http.GetHeaderValue("Proxy-Connection"), StringComparison.CurrentCultureIgnoreCase))
            {
                transport.Socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, 1);
            }
            // For CONNECT, nothing is sent to the target yet. The client receives 200, and from
            // then on its bytes, for example a TLS handshake, are relayed untouched. Logging on
            // both sides is reduced to byte counts.
            if (isConnectRequest)
            {
                this.SendHttpResponse(transportSource, http, HttpStatusCode.OK, "Connection established", null, false);
                //dont log this to our local (source) socket anymore..
                transport.DebugLoggingCommunicationFormat = Transport.DebugLoggingCommunicationFormats.NumberOfBytes;
                transportSource.DebugLoggingCommunicationFormat = Transport.DebugLoggingCommunicationFormats.NumberOfBytes;
                return transport;
            }
            else
            {
                Logger.LogDebug(this, nameof(ConnectToProxy), "", $"Forwarding initial request...");
                //remove proxy headers
                var proxyHeaders = http.GetHeaderNames().Where(h => h.StartsWith("Proxy-", StringComparison.CurrentCultureIgnoreCase) || PROXY_HEADERS.Contains(h, StringComparer.CurrentCultureIgnoreCase));
                if (proxyHeaders.Any())
                {
                    Logger.LogDebug(this, nameof(ConnectToProxy), "", $"Removing proxy headers from request: {string.Join(", ", proxyHeaders)}...");
                    foreach (var header in proxyHeaders)
                    {
                        http.RemoveHeader(header);
                    }
                }
                var requestLine = http.RequestLine;
                // The request line is rebuilt from the method, GetRequestPath() and the HTTP
                // version. It is logged only when this changes it.
                http.SetRequestLine(http.Method, http.GetRequestPath(), http.HttpVersion);
                if (requestLine != http.RequestLine)
                {
                    Logger.LogDebug(this, nameof(ConnectToProxy), "", $"Request line changed from {requestLine} to: {http.RequestLine}...");
                }

                Logger.LogDebug(this, nameof(ConnectToProxy), "", $"Sending request...");
                // With ProxyAcksBeforeResponse set, one reply is read and discarded right after
                // sending, so that an empty acknowledgement does not reach the client through the
                // relay.
                if (this.Flags.HasFlag(WebProxyLocalFlags.ProxyAcksBeforeResponse))
                {
                    transport.SendAndReceiveData(http.ToBytes(), this.CommuniationDebugLogging);
                }
                else
                {
                    transport.SendData(http.ToBytes(), this.CommuniationDebugLogging);
                }
                return transport;
            }
        }

        /// <summary>
        /// The transport is polled every 10 ms, and only the first chunk received is returned, so
        /// the HTTP parser sees just that chunk. On cancellation or any exception the method
        /// returns null.
        /// </summary>
        private async Task<byte[]> WaitFirstDataReceived(Transport transport, CancellationToken cancelationToken)
        {
            try
            {
                transport.ReceiveDataBufferSize = this.RelayBufferSize;
                while (!cancelationToken.IsCancellationRequested)
                {
                    if (transport.HasDataToReceive())
                    {
                        return transport.ReceiveData(false).Data;
                    }
                    await Task.Delay(10);
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Two relay directions run at the same time. As soon as either one finishes, both
        /// transports are disconnected. The other direction is not awaited; it ends when its token
        /// is cancelled or when a transport call throws.
        /// </summary>
        private async Task StartRelay(Transport source, Transport target, CancellationToken cancellationToken)
        {
            await Task.Run(() =>
            {
                Logger.LogDebug(this, nameof(StartRelay), "", $"Starting bi-drectional relay between {source.LocalEndPointToString()} and {target.RemoteEndPoint}...");
                var t1 = RelayAsync(source, target, cancellationToken);
                var t2 = RelayAsync(target, source, cancellationToken);
                Task.WaitAny(t1, t2);
                this.Disconnect(source);
                this.Disconnect(target);
                Logger.LogDebug(this, nameof(StartRelay), "", $"Relay between {source.LocalEndPointToString()} and {target.RemoteEndPoint} stopped.");
            });
        }
        /// <summary>
        /// The loop ends only through cancellation or an exception, which is swallowed. An empty
        /// read is skipped, and the loop waits 10 ms whenever no data is pending.
        /// </summary>
        private async Task RelayAsync(Transport source, Transport target, CancellationToken cancelationToken)
        {
            await Task.Run(async () =>
            {
                try
                {
                    source.ReceiveDataBufferSize = this.RelayBufferSize;
                    while (!cancelationToken.IsCancellationRequested)
                    {
                        if (source.HasDataToReceive())
                        {
                            var data = source.ReceiveData(false);
                            if (data.Data?.Any() ?? false)
                            {
                                target.SendData(data.Data, this.CommuniationDebugLogging);
                            }
                        }
                        else
                        {
                            await Task.Delay(10);
                        }
                    }
                }
                catch { }
            });

        }
        /// <summary>
        /// The names are stored in upper case but are compared case-insensitively where they are
        /// used.
        /// </summary>
        static readonly string[] PROXY_HEADERS = new string[] { "CONNECTION", "KEEP-ALIVE", "PROXY-AUTHENTICATE", "PROXY-AUTHORIZATION", "TE", "TRAILER", "TRANSFER-ENCODING", "UPGRADE" };
    }
}
