namespace Evtaria.Common.PlaceHolders.EnterpriseAlert
{
    /// <summary>
    /// Place holder names available for remote jobs events.
    /// </summary>
    public class RemoteJobs
    {

        #region Place Holder From Remote Jobs event

        public const string PLACE_HOLDER_PROFILENAME = "ProfileName";

        /// <summary>
        /// Instance field, so each instance holds its own array.
        /// </summary>
        public readonly string[] ALL_PLACE_HOLDERS = new string[] {
            PLACE_HOLDER_PROFILENAME
        };

        #endregion
    }
}
