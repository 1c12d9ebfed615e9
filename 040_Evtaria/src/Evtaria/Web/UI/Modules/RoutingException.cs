/*
 * An exception for routing failures that carries a RoutingExceptionTypes code and an optional info
 * id. Its message is built from both, optionally with caller-supplied text.
 */
using System;

namespace Evtaria.Web.UI.Modules
{
    public class RoutingException : Exception
    {
        /// <summary>
        /// Unknown is 0 and therefore the default value of the enum.
        /// </summary>
        public enum RoutingExceptionTypes
        {
            Unknown = 0,
            ComponentManagerNull,
            ModuleHasNoMediaTypes,
            MessageSendingNotSupportedByModule,
            ConfigTimeout,
            ConfigUnspecifiedGeneralError,
            ConfigGeneralError,
            EmptyServiceName,
            SubServiceNotFound,
            RouteNameAlreadyExists,
            WorkloadManagerNotLicensed,
            SingleRouteProvidedForWorkloadManager,
        }

        public RoutingException.RoutingExceptionTypes ExceptionType
        {
            get;
            private set;
        }
        /// <summary>
        /// Unlike ExceptionType, InfoId can still be changed after construction; the message keeps
        /// the id it was built with.
        /// </summary>
        public int? InfoId
        {
            get;
            set;
        }

        /// <summary>
        /// Example: RoutingException(EmptyServiceName, 5) gives "The following type of routing
        /// error occurred: EmptyServiceName for id '5'."; this constructor always shows 'null' as
        /// the id.
        /// </summary>
        public RoutingException(RoutingExceptionTypes exceptionType) : base(GetDefaultMessage(exceptionType, null))
        {
            ExceptionType = exceptionType;
        }
        public RoutingException(RoutingExceptionTypes exceptionType, int? nInfoId) : base(GetDefaultMessage(exceptionType, nInfoId))
        {
            ExceptionType = exceptionType;
            InfoId = nInfoId;
        }
        /// <summary>
        /// The caller text is placed first. Example: ("no route", ConfigTimeout, null) gives
        /// "Routing error: no route. Type ConfigTimeout for id 'null'."; a null message becomes
        /// empty text.
        /// </summary>
        public RoutingException(RoutingExceptionTypes exceptionType, int? nInfoId, string strMessage)
            : base(GetDefaultMessage(strMessage, exceptionType, nInfoId))
        {
            ExceptionType = exceptionType;
            InfoId = nInfoId;
        }
        private static string GetDefaultMessage(RoutingExceptionTypes exceptionType, int? nInfoId)
        {
            return string.Format("The following type of routing error occurred: {0} for id '{1}'.", 
                exceptionType.ToString(), nInfoId == null ? "null" : nInfoId.Value.ToString());
        }
        private static string GetDefaultMessage(string strMessage, RoutingExceptionTypes exceptionType, int? nInfoId)
        {
            return string.Format("Routing error: {0}. Type {1} for id '{2}'.", strMessage, 
                exceptionType.ToString(), nInfoId == null ? "null" : nInfoId.Value.ToString());
        }
    }
}
