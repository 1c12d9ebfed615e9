using System.Collections.Generic;
using System.Net;

namespace Evtaria.Net
{
    /// <summary>
    /// Http request object
    /// </summary>
    public class HttpRequest
    {
        /// <summary>
        /// These constants are separate from BaseClient.ContentTypeJson and
        /// BaseClient.ContentTypeXml, so changing a value in one class leaves the other unchanged.
        /// Code that compares content types should use one source consistently.
        /// </summary>
        public const string CONTENT_TYPE_JSON = "application/json";
        public const string CONTENT_TYPE_XML = "application/xml";

        /// <summary>
        /// Gets or sets the Accept.
        /// </summary>
        /// <value>The Accept.</value>
        public string Accept { get; set; }
        /// <summary>
        /// Gets or sets the Accept language.
        /// </summary>
        /// <value>The Accept language.</value>
        public string AcceptLanguage { get; set; }
        /// <summary>
        /// Gets or sets the additional headers.
        /// </summary>
        /// <value>The additional headers.</value>
        public Dictionary<string, string> AdditionalHeaders { get; set; }
        /// <summary>
        /// Gets or sets the authorization used for http request.
        /// </summary>
        /// <value>The authorization used for http request.</value>
        public string Authorization { get; set; }
        /// <summary>
        /// Gets or sets the content of the body of the http request.
        /// </summary>
        /// <value>The content of the body of the http request.</value>
        public string Content { get; set; }
        /// <summary>
        /// Gets or sets the content of the body of the http request.
        /// </summary>
        /// <value>The content of the body of the http request.</value>
        public object ContentObject { get; set; }
        /// <summary>
        /// Gets or sets the type of the content of the http request.
        /// </summary>
        /// <value>The type of the content of the http request.</value>
        public string ContentType { get; set; }
        /// <summary>
        /// Gets or sets the cookie key.
        /// </summary>
        /// <value>The cookie key.</value>
        public string CookieKey { get; set; }
        /// <summary>
        /// Gets or sets the current number of attempts the request has retried.
        /// </summary>
        /// <value>The current count.</value>
        public int CurrentAttemptCount { get; set; }
        /// <summary>
        /// Allows users to send requests that have headers accepting json or xml.
        /// </summary>
        /// <value><c>true</c> if [do not set accept]; otherwise, <c>false</c>.</value>
        public bool DoNotSetContentType { get; set; }
        /// <summary>
        /// if set to <c>true</c> [ignore content length in response].
        /// </summary>
        /// <value><c>true</c> if [ignore content length in response]; otherwise, <c>false</c>.</value>
        public bool IgnoreContentLengthInResponse { get; set; }
        /// <summary>
        /// Gets or sets the type of the media.
        /// </summary>
        /// <value>The type of the media.</value>
        public string MediaType { get; set; }
        /// <summary>
        /// Gets or sets the modified since.
        /// </summary>
        /// <value>The modified since.</value>
        public string ModifiedSince { get; set; }
        /// <summary>
        /// Gets or sets the request cookies.
        /// </summary>
        /// <value>The request cookies.</value>
        public CookieCollection RequestCookies { get; set; }
        /// <summary>
        /// The HTTP request method type used for http request.
        /// </summary>
        /// <value>The http method.</value>
        public RequestMethods RequestMethod { get; set; }
        /// <summary>
        /// if set to <c>true</c> [set response cookies].
        /// </summary>
        /// <value><c>true</c> if [set response cookies]; otherwise, <c>false</c>.</value>
        public bool SetResponseCookies { get; set; }
        /// <summary>
        /// Gets or sets the URL of the http request.
        /// </summary>
        /// <value>The URL of the http request.</value>
        public string Url { get; set; }
        /// <summary>
        /// Gets or sets the web request.
        /// </summary>
        /// <value>The web request.</value>
        public HttpWebRequest WebRequest { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpRequest" /> class.
        /// </summary>
        /// <param name="strUrl">The URL of the http request.</param>
        public HttpRequest(string strUrl)
        {
            // The URL is stored exactly as given, with no null, empty or format check. An invalid
            // address is therefore only detected later, when something tries to use it.
            Url = strUrl;
            // GET is the default method, so a request built from a bare URL needs no further setup
            // before use. The method has to be set explicitly for any other verb.
            // AdditionalHeaders, RequestCookies and WebRequest are not initialized here and stay
            // null until a caller assigns them.
            RequestMethod = RequestMethods.GET;
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="System.String"/> to <see cref="HttpRequest"/>.
        /// </summary>
        /// <param name="strUrl">The URL of the http request.</param>
        /// <returns>
        /// The resulting <see cref="HttpRequest"/> object from conversion.
        /// </returns>
        public static implicit operator HttpRequest(string strUrl)
        {
            // Because this conversion is implicit, any string can be passed where an HttpRequest
            // is expected, and it becomes a GET request to that URL. A null string still produces
            // a request object, but its Url is null.
            return new HttpRequest(strUrl);
        }
    }
}
