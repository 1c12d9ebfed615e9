public partial class TestDialog
{
    protected global::System.Web.UI.UpdatePanel m_updatePanelBody;
    protected global::System.Web.UI.UpdatePanel m_updatePanelPageSettings;
    protected global::Evtaria.Web.UI.Controls.PageSettings.WebPageSettings m_pageSettings;
    protected global::System.Web.UI.WebControls.Button m_btSave;
    protected global::System.Web.UI.WebControls.Button m_btDialogClose;
    protected global::AjaxControlToolkit.ModalPopupExtender m_dialogModalPopupExtender;
}
