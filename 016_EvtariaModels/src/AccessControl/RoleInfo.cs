/*
 * Describes roles at three levels of detail, each inheriting the one before: basic identity and
 * kind, then site, description, enabled state and member count, then the full member and
 * permission lists. Every property is a [DataMember], so all of them travel with the data
 * contract. The lists stay null until assigned, and MemberCount is stored on its own rather than
 * derived from Members.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Evtaria.Models.Profiles;

namespace Evtaria.Models.AccessControl
{
    [Serializable]
    [DataContract]
    public class RoleBasicInfo
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public RoleTypes Type { get; set; }

        [DataMember]
        public RoleOptions Options { get; set; }
    } //class


    [Serializable]
    [DataContract]
    public class RoleInfo: RoleBasicInfo
    {
        [DataMember]
        public int SiteID { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public bool Enabled { get; set; }

        [DataMember]
        public int MemberCount { get; set; }
    } //class

    [Serializable]
    [DataContract]
    public class RoleDetails: RoleInfo
    {                
        [DataMember]
        public List<UserRoleInfo> Members { get; set; }

        [DataMember]
        public List<PermissionInfo> Permissions { get; set; }
    } //class
} //namespace
