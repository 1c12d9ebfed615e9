/*
 * Negative integer identifiers, -2 through -5 and each distinct, for configuration targets,
 * together with one fixed string constant that every caller shares.
 */
namespace Evtaria.Web.UI.Modules
{
    public static class ModuleConstants
    {
        public const int ID_CONFIG_WEBSERVICE   = -2,
                         ID_CONFIG_KERNEL       = -3,
                         ID_CONFIG_WEBPORTAL    = -4,
                         ID_CONFIG_CLIENTAPI    = -5;

        public const string DEFAULT_PWD         = "B45A534B";
    }
}
