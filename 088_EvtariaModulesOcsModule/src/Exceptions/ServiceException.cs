/*
 * Service exceptions that carry an OcsSubService status next to the usual message and inner
 * exception. The abstract base stores the status. Only the four-argument constructors set it to
 * something other than UnknownError. The sealed subclasses also set Source to the name of the
 * running constructor.
 */
using System;
using System.Reflection;

namespace Evtaria.Modules.OcsModule.Exceptions
{
    public abstract class ServiceException : ModuleException
    {
        /// <summary>
        /// Gets the <see cref="OcsSubService.ServiceStatuses"/> of the service.
        /// </summary>
        /// <value>The <see cref="OcsSubService.ServiceStatuses"/> of the service.</value>
        public OcsSubService.ServiceStatuses ServiceStatus { get; private set;}

        /// <summary>
        /// The three shorter constructors all default the status to UnknownError, so callers can't
        /// tell these apart from a real unknown failure by status alone.
        /// </summary>
        protected ServiceException() 
        {
            this.ServiceStatus = OcsSubService.ServiceStatuses.UnknownError;
        }

        protected ServiceException(String strMessage):base(strMessage) 
        {
            this.ServiceStatus = OcsSubService.ServiceStatuses.UnknownError;
        }

        protected ServiceException(String strMessage, Exception innerException)
            : base(strMessage, innerException)
        {
            this.ServiceStatus = OcsSubService.ServiceStatuses.UnknownError;
        }

        /// <summary>
        /// The only path where a caller supplies the status.
        /// </summary>
        protected ServiceException(String strMessage, OcsSubService.ServiceStatuses serviceStatuses, Exception innerException)
            : base(strMessage, innerException)
        {
            this.ServiceStatus = serviceStatuses;
        }
    }

    /// <summary>
    /// Has only a message constructor, so its status is always UnknownError and Source is left as
    /// the base sets it.
    /// </summary>
    public sealed class ServiceInfoException : ServiceException
    {
        public ServiceInfoException(String strMessage) : base(strMessage) { }
    }

    public sealed class ServiceInitException : ServiceException
    {
        public ServiceInitException() : base() 
        {
            // GetCurrentMethod is called inside a constructor, so Source gets the constructor's
            // reflected name, .ctor.
            this.Source = MethodBase.GetCurrentMethod().Name;
        }

        public ServiceInitException(String strMessage) : base(strMessage) 
        {
            this.Source = MethodBase.GetCurrentMethod().Name;
        }

        public ServiceInitException(String strMessage, Exception innerException)
            : base(strMessage,innerException)
        {
            this.Source = MethodBase.GetCurrentMethod().Name;
        }

        public ServiceInitException(String strMessage, OcsSubService.ServiceStatuses serviceStatuses, Exception innerException)
            : base(strMessage, serviceStatuses, innerException)
        {
            this.Source = MethodBase.GetCurrentMethod().Name;
        }
    }

    public sealed class ServiceOperationException : ServiceException
    {
        public ServiceOperationException() : base()
        {
            this.Source = MethodBase.GetCurrentMethod().Name;
        }

        public ServiceOperationException(String strMessage) : base(strMessage)
        {
            this.Source = MethodBase.GetCurrentMethod().Name;
        }

        public ServiceOperationException(String strMessage, Exception innerException)
            : base(strMessage, innerException)
        {
            this.Source = MethodBase.GetCurrentMethod().Name;
        }

        public ServiceOperationException(String strMessage, OcsSubService.ServiceStatuses serviceStatuses, Exception innerException)
            : base(strMessage, serviceStatuses, innerException)
        {
            this.Source = MethodBase.GetCurrentMethod().Name;
        }
    }
}
