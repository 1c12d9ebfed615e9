/*
 * An action filter that serves and stores per-user responses in ApiUserResponseCache. When
 * SynchronizeRequests is set, it also lets only one of several identical concurrent requests run
 * the action. Before the action, a cached response short-circuits it; otherwise the first request
 * registers in CurrentRequests and proceeds, while later identical ones poll once a second until
 * the first publishes its result. After the action, a successful response is cached, and the
 * result is handed to any waiters before the registration is removed. Both filter methods log and
 * swallow every exception, so a failure there lets the pipeline continue.
 */
using Evtaria.Common.Collections;
using Evtaria.WebService.EAClientAPI.Logging;
using Evtaria.WebService.EAClientAPI.Mobile.Identity;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;

namespace Evtaria.WebService.EAClientAPI.Mobile.Caching
{
	public class ApiUserResponseCacheAttribute : ActionFilterAttribute
	{
		/// <summary>
		/// Caching time on server side 
		/// </summary>
		public TimeSpan CachingTimeServer { get; set; }

		/// <summary>
		/// Caching time on client side
		/// default: 0s
		/// </summary>
		public TimeSpan CachingTimeClient { get; set; }

		/// <summary>
		/// Setting globalContent to true will cause the cache to be shared amongst all users
		/// default: false
		/// </summary>
		public bool GlobalContent { get; set; }

		/// <summary>
		/// Seconds a synchronization entry stays valid, which is also the longest a waiting request
		/// polls before answering ServiceUnavailable; with the default 180 and a one-second delay,
		/// that is about 180 polls.
		/// </summary>
		public int RequestTimeout { get; set; } = 180;

		/// <summary>
		/// Off by default; only when it is set do identical concurrent cache misses wait for one
		/// another.
		/// </summary>
		public bool SynchronizeRequests { get; set; }

		/// <summary>
		/// Times arrive as whole seconds. For example, [ApiUserResponseCache(60)] gives 60 s of
		/// server caching, per-user content and no client Cache-Control header.
		/// </summary>
		public ApiUserResponseCacheAttribute(
            int cachingTimeServer,
            bool globalContent = false,
			int cachingTimeClient = 0)
		{
			this.CachingTimeServer = TimeSpan.FromSeconds(cachingTimeServer);
			this.CachingTimeClient = TimeSpan.FromSeconds(cachingTimeClient);
			this.GlobalContent = globalContent;
		}

