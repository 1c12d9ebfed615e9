/*
 * Edits a weekly schedule of time periods, with one list per day from Monday to Sunday, and
 * renders it as a row of per-day column tables. The schedule lives in view state through
 * WeekTimeFrames, so it survives postbacks, and OnLoad fills in default days only when the list
 * holds none. CreateChildControls draws each day's header and periods and pads shorter days so all
 * columns have the same height. It also wires every period to a delete button and a cell-click
 * postback. Clicking a header raises HeaderClicked with the day index, while deleting a period
 * goes through ClearItem, which edits the stored list and rebuilds the controls. SingleTimeOnly
 * switches between start-to-end ranges and single start times.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Evtaria.Web.UI.Controls.ExtendedComposite;

namespace Evtaria.Web.UI.Controls.Time
{
    [
        DefaultProperty("Text"),
        ToolboxData("<{0}:MenuControl runat=server></{0}:MenuControl>")
    ]
    public class TimeControl : ExtendedCompositeControl, IPostBackEventHandler
    {
        /// <summary>
        /// The index order here is the day index used throughout: 0 is Monday and 6 is Sunday. The
        /// same index appears in postback arguments and in HeaderClickedEventArgs.
        /// </summary>
        private string[] DAYS = new string[] { StringTable.MONDAY,
                                               StringTable.TUESDAY,
                                               StringTable.WEDNESDAY,
                                               StringTable.THURSDAY,
                                               StringTable.FRIDAY,
                                               StringTable.SATURDAY,
                                               StringTable.SUNDAY };

        private const string VS_WTF = "VS_DESTINATIONS";
        public List<TimePeriodDay> WeekTimeFrames
        {
            get
            {
                // The getter creates and stores an empty list on first access, so reading it never
                // yields null, even right after it was set to null.
                if (ViewState[VS_WTF] == null)
                {
                    ViewState[VS_WTF] = new List<TimePeriodDay>();
                }
                return (List<TimePeriodDay>)ViewState[VS_WTF];
            }
            set
            {
                ViewState[VS_WTF] = value;
            }
        }
        public bool NoTimesDefined
        {
            get
            {
                // Any count other than seven days is treated as no times; otherwise this is true
                // only when every day is empty.
                if ((WeekTimeFrames == null) || (WeekTimeFrames.Count!=7)) return true;
                foreach (TimePeriodDay wtf in WeekTimeFrames)
                {
                    if (wtf.Count>0) return false;
                }
                return true;
            }
        }

        public bool OnlyDefaultTimes
        {
            get
            {
                // True only for a full week in which every day has at least one period and that
                // day's first period spans the whole day; later periods of a day are not checked.
                if ((WeekTimeFrames == null) || (WeekTimeFrames.Count != 7)) return false;
                foreach (TimePeriodDay wtf in WeekTimeFrames)
                {
                    if (wtf.Count==0) return false;
                    if (!wtf[0].WholeDay) return false;
                }
                return true;
            }
        }

        public bool SingleTimeOnly { get; set; }

        public TimeControl()
        {
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Passing false keeps a schedule restored from view state, so defaults are created
            // only when the list holds no days.
            LoadDefaultTimes(false);
        }

        /// <summary>
        /// Returns seven empty days with headers set, without touching WeekTimeFrames.
        /// </summary>
        public List<TimePeriodDay> GetWeekPeriod()
        {
            List<TimePeriodDay> l = new List<TimePeriodDay>();
            for (int iDay = 0; iDay < 7; iDay++)
            {
                TimePeriodDay tpd = new TimePeriodDay();
                tpd.Header = DAYS[iDay];
                l.Add(tpd);
            }
            return l;
        }

        public void LoadDefaultTimes(bool bReload)
        {
            // Storing null empties the view state entry, so the next read of WeekTimeFrames
            // returns a new empty list, which the check below then refills.
            if (bReload) WeekTimeFrames = null;
            { 
                // Refilling happens only when there are no days at all; a week whose seven days
                // have all been emptied is left as it is.
                if ((WeekTimeFrames == null) || (WeekTimeFrames.Count == 0))
                {
                    WeekTimeFrames = new List<TimePeriodDay>();
                    for (int iDay = 0; iDay < 7; iDay++)
                    {
                        TimePeriodDay wtf = new TimePeriodDay();
                        wtf.Header = DAYS[iDay];
                        // In range mode each day starts with one period from minute 0 to 1439,
                        // which TimePeriod.WholeDay reports as a whole day. In single-time mode
                        // the days start empty.
                        if (!SingleTimeOnly)
                        {
                            TimePeriod tp = new TimePeriod();
                            tp.StartMinute = 0;
                            tp.EndMinute = 1439;
                            wtf.Add(tp);
                        }
                        WeekTimeFrames.Add(wtf);
                    }
                }
            }
        }

        /// <summary>
        /// Public entry point for rebuilding the table after WeekTimeFrames has changed.
        /// </summary>
        public void RecreateChildControls()
        {
            CreateChildControls();
        }

        protected override void CreateChildControls()
        {
            // Clearing first lets this run again after a deletion without duplicating the table.
            Controls.Clear();
            
            // iMaxFromSel ends up as the largest number of periods on any day, and every day
            // column is padded to that many item rows.
            int iMaxFromSel = 0;
            for(int i=0;i<WeekTimeFrames.Count;i++)
            {
                if (WeekTimeFrames[i].Count>iMaxFromSel)
                {
                    iMaxFromSel = WeekTimeFrames[i].Count;
                }
            }

            // Forcing at least one item row gives even an empty day a row 1, which the "none"
            // label below relies on.
            if (iMaxFromSel==0) iMaxFromSel = 1;

            HtmlTable ht = new HtmlTable();
            ht.CellPadding = 0;
            ht.CellSpacing = 0;
            ht.Border = 0;
            if (!SingleTimeOnly)
            {
              ht.Attributes["class"] = "timeTable";
            }
            else
            {
              ht.Attributes["class"] = "timeTableSingle";
            }
            // The outer table has a single row, and each day adds one cell to it that holds the
            // day's own column table.
            ht.Rows.Add(new HtmlTableRow());

            for (int i = 0; i < WeekTimeFrames.Count; i++)
            {
                TimePeriodDay wtfs = WeekTimeFrames[i];
                HtmlTable hts = new HtmlTable();
                hts.CellPadding = 0;
                hts.CellSpacing = 0;
                hts.Border = 0;
                hts.Attributes["class"] = "timeDayTable";

                HtmlTableCell htc = new HtmlTableCell();
                htc.Attributes["class"] = "timeDayHeader";
                // Clicking the header posts back the day index alone, for example "3" for
                // Thursday. RaisePostBackEvent tells this apart from period arguments by its
                // length of one.
                string strArgs = string.Format("{0}", Page.ClientScript.GetPostBackEventReference(this, i.ToString() ));
                htc.Attributes["onclick"] = strArgs;
                htc.InnerText = wtfs.Header;
                hts.Rows.Add(new HtmlTableRow());
                hts.Rows[hts.Rows.Count - 1].Cells.Add(htc);

                for (int c = 0; c < wtfs.Count; c++)
                {
                    TimePeriod wtf = wtfs[c];
                    // Period arguments take the form "day:period", for example "2:1" for
                    // Wednesday's second period.
                    string strArgument = i.ToString() + ":" + c.ToString();

                    htc = new HtmlTableCell();
                    htc.Attributes["class"] = "timeDayItem";
                    // The first and last day columns get extra classes; with seven days these are
                    // Monday and Sunday.
                    if (i == 0)
                    {
                        htc.Attributes["class"] = htc.Attributes["class"] + " timeDayItemFirst";
                    }
                    if (i == WeekTimeFrames.Count - 1)
                    {
                        htc.Attributes["class"] = htc.Attributes["class"] + " timeDayItemLast";
                    }
                    string strArgsOT = string.Format("{0}", Page.ClientScript.GetPostBackEventReference(this, strArgument));
                    // Clicking the period cell posts "day:period" back, and RaisePostBackEvent
                    // treats that as a delete, just like the button.
                    htc.Attributes["onclick"] = strArgsOT;

                    HtmlGenericControl hgc = new HtmlGenericControl();
                    hgc.Attributes["class"] = "timeDayItemDiv";
                    if (!SingleTimeOnly)
                    {
                        if (wtf.WholeDay)
                        {
                            Label lbl = new Label();
                            lbl.Text = StringTable.WHOLE_DAY;
                            lbl.CssClass = "timeDayKeyword";
                            hgc.Controls.Add(lbl);
                        }
                        else
                        {
                            Label lbl = new Label();
                            // Range periods show start and end, with the end passed through
                            // GetTime's end-time rounding. For example, 480 to 1019 shows "08:00 -
                            // 17:00".
                            lbl.Text = string.Format("{0} - {1}", wtf.GetTime(wtf.StartMinute), wtf.GetTime(wtf.EndMinute, true));
                            hgc.Controls.Add(lbl);
                        }
                    }
                    else
                    {
                        Label lbl = new Label();
                        // Single-time mode shows only the start time.
                        lbl.Text = string.Format("{0}", wtf.GetTime(wtf.StartMinute));
                        hgc.Controls.Add(lbl);
                    }

                    ImageButton ibDelete = new ImageButton();
                    // The ID is built from the day and period index, so a rebuilt button for the
                    // same position gets the same ID on postback.
                    ibDelete.ID = "btDelete_" + i.ToString() + "_" + c.ToString();
                    ibDelete.CommandArgument = i.ToString() + ":" + c.ToString();
                    ibDelete.ImageUrl = "~/images/dialogs/close.gif";
                    // The handler parses the CommandArgument back into day and period indexes.
                    ibDelete.Click +=new ImageClickEventHandler(btDelete_Click);

                    htc.Controls.Add(hgc);
                    htc.Controls.Add(ibDelete);

                    hts.Rows.Add(new HtmlTableRow());
                    hts.Rows[hts.Rows.Count-1].Cells.Add(htc);
                }

                // Padding rows bring this column up to iMaxFromSel item rows. For example, with a
                // maximum of 3 and a day holding 1 period, 2 empty cells are added.
                if (wtfs.Count < iMaxFromSel)
                {
                    for (int c = 0; c < iMaxFromSel-wtfs.Count; c++)
                    {
                        htc = new HtmlTableCell();
                        htc.Attributes["class"] = "timeDayItemEmpty";
                        if (i == 0)
                        {
                            htc.Attributes["class"] = htc.Attributes["class"] + " timeDayItemEmptyFirst";
                        }
                        if (i == WeekTimeFrames.Count - 1)
                        {
                            htc.Attributes["class"] = htc.Attributes["class"] + " timeDayItemEmptyLast";
                        }
                        hts.Rows.Add(new HtmlTableRow());
                        hts.Rows[hts.Rows.Count - 1].Cells.Add(htc);
                    }
                }

                // When the previous day has more periods than this one, some rows of this column
                // get an extra class. Marking starts at this day's last period, or at row 1 if the
                // day is empty, and runs down to the previous day's count. Example: previous day 3
                // periods, this day 1, so iStart is 0 and rows 1 to 3 are marked.
                if ((i>0) && (WeekTimeFrames[i - 1].Count > WeekTimeFrames[i].Count))
                {
                    int iStart;
                    if ((WeekTimeFrames[i].Count - 1) >= 0)
                    {
                        iStart = WeekTimeFrames[i].Count - 1;
                    }
                    else
                    {
                        iStart = 0;
                    }
                    for (int c = iStart ; c < WeekTimeFrames[i - 1].Count; c++)
                    {
                        // Row c + 1 is used because row 0 holds the header. The padding above
                        // guarantees these rows exist, since the previous day's count is at most
                        // iMaxFromSel.
                        htc = hts.Rows[c + 1].Cells[0];
                        htc.Attributes["class"] = htc.Attributes["class"] + " timeDayItemEmptyFirst";
                    }
                }

                HtmlTableCell htcHolder = new HtmlTableCell();
                htcHolder.Attributes["class"] = "timeTableCell";
                htcHolder.Controls.Add(hts);
                ht.Rows[ht.Rows.Count - 1].Cells.Add(htcHolder);

                // An empty day puts the "none" label into its first padding row, which exists
                // because iMaxFromSel is at least 1.
                if (wtfs.Count==0)
                {
                    Label lbl = new Label();
                    lbl.Text = StringTable.NONE;
                    lbl.CssClass = "timeDayKeyword";

                    htc = hts.Rows[1].Cells[0];
                    htc.Attributes["class"] = hts.Rows[1].Cells[0].Attributes["class"] + " timeDayItemKeyword";
                    if (i == 0)
                    {
                        htc.Attributes["class"] = htc.Attributes["class"] + " timeDayItemKeywordFirst";
                    }
                    if (i == WeekTimeFrames.Count - 1)
                    {
                        htc.Attributes["class"] = htc.Attributes["class"] + " timeDayItemKeywordLast";
                    }
                    htc.Controls.Add(lbl);
                }
            }

            this.Controls.Add(ht);
            // The child tree was just rebuilt from WeekTimeFrames, so view state saved for the old
            // children is discarded.
            ClearChildViewState();

            base.CreateChildControls();
        }

        /// <summary>
        /// RaisePostBackEvent raises HeaderClicked with the clicked day's index and name.
        /// </summary>
        public delegate void HeaderClickedDelegate(TimeControl sender, HeaderClickedEventArgs args);
        public event HeaderClickedDelegate HeaderClicked;

        /// <summary>
        /// Handles the image button delete; a CommandArgument of "2:1" removes Wednesday's second
        /// period.
        /// </summary>
        private void btDelete_Click(object sender, ImageClickEventArgs e)
        {
            string[] strArgs = (sender as ImageButton).CommandArgument.Split(':');
            int iDayIndex = int.Parse(strArgs[0]);
            int iPeriodIndex = int.Parse(strArgs[1]);

            ClearItem(iDayIndex, iPeriodIndex);
        }

        public class HeaderClickedEventArgs : EventArgs
        {
            public int DayIndex { get; set; }
            public string Day { get; set; }
        }

        /// <summary>
        /// Removes period j of day i. An index out of range is swallowed, and the controls are
        /// rebuilt either way.
        /// </summary>
        private void ClearItem(int i, int j)
        {
            try
            {
                WeekTimeFrames[i].RemoveAt(j);
            }
            catch { }

            // Rebuilding after the removal makes the rendered table match the stored list in the
            // same request.
            RecreateChildControls();
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            // Header arguments are a single digit from 0 to 6, while period arguments always
            // contain a colon, so length alone separates them. The method returns after a header
            // click even when no handler is attached to HeaderClicked.
            if (eventArgument.Length == 1)
            {
                if (HeaderClicked != null)
                {
                    HeaderClickedEventArgs datas = new HeaderClickedEventArgs();
                    datas.DayIndex = int.Parse(eventArgument);
                    datas.Day = DAYS[datas.DayIndex];
                    HeaderClicked(this, datas);
                }
                return;
            }

            // Any other argument is read as "day:period"; a value without a colon or with
            // non-numeric parts makes the index or int.Parse throw.
            string[] strArgs = eventArgument.Split(':');
            int iDayIndex = int.Parse(strArgs[0]);
            int iPeriodIndex = int.Parse(strArgs[1]);

            ClearItem(iDayIndex, iPeriodIndex);
        }
    }
}
