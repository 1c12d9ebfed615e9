/*
 * Exception carrying a ConnectionStatusCodes value, a numeric error code and an error string key
 * alongside the message. The shorter constructors chain to the four-argument one, filling in an
 * empty message, error code 0 and the key SERVICE_STATUS_ERROR_UNKNOWN where an argument is left
 * out.
 */
using System;

namespace Evtaria.Modules.BMCBPPMConnector.Exceptions
{
    public class ConnectionException : Exception
    {
        public ConnectionException(ConnectionStatusCodes connectionStatus) : this(string.Empty, connectionStatus, 0, "SERVICE_STATUS_ERROR_UNKNOWN")
        {
        }

        public ConnectionException(string message, ConnectionStatusCodes connectionStatus) : this(message, connectionStatus, 0, "SERVICE_STATUS_ERROR_UNKNOWN")
        {
        }

        public ConnectionException(string message, ConnectionStatusCodes connectionStatus, int errorCode) : this(message, connectionStatus, errorCode, "SERVICE_STATUS_ERROR_UNKNOWN")
        {
        }

        public ConnectionException(string message, ConnectionStatusCodes connectionStatus, int errorCode, string errorStrKey) : base(message)
        {
            // Set only here, since the properties have no setters.
            ConnectionStatus = connectionStatus;
            ErrorCode = errorCode;
            ErrorStringKey = errorStrKey;
        }


        // Properties

        public ConnectionStatusCodes ConnectionStatus { get; }


        public int ErrorCode { get; }


        public string ErrorStringKey { get; }
    }
}
