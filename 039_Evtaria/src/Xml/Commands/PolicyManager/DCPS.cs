namespace Evtaria.Xml.Commands.PolicyManager
{
    /// <summary>
    /// Reloads all or some of the policies
    /// </summary>
    public class ReloadPolicies
    {
        /// <summary>
        /// The command
        /// </summary>
        public const string COMMAND = "ReloadPolicies";

        /// <summary>
        /// Param names
        /// </summary>
        public class ParamNames
        {
            /// <summary>
            /// Comma seperated list of policy ids
            /// </summary>
            public const string POLICY_IDS = "PolicyIDs";
        }
    }

    /// <summary>
    /// Creates a remote job
    /// </summary>
    public class CreateRemoteJob
    {
        /// <summary>
        /// The command
        /// </summary>
        public const string COMMAND = "CreateRemoteJob";
    }

    /// <summary>
    /// Reloads the maintenance windows
    /// </summary>
    public class ReloadMaintenanceWindows
    {
        /// <summary>
        /// The command
        /// </summary>
        public const string COMMAND = "ReloadMaintenanceWindows";
    }

    /// <summary>
    /// Reloads the tenant inconsistencies
    /// </summary>
    public class ReloadTenantInconsistencies
    {
        /// <summary>
        /// The command
        /// </summary>
        public const string COMMAND = "ReloadTenantInconsistencies";
    }
}
