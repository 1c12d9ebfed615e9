using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Evtaria.Models.AccessControl;
using Evtaria.Models.ActiveDirectory;
using Evtaria.Models.Tenants;

namespace Evtaria.Models.Teams
{
    /// <summary>
    /// A team synchronized from a directory group. Name and Description are the team's own and
    /// may be edited; ADName and ADDescription keep what the directory holds, so an edit can be
    /// told apart from a directory change.
    /// </summary>
    [Serializable]
    [DataContract]
    public class TeamADInfo
    {
        /// <summary>
        /// ActiveDirectory starts empty so the directory fields can be set at once.
        /// </summary>
        public TeamADInfo()
        {
            this.ActiveDirectory = new ActiveDirectoryInfo();
        }

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string ADName { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string ADDescription { get; set; }

        [DataMember]
        public bool IsActive { get; set; }

        /// <summary>
        /// The team options, see TeamOptions.
        /// </summary>
        [DataMember]
        public int Options { get; set; }

        [DataMember]
        public int MemberCount { get; set; }

        [DataMember]
        public ActiveDirectoryInfo ActiveDirectory { get; set; }

        [DataMember]
        public List<RoleBasicInfo> Roles { get; set; }

        [DataMember]
        public List<TenantInfo> Tenants { get; set; }
    }
}
