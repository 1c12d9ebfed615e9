/*
 * Base type for decoded SNMP values plus the BER reading helpers they share. ReadObjectFromStream
 * reads one tag byte and hands the stream to the matching subclass constructor. That constructor
 * then calls ReadObjectLength and ReadObjectBytes to consume its length and contents, leaving the
 * stream at the following object. Unknown tags are skipped by their length so reading can
 * continue, and one static logger serves every instance and subclass.
 */
using System;
using System.IO;
using System.Net.Sockets;
using Evtaria.Common.Logging;

namespace Evtaria.Messaging.SNMP
{
    public abstract class SnmpObject
    {
        /// <summary>
        /// Static, so SetLogger and the receiver's Logger setter change logging for all SNMP
        /// objects at once.
        /// </summary>
        private static CTraceLogger m_logger = CTraceLogger.GetDefaultLogger();
        protected static CTraceLogger Logger
        {
            get
            {
                return m_logger;
            }
            set
            {
                m_logger = value;
            }
        }
        public static void SetLogger(CTraceLogger logger)
        {
            Logger = logger;
        }

        public int Length { get; set; }
        public SnmpType Type { get; protected set; }


        public static SnmpObject ReadObjectFromStream(Stream stream)
        {
            if (stream == null) throw new ArgumentNullException("stream");
            if (!stream.CanRead) throw new ArgumentException("Stream can not be read.");

            // ReadByte yields the tag byte; the internal overload also serves callers that have
            // already read a tag byte themselves.
            return SnmpObject.ReadObjectFromStream(stream.ReadByte(), stream);
        }

        internal static SnmpObject ReadObjectFromStream(int nType, Stream stream)
        {
            switch (nType)
            {
                case 0x00:
                    Logger.LogDebugFormat("EndOfCode token found. Position: {0}", stream.Position);
                    return new SnmpNull();
                case 0x02:
                    return new SnmpInteger(stream);
                case 0x04:
                    return new SnmpString(stream);
                // SnmpNull is created without the stream, so the length byte after this tag is not
                // consumed here; the 0x00 and 0xFF cases likewise return without reading anything
                // further.
                case 0x05:
                    Logger.LogDebugFormat("Null token found at. Position: {0}", stream.Position);
                    return new SnmpNull();
                case 0x06:
                    return new SnmpObjectID(stream);
                case 0x30:
                    return new SnmpSequence(stream);
                case 0x40:
                    return new SnmpIP(stream);
                // Tags 0x02 and 0x41 both decode into SnmpInteger.
                case 0x41:
                    return new SnmpInteger(stream);
                case 0x43:
                    return new SnmpTimeStamp(stream);
                case 0xa4:
                    return new SnmpTrapV1PDU(stream);
                case 0xa7:
                    return new SnmpTrapV2PDU(stream);
                case 0xFF:
                    Logger.LogDebugFormat("EndOfCode token found. Position: {0}", stream.Position);
                    return new SnmpNull();
                default:
                    Logger.LogDebugFormat("Unsupported SNMP Object found. Type: {0} | Position: {1}", nType, stream.Position);
                    // The unknown object's contents are skipped with Seek: a length byte 0x03
                    // moves three bytes ahead. Seek requires a seekable stream.
                    int nLength = SnmpObject.ReadObjectLength(stream);
                    stream.Seek(nLength, SeekOrigin.Current);
                    return new SnmpNull();
            }
        }

        protected static int ReadObjectLength(Stream stream)
        {
            if (stream == null) throw new ArgumentNullException("stream");
            if (!stream.CanRead) throw new ArgumentException("Stream can not be read.");

            int nLength = stream.ReadByte();
            byte nByte = (byte)nLength;
            // BER short form: with the high bit clear, the byte itself is the length, 0 to 127.
            // Otherwise its low seven bits count the length bytes that follow, read big-endian:
            // 0x82 0x01 0x2C means two bytes, giving 0x012C = 300.
            if ((nByte & 0x80) == 0x00) return SnmpObject.CheckObjectLength(stream, nLength);
            int nLength2 = 0x00;
            int nLengthBytes = nByte & 0x7f;
            for (int i = 0; i < nLengthBytes; i++)
            {
                int b2 = stream.ReadByte();
                if (b2 == -1) throw new SnmpFormatException("Unexpected end of stream.", SnmpFormatError.ParseError);
                nLength2 = (nLength2 << 8) + (byte)b2;
            }
            if (nLength2 == -1) throw new SnmpFormatException("Unexpected end of stream.", SnmpFormatError.UnexpectedEndOfMessage);
            return SnmpObject.CheckObjectLength(stream, nLength2);
        }

        private static int CheckObjectLength(Stream stream, int nLength)
        {
            if (nLength < 0) throw new SnmpFormatException("Invalid object length.", SnmpFormatError.ParseError);
            // A length beyond the remaining bytes is rejected only on seekable streams; for other
            // streams only a negative length fails.
            if (stream.CanSeek && nLength > stream.Length - stream.Position)
            {
                throw new SnmpFormatException("Unexpected end of stream.", SnmpFormatError.UnexpectedEndOfMessage);
            }
            return nLength;
        }

        protected static byte[] ReadObjectBytes(Stream stream, int nLength)
        {
            if (stream == null) throw new ArgumentNullException("stream");
            if (!stream.CanRead) throw new ArgumentException("Stream can not be read.");

            // The length is validated again because callers pass a value they read themselves; a
            // length of zero gives an empty array.
            SnmpObject.CheckObjectLength(stream, nLength);
            byte[] bytes = new byte[nLength];
            stream.Read(bytes, 0, nLength);
            return bytes;
        }

    }

}
