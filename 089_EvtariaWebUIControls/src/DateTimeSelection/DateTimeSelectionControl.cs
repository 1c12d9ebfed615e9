/*
 * Composite ASP.NET control that lets the user pick a date, either from a popup list of preset
 * relative dates or from a calendar, and optionally a time typed into a masked text box.
 * CreateChildControls builds the whole tree: a zero-width anchor label, an update panel holding
 * the PopupSelectionControl and an inline script that creates a client-side DropDownPopup object,
 * a hidden panel with a Calendar opened by a PopupControlExtender, and, when ShowTimeControl is
 * set, a time text box with a mask extender and a validator. The list entries are kept in
 * ViewState through ListData and filled with presets when empty. A calendar pick inserts a new
 * entry and rebinds the list. SelectedDateTime joins the date of the chosen entry with the time
 * box text, or with 00:00:00 or 23:59:59 according to UseDateTimeUpperLimit. CreateChildControls
 * copies the skin, CSS, validation and time settings when it runs, so they must be set before the
 * child controls are created.
 */
using System;
using System.Globalization;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.ComponentModel;
using AjaxControlToolkit;
using System.Drawing;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Evtaria.Web.UI.Controls.PopupSelection;

namespace Evtaria.Web.UI.Controls.DateTimeSelection
{
    /// <summary>
    /// Child controls built in CreateChildControls are kept in fields, so the event handlers and
    /// SelectedDateTime can reach them on later calls.
    /// </summary>
    [ToolboxData("<{0}:DateSelectionControl runat=server></{0}:DateSelectionControl>")]
    public class DateTimeSelectionControl : Evtaria.Web.UI.Controls.ExtendedComposite.ExtendedCompositeControl
    {
        #region Fields
        /// <summary>
        /// Applied as the SkinID of the date PopupSelectionControl in CreateChildControls.
        /// </summary>
        private string m_strSkinIdPopupSelection = string.Empty;

        /// <summary>
        /// Written as the class attribute of the outer HtmlTable.
        /// </summary>
        private string m_strCssDateTimeSelectionContainerTable = string.Empty;

        /// <summary>
        /// Set in CreateChildControls; calendar_SelectionChanged reads its SelectedDate.
        /// </summary>
        private System.Web.UI.WebControls.Calendar m_calendar;

        /// <summary>
        /// Panel around the date list; calendar_SelectionChanged refreshes it explicitly, since it
        /// updates only on request.
        /// </summary>
        private UpdatePanel m_updatePanelControl;

        /// <summary>
        /// Kept so calendar_SelectionChanged can close the popup on the server after a date is
        /// picked.
        /// </summary>
        private PopupControlExtender m_popupExtender;

        /// <summary>
        /// Panel around the calendar, refreshed by calendar_VisibleMonthChanged.
        /// </summary>
        private UpdatePanel m_updatePanelCalendar;

        /// <summary>
        /// Stays null unless ShowTimeControl was true when children were created; SelectedDateTime,
        /// CheckTimeValidity and SetTimeDefault all check for that.
        /// </summary>
        private TextBox m_timeTextBox;

        private PopupSelectionControl m_dropDownControl;

        /// <summary>
        /// Passed unchanged to the dropdown's MaxTextSelectedLength in CreateChildControls.
        /// </summary>
        private int m_iMaxTextSelectedLength = -1;

        /// <summary>
        /// Same text as the ViewState key that DefaultTextSet spells inline.
        /// </summary>
        private const string VS_DEFAULT_TEXT_SET = "VS_DEFAULT_TEXT_SET";

        /// <summary>
        /// Same text as the ViewState key that ListData spells inline.
        /// </summary>
        private const string VS_LISTDATA = "VS_LISTDATA";

        /// <summary>
        /// The default "..." equals the key of the last preset list entry.
        /// </summary>
        private string m_strPopupOnValue = "...";

        /// <summary>
        /// Picks end of day or start of day for the default time, the milliseconds in
        /// SelectedDateTime and the time given to calendar picks.
        /// </summary>
        private bool m_bUseDateTimeUpperLimit = false;

        private string m_strValidationGroup = string.Empty;

        private bool m_bShowTimeControl = false;

        private string m_strDropDownCssClass = "";

        private string m_strTimeTextBoxCssClass = "";

        private string m_strCalendarPopupCssClass = "";

        private string m_strCalendarPopupTitleCssClass = "";

        private string m_strCalendarPopupBodyCssClass = "";
        #endregion Fields
        #region Properties

