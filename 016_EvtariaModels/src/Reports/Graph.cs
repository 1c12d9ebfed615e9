/*
 * Obsolete serializable graph layout made of shape paths plus the overall size, plot size and
 * origin, all as floats.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Evtaria.Models.Reports
{
    [Serializable]
    [Obsolete]
    [DataContract]
    public class Graph
    {
        [DataMember]
        public List<GraphPath> Shapes { get; set; }

        [DataMember]
        public float Width { get; set; }

        [DataMember]
        public float Height { get; set; }

        [DataMember]
        public float PlotWidth { get; set; }

        [DataMember]
        public float PlotHeight { get; set; }

        [DataMember]
        public float OriginX { get; set; }

        [DataMember]
        public float OriginY { get; set; }

        /// <summary>
        /// The axis label lists carry no DataMember attribute, so a DataContractSerializer leaves
        /// them out and they come back null.
        /// </summary>
        public List<string> XAxisLabels { get; set; }
        public List<string> YAxisLabels { get; set; }
    }
}
