/*
 * Bundles a byte buffer, the count of valid bytes in it and the sending endpoint. The constructor
 * rejects a null buffer or sender and casts the sender to IPEndPoint, and GetBytes returns that
 * same array.
 */
using System;
using System.Net;

namespace Evtaria.Messaging.SNMP
{
    internal sealed class MessageParams
    {
        private readonly Byte[] _bytes;

        public IPEndPoint Sender { get; private set; }
        public Int32 Length { get; private set; }

        public MessageParams(Byte[] bytes, Int32 nLength, EndPoint sender)
        {
            if (bytes == null)
                throw new ArgumentNullException("bytes");

            if (sender == null)
                throw new ArgumentNullException("sender");

            _bytes = bytes;
            Length = nLength;
            Sender = (IPEndPoint)sender;
        }

        public Byte[] GetBytes()
        {
            return _bytes;
        }
    }
}
