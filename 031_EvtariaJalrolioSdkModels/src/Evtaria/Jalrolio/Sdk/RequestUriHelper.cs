/*
 * Appends repeated name=value pairs to a request URI, choosing ? or & depending on whether the URI
 * already has a query.
 */
namespace Evtaria.Jalrolio.Sdk
{
    using System.Collections.Generic;
    using System.Linq;

    public static class RequestUriHelper
    {
        public static string AddQueryParameters(string requestUri, IEnumerable<string> queryParameterValues, string queryParameterName)
        {
            var parameters = queryParameterValues?.ToList();
            // A null or empty sequence returns requestUri unchanged; ToList above means the source
            // is enumerated only once.
            if (!(parameters?.Any() ?? false))
            {
                return requestUri;
            }

            requestUri += requestUri.Contains("?") ? "&" : "?";
            // Values are joined without encoding: "api/x" with a, b and name teamId becomes
            // "api/x?teamId=a&teamId=b".
            var queryParametersToConcat = parameters.Select(parameterValue => queryParameterName + "=" +  parameterValue);
            requestUri += string.Join("&", queryParametersToConcat);

            return requestUri;
        }
    }
}
