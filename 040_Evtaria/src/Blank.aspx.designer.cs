public partial class Blank
{
    protected System.Web.UI.HtmlControls.HtmlHead Head1;

    protected System.Web.UI.HtmlControls.HtmlGenericControl m_body;

    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected AjaxControlToolkit.ToolkitScriptManager m_ScriptManager;

    protected System.Web.UI.WebControls.PlaceHolder m_phBlank;

    protected System.Web.UI.WebControls.MultiView m_MultiView;

    protected System.Web.UI.WebControls.View m_ViewAboutDialog;

    protected System.Web.UI.WebControls.Label m_labelProductClaim;

    protected System.Web.UI.WebControls.Label m_labelProductName;

    protected System.Web.UI.WebControls.Label m_labelProductNameValue;

    protected System.Web.UI.WebControls.Label m_labelProductVersion;

    protected System.Web.UI.WebControls.Label m_labelProductVersionValue;

    protected System.Web.UI.WebControls.Label m_labelCopyright;

    protected System.Web.UI.WebControls.Label m_labelCopyrightValue;

    protected System.Web.UI.WebControls.Label m_labelCompany;

    protected System.Web.UI.WebControls.Label m_labelCompanyValue;

    protected System.Web.UI.WebControls.PlaceHolder m_phDescription;

    protected System.Web.UI.WebControls.PlaceHolder m_phMenu;
}
