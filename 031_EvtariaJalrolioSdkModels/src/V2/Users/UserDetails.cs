using System;
using System.Collections.Generic;
using Evtaria.Jalrolio.Sdk.Models.Users;
using Evtaria.Jalrolio.Sdk.Models.V2.Duties;
using Newtonsoft.Json;
#nullable enable

namespace Evtaria.Jalrolio.Sdk.Models.V2.Users
{
    /// <summary>
    /// A user with contact addresses and per-team duty details. IsDeactivated and IsInvite are
    /// plain bools and read as false when the JSON omits them.
    /// </summary>
    [JsonObject]
    public class UserDetails
    {
        /// <summary>
        /// Internal color index of the user, same Id is used for all teams
        /// </summary>
        [JsonProperty("colorIndex")]
        public int ColorIndex { get; set; }

        /// <summary>
        /// Contact addresses of the user
        /// </summary>
        [JsonProperty("contactAddresses")]
        public List<ContactAddressInfo>? ContactAddresses { get; set; }

        /// <summary>
        /// gets or sets the duty infos of the user
        /// </summary>
        [JsonProperty("dutyInfos")]
        public List<UserDutyDetails>? DutyInfos { get; set; }
            
        /// <summary>
        /// Unique JALROLIO System User ID
        /// </summary>
        [JsonProperty("id")]
        public string? Id { get; set; }

        /// <summary>
        /// Is user deactivated (true)
        /// </summary>
        [JsonProperty("isDeactivated")]
        public bool IsDeactivated { get; set; }

        /// <summary>
        /// Did the user receive an invitation and not yet accept (true)
        /// </summary>
        [JsonProperty("isInvite")]
        public bool IsInvite { get; set; }

        /// <summary>
        /// mail of the user
        /// </summary>
        [JsonProperty("mail")]
        public string? Mail { get; set; }

        /// <summary>
        /// Name of the user (First and Last Name from Azure Active Directory)
        /// </summary>
        [JsonProperty("name")]
        public string? Name { get; set; }

        /// <summary>
        /// Billing subscription ID (Firebase Instance) of the user
        /// </summary>
        [JsonProperty("subscriptionId")]
        public string? SubscriptionId { get; set; }

        /// <summary>
        /// Time zone ID of the user, examples <code>China Standard Time</code> and <code>MST</code>
        /// </summary>
        [JsonProperty("timeZone")]
        public string? TimeZone { get; set; }

        /// <summary>
        /// If the user has a configured image then this property has a value
        /// </summary>
        [JsonProperty("userImageLastModified")]
        public DateTime? UserImageLastModified { get; set; }
    }
}
