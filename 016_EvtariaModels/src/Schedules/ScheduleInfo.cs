/*
 * Schedule summary with ID, name, description and nullable option bits, marked as data members
 * though the class itself carries no DataContract attribute.
 */
using System.Runtime.Serialization;

namespace Evtaria.Models.Schedules
{
    public class ScheduleInfo
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public int? Options { get; set; }
    }
}
