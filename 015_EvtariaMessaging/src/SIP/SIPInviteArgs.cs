/*
 * Carries the settings for placing an INVITE, including addresses, SDP body, target endpoint and
 * the transport used. The constructor fixes the transport and gives each instance a fresh Call-ID
 * with IsFocus off. CreateClientInitiatedDialog keeps it as the dialog's InviteInfo.
 */
using Evtaria.Messaging.SDP;
using Evtaria.Messaging.SIP.Messages;
using Evtaria.Messaging.Transports;
using System.Net;

namespace Evtaria.Messaging.SIP
{
	public class SIPInviteArgs
	{        
		public SIPUserAddress DestinationAddress { get; set; }
        public SIPUserAddress OriginatorAddress { get; set; }
		public bool IsFocus { get; set; }
        public CallID CallID { get; set; }
        public string ContentType { get; set; }
        public SDPPacket SDPContent { get; set; }
        public IPEndPoint RemoteEndPoint { get; set; }
        public Evtaria.Messaging.Transports.Transport Transport { get; private set; }
        public SIPUserAddress ContactUserAddress { get; set; }

		public SIPInviteArgs(Evtaria.Messaging.Transports.Transport transport)
		{
            Transport = transport;
            CallID = CallID.NewCallID();
            IsFocus = false;
		}
	}
}
