using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.Tags
{
    [Serializable]
    [DataContract]
    public class TagInfo
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public TagTypes Type { get; set; }

        [DataMember]
        public string Name { get; set; }
    }
}
