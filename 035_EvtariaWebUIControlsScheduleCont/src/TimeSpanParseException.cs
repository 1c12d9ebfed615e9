using System;

namespace Evtaria.Web.UI.Controls.ScheduleControl
{

    /// <summary>
    /// This Exception will be thrown, if there was an error parsing the datetime input.
    /// Using the ErrorParts enum, the calling code can identify which Part of the input caused the error.
    /// </summary>
    [System.SerializableAttribute()]
    public class TimeSpanParseException : Exception
    {
        /// <summary>
        /// Values default to Date, the first member, because no constructor sets PartCausedError.
        /// </summary>
        public enum ErrorParts
        {
            Date,
            Time
        }
        private ErrorParts m_ErrorPart;

        /// <summary>
        /// The thrower must set this after construction. Otherwise it reports Date even for a time
        /// error.
        /// </summary>
        public ErrorParts PartCausedError
        {
            get { return m_ErrorPart; }
            set { m_ErrorPart = value; }
        }

        public TimeSpanParseException()
        {
        }

        public TimeSpanParseException(string strMessage)
            : base(strMessage)
        {
        }
    }
}
