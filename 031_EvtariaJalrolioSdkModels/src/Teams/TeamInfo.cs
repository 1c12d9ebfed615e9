namespace Evtaria.Jalrolio.Sdk.Models.Teams
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// Represents the information about Team.
    /// </summary>
    /// <seealso cref="Models.Users.ISubscriberInfo"/>
    [JsonObject]
    public class TeamInfo
    {
        /// <summary>
        /// Identifier of the team
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Identifiers of the users that are members of the team. Could contain not valid ids in case of invited user that has not accepted an invitation yet.
        /// </summary>
        [JsonProperty("memberIds")]
        public List<string> MemberIds { get; set; }

        /// <summary>
        /// Name of the team
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Whether setup progress tracking is turned on for the team.
        /// </summary>
        [JsonProperty("setupProgressEnabled")]
        public bool SetupProgressEnabled { get; set; }

		/// <summary>
		/// Id of the subscription the team is associated with
		/// </summary>
		[JsonProperty("subscriptionId")]
        public string SubscriptionId { get; set; }

		/// <summary>
		/// IANA timeZone of the team.
		/// </summary>
		[JsonProperty("timezone")]
        public string Timezone { get; set; }

        /// <summary>
        /// Determines if team image is available and possibly new. If team image was deleted or not available.
        /// </summary>
        [JsonProperty("imageLastModified")]
        public DateTime? ImageLastModified { get; set; }
    }
}
