namespace EAPortal.controls
{
    /// <summary>
    /// The dialog that edits a parameter of an alert policy's message composition. The page holds it; its markup comes with the page.
    /// </summary>
    public partial class EditCompositionParameter2 : System.Web.UI.UserControl
    {
    }
}
