using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Displays a year per month and day by day
    /// </summary>
    [ToolboxData("<{0}:CalendarYearControl runat=server></{0}:CalendarYearControl>")]
    public class CalendarYearControl : WebControl, IPostBackDataHandler
    {
        private const string mC_STR_PERSISTENCE_CURRENT_YEAR_KEY = "CurrentYear";
        private const string mC_STR_PERSISTENCE_CURRENT_YEAR_UNIQUE_ID_KEY = "CurrentYearUniqueId";
        private const string mC_STR_PERSISTENCE_CURRENT_LAYER_KEY = "CurrentLayer";
        private const string mC_STR_PERSISTENCE_CURRENT_LAYER_UNIQUE_ID_KEY = "CurrentLayerUniqueId";
        private const string mC_STR_PERSISTENCE_HOLIDAY_DATES_KEY = "SelectedHolidayDates";
        private const string mC_STR_PERSISTENCE_HOLIDAY_DATES_UNIQUE_ID_KEY = "SelectedHolidayDatesUniqueId";
        private const string mC_STR_PERSISTENCE_EXCEPTION_DATES_KEY = "SelectedExceptionDates";
        private const string mC_STR_PERSISTENCE_EXCEPTION_DATES_UNIQUE_ID_KEY = "SelectedExceptionDatesUniqueId";

        /// <summary>
        /// Css class for month row
        /// </summary>
        public string CssClassMonthRow { get; set; }
        /// <summary>
        /// Css class for month
        /// </summary>
        public string CssClassMonth { get; set; }
        /// <summary>
        /// Css class for a day control
        /// </summary>
        public string CssClassDay { get; set; }
        /// <summary>
        /// Css class for year up indicator
        /// </summary>
        public string CssClassIndicatorUp { get; set; }
        /// <summary>
        /// Css class for year down indicator
        /// </summary>
        public string CssClassIndicatorDown { get; set; }

        /// <summary>
        /// Css class for year in top control
        /// </summary>
        public string CssClassYearTop { get; set; }
        /// <summary>
        /// Css class for year in bottom control
        /// </summary>
        public string CssClassYearBottom { get; set; }

        /// <summary>
        /// List of day controls
        /// </summary>
        private List<WebControl> m_listDayControls = null;
        /// <summary>
        /// Control to hold ids of day controls
        /// </summary>
        private HiddenField m_dayControlsValue = null;

        /// <summary>
        /// Persists the state of currently selected year
        /// </summary>
        private HiddenField FieldCurrentYear
        {
            get;
            set;
        }

        /// <summary>
        /// Persists the state of currently selected layer
        /// </summary>
        private HiddenField FieldCurrentLayer
        {
            get;
            set;
        }

        /// <summary>
        /// Persists the state of selected holiday dates
        /// </summary>
        private HiddenField FieldSelectedHolidayDates
        {
            get;
            set;
        }

        /// <summary>
        /// Persists the state of selected exception dates
        /// </summary>
        private HiddenField FieldSelectedExceptionDates
        {
            get;
            set;
        }

        /// <summary>
        /// Get and set the year
        /// that is shown WHILE rendering the control
        /// </summary>
        private string StateCurrentYear
        {
            get { return ViewState[mC_STR_PERSISTENCE_CURRENT_YEAR_KEY] as string; }
            set { ViewState[mC_STR_PERSISTENCE_CURRENT_YEAR_KEY] = value; }
        }

        /// <summary>
        /// Get and set the unique id of the
        /// field that holds the year
        /// </summary>
        private string StateCurrentYearUniqueId
        {
            get { return ViewState[mC_STR_PERSISTENCE_CURRENT_YEAR_UNIQUE_ID_KEY] as string; }
            set { ViewState[mC_STR_PERSISTENCE_CURRENT_YEAR_UNIQUE_ID_KEY] = value; }
        }

        /// <summary>
        /// Get and set the layer
        /// that is shown WHILE rendering the control
        /// </summary>
        private Layers StateCurrentLayer
        {
            get
            {
                string strLayerName = ViewState[mC_STR_PERSISTENCE_CURRENT_LAYER_KEY] as string;
                if (!string.IsNullOrEmpty(strLayerName))
                {
                    // The layer is stored as its integer text, and Enum.Parse accepts a numeric
                    // string, so "1" reads back as Exceptions.
                    return (Layers)Enum.Parse(typeof(Layers), strLayerName);
                }
                // With nothing stored yet the holiday layer is the default.
                return Layers.Holidays;
            }
            set { ViewState[mC_STR_PERSISTENCE_CURRENT_LAYER_KEY] = ((int)value).ToString(); }
        }

        /// <summary>
        /// Get and set the unique id of the
        /// field that holds the layer
        /// </summary>
        private string StateCurrentLayerUniqueId
        {
            get { return ViewState[mC_STR_PERSISTENCE_CURRENT_LAYER_UNIQUE_ID_KEY] as string; }
            set { ViewState[mC_STR_PERSISTENCE_CURRENT_LAYER_UNIQUE_ID_KEY] = value; }
        }

        /// <summary>
        /// Get and set the holiday dates
        /// that are shown WHILE rendering the control
        /// </summary>
        private string StateSelectedHolidayDates
        {
            get { return ViewState[mC_STR_PERSISTENCE_HOLIDAY_DATES_KEY] as string; }
            set { ViewState[mC_STR_PERSISTENCE_HOLIDAY_DATES_KEY] = value; }
        }

        /// <summary>
        /// Gets and sets the unique id of the
        /// field that holds the holiday dates
        /// </summary>
        private string StateSelectedHolidayDatesUniqueId
        {
            get { return ViewState[mC_STR_PERSISTENCE_HOLIDAY_DATES_UNIQUE_ID_KEY] as string; }
            set { ViewState[mC_STR_PERSISTENCE_HOLIDAY_DATES_UNIQUE_ID_KEY] = value; }
        }

        /// <summary>
        /// Get and set the exception dates
        /// that are shown WHILE rendering the control
        /// </summary>
        private string StateSelectedExceptionDates
        {
            get { return ViewState[mC_STR_PERSISTENCE_EXCEPTION_DATES_KEY] as string; }
            set { ViewState[mC_STR_PERSISTENCE_EXCEPTION_DATES_KEY] = value; }
        }

        /// <summary>
        /// Gets and sets the unique id of the
        /// field that holds the exception dates
        /// </summary>
        private string StateSelectedExceptionDatesUniqueId
        {
            get { return ViewState[mC_STR_PERSISTENCE_EXCEPTION_DATES_UNIQUE_ID_KEY] as string; }
            set { ViewState[mC_STR_PERSISTENCE_EXCEPTION_DATES_UNIQUE_ID_KEY] = value; }
        }

        /// <summary>
        /// Control to hold ids of day controls
        /// </summary>
        public HiddenField DayControlsValue
        {
            get
            {
                if (m_dayControlsValue == null)
                {
                    m_dayControlsValue = new HiddenField();
                    m_dayControlsValue.ID = "DayControlsValue";
                    m_dayControlsValue.EnableViewState = false;
                }
                return m_dayControlsValue;
            }
        }

        /// <summary>
        /// Gets and sets the year
        /// that is shown in the calendar
        /// </summary>
        public int SelectedYear
        {
            get
            {
                if (string.IsNullOrEmpty(StateCurrentYear))
                {
                    // Without a stored year the calendar shows the current UTC year.
                    return DateTime.UtcNow.Year;
                }
                // A non-numeric stored year makes int.Parse throw; values only come from the
                // hidden field or the setter.
                return int.Parse(StateCurrentYear);
            }
            set { StateCurrentYear = value.ToString(); }
        }

        /// <summary>
        /// Gets and sets the layer
        /// that is shown in the calendar
        /// </summary>
        public Layers SelectedLayer
        {
            get { return StateCurrentLayer; }
            set { StateCurrentLayer = value; }
        }

        /// <summary>
        /// Gets and sets the holiday dates
        /// that are shown in the calendar
        /// </summary>
        public List<DateTime> SelectedHolidayDates
        {
            // Each read parses the stored string anew, so changing the returned list does not
            // change the state; assign the list back to persist.
            get { return DateTimeManager.FromDatesString(StateSelectedHolidayDates); }
            set { StateSelectedHolidayDates = DateTimeManager.ToDatesString(value); }
        }

        /// <summary>
        /// Gets and sets the exception dates
        /// that are shown in the calendar
        /// </summary>
        public List<DateTime> SelectedExceptionDates
        {
            get { return DateTimeManager.FromDatesString(StateSelectedExceptionDates); }
            set { StateSelectedExceptionDates = DateTimeManager.ToDatesString(value); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CalendarYearControl"/> class.
        /// </summary>
        public CalendarYearControl()
            : base(HtmlTextWriterTag.Div)
        {
        }

        /// <summary>
        /// Raises the Init event
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // Always call base
            base.OnInit(e);
        }

        /// <summary>
        /// Creates the year calendar control
        /// </summary>
        protected override void CreateChildControls()
        {
            // Clearing first makes the method repeatable without duplicating children.
            Controls.Clear();
            m_listDayControls = new List<WebControl>();

            FieldCurrentYear = new HiddenField();
            FieldCurrentYear.ID = "CurrentYear";
            // The hidden fields carry state through the posted form only; view state for them
            // would duplicate what this control already keeps in its own view state.
            FieldCurrentYear.EnableViewState = false;
            Controls.Add(FieldCurrentYear);

            FieldCurrentLayer = new HiddenField();
            FieldCurrentLayer.ID = "CurrentLayer";
            FieldCurrentLayer.EnableViewState = false;
            Controls.Add(FieldCurrentLayer);

            FieldSelectedHolidayDates = new HiddenField();
            FieldSelectedHolidayDates.ID = "SelectedHolidayDates";
            FieldSelectedHolidayDates.EnableViewState = false;
            Controls.Add(FieldSelectedHolidayDates);

            FieldSelectedExceptionDates = new HiddenField();
            FieldSelectedExceptionDates.ID = "SelectedExceptionDates";
            FieldSelectedExceptionDates.EnableViewState = false;
            Controls.Add(FieldSelectedExceptionDates);

            Controls.Add(DayControlsValue);

            WebControl divYearControl = new WebControl(HtmlTextWriterTag.Div);

            WebControl divMonthControl = null;

            // Year control
            WebControl divYearBarControl = new WebControl(HtmlTextWriterTag.Div);
            divYearBarControl.CssClass = "CalendarYearBar";

            // The year switch images carry fixed ids so client script can find them.
            Image imgYearUpIndicatorControl = new Image()
            {
                ImageUrl = "../images/stylized/arrow_left_black_24.png",
                AlternateText = Resources.StringTable.ONCALL_CALENDAR_YEAR_PREVIOUS,
                CssClass = "CalSwitch",
                ID = "YearUp"
            };
            divYearBarControl.Controls.Add(imgYearUpIndicatorControl);

            WebControl spanTopCurrentYear = new WebControl(HtmlTextWriterTag.Div)
            {
                CssClass = "CurrentYear",
                ID = "YearTop"
            };
            divYearBarControl.Controls.Add(spanTopCurrentYear);

            imgYearUpIndicatorControl = new Image()
            {
                ImageUrl = "../images/stylized/arrow_right_black_24.png",
                AlternateText = Resources.StringTable.ONCALL_CALENDAR_YEAR_NEXT,
                CssClass = "CalSwitch",
                ID = "YearDown"
            };
            divYearBarControl.Controls.Add(imgYearUpIndicatorControl);

            divYearControl.Controls.Add(divYearBarControl);

            // The resource strings are comma separated, with quotes stripped, and must hold at
            // least twelve entries or the month loop indexes past the array.
            string[] strMonthTags = Resources.StringTable.ONCALL_CALENDAR_MONTHS_SHORT_ARRAY.Replace("\"", "").Split(',');
            string[] strMonths = Resources.StringTable.ONCALL_CALENDAR_MONTHS_ARRAY.Replace("\"", "").Split(',');

            // Creates the html structure
            for (int i = 1; i < 13; i++)
            {
                divMonthControl = new WebControl(HtmlTextWriterTag.Div);
                divMonthControl.CssClass = CssClassMonthRow;

                WebControl spanMonthControl = new WebControl(HtmlTextWriterTag.Div);
                spanMonthControl.ID = string.Format("YearMonth_{0}", i);
                spanMonthControl.CssClass = CssClassMonth;
                spanMonthControl.Controls.Add(new LiteralControl(strMonthTags[i - 1]));
                divMonthControl.Controls.Add(spanMonthControl);

                // Every month gets 31 day cells regardless of its real length; days that do not
                // exist are left to the client side.
                for (int j = 1; j < 32; j++)
                {
                    WebControl divDayControl = new WebControl(HtmlTextWriterTag.Div);

                    // Set unique ids, so ids pass as identifier
                    divDayControl.ID = string.Format("_{0}_{1}_Day", i, j);

                    m_listDayControls.Add(divDayControl);

                    divDayControl.CssClass = CssClassDay;

                    WebControl linkDayControl = new WebControl(HtmlTextWriterTag.A);
                    linkDayControl.ToolTip = string.Format("{0} {1}", j, strMonths[i - 1]);
                    linkDayControl.Controls.Add(new LiteralControl(j.ToString()));
                    divDayControl.Controls.Add(linkDayControl);

                    divMonthControl.Controls.Add(divDayControl);
                }
                divYearControl.Controls.Add(divMonthControl);
            }

            // The last month row is added a second time here.
            divYearControl.Controls.Add(divMonthControl);

            Controls.Add(divYearControl);

            // Child view state is discarded because children are rebuilt each request and all
            // persistent state lives in this control's own view state.
            ClearChildViewState();

            base.CreateChildControls();

            ChildControlsCreated = true;
        }

        /// <summary>
        /// Writes the state into the hidden
        /// fields before rendering
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            if (Page != null)
            {
                // Without this registration LoadPostData is not called when no form field carries
                // this control's own unique id, and the hidden fields would never be read back.
                Page.RegisterRequiresPostBack(this);
            }

            // Bind id of day controls to js field
            string strIDString = string.Join(",", m_listDayControls.Select(c => string.Format("'{0}'", c.ClientID)).ToArray());
            DayControlsValue.Value = strIDString;

            // Write state date
            if (StateCurrentYear == null)
            {
                StateCurrentYear = SelectedYear.ToString();
            }
            if (StateSelectedHolidayDates == null)
            {
                // Empty strings rather than null keep the hidden fields defined and let
                // LoadPostData compare like with like.
                StateSelectedHolidayDates = string.Empty;
            }
            if (StateSelectedExceptionDates == null)
            {
                StateSelectedExceptionDates = string.Empty;
            }

            FieldCurrentYear.Value = StateCurrentYear;
            FieldCurrentLayer.Value = ((int)StateCurrentLayer).ToString();
            FieldSelectedHolidayDates.Value = StateSelectedHolidayDates;
            FieldSelectedExceptionDates.Value = StateSelectedExceptionDates;

            base.OnPreRender(e);

            // save unique ids
            StateCurrentYearUniqueId = FieldCurrentYear.UniqueID;
            StateCurrentLayerUniqueId = FieldCurrentLayer.UniqueID;
            StateSelectedHolidayDatesUniqueId = FieldSelectedHolidayDates.UniqueID;
            StateSelectedExceptionDatesUniqueId = FieldSelectedExceptionDates.UniqueID;

            // always call the base
            base.OnPreRender(e);
        }

        #region IPostBackDataHandler Members

        /// <summary>
        /// Loads posted form data from calendar fields
        /// </summary>
        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            bool changed = false;

            string strPreviousYear = StateCurrentYear;
            // The posted field is looked up by the unique id saved in view state during the
            // previous render, so this only works after one full render has stored the ids.
            StateCurrentYear = postCollection[StateCurrentYearUniqueId];
            // Short-circuit keeps changed true once any field differs; every field is still read
            // because the assignments sit before each test.
            changed = changed || (strPreviousYear != StateCurrentYear);

            Layers previousLayer = StateCurrentLayer;
            // The posted layer must parse as a name or number of Layers; a missing or unknown
            // value makes Enum.Parse throw.
            StateCurrentLayer = (Layers)Enum.Parse(typeof(Layers)
                , postCollection[StateCurrentLayerUniqueId]);
            changed = changed || (previousLayer != StateCurrentLayer);

            string strPreviousHolidayDate = StateSelectedHolidayDates;
            StateSelectedHolidayDates = postCollection[StateSelectedHolidayDatesUniqueId];
            changed = changed || (strPreviousHolidayDate != StateSelectedHolidayDates);

            string strPreviousExceptionDate = StateSelectedExceptionDates;
            StateSelectedExceptionDates = postCollection[StateSelectedExceptionDatesUniqueId];
            changed = changed || (strPreviousExceptionDate != StateSelectedExceptionDates);

            return changed;
        }

        /// <summary>
        /// Raises change events for each control
        /// that caused calendar to post back
        /// </summary>
        public void RaisePostDataChangedEvent()
        {
        }

        #endregion

        /// <summary>
        /// Layers
        /// </summary>
        public enum Layers
        {
            /// <summary>
            /// Holidays
            /// </summary>
            Holidays
            ,
            /// <summary>
            /// Exceptions
            /// </summary>
            Exceptions
        }
    }
}
