/*
 * Annotation content types: text 1, image 2, with None as the default 0.
 */
namespace Evtaria.Jalrolio.Sdk.Models.V2.Alerts.Annotations
{
    public enum AlertAnnotationTypes
    {
        None                = 0,
        Text                = 1,
        Image               = 2,
    }
}
