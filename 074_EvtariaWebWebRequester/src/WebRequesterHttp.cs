/*
 * Sends an XML message synchronously: the subclass builds the request, GetResponse blocks for up
 * to RequestTimeout, and the subclass turns the response into the returned message.
 */
using System.Threading;
using System.Net;
using Evtaria.Common.Logging;
using Evtaria.Xml;
using Evtaria.Messaging.Attachments;

namespace Evtaria.Web.WebRequester
{
	public abstract class WebRequesterHttp:WebRequester
	{
		public override CXMLMessage RequestService(CXMLMessage xmlMessage)
		{			
			WebRequest webRequest = this.CreateWebRequest(xmlMessage);
			webRequest.Timeout = (int) Properties.RequestTimeout.TotalMilliseconds;

			// A timeout or HTTP error status throws WebException straight to the caller.
			WebResponse webResponse = webRequest.GetResponse();
			
			return HandleWebResponse(xmlMessage, webResponse);
		}


		protected abstract WebRequest CreateWebRequest(CXMLMessage xmlMessage);


		protected abstract CXMLMessage HandleWebResponse(CXMLMessage xmlMessage, WebResponse webResponse);
	}
}
