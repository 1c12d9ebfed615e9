/*
 * One page of results plus the continuation token for the next page; the token carries a partition
 * key, a row key and a table name.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evtaria.Net.Jalrolio.Models.Results
{
	[JsonObject]
	public class PagedResultsPublic<T>
	{
		[JsonProperty("continuationToken")]
		public PagedResultsPublicContinuationToken ContinuationToken { get; set; }

		/// <summary>
		/// Computed from ContinuationToken and written to JSON, but because it has no setter an
		/// incoming hasMore is not applied. A null token gives false.
		/// </summary>
		[JsonProperty("hasMore")]
		public bool HasMore 
		{
			get
			{
				return ContinuationToken != null;
			}
		}

		[JsonProperty("results")]
		public List<T> Results { get; set; }
	}

	[JsonObject]
	public class PagedResultsPublicContinuationToken
	{
		[JsonProperty(PropertyName = "nextPartitionKey")]
		public string NextPartitionKey { get; set; }

		[JsonProperty(PropertyName = "nextRowKey")]
		public string NextRowKey { get; set; }

		[JsonProperty(PropertyName = "nextTableName")]
		public string NextTableName { get; set; }
	}
}
