/*
 * Pairs a display value with an image URL; the constructor sets both, and either can be changed
 * afterwards.
 */
namespace Evtaria.Web.UI.Controls.ConfigurationControl.GridViewColumns
{
    public class ConfigFieldValue
    {
        public string Value
        { get; set; }

        public string ImageUrl
        { get; set; }

        public ConfigFieldValue(string strValue, string strImageUrl)
        {
            Value = strValue;
            ImageUrl = strImageUrl;
        }
    }
}
