/*
 * Serializable definition that a remote action points to through its Definition member, holding
 * the action type, location, reference ID, server, option flags and status.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Evtaria.Models.RemoteActions
{
    [Serializable]
    [DataContract]
    public class RemoteActionDefinition : IRemoteActionDefinition
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public RemoteActionTypes Type { get; set; }

        [DataMember]
        [StringLength(255)]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        [StringLength(255)]
        public string Location { get; set; }

        [DataMember]
        [StringLength(255)]
        public string ReferenceID { get; set; }

        /// <summary>
        /// Not nullable here, unlike RemoteAction.ServerID, so an unset server arrives as 0 rather
        /// than null.
        /// </summary>
        [DataMember]
        public int ServerID { get; set; }

        [DataMember]
        public RemoteActionDefinitionOptions Options { get; set; }

        [DataMember]
        public RemoteActionStatus Status { get; set; }
    }
}
