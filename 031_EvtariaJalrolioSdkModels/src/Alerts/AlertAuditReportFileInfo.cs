/*
 * Models one alert audit report file for JSON serialization; public fields, not properties, carry
 * each value under its camelCase key.
 */
using System;
using Newtonsoft.Json;
#nullable enable

namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    [JsonObject]
    public class AlertAuditReportFileInfo
    {
        [JsonProperty("fileName")]
        public string FileName;

        [JsonProperty("fileSizeInBytes")]
        public long FileSizeInBytes;

        /// <summary>
        /// Nullable unlike LastUpdated, so a JSON null stays null.
        /// </summary>
        [JsonProperty("lastRecord")]
        public DateTime? LastRecord;

        [JsonProperty("lastUpdated")]
        public DateTime LastUpdated;

        [JsonProperty("month")]
        public int Month;

        [JsonProperty("year")]
        public int Year;
    }
}
