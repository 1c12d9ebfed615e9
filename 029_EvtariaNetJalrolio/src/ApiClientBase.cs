using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

#pragma warning disable S1118 // Avoid public default constructor
namespace Evtaria.Net.Jalrolio {
	/// <summary>
	/// Base class for all API clients in the Jalrolio .NET library. Implements API request methods.
	///	</summary>
	public abstract class ApiClientBase
	{
		internal HttpClient _httpClient;

		internal ApiClientBase(HttpClient httpClient)
		{
			_httpClient = httpClient;
		}

		/// <summary>
		/// sends a request to an API endpoint with a HTTP 'DELETE', 'GET', 'HEAD' or 'OPTIONS' method
		/// </summary>
		/// <typeparam name="TResponse">The response type</typeparam>
		/// <param name="httpMethod">The HTTP method. Should be 'DELETE', 'GET', 'HEAD' or 'OPTIONS'.</param>
		/// <param name="requestUri">The endpoint uri</param>
		/// <param name="cancellationToken">The cacellation token.</param>
		/// <returns>Returns a <see cref="ApiResult{TResponse}"/> which contains information about last request.</returns>
		internal Task<ApiResult<TResponse>> RequestApi<TResponse>(HttpMethod httpMethod, string requestUri, CancellationToken cancellationToken = default) {
			return RequestApi<string, TResponse>(httpMethod, null, null, requestUri, null, cancellationToken);
		}

		/// <summary>
		/// sends a request to an API endpoint with a HTTP 'DELETE', 'GET', 'HEAD' or 'OPTIONS' method
		/// </summary>
		/// <typeparam name="TResponse">The response type</typeparam>
		/// <param name="httpMethod">The HTTP method. Should be 'DELETE', 'GET', 'HEAD' or 'OPTIONS'.</param>
		/// <param name="requestUri">The endpoint uri</param>
		/// <param name="jsonConverters">JsonConverters used for deserialization of the response</param>
		/// <param name="cancellationToken">The cacellation token.</param>
		/// <returns>Returns a <see cref="ApiResult{TResponse}"/> which contains information about last request.</returns>
		internal Task<ApiResult<TResponse>> RequestApi<TResponse>(HttpMethod httpMethod, string requestUri, JsonConverter[] jsonConverters, CancellationToken cancellationToken = default) {
			return RequestApi<string, TResponse>(httpMethod, null, null, requestUri, jsonConverters, cancellationToken);
		}

