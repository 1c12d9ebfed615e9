/*
 * Defines an exception that carries a ServiceConnectorStatus and a numeric error code along with
 * the message and inner exception, so callers can tell kinds of connector failure apart.
 */
using System;
using System.Reflection;

namespace Evtaria.Modules.HPOOConnector.Exceptions
{
    public class ServiceConnectorException: Exception
    {
        public ServiceConnectorStatus Status { get; private set; }

        public int ErrorCode { get; private set; }

        /// <summary>
        /// The parameterless form leaves Status at None (0) and ErrorCode at 0.
        /// </summary>
        public ServiceConnectorException() { }

        public ServiceConnectorException(string strMessage, ServiceConnectorStatus connectorStatus, Exception innerException)
            : base(strMessage, innerException)
        {
            // Source becomes the running method's name, which for a constructor is ".ctor".
            this.Source = MethodBase.GetCurrentMethod().Name;
            this.Status = connectorStatus;
            // When no code is given, 20171 is used as the default.
            this.ErrorCode = 20171;
        }

        public ServiceConnectorException(string strMessage, ServiceConnectorStatus connectorStatus, int nErrorCode, Exception innerException)
            : base(strMessage, innerException)
        {
            this.Source = MethodBase.GetCurrentMethod().Name;
            this.Status = connectorStatus;
            this.ErrorCode = nErrorCode;
        }
    }
}
