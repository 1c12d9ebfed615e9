/*
 * Parses one string element by reading a length, then exactly that many bytes, and decoding them
 * as ASCII. When the decoded text is judged non-printable, Value holds the raw bytes as hex digits
 * instead.
 */
using System;
using System.IO;
using System.Text;

using Evtaria.Common.Text;

namespace Evtaria.Messaging.SNMP
{
	// https://en.wikipedia.org/wiki/Simple_Network_Management_Protocol#/media/File:SnmpTrapMessage.svg
	// (V1 Trap-PDU: Enterprise)
	internal class SnmpString : SnmpPrimitive
	{
		private static readonly ASCIIEncoding Encoding = new ASCIIEncoding();

		public string Value
		{
			get;
			set;
		}

		public SnmpString(Stream stream)
			: base()
		{
			Type = SnmpType.String;
			Length = ReadObjectLength(stream);
			byte[] bytes = ReadObjectBytes(stream, Length);

			Value = Encoding.GetString(bytes);

			// BitConverter yields pairs such as "01-41", and removing the dashes gives "0141", so
			// binary values stay readable without loss.
			if (StringHelper.ContainsNonPrintableChars(Value, true) == true)
			{
				Logger.LogDebug("String value contains non-printable chars. Converting the value to hex format...");

				// convert binary data to string of hex
				Value = BitConverter.ToString(bytes).Replace("-", string.Empty);
			}

			Logger.LogDebugFormat("Type: {2} | Length: {0} | Value: {1}", Length, Value, Type);
		}

		public override string ToString()
		{
			return Value;
		}
	}
}
