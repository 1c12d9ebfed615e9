namespace EAPortal.controls
{
    /// <summary>
    /// The dialog that registers the server's public DNS name. The page holds it; its markup comes with the page.
    /// </summary>
    public partial class PublicDNSRegister : System.Web.UI.UserControl
    {
    }
}
