public partial class controls_EditCompositionParameter
{
    protected System.Web.UI.WebControls.Panel PanelDialog;
    protected System.Web.UI.UpdatePanel UpdatePanelWizardContent;
    protected System.Web.UI.WebControls.Label m_lblHeader;
    protected System.Web.UI.WebControls.Label Label1;
    protected Evtaria.Web.UI.Controls.PopupSelection.PopupSelectionControl m_popupOperation;
    protected System.Web.UI.HtmlControls.HtmlTableRow m_trSearch;
    protected System.Web.UI.WebControls.Label m_lblSearchText;
    protected System.Web.UI.WebControls.Label Label3;
    protected System.Web.UI.WebControls.CustomValidator m_validatorValueRequired;
    protected System.Web.UI.WebControls.CustomValidator m_validateIntForLength;
    protected System.Web.UI.WebControls.TextBox m_txtValue;
    protected AjaxControlToolkit.TextBoxWatermarkExtender m_txtValue_Watermark;
    protected System.Web.UI.HtmlControls.HtmlTableRow m_trSearchBuffer;
    protected System.Web.UI.HtmlControls.HtmlTableRow m_trSearchBefore;
    protected System.Web.UI.WebControls.Label Label2;
    protected System.Web.UI.WebControls.Label Label5;
    protected System.Web.UI.WebControls.CustomValidator m_requiredValueBefore;
    protected System.Web.UI.WebControls.TextBox m_txtValueBefore;
    protected AjaxControlToolkit.TextBoxWatermarkExtender m_txtValueBefore_Watermark;
    protected System.Web.UI.HtmlControls.HtmlTableRow m_trSearchAfter;
    protected System.Web.UI.WebControls.Label Label4;
    protected System.Web.UI.WebControls.Label Label6;
    protected System.Web.UI.WebControls.CustomValidator m_requiredValueAfter;
    protected System.Web.UI.WebControls.TextBox m_txtValueAfter;
    protected AjaxControlToolkit.TextBoxWatermarkExtender m_txtValueAfter_Watermark;
    protected System.Web.UI.WebControls.Button m_btSave;
    protected System.Web.UI.WebControls.Button m_btCancel;
    protected System.Web.UI.WebControls.LinkButton LinkButton1;
    protected AjaxControlToolkit.ModalPopupExtender ModalPopupExtender;
}
