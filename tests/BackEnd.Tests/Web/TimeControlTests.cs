using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Evtaria.Web.UI.Controls.Time;
using Xunit;

namespace BackEnd.Tests.Web
{
    /// <summary>
    /// The time control lays the week out as seven day columns of time periods: a whole day
    /// shows as such, a day without periods as none, shorter columns are padded to the longest.
    /// </summary>
    public class TimeControlTests
    {
        private class TimePage : Page
        {
            public bool Custom;

            protected override void OnLoad(EventArgs e)
            {
                base.OnLoad(e);
                Controls.Add(new HtmlHead());
                HtmlForm form = new HtmlForm();
                Controls.Add(form);
                TimeControl week = new TimeControl() { ID = "week" };
                if (Custom)
                {
                    List<TimePeriodDay> days = week.GetWeekPeriod();
                    days[0].Add(new TimePeriod() { StartMinute = TimePeriod.ParseTime("8:00"), EndMinute = TimePeriod.ParseTime("12:00", true) });
                    days[0].Add(new TimePeriod() { StartMinute = TimePeriod.ParseTime("13:00"), EndMinute = TimePeriod.ParseTime("17:30", true) });
                    for (int i = 2; i < 7; i++)
                        days[i].Add(new TimePeriod() { StartMinute = 0, EndMinute = TimePeriod.ParseTime("23:59", true) });
                    week.WeekTimeFrames = days;
                }
                form.Controls.Add(week);
            }
        }

        private static string Render(string[] args)
        {
            return AspNetDomain.ProcessPage(new TimePage() { Custom = args.Length > 0 }, "times.aspx", "");
        }

        private static int Count(string strHtml, string strText)
        {
            return Regex.Matches(strHtml, Regex.Escape(strText)).Count;
        }

        [Fact]
        public void DefaultWeekIsSevenWholeDays()
        {
            string strHtml = AspNetDomain.Run(Render);

            Assert.Equal(7, Count(strHtml, "Whole day"));
            Assert.True(strHtml.IndexOf("Monday") < strHtml.IndexOf("Sunday"));
        }

        [Fact]
        public void PeriodsShowTheirTimesAndAnEmptyDayShowsNone()
        {
            string strHtml = AspNetDomain.Run(Render, "custom");

            Assert.Contains("08:00 - 12:00", strHtml);
            Assert.Contains("13:00 - 17:30", strHtml);
            Assert.Equal(1, Count(strHtml, ">None<"));
            Assert.Equal(5, Count(strHtml, "Whole day"));
        }

        [Fact]
        public void ShorterDaysArePaddedToTheLongest()
        {
            string strHtml = AspNetDomain.Run(Render, "custom");

            // Monday has two periods: the five days with one get one empty cell, Tuesday two.
            Assert.Equal(7, Count(strHtml, "class=\"timeDayItemEmpty"));
        }
    }
}
