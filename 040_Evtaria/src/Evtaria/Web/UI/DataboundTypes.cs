/*
 * Which property a databound value fills, with None (0) for no binding.
 */
namespace Evtaria.Web.UI
{
    public enum DataboundTypes
    {
        None = 0,
        Label = 1,
        Text = 2,
        TextTooltip = 3,
        ImageUrl = 4,
        ImageTooltip = 5
    }
}
