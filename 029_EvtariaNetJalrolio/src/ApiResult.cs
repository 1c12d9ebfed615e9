/*
 * Carries the outcome of an API call: error code, details, message, HTTP status, and success and
 * cancel flags, with a generic form that adds the payload. ToApiResult copies every status field
 * onto a typed result. ThrowIfError turns an unsuccessful result into an ApiResultException that
 * keeps the result for callers.
 */
using System;

namespace Evtaria.Net.Jalrolio
{
    public static class ApiResultExtension
    {
        public static ApiResult<T> ToApiResult<T>(this ApiResult apiResult, T result)
        {
            return new ApiResult<T>
            {
                ErrorCode = apiResult.ErrorCode,
                ErrorDetails = apiResult.ErrorDetails,
                ErrorMessage = apiResult.ErrorMessage,
                HttpStatusCode = apiResult.HttpStatusCode,
                IsSuccessful = apiResult.IsSuccessful,
                IsCanceled = apiResult.IsCanceled,
                Result = result
            };
        }
    }

    public class ApiResult
    {
        public int ErrorCode { get; set; }
        public string ErrorDetails { get; set; }
        public string ErrorMessage { get; set; }
        public int HttpStatusCode { get; set; }
        public bool IsSuccessful { get; set; }
        public bool IsCanceled { get; set; }

        public void ThrowIfError(string message = null)
        {
            if (IsSuccessful)
            {
                return;
            }

            // A null or blank message falls back to the result's own ErrorMessage.
            var exMessage = string.IsNullOrWhiteSpace(message) ? ErrorMessage : message;

            throw new ApiResultException(this, exMessage);
        }
    }

    public class ApiResult<T> : ApiResult
    {
        public T Result { get; set; }
    }

    public class ApiResultException : Exception
    {
        public ApiResult ApiResult { get; private set; }

        public ApiResultException(ApiResult apiResult)
            : this(apiResult, apiResult.ErrorMessage)
        {

        }

        public ApiResultException(ApiResult apiResult, string message)
            : base(message)
        {
            ApiResult = apiResult;
        }

        public string ToApiErrorString()
        {
            // Reached when the two-argument constructor was given a null result.
            if (ApiResult == null)
            {
                return string.Empty;
            }

            // Example: message "Not found", details "x", code 5 and status 404 give "Not found x
            // Error Code: 5 | HTTP Code: 404".
            return $"{ApiResult.ErrorMessage} {ApiResult.ErrorDetails} Error Code: {ApiResult.ErrorCode} | HTTP Code: {ApiResult.HttpStatusCode}";
        }
    }
}
