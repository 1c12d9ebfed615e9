/*
 * Adds no members to TimeSpanParseException; only its distinct type lets catch blocks tell it
 * apart, and PartCausedError remains settable.
 */
namespace Evtaria.Web.UI.Controls.ScheduleControl
{
    public class TimeSpanEndParseException : TimeSpanParseException
    {
        public TimeSpanEndParseException()
        {
        }
        public TimeSpanEndParseException(string strMessage) : base(strMessage)
        {
        }
    }
}
