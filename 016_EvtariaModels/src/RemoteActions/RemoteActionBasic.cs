/*
 * Minimal serializable identity of a remote action, made up of ID, name and description, and used
 * as the base class of RemoteAction.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Evtaria.Models.RemoteActions
{
    [Serializable]
    [DataContract]
    public class RemoteActionBasic
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        [StringLength(255)]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }
    }
}
