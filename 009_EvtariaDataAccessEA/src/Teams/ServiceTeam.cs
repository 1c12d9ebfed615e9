/*
 * Turns a database escalation-group row (MMESCGROUP) into a serializable team object and derives
 * read-only views from its raw columns. FromMMESCGROUP copies the scalar columns, then gathers tag
 * names and publish-channel IDs. When asked, it also loads the on-call plan and business hours
 * through the data managers. IsActivated reads and writes GroupActive, while IsADSynchronized and
 * IsNewADSynchronized test bits in Options. TimeZoneInfo turns the stored TimeZoneID into a zone
 * and falls back to the machine's local zone.
 */
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.OnCall;
using Evtaria.Models.OnCall;
using Evtaria.Models.Teams;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Evtaria.DataAccess.EA.Teams
{
    /// <summary>
    ///     Represent Teams in the server
    /// </summary>
    [DataContract]
    [Serializable]
    public class ServiceTeam
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string ServiceTeamName { get; set; }

        [DataMember]
        public string ServiceTeamDescription { get; set; }

        [DataMember]
        public int AvailableMembers { get; set; }

        [DataMember]
        public int TotalMembers { get; set; }

        [DataMember]
        public int Options { get; set; }

        /// <summary>
        ///     1 if is activated else 0
        /// </summary>
        [DataMember]
        public int? GroupActive { get; set; }

        [DataMember]
        public string DistName { get; set; }

        [DataMember]
        public int? Role { get; set; }

        [DataMember]
        public string ADName { get; set; }

        [DataMember]
        public string ADDescription { get; set; }

        [DataMember]
        public string TimeZoneID { get; set; }

        public TimeZoneInfo TimeZoneInfo
        {
            get
            {
                try
                {
                    // A null or empty ID goes straight to the local zone; an ID that
                    // FindSystemTimeZoneById rejects throws and is caught below.
                    return string.IsNullOrEmpty(this.TimeZoneID) ? TimeZoneInfo.Local : TimeZoneInfo.FindSystemTimeZoneById(this.TimeZoneID);
                }
                catch
                {
                    // Any failure to resolve the stored ID yields the local zone, so callers
                    // always get a usable zone rather than an exception.
                    return TimeZoneInfo.Local;
                }
            }
        }

        [DataMember]
        public List<int> PublicChannelIDs { get; set; }

        [DataMember]
        public IEnumerable<string> Tags { get; set; }

        /// <summary>
        ///     True if the ServiceTeam is activated
        /// </summary>
        public bool IsActivated
        {
            get
            {
                // A null GroupActive, or any value other than 1 (for example 2), reads as not
                // activated.
                if (GroupActive != null)
                    return GroupActive.Value == 1;

                return false;
            }

            // The setter only ever writes 1 or 0, so once assigned, GroupActive can no longer be
            // null.
            set { GroupActive = value ? 1 : 0; }
        }

        public OnCallPlanInfo OnCallPlan { get; private set; }

        public List<TeamBusinessTimeInfo> BusinessHours { get; private set; }

        public bool IsADSynchronized
        {
            // Bitmask test that is true only when every bit of AD_Synchronized is set in Options;
            // with Options 0 it is false.
            get { return (Options & (int)TeamOptions.AD_Synchronized) == (int)TeamOptions.AD_Synchronized; }
        }

        /// <summary>
        ///     This flag indicates if the Team has the latest AD synchronization feature
        /// </summary>
        public bool IsNewADSynchronized
        {
            get { return (Options & (int)TeamOptions.AD_NewSynchronizedGroup) == (int)TeamOptions.AD_NewSynchronizedGroup; }
        }

        internal static ServiceTeam FromMMESCGROUP(MMEADataContext context, MMESCGROUP escGroup)
        {
            // Overload that skips on-call loading, so OnCallPlan and BusinessHours on the result
            // stay null.
            return FromMMESCGROUP(context, escGroup, false);
        }

        internal static ServiceTeam FromMMESCGROUP(MMEADataContext context, MMESCGROUP escGroup, bool loadOnCallInfos)
        {
            // A null row maps to a null team rather than throwing.
            if (escGroup == null)
                return null;

            var serviceTeam = new ServiceTeam
            {
                ID = escGroup.ID,
                GroupActive = escGroup.GROUPACTIVE,
                ServiceTeamName = escGroup.ESCGROUP,
                ADName = escGroup.ADNAME,
                ServiceTeamDescription = escGroup.DESCRIPTION,
                ADDescription = escGroup.ADDESCRIPTION,
                DistName = escGroup.DISTNAME,
                Options = escGroup.OPTIONS,
                Role = escGroup.ROLE,
                PublicChannelIDs = new List<int>(),
                TimeZoneID = escGroup.TimeZone != null ? escGroup.TimeZone.TimeZoneID : null,
                Tags = escGroup.TeamTags.Select(t => t.Tag.Name).ToList()
            };

            // Only publish addresses whose TeamID equals this group's ID contribute a MediaTypeID;
            // duplicates are kept as they appear.
            foreach (var publishAddress in escGroup.TeamPublishAddresses.Where(a => a.TeamID == escGroup.ID))
                serviceTeam.PublicChannelIDs.Add(publishAddress.MediaTypeID);

            // Without this flag the two private-set properties are never assigned, so callers must
            // handle null OnCallPlan and BusinessHours.
            if (loadOnCallInfos)
            {
                serviceTeam.OnCallPlan = OnCallDataManager.GetPlan(serviceTeam.ID, true);
                serviceTeam.BusinessHours = ServiceTeamDataManager.GetBusinessTimes(serviceTeam.ID);
            }

            return serviceTeam;
        }
    }
}
