/*
 * Extends the ASP.NET calendar so that a single click can highlight a whole week, or two separate
 * clicks can highlight a span of days, keeping the needed postback arguments in session state
 * between requests. SaveSelectedRangeBegin and SaveSelectedRangeEnd store the raw __EVENTARGUMENT
 * of two postbacks. MarkupSelectedRange turns that pair into a range argument and replays it
 * through RaisePostBackEvent, and MarkupLastSelectedRange replays the saved argument on later
 * requests. FireEventHandlers hooks SelectionChanged so that, while WeekOfSelectedDaySelected is
 * set, a single-day click is widened to its week, and ClearMarkupRangeSelections drops the stored
 * keys.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;

using Evtaria.Web.Helper; 

namespace Evtaria.Web.UI.Controls.Calendar
{
	[ToolboxData("<{0}:WebCustomControl1 runat=server></{0}:WebCustomControl1>")]
	public class WebControlCalendar : System.Web.UI.WebControls.Calendar
	{
        /// <summary>
        /// All is its own bit, not the union of the others; ClearMarkupRangeSelections treats it as
        /// removing all three keys and then ignores any other bits passed with it, while zero
        /// removes nothing.
        /// </summary>
        [Flags]
        public enum MarkupRangeComponents { All = 0x1, Start = 0x2, End = 0x4, Range = 0x8 };

        /// <summary>
        /// These keys are shared by every instance of this control in a session, so two calendars
        /// on one page read and overwrite the same stored start, end and range.
        /// </summary>
        private const String SESSION_KEY_EVENTARG_SEL_START = "SESSION_KEY_EVENTARG_SEL_START";
        private const String SESSION_KEY_EVENTARG_SEL_END = "SESSION_KEY_EVENTARG_SEL_END";
        private const String SESSION_KEY_EVENTARG_SEL_RANGE = "SESSION_KEY_EVENTARG_SEL_RANGE";

        /// <summary>
        /// When true, the SelectionChanged handler rewrites a single-day selection into the
        /// seven-day week holding that day.
        /// </summary>
        private bool m_bWeekOfSelectedDaySelected;
		public bool WeekOfSelectedDaySelected
		{
			get
			{
				return m_bWeekOfSelectedDaySelected;
			}
			set
			{
				m_bWeekOfSelectedDaySelected = value;
			}
		}

        /// <summary>
        /// Write-only: each assignment adds one more style block to the page head, which needs a
        /// server-side head so that page.Header is not null. The selector is built from CssClass,
        /// so CssClass must be set first. The IE-only CSS expression gives the background only to a
        /// first cell whose first child is a nested table.
        /// </summary>
        public String BackgroundImageUrlTitle
        {
            set
            {
                String strTagBgImageUrl = String.Format("<style>.{0} td {{ background-image: expression((cellIndex=='0' && firstChild && firstChild.nodeName=='TABLE') ? \"url({1})\" : \"\");background-repeat:repeat-x;}}</style>", 
                    this.CssClass, value);

                Page page = (Page)HttpContext.Current.Handler;
                page.Header.Controls.Add(new System.Web.UI.LiteralControl(strTagBgImageUrl));
            }
        }

        /// <summary>
        /// Follows the same pattern as BackgroundImageUrlTitle; the value is inserted as a raw CSS
        /// border value such as "1px solid black".
        /// </summary>
        public String HeaderBottomBorder
        {
            set
            {
                String strTagHeaderBottomBorder = String.Format("<style>.{0} td {{ border-bottom: expression((cellIndex=='0' && firstChild && firstChild.nodeName=='TABLE') ? \"{1}\" : \"\");}}</style>",
                    this.CssClass, value);

                Page page = (Page)HttpContext.Current.Handler;
                page.Header.Controls.Add(new System.Web.UI.LiteralControl(strTagHeaderBottomBorder));

            }
        }

        /// <summary>
        /// True whenever the key is present in session, whatever value it holds;
        /// MarkupSelectedRange handles a value that does not parse as a number on its own.
        /// </summary>
        public Boolean IsSelectedRageStartAvailable
        {
            get
            {
                foreach (String strKeySession in HttpContext.Current.Session.Keys)
                {
                    if (strKeySession == SESSION_KEY_EVENTARG_SEL_START)
                        return true;
                }
                
                return false;
            }
        }

        public Boolean IsSelectedRageEndAvailable
        {
            get
            {
                foreach (String strKeySession in HttpContext.Current.Session.Keys)
                {
                    if (strKeySession == SESSION_KEY_EVENTARG_SEL_END)
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// The handler is subscribed before the control's ID and RaisePostBackEvent are handed to
        /// WebIOHelper, so it is already attached if that call raises SelectionChanged.
        /// </summary>
        public void FireEventHandlers()
        {
            this.SelectionChanged += new EventHandler(WebControlCalendar_SelectionChanged);

            WebIOHelper.GetInstance().RaiseEventHandler(this.ID, RaisePostBackEvent);
        }

        private void WebControlCalendar_SelectionChanged(object sender, EventArgs e)
        {
            ProcessWeekMarkupHandling(sender);
        }

        /// <summary>
        /// Stores the raw event argument of the current postback, which for a day click is the day
        /// number that MarkupSelectedRange parses as the range start; call this on the postback
        /// that picks the first day and SaveSelectedRangeEnd on the one that picks the last.
        /// </summary>
        public void SaveSelectedRangeBegin()
        {            
            HttpContext.Current.Session[SESSION_KEY_EVENTARG_SEL_START] = HttpContext.Current.Request.Form["__EVENTARGUMENT"];
        }

        public void SaveSelectedRangeEnd()
        {            
            HttpContext.Current.Session[SESSION_KEY_EVENTARG_SEL_END] = HttpContext.Current.Request.Form["__EVENTARGUMENT"];
        }

        public void MarkupSelectedRange()
        {
            MarkupSelectedRange(0);
        }

        /// <summary>
        /// nOffset lengthens (positive) or shortens (negative) the span. Nothing happens unless
        /// both keys exist, both values parse as integers and the resulting length is positive.
        /// </summary>
        public void MarkupSelectedRange(int nOffset)
        {
            if (!this.IsSelectedRageStartAvailable || !this.IsSelectedRageEndAvailable)
                return;

            Int32 nRowStart = -1;
            Int32 nRowEnd = -1;
            try
            {
                nRowStart = Int32.Parse(HttpContext.Current.Session[SESSION_KEY_EVENTARG_SEL_START].ToString());
                nRowEnd = Int32.Parse(HttpContext.Current.Session[SESSION_KEY_EVENTARG_SEL_END].ToString());
            }
            catch (Exception)
            {
                return;
            }

            String strEventArgs = "";
            // Example: start 100, end 104 and offset 0 give length 5 and the argument "R10005"; an
            // end before the start, or an offset that cancels the span, gives a length of 0 or
            // less and returns.
            int nLength = nRowEnd - nRowStart + 1;
            nLength += nOffset;

            if (nLength <= 0)
                return;

            // A one-digit length is padded so that the count fills the last two characters; length
            // 12 gives "R10012".
            if (nLength.ToString().Length == 1)
                strEventArgs = String.Format("R{0}0{1}", nRowStart, nLength);
            else
                strEventArgs = String.Format("R{0}{1}", nRowStart, nLength);

            // Removing with a new delegate works because delegates compare equal by target and
            // method; the handler stays detached until FireEventHandlers attaches it again.
            this.SelectionChanged -= new EventHandler(WebControlCalendar_SelectionChanged);   // don't halves/doubles the week markups...
            RaisePostBackEvent(strEventArgs);

            // Saved so that MarkupLastSelectedRange can replay the same range on later requests.
            HttpContext.Current.Session.Add(SESSION_KEY_EVENTARG_SEL_RANGE, strEventArgs);
        }


        /// <summary>
        /// Replays the stored range argument, if there is one, without changing the
        /// SelectionChanged subscription.
        /// </summary>
        public void MarkupLastSelectedRange()
        {
            Boolean bAvailable = false;
            foreach (String strKeySession in HttpContext.Current.Session.Keys)
            {
                if (strKeySession == SESSION_KEY_EVENTARG_SEL_RANGE)
                    bAvailable = true;
            }

            if (bAvailable)
            {
                String strEventArgs = HttpContext.Current.Session[SESSION_KEY_EVENTARG_SEL_RANGE].ToString();
                RaisePostBackEvent(strEventArgs);
            }
        }

        public void ClearMarkupRangeSelections(MarkupRangeComponents componentsToRemove)
        {
            if ((componentsToRemove & MarkupRangeComponents.All) == MarkupRangeComponents.All)
            {
                HttpContext.Current.Session.Remove(SESSION_KEY_EVENTARG_SEL_START);
                HttpContext.Current.Session.Remove(SESSION_KEY_EVENTARG_SEL_END);
                HttpContext.Current.Session.Remove(SESSION_KEY_EVENTARG_SEL_RANGE);

                return;
            }

            if ((componentsToRemove & MarkupRangeComponents.Start) == MarkupRangeComponents.Start)
            {
                HttpContext.Current.Session.Remove(SESSION_KEY_EVENTARG_SEL_START);
            }

            if ((componentsToRemove & MarkupRangeComponents.End) == MarkupRangeComponents.End)
            {
                HttpContext.Current.Session.Remove(SESSION_KEY_EVENTARG_SEL_END);
            }

            if ((componentsToRemove & MarkupRangeComponents.Range) == MarkupRangeComponents.Range)
            {
                HttpContext.Current.Session.Remove(SESSION_KEY_EVENTARG_SEL_RANGE);
            }
        }

        /// <summary>
        /// Runs on SelectionChanged. Only an event argument that parses as a plain integer (a
        /// single-day click) is handled; a letter-prefixed argument such as the R range form fails
        /// the parse and returns.
        /// </summary>
        private void ProcessWeekMarkupHandling(Object sender)
        {
            WebControlCalendar wcc = sender as WebControlCalendar;

            if (m_bWeekOfSelectedDaySelected)
            {
                String strEventArgs = HttpContext.Current.Request.Form["__EVENTARGUMENT"];

                if (strEventArgs != null)
                {
                    bool bSundayFirstDayOfWeekAndNotSelectedSunday = false;

                    // Turns DayOfWeek (Sunday 0 to Saturday 6) into a 1-based position in the
                    // culture's week, so subtracting position minus one steps back to the week's
                    // first day. For a Monday-first week only Sunday needs remapping, to 7. For a
                    // Sunday-first week, Sunday becomes 1 and the other days stay one short, which
                    // the extra decrement below corrects.
                    int nSelectedDayOfWeek = (int)wcc.SelectedDate.DayOfWeek;

                    if (nSelectedDayOfWeek == 0 && System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek == System.DayOfWeek.Monday)
                    {
                        nSelectedDayOfWeek = 7;
                    }
                    else if (nSelectedDayOfWeek == 0 && System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek == System.DayOfWeek.Sunday)
                    {
                        nSelectedDayOfWeek = 1;
                    }
                    else if (System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek == System.DayOfWeek.Sunday)
                    {
                        bSundayFirstDayOfWeekAndNotSelectedSunday = true;
                    }

                    int nRowStart = -1;
                    try
                    {
                        nRowStart = Int32.Parse(strEventArgs);
                    }
                    catch (Exception)
                    {
                        return;
                    }

                    // Monday-first, Wednesday (3) on day 100: 100 - 2 = 98, a Monday.
                    // Sunday-first, Wednesday: 98, then 97, a Sunday. Monday-first, Sunday (7):
                    // 100 - 6 = 94.
                    nRowStart -= (nSelectedDayOfWeek - 1);

                    if (bSundayFirstDayOfWeekAndNotSelectedSunday)
                    {
                        nRowStart--;
                    }


                    // The argument selects seven days from the computed first day, for example
                    // "R9707".
                    String strEventArgsMarkup = String.Format("R{0}07", nRowStart);

                    
                    this.SelectionChanged -= new EventHandler(WebControlCalendar_SelectionChanged);   // don't halves/doubles the week markups...
                    RaisePostBackEvent(strEventArgsMarkup);
                }
            }
        }

	}
}
