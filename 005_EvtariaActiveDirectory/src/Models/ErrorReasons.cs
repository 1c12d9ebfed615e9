namespace Evtaria.ActiveDirectory.Models
{
    /// <summary>
    /// Is used to represent a reason when exception was thrown in active directory provider.
    /// </summary>
    public enum ErrorReasons
    {
        /// <summary>
        /// Nothing to mention.
        /// </summary>
        None = 0,
        /// <summary>
        /// In case of no specific translation from active directory to Smpl4 exception this reason should be chosen.
        /// </summary>
        Unknown,
        /// <summary>
        /// If an entity was not found in active directory, so this reason should be used.
        /// </summary>
        NotFound,
        /// <summary>
        /// If service account has not enough access rights to get information from active directory during some operation, so this reason should be set.
        /// </summary>
        NoAccess,
        /// <summary>
        ///  In case of active directory server was not available.
        /// </summary>
        ServerDown,
        /// <summary>
        /// If specified domain or forrest was not found, so this reason should be set.
        /// </summary>
        NoDomainOrForrest,
        /// <summary>
        /// Indicates that the Foreign Security Principal group cannot be returned because the service account has insufficient rights in the queried AD domain or forest. To resolve, check the DirectorySettings and set reader user credentials once with a Domain Admins member within the Foreign domain/forest in the Subscription Configurations.
        /// </summary>
        NoAccessToForeignSecurityPrincipal
    }
}
