public partial class SubscriptionFeedsPage
{
    protected global::System.Web.UI.ScriptManagerProxy m_scriptManagerProxy;
    protected global::Evtaria.Web.UI.HeaderControl m_header;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl m_divContent;
    protected global::Evtaria.Web.UI.TableTitleControl m_titleOverview;
    protected global::System.Web.UI.WebControls.GridView m_gridOverview;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl m_divCheckboxSelectAll;
    protected global::System.Web.UI.WebControls.CheckBox m_checkBoxAll;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl m_divContentNone;
}
