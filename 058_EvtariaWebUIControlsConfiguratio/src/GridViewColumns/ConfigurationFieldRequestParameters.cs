/*
 * Groups string constants used as parameter names. The private constructor prevents instances, so
 * each name is read only through the class.
 */
namespace Evtaria.Web.UI.Controls.ConfigurationControl.GridViewColumns
{
    internal class ConfigurationFieldRequestParameters
    {
        public const string ID = "id";
        public const string ACTION = "action";
        public const string VALUE = "value";
        public const string LIST = "list";
        public const string MAXLENGTH = "maxlength";
        public const string COMPONENT = "component";
        public const string NAME = "name";

        private ConfigurationFieldRequestParameters()
        { }
    }
}
