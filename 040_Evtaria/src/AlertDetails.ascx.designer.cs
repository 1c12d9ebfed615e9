public partial class controls_AlertDetails
{
    protected global::System.Web.UI.WebControls.Label m_alertDetailsRetry;
}
