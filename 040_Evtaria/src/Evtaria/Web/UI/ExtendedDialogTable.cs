namespace Evtaria.Web.UI
{
    /// <summary>
    /// The table that lays out the fields of a dialog.
    /// </summary>
    public class ExtendedDialogTable : ExtendedTable
    {
    }
}
