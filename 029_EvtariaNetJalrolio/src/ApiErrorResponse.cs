/*
 * Shape of an error body read with Json.NET. Deserializing fails if message or code is missing,
 * while details is optional. Order makes the written order message, details, code.
 */
using Newtonsoft.Json;

namespace Evtaria.Net.Jalrolio
{
    [JsonObject]
    public class ApiErrorResponse
    {
        [JsonProperty(PropertyName = "details", Order = 1)]
        public string Details { get; set; }

        [JsonProperty(PropertyName = "message", Required = Required.Always, Order = 0)]
        public string Message { get; set; }

        [JsonProperty(PropertyName = "code", Required = Required.Always, Order = 2)]
        public int Code { get; set; }
    }
}
