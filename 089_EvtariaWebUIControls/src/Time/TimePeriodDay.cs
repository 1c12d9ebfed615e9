/*
 * One day's list of time periods, plus a header such as the day name.
 */
using System;
using System.Collections.Generic;

namespace Evtaria.Web.UI.Controls.Time
{
    [Serializable]
    public class TimePeriodDay : List<TimePeriod>
    {
        public string Header { get; set; }
    }
}
