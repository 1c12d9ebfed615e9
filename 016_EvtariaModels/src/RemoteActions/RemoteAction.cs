/*
 * Data-contract model for a remote action. It extends RemoteActionBasic with a definition, server,
 * creator, status, options and parameter list. The KnownType attributes let a
 * DataContractSerializer restore the concrete classes behind the interface-typed Definition and
 * Parameters members.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Evtaria.Models.RemoteActions.Scom;

namespace Evtaria.Models.RemoteActions
{
    [Serializable]
    [KnownType(typeof(RemoteActionDefinition))]
    [KnownType(typeof(RemoteActionParameter))]
    [KnownType(typeof(RemoteScomTaskParameter))]
    [DataContract]
    public class RemoteAction : RemoteActionBasic, IRemoteAction
    {
        [DataMember]
        public IRemoteActionDefinition Definition { get; set; }

        /// <summary>
        /// Redeclares Description and hides the base property of the same name, so code holding a
        /// RemoteActionBasic reference reads a separate value from this one.
        /// </summary>
        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public int? ServerID { get; set; }

        [DataMember]
        public DateTime? Created { get; set; }

        [DataMember]
        public int? CreatedBy { get; set; }

        [DataMember]
        [StringLength(100)]
        public string CreatedByProfileName { get; set; }

        [DataMember]
        public RemoteActionStatus Status { get; set; }

        [DataMember]
        public string StatusDescription { get; set; }

        [DataMember]
        public RemoteActionOptions Options { get; set; }

        [DataMember]
        public List<IRemoteActionParameter> Parameters { get; set; }
    }
}
