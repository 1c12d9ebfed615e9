/*
 * Holds string keys that name control actions. The private constructor blocks instances, so the
 * constants are reached only through the type name.
 */
namespace Evtaria.Web.UI.Controls.ConfigurationControl.GridViewColumns
{
    internal class ConfigurationFieldControlAction
    {
        /// <summary>
        /// Because this constant is null, a null action string compares equal to it.
        /// </summary>
        public const string INITIAL_SCREEN = null;
        public const string SAVE_GLOBAL_SETTINGS = "saveGlobal";
        public const string CANCEL = "chancel";
        public const string EDIT_ITEM = "edit";
        public const string ADD_ITEM = "add";
        public const string DELETE_ITEM = "delete";
        public const string SAVE = "saveItem";
        public const string ACTIVATE = "activate";
        public const string OTHER_VALUE_WND = "otherValueWnd";

        private ConfigurationFieldControlAction() { }
    }
}
