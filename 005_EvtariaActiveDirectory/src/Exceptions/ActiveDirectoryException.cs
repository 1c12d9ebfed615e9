using System;

namespace Evtaria.ActiveDirectory.Exceptions
{
    /// <summary>
    /// Signals an error regarding ActiveDirectory
    /// </summary>
    public class ActiveDirectoryException : Exception
    {
        /// <summary>
        /// Get the exception error reason
        /// </summary>
        public Models.ErrorReasons ErrorReason { get; private set; }

        /// <summary>
        /// Initializes a new instance of the ActiveDirectoryException class.
        /// </summary>
        public ActiveDirectoryException(string strMessage)
            : base(strMessage)
        {
            // Constructors without an explicit reason use Unknown, never None, so a thrown
            // exception always carries a non-zero reason.
            ErrorReason = Models.ErrorReasons.Unknown;
        }

        /// <summary>
        /// Initializes a new instance of the ActiveDirectoryException class.
        /// </summary>
        public ActiveDirectoryException(string strMessage, System.Exception innerException)
            : base(strMessage, innerException)
        {
            ErrorReason = Models.ErrorReasons.Unknown;
        }

        /// <summary>
        /// Initializes a new instance of the ActiveDirectoryException class.
        /// </summary>
        public ActiveDirectoryException(string strMessage, Models.ErrorReasons errorReason)
            : base(strMessage)
        {
            // The reason lets callers tell missing objects, access problems and server outages
            // apart without parsing the message.
            ErrorReason = errorReason;
        }

        /// <summary>
        /// Initializes a new instance of the ActiveDirectoryException class.
        /// </summary>
        public ActiveDirectoryException(string strMessage, Models.ErrorReasons errorReason, System.Exception innerException)
            : base(strMessage, innerException)
        {
            ErrorReason = errorReason;
        }

    }
}
