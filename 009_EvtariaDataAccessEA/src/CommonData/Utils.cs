namespace Evtaria.DataAccess.EA.CommonData
{
    /// <summary>
    /// Helpers for paged queries.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// A data source's start row or row count as an optional paging value: 0 and less mean
        /// none (no rows skipped, no limit).
        /// </summary>
        public static int? ToNullable(int nValue)
        {
            return nValue > 0 ? nValue : (int?)null;
        }
    }
}
