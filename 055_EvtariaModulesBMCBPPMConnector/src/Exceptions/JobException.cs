/*
 * Same shape as ConnectionException, but carries a JobStatusCodes value, exposed under the
 * property name ConnectionStatus. The shorter constructors chain to the four-argument one,
 * defaulting the message to empty, the error code to 0 and the key to
 * SERVICE_STATUS_ERROR_UNKNOWN.
 */
using System;

namespace Evtaria.Modules.BMCBPPMConnector.Exceptions
{
    public class JobException : Exception
    {
        /// <summary>
        /// The parameter named connectionStatus holds a job status code.
        /// </summary>
        public JobException(JobStatusCodes connectionStatus) : this(string.Empty, connectionStatus, 0, "SERVICE_STATUS_ERROR_UNKNOWN")
        {
        }

        public JobException(string message, JobStatusCodes connectionStatus) : this(message, connectionStatus, 0, "SERVICE_STATUS_ERROR_UNKNOWN")
        {
        }

        public JobException(string message, JobStatusCodes connectionStatus, int errorCode) : this(message, connectionStatus, errorCode, "SERVICE_STATUS_ERROR_UNKNOWN")
        {
        }

        public JobException(string message, JobStatusCodes connectionStatus, int errorCode, string errorStrKey) : base(message)
        {
            ConnectionStatus = connectionStatus;
            ErrorCode = errorCode;
            ErrorStringKey = errorStrKey;
        }


        // Properties

        public JobStatusCodes ConnectionStatus { get; }


        public int ErrorCode { get; }


        public string ErrorStringKey { get; }
    }
}
