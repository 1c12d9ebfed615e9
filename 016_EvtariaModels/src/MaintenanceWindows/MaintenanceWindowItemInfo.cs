/*
 * Abstract serializable base for items attached to a maintenance window, with each subclass fixing
 * its item Type. ItemName is not a data member, and Deletable defaults to true for new objects.
 */
using System;
using System.Runtime.Serialization;


namespace Evtaria.Models.MaintenanceWindows
{
    [Serializable]
    [DataContract]
    public abstract class MaintenanceWindowItemInfo
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public int MaintenanceWindowID { get; set; }

        [DataMember]
        public int ItemID { get; set; }

        public string ItemName { get; set; }

        [DataMember]
        public int Options { get; set; }

        [DataMember]
        public bool Deletable { get; set; } = true;

        abstract public MaintenanceWindowItemType Type { get; }
    }
}
