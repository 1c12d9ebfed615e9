using System;
using System.Reflection;

namespace Evtaria.Modules.SCOConnector.Exceptions
{
    /// <summary>
    /// The exception that is thrown when SCO Connector action group sends all activities back to Enterprise Alert.
    /// </summary>
    public class SCOConnectorException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SCOConnectorException"/> class.
        /// </summary>
        public SCOConnectorException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SCOConnectorException"/> class.
        /// </summary>
        /// <param name="strMessage">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception. If the innerException parameter is not null, the current exception is raised in a catch block that handles the inner exception.</param>
        public SCOConnectorException(string strMessage, Exception innerException)
            : base(strMessage, innerException)
        {
            // Source is set to the constructor's own method name, not to the place the error came
            // from.
            Source = MethodBase.GetCurrentMethod().Name;
        }
    }
}
