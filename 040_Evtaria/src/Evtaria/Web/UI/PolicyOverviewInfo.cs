/*
 * Copies a database Policy row into a flat view object for a policy overview, and keeps the source
 * row in Policy. Nullable execution counts and options become zero. The raw flag, option and type
 * integers are cast to the PolicyFlags, PolicyOptions and PolicyTypes enums. CanEdit is decided
 * once, for the given user, when the object is built.
 */
using System;
using Evtaria.DataAccess.EA.Policies;
using Evtaria.Models.Profiles;

namespace Evtaria.Web.UI
{
    public class PolicyOverviewInfo
    {
        public int? AccessControlItemID { get; set; }

        public int? ActionID { get; set; }

        public bool Active { get; set; }

        public int? CalloutID { get; set; }

        public string Condition { get; set; }

        public string Description { get; set; }

        public string Destination { get; set; }

        public string DestinationDisplay { get; set; }

        public string DestinationFullname { get; set; }

        public int? DestinationID { get; set; }

        public int? DestinationType { get; set; }

        public int? EventProviderID { get; set; }

        public int? EventTypeID { get; set; }

        /// <summary>
        /// Zero here means no executions in the last 24 hours, or no value stored for that period.
        /// </summary>
        public int ExecutionCountLast24h { get; set; }

        public long ExecutionCountTotal { get; set; }

        public DateTime? ExecutionLastTimestamp { get; set; }

        /// <summary>
        /// Holds the same number as PolicyFlag, kept as a plain integer.
        /// </summary>
        public int Flags { get; set; }

        public string Groupname { get; set; }

        public int ID { get; set; }

        public string Name { get; set; }

        public int Options { get; set; }

        public int? OwnerID { get; set; }

        public PolicyFlags PolicyFlag { get; set; }

        public PolicyOptions PolicyOptions { get; set; }

        public PolicyTypes PolicyType { get; set; }

        public string ServiceID { get; set; }

        public string ServiceName { get; set; }

        public string ServiceTo { get; set; }

        public string SourceDisplay { get; set; }

        public string Transform { get; set; }

        public int Type { get; set; }

        /// <summary>
        /// The source row, kept so callers can reach fields that this view does not copy.
        /// </summary>
        public Evtaria.DataAccess.EA.Database.Policy Policy { get; set; }

        public bool CanEdit { get; set; }

        /// <summary>
        /// Each property is copied once, so later changes to the Policy row do not show up in the
        /// copied fields.
        /// </summary>
        public PolicyOverviewInfo(UserInfo userInfo, Evtaria.DataAccess.EA.Database.Policy policy)
        {
            Policy = policy;
            AccessControlItemID = policy.AccessControlItemID;
            ActionID = policy.ActionID;
            Active = policy.Active;
            CalloutID = policy.CalloutID;
            Condition = policy.Condition;
            Description = policy.Description;
            Destination = policy.Destination;
            DestinationDisplay = policy.DestinationDisplay;
            DestinationFullname = policy.DestinationFullname;
            DestinationID = policy.DestinationID;
            DestinationType = policy.DestinationType;
            EventProviderID = policy.EventProviderID;
            EventTypeID = policy.EventTypeID;
            // Null counts become 0, so a policy that has never run shows 0 for both the 24-hour
            // and the total count.
            ExecutionCountLast24h = policy.ExecutionCountLast24h ?? 0;
            ExecutionCountTotal = policy.ExecutionCountTotal ?? 0;
            ExecutionLastTimestamp = policy.ExecutionLastTimestamp;
            Flags = policy.PolicyFlags;
            Groupname = policy.Groupname;
            ID = policy.ID;
            Name = policy.Name;
            // A null Options value becomes 0.
            Options = policy.Options ?? 0;
            OwnerID = policy.OwnerID;
            // The enum casts do no range check, so flag combinations or unknown values are kept as
            // numbers.
            PolicyFlag = (PolicyFlags)policy.PolicyFlags;
            PolicyOptions = (PolicyOptions)policy.PolicyOptions;
            PolicyType = (PolicyTypes)policy.PolicyType;
            ServiceID = policy.ServiceID;
            ServiceName = policy.ServiceName;
            ServiceTo = policy.ServiceTo;
            SourceDisplay = policy.SourceDisplay;
            Transform = policy.Transform;
            Type = policy.Type;
            // Edit rights depend on the user passed in and the policy id; they are checked on each
            // construction, not cached.
            CanEdit = Roles.RoleManager.HasEditPolicyPermissions(userInfo, policy.ID);
        }
    }
}
