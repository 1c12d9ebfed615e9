/*
 * Outcome of one Connection.GetEvents pull: the event count and the newest reported date.
 */
using System;

namespace Evtaria.Modules.BMCBPPMConnector
{
    public class GetEventsResult
    {
        public int EventCount { get; set; }

        public DateTime NewestReportedDate { get; set; }

        public bool ReportedDateChanged { get; set; }
    }
}
