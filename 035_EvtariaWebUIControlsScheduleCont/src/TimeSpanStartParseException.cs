/*
 * Adds nothing to TimeSpanParseException; PartCausedError stays Date, the enum's zero default,
 * unless the thrower sets it.
 */
namespace Evtaria.Web.UI.Controls.ScheduleControl
{
    public class TimeSpanStartParseException : TimeSpanParseException
    {
        public TimeSpanStartParseException()
        {
        }

        public TimeSpanStartParseException(string strMessage)
            : base(strMessage)
        {
        }
    }
}
