/*
 * Plain data carrier with settable properties for an optional shift, a user, integer and DateTime
 * start and end values, and a result.
 */
using System;

namespace Evtaria.Web.UI.OnCall
{
    public class OnCallStandIn
    {
        public int? ShiftID { get; set; }
        public int UserID { get; set; }
        public int TimeStart { get; set; }
        public int TimeEnd { get; set; }
        public int Result { get; set; }
        public DateTime DateTimeStart { get; set; }
        public DateTime DateTimeEnd { get; set; }
    }
}
