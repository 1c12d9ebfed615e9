/*
 * Implements a connectionless UDP transport over one socket. Bind creates and binds the socket;
 * when Quality of Service settings exist it tries a QoS socket first and falls back to a plain
 * datagram socket on any failure. Connect does nothing, and IsConnected only reports whether the
 * socket is bound. HasSocketDataToReceive polls without waiting, and ReceiveDataFromSocket reads
 * one datagram per call, together with its sender. Disconnect closes and clears the socket, so
 * Bind must run again before further use.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Evtaria.Common.Logging;
using Evtaria.Common.Conversion;

namespace Evtaria.Messaging.Transports
{
    /// <summary>
    /// Class that contains implementation for an UDP Transport.
    /// </summary>
    public class TransportUDP : Evtaria.Messaging.Transports.Transport
    {
        /// <summary>
        /// Null until Bind, and null again after Disconnect.
        /// </summary>
        private Socket m_Socket = null;

        public override Socket Socket
        {
            get { return m_Socket; }
        }

        public override void SendData(byte[] byteData)
        {
            SendDataTo(this.RemoteEndPoint, byteData);
        }

        /// <summary>
        /// Each send names its target, so one bound socket can reach any endpoint; SendData targets
        /// RemoteEndPoint.
        /// </summary>
        public override void SendDataTo(IPEndPoint epRemote, byte[] byteData)
        {
            Socket.SendTo(byteData, epRemote);
        }

        public override void Bind()
        {
            // A repeated Bind drops the old socket first. A failure while closing it is ignored so
            // that a new socket can still be made.
            if (m_Socket != null)
            {
                try
                {
                    Disconnect();
                }
                catch
                {
                    //lets try to create a new one
                }
            }

            // With no local endpoint set, any IPv4 address and port 0 are used, which lets the
            // operating system pick a free port.
            if (this. LocalEndPoint == null)
                this.LocalEndPoint = new IPEndPoint(IPAddress.Any, 0);

            if (QualityOfService != null)
            {
                string strAddress = this.LocalEndPoint.ToString();

                try
                {
                    m_Socket = Evtaria.Messaging.Transports.QualityOfService.CreateQOSSocket
                        (this.IPAddressFamily, SocketType.Dgram, ProtocolType.Udp);
                    Logger.LogInfo(this, "Bind", this.ToString(), "UDP Socket " + strAddress + " with Quality of Service support created. Binding socket...");

                    m_Socket.Bind(LocalEndPoint);
                 
                    Logger.LogInfo(this, "Bind", this.ToString(), "UDP Socket " + strAddress + " with Quality of Service support bound. Setting Quality of Service properties: " + QualityOfService.ToHex()+ "...");

                    Evtaria.Messaging.Transports.QualityOfService
                        .SetToSocket(m_Socket, QualityOfService);

                    Logger.LogInfo(this, "Bind", this.ToString(), "Quality of Service properties successfully set.");
                }
                catch (Exception ex)
                {
                    Logger.LogWarn(this, "Bind", this.ToString(), "Cannot enable Quality of Service support for UDP socket " + strAddress + ". Creating normal socket without Quality of Service...");
                    Logger.LogWarn(this, "Bind", this.ToString(), Logger.FormatExceptionLogString(ex));

                    try
                    {
                        // The partly set up QoS socket is closed and nulled so that the
                        // plain-socket branch below runs.
                        if (m_Socket != null)
                            m_Socket.Close();
                    }
                    catch { }

                    m_Socket = null;
                }
            }

            if (m_Socket == null)
            {
                m_Socket = new Socket(IPAddressFamily, SocketType.Dgram, ProtocolType.Udp);
                Socket.Bind(LocalEndPoint);
            }
        }

        
        public override void Connect()
        {
            // Ignore...we are connectionless.
        }

        public override bool IsConnected
        {
            get
            {
                // Being bound counts as connected, because UDP keeps no connection state.
                return (Socket == null ? false : Socket.IsBound);
            }
        }

        public override void Disconnect()
        {
            if (Socket == null)
                return;

            // The warning only notes a socket that is neither connected nor bound; the socket is
            // still closed and cleared either way.
            if (Socket.Connected == false && Socket.IsBound == false)
                Logger.LogWarn(this, "Disconnect", this.ToString(), "Socket already disconnected");
            else
                Logger.LogInfo(this, "Disconnect", this.ToString(), "Disconnecting Socket...");

            try
            {
                Socket.Close();
            }
            catch { }
            m_Socket = null;
        }

        protected override bool HasSocketDataToReceive()
        {
            // A zero timeout makes Poll return at once instead of waiting for data.
            return Socket == null ? false : Socket.Poll(0, SelectMode.SelectRead);
        }

        /// <summary>
        /// Reads exactly one datagram. A datagram longer than the buffer is cut to the buffer
        /// size. Example: buffer 1024, a datagram of 1224 bytes gives 1024 bytes. The sender
        /// is returned in remoteEndPoint.
        /// </summary>
        protected override ReceivedDataArgs ReceiveDataFromSocket()
        {
            Socket socket = Socket;
            // The timeout is applied on every call, so a changed ReceiveTimeout takes effect on
            // the next receive. A timeout surfaces as a SocketException from ReceiveDatagram.
            socket.ReceiveTimeout = (int)ReceiveTimeout.TotalMilliseconds;
            int nReceiveDataBufferSize = ReceiveDataBufferSize;
            byte[] bytReceiveData = new byte[0];
            byte[] bytPartitialReceivedData = new byte[nReceiveDataBufferSize];
            EndPoint remoteEndPoint = new IPEndPoint(IPAddress.Any, 0);
            int nReceived = ReceiveDatagram(Socket, bytPartitialReceivedData, ref remoteEndPoint);
            // A zero-byte datagram leaves Data as an empty array. Otherwise the array grows from 0
            // to nReceived and is filled from offset 0; for example, 300 received bytes give a
            // 300-byte Data.
            if (nReceived > 0)
            {
                Array.Resize<byte>(ref bytReceiveData, bytReceiveData.Length + nReceived);
                Array.Copy(bytPartitialReceivedData, 0, bytReceiveData, bytReceiveData.Length - nReceived, nReceived);
            }

            return new ReceivedDataArgs() { EndPoint = remoteEndPoint, Transport = this, Data = bytReceiveData };
        }

        private static int ReceiveDatagram(Socket socket, byte[] buffer, ref EndPoint remoteEndPoint)
        {
            try
            {
                // ReceiveFrom waits for one datagram or the timeout and overwrites remoteEndPoint
                // with the sender's address.
                return socket.ReceiveFrom(buffer, ref remoteEndPoint);
            }
            catch (SocketException ex)
            {
                // The buffer holds the first part of a datagram that was too long for it.
                if (ex.SocketErrorCode != SocketError.MessageSize)
                    throw;
                // Only MessageSize is turned into a result, reported as a full buffer; timeouts
                // and every other socket error reach the caller.
                return buffer.Length;
            }
        }
	}
}
