/*
 * Describes one report file by name, byte size, month and year, using public fields, which
 * Newtonsoft.Json maps by their JsonProperty names just as it maps properties.
 */
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Duties
{
    /// <summary>
    /// Defines a report file.
    /// </summary>
    [JsonObject()]
    public class DutyAuditReportFileInfo
    {
        [JsonProperty("fileName")]
        public string FileName;

        [JsonProperty("fileSizeInBytes")]
        public long FileSizeInBytes;

        /// <summary>
        /// This is a plain int with no range check, so any value, including 0, is kept as given.
        /// </summary>
        [JsonProperty("month")]
        public int Month;

        [JsonProperty("year")]
        public int Year;
    }
}
