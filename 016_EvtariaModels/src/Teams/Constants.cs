using System;

namespace Evtaria.Models.Teams
{
    /// <summary>
    /// Values 1 and 2 mark AD sync state, and 4 marks a synced team. The higher bits are display
    /// and behaviour switches that can be combined freely, for example 32 | 64 = 96 hides both
    /// users and managers.
    /// </summary>
    [Flags]
    public enum TeamOptions
    {
        None = 0,                                // TEAM_UNKNOWN /* 0 */
        AD_NewSynchronizedGroup = 1,             // TEAM_AD_NEW_SYNCED_GROUP /* 1 */
        AD_UpdateSynchronizedGroup = 2,          // TEAM_AD_UPDATE_SYCED_GROUP /* 2 */
        AD_Synchronized = 4,                     // TEAM_OPTION_AD /* = 4 */
        DefaultBehavior_Broadcast = 8,           // TEAM_OPTION_BCTEAM /* Broadcast destination policy */
        RotateMemberOrderOnEscalation = 16,      // TEAM_OPTION_ROTATE
        HideUserNameInWhosOnCall = 32,           // TEAM_OPTION_WOCHIDEUSERS
        HideTeamManagersInWhosOnCall = 64,       // TEAM_OPTION_WOCHIDEADMINS
        AD_SyncedTeamNameEdited = 128,           // TEAM_AD_NAME_OPTIONS /* 1000 0000 */ team name prefixed by AD_ was manually changed and should not be overwritten by AD synchronization
        AD_SyncedTeamDescriptionEdited = 256,    // TEAM_AD_DESCR_OPTIONS /* 0001 0000 0000 */ team discription prefixed by AD_ was manually changed and should not be overwritten by AD synchronization
        ShowTeamDescriptionOnOnCallTile = 512,   // TEAM_OPTION_WOCDESCR
        ShowTeamTagsOnOnCallTile = 1024,         // TEAM_OPTION_WOCTAGS
        ShowInWhosOnCallOnlyIfMtsScheduled = 2048 // TEAM_OPTION_WOCMT
    }

    /// <summary>
    /// CanPlanOnCall (8) can be combined with the AD bits; a synced member who can plan has 4 | 8 =
    /// 12.
    /// </summary>
    [Flags]
    public enum TeamUserOptions
    {
        None = 0,
        AD_NewSynchronized = 1,                 // TEAM_USER_AD_NEW_SYNCED - 00000001 /* 1 */ new team - AD user relation
        AD_UpdateSynchronized = 2,              // TEAM_USER_AD_UPDATE_SYNCED - 00000010 /* 2 */ updated team - AD user relation
        AD_Synchronized = 4,                    // TEAM_USER_AD_OPTION - 00000100 /* = 4 */
        CanPlanOnCall = 8,                      // ENABLE MEMBERS TO PLAN ON-CALL TEAMS
    }

    public enum TeamUserTypes
    {
        Member      = 0,
        Manager     = 1,
    }
}
