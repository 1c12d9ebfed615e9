/*
 * View model of the post-shift report, with Interval as whole hours and Start as time-of-day text.
 */
using System.Collections.Generic;

namespace Evtaria.Web.UI.Reports
{
    public class PostShiftReport
    {
        public int Id { get; set; }
        public string Interval { get; set; }
        public int Options { get; set; }
        public string Start { get; set; }
        public IEnumerable<PostShiftReportSubscriber> Subscribers { get; set; }
    }
}
