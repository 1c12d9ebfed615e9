/*
 * API version, title and route templates for the Swagger JSON and UI endpoints, consumed by
 * SwaggerConfig.Register.
 */
namespace Evtaria.WebService.EAWebService.RestAPI.Documentation.Definitions
{
    internal static class Common
    {
        internal const string ApiVersion = "v1";
        internal const string ApiTitle = "Enterprise Alert® REST API";
        /// <summary>
        /// Swashbuckle fills {apiVersion} from ApiVersion, so the document is served at
        /// rest/docs/v1.
        /// </summary>
        internal const string DocumentationPath = "rest/docs/{apiVersion}";
        internal const string DocumentationUIPath = "rest/docs/ui/{*assetPath}";
    }
}
