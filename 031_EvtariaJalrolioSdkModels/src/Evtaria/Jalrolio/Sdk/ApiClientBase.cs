/*
 * Sends HTTP requests through a caller-supplied HttpClient and turns each outcome into an
 * ApiResult, whether it succeeded or failed, so that the core method does not throw. Every
 * convenience overload forwards to the six-parameter RequestApi and passes null for the parts it
 * does not use. The core method builds a multipart, JSON or empty body and sends it. It then reads
 * the response as bytes for ApiFile, as raw text for string, or as JSON for any other type. Failed
 * responses are parsed as an ApiErrorResponse, a 401 is reported from its reason phrase and
 * WWW-Authenticate headers, and cancellation, format errors and other exceptions each get their
 * own message.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Evtaria.Net.Jalrolio;

// ReSharper disable once CheckNamespace
namespace Evtaria.Jalrolio.Sdk
{
    // ReSharper disable once UnusedType.Global
    public abstract class ApiClientBase
    {
        #region Members

        /// <summary>
        /// Every request goes through this instance. The class never creates or disposes it, so its
        /// lifetime belongs to whoever passed it to the constructor.
        /// </summary>
        protected HttpClient _httpClient;

        #endregion

        #region Ctor.

        protected ApiClientBase(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        #endregion

        #region JSON

        protected Task<ApiResult<TResponse>> RequestApi<TResponse>(
            HttpMethod httpMethod,
            string requestUri,
            CancellationToken cancellationToken = default)
        {
            // string only fills the TRequest slot here. With a null request object and no file,
            // the core method sends a request with no content.
            return RequestApi<string, TResponse>(httpMethod, null, null, requestUri, null, cancellationToken);
        }

        protected Task<ApiResult<TResponse>> RequestApi<TResponse>(
            HttpMethod httpMethod,
            string requestUri,
            JsonConverter[] jsonConverters,
            CancellationToken cancellationToken = default)
        {
            return RequestApi<string, TResponse>(httpMethod, null, null, requestUri, jsonConverters, cancellationToken);
        }

        protected Task<ApiResult<TResponse>> RequestApi<TRequest, TResponse>(
            HttpMethod httpMethod,
            TRequest requestObject,
            string requestUri,
            CancellationToken cancellationToken = default)
        {
            // Passing a null file means a non-null request object is sent as a plain JSON body
            // rather than as multipart.
            return RequestApi<TRequest, TResponse>(httpMethod, requestObject, null, requestUri, null, cancellationToken);
        }

        protected Task<ApiResult<TResponse>> RequestApi<TRequest, TResponse>(
            HttpMethod httpMethod,
            TRequest requestObject,
            string requestUri,
            JsonConverter[] jsonConverters,
            CancellationToken cancellationToken = default)
        {
            return RequestApi<TRequest, TResponse>(httpMethod, requestObject, null, requestUri, jsonConverters, cancellationToken);
        }

        #endregion

        #region File

        protected Task<ApiResult<TResponse>> RequestApi<TResponse>(
            HttpMethod httpMethod,
            string requestUri,
            ApiFile file,
            CancellationToken cancellationToken = default)
        {
            // With a null request object, the multipart body holds only the file part. A null or
            // zero-length file means no body is sent at all.
            return RequestApi<string, TResponse>(httpMethod, null, file, requestUri, null, cancellationToken);
        }

        protected Task<ApiResult<TResponse>> RequestApi<TResponse>(
            HttpMethod httpMethod,
            string requestUri,
            ApiFile file,
            JsonConverter[] jsonConverters,
            CancellationToken cancellationToken = default)
        {
            return RequestApi<string, TResponse>(httpMethod, null, file, requestUri, jsonConverters, cancellationToken);
        }

        #endregion

        #region RequestApi

        protected async Task<ApiResult<TResponse>> RequestApi<TRequest, TResponse>(
            HttpMethod httpMethod,
            TRequest requestObject,
            ApiFile file,
            string requestUri,
            JsonConverter[] jsonConverters,
            CancellationToken cancellationToken = default)
        {
            var result = new ApiResult<TResponse>();

            try
            {
                #region Create message content.

                HttpContent httpContent = null;

                // The null-conditional comparison is false for a null file, and a Length of 0 is
                // also false. Either way an attached request object goes out as plain JSON, not
                // multipart.
                if (file?.Length > 0)
                {
                    // use FormData Content
                    //   "json"
                    //   "file" file part with content id

                    var multipartContent = new MultipartFormDataContent();
                    if (requestObject != null)
                    {
                        // Serialization uses Newtonsoft defaults. The jsonConverters parameter is
                        // applied only when deserializing the response below.
                        var jsonContent = new StringContent(JsonConvert.SerializeObject(requestObject), Encoding.UTF8, "application/json");
                        multipartContent.Add(jsonContent, "json");
                    }

                    var binaryContent = new ByteArrayContent(file.Content);
                    // A content type that cannot be parsed throws FormatException here, and that
                    // exception is handled by the FormatException catch further down.
                    binaryContent.Headers.ContentType = MediaTypeHeaderValue.Parse(file.ContentType);
                    multipartContent.Add(binaryContent, "file", file.Name);

                    httpContent = multipartContent;
                }
                else if (requestObject != null)
                {
                    // ATTENTION: Source cannot be casted to StringContent => we serialize the value to JSON and create StringContent from JSON string.
                    httpContent = new StringContent(JsonConvert.SerializeObject(requestObject), Encoding.UTF8, "application/json");
                }

                #endregion

                // A malformed requestUri string throws UriFormatException, which derives from
                // FormatException, so it produces the "Could not resolve the url" message.
                var requestMessage = new HttpRequestMessage(httpMethod, requestUri)
                {
                    Content = httpContent
                };

                // Throw if the caller canceled the request
                cancellationToken.ThrowIfCancellationRequested();

                // SendAsync does not throw for non-success status codes, so failures reach the
                // status checks below rather than the catch blocks.
                var response = await _httpClient.SendAsync(requestMessage, cancellationToken);
                result.IsSuccessful = response.IsSuccessStatusCode;
                // The raw numeric status is kept for every response, for example 404 or 500, even
                // when it is a success such as 204.
                result.HttpStatusCode = (int)response.StatusCode;

                // Throw if the caller canceled the request
                cancellationToken.ThrowIfCancellationRequested();


                // The response type is checked at runtime. The double casts through object below
                // are what allow assigning to the generic TResponse once this check has fixed the
                // actual type.
                if (typeof(TResponse) == typeof(ApiFile))
                {
                    // Read response content as byte array.
                    var byteContent = await response.Content.ReadAsByteArrayAsync();
                    // A failed ApiFile request skips building the file and falls through to the
                    // error-body parsing below.
                    if (response.IsSuccessStatusCode)
                    {
                        try
                        {
                            result.Result = (TResponse)(object)new ApiFile()
                            {
                                Content = byteContent,
                                ContentType = response.Content.Headers.ContentType?.MediaType,
                                Name = response.Content.Headers.ContentDisposition?.FileName,
                            };
                            // Returning early means the error parsing below only runs for
                            // non-success statuses or when building the result threw.
                            return result;
                        }
                        catch (Exception ex)
                        {
                            result.ErrorMessage = "Error creating file content result.";
                            result.ErrorDetails = ex.Message;
                        }
                    }
                }
                else
                {
                    // Read response content as string.
                    var stringContent = await response.Content.ReadAsStringAsync();
                    if (response.IsSuccessStatusCode)
                    {
                        try
                        {
                            // A string result is the raw body with no JSON parsing. For example, a
                            // body of "ok" wrapped in JSON quotes keeps those quotes.
                            result.Result = typeof(TResponse) == typeof(string)
                                ? (TResponse)(object)stringContent
                                : JsonConvert.DeserializeObject<TResponse>(stringContent, jsonConverters);
                            return result;
                        }
                        catch (Exception ex)
                        {
                            // This message survives only if the error-body parsing below finds
                            // nothing. A parsed ApiErrorResponse overwrites it.
                            result.ErrorMessage = "Error deserializing successful request result.";
                            result.ErrorDetails = ex.Message;
                        }
                    }
                }

                var content = await response.Content.ReadAsStringAsync();
                try
                {
                    // This also runs on a 2xx body that failed to deserialize, so that body is
                    // tried as an error object too.
                    var errorResponse = JsonConvert.DeserializeObject<ApiErrorResponse>(content);
                    if (errorResponse != null)
                    {
                        result.ErrorCode = errorResponse.Code;
                        result.ErrorMessage = errorResponse.Message;
                        result.ErrorDetails = errorResponse.Details;
                    }
                }
                catch (Exception ex)
                {
                    // The earlier deserialization message takes precedence, so this generic
                    // message only fills an empty slot.
                    if (string.IsNullOrEmpty(result.ErrorMessage))
                    {
                        result.ErrorMessage = "Could not read error response.";
                        result.ErrorDetails = ex.Message;
                    }
                }

                // A 401 overrides whatever the error body supplied. If the header has two
                // challenges, such as Bearer and Basic, the details become "Bearer | Basic".
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    var valuesFound = response.Headers.TryGetValues("WWW-Authenticate", out var values);

                    result.ErrorMessage = !string.IsNullOrWhiteSpace(response.ReasonPhrase) ? response.ReasonPhrase : "Unauthorized";
                    result.ErrorDetails = valuesFound ? string.Join(" | ", values) : null;
                }
            }
            catch (OperationCanceledException)
            {
                // This catches both the explicit cancellation checks and cancellation inside
                // SendAsync. HttpClient timeouts surface as TaskCanceledException, a subclass, so
                // they are also reported as Canceled.
                result.ErrorMessage = "Canceled";
                result.ErrorDetails = "The operation was canceled.";
                // This flag lets callers tell a cancellation apart from a transport or server
                // failure, since both leave an error message.
                result.IsCanceled = true;
            }
            catch (FormatException formEx)
            {
                result.ErrorMessage = $"Could not resolve the url for endpoint '{requestUri}'";
                result.ErrorDetails = formEx.Message;
            }
            catch (Exception ex)
            {
                // Any other exception is caught here, including network failures from SendAsync
                // and JSON errors outside the inner try blocks, so the method still returns a
                // result instead of faulting the task.
                result.ErrorMessage = $"Could not request to url '{requestUri}'.";
                result.ErrorDetails = ex.Message;
            }

            return result;
        }
        #endregion
    }
}
