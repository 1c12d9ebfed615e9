/*
 * Base class for web portal clients of backend services. CallMethod runs a client call and turns
 * timeouts and connection failures into a WebPortalException whose user message names the service
 * by DisplayName.
 */
using Evtaria.AppLogic.ServiceModel;
using System;
using System.ServiceModel;
using System.Net.Sockets;
using Evtaria.ServiceModel;

namespace Evtaria.Web.UI.Modules
{
	public abstract class ServiceClientWebPortal<T, I> : ServiceClient<T, I> where T : MultiClientBase<I> where I : class
	{
        public abstract string DisplayName
        {
            get;
        }

        /// <summary>
        /// A timeout gets its own message. Endpoint-not-found, other communication errors and
        /// socket errors all share the no-response message. EndpointNotFoundException is caught
        /// before its base CommunicationException, as C# requires for catch order.
        /// </summary>
        protected T0 CallMethod<T0>(ServiceClient<T, I>.CallMethodDelegate<T0> del)
        {
            try
            {
                return del.Invoke();
            }
            catch (TimeoutException)
            {
                throw new WebPortalException(String.Format(Resources.UserMessages.ERROR_CONFIG_MODULE_TIMEOUT, this.DisplayName), Resources.UserMessages.ERROR_CONFIG_MODULE_TIMEOUT_TITLE);
            }
            catch (EndpointNotFoundException)
            {
                throw new WebPortalException(String.Format(Resources.UserMessages.ERROR_CONFIG_MODULE_NORESPONSE, this.DisplayName), Resources.UserMessages.ERROR_CONFIG_MODULE_NORESPONSE_TITLE);
            }
            catch (CommunicationException)
            {
                throw new WebPortalException(String.Format(Resources.UserMessages.ERROR_CONFIG_MODULE_NORESPONSE, this.DisplayName), Resources.UserMessages.ERROR_CONFIG_MODULE_NORESPONSE_TITLE);
            }
            catch (SocketException)
            {
                throw new WebPortalException(String.Format(Resources.UserMessages.ERROR_CONFIG_MODULE_NORESPONSE, this.DisplayName), Resources.UserMessages.ERROR_CONFIG_MODULE_NORESPONSE_TITLE);
            }
            catch (Exception)
            {
                // Any other exception is rethrown with its original stack trace.
                throw;
            }
        }
    }
}
