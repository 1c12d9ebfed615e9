/*
 * Base for predefined requesters that reach the event handler through a SOAP proxy.
 * InitializeWebServiceProxy aims a proxy at the configured target URL and converts the timeout to
 * milliseconds.
 */
using Evtaria.Modules.WebConnector.EAEventHandler;
using System.Web.Services.Protocols;

namespace Evtaria.Modules.WebConnector
{
	public abstract class EAWebRequesterPredefinedWS : WebRequesterPredefined
	{
		public static readonly EAWebRequesterPredefinedWS[] AllPredefinedWebRequesterWS = 
			new EAWebRequesterPredefinedWS[] 
			{
				new EAWebRequesterPredefinedWS_EVENT()
			};

		protected EAEventHandlerService m_EAEventHandlerService = null; // web service Proxy for EA Event Handler

		protected void InitializeWebServiceProxy(SoapHttpClientProtocol webServiceProxy)
		{
			webServiceProxy.Url = this.m_strTargetURL;
			// SoapHttpClientProtocol takes its timeout in milliseconds, so a 30-second TimeSpan
			// becomes 30000.
			webServiceProxy.Timeout = (int)this.m_tsRequestTimeout.TotalMilliseconds;
		}
	}
}
