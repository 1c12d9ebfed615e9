/*
 * Holds one profile membership record: ID, member count, name, description, active flag, edit
 * permission, time zone and an Options bit mask, which IsADTeamMember reads.
 */
namespace Evtaria.DataAccess.EA.Profiles
{
    public class ProfileMembershipInfo
    {
        public int ID { get; set; }
        public int MemberCount { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Active { get; set; }

        public bool IsADTeamMember
        {
            get
            {
                bool result = false;
                if (this.Options.HasValue)
                {
                    // True only when bit value 4 is set: Options 6 gives 6 & 4 = 4, true; Options
                    // 3 gives 0, false; null Options stays false.
                    result = ((this.Options.Value & 4) == 4);
                }
                return result;
            }
        }
        public bool HasEditTeamPermissions { get; internal set; }
        public string TimeZoneId { get; set; }
        public int? Options { get; set; }
    }
}