		/// <summary>
		/// sends a request to an API endpoint with a HTTP 'POST', 'PUT' or 'PATCH' method
		/// </summary>
		/// <typeparam name="TResponse">The response type</typeparam>
		/// <typeparam name="TRequest">The request type</typeparam>
		/// <param name="httpMethod">The HTTP method. Should be 'POST', 'PUT' or 'PATCH'.</param>
		/// <param name="requestObject">The requests body to send</param>
		/// <param name="requestUri">The endpoint uri</param>
		/// <param name="cancellationToken">The cacellation token.</param>
		/// <returns>Returns a <see cref="ApiResult{TResponse}"/> which contains information about last request.</returns>
		internal Task<ApiResult<TResponse>> RequestApi<TRequest, TResponse>(HttpMethod httpMethod, TRequest requestObject, string requestUri, CancellationToken cancellationToken = default) {
			return RequestApi<TRequest, TResponse>(httpMethod, requestObject, null, requestUri, null, cancellationToken);
		}
		/// <summary>
		/// sends a request to an API endpoint with a HTTP 'POST', 'PUT' or 'PATCH' method
		/// </summary>
		/// <typeparam name="TResponse">The response type</typeparam>
		/// <typeparam name="TRequest">The request type</typeparam>
		/// <param name="httpMethod">The HTTP method. Should be 'POST', 'PUT' or 'PATCH'.</param>
		/// <param name="requestObject">The requests body to send</param>
		/// <param name="requestUri">The endpoint uri</param>
		/// <param name="jsonConverters">JsonConverters used for deserialization of the response</param>
		/// <param name="cancellationToken">The cacellation token.</param>
		/// <returns>Returns a <see cref="ApiResult{TResponse}"/> which contains information about last request.</returns>
		internal Task<ApiResult<TResponse>> RequestApi<TRequest, TResponse>(HttpMethod httpMethod, TRequest requestObject, string requestUri, JsonConverter[] jsonConverters, CancellationToken cancellationToken = default) {
			return RequestApi<TRequest, TResponse>(httpMethod, requestObject, null, requestUri, jsonConverters, cancellationToken);
		}
		/// <summary>
		/// sends a request to an API endpoint with a HTTP 'POST', 'PUT' or 'PATCH' method
		/// </summary>
		/// <typeparam name="TResponse">The response type</typeparam>
		/// <param name="httpMethod">The HTTP method. Should be 'POST', 'PUT' or 'PATCH'.</param>
		/// <param name="requestUri">The endpoint uri</param>
		/// <param name="file">file to send as request</param>
		/// <param name="cancellationToken">The cacellation token.</param>
		/// <returns>Returns a <see cref="ApiResult{TResponse}"/> which contains information about last request.</returns>
		internal Task<ApiResult<TResponse>> RequestApi<TResponse>(HttpMethod httpMethod, string requestUri, ApiFile file, CancellationToken cancellationToken = default) {
			return RequestApi<string, TResponse>(httpMethod, null, file, requestUri, null, cancellationToken);
		}
		/// <summary>
		/// sends a request to an API endpoint with a HTTP 'POST', 'PUT' or 'PATCH' method
		/// </summary>
		/// <typeparam name="TResponse">The response type</typeparam>
		/// <param name="httpMethod">The HTTP method. Should be 'POST', 'PUT' or 'PATCH'.</param>
		/// <param name="requestUri">The endpoint uri</param>
		/// <param name="file">file to send as request</param>
		/// <param name="jsonConverters">JsonConverters used for deserialization of the response</param>
		/// <param name="cancellationToken">The cacellation token.</param>
		/// <returns>Returns a <see cref="ApiResult{TResponse}"/> which contains information about last request.</returns>
		internal Task<ApiResult<TResponse>> RequestApi<TResponse>(HttpMethod httpMethod, string requestUri, ApiFile file, JsonConverter[] jsonConverters, CancellationToken cancellationToken = default) {
			return RequestApi<string, TResponse>(httpMethod, null, file, requestUri, jsonConverters, cancellationToken);
		}
		/// <summary>
		/// sends a request to an API endpoint with a HTTP 'POST', 'PUT' or 'PATCH' method
		/// </summary>
		/// <typeparam name="TResponse">The response type</typeparam>
		/// <typeparam name="TRequest">The request type</typeparam>
		/// <param name="httpMethod">The HTTP method. Should be 'POST', 'PUT' or 'PATCH'.</param>
		/// <param name="requestObject">The request to send</param>
		/// <param name="file">file to send as request</param>
		/// <param name="requestUri">The endpoint uri</param>
		/// <param name="jsonConverters">JsonConverters used for deserialization of the response</param>
		/// <param name="cancellationToken">The cacellation token.</param>
		/// <returns>Returns a <see cref="ApiResult{TResponse}"/> which contains information about last request.</returns>
		internal async Task<ApiResult<TResponse>> RequestApi<TRequest, TResponse>(HttpMethod httpMethod, TRequest requestObject, ApiFile file, string requestUri, JsonConverter[] jsonConverters, CancellationToken cancellationToken = default) {
			// Every outcome, including exceptions, is reported through this result; callers never
			// see an exception thrown from this method.
			ApiResult<TResponse> result = new ApiResult<TResponse>();
			try {
				HttpContent content = null;
				// A null or empty file falls through to the plain JSON branch, so an empty file is
				// never sent as multipart.
				if (file?.Length > 0) {
					MultipartFormDataContent multipartContent = new MultipartFormDataContent();
					// With a file present, the request object travels as a second multipart part
					// named "json" rather than as the body.
					if (requestObject != null) {
						StringContent stringContent = new StringContent(JsonConvert.SerializeObject(requestObject), Encoding.UTF8, "application/json");
						multipartContent.Add(stringContent, "json");
					}
					ByteArrayContent fileContent = new ByteArrayContent(file.Content);
					// MediaTypeHeaderValue.Parse throws FormatException on a malformed content
					// type, which the outer handler reports as an unresolvable url.
					fileContent.Headers.ContentType = MediaTypeHeaderValue.Parse(file.ContentType);
					multipartContent.Add(fileContent, "file", file.Name);
					content = multipartContent;
				} else if (requestObject != null) {
					content = new StringContent(JsonConvert.SerializeObject(requestObject), Encoding.UTF8, "application/json");
				}

				// A relative requestUri is resolved against the HttpClient's BaseAddress at send
				// time.
				using (HttpRequestMessage requestMessage = new HttpRequestMessage(httpMethod, requestUri) { Content = content }) {
					// Checked before sending so a token cancelled while the content was being
					// built still yields IsCanceled.
					cancellationToken.ThrowIfCancellationRequested();
					using (HttpResponseMessage response = await _httpClient.SendAsync(requestMessage, cancellationToken)) {
						result.IsSuccessful = response.IsSuccessStatusCode;
						result.HttpStatusCode = (int)response.StatusCode;
						// Status fields are set before this check, so a cancelled result can still
						// carry the status code of the response that arrived.
						cancellationToken.ThrowIfCancellationRequested();

						// A TResponse of ApiFile reads the body as raw bytes; every other type
						// reads it as text.
						if (typeof(TResponse) == typeof(ApiFile)) {
							byte[] bytes = await response.Content.ReadAsByteArrayAsync();
							if (response.IsSuccessStatusCode) {
								try {
									result.Result = (TResponse)(object)new ApiFile {
										Content = bytes,
										ContentType = response.Content.Headers.ContentType?.MediaType,
										Name = response.Content.Headers.ContentDisposition?.FileName,
									};
									// Success returns early; only failures and unsuccessful
									// statuses reach the error handling below.
									return result;
								} catch (Exception ex) {
									result.ErrorMessage = "Error creating file content result.";
									result.ErrorDetails = ex.Message;
									// This message survives into the error section only if the
									// body does not parse as an ApiErrorResponse.
									result.IsSuccessful = false;
								}
							}
						} else {
							string responseData = await response.Content.ReadAsStringAsync();
							if (response.IsSuccessStatusCode) {
								try {
									// A TResponse of string is returned as the raw body without
									// JSON parsing, so plain text responses are accepted.
									result.Result = typeof(TResponse) == typeof(string)
										? (TResponse)(object)responseData
										: JsonConvert.DeserializeObject<TResponse>(responseData, jsonConverters);
									return result;
								} catch (Exception ex) {
									result.ErrorMessage = "Error deserializing successful request result.";
									result.ErrorDetails = ex.Message;
									result.IsSuccessful = false;
								}
							}
						}

						// handle error responses
						string errorData = await response.Content.ReadAsStringAsync();
						// For an empty or whitespace body Json.NET returns null without throwing,
						// so the messages set above stay unchanged.
						try {
							var errorResponse = JsonConvert.DeserializeObject<ApiErrorResponse>(errorData);
							// A body that parses but is not an ApiErrorResponse yields an object
							// with null fields, which overwrites any earlier message with null.
							if (errorResponse != null) {
								result.ErrorCode = errorResponse.Code;
								result.ErrorMessage = errorResponse.Message;
								result.ErrorDetails = errorResponse.Details;
								// This also covers a successful status whose body failed to
								// deserialize, since that path falls through to here.
								result.IsSuccessful = false;
							}
						} catch (Exception) {
							// A deserialization message set above takes precedence over the raw
							// body text.
							if (string.IsNullOrEmpty(result.ErrorMessage)) { // no custom error information
								// The raw body is cut to its first 100 characters to keep the
								// message short; for example, a 250 character HTML page keeps only
								// characters 0 to 99.
								result.ErrorMessage = string.IsNullOrWhiteSpace(errorData) ? "No error details" : "Raw response: " + (errorData.Length > 100 ? errorData.Substring(0, 100) : errorData);
								result.ErrorDetails = null;
							}
							result.IsSuccessful = false;
						}

						// standard error responses
						if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized) {
							// Unauthorized replaces any message gathered from the body with the
							// reason phrase and the WWW-Authenticate challenges.
							bool hasHeaderInfo = response.Headers.TryGetValues("WWW-Authenticate", out IEnumerable<string> wwwAuth);
							result.ErrorMessage = !string.IsNullOrWhiteSpace(response.ReasonPhrase) ? response.ReasonPhrase : "Unauthorized";
							// Several challenges are joined into one string, for example "Bearer |
							// Basic".
							result.ErrorDetails = hasHeaderInfo ? string.Join(" | ", wwwAuth) : null;
							result.IsSuccessful = false;
						} else if ((int)response.StatusCode == 429 // TooManyRequests
							&& response.Headers.TryGetValues("Retry-After", out IEnumerable<string> headerValues)
							&& headerValues != null && headerValues.Any()
						) {
							// Only the first Retry-After value is kept, and it replaces
							// ErrorDetails while leaving ErrorMessage as it was.
							result.ErrorDetails = "Retry-After: " + headerValues.First();
						}
						return result;
					}
				}
			} catch (OperationCanceledException) {
				result.ErrorMessage = "Canceled";
				result.ErrorDetails = "The operation was canceled.";
				result.IsCanceled = true;
				result.IsSuccessful = false;
			} catch (FormatException ex) {
				result.ErrorMessage = "Could not resolve the url for endpoint '" + requestUri + "'";
				result.ErrorDetails = ex.Message;
				result.IsSuccessful = false;
			} catch (Exception ex) {
				// Network failures such as HttpRequestException end here; the message names the
				// requested uri.
				result.ErrorMessage = "Could not request to url '" + requestUri + "'.";
				result.ErrorDetails = ex.Message;
				result.IsSuccessful = false;
			}
			return result;
		}
	}
}
