public partial class controls_EditConditionDialog
{
    protected global::System.Web.UI.WebControls.Panel m_panelDialog;
    protected global::System.Web.UI.UpdatePanel UpdatePanelWizardContent;
    protected global::System.Web.UI.WebControls.Label m_lblHeader;
    protected global::Evtaria.Web.UI.ExtendedDialogTable ExtendedDialogTable1;
    protected global::System.Web.UI.WebControls.Label Label1;
    protected global::Evtaria.Web.UI.Controls.Validators.GroupedFieldValidator m_requiredParameter;
    protected global::Evtaria.Web.UI.Controls.PopupSelection.PopupSelectionControl m_popupParameter;
    protected global::System.Web.UI.WebControls.Label Label2;
    protected global::Evtaria.Web.UI.Controls.Validators.GroupedFieldValidator m_requiredType;
    protected global::Evtaria.Web.UI.Controls.PopupSelection.PopupSelectionControl m_popupType;
    protected global::System.Web.UI.HtmlControls.HtmlTableRow m_trValue;
    protected global::System.Web.UI.WebControls.Label Label4;
    protected global::System.Web.UI.WebControls.TextBox m_txtValue;
    protected global::System.Web.UI.HtmlControls.HtmlTableRow m_trModulesAndServices;
    protected global::System.Web.UI.WebControls.Label Label3;
    protected global::Evtaria.Web.UI.Controls.PopupSelection.PopupControl m_popupModulesAndServices;
    protected global::System.Web.UI.WebControls.Button m_btSave;
    protected global::System.Web.UI.WebControls.Button m_btCancel;
    protected global::System.Web.UI.WebControls.LinkButton LinkButton1;
    protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupExtender;
}
