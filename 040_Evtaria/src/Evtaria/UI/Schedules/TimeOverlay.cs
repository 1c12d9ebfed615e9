using System;
using System.Collections.Generic;
using System.Text;
using System.Web.Script.Serialization;
using System.Web.UI;

namespace Evtaria.UI.Schedules {
    [Serializable]
    public class TimeOverlay {
        /// <summary>
        /// Gets or sets id of this instance.
        /// </summary>
        /// <value>
        /// Id of this instance.
        /// </value>
        public int EntityId { get; set; }

        /// <summary>
        /// Sortable string form of StartDate, e.g. "2021-03-04 17:05:00"; HH gives the 24 hour
        /// clock.
        /// </summary>
        public string Start {
            get {
                return StartDate.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }

        /// <summary>
        /// Gets the end date string.
        /// </summary>
        /// <value>
        /// Overlay end as string based on the yyyy-MM-dd HH:mm:ss format.
        /// </value>
        public string End {
            get {
                return EndDate.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }

        /// <summary>
        /// The DateTime properties are left out of JavaScriptSerializer output, so the client only
        /// gets the Start and End strings.
        /// </summary>
        [ScriptIgnore]
        public DateTime StartDate { get; set; }

        [ScriptIgnore]
        public DateTime EndDate { get; set; }

        List<TeamTimeTypes> m_listTeamTimes = new List<TeamTimeTypes>();

        public List<TeamTimeTypes> TeamTimes {
            get {
                return m_listTeamTimes;
            }
        }

        /// <summary>
        /// Gives "start - end", followed by "(a, b)" only when team times exist, e.g. "2021-03-04
        /// 08:00:00 - 2021-03-04 16:00:00 (x, y)".
        /// </summary>
        public override string ToString() {
            StringBuilder strData = new StringBuilder(string.Format("{0} - {1}", Start, End));
            for (int i = 0; i < TeamTimes.Count; i++) {
                if (i == 0) {
                    strData.Append(" (");
                }

                if (i > 0) {
                    strData.Append(", ");
                }

                strData.Append(TeamTimes[i].ToString());
                if (i == TeamTimes.Count - 1) {
                    strData.Append(")");
                }
            }

            return strData.ToString();
        }

    }
}
