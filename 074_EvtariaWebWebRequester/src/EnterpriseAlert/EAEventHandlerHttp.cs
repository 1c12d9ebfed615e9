/*
 * Handles an event synchronously: the subclass builds the request, GetResponse blocks for up to
 * RequestTimeout, and the subclass maps the response to a result.
 */
using System.Net;
using System.Threading;

using Evtaria.Common.Logging;

namespace Evtaria.Web.WebRequester.EnterpriseAlert
{
	public abstract class EAEventHandlerHttp : EAEventHandler
	{
		public override EAEventHandlerResult HandleEvent(EAEvent eventToHandle)
		{			
			WebRequest webRequest = this.CreateWebRequest(eventToHandle);
			webRequest.Timeout = (int) Properties.RequestTimeout.TotalMilliseconds;

			// A timeout or HTTP error status throws WebException straight to the caller.
			WebResponse webResponse = webRequest.GetResponse();
			
			return HandleWebResponse(eventToHandle, webResponse);
		}


		protected abstract WebRequest CreateWebRequest(EAEvent eventToHandle);


		protected abstract EAEventHandlerResult HandleWebResponse(EAEvent eventToHandle, WebResponse webResponse);
	}
}
