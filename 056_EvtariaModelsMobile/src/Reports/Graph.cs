/*
 * Describes a report graph as JSON: overall size, plot origin and plot area, axis label lists and
 * a list of shapes. The attributes give no names, so the keys are the property names.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evtaria.Models.Mobile.Reports
{
    [JsonObject]
    public class Graph
    {
        [JsonProperty]
        public float Height { get; set; }

        [JsonProperty]
        public float OriginX { get; set; }

        [JsonProperty]
        public float OriginY { get; set; }

        [JsonProperty]
        public float PlotHeight { get; set; }

        [JsonProperty]
        public float PlotWidth { get; set; }

        [JsonProperty]
        public List<GraphPath> Shapes { get; set; }

        [JsonProperty]
        public float Width { get; set; }

        [JsonProperty]
        public List<string> XAxisLabels { get; set; }

        [JsonProperty]
        public List<string> YAxisLabels { get; set; }

    }

    [JsonObject]
    public class GraphPath
    {
        /// <summary>
        /// The path data is kept as an opaque string, with MaxValue carried beside it.
        /// </summary>
        [JsonProperty]
        public string Data { get; set; }

        [JsonProperty]
        public float MaxValue { get; set; }
    }
}
