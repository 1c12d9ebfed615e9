/*
 * Wraps a TCP socket as a line-oriented text client: Connect resolves the host, opens the first
 * reachable address, wraps it in a NetworkStream and can upgrade that stream to TLS. Commands go
 * out through Send, which appends CRLF and encodes with TextEncoding. Replies come back through
 * Receive variants that read in BUFFERSIZE chunks until the peer stops sending, a read throws, or
 * a regex matches the accumulated text. The binary variants keep a raw byte copy beside the
 * decoded text so a matched region can be returned as bytes. BeginReceive is a callback path that
 * reports the whole reply through MessageResponse. Socket and Stream are the shared state that
 * every path checks and that Disconnect clears.
 */
using Evtaria.Common.Logging;
using Evtaria.Modules.EmailModule.Common;
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;

namespace Evtaria.Modules.EmailModule.Clients
{
    public class SocketClient : IDisposable
    {
        #region Constants

        /// <summary>
        /// Default receive timeout in milliseconds (five seconds), used to initialise
        /// ReceiveTimeout; blocking reads that see no data for this long throw and end the read
        /// loops below.
        /// </summary>
        protected const int RECEIVE_TIMEOUT = 5000;
        /// <summary>
        /// Size of every read chunk buffer, and also the socket send and receive buffer size set in
        /// TryGetSocket.
        /// </summary>
        protected const int BUFFERSIZE = 8192;

        /// <summary>
        /// Appended to every text command by Send, so callers pass commands without a line
        /// terminator.
        /// </summary>
        public const string NEW_LINE = "\r\n";

        #endregion
        #region Properties

        public string Host { get; private set; }
        public int Port { get; private set; }
        protected bool IsSslEnabled { get; private set; }

        private Socket Socket { get; set; }
        private Stream Stream { get; set; }

        /// <summary>
        /// True between a successful Connect and the next Disconnect, since Disconnect sets Stream
        /// back to null.
        /// </summary>
        public bool IsStreamOpened
        {
            get
            {
                return (Stream != null);
            }
        }
     
        public CTraceLogger Logger { get; set; }

        /// <summary>
        /// Used both to encode outgoing commands and to decode incoming chunks; the default is
        /// ASCII, set in the constructor.
        /// </summary>
        public Encoding TextEncoding { get; set; }
        /// <summary>
        /// Client certificates passed to AuthenticateAsClient in StartTLS; starts empty, and
        /// callers add to the collection before connecting.
        /// </summary>
        public X509CertificateCollection Certificates { get; private set; }
        /// <summary>
        /// Backing field for ReceiveTimeout, kept separately so a timeout set before Connect is
        /// applied when the socket is created.
        /// </summary>
        TimeSpan m_tsReceiveTimeout = TimeSpan.FromMilliseconds(RECEIVE_TIMEOUT);
        public TimeSpan ReceiveTimeout
        {
            get { return m_tsReceiveTimeout; }
            // Pushes the new value into the live socket and stream as well, so changing it
            // mid-session affects the next read; a value set while disconnected is picked up in
            // TryGetSocket.
            set 
            {
                m_tsReceiveTimeout = value;
                if (Socket != null)
                {
                    Socket.ReceiveTimeout = (int)value.TotalMilliseconds;
                }
                if (Stream != null)
                {
                    Stream.ReadTimeout = (int)value.TotalMilliseconds;
                }
            }
        }

        #endregion
        #region Events

        /// <summary>
        /// Raised only from ReceiveCallback, once per BeginReceive, with the full text gathered
        /// over one or more chained reads, or with a message when the next read cannot start.
        /// </summary>
        public event EventHandler<MessageResponseEventArgs> MessageResponse;

        public class MessageResponseEventArgs : EventArgs
        {
            public string Text { get; private set; }
            
            public MessageResponseEventArgs(string text)
            {
                Text = text;
            }
        }

        /// <summary>
        /// Reads the delegate once and invokes it synchronously on the calling thread, which for
        /// ReceiveCallback is the thread that completes the asynchronous read.
        /// </summary>
        protected void OnMessageResponse(MessageResponseEventArgs e)
        {
            if (MessageResponse != null) MessageResponse(this, e);
        }

