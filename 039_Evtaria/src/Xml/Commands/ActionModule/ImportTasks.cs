namespace Evtaria.Xml.Commands.ActionModule
{
    /// <summary>
    /// All IDs of actions services.
    /// </summary>
    public class ImportTasks
    {
        /// <summary>
        /// The command
        /// </summary>
        public const string COMMAND = "ImportTasks";


        /// <summary>
        /// The parameter names for the ImportTasks command
        /// </summary>
        public class ParamNames
        {
            /// <summary>
            /// An XML list of all machines that should be imported.
            /// As result, you get the machines respected by the proper "system key".
            /// </summary>
            public const string MACHINES = "Machines";
            /// <summary>
            /// An XML list of all services that should be imported.
            /// As result, you get the services respected by the proper "system key".
            /// </summary>
            public const string SERVICES = "Services";
        }
    }
}
