/*
 * Holds the fixed RTP header fields and converts them to and from bytes. ToBytes first calls
 * Verify, then packs version, padding, extension flag and CSRC count into byte 0 and marker and
 * payload type into byte 1. It then writes sequence number, timestamp, SSRC, the CSRC list and an
 * optional extension block, all in network order. Parse reads the same layout and returns through
 * nOffSet the index of the first byte after the header, which RTPPacket.Parse uses to cut out the
 * payload. CSRCCount is derived from the CSRCs list, so adding to the list is the only way to
 * change it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Evtaria.Common.Conversion;

namespace Evtaria.Messaging.RTP
{
    /*           RTP fixed header fields

       Packets contain the following information:

            0                   1                   2                   3
            0 1 2 3 4 5 6 7 8 9 0 1 2 3 4 5 6 7 8 9 0 1 2 3 4 5 6 7 8 9 0 1
           +-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+
           |V=2|P|X|  CC   |M|     PT      |       sequence number         |
           +-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+
           |                           timestamp                           |
           +-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+
           |           synchronization source (SSRC) identifier            |
           +=+=+=+=+=+=+=+=+=+=+=+=+=+=+=+=+=+=+=+=+=+=+=+=+=+=+=+=+=+=+=+=+
           |            contributing source (CSRC) identifiers             |
           |                             ....                              |
           +-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+
    */
    public class RTPHeader
    {
        /// <summary>
        /// Written into the top two bits of byte 0, so Verify limits it to 0 to 3.
        /// </summary>
        public ushort Version { get; set; }
        public bool Padding { get; set; }
        public bool Marker { get; set; }
        /// <summary>
        /// Seven bits in byte 1, kept to 0 to 127 by Verify so it never touches the marker bit.
        /// </summary>
        public ushort PayloadType { get; set; }
        public ushort SequenceNumber { get; set; }
        public uint Timestamp { get; set; }
        public uint SSRC { get; set; }
        /// <summary>
        /// Convert.ToUInt16 throws OverflowException if the list ever holds more than 65535
        /// entries.
        /// </summary>
        public ushort CSRCCount { get { return Convert.ToUInt16( CSRCs.Count);} }
        /// <summary>
        /// A non-null value sets the extension flag and writes the extension block; Extension may
        /// then be null, which gives a zero-length block.
        /// </summary>
        public ushort? ExtensionProfile { get; set; }
        public byte[] Extension { get; set; }
    

        /// <summary>
        /// Created once in the constructor; callers add entries to this list rather than replace
        /// it.
        /// </summary>
        public List<uint> CSRCs { get; private set; }


        public RTPHeader()
        {
            Version = 2;
            PayloadType = 0;
            SequenceNumber = 0;
            Timestamp = 0;
            SSRC = 0;
            CSRCs = new List<uint>();
        }

        /// <summary>
        /// Checks the ranges that must fit into the packed bit fields; without it a Version of 4
        /// would shift to 256 and Convert.ToByte would throw.
        /// </summary>
        public void Verify()
        {
            if (Version > 3)
            {
                throw new ApplicationException("Value of Version must in range of 0 and 3");
            }

            if (PayloadType > 127)
            {
                throw new ApplicationException("Value of Version must in range of 0 and 127");
            }

            if (CSRCCount>15)
            {
                throw new ApplicationException("More than 15 CSRC fields are not allowed.");
            }
        }

        public byte[] ToBytes()
        {
            Verify();

            // Four bytes of profile and length words plus the extension bytes padded to whole
            // 32-bit words; a 6-byte extension gives 12 bytes.
            int nExtensionBytes = ExtensionProfile.HasValue ? 4 + (Extension != null ? (Extension.Length + 3) / 4 * 4 : 0) : 0;

            // Twelve fixed bytes plus four per CSRC plus the extension; two CSRCs and a 6-byte
            // extension give 12 + 8 + 12 = 32.
            byte[] bytesHeader = new byte[12 + 4 * this.CSRCCount + nExtensionBytes];

            //Reserver first to zero
            bytesHeader[0] = 0;
            // Version 2 shifted left by 6 gives 0x80.
            bytesHeader[0] |= Convert.ToByte(Version << 6);

            if (Padding == true)
                bytesHeader[0] |= 0x20;
            if (ExtensionProfile != null)
                bytesHeader[0] |= 0x10;
            // The count goes into the low four bits; the limit of 15 from Verify keeps it clear of
            // the extension bit.
            bytesHeader[0] |= Convert.ToByte(CSRCCount);

            bytesHeader[1] = 0;
            if (Marker)
            {
                bytesHeader[1] |= 0x80;
            }
            bytesHeader[1] |= Convert.ToByte(PayloadType);


            // Each multi-byte field is converted to network order before it is copied to its fixed
            // offset: 2, 4 and 8.
            byte[] tmp = System.BitConverter.GetBytes(this.SequenceNumber);
            BinaryConverter.SystemByteOrderToBigEndian(tmp);
            System.Buffer.BlockCopy(tmp, 0, bytesHeader,  2, 2);

            tmp = System.BitConverter.GetBytes(Timestamp);
            BinaryConverter.SystemByteOrderToBigEndian(tmp);
            System.Buffer.BlockCopy(tmp, 0, bytesHeader, 4, 4);

            tmp = System.BitConverter.GetBytes(SSRC);
            BinaryConverter.SystemByteOrderToBigEndian(tmp);
            System.Buffer.BlockCopy(tmp, 0, bytesHeader, 8, 4);

            int iStart = 12;

            // CSRCs follow from offset 12 in list order, four bytes each.
            foreach (uint i in CSRCs)
            {
                tmp = System.BitConverter.GetBytes(i);
                BinaryConverter.SystemByteOrderToBigEndian(tmp);
                System.Buffer.BlockCopy(tmp, 0, bytesHeader, iStart, 4);
                iStart +=4;
            }


            if (ExtensionProfile != null)
            {
                tmp = System.BitConverter.GetBytes(ExtensionProfile.Value);
                BinaryConverter.SystemByteOrderToBigEndian(tmp);
                System.Buffer.BlockCopy(tmp, 0, bytesHeader, iStart, 2);
                iStart += 2;

                // The length word counts whole 32-bit words, so an extension that is not a
                // multiple of 4 is padded with zero bytes up to the next whole word.
                ushort nLength =(ushort)(Extension != null ? (Extension.Length + 3) / 4 : 0);
                tmp = System.BitConverter.GetBytes(nLength);
                BinaryConverter.SystemByteOrderToBigEndian(tmp);
                System.Buffer.BlockCopy(tmp, 0, bytesHeader, iStart, 2);
                iStart += 2;
                // Only Extension.Length bytes are copied; the bytes up to the whole word stay zero
                // from allocation, and iStart moves by the padded size.
                if (nLength>0)
                {
                    byte[] padding =new byte[Extension.Length];
                    System.Buffer.BlockCopy(Extension, 0, bytesHeader, iStart, padding.Length);
                    iStart+=nLength * 4;
                }
            }

            return bytesHeader;
        }


        public static RTPHeader Parse(byte[] byteData, out int nOffSet)
        {
            // Twelve bytes is the fixed header without CSRCs.
            if (byteData.Length < 12)
            {
                throw new ArgumentException("Invalid Paket. Too few bytes");
            }

            RTPHeader header = new RTPHeader();
            header.Version = (ushort)(byteData[0] >> 6);

            header.Padding = ((byteData[0] & 0x20) == 0x20);//0x20=100000b
            bool extension = ((byteData[0] & 0x10) == 0x10);//0x10 = 010000b = nur die 5. Eins auf 1
            ushort nCSRCCount = (ushort)(byteData[0] & 0x0F);

            // Checked again once the count is known; a CSRC count of 3 needs 24 bytes.
            if (byteData.Length < 12 + 4 * nCSRCCount)
            {
                throw new ArgumentException("Invalid Paket. Too few bytes");
            }

            header.Marker = (byteData[1] & 0x80) == 0x80;
            // Masking with ~0x80 drops the marker bit and leaves the 7-bit type.
            header.PayloadType = (ushort)(byteData[1] & ~0x80);

            BinaryConverter.BigEndianToSystemByteOrder(byteData, 2, 2);
            header.SequenceNumber = System.BitConverter.ToUInt16(byteData, 2);

            BinaryConverter.BigEndianToSystemByteOrder(byteData, 4, 4);
            header.Timestamp = System.BitConverter.ToUInt32(byteData, 4);

            BinaryConverter.BigEndianToSystemByteOrder(byteData, 8, 4);
            header.SSRC = System.BitConverter.ToUInt32(byteData, 8);

            // From here nOffSet tracks the read position; after the CSRCs it equals 12 + 4 times
            // the CSRC count.
            nOffSet = 12;

            for (uint i = 0; i < nCSRCCount; i++)
            {
                BinaryConverter.BigEndianToSystemByteOrder(byteData, nOffSet, 4);
                uint uintCSRC =  System.BitConverter.ToUInt32(byteData, nOffSet);
                header.CSRCs.Add(uintCSRC);
                nOffSet +=4;
            }

            // If fewer than four bytes remain, the extension is skipped and its bytes are left for
            // the payload.
            if (extension && byteData.Length >= (nOffSet+4))
            {
                BinaryConverter.BigEndianToSystemByteOrder(byteData, nOffSet, 2);
                ushort nProfile = System.BitConverter.ToUInt16(byteData, nOffSet);
                nOffSet +=2;

                BinaryConverter.BigEndianToSystemByteOrder(byteData, nOffSet, 2);
                // The length field counts 32-bit words, so 3 means 12 bytes.
                int length = System.BitConverter.ToUInt16(byteData, nOffSet) * 4; //4 Byte wide
                nOffSet += 2;

                // When the declared length exceeds the data, neither profile nor extension is
                // stored, yet nOffSet has already moved past the four profile and length bytes.
                if (byteData.Length >= (nOffSet + length))
                {
                    byte[] padding = new byte[length];
                    if (padding.Length > 0)
                        System.Buffer.BlockCopy(byteData, nOffSet, padding, 0, length);

                    header.Extension = padding;
                    header.ExtensionProfile = nProfile;
                    nOffSet += length;
                }

            }
           header.Verify();
           return header;
        }
    }

}
