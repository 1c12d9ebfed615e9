/*
 * Describes a client of the API: credentials, device details and time zone, serialized as a data
 * contract. Profiles are built from database MMPROFILE rows. The time zone and the list of managed
 * teams are resolved on first use and then cached in the instance, so later calls reuse them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Evtaria.DataAccess.EA.Database;
using Evtaria.WebService.EAClientAPI.Common;
using Evtaria.WebService.EAClientAPI.Data;

namespace Evtaria.WebService.EAClientAPI.Models
{
    [Serializable]
    [DataContract]
    public class ClientProfile
    {
        #region Fields

        [DataMember]
        private TimeZoneInfo _timeZone;

        #endregion Fields

        #region Properties

        [DataMember]
        [System.ComponentModel.DataAnnotations.Required]
        public int Id { get; set; }

        [DataMember]
        [System.ComponentModel.DataAnnotations.Required]
        public string Name { get; set; }

        [DataMember]
        [System.ComponentModel.DataAnnotations.Required]
        public string Password { get; set; }

        /// <summary>
        /// Client device registry name
        /// </summary>
        [DataMember()]
        public string Device { get; set; }

        [DataMember]
        public string DeviceID { get; set; }
        [DataMember]
        public string DeviceVersion { get; set; }
        [DataMember]
        public string UserIDExternal { get; set; }
        [DataMember]
        public string TimezoneID { get; set; }

        /// <summary>
        /// Resolved from TimezoneID on first read and cached in _timeZone; a null, empty or
        /// whitespace ID yields UTC. FindSystemTimeZoneById throws for an ID the system does not
        /// know, and then nothing is cached, so every later read tries again.
        /// </summary>
        public TimeZoneInfo Timezone
        {
            get
            {
                if (_timeZone != null) return _timeZone;

                if (!string.IsNullOrWhiteSpace(TimezoneID))
                    _timeZone = TimeZoneInfo.FindSystemTimeZoneById(TimezoneID);
                else
                    _timeZone = TimeZoneInfo.Utc;

                return _timeZone;
            }
        }

        private List<string> TeamsManaged { get; set; }

        internal bool Authenticated { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Returns null for null input. TeamsManaged is left null so that IsManagerOf loads it only
        /// when it is first needed.
        /// </summary>
        internal static ClientProfile FromMMPROFILE(MMPROFILE dbProfile)
        {
            if (dbProfile == null) return null;

            return new ClientProfile
            {
                Id = dbProfile.ID,
                Name = dbProfile.PROFNAME,
                Password = dbProfile.PROFPWD,
                TeamsManaged = null
            };
        }

        /// <summary>
        /// True when the profile created the ticket (SOURCEUSER equals Name, case-sensitive) or
        /// when the ticket's DESTINATION is one of the profile's managed teams. The team list is
        /// fetched only if the first check fails and the ticket has a destination, and it is then
        /// kept for later calls.
        /// </summary>
        internal bool IsManagerOf(MMTICKET ticket)
        {
            if (ticket == null) return false;

            if (!string.IsNullOrEmpty(ticket.SOURCEUSER) && ticket.SOURCEUSER.Equals(Name))
                return true;

            if (string.IsNullOrEmpty(ticket.DESTINATION)) return false;

            if (TeamsManaged == null)
                TeamsManaged = DataManager.GetManagedTeams(Name);

            return TeamsManaged.Contains(ticket.DESTINATION);
        }

        #endregion Methods
    }
}
