using System;

using Evtaria.Common.DateAndTime;

namespace Evtaria.Web.UI.Controls.Calendar
{
	/// <summary>
	/// A named time frame offered in the preset drop-down of the start/end calendar.
	/// </summary>
	public class TimeFramePreset
	{
		public string ID { get; private set; }
		public string Text { get; private set; }
		public TimeFrame TimeFrame { get; private set; }

		public TimeFramePreset(string strID, string strText, TimeFrame timeFrame)
		{
			ID = strID;
			Text = strText;
			TimeFrame = timeFrame;
		}
	}
}
