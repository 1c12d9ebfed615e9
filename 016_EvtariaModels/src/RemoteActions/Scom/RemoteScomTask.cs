/*
 * Remote action subtype adding task, target object and management group GUIDs, a task type and a
 * display name; RemoteJob lists it as a known type.
 */
using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.RemoteActions.Scom
{
    [Serializable]
    [DataContract]
    public class RemoteScomTask : RemoteAction
    {
        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public Guid TaskId { get; set; }

        [DataMember]
        public RemoteScomTaskType TaskType { get; set; }

        [DataMember]
        public Guid TargetObjectId { get; set; }

        [DataMember]
        public Guid ManagementGroupId { get; set; }
    }
}
