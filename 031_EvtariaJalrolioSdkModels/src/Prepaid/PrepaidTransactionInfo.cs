using System;
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Prepaid
{
    /// <summary>
    /// Created and Modified are not nullable: a missing key leaves DateTime.MinValue, and a JSON
    /// null throws when reading. Credits is bound to the key amount. StatusCode reads as 0 when
    /// absent, and AutoTopUpId is null for transactions that are not automatic top ups.
    /// </summary>
    [JsonObject()]
    public class PrepaidTransactionInfo
    {
        /// <summary>
        /// Gets or sets the automatic top up Id, if the transaction has been triggered by an automatic top up action.
        /// </summary>
        [JsonProperty("autoTopUpId")]
        public string AutoTopUpId { get; set; }

        /// <summary>
        /// Gets or sets the creation date of the transaction.
        /// </summary>
        [JsonProperty("created")]
        public DateTime Created { get; set; }

        /// <summary>
        /// Gets or sets the name of the user account that has created the transaction.
        /// </summary>
        [JsonProperty("createdBy")]
        public string CreatedBy { get; set; }

        /// <summary>
        /// Gets or sets the amount of credits that have been added with this transaction.
        /// </summary>
        [JsonProperty("amount")]
        public int Credits { get; set; }

        /// <summary>
        /// Gets or sets the currency that have been used to pay this transaction.
        /// </summary>
        [JsonProperty("currency")]
        public string Currency { get; set; }

        /// <summary>
        /// Gets or sets the last change date on the transaction object.
        /// </summary>
        [JsonProperty("modified")]
        public DateTime Modified { get; set; }

        /// <summary>
        /// Gets or sets the package code that has been used to create this transaction.
        /// </summary>
        [JsonProperty("packageCode")]
        public string PackageCode { get; set; }

        /// <summary>
        /// Gets or sets the status of the transaction.
        /// </summary>
        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// Gets or sets the status code of the transaction.
        /// </summary>
        [JsonProperty("statusCode")]
        public int StatusCode { get; set; }

        /// <summary>
        /// Gets or sets the JALROLIO subscription id that the transaction has been created for.
        /// </summary>
        [JsonProperty("subscriptionId")]
        public string SubscriptionId { get; set; }

        /// <summary>
        /// Gets or sets the unique ID of the transaction.
        /// </summary>
        [JsonProperty("transactionId")]
        public string TransactionId { get; set; }
    }
}
