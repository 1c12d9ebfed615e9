public partial class OnCallPlanning {
    
    /// <summary>
    /// UpdatePanel1 control.
    /// </summary>
    protected global::System.Web.UI.UpdatePanel UpdatePanel1;
    
    /// <summary>
    /// CurrentTeamNameValue control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField CurrentTeamNameValue;
    
    /// <summary>
    /// CurrentPlanIDValue control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField CurrentPlanIDValue;
    
    /// <summary>
    /// CurrentTeamIDValue control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField CurrentTeamIDValue;
    
    /// <summary>
    /// CurrentDateValue control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField CurrentDateValue;
    
    /// <summary>
    /// HasPlanningPermissions control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField HasPlanningPermissions;
    
    /// <summary>
    /// HasSettingsPermissions control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField HasSettingsPermissions;
    
    /// <summary>
    /// HasStandInPlanningPermissions control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField HasStandInPlanningPermissions;
    
    /// <summary>
    /// m_panelHeader control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Panel m_panelHeader;
    
    /// <summary>
    /// m_header control.
    /// </summary>
    protected global::Evtaria.Web.UI.HeaderControl m_header;
    
    /// <summary>
    /// m_linkHeadline control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HyperLink m_linkHeadline;
    
    /// <summary>
    /// Headline control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label Headline;
    
    /// <summary>
    /// OnCallTimesValue control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label OnCallTimesValue;
    
    /// <summary>
    /// Label4 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label Label4;
    
    /// <summary>
    /// PanelHandoverTime control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Panel PanelHandoverTime;
    
    /// <summary>
    /// HandoverTimeValue control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label HandoverTimeValue;
    
    /// <summary>
    /// PanelPlannedUntil control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Panel PanelPlannedUntil;
    
    /// <summary>
    /// PlannedUntilValue control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label PlannedUntilValue;
    
    /// <summary>
    /// PanelFirstGap control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Panel PanelFirstGap;
    
    /// <summary>
    /// GapsOnValue control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label GapsOnValue;
    
    /// <summary>
    /// TeamMemberRepeater control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Repeater TeamMemberRepeater;
    
    /// <summary>
    /// divAutoRotation control.
    /// </summary>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divAutoRotation;
    
    /// <summary>
    /// AutoRotationEntry control.
    /// </summary>
    protected global::ItemTileControl AutoRotationEntry;
    
    /// <summary>
    /// SwitchPrevMonth control.
    /// </summary>
    protected global::System.Web.UI.HtmlControls.HtmlImage SwitchPrevMonth;
    
    /// <summary>
    /// SwitchNextMonth control.
    /// </summary>
    protected global::System.Web.UI.HtmlControls.HtmlImage SwitchNextMonth;
    
    /// <summary>
    /// m_lblGotoMonthView control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label m_lblGotoMonthView;
    
    /// <summary>
    /// m_lblGotYearView control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label m_lblGotYearView;
    
    /// <summary>
    /// ButtonEditRotation control.
    /// </summary>
    protected global::ActionButton ButtonEditRotation;
    
    /// <summary>
    /// ButtonFillGap control.
    /// </summary>
    protected global::ActionButton ButtonFillGap;
    
    /// <summary>
    /// ButtonDelete control.
    /// </summary>
    protected global::ActionButton ButtonDelete;
    
    /// <summary>
    /// ButtonStandInCancel control.
    /// </summary>
    protected global::ActionButton ButtonStandInCancel;
    
    /// <summary>
    /// ButtonStandInSave control.
    /// </summary>
    protected global::ActionButton ButtonStandInSave;
    
    /// <summary>
    /// ButtonStandInDelete control.
    /// </summary>
    protected global::ActionButton ButtonStandInDelete;
    
    /// <summary>
    /// OptionAutosnap control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField OptionAutosnap;
    
    /// <summary>
    /// OptionNotifyOnGap control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField OptionNotifyOnGap;
    
    /// <summary>
    /// OptionMembersCanPlanStandIns control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField OptionMembersCanPlanStandIns;
    
    /// <summary>
    /// OptionReadonlyPastShifts control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField OptionReadonlyPastShifts;
    
    /// <summary>
    /// CheckBoxAutosnap control.
    /// </summary>
    protected global::System.Web.UI.WebControls.CheckBox CheckBoxAutosnap;
    
    /// <summary>
    /// CheckBoxNotifyOnGap control.
    /// </summary>
    protected global::System.Web.UI.WebControls.CheckBox CheckBoxNotifyOnGap;
    
    /// <summary>
    /// TextboxNotifyOnGapValue control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox TextboxNotifyOnGapValue;
    
    /// <summary>
    /// CheckBoxMembersCanPlanStandIns control.
    /// </summary>
    protected global::System.Web.UI.WebControls.CheckBox CheckBoxMembersCanPlanStandIns;
    
    /// <summary>
    /// CheckBoxReadonlyPastShifts control.
    /// </summary>
    protected global::System.Web.UI.WebControls.CheckBox CheckBoxReadonlyPastShifts;
    
    /// <summary>
    /// Cancel control.
    /// </summary>
    protected global::ActionButton Cancel;
    
    /// <summary>
    /// Save control.
    /// </summary>
    protected global::ActionButton Save;
    
    /// <summary>
    /// Is24x7OnCall control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField Is24x7OnCall;
    
    /// <summary>
    /// HandoverTime control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField HandoverTime;
    
    /// <summary>
    /// CurrentView control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField CurrentView;
    
    /// <summary>
    /// m_lblHeadlineOnCallTimesDialog control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label m_lblHeadlineOnCallTimesDialog;
    
    /// <summary>
    /// TimesDialogSubHeadlineTimezone control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label TimesDialogSubHeadlineTimezone;
    
    /// <summary>
    /// Literal5 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Literal Literal5;
    
    /// <summary>
    /// Literal6 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Literal Literal6;
    
    /// <summary>
    /// m_lblHeadlineHolidaysDialog control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label m_lblHeadlineHolidaysDialog;
    
    /// <summary>
    /// Label2 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label Label2;
    
    /// <summary>
    /// m_calendarMarkHolidays control.
    /// </summary>
    protected global::Evtaria.Web.UI.CalendarYearControl m_calendarMarkHolidays;
    
    /// <summary>
    /// m_btMarkHolidayCancel control.
    /// </summary>
    protected global::ActionButton m_btMarkHolidayCancel;
    
    /// <summary>
    /// m_btMarkHolidaySave control.
    /// </summary>
    protected global::ActionButton m_btMarkHolidaySave;
    
    /// <summary>
    /// m_lblHeadlineRotationDialog control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label m_lblHeadlineRotationDialog;
    
    /// <summary>
    /// tbDutyLength control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox tbDutyLength;
    
    /// <summary>
    /// tbDutyLength_Extender control.
    /// </summary>
    protected global::AjaxControlToolkit.FilteredTextBoxExtender tbDutyLength_Extender;
    
    /// <summary>
    /// tbRotationEnd control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox tbRotationEnd;
    
    /// <summary>
    /// Back control.
    /// </summary>
    protected global::ActionButton Back;
    
    /// <summary>
    /// ButtonRotationCancel control.
    /// </summary>
    protected global::ActionButton ButtonRotationCancel;
    
    /// <summary>
    /// ButtonRotationSave control.
    /// </summary>
    protected global::ActionButton ButtonRotationSave;
}
