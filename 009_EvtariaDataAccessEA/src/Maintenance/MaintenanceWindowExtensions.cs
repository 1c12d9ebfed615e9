using System.Collections.Generic;
using System.Linq;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.MaintenanceWindows;

namespace Evtaria.DataAccess.EA.Maintenance
{
    public static class MaintenanceWindowExtensions
    {
        /// <summary>
        /// Convert a MaintenanceWindow DataEntity into a MaintenanceWindowInfoBase View Model
        /// </summary>
        /// <param name="window">MaintenanceWindow DataEntity</param>
        /// <returns>MaintenanceWindowInfoBase View Model</returns>
        public static MaintenanceWindowInfoBase ToMaintenanceWindowInfoBase(this MaintenanceWindow window)
        {
            if (window == null)
            {
                return null;
            }

            return new MaintenanceWindowInfoBase
            {
                ID = window.ID,
                Name = window.Name,
                Start = window.Start,
                End = window.End,
                ProfileID = window.ProfileID,
                RecurrenceID = window.RecurrenceID,
                RecurrenceString = window.RecurrenceObject,
                Enabled = window.Enabled,
                Options = window.Options,
            };
        }

        /// <summary>
        /// Convert a stream of MaintenanceWindow DataEntities into a stream of MaintenanceWindowInfoBase View Models
        /// </summary>
        /// <param name="windows">stream of MaintenanceWindow DataEntities</param>
        /// <returns>stream of MaintenanceWindowInfoBase View Models</returns>
        public static IEnumerable<MaintenanceWindowInfoBase> ToMaintenanceWindowsInfoBase(this IEnumerable<MaintenanceWindow> windows)
        {
            // A null sequence stays null; the mapping runs lazily each time the result is
            // enumerated.
            return windows?.Select(w => w.ToMaintenanceWindowInfoBase());
        }

        /// <summary>
        /// Convert a MaintenanceWindow DataEntity together with its policies, tags and tag-policy tags related to this window into a MaintenanceWindowInfo View Model.
        /// </summary>
        /// <param name="window">MaintenanceWindow DataEntity to be converted</param>
        /// <param name="policies">The policies contained in this window</param>
        /// <param name="tags">The tags contained in this window</param>
        /// <param name="tagPolicyTags">The tag-policy tags contained in this window</param>
        /// <returns>MaintenanceWindowInfo View Model</returns>
        public static MaintenanceWindowInfo ToMaintenanceWindowInfo(this MaintenanceWindow window, IEnumerable<MaintenanceWindowPolicy> policies, IEnumerable<MaintenanceWindowTag> tags, IEnumerable<PolicyTag> tagPolicyTags = null)
        {
            if (window == null)
            {
                return null;
            }

            // Null policies, tags or tag-policy tags leave the matching list null instead of
            // empty.
            var windowInfo = new MaintenanceWindowInfo
            {
                ID = window.ID,
                Name = window.Name,
                Start = window.Start,
                End = window.End,
                ProfileID = window.ProfileID,
                RecurrenceID = window.RecurrenceID,
                RecurrenceString = window.RecurrenceObject,
                Enabled = window.Enabled,
                Options = window.Options,
                Policies = policies?.Select(wp => new MaintenanceWindowPolicyInfo
                {
                    ID = wp.ID,
                    MaintenanceWindowID = wp.MaintenanceWindowID,
                    ItemID = wp.PolicyID,
                    ItemName = wp.Policy.Name,
                    Options = wp.Options
                }).ToList(),
                Tags = tags?.Select(wt => new MaintenanceWindowTagInfo
                {
                    ID = wt.ID,
                    MaintenanceWindowID = wt.MaintenanceWindowID,
                    ItemID = wt.TagID,
                    ItemName = wt.Tag.Name,
                    Options = wt.Options
                }).ToList(),
                TagPolicies = tagPolicyTags?.Select(pt => new MaintenanceWindowPolicyInfo
                {
                    ID = 0,
                    ItemID = pt.Policy.ID,
                    ItemName = pt.Policy.Name,
                    MaintenanceWindowID = window.ID,
                    Options = 0,
                    Tag = new MaintenanceWindowTagInfo
                    {
                        ID = 0,
                        ItemID = pt.TagID,
                        ItemName = pt.Tag.Name,
                        MaintenanceWindowID = window.ID,
                        Options = 0
                    }
                }).ToList(),
            };

            if (windowInfo.TagPolicies != null)
            {
                // Keeps only tag policies whose tag is one of this window's tags; this assumes the
                // tags argument was given whenever tag-policy tags are.
                windowInfo.TagPolicies = windowInfo.TagPolicies.Where(tp => windowInfo.Tags.Any(t => t.ItemID == tp.Tag.ItemID)).ToList();
            }

            return windowInfo;
        }
    }
}
