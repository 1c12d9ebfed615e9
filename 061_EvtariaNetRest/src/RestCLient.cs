using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evtaria.Net.Rest {
  /// <summary>
  /// Base class for REST clients.
  /// </summary>
  public class RestClient : BaseClient, IDisposable {
    #region Properties
    /// <summary>
    /// Additional headers to be sent with every request.
    /// </summary>
    public WebHeaderCollection Headers { get; set; }

    /// <summary>
    /// Authentication header, if authentication is required.
    /// </summary>
    protected String AuthenticationHeader { get; set; }

    /// <summary>
    /// Referer
    /// </summary>
    protected String Referer { get; set; }

    /// <summary>
    /// Gets or sets the default character encoding
    /// </summary>
    protected Encoding DefaultEncoding { get; set; }

    /// <summary>
    /// Gets or sets the REST API endpoint.
    /// </summary>
    protected Uri Endpoint { get; set; }

    /// <summary>
    /// Gets or sets the JSON serializer.
    /// </summary>
    protected JsonSerializer JsonSerializer { get; set; }
    #endregion

    #region Constructors
    /// <summary>
    /// Default constructor.
    /// </summary>
    public RestClient() {
      // Created here so callers can add headers before the first request; CreateHttpRequest copies
      // them into every request.
      this.Headers = new WebHeaderCollection();
    }
    #endregion

    #region Protected methods
    /// <summary>
    /// Creates a GET request.
    /// </summary>
    /// <param name="strRelativeUrl">
    /// The relative URL. The endpoint URL is not part of this URL; it will be added automatically.
    /// </param>
    /// <returns>The GET request.</returns>
    protected HttpWebRequest CreateHttpGetRequest(String strRelativeUrl) {
      var request = CreateHttpRequest(strRelativeUrl);
      request.Method = REQUEST_METHOD_GET;
      return request;
    }

    /// <summary>
    /// Creates a POST request.
    /// </summary>
    /// <param name="strRelativeUrl">
    /// The relative URL. The endpoint URL is not part of this URL; it will be added automatically.
    /// </param>
    /// <param name="strContent">Content that is to be sent.</param>
    /// <param name="strContentType">When NULL, the default is "application/json".</param>
    /// <returns>The POST request.</returns>
    protected HttpWebRequest CreateHttpPostRequest(
      String strRelativeUrl, String strContent, String strContentType = null) {
      var contentWritten = new ManualResetEvent(String.IsNullOrWhiteSpace(strContent));
      var webRequest = CreateHttpRequest(strRelativeUrl);
      webRequest.Method = REQUEST_METHOD_POST;
      if (String.IsNullOrWhiteSpace(strContentType)) {
        webRequest.ContentType = CONTENT_TYPE_JSON;
      }
      else {
        webRequest.ContentType = strContentType;
      }
      if (!String.IsNullOrWhiteSpace(strContent)) {
        Encoding encoding = this.DefaultEncoding;
        // DefaultEncoding is only set by Create; a client built with new alone has a null encoding
        // here.
        var bContent = encoding.GetBytes(strContent);
        webRequest.ContentLength = bContent.Length;
        // The encoding's web name is sent as Content-Encoding; GetHttpContentEncoding reads the
        // same header back when choosing how to decode a response.
        webRequest.Headers[HttpRequestHeader.ContentEncoding] = encoding.WebName;
        // The callback writes the body on another thread; the wait below keeps the request from
        // being returned before the body is written.
        webRequest.BeginGetRequestStream(
          (asyncResult) => {
            try {
              Stream stream = webRequest.EndGetRequestStream(asyncResult);
              if (stream != null) {
                stream.Write(bContent, 0, bContent.Length);
                stream.Close();
              }
            }
            catch {
              // The request is still returned; getting its response reports the failure.
            }
            contentWritten.Set();
          }, null);
      }
      // Waits at most ten seconds, then returns the request whether or not the body was written.
      contentWritten.WaitOne(10000);
      return webRequest;
    }

    /// <summary>
    /// Creates a POST request.
    /// </summary>
    /// <param name="strRelativeUrl">
    /// The relative URL. The endpoint URL is not part of this URL; it will be added automatically.
    /// </param>
    /// <param name="strContent">Content that is to be sent.</param>
    /// <param name="strContentType">When NULL, the default is "application/json".</param>
    /// <returns>The POST request.</returns>
    protected async Task<HttpWebRequest> CreateHttpPostRequestAsync(String strRelativeUrl, String strContent, String strContentType = null) {
      var contentWritten = new ManualResetEvent(false);
      var webRequest = CreateHttpRequest(strRelativeUrl);
      webRequest.Method = REQUEST_METHOD_POST;
      if (String.IsNullOrWhiteSpace(strContentType)) {
        webRequest.ContentType = CONTENT_TYPE_JSON;
      }
      else {
        webRequest.ContentType = strContentType;
      }
      // Whitespace-only content is not sent, and no Content-Length is set for it.
      if (!String.IsNullOrWhiteSpace(strContent)) {
        var encoding = this.DefaultEncoding;
        var bContent = encoding.GetBytes(strContent);
        webRequest.ContentLength = bContent.Length;
        webRequest.Headers[HttpRequestHeader.ContentEncoding] = encoding.WebName;
        // The request stream is awaited here, so unlike CreateHttpPostRequest no event or timeout
        // is involved.
        var requestStream = await webRequest.GetRequestStreamAsync();
        if (requestStream != null) {
          await requestStream.WriteAsync(bContent, 0, bContent.Length);
          requestStream.Close();
        }
      }
      return webRequest;
    }

    /// <summary>
    /// Create a new HTTP request.
    /// </summary>
    /// <param name="strRelativeUrl">
    /// The URL relative to the endpoint URL. Do not include the endpoint URL; it will be added automatically.
    /// </param>
    /// <returns>HttpWebRequest object.</returns>
    protected HttpWebRequest CreateHttpRequest(String strRelativeUrl) {
      //
      // Prepare full request URL.
      var strFullUrl = this.Endpoint.AbsoluteUri;
      if (!String.IsNullOrWhiteSpace(strRelativeUrl)) {
        strRelativeUrl = strRelativeUrl.TrimStart('/');
        strFullUrl = strFullUrl.TrimEnd('/');
        strFullUrl = String.Format(
          "{0}/{1}",
          strFullUrl,
          strRelativeUrl);
      }
      var request = WebRequest.CreateHttp(strFullUrl);
      //
      // Authentication header.
      request.Headers[HttpRequestHeader.Authorization] = this.AuthenticationHeader;
      if (!String.IsNullOrWhiteSpace(this.Referer)) request.Referer = this.Referer;
      //
      // Additional headers.
      TryAddHeaders(request, this.Headers);
      return request;
    }

    /// <summary>
    /// Gets the encoding used in the HTTP response.
    /// </summary>
    /// <param name="response">The response.</param>
    /// <returns>The character encoding.</returns>
    protected Encoding GetHttpContentEncoding(HttpWebResponse response) {
      if (response == null) return this.DefaultEncoding;
      var strEncoding = response.Headers[HttpResponseHeader.ContentEncoding];
      // Only UTF-8, UTF-16 little and big endian are recognised; any other value falls back to
      // DefaultEncoding.
      if (String.IsNullOrWhiteSpace(strEncoding)) return this.DefaultEncoding;
      else if (Encoding.UTF8.WebName.Equals(strEncoding, StringComparison.OrdinalIgnoreCase)) return Encoding.UTF8;
      else if (Encoding.Unicode.WebName.Equals(strEncoding, StringComparison.OrdinalIgnoreCase)) return Encoding.Unicode;
      else if (Encoding.BigEndianUnicode.WebName.Equals(strEncoding, StringComparison.OrdinalIgnoreCase)) return Encoding.BigEndianUnicode;
      else return this.DefaultEncoding;
    }

    /// <summary>
    /// Reads the response stream content to a string.
    /// </summary>
    /// <param name="webResponse">The response.</param>
    /// <returns>The response.</returns>
    protected RestResponse ReadWebResponse(HttpWebResponse webResponse) {
      if (webResponse == null) return null;
      var contentType = webResponse.ContentType;
      var encoding = GetHttpContentEncoding(webResponse);
      String strContent = null;
      try {
        // A failing read is caught below, leaving Content null while the status code is still
        // reported.
        using (var responseStream = webResponse.GetResponseStream()) {
          using (var streamReader = new StreamReader(responseStream, encoding)) {
            strContent = streamReader.ReadToEnd();
          }
        }
      }
      catch {
        strContent = null;
      }
      // The response is neither closed nor disposed here; that stays with the caller.
      var response = new RestResponse {
        Content = strContent,
        StatusCode = webResponse.StatusCode
      };
      return response;
    }

    /// <summary>
    /// Reads the response stream content to a string.
    /// </summary>
    /// <param name="webResponse">The response.</param>
    /// <returns>The response.</returns>
    protected async Task<RestResponse> ReadWebResponseAsync(HttpWebResponse webResponse) {
      if (webResponse == null) return null;
      var contentType = webResponse.ContentType;
      var encoding = GetHttpContentEncoding(webResponse);
      String strContent = null;
      try {
        // Same rules as ReadWebResponse: a read failure gives null Content but keeps the status
        // code.
        using (var responseStream = webResponse.GetResponseStream()) {
          using (var streamReader = new StreamReader(responseStream, encoding)) {
            strContent = await streamReader.ReadToEndAsync();
          }
        }
      }
      catch {
        strContent = null;
      }
      var response = new RestResponse {
        Content = strContent,
        StatusCode = webResponse.StatusCode
      };
      return response;
    }

    /// <summary>
    /// Adds a collection of headers to the request.
    /// </summary>
    /// <param name="webRequest">The request.</param>
    /// <param name="headers">The headers.</param>
    /// <returns>True, if the operation was successful.</returns>
    protected Boolean TryAddHeaders(HttpWebRequest webRequest, WebHeaderCollection headers) {
      try {
        if (headers == null) return false;
        // Names and values that are empty or whitespace are skipped rather than sent.
        foreach (var strKeyObject in headers.Keys) {
          var strName = strKeyObject as String;
          if (String.IsNullOrWhiteSpace(strName)) continue;
          var strValue = headers[strName];
          if (String.IsNullOrWhiteSpace(strValue)) continue;
          // Add throws for restricted headers such as Content-Length; the catch then stops the
          // loop and reports false.
          webRequest.Headers.Add(strName, strValue);
        }
        return true;
      }
      catch {
        return false;
      }
    }

    /// <summary>
    /// Make a GET request.
    /// </summary>
    /// <param name="strUrl">
    /// URL, relative to the endpoint URL.
    /// </param>
    /// <returns>
    /// Web server response, or NULL if something went wrong.
    /// </returns>
    protected async Task<RestResponse> GetAsync(String strUrl) {
      var webRequest = CreateHttpGetRequest(strUrl);
      // GetResponseAsync throws a WebException for error status codes, so those never reach
      // ReadWebResponseAsync.
      var response = await webRequest.GetResponseAsync() as System.Net.HttpWebResponse;
      return await this.ReadWebResponseAsync(response);
    }

    /// <summary>
    /// Make a POST request.
    /// </summary>
    /// <param name="strUrl">
    /// URL, relative to endpoint URL.
    /// </param>
    /// <param name="strContent">
    /// Content to POST.
    /// </param>
    /// <param name="strContentType">
    /// Content Type, or NULL to use the default ("application/json").
    /// </param>
    /// <returns>Web server response.</returns>
    protected async Task<RestResponse> PostAsync(String strUrl, String strContent, String strContentType = null) {
      var webRequest = await CreateHttpPostRequestAsync(strUrl, strContent, strContentType);
      // As in GetAsync, an error status code surfaces as a WebException instead of a RestResponse.
      var response = await webRequest.GetResponseAsync() as System.Net.HttpWebResponse;
      return await this.ReadWebResponseAsync(response);
    }
    #endregion

    #region Static methods
    /// <summary> Creates a new instance of a REST client.
    /// </summary>
    /// <typeparam name="T">The REST client type.</typeparam>
    /// <param name="uriEndpoint">Endpoint URL.</param>
    /// <returns>A new REST client.</returns>
    public static T Create<T>(Uri uriEndpoint) where T : RestClient, new() {
      return RestClient.Create<T>(uriEndpoint, null, null);
    }

    /// <summary> Creates a new instance of a REST client with authentication.
    /// </summary>
    /// <typeparam name="T">The REST client type.</typeparam>
    /// <param name="uriEndpoint">Endpoint URL.</param>
    /// <param name="strUsername">Username.</param>
    /// <param name="strPassword">Password.</param>
    /// <returns>A new REST client, or NULL if something went wrong.</returns>
    public static T Create<T>(Uri uriEndpoint, String strUsername, String strPassword) where T : RestClient, new() {
      try {
        //
        // Check call parameters.
        if (uriEndpoint == null) throw new ArgumentNullException("Endpoint URI is null.");
        // The endpoint is rebuilt from its absolute form, so a relative URI throws here and Create
        // returns null.
        var strEndpoint = uriEndpoint.AbsoluteUri;
        //
        // Instantiate REST client.
        var restClient = new T();
        //
        // Set-up authentication.
        if (!String.IsNullOrEmpty(strUsername)) {
          restClient.AuthenticationHeader = RestClient.CreateBasicAuthenticationHeader(strUsername, strPassword);
        }
        restClient.Endpoint = new Uri(strEndpoint, UriKind.Absolute);
        restClient.DefaultEncoding = Encoding.UTF8;
        return restClient;
      }
      catch (Exception) {
        // Any failure, including a null endpoint, is reported as null instead of an exception.
        return null;
      }
    }
    #endregion

    #region IDisposable
    /// <summary>
    /// Release resources.
    /// </summary>
    public void Dispose() {
    }
    #endregion
  }
}
