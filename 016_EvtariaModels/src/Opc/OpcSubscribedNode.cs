/*
 * Carries one subscribed node's identifiers, names, deadband settings, GenerateEvents value and
 * connection Guid, marked for both data-contract and [Serializable] runtime serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.Opc
{
    [DataContract]
    [Serializable]
    public class OpcSubscribedNode
    {
        [DataMember]
        public int EventParameterID { get; set; }

        [DataMember]
        public string NameSpace { get; set; }

        [DataMember]
        public int NodeIdTyp { get; set; }

        [DataMember]
        public string NodeId { get; set; }

        [DataMember]
        public string EventParameterName { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        /// <summary>
        /// Nullable, so a record can hold no deadband value at all, which stays distinct from a
        /// deadband of zero.
        /// </summary>
        [DataMember]
        public double? Deadband { get; set; }

        [DataMember]
        public int DeadbandTyp { get; set; }

        [DataMember]
        public int GenerateEvents { get; set; }

        [DataMember]
        public Guid UniqueConnectionID { get; set; }
    }
}
