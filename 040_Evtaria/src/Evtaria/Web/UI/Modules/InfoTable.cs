using System;

namespace Evtaria.Web.UI.Modules
{
    /// <summary>
    /// A log table that the maintenance page can purge: its name, its record count and its oldest
    /// record.
    /// </summary>
    public class InfoTable
    {
        public string Table { get; set; }

        public string Display { get; set; }

        public int? Count { get; set; }

        public DateTime? OldestRecord { get; set; }

        public string OldestRecordDisplay { get; set; }
    }
}
