/*
 * Pairs an RTPHeader with payload bytes. Parse splits a raw datagram with RTPHeader.Parse and
 * copies everything after the header as payload; ToBytes appends the payload to the serialized
 * header. PacketSent raises OnRTPPacketSent for subscribers.
 */
using System;

namespace Evtaria.Messaging.RTP
{
    /// <summary>
    /// 
    /// 
    //  +---------------+
    //  |0|1|2|3|4|5|6|7|
    //  +-+-+-+-+-+-+-+-+
    //  |M|    PT       |   PT = payload type (z.B 100 = GSM)
    //  +-+-+-+-+-+-+-+-+
    //
    //  +------------------+
    //  |0|1|2|3|4|5|6|7|8|9|
    //  +-+-+-+-+-+-+-+-+-+-+
    //  |EVENT             |
    //  +-+-+-+-+-+-+-+-+-+-+
    //  |E|R| VOLUME         |
    //  +-+-+-+-+-+-+-+-+-+-+
    //  |DURATION           |
    //  |                   |
    //  +-+-+-+-+-+-+-+-+-+
    /// 
    /// </summary>
    public class RTPPacket 
    {       
        public RTPHeader Header { get; set; }

        public byte[] Payload { get; set; }

        #region Events
        public virtual event OnPacketSentDelegate OnRTPPacketSent;

        public delegate void OnPacketSentDelegate(RTPPacket packet);

        #endregion

        public RTPPacket()
        {

        }

        public RTPPacket(RTPHeader header, byte[] payload)
        { 
            Header = header;
            Payload = payload;
        }

        /// <summary>
        /// Returns a separate array, so a sender can hand out a copy of the payload instead of this
        /// packet's own array.
        /// </summary>
        public byte[] ClonePayload()
        {
            byte[] payload = new byte[this.Payload.Length];
            System.Buffer.BlockCopy(this.Payload, 0, payload, 0, this.Payload.Length);
            return payload;
        }


        public static RTPPacket Parse(byte[] byteData)
        {
            int nOffset = 0;
            RTPHeader header = RTPHeader.Parse(byteData, out nOffset);
            // Everything after the header counts as payload; a 172-byte datagram with a 12-byte
            // header yields 160 payload bytes.
            int nPayloadLength = byteData.Length - nOffset;
            byte[] payload = new byte[nPayloadLength];
            System.Buffer.BlockCopy(byteData, nOffset, payload, 0, nPayloadLength);

            return new RTPPacket(){Header = header, Payload=payload};
        }


        public virtual byte[] ToBytes()
        {
            byte[] byteData = Header.ToBytes();
            
            int nOffSet = byteData.Length;
            // The header array is grown in place and the payload is copied behind it.
            System.Array.Resize(ref byteData, byteData.Length + Payload.Length);
            System.Buffer.BlockCopy(Payload, 0, byteData, nOffSet, Payload.Length);

            return byteData;
        }

        internal void PacketSent()
        {
            // The event is raised only when a handler is attached.
            if ( this.OnRTPPacketSent != null )
            {
                OnRTPPacketSent(this);
            }
        }


    }

}
