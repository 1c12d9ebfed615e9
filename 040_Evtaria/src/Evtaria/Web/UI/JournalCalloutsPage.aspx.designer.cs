namespace Evtaria.Web.UI
{
  public partial class JournalCalloutsPage
  {
    protected global::System.Web.UI.UpdatePanel UpdatePanelContent;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl m_panelHeader;

    protected HeaderControl m_header;

    protected global::System.Web.UI.WebControls.Button m_btEnterPost;
  }
}
