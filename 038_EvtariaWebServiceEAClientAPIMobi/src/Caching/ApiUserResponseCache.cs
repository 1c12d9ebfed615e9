/*
 * Holds cached API responses in memory, grouped by user ID and then keyed by resource path, each
 * entry with its own expiry. Callers check with HasCacheItem, replay with CreateResponse and store
 * with AddResponseToCache. Each of these locks the outer dictionary, while the per-user
 * ResponseCache locks its own dictionary. Expired entries are purged lazily, only when a user's
 * cache is read.
 */
using Evtaria.Common.Collections;
using Evtaria.WebService.EAClientAPI.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace Evtaria.WebService.EAClientAPI.Mobile.Caching
{
	public static class ApiUserResponseCache
	{
		//[userID][key(path_to_resource)][value(data)]
		public static Dictionary<int, ResponseCache> UserResponseCache { get; } = new Dictionary<int, ResponseCache>();

		public class ResponseCache
		{
			public int UserId { get; }
			public Dictionary<string, Expirable<ApiResponseInfo>> Cache { get; }

			public ResponseCache(int userId)
			{
				this.UserId = userId;
				this.Cache = new Dictionary<string, Expirable<ApiResponseInfo>>();
			}

			public bool ContainsKey(string key)
			{
				// Expired entries are purged before the lookup, so a key whose time has run out
				// reports as absent.
				RemoveExpiredItems();

				lock (this.Cache)
				{
					return this.Cache.ContainsKey(key);
				}
			}

			public ApiResponseInfo GetValue(string key)
			{
				RemoveExpiredItems();

				lock (this.Cache)
				{
					if (this.Cache.TryGetValue(key, out var expirableValue))
					{
						return expirableValue.Value;
					}

					return null;
				}
			}

			public void Set(string key, ApiResponseInfo value, TimeSpan cachingTime)
			{
				lock (this.Cache)
				{
					this.Cache[key] = new Expirable<ApiResponseInfo>(value, cachingTime);
				}
			}

			public int Count
			{
				get
				{
					lock (this.Cache)
					{
						return this.Cache.Count;
					}
				}
			}

			private void RemoveExpiredItems()
			{
				lock (this.Cache)
				{
					// Keys are collected into a list first because removing from a Dictionary
					// while enumerating it would throw.
					var expiredKeys = this.Cache
						.Where(kvp => kvp.Value.IsExpired)
						.Select(kvp => kvp.Key)
						.ToList();

					foreach (var key in expiredKeys)
					{
						if (ApplicationSettings.ResponseCacheLogging)
						{
							LogManager.Logger.LogDebugFormat("Removing expired item User ID '{0}', Uri {1}'...", UserId, key);
						}

						this.Cache.Remove(key);
					}
				}
			}
		}

		public static bool HasCacheItem(int userId, string key)
		{
			lock (UserResponseCache)
			{
				return
					UserResponseCache.TryGetValue(userId, out var cache) &&
					cache.ContainsKey(key);
			}
		}

		public static HttpResponseMessage CreateResponse(HttpRequestMessage request, int userId, string key)
		{
			lock (UserResponseCache)
			{
				if (UserResponseCache.TryGetValue(userId, out var cache))
				{
					var cachedResponse = cache.GetValue(key);

					if (cachedResponse != null)
					{
						return cachedResponse.CreateHttpResponse(request);
					}
					else if (cache.Count == 0)
					{
						UserResponseCache.Remove(userId);
					}
				}

				return null;
			}
		}

		public static void AddResponseToCache(ApiResponseInfo responseInfo, int userId, string key, TimeSpan cachingTime)
		{
			lock (UserResponseCache)
			{
				if (!UserResponseCache.TryGetValue(userId, out var cache))
				{
					cache = new ResponseCache(userId);
					UserResponseCache[userId] = cache;
				}

				// Set overwrites any existing entry for the key and restarts its expiry.
				cache.Set(key, responseInfo, cachingTime);

				if (ApplicationSettings.ResponseCacheLogging)
				{
					LogManager.Logger.LogDebugFormat("Adding content to cache. User ID '{0}', Uri {1}'. Cached items for user {2}. User Caches {3}...", userId, key, cache.Count, UserResponseCache.Count);
				}
			}
		}
	}
}
