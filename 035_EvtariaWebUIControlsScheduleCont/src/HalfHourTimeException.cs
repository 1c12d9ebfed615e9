/*
 * Exception type the timespan page catches to show its time-interval alert.
 */
using System;

namespace Evtaria.Web.UI.Controls.ScheduleControl
{
	public class HalfHourTimeException : Exception
	{
    #region ctor
    public HalfHourTimeException()
      : base()
    {
    }

    public HalfHourTimeException(string strMessage)
      : base(strMessage)
    {
    }
    #endregion
  }
}
