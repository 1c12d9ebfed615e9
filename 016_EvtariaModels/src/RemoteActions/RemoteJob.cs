/*
 * Serializable request to run a remote action through the interface-typed RemoteAction member. The
 * KnownType attributes let a DataContractSerializer restore either RemoteAction or RemoteScomTask
 * behind it.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Evtaria.Models.RemoteActions.Scom;

namespace Evtaria.Models.RemoteActions
{
    [Serializable]
    [KnownType(typeof(RemoteAction))]
    [KnownType(typeof(RemoteScomTask))]
    [DataContract]
    public class RemoteJob : IRemoteJob
    {
        [DataMember]
        public IRemoteAction RemoteAction { get; set; }

        [DataMember]
        [StringLength(255)]
        public string ReferenceID { get; set; }

        [DataMember]
        public int RemoteActionPIN { get; set; }

        [DataMember]
        public string RemoteActionPINHashed  { get; set; }

        /// <summary>
        /// A raw int, not a flags enum like the Options members of the other remote action classes.
        /// </summary>
        [DataMember]
        public int Options { get; set; }
    }
}
