namespace Evtaria.Web.UI.Controls.ConfigurationControl.GridViewColumns
{
    /// <summary>
    /// How a configuration field shows its item: as text, as a read-only control or as an editor.
    /// </summary>
    public enum ConfigurationFIeldDisplayTypeEnum
    {
        Label,
        ReadonlyControl,
        EditControl
    }
}
