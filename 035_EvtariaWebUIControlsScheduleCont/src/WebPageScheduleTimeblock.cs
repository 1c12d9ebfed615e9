using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

using Evtaria.Web.UI.Controls.ScheduleControl.DataSetSchedulesTableAdapters;
using Evtaria.Web.UI.Controls.ScheduleControl.Properties;

namespace Evtaria.Web.UI.Controls.ScheduleControl
{
    /// <summary>
    /// Page that fills a block of days with duties for one account: the start and end entered as
    /// for a timespan give the first and the last day and the daily duty time, from the start's
    /// time of day to the end's. Days on holidays are left out unless the include-holidays box is
    /// ticked.
    /// </summary>
    public class WebPageScheduleTimeblock : WebPageScheduleTimespan
    {
        #region constants
        public const string ID_INPUT_CHECKBOX_INCLUDE_HOLIDAYS = "ID_INPUT_CHECKBOX_INCLUDE_HOLIDAYS";
        #endregion

        #region ctor
        public WebPageScheduleTimeblock()
            : base()
        {
        }
        #endregion

        #region protected methods
        /// <summary>
        /// The duties of the block, keyed by their day's number in the block, each as its start
        /// and end. A duty whose time of day ends before it starts runs into the next day.
        /// </summary>
        protected Dictionary<int, DateTime[]> GetDutiesToInsert(bool bIncludeHolidays, ref List<Holiday> listHolidays)
        {
            DateTimeHelper dateTimeHelper = new DateTimeHelper();
            Dictionary<int, DateTime[]> dictDuties = new Dictionary<int, DateTime[]>();

            TimeSpan timeDutyStart = m_dutyAccount.DutyStart.TimeOfDay;
            TimeSpan timeDutyEnd = m_dutyAccount.DutyEnd.TimeOfDay;
            if (timeDutyEnd <= timeDutyStart)
                timeDutyEnd = timeDutyEnd.Add(TimeSpan.FromDays(1));

            int nDay = 0;
            for (DateTime dtDay = m_dutyAccount.DutyStart.Date; dtDay <= m_dutyAccount.DutyEnd.Date; dtDay = dtDay.AddDays(1), nDay++)
            {
                DateTime dtStart = dtDay.Add(timeDutyStart);
                DateTime dtEnd = dtDay.Add(timeDutyEnd);
                if (dtEnd > m_dutyAccount.DutyEnd)
                    break;

                bool bOnHoliday = false;
                if (!bIncludeHolidays && listHolidays != null)
                {
                    foreach (Holiday holiday in listHolidays)
                    {
                        if (holiday.IsActive && dateTimeHelper.IsTimeSpanOverlapping(holiday.HolidayBegin, holiday.HolidayEnd, dtStart, dtEnd))
                        {
                            bOnHoliday = true;
                            break;
                        }
                    }
                }

                if (!bOnHoliday)
                    dictDuties.Add(nDay, new DateTime[] { dtStart, dtEnd });
            }

            return dictDuties;
        }

        /// <summary>
        /// False as soon as one duty of the block would overlap a duty of the schedule.
        /// </summary>
        protected bool DatabaseIsDutySlotFree(Dictionary<int, DateTime[]> dictDuties)
        {
            DUTYCOUNTSTableAdapter dutyCountSched = new DUTYCOUNTSTableAdapter();
            foreach (DateTime[] arrayDuty in dictDuties.Values)
            {
                int? nResultRowsExisting;
                if (m_dutyAccount.Type == ScheduleControl.ScheduleTypes.GroupSchedule)
                    nResultRowsExisting = dutyCountSched.GetExistingGroupDutyCountInRange(arrayDuty[0], arrayDuty[1], ScheduleID);
                else
                    nResultRowsExisting = dutyCountSched.GetExistingEscDutyCountInRange(arrayDuty[0], arrayDuty[1], ScheduleID);

                if (nResultRowsExisting == null)
                    throw new WebUIException(WebUIException.MMErrors.DatabaseReadFailed);

                if (nResultRowsExisting > 0)
                    return false;
            }

            return true;
        }

        protected void DatabaseInsertNewDuties(Dictionary<int, DateTime[]> dictDuties)
        {
            DateTime dtBlockStart = m_dutyAccount.DutyStart;
            DateTime dtBlockEnd = m_dutyAccount.DutyEnd;
            try
            {
                foreach (DateTime[] arrayDuty in dictDuties.Values)
                {
                    m_dutyAccount.DutyStart = arrayDuty[0];
                    m_dutyAccount.DutyEnd = arrayDuty[1];
                    DatabaseInsertNewDuty();
                }
            }
            finally
            {
                m_dutyAccount.DutyStart = dtBlockStart;
                m_dutyAccount.DutyEnd = dtBlockEnd;
            }
        }

        /// <summary>
        /// The timespan form with the include-holidays box above its menu; the box is ticked on
        /// the first request and keeps its posted state after that.
        /// </summary>
        public override Control ToWebControl()
        {
            Table tableTimespan = (Table)base.ToWebControl();

            CheckBox chkIncludeHolidays = new CheckBox();
            chkIncludeHolidays.ID = ID_INPUT_CHECKBOX_INCLUDE_HOLIDAYS;
            chkIncludeHolidays.Checked = Request.Form[ID_INPUT_CHECKBOX_INCLUDE_HOLIDAYS] != null || Request.HttpMethod == "GET";
            chkIncludeHolidays.Text = Resources.WP_COPYFILL_LABEL_INCLUDE_HOLIDAYS;

            TableRow rowOptions = new TableRow();
            TableCell cellOptions = new TableCell();
            cellOptions.ColumnSpan = 2;
            cellOptions.Controls.Add(chkIncludeHolidays);
            rowOptions.Cells.Add(cellOptions);
            tableTimespan.Rows.AddAt(tableTimespan.Rows.Count - 1, rowOptions);

            return tableTimespan;
        }
        #endregion
    }
}
