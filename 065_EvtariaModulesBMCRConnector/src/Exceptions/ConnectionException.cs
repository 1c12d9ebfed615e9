/*
 * Exception carrying a connection status, a numeric error code and a string key. The shorter
 * constructors chain to the full one, defaulting the code to 0 and the key to
 * SERVICE_STATUS_ERROR_UNKNOWN, and the status-only one uses an empty message.
 */
using System;

namespace Evtaria.Modules.BMCRConnector.Exceptions
{
    public class ConnectionException : Exception
    {
        public ConnectionStatusCodes ConnectionStatus { get; private set; }
        /// <summary>
        /// The connection base class matches this code in exception filters to recognise a rejected
        /// query date format.
        /// </summary>
        public int ErrorCode { get; private set; }
        public string ErrorStringKey { get; private set; }

        public ConnectionException(ConnectionStatusCodes connectionStatus)
            : this(string.Empty, connectionStatus, 0, "SERVICE_STATUS_ERROR_UNKNOWN")
        {
        }

        public ConnectionException(string message, ConnectionStatusCodes connectionStatus)
            : this(message, connectionStatus, 0, "SERVICE_STATUS_ERROR_UNKNOWN")
        {
        }

        public ConnectionException(string message, ConnectionStatusCodes connectionStatus, int errorCode)
            : this(message, connectionStatus, errorCode, "SERVICE_STATUS_ERROR_UNKNOWN")
        {
        }

        public ConnectionException(string message, ConnectionStatusCodes connectionStatus, int errorCode, string ErrorStrKey)
            : base(message)
        {
            ConnectionStatus = connectionStatus;
            ErrorCode = errorCode;
            ErrorStringKey = ErrorStrKey;
        }
    }
}
