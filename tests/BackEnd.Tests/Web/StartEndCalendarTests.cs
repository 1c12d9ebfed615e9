using System;
using System.Globalization;
using System.Threading;
using System.Web.UI;
using System.Web.UI.WebControls;
using Evtaria.Common.DateAndTime;
using Evtaria.Web.UI.Controls.Calendar;
using Xunit;

namespace BackEnd.Tests.Web
{
    /// <summary>
    /// The start and end time boxes take any time of day that the culture's short time format
    /// writes, so a preset or a typed afternoon time fits.
    /// </summary>
    public class StartEndCalendarTests
    {
        private static TextBox FindTextBox(Control control, string strID)
        {
            if (control is TextBox && control.ID == strID)
                return (TextBox)control;
            foreach (Control child in control.Controls)
            {
                TextBox found = FindTextBox(child, strID);
                if (found != null)
                    return found;
            }
            return null;
        }

        [Fact]
        public void TimeBoxHoldsATwoDigitHourInATwelveHourCulture()
        {
            CultureInfo cultureBefore = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                WebControlStartEndCalendar calendar = new WebControlStartEndCalendar();
                Control inputs = calendar.ToWebControl();
                calendar.SetTimeFrame(new TimeFrame(new DateTime(2026, 3, 2, 9, 0, 0), new DateTime(2026, 3, 2, 12, 45, 0)));

                TextBox timeEnd = FindTextBox(inputs, WebControlStartEndCalendar.ID_TEXTBOX_TIME_END);
                Assert.Equal("12:45 PM", timeEnd.Text);
                Assert.True(timeEnd.MaxLength >= timeEnd.Text.Length);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = cultureBefore;
            }
        }
    }
}
