using System;

namespace Evtaria.Web.UI
{
	
	/// <summary>
	/// Represents an exception thrown by the message master software to which a support level, a flag
	/// and an error code can be associated.  These values are used by other resources of the system (such as
	/// diagnostics) to know what to do with the specific exception.  This class is meant to be providing
	/// more functionality than a regular .Net <c>Exception</c>.
	/// </summary>
	/// <seealso cref="WebDiagnostics"/>
	/// <seealso cref="WebExceptionFlags"/>
	/// <seealso cref="WebExceptionLevel"/>
	[Serializable]
    public class WebException : Exception
    {
        #region fields

        /// <summary>
        /// A new exception starts with the same defaults as HandleException(ex): it is written to
        /// the log, displayed, and treated at the Error level.
        /// </summary>
        private WebExceptionFlags m_Flags = WebExceptionFlags.WriteToLog | WebExceptionFlags.DisplayError;
        private WebExceptionLevel m_Level = WebExceptionLevel.Error;
        private int m_nErrorCode;

        #endregion

        #region properties

        /// <summary>
        /// flags to indicate how to deal with this exception
        /// </summary>
        /// <seealso cref="WebExceptionFlags"/>		
        public WebExceptionFlags Flags
        {
            set { m_Flags = value; }
            get { return m_Flags; }
        }

        /// <summary>
        /// support level for this exception
        /// </summary>
        /// <seealso cref="WebExceptionLevel"/>		
        public WebExceptionLevel Level
        {
            get { return m_Level; }
            set { m_Level = value; }
        }

        /// <summary>
        /// custom web portal error code to which the web portal diagnistic
        /// error can react
        /// </summary>
        public int ErrorCode
        {
            // The error code defaults to 0, whereas the HandleException overloads use -1 when no
            // code is given.
            set { m_nErrorCode = value; }
            get { return m_nErrorCode; }
        }

        #endregion

        #region construction

        /// <summary>
        /// construct the exception with a default support level and default
        /// flags and a message
        /// </summary>
        /// <param name="strMessage">message to associate with the exception</param>
        public WebException(string strMessage) : base(strMessage) {}

        /// <summary>
        /// construct the exception with a Message and a Inner exception
        /// </summary>
        /// <param name="strMessage">message to associate with the exceptoin</param>
        /// <param name="exInner">an inner exception for this exception</param>
        public WebException(string strMessage, Exception exInner) : base(strMessage, exInner) {}

        /// <summary>
        /// construct the exception with a inner exeption and a default message
        /// </summary>
        /// <param name="exInner">the inner exception of this object</param>
        public WebException(Exception exInner) : base("An unexpected error has occured. Please contact the administrator if the error persists.", exInner) {}

        #endregion
    }
}
