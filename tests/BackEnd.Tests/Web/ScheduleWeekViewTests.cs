using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Evtaria.Web.UI.Controls.ScheduleControl;
using Xunit;

namespace BackEnd.Tests.Web
{
    /// <summary>
    /// The schedule's week view: the week around the selected day, 48
    /// half-hour slots a day, and each duty drawn as one block per day it touches, as tall as the
    /// slots it covers.
    /// </summary>
    public class ScheduleWeekViewTests
    {
        private class WeekPage : Page
        {
            protected override void OnLoad(EventArgs e)
            {
                base.OnLoad(e);
                Controls.Add(new HtmlHead());
                HtmlForm form = new HtmlForm();
                Controls.Add(form);

                DutyWebControl week = new DutyWebControl("", "", Color.Black) { ID = "duties" };
                week.TimeZoneDatabase = TimeZoneInfo.Utc;
                week.TimeZoneDisplay = TimeZoneInfo.Utc;
                form.Controls.Add(week);
                week.SelectedDate = new DateTime(2026, 3, 11);

                List<DutyAccount> listDuties = new List<DutyAccount>();
                // Monday 8:00 to 10:00, stored with its end as the last second of 9:30 to 10:00.
                listDuties.Add(new DutyAccount() { AccountName = "Early", DutyStart = new DateTime(2026, 3, 9, 8, 0, 0), DutyEnd = new DateTime(2026, 3, 9, 9, 59, 59) });
                // Tuesday 22:00 to Wednesday 2:00.
                listDuties.Add(new DutyAccount() { AccountName = "Night", DutyStart = new DateTime(2026, 3, 10, 22, 0, 0), DutyEnd = new DateTime(2026, 3, 11, 1, 59, 59) });
                week.DataSource = listDuties;
                week.Holidays = new List<Holiday>();
                week.DataBind();
            }
        }

        /// <summary>
        /// args: the culture to show the page in, if not the thread's own.
        /// </summary>
        private static string Render(string[] args)
        {
            CultureInfo cultureBefore = Thread.CurrentThread.CurrentCulture;
            try
            {
                if (args.Length > 0)
                    Thread.CurrentThread.CurrentCulture = new CultureInfo(args[0]);
                return AspNetDomain.ProcessPage(new WeekPage(), "schedule.aspx", "");
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = cultureBefore;
            }
        }

        private static int Count(string strHtml, string strPattern)
        {
            return Regex.Matches(strHtml, strPattern).Count;
        }

        /// <summary>
        /// The week starts on the culture's first day: Sunday, or Monday where the week starts on
        /// Monday (the Sunday then ends the week).
        /// </summary>
        [Fact]
        public void WeekStartsOnTheFirstDayOfTheCulture()
        {
            CultureInfo cultureGB = new CultureInfo("en-GB");
            CultureInfo cultureUS = new CultureInfo("en-US");
            Assert.Contains(new DateTime(2026, 3, 9).ToString("D", cultureGB) + " - " + new DateTime(2026, 3, 15).ToString("D", cultureGB), AspNetDomain.Run(Render, "en-GB"));
            Assert.Contains(new DateTime(2026, 3, 8).ToString("D", cultureUS) + " - " + new DateTime(2026, 3, 14).ToString("D", cultureUS), AspNetDomain.Run(Render, "en-US"));
        }

        /// <summary>
        /// Where the week starts on Saturday, it runs from Saturday to Friday.
        /// </summary>
        [Fact]
        public void WeekStartsOnSaturdayWhereTheCultureSaysSo()
        {
            CultureInfo cultureEG = new CultureInfo("ar-EG");
            Assert.Contains(new DateTime(2026, 3, 7).ToString("D", cultureEG) + " - " + new DateTime(2026, 3, 13).ToString("D", cultureEG), AspNetDomain.Run(Render, "ar-EG"));
        }

        [Fact]
        public void EachDayHasFortyEightHalfHourSlots()
        {
            string strHtml = AspNetDomain.Run(Render);

            Assert.Equal(48, Count(strHtml, "class=\"WeekViewTimes\""));
            Assert.Contains(">" + new DateTime(1, 1, 1, 23, 30, 0).ToShortTimeString() + "<", strHtml);
        }

