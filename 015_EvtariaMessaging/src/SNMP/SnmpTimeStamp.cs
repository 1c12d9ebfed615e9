/*
 * Reads an uptime element as an unsigned big-endian integer whose byte count is given by the
 * length read first, folding each byte into Value, most significant first.
 */
using System;
using System.IO;

namespace Evtaria.Messaging.SNMP
{
	// https://en.wikipedia.org/wiki/Simple_Network_Management_Protocol#/media/File:SnmpTrapMessage.svg
	// (V1 Trap-PDU: Uptime)
	internal class SnmpTimeStamp : SnmpObject
	{
		public long Value
		{
			get;
			set;
		}

		public SnmpTimeStamp(Stream stream)
			: base()
		{
			Type = SnmpType.TimeStamp;
			Length = ReadObjectLength(stream);
			Value = 0;

			// Parse long with lenght not known in advance
			for (int i = 0; i < Length; i++)
			{
				int b = stream.ReadByte();
				// ReadByte returns -1 at end of stream, so a length longer than the remaining data
				// fails here.
				if (b == -1)
				{
					const string msg = "Unexpected end of Stream";
					throw new SnmpFormatException(msg, SnmpFormatError.UnexpectedEndOfMessage);
				}

				// Example: length 2 with bytes 0x01 0x02 gives 1, then 1*256+2 = 258.
				Value = (Value << 8) + (byte)b;
			}

			Logger.LogDebugFormat("Type: {2} | Length: {0} | Value: {1}", Length, Value, Type);
		}

		public override string ToString()
		{
			return Value.ToString();
		}
	}
}
