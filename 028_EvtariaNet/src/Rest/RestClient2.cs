/*
 * Sends GET and POST requests to URLs relative to a base endpoint and turns the HTTP responses
 * into RestResponse objects. Each request builds a fresh HttpClient through CreateHttpClientAsync,
 * which applies authorization, compression and the custom headers, and the request method disposes
 * that client when it is done. GetRestResponseAsync then copies the status, optional headers and
 * Last-Modified, and deserializes the body by media type: JSON with Json.NET, XML with
 * XmlSerializer, and plain text only when the result type is string. A 401 makes the client
 * refresh the authentication provider and retry recursively, up to a limit set by an attempt
 * counter compared with the provider's maximum. Instances come from Create, which sets the
 * Endpoint and provider that every request depends on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Evtaria.Net.Authentication;
using Newtonsoft.Json;

namespace Evtaria.Net.Rest
{
	/// <summary>
	/// Derived clients call the protected request methods. The instance keeps per-client settings
	/// (headers, timeout, endpoint, referrer) that are read again on every request.
	/// </summary>
	public class RestClient2 : BaseClient, IDisposable
	{
		#region Fields

		/// <summary>
		/// Set on the first Dispose call so that later calls return at once.
		/// </summary>
		protected bool _bDisposed;

		#endregion

		#region Properties

		/// <summary>
		/// Copied onto every new HttpClient as default request headers. Entries whose name or value
		/// is blank are skipped.
		/// </summary>
		public WebHeaderCollection Headers { get; set; }
		/// <summary>
		/// In milliseconds, because it is passed to CancellationTokenSource. Only GET uses it, and
		/// only when the caller passes no token. Zero or a negative value means no timeout.
		/// </summary>
		public int Timeout { get; set; }

		/// <summary>
		/// When true, every response header and content header is gathered into the result's
		/// Headers dictionary.
		/// </summary>
		protected bool AddResponseHeadersToResult { get; set; }
		/// <summary>
		/// When false, a non-success response only fills status and headers, and its body is never
		/// read.
		/// </summary>
		protected bool ReadResponseOnHttpError { get; set; }

		/// <summary>
		/// GetAbsoluteRequestUrl dereferences this value, so it must be set before any request;
		/// Create sets it.
		/// </summary>
		protected Uri Endpoint { get; set; }
		protected Uri Referrer { get; set; }

		#endregion

		#region Constructor

		/// <summary>
		/// Headers starts as an empty collection so callers can add entries without a null check.
		/// Endpoint stays null until Create assigns it.
		/// </summary>
		public RestClient2()
		{
			Headers = new WebHeaderCollection();
		}

		#endregion

		#region HttpClient helper methods

		protected async Task<HttpClient> CreateHttpClientAsync()
		{
			return await CreateHttpClientAsync(null);
		}

		/// <summary>
		/// Builds a new client for each request, and the caller must dispose it. The authorization
		/// provider runs first. After that come gzip Accept-Encoding, Referrer, If-Modified-Since,
		/// Cache-Control no-cache and the custom Headers.
		/// </summary>
		protected async Task<HttpClient> CreateHttpClientAsync(DateTimeOffset? dtIfModifiedSince)
		{
			HttpClient httpClient = new HttpClient(new HttpClientHandler()
			{
				AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
			});

			if (AuthenticationProvider != null)
			{
				await AuthenticationProvider.SetAuthorization(httpClient);
			}

			httpClient.DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue("gzip"));

			if (Referrer != null)
			{
				httpClient.DefaultRequestHeaders.Referrer = Referrer;
			}

			if (dtIfModifiedSince != null)
			{
				httpClient.DefaultRequestHeaders.IfModifiedSince = dtIfModifiedSince;
			}

			// Every request asks intermediaries to revalidate, whether or not If-Modified-Since is
			// sent.
			httpClient.DefaultRequestHeaders.CacheControl = new CacheControlHeaderValue()
			{
				NoCache = true
			};

			if (Headers != null && Headers.Count > 0)
			{
				// Any exception ends the header loop silently. The client is still returned with
				// whatever headers were added before the failure.
				try
				{
					foreach (string strKey in Headers.AllKeys)
					{
						if (!string.IsNullOrWhiteSpace(strKey))
						{
							string strValue = Headers[strKey];

							if (!string.IsNullOrWhiteSpace(strValue))
							{
								// Unvalidated adding lets callers set header names or values that
								// the typed header API would reject.
								httpClient.DefaultRequestHeaders.TryAddWithoutValidation(strKey, strValue);
							}
						}
					}
				}
				catch (Exception) { }
			}

			return httpClient;
		}

		#endregion

		#region HttpResponseMessage helper methods

		protected async Task<RestResponse<string>> GetRestResponseAsync(HttpResponseMessage responseMessage, bool bIgnoreContentLength = false)
		{
			return await GetRestResponseAsync<string>(responseMessage, (JsonSerializerSettings)null, bIgnoreContentLength);
		}

		protected async Task<RestResponse<T>> GetRestResponseAsync<T>(HttpResponseMessage responseMessage, bool bIgnoreContentLength = false)
		{
			return await GetRestResponseAsync<T>(responseMessage, (JsonSerializerSettings)null, bIgnoreContentLength);
		}

		/// <summary>
		/// An empty converter list is treated like null, so the default serializer is used.
		/// </summary>
		protected async Task<RestResponse<T>> GetRestResponseAsync<T>(HttpResponseMessage responseMessage, List<JsonConverter> jsonConverters, bool bIgnoreContentLength = false)
		{
			JsonSerializerSettings serializerSettings = jsonConverters != null && jsonConverters.Count > 0
				? new JsonSerializerSettings { Converters = jsonConverters }
				: null;

			return await GetRestResponseAsync<T>(responseMessage, serializerSettings, bIgnoreContentLength);
		}

		/// <summary>
		/// Fills the response in a fixed order: status, then headers, then content. When the
		/// response is null, no content is read.
		/// </summary>
		protected async Task<RestResponse<T>> GetRestResponseAsync<T>(HttpResponseMessage responseMessage, JsonSerializerSettings serializerSettings, bool bIgnoreContentLength = false)
		{
			RestResponse<T> restResponse = new RestResponse<T>();

			if (responseMessage != null)
			{
				ReadResponseStatus(restResponse, responseMessage);
				ReadResponseHeaders(restResponse, responseMessage, AddResponseHeadersToResult);
				await ReadResponseContentAsync<T>(restResponse, responseMessage, serializerSettings, bIgnoreContentLength);
			}
			else
			{
				// A null response message is reported as 408 with a fixed description, not as an
				// exception.
				restResponse.StatusCode = HttpStatusCode.RequestTimeout;
				restResponse.StatusDescription = "No response received.";
			}

			return restResponse;
		}

		/// <summary>
		/// Last-Modified is copied even when header collection is off. Headers is assigned only
		/// when at least one header was gathered; otherwise it keeps whatever RestResponse holds by
		/// default.
		/// </summary>
		private static void ReadResponseHeaders<T>(RestResponse<T> restResponse, HttpResponseMessage responseMessage, bool bAddAllResponseHeaders)
		{
			if (restResponse == null || responseMessage == null)
			{
				return;
			}

			Dictionary<string, string> dictHeader = new Dictionary<string, string>();

			if (responseMessage.Headers != null)
			{
				if (bAddAllResponseHeaders)
				{
					// Message headers are added before content headers, so a name that appears in
					// both is merged in that order.
					TryAddHeaders(dictHeader, responseMessage.Headers);
				}
			}

			if (responseMessage.Content != null && responseMessage.Content.Headers != null)
			{
				if (bAddAllResponseHeaders)
				{
					TryAddHeaders(dictHeader, responseMessage.Content.Headers);
				}

				if (responseMessage.Content.Headers.LastModified != null)
				{
					restResponse.LastModified = responseMessage.Content.Headers.LastModified;
				}
			}

			if (dictHeader != null && dictHeader.Count > 0)
			{
				restResponse.Headers = dictHeader;
			}
		}

		private static void ReadResponseStatus<T>(RestResponse<T> restResponse, HttpResponseMessage responseMessage)
		{
			if (restResponse == null || responseMessage == null)
			{
				return;
			}

			restResponse.StatusCode = responseMessage.StatusCode;
			restResponse.StatusDescription = responseMessage.ReasonPhrase;
		}

		/// <summary>
		/// Returns false on null arguments or any exception. Headers added before an exception stay
		/// in the dictionary.
		/// </summary>
		private static bool TryAddHeaders(Dictionary<string, string> headerDictionary, HttpHeaders responseHeaders)
		{
			try
			{
				if (headerDictionary == null || responseHeaders == null)
				{
					return false;
				}

				foreach (KeyValuePair<string, IEnumerable<string>> kvpHeader in responseHeaders)
				{
					if (!string.IsNullOrWhiteSpace(kvpHeader.Key) && kvpHeader.Value != null)
					{
						// A header with several values becomes one string. For example, the values
						// "gzip" and "br" become "gzip, br".
						string strValue = String.Join(", ", kvpHeader.Value);

						if (!string.IsNullOrWhiteSpace(strValue))
						{
							// Keys use the dictionary's default case-sensitive comparer, so names
							// that differ only by case are stored separately.
							if (headerDictionary.ContainsKey(kvpHeader.Key))
							{
								// A repeated name is appended only when its value differs ignoring
								// case. For example, "no-cache" plus "private" gives "no-cache,
								// private", while "No-Cache" plus "no-cache" stays unchanged.
								if (!string.Equals(headerDictionary[kvpHeader.Key], strValue, StringComparison.OrdinalIgnoreCase))
								{
									headerDictionary[kvpHeader.Key] = String.Join(", ", new string[] { headerDictionary[kvpHeader.Key], strValue });
								}
							}
							else
							{
								headerDictionary.Add(kvpHeader.Key, strValue);
							}
						}
					}
				}
				return true;
			}
			catch (Exception) { return false; }
		}

		/// <summary>
		/// This overload and the next one reduce their arguments to serializer settings and call
		/// the settings-based reader.
		/// </summary>
		private async Task ReadResponseContentAsync<T>(RestResponse<T> restResponse, HttpResponseMessage responseMessage, bool bIgnoreContentLength = false)
		{
			JsonSerializerSettings serializerSettings = null;

			await ReadResponseContentAsync<T>(restResponse, responseMessage, serializerSettings, bIgnoreContentLength);
		}

		private async Task ReadResponseContentAsync<T>(RestResponse<T> restResponse, HttpResponseMessage responseMessage, List<JsonConverter> jsonConverters, bool bIgnoreContentLength = false)
		{
			JsonSerializerSettings jsonSerializerSettings = jsonConverters != null && jsonConverters.Count > 0
				? new JsonSerializerSettings { Converters = jsonConverters }
				: null;

			await ReadResponseContentAsync<T>(restResponse, responseMessage, jsonSerializerSettings, bIgnoreContentLength);
		}

		/// <summary>
		/// Leaves Result at its default when the body is skipped or the media type is not handled.
		/// Only JSON, XML and text are deserialized.
		/// </summary>
		private async Task ReadResponseContentAsync<T>(RestResponse<T> restResponse, HttpResponseMessage responseMessage, JsonSerializerSettings jsonSerializerSettings, bool bIgnoreContentLength = false)
		{
			// Skipped cases: a null argument; a non-success status unless ReadResponseOnHttpError
			// is set; 204 No Content; or no content object.
			if (restResponse == null || responseMessage == null ||
				((!responseMessage.IsSuccessStatusCode && !ReadResponseOnHttpError)) ||
				(responseMessage.StatusCode == HttpStatusCode.NoContent ||
				responseMessage.Content == null))
			{
				return;
			}

			// A null ContentLength makes the lifted comparison false, so the body is still read. A
			// length of 0 with no Content-Type returns early unless bIgnoreContentLength is set.
			if (!bIgnoreContentLength && responseMessage.Content.Headers.ContentLength <= 0 && responseMessage.Content.Headers.ContentType == null)
			{
				return;
			}

			// Only the media type is compared, so a value such as "application/json;
			// charset=utf-8" still matches on its media type.
			string strContentType = responseMessage.Content.Headers.ContentType?.MediaType;

			switch (strContentType)
			{
				case ContentTypeJson:
					using (var stream = await responseMessage.Content.ReadAsStreamAsync())
					using (StreamReader streamReader = new StreamReader(stream))
					using (JsonTextReader jsonReader = new JsonTextReader(streamReader))
					{
						// The body is deserialized straight from the stream, with no intermediate
						// string.
						JsonSerializer serializer = (jsonSerializerSettings != null) ? JsonSerializer.Create(jsonSerializerSettings) : JsonSerializer.Create();
						restResponse.Result = serializer.Deserialize<T>(jsonReader);
					}
					break;
				case ContentTypeXml:
					// XML is read into a full string first, and XmlSerializer then parses it from
					// a StringReader.
					using (var responseStream = await responseMessage.Content.ReadAsStreamAsync())
					using (StreamReader streamReader = new StreamReader(responseStream))
					using (StringReader xmlReader = new StringReader(await streamReader.ReadToEndAsync()))
					{
						XmlSerializer serializer = new XmlSerializer(typeof(T));
						restResponse.Result = (T)serializer.Deserialize(xmlReader);
					}
					break;
				case ContentTypeText:
					// Plain text is stored only when T is string. For any other T, Result stays at
					// its default.
					if (typeof(T) == typeof(string))
					{
						restResponse.Result = (T)(object)await responseMessage.Content.ReadAsStringAsync();
					}

					break;
				default:
					break;
			}
		}

		#endregion

		#region Relative address helper method

		/// <summary>
		/// Joins the endpoint and a relative path with exactly one slash. For example, an endpoint
		/// ending "/v1/" and "/items" give ".../v1/items". A blank relative URL returns the
		/// endpoint unchanged.
		/// </summary>
		protected string GetAbsoluteRequestUrl(string strRelativeUrl)
		{
			string strUrl = Endpoint.AbsoluteUri;

			if (!string.IsNullOrWhiteSpace(strRelativeUrl))
			{
				strRelativeUrl = strRelativeUrl.TrimStart('/');
				strUrl = strUrl.TrimEnd('/');

				strUrl = string.Format("{0}/{1}", strUrl, strRelativeUrl);
			}

			return strUrl;
		}

		#endregion

		#region REST methods

		/// <summary>
		/// The shorter GET overloads fill defaults (no settings, attempt count 0, no token) and
		/// forward to the settings-based overload.
		/// </summary>
		protected async Task<RestResponse<string>> GetAsync(string strUrl, bool bIgnoreContentLength = false)
		{
			return await GetAsync<string>(strUrl, null, (JsonSerializerSettings)null, 0, null, bIgnoreContentLength);
		}

		protected async Task<RestResponse<T>> GetAsync<T>(string strUrl, bool bIgnoreContentLength = false)
		{
			return await GetAsync<T>(strUrl, null, (JsonSerializerSettings)null, 0, null, bIgnoreContentLength);
		}

		protected async Task<RestResponse<T>> GetAsync<T>(string strUrl, DateTimeOffset? dtIfModifiedSince, bool bIgnoreContentLength = false)
		{
			return await GetAsync<T>(strUrl, dtIfModifiedSince, (JsonSerializerSettings)null, 0, null, bIgnoreContentLength);
		}

		protected async Task<RestResponse<T>> GetAsync<T>(string strUrl, DateTimeOffset? dtIfModifiedSince, CancellationToken? cancellationToken, bool bIgnoreContentLength = false)
		{
			return await GetAsync<T>(strUrl, dtIfModifiedSince, (JsonSerializerSettings)null, 0, cancellationToken, bIgnoreContentLength);
		}

		protected async Task<RestResponse<T>> GetAsync<T>(string strUrl, DateTimeOffset? dtIfModifiedSince, List<JsonConverter> jsonConverters, bool bIgnoreContentLength = false)
		{
			return await GetAsync<T>(strUrl, dtIfModifiedSince, jsonConverters, 0, null, bIgnoreContentLength);
		}

		protected async Task<RestResponse<T>> GetAsync<T>(string strUrl, DateTimeOffset? dtIfModifiedSince, List<JsonConverter> jsonConverters, CancellationToken? cancellationToken, bool bIgnoreContentLength = false)
		{
			return await GetAsync<T>(strUrl, dtIfModifiedSince, jsonConverters, 0, cancellationToken, bIgnoreContentLength);
		}

		protected async Task<RestResponse<T>> GetAsync<T>(string strUrl, DateTimeOffset? dtIfModifiedSince, int nAttemptCount, bool bIgnoreContentLength = false)
		{
			return await GetAsync<T>(strUrl, dtIfModifiedSince, (JsonSerializerSettings)null, nAttemptCount, null, bIgnoreContentLength);
		}

		protected async Task<RestResponse<T>> GetAsync<T>(string strUrl, DateTimeOffset? dtIfModifiedSince, List<JsonConverter> jsonConverters, int nAttemptCount, CancellationToken? cancellationToken, bool bIgnoreContentLength = false)
		{
			JsonSerializerSettings jsonSerializerSettings = jsonConverters != null && jsonConverters.Count > 0
				? new JsonSerializerSettings { Converters = jsonConverters }
				: null;

			return await GetAsync<T>(strUrl, dtIfModifiedSince, jsonSerializerSettings, nAttemptCount, cancellationToken, bIgnoreContentLength);
		}

		protected async Task<RestResponse<T>> GetAsync<T>(string strUrl, DateTimeOffset? dtIfModifiedSince, JsonSerializerSettings jsonSerializerSettings, int nAttemptCount, CancellationToken? cancellationToken, bool bIgnoreContentLength = false)
		{
			// Use attempt count to prevent infinite loops
			nAttemptCount++;

			// A new client is created per attempt, so a retry after refresh picks up the updated
			// authorization.
			HttpClient httpClient = await CreateHttpClientAsync(dtIfModifiedSince);

			RestResponse<T> restResponse;
			HttpResponseMessage response = null;
			try
			{
				// A caller's token takes priority over Timeout. Without a token, a positive
				// Timeout creates a source that cancels after that many milliseconds.
				if (cancellationToken != null)
				{
					response = await httpClient.GetAsync(GetAbsoluteRequestUrl(strUrl), (CancellationToken)cancellationToken);
					restResponse = await GetRestResponseAsync<T>(response, jsonSerializerSettings, bIgnoreContentLength);
				}
				else if (Timeout > 0)
				{
					using (CancellationTokenSource cancellationSource = new CancellationTokenSource(Timeout))
					{
						response = await httpClient.GetAsync(GetAbsoluteRequestUrl(strUrl), cancellationSource.Token);
						restResponse = await GetRestResponseAsync<T>(response, jsonSerializerSettings, bIgnoreContentLength);
					}
				}
				else
				{
					response = await httpClient.GetAsync(GetAbsoluteRequestUrl(strUrl));
					restResponse = await GetRestResponseAsync<T>(response, jsonSerializerSettings, bIgnoreContentLength);
				}
			}
			catch (TaskCanceledException)
			{
				// Any TaskCanceledException, including one raised from the caller's token, is
				// rethrown as a RestException with the Timeout error code.
				throw new RestException(string.Format("Request timed out. URL: {0} | Timeout: {1}", strUrl, this.Timeout)) { ErrorCode = RestErrorCodes.Timeout };
			}
			finally
			{
				// Runs only after GetRestResponseAsync has read the body, because the response and
				// client are disposed here.
				response?.Dispose();
				httpClient.Dispose();
			}

			// Retries only when refresh succeeds and attempts remain. With
			// MaxAuthenticationAttempts 3, the counts run 1, 2 and 3, so at most three requests
			// are sent before the 401 is returned.
			if (restResponse.StatusCode == HttpStatusCode.Unauthorized && AuthenticationProvider != null && AuthenticationProvider.MaxAuthenticationAttempts > nAttemptCount)
			{
				if (await AuthenticationProvider.RefreshAuthenticationResources())
				{
					return await GetAsync<T>(strUrl, dtIfModifiedSince, jsonSerializerSettings, nAttemptCount, cancellationToken, bIgnoreContentLength);
				}
			}

			return restResponse;
		}

		/// <summary>
		/// These overloads default the attempt count to 0, and the response type to string where it
		/// is not given.
		/// </summary>
		protected async Task<RestResponse<string>> PostAsync<T>(string strUrl, T content)
		{
			return await PostAsync<T, string>(strUrl, content, 0);
		}

		protected async Task<RestResponse<string>> PostAsync<T>(string strUrl, T content, int nAttemptCount)
		{
			return await PostAsync<T, string>(strUrl, content, nAttemptCount);
		}

		protected async Task<RestResponse<R>> PostAsync<T, R>(string strUrl, T content)
		{
			return await PostAsync<T, R>(strUrl, content, 0);
		}

		protected async Task<RestResponse<R>> PostAsync<T, R>(string strUrl, T content, int nAttemptCount)
		{
			return await PostAsync<T, R>(strUrl, content, nAttemptCount, null);
		}

		/// <summary>
		/// The request body uses Json.NET's default serialization; jsonSerializerSettings applies
		/// only to reading the response. A null content posts no body.
		/// </summary>
		protected async Task<RestResponse<R>> PostAsync<T, R>(string strUrl, T content, int nAttemptCount, JsonSerializerSettings jsonSerializerSettings)
		{
			// Use attempt count to prevent infinite loops
			nAttemptCount++;

			HttpClient httpClient = await CreateHttpClientAsync();

			HttpContent httpContent = null;
			if (content != null)
			{
				httpContent = new StringContent(JsonConvert.SerializeObject(content), Encoding.UTF8, ContentTypeJson);
			}

			HttpResponseMessage response = null;
			RestResponse<R> restResponse;
			try
			{
				// No cancellation token is passed here, so Timeout does not apply to POST.
				response = await httpClient.PostAsync(GetAbsoluteRequestUrl(strUrl), httpContent);
				restResponse = await GetRestResponseAsync<R>(response, jsonSerializerSettings, false);
			}
			finally
			{
				response?.Dispose();
				httpContent?.Dispose();
				httpClient.Dispose();
			}

			// Uses the same 401 refresh-and-retry rule as GET, and passes the incremented count so
			// recursion stops.
			if (restResponse.StatusCode == HttpStatusCode.Unauthorized && AuthenticationProvider != null && AuthenticationProvider.MaxAuthenticationAttempts > nAttemptCount)
			{
				if (await AuthenticationProvider.RefreshAuthenticationResources())
				{
					return await PostAsync<T, R>(strUrl, content, nAttemptCount, jsonSerializerSettings);
				}
			}

			return restResponse;
		}

		#endregion

		#region Static methods

		/// <summary>
		/// Uses NoAuthProvider when the caller supplies no provider.
		/// </summary>
		public static T Create<T>(Uri uriEndpoint) where T : RestClient2, new()
		{
			return Create<T>(uriEndpoint, new NoAuthProvider());
		}

		/// <summary>
		/// A null endpoint throws inside the try block, so it ends in the catch. Any failure while
		/// building the client returns null rather than throwing.
		/// </summary>
		public static T Create<T>(Uri uriEndpoint, IAuthenticationProvider authProvider) where T : RestClient2, new()
		{
			try
			{
				if (uriEndpoint == null)
				{
					throw new ArgumentNullException("uriEndpoint");
				}

				string strEndpoint = uriEndpoint.AbsoluteUri;
				// Endpoint is rebuilt from AbsoluteUri as an absolute Uri, separate from the
				// caller's instance.
				T restClient = new T()
				{
					Endpoint = new Uri(strEndpoint, UriKind.Absolute),
					AuthenticationProvider = authProvider
				};

				return restClient;
			}
			catch (Exception)
			{
				return null;
			}
		}

		#endregion

		#region IDisposable

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only clears references and disposes nothing, since each HttpClient is disposed at the
		/// end of its own request. After this, Headers is null, and CreateHttpClientAsync skips
		/// custom headers.
		/// </summary>
		protected virtual void Dispose(bool bDisposing)
		{
			if (_bDisposed)
			{
				return;
			}
			_bDisposed = true;

			Headers = null;
			AuthenticationProvider = null;
		}

		#endregion
	}
}