        /// <summary>
        /// SkinId for the used popup selection control
        /// </summary>
        public string SkinIdPopupSelection
        {
            get { return m_strSkinIdPopupSelection; }
            set { m_strSkinIdPopupSelection = value; }
        }

        public string CssDateTimeSelectionContainerTable
        {
            get { return m_strCssDateTimeSelectionContainerTable; }
            set { m_strCssDateTimeSelectionContainerTable = value; }
        }

        /// <summary>
        /// Specifies the maximum of text shown in the text box before the element is truncated.
        /// </summary>
        public int MaxTextSelectedLength
        {
            get
            {
                return m_iMaxTextSelectedLength;
            }
            set
            {
                m_iMaxTextSelectedLength = value;
            }
        }

        /// <summary>
        /// Returns the selected DateTime
        /// </summary>
        public DateTime SelectedDateTime
        {
            get
            {
                // Ensures m_dropDownControl and m_timeTextBox exist before they are read.
                EnsureChildControls();

                if (m_dropDownControl != null)
                {
                    if (!String.IsNullOrEmpty(m_dropDownControl.SelectedValue))
                    {
                        DateTime dtm;
                        // List keys come from DateTime.ToString(), which uses the current culture,
                        // so that culture is tried first; the invariant culture is the fallback
                        // for values in another format.
                        if (!DateTime.TryParse(m_dropDownControl.SelectedValue, DateTimeFormatInfo.CurrentInfo,
                            DateTimeStyles.None, out dtm)
                            && !DateTime.TryParse(m_dropDownControl.SelectedValue, DateTimeFormatInfo.InvariantInfo,
                            DateTimeStyles.None, out dtm))
                        {
                            // DateTime.MaxValue is the "no date" result; the "..." pick entry
                            // lands here because it does not parse.
                            return DateTime.MaxValue;
                        }
                        else
                        {
                            string[] aTime;
                            if (m_timeTextBox != null)
                            {
                                // The text must be "hh:mm:ss"; for example "14:30:00" splits into
                                // hour 14, minute 30, second 0. An empty or short text such as
                                // "14:30" makes the parse or the index below throw.
                                aTime = m_timeTextBox.Text.Split(':');
                            }
                            else
                            {
                                if (m_bUseDateTimeUpperLimit)
                                {
                                    aTime = new string[] { "23", "59", "59" };
                                }
                                else
                                {
                                    aTime = new string[] { "00", "00", "00" };
                                }
                            }

                            int nMilliSeconds;
                            // With the upper limit, 23:59:59 becomes 23:59:59.999, so the value
                            // covers the whole last second of the day.
                            if (m_bUseDateTimeUpperLimit)
                            {
                                nMilliSeconds = 999;
                            }
                            else
                            {
                                nMilliSeconds = 0;
                            }

                            // Only the year, month and day of the list value are kept; its time
                            // part is replaced. Out-of-range parts such as hour 25 make the
                            // constructor throw ArgumentOutOfRangeException.
                            return new DateTime(dtm.Year, dtm.Month, dtm.Day, int.Parse(aTime[0]), int.Parse(aTime[1]), int.Parse(aTime[2]), nMilliSeconds);
                        }
                    }
                    else
                    {
                        return DateTime.MaxValue;
                    }
                }

                return DateTime.MaxValue;
            }
        }

