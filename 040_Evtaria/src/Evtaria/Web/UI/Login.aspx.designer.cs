using Evtaria.Web.UI.Controls;

namespace Evtaria.Web.UI
{
    public partial class Login
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl m_panelHeader;

        protected HeaderControl m_header;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Span3;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Span2;

        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::System.Web.UI.WebControls.Label Label4;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Span1;

        protected global::System.Web.UI.WebControls.Label m_lblName;

        protected global::System.Web.UI.WebControls.TextBox m_inputName;

        protected global::System.Web.UI.WebControls.Label m_lblPassword;

        protected global::System.Web.UI.WebControls.TextBox m_inputPassword;

        protected global::System.Web.UI.WebControls.HyperLink m_lnkForgotPassword;

        protected global::ActionButton m_btnLogin;

        protected global::ActionButton m_btnLoginWithAad;

        protected global::System.Web.UI.WebControls.HyperLink m_lnkForgotPasswordAad;
    }
}
