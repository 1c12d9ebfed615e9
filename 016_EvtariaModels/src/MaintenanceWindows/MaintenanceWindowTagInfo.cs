/*
 * Maintenance window item of type Tag that exposes the raw Options int as
 * MaintenanceWindowTagOptions flags.
 */
using System;
using System.Runtime.Serialization;


namespace Evtaria.Models.MaintenanceWindows
{
    [Serializable]
    [DataContract]
    public class MaintenanceWindowTagInfo : MaintenanceWindowItemInfo
    {
        public override MaintenanceWindowItemType Type
        {
            get { return MaintenanceWindowItemType.Tag; }
        }

        /// <summary>
        /// An unchecked cast, so unnamed bits are kept as they are.
        /// </summary>
        public MaintenanceWindowTagOptions MaintenanceWindowTagOptions { get { return (MaintenanceWindowTagOptions)Options; } }
    }
}
