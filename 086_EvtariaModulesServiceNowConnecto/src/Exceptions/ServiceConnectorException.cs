using System;

namespace Evtaria.Modules.ServiceNowConnector.Exceptions
{
    /// <summary>
    /// Service Connector Exception.
    /// </summary>
    public class ServiceConnectorException : Exception
    {
        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <value>The status.</value>
        public ServiceConnectorStatus Status { get; private set; }

        /// <summary>
        /// Gets the error code.
        /// </summary>
        /// <value>The error code.</value>
        public int ErrorCode { get; private set; }


        /// <summary>
        /// Initializes a new instance of the class <see cref="ServiceConnectorException"/>.
        /// </summary>
        public ServiceConnectorException()
        {
        }


        /// <summary>
        /// Initializes a new instance of the class <see cref="ServiceConnectorException"/>.
        /// </summary>
        /// <param name="strMessage">The string message.</param>
        public ServiceConnectorException(string strMessage)
            : base(strMessage)
        {
            // Source is set to this constructor's method name, not the name of the method that
            // threw.
            Source = System.Reflection.MethodBase.GetCurrentMethod().Name;
        }


        /// <summary>
        /// Initializes a new instance of the class <see cref="ServiceConnectorException"/>.
        /// </summary>
        /// <param name="strMessage">The string message.</param>
        /// <param name="connectorStatus">The connector status.</param>
        /// <param name="innerException">The inner exception.</param>
        public ServiceConnectorException(string strMessage, ServiceConnectorStatus connectorStatus, Exception innerException)
            : base(strMessage, innerException)
        {
            // Source is set to this constructor's method name, not the name of the method that
            // threw.
            Source = System.Reflection.MethodBase.GetCurrentMethod().Name;
            Status = connectorStatus;
            // This overload always uses the fixed error code 20171; use the overload below to pass
            // another code.
            ErrorCode = 20171;
        }


        /// <summary>
        /// Initializes a new instance of the class <see cref="ServiceConnectorException"/>.
        /// </summary>
        /// <param name="strMessage">The string message.</param>
        /// <param name="connectorStatus">The connector status.</param>
        /// <param name="nErrorCode">The n error code.</param>
        /// <param name="innerException">The inner exception.</param>
        public ServiceConnectorException(string strMessage, ServiceConnectorStatus connectorStatus, int nErrorCode, Exception innerException)
            : base(strMessage, innerException)
        {
            // Source is set to this constructor's method name, not the name of the method that
            // threw.
            Source = System.Reflection.MethodBase.GetCurrentMethod().Name;
            Status = connectorStatus;
            ErrorCode = nErrorCode;
        }
    }
}
