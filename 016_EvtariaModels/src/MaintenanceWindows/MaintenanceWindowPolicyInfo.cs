/*
 * Maintenance window item of type Policy that can reference a tag item. It exposes the raw Options
 * int as MaintenanceWindowPolicyOptions flags.
 */
using System;
using System.Runtime.Serialization;


namespace Evtaria.Models.MaintenanceWindows
{
    [Serializable]
    [DataContract]
    public class MaintenanceWindowPolicyInfo : MaintenanceWindowItemInfo
    {
        public override MaintenanceWindowItemType Type
        {
            get { return MaintenanceWindowItemType.Policy; }
        }

        public MaintenanceWindowTagInfo Tag { get; set; }

        /// <summary>
        /// A direct cast, so bits with no named enum value pass through unchanged.
        /// </summary>
        public MaintenanceWindowPolicyOptions MaintenanceWindowPolicyOptions { get { return (MaintenanceWindowPolicyOptions)Options; } }
    }
}
