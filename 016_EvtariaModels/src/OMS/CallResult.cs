using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Evtaria.Models.OMS
{
    /// <summary>
    /// Result envelope for service calls. Callers should branch on Status, not StatusCode.
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class CallResult
    {
        ///Use this as primary check. Status code can be changed any time, because the code can be set by some other components
        [DataMember()]
        public CallStatuses Status { get; set; }

        [DataMember()]
        public int StatusCode { get; set; }

        /// <summary>
        /// Holds one entry per culture, and a null culture means the text is culture neutral.
        /// </summary>
        [DataMember()]
        public List<StatusDescription> StatusDescriptions { get; set; }
    }
}