        /// <summary>
        /// Indicates if the control has a valid DateTime
        /// </summary>
        public bool IsValidDateTime
        {
            get
            {
                try
                {
                    // Read only to see whether it throws. A missing selection gives MaxValue
                    // without an exception, so that still counts as valid here.
                    DateTime dtm = SelectedDateTime;

                    if (CheckTimeValidity())
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch
                {
                    // Any exception from the parsing above, such as an empty or malformed time,
                    // turns into false.
                    return false;
                }
            }
        }

        /// <summary>
        /// The time textbox
        /// </summary>
        public System.Web.UI.WebControls.TextBox TimeTextBoxControl
        {
            get
            {
                return m_timeTextBox;
            }
            // CreateChildControls replaces any assigned text box with a new one when
            // ShowTimeControl is true.
            set
            {
                m_timeTextBox = value;
            }
        }

        public PopupSelectionControl DropDownControl
        {
            get
            {
                // Created lazily, so CreateChildControls and BindDropDownItems work on the same
                // instance; for an ID of "Start" the dropdown gets the ID "StartDate".
                if (m_dropDownControl == null)
                {
                    m_dropDownControl = new PopupSelectionControl();
                    m_dropDownControl.ID = this.ID + "Date";
                    m_dropDownControl.ClientSideItemsAvailable = true;
                }

                return m_dropDownControl;
            }
            // An instance assigned before CreateChildControls runs is the one it configures and
            // adds.
            set { m_dropDownControl = value; }
        }

        /// <summary>
        /// Passed to LoadDateListDefaultValues as bForward: true gives future end-of-day presets,
        /// false gives past start-of-day presets.
        /// </summary>
        public bool DateAscending { get; set; }

        /// <summary>
        /// Lets CreateChildControls write the default time only once, so later requests do not
        /// overwrite what the user typed.
        /// </summary>
        private bool DefaultTextSet
        {
          get
          {
              if (ViewState["VS_DEFAULT_TEXT_SET"] == null)
              {
                  return false;
              }

              return (bool)ViewState["VS_DEFAULT_TEXT_SET"];
          }
          set
          {
              ViewState["VS_DEFAULT_TEXT_SET"] = value;
          }
      }


        public List<KeyValuePair<string, string>> ListData
        {
            get
            {
                // The getter writes to ViewState itself, so even a read stores the list and its
                // later contents across postbacks.
                if (ViewState["VS_LISTDATA"] == null)
                {
                    ViewState["VS_LISTDATA"] = new List<KeyValuePair<string, string>>();
                }

                List<KeyValuePair<string, string>> listData = ViewState["VS_LISTDATA"] as List<KeyValuePair<string, string>>;


                // An empty list, including one assigned through the setter, is refilled with
                // presets on the next read.
                if (listData.Count == 0)
                {
                    this.LoadDateListDefaultValues(listData, DateAscending);
                    ViewState["VS_LISTDATA"] = listData;
                }

                return listData;
            }
            set
            {
                ViewState["VS_LISTDATA"] = value;
            }
        }

        /// <summary>
        /// The text that will be shown when the complete time is selected
        /// </summary>
        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Localizable(true)]
        [System.ComponentModel.Category("Behavior")]
        public string PopupOnValue
        {
            get
            {
                return m_strPopupOnValue;
            }
            set
            {
                m_strPopupOnValue = value;
            }
        }

        /// <summary>
        /// Determines wether to select the time 00:00:00 or 23:59:59 by default
        /// </summary>
        [Bindable(true),
        Category("Behavior"),
        Localizable(true)]
        public bool UseDateTimeUpperLimit
        {
            get { return m_bUseDateTimeUpperLimit; }
            set { m_bUseDateTimeUpperLimit = value; }
        }

        /// <summary>
        /// The validation group the validator will run in.
        /// </summary>
        [Bindable(true),
        Category("Behavior"),
        Localizable(false)]
        public string ValidationGroup
        {
            get { return m_strValidationGroup; }
            set { m_strValidationGroup = value; }
        }

        /// <summary>
        /// Defines if a control for selecting the time should be shown.
        /// </summary>
        [Bindable(true),
        Category("Appearance"),
        Localizable(true)]
        public bool ShowTimeControl
        {
            get { return m_bShowTimeControl; }
            set { m_bShowTimeControl = value; }
        }

        /// <summary>
        /// The css class of the date PopupSelection control
        /// </summary>
        [Bindable(true),
        Category("Appearance"),
        Localizable(true)]
        public string DropDownCssClass
        {
            get { return m_strDropDownCssClass; }
            set { m_strDropDownCssClass = value; }
        }

        /// <summary>
        /// The css class of the time textbox control
        /// </summary>
        [Bindable(true),
        Category("Appearance"),
        Localizable(true)]
        public string TimeTextBoxCssClass
        {
            get { return m_strTimeTextBoxCssClass; }
            set { m_strTimeTextBoxCssClass = value; }
        }

        /// <summary>
        /// The css class of the popup that is shown when clicking on the dropdown text
        /// </summary>
        [Bindable(true),
        Category("Appearance"),
        Localizable(true)]
        public string CalendarPopupCssClass
        {
            get { return m_strCalendarPopupCssClass; }
            set { m_strCalendarPopupCssClass = value; }
        }

        /// <summary>
        /// The css class of the calendar popup title
        /// </summary>
        [Bindable(true),
        Category("Appearance"),
        Localizable(true)]
        public string CalendarPopupTitleCssClass
        {
            get { return m_strCalendarPopupTitleCssClass; }
            set { m_strCalendarPopupTitleCssClass = value; }
        }

