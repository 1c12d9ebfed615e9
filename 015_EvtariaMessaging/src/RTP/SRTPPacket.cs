/*
 * Splits a received SRTP packet into header, payload, optional MKI and trailing authentication
 * tag, and writes the same fields back in that order. Parse needs the MKI length from the crypto
 * info, because the byte data does not carry it. SRTPCryptoSession sets MKI, MKILength and the tag
 * before ToBytes serializes the packet.
 */
using System;
using System.Text;
using Evtaria.Common.Conversion;

namespace Evtaria.Messaging.RTP
{
    public class SRTPPacket : RTPPacket
    {
        public byte[] AuthenticationTag { get; set; }
        //these fields are optional
        public UInt64 MKI { get; set; }
        public UInt16 MKILength { get; set; }

        public SRTPPacket()
        {
        }

        public SRTPPacket(RTPHeader header, byte[] payload):base(header, payload)
        {
        }

        public static SRTPPacket Parse(byte[] byteData, UInt16 nMKILength)
        {
            int nBytePos = 0;
            RTPHeader header = RTPHeader.Parse(byteData, out nBytePos);

            // The payload length comes from the payload type, not from the datagram size, so every
            // byte after the header and payload is treated as MKI and tag.
            int nPayloadSize = (int)RTPPayloadType.GetPayloadSize(header.PayloadType);
            if (nBytePos + nPayloadSize > byteData.Length)
                throw new ArgumentException("Header + payloadsize exceeds given byte data");

            byte[] payload = new byte[nPayloadSize];
            Buffer.BlockCopy(byteData, nBytePos, payload, 0, nPayloadSize);

            nBytePos += nPayloadSize;

            //MKI defined?
            UInt64 nMKI = 0;
            // If the MKI does not fit, MKI stays 0 and no bytes are skipped, so the leftover bytes
            // become the tag.
            if (nMKILength > 0 && byteData.Length >= nBytePos + nMKILength)
            {
                // The MKI is right-aligned in a buffer of at least 8 bytes, so a 4-byte MKI lands
                // in bytes 4 to 7. After the big-endian conversion, ToUInt64 at offset 0 reads 00
                // 00 00 07 as 7.
                byte[] byteMKI = new byte[Math.Max((int)nMKILength, 8)];
                Buffer.BlockCopy(byteData, nBytePos, byteMKI, nMKILength < 8 ? 8 - nMKILength : 0, nMKILength);
                BinaryConverter.BigEndianToSystemByteOrder(byteMKI);
                nMKI = BitConverter.ToUInt64(byteMKI, nMKILength > 8 ? nMKILength - 8 : 0);

                nBytePos += nMKILength;
            }

            byte[] authtag = null;
            // All remaining bytes form the tag, whatever their count, and the tag is null when
            // nothing is left. VerifyAuthenticationTag rejects both a null tag and a length that
            // differs from the suite's.
            if (byteData.Length > nBytePos)
            {
                authtag = new byte[byteData.Length - nBytePos];
                Buffer.BlockCopy(byteData, nBytePos, authtag, 0, authtag.Length);
            }

            return new SRTPPacket
            {
                Header = header,
                Payload = payload,
                MKI = nMKI,
                MKILength = nMKILength,
                AuthenticationTag = authtag
            };
        }

        public override byte[] ToBytes()
        {
            int nAuthTagSize = 0;
            if (AuthenticationTag != null)
                nAuthTagSize += AuthenticationTag.Length;

            byte[] headerbytes = Header.ToBytes();

            int nbyteposHeader = headerbytes.Length;
            // The header array is grown to the full packet size and reused as the output buffer,
            // with the new bytes zeroed.
            Array.Resize(ref headerbytes, headerbytes.Length + Payload.Length + MKILength + nAuthTagSize);
            
            Buffer.BlockCopy(Payload, 0, headerbytes, nbyteposHeader, Payload.Length);
            nbyteposHeader += Payload.Length;

            if(MKILength > 0)
            {
                byte[] byteMKI = BitConverter.GetBytes(MKI);
                BinaryConverter.SystemByteOrderToBigEndian(byteMKI);
                // Writes the low MKILength bytes of the big-endian MKI, so MKI 7 with MKILength 2
                // gives 00 07. A length above 8 is right-aligned after the zero padding.
                Buffer.BlockCopy(byteMKI, MKILength < byteMKI.Length ? byteMKI.Length - MKILength : 0, headerbytes, nbyteposHeader + (MKILength > byteMKI.Length ? MKILength - byteMKI.Length : 0), MKILength);
                nbyteposHeader += MKILength;
            }

            if (AuthenticationTag != null && AuthenticationTag.Length > 0)
            {
                byte[] byteAuth = new byte[AuthenticationTag.Length];
                Buffer.BlockCopy(AuthenticationTag, 0, headerbytes, nbyteposHeader, AuthenticationTag.Length);
                nbyteposHeader += byteAuth.Length;
            }

            return headerbytes;
        }
    }
}
