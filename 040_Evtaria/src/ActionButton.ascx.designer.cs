public partial class ActionButton
{
    protected global::System.Web.UI.WebControls.Panel ActionButtonPanel;
    protected global::System.Web.UI.WebControls.Label ActionButtonText;
}
