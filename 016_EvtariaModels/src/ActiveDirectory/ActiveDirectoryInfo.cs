/*
 * Carries flat directory object data with no behaviour: identifiers as strings, Guid included
 * unlike the Guid struct in ActiveDirectoryEntry, plus an options integer, employee ID and member
 * count.
 */
using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.ActiveDirectory
{
    [Serializable()]
    [DataContract()]
    public class ActiveDirectoryInfo
    {
        [DataMember()]
        public string Guid { get; set; }
        [DataMember()]
        public string DistinguishedName { get; set; }
        [DataMember()]
        public string Name { get; set; }
        [DataMember()]
        public string SecurityId { get; set; }
        [DataMember()]
        public int Options { get; set; }
        [DataMember()]
        public string EmployeeID { get; set; }
        [DataMember()]
        public int MemberCount { get; set; }

    }
}
