using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.Teams
{
    [Serializable]
    [DataContract]
    public class TeamBasicInfo
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string Name { get; set; }
    }
}
