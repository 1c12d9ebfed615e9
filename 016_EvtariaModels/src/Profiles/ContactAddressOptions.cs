/*
 * Contact address option bits; this [DataContract] enum serializes only [EnumMember] members, and
 * both have it.
 */
using System;
using System.Runtime.Serialization;
using Evtaria.Models.Common;

namespace Evtaria.Models.Profiles
{
    [Flags]
    [DataContract]
    public enum ContactAddressOptions
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        Disabled = 1
    }
}