        [Fact]
        public void DutyIsOneBlockSpanningItsSlots()
        {
            string strHtml = AspNetDomain.Run(Render);

            Assert.Equal(1, Count(strHtml, ">Early<"));
            Assert.Matches("rowspan=\"4\"[^>]*>(?:(?!</td>).)*>Early<", strHtml.Replace("\n", " "));
        }

        const string ODBC_CONNECTION = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";

        private static object Scalar(string strSql, params object[] aValues)
        {
            using (OdbcConnection connection = new OdbcConnection(ODBC_CONNECTION))
            {
                connection.Open();
                OdbcCommand command = new OdbcCommand(strSql, connection);
                foreach (object value in aValues)
                    command.Parameters.Add(new OdbcParameter() { Value = value });
                return command.ExecuteScalar();
            }
        }

        private class DutyManagementPage : Page
        {
            public int ScheduleID;

            protected override void OnInit(EventArgs e)
            {
                base.OnInit(e);
                Controls.Add(new HtmlHead());
                HtmlForm form = new HtmlForm();
                Controls.Add(form);
                form.Controls.Add(new ScheduleControl(ODBC_CONNECTION, ScheduleID, ScheduleControl.ScheduleTypes.EscSchedule));
            }
        }

        /// <summary>
        /// A request of the page in the site's pages folder, as the portal's pages lie.
        /// </summary>
        private class PagesRequest : SimpleWorkerRequest
        {
            public PagesRequest(string strQuery, TextWriter output) : base("schedule.aspx", strQuery, output) { }
            public override string GetUriPath() { return "/pages/schedule.aspx"; }
            public override string GetFilePath() { return GetUriPath(); }
        }

        /// <summary>
        /// args: the schedule whose duty management page is asked to delete the duties, their IDs.
        /// </summary>
        private static string DeleteVisibleDuties(string[] args)
        {
            StringWriter output = new StringWriter();
            HttpContext context = new HttpContext(new PagesRequest("control=ScheduleControl&webpage=WebPageDutyManagement&type=EscSchedule&id=" + args[0] + "&action=DeleteVisibleDuties&LISTID=" + args[1], output));
            HttpContext.Current = context;
            context.Handler = new DutyManagementPage() { ScheduleID = int.Parse(args[0]) };
            context.Handler.ProcessRequest(context);
            context.Response.Flush();
            return output.ToString();
        }

        [Fact]
        public void DeletingTheVisibleDutiesOfAScheduleKeepsThoseOfAnother()
        {
            int nSchedule = (int)(DateTime.UtcNow.Ticks % 1000000000) + 1000000000;
            object[] aDuties = new object[2];
            for (int i = 0; i < 2; i++)
            {
                Scalar("INSERT INTO MMESCSCHEDULES (ESCGROUPID, ESCSGROUPID, ACTIVE, RELATIONBEGIN, RELATIONEND) VALUES (1, ?, 1, ?, ?)", nSchedule + i, new DateTime(2026, 3, 9, 8, 0, 0), new DateTime(2026, 3, 9, 9, 59, 59));
                aDuties[i] = Scalar("SELECT ID FROM MMESCSCHEDULES WHERE ESCSGROUPID = ?", nSchedule + i);
            }

            AspNetDomain.Run(DeleteVisibleDuties, nSchedule.ToString(), aDuties[0] + "," + aDuties[1]);

            Assert.Null(Scalar("SELECT ID FROM MMESCSCHEDULES WHERE ESCSGROUPID = ?", nSchedule));
            Assert.Equal(aDuties[1], Scalar("SELECT ID FROM MMESCSCHEDULES WHERE ESCSGROUPID = ?", nSchedule + 1));
        }

        [Fact]
        public void DutyOverMidnightIsOneBlockPerDay()
        {
            string strHtml = AspNetDomain.Run(Render);

            Assert.Equal(2, Count(strHtml, ">Night<"));
            Assert.Equal(3, Count(strHtml, "rowspan=\"4\""));
        }
    }
}
