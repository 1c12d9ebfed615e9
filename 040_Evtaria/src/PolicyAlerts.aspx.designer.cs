public partial class pages_PolicyAlerts
{
    protected global::System.Web.UI.UpdatePanel UpdatePanelHeader;

    protected global::System.Web.UI.WebControls.PlaceHolder phPageHeader;

    protected global::System.Web.UI.UpdatePanel UpdatePanelSearch;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl DivSearchPanel;

    protected global::Evtaria.Web.UI.Controls.SearchPanel.SearchContainer SearchPanelContainer;

    protected global::System.Web.UI.UpdatePanel UpdatePanelContent;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl DivContent;

    protected global::Evtaria.Web.UI.TableTitleControl m_titleOverview;

    protected global::System.Web.UI.WebControls.GridView OverviewGridView;

    protected global::System.Web.UI.WebControls.LinqDataSource PolicyDataSource;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl DivCheckboxSelectAll;

    protected global::System.Web.UI.WebControls.CheckBox CheckboxSelectAll;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl m_divContentNone;
}
