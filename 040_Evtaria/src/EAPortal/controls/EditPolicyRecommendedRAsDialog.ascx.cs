namespace EAPortal.controls
{
    /// <summary>
    /// The dialog that edits the remote actions recommended for a policy's alerts. The page holds it; its markup comes with the page.
    /// </summary>
    public partial class EditPolicyRecommendedRAsDialog : System.Web.UI.UserControl
    {
    }
}
