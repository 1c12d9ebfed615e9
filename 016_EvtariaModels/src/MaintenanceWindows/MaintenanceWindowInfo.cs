using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Evtaria.Models.MaintenanceWindows
{
    /// <summary>
    /// Maintenance window with its policies, tags and the actions the caller may take.
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class MaintenanceWindowInfo : MaintenanceWindowInfoBase
    {
        /// <summary>
        /// Defaults to All, so a window loaded without an authorization check allows everything.
        /// </summary>
        [DataMember()]
        public MaintenanceWindowActions ActionsAllowed { get; set; } = Models.MaintenanceWindows.MaintenanceWindowActions.All;  //admin may have limited authorizations

        //limited to one page
        public List<MaintenanceWindowPolicyInfo> Policies { get; set; }
        public List<MaintenanceWindowTagInfo> Tags { get; set; }

        public int PolicyCount
        {
            // Null lists count as zero, so TotalCount never throws.
            get { return (Policies != null ? Policies.Count() : 0); }
        }

        //tags are considered policies as well, since the policy would appear twice otherwise
        public List<MaintenanceWindowPolicyInfo> TagPolicies { get; set; }

        public int TagCount
        {
            get { return (Tags != null ? Tags.Count() : 0); }
        }

        //policies and tags are merged in UI

        public int TotalCount
        {
            // Sum of both lists, because the UI shows policies and tags together.
            get { return PolicyCount + TagCount; }
        }
    }
}
