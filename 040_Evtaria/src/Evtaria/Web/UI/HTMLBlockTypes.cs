/*
 * HTML block element kinds, with None (0) for no wrapping block.
 */
namespace Evtaria.Web.UI
{
    public enum HTMLBlockTypes
    {
        None = 0,
        Div = 1,
        Paragraph = 2,
        ListItem = 3,
        TableColumn = 4,
        TableRow = 5,
    }
}
