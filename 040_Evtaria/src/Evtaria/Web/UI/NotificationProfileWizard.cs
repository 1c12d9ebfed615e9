using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// The dialog that names a notification profile and edits its time frames, as a wizard of
    /// both steps or as a dialog of one. Each frame added is offered to TimeFrameValidate first;
    /// Finish raises Completed with ProfileID, ProfileName and TimeFrames set.
    /// </summary>
    public class NotificationProfileWizard : UserControl, INamingContainer
    {
        public enum OperationModes
        {
            WizardEnterNameFirst,
            WizardEditTimeFramesFirst,
            DialogEnterName,
            DialogEditTimeFrames
        }

        private enum Steps
        {
            Name,
            TimeFrames
        }

        public event EventHandler<TimeFrameValidationEventArgs> TimeFrameValidate;
        public event EventHandler Completed;

        private TextBox m_txtName;
        private DropDownList m_ddDayStart;
        private DropDownList m_ddDayEnd;
        private TextBox m_txtTimeStart;
        private TextBox m_txtTimeEnd;
        private Label m_lblTimeFrames;
        private Label m_lblError;
        private Label m_lblHeadline;
        private Panel m_panelName;
        private Panel m_panelTimeFrames;

        public OperationModes OperationMode
        {
            get { return (OperationModes)(ViewState["OperationMode"] ?? OperationModes.WizardEnterNameFirst); }
            set { ViewState["OperationMode"] = value; }
        }

        public int ProfileID
        {
            get { return (int)(ViewState["ProfileID"] ?? 0); }
            set { ViewState["ProfileID"] = value; }
        }

        public string ProfileName
        {
            get { EnsureChildControls(); return m_txtName.Text.Trim(); }
            set { EnsureChildControls(); m_txtName.Text = value; }
        }

        public TimeFrameInfo[] TimeFrames
        {
            get { return (TimeFrameInfo[])ViewState["TimeFrames"] ?? new TimeFrameInfo[0]; }
            set { ViewState["TimeFrames"] = value; }
        }

        private Steps CurrentStep
        {
            get { return (Steps)(ViewState["Step"] ?? Steps.Name); }
            set { ViewState["Step"] = value; }
        }

        /// <summary>
        /// Opens the dialog on the first step of the operation mode; a new profile starts without
        /// time frames.
        /// </summary>
        public void Show()
        {
            EnsureChildControls();
            if (ProfileID <= 0 && OperationMode != OperationModes.DialogEditTimeFrames)
            {
                if (OperationMode == OperationModes.WizardEnterNameFirst || OperationMode == OperationModes.WizardEditTimeFramesFirst)
                {
                    m_txtName.Text = string.Empty;
                    TimeFrames = new TimeFrameInfo[0];
                }
            }
            CurrentStep = (OperationMode == OperationModes.WizardEditTimeFramesFirst || OperationMode == OperationModes.DialogEditTimeFrames) ? Steps.TimeFrames : Steps.Name;
            m_lblError.Text = string.Empty;
            Visible = true;
        }

        protected override void CreateChildControls()
        {
            Controls.Clear();
            m_lblHeadline = new Label { ID = "lblHeadline" };
            Controls.Add(m_lblHeadline);
            m_lblError = new Label { ID = "lblError", CssClass = "error" };
            Controls.Add(m_lblError);

            m_panelName = new Panel { ID = "panelName" };
            m_txtName = new TextBox { ID = "txtName", MaxLength = 100 };
            m_panelName.Controls.Add(new Label { Text = Resources.StringTableDialogs.NOT_PROFILES_PROFILE_NAME });
            m_panelName.Controls.Add(m_txtName);
            Controls.Add(m_panelName);

            m_panelTimeFrames = new Panel { ID = "panelTimeFrames" };
            m_ddDayStart = CreateDayList("ddDayStart");
            m_txtTimeStart = new TextBox { ID = "txtTimeStart", Text = "00:00" };
            m_ddDayEnd = CreateDayList("ddDayEnd");
            m_txtTimeEnd = new TextBox { ID = "txtTimeEnd", Text = "23:59" };
            m_lblTimeFrames = new Label { ID = "lblTimeFrames" };
            m_panelTimeFrames.Controls.Add(new Label { Text = Resources.StringTableDialogs.NOT_PROFILES_TIMEFRAME_START });
            m_panelTimeFrames.Controls.Add(m_ddDayStart);
            m_panelTimeFrames.Controls.Add(m_txtTimeStart);
            m_panelTimeFrames.Controls.Add(new Label { Text = Resources.StringTableDialogs.NOT_PROFILES_TIMEFRAME_END });
            m_panelTimeFrames.Controls.Add(m_ddDayEnd);
            m_panelTimeFrames.Controls.Add(m_txtTimeEnd);
            m_panelTimeFrames.Controls.Add(CreateButton("btnAddTimeFrame", "+", AddTimeFrame_Click));
            m_panelTimeFrames.Controls.Add(CreateButton("btnClearTimeFrames", "-", ClearTimeFrames_Click));
            m_panelTimeFrames.Controls.Add(m_lblTimeFrames);
            Controls.Add(m_panelTimeFrames);

            Controls.Add(CreateButton("btnNext", "OK", Next_Click));
            Controls.Add(CreateButton("btnCancel", "X", (s, e) => Visible = false));
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            EnsureChildControls();
            m_panelName.Visible = CurrentStep == Steps.Name;
            m_panelTimeFrames.Visible = CurrentStep == Steps.TimeFrames;
            bool bNameFirst = OperationMode != OperationModes.WizardEditTimeFramesFirst;
            if (CurrentStep == Steps.Name)
                m_lblHeadline.Text = bNameFirst ? Resources.StringTableDialogs.NOT_PROFILES_ENTER_PROFILE_NAME_AS_STEP1 : Resources.StringTableDialogs.NOT_PROFILES_ENTER_PROFILE_NAME_AS_STEP2;
            else
                m_lblHeadline.Text = bNameFirst && OperationMode != OperationModes.DialogEditTimeFrames ? Resources.StringTableDialogs.NOT_PROFILES_EDIT_TIMEFRAMES_AS_STEP2 : Resources.StringTableDialogs.NOT_PROFILES_EDIT_TIMEFRAMES_AS_STEP1;
            m_lblTimeFrames.Text = string.Join("<br/>", TimeFrames.Select(tf => Page.Server.HtmlEncode(tf.ToString())));
        }

        private static DropDownList CreateDayList(string strID)
        {
            var list = new DropDownList { ID = strID };
            // Monday first; the values are the DayOfWeek numbers TimeFrameInfo keeps (Sunday = 0).
            for (int nDay = 1; nDay <= 7; nDay++)
                list.Items.Add(new ListItem(CultureInfo.CurrentUICulture.DateTimeFormat.GetDayName((DayOfWeek)(nDay % 7)), (nDay % 7).ToString()));
            return list;
        }

        private static Button CreateButton(string strID, string strText, EventHandler handler)
        {
            var button = new Button { ID = strID, Text = strText, CausesValidation = false };
            button.Click += handler;
            return button;
        }

        private void AddTimeFrame_Click(object sender, EventArgs e)
        {
            TimeSpan tsStart, tsEnd;
            if (!TimeSpan.TryParse(m_txtTimeStart.Text, out tsStart) || !TimeSpan.TryParse(m_txtTimeEnd.Text, out tsEnd))
            {
                m_lblError.Text = Resources.StringTableDialogs.NOT_PROFILES_ERROR_TIME_FORMAT;
                return;
            }
            var timeFrame = new TimeFrameInfo
            {
                WeekdayStart = int.Parse(m_ddDayStart.SelectedValue),
                TimeStart = tsStart,
                WeekdayEnd = int.Parse(m_ddDayEnd.SelectedValue),
                TimeEnd = tsEnd
            };
            var args = new TimeFrameValidationEventArgs { TimeFrame = timeFrame, IsValid = true, NotificationProfileID = ProfileID };
            TimeFrameValidate?.Invoke(this, args);
            if (!args.IsValid)
            {
                m_lblError.Text = args.ErrorMessage;
                return;
            }
            m_lblError.Text = string.Empty;
            TimeFrames = TimeFrames.Concat(new[] { timeFrame }).ToArray();
        }

        private void ClearTimeFrames_Click(object sender, EventArgs e)
        {
            TimeFrames = new TimeFrameInfo[0];
        }

        /// <summary>
        /// A wizard goes on to its second step; the last step (or a one-step dialog) completes.
        /// </summary>
        private void Next_Click(object sender, EventArgs e)
        {
            if (CurrentStep == Steps.Name && string.IsNullOrEmpty(ProfileName))
            {
                m_lblError.Text = Resources.StringTableDialogs.NOT_PROFILES_ERROR_PROFILENAME_REQUIRED;
                return;
            }
            m_lblError.Text = string.Empty;
            if (OperationMode == OperationModes.WizardEnterNameFirst && CurrentStep == Steps.Name)
            {
                CurrentStep = Steps.TimeFrames;
                return;
            }
            if (OperationMode == OperationModes.WizardEditTimeFramesFirst && CurrentStep == Steps.TimeFrames)
            {
                CurrentStep = Steps.Name;
                return;
            }
            Visible = false;
            Completed?.Invoke(this, EventArgs.Empty);
        }
    }
}
