public partial class ItemTileControl
{
    protected global::System.Web.UI.WebControls.Literal ScriptPlaceholder;
    protected global::System.Web.UI.WebControls.Panel ItemTilePanel;
    protected global::System.Web.UI.WebControls.Panel ItemImageTile;
    protected global::System.Web.UI.WebControls.Image ItemImageIcon;
    protected global::System.Web.UI.WebControls.Panel ItemTextPanel;
    protected global::System.Web.UI.WebControls.Label ItemDisplayName;
    protected global::System.Web.UI.WebControls.Label ItemDescriptionText;
}
