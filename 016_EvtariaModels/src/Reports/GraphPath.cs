/*
 * Obsolete serializable path with a string Data and a MaxValue. Points is not a data member, so
 * serialization drops it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;

namespace Evtaria.Models.Reports
{
    [Serializable]
    [Obsolete]
    [DataContract]
    public class GraphPath
    {
        [DataMember]
        public string Data { get; set; }
        [DataMember]
        public float MaxValue { get; set; }
        public List<PointF> Points { get; set; }
    }
}
