namespace RemoteCLI {
    using System;

    /// <summary>
    /// Possible exit codes of RemoteCLI. Includes errors and alert status
    /// </summary>
        public enum ExitCodes : Int32 {
        /// <summary>
        /// Values are the process exit code; positive and zero report outcome or alert state,
        /// negative report failures.
        /// </summary>
        SUCCESSFULL = 0,
        EVENT_TRIGGERED = 21,
        EVENT_DUPLICATE = 22,
        EVENT_ALERT_CREATED = 23,

        ALERT_INITIATED = 30,
        ALERT_ACCEPTED = 31,
        ALERT_OPEN = 32,
        ALERT_CLOSED = 33,
        ALERT_UNANSWERED = 34,
        ALERT_CANCELED  = 35,
        ALERT_FORWARDED = 36,
        /// <summary>
        /// Alert failure states share the negative range with program errors, so callers cannot
        /// treat every negative code as a client fault.
        /// </summary>
        ALERT_ERROR =-20,
        ALERT_FAILED = -21,
        ALERT_DECLINED = -22,
        ALERT_NOTFOUND = -23,
        EVENT_NOTFOUND = -24,



        ERROR_FAULT_EXCEPTION = -1,
        /// <summary>
        /// Minimum number of parameters and certain options are required
        /// </summary>
        ERROR_PARAMETER_REQUIRED = -2,
        /// <summary>
        /// Program operation is invalid e. g. credentials for non secured SOAP connection
        /// </summary>
        ERROR_INVALID_OPERATION = -3,
        /// <summary>
        /// Could not receive a valid SOAP response e. g. invalid URL or credentials
        /// </summary>
        ERROR_SOAP_CONNECTION = -4,
        /// <summary>
        /// Invalid command line argument value 
        /// </summary>
        ERROR_INVALID_ARGUMENT = -5,
        /// <summary>
        /// The codes skip -6 and -7, so a caller must not assume the error codes are contiguous.
        /// </summary>
        ERROR_HOST_UNREACHABLE = -8,
        ERROR_UNKNOWN = -9,
        ERROR_SOAP_INVALID = -10,
        ERROR_CONFIGURATION = -11,
        ERROR_UNAUTHORIZED = -12,
    }
}
