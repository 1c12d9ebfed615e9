/*
 * Same shape as ConnectionException but with a JobStatusCodes status; shorter constructors chain
 * to the full one with code 0, key SERVICE_STATUS_ERROR_UNKNOWN and, when no message is given, an
 * empty one.
 */
using System;

namespace Evtaria.Modules.BMCRConnector.Exceptions
{
    public class JobException : Exception
    {
        /// <summary>
        /// Holds the JobStatusCodes value passed in, despite the property name.
        /// </summary>
        public JobStatusCodes ConnectionStatus { get; private set; }
        public int ErrorCode { get; private set; }
        public string ErrorStringKey { get; private set; }

        public JobException(JobStatusCodes connectionStatus)
            : this(string.Empty, connectionStatus, 0, "SERVICE_STATUS_ERROR_UNKNOWN")
        {
        }

        public JobException(string message, JobStatusCodes connectionStatus)
            : this(message, connectionStatus, 0, "SERVICE_STATUS_ERROR_UNKNOWN")
        {
        }

        public JobException(string message, JobStatusCodes connectionStatus, int errorCode)
            : this(message, connectionStatus, errorCode, "SERVICE_STATUS_ERROR_UNKNOWN")
        {
        }

        public JobException(string message, JobStatusCodes connectionStatus, int errorCode, string ErrorStrKey)
            : base(message)
        {
            ConnectionStatus = connectionStatus;
            ErrorCode = errorCode;
            ErrorStringKey = ErrorStrKey;
        }
    }
}
