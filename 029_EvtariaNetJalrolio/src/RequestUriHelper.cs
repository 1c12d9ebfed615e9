/*
 * String extensions that append query parameters to a request path. Every overload leads into
 * AddQueryParameters. That method picks '?' or '&' depending on whether the path already has a
 * query, and repeats the name once for each value.
 */
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.Net.Jalrolio
{
    public static class RequestUriHelper
    {
        public static string AddQueryParameter(this string requestUri, string queryParameterName, string queryParameterValue)
        {
            return AddQueryParameters(requestUri, queryParameterName, new[] { queryParameterValue});
        }
        public static string AddQueryParameter(this string requestUri, string queryParameterName, int queryParameterValue)
        {
            // Integers use their default ToString; the boolean overload below gives "True" or
            // "False".
            return AddQueryParameters(requestUri, queryParameterName, new[] { queryParameterValue.ToString() });
        }
        public static string AddQueryParameter(this string requestUri, string queryParameterName, bool queryParameterValue)
        {
            return AddQueryParameters(requestUri, queryParameterName, new[] { queryParameterValue.ToString() });
        }
        public static string AddQueryParameterIfNotEmpty(this string requestUri, string name, string value)
        {
            // Skips the parameter entirely when either the name or the value is null or empty.
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(value))
            {
                return requestUri;
            }
            
            return AddQueryParameter(requestUri, name, value);
        }

        public static string AddQueryParameterIfHasValue(this string requestUri, string name, int? value)
        {
            if (string.IsNullOrEmpty(name) || value == null)
            {
                return requestUri;
            }

            return AddQueryParameter(requestUri, name, value.Value);
        }

        public static string AddQueryParameters(this string requestUri, string queryParameterName, IEnumerable<string> queryParameterValues)
        {
            var params_ = queryParameterValues?.ToList();

            // A null or empty value list leaves the path unchanged, with no trailing '?'.
            if (params_?.Any() != true)
            {
                return requestUri;
            }

            requestUri += (requestUri.Contains("?") ? "&" : "?");
            // Example: "api/v2/teams/users" with values a and b becomes
            // "api/v2/teams/users?teamId=a&teamId=b". A null value gives "teamId=".
            var parameters = params_.Select(parameterValue => queryParameterName + "=" + (parameterValue ?? string.Empty));
            requestUri += string.Join("&", parameters);
            return requestUri;
        }
    }
}