		public override async Task OnActionExecutingAsync(HttpActionContext context, CancellationToken cancellationToken)
		{
            try
            {
                int userId = 0;

                // With GlobalContent the user ID stays 0, so every caller shares the same cache
                // bucket and synchronization key.
                if (!this.GlobalContent)
                {
                    var userPrincipal = context.RequestContext.Principal as ApiPrincipal;
                    userId = userPrincipal?.User?.Id ?? 0;

                    if (userId == 0)
                    {
                        // response is only cached for authenticated users
                        return;
                    }
                }

                // Path and query together form the cache key, so /items?page=1 and /items?page=2
                // are cached separately.
                var key = context.Request.RequestUri.PathAndQuery;

                var response = ApiUserResponseCache.CreateResponse(context.Request, userId, key);

				if (response != null)
				{
					if (ApplicationSettings.ResponseCacheLogging)
					{
						LogManager.Logger.LogDebugFormat("Responding with cached content. User ID '{0}', Uri {1}'...", userId, key);
					}

					// Setting Response here means Web API skips the action and returns this
					// replayed copy.
					context.Response = response;

					AddClientCacheControlHeader(context.Response);
				}
				else if (this.SynchronizeRequests)
                {
                    // The user ID is prefixed so identical paths requested by different users
                    // synchronize independently; for example, user 12 requesting /version gives
                    // "12/version".
                    var syncKey = $"{userId}{key}";
                    Expirable<ApiRequestSynchInfo> currentRequestInfo = null;

                    lock (CurrentRequests)
                    {
                        // No one is running this request yet, so this request registers itself as
                        // the one that executes the action and returns to let it proceed.
                        if (!CurrentRequests.TryGetValue(syncKey, out currentRequestInfo))
                        {
                            if (ApplicationSettings.ResponseCacheLogging)
                            {
                                LogManager.Logger.LogDebugFormat("Adding request for synchronizing. User ID '{0}', Uri {1}', Thread ID {2}...", userId, key, Thread.CurrentThread.ManagedThreadId);
                            }

                            CurrentRequests.Add(syncKey, new Expirable<ApiRequestSynchInfo>(new ApiRequestSynchInfo(cancellationToken), TimeSpan.FromSeconds(this.RequestTimeout)));

                            return;
                        }
                        else if (currentRequestInfo.IsExpired)
                        {
                            if (ApplicationSettings.ResponseCacheLogging)
                            {
                                LogManager.Logger.LogDebugFormat("Request for synchronizing expired. User ID '{0}', Uri {1}', Thread ID {2}...", userId, key, currentRequestInfo.Value.ManagedThreadId);
                                LogManager.Logger.LogDebugFormat("Replacing request for synchronizing. User ID '{0}', Uri {1}', new Thread ID {2}...", userId, key, Thread.CurrentThread.ManagedThreadId);
                            }

                            CurrentRequests[syncKey] = new Expirable<ApiRequestSynchInfo>(new ApiRequestSynchInfo(cancellationToken), TimeSpan.FromSeconds(this.RequestTimeout));

                            return;
                        }
                    }

                    // Only reached when another live registration exists. currentRequestInfo keeps
                    // a reference to that entry, so its Response stays visible even after the
                    // executing request removes it from the dictionary.
                    if (ApplicationSettings.ResponseCacheLogging)
                    {
                        LogManager.Logger.LogDebugFormat("Synchronizing requests, Waiting for request to finish. User ID '{0}', Uri {1}', Thread ID {2}...", userId, key, currentRequestInfo.Value.ManagedThreadId);
                    }

                    // The loop ends in one of these ways: this request is cancelled; a response is
                    // published; the other request's thread is dead or its token is cancelled, so
                    // this one takes over; or the entry expires, giving the 503 below. A
                    // cancellation during the one-second delay throws instead and lands in the
                    // catch.
                    while (!currentRequestInfo.IsExpired)
                    {
                        if(cancellationToken.IsCancellationRequested)
                        {
                            if (ApplicationSettings.ResponseCacheLogging)
                            {
                                LogManager.Logger.LogDebugFormat("Current Request cancelled. User ID '{0}', Uri {1}'...", userId, key);
                            }

                            return;
                        }

                        bool isRequestAlive = currentRequestInfo.Value.IsAlive;
                        bool isRequestCancelled = currentRequestInfo.Value.IsCancellationRequested;

                        lock (CurrentRequests)
                        {
                            // Response is assigned by OnActionExecutedAsync under this same lock,
                            // so the check and the replay see one consistent value.
                            var synchronizedResponse = currentRequestInfo.Value.Response?.CreateHttpResponse(context.Request);

                            if (synchronizedResponse != null)
                            {
                                if (ApplicationSettings.ResponseCacheLogging)
                                {
                                    LogManager.Logger.LogDebugFormat("Responding with response content after blocking multiple parallel identical requests. User ID '{0}', Uri {1}'...", userId, key);
                                }

                                context.Response = synchronizedResponse;

                                AddClientCacheControlHeader(context.Response);

                                return;
                            }

                            // The other request can no longer deliver a result, so this one
                            // replaces the registration and runs the action itself.
                            if (!isRequestAlive || isRequestCancelled)
                            {
                                if (ApplicationSettings.ResponseCacheLogging)
                                {
                                    if (isRequestCancelled)
                                    {
                                        LogManager.Logger.LogDebugFormat("Request for synchronizing cancelled. User ID '{0}', Uri {1}', Thread ID {2}...", userId, key, currentRequestInfo.Value.ManagedThreadId);
                                    }
                                    else
                                    {
                                        LogManager.Logger.LogDebugFormat("Request for synchronizing no more alive. User ID '{0}', Uri {1}', Thread ID {2}...", userId, key, currentRequestInfo.Value.ManagedThreadId);
                                    }

                                    LogManager.Logger.LogDebugFormat("Replacing request for synchronizing. User ID '{0}', Uri {1}', new Thread ID {2}...", userId, key, Thread.CurrentThread.ManagedThreadId);
                                }

                                CurrentRequests[syncKey] = new Expirable<ApiRequestSynchInfo>(new ApiRequestSynchInfo(cancellationToken), TimeSpan.FromSeconds(this.RequestTimeout));

                                return;
                            }
                        }

                        // block the new thread until the other thread finished request processing
                        await Task.Delay(1000, cancellationToken);
                    }

                    // Reached when the other request outlives RequestTimeout without publishing a
                    // result.
                    if (ApplicationSettings.ResponseCacheLogging)
                    {
                        LogManager.Logger.LogWarnFormat("Responding with ServiceUnavailable after timeout at blocking multiple parallel identical request. User ID '{0}', Uri {1}'.", userId, key);
                    }

                    // ServiceUnavailable is returned without running the action, leaving the
                    // caller to retry.
                    context.Response = context.Request.CreateResponse(HttpStatusCode.ServiceUnavailable);
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged; unless a Response was already set, the action still runs
                // as an uncached request.
                LogManager.Logger.LogError(this, "OnActionExecuting", string.Empty, LogManager.Logger.FormatExceptionLogString(ex));
            }
        }

		/// <summary>
		/// Derives the user ID and key exactly as OnActionExecutingAsync does, which must match for
		/// cache entries and synchronization entries to line up.
		/// </summary>
		public override async Task OnActionExecutedAsync(HttpActionExecutedContext context, CancellationToken cancellationToken)
		{
            try
            {
                var actionContext = context.ActionContext;

                int userId = 0;

                if (!this.GlobalContent)
                {
                    var userPrincipal = actionContext.RequestContext.Principal as ApiPrincipal;
                    userId = userPrincipal?.User?.Id ?? 0;

                    if (userId == 0)
                    {
                        // response is only cached for authenticated users
                        return;
                    }
                }

                var key = actionContext.Request.RequestUri.PathAndQuery;
                var response = context.Response;
                // The snapshot is taken before the cancellation and status checks because waiters
                // receive it below whatever the outcome.
                var responseInfo = response != null ? await ApiResponseInfo.CreateAsync(response) : null;

                if (cancellationToken.IsCancellationRequested)
                {
                    if (ApplicationSettings.ResponseCacheLogging)
                    {
                        LogManager.Logger.LogDebug($"Action cancelled. User ID '{userId}', Uri {key}'.");
                    }
                }
                else if (response is null)
                {
                    if (ApplicationSettings.ResponseCacheLogging)
                    {
                        LogManager.Logger.LogWarn($"Action response is null. User ID '{userId}', Uri {key}'.");
                    }
                }
                else if (response.IsSuccessStatusCode)
                {
                    if (ApplicationSettings.ResponseCacheLogging)
                    {
                        LogManager.Logger.LogDebug($"Action executed with status {response.StatusCode}. User ID '{userId}', Uri {key}'.");
                    }

                    // An existing live entry is kept rather than refreshed, so its expiry still
                    // counts from when it was first stored.
                    if (!ApiUserResponseCache.HasCacheItem(userId, key))
                    {
                        ApiUserResponseCache.AddResponseToCache(responseInfo, userId, key, this.CachingTimeServer);
                    }

                    AddClientCacheControlHeader(response);
                }
                else if (response.StatusCode == HttpStatusCode.NotModified)
                {
                    if (ApplicationSettings.ResponseCacheLogging)
                    {
                        LogManager.Logger.LogDebug($"Action executed with status {response.StatusCode}. User ID '{userId}', Uri {key}'.");
                    }

                    // Not cached: the bodiless answer suits only the caller that holds a copy.
                    AddClientCacheControlHeader(response);
                }
                else
                {
                    // Other statuses are not cached, but their snapshot is still passed to waiting
                    // requests below.
                    if (ApplicationSettings.ResponseCacheLogging)
                    {
                        LogManager.Logger.LogWarn($"Action executed with status {response.StatusCode}. User ID '{userId}', Uri {key}'.");
                    }
                }

                // Runs for every outcome, including cancellation, errors and a null response.
                // Waiters then either replay the snapshot or, when it is null, keep polling.
                // Removing the entry lets the next request for this key start a fresh cycle.
                lock (CurrentRequests)
                {
                    var syncKey = $"{userId}{key}";

                    if (CurrentRequests.TryGetValue(syncKey, out var currentRequestInfo))
                    {
                        currentRequestInfo.Value.Response = responseInfo;

                        CurrentRequests.Remove(syncKey);
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Logger.LogError(this, "OnActionExecutedAsync", string.Empty, LogManager.Logger.FormatExceptionLogString(ex));
            }
        }

		/// <summary>
		/// Adds Cache-Control only when CachingTimeClient is positive. For example, a client time
		/// of 30 s yields max-age=30 with must-revalidate, while the default of 0 leaves the
		/// headers untouched.
		/// </summary>
		private void AddClientCacheControlHeader(HttpResponseMessage response)
		{
			try
			{
				if (this.CachingTimeClient > TimeSpan.Zero)
				{
					response.Headers.CacheControl = new CacheControlHeaderValue
					{
						MaxAge = this.CachingTimeClient,
						MustRevalidate = true
					};
				}
			}
			catch (Exception ex)
			{
				LogManager.Logger.LogError(this, "AddClientCacheControlHeader", string.Empty, LogManager.Logger.FormatExceptionLogString(ex));
			}
		}

        /// <summary>
        /// Static, so registrations are shared by every instance of this attribute and every action
        /// using it; every access in this class happens under a lock on this dictionary.
        /// </summary>
        private static Dictionary<string, Expirable<ApiRequestSynchInfo>> CurrentRequests { get; set; } = new Dictionary<string, Expirable<ApiRequestSynchInfo>>();
    }
}
