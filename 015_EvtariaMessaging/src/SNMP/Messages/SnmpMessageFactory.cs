using System;
using System.Collections.Generic;
using System.IO;

namespace Evtaria.Messaging.SNMP.Messages
{
    /// <summary>
    /// Turns the bytes of one received datagram into the SNMP messages it holds.
    /// </summary>
    public static class SnmpMessageFactory
    {
        /// <summary>
        /// Reads messages one after another from nLength bytes at nOffset until the data is used
        /// up. A malformed message throws, so a datagram yields all its messages or none.
        /// </summary>
        public static IList<SnmpMessage> ParseMessages(byte[] data, int nOffset, int nLength)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            List<SnmpMessage> messages = new List<SnmpMessage>();
            using (MemoryStream stream = new MemoryStream(data, nOffset, nLength, false))
            {
                while (stream.Position < stream.Length)
                {
                    messages.Add(SnmpMessage.ReadMessageFromStream(stream));
                }
            }
            return messages;
        }
    }
}
