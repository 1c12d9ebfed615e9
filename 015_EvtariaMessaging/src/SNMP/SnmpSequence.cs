using System;
using System.Collections.Generic;
using System.IO;

namespace Evtaria.Messaging.SNMP
{
	// https://en.wikipedia.org/wiki/Simple_Network_Management_Protocol#/media/File:SnmpTrapMessage.svg
	// (V1 Trap-PDU: The top-level element and all elements taken together are structured as sequences.)
	internal class SnmpSequence : SnmpObject
	{
		public List<SnmpObject> Value
		{
			get;
			set;
		}

		public SnmpSequence(Stream stream)
			: base()
		{
			Logger.LogDebug("Reading sequence...");

			Type = SnmpType.Sequence;
			Value = new List<SnmpObject>();
			Length = ReadObjectLength(stream);
			Logger.LogDebugFormat("Length: {0}", Length);

			// A length of -1 means the length bytes ran out before the element body, so the
			// message is truncated.
			if (Length == -1)
			{
				const string msg = "Unexpected end of Stream";
				throw new SnmpFormatException(msg, SnmpFormatError.UnexpectedEndOfMessage);
			}

			long startPosition = stream.Position; // Initial stream position
			// Children are read until the stream passes the declared end; a child that overruns
			// the length is still kept, not trimmed.
			while ((startPosition + Length) > stream.Position)
			{
				SnmpObject o = null;
				try
				{
					o = ReadObjectFromStream(stream);
				}
				catch (SnmpFormatException sfe)
				{
					// On a nested failure, the partially read child is attached here and this
					// sequence replaces it, so the caller receives the partial tree from the
					// outermost level down.
					if (sfe.AlreadyReadData != null)
					{
						Value.Add(sfe.AlreadyReadData);
					}

					sfe.AlreadyReadData = this;
					throw;
				}

				if (o != null)
				{
					Value.Add(o);
				}
			}

			Logger.LogDebug("Sequence read successfully.");
		}

		/// <summary>
		/// <c>ToString</c> implements special formatting for SnmpSequence.
		/// The method returns a list of object.ToString()s
		/// </summary>
		/// <returns>The string representation of this object.</returns>
		public override string ToString()
		{
			if (Value == null || Value.Count == 0)
			{
				return string.Empty;
			}

			// Children are joined with a comma and CRLF, then the whole list is wrapped in
			// brackets.
			string retVal = Value[0].ToString();

			for (int i = 1; i < Value.Count; i++)
			{
				retVal = string.Format("{0},\r\n{1}", retVal, Value[i].ToString());
			}

			return string.Format("[\r\n{0}]\r\n", retVal);
		}
	}
}
