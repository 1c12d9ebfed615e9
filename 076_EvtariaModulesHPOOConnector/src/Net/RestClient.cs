/*
 * Sends GET and JSON POST requests with HttpWebRequest to paths under one endpoint, and reads each
 * response into a RestResponse holding the body text and status code. Clients come from Create<T>,
 * which sets the endpoint, an optional Basic Authorization header and UTF-8 as the default
 * encoding. GetAsync and PostAsync build a request through CreateHttpRequest, await the response
 * and pass it to ReadWebResponseAsync, which picks a decoder through GetHttpContentEncoding. The
 * synchronous CreateHttpPostRequest blocks for up to ten seconds while a callback writes the body.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Evtaria.Common.Logging;

using Newtonsoft.Json;

namespace Evtaria.Modules.HPOOConnector.Net
{
    public class RestClient : BaseClient, IDisposable
    {
        /// <summary>
        /// Base address; request paths are appended to it after slashes are trimmed (see
        /// CreateHttpRequest).
        /// </summary>
        protected Uri Endpoint { get; set; }

        /// <summary>
        /// Complete header value such as "Basic ..."; it stays null when Create receives no
        /// username.
        /// </summary>
        protected string AuthenticationHeader { get; set; }

        /// <summary>
        /// Encodes POST bodies and is the fallback decoder for responses; Create sets it to UTF-8.
        /// </summary>
        protected Encoding DefaultEncoding { get; set; }

        protected JsonSerializer JsonSerializer { get; set; }

        /// <summary>
        /// Receives debug messages for failed body writes and for outgoing POSTs.
        /// </summary>
        public CTraceLogger Logger { get; set; } = CTraceLogger.GetDefaultLogger();

        protected HttpWebRequest CreateHttpGetRequest(string strRelativeUrl)
        {
            var webRequest = CreateHttpRequest(strRelativeUrl);
            webRequest.Method = REQUEST_METHOD_GET;
            return webRequest;
        }

        protected HttpWebRequest CreateHttpPostRequest(string strRelativeUrl, string strContent)
        {
            byte[] content;
            // The event starts signalled when there is no body, so the final wait returns at once;
            // otherwise only the write callback sets it.
            var contentWritten = new ManualResetEvent(string.IsNullOrWhiteSpace(strContent));
            var webRequest = CreateHttpRequest(strRelativeUrl);

            // Set POST method
            webRequest.Method = REQUEST_METHOD_POST;

            // Set content type to JSON
            webRequest.ContentType = CONTENT_TYPE_JSON;

            // Create request stream content
            if (!string.IsNullOrWhiteSpace(strContent))
            {

                // Get encoding
                var encoding = this.DefaultEncoding;

                // Get content bytes
                content = encoding.GetBytes(strContent);

                // Set ContentLength
                webRequest.ContentLength = content.Length;

                // Set ContentEncoding
                webRequest.Headers[HttpRequestHeader.ContentEncoding] = encoding.WebName;

                // Begin writing content to request stream
                webRequest.BeginGetRequestStream(
                    (asyncResult) =>
                    {
                        // Any failure in getting or writing the stream is only logged, so the
                        // caller still receives the request, possibly without its body.
                        try
                        {
                            // Get request stream
                            var requestStream = webRequest.EndGetRequestStream(asyncResult);
                            if (requestStream != null)
                            {
                                // Write content to request stream
                                requestStream.Write(content, 0, content.Length);

                                // Close stream
                                requestStream.Close();
                            }
                        }
                        catch (Exception ex)
                        {
                            this.Logger.LogDebug(
                                this, "CreateHttpPostRequest", "", "Writing request content failed: " + ex.Message);
                        }
                        finally
                        {
                            // Signal end of content write operation
                            contentWritten.Set();
                        }
                    },
                    null
                );
            }

            // Wait 10 seconds for content to be written to request stream
            contentWritten.WaitOne(10000);

            // Return web request
            return webRequest;
        }

        /// <summary>
        /// Awaits the request stream and writes the body before returning. Unlike the synchronous
        /// variant, no timeout applies here, and write failures reach the caller through the task.
        /// </summary>
        protected async Task<HttpWebRequest> CreateHttpPostRequestAsync(string strRelativeUrl, string strContent)
        {
            var contentWritten = new ManualResetEvent(false);

            var webRequest = CreateHttpRequest(strRelativeUrl);

            // Set POST method
            webRequest.Method = REQUEST_METHOD_POST;

            // Set content type to JSON
            webRequest.ContentType = CONTENT_TYPE_JSON;

            // Create request stream content
            if (!string.IsNullOrWhiteSpace(strContent))
            {

                // Get encoding
                var encoding = this.DefaultEncoding;

                // Get content bytes
                var content = encoding.GetBytes(strContent);

                // Set ContentLength
                webRequest.ContentLength = content.Length;

                // Set ContentEncoding
                webRequest.Headers[HttpRequestHeader.ContentEncoding] = encoding.WebName;

                // Get request stream
                var requestStream = await webRequest.GetRequestStreamAsync();
                if (requestStream != null)
                {
                    // Write content to request stream
                    await requestStream.WriteAsync(content, 0, content.Length);

                    // Close stream
                    requestStream.Close();
                }
            }

            // Return web request
            return webRequest;
        }

        protected HttpWebRequest CreateHttpRequest(string strRelativeUrl)
        {
            var webRequest =
                WebRequest
                    .CreateHttp(string.Format("{0}/{1}", this.Endpoint.AbsoluteUri.TrimEnd('/'), strRelativeUrl.TrimStart('/')));
            // Set "Authorization" header
            webRequest.Headers[HttpRequestHeader.Authorization] = AuthenticationHeader;
            return webRequest;
        }

        /// <summary>
        /// Returns null for a null response; otherwise reads the whole body with the encoding
        /// chosen by GetHttpContentEncoding. If reading fails, Content is null but the status code
        /// is kept.
        /// </summary>
        protected RestResponse ReadWebResponse(HttpWebResponse webResponse)
        {
            if (webResponse == null)
            {
                return null;
            }

            var responseContentType = webResponse.ContentType;
            var responseEncoding = GetHttpContentEncoding(webResponse);
            string content = null;

            try
            {
                using (var responseStream = webResponse.GetResponseStream())
                {
                    using (var streamReader = new StreamReader(responseStream, responseEncoding))
                    {
                        content = streamReader.ReadToEnd();
                    }
                }
            }
            catch
            {
                content = null;
            }

            return new RestResponse() { Content = content, StatusCode = webResponse.StatusCode };
        }

        /// <summary>
        /// Asynchronous twin of ReadWebResponse with the same handling of null and failed reads;
        /// GetAsync and PostAsync rely on it.
        /// </summary>
        protected async Task<RestResponse> ReadWebResponseAsync(HttpWebResponse webResponse)
        {
            if (webResponse == null)
            {
                return null;
            }

            var responseContentType = webResponse.ContentType;
            var responseEncoding = GetHttpContentEncoding(webResponse);
            string content = null;

            try
            {
                using (var responseStream = webResponse.GetResponseStream())
                {
                    using (var streamReader = new StreamReader(responseStream, responseEncoding))
                    {
                        content = await streamReader.ReadToEndAsync();
                    }
                }
            }
            catch
            {
                content = null;
            }

            return new RestResponse() { Content = content, StatusCode = webResponse.StatusCode };
        }

        /// <summary>
        /// Maps the Content-Encoding header, not the charset in Content-Type, to UTF-8, Unicode or
        /// BigEndianUnicode by matching WebName without regard to case. "UTF-8" gives
        /// Encoding.UTF8, while a missing header or a value such as "gzip" falls back to
        /// DefaultEncoding.
        /// </summary>
        protected Encoding GetHttpContentEncoding(HttpWebResponse response)
        {
            if (response == null)
            {
                return this.DefaultEncoding;
            }
            var strWebName = response.Headers[HttpResponseHeader.ContentEncoding];
            if (string.IsNullOrWhiteSpace(strWebName))
            {
                return this.DefaultEncoding;
            }
            if (Encoding.UTF8.WebName.Equals(strWebName, StringComparison.OrdinalIgnoreCase))
            {
                return Encoding.UTF8;
            }
            if (Encoding.Unicode.WebName.Equals(strWebName, StringComparison.OrdinalIgnoreCase))
            {
                return Encoding.Unicode;
            }
            if (Encoding.BigEndianUnicode.WebName.Equals(strWebName, StringComparison.OrdinalIgnoreCase))
            {
                return Encoding.BigEndianUnicode;
            }
            return this.DefaultEncoding;
        }

        /// <summary>
        /// Sends a GET and reads the body. An error status makes GetResponseAsync throw a
        /// WebException, so such responses never reach ReadWebResponseAsync here.
        /// </summary>
        protected async Task<RestResponse> GetAsync(string strUrl)
        {
            var getRequest = CreateHttpGetRequest(strUrl);

            // The 'as' cast gives null for a non-HTTP response, and ReadWebResponseAsync turns
            // that into a null result.
            var webResponse = (await getRequest.GetResponseAsync()) as HttpWebResponse;

            return await ReadWebResponseAsync(webResponse);
        }

        /// <summary>
        /// Builds the request with its body already written, logs the target URI and body, then
        /// awaits and reads the response; error statuses throw as in GetAsync.
        /// </summary>
        protected async Task<RestResponse> PostAsync(string strUrl, string strContent)
        {
            var postRequest = await this.CreateHttpPostRequestAsync(strUrl, strContent);

            this.Logger.LogDebug(
                this, "PostAsync", "", $"Sending Post request to {postRequest.RequestUri}: \r\n" + strContent);

            var webResponse = (await postRequest.GetResponseAsync()) as HttpWebResponse;

            return await ReadWebResponseAsync(webResponse);
        }

        /// <summary>
        /// Creates a client without credentials, so AuthenticationHeader stays null.
        /// </summary>
        public static T Create<T>(Uri uriEndpoint)
            where T : RestClient, new()
        {
            return Create<T>(uriEndpoint, null, null);
        }

        /// <summary>
        /// Builds a T with the endpoint, an optional Basic header and UTF-8 as the default
        /// encoding. Any exception, including the one thrown for a null URI, is caught and null is
        /// returned, so callers must check the result for null.
        /// </summary>
        public static T Create<T>(Uri uriEndpoint, string strUsername, string strPassword)
            where T : RestClient, new()
        {
            try
            {
                if (uriEndpoint == null)
                {
                    throw new ArgumentNullException("Endpoint URI is null.");
                }

                var strEndpoint = uriEndpoint.AbsoluteUri;

                var newClient = new T();

                // A password without a username adds no header; a username with a null password
                // encodes "user:".
                if (!string.IsNullOrEmpty(strUsername))
                {
                    newClient.AuthenticationHeader = BaseClient.CreateBasicAuthenticationHeader(strUsername, strPassword);
                }

                // The endpoint is rebuilt from its absolute string, so the client gets its own Uri
                // instance.
                newClient.Endpoint = new Uri(strEndpoint, UriKind.Absolute);

                newClient.DefaultEncoding = Encoding.UTF8;

                return newClient;
            }
            catch (Exception)
            {
                // Nothing to do here
            }
            return null;
        }

        public void Dispose()
        {
        }
    }
    /// <summary>
    /// Result of a request: the decoded body text, null when reading failed, and the HTTP status
    /// code.
    /// </summary>
    public class RestResponse
    {
        public string Content { get; set; }
        public HttpStatusCode StatusCode { get; set; }
    }
}