        #endregion

        /// <summary>
        /// Sets ASCII encoding and an empty certificate collection; no connection is made until
        /// Connect.
        /// </summary>
        public SocketClient()
        {
            Logger = CTraceLogger.CreateNewDefaultLogger();
            
            TextEncoding = Encoding.ASCII;
            Certificates = new X509CertificateCollection();
        }

        /// <summary>
        /// Finalizer routes to Dispose, which closes the stream and socket if they are still open.
        /// </summary>
        ~SocketClient()
        {
            Dispose();
        }

        #region Connect & Start TLS

        #region Acquire Socket

        /// <summary>
        /// Resolves Host and returns the first socket that connects. A host that parses as an IP
        /// literal is tried directly; if that fails it falls through to DNS and tries each returned
        /// address in order. If every address throws, the last exception is rethrown; if DNS itself
        /// fails, null is returned, which Connect turns into a SocketException.
        /// </summary>
        protected Socket GetSocket()
        {
            Socket socket = null;
            IPHostEntry ipHostEntry = null;
            IPAddress ipAddress = null;
            Exception exceptionToRethrow = null;

            if (IPAddress.TryParse(this.Host, out ipAddress))
            {
                // given host is already an IP address
                Logger.LogDebug(this, nameof(GetSocket), "", "Given host is already an IP address: {0}. Trying to connect...\r\n", this.Host);
                try
                {
                    socket = TryGetSocket(ipAddress);
                    if (socket != null)
                    {
                        Logger.LogDebug(this, nameof(GetSocket), "", "Socket connected at {0}:{1}.\r\n", ipAddress, this.Port);
                        return socket;
                    }
                }
                catch (Exception exc)
                {
                    Logger.LogError(this,nameof(GetSocket),  "","Error connecting to {0}:{1}: {2}\r\n",ipAddress, this.Port, Logger.FormatExceptionLogString(exc));
                    exceptionToRethrow = exc;
                }
            }

            Logger.LogDebug(this, nameof(GetSocket), "", "Loading Host entry for {0}.\r\n", this.Host);
            // GetHostEntry swallows resolution errors and returns null, so this path never throws
            // on DNS failure.
            ipHostEntry = this.GetHostEntry();
            if (ipHostEntry != null)
            {
                Logger.LogDebug(this, nameof(GetSocket), "", "{0} IP addresses found.\r\n", ipHostEntry.AddressList.Length);
                foreach (IPAddress ipAdd in ipHostEntry.AddressList)
                {
                    Logger.LogDebug(this, nameof(GetSocket), "", "Connecting to {0}:{1}....\r\n", ipAdd, this.Port);
                    try
                    {
                        socket = TryGetSocket(ipAdd);
                        if (socket != null)
                        {
                            Logger.LogDebug(this, nameof(GetSocket), "", "Socket connected at {0}:{1}.\r\n", ipAdd, this.Port);
                            return socket;
                        }
                    }
                    catch (Exception exc)
                    {
                        Logger.LogError(this, nameof(GetSocket), "", "Error connecting to {0}:{1}: {2}\r\n", ipAdd, this.Port, Logger.FormatExceptionLogString(exc));
                        exceptionToRethrow = exc;
                    }
                }
                // Only the exception from the last failing address survives, because each catch
                // overwrites exceptionToRethrow.
                if (exceptionToRethrow != null) throw exceptionToRethrow;

            }
            return socket;
        }