        /// <summary>
        /// The css class of the calendar popup body
        /// </summary>
        [Bindable(true),
        Category("Appearance"),
        Localizable(true)]
        public string CalendarPopupBodyCssClass
        {
            get { return m_strCalendarPopupBodyCssClass; }
            set { m_strCalendarPopupBodyCssClass = value; }
        }

        #endregion Properties
        #region Methods

        /// <summary>
        /// Fills the list only when it is empty; a non-empty list is left as it is. Each entry's
        /// key is the date from DateTime.ToString() and its value is the display text. The first
        /// entry is blank, which Clear selects and after which calendar picks are inserted.
        /// </summary>
        public void LoadDateListDefaultValues(List<KeyValuePair<string, string>> listItems, bool bForward)
        {
            if (listItems.Count == 0)
            {
                // Forward gives 7 entries: blank, end of today, +7, +14, +30 and +60 days, then
                // "...".
                if (bForward)
                {
                    listItems.Add(new KeyValuePair<string, string>("", ""));

                    DateTime dtm = Evtaria.Web.Formatting.DateTimeFormatter.GetEndOfToday();
                    listItems.Add(new KeyValuePair<string, string>(dtm.ToString(),
                        StringTable.DATE_VALIDUNTIL_0DAYS + Evtaria.Web.Formatting.DateTimeFormatter.FormatDate(dtm)));

                    dtm = Evtaria.Web.Formatting.DateTimeFormatter.GetEndOfToday().AddDays(7);
                    listItems.Add(new KeyValuePair<string, string>(dtm.ToString(),
                        StringTable.DATE_VALIDUNTIL_1WEEK + Evtaria.Web.Formatting.DateTimeFormatter.FormatDate(dtm)));

                    dtm = Evtaria.Web.Formatting.DateTimeFormatter.GetEndOfToday().AddDays(14);
                    listItems.Add(new KeyValuePair<string, string>(dtm.ToString(),
                        StringTable.DATE_VALIDUNTIL_2WEEKS + Evtaria.Web.Formatting.DateTimeFormatter.FormatDate(dtm)));

                    dtm = Evtaria.Web.Formatting.DateTimeFormatter.GetEndOfToday().AddDays(30);
                    listItems.Add(new KeyValuePair<string, string>(dtm.ToString(),
                        StringTable.DATE_VALIDUNTIL_30DAYS + Evtaria.Web.Formatting.DateTimeFormatter.FormatDate(dtm)));

                    dtm = Evtaria.Web.Formatting.DateTimeFormatter.GetEndOfToday().AddDays(60);
                    listItems.Add(new KeyValuePair<string, string>(dtm.ToString(),
                        StringTable.DATE_VALIDUNTIL_60DAYS + Evtaria.Web.Formatting.DateTimeFormatter.FormatDate(dtm)));

                    // The "..." key does not parse as a date, so SelectedDateTime returns MaxValue
                    // while this entry is chosen.
                    listItems.Add(new KeyValuePair<string, string>("...", StringTable.GENERAL_DATEDROPDOWN_PICK));
                    return;
                }
            }
            // Backward gives 9 entries: blank, start of today, -1, -2, -7, -14, -30 and -60 days,
            // then "...".
            if (listItems.Count == 0 && bForward == false)
            {
                listItems.Add(new KeyValuePair<string, string>("", ""));

                DateTime dtm = Evtaria.Web.Formatting.DateTimeFormatter.GetStartOfToday();
                listItems.Add(new KeyValuePair<string, string>(dtm.ToString(),
                    StringTable.DATE_VALIDFROM_TODAY + Evtaria.Web.Formatting.DateTimeFormatter.FormatDate(dtm)));

                dtm = Evtaria.Web.Formatting.DateTimeFormatter.GetStartOfToday().AddDays(-1);
                listItems.Add(new KeyValuePair<string, string>(dtm.ToString(),
                    StringTable.DATE_VALIDFROM_YESTERDAY + Evtaria.Web.Formatting.DateTimeFormatter.FormatDate(dtm)));

                dtm = Evtaria.Web.Formatting.DateTimeFormatter.GetStartOfToday().AddDays(-2);
                listItems.Add(new KeyValuePair<string, string>(dtm.ToString(),
                    StringTable.DATE_VALIDFROM_2DAYS_AGO + Evtaria.Web.Formatting.DateTimeFormatter.FormatDate(dtm)));

                dtm = Evtaria.Web.Formatting.DateTimeFormatter.GetStartOfToday().AddDays(-7);
                listItems.Add(new KeyValuePair<string, string>(dtm.ToString(),
                    StringTable.DATE_VALIDFROM_1WEEK + Evtaria.Web.Formatting.DateTimeFormatter.FormatDate(dtm)));

                dtm = Evtaria.Web.Formatting.DateTimeFormatter.GetStartOfToday().AddDays(-14);
                listItems.Add(new KeyValuePair<string, string>(dtm.ToString(),
                    StringTable.DATE_VALIDFROM_2WEEKS + Evtaria.Web.Formatting.DateTimeFormatter.FormatDate(dtm)));

                dtm = Evtaria.Web.Formatting.DateTimeFormatter.GetStartOfToday().AddDays(-30);
                listItems.Add(new KeyValuePair<string, string>(dtm.ToString(),
                    StringTable.DATE_VALIDFROM_30DAYS + Evtaria.Web.Formatting.DateTimeFormatter.FormatDate(dtm)));

                dtm = Evtaria.Web.Formatting.DateTimeFormatter.GetStartOfToday().AddDays(-60);
                listItems.Add(new KeyValuePair<string, string>(dtm.ToString(),
                    StringTable.DATE_VALIDFROM_60DAYS + Evtaria.Web.Formatting.DateTimeFormatter.FormatDate(dtm)));

                listItems.Add(new KeyValuePair<string, string>("...", StringTable.GENERAL_DATEDROPDOWN_PICK));
            }
        }

