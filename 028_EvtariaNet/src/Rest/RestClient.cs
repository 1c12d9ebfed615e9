/*
 * Builds HTTP requests against a base endpoint, writes JSON or XML bodies, and turns replies into
 * RestResponse objects. Every request passes through CreateHttpRequestAsync. It joins the relative
 * URL to Endpoint, asks the authentication provider for an Authorization header, sets cache and
 * conditional headers, copies the shared Headers and finally calls the subclass hook. The Get,
 * Post and Send methods build a request and read it through GetRestResponseAsync. On a 401 they
 * ask the provider to refresh and call themselves again while the attempt count stays below the
 * provider's maximum. Create fills Endpoint, DefaultEncoding and the provider; a client made with
 * new alone has both Endpoint and DefaultEncoding null.
 */
namespace Evtaria.Net.Rest
{
	using System;
	using System.Globalization;
	using System.IO;
	using System.Net;
	using System.Text;
	using System.Threading.Tasks;
	using System.Xml;
	using System.Xml.Serialization;

	using Evtaria.Net.Authentication;

	using Newtonsoft.Json;
	using Newtonsoft.Json.Converters;

	public class RestClient : BaseClient, IDisposable
	{
		/// <summary>
		/// Chooses the serializer for request bodies and the deserializer for results; a new client
		/// uses Json, the first member.
		/// </summary>
		protected enum ContentFormats
		{
			Json,
			Xml
		}

		/// <summary>
		/// Set by Dispose(bool), so a second Dispose call returns at once.
		/// </summary>
		protected bool _bDisposed;

		/// <summary>
		/// Copied onto every request by TryAddHeaders after the built-in headers, so an entry here
		/// overrides them; entries with a blank name or value are skipped. Dispose sets this to
		/// null, and requests then go out without these headers.
		/// </summary>
		public WebHeaderCollection Headers { get; set; }

		/// <summary>
		/// Milliseconds, as Task.Wait(int) reads it; zero or less waits without limit. Only
		/// GetAsync and SendAsync apply it, not PostAsync.
		/// </summary>
		public int Timeout { get; set; }

		/// <summary>
		/// When true, every response header is copied into RestResponse.Headers, on error replies
		/// as well as successful ones.
		/// </summary>
		protected bool AddResponseHeadersToResult { get; set; }

		protected ContentFormats ContentFormat { get; set; }

		/// <summary>
		/// Encodes string POST bodies and is the fallback of GetHttpContentEncoding; Create sets it
		/// to UTF-8.
		/// </summary>
		protected Encoding DefaultEncoding { get; set; }

		/// <summary>
		/// Base address; CreateHttpRequestAsync reads its AbsoluteUri for every request, so it must
		/// be set before any call.
		/// </summary>
		protected Uri Endpoint { get; set; }

		/// <summary>
		/// Only used when deserializing JSON results; request bodies are serialized with default
		/// settings.
		/// </summary>
		protected JsonConverter[] JsonConverters { get; set; }

		protected string Referer { get; set; }

		public RestClient()
		{
			Headers = new WebHeaderCollection();
		}

		/// <summary>
		/// Runs last in CreateHttpRequestAsync, after authentication and all headers, so an
		/// override sees the finished request. Because of ref, an override may also replace the
		/// request, and the replacement is what gets returned.
		/// </summary>
		protected virtual void AddAdditionalHttpRequestProperties(ref HttpWebRequest webRequest)
		{ }

		protected async Task<HttpWebRequest> CreateHttpGetRequestAsync(string strRelativeUrl)
		{
			return await CreateHttpGetRequestAsync(strRelativeUrl, null);
		}

		/// <summary>
		/// strIfModifiedSince is read as an HTTP date and sent as If-Modified-Since; null or
		/// whitespace omits the header.
		/// </summary>
		protected async Task<HttpWebRequest> CreateHttpGetRequestAsync(string strRelativeUrl, string strIfModifiedSince)
		{
			HttpWebRequest webRequest = await this.CreateHttpRequestAsync(strRelativeUrl, strIfModifiedSince);
			webRequest.Method = RequestMethodGet;
			return webRequest;
		}

