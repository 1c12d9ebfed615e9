public partial class ActionTileControl
{
    protected global::System.Web.UI.WebControls.Panel ActionTilePanel;
    protected global::System.Web.UI.WebControls.Image m_imageIcon;
    protected global::System.Web.UI.WebControls.Label m_actionName;
    protected global::System.Web.UI.WebControls.Label m_actionDescription;
}
