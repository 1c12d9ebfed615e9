/*
 * Holds five string constants used as special service IDs, each value a single capitalized word or
 * acronym.
 */
namespace Evtaria.Common.Constants.SpecialServiceIDs 
{
    public class nx
    {
        public const string BULK = "Bulk";
        public const string MESSENGER = "Messenger";
        public const string FACEBOOK = "Facebook";
        public const string OMS = "OMS";
        public const string TOOLBAR = "Toolbar";
    }
}
