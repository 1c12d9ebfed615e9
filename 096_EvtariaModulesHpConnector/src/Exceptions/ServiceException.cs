using System;
using System.Reflection;

namespace Evtaria.Modules.HpConnector.Exceptions
{
    /// <summary>
    /// A failed call to the HPOM / OMi web service, with the service status it leads to and the
    /// values that status's text is formatted with.
    /// </summary>
    public sealed class ServiceException : ModuleException
    {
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

        public HpConnectorSubService.ServiceStatuses ServiceStatus { get; private set; }

        public object[] ServiceStatusArgs { get; private set; }
    }
}
