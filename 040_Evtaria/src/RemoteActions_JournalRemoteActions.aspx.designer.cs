public partial class pages_JournalRemoteActions
{
    protected global::System.Web.UI.WebControls.PlaceHolder phPageHeader;
    protected global::System.Web.UI.WebControls.MultiView multiView;
    protected global::System.Web.UI.WebControls.View viewJournal;
    protected global::System.Web.UI.HtmlControls.HtmlTableRow trSearch;
    protected global::System.Web.UI.HtmlControls.HtmlTableRow trSearchPadder;
    protected global::Evtaria.Web.UI.Controls.SearchPanel.SearchContainer webSearchPanel;
    protected global::Evtaria.Web.UI.TableTitleControl m_titleOverview;
    protected global::Evtaria.Web.UI.Controls.MessageMasterTable.MMTable mmTableJournal;
    protected global::System.Web.UI.WebControls.View viewDetails;
    protected global::Evtaria.Web.UI.TableTitleControl m_titleDetails;
    protected global::Evtaria.Web.UI.Controls.MessageMasterTable.MMTable m_mmTableDetails;
}
