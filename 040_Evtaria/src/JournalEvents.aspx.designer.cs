public partial class pages_JournalEvents
{
    protected global::System.Web.UI.ScriptManagerProxy m_scriptManagerProxy;
    protected global::System.Web.UI.WebControls.PlaceHolder phPageHeader;
    protected global::System.Web.UI.WebControls.MultiView multiView;
    protected global::System.Web.UI.WebControls.View viewOverview;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divSearchPanel;
    protected global::System.Web.UI.WebControls.TextBox textBoxSearchSource;
    protected global::System.Web.UI.WebControls.TextBox textBoxSearchPolicies;
    protected global::System.Web.UI.WebControls.TextBox textBoxSearchDateMin;
    protected global::System.Web.UI.WebControls.TextBox textBoxSearchDateMax;
    protected global::AjaxControlToolkit.CollapsiblePanelExtender panelExtenderSearch;
    protected global::Evtaria.Web.UI.TableTitleControl titleOverview;
    protected global::System.Web.UI.WebControls.GridView gridViewOverview;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divSelectAll;
    protected global::System.Web.UI.WebControls.CheckBox CheckboxSelectAll;
    protected global::System.Web.UI.WebControls.View viewDetails;
    protected global::Evtaria.Web.UI.TableTitleControl m_titleDetails;
    protected global::Evtaria.Web.UI.Controls.MessageMasterTable.MMTable m_mmTableDetails;
    protected global::System.Web.UI.WebControls.PlaceHolder m_plXmlMessage;
    protected global::System.Web.UI.WebControls.Xml m_xmlMessage;
}
