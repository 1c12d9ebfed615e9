using System;
using System.Collections.Generic;
using System.Globalization;
using Evtaria.Web.UI.Controls.ScheduleControl.Properties;

namespace Evtaria.Web.UI.Controls.ScheduleControl
{
    public class Holiday
    {
        #region member variables

        private int m_nID;
        private String m_strName;
        private String m_strDescription;
        private Boolean m_bActive;
        private DateTime m_dtHolidayBegin;
        private DateTime m_dtHolidayEnd;
        private Boolean m_bIsPermanent;

        #endregion

        #region Properties

        /// <summary>
        /// holiday id, given by database
        /// </summary>
        public int ID
        {
            get { return m_nID; }
            set { m_nID = value; }
        }

        public String Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        public String Description
        {
            get { return m_strDescription; }
            set { m_strDescription = value; }
        }

        public Boolean IsActive
        {
            get { return m_bActive; }
            set { m_bActive = value; }
        }

        public DateTime HolidayBegin
        {
            get { return m_dtHolidayBegin; }
            set { m_dtHolidayBegin = value; }
        }

        public DateTime HolidayEnd
        {
            get { return m_dtHolidayEnd; }
            set { m_dtHolidayEnd = value; }
        }

        public Boolean IsPermanent
        {
            get { return m_bIsPermanent; }
            set { m_bIsPermanent = value; }
        }

        /// <summary>
        /// Builds a string with the holiday date, with residual years excluded
        /// </summary>
        public string Date
        {
            get
            {
                string result = "";

                // Equality compares full DateTime values, time of day included, so one day with
                // different times counts as a range.
                if (HolidayBegin == HolidayEnd && IsPermanent)
                {
                    // begin == end && is permanent -> short permanent date
                    result = HolidayBegin.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern.Replace("yyyy", ""));
                }
                else if (HolidayBegin == HolidayEnd && !IsPermanent)
                {
                    // begin == end && !is permanent -> just date
                    result = HolidayBegin.ToShortDateString();
                }
                else if (HolidayBegin != HolidayEnd)
                {
                    // begin != end -> range date
                    result = string.Format(Resources.WP_SCHEDULESHIFTWORK_LABEL_DURYTIME_FORMAT, HolidayBegin.ToShortDateString(), HolidayEnd.ToShortDateString());
                }

                return result;
            }
        }

        /// <summary>
        /// Gets a string indicating holiday validity in the form of 
        /// Is permanent -> 'permanent'
        /// Else if begin == end -> year of begin date in form begin.Year
        /// Else -> year of every date between valid year range in form begin.Year, begin.Year+1, ..., end.Year
        /// </summary>
        public string Validity
        {
            get
            {
                // Permanent takes precedence over the begin/end comparison.
                if (IsPermanent)
                {
                    return Resources.WP_HOLIDAYMANAGEMENT_PERMANENT;
                }
                else if (HolidayBegin == HolidayEnd)
                {
                    return string.Format(Resources.WP_HOLIDAYMANAGEMENT_VALIDITY_YEAR, Convert.ToString(HolidayBegin.Year));
                }
                else
                {
                    string years = "";

                    // Lists every calendar year touched, e.g. 2023-03-01 to 2025-01-10 gives
                    // "2023, 2024, 2025". If the end year is before the begin year, the list is
                    // empty.
                    for (int i_year = HolidayBegin.Year; i_year <= HolidayEnd.Year; ++i_year)
                    {
                        if (years.Length > 0)
                        {
                            years += ", ";
                        }
                        years += Convert.ToString(i_year);
                    }

                    return string.Format(Resources.WP_HOLIDAYMANAGEMENT_VALIDITY_YEAR, years);
                }
            }
        }

        #endregion

        #region static methods

        /// <summary>
        /// Converts a holiday list to a sorted datetime list, containing all holiday dates.
        /// Inactive holidays are skipped when list is built.
        /// </summary>
        /// <param name="listHolidays"></param>
        /// <returns></returns>
        public static List<DateTime> HolidayListToDateTimeList(IEnumerable<Holiday> listHolidays)
        {
            List<DateTime> lstHolidayDates = new List<DateTime>();
            foreach (Holiday holiday in listHolidays)
            {
                if (holiday.IsActive)
                {
                    // dtAdd keeps the begin time of day, so every added entry carries that time.
                    // Only the bound check uses .Date.
                    DateTime dtAdd = holiday.HolidayBegin;
                    // add all dates between (inclusive) holiday begin and end date
                    for (lstHolidayDates.Add(dtAdd); (dtAdd = dtAdd.AddDays(1)).Date <= holiday.HolidayEnd.Date; lstHolidayDates.Add(dtAdd)) ;
                }
            }

            // Overlapping holidays leave duplicate entries. Sorting puts the days from holidays
            // given in any order into ascending order.
            lstHolidayDates.Sort();

            return lstHolidayDates;
        }

        #endregion
    }
}
