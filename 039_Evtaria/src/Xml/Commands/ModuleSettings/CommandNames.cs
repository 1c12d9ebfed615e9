namespace Evtaria.Xml.Commands.ModuleSettings
{
    ///<summary>
    /// Command names
    ///</summary>
    public class CommandNames
    {
        /// <summary>
        /// The command.
        /// </summary>
        public const string GET_SUBMODULE_SETTINGS = "GetSubModuleSettings";

        /// <summary>
        /// The command.
        /// </summary>
        public const string GET_MODULE_SETTINGS = "GetModuleSettings";

        /// <summary>
        /// Command Name
        /// </summary>
        public const string MODULE_SETTINGS = "ModuleSettings";
    }
}
