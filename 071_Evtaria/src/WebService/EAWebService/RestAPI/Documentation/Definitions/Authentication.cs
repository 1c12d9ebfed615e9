/*
 * Constants describing the three authentication schemes that the Swagger documentation advertises.
 * SwaggerConfig registers them, and OperationFilter attaches them to every operation under the
 * same Name strings.
 */
namespace Evtaria.WebService.EAWebService.RestAPI.Documentation.Definitions
{
    internal static class Authentication
    {
        internal static class ApiKeyInHeader
        {
            internal const bool Enabled = true;
            /// <summary>
            /// Each Name here must match a literal key in OperationFilter.AddSecurity. If the two
            /// differ, operations reference a scheme that the document never defines.
            /// </summary>
            internal const string Name = "ApiKeyInHeader";
            internal const string Header = "ApiKey";
            internal const string Description = "To perform authorization with the API Key in the HTTP header, enter it here.";
        }

        internal static class ApiKeyInQuery
        {
            internal const bool Enabled = true;
            internal const string Name = "ApiKeyInQuery";
            internal const string Param = "apiKey";
            internal const string Description = "To carry out an authorization with the API Key as HTTP request parameter, enter it here.";
        }

        internal static class Basic
        {
            internal const bool Enabled = true;
            internal const string Name = "BasicAuth";
            /// <summary>
            /// The Basic scheme has no header or parameter name because the key travels as the
            /// password of the standard Authorization header.
            /// </summary>
            internal const string Description = "To perform HTTP Basic authorization, enter \"ApiKey\" as username and the key itself as password here.";
        }
    }
}
