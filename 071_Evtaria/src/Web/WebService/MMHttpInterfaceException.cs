using System;

namespace Evtaria.Web.WebService
{
    /// <summary>
    /// An error of the HTTP and SOAP interfaces, with the error code that the response reports.
    /// </summary>
    public class MMHttpInterfaceException : ApplicationException
    {
        public int ErrorCode { get; private set; }

        public MMHttpInterfaceException(string strMessage, int nErrorCode) : base(strMessage)
        {
            ErrorCode = nErrorCode;
        }

        /// <summary>
        /// Wraps an unexpected exception with the error code -1.
        /// </summary>
        public MMHttpInterfaceException(Exception innerException) : base(innerException.Message, innerException)
        {
            ErrorCode = -1;
        }
    }
}
