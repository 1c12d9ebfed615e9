/*
 * Holds one policy entry for a callout: its destination (ID and type, both nullable, so either may
 * be absent), a display name, transform text, and read and edit flags, with no logic.
 */
using Evtaria.DataAccess.EA.Database;

namespace Evtaria.DataAccess.EA.Callouts
{
    public class CalloutPolicyInfo
    {
        public int ID { get; set; }

        public int? DestinationID { get; set; }

        public int? DestinationType { get; set; }

        public string DestinationDisplayName { get; set; }

        public string Transform { get; set; }

        public Policy Policy { get; set; }

        public bool CanRead { get; set; }

        public bool CanEdit { get; set; }
    }
}
