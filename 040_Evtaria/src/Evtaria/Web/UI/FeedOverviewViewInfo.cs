using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.Feeds;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Row data for a notification feed in the feed overview grid.
    /// </summary>
    public class FeedOverviewViewInfo : ViewInfo
    {
        public int ID { get; set; }
        /// <summary>
        /// Image URL.
        /// </summary>
        public string ImageURL { get; set; }

        /// <summary>
        /// Contains the tooltip for the image.
        /// </summary>
        public string ImageTooltip { get; set; }


        /// <summary>
        /// Contains the name for the subscription.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Contains the tooltip for the name.
        /// </summary>
        public string NameTooltip { get; set; }

        /// <summary>
        /// Contains the description for the subscription.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Contains the tooltip for the description.
        /// </summary>
        public string DescriptionTooltip { get; set; }

        /// <summary>
        /// Contains the number of subscribers.
        /// </summary>
        public int SubscriberCount { get; set; }


        /// <summary>
        /// Contains a string with the link to the subscribers list.
        /// </summary>
        public string SubscriberCountLink { get; set; }


        /// <summary>
        /// Contains the edit URL.
        /// </summary>
        public string EditURL { get; set; }

        /// <summary>
        /// Shows the edit hyperlink.
        /// </summary>
        public bool EditURLVisible { get; set; }


        /// <summary>
        /// The visibility of the notification feed.
        /// </summary>
        public string Visibility { get; set; }


        /// <summary>
        /// Contains the can edit flag. 
        /// </summary>
        public bool CanEdit { get; set; }

        /// <summary>
        /// Contains the can delete flag.
        /// </summary>
        public bool CanDelete { get; set; }


        /// <summary>
        /// Contains the feed options.
        /// </summary>
        public FeedOptions FeedOptions;


        public FeedOverviewViewInfo()
            : base()
        {
        }

        /// <summary>
        /// Constructs a FeedOverview object, using a feed and a gridView.
        /// </summary>
        /// <param name="feed">the feed.</param>
        /// <param name="gridView">the gridView that displays the information.</param>
        public FeedOverviewViewInfo(SubscriptionTag feed, GridView gridView, string strEditURL, string strEditSubscriptionsURL)
            : base()
        {
            // Public is shown only when IsPublic is explicitly true.
            ID = feed.ID;

            if (feed.IsPublic)
            {
                ImageURL = "~/images/Subscriptions/notification_feed_16.png";
                ImageTooltip = Resources.StringTable.FEED_OVERVIEW_PUBLIC_FEED;
                Visibility = Resources.StringTable.FEED_OVERVIEW_VISIBILITY_PUBLIC;
            }
            else
            {
                ImageURL = "~/images/Subscriptions/notification_feed_16_lock.png";
                ImageTooltip = Resources.StringTable.FEED_OVERVIEW_PRIVATE_FEED;
                Visibility = Resources.StringTable.FEED_OVERVIEW_VISIBILITY_PRIVATE;
            }

            FeedOptions = feed.FeedOptions;

            string strEventFieldLabelText = null;
            // Here the name sits in column 1 and the description in column 2, unlike in the
            // subscribe view. The label text output is not used.
            Name = TextSizer.GetTextToFit(gridView, 1, feed.Name, -25, out strEventFieldLabelText);
            NameTooltip = feed.Name;
            Description = TextSizer.GetTextToFit(gridView, 2, feed.Description, out strEventFieldLabelText);
            DescriptionTooltip = feed.Description;

            SubscriberCount = feed.SubscriberCount.GetValueOrDefault();
            EditURL = strEditURL;
            SubscriberCountLink = strEditSubscriptionsURL;
        }
    }
}
