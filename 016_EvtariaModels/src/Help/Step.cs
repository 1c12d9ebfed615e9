/*
 * Serializable help step with id, title, description, text, video tag and display order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Evtaria.Models.Help
{
    [Serializable]
    [DataContract]
    public class Step
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Text { get; set; }

        [DataMember]
        public string VideoTag { get; set; }

        [DataMember]
        public int Order { get; set; }

        /// <summary>
        /// RequiredPermissionTypes, IsRead and Color lack DataMember, so data-contract
        /// serialization drops them.
        /// </summary>
        public List<int> RequiredPermissionTypes { get; set; }

        public bool IsRead { get; set; }

        public string Color { get; set; }
    }
}
