public partial class controls_CalloutAdHocSettingsDialog
{
    protected global::AjaxControlToolkit.ModalPopupExtender m_overlayAdHocSettings;
    protected global::Evtaria.Web.UI.Controls.PopupSelection.PopupControl m_procedureSelectionControl;
    protected global::Evtaria.Web.UI.Controls.PopupSelection.PopupControl m_channelSelectionControl;
    protected global::Evtaria.Web.UI.Controls.PopupSelection.PopupControl m_workflowSelectionControlTeam;
    protected global::Evtaria.Web.UI.Controls.PopupSelection.PopupControl m_workflowSelectionControlUser;
    protected global::System.Web.UI.HtmlControls.HtmlTableRow m_trUserAckTimeout;
    protected global::System.Web.UI.WebControls.TextBox m_txtUserAckTimeout;
    protected global::AjaxControlToolkit.TextBoxWatermarkExtender m_txtUserAckTimeout_Watermark;
    protected global::System.Web.UI.WebControls.Label m_lblEscInterval;
    protected global::System.Web.UI.WebControls.TextBox m_txtEscInterval;
    protected global::AjaxControlToolkit.TextBoxWatermarkExtender m_txtEscInterval_Watermark;
}
