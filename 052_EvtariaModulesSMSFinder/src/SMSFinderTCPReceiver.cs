/*
 * Receives SMS pushes from the gateway over TCP. Each read buffer is decoded as ASCII, parsed into
 * an SMSFinderTCPReceivedMessage and passed to TCPMessageReceived subscribers. Each reply written
 * back is the OKResponse text, which is "OK\n" unless changed.
 */
using System.Text;
using System.Net.Sockets;
using Evtaria.Xml;

namespace Evtaria.Modules.SMSFinder
{
    public class SMSFinderTCPReceiver : TcpReceiver<SMSFinderModuleMain, SMSFinderSubService>
    {
        private string m_strOKResponse = "OK\n";
        
        public string OKResponse
        {
            get { return m_strOKResponse; }
            set { m_strOKResponse = value; }
        }

        public delegate void TCPMessageReceivedDelegate(SMSFinderTCPReceivedMessage message);

        public event TCPMessageReceivedDelegate TCPMessageReceived;

        public SMSFinderTCPReceiver(SMSFinderSubService subService)
            : base(subService)
        {            
        }

        protected override void ReadRequest(byte[] readBuffer, int iBufferSize)
        {
            string strMessage = System.Text.Encoding.ASCII.GetString(readBuffer, 0, iBufferSize);

            LogDebugFormat("Content received: \r\n{0}", strMessage);

            string strError;
            SMSFinderTCPReceivedMessage receivedMessage = SMSFinderTCPReceivedMessage.Parse(strMessage, out strError);
            // A parse error is logged, but a non-null result from the exception path is still
            // raised as an event with only its body filled.
            if (strError != null) LogError(strError);

            if (receivedMessage != null && TCPMessageReceived != null)
            {
                TCPMessageReceived(receivedMessage);
            }
        }

        protected override void WriteResponse(NetworkStream ns)
        {
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(OKResponse);
            ns.Write(bytes, 0, bytes.Length);
        }
    }
}
