/*
 * Prepaid balance state: an integer balance, the optional time of the latest top-up, and a pending
 * flag.
 */
using System;
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Prepaid
{
    [JsonObject()]
    public class PrepaidBalanceInfo
    {
        [JsonProperty("balance")]
        public int Balance { get; set; }

        [JsonProperty("latestTopUp")]
        public DateTime? LatestTopUp { get; set; }

        /// <summary>
        /// This is a single bool even though the JSON key is plural.
        /// </summary>
        [JsonProperty("pendingTransactions")]
        public bool PendingTransaction { get; set; }
    }
}
