/*
 * Batch invitation body with an optional inviterId and a required list of UserInvite entries.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Teams
{
    using System.Collections.Generic;
    using Users;
    using Newtonsoft.Json;

    [JsonObject]
    public class UsersInvitation
    {
        [JsonProperty("inviterId")]
        public string InviterId { get; set; }

        /// <summary>
        /// An empty list still satisfies Required.Always; only a missing or null value fails.
        /// </summary>
        [JsonProperty("invites", Required = Required.Always)]
        public List<UserInvite> Invites { get; set; }
    }
}
