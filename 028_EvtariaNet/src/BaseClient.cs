using Evtaria.Net.Authentication;

namespace Evtaria.Net
{
    /// <summary>
    /// Base class for inheritance requirements
    /// </summary>
    public abstract class BaseClient
    {
        /// <summary>
        /// Content Type JSON allow to customize the request header
        /// </summary>
        public const string ContentTypeJson = "application/json";
        /// <summary>
        /// Content Type Text allow to customize the request header
        /// </summary>
        public const string ContentTypeText = "plain/text";
        /// <summary>
        /// Content Type XML allow to customize the request header
        /// </summary>
        public const string ContentTypeXml = "application/xml";
        /// <summary>
        /// Http request methods GET
        /// </summary>
        public const string RequestMethodGet = "GET";
        /// <summary>
        /// Http request methods POST
        /// </summary>
        public const string RequestMethodPost = "POST";

        /// <summary>
        /// Provider to for Rest related authentication. Please keep in mind if that isn't set additional authentication won't happen.
        /// </summary>
        protected IAuthenticationProvider AuthenticationProvider { get; set; }
    }
}