		/// <summary>
		/// The content type follows ContentFormat. A body is written only when content differs from
		/// default(T), so a null reference or a value type at its zero value, such as an int 0,
		/// sends no body.
		/// </summary>
		protected async Task<HttpWebRequest> CreateHttpPostRequestAsync<T>(string strRelativeUrl, T content)
		{
			HttpWebRequest webRequest = await this.CreateHttpRequestAsync(strRelativeUrl);
			webRequest.Method = RequestMethodPost;
			if (ContentFormat == ContentFormats.Json)
			{
				webRequest.ContentType = ContentTypeJson;
			}
			else if (ContentFormat == ContentFormats.Xml)
			{
				webRequest.ContentType = ContentTypeXml;
			}
			
			if (!Equals(content, default(T)))
			{
				using (Stream requestStream = await webRequest.GetRequestStreamAsync())
				{
					using (StreamWriter streamWriter = new StreamWriter(requestStream))
					{
						if (ContentFormat == ContentFormats.Json)
						{
							string strContent = JsonConvert.SerializeObject(content);
							streamWriter.Write(strContent);
						}
						else if (ContentFormat == ContentFormats.Xml)
						{
							StringBuilder sb = new StringBuilder();
							// The XML goes into a StringBuilder with no declaration, so the body
							// starts directly at the root element.
							using (XmlWriter xmlWriter = XmlWriter.Create(sb,
							                                              new XmlWriterSettings {OmitXmlDeclaration = true}))
							{
								XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
								xmlSerializer.Serialize(xmlWriter, content);
							}
							// Removes the two namespace declarations XmlSerializer adds to the
							// root element; the strings must match the serializer output exactly,
							// leading space included, or nothing is removed.
							sb.Replace(" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"", "");
							sb.Replace(" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", "");
							string strContent = sb.ToString();
							streamWriter.Write(strContent);
						}
						
						streamWriter.Flush();
					}
				}
			}
			
			return webRequest;
		}

		/// <summary>
		/// A blank content type falls back to JSON. A null body sends nothing, while an empty
		/// string sends a zero-length body. ContentLength counts bytes, not characters, so with
		/// UTF-8 a single "é" gives ContentLength 2.
		/// </summary>
		protected async Task<HttpWebRequest> CreateHttpPostRequestAsync(string strRelativeUrl, string strContent, string strContentType = null)
		{
			HttpWebRequest webRequest = await CreateHttpRequestAsync(strRelativeUrl);
			webRequest.Method = RequestMethodPost;
			webRequest.ContentType = String.IsNullOrWhiteSpace(strContentType) ? ContentTypeJson : strContentType;

			if (strContent != null)
			{
				Encoding encoding = DefaultEncoding;
				byte[] content = encoding.GetBytes(strContent);
				webRequest.ContentLength = content.Length;
				// The encoding name, such as "utf-8", goes in Content-Encoding, the same header
				// GetHttpContentEncoding reads on responses.
				webRequest.Headers[HttpRequestHeader.ContentEncoding] = encoding.WebName;
				using (Stream requestStream = await webRequest.GetRequestStreamAsync())
				{
					if (requestStream != null)
					{
						await requestStream.WriteAsync(content, 0, content.Length);
					}
				}
			}

			return webRequest;
		}

		/// <summary>
		/// Builds the request from an HttpRequest description, setting the method first and then
		/// cookies and headers. Authorization here replaces the provider's header, and
		/// AdditionalHeaders are applied after it, so they can replace it again. The content type
		/// is only touched when DoNotSetContentType is false.
		/// </summary>
		protected async Task<HttpWebRequest> CreateHttpRequestAsync(HttpRequest request)
		{
			HttpWebRequest webRequest = await this.CreateHttpRequestAsync(request.Url, request.ModifiedSince);
			webRequest.Method = request.RequestMethod.ToString();
			if (request.RequestCookies != null)
			{
				webRequest.CookieContainer = new CookieContainer();
				foreach (object cookie in request.RequestCookies)
				{
					// Each item is cast with as, so an item that is not a Cookie is passed on as
					// null.
					webRequest.CookieContainer.Add(webRequest.RequestUri, cookie as Cookie);
				}
			}
			if (!String.IsNullOrEmpty(request.Authorization))
			{
				webRequest.Headers["Authorization"] = request.Authorization;
			}
			if (!String.IsNullOrEmpty(request.Accept))
			{
				webRequest.Accept = request.Accept;
			}
			if (!String.IsNullOrEmpty(request.AcceptLanguage))
			{
				webRequest.Headers["Accept-Language"] = request.AcceptLanguage;
			}
			if (request.AdditionalHeaders != null)
			{
				foreach (string strEntry in request.AdditionalHeaders.Keys)
				{
					webRequest.Headers[strEntry] = request.AdditionalHeaders[strEntry];
				}
			}
			if (!request.DoNotSetContentType)
			{
				if (!String.IsNullOrEmpty(request.ContentType))
				{
					webRequest.ContentType = request.ContentType;
				}
				else if (ContentFormat == ContentFormats.Json)
				{
					webRequest.ContentType = ContentTypeJson;
				}
				else if (ContentFormat == ContentFormats.Xml)
				{
					webRequest.ContentType = ContentTypeXml;
				}
			}

			// Without Content or ContentObject the request stream is never opened, so the request
			// carries no body.
			if (String.IsNullOrEmpty(request.Content) && request.ContentObject == null)
			{
				return webRequest;
			}

			using (Stream requestStream = await webRequest.GetRequestStreamAsync())
			{
				using (StreamWriter streamWriter = new StreamWriter(requestStream))
				{
					// Explicit Content wins over ContentObject. Serialized text is stored back
					// into request.Content, so a retry through SendAsync with the same request
					// writes that text again without serializing. Unlike the generic POST, the XML
					// path uses the runtime type and keeps the namespace declarations.
					if (String.IsNullOrEmpty(request.Content))
					{
						if (ContentFormat == ContentFormats.Json)
						{
							request.Content = JsonConvert.SerializeObject(request.ContentObject);
						}
						else if (ContentFormat == ContentFormats.Xml)
						{
							StringBuilder sb = new StringBuilder();
							using (XmlWriter xmlWriter = XmlWriter.Create(sb,
							                                              new XmlWriterSettings {OmitXmlDeclaration = true}))
							{
								XmlSerializer xmlSerializer = new XmlSerializer(request.ContentObject.GetType());
								xmlSerializer.Serialize(xmlWriter, request.ContentObject);
							}
							request.Content = sb.ToString();
						}
					}

					streamWriter.Write(request.Content);
					streamWriter.Flush();
				}
			}
			
			return webRequest;
		}

		protected async Task<HttpWebRequest> CreateHttpRequestAsync(string strRelativeUrl)
		{
			return await this.CreateHttpRequestAsync(strRelativeUrl, null);
		}

		protected async Task<HttpWebRequest> CreateHttpRequestAsync(string strRelativeUrl, string strIfModifiedSince)
		{
			// The relative part loses its leading slashes and the endpoint its trailing ones
			// before being joined with one slash. For example, an endpoint ending in "/api/" and a
			// relative URL "/items" give ".../api/items". A blank relative URL uses the endpoint
			// unchanged.
			string strEndpoint = Endpoint.AbsoluteUri;
			if (!String.IsNullOrWhiteSpace(strRelativeUrl))
			{
				strRelativeUrl = strRelativeUrl.TrimStart('/');
				strEndpoint = strEndpoint.TrimEnd('/');
				strEndpoint = String.Format("{0}/{1}", strEndpoint, strRelativeUrl);
			}
			
			HttpWebRequest webRequest = WebRequest.CreateHttp(strEndpoint);
			string strAuthorizationHeader = null;
			// The provider is asked on every request, retries included, so a refreshed token is
			// picked up automatically; a blank answer adds no header.
			if (AuthenticationProvider != null)
			{
				strAuthorizationHeader = await AuthenticationProvider.GetAuthorizationHeader();
			}

			if (!String.IsNullOrWhiteSpace(strAuthorizationHeader))
			{
				webRequest.Headers[HttpRequestHeader.Authorization] = strAuthorizationHeader;
			}
			if (!String.IsNullOrWhiteSpace(Referer))
			{
				webRequest.Referer = Referer;
			}
			if (!String.IsNullOrWhiteSpace(strIfModifiedSince))
			{
				// Parsed with the invariant culture; a string DateTime.Parse cannot read throws
				// FormatException before the request is sent.
				webRequest.IfModifiedSince = DateTime.Parse(strIfModifiedSince, CultureInfo.InvariantCulture);
			}
			// Set before the shared Headers are copied, so a Cache-Control entry in Headers
			// replaces this value.
			webRequest.Headers[HttpRequestHeader.CacheControl] = "no-cache";

			// The result is ignored: if copying stops partway, the headers copied before the
			// failure stay on the request.
			TryAddHeaders(webRequest, Headers);

			AddAdditionalHttpRequestProperties(ref webRequest);
			
			return webRequest;
		}

		/// <summary>
		/// Maps the Content-Encoding response header to UTF-8, UTF-16 or UTF-16BE by comparing with
		/// each WebName, ignoring case. A missing header, a null response or any other value, gzip
		/// included, yields DefaultEncoding.
		/// </summary>
		protected Encoding GetHttpContentEncoding(HttpWebResponse response)
		{
			if (response == null)
			{
				return DefaultEncoding;
			}
			
			string strEncoding = response.Headers[HttpResponseHeader.ContentEncoding];
			if (String.IsNullOrWhiteSpace(strEncoding))
			{
				return DefaultEncoding;
			}
			
			if (Encoding.UTF8.WebName.Equals(strEncoding, StringComparison.OrdinalIgnoreCase))
			{
				return Encoding.UTF8;
			}
			
			if (Encoding.Unicode.WebName.Equals(strEncoding, StringComparison.OrdinalIgnoreCase))
			{
				return Encoding.Unicode;
			}
			
			if (Encoding.BigEndianUnicode.WebName.Equals(strEncoding, StringComparison.OrdinalIgnoreCase))
			{
				return Encoding.BigEndianUnicode;
			}
			
			return DefaultEncoding;
		}

		/// <summary>
		/// Reads the request that SendAsync stored in request.WebRequest and returns null if there
		/// is none. Cookies are taken only when SetResponseCookies is set and CookieKey names a
		/// header; that header's value is parsed in Set-Cookie form against the request URI.
		/// </summary>
		protected async Task<RestResponse<T>> GetRestResponseAsync<T>(HttpRequest request)
		{
			if (request == null || request.WebRequest == null)
			{
				return null;
			}

			RestResponse<T> restResponse = new RestResponse<T>();
			HttpWebRequest webRequest = request.WebRequest;
			try
			{
				// HttpWebRequest throws WebException for error statuses. The catch below reads
				// their status and headers, so a 401 comes back as an ordinary RestResponse with
				// StatusCode Unauthorized, which the retry checks rely on.
				WebResponse webResponse = await webRequest.GetResponseAsync();
				HttpWebResponse httpResponse = webResponse as HttpWebResponse;
				if (httpResponse != null)
				{
					ReadResponseStatus(restResponse, httpResponse);
					ReadResponseHeaders(restResponse, httpResponse, AddResponseHeadersToResult);
					await ReadResponseContentAsync(restResponse, httpResponse, request.IgnoreContentLengthInResponse);
					if (request.SetResponseCookies && !String.IsNullOrEmpty(request.CookieKey))
					{
						string strCookies = httpResponse.Headers[request.CookieKey];
						if (strCookies != null)
						{
							CookieContainer cookies = new CookieContainer();
							cookies.SetCookies(webRequest.RequestUri, strCookies);
							CookieCollection cookieCollection = cookies.GetCookies(webRequest.RequestUri);
							restResponse.Cookies = cookieCollection;
						}
					}
				}
				else
				{
					// A response that is not HTTP is reported as RequestTimeout with a fixed
					// description.
					restResponse.StatusCode = HttpStatusCode.RequestTimeout;
					restResponse.StatusDescription = "No response received.";
				}
			}
			catch (WebException webex)
			{
				HttpWebResponse httpResponse = webex.Response as HttpWebResponse;
				if (httpResponse != null)
				{
					// Errors while reading status or headers are swallowed. For example, an
					// unreadable Last-Modified leaves the status already copied, and the body of
					// an error reply is never read.
					try
					{
						ReadResponseStatus(restResponse, httpResponse);
						ReadResponseHeaders(restResponse, httpResponse, AddResponseHeadersToResult);
					}
					catch
					{ }
				}
				else
				{
					// A WebException with no HTTP response, such as a failed connection, reaches
					// the caller unchanged.
					throw;
				}
			}
			catch (JsonSerializationException)
			{
				// JSON deserialization failures from ReadResponseContentAsync reach the caller as
				// they are; only WebException is handled in this method.
				throw;
			}
			
			return restResponse;
		}

		protected async Task<RestResponse<string>> GetRestResponseAsync(HttpWebRequest webRequest, bool bIgnoreContentLength = false)
		{
			return await GetRestResponseAsync<string>(webRequest, bIgnoreContentLength);
		}

		/// <summary>
		/// Same flow as the HttpRequest overload. Cookies here come from the response's own Cookies
		/// collection rather than from a named header.
		/// </summary>
		protected async Task<RestResponse<T>> GetRestResponseAsync<T>(HttpWebRequest webRequest, bool bIgnoreContentLength = false)
		{
			if (webRequest == null)
			{
				return null;
			}

			RestResponse<T> restResponse = new RestResponse<T>();
			try
			{
				WebResponse webResponse = await webRequest.GetResponseAsync();
				HttpWebResponse httpResponse = webResponse as HttpWebResponse;
				if (httpResponse != null)
				{
					ReadResponseStatus(restResponse, httpResponse);
					ReadResponseHeaders(restResponse, httpResponse, AddResponseHeadersToResult);
					await ReadResponseContentAsync(restResponse, httpResponse, bIgnoreContentLength);
					restResponse.Cookies = httpResponse.Cookies;
				}
				else
				{
					restResponse.StatusCode = HttpStatusCode.RequestTimeout;
					restResponse.StatusDescription = "No response received.";
				}
			}
			catch (WebException webex)
			{
				HttpWebResponse httpResponse = webex.Response as HttpWebResponse;
				if (httpResponse != null)
				{
					try
					{
						ReadResponseStatus(restResponse, httpResponse);
						ReadResponseHeaders(restResponse, httpResponse, AddResponseHeadersToResult);
					}
					catch
					{ }
				}
				else
				{
					throw;
				}
			}
			catch (JsonSerializationException)
			{
				throw;
			}
			
			return restResponse;
		}

		// Method to authenticate again and refresh all authentication resources like Bearer Token, Cookies, etc...
		protected async void RetryRequest()
		{
			// The refresh result is discarded, and since the method is async void a caller cannot
			// await it or see its exceptions.
			await AuthenticationProvider.RefreshAuthenticationResources();
		}
		
		/// <summary>
		/// CurrentAttemptCount lives on the request, so it grows across the recursive retries
		/// below. The request is rebuilt on every attempt, which picks up a fresh Authorization
		/// header.
		/// </summary>
		protected async Task<RestResponse<T>> SendAsync<T>(HttpRequest request)
		{
			request.CurrentAttemptCount++;
			request.WebRequest = await this.CreateHttpRequestAsync(request);

			RestResponse<T> restResponse;
			if (Timeout > 0)
			{
				Task<RestResponse<T>> taskResponse = GetRestResponseAsync<T>(request);
				// Blocks the calling thread for up to Timeout milliseconds. When time runs out,
				// the request is aborted and a RestException with the Timeout code is thrown. An
				// exception inside the task surfaces here wrapped in AggregateException, unlike
				// the awaited branch.
				bool bResult = taskResponse.Wait(Timeout);
				if (!bResult)
				{
					request.WebRequest.Abort();
					throw new RestException(String.Format("Request timed out. URL: {0} | Timeout: {1}", request.Url, Timeout)){ErrorCode = RestErrorCodes.Timeout};
				}
				restResponse = taskResponse.Result;
			}
			else
			{
				restResponse = await GetRestResponseAsync<T>(request);
			}

			// With a maximum of 3, attempts 1 and 2 may retry and the third returns its 401, so at
			// most three requests are sent.
			if (restResponse.StatusCode == HttpStatusCode.Unauthorized && AuthenticationProvider != null && AuthenticationProvider.MaxAuthenticationAttempts > request.CurrentAttemptCount)
			{
				bool bAuthenticationSuccess = await AuthenticationProvider.RefreshAuthenticationResources();
				if (bAuthenticationSuccess)
				{
					return await SendAsync<T>(request);
				}
			}
			
			return restResponse;
		}

		/// <summary>
		/// Returns false for null headers or on any exception. A header that HttpWebRequest does
		/// not allow in its collection, such as Content-Length, throws ArgumentException; the
		/// headers copied before it stay.
		/// </summary>
		protected bool TryAddHeaders(HttpWebRequest webRequest, WebHeaderCollection headers)
		{
			try
			{
				if (headers == null)
				{
					return false;
				}

				foreach (string strHeaderKey in headers.AllKeys)
				{
					if (!String.IsNullOrWhiteSpace(strHeaderKey))
					{
						string strValue = headers[strHeaderKey];
						if (!String.IsNullOrWhiteSpace(strValue))
						{
							webRequest.Headers[strHeaderKey] = strValue;
						}
					}
				}

				return true;
			}
			catch
			{
				return false;
			}
		}

		private static void ReadResponseHeaders<T>(RestResponse<T> restResponse, HttpWebResponse webResponse, bool bAddAllResponseHeaders)
		{
			if (restResponse == null || webResponse == null)
			{
				return;
			}
			
			string strLastModified = webResponse.Headers["Last-Modified"];
			if (!String.IsNullOrWhiteSpace(strLastModified))
			{
				// DateTimeOffset.Parse uses the current culture. On the success path an unreadable
				// value throws, and that exception reaches the caller of GetRestResponseAsync.
				restResponse.LastModified = DateTimeOffset.Parse(strLastModified);
			}
			if (bAddAllResponseHeaders && webResponse.Headers != null && webResponse.Headers.Count > 0)
			{
				// Header names in AllKeys are distinct, so Add cannot collide; a header with
				// several values arrives as one comma-joined string.
				restResponse.Headers = new System.Collections.Generic.Dictionary<string, string>();
				foreach (string strKey in webResponse.Headers.AllKeys)
				{
					restResponse.Headers.Add(strKey, webResponse.Headers[strKey]);
				}
			}
		}

		private static void ReadResponseStatus<T>(RestResponse<T> restResponse, HttpWebResponse webResponse)
		{
			if (restResponse == null || webResponse == null)
			{
				return;
			}
			
			restResponse.StatusCode = webResponse.StatusCode;
			restResponse.StatusDescription = webResponse.StatusDescription;
		}

		private async Task ReadResponseContentAsync<T>(RestResponse<T> restResponse, HttpWebResponse webResponse, bool bIgnoreContentLength = false)
		{
			if (restResponse == null || webResponse == null)
			{
				return;
			}
			
			// The body is read only for statuses other than 204, and only when Content-Length is
			// positive or the ignore flag is set. A response without Content-Length reports -1, so
			// chunked replies need bIgnoreContentLength to be read.
			if (webResponse.StatusCode != HttpStatusCode.NoContent && (webResponse.ContentLength > 0 || bIgnoreContentLength))
			{
				using (Stream responseStream = webResponse.GetResponseStream())
				{
					// StreamReader defaults to UTF-8 with byte-order-mark detection;
					// GetHttpContentEncoding is not consulted here.
					using (StreamReader streamReader = new StreamReader(responseStream))
					{
						string strContent = await streamReader.ReadToEndAsync();
						restResponse.ResponseContents = strContent;
						// A blank body gives default(T) as Result, while ResponseContents still
						// keeps the raw text.
						if (String.IsNullOrWhiteSpace(strContent))
						{
							restResponse.Result = default(T);
						}
						else if (typeof(T) == typeof(string))
						{
							// will throw exception otherwise
							restResponse.Result = (T) (object) strContent;
						}
						else if (ContentFormat == ContentFormats.Json)
						{
							restResponse.Result = JsonConvert.DeserializeObject<T>(strContent, JsonConverters);
						}
						else if (ContentFormat == ContentFormats.Xml)
						{
							XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
							using (StringReader stringReader = new StringReader(strContent))
							{
								restResponse.Result = (T) xmlSerializer.Deserialize(stringReader);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// All GetAsync overloads funnel into the four-argument version, starting from attempt
		/// count 0.
		/// </summary>
		protected async Task<RestResponse<string>> GetAsync(string strUrl, bool bIgnoreContentLength = false)
		{
			return await GetAsync<string>(strUrl, null, bIgnoreContentLength);
		}

		protected async Task<RestResponse<T>> GetAsync<T>(string strUrl, bool bIgnoreContentLength = false)
		{
			return await GetAsync<T>(strUrl, null, 0, bIgnoreContentLength);
		}

		protected async Task<RestResponse<T>> GetAsync<T>(string strUrl, string strIfModifiedSince, bool bIgnoreContentLength = false)
		{
			return await GetAsync<T>(strUrl, strIfModifiedSince, 0, bIgnoreContentLength);
		}

		protected async Task<RestResponse<T>> GetAsync<T>(string strUrl, string strIfModifiedSince, int nAttemptCount, bool bIgnoreContentLength = false)
		{
			nAttemptCount++;
			// The attempt count is a local value passed into the recursive call. Each attempt
			// builds a new GET request, so the If-Modified-Since value is sent again.
			HttpWebRequest webRequest = await CreateHttpGetRequestAsync(strUrl, strIfModifiedSince);
			RestResponse<T> restResponse;
			if (Timeout > 0)
			{
				Task<RestResponse<T>> taskResponse = GetRestResponseAsync<T>(webRequest, bIgnoreContentLength);
				bool bResult = taskResponse.Wait(Timeout);
				if (!bResult)
				{
					webRequest.Abort();
					throw new RestException(String.Format("Request timed out. URL: {0} | Timeout: {1}", strUrl, Timeout)){ErrorCode = RestErrorCodes.Timeout};
				}
				restResponse = taskResponse.Result;
			}
			else
			{
				restResponse = await GetRestResponseAsync<T>(webRequest, bIgnoreContentLength);
			}

			// Uses the same retry arithmetic as SendAsync: with a maximum of 2, only the first
			// attempt may retry.
			if (restResponse.StatusCode == HttpStatusCode.Unauthorized && AuthenticationProvider.MaxAuthenticationAttempts > nAttemptCount)
			{
				bool bAuthenticationSuccess = await AuthenticationProvider.RefreshAuthenticationResources();
				if (bAuthenticationSuccess)
				{
					return await GetAsync<T>(strUrl, strIfModifiedSince, nAttemptCount);
				}
			}
			
			return restResponse;
		}

		protected async Task<RestResponse<string>> PostAsync<T>(string strUrl, T content)
		{
			return await PostAsync<T>(strUrl, content, 0);
		}

		protected async Task<RestResponse<string>> PostAsync<T>(string strUrl, T content, int nAttemptCount)
		{
			return await PostAsync<T, string>(strUrl, content, nAttemptCount);
		}

		protected async Task<RestResponse<R>> PostAsync<T, R>(string strUrl, T content)
		{
			return await PostAsync<T, R>(strUrl, content, 0);
		}

		/// <summary>
		/// Applies no Timeout. Each retry calls CreateHttpPostRequestAsync again, so the content is
		/// serialized anew for every attempt.
		/// </summary>
		protected async Task<RestResponse<R>> PostAsync<T, R>(string strUrl, T content, int nAttemptCount)
		{
			nAttemptCount++;
			HttpWebRequest webRequest = await CreateHttpPostRequestAsync(strUrl, content);
			RestResponse<R> restResponse = await GetRestResponseAsync<R>(webRequest);
			if (restResponse.StatusCode == HttpStatusCode.Unauthorized && AuthenticationProvider.MaxAuthenticationAttempts > nAttemptCount)
			{
				bool bAuthenticationSuccess = await AuthenticationProvider.RefreshAuthenticationResources();
				if (bAuthenticationSuccess)
				{
					return await PostAsync<T, R>(strUrl, content, nAttemptCount);
				}
			}
			
			return restResponse;
		}

		protected async Task<RestResponse<string>> PostAsync(string strUrl, string strContent, string strContentType = null)
		{
			return await PostAsync(strUrl, strContent, 0, strContentType);
		}

		/// <summary>
		/// Each retry encodes and sends the same string with the same content type again.
		/// </summary>
		protected async Task<RestResponse<string>> PostAsync(string strUrl, string strContent, int nAttemptCount, string strContentType = null)
		{
			nAttemptCount++;
			var webRequest = await CreateHttpPostRequestAsync(strUrl, strContent, strContentType);
			RestResponse<string> restResponse = await GetRestResponseAsync<string>(webRequest);
			if (restResponse.StatusCode == HttpStatusCode.Unauthorized && AuthenticationProvider.MaxAuthenticationAttempts > nAttemptCount)
			{
				bool bAuthenticationSuccess = await AuthenticationProvider.RefreshAuthenticationResources();
				if (bAuthenticationSuccess)
				{
					return await PostAsync(strUrl, strContent, nAttemptCount, strContentType);
				}
			}
			
			return restResponse;
		}

		public static T Create<T>(Uri uriEndpoint) where T : RestClient, new()
		{
			// Clients created without a provider get a NoAuthProvider rather than null.
			return Create<T>(uriEndpoint, new NoAuthProvider());
		}

		/// <summary>
		/// Every exception ends in a null result rather than propagating, a null endpoint included.
		/// A relative Uri also gives null, because its AbsoluteUri throws
		/// InvalidOperationException. Callers must check the result for null.
		/// </summary>
		public static T Create<T>(Uri uriEndpoint, IAuthenticationProvider authProvider) where T : RestClient, new()
		{
			try
			{
                if (uriEndpoint == null)
                {
                    throw new ArgumentNullException(nameof(uriEndpoint));
                }

				string strEndpoint = uriEndpoint.AbsoluteUri;
				T restClient = new T();
				restClient.Endpoint = new Uri(strEndpoint, UriKind.Absolute);
				restClient.DefaultEncoding = Encoding.UTF8;
				restClient.AuthenticationProvider = authProvider;
				return restClient;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Suppressing finalization stops the runtime from running a finalizer for this instance
		/// after it has been disposed.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only clears the shared Headers and the provider reference. A disposed client can still
		/// build requests, but they go out without the shared headers and without an Authorization
		/// header from a provider.
		/// </summary>
		protected virtual void Dispose(bool bDisposing)
		{
			if (_bDisposed)
			{
				return;
			}

			Headers = null;
			AuthenticationProvider = null;

			_bDisposed = true;
		}
		
	}
}