        /// <summary>
        /// Selects the blank first entry of the default list and resets the time text. If child
        /// controls don't exist yet, both fields are null and nothing changes.
        /// </summary>
        public void Clear()
        {
            if (m_dropDownControl != null && m_dropDownControl.Items.Count > 0)
            {
                m_dropDownControl.SelectedIndex = 0;
            }

            SetTimeDefault();
        }

        /// <summary>
        /// Writes the same time that SelectedDateTime uses when no text box exists, so both paths
        /// agree.
        /// </summary>
        private void SetTimeDefault()
        {
            if (m_timeTextBox != null)
            {
                if (m_bUseDateTimeUpperLimit)
                {
                    m_timeTextBox.Text = "23:59:59";
                }
                else
                {
                    m_timeTextBox.Text = "00:00:00";
                }
            }
        }

        /// <summary>
        /// Builds a throwaway DateTime on today's date so the constructor rejects bad parts.
        /// "23:59:59" passes, "24:00:00" throws and "12:30" fails on the missing third part; each
        /// failure returns false. Without a time box the result is true.
        /// </summary>
        private bool CheckTimeValidity()
        {
            if (m_timeTextBox != null)
            {
                try
                {
                    string strText = m_timeTextBox.Text;
                    string[] aTime = strText.Split(':');

                    //datetime will check for any errors
                    DateTime dtmTest = System.DateTime.Now;
                    DateTime dtm = new DateTime(dtmTest.Year, dtmTest.Month, dtmTest.Day,
                        int.Parse(aTime[0]), int.Parse(aTime[1]), int.Parse(aTime[2]), 999);

                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            // DropDownPopup.js defines the DropDownPopup object that the inline script from
            // CreateChildControls creates, so it is registered whenever a ScriptManager is
            // present.
            if (System.Web.UI.ScriptManager.GetCurrent(this.Page) != null)
            {
                System.Web.UI.ScriptManager.RegisterClientScriptResource(this.Page, this.GetType(),
                    WebResources.RESOURCE_DropDownPopup_js);
            }
            base.OnPreRender(e);
        }

        /// <summary>
        /// Rebuilds the dropdown items from ListData, using Value as the shown text and Key as the
        /// item value. Pass true once the dropdown's item controls already exist, as after a
        /// calendar pick, so they are rebuilt from the new items.
        /// </summary>
        public void BindDropDownItems(bool bRecreateItems)
        {
            PopupSelectionControl dropDown = this.DropDownControl;
            dropDown.Items.Clear();

            foreach (KeyValuePair<string, string> item in this.ListData)
            {
                dropDown.Items.Add(new TreeListItem(item.Value, item.Key));
            }

            if (bRecreateItems)
            {
                dropDown.RecreateItemChildControls();
            }
        }

        protected override void CreateChildControls()
        {
            Controls.Clear();
            // Child and client names are derived from the ID, for example the dropdown ID and the
            // client behaviour variable.
            if (string.IsNullOrEmpty(this.ID))
            {
                throw new Exception("The ID of the control needs to be set");
            }

            // Name of the client-side DropDownPopup variable; for a ClientID of "ctl00_Start" it
            // becomes "ctl00_Start_behaviour". The select delegate, the close button and the
            // inline script all refer to it.
            string strClientBehaviour = this.ClientID + "_behaviour";

            HtmlTable tableMain = new HtmlTable();
            tableMain.CellPadding = 0;
            tableMain.CellSpacing = 0;
            tableMain.Border = 0;
            tableMain.Attributes.Add("class", m_strCssDateTimeSelectionContainerTable);
            this.Controls.Add(tableMain);

            HtmlTableRow controlRow = new HtmlTableRow();
            tableMain.Rows.Add(controlRow);

            HtmlTableCell controlCell = new HtmlTableCell();
            controlCell.Style.Add("width", "0px");
            controlRow.Cells.Add(controlCell);

            HtmlTableCell dropDownCell = new HtmlTableCell();
            controlRow.Cells.Add(dropDownCell);

            // Zero-width anchor used as the popup extender's target, so the calendar opens below
            // it.
            Label labelTarget = new Label();
            labelTarget.ID = "dropDownTarget";
            labelTarget.Text = "";
            labelTarget.Width = 0;
            labelTarget.Height = 19;
            controlCell.Controls.Add(labelTarget);


            UpdatePanel updatePanelControl = new UpdatePanel();
            updatePanelControl.ID = "UpdatePanel";
            // With ChildrenAsTriggers false and Conditional mode, this panel refreshes only when
            // Update() is called, as in calendar_SelectionChanged.
            updatePanelControl.ChildrenAsTriggers = false;
            updatePanelControl.UpdateMode = UpdatePanelUpdateMode.Conditional;
            updatePanelControl.RenderMode = UpdatePanelRenderMode.Inline;
            m_updatePanelControl = updatePanelControl;
            dropDownCell.Controls.Add(updatePanelControl);

            PopupSelectionControl dropDown = this.DropDownControl;
            dropDown.SkinID = m_strSkinIdPopupSelection;
            // On the client, choosing an item calls the behaviour's SelectFromPopupSelection with
            // the chosen value.
            dropDown.ClientOnSelectDelegate = string.Format("{0}.SelectFromPopupSelection(strValue);", strClientBehaviour);
            // Items are bound here without rebuilding their child controls; the calendar handler
            // passes true instead.
            this.BindDropDownItems(false);
            updatePanelControl.ContentTemplateContainer.Controls.Add(dropDown);

            dropDown.MaxTextSelectedLength = MaxTextSelectedLength;

            Panel panelCalendarContainer = new Panel();
            panelCalendarContainer.ID = "PanelLookup";
            // Hidden at first; the popup extender shows it when opened.
            panelCalendarContainer.Style.Add(HtmlTextWriterStyle.Display, "none");
            panelCalendarContainer.Style.Add(HtmlTextWriterStyle.Visibility, "hidden");
            dropDownCell.Controls.Add(panelCalendarContainer);

            Table tableOutside = new Table();
            tableOutside.CellPadding = 0;
            tableOutside.CellSpacing = 0;
            tableOutside.CssClass = m_strCalendarPopupCssClass;
            panelCalendarContainer.Controls.Add(tableOutside);

            TableRow rowTitleOutside = new TableRow();
            tableOutside.Rows.Add(rowTitleOutside);
            TableCell cellTitleOutside = new TableCell();
            rowTitleOutside.Cells.Add(cellTitleOutside);

            Table tableTitleInside = new Table();
            tableTitleInside.CellPadding = 0;
            tableTitleInside.CellSpacing = 0;
            tableTitleInside.CssClass = m_strCalendarPopupTitleCssClass;
            cellTitleOutside.Controls.Add(tableTitleInside);

            TableRow rowTitleInside = new TableRow();
            tableTitleInside.Rows.Add(rowTitleInside);
            TableCell cellTitleInside = new TableCell();
            rowTitleInside.Cells.Add(cellTitleInside);
            cellTitleInside.HorizontalAlign = HorizontalAlign.Right;
            cellTitleInside.VerticalAlign = VerticalAlign.Top;

            ImageButton imageButton = new ImageButton();
            imageButton.ImageUrl = this.Page.ClientScript.GetWebResourceUrl(this.GetType(),
                WebResources.RESOURCE_dialog_close_png);
            // Hides the popup on the client, and "return false" stops the image button from
            // posting back.
            imageButton.OnClientClick = string.Format("{0}.HidePopup(); return false;", strClientBehaviour);
            cellTitleInside.Controls.Add(imageButton);

            TableRow rowCalendarOutside = new TableRow();
            tableOutside.Rows.Add(rowCalendarOutside);
            TableCell cellCalendarOutside = new TableCell();
            rowCalendarOutside.Cells.Add(cellCalendarOutside);

            Table tableCalendarInside = new Table();
            tableCalendarInside.CellSpacing = 0;
            tableCalendarInside.CellPadding = 0;
            tableCalendarInside.CssClass = m_strCalendarPopupBodyCssClass;
            cellCalendarOutside.Controls.Add(tableCalendarInside);

            TableRow rowCalendarInside = new TableRow();
            tableCalendarInside.Rows.Add(rowCalendarInside);
            TableCell cellCalendarInside = new TableCell();
            rowCalendarInside.Cells.Add(cellCalendarInside);


            PopupControlExtender popupExtender = new PopupControlExtender();
            popupExtender.ID = "popupExtender";
            popupExtender.TargetControlID = labelTarget.ID;
            popupExtender.PopupControlID = panelCalendarContainer.ID;
            // This behaviour ID is passed to the client DropDownPopup so the script can drive the
            // popup.
            popupExtender.BehaviorID = this.ClientID + "_popupBehaviour";
            popupExtender.Position = PopupControlPopupPosition.Bottom;
            this.Controls.Add(popupExtender);

            m_popupExtender = popupExtender;

            UpdatePanel updatePanelCalendar = new UpdatePanel();
            updatePanelCalendar.ID = "calendarUpdatePanel";
            updatePanelCalendar.UpdateMode = UpdatePanelUpdateMode.Conditional;
            updatePanelCalendar.ChildrenAsTriggers = false;
            updatePanelCalendar.RenderMode = UpdatePanelRenderMode.Inline;
            cellCalendarInside.Controls.Add(updatePanelCalendar);

            m_updatePanelCalendar = updatePanelCalendar;

            System.Web.UI.WebControls.Calendar calendar = new System.Web.UI.WebControls.Calendar();
            calendar.Width = 170;
            calendar.DayNameFormat = System.Web.UI.WebControls.DayNameFormat.Short;
            calendar.BackColor = Color.FromArgb(242, 242, 242);
            calendar.CellPadding = 0;
            calendar.SelectionChanged += new EventHandler(calendar_SelectionChanged);
            calendar.ShowNextPrevMonth = true;
            calendar.ShowTitle = true;
            calendar.BorderWidth = System.Web.UI.WebControls.Unit.Pixel(0);
            calendar.FirstDayOfWeek = System.Web.UI.WebControls.FirstDayOfWeek.Monday;
            calendar.Height = System.Web.UI.WebControls.Unit.Pixel(150);
            calendar.VisibleMonthChanged += new MonthChangedEventHandler(calendar_VisibleMonthChanged);
            m_calendar = calendar;

            updatePanelCalendar.ContentTemplateContainer.Controls.Add(calendar);
            if (this.Page != null)
            {
                // Registered as an async postback control, so calendar clicks post back
                // asynchronously even though the panel ignores its own children as triggers.
                System.Web.UI.ScriptManager.GetCurrent(this.Page).RegisterAsyncPostBackControl(calendar);
            }

            Evtaria.Web.UI.Controls.InlineScript.AjaxInlineScript inlineScript = new Evtaria.Web.UI.Controls.InlineScript.AjaxInlineScript();
            inlineScript.ID = "inline";

            StringBuilder builder = new StringBuilder();
            // Builds the client object from the popup behaviour ID, PopupOnValue, the behaviour
            // name, the calendar panel's client ID, the dropdown's client ID and its JavascriptId,
            // then calls Init.
            builder.AppendFormat("var {0}  = new DropDownPopup('{1}', null, '{2}', '{3}', '{4}', '{5}', {6});", strClientBehaviour,
                popupExtender.BehaviorID, m_strPopupOnValue, strClientBehaviour, panelCalendarContainer.ClientID, m_dropDownControl.ClientID,
                dropDown.JavascriptId);
            builder.AppendLine();
            builder.AppendFormat("{0}.Init();", strClientBehaviour);
            builder.AppendLine();

            inlineScript.Script = builder.ToString();

            updatePanelControl.ContentTemplateContainer.Controls.Add(inlineScript);

            if (m_bShowTimeControl)
            {
                HtmlTableCell spacingCell = new HtmlTableCell();
                Literal spacingLiteral = new Literal();
                spacingLiteral.Text = "&nbsp;";
                spacingCell.Controls.Add(spacingLiteral);
                controlRow.Cells.Add(spacingCell);

                HtmlTableCell timeValueCell = new HtmlTableCell();
                controlRow.Cells.Add(timeValueCell);

                TextBox timeTextbox = new TextBox();
                m_timeTextBox = timeTextbox;
                timeTextbox.CssClass = m_strTimeTextBoxCssClass;
                timeTextbox.MaxLength = 8;
                timeTextbox.ID = "textTime";
                timeTextbox.ValidationGroup = m_strValidationGroup;
                timeValueCell.Controls.Add(timeTextbox);

                // After the first creation the flag is kept in ViewState, so the default is not
                // written again.
                if (!this.DefaultTextSet)
                {
                    this.SetTimeDefault();
                    this.DefaultTextSet = true;
                }

                AjaxControlToolkit.MaskedEditExtender extTime = new AjaxControlToolkit.MaskedEditExtender();
                extTime.ID = "editExtender";
                extTime.TargetControlID = timeTextbox.ID;
                // Together with MaxLength 8, the "99:99:99" mask holds a 24-hour hh:mm:ss value
                // such as "23:59:59"; AM/PM is off.
                extTime.Mask = "99:99:99";
                extTime.MessageValidatorTip = false;
                extTime.MaskType = AjaxControlToolkit.MaskedEditType.Time;
                extTime.AcceptAMPM = false;
                extTime.ErrorTooltipEnabled = true;
                timeValueCell.Controls.Add(extTime);

                AjaxControlToolkit.MaskedEditValidator extVal = new AjaxControlToolkit.MaskedEditValidator();
                extVal.ID = "editValidator";
                extVal.ControlToValidate = timeTextbox.ID;
                extVal.ControlExtender = extTime.ID;
                // An empty box passes this validator, but SelectedDateTime then fails to parse it
                // and IsValidDateTime returns false.
                extVal.IsValidEmpty = true;
                extVal.Display = ValidatorDisplay.Dynamic;
                extVal.ValidationGroup = this.ValidationGroup;
                timeValueCell.Controls.Add(extVal);
            }

            this.OnChildControlsCreated(this, new EventArgs());

            // Discards any saved view state for the newly built children.
            this.ClearChildViewState();
            base.CreateChildControls();
        }

        #endregion Methods
        #region Events Handler

        private void calendar_VisibleMonthChanged(object sender, MonthChangedEventArgs e)
        {
            // Needed because the calendar panel refreshes only on request, so the new month would
            // not render otherwise.
            m_updatePanelCalendar.Update();
        }

        private void calendar_SelectionChanged(object sender, EventArgs e)
        {
            // The same list object is held in ViewState, so the insert below changes the stored
            // list directly.
            List<KeyValuePair<string, string>> listDates = ListData;

            // Makes sure the dropdown's own controls exist before its items are rebuilt.
            m_dropDownControl.EnsureChildControls();

            DateTime dtm;
            if (m_bUseDateTimeUpperLimit)
            {
                dtm = GetEndOfDay(m_calendar.SelectedDate);
            }
            else
            {
                dtm = GetStartOfDay(m_calendar.SelectedDate);
            }

            // Inserted at 1, just after the blank entry, so repeated picks stack there and push
            // older ones down; duplicates are not removed. The key keeps the full date and time,
            // and the text shows only the short date.
            listDates.Insert(1, new KeyValuePair<string, string>(dtm.ToString(), dtm.ToString(DateTimeFormatInfo.CurrentInfo.ShortDatePattern,
                DateTimeFormatInfo.CurrentInfo)));
            BindDropDownItems(true);
            // Selects the entry just inserted.
            m_dropDownControl.SelectedIndex = 1;

            // Closes the calendar popup and refreshes the date list panel so the new entry shows
            // up.
            m_popupExtender.Cancel();
            m_updatePanelControl.Update();

        }

        /// <summary>
        /// For example, any time on a day becomes 23:59:59.999 on that day.
        /// </summary>
        private DateTime GetEndOfDay(DateTime date)
        {
            return new DateTime(date.Year, date.Month, date.Day, 23, 59, 59, 999);
        }
        private DateTime GetStartOfDay(DateTime date)
        {
            return new DateTime(date.Year, date.Month, date.Day, 0, 0, 0, 0);
        }

        #endregion
    }
}
