/*
 * Holds a period of the day as minute offsets from midnight and converts between minutes and
 * "HH:mm" text. An end time is stored as the last minute it includes. So for ends on the hour or
 * half hour, ParseTime subtracts one minute and GetTime adds it back when asked for an end time.
 * TimeControl keeps lists of these in view state, which requires the Serializable attribute.
 */
using System;

namespace Evtaria.Web.UI.Controls.Time
{
    [Serializable]
    public class TimePeriod
    {
        public bool WholeDay
        {
            get
            {
                // 59 + 60 * 23 is 1439, the last minute of a day, so only the range 0 to 1439
                // counts as a whole day.
                return ((StartMinute == 0) && (EndMinute == 59 + (60 * 23)));
            }
        }
        public int StartMinute { get; set; }
        public int EndMinute { get; set; }

        public static int ParseTime(string strTime, bool bEndTime)
        {
            strTime = strTime.Trim();
            // The input needs a colon; without one, strParts[1] is out of range and the call
            // throws. Only the first two characters of each part are read, so "08:30 pm" parses as
            // 08:30.
            string[] strParts = strTime.Split(':');
            int iHour = int.Parse(GetFirstString(strParts[0], 2));
            int iMinute = int.Parse(GetFirstString(strParts[1], 2));

            int iMinutes = (iHour * 60) + iMinute;
            // Example: "08:30" as an end time gives 510 - 1 = 509, while "08:45" stays 525.
            if ((iMinute == 0 || iMinute == 30) && bEndTime)
            {
                iMinutes -= 1;
            }

            return iMinutes;
        }

        /// <summary>
        /// Returns at most the first iSubStringLength characters, or an empty string for null or
        /// empty input, which int.Parse then rejects.
        /// </summary>
        private static string GetFirstString(string str, int iSubStringLength)
        {
            if (iSubStringLength == 0 || string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }

            int length;
            if (iSubStringLength > str.Length)
            {
                length = str.Length;
            }
            else
            {
                length = iSubStringLength;
            }

            return str.Substring(0, length);
        }

        public static int ParseTime(string strTime)
        {
            return ParseTime(strTime, false);
        }

        public string GetTime(int iMinute)
        {
            return GetTime(iMinute, false);
        }

        public string GetTime(int iMinute, bool bEndTime)
        {
            // Example: 509 gives hour 8 and minute 29.
            int iHour = iMinute / 60;
            int iMin;
            if (iHour>0)
            {
                iMin = iMinute - (iHour * 60);
            }
            else 
            {
                iMin = iMinute;
            }

            // End-time rounding reverses ParseTime's adjustment: 509 becomes 08:30, and 1439
            // becomes 24:00 rather than 23:59.
            if (bEndTime && (iMin == 59))
            {
                iMin = 0;
                iHour++;
            }
            else if (bEndTime && (iMin == 29))
            {
                iMin++;
            }

            int iHourShown;
            int iMinShown;
            if ((iMin==59) && bEndTime)
            {
                iHourShown = iHour + 1;
                iMinShown = 0;
            }
            else
            {
                iHourShown = iHour;
                iMinShown = iMin;
            }

            // Both parts are zero-padded to two digits; for example, 65 minutes gives "01:05".
            return string.Format("{0}:{1}", iHourShown.ToString("00"),iMinShown.ToString("00"));
        }
    }
}
