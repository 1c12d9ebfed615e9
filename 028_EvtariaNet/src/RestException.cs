using System;

namespace Evtaria.Net
{
    /// <summary>
    /// Represents an error outside of HTTP/REST
    /// </summary>
    public class RestException : Exception
    {
        /// <summary>
        /// Gets or sets the error code.
        /// </summary>
        /// <value>The error code.</value>
        public RestErrorCodes ErrorCode { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RestException"/> class.
        /// </summary>
        public RestException()
            : base()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="RestException"/> class.
        /// </summary>
        /// <param name="strMessage">The string message.</param>
        public RestException(string strMessage) : base(strMessage)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RestException"/> class.
        /// </summary>
        /// <param name="strMessage">The string message.</param>
        /// <param name="errorCode">The error code.</param>
        public RestException(string strMessage, RestErrorCodes errorCode) : base(strMessage)
        {
            // Without an explicit code, the error code keeps the default value of the
            // RestErrorCodes enum, which is the member equal to zero if one exists. Handlers that
            // switch on ErrorCode cannot tell a deliberate zero code from an omitted one.
            ErrorCode = errorCode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RestException"/> class.
        /// </summary>
        /// <param name="strMessage">The string message.</param>
        /// <param name="errorCode">The error code.</param>
        /// <param name="innerException">The inner exception.</param>
        public RestException(string strMessage, RestErrorCodes errorCode, Exception innerException) : base(strMessage, innerException)
        {
            // This constructor keeps the underlying exception as InnerException, so its stack
            // trace stays available next to the error code. The other constructors leave
            // InnerException null.
            ErrorCode = errorCode;
        }
    }
}
