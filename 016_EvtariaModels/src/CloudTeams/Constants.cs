/*
 * Status and change codes for cloud teams.
 */
namespace Evtaria.Models.CloudTeams
{
    /// <summary>
    /// Three ranges share one enum: 1000 for success, 3000 upward for errors, and 0 to 2 for
    /// states. An unset value therefore reads as Unknown.
    /// </summary>
    public enum CloudTeamStatusCodes
    {
        // 1000 ff
        OK = 1000,

        // 3000 ff all errors
        GeneralError = 3000,
        ApiKeyInvalid = 3001,
        TeamNotFound = 3002,
        ApiKeyMissing = 3003,
        NoConnection = 3004,
        ApiThrowsTemporaryhttpError = 3005,

        Unknown = 0,
        Inactive = 1,
        Deleted = 2
    }

    public enum CloudTeamRemoteActionCrudStatus
    {
        None        = 0,
        New         = 1,
        Modified    = 2,
        Deleted     = 3,
    }
}
