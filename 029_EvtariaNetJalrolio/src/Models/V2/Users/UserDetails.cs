/*
 * Full user record. It inherits id, name, mail, image timestamp and color index from UserInfo. It
 * adds contact addresses, per-team duty entries, deactivation and invitation flags, subscription,
 * time zone and last-seen time.
 */
using Evtaria.Net.Jalrolio.Models.Users;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Evtaria.Net.Jalrolio.Models.V2.Users
{
    [JsonObject]
    public class UserDetails : UserInfo
    {
        #region Properties
        [JsonProperty("contactAddresses")]
        public List<ContactAddressInfo> ContactAddresses { get; set; }

        /// <summary>
        /// One UserDutyDetails per entry, each naming its own TeamId and UserId.
        /// </summary>
        [JsonProperty("dutyInfos")]
        public List<UserDutyDetails> DutyInfos { get; set; }

        [JsonProperty("isDeactivated")]
        public bool IsDeactivated { get; set; }

        [JsonProperty("isInvite")]
        public bool IsInvite { get; set; }

        [JsonProperty("subscriptionId")]
        public string SubscriptionId { get; set; }

        [JsonProperty("timeZone")]
        public string TimeZone { get; set; }

        [JsonProperty("lastSeen")]
        public DateTime? LastSeen { get; set; }

        /// <summary>
        /// Reports only whether a PIN exists; the PIN value itself is not part of this model.
        /// </summary>
        [JsonProperty("remoteActionPinSet")]
        public bool RemoteActionPinSet { get; set; }
        #endregion
    }
}
