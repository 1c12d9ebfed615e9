/*
 * Reports a proxy error on a sub-service as a Warning health with a string-table key chosen by
 * error type.
 */
namespace Evtaria.Modules.Proxy
{
	public static class SubServiceExtensions
	{
		public static void SetStatusByProxyError(this SubService subService, ProxyErrorTypes proxyError)
		{
			subService.SetServiceStatus(ServiceHealths.Warning, GetStatusStringTableKeyByProxyError(proxyError));
		}

		private static string GetStatusStringTableKeyByProxyError(ProxyErrorTypes proxyError)
		{
			// Unauthorized, Timeout and BadGateway have their own keys; every other value gets the
			// general key.
			switch (proxyError)
			{
				case ProxyErrorTypes.Unauthorized:
					return "SERVICE_STATUS_ERROR_PROXY_UNAUTHORIZED";
				case ProxyErrorTypes.Timeout:
					return "SERVICE_STATUS_ERROR_PROXY_TIMEOUT";
				case ProxyErrorTypes.BadGateway:
					return "SERVICE_STATUS_ERROR_PROXY_BAD_GATEWAY";
				default:
					return "SERVICE_STATUS_ERROR_PROXY_GENERAL";
			}
		}
	}
}
