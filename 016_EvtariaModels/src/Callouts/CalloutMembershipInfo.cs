/*
 * Plain, unserialized model linking a member, identified by id and entity type, to a callout's id,
 * code and name, plus the time of its last callout.
 */
using Evtaria.Common.Definitions.EnterpriseAlert;
using System;

namespace Evtaria.Models.Callouts
{
    public class CalloutMembershipInfo
    {
        public int Id { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public DateTime? LastCallout { get; set; }

        public int MemberId { get; set; }

        public EntityTypes MemberType { get; set; }
    }
}
