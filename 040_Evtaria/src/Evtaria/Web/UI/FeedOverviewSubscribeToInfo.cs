/*
 * Builds the row data for one feed in a subscribe-to grid, seen from a given user, subscription
 * user or team. It fits the feed name and description to the grid columns and keeps the full texts
 * as tooltips. It then finds that entity's subscription and combines the current identity's
 * permissions into the edit flags. Last, it picks one of four icons from the public and subscribed
 * flags and formats the last-notified time.
 */
using System;
using System.Linq;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Common.Definitions.EnterpriseAlert;
using System.Web.UI.WebControls;
using Evtaria.Web.UI.Roles;

namespace Evtaria.Web.UI
{
    public class FeedOverviewSubscribeToInfo : FeedOverviewViewInfo
    {
        public String LastNotified { get; private set; }

        public bool Subscribed { get; private set; }

        public bool SubscriptionCanEdit { get; private set; }

        /// <summary>
        /// Constructs a FeedOverview object, using a feed and a gridView.
        /// </summary>
        /// <param name="feed">the feed.</param>
        /// <param name="gridView">the gridView that displays the information.</param>
        /// <param name="strEditUrl">edit URL</param>
        /// <param name="strEditSubscriptionsUrl">URL for the feed subscriptions page.</param>
        /// <param name="entityType">the current entity type</param>
        /// <param name="entityId">the current entity</param>
        public FeedOverviewSubscribeToInfo(SubscriptionTag feed, GridView gridView, string strEditUrl, string strEditSubscriptionsUrl, Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes entityType, int entityId, int[] tenantIds = null, bool includeNoneTenantFeeds = false)
        {
            ID = feed.ID;
            // The name is fitted to column 0 and the description to column 1; the full texts go
            // into the tooltips.
            Name = TextSizer.GetTextToFit(gridView, 0, feed.Name, -25);
            NameTooltip = feed.Name;
            Description = TextSizer.GetTextToFit(gridView, 1, feed.Description);
            DescriptionTooltip = feed.Description;
            Subscription subscription = null;

            // The first subscription matching the entity ID by type wins; any other entity type
            // leaves subscription null, so Subscribed is false.
            if (feed.Subscriptions != null)
            {
                switch (entityType)
                {
                    case EntityTypes.User:
                        subscription = feed.Subscriptions.FirstOrDefault(s => s.MMPROFILEID == entityId);
                        break;

                    case EntityTypes.SubscriptionUser:
                        subscription = feed.Subscriptions.FirstOrDefault(s => s.SubscriptionUserID == entityId);
                        break;

                    case EntityTypes.Team:
                        subscription = feed.Subscriptions.FirstOrDefault(s => s.TeamID == entityId);
                        break;
                }

                Subscribed = subscription != null;
            }
            else
            {
                Subscribed = false;
            }

            bool hasEditFeedPermissions = RoleManager.HasEditFeedPermissions(MMIdentity.UserInfo, feed.ID);
            bool hasSubscribeToFeedPermissions = RoleManager.HasSubscribeToFeedPermissions(MMIdentity.UserInfo, feed.ID, entityType, tenantIds, includeNoneTenantFeeds);

            // Subscribed is checked first, so subscription is non-null when IsADSynchronized is
            // read.
            bool bIsADSubscribedToPublicFeed = Subscribed && entityType == EntityTypes.SubscriptionUser && subscription.IsADSynchronized;

                       // && binds tighter than ||: a viewer who is not a subscription user may
                       // edit another entity's subscription, while an entity viewing itself may
                       // edit only when bit 1 of Options is clear.
                       bool bIsSubscriptionEditable = Subscribed && hasSubscribeToFeedPermissions &&
                          !bIsADSubscribedToPublicFeed &&
                          (
                          !MMIdentity.UserInfo.IsSubscriptionUser && (MMIdentity.UserInfo.EntityType != entityType || MMIdentity.ID != entityId) ||
                          MMIdentity.UserInfo.EntityType == entityType && MMIdentity.ID == entityId && (subscription.Options & 1) == 0
                          );

            // An AD-synchronized subscription blocks editing even for feed editors. Otherwise,
            // example: a viewer with subscribe permission looking at an unsubscribed entity gets
            // true, since !Subscribed suffices.
            SubscriptionCanEdit = !bIsADSubscribedToPublicFeed &&
                (hasEditFeedPermissions ||
                 (hasSubscribeToFeedPermissions
                  &&
                  (bIsSubscriptionEditable ||
                   !Subscribed
                  )
                 )
                );



            EditURL = strEditUrl;
            // The edit link depends only on edit-feed permission, separately from
            // SubscriptionCanEdit.
            EditURLVisible = hasEditFeedPermissions;

            // Four icons result: public or private, each with a subscribed or unsubscribed
            // variant.
            if (feed.IsPublic)
            {
                if (Subscribed)
                {
                    ImageURL = "~/images/Subscriptions/notification_feed_16_subscribed.png";
                    ImageTooltip = Resources.StringTable.FEED_SUBSCRIBED_TO_PUBLIC;
                }
                else
                {
                    ImageURL = "~/images/Subscriptions/notification_feed_16.png";
                    ImageTooltip = Resources.StringTable.FEED_OVERVIEW_PUBLIC_FEED;
                }
            }
            else
            {
                if (Subscribed)
                {
                    ImageURL = "~/images/Subscriptions/notification_feed_16_subscribed_lock.png";
                    ImageTooltip = Resources.StringTable.FEED_SUBSCRIBED_TO_INTERNAL;
                }
                else
                {
                    ImageURL = "~/images/Subscriptions/notification_feed_16_lock.png";
                    ImageTooltip = Resources.StringTable.FEED_OVERVIEW_PRIVATE_FEED;
                }
            }

            // The null-conditional calls leave LastNotified null when Page or its DateTimeManager
            // is not available.
            LastNotified = Page?.DateTimeManager?.GetDateTimeDisplayString(feed.LastNotified);
        }
    }
}
