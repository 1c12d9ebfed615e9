using System;

namespace Evtaria.Models.Feeds
{
    /// <summary>
    /// Values 1 and 2 are not used here; bits 128 and 256 keep AD synchronisation from overwriting
    /// a name or description that was changed by hand.
    /// </summary>
    [Flags]
    public enum FeedOptions
    {
        None                            = 0,
        AD_Synchronized                 = 4,    // FEED_AD_OPTIONS /* 0100 */

        AD_SyncedFeedNameEdited         = 128,  // FEED_AD_NAME_OPTIONS /* 1000 0000 */ feed name prefixed by AD_ was manually changed and should not be overwritten by AD synchronization
        AD_SyncedFeedDescriptionEdited  = 256,  // FEED_AD_DESCR_OPTIONS /* 0001 0000 0000 */ feed discription prefixed by AD_ was manually changed and should not be overwritten by AD synchronization
    }

    /// <summary>
    /// Shares bit 4 with FeedOptions.AD_Synchronized, but these are separate types.
    /// </summary>
    [Flags]
    public enum SubscriptionOptions
    {
        None                    = 0,
        SubscribedByOtherUser   = 1,
        AD_Synchronized         = 4,    // FEED_AD_OPTIONS /* 0100 */
    } // enum

    /// <summary>
    /// Flag set; a user can be Online | Synchronized = 9.
    /// </summary>
    [Flags]
    public enum SubscriptionUserStatus
    {
        None                    = 0,
        Online                  = 1,
        AlertingUnavailable     = 2,
        Inactive                = 4,
        Synchronized            = 8,
        Internal                = 16
    } // enum
} // namespace
