/*
 * Graph output formats: SVG is 0 and XAML is 1.
 */
namespace Evtaria.Models.Mobile.Reports
{
    public enum GraphDataFormats
    {
        SVG = 0,
        XAML = 1
    }
}
