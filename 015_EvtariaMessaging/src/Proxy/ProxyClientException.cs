/*
 * Exception type for proxy client errors that can carry a one-byte reply code alongside the
 * message.
 */
using System;

namespace Evtaria.Messaging.Proxy
{
    public class ProxyClientException : Exception
    {
        /// <summary>
        /// Reply code of the exception
        /// </summary>
        public byte ReplyCode { get; set; }
        public ProxyClientException() : base()
        { }

        public ProxyClientException(String message, byte replyCode) : base(message)
        {
            this.ReplyCode = replyCode;
        }

        /// <summary>
        /// Wraps another exception; ReplyCode is left at zero unless set afterwards through its
        /// public setter.
        /// </summary>
        public ProxyClientException(string message, Exception innerException) : base(message, innerException)
        { }
    }
}
