/*
 * Serializable recommendation of a remote action for a policy. It carries an OrderIndex, the
 * action's name and description, option flags and a ParameterMapping held as one string rather
 * than a structured list.
 */
using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.RemoteActions
{
    [Serializable]
    [DataContract]
    public class RemoteActionRecommended
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public int PolicyID { get; set; }
        [DataMember]
        public int OrderIndex { get; set; }
        [DataMember]
        public int ActionID { get; set; }
        [DataMember]
        public string ActionName { get; set; }
        [DataMember]
        public string ActionDescription { get; set; }
        [DataMember]
        public string ParameterMapping { get; set; }
        [DataMember]
        public RemoteActionRecommendedOptions Options { get; set; }
    }
}
