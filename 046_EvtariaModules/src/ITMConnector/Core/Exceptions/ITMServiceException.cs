using System;
using System.Reflection;

namespace Evtaria.Modules.ITMConnector.Core.Exceptions
{
    /// <summary>
    /// A failure of the ITM connector, with the service status it leads to and the values that
    /// status's text is formatted with. Its message is what the log shows (InfoMessage).
    /// </summary>
    public sealed class ITMServiceException : ModuleException
    {
        public ITMServiceException(string strMessage, ITMConnectorSubService.ServiceStatuses serviceStatus)
            : this(strMessage, serviceStatus, null, null)
        {
        }

        public ITMServiceException(string strMessage, ITMConnectorSubService.ServiceStatuses serviceStatus, Exception innerException)
            : this(strMessage, serviceStatus, null, innerException)
        {
        }

        public ITMServiceException(string strMessage, ITMConnectorSubService.ServiceStatuses serviceStatus, object[] serviceStatusArgs, Exception innerException)
            : base(strMessage, innerException)
        {
            Source = MethodBase.GetCurrentMethod().Name;
            ServiceStatus = serviceStatus;
            ServiceStatusArgs = serviceStatusArgs;
        }

        public ITMConnectorSubService.ServiceStatuses ServiceStatus { get; private set; }

        public object[] ServiceStatusArgs { get; private set; }

        /// <summary>
        /// The message, followed by the innermost exception's message where there is one.
        /// </summary>
        public string InfoMessage
        {
            get
            {
                Exception inner = InnerException;
                while (inner != null && inner.InnerException != null) inner = inner.InnerException;
                return inner == null ? Message : Message + " " + inner.Message;
            }
        }
    }
}
