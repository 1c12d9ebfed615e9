/*
 * Serializable template for a parameter of a remote action definition. It holds the name, display
 * name, default value, value list, parameter type, reference ID and option flags that parameter
 * instances repeat.
 */
using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.RemoteActions
{
    [Serializable]
    [DataContract]
    public class RemoteActionParameterDefinition : IRemoteActionParameterDefinition
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public string DefaultValue { get; set; }

        [DataMember]
        public string[] Values { get; set; }

        [DataMember]
        public RemoteParameterTypes Type { get; set; }

        [DataMember]
        public string ReferenceID { get; set; }

        [DataMember]
        public RemoteParameterOptions Options { get; set; }
    }
}
