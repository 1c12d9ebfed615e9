/*
 * Kinds of alert annotation content; None is the zero default.
 */
namespace Evtaria.Net.Jalrolio.Models.V2.Alerts
{
    public enum AlertAnnotationTypes
    {
        None = 0,
        Text = 1,
        Image = 2,
    }
}
