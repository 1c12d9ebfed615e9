using System;
using System.Reflection;

namespace Evtaria.Modules.HpSmConnector.Exceptions
{
    /// <summary>
    /// A failed call to the ticket tool's web service, with the service status it leads to and
    /// the values that status's text is formatted with.
    /// </summary>
    public sealed class ServiceException : ModuleException
    {
        public ServiceException(string strMessage)
            : base(strMessage)
        {
            Source = MethodBase.GetCurrentMethod().Name;
        }

        public ServiceException(string strMessage, HpConnectorSubService.ServiceStatuses serviceStatus, Exception innerException)
            : this(strMessage, serviceStatus, null, innerException)
        {
        }

        public ServiceException(string strMessage, HpConnectorSubService.ServiceStatuses serviceStatus, object[] serviceStatusArgs, Exception innerException)
            : base(strMessage, innerException)
        {
            Source = MethodBase.GetCurrentMethod().Name;
            ServiceStatus = serviceStatus;
            ServiceStatusArgs = serviceStatusArgs;
        }

        /// <summary>
        /// UnknownError unless a constructor with a status set it.
        /// </summary>
        public HpConnectorSubService.ServiceStatuses ServiceStatus { get; private set; } = HpConnectorSubService.ServiceStatuses.UnknownError;

        public object[] ServiceStatusArgs { get; private set; }
    }
}
