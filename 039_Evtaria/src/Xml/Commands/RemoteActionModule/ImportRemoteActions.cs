namespace Evtaria.Xml.Commands.RemoteActionModule
{
    /// <summary>
    /// ImportTasksFromFileServer imports tasks that are stored on a delta tools server into EA.
    /// </summary>
    public class ImportRemoteActions
    {
        /// <summary>
        /// The command
        /// </summary>
        public const string COMMAND = "ImportRemoteActions";
        /// <summary>
        /// The command's response
        /// </summary>
        public const string COMMAND_RESPONSE = "ImportRemoteActionsResponse";

        /// <summary>
        /// The parameter names for the ImportTasksFromFileServer command
        /// </summary>
        public class ParamNames
        {
            /// <summary>
            /// An XML list of all Services that should be imported.
            /// As result, you get the machines respected by the proper "service key".
            /// </summary>
            public const string SERVICES = "Services";
        }

        /// <summary>
        /// Parameter names for the response
        /// </summary>
        public class ParamNamesResponse
        {
            /// <summary>
            /// Indicates, if the import of all machines succeeded.
            /// </summary>
            public const string IMPORT_FOR_SERVICES_SUCCESS = "ImportForServicesSuccess";
            /// <summary>
            /// Indicates, if the import of at least one machine there failed.
            /// </summary>
            public const string IMPORT_FOR_SERVICES_FAILED = "ImportForServiceFailed";
        }

    }
}