        /// <summary>
        /// Socket.Connect throws on failure, so a returned socket is connected; timeout and buffer
        /// sizes are applied only after the connection succeeds.
        /// </summary>
        Socket TryGetSocket(IPAddress address)
        {
            IPEndPoint ipEndPoint = new IPEndPoint(address, this.Port);
            Socket socket = null;
            try
            {
                socket = new Socket(ipEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                socket.Connect(ipEndPoint);
                if (socket.Connected)
                {
                    socket.ReceiveTimeout = (int)this.ReceiveTimeout.TotalMilliseconds;
                    socket.SendBufferSize = BUFFERSIZE;
                    socket.ReceiveBufferSize = BUFFERSIZE;
                }
            }
            catch
            {
                throw;
            }
            return socket;
        }

        /// <summary>
        /// Returns null instead of throwing on any resolution error, leaving GetSocket to treat it
        /// as no addresses.
        /// </summary>
        private IPHostEntry GetHostEntry()
        {
            try
            {
                return Dns.GetHostEntry(this.Host);
            }
            catch
            {
            }
            return null;
        }

        #endregion

        /// <summary>
        /// Plain connection without TLS.
        /// </summary>
        public void Connect(string host, int port)
        {
            this.Connect(host, port, false);
        }

        /// <summary>
        /// True maps to TLS 1.2 or 1.3 negotiated at once; false maps to SslProtocols.None, which
        /// means no TLS in the three-argument overload.
        /// </summary>
        public void Connect(string host, int port, bool bUseSSL)
        {
            this.Connect(host, port, bUseSSL ? SslProtocols.Tls12 | SslProtocols.Tls13 : SslProtocols.None);
        }

        /// <summary>
        /// Records host and port, acquires a socket if none is held, wraps it in a NetworkStream,
        /// and starts TLS unless the protocol is None. An already held socket is kept, so a second
        /// call reuses it and only builds a new stream. Any failure disconnects before rethrowing,
        /// leaving Socket and Stream null.
        /// </summary>
        public void Connect(string host, int port, SslProtocols sslProtocol)
        {
            this.Host = host;
            this.Port = port;
            try
            {
                if (this.Socket == null)
                {
                    this.Socket = this.GetSocket();
                }
                if (this.Socket != null)
                {
                    NetworkStream ntwStream = new NetworkStream(this.Socket);
                    this.Stream = ntwStream;
                    if (sslProtocol != SslProtocols.None)
                    {
                        this.StartTLS(sslProtocol);
                    }
                }
                else
                {
                    // Reached when GetSocket returned null, for example after a DNS failure.
                    throw new SocketException((int)SocketError.SocketError);
                }
            }
            catch
            {
                this.Disconnect();
                throw;
            }
        }

        /// <summary>
        /// Upgrades an already connected plain stream, for protocols that switch to TLS after a
        /// command; call it after Connect with SslProtocols.None and after sending the upgrade
        /// command.
        /// </summary>
        public void StartTLS()
        {
            this.StartTLS(SslProtocols.Tls12 | SslProtocols.Tls13);
        }

        /// <summary>
        /// Does nothing if the stream is already an SslStream, so calling it twice or after a TLS
        /// Connect is harmless. Otherwise wraps the current stream, authenticates as client against
        /// Host with Certificates and no revocation check, and replaces Stream. Failure disconnects
        /// and rethrows.
        /// </summary>
        public void StartTLS(SslProtocols sslProtocol)
        {
            try
            {
                if (this.Stream is SslStream)
                {
                    return;
                }
                // The true argument leaves the inner NetworkStream open when the SslStream is
                // disposed; Disconnect closes the socket separately.
                SslStream slStream = new SslStream(this.Stream, true, new RemoteCertificateValidationCallback(DefaultRemoteCertificateValidationCallback));
                slStream.AuthenticateAsClient(this.Host, this.Certificates, sslProtocol, false);
                if (!slStream.IsAuthenticated)
                {
                    throw new SocketException((int)SocketError.AccessDenied);
                }
                this.Stream = slStream;
            }
            catch
            {
                this.Disconnect();
                throw;
            }
        }

        /// <summary>
        /// Accepts the server certificate only when the platform reports no name, chain or
        /// availability errors.
        /// </summary>
        static bool DefaultRemoteCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        #endregion
        #region Send & Receive

        /// <summary>
        /// Sends a command and starts an asynchronous read whose result arrives through
        /// MessageResponse instead of a return value.
        /// </summary>
        public void SendReceiveAsync(string command)
        {
            this.SendReceiveAsync(command, false);
        }
        public void SendReceiveAsync(string command, bool bPreventLogging)
        {
            this.Send(command, bPreventLogging);
            this.BeginReceive();
        }

        public string SendReceive(string command)
        {
            return this.SendReceive(command, false);
        }
        /// <summary>
        /// Sends then blocks in the plain Receive, which returns only when the peer stops sending
        /// or a read times out.
        /// </summary>
        public string SendReceive(string command, bool bPreventLogging)
        {
            this.Send(command, bPreventLogging);
            return this.Receive();
        }

        public Match SendReceive(string command, Regex regEx)
        {
            return this.SendReceive(command, regEx, false);
        }

        /// <summary>
        /// Sends then blocks until the accumulated reply matches regEx, the peer closes, or a read
        /// fails.
        /// </summary>
        public Match SendReceive(string command, Regex regEx, bool bPreventLogging)
        {
            this.Send(command, bPreventLogging);
            return this.Receive(regEx);
        }

        /// <summary>
        /// The binary overloads always log the command, since they call Send without the
        /// prevent-logging flag.
        /// </summary>
        public Match SendReceive(string command, Regex regEx, int nRegExGroupForBinaryResult, out byte[] bytesResult)
        {
            this.Send(command);
            return this.Receive(regEx, nRegExGroupForBinaryResult, out bytesResult);
        }

        public Match SendReceive(string command, Regex regExBeforeContent, Regex regExAfterContent, out byte[] bytesResult)
        {
            this.Send(command);
            return this.Receive(regExBeforeContent, regExAfterContent, out bytesResult);
        }

        public Match SendReceive(string command, Regex regEx, string strRegExGroupForBinaryResult, out byte[] bytesResult)
        {
            this.Send(command);
            return this.Receive(regEx, strRegExGroupForBinaryResult, out bytesResult);
        }

        public void Send(string command)
        {
            this.Send(command, false);
        }
        /// <summary>
        /// Setting bPreventLogging keeps the command text out of the debug log; the bytes are sent
        /// either way.
        /// </summary>
        public void Send(string command, bool bPreventLogging)
        {
            if (!bPreventLogging && Logger.IsDebugLogging) Logger.LogDebug(this, "Send", "", "Sending data:\r\n" + command);
            // With the default ASCII encoding, characters outside ASCII are encoded as question
            // marks.
            this.Send(this.TextEncoding.GetBytes(command + NEW_LINE));
        }
        /// <summary>
        /// Silently drops the bytes when no socket is held or the stream is not writable; no error
        /// reaches the caller.
        /// </summary>
        protected void Send(byte[] bytes)
        {
            if (this.Socket == null)
            {
                return;
            }
            if (this.Stream.CanWrite)
            {
                this.Stream.Write(bytes, 0, bytes.Length);
            }
        }

        /// <summary>
        /// Reads chunks until Read returns 0 or throws, so with an open connection it normally
        /// returns only after ReceiveTimeout expires with no new data, for example about five
        /// seconds by default. Returns null when not connected.
        /// </summary>
        public string Receive()
        {
            if ((this.Socket != null) && (this.Stream != null) && this.Stream.CanRead)
            {

                byte[] buffer = new byte[BUFFERSIZE];
                StringBuilder strbuildRead = new StringBuilder();
                int bytesread = 0;
                do
                {
                    try
                    {
                        bytesread = this.Stream.Read(buffer, 0, buffer.Length);
                        // Each chunk is decoded on its own, so a multi-byte character split across
                        // two reads would decode incorrectly with a multi-byte encoding; ASCII is
                        // unaffected.
                        strbuildRead.Append(this.TextEncoding.GetString(buffer, 0, bytesread));
                    }
                    catch
                    {
                        // A timeout or closed stream ends the loop and returns whatever text was
                        // collected so far.
                        break;
                    }

                }
                while (bytesread > 0);

                string strRead = strbuildRead.ToString();
                // Null characters are removed only from the logged copy; the returned string keeps
                // them.
                if (Logger.IsDebugLogging) Logger.LogDebug(this, "Receive", "", "Data received:\r\n" + strRead.Replace("\0", ""));
                return strRead;
            }

            Logger.LogWarn(this, "Receive", "", "Socket invalid.");
            return null;
        }

        /// <summary>
        /// Reruns regEx over the whole accumulated text after every chunk and stops at the first
        /// successful match. Returns null if the first read throws, a failed Match if data arrived
        /// but never matched, or null when not connected.
        /// </summary>
        public Match Receive(Regex regEx)
        {

            Match result = null;

            if ((this.Socket != null) && (this.Stream != null) && this.Stream.CanRead)
            {
                byte[] buffer = new byte[BUFFERSIZE];
                string accString = "";
                int bytesread = 0;
                do
                {
                    try
                    {
                        bytesread = this.Stream.Read(buffer, 0, buffer.Length);
                        
                        accString += this.TextEncoding.GetString(buffer, 0, bytesread);
                        result = regEx.Match(accString);
                        if (result.Success) break;
                    }
                    catch (IOException)
                    {
                        break;
                    }
                    catch (Exception)
                    {
                        break;
                    }
                }
                while (bytesread > 0);

                // Chooses a debug log for a match, a warning showing the unmatched text, or a
                // warning that nothing arrived before the timeout.
                if (result != null && result.Success)
                {
                    if (Logger.IsDebugLogging) Logger.LogDebug(this, "Receive", "", "Matching data received:\r\n" + accString.Replace("\0", ""));
                }
                else if (!string.IsNullOrEmpty(accString))
                {
                    Logger.LogWarn(this, "Receive", "", "Unexpected data received:" + accString.Replace("\0", ""));
                }
                else
                {
                    Logger.LogWarn(this, "Receive", "", "No data received in time.");

                }

                return result;

            }
            Logger.LogWarn(this, "Receive", "", "Socket invalid.");

            return result;
        }

        /// <summary>
        /// Converts the named group to its number and delegates to the numeric overload.
        /// </summary>
        public Match Receive(Regex regEx, string strRegExGroupForBinaryResult, out byte[] bytesResult)
        {
            int nRegExGroupForBinaryResult = regEx.GroupNumberFromName(strRegExGroupForBinaryResult);
            return this.Receive(regEx, nRegExGroupForBinaryResult, out bytesResult);
        }

        /// <summary>
        /// Like Receive(Regex) but also copies the raw bytes of one regex group into bytesResult.
        /// The group's character index in the decoded text is used as a byte offset in the raw
        /// copy, which lines up when each character is one byte, as with the default ASCII.
        /// bytesResult stays null unless the match succeeds with enough groups.
        /// </summary>
        public Match Receive(Regex regEx, int nRegExGroupForBinaryResult, out byte[] bytesResult)
        {

            Match result = null;
            bytesResult = null;

            if ((this.Socket != null) && (this.Stream != null) && this.Stream.CanRead)
            {
                byte[] buffer = new byte[BUFFERSIZE];
                string accString = "";
                using (MemoryStream accMS = new MemoryStream())
                {
                    int bytesread = 0;
                    do
                    {
                        try
                        {
                            bytesread = this.Stream.Read(buffer, 0, buffer.Length);
                            accMS.Write(buffer, 0, bytesread);
                            accString += this.TextEncoding.GetString(buffer, 0, bytesread);
                            result = regEx.Match(accString);
                            // Example: group 1 matched at index 12 with length 100, so bytes 12
                            // through 111 of the raw stream copy become bytesResult.
                            if (result.Success && result.Groups.Count > nRegExGroupForBinaryResult)
                            {
                                Group group = result.Groups[nRegExGroupForBinaryResult];
                                bytesResult = new byte[group.Length];
                                accMS.Position = group.Index;
                                accMS.Read(bytesResult, 0, group.Length);
                                break;
                            }
                        }
                        catch (IOException)
                        {
                            break;
                        }
                        catch (Exception)
                        {
                            break;
                        }
                    }
                    while (bytesread > 0);

                    if (result != null && result.Success)
                    {
                        if (Logger.IsDebugLogging) Logger.LogDebug(this, "Receive", "", "Matching data received:\r\n" + accString.Replace("\0", ""));
                    }
                    else if (!string.IsNullOrEmpty(accString))
                    {
                        Logger.LogWarn(this, "Receive", "", "Unexpected data received:\r\n" + accString.Replace("\0", ""));
                    }
                    else
                    {
                        Logger.LogWarn(this, "Receive", "", "No data received in time.");

                    }

                    return result;
                }

            }
            Logger.LogWarn(this, "Receive", "", "Socket invalid.");

            return result;
        }

        /// <summary>
        /// Returns the raw bytes between a match of regExBeforeContent and the next match of
        /// regExAfterContent. The first phase searches the whole text for the start marker; once
        /// found, the second phase keeps only a short tail of the text to look for the end marker
        /// while the byte copy keeps growing. Returns a failed Match when the start was found but
        /// the end never came, otherwise the start match.
        /// </summary>
        public Match Receive(Regex regExBeforeContent, Regex regExAfterContent, out byte[] bytesResult)
        {

           Match resultBefore = null;
           Match resultAfter = null;
            bytesResult = null;

            if ((this.Socket != null) && (this.Stream != null) && this.Stream.CanRead)
            {
                byte[] buffer = new byte[BUFFERSIZE];
                string accString = "";
                using (MemoryStream accMS = new MemoryStream())
                {
                    // Byte offset in accMS where the content begins, equal to the end of the start
                    // marker; like the group overload, this assumes one character per byte.
                    int posInAccMs = 0;
                    int bytesread = 0;
                    bool bBeforeContentScanDone = false;
                    do
                    {
                        try
                        {
                            bytesread = this.Stream.Read(buffer, 0, buffer.Length);
                            accString += this.TextEncoding.GetString(buffer, 0, bytesread);
                            accMS.Write(buffer, 0, bytesread);
                            if (!bBeforeContentScanDone)
                            {
                                resultBefore = regExBeforeContent.Match(accString);
                                if (resultBefore.Success)
                                {
                                    // Example: start marker at index 10 with length 5 gives
                                    // posInAccMs 15; an end marker at 40 makes the content 25
                                    // bytes from offset 15.
                                    posInAccMs = resultBefore.Index + resultBefore.Length;
                                    resultAfter = regExAfterContent.Match(accString, posInAccMs, accString.Length - posInAccMs);
                                    // An end marker found directly at posInAccMs (empty content)
                                    // does not count here, so the scan switches to the tail phase
                                    // and keeps reading.
                                    if (resultAfter.Success && resultAfter.Index > posInAccMs)
                                    {
                                        int byteslength = resultAfter.Index - posInAccMs;
                                        bytesResult = new byte[byteslength];
                                        accMS.Position = posInAccMs;
                                        accMS.Read(bytesResult, 0, byteslength);
                                        break;
                                    }
                                    else
                                    {
                                        // From now on the start marker is not searched again; only
                                        // the end marker is looked for.
                                        bBeforeContentScanDone = true;
                                    }
                                }
                            }
                            else
                            {
                                // accMS.Length minus accString.Length is where the kept tail
                                // starts in the byte stream, so subtracting it converts posInAccMs
                                // into a tail index, clamped to 0 once the tail lies past the
                                // content start. Example: 20000 bytes read, 40 characters kept,
                                // gives offset 19960; posInAccMs 15 maps to startAt 0.
                                int startAt = Math.Max(0, posInAccMs - ((int)accMS.Length - accString.Length));
                                resultAfter = regExAfterContent.Match(accString, startAt, accString.Length - startAt);
                                if (resultAfter.Success)
                                {
                                    // Turns the end match's tail index back into a stream offset
                                    // and subtracts the content start. Example: offset 19960,
                                    // match at tail index 8, content start 15 gives 19953 bytes.
                                    int byteslength = (int)accMS.Length - accString.Length + resultAfter.Index - posInAccMs;
                                    bytesResult = new byte[byteslength];
                                    accMS.Position = posInAccMs;
                                    accMS.Read(bytesResult, 0, byteslength);
                                    break;
                                }
                                else if (accString.Length > regExAfterContent.ToString().Length * 2)
                                {
                                    accString = accString.Substring(accString.Length - (regExAfterContent.ToString().Length * 2));
                                }
                            }
                        }
                        catch (IOException)
                        {
                            break;
                        }
                        catch (Exception)
                        {
                            break;
                        }
                    }
                    while (bytesread > 0);

                    // bytesResult is set only when both markers matched, so the warning branches
                    // depend on whether that copy was made.
                    if (resultBefore != null && resultBefore.Success && resultAfter != null && resultAfter.Success)
                    {
                        if (Logger.IsDebugLogging) Logger.LogDebug(this, "Receive", "", "Matching data received:\r\n" + this.TextEncoding.GetString(bytesResult).Replace("\0", ""));
                    }
                    else if (bytesResult == null)
                    {
                        Logger.LogWarn(this, "Receive", "", "No data received in time.");

                    }
                    else
                    {
                        Logger.LogWarn(this, "Receive", "", "Unexpected data received:\r\n" + this.TextEncoding.GetString(bytesResult).Replace("\0", ""));

                    }


                    // Returning the failed end match lets callers see Success false even though
                    // the start marker matched.
                    if (resultBefore != null && resultBefore.Success && !resultAfter.Success) return resultAfter;

                    return resultBefore;
                }
            }
            Logger.LogWarn(this, "Receive", "", "Socket invalid.");
            return resultBefore;

        }


        /// <summary>
        /// Starts one asynchronous read whose state object carries the buffer, the stream it was
        /// issued on and the text gathered so far; returns at once, and the reply arrives later
        /// through MessageResponse.
        /// </summary>
        public void BeginReceive()
        {
            if (this.Socket == null)
            {
                return;
            }
            byte[] byteArray = new byte[BUFFERSIZE];
            this.Stream.BeginRead(byteArray, 0, byteArray.Length, new AsyncCallback(this.ReceiveCallback), new AsyncInfo(byteArray, this.Stream));
        }
        /// <summary>
        /// Appends each chunk to the shared state. A completely filled buffer is taken as a sign of
        /// more data and chains another read with a fresh buffer; a shorter read ends the reply and
        /// raises MessageResponse with all text gathered. Exceptions are logged, not rethrown, so
        /// on error no event is raised.
        /// </summary>
        protected void ReceiveCallback(IAsyncResult result)
        {
            try
            {
                AsyncInfo asyncInfo = result.AsyncState as AsyncInfo;
                // A Disconnect while the read was pending leaves the callback with nothing to do
                // and no event.
                if (this.Socket == null)
                {
                    return;
                }
                int bytesread = 0;
                    // EndRead is called on the stream the read was started on, even if Stream has
                    // since been replaced by a TLS wrapper.
                    bytesread = asyncInfo.OriginalStream.EndRead(result);
                    string chunkstring = this.TextEncoding.GetString(asyncInfo.ByteArray, 0, bytesread);
                    asyncInfo.AppendData(chunkstring);
                    // Example: 8192 bytes read fills the buffer, so another read is chained; 300
                    // bytes would end the reply here.
                    if (bytesread == asyncInfo.ByteArray.Length)
                    {
                        try
                        {
                            byte[] buffer = new byte[BUFFERSIZE];
                            asyncInfo.ByteArray = buffer;
                            asyncInfo.OriginalStream.BeginRead(asyncInfo.ByteArray, 0, asyncInfo.ByteArray.Length, new AsyncCallback(this.ReceiveCallback), asyncInfo);
                        }
                        catch (IOException)
                        {
                            MessageResponseEventArgs args = new MessageResponseEventArgs("Unable to start next read.");
                            OnMessageResponse(args);
                        }
                    }
                    else
                    {
                        if (Logger.IsDebugLogging) Logger.LogDebug(this, "ReceiveCallback", "", "Data received:\r\n" + asyncInfo.Data.Replace("\0", ""));
                        MessageResponseEventArgs args = new MessageResponseEventArgs(asyncInfo.Data);
                        OnMessageResponse(args);
                    }
                
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }

        }

        #endregion
        #region Close Socket

        /// <summary>
        /// Same as Disconnect, so the object can be reused after a new Connect.
        /// </summary>
        public void Dispose()
        {
            this.Disconnect();
        }

        /// <summary>
        /// Closes and disposes the stream and then the socket, ignoring any errors from either, and
        /// nulls both fields. Safe to call repeatedly since each step is skipped once its field is
        /// null.
        /// </summary>
        public void Disconnect()
        {
            if (this.Stream != null)
            {
                try { this.Stream.Close(); }
                catch { }
                try { this.Stream.Dispose(); }
                catch { }
                this.Stream = null;
            }
            if (this.Socket != null)
            {
                try { this.Socket.Close(); }
                catch { }
                try { this.Socket.Dispose(); }
                catch { }
                this.Socket = null;
            }
        }

        #endregion
    }
}
