/*
 * Pairs two SRTP crypto sessions built from negotiated crypto info: the sender session encrypts
 * and signs outgoing packets, and the receiver session verifies and decrypts incoming ones.
 * RTPSocket switches to SRTP as soon as a context is assigned.
 */
using Evtaria.Common.Logging;

namespace Evtaria.Messaging.RTP
{
    public class SRTPCryptoContext
    {
        /// <summary>
        /// RTPSocket uses this to parse incoming SRTP packets; it is 0 when there is no receiver
        /// session.
        /// </summary>
        public ushort MKILengthRemote
        {
            get { return (ReceiverSession != null) ? ReceiverSession.MKILength : (ushort)0; }
        }

        private SRTPCryptoSession SenderSession { get; set; }
        private SRTPCryptoSession ReceiverSession { get; set; }

        internal SRTPCryptoInfo SenderInfo
        {
            get
            {
                return (SenderSession != null) ? SenderSession.CryptoInfo : null;
            }
        }

        internal SRTPCryptoInfo ReceiverInfo
        {
            get
            {
                return (ReceiverSession != null) ? ReceiverSession.CryptoInfo : null;
            }
        }

        public SRTPCryptoContext(SRTPCryptoInfo senderInfo, SRTPCryptoInfo receiverInfo)
        {
            this.SenderSession = new SRTPCryptoSession(senderInfo);
            this.ReceiverSession = new SRTPCryptoSession(receiverInfo);
        }

        public void EncryptAndSign(SRTPPacket packet)
        {
            SenderSession.EncryptAndSign(packet);
        }

        public bool VerifyAndDecrypt(SRTPPacket packet)
        {
            return ReceiverSession.VerifyAndDecrypt(packet);
        }

        public override string ToString()
        {
            return (SenderSession != null) ? SenderSession.ToString() : "null";
        }
    }
}
